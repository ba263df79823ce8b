/*
 * Runs the conversation activity as an automated test. Each state method calls the real base state
 * first, then for chosen interactions simulates the clicks the activity waits for. The constructor
 * fills the expected flow of state.interaction keys, and VerifyFlow marks each one as a handler
 * reaches it. States needing no input are handed to EmptyAutomationState. Each click is spread
 * over two calls: one presses through ClickOnSprite and leaves State at ButtonReleased, and the
 * next releases. The recording room adds a five-second wait between pressing record and stop, and
 * ConclusionState ends by checking the flow, posting the result and leaving the activity.
 */
using System;
using Imagine.Activities.DailyConversation2;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

// ReSharper disable once CheckNamespace
namespace Imagine.Activities.Test_DailyConversation2
{
    [AutomationActivityTest]
    public class Test_DailyConversation2 : DailyConversation2.DailyConversation2
    {
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Injected clock used to time the recording in RecordingRoomState.
        /// </summary>
        private IDateTime _dateTime;
        private readonly IAutomationDetector _automationDetector;

        /// <summary>
        /// Moment recording was started; the stop press waits until more than 5000 ms have passed
        /// since it.
        /// </summary>
        private DateTime _started = DateTime.Now;
        /// <summary>
        /// Interaction number taken before the base state runs, so the switch uses the interaction
        /// current on entry.
        /// </summary>
        private int _currentInteraction = -1;
        private bool _passed = true;
        /// <summary>
        /// Whether Record has already been pressed at interaction 5 of the recording room; cleared
        /// at that state's interaction 0.
        /// </summary>
        private bool _recordStarted;

        /// <summary>
        /// Shortcut that reads and writes the engine's EndTest flag.
        /// </summary>
        private bool _letsGo
        {
            get { return _automation.EndTest; }
            set { _automation.EndTest = value; }
        }

