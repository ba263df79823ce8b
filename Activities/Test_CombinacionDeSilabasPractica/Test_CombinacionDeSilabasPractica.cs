/*
 * Runs the syllable-combination practice activity as an automated test. The class inherits the
 * activity and replaces each of its eight states. Each state calls the base state first, then
 * performs scripted input for the current interaction. Every state method first asks the
 * automation whether to end early. It then runs the product code inside its own try, so a product
 * exception fails the test without skipping the script step, and an outer catch logs script errors
 * and ends the test. Scripted input is spread across repeated calls, with _automation.State as a
 * shared step counter and _startTime as a timer for pauses between clicks. Answers chosen in
 * AssessmentStart_State are checked in AssessmentFinish_State, and the resulting _passed flag goes
 * to flow verification and the final result post in ActivityEnd_State.
 */
namespace Imagine.Activities.Test_CombinacionDeSilabasPractica
{
    using CombinacionDeSilabasPractica;


    using Imagine.Automation;
    using Imagine.Automation.Interface;
    using QuaviTix;
    using Imagine.Espanol;
    using Imagine.Interface;
    using Imagine.Interface.Attributes;
    using Imagine.Interface.Framework;
    using Imagine.Interface.Primitives;
    using Imagine.Interface.Sprites;
    using Imagine.Interface.Static;

    using System;

    /// <summary>
    /// Each attribute pairs a test mode with a language. Modes not named in the answer condition of
    /// AssessmentStart_State, such as StudentAssessment or EndEarly, always take the wrong-answer
    /// branch there.
    /// </summary>
    [AutomationModeAttribute(TestModes.StudentAssessment, Language.English, true)]
    [AutomationModeAttribute(TestModes.Mixed, Language.English, true)]
    [AutomationModeAttribute(TestModes.Practice3, Language.English, true)]
    [AutomationModeAttribute(TestModes.Practice4, Language.English, true)]
    [AutomationModeAttribute(TestModes.Default, Language.Spanish, true)]
    [AutomationActivityTest]
    [AutomationModeAttribute(TestModes.EndEarly, Language.Spanish, true)]
    [AutomationModeAttribute(TestModes.Easy, Language.Spanish, true)]
    [AutomationModeAttribute(TestModes.Demo, Language.Spanish, true)]
    public class Test_CombinacionDeSilabasPractica : CombinacionDeSilabasPractica
    {

        /// <summary>
        /// Interaction number of the state being run, copied from StateManager.Interaction at the
        /// start of each state method; it is -1 only until the first state runs.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Index into test_audioBtnList of the button submitted as the answer; it is set at
        /// interaction 10 and clicked in step 1 of interaction 11.
        /// </summary>
        private int _chooseAudioBtn;
        /// <summary>
        /// Next audio button to preview in step 0 of interaction 11; it runs from 0 to 3 and is
        /// reset to 0 once all three buttons have been clicked and released.
        /// </summary>
        private int _cycleThroughAudioButtons;
        /// <summary>
        /// Number of correct answers chosen so far in this run; it limits how many questions Easy,
        /// Practice3, Demo and Practice4 answer correctly before switching to wrong answers.
        /// </summary>
        private int _correctAnswerCount;
        /// <summary>
        /// Overall verdict of the answer checks; it starts true, is only lowered by
        /// AssessmentFinish_State, and is passed through VerifyFlowAtEnd to PostFinalResult.
        /// </summary>
        private bool _passed = true;

        private readonly IAutomation _automation;
        private readonly ILogger _logger;

        /// <summary>
        /// Set once the final result has been posted; after that, ActivityEnd_State calls
        /// AutomationLetsGo on each call.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Whether the answer chosen at interaction 10 was meant to be correct;
        /// AssessmentFinish_State checks the selected button against it.
        /// </summary>
        private bool _correctAnswerExpected = true;
        /// <summary>
        /// Holds the automation script when one exists and the run is not GUI-only; it is filled at
        /// interaction 0 of ActivityStart_State.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, object> listScriptString;
        /// <summary>
        /// Pointer position during a drag in DragCars, updated by WalkToPoint through its ref
        /// parameter so progress carries over between calls; _endingPoint is the drag target.
        /// </summary>
        private Point _startingPoint;
        private Point _endingPoint;
        private readonly IAutomationDetector _automationDetector;

