using System;
using QuaviTix.Extensions;
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// A path a pointer follows from <see cref="StartVector"/>, moving <see cref="Speed"/> units
    /// each frame. Each GetNextPosition call gives the next position along the path; at the end
    /// it keeps giving the end point and raises <see cref="PathEnded"/> once. Subclasses give the
    /// shape as a point for each fraction (0 to 1) of the way along.
    /// </summary>
    public abstract class PathBase
    {
        private const int Samples = 100;

        private float _progress;
        private bool _ended;

        protected PathBase(float speed, Vector3 startVector)
        {
            Speed = speed;
            StartVector = startVector;
        }

        public event EventHandler PathEnded;

        public float Speed { get; private set; }

        public Vector3 StartVector { get; private set; }

        /// <summary>
        /// The point a fraction of the way along the path.
        /// </summary>
        protected abstract Vector3 PointAt(float fraction);

        /// <summary>
        /// Starts the path over from its start.
        /// </summary>
        public void Reset()
        {
            _progress = 0;
            _ended = false;
        }

        public Vector3 GetNextPosition(Vector3 currentPosition)
        {
            if (_ended)
                return PointAt(1);

            var length = Length;
            _progress = length <= 0 ? 1 : Math.Min(1, _progress + Speed / length);
            if (_progress >= 1)
            {
                _ended = true;
                PathEnded.RaiseEvent(this, EventArgs.Empty);
            }
            return PointAt(_progress);
        }

        /// <summary>
        /// The distance from a position to the nearest point of the path.
        /// </summary>
        public float GetDistanceToClosestPoint(Vector3 currentPosition)
        {
            var closest = float.MaxValue;
            for (var i = 0; i <= Samples; i++)
            {
                var distance = Vector3.Distance(currentPosition, PointAt(i / (float)Samples));
                if (distance < closest)
                    closest = distance;
            }
            return closest;
        }

        /// <summary>
        /// The path's length, measured along sampled points.
        /// </summary>
        protected virtual float Length
        {
            get
            {
                var length = 0f;
                var previous = PointAt(0);
                for (var i = 1; i <= Samples; i++)
                {
                    var point = PointAt(i / (float)Samples);
                    length += Vector3.Distance(previous, point);
                    previous = point;
                }
                return length;
            }
        }
    }
}
