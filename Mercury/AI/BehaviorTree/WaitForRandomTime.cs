/*
 * Waits a random duration between the given minimum and maximum, drawn again on each
 * initialization.
 */
using Imagine.Interface.Factory;
using Imagine.Mercury.Utility;
using Imagine.Interface.Framework;

namespace Imagine.Mercury.AI.BehaviorTree
{
    public class WaitForRandomTime : WaitBehavior
    {
        private float _randomMin;
        private float _randomMax;
        private IRandomFactory _randomFactory;

        public WaitForRandomTime(ILogger logger, string behaviorName, float randomMin, float randomMax, IRandomFactory randomFactory) 
            : base(logger, behaviorName)
        {
            _randomMin = randomMin;
            _randomMax = randomMax;
            _randomFactory = randomFactory;
        }

        protected override void OnInitialize()
        {
            // A new draw from the factory goes through RatioMapping.Map with the min and max
            // bounds, so each run can wait a different time.
            _timeToWaitFor = RatioMapping.Map((float)_randomFactory.NextDouble(), _randomMin, _randomMax);
        }

        protected override void OnTerminate()
        {
            //no-op
        }
    }

}
