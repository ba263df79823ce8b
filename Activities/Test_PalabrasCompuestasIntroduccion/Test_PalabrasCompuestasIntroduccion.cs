/*
 * Drives an automated playthrough of the PalabrasCompuestasIntroduccion activity by overriding
 * each of its state handlers. Each handler first lets the base activity run its own logic, then
 * acts on the interaction number the state was at. Interaction 0 of every handler checks the
 * expected state flow. Selected later interactions start or finish mouse drags through DragPlank,
 * which pairs broken planks, or DragIcon, which places icons on large planks. In the fail modes
 * the drags pick wrong targets first, and _correctAnswerExpected records which outcome should
 * follow, so the Correct/Incorrect and IconCorrect/IconIncorrect handlers can clear _passed;
 * End_State posts the final result once.
 */
using Imagine.Activities.PalabrasCompuestasIntroduccion;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using System.Collections.Generic;

namespace Imagine.Activities.Test_PalabrasCompuestasIntroduccion
{
    /// <summary>
    /// Registers the class as an automation test and lists the modes it runs in: Positive and
    /// PositiveFail in Spanish, PositiveFail3D in English.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.Positive, Language.Spanish, true)]
    [AutomationMode(TestModes.PositiveFail3D, Language.English)]
    [AutomationMode(TestModes.PositiveFail, Language.Spanish, true)]

