/*
 * Drives a Unity mesh from precomputed animation frame data. UpdateMesh writes a frame's vertices,
 * UVs, triangles and colours and remembers that frame; the scale and flip members later rebuild
 * only that remembered frame's vertices. Scales multiply each vertex's x and y during conversion
 * to Unity vectors. Dispose releases both the mesh and the frame data.
 */
using System;
using SilenusMesh;
using UnityEngine;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{

    public class AnimationMesh : IDisposable
    {
        private readonly IMesh _mesh;
        private readonly AnimationMeshData _animationMeshData;
        private double _horizontalScale;
        private double _verticalScale;
        /// <summary>
        /// -1 means nothing has been rendered yet, so scale and flip changes do nothing until
        /// UpdateMesh succeeds once.
        /// </summary>
        private int _lastFrameRendered;
        private bool _isFlippedHorizontally;

        public AnimationMesh(GameObjectBase gameObject, SilenusAnimationInfo info)
        {
            // The game object must already carry a mesh filter; its mesh is the one this class
            // rewrites and later disposes.
            var meshFilter = gameObject.Component<IMeshFilter>();
            _mesh = meshFilter.Mesh;
            _horizontalScale = 1.0f;
            _verticalScale = 1.0f;
            _animationMeshData = new AnimationMeshData(info);
            _lastFrameRendered = -1;
        }

        public double HorizontalScale
        {
            get { return _horizontalScale; }
            set
            {
                _horizontalScale = value; UpdateVertices();
            }
        }

        public double VerticalScale
        {
            get { return _verticalScale; }
            set
            {
                _verticalScale = value;
                UpdateVertices();
            }
        }

        /// <summary>
        /// Flip this mesh on vertical axis! (Not horizontal)
        /// </summary>
        public void FlipHorizontally()
        {
            // A toggle: two calls restore the original orientation.
            _isFlippedHorizontally = !_isFlippedHorizontally;
            UpdateVertices();
            _mesh.RecalculateNormals();
        }

        /// <summary>
        /// Sets both axes before a single rebuild, instead of the two rebuilds the properties would
        /// cause.
        /// </summary>
        public void SetScale(double scale)
        {
            _horizontalScale = scale;
            _verticalScale = scale;
            UpdateVertices();
        }

        private void UpdateVertices()
        {
            if (_lastFrameRendered > -1 && _lastFrameRendered < _animationMeshData.Frames.Count)
            {
                _mesh.Vertices = GetVertices(_lastFrameRendered);
                _mesh.RecalculateBounds();
            }
        }

        private Vector3[] GetVertices(int frameNumber)
        {
            // Example: frame point (10, 5) with horizontal scale 2 and vertical scale 0.5 becomes
            // (20, 2.5, 0).
            Vector3[] vertices = ImagineToUnityConverter.PointToUnityVector3(_animationMeshData.Frames[frameNumber].GetVertices(_isFlippedHorizontally), _horizontalScale, _verticalScale);
            return vertices;
        }

        /// <summary>
        /// Generate and update the mesh
        /// </summary>
        /// <param name="frameNumber"></param>
        /// <returns></returns>
		public int UpdateMesh(int frameNumber)
        {
            // An out-of-range frame leaves the mesh untouched and returns the last rendered frame,
            // or -1 if none.
            if (frameNumber > -1 && frameNumber < _animationMeshData.Frames.Count)
            {
                ManuallyUpdateMesh(GetVertices(frameNumber),
                  ImagineToUnityConverter.PointToUnityVector2(_animationMeshData.Frames[frameNumber].GetUV()),
                  _animationMeshData.Frames[frameNumber].GetTris(),
                  ImagineToUnityConverter.ColorsToUnityColor32s(_animationMeshData.Frames[frameNumber].GetColors()));

                _lastFrameRendered = frameNumber;
            }
            return _lastFrameRendered;
        }

        public void ManuallyUpdateMesh(Vector3[] vertices, Vector2[] uv, int[] tris, Color32[] colors)
        {
            if (_mesh != null && vertices != null)
            {
                if (tris != null)
                {
                    // Clearing first lets the vertex count change without old triangles indexing
                    // past the new vertices; without new triangles, the vertices are replaced in
                    // place and should keep the old count.
                    _mesh.Clear();
                }
                _mesh.Vertices = vertices;

                if (uv != null)
                {
                    _mesh.UV = uv;
                }
                if (tris != null)
                {
                    _mesh.Triangles = tris;
                }
                if (colors != null)
                {
                    _mesh.Colors32 = colors;
                }
            }

        }

        public void Dispose()
        {
            if (_mesh != null)
            {
                _mesh.Dispose();
            }
            if (_animationMeshData != null)
            {
                _animationMeshData.Dispose();
            }
        }
    }
}
