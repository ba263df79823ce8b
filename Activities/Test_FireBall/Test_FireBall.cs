/*
 * Drives the FireBall activity automatically as a test. Each numbered state method first runs the
 * base activity's state of the same number. At set interaction numbers it then finds the on-screen
 * cards by their "word" text, clicks one chosen by the test mode or script, and releases the mouse
 * on a later interaction. States with nothing to drive hand off to EmptyAutomationState. Several
 * fields carry data between interactions and states: card references, the click/release toggle, a
 * running question count and the pass flag. The flow keys built by SetFlow, plus those added while
 * scripted questions run, list the states expected to be seen; state 16 checks them once and posts
 * the final result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.FireBall;
using Imagine.Automation;
using Imagine.Automation.Extensions;
using Imagine.Automation.Interface;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using UnityEngine;

namespace Imagine.Activities.Test_FireBall
{
    /// <summary>
    /// The three AutomationMode attributes name the modes that have their own branches below:
    /// OptimalPath, Sequence and SinglePath. Any other mode falls through to the scripted branches,
    /// which act only when a script was loaded.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.OptimalPath, true)]
    [AutomationMode(TestModes.Sequence, 2, true)]
    [AutomationMode(TestModes.SinglePath, true)]
    public class Test_FireBall : FireBall.FireBall
    {
        //Class attributes
        private bool posted = false;
        /// <summary>
        /// The card whose word equals the current question's target word. It is found in one
        /// interaction and clicked in a later one. If a scan finds no match, the card from the
        /// previous scan is kept.
        /// </summary>
        private IGraphic _correctCard;
        /// <summary>
        /// The card showing DistractorWords[0]. It is set in states 2 and 8 and clicked there when
        /// the chosen answer is wrong.
        /// </summary>
        private IGraphic _distractor1;
        /// <summary>
        /// The card showing DistractorWords[1]. It is set only in state 11, where it is the
        /// distractor that must still be selectable, and is clicked there for wrong answers.
        /// </summary>
        private IGraphic _distractor2;
        /// <summary>
        /// A copy of StateManager.Interaction taken before the base state runs. The switch
        /// therefore acts on the interaction that was current when the state method was entered,
        /// even if the base call moves it on.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts at 1 and goes up by one on each release in states 8, 11 and 12. Sequence mode
        /// answers correctly while it is at most 4. With a start of 1, questions 1 to 4 are right
        /// and question 5 onward is wrong.
        /// </summary>
        private int _questionNumber = 1;
        /// <summary>
        /// Decided at state 8, interaction 10, and read at state 8, interaction 11 to pick which
        /// card to click.
        /// </summary>
        private bool _correctClick = true;
        /// <summary>
        /// Starts true. Any failed gray-state check in states 11 or 12 sets it false. State 16 runs
        /// it through VerifyFlowAtEnd before posting it.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// True when no click is outstanding. Each click sets it false and the matching release
        /// sets it back. This pairs every click with exactly one release and stops a repeated
        /// interaction from clicking twice.
        /// </summary>
        private bool _mouseReleased = true;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Holds the automation script only when one exists and the test type lacks the Sequence
        /// flag. While it is null, the scripted branches click nothing.
        /// </summary>
        private Dictionary<string, object> listScriptString;
        private readonly IAutomationDetector _automationDetector;

        /// <summary>
        /// The logger must be assigned before SetupScripting and SetFlow, because both write to it.
        /// Those two run last because they read the script, test type and test mode from the
        /// automation object after it has been set up with this activity.
        /// </summary>
        public Test_FireBall(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector) : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            _automationDetector = automationDetector;
            _automation.State = 0;

            SetupScripting();
            SetFlow();
        }

        #region States
        [State(1)]
        public void State1()
        {
            // An empty state passes the base method and the current state and interaction numbers
            // to the automation object, so there is no driving logic here.
            _automation.EmptyAutomationState(base.State1, base.StateManager.State, base.StateManager.Interaction);
        }

        [State(2)]
        public void State2()
        {
            // When the automation reports that the activity should end, LetsGo runs and the base
            // State2 is skipped entirely.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            // Two levels of error handling. Exceptions from the base state go to LogActivityError
            // and execution continues into the switch. Exceptions from the driving logic itself,
            // such as a failed cast or a null card, go to LogAutomationError.
            try
            {
                _currentInteraction = base.StateManager.Interaction;
                try
                {
                    base.State2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    // Interaction 0 is the entry to the state. VerifyFlow receives the state
                    // number and 0, matching the "state.0" keys that SetFlow builds.
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        break;
                    // Scans whichever deck is showing, blue or red, reading each card's word from
                    // the IText stored under "word" in its Vars dictionary. If a card is not an
                    // ISprite, or lacks that entry, the exception ends the scan and is logged by
                    // the outer catch.
                    case 17:
                        foreach (IGraphic card in ShowingBlueCards ? BlueCards : RedCards)
                        {
                            string s = ((IText) ((Dictionary<string, object>) ((ISprite) card).Vars)["word"]).GetText();
                            if (s.Equals(CurrentQuestion.TargetWord.GetText()))
                            {
                                _correctCard = card;
                            }
                            else if (((IText)((Dictionary<string, object>)((ISprite)card).Vars)["word"]).GetText().Equals(CurrentQuestion.DistractorWords[0].GetText()))
                            {
                                _distractor1 = card;
                            }
                        }
                        break;
                    // Chooses the card to click by mode. OptimalPath clicks the correct card.
                    // SinglePath clicks the first distractor. Sequence clicks the correct card
                    // while _questionNumber is at most 4; that count is not advanced in this
                    // state.
                    case 18:
                        if (_mouseReleased)
                        {
                            if (_automation.TestMode == TestModes.OptimalPath)
                            {
                                _automation.Controller.ClickOnSprite(_correctCard);
                            }
                            else if (_automation.TestMode == TestModes.SinglePath)
                            {
                                _automation.Controller.ClickOnSprite(_distractor1);
                            }
                            else if (_automation.TestMode == TestModes.Sequence)
                            {
                                if (_questionNumber <= 4)
                                {
                                    _automation.Controller.ClickOnSprite(_correctCard);
                                }
                                else
                                {
                                    _automation.Controller.ClickOnSprite(_distractor1);
                                }
                            }
                            else
                            {
                                // Scripted run: GetAnswer, looked up by the target word, decides
                                // the answer. A right answer marks state 4 as expected; a wrong
                                // one marks state 3. The ContainsKey guard adds each key only once
                                // across questions.
                                if (null != listScriptString)
                                {
                                    if (_automation.GetAnswer(CurrentQuestion.TargetWord.GetText()))
                                    {
                                        if (!_automation.Flow.ContainsKey(String.Format("{0}.{1}", 4, 0)))
                                        {
                                            _automation.Flow.Add(String.Format("{0}.{1}", 4, 0), false);
                                        }
                                        _automation.Controller.ClickOnSprite(_correctCard);
                                    }
                                    else
                                    {
                                        if (!_automation.Flow.ContainsKey(String.Format("{0}.{1}", 3, 0)))
                                        {
                                            _automation.Flow.Add(String.Format("{0}.{1}", 3, 0), false);
                                        }
                                        _automation.Controller.ClickOnSprite(_distractor1);
                                    }
                                }
                            }
                            // This is set after every branch, including a scripted run with no
                            // script where nothing was clicked. Interaction 19 then issues a
                            // release in either case.
                            _mouseReleased = false;
                        }

                        break;
                    // Releases the mouse only if a click from interaction 18 is still outstanding.
                    case 19:
                        if (!_mouseReleased)
                        {
                            _automation.Controller.ReleaseMouseButton();
                            _mouseReleased = true;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, base.StateManager.State, base.StateManager.Interaction);
            }
        }

        [State(3)]
        public void State3()
        {
            // Empty state with no driving logic.
            _automation.EmptyAutomationState(base.State3, base.StateManager.State, base.StateManager.Interaction);
        }

        [State(4)]
        public void State4()
        {
            _automation.EmptyAutomationState(base.State4, base.StateManager.State, base.StateManager.Interaction);
        }

        [State(5)]
        public void State5()
        {
            _automation.EmptyAutomationState(base.State5, base.StateManager.State, base.StateManager.Interaction);
        }

        [State(6)]
        public void State6()
        {
            // Same end check as State2: if the activity should end, LetsGo runs and the base state
            // is skipped.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = base.StateManager.Interaction;
                try
                {
                    base.State6();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        break;
                    // Only the target card is located here, because this state always answers
                    // correctly.
                    case 8:
                        foreach (IGraphic card in ShowingBlueCards ? BlueCards : RedCards)
                        {
                            string s = ((IText)((Dictionary<string, object>)((ISprite)card).Vars)["word"]).GetText();
                            if (s.Equals(CurrentQuestion.TargetWord.GetText()))
                            {
                                _correctCard = card;
                            }
                        }
                        break;
                    // Interaction 9 is handled as a toggle. The first visit clicks the correct
                    // card and the next visit at 9 releases it. Unlike states 8, 11 and 12, no
                    // question is counted here.
                    case 9:
                        if (_mouseReleased)
                        {
                            _automation.Controller.ClickOnSprite(_correctCard);
                            _mouseReleased = false;
                        }
                        else
                        {
                            // The debug message is written only when the automation is in verbose
                            // mode.
                            if (_automation.Verbose)
                                _logger.Debug("in mouse release");
                            _automation.Controller.ReleaseMouseButton();
                            _mouseReleased = true;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, base.StateManager.State, base.StateManager.Interaction);
            }
        }

        [State(7)]
        public void State7()
        {
            _automation.EmptyAutomationState(base.State7, base.StateManager.State, base.StateManager.Interaction);
        }

        [State(8)]
        public void State8()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = base.StateManager.Interaction;
                try
                {
                    base.State8();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        break;
                    // Locates the target and first distractor, then fixes the answer before the
                    // click interaction. For example, in Sequence mode with _questionNumber at 5
                    // the answer is wrong, so interaction 11 clicks _distractor1.
                    case 10:
                        foreach (IGraphic card in ShowingBlueCards ? BlueCards : RedCards)
                        {
                            string s = ((IText)((Dictionary<string, object>)((ISprite)card).Vars)["word"]).GetText();
                            if (s.Equals(CurrentQuestion.TargetWord.GetText()))
                            {
                                _correctCard = card;
                            }
                            else if (s.Equals(CurrentQuestion.DistractorWords[0].GetText()))
                            {
                                _distractor1 = card;
                            }
                        }
                        if (_automation.TestMode == TestModes.OptimalPath)
                        {
                            _correctClick = true;
                        }
                        else if (_automation.TestMode == TestModes.SinglePath)
                        {
                            _correctClick = false;
                        }
                        else if (_automation.TestMode == TestModes.Sequence)
                        {
                            if (_questionNumber <= 4)
                            {
                                _correctClick = true;
                            }
                            else
                            {
                                _correctClick = false;
                            }
                        }
                        else
                        {
                            // Scripted run: a right answer marks state 10 as expected. A wrong
                            // answer marks states 9 and 11 through 14. The check on "9.0" guards
                            // the whole group of five keys.
                            if (null != listScriptString)
                            {
                                if (_automation.GetAnswer(CurrentQuestion.TargetWord.GetText()))
                                {
                                    _correctClick = true;
                                    if (!_automation.Flow.ContainsKey(String.Format("{0}.{1}", 10, 0)))
                                    {
                                        _automation.Flow.Add(String.Format("{0}.{1}", 10, 0), false);
                                    }
                                }
                                else
                                {
                                    _correctClick = false;
                                    if (!_automation.Flow.ContainsKey(String.Format("{0}.{1}", 9, 0)))
                                    {
                                        _automation.Flow.Add(String.Format("{0}.{1}", 9, 0), false);
                                        _automation.Flow.Add(String.Format("{0}.{1}", 11, 0), false);
                                        _automation.Flow.Add(String.Format("{0}.{1}", 12, 0), false);
                                        _automation.Flow.Add(String.Format("{0}.{1}", 13, 0), false);
                                        _automation.Flow.Add(String.Format("{0}.{1}", 14, 0), false);
                                    }
                                }
                            }
                        }
                        break;
                    // Interaction 11 is also a toggle. The first visit clicks the chosen card. A
                    // second visit while still clicked releases it and counts the question.
                    case 11:
                        if (_mouseReleased)
                        {
                            if (_correctClick)
                            {
                                _automation.Controller.ClickOnSprite(_correctCard);
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(_distractor1);
                            }
                            _mouseReleased = false;
                        }
                        else
                        {
                            _automation.Controller.ReleaseMouseButton();
                            _mouseReleased = true;
                            _questionNumber++;
                        }
                        break;
                    // If the release did not happen at interaction 11, it happens here. Because
                    // _mouseReleased is reset by whichever release comes first, each question is
                    // counted once.
                    case 12:
                        if (!_mouseReleased)
                        {
                            _automation.Controller.ReleaseMouseButton();
                            _mouseReleased = true;
                            _questionNumber++;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, base.StateManager.State, base.StateManager.Interaction);
            }
        }

        [State(9)]
        public void State9()
        {
            _automation.EmptyAutomationState(base.State9, base.StateManager.State, base.StateManager.Interaction);
        }

        [State(10)]
        public void State10()
        {
            _automation.EmptyAutomationState(base.State10, base.StateManager.State, base.StateManager.Interaction);
        }

        [State(11)]
        public void State11()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = base.StateManager.Interaction;
                try
                {
                    base.State11();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        break;
                    // Checks the gray state of the cards after a wrong answer. The first
                    // distractor must be grayed and the second must not be. For example, if the
                    // DistractorWords[0] card is not grayed, error "11.10.1" is logged and _passed
                    // becomes false. The question must have at least two distractor words,
                    // otherwise the index fails and the outer catch logs it.
                    case 10:
                        foreach (IGraphic card in ShowingBlueCards ? BlueCards : RedCards)
                        {
                            var _testWord = ((IText)((Dictionary<string, object>)((ISprite)card).Vars)["word"]).GetText();
                            var _targetWord = CurrentQuestion.TargetWord.GetText();
                            var _disWord1 = CurrentQuestion.DistractorWords[0].GetText();
                            var _disWord2 = CurrentQuestion.DistractorWords[1].GetText();
                            if (_testWord.Equals(_targetWord))
                            {
                                _correctCard = card;
                            }
                            else if (_testWord.Equals(_disWord1))
                            {
                                if (!((IGrayable)card).IsGrayed)
                                {
                                    _logger.Error("Test FAILED 11.10.1 - (" + _testWord + ") word should be grayed and wasn't.");
                                    _passed = false;
                                }
                            }
                            else if (_testWord.Equals(_disWord2))
                            {
                                if (((IGrayable)card).IsGrayed)
                                {
                                    _logger.Error("Test FAILED 11.10.1 - (" + _testWord + ") word should not be grayed and is.");
                                    _passed = false;
                                }
                                _distractor2 = card;
                            }
                        }
                        break;
                    // SinglePath and Sequence mode after question 4 click the remaining ungrayed
                    // distractor. A scripted wrong answer marks state 12 as expected. The release
                    // branch counts the question, as in State8.
                    case 11:
                        if (_mouseReleased)
                        {
                            if (_automation.TestMode == TestModes.OptimalPath)
                            {
                                _automation.Controller.ClickOnSprite(_correctCard);
                            }
                            else if (_automation.TestMode == TestModes.SinglePath)
                            {
                                _automation.Controller.ClickOnSprite(_distractor2);
                            }
                            else if (_automation.TestMode == TestModes.Sequence)
                            {
                                if (_questionNumber <= 4)
                                {
                                    _automation.Controller.ClickOnSprite(_correctCard);
                                }
                                else
                                {
                                    _automation.Controller.ClickOnSprite(_distractor2);
                                }
                            }
                            else
                            {
                                if (null != listScriptString)
                                {
                                    if (_automation.GetAnswer(CurrentQuestion.TargetWord.GetText()))
                                    {
                                        _automation.Controller.ClickOnSprite(_correctCard);
                                    }
                                    else
                                    {
                                        if (!_automation.Flow.ContainsKey(String.Format("{0}.{1}", 12, 0)))
                                        {
                                            _automation.Flow.Add(String.Format("{0}.{1}", 12, 0), false);
                                        }
                                        _automation.Controller.ClickOnSprite(_distractor2);
                                    }
                                }
                            }
                            _mouseReleased = false;
                        }
                        else
                        {
                            _automation.Controller.ReleaseMouseButton();
                            _mouseReleased = true;
                            _questionNumber++;
                        }
                        break;
                    // A fallback release that counts the question, used when interaction 11 did
                    // not release.
                    case 12:
                        if (!_mouseReleased)
                        {
                            _automation.Controller.ReleaseMouseButton();
                            _mouseReleased = true;
                            _questionNumber++;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, base.StateManager.State, base.StateManager.Interaction);
            }
        }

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
                _currentInteraction = base.StateManager.Interaction;
                try
                {
                    base.State12();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        break;
                    // Both distractors must now be grayed, leaving only the target selectable.
                    // Each one found ungrayed logs its own error code and clears _passed.
                    case 8:
                        foreach (IGraphic card in ShowingBlueCards ? BlueCards : RedCards)
                        {
                            string _testWord = ((IText)((Dictionary<string, object>)((ISprite)card).Vars)["word"]).GetText();
                            var _targetWord = CurrentQuestion.TargetWord.GetText();
                            var _disWord1 = CurrentQuestion.DistractorWords[0].GetText();
                            var _disWord2 = CurrentQuestion.DistractorWords[1].GetText();
                            if (_testWord.Equals(_targetWord))
                            {
                                _correctCard = card;
                            }
                            else if (_testWord.Equals(_disWord1))
                            {
                                if (!((IGrayable)card).IsGrayed)
                                {
                                    _logger.Error("Test FAILED 12.8.1 - (" + ((IText)((Dictionary<string, object>)((ISprite)card).Vars)["word"]).GetText() + ") word should be grayed and wasn't.");
                                    _passed = false;
                                }
                            }
                            else if (_testWord.Equals(_disWord2))
                            {
                                if (!((IGrayable)card).IsGrayed)
                                {
                                    _logger.Error("Test FAILED 12.8.2 -(" + ((IText)((Dictionary<string, object>)((ISprite)card).Vars)["word"]).GetText() + ") word should be grayed and wasn't.");
                                    _passed = false;
                                }
                            }
                        }
                        break;
                    // Interaction 9 toggles between clicking the correct card and releasing it. A
                    // release counts the question.
                    case 9:
                        if (_mouseReleased)
                        {
                            _automation.Controller.ClickOnSprite(_correctCard);
                            _mouseReleased = false;
                        }
                        else
                        {
                            _automation.Controller.ReleaseMouseButton();
                            _mouseReleased = true;
                            _questionNumber++;
                        }
                        break;
                    // A fallback release, used when the click from interaction 9 is still held.
                    case 10:
                        if (!_mouseReleased)
                        {
                            _automation.Controller.ReleaseMouseButton();
                            _mouseReleased = true;
                            _questionNumber++;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, base.StateManager.State, base.StateManager.Interaction);
            }
        }

        [State(13)]
        public void State13()
        {
            // Empty state with no driving logic.
            _automation.EmptyAutomationState(base.State13, base.StateManager.State, base.StateManager.Interaction);
        }

        [State(14)]
        public void State14()
        {
            // Empty state with no driving logic.
            _automation.EmptyAutomationState(base.State14, base.StateManager.State, base.StateManager.Interaction);
        }

        [State(15)]
        public void State15()
        {
            // Empty state with no driving logic.
            _automation.EmptyAutomationState(base.State15, base.StateManager.State, base.StateManager.Interaction);
        }

        [State(16)]
        public void State16()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = base.StateManager.Interaction;
                try
                {
                    base.State16();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        break;
                    // The first visit to interaction 5 runs the final checks and posts the result;
                    // posted ensures this happens only once. VerifyFlowAtEnd combines the flow
                    // check with _passed. Later visits hand control to AutomationLetsGo.
                    case 5:
                        if (!posted)
                        {
                            posted = true;
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);
                            _automation.PostFinalResult(_passed);
                            // Mastery scores are set only outside GUI mode, and only when the
                            // dataset is listed in Test_scoredDatasets or Test_scoreAll is set.
                            if ((!_automationDetector.IsGUIMode) && (Test_scoredDatasets.Contains(DataSet) || Test_scoreAll))
                            {
                                 SetMasteryScoresData(Test_masteryScoresData);
                            }
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, base.StateManager.State, base.StateManager.Interaction);
            }
        }

        [State(100)]
        public void State100()
        {
            // The terminal state is delegated with no driving logic.
            _automation.EmptyAutomationState(base.State100, base.StateManager.State, base.StateManager.Interaction);
        }
        #endregion
        /// <summary>
        /// Decides whether scripted answers are used. A sequence test type never takes the script,
        /// even when one exists. Only the resulting listScriptString is read by the states.
        /// </summary>
        private void SetupScripting()
        {
            if (null != _automation.Script && !_automation.TestType.HasFlag(TestTypes.Sequence))
            {

                _logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script NOT NULL");
                listScriptString = _automation.Script;
            }
            else
            {
                _logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script IS NULL");
            }

            if (null != listScriptString)
            {
                // The count is logged only when the script holds more than one entry; a script
                // with zero or one entry logs nothing here.
                if (listScriptString.Count > 1)
                {
                    _logger.Info("@@@@ DEBUG @@@@ - listScriptString.Count = (" + listScriptString.Count + ")");
                }
            }
            else
            {
                _logger.Info("**** DEBUG **** listScriptString = null");
            }

        }


        /// <summary>
        /// Rebuilds the expected-state list from scratch with keys of the form "state.0", for
        /// example "4.0", all starting false. States 1, 2, 5, 6, 7 and 8 are always expected, and
        /// states 15, 16 and 100 are added last. OptimalPath adds states 4 and 10, giving eleven
        /// keys in all. SinglePath adds 3, 9 and 11 through 14. Sequence adds 4 and 9 through 14.
        /// Any other mode adds none here; its keys come from the scripted branches as answers are
        /// chosen.
        /// </summary>
        private void SetFlow()
        {
            _automation.Flow.Clear();
            _automation.Flow.Add(String.Format("{0}.{1}", 1, 0), false);
            _automation.Flow.Add(String.Format("{0}.{1}", 2, 0), false);
            _automation.Flow.Add(String.Format("{0}.{1}", 5, 0), false);
            _automation.Flow.Add(String.Format("{0}.{1}", 6, 0), false);
            _automation.Flow.Add(String.Format("{0}.{1}", 7, 0), false);
            _automation.Flow.Add(String.Format("{0}.{1}", 8, 0), false);
            _logger.Info("@@@ DEBUG @@@ Mode: " + _automation.TestMode);
            // These mode-specific keys mirror the click choices made in states 2, 8 and 11 for the
            // same mode. For example, SinglePath always answers wrong, so state 3 and states 9 and
            // 11 through 14 are expected.
            if (_automation.TestMode == TestModes.SinglePath)
            {
                _logger.Info("@@@ DEBUG @@@ Adding States 3, 9, and 11-14 to Flow");
                _automation.Flow.Add(String.Format("{0}.{1}", 3, 0), false);
                _automation.Flow.Add(String.Format("{0}.{1}", 9, 0), false);
                _automation.Flow.Add(String.Format("{0}.{1}", 11, 0), false);
                _automation.Flow.Add(String.Format("{0}.{1}", 12, 0), false);
                _automation.Flow.Add(String.Format("{0}.{1}", 13, 0), false);
                _automation.Flow.Add(String.Format("{0}.{1}", 14, 0), false);
            }
            else if (_automation.TestMode == TestModes.OptimalPath)
            {
                _logger.Info("@@@ DEBUG @@@ Adding States 4 and 10 to Flow");
                _automation.Flow.Add(String.Format("{0}.{1}", 4, 0), false);
                _automation.Flow.Add(String.Format("{0}.{1}", 10, 0), false);
            }
            else if (_automation.TestMode == TestModes.Sequence)
            {
                _automation.Flow.Add(String.Format("{0}.{1}", 4, 0), false);
                _automation.Flow.Add(String.Format("{0}.{1}", 9, 0), false);
                _automation.Flow.Add(String.Format("{0}.{1}", 10, 0), false);
                _automation.Flow.Add(String.Format("{0}.{1}", 11, 0), false);
                _automation.Flow.Add(String.Format("{0}.{1}", 12, 0), false);
                _automation.Flow.Add(String.Format("{0}.{1}", 13, 0), false);
                _automation.Flow.Add(String.Format("{0}.{1}", 14, 0), false);
            }
            _automation.Flow.Add(String.Format("{0}.{1}", 15, 0), false);
            _automation.Flow.Add(String.Format("{0}.{1}", 16, 0), false);
            _automation.Flow.Add(String.Format("{0}.{1}", 100, 0), false);
        }
    }
}
