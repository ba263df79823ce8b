using QuaviTix;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SilenusMesh
{
	/// <summary>
	/// Triangulate takes the set of vertices that defines a simple polygon returns an array of triangles that is simple and has no holes
	/// 
	/// http://en.wikipedia.org/wiki/Polygon_triangulation
	/// </summary>
	public class Triangulator
	{
		List<List<Point>> _shapes;
		readonly PolygonClipper _polygonClipper;
		readonly Rect _animationRect;

		/// <summary>
		/// frameInstance and instance are not used here.
		/// </summary>
		public Triangulator(Point[] points, Rect animationRect, FrameInstance frameInstance, RasterInstance instance)
		{
			_animationRect = animationRect;
			_polygonClipper = new PolygonClipper();
			CreateShapeList(points);
			ClipAllSubshapes();
		}

		private void CreateShapeList(Point[] points)
		{
			_shapes = new List<List<Point>>();
			// Marks that no shape is open; it assumes no real vertex lies at (-10000, -10000).
			Point semaphorePoint = new Point(-10000, -10000);
			Point recordedPoint = semaphorePoint;
			List<Point> currentShape = null;

			for (int i = 0; i < points.Length; i++)
			{
				if (recordedPoint == semaphorePoint)
				{
					recordedPoint = points[i];
					currentShape = new List<Point>();
					_shapes.Add(currentShape);
				}
				else if (recordedPoint.X == points[i].X && recordedPoint.Y == points[i].Y)
				{
					recordedPoint = semaphorePoint;
					currentShape = null;
					continue;
				}

				// If the input ends without a closing point, the last shape stays open and is
				// still kept.
				currentShape.Add(
					new Point((int)points[i].X, (int)points[i].Y));
			}
		}
			
		private void ClipAllSubshapes()
		{
			for (int i = 0; i < _shapes.Count; i++)
			{
				//We Clip the vertices to animationRect
				var clippedFudgedVertices = _polygonClipper.ClipVertices(_animationRect, _shapes[i].ToArray());

				// clipping might produce a shape with more than 1 polygons. However, since the original shape has no overlaps, 
				//this new clipped shape should only have one polygon as well
				var clippedShape = clippedFudgedVertices.ToList();

				// A shape lying fully outside the rect becomes empty, and Triangulate skips it
				// because it has fewer than 3 points.
				_shapes[i] = clippedShape;
			}
		}

		/// <summary>
		/// Get all the vertices that is used for triangulating
		/// </summary>
		/// <returns></returns>
		public Point[] GetCleanedVertices()
		{
			var pointList = new List<Point>();
			foreach (var shape in _shapes)
			{
				foreach (var point in shape)
				{
					// Vertices are flattened in shape order; Triangulate's index offsets depend on
					// this same order.
					pointList.Add(new Point(point.X, point.Y));
				}
			}

			return pointList.ToArray();
		}

		/// <summary>
		/// Triangulate 
		/// </summary>
		/// <returns></returns>
		public int[] Triangulate()
		{
			List<int> allTriangleIndices = null;
			if (_shapes != null)
			{
				allTriangleIndices = new List<int>();
				int previousShapesTriangleAmount = 0;
				foreach (var simpleShape in _shapes)
				{
					var shapeTriangleIndices = Triangulate(simpleShape);
					for (int i = 0; i < shapeTriangleIndices.Length; i++)
					{
						// Shape-local indices are shifted by the vertex count of all earlier
						// shapes, so they match GetCleanedVertices. For example, shapes of 4 and 5
						// vertices put the second shape's index 0 at 4.
						shapeTriangleIndices[i] += (previousShapesTriangleAmount);
					}
					allTriangleIndices.AddRange(shapeTriangleIndices);
					previousShapesTriangleAmount += simpleShape.Count;
				}
			}
			return allTriangleIndices != null ? allTriangleIndices.ToArray() : null;
		}

		/// <summary>
		/// Returns the Indices of vertices thatn can be used to trinagulate. 
		/// </summary>
		/// <param name="points"> Clock wise or counter clock win order of the array of polygon vertices</param>
		/// <returns></returns>
		public int[] Triangulate(List<Point> points)
		{
			List<int> triangleVerticesIndices = new List<int>();

			// number of vertices
			int n = points.Count;

			// If less than 3 points are given, we can 't produce any valid triangle
			if (n < 3)
			{
				return triangleVerticesIndices.ToArray();
			}

			int[] indexes = new int[n];

			// We want a counter-clockwise polygon in V
			if ( 0.0f < Area(points))
			{
				for (int i = 0; i < n; i++)
				{
					indexes[i] = i;
				}
			}
			else
			{
				for (int i = 0; i < n; i++)
				{
					indexes[i] = (n - 1) - i;
				}
			}

			// remove nv-2 Vertices, creating 1 triangle every time
			int nv = n;

			/* error detection */
			int count = 2 * nv;

			// u: head index, v: middle, w: tail
			int u, v = nv - 1;
			while (nv > 2)
			{
				// Stops the loop after 2*nv tries with no ear found, which happens with degenerate
				// or self-intersecting input.
				if (count-- <= 0)
				{
					return triangleVerticesIndices.ToArray();
				}
				// three consecutive vertices in current polygon, <u,v,w>           
				u = v;
				if (nv <= u)
				{
					u = 0;
				}

				v = u + 1;
				if (nv <= v)
				{
					v = 0;
				}

				int w = v + 1;
				if (nv <= w)
				{
					w = 0;
				}

				if (Snip(points, u, v, w, nv, indexes))
				{
					// true names of the vertices
					int a = indexes[u];
					int b = indexes[v];
					int c = indexes[w];

					// output Triangle
					triangleVerticesIndices.Add(a);
					triangleVerticesIndices.Add(b);
					triangleVerticesIndices.Add(c);

					// remove v from the remaining polygon
					for (int s = v + 1; s < nv; s++)
					{
						// Removes v by shifting the later indices down; nv shrinks to match.
						indexes[s - 1] = indexes[s];
					}

					nv -= 1;

					// reset error detection counter
					count = 2 * nv;
				}
			}

			//triangles are defined counter-clock wise
			triangleVerticesIndices.Reverse();

			return triangleVerticesIndices.ToArray();
		}

		private double Area(List<Point> points)
		{
			var n = points.Count;
			double A = 0.0f;
			for (int p = n - 1, q = 0; q < n; p = q++)
			{
				Point pval = points[p];
				Point qval = points[q];

				// Shoelace formula: a positive sum means counter-clockwise in a y-up frame.
				A += pval.X * qval.Y - qval.X * pval.Y;
			}
			return (A * 0.5f);
		}

		private bool Snip(List<Point> points, int u, int v, int w, int n, int[] V)
		{
			int p;
			Point A = points[V[u]];
			Point B = points[V[v]];
			Point C = points[V[w]];


			// Rejects reflex or collinear corners; the comparison with double.Epsilon means any
			// non-positive cross product fails.
			if (double.Epsilon > ((B.X - A.X) * (C.Y - A.Y)) - ((B.Y - A.Y) * (C.X - A.X)))
			{
				return false;
			}

			for (p = 0; p < n; p++)
			{
				if ((p == u) || (p == v) || (p == w))
				{
					continue;
				}

				var checkPoint = points[V[p]];
				if (InsideTriangle(A, B, C, checkPoint))
				{
					return false;
				}
			}

			return true;
		}

		private bool InsideTriangle(Point A, Point B, Point C, Point P)
		{
			double ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
			double cCROSSap, bCROSScp, aCROSSbp;

			ax = C.X - B.X; ay = C.Y - B.Y;
			bx = A.X - C.X; by = A.Y - C.Y;
			cx = B.X - A.X; cy = B.Y - A.Y;
			apx = P.X - A.X; apy = P.Y - A.Y;
			bpx = P.X - B.X; bpy = P.Y - B.Y;
			cpx = P.X - C.X; cpy = P.Y - C.Y;

			aCROSSbp = ax * bpy - ay * bpx;
			cCROSSap = cx * apy - cy * apx;
			bCROSScp = bx * cpy - by * cpx;

			// Points on an edge count as inside, so duplicate or collinear vertices can block an
			// ear.
			return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
		}
	}
}
