/*
 * Measures the arena from four child walls. Awake gathers whichever walls carry a BoxCollider and
 * builds an axis-aligned box from their inner faces. SqrDistanceToEdge then uses these to report a
 * point's squared distance to the nearest wall, or back to the box when the point is outside.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class BoundaryBehaviour : Singleton<BoundaryBehaviour>
{
    private List<BoxCollider> edges;

    public Bounds Bounds { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        this.edges = GetEdges();
        this.Bounds = DetermineBoundary();
    }

    private List<BoxCollider> GetEdges()
    {
        List<BoxCollider> edgeList = new List<BoxCollider>();

        string[] edgeNames = {"Wall N", "Wall E", "Wall S", "Wall W"};

        BoxCollider c;
        Transform edgeTransform;
        for (int i = 0; i < edgeNames.Length; i++)
        {
            edgeTransform = this.transform.Find(edgeNames[i]);

            if (edgeTransform != null)
            {
                c = edgeTransform.gameObject.GetComponent<BoxCollider>();

                if (c != null)
                {
                    edgeList.Add(c);
                }
            }
        }

        return edgeList;
    }

    private Bounds DetermineBoundary()
    {
        // The box's y span is fixed at -1 to 1 and its center at the world origin, so only the gap
        // between inner faces sets its size; with inner faces at z=20, x=30, z=-20 and x=-30 it is
        // 60 by 2 by 40.
        Vector3 a = -Vector3.up;
        Vector3 b = Vector3.up;

        // Unlike GetEdges, this throws if any named wall or its collider is missing.
        b.z = this.transform
                  .Find("Wall N")
                  .gameObject
                  .GetComponent<BoxCollider>()
                  .bounds.min.z;

        b.x = this.transform
                  .Find("Wall E")
                  .gameObject
                  .GetComponent<BoxCollider>()
                  .bounds.min.x;

        a.z = this.transform
                  .Find("Wall S")
                  .gameObject
                  .GetComponent<BoxCollider>()
                  .bounds.max.z;

        a.x = this.transform
                  .Find("Wall W")
                  .gameObject
                  .GetComponent<BoxCollider>()
                  .bounds.max.x;

        return new Bounds(Vector3.zero, b - a);
    }

    public float SqrDistanceToEdge(Vector3 point)
    {
        float min;

        if (this.Bounds.Contains(point))
        {
            min = float.PositiveInfinity;

            // If no walls were found, a point inside the box gets positive infinity.
            for (int i = 0; i < this.edges.Count; i++) 
            {
                float d = this.edges[i].bounds.SqrDistance(point);

                if (d < min)
                {
                    min = d;
                }
            }
        } else 
        {
            min = this.Bounds.SqrDistance(point);
        }

        return min;
    }
}
