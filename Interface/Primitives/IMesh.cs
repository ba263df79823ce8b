/*
 * Wraps a mesh: UVs, colors, vertices and triangles, bounds and normals recalculation, clearing,
 * disposal, and the underlying Mesh through Impl.
 */
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IMesh
    {
        Vector2[] UV { get; set; }
        void RecalculateBounds();
        void RecalculateNormals();
        void Clear();
        Mesh Impl { get; }
        Color32[] Colors32 { get; set; }
        Vector3[] Vertices { get; set; }
        int[] Triangles { get; set; }
        Bounds Bounds { get; }
        void Dispose();
    }
}
