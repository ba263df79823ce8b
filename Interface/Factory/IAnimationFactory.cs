/*
 * Creates an animation from a media set entry, with an optional parent sprite.
 */
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Factory
{
    public interface IAnimationFactory
    {
        IAnimation Create(IMediaSet mediaSet, string mediaName, ISprite parent = null);
    }
}
