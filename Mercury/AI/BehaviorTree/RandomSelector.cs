/*
 * Tries children in random order without repeats until one does not fail. Each initialization
 * copies the child array into an untried list. A failing child is removed and another is drawn, so
 * Failure comes only after every child has failed.
 */
using System.Collections.Generic;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;

namespace Imagine.Mercury.AI.BehaviorTree
{
    public class RandomSelector : Composite
    {
        private List<IBehavior> _untriedChildren;
        private IRandomFactory _randomFactory;

        public RandomSelector(ILogger logger, string behaviorName, IRandomFactory randomFactory, params IBehavior[] children)
            : base(logger, behaviorName, children)
        {
            _randomFactory = randomFactory;
        }

        protected override Status Update()
        {
            while (true)
            {
                if (_tickingFromChild)
                {
                    var childStatus = GetTickingChildStatus();

                    if (childStatus != Status.Failure)
                        return childStatus;

                    // A status arriving through TickFromChild came from the child at the stored
                    // index, so that child is dropped before the next draw.
                    _untriedChildren.RemoveAt(_currentChildIndex);
                }

                if (_untriedChildren.Count == 0)
                    return Status.Failure;

                // The drawn value indexes the list, so it must lie in 0..Count-1. It is kept so
                // the child can be removed if it fails.
                _currentChildIndex = _randomFactory.Next(0, _untriedChildren.Count);
                var result = _untriedChildren[_currentChildIndex].Tick(this);

                if (result != Status.Failure)
                    return result;

                _untriedChildren.RemoveAt(_currentChildIndex);
            }
        }

        protected override void OnInitialize()
        {
            _untriedChildren = new List<IBehavior>(_children);
        }

        protected override void OnTerminate()
        {
            //no-op
        }
    }

}
