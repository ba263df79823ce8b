using System;

namespace QuaviTix
{
    /// <summary>
    /// A position on the 800 by 600 stage, in stage units: X grows to the right and Y grows
    /// downwards from the top-left corner.
    /// </summary>
    public struct Point
    {
        public static readonly Point Origin = new Point(0, 0);

        public double X { get; set; }
        public double Y { get; set; }

        public Point(double x, double y)
            : this()
        {
            X = x;
            Y = y;
        }

        public Point Add(Point other)
        {
            return new Point(X + other.X, Y + other.Y);
        }

        public Point Subtract(Point other)
        {
            return new Point(X - other.X, Y - other.Y);
        }

        public Point AddX(double x)
        {
            return new Point(X + x, Y);
        }

        public Point AddY(double y)
        {
            return new Point(X, Y + y);
        }

        public Point SubtractY(double y)
        {
            return new Point(X, Y - y);
        }

        /// <summary>
        /// The point read as a direction, scaled to length 1. The zero point has no direction and
        /// stays the zero point.
        /// </summary>
        public Point Normalize()
        {
            var length = Math.Sqrt(X * X + Y * Y);
            if (length == 0)
            {
                return Origin;
            }
            return new Point(X / length, Y / length);
        }

        public Point Scale(double factor)
        {
            return new Point(X * factor, Y * factor);
        }

        public Point ScaleX(double factor)
        {
            return new Point(X * factor, Y);
        }

        public Point ScaleY(double factor)
        {
            return new Point(X, Y * factor);
        }

        /// <summary>
        /// The offset that moves this point onto the other one.
        /// </summary>
        public Point GetOffset(Point other)
        {
            return other.Subtract(this);
        }

        /// <summary>
        /// Keeps the point inside the rect, edges included.
        /// </summary>
        public Point Clamp(Rect rect)
        {
            return new Point(Math.Min(Math.Max(X, rect.Left), rect.Right), Math.Min(Math.Max(Y, rect.Top), rect.Bottom));
        }

        public double DistanceFrom(Point other)
        {
            var dx = X - other.X;
            var dy = Y - other.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Inclusive at both ends.
        /// </summary>
        public bool IsXBetween(double min, double max)
        {
            return X >= min && X <= max;
        }

        public bool IsYBetween(double min, double max)
        {
            return Y >= min && Y <= max;
        }

        public static Point operator +(Point point1, Point point2)
        {
            return point1.Add(point2);
        }

        public static Point operator -(Point point1, Point point2)
        {
            return point1.Subtract(point2);
        }

        public static Point operator *(Point point, double factor)
        {
            return point.Scale(factor);
        }

        public static Point operator /(Point point, double divisor)
        {
            return new Point(point.X / divisor, point.Y / divisor);
        }

        /// <summary>
        /// Reads a location written in data files as "X, Y", with or without the parentheses
        /// that ToString puts around it. A text that is not two numbers throws FormatException.
        /// </summary>
        public static explicit operator Point(string text)
        {
            var parts = text.Trim().TrimStart('(').TrimEnd(')').Split(',');
            if (parts.Length != 2)
            {
                throw new FormatException("Not a point: " + text);
            }
            return new Point(double.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture),
                             double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
        }

        public static bool operator ==(Point point1, Point point2)
        {
            return point1.Equals(point2);
        }

        public static bool operator !=(Point point1, Point point2)
        {
            return !point1.Equals(point2);
        }

        public override bool Equals(object obj)
        {
            return obj is Point && ((Point)obj).X == X && ((Point)obj).Y == Y;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() << 1);
        }

        public override string ToString()
        {
            return String.Format("({0}, {1})", X, Y);
        }
    }
}
