// Stand-in for the game engine's Time (written from the callers). Game time advances by a fixed
// step per frame (Player.FrameStep) scaled by timeScale; the real clock is kept apart.
namespace UnityEngine
{
    public sealed class Time
    {
        internal static float s_time;
        internal static float s_deltaTime;
        internal static float s_unscaledDeltaTime;
        internal static float s_fixedTime;
        internal static bool s_inFixedTimeStep;
        private static float s_timeScale = 1f;
        private static float s_fixedDeltaTime = 0.02f;
        private static int s_frameCount;

        internal static void Advance(float step)
        {
            s_frameCount++;
            s_unscaledDeltaTime = step;
            s_deltaTime = step * s_timeScale;
            s_time += s_deltaTime;
        }

        public static float time
        {
            get { return s_inFixedTimeStep ? s_fixedTime : s_time; }
        }

        public static float deltaTime
        {
            get { return s_inFixedTimeStep ? s_fixedDeltaTime : s_deltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_unscaledDeltaTime; }
        }

        /// <summary>Real seconds since start-up, not scaled (the player's clock).</summary>
        public static float realtimeSinceStartup
        {
            get { return Player.RealTime; }
        }

        public static float fixedDeltaTime
        {
            get { return s_fixedDeltaTime; }
            set { s_fixedDeltaTime = value > 0.0001f ? value : 0.0001f; }
        }

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value < 0f ? 0f : value; }
        }

        public static int frameCount
        {
            get { return s_frameCount; }
        }
    }
}
