// Stand-in for UnityEngine.Collider (Unity engine, not available here): a shape that raycasts hit and
// that raises trigger messages when it overlaps another.
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool isEnabled = true;
        public bool isTrigger;

        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }

        public Rigidbody attachedRigidbody { get { return owner.GetComponentInParent<Rigidbody>(); } }

        /// <summary>The world-space box around the shape.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        /// <summary>Distance along the ray to the shape, or -1 when the ray misses it.</summary>
        internal virtual float Intersect(Ray ray) { return Physics.RayBox(ray, bounds); }

        internal virtual bool Contains(Vector3 point) { return bounds.Contains(point); }
    }
}
