// Stand-in for Unity's 2D physics: Rigidbody2D integrates gravity, velocity, forces, impulses,
// rotation and constraints in the physics step; hinge joints hold bodies together; Raycast finds
// colliders along a segment. Contacts are not computed: the host sends collision and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public RigidbodyConstraints2D constraints;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public bool simulated = true;
        private Vector2 force;
        private float? moveRotation;

        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }

        public float rotation
        {
            get
            {
                float z = transform.eulerAngles.z;
                return z > 180f ? z - 360f : z;
            }
            set
            {
                moveRotation = null;
                transform.rotation = Quaternion.Euler(0, 0, value);
            }
        }

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += f / mass;
            else force += f;
        }

        public void MoveRotation(float angle) { moveRotation = angle; }

        internal void PhysicsStep(float dt)
        {
            if (!simulated || bodyType == RigidbodyType2D.Static) return;
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
                velocity *= 1f / (1f + dt * drag);
                angularVelocity *= 1f / (1f + dt * angularDrag);
            }
            force = Vector2.zero;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0;
            if ((constraints & RigidbodyConstraints2D.FreezeRotation) != 0) angularVelocity = 0;
            position += velocity * dt;
            if (moveRotation.HasValue)
            {
                rotation = moveRotation.Value;
            }
            else if (angularVelocity != 0)
            {
                rotation += angularVelocity * dt;
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        // Where a segment from a to b first meets this collider, as a fraction of the segment, or null.
        internal virtual float? Intersect(Vector2 a, Vector2 b) { return null; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override float? Intersect(Vector2 a, Vector2 b)
        {
            // Only the transform's position and lossy scale set the box; its rotation is ignored,
            // so a turned box is still tested axis-aligned, unlike Unity, whose BoxCollider2D
            // turns with its transform.
            Vector2 s = Vector3.Scale(size, transform.lossyScale), c = (Vector2)transform.position + offset;
            Vector2 min = c - s / 2f, max = c + s / 2f, d = b - a;
            float t0 = 0f, t1 = 1f;
            for (int axis = 0; axis < 2; axis++)
            {
                float p = axis == 0 ? a.x : a.y, dir = axis == 0 ? d.x : d.y, lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                if (Math.Abs(dir) < 1e-9f)
                {
                    if (p < lo || p > hi) return null;
                    continue;
                }
                float ta = (lo - p) / dir, tb = (hi - p) / dir;
                t0 = Math.Max(t0, Math.Min(ta, tb));
                t1 = Math.Min(t1, Math.Max(ta, tb));
                if (t0 > t1) return null;
            }
            return t0;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float? Intersect(Vector2 a, Vector2 b)
        {
            Vector2 c = (Vector2)transform.position + offset, d = b - a, f = a - c;
            // Only the x scale sizes the radius, whereas Unity scales a CircleCollider2D by the
            // larger of the absolute x and y scales, so a circle scaled unevenly is sized
            // differently here.
            float r = radius * Math.Abs(transform.lossyScale.x);
            if (f.sqrMagnitude <= r * r) return 0f;
            float qa = Vector2.Dot(d, d), qb = 2 * Vector2.Dot(f, d), qc = f.sqrMagnitude - r * r, disc = qb * qb - 4 * qa * qc;
            if (qa < 1e-12f || disc < 0) return null;
            float t = (-qb - Mathf.Sqrt(disc)) / (2 * qa);
            return t >= 0 && t <= 1 ? t : (float?)null;
        }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    // Holds its anchor on the connected body's anchor (or on a point in the world when nothing is connected).
    public class HingeJoint2D : Joint2D
    {
        public Vector2 anchor;
        /// <summary>
        /// Unity can fill in connectedAnchor by itself from where the bodies stand; here it stays
        /// as set, so left at zero it pulls the anchor onto the connected body's origin or onto the
        /// world origin.
        /// </summary>
        public Vector2 connectedAnchor;
    }

    public class Collision2D
    {
        public Collider2D collider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }

        public Collision2D(Collider2D collider) { this.collider = collider; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct Ray2D
    {
        public Vector2 origin;
        public Vector2 direction;

        public Ray2D(Vector2 origin, Vector2 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            // An unlimited ray stops 1000 units from its origin, so colliders farther along it are
            // missed, unlike Unity, where such a ray has no end.
            Vector2 end = origin + direction.normalized * (float.IsInfinity(distance) ? 1000f : distance);
            RaycastHit2D best = default(RaycastHit2D);
            float bestT = float.MaxValue;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled))
            {
                float? t = c.Intersect(origin, end);
                if (t.HasValue && t.Value < bestT)
                {
                    bestT = t.Value;
                    best = new RaycastHit2D { collider = c, point = origin + (end - origin) * t.Value, distance = (end - origin).magnitude * t.Value };
                }
            }
            return best;
        }

        // A few passes that pull each enabled hinge's body back onto its anchor.
        internal static void SolveJoints()
        {
            List<HingeJoint2D> joints = Object.FindObjectsOfType<HingeJoint2D>().Where(j => j.enabled).ToList();
            for (int pass = 0; pass < 4 && joints.Count > 0; pass++)
            {
                foreach (HingeJoint2D j in joints)
                {
                    Rigidbody2D body = j.GetComponent<Rigidbody2D>();
                    if (body == null || body.bodyType != RigidbodyType2D.Dynamic) continue;
                    Vector2 mine = j.transform.TransformPoint(j.anchor);
                    Rigidbody2D other = j.connectedBody;
                    Vector2 target = other == null ? j.connectedAnchor : (Vector2)other.transform.TransformPoint(j.connectedAnchor);
                    Vector2 error = target - mine;
                    bool shared = other != null && other.bodyType == RigidbodyType2D.Dynamic;
                    // Unity solves joints with constraint forces in its solver; here each pass
                    // moves the bodies straight onto the anchor (half each when both are dynamic)
                    // and drops any velocity heading away from it.
                    body.position += shared ? error / 2f : error;
                    if (shared) other.position -= error / 2f;
                    body.velocity = Vector2.Dot(body.velocity, error) < 0 ? body.velocity - error.normalized * Vector2.Dot(body.velocity, error.normalized) : body.velocity;
                }
            }
        }
    }
}
