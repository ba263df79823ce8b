/*
 * Describes a movement path by its start, end and two midpoints, plus speed, repeat count, group
 * and delay, and classifies it as a line, circle or Bezier curve. Only the full constructor
 * computes the type. Later changes to the points through the setters leave it as it was, and the
 * parameterless constructor leaves it at its default.
 */
using System;

namespace QuaviTix
{
    public class PathInfo
    {
        public PathInfo()
        {
        }

        /// <summary>
        /// Straight line: both midpoints are (0,0) and so equal, which leads DeterminePathType to a
        /// line type; the default speed here is 7 rather than 2.
        /// </summary>
        public PathInfo(Point startPoint, Point endPoint, int repeat, float speed = 7, int group = -1, float delayBeforeNextPath = 0)
            : this(startPoint, endPoint, new Point(0, 0), new Point(0, 0), repeat, speed, group,
                   delayBeforeNextPath)
        {
        }

        /// <summary>
        /// Circle around one point: e.g. point (5,5) with radius 3 sets MidPoint1 to (5,8) and
        /// MidPoint2 to (0,0); the midpoints differ and start equals end, so the type is Circle.
        /// </summary>
        public PathInfo(Point startAndEndPoint, float radius, int repeat, float speed = 7, int group = -1, float delayBeforeNextPath = 0)
            : this(startAndEndPoint, startAndEndPoint, new Point(startAndEndPoint.X, startAndEndPoint.Y + radius),
                   new Point(0, 0), repeat, speed, group,
                   delayBeforeNextPath)
        {
        }

        public PathInfo(Point startPoint, Point endPoint, Point midPoint1, Point midPoint2, int repeat,
                        float speed = 2, int group = -1, float delayBeforeNextPath = 0)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
            MidPoint1 = midPoint1;
            MidPoint2 = midPoint2;
            Repeat = repeat;
            DelayNextSequenceSeconds = delayBeforeNextPath;
            Speed = speed;
            Group = group;
            DeterminePathType();
        }

        public Point StartPoint { get; set;}
        public Point EndPoint { get; set;}
        public Point MidPoint1 { get; set;}
        public Point MidPoint2 { get; set;}

        public float Speed { get; set; }

        public int Repeat { get; set; }

        public float DelayNextSequenceSeconds { get; set; }

        public int Group { get; set; }
        public PathType PathType { get; private set; }


        private void DeterminePathType()
        {
            // Equal midpoints mean a line; the same-X check runs first, so a path whose start and
            // end coincide is classed as vertical.
            if (MidPoint1 == MidPoint2)
            {
                if(StartPoint.X.Equals(EndPoint.X))
                {
                    PathType = PathType.VerticalLine;
                }
                else if (StartPoint.Y.Equals(EndPoint.Y))
                {
                    PathType = PathType.HorizontalLine;
                }
                else
                {
                    PathType = PathType.SlopedLine;
                }
            }
            else
            {
                if (StartPoint == EndPoint)
                {
                    PathType = PathType.Circle;
                }
                else
                {
                    PathType = PathType.Bezier;
                }
            }
        }

        /// <summary>
        /// Rebuilds the path through the full constructor, so PathType is recomputed from the
        /// current points.
        /// </summary>
        public PathInfo Clone()
        {
            return new PathInfo(StartPoint, EndPoint, MidPoint1, MidPoint2, Repeat, Speed, Group,
                                DelayNextSequenceSeconds);
        }
    }
}