        public Test_DailyConversation2(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime,
            IAutomationDetector automationDetector)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this);
            // State starts at Start, and Introduction sets it to Start again at its interaction 0.
            _automation.State = (int) AutomationState.Start;
            _dateTime = dateTime;
            _automationDetector = automationDetector;
            // string.Format builds keys from the state number, e.g. 1 with "{0}.8" gives 1.8; each
            // key starts false until VerifyFlow sees that state and interaction.
            _automation.Flow.Add(string.Format("{0}.0", 1), false);
            _automation.Flow.Add(string.Format("{0}.8", 1), false);
            _automation.Flow.Add(string.Format("{0}.0", 2), false);
            _automation.Flow.Add(string.Format("{0}.5", 2), false);
            _automation.Flow.Add(string.Format("{0}.0", 3), false);
            _automation.Flow.Add(string.Format("{0}.0", 4), false);
            _automation.Flow.Add(string.Format("{0}.5", 4), false);
            _automation.Flow.Add(string.Format("{0}.0", 5), false);
            _automation.Flow.Add(string.Format("{0}.5", 5), false);
            _automation.Flow.Add(string.Format("{0}.0", 6), false);
            _automation.Flow.Add(string.Format("{0}.0", 7), false);
            _automation.Flow.Add(string.Format("{0}.0", 8), false);
            _automation.Flow.Add(string.Format("{0}.0", 9), false);
            _automation.Flow.Add(string.Format("{0}.0", 10), false);
        }

        [State(1)]
        public void Introduction()
        {
            // When the engine says the activity should end, control passes to LetsGo and the state
            // body is skipped.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                // Errors from the real activity step are logged as activity errors so the
                // automation step still runs.
                try
                {
                    base.Introduction();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Resets the click cycle to Start at the beginning of the activity.
                        _automation.State = (int) AutomationState.Start;

                        // The UtilBar is disabled, if it is showing, before any clicks are
                        // simulated.
                        if (UtilBar.IsShowing == true)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            UtilBar.Disable();
                        }

                        break;
                    case 8:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Two-call click cycle: one call presses on the first DailyConGraphics
                        // entry and sets ButtonReleased, and the next releases it, calls
                        // PreviousState and then increments State.
                        if (_automation.State == (int) AutomationState.ButtonReleased)
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                            _automation.PreviousState();
                            _automation.State += 1;
                        }
                        else
                        {
                            _automation.Controller.ClickOnSprite(DailyConGraphics[0]);
                            _automation.State = (int) AutomationState.ButtonReleased;
                        }

                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(2)]
        public void RecordingRoomState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.RecordingRoomState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Clearing the flag here makes interaction 5 begin by pressing Record.
                        _recordStarted = false;
                        break;
                    case 5:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Any press left from the previous call is released first; a release and a
                        // new press can both happen in the same call.
                        if (_automation.State == (int) AutomationState.ButtonReleased)
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                            _automation.PreviousState();
                            _automation.State += 1;
                        }

                        if (_recordStarted)
                        {
                            // Once recording has run for more than 5000 ms on the injected clock,
                            // Stop is pressed.
                            if ((_dateTime.Now - _started).TotalMilliseconds > 5000)
                            {
                                _automation.Controller.ClickOnSprite(StopButton);
                                _automation.State = (int) AutomationState.ButtonReleased;
                                _recordStarted = true;
                            }
                        }
                        else
                        {
                            // First press in this interaction is Record, and the clock is started
                            // so that the stop delay is measured from here.
                            _automation.Controller.ClickOnSprite(RecordButton);
                            _automation.State = (int) AutomationState.ButtonReleased;
                            _recordStarted = true;
                            _started = _dateTime.Now;
                        }

                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(3)]
        public void FirstVideoState()
        {
            // No input is needed in this state; the base method runs through EmptyAutomationState.
            _automation.EmptyAutomationState(base.FirstVideoState, StateManager.State, StateManager.Interaction);
        }

        [State(4)]
        public void SecondVideoState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.SecondVideoState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 5:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (_automation.State == (int) AutomationState.ButtonReleased)
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                            _automation.PreviousState();
                            _automation.State += 1;
                        }
                        else
                        {
                            // Same press-then-release cycle as Introduction, using the second
                            // graphic; ThirdVideoState uses the third.
                            _automation.Controller.ClickOnSprite(DailyConGraphics[1]);
                            _automation.State = (int) AutomationState.ButtonReleased;
                        }

                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(5)]
        public void ThirdVideoState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.ThirdVideoState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 5:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (_automation.State == (int) AutomationState.ButtonReleased)
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                            _automation.PreviousState();
                            _automation.State += 1;
                        }
                        else
                        {
                            _automation.Controller.ClickOnSprite(DailyConGraphics[2]);
                            _automation.State = (int) AutomationState.ButtonReleased;
                        }

                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(6)]
        public void RecordState()
        {
            // States 6 to 9 need no input and are each handed to EmptyAutomationState.
            _automation.EmptyAutomationState(base.RecordState, StateManager.State, StateManager.Interaction);
        }

        [State(7)]
        public void Playback_State()
        {
            _automation.EmptyAutomationState(base.Playback_State, StateManager.State, StateManager.Interaction);
        }

        [State(8)]
        public void PlayVideo2State()
        {
            _automation.EmptyAutomationState(base.PlayVideo2State, StateManager.State, StateManager.Interaction);
        }

        [State(9)]
        public void PlayVideo3State()
        {
            _automation.EmptyAutomationState(base.PlayVideo3State, StateManager.State, StateManager.Interaction);
        }

        [State(10)]
        public void ConclusionState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.ConclusionState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Interaction 0 prepares the end sequence by setting State to End.
                        _automation.State = (int) AutomationState.End;
                        break;
                    case 3:
                        // At interaction 3 each call takes one step: the flow check is folded into
                        // _passed, the result is posted, and every later call then runs
                        // AutomationLetsGo.
                        switch (_automation.State)
                        {
                            case (int) AutomationState.End:
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                _automation.State += 1;
                                break;
                            case (int) AutomationState.PostFinalResult:
                                _logger.Info("PostFinalResult");
                                _automation.PostFinalResult(_passed);
                                _automation.State += 1;
                                break;
                            case (int) AutomationState.LetsGo:
                                _automation.AutomationLetsGo(this);
                                break;
                        }

                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
    }
}
