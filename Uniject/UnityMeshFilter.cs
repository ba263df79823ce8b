/*
 * Wraps a game object's MeshFilter and its mesh. The mesh wrapper is built on first read and kept.
 * Dispose destroys the filter component and disposes that wrapper.
 */
using UnityEngine;
using Imagine.Interface.Primitives;

namespace Uniject
{
    public class UnityMeshFilter : ComponentBase, IMeshFilter
    {
        private readonly MeshFilter _meshFilter;
        private IMesh _mesh;

        public UnityMeshFilter(GameObjectBase parent, GameObject gameObject)
            : base(parent)
        {
            _meshFilter = gameObject.GetComponent<MeshFilter>();
            if (_meshFilter == null)
            {
                _meshFilter = gameObject.AddComponent<MeshFilter>();
            }
        }

        public IMesh Mesh
        {
            get
            {
                if (_mesh == null)
                {
                    // Reading MeshFilter.mesh gives the filter its own mesh instance, and that
                    // instance is what gets wrapped.
                    _mesh = new Impl.UnityMesh(_meshFilter.mesh);
                }

                return _mesh;
            }
            set
            {
                _mesh = value;
                // value must not be null; the filter receives its Impl mesh.
                _meshFilter.mesh = value.Impl;
            }
        }

        public override void Dispose()
        {
            if (_meshFilter != null)
            {
                UnityEngine.Object.Destroy(_meshFilter);
            }

            if (_mesh != null)
            {
                _mesh.Dispose();
            }
            
            base.Dispose();
        }
    }
}
