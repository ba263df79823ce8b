/*
 * Creates rectangle sprites, either empty or sized to a given rect, and drawable rectangles, each
 * under an optional parent.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Factory
{
    public interface IRectangleFactory
    {
        IRectangleSprite Create(ISprite parent = null);
        IRectangleSprite Create(QuaviTix.Rect rect, ISprite parent = null);
        IDrawableRectangle CreateDrawable(ISprite parent = null);
    }
}
