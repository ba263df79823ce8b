/*
 * Drives the MegaMazels activity through automated runs by overriding its numbered states. Each
 * override runs the base state step and then acts on the interaction number that was read before
 * that step: tapping mazels, dragging one onto the target, or scoring the attempt. A flow table
 * built in the constructor lists the state entries a run should reach, and Random mode, state 10
 * and state 12 add keys as events happen. SetResult picks which of three choices to drag for each
 * mode, and WalkMazel carries the drag across calls. States 4, 6 and 7 score attempts into
 * _passed, which state 13 checks against the flow and posts once.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.MegaMazels;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_MegaMazels
{
    using AutomationModeAttribute = Imagine.Interface.Attributes.AutomationModeAttribute;

    /// <summary>
    /// The same class runs in MegaMazel, AllCorrect and Random mode, and the mode changes both the
    /// flow table and which mazel gets dragged.
    /// </summary>
    [AutomationModeAttribute(TestModes.MegaMazel, true)]
    [AutomationModeAttribute(TestModes.AllCorrect, true)]
    [AutomationModeAttribute(TestModes.Random, true)]
    [AutomationActivityTestAttribute]
    public class Test_MegaMazels : Imagine.Activities.MegaMazels.MegaMazels
    {
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Interaction number captured at the top of each state call, before the base step runs, so
        /// each switch acts on the interaction the call began in even if the base step changes it;
        /// -1 until the first state call.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true; Result_Test and Passthrough_Test only set it to false, and state 13
        /// replaces it with the result of VerifyFlowAtEnd before posting.
        /// </summary>
        private bool _passed = true;
        private readonly IAutomationDetector _automationDetector;
        /// <summary>
        /// Gates the state 3 taps and drags: work there starts only once 850 ms have passed since
        /// this was last set by state entry, a finished tap or a finished drag.
        /// </summary>
        private DateTime _startTime;
        private readonly IDateTime _dateTime;
        /// <summary>
        /// Set once the final result is posted in state 13, so later calls at that interaction do
        /// not post a second time.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Script taken from the automation on entry to state 1; it stays null when no script
        /// exists or the test type includes the Sequence flag.
        /// </summary>
        private Dictionary<string, object> listScriptString;


        /// <summary>
        /// setFlow reads _automation, _logger and the base DataSet, so it has to run after both
        /// fields are assigned.
        /// </summary>
        public Test_MegaMazels(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory, IAutomation auto, IAutomationDetector automationDetector, IDateTime dateTime) : base(dependencies, progressDotsFactory)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _dateTime = dateTime;
            _automation.SetupAutomation(this, true);
            _automationDetector = automationDetector;
            setFlow();
        }

        #region Automation States

        #region State 1

        /// <summary>
        /// Every active state override has this shape: end the activity when the automation asks
        /// for it, run the base step in its own try so its failures are logged as activity errors,
        /// then run the automation actions inside an outer try that logs automation errors.
        /// </summary>
        [State(1)]
        public void State1()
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
                    State1_Introduction();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:	//	When we enter state #1, interaction 0, we can check our current state.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // The bitwise test keeps the script only when the Sequence bit is absent
                        // from TestType; if TestType contains Sequence, the else branch only logs.
                        if (_automation.Script != null && (_automation.TestType & TestTypes.Sequence) != TestTypes.Sequence)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script NOT NULL", false);
                            listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script IS NULL", false);
                        }

                        if (listScriptString != null)
                        {
                            if (listScriptString.Count > 1)
                                _logger.Info("@@@@ DEBUG @@@@ - listScriptString.Count = (" + listScriptString.Count + ")", false);
                        }
                        else
                        {
                            _logger.Info("**** DEBUG **** listScriptString = null", false);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion State 1

        #region State 2

        /// <summary>
        /// State 2 has no interaction-specific actions, so it hands the base blending step to
        /// EmptyAutomationState together with the current state and interaction.
        /// </summary>
        [State(2)]
        public void State2()
        {
            _automation.EmptyAutomationState(State2_Blending, StateManager.State, StateManager.Interaction);
        }

        #endregion State 2

        #region State 3

        /// <summary>
        /// Index of the next of the three mazels to tap in state 3 (and in state 30, interaction
        /// 4); TapMazel advances it, and state 4 resets it to 0 after each scored question.
        /// </summary>
        private int _clickMazelsIndex;

        /// <summary>
        /// Follows the audio events of tapped mazels; while it is true TapMazel does nothing, so
        /// the next tap waits until the sound stops.
        /// </summary>
        private bool _audioPlaying;
        /// <summary>
        /// Once true, SetResult leaves the index alone until ResetAnswerSet clears the flag on
        /// entry to state 3 or state 6, or at interaction 3 of state 7.
        /// </summary>
        private bool answerSet;
        /// <summary>
        /// Counts SetResult calls for the current drag; it is reset to 0 when a drag ends and on
        /// entry to state 6, so each attempt picks its answer once.
        /// </summary>
        private int _timesThrough_setResult;
        /// <summary>
        /// Index into Test_MazelChoices of the mazel to drag; Result_Test treats 0 as the correct
        /// answer.
        /// </summary>
        private int _resultIndex;
        /// <summary>
        /// Drags finished for the current question; Passthrough_Test checks it in MegaMazel mode,
        /// and state 4 resets it to 0.
        /// </summary>
        private int _numberOfTries;

        /// <summary>
        /// Picks the next mazel index for the test mode, at most once until answerSet is cleared.
        /// MegaMazel moves 0 to 1, 1 to 2 and 2 to 1. A question that starts at 0 drags choice 1 in
        /// state 3 and choice 2 in state 6; state 7 then forces choice 0, so the correct answer
        /// lands on the third try. Modes without a case leave the index unchanged.
        /// </summary>
        private void SetResult(ref int index)
        {
            if (answerSet != true)
            {
                answerSet = true;
                switch (_automation.TestMode)
                {
                    case TestModes.AllCorrect:
                        {
                            index = 0;
                            break;
                        }
                    case TestModes.MegaMazel:
                        {
                            if (index == 0)
                            {
                                index = 1;
                            }
                            else if (index == 1)
                            {
                                index = 2;
                            }
                            else if (index == 2)
                            {
                                index = 1;
                            }
                            break;
                        }
                    case TestModes.Random:
                        {
                            // Next(0, 2) returns 0 or 1, so about half the time the correct choice
                            // 0 is kept; on 1 the index advances exactly as in MegaMazel mode.
                            if (RandomHelper(_randomInt, max: 2, min: 0) == 0)
                            {
                                index = 0;
                            }
                            else
                            {
                                if (index == 0)
                                {
                                    index = 1;
                                }
                                else if (index == 1)
                                {
                                    index = 2;
                                }
                                else if (index == 2)
                                {
                                    index = 1;
                                }
                            }
                            break;
                        }
                }
            }
        }

        private readonly Random _randomInt = new Random();
        private bool _mousePressed;
        private bool _mouseWalkDone;
        /// <summary>
        /// Current pointer position during a drag; WalkToPoint updates it by reference on each
        /// call, so it must live in a field to persist between state calls.
        /// </summary>
        private Point fromPoint;
        /// <summary>
        /// Center of the drop zone, fixed when the drag starts.
        /// </summary>
        private Point toPoint;


        /// <summary>
        /// Returns a value from min inclusive to max exclusive; for example, min 0 and max 2 yields
        /// 0 or 1.
        /// </summary>
        private int RandomHelper(Random range, int max, int min = 0)
        {
            return range.Next(min, max);
        }

        /// <summary>
        /// Builds the flow table, whose keys have the form "state.0" and all map to false. Every
        /// run lists states 1, 2, 3, 4, 5, 8, 10 and 13; DataSet 1 adds 30 and 11, and other data
        /// sets add 31. For example, AllCorrect with DataSet 2 then adds 11, and MegaMazel with
        /// DataSet 1 ends with 30, 11, 6 and 7.
        /// </summary>
        private void setFlow()
        {
            _logger.Info(">>>>>>>>>>>>>>>>>>>>>>>> Set Flow <<<<<<<<<<<<<<<<<<<<<<<<<<", false);
            _automation.Flow.Add(string.Format("{0}.0", 1), false);
            _automation.Flow.Add(string.Format("{0}.0", 2), false);
            _automation.Flow.Add(string.Format("{0}.0", 3), false);
            _automation.Flow.Add(string.Format("{0}.0", 4), false);
            _automation.Flow.Add(string.Format("{0}.0", 5), false);
            _automation.Flow.Add(string.Format("{0}.0", 8), false);
            _automation.Flow.Add(string.Format("{0}.0", 10), false);
            _automation.Flow.Add(string.Format("{0}.0", 13), false);

            if (DataSet == 1)
            {
                _automation.Flow.Add(string.Format("{0}.0", 30), false);
                _automation.Flow.Add(string.Format("{0}.0", 11), false);
            }
            else
            {
                _automation.Flow.Add(string.Format("{0}.0", 31), false);
            }

            // DataSet 1 already added key 11 above, so the DataSet >= 2 test stops AllCorrect mode
            // from adding it a second time.
            if ((_automation.TestMode == TestModes.AllCorrect) && (DataSet >= 2))
            {
                _automation.Flow.Add(string.Format("{0}.0", 11), false);
            }


            // MegaMazel and Scripted runs expect both incorrect states, 6 and 7; Random mode adds
            // them in WalkMazel only when a wrong mazel is dragged.
            if (_automation.TestMode == TestModes.MegaMazel)
            {
                _automation.Flow.Add(string.Format("{0}.0", 6), false);
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
            }

            if (_automation.TestMode == TestModes.Scripted)
            {
                _automation.Flow.Add(string.Format("{0}.0", 6), false);
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
            }
        }

        /// <summary>
        /// Interaction 0 clears the answer and drag flags and starts the timer. At interaction 1,
        /// each pass waits until 850 ms have passed since the last timer reset. It then taps
        /// choices 0, 1 and 2 in order, each tap waiting 850 ms after the previous release. After
        /// that it picks one answer and drags it onto Test_Target over repeated calls.
        /// </summary>
        [State(3)]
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
                    State3_ChooseTheMazel();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:     //	When we enter state #3, interaction 0, we can check our current state.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction); //	Add this line if you want the automation to do a sanity check of it's progress.
                        ResetAnswerSet();
                        SetupForNextWalk(ref _mousePressed, ref _mouseWalkDone);
                        _startTime = _dateTime.Now;
                        break;
                    case 1:

                        #region TNMA n_WalkMazelSlowly activity review code

                        if ((_dateTime.Now - _startTime).TotalMilliseconds > 850)
                        {
                            // Taps use indices 0 to 2, so Test_MazelChoices needs at least three
                            // entries.
                            if (_clickMazelsIndex < 3)
                            {
                                TapMazel(Test_MazelChoices[_clickMazelsIndex], ref _clickMazelsIndex);
                            }
                            else
                            {
                                if (_timesThrough_setResult < 1)
                                {
                                    _timesThrough_setResult++;
                                    SetResult(ref _resultIndex);
                                }

                                // In Scripted mode the script's answer for the target word
                                // replaces the SetResult choice: a true answer drags choice 0,
                                // anything else drags choice 1.
                                if (_automation.TestMode == TestModes.Scripted)
                                {
                                    if (_automation.GetAnswer(Test_CurrentWordData.TargetWord))
                                    {
                                        _resultIndex = 0;
                                    }
                                    else
                                    {
                                        _resultIndex = 1;
                                    }
                                }

                                // WalkMazel runs on every interaction-1 pass after the taps; its
                                // first call presses on the mazel and later calls move the
                                // pointer.
                                WalkMazel(Test_MazelChoices[_resultIndex], Test_Target, ref _resultIndex, ref _numberOfTries, ref _mousePressed, ref _mouseWalkDone);
                            }
                        }

                        #endregion TNMA n_WalkMazelSlowly activity review code

                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion State 3

        #region State 30

        /// <summary>
        /// At interaction 4 the full tutorial reuses TapMazel to tap the three choices with no 850
        /// ms wait. Once the index reaches 3 here, state 3 skips its taps until state 4 resets the
        /// index.
        /// </summary>
        [State(30)]
        public void State30()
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
                    State30_FullTutorialForChoosingTheMazel();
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

                    case 4:
                        if (_clickMazelsIndex < 3) { TapMazel(Test_MazelChoices[_clickMazelsIndex], ref _clickMazelsIndex); }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion State 30

        #region state 31

        /// <summary>
        /// State 31 has no interaction-specific actions and passes the base partial-tutorial step
        /// to EmptyAutomationState.
        /// </summary>
        [State(31)]
        public void State31()
        {
            _automation.EmptyAutomationState(State31_PartialTutorialForChoosingTheMazel, StateManager.State, StateManager.Interaction);
        }

        #endregion state 31

        private void a_Stopped(object sender, AudioEventArgs e)
        {
            _audioPlaying = false;
        }

        private void a_Started(object sender, AudioEventArgs e)
        {
            _audioPlaying = true;
        }

        /// <summary>
        /// Taps one mazel over two calls. While no click is being processed, it clicks the mazel's
        /// button sprite. On a later call, with that click still being processed, it advances
        /// index, restarts the 850 ms timer and releases the mouse. The audio handlers keep
        /// _audioPlaying current, so nothing happens while the mazel's sound plays.
        /// </summary>
        private void TapMazel(Mazel mazel, ref int index)
        {
            mazel.Audio.Stopped += a_Stopped;
            mazel.Audio.Started += a_Started;

            if (_audioPlaying == false)
            {
                if (_automation.Controller.IsProcessingClick == false)
                {
                    Point _temp = new Point(
                        mazel.X + mazel.Width / 2,
                        mazel.Y + mazel.Height / 2);
                    _automation.Controller.ClickOnSprite(mazel.ButtonSprite, true);
                }
                else
                {
                    index++;
                    _startTime = _dateTime.Now;
                    _automation.Controller.ReleaseMouseButton(0);
                }
            }
        }

        /// <summary>
        /// Drags a mazel onto dropZone across several calls. The first call, with both flags false,
        /// releases any click in progress, records the two centers and presses on the mazel. Each
        /// later call moves fromPoint toward toPoint through WalkToPoint. When WalkToPoint reports
        /// arrival, the button is released, the try is counted, the timer restarts and SetResult
        /// may run again. SetupForNextWalk must clear both flags before another drag can start.
        /// </summary>
        private void WalkMazel(Mazel mazel, ISprite dropZone, ref int index, ref int numberOfTries, ref bool mousePressed, ref bool mouseWalkDone)
        {
            // In Random mode a wrong pick adds the matching incorrect state to the expected flow:
            // index 1 adds key 6 and index 2 adds key 7, and each key is checked first so it is
            // added at most once.
            if (index == 1 && (_automation.TestMode == TestModes.Random) && !_automation.Flow.ContainsKey(string.Format("{0}.0", 6)))
            {
                _automation.Flow.Add(string.Format("{0}.0", 6), false);
            }

            if (index == 2 && (_automation.TestMode == TestModes.Random) && !_automation.Flow.ContainsKey(string.Format("{0}.0", 7)))
            {
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
            }

            if (mousePressed != true && mouseWalkDone != true)
            {
                if (_automation.Controller.IsProcessingClick)
                {
                    _automation.Controller.ReleaseMouseButton(0, false);
                }

                fromPoint = new Point(mazel.X + mazel.Width / 2, mazel.Y + mazel.Height / 2);
                // Example: a drop zone at X 300 with Width 81 gives a center X of 340.5; dividing
                // by 2d keeps the half unit.
                toPoint = new Point(
                    ((IVisibleComponent)dropZone).X + dropZone.Width / 2d,
                    ((IVisibleComponent)dropZone).Y + dropZone.Height / 2d);

                _automation.Controller.ClickOnSprite(mazel);
                mousePressed = true;
            }
            else
            {
                if (mousePressed && mouseWalkDone != true)
                {
                    if (_automation.Controller.WalkToPoint(ref fromPoint, toPoint))
                    {
                        mouseWalkDone = true;
                        _startTime = _dateTime.Now;
                        _automation.Controller.ReleaseMouseButton(0);
                        numberOfTries++;
                        _timesThrough_setResult = 0;
                    }
                }
            }
        }

        private void SetupForNextWalk(ref bool mousePressed, ref bool mouseWalkDone)
        {
            mousePressed = false;
            mouseWalkDone = false;
        }

        private void ResetAnswerSet()
        {
            answerSet = false;
        }

        #endregion State 3

        #region State 4

        [State(4)]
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
                    State4_Correct();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: //	When we enter state #4, interaction 0, we can check our current state.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction); //	Add this line if you want the automation to do a sanity check of it's progress.
                        break;

                    // Scores the attempt that reached the correct state, then resets the try count
                    // and tap index so the next question starts over from tapping. In MegaMazel
                    // mode, 3 tries pass both checks, while 2 tries make Passthrough_Test fail the
                    // run.
                    case 1:
                        _logger.Info("@@@@ DEBUG @@@@ - (" + StateManager.State + "," + _resultIndex + "," + _passed + ").", false);
                        Result_Test(StateManager.State, _resultIndex, ref _passed);
                        Passthrough_Test(StateManager.State, _automation.TestMode, ref _passed, _numberOfTries);
                        _numberOfTries = 0;
                        _clickMazelsIndex = 0;
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion State 4

        #region State 5

        /// <summary>
        /// The base qualifier is required: this method has the same name, so the unqualified name
        /// would point the delegate back at this method instead of the base step.
        /// </summary>
        [State(5)]
        public void State5_WrapUpQuestion()
        {
            _automation.EmptyAutomationState(base.State5_WrapUpQuestion, StateManager.State, StateManager.Interaction);
        }

        #endregion State 5

        #region State 6

        /// <summary>
        /// Interaction 0 scores the first wrong drag and clears the answer and drag state.
        /// Interaction 4 picks a new answer and drags it. In MegaMazel mode, index 1 becomes 2
        /// here. Scripted mode uses 0 for a true answer and 2 otherwise.
        /// </summary>
        [State(6)]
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
                    State6_1stIncorrect();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _logger.Info("@@@@ DEBUG @@@@ - (" + StateManager.State + "," + _resultIndex + "," + _passed + ").", false);
                        // The answer flag has to be cleared here so that SetResult can pick a new
                        // index at interaction 4.
                        ResetAnswerSet();
                        Result_Test(StateManager.State, _resultIndex, ref _passed);
                        Passthrough_Test(StateManager.State, _automation.TestMode, ref _passed, _numberOfTries);
                        _timesThrough_setResult = 0;
                        SetupForNextWalk(ref _mousePressed, ref _mouseWalkDone);
                        break;
                    case 4:
                        if (_timesThrough_setResult < 1)
                        {
                            _timesThrough_setResult++;
                            SetResult(ref _resultIndex);
                        }

                        if (_automation.TestMode == TestModes.Scripted)
                        {
                            if (_automation.GetAnswer(Test_CurrentWordData.TargetWord))
                            {
                                _resultIndex = 0;
                            }
                            else
                            {
                                _resultIndex = 2;
                            }
                        }

                        WalkMazel(Test_MazelChoices[_resultIndex], Test_Target, ref _resultIndex, ref _numberOfTries, ref _mousePressed, ref _mouseWalkDone);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion State 6

        #region State 7

        /// <summary>
        /// Interaction 3 scores the second wrong drag and clears the flags. Interaction 4 drags
        /// choice 0, because _resultIndex is set to 0 just before WalkMazel, which completes the
        /// third MegaMazel try.
        /// </summary>
        [State(7)]
        public void State7()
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
                    State7_2ndIncorrect();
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

                    case 3:
                        _logger.Info("@@@@ DEBUG @@@@ - (" + StateManager.State + "," + _resultIndex + "," + _passed + ").", false);
                        ResetAnswerSet();
                        Result_Test(StateManager.State, _resultIndex, ref _passed);
                        Passthrough_Test(StateManager.State, _automation.TestMode, ref _passed, _numberOfTries);
                        SetupForNextWalk(ref _mousePressed, ref _mouseWalkDone);
                        break;

                    case 4:
                        if (_automation.TestMode == TestModes.Scripted)
                        {
                            if (_automation.GetAnswer(Test_CurrentWordData.TargetWord))
                            {
                                _resultIndex = 0;
                            }
                            else
                            {
                                _resultIndex = 1;
                            }
                        }

                        _resultIndex = 0;
                        WalkMazel(Test_MazelChoices[_resultIndex], Test_Target, ref _resultIndex, ref _numberOfTries, ref _mousePressed, ref _mouseWalkDone);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion State 7

        #region State 8

        [State(8)]
        public void State8()
        {
            _automation.EmptyAutomationState(State8_ReviewWords, StateManager.State, StateManager.Interaction);
        }

        #endregion State 8

        #region State 9

        [State(9)]
        public void State9()
        {
            _automation.EmptyAutomationState(State9_Translation, StateManager.State, StateManager.Interaction);
        }

        #endregion State 9

        #region State 10

        [State(10)]
        public void State10()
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
                    State10_MazelShelf();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: //	When we enter state #10, interaction 0, we can check our current state.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction); //	Add this line if you want the automation to do a sanity check of it's progress.

                        break;

                    case 3:
                        // Only Random mode adds key 11 here, because setFlow covers AllCorrect
                        // mode and DataSet 1. The ContainsKey check matters for DataSet 1 runs,
                        // where key 11 is already present.
                        if (Test_overallIncorrectCount < 2 && (_automation.TestMode == TestModes.Random) && !_automation.Flow.ContainsKey(string.Format("{0}.0", 11)))
                        {
                            //If the user got 0 or 1 incorrect, add it
                            _automation.Flow.Add(string.Format("{0}.0", 11), false); //If there is supposed to be mega mazel button tutorial, add it.
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion State 10

        #region State 11

        [State(11)]
        public void State11()
        {
            _automation.EmptyAutomationState(State11_AnimateNewMazels, StateManager.State, StateManager.Interaction);
        }

        #endregion State 11

        #region State 12

        [State(12)]
        public void State12()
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
                    State12_LevelUp();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: //	When we enter state #12, interaction 0, we can check our current state
                        // Key 12 joins the flow only when this state is reached with
                        // Test_mazelsEared at least 22 and Test_megaMazelsEarned below 7, and
                        // VerifyFlow runs only in that case.
                        if (Test_mazelsEared >= 22 && Test_megaMazelsEarned < 7)
                        {
                            if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 12)))
                            {
                                _automation.Flow.Add(string.Format("{0}.0", 12), false);
                            }
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion State 12

        #region State 13

        [State(13)]
        public void State13()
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
                    State13_LetsGo();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: //	When we enter state #13, interaction #0, we can check our current state.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);//	Add this line if you want the automation to do a sanity check of it's progress.
                        // Outside GUI mode, the two translate button graphics are initialized
                        // hidden before the run finishes.
                        if (_automationDetector.IsGUIMode == false)
                        {
                            AccountForSpecialAudioFilesThatAreNotUsedYet();
                        }
                        break;
                    case 3:
                        // The first interaction-3 call computes the final result from the flow
                        // check, logs it and posts it. Later calls at interaction 3 find _posted
                        // set and call AutomationLetsGo instead.
                        if (_posted == false)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet, false);
                            _posted = true;
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        private void AccountForSpecialAudioFilesThatAreNotUsedYet()
        {
            var tempList = new List<string>
                           {
                               "translate_button", "translate_button_clicked"
                           };

            for (int i = 0; i < tempList.Count; i++)
            {
                InitializeGraphic(tempList[i], null, visible: false);
            }
        }

        #endregion State 13

        #region RewardScreenState -9999

        [State(-9999)]
        public void RewardScreenState()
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
                    base.RewardScreenState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    // The reward screen is left through AutomationLetsGo only when a call begins
                    // at interaction 43.
                    case 43: //	When we enter the reward screen state, interaction 43, we can check our current state.
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion RewardScreenState -9999

        #region Helpful_methods

        /// <summary>
        /// Checks the run's path against the test mode. AllCorrect fails when scoring happens in
        /// state 5 or 6. MegaMazel fails when state 4 is reached after any try count other than 3;
        /// for example, 1 try fails and 3 tries pass. Other modes are not checked here.
        /// </summary>
        private void Passthrough_Test(int currentState, TestModes mode, ref bool passed, int attemptNumber)
        {
            if (mode == TestModes.AllCorrect)
            {
                if ((currentState == 5) || (currentState == 6))
                {
                    _logger.Error("Chose an incorrect answer on an \"all correct\" passthrough.");
                    passed = false;
                }
            }
            else if (mode == TestModes.MegaMazel)
            {
                if ((attemptNumber != 3) && (currentState == 4))
                {
                    _logger.Error("Should only get correct answer on third try, but instead got it on attempt #" + attemptNumber);
                    passed = false;
                }
            }
        }

        /// <summary>
        /// Compares the dragged index with the state reached. In state 4, any index other than 0
        /// fails the run, and in state 5 or 6, index 0 fails it. Other states, including 7, are not
        /// checked, so (6, 2) passes while (4, 1) fails.
        /// </summary>
        private void Result_Test(int currentState, int index, ref bool passed)
        {
            if (currentState == 4)
            {
                if (index != 0)
                {
                    _logger.Error("Intended to click on incorrect answer, but went to correct state");
                    passed = false;
                }
            }
            else if (currentState == 5 || currentState == 6)
            {
                if (index == 0)
                {
                    _logger.Error("Intended to click on correct answer, but went to incorrect state");
                    passed = false;
                }
            }
        }

        #endregion Helpful_methods
    }
}
