/*
 * Turns the character toward the position stored in the context under the face key. OnInitialize
 * reads the target once and cross-fades to a left or right turn animation, chosen by angle. Update
 * turns the mover each tick and succeeds once the angle is under 10 degrees.
 */
using Imagine.Interface.Framework;
using Imagine.Mercury.AI.BehaviorTree;
using Imagine.Mercury.JungleHabitat;
using UnityEngine;

namespace Imagine.Mercury
{
    public class TurnToFace : BehaviorParent
    {
        private ICharacterMover _mover;
        private Animator _animator;
        private Vector3 _target;

        public TurnToFace(ILogger logger, string behaviorName, ICharacterMover mover, Animator animator)
            : base(logger, behaviorName)
        {
            _mover = mover;
            _animator = animator;
        }

        protected override void OnInitialize()
        {
            _target = (Vector3) Context[MonkeyContextKeys.PositionToFace_Vector3.ToString()];

            var angle = _mover.AngleBetween(_target);
            // Angles below 180 choose the left turn, and 180 or more the right. For example, 90
            // plays TurnLeft and 270 plays TurnRight.
            if (angle < 180f)
            {
                _animator.CrossFade(MonkeyAnimations.TurnLeft.ToString(), 0.1f);
            }
            else
            {
                _animator.CrossFade(MonkeyAnimations.TurnRight.ToString(), 0.1f);
            }
        }

        protected override Status Update()
        {
            _mover.TurnTowards(_target);

            var angle = _mover.AngleBetween(_target);
            if (angle < 10f)
                return Status.Success;

            return Status.Running;
        }

        protected override void OnTerminate()
        {
            //no-op
        }
    }

}
