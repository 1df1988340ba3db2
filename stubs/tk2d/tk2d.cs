// Stand-ins for the stock 2D Toolkit (tk2d) classes the game uses: sprites keep their name, id,
// colour and scale (one table of sprite names gives the ids), text meshes keep their text,
// the camera reports the world extents of the camera it sits on, UI items raise their events.
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	static readonly List<string> spriteNames = new List<string> { "" };

	int id;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	/// <summary>The id of a sprite name; every name gets one, so name and id always agree.</summary>
	public int GetSpriteIdByName(string name) {
		int i = spriteNames.IndexOf(name);
		if (i < 0) { spriteNames.Add(name); i = spriteNames.Count - 1; }
		return i;
	}

	public int spriteId { get { return id; } set { id = value; } }
	public string spriteName { get { return spriteNames[id]; } set { id = GetSpriteIdByName(value); } }
	public void SetSprite(string name) { spriteName = name; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50, 50);
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public TextAnchor anchor = TextAnchor.MiddleCenter;
	public float Spacing;

	/// <summary>Builds the mesh from the text; nothing is drawn here.</summary>
	public void Commit() { }
}

public class tk2dCamera : MonoBehaviour
{
	/// <summary>The world rectangle the camera sees, centred on the camera.</summary>
	public Rect ScreenExtents {
		get {
			Camera cam = GetComponent<Camera>();
			float h = cam.orthographicSize * 2, w = h * cam.aspect;
			return new Rect(-w / 2, -h / 2, w, h);
		}
	}
}

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnDown;
	public event Action OnUp;
	public event Action OnRelease;
	public event Action OnClick;

	/// <summary>Where a click sends its message, and the message's name (the item goes with it).</summary>
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";

	/// <summary>A press and release on the item: down, up, click and its message, release, as a finger gives them.</summary>
	public void SimulateClick() {
		if (OnDown != null) OnDown();
		if (OnUp != null) OnUp();
		if (OnClick != null) OnClick();
		if (sendMessageTarget != null && SendMessageOnClickMethodName.Length > 0)
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this, SendMessageOptions.DontRequireReceiver);
		if (OnRelease != null) OnRelease();
	}
}

public class tk2dUIBaseItemControl : MonoBehaviour
{
	public tk2dUIItem uiItem;
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	float value;

	/// <summary>The scroll position, from 0 (top) to 1 (bottom).</summary>
	public float Value { get { return value; } set { this.value = Mathf.Clamp01(value); } }
	public float ContentLength { get; set; }
}
