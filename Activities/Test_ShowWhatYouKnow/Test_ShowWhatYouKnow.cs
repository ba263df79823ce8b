/*
 * Wraps each state of the ShowWhatYouKnow lesson so that an automated run plays it and checks it.
 * Each state method may leave early at the automation service's request, runs the base state, then
 * acts on a few interactions: reporting the visit to VerifyFlow, clicking the video or a word,
 * counting answers, and clearing _passed when a check fails. The test mode read from the
 * automation service chooses which word is clicked and which states SetFlow expects. End or
 * ActivityComplete posts the result once, and later passes or the reward screen hand control back.
 */
using System;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Pel;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Controllers;
using Imagine.Interface.Event;
using Imagine.Interface.Event.Args;
using Imagine.Interface.Utils.Animation;
using Imagine.Interface.Utils.Processor;
using UnityEngine;
using Imagine.Interface.Sprites;
using Math = System.Math;
using Imagine.Interface.Services.Pel;
using Imagine.Interface.Framework;

using Imagine.Interface.UI;

namespace Imagine.Activities.Test_ShowWhatYouKnow
{
    /// <summary>
    /// Marks the class as an automation test of the lesson it derives from, and names the
    /// Automation and GUI modes through two AutomationMode attributes.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.Automation)]
    [AutomationMode(TestModes.GUI)]
    public class Test_ShowWhatYouKnow : ShowWhatYouKnow.ShowWhatYouKnow
    {
        /// <summary>
        /// Supplies the test mode, the script, the Flow list of expected states, the click
        /// controller and the shared State counter that all state methods read and write.
        /// </summary>
        private readonly IAutomation _automation;
        private readonly ILogger _logger;

        /// <summary>
        /// Set the first time End interaction 6 or ActivityComplete interaction 2 posts the result;
        /// from then on those interactions only hand control back.
        /// </summary>
        private bool posted = false;
        /// <summary>
        /// Incremented on each entry into the Correct state, so it equals the number of questions
        /// finished so far. In TestCustom1 mode its string form is the key passed to GetAnswer: the
        /// first question asks for "0", the second for "1", and so on.
        /// </summary>
        private int _questionNum;
        /// <summary>
        /// Records which word the test clicked last, so the Wrong and Correct states can tell
        /// whether the lesson reacted to the right word. It starts false.
        /// </summary>
        private bool CurrentWordSelectedCorrect;
        /// <summary>
        /// Set once by the video click in interaction 14 and never cleared, so the video is clicked
        /// only on the first pass of the whole run.
        /// </summary>
        private bool VideoReplayed;

        /// <summary>
        /// Copied from StateManager before the base state runs, so each switch acts on the
        /// interaction that was current on entry, even if the base call moves the state manager on.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Counts questions answered right at the first try; it is logged only in TestCustom1 mode.
        /// </summary>
        private int correctAnswerPicked;
        /// <summary>
        /// Counts every entry into the Wrong state; it is logged only in TestCustom1 mode.
        /// </summary>
        private int incorrectAnswerPicked;
        /// <summary>
        /// Starts true and is set to false by any failed check; the value from VerifyFlowAtEnd
        /// replaces it just before posting.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Starts true, so in any mode other than the three handled in interaction 13 the wrong
        /// word is clicked. In Correct mode it is set to false once and stays false for every later
        /// question.
        /// </summary>
        private bool SelectWrongWord = true;
        /// <summary>
        /// Tells the Correct state whether this question was first answered wrongly, so the
        /// question is not counted as correct.
        /// </summary>
        private bool incorrectFirst;

        /// <summary>
        /// The progress dots factory is passed straight on to the base lesson.
        /// </summary>
        public Test_ShowWhatYouKnow(ActivityDependencies dependencies, IAutomation auto, IProgressDotsFactory progressDotsFactory)
            : base(dependencies, progressDotsFactory)
        {
            _automation = auto;
            _logger = dependencies.Logger;

            // Registration comes before SetFlow, which reads _automation.TestMode, so the expected
            // flow depends on the mode set at construction time.
            _automation.SetupAutomation(this);

            SetFlow();
        }

