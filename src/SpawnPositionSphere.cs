/*
 * Draws an editor gizmo sphere, solid or wire, of the set radius at this spawn point, using
 * gizmoColor. This method acts only in Always mode.
 */
using UnityEngine;

public partial class SpawnPositionSphere : MonoBehaviour
{
    public enum GizmoDrawMode
    {
        Always, ParentSelected, SelfSelected, Never
    }

    public GizmoDrawMode drawWhen = GizmoDrawMode.ParentSelected;
    public float radius = 0.5f;
    public bool drawSolid = false;

    void OnDrawGizmos()
    {
        if (drawWhen == GizmoDrawMode.Always)
        {
            Gizmos.color = this.gizmoColor;
            if (drawSolid)
            {
                Gizmos.DrawSphere(transform.position, radius);
            }
            else
            {
                Gizmos.DrawWireSphere(transform.position, radius);
            }
        }
    }
}
