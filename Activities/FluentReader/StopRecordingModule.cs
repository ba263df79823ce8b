/*
 * Stops the recording manager's current recording, optionally stores it, then finishes with the
 * OnRecordingStop connection, spreading these steps over the state manager's interaction values 0,
 * 1 and 2. Any other interaction value is repeated instead.
 */
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.UI;

namespace Imagine.Activities.FluentReader
{
    /// <summary>
    /// Stops the recording and queues it for upload if SaveRecording is set.
    /// </summary>
    class StopRecordingModule : BaseRecordingModule
    {
        /// <summary>
        /// Stored under the string key "OnRecordingStop", which FinishModule receives in
        /// interaction 2.
        /// </summary>
        public IActivityModule OnRecordingStop
        {
            get { return Connections["OnRecordingStop"]; }
            set { Connections["OnRecordingStop"] = value; }
        }

        public StopRecordingModule(IStateManager stateManager, IAudioManager audioManager, ITimeOutManager timeoutManager, INavBar navbar,
                                   IRecordingManager recordingManager, IRecordingsUploader recordingUploader)
            : base(stateManager, audioManager, timeoutManager, navbar, recordingManager, recordingUploader)
        { }

        protected override void InternalRun()
        {
            switch (_stateManager.Interaction)
            {
                case 0:
                    // Stop must come before reading the raw data in the next interaction.
                    _recordingManager.Stop();
                    break;
                case 1:
                    // When SaveRecording is false this interaction does nothing, yet the module
                    // still finishes at interaction 2.
                    if (SaveRecording) StoreAudioRecording();
                    break;
                case 2:
                    FinishModule(OnRecordingStop);
                    break;
                // Values above 2 repeat the interaction rather than finishing a second time.
                default:
                    _stateManager.RepeatInteraction();
                    break;
            }
        }
    }
}
