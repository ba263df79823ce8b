/*
 * A leaf behavior that sets an existing named context entry to false. It succeeds only when the
 * tree's context holds that key.
 */
using Imagine.Mercury.AI.BehaviorTree;
using Imagine.Interface.Framework;

namespace Imagine.Mercury
{
    /// <summary>
    /// This class is sets the context to false
    /// </summary>
    public class ClearContextBool : Behavior
    {
        public ClearContextBool(ILogger logger, string behaviorName, string boolName) : base (logger, behaviorName)
        {
            _boolName = boolName;
        }
        private string _boolName;

        protected override Status Update()
        {
            if (Context == null)
                return Status.Failure;

            // A missing key fails instead of being created, so this only clears flags that
            // something else has already put into the context.
            if (!Context.ContainsKey(_boolName))
                return Status.Failure;

            // Stores false whatever type the entry held before.
            Context[_boolName] = false;
            return Status.Success;
        }
        protected override void OnInitialize()
        {}
        protected override void OnTerminate()
        {}
    }
}
