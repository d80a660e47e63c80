// Stand-in for UnityEngine.GUI (Unity engine, not available here): immediate-mode drawing, which draws nothing here.
namespace UnityEngine
{
    public static class GUI
    {
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
        public static void Box(Rect position, Texture image) { }
    }
}
