/*
 * Builds or changes the Mesh held by one IMeshFilter. The plain and clipped create methods dispose
 * any existing mesh and assign a new one from GetNewMesh. CreateComplexMesh instead clears and
 * reuses an existing mesh. FlipMeshHorizontally mirrors the vertex X positions in place and resets
 * the triangle list.
 */
using UnityEngine;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public class MeshFilterUtilities : IMeshFilterUtilities
    {
        private readonly IMeshFilter _meshFilter;

        public MeshFilterUtilities(IMeshFilter meshFilter)
        {
            _meshFilter = meshFilter;
        }

        public void CreateMesh(float width, float height)
        {
            if (_meshFilter == null)
                return;
            if (_meshFilter.Mesh != null)
                _meshFilter.Mesh.Dispose();

            var mesh = GetNewMesh();
            // Width and height are truncated to int, so 10.9 becomes 10.
            mesh.InitializeMesh((int)width, (int)height);
            _meshFilter.Mesh = mesh;
        }

        public void CreateClippedMesh(float originalWidth, float originalHeight, Rect clipRect)
        {
            if (_meshFilter == null)
                return;
            if (_meshFilter.Mesh != null)
                _meshFilter.Mesh.Dispose();

            var mesh = GetNewMesh();
            mesh.InitializeClippedMesh((int)originalWidth, (int)originalHeight, clipRect);
            _meshFilter.Mesh = mesh;
        }

        public void CreateComplexMesh(int width, int height)
        {
            IMesh mesh;
            // Reuses the current mesh after Clear instead of disposing it, so other references to
            // that mesh stay pointed at the rebuilt one.
            if (_meshFilter.Mesh != null)
            {
                mesh = _meshFilter.Mesh;
                mesh.Clear();
            }
            else
            {
                mesh = GetNewMesh();
            }

            mesh.InitializeComplexMesh(width, height);
            _meshFilter.Mesh = mesh;
        }

        public void FlipMeshHorizontally()
        {
            if (_meshFilter == null)
                return;
            if (_meshFilter.Mesh == null)
                return;

            // Mirrors each X across the width of the mesh bounds: with width 64, x 10 becomes 54.
            var width = _meshFilter.Mesh.Bounds.size.x;
            var vertices = new Vector3[_meshFilter.Mesh.Vertices.Length];
            for (int i = 0; i < _meshFilter.Mesh.Vertices.Length; ++i)
            {
                vertices[i] = new Vector3(width - _meshFilter.Mesh.Vertices[i].x, _meshFilter.Mesh.Vertices[i].y, _meshFilter.Mesh.Vertices[i].z);
            }
            _meshFilter.Mesh.Vertices = vertices;

            //Fix triangles after applying new vertices. The winding depends on whether a 4 vertex mesh has its third vertex at the origin.
            int[] triangles;
            // The triangle list is replaced by one of two fixed six-index lists. The choice
            // depends on whether a 4-vertex mesh has its third vertex at the origin; the vertex
            // count is not otherwise checked.
            if (vertices.Length == 4 && vertices[2] == new Vector3(0, 0, 0))
            {
                //make the normals face forward: make the cross product of pt1-pt0 and pt2-pt0 pointing to +Z
                triangles = new[] { 0, 2, 1, 2, 3, 1 };
            }
            else
            {
                triangles = new[] { 1, 3, 0, 3, 2, 0 };
            }

            _meshFilter.Mesh.Triangles = triangles;
            // Bounds and normals are recalculated only after both vertices and triangles are set,
            // since both feed them.
            _meshFilter.Mesh.RecalculateBounds();
            _meshFilter.Mesh.RecalculateNormals();
        }

        /// <summary>
        /// Overriding this changes the mesh type produced by every path that creates a new mesh.
        /// </summary>
        protected virtual IMesh GetNewMesh()
        {
            return new UnityMesh(new Mesh());
        }
    }

}
