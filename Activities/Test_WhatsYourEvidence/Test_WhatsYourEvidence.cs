/*
 * Drives the WhatsYourEvidence activity through an automated test run by overriding its state
 * handlers. Each handler first lets the base activity run, then simulates mouse input through the
 * automation controller at set interaction numbers and records whether the run still passes. The
 * constructor registers the expected state keys in the automation flow, and interaction 0 of each
 * custom handler reports the visit with VerifyFlow. The click helpers share _evidenceCounter and
 * _wasItClicked across states 40, 41 and 42, so the hint press and the evidence picks advance
 * through one counter sequence. State 60 checks that all three evidence items were pressed and
 * posts the final result once.
 */
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface.Attributes;
using QuaviTix;
using System;
using System.Collections.Generic;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Timing;
using Imagine.Activities.WhatsYourEvidence;
using Imagine.Interface.Enum.Automation;



namespace Imagine.Activities.Test_WhatsYourEvidence
{
    /// <summary>
    /// The class is marked for the RandomWrongClick and Autoplay test modes, and the state handlers
    /// below branch on exactly these two values of TestMode.
    /// </summary>
    [AutomationModeAttribute(TestModes.RandomWrongClick, true)]
    [AutomationActivityTestAttribute]
    [AutomationModeAttribute(TestModes.Autoplay, true)]
    public class Test_WhatsYourEvidence : WhatsYourEvidence.WhatsYourEvidence
    {
        /// <summary>
        /// Shared automation object: it holds the controller used for simulated clicks, the flow
        /// table, the test mode and the end-of-test flag.
        /// </summary>
        protected readonly IAutomation _automation;
        readonly IAutomationDetector _automationDetector;
        /// <summary>
        /// Reads and writes EndTest on the shared automation object rather than keeping a field of
        /// its own.
        /// </summary>
        private bool _letsGo
        {
            get { return _automation.EndTest; }
            set { _automation.EndTest = value; }
        }
        ILogger _logger;
        /// <summary>
        /// Starts true and is only ever cleared, by a wrong state visit in Autoplay or by missing
        /// evidence presses, until VerifyFlowAtEnd combines it with the flow check.
        /// </summary>
        bool _passed = true;
        /// <summary>
        /// Guards the final post in state 60 so PostFinalResult runs on the first pass of
        /// interaction 5 and later passes call AutomationLetsGo instead.
        /// </summary>
        bool posted = false;
        int _currentInteraction = -1;

        /// <summary>
        /// Becomes true when the hint press is released; until then interaction 40.6 keeps working
        /// on the hint button instead of the evidence.
        /// </summary>
        bool _wasItClicked;
        /// <summary>
        /// Step counter for the click sequence: clickTheHint sets it to 1, and each released
        /// evidence or wrong click adds 1, so its value selects the next target in states 40, 41
        /// and 42.
        /// </summary>
        int _evidenceCounter;
        bool printDebug = false;


        /// <summary>
        /// Filled only in Intro_State when the automation carries a script and the test type lacks
        /// the Sequence flag; otherwise it stays null.
        /// </summary>
        Dictionary<string, object> listScriptString;

        /// <summary>
        /// Evidence sprite chosen for the current correct click; it keeps its last value between
        /// passes, so a click started on one pass is released against the same target.
        /// </summary>
        IRectangleSprite _pickThis;
        /// <summary>
        /// Target point for a deliberate wrong click, recomputed from the kitchen sprite's position
        /// before each use.
        /// </summary>
        Point _pickThisWrong;
		
        /// <summary>
        /// Dependencies go to the base activity; setFlow runs last because it logs and writes to
        /// the flow table through _logger and _automation.
        /// </summary>
        public Test_WhatsYourEvidence(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector) : base(dependencies)
        {
            _automation = auto;
            _automationDetector = automationDetector;

            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            _automation.State = 0;
            setFlow();
        }