        //StartState
        [State(1)]
        public void State1()
        {
            // On a stop request the base state is not run at all and LetsGo is called instead, so
            // the lesson makes no further progress.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            // Anything thrown by the test code below is logged as an automation error with the
            // current state and interaction, and is not passed on to the state manager.
            try
            {
                _currentInteraction = StateManager.Interaction;

                // An exception from the lesson's own State1 is logged as an activity error, and
                // the switch below still runs for the same interaction.
                try
                {
                    base.State1();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        {
                            // Interaction 0 of each state reports the visit with its state number,
                            // which matches the "state.0" keys that SetFlow adds, such as "1.0".
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            // The message reports "NOT NULL" only when a script exists and the run
                            // is not part of a sequence. Inside a sequence it reports "IS NULL"
                            // even when a script is set.
                            if (_automation.Script != null && (_automation.TestType & TestTypes.Sequence) != TestTypes.Sequence)
                            {
                                _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL");
                            }
                            else
                            {
                                _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL");
                            }
                        }
                        break;
                    // Interactions 12, 13 and 14 run once per question, in this order, so each
                    // question is set up before its word is clicked.
                    case 12:
                        {
                            // Interaction 12 resets the flag for each question, so incorrectFirst
                            // describes only the current question.
                            incorrectFirst = false;
                        }
                        break;
                    // Interaction 13 decides for the current question which word interaction 14
                    // will click.
                    case 13:
                        {
                            if (_automation.TestMode == TestModes.Test_ShowWhatYouKnow_Correct)
                            {
                                SelectWrongWord = false;
                            }

                            // In Incorrect mode every question is answered wrongly first; the
                            // Wrong state then clicks the correct word, so states 2 and 3 are both
                            // visited for each question.
                            if (_automation.TestMode == TestModes.Test_ShowWhatYouKnow_Incorrect)
                            {
                                incorrectFirst = true;
                                SelectWrongWord = true;
                            }

                            // In TestCustom1 mode the answer for each question comes from the
                            // script through GetAnswer, and the state that answer leads to is
                            // added to the expected flow.
                            if (_automation.TestMode == TestModes.TestCustom1)
                            {
                                // setting SelectWrongWord to false will cause activity to select the correct answers for all levels
                                if (_automation.GetAnswer(_questionNum.ToString()))
                                {
                                    SelectWrongWord = false;
                                    // Each key is added only if missing. With answers true, false,
                                    // true, "3.0" is added on the first question, "2.0" on the
                                    // second, and nothing on the third.
                                    if (!_automation.Flow.ContainsKey("3" + ".0"))
                                    {
                                        _automation.Flow.Add("3" + ".0", false);
                                    }
                                }
                                else
                                {
                                    // otherwise wrong answer is selected
                                    incorrectFirst = true;
                                    SelectWrongWord = true;
                                    if (!_automation.Flow.ContainsKey("2" + ".0"))
                                    {
                                        _automation.Flow.Add("2" + ".0", false);
                                    }
                                }
                            }
                        }
                        break;
                    case 14:
                        {
                            // The first pass replays the video, and only later passes click a
                            // word, so that the check in state 11 sees VideoReplayed set.
                            if (VideoReplayed && _automation.State == 0)
                            {
                                // Index 1 of test_textWords is clicked as the wrong word and index
                                // 0 as the correct one; the checks in the Wrong and Correct states
                                // use the same indices.
                                if (SelectWrongWord)
                                {
                                    if (_automation.State == 0)
                                    {
                                        _logger.Info("@@@@ DEBUG @@@@ - Clicking on Wrong Word (" + test_textWords[1].Vars["word"] + ")-(" + (test_currentQuestion + 1) + " of " + test_numberOfQuestions + ")");
                                        CurrentWordSelectedCorrect = false;
                                        _logger.Info("@@@@ DEBUG @@@@ - Height = (" + test_textWords[1].Height + ")");
                                        // The click lands a quarter of the sprite's height below
                                        // its reference point; for a height of 40 the offset is
                                        // -10.
                                        _automation.Controller.ClickOnSprite(this.test_textWords[1], true, 0, 0, (int)(-(test_textWords[1].Height / 4)));
                                    }
                                }
                                else
                                {
                                    if (_automation.State == 0)
                                    {
                                        _logger.Info("@@@@ DEBUG @@@@ - Clicking on Correct Word (" + test_textWords[0].Vars["word"] + ")-(" + (test_currentQuestion + 1) + " of " + test_numberOfQuestions + ")");
                                        CurrentWordSelectedCorrect = true;
                                        _logger.Info("@@@@ DEBUG @@@@ - Height = (" + test_textWords[0].Height + ")");
                                        _automation.Controller.ClickOnSprite(this.test_textWords[0], true, 0, 0, (int)(-(test_textWords[0].Height / 4)));
                                    }
                                }
                            }
                            else if (!VideoReplayed)
                            {
                                // The flag is set before the click, so the check in state 11
                                // already sees it true when the replay starts.
                                VideoReplayed = true;
                                _logger.Info("@@@@ DEBUG @@@@ - Clicking on Video Screen to replay video.");
                                _automation.Controller.ClickOnSprite(this.test_cloze, true);
                            }

                            // _automation.State works as a two-tick click: on tick 0 the button is
                            // pressed, on the next tick it is released and the counter is reset to
                            // -1, and the increment then brings it back to 0.
                            if (_automation.State > 0)
                            {
                                _automation.State = -1;
                                _automation.Controller.ReleaseMouseButton(0);
                            }

                            _automation.State++;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        //WrongAnswerState
        [State(2)]
        public void Wrong()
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
                    base.Wrong();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);

                            // Every entry into the Wrong state is counted, whatever the test mode
                            // is.
                            incorrectAnswerPicked++;
                            // Reaching the Wrong state after a click on the correct word means the
                            // lesson rejected the right answer, which fails the test.
                            if (CurrentWordSelectedCorrect)
                            {
                                _logger.Error("**AUTOMATION TEST FAILED** - In Wrong Answer state selecting the correct word (" + ((ISprite)test_textWords[0]).Vars["word"] + ")");
                                _passed = false;
                            }
                        }
                        break;
                    // Interaction 4 of the Wrong state uses the same press and release pattern on
                    // _automation.State as interaction 14 of state 1.
                    case 4:
                        {
                            // After a wrong answer the correct word is clicked, so the lesson can
                            // move on to the Correct state.
                            if (_automation.State == 0)
                            {
                                _logger.Info("@@@@ DEBUG @@@@ - Clicking on Correct Word (" + test_textWords[0].Vars["word"] + ")-(" + (test_currentQuestion + 1) + " of " + test_numberOfQuestions + ")");
                                // Setting the flag before the click keeps the Correct state from
                                // reporting a wrong word after this recovery click.
                                CurrentWordSelectedCorrect = true;
                                _logger.Info("@@@@ DEBUG @@@@ - Height = (" + test_textWords[0].Height + ")");
                                _automation.Controller.ClickOnSprite(this.test_textWords[0], true, 0, 0, (int)(-(test_textWords[0].Height / 4)));
                            }

                            if (_automation.State > 0)
                            {
                                _automation.State = -1;
                                _automation.Controller.ReleaseMouseButton(0);
                            }

                            _automation.State++;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        //CorrectAnswerState
        [State(3)]
        public void Correct()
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
                    base.Correct();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        {
                            // After a wrong first answer the question is still finished here, but
                            // it is counted only in _questionNum, not in correctAnswerPicked.
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);

                            //Count the number of correct answers picked.
                            _questionNum++;
                            // A question counts as correctly answered only when no wrong answer
                            // was given first on that question.
                            if (!incorrectFirst)
                            {
                                correctAnswerPicked++;
                            }

                            // Reaching the Correct state after a wrong click means that the lesson
                            // accepted the wrong word, which fails the test.
                            if (!CurrentWordSelectedCorrect)
                            {
                                _logger.Error("**AUTOMATION TEST FAILED** - In Correct Answer state selecting the wrong word (" + test_textWords[1] + ")");
                                _passed = false;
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

        //ActivityEndState
        [State(4)]
        public void End()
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
                    base.End();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        }
                        break;
                    // Interaction 6 of the End state holds the final checks; the same checks run
                    // again at interaction 2 of ActivityComplete.
                    case 6:
                        {
                            // Every question must have been answered by the time the End state is
                            // reached.
                            if (test_currentQuestion != test_numberOfQuestions)
                            {
                                // test_currentQuestion counts from zero while playing, as the "+
                                // 1" in the click logs shows, so with 5 questions it must have
                                // reached 5 by the end.
                                _logger.Error("**AUTOMATION TEST FAILED** - Answer count (" + test_currentQuestion + ") not equal to (" + test_numberOfQuestions + ")");
                                _passed = false;
                            }

                            // The result is posted on the first pass through either End or
                            // ActivityComplete. Later passes only hand control back, so the result
                            // is never posted twice.
                            if (!posted)
                            {
                                //Comparing to see if the flow contains added values.
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);
                                posted = true;
                                // The pass that posts the result does not call AutomationLetsGo,
                                // so leaving the activity depends on a later pass here, on
                                // ActivityComplete interaction 2, or on reward screen interaction
                                // 43.
                                _automation.PostFinalResult(_passed);
                                if (_automation.TestMode == TestModes.TestCustom1)
                                {
                                    _logger.Info("Dataset = " + DataSet + " -- Question Count = " + _questionNum + " -- Correct answer = " + correctAnswerPicked + " --- Incorrect answer = " + incorrectAnswerPicked);
                                }
                            }
                            else
                            {
                                // Once posted is set, each later pass through this interaction
                                // hands control back to the automation service.
                                _automation.AutomationLetsGo(this);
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

        // This State was added as a state to NOT lose control of automation on leaving Activity
        [State(5)]
        public void ActivityComplete()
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
                    base.ActivityComplete();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        }
                        break;
                    // Because posted is shared with End, whichever of the two states is reached
                    // first posts the result, and the other only hands control back.
                    case 2:
                        {
                            if (test_currentQuestion != test_numberOfQuestions)
                            {
                                // The answer count is checked again here, so a missing answer is
                                // logged once more even after End has already posted.
                                _logger.Error("**AUTOMATION TEST FAILED** - Answer count (" + test_currentQuestion + ") not equal to (" + test_numberOfQuestions + ")");
                                _passed = false;
                            }

                            if (!posted)
                            {
                                //Comparing to see if the flow contains added values.
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                _logger.Info("Final result posted");
                                _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);
                                posted = true;
                                _automation.PostFinalResult(_passed);
                                if (_automation.TestMode == TestModes.TestCustom1)
                                {
                                    _logger.Info("Dataset = " + DataSet + " -- Question Count = " + _questionNum + " -- Correct answer = " + correctAnswerPicked + " --- Incorrect answer = " + incorrectAnswerPicked);
                                }
                            }
                            else
                            {
                                _automation.AutomationLetsGo(this);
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

        //ReplayVideoState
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
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State11();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        {
                            // The replay state is entered only through the video click made in
                            // interaction 14.
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);

                            // The replay state is valid only when the test itself clicked the
                            // video first.
                            if (!VideoReplayed)
                            {
                                _logger.Error("**AUTOMATION TEST FAILED** - In Replay Video State and shouldn't be!");
                                _passed = false;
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

        /// <summary>
        /// The reward screen makes no checks; it only runs the base state and hands control back at
        /// a single interaction.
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
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 43:
                        {
                            // Interaction 43 of the reward screen is where control is handed back
                            // to the automation service.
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
        /// Each mode adds the states it expects to visit. Modes that are not listed add nothing,
        /// and TestCustom1 adds states 2 and 3 later, once the answers are known.
        /// </summary>
        private void SetFlow()
        {
            // Correct mode expects states 1, 3, 4, 5 and 11 but not state 2, because no wrong word
            // is ever clicked in that mode.
            if (_automation.TestMode == TestModes.Test_ShowWhatYouKnow_Correct)
            {
                _automation.Flow.Add(1 + ".0", false);
                _automation.Flow.Add(3 + ".0", false);
                _automation.Flow.Add(4 + ".0", false);
                _automation.Flow.Add(5 + ".0", false);
                _automation.Flow.Add(11 + ".0", false);
            }
            // Incorrect mode also expects state 2, because every question is answered wrongly
            // before it is answered correctly.
            if (_automation.TestMode == TestModes.Test_ShowWhatYouKnow_Incorrect)
            {
                _automation.Flow.Add(1 + ".0", false);
                _automation.Flow.Add(2 + ".0", false);
                _automation.Flow.Add(3 + ".0", false);
                _automation.Flow.Add(4 + ".0", false);
                _automation.Flow.Add(5 + ".0", false);
                _automation.Flow.Add(11 + ".0", false);
            }
            // TestCustom1 starts without states 2 and 3; interaction 13 adds them once GetAnswer
            // has shown which of them will be visited.
            if (_automation.TestMode == TestModes.TestCustom1)
            {
                _automation.Flow.Add(1 + ".0", false);
                _automation.Flow.Add(4 + ".0", false);
                _automation.Flow.Add(5 + ".0", false);
                // State 11 is expected in each of the three modes, because the video is clicked
                // once on the first question whatever the mode.
                _automation.Flow.Add(11 + ".0", false);
            }
        }

    }
}
