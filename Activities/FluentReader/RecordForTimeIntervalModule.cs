/*
 * Records audio for a fixed interval and then hands control to OnRecordingStop. Each call to
 * InternalRun handles one step, picked by _stateManager.Interaction: start recording under
 * RecordingName, wait the interval, stop, store the recording only if SaveRecording is set, then
 * finish. RecordingName, SaveRecording, _recordingManager and StoreAudioRecording come from
 * BaseRecordingModule.
 */
namespace Imagine.Activities.FluentReader
{
  using QuaviTix.Extensions;
  using Imagine.Interface.Factory;
  using Imagine.Interface.Framework;
  using Imagine.Interface.Media;
  using Imagine.Interface.Manager;
  using Imagine.Interface.UI;

  internal class RecordForTimeIntervalModule : BaseRecordingModule
  {
    private IActivityTimerFactory _activityTimerFactory;
    private int _interval;

    /// <summary>
    /// Gets or sets the module to transition to when the recording is done.
    /// </summary>
    public IActivityModule OnRecordingStop
    {
      get { return this.Connections["OnRecordingStop"]; }
      set { this.Connections["OnRecordingStop"] = value; }
    }

    public RecordForTimeIntervalModule(IStateManager stateManager, IAudioManager audioManager,
      ITimeOutManager timeoutManager, INavBar navbar, IRecordingManager recordingManager,
      IActivityTimerFactory timerFactory, IRecordingsUploader recordingsUploader, int interval)
      : base(stateManager, audioManager, timeoutManager, navbar, recordingManager, recordingsUploader)
    {
      _activityTimerFactory = timerFactory;
      _interval = interval;
    }

    protected override void InternalRun()
    {
      switch (_stateManager.Interaction)
      {
        case 0: // Start Recording
          // The recording key is read when this step runs, so RecordingName must be set before the
          // module starts.
          _recordingManager.Start(this.RecordingName);
          break;
        case 1: // Wait Delay
          WaitForDelay(_interval, _activityTimerFactory);
          break;
        case 2: // Stop Recording
          // Stopping comes before storing, so the store step only runs on a stopped recording.
          _recordingManager.Stop();
          break;
        case 3: // Store Audio Recording (if need be)
          // With SaveRecording false the step does nothing and the module goes on to finish.
          if (this.SaveRecording)
            StoreAudioRecording();
          break;
        case 4: // finish
          FinishModule(OnRecordingStop);
          break;

        default:
          _stateManager.RepeatInteraction();
          break;
      }
    }
  }
}
