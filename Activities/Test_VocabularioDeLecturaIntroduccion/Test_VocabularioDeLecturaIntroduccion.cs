/*
 * Runs an automated test of a vocabulary reading activity by subclassing it and hiding each
 * numbered state handler with one that runs the base step and then acts at chosen interaction
 * numbers. Every handler first asks the automation whether to end, then calls the base step inside
 * its own try, so product exceptions are logged apart from script exceptions. At interaction 0
 * each handler checks the state against the expected flow that SetFlow builds in the constructor.
 * TypeOrPressChar sets _expectedCorrectLetter, which CorrectLetter and IncorrectLetter compare
 * against, and CloseBottle posts the final result once.
 */
using Imagine.Activities.VocabularioDeLecturaIntroduccion;
using Imagine.Automation;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum.Automation;
using Imagine.Interface.Factory;
using System.Collections.Generic;

namespace Imagine.Activities.Test_VocabularioDeLecturaIntroduccion
{
    /// <summary>
    /// The attributes mark the class as an automation test and list the modes it may run under;
    /// SetFlow and TypeOrPressChar branch on these same modes to choose the expected path and the
    /// letters typed.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.KMR, Language.ESOL, true)]
    [AutomationMode(TestModes.KML, Language.ESOL, true)]
    [AutomationMode(TestModes.MCR, false)]
    [AutomationMode(TestModes.MCT, Language.ESOL, false)]
    [AutomationMode(TestModes.MST, Language.ESOL, false)]
    public class Test_VocabularioDeLecturaIntroduccion :
        VocabularioDeLecturaIntroduccion.VocabularioDeLecturaIntroduccion
    {
        #region Variables

        /// <summary>
        /// Index into the word's text of the next character to type; OpenBottle resets it to 0, and
        /// it only advances in KMR and MST modes.
        /// </summary>
        private int _currentWordChar;
        /// <summary>
        /// Holds -1 until the first handler runs; each handler copies the interaction before
        /// calling the base step, so its switch acts on the interaction as it was on entry, even if
        /// the base step moves it on.
        /// </summary>
        private int _currentInteraction = -1;
        private readonly IAutomation _automation;
        /// <summary>
        /// One-based word counter used only in the Typing log line; it is logged and then
        /// incremented each time Typing reaches interaction 4.
        /// </summary>
        private int wordNum = 1;
        private readonly Imagine.Interface.Framework.ILogger _logger;
        /// <summary>
        /// Starts true and is cleared when a letter state disagrees with the letter that was typed;
        /// CloseBottle hands it to VerifyFlowAtEnd.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Guards the final post so that a later pass through CloseBottle interaction 107 calls
        /// AutomationLetsGo instead of posting again.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Set by TypeOrPressChar before each key: true when the word's real letter is typed (KMR,
        /// MST), false when a wrong one is.
        /// </summary>
        private bool _expectedCorrectLetter = true;
        private readonly bool _isTouchScreen;
        private Dictionary<string, object> listScriptString;

        /// <summary>
        /// Returns the flag fixed in the constructor, so TypeOrPressChar taps on-screen keys in MST
        /// and MCT modes instead of sending key presses.
        /// </summary>
        public override bool IsTouchScreen
        {
            get { return _isTouchScreen; }
        }

        #endregion

        #region Constructor

        public Test_VocabularioDeLecturaIntroduccion(ActivityDependencies dependencies,
            IAudioSyncHighlighterFactory audioSyncHighlighterFactory, IAutomation automation)
            : base(dependencies, audioSyncHighlighterFactory)
        {
            _automation = automation;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            _automation.State = Automation.GameState.SETUP_AI;
            SetFlow();
            // MST and MCT force touch input; every other mode keeps whatever the base activity
            // reports.
            if (_automation.TestMode == TestModes.MST ||
                _automation.TestMode == TestModes.MCT)
            {
                _isTouchScreen = true;
            }
            else
            {
                _isTouchScreen = base.IsTouchScreen;
            }
        }

        #endregion

        #region StateMachineStartup
        /// <summary>
        /// The number in State matches the entry SetFlow adds for this handler, so state 1 at
        /// interaction 0 is checked against "1.0".
        /// </summary>
        [State(1)]
        public new void Intro()
        {
            // When the automation asks to end, LetsGo is called and the base step is skipped
            // altogether.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = base.StateManager.Interaction;
                // A product exception is logged as a product failure, and the switch below still
                // runs.
                try
                {
                    base.Intro();
                }
                catch (System.Exception e)
                {
                    LogActivityError(e);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        // The script is used only when one exists and the HelpTest bit is clear; a
                        // TestType that combines HelpTest with other flags still takes the else
                        // branch.
                        if (_automation.Script != null &&
                             (_automation.TestType & TestTypes.HelpTest) != TestTypes.HelpTest)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL", false);
                            listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL", false);

                        }
                        break;
                }
            }
            catch (System.Exception e)
            {
                LogAutomationError(e);
            }
        }

        [State(2)]
        public new void OpenBottle()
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
                    base.OpenBottle();
                }
                catch (System.Exception e)
                {
                    LogActivityError(e);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        // Each bottle starts a new word, so typing must begin again at its first
                        // character.
                        _currentWordChar = 0;
                        break;
                    // If a click from an earlier call is still being processed it is released;
                    // otherwise the bottle sprite is clicked, so the press and its release happen
                    // on separate calls.
                    case 7:
                        if (_automation.Controller.IsProcessingClick)
                            _automation.Controller.ReleaseMouseButton(MouseButtons.Left, true);
                        else
                            _automation.Controller.ClickOnSprite(base.test_bottleRectangleSprite);
                        break;
                }
            }
            catch (System.Exception e)
            {
                LogAutomationError(e);
            }
        }

        [State(3)]
        public new void ShowWord()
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
                    base.ShowWord();
                }
                catch (System.Exception e)
                {
                    LogActivityError(e);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        break;
                    // Same press-then-release pattern as OpenBottle, applied to the word sprite.
                    case 7:
                        if (_automation.Controller.IsProcessingClick)
                            _automation.Controller.ReleaseMouseButton(MouseButtons.Left, true);
                        else
                            _automation.Controller.ClickOnSprite(base.test_wordSprite);
                        break;
                }
            }
            catch (System.Exception e)
            {
                LogAutomationError(e);
            }
        }

        [State(4)]
        public new void ShowDefinition()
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
                    base.ShowDefinition();
                }
                catch (System.Exception e)
                {
                    LogActivityError(e);
                }

                switch (_currentInteraction)
                {
                    // This state only checks the flow; nothing is clicked or typed.
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (System.Exception e)
            {
                LogAutomationError(e);
            } 
        }

        [State(5)]
        public new void ShowInSentence()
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
                    base.ShowInSentence();
                }
                catch (System.Exception e)
                {
                    LogActivityError(e);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        break;
                    // Same press-then-release pattern, applied to the sentence text.
                    case 6:
                        if (_automation.Controller.IsProcessingClick)
                            _automation.Controller.ReleaseMouseButton(MouseButtons.Left, true);
                        else
                            _automation.Controller.ClickOnSprite(base.test_sentenceText);
                        break;
                }
            }
            catch (System.Exception e)
            {
                LogAutomationError(e);
            }
        }

        [State(6)]
        public new void Typing()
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
                    base.Typing();
                }
                catch (System.Exception e)
                {
                    LogActivityError(e);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        break;
                    // Logs the word with the current counter, then types the first character of
                    // the spelling.
                    case 4:
                        _logger.Info(
                            "@@@@@@  Spelling word - (" + base.test_wordSprite.GetText() + "), WordNumber (" +
                            wordNum++ + ")  @@@@@@", false);
                        TypeOrPressChar();
                        break;
                }
            }
            catch (System.Exception e)
            {
                LogAutomationError(e);
            }
        }

        [State(7)]
        public new void UnlockTheCrate()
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
                    base.UnlockTheCrate();
                }
                catch (System.Exception e)
                {
                    LogActivityError(e);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        break;
                    // Each pass at interaction 2 types the next character of the word, or releases
                    // a pending click.
                    case 2:
                        TypeOrPressChar();
                        break;
                }
            }
            catch (System.Exception e)
            {
                LogAutomationError(e);
            }
        }

        [State(8)]
        public new void CorrectLetter()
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
                    base.CorrectLetter();
                }
                catch (System.Exception e)
                {
                    LogActivityError(e);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        // Landing here after a deliberately wrong letter marks the run failed, but
                        // the test goes on so that the flow is still checked.
                        if (!_expectedCorrectLetter)
                        {

                            _logger.Error("**AUTOMATION TEST FAILED** - In Correct Letter State when Incorrect Letter was typed.");
                            _passed = false;
                        }
                        break;
                }
            }
            catch (System.Exception e)
            {
                LogAutomationError(e);
            }
        }

        [State(9)]
        public new void IncorrectLetter()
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
                    base.IncorrectLetter();
                }
                catch (System.Exception e)
                {
                    LogActivityError(e);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        // Landing here after a correct letter marks the run failed; in the modes
                        // that type wrong letters this state is expected.
                        if (_expectedCorrectLetter)
                        {

                            _logger.Error("**AUTOMATION TEST FAILED** - In Incorrect Letter State when Correct Letter was typed.");
                            _passed = false;
                        }
                        break;
                    // Types again after a wrong letter; in modes other than KMR and MST this sends
                    // another wrong letter, because _currentWordChar is not advanced there.
                    case 6:
                        TypeOrPressChar();
                        break;
                }
            }
            catch (System.Exception e)
            {
                LogAutomationError(e);
            }
        }

        [State(10)]
        public new void CloseBottle()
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
                    base.CloseBottle();
                }
                catch (System.Exception e)
                {
                    LogActivityError(e);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        break;
                    // Same press-then-release pattern, applied to the check mark button.
                    case 3:
                        if (_automation.Controller.IsProcessingClick)
                            _automation.Controller.ReleaseMouseButton(MouseButtons.Left, true);
                        else
                            _automation.Controller.ClickOnSprite(base.test_checkMarkButtonGraphic);
                        break;
                    // On the first pass the flow verdict is merged into _passed and posted; any
                    // later pass only tells the automation to continue.
                    case 107:
                        if (!_posted)
                        {
                            // VerifyFlowAtEnd receives the running verdict, and its return value
                            // replaces it.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode +
                                " Dataset: " + DataSet, false);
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
                LogAutomationError(e);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the expected sequence of "state.0" entries. States 1 to 7 and 10 are always
        /// present; 8 is added only for KMR and MST, and 9 only for KML, MCR and MCT. For example,
        /// MCT expects 1.0 through 7.0, then 9.0, then 10.0. This matches TypeOrPressChar, which
        /// types correct letters only in KMR and MST.
        /// </summary>
        private void SetFlow()
        {
            _automation.Flow.Add(1 + ".0");   // State 1 Interaction 0
            _automation.Flow.Add(2 + ".0");   // State 2 Interaction 0
            _automation.Flow.Add(3 + ".0");   // State 3 Interaction 0
            _automation.Flow.Add(4 + ".0");   // State 4 Interaction 0
            _automation.Flow.Add(5 + ".0");   // State 5 Interaction 0
            _automation.Flow.Add(6 + ".0");   // State 6 Interaction 0

            _automation.Flow.Add(7 + ".0");   // State 7 Interaction 0

            if (_automation.TestMode == TestModes.KMR ||
                _automation.TestMode == TestModes.MST)
            {
                _automation.Flow.Add(8 + ".0");   // State 8 Interaction 0
            }
            if (_automation.TestMode == TestModes.KML ||
                _automation.TestMode == TestModes.MCR ||
                _automation.TestMode == TestModes.MCT)
            {
                _automation.Flow.Add(9 + ".0");   // State 9 Interaction 0
            }
            _automation.Flow.Add(10 + ".0");   // State 10 Interaction 0
        }

        /// <summary>
        /// Types one character of the current word into the activity, choosing either the real
        /// letter or a deliberately wrong one according to the test mode.
        /// </summary>
        private void TypeOrPressChar()
        {
            char c = 'x';
            // A pending click is released first, and nothing is typed on that call.
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton(MouseButtons.Left, true);
                return;
            }
            // A single space is skipped. An index past the end of the text throws, and the calling
            // handler logs that as a script error.
            if (test_wordSprite.GetText()[_currentWordChar] == ' ')
            {
                _currentWordChar++;
            }
            // Correct-letter modes take the word's character and advance the index. Accented
            // vowels are reduced to the plain key, so 'á' becomes 'a' and 'ü' becomes 'u'. Other
            // characters, such as 'ñ', pass through unchanged.
            if (_automation.TestMode == TestModes.KMR ||
                _automation.TestMode == TestModes.MST)
            {
                _expectedCorrectLetter = true;
                c = test_wordSprite.GetText()[_currentWordChar++];
                if (c == 'ó')
                {
                    c = 'o';
                }
                if (c == 'á')
                {
                    c = 'a';
                }
                if (c == 'é')
                {
                    c = 'e';
                }
                if (c == 'í')
                {
                    c = 'i';
                }
                if (c == 'ú' || c == 'ü')
                {
                    c = 'u';
                }
                
            }
            else
            {
                // Wrong-letter modes type 'x', unless the letter expected at
                // test_currentLetterIndex is itself 'x', in which case they type 'z', so the key
                // is always wrong.
                _expectedCorrectLetter = false;
                c = 'x';
                if (test_wordSprite.GetText()[test_currentLetterIndex] == c)
                {
                    c = 'z';
                }
            }
            // The decimal cast logs the character's numeric code next to the glyph, which helps
            // spot accented or unusual characters.
            _logger.Info("             @@@@@@@@@@   IsTouchScreen = (" + IsTouchScreen + "), character is (" + c +
                "," + (decimal)c + ")   @@@@@@@@@", false);
            // Touch modes tap the matching key sprite on the on-screen keyboard; other modes send
            // a press and release of the key.
            if (IsTouchScreen)
            {
                _automation.Controller.ClickOnSprite(test_keyboardSprite.GetKeyButton(c.ToImagineKeyCode()));
            }
            else
            {
                _automation.Controller.SendKey(c, KeyboardEvent.PressAndRelease);
            }
        }

        /// <summary>
        /// Used for exceptions thrown by the base activity step. It logs the state and interaction,
        /// marks the automation failed and asks it to end the test.
        /// </summary>
        private void LogActivityError(System.Exception e)
        {
            _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction +
                " due to Product exception : " + e.Message);
            _logger.Error(e.StackTrace);
            _automation.Passed = false;
            _automation.EndTest = true;
        }

        /// <summary>
        /// Used for exceptions thrown by the test's own code. It logs the automation state as well,
        /// and marks the run failed and ended just as LogActivityError does.
        /// </summary>
        private void LogAutomationError(System.Exception e)
        {
            _logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction +
                            " Automation State " + _automation.State + " : " + e.Message);
            _logger.Error(e.StackTrace);
            _automation.Passed = false;
            _automation.EndTest = true;
        }
        #endregion
    }
}
