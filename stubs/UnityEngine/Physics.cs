// Stand-in for Unity physics: box colliders, rigidbodies (gravity, torque), trigger messages, raycasts.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The nearest Rigidbody on this object or a parent, as Unity attaches it.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }

        /// <summary>
        /// A collider type that does not override this counts as a single point at its transform's
        /// position, unlike Unity's colliders, which have real shapes.
        /// </summary>
        internal virtual void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1f, 1f, 1f);
        public Vector3 center;

        /// <summary>Axis-aligned world box around the eight rotated, scaled corners.</summary>
        internal override void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            // Because the box is axis-aligned in world space, a rotated box covers more room in
            // triggers and raycasts than Unity's oriented box does.
            Transform t = transform;
            Vector3 scale = new Vector3(1f, 1f, 1f);
            for (Transform p = t; p != null; p = p.parent)
                scale = new Vector3(scale.x * p.localScale.x, scale.y * p.localScale.y, scale.z * p.localScale.z);
            Vector3 position = t.position;
            Quaternion rotation = t.rotation;
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            for (int i = 0; i < 8; i++)
            {
                Vector3 local = new Vector3(
                    (center.x + size.x * ((i & 1) == 0 ? -0.5f : 0.5f)) * scale.x,
                    (center.y + size.y * ((i & 2) == 0 ? -0.5f : 0.5f)) * scale.y,
                    (center.z + size.z * ((i & 4) == 0 ? -0.5f : 0.5f)) * scale.z);
                Vector3 w = position + rotation * local;
                min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7f;
        Vector3 pendingTorque;

        /// <summary>
        /// Mass and inertia are ignored here: Force and Acceleration behave the same, and Impulse
        /// and VelocityChange both change angularVelocity at once. Unity divides Force and Impulse
        /// torque by the inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration)
                pendingTorque += torque;
            else
                angularVelocity = CapSpin(angularVelocity + torque);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            AddTorque(transform.rotation * torque, mode);
        }

        Vector3 CapSpin(Vector3 spin)
        {
            float speed = spin.magnitude;
            return speed > maxAngularVelocity ? spin * (maxAngularVelocity / speed) : spin;
        }

        /// <summary>One physics step (unit mass): gravity and torque change the speeds, which move the body.</summary>
        internal void Step(float dt)
        {
            if (isKinematic)
            {
                pendingTorque = Vector3.zero;
                return;
            }
            // Bodies fall and move but never collide; Unity resolves contacts with non-trigger
            // colliders.
            velocity += Physics.gravity * dt;
            transform.position += velocity * dt;
            angularVelocity = CapSpin(angularVelocity + pendingTorque * dt);
            pendingTorque = Vector3.zero;
            if (angularVelocity.magnitude > 0f)
                transform.rotation = Quaternion.Euler(angularVelocity * (dt * 180f / MathF.PI)) * transform.rotation;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(new PairComparer());

        /// <summary>Enabled colliders on active objects, in the engine's object order.</summary>
        static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in new List<GameObject>(Engine.Objects))
            {
                if (go == null || !go.activeInHierarchy)
                    continue;
                foreach (Collider c in go.GetComponents<Collider>())
                    if (c != null && c.enabled)
                        list.Add(c);
            }
            return list;
        }

        internal static void ResetState()
        {
            touching.Clear();
        }

        /// <summary>
        /// Moves non-kinematic bodies, then sends OnTriggerEnter/OnTriggerExit for pairs of colliders
        /// (one a trigger, one with a Rigidbody, not the same body) whose world boxes start/stop
        /// overlapping, to each collider's object and its Rigidbody's object. As in Unity, a pair
        /// broken by disabling, deactivating or destroying a collider ends without OnTriggerExit.
        /// </summary>
        internal static void StepTriggers()
        {
            // Bodies step once per call using the frame's deltaTime, whereas Unity's physics runs
            // on the fixed timestep.
            float dt = Time.deltaTime;
            foreach (GameObject go in new List<GameObject>(Engine.Objects))
                if (go != null && go.activeInHierarchy)
                    foreach (Rigidbody body in go.GetComponents<Rigidbody>())
                        body.Step(dt);

            List<Collider> live = LiveColliders();
            int n = live.Count;
            Vector3[] min = new Vector3[n], max = new Vector3[n];
            Rigidbody[] bodies = new Rigidbody[n];
            for (int i = 0; i < n; i++)
            {
                live[i].GetWorldBox(out min[i], out max[i]);
                bodies[i] = live[i].attachedRigidbody;
            }

            var now = new HashSet<(Collider, Collider)>(new PairComparer());
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    if (!live[i].isTrigger && !live[j].isTrigger)
                        continue;
                    if ((bodies[i] == null && bodies[j] == null) || ReferenceEquals(bodies[i], bodies[j]))
                        continue;
                    if (!Overlap(min[i], max[i], min[j], max[j]))
                        continue;
                    var pair = (live[i], live[j]);
                    now.Add(pair);
                    if (!touching.Contains(pair))
                        entered.Add(pair);
                }
            }

            var liveSet = new HashSet<Collider>(live, ReferenceEqualityComparer.Instance);
            var exited = new List<(Collider, Collider)>();
            foreach (var pair in touching)
                if (!now.Contains(pair) && liveSet.Contains(pair.Item1) && liveSet.Contains(pair.Item2))
                    exited.Add(pair);
            touching = now;

            // Only enter and exit messages are sent; Unity also sends OnTriggerStay each physics
            // step, plus collision messages for non-trigger contacts.
            foreach (var (a, b) in exited)
            {
                Send(a, "OnTriggerExit", b);
                Send(b, "OnTriggerExit", a);
            }
            foreach (var (a, b) in entered)
            {
                Send(a, "OnTriggerEnter", b);
                Send(b, "OnTriggerEnter", a);
            }
        }

        static bool Overlap(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax)
        {
            return aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y
                && aMin.z < bMax.z && bMin.z < aMax.z;
        }

        static void Send(Collider to, string message, Collider other)
        {
            if (to == null || !to.gameObject.activeInHierarchy)
                return;
            GameObject own = to.gameObject;
            own.SendMessage(message, other);
            Rigidbody body = to.attachedRigidbody;
            if (body != null && body.gameObject != null && !ReferenceEquals(body.gameObject, own))
                body.gameObject.SendMessage(message, other);
        }

        /// <summary>Every enabled collider box the ray enters within maxDistance, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity)
        {
            Vector3 o = ray.origin, d = ray.direction;
            float len = d.magnitude;
            if (len == 0f)
                return new RaycastHit[0];
            d = d * (1f / len);
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in LiveColliders())
            {
                c.GetWorldBox(out Vector3 min, out Vector3 max);
                float tMin = 0f, tMax = maxDistance;
                if (Slab(o.x, d.x, min.x, max.x, ref tMin, ref tMax) && Slab(o.y, d.y, min.y, max.y, ref tMin, ref tMax)
                    && Slab(o.z, d.z, min.z, max.z, ref tMin, ref tMax) && !Inside(o, min, max))
                    hits.Add(new RaycastHit { collider = c, distance = tMin, point = o + d * tMin });
            }
            // Hits are sorted nearest first here, while Unity's RaycastAll gives no guaranteed
            // order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }

        static bool Inside(Vector3 p, Vector3 min, Vector3 max)
        {
            return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
        }

        static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
        {
            if (d == 0f)
                return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            tMin = Math.Max(tMin, Math.Min(t1, t2));
            tMax = Math.Min(tMax, Math.Max(t1, t2));
            return tMin <= tMax;
        }

        /// <summary>Unordered pair of colliders compared by reference.</summary>
        sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) a, (Collider, Collider) b)
            {
                return (ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2))
                    || (ReferenceEquals(a.Item1, b.Item2) && ReferenceEquals(a.Item2, b.Item1));
            }

            public int GetHashCode((Collider, Collider) p)
            {
                return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
            }
        }
    }
}
