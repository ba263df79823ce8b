/*
 * Runs the character straight toward the location stored in the context, with an optional
 * stand-off offset. OnInitialize loads the target and starts the running animation unless the
 * character is already there. Update moves only once the animator is in the running state. On
 * arrival it resets the offset to zero and succeeds. A zero target is treated as unset and makes
 * Update fail.
 */
using Imagine.Interface.Framework;
using Imagine.Mercury.JungleHabitat;
using UnityEngine;

namespace Imagine.Mercury.AI.BehaviorTree
{
    public class RunStraightToLocation : Behavior
    {
        protected Animator _animator;
        protected ICharacterMover _mover;
        private bool _triggerSet;
        protected Vector3 _runToLocation;
        protected float _runToOffset;
        
        public RunStraightToLocation(ILogger logger, string behaviorName, Animator animator, ICharacterMover mover)
            : base(logger, behaviorName)
        {
            _animator = animator;
            _mover = mover;
        }

        protected override void OnInitialize()
        {
            _runToLocation = Vector3.zero;

            // The direct cast expects the key to hold a Vector3, such as the one written by
            // SetRunToLocation or PickRandomLocation.
            _runToLocation = (Vector3)Context[MonkeyContextKeys.RunToLocation_Vector3.ToString()];

            // The offset is optional, and a missing offset means stopping exactly on the point.
            if (Context.ContainsKey(MonkeyContextKeys.RunToOffset_Float.ToString()))
            {
                _runToOffset = (float) Context[MonkeyContextKeys.RunToOffset_Float.ToString()];
            }
            else
            {
                _runToOffset = 0f;
            }
            
            if (_runToLocation == Vector3.zero)
            {
                Debug.LogError("Initializing Behavior RunStraightToLocation, but no destination was set in the Context.");
                return;
            }

            // Already within tolerance, no cross-fade starts, and Update succeeds on its first
            // call.
            if (!_mover.AtIgnoreY(_runToLocation, _runToOffset))
                _animator.CrossFade(MonkeyAnimations.Running.ToString(), 0.1f, 0, 0f);
        }

        protected override Status Update()
        {
            if (_runToLocation == Vector3.zero)
                return Status.Failure;

            if (_mover.AtIgnoreY(_runToLocation, _runToOffset))
            {
                // Reset so that a later run whose context has no fresh offset does not reuse this
                // stand-off.
                Context[MonkeyContextKeys.RunToOffset_Float.ToString()] = 0f; //reset
                return Status.Success;
            }
               

            var currentState = _animator.GetCurrentAnimatorStateInfo(0);
            // Movement starts only once the animator is actually in the running state.
            if (!currentState.IsName(MonkeyAnimations.Running.ToString()))
            {
                return Status.Running;
            }

            _mover.MoveTowards(_runToLocation);
            return Status.Running;
        }

        protected override void OnTerminate()
        {
            // Clearing the target makes an Update that runs without a new OnInitialize fail
            // instead of reusing the old point.
            _runToLocation = Vector3.zero;
        }
    }

}
