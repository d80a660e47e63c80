// Stand-in for TextMesh Pro's TMPro.TextAlignmentOptions (not available here).
namespace TMPro
{
    public enum TextAlignmentOptions { Left = 257, Center = 258 }
}
