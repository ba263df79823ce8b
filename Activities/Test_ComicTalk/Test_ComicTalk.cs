/*
 * Runs the ComicTalk activity under test automation by subclassing it. Each AutoState method first
 * runs the matching base state handler, then either checks the flow at interaction 0 or passes one
 * chosen interaction to ProcessPage. ProcessPage is a small state machine keyed on
 * _automation.State: it clicks a sprite once a wait measured from _started has passed, then goes
 * through ReleaseWrongMouse, which releases the mouse and moves the state on. Failures in a base
 * handler are logged as activity errors and do not stop the automation step that follows; failures
 * in the automation code are logged separately. The run finishes through End, PostFinalResult and
 * StartNextActivity, which posts the _passed verdict and starts the next activity.
 */
using System;
using Imagine.Activities.ComicTalk;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using AutoStateAttribute = Imagine.Interface.Attributes.StateAttribute;

namespace Imagine.Activities.Test_ComicTalk
{
    [AutomationActivityTest]
    public class Test_ComicTalk : ComicTalk.ComicTalk
    {
        /// <summary>
        /// Shared automation host: holds the current automation State, the Flow checkpoint table
        /// and the Controller that sends clicks, and is the only place the test's progress is kept
        /// between calls.
        /// </summary>
        readonly IAutomation _automation;
        readonly ILogger     _logger;
        IDateTime            _dateTime;

        readonly IAutomationDetector _automationDetector;

        string               _imageName;
        private int          _characterIndex;
        /// <summary>
        /// Has no storage of its own; reading or writing it goes straight to EndTest on the
        /// automation host.
        /// </summary>
        bool                 _letsGo { get { return _automation.EndTest; } set { _automation.EndTest = value; } }
        /// <summary>
        /// Start of the current wait. Every click case measures _dateTime.Now against it and resets
        /// it right after clicking, so each click waits from the time of the previous click.
        /// </summary>
        private DateTime     _started = DateTime.Now;
        /// <summary>
        /// Stays -1 until a state method first runs and copies the interaction number into it.
        /// </summary>
        private int          _currentInteraction = -1;
        string               _imageBeingCompared = string.Empty;
        /// <summary>
        /// Starts as passed, is handed to VerifyFlowAtEnd, which returns the verdict that
        /// PostFinalResult then posts.
        /// </summary>
        private bool         _passed = true;
        /// <summary>
        /// Keeps RecordPlayAgain from starting the extra record and play round more than once.
        /// </summary>
        private bool         _secondPlay;

        public Test_ComicTalk(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IAutomationDetector automationDetector) : base(dependencies)
        {

            _automation = auto;
            _logger = dependencies.Logger;

            // Registers this activity with the host before anything else uses it, and starts in
            // GoToCorrectChoice so the first ProcessPage call clicks the character outline.
            _automation.SetupAutomation(this, true);
            _automation.State = ActivityAutomationState.GoToCorrectChoice;
            _dateTime = dateTime;
            _automationDetector = automationDetector;

            // Keys are "state.interaction" pairs, each set to false at first, and they match the
            // places where this class calls VerifyFlow. For example "1.10" is state 1 at
            // interaction 0xA (10), and "6.7" is state 6 at interaction 7.
            _automation.Flow.Add("1.0", false);
            _automation.Flow.Add("1.10", false);
            _automation.Flow.Add("2.0", false);
            _automation.Flow.Add("2.3", false);
            _automation.Flow.Add("3.0", false);
            _automation.Flow.Add("3.5", false);
            _automation.Flow.Add("4.0", false);
            _automation.Flow.Add("4.5", false);
            _automation.Flow.Add("5.0", false);
            _automation.Flow.Add("5.4", false);
            _automation.Flow.Add("6.0", false);
            _automation.Flow.Add("6.7", false);
            
        }

