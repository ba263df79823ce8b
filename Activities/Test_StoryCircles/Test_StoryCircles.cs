/*
 * Drives the StoryCircles activity as an automated test in CLI and GUI modes. Each overridden
 * state handler runs the base lesson logic, checks the recorded flow at interaction 0, and at one
 * chosen interaction calls ProcessPage, a step machine keyed on _automation.State that is polled
 * repeatedly and does at most one step per call. GUI runs open the review tray, capture and
 * compare a screenshot, play each story button's audio, then drag each button to its correct Venn
 * region. CLI runs skip straight to the drags, and any non-GUI run first drops each item on both
 * wrong regions. Negative step values mark an action still in progress, finished on a later call
 * or in ScreenshotDone. In Finish the shared _passed flag, which failed image compares clear, is
 * combined with the flow check and posted as the final result.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Imagine.Activities.StoryCircles;
using Imagine.Automation.Interface;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using UnityEngine;
using Imagine.Automation;
using Rect = UnityEngine.Rect;

namespace Imagine.Activities.Test_StoryCircles
{
    /// <summary>
    /// Registers this test for both CLI and GUI automation runs.
    /// </summary>
    [AutomationMode(TestModes.CLI, true), AutomationActivityTest, AutomationMode(TestModes.GUI, true)]
    public class Test_StoryCircles : StoryCircles.StoryCircles
    {
        /// <summary>
        /// _automation holds the step counter State that ProcessPage switches on, the controller
        /// used for clicks and drags, and the expected Flow list.
        /// </summary>
        private readonly Automation.IAutomation _automation;
        private readonly ILogger _logger;
        private readonly IDateTime _dateTime;
        private readonly IAutomationDetector _automationDetector;
        /// <summary>
        /// Start time for the 2000 ms waits in ProcessPage; it is reset from _dateTime after each
        /// click, tray toggle or mouse release, so each wait counts from the last action.
        /// </summary>
        private DateTime _started = DateTime.Now;
        /// <summary>
        /// -1 until the first state runs.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// _imageName becomes the suffix of the baseline image name built in ScreenshotDone.
        /// </summary>
        private string _imageName;
        private string _imageBeingCompared = string.Empty;
        /// <summary>
        /// _index walks the story buttons, first through the audio clicks in steps 5 and 6 and then
        /// through the drags in steps 8 and 9; step 5 leaves it at 0 for the drags.
        /// </summary>
        private int _index;
        /// <summary>
        /// _dropRegion is the Venn region background chosen in step 8 for the current drag.
        /// </summary>
        private IGraphic _dropRegion;
        /// <summary>
        /// _startPoint is where the dragged button was clicked; WalkToPoint receives it by ref so
        /// it can advance it toward _dropPoint on each call.
        /// </summary>
        private Point _startPoint;
        private Point _dropPoint;
        /// <summary>
        /// _dropPass counts the wrong drops done for the current item: 0 and 1 pick wrong regions,
        /// 2 or more the correct one, and it goes back to 0 for the next item.
        /// </summary>
        private int _dropPass;
        /// <summary>
        /// _passed starts true and is only set false here, by a failed or unknown image compare;
        /// VerifyFlowAtEnd then decides the value that is posted.
        /// </summary>
        private bool _passed = true;
        private List<IGraphic> _storyButtons = new List<IGraphic>();

        public Test_StoryCircles(ActivityDependencies dependencies, Automation.IAutomation auto, IDateTime datetime, IAutomationDetector automationDetector)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            // SetupAutomation runs before State is set to 0, so ProcessPage starts at step 0;
            // SetFlow runs last and reads TestMode to build the expected flow.
            _automation.SetupAutomation(this, true);
            _automation.State = 0;
            _dateTime = datetime;
            _automationDetector = automationDetector;
            SetFlow();
        }

        #region States

        #region 1 Introduction

        [State(1)]
        public void Introduction_State()
        {
            // Introduction has no test steps of its own; the base handler and the current state
            // and interaction are handed to EmptyAutomationState.
            _automation.EmptyAutomationState(base.Introduction_State, StateManager.State, StateManager.Interaction);
        }

        #endregion

        #region 2 Tutorial

        [State(2)]
        public void Tutorial_State()
        {
            // When the automation reports that the run should end, LetsGo is called and the base
            // handler is skipped for this call.
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                // The interaction is captured before the base handler runs, so the switch below
                // acts on the interaction this call entered with even if the base handler moves it
                // on.
                _currentInteraction = StateManager.Interaction;
                try { base.Tutorial_State(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    // VerifyFlow is given the state with interaction 0, matching the "state.0"
                    // strings that SetFlow puts in Flow.
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;
                    // Each state starts ProcessPage at the interaction shown, and the base state
                    // handler always runs first. Errors from the lesson and from automation are
                    // logged separately, so the test keeps running.
                    case 8: ProcessPage(); break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        #endregion

        #region 3 PlaceVennObjects

        [State(3)]
        public void PlaceVennObjects_State()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            { 
                _currentInteraction = StateManager.Interaction;
                try { base.PlaceVennObjects_State(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;
                    // ProcessPage is called only while the interaction equals 1; other
                    // interactions only run the base handler.
                    case 1: ProcessPage(); break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        #endregion 

        #region 4 First Incorrect

        [State(4)]
        public void FirstIncorrect_State()
        {
            // FirstIncorrect has no test steps, though the CLI flow still expects state 4 to be
            // reached.
            _automation.EmptyAutomationState(base.FirstIncorrect_State, StateManager.State, StateManager.Interaction);
        }

        #endregion 

        #region 5 Second Incorrect

        [State(5)]
        public void SecondIncorrect_State()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.SecondIncorrect_State(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;
                    // The step counter in _automation is not reset between states, so ProcessPage
                    // resumes here at whatever step the previous state left it.
                    case 4: ProcessPage(); break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        #endregion

        #region 6 Correct

        [State(6)]
        public void Correct_State()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.Correct_State(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;
                    // ProcessPage carries on from its current step while the interaction equals 5.
                    case 5: ProcessPage(); break;
                } 
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        #endregion

        #region 7 Finish

        [State(7)]
        public void Finish_State()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.Finish_State(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;
                    // In Finish, interaction 4 is where steps 10 to 13 can run and the final
                    // result is posted.
                    case 4: ProcessPage(); break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }
        #endregion

        #endregion

        #region Methods

        private void ScreenshotDone(byte[] image)
        {
            if (_automation.Verbose) _logger.Info("Screenshot Done");
            // The last dot-separated part of ToString() is used as the prefix of the baseline
            // image name.
            var logic = Regex.Split(ToString(), @"\.");
            // Example: if ToString() gives
            // "Imagine.Activities.Test_StoryCircles.Test_StoryCircles", this is
            // "Test_StoryCircles", and with _imageName "StoryDiagram" the baseline name is
            // "Test_StoryCirclesStoryDiagram".
            var activityName = logic[logic.Length - 1];
            var imageNames = new List<string> { activityName + _imageName };
            // Comparison is async. Its outcome arrives in ImageCompareDone and can clear _passed.
            _automation.CompareImage(image, imageNames, "StoryCircles", DataSet, ImageCompareDone, 15, 0.5f);
            // The step moves on right after the compare is requested, not when its result arrives,
            // so ProcessPage leaves -2 as soon as the image exists and goes on to step 3.
            _automation.PreviousState();
            _automation.State++;
        }

        private void ImageCompareDone(string result)
        {
            if (_automation.Verbose) _logger.Info("Compare Image Done: " + result);
            // The result is lowercased first, so matching ignores case; "pass - new image saved"
            // counts as a pass, and the disabled or not-connected results leave _passed unchanged.
            switch (result.ToLower())
            {
                case "pass": _logger.Info("Image compare passed for (" + _imageBeingCompared + ")!"); break;
                // A failing compare does not stop the run; only the final result in steps 10 to 12
                // reflects it.
                case "fail": _logger.Error("Image compare failed for (" + _imageBeingCompared + ")!"); _passed = false; break;
                case "pass - new image saved": _logger.Warning("New baseline image saved."); break;
                case "disabled":
                case "screenshots disabled":
                    _logger.Info("Image compare disabled."); break;
                case "not connected to automation server":
                    _logger.Info("Not Connected to Automation Server."); break;
                // Any result text not listed here is counted as a failure.
                default: _logger.Error("Unknown result returned from ImageCompare: " + result); _passed = false; break;
            }
        }

        /// <summary>
        /// ProcessPage is polled from the state handlers; steps that wait return early, so a later
        /// call rechecks the timer. Non-negative values are test steps, and negative ones mark an
        /// action in progress: -1 after a click, -2 during a screenshot, -7 during a drag.
        /// </summary>
        private void ProcessPage()
        {
            switch (_automation.State)
            {
                // The drag walks one step per call until WalkToPoint reports arrival, and the
                // mouse is released only then. Outside GUI mode, while _dropPass is below 2, the
                // state is set back one from the step before the drag, so the same item is dragged
                // again with the next pass.
                case -7:
                    if (!_automation.Controller.WalkToPoint(ref _startPoint, _dropPoint)) return;
                    // _started is set at the release, so the 2000 ms wait in step 7 or 9 counts
                    // from the drop.
                    _started = _dateTime.Now;
                    _automation.Controller.ReleaseMouseButton();
                    _automation.PreviousState();
                    if (_automation.TestMode != TestModes.GUI && _dropPass < 2)
                    {
                        // Example: a non-GUI drag from step 8 with _dropPass 0 goes back to 8 and
                        // then to 7, so step 7 waits and returns to 8 to drag the same item with
                        // _dropPass 1.
                        _automation.State = _automation.State - 1;
                        _dropPass = _dropPass + 1;
                        break;
                    }
                    _automation.State++;
                    break;
                case -1:
                    // -1 follows each click in steps 1, 3 and 5; the mouse is released here before
                    // the step after the click (2, 4 or 6) runs.
                    _automation.Controller.ReleaseMouseButton();
                    _automation.PreviousState();
                    _automation.State++;
                    break;
                case 0:
                    _automation.State++;
                    // The button graphics are copied once here, and step 5 indexes this list. In
                    // CLI runs the tray opening, screenshot and audio clicks are skipped and
                    // control jumps straight to 7.
                    foreach (var b in StoryButtons.ButtonsList)
                    {
                        _storyButtons.Add(b.ButtonGraphic);
                    }
                    if (_automation.TestMode == TestModes.CLI) _automation.State = 7;
                    break;
                case 1:
                    // Steps 1 to 3 open the tray, capture it and close it again; after each tray
                    // click, -1 moves on to the next step.
                    _logger.Info("Click on " + reveiwTray.Tray.MediaName + " to open tray");
                    _automation.Controller.ClickOnSprite(reveiwTray.Tray);
                    _automation.State = -1;
                    _started = _dateTime.Now;
                    break;
                case 2:
                    // _started was set when the tray was clicked. The 2000 ms wait lets the tray
                    // finish opening before the capture.
                    if ((_dateTime.Now - _started).TotalMilliseconds <= 2000) return;
                    _logger.Info("Taking Screenshot");
                    _automation.State = -2;
                    var size = new Rect(0, 0, 695, 600);
                    _imageName = "StoryDiagram";
                    // Outside GUI mode no capture is taken. The step advances as if it had
                    // returned, so the later steps still run.
                    if (_automation.TestMode != TestModes.GUI)
                    {
                        _automation.PreviousState();
                        _automation.State++;
                        break;
                    }
                    // ScreenshotDone moves the state on from -2 once the image arrives. Until then
                    // ProcessPage stays in state -2, which does nothing.
                    _automation.TakeScreenshot(ScreenshotDone, size);
                    break;
                case 3:
                    _logger.Info("Click on " + reveiwTray.Tray.MediaName + " to close tray");
                    _automation.Controller.ClickOnSprite(reveiwTray.Tray);
                    _automation.State = -1;
                    _started = _dateTime.Now;
                    break;
                case 4:
                    // _index is reset on every call, not only after the wait, so step 5 always
                    // starts at the first button.
                    if ((_dateTime.Now - _started).TotalMilliseconds > 2000)
                    {
                        _logger.Info("Waited 2 seconds");
                        _automation.State++;
                    }
                    _index = 0;
                    break;
                case 5:
                    // Once every button has been clicked the audio loop ends at step 7, which
                    // waits 2 seconds from the last click before the drags; _index goes back to 0
                    // for step 8.
                    if (_index >= _storyButtons.Count)
                    {
                        _automation.State = 7;
                        _index = 0;
                    }
                    else
                    {
                        _logger.Info("Click on " + _storyButtons[_index].MediaName + " to play audio");
                        _automation.Controller.ClickOnSprite(_storyButtons[_index]);
                        _automation.State = -1;
                        _started = _dateTime.Now;
                    }
                    break;
                case 6:
                    if ((_dateTime.Now - _started).TotalMilliseconds <= 2000) return;
                    _logger.Info("Waited 2 seconds");
                    // Going back to 5 with the next index plays the next button. Example: with 3
                    // buttons, clicks run for _index 0, 1 and 2, and the fourth visit to 5 goes to
                    // 7.
                    _automation.State = _automation.State - 1;
                    _index++;
                    break;
                case 7:
                    // Step 7 is the wait before every drag: after the audio loop, after the CLI
                    // jump from step 0 (when _started still holds the construction time), and
                    // after each wrong drop.
                    if ((_dateTime.Now - _started).TotalMilliseconds <= 2000) return;
                    _logger.Info("Waited 2 seconds");
                    _automation.State++;
                    // Outside GUI mode the tray's click area is disabled so it does not cover the
                    // left region for the drops.
                    if (!_automationDetector.IsGUIMode && reveiwTray.TrayClickArea.IsEnabled)
                    {
                        _logger.Info("Diable the tray so  leftVenn is visiable.  ONLY CLI MODE!!!");
                        reveiwTray.TrayClickArea.Disable();
                    }
                    break;
                case 8:
                    // Step 8 reads the buttons from base.StoryButtons.ButtonsList rather than the
                    // _storyButtons copy; after the last item the state jumps past 9 to 10.
                    if (_index >= base.StoryButtons.ButtonsList.Count)
                    {
                        _automation.State = 10;
                    }
                    else
                    {
                        _logger.Info("Clicking on: " + base.StoryButtons.ButtonsList[_index].ButtonGraphic.MediaName + " Index: " + _index);
                        // ClickOnSprite returns the click point, which becomes the drag's start;
                        // the mouse is released only at step -7, once the drop point is reached.
                        _startPoint = _automation.Controller.ClickOnSprite(base.StoryButtons.ButtonsList[_index].ButtonGraphic);
                        // GUI runs, and non-GUI runs on pass 2 or later, use the item's correct
                        // region.
                        if (_automation.TestMode == TestModes.GUI || _dropPass >= 2)
                        {
                            if (base.StoryButtons.ButtonsList[_index].CorrectRegion == RegionLocation.Right)
                            {
                                _dropRegion = vennDiagram.rightRegion.Background;
                            }
                            else if (base.StoryButtons.ButtonsList[_index].CorrectRegion == RegionLocation.Left)
                            {
                                _dropRegion = vennDiagram.leftRegion.Background;
                            }
                            else
                            {
                                _dropRegion = vennDiagram.centerRegion.Background;
                            }
                        }
                        else if (_dropPass == 0)
                        {
                            // The two wrong passes rotate the target so that each item lands once
                            // on each wrong region. Example: a Right item goes to center on pass
                            // 0, left on pass 1 and right on pass 2.
                            if (base.StoryButtons.ButtonsList[_index].CorrectRegion == RegionLocation.Right)
                            {
                                _dropRegion = vennDiagram.centerRegion.Background;
                            }
                            else if (base.StoryButtons.ButtonsList[_index].CorrectRegion == RegionLocation.Left)
                            {
                                _dropRegion = vennDiagram.rightRegion.Background;
                            }
                            else
                            {
                                _dropRegion = vennDiagram.leftRegion.Background;
                            }
                        }
                        else
                        {
                            if (base.StoryButtons.ButtonsList[_index].CorrectRegion == RegionLocation.Right)
                            {
                                _dropRegion = vennDiagram.leftRegion.Background;
                            }
                            else if (base.StoryButtons.ButtonsList[_index].CorrectRegion == RegionLocation.Left)
                            {
                                _dropRegion = vennDiagram.centerRegion.Background;
                            }
                            else
                            {
                                _dropRegion = vennDiagram.rightRegion.Background;
                            }
                        }
                        _logger.Info("Drop on: " + _dropRegion.MediaName);
                        // The drop target is the middle of the chosen region's background graphic.
                        _dropPoint = _dropRegion.GetMidPoint();
                        // -7 hands the following calls to the drag walk.
                        _automation.State = -7;
                    }
                    break;
                // Step 9 is reached only after the correct drop. It waits 2 seconds from the
                // release, then goes back to 8 for the next item. _dropPass is reset so that item
                // also starts with the wrong drops.
                case 9:
                    if ((_dateTime.Now - _started).TotalMilliseconds <= 2000) return;
                    _logger.Info("Waited 2 seconds");
                    _automation.State = _automation.State - 1;
                    _index++;
                    _dropPass = 0;
                    break;
                case 10:
                    // Steps 10 to 13 run only in Finish (state 7). Earlier states that land here
                    // do nothing until the flow reaches Finish.
                    if (StateManager.State != 7) break;
                    // VerifyFlowAtEnd receives the image compare result and returns the value that
                    // is logged and posted in steps 11 and 12.
                    _passed = _automation.VerifyFlowAtEnd(_passed);
                    _automation.State++;
                    break;
                case 11:
                    _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);
                    _automation.State++;
                    break;
                case 12:
                    // Posting and ending are separate steps, so the result is posted on one call
                    // and AutomationLetsGo runs on the next.
                    _automation.PostFinalResult(_passed);
                    _automation.State++;
                    break;
                case 13:
                    // Step 13 does not change the state, so any later call runs AutomationLetsGo
                    // again.
                    _automation.AutomationLetsGo(this);
                    break;
                // -2, while a screenshot is pending, lands here and does nothing.
                default:
                    break;
            }
        }

        /// <summary>
        /// These are the expected state sequences checked by VerifyFlowAtEnd. CLI drops wrong items
        /// first, so it also expects the two incorrect states, 4 and 5, which GUI runs never reach.
        /// </summary>
        private void SetFlow()
        {
            if (_automation.TestMode == TestModes.GUI)
            {
                // Each entry is the state number followed by ".0"; for example, 1 + ".0" gives
                // "1.0".
                _automation.Flow.Add(1 + ".0");
                _automation.Flow.Add(2 + ".0");
                _automation.Flow.Add(3 + ".0");
                _automation.Flow.Add(6 + ".0");
                _automation.Flow.Add(7 + ".0");
            }
            // A TestMode that is neither GUI nor CLI adds no entries.
            if (_automation.TestMode == TestModes.CLI)
            {
                _automation.Flow.Add(1 + ".0");
                _automation.Flow.Add(2 + ".0");
                _automation.Flow.Add(3 + ".0");
                _automation.Flow.Add(4 + ".0");
                _automation.Flow.Add(5 + ".0");
                _automation.Flow.Add(6 + ".0");
                _automation.Flow.Add(7 + ".0");
            }
        }

        #endregion
    }
}
