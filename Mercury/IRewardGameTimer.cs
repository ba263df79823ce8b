using System;
using Imagine.Interface;

namespace Imagine.Mercury
{
    /// <summary>
    /// An interface for the reward game timers to cover events and callbacks.
    /// </summary>
    public interface IRewardGameTimer : IPauseable
    {
        /// <summary>
        /// Extends IPauseable, so implementers must also provide its pause members.
        /// </summary>
        event Action Warning;
        event Action OutOfTime;
        event Action ForceLetsGo;
    }
}
