/*
 * Automatically plays the DiscoverSimilarSounds activity and checks that it reacts correctly. Most
 * state handlers follow one pattern: end early if automation says to, run the base activity's
 * handler, then act on the current interaction number. The constructor records the expected state
 * flow, which is checked at interaction 0 of each state and again in Reward. In Exploration, item
 * indices are split into correct and incorrect lists, and ClickAnswers then picks an item and
 * presses the check sprite. States 6 and 7 compare the feedback that actually appeared with
 * correctAnswerExpected, which the last check press set. Reward posts the pass/fail result once
 * and ends the activity on later calls.
 */
#region Using Directives

using System;
using System.Collections.Generic; 
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Static;
using UnityEngine;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using TestModes = Imagine.Interface.Attributes.TestModes;
using System.Linq;

#endregion

namespace Imagine.Activities.Test_DiscoverSimilarSounds
{
    /// <summary>
    /// Declared for both PathForward and PathBackwards. The mode only changes the answer order
    /// chosen in State1_Introduction and whether state 7.0 is expected.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.PathForward)]
    [AutomationMode(TestModes.PathBackwards, true)]
    class Test_DiscoverSimilarSounds : DiscoverSimilarSounds.DiscoverSimilarSounds
    {
        protected readonly IAutomation _automation;
        private ILogger _logger;
        /// <summary>
        /// Starts true and is only cleared. That happens when the wrong feedback state appears or
        /// when VerifyFlowAtEnd returns false. Its final value is what PostFinalResult sends.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Makes PostFinalResult run on the first Reward interaction-3 call only; later calls end
        /// the activity instead.
        /// </summary>
        private bool _posted = false;
        /// <summary>
        /// True between a completed item click and the completed check click in ClickAnswers. It
        /// makes each answer a two-step select-then-check sequence.
        /// </summary>
        private bool _pressedSelection = false;
        /// <summary>
        /// Cursor into test_InstructionGraphics, advanced in state 2 and reset to 0 in state 3.
        /// </summary>
        private int _currentItemIndex = 0;

        /// <summary>
        /// Stays -1 until the first state handler copies StateManager.Interaction into it.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Next position in _correctItems to submit; reset at Exploration interaction 200.
        /// </summary>
        private int _correctAnswerIndex = 0;
        /// <summary>
        /// Next position in _inCorrectItems to submit; reset at Exploration interaction 200.
        /// </summary>
        private int _inCorrectAnswerIndex = 0;
        /// <summary>
        /// When false, ClickAnswers submits every incorrect item before any correct one.
        /// </summary>
        private bool answerCorrect = true;
        /// <summary>
        /// Records which feedback state the last check press should lead to. States 6 and 7 test it
        /// on entry.
        /// </summary>
        private bool correctAnswerExpected = true;
        /// <summary>
        /// Time of the last completed click. Item clicks wait until more than 750 ms have passed
        /// since it.
        /// </summary>
        private DateTime _started = DateTime.Now;

        /// <summary>
        /// Null until Exploration interaction 200 builds it, so ClickAnswers needs that step to
        /// have run first.
        /// </summary>
        private List<int> _correctItems;
        private List<int> _inCorrectItems;

        private readonly IDateTime _dateTime;

        public Test_DiscoverSimilarSounds(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime) : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _dateTime = dateTime;
            // Re-read from the injected clock so later _dateTime.Now differences are measured on
            // the same clock.
            _started = _dateTime.Now;
            _automation.SetupAutomation(this);
            _logger.Info("             @@@@@@@@@@@@@@@  Language = (" + Student.L1 + "), TestMode = (" + _automation.TestMode + ")  @@@@@@@@@@@@@@");
            _dateTime = dateTime;


            // Expected states in order. 7.0 (Incorrect) is only added outside PathForward, because
            // the forward path submits only correct items and never reaches Incorrect.
            _automation.Flow.Add("1.0");
            _automation.Flow.Add("2.0");
            _automation.Flow.Add("3.0");
            _automation.Flow.Add("4.0");
            _automation.Flow.Add("5.0");
            _automation.Flow.Add("6.0");
            _automation.Flow.Add("8.0");
            if (_automation.TestMode != TestModes.PathForward)
            {
                _automation.Flow.Add("7.0");
            }
            _automation.ScoringLimiter = AutomationScoring.AnswersHalf;
        }

