/*
 * Runs the syllable story activity automatically under several test modes by subclassing it and
 * wrapping each numbered state handler. Each [State(n)] method either hands its base handler to
 * EmptyAutomationState, or runs the base handler itself and then acts on the interaction number it
 * read before that call. Acting means pressing or releasing the mouse on sprites through the
 * automation controller, so one click takes two calls. SetFlow fills _automation.Flow with
 * 'state.0' keys chosen by test mode and DataSet, some states add keys while running, and
 * interaction 0 of each driven state calls VerifyFlow. State 17 checks the flow, posts the result
 * once and then hands off to AutomationLetsGo.
 */
using System;
using System.Linq;
using Imagine.Activities.SyllableStory;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Sprites;
using Imagine.Automation;

namespace Imagine.Activities.Test_SyllableStory
{
    /// <summary>
    /// Members such as test_characters, test_data, test_separator and DataSet are not declared in
    /// this class and come from the base SyllableStory, whose state handlers each method below
    /// calls or passes on.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.TestMode1, true)]
    [AutomationMode(TestModes.TestMode3, 1, true)]
    [AutomationMode(TestModes.Retail, true)]
    [AutomationMode(TestModes.TestMode2, 1, true)]
    public class Test_SyllableStory : SyllableStory.SyllableStory
    {
        private readonly IAutomation _automation;
        private readonly IAutomationDetector _automationDetector;
        private readonly Interface.Framework.ILogger _logger;
        /// <summary>
        /// Position in test_characters while vowels or consonants are being selected; reset to 0 at
        /// interaction 0 of state 7 and advanced one character per completed step.
        /// </summary>
        private int _characterIndex;
        /// <summary>
        /// Interaction number captured at the start of each driven state before its base handler
        /// runs; it starts at -1, which matches no case in any switch.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Phase of the separator drag in MoveSeparator: 0 chooses the target point, 1 presses on
        /// the separator and walks the pointer to that target.
        /// </summary>
        private int _movingSeparator;
        /// <summary>
        /// Overall result handed to VerifyFlowAtEnd; it starts true and only that call's return
        /// value in state 17 replaces it.
        /// </summary>
        private bool _passed = true;

        /// <summary>
        /// Start of the separator drag, taken from ClickOnSprite; WalkToPoint updates it by ref, so
        /// it tracks the pointer as it moves toward _endPoint.
        /// </summary>
        private Point _beginPoint;
        private Point _endPoint;
        private bool _debug;
        /// <summary>
        /// Set once the final result has been posted, so later ticks of state 17 interaction 4
        /// release the mouse or hand off instead of posting again.
        /// </summary>
        private bool _posted;

        /// <summary>
        /// Drag flags for MoveSeparator: _mousePressed is set after the separator has been clicked,
        /// and both flags are cleared when a walk ends or when states 10 and 12 reset the drag.
        /// </summary>
        private bool _mousePressed;
        private bool _mouseWalkComplete;

        /// <summary>
        /// SetupAutomation must run before SetFlow, because SetFlow fills _automation.Flow and
        /// reads _automation.TestMode. SetFlow also reads DataSet, which here holds whatever the
        /// base constructor left in it, so the flow is fixed for the data set in place at
        /// construction.
        /// </summary>
        public Test_SyllableStory(ActivityDependencies dependencies, IAutomation automation, IAutomationDetector automationDetector, IAudioSyncHighlighterFactory audioSyncHighlighterFactory) : base(dependencies, audioSyncHighlighterFactory)
        {
            _automation = automation;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;

            _automation.SetupAutomation(this, true);
            _automation.Verbose = false;
            _automation.State = 0;
            SetFlow();
        }



        /// <summary>
        /// States 1, 2, 5, 8, 9, 11, 13, 15 and 16 send no input. Each passes its base handler to
        /// EmptyAutomationState together with the current state and interaction.
        /// </summary>
        [State(1)]
        public void IntroState1()
        {
            _automation.EmptyAutomationState(Introduction_State, StateManager.State, StateManager.Interaction);
        }

