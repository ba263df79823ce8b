/*
 * Lets the player turn the monkey about the vertical axis by dragging the mouse. Once the event
 * bus reports that time has run out, drags are ignored for the rest of this object's life. Dispose
 * removes the bus subscription.
 */
using System;
using UnityEngine;

namespace Imagine.Mercury.JungleHabitat
{
    public class SpinMonkeyController : IDisposable, IMonoBehaviourHookReceiver
    {
        IEventBus _eventBus;
        Transform _monkeyTransform;
        /// <summary>
        /// Degrees of rotation per unit of horizontal mouse axis.
        /// </summary>
        float spinSpeed = 5f;
        bool _canSpin = true;

        public SpinMonkeyController(Transform monkeyTransform, IEventBus eventBus)
        {
            _monkeyTransform = monkeyTransform;

            _eventBus = eventBus;
            _eventBus.OnOutOfTime += OutOfTime;
        }

        #region Disposable

        public void Dispose()
        {
            _eventBus.OnOutOfTime -= OutOfTime;
        }
        #endregion //Disposable

        #region MonoBehaviour Functions

        public void OnMouseDrag()
        {
            if(_canSpin)
            {
                // Rotating about Vector3.down reverses the sense of a positive yaw. A Mouse X of 2
                // turns the monkey 10 degrees about the downward axis.
                _monkeyTransform.Rotate(Vector3.down * (Input.GetAxis("Mouse X") * spinSpeed));
            }
        }

        #endregion //MonoBehaviour Functions

        void OutOfTime(object sender, EventArgs e)
        {
            // No code path sets this back to true.
            _canSpin = false;
        }


        #region Unused MonoBehaviour Functions

        public void Update() { }
        public void OnClick() { }
        public void OnPress() { }
        public void OnRelease() { }
        public void OnTriggerEnter(Collider other) { }
        public void OnTriggerExit(Collider other) { }
        public void OnTriggerStay(Collider other) { }
        public void OnCollisionEnter(Collision collision) { }
        public void OnCollisionExit(Collision collision) { }
        public void OnCollisionStay(Collision collision) { }
        public void OnDrawGizmosSelected() { }

        #endregion //Unused MonoBehaviour Functions
    }
}
