using Imagine.Interface.Primitives;
using UnityEngine;

namespace Imagine.Interface.DirectionalPath
{
    /// <summary>
    /// A straight path at a slant from start to end.
    /// </summary>
    public class SlopedLinePath : PathBase
    {
        private readonly Vector3 _end;

        public SlopedLinePath(float speed, Vector3 start, Vector3 end)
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
