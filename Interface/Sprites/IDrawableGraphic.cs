/*
 * Extends IGraphic with a paintable surface: brush color and radius, erasing, forced drawing at a
 * point that returns a bool, and surface pixel reads.
 */
using System;
using QuaviTix;

namespace Imagine.Interface.Sprites
{
    public interface IDrawableGraphic : IGraphic
    {
        Color BrushColor { get; set; }
        Int32 BrushRadius { get; set; }
        int DrawingTextureHeight { get; }
        Boolean IsDrawable { get; set; }
        void Erase();
        Boolean ForceDraw(Point position);
        Color GetDrawableSurfacePixel(Point point);
        void ResetForceDrawingStartPoint();
    }
}
