/*
 * Runs the UnderstandingContext activity without a person by subclassing it: each numbered state
 * handler lets the base activity act first, then does one step of simulated mouse input. That step
 * depends on the interaction number captured on entry, such as dragging an answer word, clicking a
 * context clue, or pressing the more-context or move-on buttons. Actions that span several calls
 * keep their progress in the shared clickOnSpriteState counter and the _startTime timer. The test
 * mode sets the expected state flow in SetFlow and steers which answers are picked. The last state
 * checks the visited flow against that expectation and posts one pass or fail result.
 */
using System;
using System.Linq;
using Imagine.Activities.UnderstandingContext;
using Imagine.Automation.Interface;
using Imagine.Automation;
using Imagine.Interface.Primitives;
using Imagine.Interface.Enum;
using Imagine.Interface.Sprites;
using QuaviTix;
using Imagine.Interface.Attributes;


namespace Imagine.Activities.Test_UnderstandingContext
{    
    /// <summary>
    /// The five modes listed here are the ones SetFlow builds a flow block for. The handlers also
    /// branch on TestModes.Random, which SetFlow handles but which has no attribute here.
    /// </summary>
    [AutomationMode(TestModes.AllCorrectTestContextSelection, true)]
    [AutomationMode(TestModes.AllIncorrect, true)]
    [AutomationMode(TestModes.AllCorrect, true)]
    [AutomationMode(TestModes.FirstQuestionIncorrect, true)]
    [AutomationMode(TestModes.SecondQuestionIncorrect, true)]
    [AutomationActivityTest]
    public class Test_UnderstandingContext : UnderstandingContext.UnderstandingContext
    {        
        /// <summary>
        /// The harness object. It carries the test mode, the expected Flow map, the mouse
        /// Controller, the verbose switch and result posting, and every handler and helper reads
        /// it.
        /// </summary>
        protected IAutomation _automation;
        protected Imagine.Interface.Framework.ILogger _logger;
        /// <summary>
        /// Read only in State 10, interaction 0, where GUI mode stops the instruction audio from
        /// being preloaded.
        /// </summary>
        private readonly IAutomationDetector _automationDetector;
        /// <summary>
        /// One timer serves the move-on waits in States 10 and 20 and the MoreContextButton helper.
        /// Each of them restarts it by writing _dateTime.Now, so starting one wait discards any
        /// other wait in progress.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// All elapsed-time checks read this injected clock rather than DateTime.Now, so the
        /// two-second waits follow whatever clock the caller supplies.
        /// </summary>
        private IDateTime _dateTime;

        /// <summary>
        /// Has no storage of its own: reading or writing it reads or writes EndTest on the harness.
        /// </summary>
        private bool _letsGo
        {
            get { return _automation.EndTest; }
            set { _automation.EndTest = value; }
        }

        #region SpecialCaseVariables
        /// <summary>
        /// Set once the final result has been posted in State 60 or State 80. Later visits to those
        /// final interactions then call AutomationLetsGo instead of posting again.
        /// </summary>
        private bool posted = false;
        /// <summary>
        /// True from State 20, interaction 0, until State 50, interaction 0. While true,
        /// SelectCorrectContextClue reads clues from Test_tutData instead of Test_data.
        /// </summary>
        private bool tutorialQuestions = false;
        /// <summary>
        /// Marks the first call of State 50, interaction 11, for a new question. That call always
        /// moves the correct word, and later calls for the same question move the incorrect one.
        /// </summary>
        private bool firstSentence = false;
        /// <summary>
        /// Gates every Info line that is only there for tracing. With false, none of them run, and
        /// the warnings, errors and final-result lines still log.
        /// </summary>
        private bool printDebug = false;
        /// <summary>
        /// The first clue text for the current question and context number, looked up fresh on
        /// every first-phase call of SelectCorrectContextClue.
        /// </summary>
        private string correctContextClue;
        /// <summary>
        /// Holds the paragraph sprite's ToString result, which SelectIncorrectContextClue splits on
        /// spaces to find the first word.
        /// </summary>
        private string paragraphTxt;
        /// <summary>
        /// Both indexes are reset to 999 before each search. 999 stays in place to mean no match
        /// was found, since a real answer list index is expected to be far smaller.
        /// </summary>
        private int correctAnswerIndex;
        private int incorrectAnswerIndex;
        /// <summary>
        /// Shared phase counter for all five helper methods. 0 means the next call starts an action
        /// (click or timer) and 1 means the next calls wait to finish it (drag, release or
        /// re-click). A helper left in phase 1 hands that phase to whichever helper runs next,
        /// which is why State 50 resets it.
        /// </summary>
        private int clickOnSpriteState = 0;
        /// <summary>
        /// Reset to 0 when State 50 sees a new question number and raised in State 70, interaction
        /// 6. State 70, interaction 7, moves the incorrect word only when it equals exactly 2.
        /// </summary>
        private int sentenceCounterIncorrectAnswers = 0;
        /// <summary>
        /// Mouse position carried between calls of MoveCorrectWord. ClickOnSprite sets it, and
        /// WalkToPoint advances it by reference on each drag step.
        /// </summary>
        private Point _BeginPoint;
        /// <summary>
        /// Starts at -1, which matches no case, until a handler copies StateManager.Interaction
        /// into it.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Milliseconds used for every wait: new TimeSpan(0, 0, 0, 0, 2000) is two seconds, so a
        /// check passes only once more than 2.0 s have elapsed since _startTime.
        /// </summary>
        private int waitTime = 2000;
        /// <summary>
        /// Remembers the question number last seen by State 50, interaction 11. The 999 start
        /// differs from any question number the activity is expected to use, so the first question
        /// always counts as new.
        /// </summary>
        private int questionCounter = 999;
        #endregion
        
        /// <summary>
        /// The order here matters: _automation must be assigned before SetupAutomation is called
        /// and before SetFlow reads TestMode and Flow. The _passed field initializer has already
        /// run by then, so every instance starts passing.
        /// </summary>
        public Test_UnderstandingContext(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector, IDateTime dateTime)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            // Hands this activity to the harness before the harness's State is forced to 0 and
            // before any flow entries are added.
            _automation.SetupAutomation(this);
            _automationDetector = automationDetector;
            _automation.State = 0;
            _dateTime = dateTime;
            // Fills the expected-flow map from the current test mode once, at construction. Random
            // mode later adds keys at run time, during State 20 and State 50.
            SetFlow();
        }

        #region States

