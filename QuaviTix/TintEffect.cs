/*
 * An IEffect that carries only a tint colour and has no behaviour of its own.
 */
namespace QuaviTix
{
    using QuaviTix.Effects;

    public class TintEffect : IEffect
    {
        public Color TintColor { get; set; }
    }
}
