using System;
using QuaviTix;

namespace SilenusMesh
{
    public class VertexCalculator
    {
        PointCalculator _pointCalculator;
        public VertexCalculator()
        {
            _pointCalculator = new PointCalculator();
        }

        /// <summary>
        /// Returns radians in (-π, π]; note that the arguments are swapped into Atan2's (y, x)
        /// order.
        /// </summary>
        public double GetAngle(double xDiff, double yDiff)
        {
            return Math.Atan2(yDiff, xDiff);
        }
    }
}
