using UnityEngine;


/// <summary>
/// Scrolls the tide sprites left in a loop and bobs the root vertically between 0.2 and 0.7.
/// </summary>
public class AnimateTide : MonoBehaviour
{
	public Transform[] tides;
	public Transform tideRoot;
	
	float moveSpeedX = 0.6f;
	float moveSpeedY = 0.1f;
	
	private void OnEnable()
	{
		InitTidePosition();
	}
	
	private void Update()
	{
		Animate();
	}
	
	private void InitTidePosition()
	{
		var bound = Scene.GetRenderBound(tides[0].gameObject);
		
		for (int i = 0; i < tides.Length; ++i)
		{
			// The first tile starts at zero and every other one at one tile width to its right,
			// using the first tile's bounds.
			tides[i].localPosition = i == 0 ? Vector3.zero : Vector3.right * bound.size.x;
		}
		
		tideRoot.localPosition = Vector3.up * 0.4f;
	}
	
	private void Animate()
	{
		var bound = Scene.GetRenderBound(tides[0].gameObject);

		for (int i = 0; i < tides.Length; ++i)
		{
			var xVec = tides[i].localPosition;
			Vector3 xMoveVec = new Vector3(xVec.x - (moveSpeedX * Time.deltaTime), xVec.y, 0);
			
			// A tile that has moved a full width off the left wraps back to one width on the
			// right.
			if (xMoveVec.x <= -bound.size.x)
			{
				xMoveVec = Vector3.right * bound.size.x;
			}
			
			tides[i].localPosition = xMoveVec;
		}
		
		var yVec = tideRoot.localPosition;
		Vector3 yMoveVec = new Vector3(yVec.x, yVec.y - (moveSpeedY * Time.deltaTime), 0);

		// The speed flips at either limit, only while it still moves outward; the position is still
		// applied, so it can overshoot by one frame's step.
		if ((yMoveVec.y <= 0.2f && moveSpeedY > 0) || (yMoveVec.y >= 0.7f && moveSpeedY < 0))
		{
			// border..
			moveSpeedY *= -1;
		}
		
		tideRoot.localPosition = yMoveVec;
	}
}
