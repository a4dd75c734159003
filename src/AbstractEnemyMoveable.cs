/*
 * Base for enemy movers with a Rigidbody: subclasses supply the goal, the per-frame and physics
 * updates and the goal test, while this class handles turning and starting or freezing physics. A
 * turn goes through DoTurn with SmoothTurn or SharpTurn, which rotate the transform, set
 * changedDirection and clear IsTurning when done. StopAllMovement ends any running turn, clears
 * the flags and makes the body kinematic until InitMovement runs.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public abstract class AbstractEnemyMoveable : MonoBehaviour, IMoveable<AbstractEnemyMoveable>
{
    public bool IsTurning { get; protected set; }

    [SerializeField]
    protected float speed = 5f;
    [SerializeField]
    protected float turnSpeed = 1f;

    protected Rigidbody rigidbody;

    protected bool changedDirection;

    protected System.Collections.IEnumerator turnCoroutine;
    protected bool shouldStartTurn;


    protected virtual void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
    }

    public void DoTurn(Func<Vector3, IEnumerator> turnCoroutine, Vector3 newLookDir)
    {

        // Kept so StopAllMovement can stop this exact coroutine instance.
        this.turnCoroutine = turnCoroutine(newLookDir);
        this.IsTurning = true;

        this.shouldStartTurn = false;

        StartCoroutine(this.turnCoroutine);
    }


    public IEnumerator SmoothTurn(Vector3 newLookDir)
    {
        float t = 0;
        Vector3 startLook = transform.forward;

        // Lasts about 1 / turnSpeed seconds of accumulated time: with turnSpeed 2 the heading is
        // reached at t = 0.5, with 0.5 at t = 2.
        while (t * turnSpeed < 1)
        {
            Vector3 frameLook = Vector3.Slerp(startLook, newLookDir, t * turnSpeed);
            var newRot = new Quaternion();
            newRot.SetLookRotation(frameLook, Vector3.up);

            gameObject.transform.rotation = newRot;
            changedDirection = true;

            yield return new WaitForFixedUpdate();
            t += Time.deltaTime;
        }

        // The last rotation is written with t * turnSpeed just below 1, so the final heading is
        // close to newLookDir rather than set exactly to it.
        this.IsTurning = false;
    }

    public IEnumerator SharpTurn(Vector3 newLookDir)
    {

        var newRot = new Quaternion();
        newRot.SetLookRotation(newLookDir, Vector3.up);

        transform.rotation = newRot;
        changedDirection = true;

        // Cleared before the single yield, so a sharp turn counts as finished in the frame it
        // starts.
        this.IsTurning = false;

        yield return null;
    }

    public abstract bool IsCloseEnoughToGoal(float error);

    public virtual void InitMovement()
    {
        // Covers a call made before Awake has run.
        if (rigidbody == null)
        {
            rigidbody = GetComponent<Rigidbody>();
        }

        rigidbody.isKinematic = false;
    }

    public virtual void StopAllMovement()
    {
        if (this.turnCoroutine != null)
        {
            StopCoroutine(turnCoroutine);
        }

        this.IsTurning = false;

        this.shouldStartTurn = false;
        this.changedDirection = false;

        rigidbody.velocity = Vector3.zero;
        // Kinematic keeps physics from moving the body until InitMovement is called again.
        rigidbody.isKinematic = true;
    }

    public abstract void MovePhysicsUpdate(float physicsDt);
    public abstract void MoveUpdate(float dt);
    public abstract void SetGoal(Vector3 goal);
}
