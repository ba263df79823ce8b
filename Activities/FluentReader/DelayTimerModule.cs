/*
 * Waits for a fixed interval and then hands control to the module connected as OnDelayEnded.
 * InternalRun handles one step per call, picked by _stateManager.Interaction: step 0 starts the
 * wait and step 1 finishes.
 */
namespace Imagine.Activities.FluentReader
{
  using Imagine.Interface.Factory;
  using Imagine.Interface.Manager;
  using Imagine.Interface.UI;

  internal class DelayTimerModule : BaseMultiStateActivityModule
  {
    private IActivityTimerFactory _activityTimerFactory;
    private int _interval;

    /// <summary>
    /// Gets or sets the module to transition to when the delay has ended.
    /// </summary>
    public IActivityModule OnDelayEnded
    {
      get { return this.Connections["OnDelayEnded"]; }
      // Connections is keyed by name, so this property and the key "OnDelayEnded" must stay in
      // step.
      set { this.Connections["OnDelayEnded"] = value; }
    }

    public DelayTimerModule(IStateManager stateManager, IAudioManager audioManager, ITimeOutManager timeoutManager,
      INavBar navbar, IActivityTimerFactory activityTimerFactory, int interval)
      : base(stateManager, audioManager, timeoutManager, navbar)
    {
      _activityTimerFactory = activityTimerFactory;
      _interval = interval;
    }

    protected override void InternalRun()
    {
      switch (_stateManager.Interaction)
      {
        case 0: // start timer
          // The interval is fixed in the constructor and cannot change later.
          WaitForDelay(_interval, _activityTimerFactory);
          break;

        case 1: // Finish
          FinishModule(OnDelayEnded);
          break;

        // Any step index past 1 is passed to RepeatInteraction.
        default:
          _stateManager.RepeatInteraction();
          break;
      }
    }
  }
}
