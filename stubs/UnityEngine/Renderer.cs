// Stand-in for UnityEngine.Renderer (Unity engine, not available here): keeps what the code sets;
// nothing is drawn. A script on it gets OnBecameInvisible when its object leaves the main camera's view.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool isEnabled = true;
        [SerializeField] Material shared;
        Material own;
        bool wasVisible;

        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
        public string sortingLayerName = "Default";
        public int sortingOrder;

        public Material sharedMaterial { get { return shared; } set { shared = value; own = null; } }

        /// <summary>As in Unity, the first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (own == null) own = shared == null ? new Material() : new Material(shared);
                return own;
            }
            set { shared = value; own = null; }
        }

        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        public bool isVisible { get { return VisibleTo(Camera.main); } }

        bool VisibleTo(Camera cam)
        {
            if (cam == null || !isEnabled || !gameObject.activeInHierarchy) return false;
            Vector3 v = cam.WorldToViewportPoint(transform.position);
            return v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
        }

        internal static void CheckVisibility()
        {
            Camera cam = Camera.main;
            foreach (Object o in EngineHost.FindAll(typeof(Renderer)))
            {
                Renderer r = (Renderer)o;
                bool now = r.VisibleTo(cam);
                if (r.wasVisible && !now) r.gameObject.SendMessage("OnBecameInvisible");
                else if (!r.wasVisible && now) r.gameObject.SendMessage("OnBecameVisible");
                r.wasVisible = now;
            }
        }
    }
}