        /// <summary>
        /// Handler for state 10. It verifies the flow on entry, preloads audio, presses move-on
        /// during the intro, and presses the more-context button at interactions 18 and 23. It also
        /// waits two seconds before pressing move-on at interaction 28.
        /// </summary>
        [Imagine.Interface.Attributes.State(10)]
        public void State1()
        {
            // Every handler starts with this check. When the harness says to end, LetsGo runs and
            // neither the base state nor any automation step runs on this call.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // The interaction is copied before base.State1 runs, so the switch below acts on
                // the interaction this call entered with, even if the base handler advances it.
                _currentInteraction = StateManager.Interaction;
				// The inner catch records activity faults apart from automation faults. The switch
				// still runs after the base handler throws, while a throw from the switch goes to
				// the outer catch and LogAutomationError.
				try
                {
                    base.State1();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    // Interaction 0 is the entry to state 10: verbose logging is switched on and
                    // the state is reported to VerifyFlow. Instruction audio is preloaded only
                    // outside GUI mode and only for DataSet 3 or above. DataSet 2 or below is the
                    // range where SetFlow expects states 30 and 40.
                    case 0:
                        _automation.Verbose = true;

						if (printDebug)
						{
							_logger.Info("------------------------------------------------------------------------------------------------------------------", false);
							_logger.Info("<>><><><><><><><><><> State 1.0 -- Question Number " + Test_questionNum + " TestMode = " + _automation.TestMode.ToString() + " on Dataset = " + DataSet.ToString() + "<>><><><><><><><><><>", false);
							_logger.Info("<>><><><><><><><><><> State 1.0 if _automation.TestMode = TestModes.AllIncorrect <>><><><><><><><><><>", false);
							_logger.Info("<>><><><><><><><><><> State 1.0 if " + _automation.TestMode.ToString() + " = " + Imagine.Interface.Attributes.TestModes.AllCorrectTestContextSelection.ToString() + " <>><><><><><><><><><>", false);
						}

						//Verify the flow. This verification happens for all test modes.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        //Do not need to load instruction audio during automation unless we are in testmode. 
                        if (!_automationDetector.IsGUIMode && DataSet > 2)
                        {
                            //Initial instructions
                            InitializeAudio("instruct1", AudioType.Instructions, AudioRequirement.Required, true);                            
                            // Every clip is loaded the same way, as required instruction audio
                            // with the same final flag. The numbers here jump over 10, 11, 13 and
                            // 18, so those clips are not preloaded by this handler.
                            InitializeAudio("instruct2", AudioType.Instructions, AudioRequirement.Required, true);                            
                            InitializeAudio("instruct3", AudioType.Instructions, AudioRequirement.Required, true);                            
                            InitializeAudio("instruct4", AudioType.Instructions, AudioRequirement.Required, true);                            
                            InitializeAudio("instruct5", AudioType.Instructions, AudioRequirement.Required, true);                            
                            InitializeAudio("instruct6", AudioType.Instructions, AudioRequirement.Required, true);                                                       
                            InitializeAudio("instruct7", AudioType.Instructions, AudioRequirement.Required, true);                            
                            InitializeAudio("instruct8", AudioType.Instructions, AudioRequirement.Required, true);                            
                            InitializeAudio("instruct9", AudioType.Instructions, AudioRequirement.Required, true);
                            //Tutorial question instructions
                            InitializeAudio("instruct12", AudioType.Instructions, AudioRequirement.Required, true);
                            //Real question instructions
                            InitializeAudio("instruct14", AudioType.Instructions, AudioRequirement.Required, true);
                            InitializeAudio("instruct15", AudioType.Instructions, AudioRequirement.Required, true);
                            InitializeAudio("instruct16", AudioType.Instructions, AudioRequirement.Required, true);
                            InitializeAudio("instruct17", AudioType.Instructions, AudioRequirement.Required, true);
                            //Context Instructions
                            InitializeAudio("instruct19", AudioType.Instructions, AudioRequirement.Required, true);
                        }
                        break;

                    // The handler is called again on later ticks while the interaction holds, so
                    // the move-on press happens on the first tick that finds the button enabled.
                    case 11:                        
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> State 1.11 ----- Click OnMoveOnButton <>><><><><><><><><><>", false);
                        }
                        if (NavBar.IsButtonEnabled(NavBarButton.MoveOn))
                        {
                            // The overridden OnMoveOnButton below is what runs here. In state 1 it
                            // jumps to state 2 once the intro is done, and otherwise advances one
                            // interaction.
                            OnMoveOnButton();
                        }
                        break;

                    //Click More Context Button
                    case 18:                            
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> State 1.18 ----- Click MoreContextButton <>><><><><><><><><><>", false);
                        }
                        // MoreContextButton takes several calls: one to start the timer, then a
                        // click after two seconds, then a release. It is reached only while the
                        // button stays enabled, and each call moves it one phase.
                        if (Test_graphics["contextBtn"].IsEnabled)
                        {
                            if (printDebug)
                            {
                                _logger.Info("<>><><><><><><><><><> State 1.18 ----- MoreContextButton is enabled <>><><><><><><><><><>", false);
                            }
                            if (Test_graphics["contextBtn"].IsEnabled)
                            {
                                if (printDebug)
                                {
                                    _logger.Info("<>><><><><><><><><><> State 1.18 ----- Calling MoreContextButton helper method <>><><><><><><><><><>", false);
                                }
                                MoreContextButton();
                            }            
                        }
                        break;

