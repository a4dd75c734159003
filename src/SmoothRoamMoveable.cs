/*
 * Moveable that receives its goal as a direction whose length is the travel distance. It turns
 * smoothly toward that heading and counts distance until the goal counts as reached.
 */
using UnityEngine;

public class SmoothRoamMoveable : AbstractEnemyMoveable
{
    private Vector3 goalDir;
    private float distTravelled;
    private float goalDist;
    public override void InitMovement() {
        base.InitMovement();
        distTravelled = 0;
    }
    public override bool IsCloseEnoughToGoal(float error) {
        // Distance is estimated from speed times frame time, not measured. Example: a goal of
        // length 5 at speed 2 counts as reached after about 2.5 seconds of MoveUpdate.
        return goalDist - distTravelled <= error || distTravelled > goalDist;
    }
    
    public override void MovePhysicsUpdate(float physicsDt) {
        if (changedDirection) {
            changedDirection = false;
            // Velocity is reset only after a direction change flagged by the base class.
            rigidbody.velocity = speed * transform.forward;
        }
    }
    
    public override void MoveUpdate(float dt) {
        distTravelled += dt * speed;
        if (shouldStartTurn && !IsTurning) {
            DoTurn(SmoothTurn, goalDir);
        }
    }
    
    public override void SetGoal(Vector3 goal) {
        distTravelled = 0;
        // note goal is a direction, because Roamer AI controller can't get the real distance to the wall
        goalDist = goal.magnitude;
        goalDir = goal.normalized;
        shouldStartTurn = true;
    }
}
