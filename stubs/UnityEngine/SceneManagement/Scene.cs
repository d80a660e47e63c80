// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine, not available here).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name) { this.name = name; }

        public string name;
    }
}
