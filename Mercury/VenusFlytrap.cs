/*
 * Plays a snap animation and sound when the monkey comes within 3 units of the flytrap. A timer
 * from the timer factory calls CheckDistance. Early calls only fetch the monkey transform from the
 * monkey factory until one is obtained. Later calls compare squared distance and start the
 * "Snapping" state unless it is already playing. Dispose releases the timer, and
 * OnDrawGizmosSelected shows the trigger radius in the editor.
 */
using System;
using Imagine.Mercury.JungleHabitat;
using UnityEngine;

namespace Imagine.Mercury
{
    public class VenusFlytrap : System.IDisposable, IMonoBehaviourHookReceiver
    {
        ITimerFactory _timerFactory;
        ITimer _distanceCheckThrottleTimer;
        IMonkeyFactory _monkeyFactory;
        Transform _monkeyTransform;
        Transform _flytrapTransform;
        Animator _animator;
        AudioSource _audioSource;
        AudioClip _audioClip;
        bool _paused;
        /// <summary>
        /// Trigger radius, used both by the distance test and by the editor gizmo.
        /// </summary>
        float _activateDistance = 3f;

        public  VenusFlytrap(ITimerFactory timerFactory, IMonkeyFactory monkeyFactory, Transform transform, Animator animator, AudioSource audioSource, AudioClip audioClip)
        {
            _timerFactory = timerFactory;
            _monkeyFactory = monkeyFactory;
            _flytrapTransform = transform;
            _animator = animator;
            _animator.StopPlayback();
            _audioSource = audioSource;
            _audioSource.rolloffMode = AudioRolloffMode.Linear;
            _audioClip = audioClip;

            // The timer is kept so Dispose can release it; it is the only thing that calls
            // CheckDistance.
            _distanceCheckThrottleTimer = _timerFactory.Create(CheckDistance, 0.25f, true, false);
        }

        void CheckDistance()
        {
            if(_monkeyTransform == null)
            {
                // A call that fetches the transform does no distance test. If the factory returns
                // null, the lookup is tried again on the next call.
                _monkeyTransform = _monkeyFactory.GetMonkeyTransform();
            }
            else
            {
                // Skips while animator layer 0 is in Snapping, so a monkey that stays close does
                // not restart the animation and sound on every call.
                if(_animator.GetCurrentAnimatorStateInfo(0).IsName("Snapping"))
                {
                    return;
                }

                // Squared lengths avoid a square root. A monkey 2 units away gives 4 < 9 and
                // snaps, while one exactly 3 units away gives 9 and does not.
                if((_monkeyTransform.position - _flytrapTransform.position).sqrMagnitude < _activateDistance * _activateDistance)
                {
                    _audioSource.PlayOneShot(_audioClip);
                    _animator.Play("Snapping");
                }
            }
        }


        #region Disposable

        public void Dispose()
        {
            _distanceCheckThrottleTimer.Dispose();
        }
        #endregion //Disposable


        #region MonoBehaviour Functions

        public void OnDrawGizmosSelected()
        {
            Gizmos.color = new Color(0,1,0,0.3f);
            // Draws a translucent green sphere of the trigger radius around the flytrap when it is
            // selected in the editor.
            Gizmos.DrawSphere(_flytrapTransform.position, _activateDistance);
        }
        #endregion //MonoBehaviour Functions
        #region Unused MonoBehaviour Functions

        public void Update() { }
        public void OnClick() { }
        public void OnPress() { }
        public void OnRelease() { }
        public void OnMouseDrag() { }
        public void OnTriggerEnter(Collider other) { }
        public void OnTriggerExit(Collider other) { }
        public void OnTriggerStay(Collider other) { }
        public void OnCollisionEnter(Collision collision) { }
        public void OnCollisionExit(Collision collision) { }
        public void OnCollisionStay(Collision collision) { }
        #endregion //Unused MonoBehaviour Functions

    }
}
