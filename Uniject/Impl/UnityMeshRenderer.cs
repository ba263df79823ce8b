/*
 * Makes sure the game object has a MeshRenderer, adding one only when none is attached; everything
 * else comes from UnityRenderer.
 */
using UnityEngine;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public class UnityMeshRenderer : UnityRenderer, IRenderer, IMeshRenderer
    {
        public UnityMeshRenderer(GameObjectBase parent, GameObject gameObject)
            : base(parent, gameObject)
        {
            var meshRenderer = gameObject.GetComponent<MeshRenderer>();
            if (meshRenderer == null)
            {
                gameObject.AddComponent<MeshRenderer>();
            }
        }
    }
}
