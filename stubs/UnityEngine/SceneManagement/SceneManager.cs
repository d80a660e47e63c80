// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine, not available here): LoadScene
// takes effect at the end of the frame: every object not kept by DontDestroyOnLoad is destroyed, the
// scene becomes active and sceneLoaded is raised, where the host builds that scene's objects.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene active = new Scene(string.Empty);

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { EngineHost.LoadScene(sceneName); }

        internal static void Loaded(string name)
        {
            active = new Scene(name);
            if (sceneLoaded != null) sceneLoaded(active, LoadSceneMode.Single);
        }

        internal static void Reset() { active = new Scene(string.Empty); }
    }
}
