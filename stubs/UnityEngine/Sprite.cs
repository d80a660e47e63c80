// Stand-in for UnityEngine.Sprite (Unity engine, not available here): an image asset, known by its name.
namespace UnityEngine
{
    public class Sprite : Object { }
}
