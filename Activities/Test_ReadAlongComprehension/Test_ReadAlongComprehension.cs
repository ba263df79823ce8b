/*
 * Drives the ReadAlongComprehension activity automatically by subclassing it and wrapping each
 * numbered state step. Each wrapper copies the current interaction, runs the base step, then acts
 * on a few chosen interactions. The constructor registers with the automation object and seeds its
 * Flow map with "state.interaction" keys, which VerifyFlow and VerifyFlowAtEnd work with.
 * WaitForDrop picks an answer, sometimes a wrong one first, presses it and drags it to the
 * question's drop spot over repeated calls. CorrectDrop and IncorrectDrop check that the drop
 * ended in the state that currentWrongAnswer expects, and EndState posts the combined pass/fail
 * result once.
 */
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Sprites;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Test_ReadAlongComprehension
{
    [AutomationModeAttribute(Interface.Attributes.TestModes.QuickTest, true)]
    [AutomationModeAttribute(Interface.Attributes.TestModes.Regression, true)]
    [AutomationActivityTest]
    public class Test_ReadAlongComprehension : ReadAlongComprehension.ReadAlongComprehension
    {
        readonly Automation.IAutomation _automation;
        readonly ILogger _logger;
        /// <summary>
        /// Set once the final result has been posted, so later interaction-3 calls in State7 go to
        /// AutomationLetsGo instead of posting again.
        /// </summary>
        bool posted;
        /// <summary>
        /// Captured from StateManager.Interaction before the base step runs, so each switch acts on
        /// the interaction the call started at, even if the base step moves the state manager on.
        /// </summary>
        int _currentInteraction = -1;
        /// <summary>
        /// Starts true, and every failed check sets it false; nothing shown sets it back to true,
        /// so one failure marks the whole run as failed.
        /// </summary>
        bool _passed = true;
        /// <summary>
        /// Index in GanswerTexts whose text equals the current question's AnswerText; it keeps its
        /// old value if no answer matches.
        /// </summary>
        int correctAnswer = -1;
        /// <summary>
        /// Index of the answer that gets pressed and dragged; the drop-state error messages also
        /// read it.
        /// </summary>
        int answerIndex = -1;
        /// <summary>
        /// Set true only in Regression mode, and never cleared afterwards in this class.
        /// </summary>
        bool ChooseWrongAnswer = false;
        /// <summary>
        /// The drop states also use it: a CorrectDrop while it is not -1, or an IncorrectDrop while
        /// it is -1, fails the test.
        /// </summary>
        int currentWrongAnswer = -1; // -1 = no wrong answer chosen, otherwise the index of the wrong answer
        /// <summary>
        /// Cursor position during a drag, advanced in place by WalkToPoint through ref on each call
        /// until it reaches dropSpot.
        /// </summary>
        Point walkingPoint;
        Point dropSpot;

        public Test_ReadAlongComprehension(ActivityDependencies dependencies, Automation.IAutomation auto, IProgressDotsFactory progressDotsFactory)
                : base(dependencies, progressDotsFactory)
        {
            _automation = auto;
            _logger = dependencies.Logger;

            // Registers this instance with automation, then SetFlow fills the expected flow keys
            // before any state runs.
            _automation.SetupAutomation(this, true);
            SetFlow();
        }

        /// <summary>
        /// SetupAndIntro State
        /// </summary>
        [State(1)]
        public void State1()
        {
            // Setup needs no scripted input, so the base step goes straight to
            // EmptyAutomationState with the current state and interaction.
            _automation.EmptyAutomationState(SetupAndIntro, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// ReadQuestion State
        /// </summary>
        [State(2)]
        public void State2()
        {
            _automation.EmptyAutomationState(ReadQuestion, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// WaitForDrop State
        /// </summary>
        [State(3)]
        public void State3()
        {
            // When automation asks to end the activity, LetsGo is called and the whole state step
            // is skipped, including the base WaitForDrop.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            // The outer catch logs automation errors. The inner try around the base step logs
            // activity errors separately, so a throw in activity code still lets the scripted
            // input below run.
            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    WaitForDrop();
                }
                catch (System.Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                // Interaction 0 records the state visit for flow checking; interaction 8 is where
                // the answer is dragged.
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Do after all necessary code has completed - in Activity level code
                    case 8:
                        // This method is called repeatedly. When no click is in progress it
                        // chooses and presses an answer; on later calls the else branch keeps
                        // walking the drag until release.
                        if(_automation.Controller.IsProcessingClick == false)
                        {
                            //We need to 'equal' the text in string values (to make sure correct answer gets pulled)
                            string text = "";
                            // Each answer text gets the length check, and an answer whose text
                            // equals the question's AnswerText is taken as correct; if several
                            // match, the last one wins.
                            for (int i = 0; i < GanswerTexts.Count; i++)
                            {
                                text = GanswerTexts[i].GetText();

                                VerifyAnswerText(text);

                                if (text == Gdata.Questions[GcurrentQuestion].AnswerText)
                                {
                                    correctAnswer = i;

                                    answerIndex = correctAnswer; // the first time around we want to match the correct answer
                                }
                            }

                            if(_automation.TestMode == Interface.Attributes.TestModes.Regression)
                            {
                                // we'll go a single wrong answer then a correct answer for every question
                                ChooseWrongAnswer = true;
                            }
                            // Choose Wrong Answer before dropping the correct answer
                            if (ChooseWrongAnswer == true)
                            {
                                // this specific scenario will always attempt one wrong drop, so, just add the flow string here.
                                if (!_automation.Flow.ContainsKey($"{5}.0"))
                                {
                                    // Added with false, like the keys in SetFlow, so IncorrectDrop
                                    // interaction 0 becomes part of the expected flow; the
                                    // ContainsKey guard stops a later question from adding the
                                    // same key again.
                                    _automation.Flow.Add($"{5}.0", false);
                                }

                                // On the first pass the index rotates 0→1, 1→2, 2→0 away from the
                                // correct one, e.g. correctAnswer 2 gives answerIndex 0, stored as
                                // the pending wrong answer.
                                if (currentWrongAnswer == -1)
                                {
                                    // the first time around we wont match an array index with the 'wrong answer'
                                    // instead we'll take the next index
                                    if (answerIndex == 0)
                                    {
                                        answerIndex = 1;
                                    }
                                    else if (answerIndex == 1)
                                    {
                                        answerIndex = 2;
                                    }
                                    else if (answerIndex == 2)
                                    {
                                        answerIndex = 0;
                                    }

                                    currentWrongAnswer = answerIndex;
                                }
                                // now we want to do a third drop to complete full activity
                                else if (GnumberOfIncorrects < 2)
                                {
                                    if (currentWrongAnswer == 0 && correctAnswer == 1 || currentWrongAnswer == 1 && correctAnswer == 0)
                                    {
                                        answerIndex = 2;
                                    }
                                    else if (currentWrongAnswer == 0 && correctAnswer == 2 || currentWrongAnswer == 2 && correctAnswer == 0)
                                    {
                                        answerIndex = 1;
                                    }
                                    else if (currentWrongAnswer == 1 && correctAnswer == 2 || currentWrongAnswer == 2 && correctAnswer == 1)
                                    {
                                        answerIndex = 0;
                                    }

                                    currentWrongAnswer = answerIndex;
                                }
                                else // the last scenario, dropping 2 wrongs in a row is possible so we need to set answerIndex to correctAnswer here.
                                {
                                    // After two incorrect drops the correct answer is dropped, and
                                    // the reset to -1 happens first so the CorrectDrop check
                                    // expects a correct drop; each question runs wrong, wrong,
                                    // correct.
                                    currentWrongAnswer = -1; // reset the next time around
                                    answerIndex = correctAnswer;
                                }
                            }

                            // verify the question text variable (more so just to be sure the Rno Value(s) are hitting on first try)
                            if(GquestionGraphicLightSpot.Visible == false)
                            {
                                VerifyQuestionText(GcurrentQuestionExcerptText.GetText());
                            }
                            VerifyQuestionText(GcurrentQuestionText.GetText());
                            // Presses the chosen answer and starts the walk from its center; the
                            // drop target is the graphic light spot when it is visible, otherwise
                            // the question text light spot.
                            _automation.Controller.ClickOnSprite(GanswerTexts[answerIndex], false, 0, 0.0f, 0.0f, 10);
                            walkingPoint = _automation.Controller.GetCenterPoint(GanswerTexts[answerIndex]);
                            if (GquestionGraphicLightSpot.Visible == true)
                            {
                                // there are some scenarios in this activity not included in most that this activity includes - Visuals for question!
                                // that means visible instead of invisible and having a questionText
                                dropSpot = _automation.Controller.GetCenterPoint(GquestionGraphicLightSpot);
                            }
                            else
                            {
                                dropSpot = _automation.Controller.GetCenterPoint(GquestionTextLightSpot);
                            }
                        }
                        else
                        {
                            // WalkToPoint moves walkingPoint toward dropSpot with a step of 10;
                            // once it returns true, the button is released and the drop is done.
                            if(_automation.Controller.WalkToPoint(ref walkingPoint, dropSpot, 10.0f, true))
                            {
                                _automation.Controller.ReleaseMouseButton();
                            }
                        }
                        break;
                }
            }
            catch (System.Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// CorrectDrop State
        /// </summary>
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
                    CorrectDrop();
                }
                catch (System.Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Do after all necessary code has completed - in Activity level code
                    case 3:
                        // Reaching CorrectDrop while a wrong answer is pending means the game took
                        // the dropped word as correct, so the run fails; OnMoveOnButton then moves
                        // the activity on either way.
                        if(currentWrongAnswer != -1)
                        {
                            _logger.Error($"**AUTOMATION TEST FAILED** - In CorrectDrop State when dropping the wrong answer word ({GanswerTexts[answerIndex].GetText()}).");
                            _passed = false;
                        }
                        OnMoveOnButton();
                        break;
                }
            }
            catch (System.Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// IncorrectDrop State
        /// </summary>
        [State(5)]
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
                    IncorrectDrop();
                }
                catch (System.Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // The reverse check: an incorrect drop with no wrong answer pending means
                        // the correct word was rejected.
                        if (currentWrongAnswer == -1)
                        {
                            _logger.Error($"**AUTOMATION TEST FAILED** - In InCorrectDrop State when dropping the wrong answer word ({GanswerTexts[answerIndex].GetText()}).");
                            _passed = false;
                        }
                        break;
                }
            }
            catch (System.Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// QuestionEnd State
        /// </summary>
        [State(6)]
        public void State6()
        {
            _automation.EmptyAutomationState(QuestionEnd, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// EndState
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
                    EndState();
                }
                catch (System.Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 3:
                        // The first call at interaction 3 folds the flow check into _passed, logs
                        // it with the dataset, and posts it; later calls only hand control back
                        // through AutomationLetsGo.
                        if(!posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _logger.Info($"Final result: {_passed} Dataset: {DataSet}", false);
                            posted = true;
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (System.Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// RewardScreenState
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
                catch (System.Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                // Only the closing interaction acts; every other interaction just runs the base
                // reward-screen step.
                switch (_currentInteraction)
                {
                    case 43: // The final interaction, and thus, the last thing done with this instance of the activity
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (System.Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Verifies a word is/can be a valid Answer text
        /// </summary>
        /// <param name="text"></param>
        private void VerifyAnswerText(string text)
        {
            // A length under 2 fails, so an empty string also fails; nothing else about the word
            // is checked.
            if (text.Length < 2)
            {
                _logger.Error($"**AUTOMATION TEST FAILED** - Answer Text is most likely too short to be valid ({text}).");
                _passed = false;
            }
        }

        /// <summary>
        /// Checks that question text has at least two characters and starts with A–Z, '_' or
        /// '&lt;', skipping one leading straight or curly double quote; e.g. "“Why" passes on 'W'
        /// and "why" fails.
        /// </summary>
        private void VerifyQuestionText(string text)
        {
            if (text.Length < 2)
            {
                _logger.Error($"**AUTOMATION TEST FAILED** - Answer Text is most likely too short to be valid ({text}).");
                _passed = false;
                return;
            }

            // The length check above makes text[1] safe to read when a quote is skipped; the
            // decimal value goes into the error message as the character code.
            char testChar = text[0];
            decimal testDecimal = (decimal)testChar;
            if(testDecimal == '"' || testDecimal == '“')
            {
                testChar = text[1];
                testDecimal = (decimal)testChar;
            }
            if (testChar < 'A' || testChar > 'Z')
            {
                if(testChar != '_' && testChar != '<')
                {
                    _logger.Error($"**AUTOMATION TEST FAILED** - Question text ({text}) did not start with a capital letter. Decimal value - ({testDecimal})");
                    _passed = false;
                }
            }
       }

        /// <summary>
        /// Seeds interaction-0 keys for states 1, 2, 3, 4, 6 and 7. State 5 is left out here and
        /// added in WaitForDrop only when a wrong drop is planned.
        /// </summary>
        private void SetFlow()
        {
            // 1. SetupAndIntro
            _automation.Flow.Add($"{1}.0", false);

            // 2. ReadQuestion
            _automation.Flow.Add($"{2}.0", false);

            // 3. WaitForDrop
            _automation.Flow.Add($"{3}.0", false);

            // 4. CorrectDrop
            _automation.Flow.Add($"{4}.0", false);

            // 6. QuestionEnd
            _automation.Flow.Add($"{6}.0", false);

            // 7. EndState
            _automation.Flow.Add($"{7}.0", false);
        }
    }
}
