/*
 * Drives the SemillasCulturales activity through an automated test run by wrapping four of its
 * states. Each wrapped state first asks the automation whether to end. Otherwise it runs the
 * product state, logs and flags any exception as a failure, and then acts on the interaction
 * number it read before the product code ran. Interaction 0 reports the state to the flow table
 * that the constructor fills. Later interactions press, release and advance through the clickable
 * items one step per call, and Finished_State posts the result once before handing control back to
 * the automation.
 */
using System;
using System.Linq;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Static;

namespace Imagine.Activities.Test_SemillasCulturales
{
    /// <summary>
    /// The test subclasses the product activity, so each state method below either hides the base
    /// one with new or calls the base implementation by name before adding its own automation
    /// steps.
    /// </summary>
    [AutomationMode(TestModes.Simple, Language.English, true)]
    [AutomationMode(TestModes.Mode_6, false)]
    [AutomationActivityTest]
    [AutomationMode(TestModes.Default, Language.Spanish, true)]
    public class Test_SemillasCulturales : SemillasCulturales.SemillasCulturales
    {
        #region Private Fields

        /// <summary>
        /// It is used before anything else in the constructor, so it must be non-null there.
        /// </summary>
        private readonly IAutomation _automation; // AUTOMATION
        private readonly ILogger _logger; 
        /// <summary>
        /// Set after the final result is posted, so Finished_State posts only once; later calls at
        /// that interaction go to AutomationLetsGo instead.
        /// </summary>
        private bool _posted;

        /// <summary>
        /// Only gates the extra DEBUG log lines and changes no test behaviour.
        /// </summary>
        private bool _debug = false;
        /// <summary>
        /// Step of the clickItem sequence: 0 presses on the current item, 1 releases, 2 chooses the
        /// next item or finishes, and 3 presses the move-on button.
        /// </summary>
        private int _switchClickSprite;
        /// <summary>
        /// Index into test_clickableList of the item clickItem is working on; it is reset to 0 at
        /// Page_State interaction 7.
        /// </summary>
        private int _clickOnSpriteIndex;

        #endregion

        #region OnFirstModeForegroundActivity

        /// <summary>
        /// SetupAutomation receives this activity before SetFlow fills the Flow table, and both
        /// finish before any state method can run on this object.
        /// </summary>
        public Test_SemillasCulturales(ActivityDependencies dependencies, IAutomation auto)
            : base(dependencies)
        {
            _automation = auto; /////// AUTOMATION
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true); // AUTOMATION
            SetFlow();                      

            // Logs the student's L1 language and the chosen test mode once, so each run's log
            // records what it ran with.
            _logger.Info(string.Format("             @@@@@@@@@@@@@@@  Language = ({0})" +
                ", TestMode = ({1})  @@@@@@@@@@@@@@", Student.L1, _automation.TestMode));
        }

        #endregion        

        #region Intro_State

        /// <summary>
        /// Holds the interaction read at the start of the current state call, and is -1 only before
        /// the first state runs. The switch statements use this copy rather than
        /// StateManager.Interaction, which the base state code may move on.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is replaced only by VerifyFlowAtEnd in Finished_State. Failures caught
        /// in the state methods set _automation.Passed instead.
        /// </summary>
        private bool _passed = true;

