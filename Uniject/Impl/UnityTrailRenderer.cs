/*
 * Wraps the engine's TrailRenderer for the ITrailRenderer interface: the constructor reuses or
 * adds the component, and the members map straight onto its fields. Starting and stopping only
 * toggle whether the component is enabled.
 */
using UnityEngine;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    /// <summary>
    /// The trail behind a moving object: the engine's TrailRenderer on the object, drawn while
    /// trailing is on, in its material's colour.
    /// </summary>
    public class UnityTrailRenderer : ComponentBase, ITrailRenderer
    {
        private readonly TrailRenderer _trail;

        public UnityTrailRenderer(GameObjectBase parent, GameObject gameObject)
            : base(parent)
        {
            // The non-generic AddComponent returns a Component, hence the cast.
            _trail = gameObject.GetComponent<TrailRenderer>() ?? (TrailRenderer)gameObject.AddComponent(typeof(TrailRenderer));
        }

        public void StartTrailing()
        {
            _trail.enabled = true;
        }

        public void StopTrailing()
        {
            _trail.enabled = false;
        }

        public float StartWidth
        {
            get { return _trail.startWidth; }
            set { _trail.startWidth = value; }
        }

        public float EndWidth
        {
            get { return _trail.endWidth; }
            set { _trail.endWidth = value; }
        }

        public float SecondsBeforeTrailFadesOut
        {
            // TrailRenderer.time is the number of seconds each trail point lasts before it
            // disappears.
            get { return _trail.time; }
            set { _trail.time = value; }
        }

        public Color Color
        {
            // Reading Renderer.material gives this renderer its own material instance, so a colour
            // change does not affect other objects that shared the material.
            get { return _trail.material.color; }
            set { _trail.material.color = value; }
        }
    }
}
