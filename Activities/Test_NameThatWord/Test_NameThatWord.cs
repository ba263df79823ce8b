/*
 * Drives a word-guessing activity automatically for testing, layered on the inherited activity
 * class, and checks its scoring and state order. Each numbered state method first runs the
 * inherited step for that state: most call it directly with its own error logging, and a few hand
 * it to EmptyAutomationState. It then acts on the current interaction number. On repeated calls
 * within one interaction, _timesThrough picks the next step, such as clicking an answer word, then
 * clicking the checkmark once waitTime has passed. CheckAnswer records a state tag in
 * _comingFromState, and the next penalty state checks that tag before taking points off
 * _datasetScore, which starts at full marks. State13 compares that expected score with the
 * activity's own score, then posts the pass/fail result across several calls.
 */
using System;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_NameThatWord
{
    /// <summary>
    /// The class is registered for the Objective, Default and Shuffle test modes, which are the
    /// three modes that SetFlow and SetCorrectIncorrect branch on.
    /// </summary>
    [AutomationModeAttribute(TestModes.Objective, true)]
    [AutomationActivityTestAttribute]
    [AutomationModeAttribute(TestModes.Default, true)]
    [AutomationModeAttribute(TestModes.Shuffle, true)]
    public class Test_NameThatWord : NameThatWord.NameThatWord
    {
        /// <summary>
        /// Stores the injected services, registers this instance with the automation, then seeds
        /// the expected flow; SetFlow reads _automation, so it must run after the field
        /// assignments.
        /// </summary>
        public Test_NameThatWord(ActivityDependencies dependencies,
                                IAutomation auto,
                                 IDateTime dateTime,
                                 IAutomationDetector automationDetector) : base(dependencies)
        {
            _dateTime = dateTime;
            _automationDetector = automationDetector;
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);

            SetFlow();
        }

        #region Private Members

        /// <summary>
        /// Each word is worth 100 points, and the three wrong-answer penalties add up to exactly
        /// 100. For example, a word answered wrong three times scores 100 - 50 - 40 - 10 = 0, which
        /// matches the note above State12.
        /// </summary>
        private const int POINTS_PER_WORD = 100;
        private const int FIRST_INCORRECT_LOSS = 50;
        private const int SECOND_INCORRECT_LOSS = 40;
        private const int THIRD_INCORRECT_LOSS = 10;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        private bool _posted;
        private DateTime _startTime;
        private readonly IDateTime _dateTime;
        private readonly IAutomationDetector _automationDetector;
        /// <summary>
        /// Milliseconds CheckAnswer waits after the last SelectAnswer (or penalty-state reset of
        /// _startTime) before it clicks the checkmark.
        /// </summary>
        private int waitTime = 1500;
        private readonly Random _randomInt = new Random();
        private int _index;
        /// <summary>
        /// One flag per word position in test_words, set when that word is clicked so a later
        /// answer to the same question picks a different word; it is cleared per question by
        /// ResetUsed.
        /// </summary>
        private readonly bool[] used = new bool[4];
        /// <summary>
        /// Step counter within the current interaction; it is set to 0 whenever a question or clue
        /// interaction begins, and each answer call advances it.
        /// </summary>
        private int _timesThrough;
        private int _datasetScore;
        /// <summary>
        /// The tag passed to the latest CheckAnswer that got past its wait; the penalty states 6, 9
        /// and 11 compare it with 2, 4 and 5 respectively.
        /// </summary>
        private int _comingFromState;
        /// <summary>
        /// Objective mode's count of wrong answers for the current word, reset in State2; the
        /// values 2 and 3 cause extra flow keys to be added.
        /// </summary>
        private int _wrongAnswerCount;
        /// <summary>
        /// Starts at -1 and is incremented in State3 before any answer is selected, so the first
        /// word uses index 0 of test_dataSetWords.
        /// </summary>
        private int _questionIndex = -1;
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and only ever changes to false when a check fails, until VerifyFlowAtEnd
        /// combines it with the flow result in State13.
        /// </summary>
        private bool _passed = true;

        #endregion

        #region States

        /// <summary>
        /// Intro step: interaction 0 verifies the flow, and interaction 1 sets the full-marks
        /// expected score and preloads graphics.
        /// </summary>
        [StateAttribute(1)]
        public void State1()
        {
            // When the automation says the activity should end, the state runs LetsGo instead of
            // its own logic; every state except 5, 8 and 12 starts this way.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                // The inner try logs a failure in the activity's own step separately, so the
                // automation switch below still runs for this interaction.
                try
                {
                    Intro();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            return;
                        }
                    case 1:
                        {
                            // Expected score starts at full marks and is only lowered by the
                            // penalty states. For example, 6 words give 6 * 100 = 600.
                            _datasetScore = test_dataSetWords.Length * POINTS_PER_WORD;
                            _logger.Info("***DEBUG*** - Total points possible for this dataset: " + _datasetScore);
                            ForceDownloadRarelyUsedIGraphics();
                            return;
                        }
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Clue1Setup step; at interaction 0 it also clears _wrongAnswerCount, so Objective mode
        /// counts wrong answers per word.
        /// </summary>
        [StateAttribute(2)]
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
                    Clue1Setup();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        {
                            //verify correct state, _interaction
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            _wrongAnswerCount = 0;
                            return;
                        }
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// First clue of a word: interaction 4 starts a new question, and interaction 5 selects an
        /// answer and then clicks the checkmark tagged 2.
        /// </summary>
        [StateAttribute(3)]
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
                    Clue1Question();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            return;
                        }
                    case 4:
                        {
                            // Clearing the used flags and advancing _questionIndex must both
                            // happen before SelectAnswer runs in interaction 5, or it would match
                            // words against the previous target.
                            ResetUsed();
                            _questionIndex++;
                            _timesThrough = 0;
                            return;
                        }
                    case 5:
                        {
                            // In Shuffle mode the clue button is pressed first, then a wrong word
                            // is selected, then the checkmark is clicked, one step per call.
                            if (_automation.TestMode == TestModes.Shuffle)
                            {
                                switch (_timesThrough)
                                {
                                    case 0:
                                        // Step 0 can span several calls: it clicks the clue
                                        // button, and only a later call that finds the button
                                        // still held releases it and moves on.
                                        if (_automation.Controller.IsMouseButtonPressed(0))
                                        {
                                            _automation.Controller.ReleaseMouseButton(0);
                                            _timesThrough++;
                                        }
                                        else
                                        {
                                            _automation.Controller.ClickOnSprite(test_clueButton1, true, 0);
                                        }
                                        return;
                                    case 1:
                                        _logger.Info("***DEBUG*** - Selecting answer (1st Clue)");
                                        SelectAnswer(SetCorrectIncorrect());
                                        _timesThrough++;
                                        return;
                                    case 2:
                                        _logger.Info("***DEBUG*** - Checking answer (1st Clue)");
                                        CheckAnswer(2);
                                        _timesThrough++;
                                        return;
                                }
                                // _timesThrough values above 2 match no case, so once the
                                // checkmark step has run no more input is sent in this
                                // interaction.
                                return;
                            }
                            else
                            {
                                // Any value of 1 or more goes to CheckAnswer, and because
                                // _timesThrough keeps growing, later calls keep retrying the
                                // checkmark until waitTime has elapsed.
                                if (_timesThrough == 0)
                                {
                                    _logger.Info("***DEBUG*** - Selecting answer (1st Clue)");
                                    SelectAnswer(SetCorrectIncorrect());
                                }
                                else
                                {
                                    _logger.Info("***DEBUG*** - Checking answer (1st Clue)");
                                    CheckAnswer(2);
                                }
                                _timesThrough++;
                                return;
                            }

                        }
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Clue1Pressed step: interaction 3 resets the step counter, and interaction 4 selects an
        /// answer and then checks it, tagged 2 as in State3.
        /// </summary>
        [StateAttribute(4)]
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
                    Clue1Pressed();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        {
                            //verify correct state, _interaction
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            return;
                        }
                    case 3:
                        {
                            _timesThrough = 0;
                            return;
                        }
                    case 4:
                        {
                            if (_timesThrough == 0)
                            {
                                _logger.Info("***DEBUG*** - Selecting answer (1st Clue)");
                                SelectAnswer(SetCorrectIncorrect());
                            }
                            else
                            {
                                _logger.Info("***DEBUG*** - Checking answer (1st Clue)");
                                CheckAnswer(2);
                            }
                            _timesThrough++;
                            return;
                        }
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Runs the CorrectState step through EmptyAutomationState; no input is driven here.
        /// </summary>
        [StateAttribute(5)]
        public void State5()
        {
            _automation.EmptyAutomationState(CorrectState, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Second clue, which follows a wrong first answer: interaction 8 checks where the
        /// checkmark came from and takes off the first penalty, and interaction 9 answers again.
        /// </summary>
        [StateAttribute(6)]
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
                    Clue2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            return;
                        }
                    case 8:
                        {
                            // A wrong answer checked from State3 or State4 leaves _comingFromState
                            // at 2, so this passes; any other tag logs an error and fails the run,
                            // but the penalty is still applied.
                            if (_comingFromState != 2)
                            {
                                _logger.Error("State accessed in wrong order. Should have come from State 2. Instead, came from State " + _comingFromState);
                                _passed = false;
                            }
                            DecrementTotalScore(FIRST_INCORRECT_LOSS);

                            // Restarts the wait clock; the next SelectAnswer sets it again before
                            // any checkmark click.
                            _startTime = _dateTime.Now;
                            _timesThrough = 0;
                            return;
                        }
                    case 9:
                        {
                            if (_automation.TestMode == TestModes.Shuffle)
                            {
                                switch (_timesThrough)
                                {
                                    case 0:
                                        if (_automation.Controller.IsMouseButtonPressed(0))
                                        {
                                            _automation.Controller.ReleaseMouseButton(0);
                                            _timesThrough++;
                                        }
                                        else
                                        {
                                            _automation.Controller.ClickOnSprite(test_clueButton2, true, 0);
                                        }
                                        return;
                                    case 1:
                                        _logger.Info("***DEBUG*** - Selecting answer (2nd Clue)");
                                        SelectAnswer(SetCorrectIncorrect());
                                        _timesThrough++;
                                        return;
                                    case 2:
                                        _logger.Info("***DEBUG*** - Checking answer (2nd Clue)");
                                        // The Shuffle branch tags this check 2, while the other
                                        // modes below tag it 4.
                                        CheckAnswer(2);
                                        _timesThrough++;
                                        return;
                                }
                                return;
                            }
                            else
                            {
                                if (_timesThrough == 0)
                                {
                                    _logger.Info("***DEBUG*** - Selecting answer (2nd Clue)");
                                    SelectAnswer(SetCorrectIncorrect());
                                }
                                else
                                {
                                    _logger.Info("***DEBUG*** - Checking answer (2nd Clue)");
                                    // Tag 4 is the value State9 expects at interaction 3.
                                    CheckAnswer(4);
                                }
                                _timesThrough++;
                                return;
                            }

                        }
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Clue2Pressed step: interaction 6 resets the step counter, and interaction 7 selects and
        /// then checks, tagged 4.
        /// </summary>
        [StateAttribute(7)]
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
                    Clue2Pressed();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        {
                            //verify correct state, _interaction
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            return;
                        }
                    case 6:
                        {
                            _timesThrough = 0;
                            return;
                        }
                    case 7:
                        {
                            if (_timesThrough == 0)
                            {
                                _logger.Info("***DEBUG*** - Selecting answer (2nd Clue)");
                                SelectAnswer(SetCorrectIncorrect());
                            }
                            else
                            {
                                _logger.Info("***DEBUG*** - Checking answer (2nd Clue)");
                                CheckAnswer(4);
                            }
                            _timesThrough++;
                            return;
                        }
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Runs the Clue3Setup step through EmptyAutomationState without driving input.
        /// </summary>
        [StateAttribute(8)]
        public void State8()
        {
            _automation.EmptyAutomationState(Clue3Setup, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Third clue: interaction 3 expects tag 4 and takes off the second penalty, and
        /// interaction 4 answers again, tagging non-Shuffle checks 5 for State11.
        /// </summary>
        [StateAttribute(9)]
        public void State9()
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
                    Clue3Question();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            return;
                        }
                    case 3:
                        {
                            if (_comingFromState != 4)
                            {
                                _logger.Error("State accessed in wrong order. Should have come from State 4. Instead, came from State " + _comingFromState);
                                _passed = false;
                            }
                            // After this the word has lost 50 + 40 = 90 of its 100 points.
                            DecrementTotalScore(SECOND_INCORRECT_LOSS);
                            _timesThrough = 0;
                            return;
                        }
                    case 4:
                        {
                            if (_automation.TestMode == TestModes.Shuffle)
                            {
                                switch (_timesThrough)
                                {
                                    case 0:
                                        if (_automation.Controller.IsMouseButtonPressed(0))
                                        {
                                            _automation.Controller.ReleaseMouseButton(0);
                                            _timesThrough++;
                                        }
                                        else
                                        {
                                            _automation.Controller.ClickOnSprite(test_clueButton3, true, 0);
                                        }
                                        return;
                                    case 1:
                                        _logger.Info("***DEBUG*** - Selecting answer (3rd Clue)");
                                        SelectAnswer(SetCorrectIncorrect());
                                        _timesThrough++;
                                        return;
                                    case 2:
                                        _logger.Info("***DEBUG*** - Checking answer (3rd Clue)");
                                        CheckAnswer(2);
                                        _timesThrough++;
                                        return;
                                }
                                return;
                            }
                            else
                            {
                                if (_timesThrough == 0)
                                {
                                    _logger.Info("***DEBUG*** - Selecting answer (3rd Clue)");
                                    SelectAnswer(SetCorrectIncorrect());
                                }
                                else
                                {
                                    _logger.Info("***DEBUG*** - Checking answer (3rd Clue)");
                                    CheckAnswer(5);
                                }
                                _timesThrough++;
                                return;
                            }

                        }
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Clue3Pressed step: interaction 3 resets the step counter, and interaction 4 selects and
        /// checks, tagged 5.
        /// </summary>
        [StateAttribute(10)]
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
                    Clue3Pressed();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        {
                            //verify correct state, _interaction
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            return;
                        }
                    case 3:
                        {
                            _timesThrough = 0;
                            return;
                        }
                    case 4:
                        {
                            if (_timesThrough == 0)
                            {
                                _logger.Info("***DEBUG*** - Selecting answer (3rd Clue)");
                                SelectAnswer(SetCorrectIncorrect());
                            }
                            else
                            {
                                _logger.Info("***DEBUG*** - Checking answer (3rd Clue)");
                                CheckAnswer(5);
                            }
                            _timesThrough++;
                            return;
                        }
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Follows a third wrong answer: interaction 3 expects tag 5 and takes off the last
        /// penalty, and interaction 4 always selects the correct word, in every mode, and checks it
        /// with tag 6.
        /// </summary>
        [StateAttribute(11)]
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
                    ThirdIncorrect();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            return;
                        }
                    case 3:
                        {
                            if (_comingFromState != 5)
                            {
                                _logger.Error("State accessed in wrong order. Should have come from State 5. Instead, came from State " + _comingFromState);
                                _passed = false;
                            }
                            // With this penalty the word's 100 points are fully used up: 100 - 50
                            // - 40 - 10 = 0.
                            DecrementTotalScore(THIRD_INCORRECT_LOSS);

                            _startTime = _dateTime.Now;
                            _timesThrough = 0;
                            return;
                        }
                    case 4:
                        {
                            if (_timesThrough == 0)
                            {
                                _logger.Info("***DEBUG*** - Selecting answer (Forced Correct)");
                                // The true argument bypasses SetCorrectIncorrect, so no flow keys
                                // are added and the Shuffle or Objective choice is ignored here.
                                SelectAnswer(true);
                            }
                            else
                            {
                                _logger.Info("***DEBUG*** - Checking answer (Forced Correct)");
                                CheckAnswer(6);
                            }
                            _timesThrough++;
                            return;
                        }
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        //should get 0 points here
        [StateAttribute(12)]
        public void State12()
        {
            // Runs the ForcedCorrect step through EmptyAutomationState without driving input.
            _automation.EmptyAutomationState(ForcedCorrect, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Finale: interaction 8 compares scores, and interaction 11 posts the result over several
        /// calls before handing control back.
        /// </summary>
        [StateAttribute(13)]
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
                    Finale();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            return;
                        }

                    case 8:
                        {
                            _logger.Info("***DEBUG*** - Activity Score: " + test_score);
                            _logger.Info("***DEBUG*** - Automation Score: " + _datasetScore);
                            // For example, with 4 words answered correctly in Default mode, the
                            // expected score stays at 400 and the activity's score must also be
                            // 400.
                            if (test_score != _datasetScore)
                            {
                                _logger.Error("Activity did not score correctly! Activity Score: " + test_score + ". Automation score: " + _datasetScore);
                                _passed = false;
                            }
                            // Default mode never enters a penalty state, so the expected score
                            // still holds full marks, and any difference from the activity's score
                            // fails here as well.
                            if (_automation.TestMode == TestModes.Default && _datasetScore != test_score)
                            {
                                _logger.Error("Should have answered all questions correct. Didn't earn all possible points.");
                                _passed = false;
                            }
                            // In Shuffle mode every word is answered wrong until it is forced
                            // correct, so all three penalties should bring the expected score to
                            // 0.
                            if (_automation.TestMode == TestModes.Shuffle && _datasetScore != 0)
                            {
                                _logger.Error("Should have answered all questions incorrect. Some points were earned.");
                                _passed = false;
                            }
                            return;
                        }
                    case 11:
                        {
                            // _automation.State is used as a step index, so each call does one
                            // step: verify the flow, log, post, then set _posted; after that,
                            // calls go to AutomationLetsGo.
                            if (!_posted)
                            {
                                switch (_automation.State)
                                {
                                    case 0:
                                        // VerifyFlowAtEnd receives the current result, so earlier
                                        // failures and the flow check end up in a single value.
                                        _passed = _automation.VerifyFlowAtEnd(_passed);
                                        _automation.State++;
                                        return;

                                    case 1:
                                        _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + ", Dataset: " + DataSet);
                                        _automation.State++;
                                        return;

                                    case 2:
                                        _automation.PostFinalResult(_passed);
                                        _automation.State++;
                                        return;

                                    case 3:
                                        _posted = true;
                                        return;
                                }
                                return;
                            }
                            _automation.AutomationLetsGo(this);
                            return;
                        }
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Hides the inherited reward screen state with new, runs it, and at interaction 43 hands
        /// control to the automation.
        /// </summary>
        [StateAttribute(-9999)]
        new public void RewardScreenState()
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
                        return;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Attaches logging handlers to the sprite's press events before the controller click; each
        /// handler detaches itself when it fires, so each click adds at most one live pair.
        /// </summary>
        private void ClickOnSprite(ISprite sprite, bool center = true)
        {
            sprite.PressBegan += sprite_PressBegan;
            sprite.PressEnded += sprite_PressEnded;
            _automation.Controller.ClickOnSprite(sprite, center);
        }

        /// <summary>
        /// Detaches itself so handlers do not pile up across repeated clicks on the same word
        /// sprite.
        /// </summary>
        private void sprite_PressEnded(object sender, PressEventArgs e)
        {
            if (_automation.Verbose)
            {
                _logger.Debug("Click Ended");
            }
            var sprite = (ISprite)sender;
            sprite.PressEnded -= sprite_PressEnded;
        }

        private void sprite_PressBegan(object sender, PressEventArgs e)
        {
            if (_automation.Verbose)
            {
                _logger.Debug("Click Began");
            }
            var sprite = (ISprite)sender;
            sprite.PressBegan -= sprite_PressBegan;
        }

        /// <summary>
        /// Marks every word position as unused again for the next question.
        /// </summary>
        private void ResetUsed()
        {
            for (int i = 0; i < used.Length; i++)
            {
                used[i] = false;
            }
        }

        /// <summary>
        /// Chooses whether the next answer should be correct: Default always, Shuffle never,
        /// Objective at random. In Objective mode it also adds the flow keys of the states that
        /// choice leads to.
        /// </summary>
        private bool SetCorrectIncorrect()
        {
            switch (_automation.TestMode)
            {
                case TestModes.Default:
                    return true;

                case TestModes.Shuffle:
                    return false;

                case TestModes.Objective:
                    //include incorrect index in flow
                    if (RandomHelper(_randomInt) > 4)
                    {
                        _wrongAnswerCount++;
                        // Each key is checked before adding, because a key added for an earlier
                        // word must not be added a second time.
                        if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 6)))
                        {
                            _automation.Flow.Add(string.Format("{0}.0", 6), false);
                        }

                        // On the second wrong answer for a word, the flow is expected to reach
                        // states 8 and 9; on the third, states 11 and 12.
                        if (_wrongAnswerCount == 2)
                        {
                            if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 8)))
                            {
                                _automation.Flow.Add(string.Format("{0}.0", 8), false);
                            }
                            if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 9)))
                            {
                                _automation.Flow.Add(string.Format("{0}.0", 9), false);
                            }
                        }
                        if (_wrongAnswerCount == 3)
                        {
                            if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 11)))
                            {
                                _automation.Flow.Add(string.Format("{0}.0", 11), false);
                            }
                            if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 12)))
                            {
                                _automation.Flow.Add(string.Format("{0}.0", 12), false);
                            }
                        }
                        return false;
                    }
                    // A correct answer leads through State5, so its key is added the first time
                    // that happens.
                    if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 5)))
                    {
                        _automation.Flow.Add(string.Format("{0}.0", 5), false);
                    }
                    return true;
            }
            // Any other test mode gets a wrong answer.
            return false;
        }

        /// <summary>
        /// Returns an integer from 0 to 9 inclusive.
        /// </summary>
        private int RandomHelper(Random rng)
        {
            return rng.Next(10);
        }

        /// <summary>
        /// To use all words in the dataset, need to check to see what word is on 
        /// which button and select accordingly.
        /// </summary>
        private void SelectAnswer(bool correct)
        {
            // Starts the wait clock that CheckAnswer measures against.
            _startTime = _dateTime.Now;
            // _index follows the position in test_words so the right used flag is read and set.
            _index = 0;

            // If a click is still in progress, this call only releases the mouse button and
            // selects nothing.
            if (!_automation.Controller.IsProcessingClick)
            {
                if (correct)
                {
                    foreach (IText word in test_words)
                    {
                        // Picks the first unused word equal to the target. For example, with words
                        // [cat, dog, cat, sun] and target cat, it picks position 0, and on a later
                        // answer for the same question, position 2.
                        if (word.GetText() == test_dataSetWords[_questionIndex].Target && !used[_index])
                        {
                            _logger.Info("***DEBUG*** - Answering CORRECT");
                            used[_index] = true;
                            ClickOnSprite(word);
                            return;
                        }
                        // Increments for every word, matched or not, so _index stays equal to the
                        // word's position.
                        _index++;
                    }
                }
                else
                {
                    foreach (IText word in test_words)
                    {
                        // Picks the first unused word that differs from the target. For example,
                        // with target cat and words [cat, dog, sun, hat], successive wrong answers
                        // pick positions 1, 2 and 3, because used is not cleared until the next
                        // question.
                        if (word.GetText() != test_dataSetWords[_questionIndex].Target && !used[_index])
                        {
                            _logger.Info("***DEBUG*** - Answering INCORRECT");
                            used[_index] = true;
                            ClickOnSprite(word);
                            return;
                        }
                        _index++;
                    }
                }
            }
            else
            {
                _automation.Controller.ReleaseMouseButton(0, true);
            }
        }

        /// <summary>
        /// Does nothing until more than waitTime ms have passed since _startTime. For example, a
        /// call at 1000 ms is ignored and a call at 1600 ms records the tag and clicks.
        /// </summary>
        private void CheckAnswer(int comingFromState)
        {
            if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTime)
            {
                _comingFromState = comingFromState;
                if (!_automation.Controller.IsProcessingClick)
                {
                    // Clicks the centre of the checkmark. For example, ScreenX 100 with Width 51
                    // gives 125.5; the 2d divisor keeps the half pixel.
                    var pt = new Point(test_Checkmark.ScreenX + test_Checkmark.Width / 2d, test_Checkmark.ScreenY + test_Checkmark.Height / 2d);
                    _automation.Controller.ClickOnPoint(pt);
                }
                else
                {
                    _automation.Controller.ReleaseMouseButton(0, true);
                }
            }
        }

        /// <summary>
        /// Lowers the expected score with no lower bound. For example, 450 with a 40 loss becomes
        /// 410.
        /// </summary>
        private void DecrementTotalScore(int loss)
        {
            _logger.Info("***DEBUG*** - Subtracting " + loss + " from the total score. Old score: " + _datasetScore + ". New score: " + (_datasetScore - loss));
            _datasetScore -= loss;
        }

        private void ForceDownloadRarelyUsedIGraphics()
        {
            // The three score graphics are initialised only when the automation is not running in
            // GUI mode.
            if (!_automationDetector.IsGUIMode)
            {
                InitializeGraphic("score_7", null, false, true);
                InitializeGraphic("score_8", null, false, true);
                InitializeGraphic("score_9", null, false, true);
            }
        }

        /// <summary>
        /// Seeds Flow with keys of the form state.0, such as 13.0, each with the value false.
        /// Default mode expects only the all-correct states, Shuffle expects every state except 5,
        /// and Objective starts with the states common to every path. SetCorrectIncorrect adds
        /// Objective's other states as answers are chosen.
        /// </summary>
        private void SetFlow()
        {
            if (_automation.TestMode == TestModes.Default)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 3), false);
                _automation.Flow.Add(string.Format("{0}.0", 5), false);
                // State5 is listed here because every Default answer is correct.
                _automation.Flow.Add(string.Format("{0}.0", 13), false);
            }
            if (_automation.TestMode == TestModes.Shuffle)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 3), false);
                // States 4, 7 and 10 appear only in Shuffle, which presses the clue buttons before
                // answering.
                _automation.Flow.Add(string.Format("{0}.0", 4), false);
                _automation.Flow.Add(string.Format("{0}.0", 6), false);
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
                _automation.Flow.Add(string.Format("{0}.0", 8), false);
                _automation.Flow.Add(string.Format("{0}.0", 9), false);
                _automation.Flow.Add(string.Format("{0}.0", 10), false);
                _automation.Flow.Add(string.Format("{0}.0", 11), false);
                _automation.Flow.Add(string.Format("{0}.0", 12), false);
                _automation.Flow.Add(string.Format("{0}.0", 13), false);
            }
            if (_automation.TestMode == TestModes.Objective)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 3), false);
                _automation.Flow.Add(string.Format("{0}.0", 13), false);
            }
        }
        #endregion
    }
}
