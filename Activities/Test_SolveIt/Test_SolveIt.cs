/*
 * Drives the SolveIt activity automatically in the two automated test modes. Each state method of
 * the base activity is hidden by a wrapper that lets the base state run and then acts on the
 * interaction number it saved beforehand. Every wrapper first checks whether the automation wants
 * the activity ended. It logs exceptions from the base state as activity errors and its own
 * exceptions as automation errors. The string _problemSolution carries the drag-and-drop phase
 * between calls: the sentence-click helpers set it, the Location helpers press the popup, and the
 * WalkTo helpers drag it into area one or area two and pick the next phase, while _xOffset,
 * _yOffset and _startTime are shared by every click retry.
 */
using System;
using Imagine.Activities.SolveIt.Utilities;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Xml;

namespace Imagine.Activities.Test_SolveIt
{
	[AutomationModeAttribute(TestModes.Automated_Recording, true)]
	[AutomationModeAttribute(TestModes.Automated_NoRecording, true)]
	[AutomationActivityTest]
	public class Test_SolveIt : Imagine.Activities.SolveIt.SolveIt
	{
		private const int WaitTimeBeforeAction = 2000;
		private readonly IAutomation _automation;
		private readonly ILogger _logger;
		private readonly IAutomationDetector _automationDetector;
		private Point _boxLocation;
		private Point _problemBoxLocation;
		private Point _solutionBoxLocation;
		/// <summary>
		/// Phase key read by DownloadAfterClick: "Problem", "Solution", "Distractor",
		/// "DistractorAfterCorrectSolution" or "Solution1". Any other value, including the initial
		/// null, matches no case there, so nothing happens.
		/// </summary>
		private string _problemSolution;
		/// <summary>
		/// _clickPoint is the raw point inside a sentence; _pointToClick is that point plus the
		/// current offsets.
		/// </summary>
		private Point _clickPoint;
		private Point _pointToClick;
		/// <summary>
		/// Time of the last sentence click or of entering DownloadAfterClick. The click helpers
		/// compare against it to decide when a held press has lasted over 2000 ms.
		/// </summary>
		private DateTime _startTime;
		readonly IDateTime _dateTime;
		/// <summary>
		/// Stays -1 until a state wrapper records StateManager.Interaction.
		/// </summary>
		private int _currentInteraction = -1;
		/// <summary>
		/// Ensures the final result is posted once; later Finish calls only move on.
		/// </summary>
		private bool _posted;
		/// <summary>
		/// Added to every sentence click point. With a click point of (200,150), the first click
		/// lands at (207,160). Each timed-out press raises both offsets by one, and a correct
		/// solution in recording mode resets them to 5 and 8.
		/// </summary>
		private int _xOffset = 7;
		private int _yOffset = 10;
		/// <summary>
		/// Starts true and changes only through VerifyFlowAtEnd in Finish.
		/// </summary>
		private bool _passed = true;
		/// <summary>
		/// Turns on the grid, the mouse indicator and the "@@@@ DEBUG" log lines.
		/// </summary>
		private bool _debug = false;
		/// <summary>
		/// Index into Passages[0].Solutions of the next solution sentence to click. Only the
		/// animation-finished handler advances it.
		/// </summary>
		private int _solutionIndex;
		/// <summary>
		/// 0 means the listen step of Problem or Solution is still pending; 1 means sentence
		/// clicking may start. Solution's interaction 0 resets it, so the listen step repeats
		/// there.
		/// </summary>
		private int _listenButtonCount;

		public Test_SolveIt(ActivityDependencies dependencies, IAutomation auto, IDateTime datetime, ISelectableTextFactory selectableTextFactory, IAudioSyncHighlighterFactory audioSyncHighlighterFactory, IProgressDotsFactory progressDotsFactory, IAutomationDetector automationDetector)
			: base(dependencies, selectableTextFactory, audioSyncHighlighterFactory, progressDotsFactory)
		{
			_automation = auto;
			_logger = dependencies.Logger;
			// The automation is bound to this activity before the debug overlays and the flow list
			// are set up.
			_automation.SetupAutomation(this);
			_automationDetector = automationDetector;
			// Grid and mouse indicator are created only when _debug is true.
			if (_debug)
			{
				_automation.Controller.CreateGrid(this);
				_automation.Controller.CreateMouseIndicator(this);
			}

			_dateTime = datetime;

			// SetFlow reads _automation.TestMode, so the recording-only flow entry depends on the
			// mode known at construction.
			SetFlow();
		}

