// Stand-in for ClipperLib.Clipper (old ClipperLib API): collects subject and clip polygons and
// hands the clipping to the served Clipper2 package (Clipper2Lib.Clipper64).
using System.Collections.Generic;
using Clipper2Lib;

namespace ClipperLib
{
    public class Clipper
    {
        private readonly Paths64 _subjects = new Paths64();
        private readonly Paths64 _clips = new Paths64();

        public bool AddPolygon(List<IntPoint> polygon, PolyType polyType)
        {
            var path = new Path64(polygon.Count);
            foreach (var point in polygon)
            {
                path.Add(new Point64(point.X, point.Y));
            }
            (polyType == PolyType.ptSubject ? _subjects : _clips).Add(path);
            return true;
        }

        /// <summary>
        /// Clears the solution and fills it with the result polygons (even-odd filling).
        /// </summary>
        public bool Execute(ClipType clipType, List<List<IntPoint>> solution)
        {
            solution.Clear();
            var clipper = new Clipper64();
            clipper.AddSubject(_subjects);
            clipper.AddClip(_clips);
            var result = new Paths64();
            if (!clipper.Execute(Clipper2Lib.ClipType.Intersection, FillRule.EvenOdd, result))
            {
                return false;
            }
            foreach (var path in result)
            {
                var polygon = new List<IntPoint>(path.Count);
                foreach (var point in path)
                {
                    polygon.Add(new IntPoint(point.X, point.Y));
                }
                solution.Add(polygon);
            }
            return true;
        }
    }
}
