/*
 * Computes points on a cubic Bezier curve: start and speed go to PathBase, and this class keeps
 * the two control points and the end for PointAt.
 */
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Imagine.Interface.DirectionalPath
{
    /// <summary>
    /// A cubic Bezier curve from start to end, bent towards the two middle points.
    /// </summary>
    public class BezierPath : PathBase
    {
        private readonly Vector3 _control1;
        private readonly Vector3 _control2;
        private readonly Vector3 _end;

        public BezierPath(float speed, Vector3 start, Vector3 control1, Vector3 control2, Vector3 end)
            : base(speed, start)
        {
            _control1 = control1;
            _control2 = control2;
            _end = end;
        }

        protected override Vector3 PointAt(float fraction)
        {
            // The weights u³, 3u²t, 3ut² and t³ always sum to 1. At fraction 0.5 they are 0.125,
            // 0.375, 0.375 and 0.125, and at fraction 0 or 1 the result is exactly the start or
            // the end.
            var u = 1 - fraction;
            return StartVector * (u * u * u)
                + _control1 * (3 * u * u * fraction)
                + _control2 * (3 * u * fraction * fraction)
                + _end * (fraction * fraction * fraction);
        }
    }
}
