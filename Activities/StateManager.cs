/*
 * Runs an activity's script one frame at a time. Each Update invokes the public method tagged with
 * a StateAttribute for the current state number, then every registered per-frame action, then
 * advances or holds the interaction counter. CreateStateMappings fills the state table from the
 * Activity's type, and frames run only after the start flag is set and while no pause is counted.
 * Script methods steer the flow with GoToState, GoToInteraction, RepeatInteraction and WaitFor.
 * Pending wait events hold the interaction until they finish, and download waits drive the loading
 * overlay and the load timings. An exception in a frame stops the loop for good and is reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Activities.PopupWindow;
using Imagine.Interface.Media;

namespace Imagine.Activities
{    
    public class StateManager:
        ComponentBase,
        IDisposable,
        IStateManager,
        IPausable,
        ICanWait
    {
        #region Constants

        /// <summary>
        /// Starting value of LoadingScreenWaitTime, which is the delay handed to the overlay's
        /// ShowDelayed when a download wait begins.
        /// </summary>
        public const int DefaultLoadingScreenWaitTime = 1500;

        #endregion

        #region Variable Declaration

        private readonly ILogger _logger;
        private readonly PauseManager _pauseManager;
        private readonly PopupWindowManager _popupWindowManager;
        private readonly IApplication _application;
        private readonly OverlayScreen _overlayScreen;
        private readonly IAnalytics _analytics;
        private readonly IPreferences _preferences;

        /// <summary>
        /// Maps a state number to the public method run for it each frame. CreateStateMappings
        /// fills it, and a derived type's method replaces a base type's method for the same number.
        /// </summary>
        protected readonly Dictionary<Int32, MethodInfo> _stateMapping;
        /// <summary>
        /// Pending wait events. While any remain, IsWaiting is true, Interaction reads -1 and the
        /// counter is not advanced.
        /// </summary>
        protected readonly List<WaitEvent> _waitEvents;

        /// <summary>
        /// Cleared at the start of every frame and set by GoToInteraction and RepeatInteraction. If
        /// it is still false after the state method and actions have run, the counter moves on by
        /// one.
        /// </summary>
        private bool _interactionHandled;
        private int _previousState;
        private int _previousInteraction;
        private int _state;
        private readonly List<Action> _registeredActions;
        /// <summary>
        /// Once this is set, GameLoop skips all further frames, and nothing here clears it.
        /// </summary>
        private Exception _caughtException;
        private DateTime StartLoadTime;
        /// <summary>
        /// Stays true until the first frame in which WaitState is InGame; on that frame the load
        /// time since construction is sent to analytics once.
        /// </summary>
        private bool TimeLoading;

        public event EventHandler<ExceptionCaughtEventArgs> ExceptionCaught;

        /// <summary>
        /// Raised, with the time, each time the pending download waits have all finished.
        /// </summary>
        public event EventHandler<DateTimeEventArgs> FinishedDownloadingMedia;

        private DateTime _initialLoadStart;
        private bool _timingInitialLoad;
        /// <summary>
        /// Time the current span of unfinished downloads began, or null while no such span is open.
        /// </summary>
        private DateTime? _downloadWaitStart;

        #endregion

        #region Constructor

        public StateManager(GameObjectBase gameObjectBase,
                            ILogger logger,
                            PauseManager pauseManager,
                            ITime time,
                            PopupWindowManager popupWindowManager,
                            IApplication application,
                            OverlayScreen overlayScreen,
                            IAnalytics analytics,
                            IPreferences preferences)
            : base(gameObjectBase)
        {
            GameObject.Name = "StateManager";
            // While this is true, HandleShowingAndHidingOfOverlayScreen will not show the overlay.
            // This class only ever sets it to true, so showing the overlay needs other code to set
            // it false.
            AlreadyWaiting = true;
            _logger = logger;
            _pauseManager = pauseManager;
            _popupWindowManager = popupWindowManager;
            _application = application;
            _overlayScreen = overlayScreen;
            _pauseManager.Add(this);

            _analytics = analytics;
            _preferences = preferences;
            StartLoadTime = DateTime.Now;
            TimeLoading = true;

            Time = time;
            _caughtException = null;

            LoadingScreenWaitTime = DefaultLoadingScreenWaitTime;

            _waitEvents = new List<WaitEvent>();
            if (_stateMapping == null)
                _stateMapping = new Dictionary<int, MethodInfo>();
            _stateMapping.Clear();
            _previousState = 0;
            _previousInteraction = 0;
            _state = 0;
            _interaction = 0;
            _registeredActions = new List<Action>();
        }

        #endregion
        #region Hack for IStateManager

        bool IStateManager.Enabled { get { return Enabled; } set { Enabled = value; } }
        GameObjectBase IStateManager.GameObject { get { return GameObject; } }
        void IStateManager.OnUpdate() { OnUpdate(); }

        #endregion
        #region Properties

        public IActivity Activity { get; set; }

        public ITime Time { get; set; }

        public int LoadingScreenWaitTime { get; set; }

        public int State
        {
            get { return _state; }
        }

        /// <summary>
        /// Gets the current interaction, or -1 if waiting for a <see cref="WaitEvent"/>.
        /// </summary>
        /// <seealso cref="WaitForInteraction"/>
        /// <seealso cref="IsWaiting"/>
        public int Interaction
        {
            // Example: after WaitFor is called during interaction 3, this reads -1 until the
            // events finish, while WaitInteraction still reads 3.
            get { return IsWaiting ? -1 : _interaction; }
        }

        /// <summary>
        /// Gets the current interaction in <see cref="IsWaiting"/> mode.
        /// </summary>
        public int WaitInteraction
        {
            get { return _interaction; }
        }

        /// <summary>
        /// Is <see cref="StateManager"/> waiting for <see cref="WaitEvent"/>s to finish execution. If <c>true</c>, activity script is paused until the <see cref="WaitEvent"/> is raised and execution is resumed with <see cref="GoToInteraction"/>, <see cref="GoToState"/>, etc.
        /// </summary>
        public Boolean IsWaiting
        {
            get { return _waitEvents.Count > 0; }
        }

        /// <summary>
        /// Checks if all pending <see cref="WaitEvent"/>s are downloads.
        /// </summary>
        public bool IsWaitingOnDownloadsOnly
        {
            // All returns true for an empty list, so the count test keeps this false when nothing
            // is pending.
            get { return _waitEvents.All(x => x is DownloadWaitEvent) && _waitEvents.Count > 0; }
        }

        public WaitState WaitState
        {
            get
            {
                // Checked in order. A visible overlay, whatever it shows, reads as CriticalError
                // before pending downloads are checked.
                if (_overlayScreen.Visible)
                    return WaitState.CriticalError;
                if (IsWaitingOnDownloadsOnly)
                    return WaitState.Downloading;
                return WaitState.InGame;
            }
        }

        public bool AlreadyWaiting { get; set; }

        public void Start()
        {
            this._internal_Start();
        }

        /// <summary>
        /// Gets the milliseconds from StartTimingInitialLoad until the first download waits finished.
        /// </summary>
        public int InitialLoadingTime { get; private set; }

        /// <summary>
        /// Gets the milliseconds the first download waits after StartTimingInitialLoad were pending.
        /// </summary>
        public int InitialDownloadingTime { get; private set; }

        /// <summary>
        /// Starts timing the activity's initial load. The timings are taken when the download waits
        /// pending after this call have all finished.
        /// </summary>
        public void StartTimingInitialLoad()
        {
            _initialLoadStart = DateTime.Now;
            _timingInitialLoad = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Maps states defined in Attributes to concrete <see cref="MethodInfo"/> definitions.
        /// </summary>
        public virtual void CreateStateMappings()
        {
            // The type chain is keyed 1 for the activity's own type, rising to the highest number
            // for the root object type, e.g. Derived=1, Base=2, object=3.
            var activityType = Activity.GetType();

            var typeHierarchy = new SortedList<int, Type>();
            var i = 1;
            typeHierarchy.Add(i++, activityType);
            for (var btype = activityType.BaseType; btype != null; btype = btype.BaseType)
            {
                typeHierarchy.Add(i++, btype);
            }

            // Reverse walks from the root type down to the activity's type. When two types tag
            // methods with the same number, the most derived one is written last and wins.
            foreach (var kv in typeHierarchy.Reverse())
            {
                foreach (var methodInfo in kv.Value.GetMethods())
                {
                    // GetMethods also returns inherited public methods. This skip reads each
                    // method only at the type that declares it, which keeps the base-to-derived
                    // override order.
                    if (methodInfo.DeclaringType != kv.Value)
                        continue;

                    foreach (var a in Attribute.GetCustomAttributes(methodInfo))
                    {
                        if (a.GetType() == typeof(StateAttribute))
                        {
                            var num = ((StateAttribute)a).Num;
                            _stateMapping[num] = methodInfo;
                        }
                    }
                }
            }

            // Throws when no public method on the type chain carries a StateAttribute.
            if (_stateMapping.Count == 0 || _state == int.MaxValue)
                throw new Exception("No states found in this activity.");
        }

        /// <summary>
        /// Part of the game loop that actually calls the <see cref="MethodInfo"/> associated with the current state.
        /// </summary>
        protected void GameLoop()
        {
            // Reports once, on the first frame that reaches InGame. The site code falls back to
            // the EngineAddress preference when CloudSiteCode is empty, and the elapsed time is
            // truncated to whole milliseconds.
            if (TimeLoading && WaitState == WaitState.InGame)
            {
                TimeLoading = false;
                var cloudSiteCode = _preferences.GetString("CloudSiteCode");
                if (string.IsNullOrEmpty(cloudSiteCode))
                    cloudSiteCode = _preferences.GetString("EngineAddress");
                var duration = DateTime.Now - StartLoadTime;
                double durationMs = duration.TotalMilliseconds;
                _analytics.Timing("ActivityLoadTime", Activity.ActivityName, (int)durationMs, cloudSiteCode);
            }
            // Nothing runs before the start flag is set, while PauseCount is above zero, or after
            // any earlier exception.
            if (IsPlaying && _caughtException == null)
            {
                try
                {
                    _interactionHandled = false;
                    
                    MethodInfo methodInfo;
                    // A state with no mapped method still runs the registered actions and the
                    // interaction handling, so the counter keeps advancing each frame.
                    if (_stateMapping.TryGetValue(State, out methodInfo))
                    {
                        // Reflection wraps an exception thrown inside the state method in a
                        // TargetInvocationException. That is why the report below prefers the
                        // inner exception's message and stack.
                        methodInfo.Invoke(Activity, null);
                    }

                    // Count is read on every pass, so an action registered by another action
                    // during this loop runs in the same frame.
                    for (int i = 0; i < _registeredActions.Count; i++)
                    {
                        _registeredActions.ElementAt(i).Invoke();
                    }

                    // Runs after the state method, so any calls it made to WaitFor or the
                    // navigation methods decide whether the counter advances.
                    HandleInteraction();
                }
                catch (Exception exception)
                {
                    _caughtException = exception;
                    string exceptionInfo = Activity.GetType() + " Dataset " + Activity.DataSet + " State " + State + " Interaction " + WaitInteraction;

                    exceptionInfo = exceptionInfo + "\n";
                    if (exception.InnerException != null)
                    {
                        exceptionInfo = exceptionInfo + "\n Inner Exception: " + exception.InnerException.Message +
                                        "\n" + exception.InnerException.StackTrace;
                    }
                    else
                    {
                        exceptionInfo = exceptionInfo + "\n Inner Exception does not exist. \nException: " + exception.Message +
                                        "\n" + exception.StackTrace;
                    }
                    if (ExceptionCaught != null)
                        ExceptionCaught(this, new ExceptionCaughtEventArgs() { Exception = exception, ExceptionInfo = exceptionInfo });
                    ShowOrLogException(exception, exceptionInfo);
                }
            }
        }

        /// <summary>
        /// Called by Unity when the scene updates.
        /// </summary>
        protected override void Update()
        {
            GameLoop();
        }

        /// <summary>
        /// Halts execution of the script with a <see cref="PopupWindow"/> showing an error.
        /// </summary>
        /// <param name="exception">The <see cref="Exception"/> that caused the error.</param>
        public void ShowOrLogException(Exception exception, string exceptionInfo)
        {
            if (_application.IsEditor)
            {
                throw exception;
            }

            // Sets the time scale to zero through ITime before the error window appears; the
            // window's close button quits the application.
            Time.TimeScale = 0.0f;
            var message = "ActivityContainer: Exception Type: " + exception.GetType() + "\n" +
                          "Message: " + exception.Message + "\n" + "Stack Trace: " + exceptionInfo;
            _logger.Error(message);

            var id = _popupWindowManager.ShowError(message);

            var popupWindow = _popupWindowManager.GetWindowByID(id);
            popupWindow.CloseButton.Pressed += new EventHandler<PopupWindowButtonClickEventArgs>(
            (s, e) =>
            {
                _application.QuitApplication();
            });
            Start();
        }

        public void RegisterAction(Action a)
        {
            _registeredActions.Add(a);
        }

        public void UnRegisterAction(Action a)
        {
            _registeredActions.Remove(a);
        }

        #endregion


        #region WaitEvents

        public IEnumerable<WaitEvent> WaitEvents
        {
            // Callers get the live list through a read-only wrapper. They cannot add or remove
            // events, but they do see later changes.
            get { return _waitEvents.AsReadOnly(); }
        }

        private void HandleInteraction()
        {
            if (IsWaiting)
            {
                bool waitingOnDownloads = false;
                foreach (var e in _waitEvents.ToArray())
                {
                    if (e.IsFinished)
                    {
                        _waitEvents.Remove(e);
                    }
                    else
                    {
                        // Only download events that are not yet downloaded count toward the
                        // download span and show the overlay. A download event that has downloaded
                        // but is not finished still holds the interaction without counting.
                        if (e is DownloadWaitEvent && !(e as DownloadWaitEvent).IsDownloaded)
                        {
                            waitingOnDownloads = true;
                            HandleShowingAndHidingOfOverlayScreen(true);
                        }
                    }
                }
                // A span opens on the first pass that sees an unfinished download and closes on
                // the first later pass that sees none. The close is noticed only on a pass that
                // starts with events pending.
                if (waitingOnDownloads && _downloadWaitStart == null)
                {
                    _downloadWaitStart = DateTime.Now;
                }
                else if (!waitingOnDownloads && _downloadWaitStart != null)
                {
                    // Only the first finish after StartTimingInitialLoad is timed; every finish
                    // is announced.
                    var finished = DateTime.Now;
                    if (_timingInitialLoad)
                    {
                        _timingInitialLoad = false;
                        InitialLoadingTime = (int)(finished - _initialLoadStart).TotalMilliseconds;
                        InitialDownloadingTime = (int)(finished - _downloadWaitStart.Value).TotalMilliseconds;
                    }
                    _downloadWaitStart = null;
                    if (FinishedDownloadingMedia != null)
                        FinishedDownloadingMedia(this, new DateTimeEventArgs(finished));
                }

                // The overlay is not hidden while State is 0, so a loading overlay shown during
                // state 0 stays up until the activity leaves that state.
                if (!waitingOnDownloads && State != 0)
                {
                    HandleShowingAndHidingOfOverlayScreen(false);
                }

                // When this pass removed the last event, clearing the flag lets the check below
                // advance the counter at once. For example, a wait in interaction 3 moves to 4 in
                // the same frame the events finish.
                if (!IsWaiting)
                {
                    _interactionHandled = false;
                }
            }

            // nothing was processed during HandleGameLoop
            if (!IsWaiting && !_interactionHandled)
            {
                // With no pending events and no navigation call this frame, the counter steps by
                // one. A state method that never navigates therefore sees interactions 0, 1, 2 on
                // successive frames.
                GoToNextInteraction();
            }
        }

        private void HandleShowingAndHidingOfOverlayScreen(bool waiting)
        {
            // ShowDelayed is called once per wait while AlreadyWaiting is false. The flag then
            // blocks the repeat calls made for each download event on every frame.
            if (waiting && !AlreadyWaiting)
            {
                _overlayScreen.ShowDelayed(LoadingScreenWaitTime);
                AlreadyWaiting = waiting;
            }
            else if (!waiting && AlreadyWaiting)
            {
                _overlayScreen.Hide();
            }
        }

        #endregion


        #region Navigation

        /// <summary>
        /// Goes to the next interaction in the current state.
        /// <para>Implied next interaction is <c>GoToInteraction(Interaction + 1)</c></para>
        /// </summary>
        /// <seealso cref="GoToInteraction"/>
        public void GoToNextInteraction()
        {
            GoToInteraction(_interaction + 1);
        }

        /// <summary>
        /// Goes to the specified interaction in the current state.
        /// </summary>
        /// <param name="interaction">The interaction number.</param>
        /// <seealso cref="GoToState"/>
        public void GoToInteraction(int interaction)
        {
            _logger.DebugFormat("Going to interaction {0}.{1}...", State, interaction);
            _previousInteraction = _interaction;
            _interaction = interaction;

            if (_waitEvents.Count > 0)
            {
                var s = string.Join(", ",
                    _waitEvents
                        .Select(waitEvent => waitEvent.GetType().Name)
                        .Distinct().ToArray());

                _logger.DebugFormat(
                    "StateManager.GoToInteraction called in interaction [{0}.{1}] while there are {2} events pending.",
                    _previousState, _previousInteraction, s);

                // Jumping drops every pending wait event without interrupting it. A WaitFor
                // followed by a jump in the same frame leaves nothing to wait on.
                _waitEvents.Clear();
            }

            // Marks the frame handled so HandleInteraction does not add a further step. For
            // example, GoToInteraction(5) leaves 5 as the next frame's interaction, not 6.
            _interactionHandled = true;
        }

        /// <summary>
        /// Holds up the current interaction and forces the <see cref="StateManager"/> to repeat it.
        /// </summary>
        public void RepeatInteraction()
        {
            // Leaves the counter unchanged but marks the frame handled, so the same interaction
            // runs again next frame.
            _interactionHandled = true;
        }

        /// <summary>
        /// Moves to <c>state,0</c>.
        /// </summary>
        public void GoToState(int state)
        {
            this.GoToState(state, 0);
        }

        /// <summary>
        /// Moves the activities state and interaction numbers to the specified values.
        /// </summary>
        /// <param name="state"></param>
        /// <param name="interaction">The interaction number.</param>
        /// <seealso cref="GoToInteraction"/>.
        /// <exception cref="InvalidOperationException">Is thrown if state is <c>0</c>. Activity must move itself out of state <c>0</c> to abide by the rules of the Lanvania Framework.</exception>
        public void GoToState(int state, int interaction)
        {
            // Only positive states may navigate. At -9999 a warning is logged and nothing changes;
            // 0 or any other negative state throws. GoToNextState calls GoToStateImpl directly and
            // is not held by this check.
            if (State > 0)
            {
                GoToStateImpl(state, interaction);
            }
            else if (State == -9999)
            {
                _logger.Warning("Trying to go to state when Activity is already in the Reward Screen State");
            }
            else
            {
                throw new InvalidOperationException("Cannot GoToState until after the activity moves itself out of state 0.");
            }
        }

        private void GoToStateImpl(int state, int interaction = 0)
        {
            // Records the previous state. The interaction jump that follows also clears pending
            // waits and marks the frame handled.
            _previousState = _state;
            _state = state;
            GoToInteraction(interaction);
        }

        #endregion

        #region Linear Index

        public void GoToNextState()
        {
            // Picks the smallest mapped key above the current state. For example, with keys 1, 2
            // and 5, state 2 moves to 5,0, and state 5 throws because no key is larger.
            int resultState = int.MaxValue;
            foreach (var key in _stateMapping.Keys)
            {
                if (key > _state && key < resultState)
                    resultState = key;
            }
            if (resultState == int.MaxValue) throw new Exception("NextState not found!!!");
            GoToStateImpl(resultState, 0);
        }

        #endregion

        #region WaitFor

        private int _interaction;

        public void WaitFor(params WaitEvent[] waitEvents)
        {
            if (_interactionHandled)
                _logger.WarnFormat("StateManager.WaitFor is called after the interaction has been handled.");

            _waitEvents.AddRange(waitEvents);
        }

        public void Interrupt()
        {
            // Passes the interrupt to each pending event but leaves them in the list.
            // HandleInteraction drops them once they report finished.
            foreach (WaitEvent waitEvent in _waitEvents)
            {
                waitEvent.Interrupt();
            }
        }

        public void ClearWaitEvents()
        {
            // Dropping the events here does not step the counter by itself. The step happens in
            // the next HandleInteraction that finds the list empty and the frame unhandled.
            _waitEvents.Clear();
        }

        #endregion

        #region StateManagerDispose
        // Flag: Has Dispose already been called?
        bool _disposed = false;

        // Public implementation of Dispose pattern callable by consumers.
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            base.Dispose();
        }

        // Protected implementation of Dispose pattern.
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing, so the pause manager removal and the clears run at most
            // once.
            if (_disposed)
                return;

            // Managed cleanup runs only from Dispose; the finalizer path only marks the instance
            // disposed.
            if (disposing)
            {
                _pauseManager.Remove(this);
                _registeredActions.Clear();
                _stateMapping.Clear();
                _waitEvents.Clear();
                Activity = null;
            }

            _disposed = true;
        }

        // Use C# destructor syntax for finalization code.
        ~StateManager()
        {
            // Simply call Dispose(false).
            Dispose(false);
        }
        #endregion

        #region IPausable

        public bool HasStartBeenCalled { get; set; }

        public bool HasOnStartedBeenCalled { get; set; }

        public int PauseCount { get; set; }

        public bool IsPaused
        {
            get { return PauseCount > 0; }
        }

        public bool IsPlaying
        {
            get { return HasStartBeenCalled && !IsPaused; }
        }

        public void OnStart()
        {
        }

        public void OnStop()
        {
        }

        public void OnPause()
        {
        }

        public void OnResume()
        {
        }

        #endregion

    }
}
