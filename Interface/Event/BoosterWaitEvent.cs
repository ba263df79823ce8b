using Imagine.Activities.Sprites;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Waits while the booster's Waiting flag is set: saying, zooming in and out set it and the
    /// booster clears it once done; the other requests (entering, moving, exiting, pointing) clear
    /// it as they are made. The booster's moves cannot be cut short.
    /// </summary>
    public class BoosterWaitEvent : WaitEvent
    {
        private readonly Booster _booster;

        public BoosterWaitEvent(Booster booster)
        {
            _booster = booster;
        }

        public override bool IsFinished
        {
            get { return !_booster.Waiting; }
        }

        public override void Interrupt()
        {
        }
    }
}
