using Imagine.Activities.Sprites;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Waits until the booster has carried out its last request (entering, moving, exiting) and
    /// set its Waiting flag. The booster's moves cannot be cut short.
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
            get { return _booster.Waiting; }
        }

        public override void Interrupt()
        {
        }
    }
}
