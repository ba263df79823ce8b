/*
 * Drives the Spanish frequent-words introduction activity automatically so a test can check that
 * it follows the expected path of states for a chosen test mode. Each numbered state method runs
 * the inherited activity step and then, at set interaction numbers, types a letter (by touching an
 * on-screen key or sending a key press) or clicks a word in the displayed sentence. The
 * constructor fills _automation.Flow with the "state.0" keys expected for the mode, and States 3
 * to 9 and 11 call VerifyFlow at interaction 0. The letter and word pickers add keys when answers
 * come from the test matrix. Shared fields carry the current word, letter position, question
 * number and point to click between interactions, and _passed collects failures that State11 posts
 * once as the final result.
 */
using System;
using System.Collections.Generic;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Espanol;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum.Automation;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using UnityEngine;


namespace Imagine.Activities.Test_PalabrasFrecuentesIntroduccion
{
    /// <summary>
    /// The attributes declare this class an automation test run in Correct and Congruent modes for
    /// Language.Espanol. It inherits the activity and defines its own [State] methods, which call
    /// the activity's state steps by name and then inject input.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode (TestModes.Correct, Language.Espanol, true)]
    [AutomationMode (TestModes.Congruent, Language.Espanol, true)]
    public class Test_PalabrasFrecuentesIntroduccion : PalabrasFrecuentesIntroduccion.PalabrasFrecuentesIntroduccion
    {
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Reads and writes _automation.EndTest directly, so setting it changes the shared
        /// automation object rather than a local flag.
        /// </summary>
        private bool _letsGo { get { return _automation.EndTest; } set { _automation.EndTest = value; } }
        private readonly IAutomationDetector _automationDetector;
        /// <summary>
        /// The constructor overwrites this with the injected clock's time, so the field initializer
        /// value never survives construction.
        /// </summary>
        private DateTime _started = DateTime.Now;
        private const int TWO = 2;

        /// <summary>
        /// Guards State11 so the final result is posted once; later calls at interaction 9 end the
        /// run through AutomationLetsGo instead.
        /// </summary>
        private bool _posted = false;
        /// <summary>
        /// Each wrapped state copies StateManager.Interaction here before running the inherited
        /// step, so its switch reacts to the interaction as it was when the call began.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is cleared by any failure this class detects; State11 then combines it
        /// with VerifyFlowAtEnd before posting.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Starts at 1 and is advanced on entry to State6 and again on entry to State9, so one word
        /// taken through both steps moves it from 1 to 3. It keys test-matrix answers and appears
        /// in failure messages.
        /// </summary>
        private int _questionNum = 1;
        /// <summary>
        /// Used only for the log line written when a sentence click is released in State6.
        /// </summary>
        private int _currentSentence = 1;
        /// <summary>
        /// Media name of the last word picked as a wrong answer; GetIncorrectWord skips it, so a
        /// repeated wrong pick lands on a different word.
        /// </summary>
        private string _previousGuess = "";
        /// <summary>
        /// Letter chosen for the touch keyboard, kept between calls so the debug log can show it
        /// while _runMe is false.
        /// </summary>
        private string _letterToUse = "";
        /// <summary>
        /// Set at one interaction by FindWordToClick and used at a later interaction by
        /// ClickLocation, so the find step must run before the click step.
        /// </summary>
        private Point _pointToClick = new Point(0.0, 0.0);
        /// <summary>
        /// Order matters here because GetIncorrectLetter returns the first entry the current word
        /// does not contain.
        /// </summary>
        private List<char> _vowelsAndMiscLetters = new List<char> ();

        /// <summary>
        /// When true, the constructor adds a grid and mouse indicator, extra logging runs, and
        /// ClickOnKey waits 200 ms before releasing a key.
        /// </summary>
        private bool _debug = false;
        /// <summary>
        /// True while a new key may be chosen. ClickOnKey clears it after starting a press and sets
        /// it again after releasing, so repeated calls during one press reuse the same key instead
        /// of advancing _letterIndex again.
        /// </summary>
        private bool _runMe = true;
        /// <summary>
        /// Index into Test_WordTexts of the word being practised; State9 advances it once per
        /// finished sentence.
        /// </summary>
        private int _wordNumber = 0;
        /// <summary>
        /// Next character position in the current word's media name. GetCorrectLetter advances it
        /// through its ref parameter, and State9 resets it to 0.
        /// </summary>
        private int _letterIndex = 0;
        private IButtonSprite _keySpriteToUse;
        /// <summary>
        /// Time the last key click started; only the debug branch of ClickOnKey reads it.
        /// </summary>
        private DateTime _startTime;
        private readonly IDateTime _dateTime;

