// Stand-in for UnityEngine.Texture2D (Unity engine, not available here).
namespace UnityEngine
{
    public class Texture2D : Texture { }
}
