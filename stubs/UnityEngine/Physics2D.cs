// Stand-in for Unity's 2D physics (UnityEngine): colliders as axis-aligned boxes, bodies moved
// by their velocity and gravity, collision and trigger messages, bounces by the material's
// bounciness, and line and ray casts. Not a physics solver.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Treats every collider as an axis-aligned box at its object's position, so a circle collider
    /// acts as a square twice its radius wide, unlike Unity, which tests true circles. Step skips
    /// kinematic bodies entirely and sends only Enter messages, whereas Unity still moves a
    /// kinematic body by its velocity and also sends Stay and Exit messages.
    /// </summary>
    public class PhysicsMaterial2D : Object
    {
        public float bounciness { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
        internal virtual Vector2 Size => Vector2.zero;

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(Size.x * s.x), Math.Abs(Size.y * s.y), 0));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        internal override Vector2 Size => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override Vector2 Size => new Vector2(2 * radius, 2 * radius);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public bool isKinematic { get; set; }
        public float gravityScale { get; set; } = 1;
        /// <summary>A force over one fixed step, on a mass of 1.</summary>
        public void AddForce(Vector2 force) => velocity += force * Engine.FrameTime;
    }

    public class Collision2D
    {
        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        internal Collision2D(Collider2D collider) { this.collider = collider; }
    }

    /// <summary>
    /// Holds only the collider, while Unity's hit also gives the point, normal and distance.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider { get; }
        internal RaycastHit2D(Collider2D collider) { this.collider = collider; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        static readonly Vector2 gravity = new Vector2(0, -9.81f);
        internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() => Engine.Find(typeof(Collider2D)).Cast<Collider2D>().Where(c => c.enabled).ToList();

        /// <summary>Moves each non-kinematic body, then calls the Enter messages of the contacts that begin.</summary>
        internal static void Step(float dt)
        {
            List<Collider2D> all = Colliders();
            foreach (Rigidbody2D body in Engine.Find(typeof(Rigidbody2D)).Cast<Rigidbody2D>().ToList())
            {
                if (body.isKinematic || body.destroyed) continue;
                body.velocity += gravity * body.gravityScale * dt;
                body.transform.position += (Vector3)(body.velocity * dt);
                Collider2D col = body.GetComponent<Collider2D>();
                if (col == null || !col.enabled) continue;
                foreach (Collider2D other in all)
                {
                    if (other.gameObject == col.gameObject || !other.enabled || other.destroyed) continue;
                    (Collider2D, Collider2D) pair = (col, other);
                    if (!Overlap(col.bounds, other.bounds, out Vector2 push))
                    {
                        touching.Remove(pair);
                        continue;
                    }
                    if (touching.Contains(pair)) continue;
                    if (col.isTrigger || other.isTrigger)
                    {
                        touching.Add(pair);
                        Engine.SendAll(col.gameObject, "OnTriggerEnter2D", other);
                        Engine.SendAll(other.gameObject, "OnTriggerEnter2D", col);
                        continue;
                    }
                    // Only the moving body is pushed out and slowed; the other collider never
                    // moves, even with a body of its own, unlike Unity, where two dynamic bodies
                    // both respond.
                    body.transform.position += (Vector3)push;
                    float bounce = Math.Max(col.sharedMaterial?.bounciness ?? 0, other.sharedMaterial?.bounciness ?? 0);
                    Vector2 v = body.velocity;
                    if (v.x * push.x < 0) v.x = -v.x * bounce;
                    if (v.y * push.y < 0) v.y = -v.y * bounce;
                    body.velocity = v;
                    Engine.SendAll(col.gameObject, "OnCollisionEnter2D", new Collision2D(other));
                    Engine.SendAll(other.gameObject, "OnCollisionEnter2D", new Collision2D(col));
                }
            }
        }

        /// <summary>Whether two boxes overlap, and the shortest push that takes a out of b.</summary>
        static bool Overlap(Bounds a, Bounds b, out Vector2 push)
        {
            float dx = Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x);
            float dy = Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y);
            push = Vector2.zero;
            if (dx <= 0 || dy <= 0) return false;
            if (dx < dy) push.x = (a.center.x < b.center.x ? -1 : 1) * (dx + 1e-4f);
            else push.y = (a.center.y < b.center.y ? -1 : 1) * (dy + 1e-4f);
            return true;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) => Cast(start, end - start, 1f, layerMask);

        /// <summary>A zero direction finds the collider under the origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => Cast(origin, direction.normalized, distance, layerMask);

        static RaycastHit2D Cast(Vector2 origin, Vector2 direction, float length, int layerMask)
        {
            Collider2D best = null;
            float bestT = float.MaxValue;
            foreach (Collider2D c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Bounds b = c.bounds;
                float t0 = 0, t1 = length;
                if (Slab(origin.x, direction.x, b.min.x, b.max.x, ref t0, ref t1) && Slab(origin.y, direction.y, b.min.y, b.max.y, ref t0, ref t1) && t0 < bestT)
                {
                    bestT = t0;
                    best = c;
                }
            }
            return new RaycastHit2D(best);
        }

        static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float a = (min - o) / d, b = (max - o) / d;
            t0 = Math.Max(t0, Math.Min(a, b));
            t1 = Math.Min(t1, Math.Max(a, b));
            return t0 <= t1;
        }
    }
}
