/*
 * Extends the rectangle controller with drawing: prepare a surface, draw brush strokes, save and
 * revert checkpoints, reset to the original and resize.
 */
using QuaviTix;
using Uniject.ActivityFramework;

namespace Imagine.Interface.Framework
{
    public interface IRectangleDrawingController : IRectangleController
    {
        void PrepareForDrawing(int width, int height);
        /// <summary>
        /// Brush radius defaults to 15.
        /// </summary>
        bool Draw(Point start, Point end, QuaviTix.Color color, int brushRadius = 15);
        void SaveCheckpoint();
        void RevertToCheckPoint();
        void ResetToOriginal();
        void Resize(int width, int height);
        int Width { get; }
        int Height { get; }
    }
}
