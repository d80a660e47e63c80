// Stand-in for UnityEngine.Texture (Unity engine, not available here): an image asset, not loaded.
namespace UnityEngine
{
    public class Texture : Object { }
}
