// Stand-in for UnityEngine.Random: seeded the same way each run so runs repeat.
namespace UnityEngine
{
    /// <summary>
    /// Seeded with 0 every run, unlike Unity, which seeds randomly at startup.
    /// </summary>
    public static class Random
    {
        private static System.Random sRandom = new System.Random(0);

        public static float Range(float min, float max)
        {
            return min + (float)sRandom.NextDouble() * (max - min);
        }

        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return sRandom.Next(min, max);
        }

        internal static void ResetSeed()
        {
            sRandom = new System.Random(0);
        }
    }
}
