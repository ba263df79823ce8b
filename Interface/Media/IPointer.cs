/*
 * Declares a pausable pointer graphic that plays a set sequence of paths one at a time and reports
 * the current index and whether all have played. It can replay or reset the sequence, draw a
 * fading trail (reset after each path by default), and measure the distance from a point.
 */
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using QuaviTix;

namespace Imagine.Interface.Media
{
    public interface IPointer : IGraphic, IPausable
    {
        bool AllSequencesPlayed { get; }
        int CurrentIndex { get; }
        PathInfo[] LastPathRan { get; }
        float GetDistanceToClosestPoint(Point currentPosition);
        void InitializeTrail(Color color, int startWidth, int endWidth, float secondsBeforeTrailFadesOut, bool resetAfterEachPath = true);
        PointerWaitEvent PlayNextSequence();
        PointerWaitEvent ReplayLastSequence();
        void ResetToFirstSequence();
        void SetPathSequence(params PathInfo[] pathsInfo);
        void Dispose();
    }
}
