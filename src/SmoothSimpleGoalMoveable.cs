/*
 * Moveable that drives to a world position, turning smoothly toward it and re-aiming whenever the
 * direction to the goal shifts.
 */
using UnityEngine;

public class SmoothSimpleGoalMoveable : AbstractEnemyMoveable
{
    private Vector3 goalDir;
    public Vector3 GoalPosition { get; private set; }

    public override bool IsCloseEnoughToGoal(float error) {
            
        // Squared distance is compared, so error is in squared units.
        return Vector3.SqrMagnitude(transform.position - GoalPosition) <= error;
    }

    public override void MovePhysicsUpdate(float physicsDt) {
        if (changedDirection) {
            changedDirection = false;
            rigidbody.velocity = speed * transform.forward;
        }
    }
    
    public override void MoveUpdate(float dt) {
        if (shouldStartTurn && !IsTurning) {
            DoTurn(SmoothTurn, goalDir);
        }
        else {
            // Recomputed each frame when no turn is pending, so any drift off the line to the goal
            // starts a new turn.
            Vector3 goalDirTmp = (GoalPosition - transform.position).normalized;
            if (goalDirTmp != goalDir) {
                goalDir = goalDirTmp;
                shouldStartTurn = true;
            }
        }
    }
    
    public override void SetGoal(Vector3 goal) {
        GoalPosition = goal;
        goalDir = (GoalPosition - transform.position).normalized;
        shouldStartTurn = true;
    }
}
