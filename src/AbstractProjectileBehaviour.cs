/*
 * Base for pooled projectiles with a Rigidbody. Setup places and launches them, and a collision
 * damages any IKillable that is hit. Hitting a killable or a "Walls" object, or leaving the
 * boundary's bounds, disables the projectile and returns it to its pool. Subclasses decide what
 * enabling and disabling do.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public abstract class AbstractProjectileBehaviour : AbstractPoolableBehaviour
{
    [SerializeField]
    protected GameObject hitEffectPrefab;
    [SerializeField]
    protected GameObject shotEffectPrefab;
    [SerializeField]
    protected int damageDealt = 1;

    public int DamageDealt {
        get { return damageDealt; }
        private set { damageDealt = value; }
    }

    protected Rigidbody rigidbody;
    protected Renderer renderer;


    protected virtual void Awake() {
        rigidbody = GetComponent<Rigidbody>();
        renderer = GetComponent<Renderer>();
    }

    protected virtual void LateUpdate() {
        // if out of bounds
        if (!Singleton<BoundaryBehaviour>.Instance.Bounds.Contains(transform.position)) {
            Disable();
            ReturnToOwner();
        }
    }

    protected virtual void OnCollisionEnter(Collision collision) {

        GameObject collided = collision.gameObject;
        // Looked up only on the collided object itself, not on its parents.
        IKillable killable = collided.GetComponent<IKillable>();

        if (hitEffectPrefab != null) {
            Instantiate(hitEffectPrefab, transform.position, transform.rotation);
        }

        // Any other collision leaves the projectile active and only spawns the hit effect.
        if (killable != null) {
            killable.ChangeHealth(-1 * DamageDealt);
            Disable();
            ReturnToOwner();
        }
        else if (collided.layer == LayerMask.NameToLayer("Walls")) {
            Disable();
            ReturnToOwner();
        }
    }

    public abstract override void Disable();

    public abstract override void Enable();

    public virtual void Setup(Vector3 position, Quaternion rotation, Vector3 fireForce) {
        transform.position = position;
        transform.rotation = rotation;
        if (shotEffectPrefab != null) {
            Instantiate(shotEffectPrefab, transform.position, transform.rotation);
        }
        // Enable should come first: the Disable overrides make the body kinematic, and an impulse
        // on a kinematic body does not move it.
        rigidbody.AddForce(fireForce, ForceMode.Impulse);
    }
}
