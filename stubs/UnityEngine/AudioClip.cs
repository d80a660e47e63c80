// Stand-in for UnityEngine.AudioClip (Unity engine, not available here): a sound asset, known by its name.
namespace UnityEngine
{
    public class AudioClip : Object { }
}
