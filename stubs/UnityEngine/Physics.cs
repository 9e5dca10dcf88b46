// Stand-in for the Unity engine (not the real engine): colliders, rigidbodies and contacts. Shapes
// are world-space spheres (sphere and capsule colliders) or axis-aligned boxes; nothing moves by
// force, a rigidbody only keeps what was applied.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal bool Active => enabled && !destroyed && gameObject.Live;
    }

    public class BoxCollider : Collider { public Vector3 size = Vector3.one; }
    public class SphereCollider : Collider { public float radius = 0.5f; }
    public class CapsuleCollider : Collider { public float radius = 0.5f, height = 2; }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public bool isKinematic;
        public Vector3 force, torque;
        public void AddForce(Vector3 f) => force += f;
        public void AddTorque(Vector3 t) => torque += t;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        internal static readonly List<Collider> colliders = new List<Collider>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() { colliders.Clear(); touching.Clear(); }

        static Vector3 Center(Collider c) => c.transform.position + c.transform.rotation * c.center;
        static float Radius(Collider c) => c is SphereCollider s ? s.radius : ((CapsuleCollider)c).radius;

        static bool Overlap(Collider a, Collider b)
        {
            if (a is BoxCollider ba && b is BoxCollider bb)
            {
                // Box sizes, like sphere radii in the other overload, are used unscaled here,
                // while Unity multiplies collider dimensions by the transform's scale.
                Vector3 d = Center(a) - Center(b), s = (ba.size + bb.size) / 2;
                return Math.Abs(d.x) <= s.x && Math.Abs(d.y) <= s.y && Math.Abs(d.z) <= s.z;
            }
            if (a is BoxCollider) (a, b) = (b, a);
            return Overlap(Center(a), Radius(a), b);
        }

        static bool Overlap(Vector3 p, float r, Collider c)
        {
            if (!(c is BoxCollider box)) return (p - Center(c)).magnitude <= r + Radius(c);
            Vector3 lo = Center(c) - box.size / 2, hi = Center(c) + box.size / 2;
            var q = new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
            return (q - p).magnitude <= r;
        }

        /// <summary>Finds the pairs that begin or stop overlapping, where at least one side has a
        /// rigidbody and the two are not parts of one body, and sends their messages.</summary>
        internal static void Step()
        {
            colliders.RemoveAll(c => c.destroyed);
            List<Collider> live = colliders.Where(c => c.Active).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Rigidbody ra = live[i].attachedRigidbody, rb = live[j].attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb)) continue;
                    if (Overlap(live[i], live[j])) now.Add((live[i], live[j]));
                }
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Contact(pair, "Enter");
            foreach (var pair in touching.Where(p => !now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed).ToList()) Contact(pair, "Exit");
            touching = now;
        }

        static void Contact((Collider a, Collider b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            Notify(pair.a, pair.b, trigger, phase);
            Notify(pair.b, pair.a, trigger, phase);
        }

        static void Notify(Collider self, Collider other, bool trigger, string phase)
        {
            object arg = trigger ? other : (object)new Collision { collider = other };
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            EngineHost.SendToObject(self.gameObject, message, arg);
            GameObject body = self.attachedRigidbody?.gameObject;
            if (body != null && body != self.gameObject) EngineHost.SendToObject(body, message, arg);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            colliders.Where(c => c.Active && Overlap(position, radius, c)).ToArray();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            bool found = false;
            // Samples points at steps of a hundredth of maxDistance (at least 0.001), so thin
            // colliders can fall between samples; a collider holding the origin is hit at distance
            // 0 here, while Unity's Raycast ignores a collider the ray starts inside.
            for (float t = 0; t <= maxDistance && !found; t += Math.Max(maxDistance / 100, 0.001f))
            {
                Collider hit = colliders.FirstOrDefault(c => c.Active && Overlap(origin + dir * t, 0, c));
                if (hit != null)
                {
                    // The normal is always the reversed ray direction here, not the surface normal
                    // Unity reports.
                    hitInfo = new RaycastHit { point = origin + dir * t, normal = -dir, distance = t, collider = hit };
                    found = true;
                }
            }
            return found;
        }
    }
}
