using UnityEngine;

namespace Uniject.Impl
{
    /// <summary>
    /// Builds and changes the mesh of a mesh filter.
    /// </summary>
    public interface IMeshFilterUtilities
    {
        void CreateMesh(float width, float height);

        void CreateClippedMesh(float originalWidth, float originalHeight, Rect clipRect);

        void CreateComplexMesh(int width, int height);

        /// <summary>
        /// Mirrors the mesh left to right.
        /// </summary>
        void FlipMeshHorizontally();
    }
}
