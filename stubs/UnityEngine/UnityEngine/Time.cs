// Stand-in for UnityEngine.Time: simulated time, advanced by Engine.FrameStep each frame so runs repeat exactly.
namespace UnityEngine
{
    public static class Time
    {
        private static double sTime;
        private static double sRealtime;
        private static float sTimeScale = 1f;

        public static float time
        {
            get { return (float)sTime; }
        }

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float realtimeSinceStartup
        {
            // The value is the sum of the unscaled frame steps, unlike Unity, which reports real
            // elapsed time.
            get { return (float)sRealtime; }
        }

        public static float fixedTime
        {
            // This always equals time here, unlike Unity, where fixedTime advances in
            // fixed-timestep increments.
            get { return (float)sTime; }
        }

        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return sTimeScale; }
            set { sTimeScale = value; }
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * sTimeScale;
            sTime += deltaTime;
            sRealtime += step;
        }

        internal static void ResetTime()
        {
            sTime = 0;
            sRealtime = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
            sTimeScale = 1f;
        }
    }
}
