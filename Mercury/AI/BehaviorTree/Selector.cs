/*
 * Ticks children in order and returns the first status that is not Failure. It returns Failure
 * only after the last child fails. The index persists across ticks, so a Running child is ticked
 * again rather than starting over from the first child. A status delivered through TickFromChild
 * is handled as if that child had just been ticked.
 */
using Imagine.Interface.Framework;

namespace Imagine.Mercury.AI.BehaviorTree
{
    public class Selector : Composite
    {
        public Selector(ILogger logger, string behaviorName, params IBehavior[] children) 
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

                if (childStatus != Status.Failure)
                    return childStatus;

                _currentChildIndex++;
                
                if (_currentChildIndex >= _children.Length)
                    return Status.Failure;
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
