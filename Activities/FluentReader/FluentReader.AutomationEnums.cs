namespace Imagine.Activities.FluentReader
{
    public partial class FluentReader
    {
        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum WaitTillDoneInteractions
        {
            WAITING = 0,
            ENVELOPE_PRESENTED,
            ENVELOPE_READY,
            RECORDING_PRESENTED,
            RECORDING_READY
        }
    }
}
