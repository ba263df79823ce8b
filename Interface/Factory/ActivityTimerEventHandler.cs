using Imagine.Interface.Event;

namespace Imagine.Interface.Factory
{
    /// <summary>
    /// Called on each tick of an activity timer.
    /// </summary>
    public delegate void ActivityTimerEventHandler(object sender, ActivityTimerEventArgs e);
}
