/*
 * Enemy AI that alternates between driving to a goal and standing still to shoot. Update moves it
 * until the moveable reports it is close enough, then starts the Shoot coroutine. That coroutine
 * halts movement, turns toward the player and fires a newly instantiated bullet every
 * secondsBetweenShots while the player is inside the view cone. With stayInPlace false, the
 * coroutine ends after timeToChooseNextPosition seconds and sets a random goal inside the padded
 * boundary. Physics movement is skipped while isShooting is true.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(BaseEnemyKillable), typeof(SmoothSimpleGoalMoveable))]
public class MovingTurretAIController : AbstractAIController
{
    
    public float secondsBetweenShots = 0.5f;
    public float fireForce = 20.0f;
    public GameObject bulletPrefab;
    public float boundaryPad = 3.0f;
    public float viewAngle = 90.0f;
    public bool stayInPlace = true;
    public float timeToChooseNextPosition = 5f;
    private bool keepShooting = true;
    private bool isShooting = false;
    private IEnumerator shootCoroutine;
    private Transform bulletSpawnTransform;


    protected override void Start() {
        base.Start();
        // The moveable compares squared distance with this value, so 0.1 means within about 0.32
        // units of the goal.
        goalError = 0.1f;
        bulletSpawnTransform = GetComponentInChildren<SpawnPositionSphere>().transform;
    }

    protected override void Update() {

        // isShooting stops a second Shoot coroutine from starting while one is already running.
        if (moveable.IsCloseEnoughToGoal(goalError) && !isShooting) {
            keepShooting = true;
            shootCoroutine = Shoot();
            StartCoroutine(shootCoroutine);
        }
        else if (!moveable.IsCloseEnoughToGoal(goalError)) {
            moveable.MoveUpdate(Time.deltaTime);
        }

    }

    protected override void FixedUpdate() {
        if (!isShooting) {
            moveable.MovePhysicsUpdate(Time.fixedDeltaTime);
        }
    }

    protected override Vector3 ChooseNextGoal() {
        Bounds bounds = BoundaryBehaviour.Instance.Bounds;
        Vector3 max = bounds.max - new Vector3(boundaryPad, 0, boundaryPad);
        Vector3 min = bounds.min + new Vector3(boundaryPad, 0, boundaryPad);
        // Example: bounds spanning x from -20 to 20 with boundaryPad 3 give x between -17 and 17;
        // y is always 0.
        Vector3 goal = new Vector3(
            UnityEngine.Random.Range(min.x, max.x),
            0,
            UnityEngine.Random.Range(min.z, max.z)
        );
        return goal;
    }

    IEnumerator Shoot() {
        moveable.StopAllMovement();
        Transform t = null;
        isShooting = true;
        float time = 0.0f;
        while(keepShooting) {
            if (t == null) {
                t = FindPlayer();
            }
            if (t != null && t.gameObject.activeInHierarchy) {
                Vector3 dirToTarget = (t.position - transform.position).normalized;
                float angle = Vector3.Angle(dirToTarget, transform.forward);
                // Outside the cone, the turret only starts a turn toward the player if none is in
                // progress, and fires nothing that round.
                if (angle >= -viewAngle / 2.0f && angle <= viewAngle / 2.0f) {
                    if (bulletPrefab != null) {
                        // Each shot instantiates a new bullet rather than taking one from a pool.
                        GameObject temp = Instantiate(bulletPrefab);
                        temp.GetComponent<SingleBulletBehaviour>().Enable();
                        SingleBulletBehaviour bullet = temp.GetComponent<SingleBulletBehaviour>();
                        bullet.Setup(bulletSpawnTransform.position, transform.rotation, fireForce * transform.forward);
                    }
                    else {
                        Debug.Log("SHOOT");
                    }
                }
                else if (!moveable.IsTurning) {
                    moveable.DoTurn(moveable.SmoothTurn, dirToTarget);
                }
            }
            

            yield return new WaitForSeconds(secondsBetweenShots);
            time += secondsBetweenShots;


            // Example: 0.5 seconds between shots and a 5 second limit give ten waits before it
            // moves on; with stayInPlace true, the loop ends only through Disable.
            if (!stayInPlace && time >= timeToChooseNextPosition) {
                keepShooting = false;
            }

        }

        if (!stayInPlace) {
            moveable.InitMovement();
            moveable.SetGoal(ChooseNextGoal());
        }
        isShooting = false;
    }

    private Transform FindPlayer() {
        PlayerBehaviour p = UnityEngine.Object.FindObjectOfType<PlayerBehaviour>();
        if (p != null) {
            return p.transform;
        }
        // can't find player
        return null;
    }

    public override void Disable() {
        if (shootCoroutine != null) {
            StopCoroutine(shootCoroutine);
            // Cleared here because the stopped coroutine never reaches its own reset, and Update
            // needs it false before it can shoot again.
            isShooting = false;
        }
        base.Disable();
    }

    public override void Enable() {
        base.Enable();
        keepShooting = true;
    }

}
