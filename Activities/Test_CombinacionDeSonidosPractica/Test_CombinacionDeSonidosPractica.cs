/*
 * Drives the activity automatically as a test. It subclasses the activity and hides each state
 * handler with `new`. Every handler first asks `_automation` whether to end, and calls `LetsGo` if
 * so. Otherwise it runs the base handler inside its own try/catch, then scripts mouse input for
 * the current interaction through `_automation.Controller`. The LISTENING step decides, by test
 * mode, whether the round should be answered right or wrong. WAITING_FOR_INPUT steps through a
 * three-phase click cycle tracked in `_automation.State` and paced by `_startTime`.
 * AssessmentFinish checks the submitted answer, and ActivityEnd posts the combined pass/fail
 * result once.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.CombinacionDeSonidosPractica;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Cursors;
using Imagine.Interface.Factory;
using Imagine.Interface.Localization;
using Imagine.Interface.Primitives;
using Imagine.Interface.Recording;
using Imagine.Interface.Sprites;
using Imagine.Activities;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Test_CombinacionDeSonidosPractica
{
    /// <summary>
    /// Each AutomationModeAttribute pairs a test mode with the language it runs in. Every mode
    /// listed here passes true as the third argument. TEST_FINISH and TEST_MODE_INCORRECT are not
    /// named in the LISTENING branch, so they always take the wrong-answer path.
    /// </summary>
    [AutomationActivityTestAttribute]
    [AutomationModeAttribute(TestModes.TEST_FINISH,QuaviTix.Language.English,true)]
    [AutomationModeAttribute(TestModes.TEST_MODE_1,QuaviTix.Language.Spanish,true)]
    [AutomationModeAttribute(TestModes.TEST_MODE_2B,QuaviTix.Language.English,true)]
    [AutomationModeAttribute(TestModes.TEST_MODE_2BC,QuaviTix.Language.English,true)]
    [AutomationModeAttribute(TestModes.TEST_MODE_3,QuaviTix.Language.Spanish,true)]
    [AutomationModeAttribute(TestModes.TEST_MODE_DEFAULT,QuaviTix.Language.Spanish,true)]
    [AutomationModeAttribute(TestModes.TEST_MODE_INCORRECT,QuaviTix.Language.English,true)]
    [AutomationModeAttribute(TestModes.TEST_MODE_LEVEL_UP,QuaviTix.Language.Spanish,true)]
    public class Test_CombinacionDeSonidosPractica : CombinacionDeSonidosPractica.CombinacionDeSonidosPractica
    {
        #region Variables
        /// <summary>
        /// Copy of StateManager.Interaction taken before the base handler runs. The switch then
        /// acts on the interaction current on entry, even if the base call changes
        /// StateManager.Interaction.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Index into test_audioBtnList of the button to submit in WAITING_FOR_INPUT step 1. It is
        /// set in LISTENING to the correct button or to a deliberately wrong one.
        /// </summary>
        private int _chooseAudioBtn = 0;
        /// <summary>
        /// Next audio button to preview. It is post-incremented on each preview click and reset to
        /// 0 once it reaches 3 on a release.
        /// </summary>
        private int _cycleThroughAudioButtons = 0;
        /// <summary>
        /// Counts LISTENING rounds that chose the correct answer. TEST_MODE_2B stops answering
        /// correctly after 1 and TEST_MODE_2BC after 2.
        /// </summary>
        private int _correctAnswerCount = 0;
        /// <summary>
        /// Answer-check result. It starts true, only AssessmentFinish sets it false, and it is
        /// passed through VerifyFlowAtEnd before posting.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Set after the first PostFinalResult so later INTERACTION_FINISH calls only call
        /// AutomationLetsGo.
        /// </summary>
        private bool _posted = false;
        readonly IAutomation _automation = null;
        readonly ILogger _logger = null;
        /// <summary>
        /// Set in LISTENING and read in AssessmentFinish to decide whether the submitted button
        /// must equal test_correctBtn or must differ from it.
        /// </summary>
        bool _correctAnswerExpected = true;
        /// <summary>
        /// Receives _automation.Script at ACTIVITY_START only when a script exists and the
        /// NEW_SCRIPTING bit is clear.
        /// </summary>
        Dictionary<string,object> listScriptString;
        /// <summary>
        /// Current pointer position during DragCars. WalkToPoint moves it by ref toward
        /// _endingPoint.
        /// </summary>
        private Point _startingPoint;
        private Point _endingPoint;
        readonly IAutomationDetector _automationDetector;
        /// <summary>
        /// Time of the last release or LISTENING step. Clicks in WAITING_FOR_INPUT wait until more
        /// than 600 ms have passed since it.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Injected clock. All timing goes through it rather than DateTime.Now.
        /// </summary>
        readonly IDateTime _dateTime;

        #endregion

        #region Constants

        #endregion

        #region Constructors
        /// <summary>
        /// Wires the activity to the automation framework. SetupAutomation receives this instance
        /// before the grid and mouse indicator are created on it.
        /// </summary>
        public Test_CombinacionDeSonidosPractica(ActivityDependencies dependencies,
            IProgressDotsFactory progressDotsFactory,
            IAutomation auto, IAutomationDetector automationDetector,
            IDateTime dateTime
            
            ):base(dependencies, progressDotsFactory)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this);
            _automationDetector = automationDetector;
            _dateTime = dateTime;
            // Seeds the pacing timer so any delay check before the first LISTENING step is
            // measured from construction.
            _startTime = _dateTime.Now;
            _automation.Controller.CreateGrid(this);
            _automation.Controller.CreateMouseIndicator(this);
            // Registers the expected flow entries that later VerifyFlow and VerifyFlowAtEnd calls
            // are checked against.
            SetFlow();
        }
        #endregion
        #region Methods
        #region Version
        /// <summary>
        /// Each state handler below follows the same shape: an early exit when automation says to
        /// end, the base handler guarded as a product failure, then scripted input guarded as a
        /// script failure.
        /// </summary>
        [State((int)GameStates.ACTIVITY_START)]
        public new void ActivityStart_State()
        {
            // When the framework reports the activity should end, LetsGo is called and neither the
            // base state nor scripted input runs.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                // The inner catch marks the test failed and ended, but execution continues into
                // the switch below so flow is still verified for this interaction.
                try
                {
                    base.ActivityStart_State();
                }
                catch (Exception exception)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State
                            + ":" + StateManager.Interaction
                            + " due to Product exception : " + exception.Message);
                    _logger.Error(exception.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
				switch(_currentInteraction)
				{
					case(int)GlobalInteractionIDs.INTERACTION_START:
					{
					    _automation.VerifyFlow(StateManager.State, _currentInteraction);
						// The bitwise mask tests whether the NEW_SCRIPTING flag is set in
						// TestType. The script dictionary is kept only for old-style scripting.
						if (_automation.Script != null && 
						    (_automation.TestType & TestTypes.NEW_SCRIPTING) != TestTypes.NEW_SCRIPTING)
            			{
							_logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL",false);
							listScriptString = _automation.Script;
						}
						else 
						{
							_logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL",false);
						}
						break;
					}
                }
			}
            catch (Exception exception)
            {
                // Any exception from the scripted input lands here; it logs the automation step
                // alongside state and interaction, then fails and ends the test.
                _logger.Error("Script error in State: " + StateManager.State 
                    + " Interaction: " + StateManager.Interaction 
                    + " Automation State " + _automation.State + " : "
                    + exception.Message);
                _logger.Error(exception.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Tutorial A needs no input; it only records that its start interaction was reached.
        /// </summary>
        [State((int)CombinacionDeSonidosPractica.CombinacionDeSonidosPractica.GameStates.TUTORIAL_A)]
        public new void TutorialA_State()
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
                    base.TutorialA_State();
                }
                catch (Exception exception)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State
                            + ":" + StateManager.Interaction
                            + " due to Product exception : " + exception.Message);
                    _logger.Error(exception.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
				switch(_currentInteraction)
				{
					case(int)GlobalInteractionIDs.INTERACTION_START:
					{
					    _automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					}
                }
            }
            catch (Exception exception)
            {
                _logger.Error("Script error in State: " + StateManager.State 
                    + " Interaction: " + StateManager.Interaction 
                    + " Automation State " + _automation.State + " : "
                    + exception.Message);
                _logger.Error(exception.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Tutorial B likewise only verifies the start of its flow.
        /// </summary>
        [State((int)CombinacionDeSonidosPractica.CombinacionDeSonidosPractica.GameStates.TUTORIAL_B)]
        public new void TutorialB_State()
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
                    base.TutorialB_State();
                }
                catch (Exception exception)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State
                            + ":" + StateManager.Interaction
                            + " due to Product exception : " + exception.Message);
                    _logger.Error(exception.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
				switch(_currentInteraction)
				{
					case(int)GlobalInteractionIDs.INTERACTION_START:
					{
					    _automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					}
                }
            }
            catch (Exception exception)
            {
                _logger.Error("Script error in State: " + StateManager.State 
                    + " Interaction: " + StateManager.Interaction 
                    + " Automation State " + _automation.State + " : "
                    + exception.Message);
                _logger.Error(exception.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }
        #region Record
        /// <summary>
        /// At RECORDING_AUDIO the record button is pressed on one call and released on the next.
        /// Repeated calls therefore alternate press and release.
        /// </summary>
        [State((int)CombinacionDeSonidosPractica.CombinacionDeSonidosPractica.GameStates.RECORD_SETUP)]
        public new void RecordSetup_State()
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
                    base.RecordSetup_State();
                }
                catch (Exception exception)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State
                            + ":" + StateManager.Interaction
                            + " due to Product exception : " + exception.Message);
                    _logger.Error(exception.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
		        switch(_currentInteraction)
		        {
			        case(int)GlobalInteractionIDs.INTERACTION_START:
			        {
			            _automation.VerifyFlow(StateManager.State, _currentInteraction);
				        break;
			        }
                    case(int)GlobalInteractionIDs.RECORDING_AUDIO://10
			        {
				        // Start Recording and release mouse button
				        if (_automation.Controller.IsMouseButtonPressed())
				        {
    			            _automation.Controller.ReleaseMouseButton();
				        }
				        else
				        {
				            // Pressing the record button starts recording; the release that
				            // follows on the next call completes the click.
				            _automation.Controller.ClickOnSprite(test_recordbtn);
				        }
				        break;
			        }
                }
            }
            catch (Exception exception)
            {
                _logger.Error("Script error in State: " + StateManager.State 
                    + " Interaction: " + StateManager.Interaction 
                    + " Automation State " + _automation.State + " : "
                    + exception.Message);
                _logger.Error(exception.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Handles the QUICK_RECORDING state by delegating to base RecordStart_State; only the
        /// start interaction is verified.
        /// </summary>
        [State((int)CombinacionDeSonidosPractica.CombinacionDeSonidosPractica.GameStates.QUICK_RECORDING)]
        public new void RecordStart_State()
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
                    base.RecordStart_State();
                }
                catch (Exception exception)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State
                            + ":" + StateManager.Interaction
                            + " due to Product exception : " + exception.Message);
                    _logger.Error(exception.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
		        switch(_currentInteraction)
		        {
			        case(int)GlobalInteractionIDs.INTERACTION_START:
			        {
			            _automation.VerifyFlow(StateManager.State, _currentInteraction);
				        break;
			        }
                }
            }
            catch (Exception exception)
            {
                _logger.Error("Script error in State: " + StateManager.State 
                    + " Interaction: " + StateManager.Interaction 
                    + " Automation State " + _automation.State + " : "
                    + exception.Message);
                _logger.Error(exception.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }
        #endregion
        #region Assessment
        /// <summary>
        /// Picks the answer to give at LISTENING, then performs the clicks at WAITING_FOR_INPUT,
        /// one press or release per call.
        /// </summary>
        [State((int)CombinacionDeSonidosPractica.CombinacionDeSonidosPractica.GameStates.ASSESSMENT_START)]
        public new void AssessmentStart_State()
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
                    base.AssessmentStart_State();
                }
                catch (Exception exception)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State
                            + ":" + StateManager.Interaction
                            + " due to Product exception : " + exception.Message);
                    _logger.Error(exception.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
				switch(_currentInteraction)
				{
					case(int)GlobalInteractionIDs.INTERACTION_START:
					{
					    _automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					}
                    case(int)GlobalInteractionIDs.LISTENING:
                    {
                        // Correct answers are given always in DEFAULT, MODE_1, MODE_3 and
                        // LEVEL_UP. In 2B only the first round is correct, and in 2BC the first
                        // two (count 0 and 1 are below 2). In SCRIPTED mode the answer comes from
                        // GetAnswer keyed by test_wordsSeen as a string. Example in 2BC: rounds 1
                        // and 2 submit test_correctBtn and raise the count to 2, and every later
                        // round submits a wrong button.
                        if(_automation.TestMode == TestModes.TEST_MODE_DEFAULT || 
							_automation.TestMode == TestModes.TEST_MODE_1 ||
                            _automation.TestMode == TestModes.TEST_MODE_3 ||
                            (_automation.TestMode == TestModes.TEST_MODE_2B && _correctAnswerCount < 1) ||
                            _automation.TestMode == TestModes.TEST_MODE_LEVEL_UP ||
                            (_automation.TestMode == TestModes.TEST_MODE_2BC && _correctAnswerCount < 2) ||
                            (_automation.TestMode == TestModes.TEST_MODE_SCRIPTED && _automation.GetAnswer(test_wordsSeen.ToString())))
                        {
                            _correctAnswerExpected = true;
                            _chooseAudioBtn = test_correctBtn;
                            _correctAnswerCount++;
                        }
                        else
                        {
                            _correctAnswerExpected = false;
                            // The wrong button is the next index wrapping at three, so 0→1, 1→2
                            // and 2→0. If test_correctBtn is outside 0–2, _chooseAudioBtn keeps
                            // its previous value.
                            if (test_correctBtn == 0)
                                _chooseAudioBtn = 1;
                            else if (test_correctBtn == 1)
                                _chooseAudioBtn = 2;
                            else if (test_correctBtn == 2)
                                _chooseAudioBtn = 0;
                        }
                        // Restarts the timer so the first click in WAITING_FOR_INPUT comes more
                        // than 600 ms after listening.
                        _startTime = _dateTime.Now;
                        break;
                    }
					case(int)GlobalInteractionIDs.WAITING_FOR_INPUT:
					{
					    // _automation.State runs 0 (preview all buttons), 1 (submit chosen
					    // button), 2 (press check), then back to 0. Each phase alternates a click
					    // and, on a later call, its release.
					    switch (_automation.State)
			            {
    			            case 0:
					            // Cycle through Audio buttons
                                if (_automation.Controller.IsMouseButtonPressed())
                                {
                                    _logger.Info("##########  RELEASEMOUSE - _automation.State = (" + _automation.State + ")  ##########");
                                    // Trace: preview clicks use indices 0, 1 and 2, leaving the
                                    // counter at 3. On the release after the third click it resets
                                    // to 0 and moves to step 1. test_audioBtnList therefore needs
                                    // at least three entries.
                                    if (_cycleThroughAudioButtons == 3)
                                    {
                                        _cycleThroughAudioButtons = 0;
                                        _automation.State++;
                                    }

                                    // Each release restarts the timer, so the next click waits
                                    // more than 600 ms.
                                    _startTime = _dateTime.Now;
                                    _automation.Controller.ReleaseMouseButton(0);
                                }
                                else if ((_dateTime.Now - _startTime).TotalMilliseconds > 600)
                                {
                                    _logger.Info("##########  SELECTING AUDIO BUTTON TO PLAY AUDIO  (" + _cycleThroughAudioButtons + ") ##########");
                                    _automation.Controller.ClickOnSprite(test_audioBtnList[_cycleThroughAudioButtons++]);
                                }
					            break;
                            case 1:
					            // Click Submit button and wait for acknowledgement
                                if (_automation.Controller.IsMouseButtonPressed())
                                {
                                    _logger.Info("##########  RELEASEMOUSE - _automation.State = (" + _automation.State + ")  ##########");
                                    // Advancing before the release means the next call clicks the
                                    // check button instead of resubmitting.
                                    _automation.State++;
                                    _startTime = _dateTime.Now;
                                    _automation.Controller.ReleaseMouseButton(0);
                                }
                                else if ((_dateTime.Now - _startTime).TotalMilliseconds > 600)
                                {
                                    _logger.Info("##########  SELECTING AUDIO BUTTON TO SUBMIT (" + _chooseAudioBtn + ") ##########");
                                    _automation.Controller.ClickOnSprite(test_audioBtnList[_chooseAudioBtn]);
                                }
					            break;
                            case 2:
					            // Release mouse button and do it all over again
                                if (_automation.Controller.IsMouseButtonPressed())
                                {
                                    _logger.Info("##########  RELEASEMOUSE - _automation.State = (" + _automation.State + ")  ##########");
                                    // Returning to 0 starts a new preview cycle for the next item.
                                    // This release does not refresh _startTime.
                                    _automation.State = 0;
                                    _automation.Controller.ReleaseMouseButton();
                                }
                                else if ((_dateTime.Now - _startTime).TotalMilliseconds > 600)
                                {
                                    _logger.Info("##########  SELECTING CHECK BUTTON  ##########");
                                    _automation.Controller.ClickOnSprite(test_checkbtn);
                                }
				                break;
						}
					    break;
					}
                }
            }
            catch (Exception exception)
            {
                _logger.Error("Script error in State: " + StateManager.State 
                    + " Interaction: " + StateManager.Interaction 
                    + " Automation State " + _automation.State + " : "
                    + exception.Message);
                _logger.Error(exception.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Verifies at the start of ASSESSMENT_FINISH that the button the activity recorded matches
        /// what LISTENING planned.
        /// </summary>
        [State((int)CombinacionDeSonidosPractica.CombinacionDeSonidosPractica.GameStates.ASSESSMENT_FINISH)]
        public new void AssessmentFinish_State()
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
                    base.AssessmentFinish_State();
                }
                catch (Exception exception)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State
                            + ":" + StateManager.Interaction
                            + " due to Product exception : " + exception.Message);
                    _logger.Error(exception.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
				switch(_currentInteraction)
				{
					case(int)GlobalInteractionIDs.INTERACTION_START:
					{
					    _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // A round fails when the correct answer was planned but another button was
                        // recorded, or when a wrong answer was planned but the correct one was
                        // recorded. Which wrong button was recorded is not compared against
                        // _chooseAudioBtn.
                        if (_correctAnswerExpected && test_btnSelected != test_correctBtn)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - Correct answser (" + test_correctBtn + ") was expected, but answer (" + test_btnSelected + ") was given!");
                            _passed = false;
                        }
                        else if (!_correctAnswerExpected && test_btnSelected == test_correctBtn)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - InCorrect answser (" + _chooseAudioBtn + ") was expected, but correct answer (" + test_correctBtn + ") was given!");
                            _passed = false;
                        }
						break;
					}
                }
			}
            catch (Exception exception)
            {
                _logger.Error("Script error in State: " + StateManager.State 
                    + " Interaction: " + StateManager.Interaction 
                    + " Automation State " + _automation.State + " : "
                    + exception.Message);
                _logger.Error(exception.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }
        #endregion
        /// <summary>
        /// Verifies the end flow, then at INTERACTION_FINISH reports the final result once.
        /// </summary>
        [State((int)CombinacionDeSonidosPractica.CombinacionDeSonidosPractica.GameStates.ACTIVITY_END)]
        public new void ActivityEnd_State()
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
                    base.ActivityEnd_State();
                }
                catch (Exception exception)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State
                            + ":" + StateManager.Interaction
                            + " due to Product exception : " + exception.Message);
                    _logger.Error(exception.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case (int)GlobalInteractionIDs.INTERACTION_START:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        }
                    case (int)GlobalInteractionIDs.INTERACTION_FINISH:
                        {
                            if (!_posted)
                            {
                                // The answer-check result goes into VerifyFlowAtEnd, and its
                                // return value replaces _passed, so the posted result also
                                // reflects the flow check.
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                _posted = true;
                                _logger.Info("Final result: " + _passed +
                                                " TestMode: " + _automation.TestMode +
                                                " Dataset: " + DataSet);

                                _automation.PostFinalResult(_passed);
                            }
							else
							{
							    // After the result is posted, repeated INTERACTION_FINISH calls
							    // only hand control back through AutomationLetsGo.
							    _automation.AutomationLetsGo(this);
							}
                            break;
                        }
                }
            }
            catch (Exception exception)
            {
                _logger.Error("Script error in State: " + StateManager.State 
                    + " Interaction: " + StateManager.Interaction 
                    + " Automation State " + _automation.State + " : "
                    + exception.Message);
                _logger.Error(exception.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }
        #endregion

        #region Privates Methods
        /// <summary>
        /// Two-phase drag driven by _automation.State, meant to be called repeatedly until it
        /// returns true. Step 0 presses on the sprite and step 1 walks the pointer toward EndPoint.
        /// It shares _automation.State with the assessment click cycle, so the two must not run at
        /// the same time.
        /// </summary>
        bool DragCars(IButtonSprite carToDrag, Point EndPoint)
        {
            switch (_automation.State)
            {
                case 0:
                    _endingPoint = EndPoint;
                    // The press offset is 10% of the sprite's Location.X horizontally and half its
                    // Height vertically. For example, X 200 and Height 80 give offsets 20 and 40.
                    // The returned point becomes the walk's starting position.
                    _startingPoint = _automation.Controller.ClickOnSprite(carToDrag, false, 0,
                                                    (float)(carToDrag.Location.X * 0.1f), (float)(carToDrag.Height * 0.5f));
                    _automation.State++;
                    break;

                case 1:
                    float speed = 5;
                    // The walk only advances while the controller is still processing the press.
                    // Once WalkToPoint reports arrival, the button is released and State resets so
                    // the next drag starts fresh.
                    if (_automation.Controller.IsProcessingClick)
                    {
                        if (_automation.Controller.WalkToPoint(ref _startingPoint, _endingPoint, speed, true))
                        {
                            _automation.Controller.ReleaseMouseButton();
                            _automation.State = 0;
                            return true;
                        }
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Adds eight flow entries keyed "1.0" through "8.0", each starting false; the string
        /// concatenation yields those literal keys.
        /// </summary>
        private void SetFlow()
        {
            _automation.Flow.Add("1" + ".0", false);
			_automation.Flow.Add("2" + ".0", false);
            _automation.Flow.Add("3" + ".0", false);
			_automation.Flow.Add("4" + ".0", false);
            _automation.Flow.Add("5" + ".0", false);
            _automation.Flow.Add("6" + ".0", false);
            _automation.Flow.Add("7" + ".0", false);
            _automation.Flow.Add("8" + ".0", false);
        }
        #endregion 
        #endregion
    }
}
