/*
 * Runs the Word Warehouse activity under automation in GUI and GUI-free test modes by wrapping
 * each of its numbered state methods. Each wrapper first asks the automation whether to end the
 * activity, then runs the base state logic, then acts on the interaction number it was entered
 * with. At interaction 0 it reports the flow step. At later interactions it simulates input:
 * clicking a crate, typing that crate's vocabulary word letter by letter, pressing play, choosing
 * a definition and clicking the checkmark. Shared fields carry the chosen crate, the typing
 * position, timers and pass/fail flags from state to state, and the automation's State value
 * serves as a two-step typing sub-state. The final state posts one pass or fail result.
 */
using Imagine.Automation;
using Imagine.Automation.Extensions;
using Imagine.Automation.Interface;
using QuaviTix.Extensions;
using Imagine.Activities.WordWarehouse;
using Imagine.Interface.Activities;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum.Automation;
using Imagine.Interface.Framework;
using QuaviTix;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using System;
using QuaviTix.Settings;
using Imagine.Interface.Settings;
using System.ComponentModel;

namespace Imagine.Activities.Test_WordWarehouse
{
    /// <summary>
    /// Description: Word Warehouse
    /// </summary>
    /// <remarks>
    /// Special Notes:
    /// This activity supports both GUI and GUI-Free.
    /// </remarks>

    [AutomationMode(TestModes.GUIFree, true)]
    [AutomationActivityTest]
    [AutomationMode(TestModes.GUI, true)]
    public class Test_WordWarehouse : WordWarehouse.WordWarehouse
    {
        private readonly IAutomation _automation;
		private readonly ILogger _logger;
		/// <summary>
		/// Timestamp that paces the simulated input. Typing waits more than 600 ms after it, and
		/// definition clicks repeat no sooner than 1000 ms after it. It is reset whenever a key or
		/// click goes out.
		/// </summary>
		private DateTime _startTime;
        private readonly IDateTime _dateTime;
        /// <summary>
        /// Index of the next character of word to type. It advances on each typed letter and on
        /// each skipped space. It returns to 0 at UnlockTheCrate interaction 1 in GUI mode, and
        /// whenever a definition checkmark is clicked; in GUI-free mode that checkmark is the only
        /// reset.
        /// </summary>
        private int _letterIndex;
        /// <summary>
        /// Holds -1 until the first state runs; each state method then overwrites it with the
        /// interaction current on entry.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Holds 1 or 2. It selects both the crate sprite clicked in StartActivity and the
        /// vocabulary label read in UnlockTheCrate, so the two agree within a round.
        /// CorrectDefinitionSelected swaps it for the next round.
        /// </summary>
        private int _crateCount;
        /// <summary>
        /// The word being typed; it is cleared at the start of each unlock round and re-read from
        /// the chosen crate's label on every typing call.
        /// </summary>
        private String word = "";
        /// <summary>
        /// Set once the final result has been posted, so FinishActivity posts a single time and
        /// afterwards only lets the automation proceed.
        /// </summary>
        private bool posted;
        /// <summary>
        /// Running verdict that starts false. The definition states set it, and it can only become
        /// true while no failure has been recorded.
        /// </summary>
        private bool _passed;
        private Random _randomCrateCount = new Random();
        /// <summary>
        /// Set once the checkmark has been clicked for the current definition attempt, so later
        /// calls in the same interaction do not click it again.
        /// </summary>
        private bool _clickedAnswer;
        /// <summary>
        /// Set when the held definition click is released; the checkmark is clicked only after
        /// that.
        /// </summary>
        private bool _clickWordDefinitionDone;
        private readonly IAutomationDetector _automationDetector;
        /// <summary>
        /// True only for a typing call that stepped over a space. In that call no key is sent and
        /// the sub-state does not advance.
        /// </summary>
        private bool _skipSpacesCount;
        /// <summary>
        /// Keyboard button sprite for the current letter. It is looked up for every non-space
        /// letter but clicked only on touch screens or outside GUI mode.
        /// </summary>
        private IButtonSprite key;

        /// <summary>
        /// In State8, false means play has not been clicked yet. It turns true once play is
        /// clicked, so a later call moves on. It is cleared each unlock round.
        /// </summary>
        private bool _moveOnNow;

