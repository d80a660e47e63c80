// Stand-in for UnityEngine.TextMesh (Unity engine, not available here): keeps the text and colour shown.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }
}
