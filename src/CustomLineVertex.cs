/*
 * Holds one line vertex's distance, position and width.
 */
using UnityEngine;

public class CustomLineVertex
{
	public float dist;
	public Vector3 position = Vector3.zero;
	public float width = 1.0f;
}
