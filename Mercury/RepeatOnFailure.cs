/*
 * Retries its child until it stops failing. A failure resets the child and reports Running, so the
 * next attempt happens on a later tick. Success and Running pass straight up.
 */
using Imagine.Interface.Framework;
using Imagine.Mercury.AI.BehaviorTree;

namespace Imagine.Mercury
{
    public class RepeatOnFailure : Decorator
    {
        public RepeatOnFailure(ILogger logger, string behaviorName, IBehavior child)
            : base(logger, behaviorName, child)
        {
            
        }

        protected override void OnInitialize()
        {
            //no-op
        }

        protected override Status Update()
        {
            Status childStatus;

            if (_tickingFromChild)
            {
                childStatus = GetTickingChildStatus();
            }
            else
            {
                childStatus = _child.Tick(this);
            }

            if (childStatus == Status.Failure)
            {
                // The child is reset before its next attempt, and Running keeps this node active
                // so that attempt can take place.
                _child.Reset();
                return Status.Running;
            }

            return childStatus;
        }

        protected override void OnTerminate()
        {
            //no-op
        }
    }

}
