// Stand-in for UnityEngine.Camera (Unity engine, not available here): an orthographic camera looking
// along its forward axis; Camera.main is the active camera tagged MainCamera.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (Object o in EngineHost.FindAll(typeof(Camera)))
                    if (((Camera)o).enabled && ((Camera)o).CompareTag("MainCamera")) return (Camera)o;
                return null;
            }
        }

        /// <summary>
        /// Returns main; in Unity, current is the camera rendering at that moment and is null
        /// outside rendering.
        /// </summary>
        public static Camera current { get { return main; } }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>
        /// Always projects orthographically, even when orthographic is false, unlike Unity, which
        /// then uses a perspective projection.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 local = new Vector3((v.x - 0.5f) * 2f * orthographicSize * aspect, (v.y - 0.5f) * 2f * orthographicSize, v.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(local.x / (2f * orthographicSize * aspect) + 0.5f, local.y / (2f * orthographicSize) + 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0f)), transform.forward);
        }
    }
}
