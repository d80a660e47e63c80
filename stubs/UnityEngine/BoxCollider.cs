// Stand-in for UnityEngine.BoxCollider (Unity engine, not available here).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The box's corners in world space, boxed again along the axes.</summary>
        public override Bounds bounds
        {
            get
            {
                if (cacheVersion == Transform.Version && Same(cacheCenter, center) && Same(cacheSize, size)) return cache;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                Transform t = transform;
                Vector3 position = t.position, scale = t.lossyScale;
                Quaternion rotation = t.rotation;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    Vector3 w = position + rotation * Vector3.Scale(scale, corner);
                    min = Vector3.Min(min, w);
                    max = Vector3.Max(max, w);
                }
                cache = new Bounds((min + max) * 0.5f, max - min);
                cacheVersion = Transform.Version;
                cacheCenter = center;
                cacheSize = size;
                return cache;
            }
        }

        // The last bounds, valid while no transform has changed and the box is the same.
        Bounds cache;
        int cacheVersion = -1;
        Vector3 cacheCenter, cacheSize;

        static bool Same(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
    }
}
