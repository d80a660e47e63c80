// Stand-in for UnityEngine.Debug (Unity engine, not available here): logs go to EngineHost.Log;
// debug lines are not drawn.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { EngineHost.AddLog(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Log(message); }
        public static void LogError(object message) { Log(message); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}