        [State(2)]
        public void BookSceneState2()
        {
            _automation.EmptyAutomationState(BookScene_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Shared shape of every driven state: when CheckToEndActivity reports true, LetsGo is
        /// called and no automation step runs. Otherwise the base handler runs inside its own try,
        /// and the switch then drives input; the outer catch logs failures of that input step.
        /// </summary>
        [State(3)]
        public void MultipleChoiceState3()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Read before MultipleChoice_State runs, so even if the handler moves StateManager
                // on, the switch below acts on the interaction this tick started in.
                _currentInteraction = StateManager.Interaction;
                // Inner try: an exception from the base handler is logged, and the automation step
                // below still runs on the same tick.
                try
                {
                    MultipleChoice_State();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    // Driven states report to VerifyFlow only at interaction 0, which is why every
                    // key built by SetFlow ends in '.0'.
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // A click spans two ticks. While the controller is still processing a click,
                    // this tick only releases button 0; on the tick after that, an answer is
                    // chosen by test mode and clicked.
                    case 8:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                        }
                        else
                        {
                            switch (_automation.TestMode)
                            {
                                case TestModes.Regression:
                                    break;
                                // Retail clicks the base activity's test_correctAnswer sprite
                                // directly instead of searching the answer boxes by text.
                                case TestModes.Retail:
                                    _logger.Info("@@@@@@@@ INFO @@@@@@@@ - All Correct: Select question d) Break it into syllables.");
                                    _automation.Controller.ClickOnSprite(test_correctAnswer.AnswerButton, testEndCoordinates: true);
                                    break;
                                case TestModes.TestMode1:
                                case TestModes.TestMode2:
                                case TestModes.TestMode3:
                                    // Modes 1 to 3 each pick a different answer by its text:
                                    // TestMode2 picks 'Ignore it.', TestMode3 picks 'Guess the
                                    // word.', and TestMode1 falls to the default 'Ask a friend.'.
                                    switch (_automation.TestMode)
                                    {
                                        case TestModes.TestMode2:
                                            _logger.Info("@@@@@@@@ INFO @@@@@@@@ - Special Case 1: Select question c) Ignore It.");
                                            var answerBox = FindAnswer(test_answerBoxes, "Ignore it.");
                                            _automation.Controller.ClickOnSprite(answerBox.AnswerButton, testEndCoordinates: true);
                                            break;
                                        case TestModes.TestMode3:
                                            _logger.Info("@@@@@@@@ INFO @@@@@@@@ - Special Case 2: Select question b) Guess the word.");
                                            var answerBox2 = FindAnswer(test_answerBoxes, "Guess the word.");
                                            _automation.Controller.ClickOnSprite(answerBox2.AnswerButton, testEndCoordinates: true);
                                            break;
                                        default:
                                            _logger.Info("@@@@@@@@ INFO @@@@@@@@ - All Incorrect: Select question a) Ask a friend.");
                                            var answerBox3 = FindAnswer(test_answerBoxes, "Ask a friend.");
                                            _automation.Controller.ClickOnSprite(answerBox3.AnswerButton, testEndCoordinates: true);
                                            break;
                                    }
                                    break;
                                case TestModes.TestMode4:
                                    // TestMode4 is data driven: GetAnswer, keyed by the DataSet
                                    // number as a string, decides between clicking
                                    // test_correctAnswer and the text-matched choice in the else
                                    // branch.
                                    if (_automation.GetAnswer(DataSet.ToString()))
                                    {

                                        _logger.Info("@@@@@@@@ INFO @@@@@@@@ - Data Driven: Select question d) Break it into syllables.");
                                        _automation.Controller.ClickOnSprite(test_correctAnswer.AnswerButton, testEndCoordinates: true);
                                    }
                                    else
                                    {
                                        switch (_automation.TestMode)
                                        {
                                            case TestModes.TestMode2:
                                                _logger.Info("@@@@@@@@ INFO @@@@@@@@ - Data Driven/Special Case 1: Select question c) Ignore It.");
                                                var answerBox = FindAnswer(test_answerBoxes, "Ignore it.");
                                                _automation.Controller.ClickOnSprite(answerBox.AnswerButton, testEndCoordinates: true);
                                                break;
                                            case TestModes.TestMode3:
                                                _logger.Info("@@@@@@@@ INFO @@@@@@@@ - Data Driven/Special Case 2: Select question b) Guess the word.");
                                                var answerBox2 = FindAnswer(test_answerBoxes, "Guess the word.");
                                                _automation.Controller.ClickOnSprite(answerBox2.AnswerButton, testEndCoordinates: true);
                                                break;
                                            default:
                                                _logger.Info("@@@@@@@@ INFO @@@@@@@@ - Data Driven/All Incorrect: Select question a) Ask a friend.");
                                                var answerBox3 = FindAnswer(test_answerBoxes, "Ask a friend.");
                                                _automation.Controller.ClickOnSprite(answerBox3.AnswerButton, testEndCoordinates: true);
                                                break;
                                        }
                                    }
                                    break;
                            }
                            break;
                    }
                        break;
                    // Interaction 9 releases button 0 without first checking IsProcessingClick,
                    // unlike interaction 8.
                    case 9:
                        _automation.Controller.ReleaseMouseButton(0);
                        break;
                }

            }
            catch (Exception ex)
            {
                _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Returns the first box whose displayed text contains the phrase, so when several boxes
        /// match, array order decides. string.Contains compares ordinally and case-sensitively, so
        /// 'ignore it.' would not match 'Ignore it.'. With no match, FirstOrDefault returns the
        /// default value for AnswerBox, and the callers read AnswerButton from whatever comes back.
        /// </summary>
        private AnswerBox FindAnswer(AnswerBox[] answerBoxes, string answer)
        {
            return answerBoxes.FirstOrDefault(answerBox => answerBox.AnswerText.GetText().Contains(answer));
        }

        /// <summary>
        /// Interaction 4 presses the checkmark on one tick and releases it on a later one, the same
        /// two-tick pattern used in state 3.
        /// </summary>
        [State(4)]
        public void AnswerChosenState4()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Captured before AnswerChosen_State runs, as in every driven state.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    AnswerChosen_State();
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
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                        }
                        else
                        {
                            _automation.Controller.ClickOnSprite(test_checkmarkButton, testEndCoordinates: true);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(5)]
        public void CorrectAnswerChosenState5()
        {
            _automation.EmptyAutomationState(CorrectAnswerChosen_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Same structure as state 4; here interaction 4 clicks the button of test_correctAnswer,
        /// the sprite Retail picks in state 3.
        /// </summary>
        [State(6)]
        public void IncorrectAnswerChosenState6()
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
                    IncorrectAnswerChosen_State();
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
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                        }
                        else
                        {
                            _automation.Controller.ClickOnSprite(test_correctAnswer.AnswerButton, testEndCoordinates: true);
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Vowel selection for the current word: interaction 0 rewinds to the first character, and
        /// each tick of interaction 4 takes at most one step through the characters.
        /// </summary>
        [State(7)]
        public void SelectVowelsState7()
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
                    SelectVowels_State();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Reset here so every pass through state 7 starts from the first
                        // character, not from where the previous word stopped.
                        _characterIndex = 0;
                        break;
                    case 4:
                        // Retail selects vowels and modes 1 to 3 select consonants; TestMode4
                        // chooses between the two with GetAnswer, and Regression does nothing.
                        switch (_automation.TestMode)
                        {
                            case TestModes.Regression:
                                break;
                            case TestModes.Retail:
                                SelectTheVowels();
                                break;
                            case TestModes.TestMode1:
                            case TestModes.TestMode2:
                            case TestModes.TestMode3:
                                SelectTheConsonants();
                                break;
                            case TestModes.TestMode4:
                                if (_automation.GetAnswer(DataSet.ToString()))
                                {
                                    SelectTheVowels();
                                }
                                else
                                {
                                    SelectTheConsonants();
                                }
                                break;
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Walks test_characters one step per call. A character that IsVowel accepts takes two
        /// calls: one clicks its Text sprite and the next releases and advances. Any other
        /// character is skipped in one call. For example, if IsVowel accepts 'a' but not 'c' or
        /// 't', the word 'cat' from index 0 goes: skip 'c', click 'a', release and move to 2, skip
        /// 't'.
        /// </summary>
        private void SelectTheVowels()
        {
            if (IsVowel(test_characters[_characterIndex].Text.GetText()))
            {
                if (_automation.Controller.IsProcessingClick)
                {
                    // The index moves on only in this release branch, so a character stays current
                    // until its click has been released. This release uses the two-argument
                    // overload with false, unlike the single-argument releases elsewhere.
                    _automation.Controller.ReleaseMouseButton(0, false);
                    _characterIndex++;
                }
                else
                {
                    _automation.Controller.ClickOnSprite(test_characters[_characterIndex].Text);
                }
            }
            else
            {
                _characterIndex++;
            }
        }
        /// <summary>
        /// Same two-call pattern as SelectTheVowels, with IsConsonant as the test; characters it
        /// rejects are skipped in a single call.
        /// </summary>
        private void SelectTheConsonants()
        {
            if (IsConsonant(test_characters[_characterIndex].Text.GetText()))
            {
                if (_automation.Controller.IsProcessingClick)
                {
                    _automation.Controller.ReleaseMouseButton(0, false);
                    _characterIndex++;
                }
                else
                {
                    _automation.Controller.ClickOnSprite(test_characters[_characterIndex].Text);
                }
            }
            else
            {
                _characterIndex++;
            }
        }

        [State(8)]
        public void ForcePickVowelsState8()
        {
            _automation.EmptyAutomationState(ForcePickVowels_State, StateManager.State, StateManager.Interaction);
        }

        [State(9)]
        public void AllVowelsSelectedState9()
        {
            _automation.EmptyAutomationState(AllVowelsSelected_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Separator dragging: interaction 1 clears any leftover drag state, and each tick of
        /// interaction 4 advances MoveSeparator by one step.
        /// </summary>
        [State(10)]
        public void DivideSyllablesState10()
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
                    DivideSyllables_State();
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
                    // Both flags are cleared, any held button is released and the phase goes back
                    // to 0, so the first tick of interaction 4 starts by choosing a target instead
                    // of continuing a stale walk.
                    case 1:
                        _mouseWalkComplete = false;
                        _mousePressed = false;
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                        }
                        _movingSeparator = 0;
                        break;
                    case 4:
                        MoveSeparator();
                        break;
                }

            }
            catch (Exception ex)
            {
                _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
            }
        }
        /// <summary>
        /// Drags test_separator over several ticks. Phase 0 sets _endPoint from a character
        /// sprite's X and Y and moves to phase 1. Phase 1 first clicks the separator and keeps the
        /// returned point as _beginPoint; later calls run WalkToPoint until it returns true. At
        /// that point the flags are cleared, any held button is released and the phase goes back to
        /// 0, so another tick in interaction 4 starts a fresh drag.
        /// </summary>
        private void MoveSeparator()
        {
            string firstSyllable;
            switch (_movingSeparator)
            {
                case 0:
                    // test_timesThroughBookScene is used as a one-based count, so a count of 2
                    // reads Entries[1].
                    firstSyllable = test_data.Entries[test_timesThroughBookScene - 1].FirstSyllable;
                    if (_automation.TestMode == TestModes.Retail)
                    {
                        // Retail targets the character at index first-syllable length plus one;
                        // for a three-letter first syllable that is test_characters[4].
                        _endPoint = new Point(test_characters[firstSyllable.Length + 1].Text.X, test_characters[firstSyllable.Length + 1].Text.Y);
                    }
                    else if (_automation.TestMode == TestModes.TestMode1 || _automation.TestMode == TestModes.TestMode2 ||
                             _automation.TestMode == TestModes.TestMode3)
                    {
                        // Modes 1 to 3 always target test_characters[1], whatever the syllable.
                        _endPoint = new Point(test_characters[1].Text.X, test_characters[1].Text.Y);
                    }
                    else if (_automation.TestMode == TestModes.TestMode4)
                    {
                        // TestMode4 picks one of the two targets above with GetAnswer. In any mode
                        // not tested here, _endPoint keeps the value from the previous drag.
                        _endPoint = _automation.GetAnswer(DataSet.ToString())
                                        ? new Point(test_characters[firstSyllable.Length + 1].Text.X, test_characters[firstSyllable.Length + 1].Text.Y)
                                        : new Point(test_characters[1].Text.X, test_characters[1].Text.Y);
                    }
                    _movingSeparator = 1;
                    break;
                case 1:
                    if (!_mousePressed && !_mouseWalkComplete)
                    {
                        // ClickOnSprite's returned point becomes the start of the walk, and the
                        // pressed flag sends later calls to the WalkToPoint branch.
                        _beginPoint = _automation.Controller.ClickOnSprite(test_separator, testEndCoordinates: true);

                        _mousePressed = true;
                    }
                    else if (_mousePressed && !_mouseWalkComplete)
                    {
                        // _beginPoint is passed by ref, so each call continues from where the
                        // previous one left it; only a true return ends the drag.
                        if (_automation.Controller.WalkToPoint(ref _beginPoint, _endPoint, 5, true))
                        {
                            // Clearing both flags and returning to phase 0 means the next tick
                            // recomputes _endPoint and then clicks the separator again from the
                            // first branch.
                            _mouseWalkComplete = false;
                            _mousePressed = false;
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton(0);
                            }
                            _movingSeparator = 0;

                        }
                    }

                    break;
            }
        }

