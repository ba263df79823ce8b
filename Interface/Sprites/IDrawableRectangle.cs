/*
 * Extends the rectangle sprite with freehand drawing: brush settings, a distance function with
 * tolerances, checkpoints, a wait event for correct drawing, and started and error events.
 */
using System;
using QuaviTix;
using Imagine.Interface.Event;

namespace Imagine.Interface.Sprites
{
    public interface IDrawableRectangle : IRectangleSprite
    {
        event EventHandler DrawingError;
        event EventHandler DrawingStarted;
        Color BrushColor { get; set; }
        int BrushRadius { get; set; }
        Func<Point, float> DistanceFunction { get; set; }
        int DistanceTolerance { get; set; }
        int StartAndEndTolerance { get; set; }
        void Erase();
        /// <summary>
        /// additionalCrossPoints is a params array, so callers may list zero or more extra points
        /// after the flag.
        /// </summary>
        void ForceDrawingBetweenLocalPoints(Point start, Point end, bool allowContinuousDrawing, params Point[] additionalCrossPoints);
        void PrepareForDrawing(int width, int height);
        void SaveCheckpoint();
        DrawingWaitEvent WaitForCorrectDrawing();
    }
}
