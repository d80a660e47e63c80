// Stand-in for UnityEngine.Time (Unity engine, not available here): game time that EngineHost
// advances each frame, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Unity's fixedDeltaTime is a settable fixed step, 0.02 by default, but this returns each
        /// frame's scaled deltaTime.
        /// </summary>
        public static float fixedDeltaTime { get { return deltaTime; } }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance(float frame)
        {
            unscaledDeltaTime = frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
            realtimeSinceStartup += frame;
            frameCount++;
        }

        internal static void LevelLoaded() { timeSinceLevelLoad = 0f; }

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = timeSinceLevelLoad = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
