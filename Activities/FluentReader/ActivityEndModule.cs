/*
 * Terminal step of the activity flow. It has no outgoing connection and, whenever it runs, asks
 * the state manager to repeat the current interaction.
 */
using Imagine.Interface.Event;
using Imagine.Interface.Manager;

namespace Imagine.Activities.FluentReader
{
    using Interface.UI;
    using Imagine.Interface.Factory;

    class ActivityEndModule : BaseMultiStateActivityModule
    {
        /// <summary>
        /// Both input overrides return false, leaving input untouched at start and end.
        /// </summary>
        public override bool EnableInputOnEnd
        {
            get { return false; }
        }

        public override bool DisableInputOnBeginning
        {
            get { return false; }
        }

        public ActivityEndModule(IStateManager stateManager, IAudioManager audioManager, ITimeOutManager timeoutmanager, INavBar navbar)
            : base(stateManager, audioManager, timeoutmanager, navbar)
        {
        }

        protected override void InternalRun()
        {
            _stateManager.RepeatInteraction();
        }
    }
}
