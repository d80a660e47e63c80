// Stand-in for UnityEngine.Resources (Unity engine, not available here): the asset the host registered
// for a path (EngineHost.RegisterResource), else a blank placeholder of the asked type named after the
// path, since the game's art and prefabs are engine assets that are not here.
namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) { return EngineHost.LoadResource(path, typeof(Object)); }
        public static Object Load(string path, System.Type systemTypeInstance) { return EngineHost.LoadResource(path, systemTypeInstance); }
        public static T Load<T>(string path) where T : Object { return (T)EngineHost.LoadResource(path, typeof(T)); }
    }
}
