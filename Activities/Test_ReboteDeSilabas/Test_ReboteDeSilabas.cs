/*
 * Runs the syllable pinball activity as an automated test, with each state handler hiding its base
 * counterpart: it calls the product step, then acts on the interaction that was current when the
 * tick began. Every handler first asks the automation whether to end and, if so, calls LetsGo and
 * skips the tick. Product exceptions and script errors are logged with different messages, and
 * either one marks the run failed and ends the test. Interaction 0 of each state records flow
 * against the expected list SetFlow builds in the constructor. Plunger clicks, a ticket drag
 * during prize selection and GUI image size checks happen at set interactions, and WrapUp posts
 * the combined verdict once.
 */
using Imagine.Activities.ReboteDeSilabas;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Util;
using System;

namespace Imagine.Activities.Test_ReboteDeSilabas
{
    /// <summary>
    /// Each handler below is declared with new and calls the base handler explicitly, so the
    /// product logic runs first in a tick and the scripted action follows it in the same call.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.Product, Language.Spanish3D, true)]
    [AutomationMode(TestModes.Automation_Full, 1, true )]
    public class Test_ReboteDeSilabas : ReboteDeSilabas.ReboteDeSilabas
    {
        /// <summary>
        /// Automation service that supplies the mouse controller, the flow table, the Passed and
        /// EndTest flags and result posting.
        /// </summary>
        readonly IAutomation _automation;
        /// <summary>
        /// Consulted for IsGUIMode, which decides between initializing prize graphics in state 1
        /// and checking image sizes in state 4.
        /// </summary>
        readonly IAutomationDetector _automationDetector;
        readonly ILogger _logger;
        /// <summary>
        /// _posted lets WrapUp post the final result only once; _mousePressed and _mouseWalkDone
        /// are the phase flags of the ticket drag in moveTicket.
        /// </summary>
        private bool _posted, _mousePressed, _mouseWalkDone;
        /// <summary>
        /// ticketIndex picks the ticket and prize box pair for the next drag and rises after each
        /// finished drag; switchCount is the moveTicket step, set back to 0 at prize selection
        /// interaction 1.
        /// </summary>
        int ticketIndex = 0, switchCount = 0;
        /// <summary>
        /// Drag start and target, taken as the centers of the ticket and of its open box;
        /// beginPoint goes to WalkToPoint by ref, so that call can change it between ticks.
        /// </summary>
        Point beginPoint, endPoint;
        /// <summary>
        /// Starts at -1, which matches no case, until the first handler stores the real
        /// interaction.
        /// </summary>
        int _currentInteraction = -1;
        /// <summary>
        /// Verdict from the GUI image size checks, folded into the flow check at WrapUp; product
        /// and script exceptions set _automation.Passed instead.
        /// </summary>
        bool _passed = true;
        /// <summary>
        /// Number of the current target word, used only in log messages; it starts at 1 and rises
        /// with each plunger press in PlayPinball.
        /// </summary>
        private int plungerClickCount = 1;

        public Test_ReboteDeSilabas(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            // SetupAutomation is given this activity before SetFlow fills the flow table, and
            // SetFlow reads DataSet, so the expected flow is fixed at construction.
            _automation.SetupAutomation(this);
            _automationDetector = automationDetector;
            SetFlow();
        }

        [State(1)]
        public new void Introduction_State()
        {
            // The same end check opens every state: once the automation asks to end, LetsGo is
            // called and neither the product step nor the script runs this tick.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // Captured before the base handler runs, so the switch below acts on the
                // interaction this tick started in even if the product moves on during the call.
                _currentInteraction = StateManager.Interaction;

                // The inner try separates a product exception, logged as a failed test, from an
                // error in the script's own switch, which the outer catch logs as a script error;
                // both set Passed false and EndTest true.
                try
                {
                    base.Introduction_State();
                }
                catch (Exception ex1)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex1.Message));
                    _logger.Error(ex1.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Records that this state was reached at interaction 0, so VerifyFlowAtEnd
                        // in WrapUp can compare against the entries SetFlow registered.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Disables the utility bar if it is showing when the activity starts.
                        if (UtilBar.IsShowing == true)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            UtilBar.Disable();
                        }

