// Stand-in for the Unity engine's camera and plain physics: Camera (screen 800 x 600 px, (0,0) bottom
// left), Ray, box and sphere colliders taken from the transform, Rigidbody (mass 1, drag 0,
// angularDrag 0.05, maxAngularVelocity 7, no gravity, ForceMode.Force) integrated after FixedUpdate,
// triggers, Raycast.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Defaults to orthographic, whereas a camera added in Unity starts out as a perspective
        /// camera.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 5;
        public float fieldOfView = 60;

        /// <summary>The scene's first active camera.</summary>
        public static Camera main =>
            Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>The camera rendering the frame: the main one.</summary>
        public static Camera current => main;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float halfH = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * p.z;
            float halfW = halfH * Screen.width / Screen.height;
            float dx = (p.x / Screen.width * 2 - 1) * halfW, dy = (p.y / Screen.height * 2 - 1) * halfH;
            return transform.position + transform.right * dx + transform.up * dy + transform.forward * p.z;
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);
            return new Ray(transform.position, ScreenToWorldPoint(new Vector3(p.x, p.y, 1)) - transform.position);
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider?.transform;
    }

    public enum ForceMode { Force }

    public class Rigidbody : Component
    {
        public float mass = 1, drag = 0, angularDrag = 0.05f;
        public Vector3 velocity, angularVelocity;
        Vector3 force, torque;
        const float MaxAngularVelocity = 7; // Unity's default maxAngularVelocity, rad/s

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) => force += f;
        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) => torque += t;

        /// <summary>The inertia of its box collider (a unit box if it has none), about each local axis.</summary>
        Vector3 Inertia()
        {
            // Unity derives the inertia tensor from the shapes of all attached colliders; here
            // only a box collider counts, and a body with a sphere collider or none is treated as
            // a unit box.
            var box = GetComponent<BoxCollider>();
            Vector3 s = box != null ? Vector3.Scale(box.size, transform.lossyScale) : Vector3.one;
            return new Vector3(s.y * s.y + s.z * s.z, s.x * s.x + s.z * s.z, s.x * s.x + s.y * s.y) * (mass / 12f);
        }

        /// <summary>
        /// Gravity is never applied and no collision is resolved, so bodies pass through one
        /// another; a Unity Rigidbody falls under gravity by default and is stopped by non-trigger
        /// colliders.
        /// </summary>
        internal void Integrate(float dt)
        {
            velocity += force / mass * dt;
            velocity *= Math.Max(0, 1 - drag * dt);
            var q = transform.rotation;
            Vector3 local = Quaternion.Inverse(q) * torque, inertia = Inertia();
            angularVelocity += q * new Vector3(local.x / inertia.x, local.y / inertia.y, local.z / inertia.z) * dt;
            angularVelocity *= Math.Max(0, 1 - angularDrag * dt);
            if (angularVelocity.magnitude > MaxAngularVelocity) angularVelocity = angularVelocity.normalized * MaxAngularVelocity;
            force = torque = Vector3.zero;
            transform.position += velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 0) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * q;
        }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center;

        internal abstract bool Overlaps(Collider other);
        internal abstract bool Raycast(Ray ray, out float distance);

        /// <summary>World centre, axes and half extents, as an oriented box.</summary>
        internal void Box(out Vector3 c, out Vector3[] axes, out Vector3 half)
        {
            var t = transform;
            c = t.TransformPoint(center);
            var q = t.rotation;
            axes = new[] { q * Vector3.right, q * Vector3.up, q * Vector3.forward };
            Vector3 s = t.lossyScale, size = this is BoxCollider b ? b.size : Vector3.one * (((SphereCollider)this).radius * 2);
            half = new Vector3(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2, Math.Abs(size.z * s.z) / 2);
        }

        internal static float Get(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override bool Overlaps(Collider other)
        {
            if (other is SphereCollider s) return s.Overlaps(this);
            Box(out var ca, out var a, out var ha);
            other.Box(out var cb, out var b, out var hb);
            var d = cb - ca;
            var tests = new List<Vector3>(a.Concat(b));
            foreach (var x in a)
                foreach (var y in b)
                {
                    var c = Vector3.Cross(x, y);
                    if (c.sqrMagnitude > 1e-8f) tests.Add(c.normalized);
                }
            foreach (var axis in tests)
            {
                float ra = 0, rb = 0;
                for (int i = 0; i < 3; i++)
                {
                    ra += Get(ha, i) * Math.Abs(Vector3.Dot(a[i], axis));
                    rb += Get(hb, i) * Math.Abs(Vector3.Dot(b[i], axis));
                }
                if (Math.Abs(Vector3.Dot(d, axis)) > ra + rb) return false;
            }
            return true;
        }

        internal override bool Raycast(Ray ray, out float distance)
        {
            Box(out var c, out var axes, out var h);
            float tMin = 0, tMax = float.PositiveInfinity;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                float e = Vector3.Dot(axes[i], c - ray.origin), f = Vector3.Dot(axes[i], ray.direction), hi = Get(h, i);
                if (Math.Abs(f) < 1e-8f)
                {
                    if (Math.Abs(e) > hi) return false;
                    continue;
                }
                float t1 = (e - hi) / f, t2 = (e + hi) / f;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            distance = tMin;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        float WorldRadius
        {
            get
            {
                var s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        internal override bool Overlaps(Collider other)
        {
            var c = transform.TransformPoint(center);
            if (other is SphereCollider s)
                return Vector3.Distance(c, s.transform.TransformPoint(s.center)) <= WorldRadius + s.WorldRadius;
            other.Box(out var cb, out var axes, out var h);
            var closest = cb;
            for (int i = 0; i < 3; i++)
            {
                float d = Mathf.Clamp(Vector3.Dot(c - cb, axes[i]), -Get(h, i), Get(h, i));
                closest += axes[i] * d;
            }
            return Vector3.Distance(c, closest) <= WorldRadius;
        }

        internal override bool Raycast(Ray ray, out float distance)
        {
            var oc = ray.origin - transform.TransformPoint(center);
            float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r, disc = b * b - c;
            distance = 0;
            if (disc < 0) return false;
            float sq = (float)Math.Sqrt(disc), t = -b - sq;
            if (t < 0) t = -b + sq;
            if (t < 0) return false;
            distance = c < 0 ? 0 : t;
            return true;
        }
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() => touching.Clear();

        static List<T> Live<T>() where T : Component =>
            Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).Where(c => !c.destroyed).ToList();

        /// <summary>After FixedUpdate: bodies move, then OnTriggerEnter goes to both sides of each new trigger overlap.</summary>
        internal static void Step(float dt)
        {
            foreach (var body in Live<Rigidbody>()) body.Integrate(dt);
            var colliders = Live<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Unity sends trigger messages only when one of the two colliders has a
                    // Rigidbody; this stub needs none, and sends no OnTriggerStay, OnTriggerExit
                    // or collision messages.
                    if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    foreach (var c in a.gameObject.components.ToList()) if (c is MonoBehaviour) Engine.Send(c, "OnTriggerEnter", b);
                    foreach (var c in b.gameObject.components.ToList()) if (c is MonoBehaviour) Engine.Send(c, "OnTriggerEnter", a);
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            float best = float.PositiveInfinity;
            // A collider containing the ray origin is hit at distance 0 here, whereas Unity's
            // Raycast does not detect colliders the ray starts inside.
            foreach (var c in Live<Collider>())
                if (c.Raycast(ray, out float d) && d < best)
                {
                    best = d;
                    hit = new RaycastHit { collider = c, distance = d, point = ray.origin + ray.direction * d };
                }
            return hit.collider != null;
        }
    }
}
