/*
 * Makes an enemy circle and fire at the player. Update looks up the player when it has none, and
 * picks a new goal when an active player has moved since the last goal or when the current goal is
 * reached; it then starts the firing loop if none is running. Goals lie on a circle of
 * followDistance around the player. With no active player, goals lie ahead of the enemy and are
 * steered toward the origin near or past the walls. Shoot uses the same target and viewAngle;
 * Disable stops it and Enable refreshes the target.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(BaseEnemyKillable), typeof(SmoothSimpleGoalMoveable))]
public class ChaseAndShootAIController : AbstractAIController
{
    [Header("Following")]
    public Transform target;

    public float followDistance = 10.0f;
    public float boundaryPad = 3.0f;
    public float viewAngle = 90.0f;

    [Header("Shooting")]
    public GameObject bulletPrefab;

    public float secondsBetweenShots = 0.5f;
    public float fireForce = 20.0f;

    private Transform bulletSpawnTransform;
    private Vector3 targetPosAtLastGoalSet = Vector3.up;
    private bool isShooting = false;
    private bool keepShooting = true;
    private IEnumerator shootCoroutine;

    protected override void Start() 
    {
        base.Start();
        // Passed to IsCloseEnoughToGoal in place of the base 0.0001.
        this.goalError = 0.1f;
        // Needs a SpawnPositionSphere child; without one this line throws.
        this.bulletSpawnTransform = this.GetComponentInChildren<SpawnPositionSphere>().transform;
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

            // isShooting keeps a second firing loop from starting while one is running.
            if (!isShooting)
            {
                this.shootCoroutine = this.Shoot();
                this.StartCoroutine(this.shootCoroutine);
            }
        }

        // Unlike the base Update, movement advances every frame, including the frame that set a
        // new goal.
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
            // Update compares this stored position with the target to detect movement; Vector3.up
            // marks that no target was followed, so an active player appearing almost always
            // triggers a follow goal on the next frame.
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

        // Picks any point on a circle of radius followDistance around the target in the XZ plane;
        // a choice of π/2 gives the target position plus (0, 0, 10).
        float radianChoice = Random.Range(0, 2 * Mathf.PI);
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
    /// the box plus boundaryPad (4 + 3 = 7). Within boundaryPad of a wall: toward the origin,
    /// length followDistance/2. Otherwise a random heading near the facing, length followDistance/2
    /// (5 by default).
    /// The goal is this position plus that offset.
    /// </summary>
    private Vector3 ChooseRandomGoal()
    {
        Vector3 g;
        float mag = this.followDistance / 2;

        if(!BoundaryBehaviour.Instance.Bounds.Contains(this.transform.position))
        {
            mag = Mathf.Sqrt(
                    BoundaryBehaviour.Instance.SqrDistanceToEdge(
                        this.transform.position)) + 
                this.boundaryPad;
            // The arena box is centered on the world origin, so this direction heads back inside.
            g = -this.transform.position.normalized;
        }
        else if (BoundaryBehaviour.Instance.SqrDistanceToEdge(this.transform.position) <= 
            this.boundaryPad * this.boundaryPad)
        {
            g = -this.transform.position.normalized;
        }
        else
        {
            float halfAngleRad = Mathf.Deg2Rad*this.viewAngle/2f;
            // Atan2(z, x) gives the facing's heading in the same convention as the Cos/Sin pair
            // below, so viewAngle 90 picks headings within 45 degrees of the facing.
            float center = Mathf.Atan2(
                    this.transform.forward.z,
                    this.transform.forward.x);
            float radianChoice = Random.Range(center - halfAngleRad,
                    center + halfAngleRad);

            g = new Vector3(
                Mathf.Cos(radianChoice),
                0.0f,
                Mathf.Sin(radianChoice));
        }

        g = this.transform.position + g * mag;

        return g;
    }

    private IEnumerator Shoot()
    {
        this.isShooting = true;

        while (keepShooting) 
        {
            if (this.target == null)
            {
                this.target = this.FindPlayer();
            }

            if (this.target != null && this.target.gameObject.activeInHierarchy) 
            {
                if(BoundaryBehaviour.Instance.Bounds.Contains(
                        this.bulletSpawnTransform.position))
                {
                    Vector3 targetDirection = 
                        (this.target.position-this.transform.position)
                        .normalized;
                    // Vector3.Angle returns 0 to 180 degrees, so with viewAngle 90 a shot needs
                    // the player within 45 degrees of the facing.
                    float angle = Vector3.Angle(targetDirection,
                                    this.transform.forward);

                    if (angle >= -this.viewAngle / 2f &&
                        angle <= this.viewAngle / 2f)
                    {
                        if (this.bulletPrefab != null)
                        {
                            GameObject g = 
                                Instantiate(this.bulletPrefab);

                            // The bullet is enabled before Setup places it at the muzzle and
                            // pushes it along this enemy's facing scaled by fireForce, not toward
                            // the player.
                            g.GetComponent<SingleBulletBehaviour>()
                                .Enable();

                            var bullet = 
                                g.GetComponent<SingleBulletBehaviour>();

                            bullet.Setup(
                                this.bulletSpawnTransform.position,
                                this.transform.rotation,
                                fireForce*this.transform.forward
                            );
                        } else
                        {
                            Debug.Log("SHOOT");
                        }
                    }
                }
            }

            // One check per secondsBetweenShots, whether or not a shot was fired.
            yield return new WaitForSeconds(this.secondsBetweenShots);
        }

        this.isShooting = false;
    }

    public override void Disable()
    {
        if (this.shootCoroutine != null)
        {
            this.StopCoroutine(this.shootCoroutine);
            // Clearing the flag lets Update start a fresh loop after the next Enable.
            this.isShooting = false;
        }

        base.Disable();
    }

    public override void Enable()
    {
        base.Enable();

        // base.Enable has already chosen a goal and looked up the player itself if needed; this
        // refreshes the target afterwards.
        this.target = this.FindPlayer();
        this.keepShooting = true;
    }

    private Transform FindPlayer()
    {
        // Returns the transform of a PlayerBehaviour found in the scene, or null when none is
        // active.
        var playerObject = FindObjectOfType<PlayerBehaviour>();

        if (playerObject != null)
        {
            return playerObject.transform;
        }
        else
        {
            return null;
        }
    }
}
