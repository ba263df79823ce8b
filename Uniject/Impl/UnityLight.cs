/*
 * Wraps a game object's Light component, reusing one already attached or adding one, and forwards
 * type, intensity and culling mask to it.
 */
using UnityEngine;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public class UnityLight : ComponentBase, ILight
    {
        private readonly Light _light;

        public UnityLight(GameObjectBase parent, GameObject gameObject)
            : base(parent)
        {

            // Reusing an existing Light keeps the object from ending up with two.
            _light = gameObject.GetComponent<Light>();

            // Light component doesn't exist yet. Create a new one.
            if (_light == null)
            {
                _light = (Light)gameObject.AddComponent(typeof(Light));
            }
        }

        public LightType Type
        {
            get
            {
                return _light.type;
            }
            set
            {
                _light.type = value;
            }
        }

        public float Intensity
        {
            get
            {
                return _light.intensity;
            }
            set
            {
                _light.intensity = value;
            }
        }

        /// <summary>
        /// A bit mask over layers: bit n set means layer n is lit.
        /// </summary>
        public int CullingMask
        {
            get
            {
                return _light.cullingMask;
            }
            set
            {
                _light.cullingMask = value;
            }
        }
    }
}
