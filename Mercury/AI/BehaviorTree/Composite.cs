/*
 * Base for nodes that hold an ordered child array and a current child index, which subclasses
 * advance as children finish.
 */
using Imagine.Interface.Framework;

namespace Imagine.Mercury.AI.BehaviorTree
{
    public abstract class Composite : BehaviorParent
    {
        protected int _currentChildIndex;
        protected IBehavior[] _children;
        protected Composite(ILogger logger, string behaviorName, params IBehavior[] children)
            : base(logger, behaviorName)
        {
            _children = children;
        }

        /// <summary>
        /// Children are reset only when this node has been initialized. If it never was, its
        /// children are left as they are.
        /// </summary>
        public override void Reset()
        {
            if (_initialized)
            {
                foreach (var behavior in _children)
                {
                    behavior.Reset();
                }

                _initialized = false;
            }
        }
    }

}
