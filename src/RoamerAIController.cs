/*
 * Enemy AI that wanders. Each goal it chooses is a vector whose direction is the new heading and
 * whose length is how far to travel, which SmoothRoamMoveable consumes. Near or past the boundary
 * it heads toward the world origin; otherwise it picks a random heading around its current facing.
 * Enemies with more than one starting health also hide "HP Pip" renderers as they take damage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SmoothRoamMoveable), typeof(BaseEnemyKillable))]
public class RoamerAIController : AbstractAIController {

    public float targetChoiceAngle = 90;
    public float nextTargetDistance = 5f;
    public float boundaryPad = 3f;

    private List<Renderer> healthPips = new List<Renderer>();

    protected override void Start() {
        base.Start();
        // Pips are wired up only when starting health is above one, so a single-health enemy skips
        // the lookup.
        if (killable.StartingHealth > 1) {
            killable.HealthChanged += OnHealthChanged;
            Renderer[] relems = GetComponentsInChildren<Renderer>();
            for (int i = 0; i < relems.Length; i++) {
                if (relems[i].gameObject.CompareTag("HP Pip")) {
                    healthPips.Add(relems[i]);
                }
            }
        }
        
    }

    protected override Vector3 ChooseNextGoal() {
        float mag;
        Vector3 dir = ChooseNextLookDirection(out mag);
        return mag * dir;
    }

    private Vector3 ChooseNextLookDirection(out float mag) {
        Vector3 goalLook;
        if (!BoundaryBehaviour.Instance.Bounds.Contains(transform.position)) {
            // The travel distance is the square root of SqrDistanceToEdge plus boundaryPad,
            // heading toward the origin.
            mag = Mathf.Sqrt(BoundaryBehaviour.Instance.SqrDistanceToEdge(transform.position)) + boundaryPad;
            goalLook =  -transform.position.normalized;
        }
        else if (BoundaryBehaviour.Instance.SqrDistanceToEdge(transform.position) <= boundaryPad * boundaryPad) {
            // Will head towards the middle
            goalLook = -transform.position.normalized;
            mag = nextTargetDistance;
        }
        else {
            // Example: targetChoiceAngle 90 gives an offset of 45 degrees, so the new heading is
            // random within 45 degrees either side of the current facing, measured in the x-z
            // plane.
            float offset = Mathf.Deg2Rad * targetChoiceAngle / 2f;
            float currAngle = Mathf.Atan2(transform.forward.z, transform.forward.x);
            float goalAngle = UnityEngine.Random.Range(currAngle - offset, currAngle + offset);
            goalLook = new Vector3(Mathf.Cos(goalAngle), 0, Mathf.Sin(goalAngle));
            mag = nextTargetDistance;
        }
        return goalLook;
    }

    protected virtual void OnHealthChanged(object sender, KillableNotDeadArgs e) {
        float eachWidth = 1f * killable.StartingHealth / healthPips.Count;
        // Example: StartingHealth 3 and three pips give a width of 1; at CurrentHealth 1 two pips
        // are hidden, taken from the end of the list.
        int pipsToHide = Mathf.FloorToInt((killable.StartingHealth - killable.CurrentHealth) / eachWidth);
        if (pipsToHide > 0 && killable.CurrentHealth == killable.StartingHealth) {
            Debug.LogError(eachWidth + " " + pipsToHide);
        }
        for (int i = 0; i < healthPips.Count; i++) {
            if (i < pipsToHide) {
                healthPips[healthPips.Count - 1 - i].enabled = false;
            }
            else {
                healthPips[healthPips.Count - 1 - i].enabled = true;
            }
        }
    }

}
