/*
 * Runs the rhyme activity under automation. States 1 to 5 are expected in order, and each scripted
 * state checks that flow at interaction 0. States 3 and 4 each capture a screen region and send it
 * for image comparison, and ImageCompareDone folds the answer into _passed. State 5 clicks the
 * rollover pictures one by one, using _question, a number built from the dataset and some
 * counters, to choose an offset click for certain pictures. The first visit to interaction 9
 * presses move on; a later visit posts the result once a comparison has answered.
 */
namespace Imagine.Activities.Test_IntroductionToRhyme
{
    using Imagine;
    using Imagine.Activities.IntroductionToRhyme;
    using Imagine.Automation;
    using QuaviTix;
    using Imagine.Interface.Attributes;
    using Imagine.Interface.Manager;
    using Imagine.Interface.Primitives;
    using Imagine.Interface.Sprites;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Imagine.Interface.Framework;
    using Imagine.Interface.Enum.Automation;
    using Imagine.Interface.Events.Args;
    using Rect = UnityEngine.Rect;

    // Test for Introduction To Rhyme activity - Step, Interaction, Dataset

    [AutomationActivityTest]
    public class Test_IntroductionToRhyme : Imagine.Activities.IntroductionToRhyme.IntroductionToRhyme
    {

        private readonly IAutomation _automation;
        private readonly ILogger _logger;

        private DateTime _started = DateTime.Now;
        private bool _letsGo { get { return _automation.EndTest; } set { _automation.EndTest = value; } }
        private int _currentInteraction = -1;
        private Boolean _passed = true;
        private Boolean _posted = false;
        /// <summary>
        /// Cleared when a screenshot is sent for comparison and set when the comparison answers;
        /// state 5 waits on it before posting.
        /// </summary>
        private Boolean imageCompareDone = false;
        readonly IDateTime _dateTime;
        private string ImageBeingCompared = string.Empty;
        /// <summary>
        /// Rect is a Unity struct held in a field, so each screenshot step overwrites its fields in
        /// place and TakeScreenshot receives a copy.
        /// </summary>
        private Rect ScreenShotCoordinates = new Rect(0, 0, 800, 600);
        /// <summary>
        /// Stays false until the first visit to interaction 9 of state 5 presses move on; it
        /// chooses between adding .11 and .21 at interaction 1.
        /// </summary>
        private bool _onceThrough = false;
        /// <summary>
        /// Frames spent trying to click the current rollover; reaching 50 fails the test.
        /// </summary>
        private int _timesThrough = 0;
        /// <summary>
        /// Index into test_sRollovers of the picture to click next; advanced at interaction 4.
        /// </summary>
        private int _picIndex = 0;
        /// <summary>
        /// Counts screenshots, which names them WordGroup_1 from state 3 and WordGroup_2 from state
        /// 4 when each runs once.
        /// </summary>
        int _activityHalf = 0;
        /// <summary>
        /// The whole part is the dataset set in state 2; state 5 adds fractions that mark the round
        /// and the picture.
        /// </summary>
        double _question = 0.0;

        public Test_IntroductionToRhyme(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime) : base(dependencies)
        {
            _dateTime = dateTime;
            _started = _dateTime.Now;
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);

            // Flow.Add adds a state to the expected flow - Validated against execution order of this class
            _automation.Flow.Add(String.Format("{0}.0", 1));
            _automation.Flow.Add(String.Format("{0}.0", 2));
            _automation.Flow.Add(String.Format("{0}.0", 3));
            _automation.Flow.Add(String.Format("{0}.0", 4));
            _automation.Flow.Add(String.Format("{0}.0", 5));

        }

        [State(1)]
        public void State1()
        {
            _automation.EmptyAutomationState(() => { base.State1_Introduction(); }, StateManager.State, StateManager.Interaction);
        }

