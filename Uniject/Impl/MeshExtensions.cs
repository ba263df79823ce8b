using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    /// <summary>
    /// Builds the flat planes that sprites are drawn on. A plane starts at the sprite's origin
    /// (its top left corner) and runs right along x and down along -y, at z = 0. The texture's
    /// top row (v = 1) is at the top of the plane.
    /// </summary>
    public static class MeshExtensions
    {
        /// <summary>
        /// Columns and rows of quads in a complex plane; the page curl bends the plane along x,
        /// so it needs inner vertices to bend smoothly.
        /// </summary>
        public const int COMPLEX_MESH_SEGMENTS = 16;

        /// <summary>
        /// A single quad of width by height showing the whole texture. The vertices are the top
        /// left, bottom left, top right and bottom right corners, in that order; the flip in
        /// MeshFilterUtilities relies on this order.
        /// </summary>
        public static void InitializeMesh(this IMesh mesh, int width, int height)
        {
            InitializeQuad(mesh, width, height, 0f, 1f, 1f, 0f);
        }

        /// <summary>
        /// A single quad the size of clipRect, placed at the origin, showing only the part of an
        /// image of originalWidth by originalHeight that clipRect covers. clipRect is in image
        /// pixels from the top left; a negative width or height counts back from x or y.
        /// </summary>
        public static void InitializeClippedMesh(this IMesh mesh, int originalWidth, int originalHeight, Rect clipRect)
        {
            var left = Mathf.Min(clipRect.x, clipRect.x + clipRect.width);
            var right = Mathf.Max(clipRect.x, clipRect.x + clipRect.width);
            var top = Mathf.Min(clipRect.y, clipRect.y + clipRect.height);
            var bottom = Mathf.Max(clipRect.y, clipRect.y + clipRect.height);

            var uLeft = originalWidth != 0 ? left / originalWidth : 0f;
            var uRight = originalWidth != 0 ? right / originalWidth : 0f;
            var vTop = originalHeight != 0 ? 1f - top / originalHeight : 1f;
            var vBottom = originalHeight != 0 ? 1f - bottom / originalHeight : 1f;

            InitializeQuad(mesh, right - left, bottom - top, uLeft, vTop, uRight, vBottom);
        }

        /// <summary>
        /// A plane of width by height made of COMPLEX_MESH_SEGMENTS by COMPLEX_MESH_SEGMENTS
        /// quads showing the whole texture. Vertices go row by row from the top left.
        /// </summary>
        public static void InitializeComplexMesh(this IMesh mesh, int width, int height)
        {
            const int columns = COMPLEX_MESH_SEGMENTS;
            const int rows = COMPLEX_MESH_SEGMENTS;

            var vertices = new Vector3[(columns + 1) * (rows + 1)];
            var uv = new Vector2[vertices.Length];
            for (int row = 0; row <= rows; row++)
            {
                for (int column = 0; column <= columns; column++)
                {
                    var u = (float)column / columns;
                    var down = (float)row / rows;
                    var index = row * (columns + 1) + column;
                    vertices[index] = new Vector3(u * width, -down * height, 0f);
                    uv[index] = new Vector2(u, 1f - down);
                }
            }

            var triangles = new int[columns * rows * 6];
            var t = 0;
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    var topLeft = row * (columns + 1) + column;
                    var topRight = topLeft + 1;
                    var bottomLeft = topLeft + columns + 1;
                    var bottomRight = bottomLeft + 1;
                    // Same winding as the single quad.
                    triangles[t++] = topLeft;
                    triangles[t++] = bottomLeft;
                    triangles[t++] = topRight;
                    triangles[t++] = topRight;
                    triangles[t++] = bottomLeft;
                    triangles[t++] = bottomRight;
                }
            }

            mesh.Vertices = vertices;
            mesh.UV = uv;
            mesh.Triangles = triangles;
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
        }

        private static void InitializeQuad(IMesh mesh, float width, float height, float uLeft, float vTop, float uRight, float vBottom)
        {
            mesh.Vertices = new[]
            {
                new Vector3(0f, 0f, 0f),
                new Vector3(0f, -height, 0f),
                new Vector3(width, 0f, 0f),
                new Vector3(width, -height, 0f)
            };
            mesh.UV = new[]
            {
                new Vector2(uLeft, vTop),
                new Vector2(uLeft, vBottom),
                new Vector2(uRight, vTop),
                new Vector2(uRight, vBottom)
            };
            // The cross product of (pt1 - pt0) and (pt2 - pt0) points to +Z, as after a flip.
            mesh.Triangles = new[] { 0, 1, 2, 2, 1, 3 };
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
        }
    }
}
