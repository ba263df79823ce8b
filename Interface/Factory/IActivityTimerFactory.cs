/*
 * Creates activity timers either bare or with an interval, a handler and a repeat flag that
 * defaults to false.
 */
namespace Imagine.Interface.Factory
{
    public interface IActivityTimerFactory
    {
        Interface.Framework.IActivityTimer Create();
        Interface.Framework.IActivityTimer Create(int interval, ActivityTimerEventHandler activityTimerEventHandler, bool repeats = false);
    }
}
