/*
 * Swaps Success and Failure from its single child and passes any other status, such as Running,
 * through unchanged.
 */
using Imagine.Interface.Framework;
using Imagine.Mercury.AI.BehaviorTree;

namespace Imagine.Mercury
{
    public class Inverter : Decorator
    {
        public Inverter(ILogger logger, string behaviorName, IBehavior child)
            : base(logger, behaviorName, child)
        {
            
        }

        protected override void OnInitialize()
        {
            //no-op
        }

        protected override Status Update()
        {
            // Every Update ticks the child directly, and no status delivered through TickFromChild
            // is read.
            var result = _child.Tick(this);
            if (result == Status.Failure)
                return Status.Success;

            if (result == Status.Success)
                return Status.Failure;

            return result;
        }

        protected override void OnTerminate()
        {
            //no-op
        }
    }

}
