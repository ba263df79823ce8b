using System;
using Imagine.Interface.Sprites;
using QuaviTix;
using UnityEngine;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Converts between activity coordinates (pixels, origin at the top left, y down) and engine
    /// positions (y up). A sprite's native position leaves out its reg point; the same mapping is
    /// used for root and child sprites, a child's native position being already relative to its
    /// parent.
    /// </summary>
    public static class Translator
    {
        public static Vector3 LocationToNative(this Point location, Point regPoint, float z, ISprite parent)
        {
            return new Vector3((float)(location.X - regPoint.X), -(float)(location.Y - regPoint.Y), z);
        }

        public static Point ToPoint(this Vector3 position, bool isRoot = false)
        {
            return new Point(position.x, -position.y);
        }

        /// <summary>
        /// An engine world position as a common (QuaviTix) point; same as ToPoint.
        /// </summary>
        public static Point ToCommonPoint(this Vector3 position, bool isRoot = false)
        {
            return ToPoint(position, isRoot);
        }

        /// <summary>
        /// A click point given from the top left as a point counted from the bottom of an area
        /// of the given height, as engine surfaces count rows from the bottom.
        /// </summary>
        public static Point AdjustClickPointToBeUnityStyle(this Point point, int height)
        {
            return new Point(point.X, height - point.Y);
        }

        public static Vector3 PointToVector(this Point point)
        {
            return new Vector3((float)point.X, -(float)point.Y, 0);
        }

        /// <summary>
        /// Same as PointToVector; the name the automation and path code use.
        /// </summary>
        public static Vector3 ToVector3(this Point point)
        {
            return PointToVector(point);
        }

        public static Vector3 ToVector(this Point point)
        {
            return PointToVector(point);
        }

        /// <summary>
        /// A global point as a point in an image placed at location.
        /// </summary>
        public static Point GlobalPointToImagePoint(Point point, Point location)
        {
            return point - location;
        }

        /// <summary>
        /// Flips the y axis, so y grows upwards.
        /// </summary>
        public static Point ConvertILCoordinatesToCartesian(Point point)
        {
            return new Point(point.X, -point.Y);
        }

        /// <summary>
        /// The angle in degrees, counter-clockwise from the positive x axis, of the direction
        /// (deltaX, deltaY).
        /// </summary>
        public static double ComputeAngleOnCartesianPlane(double deltaX, double deltaY)
        {
            return Math.Atan2(deltaY, deltaX) * 180.0 / Math.PI;
        }

        /// <summary>
        /// Sprites face up at rotation 0, so a Cartesian angle is turned a quarter turn back.
        /// </summary>
        public static double ConvertCartesianAngleToUnityAngle(double cartesianAngle)
        {
            return cartesianAngle - 90.0;
        }
    }
}
