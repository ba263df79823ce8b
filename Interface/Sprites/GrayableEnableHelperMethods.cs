namespace Imagine.Interface.Sprites
{
    /// <summary>
    /// Disable and Enable with the gray flag: a grayable sprite is disabled and grayed, or enabled
    /// and ungrayed, unless the flag is false.
    /// </summary>
    public static class GrayableEnableHelperMethods
    {
        public static void Disable(this IGrayable grayable, bool gray = true)
        {
            var sprite = grayable as ISprite;
            if (sprite != null)
            {
                sprite.Disable();
            }

            if (gray)
            {
                grayable.Gray();
            }
        }

        public static void Enable(this IGrayable grayable, bool ungray = true)
        {
            var sprite = grayable as ISprite;
            if (sprite != null)
            {
                sprite.Enable();
            }

            if (ungray)
            {
                grayable.Ungray();
            }
        }
    }
}
