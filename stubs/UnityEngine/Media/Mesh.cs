// Stand-in for the game engine's Mesh and MeshFilter: headless, written from the callers.
// The geometry is kept in memory; bounds and normals are worked out from it. Nothing is drawn.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the mesh arrays as private copies and hands out a fresh copy on every read, as the
    /// engine does; MeshFilter either lends one shared mesh out or gives each filter its own
    /// instance.
    /// </summary>
    public sealed class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private Vector3[] _normals = new Vector3[0];
        private Vector2[] _uv = new Vector2[0];
        private Color[] _colors = new Color[0];
        private int[] _triangles = new int[0];

        public Mesh()
        {
            name = string.Empty;
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set
            {
                // The engine reports an error when the new vertex array is too short for the
                // triangle indices already set, but any length is taken here, so earlier triangles
                // can be left pointing past the end.
                _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                // The engine works out the bounds again whenever the vertices are set.
                RecalculateBounds();
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])_normals.Clone(); }
            set { _normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])_uv.Clone(); }
            set { _uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public Color[] colors
        {
            get { return (Color[])_colors.Clone(); }
            set { _colors = value == null ? new Color[0] : (Color[])value.Clone(); }
        }

        public Color32[] colors32
        {
            get
            {
                var result = new Color32[_colors.Length];
                for (int i = 0; i < _colors.Length; i++)
                {
                    result[i] = _colors[i];
                }
                return result;
            }
            set
            {
                Color32[] source = value ?? new Color32[0];
                var result = new Color[source.Length];
                for (int i = 0; i < source.Length; i++)
                {
                    result[i] = source[i];
                }
                _colors = result;
            }
        }

        public int[] triangles
        {
            get { return (int[])_triangles.Clone(); }
            set
            {
                int[] t = value == null ? new int[0] : (int[])value.Clone();
                foreach (int i in t)
                {
                    if (i < 0 || i >= _vertices.Length)
                    {
                        Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                        return;
                    }
                }
                _triangles = t;
            }
        }

        /// <summary>
        /// Only the mesh sets its bounds in this stub, while the engine also lets callers assign
        /// Mesh.bounds.
        /// </summary>
        public Bounds bounds { get; private set; }

        public void Clear()
        {
            _vertices = new Vector3[0];
            _normals = new Vector3[0];
            _uv = new Vector2[0];
            _colors = new Color[0];
            _triangles = new int[0];
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = _vertices[0], max = _vertices[0];
            foreach (Vector3 v in _vertices)
            {
                min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        /// <summary>Each vertex normal is the normalised sum of the face normals of its triangles.</summary>
        public void RecalculateNormals()
        {
            var sums = new Vector3[_vertices.Length];
            for (int t = 0; t + 2 < _triangles.Length; t += 3)
            {
                int a = _triangles[t], b = _triangles[t + 1], c = _triangles[t + 2];
                Vector3 face = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
                sums[a] += face;
                sums[b] += face;
                sums[c] += face;
            }
            for (int i = 0; i < sums.Length; i++)
            {
                sums[i] = sums[i].normalized;
            }
            _normals = sums;
        }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh _mesh;

        /// <summary>
        /// This is internal here, while the engine makes MeshFilter.sharedMesh public.
        /// </summary>
        internal Mesh sharedMesh { get; set; }

        /// <summary>The first read gives this filter its own copy of the shared mesh.</summary>
        public Mesh mesh
        {
            get
            {
                if (_mesh == null)
                {
                    _mesh = sharedMesh == null ? new Mesh() : Instantiate(sharedMesh);
                    sharedMesh = _mesh;
                }
                return _mesh;
            }
            set
            {
                _mesh = value;
                sharedMesh = value;
            }
        }
    }
}