		[State(100)]
		public new void Intro()
		{
			// Intro needs no automated input. The base state is passed as a delegate, together
			// with the current state and interaction.
			_automation.EmptyAutomationState(base.Intro, StateManager.State, StateManager.Interaction);
		}

		[State(200)]
		public new void SetupPassage()
		{
			// Same guard as every wrapper: when the automation asks to end the activity, skip all
			// work and move on.
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}

			try
			{
				// Saved before the base state runs, so the switch below acts on the interaction
				// this call started with, even if the base state changes it.
				_currentInteraction = StateManager.Interaction;

				// A failing base state is only logged as an activity error, and the automated step
				// below still runs.
				try
				{
					base.SetupPassage();
				}
				catch (Exception error)
				{
					_automation.LogActivityError(error, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					// Interaction 0 checks this state against the expected list built in SetFlow.
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					// The listen button pressed differs by mode: the nav-bar button without
					// recording, test_listenButton with recording.
					case 4:
						if (_automation.TestMode == TestModes.Automated_NoRecording)
						{
							_automation.Controller.ClickOnSprite(NavBar.GetButtonSprite(NavBarButton.Listen), true);
						}
						if (_automation.TestMode == TestModes.Automated_Recording)
						{
							_automation.Controller.ClickOnSprite(test_listenButton, true);
						}
						break;
					case 5:
						// Releases a press still in progress; once nothing is held, presses
						// move-on.
						if (_automation.Controller.IsProcessingClick)
						{
							_automation.Controller.ReleaseMouseButton();
						}
						else
						{
							((Activity)this).OnMoveOnButton();
						}
						break;
				}
			}
			catch (Exception except)
			{
				_automation.LogAutomationError(except, StateManager.State, StateManager.Interaction);
			}
		}

