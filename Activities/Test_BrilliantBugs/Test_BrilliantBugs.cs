using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Enum.Automation;
using Imagine.Interface.Framework;
using Imagine.Interface.Factory;
using Imagine.Interface.Sprites;
using Imagine.Interface.Primitives;
using Imagine.Activities;

using Imagine.Automation;
using Imagine.Automation.Extensions;
using Imagine.Automation.Interface;

namespace Imagine.Activities.Test_BrilliantBugs
{
    /// <summary>
    /// Define flow your activity will take
    /// </summary>
    [AutomationMode(TestModes.NormalOperation, doExecute: true), AutomationMode(TestModes.MissingCharacterTesting, doExecute: true), AutomationActivityTest]
    public class Test_BrilliantBugs : BrilliantBugs.BrilliantBugs
    {
        #region Constants
        /// <summary>
        /// Assist number for division operations
        /// </summary>
        private const int TWO = 2;
        #endregion
        
        #region Fields

        /// <summary>
        /// Imagine.Automation class
        /// </summary>
        private readonly IAutomation _automation;

        /// <summary>
        /// Logger
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Interface for this activity's configuration information
        /// </summary>
        private readonly IAutomationDetector _automationDetector;

        /// <summary>
        /// Whether the final result has been posted
        /// </summary>
        private bool _posted;

        /// <summary>
        /// This reads and writes the automation's EndTest flag.
        /// </summary>
        private bool _letsGo { get { return _automation.EndTest; } set { _automation.EndTest = value; } }

        //Test specific things
        /// <summary>
        /// Time that test was started.
        /// </summary>
        private DateTime _started = System.DateTime.Now;

        /// <summary>
        /// Used to prevent infinite clicks crash
        /// </summary>
        private int _currentInteraction = -1;

        /// <summary>
        /// Did the activity pass or fail.
        /// </summary>
        private bool _passed = true;

        /// <summary>
        /// This controls extra logging
        /// </summary>
        private bool _debug;

        /// <summary>
        /// What question number we are on
        /// </summary>
        private int _questionNum = 1;

        /// <summary>
        /// What sentence we are currently on
        /// </summary>
        private int _currentSentence = 1;

        /// <summary>
        /// This allows to control which word is being completed
        /// </summary>
        private int _wordNumber;

        /// <summary>
        /// This controls the current letter being typed in the word
        /// </summary>
        private int _letterIndex;

        /// <summary>
        /// This is the previous answer chosen. This control automatically guesses incorrect answers
        /// </summary>
        private string _previousGuess = "";

        /// <summary>
        /// ButtonSprite for the key we would fetch
        /// </summary>
        private IButtonSprite _keySpriteToUse;

        /// <summary>
        /// Letter we are currently typing
        /// </summary>
        private string _letterToUse = "";

        /// <summary>
        /// Location the mouse will click
        /// </summary>
        private Point _pointToClick = new Point();

        private readonly IDateTime _dateTime;

        /// <summary>
        /// Used for missing character testing.
        /// </summary>
        private readonly List<char> _vowelsAndMiscLetters = new List<char>();

        /// <summary>
        /// Bool to determine new clicks on keys
        /// </summary>
        private bool _runMe = true;

        // Manage scripting
        private Dictionary<string, object> listScriptString;

        private DateTime _startTime;

        private int waitTime = 1000;
        #endregion
        
