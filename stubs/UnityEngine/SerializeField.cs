// Stand-in for UnityEngine.SerializeField (Unity engine, not available here): a private field that
// Instantiate copies.
namespace UnityEngine
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class SerializeField : System.Attribute { }
}
