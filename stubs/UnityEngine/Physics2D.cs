// Stand-in for Unity's 2D physics, plain: bodies move by velocity and gravity and turn by angular
// velocity; colliders are boxes; OnCollisionEnter2D when two begin to overlap; a body that meets a
// collider with no Rigidbody2D (the ground) stops on top of it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        public float gravityScale = 1f;
        public float angularDrag = 0.05f;
        public bool isKinematic;
        public bool simulated = true;
        public bool freezeRotation;
        [SerializeField]
        private float _inertia;

        /// <summary>A box's moment of inertia from its collider, unless one was set.</summary>
        public float inertia
        {
            get
            {
                if (_inertia > 0f) return _inertia;
                Collider2D c = GetComponent<Collider2D>();
                Vector2 s = c != null ? c.WorldSize : Vector2.one;
                return Math.Max(0.0001f, mass * (s.x * s.x + s.y * s.y) / 12f);
            }
            set { _inertia = value; }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0, 0, value); }
        }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
        }

        public void AddRelativeForce(Vector2 force) { AddRelativeForce(force, ForceMode2D.Force); }

        public void AddRelativeForce(Vector2 force, ForceMode2D mode) { AddForce(transform.TransformDirection(force), mode); }

        public void AddTorque(float torque) { AddTorque(torque, ForceMode2D.Force); }

        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (freezeRotation) return;
            angularVelocity += torque / inertia * Mathf.Rad2Deg * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
        }

        /// <summary>
        /// Sleep here is judged from the current velocity alone, whereas Unity lets a body sleep
        /// only after it has rested below its thresholds for a while.
        /// </summary>
        public bool IsSleeping() { return velocity.sqrMagnitude < 0.0001f && Math.Abs(angularVelocity) < 0.01f; }
        public bool IsAwake() { return !IsSleeping(); }

        internal bool Moves { get { return !isKinematic && simulated && gameObject.activeInHierarchy; } }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public Vector2 size = Vector2.one;
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal Vector2 WorldSize
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y));
            }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 c = transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0);
                return new Bounds(new Vector3(c.x, c.y, 0), new Vector3(WorldSize.x, WorldSize.y, 0));
            }
        }
    }

    public class BoxCollider2D : Collider2D { }

    /// <summary>
    /// Collision and overlap tests in this stub use only this collider's axis-aligned box from size
    /// and offset, unlike Unity, which tests the polygon's own points.
    /// </summary>
    public class PolygonCollider2D : Collider2D { }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
    }

    /// <summary>What the receiving object learns of a collision: the other object and the relative velocity.</summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public static class Physics2D
    {
        private static readonly HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();
        private static float _accumulator;
        private const float Contact = 0.001f;

        public static Vector2 gravity = new Vector2(0f, -9.81f);

        internal static IEnumerable<Collider2D> Colliders()
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && !c.isTrigger);
        }

        private static bool Overlap(Bounds a, Bounds b, float slack)
        {
            return a.min.x < b.max.x + slack && a.max.x > b.min.x - slack && a.min.y < b.max.y + slack && a.max.y > b.min.y - slack;
        }

        /// <summary>Runs the fixed steps that the scaled frame time covers.</summary>
        internal static void Simulate(float deltaTime)
        {
            _accumulator += deltaTime;
            while (_accumulator >= Time.fixedDeltaTime)
            {
                _accumulator -= Time.fixedDeltaTime;
                Step(Time.fixedDeltaTime);
            }
        }

        private static void Step(float dt)
        {
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (!rb.simulated) continue;
                if (!rb.isKinematic)
                {
                    rb.velocity += gravity * rb.gravityScale * dt;
                    rb.angularVelocity *= Math.Max(0f, 1f - rb.angularDrag * dt);
                }
                // Kinematic bodies still move by their velocity here, as in Unity, but gravity and
                // angular drag are skipped for them.
                rb.position += rb.velocity * dt;
                if (rb.angularVelocity != 0f && !rb.freezeRotation) rb.transform.Rotate(0f, 0f, rb.angularVelocity * dt);
            }

            List<Collider2D> colliders = Colliders().ToList();
            List<(Collider2D a, Collider2D b, Vector2 relative)> begun = new List<(Collider2D, Collider2D, Vector2)>();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rbb = b.attachedRigidbody;
                    bool aMoves = ra != null && ra.Moves, bMoves = rbb != null && rbb.Moves;
                    if (!aMoves && !bMoves) continue;
                    if (ra != null && ra == rbb) continue;
                    bool was = _touching.Contains((a, b));
                    if (!Overlap(a.bounds, b.bounds, was ? Contact : 0f)) continue;
                    now.Add((a, b));
                    Vector2 va = ra != null ? ra.velocity : Vector2.zero, vb = rbb != null ? rbb.velocity : Vector2.zero;
                    if (!was) begun.Add((a, b, va - vb));
                    // When both colliders have a Rigidbody2D, the pair only gets the collision
                    // message here and the bodies pass through each other, unlike Unity, which
                    // pushes dynamic bodies apart.
                    if (rbb == null) Land(ra, a, b);
                    else if (ra == null) Land(rbb, b, a);
                }
            }
            _touching.Clear();
            _touching.UnionWith(now);

            foreach (var c in begun)
            {
                // The contact point is the midpoint of the two box centres, unlike Unity, which
                // reports points on the touching surfaces.
                Vector2 point = (Vector2)(c.a.bounds.center + c.b.bounds.center) * 0.5f;
                Send(c.a, c.b, c.relative, point);
                Send(c.b, c.a, -c.relative, point);
            }
        }

        /// <summary>A body on a collider with no body (the ground) stops on top of it.</summary>
        private static void Land(Rigidbody2D body, Collider2D mine, Collider2D ground)
        {
            // The body is lifted so its bottom meets the top of the ground whatever side it struck
            // from, and it loses all velocity and spin, where Unity resolves the contact along its
            // normal and can bounce or slide.
            Bounds g = ground.bounds, m = mine.bounds;
            body.position += new Vector2(0f, g.max.y - m.min.y);
            body.velocity = Vector2.zero;
            body.angularVelocity = 0f;
        }

        private static void Send(Collider2D self, Collider2D other, Vector2 relative, Vector2 point)
        {
            if (self._destroyed || other._destroyed) return;
            Collision2D collision = new Collision2D
            {
                collider = other,
                relativeVelocity = relative,
                contacts = new[] { new ContactPoint2D { point = point } }
            };
            GameObject target = self.attachedRigidbody != null ? self.attachedRigidbody.gameObject : self.gameObject;
            Messages.Send(target, "OnCollisionEnter2D", collision);
            if (target != self.gameObject) Messages.Send(self.gameObject, "OnCollisionEnter2D", collision);
        }

        private static bool InMask(Collider2D c, int layerMask) { return (layerMask & (1 << c.gameObject.layer)) != 0; }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return OverlapCircleAll(point, radius, -1); }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && InMask(c, layerMask) && CircleHits(c.bounds, point, radius)).ToArray();
        }

        private static bool CircleHits(Bounds b, Vector2 p, float radius)
        {
            float dx = Math.Max(b.min.x - p.x, Math.Max(0f, p.x - b.max.x));
            float dy = Math.Max(b.min.y - p.y, Math.Max(0f, p.y - b.max.y));
            return dx * dx + dy * dy <= radius * radius;
        }

        public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results) { return OverlapAreaNonAlloc(pointA, pointB, results, -1); }

        public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results, int layerMask)
        {
            Bounds area = new Bounds((pointA + pointB) * 0.5f, new Vector3(Math.Abs(pointA.x - pointB.x), Math.Abs(pointA.y - pointB.y), 0));
            int n = 0;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (n >= results.Length) break;
                if (c.enabled && InMask(c, layerMask) && Overlap(c.bounds, area, 0f)) results[n++] = c;
            }
            return n;
        }
    }

    /// <summary>3D physics settings that the scripts read.</summary>
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
    }
}

namespace UnityEngine
{
    /// <summary>A 3D box collider: NGUI widgets take taps through one; it keeps its size.</summary>
    public class BoxCollider : Behaviour
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }
}
