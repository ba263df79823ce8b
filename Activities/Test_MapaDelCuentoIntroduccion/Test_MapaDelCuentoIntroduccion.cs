/*
 * Runs the MapaDelCuentoIntroduccion activity under automation by wrapping each of its state
 * methods. Every wrapper first lets automation end the activity early, then records the
 * interaction and runs the product's own state inside a guard that turns product exceptions into a
 * failed, ended test. At interaction 0 each wrapper checks the state against the expected order
 * that SetFlow builds in the constructor. Play interaction 1 drives the only input, clicking the
 * five map boxes in turn through ClickSprite. The final result is posted from whichever of Intro
 * interaction 7 or End interaction 3 is reached first, with _posted shared between them so posting
 * happens once.
 */
using System.Collections.Generic;
using Imagine.Activities.MapaDelCuentoIntroduccion;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Imagine.Activities.Test_MapaDelCuentoIntroduccion
{
    /// <summary>
    /// This script registers for PassLTSOneMinusOne and for PassLTSOne in Spanish; the same clicks
    /// run in both modes.
    /// </summary>
    [AutomationMode(TestModes.PassLTSOneMinusOne)]
    [AutomationActivityTest]
    [AutomationMode(TestModes.PassLTSOne, Language.Spanish)]
    public class Test_MapaDelCuentoIntroduccion : MapaDelCuentoIntroduccion.MapaDelCuentoIntroduccion
    {
        /// <summary>
        /// Interaction of the state now running, stored before the product state runs; -1 until the
        /// first state runs.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Result that gets posted; it starts true and is replaced by the VerifyFlowAtEnd result
        /// just before posting. The exception handlers do not touch it: they set _automation.Passed
        /// instead.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Automation object shared by all state wrappers for flow checks, mouse input and posting.
        /// </summary>
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Shared by Intro_State and End_State; once true, their posting case hands control back
        /// through AutomationLetsGo instead of posting again.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Holds the automation script read at Intro interaction 0; it stays null when there is no
        /// script or tracker validation is on.
        /// </summary>
        private Dictionary<string, object> listScriptString;
        /// <summary>
        /// Stored here but not read anywhere else in this class.
        /// </summary>
        readonly IAutomationDetector _automationDetector;
        private System.DateTime _startTime;
        /// <summary>
        /// Injected clock that supplies the start time.
        /// </summary>
        private readonly IDateTime _dateTime;

        /// <summary>
        /// Activity constructor
        /// </summary>
        /// <param name="automationDetector">IAutomationDetector implementation to detect if TestAutomation ran or not</param>
        public Test_MapaDelCuentoIntroduccion(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector, IDateTime dateTime)
            : base(dependencies)
        {
            // Kept before SetupAutomation so the automation object is ready for every state
            // wrapper.
            _automation = auto;
            // The logger comes from the same dependencies passed to the base activity.
            _logger = dependencies.Logger;
            // Setup runs before SetFlow, and SetFlow reads DataSet, so the data set has to be
            // known by the time the constructor runs.
            _automation.SetupAutomation(this);
            _automationDetector = automationDetector;
            _dateTime = dateTime;
            // The start time is read from the injected clock rather than the system clock.
            _startTime = _dateTime.Now;
            // The expected state order is built once at construction; see SetFlow.
            SetFlow();
        }

        #region States

        /// <summary>
        /// The State attribute binds this wrapper to the Intro state; the product's own Intro_State
        /// is reached through base.
        /// </summary>
        [State(StateNames.Intro_State)]
        public void Intro_State()
        {
            // When automation asks to end early, skip the product state and the checks and let the
            // activity finish.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Stored before the product runs, so the switch below acts on the interaction this
                // frame began in, even if the product moves on during the call.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    // A product exception is logged and ends the test as failed; the script checks
                    // below still run for this frame.
                    base.Intro_State();
                }
                catch (System.Exception prodException)
                {
                    // The state and interaction are logged as they stand after the failing product
                    // call.
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                                    StateManager.State, StateManager.Interaction, prodException.Message));
                    _logger.Error(prodException.StackTrace);
                    // These flags live on the automation object; _passed in this class is left as
                    // it is.
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                // Only interactions 0 and 7 have script work in the Intro state; every other
                // interaction just runs the product.
                switch (_currentInteraction)
                {
                    case 0:
                        // Each state checks its place in the flow once, on entering interaction 0.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        //  If we detect an automation script, we will read the details into the 
                        //  automation dictionary.
                        if (_automation.Script != null && ((_automation.TestType & TestTypes.PerformTrackerValidation) != TestTypes.PerformTrackerValidation))
                        {
                            // Reached only when a script exists and the PerformTrackerValidation
                            // bit is clear in the TestType mask; a mask holding that bit together
                            // with others still goes to the else branch.
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL");

                            // Stores a reference to the automation's dictionary, not a copy of its
                            // entries.
                            listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL");
                        }
                        break;
                    // Intro interaction 7 is one of two places that post a result; End_State
                    // interaction 3 is the other. _posted makes sure only the first one reached
                    // posts.
                    case 7:
                        if (!_posted)
                        {
                            // The flow check is combined into the result before posting, so a
                            // wrong state order fails the run.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            // _posted is set before PostFinalResult, so if posting throws, the
                            // outer catch logs it and later frames still take the AutomationLetsGo
                            // branch rather than posting again.
                            _posted = true;
                            // The data set is logged with the result because it decides which
                            // states SetFlow expects.
                            _logger.Info("Final result: (" + _passed + "),  TestMode: (" + _automation.TestMode + "),  Dataset: (" + DataSet + ")");
                            _automation.PostFinalResult(_passed);

                        }
                        else
                        {
                            // Once posted, every later frame hands control back to automation.
                            _automation.AutomationLetsGo(this); // End of the Activity Test.
                        }
                        break;
                } // end switch
            }
            catch (System.Exception e)
            {
                // Errors thrown by the script's own steps land here; the format puts the
                // automation state at {3} and the message at {2}, so the log reads state,
                // interaction, automation state, then message.
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }

        }

        /// <summary>
        /// Wraps the product's Play state; interaction 1 here is where every map click happens.
        /// </summary>
        [State(StateNames.Play_State)]
        public void Play_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                // The product's Play_State is not called in a frame that ends early.
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    // The product state runs first, so any change it makes to test_clickCount this
                    // frame is seen by the click switch below.
                    base.Play_State();
                }
                catch (System.Exception prodException)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                                                StateManager.State, StateManager.Interaction, prodException.Message));
                    _logger.Error(prodException.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // This case runs on each frame spent in interaction 1, which is what lets
                    // ClickSprite alternate between pressing and releasing.
                    case 1:

                        // test_clickCount picks which map box to click, from 1 to 5 in order; a
                        // count of 5 or more matches no case and nothing is clicked.
                        switch (test_clickCount)
                        {
                            // test_clickCount is not changed here; the script moves to the next
                            // box only when the product's count changes. With a count of 0 the
                            // first frame presses box 1, the next releases it, and box 1 is
                            // pressed again until the count reaches 1.
                            case 0:
                                // ClickSprite alternates by frame: one frame presses, the next
                                // releases, so each box takes at least two frames.
                                ClickSprite(test_mapBox1Zoom);
                                // The value ClickSprite returns is not used by any of these cases.
                                break;
                            case 1:
                                ClickSprite(test_mapBox2Zoom);
                                break;
                            case 2:
                                ClickSprite(test_mapBox3Zoom);
                                break;
                            case 3:
                                ClickSprite(test_mapBox4Zoom);
                                break;
                            case 4:
                                ClickSprite(test_mapBox5Zoom);
                                break;
                        }
                        break;
                } // end switch
            }
            catch (System.Exception e)
            {
                // Script errors mark the run failed and end it, the same as product errors.
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
            
        }

        /// <summary>
        /// Wraps the product's ViewPersonajes state; the script adds only the flow check and issues
        /// no input here.
        /// </summary>
        [State(StateNames.ViewPersonajes_State)]
        public void ViewPersonajes_State()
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
                    base.ViewPersonajes_State();
                }
                catch (System.Exception prodException)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                                                StateManager.State, StateManager.Interaction, prodException.Message));
                    _logger.Error(prodException.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                } // end switch
            }
            catch (System.Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Same wrapper shape as ViewPersonajes_State: the product state, then a flow check at
        /// interaction 0, with no clicks.
        /// </summary>
        [State(StateNames.ViewEscenario_State)]
        public void ViewEscenario_State()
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
                    base.ViewEscenario_State();
                }
                catch (System.Exception prodException)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                                                 StateManager.State, StateManager.Interaction, prodException.Message));
                    _logger.Error(prodException.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                } // end switch
            }
            catch (System.Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Wraps the ViewProblema state with the flow check only.
        /// </summary>
        [State(StateNames.ViewProblema_State)]
        public void ViewProblema_State()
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
                    base.ViewProblema_State();
                }
                catch (System.Exception prodException)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                                                 StateManager.State, StateManager.Interaction, prodException.Message));
                    _logger.Error(prodException.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                } // end switch
            }
            catch (System.Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Wraps the ViewTrama state with the flow check only.
        /// </summary>
        [State(StateNames.ViewTrama_State)]
        public void ViewTrama_State()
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
                    base.ViewTrama_State();
                }
                catch (System.Exception prodException)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                                                StateManager.State, StateManager.Interaction, prodException.Message));
                    _logger.Error(prodException.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                } // end switch
            }
            catch (System.Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Wraps the ViewSolucion state, the last view listed in SetFlow before End_State.
        /// </summary>
        [State(StateNames.ViewSolucion_State)]
        public void ViewSolucion_State()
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
                    base.ViewSolucion_State();
                }
                catch (System.Exception prodException)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                                                StateManager.State, StateManager.Interaction, prodException.Message));
                    _logger.Error(prodException.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                } // end switch
            }
            catch (System.Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Wraps the product's End state and holds the second place where the result can be posted.
        /// </summary>
        [State(StateNames.End_State)]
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
                    // The product End state runs before the posting check, so a product failure in
                    // the same frame is logged first.
                    base.End_State();
                }
                catch (System.Exception prodException)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                                                StateManager.State, StateManager.Interaction, prodException.Message));
                    _logger.Error(prodException.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // End interaction 3 posts the result only if Intro interaction 7 has not
                    // already done so.
                    case 3:
                        if (!_posted)
                        {
                            // As in Intro interaction 7, the flow check is folded into _passed and
                            // _posted is set before the post is sent.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            _logger.Info("Final result: (" + _passed + "),  TestMode: (" + _automation.TestMode + "),  Dataset: (" + DataSet + ")");
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            // Reached on each frame after posting, including when Intro
                            // interaction 7 posted first.
                            _automation.AutomationLetsGo(this); // End of the Activity Test.
                        }
                        break;
                } // end switch
            }
            catch (System.Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion


        #region Interactions

        /// <summary>
        /// Returns true on a frame that releases a held button and false on a frame that issues a
        /// new click; it never presses and releases in the same call.
        /// </summary>
        private bool ClickSprite(Interface.Sprites.ISprite spriteToClick)
        {
            // A button still down from the previous frame's click is released first, and the
            // sprite is not clicked again in that frame.
            if (_automation.Controller.IsMouseButtonPressed(0))
            {
                _automation.Controller.ReleaseMouseButton(0, true);
                return true;
            }

            // The click is aimed with zero offsets.
            _automation.Controller.ClickOnSprite(spriteToClick, true, 0, 0, 0, 10, null);
            // False tells the caller a new click was issued this frame.
            return false;
        }
        #endregion
        /// <summary>
        /// Sets up the Automation States - Must call this function to get automation working!
        /// </summary>
        private void SetFlow()
        {
            // The Intro entry is added for every data set, so it is always first in the expected
            // order.
            _automation.Flow.Add(string.Format("{0}.0", (int)StateNames.Intro_State));

            // Only data set 1 lists the later states; for any other value the expected order holds
            // just the Intro entry.
            if (DataSet == 1)
            {
                // Each wrapper's flow check and the final VerifyFlowAtEnd compare against these
                // entries, so their order has to follow the order the product moves through its
                // states.
                _automation.Flow.Add(string.Format("{0}.0", (int)StateNames.Play_State));
                _automation.Flow.Add(string.Format("{0}.0", (int)StateNames.ViewPersonajes_State));
                _automation.Flow.Add(string.Format("{0}.0", (int)StateNames.ViewEscenario_State));
                _automation.Flow.Add(string.Format("{0}.0", (int)StateNames.ViewProblema_State));
                _automation.Flow.Add(string.Format("{0}.0", (int)StateNames.ViewTrama_State));
                _automation.Flow.Add(string.Format("{0}.0", (int)StateNames.ViewSolucion_State));
                // End_State is the last expected state, after the five view states.
                _automation.Flow.Add(string.Format("{0}.0", (int)StateNames.End_State));

            }
        }


    }
}
