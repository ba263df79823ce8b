/*
 * Drives the MultiDecoder activity automatically for testing. Each [State(n)] method first runs
 * the base activity's logic for that state, then acts on the current StateManager.Interaction by
 * tapping mazels or dragging one onto the target. The mazel to drag comes from SetResult, which
 * chooses by _automation.TestMode; in Explore mode it comes from _automation.GetAnswer instead.
 * setFlow, called from the constructor, records in _automation.Flow the states the run is expected
 * to reach, and the states call VerifyFlow at interaction 0. Result_Test and Passthrough_Test
 * compare the state reached with the walked index and the try count and can clear _passed, which
 * State13 posts once.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities;
using Imagine.Activities.MegaMazels;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Loaders;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using JetBrains.Annotations;
using UnityEngine;
using IScript = Imagine.Interface.Script.IScript;
using Path = System.IO.Path;
using Point = QuaviTix.Point;
using UnityColor = UnityEngine.Color;

namespace Imagine.Activities.Test_MultiDecoder
{
    /// <summary>
    /// The state methods in this subclass wrap the base activity's state logic: each one calls the
    /// matching base method, such as State4_Correct, or hands it to the automation, and then layers
    /// its own scripted input on top.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.Unassisted, true)]
    [AutomationMode(TestModes.Assisted, true)]
    public class Test_MultiDecoder : MultiDecoder.MultiDecoder
    {
        #region Setup Code
        // Automation variables
        private readonly IAutomation _automation;

        // NDC logging variables
        [NotNull]
        private readonly ILogger _logger;

        // Logging variables
        private DateTime _started = DateTime.Now;

        // Timer variables
        private DateTime _startTime;
        /// <summary>
        /// Clock used for all timing in place of DateTime.Now, so every _startTime comparison
        /// follows whatever IDateTime the caller injected.
        /// </summary>
        private readonly IDateTime _dateTime;

        // Automation control variables
        private int _currentInteraction = -1;
        /// <summary>
        /// Reads and writes _automation.EndTest directly; the class keeps no copy of this flag.
        /// </summary>
        private bool _letsGo
        {
            get { return _automation.EndTest; }
            set { _automation.EndTest = value; }
        }

        /// <summary>
        /// Overall verdict for the run. It starts true and is only ever set to false, by
        /// Result_Test and Passthrough_Test, so a single failed check fails the whole run.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Set after the first PostFinalResult in State13, so the verdict is posted at most once
        /// and later passes take the hand-off branch.
        /// </summary>
        private bool _posted;

        /// <summary>
        /// Used only through RandomHelper in SetResult's Random mode.
        /// </summary>
        private readonly System.Random _randomInt = new System.Random();
        /// <summary>
        /// Holds _automation.Script as captured in State1. It stays null when the script is null or
        /// when the test type includes the Sequence flag.
        /// </summary>
        private Dictionary<string, object> listScriptString;

        // Mouse emulation control variables
        private bool _mousePressed;
        /// <summary>
        /// Together with _mousePressed this gives the three phases of WalkMazel. With neither set,
        /// the press has not been made. With only pressed set, the cursor is walking. With both
        /// set, the drag is finished and released.
        /// </summary>
        private bool _mouseWalkDone;
        /// <summary>
        /// Start of the drag, set to the mazel's center. It is passed by ref to WalkToPoint on
        /// every walking call.
        /// </summary>
        private Point fromPoint;
        /// <summary>
        /// Center of the drop zone, fixed for the whole walk.
        /// </summary>
        private Point toPoint;

        // DataStructure control variables
        private int _clickMazelsIndex;

        // Throttle back delay variables
        private int waitTime = 500;

        //audio temp
        private bool _audioPlaying;

        /// <summary>
        /// Guard inside SetResult: once true, later calls leave the index unchanged until
        /// ResetAnswerSet, which States 3, 33 and 7 call at the start of a round.
        /// </summary>
        private bool answerSet = false;
        /// <summary>
        /// Second guard on SetResult: the states call it only while this value is below 1.
        /// WalkMazel sets it back to 0 when a drag ends, and State33 does the same at interaction
        /// 0.
        /// </summary>
        private int _timesThrough_setResult = 0;

        // Automation index variables
        private int _resultIndex;
        /// <summary>
        /// Count of completed drags for the current word. WalkMazel increments it and State4 resets
        /// it. Passthrough_Test in Assisted mode requires it to be exactly 3 when Correct is
        /// reached.
        /// </summary>
        private int _numberOfTries;

        /// <summary>
        /// Stores the automation, logger and clock, registers this activity through
        /// SetupAutomation, and then builds the expected flow.
        /// </summary>
        public Test_MultiDecoder(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory, IAutomation auto, IDateTime dateTime)
            : base(dependencies, progressDotsFactory)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _dateTime = dateTime;
            // Replaces the field initializer's DateTime.Now with the injected clock's time.
            _started = _dateTime.Now;

            _automation.SetupAutomation(this, true);

            // setFlow reads DataSet and _automation.TestMode, so both must already hold their
            // values when the constructor runs.
            setFlow();
        }

        #endregion Setup Code
        #region Tests

        /// <summary>
        /// Introduction state. It uses the same shape as the other full states: exit early when the
        /// run should end, run the base state, then act on the interaction.
        /// </summary>
        [State(1)]
        public void State1()
        {
            // When the automation reports that the activity should end, LetsGo is called and
            // neither the base state nor the automation step runs on this pass.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                // The base state runs in its own try, so a failure there is logged as an activity
                // error and the automation switch below still executes.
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
                    #region Start
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // The script is only taken for non-Sequence runs. When TestType contains
                        // the Sequence flag, listScriptString keeps its previous value even if a
                        // script exists.
                        if (_automation.Script != null && (_automation.TestType & TestTypes.Sequence) != TestTypes.Sequence)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script NOT NULL");
                            listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script IS NULL");
                        }

                        if (listScriptString != null)
                        {
                            if (listScriptString.Count > 1)
                            {
                                _logger.Info("@@@@ DEBUG @@@@ - listScriptString.Count = (" + listScriptString.Count + ")");
                            }
                        }
                        else
                        {
                            _logger.Info("**** DEBUG **** listScriptString = null");
                        }
                        break;
                    #endregion -Start-
                }
            }
            catch (Exception e)
            {
                // Failures in the automation code itself go to LogAutomationError and are kept
                // apart from activity errors.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(2)]
        public void State2()
        {
            // Blending needs no input. The base State2_Blending is handed to EmptyAutomationState
            // together with the current state and interaction.
            _automation.EmptyAutomationState(State2_Blending, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Choose-the-mazel state. Interaction 0 prepares a round, and interaction 1 first taps
        /// every choice and then drags the selected one to the target.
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

                // Delay in milliseconds between automated actions in this state. It is measured
                // from _startTime, which TapMazel and WalkMazel restart after each action.
                double _waitTime = 850;

                switch (_currentInteraction)
                {
                    // Interaction 0 opens a new round: it clears answerSet so SetResult may choose
                    // again, resets the walk flags and starts the delay clock.
                    case 0:
                        ResetAnswerSet();

                        SetupForNextWalk(ref _mousePressed, ref _mouseWalkDone);

                        _startTime = _dateTime.Now;
                        break;
                    case 1:
                        // Interaction 1 relies on being called again while it stays current.
                        // Nothing happens until 850 ms have passed since the last action; for
                        // example, after an action at t=0, the next call at t=851 ms can act.
                        if ((_dateTime.Now - _startTime).TotalMilliseconds > _waitTime)
                        {
                            // First taps choices 0 to 3 in turn. Each tap needs two passes, a
                            // press and then a release, and only the release advances
                            // _clickMazelsIndex.
                            if (_clickMazelsIndex < 4)
                            {
                                TapMazel(Test_MazelChoices[_clickMazelsIndex], ref _clickMazelsIndex);
                            }
                            else
                            {
                                // Once the taps are done, an answer index is chosen only once per
                                // walk.
                                if (_timesThrough_setResult < 1)
                                {
                                    _timesThrough_setResult++;
                                    SetResult(ref _resultIndex);
                                }

                                // Explore mode overrides the chosen index with the answer the
                                // automation reports for the target word: 0 means correct, 1 means
                                // incorrect.
                                if (_automation.TestMode == TestModes.Explore)
                                {
                                    if (_automation.GetAnswer(Test_CurrentWordData.TargetWord))
                                    {
                                        _resultIndex = 0; // correct
                                    }
                                    else
                                    {
                                        _resultIndex = 1; // incorrect
                                    }
                                }
                                // Drags the chosen mazel to Test_Target. Successive calls press,
                                // walk and release.
                                WalkMazel(Test_MazelChoices[_resultIndex], Test_Target, ref _resultIndex, ref _numberOfTries, ref _mousePressed, ref _mouseWalkDone);
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }


        #region SKIPPED
        /// <summary>
        /// Full tutorial. At interaction 4 it taps choices 0 to 2 one by one, paced only by the
        /// audio and click state and not by a time delay.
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
                    if (_clickMazelsIndex < 3)
                    {
                        TapMazel(Test_MazelChoices[_clickMazelsIndex], ref _clickMazelsIndex);
                    }
                    break;

                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// The partial tutorial passes straight through EmptyAutomationState, like the other states
        /// that need no input.
        /// </summary>
        [State(31)]
        public void State31()
        {
            _automation.EmptyAutomationState(State31_PartialTutorialForChoosingTheMazel, StateManager.State, StateManager.Interaction);
        }

        #endregion Skipped
        [State(32)]
        public void State32()
        {
            _automation.EmptyAutomationState(State32_HighlightSyllables, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Incorrect-syllable feedback. Interaction 0 scores the walk that led here, and
        /// interaction 4 starts the retry walk.
        /// </summary>
        [State(33)]
        public void State33()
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
                    State33_IncorrectHighlightSyllable();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    // Scores the previous walk. Result_Test fails if index 0, the correct choice,
                    // was walked, and Unassisted mode fails on reaching this state at all. Then
                    // the guards and walk flags are reset for the retry.
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        _logger.Info("@@@@ DEBUG @@@@ - (" + StateManager.State + "," + _resultIndex + "," + _passed + ").");
                        ResetAnswerSet();
                        Result_Test(StateManager.State, _resultIndex, ref _passed);

                        Passthrough_Test(StateManager.State, _automation.TestMode, ref _passed, _numberOfTries);

                        _timesThrough_setResult = 0;
                        SetupForNextWalk(ref _mousePressed, ref _mouseWalkDone);
                        break;
                    case 4:

                        // Picks the next index for the retry; in Assisted mode, for example, a
                        // previous 1 becomes 2, so a different incorrect mazel is walked.
                        if (_timesThrough_setResult < 1)
                        {
                            _timesThrough_setResult++;
                            SetResult(ref _resultIndex);
                        }

                        if (_automation.TestMode == TestModes.Explore)
                        {
                            if (_automation.GetAnswer(Test_CurrentWordData.TargetWord))
                            {
                                _resultIndex = 0;   // correct
                            }
                            else
                            {
                                // Explore uses 2 for an incorrect answer here, unlike the 1 used
                                // in State3, so the retry walks a different mazel.
                                _resultIndex = 2;   // incorrect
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

        /// <summary>
        /// Correct state. Interaction 1 scores the word and resets the per-word counters.
        /// </summary>
        [State(4)] // Correct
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
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        break;
                    case 1:
                        _logger.Info("@@@@ DEBUG @@@@ - (" + StateManager.State + "," + _resultIndex + "," + _passed + ").");

                        // Result_Test requires _resultIndex to be 0 here. Passthrough_Test in
                        // Assisted mode also requires exactly 3 completed drags; for example,
                        // walks of indices 1, 2 and then 0 give _numberOfTries 3 and pass.
                        Result_Test(StateManager.State, _resultIndex, ref _passed);
                        Passthrough_Test(StateManager.State, _automation.TestMode, ref _passed, _numberOfTries);

                        // Clearing the tries and the tap index lets the next word repeat the four
                        // taps and count its drags from zero.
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

        [State(5)] // Is it...
        public void State5_WrapUpQuestion()
        {
            // This method has the same name as the base method, so base. is needed to pass the
            // activity's own logic rather than this wrapper.
            _automation.EmptyAutomationState(base.State5_WrapUpQuestion, StateManager.State, StateManager.Interaction);
        }

        [State(6)] // 1st Incorrect
        public void State6()
        {
            _automation.EmptyAutomationState(State6_1stIncorrect, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Second incorrect answer. Interaction 3 scores the previous walk, and interaction 4 walks
        /// a mazel for the next attempt.
        /// </summary>
        [State(7)] // 2nd Incorrect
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
                        _logger.Info("@@@@ DEBUG @@@@ - (" + StateManager.State + "," + _resultIndex + "," + _passed + ").");
                        // Reopens SetResult before scoring, then resets the walk flags so
                        // interaction 4 starts with a fresh press.
                        ResetAnswerSet();

                        Result_Test(StateManager.State, _resultIndex, ref _passed);
                        Passthrough_Test(StateManager.State, _automation.TestMode, ref _passed, _numberOfTries);

                        SetupForNextWalk(ref _mousePressed, ref _mouseWalkDone);
                        break;
                    case 4:

                        if (_automation.TestMode == TestModes.Explore)
                        {
                            if (_automation.GetAnswer(Test_CurrentWordData.TargetWord))
                            {
                                _resultIndex = 0;   // correct
                            }
                            else
                            {
                                _resultIndex = 1;   // incorrect
                            }
                        }
                        // Choice 0 is walked here, so after two incorrect walks the third drag
                        // lands on the correct mazel, as Passthrough_Test expects in Assisted
                        // mode.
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

        [State(8)] // Review
        public void State8()
        {
            _automation.EmptyAutomationState(State8_ReviewWords, StateManager.State, StateManager.Interaction);
        }

        [State(9)] // Translation
        public void State9()
        {
            _automation.EmptyAutomationState(State9_Translation, StateManager.State, StateManager.Interaction);
        }


        /// <summary>
        /// Mazel shelf. At interaction 4, in Random mode, it can extend the expected flow.
        /// </summary>
        [State(10)] // MazelShelf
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
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 4:
                        // Adds AnimateNewMazels to the expected flow only in Random mode with
                        // fewer than two incorrect answers overall. The ContainsKey check keeps
                        // the key from being added twice.
                        if (Test_overallIncorrectCount<2
                            && _automation.TestMode == TestModes.Random
                            && !_automation.Flow.ContainsKey(string.Format("{0}.{1}",MultiDecoderStates.AnimateNewMazels, 0)))
                        {
                            _automation.Flow.Add(string.Format("{0}.{1}",MultiDecoderStates.AnimateNewMazels, 0), false);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(11)] // AnimateNewMazels
        public void State11()
        {
            _automation.EmptyAutomationState(State11_AnimateNewMazels, StateManager.State, StateManager.Interaction);
        }

        [State(12)] // LevelUp
        public void State12()
        {
            // LetsGo is called on every invocation of this state, right after the level-up pass.
            _automation.EmptyAutomationState(State12_LevelUp, StateManager.State, StateManager.Interaction);
            LetsGo();
        }

        [State(13)] // LetsGo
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
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        break;
                    case 3:
                        // The first pass at interaction 3 logs and posts the verdict; any later
                        // pass hands off through AutomationLetsGo instead.
                        if (!_posted)
                        {
                            _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);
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

        /// <summary>
        /// Reward screen. Only interaction 43 triggers AutomationLetsGo; other interactions just
        /// run the base reward screen.
        /// </summary>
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
                    case 43:
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion Tests
        #region Helpers

        /// <summary>
        /// Chooses the mazel index for the next walk by test mode, reading the previous index
        /// passed by ref. The answerSet guard makes only the first call per round count.
        /// </summary>
        private void SetResult(ref int index)
        {
            if (!answerSet)
            {
                answerSet = true;
                switch (_automation.TestMode)
                {
                    case TestModes.Unassisted:
                        // Unassisted always walks the correct choice, 0.
                        index = 0;
                        break;

                    case TestModes.Random:
                        // Next(0, 2) returns 0 or 1, so about half the time index 0 (correct) is
                        // chosen and the rotation below is skipped.
                        if (RandomHelper(_randomInt, 2, 0) == 0)
                        {
                            index = 0;
                            return;
                        }

                        // Otherwise the index rotates 0 to 1, 1 to 2, 2 to 3 and 3 to 1, never
                        // back to 0; for example, a previous 3 becomes 1.
                        if (index == 0)
                            index = 1;
                        else if (index == 1)
                            index = 2;
                        else if (index == 2)
                            index = 3;
                        else if (index == 3)
                            index = 1;
                        break;

                    case TestModes.Assisted:
                        // Assisted uses the same rotation, so starting from 0 the walks get 1 and
                        // then 2. Any value outside 0 to 3 is left as it is.
                        if (index == 0)
                            index = 1;
                        else if (index == 1)
                            index = 2;
                        else if (index == 2)
                            index = 3;
                        else if (index == 3)
                            index = 1;
                        else
                            return;
                        break;
                }
            }
        }

        /// <summary>
        /// Random.Next excludes its upper bound, so the result runs from min to max minus 1; for
        /// example, max 2 and min 0 give 0 or 1.
        /// </summary>
        private int RandomHelper(System.Random range, int max, int min = 0)
        {
            return range.Next(min, max);
        }

        /// <summary>
        /// Registers keys of the form "state.interaction", each with the value false, for the
        /// states this run should reach; for example, a state value of 3 gives the key "3.0".
        /// </summary>
        private void setFlow()
        {
            _logger.Info(">>>>>>>>>>>>>>>>>>>>>>>> Set Flow <<<<<<<<<<<<<<<<<<<<<<<<<<");

            _automation.Flow.Add(string.Format("{0}.{1}", MultiDecoderStates.Introduction, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", MultiDecoderStates.Blending, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", MultiDecoderStates.ChooseTheMazel, 0), false);

            _automation.Flow.Add(string.Format("{0}.{1}", MultiDecoderStates.Correct, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", MultiDecoderStates.WrapUpQuestion, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", MultiDecoderStates.ReviewWords, 0), false);

            _automation.Flow.Add(string.Format("{0}.{1}", MultiDecoderStates.MazelShelf, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", MultiDecoderStates.LetsGo, 0), false); //13

            // Only the first data set expects the full tutorial and AnimateNewMazels.
            if (DataSet == 1)
            {
                _automation.Flow.Add(string.Format("{0}.{1}", MultiDecoderStates.FullTutorialForChoosingTheMazel, 0), false);
                // animate new mazel:
                _automation.Flow.Add(string.Format("{0}.{1}", MultiDecoderStates.AnimateNewMazels, 0), false); //11
            }

            // These three states are expected in every run, whatever the data set or mode.
            _automation.Flow.Add(string.Format("{0}.{1}", MultiDecoderStates.PartialTutorialForChoosingTheMazel, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", MultiDecoderStates.HighlightSyllables, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", MultiDecoderStates.IncorrectHighlightSyllable, 0), false);

            // In Unassisted mode later data sets also expect AnimateNewMazels. The DataSet >= 2
            // test keeps it from being added a second time when DataSet is 1.
            if (_automation.TestMode == TestModes.Unassisted && DataSet >= 2)
            {
                _automation.Flow.Add(string.Format("{0}.{1}", MultiDecoderStates.AnimateNewMazels, 0), false); //11,
            }

            // Assisted and Explore both expect the two incorrect states. Random registers them
            // only when WalkMazel actually walks index 1 or 2, and Unassisted never registers
            // them.
            if (_automation.TestMode == TestModes.Assisted)
            {
                _automation.Flow.Add(string.Format("{0}.{1}", MultiDecoderStates._6IncorrectOnce, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", MultiDecoderStates._7IncorrectTwice, 0), false);
            }

            if (_automation.TestMode == TestModes.Explore)
            {
                _automation.Flow.Add(string.Format("{0}.{1}", MultiDecoderStates._6IncorrectOnce, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", MultiDecoderStates._7IncorrectTwice, 0), false);
            }
        }

        #region Mazel Walking Helpers
        // Audio
        private void a_Stopped(object sender, AudioEventArgs e)
        {
            // Cleared by the Stopped event of any tapped mazel's audio, which lets TapMazel act
            // again.
            _audioPlaying = false;
        }

        private void a_Started(object sender, AudioEventArgs e)
        {
            _audioPlaying = true;
        }

        // Control Mouse
        private void TapMazel(Mazel mazel, ref int index)
        {
            // The handlers are attached on each call, so the audio start and stop of every tapped
            // mazel are tracked from its first tap onward.
            mazel.Audio.Stopped += a_Stopped;
            mazel.Audio.Started += a_Started;

            // While audio plays nothing happens, so the tap sequence pauses until the Stopped
            // event arrives.
            if (!_audioPlaying)
            {
                // Two-pass tap. With no click in progress the button sprite is pressed. On the
                // next pass the click is still in progress, so the index is advanced, the delay
                // clock restarted and the button released.
                if (!_automation.Controller.IsProcessingClick)
                {
                    _automation.Controller.ClickOnSprite(mazel.ButtonSprite, true, 0);
                }
                else
                {
                    index++;
                    _startTime = _dateTime.Now;
                    _automation.Controller.ReleaseMouseButton(0, true);
                }
            }
        }

        /// <summary>
        /// Drags a mazel onto the drop zone over several calls, using the by-ref flags as phase
        /// state, and in Random mode records which incorrect states the walk should lead to.
        /// </summary>
        private void WalkMazel(Mazel mazel, ISprite dropZone, ref int index, ref int numberOfTries, ref bool mousePressed, ref bool mouseWalkDone)
        {
            // In Random mode the incorrect states are expected only once an incorrect index is
            // walked: index 1 registers _6IncorrectOnce and index 2 registers _7IncorrectTwice,
            // each only once.
            if (index == 1
                && _automation.TestMode == TestModes.Random
                && !_automation.Flow.ContainsKey(string.Format("{0}.{1}", MultiDecoderStates._6IncorrectOnce, 0)))
            {
                _automation.Flow.Add(string.Format("{0}.{1}", MultiDecoderStates._6IncorrectOnce, 0), false);
            }

            if (index == 2
                && _automation.TestMode == TestModes.Random
                 && !_automation.Flow.ContainsKey(string.Format("{0}.{1}", MultiDecoderStates._7IncorrectTwice, 0)))
            {
                _automation.Flow.Add(string.Format("{0}.{1}", MultiDecoderStates._7IncorrectTwice, 0), false);
            }

            // Phase one: release any click still held from tapping, fix the start at the mazel's
            // center and the end at the drop zone's center, and press on the mazel.
            if (!mousePressed && !mouseWalkDone)
            {
                if (_automation.Controller.IsProcessingClick)
                    _automation.Controller.ReleaseMouseButton(0, false);

                // For example, a mazel at X 100 with Width 60 gives a start X of 130.
                fromPoint = new Point(mazel.X + mazel.Width / 2, mazel.Y + mazel.Height / 2);
                toPoint = new Point(dropZone.X + dropZone.Width / 2, dropZone.Y + dropZone.Height / 2);

                _automation.Controller.ClickOnSprite(mazel, true, 0);
                mousePressed = true;
            }
            else if (mousePressed && !mouseWalkDone)
            {
                // Phase two: each call passes a step argument of 10. When WalkToPoint returns
                // true, the button is released, the try is counted, the delay clock restarts and
                // SetResult is unlocked for the next walk.
                if (_automation.Controller.WalkToPoint(ref fromPoint, toPoint, 10))
                {
                    mouseWalkDone = true;
                    _startTime = _dateTime.Now;
                    _automation.Controller.ReleaseMouseButton(0, true);
                    numberOfTries++;
                    _timesThrough_setResult = 0;
                }
            }
        }

        /// <summary>
        /// Returns WalkMazel to phase one. Without this call a finished walk stays finished and
        /// later calls do nothing.
        /// </summary>
        private void SetupForNextWalk(ref bool mousePressed, ref bool mouseWalkDone)
        {
            mousePressed = false;
            mouseWalkDone = false;
        }
        #endregion Mazel Walking Helpers

        #region SetResult Helpers

        /// <summary>
        /// Lets SetResult choose again; called at the start of each answering round.
        /// </summary>
        private void ResetAnswerSet()
        {
            answerSet = false;
        }

        #endregion SetResult Helpers

        #region Verification Helpers

        /// <summary>
        /// Checks the reached state against what the mode allows. Only Unassisted and Assisted are
        /// checked here; Random and Explore pass unchanged.
        /// </summary>
        private void Passthrough_Test(int currentState, TestModes mode, ref bool passed, int attemptNumber)
        {
            if (mode == TestModes.Unassisted)
            {
                // This compares against the incorrect stages that call this helper.
                if (currentState == MultiDecoderStates._7IncorrectTwice 
                    || currentState == MultiDecoderStates.IncorrectHighlightSyllable)
                {
                    _logger.Error("Chose an incorrect answer on an \"all correct\" passthrough.");
                    passed = false;
                }
            }
            else if (mode == TestModes.Assisted)
            {
                // Assisted runs are built to fail twice and then succeed, so reaching Correct
                // after any try count other than 3 fails; for example, success on try 2 sets
                // passed to false.
                if (attemptNumber != 3 && currentState == MultiDecoderStates.Correct)
                {
                    _logger.Error("Should only get correct answer on third try, but instead got it on attempt #" + attemptNumber);
                    passed = false;
                }
            }
        }

        /// <summary>
        /// Checks the reached state against the walked index. Correct requires index 0, and either
        /// incorrect stage requires a non-zero index; any other state is not checked.
        /// </summary>
        private void Result_Test(int currentState, int index, ref bool passed)
        {
            if (currentState == MultiDecoderStates.Correct)
            {
                if (index != 0)
                {
                    _logger.Error("Intended to click on incorrect answer, but went to correct state");
                    passed = false;
                }
            }
            else if (currentState == MultiDecoderStates._7IncorrectTwice || currentState == MultiDecoderStates.IncorrectHighlightSyllable)
            {
                if (index == 0)
                {
                    _logger.Error("Intended to click on correct answer, but went to incorrect state");
                    passed = false;
                }
            }
        }
        #endregion Verification Helpers
        #endregion Helpers
    }
}
