/*
 * Computes a world-space box around every active Renderer under a GameObject. It walks the
 * hierarchy with an explicit stack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace DorvoTec
{
    public static class DonkeyExtention
    {
        public static Bounds GetBoundsRecursive(this GameObject go, bool keepCenter = false)
        {
            // An inactive root logs an error and yields a default Bounds at the origin with zero
            // size.
            if (!go.activeSelf)
            {
                Debug.LogError("Can't calculate bounds from deactivated GameObject.");
                return new Bounds();
            }

            bool first = true;
            Bounds boundsCache = new Bounds();
            Bounds bounds = boundsCache;

            Stack<Transform> transforms = new Stack<Transform>();
            transforms.Push(go.transform);
            while (transforms.Count > 0)
            {
                Transform t = transforms.Pop();
                // Children are pushed after this check, so an inactive object hides its whole
                // subtree.
                if (!t.gameObject.activeSelf) continue;

                var renderer = t.GetComponent<Renderer>();
                if (renderer != null)
                {
                    // The first renderer seeds a zero-size box at its own centre, so the
                    // origin-centred default box is never merged in.
                    if (first)
                    {
                        boundsCache = renderer.bounds;
                        bounds = new Bounds(boundsCache.center, Vector3.zero);
                        first = false;
                    }
                    bounds.Encapsulate(renderer.bounds.max);
                    bounds.Encapsulate(renderer.bounds.min);
                }

                for (int i = 0; i < t.childCount; ++i)
                    transforms.Push(t.GetChild(i));
            }

            // The centre is mirrored through the root's position: with the root at x=1 and the
            // centre at x=3, the centre becomes x=-1.
            if (keepCenter)
                bounds.center = go.transform.position - (bounds.center - go.transform.position);
            return bounds;
        }
    }
}
