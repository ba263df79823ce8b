using Imagine.Interface.Primitives;
using UnityEngine;

namespace Imagine.Interface.DirectionalPath
{
    /// <summary>
    /// A straight path up or down the screen from start to end.
    /// </summary>
    public class VerticalLinePath : PathBase
    {
        private readonly Vector3 _end;

        public VerticalLinePath(float speed, Vector3 start, Vector3 end)
            : base(speed, start)
        {
            _end = end;
        }

        protected override Vector3 PointAt(float fraction)
        {
            return Vector3.Lerp(StartVector, _end, fraction);
        }
    }
}