        /// <summary>
        /// Holds _automation.Script when setupScripting accepts it; otherwise it stays null.
        /// </summary>
        private Dictionary<string, object> listScriptString;
        private int waitTime = 1000;

        /// <summary>
        /// Passes the activity dependencies to the base activity and keeps the automation services
        /// used by the state wrappers.
        /// </summary>
        public Test_PalabrasFrecuentesIntroduccion(ActivityDependencies dependencies,
            IAutomationDetector automationDetector, IRandomFactory randomFactory,
            IAudioSyncHighlighterFactory audioSyncHighlighterFactory, 
            IProgressDotsFactory progressDotsFactory, IAutomation auto, IDateTime dateTime)
            :base(
                  dependencies,
                  randomFactory,
                  audioSyncHighlighterFactory,
                  progressDotsFactory 
                  )
        {
            _dateTime = dateTime;
            _started = _dateTime.Now;
            _automation = auto;
            _logger = dependencies.Logger;
            _automationDetector = automationDetector;
            // Registers this activity with the automation before setFlow runs; setFlow reads
            // _automation.TestMode to decide which flow keys to expect.
            _automation.SetupAutomation(this, true);

            // Debug aids only; with _debug false, no grid or mouse indicator is created.
            if (_debug)
            {
                _automation.Controller.CreateGrid(this);
                _automation.Controller.CreateMouseIndicator(this);
            }
            
            setFlow ();
            setupScripting ();

            // Candidate letters for typing an incorrect letter
            _vowelsAndMiscLetters.Add('z');
            _vowelsAndMiscLetters.Add('a');
            _vowelsAndMiscLetters.Add('e');
            _vowelsAndMiscLetters.Add('i');
            _vowelsAndMiscLetters.Add('o');
            _vowelsAndMiscLetters.Add('u');
            _vowelsAndMiscLetters.Add('x');
            _vowelsAndMiscLetters.Add('v');
        }

        /// <summary>
        /// Runs the activity's initialize step through EmptyAutomationState and injects no input.
        /// State2 and State10 follow the same pattern.
        /// </summary>
        [State(1)]
        public void State1()
        {
            _automation.EmptyAutomationState(Initialize_State, StateManager.State, StateManager.Interaction);
        }