        /************ S T A T E   10 - Setups *************/
        
        [State(10)]
        public void Intro_State()
        {
            /************************************
             *         Caution Notice           *
             * Do Not modify the beginning of   *
             * this method unless you know      *
             * what you are doing!              *
             * This is for automation test flow *
             ***********************************/

            if (_automation.CheckToEndActivity())
            {
                // When the automation reports the run should end, LetsGo is called and the base
                // handler is skipped for this pass.
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                // The base handler sits in its own try so an activity failure is logged as an
                // activity error while the test's own steps below still run; the outer catch logs
                // test-side failures as automation errors.
                try
                {
                    base.Intro_State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // load up the video so that has the clip length meta data available for speeding it up:
                        if (!_automationDetector.IsGUIMode)
                        {
                            IVideo introVID = (IVideo)base.InitializeVideo("Splash", null, true);
                            introVID.Dispose();
                        }

                        if (printDebug)
                        {
                            _automation.Verbose = true;
                            _automation.Controller.CreateGrid(this);
                            _automation.Controller.CreateMouseIndicator(this);
                        }
                        // The bitwise test keeps the script only when the Sequence flag is clear;
                        // for example a TestType that includes Sequence leaves listScriptString
                        // null even if a script exists.
                        if ((_automation.Script != null) && ((_automation.TestType & TestTypes.Sequence) != TestTypes.Sequence))
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script NOT NULL", false);
                            listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script IS NULL", false);
                        }

                        // In GuiAndWrongClick mode the script count is only logged, and only when
                        // printDebug is on.
                        if (_automation.TestMode == TestModes.GuiAndWrongClick)
                        {
                            if ((listScriptString.Count > 1) && printDebug)
                            {
                                _logger.Warning("@@@@ DEBUG @@@@ - listScriptString.Count = (" + listScriptString.Count + ")");
                                _logger.Info("@@@@ DEBUG @@@@ - testMode = (" + _automation.TestMode + ")", false);
                            }
                        }
                        else
                        {
                            if (printDebug)
                            {
                                _logger.Warning("**** DEBUG **** listScriptString = null");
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

        /************ S T A T E   20 - Go to Dad *************/

        [State(20)]
        public void GoToDad_State()
        {
            // Hands the base handler to the automation object with the current state and
            // interaction; this state needs no simulated input.
            _automation.EmptyAutomationState(base.GoToDad_State, StateManager.State, StateManager.Interaction);
        }

        /************ S T A T E   30 - Screen with IPad *************/
        [State(30)]
        public void Tablet_State()
        {
            _automation.EmptyAutomationState(base.Tablet_State, StateManager.State, StateManager.Interaction);
        }

        /************ S T A T E   40 - Find Evidence *************/

        [State(40)]
        public new void FindEvidence_State()
        {
            /************************************
             *         Caution Notice           *
             * Do Not modify the beginning of   *
             * this method unless you know      *
             * what you are doing!              *
             * This is for automation test flow *
             ***********************************/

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
                    base.FindEvidence_State();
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
                    case 6:
                        if (printDebug)
                        {
                            _logger.Warning(String.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%",
                                StateManager.State,
                                StateManager.Interaction));
                        }

                        // The first passes of 40.6 press and release the hint button; the release
                        // sets _evidenceCounter to 1 and _wasItClicked, so the next pass starts on
                        // the evidence.
                        if (!_wasItClicked)                     // CLICK THE BUTTON
                        {
                            clickTheHint();
                        }
                        else                                    // PICK UP THE EVIDENCE - THREE TIMES
                        {
                            // THIS IS ONLY IF WE'RE IN GoodClick MODE
                            if (_automation.TestMode == TestModes.Autoplay)
                            {
                                // Autoplay trace: counter 1 picks evidence 1 here; its release
                                // raises the counter to 2, after which state 41 picks evidence 2
                                // and 3, ending at 4.
                                if (_evidenceCounter == 1)
                                {
                                    _pickThis = Test_evidenceRect1;
                                }

                                clickOnEvidence(ref _pickThis);
                            }

                            // RandomWrongClick trace: counters 1 to 3 each click the wrong point
                            // and advance by one on release; counter 4 clicks evidence 1, raising
                            // the counter to 5 for state 41.
                            if (_automation.TestMode == TestModes.RandomWrongClick)
                            {
                                if (_evidenceCounter == 1)
                                {
                                    if (printDebug)
                                    {
                                        _logger.Warning(String.Format("   -=-=-=-=-=-=-=-= click random location 1 -=-=-=-=-=-=-=-=",
                                            ""));
                                    }
                                    // The wrong point is offset by 10 on both axes from
                                    // Test_dirtyKitchenSmall's X and Y.
                                    _pickThisWrong = new Point(Test_dirtyKitchenSmall.X + 10, Test_dirtyKitchenSmall.Y + 10);
                                    clickOnWrongEvidence(ref _pickThisWrong);
                                }
                                else if (_evidenceCounter == 2)
                                {
                                    // Counters 2 to 4 repeat the branches of IncorrectClick_State,
                                    // so the sequence advances whichever of the two handlers is
                                    // running at interaction 40.6 or 42.2.
                                    _pickThisWrong = new Point(Test_dirtyKitchenSmall.X + 10, Test_dirtyKitchenSmall.Y + 10);
                                    clickOnWrongEvidence(ref _pickThisWrong);
                                }
                                else if (_evidenceCounter == 3)
                                {
                                    _pickThisWrong = new Point(Test_dirtyKitchenSmall.X + 10, Test_dirtyKitchenSmall.Y + 10);
                                    clickOnWrongEvidence(ref _pickThisWrong);
                                }
                                else if (_evidenceCounter == 4)
                                {
                                    _pickThis = Test_evidenceRect1;
                                    clickOnEvidence(ref _pickThis);
                                }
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

        /// <summary>
        /// Handles interaction 41.3, where the remaining evidence items are picked once the counter
        /// has moved past the first item.
        /// </summary>
        [State(41)]
        public new void EvidenceFoundFeedbackAudio_State()
        {
            /************************************
             *         Caution Notice           *
             * Do Not modify the beginning of   *
             * this method unless you know      *
             * what you are doing!              *
             * This is for automation test flow *
             ***********************************/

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
                    base.EvidenceFoundFeedbackAudio_State();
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
                    case 3:
                        if (printDebug)
                        {
                            _logger.Warning(String.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%",
                                StateManager.State,
                                StateManager.Interaction));
                        }

                        // THIS IS ONLY IF WE'RE IN GoodClick MODE
                        if (_automation.TestMode == TestModes.Autoplay)
                        {
                            // Autoplay: counter 2 selects evidence 2 and counter 3 selects
                            // evidence 3; each release adds 1, so the counter ends at 4.
                            if (_evidenceCounter == 2)
                            {
                                _pickThis = Test_evidenceRect2;
                            }
                            else if (_evidenceCounter == 3)
                            {
                                _pickThis = Test_evidenceRect3;
                            }

                            clickOnEvidence(ref _pickThis);
                        }

                        // This part is not gated on test mode; only RandomWrongClick reaches
                        // counter 5, after its three wrong clicks and evidence 1, and picks
                        // evidence 2 and then 3, ending at 7.
                        if (_evidenceCounter == 5)
                        {
                            _pickThis = Test_evidenceRect2;
                            clickOnEvidence(ref _pickThis);
                        }
                        else if (_evidenceCounter == 6)
                        {
                            _pickThis = Test_evidenceRect3;
                            clickOnEvidence(ref _pickThis);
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
        /// Handles interaction 42.2, which the flow expects only in RandomWrongClick mode.
        /// </summary>
        [State(42)]
        public new void IncorrectClick_State()
        {
            /************************************
             *         Caution Notice           *
             * Do Not modify the beginning of   *
             * this method unless you know      *
             * what you are doing!              *
             * This is for automation test flow *
             ***********************************/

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
                    base.IncorrectClick_State();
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
                    case 2:
                        if (printDebug)
                        {
                            _logger.Warning(String.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%",
                                StateManager.State,
                                StateManager.Interaction));
                        }

                        // Reaching 42.2 in Autoplay marks the run failed, since that mode makes
                        // only correct clicks.
                        if (_automation.TestMode == TestModes.Autoplay)          // THIS IS ONLY IF WE'RE IN GoodClick MODE
                        {
                            _passed = false;
                            _logger.Error("Test failed: Test mode ("+_automation.TestMode+") should not be in this state (" + StateManager.State +"." + StateManager.Interaction + ") ");
                        }

                        // Counters 2 and 3 repeat the wrong click; counter 4 clicks evidence 1,
                        // moving the sequence on to state 41.
                        if (_evidenceCounter == 2)
                        {
                            if (printDebug)
                            {
                                _logger.Warning(String.Format("   -=-=-=-=-=-=-=-= click random location 2 -=-=-=-=-=-=-=-=",
                                    ""));
                            }
                            _pickThisWrong = new Point(Test_dirtyKitchenSmall.X + 10, Test_dirtyKitchenSmall.Y + 10);
                            clickOnWrongEvidence(ref _pickThisWrong);
                        }
                        else if (_evidenceCounter == 3)
                        {
                            if (printDebug)
                            {
                                _logger.Warning(String.Format("   -=-=-=-=-=-=-=-= click random location 3 -=-=-=-=-=-=-=-=",
                                    ""));
                            }
                            _pickThisWrong = new Point(Test_dirtyKitchenSmall.X + 10, Test_dirtyKitchenSmall.Y + 10);
                            clickOnWrongEvidence(ref _pickThisWrong);
                        }
                        else if (_evidenceCounter == 4)
                        {
                            _pickThis = Test_evidenceRect1;
                            clickOnEvidence(ref _pickThis);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }
        [State(50)]
        public new void FindEvidenceEnd_State()
        {
            // No simulated input is needed here; the base handler runs through the automation
            // wrapper.
            _automation.EmptyAutomationState(base.FindEvidenceEnd_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Final checks: interaction 4 verifies the three evidence flags and interaction 5 reports
        /// the result.
        /// </summary>
        [State(60)]
        public new void TakeEvidenceToDadState_State()
        {
            /************************************
             *         Caution Notice           *
             * Do Not modify the beginning of   *
             * this method unless you know      *
             * what you are doing!              *
             * This is for automation test flow *
             ***********************************/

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
                    base.TakeEvidenceToDadState_State();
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
                    case 4:
                        if (printDebug)
                        {
                            _logger.Warning(String.Format(" -=-=-=-=-=-=-=-=-=- Evidence1pressed ({0}), Evidence2pressed ({1}), Evidence3pressed ({2}) -=-=-=-=-=-=-=-=-=-",
                            Test_evidence1Pressed,
                            Test_evidence2Pressed,
                            Test_evidence3Pressed));
                        }
                        // If any of the three evidence items was never registered as pressed, the
                        // run fails, whatever the mode.
                        if (!Test_evidence1Pressed || !Test_evidence2Pressed || !Test_evidence3Pressed)
                        {
                            _passed = false;
                        }
                        break;
                    case 5:
                        if (!posted)
                        {
                            // VerifyFlowAtEnd receives the current result and its return value
                            // replaces it before posting.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            posted = true;
                            if (printDebug)
                            {
                                _logger.Info(String.Format("<><><><><><><><><><> Final state, exiting program - State: ({0}) Interaction: ({1})",
                                    StateManager.State, StateManager.Interaction), false);
                            }
                            _logger.Info(String.Format(" [*][*][*][*][*][*]  Final Result = ({0}), Dataset = ({1}), Test mode: ({2}) [*][*][*][*][*][*]",
                                _passed, DataSet, _automation.TestMode.ToString()), false);

                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            // Later passes through 60.5 hand control back through AutomationLetsGo
                            // instead of posting again.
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

        /// <summary>
        /// Custom methods
        /// </summary>
        private void setFlow()
        {
                // Fills the automation flow table with one key per visited state, each in
                // "state.0" form and starting at false, for example "40.0" for state 40.
                _logger.Info(string.Format(">>>>>>>>>>>>>>>>>>>>>>>> Set Flow, Dataset: ({0}), Mode: ({1}) <<<<<<<<<<<<<<<<<<<<<<<<<<",
                        base.DataSet,
                        _automation.TestMode.ToString()), false);

            // Key 42.0 is added only in RandomWrongClick mode, the only mode expected to visit
            // state 42.
            if (_automation.TestMode == TestModes.RandomWrongClick)
            {
                _automation.Flow.Add(string.Format("{0}.0", 42), false);
            }

            _automation.Flow.Add(string.Format("{0}.0", 10), false);
            _automation.Flow.Add(string.Format("{0}.0", 20), false);
            _automation.Flow.Add(string.Format("{0}.0", 30), false);

            _automation.Flow.Add(string.Format("{0}.0", 40), false);
            _automation.Flow.Add(string.Format("{0}.0", 41), false);

            _automation.Flow.Add(string.Format("{0}.0", 50), false);
            _automation.Flow.Add(string.Format("{0}.0", 60), false);

        }

        /// <summary>
        /// Each correct click spans two calls: the first starts a click on the sprite, the next,
        /// seeing a click still in progress, releases the left button and advances
        /// _evidenceCounter. The parameter is passed by ref but only read.
        /// </summary>
        private void clickOnEvidence(ref IRectangleSprite _pickThis)
        {
            if (printDebug)
            {
                _logger.Warning(String.Format("   ^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^ Click on the evidence ^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^",
                    ""));
            }

            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton(MouseButton.Left, true);
                _evidenceCounter++;
            }
            else
            {
                _automation.Controller.ClickOnSprite(_pickThis, true);
            }
        }

        /// <summary>
        /// Same two-call press and release as clickOnEvidence, but clicks a bare point instead of a
        /// sprite, and the counter still advances on release.
        /// </summary>
        private void clickOnWrongEvidence(ref Point _pickThisWrong)
        {
            if (printDebug)
            {
                _logger.Warning(String.Format("   ^^-----^^^^^^-----^^^^^^-----^^ Click on the wrong evidence ^^-----^^^^^^-----^^^^^^-----^^",
                ""));
            }

            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton(MouseButton.Left, true);
                _evidenceCounter++;
            }
            else
            {
                _automation.Controller.ClickOnPoint(_pickThisWrong);
            }
        }

        /// <summary>
        /// Presses the hint button on one call and releases it on the next; the release restarts
        /// the counter at 1 and sets _wasItClicked, so later 40.6 passes move on to the evidence.
        /// </summary>
        private void clickTheHint()
        {
            if (_automation.Controller.IsProcessingClick)   
            {
                if (printDebug)
                {
                    _logger.Warning(String.Format(" ^^^^^^############^^^^^^^ Release the button ^^^^^^^^############^^^^^^^^ ",
                        ""));
                }
                _automation.Controller.ReleaseMouseButton(MouseButton.Left, true);
                _evidenceCounter = 1;
                _wasItClicked = true;
            }
            else
            {
                if (printDebug)
                {
                    _logger.Warning(String.Format(" ^^^^^^^^^-----------^^^^^^^^^ Click the button ^^^^^^^^^-----------^^^^^^^^^ ",
                        ""));
                }
                _automation.Controller.ClickOnSprite(Test_hintButton, true);
            }
        }
    }
}
