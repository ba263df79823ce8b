/*
 * Carries no settings; only its type marks the effect.
 */
namespace QuaviTix.Effects
{
    public class GrayscaleEffect : IEffect
    {
    }
}
