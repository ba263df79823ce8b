/*
 * Lets a plain Action serve as a hook receiver, so a button's click can be handled without writing
 * a receiver class of its own. The action is fixed once by the constructor, and OnClick is the
 * only member with a body.
 */
using System;
using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// Hook receiver for a button: a click runs the given action. Every other message is ignored.
    /// </summary>
    public class EventButton : IMonoBehaviourHookReceiver
    {
        private readonly Action _onClick;

        public EventButton(Action onClick)
        {
            _onClick = onClick;
        }

        public void OnClick()
        {
            // A null action is allowed: the button then ignores clicks instead of throwing.
            if (_onClick != null)
            {
                _onClick();
            }
        }

        public void Update()
        {
        }

        public void OnPress()
        {
        }

        public void OnRelease()
        {
        }

        public void OnMouseDrag()
        {
        }

        public void OnTriggerEnter(Collider other)
        {
        }

        public void OnTriggerExit(Collider other)
        {
        }

        public void OnTriggerStay(Collider other)
        {
        }

        public void OnCollisionEnter(Collision collision)
        {
        }

        public void OnCollisionExit(Collision collision)
        {
        }

        public void OnCollisionStay(Collision collision)
        {
        }

        public void OnDrawGizmosSelected()
        {
        }

        /// <summary>
        /// Holds no resources, so there is nothing to release; the action stays referenced.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