        [State(11)]
        public void CombineSyllablesState11()
        {
            _automation.EmptyAutomationState(CombineSyllables_State, StateManager.State, StateManager.Interaction);
        }

        [State(12)]
        public void SplitSyllablesState12()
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
                    SplitSyllables_State();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    // Interaction 0 also cleans up after state 10: if a click is still in
                    // progress, the button is released and the drag flags and phase are reset.
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _mouseWalkComplete = false;
                            _automation.Controller.ReleaseMouseButton(0);
                            _mousePressed = false;
                            _movingSeparator = 0;
                        }
                        break;
                    // At interaction 6, every mode except TestMode2 and TestMode3 adds the key
                    // '12.0' (string.Format turns 12 into '12.0') when it is missing. The
                    // ContainsKey check matters for Retail and TestMode1 with DataSet 1, where
                    // SetFlow already added it. In TestMode4, SetFlow never adds '12.0', so this
                    // is where it comes from.
                    case 6:
                        if (_automation.TestMode != TestModes.TestMode2 && _automation.TestMode != TestModes.TestMode3)
                        {
                            if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 12)))
                            {
                                _automation.Flow.Add(string.Format("{0}.0", 12), false);
                            }
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(13)]
        public void PlayAnimationState13()
        {
            _automation.EmptyAutomationState(PlayAnimation_State, StateManager.State, StateManager.Interaction);
        }

        [State(14)]
        public void BookSceneWithButtonsState14()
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
                    BookSceneWithButtons_State();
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
                    // Retail answers Yes and modes 1 to 3 answer No, matching the 15 and 16 keys
                    // SetFlow gives those modes. SetFlow gives TestMode4 neither key, so it adds
                    // '15.0' after Yes or '16.0' after No. Pressing and releasing happen on
                    // separate ticks that both reach this code, so the ContainsKey guard stops a
                    // second Add of the same key.
                    case 7:
                        if (_automation.TestMode == TestModes.Retail)
                        {
                            ClickAndReleaseYesButton();
                        }
                        else if (_automation.TestMode == TestModes.TestMode1 ||
                                 _automation.TestMode == TestModes.TestMode2 || _automation.TestMode == TestModes.TestMode3)
                        {
                            ClickAndReleaseNoButton();
                        }
                        else if (_automation.TestMode == TestModes.TestMode4)
                        {
                            if (_automation.GetAnswer(DataSet.ToString()))
                            {
                                ClickAndReleaseYesButton();
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 15)))
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 15), false);
                                }
                            }
                            else
                            {
                                ClickAndReleaseNoButton();

                                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 16)))
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 16), false);
                                }
                            }
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Performs one half of a click on test_noButton per call: release if a click is in
        /// progress, otherwise press.
        /// </summary>
        private void ClickAndReleaseNoButton()
        {
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton(0);
            }
            else
            {
                _automation.Controller.ClickOnSprite(test_noButton, testEndCoordinates: true);
            }
        }

        /// <summary>
        /// Same as ClickAndReleaseNoButton, for test_yesButton.
        /// </summary>
        private void ClickAndReleaseYesButton()
        {
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton(0);
            }
            else
            {
                _automation.Controller.ClickOnSprite(test_yesButton, testEndCoordinates: true);
            }
        }

        [State(15)]
        public void YesChosenState15()
        {
            _automation.EmptyAutomationState(YesChosen_State, StateManager.State, StateManager.Interaction);
        }

        [State(16)]
        public void NoChosenState16()
        {
            _automation.EmptyAutomationState(NoChosen_State, StateManager.State, StateManager.Interaction);
        }

        [State(17)]
        public void LetsGoState17()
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
                    LetsGo_State();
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
                        // The first tick of interaction 4 computes and posts the result once,
                        // guarded by _posted. VerifyFlowAtEnd receives the running _passed, and
                        // its return replaces it before logging and posting.
                        if (!_posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            // Later ticks first release any held button, then call
                            // AutomationLetsGo on a tick with no click in progress.
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton(0);
                            }
                            else
                            {
                                _automation.AutomationLetsGo(this);
                            }
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
            }
        }



        /// <summary>
        /// Builds the expected-state map once, at construction, with keys of the form
        /// '&lt;state&gt;.0', each set to false; Regression and any mode not named here get no
        /// keys. Retail lists 15 where modes 1 to 3 list 6, 8 and 16. That matches Retail clicking
        /// test_correctAnswer and Yes, and those modes clicking other answers and No. TestMode4
        /// leaves out 3, 4, 5, 12, 15 and 16; keys 12, 15 and 16 are added while running.
        /// </summary>
        private void SetFlow()
        {
            if (_automation.TestMode == TestModes.Retail)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                // Only DataSet 1 expects states 3, 4 and 5 and the key '12.0'; other data sets
                // start without them.
                if (DataSet == 1)
                {
                    _automation.Flow.Add(string.Format("{0}.0", 3), false);
                    _automation.Flow.Add(string.Format("{0}.0", 4), false);
                    _automation.Flow.Add(string.Format("{0}.0", 5), false);
                    _automation.Flow.Add(string.Format("{0}.0", 12), false);
                }
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
                _automation.Flow.Add(string.Format("{0}.0", 9), false);
                _automation.Flow.Add(string.Format("{0}.0", 10), false);
                _automation.Flow.Add(string.Format("{0}.0", 11), false);
                _automation.Flow.Add(string.Format("{0}.0", 13), false);
                _automation.Flow.Add(string.Format("{0}.0", 14), false);
                _automation.Flow.Add(string.Format("{0}.0", 15), false);
                _automation.Flow.Add(string.Format("{0}.0", 17), false);
            }
            if (_automation.TestMode == TestModes.TestMode1 ||
                _automation.TestMode == TestModes.TestMode2 || _automation.TestMode == TestModes.TestMode3)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                // With DataSet 1, modes 1 to 3 also expect state 6, since they do not click
                // test_correctAnswer in state 3.
                if (DataSet == 1)
                {
                    _automation.Flow.Add(string.Format("{0}.0", 3), false);
                    _automation.Flow.Add(string.Format("{0}.0", 4), false);
                    _automation.Flow.Add(string.Format("{0}.0", 5), false);
                    _automation.Flow.Add(string.Format("{0}.0", 6), false);
                    _automation.Flow.Add(string.Format("{0}.0", 12), false);
                }
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
                _automation.Flow.Add(string.Format("{0}.0", 8), false);
                _automation.Flow.Add(string.Format("{0}.0", 9), false);
                _automation.Flow.Add(string.Format("{0}.0", 10), false);
                _automation.Flow.Add(string.Format("{0}.0", 11), false);
                _automation.Flow.Add(string.Format("{0}.0", 13), false);
                _automation.Flow.Add(string.Format("{0}.0", 14), false);
                _automation.Flow.Add(string.Format("{0}.0", 16), false);
                _automation.Flow.Add(string.Format("{0}.0", 17), false);
            }
            if (_automation.TestMode == TestModes.TestMode4)
            {
                // TestMode4 expects 6 and 8 whatever the DataSet, and never expects states 3 to 5.
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 6), false);
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
                _automation.Flow.Add(string.Format("{0}.0", 8), false);
                _automation.Flow.Add(string.Format("{0}.0", 9), false);
                _automation.Flow.Add(string.Format("{0}.0", 10), false);
                _automation.Flow.Add(string.Format("{0}.0", 11), false);
                _automation.Flow.Add(string.Format("{0}.0", 13), false);
                _automation.Flow.Add(string.Format("{0}.0", 14), false);
                _automation.Flow.Add(string.Format("{0}.0", 17), false);
            }
        }
    }
}