        /// <summary>
        /// Timestamp from the injected clock, used to space scripted clicks: 600 ms gaps in the
        /// assessment and a 750 ms wait before the end-of-activity steps.
        /// </summary>
        private DateTime _startTime;
        private readonly IDateTime _dateTime;

        /// <summary>
        /// Stores the injected automation, logger, detector and clock, registers this activity with
        /// the automation, seeds the timer and registers the expected flow.
        /// </summary>
        public Test_CombinacionDeSilabasPractica(ActivityDependencies dependencies, Imagine.Interface.Factory.IProgressDotsFactory progressDotsFactory, IAutomation auto, IAutomationDetector automationDetector, IDateTime dateTime)
            : base(dependencies, progressDotsFactory)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            _automationDetector = automationDetector;
            _dateTime = dateTime;
            _startTime = _dateTime.Now;
            // _automation must already be assigned here, since SetFlow adds entries to
            // _automation.Flow.
            SetFlow();
            // Logs the student's first language and the active test mode, so each run's log shows
            // which branch of the answer logic applies.
            _logger.Info("             @@@@@@@@@@@@@@@  FirstLanguage = (" + Student.L1 + "), TestMode = (" + _automation.TestMode + ")  @@@@@@@@@@@@@@", false);
        }



        /// <summary>
        /// Every state method follows the same pattern. If CheckToEndActivity reports that the run
        /// should stop, LetsGo is called and neither the product state nor the script step runs.
        /// Otherwise the product state runs, then the script acts for the current interaction.
        /// </summary>
        [StateAttribute(1)]
        public void ActivityStart_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // The interaction is read before calling the base state, so the script step below
                // acts on the interaction that was current when this call began, even if the base
                // state changes it.
                _currentInteraction = StateManager.Interaction;

                // A product exception is logged and marks the test failed and ended, but execution
                // still falls through to the script switch below.
                try
                {
                    base.ActivityStart_State();
                }
                catch (Exception e)
                {
                    // Errors from the base state are labelled as product failures, which keeps
                    // them apart from the outer catch that reports script errors.
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    // At interaction 0 the flow checkpoint for this state is verified and the
                    // script is captured; outside GUI mode, four car graphics are also
                    // initialized.
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Check to see if the script is not null and the test is not in GUI mode.
                        if (_automation.Script != null && (_automation.TestType & TestType.GuiOnly) != TestType.GuiOnly)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL", false);
                            // The mask check means any TestType that includes the GuiOnly bit
                            // skips the script, even when it is combined with other flags.
                            listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL", false);
                        }
                        if (!_automationDetector.IsGUIMode)
                        {
                            InitializeGraphic("car4", null, false, true);
                            InitializeGraphic("car4high", null, false, true);
                            InitializeGraphic("threeCar4", null, false, true);
                            InitializeGraphic("twoCar4", null, false, true);
                        }

