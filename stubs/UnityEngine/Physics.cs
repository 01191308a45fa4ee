// Stand-in for the Unity engine (UnityEngine): Physics queries (Raycast, SphereCast, OverlapSphere, CheckSphere) over the enabled colliders' shapes, trigger messages (OnTriggerEnter/Stay/Exit) after each physics step, colliders, Rigidbody (a body moves by its velocity; gravity and collisions are not simulated), RaycastHit, Collision, LayerMask.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider?.transform;
    }

    public struct ContactPoint
    {
        public Vector3 normal { get; set; }
    }

    public class Collision
    {
        public Collider collider { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
        public GameObject gameObject => collider?.gameObject;
    }

    public struct LayerMask
    {
        public int value;
        /// <summary>
        /// Only an int converts to a LayerMask here. Unity also converts a LayerMask back to an int
        /// implicitly, so code that passes a LayerMask where an int mask is expected compiles
        /// against Unity but not against this stub.
        /// </summary>
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string layerName) => Array.IndexOf(Engine.LayerNames, layerName);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        bool sleeping;
        /// <summary>
        /// A sleeping body still takes velocity changes from AddForce, but it does not move until
        /// WakeUp is called. In Unity, AddForce wakes a sleeping body.
        /// </summary>
        public void Sleep() => sleeping = true;
        public void WakeUp() => sleeping = false;
        internal void Move(float step) { if (!isKinematic && !sleeping) transform.position += velocity * step; }
        // A force changes the velocity the way its mode says, over one physics step.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
        /// <summary>
        /// The position is set at once, on any body. Unity's MovePosition moves the body during the
        /// next physics step instead.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { for (Transform t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; } }
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBox();
                var b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }
        // The shape in the object's own space, as a box (spheres and capsules override the tests).
        internal abstract Bounds LocalBox();
        internal virtual float SphereDistance(Vector3 point)
        {
            Bounds box = LocalBox();
            Vector3 p = transform.InverseTransformPoint(point), lo = box.min, hi = box.max;
            Vector3 closest = new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
            return (transform.TransformPoint(closest) - point).magnitude;
        }
        internal virtual bool Raycast(Ray ray, float radius, out RaycastHit hit)
        {
            Bounds box = LocalBox();
            Vector3 scale = transform.lossyScale;
            box.extents += new Vector3(Math.Abs(radius / scale.x), Math.Abs(radius / scale.y), Math.Abs(radius / scale.z));
            Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            hit = default;
            if (!box.IntersectRay(new Ray(o, d), out float t)) return false;
            float length = d.magnitude;
            t /= length;
            Vector3 local = o + d * t, n = Vector3.zero, rel = local - box.center;
            int axis = 0; float best = -1f;
            for (int i = 0; i < 3; i++) { float f = Math.Abs(rel[i]) / Math.Max(box.extents[i], 1e-6f); if (f > best) { best = f; axis = i; } }
            n[axis] = Math.Sign(rel[axis]);
            hit = new RaycastHit { point = ray.GetPoint(t), distance = t, normal = transform.TransformDirection(n).normalized, collider = this };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBox() => new Bounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        internal override Bounds LocalBox() => new Bounds(center, Vector3.one * radius * 2f);
        internal override float SphereDistance(Vector3 point) => Math.Max(0f, (transform.TransformPoint(center) - point).magnitude - WorldRadius);
        internal override bool Raycast(Ray ray, float radius, out RaycastHit hit)
        {
            hit = default;
            Vector3 c = transform.TransformPoint(center), oc = ray.origin - c;
            float r = WorldRadius + radius, b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
            if (disc < 0f) return false;
            float t = -b - (float)Math.Sqrt(disc);
            // A ray that starts inside the sphere is reported as a hit at distance 0 (q <= 0 means
            // the origin lies within radius r). Unity's raycasts do not detect a collider that the
            // ray starts inside.
            if (t < 0f) { if (q > 0f) return false; t = 0f; }
            Vector3 p = ray.GetPoint(t);
            hit = new RaycastHit { point = p, distance = t, normal = (p - c).normalized, collider = this };
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>
        /// Capsules override neither the distance test nor the ray test, so queries and triggers
        /// treat a capsule as this box: radius 0.5 and height 2 give a 1 by 2 by 1 box around
        /// center. Unity tests the rounded capsule shape.
        /// </summary>
        internal override Bounds LocalBox()
        {
            Vector3 size = Vector3.one * radius * 2f;
            size.y = Math.Max(height, radius * 2f);
            return new Bounds(center, size);
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;
        internal static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Colliders(int layerMask) => Engine.FindObjects(typeof(Collider), false, false).Cast<Collider>()
            .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);

        static bool Cast(Ray ray, float radius, out RaycastHit hit, float distance, int layerMask)
        {
            hit = default;
            bool found = false;
            foreach (Collider c in Colliders(layerMask))
                if (c.Raycast(ray, radius, out RaycastHit h) && h.distance <= distance && (!found || h.distance < hit.distance)) { hit = h; found = true; }
            return found;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Cast(new Ray(origin, direction), 0f, out _, distance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Cast(new Ray(origin, direction), 0f, out hitInfo, distance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Cast(ray, 0f, out hitInfo, distance, layerMask);
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Cast(new Ray(origin, direction), radius, out hitInfo, distance, layerMask);
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) => Colliders(layerMask).Where(c => c.SphereDistance(position) <= radius).ToArray();
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) => Colliders(layerMask).Any(c => c.SphereDistance(position) <= radius);
        // Each physics step: the bodies move, then OnTriggerEnter/Stay/Exit for touching pairs where one is a trigger and one has a Rigidbody.
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static void Clear() { touching.Clear(); ignored.Clear(); }
        internal static void SendTriggers()
        {
            foreach (Rigidbody body in Engine.FindObjects(typeof(Rigidbody), false, false)) body.Move(Time.fixedDeltaTime);
            var colliders = Colliders(AllLayers).ToArray();
            var bodies = colliders.Select(c => c.attachedRigidbody != null).ToArray();
            var boxes = colliders.Select(c => c.bounds).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || !(bodies[i] || bodies[j]) || ignored.Contains((a, b)) || !Overlap(boxes[i], boxes[j])) continue;
                    if (Touch(a, b)) now.Add((a, b));
                }
            foreach (var pair in now) Send(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in touching) if (!now.Contains(pair) && pair.Item1 && pair.Item2) Send(pair, "OnTriggerExit");
            touching = now;
        }
        static bool Touch(Collider a, Collider b)
        {
            if (a is SphereCollider sa) return b.SphereDistance(sa.transform.TransformPoint(sa.center)) <= sa.WorldRadius;
            if (b is SphereCollider sb) return a.SphereDistance(sb.transform.TransformPoint(sb.center)) <= sb.WorldRadius;
            // Two colliders that are not spheres count as touching as soon as their world bounding
            // boxes overlap, so a rotated box can trigger where only its axis-aligned bounds
            // reach. Unity tests the actual shapes.
            return true;
        }
        static bool Overlap(Bounds x, Bounds y)
        {
            return x.min.x <= y.max.x && x.max.x >= y.min.x && x.min.y <= y.max.y && x.max.y >= y.min.y && x.min.z <= y.max.z && x.max.z >= y.min.z;
        }
        static void Send((Collider a, Collider b) pair, string message)
        {
            foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
            {
                var targets = new[] { self.gameObject, self.attachedRigidbody?.gameObject }.Where(g => g != null).Distinct().ToArray();
                Engine.Message(targets, message, other, SendMessageOptions.DontRequireReceiver);
            }
        }
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore) { ignored.Add((collider1, collider2)); ignored.Add((collider2, collider1)); }
            else { ignored.Remove((collider1, collider2)); ignored.Remove((collider2, collider1)); }
        }
    }
}
