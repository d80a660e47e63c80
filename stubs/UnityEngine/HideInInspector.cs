// Stand-in for UnityEngine.HideInInspector (Unity engine, not available here).
namespace UnityEngine
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class HideInInspector : System.Attribute { }
}
