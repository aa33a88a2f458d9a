// A plain stand-in for the Unity engine: box and sphere colliders, rays, trigger messages and a
// rigidbody that moves by its velocity. No gravity, suspension or friction model.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
        internal virtual bool Solid => false;
        internal Vector3 WorldCenter => transform.TransformPoint(Center);
        internal virtual Vector3 Center => Vector3.zero;
        internal virtual Vector3 Half => Vector3.zero;
        internal virtual float BoundingRadius => Half.magnitude;

        /// <summary>Half extents in world units along the collider's own axes.</summary>
        internal Vector3 WorldHalf
        {
            get { Vector3 h = Vector3.Scale(Half, transform.lossyScale); return new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z)); }
        }

        internal virtual bool Contains(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - WorldCenter), h = WorldHalf;
            return Math.Abs(l.x) <= h.x && Math.Abs(l.y) <= h.y && Math.Abs(l.z) <= h.z;
        }

        /// <summary>Distance along the ray to the box, or infinity (slab test in the box's frame).</summary>
        internal virtual float Cast(Ray ray)
        {
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 o = inv * (ray.origin - WorldCenter), d = inv * ray.direction, h = WorldHalf;
            float tmin = 0f, tmax = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { h.x, h.y, h.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f) { if (Math.Abs(os[i]) > hs[i]) return float.PositiveInfinity; continue; }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return float.PositiveInfinity;
            }
            return tmin;
        }

        internal Vector3 Closest(Vector3 p)
        {
            Quaternion rot = transform.rotation;
            Vector3 l = Quaternion.Inverse(rot) * (p - WorldCenter), h = WorldHalf;
            l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
            return WorldCenter + rot * l;
        }

        internal static bool Overlap(Collider a, Collider b)
        {
            if (Vector3.Distance(a.WorldCenter, b.WorldCenter) > a.BoundingRadius + b.BoundingRadius) return false;
            if (b is SphereCollider sb) return Vector3.Distance(a.Closest(b.WorldCenter), b.WorldCenter) <= sb.WorldRadius;
            if (a is SphereCollider sa) return Vector3.Distance(b.Closest(a.WorldCenter), a.WorldCenter) <= sa.WorldRadius;
            return BoxesOverlap(a, b);
        }

        /// <summary>Separating axis test of two oriented boxes.</summary>
        static bool BoxesOverlap(Collider a, Collider b)
        {
            Quaternion ra = a.transform.rotation, rb = b.transform.rotation;
            Vector3[] ax = { ra * Vector3.right, ra * Vector3.up, ra * Vector3.forward };
            Vector3[] bx = { rb * Vector3.right, rb * Vector3.up, rb * Vector3.forward };
            Vector3 ha = a.WorldHalf, hb = b.WorldHalf, d = b.WorldCenter - a.WorldCenter;
            float[] ah = { ha.x, ha.y, ha.z }, bh = { hb.x, hb.y, hb.z };
            var axes = new List<Vector3>(ax);
            axes.AddRange(bx);
            foreach (var u in ax) foreach (var v in bx) axes.Add(Vector3.Cross(u, v));
            foreach (var l in axes)
            {
                if (l.sqrMagnitude < 1e-8f) continue;
                float pa = 0f, pb = 0f;
                for (int i = 0; i < 3; i++) { pa += ah[i] * Math.Abs(Vector3.Dot(ax[i], l)); pb += bh[i] * Math.Abs(Vector3.Dot(bx[i], l)); }
                if (Math.Abs(Vector3.Dot(d, l)) > pa + pb) return false;
            }
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override bool Solid => true;
        internal override Vector3 Center => center;
        internal override Vector3 Half => size / 2f;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override bool Solid => true;
        internal override Vector3 Center => center;
        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }
        internal override float BoundingRadius => WorldRadius;
        internal override Vector3 Half => Vector3.one * radius;
        internal override bool Contains(Vector3 p) => Vector3.Distance(p, WorldCenter) <= WorldRadius;
        internal override float Cast(Ray ray)
        {
            Vector3 m = ray.origin - WorldCenter;
            float b = Vector3.Dot(m, ray.direction), c = m.sqrMagnitude - WorldRadius * WorldRadius, disc = b * b - c;
            if (disc < 0f) return float.PositiveInfinity;
            float t = -b - (float)Math.Sqrt(disc);
            return t >= 0f ? t : float.PositiveInfinity;
        }
    }

    /// <summary>Keeps its torques; the physics step turns them into pushes on the rigidbody above.</summary>
    public class WheelCollider : Collider
    {
        public float motorTorque;
        public float brakeTorque;

        /// <summary>
        /// Gives the transform's pose as it stands; Unity's WheelCollider reports the pose after
        /// suspension travel and wheel spin.
        /// </summary>
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool isKinematic;

        /// <summary>
        /// Velocity changes at once here, with Force and Acceleration scaled by the current
        /// Time.deltaTime; in Unity a force added this way shows in velocity only after the next
        /// physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode);
        /// <summary>
        /// The change is divided by mass, unlike Unity, where the angular velocity a torque gives
        /// depends on the body's inertia tensor.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) =>
            angularVelocity += Change(transform.rotation * torque, mode);

        Vector3 Change(Vector3 f, ForceMode mode) => mode switch
        {
            ForceMode.Force => f / mass * Time.deltaTime,
            ForceMode.Acceleration => f * Time.deltaTime,
            ForceMode.Impulse => f / mass,
            _ => f,
        };

        internal void Step(float dt, List<WheelCollider> wheels)
        {
            if (isKinematic) return;
            float brake = 0f;
            foreach (var w in wheels)
            {
                // Motor torque acts directly as a force along the wheel's forward axis, whereas
                // Unity turns wheel torque into force through the wheel radius.
                Vector3 push = w.transform.forward * w.motorTorque;
                velocity += push / mass * dt;
                // The ground keeps the hull level, so only the turn about its up axis is kept.
                Vector3 up = transform.up;
                angularVelocity += up * Vector3.Dot(Vector3.Cross(w.transform.position - transform.position, push), up) / mass * dt;
                brake += w.brakeTorque;
            }
            float slow = brake / mass * dt;
            velocity = velocity.magnitude <= slow ? Vector3.zero : velocity - velocity.normalized * slow;
            angularVelocity = angularVelocity.magnitude <= slow ? Vector3.zero : angularVelocity - angularVelocity.normalized * slow;

            transform.position += velocity * dt;
            float spin = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (spin > 0f) transform.rotation = Quaternion.AngleAxis(spin, angularVelocity) * transform.rotation;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
        }
    }

    public static class Physics
    {
        static readonly List<(Collider, Collider)> touching = new List<(Collider, Collider)>();

        /// <summary>
        /// The nearest collider on the mask's layers that the ray meets within maxDistance; a
        /// collider holding the ray's origin is skipped.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = maxDistance;
            foreach (var c in Colliders())
            {
                if (((1 << c.gameObject.layer) & layerMask) == 0 || c.Contains(ray.origin)) continue;
                float t = c.Cast(ray);
                if (t <= best) { best = t; hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(t), distance = t }; }
            }
            return hitInfo.collider != null;
        }

        static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (var c in Engine.components) if (c is Collider col && col.Solid && col.Live) list.Add(col);
            return list;
        }

        /// <summary>Moves the rigidbodies and agents, then sends the trigger messages.</summary>
        internal static void Step(float dt)
        {
            var wheels = new Dictionary<Rigidbody, List<WheelCollider>>();
            foreach (var c in Engine.components.ToArray())
            {
                if (c is Rigidbody rb && rb.gameObject.activeInHierarchy && !wheels.ContainsKey(rb)) wheels[rb] = new List<WheelCollider>();
                if (c is WheelCollider w && w.Live && w.GetComponentInParent<Rigidbody>() is Rigidbody owner)
                {
                    if (!wheels.ContainsKey(owner)) wheels[owner] = new List<WheelCollider>();
                    wheels[owner].Add(w);
                }
                if (c is AI.NavMeshAgent agent && agent.isActiveAndEnabled) agent.Step(dt);
            }
            foreach (var pair in wheels) if (pair.Key.gameObject.activeInHierarchy) pair.Key.Step(dt, pair.Value);

            var cols = Colliders();
            var now = new List<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                    if ((cols[i].isTrigger || cols[j].isTrigger) && cols[i].gameObject != cols[j].gameObject && Collider.Overlap(cols[i], cols[j]))
                        now.Add((cols[i], cols[j]));
            var before = touching.ToArray();
            touching.Clear();
            touching.AddRange(now);
            foreach (var p in now) Send(p, Array.IndexOf(before, p) < 0 ? "OnTriggerEnter" : "OnTriggerStay");
            foreach (var p in before)
                if (!now.Contains(p) && p.Item1.Live && p.Item2.Live) Send(p, "OnTriggerExit");
        }

        static void Send((Collider a, Collider b) p, string message)
        {
            Engine.Deliver(p.a.gameObject, message, p.b);
            Engine.Deliver(p.b.gameObject, message, p.a);
        }

        internal static void Clear() => touching.Clear();
    }
}
