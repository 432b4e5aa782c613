// Stand-in for UnityEngine.Time and Screen: a virtual clock advanced by Engine.Step, a fixed 1080x1920 screen.
namespace UnityEngine
{
    public static class Time
    {
        static double scaled, unscaled;

        internal static double now => scaled;

        public static float time => (float)scaled;

        /// <summary>
        /// These are virtual unscaled seconds summed by Advance, whereas Unity's
        /// realtimeSinceStartup follows the real clock.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaled;

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            unscaled += dt;
            scaled += deltaTime;
        }

        internal static void Reset()
        {
            scaled = unscaled = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Screen
    {
        public static int width => 1080;

        public static int height => 1920;
    }
}