                break;
                }
            }
            catch (Exception e)
            {
                // The format arguments are out of index order, so the message reads state,
                // interaction, automation step and then the exception message.
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Only interaction 0 has a script step, which verifies the state 2 checkpoint; no input is
        /// scripted for this tutorial.
        /// </summary>
        [StateAttribute(2)]
        public void TutorialA_State()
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
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Like TutorialA_State, this only verifies its checkpoint (state 3) at interaction 0.
        /// </summary>
        [StateAttribute(3)]
        public void TutorialB_State()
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
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Verifies the state 4 checkpoint at interaction 0 and presses the record button at
        /// interaction 11.
        /// </summary>
        [StateAttribute(4)]
        public void RecordSetup_State()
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
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                break;
                    // A press and its release take two calls: when the button is not down, the
                    // call clicks test_recordbtn; when it is still down, the next call releases
                    // it.
                    case 11:
                        /* ==== ANSWER 1 ==== (Record btn) */
                        if (_automation.Controller.IsMouseButtonPressed(DeviceButton.FirstButton))
                            _automation.Controller.ReleaseMouseButton(DeviceButton.FirstButton);
                        else
                            _automation.Controller.ClickOnSprite(test_recordbtn as ISprite);
                        /* ==== ANSWER 1 ==== */

                    break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Only verifies the state 5 checkpoint; no input is scripted here.
        /// </summary>
        [StateAttribute(5)]
        public void RecordStart_State()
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
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }


        /// <summary>
        /// Runs each question. Interaction 10 decides which audio button to submit. Interaction 11
        /// previews all three audio buttons, submits the chosen one and presses the check button,
        /// with one mouse action per call.
        /// </summary>
        [StateAttribute(6)]
        public void AssessmentStart_State()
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
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:     // Verify Starting Flow
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // Default and Mixed always choose the correct answer. Easy and Practice3
                    // choose it for the first question, Demo and Practice4 for the first two, and
                    // Practice1 whenever GetAnswer on the current words-seen value returns true.
                    // For example, in Demo the count is 0 and then 1 on the first two questions,
                    // both answered correctly; it then reaches 2, and later questions are answered
                    // wrongly.
                    case 10:    // PICK ANSWER
                        /* QUESTION TYPE: LISTEN AND SELECT THE SPOKEN WORD */
                                /* FIND CORRECT ANSWER && CLICK ON CORRECT ANSWER */
                                if (_automation.TestMode == TestModes.Default || _automation.TestMode == TestModes.Mixed ||
                                    ((_automation.TestMode == TestModes.Easy || _automation.TestMode == TestModes.Practice3) && _correctAnswerCount < 1) ||
                                    ((_automation.TestMode == TestModes.Demo || _automation.TestMode == TestModes.Practice4) && _correctAnswerCount < 2) ||
                                        (_automation.TestMode == TestModes.Practice1 && _automation.GetAnswer(test_wordsSeen.ToString())))
                                {
                                    _logger.Info("              @@@@@@@@@@@@@@@  SELECTING CORRECT  - TestMode-(" + _automation.TestMode + "), _correctAnswerCount-(" + _correctAnswerCount + ") @@@@@@@@@@@@@@@", false);
                                    _correctAnswerExpected = true;
                                    // Only the correct branch increments _correctAnswerCount, so
                                    // the count stays fixed once the mode starts choosing wrong
                                    // answers.
                                    _chooseAudioBtn = test_correctBtn;
                                    _correctAnswerCount++;
                                }
                                else
                                {
                                    _logger.Info("              @@@@@@@@@@@@@@@  SELECTING INCORRECT  - TestMode-(" + _automation.TestMode + "), _correctAnswerCount-(" + _correctAnswerCount + ") @@@@@@@@@@@@@@@", false);
                                    _correctAnswerExpected = false;
                                    // A wrong answer is the button after the correct one, wrapping
                                    // within three buttons: correct 0 gives 1, 1 gives 2 and 2
                                    // gives 0. Any other value of test_correctBtn leaves
                                    // _chooseAudioBtn at its previous value.
                                    if (test_correctBtn == 0)
                                        _chooseAudioBtn = 1;
                                    else if (test_correctBtn == 1)
                                        _chooseAudioBtn = 2;
                                    else if (test_correctBtn == 2)
                                        _chooseAudioBtn = 0;
                                }
                                // Resetting the timer here makes the first click of interaction 11
                                // wait 600 ms.
                                _startTime = _dateTime.Now;
                    /* ==== ANSWER 1 ==== (listen and select) */

                        break;
                    // _automation.State counts the steps: step 0 previews the audio buttons, step
                    // 1 submits the chosen one, and step 2 presses check and returns to step 0.
                    case 11:
                        /* ==== ANSWER 1 ==== */
                        switch (_automation.State)
                        {
                            case 0:
                                // Each click leaves the button down until the next call, which
                                // releases it and restarts the 600 ms pause, so clicks and
                                // releases alternate.
                                if (_automation.Controller.IsMouseButtonPressed(DeviceButton.FirstButton))
                                {
                                    _logger.Info("##########  RELEASEMOUSE - _automation.State = (" + _automation.State + ")  ##########", false);
                                    // The counter is checked at release, after the click has
                                    // already incremented it. Clicking buttons 0, 1 and 2 raises
                                    // it to 3, and the release that follows resets it to 0 and
                                    // moves to step 1.
                                    if (_cycleThroughAudioButtons == 3)
                                    {
                                        _cycleThroughAudioButtons = 0;
                                        _automation.State++;
                                    }
                                    _startTime = _dateTime.Now;
                                    _automation.Controller.ReleaseMouseButton(DeviceButton.FirstButton);
                                }
                                else if ((_dateTime.Now - _startTime).TotalMilliseconds > 600)
                                {
                                    _logger.Info("##########  SELECTING AUDIO BUTTON TO PLAY AUDIO  (" + _cycleThroughAudioButtons + ") ##########", false);
                                    // The post-increment clicks the current index and then moves
                                    // on, so the previews go 0, 1, 2; this indexing needs at least
                                    // three entries in test_audioBtnList.
                                    _automation.Controller.ClickOnSprite(test_audioBtnList[_cycleThroughAudioButtons++] as ISprite);
                                }
                                break;
                            case 1:
                                if (_automation.Controller.IsMouseButtonPressed(DeviceButton.FirstButton))
                                {
                                    _logger.Info("##########  RELEASEMOUSE - _automation.State = (" + _automation.State + ")  ##########", false);
                                    // Advancing on release rather than on click ensures only one
                                    // submit click is made before moving to the check button.
                                    _automation.State++;
                                    _startTime = _dateTime.Now;
                                    _automation.Controller.ReleaseMouseButton(DeviceButton.FirstButton);
                                }
                                else if ((_dateTime.Now - _startTime).TotalMilliseconds > 600)
                                {
                                    _logger.Info("##########  SELECTING AUDIO BUTTON TO SUBMIT (" + _chooseAudioBtn + ") ##########", false);
                                    _automation.Controller.ClickOnSprite(test_audioBtnList[_chooseAudioBtn] as ISprite);
                                }
                                break;
                            case 2:
                                if (_automation.Controller.IsMouseButtonPressed(DeviceButton.FirstButton))
                                {
                                    _logger.Info("##########  RELEASEMOUSE - _automation.State = (" + _automation.State + ")  ##########", false);
                                    // Step 0 is restored so the next question starts again with
                                    // the audio previews; the timer is restarted at interaction
                                    // 10.
                                    _automation.State = 0;
                                    _automation.Controller.ReleaseMouseButton(DeviceButton.FirstButton);
                                }
                                else if ((_dateTime.Now - _startTime).TotalMilliseconds > 600)
                                {
                                    _logger.Info("##########  SELECTING CHECK BUTTON  ##########", false);
                                    _automation.Controller.ClickOnSprite(test_checkbtn as ISprite);
                                }
                                break;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }


        /// <summary>
        /// Compares the button the product recorded as selected with the correct one, using the
        /// expectation set at interaction 10.
        /// </summary>
        [StateAttribute(7)]
        public void AssessmentFinish_State()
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
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        /* VERIFY CORRECT ANEWER WAS SELECTED */
                        if (_correctAnswerExpected && test_btnSelected != test_correctBtn)
                        {
                            // A mismatch only logs and clears _passed; the run continues, and the
                            // verdict is reported in ActivityEnd_State.
                            _logger.Error("**AUTOMATION TEST FAILED** - Correct answser (" + test_correctBtn + ") was expected, but answer (" + test_btnSelected + ") was given!");
                            _passed = false;
                        }
                        else if (!_correctAnswerExpected && test_btnSelected == test_correctBtn)
                        {
                            // When a wrong answer is expected, any non-correct button passes, so
                            // the only check is that the correct button was not selected.
                            _logger.Error("**AUTOMATION TEST FAILED** - InCorrect answser (" + _chooseAudioBtn + ") was expected, but correct answer (" + test_correctBtn + ") was given!");
                            _passed = false;
                        }

                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Finishes the run over several calls. Interaction 1 starts a timer. Interaction 2 waits
        /// 750 ms, then verifies the flow, posts the result and hands control back, one step per
        /// call.
        /// </summary>
        [StateAttribute(8)]
        public void ActivityEnd_State()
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
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        break;
                    case 1:
                        // Starting the timer when interaction 1 is reached makes the 750 ms wait
                        // in interaction 2 count from here.
                        _startTime = _dateTime.Now;
                        break;
                    case 2:
                        // Until the result is posted, each call advances one step; once _posted is
                        // set, every later call goes to AutomationLetsGo instead.
                        if (!_posted)
                        {
                            // _startTime is not reset between steps, so once the first 750 ms have
                            // passed, every later step passes this check straight away.
                            if ((_dateTime.Now - _startTime).TotalMilliseconds > 750)
                            {
                                //========  VERIFY ENDING FLOW  | Returned boolean==========//
                                switch (_automation.State)
                                {
                                    case 0:
                                        // VerifyFlowAtEnd receives the answer verdict and returns
                                        // the combined result, which replaces _passed before it is
                                        // posted.
                                        _passed = _automation.VerifyFlowAtEnd(_passed);
                                        _automation.State++;
                                        break;
                                    case 1:
                                        // Step 1 only advances, leaving one call between verifying
                                        // the flow and posting the result.
                                        _automation.State++;
                                        break;
                                    case 2:
                                        _automation.PostFinalResult(_passed);
                                        _automation.State++;
                                        break;
                                    case 3:
                                        // Setting _posted stops further steps; the next call takes
                                        // the else branch.
                                        _posted = true;
                                        break;
                                }
                            }
                        }
                        else
                            _automation.AutomationLetsGo(this);
                        break;

                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Drags a sprite to EndPoint over repeated calls and returns true on the call that drops
        /// it. Step 0 presses on the sprite and stores the returned start point. Step 1 walks the
        /// pointer toward the end at speed 5. When WalkToPoint reports arrival while a click is
        /// still in progress, step 1 releases the button and resets _automation.State to 0, the
        /// same counter the interaction steps use.
        /// </summary>
        private bool DragCars(IButtonSprite carToDrag, Point EndPoint)
        {
            switch (_automation.State)
            {
                case 0:
                    _endingPoint = EndPoint;
                    // The last two arguments are computed as a tenth of the sprite's X location
                    // and half its height; with X at 200 and height 80, they are 20 and 40.
                    _startingPoint = _automation.Controller.ClickOnSprite(carToDrag, false, 0, (float)(carToDrag.Location.X * 0.1f), (float)(carToDrag.Height * .5f));
                    _automation.State++;
                    break;
                case 1:
                    float speed = 5;
                    // Because of short-circuiting, WalkToPoint is not called once the click is no
                    // longer being processed, and the method keeps returning false in that case.
                    if (_automation.Controller.IsProcessingClick &&
                        _automation.Controller.WalkToPoint(ref _startingPoint, _endingPoint, speed, true))
                    {
                        _automation.Controller.ReleaseMouseButton(DeviceButton.FirstButton);
                        _automation.State = 0;
                        return true;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Registers one flow key per state, 1.0 through 8.0, each starting false. The whole number
        /// matches the StateAttribute value, and .0 matches interaction 0, where each state method
        /// calls VerifyFlow.
        /// </summary>
        private void SetFlow()
        {
            // Adding an integer to a string concatenates, so the key is the text 1.0, not a
            // number.
            _automation.Flow.Add(1 + ".0", false);
            _automation.Flow.Add(2 + ".0", false);
            _automation.Flow.Add(3 + ".0", false);
            _automation.Flow.Add(4 + ".0", false);
            _automation.Flow.Add(5 + ".0", false);
            _automation.Flow.Add(6 + ".0", false);
            _automation.Flow.Add(7 + ".0", false);
            _automation.Flow.Add(8 + ".0", false);
        }


    }
}
