// Stand-in for the game engine's Renderer: headless, written from the callers.
// Nothing is drawn; materials are kept, and bounds come from the object's mesh (or a point) in world space.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the renderer's material list and swaps an entry for its own named copy the first time
    /// it is read through material or materials. World bounds come from pushing the eight corners
    /// of the local box through the transform; that box comes from a mesh filter, a text mesh, a
    /// skinned mesh or a sprite.
    /// </summary>
    public class Renderer : Component
    {
        private Material[] _sharedMaterials = new Material[0];
        private bool[] _instanced = new bool[0];

        public bool enabled { get; set; } = true;

        public bool castShadows { get; set; } = true;

        public bool receiveShadows { get; set; } = true;

        public Material sharedMaterial
        {
            get { return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null; }
            set
            {
                if (_sharedMaterials.Length == 0)
                {
                    sharedMaterials = new[] { value };
                }
                else
                {
                    _sharedMaterials[0] = value;
                    _instanced[0] = false;
                }
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_sharedMaterials.Clone(); }
            set
            {
                _sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
                _instanced = new bool[_sharedMaterials.Length];
            }
        }

        /// <summary>The first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (_sharedMaterials.Length == 0 || _sharedMaterials[0] == null)
                {
                    // A renderer with no material gets a default one, as the engine's do.
                    sharedMaterial = new Material(Shader.Find("Diffuse"));
                }
                Instance(0);
                return _sharedMaterials[0];
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < _sharedMaterials.Length; i++)
                {
                    Instance(i);
                }
                return (Material[])_sharedMaterials.Clone();
            }
            set { sharedMaterials = value; }
        }

        private void Instance(int i)
        {
            if (!_instanced[i] && _sharedMaterials[i] != null)
            {
                var copy = new Material(_sharedMaterials[i]);
                copy.name = _sharedMaterials[i].name + " (Instance)";
                _sharedMaterials[i] = copy;
                _instanced[i] = true;
            }
        }

        /// <summary>Local-space bounds of what is drawn; no mesh means a point at the origin.</summary>
        internal virtual Bounds LocalBounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter != null && filter.sharedMesh != null)
                {
                    return filter.sharedMesh.bounds;
                }
                TextMesh textMesh = GetComponent<TextMesh>();
                if (textMesh != null)
                {
                    return textMesh.LocalBounds;
                }
                return new Bounds(Vector3.zero, Vector3.zero);
            }
        }

        /// <summary>True when LocalBounds are already in world space.</summary>
        internal virtual bool LocalBoundsInWorldSpace
        {
            get { return false; }
        }

        /// <summary>World-space box round the local bounds.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds;
                Transform t = transform;
                if (t == null || LocalBoundsInWorldSpace)
                {
                    return local;
                }
                Vector3 min = local.min, max = local.max;
                var result = new Bounds(t.TransformPoint(min), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
                    result.Encapsulate(t.TransformPoint(corner));
                }
                return result;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        private float[] _blendShapeWeights = new float[0];

        /// <summary>
        /// This is internal in this stub, while the engine's SkinnedMeshRenderer.sharedMesh is
        /// public.
        /// </summary>
        internal Mesh sharedMesh { get; set; }

        internal override Bounds LocalBounds
        {
            get { return sharedMesh != null ? sharedMesh.bounds : base.LocalBounds; }
        }

        public void SetBlendShapeWeight(int index, float value)
        {
            if (index >= _blendShapeWeights.Length)
            {
                Array.Resize(ref _blendShapeWeights, index + 1);
            }
            _blendShapeWeights[index] = value;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        internal override Bounds LocalBounds
        {
            get { return sprite != null ? sprite.bounds : base.LocalBounds; }
        }
    }
}
