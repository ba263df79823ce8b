/*
 * Begins capturing audio under RecordingName and then finishes toward OnRecordingStart. The
 * recording base's uploader slot is given null, so this module only starts capture.
 */
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.UI;

namespace Imagine.Activities.FluentReader
{
    class StartRecordingModule : BaseRecordingModule
    {
        public IActivityModule OnRecordingStart
        {
            get { return Connections["OnRecordingStart"]; }
            set { Connections["OnRecordingStart"] = value; }
        }

        public StartRecordingModule(IStateManager stateManager, ITimeOutManager timeoutManager, INavBar navbar, IAudioManager audioManager, IRecordingManager recordingManager)
            : base(stateManager, audioManager, timeoutManager, navbar, recordingManager, null)
        { }

        protected override void InternalRun()
        {
            switch (_stateManager.Interaction)
            {
                case 0:
                    // RecordingName is read at this step, so it must be assigned before the module
                    // reaches its own state.
                    _recordingManager.Start(RecordingName);
                    break;
                case 1:
                    FinishModule(OnRecordingStart);
                    break;
                default:
                    _stateManager.RepeatInteraction();
                    break;
            }
        }
    }
}
