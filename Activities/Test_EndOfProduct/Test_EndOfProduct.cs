/*
 * Automatically checks the EndOfProduct activity's final screen. At interaction 1 of state 1 it
 * requests a screenshot. The screenshot callback passes the image to CompareImage, and the compare
 * callback maps the returned string onto log messages and _passed. Interaction 2 waits until 2
 * seconds have passed and the compare callback has run, then posts the flow-checked result once
 * and ends the activity on later calls.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Static;
using UnityEngine;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

#endregion

namespace Imagine.Activities.Test_EndOfProduct
{
    [AutomationActivityTest]
    public class Test_EndOfProduct : EndOfProduct.EndOfProduct
    {
        private readonly IAutomation _automation;
        private bool _passed = true;
        private readonly ILogger _logger;

        private int _currentInteraction = -1;
        private bool posted = false;

        /// <summary>
        /// Read by the screenshot callback, so it must be set before TakeScreenshot is called.
        /// </summary>
        private string ImageName = String.Empty;
        private string ImageBeingCompared = string.Empty;
        private DateTime _startTime;
        /// <summary>
        /// Set to false when a screenshot arrives and to true after the compare result is handled.
        /// Posting waits for it, so a failed compare clears _passed before the result is sent.
        /// </summary>
        private bool imageCompareDone = false;
        private readonly IDateTime _autoDateTime;

        public Test_EndOfProduct(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime) : base(dependencies)
        {
            _autoDateTime = dateTime;
            _automation = auto;
            _logger = dependencies.Logger;

            _automation.SetupAutomation(this);

            _automation.Flow.Add("1.0");
        }

        /// <summary>
        /// This test reports printing as enabled for the activity.
        /// </summary>
        public override bool IsPrintingEnabled
        {
            get
            {
                return true;
            }
        }

        [State(1)]
        public void State1()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.State1(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 1:
                        // Set before the screenshot request because FirstScreenshotDone builds the
                        // baseline and file names from it.
                        ImageName = "FinalScreen";
                        _automation.TakeScreenshot(FirstScreenshotDone);
                        _startTime = _autoDateTime.Now;
                        break;
                    case 2://Should wait a few seconds for that first screenshot to return and be compared
                        if ((_autoDateTime.Now - _startTime).TotalMilliseconds > 2000 && imageCompareDone)
                        {
                            // The result is posted once; every later poll that meets the wait
                            // condition ends the activity instead.
                            if (!posted)
                            {
                                _passed = _automation.VerifyFlowAtEnd(_passed);

                                posted = true;
                                _logger.Info("    #########  Automation PostFinalResult - _passed = (" + _passed + ")");
                                _automation.PostFinalResult(_passed);
                            }
                            else
                            {
                                _automation.AutomationLetsGo(this);
                            }
                        }
                        break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }

        private void FirstScreenshotDone(byte[] image)
        {
            imageCompareDone = false;
            if (_automation.Verbose) { _logger.Info("Screenshot Done"); }
            List<string> GroupBaselineImageNames;
            GroupBaselineImageNames = new List<string>
            {
                "Test_EOP_" + ImageName
            };
            // Used only in log messages. For example, a DataSet of "A" gives "A-FinalScreen.png",
            // compared against the baseline "Test_EOP_FinalScreen".
            ImageBeingCompared = DataSet + "-" + ImageName + ".png";
            _automation.CompareImage(image, GroupBaselineImageNames, "EndOfProduct", DataSet, ImageCompareDone);
        }

        private void ImageCompareDone(string result)
        {
            if (_automation.Verbose) { _logger.Info("Compare Image Done: " + result); }
            // The result is matched in lower case. "fail" and any unrecognised string set _passed
            // to false. The pass, disabled and not-connected results leave it unchanged.
            switch (result.ToLower())
            {
                case "pass":
                    _logger.Info("Image compare passed for (" + ImageBeingCompared + ")!");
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
            // Set last, so the posting step in State1 never runs before _passed reflects the
            // compare outcome.
            imageCompareDone = true;
        }
    }
}
