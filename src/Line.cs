/*
 * Pooled line object whose Reset, after the base reset, clears the CustomLineRenderer's vertices
 * and turns its material color back to white.
 */
using UnityEngine;
using PriveLio;
using PriveLio.Pool;

public class Line : BMRecycler {
	public Line() {}
    public override void Reset()
    {
        base.Reset();
        CustomLineRenderer r = gameObject.GetComponent<CustomLineRenderer>();
        r.SetVertexCount(0);
        r.GetComponent<Renderer>().material.color = Color.white;
    }
}
