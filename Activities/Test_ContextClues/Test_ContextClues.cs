using System;
using System.Collections.Generic;
using Imagine.Activities.ContextClues;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Point = QuaviTix.Point;

namespace Imagine.Activities.Test_ContextClues
{
    /**
     * @class   Test_ContextClues
    * 
     * @brief   This class handles all automation of the ContextClues activity including all game play modes. This class 
   * is inherited from the product files. This class drives ContextClues with function calls covering the majority 
   * of the logic the student could use to progress screen to screen.
     */
    [AutomationActivityTest]
    [AutomationMode(TestModes.CorrectAnswer, true)]
    [AutomationMode(TestModes.IncorrectAnswer, true)]
    public class Test_ContextClues : ContextClues.ContextClues
    {
        /// <summary>
        /// Shared automation handle; its State field is the per-step counter that moveMagnifyGlass,
        /// processTheAnswer and the outro posting sequence all advance, so any state that resets it
        /// to 0 restarts whichever of those runs next.
        /// </summary>
        protected readonly IAutomation _automation;
        private ILogger _logger;
        /// <summary>
        /// Starts at -1 so it matches no switch case before the first state call copies
        /// StateManager.Interaction into it.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Stays true until a mode check fails in State6 or State7, and is then passed through
        /// VerifyFlowAtEnd before being posted.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Set only after all four outro steps have run; after that, interaction 4 of the outro
        /// hands control to AutomationLetsGo instead of posting again.
        /// </summary>
        private bool posted;
        /// <summary>
        /// Makes the single mouse release at interaction 14 of Strategies happen once, so later
        /// passes through that interaction only keep moving the glass.
        /// </summary>
        private bool secondWord;
        private Point _BeginPoint;
        private Point _EndPoint;
        private int correctAnswerIndex;
        private int incorrectAnswerIndex;
        private bool printDebug;
        /// <summary>
        /// Maps each wrong answer index to whether it has already been tried. It is filled by
        /// setAnswerIndexValues and cleared when moving on from a question, so each question only
        /// tries wrong answers of its own.
        /// </summary>
        private Dictionary<int, bool> wrongAnswers = new Dictionary<int, bool>();
        /// <summary>
        /// Guards setAnswerIndexValues so the wrong-answer list is built once per question. Calling
        /// Add again with the same keys would throw for a duplicate key.
        /// </summary>
        private bool useOnce = true;
        /// <summary>
        /// Along with answerIncorrectly, lets the tutorial pick an answer apart from TestMode. Both
        /// are cleared at interaction 0 of the transition and new-question states, and no shown
        /// code sets them to true.
        /// </summary>
        private bool answerCorrectly;
        private bool answerIncorrectly;
        /// <summary>
        /// Forwards to _automation.EndTest, so reading or writing it changes the shared end-of-test
        /// flag.
        /// </summary>
        private bool _letsGo
        {
            get {
                return _automation.EndTest;
            }
            set {
                _automation.EndTest = value;
            }
        }

        /*              CONSTRUCTOR
    -------------------------------------------------------*/
        #region Constructor
        /**
        * A constructor used to carry set up the automation. This function also does the following:
        * 1. Gets the logger handle for this class and sets the common class from product to test.
        * 2. So the set up for automation which includes setting state machine, various logger calls, and other object instantiations.  
        * 
        * @param   dependencies    Data resource retrieval handle.
        * @param   auto            Logger and flow checking handle.
        * @param   audioSyncHighlighterFactory Narrator script handle.
        */
        public Test_ContextClues(ActivityDependencies dependencies, IAutomation auto, IAudioSyncHighlighterFactory audioSyncHighlighterFactory):base(dependencies, audioSyncHighlighterFactory)
        {
            _automation = auto;

            _logger = dependencies.Logger;
            // Setup runs before the counter reset and setFlow, because setFlow adds entries to
            // _automation.Flow and reads TestMode.
            _automation.SetupAutomation(this, true);
            _automation.State = 0;
            // Registers the states every run must visit. The expected correct or incorrect state
            // depends on TestMode at construction time.
            setFlow();
        }
        #endregion


