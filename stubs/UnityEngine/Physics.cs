// Stand-in for the Unity engine (not the engine): plain physics in which every collider is a
// sphere; casts, triggers, rigidbody and character controller moves.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each Step, rigidbodies that are not kinematic fall and move without meeting anything, and
    /// trigger overlaps raise only OnTriggerEnter, while casts skip triggers; Unity also resolves
    /// contacts, sends OnTriggerStay and OnTriggerExit, and by default lets casts hit triggers.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual float Radius { get { return 0.5f; } }
        internal virtual Vector3 Center { get { return transform.position; } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float Radius { get { return radius; } }
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public bool isGrounded { get; private set; }
        internal override float Radius { get { return radius; } }
        float groundY, fall;
        Vector3 last;
        bool placed;

        void Sync()
        {
            if (placed && transform.position == last) return;
            placed = true; groundY = transform.position.y; fall = 0;
        }

        public bool SimpleMove(Vector3 speed)
        {
            Sync();
            fall += 9.81f * Time.deltaTime;
            Move(new Vector3(speed.x * Time.deltaTime, -fall * Time.deltaTime, speed.z * Time.deltaTime));
            if (isGrounded) fall = 0;
            return isGrounded;
        }

        /// <summary>
        /// Move ignores every collider and only stops at the height where the controller was placed
        /// or last moved from outside; Unity's controller slides along colliders instead.
        /// </summary>
        public void Move(Vector3 motion)
        {
            Sync();
            Vector3 p = transform.position + motion;
            isGrounded = p.y <= groundY;
            if (isGrounded) p.y = groundY;
            transform.position = last = p;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        /// <summary>
        /// Adds force straight to velocity, ignoring position, mode and mass, whereas Unity also
        /// applies torque and scales by mode.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { if (!isKinematic) velocity = velocity + force; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.rigidbody) return t.rigidbody;
                return null;
            }
        }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<T> All<T>() where T : Component
        {
            return GameObject.all.Where(g => !g.destroyed).ToList().SelectMany(g => g.components.OfType<T>().ToList());
        }

        internal static void Step(float dt)
        {
            foreach (var rb in All<Rigidbody>().Where(r => !r.isKinematic))
            {
                rb.velocity.y -= 9.81f * dt;
                rb.position = rb.position + rb.velocity * dt;
            }
            var cols = All<Collider>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var t in cols.Where(c => c.isTrigger))
                foreach (var o in cols)
                    if (o.gameObject != t.gameObject && Vector3.Distance(t.Center, o.Center) < t.Radius + o.Radius)
                    {
                        now.Add((t, o));
                        if (!touching.Contains((t, o))) t.gameObject.SendMessage("OnTriggerEnter", o, SendMessageOptions.DontRequireReceiver);
                    }
            touching = now;
        }

        static bool Cast(Vector3 origin, float radius, Vector3 dir, out RaycastHit hit, float distance, int mask)
        {
            hit = default(RaycastHit);
            dir = dir.normalized;
            float best = float.MaxValue;
            foreach (var c in All<Collider>())
            {
                if (!c.enabled || c.isTrigger || ((1 << c.gameObject.layer) & mask) == 0) continue;
                float r = c.Radius + radius;
                Vector3 oc = origin - c.Center;
                if (oc.magnitude < r) continue;
                float b = Vector3.Dot(oc, dir), disc = b * b - (Vector3.Dot(oc, oc) - r * r);
                if (disc < 0) continue;
                float t = -b - (float)System.Math.Sqrt(disc);
                if (t < 0 || t > distance || t >= best) continue;
                best = t;
                hit.collider = c;
                hit.point = c.Center + (origin + dir * t - c.Center).normalized * c.Radius;
            }
            return hit.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 dir, out RaycastHit hit, float distance, int mask) { return Cast(origin, 0, dir, out hit, distance, mask); }
        public static bool Raycast(Vector3 origin, Vector3 dir, float distance, int mask) { return Cast(origin, 0, dir, out _, distance, mask); }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int mask) { return Cast(start, 0, end - start, out hit, Vector3.Distance(start, end), mask); }
        public static bool Linecast(Vector3 start, Vector3 end, int mask) { return Linecast(start, end, out _, mask); }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 dir, out RaycastHit hit, float distance, int mask) { return Cast(origin, radius, dir, out hit, distance, mask); }
        public static bool CapsuleCast(Vector3 p1, Vector3 p2, float radius, Vector3 dir, out RaycastHit hit, float distance, int mask)
        {
            return Cast((p1 + p2) / 2, radius + Vector3.Distance(p1, p2) / 2, dir, out hit, distance, mask);
        }
    }
}
