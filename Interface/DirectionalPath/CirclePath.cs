using Imagine.Interface.Primitives;
using UnityEngine;

namespace Imagine.Interface.DirectionalPath
{
    /// <summary>
    /// One full turn around a circle, starting and ending at the start point. The second point is
    /// the circle's centre, so the radius is the distance between the two.
    /// </summary>
    public class CirclePath : PathBase
    {
        private readonly Vector3 _center;

        public CirclePath(float speed, Vector3 start, Vector3 center)
            : base(speed, start)
        {
            _center = center;
        }

        protected override Vector3 PointAt(float fraction)
        {
            var offset = StartVector - _center;
            var angle = fraction * 2 * Mathf.PI;
            var cos = Mathf.Cos(angle);
            var sin = Mathf.Sin(angle);
            return new Vector3(
                _center.x + offset.x * cos - offset.y * sin,
                _center.y + offset.x * sin + offset.y * cos,
                StartVector.z);
        }
    }
}
