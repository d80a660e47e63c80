// Stand-in for TextMesh Pro's TMPro.TextMeshPro (not available here): keeps the text, colour and
// alignment shown; nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text = string.Empty;
        public Color color = Color.white;
        public TextAlignmentOptions alignment = TextAlignmentOptions.Left;
    }
}
