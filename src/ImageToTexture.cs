/*
 * Builds a flat quad mesh at Start and puts a downloaded image on it. The four vertices span
 * `region`, multiplied per axis by `scale`, and the UVs span `uv`. The image comes through WWW,
 * either a Graph API picture for an id or any URL. The download runs as a coroutine. When it ends,
 * the response texture and the "tk2d/BlendVertexColor" shader are set on the renderer's material,
 * and the optional callback learns whether the request reported an error.
 */
using UnityEngine;
using System.Collections;
using System;

public class ImageToTexture : MonoBehaviour
{
	private Color[] colors;
	/// <summary>
	/// Default is a 2.2-unit square centred on the object's origin, from -1.1 to 1.1 on both axes.
	/// </summary>
	public Rect region = new Rect(-1.1f,-1.1f,2.2f,2.2f);
	private Rect uv = new Rect(0,0,1,1);
	private Vector3 scale=Vector3.one;
	
	public ImageToTexture()
	{
	}
	
	void Start ()
	{
		BuildMesh();
	}
	
	void Update ()
	{
	}

	public void BuildMesh () {
		MeshFilter filter = gameObject.GetComponent<MeshFilter>();
		Mesh mesh = new Mesh();
		// Vertex order is bottom-left, top-left, bottom-right, top-right. The triangle indices and
		// UVs rely on this order.
		mesh.vertices = new Vector3[] {
			Vector3.right*region.xMin*scale.x + Vector3.up*region.yMin*scale.y,
			Vector3.right*region.xMin*scale.x + Vector3.up*region.yMax*scale.y,
			Vector3.right*region.xMax*scale.x + Vector3.up*region.yMin*scale.y,
			Vector3.right*region.xMax*scale.x + Vector3.up*region.yMax*scale.y
		};
	
		mesh.uv = new Vector2[] {
			new Vector2(uv.xMin, uv.yMin),
			new Vector2(uv.xMin, uv.yMax),
			new Vector2(uv.xMax, uv.yMin),
			new Vector2(uv.xMax, uv.yMax)
		};

		// Triangles 0-1-3 and 0-3-2 cover the quad. Seen looking along +z, both wind clockwise.
		mesh.triangles = new int[]{0,1,3,0,3,2};

		//Make Mesh fit colors
		// to colors first,, then to update mesh recalculate bounds and normals.
		if (colors != null && colors.Length == mesh.vertices.Length) {
			// Vertex colors are applied only when there is exactly one per vertex, that is four.
			// Otherwise the mesh gets none.
			mesh.colors = colors;
		}
		
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();

		filter.mesh = mesh;
		
		// shared mesh
		Mesh sharedMesh = filter.sharedMesh;
		sharedMesh.RecalculateBounds();
		sharedMesh.RecalculateNormals();
	}

	public void SetUserImageFromId(string id, Action<bool> completeCallback=null) {
		StartCoroutine(UserImage(id,true,completeCallback));
	}

	public void SetUserImageFromURL(string url, Action<bool> completeCallback=null) {
		StartCoroutine(UserImage(url,false,completeCallback));
	}
	
	public void SetGiftImage () {
		GetComponent<Renderer>().material.mainTexture = new Texture();
		GetComponent<Renderer>().material.shader = Shader.Find("tk2d/BlendVertexColor");
	}
	
	private IEnumerator UserImage(string str, bool isId, Action<bool> completeCallback=null) {
		WWW www=null;
		// Asks the Graph API for the user's picture at 130x130 pixels.
		if (isId) www = new WWW ("https://graph.facebook.com/"+str+"/picture?height=130&type=normal&width=130");
		else www = new WWW(str);
		
		// Suspends the coroutine until the download finishes or fails.
		yield return www;
		
		bool isComplete=true;
		
		if(www.error != null) {
			isComplete = false;
		}
		this.GetComponent<Renderer>().material.mainTexture = www.texture;
		this.GetComponent<Renderer>().material.shader = Shader.Find("tk2d/BlendVertexColor");
		
		if(completeCallback!=null) completeCallback(isComplete);
	}
}
