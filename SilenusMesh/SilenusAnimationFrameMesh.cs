/*
 * Combines a frame's sub-meshes into single vertex, UV, color and triangle arrays. Each getter
 * concatenates the sub-meshes in the order AddSubMesh received them and caches the result on its
 * first call. Sub-meshes added after a getter has run are therefore missing from that getter's
 * cached array. Triangle indices are shifted by the number of vertices in earlier sub-meshes, so
 * they still point at the right entries of the combined vertex array.
 */
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Primitives;
using UnityEngine;
using Color = QuaviTix.Color;

namespace SilenusMesh
{
    /// <summary>
    /// Class to hold mesh data for a an animation frame class.
    /// </summary>
    public class SilenusAnimationFrameMesh
    {
        private readonly List<SubMesh> _instances;
        private Point[] _vertices;
        private Point[] _uv;
        private Color[] _colors;
        private int[] _tris;
        /// <summary>
        /// The width that the horizontal flip mirrors across.
        /// </summary>
        private readonly double _width;

        public SilenusAnimationFrameMesh(double width)
        {
            _instances = new List<SubMesh>();
            _width = width;
        }

        public void AddSubMesh(SubMesh subMesh)
        {
            _instances.Add(subMesh);
        }

        public Point[] GetVertices(bool flipped = false)
        {
            // The cache holds unflipped vertices; the flipped form is rebuilt on every flipped
            // call.
            if (_vertices == null)
            {
                var itemList = new List<Point>();
                foreach (var submesh in _instances)
                {
                    itemList.AddRange(submesh.Vertices);
                }
                _vertices = itemList.ToArray();
            }
            if (flipped)
            {
                return FlipVertices(_vertices);
            }
            // The cached array itself is returned, so changes a caller makes to it show up in
            // later calls.
            return _vertices;
        }

        private Point[] FlipVertices(Point[] vertices)
        {
            var vert = new Point[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                // Mirrors X across the frame width and keeps Y. With width 100, X 30 becomes 70
                // and X 0 becomes 100.
                vert[i] = new Point(_width - vertices[i].X, vertices[i].Y);
            }
            return vert;
        }


        public Point[] GetUV()
        {
            if (_uv == null)
            {
                var itemList = new List<Point>();
                foreach (var submesh in _instances)
                {
                    itemList.AddRange(submesh.UV);
                }
                _uv = itemList.ToArray();
            }

            return _uv;
        }

        public Color[] GetColors()
        {
            if (_colors == null)
            {
                var itemList = new List<Color>();
                foreach (var submesh in _instances)
                {
                    itemList.AddRange(submesh.Colors);
                }
                _colors = itemList.ToArray();
            }

            return _colors;
        }

        public int[] GetTris()
        {
            if (_tris == null)
            {
                var itemList = new List<int>();

                var verticesAdded = 0;
                foreach (var submesh in _instances)
                {
                    for (int j = 0; j < submesh.Tris.Length; j++)
                    {
                        // Example: with two sub-meshes of 4 and 3 vertices, the second's index 2
                        // becomes 6, since 4 vertices come before it.
                        itemList.Add(submesh.Tris[j] + verticesAdded);
                    }
                    verticesAdded = verticesAdded + submesh.Vertices.Length; //This increases y instance counter adding instance vertices to instance triangle values
                }
                _tris = itemList.ToArray();
            }
            return _tris;
        }
    }

    /// <summary>
    /// Holds one clipped instance. Vertices, UV and Colors are parallel arrays, and Tris index into
    /// this sub-mesh's own Vertices starting at 0.
    /// </summary>
    public struct SubMesh
    {
        public Point[] Vertices;
        public Point[] UV;
        public Color[] Colors;
        public int[] Tris;

        public SubMesh(Point[] vertices, Point[] uvs, Color[] colors, int[] tris)
        {
            Vertices = vertices;
            UV = uvs;
            Colors = colors;
            Tris = tris;
        }
    }
}
