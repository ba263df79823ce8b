/*
 * Scene-wide hue, saturation and value settings that start with no hue shift and with saturation
 * and value at 1.
 */
using QuaviTix.Effects;

namespace QuaviTix
{

    public class HSVEffect : IEffect
    {
        public const float DefaultHueShiftAmount = 0f;
        public const float DefaultSaturationAmount = 1f;
        public const float DefaultValueAmount = 1f;

        // Shifts the Hue in the whole scene
        public float HueShift { get; set; }

        /// <summary>
        /// Defaults to DefaultSaturationAmount (1).
        /// </summary>
        public float Saturation { get; set; }

        /// <summary>
        /// Defaults to DefaultValueAmount (1).
        /// </summary>
        public float Value { get; set; }

        public HSVEffect()
        {
            this.HueShift = DefaultHueShiftAmount;
            this.Saturation = DefaultSaturationAmount;
            this.Value = DefaultValueAmount;
        }
    }
}
