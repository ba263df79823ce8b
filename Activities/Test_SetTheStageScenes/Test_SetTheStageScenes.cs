/*
 * Wraps the scene activity's state 1 in automation checks. Each call first runs the base state.
 * Interaction 0 then verifies the flow and disables a showing nav bar, interaction 1 restarts the
 * timer when a stage is set, and interaction 2 checks the play time and posts the result once.
 * Errors from the base state and from the test's own checks are caught and logged separately, so
 * neither escapes State1.
 */
using System;
using Imagine.Activities.SetTheStageScenes;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Controllers;
using Imagine.Interface.UI;
using Imagine.Interface.Utils.Processor;
using Imagine.Interface.Pel;
using Imagine.Interface.Enum;
using Imagine.Interface.Sprites;
using Imagine.Interface.Primitives;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Test_SetTheStageScenes
{
    /// <summary>
    ///  Offline Automation test of the SetTheStageScene Activity.
    /// </summary>
    /// <remarks>
    ///   It must play for no less than 1 second and no more than 30 seconds.  
    /// </remarks>
    [AutomationActivityTest]
    public class Test_SetTheStageScenes : Imagine.Activities.SetTheStageScenes.SetTheStageScenes
    {
        private readonly IDateTime _dateTime;
        private readonly IAutomationDetector _automationDetector;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;

        /// <summary>
        /// Guards the final post so the result is sent once, even if interaction 2 runs again.
        /// </summary>
        private bool _posted;
        private int _currentInteraction = -1;
        private int _minTime = 1000;  // Min Time in Miliseconds.
        private int _maxTime = 30000;  // Max time in Miliseconds.
        /// <summary>
        /// Multiplier on both time limits: 1 in GUI mode, changed to 0.1 in interaction 2
        /// otherwise.
        /// </summary>
        private double timerAdjustment = 1;  // adjust for player headless mode
        private bool _passed = true;
        private DateTime _started = DateTime.Now;


        public Test_SetTheStageScenes(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IAutomationDetector automationDetector)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _dateTime = dateTime;
            _automationDetector = automationDetector;
            _started = _dateTime.Now;

            _automation.SetupAutomation(this);

            SetFlow();
        }

        // Displays question to user.
        [State(1)]
        public void State1()
        {
            // When the automation says to end, the activity moves on at once, and neither the base
            // state nor the checks run.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // Captured before the base state runs, so the switch acts on the interaction this
                // call entered with even if the base moves it on.
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State1();
                }
                catch (Exception ex)
                {
                    // Base errors are logged as activity errors, and the test checks below still
                    // run.
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            var isNavBarShowing = ((INavBar)UtilBar).IsShowing;
                            if (isNavBarShowing == true && isNavBarShowing != null)
                            {
                                _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                                ((INavBar)UtilBar).Disable();
                            }
                        }
                        break;
                    case 1:
                        {
                            // Reset test timer
                            if (test_stageToPlay != null)
                            {
                                // Timing restarts here only when a stage is set; otherwise it runs
                                // from construction.
                                _started = _dateTime.Now;
                            }
                        }
                        break;
                    case 2:
                        {
                            var timeDiff = (_dateTime.Now - _started).TotalMilliseconds;
                            _logger.Info("           #################  Activity Played Time = (" + timeDiff + ")  ###############");
                            //adjust the timer if not in GUI mode.
                            if (!_automationDetector.IsGUIMode) timerAdjustment = .1;

                            // Outside GUI mode the allowed window shrinks from 1000–30000 ms to
                            // 100–3000 ms; e.g. 5000 ms passes in GUI mode but fails headless,
                            // being over 3000.
                            if (timeDiff < _minTime * timerAdjustment || timeDiff > _maxTime * timerAdjustment)
                            {
                                _logger.Error("**AUTOMATION TEST FAILED** - Activity Played Time - (" + timeDiff + "), was either shorter than (" + (_minTime * timerAdjustment) + "), or longer than (" + (_maxTime * timerAdjustment) + ").");
                                _passed = false;
                            }

                            if (!_posted)
                            {
                                //Comparing to see if the flow contains added values.
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                _posted = true;
                                _logger.Info("Final result: " + _passed + " Dataset: " + DataSet);
                                _automation.PostFinalResult(_passed);
                                _automation.AutomationLetsGo(this);
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Errors in the checks themselves are logged as automation errors.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #region Flow Functions

        private void SetFlow()
        {
            // Registers the key "1.0" (state 1, interaction 0) as false; interaction 0 calls
            // VerifyFlow with that same state and interaction.
            _automation.Flow.Add(1 + ".0", false);
        }

        #endregion

    }
}
