using Point = QuaviTix.Point;

namespace Imagine.Interface.Sprites
{
    public static class SpriteExtensionMethods
    {
        /// <summary>
        /// Centres the reg point on the vertical axis only: the reg point's Y becomes half the
        /// height and its X is kept, so a sprite placed at a left edge stays there.
        /// </summary>
        public static void CenterRegPoint(this ISprite sprite, bool yAxis)
        {
            if (yAxis)
            {
                sprite.RegPoint = new Point(sprite.RegPoint.X, sprite.Height / 2);
            }
        }
    }
}