        [State(2)]
        public void State2()
        {
            _automation.EmptyAutomationState(Word_Intro_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Word typing step. Like the other wrapped states, it first asks CheckToEndActivity and
        /// hands over to LetsGo if the run should stop. The inherited step runs in an inner try, so
        /// an activity exception is logged as an activity error and the input switch still runs.
        /// Exceptions from the injected input reach the outer catch and are logged as automation
        /// errors.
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
                    Word_Typing_State();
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
                            break;
                        }
                    // At interaction 3 one letter is typed. On a touch screen, a letter and its
                    // key sprite are chosen only while _runMe is true, so calls made while a press
                    // is in progress reuse that key. Otherwise the chosen character is sent
                    // straight to the controller.
                    case 3: // Type current letter
                        if (IsTouchScreen)
                        {
                            if (_runMe) { 
                                _letterToUse = FindLetterToType(_wordNumber, ref _letterIndex).ToString();
                                // The chosen letter is a one-character string, so index 0 gives
                                // the character whose key button is looked up on the test
                                // keyboard.
                                _keySpriteToUse = Test_keyboardSprite.GetKeyButton(_letterToUse[0].ToImagineKeyCode());;
                            }
                            if (_debug) { 
                                _logger.Warning(string.Format("@@@@ DEBUG @@@@ CorrectLetterState -- Letter to use {0}", _letterToUse));
                                _logger.Warning(string.Format("@@@@ DEBUG @@@@ CorrectLetterState -- Keyboard Code Name to use {0}", _keySpriteToUse.Children[3].SpriteController.Name));
                                _logger.Warning(string.Format("@@@@ DEBUG @@@@ CorrectLetterState -- Keyboard Sprite to use {0}", _keySpriteToUse));
                            }
                            ClickOnKey(_keySpriteToUse);
                        }
                        else
                        { 
                            _automation.Controller.SendKey(FindLetterToType(_wordNumber, ref _letterIndex));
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
        /// Incorrect-letter step; it follows the same wrapper pattern as State3 and types at
        /// interaction 4.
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
                    Incorrect_Letter_State();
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
                            // Correct mode types only the word's own letters, so entering this
                            // state in that mode fails the run.
                            if (_automation.TestMode == TestModes.Correct)
                            {
                                _logger.Error(string.Format("@@@@ DEBUG @@@@ IncorrectLetterState -- FAILED -- TestMode: {0} -- An incorrect answer was picked and should not have been -- quesiton {1}", _automation.TestMode, _questionNum));
                                _passed = false;
                            }
                            break;
                        }
               
                    // Which letter is typed here depends on FindLetterToType and the test mode,
                    // not on this state; the touch and key-press handling matches State3.
                    case 4: // Type current letter...bad one
                        if (IsTouchScreen)
                        {
                            if (_runMe) { 
                                _letterToUse = FindLetterToType(_wordNumber, ref _letterIndex).ToString();
                                _keySpriteToUse = Test_keyboardSprite.GetKeyButton(_letterToUse[0].ToImagineKeyCode());;
                            }
                            if (_debug) { 
                                _logger.Warning(string.Format("@@@@ DEBUG @@@@ CorrectLetterState -- Letter to use {0}", _letterToUse));
                                _logger.Warning(string.Format("@@@@ DEBUG @@@@ CorrectLetterState -- Keyboard Code Name to use {0}", _keySpriteToUse.Children[3].SpriteController.Name));
                                _logger.Warning(string.Format("@@@@ DEBUG @@@@ CorrectLetterState -- Keyboard Sprite to use {0}", _keySpriteToUse));
                            }
                            ClickOnKey(_keySpriteToUse);
                        }
                        else
                        { 
                            _automation.Controller.SendKey(FindLetterToType(_wordNumber, ref _letterIndex));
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
        /// Correct-letter step; it types the next letter at interaction 2.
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
                    Correct_Letter_State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: // check improper flow
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            // Congruent mode types letters chosen to be missing from the word, so
                            // entering this state in that mode fails the run.
                            if (_automation.TestMode == TestModes.Congruent)
                            {
                                _logger.Error(string.Format("@@@@ DEBUG @@@@ CorrectLetterState -- FAILED -- TestMode: {0} -- A correct answer was picked and should not have been -- question {1}", _automation.TestMode, _questionNum));
                                _passed = false;
                            }
                            break;
                        }
                
                    case 2: // Type current letter
                        if (IsTouchScreen)
                        {
                            if (_runMe) { 
                                _letterToUse = FindLetterToType(_wordNumber, ref _letterIndex).ToString();
                                _keySpriteToUse = Test_keyboardSprite.GetKeyButton(_letterToUse[0].ToImagineKeyCode());;
                            }
                            if (_debug) { 
                                _logger.Warning(string.Format("@@@@ DEBUG @@@@ CorrectLetterState -- Letter to use {0}", _letterToUse));
                                _logger.Warning(string.Format("@@@@ DEBUG @@@@ CorrectLetterState -- Keyboard Code Name to use {0}", _keySpriteToUse.Children[3].SpriteController.Name));
                                _logger.Warning(string.Format("@@@@ DEBUG @@@@ CorrectLetterState -- Keyboard Sprite to use {0}", _keySpriteToUse));
                            }
                            ClickOnKey(_keySpriteToUse);
                        }
                        else
                        { 
                            _automation.Controller.SendKey(FindLetterToType(_wordNumber, ref _letterIndex));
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
        /// Sentence step, where a word is found and clicked in the displayed sentence.
        /// </summary>
        [State(6)]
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
                    Word_Sentence_State();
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
                            // Each entry into this step counts as a new question. State9
                            // increments the counter a second time for the same word.
                            _questionNum++;
                            break;
                        }
                        
                    // Interaction 4 only computes the target point; interaction 5 clicks it, so
                    // the point is stored in _pointToClick between the two.
                    case 4: // Correct word to click
                        _pointToClick = FindWordToClick (_wordNumber, ref _previousGuess);
                        break;

                    case 5: // click current word
                        // ClickLocation returns true only on the call that releases the button, so
                        // the sentence counter in this log advances once per completed click.
                        if (ClickLocation (_pointToClick)){
                            _logger.Info (string.Format ("          @@@@@@@@@  ClickingWord in Sentence ({0})  @@@@@@@@", _currentSentence++), false);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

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
                    First_Incorrect_Sentence_State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            // Correct mode only ever clicks the right word, so entering the first
                            // incorrect-sentence state in that mode fails the run.
                            if (_automation.TestMode == TestModes.Correct)
                            {
                                _logger.Error(string.Format("@@@@ DEBUG @@@@ FirstIncorrectSentenceState -- FAILED -- TestMode: {0} -- An incorrect word was selected in the sentence and should not have been -- quesiton {1}", _automation.TestMode, _questionNum));
                                _passed = false;
                            }
                        break;
                        
                    // The wrong word's point is picked at interaction 1 and clicked at interaction
                    // 2. previousGuess is updated, so a later wrong pick chooses another word.
                    case 1: // Click Word -- Incorrect
                        _pointToClick = FindWordToClick (_wordNumber, ref _previousGuess);
                        break;
                    
                    case 2:
                        ClickLocation (_pointToClick);
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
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
                _currentInteraction = StateManager.Interaction;

                try
                {
                    Second_Incorrect_Sentence_State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            if (_automation.TestMode == TestModes.Correct)
                            {
                                // Entering the second incorrect-sentence state in Correct mode
                                // fails the run, for the same reason as in State7.
                                _logger.Error(string.Format("@@@@ DEBUG @@@@ SecondIncorrectSentenceState -- FAILED -- TestMode: {0} -- An incorrect word was selected in the sentence and should not have been -- quesiton {1}", _automation.TestMode, _questionNum));
                                _passed = false;
                            }
                        break;
                        
                    case 2: // Click Word -- forced correct
                        // forcedCorrect makes FindWordToClick return the right word in every mode,
                        // so this attempt always clicks the target.
                        _pointToClick = FindWordToClick (_wordNumber, ref _previousGuess, true);
                        break;
                    
                    case 3:
                        ClickLocation (_pointToClick);
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(9)]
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
                    Correct_Sentence_State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Finishing a sentence counts a question, moves on to the next entry of
                        // Test_WordTexts and resets the letter position, so typing starts at the
                        // new word's first character.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _questionNum++;
                        _wordNumber++;
                        _letterIndex = 0;
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(10)]
        public void State10()
        {
            _automation.EmptyAutomationState(Review_Word_State, StateManager.State, StateManager.Interaction);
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
                _currentInteraction = StateManager.Interaction;

                try
                {
                    End_State();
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
                            break;
                        }

                    // The first call at interaction 9 combines _passed with VerifyFlowAtEnd and
                    // posts the result; any later call at this interaction passes control to
                    // AutomationLetsGo.
                    case 9:
                        {
                            if (!_posted)
                            {
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                _posted = true;
                                _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet + ", Ending Question Number = " + _questionNum);
                                _automation.PostFinalResult(_passed);
                            }
                            else
                            {
                                _automation.AutomationLetsGo(this);
                            }
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Reward screen, registered as state -9999. The inherited step runs, and at interaction 43
        /// control passes to AutomationLetsGo.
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
                            _automation.AutomationLetsGo(this);
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Routes the activity's LetsGo through the automation object, handing it this activity.
        /// </summary>
        public override void LetsGo()
        {
            _automation.LetsGo(this);
        }

        /// <summary>
        /// Two-phase click. If the controller is still processing a click, it releases mouse button
        /// 0 and returns true. Otherwise it starts a click at the point and returns false, so one
        /// full click needs two calls.
        /// </summary>
        private bool ClickLocation (Point location)
        {
            if (_automation.Controller.IsProcessingClick) {
                _automation.Controller.ReleaseMouseButton (0);
                return true;
            } else {
                _automation.Controller.ClickOnPoint (location,  null, 0);
                return false;
            }
        }

        /// <summary>
        /// Keys use the "state.interaction" text with interaction 0, matching the VerifyFlow calls
        /// made on entry. States 1, 2, 3, 6, 9, 10 and 11 are expected in every mode. TestMatrix
        /// adds its extra keys later, from FindLetterToType and FindWordToClick.
        /// </summary>
        private void setFlow()
        {
            _automation.Flow.Add(string.Format("{0}.0", 1));
            _automation.Flow.Add(string.Format("{0}.0", 2));
            _automation.Flow.Add(string.Format("{0}.0", 3));
            _automation.Flow.Add(string.Format("{0}.0", 6));
            _automation.Flow.Add(string.Format("{0}.0", 9));
            _automation.Flow.Add(string.Format("{0}.0", 10));
            _automation.Flow.Add(string.Format("{0}.0", 11));
            // Correct and Combined modes expect the correct-letter state.
            if (_automation.TestMode == TestModes.Correct || _automation.TestMode == TestModes.Combined)
            {
                _automation.Flow.Add(string.Format("{0}.0", 5));
            }
            // Congruent mode expects the incorrect-letter state and both incorrect-sentence
            // states.
            if (_automation.TestMode == TestModes.Congruent)
            {
                _automation.Flow.Add(string.Format("{0}.0", 4));
                _automation.Flow.Add(string.Format("{0}.0", 7));
                _automation.Flow.Add(string.Format("{0}.0", 8));
            }
        }

        private void setupScripting()
        {
            // The script is taken only when it exists and TestType does not include the TestMatrix
            // flag. The bitwise AND tests for that one flag among any others that are set.
            if (_automation.Script != null && (_automation.TestType & Imagine.Automation.TestTypes.TestMatrix) != Imagine.Automation.TestTypes.TestMatrix)
            {
                _logger.Info(string.Format("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL"));
                listScriptString = _automation.Script;
            }
            else
            {
                _logger.Info(string.Format("@@@@ DEBUG @@@@ - Automation.Atuomation.Script IS NULL"));

            }

            // Only logs whether a script was loaded and how many entries it holds.
            if (listScriptString != null) { 
                if (listScriptString.Count >= 1) {
                    _logger.Info(string.Format("@@@@ DEBUG @@@@ - listScriptString.Count = ({0})", listScriptString.Count));
                }
            } else {
                _logger.Info(string.Format("**** DEBUG **** listScriptString = null"));
            }
        }

        /// <summary>
        /// Chooses what to type by mode. Correct takes the next letter of the word, Congruent a
        /// candidate missing from it, and Combined picks one of these from RandomFactory.Next(1).
        /// TestMatrix looks up the answer for the current question and adds the flow key of the
        /// state it leads to. Any other mode fails the run and returns '\0'.
        /// </summary>
        private char FindLetterToType(int wordNumber, ref int letterIndex)
        {
            if (_automation.TestMode == TestModes.Correct)
            {
                return GetCorrectLetter(wordNumber, ref letterIndex);
            }
            if (_automation.TestMode == TestModes.Congruent)
            {
                return GetIncorrectLetter(wordNumber);
            }
            if (_automation.TestMode == TestModes.Combined)
            {
                if (RandomFactory.Next(1) == 0)
                {
                    return GetCorrectLetter(wordNumber, ref letterIndex);
                }
                return GetIncorrectLetter(wordNumber);
            }
            if (_automation.TestMode == TestModes.TestMatrix)
            {
                // For example, with _questionNum at 3, a true GetAnswer("3") adds "5.0" if it is
                // absent and types the correct letter. A false answer adds "4.0" and types a wrong
                // one.
                if (_automation.GetAnswer(_questionNum.ToString()))
                {
                    if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 5)))
                    {
                        _automation.Flow.Add(string.Format("{0}.0", 5));
                    }
                    return GetCorrectLetter(wordNumber, ref letterIndex);
                }
                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 4)))
                {
                    _automation.Flow.Add(string.Format("{0}.0", 4));
                }
                return GetIncorrectLetter(wordNumber);
            }
            _passed = false;
            _logger.Error("Test mode was invalid. Didn't return a letter to type.");
            return '\0';
        }

        /// <summary>
        /// Reads the character at letterIndex in the word's media name and advances the caller's
        /// index through ref, so successive calls spell the word: for "casa" they return c, a, s,
        /// a. An index past the end throws, and the calling state logs that as an automation error.
        /// </summary>
        private char GetCorrectLetter(int wordNumber, ref int letterIndex)
        {
            string mediaName = Test_WordTexts[wordNumber].MediaName;
            char ch = mediaName[letterIndex];
            if (_debug) {
                _logger.Warning(string.Format("@@@@ DEBUG @@@@ Keyboard Position A {0}", Test_keyboardSprite.GetKeyButton(mediaName[letterIndex].ToImagineKeyCode())));
            }
            letterIndex++;
            return ch;
        }

        /// <summary>
        /// Returns the first candidate, in list order, that the media name does not contain. For
        /// "zapato", 'z' and 'a' are present, so 'e' is returned. If every candidate occurs in the
        /// word, randIndex stays 0 and 'z' is returned. The Contains check is case-sensitive.
        /// </summary>
        private char GetIncorrectLetter(int wordNumber)
        {
            string mediaName = Test_WordTexts[wordNumber].MediaName;
            var randIndex = 0;

            for (var i = 0; i < _vowelsAndMiscLetters.Count; i++)
            {
                if (!mediaName.Contains(_vowelsAndMiscLetters[i].ToString()))
                {
                    randIndex = i;
                    break;
                }
            }

            return _vowelsAndMiscLetters[randIndex];
        }

        /// <summary>
        /// Two-phase key press. With no click in progress, it clicks the key sprite, clears _runMe
        /// so callers keep this key, and records _startTime. Once a click is in progress, it
        /// releases button 0 and sets _runMe so the next call picks a new letter. In debug mode the
        /// release waits until more than 200 ms have passed since _startTime.
        /// </summary>
        private void ClickOnKey(ISprite skey)
        {
            if (_automation.Controller.IsProcessingClick) { 
                if (_debug) {
                    if ((_dateTime.Now - _startTime).TotalMilliseconds > 200) { 
                        // after .2 seconds we know the click is still processing so don't get stuck 
                        _automation.Controller.ReleaseMouseButton (0);
                        _runMe = true;
                    }
                } else { 
                    _automation.Controller.ReleaseMouseButton (0);
                    _runMe = true;
                }
            } else {
                _automation.Controller.ClickOnSprite (skey, true, 0,0f,0f,10, null);
                _runMe = false;
                _startTime = _dateTime.Now;
            }
        }

        /// <summary>
        /// Uses the same mode switch as FindLetterToType but returns a screen point, and
        /// forcedCorrect overrides the mode. In TestMatrix, a correct answer adds "9.0", while a
        /// wrong one adds "7.0" and "8.0". An invalid mode fails the run and returns the origin.
        /// </summary>
        private Point FindWordToClick(int wordNumber, ref string previousGuess, bool forcedCorrect = false)
        {
            if (_automation.TestMode == TestModes.Correct || forcedCorrect)
            {
                return GetCorrectWord(wordNumber);
            }
            if (_automation.TestMode == TestModes.Congruent)
            {
                return GetIncorrectWord(wordNumber, ref previousGuess);
            }
            if (_automation.TestMode == TestModes.Combined)
            {
                if (RandomFactory.Next(1) == 0)
                {
                    return GetCorrectWord(wordNumber);
                }
                return GetIncorrectWord(wordNumber, ref previousGuess);
            }
            if (_automation.TestMode == TestModes.TestMatrix)
            {
                if (_automation.GetAnswer(_questionNum.ToString()))
                {
                    if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 9)))
                    {
                        _automation.Flow.Add(string.Format("{0}.0", 9));
                    }
                    return GetCorrectWord(wordNumber);
                }
                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 7)))
                {
                    _automation.Flow.Add(string.Format("{0}.0", 7));
                }
                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 8)))
                {
                    _automation.Flow.Add(string.Format("{0}.0", 8));
                }
                return GetIncorrectWord(wordNumber, ref previousGuess);
            }
            _passed = false;
            _logger.Error("Test mode was invalid. Didn't return a letter to type.");
            return new Point(0.0, 0.0);
        }

        /// <summary>
        /// Outside GUI mode, the sentence words are first laid out left to right from (0,0) and set
        /// flashing. Each word is placed 11 units after the previous word's right edge, and "." or
        /// "," is pulled back 11 units: a 40-wide word at X 0 makes the next start 51, and a
        /// following period starts at 40, flush with the word. The method then returns the centre
        /// (ScreenLocation plus half the width and height) of the sentence word whose media name
        /// matches the target.
        /// </summary>
        private Point GetCorrectWord(int wordNumber)
        {
            Point Location = new Point (0.0, 0.0);
            Point start = new Point(0.0, 0.0);
            if (!_automationDetector.IsGUIMode) {
                foreach (IText text in Test_SentenceWords)
                {
                    if ((text.GetText () == ".") || (text.GetText() == ",")) {
                        start.X -= 11;
                    }
                    text.Location = start;
                    // The next start is computed from the word's X after its Location was
                    // assigned, so each word is positioned relative to the one just placed.
                    start = new Point(text.X + text.Width + 11, text.Y);
                    text.StartFlashing ();
                    Location = text.ScreenLocation;
                    Location.X += text.Width * 0.5;
                    Location.Y += text.Height * 0.5;
                    _logger.Info (string.Format ("          @@@@@@@@@  Word In Current Sentence ({0}), WordLocation = {1}, (Width,Height) = ({2},{3})  @@@@@@@@", text.MediaName, Location, text.Width, text.Height), false);
                }
            }
            foreach (IText text in Test_SentenceWords)
            {
                if (text.MediaName == Test_WordTexts[wordNumber].MediaName)
                {
                    Location = text.ScreenLocation;
                    Location.X += text.Width * 0.5;
                    Location.Y += text.Height * 0.5;
                    _logger.Info (string.Format("          @@@@@@@@@  CorrectWord to Click ({0}), wordNumber = ({1}), PointToClick = {2}  @@@@@@@@", text.MediaName, wordNumber, Location), false);
                    break;
                }
            }
            // A point still at the origin counts as "not found" and fails the run.
            if (Location == new Point(0.0, 0.0))
            {
                _passed = false;
                _logger.Error("Couldn't find correct word to click");
            }
            return Location;
        }

        /// <summary>
        /// Uses the same layout pass as GetCorrectWord. It then takes the first sentence word whose
        /// media name is neither the target nor previousGuess, stores it in previousGuess and
        /// returns its centre. For words "el", "perro", "come" with target "perro" and
        /// previousGuess "el", it returns the centre of "come".
        /// </summary>
        private Point GetIncorrectWord(int wordNumber, ref string previousGuess)
        {
            Point location = new Point(0.0, 0.0);
            Point start = new Point(0.0, 0.0);
            if (!_automationDetector.IsGUIMode) {
                foreach (IText text in Test_SentenceWords)
                {
                    if ((text.GetText () == ".") || (text.GetText() == ",")) {
                        start.X -= 11;
                    }
                    text.Location = start;
                    start = new Point(text.X + text.Width + 11, text.Y);
                    text.StartFlashing();
                    location = text.ScreenLocation;
                    location.X += text.Width * 0.5;
                    location.Y += text.Height * 0.5;
                    if (_debug) {
                        _logger.Info (string.Format ("          @@@@@@@@@  Word In Current Sentence ({0}), WordLocation = {1}, (Width,Height) = ({2},{3})  @@@@@@@@", text.MediaName, location, text.Width, text.Height), false);
                    }
                }
            }
            foreach (IText text in Test_SentenceWords)
            {
                if ((text.MediaName != Test_WordTexts[wordNumber].MediaName) && (text.MediaName != previousGuess))
                {
                    previousGuess = text.MediaName;
                    if (_debug) {
                        _logger.Warning(string.Format("@@@@ DEBUG @@@@ IncorrectWord to click -- {0}", text.MediaName));
                    }
                    location = text.ScreenLocation;
                    location.X += text.Width * 0.5;
                    location.Y += text.Height * 0.5;
                    break;
                }
            }
            // As in GetCorrectWord, a result at the origin is treated as no usable wrong word and
            // fails the run.
            if (location == new Point(0.0, 0.0))
            {
                _passed = false;
                _logger.Error("Couldn't find incorrect word to click");
            }
            return location;
        }
    }
}
