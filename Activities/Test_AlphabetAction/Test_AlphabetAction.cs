/*
 * Drives the alphabet activity as an automated test. Each state method first calls the matching
 * base state so the activity advances. It then acts on the interaction number it was entered with,
 * simulating mouse input and checking that the state reached fits the test mode. A click takes two
 * calls: a call with no click in progress presses on a sprite, and the next call releases button
 * 0. Fields carry the plan between states, such as which letter indexes are right or wrong and
 * whether a wrong pick came before a right one. _automation.State also serves as the step counter
 * for the incorrect-mode redraw, and _passed collects failures and is posted once from the END
 * state.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Framework;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Primitives;
using Imagine.Interface.Assets;
using Imagine.Automation.Interface;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_AlphabetAction
{
	/// <summary>
	/// Runs in both Correct and Incorrect modes. In Incorrect mode the test picks wrong letters
	/// first and expects the ACTION state; in Correct mode, reaching ACTION is a failure.
	/// </summary>
	[AutomationActivityTest]
	[AutomationMode(TestModes.Correct, true)]
	[AutomationMode(TestModes.Incorrect, true)]
	public class Test_AlphabetAction : AlphabetAction.AlphabetAction
	{
		private readonly IAutomation _automation;
		private readonly ILogger _logger;
		
		#region Members
		/// <summary>
		/// Set once the final result is posted, so a later TimeReset visit hands control back
		/// instead of posting again.
		/// </summary>
		private bool posted;
		private int _currentInteraction = -1;
		/// <summary>
		/// Starts true and is only cleared by the mode checks here; END passes it through
		/// VerifyFlowAtEnd and keeps what that returns.
		/// </summary>
		private bool _passed = true;
		/// <summary>
		/// Index in test_wordLetters whose text equals test_currletter, filled during the reward
		/// animation; if several letters match, the last one wins.
		/// </summary>
		private int correctLetterIndexNumber;
        private int inCorrectLetterIndexNumber;
		/// <summary>
		/// In Incorrect mode, records that a wrong letter was picked since the last correct answer;
		/// MAIN checks it when a correct tile is reached and then clears it.
		/// </summary>
		private bool incorrectSelection;
		private bool incorrectLetterIdentified;
		/// <summary>
		/// Makes the reward transition press and release on the word graphic once before it clicks
		/// any letters.
		/// </summary>
		private bool _clickedOnTargetGraphic;
		/// <summary>
		/// Queue of wrong-letter indexes: the head is clicked and removed on each release, so each
		/// wrong letter is tried once per word.
		/// </summary>
		private List<int> _incorrectIndexes = new List<int>();
        /// <summary>
        /// Drag positions: WalkToPoint moves _startingPoint by reference toward _endingPoint.
        /// </summary>
        private Point _startingPoint;
        private Point _endingPoint;
		#endregion

		#region Constructor
		public Test_AlphabetAction(ActivityDependencies dependencies, IAutomation auto) : base(dependencies)
		{ 
			_automation = auto;
			_logger = dependencies.Logger;
			_automation.SetupAutomation(this, true);
			// The same State value is read by cancelRedrawLine and State6 as the redraw step.
			_automation.State = (int)ActivityStates.Undo;
					
			// Registers each state the run is expected to visit, keyed as "<state>.0" with the
			// value false; the VerifyFlow calls at interaction 0 and VerifyFlowAtEnd work against
			// this Flow list.
			_automation.Flow.Add(String.Format("{0}.0", (int)ActStates.INTRO), false);
			_automation.Flow.Add(String.Format("{0}.0", (int)ActStates.MAIN), false); 
			_automation.Flow.Add(String.Format("{0}.0", (int)ActStates.POST), false); 
			_automation.Flow.Add(String.Format("{0}.0", (int)ActStates.REWARD), false); 
			_automation.Flow.Add(String.Format("{0}.0", (int)ActStates.TEST), false); 
			_automation.Flow.Add(String.Format("{0}.0", (int)ActStates.EXIT), false); 
			_automation.Flow.Add(String.Format("{0}.0", (int)ActStates.END), false); 
			
			// ACTION is only expected when wrong letters are picked, so it joins the flow in
			// Incorrect mode only.
			if (_automation.TestMode == TestModes.Incorrect)
			{
				_automation.Flow.Add(String.Format("{0}.0", (int)ActStates.ACTION), false);
			}
		}
		#endregion

		#region State1 - Intro
		[State((int)ActStates.INTRO)]
		public void State1()
		{
			// Every state first asks whether the run should stop and, if so, hands over through
			// LetsGo without running the base state.
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				// Read before the base call, so the switch acts on the interaction the state was
				// entered with, even if the base call moves it on.
				_currentInteraction = StateManager.Interaction;
				try
				{
					// Call the base to GET to the current Interaction
					base.State1();
				}
				catch (Exception ex)
				{
					// Activity errors are logged and do not stop the automation step below; the
					// outer catch records failures of the test code itself.
					_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case (int)IntroStates.WordGraphics:
						// Release on this call if a press is in progress, otherwise press; every
						// click in this class follows this two-call pattern.
						if (_automation.Controller.IsProcessingClick)
						{
							_automation.Controller.ReleaseMouseButton(0, true);
						}
						else
						{
							// Select an answer the is INcorrect should produce logged error
							_automation.Controller.ClickOnSprite(base.test_wordLetters[0], true);
							if (_automation.TestMode == TestModes.Incorrect)
							{
								incorrectSelection = true;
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
		#endregion

		#region State2 - Read
		[State((int)ActStates.MAIN)]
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
					// Call the base to GET to the current Interaction
					base.State2();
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
					case (int)MainStates.AfterCorrectTile:
						// In Incorrect mode, reaching the correct-tile state without a wrong pick
						// since the last correct answer fails the run. Otherwise the flag is
						// cleared, so the next word must again start with a wrong pick.
						if (_automation.TestMode == TestModes.Incorrect && incorrectSelection == false)
						{
							_logger.Error("********** In state 2.7 (correct answer selected). The test mode is incorrect and we will hit this state if the second selection is a correct answer which is expected. **********");
							_logger.Error("********** This failure is because the test mode is incorrect and we have selected a correct answer without first selecting the incorrect answer. **********");
							_passed = false;
						}
						else
						{
							incorrectSelection = false;
						}
						break;
				}
			}
			catch (Exception ex)
			{
				_automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
			}
		}
		#endregion

		#region State3 - Action
		[State((int)ActStates.ACTION)]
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
					// Call the base to GET to the current Interaction
					base.State3();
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
					case (int)ActionStates.WaitingForPlayer:
						// ACTION is the wrong-answer state: in Correct mode reaching it fails the
						// run, while in Incorrect mode it counts as the wrong pick MAIN expects.
						if (_automation.TestMode == TestModes.Correct)
						{
							_logger.Error("********** In state 3.4 (incorrect answer selected). The test mode is correct and we have selected an incorrect answer. **********");
							_passed = false;
						}
						else
						{
							incorrectSelection = true;
						}
						if (_automation.Controller.IsProcessingClick)
						{
							_automation.Controller.ReleaseMouseButton(0, true);
							// Each release drops the wrong letter just clicked. With wrong indexes
							// [0, 2], clicks go to letter 0, then 2, then the correct letter once
							// the queue is empty.
							if (_incorrectIndexes.Count > 0)
							{
								_incorrectIndexes.RemoveAt(0);
							}
						}
						else if (_incorrectIndexes.Count > 0)
						{
							_automation.Controller.ClickOnSprite(base.test_wordLetters[_incorrectIndexes[0]]);
						}
						else
						{
							_automation.Controller.ClickOnSprite(base.test_wordLetters[correctLetterIndexNumber]);
						}
						break;
				}
			}
			catch (Exception ex)
			{
				_automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
			}
		}
		#endregion

		#region State4 - Check
		[State((int)ActStates.POST)]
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
					// Call the base to GET to the current Interaction
					base.State4();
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
					case (int)PostStates.WaitingForPlayer:
						if (_automation.Controller.IsProcessingClick)
						{
							_automation.Controller.ReleaseMouseButton(0, true);
						}
						else
						{
							_automation.Controller.ClickOnSprite(base.test_arrowBtn);
						}
						break;
				}
			}
			catch (Exception ex)
			{
				_automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
			}
		}
		#endregion

		#region State5 - Reward
		[State((int)ActStates.REWARD)]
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
					// Call the base to GET to the current Interaction
					base.State5();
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
					case (int)RewardStates.AfterCorrectAnimation:
						// Runs once per word before any reward clicks: resets the per-word flags
						// and rebuilds the letter plan from scratch.
						_clickedOnTargetGraphic = false;
						incorrectLetterIdentified = false;
						_incorrectIndexes.Clear();
						// Example: letters c, a, t with test_currletter "a" give
						// correctLetterIndexNumber 1 and _incorrectIndexes [0, 2].
						for (int index = 0; index < base.test_wordLetters.Count; index++)
						{
							if (base.test_wordLetters[index].GetText() == base.test_currletter)
							{
								correctLetterIndexNumber = index;
							}
							else
							{
								_incorrectIndexes.Add(index);
								inCorrectLetterIndexNumber = index;
							}
						}
						break;
					case (int)RewardStates.Transition:
						// The word graphic is pressed and released first; only after that does the
						// transition click letters, chosen by test mode.
						if (_clickedOnTargetGraphic == false)
						{
							if (_automation.Controller.IsProcessingClick)
							{
								_automation.Controller.ReleaseMouseButton(0, true);
								_clickedOnTargetGraphic = true;
							}
							else
							{
								_automation.Controller.ClickOnSprite(base.test_graphics[base.test_currword]);
							}
						}
						else if (_automation.TestMode == TestModes.Correct)
						{
							if (_automation.Controller.IsProcessingClick)
							{
								_automation.Controller.ReleaseMouseButton(0, true);
							}
							else
							{
								_automation.Controller.ClickOnSprite(base.test_wordLetters[correctLetterIndexNumber]);
							}
						}
						else
						{
							// In Incorrect mode the head wrong index is clicked and removed on
							// release; if the queue is empty, indexing it throws and the outer
							// catch logs the error.
							if (_automation.Controller.IsProcessingClick)
							{
								_automation.Controller.ReleaseMouseButton(0, true);
								_incorrectIndexes.RemoveAt(0);
							}
							else
							{
								_automation.Controller.ClickOnSprite(base.test_wordLetters[_incorrectIndexes[0]]);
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
		#endregion
		
		#region State6 - Trace
		[State((int)ActStates.TEST)]
        public void State6()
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
					// Call the base to GET to the current Interaction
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
					// Pressing on the draw shape and recording the start and end points must
					// happen before DrawingLetters, which moves the held button between them.
					case (int)TestStates.DrawStarting:
						startDrawingPoint();
						break;
					case (int)TestStates.DrawingLetters:
					// Interaction -1 is handled like DrawingLetters, so the drag continues while
					// the state reports -1.
					case -1:
						drawingLetters();
						break;
					case (int)TestStates.WaitingForTrace:
						// Correct mode submits the trace with the check button and marks the
						// automation Finished on release; Incorrect mode runs the
						// cancel-and-redraw steps instead.
						if (_automation.TestMode == TestModes.Correct)
						{
							if (_automation.Controller.IsProcessingClick)
							{
								_automation.Controller.ReleaseMouseButton(0, true);
								_automation.State = (int)ActivityStates.Finished;
							}
							else
							{
								_automation.Controller.ClickOnSprite(base.test_checkBtn);
							}
						}
						else
						{
							cancelRedrawLine();
						}
						// Do this after releasing the mouse to let the ui clear
						if (_automation.State == (int)ActivityStates.Middle4)
						{
							_automation.State = (int)ActivityStates.Middle0;
						}
						break;
				}
			}
			catch (Exception ex)
			{
				_automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
			}
		}
		#endregion

		#region State7 - Complete
		[State((int)ActStates.EXIT)]
        public new void State7() { _automation.EmptyAutomationState(base.State7, StateManager.State, StateManager.Interaction); }
		#endregion

		#region State8 - Validation/END
		[State((int)ActStates.END)]
		public void State8()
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
					// Call the base to GET to the current Interaction
					base.State8();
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
					case (int)EndStates.CheckScreenAssets:
						_logger.Info("Validation");
						// Combines the failures found during the run with the check of the
						// registered flow.
						_passed = _automation.VerifyFlowAtEnd(_passed);
						break;
					case (int)EndStates.TimeReset:
						// The first TimeReset visit posts the result; any later visit hands
						// control back through AutomationLetsGo.
						if (!posted)
						{
							_logger.Info("************************************** Posting Final " + _passed + " **************************************");
							_automation.PostFinalResult(_passed);
							posted = true;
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
		#endregion

		#region LetsGo
		/// <summary>
		/// Every early exit in the state methods routes through here to the automation's LetsGo.
		/// </summary>
		public override void LetsGo() { _automation.LetsGo(this); }
		#endregion

		#region startDrawingPoint
		public void startDrawingPoint()
		{
			// ClickOnSprite presses on the shape and returns the press point, which becomes the
			// drag start; the shape's Location is the drag target.
			_startingPoint = _automation.Controller.ClickOnSprite(base.test_drawShape);
			_endingPoint = ((IVisibleComponent)base.test_drawShape).Location;
		}
		#endregion
		
		#region drawingLetters
		public void drawingLetters()
		{
			// Each call moves the held pointer one step; the button is released only when
			// WalkToPoint reports the target reached, and nothing happens if no press is in
			// progress.
			if (_automation.Controller.IsProcessingClick && _automation.Controller.WalkToPoint(ref _startingPoint, _endingPoint))
			{
				_automation.Controller.ReleaseMouseButton(0, true);
			}
		}
		#endregion

		#region cancelRedrawLine
		/// <summary>
		/// Step sequence driven by _automation.State: press and release cancel (EverythingCleared),
		/// press inside the shape (StartingPointDefined), drag to the shape centre and release
		/// (EndPointDefined), then press and release check (Middle4). Any other State value does
		/// nothing here.
		/// </summary>
		public void cancelRedrawLine()
		{
			switch (_automation.State)
			{
				case (int)ActivityStates.NoLettersDrawn:
					if (_automation.Controller.IsProcessingClick)
					{
						_automation.Controller.ReleaseMouseButton(0, true);
						_automation.State = (int)ActivityStates.EverythingCleared;
					}
					else
						_automation.Controller.ClickOnSprite(base.test_cancelBtn);
					break;
				case (int)ActivityStates.EverythingCleared:
					// The offsets set where inside the shape the drag begins; the shape's centre
					// point becomes its end.
					_startingPoint = _automation.Controller.ClickOnSprite(base.test_drawShape, false, xoffset: 149f, yoffset: 210f);
					_endingPoint = _automation.Controller.GetCenterPoint(base.test_drawShape);
					_automation.State = (int)ActivityStates.StartingPointDefined;
					break;
				case (int)ActivityStates.StartingPointDefined:
					if (_automation.Controller.WalkToPoint(ref _startingPoint, _endingPoint))
					{
						_automation.Controller.ReleaseMouseButton(0, true);
						_automation.State = (int)ActivityStates.EndPointDefined;
					}
					break;
				case (int)ActivityStates.EndPointDefined:
					if (_automation.Controller.IsProcessingClick)
					{
						_automation.Controller.ReleaseMouseButton(0, true);
						_automation.State = (int)ActivityStates.Middle4;
					}
					else
					{
						_automation.Controller.ClickOnSprite(base.test_checkBtn);
					}
					break;
			}
			
		}
		#endregion
	}
}
