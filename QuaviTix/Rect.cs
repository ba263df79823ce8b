using System;

namespace QuaviTix
{
    /// <summary>
    /// An axis-aligned rectangle in stage units. (X, Y) is the top-left corner and Y grows
    /// downwards, so Bottom is Y + Height.
    /// </summary>
    public struct Rect
    {
        /// <summary>
        /// The whole 800 by 600 stage.
        /// </summary>
        public static readonly Rect FullScreen = new Rect(0, 0, 800, 600);

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        public Rect(double x, double y, double width, double height)
            : this()
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public Rect(Point location, double width, double height)
            : this(location.X, location.Y, width, height)
        {
        }

        public Point Location
        {
            get { return new Point(X, Y); }
            set { X = value.X; Y = value.Y; }
        }

        public double Left { get { return X; } }
        public double Top { get { return Y; } }
        public double Right { get { return X + Width; } }
        public double Bottom { get { return Y + Height; } }

        public double XMin { get { return Left; } }
        public double XMax { get { return Right; } }
        public double YMin { get { return Top; } }
        public double YMax { get { return Bottom; } }

        public Point TopLeft { get { return new Point(Left, Top); } }
        public Point TopRight { get { return new Point(Right, Top); } }
        public Point BottomLeft { get { return new Point(Left, Bottom); } }
        public Point BottomRight { get { return new Point(Right, Bottom); } }

        public Point Center { get { return new Point(X + Width / 2, Y + Height / 2); } }

        /// <summary>
        /// The centre measured from the rectangle's own top-left corner.
        /// </summary>
        public Point RelativeCenter { get { return new Point(Width / 2, Height / 2); } }

        /// <summary>
        /// Edges count as inside. A press reaches the stage through the engine's single-precision
        /// screen space (steps of 6e-5 on an 800 px screen), so a point within EdgeRounding of an
        /// edge is on it.
        /// </summary>
        public bool Contains(Point point)
        {
            return point.X >= Left - EdgeRounding && point.X <= Right + EdgeRounding && point.Y >= Top - EdgeRounding && point.Y <= Bottom + EdgeRounding;
        }

        private const double EdgeRounding = 0.001;

        /// <summary>
        /// True when the whole of the other rect lies inside this one; edges count as inside.
        /// </summary>
        public bool Contains(Rect rect)
        {
            return rect.Left >= Left && rect.Right <= Right && rect.Top >= Top && rect.Bottom <= Bottom;
        }

        /// <summary>
        /// Rectangles that only touch along an edge do not intersect.
        /// </summary>
        public bool IntersectsWith(Rect rect)
        {
            return rect.Left < Right && Left < rect.Right && rect.Top < Bottom && Top < rect.Bottom;
        }

        public double Area { get { return Width * Height; } }

        /// <summary>
        /// The overlap of the two rects. Rects that do not overlap, or only touch along an edge,
        /// give a rect of zero width or height (and so zero area).
        /// </summary>
        public Rect Intersection(Rect rect)
        {
            var left = Math.Max(Left, rect.Left);
            var top = Math.Max(Top, rect.Top);
            var right = Math.Min(Right, rect.Right);
            var bottom = Math.Min(Bottom, rect.Bottom);
            return new Rect(left, top, Math.Max(0, right - left), Math.Max(0, bottom - top));
        }

        /// <summary>
        /// Scales position and size about the origin, then moves by the offsets.
        /// </summary>
        public Rect Scale(double factor, double xOffset = 0, double yOffset = 0)
        {
            return new Rect(X * factor + xOffset, Y * factor + yOffset, Width * factor, Height * factor);
        }

        /// <summary>
        /// Scales the size while keeping the centre where it is.
        /// </summary>
        public Rect ScaleAboutCenter(double factor)
        {
            var center = Center;
            var width = Width * factor;
            var height = Height * factor;
            return new Rect(center.X - width / 2, center.Y - height / 2, width, height);
        }

        public static bool operator ==(Rect rect1, Rect rect2)
        {
            return rect1.Equals(rect2);
        }

        public static bool operator !=(Rect rect1, Rect rect2)
        {
            return !rect1.Equals(rect2);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Rect))
            {
                return false;
            }
            var rect = (Rect)obj;
            return rect.X == X && rect.Y == Y && rect.Width == Width && rect.Height == Height;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode() ^ Width.GetHashCode() ^ Height.GetHashCode();
        }

        public override string ToString()
        {
            return String.Format("(X: {0} Y: {1} Width: {2} Height: {3})", X, Y, Width, Height);
        }
    }
}
