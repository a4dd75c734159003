/*
 * Adds a gizmo colour field to SpawnPositionSphere, yellow by default.
 */
using UnityEngine;

public partial class SpawnPositionSphere
{
    public Color gizmoColor = Color.yellow;
}
