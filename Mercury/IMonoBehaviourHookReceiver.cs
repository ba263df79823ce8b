/*
 * Mirrors Unity MonoBehaviour message names as plain interface methods, so a class that is not a
 * MonoBehaviour can receive them through a hook. It is IDisposable, so the owner of a receiver can
 * release it when finished.
 */
using System;
using UnityEngine;

namespace Imagine.Mercury
{
    public interface IMonoBehaviourHookReceiver : IDisposable
    {
        void Update();
        void OnClick();
        void OnPress();
        void OnRelease();

        void OnMouseDrag();
        /// <summary>
        /// Trigger callbacks receive the other Collider, while collision callbacks receive a Unity
        /// Collision that also carries contact data.
        /// </summary>
        void OnTriggerEnter(Collider other);
        void OnTriggerExit(Collider other);
        void OnTriggerStay(Collider other);
        void OnCollisionEnter(Collision collision);
        void OnCollisionExit(Collision collision);
        void OnCollisionStay(Collision collision);
        void OnDrawGizmosSelected();
    }
}
