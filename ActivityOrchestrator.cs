/*
 * A base component that owns the running activity and keeps session timing and application-wide
 * events in step with its life. StartActivityProcessing starts the activity, marks the session
 * start and raises the started event. UnloadCurrentActivity raises the finished event, disposes
 * and clears the activity, and marks the session end. Dispose goes through the unload path.
 */
using Imagine.Interface;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Uniject;

[GameObjectBoundary]
public abstract class ActivityOrchestrator : ComponentBase
{
    protected readonly IActivityLoader ActivityLoader;
    protected readonly ISessionTimes SessionTimes;
    protected readonly ILogger Logger;
    public IActivity CurrentActivity { get; protected set; }
    protected IPreferences Preferences;
    protected ApplicationGeneralEvents ApplicationEvents;

    protected ActivityOrchestrator(GameObjectBase gameObject, IActivity activity, ILogger logger, IPreferences preferences,
      IActivityLoader activityLoader, ISessionTimes sessionTimes, ApplicationGeneralEvents applicationEvents) : base(gameObject)
    {
      GameObject.Name = "ActivityOrchestrator";
      Logger = logger;
      Preferences = preferences;
      ActivityLoader = activityLoader;
      SessionTimes = sessionTimes;
      ApplicationEvents = applicationEvents;
      CurrentActivity = activity;
    }

    protected void StartActivityProcessing()
    {
      // With no activity nothing starts, and no session time or event is recorded.
      if (CurrentActivity == null) return;
      CurrentActivity.StartActivityProcessing();
      SessionTimes.ActivityStarted();
      ApplicationEvents.FireActivityStarted(CurrentActivity.ActivityName, CurrentActivity.DataSet,
        CurrentActivity.ActivitySpecific);
    }

    public override void Dispose()
    {
      UnloadCurrentActivity();
    }

    protected virtual void UnloadCurrentActivity()
    {
      if (CurrentActivity != null)
        ApplicationEvents.FireActivityFinished(CurrentActivity.ActivityName, CurrentActivity.DataSet, CurrentActivity.ActivitySpecific);

      // The finished event is raised before disposal, while the activity's name, dataset and data
      // are still readable.
      if (CurrentActivity != null) CurrentActivity.Dispose();
      CurrentActivity = null;
      // Runs even when no activity was set, so the session end is recorded on every unload.
      SessionTimes.ActivityEnded();
    }
}
