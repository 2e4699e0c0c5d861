// Stand-in for the Unity engine (not here; no registry serves it): 2D physics, plainly. Bodies move
// by their velocity, slowed by their drag (no gravity: the game is seen from above), nothing is
// pushed apart, and trigger and collision messages come from an overlap test of the colliders'
// bounds, where one of the two has a Rigidbody2D. Rays are cast against the same bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        /// <summary>
        /// Simulate never reads this, so no gravity acts on any body. Unity instead pulls each
        /// dynamic body by the world gravity times this scale.
        /// </summary>
        public float gravityScale = 1f;
        public float mass = 1f;
        public float drag;

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0, 0, value); }
        }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            float m = mass > 0f ? mass : 1f;
            velocity += mode == ForceMode2D.Impulse ? force / m : force / m * Time.fixedDeltaTime;
        }

        /// <summary>
        /// Adds torque over mass at once, with no step time and no rotational inertia. Unity
        /// instead applies the torque over the physics step through the body's inertia.
        /// </summary>
        public void AddTorque(float torque) { angularVelocity += torque / (mass > 0f ? mass : 1f); }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal virtual Vector2 Extents { get { return new Vector2(0.5f, 0.5f); } }

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 e = Extents;
                // This is an axis-aligned box of the shape's extents times the lossy scale,
                // centred on the transformed offset. Rotation does not widen it, unlike Unity's
                // bounds of a rotated collider.
                return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(e.x * s.x) * 2f, Math.Abs(e.y * s.y) * 2f, 0f));
            }
        }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.gameObject.Find(typeof(Rigidbody2D)) as Rigidbody2D;
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Extents { get { return size * 0.5f; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// Overlaps and rays treat the circle as its bounding square.
        /// </summary>
        internal override Vector2 Extents { get { return new Vector2(radius, radius); } }
    }

    /// <summary>
    /// Its bounds are the base class's fixed unit square before scale, not its shape as in Unity.
    /// </summary>
    public class PolygonCollider2D : Collider2D
    {
    }

    /// <summary>
    /// Likewise a unit square before scale, not a line as in Unity.
    /// </summary>
    public class EdgeCollider2D : Collider2D
    {
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public float distance { get; set; }
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
        public Transform transform { get { return collider == null ? null : collider.transform; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~4;
        static HashSet<Tuple<Collider2D, Collider2D>> sContacts = new HashSet<Tuple<Collider2D, Collider2D>>();

        static List<Collider2D> Colliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (GameObject go in EngineLoop.AllObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.mComponents)
                {
                    Collider2D col = c as Collider2D;
                    if (col != null && col.enabled && !col.mDestroyed)
                    {
                        list.Add(col);
                    }
                }
            }
            return list;
        }

        internal static void Simulate(float dt)
        {
            List<Collider2D> cols = Colliders();
            foreach (GameObject go in EngineLoop.AllObjects())
            {
                Rigidbody2D rb = go.activeInHierarchy ? go.Find(typeof(Rigidbody2D)) as Rigidbody2D : null;
                if (rb != null && rb.bodyType != RigidbodyType2D.Static)
                {
                    // Linear drag slows the body each step, as Box2D's damping does.
                    rb.velocity *= 1f / (1f + dt * rb.drag);
                    if (rb.velocity != Vector2.zero)
                    {
                        rb.transform.position += (Vector3)(rb.velocity * dt);
                    }
                    if (rb.angularVelocity != 0f)
                    {
                        rb.rotation += rb.angularVelocity * dt;
                    }
                }
            }
            HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>>();
            Bounds[] b = new Bounds[cols.Count];
            bool[] body = new bool[cols.Count];
            for (int i = 0; i < cols.Count; i++)
            {
                b[i] = cols[i].bounds;
                body[i] = cols[i].attachedRigidbody != null;
            }
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    // Layers play no part in contacts here, unlike Unity's layer collision matrix.
                    if ((body[i] || body[j]) && cols[i].gameObject != cols[j].gameObject && b[i].Intersects(b[j]))
                    {
                        now.Add(Tuple.Create(cols[i], cols[j]));
                    }
                }
            }
            foreach (Tuple<Collider2D, Collider2D> p in now)
            {
                bool enter = !sContacts.Contains(p);
                Contact(p.Item1, p.Item2, enter ? "Enter" : "Stay");
            }
            foreach (Tuple<Collider2D, Collider2D> p in sContacts)
            {
                if (!now.Contains(p) && Object.Alive(p.Item1) && Object.Alive(p.Item2))
                {
                    Contact(p.Item1, p.Item2, "Exit");
                }
            }
            sContacts = now;
        }

        static void Contact(Collider2D a, Collider2D c, string phase)
        {
            if (a.isTrigger || c.isTrigger)
            {
                Send(a.gameObject, "OnTrigger" + phase + "2D", c);
                Send(c.gameObject, "OnTrigger" + phase + "2D", a);
                return;
            }
            // Contacts never push bodies apart, and the one contact point is the midpoint of the
            // two bounds' centres, not where the shapes touch as in Unity.
            Vector2 mid = (a.bounds.center + c.bounds.center) * 0.5f;
            Send(a.gameObject, "OnCollision" + phase + "2D", new Collision2D { gameObject = c.gameObject, collider = c, contacts = new[] { new ContactPoint2D { point = mid } } });
            Send(c.gameObject, "OnCollision" + phase + "2D", new Collision2D { gameObject = a.gameObject, collider = a, contacts = new[] { new ContactPoint2D { point = mid } } });
        }

        static void Send(GameObject go, string message, object arg)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.mComponents.ToArray())
            {
                if (c is MonoBehaviour && !c.mDestroyed && ((Behaviour)c).enabled)
                {
                    EngineLoop.Call(c, message, new[] { arg });
                }
            }
        }

        // Distance along the ray to the box, or -1.
        static float Hit(Vector2 o, Vector2 d, Bounds box, float max)
        {
            float tmin = 0f, tmax = max;
            float[] os = { o.x, o.y }, ds = { d.x, d.y }, mins = { box.min.x, box.min.y }, maxs = { box.max.x, box.max.y };
            for (int k = 0; k < 2; k++)
            {
                if (Math.Abs(ds[k]) < 1E-8f)
                {
                    if (os[k] < mins[k] || os[k] > maxs[k])
                    {
                        return -1f;
                    }
                    continue;
                }
                float t1 = (mins[k] - os[k]) / ds[k], t2 = (maxs[k] - os[k]) / ds[k];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax)
                {
                    return -1f;
                }
            }
            return tmin;
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Vector2 d = direction.normalized;
            foreach (Collider2D c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                float t = Hit(origin, d, c.bounds, distance);
                if (t >= 0f)
                {
                    hits.Add(new RaycastHit2D { collider = c, distance = t, point = origin + d * t });
                }
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ToArray();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return RaycastAll(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) { return RaycastAll(origin, direction, distance, DefaultRaycastLayers); }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }

        internal static void Reset() { sContacts.Clear(); }
    }
}
