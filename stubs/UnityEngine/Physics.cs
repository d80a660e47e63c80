// Stand-in for UnityEngine.Physics (Unity engine, not available here): raycasts against the active
// colliders' shapes (a ray that starts inside a collider does not hit it, as in Unity), nearest first,
// and each step moves rigidbodies and raises OnTriggerEnter/Stay/Exit between overlapping colliders
// where one is a trigger and one has a rigidbody.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;

        static HashSet<long> touching = new HashSet<long>();
        static readonly Dictionary<long, Collider[]> pairs = new Dictionary<long, Collider[]>();

        internal static void Reset() { touching.Clear(); pairs.Clear(); }

        static List<Collider> Active()
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in EngineHost.ActiveColliders())
                if (c.enabled) list.Add(c);
            return list;
        }

        internal static float RayBox(Ray ray, Bounds b)
        {
            float tmin = 0f, tmax = float.MaxValue;
            Vector3 lo = b.min, hi = b.max;
            if (!Slab(ray.origin.x, ray.direction.x, lo.x, hi.x, ref tmin, ref tmax)) return -1f;
            if (!Slab(ray.origin.y, ray.direction.y, lo.y, hi.y, ref tmin, ref tmax)) return -1f;
            if (!Slab(ray.origin.z, ray.direction.z, lo.z, hi.z, ref tmin, ref tmax)) return -1f;
            return tmin;
        }

        static bool Slab(float o, float d, float lo, float hi, ref float tmin, ref float tmax)
        {
            if (Mathf.Abs(d) < 1e-8f) return !(o < lo || o > hi);
            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
            tmin = Mathf.Max(tmin, t1);
            tmax = Mathf.Min(tmax, t2);
            return tmin <= tmax;
        }

        static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.Contains(ray.origin)) continue;
                float t = c.Intersect(ray);
                if (t < 0f || t > maxDistance) continue;
                hits.Add(new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t) });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = Cast(ray, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) { return RaycastAll(origin, direction, maxDistance, DefaultRaycastLayers); }
        /// <summary>
        /// The hits come back nearest first, because Cast sorts them, while Unity leaves the order
        /// of RaycastAll's results undefined.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return Cast(new Ray(origin, direction), maxDistance, layerMask).ToArray(); }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Active())
            {
                // Each collider is tested by its axis-aligned bounds and not by its shape, so a
                // sphere near a corner of a sphere collider's bounds counts as overlapping it
                // here, where Unity's exact test would not.
                Bounds b = c.bounds;
                Vector3 nearest = Vector3.Min(Vector3.Max(position, b.min), b.max);
                if ((nearest - position).sqrMagnitude <= radius * radius) list.Add(c);
            }
            return list.ToArray();
        }

        static bool Overlap(Collider a, Collider b)
        {
            SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
            if (sa != null && sb != null)
            {
                float r = sa.WorldRadius + sb.WorldRadius;
                return (sa.WorldCenter - sb.WorldCenter).sqrMagnitude <= r * r;
            }
            if (sa != null || sb != null)
            {
                SphereCollider s = sa ?? sb;
                Bounds box = (sa != null ? b : a).bounds;
                Vector3 nearest = Vector3.Min(Vector3.Max(s.WorldCenter, box.min), box.max);
                return (nearest - s.WorldCenter).sqrMagnitude <= s.WorldRadius * s.WorldRadius;
            }
            // A pair with no sphere in it is compared by bounding boxes only, which can report an
            // overlap that Unity's exact shape test would not.
            return a.bounds.Intersects(b.bounds);
        }

        /// <summary>
        /// Unlike Unity, a step only moves non-kinematic bodies by their velocity and reports
        /// trigger overlaps, so solid colliders pass through each other and no OnCollision message
        /// is ever sent.
        /// </summary>
        internal static void Simulate(float dt)
        {
            foreach (Object o in EngineHost.FindAll(typeof(Rigidbody)))
            {
                Rigidbody rb = (Rigidbody)o;
                if (!rb.isKinematic) rb.transform.position += rb.velocity * dt;
            }
            List<Collider> all = Active();
            HashSet<long> now = new HashSet<long>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
                    Rigidbody ra = a.attachedRigidbody, rbb = b.attachedRigidbody;
                    if ((ra == null && rbb == null) || ra == rbb || !Overlap(a, b)) continue;
                    long key = a.GetInstanceID() < b.GetInstanceID() ? ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID() : ((long)b.GetInstanceID() << 32) | (uint)a.GetInstanceID();
                    now.Add(key);
                    pairs[key] = new[] { a, b };
                    Send(a, b, touching.Contains(key) ? "OnTriggerStay" : "OnTriggerEnter");
                }
            }
            foreach (long key in touching)
            {
                if (now.Contains(key)) continue;
                Collider[] p = pairs[key];
                if (p[0] && p[1] && p[0].gameObject.activeInHierarchy && p[1].gameObject.activeInHierarchy) Send(p[0], p[1], "OnTriggerExit");
                pairs.Remove(key);
            }
            touching = now;
        }

        static void Send(Collider a, Collider b, string message)
        {
            if (a && b) a.gameObject.SendMessage(message, b);
            if (a && b) b.gameObject.SendMessage(message, a);
        }
    }
}
