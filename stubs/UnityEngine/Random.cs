// Stand-in for UnityEngine.Random (Unity engine, not available here): Unity's bounds, on a seedable generator.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        /// <summary>Unity's int Range: max is exclusive, and max <= min gives min.</summary>
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return rng.Next(min, max);
        }

        /// <summary>Unity's float Range: both ends inclusive.</summary>
        public static float Range(float min, float max)
        {
            return min + (float)rng.NextDouble() * (max - min);
        }

        public static float value { get { return (float)rng.NextDouble(); } }
    }
}
