/*
 * Base component for reward objects that move and rotate their transform over a set time.
 * StartMove and StartRotate record the current pose as the start and switch on a flag. Update then
 * advances each active tween every frame with sine easing until StopMove or StopRotate clears that
 * flag. Subclasses supply StartRewardAnimation.
 */
using UnityEngine;

namespace Imagine.Activities.ListeningWithAPurpose
{
    abstract class RewardBehavior : MonoBehaviour
    {
        private bool _moving;
        private bool _rotating;

        private Vector3 _moveTarget;
        private Vector3 _moveStart;
        private Vector3 _rotateTarget;
        private Vector3 _rotateStart;

        private float _moveTimeTotal;
        private float _moveTimeCurr;
        private float _rotateTimeTotal;
        private float _rotateTimeCurr;

        public abstract void StartRewardAnimation(float seconds);

        protected virtual void Update()
        {
            if(_moving)
                Move();
            if(_rotating)
                Rotate();
        }

        public void Resize(float factor)
        {
            // Scales relative to the current size, so two calls with 2 give four times the
            // original.
            transform.localScale *= factor;
        }

        public virtual void StartMove(float x, float y, float z, float seconds)
        {
            _moveTarget = new Vector3(x, y, z);
            _moveStart = transform.position;
            _moveTimeTotal = seconds;
            _moveTimeCurr = 0;
            _moving = true;
        }

        public virtual void StartMove(Vector3 pos, float seconds)
        {
            StartMove(pos.x, pos.y, pos.z, seconds);
        }

        public virtual void StopMove()
        {
            _moving = false;
        }

        private void Move()
        {
            // The elapsed time is not clamped and the move never turns itself off, so the easing
            // holds at the target until StopMove is called.
            _moveTimeCurr += Time.deltaTime;
            var lerp = Mathf.Clamp01(_moveTimeCurr / _moveTimeTotal);
            transform.position = Vector3.Lerp(_moveStart, _moveTarget, SineEaseInOut(lerp));
        }

        public virtual void StartRotate(Vector3 target, float seconds)
        {
            _rotateTarget = target;
            _rotateStart = transform.rotation.eulerAngles;
            _rotateTimeTotal = seconds;
            _rotateTimeCurr = 0;
            _rotating = true;
        }

        public virtual void StopRotate()
        {
            _rotating = false;
        }

        private void Rotate()
        {
            _rotateTimeCurr += Time.deltaTime;
            var lerp = Mathf.Clamp01(_rotateTimeCurr / _rotateTimeTotal);
            // Euler angles are interpolated per component, so a start of 350 and a target of 10
            // sweeps back through 180 instead of crossing 0.
            transform.rotation = Quaternion.Euler(Vector3.Lerp(_rotateStart, _rotateTarget, SineEaseInOut(lerp)));
        }
        
        public static float SineEaseInOut(float t)
        {
            // Maps 0 to 0, 0.5 to 0.5 and 1 to 1, with zero slope at both ends so motion starts
            // and stops gently.
            return 0.5f - Mathf.Cos(t * Mathf.PI)/2f;
        }
    }
}
