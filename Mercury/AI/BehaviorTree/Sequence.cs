/*
 * Ticks children in order while each one succeeds. It returns the first status that is not
 * Success, and Success after the last child. _currentChildIndex persists across ticks, so a
 * Running child is ticked again next time instead of restarting the sequence. A status delivered
 * through TickFromChild is consumed in place of ticking that child.
 */
using Imagine.Interface.Framework;

namespace Imagine.Mercury.AI.BehaviorTree
{
    public class Sequence : Composite
    {
        public Sequence(ILogger logger, string behaviorName, params IBehavior[] children) 
            : base(logger, behaviorName, children)
        {
            
        }

        protected override Status Update()
        {
            while (true)
            {
                Status childStatus;

                if (_tickingFromChild)
                {
                    childStatus = GetTickingChildStatus();
                }
                else
                {
                    childStatus = _children[_currentChildIndex].Tick(this);
                }

                if (childStatus != Status.Success)
                    return childStatus;

                _currentChildIndex++;
                
                if (_currentChildIndex >= _children.Length)
                    return Status.Success;
            }
        }

        protected override void OnInitialize()
        {
            _currentChildIndex = 0;
        }

        protected override void OnTerminate()
        {
            //no-op
        }
    }

}