        /*              STATES
        -------------------------------------------------------*/
        #region State
        /**
        * @fn  public void State1_Intro()
        * 
        * @brief   State1  Handles the intro state of ContextClues. Function calls are used before the actual state code
        *          completes to verify that we are in the correct state and to log any state and interaction using
        *          LogActivityError().
        * 
        */
        [State((int)GameState.Name.STATE_INTRO)]
        public void State1_Intro()
        {
            // Each state handler checks for the end request first, so no product code or input
            // runs once the test is ending.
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
                    // Runs the product state first, inside its own try. A product exception is
                    // logged as an activity error and the automation steps below still run for
                    // this frame.
                    base.State1_Intro();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (printDebug)
                        {
                            _logger.Warning("**** DEBUG **** listScriptString = null");
                        }
                        break;
                    case 1:
                        if (printDebug)
                        {
                            _automation.Controller.CreateGrid(this);
                            _automation.Controller.CreateMouseIndicator(this);
                        }
                        break;
                    // The shark and strategies entries are added only on a first-time run, and
                    // only once. Flow.Add would throw on a duplicate key, hence the ContainsKey
                    // check.
                    case 3:
                        if (Test_isFirsttime && !_automation.Flow.ContainsKey($"{(int)GameState.Name.STATE_MODE_SHARK}.{0}"))
                        {
                            _automation.Flow.Add($"{(int)GameState.Name.STATE_MODE_SHARK}.{0}", false);
                            _automation.Flow.Add($"{(int)GameState.Name.STATE_MODE_STRATEGIES}.{0}", false);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /**
        * @fn  public void State2_Shark()
        * 
        * @brief   State 2       Handles the shark story telling state of ContextClues. Function calls are used before
        *          the actual state code completes to verify that we are in the correct state and to log any state
        *          and interaction using LogActivityError(). This state also handles updating/moving the
        *          magnifying glass to the next position when the students finger is down.
        * 
        */
        [State((int)GameState.Name.STATE_MODE_SHARK)]
        public void State2_Shark()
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
                    base.State2_Shark();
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
                    // Resets the step counter so the magnifying-glass sweep at interaction 8
                    // starts from its first step.
                    case 7:
                        _automation.State = 0;
                        break;
                    case 8:
                        if (printDebug)
                        {
                            _logger.Warning($"              <>><><><><><><><> Call moveMagnifyGlass function from State ({StateManager.State}), Interaction ({StateManager.Interaction}) <><><><><><><>><>");
                        }
                        moveMagnifyGlass();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /**
        * @fn  public void State3_Strategies()
        * 
        * @brief   State 3       Handles the Strategies game play state of ContextClues. Function calls are used
        *          before the actual state code completes to verify that we are in the correct state and to log any
        *          state and interaction using LogActivityError(). This state also handles updating/moving the
        *          magnifying glass to the next position when the students finger is down.
        * 
        */
        [State((int)GameState.Name.STATE_MODE_STRATEGIES)]
        public void State3_Strategies()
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
                    base.State3_Strategies();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }


                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Frees a finger left pressed from an earlier state, so that later clicks
                        // start with the button up.
                        if (_automation.Controller.IsMouseButtonPressed())
                        {
                            // Passes false as the second argument, unlike every other release call
                            // here.
                            _automation.Controller.ReleaseMouseButton(0, false);
                        }
                        break;
                    case 3:
                        if (_automation.Controller.IsMouseButtonPressed())
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                        }
                        break;
                    // Interactions 8 and 13 reset the counter so each sweep at 9 and 14 restarts
                    // at the glass pickup.
                    case 8:
                        _automation.State = 0;
                        break;
                    case 9:
                        if (printDebug)
                        {
                            _logger.Warning($"              <>><><><><><><><> Call moveMagnifyGlass function from State ({StateManager.State}), Interaction ({StateManager.Interaction}) <><><><><><><>><>");
                        }
                        moveMagnifyGlass();
                        break;
                    case 13:
                        _automation.State = 0;
                        break;
                    case 14:
                        // At the first arrival at interaction 14 the finger is still down from the
                        // previous sweep. It is released, and the sweep is restarted once for the
                        // second word.
                        if (!secondWord && _automation.Controller.IsMouseButtonPressed())
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                            _automation.State = 0;
                            secondWord = true;
                        }
                        if (printDebug)
                        {
                            _logger.Warning($"              <>><><><><><><><> Call moveMagnifyGlass function from State ({StateManager.State}), Interaction ({StateManager.Interaction}) <><><><><><><>><>");
                        }
                        moveMagnifyGlass();
                        break;
                    // tutorialAnswer recomputes the two indexes on every pass. Each pass either
                    // releases a held button or presses the chosen answer, so a full click takes
                    // two frames.
                    case 24:
                        tutorialAnswer();
                        if (_automation.TestMode == TestModes.CorrectAnswer || answerCorrectly)
                        {
                            if (printDebug)
                            {
                                _logger.Warning($"<>><><><><><><><><><> Pick the right answer: {Test_answerTexts[correctAnswerIndex].GetText()} ----- Test Mode =  {_automation.TestMode.ToString()}, state {StateManager.State}, Interaction {StateManager.Interaction}");
                            }

                            if (_automation.Controller.IsMouseButtonPressed())
                            {
                                _automation.Controller.ReleaseMouseButton(0);
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(Test_answerTexts[correctAnswerIndex]);
                            }
                        }
                        // This is not an else branch. If both the mode check and a flag were true,
                        // both answers would be acted on in the same frame.
                        if (_automation.TestMode == TestModes.IncorrectAnswer || answerIncorrectly)
                        {
                            if (printDebug)
                            {
                                _logger.Warning($"<*><*><*><*><*><*><*><*> Pick the wrong answer: {Test_answerTexts[incorrectAnswerIndex].GetText()} ----- Test Mode =  {_automation.TestMode.ToString()}, state {StateManager.State}, Interaction {StateManager.Interaction}");
                            }

                            if (_automation.Controller.IsMouseButtonPressed())
                            {
                                _automation.Controller.ReleaseMouseButton(0);
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(Test_answerTexts[incorrectAnswerIndex]);
                            }
                        }
                        break;
                    case 33:
                        if (_automation.Controller.IsMouseButtonPressed())
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                        }

                        // Interaction 33 of Strategies, the transition, and interaction 4 of the
                        // correct state move on only once the right arrow is enabled, so they wait
                        // frame by frame until it is.
                        if (NavBar.IsButtonEnabled(NavBarButton.ARROW_RIGHT))
                        {
                            OnMoveOnButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /**
        * @fn  public void State4_Transition()
        * 
        * @brief   State 4       Handles the transition state. Function calls are used before the actual state code
        *          completes to verify that we are in the correct state and to log any state and interaction using
        *          LogActivityError(). This state also clicks the move on button when it is enabled.
        * 
        */
        [State((int)GameState.Name.STATE_TRANSITION)]
        public void State4_Transition()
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
                    base.State4_Transition();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        answerCorrectly = false;
                        answerIncorrectly = false;
                        break;
                    case 3:
                        if (NavBar.IsButtonEnabled(NavBarButton.ARROW_RIGHT))
                        {
                            OnMoveOnButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /**
        * @fn  public void State5_NewQuestion()
        * 
        * @brief   State 5       Handles the new question state. 
        * Function calls are used before the actual state code completes to verify that we are in the correct state and 
        * to log any state and interaction using LogActivityError(). On the first call to this each cycle through the 
        * game, we establish the correct answer index and the list of wrong answers. We also use the state of the 
        * automation variable - _automation.State - to control what we do when we have dynamically clicked for the 
        * automation student finger to establish an answer and then clicked the Check button to go to the answer state
        * (State6 or State7).
        * 
        */
        [State((int)GameState.Name.STATE_NEW_QUESTION)]
        public void State5_NewQuestion()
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
                    base.State5_NewQuestion();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        answerCorrectly = false;
                        answerIncorrectly = false;
                        break;
                    // Interaction 4 may run on several frames; useOnce limits the index setup to
                    // the first of them.
                    case 4:
                        if (useOnce)
                        {
                            setAnswerIndexValues();
                            useOnce = false;
                        }
                        break;
                    case 13:
                        processTheAnswer();
                        break;
                    case 14:
                        if (printDebug)
                        {
                            _logger.Warning(" v v v v v v > > > > > v v v v v Check button is enabled, click it v v v v v v > > > > > v v v v v");
                        }
                        // The counter is reset only when the check button was enabled.
                        // clickOnCheckButton presses the button on one frame and releases it on a
                        // later one.
                        if (Test_graphics["check_btn"].IsEnabled)
                        {
                            clickOnCheckButton();
                            _automation.State = 0;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /**
        * @fn  public void State6_Correct()
        * 
        * @brief   State 6       Handles the correct answer state from state #5. Function calls are used before 
        * the actual state code completes to verify that we are in the correct state and to log any state and interaction 
        * using LogActivityError(). This state also checks to make sure that if we're in the correct answer state, 
        * then the student was meant to answer correctly. When moving on, the list of wrong answers is reset for the next question.
        * 
        */
        [State((int)GameState.Name.STATE_CORRECT)]
        public void State6_Correct()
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
                    base.State6_Correct();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Reaching the correct state in incorrect-answer mode fails the run. It is
                        // recorded in _passed but does not stop the test.
                        if (_automation.TestMode == TestModes.IncorrectAnswer)
                        {
                            _logger.Error($"   AUTOMATION FAIL - TestMode is ({_automation.TestMode}), but we are in STATE_CORRECT.  Interaction ({StateManager.Interaction}), State ({StateManager.State})");
                            _passed = false;
                        }
                        break;
                    case 4:
                        if (NavBar.IsButtonEnabled(NavBarButton.ARROW_RIGHT))
                        {
                            OnMoveOnButton();
                        }
                        // Clears the per-question answer data whether or not the arrow was enabled
                        // this frame.
                        wrongAnswers.Clear();
                        useOnce = true;
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /**
        * @fn  public void State7_Incorrect()
        * 
        * @brief   State 7       Handles the incorrect answer state from state #5. Function calls are used before 
        * the actual state code completes to verify that we are in the correct state and to log any state and interaction using LogActivityError().
        * This state also checks to make sure that if we're in the incorrect answer state, 
        * then the student was meant to answer incorrectly. It then calls processTheAnswer() to answer again 
        * and clicks the Check button.
        * 
        */
        [State((int)GameState.Name.STATE_INCORRECT)]
        public void State7_Incorrect()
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
                    base.State7_Incorrect();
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
                    case 13:
                        // Reaching the incorrect state in correct-answer mode fails the run. The
                        // answer process still continues.
                        if (_automation.TestMode == TestModes.CorrectAnswer)
                        {
                            _logger.Error($"   AUTOMATION FAIL - TestMode is ({_automation.TestMode}), but we are in STATE_INCORRECT.  Interaction ({StateManager.Interaction}), State ({StateManager.State})");
                            _passed = false;
                        }
                        processTheAnswer();
                        break;
                    // Interactions 14 and 24 share the check-button click. Its result is ignored
                    // here, so the press and the release happen on separate calls.
                    case 14:
                    case 24:
                        if (Test_graphics["check_btn"].IsEnabled)
                        {
                            clickOnCheckButton();
                        }
                        break;
                    case 23:
                        processTheAnswer();
                        break;
                    case 33:
                        if (NavBar.IsButtonEnabled(NavBarButton.ARROW_RIGHT))
                        {
                            // Clears the answer data only on the frame that moves on, so the next
                            // question builds a new wrong-answer list.
                            wrongAnswers.Clear();
                            useOnce = true;
                            OnMoveOnButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /**
        * @fn  public void State8_Outro()
        * 
        * @brief   State 8       Handles the outro after the answering process, verifies the flow and posts the final result. Function calls are used before the actual state code completes to verify that we are in the correct state and to log any state and interaction using LogActivityError().
        * 
        */
        [State((int)GameState.Name.STATE_GAME_OUTRO)]
        public void State8_Outro()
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
                    base.State8_Outro();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Resets the counter so the posting sequence below begins at step 0.
                        _automation.State = 0;
                        break;
                    case 4:
                        if (!posted)
                        {
                            // Steps run one per frame: verify the flow, log, post, then mark
                            // posted. Advancing one step per call keeps the post from happening
                            // more than once.
                            switch (_automation.State)
                            {
                                case 0:
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                    _automation.State++;
                                    break;
                                case 1:
                                    _logger.Info($" [*][*][*][*][*][*]  Final Result = ({_passed}), Dataset = ({DataSet}), Test mode: ({_automation.TestMode.ToString()}) [*][*][*][*][*][*]");
                                    _automation.State++;
                                    break;
                                case 2:
                                    _automation.PostFinalResult(_passed);
                                    _automation.State++;
                                    break;
                                case 3:
                                    posted = true;
                                    break;
                            }
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }


        /**
        * @fn  public void RewardScreenState()
        * 
        * @brief   RewardScreenState 
        * 
        */
        [State((int)GameState.Name.REWARD_SCREEN)]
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
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 43:
                        _automation.AutomationLetsGo(this);
                        break;
                }

            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion

        /*              INTERNAL
    -------------------------------------------------------*/
        #region Internal
        /**
    * Handles movement of the magnify glass
    */
        void moveMagnifyGlass()
        {
            // A three-step sweep driven by the counter. Step 0 picks up the glass, step 1 drags it
            // right along one line of text, and step 2 drags it back left on a lower line. Step 3
            // is the end and does nothing.
            switch (_automation.State)
            {
                case 0:
                    if (printDebug)
                    {
                        _logger.Warning($" >>>> moveMagnifyGlass >>>> Case 0 - Set initial begin and end points");
                    }
                    _automation.State = 1;
                    // Sets State to 1 before clicking, so the drag starts on the next call even if
                    // the click does not register at once.
                    _automation.Controller.ClickOnSprite(Test_glass.Test_sprite);
                    _BeginPoint = Test_articleText.Location;
                    var hFudge = 0;
                    var wFudge = 0;
                    // Lowers the path to 40% of the glass height below the text's top edge. For
                    // example, a glass 100 high with text at Y=200 gives a path at Y=240. Both
                    // fudges are 0, so they change nothing.
                    _BeginPoint.Y += Test_glass.Test_sprite.Height*.4 - hFudge;
                    _BeginPoint.X -= wFudge;
                    _EndPoint = new Point(Test_articleText.X + Test_articleText.Width, _BeginPoint.Y);
                    if (printDebug)
                    {
                        _automation.Controller.TraceSprite(this, Test_articleText);
                        _logger.Info($"      ############ Test_articleText.Location = {Test_articleText.Location}, (W,H) = ({Test_articleText.Width},{Test_articleText.Height})  ###########");
                    }
                    break;
                case 1:
                    // Dragging needs the button held; until the click from step 0 takes effect,
                    // this step waits.
                    if (_automation.Controller.IsMouseButtonPressed())
                    {
                        if (printDebug)
                        {
                            _logger.Warning($" >>>> moveMagnifyGlass >>>> Case 1 - Move the glass to the right");
                            _logger.Info($"      >>>>>>>>>>>>>>> Test_glass.Test_sprite = {Test_glass.Test_sprite.Location}, (W,H) = ({Test_glass.Test_sprite.Width},{Test_glass.Test_sprite.Height})  >>>>>>>>>>>>>>>");
                            _logger.Info($"      >>>>>>>>>>>>>>> Test_glass.CollidableRect = ({Test_glass.CollidableRect})  >>>>>>>>>>>>>>>");
                        }

                        // WalkToPoint moves _BeginPoint by reference and returns true on arrival
                        // at _EndPoint.
                        if (_automation.Controller.WalkToPoint(ref _BeginPoint, _EndPoint))
                        {
                            _automation.State = 2;
                            // The second line is a further 45% of the glass height lower, so a
                            // 100-high glass goes from Y=240 to Y=285. It ends at the text's left
                            // edge.
                            _BeginPoint.Y += Test_glass.Test_sprite.Height*.45;
                            _EndPoint.X = Test_articleText.X;
                            _EndPoint.Y = _BeginPoint.Y;
                        }
                    }
                    break;
                case 2:
                    if (printDebug)
                    {
                        _logger.Warning($" >>>> moveMagnifyGlass >>>> Case 2");
                        _logger.Info($"      <<<<<<<<<<<<<<< Test_glass.Test_sprite = {Test_glass.Test_sprite.Location}, (W,H) = ({Test_glass.Test_sprite.Width},{Test_glass.Test_sprite.Height})  <<<<<<<<<<<<<<<");
                        _logger.Info($"      >>>>>>>>>>>>>>> Test_glass.CollidableRect = ({Test_glass.CollidableRect})  >>>>>>>>>>>>>>>");
                    }
                    if (_automation.Controller.WalkToPoint(ref _BeginPoint, _EndPoint))
                    {
                        _automation.State = 3;
                    }
                    break;
            }
        }
        private void tutorialAnswer()
        {
            // Assumes exactly two answers. Index 1 is taken as correct whenever index 0 is not the
            // definition, even if neither matches.
            if (Test_answerTexts[0].GetText() == Test_exampleData.Questions[Test_questionNum].Definition.ToString())
            {
                correctAnswerIndex = 0;
            }
            else
            {
                correctAnswerIndex = 1;
            }

            if (correctAnswerIndex == 0)
                incorrectAnswerIndex = 1;
            else
                incorrectAnswerIndex = 0;
        }

        /**
         * Sets correct and incorrect values. Adds all wrong answers to a list with boolean set to false indicating not used yet.
         */
        void setAnswerIndexValues()
        {
            // If no answer matches the definition, correctAnswerIndex keeps its earlier value.
            // Every answer that does not match goes into wrongAnswers.
            for (var i = 0; i < Test_answerTexts.Count; i++)
            {
                //Test_exampleData.Questions[Test_questionNum].Definition.ToString() gets the definition
                //Test_answerTexts[i].GetText() gets the answer that can be right or wrong
                if (printDebug)
                {
                    _logger.Warning($"  ======setAnswerIndexValues====== Test_answerTexts[i]: ({Test_answerTexts[i].GetText()}), Test_CurrQuestion.Definition: ({Test_CurrQuestion.Definition})");
                }
                if (Test_answerTexts[i].GetText().ToString() == Test_CurrQuestion.Definition.ToString())
                {
                    if (printDebug)
                    {
                        _logger.Warning($"  ======setAnswerIndexValues====== CORRECT answer: ({Test_answerTexts[i].GetText()}) ==================");
                    }
                    correctAnswerIndex = i;
                }
                else
                {
                    if (printDebug)
                    {
                        _logger.Warning($"======setAnswerIndexValues====== %%%% Adding ({Test_answerTexts[i].GetText()}) to the list of WRONG answers %%%%");
                    }
                    // Add throws on a key that already exists. The useOnce flag and the clearing
                    // on moving on keep each index from being added twice.
                    wrongAnswers.Add(i, false);
                }
            }
        }

        /**
         * Pick the next wrong answer based off that the values are not used yet.
         */
        void pickTheWrongAnswer()
        {
            if (printDebug)
            {
                _logger.Warning($"======pickTheWrongAnswer====== ###### Start... ######");
            }
            // Takes the first wrong answer not yet tried and marks it as used, so each retry in
            // the incorrect state chooses a different one. Once all are used, incorrectAnswerIndex
            // keeps its last value.
            foreach (KeyValuePair<int, bool> entry in wrongAnswers)
            {
                if (entry.Value == false)
                {
                    // Writing to the dictionary while enumerating it is followed at once by break,
                    // so the loop never continues over the changed collection.
                    wrongAnswers[entry.Key] = true;
                    incorrectAnswerIndex = entry.Key;
                    break;
                }
            }
        }

        /**
         * picks an answer and clicks it. Then clicks the check button.
         */
        void processTheAnswer()
        {
            if (printDebug)
            {
                _logger.Warning($"======processTheAnswer====== -- Start -- Automation state=({_automation.State})");
            }
            // Steps advance one per call: pick a wrong answer, press and release it, then press
            // and release check and return to step 0. Step 3 waits in correct-answer mode and
            // otherwise restarts.
            switch (_automation.State)
            {
                case 0:
                    pickTheWrongAnswer();
                    _automation.State = 1;
                    break;
                case 1:
                    if (clickOnAnswer())
                    {
                        _automation.State = 2;
                    }
                    break;
                case 2:
                    if (clickOnCheckButton())
                    {
                        _automation.State = 0;
                    }
                    break;
                case 3:
                    if (_automation.TestMode != TestModes.CorrectAnswer)
                    {
                        _automation.State = 0;
                    }
                    break;
            }
        }

        /**
         * Manages fingers, moving or pressing depending of if answer is correct or not. Clicks on correct button or wrong button depending on the test mode it is in. 
         */
        bool clickOnAnswer()
        {
            // Placeholder index used only when no mode branch runs. The lookup of "choiceBtn666"
            // below would then be for a button name the shown code never gives a real index.
            int choiceBtn = 666;
            if (printDebug)
            {
                _logger.Warning($" ======clickOnAnswer====== <*><*><*><*> testMode: ({_automation.TestMode})  <*><*><*><*>");
            }
            if (_automation.Controller.IsMouseButtonPressed() == false)
            {
                if (_automation.TestMode == TestModes.CorrectAnswer)
                {
                    // Button names are 1-based, so answer index 0 maps to "choiceBtn1".
                    choiceBtn = correctAnswerIndex + 1;
                    _logger.Info($" ======clickOnAnswer====== <-><-><-><-> QuestionNum: ({Test_questionNum}), correctAnswerIndex value: ({correctAnswerIndex}), choiceBtn value: ({choiceBtn}) <-><-><-><->");
                }
                else if (_automation.TestMode == TestModes.IncorrectAnswer)
                {
                    choiceBtn = incorrectAnswerIndex + 1;
                    _logger.Info($" ======clickOnAnswer====== <-><-><-><-> QuestionNum: ({Test_questionNum}), incorrectAnswerIndex value: ({incorrectAnswerIndex}), choiceBtn value: ({choiceBtn}) <-><-><-><->");
                }
                else if (_automation.TestMode == TestModes.PseudoRandom)
                {
                    // In pseudo-random mode the expected result state is chosen per question, so
                    // that state is added to the expected flow here and only once.
                    if (_automation.GetAnswer(Test_questionNum.ToString()))
                    {
                        choiceBtn = correctAnswerIndex + 1;
                        _logger.Info($" ======clickOnAnswer====== <-><-><-><-> QuestionNum: ({Test_questionNum}), correctAnswerIndex value: ({correctAnswerIndex}), choiceBtn value: ({choiceBtn}) <-><-><-><->");
                        if (!_automation.Flow.ContainsKey($"{(int)GameState.Name.STATE_CORRECT}.{0}"))
                        {
                            _automation.Flow.Add($"{(int)GameState.Name.STATE_CORRECT}.{0}", false);
                        }
                    }
                    else
                    {
                        choiceBtn = incorrectAnswerIndex + 1;
                        _logger.Info($" ======clickOnAnswer====== <-><-><-><-> QuestionNum: ({Test_questionNum}), incorrectAnswerIndex value: ({incorrectAnswerIndex}), choiceBtn value: ({choiceBtn}) <-><-><-><->");
                        if (!_automation.Flow.ContainsKey($"{(int)GameState.Name.STATE_INCORRECT}.{0}"))
                        {
                            _automation.Flow.Add($"{(int)GameState.Name.STATE_INCORRECT}.{0}", false);
                        }
                    }
                }
            }
            
            // Checked again after the choice: a pressed button is released and the call reports
            // done. Otherwise the answer is pressed and the caller tries again on the next frame.
            if (_automation.Controller.IsMouseButtonPressed())
            {
                if (printDebug)
                {
                    _logger.Warning($" ======clickOnAnswer====== <-><-><-><-> Release the mouse <-><-><-><-> ");
                }
                _automation.Controller.ReleaseMouseButton(0);
                return true;
            }
            if (printDebug)
            {
                _logger.Warning($" ======clickOnAnswer====== <-><-><-><-> Click on the answer <-><-><-><-> ");
            }
            _automation.Controller.ClickOnSprite(Test_graphics["choiceBtn" + choiceBtn]);
            return false;
        }

        /**
         * Manages the finger, when its pressed it releases, otherwise it presses on the sprite.
         */
        bool clickOnCheckButton()
        {
            if (printDebug)
            {
                _logger.Warning($"======clickOnCheckButton====== ");
            }
            // Returns true only on the releasing call. Callers move to their next step only after
            // both the press and the release.
            if (_automation.Controller.IsMouseButtonPressed())
            {
                _automation.Controller.ReleaseMouseButton(0);
                return  true;
            }
            _automation.Controller.ClickOnSprite(Test_graphics["check_btn"]);
            return false;
        }

        /**
         * Adds the flow for all states. Must be updated often if screen flow has changed.
         */
        void setFlow()
        {
            _logger.Info($">>>>>>>>>>>>>>>>>>>>>>>> Set Flow, Dataset: ({DataSet}), Mode: ({_automation.TestMode.ToString()}) <<<<<<<<<<<<<<<<<<<<<<<<<<");
            // Keys take the form "state.interaction". Each key is expected to be visited at
            // interaction 0, where VerifyFlow runs, and VerifyFlowAtEnd checks them when the outro
            // begins.
            _automation.Flow.Add($"{(int)GameState.Name.STATE_INTRO}.{0}", false);
            _automation.Flow.Add($"{(int)GameState.Name.STATE_TRANSITION}.{0}", false);
            _automation.Flow.Add($"{(int)GameState.Name.STATE_NEW_QUESTION}.{0}", false);
            _automation.Flow.Add($"{(int)GameState.Name.STATE_GAME_OUTRO}.{0}", false);
            // Any mode other than correct-answer expects the incorrect state, including
            // pseudo-random, which also adds entries as it goes.
            if (_automation.TestMode == TestModes.CorrectAnswer)
            {
                _logger.Info($"   Adding flow check for STATE_CORRECT.  Testmode: ({_automation.TestMode}), Interaction ({StateManager.Interaction}), State ({StateManager.State})");
                _automation.Flow.Add($"{(int)GameState.Name.STATE_CORRECT}.{0}", false);
            }
            else
            {
                _logger.Info($"   Adding flow check for STATE_INCORRECT.  Testmode: ({_automation.TestMode}), Interaction ({StateManager.Interaction}), State ({StateManager.State})");
                _automation.Flow.Add($"{(int)GameState.Name.STATE_INCORRECT}.{0}", false);
            }
        }

        #endregion
    }
}
