using Imagine.Interface.Framework;

namespace Imagine.Mercury.AI.BehaviorTree
{
    /// <summary>
    /// Runs the child a set number of times in a row; zero or less repeats forever.
    /// </summary>
    public class Repeat : Decorator
    {
        private int _numberOfTimesToRepeat;
        private int _counter;

        public Repeat(ILogger logger, string behaviorName, IBehavior child, int numberOfTimesToRepeat) 
            : base(logger, behaviorName, child)
        {
            _numberOfTimesToRepeat = numberOfTimesToRepeat;
        }

        protected override void OnInitialize()
        {
            _counter = 0;
        }

        protected override Status Update()
        {
            // Finished children run again within the same tick, except when repeating forever, where
            // each success waits for the next tick; a child that is Running stops the loop until the next tick.
            while (_counter < _numberOfTimesToRepeat || _numberOfTimesToRepeat <= 0)
            {
                var result = _child.Tick(this);
                if (result == Status.Success)
                {
                    _counter++;
                    if (_numberOfTimesToRepeat <= 0)
                    {
                        return Status.Running;
                    }
                }
                else
                {
                    // Failure or Running is returned as is, and the count is kept, so a resumed
                    // run goes on from there.
                    return result;
                }
            }
            return Status.Success;
        }

        protected override void OnTerminate()
        {
            //no-op
        }
    }

}
