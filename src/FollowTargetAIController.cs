/*
 * Keeps an enemy near the player without attacking. Update looks up the player when it has none,
 * picks a new goal when an active player has moved since the last goal or when the current goal is
 * reached, and advances movement every frame. Follow goals lie on a circle of followDistance
 * around the player. With no active player, the enemy wanders within viewAngle of its facing and
 * is steered toward the origin near or past the walls.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(BaseEnemyKillable),
                  typeof(SmoothSimpleGoalMoveable))]
public class FollowTargetAIController : AbstractAIController
{
    public Transform target;
    public float followDistance = 10f;
    public float boundaryPad = 3.0f;
    public float viewAngle = 90.0f;

    private Vector3 targetPosAtLastGoalSet = Vector3.up;

    protected override void Start() 
    {
        base.Start();
        // Passed to IsCloseEnoughToGoal in place of the base 0.0001.
        this.goalError = 0.1f;
    }

    protected override void Update()
    {
        if (this.target == null)
        {
            this.target = this.FindPlayer();
        }

        // && binds tighter than ||: re-goal when an active target moved since the last goal, or
        // when the goal is reached even with no target.
        if (this.target != null && this.target.gameObject.activeInHierarchy &&
            this.targetPosAtLastGoalSet != this.target.transform.position ||
            this.moveable.IsCloseEnoughToGoal(this.goalError)) 
        {
            this.moveable.SetGoal(this.ChooseNextGoal());
        }

        this.moveable.MoveUpdate(Time.deltaTime);
    }

    protected override Vector3 ChooseNextGoal()
    {
        if (this.target == null)
        {
            this.target = this.FindPlayer();
        }

        Vector3 g;

        if (this.target != null  &&
            this.target.gameObject.activeInHierarchy)
        {
            g = this.ChooseFollowGoal();
            // Update compares this with the target each frame; Vector3.up means no target was
            // being followed.
            this.targetPosAtLastGoalSet = this.target.position;
        }
        else
        {
            g = this.ChooseRandomGoal();
            this.targetPosAtLastGoalSet = Vector3.up;
        }

        return g;
    }

    private Vector3 ChooseFollowGoal()
    {
        Vector3 g;

        // With followDistance 10 and a choice of 0, the goal is the target plus (10, 0, 0).
        float radianChoice = UnityEngine.Random.Range(0, 2 * Mathf.PI);
        g = this.target.transform.position +
            (this.followDistance * 
                new Vector3(
                    Mathf.Cos(radianChoice),
                    0.0f,
                    Mathf.Sin(radianChoice)));

        return g;
    }

    /// <summary>
    /// Direction scaled by mag. Outside the arena: toward the origin, length is distance back to
    /// the box plus boundaryPad. Near a wall: toward the origin, length followDistance/2. Otherwise
    /// a random heading within viewAngle of the facing, length followDistance/2.
    /// The goal is this position plus that offset.
    /// </summary>
    private Vector3 ChooseRandomGoal()
    {
        Vector3 g;
        float mag = this.followDistance / 2;

        // For example, 4 units outside the box with boundaryPad 3 gives a step of 7 toward the
        // origin.
        if(!BoundaryBehaviour.Instance.Bounds.Contains(this.transform.position))
        {
            mag = Mathf.Sqrt(
                    BoundaryBehaviour.Instance.SqrDistanceToEdge(
                        this.transform.position)) + 
                this.boundaryPad;
            g = -this.transform.position.normalized;
        }
        else if (BoundaryBehaviour.Instance.SqrDistanceToEdge(this.transform.position) <= 
            this.boundaryPad * this.boundaryPad)
        {
            g = -this.transform.position.normalized;
        }
        else
        {
            // With viewAngle 90, headings fall within π/4 either side of the facing's heading.
            float halfAngleRad = Mathf.Deg2Rad*this.viewAngle/2f;
            float center = Mathf.Atan2(
                    this.transform.forward.z,
                    this.transform.forward.x);
            float radianChoice = UnityEngine.Random.Range(center - halfAngleRad,
                    center + halfAngleRad);

            g = new Vector3(
                Mathf.Cos(radianChoice),
                0.0f,
                Mathf.Sin(radianChoice));
        }

        g = this.transform.position + g * mag;

        return g;
    }

    public override void Enable()
    {
        base.Enable();

        // base.Enable just stored the target position through ChooseNextGoal; resetting it to the
        // marker makes the next Update see a change and re-goal around the player at once.
        this.targetPosAtLastGoalSet = Vector3.up;
        this.target = this.FindPlayer();
    }

    private Transform FindPlayer()
    {
        Transform playerTransform = null;

        // This is null when no active PlayerBehaviour is in the scene, and that sends
        // ChooseNextGoal to a random goal.
        PlayerBehaviour playerObject = FindObjectOfType<PlayerBehaviour>();

        if (playerObject != null)
        {
            playerTransform = playerObject.transform;
        }

        return playerTransform;
    }
}