        [AutoState(0x1)]
        public void State1()
        {
            // The end check comes before the base handler, so no activity logic runs once the
            // automation has decided to stop.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            
            try
            {
                // The interaction is captured before the base handler runs, so the switch acts on
                // the interaction this call started with. The error logs read
                // StateManager.Interaction afresh and may show a later value.
                _currentInteraction = StateManager.Interaction;
                // A failure in the activity's own handler is logged, and the automation step below
                // still runs for this call.
                try
                {
                    base.Introduction_State();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0x0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Interaction 0 of state 1 resets the automation state, so each run of the
                        // introduction starts again by clicking the character outline.
                        _automation.State = ActivityAutomationState.GoToCorrectChoice;

                        // The extra graphics are loaded only outside GUI mode and only for data
                        // set 1.
                        if (_automationDetector.IsGUIMode == false)
                        {
                            if (DataSet == 1)
                            {
                                {
                                    InitializeGraphic("neutral_set_s4");
                                    InitializeGraphic("neutral_set_s5");
                                    InitializeGraphic("neutral_set_s6");
                                    InitializeGraphic("neutral_set_s7");
                                    InitializeGraphic("neutral_set_s8");
                                    InitializeGraphic("neutral_set_s9");
                                    InitializeGraphic("neutral_set_s10");
                                    InitializeGraphic("neutral_set_s11");
                                    InitializeGraphic("neutral_set_s12");
                                    InitializeGraphic("neutral_set_s13");
                                    InitializeGraphic("neutral_set_s14");

                                    InitializeGraphic("pointing_prop_set_f1");
                                    InitializeGraphic("pointing_prop_set_f2");
                                    InitializeGraphic("pointing_prop_set_f3");
                                    InitializeGraphic("pointing_prop_set_m1");
                                    InitializeGraphic("pointing_prop_set_m2");
                                    InitializeGraphic("pointing_prop_set_m3");
                                    InitializeGraphic("pointing_prop_set_s1");
                                    InitializeGraphic("pointing_prop_set_s2");
                                    InitializeGraphic("pointing_prop_set_s3");
                                }
                            }
                        }


                        break;
                    // Interaction 0xA (10) is the checkpoint registered as "1.10".
                    case 0xA:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                // Catches failures in the automation logic, including ProcessPage, so that a
                // test-side exception is logged and does not spread out of the state callback.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [AutoState(0x2)]
        public void State2()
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
                    // Same pattern as State1: the base view handler runs first, then interaction 0
                    // checks the flow and interaction 3 ("2.3") drives the page.
                    base.View_Character_State();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0x0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 0x3:

                        ProcessPage(StateManager.State, _currentInteraction);

                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [AutoState(0x3)]
        public void State3()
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
                    // Interaction 5 here matches the "3.5" checkpoint.
                    base.Record_Intro_State();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0x0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 0x5:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [AutoState(0x4)]
        public void State4()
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
                    // Interaction 5 here matches the "4.5" checkpoint.
                    base.Record_Phrase_State();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0x0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 0x5:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [AutoState(0x5)]
        public void State5()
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
                    // Interaction 4 here matches the "5.4" checkpoint.
                    base.Prompt_Listen_State();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0x0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 0x4:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [AutoState(0x6)]
        public void State6()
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
                    base.Listen_State();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0x0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Entering state 6 switches the automation into RecordPlayAgain, so the
                        // ProcessPage call at interaction 7 ("6.7") decides between a second
                        // recording and ending.
                        _automation.State = ActivityAutomationState.RecordPlayAgain;
                        break;
                    case 0x7:
                        
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Each call moves at most one step. The click cases wait until enough time has passed, and
        /// the other cases only set the next automation state, so a full sequence takes several
        /// calls across interactions.
        /// </summary>
        void ProcessPage(Int32 state, Int32 interaction)
        {
            // Every ProcessPage call also checks off the flow pair it was called with, in addition
            // to the interaction-0 checks in the state methods.
            _automation.VerifyFlow(state, interaction);
            switch (_automation.State)
            {
                case ActivityAutomationState.GoToCorrectChoice:
                    // For example, if _started is 10:00:00.000 and now is 10:00:00.400, 400 ms is
                    // under 1000, so nothing is clicked and a later call tries again.
                    System.TimeSpan mouseDownTime = _dateTime.Now - _started;
                    if (mouseDownTime.TotalMilliseconds >= 1000)
                    {
                        string message = string.Format("Clicking on: {0}", base.OutlineCharacterGraphic.MediaName);
                        _logger.Info(message);
                        _automation.Controller.ClickOnSprite(base.OutlineCharacterGraphic,
                                                         true);
                        // After the click the state goes to ReleaseWrongMouse, so the next call
                        // lets go of the button before the state moves on.
                        _automation.State = ActivityAutomationState.ReleaseWrongMouse;
                        _started = _dateTime.Now;
                    }
                    break;

                case ActivityAutomationState.Move:
                    // The index goes past CharacterCount before the done button is used. With
                    // CharacterCount 3, index 3 still loops back and becomes 4, and the next Move
                    // with index 4 goes to DoneButton.
                    if (_characterIndex > CharacterCount)
                    {
                        _automation.State = ActivityAutomationState.DoneButton;
                    }
                    else
                    {
                        _automation.State = ActivityAutomationState.GoToCorrectChoice;
                        _characterIndex++;
                    }
                    break;

                case ActivityAutomationState.DoneButton:
                    // With DataSet 5 and CharacterCount 3, 5 % 3 = 2, so the divisor is 2: index 4
                    // leads to DoDoneButton and index 3 loops back. With DataSet 6, 6 % 3 = 0, so
                    // the divisor falls back to 1 and every index matches.
                    int divisor = DataSet % CharacterCount == 0 
                        ? 1 : DataSet % CharacterCount;
                        
                    if (_characterIndex % divisor == 0)
                    {
                        _automation.State = ActivityAutomationState.DoDoneButton;
                    }
                    else
                    {
                        _automation.State = ActivityAutomationState.GoToCorrectChoice;
                        _characterIndex++;
                    }
                    break;

                case ActivityAutomationState.DoDoneButton:
                    mouseDownTime = _dateTime.Now - _started;
                    if (mouseDownTime.TotalMilliseconds >= 1000)
                    {
                        string message = string.Format("Clicking on: {0}", base.DoneButton.MediaName);
                        _logger.Info(message);
                        _automation.Controller.ClickOnSprite(base.DoneButton,
                                                         true);
                        _automation.State = ActivityAutomationState.ReleaseWrongMouse;
                        _started = _dateTime.Now;
                    }
                    break;

                case ActivityAutomationState.DoRecordButton:
                    mouseDownTime = _dateTime.Now - _started;
                    if (mouseDownTime.TotalMilliseconds >= 1000)
                    {
                        string message = string.Format("Clicking on: {0}", base.RecordButton.MediaName);
                        _logger.Info(message);
                        _automation.Controller.ClickOnSprite(base.RecordButton,
                                                         true);
                        _automation.State = ActivityAutomationState.ReleaseWrongMouse;
                        _started = _dateTime.Now;
                    }
                    break;


                case ActivityAutomationState.DoStopButton:
                    mouseDownTime = _dateTime.Now - _started;
                    // The stop button waits more than 5000 ms, not 1000, so a recording runs for
                    // over five seconds before it is stopped; exactly 5000 ms does not yet click.
                    if (mouseDownTime.TotalMilliseconds > 5000)
                    {
                        string message = string.Format("Clicking on: {0}", base.StopButton.MediaName);
                        _logger.Info(message);
                        _automation.Controller.ClickOnSprite(base.StopButton,
                                                         true);
                        _automation.State = ActivityAutomationState.ReleaseWrongMouse;
                        _started = _dateTime.Now;
                    } 
                    break;


                case ActivityAutomationState.DoPlayButton:
                    mouseDownTime = _dateTime.Now - _started;
                    if (mouseDownTime.TotalMilliseconds >= 1000)
                    {
                        string message = string.Format("Clicking on: {0}", base.PlayButton.MediaName);
                        _logger.Info(message);
                        _automation.Controller.ClickOnSprite(base.PlayButton,
                                                         true);
                        _automation.State = ActivityAutomationState.ReleaseWrongMouse;
                        _started = _dateTime.Now;
                    }
                    break;

                case ActivityAutomationState.ReleaseWrongMouse:
                    // Releases mouse button 0 and then moves on to one enum value past whatever
                    // PreviousState leaves. The next step is therefore decided by the state
                    // history and by the order of ActivityAutomationState.
                    _automation.Controller.ReleaseMouseButton(0);
                    _automation.PreviousState();
                    _automation.State = _automation.State + 1;
                    break;
                case ActivityAutomationState.SpoolImageUpdate:
                    // This case only logs and leaves the state unchanged, so each later call logs
                    // again until something else changes the state.
                    _logger.Info("Screenshot spool");
                    break;


                case ActivityAutomationState.RecordPlayAgain:
                    // Data sets divisible by 3, such as 3 or 6, record and play once more before
                    // ending. DataSet 4 goes straight to End, and so does the second pass, because
                    // _secondPlay is then true.
                    if (DataSet%3 == 0 && _secondPlay == false)
                    {
                        _logger.Info("Record and Play again");
                        _automation.State = ActivityAutomationState.DoRecordButton;
                        _secondPlay = true;
                    }
                    else
                    {
                        _automation.State = ActivityAutomationState.End;
                    }
                    break;

                case ActivityAutomationState.Close:
                    _automation.State = ActivityAutomationState.End;
                    break;

                case ActivityAutomationState.End:
                    // The final flow check takes the verdict so far and returns the new one, so a
                    // failure already recorded reaches it as false.
                    _passed = _automation.VerifyFlowAtEnd(_passed);
                    // End, PostFinalResult and StartNextActivity advance by adding one to the
                    // enum, so their order in ActivityAutomationState decides what runs next.
                    _automation.State = _automation.State + 1;
                    break;
                case ActivityAutomationState.PostFinalResult:
                    _logger.Info("PostFinalResult");
                    _automation.PostFinalResult(_passed);
                    _automation.State = _automation.State + 1;
                    break;
                case ActivityAutomationState.StartNextActivity:
                    // The state is not changed here, so any further ProcessPage call would call
                    // AutomationLetsGo again.
                    _automation.AutomationLetsGo(this);
                    break;
            }

        }
    }
}
