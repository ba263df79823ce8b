/*
 * Succeeds while the animator's current state on layer 0 is one of the given state names that
 * contain a substring, ignoring case. The matching names are filtered once in the constructor, so
 * each Update only compares the current state against that shorter list.
 */
using Imagine.Interface.Framework;
using Imagine.Mercury.AI.BehaviorTree;
using UnityEngine;
using System.Collections.Generic;

namespace Imagine.Mercury
{
    public class AnimationNameContains : Behavior
    {
        private Animator _animator;    
        private string _substring;
        private string[] _statesToCheck;

        public AnimationNameContains(ILogger logger, string behaviorName, Animator animator, string substring, string[] animationStates) 
            : base(logger, behaviorName)
        {
            _animator = animator;
            _substring = substring.ToLower();
            var tempList = new List<string>();
            foreach (var state in animationStates)
            {
                // With substring "Run" and states Running, Idle and RunJump, the list keeps
                // Running and RunJump; if nothing matches, Update always returns Failure.
                if (state.ToLower().Contains(_substring))
                {
                    tempList.Add(state);
                }
            }
            _statesToCheck = tempList.ToArray();
        }

        protected override void OnInitialize()
        {}

        protected override Status Update()
        {
            var animationState = _animator.GetCurrentAnimatorStateInfo(0);

            foreach (var stateName in _statesToCheck)
            {
                if (animationState.IsName(stateName))
                    return Status.Success;
            }

            return Status.Failure;
        }

        protected override void OnTerminate()
        {
        }
    }
}
