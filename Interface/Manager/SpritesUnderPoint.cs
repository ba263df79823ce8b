using Imagine.Interface.Sprites;

namespace Imagine.Interface.Manager
{
    /// <summary>
    /// The clickable sprites that pass the hit test at a point, topmost first.
    /// </summary>
    public class SpritesUnderPoint
    {
        public SpritesUnderPoint(ISprite[] sprites)
        {
            AllSprites = sprites ?? new ISprite[0];
        }

        public ISprite[] AllSprites { get; private set; }

        public bool Any
        {
            get { return AllSprites.Length > 0; }
        }

        /// <summary>
        /// The topmost sprite, or null when there is none.
        /// </summary>
        public ISprite TopSprite
        {
            get { return AllSprites.Length > 0 ? AllSprites[0] : null; }
        }

        /// <summary>
        /// The sprite just beneath the topmost one (what a pass-through sprite lies on), or null.
        /// </summary>
        public ISprite NextSprite
        {
            get { return AllSprites.Length > 1 ? AllSprites[1] : null; }
        }
    }
}