        #region Constructor
        public Test_BrilliantBugs(ActivityDependencies dependencies, IAutomationDetector automationDetector, IRandomFactory randomFactory, IAudioSyncHighlighterFactory audioSyncHighlighterFactory, IProgressDotsFactory progressDotsFactory, IAutomation auto, IDateTime dateTime)
            : base(dependencies, randomFactory, audioSyncHighlighterFactory, progressDotsFactory)
        {
            _dateTime = dateTime;
            // The start time is taken again from the injected clock, replacing the field
            // initialiser's value.
            _started = _dateTime.Now;
            _automation = auto;
            _logger = dependencies.Logger;
            _automationDetector = automationDetector;
            // This runs before setFlow and setupScripting, which read the automation's test mode,
            // script and flow.
            _automation.SetupAutomation(this);
            if (_debug)
            {
                _automation.Controller.CreateGrid(this);
                _automation.Controller.CreateMouseIndicator(this);
            }
            setFlow();
            setupScripting();

            // These are the wrong-letter candidates. GetIncorrectLetter tries them in this order,
            // so the order decides which one is typed.
            _vowelsAndMiscLetters.Add('a');
            _vowelsAndMiscLetters.Add('e');
            _vowelsAndMiscLetters.Add('i');
            _vowelsAndMiscLetters.Add('o');
            _vowelsAndMiscLetters.Add('u');
            _vowelsAndMiscLetters.Add('z');
            _vowelsAndMiscLetters.Add('x');
            _vowelsAndMiscLetters.Add('v');
        }
        #endregion

