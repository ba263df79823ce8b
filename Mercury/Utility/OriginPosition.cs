using UnityEngine;

namespace Imagine.Mercury.Utility
{
    /// <summary>
    /// Moves a position between a frame with its origin at the lower left corner of a width by
    /// height area and a frame with its origin at the area's center.
    /// </summary>
    public static class OriginPosition
    {
        public static Vector2 OriginCenterToOriginLowerLeft(Vector2 position, float width, float height)
        {
            return new Vector2(position.x + width / 2f, position.y + height / 2f);
        }

        /// <summary>
        /// z is kept as it is.
        /// </summary>
        public static Vector3 OriginLowerLeftToOriginCenter(Vector3 position, float width, float height)
        {
            return new Vector3(position.x - width / 2f, position.y - height / 2f, position.z);
        }
    }
}
