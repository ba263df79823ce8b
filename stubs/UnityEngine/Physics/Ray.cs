// Stand-in for the game engine's Ray: written from the callers.
namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 _origin;
        private Vector3 _direction;

        /// <summary>The direction is normalised.</summary>
        public Ray(Vector3 origin, Vector3 direction)
        {
            _origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin
        {
            get { return _origin; }
            set { _origin = value; }
        }

        public Vector3 direction
        {
            get { return _direction; }
            set { _direction = value.normalized; }
        }

        /// <summary>
        /// GetPoint is internal here, while Unity's Ray.GetPoint is public.
        /// </summary>
        internal Vector3 GetPoint(float distance)
        {
            return _origin + _direction * distance;
        }

        public override string ToString()
        {
            return "Origin: " + _origin + ", Dir: " + _direction;
        }
    }
}
