// Stand-in for UnityEngine.Screen (Unity engine, not available here): a phone held upright; the host
// may set another size.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 720;
        public static int height = 1280;
        public static int sleepTimeout;
    }
}
