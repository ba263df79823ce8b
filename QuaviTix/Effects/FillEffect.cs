/*
 * Effect settings carrying only the colour to fill with.
 */
namespace QuaviTix.Effects
{
    public class FillEffect : IEffect
    {
        public Color FillColor { get; set; }
    }
}
