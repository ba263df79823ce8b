/*
 * Runs the SoundStretch activity under an automation harness as a test. At construction it records
 * the expected visits as "state.interaction" strings. States 1 to 3 pass the matching base state
 * method to the harness's EmptyAutomationState. States 4 and 5 run the base state themselves and
 * then act on the interaction number, checking the flow at interaction 0, clicking the green
 * button, and posting the verified result before the harness ends the activity. Either of these
 * two states may end the activity early when the harness asks.
 */
using Imagine.Activities.SoundStretch;
using System;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Test_SoundStretch
{
    [AutomationActivityTest]
    public class Test_SoundStretch : SoundStretch.SoundStretch
    {
        #region Class Properties
        private readonly IAutomation _automation;
        private readonly IAutomationDetector _automationDetector;
        private readonly ILogger _logger;

        /// <summary>
        /// Guards the final post so the result is sent only once, even if state 5 reaches
        /// interaction 5 again.
        /// </summary>
        private bool posted = false;
        /// <summary>
        /// Holds -1 until state 4 or 5 first reads StateManager.Interaction.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is replaced by whatever VerifyFlowAtEnd returns in state 5.
        /// </summary>
        private bool _passed = true;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for an Test Activity
        /// </summary>
        /// <param name="dependencies">ActivityDependencies</param>
        public Test_SoundStretch(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector)
			: base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            // The harness is given this activity before SetFlow adds entries to its Flow list.
            _automation.SetupAutomation(this, true);
            _automationDetector = automationDetector;
            //Setting the flow of the activity in the constructor
            SetFlow();
        }
        #endregion

        #region State Methods

        [State(1)]
        public void Intro()
        {
            // Hands base State1 to the harness as a delegate, together with the current state and
            // interaction.
            _automation.EmptyAutomationState(State1, StateManager.State, StateManager.Interaction);
        }

        [State(2)]
        public void State2()
        {
            _automation.EmptyAutomationState(base.State2, StateManager.State, StateManager.Interaction);
        }

        [State(3)]
        public void State3()
        {
            _automation.EmptyAutomationState(base.State3, StateManager.State, StateManager.Interaction);
        }

        [State(4)]
        public new void State4()
        {
            // When the harness signals the end, LetsGo runs and all of this state's base and
            // automation steps are skipped.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // The interaction is captured before base.State4 runs, so the switch acts on the
                // interaction this call was entered with, even if the base method changes it.
                _currentInteraction = StateManager.Interaction;

                try
                {
                    // Errors here are logged as activity errors and do not stop the automation
                    // steps that follow.
                    base.State4();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Outside GUI mode, six reward voice-over clips are initialized as
                        // optional.
                        if (!_automationDetector.IsGUIMode)
                        {
                            InitializeAudio("SST_reward1", AudioType.VO,
                                AudioRequirement.Optional);
                            InitializeAudio("SST_reward2", AudioType.VO,
                                AudioRequirement.Optional);
                            InitializeAudio("SST_reward3", AudioType.VO,
                                AudioRequirement.Optional);
                            InitializeAudio("SST_reward4", AudioType.VO,
                                AudioRequirement.Optional);
                            InitializeAudio("SST_reward5", AudioType.VO,
                                AudioRequirement.Optional);
                            InitializeAudio("SST_reward6", AudioType.VO,
                                AudioRequirement.Optional);
                        }
                        break;
                    // The click is split across two interactions: press on GreenButton at 7,
                    // release at 8.
                    case 7:
                        _automation.Controller.ClickOnSprite(GreenButton);
                        break;
                    case 8:
                        _automation.Controller.ReleaseMouseButton();
                        break;
                }
            }
            catch (Exception e)
            {
                // Catches failures in the automation steps, separate from the activity errors
                // logged above.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(5)]
        public new void State5()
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
                    base.State5();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
 
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 5:
                        
                        if (!posted)
                        {
                            // Folds the running pass flag into the end-of-flow check, logs the
                            // outcome with the data set, and posts it.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _logger.Info("Final result: " + _passed + " Dataset: " + DataSet);
                            posted = true;
                            _automation.PostFinalResult(_passed);
                        }
                        break;
                    case 6:
                        // Interaction 6 hands control back to the harness to finish the activity.
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        #region Helper Methods
        /// <summary>
        /// Sets the flow of the activity and the states and interactions that
        /// we are suppose to visit
        /// </summary>
        private void SetFlow()
        {       
            // Each entry is formatted as "state.interaction"; for example, state 4 interaction 0
            // becomes "4.0". Only interaction 0 of states 1 to 5 is listed, which matches the
            // VerifyFlow calls made at interaction 0 in states 4 and 5.
            _automation.Flow.Add(string.Format("{0}.{1}", 1, 0));

            _automation.Flow.Add(string.Format("{0}.{1}", 2, 0));


            _automation.Flow.Add(string.Format("{0}.{1}", 3, 0));

            _automation.Flow.Add(string.Format("{0}.{1}", 4, 0));

            _automation.Flow.Add(string.Format("{0}.{1}", 5, 0));
        }
        #endregion
    }
}
