using System;
using QuaviTix;

namespace SilenusMesh
{
    public class PointCalculator
    {
        public PointCalculator() { }

        /// <summary>
        /// Inverts the y-coordinate for a given point, optionally allowing for scaling.
        /// </summary>
        /// <param name="yCoord">A y-coordinate</param>
        /// <param name="scale">Optional; a value to scale the y-coordinate by.</param>
        public double InvertYCoordinate(double yCoord, double scale = 1)
        {
            // Negates and scales, e.g. y = 5 with scale 2 gives -10.
            return -1 * scale * yCoord;
        }

        /// <summary>
        /// A method to find the upper left point of a 4 element Silenus point array (sorted clockwise with top left rectangle first)
        /// </summary>
        /// <param name="rectangle">Silenus' 4 element rectangle</param>
        public Point FindUpperLeftOfRectangle(Point[] rectangle)
        {
            // Replaced by the first element; returned as is only for an empty array.
            var upperLeft = new Point(-10000, -10000);

            for (int i = 0; i < rectangle.Length; i++)
            {
                if (i == 0)
                    upperLeft = rectangle[i];
                else
                {
                    // A later point replaces the current one only if it is no greater in both X
                    // and Y, so ties go to the later point.
                    if (rectangle[i].X <= upperLeft.X && rectangle[i].Y <= upperLeft.Y)
                        upperLeft = rectangle[i];
                }
            }

            return upperLeft;
        }

        /// <summary>
        /// Method to rotate a point by a given angle around a pivot. 
        /// </summary>
        /// <returns>A positive angle is clockwise in Unity. A negative angle is counter-clockwise.</returns>
        public Point RotatePoint(Point point, Point pivot, double angle, bool round = true)
        {
            // The angle is in radians, as Math.Sin and Math.Cos require.
            var s = Math.Sin(angle);
            var c = Math.Cos(angle);

            // Translate the point based on the pivot
            point.X -= pivot.X;
            point.Y -= pivot.Y;

            // Rotate the point
            var xnew = point.X * c - point.Y * s;
            // Standard 2D rotation about the origin, e.g. (1, 0) at pi/2 becomes (0, 1).
            var ynew = point.X * s + point.Y * c;

            // Translate the point back
            if (round)
            {
                // Rounding snaps to whole units, e.g. 0.9999 becomes 1.
                point.X = Math.Round(xnew + pivot.X);
                point.Y = Math.Round(ynew + pivot.Y);
            }
            else
            {
                point.X = xnew + pivot.X;
                point.Y = ynew + pivot.Y;
            }
            // Point is modified on a local copy; if it is a struct, the caller's value is
            // unchanged.
            return point;


        }
    }
}
