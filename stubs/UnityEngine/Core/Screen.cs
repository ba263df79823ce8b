// Stand-in for the game engine's Screen (headless; written from the callers): a virtual screen
// size (1024 x 768 unless the program sets another through Player.SetScreenSize).
namespace UnityEngine
{
    public sealed class Screen
    {
        private static int s_width = 1024;
        private static int s_height = 768;

        public static int width
        {
            get { return s_width; }
        }

        public static int height
        {
            get { return s_height; }
        }

        /// <summary>There is no device to turn, so the screen is never reported as turned.</summary>
        public static ScreenOrientation orientation
        {
            get { return ScreenOrientation.Unknown; }
        }

        internal static void SetSize(int width, int height)
        {
            s_width = width;
            s_height = height;
        }
    }
}
