namespace Imagine.Activities.FluentReader
{
  using QuaviTix.Extensions;
  using Imagine.Interface.Event;
  using Imagine.Interface.Manager;
  using Imagine.Interface.UI;
  using Imagine.Interface.Factory;

  /// <summary>
  /// Module for playing a recording taken by an earlier module.
  /// </summary>
  internal class PlayRecordingModule : BaseMultiStateActivityModule
  {
    private IRecordingManager _recordingManager;

    /// <summary>
    /// Gets or sets the key of the recording to play.
    /// </summary>
    public string RecordingName { get; set; }

    /// <summary>
    /// Gets or sets the module to transition to when the recording has finished
    /// playing.
    /// </summary>
    public IActivityModule OnRecordingEnded
    {
      get { return this.Connections["OnRecordingEnded"]; }
      set { this.Connections["OnRecordingEnded"] = value; }
    }

    /// <summary>
    /// The recording manager is injected here rather than passed to the base, which takes only the
    /// four shared services.
    /// </summary>
    public PlayRecordingModule(IStateManager stateManager, IAudioManager audioManager, ITimeOutManager timeoutManager,
      INavBar navbar, IRecordingManager recordingManager)
      : base(stateManager, audioManager, timeoutManager, navbar)
    {
      _recordingManager = recordingManager;
    }

    protected override void InternalRun()
    {
      switch (_stateManager.Interaction)
      {
        case 0: // Play the recording
          // The state manager holds this interaction until the playback returned for RecordingName
          // completes, so case 1 runs only after the recording has ended.
          _stateManager.WaitFor(_recordingManager.PlayRecording(RecordingName));
          break;

        case 1:
          this.FinishModule(OnRecordingEnded);
          break;

        // Any interaction past the last case repeats rather than advancing, so the module idles
        // until the framework moves on.
        default:
          _stateManager.RepeatInteraction();
          break;
      }
    }
  }
}
