/*
 * Automates the ContractionAction intro-video state and grades how long the video ran. The
 * constructor registers with the automation object and records one expected flow key. State1 runs
 * the product's video step and then acts on the current interaction. At interaction 0 it verifies
 * the flow. At 1 it stamps the start time. At 3 it compares the elapsed time with the expected
 * duration. At 4 it posts the result once and afterwards hands control back. The stamp from
 * interaction 1 is what interaction 3 measures against, and `_passed` collects every failure until
 * interaction 4 posts it.
 */
using System;
using Imagine.Activities.ContractionAction;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Imagine.Activities.Test_ContractionAction
{
    [AutomationActivityTest]
    [AutomationMode(TestModes.CorrectAnswer, true)]

    public class Test_ContractionAction : ContractionAction.ContractionAction
    {
        private IAutomation _automation;
        private IAutomationDetector _automationDetector;
        private readonly ILogger _logger;
        private int _currentInteraction = -1;
        private bool _passed = true;
        //Stats for Data comparison
        private DateTime _startTime;
        /// <summary>
        /// Tolerance on either side of the video duration, in milliseconds. For a 30000 ms video,
        /// any elapsed time from 20000 to 40000 ms passes.
        /// </summary>
        private const double BUFFER = 10 * 1000; //seconds buffer, or in our case milliseconds.
        // Avoids posting the final result to the test automation server more than once.
        private bool _posted = false;
        private readonly IDateTime _dateTime;

        /// <summary>
        /// Because this starts as true and is never changed here, the debug Info lines always log.
        /// </summary>
        private bool _debug = true;

        public Test_ContractionAction(ActivityDependencies dependencies, IAutomation automation, IAutomationDetector automationDetector, IDateTime dateTime)
            : base(dependencies)
        {
            _automation = automation;
            _automation.SetupAutomation(this, true);
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;
            _dateTime = dateTime;

            // Adds the single expected flow key, STATE_INTRO.0, with the value false.
            SetFlow();
        }

        //------------------------------------------------------------------------------
        // Video playing
        //------------------------------------------------------------------------------
        [State((int)GameState.Name.STATE_INTRO)]
        public void State1()
        {
            // When the automation signals the end, the product state code and the checks below are
            // skipped for this call.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {

                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try
                    {
                        // If the product throws, the automation object's own Passed and EndTest
                        // fields are set, not the local `_passed`. The switch below still runs in
                        // the same call.
                        PlayVid_State1();
                    }
                    catch (Exception ex)
                    {
                        _logger.Error("Test FAILED in Intro_State1 due to Product exception: " + ex.Message);
                        _logger.Error(ex.StackTrace);
                        _automation.Passed = false;
                        _automation.EndTest = true;
                    }

                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 1:
                            // The clock comes from the injected IDateTime rather than the system
                            // clock directly. Interaction 3 reads this value.
                            _startTime = _dateTime.Now;
                            if (_debug) _logger.Info("@@@@ DEBUG @@@@ Dataset(" + DataSet + ") -- StartTime = " + _startTime);
                            break;
                        case 3:
                            // Despite its name, `diffInSecA` holds milliseconds. The logs divide
                            // by 1000 only for display.
                            TimeSpan diffA = _dateTime.Now - _startTime;
                            double diffInSecA = diffA.TotalMilliseconds;

                            double srcTot30sec = test_video.Duration.TotalMilliseconds;

                            //if game in GUI mode, use video length
                            if (_automationDetector.IsGUIMode)
                            {
                                if (_debug)
                                {
                                    _logger.Info("@@@@ DEBUG @@@@ Dataset(" + DataSet + ") -- Actual video play time = " + diffInSecA / 1000.0 + " seconds.");
                                    _logger.Info("@@@@ DEBUG @@@@ Dataset(" + DataSet + ") -- Excpected video play time = " + srcTot30sec / 1000.0 + " seconds.");
                                    _logger.Info("@@@@ DEBUG @@@@ Dataset(" + DataSet + ") -- Buffer time plus or minus " + BUFFER / 1000.0 + " seconds.");
                                }

                                // The check fails when the elapsed time falls outside duration ±
                                // BUFFER. For example, 45000 ms against a 30000 ms video fails,
                                // because 45000 > 40000.
                                if ((double)diffInSecA < (srcTot30sec - BUFFER) || (double)diffInSecA > (srcTot30sec + BUFFER))
                                {
                                    _logger.Error("**AUTOMATION TEST FAILED** - Video Play Time (" + diffInSecA / 1000.0 + ") was not within the buffer of " + BUFFER / 1000.0 + " seconds." +
                                        " Either too Short or too long then expected play time of (" + test_video.Duration.TotalMilliseconds / 1000.0 + ").");
                                    _passed = false; //indicate test failed;
                                }
                            }
                            else //otherwise, use test automation constant in video duration field.
                            {
                                //use const instead of testVid.Duration because video is never actually played
                                const double ACTUAL_VIDEO_DURATION_MS = 200;

                                // Outside GUI mode the elapsed time must equal exactly 200 ms with
                                // no buffer, so 199 or 201 fails.
                                if (diffInSecA != ACTUAL_VIDEO_DURATION_MS)
                                {
                                    _logger.Error("**AUTOMATION TEST FAILED** - Video Play Time (" + diffInSecA + ") was either too Short or too long then expected play time of (" + ACTUAL_VIDEO_DURATION_MS + ").");
                                    _passed = false; //indicate test failed;
                                }
                            }
                            break;
                        case 4:
                            // On the first pass, VerifyFlowAtEnd folds the flow check into
                            // `_passed` and the result is posted. `_posted` then routes every
                            // later pass to AutomationLetsGo.
                            if (!_posted)
                            {
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                _posted = true; //Avoid duplicate post to the test automation server

                                _logger.Info("Final result: " + _passed + " Dataset: " + DataSet);
                                _automation.PostFinalResult(_passed);
                            }
                            else
                            {
                                _automation.AutomationLetsGo(this);
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Errors from the automation code itself are logged and not rethrown, so the
                    // state method returns normally.
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        private void SetFlow()
        {
            _automation.Flow.Add($"{(int)GameState.Name.STATE_INTRO}.{0}", false);
        }
    }
}
