/*
 * Wraps an engine Mesh behind the IMesh interface and passes every property and method straight to
 * it. Impl exposes the wrapped mesh so that callers, such as a mesh filter, can hand it back to
 * the engine. Dispose clears and then destroys that mesh.
 */
using System;
using UnityEngine;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public class UnityMesh : IDisposable, IMesh
    {
        private readonly Mesh _mesh;

        public UnityMesh(Mesh mesh)
        {
            _mesh = mesh;
        }

        /// <summary>
        /// The engine returns a copy of the array, so edits to it reach the mesh only when the
        /// array is assigned back.
        /// </summary>
        public Vector2[] UV { get { return _mesh.uv; } set { _mesh.uv = value; } }

        /// <summary>
        /// Call this after changing Vertices so that Bounds reflects the new positions.
        /// </summary>
        public void RecalculateBounds()
        {
            _mesh.RecalculateBounds();
        }

        public void RecalculateNormals()
        {
            _mesh.RecalculateNormals();
        }

        public void Clear()
        {
            _mesh.Clear();
        }

        public Mesh Impl { get { return _mesh; } }
        public Bounds Bounds { get { return _mesh.bounds; } }
        public Color[] Colors { get { return _mesh.colors; } set { _mesh.colors = value; } }
        public Color32[] Colors32 { get { return _mesh.colors32; } set { _mesh.colors32 = value; } }
        /// <summary>
        /// Only Vertices guards against a null mesh; the other accessors would throw.
        /// </summary>
        public Vector3[] Vertices { get { return _mesh != null ? _mesh.vertices : new Vector3[0]; } set { _mesh.vertices = value; } }
        public int[] Triangles { get { return _mesh.triangles; } set { _mesh.triangles = value; } }

        public void Dispose()
        {
            if (_mesh != null)
            {
                // Cleared before Destroy, which the engine defers to the end of the frame.
                _mesh.Clear();
                UnityEngine.Object.Destroy(_mesh);
            }
        }
    }
}
