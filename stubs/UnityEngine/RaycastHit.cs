// Stand-in for UnityEngine.RaycastHit (Unity engine, not available here).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector3 point { get; internal set; }
        /// <summary>
        /// Unity returns the rigidbody's transform when one is attached, but this always returns
        /// the collider's.
        /// </summary>
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }
}
