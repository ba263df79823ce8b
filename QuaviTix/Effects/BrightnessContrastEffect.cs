/*
 * Effect settings carrying only a brightness value and a contrast value.
 */
namespace QuaviTix.Effects
{
    public class BrightnessContrastEffect : IEffect
    {
        public float Brightness { get; set; }
        public float Contrast { get; set; }
    }
}
