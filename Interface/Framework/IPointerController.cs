/*
 * Moves an image along a sequence of paths with an optional trail, and offers start, stop, pause
 * and resume controls.
 */
using QuaviTix;

namespace Imagine.Interface.Framework
{
    public interface IPointerController : IImageController
    {
        /// <summary>
        /// The trail resets after each path unless resetAfterEachPath is false.
        /// </summary>
        void InitializeTrail(QuaviTix.Color color, int startWidth, int endWidth, float secondsBeforeTrailFadesOut, bool resetAfterEachPath = true);
        void InitializePathSequence(params PathInfo[] pathsInfo);
        void Start();
        void Stop();
        void Pause();
        void Resume();
        bool IsPlaying { get; }
        float GetDistanceToClosestPoint(Point currentPosition);
    }
}