        /// <summary>
        /// The plan for the current definition attempt: true makes SelectDefinition pick the second
        /// answer button, and both definition states compare the outcome against this plan.
        /// </summary>
        private bool _selectTheWrongExplanation;
        /// <summary>
        /// Sticky failure flag that nothing here clears. Once it is set, later correct rounds
        /// cannot make _passed true again.
        /// </summary>
        private bool _failureRecorded;
        /// <summary>
        /// Gates the debug logging, the verbose automation output and the grid and mouse indicator.
        /// </summary>
        private bool printDebug;
        
        /// <summary>
        /// Registers this activity with the automation and sets the automation's State, which
        /// serves below as the typing sub-state, to 0. It then builds the expected-flow table
        /// through setFlow, which reads the automation's TestMode.
        /// </summary>
        public Test_WordWarehouse(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IAutomationDetector automationDetector)
            : base(dependencies)
        {
            _dateTime = dateTime;

            _automation = auto;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;

            _automation.SetupAutomation(this, true);
            _automation.State = 0;
            setFlow();
        }

        // State 1
        #region IntroVideo

        [State(1)]
        public void IntroVideo()
        {
            // Every state wrapper starts this way: when the automation says the activity should
            // end, LetsGo is called and neither the base logic nor any simulated input runs for
            // this call.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Captured before the base call, so the switch below acts on the interaction this
                // call was entered with, even if the base method changes StateManager.Interaction.
                _currentInteraction = StateManager.Interaction;
                // Errors thrown by the activity itself are logged apart from automation errors,
                // and the switch still runs after one.
                try
                {
                    base.IntroVideo();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        // At interaction 0 each verified state passes its state and interaction to
                        // the flow check; setFlow registered keys in the same state.interaction
                        // form.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (printDebug)
                        {
                            // Debug aids: verbose automation output plus an on-screen grid and
                            // mouse indicator.
                            _automation.Verbose = true;
                            _automation.Controller.CreateGrid(this);
                            _automation.Controller.CreateMouseIndicator(this);
                        }

                        // Random.Next excludes its upper bound, so the starting crate is 1 or 2.
                        // For example, 2 means crate 2 is clicked and test_vocabWord2 is typed in
                        // the first round.
                        _crateCount = _randomCrateCount.Next(1, 3);
                        if (printDebug)
                        {
                            _logger.Warning($"   %%%%%%%%%%%%%%%%%%%% State ({StateManager.State}.{StateManager.Interaction}) %%%%%%%%%%%%%%%%%%%%");
                            _logger.Warning($"   ----------- Starting crate count ({_crateCount}) -----------");
                        }
                        break;

                }

            }
            catch (Exception ex)
            {
                // Failures in the automation's own steps are caught here and logged with the state
                // and interaction current at that moment.
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region MoveCrates
        [State(2)]
        public void MoveCrates()
        {
            // State 2 gets no simulated input; the base method and the current state and
            // interaction are handed to EmptyAutomationState.
            _automation.EmptyAutomationState(base.MoveCrates, StateManager.State, StateManager.Interaction);
        }
        #endregion
        #region StartActivity
        [State(3)]
        public void StartActivity()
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
                    base.StartActivity();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (printDebug)
                        {
                            _logger.Warning($"   %%%%%%%%%%%%%%%%%%%% State ({StateManager.State}.{StateManager.Interaction}) %%%%%%%%%%%%%%%%%%%%");
                        }
                        break;
                    // On interactions 3 and 4, a left button still down from an earlier call is
                    // only released. Otherwise the crate matching _crateCount is clicked, so
                    // presses and releases alternate across calls.
                    case 3:
                    case 4:
                        if (_automation.Controller.IsMouseButtonPressed(Mouse.Left))
                        {
                            _automation.Controller.ReleaseMouseButton(Mouse.Left);
                        }
                        else
                        {
                            // _crateCount only ever holds 1 or 2, so any value but 1 selects crate
                            // 2.
                            if (_crateCount == 1)
                            {
                                if (printDebug)
                                {
                                    _logger.Warning($"   --------- Select crate 1 ");
                                }
                                _automation.Controller.ClickOnSprite(test_Crates1, forceAutomationGUITest: true);
                            }
                            else
                            {
                                if (printDebug)
                                {
                                    _logger.Warning($"   --------- Select crate 2 ");
                                }
                                _automation.Controller.ClickOnSprite(test_Crates2, forceAutomationGUITest: true);
                            }
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region UnlockTheCrateSetup
        [State(4)]
        public void UnlockTheCrateSetup()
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
                    base.UnlockTheCrateSetup();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }

            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region UnlockTheCrate
        [State(5)]
        public void UnlockTheCrate()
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
                    base.UnlockTheCrate();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Interaction 1 resets the typing round: sub-state 0, empty word, play not yet
                    // clicked, and a fresh 600 ms delay before the first letter.
                    case 1:
                        _automation.State = 0;
                        word = "";
                        _moveOnNow = false;
                        if (printDebug)
                        {
                            _logger.Warning($"   %%%%%%%%%%%%%%%%%%%% State ({StateManager.State}.{StateManager.Interaction}) %%%%%%%%%%%%%%%%%%%%");
                        }
                        // The index is rewound here only in GUI mode. In GUI-free mode typing
                        // relies on the rewind done when a definition's checkmark is clicked.
                        if (_automation.TestMode == TestModes.GUI)
                        {

                            _letterIndex = 0;
                        }
                        _startTime = _dateTime.Now;
                        break;
                    // Interaction 2 is polled repeatedly and handles one character over two calls:
                    // sub-state 0 sends the key, and sub-state 1 advances the index and restarts
                    // the delay.
                    case 2:
                        // Cleared on every call, so it marks only a space skipped within this
                        // call.
                        _skipSpacesCount = false;
                        // Re-read on each call from the label of the crate clicked earlier, so the
                        // typed word belongs to that crate.
                        if (_crateCount == 1)
                        {
                            word = test_vocabWord1.GetText();
                        }
                        else
                        {
                            word = test_vocabWord2.GetText();
                        }
                        if (printDebug)
                        {
                            _logger.Warning($"   INFO: %%%%%% Crate count ({_crateCount}) %%%%%%");
                            _logger.Warning($"   word 1 ({test_vocabWord1.GetText()})");
                            _logger.Warning($"   word 2 ({test_vocabWord2.GetText()})");
                        }
                        // The automation's State is the typing sub-state here; interaction 1 set
                        // it to 0.
                        switch (_automation.State)
                        {
                            case 0:
                                // Waits for more than 600 ms since the last key and stops once the
                                // index equals the word length. For example, with 'ice box',
                                // indexes 0 to 2 are typed, index 3 is a space that is skipped,
                                // indexes 4 to 6 are typed, and typing stops at 7.
                                if ((_dateTime.Now - _startTime).TotalMilliseconds > 600 && word.Length != _letterIndex)
                                {
                                    // Spaces are never typed. They advance the index without a key
                                    // and leave the sub-state at 0, so the delay has already
                                    // passed and the next letter goes out on the very next call.
                                    if (word[_letterIndex].ToString() != " ")
                                    {
                                        // On touch screens or outside GUI mode, the on-screen
                                        // keyboard is placed at X 0, Y 0 before its key is looked
                                        // up.
                                        if (IsTouchScreen || !_automationDetector.IsGUIMode)
                                        {
                                            test_keyboard.X = 0; //Left
                                            test_keyboard.Y = 0; //Bottom
                                        }
                                        if (printDebug)
                                        {
                                            _logger.Warning($"   INFO: %%%%%% word.length ({word.Length}) %%%%%% ");
                                            _logger.Warning($"   INFO: %%%%%% letter index is: ({_letterIndex}) %%%%%% ");
                                            _logger.Warning($"   INFO: %%%%%% letter is: ({word[_letterIndex].ToImagineKeyCode()}) %%%%%% ");
                                            _logger.Warning($"   INFO: %%%%%% keyboard location: ({test_keyboard.Location}), (W,H)=({test_keyboard.Width},{test_keyboard.Height}) %%%%%% ");
                                        }
                                        // The button is looked up by the character's key code;
                                        // only the on-screen keyboard branch below uses it.
                                        key = test_keyboard.GetKeyButton(word[_letterIndex].ToImagineKeyCode());
                                    }
                                    else
                                    {
                                        if (printDebug)
                                        {
                                            _logger.Warning($"   INFO: %%%%%% skip space... ({word.Length}) %%%%%% ");
                                        }
                                        _letterIndex++;
                                        _skipSpacesCount = true;
                                    }
                                    // Only a real letter sends input and moves to sub-state 1; a
                                    // skipped space leaves the sub-state at 0.
                                    if (!_skipSpacesCount)
                                    {
                                        if (printDebug)
                                        {
                                            _logger.Warning($"   INFO: %%%%%% word.length ({word.Length}) %%%%%% ");
                                        }
                                        // Touch or GUI-free input clicks the on-screen key through
                                        // ClickOnKey; this Info line is logged whether or not
                                        // printDebug is set.
                                        if (IsTouchScreen || !_automationDetector.IsGUIMode)
                                        {
                                            _logger.Info($"              @@@@@@@@@@   TouchScreen Keyboard key - ({word[_letterIndex].ToImagineKeyCode()})  @@@@@@@@");
                                            ClickOnKey(key);
                                        }
                                        else
                                        {
                                            // GUI mode on a non-touch screen sends a keystroke
                                            // instead: the key code's text is lowercased and its
                                            // first character sent, so a code whose text is 'A'
                                            // sends 'a'.
                                            var sKey = word[_letterIndex].ToImagineKeyCode().ToString();
                                            var m1 = sKey.ToLower()[0];
                                            _logger.Info($"              @@@@@@@@@@   SendKey - ({m1})  @@@@@@@@");
                                            _automation.Controller.SendKey(m1, KeyboardEvent.Changed);

                                        }

                                        // Moving to sub-state 1 makes the next call advance the
                                        // index instead of pressing the same key again.
                                        _automation.State += 1;
                                    }
                                }

                                break;
                            // Sub-state 1 finishes the character by moving to the next index and
                            // back to sub-state 0.
                            case 1:
                                _letterIndex++;
                                _automation.State = 0;
                                // _skipSpacesCount was cleared at the top of this call, so every
                                // typed letter ends with a left-button release and a restarted 600
                                // ms delay.
                                if (!_skipSpacesCount)
                                {
                                    _automation.Controller.ReleaseMouseButton(Mouse.Left);
                                    _startTime = _dateTime.Now;
                                }

                                _skipSpacesCount = false;
                                break;
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region CorrectLetterSelected
        [State(6)]
        public void CorrectLetterSelected()
        {
            _automation.EmptyAutomationState(base.CorrectLetterSelected, StateManager.State, StateManager.Interaction);
        }
        #endregion
        #region IncorrectLetterSelected
        [State(7)]
        public void IncorrectLetterSelected()
        {
            // Like state 2, this state is handed to EmptyAutomationState; setFlow expects state 7
            // only in GUI mode.
            _automation.EmptyAutomationState(base.IncorrectLetterSelected, StateManager.State, StateManager.Interaction);
        }
        #endregion
        #region Open the crate
        [State(8)]
        public void OpenTheCrate()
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
                    base.OpenTheCrate();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if(printDebug)
                        {
                            _logger.Warning($"   %%%%%%%%%%%%%%%%%%%% State ({StateManager.State}.{StateManager.Interaction}) %%%%%%%%%%%%%%%%%%%%");
                        }
                        break;
                    // Interactions 6 and 7 release a held left button, or else click play.
                    case 6:
                    case 7:
                        if (_automation.Controller.IsMouseButtonPressed(Mouse.Left))
                        {
                            _automation.Controller.ReleaseMouseButton(Mouse.Left);
                        }
                        else
                        {
                            if (printDebug)
                            {
                                _logger.Warning($"   INFO: ====== Click Play ====== State ({StateManager.State}.{StateManager.Interaction})");
                            }
                            _automation.Controller.ClickOnSprite(test_playButton, forceAutomationGUITest: true);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        } 
        #endregion

        #region  GUI State 8
        [State(9)]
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
                    base.State8();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (printDebug)
                        {
                            _logger.Warning($"   %%%%%%%%%%%%%%%%%%%% State ({StateManager.State}.{StateManager.Interaction}) %%%%%%%%%%%%%%%%%%%%");
                        }
                        break;
                    // Interaction 7 releases a held button first. In GUI mode play is clicked once
                    // and a later call moves on; GUI-free mode calls OnMoveOnButton straight away.
                    case 7:
                        if (_automation.Controller.IsMouseButtonPressed(Mouse.Left))
                        {
                            _automation.Controller.ReleaseMouseButton(Mouse.Left);
                        }
                        else
                        {
                            if (_automation.TestMode == TestModes.GUI)
                            {
                                if (_automation.Controller.IsMouseButtonPressed(Mouse.Left))
                                {
                                    _automation.Controller.ReleaseMouseButton(Mouse.Left);
                                }
                                else
                                {
                                    // _moveOnNow becomes true only after play has been clicked.
                                    // The order across calls is therefore: click play, release on
                                    // a later call, then OnMoveOnButton.
                                    if (_moveOnNow)
                                    {
                                        OnMoveOnButton();
                                    }
                                    else
                                    {
                                        if (printDebug)
                                        {
                                            _logger.Warning($"   INFO: ====== Click Play ====== State ({StateManager.State}.{StateManager.Interaction})");
                                        }
                                        _automation.Controller.ClickOnSprite(test_playButton, forceAutomationGUITest: true);
                                        _moveOnNow = true;  // ugly fix due to the play video not finishing
                                    }
                                }
                            }
                            else
                            {
                                OnMoveOnButton();
                            }
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        } 
        #endregion


        #region GUI SelectDefinition
        [State(10)]
        public void SelectDefinition()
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
                    base.SelectDefinition();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Interaction 2 starts a definition attempt: it clears both click flags and
                    // the wrong-answer plan, and starts the 1000 ms click timer.
                    case 2:
                        _startTime = _dateTime.Now;
                        _clickWordDefinitionDone = false;
                        _clickedAnswer = false;
                        _selectTheWrongExplanation = false;
                        if (printDebug)
                        {
                            _logger.Warning($"   %%%%%%%%%%%%%%%%%%%% State ({StateManager.State}.{StateManager.Interaction}) %%%%%%%%%%%%%%%%%%%%");
                        }

                        break;
                    // In GUI mode the attempt is set to pick the wrong definition, which the
                    // definition states expect to lead to IncorrectDefinitionSelected. GUI-free
                    // mode always picks the correct one.
                    case 3:
                        if (_automation.TestMode == TestModes.GUI)
                        {
                            _selectTheWrongExplanation = true;
                        }
                        break;
                    // Interaction 4 works over several calls: click an answer, release it on a
                    // later call, then click the checkmark once. Answer button 0 is the pick
                    // expected to be correct and button 1 the pick expected to be wrong.
                    case 4:
                        if (!_selectTheWrongExplanation)
                        {
                            if (!_clickWordDefinitionDone)
                            {
                                if (_automation.Controller.IsMouseButtonPressed(Mouse.Left))
                                {
                                    _automation.Controller.ReleaseMouseButton(Mouse.Left);
                                    _clickWordDefinitionDone = true;
                                }
                                else
                                {
                                    // Until a release is seen, the answer is clicked again no more
                                    // than once per 1000 ms; the release marks the definition as
                                    // chosen.
                                    if ((_dateTime.Now - _startTime).TotalMilliseconds > 1000)
                                    {
                                        if (printDebug)
                                        {
                                            _logger.Warning($"   INFO: ====== Click on the definition ====== State ({StateManager.State}.{StateManager.Interaction})");
                                        }
                                        _startTime = _dateTime.Now;
                                        _automation.Controller.ClickOnSprite(test_answerButtons[0], forceAutomationGUITest: true);
                                    }
                                }
                            }
                            else if (!_clickedAnswer)
                            {
                                if (printDebug)
                                {
                                    _logger.Warning($"   INFO: ====== Click on the checkmark ====== State ({StateManager.State}.{StateManager.Interaction})");
                                }
                                // After the checkmark, the index is rewound for the next word.
                                // _clickedAnswer stops further calls in this interaction from
                                // clicking again.
                                _automation.Controller.ClickOnSprite(test_checkmark, forceAutomationGUITest: true);
                                _clickWordDefinitionDone = false;
                                _clickedAnswer = true;
                                _letterIndex = 0;
                            }
                        }
                        else
                        {
                            // Same steps as the correct path above, but it targets answer button 1
                            // and clicks the checkmark through ClickOnKey, which first attaches
                            // one-shot press handlers.
                            if (!_clickWordDefinitionDone)
                            {
                                if (_automation.Controller.IsMouseButtonPressed(Mouse.Left))
                                {
                                    _automation.Controller.ReleaseMouseButton(Mouse.Left);
                                    _clickWordDefinitionDone = true;
                                }
                                else
                                {
                                    if ((_dateTime.Now - _startTime).TotalMilliseconds > 1000)
                                    {
                                        if (printDebug)
                                        {
                                            _logger.Warning($"   INFO: ====== Click on the wrong definition ====== State ({StateManager.State}.{StateManager.Interaction})");
                                        }
                                        _startTime = _dateTime.Now;
                                        _automation.Controller.ClickOnSprite(test_answerButtons[1], forceAutomationGUITest: true);
                                    }
                                }
                            }
                            else if (!_clickedAnswer)
                            {
                                if (printDebug)
                                {
                                    _logger.Warning($"   INFO: ====== Click on the checkmark ====== State ({StateManager.State}.{StateManager.Interaction})");
                                }
                                ClickOnKey(test_checkmark);
                                _clickWordDefinitionDone = false;
                                _clickedAnswer = true;
                                _letterIndex = 0;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        } 
        #endregion
        #region CorrectDefinitionSelected
        [State(11)]
        public void CorrectDefinitionSelected()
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
                    base.CorrectDefinitionSelected();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Swaps the crate for the next round: 1 becomes 2 and 2 becomes 1.
                        if (_crateCount == 1)
                        {
                            _crateCount = 2;
                        }
                        else
                        {
                            _crateCount = 1;
                        }
                        // Reaching this state while the wrong answer was planned is a failure;
                        // otherwise the round passes unless a failure was recorded earlier. In GUI
                        // mode, interaction 5 of IncorrectDefinitionSelected clears the plan, so a
                        // correct retry arriving here passes.
                        if (_selectTheWrongExplanation)
                        {
                            _logger.Error("FAILED - expected the explanation to be correct");
                            _passed = false;
                            _failureRecorded = true;
                        }
                        else
                        {
                            _passed = !_failureRecorded;
                        }
                        if (printDebug)
                        {
                            _logger.Warning($"   %%%%%%%%%%%%%%%%%%%% State ({StateManager.State}.{StateManager.Interaction}) %%%%%%%%%%%%%%%%%%%%");
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region IncorrectDefinitionSelected
        [State(12)]
        public void IncorrectDefinitionSelected()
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
                    base.IncorrectDefinitionSelected();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (printDebug)
                        {
                            _logger.Warning($"   %%%%%%%%%%%%%%%%%%%% State ({StateManager.State}.{StateManager.Interaction}) %%%%%%%%%%%%%%%%%%%%");
                        }
                        break;
                    // Interaction 1 checks the opposite expectation: an incorrect result counts as
                    // a pass only when the wrong definition was planned.
                    case 1:
                        if (!_selectTheWrongExplanation)
                        {
                            _logger.Error("FAILED - expected the explanation to be incorrect");
                            _passed = false;
                            _failureRecorded = true;
                        }
                        else
                        {
                            _passed = !_failureRecorded;
                        }
                        break;
                    // Interaction 5 starts a retry with the plan cleared, so interaction 6 picks
                    // answer button 0.
                    case 5:
                        _startTime = _dateTime.Now;
                        _clickWordDefinitionDone = false;
                        _clickedAnswer = false;
                        _selectTheWrongExplanation = false;
                        break;
                    // Same click, release and checkmark steps as SelectDefinition's correct path.
                    // The plan was cleared at interaction 5, so only this branch is handled.
                    case 6:
                        if (!_selectTheWrongExplanation)
                        {
                            if (!_clickWordDefinitionDone)
                            {
                                if (_automation.Controller.IsMouseButtonPressed(Mouse.Left))
                                {
                                    _automation.Controller.ReleaseMouseButton(Mouse.Left);
                                    _clickWordDefinitionDone = true;
                                }
                                else
                                {
                                    if ((_dateTime.Now - _startTime).TotalMilliseconds > 1000)
                                    {
                                        if (printDebug)
                                        {
                                            _logger.Warning($"   INFO: ====== Click on the correct explanation (after selecting incorrect) ====== State ({StateManager.State}.{StateManager.Interaction})");
                                        }
                                        _startTime = _dateTime.Now;
                                        _automation.Controller.ClickOnSprite(test_answerButtons[0], forceAutomationGUITest: true);
                                    }
                                }
                            }
                            else if (!_clickedAnswer)
                            {
                                if (printDebug)
                                {
                                    _logger.Warning($"   INFO: ====== Click on the checkmark ====== State ({StateManager.State}.{StateManager.Interaction})");
                                }
                                _automation.Controller.ClickOnSprite(test_checkmark, forceAutomationGUITest: true);
                                _clickWordDefinitionDone = false;
                                _clickedAnswer = true;
                                _letterIndex = 0;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion
        #region FinishActivity
        [State(13)]
        public void FinishActivity()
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
                    base.FinishActivity();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (printDebug)
                        {
                            _logger.Warning($"   %%%%%%%%%%%%%%%%%%%% State ({StateManager.State}.{StateManager.Interaction}) %%%%%%%%%%%%%%%%%%%%");
                        }
                        break;
                    // Only the first call of interaction 5 posts a result: the verdict goes
                    // through VerifyFlowAtEnd, and its return value is logged and posted. Each
                    // later call hands control back through AutomationLetsGo.
                    case 5:
                        if (!posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            posted = true;
                            if (printDebug)
                            {
                                _logger.Info($"<><><><><><><><><><> Final state, exiting program - State: ({StateManager.State}) Interaction: ({StateManager.Interaction})");
                            }

                            _logger.Info($" [*][*][*][*][*][*]  Final Result = ({_passed}), Dataset = ({DataSet}), Test mode: ({_automation.TestMode.ToString()}) [*][*][*][*][*][*]");

                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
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
        #endregion

        #region Custom Methods

        /// <summary>
        /// Attaches PressBegan and PressEnded handlers, then clicks the sprite. Each handler
        /// detaches itself when it fires, so each subscription runs at most once.
        /// </summary>
        private void ClickOnKey(ISprite skey)
        {
            if (printDebug)
            {
                _logger.Warning($"   INFO: ClickOnKey Method");
            }
            skey.PressBegan += key_PressBegan;
            skey.PressEnded += key_PressEnded;
            _automation.Controller.ClickOnSprite(skey, forceAutomationGUITest: true);
        }

        /// <summary>
        /// The sender is cast to ISprite, so this handler expects to be attached only to sprites,
        /// as ClickOnKey does; the local key here shadows the field of the same name.
        /// </summary>
        private void key_PressEnded(object sender, PressEventArgs e)
        {
            if (printDebug)
            {
                _logger.Warning($"   INFO: key_PressEnded Method   ");
            }
            var key = (ISprite)sender;
            key.PressEnded -= key_PressEnded;
        }

        private void key_PressBegan(object sender, PressEventArgs e)
        {
            if (printDebug)
            {
                _logger.Warning($"   INFO: key_PressBegan Method   ");
            }
            var key = (ISprite)sender;
            key.PressBegan -= key_PressBegan;
        }

        /// <summary>
        /// Builds the expected flow as state.interaction keys, all at interaction 0 and all
        /// starting at false, in the same form the state methods pass to VerifyFlow.
        /// </summary>
        private void setFlow()
        {


            _automation.Flow.Add($"{1}.{0}", false);
            _automation.Flow.Add($"{2}.{0}", false);
            _automation.Flow.Add($"{3}.{0}", false);
            _automation.Flow.Add($"{4}.{0}", false);
            _automation.Flow.Add($"{5}.{0}", false);
            _automation.Flow.Add($"{6}.{0}", false);
			_automation.Flow.Add($"{8}.{0}", false);
            _automation.Flow.Add($"{9}.{0}", false);
			_automation.Flow.Add($"{10}.{0}", false);
			_automation.Flow.Add($"{11}.{0}", false);
			_automation.Flow.Add($"{13}.{0}", false);
			
			// States 7 and 12 are expected only in GUI mode; state 12 is where a planned wrong
			// definition is checked.
			if (_automation.TestMode == TestModes.GUI)
			{
				_automation.Flow.Add($"{7}.{0}", false);
				_automation.Flow.Add($"{12}.{0}", false);
			}
		}

        #endregion
    }
}
