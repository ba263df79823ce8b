/*
 * Creates a drawable surface, either from an existing texture with optional inverted colors and a
 * draw offset, or blank at a given size.
 */
using Imagine.Interface.Primitives;
using QuaviTix;

namespace Imagine.Interface.Framework
{
    public interface IDrawableSurfaceFactory
    {
        IDrawableSurface Create(ITexture2D originalTexture, bool invertColors, GameObjectBase parent, Point drawOffset);
        IDrawableSurface Create(GameObjectBase parent, int width, int height);
    }
}
