using Imagine.Activities.Sprites;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Waits until the student has connected the points of a drawable rectangle. Interrupting
    /// ends the wait without a drawing.
    /// </summary>
    public class DrawingWaitEvent : WaitEvent
    {
        private readonly DrawableRectangle _drawableRectangle;
        private bool _interrupted;

        public DrawingWaitEvent(DrawableRectangle drawableRectangle)
        {
            _drawableRectangle = drawableRectangle;
        }

        public override bool IsFinished
        {
            get { return _interrupted || _drawableRectangle.PointsConnected; }
        }

        public override void Interrupt()
        {
            _interrupted = true;
        }
    }
}
