using System;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Runs actions after a delay in seconds, counted on the frame clock.
    /// </summary>
    public interface IDelayHandler
    {
        void EnqueueAction(Action delayedAction, float timeToDelay);
    }
}
