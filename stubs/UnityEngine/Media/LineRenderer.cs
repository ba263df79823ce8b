// Stand-in for the game engine's LineRenderer: headless, written from the callers.
// Nothing is drawn; the points, widths and colours are kept, and the bounds cover the points.
using System;

namespace UnityEngine
{
    public sealed class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];
        private float _startWidth = 1f;
        private float _endWidth = 1f;
        private Color _startColor = new Color(1f, 1f, 1f, 1f);
        private Color _endColor = new Color(1f, 1f, 1f, 1f);

        public bool useWorldSpace { get; set; } = true;

        public void SetVertexCount(int count)
        {
            Array.Resize(ref _positions, Math.Max(0, count));
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= _positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            _positions[index] = position;
        }

        public void SetWidth(float start, float end)
        {
            _startWidth = start;
            _endWidth = end;
        }

        public void SetColors(Color start, Color end)
        {
            _startColor = start;
            _endColor = end;
        }

        internal override bool LocalBoundsInWorldSpace
        {
            get { return useWorldSpace && _positions.Length > 0; }
        }

        /// <summary>
        /// The bounds cover the points only; Unity's also grow by the line width.
        /// </summary>
        internal override Bounds LocalBounds
        {
            get
            {
                if (_positions.Length == 0)
                {
                    return base.LocalBounds;
                }
                var b = new Bounds(_positions[0], Vector3.zero);
                foreach (Vector3 p in _positions)
                {
                    b.Encapsulate(p);
                }
                return b;
            }
        }
    }
}
