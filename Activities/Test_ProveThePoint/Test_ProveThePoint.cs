using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Imagine.Activities.ProveThePoint;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_ProveThePoint
{
    /// <summary>
    /// This is a Test Suite for Prove The Point Activity. 
    /// It contains test cases for: 
    ///                                          Highlight Key Sentence/Phrase
    ///                                          Understand Author's Main Reasons    
    /// </summary>

    [AutomationModeAttribute(TestModes.InteractiveMode, true)]
    [AutomationActivityTest]
    [AutomationMode(TestModes.ConfiguredMode, true)]
    public class Test_ProveThePoint : ProveThePoint.ProveThePoint
    {
        #region Properties
        /// <summary>
        /// Reference to the automation interface 
        /// </summary>

        protected readonly IAutomation _automation;

        private readonly IAutomationDetector _automationDetector;

       /// <summary>
       /// Logger of the activity 
       /// </summary>

        private ILogger _logger;

        /// <summary>
        /// A boolean to let lets go
        /// </summary>

        private bool _letsGo
        {
            // Ending the test is stored on the automation, not in this class, so any code that
            // sets EndTest is seen here too.
            get { return _automation.EndTest; }
            set { _automation.EndTest = value; }
        }

        /// <summary>
        /// Keep track of the current interaction of the activity
        /// </summary>

		private int _currentInteraction = -1;

        /// <summary>
        /// Counts the clicks on the hint button
        /// </summary>
		private int _clickTheHintAgain;

        /// <summary>
        /// Keep track of the question number which is equal to the number of the CorrectHighlightState or CorrectAddReasonState
        /// </summary>
		private int _questionNumber;

        /// <summary>
        /// Keep track of the hint state
        /// </summary>
		private int _hintState;

        /// <summary>
        /// Keep track of the hint state for the reasons
        /// </summary>
		private int _hintState_reasons;

        /// <summary>
        /// Offset of the character to click on within the key phrase
        /// </summary>

		private int _thisIsToMakeTelberioHappy;

        /// <summary>
        ///(_mousePressed) indicates that the mouse is pressed when click on a sprite. After clicking, this flag changes to false 
        /// </summary>

		private bool _mousePressed;

        /// <summary>
        ///(_mouseWalkDone) indicates that the mouse time is up when the walk-to-point method gets called. 
        /// </summary>

		private bool _mouseWalkDone;

        /// <summary>
        /// This flag indicates that a check will be clicked
        /// </summary>

		private bool _clickOnTheCheck;

        /// <summary>
        /// Indicates that the first question is being answered
        /// </summary>

		private bool _firstQuestion = true;

        /// <summary>
        /// Indicates that the current question is to be answered correctly
        /// </summary>

		private bool _dataDrivenAnswer = true;

        /// <summary>
        /// Index of the randomly picked incorrect reason
        /// </summary>

		private int incorrectAnswerReason;

        /// <summary>
        ///This flag indicates whether the test passed
        /// </summary>

		private bool _passed = true;

        /// <summary>
        /// This is the randomizer for the incorrect highlight state
        /// </summary>

		private Random _sentenceToUse = new Random();

        /// <summary>
        /// This flag indicates that we want to use hints when the question is wrong,  
        /// </summary>

		private bool _useHintsForIncorrectMode;

        /// <summary>
        /// This is the randomizer for the incorrect add reasoning state
        /// </summary>

		private Random _phraseToUse = new Random();

        /// <summary>
        /// Keeps track of the steps of dragging a reason: picking it, walking it to the drop zone, done
        /// </summary>

		private int _walkToPointCounter;


        /// <summary>
        /// Indicates that the reasons of the current question are done with, so the next question can be used
        /// </summary>

		private bool _areWeDoneClickingOnReasons;

        /// <summary>
        /// Index of the reason to drag
        /// </summary>

		private int _answerReason;

        /// <summary>
        /// The two values below are defining the beginning of the mouse with _beginPoint and end of the mouse with _endPoint
        /// </summary>

		private Point _beginPoint;

		private Point _endPoint;

        /// <summary>
        /// Script values passed to the automation
        /// </summary>
        private Dictionary<string, object> listScriptString;

        /// <summary>
        /// Keep track of the time in order to make sure not clicking on mouse too fast, more than 1.5 seconds
        /// </summary>
        
        private DateTime _startTime;

        /// <summary>
        /// DateTime is necessary to keep track of the time  between mouse events
        /// The waitTimeBeforeAction is in milliseconds and it prevents the mouse from jumping around on the screen
        /// _started stored the time when the program started
        /// </summary>

        private readonly IDateTime _dateTime;

       
        /// <summary>
        /// _printDebug is an undocumented flag that allows for additional information about states
        /// </summary>
 
        private bool printDebug;

        /// <summary>
        /// posted is set to true once the final result has been posted.
        /// </summary>

        private bool posted;

        /// <summary>
        /// Time the test started
        /// </summary>
        private DateTime _started = DateTime.Now;

        /// <summary>
        /// Default time between mouse events
        /// </summary>
        private int waitTimeBeforeAction = 1500;

        #endregion

        #region Constructor
        public Test_ProveThePoint(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector, IDateTime dateTime,
            ISelectableTextFactory paragraphTextFactory) : base(dependencies, paragraphTextFactory)
        {
            _automation = auto;
            _automationDetector = automationDetector;
            this._logger = dependencies.Logger;
            // The automation is set up before its state is reset and before any flow is
            // registered.
            _automation.SetupAutomation(this, true);
            _automation.State = 0;
            _dateTime = dateTime;
            _started = _dateTime.Now;
            // setFlow runs last because it logs through _logger and reads the test mode, so both
            // the logger and the automation must be set up before it.
            setFlow();
        }
        #endregion

        #region States
         
        /// <summary>
        /// Shows the splash screen, sets up the script and the instruction audio
        /// </summary>
        [StateAttribute(StateManagerState.Splash)]
        public void SplashState()
        {
            // Every state first asks whether the run should end. If so, it hands over to LetsGo
            // and skips both the base activity and the test logic.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                
                // The base state runs in its own try, so an error inside the activity is logged as
                // an activity error and the test step below still runs. Errors in the test logic
                // are logged separately as automation errors.
                try
                {
                    base.SplashState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Call the Automation.VerifyFlow in every state
                        _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                        //////////////////////////////////////////////////// begin - my own logic
                        
                        if (printDebug)
                        {
                            // to get the verbose flag in Unity as true and onto the Pebble.log file
                            _automation.Verbose = true;
                            _automation.Controller.CreateGrid(this);

                            // controller automation create mouse indicator allows the grid automation to show the path where the mouse moves.
                            _automation.Controller.CreateMouseIndicator(this);
                        }

                        // use the script when there is one and the test type is not a sequence
                        if (_automation.Script != null && ((_automation.TestType & TestTypes.Sequence) != TestTypes.Sequence))
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script NOT NULL", false);
                            listScriptString = _automation.Script;

                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script IS NULL", false);
                        }

                        if (_automation.TestMode == TestModes.DataDrivenMode)
                        {
                            if (listScriptString != null && listScriptString.Count > 1 && printDebug)
                            {
                                _logger.Warning("@@@@ DEBUG @@@@ - listScriptString.Count = (" + listScriptString.Count + ")");
                                _logger.Info("@@@@ DEBUG @@@@ - testMode = (" + _automation.TestMode + ")", false);
                            }
                        }
                        else if (printDebug)
                            _logger.Warning("**** DEBUG ****" + " listScriptString = null");

                        // The instruction audio is set up only outside GUI mode.
                        if (!_automationDetector.IsGUIMode)
                        {
                            this.InitializeAudio("instruct11", AudioType.Instructor, AudioRequirement.Mandatory, true);
                        }
                        //////////////////////////////////////////////////// end - my own logic
                        break;

                }
            }

            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        /// <summary>
        /// Displays the paragraph and possibly some reasons
        /// </summary>

        [StateAttribute(StateManagerState.ReadParagraph)]
        public void ReadParagraphState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = this.StateManager.Interaction;

                try
                {
                    base.ReadParagraphState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                        break;

                    // The first time interaction 4 is reached, only the flag is cleared and the
                    // question number stays at 0. After that, it advances only once the reasons
                    // for the current question are marked done, so repeated visits do not skip
                    // questions.
                    case 4:
                        if (_firstQuestion)
                            _firstQuestion = false;

                        else
                            // this extra if statement prevents the program from moving on to the next question before all four questions are done with.
                            if (_areWeDoneClickingOnReasons)
                        {
                            _questionNumber++;
                            _areWeDoneClickingOnReasons = false;
                        }

                        // In DataDrivenMode, the answer for each question comes from the data. The
                        // screens expected for a correct answer (4.0, 8.0) or a wrong one (5.0,
                        // 6.0, 9.0, 10.0) are added to the flow the first time they are needed.
                        // The ContainsKey guard keeps later questions from adding a key already
                        // present.
                        if (_automation.TestMode == TestModes.DataDrivenMode)
                        {
                            if (_automation.GetAnswer(_questionNumber.ToString()))
                            {
                                _dataDrivenAnswer = true;
                                if (!_automation.Flow.ContainsKey($"4.0"))
                                    _automation.Flow.Add($"4.0", false);
                                if (!_automation.Flow.ContainsKey($"8.0"))
                                    _automation.Flow.Add($"8.0", false);
                                if (!_automation.Flow.ContainsKey($"8.0"))
                                    _automation.Flow.Add($"8.0", false);
                            }
                            else
                            {
                                _dataDrivenAnswer = false;
                                if (!_automation.Flow.ContainsKey($"5.0"))
                                    _automation.Flow.Add($"5.0", false);
                                if (!_automation.Flow.ContainsKey($"6.0"))
                                    _automation.Flow.Add($"6.0", false);
                                if (!_automation.Flow.ContainsKey($"9.0"))
                                    _automation.Flow.Add($"9.0", false);
                                if (!_automation.Flow.ContainsKey($"10.0"))
                                    _automation.Flow.Add($"10.0", false);
                            }
                        }
                        if (printDebug)
                            _logger.Warning($" ----- State 2 - Call clickOnCheckButton ----- ");
                        // The check is clicked only while the ready button is enabled. Otherwise
                        // this frame does nothing.
                        if (Test_readyButton.IsEnabled)
                            clickOnCheckButton();
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        /// <summary>
        /// Highlights a key sentence
        /// </summary>

        [StateAttribute(StateManagerState.Highlight)]
        public void HighlightState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                this._currentInteraction = this.StateManager.Interaction;

                try
                {
                    base.HighlightState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                        break;

                    case 2:
                        // At interaction 2 the highlight attempt starts over: the check flag is
                        // cleared and the wait timer restarted, so the phrase click waits the full
                        // delay.
                        this._clickOnTheCheck = false;
                        _startTime = _dateTime.Now;
                        break;

                    case 4:
                        // The phrase is clicked first. Once it has been released, _clickOnTheCheck
                        // is set and later frames click the check button instead.
                        if (!_clickOnTheCheck)
                            clickOnKeyPhrase();
                        if (printDebug)
                            _logger.Warning($" ----- State 3 - Call clickOnCheckButton ----- ");
                        if (_clickOnTheCheck)
                            clickOnCheckButton();
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        /// <summary>
        /// Shows feedback mentioning the clicked sentence is correct
        /// </summary>

        [StateAttribute(StateManagerState.CorrectHighlight)]
        public void CorrectHighlightState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = this.StateManager.Interaction;

                try
                {
                    base.CorrectHighlightState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Call the Automation.VerifyFlow in every state
                        _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                        break;

                    case 1:
                        // this state is expected only when the question is to be answered correctly
                        if (_automation.TestMode == TestModes.ConfiguredMode || !_dataDrivenAnswer)
                        {
                            _logger.Error($"Test FAILED in TestMode = {_automation.TestMode}. State = {this.StateManager.State}  -- Dataset = {DataSet} -- This state should never be used in this test mode.  ");
                            _passed = false;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        /// <summary>
        /// Shows feedback mentioning the clicked sentence is wrong
        /// </summary>

        [StateAttribute(StateManagerState.IncorrectHighlight)]
        public void IncorrectHighlightState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = this.StateManager.Interaction;

                try
                {
                    base.IncorrectHighlightState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Call the Automation.VerifyFlow in every state
                        _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                        break;

                    case 4:
                        clickOnHintButton();
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        /// <summary>
        /// Shows too many incorrect message
        /// </summary>

        [StateAttribute(StateManagerState.TooManyIncorrectHighlight)]
        public void TooManyIncorrectHighlightState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = this.StateManager.Interaction;

                try
                {
                    base.TooManyIncorrectHighlightState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Call the Automation.VerifyFlow in every state
                        _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                        break;

                    case 4:
                        // The timer is restarted here so the check click at interaction 5 waits
                        // the full delay.
                        _startTime = _dateTime.Now;
                        break;

                    case 5:
                        clickOnCheckButton();
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        /// <summary>
        /// Dragging the answer to the reason drop zone
        /// </summary>

        [StateAttribute(StateManagerState.AddReason)]
        public void AddReasonState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                this._currentInteraction = this.StateManager.Interaction;

                try
                {
                    base.AddReasonState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Call the Automation.VerifyFlow in every state
                        _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                        break;

                    // A new reason attempt starts here: the drag steps, check flag and hint
                    // counters are reset so the drag starts again from picking a reason.
                    case 3:
                        _walkToPointCounter = 0;
                        _clickOnTheCheck = false;
                        _useHintsForIncorrectMode = false;
                        _clickTheHintAgain = 0;
                        break;

                    case 5:
                        if (!_clickOnTheCheck)
                            dragReason();
                        else
                        {
                            if (printDebug)
                                _logger.Warning($" ----- State 7 - Call clickOnCheckButton ----- ");
                            clickOnCheckButton();
                        }
                        break;

                    // Every interaction other than 0, 3 and 5 marks the reasons as done. This lets
                    // the next ReadParagraph advance to the next question.
                    default:
                        // setting  _areWeDoneClickingOnReasons to true so that the question can be changed
                        _areWeDoneClickingOnReasons = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        /// <summary>
        /// Shows feedback mentioning that the correct (key phrase, reason) were used
        /// </summary>

        [StateAttribute(StateManagerState.CorrectAddReason)]
        public void CorrectAddReasonState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                this._currentInteraction = this.StateManager.Interaction;

                try
                {
                    base.CorrectAddReasonState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Call the Automation.VerifyFlow in every state
                        _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                        break;

                    case 1:
                        // this state is expected only when the question is to be answered correctly
                        if (_automation.TestMode == TestModes.ConfiguredMode || !_dataDrivenAnswer)
                        {
                            _logger.Error($"Test FAILED in TestMode = {_automation.TestMode}. State = {this.StateManager.State}  -- Dataset = {DataSet} -- This state should never be used in this test mode.  ");
                            _passed = false;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        /// <summary>
        /// Shows feedback mentioning that the correct (key phrase, reason) were not used
        /// </summary>

        [StateAttribute(StateManagerState.IncorrectAddReason)]
        public void IncorrectAddReasonState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                this._currentInteraction = this.StateManager.Interaction;

                try
                {
                    base.IncorrectAddReasonState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Call the Automation.VerifyFlow in every state
                        _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                        break;

                    case 3:
                        _walkToPointCounter = 0;
                        _clickOnTheCheck = false;
                        _useHintsForIncorrectMode = false;
                        _clickTheHintAgain = 0;
                        // The wait timer also restarts so the hint click after this feedback waits
                        // the full delay.
                        _startTime = _dateTime.Now;
                        break;

                    case 5:
                        clickOnHintButton_forReason();
                        break;

                    case 4:
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        /// <summary>
        /// Shows too many incorrect message
        /// </summary>

        [StateAttribute(StateManagerState.TooManyIncorrectAddReason)]
        public void TooManyIncorrectAddReasonState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                this._currentInteraction = this.StateManager.Interaction;

                try
                {
                    base.TooManyIncorrectAddReasonState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Call the Automation.VerifyFlow in every state
                        _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                        break;

                    case 6:
                        // The timer is restarted here so the check click at interaction 7 waits
                        // the full delay.
                        _startTime = _dateTime.Now;
                        break;

                    case 7:
                        clickOnCheckButton();
                        break;
                    // All other interactions reset the per-question state. Because _firstQuestion
                    // is set back to true, the next ReadParagraph interaction 4 clears the flag
                    // instead of advancing the question number.
                    default:
                        _hintState = 0;
                        _hintState_reasons = 0;
                        _thisIsToMakeTelberioHappy = 0;
                        this._clickOnTheCheck = false;
                        _firstQuestion = true;
                        _mousePressed = false;
                        _mouseWalkDone = false;
                        _useHintsForIncorrectMode = false;
                        incorrectAnswerReason = 0;
                        _walkToPointCounter = 0;
                        _storeThewrongAnswer_Reason = "";
                        _answerReason = 0;
                        _areWeDoneClickingOnReasons = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        /// <summary>
        /// Outros state
        /// </summary>

        [StateAttribute(StateManagerState.Outro)]
        public void OutroState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = this.StateManager.Interaction;

                try
                {
                    base.OutroState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Call the Automation.VerifyFlow in every state
                        _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                        break;

                    // The result is checked against the flow and posted only on the first visit.
                    // Any later visit only ends the activity.
                    case 3:

                        //The final result is verified and posted once, after that the activity is ended.
                        if (!posted)
                        {
                            // The final pass keeps any failure already recorded, and
                            // VerifyFlowAtEnd may also turn it into a failure.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            posted = true;


                            if (printDebug)
                                _logger.Info($"<><><><><><><><><><> Final state, exiting program - State: ({this.StateManager.State}) Interaction: ({this.StateManager.Interaction})");
                                
                            _logger.Info($" [*][*][*][*][*][*]  Final Result = ({_passed}), Dataset = ({DataSet}), Test mode: ({_automation.TestMode}) [*][*][*][*][*][*]");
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
                _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
            }
        }
        #endregion

        #region Custom Methods
        /// <summary>
        /// Stores the text of the last wrong reason, so that the same wrong reason is not picked twice in a row
        /// </summary>
        
		private string _storeThewrongAnswer_Reason = "";

        /// <summary>
        /// Sets the order and flow of states
        /// </summary>
        private void setFlow()
        {
            _logger.Info($">>>>>>>>>>>>>>>>>>>>>>>> Set Flow, Dataset: ({DataSet}), Mode: ({_automation.TestMode}) <<<<<<<<<<<<<<<<<<<<<<<<<<");
            // These states are expected in every mode. The mode-specific ones are added below: the
            // correct-answer screens for InteractiveMode and the incorrect and too-many-incorrect
            // screens for ConfiguredMode. DataDrivenMode adds its own per question in
            // ReadParagraphState.
            _automation.Flow.Add($"1.0", false);
            _automation.Flow.Add($"2.0", false);
            _automation.Flow.Add($"3.0", false);
            _automation.Flow.Add($"7.0", false);          
            _automation.Flow.Add($"11.0", false);
            if (_automation.TestMode == TestModes.InteractiveMode)
            {
                _automation.Flow.Add($"4.0", false);
                _automation.Flow.Add($"8.0", false);
            }
            if (_automation.TestMode == TestModes.ConfiguredMode)
            {
                _automation.Flow.Add($"5.0", false);
                _automation.Flow.Add($"6.0", false);
                _automation.Flow.Add($"9.0", false);
                _automation.Flow.Add($"10.0", false);
            }              
        }
        /// <summary>
        /// Clicks on the Check Button
        /// </summary>
        private void clickOnCheckButton()
        {
            if (printDebug)
                _logger.Warning($" ======clickOnCheckButton====== ");
            // Each click spans two calls. One call presses the button on the sprite, and the next
            // call sees it held and releases it. _startTime is reset on release so the next action
            // waits waitTimeBeforeAction again.
            if (_automation.Controller.IsMouseButtonPressed(0))
            {
                if (printDebug)
                    _logger.Warning($" ------  ==clickOnCheckButton== Release the mouse button------ ");


                _automation.Controller.ReleaseMouseButton(0, true);
                _startTime = _dateTime.Now;

                // In ConfiguredMode, and for a wrongly answered data-driven question, the next
                // highlight must be clicked again, so the check flag is cleared. The hint state
                // decides whether the hint button is pressed again.
                if (_automation.TestMode == TestModes.ConfiguredMode || !_dataDrivenAnswer)
                {
                    this._clickOnTheCheck = false;
                    if (_useHintsForIncorrectMode)
                    {
                        //This is to prevent the extra click taking place on the hint button
                        if (_clickTheHintAgain == 1)
                        {
                            _hintState = 0;
                        }
                        else
                            _hintState = 2;
                    }
                }
            }
            else
            {
                if (printDebug)
                    _logger.Warning($" ------  ==clickOnCheckButton== ------ Click on the ready button sprite ------ ");

                //Clicks if there is a delay of a waitTimeBeforeAction
                if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTimeBeforeAction)
                    _automation.Controller.ClickOnSprite(Test_readyButton, true, 0, 0, 0, 10, null);
            }
        }
        /// <summary>
        /// Clicks on the hint button
        /// </summary>
        private void clickOnHintButton()
        {
            if (printDebug)
                _logger.Warning($" ======clickOnHintButton====== ");
            
      
            // State 0 presses and releases the hint button. State 1 then answers the highlight
            // again and clicks the check. Any other value, such as the 2 set in
            // clickOnCheckButton, does nothing.
            switch (_hintState)
			{
                case 0:
                    this._useHintsForIncorrectMode = true;
                    if (_automation.Controller.IsMouseButtonPressed(0))
                    {
                        if (printDebug)
                            _logger.Warning($" clickOnHintButton @@@@@@-----  ==clickOnHintButton== Release the mouse button------ ");

                        // Release the mouse button
                        _automation.Controller.ReleaseMouseButton(0, true);
                        _startTime = _dateTime.Now;
                        _hintState = 1;

                        //This is to prevent the extra click taking place on the hint button
                        _clickTheHintAgain++;
                    }
                    else
                    {
                        //Clicks if there is a delay of a waitTimeBeforeAction in second or more
                        if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTimeBeforeAction)
                            _automation.Controller.ClickOnSprite(Test_hintButton, true, 0, 0, 0, 10, null);
                    }
                    break;

                case 1:
                    if (printDebug)
                        _logger.Warning($" clickOnHintButton @@@@@@----- Call clickOnKeyPhrase -----Test mode:({_automation.TestMode})) ");
                    if (!_clickOnTheCheck)
                        clickOnKeyPhrase();
                    if (_clickOnTheCheck)
                    {
                        if (printDebug)
                            _logger.Warning($" ----- Method clickOnKeyPhrase - Call clickOnCheckButton ----- ");
                        clickOnCheckButton();
                    }
                    break;
            }       
        }
        /// <summary>
        /// Clicks on the hint button for reasons
        /// </summary>
        private void clickOnHintButton_forReason()
        {
            if (printDebug)
                _logger.Warning($" ======clickOnHintButton_forReason====== ");

            // This works like clickOnHintButton but for reasons. State 0 clicks the hint button
            // and state 1 drags a reason. The state is reset to 0 only in the default branch of
            // TooManyIncorrectAddReasonState.
            switch (_hintState_reasons)
            {
                case 0:
                    if (_automation.Controller.IsMouseButtonPressed(0))
                    {
                        if (printDebug)
                            _logger.Warning($" clickOnHintButton_forReason @@@@@@-----  Release the mouse button------ ");

                        // Release the mouse button
                        _automation.Controller.ReleaseMouseButton(0, true);
                        _hintState_reasons = 1;
                        _startTime = _dateTime.Now;
                    }
                    else
                    {
                        //Clicks if there is a delay of a waitTimeBeforeAction in second or more
                        TimeSpan compareTime = (_dateTime.Now - _startTime);
                        if (compareTime.TotalMilliseconds > waitTimeBeforeAction)
                            _automation.Controller.ClickOnSprite(Test_hintButton, true, 0, 0, 0, 10, null);
                    }

                    break;

                case 1:
                    if (printDebug)
                        _logger.Warning($" clickOnHintButton_forReason @@@@@@----- Call dragReason -----Test mode:({_automation.TestMode}) ");
                    // The drag starts only after the usual wait since the hint button was
                    // released, keeping the pace of the drag steady between runs.
                    if (!_clickOnTheCheck)
                    {
                        // this delay is to make sure the speed of dragging the reason stays constant in the virtual testing environment with Sikuli automation
                        if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTimeBeforeAction)
                            dragReason();
                    }
                    else
                    {
                        if (printDebug)
                            _logger.Warning($" ----- Method clickOnHintButton_forReason - Call clickOnCheckButton ----- ");
                        clickOnCheckButton();
                    }
                    break;
            }        
        }
        private void clickOnKeyPhrase()
        {
            // extract the text to be used together with the data file  
            var paragraphText = Test_paragraphText.TextObject.GetText();
            // _questionNumber indexes Test_data directly, so it must stay below the number of
            // questions in the data.
            var currentQuestion = Test_data[_questionNumber];

            var expectedAnswer = currentQuestion.CorrectChoice;

            // the phrase to click on, the index of the chosen phrase and the letter to click on
            var _answerPhrase = "";
            var indexAnswer = 0;
            string _letterToClickOn = "";
            Point _CLickPoint;
            _CLickPoint = new Point();

            // In InteractiveMode, or when the data asks for a correct answer, the expected phrase
            // is used. The next block picks a wrong phrase instead for ConfiguredMode or a wrongly
            // answered data question.
            if (_automation.TestMode == TestModes.InteractiveMode || _dataDrivenAnswer)
            {
                _answerPhrase = expectedAnswer;
                if (printDebug)
                {
                    _logger.Warning($" ------ ==clickOnKeyPhrase== Number of sentence/phrase choices: ({currentQuestion.Choices.Count}) for test mode ({_automation.TestMode})------ ");
                    _logger.Warning($" ------ ==clickOnKeyPhrase==   Correct answer key phrase: ({expectedAnswer}) for test mode ({_automation.TestMode})------ ");
                }
            }
            if (_automation.TestMode == TestModes.ConfiguredMode || !_dataDrivenAnswer)
            {
                // The loop draws at random until it gets a choice different from the correct one.
                // It only ends if the question has at least one choice whose text differs from
                // CorrectChoice.
                do
                {
                    indexAnswer = _sentenceToUse.Next(0, currentQuestion.Choices.Count);
                } while (expectedAnswer.ToString() == currentQuestion.Choices[indexAnswer].ToString());
                _answerPhrase = currentQuestion.Choices[indexAnswer].ToString();
            }

            if (printDebug)
            {
                _logger.Warning($" ======clickOnKeyPhrase====== ");
                _logger.Warning($" ------ ==clickOnKeyPhrase== Number of sentence/phrase choices: ({currentQuestion.Choices.Count}) for test mode ({_automation.TestMode})------ ");
            }

           
            // capture the position of the character before the last one in the key phrase
            // this is particularly useful since there are many reasons and there is no need to create a dictionary with the answers and their position.
            _thisIsToMakeTelberioHappy = _answerPhrase.Length - 2;

            // This only feeds the debug log. It throws if the phrase is shorter than 2 characters,
            // so the data must never hold such a phrase.
            _letterToClickOn = _answerPhrase[_answerPhrase.Length - 2].ToString();
            // The click target is the second-to-last character of the chosen phrase: the phrase's
            // start index in the paragraph plus its length minus 2. For example, a 20-character
            // phrase starting at index 100 gives character position 118. This needs the phrase to
            // be at least 2 characters long and to appear in the paragraph text exactly as stored
            // in the data.
            Point clickPoint = Test_paragraphText.TextObject.ConvertPositionToLocation(Test_paragraphText.TextObject.GetText().IndexOf(_answerPhrase) + _thisIsToMakeTelberioHappy) + Test_paragraphText.Location;
            // The point is moved 12 units down from the location returned for the character, so
            // the click lands on the glyph rather than on its edge.
            _CLickPoint = new Point(clickPoint.X, clickPoint.Y + 12);

            // This IF checks to see if the mouse was clicked;
            if (_automation.Controller.IsMouseButtonPressed(0))
            {
                if (printDebug)
                    _logger.Warning($" ------  == clickOnKeyPhrase == Release the mouse button------ ");

                // the left button is released after the click
                _automation.Controller.ReleaseMouseButton(0, true);

                this._clickOnTheCheck = true;
                _startTime = _dateTime.Now;
            }
            else
            {
                //Clicks if there is a delay of a waitTimeBeforeAction in second or more
                if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTimeBeforeAction)
                {
                    if (printDebug)
                        _logger.Warning($" ------ ==clickOnKeyPhrase== Number of letters in the phrase: ({_thisIsToMakeTelberioHappy}) ## Letter to click on = ({_letterToClickOn}) ## _answerPhrase (++ {_answerPhrase} ++) ------ ");

                    _automation.Controller.ClickOnPoint(_CLickPoint, null, 0);
                } 
            }
        }
        /// <summary>
        /// Drags a reason onto the reason drop zone. The reason is picked first, then clicked and walked to the drop zone, where the mouse is released.
        /// </summary>

        private void dragReason()
        {
            // extract the texts
            var currentQuestion = Test_data[_questionNumber];
            var expectedAnswer = currentQuestion.CorrectReason;

            // The drop target is the centre of the drop zone. For example, X 100 with Width 200
            // gives 200, using integer division.
            _endPoint = new Point(Test_reasonDropZone.X + (Test_reasonDropZone.Width / 2), Test_reasonDropZone.Y + (Test_reasonDropZone.Height / 2));

            int i = 0;

            if (printDebug)
            {
                _logger.Warning($" ======dragReason======");
                _logger.Warning($" ------  ==dragReason== Number of reasons : ({Test_reasonTexts.Count.ToString()}) ------ ");
            }


            switch (_walkToPointCounter)
            {
                // determine the choice to be picked
                case 0:
                    if (printDebug)
                    {
                        _logger.Warning($" ------  ==dragReason== Case 0  ------");
                        _logger.Warning($" ------  ==dragReason== Pick the answer ------ ");
                    }

                    // pick the correct reason
                    if (_automation.TestMode == TestModes.InteractiveMode || _dataDrivenAnswer)
                    {
                        // The loop does not break, so if two reasons share the correct text, the
                        // last matching index wins. If none match, _answerReason keeps its
                        // previous value.
                        for (i = 0; i < Test_reasonTexts.Count; i++)
                        {
                            if (expectedAnswer.ToString() == Test_reasonTexts[i].GetText().ToString())
                                _answerReason = i;
                        }
                    }
                    // pick an incorrect reason
                    if (_automation.TestMode == TestModes.ConfiguredMode || !_dataDrivenAnswer)
                    {
                        // Pick a reason that is not correct
                        do
                        {
                            incorrectAnswerReason = _phraseToUse.Next(0, Test_reasonTexts.Count);
                            // This is to prevent the same answer from being displayed after a wrong answer is selected
                        } while (expectedAnswer.ToString() == Test_reasonTexts[incorrectAnswerReason].GetText().ToString() || _storeThewrongAnswer_Reason == Test_reasonTexts[incorrectAnswerReason].GetText().ToString());

                        _answerReason = incorrectAnswerReason;
                        // The text is kept, not the index, so the same wrong reason is skipped on
                        // the next incorrect attempt even if the reason order changes.
                        _storeThewrongAnswer_Reason = ((Test_reasonTexts[_answerReason].GetText()).ToString());

                        if (printDebug)
                            _logger.Warning($" ------  Wrong answer index: ('{_answerReason}') ------ ");
                    }
                    // Picking the reason and starting the drag happen on separate calls, so the
                    // choice is made once per drag and not on every frame.
                    _walkToPointCounter = 1;
                    break;

                // click on the object until it has been completely walked
                case 1:
                    if (printDebug)
                        _logger.Warning($" ------  ==dragReason== Case 1  ------");

                    // The first call presses the mouse on the reason sprite and records the press
                    // point. Later calls only walk it, so the sprite is never clicked twice during
                    // one drag.
                    if (!_mousePressed && !_mouseWalkDone)
                    {
                        _beginPoint = _automation.Controller.ClickOnSprite(Test_reasonTexts[_answerReason], true, 0, 0, 0, 10, null);
                        if (printDebug)
                            _logger.Warning($" ------  ==dragReason== Clicked on the reason ------ ");

                        _mousePressed = true;
                        _mouseWalkDone = false;
                    }
                    else
                    {
                        // WalkToPoint moves the mouse from _beginPoint toward _endPoint, 40 units
                        // per call, updating _beginPoint by reference. The release happens only on
                        // the call where it reports arrival, so the drag keeps the button held
                        // across frames until the reason reaches the drop zone.
                        if ((_mousePressed && !_mouseWalkDone) && (_automation.Controller.WalkToPoint(ref _beginPoint, _endPoint, 40, true)))
                        {
                            this._mouseWalkDone = false;
                            this._mousePressed = false;

                            // the left button is released after the walk has occurred
                            _automation.Controller.ReleaseMouseButton(0, true);

                            this._clickOnTheCheck = true;
                            if (printDebug)
                                _logger.Warning($" ------  ==dragReason== Released the mouse after walk-to-point is finished ------ ");

                            //exit the case
                            _walkToPointCounter = 2;
                        }
                    }
                    break;
            }
        }
        #endregion
    }
}
