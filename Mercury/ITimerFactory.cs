/*
 * Creates an ITimer for an action and interval; repeat defaults to false and pauseable to true.
 */
using System;

namespace Imagine.Mercury
{
    public interface ITimerFactory
    {
        ITimer Create(Action action, float timeInterval, bool repeat = false, bool pauseable = true);
    }
}