    public class Test_PalabrasCompuestasIntroduccion : PalabrasCompuestasIntroduccion.PalabrasCompuestasIntroduccion
    {
        private readonly IAutomation _automation;
        private readonly Automation.Interface.IAutomationDetector _automationDetector;
        private readonly ILogger _logger;
        /// <summary>
        /// Set once End_State has posted the final result, so later visits to its final interaction
        /// call AutomationLetsGo instead of posting a second result.
        /// </summary>
        private bool posted;
        /// <summary>
        /// Interaction number captured at the start of each handler; it is -1 until the first
        /// handler runs.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Position within _leftSidePlanks of the next left-side plank to drag, not an index into
        /// test_brokenPlanks itself. It is reset to 0 in KarateKidAnim2 and, in the fail modes,
        /// when the wrong-drag quota is reached.
        /// </summary>
        private int _currentPlankToDrag;
        /// <summary>
        /// Index into test_iconPlanks and test_largePlankTexts of the next icon to place. It
        /// advances only after a correct icon drag starts, so an icon that was dropped wrongly is
        /// picked up again.
        /// </summary>
        private int _currentIconToDrag;
        /// <summary>
        /// Counts the wrong plank drags made in the fail modes; DragPlank stops counting at half
        /// the number of broken planks.
        /// </summary>
        private int _wrongPlanksDraggedCount;
        /// <summary>
        /// Overall verdict. Any outcome-state check that finds the activity in the wrong state
        /// clears it, and End_State passes it to VerifyFlowAtEnd.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Pointer position during a drag: ClickOnSprite sets it when the drag starts, and later
        /// calls pass it by reference to WalkToPoint.
        /// </summary>
        private Point beginPoint;
        /// <summary>
        /// Drop position chosen at the moment a drag starts; it is read by WalkToPoint on the
        /// following calls.
        /// </summary>
        private Point endPoint;
        /// <summary>
        /// Outcome the last drag was meant to produce. It stays true in Positive mode, becomes
        /// false after a chosen wrong drag and true again after a correct one.
        /// </summary>
        private bool _correctAnswerExpected = true;
        /// <summary>
        /// Set after a wrong drop has been started, so the next pick in the fail modes takes the
        /// correct target; that correct pick clears the flag again.
        /// </summary>
        private bool _itemDroppedWrongOnce = false;
        /// <summary>
        /// Indexes into test_brokenPlanks split by LeftSide and filled at KarateKidAnim1
        /// interaction 2. DragPlank indexes _leftSidePlanks, so that interaction has to run before
        /// any plank drag.
        /// </summary>
        private List<int> _rightSidePlanks;
        private List<int> _leftSidePlanks;
        /// <summary>
        /// Hooks this test into the automation framework and registers the expected state flow.
        /// Each flow entry is a state number followed by ".0", the interaction at which each
        /// handler calls VerifyFlow.
        /// </summary>
        public Test_PalabrasCompuestasIntroduccion(ActivityDependencies dependencies, IAutomation auto, IDateTime datetime, Automation.Interface.IAutomationDetector automationDetector) : base(dependencies)
        {
            _automation = auto;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            _automation.State = 0; // after SplashScreen

            //////////////  1. Status Flow //////////////
            _automation.Flow.Add(string.Format("{0}.0", SplashScreen), false);
            _automation.Flow.Add(string.Format("{0}.0", Intro), false);
            _automation.Flow.Add(string.Format("{0}.0", KarateKidAnim1), false);
            _automation.Flow.Add(string.Format("{0}.0", Correct), false);
            _automation.Flow.Add(string.Format("{0}.0", KarateKidAnim2), false);
            _automation.Flow.Add(string.Format("{0}.0", PutPictures), false);
            _automation.Flow.Add(string.Format("{0}.0", IconCorrect), false);
            _automation.Flow.Add(string.Format("{0}.0", EndofActivity), false);
            // 100 and 101 are the state numbers handled by SetIntoPlace_State and
            // SetIconIntoPlace_State.
            _automation.Flow.Add(string.Format("{0}.0", 100), false);
            _automation.Flow.Add(string.Format("{0}.0", 101), false);


            // The wrong-answer states are expected only in the fail modes, the only modes in which
            // DragPlank and DragIcon choose wrong targets.
            if (_automation.TestMode == TestModes.PositiveFail || _automation.TestMode == TestModes.PositiveFail3D)
            {
                _automation.Flow.Add(string.Format("{0}.0", Incorrect), false);
                _automation.Flow.Add(string.Format("{0}.0", IconIncorrect), false);
            }


        }
        #region Pre_Activity
        /// <summary>
        /// The steps here are shared by every handler below: leave early when the automation asks
        /// to end, run the base state, then act on the captured interaction.
        /// </summary>
        [State(SplashScreen)]
        public void SplashScreen_State()
        {

            // When the automation reports that the activity should end, LetsGo is called and the
            // rest of the handler is skipped.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Read before the base handler runs, so the switch acts on the interaction the
                // state was entered with even if the base call moves StateManager on.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    // A product exception from the base state posts a failed result but does not
                    // leave the handler; the switch below still runs.
                    base.SplashScreen_State();

                }
                catch (System.Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0: // Verify correct Flow 
                        _automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        break;
                }
            }
            catch (System.Exception ex)
            {
                // The outer catch covers errors in the test's own steps, such as a bad index
                // inside DragPlank, and also posts a failed result.
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        /// <summary>
        /// Only the flow check at interaction 0 is performed for this state.
        /// </summary>
        [State(Intro)]
        public void Intro_State()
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
                    base.Intro_State();

                }
                catch (System.Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0: // Verify correct Flow 
                        _automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        break;
                }
            }
            catch (System.Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }
        #endregion
        #region Repertoire
        // Interactive state with an interaction
        [State(KarateKidAnim1)]
        public void KarateKidAnim1_State()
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
                    base.KarateKidAnim1_State();
                }
                catch (System.Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }

                // Interactions not listed in the switch need no test action in this state.
                switch (_currentInteraction)
                {
                    case 0: // Verify correct Flow 
                        _automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        break;

                    // Splits the broken plank indexes by side before any drag. For example,
                    // LeftSide values true, false, true, false give _leftSidePlanks [0, 2] and
                    // _rightSidePlanks [1, 3].
                    case 2:
                        _rightSidePlanks = new List<int>();
                        _leftSidePlanks = new List<int>();
                        for (int i = 0; i < this.test_brokenPlanks.Count; i++)
                        {
                            if (test_brokenPlanks[i].LeftSide == false)
                            {
                                _rightSidePlanks.Add(i);
                            }
                            else
                            {
                                _leftSidePlanks.Add(i);
                            }
                        }
                        break;

                    case 9:
                        // Interaction 9 drives the first plank drag. The same call starts a drag
                        // while the button is up and walks and releases it while the button is
                        // held.
                        DragPlank(test_brokenPlanks);
                        break;

                    case 1:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        // Click To Continue/Fail State
        [State(Correct)]
        public void Correct_State()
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
                    base.Correct_State();
                }
                catch (System.Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0: // Verify correct Flow 
                        _automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        // Reaching Correct after a chosen wrong drag means the activity accepted a
                        // wrong pair. The run is marked failed but keeps going so the flow can
                        // still be checked.
                        if (_correctAnswerExpected == false)
                        {
                            _passed = false;
                            _logger.Error(string.Format("FAIL - In the Correct Plank Answer State when an incorrect answer was given."));
                        }
                        break;

                    case 8:
                        // Interaction 8 drives the next plank drag from this state.
                        DragPlank(test_brokenPlanks);
                        break;
                }

            }
            catch (System.Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        // Click To Continue/Fail State
        [State(Incorrect)]
        public void Incorrect_State()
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
                    base.Incorrect_State();
                }
                catch (System.Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0: // Verify correct Flow 
                        _automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        // Works like the check in Correct_State: reaching Incorrect after a
                        // correct drag clears _passed.
                        if (_correctAnswerExpected == true)
                        {
                            _passed = false;
                            _logger.Error(string.Format("FAIL - In the InCorrect Plank Answer State when a Correct answer was given."));
                        }
                        break;

                    case 3: // try to reset
                        // In the fail modes this retry takes the correct target, because DragPlank
                        // set _itemDroppedWrongOnce when it started the wrong drop.
                        DragPlank(test_brokenPlanks);
                        break;
                }
            }
            catch (System.Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        [State(KarateKidAnim2)]
        public void KarateKidAnim2_State()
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
                    base.KarateKidAnim2_State();
                }
                catch (System.Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0: // Verify correct Flow 
                        _automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        // Restarts plank selection at the first left-side plank for the drags made
                        // from this state.
                        _currentPlankToDrag = 0;
                        break;

                    case 11:
                        // Interaction 11 drives plank drags from this state, using the index just
                        // reset at interaction 0.
                        DragPlank(test_brokenPlanks);
                        break;
                }
            }
            catch (System.Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        [State(PutPictures)]
        public void AddIcons_State()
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
                    base.AddIcons_State();
                }
                catch (System.Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0: // Verify correct Flow 
                        _automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        break;

                    case 5:
                        // Interaction 5 starts or completes the first icon drag.
                        DragIcon();
                        break;
                }
            }
            catch (System.Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        [State(IconCorrect)]
        public void IconCorrect_State()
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
                    base.IconCorrect_State();
                }
                catch (System.Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0: // Verify correct Flow 
                        _automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        // Reaching IconCorrect after a chosen wrong icon drop marks the run
                        // failed.
                        if (_correctAnswerExpected == false)
                        {
                            _passed = false;
                            _logger.Error(string.Format("FAIL - In the Correct Icon Answer State when an incorrect answer was given."));
                        }
                        break;

                    case 3:
                        // Interaction 3 drives the next icon drag from this state.
                        DragIcon();
                        break;
                }
            }
            catch (System.Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        [State(IconIncorrect)]
        public void IconIncorrect_State()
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
                    base.IconIncorrect_State();
                }
                catch (System.Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0: // Verify correct Flow 
                        _automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        // Reaching IconIncorrect after a correct icon drop marks the run failed.
                        if (_correctAnswerExpected == true)
                        {
                            _passed = false;
                            _logger.Error(string.Format("FAIL - In the InCorrect Icon Answer State when a Correct answer was given."));
                        }
                        break;

                    case 3: // try to reset
                        // In the fail modes the retry picks the matching target, because DragIcon
                        // set _itemDroppedWrongOnce and left _currentIconToDrag unchanged.
                        DragIcon();
                        break;
                }
            }
            catch (System.Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        #endregion
        #region FinishActivity

        // END State
        [State(EndofActivity)]
        public void End_State()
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
                    base.End_State();
                }
                catch (System.Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0: // Verify correct Flow 
                        _automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        break;

                    case 5:


                        // Posts only once. _passed is handed to VerifyFlowAtEnd, its return value
                        // becomes the verdict, and that verdict is logged and posted. Any later
                        // arrival at interaction 5 calls AutomationLetsGo instead.
                        if (!this.posted)
                        {
                            this._passed = this._automation.VerifyFlowAtEnd(this._passed);
                            _logger.Info("* * * * * Pass/Fail state = " + this._passed + " * * * * *", false);
                            this._automation.PostFinalResult(this._passed);
                            this.posted = true;
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (System.Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }
        #endregion

        /// <summary>
        /// Handler for state 100, registered in the flow alongside the named states.
        /// </summary>
        [State(100)]
        public void SetIntoPlace_State()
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
                    base.SetIntoPlace_State();
                }
                catch (System.Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0: // Verify correct Flow 
                        _automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        break;

                    case 1:
                        // Interaction test if we reset and don't drag anything is considered incorrect answer
                        if (_correctAnswerExpected == true && test_nothingSelected == true)
                        {
                            _passed = false;
                            _logger.Error(string.Format("FAIL - In the InCorrect Answer State when a Correct answer was given."));
                        }
                        break;

                    // Interaction 2 continues plank dragging from state 100.
                    case 2:
                        DragPlank(test_brokenPlanks);
                        break;
                }
            }
            catch (System.Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        /// <summary>
        /// Handler for state 101; it only performs the flow check at interaction 0.
        /// </summary>
        [State(101)]
        public void SetIconIntoPlace_State()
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
                    base.SetIconIntoPlace_State();
                }
                catch (System.Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0: // Verify correct Flow 
                        _automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        break;
                }
            }
            catch (System.Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        /// <summary>
        /// Works in two phases across calls. While the left button is up, it chooses a left plank
        /// and a target, records which outcome should follow and starts the drag with
        /// ClickOnSprite. While the button is held, it calls WalkToPoint from beginPoint toward
        /// endPoint and releases the button once WalkToPoint returns true.
        /// </summary>
        private void DragPlank(List<BrokenPlank> brokenPlanks)
        {
            // Both stay 0 if the loop takes no index, and then plank 0 is used as both source and
            // target.
            int rightPlankToDrag = 0;
            int leftPlankToDrag = 0;

            if (!_automation.Controller.IsMouseButtonPressed(0)) // Left mouse button not pressed
            {
                // Scans from the last plank down, so the highest qualifying index is taken.
                // Positive mode, or a fail mode with a wrong drop pending, takes an index whose
                // FullWord equals the current left plank's. A fail mode with no wrong drop pending
                // skips matching indexes and takes the first one that differs.
                for (int i = brokenPlanks.Count - 1; i >= 0; i--)
                {
                    // find corresponding drop target to plank to be dragged
                    if (brokenPlanks[_leftSidePlanks[_currentPlankToDrag]].FullWord == brokenPlanks[i].FullWord)  // drag on left Side to corresponding right Side drop target
                    {
                        // check for wrong drag and take different route if drag works on first try or not
                        if ((_automation.TestMode == TestModes.Positive || (_automation.TestMode == TestModes.PositiveFail || _automation.TestMode == TestModes.PositiveFail3D) && _itemDroppedWrongOnce == true))
                        {
                            // correct drag
                            _logger.Info("          @@@@@@@@@@@@@@  CORRECT PLANK DRAG  @@@@@@@@@@@@@", false);

                            // Clearing the flag means the next plank in the fail modes starts
                            // again with a wrong pick.
                            _itemDroppedWrongOnce = false;
                            _correctAnswerExpected = true;

                            rightPlankToDrag = i;
                            leftPlankToDrag = _leftSidePlanks[_currentPlankToDrag];
                            break;
                        }
                    }
                    else if ((_automation.TestMode == TestModes.PositiveFail || _automation.TestMode == TestModes.PositiveFail3D) && !_itemDroppedWrongOnce)
                    {
                        // incorrect drag
                        _logger.Info("          @@@@@@@@@@@@@@  INCORRECT PLANK DRAG  @@@@@@@@@@@@@", false);
                        // Tells the outcome-state checks to expect the Incorrect state for this
                        // drop.
                        _correctAnswerExpected = false;

                        rightPlankToDrag = i;
                        leftPlankToDrag = _leftSidePlanks[_currentPlankToDrag];
                        break;
                    }
                }
                _logger.Info(string.Format(@"              @@@@@@  FullWord = ({0}), LeftSide = ({1}), RightSide = ({2})  @@@@@@",
                    brokenPlanks[rightPlankToDrag].FullWord, leftPlankToDrag, rightPlankToDrag), false);

                // The drop point is the left edge of the target's clickable rectangle, at half its
                // height. For example, Y 200 with height 80 gives Y 240.
                endPoint.Y = brokenPlanks[rightPlankToDrag].ClickableRectangle.Y + brokenPlanks[rightPlankToDrag].ClickableRectangle.Height * 0.5f;
                endPoint.X = brokenPlanks[rightPlankToDrag].ClickableRectangle.X;


                // Correct drags always pass this test. Wrong ones pass only while fewer than half
                // the planks (integer division) have been dragged wrongly. With 6 broken planks
                // the limit is 3: wrong drags 1 to 3 move _currentPlankToDrag to 1, 2 and 3, and
                // the third one then resets it to 0.
                if (_correctAnswerExpected == true ||
                    ((_automation.TestMode == TestModes.PositiveFail || _automation.TestMode == TestModes.PositiveFail3D) && _wrongPlanksDraggedCount < brokenPlanks.Count / 2)) // can only fail half the brokenPlanks
                {
                    // Start drag on left side
                    if (_automation.TestMode == TestModes.PositiveFail || _automation.TestMode == TestModes.PositiveFail3D)
                    {
                        if (_correctAnswerExpected == false)
                        {
                            // Below the quota _itemDroppedWrongOnce stays false, so successive
                            // picks stay wrong and each moves to the next left plank.
                            _wrongPlanksDraggedCount++;
                        }
                    }
                    beginPoint = _automation.Controller.ClickOnSprite(brokenPlanks[leftPlankToDrag].ClickableRectangle, true);
                    _currentPlankToDrag++;

                    // need to reset currentPlankToDrag index to zero to handle the correct drags if we've processed both sides
                    if (_wrongPlanksDraggedCount == brokenPlanks.Count / 2 && _correctAnswerExpected == false)
                    {
                        // Sends selection back to the first left plank, so the drags after the
                        // quota start from the beginning.
                        _currentPlankToDrag = 0;
                    }
                }
                else // wrong mode, dragging to incorrect target
                {
                    // Past the quota a wrong pick is still dropped, but the plank index is not
                    // advanced. The flag makes the next call pick the correct target for the same
                    // plank, so from then on each plank gets one wrong drop followed by a correct
                    // one.
                    _itemDroppedWrongOnce = true;
                    beginPoint = _automation.Controller.ClickOnSprite(brokenPlanks[leftPlankToDrag].ClickableRectangle, true);
                    return;
                }
            }
            else if (_automation.Controller.WalkToPoint(ref beginPoint, endPoint, 15))
            {
                // Ends the drag once WalkToPoint reports that the walk to endPoint is finished.
                _automation.Controller.ReleaseMouseButton(0);
            }
        }

        /// <summary>
        /// Uses the same two-phase drag as DragPlank, but for icons. The source is the icon plank
        /// at _currentIconToDrag. The target is the large plank whose index equals the chosen entry
        /// in test_iconPlanks.
        /// </summary>
        private void DragIcon()
        {
            // Stays 0 if no index qualifies, so the first large plank becomes the target.
            int iconToDrag = 0;
            if (!_automation.Controller.IsMouseButtonPressed(0)) // Left mouse button not pressed
            {
                // Scans forward. The correct target is the first icon plank whose FullWord equals
                // the text of large plank _currentIconToDrag; a wrong target is the first whose
                // FullWord differs. There is no quota here, so in the fail modes each icon gets a
                // wrong drop before its correct one whenever a differing target exists.
                for (int i = 0; i < test_iconPlanks.Count; i++)
                {
                    // find corresponding drop target to plank to be dragged
                    if (test_iconPlanks[i].FullWord == test_largePlankTexts[_currentIconToDrag].GetText())
                    {
                        // check for wrong drag and take different route if drag works on first try or not
                        if ((_automation.TestMode == TestModes.Positive || (_automation.TestMode == TestModes.PositiveFail || _automation.TestMode == TestModes.PositiveFail3D) && _itemDroppedWrongOnce == true))
                        {
                            // correct drag
                            _logger.Info("          @@@@@@@@@@@@@@  CORRECT ICON DRAG  @@@@@@@@@@@@@", false);

                            _itemDroppedWrongOnce = false;
                            _correctAnswerExpected = true;
                            iconToDrag = i;

                            break;
                        }
                    }
                    else if ((_automation.TestMode == TestModes.PositiveFail || _automation.TestMode == TestModes.PositiveFail3D) && !_itemDroppedWrongOnce)
                    {
                        // incorrect drag
                        _logger.Info("          @@@@@@@@@@@@@@  INCORRECT ICON DRAG  @@@@@@@@@@@@@", false);
                        _correctAnswerExpected = false;
                        iconToDrag = i;
                        break;
                    }
                }
                _logger.Info(string.Format(@"              @@@@@@  FullWord = ({0}), DropTarget Index = ({1})  @@@@@@",
                    test_iconPlanks[iconToDrag].FullWord, iconToDrag), false);


                // The drop point is the centre of the large plank. For example, X 100, width 60, Y
                // 300 and height 40 give (130, 320).
                endPoint.Y = test_largePlanks[iconToDrag].Y + test_largePlanks[iconToDrag].Height * 0.5f;
                endPoint.X = test_largePlanks[iconToDrag].X + test_largePlanks[iconToDrag].Width * 0.5f;

                if (_correctAnswerExpected == true)
                {
                    // The post-increment moves on to the next icon only once a correct drop has
                    // started.
                    beginPoint = _automation.Controller.ClickOnSprite(test_iconPlanks[_currentIconToDrag++].ClickableRectangle, true);
                }
                else // incorrect check
                {
                    // Leaves _currentIconToDrag unchanged so the same icon is retried. The flag
                    // makes that retry pick the matching target.
                    _itemDroppedWrongOnce = true;
                    beginPoint = _automation.Controller.ClickOnSprite(test_iconPlanks[_currentIconToDrag].ClickableRectangle, true);
                }
            }
            else if (_automation.Controller.WalkToPoint(ref beginPoint, endPoint, 15))
            {
                // Ends the icon drag once WalkToPoint reports arrival at the drop point.
                _automation.Controller.ReleaseMouseButton(0);
            }
        }


    }
}
