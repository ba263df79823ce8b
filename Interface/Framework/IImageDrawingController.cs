using QuaviTix;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// An image that can be drawn on: a drawable surface over the image, with a mask of what may
    /// be drawn.
    /// </summary>
    public interface IImageDrawingController : IImageController
    {
        int Width { get; }
        int Height { get; }
        void PrepareForDrawing(bool invertColors, Point drawOffset);
        void PrepareDrawingMask(Point point);
        bool Draw(Point start, Point end, Color color, int brushRadius, bool freeForm);
        Color GetDrawableSurfacePixel(Point point);
        void ResetToOriginal();
    }
}
