using System;
using UnityEngine;

/// <summary>
/// Asteroid that is both a pooled projectile and an IKillable, and it subscribes to its own events.
/// Damage that leaves health above zero swaps which child form object is shown. Damage to zero or
/// below spawns the hit effect, disables the asteroid and returns it to its pool. Unlike the base
/// projectile, it is launched by setting velocity directly and reacts only to collisions with other
/// killables.
/// </summary>
public class AsteroidProjectileBehaviour : AbstractProjectileBehaviour, IKillable<AsteroidProjectileBehaviour>
{
    [SerializeField]
    private int startingHealth;
    [SerializeField]
    private int pointsValue;

    public int CurrentHealth { get; private set; }

    public int StartingHealth {
        get { return startingHealth; }
        private set { startingHealth = value; }
    }

    public GameObject[] forms;
    private IKillable killable;

    protected override void Awake() {
        base.Awake();
        // Subscribing to its own events keeps form changes and death handling on the same path
        // that outside listeners use.
        Death += OnDeath;
        HealthChanged += OnHealthChanged;
        killable = GetComponent<IKillable>();
    }

    private void OnHealthChanged(object sender, KillableNotDeadArgs e) {
        SetCurrentForm();
    }

    private void OnDeath(object sender, KillableDeathArgs e) {
        if (hitEffectPrefab != null) {
            Instantiate(hitEffectPrefab, transform.position, transform.rotation);
        }
        Disable();
        ReturnToOwner();
    }

    protected void Start() {
        ResetHealth();
    }

    public event EventHandler<KillableDeathArgs> Death;
    public event EventHandler<KillableNotDeadArgs> HealthChanged;

    public void ChangeHealth(int amount) {
        CurrentHealth += amount;
        if (CurrentHealth <= 0) {
            // The death event carries pointsValue, and OnDeath then retires the asteroid.
            Death?.Invoke(this, new KillableDeathArgs(pointsValue));
        }
        else {
            HealthChanged?.Invoke(this, new KillableNotDeadArgs());
        }
        
    }

    public void ResetHealth() {
        CurrentHealth = StartingHealth;
        SetCurrentForm();
    }

    private void SetCurrentForm() {
        if (forms.Length > 0)
        {
            // 0 <= damageTaken < ratio, means pure form
            // ratios * 1 <= damageTaken < ratios * 2, means pure form 2
            // etc.
            float ratio = 1f * killable.StartingHealth / forms.Length;
            // Example: StartingHealth 6 and three forms give a ratio of 2; at CurrentHealth 3 the
            // damage taken is 3, and 3 / 2 = 1.5 floors to 1, so only forms[1] is active. Full
            // health always gives index 0.
            int chosenIndex = Mathf.FloorToInt((killable.StartingHealth - killable.CurrentHealth) / ratio);
            for (int i = 0; i < forms.Length; i++)
            {
                if (i == chosenIndex)
                {
                    forms[i].SetActive(true);
                }
                else
                {
                    forms[i].SetActive(false);
                }
            }
        }
    }

    public override void Setup(Vector3 position, Quaternion rotation, Vector3 fireForce) {
        transform.position = position;
        transform.rotation = rotation;
        // Sets velocity instead of adding an impulse, so the asteroid moves at exactly fireForce
        // whatever its mass, and no shot effect is spawned.
        rigidbody.velocity = fireForce;
    }

    protected override void OnCollisionEnter(Collision collision) {
        GameObject collided = collision.gameObject;
        IKillable other = collided.GetComponent<IKillable>();
        if (other != null) {
            other.ChangeHealth(-1 * DamageDealt);
            Disable();
            ReturnToOwner();
        }
    }

    public override void Disable() {
        rigidbody.velocity = Vector3.zero;
        rigidbody.isKinematic = true;
        gameObject.SetActive(false);   
    }

    public override void Enable() {
        // Health is restored before activation so a reused asteroid shows its first form.
        ResetHealth();  
        gameObject.SetActive(true);
        rigidbody.isKinematic = false;
    }
}