                    //Click More Context Button
                    case 23:
                        // Same repeated-press logic as interaction 18, applied at a later point in
                        // the intro.
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> State 1.23 ----- Going to click MoreContextButton <>><><><><><><><><><>", false);
                        }
                        if (Test_graphics["contextBtn"].IsEnabled)
                        {
                            if (printDebug)
                            {
                                _logger.Info("<>><><><><><><><><><> State 1.23 ----- Calling MoreContextButton helper method <>><><><><><><><><><>", false);
                            }
                            MoreContextButton();
                        }            
                        break;

                    // Starts the two-second wait that interaction 28 checks, so the move-on press
                    // cannot happen on the same tick this interaction is reached.
                    case 27:
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> State 1.27 --- Initialize Timer for OnMoveOnButton Click <>><><><><><><><><><>", false);
                        }
                        _startTime = _dateTime.Now;
                        break;

                    //Click the next button when enabled
                    case 28:
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> State 1.28 ----- Going to click OnMoveOnButton <>><><><><><><><><><>", false);
                        }
                        // For example, with _startTime at 10:00:00.000, a call at 10:00:01.500
                        // gives 1.5 s, which is not over 2 s, so nothing happens. A call at
                        // 10:00:02.100 gives 2.1 s and presses move-on if it is enabled.
                        if (_dateTime.Now - _startTime > new TimeSpan(0, 0, 0, 0, waitTime))
                        {
                            if (NavBar.IsButtonEnabled(NavBarButton.MoveOn))
                            {
                                OnMoveOnButton();
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }


        /// <summary>
        /// Handler for state 20. It turns on the tutorial clue source, moves answer words according
        /// to the test mode, and picks a correct or incorrect context clue. It then checks that
        /// choice and presses move-on after a two-second wait.
        /// </summary>
        [Imagine.Interface.Attributes.State(20)]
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
                    base.State2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
						if (printDebug)
						{
							_logger.Info("<>><><><><><><><><><> State 2.0 -- Question Number " + Test_questionNum + "<>><><><><><><><><><>", false);
						}

						//Verify the flow. This verification happens for all test modes.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // From here until State 50, interaction 0, SelectCorrectContextClue looks
                        // clues up in Test_tutData.
                        tutorialQuestions = true;
                        break;

                    // Interaction 5 always drags the correct word, whatever the test mode.
                    case 5:
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> State 2.5 ----- Tutorial question move the correct word <>><><><><><><><><><>", false);
                        }
                        MoveCorrectWord();
                        break;

                    //Test Question move either the correct or incorrect word based off test mode
                    case 14:
                        // Random mode asks the harness per question number whether to answer
                        // correctly. AllCorrect and AllCorrectTestContextSelection always drag the
                        // correct word, and every other mode drags an incorrect one.
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> State 2.14 ----- Tutorial question move the correct or incorrect word based off test mode <>><><><><><><><><><>", false);
                        }
                        if (_automation.TestMode == TestModes.Random)
                        {
                            // The question number is passed as a string key, for example question
                            // 0 becomes "0".
                            if (_automation.GetAnswer(Test_questionNum.ToString()))
                            {
                                MoveCorrectWord();
                            }
                            else
                            {
                                //Special Case for AutoMode (ATTR-3478).
                                if (DataSet <= 2 && Test_questionNum == 0)
                                {
                                    // An incorrect answer in Random mode sends the activity
                                    // through state 40 (question 0 on DataSet 2 or below) and
                                    // state 70. Those keys are added to the expected flow here
                                    // because SetFlow does not add them for Random. Each key is
                                    // checked before adding so it goes in only once, even though
                                    // the handler runs again on later calls.
                                    if (!_automation.Flow.ContainsKey("40.0"))
                                    {
                                        _automation.Flow.Add("40.0", false);
                                    }
                                }

                                // Added for any incorrect Random answer, with the same check so
                                // repeated calls add it only once.
                                if (!_automation.Flow.ContainsKey("70.0"))
                                {
                                    _automation.Flow.Add("70.0", false);
                                }

                                MoveIncorrectWord();
                            }
                        }
                        else if (_automation.TestMode == TestModes.AllCorrect || _automation.TestMode == TestModes.AllCorrectTestContextSelection)
                        {
                            if (printDebug)
                            {
                                _logger.Info("<>><><><><><><><><><> State 2.14 ----- Moving Correct Word ----- Test Mode = " + _automation.TestMode.ToString() + " <>><><><><><><><><><>", false);
                            }
                            MoveCorrectWord();
                        }
                        else
                        {
                            if (printDebug)
                            {
                                _logger.Info("<>><><><><><><><><><> State 2.14 ----- Moving Incorrect Word ----- Test Mode = " + _automation.TestMode.ToString() + " <>><><><><><><><><><>", false);
                            }
                            MoveIncorrectWord();
                        }
                        break;
                    
                    //Tutorial question move either the correct or incorrect word based off test mode
                    case 24:
                        // Same mode-driven choice as interaction 14, used again at interaction 24.
                        // The logged text still carries the 2.14 label.
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> State 2.24 ----- Tutorial question move the correct or incorrect word based off test mode ----- Test Mode = " + _automation.TestMode.ToString() + " <>><><><><><><><><><>", false);
                        }
                        if (_automation.TestMode == TestModes.Random)
                        {
                            if (_automation.GetAnswer(Test_questionNum.ToString()))
                            {
                                MoveCorrectWord();
                            }
                            else
                            {
                                //Special Case for AutoMode (ATTR-3478).
                                if (DataSet <= 2 && Test_questionNum == 0)
                                {
                                    if (!_automation.Flow.ContainsKey("40.0"))
                                    {
                                        _automation.Flow.Add("40.0", false);
                                    }
                                }

                                if (!_automation.Flow.ContainsKey("70.0"))
                                {
                                    _automation.Flow.Add("70.0", false);
                                }

                                MoveIncorrectWord();
                            }
                        }
                        else if (_automation.TestMode == TestModes.AllCorrect || _automation.TestMode == TestModes.AllCorrectTestContextSelection)
                        {
                            if (printDebug)
                            {
                                _logger.Info("<>><><><><><><><><><> State 2.14 ----- Moving Correct Word ----- Test Mode = " + _automation.TestMode.ToString() + " <>><><><><><><><><><>", false);
                            }
                            MoveCorrectWord();
                        }
                        else
                        {
                            if (printDebug)
                            {
                                _logger.Info("<>><><><><><><><><><> State 2.14 ----- Moving Incorrect Word ----- Test Mode = " + _automation.TestMode.ToString() + " <>><><><><><><><><><>", false);
                            }
                            MoveIncorrectWord();
                        }
                        break;                    

                    //Select correct context clue
                    case 33:
                        // AllCorrectTestContextSelection deliberately clicks a non-clue word, and
                        // every other mode clicks the real clue. Both helpers need two calls, one
                        // to press and one to release.
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> State 2.33 ----- If special case 1 select incorrect context clue, else click correct context clue <>><><><><><><><><><>", false);
                        }
                        //In Case 3, we want to select an incorrect context clue, so that we can test the incorrect response sound on activity load is not played.
                        if (_automation.TestMode == TestModes.AllCorrectTestContextSelection)
                        {
                            SelectIncorrectContextClue();
                        }
                        else
                        {
                            SelectCorrectContextClue();
                        }
                        break;

                    //Debugging step to verify if correct or incorrect context clue was selected
                    case 42:
                        // Reached after the clue click. Test_correct being true in
                        // AllCorrectTestContextSelection means the click landed on the real clue,
                        // which this mode is meant to avoid.
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> State 2.42 ----- Verifying if correct context clue was selected or not <>><><><><><><><><><>", false);
                        }
                        //In case 3, this should be selecting an incorrect context clue, so fail the test if it is selecting the correct context clue. 
                        if (_automation.TestMode == TestModes.AllCorrectTestContextSelection && Test_correct)
                        {
                            _logger.Error("Running SpecialCase1. The context clue clicked on should be incorrect, but was the correct context clue." +
                                          "Test Question Number = " + Test_questionNum + " Dataset Number = " + DataSet);
                            // Only clears the result flag; the handler goes on, and the failure is
                            // posted when the run finishes.
                            _passed = false;
                        }
                        break;


                    // Starts the same two-second move-on wait as state 10 uses. It overwrites any
                    // timer MoreContextButton may have left running.
                    case 45:
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> State 2.45 ----- Initialize timer for OnMoveOnButton <>><><><><><><><><><>", false);
                        }
                        _startTime = _dateTime.Now;
                        break;

                    case 46:
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> State 2.46 ----- Going to click OnMoveOnButton <>><><><><><><><><><>", false);
                        }
                        // Passes only after more than two seconds since interaction 45. From state
                        // 2, the overridden OnMoveOnButton jumps straight to state 5.
                        if (_dateTime.Now - _startTime > new TimeSpan(0, 0, 0, 0, waitTime))
                        {
                            if (NavBar.IsButtonEnabled(NavBarButton.MoveOn))
                            {
                                OnMoveOnButton();
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Handler for state 30, which SetFlow expects only for DataSet 2 or below. Besides
        /// verifying the flow, its one action is pressing the more-context button at interaction 8.
        /// </summary>
        [Imagine.Interface.Attributes.State(30)]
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
                    base.State3();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
						if (printDebug)
						{
							_logger.Info("<>><><><><><><><><><> State 3.0 -- Question Number " + Test_questionNum + "<>><><><><><><><><><>", false);
						}

						//Verify the flow. This verification happens for all test modes.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    //Click More Context Button
                    case 8:
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> State 3.8 ----- Going to click MoreContextButton <>><><><><><><><><><>", false);
                        }
                        // Pressed only while enabled, stepping MoreContextButton one phase per
                        // call.
                        if (Test_graphics["contextBtn"].IsEnabled)
                        {
                            if (printDebug)
                            {
                                _logger.Info("<>><><><><><><><><><> State 3.8 ----- Calling MoreContextButton helper method <>><><><><><><><><><>", false);
                            }
                            MoreContextButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Handler for state 40, which follows a wrong tutorial answer. It drags the correct word
        /// and treats arriving here as a failure in the all-correct modes.
        /// </summary>
        [Imagine.Interface.Attributes.State(40)]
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
                    base.State4();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
						if (printDebug)
						{
							_logger.Info("<>><><><><><><><><><> State 4.0 -- Question Number " + Test_questionNum + "<>><><><><><><><><><>", false);
						}

						//Verify the flow. This verification happens for all test modes.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 4:
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> State 4.4 ----- Move the correct word <>><><><><><><><><><>", false);
                        }
                        // In AllCorrect and AllCorrectTestContextSelection no wrong answer is ever
                        // given, so reaching this interaction marks the run failed. The correct
                        // word is still dragged so the activity can move on.
                        if (_automation.TestMode == TestModes.AllCorrect || _automation.TestMode == TestModes.AllCorrectTestContextSelection)
                        {
                            _logger.Info("Test mode is set to all corrects, but we went to state 4.4 which is when you get an answer incorrect. This state is only for the tutorial questions.", false);
                            _passed = false;
                        }
                        MoveCorrectWord();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Handler for state 50, the real questions. It switches clue lookups back to Test_data,
        /// clears the helper phase, and decides per test mode and per question whether to drag the
        /// correct or an incorrect word.
        /// </summary>
        [Imagine.Interface.Attributes.State(50)]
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
                    base.State5();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
						if (printDebug)
						{
							_logger.Info("<>><><><><><><><><><> State 5.0 -- Question Number " + Test_questionNum + "<>><><><><><><><><><>", false);
						}

						//Verify the flow. This verification happens for all test modes.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // From here on SelectCorrectContextClue reads clues from Test_data.
                        tutorialQuestions = false;
                        break;

                    case 10:
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> State 5.10 ----- Resetting variable clickOnSpriteState <>><><><><><><><><><>", false);
                        }
                        // A helper may have been left in phase 1 by the tutorial states. Clearing
                        // it makes the first word move below start with a fresh click.
                        clickOnSpriteState = 0;
                        break;

                    //Test Question move either the correct or incorrect word based off test mode
                    case 11:
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> State 5.11 ----- Depending on test mode move correct word <>><><><><><><><><><>", false);
                        }
                        // Random mode uses GetAnswer per question. On a false answer the first
                        // call for a question still drags the correct word, and later calls drag
                        // an incorrect word after adding the expected flow keys.
                        if (_automation.TestMode == TestModes.Random)
                        {
                            if (_automation.GetAnswer(Test_questionNum.ToString()))
                            {
                                MoveCorrectWord();
                            }
                            else
                            {
                                // A new question number starts a new round. For example, going
                                // from question 0 to 1 sets questionCounter to 1, sets
                                // firstSentence and clears the incorrect-answer count.
                                if (questionCounter != Test_questionNum)
                                {
                                    questionCounter = Test_questionNum;
                                    firstSentence = true;
                                    //We are resetting the incorrect answers for each new question.
                                    sentenceCounterIncorrectAnswers = 0;
                                }

                                // The first call after a new question drags the correct word, and
                                // every later call for that question drags an incorrect one.
                                if (firstSentence)
                                {
                                    MoveCorrectWord();
                                    firstSentence = false;
                                }
                                else
                                {
                                    //Special Case for AutoMode (ATTR-3478).
                                    if (DataSet <= 2 && Test_questionNum == 0)
                                    {
                                        // Same flow additions as in State 20, checked before
                                        // adding so repeated calls add each key once.
                                        if (!_automation.Flow.ContainsKey("40.0"))
                                        {
                                            _automation.Flow.Add("40.0", false);
                                        }                        
                                    }

                                    if (!_automation.Flow.ContainsKey("70.0"))
                                    {
                                        _automation.Flow.Add("70.0", false);
                                    }

                                    MoveIncorrectWord();                                    
                                }
                            }
                        }
                        else if (_automation.TestMode == TestModes.AllCorrect || _automation.TestMode == TestModes.AllCorrectTestContextSelection)
                        {
                            MoveCorrectWord();
                        }
                        else if (_automation.TestMode == TestModes.FirstQuestionIncorrect && Test_questionNum == 0)
                        {
                            // FirstQuestionIncorrect drags the correct word on question 0 only, so
                            // from question 1 on it takes the final branch.
                            MoveCorrectWord();
                        }
                        else if (_automation.TestMode == TestModes.SecondQuestionIncorrect && Test_questionNum <= 1)
                        {
                            // SecondQuestionIncorrect drags the correct word on questions 0 and 1,
                            // so from question 2 on it takes the final branch.
                            MoveCorrectWord();
                        }
                        else
                        {
                            // The final branch serves AllIncorrect and the two question-based
                            // modes past their correct questions. It uses the same first-sentence
                            // rule as Random, without adding flow keys, because SetFlow already
                            // expects 40 and 70 for these modes.
                            if (questionCounter != Test_questionNum)
                            {
                                questionCounter = Test_questionNum;
                                firstSentence = true;
                                //We are resetting the incorrect answers for each new question.
                                sentenceCounterIncorrectAnswers = 0;
                            }

                            if (firstSentence)
                            {
                                MoveCorrectWord();
                                firstSentence = false;
                            }
                            else
                            {
                                MoveIncorrectWord();
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Handler for state 60. It presses the more-context button, selects a context clue by test
        /// mode and checks that choice. At interaction 45 it finishes the run once.
        /// </summary>
        [Imagine.Interface.Attributes.State(60)]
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
                    base.State6();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:                        
						if (printDebug)
						{
							_logger.Info("<>><><><><><><><><><> State 6.0 -- Question Number " + Test_questionNum + "<>><><><><><><><><><>", false);
						}

						//Verify the flow. This verification happens for all test modes.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    //Click More Context Button
                    case 5:
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> State 6.5 ----- Going to click MoreContextButton <>><><><><><><><><><>", false);
                        }
                        // Pressed only while enabled, one MoreContextButton phase per call.
                        if (Test_graphics["contextBtn"].IsEnabled)
                        {
                            if (printDebug)
                            {
                                _logger.Info("<>><><><><><><><><><> State 6.5 ----- Calling MoreContextButton helper method <>><><><><><><><><><>", false);
                            }
                            MoreContextButton();
                        }
                        break;

                    //Select correct context clue                                                          
                    case 12:
                        // Same clue choice as state 20, interaction 33:
                        // AllCorrectTestContextSelection clicks the first paragraph word, and the
                        // other modes click the real clue.
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> State 6.12 ----- Select the correct context clue unless special case 1 then select the incorrect context clue <>><><><><><><><><><>", false);
                        }

                        //In Case 3, we want to select an incorrect context clue, so that we can test the incorrect response sound on activity load is not played.
                        if (_automation.TestMode == TestModes.AllCorrectTestContextSelection)
                        {
                            SelectIncorrectContextClue();
                        }
                        else
                        {
                            SelectCorrectContextClue();
                        }
                        break;

                    //Debugging step to verify if correct or incorrect context clue was selected
                    case 22:
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> State 6.22 ----- Verifying that we are not hitting this state if special case 1 <>><><><><><><><><><>", false);
                        }
                        //In case 3, this should be selecting an incorrect context clue, so fail the test if it is selecting the correct context clue. 
                        if (_automation.TestMode == TestModes.AllCorrectTestContextSelection && Test_correct)
                        {
                            _logger.Error("Running SpecialCase1. The context clue clicked on should be incorrect, but was the correct context clue." 
                                           + "Test Question Number = " + Test_questionNum + " Dataset Number = " + DataSet);
                            _passed = false;
                        }
                        break;

                    //Exiting the program and calling verify at end function.
                    case 45:
                        // The first visit finishes the run and later visits call AutomationLetsGo.
                        // The posted flag is what keeps VerifyFlowAtEnd and PostFinalResult to a
                        // single call.
                        if (!posted)
                        {
							if (printDebug)
							{
								_logger.Info("<>><><><><><><><><><> State 6.44 ----- Final state exiting program <>><><><><><><><><><>", false);
							}

							//If the left mouse button is pressed then release it and verify the flow, this ensures the mouse button is in the correct position because verify flow and verify at the end are dependent
                            if (_automation.Controller.IsMouseButtonPressed(MouseButtons.Left))
                            {
                                // Releasing a held left button first leaves the mouse in its
                                // resting state before VerifyFlowAtEnd runs.
                                _automation.Controller.ReleaseMouseButton(MouseButtons.Left);
                            }

                            //Verify the flow and end the program
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            // VerifyFlowAtEnd is given the flag gathered so far and returns the
                            // combined result, so a failure recorded earlier carries through to
                            // the posted result.
                            posted = true;
                            _logger.Info("Final Result = " + _passed, false);

                            if (!_passed)
                            {
                                _logger.Info("TestMode = " + _automation.TestMode.ToString() + ", Dataset = " + DataSet, false);
                            }

                            // Posted once per instance; a second visit to this interaction goes to
                            // the else branch instead.
                            _automation.PostFinalResult(_passed);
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

        /// <summary>
        /// Handler for state 70, reached after a wrong real-question answer. It counts retries and
        /// decides whether the next drag is correct or incorrect, and it treats arriving here as a
        /// failure in the all-correct modes.
        /// </summary>
        [Imagine.Interface.Attributes.State(70)]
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
                    base.State7();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
						if (printDebug)
						{
							_logger.Info("<>><><><><><><><><><> State 7.0 -- Question Number " + Test_questionNum + "<>><><><><><><><><><>", false);
						}

						//Verify the flow. This verification happens for all test modes.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    //If 2nd try on same question then incremnet counter
                    case 6:
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> State 7.6 ----- Incrementing sentenceCounterIncorrectAnswers variable <>><><><><><><><><><>", false);
                        }                        
                        // Counts how many times this state has been entered for the current
                        // question. State 50 resets the count when the question number changes.
                        sentenceCounterIncorrectAnswers++;                        
                        break;

                    //Move depending on the test mode and count for clicking incorrect answer
                    case 7:
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> State 7.7 ----- Moving correct or incorrect word depending on test mode <>><><><><><><><><><>", false);
                        }
                        // The all-correct modes never answer wrongly, so arriving here marks the
                        // run failed. A word is still moved so the activity can proceed.
                        if (_automation.TestMode == TestModes.AllCorrect || _automation.TestMode == TestModes.AllCorrectTestContextSelection)
                        {
                            _logger.Info("Test mode is set to all corrects, but we went to state 7.7 which is when you get an answer incorrect. This state is used for the real questions.", false);
                            _passed = false;
                        }
                        // Exactly 2 drags an incorrect word and any other count drags the correct
                        // one. For example, a count of 1 answers correctly, a count of 2 answers
                        // wrongly again, and a count of 3 answers correctly.
                        if (sentenceCounterIncorrectAnswers == 2)
                        {
                            MoveIncorrectWord();
                        }
                        else
                        {
                            MoveCorrectWord();
                        }                         
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        
        //Debugging state to double check everything saves
        [Imagine.Interface.Attributes.State(80)]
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
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
						if (printDebug)
						{
							_logger.Info("<>><><><><><><><><><> State 8.0 <>><><><><><><><><><>", false);
						}

						//Verify the flow. This verification happens for all test modes.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    //Exiting the program and calling verify at end function.
                    case 5:
                        // Guarded by the same posted flag as state 60, interaction 45, so the
                        // result is posted once whichever of the two is reached first.
                        if (!posted)
                        {
							if (printDebug)
							{
								_logger.Info("<>><><><><><><><><><> State 8.5 ----- Final state exiting program <>><><><><><><><><><>", false);
							}

							//Verify the flow and end the program
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            // Set straight after VerifyFlowAtEnd so a later visit to any
                            // interaction of this state takes the AutomationLetsGo path.
                            posted = true;
                            _logger.Info("Final Result = " + _passed, false);

                            if (!_passed)
                            {
                                _logger.Info("TestMode = " + _automation.TestMode.ToString(), false);
                                _logger.Info("Dataset = " + DataSet, false);
                            }

							_logger.Info("Automation LetsGo", false);
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }

                        break;

                    // Every interaction other than 0 and 5 lands here. Before posting it does
                    // nothing, and after posting it calls AutomationLetsGo on each visit.
                    default:
                        if (posted)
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

        /// <summary>
        /// Handles the reward screen state
        /// </summary>
        [Imagine.Interface.Attributes.State(-9999)]
        public new void RewardScreenState()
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
                    //Drag & Drop phase has finished, prepare to load the Next Activity (This is usually the first phase of games)
                    case 43:
                        // Interaction 43 is the only one acted on here; every other interaction
                        // passes through untouched.
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion States

        #region Methods

        /// <summary>
        /// Replaces the activity's move-on handling. In state 1 it jumps to state 2 once the intro
        /// is done, or otherwise advances one interaction, and from state 2 it jumps to state 5. In
        /// every state it then disables the button and user input before calling the base version.
        /// </summary>
        public override void OnMoveOnButton()
        {
            // These state numbers are compared as StateManager reports them, 1 and 2, not as the
            // 10 and 20 written in the State attributes above.
            if (StateManager.State == 1)
            {
                if (Test_introDone)
                {
                    StateManager.GoToState(2);
                }
                else
                {
                    StateManager.GoToNextInteraction();
                }
            }
            else if (StateManager.State == 2)
            {
                StateManager.GoToState(5);
            }
            // Disabled before the base handler runs, so the repeated NavBar.IsButtonEnabled checks
            // in the handlers cannot press it again on the next tick.
            NavBar.DisableButton(NavBarButton.MoveOn, true);
            DisableUserInput(true);
            base.OnMoveOnButton();
        }

        /// <summary>
        /// Drags the correct answer into the paragraph's blank in two phases. Phase 0 finds the
        /// answer sprite and presses on it, and phase 1 is called repeatedly to walk the mouse to
        /// the blank, then releases and returns to phase 0.
        /// </summary>
        public void MoveCorrectWord()
        {
            switch (clickOnSpriteState)
            {
                //Clicking On Correct Answer
                case 0:
                    if (printDebug)
                    {
                        _logger.Info("<>><><><><><><><><><> WorkerMethod MoveCorrectWord -- Question Number " + Test_questionNum + "<>><><><><><><><><><>", false);
                    }

                    //We get the index selected from the active context clues because in an earlier state that is where we randomly reset all these text sprites
                    //to contain a new promt. Therefore we need to reference where the correct answer is in the list, in order to click on it.
                    correctAnswerIndex = 999;
                    incorrectAnswerIndex = 999;
                    // The loop keeps the last matching index. For answers ["cat", "dog", "hat"]
                    // and correct list ["dog"], it ends with correctAnswerIndex 1.
                    for (int i = 0; i < Test_answerTxts.Count; ++i)
                    {
                        //If index of the text sprites list equals the index of the correct answer dropped before
                        if (Test_correctAnswers.Contains(Test_answerTxts[i].GetText()))
                        {
                            correctAnswerIndex = i;
                        }
                    }

                    // If no answer text is in Test_correctAnswers, the sentinel survives, so a
                    // warning is logged and the run is marked failed.
                    if (correctAnswerIndex == 999)
                    {
                        _logger.Warning("The correct answer index in MoveIncorrectWord() was never set. No correct answers in Test_correctAnswer list.");
                        _passed = false;
                    }

					if (printDebug)
					{
						_logger.Info("<>><><><><><><><><><> WorkerMethod MoveCorrectWord ----- Clicking on sprite <>><><><><><><><><><>", false);
					}

                    //Click to have mouse walk to the sprite
                    _BeginPoint = _automation.Controller.ClickOnSprite(Test_answerTxts[correctAnswerIndex]);
                    // The next call of any helper will now run its phase 1, which is why every
                    // helper shares and resets this counter.
                    clickOnSpriteState = 1;
                    break;

                //Mouse walks towards answer until we hit it, then we click down and drag it to the dropbox       
                case 1:
                    // The drop target is two characters past the first underscore, which lands
                    // inside the blank. For example, "The ___ ran" has its first "_" at index 4,
                    // so the point is at character 6, shifted by the sprite's screen location.
                    Point dropPoint = Test_pgraphTxt.ConvertPositionToLocation(Test_pgraphTxt.GetText().IndexOf("_") + 2) + Test_pgraphTxt.Location;

                    //Walks the mouse down the path until it clicks down on the answer, then stops and begins dragging the correct answer
                    if (_automation.Controller.IsProcessingClick)
                    {
                        // Runs only while the press is registered. Each call moves _BeginPoint by
                        // reference toward dropPoint with a step of 40, and only once WalkToPoint
                        // returns true is the button released and the phase cleared.
                        if (_automation.Controller.WalkToPoint(ref _BeginPoint, dropPoint, 40.0f))
                        {
							if (printDebug)
							{
								_logger.Info("<>><><><><><><><><><> WorkerMethod MoveCorrectWord ----- Releasing mouse <>><><><><><><><><><>", false);
							}

							_automation.Controller.ReleaseMouseButton(MouseButtons.Left, false);
                            clickOnSpriteState = 0;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Picks a wrong answer and clicks it in two phases, a press in phase 0 and a release in
        /// phase 1, with no drag toward the blank.
        /// </summary>
        public void MoveIncorrectWord()
        {
            switch (clickOnSpriteState)
            {
                //Clicking On Incorrect Answer
                case 0:
                    if (printDebug)
                    {
                        _logger.Info("<>><><><><><><><><><> WorkerMethod MoveIncorrectWord -- Question Number " + Test_questionNum + "<>><><><><><><><><><>", false);
                    }

                    //We get the index selected from the active context clues because in an earlier state that is where we randomly reset all these text sprites
                    //to contain a new promt. Therefore we need to reference where the correct answer is in the list, in order to click on it.
                    correctAnswerIndex = 999;
                    incorrectAnswerIndex = 999;
                    // Correct answers are skipped, and the last enabled non-correct sprite wins.
                    // For ["cat", "dog", "hat"], all enabled, with "dog" correct,
                    // incorrectAnswerIndex ends at 2.
                    for (int i = 0; i < Test_answerTxts.Count; ++i)
                    {
                        //If index of the text sprites list equals the index of the correct answer dropped before
                        if (Test_correctAnswers.Contains(Test_answerTxts[i].GetText()))
                        {
                            correctAnswerIndex = i;
                        }
                        else if (Test_answerTxts[i].IsEnabled)
                        {
                            incorrectAnswerIndex = i;
                        }
                    }

                    // If no enabled wrong answer is found, the sentinel survives, so a warning is
                    // logged and the run is marked failed.
                    if (incorrectAnswerIndex == 999)
                    {
                        _logger.Warning("The incorrect answer index in MoveIncorrectWord() was never set. Check logic in 7.7 only on the second pass through 7.7 should " +
                                         "we be selecting an incorrect answer.");
                        _passed = false;
                    }

					if (printDebug)
					{
						_logger.Info("<>><><><><><><><><><> WorkerMethod MoveIncorrectWord ----- Clicking on sprite <>><><><><><><><><><>", false);
					}

                    //Click to have mouse walk to the sprite
                    _automation.Controller.ClickOnSprite(Test_answerTxts[incorrectAnswerIndex]);
                    clickOnSpriteState = 1;
                    break;

                // Waits across calls until the press is registered, then releases in place and
                // returns to phase 0.
                case 1:
                    //Release the mouse once the click on the answer is being processed
                    if (_automation.Controller.IsProcessingClick)
                    {
						_automation.Controller.ReleaseMouseButton(MouseButtons.Left, false);
                        clickOnSpriteState = 0;
                    }
                    break;
            }
        }

        /// <summary>
        /// Clicks the real context clue in the paragraph in two phases. Phase 0 looks up the clue
        /// and presses a point inside it, and phase 1 releases once the press is registered.
        /// </summary>
        public void SelectCorrectContextClue()
        {
            switch (clickOnSpriteState)
            {
                //Just Clicks Somewhere On Contextual Passage               
                case 0:
                    if (printDebug)
                    {
                        _logger.Info("<>><><><><><><><><><> WorkerMethod SelectCorrectContextClue -- Question Number " + Test_questionNum + "<>><><><><><><><><><>", false);
                    }                                            
                    
                    // The clue source depends on tutorialQuestions, which is set by States 20 and
                    // 50. Test_contextNum is one-based here: context 1 reads clue list index 0,
                    // and only the first clue is used.
                    if (tutorialQuestions)
                    {
                        correctContextClue = Test_tutData.GetClues(Test_questionNum, Test_contextNum - 1)[0].ToString();
                    }
                    else
                    {
                        correctContextClue = Test_data.GetClues(Test_questionNum, Test_contextNum - 1)[0].ToString();
                    }
                                      
                    // The click lands three characters into the first occurrence of the clue. For
                    // example, a clue starting at index 20 is clicked at character 23.
                    Point checkedPoint = Test_pgraphTxt.ConvertPositionToLocation(Test_pgraphTxt.GetText().IndexOf(correctContextClue) + 3) + Test_pgraphTxt.Location;
                    // Moves the point down by a tenth of the paragraph's height. With a height of
                    // 200, that is 20 units lower.
                    checkedPoint.Y = checkedPoint.Y + (Test_pgraphTxt.Height / 10);

					if (printDebug)
					{
						_logger.Info("<>><><><><><><><><><> WorkerMethod SelectCorrectContextClue ----- Clicking on endpoint <>><><><><><><><><><>", false);
					}

					
					// Clicks a computed point rather than a sprite, because the clue is a span
					// inside the paragraph text.
					_automation.Controller.ClickOnPoint(checkedPoint);
                    clickOnSpriteState = 1;
                    break;

                //Release mouse
                case 1:
                    // Polled until the press is registered; the phase stays 1 until then.
                    if (_automation.Controller.IsProcessingClick)
                    {
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> WorkerMethod SelectCorrectContextClue ----- Release Mouse <>><><><><><><><><><>", false);
                        }
                        _automation.Controller.ReleaseMouseButton(MouseButtons.Left, false);
                        clickOnSpriteState = 0;
                    }
                    break;
            }
        }

        /// <summary>
        /// Clicks somewhere that is not the real clue by aiming at the paragraph's first word. Like
        /// the other helpers, it presses in phase 0 and releases in phase 1.
        /// </summary>
        public void SelectIncorrectContextClue()
        {
            switch (clickOnSpriteState)
            {
                //Can only click somewhere that is not the correct answer.
                case 0:
                    if (printDebug)
                    {
                        _logger.Info("<>><><><><><><><><><> WorkerMethod SelectIncorrectContextClue -- Question Number " + Test_questionNum + "<>><><><><><><><><><>", false);
                    }

                    paragraphTxt = Test_pgraphTxt.ToString();                    
                    // Only the first word is used. For text starting "Birds fly south", words[0]
                    // is "Birds", found at index 0, so the click is at character 2.
                    string[] words = paragraphTxt.Split(' ');
                    
                    //In some questions, the first text selectable is a partially highlighted clue, so this is to avoid that piece and go into the real clue
                    Point checkedPoint = Test_pgraphTxt.ConvertPositionToLocation(Test_pgraphTxt.GetText().IndexOf((words[0]).ToString()) + 2) + Test_pgraphTxt.Location;
                    // Same downward shift of a tenth of the paragraph height as
                    // SelectCorrectContextClue.
                    checkedPoint.Y = checkedPoint.Y + (Test_pgraphTxt.Height / 10);

                    if (printDebug)
                    {
                        _logger.Info("<>><><><><><><><><><> WorkerMethod SelectIncorrectContextClue ----- Clicking on endpoint <>><><><><><><><><><>", false);
                    }                    

                    // The click is at a computed point on the paragraph rather than on a sprite.
                    _automation.Controller.ClickOnPoint(checkedPoint);
                    clickOnSpriteState = 1;
                    break;

                //Release mouse 
                case 1:
                    // Held until the press is registered, then released in place and the shared
                    // phase cleared.
                    if (_automation.Controller.IsProcessingClick)
                    {
                        if (printDebug)
                        {
                            _logger.Info("<>><><><><><><><><><> WorkerMethod SelectIncorrectContextClue ----- Release Mouse <>><><><><><><><><><>", false);
                        }
                        _automation.Controller.ReleaseMouseButton(MouseButtons.Left, false);
                        clickOnSpriteState = 0;
                    }
                    break;
            }
        }

        /// <summary>
        /// Presses the more-context button on a two-second rhythm. Phase 0 starts the timer; phase
        /// 1 does nothing until more than two seconds pass, then clicks the button, and on a later
        /// call releases it and drops back to phase 0. That return restarts the cycle, so the
        /// button keeps being pressed while callers keep calling.
        /// </summary>
        public void MoreContextButton() 
        {
            switch (clickOnSpriteState)
            {
                //Initialize the timer
                case 0:
                    if (printDebug)
                    {
                        _logger.Info("<>><><><><><><><><><> WorkerMethod MoreContextButton Initalize Timer -- Question Number " + Test_questionNum + " <>><><><><><><><><><>", false);
                    }
                    // Shares _startTime with the move-on waits, so starting here replaces any
                    // move-on timer still running.
                    _startTime = _dateTime.Now;
                    clickOnSpriteState = 1;
                    break;

                //Wait for time span and then release and click again
                case 1:
                    // Nothing happens until more than waitTime (2000 ms) has passed, for example
                    // at 2.1 s after phase 0 but not at 1.9 s.
                    if (_dateTime.Now - _startTime > new TimeSpan(0, 0, 0, 0, waitTime))
                    {
                        // After the wait, the first call finds no press in progress and clicks. A
                        // later call finds the press registered and releases, and phase 0 then
                        // starts a new two-second wait.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            if (printDebug)
                            {
                                _logger.Info("===== WorkerMethod MoreContextButton ----- Release contextBtn sprite =====", false);
                            }

                            _automation.Controller.ReleaseMouseButton(MouseButtons.Left);
                            clickOnSpriteState = 0;
                        }
                        else
                        {
                            if (printDebug)
                            {
                                _logger.Info("===== WorkerMethod MoreContextButton ----- Click on contextBtn sprite =====", false);
                            }
                            // Stays in phase 1 after clicking, so the next call with the press
                            // registered takes the release branch.
                            _automation.Controller.ClickOnSprite(Test_graphics["contextBtn"]);
                        }                  
                    } 
                    break;
            }
        }
        #endregion

        #region SpecialCaseFlow

        /// <summary>
        /// Setup the testmode flow(s)
        /// </summary>
        public void SetFlow()
        {
            // Builds the ordered list of states each mode is expected to visit, all added with a
            // false value. AllCorrect expects 10, 20, 50 and 60, plus 30 for DataSet 2 or below.
            // Each mode matches exactly one block, and modes with no block add nothing.
            if (_automation.TestMode == TestModes.AllCorrect)
            {
                _automation.Flow.Add("10.0", false);
                _automation.Flow.Add("20.0", false);                

                // States 30 and 40 are expected only when DataSet is 2 or below; for DataSet 3 or
                // above these keys are never added.
                if (DataSet <= 2)
                {
                    _automation.Flow.Add("30.0", false);
                }

                _automation.Flow.Add("50.0", false);
                _automation.Flow.Add("60.0", false);
            }

            // The question-based modes answer wrongly at some point, so besides the AllCorrect
            // keys they expect 70, plus 40 when DataSet is 2 or below.
            if (_automation.TestMode == TestModes.FirstQuestionIncorrect || _automation.TestMode == TestModes.SecondQuestionIncorrect)
            {
                _automation.Flow.Add("10.0", false);
                _automation.Flow.Add("20.0", false);            

                if (DataSet <= 2)
                {
                    _automation.Flow.Add("30.0", false);
                    _automation.Flow.Add("40.0", false);
                }

                _automation.Flow.Add("50.0", false);
                _automation.Flow.Add("60.0", false);
                _automation.Flow.Add("70.0", false);
            }

            // AllIncorrect expects the same set as the question-based modes: 10, 20, 50, 60 and
            // 70, plus 30 and 40 for DataSet 2 or below.
            if (_automation.TestMode == TestModes.AllIncorrect)
            {
                _automation.Flow.Add("10.0", false);
                _automation.Flow.Add("20.0", false);                

                if (DataSet <= 2)
                {
                    _automation.Flow.Add("30.0", false);
                    _automation.Flow.Add("40.0", false);
                }

                _automation.Flow.Add("50.0", false);
                _automation.Flow.Add("60.0", false);
                _automation.Flow.Add("70.0", false);
            }

            // Context-selection mode answers every word correctly, so its flow matches AllCorrect;
            // its wrong clicks are only on context clues.
            if (_automation.TestMode == TestModes.AllCorrectTestContextSelection)
            {
                _automation.Flow.Add("10.0", false);
                _automation.Flow.Add("20.0", false);                

                if (DataSet <= 2)
                {
                    _automation.Flow.Add("30.0", false);
                }

                _automation.Flow.Add("50.0", false);
                _automation.Flow.Add("60.0", false);
            }

			// Random starts with the AllCorrect set. The wrong-answer keys 40 and 70 are added
			// during the run by States 20 and 50, only when GetAnswer picks a wrong answer.
			if (_automation.TestMode == TestModes.Random)
            {
                _automation.Flow.Add("10.0", false);
                _automation.Flow.Add("20.0", false);                

                if (DataSet <= 2)
                {
                    _automation.Flow.Add("30.0", false);
                }

                _automation.Flow.Add("50.0", false);
                _automation.Flow.Add("60.0", false);
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Holds the result of this instance only; each new run starts at true.
        /// </summary>
        private bool _passed = true;
        #endregion
    }
}
