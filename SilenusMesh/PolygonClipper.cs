using QuaviTix;
using System.Collections.Generic;

namespace SilenusMesh
{
	//note : use     #define use_int32 in clipper.cs to use this in unity.

    /// <summary>
    /// 
    /// This routine clips a source polygon (subject) via a target clipping polygon (clip) and returns the resulting polygon.The subject polygon must have no other intersections with itself. The clip polygon must be convex and have no co-linear points or intersections with itself. The same condition applies to the clip polygon when operating in subtraction mode, although co-linear points may be present as well.
    /// </summary>
    public class PolygonClipper
    {
        public PolygonClipper()
        {
        }
        /// <summary>
        /// Intersects the animation rect with the given polygon and returns only the first
        /// resulting polygon; an empty array comes back when the two do not overlap or the
        /// operation fails.
        /// </summary>
        public Point[] ClipVertices(Rect animationRect, Point[] points)
        {
            var clip = new ClipperLib.Clipper();
            // The rect is added as the subject and the polygon as the clip; for an intersection
            // the result is the same either way.
            clip.AddPolygon(RectToIntPoints(animationRect), ClipperLib.PolyType.ptSubject);
            clip.AddPolygon(PointsToIntPoints(points), ClipperLib.PolyType.ptClip);
            var solution = new List<List<ClipperLib.IntPoint>>();
            var solved = clip.Execute(ClipperLib.ClipType.ctIntersection, solution);
            if (solved && solution.Count > 0)
            {
                // Any further polygons in the solution are dropped, so a clip that splits the
                // shape keeps only one piece.
                return IntPointsToPoints(solution[0]).ToArray();
            }
            return new Point[0];
        }

        /// <summary>
        /// Corners are truncated to int, so fractional rect edges move toward zero, e.g. XMax 10.9
        /// becomes 10.
        /// </summary>
        private List<ClipperLib.IntPoint> RectToIntPoints(Rect rect)
        {
            return new List<ClipperLib.IntPoint>
                {
                    new ClipperLib.IntPoint((int) rect.XMin, (int) rect.YMin),
                    new ClipperLib.IntPoint((int)rect.XMax, (int) rect.YMin),
                    new ClipperLib.IntPoint((int) rect.XMax, (int) rect.YMax),
                    new ClipperLib.IntPoint((int) rect.XMin, (int) rect.YMax)
                };
        }

        private List<ClipperLib.IntPoint> PointsToIntPoints(IEnumerable<Point> points)
        {
            var intPointList = new List<ClipperLib.IntPoint>();
            foreach (var point in points)
            {
                // Truncation toward zero: 3.7 becomes 3 and -3.7 becomes -3, so sub-unit detail is
                // lost before clipping.
                intPointList.Add(new ClipperLib.IntPoint((int)point.X, (int)point.Y));
            }
            return intPointList;
        }

        private List<Point> IntPointsToPoints(IEnumerable<ClipperLib.IntPoint> intPoints)
        {
            var pointList = new List<Point>();
            foreach (var point in intPoints)
            {
                pointList.Add(new Point((int)point.X, (int)point.Y));
            }
            return pointList;
        }
    }
}
