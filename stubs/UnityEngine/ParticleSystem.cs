// Stand-in for UnityEngine.ParticleSystem (Unity engine, not available here): keeps whether it plays,
// its start colour and whether it emits; nothing is drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        [SerializeField] bool emitting = true;
        public bool isPlaying { get; private set; }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
        }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { isPlaying = false; }
        public void Clear() { }
    }
}
