/*
 * An automated test version of the congratulations screen activity, which runs the base activity's
 * state handlers and checks how a run goes. Each state handler first asks automation whether to
 * end the activity. If not, it runs the base state logic and then acts on the current interaction.
 * State 1 checks the flow at interaction 0 and presses the printer button at interaction 5, which
 * moves to state 2. In state 2, interaction 2 takes a screenshot that is compared against a
 * baseline through two callbacks. Interaction 3 posts the final result once the comparison has
 * reported and two seconds have passed. The flags _passed, imageCompareDone and posted carry
 * results between those callbacks and the repeated state polls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Imagine.Activities;

using Imagine.Interface.Attributes;
using Imagine.Interface.Numerics;
using Imagine.Interface.Enum;
using Imagine.Interface.Primitives;

using Imagine.Interface.Framework;
using Imagine.Automation;
using Imagine.Automation.Interface;
using AudioType = Imagine.Interface.Enum.AudioType;


namespace Imagine.Activities.Test_CongratulationsScreen
{
    [AutomationActivityTest()]
    public class Test_CongratulationsScreen : CongratulationsScreen.CongratulationsScreen
    {
        
        /// <summary>
        /// Makes sure PostFinalResult is sent only once; later polls at interaction 3 call
        /// AutomationLetsGo instead.
        /// </summary>
        private bool posted = false;
        /// <summary>
        /// Starts true; ImageCompareDone clears it on a "fail" or unrecognized result, and
        /// VerifyFlowAtEnd may also change it.
        /// </summary>
        private bool _passed = true;
        private int _currentInteraction = -1;
        /// <summary>
        /// Set just before the screenshot, so the baseline name becomes
        /// "Test_CS_CertificateScreen".
        /// </summary>
        private string ImageName = string.Empty;
        private string ImageBeingCompared = string.Empty;
        /// <summary>
        /// Recorded when the screenshot is requested; interaction 3 waits until more than 2000 ms
        /// have passed since then.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Stays false until ImageCompareDone has handled a result; it blocks the final post until
        /// then.
        /// </summary>
        private bool imageCompareDone = false;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        private readonly IDateTime _autoDateTime;

        public Test_CongratulationsScreen(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector, IDateTime dateTime) : base(  dependencies )

        {
            _autoDateTime = dateTime;
            _automation = auto;
            _logger = dependencies.Logger;

            // Registers this activity with automation before any flow entries are added.
            _automation.SetupAutomation(this, true);
            if (!automationDetector.IsGUIMode)
            {
                // in non-GUI mode - we need to account for the extra reading of files special case.
                AccountForSpecialAudioFilesThatAreNotUsedYet();
            }
            _autoDateTime = dateTime;
            // Adds the flow keys "1.0" and "2.0", one for each state's interaction 0, where
            // VerifyFlow is called.
            _automation.Flow.Add(string.Format("{0}.0", 1), false);
            _automation.Flow.Add(string.Format("{0}.0", 2), false);
        }

        /// <summary>
        /// Always reports printing as enabled for this test activity.
        /// </summary>
        public override bool IsPrintingEnabled
        {
            get { return true; }
        }
        
		[State( 1 )]
        public void State1()
        {
            // When automation says to end, LetsGo is called and this poll does nothing else.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = this.StateManager.Interaction;
                // The inner try logs base-state failures through LogActivityError and still lets
                // the interaction switch below run. Other errors go to LogAutomationError.
                try
                {
                    Certificate_State();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
					case 0:
						_automation.VerifyFlow(this.StateManager.State, _currentInteraction);
						break;
					// Stands in for a press of the print button, which jumps to state 2.
					case 5:
						OnPrinterButton();
						break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction);
            }
        }

		[State( 2 )]
        public void State2()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = this.StateManager.Interaction;
                try
                {
                    Finish_State();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        ImageName = "CertificateScreen";
                        _automation.TakeScreenshot(FirstScreenshotDone);
                        _startTime = _autoDateTime.Now;
                        break;
                    case 3:
                        // For example, with the screenshot requested at t=0, a poll at 1500 ms
                        // does nothing. A poll at 2100 ms posts the result, but only if the
                        // comparison callback has already run.
                        if ((_autoDateTime.Now - _startTime).TotalMilliseconds > 2000 && imageCompareDone)
                        {
                            if (!posted)
                            {
                                // The flow check at the end is folded into the pass flag before it
                                // is posted.
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                posted = true;
                                _logger.Info("    #########  Automation PostFinalResult - _passed = (" + _passed + ")");
                                _automation.PostFinalResult(_passed);
                            }
                            else _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction);
            }
        }


        public override void OnPrinterButton()
        {
            this.StateManager.GoToState(2);
        }

        /// <summary>
        /// Screenshot callback: resets the comparison flag, then sends the image with a one-name
        /// baseline list and ImageCompareDone as the next callback.
        /// </summary>
        void FirstScreenshotDone(byte[] image)
        {
            imageCompareDone = false;

            if (_automation.Verbose)
            {
                _logger.Info("Screenshot Done");
            }
            
            List<string> imageNames = new List<string>{"Test_CS_" + ImageName};
            // Label used only in log messages, for example "<DataSet>-CertificateScreen.png".
            ImageBeingCompared = DataSet + "-" + ImageName + ".png";
            _automation.CompareImage(image, imageNames, "CongratulationsScreen", this.DataSet, ImageCompareDone);
        }

        void ImageCompareDone(string result)
        {
            if (_automation.Verbose)
            {
                _logger.Info("Compare Image Done: " + result);
            }

            // Lower-casing makes the match case-insensitive. "disabled", "screenshots disabled",
            // "not connected to automation server" and "pass - new image saved" do not fail the
            // test.
            switch (result.ToLower())
            {
                case "pass":
                    _logger.Info ("Image compare passed for (" + ImageBeingCompared + ")!");
                    break;
                case "fail":
                    _logger.Error("Image compare failed for (" + ImageBeingCompared + ")!");
                    _passed = false;
                    break;
                case "pass - new image saved":
                    _logger.Warning("New baseline image saved.");
                    break;
                case "disabled":
                case "screenshots disabled":
                    _logger.Info("Image compare disabled.");
                    break;
                case "not connected to automation server":
                    _logger.Info("Not Connected to Automation Server.");
                    break;
                default:
                    _logger.Error("Unknown result returned from ImageCompare: " + result);
                    _passed = false;
                    break;
            }

            // Set whatever the outcome, so state 2 can post the final result.
            imageCompareDone = true;
        }
        private void AccountForSpecialAudioFilesThatAreNotUsedYet()
        {
            // an audio file that was read for evaluation but is not used in the activity's interactions - it's just passed to whatever button got pressed
            this.InitializeAudio("Instruct1", AudioType.Narration, AudioRequirement.Required);
        }
    }
}