        #region Methods
        /// <summary>
        /// State1 is for the Initialize_State
        /// </summary>
        [State(1)]
        public void State1()
        {
            _automation.EmptyAutomationState(Initialize_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// State2 is for the WordIntroState
        /// </summary>
        [State(2)]
        public void State2()
        {
            _automation.EmptyAutomationState(Word_Intro_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// State3 is for the WordTypingState
        /// </summary>
        [State(3)]
        public void State3()
        {
            // Check to see if Automation ended
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // The interaction is captured before the activity's own state method runs. The
                // switch below then acts on the interaction the frame started with, even if that
                // method moves StateManager.Interaction on.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    Word_Typing_State();

                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // VerifyFlow is called on interaction 0, when the state is first entered,
                        // to record that the state was reached.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 3:
                        if (IsTouchScreen)
                        {
                            if (_runMe)
                            {
                                // FindLetterToType moves _letterIndex forward, so a new letter is
                                // chosen only on the press pass of a click. The release pass
                                // reuses _keySpriteToUse. Without this guard, each press/release
                                // pair would skip a letter of the word.
                                _letterToUse = FindLetterToType(_wordNumber, ref _letterIndex).ToString();
                                _keySpriteToUse = Test_keyboardSprite.GetKeyButton(_letterToUse[0].ToImagineKeyCode());
                            }
                            if (_debug)
                            {
                                _logger.Warning("@@@@ DEBUG @@@@ CorrectLetterState -- Letter to use " + _letterToUse);
                                _logger.Warning("@@@@ DEBUG @@@@ CorrectLetterState -- Keyboard Code Name to use " + _keySpriteToUse.Children[3].SpriteController.Name);
                                _logger.Warning("@@@@ DEBUG @@@@ CorrectLetterState -- Keyboard Sprite to use " + _keySpriteToUse);
                            }

                            ClickOnKey(_keySpriteToUse);
                        }
                        else
                        {
                            // The keyboard path sends the key in one call with no press/release
                            // pair. Each run of this interaction therefore uses up one letter and
                            // moves _letterIndex on.
                            _automation.Controller.SendKey(FindLetterToType(_wordNumber, ref _letterIndex), KeyboardEvent.Changed);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// State4 is for the IncorrectLetterState in MissingCharacterTesting mode
        /// </summary>
        [State(4)]
        public void State4()
        {
            // Check to see if Automation ended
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
                    Incorrect_Letter_State();

                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (_automation.TestMode == TestModes.NormalOperation)
                        {
                            // A normal run types only correct letters, so reaching the
                            // wrong-letter state fails the run.
                            _logger.Error("@@@@ DEBUG @@@@ IncorrectLetterState -- FAILED -- TestMode: " + _automation.TestMode + " -- An incorrect answer was picked while and should not have been -- quesiton " + _questionNum);
                            _passed = false;
                        }
                        break;

                    case 4:
                        if (IsTouchScreen)
                        {
                            if (_runMe)
                            {
                                _letterToUse = FindLetterToType(_wordNumber, ref _letterIndex).ToString();
                                _keySpriteToUse = Test_keyboardSprite.GetKeyButton(_letterToUse[0].ToImagineKeyCode());
                            }
                            if (_debug)
                            {
                                _logger.Warning("@@@@ DEBUG @@@@ CorrectLetterState -- Letter to use " + _letterToUse);
                                _logger.Warning("@@@@ DEBUG @@@@ CorrectLetterState -- Keyboard Code Name to use " + _keySpriteToUse.Children[3].SpriteController.Name);
                                _logger.Warning("@@@@ DEBUG @@@@ CorrectLetterState -- Keyboard Sprite to use " + _keySpriteToUse);
                            }

                            ClickOnKey(_keySpriteToUse);
                        }
                        else
                        {
                            _automation.Controller.SendKey(FindLetterToType(_wordNumber, ref _letterIndex), KeyboardEvent.Changed);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// State5 is for the CorrectLetterState and it is used to finish the word
        /// </summary>
        [State(5)]
        public void State5()
        {
            // Check to see if Automation ended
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
                    Correct_Letter_State();

                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    //correct answer
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // A missing-character run types only wrong letters, so reaching the
                        // correct-letter state fails the run.
                        if (_automation.TestMode == TestModes.MissingCharacterTesting)
                        { _logger.Error("@@@@ DEBUG @@@@ CorrectLetterState -- FAILED -- TestMode: " + _automation.TestMode + " -- A correct answer was picked and should not have been -- question " + _questionNum); _passed = false; }
                        break;

                    case 2:
                        if (IsTouchScreen)
                        {
                            if (_runMe)
                            {
                                _letterToUse = FindLetterToType(_wordNumber, ref _letterIndex).ToString();
                                _keySpriteToUse = Test_keyboardSprite.GetKeyButton(_letterToUse[0].ToImagineKeyCode());
                            }
                            if (_debug)
                            {
                                _logger.Warning("@@@@ DEBUG @@@@ CorrectLetterState -- Letter to use " + _letterToUse);
                                _logger.Warning("@@@@ DEBUG @@@@ CorrectLetterState -- Keyboard Code Name to use " + _keySpriteToUse.Children[3].SpriteController.Name);
                                _logger.Warning("@@@@ DEBUG @@@@ CorrectLetterState -- Keyboard Sprite to use " + _keySpriteToUse);
                            }

                            ClickOnKey(_keySpriteToUse);
                        }
                        else
                        {
                            _automation.Controller.SendKey(FindLetterToType(_wordNumber, ref _letterIndex), KeyboardEvent.Changed);
                        }
                        break;
                }
            }

            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// State6 is for the WordSentenceState
        /// </summary>
        [State(6)]
        public void State6()
        {
            // Check to see if Automation ended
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
                    Word_Sentence_State();

                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // This counts a question once the sentence state is entered.
                        _questionNum++;
                        break;

                    case 4:
                        // The target is worked out in interaction 4 and clicked in interaction 5.
                        // _pointToClick carries it from one call to the next.
                        _pointToClick = FindWordToClick(_wordNumber, ref _previousGuess);
                        break;

                    case 5:
                        // ClickLocation returns true only on the release pass, so the sentence
                        // counter goes up once per full click. The post-increment logs the number
                        // from before the increment.
                        if (ClickLocation(_pointToClick)) _logger.Info("          @@@@@@@@@  ClickingWord in Sentence (" + _currentSentence++ + ")  @@@@@@@@");
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// State7 is for the FirstIncorrectSentenceState
        /// </summary>
        [State(7)]
        public void State7()
        {
            // Check to see if Automation ended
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
                    First_Incorrect_Sentence_State();

                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Normal runs click only the correct word, so reaching this state counts
                        // as a failure.
                        if (_automation.TestMode == TestModes.NormalOperation)
                        { _logger.Error("@@@@ DEBUG @@@@ FirstIncorrectSentenceState -- FAILED -- TestMode: " + _automation.TestMode + " -- An incorrect word was selected in the sentence and should not have been -- quesiton " + _questionNum); _passed = false; }
                        break;

                    case 1:
                        _pointToClick = FindWordToClick(_wordNumber, ref _previousGuess);
                        break;

                    case 2:
                        ClickLocation(_pointToClick);
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// State8 is for the SecondIncorrectSentenceState
        /// </summary>
        [State(8)]
        public void State8()
        {
            // Check to see if Automation ended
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
                    Second_Incorrect_Sentence_State();

                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (_automation.TestMode == TestModes.NormalOperation)
                        { _logger.Error("@@@@ DEBUG @@@@ SecondIncorrectSentenceState -- FAILED -- TestMode: " + _automation.TestMode + " -- An incorrect word was selected in the sentence and should not have been -- quesiton " + _questionNum); _passed = false; }
                        break;

                    case 2:
                        // The second wrong-sentence state always picks the correct word, so the
                        // question can finish after two wrong attempts.
                        _pointToClick = FindWordToClick(_wordNumber, ref _previousGuess, true);
                        break;

                    case 3:
                        ClickLocation(_pointToClick);
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// State9 is for the CorrectSentenceState
        /// </summary>
        [State(9)]
        public void State9()
        {
            // Check to see if Automation ended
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
                    Correct_Sentence_State();

                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _questionNum++;
                        // This is the only place the word moves on, and only after the correct
                        // sentence has been verified. Resetting _letterIndex makes the next word
                        // start at its first letter.
                        _wordNumber++; // Increment for the next word
                        _letterIndex = 0;
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// State10 is for the Review_Word_State
        /// </summary>
        [State(10)]
        public void State10()
        {
            _automation.EmptyAutomationState(Review_Word_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// State11 is for the End_State
        /// </summary>
        [State(11)]
        public void State11()
        {
            // Check to see if Automation ended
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
                    End_State();

                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // The counter restarts at 0 so the posting sequence in interaction 3
                        // begins with the verify step.
                        _automation.State = 0;
                        break;

                    case 3:
                        if (!_posted)
                        {
                            // Each call does one step and bumps the counter: verify the flow, log
                            // the result, post it, then mark it posted. A later call, once _posted
                            // is true, ends the run.
                            switch (_automation.State)
                            {
                                case 0:
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                    _automation.State++;
                                    break;

                                case 1:
                                    _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet + ", Ending Question Number = " + _questionNum);
                                    _automation.State++;
                                    break;

                                case 2:
                                    _automation.PostFinalResult(_passed);
                                    _automation.State++;
                                    break;

                                case 3:
                                    _posted = true;
                                    break;
                            }
                        }
                        else
                        {
                            // The result has already been posted, so automation is told the
                            // activity can finish.
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Give information of how the activity ended for automation.
        /// </summary>
        [State(-9999)]
        public new void RewardScreenState()
        {
            // Check to see if Automation ended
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
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    // Automation is told to finish only at interaction 43 of the reward screen.
                    case 43:
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// This is how the activity is told to end due to hanging or just to end.
        /// </summary>
        public override void LetsGo()
        {
            _automation.LetsGo(this);
        }

        /// <summary>
        /// Clicks on the position of the sprite
        /// </summary>
        /// <param name="location">Goes to this point and clicks</param>
        /// <returns>whether the mouse button was released</returns>
        private bool ClickLocation(Point location)
        {
            //take two loops through, one click, one release mouse button back up
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton();
                // This is the second pass. The button is held from the previous call, so releasing
                // it here completes the click.
                return true; // Advance to next interaction once released
            }
            _automation.Controller.ClickOnPoint(location);
            // This is the first pass. It presses at the point and returns false so the caller
            // repeats the interaction until the release happens.
            return false; // Do not advance to the next interaction until mouse is released
        }

        /// <summary>
        /// Sets up what the flow should be for the activity automation based off of test mode.
        ///
        /// EX: ('x.0').  X is the State number, and 0 is the interaction. (See AutomationMode below.)
        /// </summary>
        private void setFlow()
        {
            _automation.Flow.Add(1 + ".0");
            _automation.Flow.Add(2 + ".0");
            _automation.Flow.Add(3 + ".0");
            _automation.Flow.Add(6 + ".0");
            _automation.Flow.Add(9 + ".0");
            _automation.Flow.Add(10 + ".0");
            _automation.Flow.Add(11 + ".0");

            // Flow lists the "state.interaction" entries the run is expected to reach. Normal and
            // random runs should reach the correct-letter state 5, and missing-character runs
            // instead add the wrong-letter and wrong-sentence states 4, 7 and 8.
            if (_automation.TestMode == TestModes.NormalOperation || _automation.TestMode == TestModes.Random) { _automation.Flow.Add(5 + ".0"); } //if it gets a question wrong, it should redo it, but not post a score until they do it correct.
            if (_automation.TestMode == TestModes.MissingCharacterTesting)
            {
                _automation.Flow.Add(4 + ".0");
                _automation.Flow.Add(7 + ".0");
                _automation.Flow.Add(8 + ".0");
            }
        }

        /// <summary>
        /// Setup needed scripting if any.
        /// </summary>
        private void setupScripting()
        {
            // Automation.Script will override _automation.Flow * Controller and Script are mutually exclusive.
            if (_automation.Script != null && (_automation.TestType & TestTypes.Sequence) != TestTypes.Sequence)
            {
                _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL");
                listScriptString = _automation.Script;
            }
            else
            {
                _logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script IS NULL");
            }

            if (listScriptString != null)
            {
                if (listScriptString.Count >= 1)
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
        /// Finds what letter we need to type based off of our word and our letter index.
        /// </summary>
        /// <param name="wordNumber">The number of the word we are typing</param>
        /// <param name="letterIndex">Index of letter of the string that we are typing</param>
        /// <returns>The char that is typed</returns>
        private char FindLetterToType(int wordNumber, ref int letterIndex)
        {
            if (_automation.TestMode == TestModes.NormalOperation)
            {
                return GetCorrectLetter(wordNumber, ref letterIndex);
            }
            if (_automation.TestMode == TestModes.MissingCharacterTesting)
            {
                return GetIncorrectLetter(wordNumber);
            }
            if (_automation.TestMode == TestModes.Random)
            {
                return RandomFactory.Next(1) == 0 ? GetCorrectLetter(wordNumber, ref letterIndex) : GetIncorrectLetter(wordNumber);
            }
            if (_automation.TestMode == TestModes.ScriptedTest)
            {
                if (_automation.GetAnswer(_questionNum.ToString()))
                {
                    // In a scripted test the expected state is added when the answer is chosen.
                    // The ContainsKey check stops a second add for the same entry on later
                    // questions.
                    if (!_automation.Flow.ContainsKey(5 + ".0")) _automation.Flow.Add(5 + ".0");
                    return GetCorrectLetter(wordNumber, ref letterIndex);
                }

                if (!_automation.Flow.ContainsKey(4 + ".0")) _automation.Flow.Add(4 + ".0");
                return GetIncorrectLetter(wordNumber);
            }

            // An unhandled test mode fails the run and returns the null character '\0' as the
            // letter.
            _passed = false;
            _logger.Error("Test mode was invalid. Didn't return a letter to type.");
            return new char();
        }

        /// <summary>
        /// Gets the correct letter to type
        /// </summary>
        /// <param name="wordNumber">Word Number in the array that we are typing</param>
        /// <param name="letterIndex">Location in the string that we are at</param>
        /// <returns></returns>
        private char GetCorrectLetter(int wordNumber, ref int letterIndex)
        {
            var wordInQuestion = Test_WordTexts[wordNumber].MediaName;//word that we will be typing;
            // letterIndex must be inside the word. An index past the end throws, and the caller's
            // try block logs the exception.
            var letterToReturn = wordInQuestion[letterIndex];//letter that we are using

            if (_debug)
            {
                _logger.Warning("@@@@ DEBUG @@@@ Keyboard Position A " + Test_keyboardSprite.GetKeyButton(wordInQuestion[letterIndex].ToImagineKeyCode()));
            }

            // The index is passed by ref so the field moves on to the next letter. For example,
            // "bug" at index 1 returns 'u' and leaves the index at 2.
            letterIndex++;
            return letterToReturn;
        }

        /// <summary>
        /// Provides an incorrect letter to type.
        /// </summary>
        /// <param name="wordNumber">Word Number in the array that we are typing</param>
        /// <returns></returns>
        private char GetIncorrectLetter(int wordNumber)
        {
            var wordInQuestion = Test_WordTexts[wordNumber].MediaName;
            var location = 0;

            // This returns the first listed letter that does not occur in the word, so the key
            // typed is wrong for that word. For "bee" it returns 'a', and for "cat" it returns
            // 'e'. If every listed letter occurs in the word, location stays 0 and 'a' is
            // returned.
            for (int index = 0; index < _vowelsAndMiscLetters.Count; index++)
            {
                if (!wordInQuestion.Contains(_vowelsAndMiscLetters[index].ToString(System.Globalization.CultureInfo.InvariantCulture)))
                {
                    location = index;
                    break;
                }
            }

            return _vowelsAndMiscLetters[location];
        }

        /// <summary>
        /// Clicks on the provided key
        /// </summary>
        /// <param name="skey">Sprite key that we are clicking on</param>
        private void ClickOnKey(ISprite skey)
        {
            // Second time through
            if (_automation.Controller.IsProcessingClick)
            {
                // With debug on, the key stays pressed for at least 200 ms after the press before
                // it is released. _runMe stays false while it waits, so the same key is kept.
                if (_debug)
                {
                    //if 200ms elapsed then leave, if not, go back through
                    if ((_dateTime.Now - _startTime).TotalMilliseconds > 200)
                    {
                        _automation.Controller.ReleaseMouseButton();
                        _runMe = true;
                    }
                }
                else
                {
                    _automation.Controller.ReleaseMouseButton();
                    _runMe = true;
                }
            }

            // First time through
            else
            {
                // This records the press time that the debug-mode hold check measures against.
                _automation.Controller.ClickOnSprite(skey);
                _runMe = false;
                _startTime = _dateTime.Now;
            }
        }

        /// <summary>
        /// Finds the word on where to click.
        /// </summary>
        /// <param name="wordNumber">Word Number in the array that we are trying to find to click on.</param>
        /// <param name="previousGuess">This is used to make sure we don't double guess in an incorrect mode.</param>
        /// <param name="forcedCorrect">This is used not to guess incorrect twice in a row.</param>
        /// <returns></returns>
        private Point FindWordToClick(int wordNumber, ref string previousGuess, bool forcedCorrect = false)
        {
            if (_automation.TestMode == TestModes.NormalOperation || forcedCorrect)
            {
                return GetCorrectWord(wordNumber);
            }
            if (_automation.TestMode == TestModes.MissingCharacterTesting) //incorrect
            {
                return GetIncorrectWord(wordNumber, ref previousGuess);
            }
            if (_automation.TestMode == TestModes.Random)
            {
                return RandomFactory.Next(1) == 0 ? GetCorrectWord(wordNumber) : GetIncorrectWord(wordNumber, ref previousGuess);
            }
            if (_automation.TestMode == TestModes.ScriptedTest)
            {
                if (_automation.GetAnswer(_questionNum.ToString()))
                {
                    if (!_automation.Flow.ContainsKey(5 + ".0")) _automation.Flow.Add(5 + ".0");
                    return GetCorrectWord(wordNumber);
                }

                if (!_automation.Flow.ContainsKey(4 + ".0")) _automation.Flow.Add(4 + ".0");
                return GetIncorrectWord(wordNumber, ref previousGuess);
            }

            _passed = false;
            _logger.Error("Test mode was invalid. Didn't return a letter to type.");
            return new Point(0, 0);
        }

        /// <summary>
        /// Gets the correct word to click on and move to.
        /// </summary>
        /// <param name="wordNumber">Word Number in the array that we are fetching which is correct.</param>
        /// <returns></returns>
        private Point GetCorrectWord(int wordNumber)
        {
            Point pointToClick = new Point(0, 0);

            // The current physics code doesn't let words move in GUI mode...so debug output fails
            if (!_automationDetector.IsGUIMode)
            { 
                Point newPoint = new Point(0, 0);

                // Report Current Sentence textlocations
                foreach (IText wordChoice in Test_SentenceWords)
                {
                    // Punctuation is pulled 11 units back so it sits closer to the word before it.
                    if (wordChoice.GetText()=="." || wordChoice.GetText()==",")
                        {
                            newPoint.X -= 11;
                        }

                    wordChoice.Location = newPoint;
                    // Each word is laid out 11 units past the right edge of the previous one. A
                    // word at X=0 with width 50 puts the next at X=61, and a following "." lands
                    // at X=50.
                    newPoint = new Point(wordChoice.X + wordChoice.Width + 11, wordChoice.Y);
                    wordChoice.StartFlashing();

                    pointToClick = wordChoice.ScreenLocation;
                    // The click aims at the word's centre. A word at screen (100,40) sized 60×20
                    // gives (130,50).
                    pointToClick.X += wordChoice.Width * 0.5;
                    pointToClick.Y += wordChoice.Height * 0.5;

                    _logger.Info("          @@@@@@@@@  Word In Current Sentence (" + wordChoice.MediaName + "), WordLocation = " + pointToClick + ", (Width,Height) = (" + wordChoice.Width + "," + wordChoice.Height + ")  @@@@@@@@");
                }
            }

            
            // Find match to selected word
            foreach (IText wordChoice in Test_SentenceWords)
            {
                // Words are matched by MediaName, and the first sentence word that matches is the
                // one clicked.
                if (wordChoice.MediaName == Test_WordTexts[wordNumber].MediaName)
                {
                    pointToClick = wordChoice.ScreenLocation;
                    pointToClick.X += wordChoice.Width * 0.5;
                    pointToClick.Y += wordChoice.Height * 0.5;

                    _logger.Info(string.Format("          @@@@@@@@@  CorrectWord to Click ({0}), wordNumber = ({1}), PointToClick = {2}  @@@@@@@@", wordChoice.MediaName, wordNumber, pointToClick));
                    break;
                }
            }

            // (0,0) serves as the not-found marker. If it is still the value after the search, the
            // run is failed.
            if (pointToClick == new Point(0, 0))
            {
                _passed = false;
                _logger.Error("Couldn't find correct word to click");
            }

            return pointToClick;
        }

        /// <summary>
        /// Gets an incorrect word to click on and move to.
        /// </summary>
        /// <param name="wordNumber">Word Number in the array that we are fetching which is correct.</param>
        /// <param name="previousGuess">The string of our previous guess which is used to not guess wrong twice in a row.</param>
        /// <returns></returns>
        private Point GetIncorrectWord(int wordNumber, ref string previousGuess)//previously guessed sentence
        {
            Point pointToClick = new Point(0, 0);
            foreach (IText wordChoice in Test_SentenceWords)
            {
                // The target word and the last wrong guess are both skipped, so two wrong picks in
                // a row land on different words.
                if (wordChoice.MediaName != Test_WordTexts[wordNumber].MediaName && wordChoice.MediaName != previousGuess)
                {
                    previousGuess = wordChoice.MediaName;//this is to make sure we don't click duplicates
                    pointToClick = new Point(wordChoice.ScreenX + wordChoice.Width / TWO, wordChoice.ScreenY + wordChoice.Height / TWO);
                    break;
                }
            }

            // (0,0) means no other word qualified, for example when the sentence holds only the
            // target and the previous guess.
            if (pointToClick == new Point(0, 0))
            {
                _passed = false;
                _logger.Error("Couldn't find incorrect word to click");
            }

            return pointToClick;
        }
        #endregion
    }
}
