using System;
using QuaviTix;

namespace Imagine.Interface.Sprites
{
    public interface IDrawableRectangle : IRectangleSprite
    {
        event EventHandler DrawingError;
        Color BrushColor { get; set; }
        int BrushRadius { get; set; }
        void Erase();
        void PrepareForDrawing(int width, int height);
    }
}
