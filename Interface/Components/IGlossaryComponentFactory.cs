/*
 * Builds an IGlossaryComponent from a media set, a QuaviTix point for its location and a parent
 * sprite.
 */
using Imagine.Interface.Sprites;
using CustomTypes = QuaviTix;

namespace Imagine.Interface.Components
{
    public interface IGlossaryComponentFactory
    {
        IGlossaryComponent Create(Interface.Media.IMediaSet mediaSet, CustomTypes.Point location, ISprite parent);
    }
}
