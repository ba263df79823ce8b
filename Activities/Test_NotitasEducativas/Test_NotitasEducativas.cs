/*
 * Wraps the educational video activity for automated testing; its one state handler runs the
 * product's handler and then checks that the video played for about its own duration. Interaction
 * 1 starts a timer, and interaction 3 compares the elapsed time with the video length within a
 * 15-second buffer. Interaction 5 verifies the flow and posts the result once, then leaves the
 * activity on later calls. Product and script failures are handed to the automation through Passed
 * and EndTest rather than posted here.
 */
using System;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Activities.Book;
using QuaviTix.Util;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.UI;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Attributes;

namespace Imagine.Activities.Test_NotitasEducativas
{
    [AutomationActivityTest, AutomationMode(TestModes.Full, QuaviTix.Language.en),AutomationMode(TestModes.Short,1,2,3,4,5,6,7,8)]
    public class Test_NotitasEducativas : Imagine.Activities.NotitasEducativas.NotitasEducativas
    {
        private readonly IAutomation _automation;
        private readonly IAutomationDetector _automationDetector;
        private readonly ILogger _logger;
        private int _currentInteraction = -1;
        private bool _passed = true;
        DateTime _started = DateTime.Now;
        /// <summary>
        /// Allowed difference in milliseconds either way; a 60000 ms video passes when measured
        /// playback falls between 45000 and 75000 ms.
        /// </summary>
        private const double BUFFER = 15000;
        private bool _posted = false;
        /// <summary>
        /// Always false, so the debug logging below never runs.
        /// </summary>
        private readonly Boolean _debug = false;

        private DateTime _startTime;
        private readonly IDateTime _dateTime;

        public Test_NotitasEducativas(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IAutomationDetector automationDetector)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            this._automationDetector = automationDetector;
            _dateTime = dateTime;
            _started = _dateTime.Now;

            // Registers Initialize at interaction 0 as the only expected checkpoint.
            this.SetFlow();

            _logger.Info(String.Format("             @@@@@@@@@@@@@@@  Language = ({0}), TestMode = ({1})  @@@@@@@@@@@@@@", Student.L1, _automation.TestMode), false);


        }

        // Activity Specific
        [State((int)AppStates.Initialize)]
        public void Activity_State()
        {
            // Ends the activity when the automation asks for it, before any product code runs.
            if (_automation.CheckToEndActivity())
            {
                this.LetsGo();                               
                return;
            }
            
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.Activity_State(); }
                catch (Exception product)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, product.Message));
                    _logger.Error(product.StackTrace);

                    // Marks the test failed and asks the automation to end it; the switch still
                    // runs for this call.
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 1:
                        // Start of the playback timing that is read at interaction 3.
                        this._startTime = _dateTime.Now;
                        if (_debug)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ Dataset(" + DataSet + ") -- StartTime = " + _startTime, false);
                        }
                        break;
                    case 3:
                        double actualPlayback = (_dateTime.Now - this._startTime).TotalMilliseconds;
                        double testVideoDuration = this.test_video.Duration.TotalMilliseconds;
                        // The timing check runs only in GUI mode; in other modes the measured time
                        // is not judged.
                        if (_automationDetector.IsGUIMode)
                        {
                            if (_debug)
                            {
                                _logger.Info("@@@@ DEBUG @@@@ Dataset(" + DataSet + ") -- Actual video play time = " + (actualPlayback / 1000) + " seconds.", false);
                                _logger.Info("@@@@ DEBUG @@@@ Dataset(" + DataSet + ") -- Excpected video play time = " + (testVideoDuration / 1000) + " seconds.", false);
                                _logger.Info("@@@@ DEBUG @@@@ Dataset(" + DataSet + ") -- Buffer time plus or minus " + (BUFFER / 1000) + " seconds.", false);
                            }

                            // Playback outside the buffer on either side fails the test, but the
                            // run continues to the final post.
                            if (actualPlayback < testVideoDuration - BUFFER || actualPlayback > testVideoDuration + BUFFER)
                            {
                                _logger.Error("**AUTOMATION TEST FAILED** - Video Play Time (" + (actualPlayback / 1000) + ") was not within the buffer of " + (BUFFER / 1000) + " seconds. Either too Short or too long then expected play time of (" + (this.test_video.Duration.TotalMilliseconds / 1000) + ").");

                                _passed = false;
                            }
                        }
                        break;
                    case 5:
                        // Posts once; every later arrival at this interaction leaves the activity.
                        if (!_posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            _logger.Info("Final result: " + _passed + " Dataset: " + DataSet, false);
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                        
                }
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);

                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        
        private void SetFlow()
        {
            _automation.Flow.Add(String.Format("{0}.{1}", (int)AppStates.Initialize, 0));
        }
    }
}
