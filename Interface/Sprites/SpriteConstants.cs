using QuaviTix;

namespace Imagine.Interface.Sprites
{
    public static class SpriteConstants
    {
        /// <summary>
        /// Where a sprite sits until it is placed: far outside the 800 x 600 stage, so a new sprite
        /// is never seen or hit before its activity positions it.
        /// </summary>
        public static readonly Point OffscreenLocation = new Point(-10000, -10000);

        /// <summary>
        /// The engine's built-in "UI" layer, on which the nav bar and the pause screen are drawn.
        /// </summary>
        public const int UILayer = 5;
    }
}
