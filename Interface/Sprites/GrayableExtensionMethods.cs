using QuaviTix.Effects;

namespace Imagine.Interface.Sprites
{
    public static class GrayableExtensionMethods
    {
        /// <summary>
        /// The default look of a grayed sprite is grayscale.
        /// </summary>
        public static void SetGrayEffectToDefault(this IGrayable grayable)
        {
            grayable.GrayEffect = new GrayscaleEffect();
        }
    }
}
