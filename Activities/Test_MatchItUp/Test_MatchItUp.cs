/*
 * Drives the balloon word-matching activity under automation: most state methods let automation
 * end the run first, then run the hidden base state in its own try, then act on the interaction
 * captured at entry with clicks and checks. The constructor fills _automation.Flow with the states
 * to reach, Start interactions report to VerifyFlow, and EndState folds VerifyFlowAtEnd into the
 * result before logging and posting it. A click spans two calls: one presses, and a later call
 * that finds IsProcessingClick releases. The shared _automation.State counter drives both the
 * OneWrong pick order and the EndState steps, so HearDefinitionState and EndState set it to 0
 * before use.
 */
#region

using System;
using System.Collections.Generic;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Static;
using Imagine.Automation.Extensions;
using AutomationScoring = Imagine.Automation.AutomationScoring;

#endregion

namespace Imagine.Activities.Test_MatchItUp
{
    /// <summary>
    /// Runs the balloon activity under automation in System, Bugzzz and OneWrong modes, clicking
    /// balloons and checking each state is reached in the expected order.
    /// </summary>
    [AutomationActivityTest]
    [AutomationModeAttribute(TestModes.System)]
    [AutomationModeAttribute(TestModes.Bugzzz)]
    [AutomationModeAttribute(TestModes.OneWrong)]
    public partial class Test_MatchItUp : MatchItUp.MatchItUp
    {
        /// <summary>
        /// Automation service whose Controller makes the clicks, whose Flow holds the expected
        /// states and whose State counter is read and written by several states below.
        /// </summary>
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Set on the fourth EnterState step of EndState; once true, further EnterState calls hand
        /// over to AutomationLetsGo instead of stepping.
        /// </summary>
        private bool posted = false;
        /// <summary>
        /// Starts true and is lowered only by the checks in WordPickedState; EndState then passes
        /// it through VerifyFlowAtEnd before posting.
        /// </summary>
        private bool _passed = true;
        private bool _debug;
        private readonly IDateTime _dateTime;

        /// <summary>
        /// Index of the next balloon whose definition ClickOnBalloon presses; it only grows, up to
        /// test_balloons.Count, and nothing in this class sets it back.
        /// </summary>
        private int switchCount = 0;
        /// <summary>
        /// Time of the last definition press or release; ClickOnBalloon waits for more than 1000 ms
        /// past it before its next action.
        /// </summary>
        private DateTime _started = DateTime.Now;
        /// <summary>
        /// Interaction captured before the base state runs, so each switch below acts on the
        /// interaction the state was entered with even if the base call changes
        /// StateManager.Interaction.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Indices into test_balloons for the right and wrong pick of the current example, set when
        /// an example's typing completes in ShowExampleState; both start at 0.
        /// </summary>
        private int correctBalloon;
        private int incorrectBalloon;
        /// <summary>
        /// Incremented on each click of the wrong balloon in Bugzzz, OneWrong and scripted modes.
        /// </summary>
        private int incorrectChoiceCount = 0;
        /// <summary>
        /// Holds the script captured in IntroState; WordPickedState only tests it for null before
        /// comparing a pick with the scripted answer.
        /// </summary>
        private Dictionary<string, object> listScriptString;
        /// <summary>
        /// Example counter whose string form is the key given to GetAnswer; it is also logged at
        /// the end. It rises once per example before any click, so the first example asks for key
        /// "1".
        /// </summary>
        private int _questionNum = 0;

