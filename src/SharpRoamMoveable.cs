/*
 * Moveable that treats the goal as a world position. SetGoal computes the heading once and
 * MoveUpdate starts a sharp turn toward it. After a direction change, the physics step sets
 * velocity along the new facing.
 */
using UnityEngine;

public class SharpRoamMoveable : AbstractEnemyMoveable
{
    private Vector3 goalPos;
    private Vector3 newForwardDir;
    public override bool IsCloseEnoughToGoal(float error) {
        // Squared distance is compared, so error is in squared units.
        return Vector3.SqrMagnitude(goalPos - transform.position) <= error;
    }

    public override void MovePhysicsUpdate(float physicsDt) {
        if (changedDirection) {
            changedDirection = false;
            rigidbody.velocity = speed * transform.forward;
        }
    }

    public override void MoveUpdate(float dt) {
        if (shouldStartTurn && !IsTurning) {
            DoTurn(SharpTurn, newForwardDir);
        }
    }

    public override void SetGoal(Vector3 goal) {
        goalPos = goal;
        newForwardDir = (goalPos - rigidbody.position).normalized;
        shouldStartTurn = true;
    }
}
