/*
 * Drives the Canciones activity as an automated test. Each state method first runs the product's
 * own state logic, then, at chosen interactions, checks the expected flow or simulates a click.
 * ClickGraphic walks through test_options one press or one release per call. It shares the
 * counters _switchClickGraphic, _numTimesThrough and _indexNumberToUse with Review_State, which
 * posts the final result once every option has been clicked. Product exceptions and script errors
 * are both logged and mark the automation as failed and ended.
 */
using System;
using Imagine.Automation;
using Imagine.Activities.Canciones;
using Imagine.Interface.Framework;
using Imagine.Interface.Attributes;
using Imagine.Activities;
using QuaviTix;

namespace Imagine.Activities.Test_Canciones
{ 
    [AutomationModeAttribute(TestModes.Dev_Flow, false)]

    [AutomationModeAttribute(TestModes.Family_v1, 1, true)]

    [AutomationModeAttribute(TestModes.SingleRound, Language.Spanish, true)]

    [AutomationActivityTestAttribute]
    public class Test_Canciones : Canciones.Canciones
    {
        #region Fields
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Makes PostFinalResult run only once; later visits to Review_State at interaction 6 call
        /// AutomationLetsGo instead.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Phase of ClickGraphic: 0 presses the next option, 1 releases it, and any higher value
        /// makes ClickGraphic do nothing.
        /// </summary>
        private int _switchClickGraphic = 0;
        /// <summary>
        /// Completed press-and-release cycles; Review_State compares this with test_options.Count
        /// to decide when to post.
        /// </summary>
        private int _numTimesThrough = 0;
        /// <summary>
        /// Index into test_options of the next sprite to press; it advances only after a release
        /// while options remain.
        /// </summary>
        private int _indexNumberToUse = 0;
        /// <summary>
        /// -1 until a state runs; it is captured before the base call so the switch acts on the
        /// interaction the state was entered with.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Overall verdict, starting true, which is passed through VerifyFlowAtEnd before posting.
        /// </summary>
        private bool _passed = true;
        #endregion

        // We need a constructor
        public Test_Canciones(ActivityDependencies dependencies, IAutomation auto) 
            : base(dependencies) 
        {
            _automation = auto;
            _logger = dependencies.Logger;

            // Registers this activity with the automation before SetFlow adds the expected flow
            // entries.
            _automation.SetupAutomation(this, true);

            SetFlow();
        }
  
        #region States
        [StateAttribute(1)]
        public void PlaySong_State()
        {
            // Handle the termination(forced logic) first.
            if (_automation.CheckToEndActivity())
            {
                // A forced end skips both the product logic and the test actions for this call.
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    // Handle any kind of exception in Product
                    base.PlaySong_State();
                }
                catch (Exception ex)
                {
                    // The failure is recorded, but the switch below still runs for this call.
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Check the flow is as expected.
                        // The most important thing here is we passed the correct interaction of the correct state
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 5:
                        // Called on each visit at interaction 5; one call presses and the next
                        // releases.
                        ClickGraphic(_indexNumberToUse);

                        break;
                }

            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [StateAttribute(2)]
        public void Review_State()
        {
            // Handle the termination(forced logic) first.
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
                    // Handle any kind of exception in Product
                    base.Review_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Check the flow is as expected.
                        // The most important thing here is we passed the correct interaction of the correct state
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 6:

                        // Posting waits until every option has had a full press and release; until
                        // then each visit continues ClickGraphic.
                        if (_numTimesThrough == test_options.Count)
                        {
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
                        }
                        else
                        {
                            ClickGraphic(_indexNumberToUse);
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Example with two options: call 1 presses option 0; call 2 releases, _numTimesThrough
        /// becomes 1 (less than 2), so the index moves to 1 and the phase resets to 0; call 3
        /// presses option 1; call 4 releases, the count reaches 2 and the phase becomes 2, so later
        /// calls do nothing.
        /// </summary>
        void ClickGraphic(int spriteIndex)
        {
            switch (_switchClickGraphic)
            {
                case 0:
                    _automation.Controller.ClickOnSprite(test_options[spriteIndex], true);
                    _switchClickGraphic++;
                    break;
                case 1:
                    _automation.Controller.ReleaseMouseButton(0, false);
                    _numTimesThrough++;

                    if (_numTimesThrough < test_options.Count)
                    {
                        _indexNumberToUse++;
                        _switchClickGraphic = 0;
                    }
                    else {
                         _switchClickGraphic++;
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        private void SetFlow()
        {
            // Entries are keyed "state.interaction" strings such as "1.0" and "2.0", each added
            // with false.
            _automation.Flow.Add(String.Format("{0}.0", 1), false);
            _automation.Flow.Add(String.Format("{0}.0", 2), false);
        }
    }
}
