// Stand-in for the Unity engine's physics (UnityEngine: Collider, SphereCollider, BoxCollider, CharacterController,
// Rigidbody, Physics, RaycastHit, Collision): a little physics on spheres and axis-aligned boxes; triggers and
// collisions are reported once when two colliders start to overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Impulse
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        public Rigidbody attachedRigidbody { get { return gameObject.GetComponent<Rigidbody>(); } }

        internal Vector3 Center { get { return transform.TransformPoint(center); } }

        /// <summary>Distance along the ray to this shape grown by radius, or -1 when it misses.</summary>
        internal abstract float Cast(Ray ray, float radius);

        internal abstract bool Overlaps(Vector3 point, float radius);

        internal abstract bool Overlaps(Collider other);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal float WorldRadius { get { return radius * Math.Max(transform.localScale.x, Math.Max(transform.localScale.y, transform.localScale.z)); } }

        internal override float Cast(Ray ray, float radius)
        {
            var r = WorldRadius + radius;
            var m = ray.origin - Center;
            var b = Vector3.Dot(m, ray.direction);
            var c = m.sqrMagnitude - r * r;
            // A ray starting inside a shape hits it at distance 0, unlike Unity, whose casts do
            // not report colliders that already contain the origin.
            if (c <= 0)
            {
                return 0;
            }
            var disc = b * b - c;
            if (b > 0 || disc < 0)
            {
                return -1;
            }
            return -b - Mathf.Sqrt(disc);
        }

        internal override bool Overlaps(Vector3 point, float radius)
        {
            var r = WorldRadius + radius;
            return (point - Center).sqrMagnitude <= r * r;
        }

        internal override bool Overlaps(Collider other)
        {
            return other.Overlaps(Center, WorldRadius);
        }
    }

    public class CharacterController : SphereCollider
    {
        public bool isGrounded { get; private set; }

        /// <summary>Moves by motion; the ground is the plane y = 0.</summary>
        public void Move(Vector3 motion)
        {
            var p = transform.position + motion;
            isGrounded = p.y <= 0;
            if (isGrounded)
            {
                p.y = 0;
            }
            transform.position = p;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        Vector3 Min { get { return Center - Vector3.Scale(size, transform.localScale) / 2; } }
        Vector3 Max { get { return Center + Vector3.Scale(size, transform.localScale) / 2; } }

        internal override float Cast(Ray ray, float radius)
        {
            var grow = new Vector3(radius, radius, radius);
            var min = Min - grow;
            var max = Max + grow;
            float near = 0, far = float.MaxValue;
            var o = new[] { ray.origin.x, ray.origin.y, ray.origin.z };
            var d = new[] { ray.direction.x, ray.direction.y, ray.direction.z };
            var lo = new[] { min.x, min.y, min.z };
            var hi = new[] { max.x, max.y, max.z };
            for (var i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return -1;
                    }
                    continue;
                }
                var t1 = (lo[i] - o[i]) / d[i];
                var t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : -1;
        }

        internal override bool Overlaps(Vector3 point, float radius)
        {
            var min = Min;
            var max = Max;
            var closest = new Vector3(Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y), Mathf.Clamp(point.z, min.z, max.z));
            return (closest - point).sqrMagnitude <= radius * radius;
        }

        internal override bool Overlaps(Collider other)
        {
            var box = other as BoxCollider;
            if (box == null)
            {
                return other.Overlaps(this);
            }
            Vector3 a = Min, b = Max, c = box.Min, e = box.Max;
            return a.x <= e.x && b.x >= c.x && a.y <= e.y && b.y >= c.y && a.z <= e.z && b.z >= c.z;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool useGravity = true;
        public bool isKinematic;

        /// <summary>Every caller gives an impulse: the velocity changes at once by force / mass.</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force / mass;
        }

        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier, ForceMode mode)
        {
            var direction = transform.position - position;
            var falloff = 1 - Mathf.Clamp01(direction.magnitude / radius);
            AddForce((direction.normalized + Vector3.up * upwardsModifier).normalized * force * falloff, mode);
        }

        internal void Integrate()
        {
            if (isKinematic)
            {
                return;
            }
            if (useGravity)
            {
                velocity += Physics.gravity * Time.fixedDeltaTime;
            }
            var p = transform.position + velocity * Time.fixedDeltaTime;
            // Bodies stop at the plane y = 0, a ground Unity does not have.
            if (p.y < 0)
            {
                p.y = 0;
                velocity = new Vector3(velocity.x, 0, velocity.z);
            }
            transform.position = p;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }

    public class Collision
    {
        public Collider collider;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        static readonly HashSet<KeyValuePair<Collider, Collider>> Touching = new HashSet<KeyValuePair<Collider, Collider>>();

        static List<Collider> Colliders(int layerMask)
        {
            return Engine.LiveComponents(typeof(Collider)).Cast<Collider>()
                .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0).ToList();
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
        {
            return Cast(ray, 0, out hit, distance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
        {
            return Cast(new Ray(origin, direction), 0, out hit, distance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            RaycastHit hit;
            return Cast(new Ray(origin, direction), 0, out hit, distance, layerMask);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hit, float distance, int layerMask)
        {
            return Cast(ray, radius, out hit, distance, layerMask);
        }

        static bool Cast(Ray ray, float radius, out RaycastHit hit, float distance, int layerMask)
        {
            hit = new RaycastHit();
            if (ray.direction.sqrMagnitude < 1e-10f)
            {
                return false;
            }
            var best = float.MaxValue;
            // Triggers are always skipped, unlike Unity, whose casts hit triggers by default.
            foreach (var c in Colliders(layerMask).Where(c => !c.isTrigger))
            {
                var t = c.Cast(ray, radius);
                if (t >= 0 && t <= distance && t < best)
                {
                    best = t;
                    hit.collider = c;
                    hit.distance = t;
                    hit.point = ray.GetPoint(t);
                }
            }
            return hit.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return OverlapSphere(position, radius, ~0);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(c => c.Overlaps(position, radius)).ToArray();
        }

        /// <summary>One fixed step: moves rigidbodies, then reports new overlaps as trigger or collision messages.</summary>
        internal static void Step()
        {
            foreach (Rigidbody body in Engine.LiveComponents(typeof(Rigidbody)))
            {
                body.Integrate();
            }
            var colliders = Colliders(~0);
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            for (var i = 0; i < colliders.Count; i++)
            {
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !a.Overlaps(b))
                    {
                        continue;
                    }
                    var pair = new KeyValuePair<Collider, Collider>(a, b);
                    now.Add(pair);
                    if (Touching.Contains(pair))
                    {
                        continue;
                    }
                    // A trigger pair is reported even when neither side has a Rigidbody, unlike
                    // Unity, which needs one on at least one side.
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a.gameObject, "OnTriggerEnter", b);
                        Send(b.gameObject, "OnTriggerEnter", a);
                    }
                    else if (a.attachedRigidbody != null || b.attachedRigidbody != null)
                    {
                        Send(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
                        Send(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
                    }
                }
            }
            Touching.Clear();
            Touching.UnionWith(now);
        }

        static void Send(GameObject go, string method, object argument)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            // Disabled behaviours get no message, unlike Unity, which sends collision and trigger
            // messages to disabled MonoBehaviours too.
            foreach (var b in go.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList())
            {
                Engine.Invoke(b, method, argument);
            }
        }
    }
}
