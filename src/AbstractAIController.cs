/*
 * Drives a pooled enemy: Awake caches its mover and killable, and Start subscribes OnDeath to the
 * death event. Each frame, Update picks a new goal from the subclass's ChooseNextGoal once within
 * goalError of the current goal, or else advances movement, while FixedUpdate runs the physics
 * step. Enable resets health, restarts movement and sets a first goal. On death it spawns an
 * optional effect, adds the points from the death args to the score and hands the object back to
 * its owner.
 */
using UnityEngine;

[RequireComponent(typeof(AbstractEnemyMoveable), typeof(IKillable))]
public abstract class AbstractAIController : AbstractPoolableBehaviour
{
    public GameObject deathEffect;

    protected AbstractEnemyMoveable moveable;
    protected IKillable killable;

    protected float goalError = 0.0001f;

    protected virtual void Awake()
    {
        this.moveable = this.GetComponent<AbstractEnemyMoveable>();
        this.killable = this.GetComponent<IKillable>();
    }

    protected virtual void Start()
    {
        this.killable.Death += this.OnDeath;
    }

    protected virtual void Update()
    {
        if (this.moveable.IsCloseEnoughToGoal(this.goalError))
        {
            this.moveable.SetGoal(this.ChooseNextGoal());
        } 
        else
        {
            // Runs only on frames that keep the old goal, so the frame that sets a new goal makes
            // no move.
            this.moveable.MoveUpdate(Time.deltaTime);
        }
    }

    protected virtual void FixedUpdate()
    {
        this.moveable.MovePhysicsUpdate(Time.fixedDeltaTime);
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
        MonoBehaviour o = collision.gameObject.GetComponent<MonoBehaviour>();

        if (o is PlayerBehaviour)
        {
            ((PlayerBehaviour)o).ChangeHealth(-1);
        }
    }

    protected virtual void OnDeath(object sender, KillableDeathArgs e)
    {
        if (this.deathEffect != null) 
        {
            Instantiate(
                this.deathEffect,
                this.transform.position,
                this.transform.rotation);
        }

        GameManager.Instance.ChangeScore(e.Points, false);

        this.ReturnToOwner();
    }

    public override void Disable()
    {
        this.moveable.StopAllMovement();
        this.gameObject.SetActive(false);
    }

    public override void Enable()
    {
        // Activation comes first, so an object that was never active runs Awake and caches its
        // components before they are used.
        this.gameObject.SetActive(true);

        this.killable.ResetHealth();
        this.moveable.InitMovement();
        this.moveable.SetGoal(this.ChooseNextGoal());
    }

    protected abstract Vector3 ChooseNextGoal();
}
