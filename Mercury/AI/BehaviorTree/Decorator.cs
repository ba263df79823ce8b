/*
 * Base for nodes that wrap a single child. Reset reaches that child only when this node is
 * initialized, and then clears the flag.
 */
using Imagine.Interface.Framework;

namespace Imagine.Mercury.AI.BehaviorTree
{
    public abstract class Decorator : BehaviorParent
    {
        protected IBehavior _child;

        public Decorator(ILogger logger, string behaviorName, IBehavior child)
            : base(logger, behaviorName)
        {
            _child = child;
        }

        public override void Reset()
        {
            if (_initialized)
            {
                 _child.Reset();
                _initialized = false;
            }
        }
    }

}
