/*
 * Init resets a recycled star and background sprite pair for reuse: identity rotation, unit scale,
 * position at z = -5 and fixed colours. It then applies the given sprite scale and re-enables both
 * renderers.
 */
using UnityEngine;

public class GlowStar : BMRecycler
{
	public tk2dSprite star;
	public tk2dSprite bg;
	
	public void Init(Vector3 scale)
	{
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.back * 5.0f;
		
		star.color = Color.white;
		bg.color = new Color(0.99607843f, 0.99215686f, 0.40784314f, 1.0f);

		star.scale = scale;
		bg.scale = scale;
		
		star.gameObject.GetComponent<Renderer>().enabled = true;
		bg.gameObject.GetComponent<Renderer>().enabled = true;
	}
}
