/*
 * Registers and unregisters ITimer instances, whose Tick takes unscaled delta time.
 */
namespace Imagine.Mercury
{
    public interface ITimerTicker
    {
        void RegisterTimer(ITimer timer);

        void UnregisterTimer(ITimer timer);
    }
}
