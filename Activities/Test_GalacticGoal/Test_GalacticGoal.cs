/*
 * Drives the Galactic Goal activity through scripted test runs by subclassing the activity. Every
 * state method first lets the base state run, then acts on the interaction number it captured on
 * entry. Interactions that need input call ProcessPage, which is one step machine keyed on the
 * integer _automation.State. That machine sends keys or sprite clicks, waits on elapsed time
 * between actions, and moves through the tutorial, word choice, spelling, service and game paths.
 * It ends by checking the recorded flow and posting the pass/fail result. The constructor
 * registers the state/interaction pairs the run is expected to reach, and that list depends on
 * test mode, first-time play and touch input.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

using Imagine.Activities.GalacticGoal;

using Imagine.Automation;
using Imagine.Automation.Extensions;
using Imagine.Automation.Interface;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Enum.Automation;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.Factory;
using Imagine.Interface.Primitives;

namespace Imagine.Activities.Test_GalacticGoal
{
    /// <summary>
    /// The mode attributes enable this test for unscripted service and play automation, and disable
    /// it for menu automation and Windows touch.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.UnscriptedServiceTest, true)]
    [AutomationMode(TestModes.PlayAutomation, true)]
    [AutomationMode(TestModes.MenuAutomation, false)]
    [AutomationMode(TestModes.WindowsMFTouch, false)]
    public class Test_GalacticGoal : GalacticGoal.GalacticGoal
    {
        #region Private Members

        /// <summary>
        /// Shared automation driver: it holds the step counter (State), the expected flow list, the
        /// input controller and the result reporting.
        /// </summary>
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Start time for the elapsed-time waits in ProcessPage; each wait compares against it, and
        /// it is reset after each input so the next wait counts from that action.
        /// </summary>
        private DateTime _started = DateTime.Now;
        /// <summary>
        /// Copied from StateManager.Interaction before the base state runs, so each switch acts on
        /// the interaction that was current on entry.
        /// </summary>
        private int _currentInteraction = -1;
        private readonly IDateTime _dateTime;
        private readonly IAutomationDetector _automationDetector;
        /// <summary>
        /// Overall result; it starts true and is handed to VerifyFlowAtEnd, whose return value is
        /// then posted at the final step.
        /// </summary>
        private bool _passed = true;

        /// <summary>
        /// Filled at step 10 from CorrectWord and read letter by letter during spelling (steps 14
        /// and 15).
        /// </summary>
        private string _correctWord;
        /// <summary>
        /// Index of the next letter to enter; reset to 0 at step 10 and incremented once per key or
        /// click.
        /// </summary>
        private int _letterIndex;
        /// <summary>
        /// Last goal clicked in touch defence, so the same goal is not clicked again on consecutive
        /// passes.
        /// </summary>
        private IGraphic _previousClick;
        /// <summary>
        /// Service path target as a goal index for desktop movement; _targetWord is the matching
        /// sprite target for touch.
        /// </summary>
        private int _targetPosistion;
        private IGraphic _targetWord;
        /// <summary>
        /// When false, every letter entered is the word's first letter, so spelling fails on
        /// purpose for words longer than one letter; the constructor clears it outside play and
        /// Windows touch modes.
        /// </summary>
        private bool _spellCorrect = true;

        /// <summary>
        /// Fixed in the constructor and returned by the IsTouchScreen override, so every
        /// touch/desktop branch in this class follows the test mode, not only the device.
        /// </summary>
        private readonly bool _isTouchScreen;
        /// <summary>
        /// Three slots indexed by the value SetPosistion returns; they are filled at step 10 and
        /// scanned in index order to find the player's slot.
        /// </summary>
        private readonly List<IGraphic> _gamePosistions = new List<IGraphic> { { null }, { null }, { null } };
        private int _correctPosistion;
        /// <summary>
        /// Starting values only; step 10 overwrites both distractor positions before they are read.
        /// </summary>
        private int _distractor1Posistion = 1;
        private int _distractor2Posistion = 2;
        /// <summary>
        /// Player's slot index as counted in step 10; movement steps then adjust it by one per
        /// arrow key, without reading the sprite position again.
        /// </summary>
        private int _playerPosistion;

        /// <summary>
        /// Pass-through to the automation's EndTest flag.
        /// </summary>
        private bool _letsGo
        {
            set { _automation.EndTest = value; }
            get { return _automation.EndTest; }
        }

        /// <summary>
        /// Overrides the base value with the one fixed in the constructor.
        /// </summary>
        public override bool IsTouchScreen
        {
            get { return _isTouchScreen; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Sets up automation, decides touch or desktop mode, and registers the expected flow
        /// before the activity starts.
        /// </summary>
        public Test_GalacticGoal(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IProgressDotsFactory progressDotsFactory, IAutomationDetector automationDetector) : base(dependencies, progressDotsFactory)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true); //The automation will end the activity.
            _automation.State = 0;

            // Menu automation and Windows touch always take the touch path; other modes keep the
            // base activity's touch setting.
            if (_automation.TestMode == TestModes.MenuAutomation || _automation.TestMode == TestModes.WindowsMFTouch)
            {
                _isTouchScreen = true;
            }
            else
            {
                _isTouchScreen = base.IsTouchScreen;
            }
            _dateTime = dateTime;
            _automationDetector = automationDetector;

            // Each entry is a "state.interaction" key with a flag; every pair registered here is
            // expected to be seen by VerifyFlow during the run.
            _automation.Flow.Add(string.Format("{0}.0", INTRODUCTION_STATE), false);
            _automation.Flow.Add(string.Format("{0}.0", SENTENCE_STATE), false);

            _automation.Flow.Add(string.Format("{0}.0", SPELLING_STATE), false);
            _automation.Flow.Add(string.Format("{0}.0", CHECK_SPELLING_STATE), false);
            _automation.Flow.Add(string.Format("{0}.0", GAME_STATE), false);
            _automation.Flow.Add(string.Format("{0}.0", FINALE_STATE), false);
            // The only entry registered with the flag set to true.
            _automation.Flow.Add(string.Format("{0}.0", GAME_SCORED_GOAL_STATE), true);

            // Modes other than play automation and Windows touch take the wrong-answer path: two
            // distractor hits, a forced correct word and a failed spelling, so those states are
            // expected instead of the correct-answer ones.
            if (_automation.TestMode != TestModes.PlayAutomation && _automation.TestMode != TestModes.WindowsMFTouch)
            {
                _automation.Flow.Add(string.Format("{0}.0", INCORRECT_WORD_STATE), false);
                _automation.Flow.Add(string.Format("{0}.{1}", INCORRECT_WORD_STATE, 10), false);
                _automation.Flow.Add(string.Format("{0}.0", FORCE_CORRECT_WORD_STATE), false);
                _automation.Flow.Add(string.Format("{0}.0", INCORRECT_SPELLING_STATE), false);
                _automation.Flow.Add(string.Format("{0}.0", SECOND_INCORRECT_WORD_STATE), false);
                _automation.Flow.Add(string.Format("{0}.{1}", SECOND_INCORRECT_WORD_STATE, 5), false);
                _spellCorrect = false;
            }
            else
            {
                // Play automation and Windows touch answer correctly, so the add-time,
                // correct-word and correct-spelling states are expected.
                _automation.Flow.Add(string.Format("{0}.0", ADD_TIME_STATE), false);
                _automation.Flow.Add(string.Format("{0}.0", CORRECT_WORD_STATE), false);
                _automation.Flow.Add(string.Format("{0}.0", CORRECT_SPELLING_STATE), false);
            }

            // IsTouchScreen reads _isTouchScreen, which is assigned above, so these tutorial
            // checks must stay after that assignment.
            if (IsFirstTimeEver && !IsTouchScreen)
            {
                _automation.Flow.Add(string.Format("{0}.0", TUTORIAL_DESKTOP_STATE), false);
                _automation.Flow.Add(string.Format("{0}.{1}", TUTORIAL_DESKTOP_STATE, 5), false);
                _automation.Flow.Add(string.Format("{0}.{1}", TUTORIAL_DESKTOP_STATE, 8), false);
                _automation.Flow.Add(string.Format("{0}.{1}", TUTORIAL_DESKTOP_STATE, 11), false);
            }
            // First-time touch runs expect the tablet tutorial and its interactions 4 and 7, which
            // call ProcessPage.
            if (IsFirstTimeEver && IsTouchScreen)
            {
                _automation.Flow.Add(string.Format("{0}.0", TUTORIAL_TABLET_STATE), false);
                _automation.Flow.Add(string.Format("{0}.{1}", TUTORIAL_TABLET_STATE, 4), false);
                _automation.Flow.Add(string.Format("{0}.{1}", TUTORIAL_TABLET_STATE, 7), false);
            }

            // Interactions that call ProcessPage are registered for every mode.
            _automation.Flow.Add(string.Format("{0}.{1}", SENTENCE_STATE, 6), false);
            _automation.Flow.Add(string.Format("{0}.{1}", SPELLING_STATE, 5), false);
            _automation.Flow.Add(string.Format("{0}.{1}", CHECK_SPELLING_STATE, 4), false);
            _automation.Flow.Add(string.Format("{0}.{1}", GAME_STATE, 7), false);
            _automation.Flow.Add(string.Format("{0}.{1}", FINALE_STATE, 7), false);

            _logger.Info(string.Format("TestMode: {0}", _automation.TestMode), false);
        }
        #endregion Constructor

        #region Activity States

        /// <summary>
        ///     State 1 - Introduction State
        /// </summary>
        [State(1)]
        public void Introduction_State()
        {
            // Checked before any work, so an ended run stops at once and the base state is not
            // driven further.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                // The base state runs in its own try so that an activity fault is logged as an
                // activity error and the automation step below still runs.
                try { base.Introduction_State(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Interaction 0 registers the flow and, only outside GUI mode with DataSet
                        // 1, initializes the named sound effects, music and graphics through the
                        // base activity.
                        if (!_automationDetector.IsGUIMode && DataSet == 1)
                        {
                            InitializeAudio("crowdSigh", AudioType.SoundEffect);
                            InitializeAudio("GG_17_mel", AudioType.Music);
                            InitializeGraphic("youTie");
                            InitializeGraphic("youLose");
                            InitializeAudio("GG_11_mel", AudioType.Music);
                            InitializeGraphic("youWin");
                            InitializeAudio("GG_10_mel", AudioType.Music);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Faults from the automation code itself are logged separately from activity
                // faults.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        ///     State 2 - Sentence State
        /// </summary>
        [State(2)]
        public void Sentence_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.Sentence_State(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Sentence interaction 6 is where the step machine starts: step 0 there
                    // chooses the tutorial, first-word or game path.
                    case 6:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        ///     State 3 - AddTime State
        /// </summary>
        [State(3)]
        public void AddTime_State()
        {
            // States with no automation step are handed whole to EmptyAutomationState with the
            // base method and the current state/interaction.
            _automation.EmptyAutomationState(base.AddTime_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        ///     State 4 - Correct Word State
        /// </summary>
        [State(4)]
        public void CorrectWord_State()
        {
            _automation.EmptyAutomationState(base.CorrectWord_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        ///     State 5 - IncorrectWord State
        /// </summary>
        [State(5)]
        public void IncorrectWord_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.IncorrectWord_State();  }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Interaction 10 of the incorrect-word state lets step 22 aim the service path
                    // at the second distractor.
                    case 10:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        ///     State 6 - ForceCorrect State
        /// </summary>
        [State(6)]
        public void ForceCorrect_State()
        {
            _automation.EmptyAutomationState(base.ForceCorrect_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        ///     State 7 - Spelling State
        /// </summary>
        [State(7)]
        public void Spelling_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.Spelling_State(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Spelling interaction 5 carries steps 13 to 15 and the return into step 22.
                    case 5:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        ///     State 8 - CheckSpelling State
        /// </summary>
        [State(8)]
        public void CheckSpelling_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.CheckSpelling_State(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Check-spelling interaction 4 lets step 22 send the run back to letter entry
                    // at step 14.
                    case 4:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        ///     State 9 - Game State
        /// </summary>
        [State(9)]
        public void Game_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.Game_State(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Interactions 4 to 6 move the machine to free game play at step 50 and unwire
                    // the timeout event; this is skipped while the step is -1, so a pending click
                    // return is not overwritten.
                    case 4:
                    case 5:
                    case 6:
                        if (_automation.State != -1)
                        {
                            _automation.State = 50;
                            _automation.UnwireTimeOutEvent(this);
                        }
                        break;
                    // Interaction 7 runs the game loop (steps 50 to 52) and the return checks.
                    case 7:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        ///     State 10 - Finale State
        /// </summary>
        [State(10)]
        public void Finale_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.Finale_State(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Interaction 6 starts the end sequence at step 100; interaction 7 then runs
                    // steps 100 to 103 through ProcessPage.
                    case 6:
                        _automation.State = 100;
                        break;
                    case 7:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        ///     State 11 - Correct Spelling State
        /// </summary>
        [State(11)]
        public void CorrectSpelling_State()
        {
            _automation.EmptyAutomationState(base.CorrectSpelling_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        ///     State 12 - IncorrectSpelling State
        /// </summary>
        [State(12)]
        public void IncorrectSpelling_State()
        {
            _automation.EmptyAutomationState(base.IncorrectSpelling_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        ///     State 13 - TutorialDesktop State
        /// </summary>
        [State(13)]
        public void TutorialDesktop_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.TutorialDesktop_State(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 5:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                    case 7:
                        // Interaction 7 of the desktop tutorial unlocks the down-arrow step (3).
                        _automation.State = 3;
                        break;
                    case 8:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                    case 10:
                        // Interaction 10 unlocks the throw step (5).
                        _automation.State = 5;
                        break;
                    case 11:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                    // Interactions 6 and 9 need no action.
                    case 9:
                    case 6:
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        ///     State 14 - SecondIncorrectWord State
        /// </summary>
        [State(14)]
        public void SecondIncorrectWord_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.SecondIncorrectWord_State(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Interaction 5 of the second incorrect word is where step 22 moves the
                    // service path on to step 23 and the correct goal.
                    case 5:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        ///     State 15 - TutorialTablet State
        /// </summary>
        [State(15)]
        public void TutorialTablet_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.TutorialTablet_State(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Tablet tutorial interactions 4 and 7 drive the throw-and-defend steps 30 to
                    // 33.
                    case 4:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                    case 7:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        ///     State 16 - GameScoredGoal State
        /// </summary>
        [State(16)]
        public void GameScoredGoal_State()
        {
            _automation.EmptyAutomationState(base.GameScoredGoal_State, StateManager.State, StateManager.Interaction);
        }

        #endregion Activity States

        #region Activity Process

        /// <summary>
        /// Advances the step machine by at most one step per call, sending input through the
        /// controller. Waits are done by returning early until enough time has passed since
        /// _started, so the same step runs again on the next call. Touch steps set State to -1
        /// after a click so that the following call goes through the -1 case. The state and
        /// interaction passed in are registered with VerifyFlow and gate steps that must wait for a
        /// given activity state.
        /// </summary>
        private void ProcessPage(int state, int interaction)
        {
            _automation.VerifyFlow(state, interaction);

            // Step numbers group by path: 0 to 6 tutorial, 9 to 16 correct word and spelling, 20
            // to 23 service (wrong-answer) path, 30 to 33 tablet tutorial, 50 to 52 game play, 100
            // to 103 finish.
            switch (_automation.State)
            {
                // Reached after touch clicks: it releases mouse button 0, calls PreviousState on
                // the automation and then advances the step counter by one.
                case -1:
                    _automation.Controller.ReleaseMouseButton(0, false);
                    _automation.PreviousState();
                    _automation.State++;
                    break;
                // After at least 1000 ms, touch runs jump to 10 and runs past their first time
                // jump to 9; only a first-time desktop run stays on 1 for the tutorial keys.
                case 0:  // check for service and sentence_state
                    var t = _dateTime.Now - _started;  // wait a sec before moving up or down
                    if (t.TotalMilliseconds < 1000) return;
                    _automation.State++;
                    _started = _dateTime.Now;
                    if (IsTouchScreen) { _automation.State = 10; break; } // Skip DesktopTutorial
                    if (!IsFirstTimeEver) { _automation.State = 9; break; } // Skip DesktopTutorial
                    break;
                // Step 2 has no case, so the run idles there until desktop tutorial interaction 7
                // sets step 3; step 4 likewise waits for interaction 10 to set 5.
                case 1:
                    _logger.Info("Desktop Tutorial: UP");
                    _automation.Controller.SendKey(KeyCode.UpArrow, KeyboardEvent.Changed);
                    _automation.State++;
                    break;
                case 3:
                    _logger.Info("Desktop Tutorial: DOWN");
                    _automation.Controller.SendKey(KeyCode.DownArrow, KeyboardEvent.Changed);
                    _automation.State++;
                    break;
                case 5:
                    _logger.Info("Desktop Tutorial: THROW");
                    _automation.Controller.SendKey(KeyCode.Space, KeyboardEvent.Changed);
                    _automation.State++;
                    break;
                // After the throw, the step waits until the sentence state calls back and then
                // goes to goal detection at 10.
                case 6:
                    if (state != SENTENCE_STATE) return;
                    _automation.State = 10;
                    break;
                case 9:   // Play Game
                    // Returns only when the state is not the sentence state and the interaction is
                    // also not 6; otherwise it sends one up arrow and starts the 1000 ms wait for
                    // step 10.
                    if (state != SENTENCE_STATE && interaction != 6) return;
                    _automation.Controller.SendKey(KeyCode.UpArrow, KeyboardEvent.Changed);  // moves player between top two goals
                    _started = _dateTime.Now;
                    _automation.State++;
                    break;
                case 10:
                    // Waits for the player to settle before reading goal and player positions.
                    t = _dateTime.Now - _started;  // wait a sec before moving up or down
                    if (t.TotalMilliseconds < 1000) return;

                    // Find posistions.
                    _correctPosistion = SetPosistion(CorrectGoal);
                    // Each goal is mapped to slot 0, 1 or 2 from its Y position. The correct goal
                    // is written last, so it keeps the slot if two goals map to the same index.
                    _distractor1Posistion = SetPosistion(Distractor1Goal);
                    _distractor2Posistion = SetPosistion(Distractor2Goal);
                    _gamePosistions[_distractor1Posistion] = Distractor1Goal;
                    _gamePosistions[_distractor2Posistion] = Distractor2Goal;
                    _gamePosistions[_correctPosistion] = CorrectGoal;
                    _correctWord = CorrectWord;
                    // Letter entry and player tracking restart for the new word.
                    _letterIndex = 0;
                    _playerPosistion = 0;
                    // The player's slot is the first goal whose Y plus 40 is within 1 of the
                    // player's Y; if none match, the count ends at 3, which steps 12 and 20 treat
                    // as out of range.
                    foreach (var gameGoal in _gamePosistions)
                    {
                        // Example: a goal at Y 278 matches a player at Y 318, since 278 + 40 - 318
                        // = 0.
                        if (Math.Abs(gameGoal.Location.Y + 40 - GamePlayer.Location.Y) < 1) break;
                        _playerPosistion++;
                    }
                    // Logs the detected slots and locations of all three goals and of the player.
                    _logger.Info(string.Format("Goals Identified: Correct ({0}-{3})  Distractor1 ({1}-{4}) Distractor2({2}-{5})", _correctPosistion, _distractor1Posistion, _distractor2Posistion, CorrectGoal.Location, Distractor1Goal.Location, Distractor2Goal.Location), false);
                    _logger.Info(string.Format("Player identifed at posistion {0} {1}", _playerPosistion, GamePlayer.Location), false);
                    _automation.State++;
                    _started = _dateTime.Now;
                    break;

                case 11:
                    // Waits 5000 ms after detection before acting.
                    var s = _dateTime.Now - _started;  // wait before hitting a goal
                    if (s.TotalMilliseconds < 5000) return;
                    // Service and menu modes take the wrong-answer path at 20; other modes aim
                    // straight for the correct goal at 12.
                    if (_automation.TestMode == TestModes.UnscriptedServiceTest || _automation.TestMode == TestModes.MenuAutomation)
                    {
                        _automation.State = 20;
                        break;
                    }
                    _automation.State++;
                    break;

                case 12: // Check for correct posistion here. And Letter Touch Screen.
                    var u = _dateTime.Now - _started;  // wait before hitting a goal
                    // Waits 500 ms between arrow keys or before the throw.
                    if (u.TotalMilliseconds < 500) return;

                    
                    if (!IsTouchScreen)
                    {
                        // An unmatched player position (3) sends an up arrow and sets step 10 so
                        // the slots are detected again.
                        if (_playerPosistion > 2)
                        {
                            _automation.Controller.SendKey(KeyCode.UpArrow, KeyboardEvent.Changed);
                            _automation.State = 10;
                        }
                        // No key is sent until the player sprite lines up with one of the three
                        // word goals.
                        if (!IsMoveDone()) return;
                        // A higher slot index moves down: each down arrow adds one to the tracked
                        // slot and each up arrow subtracts one. When the slot equals the correct
                        // one, the ball is thrown and the step goes to 13.
                        if (_playerPosistion < _correctPosistion)
                        {
                            _playerPosistion++;
                            _logger.Info(string.Format("Moving Down {0}", GamePlayer.Location), false);
                            _automation.Controller.SendKey(KeyCode.DownArrow, KeyboardEvent.Changed);
                            _started = _dateTime.Now;
                        }
                        else if (_playerPosistion > _correctPosistion)
                        {
                            _playerPosistion--;
                            _logger.Info(string.Format("Moving Up {0}", GamePlayer.Location), false);
                            _automation.Controller.SendKey(KeyCode.UpArrow, KeyboardEvent.Changed);
                            _started = _dateTime.Now;
                        }
                        else
                        {
                            _logger.Info(string.Format("Throw Ball {0}", GamePlayer.Location), false);
                            _automation.Controller.SendKey(KeyCode.Space, KeyboardEvent.Changed);
                            _automation.State++;
                            _started = _dateTime.Now;
                        }
                    }
                    else
                    {
                        // Touch selects the correct goal with a single sprite click; the -1 case
                        // then handles the return.
                        _logger.Info(string.Format("Clicking on {0}", CorrectGoal.MediaName), false);
                        _automation.Controller.ClickOnSprite(CorrectGoal);
                        _automation.State = -1;
                    }
                    break;

                case 13:
                    // Waits for the spelling state before starting letter entry.
                    if (state != SPELLING_STATE) break;
                    _started = _dateTime.Now;
                    _automation.State++;
                    break;
                case 14:
                    // Letters are entered at least 250 ms apart.
                    var d = _dateTime.Now - _started;  // wait before next key
                    if (d.TotalMilliseconds < 250) return;

                    if (!IsTouchScreen)
                    {
                        // Desktop types one letter per pass; once every index is used, the step
                        // goes to 15. Example: "cat" gives c, a, t when _spellCorrect is true, or
                        // c, c, c when it is false.
                        if (_letterIndex < _correctWord.Length)
                        {
                            if (_spellCorrect)
                            {
                                _logger.Info(string.Format("Press Letter: '{0}' {1} {2}", _correctWord, _letterIndex, _correctWord[_letterIndex]), false);
                                _automation.Controller.SendKey(_correctWord[_letterIndex], KeyboardEvent.Changed);
                            }
                            else
                            {
                                _logger.Info(string.Format("Press Letter: '{0}' {1} {2}", _correctWord, _letterIndex, _correctWord[0]), false);
                                _automation.Controller.SendKey(_correctWord[0], KeyboardEvent.Changed);
                            }
                            _started = _dateTime.Now;
                            _letterIndex++;
                        }
                        else
                            _automation.State++;
                    }
                    else
                    {
                        // Touch clicks the on-screen key for each letter, converted with
                        // ToImagineKeyCode, and sets -1 after every click so the popup check runs
                        // between letters.
                        if (_letterIndex < _correctWord.Length)
                        {
                            if (_spellCorrect)
                            {
                                _logger.Info(string.Format("Press Letter: {0} {1} {2}", _correctWord, _letterIndex, _correctWord[_letterIndex]), false);
                                _automation.Controller.ClickOnSprite(Keyboard.GetKeyButton(_correctWord[_letterIndex].ToImagineKeyCode()));
                            }
                            else
                            {
                                // In the wrong-spelling branch the key clicked is always the first
                                // letter's.
                                _logger.Info(string.Format("Press Letter: {0} {1} {2}", _correctWord, _letterIndex, _correctWord[_correctWord.Length - _letterIndex -1]), false);
                                _automation.Controller.ClickOnSprite(Keyboard.GetKeyButton(_correctWord[0].ToImagineKeyCode()));
                            }
                            _started = _dateTime.Now;
                            _letterIndex++;
                            _automation.State = -1; // Force Return and Check for popup.
                        }
                        else
                            _automation.State++;
                    }
                    break;
                case 15:
                    // Desktop has typed the whole word by now. Touch goes back to 14 while letters
                    // remain, so the word is entered one click per pass.
                    if (!IsTouchScreen) _automation.State++; //Desktop done with spelling, go to check spelling state.
                    else
                    {
                        if (_letterIndex < _correctWord.Length)
                            _automation.State = 14; // Go back to letter selection phase.
                        else
                            _automation.State++; //otherwise go to the check spelling state.
                    }
                    break;
                case 16:
                    // The next step depends on the state calling in: sentence goes back to
                    // detection (10), game starts play (50), tablet tutorial starts throwing (30);
                    // any other state leaves the step unchanged.
                    if (state == SENTENCE_STATE) 
                        _automation.State = 10;
                    else if (state == GAME_STATE)
                        _automation.State = 50;
                    else if (state == TUTORIAL_TABLET_STATE)
                        _automation.State = 30;
                    break;
                    #region Service Path
                case 20:
                    // Same out-of-range check as step 12: an up arrow, then detection again at
                    // step 10.
                    if (!IsTouchScreen && _playerPosistion > 2)
                    {  // Check return state
                        _automation.Controller.SendKey(KeyCode.UpArrow, KeyboardEvent.Changed);
                        _automation.State = 10;
                        break;
                    }
                    // The service path first aims at the first distractor to produce an
                    // incorrect-word result.
                    if (!IsTouchScreen)
                        _targetPosistion = _distractor1Posistion;
                    else
                        _targetWord = Distractor1Goal;
                    _automation.State++;
                    break;
                case 21:
                    var e = _dateTime.Now - _started;  // wait before next key
                    if (e.TotalMilliseconds < 1000) return;
                    // If the run is already in the spelling state, this step moves straight to 22
                    // without another throw.
                    if (state == SPELLING_STATE)  // Returned from Spelling state.
                    {
                        _automation.State++;
                        break; // Start check again.
                    }
                    if (!IsTouchScreen)
                    {  // Desktop Code
                        // Same movement rule as step 12, but aiming at _targetPosistion; the throw
                        // moves the step to 22.
                        if (!IsMoveDone()) return;
                        if (_playerPosistion < _targetPosistion)
                        {
                            _playerPosistion++;
                            _logger.Info(string.Format("Moving Down {0}", GamePlayer.Location), false);
                            _automation.Controller.SendKey(KeyCode.DownArrow, KeyboardEvent.Changed);
                            _started = _dateTime.Now;
                        }
                        else if (_playerPosistion > _targetPosistion)
                        {
                            _playerPosistion--;
                            _logger.Info(string.Format("Moving Up {0}", GamePlayer.Location), false);
                            _automation.Controller.SendKey(KeyCode.UpArrow, KeyboardEvent.Changed);
                            _started = _dateTime.Now;
                        }
                        else
                        {
                            _logger.Info(string.Format("Throw Ball {0}", GamePlayer.Location), false);
                            _automation.Controller.SendKey(KeyCode.Space, KeyboardEvent.Changed);
                            _automation.State++;
                            _started = _dateTime.Now;
                        }
                    }
                    else
                    {
                        // Touch clicks the current target sprite and returns through -1.
                        _logger.Info(string.Format("Clicking on {0}", _targetWord), false);
                        _automation.Controller.ClickOnSprite(_targetWord);
                        _automation.State = -1; // hack to go to UpdateForState
                    }
                    break;
                case 22:
                    // Step 22 dispatches on the state reached after a throw: spelling or check
                    // spelling goes back to letter entry at 14.
                    var f = _dateTime.Now - _started;  // wait before next key
                    if (f.TotalMilliseconds < 500) return;
                    if (state == CHECK_SPELLING_STATE || state == SPELLING_STATE)
                    {   // Returned from CheckSpelling state & Spelling state
                        _automation.State = 14;
                        break; // Go to Letter state
                    }
                    // After the second wrong word, step 23 aims at the correct goal.
                    if (state == SECOND_INCORRECT_WORD_STATE)
                    {
                        _started = _dateTime.Now;
                        _automation.State++;
                        break;
                    }
                    // After the first wrong word, the target becomes the second distractor and the
                    // step drops back to 21 for another throw.
                    if (state != INCORRECT_WORD_STATE) return; // Don't proceed until back in incorrect word.
                    if (!IsTouchScreen)
                        _targetPosistion = _distractor2Posistion;
                    else
                        _targetWord = Distractor2Goal;
                    _automation.State--; // go back to state 21
                    break;
                case 23:
                    // After 500 ms, the correct goal becomes the target, the timer resets, and
                    // step 21 moves and throws again.
                    var g = _dateTime.Now - _started;  // wait before next key
                    if (g.TotalMilliseconds < 500) return;
                    if (!IsTouchScreen)
                        _targetPosistion = _correctPosistion;
                    else
                        _targetWord = CorrectGoal;
                    _started = _dateTime.Now;
                    _automation.State = 21;
                    break;
                    #endregion Service Path
                case 30:
                    var h = _dateTime.Now - _started;  // wait before next key
                    if (h.TotalMilliseconds < 500) return;

                    // Throw Ball at a goal.
                    int goalPick = RandomFactory.Next(3);
                    // A pick of 1 or 2 selects OGoal1 or OGoal2; any other value keeps OGoal0. The
                    // ball is thrown by clicking that goal sprite.
                    IGraphic goal = OGoal0;
                    if (goalPick == 1) goal = OGoal1;
                    else if (goalPick == 2) goal = OGoal2;
                    _logger.Info(string.Format("Throw Ball. Goal-{1} ({0})", goal.MediaName, goalPick), false);
                    _automation.Controller.ClickOnSprite(goal);
                    _automation.State = -1;
                    _started = _dateTime.Now;
                    break;
                // Waits 500 ms and only advances once the tablet tutorial state calls in.
                case 31:
                    var i = _dateTime.Now - _started;  // allow checking state to run a few times.
                    if (i.TotalMilliseconds < 500) return;
                    if (state != TUTORIAL_TABLET_STATE) break;
                    _automation.State++;
                    break;
                case 32:
                    // Still holding the ball means the throw did not go through, so the run goes
                    // back to step 30 to throw again.
                    if (HaveBall) { _automation.State = 30; break; }// If throw in goal is missed then retry

                    // The goal to defend is picked from the ball's Y. Example: with Goal0 at 100
                    // and Goal1 at 250, a ball at 180 picks Goal0. A ball within Goal2's height
                    // picks Goal2, and any other value picks Goal1.
                    var ys = Ball.Location.Y;
                    IGraphic clickGoal;
                    if (ys > Goal0.Location.Y && ys < Goal1.Location.Y) clickGoal = Goal0;
                    else if (ys > Goal2.Location.Y && ys < Goal2.Location.Y + Goal2.Height) clickGoal = Goal2;
                    else clickGoal = Goal1;
                    _logger.Info(string.Format("Defend Goal {0}", clickGoal.MediaName), false);
                    _automation.Controller.ClickOnSprite(clickGoal);
                    _automation.State = -1; // Force Return and Check for popup.
                    break;
                case 33:
                    // While the tablet tutorial continues, the run defends again at 32; once
                    // another state calls in, it moves to free play at 50.
                    if (state == TUTORIAL_TABLET_STATE)
                    {
                        _automation.State--; // state = 32;
                        break;
                    }
                    _automation.State = 50;
                    break;
                case 50: // start game play
                    _logger.Info("Playing Game");
                    // Desktop sends one up arrow at the start of play and starts the timer; touch
                    // only logs its mode.
                    if (!IsTouchScreen)
                    {
                        _logger.Info("Desktop Mode");
                        _automation.Controller.SendKey(KeyCode.UpArrow, KeyboardEvent.Changed);
                        _started = _dateTime.Now;
                    }
                    else
                        _logger.Info("Tablet Mode");

                    _automation.State++;
                    break;
                case 51:
                    // At least 100 ms between game inputs; break and return have the same effect
                    // here, since nothing follows the switch.
                    if ((_dateTime.Now - _started).TotalMilliseconds < 100) break;

                    #region GamePlay
                    if (!IsTouchScreen)
                    {
                        // Desktop waits until the player lines up with one of the game goals Goal0
                        // to Goal2.
                        if (!IsMoveDone(true)) break;
                        // Holding the ball throws it with space; otherwise the player moves toward
                        // the ball.
                        if (HaveBall)
                        {
                            _logger.Info("Throw", false);
                            _automation.Controller.SendKey(KeyCode.Space, KeyboardEvent.Changed);
                            _started = _dateTime.Now;
                        }
                        else
                        {
                            // When the ball has a parent sprite, its Y is relative to that parent,
                            // so the parent's Y is added before comparing with the player.
                            var ballY = Ball.Location.Y;
                            if (Ball.ParentSprite != null) ballY += Ball.ParentSprite.Location.Y;

                            // Up when the ball is above the player's top edge, down when it is
                            // below the bottom edge (Y plus Height); inside that band no key is
                            // sent.
                            if (ballY < GamePlayer.Location.Y)
                            {
                                _logger.Info("UP");
                                _automation.Controller.SendKey(KeyCode.UpArrow, KeyboardEvent.Changed);
                                _started = _dateTime.Now;
                            }
                            else if (ballY > GamePlayer.Location.Y + GamePlayer.Height)
                            {
                                _logger.Info("Down");
                                _automation.Controller.SendKey(KeyCode.DownArrow, KeyboardEvent.Changed);
                                _started = _dateTime.Now;
                            }
                        }
                    }
                    else
                    {
                        if (HaveBall)
                        {
                            // Touch throws at a random game goal, chosen by the same rule as step
                            // 30, and returns through -1.
                            int throwPick = RandomFactory.Next(3);
                            IGraphic throwGoal = OGoal0;
                            if (throwPick == 1) throwGoal = OGoal1;
                            else if (throwPick == 2) throwGoal = OGoal2;
                            _logger.Info("Throw Ball.", false);
                            _automation.Controller.ClickOnSprite(throwGoal);
                            _automation.State = -1; // Force Return and Check for popup.
                            _started = _dateTime.Now;
                        }
                        else
                        {
                            var ballY = Ball.Location.Y;
                            IGraphic defendGoal;
                            // Unlike step 32, each of the three bands is bounded by the next
                            // goal's Y; a ball below Goal2's Y or above Goal0's Y falls to Goal2.
                            if (ballY > Goal0.Location.Y && ballY < Goal1.Location.Y) defendGoal = Goal0;
                            else if (ballY > Goal1.Location.Y && ballY < Goal2.Location.Y) defendGoal = Goal1;
                            else defendGoal = Goal2;

                            // Skips the click when the chosen goal is the one clicked last, so a
                            // stationary ball does not cause repeated clicks.
                            if (defendGoal == _previousClick) break;
                            _logger.Info(string.Format("Defend Goal {0}", defendGoal.MediaName), false);
                            _automation.Controller.ClickOnSprite(defendGoal);
                            _started = _dateTime.Now;
                            _automation.State = -1; // Force Return and Check for popup.
                            _previousClick = defendGoal;
                        }
                    }
                    #endregion
                    break; // Follow ball, hit goal randomly, behavior of game.
                // A pass that lands on 52 goes back to 51, which keeps the game loop running.
                case 52:
                    _automation.State--; // Go back to case 51.
                    break;
                // Final flow check: _passed is combined with the flow check result before
                // reporting.
                case 100:
                    _passed = _automation.VerifyFlowAtEnd(_passed);
                    _automation.State++;
                    break;
                case 101:
                    _logger.Info("PostFinalResult");
                    _automation.State++;
                    break;
                // Posts the pass/fail result once, then moves on to 103.
                case 102:
                    _automation.PostFinalResult(_passed);
                    _automation.State++;
                    break;
                // Step 103 is never advanced, so AutomationLetsGo is called again on every later
                // pass.
                case 103:
                    _automation.AutomationLetsGo(this);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reports whether the player sprite has settled next to a goal, meaning its Y equals a
        /// goal's Y plus 40 within 1. Outside game mode the word goals (correct, distractor 1,
        /// distractor 2) are checked, and in game mode Goal0 to Goal2.
        /// </summary>
        private bool IsMoveDone(bool gameMode = false)
        {
            if (!gameMode)
                return Math.Abs(CorrectGoal.Location.Y + 40 - GamePlayer.Location.Y) < 1 ||
                        Math.Abs(Distractor1Goal.Location.Y + 40 - GamePlayer.Location.Y) < 1 ||
                        Math.Abs(Distractor2Goal.Location.Y + 40 - GamePlayer.Location.Y) < 1;

            return Math.Abs(Goal0.Location.Y + 40 - GamePlayer.Location.Y) < 1 ||
                        Math.Abs(Goal1.Location.Y + 40 - GamePlayer.Location.Y) < 1 ||
                        Math.Abs(Goal2.Location.Y + 40 - GamePlayer.Location.Y) < 1;

        }

        /// <summary>
        /// Maps a goal to a slot index from its Y: within 1 of 111 gives 0, within 1 of 278 gives
        /// 1, and any other Y gives 2. Example: Y 277.5 gives 1.
        /// </summary>
        private int SetPosistion(IGraphic goal)
        {
            if (Math.Abs(goal.Location.Y - 111) < 1) return 0;
            if (Math.Abs(goal.Location.Y - 278) < 1) return 1;
            return 2;
        }
        #endregion
    }
}
