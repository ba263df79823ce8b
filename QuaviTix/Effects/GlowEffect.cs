/*
 * Glow effect settings that start as a yellow glow with a small default amount.
 */
namespace QuaviTix.Effects
{
    public class GlowEffect : IEffect
    {
        public const float DefaultGlowAmount = 0.004f;
        
        public Color GlowColor { get; set; }

        public float GlowAmount { get; set; }

        public GlowEffect()
        {
            this.GlowAmount = DefaultGlowAmount;
            this.GlowColor = Colors.Yellow;
        }
    }
}
