// Stand-in for UnityEngine.SphereCollider (Unity engine, not available here).
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2f); } }

        internal override bool Contains(Vector3 point) { return (point - WorldCenter).sqrMagnitude <= WorldRadius * WorldRadius; }

        internal override float Intersect(Ray ray)
        {
            Vector3 oc = ray.origin - WorldCenter;
            float b = Vector3.Dot(oc, ray.direction);
            float c = oc.sqrMagnitude - WorldRadius * WorldRadius;
            float disc = b * b - c;
            if (disc < 0f) return -1f;
            float t = -b - Mathf.Sqrt(disc);
            return t >= 0f ? t : -1f;
        }
    }
}