        [State(1)]
        public void State1_Introduction()
        {
            // On an end signal, leave the activity at once without running the base handler or any
            // automation step.
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                // The base handler has its own try, so its exceptions are logged as activity
                // errors. The automation switch below still runs after such an error.
                try { base.State1_Introduction(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (UtilBar.IsShowing ?? false) { _logger.Info("**** DEBUG **** -- Disable the UtilBar!"); UtilBar.Disable(); }
							// PathForward submits only correct items and PathBackwards submits
							// incorrect ones first. Any other mode keeps the initial true.
							if(_automation.TestMode == TestModes.PathForward)
							{
                            answerCorrect = true;
							}
							else if (_automation.TestMode == TestModes.PathBackwards)
							{
								answerCorrect = false; 
							}
						break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }

        [State(2)]
        public void State2_Instruction()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.State2_Instruction(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Starts the 750 ms wait before the first instruction graphic is clicked.
                    case 204:
                        _started = _dateTime.Now;
                        break;
                    case 205:
                        // This is polled on repeated calls. ClickPic returns true only on its
                        // release call, so the cursor moves after a full press and release. For
                        // example, with 3 graphics, indices 0, 1 and 2 are clicked at least 750 ms
                        // apart, and then nothing more happens.
                        if ((_dateTime.Now - _started).TotalMilliseconds > 750)
                        {
                            if (_currentItemIndex < test_InstructionGraphics.Count && ClickPic(test_InstructionGraphics[_currentItemIndex]))
                            {
                                _started = _dateTime.Now;
                                _currentItemIndex++;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }

        [State(3)]
        public void State3_HearAgain()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.State3_HearAgain(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Resets the cursor so the instruction graphics start from index 0 if
                        // state 2 runs again.
                        _currentItemIndex = 0;
                        break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }

        [State(4)]
        public void State4_SayItWithMe()
        {
            // The end check and both error wrappers are delegated to EmptyAutomationState, with no
            // per-interaction steps.
            _automation.EmptyAutomationState(base.State4_SayItWithMe, StateManager.State, StateManager.Interaction);
        }

        [State(5)]
        public void State5_Exploration()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.State5_Exploration(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 200:
                        // Builds both index lists from IsCorrect. Example: items [correct,
                        // incorrect, correct] give _correctItems [0, 2] and _inCorrectItems [1].
                        // The cursors and the timer are then reset so answering starts fresh.
                        _correctItems = new List<int>();
                        _inCorrectItems = new List<int>();
                        for (int i = 0; i < test_ExplorationItems.Count; i++)
                        {
                            if (test_ExplorationItems[i].IsCorrect)
                            {
                                _correctItems.Add(i);
                            }
                            else
                            {
                                _inCorrectItems.Add(i);
                            }
                        }
                        _correctAnswerIndex = 0;
                        _inCorrectAnswerIndex = 0;
                        _started = _dateTime.Now;
                        break;
                    case 201:
                        // Called on each poll; ClickAnswers advances at most one click per call.
                        ClickAnswers();
                        break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }

        [State(6)]
        public void State6_Correct()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.State6_Correct(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Reaching Correct after the last check press was on an incorrect item
                        // fails the test.
                        if (!correctAnswerExpected)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - In CorrectAnswer State when Incorrect answer was given!");
                            _passed = false;
                        }
                        break;
                    case 4:
                        // Move On stays disabled while answers remain, so keep answering. Once it
                        // is enabled, move on.
                        if (!NavBar.IsButtonEnabled(NavBarButton.MoveOn))
                        {
                            ClickAnswers();
                        }
                        else
                        {
                            OnMoveOnButton();
                        }
                        break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }

        [State(7)]
        public void State7_Incorrect()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.State7_Incorrect(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Reaching Incorrect after the last check press was on a correct item
                        // fails the test.
                        if (correctAnswerExpected)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - In InCorrectAnswer State when correct answer was given!");
                            _passed = false;
                        }
                        break;
                    case 2:
                        // After incorrect feedback, continue with the next pending answer.
                        ClickAnswers();
                        break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }

        [State(8)]
        public void State8_Reward()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.State8_Reward(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 1:
                        _logger.Info("Validation");
                        // Folds the end-of-run flow check into the result that is about to be
                        // posted.
                        _passed = _automation.VerifyFlowAtEnd(_passed);
                        break;
                    case 3:
                        if (!_posted)
                        {
                            _posted = true;
                            _logger.Info("Automation PostFinalResult - _passed = (" + _passed + ")");
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Submits one answer over several calls: wait, click the item, then click the check
        /// sprite. Correct items are used when answerCorrect is true or no incorrect items remain.
        /// Example with answerCorrect false, incorrect [1] and correct [0, 2]: item 1 is checked
        /// first (Incorrect expected), then 0 and 2 (Correct expected). Once both lists are used
        /// up, calls do nothing. It always returns true.
        /// </summary>
        private bool ClickAnswers()
        {
            if (answerCorrect || _inCorrectAnswerIndex >= _inCorrectItems.Count)
            {
                if (_correctAnswerIndex < _correctItems.Count)
                {
                    if (!_pressedSelection)
                    {
                        var diff = _dateTime.Now - _started;
                        // Item clicks are spaced more than 750 ms after the previous completed
                        // check.
                        if (diff.TotalMilliseconds > 750)
                        {
                            if (ClickPic(test_ExplorationItems[_correctItems[_correctAnswerIndex]].IGraphic))
                            {
                                _pressedSelection = true;
                            }
                        }
                    }
                    else
                    {
                        // Only the release call of the check click moves the cursor. It also
                        // records the expected feedback and restarts the timer.
                        if (ClickPic(test_Check))
                        {
                            correctAnswerExpected = true;
                            _correctAnswerIndex++;
                            _pressedSelection = false;
                            _started = _dateTime.Now;
                        }
                    }
                }
            }
            else if (_inCorrectAnswerIndex < _inCorrectItems.Count)
            {
                if (!_pressedSelection)
                {
                    var diff = _dateTime.Now - _started;
                    if (diff.TotalMilliseconds > 750)
                    {
                        if (ClickPic(test_ExplorationItems[_inCorrectItems[_inCorrectAnswerIndex]].IGraphic))
                        {
                            _pressedSelection = true;
                        }
                    }
                }
                else
                {
                    if (ClickPic(test_Check))
                    {
                        correctAnswerExpected = false;
                        _inCorrectAnswerIndex++;
                        _pressedSelection = false;
                        _started = _dateTime.Now;
                    }
                }

            }
            return true;
        }

        /// <summary>
        /// Clicking takes two calls. If no click is in progress, it starts one on the sprite and
        /// returns false. The next call releases the button and returns true, so callers poll until
        /// they see true.
        /// </summary>
        private bool ClickPic(Interface.Sprites.ISprite IGraphic, bool centered = true)
        {
            if (!_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ClickOnSprite(IGraphic, centered);
                return false;
            }

            _automation.Controller.ReleaseMouseButton();
            return true;
        }
    }
}
