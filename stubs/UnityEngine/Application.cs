// Stand-in for UnityEngine.Application (Unity engine, not available here): a desktop player; Quit and
// OpenURL record what was asked (the start program ends on Quit).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

        /// <summary>The build's version and identifier: here, those of the game's assembly.</summary>
        public static string version { get { return typeof(Application).Assembly.GetName().Version.ToString(2); } }
        public static string identifier { get { return typeof(Application).Assembly.GetName().Name; } }

        /// <summary>True once the game asked to quit.</summary>
        public static bool quitRequested { get; private set; }

        /// <summary>The addresses the game asked to open, oldest first.</summary>
        public static readonly List<string> openedURLs = new List<string>();

        public static void Quit()
        {
            quitRequested = true;
            PlayerPrefs.Save();
        }

        public static void OpenURL(string url) { openedURLs.Add(url); }

        [System.Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }

        internal static void Reset()
        {
            quitRequested = false;
            openedURLs.Clear();
        }
    }
}
