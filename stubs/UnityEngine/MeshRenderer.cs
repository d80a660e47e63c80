// Stand-in for UnityEngine.MeshRenderer (Unity engine, not available here).
namespace UnityEngine
{
    public class MeshRenderer : Renderer { }
}
