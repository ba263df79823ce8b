/*
 * A parent behavior that keeps ticking the DoTireSwing node it was given until that node reports
 * TireSwingFinished. From then on it returns Failure without ticking the child again.
 */
using Imagine.Mercury.AI.BehaviorTree;
using Imagine.Interface.Framework;

namespace Imagine.Mercury
{
    /// <summary>
    /// Keep swinging until it is supposed to stop, then stop.
    /// </summary>
    public class FinishSwinging : BehaviorParent
    {
        private DoTireSwing _tireSwingBehavior;

        public FinishSwinging(ILogger logger, string behaviorName, DoTireSwing tireSwingBehavior)
            : base(logger, behaviorName)
        {
            _tireSwingBehavior = tireSwingBehavior;
        }

        protected override void OnInitialize()
        {
        }

        protected override Status Update()
        {
            // The check runs before the child is ticked, so finishing stops all further ticks of
            // the child.
            if (_tireSwingBehavior.TireSwingFinished)
                return Status.Failure;

            Tree.CurrentNode = _tireSwingBehavior;
            // Ticking through Tick(this) records this node as the child's parent. When the tree
            // later ticks the child directly and the child finishes, its status is routed back
            // here through TickFromChild.
            Status result = _tireSwingBehavior.Tick(this);
            return result;
        }

        protected override void OnTerminate()
        {
        }
    }
}
