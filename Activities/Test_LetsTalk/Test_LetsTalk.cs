/*
 * Scripts an automated run of the LetsTalk activity. Each state method first runs the matching
 * base state and logs any exception from it as an activity error. It then acts on the interaction
 * number the state was entered with, and logs its own failures as automation errors.
 * ChooseWhatToDo steps a click counter kept in _automation.State through two screen clicks and two
 * camera clicks, then verifies the flow, posts the final result once and hands off to
 * AutomationLetsGo. Watch and Practice time scene 1 and scene 2 against their video durations, and
 * every timing failure clears the shared _passed flag.
 */
using System;
using Imagine.Activities.LetsTalk;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Imagine.Activities.Test_LetsTalk
{
    public class Test_LetsTalk : LetsTalk.LetsTalk
    {
        /// <summary>
        /// Tolerance in milliseconds on either side of a scene's video duration. For a 60000 ms
        /// scene, elapsed times from 42000 to 78000 ms pass. A scene shorter than 18000 ms gets a
        /// negative minimum, so it can only fail as too long.
        /// </summary>
        private const int TimeBuffer = 18000;
        private readonly IAutomation _automation;
        private readonly IAutomationDetector _automationDetector;
        private readonly ILogger _logger;
        /// <summary>
        /// Interaction number captured at the start of each state, before the base method runs, so
        /// the switch acts on the interaction the call began in.
        /// </summary>
        private int _currentInteraction = -1;
        private bool _letsGo // validate if its exit time
        {
            get { return _automation.EndTest; }
            set { _automation.EndTest = value ; }
        }
        /// <summary>
        /// Starts true and is set false by a failed timing check. VerifyFlowAtEnd then receives it,
        /// and its return value is what gets logged and posted.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Guards PostFinalResult so the result is posted at most once.
        /// </summary>
        private bool posted = false;
        /// <summary>
        /// Cleared once the camera-click steps begin in ChooseWhatToDo, which switches off the
        /// scene 1 timing check in Watch.
        /// </summary>
        private bool _validateScene1 = true;
        private bool _validateScene2 = true;
        /// <summary>
        /// Injected clock; every timing read in this class goes through it.
        /// </summary>
        private IDateTime _dateTime;
        /// <summary>
        /// Start of the scene being timed. It is set at construction and reset at interaction 2 of
        /// both Watch and Practice, so the two scenes share it.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Set to true to log per-interaction traces; the final result line is logged either way.
        /// </summary>
        private bool printDebug = false;
        /// <summary>
        /// Scene lengths in milliseconds, read at interaction 3. If interaction 4 comes without
        /// them, the accepted range is just -18000 to 18000 ms.
        /// </summary>
        private double _expectedScene1Duration = 0.00;
        private double _expectedScene2Duration = 0.00;

        /// <summary>
        /// Wires the automation to this activity and resets its click counter to 0 so
        /// ChooseWhatToDo starts with the screen click. It then stamps a provisional start time and
        /// registers the expected flow.
        /// </summary>
        public Test_LetsTalk(ActivityDependencies dependencies, IAutomation auto, IDateTime datetime, IAutomationDetector automationDetector)
            : base(dependencies)
        {
            _automation = auto;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;

            _automation.SetupAutomation(this);
            _automation.State = 0;
            _dateTime = datetime;
            _startTime = _dateTime.Now;
            setFlow();
        }
        #region States
        /// <summary>
        /// No scripted input here. The base Introduction is handed to EmptyAutomationState along
        /// with the current state and interaction.
        /// </summary>
        [State(1)]
        public new void Introduction()
        {
            _automation.EmptyAutomationState(base.Introduction, StateManager.State, StateManager.Interaction);
        }

        [State(2)] 
        public new void ChooseWhatToDo()
        {
            // When the automation reports that the activity should end, leave it instead of
            // running the state.
            if (_automation.CheckToEndActivity()) { 
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    // The inner try keeps an exception from the base state from skipping the
                    // scripted step below. Such an exception is logged as an activity error, not
                    // an automation error.
                    try
                    {
                        base.ChooseWhatToDo();
                    }
                    catch(Exception exception)
                    {
                        _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {
                        case 0:
                            // Passes this state number with interaction 0 to VerifyFlow, matching
                            // the "N.0" entries registered in setFlow.
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 2:
                            // Each call does one step. If a click is being processed, it is
                            // released, the counter goes up and the switch is left; otherwise a
                            // new click on the sprite is started. Counter values 0 and 1 click the
                            // screen sprite and 2 and 3 the camera sprite, giving click, release,
                            // click, release for each.
                            if(_automation.State == 0 || _automation.State == 1) //first time = 0, back to same screen = 1
                            {
                                if (printDebug)
                                {
                                    _logger.Info(string.Format("    ++++++++     State: ({0}.{1}), automation.state: ({2})     ++++++++", StateManager.State, StateManager.Interaction, _automation.State));
                                }
                                if(_automation.Controller.IsProcessingClick) {
                                    _automation.Controller.ReleaseMouseButton(0);
                                    _automation.State++;
                                    break;
                                }
                                else
                                {
                                    _automation.Controller.ClickOnSprite(Test_Screen);
                                }
                            }
                            if(_automation.State == 2 || _automation.State == 3) //first time = 2, back to same screen = 3
                            {
                                if (printDebug)
                                {
                                    _logger.Info(string.Format("    ++++++++     State: ({0}.{1}), automation.state: ({2})     ++++++++", StateManager.State, StateManager.Interaction, _automation.State));
                                }
                                // From here on, the scene 1 timing check in Watch no longer runs.
                                _validateScene1 = false;
                                if(_automation.Controller.IsProcessingClick) {
                                    _automation.Controller.ReleaseMouseButton(0);
                                    _automation.State++;
                                    break;
                                }
                                else
                                {
                                    _automation.Controller.ClickOnSprite(Test_Camera);
                                }
                            }
                            // There is no break after this block: the counter moves to 5, and the
                            // block below hands off to AutomationLetsGo in the same call.
                            if(_automation.State == 4)
                            {
                                _validateScene1 = false;
                                if(!posted) {
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                    posted = true;
                                    if (printDebug)
                                    {
                                        _logger.Info(string.Format("<><><><><><><><><><> Final state, exiting program - State: ({0}) Interaction: ({1})", StateManager.State, StateManager.Interaction));
                                    }
                                    _logger.Info(string.Format(" [*][*][*][*][*][*]  Final Result = ({0}), Dataset = ({1}), Test mode: ({2}) [*][*][*][*][*][*]", _passed, DataSet, _automation.TestMode.ToString()));
                                    _automation.PostFinalResult(_passed);
                                }
                                _automation.State++;
                                
                            }
                            if(_automation.State == 5) {
                                _automation.AutomationLetsGo(this);
                            }
                            break;
                    }
                }
                catch (Exception exception)
                {
                    _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(3)]
		public new void Watch()
		{
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try
                    {
                        base.Watch();
                    }
                    catch(Exception exception)
                    {
                        _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                    }

                    // Interaction 2 starts the clock and interaction 3 reads the expected length
                    // of Test_Scene1. Interaction 4 checks the elapsed time, but only in GUI mode
                    // and only while _validateScene1 is still set.
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 1:
                            if (printDebug)
                            {
                                _logger.Info(string.Format("    ///\\\\/// Play scene 1 intro (no timer) ///\\\\///")); 
                            }
                            break;
                        case 2:
                            if (printDebug)
                            {
                                _logger.Info(string.Format("    ///\\\\/// SET SCENE1 TIMER HERE ///\\\\///")); 
                            }
                            // Resets the shared start time, so the scene 1 measurement covers
                            // interactions 2 through 4.
                            _startTime = _dateTime.Now;
                            break;
                        case 3:
                            _expectedScene1Duration = Test_Scene1.Duration.TotalMilliseconds;
                            break;
                        case 4:
                            if (printDebug)
                            {
                                _logger.Info(string.Format("    ++++++++     State: ({0}.{1})     ++++++++", StateManager.State, StateManager.Interaction));
                            }
                            if (_validateScene1 && _automationDetector.IsGUIMode)
                            {
                                 validatePlaytimeScene1();
                            }
                            break;
                    }
                }
                catch (Exception exception)
                {
                    _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(4)]
		public new void Practice()
		{
            if(_automation.CheckToEndActivity()) 
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try
                    {
                        base.Practice();
                    }
                    catch(Exception exception)
                    {
                        _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                    }
                    
                    // Same timing script as Watch, but for Test_Scene2. Interaction 2 resets the
                    // shared start time and overwrites the value taken in Watch.
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 1:
                            if (printDebug)
                            {
                                _logger.Info(string.Format("    ///\\\\/// Play scene 2 intro (no timer) ///\\\\///"));
                            }
                            break;
                        case 2:
                            if (printDebug)
                            {
                                _logger.Info(string.Format("    ///\\\\/// SET SCENE2 TIMER HERE ///\\\\///"));
                            }
                            _startTime = _dateTime.Now;
                            break;
                        case 3:
                            _expectedScene2Duration = Test_Scene2.Duration.TotalMilliseconds;
                            break;
                        case 4:
                            if (printDebug)
                            {
                                _logger.Info(string.Format("    ++++++++     State: ({0}.{1})     ++++++++", StateManager.State, StateManager.Interaction));
                            }
                            if (_validateScene2 && _automationDetector.IsGUIMode)
                            {
                                validatePlaytimeScene2();
                            }
                            break;
                    }
                }
                catch (Exception exception)
                {
                    _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
                }
            }
        }
        #endregion

        /// <summary>
        /// Compares the time since _startTime with the scene 1 duration plus or minus TimeBuffer,
        /// and clears _passed if it falls outside. Example: a duration of 30000 ms gives a range of
        /// 12000 to 48000, so an elapsed time of 50000 ms logs "too long" and fails the run.
        /// </summary>
        private void validatePlaytimeScene1()
        {
            if (printDebug) { _logger.Info(string.Format("          ++++++++++ Verify Video Play Time scene 1 ++++++++++")); }
            
            double minExpectedLength = _expectedScene1Duration - TimeBuffer;
            double maxExpectedLength = _expectedScene1Duration + TimeBuffer;
            double actualTimeDifference = (_dateTime.Now - _startTime).TotalMilliseconds;
            
            if (printDebug)
            {
                _logger.Info(string.Format("    ++++++++     Duration of the Scene1 video in milisesonds ({0})    ++++++++", _expectedScene1Duration));
                _logger.Info(string.Format("    ++++++++     Min expected time: ({0}).  Actual time: ({1}).  Max expected time: ({2})     ++++++++", minExpectedLength, actualTimeDifference, maxExpectedLength));
            }
            // Both bounds are tested separately, but at most one can fire because the minimum is
            // always below the maximum.
            if (actualTimeDifference < minExpectedLength)
            {
                _passed = false;
                _logger.Error(string.Format("    @@@@@@ **AUTOMATION TEST FAILED**  - Video playback was too short (GUI mode) - VideoTime = ({0}), expected time = ({1})  @@@@@@@@@@", actualTimeDifference, minExpectedLength));
            }
            if (actualTimeDifference > maxExpectedLength)
            {
                _passed = false;
                _logger.Error(string.Format("    @@@@@@ **AUTOMATION TEST FAILED**  - Video playback was too long (GUI mode) - VideoTime = ({0}), expected time = ({1})  @@@@@@@@@@", actualTimeDifference, maxExpectedLength));
            }
        }

        /// <summary>
        /// Same check as for scene 1, using _expectedScene2Duration with the same _startTime and
        /// TimeBuffer.
        /// </summary>
        private void validatePlaytimeScene2()
        {
            if (printDebug) { _logger.Info(string.Format("          ++++++++++ Verify Video Play Time scene2 ++++++++++")); }
            
            double minExpectedLength = _expectedScene2Duration - TimeBuffer;
            double maxExpectedLength = _expectedScene2Duration + TimeBuffer;
            double actualTimeDifference = (_dateTime.Now - _startTime).TotalMilliseconds;
            
            if (printDebug)
            {
                _logger.Info(string.Format("    ++++++++     Duration of the Scene2 video in milisesonds ({0})    ++++++++", _expectedScene2Duration));
                _logger.Info(string.Format("    ++++++++     Min expected time: ({0}).  Actual time: ({1}).  Max expected time: ({2})     ++++++++", minExpectedLength, actualTimeDifference, maxExpectedLength));
            }
            
            if (actualTimeDifference < minExpectedLength)
            {
                _passed = false;
                _logger.Error(string.Format("    @@@@@@ **AUTOMATION TEST FAILED**  - Video playback was too short (GUI mode) - VideoTime = ({0}), expected time = ({1})  @@@@@@@@@@", actualTimeDifference, minExpectedLength));
            }
            if (actualTimeDifference > maxExpectedLength)
            {
                _passed = false;
                _logger.Error(string.Format("    @@@@@@ **AUTOMATION TEST FAILED**  - Video playback was too long (GUI mode) - VideoTime = ({0}), expected time = ({1})  @@@@@@@@@@", actualTimeDifference, maxExpectedLength));
            }
        }

        /// <summary>
        /// Registers the expected flow as "state.interaction" strings, with one ".0" entry for each
        /// of states 1 to 4. This is the same form in which VerifyFlow is called at interaction 0.
        /// </summary>
        private void setFlow() {
            _logger.Info(">>>>>>>>>>>>>>>>>>>>>>>> Set Flow <<<<<<<<<<<<<<<<<<<<<<<<<<");
			_automation.Flow.Add(string.Format("{0}.0", 1));  //Introduction start
            _automation.Flow.Add(string.Format("{0}.0", 2));  //ChooseWhatToDo() start
            _automation.Flow.Add(string.Format("{0}.0", 3));  //Watch() start
            _automation.Flow.Add(string.Format("{0}.0", 4));  //Practice() start
        }
    }
    
}
