/*
 * Plays the FluentReader activity by reacting to each interaction of its module-running state. It
 * clicks the current module's "Button" when an envelope or record module is waiting, and releases
 * any click still held when the envelope or recording becomes ready. It posts the final result
 * when the lets-go module appears, and a later call at that point leaves the activity instead. A
 * stopwatch running from the "beep" audio to the "instruct9" audio logs an error in GUI mode
 * unless the time measured is one whole minute.
 */
using System;
using System.Diagnostics;
using Imagine.Activities.FluentReader;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_FluentReader
{
    [AutomationMode(TestModes.Release, true)]
    [AutomationActivityTest]
    public class Test_FluentReader : FluentReader.FluentReader
    {
        private readonly IAutomation _automation;
        private readonly IAutomationDetector _automationDetector;
        private readonly ILogger _logger;
        private int _currentInteraction = -1;
        private bool _passed = true;
        /// <summary>
        /// Makes AutomationPost post only once; any call after the first moves on with
        /// AutomationLetsGo instead.
        /// </summary>
        private bool _posted = false;
        /// <summary>
        /// Started on the "beep" audio and stopped on "instruct9".
        /// </summary>
        private Stopwatch _stopWatch = new Stopwatch();
        private bool _debug = true;

        public Test_FluentReader(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automationDetector = automationDetector;
            _automation.SetupAutomation(this, true);
            // While _debug is true, a grid and a mouse indicator are created for this activity as
            // it is built.
            if (_debug)
            {
                _automation.Controller.CreateGrid(this);
                _automation.Controller.CreateMouseIndicator(this);
            }
            // The expected flow keys are registered here, so they exist before any state handler
            // calls VerifyFlow.
            SetFlow();
        }


        [State(STATE_BEGIN)]
        public new void State1()
        {
            // Handing the base method to EmptyAutomationState means no automation step is added
            // for the opening state.
            _automation.EmptyAutomationState(base.State1, StateManager.State, StateManager.Interaction);
        }

        [State(STATE_RUN_MODULES)]
        public new void State2()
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
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case (int)WaitTillDoneInteractions.WAITING:
                        // VerifyFlow runs on every WAITING interaction, whichever module is
                        // current.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // While the lets-go module is not yet done, each WAITING call lands in
                        // AutomationPost: the first posts the result and later ones call
                        // AutomationLetsGo.
                        if ((GetCurrentModule().ModuleID == "m_ShowLetsGoBtn") && !(GetCurrentModule().Done))
                        {
                            AutomationPost();
                        }
                        break;
                    case (int)WaitTillDoneInteractions.ENVELOPE_PRESENTED:
                        // A click still being processed is released here, so it does not stay held
                        // into the envelope interaction.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                        }
                        // The module's clickable under the key "Button" must exist, or the indexer
                        // throws and the outer catch logs the error.
                        if ((GetCurrentModule().ModuleID == "m_PressEnvelopeBtn") && (!GetCurrentModule().Done))
                        {
                            _automation.Controller.ClickOnSprite(GetCurrentModule().Clickables["Button"]);
                        }
                        break;
                    case (int)WaitTillDoneInteractions.ENVELOPE_READY:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                        }
                        break;
                    case (int)WaitTillDoneInteractions.RECORDING_PRESENTED:
                        if ((GetCurrentModule().ModuleID == "m_PressRecordBtn") && (!GetCurrentModule().Done))
                        {
                            _automation.Controller.ClickOnSprite(GetCurrentModule().Clickables["Button"]);
                        }
                        break;
                    case (int)WaitTillDoneInteractions.RECORDING_READY:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(RewardScreenStateNumber)]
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
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 43:
                        _automation.AutomationLetsGo(this);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

         /// <summary>
         /// The first call folds the flow check into _passed, logs it together with DataSet, and
         /// posts it. Every later call calls AutomationLetsGo instead.
         /// </summary>
         public void AutomationPost()
        {
            if (_posted == false)
            {
                _passed = _automation.VerifyFlowAtEnd(_passed);
                _posted = true;
                _logger.Info("Final result: " + _passed + " Dataset: " + DataSet , false);
                _automation.PostFinalResult(_passed);
            }
            else
            {
                _automation.AutomationLetsGo(this);
            }

        }

        /// <summary>
        /// Returns null after logging a warning when _currModule does not implement
        /// IAutomationActivityModule. Callers that then read ModuleID throw, and the outer catch of
        /// State2 logs the exception.
        /// </summary>
        private IAutomationActivityModule GetCurrentModule()
        {
            var currentMod = _currModule as IAutomationActivityModule;
            if (currentMod == null)
            {
                LoggingManager.Warning("_currModule is not an instance of IAutomationActivityModule.");
            }
            return currentMod;
        }

        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            if (e.Audio.AudioName == "beep")
            {
                // Stopwatch.Start resumes without resetting, so a second "beep" adds to the time
                // already measured.
                _stopWatch.Start();
            }
            if (e.Audio.AudioName == "instruct9")
            {
                _stopWatch.Stop();
                if (_automationDetector.IsGUIMode)
                {
                    // The cast truncates the minutes: 90 seconds gives 1.5, which becomes 1 and
                    // logs nothing. 59 seconds becomes 0 and 125 seconds becomes 2, and both log
                    // errors. The accepted range is therefore 60 seconds up to just under 120
                    // seconds.
                    var minutes =(int)TimeSpan.FromMilliseconds(_stopWatch.ElapsedMilliseconds).TotalMinutes;
                    if (minutes < 1)
                    {
                        _logger.Error("Timer ended before a minute: Expected 1 minute: Actual " + minutes + " minute(s)");
                    }
                    else if (minutes > 1)
                    {

                        _logger.Error("Timer went over a minute: Expected 1 minute: Actual " + minutes + " minute(s)");
                    }
                }
            }
        }

        private void SetFlow()
        {
            // Flow keys are added only in Release mode; in other test modes the flow dictionary is
            // left as it is.
            if(_automation.TestMode == TestModes.Release)
            {
                _automation.Flow.Add(@"1.0", false);
                _automation.Flow.Add(@"2.0", false);
            }
        }
    }
}