        [State(2)]
        public void State2()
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
                    base.State2_OneFrame();
                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    default:
                        // Every non-zero interaction of state 2 resets _question to the dataset.
                        _question = DataSet;
                        break;
                }
            }

            catch (Exception exception)
            {
                _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
            }
        }

        [State(3)]
        public void State3()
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
                    base.State3_ThreeFrames();
                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 6:
                        _activityHalf++;

                        // Captures a 700 by 225 region at (50, 100) at interaction 6.
                        ScreenShotCoordinates.x = 50;
                        ScreenShotCoordinates.y = 100;
                        ScreenShotCoordinates.width = 700;
                        ScreenShotCoordinates.height = 225;
                        _automation.TakeScreenshot(FirstScreenshotDone, ScreenShotCoordinates);
                        break;
                }
            }
            catch (Exception exception)
            {
                _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
            }
        }

        [State(4)]
        public void State4()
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
                    base.State4_Rollovers();
                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 5:
                        _activityHalf++;
                        // Here the capture is 800 by 525 from the origin, at interaction 5.
                        ScreenShotCoordinates.x = 0;
                        ScreenShotCoordinates.y = 0;
                        ScreenShotCoordinates.width = 800;
                        ScreenShotCoordinates.height = 525;
                        _automation.TakeScreenshot(FirstScreenshotDone, ScreenShotCoordinates);
                        break;
                }
            }
            catch (Exception exception)
            {
                _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
            }
        }

        [State(5)]
        public void State5()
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
                    base.State5_ClickRollovers();
                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 1:
                        // Each round of rollovers starts at the first picture with a fresh attempt
                        // count.
                        _timesThrough = 0;
                        _picIndex = 0;
                        // Example: with _question at 2 from state 2, the first round starts at
                        // 2.11, and each interaction 4 then adds .01.
                        if (!_onceThrough)
                        {
                            _question += .11;
                        }
                        else
                        {
                            _question += .21;
                        }
                        break;
                    case 2:
                        // Each frame counts towards the 50-frame limit, whether it clicks or
                        // releases.
                        if (_timesThrough < 50)
                        {
                            ++_timesThrough;
                            // While a click is still being processed, the button is released
                            // instead of starting another click.
                            if (!_automation.Controller.IsProcessingClick)
                            {
                                // The match is on the text form of the double. Example: starting
                                // from 2, the second round begins at 2.21 and two interaction-4
                                // steps make 2.23, so the third picture is clicked centred and
                                // shifted left by a quarter of its width.
                                if ((_question.ToString() == "2.23") || (_question.ToString() == "5.23"))
                                {
                                    double offsetX = test_sRollovers[_picIndex].Width * .25;
                                    ClickOnSprite(test_sRollovers[_picIndex], true, 0, (float)offsetX * -1, 0, 10);
                                }
                                else
                                {
                                    // Every other picture is clicked with center false and no
                                    // offset.
                                    ClickOnSprite(test_sRollovers[_picIndex], false, 0, 0, 0, 10);
                                }


                            }
                            else
                            {
                                _automation.Controller.ReleaseMouseButton(0, true);

                            }
                        }
                        else
                        {
                            // After 50 frames without a finished click, the test fails and leaves
                            // the activity.
                            _passed = false;
                            _logger.Error("Could not find valid spot to click. Leaving activity");
                            _automation.PostFinalResult(_passed);
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                    case 4:
                        // Moves on to the next picture and adds one hundredth to _question.
                        _question += .01;
                        _picIndex++;
                        break;

                    case 9:
                        // The first visit presses the move-on button. Later visits do nothing
                        // until a comparison has answered, then post the result once and leave on
                        // the frames after that.
                        if (!_onceThrough)
                        {
                            _onceThrough = true;
                            OnMoveOnButton();
                        }
                        else
                        {
                            if (imageCompareDone)
                            {
                                if (!_posted)
                                {
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                    _posted = true;
                                    _automation.PostFinalResult(_passed);
                                }
                                else
                                {
                                    _automation.AutomationLetsGo(this);
                                }
                            }
                        }
                        break;
                    case 3:
                        break;

                }
            }
            catch (Exception exception)
            {
                _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Wraps the controller click, first hooking press handlers that log in verbose mode and
        /// unhook themselves after one event.
        /// </summary>
        private void ClickOnSprite(ISprite s, bool center, int buttonid = 0, float xoffset = 0, float yoffset = 0, int maxFindSteps = 10)
        {
            s.PressBegan += button_PressBegan;
            s.PressEnded += button_PressEnded;
            _automation.Controller.ClickOnSprite(s, center, buttonid, xoffset, yoffset, maxFindSteps, null);
        }

        private void button_PressEnded(object sender, PressEventArgs e)
        {
            if (_automation.Verbose) _logger.Debug("Click Ended");
            ISprite button = (ISprite)sender;
            // Unsubscribing inside the handler means each subscription fires only once.
            button.PressEnded -= button_PressEnded;
        }

        private void button_PressBegan(object sender, PressEventArgs e)
        {
            if (_automation.Verbose) _logger.Debug("Click Began");
            ISprite button = (ISprite)sender;
            button.PressBegan -= button_PressBegan;
        }

        /// <summary>
        /// Screenshot callback. Example: with DataSet 3 and _activityHalf 1, the test ID is
        /// ITR-WordGroup_1 and the logged name is 3_ITR-WordGroup_1.png; ImageCompareDone is passed
        /// as the reply handler.
        /// </summary>
        private void FirstScreenshotDone(byte[] image)
        {
            imageCompareDone = false;
            List<String> testIDs = new List<String>() { "ITR-WordGroup_" + _activityHalf };
            ImageBeingCompared = DataSet + "_ITR-WordGroup_" + _activityHalf + ".png";
            _automation.CompareImage(image, testIDs, "IntroductionToRhyme", DataSet, ImageCompareDone);
        }

        private void ImageCompareDone(string result)
        {
            // Matching ignores case through ToLower. Only fail and unknown answers clear _passed;
            // disabled or unconnected comparisons leave it unchanged.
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
            // Set for every answer, so state 5 can post even when the comparison was skipped.
            imageCompareDone = true;
        }

    }
}
