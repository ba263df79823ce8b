/*
 * Carries one collision's data as a value: the relative velocity, the other object's wrapped
 * transform and game object, and the contact points, all set once by the constructor.
 */
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    public struct UnityCollision
    {
        /// <summary>
        /// Chaining to this() clears every field first, which a struct constructor needs before it
        /// can assign auto-properties.
        /// </summary>
        public UnityCollision(Vector3 relativeVelocity, ITransform transform, GameObjectBase gameObjectBase, ContactPoint[] contacts) : this()
        {
            RelativeVelocity = relativeVelocity;
            Transform = transform;
            GameObjectBase = gameObjectBase;
            Contacts = contacts;
        }
        public Vector3 RelativeVelocity { get; private set; }
        public ITransform Transform { get; private set; }
        public GameObjectBase GameObjectBase { get; private set; }
        public ContactPoint[] Contacts { get; private set; }
    }
}
