/*
 * Waits a fixed number of seconds given at construction, using WaitBehavior's timer. The duration
 * stays the same on every run.
 */
using Imagine.Mercury.AI.BehaviorTree;
using Imagine.Interface.Framework;

public class WaitForDeterministicTime : WaitBehavior
{
    public WaitForDeterministicTime(ILogger logger, string behaviorName, float timeToWaitFor) 
        : base(logger, behaviorName)
    {
        _timeToWaitFor = timeToWaitFor;
    }

    protected override void OnInitialize()
    {
        //no-op
    }

    protected override void OnTerminate()
    {
        //no-op
    }
}
