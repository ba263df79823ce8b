namespace Imagine.Interface.Sprites
{
    /// <summary>
    /// Disable and Enable with the gray flag: a sprite that can be grayed is grayed when it is
    /// disabled and ungrayed when it is enabled again, unless the flag is false.
    /// </summary>
    public static class SpriteHelperMethods
    {
        public static void Disable(this ISprite sprite, bool gray)
        {
            sprite.Disable();

            var grayable = sprite as IGrayable;
            if (gray && grayable != null)
            {
                grayable.Gray();
            }
        }

        public static void Enable(this ISprite sprite, bool ungray)
        {
            sprite.Enable();

            var grayable = sprite as IGrayable;
            if (ungray && grayable != null)
            {
                grayable.Ungray();
            }
        }
    }
}