                        // Outside GUI mode the fifteen prize graphics, prize1 through prize15, are
                        // initialized by name during the first interaction.
                        if (!_automationDetector.IsGUIMode)
                        {
                            InitializeGraphic("prize1");
                            InitializeGraphic("prize2");
                            InitializeGraphic("prize3");
                            InitializeGraphic("prize4");
                            InitializeGraphic("prize5");
                            InitializeGraphic("prize6");
                            InitializeGraphic("prize7");
                            InitializeGraphic("prize8");
                            InitializeGraphic("prize9");
                            InitializeGraphic("prize10");
                            InitializeGraphic("prize11");
                            InitializeGraphic("prize12");
                            InitializeGraphic("prize13");
                            InitializeGraphic("prize14");
                            InitializeGraphic("prize15");
                        }

                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex2)
            {
                // Placeholder {3} takes the automation state and {2} the exception message, so the
                // message ends the logged line.
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex2.Message, _automation.State));
                _logger.Error(ex2.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [State(2)]
        public new void PlayIntroSequence_State()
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
                    // Product step for the intro sequence; the only scripted action after it is
                    // the flow record at interaction 0.
                    base.PlayIntroSequence_State();
                }
                catch (Exception ex1)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex1.Message));
                    _logger.Error(ex1.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex2)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex2.Message, _automation.State));
                _logger.Error(ex2.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [State(3)]
        public new void EndIntroduction_State()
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
                    base.EndIntroduction_State();
                }
                catch (Exception ex1)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex1.Message));
                    _logger.Error(ex1.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // At interaction 12 the plunger is clicked over two ticks: a tick that finds a
                    // click still being processed releases button 0, and the next tick presses the
                    // plunger again. Example: tick A presses, tick B releases, tick C presses
                    // again if the state is still at 12.
                    case 12:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                        }
                        else
                        {
                            _automation.Controller.ClickOnSprite(test_plunger, true);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex2)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex2.Message, _automation.State));
                _logger.Error(ex2.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }

        }

        [State(4)]
        public new void PlayPinball_State()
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
                    base.PlayPinball_State();
                }
                catch (Exception ex1)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex1.Message));
                    _logger.Error(ex1.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // At interaction 7, only in GUI mode, the target graphic must be 800 wide and
                    // 600 high; a mismatch clears _passed and logs the target word and its number,
                    // but play goes on.
                    case 7:
                        if (_automationDetector.IsGUIMode)
                        {
                            if (test_targetGraphic.Height != 600)
                            {
                                _passed = false;
                                _logger.Error(string.Format("FAIL - Image Height ({0}) is not equal to 600.  For targetWord - ({1}), wordNumber - ({2}).", test_targetGraphic.Height, test_targetWordText.GetText(), plungerClickCount));
                            }

                            if (test_targetGraphic.Width != 800)
                            {
                                _passed = false;
                                _logger.Error(string.Format("FAIL - Image Width ({0}) is not equal to 800.  For targetWord - ({1}), wordNumber - ({2}).", test_targetGraphic.Width, test_targetWordText.GetText(), plungerClickCount));
                            }
                        }
                        break;
                    // Same press and release alternation as EndIntroduction interaction 12;
                    // plungerClickCount is raised only on a press, so after two presses here it
                    // reads 3, the third target word.
                    case 17:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                        }
                        else
                        {
                            plungerClickCount++;
                            _automation.Controller.ClickOnSprite(test_plunger, true);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex2)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex2.Message, _automation.State));
                _logger.Error(ex2.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }

        }

        [State(5)]
        public new void PrizeCenter_State()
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
                    base.PrizeCenter_State();
                }
                catch (Exception ex1)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex1.Message));
                    _logger.Error(ex1.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex2)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex2.Message, _automation.State));
                _logger.Error(ex2.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [State(6)]
        public new void PrizeSelection_State()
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
                    base.PrizeSelection_State();
                }
                catch (Exception ex1)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex1.Message));
                    _logger.Error(ex1.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Interaction 1 resets the drag step so moveTicket measures positions again;
                    // ticketIndex is left alone, so the next drag uses the next ticket and box.
                    case 1:
                        switchCount = 0;
                        break;
                    // moveTicket is called on every tick spent at interaction 2 and advances by at
                    // most one step per call.
                    case 2:
                        moveTicket();
                        break;
                    default:
                        break;
                }


            }
            catch (Exception ex2)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex2.Message, _automation.State));
                _logger.Error(ex2.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [State(7)]
        public new void OpenPrizeBox_State()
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
                    base.OpenPrizeBox_State();
                }
                catch (Exception ex1)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex1.Message));
                    _logger.Error(ex1.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex2)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex2.Message, _automation.State));
                _logger.Error(ex2.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [State(8)]
        public new void WrapUp_State()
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
                    base.WrapUp_State();
                }
                catch (Exception ex1)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex1.Message));
                    _logger.Error(ex1.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // At interaction 4 the first tick folds the flow check into _passed, logs it
                    // with DataSet and posts it; every later tick at this interaction calls
                    // AutomationLetsGo instead of posting again.
                    case 4:
                        if (!_posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            _logger.Info("Final result: " + _passed + " Dataset: " + DataSet);
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex2)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex2.Message, _automation.State));
                _logger.Error(ex2.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }



        /// <summary>
        /// Drags the ticket at ticketIndex onto the open box of the prize box with the same index,
        /// one step per call. Step 0 stores both centers; step 1 presses on the ticket, then walks
        /// the held mouse until WalkToPoint returns true, releases, moves to step 2 and advances
        /// ticketIndex. Step 2 and higher do nothing until PrizeSelection resets switchCount.
        /// </summary>
        private void moveTicket()
        {
            switch (switchCount)
            {
                case 0:
                    // Center is origin plus half the size: a ticket at X 100, Y 50 with Width 40,
                    // Height 30 gives beginPoint (120, 65); the target is built the same way from
                    // the open box.
                    beginPoint = new Point(test_ticketGraphics[ticketIndex].X + (test_ticketGraphics[ticketIndex].Width / 2), test_ticketGraphics[ticketIndex].Y + (test_ticketGraphics[ticketIndex].Height / 2));
                    endPoint = new Point(test_prizeBoxes[ticketIndex].test_openBox.X + (test_prizeBoxes[ticketIndex].test_openBox.Width / 2), test_prizeBoxes[ticketIndex].test_openBox.Y + (test_prizeBoxes[ticketIndex].test_openBox.Height / 2));

                    switchCount++;
                    break;
                case 1:
                    // The first call in step 1 only presses on the ticket and sets the pressed
                    // flag; the walk starts on the next call.
                    if (!_mousePressed && !_mouseWalkDone)
                    {
                        _automation.Controller.ClickOnSprite(test_ticketGraphics[ticketIndex], true);
                        _mousePressed = true;
                        _mouseWalkDone = false;
                    }
                    else if (_mousePressed && !_mouseWalkDone)
                    {
                        // Until WalkToPoint returns true the button stays held and this branch
                        // repeats on each tick; on the true call the flags clear, the button is
                        // released and the next ticket is chosen.
                        if (_automation.Controller.WalkToPoint(ref beginPoint, endPoint, 20, true))
                        {
                            _mouseWalkDone = false;
                            _mousePressed = false;
                            _automation.Controller.ReleaseMouseButton(0);
                            switchCount++;
                            ticketIndex++;
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Registers one expected entry per state at interaction 0, keyed as state.interaction such
        /// as "4.0", each starting false until VerifyFlow marks it.
        /// </summary>
        private void SetFlow()
        {
            _automation.Flow.Add(string.Format("{0}.{1}", 1, 0), false);
            // State 2 is expected only when DataSet is 1; for any other dataset the intro sequence
            // entry is left out of the expected flow.
            if (DataSet == 1)
            {
                _automation.Flow.Add(string.Format("{0}.{1}", 2, 0), false);
            }
            _automation.Flow.Add(string.Format("{0}.{1}", 3, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 4, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 5, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 6, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 7, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 8, 0), false);
        }
    }
}
