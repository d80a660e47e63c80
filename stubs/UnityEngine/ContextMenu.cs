// Stand-in for UnityEngine.ContextMenu (Unity engine, not available here): an editor menu entry.
namespace UnityEngine
{
    [System.AttributeUsage(System.AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : System.Attribute
    {
        public ContextMenu(string itemName) { }
    }
}