        /// <summary>
        /// Every state listed in Flow starts as false and must be reached before the end, because
        /// VerifyFlowAtEnd checks them all; the double-wrong state is expected only in the modes
        /// that click a wrong balloon.
        /// </summary>
        public Test_MatchItUp(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _dateTime = dateTime;
            // Overwrites the field initializer's value so every elapsed time is measured on the
            // injected clock rather than on DateTime.Now.
            _started = _dateTime.Now;
            _automation.SetupAutomation(this);
            // Keys are the state formatted with ".0"; ShowExampleState builds the double-wrong key
            // the same way, so its ContainsKey check matches the entry added here.
            _automation.Flow.Add("{0}.0".Fmt(State._01_intro), false);
            _automation.Flow.Add("{0}.0".Fmt(State._02_heardefinition), false);
            _automation.Flow.Add("{0}.0".Fmt(State._03_gvame_instruction), false);
            _automation.Flow.Add("{0}.0".Fmt(State._04_show_example), false);
            _automation.Flow.Add("{0}.0".Fmt(State._05_wordpicked), false);
            _automation.Flow.Add("{0}.0".Fmt(State._07_end), false);
            // System mode never gives a wrong answer, so it must not expect the double-wrong state
            // or the end check would fail.
            if (_automation.TestMode == TestModes.Bugzzz || _automation.TestMode == TestModes.OneWrong)
            {
                _automation.Flow.Add("{0}.0".Fmt(State._06_doublewrong), false);
            }
        }

        #region Automation States

