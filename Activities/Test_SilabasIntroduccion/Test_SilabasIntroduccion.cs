/*
 * Drives the SilabasIntroduccion activity through an automated test by wrapping seven of its
 * states. Each wrapper asks the automation whether to end, then runs the product state. Any
 * exception from product or test code posts a failed result. It then acts on the interaction it
 * read before the product call: interaction 0 reports the state to the flow table the constructor
 * builds. Later interactions call helpers that drag letters onto slots, click enabled vowels and
 * drag vowels to the drag box, each advancing one step per call with the mouse button or
 * _automation.State as the step. HighlightEachSyllable_State posts the final result once.
 */
using System;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Enum.Automation;

namespace Imagine.Activities.Test_SilabasIntroduccion
{
    /// <summary>
    /// The test mode changes the helpers. In English mode, DragLetter drops each letter on a wrong
    /// slot first. In any mode other than Default or Simple, SelectVowel drags wrong vowels before
    /// the right one.
    /// </summary>
    [AutomationMode(TestModes.English, Language.Spanish, true)]
    [AutomationMode(TestModes.Simple, false)]
     [AutomationActivityTest]
    [AutomationMode(TestModes.Default, Language.Spanish, true)]

    public class Test_SilabasIntroduccion : SilabasIntroduccion.SilabasIntroduccion
    {
        #region Private Fields

        private readonly IAutomation _automation; // AUTOMATION
        private readonly IAutomationDetector _automationDetector;
        private readonly ILogger _logger;
        /// <summary>
        /// Set once the final result is posted in state 7, so it is posted only once.
        /// </summary>
        private bool posted; // AUTOMATION
        /// <summary>
        /// Index into test_lettersUpRight of the letter DragLetter moves; it grows only after a
        /// drop aimed at the matching slot.
        /// </summary>
        private int _letterToDrag;
        /// <summary>
        /// Index into test_vowelsHiList chosen by ClickOnVowels; it is reset to 0 at
        /// ChangeVowel_State interaction 0 and kept when no vowel is enabled.
        /// </summary>
        private int _currentVowelLetter;
        /// <summary>
        /// Counts wrong vowel drops made in SelectVowel step 0 for the current round; it is cleared
        /// in step 2.
        /// </summary>
        private int _incorrectCount;

        /// <summary>
        /// Pointer position of the current drag. It is set from ClickOnSprite when a drag starts
        /// and passed by ref to WalkToPoint on each call. SelectVowel also uses (0,0) here to mean
        /// no wrong vowel was pressed.
        /// </summary>
        private Point beginPoint;
        /// <summary>
        /// Target of the current drag, always a sprite's centre: Location plus half of Width and
        /// Height.
        /// </summary>
        private Point endPoint;
        /// <summary>
        /// In English mode, false means the next drop of the current letter aims at a wrong slot,
        /// and true means it aims at the matching one; it flips after every drop.
        /// </summary>
        private bool _letterDroppedWrongOnce;

        #endregion

        #region OnFirstModeForegroundActivity

        public Test_SilabasIntroduccion(ActivityDependencies dependencies, IAutomation auto, IDateTime datetime,
                                     IAutomationDetector automationDetector)
            : base(dependencies)
        {
            _automation = auto; /////// AUTOMATION
            _automationDetector = automationDetector; /////// AUTOMATION
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true); /////// AUTOMATION
            // SelectVowel uses _automation.State as its step counter, so it is set to 0 here,
            // after SetupAutomation, to start at step 0.
            _automation.State = 0;

            // Registers one flow entry per state, "1.0" to "7.0", all starting false, for the
            // interaction-0 VerifyFlow calls to report against.
            _automation.Flow.Add(string.Format("{0}.0", 1), false);
            _automation.Flow.Add(string.Format("{0}.0", 2), false);
            _automation.Flow.Add(string.Format("{0}.0", 3), false);
            _automation.Flow.Add(string.Format("{0}.0", 4), false);
            _automation.Flow.Add(string.Format("{0}.0", 5), false);
            _automation.Flow.Add(string.Format("{0}.0", 6), false);
            _automation.Flow.Add(string.Format("{0}.0", 7), false);
        }

