// Stand-in for UnityEngine.YieldInstruction (Unity engine, not available here).
namespace UnityEngine
{
    public class YieldInstruction { }
}
