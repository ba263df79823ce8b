using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    /// <summary>
    /// Makes engine game objects wrapped as GameObjectBase. A GUI-enabled object also gets the
    /// engine's OnGUI calls.
    /// </summary>
    public class UnityGameObjectFactory : IGameObjectFactory
    {
        private readonly UnityComponentProvider _unityComponentProvider;

        public UnityGameObjectFactory(UnityComponentProvider unityComponentProvider)
        {
            _unityComponentProvider = unityComponentProvider;
        }

        public GameObjectBase Create(bool guiEnabled = false)
        {
            return new UnityGameObject(new GameObject(), _unityComponentProvider, guiEnabled);
        }

        /// <summary>
        /// Wraps the object of that name in the scene, or a new object of that name when the scene
        /// has none, so that every caller asking for the same name shares one object.
        /// </summary>
        public GameObjectBase FindOrCreate(string gameObjectName, bool guiEnabled = false)
        {
            var gameObject = GameObject.Find(gameObjectName) ?? new GameObject(gameObjectName);
            return new UnityGameObject(gameObject, _unityComponentProvider, guiEnabled);
        }
    }
}
