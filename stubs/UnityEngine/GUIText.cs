// Stand-in for UnityEngine.GUIText (Unity engine, not available here): keeps the text shown.
namespace UnityEngine
{
    public class GUIText : Behaviour
    {
        public string text = string.Empty;
    }
}