        /// <summary>
        /// Declared new, this method hides the base IntroState and calls it explicitly; the State
        /// attribute ties it to State._01_intro. The other state methods with bodies follow the
        /// same shape.
        /// </summary>
        [State(State._01_intro)]
        public new void IntroState()
        {
            // When automation asks to end early, the activity is ended and the state logic and
            // base call are skipped.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                // The base state runs inside its own try so that activity errors are logged apart
                // from automation errors, and the checks below still run.
                try
                {
                    base.IntroState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case Interaction.Start:
                        // VerifyFlow is called only on the Start interaction, once per entry into
                        // the state, with the state and interaction current at that moment.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // A script is kept only when the test type lacks the Sequence flag;
                        // listScriptString then gates the script-answer check in WordPickedState.
                        if (_automation.Script != null && (_automation.TestType & TestTypes.Sequence) != TestTypes.Sequence)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL");
                            listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL");
                        }
                        break;
                }
            }
            catch (Exception x)
            {
                // Errors in the test code itself are logged as automation errors and not rethrown,
                // so the state method returns normally.
                _automation.LogAutomationError(x, StateManager.State, StateManager.Interaction);
            }
        }

        [State(State._02_heardefinition)]
        public new void HearDefinitionState()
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
                    base.HearDefinitionState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case Interaction.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Resets the shared automation counter to 0, which OneWrong reads as "next
                        // pick is wrong" and EndState uses as its first step.
                        _automation.State = 0;
                        // Restarts the timer so the first definition click waits a full second
                        // after this state begins.
                        _started = _dateTime.Now;
                        break;
                    // Each call while the definitions are shown goes to ClickOnBalloon, which
                    // decides from the clock and the click state whether to press, release or
                    // wait.
                    case Match_It_Up_States.ShowBalloonDefinitions:

                        ClickOnBalloon();

                        break;
                }
            }
            catch (Exception x)
            {
                _automation.LogAutomationError(x, StateManager.State, StateManager.Interaction);
            }
        }

        [State(State._03_gvame_instruction)]
        public new void GVameInstructionState()
        {
            // Passes the base state as a delegate with the current state and interaction; this
            // test adds no clicks or checks of its own in this state.
            _automation.EmptyAutomationState(base.GVameInstructionState, StateManager.State, StateManager.Interaction);
        }

        [State(State._04_show_example)]
        public new void ShowExampleState()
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
                    base.ShowExampleState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case Interaction.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case Interaction.WritingState.PracticeTypingStateComplete:

                        // Finds which of the first three balloons holds the target word. If none
                        // matches, correctBalloon and incorrectBalloon keep their values from the
                        // last example. Balloon 0 is the wrong pick when balloon 1 or 2 is right,
                        // and balloon 1 when balloon 0 is right.
                        if (test_balloons[0].Word.GetText() == test_data.Words[test_CurrentExample.WordIndex].Word)
                        {
                            // Only the first three balloons are compared, in index order, so the
                            // lowest matching index wins.
                            _logger.Info("***** Balloon word is " + test_balloons[0].Word.GetText());
                            correctBalloon = 0;
                            incorrectBalloon = 1;
                        }
                        else if (test_balloons[1].Word.GetText() == test_data.Words[test_CurrentExample.WordIndex].Word)
                        {
                            _logger.Info("***** Balloon word is " + test_balloons[1].Word.GetText());
                            correctBalloon = 1;
                            incorrectBalloon = 0;
                        }
                        else if (test_balloons[2].Word.GetText() == test_data.Words[test_CurrentExample.WordIndex].Word)
                        {
                            _logger.Info("***** Balloon word is " + test_balloons[2].Word.GetText());
                            // Example: balloons reading cat, dog, sun with target sun give
                            // correctBalloon 2 and incorrectBalloon 0.
                            correctBalloon = 2;
                            incorrectBalloon = 0;
                        }
                        _logger.Info("@@@@@@@@@ DEBUG @@@@@@@@@ - Correct Balloon is (" + correctBalloon + "), Incorrect Balloon is (" + incorrectBalloon + ").");
                        _logger.Info(
                            "@@@@@@@@@ DEBUG @@@@@@@@@ - Correct Balloon is From Data - (" + test_data.Words[test_CurrentExample.WordIndex].Word +
                            "), Correct Balloon Word - (" + test_balloons[correctBalloon].Word.GetText() + "), Incorrect Balloon is (" +
                            test_balloons[incorrectBalloon].Word.GetText() + ").");

                        // The question number is the key passed to GetAnswer, so it must go up
                        // once per example, before any balloon is clicked.
                        _questionNum++;

                        break;

                    case Match_It_Up_States.Balloon_Select_Incorrect:
                        // A click is pressed on one call and released on a later one, so each call
                        // to this state either releases the held button or makes one new click.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _logger.Info("***** Releasing mouse button *****");
                            _automation.Controller.ReleaseMouseButton(0);
                        }
                        else
                        {
                            // System mode clicks only the correct balloon, so each example is
                            // answered right on its first pick.
                            if (_automation.TestMode == TestModes.System)
                            {
                                _logger.Info("***** Selecting Correct Balloon *****");
                                _automation.Controller.ClickOnSprite(test_balloons[correctBalloon].BalloonSprite);
                            }
                            // Bugzzz clicks the wrong balloon on every press made in this
                            // interaction.
                            if (_automation.TestMode == TestModes.Bugzzz)
                            {
                                incorrectChoiceCount++;
                                _logger.Info("***** Selecting InCorrect Balloon ***** - incorrectBalloon - (" + incorrectBalloon + "), Name = (" +
                                             test_balloons[incorrectBalloon].Word.GetText() + ")");
                                _automation.Controller.ClickOnSprite(test_balloons[incorrectBalloon].BalloonSprite);
                            }
                            if (_automation.TestMode == TestModes.OneWrong)
                            {
                                // On the last example the counter is forced to 2, so that example
                                // also starts with a wrong pick.
                                if (test_exampleIndex == test_examples.Count)
                                {
                                    _automation.State = 2;
                                }
                                // The counter runs 0 or 2 then 1: the wrong balloon first, then
                                // the right balloon on each later pass for that example.
                                if (_automation.State == 0 || _automation.State == 2)
                                {
                                    _logger.Info("********** Select incorrect balloon for onewrong**********");
                                    incorrectChoiceCount++;
                                    _automation.Controller.ClickOnSprite(test_balloons[incorrectBalloon].BalloonSprite);
                                    // Setting 1 makes the next press for this example the correct
                                    // balloon. Within this class only HearDefinitionState and
                                    // EndState set the counter to 0, so read with just this code
                                    // the first example gets a wrong pick then the right one, and
                                    // later examples start from 1 and get the right balloon.
                                    _automation.State = 1;
                                }
                                else
                                {
                                    _logger.Info("********** Select correct balloon for onewrong**********");
                                    _automation.Controller.ClickOnSprite(test_balloons[correctBalloon].BalloonSprite);
                                }
                            }
                            // In scripted mode a false answer from the script clicks the wrong
                            // balloon, and from then on the double-wrong state becomes part of the
                            // expected flow.
                            if (_automation.TestMode == TestModes.UIScriptEditor)
                            {
                                // The script's answer for the current question number decides the
                                // pick; with _questionNum at 3 the key is "3". A true answer
                                // clicks the correct balloon.
                                if (_automation.GetAnswer(_questionNum.ToString()))
                                {
                                    _logger.Info("***** Selecting Correct Balloon *****");
                                    _automation.Controller.ClickOnSprite(test_balloons[correctBalloon].BalloonSprite);
                                }
                                else
                                {
                                    incorrectChoiceCount++;
                                    _logger.Info("***** Selecting InCorrect Balloon ***** - incorrectBalloon - (" + incorrectBalloon +
                                                 "), Name = (" + test_balloons[incorrectBalloon].Word.GetText() + ")");
                                    _automation.Controller.ClickOnSprite(test_balloons[incorrectBalloon].BalloonSprite);
                                    // Checked first so the key is not added twice when several
                                    // answers are scripted wrong.
                                    if (!_automation.Flow.ContainsKey("{0}.0".Fmt(State._06_doublewrong)))
                                    {
                                        _automation.Flow.Add("{0}.0".Fmt(State._06_doublewrong), false);
                                    }
                                }
                            }
                        }
                        break;
                    // In these later interactions no new click is made; a press still held from an
                    // earlier call is released, which lets the next press start, since presses
                    // only happen when no click is in progress.
                    case Match_It_Up_States.Balloon_Select_Incorrect_Recovery:
                    case Match_It_Up_States.Balloon_Select_Correct_Second:
                    case Match_It_Up_States.Balloon_Select_Correct_Second_Recovery:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _logger.Info("***** Releasing mouse button case 8 *****");
                            _automation.Controller.ReleaseMouseButton(0);
                        }
                        break;
                }
            }
            catch (Exception x)
            {
                _automation.LogAutomationError(x, StateManager.State, StateManager.Interaction);
            }
        }

        [State(State._05_wordpicked)]
        public new void WordPickedState()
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
                    base.WordPickedState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case Interaction.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // The pick is checked only in UIScriptEditor mode, so the Bugzzz and
                        // System branches inside can never run as things stand.
                        if (test_PressedBalloon != null && _automation.TestMode == TestModes.UIScriptEditor)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ test_PressedBalloon was NOT Null!");
                            // A pick counts as right when the pressed balloon's text equals the
                            // target word of the current example.
                            if (test_PressedBalloon.Word.GetText() == test_data.Words[test_CurrentExample.WordIndex].Word)
                            {
                                if (_automation.TestMode == TestModes.Bugzzz)
                                {
                                    _logger.Error("**AUTOMATION TEST FAILED** - Expecting 'incorrect' - Pressed Balloon = (" +
                                                  test_PressedBalloon.Word.GetText() + "), Data.Words = (" +
                                                  test_data.Words[test_CurrentExample.WordIndex].Word + ")");
                                    _passed = false;
                                }
                                // A right pick fails the test when the script's answer for this
                                // question is false, because the click branch would then have
                                // pressed the wrong balloon.
                                if (listScriptString != null && !_automation.GetAnswer(_questionNum.ToString()))
                                {
                                    _logger.Error("**AUTOMATION TEST FAILED** - Expecting 'incorrect' - Pressed Balloon = (" +
                                                  test_PressedBalloon.Word.GetText() + "), Data.Words = (" +
                                                  test_data.Words[test_CurrentExample.WordIndex].Word + ")");
                                    _passed = false;
                                }
                            }
                            else if (_automation.TestMode == TestModes.System)
                            {
                                _logger.Error("**AUTOMATION TEST FAILED** - Expecting 'correct' - Pressed Balloon = (" +
                                              test_PressedBalloon.Word.GetText() + "), Data.Words = (" +
                                              test_data.Words[test_CurrentExample.WordIndex].Word + ")");
                                _passed = false;
                            }
                        }
                        break;
                }
            }
            catch (Exception x)
            {
                _automation.LogAutomationError(x, StateManager.State, StateManager.Interaction);
            }
        }

        [State(State._06_doublewrong)]
        public new void DoubleWrongState()
        {
            // Like GVameInstructionState, this only hands the base state to EmptyAutomationState.
            _automation.EmptyAutomationState(base.DoubleWrongState, StateManager.State, StateManager.Interaction);
        }

        [State(State._07_end)]
        public new void EndState()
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
                    base.EndState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case Interaction.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Resets the shared counter, which OneWrong may have left at 1, so the
                        // EnterState steps begin at case 0.
                        _automation.State = 0;
                        break;
                    case Interaction.WritingState.EnterState:
                        // Each call moves one step through verify, log, post and done, so these
                        // actions happen on separate calls; after posting, later calls end the
                        // activity.
                        if (!posted)
                        {
                            switch (_automation.State)
                            {
                                case 0:
                                    // Folds the flow check into the result before it is logged and
                                    // posted.
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                    _automation.State++;
                                    break;
                                case 1:
                                    _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet +
                                                 ", Ending Question Number = " + _questionNum);
                                    _automation.State++;
                                    break;
                                case 2:
                                    // Reached only once, because the counter moves past 2 right
                                    // after.
                                    _automation.PostFinalResult(_passed);
                                    _automation.State++;
                                    break;
                                case 3:
                                    // Calls one to four run cases 0 to 3; the fifth EnterState
                                    // call takes the else branch and ends the activity.
                                    posted = true;
                                    if (_debug)
                                    {
                                        _logger.Info("<>><><><><><><><><><> Ending Question Number " + _questionNum + " in Dataset " + DataSet +
                                                     " <>><><><><><><><><><>");
                                    }
                                    break;
                                default:

                                    break;
                            }
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception x)
            {
                _automation.LogAutomationError(x, StateManager.State, StateManager.Interaction);
            }
        }
        /// <summary>
        /// RewardScreen is not added to Flow in the constructor; when it completes, the activity is
        /// ended through AutomationLetsGo.
        /// </summary>
        [State(State.RewardScreen)]
        public new void RewardScreenState()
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
                    case RewardScreen_States.Completed:

                        _automation.AutomationLetsGo(this);
                        break;
                }
            }

            catch (Exception ee)
            {
                _automation.LogAutomationError(ee, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        //PUBLIC METHODS:
        public void ClickOnBalloon()
        {
            // Called on each HearDefinitionState call in the definitions interaction. It
            // alternates press and release, each more than 1000 ms after the last action, pressing
            // balloons in index order. With three balloons and the timer reset at the state's
            // Start, presses come just after 1, 3 and 5 seconds and releases just after 2, 4 and
            // 6.
            if (_automation.Controller.IsProcessingClick)
            {
                TimeSpan elapsedTimeReleaseMouse = _dateTime.Now - _started;
                if (elapsedTimeReleaseMouse.TotalMilliseconds > 1000)
                {
                    _logger.Info("******* AUTOMATION ****** - Release Mouse for Balloon Definition.");
                    _automation.Controller.ReleaseMouseButton(0);
                    // Resetting the timer on release keeps the next press more than a second after
                    // it.
                    _started = _dateTime.Now;
                }
            }
            else
            {
                if (switchCount < test_balloons.Count)
                {
                    if ((_dateTime.Now - _started).TotalMilliseconds > 1000)
                    {
                        // While user input is disabled the timer is not reset, so the press
                        // happens on the first call after input is enabled again.
                        if (UserInput.IsEnabled)
                        {
                            _logger.Info("******* AUTOMATION ****** - Clicking Balloon definition for (" + switchCount + ").");
                            _automation.Controller.ClickOnSprite(test_balloons[switchCount].BalloonSprite);
                            switchCount++;
                            _started = _dateTime.Now;
                        }
                    }
                }
            }
        }
    }
}
