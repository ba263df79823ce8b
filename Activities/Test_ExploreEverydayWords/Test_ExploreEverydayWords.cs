/*
 * Runs the stamp activity under scripted mouse input and records whether it behaved as expected.
 * Each numbered state method is called with the current state and interaction. It first runs the
 * activity's own logic for that state, then performs the scripted step for the current
 * interaction. A click or drag spans several calls: one call presses on an icon, later calls walk
 * the pointer toward a target while IsProcessingClick is true, and a final call releases the
 * button. _startTime paces these steps, and _passed gathers every failed drop check and image
 * comparison until the finish state posts it once.
 */
using Imagine.Activities.ExploreEverydayWords;
using Imagine.Activities.Helpers;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using System;
using System.Collections.Generic;
using Imagine.Automation;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_ExploreEverydayWords
{
    /// <summary>
    /// Subclasses the activity so the real state logic runs unchanged, and adds automated input and
    /// checks after it on each call.
    /// </summary>
    [AutomationActivityTest]
	public class Test_ExploreEverydayWords : ExploreEverydayWords.ExploreEverydayWords
	{
        #region Private variables
        
        /// <summary>
        /// Copy of StateManager.Interaction taken at the start of each state call; -1 only before
        /// the first call.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Index into test_stampGroups. In the first pass of State2 it runs from 0 to 5, where 5
        /// means all five groups have been clicked; elsewhere it stays in 0..4.
        /// </summary>
        private int _stampGroupIndex = 0;
        /// <summary>
        /// Which stamp within a group is being dragged, from 1 to 3; it also sets the drag target
        /// X.
        /// </summary>
        private int _movingStampNum = 1;
        /// <summary>
        /// Number of finished drags in the second pass of State2; walking stops at 5, and the moved
        /// check runs only once this is above 0.
        /// </summary>
        private int _timesThrough = 0;
        /// <summary>
        /// Group of the last finished State2 drag, read on the next drag start to find where that
        /// stamp landed.
        /// </summary>
        private int _previousItem = 0;
        /// <summary>
        /// Set once the final result is posted, so later calls at that interaction leave the
        /// activity instead of posting again.
        /// </summary>
        private bool posted = false;
        /// <summary>
        /// Starts true and is only cleared by failed checks, until VerifyFlowAtEnd returns the
        /// final value.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Time of the last scripted action; the 750 ms and 1000 ms waits are measured from it.
        /// </summary>
        private DateTime _startTime;
        private readonly IDateTime _dateTime;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        private bool doneWithObjectClick = false;
        private bool doneWithDragCorrectObject = false;
        /// <summary>
        /// Blocks another eraser press until a full sweep over groups 0 to 4 ends and clears it.
        /// </summary>
        private bool eraseTestDone = false;
        /// <summary>
        /// Set when the eraser is pressed, so the next call that sees a click in progress releases
        /// it instead of walking a drag.
        /// </summary>
        private bool eraseTestClick = false;
        private Point _BeginPoint;
        private Rect startStampLocation;
        private Rect endStampLocation;
        private Point _EndPoint;
        /// <summary>
        /// Makes the first eraser release skip the screenshot; later releases take one.
        /// </summary>
        private bool first = true;
        private string ImageBeingCompared = String.Empty;
        /// <summary>
        /// A last-dropped rectangle equal to this zero-size rectangle is treated as a stamp that
        /// did not move.
        /// </summary>
        private Rect emptyRec = new Rect(0, 0, 0, 0);
        
        #endregion

        #region Constructor
        /// <summary>
        /// Adds flow keys "1.0" to "4.0", all false. These are the same state/interaction pairs
        /// that the states pass to VerifyFlow at interaction 0.
        /// </summary>
        public Test_ExploreEverydayWords(ActivityDependencies dependencies,IAutomation auto,IDateTime dateTime)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _dateTime = dateTime;
            _automation.SetupAutomation(this, true);
            _automation.Flow.Add(String.Format("{0}.0", 1), false);
            _automation.Flow.Add(String.Format("{0}.0", 2), false);
            _automation.Flow.Add(String.Format("{0}.0", 3), false);
            _automation.Flow.Add(String.Format("{0}.0", 4), false);
        }
        #endregion

        #region Introduction_State

        /// <summary>
        /// The introduction gets no scripted input; the activity's introduction logic is handed to
        /// the automation helper with the current state and interaction.
        /// </summary>
        [State(1)]
		public void State1()
		{
            _automation.EmptyAutomationState(Introduction_State, StateManager.State, StateManager.Interaction);
		}

        /// <summary>
        /// Screenshot callback used after an eraser release. It sets ImageBeingCompared first, so
        /// ImageCompareDone can name the file in its log when the result comes back.
        /// </summary>
        private void ScreenshotDone(byte[] image)
        {
            var keywordList = new List<string>
                                  {
                                      "EEW_StartingPage"
                                  };

            ImageBeingCompared = DataSet + "-EEWS_StartingPage.png";
            _automation.CompareImage(image, keywordList, "ExploreEverydayWords", DataSet, ImageCompareDone, 15, 1.0f);
        }
		#endregion

		#region Activity_State

		/// <summary>
		/// Places stamps in two passes at interaction 3. The first pass clicks the current icon of
		/// each of the five groups once. The second pass drags a stamp from the target group up to
		/// five times, checking after each drag that it moved.
		/// </summary>
		[State(2)]
		public void State2()
		{
            #region Automation bail out code

            // When the automation asks the activity to end, it leaves at once and skips this
            // call's scripted step.
            if(_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            #endregion

            // Errors in the scripted steps are logged as automation errors. Errors from the
            // activity's own logic are caught by the inner try and logged as activity errors, so
            // they don't skip the step.
            try
            {
                _currentInteraction = StateManager.Interaction;
                #region ForcePlaceItems
                try
                {
                    // Runs before the switch, so the activity updates its state on every call
                    // before any scripted input is applied.
                    ForcePlaceItems_State();
                }
                catch (Exception e1)
                {
                    _automation.LogActivityError(e1, StateManager.State, StateManager.Interaction);
                }
                #endregion

                switch (_currentInteraction)
                {
                    // Starts the timer here, so the first click at interaction 3 waits at least a
                    // second after this interaction.
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _startTime = _dateTime.Now;
                        break;

                    case 3:

                        if (doneWithObjectClick == false)
                        {
                            // A click pressed on an earlier call is released now. The index was
                            // already advanced after that press, so a value of 5 means group 4's
                            // click was just released and the first pass ends.
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton();
                                if (_stampGroupIndex == 5)
                                {
                                    doneWithObjectClick = true;
                                    _stampGroupIndex = 0;
                                }

                            }
                            else
                            {
                                // One press per second at most: with a press at t=0, the next
                                // press can come only after t=1000 ms, after the release in
                                // between.
                                if ((_dateTime.Now - _startTime).TotalMilliseconds > 1000)
                                {
                                    Rect itemLocation = test_stampGroups[_stampGroupIndex].GetRectangleOfCurrentIcon();
                                    _automation.Controller.ClickOnPoint(itemLocation.Center, null);
                                    _startTime = _dateTime.Now;
                                    _stampGroupIndex++;
                                
                                }
                            }

                        }
                        else
                        {
                            if (doneWithDragCorrectObject == false)
                            {
                                // Points _stampGroupIndex at the target group; if it appears more
                                // than once the last match wins, and if it is absent the index
                                // keeps its value.
                                for (int i = 0; i < test_stampGroups.Count; i++)
                                {
                                    if (test_stampGroups[i] == test_targetGroup)
                                    {
                                        _stampGroupIndex = i;
                                    }
                                }
                                // No drag is in progress, so a new one may start 750 ms after the
                                // last release.
                                if (!_automation.Controller.IsProcessingClick)
                                {
                                    if((_dateTime.Now - _startTime).TotalMilliseconds > 750)
                                    {
                                        // Only groups 0 to 4 are dragged; an index of 5 or more
                                        // leaves this call without input.
                                        if (_stampGroupIndex < 5)
                                        {
                                            // Skipped before the first drag. Afterwards it
                                            // compares the previous drag's start rectangle with
                                            // the last dropped rectangle of _previousItem. An
                                            // identical or zero-size result means the stamp did
                                            // not move, which fails the run.
                                            if (_timesThrough > 0)
                                            {
                                                endStampLocation =
                                                test_stampGroups[_previousItem].GetRectangleOfLastDroppedIcon();
                                                _logger.Info(
                                                    "@@@@ DEBUG @@@@ - FORCE PLACE ITEMS Starting location = " +
                                                    startStampLocation + ", Ending location = " + endStampLocation + ".",
                                                    false);
                                                if (startStampLocation == endStampLocation ||
                                                    endStampLocation == emptyRec)
                                                {
                                                    _logger.Error(
                                                        "**AUTOMATION TEST FAILED** - Stamp Object did not move in StampGroup,Item - (" +
                                                        (_stampGroupIndex - 1) + "," + (_movingStampNum + "), Starting location = (" + startStampLocation +
                                                        "), Ending location = (" + endStampLocation + ")."));
                                                    _passed = false;
                                                }
                                            }
                                            _logger.Info(
                                                "@@@@ DEBUG @@@@ - FIRST STAMP -- Initial Click on item (" +
                                                (_stampGroupIndex + ",") + (_movingStampNum + ")"),
                                                false);
                                            // Presses on the centre of the group's current icon,
                                            // and the drag starts from that same point.
                                            startStampLocation =
                                                test_stampGroups[_stampGroupIndex].GetRectangleOfCurrentIcon();
                                            _automation.Controller.ClickOnPoint(startStampLocation.Center, null);
                                            _BeginPoint = startStampLocation.Center;
                                            _EndPoint.Y = startStampLocation.Center.Y;
                                            // Group 4's target is moved up by a quarter of the
                                            // icon height: for a 40-unit-high icon, Y drops by 10.
                                            if (_stampGroupIndex == 4)
                                            {
                                                _EndPoint.Y -= (startStampLocation.Height*.25);
                                            }
                                            // Stamp 1 targets X=450, stamp 2 targets 500 and stamp
                                            // 3 targets 700. _movingStampNum isn't changed in this
                                            // state, so every drag here aims at 450.
                                            if (_movingStampNum == 1)
                                            {
                                                _EndPoint.X = (_movingStampNum*200) + 250;
                                            }
                                            else
                                            {
                                                _EndPoint.X = (_movingStampNum*200) + 100;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (_timesThrough < 5)
                                    {
                                        // Moves _BeginPoint up to 20 units toward _EndPoint on
                                        // each call. Only when it returns true is the button
                                        // released and the drag counted.
                                        if (_automation.Controller.WalkToPoint(ref _BeginPoint, _EndPoint, 20.0f, true))
                                        {
                                            _automation.Controller.ReleaseMouseButton();
                                            _timesThrough++;
                                            // Lets the next drag start check where this group's
                                            // stamp landed.
                                            _previousItem = _stampGroupIndex;
                                            _startTime = _dateTime.Now;

                                        }
                                    }
                                }
                            }

                        }

                       
                        break;

                }
            }
            catch (Exception e3)
            {
                _automation.LogAutomationError(e3, StateManager.State, StateManager.Interaction);
            }

		}
		#endregion

		#region FreePlay_State

		/// <summary>
		/// Free play runs only while Next is disabled. It presses the eraser, then drags stamps 1
		/// to 3 of each group from 0 to 4 and checks each drag. After group 4's last stamp it
		/// resets to group 0 with the eraser allowed again.
		/// </summary>
		[State(3)]
		public void State3()
		{
            #region Automation bail out code

            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            #endregion

            try
            {
                _currentInteraction = StateManager.Interaction;
                #region FreePlay
                try
                {
                    FreePlay_State();
                }
                catch (Exception e1)
                {
                    _automation.LogActivityError(e1, StateManager.State, StateManager.Interaction);
                }
                #endregion
                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Checks the last State2 drag, which is read from group 4 here. Then it
                        // prepares stamp 2 of group 0 for the first free-play drag.
                        endStampLocation = test_stampGroups[4].GetRectangleOfLastDroppedIcon();
                        _logger.Info("@@@@ DEBUG @@@@ - FREE PLAY Starting location = " + startStampLocation + ", Ending location = " + endStampLocation + ".", false);
                        if(startStampLocation == endStampLocation || endStampLocation == emptyRec)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - Stamp Object did not move in StampGroup,Item - (4,1), " +
                                    "Starting location = (" + startStampLocation + "), Ending location = (" + endStampLocation + ").");
                            _passed = false;
                        }
                        _movingStampNum = 2;
                        _stampGroupIndex = 0;
                        break;

                    default:
                        // Once Next is enabled no more input is scripted, and the activity's own
                        // state logic decides what happens next.
                        if (!NavBar.IsButtonEnabled(NavBarButton.Next))
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                if (eraseTestClick)
                                {
                                    // The first eraser release only clears first; each later one
                                    // takes a screenshot, which is then compared through
                                    // ScreenshotDone.
                                    if (!first)
                                    {
                                        _automation.TakeScreenshot(ScreenshotDone);
                                        
                                    }
                                    else
                                    {
                                        first = false;
                                    }

                                    eraseTestDone = true;
                                    eraseTestClick = false;
                                    _automation.Controller.ReleaseMouseButton();
                                }
                                else
                                {
                                    // On arrival, advances the sequence. With eraseTestDone true:
                                    // group 0 stamp 1, 2, 3, then group 1 stamp 1, and so on.
                                    // After group 4 stamp 3 it returns to group 0 stamp 1 and
                                    // clears eraseTestDone.
                                    if (_automation.Controller.WalkToPoint(ref _BeginPoint, _EndPoint, 20.0f, true))
                                    {
                                        _automation.Controller.ReleaseMouseButton();

                                        if (_movingStampNum < 3)
                                        {
                                            _movingStampNum++;
                                        }
                                        else
                                        {
                                            if (_stampGroupIndex < 4)
                                            {
                                                _stampGroupIndex++;
                                                if (eraseTestDone)
                                                {
                                                    _movingStampNum = 1;
                                                }
                                                else
                                                {
                                                    _movingStampNum = 2;
                                                }
                                            }
                                            else
                                            {
                                                eraseTestDone = false;
                                                _movingStampNum = 1;
                                                _stampGroupIndex = 0;
                                            }

                                        }

                                    }
                                   
                                }
                                // Reset on every call with a click in progress, so the 1000 ms
                                // wait counts from the last walk step or release.
                                _startTime = _dateTime.Now;
                            }
                            else
                            {
                                if ((_dateTime.Now - _startTime).TotalMilliseconds > 1000)
                                {
                                    // The eraser takes priority over stamps while it is visible
                                    // and not yet tested in this sweep. The sequence then restarts
                                    // at group 0 stamp 1.
                                    if (test_eraser.Visible && !eraseTestDone)
                                    {
                                        _logger.Info("@@@@ DEBUG @@@@ - PRESSING ERASER!!!!!!!!!!", false);
                                        _automation.Controller.ClickOnSprite(test_eraser, true);
                                        eraseTestClick = true;
                                        _movingStampNum = 1;
                                        _stampGroupIndex = 0;
                                    }
                                    else
                                    {
                                        // Checks the drop in the group before the current index,
                                        // so nothing is checked while the index is 0.
                                        if (_stampGroupIndex > 0)
                                        {
                                            endStampLocation =
                                                test_stampGroups[_stampGroupIndex - 1].GetRectangleOfLastDroppedIcon();
                                            _logger.Info("@@@@ DEBUG @@@@ - Starting location = " + startStampLocation +
                                                         ", Ending location = " + endStampLocation + ".", false);
                                            if (startStampLocation == endStampLocation ||
                                                endStampLocation == emptyRec)
                                            {
                                                _logger.Error("**AUTOMATION TEST FAILED** - Stamp Object did not move in StampGroup,Item - (" +
                                                              (_stampGroupIndex - 1) + "," + (_movingStampNum - 1 + "), Starting location = " + startStampLocation + ", Ending location = " + endStampLocation + "."));
                                                _passed = false;
                                            }
                                        }
                                        _logger.Info("@@@@ DEBUG @@@@ - FREE PLAY -- Initial Click on item (" +
                                                     (_stampGroupIndex + ",") + (_movingStampNum + ")"), false);
                                        startStampLocation = test_stampGroups[_stampGroupIndex].GetRectangleOfCurrentIcon();
                                        _automation.Controller.ClickOnPoint(startStampLocation.Center, null);
                                        _BeginPoint = startStampLocation.Center;
                                        // Uses the rectangle's Y instead of its centre Y as in
                                        // State2, then applies the same group 4 adjustment and X
                                        // targets.
                                        _EndPoint.Y = startStampLocation.Y;
                                        if (_stampGroupIndex == 4)
                                        {
                                            _EndPoint.Y -= (startStampLocation.Height * .25);
                                        }
                                        if (_movingStampNum == 1)
                                        {
                                            _EndPoint.X = (_movingStampNum*200) + 250;
                                        }
                                        else
                                        {
                                            _EndPoint.X = (_movingStampNum*200) + 100;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }

            }
            catch (Exception e2)
            {
                _automation.LogAutomationError(e2, StateManager.State, StateManager.Interaction);
            }

		}
        #endregion
        
        #region Finish_State

        /// <summary>
        /// Finishes the run: it records the flow at interaction 0 and posts the result at
        /// interaction 2.
        /// </summary>
        [State(4)]
		public void State4()
		{
            #region Automation bail out code

            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            #endregion

            try
            {
                _currentInteraction = StateManager.Interaction;
                #region Finish
                try
                {
                    Finish_State();
                }
                catch (Exception e1)
                {
                    _automation.LogActivityError(e1, StateManager.State, StateManager.Interaction);
                }
                #endregion
                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 2:

                        // The first call at interaction 2 posts the result. Each later call asks
                        // the automation to leave the activity.
                        if (!posted)
                        {
                            // Passes the collected result through the final flow check, and the
                            // returned value replaces _passed before it is posted.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            posted = true;
                            _logger.Info("Automation PostFinalResult - _passed = (" + _passed + ")", false);
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception e3)
            {
                _automation.LogAutomationError(e3, StateManager.State, StateManager.Interaction);
            }

		}
		#endregion
        #region ImageCompareDone

        /// <summary>
        /// The result is lowercased, so the match ignores case. Only "fail" and unknown strings
        /// clear _passed; a new baseline, disabled comparisons and no server connection are only
        /// logged.
        /// </summary>
        private void ImageCompareDone(string result)
        {
            switch (result.ToLower())
            {
                case "pass":
                    _logger.Info("Image compare passed! (" + ImageBeingCompared + ")!", false);
                    break;
                case "fail":
                    _logger.Error("Image compare failed! (" + ImageBeingCompared + ")!");
                    _passed = false;
                    break;
                case "pass - new image saved":
                    _logger.Warning("New baseline image saved. (" + ImageBeingCompared + ")!");
                    break;
                case "disabled":
                case "screenshots disabled":
                    _logger.Info("Image compare disabled.", false);
                    break;
                case "not connected to automation server":
                    _logger.Info("Not Connected to Automation Server.", false);
                    break;
                default:
                    _logger.Error("Unknown result returned from ImageCompare: " + result);
                    _passed = false;
                    break;
            }
        }
        #endregion
    }
}
