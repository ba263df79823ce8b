/*
 * Exposes the Renderer component of a Unity game object through IRenderer, looking the component
 * up on every access. Enabled tolerates a missing game object; the other members need one that has
 * a Renderer. The material wrapper is cached and disposed with this object.
 */
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    public class UnityRenderer : ComponentBase, IRenderer
    {
        private readonly GameObject _gameObject;
        private IMaterial _material;

        public UnityRenderer(GameObjectBase parent, GameObject gameObject) : base(parent)
        {
            _gameObject = gameObject;
        }

        public bool Enabled
        {
            get { return _gameObject != null && _gameObject.GetComponent<Renderer>().enabled; }
            set
            {
                if (_gameObject != null)
                {                    
                    _gameObject.GetComponent<Renderer>().enabled = value;
                }
            }
        }

        public Bounds Bounds
        {
            get
            {
                return _gameObject.GetComponent<Renderer>().bounds;
            }
            set { }
        }

        public IMaterial Material
        {
            get
            {
                if (_material == null)
                {
                    // Reading Renderer.material gives this renderer its own material instance,
                    // which is wrapped once and reused.
                    _material = new UnityMaterial(_gameObject.GetComponent<Renderer>().material);
                }
                return _material;
            }
            set
            {
                _material = value;
                // The value must be a UnityMaterial; any other IMaterial makes the cast throw
                // InvalidCastException.
                _gameObject.GetComponent<Renderer>().material = ((UnityMaterial)value).InternalUnityObject;
            }
        }

        public bool IsInitialized
        {
            get { return _gameObject.GetComponent<Renderer>() != null; }
        }

        public bool CastShadows
        {
            get { return _gameObject.GetComponent<Renderer>().castShadows; }
            set { _gameObject.GetComponent<Renderer>().castShadows = value; }
        }

        public bool ReceiveShadows
        {
            get { return _gameObject.GetComponent<Renderer>().receiveShadows; }
            set { _gameObject.GetComponent<Renderer>().receiveShadows = value; }
        }

        public override void Dispose()
        {
            // Only the cached wrapper is disposed; none exists if Material was never read or set.
            if (_material != null)
            {
                _material.Dispose();
            }
            base.Dispose();
        }
    }
}
