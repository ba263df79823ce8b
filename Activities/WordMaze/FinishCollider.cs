/*
 * Reports whether the critter's screen rectangle overlaps the finish graphic's, testing bounding
 * rectangles rather than pixels.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Activities.WordMaze
{
    public class FinishCollider
    {
        private readonly IGraphic _finish;

        public FinishCollider(IGraphic finish)
        {
            _finish = finish;
        }

        public bool IsColliding(Critter critter)
        {
            return _finish.ScreenRect.IntersectsWith(critter.ScreenRect);
        }
    }
}
