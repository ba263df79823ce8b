/*
 * Wraps a game object's LineRenderer, reusing an attached one or adding one, and forwards line
 * settings to it.
 */
using UnityEngine;
using Imagine.Interface.Primitives;

namespace Uniject
{
    public class UnityLineRenderer : Impl.UnityRenderer, IRenderer, ILineRenderer
    {
        private readonly LineRenderer _lineRenderer;

        public UnityLineRenderer(GameObjectBase parent, GameObject gameObject) : base(parent, gameObject)
        {
            // Get the line renderer component for this gameobject
            _lineRenderer = gameObject.GetComponent<LineRenderer>();
            if (_lineRenderer == null)
            {
                _lineRenderer = gameObject.AddComponent<LineRenderer>();
            }
        }

        public bool UseWorldSpace
        {
            get
            {
                return _lineRenderer.useWorldSpace;
            }
            set
            {
                // True places points in world coordinates; false places them relative to the
                // object's transform.
                _lineRenderer.useWorldSpace = value;
            }
        }

        public void SetColors(Color start, Color end)
        {
            _lineRenderer.SetColors(start, end);
        }

        public void SetPosition(int index, Vector3 position)
        {
            // index must be below the count last passed to SetVertexCount.
            _lineRenderer.SetPosition(index, position);
        }

        public void SetVertexCount(int count)
        {
            // Sets how many points the line has; call this before SetPosition.
            _lineRenderer.SetVertexCount(count);
        }

        public void SetWidth(float start, float end)
        {
            _lineRenderer.SetWidth(start, end);
        }
    }
}
