/*
 * Runs the SayWhat activity as an automated test that answers its questions. Each state runs its
 * base state, then acts at set interactions. Answering is done by SelectPhrase, a sequence kept in
 * _automation.State that plays the three phrase buttons, picks an answer and presses the check
 * mark, one step per call. The test mode decides at each question whether a correct answer is
 * wanted. The Correct and Incorrect states fail the test when the unexpected one is reached, and
 * each sets where the next SelectPhrase run starts. The last state verifies the flow and posts the
 * result.
 */
using Imagine.Activities.SayWhat;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using System;

namespace Imagine.Activities.Test_SayWhat
{
    /// <summary>
    /// Marked for regular mode and automation mode.
    /// </summary>
    [AutomationActivityTest]
    [AutomationModeAttribute(TestModes.Regular, true)]
    [AutomationModeAttribute(TestModes.AutomationMode, true)]
    public class Test_SayWhat : SayWhat.SayWhat
    {
        /// <summary>
        /// Index of the phrase button clicked as the answer. The code treats index 0 as the correct
        /// answer.
        /// </summary>
        int currentAnswer = 0;
        /// <summary>
        /// Next of the three phrase buttons to play in SelectPhrase step 0; it returns to 0 once
        /// all three are played.
        /// </summary>
        int buttonIndex = 0;
        /// <summary>
        /// Number of questions started, counted at interaction 0 of state 2 and passed as text to
        /// GetAnswer.
        /// </summary>
        int testQuestionCount = 0;
        private readonly IDateTime _dateTime;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        #region Initial control properties
        private int _currentInteraction = -1;
        private bool _posted = false;
        /// <summary>
        /// Overall pass flag. Correct or Incorrect sets it false on a mismatch, and it is passed
        /// through VerifyFlowAtEnd before posting.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Whether this question should be answered correctly, set from the test mode at
        /// interaction 0 of state 2.
        /// </summary>
        private bool answerCorrect = false;
        /// <summary>
        /// True after an incorrect answer to the current question, so SelectPhrase picks index 0
        /// next. The Correct state clears it.
        /// </summary>
        private bool _answerOneWrongAlready = false;

        /// <summary>
        /// Time of the last click release or timer restart. The 750 ms and 500 ms waits in
        /// SelectPhrase count from it.
        /// </summary>
        private DateTime _started = DateTime.Now;
        #endregion

        /// <summary>
        /// Whether replay has been pressed in the current TestPhrase pass. It is cleared when the
        /// Replay state starts.
        /// </summary>
        bool _replayDone = false;

        #region TestMode properties
        /// <summary>
        /// The outcome SelectPhrase step 1 aimed for. Correct and Incorrect compare it with the
        /// state actually reached.
        /// </summary>
        bool correctAnswerExpected = true;
        #endregion

        /// <summary>
        /// _started is taken from the injected clock. SetFlow runs after SetupAutomation because it
        /// reads the test mode.
        /// </summary>
        public Test_SayWhat(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory, IAutomation auto, IDateTime dateTime) : base(dependencies, progressDotsFactory)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _dateTime = dateTime;
            _started = _dateTime.Now;
            _automation.SetupAutomation(this, true);
            SetFlow();
        }

        /// <summary>
        /// Introduction
        /// </summary>
        [State(1)]
        public void Introduction()
        {
            // Introduction runs only the base state, with no automation actions.
            _automation.EmptyAutomationState(base.Introduction, this.StateManager.State, this.StateManager.Interaction);
        }

        /// <summary>
        /// Phrase Test
        /// </summary>
        [State(2)]
        public void TestPhrase()
        {
            // Every state in this class uses the same wrapper. It stops through LetsGo when
            // CheckToEndActivity says so. Otherwise the base state runs in its own try, so its
            // errors are logged as activity errors and the steps after it still run; errors in
            // those steps are logged as automation errors.
            if (_automation.CheckToEndActivity())
                this.LetsGo();
            else
            {
                try
                {
                    // Captured before the base state runs, so the switch uses the interaction this
                    // call began with.
                    _currentInteraction = this.StateManager.Interaction;
                    try
                    {
                        base.TestPhrase();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                    }
#pragma warning disable 0162
                    switch (_currentInteraction)
                    {
                        // Interaction 0 starts a question. Regular mode answers correctly and
                        // automation mode incorrectly. In the language-test mode, GetAnswer
                        // decides; a wrong answer adds "4.0" to the flow once, since SetFlow
                        // leaves the Incorrect state out for that mode.
                        case 0:
                            _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                            testQuestionCount++;
                            if (_automation.TestMode == TestModes.Regular)
                            {
                                answerCorrect = true;
                            }
                            else if (_automation.TestMode == TestModes.AutomationMode)
                            {
                                answerCorrect = false;
                            }
                            else if (_automation.TestMode == TestModes.DesLanguageTests)
                            {
                                if (_automation.GetAnswer(testQuestionCount.ToString()))
                                {
                                    answerCorrect = true;
                                }
                                else
                                {
                                    answerCorrect = false;
                                    if (!_automation.Flow.ContainsKey(4 + ".0"))
                                    {
                                        _automation.Flow.Add(4 + ".0");
                                    }
                                }
                            }
                            break;
                        // Interaction 3 restarts the timer, so the first phrase button waits 750
                        // ms from here.
                        case 3:
                            _started = _dateTime.Now;
                            break;
                        // Interaction 4 presses replay until ClickPic reports the release, then
                        // passes each later call to SelectPhrase.
                        case 4:
                            if (_replayDone)
                            {
                                SelectPhrase();
                            }
                            else
                            {
                                if (ClickPic(test_replayButton))
                                    _replayDone = true;
                            }
                            break;
                    } //switch
#pragma warning restore 0162
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
                }
            }
        }

