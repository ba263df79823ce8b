using System;
using System.Collections.Generic;
using Imagine.Activities.CompoundBreakdown;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Automation.Interface;
using Imagine.Interface.Images;
using Imagine.Interface.Factory;

namespace Imagine.Activities.Test_CompoundBreakdown {
    [AutomationActivityTest]
    [AutomationMode(TestModes.GUIModeAndAutomation, true)]
    public class Test_CompoundBreakdown : CompoundBreakdown.CompoundBreakdown {
        private const double BUFFER = 15000; // buffer time of 15 seconds
        private IAutomation _automation;
        private readonly ILogger _logger;

        private bool _letsGo {
            get { return _automation.EndTest; }
            set { _automation.EndTest = value; }
        }

		private IDateTime _dateTime;
		private bool _posted = false;
        private Dictionary<string, object> listScriptString;
		private DateTime _started = DateTime.Now;
        /// <summary>
        /// Starts at -1, which no case in State1 handles, until the first Started state call reads
        /// the real interaction.
        /// </summary>
        private int _currentInteraction = -1;//Set to a non applicable(to this teach approach) interaction to initialize
		private DateTime _startTime;
		/// <summary>
		/// Starts true and is only ever set to false, so one failed check makes the whole run fail.
		/// </summary>
		private bool _passed = true;// This gets set to false if the test failed.
		private bool _debug = false;
        private readonly IAutomationDetector _automationDetector;

        public Test_CompoundBreakdown(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IProgressDotsFactory progressDotsFactory, IAutomationDetector automationDetector) : base(dependencies) {
            _automation = auto;
            _logger = dependencies.Logger;
            _automationDetector = automationDetector;
            // Automation is set up and the flow registered before the state machine can call
            // State1.
            _automation.SetupAutomation(this, true);
            _automation.State = 0;
            SetFlow();
            _dateTime = dateTime;
            _started = _dateTime.Now;
        }

        [State(IntroState)]
        public void State1() {
            // When automation asks to end, the activity is released before any interaction is
            // inspected.
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }

            try {
                _currentInteraction = StateManager.Interaction;

                // Intro errors are logged as activity errors and do not stop the interaction
                // checks below. Anything else thrown is logged as an automation error by the outer
                // catch.
                try {
                    Intro();
                }
                catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction) {
				    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
					    break;
					case 2://This is the video interaction start point
						//Start Timer
						_startTime = _dateTime.Now;
						if (_debug)
							_logger.Info ("@@@@ DEBUG @@@@ Dataset(" + base.DataSet + ") -- StartTime = " + _startTime);
						break;
					case 3://This is the video interaction end point
						//Stop Timer
						double videoActualPlayed = (_dateTime.Now - _startTime).TotalMilliseconds; // How long the video was actually displayed for

						// Both values are in milliseconds, so BUFFER (also milliseconds) can be
						// added and subtracted directly.
						double videoExpectedPlay = test_video.Duration.TotalMilliseconds;// How log the video should have been displayed for by its own content specifications
                        // The duration check only runs in GUI mode. Outside GUI mode interaction 3
                        // records nothing and the test result is left unchanged.
                        if (_automationDetector.IsGUIMode)
                        {
                            if (_debug)
                            {
                                _logger.Info("@@@@ DEBUG @@@@ Dataset(" + base.DataSet + ") -- Actual video play time = " + videoActualPlayed / 1000 + " seconds.");
                                _logger.Info("@@@@ DEBUG @@@@ Dataset(" + base.DataSet + ") -- Excpected video play time = " + videoExpectedPlay / 1000 + " seconds.");
                                _logger.Info("@@@@ DEBUG @@@@ Dataset(" + base.DataSet + ") -- Buffer time plus or minus " + BUFFER / 1000 + " seconds.");
                            }

                            // Fails only when the actual time falls outside expected ± BUFFER.
                            // Example: a 60000 ms video passes for any actual time from 45000 to
                            // 75000 ms inclusive.
                            if ((videoActualPlayed < (videoExpectedPlay - BUFFER) || videoActualPlayed > (videoExpectedPlay + BUFFER))) {
                                _logger.Error("**AUTOMATION TEST FAILED** - Video Play Time (" + videoActualPlayed / 1000 + ") was not within the buffer of " + BUFFER / 1000 + " seconds. Either too Short or too long then expected play time of (" + test_video.Duration.TotalMilliseconds / 1000 + ").");
                                _passed = false;
                            }
                            break;
                        }
						break;
					case 4:
                        // The end of interactions for this activity, time to let automation know if the test passed or not.
                        if (!_posted) {
                            // The flow check can override a passing video check, so the value
                            // actually posted combines both.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            _logger.Info("Final result: " + _passed + " Dataset: " + base.DataSet);
                            _automation.PostFinalResult(_passed);
                        }
                        else{
                            _automation.AutomationLetsGo(this);
                        }
						break;
				}
            }
            catch (Exception e) {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

		private void SetFlow() {
			//Flow is the order that things need to be processed in. Those things process and tell the automation that they are complete for the order to correctly go.

			//Do not need to check if in automation.
			_automation.Flow.Add(string.Format("{0}.{1}",IntroState, "0"));//"1.0"
			//Exclude 2 is the timer start.
			//Exclude 3 is the timer end and time verification.
		}
	}
}