        /// <summary>
        /// Hides the base Intro_State and wraps it in three stages: an end check, the product call,
        /// and verification for the interaction read beforehand. The other state methods follow the
        /// same shape.
        /// </summary>
        [State(1)]
        public new void Intro_State()
        {
            // When the automation says the activity should end, LetsGo is called, and neither the
            // product code nor any verification runs for this call.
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
                    // Product code runs inside its own try, so its exceptions are logged as
                    // product failures, separately from errors thrown by the test steps in the
                    // outer try.
                    base.Intro_State();
                }
                catch (Exception ex) //// Catch any exception in product code
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                        StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    // Marks the run failed and asks it to end, but execution still falls through
                    // to the switch below for this call.
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    #region Verification on each Interaction/State
                    case 0:  /////// AUTOMATION
                        // Reports the pair (state, 0), the same pairs that SetFlow registers as
                        // "state.0" keys.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    #endregion
                }

            }
            catch (Exception ex) //// Catch any failure in test code
            {
                // Argument order differs from placeholder order: {2} is the exception message and
                // {3} is the automation state, so the text reads state, interaction, automation
                // state, then message.
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;

            }
        }

        /// <summary>
        /// Moves the state manager to state 2 before the product's own move-on handling runs; step
        /// 3 of clickItem also reaches this method.
        /// </summary>
        public override void OnMoveOnButton()
        {
            StateManager.GoToState(2);
            base.OnMoveOnButton();
        }
        #endregion

        #region Page_State

        [State(2)]
        public void Page_State()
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
                    base.Page_State();
                }
                catch (Exception ex) //// Catch any exception in product code
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                        StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    #region Verification on each Interaction/State
                    case 0:  /////// AUTOMATION
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    #endregion

                    case 7:

                        // Logs the number of clickable items on the page; clickItem stops after
                        // the last of them.
                        if (_debug) _logger.Info(string.Format("@@@@ DEBUG @@@@ State 2 Page_State -- Clickable Items on Page = ({0})", test_clickableList.Count));
                  
                        // Both counters are reset here so that clickItem starts with a press on
                        // item 0.
                        _switchClickSprite = 0;
                        _clickOnSpriteIndex = 0;
                        break;

                    case 8:
                        // Each call at interaction 8 advances clickItem by exactly one step, so
                        // pressing, releasing and deciding for one item take three calls.
                        clickItem(_clickOnSpriteIndex);
                        break;

                }

            }
            catch (Exception ex) //// Catch any failure in test code
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;

            }
        }
        #endregion Page_State

        #region Clicked_State

        /// <summary>
        /// Wraps the product's Clicked_Image state; at interaction 7 it continues the clickItem
        /// sequence that Page_State started, using the same shared counters.
        /// </summary>
        [State(3)]
        public void Clicked_Image()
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
                    base.Clicked_Image();
                }
                catch (Exception ex) //// Catch any exception in product code
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                        StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    #region Verification on each Interaction/State
                    case 0:  /////// AUTOMATION
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    #endregion
                    case 7:
                        clickItem(_clickOnSpriteIndex);
                        break;
                }

            }
            catch (Exception ex) //// Catch any failure in test code
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;

            }
        }
        #endregion Clicked_State

        #region Finished_State

        /// <summary>
        /// Wraps the final state; at interaction 4 it settles and posts the test result.
        /// </summary>
        [State(4)]
        public void Finished_State()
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
                    base.Finished_State();
                }
                catch (Exception ex) //// Catch any exception in product code
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                        StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    #region Verification on each Interaction/State
                    case 0:  /////// AUTOMATION
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    #endregion
                    case 4:
                        // The first call at interaction 4 posts the result and sets _posted; any
                        // later call at that interaction calls AutomationLetsGo instead of posting
                        // again.
                        if (!_posted)
                        {
                            // VerifyFlowAtEnd receives the current _passed, and its return value
                            // becomes the result that is logged and posted.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            _logger.Info("Final result: " + _passed + " Dataset: " + DataSet);
                            _automation.PostFinalResult(_passed); /////// AUTOMATION
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;

                }
            }
            catch (Exception ex) //// Catch any failure in test code
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                   StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;

            }
        }
        #endregion Finished_State

        #region CLICK_ITEM
        /// <summary>
        /// Advances the click sequence by one step per call, with _switchClickSprite as the step
        /// and spriteIndex as the item. Example with three items: item 0 is pressed, then released,
        /// then 3 != 1, so the index becomes 1 and the step returns to 0. Item 1 goes the same way.
        /// For item 2 the check 3 == 3 holds, the step becomes 3, and the next call presses
        /// move-on.
        /// </summary>
        private void clickItem(int spriteIndex)
        {
            switch (_switchClickSprite)
            {
                case 0:

                    if (_debug)
                    {
                        _logger.Info("@@@@ DEBUG @@@@ clickItem() -- CASE 0 ");
                        _logger.Info(string.Format("@@@@ DEBUG @@@@ CASE 0 -- Click spriteIndex ({0}) in test_clickableList.", spriteIndex));
                    }

                    // Presses on the item; the release follows only on the next call, at step 1.
                    _automation.Controller.ClickOnSprite(test_clickableList[spriteIndex], true);
                    _switchClickSprite++;
                    break;

                case 1:
                    if (_debug)
                    {
                        _logger.Info("@@@@ DEBUG @@@@ clickItem() -- CASE 1 ");
                        _logger.Info(string.Format("@@@@ DEBUG @@@@ CASE 1 -- Release mouse from spriteIndex ({0}) in test_clickableList.", spriteIndex));
                    }

                    _automation.Controller.ReleaseMouseButton();
                    _switchClickSprite++;
                    break;

                case 2:
                    if (_debug)
                    {
                        _logger.Info("@@@@ DEBUG @@@@ clickItem() -- CASE 2 ");
                        _logger.Info(string.Format("@@@@ DEBUG @@@@ CASE 2 -- Check values -- test_clickableList.Count ({0}) == (spriteIndex + 1) ({1}).", test_clickableList.Count, (spriteIndex + 1)));
                    }
                    // spriteIndex + 1 equals the count only for the last item in the list.
                    if (test_clickableList.Count == (spriteIndex + 1))
                    {

                        if (_debug)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ clickItem() -- CASE 2 ");
                            _logger.Info(string.Format("@@@@ DEBUG @@@@ CASE 2 -- Increment _switchClickSprite from ({0}) to ({1}).", _switchClickSprite, (_switchClickSprite + 1)));
                            _logger.Info("@@@@ DEBUG @@@@ CASE 2 -- Switch to OnMoveOn call ");
                        }

                        _switchClickSprite++;
                    }
                    else
                    {
                        if (_debug)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ clickItem() -- CASE 2 ");
                            _logger.Info(string.Format("@@@@ DEBUG @@@@ CASE 2 -- Increment _clickOnSpriteIndex from ({0}) to ({1}).", _clickOnSpriteIndex, (_clickOnSpriteIndex + 1)));
                        }

                        // Moves to the next item and restarts at the press step.
                        _clickOnSpriteIndex++;
                        _switchClickSprite = 0;
                    }
                    break;

                case 3:
                    if (_debug)
                    {
                        _logger.Info("@@@@ DEBUG @@@@ clickItem() -- CASE 3 -- Clicking OnMoveOn");
                    }
                    // Step 3 is not advanced, so any further call while at step 3 invokes
                    // OnMoveOnButton again.
                    OnMoveOnButton();

                    break;

            }
        }
        #endregion CLICK_ITEM

        #region CreateTest
        /// <summary>
        /// Registers one flow entry per state, keyed "1.0" to "4.0" and all starting false; for
        /// example, string.Format yields "2.0" for state 2.
        /// </summary>
        private void SetFlow()
        {
            _automation.Flow.Add(string.Format("{0}.0", 1), false);
            _automation.Flow.Add(string.Format("{0}.0", 2), false);
            _automation.Flow.Add(string.Format("{0}.0", 3), false);
            _automation.Flow.Add(string.Format("{0}.0", 4), false);
        }
        #endregion CreateTest

    }
}