        /// <summary>
        /// Replay
        /// </summary>
        [State(3)]
        public void Replay()
        {
            if (_automation.CheckToEndActivity())
                this.LetsGo();
            else
            {
                try
                {
                    _currentInteraction = this.StateManager.Interaction;
                    try
                    {
                        base.Replay();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                    }

#pragma warning disable 0162
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                            // Clearing _replayDone here makes the next TestPhrase pass press
                            // replay again before answering.
                            _replayDone = false;
                            break;
                        // Replay answers through SelectPhrase, continuing from whichever step
                        // _automation.State holds.
                        case 4:
                            SelectPhrase();
                            break;
                    } //switch
#pragma warning restore 0162
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
                }
            }
        }

        /// <summary>
        /// Incorrect
        /// </summary>
        [State(4)]
        public void Incorrect()
        {
            if (_automation.CheckToEndActivity())
                this.LetsGo();
            else
            {
                try
                {
                    _currentInteraction = this.StateManager.Interaction;
                    try
                    {
                        base.Incorrect();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                    }
#pragma warning disable 0162
                    switch (_currentInteraction)
                    {
                        // Reaching Incorrect when a correct answer was aimed for fails the test.
                        // Setting step 1 skips replaying the phrase buttons and goes straight to
                        // choosing, and the flag makes that choice index 0.
                        case 0:
                            _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                            if (correctAnswerExpected)
                            {
                                _logger.Error("**AUTOMATION TEST FAILED** - In InCorrect State when trying to select the Correct answer!");
                                _passed = false;
                            }
                            _automation.State = 1;
                            _answerOneWrongAlready = true;
                            break;
                        // Interaction 3 continues SelectPhrase from step 1, so index 0 is chosen
                        // and checked.
                        case 3:
                            SelectPhrase();
                            break;
                    } //switch
#pragma warning restore 0162
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
                }
            }
        }

        /// <summary>
        /// Correct
        /// </summary>
        [State(5)]
        public void Correct()
        {
            if (_automation.CheckToEndActivity())
                this.LetsGo();
            else
            {
                try
                {
                    _currentInteraction = this.StateManager.Interaction;
                    try
                    {
                        base.Correct();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                    }

                    switch (_currentInteraction)
                    {
                        // Reaching Correct after aiming for a wrong answer fails the test. Step 0
                        // and the cleared flag make the next question start by playing all three
                        // buttons again.
                        case 0:
                            _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                            if (!correctAnswerExpected)
                            {
                                _logger.Error("**AUTOMATION TEST FAILED** - In Correct State when trying to select an Incorrect answer!");
                                _passed = false;
                            }
                            _automation.State = 0;
                            _answerOneWrongAlready = false;
                            break;
                    } //switch
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
                }
            }
        }

        /// <summary>
        /// Finish
        /// </summary>
        [State(6)]
        public void Finish()
        {
            if (_automation.CheckToEndActivity())
                this.LetsGo();
            else
            {
                try
                {
                    _currentInteraction = this.StateManager.Interaction;
                    try
                    {
                        base.Finish();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                    }

                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                            break;
                        // Interaction 5 needs two calls. The first verifies the flow, logs and
                        // posts the result; any later call hands control back through
                        // AutomationLetsGo.
                        case 5:
                            if (!_posted)
                            {
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                _posted = true;
                                _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + this.DataSet);
                                _automation.PostFinalResult(_passed);
                            }
                            else
                                _automation.AutomationLetsGo(this);
                            break;
                    } //switch
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
                }
            }
        }
        #region Extra States

        /// <summary>
        /// RewardScreenState
        /// </summary>
        [State(-9999)]
        public void RewardScreenState()
        {
            if (_automation.CheckToEndActivity())
                this.LetsGo();
            else
            {
                try
                {
                    _currentInteraction = this.StateManager.Interaction;
                    try
                    {
                        base.RewardScreenState();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {
                        // At interaction 43 of the reward screen, control is handed back through
                        // AutomationLetsGo.
                        case 43:
                            _automation.AutomationLetsGo(this);
                            break;
                    } //switch
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs one step per call, keyed on _automation.State. Step 0 plays phrase buttons 0, 1 and
        /// 2 in turn, step 1 picks and clicks an answer, and step 2 presses the check mark; step 3
        /// does nothing here. Each click needs a later call to release it, and the waits are
        /// measured from _started, which ClickPic resets on every release.
        /// </summary>
        private void SelectPhrase()
        {
            switch (_automation.State)
            {
                case 0:
                    // With 750 ms required before each button, the three buttons take at least
                    // 2250 ms before the step advances. buttonIndex is reset so the next question
                    // starts at button 0.
                    if (buttonIndex < 3)
                    {
                        TimeSpan interval = _dateTime.Now - _started;
                        if (interval.TotalMilliseconds > 750 && ClickPic(test_phraseButtons[buttonIndex]))
                        {
                            buttonIndex++;
                        }
                    }
                    else
                    {
                        _automation.State = _automation.State + 1; buttonIndex = 0;
                    }
                    break;
                // Index 0 is chosen when a correct answer is wanted, or after one wrong answer to
                // this question. Otherwise an even DataSet picks index 2 and an odd one index 1.
                // For example, DataSet 3 gives 3 % 2 = 1, so index 1 is chosen.
                case 1:
                    if (answerCorrect)
                    {
                        currentAnswer = 0;

                        correctAnswerExpected = true;
                    }
                    else
                    {
                        if (!_answerOneWrongAlready)
                        {
                            if (DataSet % 2 == 0)
                            {
                                currentAnswer = 2;
                            }
                            else
                            {
                                currentAnswer = 1;
                            }

                            correctAnswerExpected = false;
                        }
                        else
                        {
                            currentAnswer = 0;
                            correctAnswerExpected = true;
                        }
                    }
                    {
                        TimeSpan interval = _dateTime.Now - _started;
                        // The break inside the block leaves the switch as soon as the answer is
                        // released and the step advanced.
                        if (interval.TotalMilliseconds > 750 && ClickPic(test_phraseButtons[currentAnswer]))
                        {
                            _logger.Info("                  ###############  Selecting Answer Index = (" + currentAnswer + "), Text = (" + test_phraseNames[currentAnswer].GetText() + ")  ##############");
                            _automation.State = _automation.State + 1; break;
                        }
                    }
                    break;
                case 2:
                    // The check mark is pressed only once it is enabled and more than 500 ms have
                    // passed since the answer click was released.
                    if ((_dateTime.Now - _started).TotalMilliseconds > 500)
                    {
                        if (this.test_checkMark.IsEnabled && ClickPic(this.test_checkMark))
                        {
                            _automation.State = _automation.State + 1;
                        }
                    }
                    break;
            }
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// When no click is in progress, ClickPic presses on the sprite and returns false. A later
        /// call, while the controller still reports the click, releases it, restarts the _started
        /// timer and returns true.
        /// </summary>
        private bool ClickPic(Imagine.Interface.Sprites.ISprite IGraphic, bool centered = true)
        {
            if (_automation.Controller.IsProcessingClick == false)
            {
                _automation.Controller.ClickOnSprite(IGraphic, centered);
                return false;
            }
            else
            {
                _automation.Controller.ReleaseMouseButton();
                _started = _dateTime.Now;
                return true;
            }
        }

        /// <summary>
        /// Regular and language-test modes expect states 1, 2, 3, 5 and 6, leaving out Incorrect.
        /// Automation mode, which answers each question wrongly first, also expects state 4. Each
        /// entry is the state number plus ".0", as VerifyFlow receives at interaction 0. TestPhrase
        /// may add "4.0" later in the language-test mode.
        /// </summary>
        private void SetFlow()
        {
            if (_automation.TestMode == TestModes.Regular)
            {
                _automation.Flow.Add(1 + ".0");
                _automation.Flow.Add(2 + ".0");
                _automation.Flow.Add(3 + ".0");
                _automation.Flow.Add(5 + ".0");
                _automation.Flow.Add(6 + ".0");
            }

            if (_automation.TestMode == TestModes.AutomationMode)
            {
                _automation.Flow.Add(1 + ".0");
                _automation.Flow.Add(2 + ".0");
                _automation.Flow.Add(3 + ".0");
                _automation.Flow.Add(4 + ".0");
                _automation.Flow.Add(5 + ".0");
                _automation.Flow.Add(6 + ".0");
            }

            if (_automation.TestMode == TestModes.DesLanguageTests)
            {
                _automation.Flow.Add(1 + ".0");
                _automation.Flow.Add(2 + ".0");
                _automation.Flow.Add(3 + ".0");
                _automation.Flow.Add(5 + ".0");
                _automation.Flow.Add(6 + ".0");
            }
        }
        #endregion
    }
}
