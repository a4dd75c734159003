// Stand-in for the Unity engine, not the engine: rigidbodies that move on each fixed step, box
// colliders with axis-aligned bounds, first-contact messages and sphere overlap queries.
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Impulse
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public float mass = 1;
        public float drag;

        public Vector3 position
        {
            get { return transform.position; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += mode == ForceMode.Impulse ? force / mass : force * Time.fixedDeltaTime / mass;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;

        public abstract Bounds bounds { get; }

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        internal bool Live
        {
            get { return enabled && !destroyed && gameObject.InScene && gameObject.activeInHierarchy; }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        public override Bounds bounds
        {
            // The box ignores the transform's rotation and scale, where Unity's bounds enclose the
            // rotated, scaled box.
            get { return new Bounds(transform.position + center, size); }
        }
    }

    public class Collision
    {
        public Collision(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; }
    }

    public static class LayerMask
    {
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }, { "Player", 8 }, { "Walls", 9 }
        };

        public static int NameToLayer(string layerName)
        {
            return layers.TryGetValue(layerName, out int layer) ? layer : -1;
        }
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        private static List<Collider> LiveColliders()
        {
            return Host.SceneObjects().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live).ToList();
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask)
        {
            int count = 0;
            foreach (Collider c in LiveColliders())
            {
                if (count < results.Length && (layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.SqrDistance(position) <= radius * radius)
                {
                    results[count++] = c;
                }
            }
            return count;
        }

        /// <summary>Moves the bodies, then sends OnCollisionEnter to both sides of each new contact.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Host.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
            {
                if (!rb.isKinematic && !rb.destroyed)
                {
                    // No gravity is added, so a body moves only by its velocity, unlike a Unity
                    // rigidbody, which falls by default.
                    rb.transform.position += rb.velocity * dt;
                    rb.velocity *= Mathf.Clamp01(1 - rb.drag * dt);
                }
            }

            List<Collider> colliders = LiveColliders();
            Rigidbody[] bodies = colliders.Select(c => c.attachedRigidbody).ToArray();
            Bounds[] boxes = colliders.Select(c => c.bounds).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            var enters = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    bool moving = (ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic);
                    if (ra == rb || !moving || !boxes[i].Overlaps(boxes[j]))
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (!contacts.Contains((a, b)) && !contacts.Contains((b, a)))
                    {
                        enters.Add((a, b));
                    }
                }
            }
            contacts.Clear();
            contacts.UnionWith(now);

            // A contact only sends OnCollisionEnter; the boxes are not pushed apart and no
            // OnCollisionStay or OnCollisionExit follows, unlike Unity.
            foreach (var (a, b) in enters)
            {
                GameObject ga = a.attachedRigidbody?.gameObject ?? a.gameObject;
                GameObject gb = b.attachedRigidbody?.gameObject ?? b.gameObject;
                if (a.Live && b.Live)
                {
                    Host.Collide(ga, gb);
                }
                if (a.Live && b.Live)
                {
                    Host.Collide(gb, ga);
                }
            }
        }
    }
}
