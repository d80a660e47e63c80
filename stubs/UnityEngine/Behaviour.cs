// Stand-in for UnityEngine.Behaviour (Unity engine, not available here): a component that can be
// switched off; a MonoBehaviour gets OnEnable and OnDisable when it is.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        [SerializeField] bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour) EngineHost.EnabledChanged((MonoBehaviour)this);
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && owner != null && owner.activeInHierarchy; } }
    }
}