		[State(201)]
		public new void ReadPassage()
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
					base.ReadPassage();
				}
				catch (Exception error)
				{
					_automation.LogActivityError(error, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					// ReadPassage presses move-on at interaction 7 and releases the press at
					// interaction 8.
					case 7:
						base.OnMoveOnButton();
						break;
					case 8:
						if (_automation.Controller.IsProcessingClick)
						{
							_automation.Controller.ReleaseMouseButton();
						}
						break;
				}
			}
			catch (Exception except)
			{
				_automation.LogAutomationError(except, StateManager.State, StateManager.Interaction);
			}
		}

		[State(300)]
		public new void Problem()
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
					base.Problem();
				}
				catch (Exception error)
				{
					_automation.LogActivityError(error, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						// Without a GUI the backgrounds get fixed sizes, which the later centre
						// calculations use. Area one's centre is X+161, Y+103 (323/2 and 206/2
						// with integer division).
						if (!_automationDetector.IsGUIMode)
						{
							test_textBackground.Width = 715;
							test_textBackground.Height = 315;
							test_areaOneBackground.Width = 323;
							test_areaOneBackground.Height = 206;
							test_areaTwoBackground.Width = 323;
							test_areaTwoBackground.Height = 206;
						}
						break;
					case 5:
						// Two passes: the first presses listen (or releases a held press) and sets
						// the count to 1; later passes do the sentence click.
						switch (_listenButtonCount)
						{
							case 0:
								if (_automation.TestMode == TestModes.Automated_NoRecording)
								{
									_automation.Controller.ClickOnSprite(NavBar.GetButtonSprite(NavBarButton.Listen), true);
								}
								if (_automation.Controller.IsProcessingClick)
								{
									_automation.Controller.ReleaseMouseButton();
								}
								_listenButtonCount = 1;
								break;
							case 1:
								if (_automation.TestMode == TestModes.Automated_NoRecording)
								{
									SetupProblemClick();
								}
								if (_automation.TestMode == TestModes.Automated_Recording)
								{
									// In recording mode a distractor sentence is clicked, yet the
									// phase is set to "Problem". The resulting popup is dragged to
									// area one, and WalkToProblem then switches to "Distractor".
									SetupDistractorClick(0);
									_problemSolution = "Problem";
								}
								break;

						}

						break;
				}
			}
			catch (Exception except)
			{
				_automation.LogAutomationError(except, StateManager.State, StateManager.Interaction);
			}
		}

		[State(301)]
		public new void Solution()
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
					base.Solution();
				}
				catch (Exception error)
				{
					_automation.LogActivityError(error, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						// Entering Solution releases any press left from Problem and resets the
						// listen count, so interaction 2 starts with the listen step.
						if (_automation.Controller.IsProcessingClick)
						{
							_automation.Controller.ReleaseMouseButton();
						}
						_listenButtonCount = 0;
						break;
					case 2:
						switch (_listenButtonCount)
						{
							case 0:
								if (_automation.TestMode == TestModes.Automated_NoRecording)
								{
									_automation.Controller.ClickOnSprite(NavBar.GetButtonSprite(NavBarButton.Listen), true);
								}
								if (_automation.Controller.IsProcessingClick)
								{
									_automation.Controller.ReleaseMouseButton();
								}
								_listenButtonCount = 1;
								break;
							case 1:
								if (_automation.TestMode == TestModes.Automated_NoRecording)
								{
									SetupSolutionClick(_solutionIndex);
									// Set here on every pass; SetupSolutionClick sets the same
									// value only when it actually clicks.
									_problemSolution = "Solution";

								}
								if (_automation.TestMode == TestModes.Automated_Recording)
								{
									SetupDistractorClick(0);
									_problemSolution = "Solution";
								}
								break;
						}
						break;

				}
			}
			catch (Exception except)
			{
				_automation.LogAutomationError(except, StateManager.State, StateManager.Interaction);
			}
		}

		[State(302)]
		public new void DownloadAfterClick()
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
					base.DownloadAfterClick();
				}
				catch (Exception error)
				{
					_automation.LogActivityError(error, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						// Entering the drag state restarts the retry timer used by the click
						// helpers.
						_startTime = _dateTime.Now;
						if (_automation.Controller.IsProcessingClick)
						{
							_automation.Controller.ReleaseMouseButton();
						}
						if (!_automationDetector.IsGUIMode)
						{
							// The popup's fixed 300x153 size puts its centre at X+150, Y+76.
							test_textDragAndDrop.CurrentPopup.Width = 300;
							test_textDragAndDrop.CurrentPopup.Height = 153;
						}
						break;
					case 1:
						// Interaction 1 presses the popup that matches the current phase, after
						// which interaction 2 drags it.
						switch (_problemSolution)
						{
							case "Problem":
								if (_automation.TestMode == TestModes.Automated_NoRecording || _automation.TestMode == TestModes.Automated_Recording)
								{
									if (_debug)
										_logger.Info(string.Format("@@@@ DEBUG @@@@ Entered Problem case"));
									ProblemLocation();
								}
								break;
							case "Solution":
								if (_automation.TestMode == TestModes.Automated_NoRecording || _automation.TestMode == TestModes.Automated_Recording)
								{
                                    if(_debug)
                                        _logger.Info(string.Format("@@@@ DEBUG @@@@ Entered solution case"));
                                    SolutionLocation();
								}
								break;
							case "Distractor":
								if (_debug)
									_logger.Info(string.Format("@@@@ DEBUG @@@@ Entered Distractor case"));
								// A distractor's popup goes to whichever area is still enabled:
								// area one if it is, otherwise area two.
								if (test_textDragAndDrop.AreaOneEnabled)
								{
									_problemSolution = "Problem";
									ProblemLocation();
								}
								else
								{
									_problemSolution = "Solution";
									SolutionLocation();
								}
								break;
							case "DistractorAfterCorrectSolution":
								_problemSolution = "Solution";
								SolutionLocation();
								// After a correct solution in recording mode, the next sentence
								// clicks use offsets 5 and 8 instead of the accumulated ones.
								_xOffset = 5;
								_yOffset = 8;
								break;
						}
						break;
					// Interaction 2 either continues a drag or, once a drop is done, clicks the
					// next sentence.
					case 2:
						switch (_problemSolution)
						{
							case "Problem":
								WalkToProblem();
								break;
							case "Solution":
								WalkToSolution();
								break;
							case "Distractor":
								// Waits until the dropped popup is disposed. It then clicks the
								// problem or solution sentence if the activity is giving the
								// answer, and another distractor otherwise.
								if (test_textDragAndDrop.CurrentPopup.IsDisposed)
								{
									if (test_textDragAndDrop.AreaOneEnabled)
									{
										if (test_isBeingGivenAnswer)
										{
											SetupProblemClick();
										}
										else
										{
											SetupDistractorClick(0);
										}
									}
									else
									{
										if (test_isBeingGivenAnswer)
										{
											SetupSolutionClick(_solutionIndex);
										}
										else
										{
											SetupDistractorClick(0);
										}
									}
								}
								break;
							// Set by the animation-finished handler without recording: click the
							// next solution sentence.
							case "Solution1":
								SetupSolutionClick(_solutionIndex);
								break;
							case "DistractorAfterCorrectSolution":
								SetupDistractorClick(0);
								break;
						}
						break;
				}
			}
			catch (Exception except)
			{
				_automation.LogAutomationError(except, StateManager.State, StateManager.Interaction);
			}
		}

		[State(400)]
		public new void Finish()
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
					base.Finish();
				}
				catch (Exception error)
				{
					_automation.LogActivityError(error, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 4:
						// The random face animations are disposed before the end-of-test
						// verification.
						AccountForRandomAnimations();
						if (!_posted)
						{
							// First pass verifies the whole flow, logs and posts the result; every
							// later pass at this interaction only moves on.
							_passed = _automation.VerifyFlowAtEnd(_passed);
							_posted = true;
							_logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode +
											" Dataset: " + DataSet);
							_automation.PostFinalResult(_passed);
						}
						else
						{
							_automation.AutomationLetsGo(this);
						}
						break;
				}
			}
			catch (Exception except)
			{
				_automation.LogAutomationError(except, StateManager.State, StateManager.Interaction);
			}
		}

		[State(-9999)]
		public new void RewardScreenState()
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
					base.RewardScreenState();
				}
				catch (Exception error)
				{
					_automation.LogActivityError(error, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					// Interaction 43 of the reward screen hands control back to the automation.
					case 43:
						_automation.AutomationLetsGo(this);
						break;
				}
			}
			catch (Exception except)
			{
				_automation.LogAutomationError(except, StateManager.State, StateManager.Interaction);
			}
		}

		void TestTextDragAndDropOnOnAnimationFinished(object sender, AnimationFinishedArgs args)
		{
			// Unsubscribes itself, so each subscription made in WalkToSolution advances
			// _solutionIndex once.
			test_textDragAndDrop.OnAnimationFinished -= TestTextDragAndDropOnOnAnimationFinished;
			_solutionIndex++;
			// Without recording, the next solution is clicked directly; with recording, a
			// distractor is clicked first.
			if (_automation.TestMode == TestModes.Automated_NoRecording)
			{
				_problemSolution = "Solution1";
			}
			else
			{
				_problemSolution = "DistractorAfterCorrectSolution";
			}
		}

		void SetupSolutionClick(int index)
		{
			if (_automation.Controller.IsProcessingClick)
			{
				// While a press is still processing, nothing happens until 2000 ms pass. Then the
				// press is released and both offsets grow by one, so the retry lands one pixel
				// right and down; for example, offsets 7,10 become 8,11.
				if ((_dateTime.Now - _startTime).TotalMilliseconds > 2000)
				{
					_automation.Controller.ReleaseMouseButton();
					_xOffset++;
					_yOffset++;
				}
			}
			else
			{
				// index must be valid for Passages[0].Solutions.
				_clickPoint = GetSentencePointToClick(test_activityData.Passages[0].Solutions[index]);
				_pointToClick = new Point(_clickPoint.X + _xOffset, _clickPoint.Y + _yOffset);
				_automation.Controller.ClickOnPoint(_pointToClick);
				if (_debug)
					_logger.Info(string.Format("@@@@ DEBUG @@@@ Click Solution sentence"));
				// Restarts the retry timer and selects the Solution phase only after a click was
				// actually sent.
				_startTime = _dateTime.Now;
				_problemSolution = "Solution";
			}
		}

		void SetupProblemClick()
		{
			if (_automation.Controller.IsProcessingClick)
			{
				if ((_dateTime.Now - _startTime).TotalMilliseconds > 2000)
				{
					_automation.Controller.ReleaseMouseButton();
					_xOffset++;
					_yOffset++;
				}
			}
			else
			{
				_clickPoint = GetSentencePointToClick(test_activityData.Passages[0].Problem);
				_pointToClick = new Point(_clickPoint.X + _xOffset, _clickPoint.Y + _yOffset);
				_automation.Controller.ClickOnPoint(_pointToClick);
				if (_debug)
					_logger.Info(string.Format("@@@@ DEBUG @@@@ Click Problem sentence"));
				_startTime = _dateTime.Now;
				_problemSolution = "Problem";
			}
		}

		void SetupDistractorClick(int index)
		{
			if (_automation.Controller.IsProcessingClick)
			{
				if ((_dateTime.Now - _startTime).TotalMilliseconds > 2000)
				{
					_automation.Controller.ReleaseMouseButton();
					_xOffset++;
					_yOffset++;
				}
			}
			else
			{
				// Unlike the other click helpers, this one leaves _problemSolution unchanged;
				// callers set the phase themselves.
				_clickPoint = GetSentencePointToClick(test_activityData.Passages[0].Distractors[index]);
				_pointToClick = new Point(_clickPoint.X + _xOffset, _clickPoint.Y + _yOffset);
				_automation.Controller.ClickOnPoint(_pointToClick);
				_startTime = _dateTime.Now;
			}
		}

		void ProblemLocation()
		{
			if (_automation.Controller.IsProcessingClick)
			{
				_automation.Controller.ReleaseMouseButton();
			}
			else
			{
				// The popup's centre is the starting point of the drag and is advanced in place by
				// WalkToPoint through its ref parameter. Area one's centre is the target.
				_boxLocation = new Point(test_textDragAndDrop.CurrentPopup.X + test_textDragAndDrop.CurrentPopup.Width / 2,
										 test_textDragAndDrop.CurrentPopup.Y + test_textDragAndDrop.CurrentPopup.Height / 2);
				_problemBoxLocation = new Point(test_areaOneBackground.X + test_areaOneBackground.Width / 2, test_areaOneBackground.Y + test_areaOneBackground.Height / 2);
				// Pressing the popup starts the drag that WalkToProblem continues.
				_automation.Controller.ClickOnSprite(test_textDragAndDrop.CurrentPopup, true);
				if (_debug)
					_logger.Info(string.Format("@@@@ DEBUG @@@@ setup problem popup and problem box locations click popup"));
			}
		}

		void WalkToProblem()
		{
			// If the button is no longer down, the popup is pressed again, and the walk resumes
			// from the current _boxLocation.
			if (_automation.Controller.IsMouseButtonPressed())
			{
				if (test_textDragAndDrop.CurrentPopup.IsEnabled)
				{
					// The release happens only once WalkToPoint returns true. In recording mode a
					// distractor click follows.
					if (_automation.Controller.WalkToPoint(ref _boxLocation, _problemBoxLocation, 2.0f, true))
					{
						if (_debug)
						{
							_logger.Info(string.Format("@@@@ DEBUG @@@@ Click problem start walk to point"));
							_logger.Info(string.Format("@@@@ DEBUG @@@@ Problem box location {0}", _problemBoxLocation));
						}

						if (_automation.Controller.IsProcessingClick)
						{
							_automation.Controller.ReleaseMouseButton();
							if (_automation.TestMode == TestModes.Automated_Recording)
							{
								_problemSolution = "Distractor";
							}
						}
					}
				}
			}
			else
			{
				_automation.Controller.ClickOnSprite(test_textDragAndDrop.CurrentPopup, true);
			}
		}

		void SolutionLocation()
		{
			if (_automation.Controller.IsProcessingClick)
			{
				_automation.Controller.ReleaseMouseButton();
			}
			else
			{
				_boxLocation = new Point(test_textDragAndDrop.CurrentPopup.X + test_textDragAndDrop.CurrentPopup.Width / 2,
										 test_textDragAndDrop.CurrentPopup.Y + test_textDragAndDrop.CurrentPopup.Height / 2);
				_solutionBoxLocation = new Point(test_areaTwoBackground.X + test_areaTwoBackground.Width / 2, test_areaTwoBackground.Y + test_areaTwoBackground.Height / 2);
				_automation.Controller.ClickOnSprite(test_textDragAndDrop.CurrentPopup, true);
				if (_debug)
					_logger.Info(string.Format("@@@@ DEBUG @@@@ setup Solution popup and solution box locations and click popup"));
			}
		}

		void WalkToSolution()
		{
			if (_automation.Controller.IsMouseButtonPressed())
			{
				if (test_textDragAndDrop.CurrentPopup.IsEnabled)
				{
					if (_automation.Controller.WalkToPoint(ref _boxLocation, _solutionBoxLocation, 2.0f, true))
					{
						if (_debug)
							_logger.Info(string.Format("@@@@ DEBUG @@@@ Click Solution start walk to point"));
						if (_automation.Controller.IsProcessingClick)
						{
							_automation.Controller.ReleaseMouseButton();
							// Without recording, or while the activity is giving the answer, the
							// drop counts as a correct solution. The handler is attached only
							// while test_solutionsFound is below the solution count, so the index
							// stops advancing after the last one.
							if (_automation.TestMode == TestModes.Automated_NoRecording || test_isBeingGivenAnswer)
							{
								if (test_solutionsFound != test_activityData.Passages[0].Solutions.Count)
								{
									test_textDragAndDrop.OnAnimationFinished += TestTextDragAndDropOnOnAnimationFinished;
								}
								_problemSolution = "Solution";
							}
							else
							{
								_problemSolution = "Distractor";
							}
						}
					}
				}
			}
			else
			{
				_automation.Controller.ClickOnSprite(test_textDragAndDrop.CurrentPopup, true);
			}
		}

		Point GetSentencePointToClick(string choice)
		{
			var portionToClick = 0;

			// Aims at half of the sentence without a GUI or for data set 3 in GUI mode, and at a
			// third otherwise.
			if (!_automationDetector.IsGUIMode || (_automationDetector.IsGUIMode && DataSet == 3))
			{
				portionToClick = 2;
			}
			else
			{
				portionToClick = 3;
			}
			// For a choice found at index 100 with length 30, portion 2 gives character 115 and
			// portion 3 gives 110 (integer division). That text position becomes a location offset
			// by the text background's location.
			var point = test_textDragAndDrop.Passage.ConvertPositionToLocation(test_textDragAndDrop.Passage.GetText().IndexOf(choice) + choice.Length / portionToClick) + test_textBackground.Location;
			return point;
		}

		void SetFlow()
		{
			// Each entry is "state.interaction", for example "100.0", and is checked by VerifyFlow
			// at interaction 0 of that state.
			_automation.Flow.Add(100 + ".0");
			_automation.Flow.Add(200 + ".0");
			_automation.Flow.Add(300 + ".0");
			_automation.Flow.Add(301 + ".0");
			_automation.Flow.Add(302 + ".0");
			_automation.Flow.Add(400 + ".0");
			if (_automation.TestMode == TestModes.Automated_Recording)
			{
				// The ReadPassage state is expected only in recording mode.
				_automation.Flow.Add(201 + ".0");
			}
		}

		/// <summary>
		/// We have to do this because these specific animations randomly show / hide
		/// At this point, the animations will never be seen on the background sprite again, so the best course of action is to simply dispose of them
		/// Doing this will ensure we do not have to worry about them
		/// </summary>
		void AccountForRandomAnimations()
		{
			// Runs only without a GUI; in GUI mode the animations are left as they are.
			if (!_automationDetector.IsGUIMode)
			{

				var frown1 = InitializeVideo("Frown1");
				frown1.Dispose();

				var frown2 = InitializeVideo("Frown2");
				frown2.Dispose();

				var frown3 = InitializeVideo("Frown3");
				frown3.Dispose();

				var frown4 = InitializeVideo("Frown4");
				frown4.Dispose();

				var frown6 = InitializeVideo("Frown6");
				frown6.Dispose();

				var frown7 = InitializeVideo("Frown7");
				frown7.Dispose();

				var smile1 = InitializeVideo("Smile1");
				smile1.Dispose();

				var smile2 = InitializeVideo("Smile2");
				smile2.Dispose();

				var smile3 = InitializeVideo("Smile3");
				smile3.Dispose();

				var smile4 = InitializeVideo("Smile4");
				smile4.Dispose();

				var smile5 = InitializeVideo("Smile5");
				smile5.Dispose();

				var smile6 = InitializeVideo("Smile6");
				smile6.Dispose();

				var smile7 = InitializeVideo("Smile7");
				smile7.Dispose();
			}
		}
	}
}
