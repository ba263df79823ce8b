/*
 * Drives the EverydayWordsInScenes activity automatically by overriding its state handlers. Each
 * handler first asks the automation layer whether to end the run and, if so, calls LetsGo.
 * Otherwise it runs the base activity's logic for that state, then performs the scripted actions
 * and checks for the current interaction. State2 is called repeatedly and drags each icon twice:
 * first to a bad spot, then onto its hotspot. The press handlers tell that loop when a drop has
 * finished. Every failed check or image compare clears _passed, and State6 posts that single
 * result once at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities;
using Imagine.Activities.EverydayWordsInScenes;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.UI;
using Imagine.Interface.Attributes;

namespace Imagine.Activities.Test_EverydayWordsInScenes
{
	[AutomationActivityTest]
    public class Test_EverydayWordsInScenes : EverydayWordsInScenes.EverydayWordsInScenes
	{
		/// <summary>
		/// Speed passed to every WalkToPoint call in State2.
		/// </summary>
		private  const float SPEED = 10f;

		/// <summary>
		/// Cursor position for the current drag. WalkToPoint receives it by ref and moves it along
		/// each call, and it is reset to the current icon's center after each release.
		/// </summary>
		private QuaviTix.Point _startingIconPoint = new Point();
		/// <summary>
		/// Phase flag for the current icon: true while dragging to the bad spot, false while
		/// dragging to the correct hotspot. After each verified drop it flips to the other phase.
		/// </summary>
		private bool _dropInBadSpot = true;
		/// <summary>
		/// Reassigned before WalkToPoint reads it in both drag phases: (10, 10) in the bad-spot
		/// phase, and the hotspot point in the correct-spot phase.
		/// </summary>
		private QuaviTix.Point _dropPoint = new Point(80, 1);
		/// <summary>
		/// Refreshed on every State2 call made during the bad-spot phase. The 500 ms wait before
		/// the correct drop is therefore measured from the call where that phase ended.
		/// </summary>
		private DateTime _startTime;
		/// <summary>
		/// -1 means not yet captured. State2 records the hotspot opacity once, on its first call,
		/// and every later opacity comparison uses that value.
		/// </summary>
		private double _startingOpacity = -1;

		/// <summary>
		/// Hotspot color recorded just before each click that starts a drag.
		/// </summary>
		private Color _startingColor;

		private readonly IDateTime _dateTime;

		/// <summary>
		/// Copy of StateManager.Interaction taken at the top of each state handler; -1 until the
		/// first handler runs.
		/// </summary>
		private int _currentInteraction = -1;

		/// <summary>
		/// Only ever set to false, by failed checks, failed or unknown image compares and
		/// VerifyFlowAtEnd. It is posted once in State6.
		/// </summary>
		private bool _passed = true;

        /// <summary>
        /// Set by the PressEnded handler and cleared by PressBegan and after each verification.
        /// When true, the next State2 call verifies the drop instead of walking the cursor.
        /// </summary>
        private bool _iconDropped = false;

		public override bool IsPrintingEnabled { get { return true; } }

        private readonly IAutomation _automation;

        private readonly ILogger _logger;

        /// <summary>
        /// Ensures PostFinalResult is called only once; later State6 calls at interaction 2 go to
        /// AutomationLetsGo instead.
        /// </summary>
        private bool posted = false;
        /// <summary>
        /// True from the click that starts a drag until the mouse button is released at the drop
        /// point. It stops State2 from clicking again in the middle of a drag.
        /// </summary>
        private bool hasClicked = false;
        /// <summary>
        /// Makes the starting-page screenshot happen only on the first State2 call at interaction
        /// 2.
        /// </summary>
        private bool first = true;

        /// <summary>
        /// Automated test script for Everyday words in Scenes
        /// </summary>
        /// <param name="dependencies"></param>
        public Test_EverydayWordsInScenes(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _dateTime = dateTime;

            // The activity is registered with the automation layer before the expected flow is
            // filled in.
            _automation.SetupAutomation(this, true);

            // One flow entry per state, 1 through 7, each written as the state number followed by
            // ".0" (for example "1.0"). The VerifyFlow calls made at interaction 0 check against
            // this list.
            _automation.Flow.Add(string.Format("{0}.0", 1));
            _automation.Flow.Add(string.Format("{0}.0", 2));
            _automation.Flow.Add(string.Format("{0}.0", 3));
            _automation.Flow.Add(string.Format("{0}.0", 4));
            _automation.Flow.Add(string.Format("{0}.0", 5));
            _automation.Flow.Add(string.Format("{0}.0", 6));
            _automation.Flow.Add(string.Format("{0}.0", 7));
        }

		[StateAttribute(1)]
		public void State1()
		{
			// When the automation layer says to end, the activity finishes right away and the base
			// state logic is skipped.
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
                    // The base call has its own try so that its exceptions are logged as activity
                    // errors. The automation switch below still runs after such an error.
                    base.State1();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						// The UtilBar is disabled at the start of state 1 if it is showing.
						if (UtilBar.IsShowing == true)
						{
							_logger.Info("**** DEBUG **** -- Disable the UtilBar!", false);
							UtilBar.Disable();
						}
						break;

					case 10:
						{
                            // Interaction 10 spreads a click over several calls. If no button is
                            // held and this icon has not been clicked yet, it clicks the icon.
                            // Once the button is held and the click is being processed, it
                            // releases the button and moves to the next icon. The index stops at
                            // the last icon.
                            _startingIconPoint = _icons[_currentItemIndex].Picture.ScreenRect.Center;

							if (!_automation.Controller.IsMouseButtonPressed(0))
							{
								if (CurrentIcon != _currentItemIndex)
								{
									CurrentIcon = _currentItemIndex;
									_automation.Controller.ClickOnSprite(_icons[_currentItemIndex].Picture, true);
								}
							}
							else
							{
								if (_automation.Controller.IsProcessingClick == true)
								{
									_automation.Controller.ReleaseMouseButton(0, false);

									if (_currentItemIndex < _icons.Count - 1)
									{
										_currentItemIndex++;
									}
								}
							}
							break;
						}
					case 11:
						// Resets the index so that the State2 drags start from the first icon.
						// CurrentIcon keeps its old value, so State2 resynchronises on its first
						// click.
						_currentItemIndex = 0;
						break;
				}
			}
			catch (Exception ex)
			{
				_automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
			}
		}

        /// <summary>
        /// Callback for TakeScreenshot. It names the image for logging (a DataSet of "A" gives
        /// "A-EWIS_StartingPage.png") and sends the bytes for comparison under the
        /// EWIS_StartingPage folder. The verdict is reported to ImageCompareDone.
        /// </summary>
        private void ScreenshotDone(byte[] image)
        {
            var folder = new List<string> { "EWIS_StartingPage" };

            ImageBeingCompared = string.Concat(DataSet, "-EWIS_StartingPage.png");
            _automation.CompareImage(image, folder, "EverydayWordsInScenes", DataSet, ImageCompareDone);
        }

        private string ImageBeingCompared = string.Empty;
        /// <summary>
        /// Icon the drag loop is working on; -1 forces the first sync with _currentItemIndex.
        /// </summary>
        private int CurrentIcon = -1;

		[StateAttribute(2)]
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
                    base.State2_DraggingAndDropping();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                // Sprite Color - Initial
                var startingColor = _startingColor;

                if (_startingOpacity == -1)
                {
                    _startingOpacity = _hotspots[_currentItemIndex].Opacity;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
						_automation.State = 0;
                        break;

                    case 2:
                        if (first)
                        {
                            first = false;
                            _automation.TakeScreenshot(ScreenshotDone, null);
                        }

                        // A new drag starts only when no drag is in progress and no finished drop
                        // is waiting to be verified. Each phase follows the same cycle: click,
                        // walk the cursor, release, PressEnded sets _iconDropped, then the next
                        // call verifies and switches phase.
                        if (hasClicked == false && _iconDropped == false)
                        {
                            if (CurrentIcon != _currentItemIndex)
                            {
                                CurrentIcon = _currentItemIndex;
                                _startingIconPoint = _icons[CurrentIcon].Picture.ScreenRect.Center;
                            }

                            // The color is captured before the click, so any change caused by the
                            // drop shows up in the comparison.
                            _startingColor = _hotspots[CurrentIcon].GetColor();
                            ClickIcon(CurrentIcon, true);
                            hasClicked = true;
                        }

                        if (_dropInBadSpot == true)
                        {
                            // In the EWIS activity, we start by dragging and dropping each icon to a bad spot to see that a bad spot does't move the icon from it's correct location
                            //  Here we are just finishing dropping the icon in a bad location

                            _dropPoint.X = 10;
                            // The bad spot is fixed at (10, 10).
                            _dropPoint.Y = 10;

                            if (_iconDropped == true)
                            {
                                // This is where we verify that the Icon did not move from it's starting position when dropped in a bad spot
                                // In this specific case, we also don't need to verify the changed opacity and selected status because it was dropped in a bad location
                                if (!VerifySpriteNotMoved(_startingOpacity, _hotspots[CurrentIcon].Opacity, startingColor, _hotspots[CurrentIcon].GetColor()))
                                {
                                    _passed = false;
                                }

                                _dropInBadSpot = false;
                                _startingIconPoint = _icons[_currentItemIndex].Picture.ScreenRect.Center;
                                _iconDropped = false;
                            }
                            else
                            {
                                // The button is released only after WalkToPoint returns true while
                                // a click is active. The start point then goes back to the icon
                                // center so the next walk begins from the icon.
                                var x = _automation.Controller.WalkToPoint(ref _startingIconPoint, _dropPoint, SPEED, true);
                                if (x && hasClicked)
                                {
                                    if (_automation.Controller.IsProcessingClick)
                                    {
                                        _automation.Controller.ReleaseMouseButton(0, false);
                                        hasClicked = false;
                                        _startingIconPoint = _icons[_currentItemIndex].Picture.ScreenRect.Center;
                                    }
                                }
                            }

                            _startTime = _dateTime.Now;
                        }
                        else if (_dropInBadSpot == false)
                        {
                            // In the EWIS activity, we start by dragging and dropping each icon to a bad spot to see that a bad spot does't move the icon from it's correct location
                            //  Here we are finally dropping the icon in the correct location

							if ((_dateTime.Now - _startTime).TotalMilliseconds > 500)
							{
								// This just gets the X and Y location of the correct drop point
								_dropPoint = new Point(_hotspotLocs[CurrentIcon].X + _hotspots[CurrentIcon].RegPoint.X, _hotspotLocs[CurrentIcon].Y + _hotspots[CurrentIcon].RegPoint.Y);

								if (_iconDropped == true)
								{
									// This is where we verify a valid drop.  The icon should NOT have moved from it's location, but should have changed Opacity and should be selected (Different color)
									if (!VerifyMovedSprite(_startingOpacity, _hotspots[CurrentIcon].Opacity, startingColor, _hotspots[CurrentIcon].GetColor()))
									{
										_passed = false;
									}

									_iconDropped = false;


									// The index stops at the last icon, so after all icons are
									// done the loop keeps working on that last icon until the
									// state changes.
									if (_currentItemIndex < _icons.Count - 1)
									{
										_currentItemIndex++;
									}

									// The next icon begins again with a bad-spot drag.
									_dropInBadSpot = true;
									_startingIconPoint = _icons[_currentItemIndex].Picture.ScreenRect.Center;
								}
								else
								{
									// Here we actually drop the icon in the correct location on the correct hotspot
									var x = _automation.Controller.WalkToPoint(ref _startingIconPoint, _dropPoint, SPEED, true);
									if (x && hasClicked)
									{
										_automation.Controller.ReleaseMouseButton(0, false);
                                        hasClicked = false;
										_startingIconPoint = _icons[_currentItemIndex].Picture.ScreenRect.Center;
									}
								}
							}
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
		}

        private void ImageCompareDone(string result)
        {
            // The result is lower-cased, so matching ignores case. Any string not listed here
            // counts as a failure.
            switch(result.ToLower())
            {
                case "pass":
                    _logger.Info("Image compare passed! (" + ImageBeingCompared + ")!");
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
        }

        /// <summary>
        /// The press handlers are attached before the click so they fire for this press. Each
        /// handler detaches itself from the icon at _currentItemIndex, which equals CurrentIcon
        /// when State2 calls this method.
        /// </summary>
        private void ClickIcon(int icon, bool center = false)
        {
            _icons[icon].Picture.PressBegan += Test_EverydayWordsInScenes_PressBegan;
            _icons[icon].Picture.PressEnded += Test_EverydayWordsInScenes_PressEnded;
            _automation.Controller.ClickOnSprite(_icons[icon].Picture, center);
        }

        void Test_EverydayWordsInScenes_PressBegan(object sender, PressEventArgs e)
        {
            // A new press means any earlier drop has been superseded, so the drop flag is cleared.
            _icons[_currentItemIndex].Picture.PressBegan -= Test_EverydayWordsInScenes_PressBegan;
            _iconDropped = false;
        }

        void Test_EverydayWordsInScenes_PressEnded(object sender, PressEventArgs e)
        {
            // Marks the drop as finished; State2 picks this up on its next call and runs the
            // verification.
            _icons[_currentItemIndex].Picture.PressEnded -= Test_EverydayWordsInScenes_PressEnded;
            _iconDropped = true;
        }

		[StateAttribute(3)]
		public void State3()
		{
			// State 3 has no checks of its own and passes the base State3_ItemPlaced to the
			// automation layer.
			_automation.EmptyAutomationState(State3_ItemPlaced, StateManager.State, StateManager.Interaction);
		}

		[StateAttribute(4)]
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
					base.State4_MyWordBookWindow();
				}
				catch (Exception ex)
				{
					_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 3:
						// Interaction 3 expects the word book window at its end position. A
						// mismatch disables automation and fails the run.
						if (_MWBFWindow.Location != MWBFWindowEnd)
						{
							_automation.Controller.DisableAutomation();
							_logger.Error("**AUTOMATION TEST FAILED** - MyWordBookWindow location (" + _MWBFWindow.Location + ") Should be (" + MWBFWindowEnd + ").");
							_passed = false;
						}
						else
						{
							_logger.Info("**AUTOMATION TEST PASSED** - MyWordBookWindow location (" + _MWBFWindow.Location + ") is correct.");
						}
						break;
					case 4:
						// Interaction 4 checks the current icon and its word book word are visible
						// and that the icon's ZIndex is its index plus 1001. For example, index 2
						// must have ZIndex 1003.
						if (_icons[_currentItemIndex].Picture.Visible == false)
						{
							_automation.Controller.DisableAutomation();
							_logger.Error("**AUTOMATION TEST FAILED** - icon (" + _iconNames[_currentItemIndex] + ") is NOT visible.");
							_passed = false;
						}
						else
						{
							_logger.Info("**AUTOMATION TEST PASSED** - icon (" + _iconNames[_currentItemIndex] + ") is visible.");
						}

						if (_myWordBookWords[_currentItemIndex].Visible == false)
						{
							_automation.Controller.DisableAutomation();
							_logger.Error("**AUTOMATION TEST FAILED** - Wordbook word (" + _myWordBookWords[_currentItemIndex].GetText() + ") is NOT visible.");
							_passed = false;
						}
						else
						{
							_logger.Info("**AUTOMATION TEST PASSED** - Wordbook word (" + _myWordBookWords[_currentItemIndex].GetText() + ") is visible.");
						}

						if (_icons[_currentItemIndex].Picture.ZIndex != _currentItemIndex + 1001)
						{
							_automation.Controller.DisableAutomation();
							_logger.Error("**AUTOMATION TEST FAILED** - ZIndex icon location (" + _icons[_currentItemIndex].Picture.ZIndex + ") Should be (" + (_currentItemIndex + 1001) + ").");
							_passed = false;
						}
						else
						{
							_logger.Info("**AUTOMATION TEST PASSED** - ZIndex icon location (" + _icons[_currentItemIndex].Picture.ZIndex + ") is correct.");
						}
						break;
					case 7:
                        // Interaction 7 expects the word book window back at its start position.
                        if (_MWBFWindow.Location != MWBFWindowStart)
						{
							_automation.Controller.DisableAutomation();
                            _logger.Error("**AUTOMATION TEST FAILED** - MyWordBookWindow location (" + _MWBFWindow.Location + ") Should be (" + MWBFWindowStart + ").");
							_passed = false;
						}
						else
						{
							_logger.Info("**AUTOMATION TEST PASSED** - MyWordBookWindow location (" + _MWBFWindow.Location + ") is correct.");
						}
						break;
				}
			}
			catch (Exception ex)
			{
				_automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
			}
		}

		[StateAttribute(5)]
		public void State5()
		{
			// States 5 and 7, like state 3, only hand the base handler to EmptyAutomationState.
			_automation.EmptyAutomationState(base.State5, StateManager.State, StateManager.Interaction);
		}

		[StateAttribute(6)]
		public void State6() // Ending Everyday words in Scenes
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
					base.State6();
				}
				catch (Exception ex)
				{
					_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;

					case 1:
						// The end-of-run flow check receives the current result and returns the
						// updated one.
						_passed = _automation.VerifyFlowAtEnd(_passed);
						break;

					case 2:
						// The first call at interaction 2 posts the result. Later calls hand
						// control to AutomationLetsGo, so the result is posted before the activity
						// ends.
						if (posted == false)
						{
							posted = true;
							_logger.Info("Automation LetsGo - _passed = (" + _passed + ")");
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
				_automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
			}
		}

		[StateAttribute(7)]
		public void State7()
		{
			_automation.EmptyAutomationState(base.State7, StateManager.State, StateManager.Interaction);
		}

        /// <summary>
        /// Helper method to verify that a sprite's opacity changed when it was dropped in the correct spot.
        /// </summary>
        /// <param name="startingOpacity">Opacity of sprite before the move.</param>
        /// <param name="endingOpacity">Opacity of sprite after the move (Should be different).</param>
        /// <param name="startingColor">Color of sprite before the move.</param>
        /// <param name="endingColor">Color of sprite after the move.</param>
		public bool VerifyMovedSprite(double startingOpacity, double endingOpacity, Color startingColor, Color endingColor)
		{
			var result = true;

			// Passes only when the opacities differ at all. For example, 1.0 against 0.5 gives a
			// difference of 0.5 and passes, while equal values give 0 and fail.
			if (Math.Abs(startingOpacity - endingOpacity) <= 0.0)
			{
				_logger.Error(string.Format("*AUTOMATION TEST FAILED* - Sprite Opacity Before Move = ({0}) Sprite Opacity After Move = ({1}), they are supposed to be different.", startingOpacity, endingOpacity));
				result = false;
			}
			else
			{
                _logger.Info(string.Format("*AUTOMATION TEST PASSED* - Sprite Opacity Before Move = ({0}) Sprite Opacity After Move = ({1}), they are different.", startingOpacity, endingOpacity));
			}

			return result;
		}

        /// <summary>
        /// Helper method to verify that a sprite did NOT move when it was dropped in a bad spot.
        /// </summary>
        /// <param name="startingOpacity">Opacity of sprite before the move.</param>
        /// <param name="endingOpacity">Opacity of sprite after the move (Should be unchanged).</param>
        /// <param name="startingColor">Color of sprite before the move.</param>
        /// <param name="endingColor">Color of sprite after the move (Should be unchanged).</param>
		public bool VerifySpriteNotMoved(double startingOpacity, double endingOpacity, Color startingColor, Color endingColor)
		{
			var result = true;

            // Both checks always run and are always logged, and a failure in either makes the
            // result false. For example, an opacity of 1.0 against 0.6 fails even if the colors
            // match.
            if (Math.Abs(startingOpacity - endingOpacity) > 0.0)
			{
				_logger.Error("**AUTOMATION TEST FAILED** - Sprite Opacity Before Move = (" + startingOpacity + ") Sprite Opacity After Move = (" + endingOpacity + "), they are NOT supposed to be different.");
				result = false;
			}
			else
			{
                _logger.Info("**AUTOMATION TEST PASSED** - Sprite Opacity Before Move = (" + endingOpacity + ") Sprite Opacity After Move = (" + startingOpacity + "), they are the same.");
			}

			if (startingColor != endingColor)
			{
                // Only the red channel is written to the log, although the comparison on the line
                // above uses the whole Color value.
                _logger.Error("**AUTOMATION TEST FAILED** - Sprite Color Before Move = (" + startingColor.R + ") Sprite Color After Move = (" + endingColor.R + "), they are NOT supposed to be different.");
				result = false;
			}
			else
			{
                _logger.Info("**AUTOMATION TEST PASSED** - Sprite Color Before Move = (" + startingColor.R + ") Sprite Color After Move = (" + endingColor.R + "), they are the same.");
			}

			return result;
		}
    }
}
