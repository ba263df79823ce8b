/*
 * Adds frame time and succeeds once the total reaches _timeToWaitFor, which subclasses set. The
 * timer resets only on success, so a wait cut short keeps its elapsed time for the next run.
 */
using Imagine.Interface.Framework;
using UnityEngine;

namespace Imagine.Mercury.AI.BehaviorTree
{
    public abstract class WaitBehavior : Behavior
    {
        protected float _timeToWaitFor;

        private float _timer;

        protected WaitBehavior(ILogger logger, string behaviorName)
            : base(logger, behaviorName)
        {
            
        }

        protected override Status Update()
        {
            _timer += Time.deltaTime;
            if (_timer >= _timeToWaitFor)
            {
                _timer = 0f;
                return Status.Success;
            }

            return Status.Running;
        }
    }

}
