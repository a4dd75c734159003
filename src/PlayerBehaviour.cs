/*
 * Player ship that turns toward the mouse and fires pooled bullets, taking recoil opposite to each
 * shot. Awake builds the bullet parent, finds three life-indicator children and then calls Kill.
 * The ship therefore stays inactive until Spawn, which places it at the origin with full health,
 * shows the requested lives, destroys killables near the spawn point and makes it invulnerable for
 * a set time. Health changes raise Death or HealthChanged for outside listeners, and Clear removes
 * those listeners and the bullet parent.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PlayerBehaviour: AbstractObjectPoolBehaviour<SingleBulletBehaviour>, IKillable {
    public GameObject deathEffectPrefab;
    public GameObject invulnerabilityEffect;
    public int CurrentHealth { get; private set; }

    public bool IsDead => isDead;

    public int StartingHealth => startingHealth;

    public event EventHandler<KillableDeathArgs> Death;
    public event EventHandler<KillableNotDeadArgs> HealthChanged;

    private Rigidbody rigidbody;
    private Transform bulletSpawnTransform;
    private Transform bulletParent;
    private bool fireBullet;
    /// <summary>
    /// Starts true so input is ignored before the first Spawn.
    /// </summary>
    private bool isDead = true;
    private bool isInvulnerable;
    private Collider[] colliders = new Collider[0];
    private GameObject[] lives;
    /// <summary>
    /// OverlapSphereNonAlloc reports at most 100 colliders into this buffer per spawn.
    /// </summary>
    private Collider[] overlapColliders = new Collider[100];
    private int overlapMask;

    public float recoilForce = 10f;
    public float bulletForceMultiplier = 1f;
    [Tooltip("The radius of the killzone around where the player spawns.")]
    public float deathOverlapRadius = 10f;
    public int startingHealth = 3;

    private void Awake() {
        colliders = GetComponentsInChildren<Collider>();
        rigidbody = GetComponent<Rigidbody>();
        // Covers every layer except the player's own, so the spawn check skips the ship's
        // colliders.
        overlapMask = ~(1 << gameObject.layer);
        // create bullet parent
        GameObject t = new GameObject("Bullet Pool");
        bulletParent = t.transform;
        bulletParent.position = Vector3.zero;
        lives = new GameObject[3];
        lives[0] = transform.Find("Ship Visuals/PlayerShip_Life_01").gameObject;
        lives[1] = transform.Find("Ship Visuals/PlayerShip_Life_02").gameObject;
        lives[2] = transform.Find("Ship Visuals/PlayerShip_Life_03").gameObject;
        Kill();
    }

    private void Start() {
        CurrentHealth = startingHealth;
        bulletSpawnTransform = transform.Find("BulletSpawnPosition");
    }

    private void Update() {

        
        // if left mouse is down, fire and turn
        if (!isDead && Input.GetMouseButtonDown(0)) {
            // Input is read in Update, and the shot is consumed in FixedUpdate, where the forces
            // are applied.
            fireBullet = true;
            // update rotation to look at mouse
            Quaternion rot = CalcNewRotation(Input.mousePosition, Camera.main);
            transform.rotation = rot;
        }
    }

    private void FixedUpdate() {
        if (fireBullet) {
            SingleBulletBehaviour bullet = GetPoolObject();
            bullet.transform.parent = bulletParent;
            bullet.Enable();
            rigidbody.AddForce(recoilForce * -transform.forward, ForceMode.Impulse);
            // Example: recoilForce 10 and bulletForceMultiplier 1 push the ship back with an
            // impulse of 10 and launch the bullet with 10. Enable runs before Setup so the bullet
            // is no longer kinematic when its impulse is added.
            bullet.Setup(bulletSpawnTransform.position, transform.rotation, bulletForceMultiplier * recoilForce * transform.forward);
            fireBullet = false;
        }
    }

    protected virtual void OnCollisionEnter(Collision collision) {
        // collided into wall
        if (collision.gameObject.layer == LayerMask.NameToLayer("Walls")) {
            // Hitting a wall removes all remaining health, so it is fatal unless the ship is
            // invulnerable.
            ChangeHealth(-CurrentHealth);
        }
    }

    private Quaternion CalcNewRotation(Vector3 mousePos, Camera camera) {

        // using ScreenToWorldPoint
        Quaternion rot = new Quaternion();
        Vector3 mousePosTranslate = new Vector3(
            mousePos.x,
            mousePos.y,
            camera.transform.position.y - transform.position.y
        );
        Vector3 specificPoint = camera.ScreenToWorldPoint(mousePosTranslate); // specific point isn't the same as mouse position
        Vector3 newForwardDir = (specificPoint - rigidbody.position).normalized;
        rot.SetLookRotation(newForwardDir, Vector3.up);
        return rot;
    }

    public void ChangeHealth(int amount) {

        // While invulnerable only damage is ignored; healing still applies.
        if (isInvulnerable && amount < 0) {
            return;
        }
        CurrentHealth += amount;
        if (CurrentHealth <= 0) {
            if (deathEffectPrefab != null) {
                Instantiate(deathEffectPrefab, transform.position, transform.rotation);
            }
            // The player's death is worth zero points.
            Death?.Invoke(this, new KillableDeathArgs(0));
        }
        else {
            HealthChanged?.Invoke(this, new KillableNotDeadArgs());
        }
    }

    public void Kill() {
        isDead = true;
        rigidbody.velocity = Vector3.zero;
        rigidbody.isKinematic = true;
        gameObject.SetActive(false);
    }

    public void Spawn(float invulnSeconds, int livesShown) {
        isDead = false;
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;
        rigidbody.isKinematic = false;
        isInvulnerable = true;
        CurrentHealth = startingHealth;
        gameObject.SetActive(true);
        for (int i = 0; i < lives.Length;  i++) {
            // Example: with livesShown 2, lives[0] and lives[1] are shown and lives[2] is hidden.
            bool isVisible = i < livesShown;
            lives[i].SetActive(isVisible);
        }

        // Score changes stay off until the invulnerability timer ends, which covers the kills made
        // just below.
        Singleton<GameManager>.Instance.CanChangeScore = false;
        int foundColliders = Physics.OverlapSphereNonAlloc(transform.position, deathOverlapRadius, overlapColliders, overlapMask);
        for (int i = 0; i < foundColliders; i++) {
            GameObject obj = overlapColliders[i].gameObject;
            IKillable killable = GameManager.FindComponentInHierarchy<IKillable>(obj);
            if (killable != null) {
                // Reduces each nearby killable's health by its full current amount, clearing space
                // around the spawn point.
                killable.ChangeHealth(-killable.CurrentHealth);
            }
        }

        StartCoroutine(InvulnerabilityTimer(invulnSeconds));
    }

    private IEnumerator InvulnerabilityTimer(float invulnSeconds) {
        bool useEffect = invulnerabilityEffect != null;
        if (useEffect) {
            invulnerabilityEffect.SetActive(true);
        }
        // Disabling every child collider lets the ship pass through everything while invulnerable.
        ChangeColliderState(false);
        yield return new WaitForSeconds(invulnSeconds);
        isInvulnerable = false;
        ChangeColliderState(true);
        Singleton<GameManager>.Instance.CanChangeScore = true;
        if (useEffect) {
            invulnerabilityEffect.SetActive(false);
        }
    }

    public void Clear() {
        // Dropping all subscribers before destroying the pool parent means no listener hears any
        // later health change.
        Death = null;
        HealthChanged = null;
        Destroy(bulletParent.gameObject);
    }

    public void ResetHealth() {
        CurrentHealth = startingHealth;
    }

    private void ChangeColliderState(bool isEnabled) {
        for (int i = 0; i < colliders.Length; i++) {
            colliders[i].enabled = isEnabled;
        }
    }
}
