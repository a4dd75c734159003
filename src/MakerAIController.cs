/*
 * Runs a roaming enemy that drops asteroids and shows its health with child pips.
 * ChooseNextLookDirection supplies movement goals: toward the origin near or past the walls,
 * otherwise within targetChoiceAngle of the facing. Enable starts a drop loop that, every
 * timeBetweenDrops, asks this object (acting as its own pool) for a new asteroid and launches it
 * against the Maker's velocity; Disable stops the loop. When StartingHealth exceeds 1, health
 * changes hide pips from the end of the list.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(BaseEnemyKillable), typeof(SmoothRoamMoveable))]
public class MakerAIController : AbstractAIController, IObjectPool
{
    [Header("Asteroid Drop Parameters")]
    public GameObject asteroidPrefab;

    #region Private Variables

        private IEnumerator dropCoroutine;
        private Transform dropTransform;
        private Rigidbody rigidbody;

    #endregion

    [Header("Movement Parameters")]
    public float targetChoiceAngle = 90.0f;
    public float nextTargetDistance = 5.0f;
    public float boundaryPad = 5f;
    [Tooltip("Measured in seconds.")]
    public float timeBetweenDrops = 1f;

    private List<Renderer> healthPips = new List<Renderer>();

    protected override void Awake()
    {
        base.Awake();

        this.rigidbody = this.GetComponent<Rigidbody>();
        // The loop is created once here; Enable and Disable start and stop this same enumerator.
        this.dropCoroutine = this.DropAsteroid();

        SpawnPositionSphere spawnPositionSphere = 
            this.GetComponentInChildren<SpawnPositionSphere>();

        if (spawnPositionSphere != null)
        {
            this.dropTransform = spawnPositionSphere.transform;
        }
        else
        {
            // Without a SpawnPositionSphere child, asteroids appear at the Maker's own position.
            this.dropTransform = this.transform;
        }
    }

    protected override void Start()
    {
        base.Start();

        if (this.killable.StartingHealth > 1)
        {
            this.killable.HealthChanged += this.OnHealthChanged;

            // Only renderers tagged HP Pip count, in the order GetComponentsInChildren returns
            // them.
            Renderer[] rs = this.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < rs.Length; i++)
            {
                if(rs[i].gameObject.CompareTag("HP Pip"))
                    this.healthPips.Add(rs[i]);
            }
        }

        // Enable runs here so a Maker placed in the scene starts without a pool; HealthChanged is
        // already subscribed, so ResetHealth shows all pips. A pooled Maker was enabled by its
        // spawner, and a second Enable would run the drop loop twice.
        if (this.Owner == null)
        {
            this.Enable();
        }
    }

    protected override Vector3 ChooseNextGoal()
    {
        float mag;
        Vector3 g = ChooseNextLookDirection(out mag);

        // The scaled direction is returned as the goal itself, without adding the current position
        // as the other controllers do.
        return mag*g;
    }

    private Vector3 ChooseNextLookDirection(out float mag)
    {
        Vector3 g;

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
            // Near a wall the step length is nextTargetDistance; only past a wall does it grow to
            // the distance back plus boundaryPad.
            mag = this.nextTargetDistance;
        }
        else
        {
            // targetChoiceAngle 90 gives headings within 45 degrees either side of the facing.
            float halfAngleRad = Mathf.Deg2Rad*this.targetChoiceAngle/2f;
            float center = Mathf.Atan2(
                    this.transform.forward.z,
                    this.transform.forward.x);
            float radianChoice = UnityEngine.Random.Range(center - halfAngleRad,
                    center + halfAngleRad);

            g = new Vector3(
                Mathf.Cos(radianChoice),
                0.0f,
                Mathf.Sin(radianChoice));
            mag = nextTargetDistance;
        }

        return g;
    }

    private IEnumerator DropAsteroid()
    {
        bool doDrop = false;

        while (true)
        {
            if (doDrop) 
            {
                // After a check made outside the arena, the next check comes one frame later, so
                // the drop fires as soon as the Maker re-enters instead of after a full
                // timeBetweenDrops.
                yield return new WaitForEndOfFrame();
            } else 
            {
                yield return new WaitForSeconds(this.timeBetweenDrops);
            }

            if (BoundaryBehaviour.Instance.Bounds.Contains(
                        this.transform.position))
            {
                var a = (AsteroidProjectileBehaviour)this.GetPoolObject();

                if (a != null)
                {
                    a.Enable();
                    // Owner is set so that ReturnPoolObject accepts this asteroid later.
                    a.Owner = this;
                    // Setup keeps the asteroid where GetPoolObject spawned it and gives it the
                    // Maker's velocity reversed.
                    a.Setup(
                            a.transform.position,
                            a.transform.rotation,
                            -this.rigidbody.velocity);
                }

                doDrop = false;
            } else
            {
                doDrop = true;
            }
        }
    }

    public override void Enable()
    {
        base.Enable();

        this.StartCoroutine(this.dropCoroutine);
    }

    public override void Disable()
    {
        this.StopCoroutine(this.dropCoroutine);

        base.Disable();
    }

    protected virtual void OnHealthChanged(object sender, KillableNotDeadArgs e)
    {
        // Hide or show the indicator cubes that show how much life
        // this alien has.
        //      Map the Maker's starting life to the cubes (N).
        //      Divide the maker's life by N and show or hide
        //          cubes according to their indices.
        //
        //      Enumerate cubes in reverse so the last ones are
        //          hidden first.
        if (this.healthPips.Count > 0)
        {
            float div = 1f*this.killable.StartingHealth / this.healthPips.Count;
            // Worked example: StartingHealth 6 with 3 pips gives div 2; at CurrentHealth 3, (6 -
            // 3) / 2 = 1.5 floors to 1, so only the last pip is hidden. At full health i is 0 and
            // all pips show.
            int i = Mathf.FloorToInt((this.killable.StartingHealth - this.killable.CurrentHealth) / div);

            for (int j = 0; j < this.healthPips.Count; j++)
            {
                if (j < i)
                {
                    this.healthPips[this.healthPips.Count - 1 - j].enabled = false;
                } else
                {
                    this.healthPips[this.healthPips.Count - 1 - j].enabled = true;
                }
            }
        }
    }

    public void ReturnPoolObject(IPoolable obj)
    {
        // Only objects this Maker owns are handled, and they are destroyed rather than kept for
        // reuse.
        if (obj is MonoBehaviour && 
            obj.Owner == this)
        {
            Destroy(
                    (obj as MonoBehaviour).gameObject
                   );

        }
    }

    public IPoolable GetPoolObject()
    {
        IPoolable poolObject = null;

        // Each call instantiates a new asteroid at dropTransform; a prefab without
        // AsteroidProjectileBehaviour logs an error and returns null, which DropAsteroid skips.
        if (this.asteroidPrefab != null &&
                this.asteroidPrefab.GetComponent<AsteroidProjectileBehaviour>()
                != null)
        {
            GameObject asteroid = 
                Instantiate(this.asteroidPrefab,
                        this.dropTransform.position, 
                        this.transform.rotation);
            poolObject = asteroid.GetComponent<AsteroidProjectileBehaviour>();
        }
        else
        {
            Debug.LogError("Missing valid asteroidPrefab!");
        }

        return poolObject;
    }
}
