namespace Imagine.Activities.NotitasEducativas
{
    public partial class NotitasEducativas
    {
        /// <summary>
        /// The activity's states, as the automation test names them.
        /// </summary>
        public enum AppStates
        {
            Initialize = NotitasEducativas.ActivityState
        }
    }
}
