// A stand-in for the Unity engine: simple physics. Colliders have world bounds, rays test them,
// overlapping pairs send trigger and collision messages, and rigidbodies move by velocity,
// gravity and forces. Nothing is pushed apart.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each Step first integrates every rigidbody on an active object. It then tests each pair of
    /// live colliders that has at least one rigidbody, does not share one, and, unless one collider
    /// is a trigger, has a non-kinematic one. Pairs are tested first by world bounds and then by
    /// shape, and the result is compared with the static set of pairs from the previous Step to
    /// choose Enter, Stay or Exit. Queries rebuild the list of live colliders on every call.
    /// </summary>
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public struct LayerMask
    {
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Bullet", "Enemy", "Terrain", "Parabola" };

        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { value = intVal };
        }

        /// <summary>
        /// Names come from a fixed table in this stub, not from the project's layer settings as in
        /// Unity; an empty or unknown name gives -1.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            int index = Array.IndexOf(names, layerName);
            return string.IsNullOrEmpty(layerName) ? -1 : index;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get { return gameObject.GetComponentInParent<Rigidbody>(); }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        internal bool Live
        {
            get { return enabled && !destroyed && gameObject != null && gameObject.activeInHierarchy; }
        }

        /// <summary>World bounds of a local box under this transform.</summary>
        protected Bounds LocalBox(Vector3 center, Vector3 size)
        {
            // Rotated boxes, capsules and mesh colliders are widened to the axis-aligned box
            // around these eight corners, so overlaps and ray hits are tested against that larger
            // box; Unity tests the actual shape.
            Vector3 e = size * 0.5f;
            Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                b.Encapsulate(transform.TransformPoint(corner));
            }
            return b;
        }

        /// <summary>As in Unity, a ray that starts inside the collider does not detect it.</summary>
        internal virtual bool Raycast(Ray ray, float maxDistance, out float distance)
        {
            Bounds b = bounds;
            distance = 0f;
            return !b.Contains(ray.origin) && b.IntersectRay(ray, out distance) && distance <= maxDistance;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return LocalBox(center, size); }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        public override Bounds bounds
        {
            get
            {
                float r = WorldRadius;
                return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
            }
        }

        internal override bool Raycast(Ray ray, float maxDistance, out float distance)
        {
            Vector3 c = transform.TransformPoint(center);
            float r = WorldRadius;
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float q = oc.sqrMagnitude - r * r;
            distance = 0f;
            if (q <= 0f)
            {
                return false;
            }
            float disc = b * b - q;
            if (b > 0f || disc < 0f)
            {
                return false;
            }
            distance = -b - Mathf.Sqrt(disc);
            return distance <= maxDistance;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        public override Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(radius * 2f, radius * 2f, radius * 2f);
                float h = Mathf.Max(height, radius * 2f);
                if (direction == 0)
                {
                    size.x = h;
                }
                else if (direction == 2)
                {
                    size.z = h;
                }
                else
                {
                    size.y = h;
                }
                return LocalBox(center, size);
            }
        }
    }

    /// <summary>A mesh collider is taken as the unit box of its transform (the mesh's bounds).</summary>
    public class MeshCollider : Collider
    {
        public bool convex;

        public override Bounds bounds
        {
            get { return LocalBox(Vector3.zero, Vector3.one); }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity = Vector3.zero;
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic)
            {
                return;
            }
            float m = mass <= 0f ? 1f : mass;
            switch (mode)
            {
                case ForceMode.Force:
                    // Unity applies forces during the next physics step with the fixed time step,
                    // but here velocity changes at once, and Force and Acceleration scale by
                    // Time.deltaTime.
                    velocity += force / m * Time.deltaTime;
                    break;
                case ForceMode.Impulse:
                    velocity += force / m;
                    break;
                case ForceMode.VelocityChange:
                    velocity += force;
                    break;
                default:
                    velocity += force * Time.deltaTime;
                    break;
            }
        }

        /// <summary>A force away from the explosion, falling off linearly to zero at the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force);
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode = ForceMode.Force)
        {
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 dir = transform.position - from;
            float d = dir.magnitude;
            if (explosionRadius > 0f && d > explosionRadius)
            {
                return;
            }
            float falloff = explosionRadius > 0f ? 1f - d / explosionRadius : 1f;
            AddForce((d > 0f ? dir / d : Vector3.up) * explosionForce * falloff, mode);
        }

        public void Sleep()
        {
            velocity = Vector3.zero;
        }

        internal void Integrate(float dt)
        {
            if (isKinematic)
            {
                return;
            }
            if (useGravity)
            {
                velocity += Physics.gravity * dt;
            }
            if (drag > 0f)
            {
                velocity *= 1f / (1f + drag * dt);
            }
            transform.position += velocity * dt;
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }

        public Collider collider
        {
            get { return m_Collider; }
        }

        public Transform transform
        {
            get { return m_Collider == null ? null : m_Collider.transform; }
        }

        public Rigidbody rigidbody
        {
            get { return m_Collider == null ? null : m_Collider.attachedRigidbody; }
        }
    }

    public class Collision
    {
        internal Collider other;

        public Collider collider
        {
            get { return other; }
        }

        public GameObject gameObject
        {
            get { return other.gameObject; }
        }

        public Transform transform
        {
            get { return other.transform; }
        }

        public Rigidbody rigidbody
        {
            get { return other.attachedRigidbody; }
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers = true;
        public const int DefaultRaycastLayers = ~(1 << 2);

        private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Clear()
        {
            touching.Clear();
        }

        private static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in GameObject.all)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is Collider col && col.Live)
                    {
                        list.Add(col);
                    }
                }
            }
            return list;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            return RaycastAll(ray, maxDistance, DefaultRaycastLayers);
        }

        /// <summary>All colliders the ray meets within maxDistance, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !queriesHitTriggers))
                {
                    continue;
                }
                float d;
                if (c.Raycast(ray, maxDistance, out d))
                {
                    // The normal here is always the reversed ray direction; Unity reports the
                    // surface normal of the collider that was hit.
                    hits.Add(new RaycastHit { m_Collider = c, distance = d, point = ray.GetPoint(d), normal = -ray.direction });
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        private static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa && b is SphereCollider sb)
            {
                float r = sa.WorldRadius + sb.WorldRadius;
                return (sa.transform.TransformPoint(sa.center) - sb.transform.TransformPoint(sb.center)).sqrMagnitude <= r * r;
            }
            if (a is SphereCollider || b is SphereCollider)
            {
                SphereCollider s = a as SphereCollider ?? (SphereCollider)b;
                Collider o = s == a ? b : a;
                Vector3 c = s.transform.TransformPoint(s.center);
                Bounds ob = o.bounds;
                Vector3 closest = Vector3.Max(ob.min, Vector3.Min(ob.max, c));
                float r = s.WorldRadius;
                return (closest - c).sqrMagnitude <= r * r;
            }
            return a.bounds.Intersects(b.bounds);
        }

        /// <summary>Moves rigidbodies, then sends Enter/Stay/Exit messages for overlapping pairs.</summary>
        internal static void Step(float dt)
        {
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Rigidbody rb && !rb.destroyed)
                    {
                        rb.Integrate(dt);
                    }
                }
            }
            List<Collider> colliders = LiveColliders();
            Rigidbody[] bodies = colliders.Select(c => c.attachedRigidbody).ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider, bool)> events = new List<(Collider, Collider, bool)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Bounds bi = colliders[i].bounds;
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Rigidbody ri = bodies[i];
                    Rigidbody rj = bodies[j];
                    if (ri == null && rj == null)
                    {
                        continue;
                    }
                    if (ri != null && ri == rj)
                    {
                        continue;
                    }
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && (ri == null || ri.isKinematic) && (rj == null || rj.isKinematic))
                    {
                        continue;
                    }
                    if (!bi.Intersects(b.bounds) || !Overlap(a, b))
                    {
                        continue;
                    }
                    now.Add((a, b));
                    events.Add((a, b, trigger));
                }
            }
            foreach ((Collider a, Collider b, bool trigger) in events)
            {
                string phase = touching.Contains((a, b)) ? "Stay" : "Enter";
                Send(a, b, trigger, phase);
            }
            foreach ((Collider a, Collider b) in touching.ToArray())
            {
                if (!now.Contains((a, b)) && a.Live && b.Live)
                {
                    Send(a, b, a.isTrigger || b.isTrigger, "Exit");
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        private static void Send(Collider a, Collider b, bool trigger, string phase)
        {
            Deliver(a, b, trigger, phase);
            Deliver(b, a, trigger, phase);
        }

        private static void Deliver(Collider self, Collider other, bool trigger, string phase)
        {
            if (self.destroyed || other.destroyed || self.gameObject == null)
            {
                return;
            }
            object arg;
            if (trigger)
            {
                arg = other;
            }
            else
            {
                arg = new Collision { other = other };
            }
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            List<GameObject> targets = new List<GameObject> { self.gameObject };
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                targets.Add(body.gameObject);
            }
            foreach (GameObject go in targets)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                    {
                        Messages.Call(mb, message, arg, true);
                    }
                }
            }
        }
    }
}