        #endregion
        #region Intro_State

        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true; it becomes false only when product code throws in state 7, and
        /// VerifyFlowAtEnd replaces it before posting.
        /// </summary>
        private bool _passed = true;

        /// <summary>
        /// Hides the base Intro_State and wraps it: an end check, the product call, then a flow
        /// check at interaction 0. Failures here post a false final result immediately rather than
        /// only flagging the run.
        /// </summary>
        [State(1)]
        public new void Intro_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // Read before the base call, so the switch acts on the interaction this call
                // started at.
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.Intro_State();
                }
                catch (Exception ex) //// Catch any exception in product code
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", 
                        ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    // A product exception posts a failed result right away, yet the switch below
                    // still runs for this call.
                    _automation.PostFinalResult(false); /////// AUTOMATION
                }

                switch (_currentInteraction)
                {
                    #region Verification on each Interaction/State
                    case 0:  /////// AUTOMATION
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    #endregion
                }

            }
            catch (Exception ex) //// Catch any failure in test code
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false); /////// AUTOMATION

            }
        }


        #endregion
        #region PlaceLetters_State

        /// <summary>
        /// Wraps letter placement; at interaction 4, each call performs one step of DragLetter.
        /// </summary>
        [State(2)]
        public new void PlaceLetters_State()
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
                    base.PlaceLetters_State();
                }
                catch (Exception ex) //// Catch any exception in product code
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", 
                        ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false); /////// AUTOMATION
                }

                switch (_currentInteraction)
                {
                    #region Verification on each Interaction/State
                    case 0:  /////// AUTOMATION
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    #endregion

                    case 4:
                        DragLetter();
                        break;
                }
            }
            catch (Exception ex) //// Catch any failure in test code
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false); /////// AUTOMATION

            }
        }

        #endregion
        #region ChangeVowel_State

        /// <summary>
        /// Wraps the vowel-change state. Interaction 0 also resets _currentVowelLetter, and
        /// interaction 6 runs ClickOnVowels on each call.
        /// </summary>
        [State(3)]
        public new void ChangeVowel_State()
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
                    base.ChangeVowel_State();
                }
                catch (Exception ex) //// Catch any exception in product code
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", 
                        ex.Message,StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false); /////// AUTOMATION
                }

                switch (_currentInteraction)
                {
                    #region Verification on each Interaction/State
                    case 0:  /////// AUTOMATION
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _currentVowelLetter = 0;
                        break;

                    #endregion

                    case 6:
                        ClickOnVowels();

                        break;
                }

            }
            catch (Exception ex) //// Catch any failure in test code
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false); /////// AUTOMATION

            }
        }
        
        #endregion ChangeVowel_State
        #region LetterAnimation_State

        /// <summary>
        /// Interaction 10 of this state reuses ClickOnVowels, alternating press and release across
        /// calls.
        /// </summary>
        [State(4)]
        public new void LetterAnimation_State()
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
                    base.LetterAnimation_State();
                }
                catch (Exception ex) //// Catch any exception in product code
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", 
                        ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false); /////// AUTOMATION
                }

                switch (_currentInteraction)
                {
                    #region Verification on each Interaction/State
                    case 0:  /////// AUTOMATION
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    #endregion
                    case 10:
                        ClickOnVowels();
                        break;

                }

            }
            catch (Exception ex) //// Catch any failure in test code
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false); /////// AUTOMATION

            }

        }


        #endregion LetterAnimation_State

        #region SelectSyllable_State

        /// <summary>
        /// States 5 and 6 both run SelectVowel at interaction 5, so its step in _automation.State
        /// carries over between them.
        /// </summary>
        [State(5)]
        public new void ClickOnEachSyllable_State()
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
                    base.ClickOnEachSyllable_State();
                }
                catch (Exception ex) //// Catch any exception in product code
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", 
                        ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false); /////// AUTOMATION
                }

                switch (_currentInteraction)
                {
                    #region Verification on each Interaction/State
                    case 0:  /////// AUTOMATION
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    #endregion
                    case 5:
                        SelectVowel();
                        break;

                }

            }
            catch (Exception ex) //// Catch any failure in test code
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false); /////// AUTOMATION

            }
        }

        #endregion SelectSyllable_State
        #region CorrectSyllableDragged_State

        [State(6)]
        public new void CorrectSyllableDragged_State()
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
                    base.CorrectSyllableDragged_State();
                }
                catch (Exception ex) //// Catch any exception in product code
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", 
                        ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false); /////// AUTOMATION
                }

                switch (_currentInteraction)
                {
                    #region Verification on each Interaction/State
                    case 0:  /////// AUTOMATION
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    #endregion
                    case 5:
                        SelectVowel();
                        break;

                }

            }
            catch (Exception ex) //// Catch any failure in test code
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false); /////// AUTOMATION

            }
        }

        #endregion CorrectSyllableDragged_State
        #region HighlightEachSyllable_State

        [State(7)]
        public new void HighlightEachSyllable_State()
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
                    base.HighlightEachSyllable_State();
                }
                catch (Exception ex) //// Catch any exception in product code
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", 
                        ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    // Besides posting false, clears _passed, so a later VerifyFlowAtEnd call at
                    // interaction 6 starts from a failed result.
                    _passed = false;
                    _automation.PostFinalResult(false); /////// AUTOMATION
                }

                switch (_currentInteraction)
                {
                    #region Verification on each Interaction/State
                    case 0:  /////// AUTOMATION
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    #endregion

                    case 6:
                        // The first call at interaction 6 settles and posts the result; later
                        // calls hand control to AutomationLetsGo.
                        if (!posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);

                            _logger.Info(@"* * * * * Pass/Fail state = " + _passed + " * * * * *");
                            _automation.PostFinalResult(_passed); /////// AUTOMATION
                            posted = true; /////// AUTOMATION
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }

                        break;
                    }
            }
            catch (Exception ex) //// Catch any failure in test code
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false); /////// AUTOMATION

            }

        }


        #endregion HighlightEachSyllable_State

        #region DRAG_LETTER
        /// <summary>
        /// Moves one letter per drag, using the mouse button as the step. With the button up, it
        /// picks the target slot and presses on the letter. With it down, it walks toward the
        /// target and, when WalkToPoint returns true, advances and releases. In English mode, the
        /// flag starts false, so the first drag aims at a wrong slot, leaves _letterToDrag
        /// unchanged and sets the flag. The next drag aims at the matching slot, increments
        /// _letterToDrag and clears the flag.
        /// </summary>
        private void DragLetter()
        {

            if (!_automation.Controller.IsMouseButtonPressed(MouseButton.Left))
            {
                // The loop does not stop at a hit, so when several colliders qualify, the last one
                // sets the end point.
                for (var x = 0; x < test_letterColliders.Count; x++)
                {
                    if(_automation.TestMode == TestModes.Default || _automation.TestMode == TestModes.Simple || _letterDroppedWrongOnce)
                    {
                        if (test_letterColliders[x].MediaName == test_lettersUpRight[_letterToDrag].MediaName)
                        {
                            _logger.Info("          @@@@@@@@@@@@@@  CORRECT LETTER DESTINATION  @@@@@@@@@@@@@");
                            // Centre of the slot: for example, Location.X 100 and Width 40 give X
                            // 120.
                            endPoint.Y = test_letterColliders[x].Location.Y + (test_letterColliders[x].Height * 0.5);
                            endPoint.X = test_letterColliders[x].Location.X + (test_letterColliders[x].Width * 0.5);
                        }
                    }
                   else if (_automation.TestMode == TestModes.English)
                    { 
                    
                        // Any slot whose MediaName differs from the letter's counts as a wrong
                        // destination.
                        if (test_letterColliders[x].MediaName != test_lettersUpRight[_letterToDrag].MediaName)
                    {
                        _logger.Info("          @@@@@@@@@@@@@@  WRONG LETTER DESTINATION  @@@@@@@@@@@@@");
                        _letterDroppedWrongOnce = false;

                            endPoint.Y = test_letterColliders[x].Location.Y + (test_letterColliders[x].Height * 0.5);
                            endPoint.X = test_letterColliders[x].Location.X + (test_letterColliders[x].Width * 0.5);
                        }
                    }
                }
                // The press returns the position that starts the walk; the method returns, so
                // walking begins on the next call.
                beginPoint = _automation.Controller.ClickOnSprite(test_lettersUpRight[_letterToDrag], true);
                return;
            }
            else
            {
                // Each call moves the pointer through WalkToPoint, and the drop logic below runs
                // only when it returns true.
                if (_automation.Controller.WalkToPoint(ref beginPoint, endPoint))
                {
                    // In Default and Simple, targeting ignores the flag, so the index advances
                    // after every drop. In English mode, only the drop made with the flag set, the
                    // one aimed at the matching slot, advances it.
                    if(_automation.TestMode == TestModes.Default ||  _automation.TestMode == TestModes.Simple || _letterDroppedWrongOnce)
                    {
                        _letterToDrag++;
                    }

                    // Flips after every drop, which alternates wrong and matching drops in English
                    // mode.
                    if(_letterDroppedWrongOnce)
                    {
                        _letterDroppedWrongOnce = false;
                    }
                    else
                        _letterDroppedWrongOnce = true;

                    _automation.Controller.ReleaseMouseButton();
                }
            }


        }

        #endregion DRAG_LETTER

        #region CHANGE_VOWEL
        /// <summary>
        /// Chooses an enabled vowel and clicks it over two calls: one call presses, and the next
        /// sees the button held and releases. Simple mode scans test_vowelsHiList from the end and
        /// picks the last enabled vowel; other modes pick the first. If none is enabled, the
        /// previous _currentVowelLetter is clicked again.
        /// </summary>
        private void ClickOnVowels()
        {

            if(_automation.TestMode != TestModes.Simple)
            {
                for (int x = 0; x < test_vowelsHiList.Count; x++)
                {
                    if (test_vowelsHiList[x].IsEnabled == true)
                    {
                        _currentVowelLetter = x;
                        break;
                    }
                }
            }
            else
            {
                for (int x = test_vowelsHiList.Count - 1; x >= 0; x--)
                {
                    if (test_vowelsHiList[x].IsEnabled == true)
                    {
                        _currentVowelLetter = x;
                        break;
                    }
                }

            }

            if (_automation.Controller.IsMouseButtonPressed(MouseButton.Left))
            {
                // Releasing and then returning means a press and its release never happen in the
                // same call.
                _automation.Controller.ReleaseMouseButton(0, true);
                return;
            }
            else
            {
                _logger.Info(string.Format(" @@@@@  Clicking letter ({0})  @@@@@", test_vowelsHiList[_currentVowelLetter].MediaName));
                _automation.Controller.ClickOnSprite(test_vowelsHiList[_currentVowelLetter], true);


            }

        }

        #endregion CHANGE_VOWELS
        
        #region SELECT_SYLLABLE
        /// <summary>
        /// Drags vowels to the drag box, with _automation.State as the step. Step 0 aims at the box
        /// and makes wrong drags, step 1 drags the vowel matching
        /// test_vowelLetterList[test_numberOfVowelsPlaced], and step 2 resets. In Default and
        /// Simple, step 0 skips the wrong drags. Otherwise two wrong drops are made: the first
        /// raises _incorrectCount from 0 to 1, and the second finds it at 1 and moves on to step 1.
        /// </summary>
        private void SelectVowel()
        {

            switch (_automation.State)
            {
                case 0:
                    // The box centre is computed on every step-0 call, before the mode check, so
                    // step 1 always has a target set.
                    endPoint.Y = test_dragbox.Location.Y + (test_dragbox.Height * 0.5);
                    endPoint.X = test_dragbox.Location.X + (test_dragbox.Width * 0.5);
                    // Breaks after setting step 1, so the correct drag starts on the following
                    // call.
                    if (_automation.TestMode == TestModes.Default || _automation.TestMode == TestModes.Simple)
                    {
                        _automation.State = 1;
                        break;
                    }

                    if (_automation.Controller.IsMouseButtonPressed(MouseButton.Left))
                    {
                        if (_automation.Controller.WalkToPoint(ref beginPoint, endPoint))
                        {

                            // After the count change, the button is released, so the next call
                            // starts a new wrong drag with the button up.
                            if (_incorrectCount == 1)
                                _automation.State++;
                            else
                                _incorrectCount++;

                            _automation.Controller.ReleaseMouseButton(0, true);
                            return;

                        }
                    }
                    else
                    {
                        // (0,0) marks that no wrong vowel was pressed; if the search below finds
                        // none, it stays (0,0) and the step moves to 1.
                        beginPoint.X = 0;
                        beginPoint.Y = 0;
                        for (int x = 0; x < test_vowelsHiList.Count; x++)
                        {
                            string tTempString = test_vowelsHiList[x].MediaName;
                            // The vowel is taken from the last character of MediaName, so a name
                            // ending in "e" gives "e". An empty MediaName would index -1 and
                            // throw, ending in the state's outer catch.
                            var tTempLetter = tTempString[tTempString.Length - 1];

                            // A wrong candidate must differ from the expected vowel and also be
                            // enabled.
                            if (tTempLetter.ToString() != test_vowelLetterList[test_numberOfVowelsPlaced]
                                && test_vowelsHiList[x].IsEnabled == true)
                            {
                                _logger.Info(string.Format("@@@@@  Dragging Incorrect letter ({0})  @@@@@", tTempLetter));

                                beginPoint = _automation.Controller.ClickOnSprite(test_vowelsHiList[x], true);
                                break;
                            }

                        }

                        if (beginPoint.X == 0 && beginPoint.Y == 0)
                        {
                            _automation.State++;
                            break;
                        }

                    }

                    break;

                case 1:


                    if (_automation.Controller.IsMouseButtonPressed(MouseButton.Left))
                    {
                        if (_automation.Controller.WalkToPoint(ref beginPoint, endPoint))
                        {

                            // Step 2 follows the drop, so the reset happens on the next call.
                            _automation.State++;
                            _automation.Controller.ReleaseMouseButton(0, true);
                            return;

                        }
                    }
                    else
                    {

                        // This match ignores IsEnabled: the first vowel whose last character
                        // equals the expected one is pressed. If none matches, nothing is pressed
                        // and the step stays at 1.
                        for (int x = 0; x < test_vowelsHiList.Count; x++)
                        {

                            string tTempString = test_vowelsHiList[x].MediaName;
                            var tTempLetter = tTempString[tTempString.Length - 1];

                            if (tTempLetter.ToString() == test_vowelLetterList[test_numberOfVowelsPlaced])
                            {
                                _logger.Info(string.Format("@@@@@  Dragging correct letter ({0})  @@@@@", tTempLetter));
                                beginPoint = _automation.Controller.ClickOnSprite(test_vowelsHiList[x], true);
                                return;

                            }

                        }

                    }

                    break;

                case 2:
                    // Clears the step and the wrong-drop count, so the next SelectVowel call
                    // starts a new round at step 0 with no wrong drops counted.
                    _automation.State = 0;
                    _incorrectCount = 0;
                    break;
            }
        }
        #endregion SELECT_SYLLABLE

    }
}
