/*
 * A sprite that adds only Start and Stop calls to ISprite.
 */
namespace Imagine.Interface.Sprites
{
    public interface IMicVisualizer : ISprite
    {
        void Start();
        void Stop();
    }
}
