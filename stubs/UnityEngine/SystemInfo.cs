// Stand-in for UnityEngine.SystemInfo (Unity engine, not available here).
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel { get { return System.Environment.OSVersion.Platform + " PC"; } }
    }
}
