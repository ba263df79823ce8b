/*
 * Reports Success only when the context exists, holds the named key, and its value is true. A
 * missing context, a missing key or a false value gives Failure.
 */
using Imagine.Interface.Framework;

namespace Imagine.Mercury.AI.BehaviorTree
{
    public class CheckContextBool : Behavior
    {
        
        private string _boolName;

        public CheckContextBool(ILogger logger, string behaviorName, string boolName) 
            : base(logger, behaviorName)
        {
            _boolName = boolName;
        }

        protected override Status Update()
        {
            if (Context == null)
                return Status.Failure;

            if (!Context.ContainsKey(_boolName))
                return Status.Failure;

            // The cast throws if the stored value is not a bool.
            if ((bool)Context[_boolName])
                return Status.Success;

            return Status.Failure;
        }

        protected override void OnInitialize()
        {
            
        }

        protected override void OnTerminate()
        {
            
        }
    }
}
