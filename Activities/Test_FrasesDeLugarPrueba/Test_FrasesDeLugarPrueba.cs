/*
 * Drives the place-phrase activity as an automated test by subclassing it and overriding each
 * numbered state. Every state runs the activity's own logic, then acts on the current interaction
 * index: it reports the state to the flow check, picks wrong items or drop spots, and drags
 * sprites with the automation controller. Shared fields carry what the next drop should trigger,
 * which wrong item and hotspot were chosen, and whether the run has failed. In TrueRandom and
 * FixedData modes the question is answered correctly at once. In ControlledRandom and FullSmart
 * modes the test first makes wrong drops so that states 4 to 7 are visited before the correct
 * drop. The End state checks the visited flow and posts the result once.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.FrasesDeLugarPrueba;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_FrasesDeLugarPrueba
{
	/// <summary>
	/// The four modes listed here are the values that SetFlow and the state methods branch on to
	/// choose between a direct correct answer and the wrong-answer legs.
	/// </summary>
	[AutomationActivityTest]
	[AutomationMode(TestModes.FixedData)]
	[AutomationMode(TestModes.TrueRandom, Language.Espanol, true)]
	[AutomationMode(TestModes.ControlledRandom, Language.Espanol, true)]
	[AutomationMode(TestModes.FullSmart)]
	public class Test_FrasesDeLugarPrueba : FrasesDeLugarPrueba.FrasesDeLugarPrueba
	{
		/// <summary>
		/// Copied from StateManager.Interaction at the start of each state call; it stays -1 until
		/// the first state runs.
		/// </summary>
		int _currentInteraction = -1;
		/// <summary>
		/// Index into test_itemSprites of the chosen wrong item. Only SetIncorrectTarget sets it,
		/// so it stays 0 until that method finds a candidate.
		/// </summary>
		int _currentIncorrectTarget;
		/// <summary>
		/// Index into test_distractorHotspots, where -1 means none is chosen. Correct_State resets
		/// it to -1 so that the next question's first pick is not skipped by the "differs from
		/// current" test in SetIncorrectDropLocation.
		/// </summary>
		int _currentIncorrectHotSpot = -1;

		/// <summary>
		/// Starts true and is cleared whenever a state is reached that contradicts
		/// _correctAnswerExpected. End_State hands it to VerifyFlowAtEnd.
		/// </summary>
		bool _passed = true;
		/// <summary>
		/// Set before each drag to say whether that drop should lead to Correct_State (8) or to a
		/// wrong-answer state (4 to 7). Those states check it at interaction 0.
		/// </summary>
		bool _correctAnswerExpected = true;
		/// <summary>
		/// Keeps the final result from being posted more than once when End_State interaction 3 is
		/// entered again.
		/// </summary>
		bool _posted = false;

		readonly IAutomationDetector _automationDetector;

		readonly IAutomation _automation;
		readonly ILogger _logger;
		readonly IDateTime _dateTime;
		DateTime _startTime;
		/// <summary>
		/// The cursor position during a drag, which WalkToPoint moves by reference toward
		/// _endingPoint, the center of the drop hotspot.
		/// </summary>
		Point _startingPoint;
		Point _endingPoint;

		/// <summary>
		/// Holds the automation script captured on the splash screen, but only on runs that are not
		/// verify runs.
		/// </summary>
		Dictionary<string, object> listScriptString;


		/// <summary>
		/// SetFlow runs last, after the automation has been given this activity, because it reads
		/// _automation.TestMode to decide which extra legs belong in the expected flow.
		/// </summary>
		public Test_FrasesDeLugarPrueba (ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector, IDateTime dateTime) : base(dependencies)
		{
			_automation = auto;
			_logger = dependencies.Logger;
			_automation.SetupAutomation(this);
			_automationDetector = automationDetector;
			_dateTime = dateTime;
			_startTime = _dateTime.Now;
			SetFlow();
		}

		#region States

		/// <summary>
		/// Each state follows the same pattern. If automation says to end, it calls LetsGo and
		/// skips the rest. Otherwise the base state runs in an inner try, so product exceptions are
		/// logged apart from script exceptions caught by the outer try. Both kinds mark the test
		/// failed and end it.
		/// </summary>
		[State(1)]
		public void SplashScreen_State()
		{
			if (_automation.CheckToEndActivity()) {
				LetsGo ();
				return;
			}
			
			try {
				// Captured before the base state runs, so the switch below acts on this copy and
				// not on StateManager.Interaction read afterward.
				_currentInteraction = StateManager.Interaction;
				
				try {
					base.SplashScreen_State ();
				} catch (Exception ex) {
					_logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
					_logger.Error(ex.StackTrace);
					_automation.Passed = false;
					_automation.EndTest = true;
				}

				switch (_currentInteraction) {
				case 0:
					// Interaction 0 of every state reports that state to VerifyFlow, which matches
					// the "state.0" keys that SetFlow registers.
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					// The bitwise test counts a run as verify only when every bit of
					// TestType.Verify is set. Only then is the script left uncaptured.
					if (_automation.Script != null && (_automation.TestType & TestType.Verify) != TestType.Verify) {
						_logger.Info ("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL", false);
						listScriptString = _automation.Script;
					} else {
						_logger.Info ("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL", false);
					}
					break;
				case 1:
					break;
				case 2:
					break;
				default:
					break;
				}

			} catch (Exception ex) {
				_logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
				_logger.Error(ex.StackTrace);
				_automation.Passed = false;
				_automation.EndTest = true;
			}
		}


		[State(2)]
		public void Intro_State()
		{
			if (_automation.CheckToEndActivity()) {
				LetsGo ();
				return;
			}

			try {
				_currentInteraction = StateManager.Interaction;

				try {
					base.Intro_State ();
				} catch (Exception ex) {
					_logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
					_logger.Error(ex.StackTrace);
					_automation.Passed = false;
					_automation.EndTest = true;
				}

				switch (_currentInteraction) {
				case 0:
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					break;
				case 1:
					break;
				case 2:
					break;
				default:
					break;
				}

			} catch (Exception ex) {
				_logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
				_logger.Error(ex.StackTrace);
				_automation.Passed = false;
				_automation.EndTest = true;
			}
		}


		[State(3)]
		public void Question_State()
		{
			if (_automation.CheckToEndActivity()) {
				LetsGo ();
				return;
			}

			try {
				_currentInteraction = StateManager.Interaction;

				try {
					base.Question_State ();
				} catch (Exception ex) {
					_logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
					_logger.Error(ex.StackTrace);
					_automation.Passed = false;
					_automation.EndTest = true;
				}

				switch (_currentInteraction) {
				case 0:
					// Records that the Question state was reached, before any drag happens at
					// interactions 2 and 3.
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					break;
				case 1:
					break;
				case 2:
					// Picking here fills _currentIncorrectTarget and _currentIncorrectHotSpot
					// before interaction 3 reads them. Other modes take the correct branch and
					// never use these indexes.
					if (_automation.TestMode == TestModes.ControlledRandom || _automation.TestMode == TestModes.FullSmart) {
						SetIncorrectTarget ();
						SetIncorrectDropLocation ();
					}
					break;
				case 3:
					if (_automation.TestMode == TestModes.TrueRandom || _automation.TestMode == TestModes.FixedData) {
						_correctAnswerExpected = true;
						// ClickAndDragTarget moves one step per call through _automation.State, so
						// the drop completes only after repeated calls at this interaction.
						ClickAndDragTarget(test_correctItem.TargetGraphic, test_correctHotspot.HotspotGraphic);
					} else {
						_correctAnswerExpected = false;
						// A wrong item dropped on a wrong hotspot, which should lead to
						// FirstTryWrongItem_State with the flag false.
						ClickAndDragTarget(test_itemSprites[_currentIncorrectTarget].TargetGraphic, test_distractorHotspots[_currentIncorrectHotSpot].HotspotGraphic);
					}
					break;
				default:
					break;
				}

			} catch (Exception ex) {
				_logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
				_logger.Error(ex.StackTrace);
				_automation.Passed = false;
				_automation.EndTest = true;
			}
		}


		[State(4)]
		public void FirstTryWrongItem_State()
		{
			if (_automation.CheckToEndActivity()) {
				LetsGo ();
				return;
			}
			
			try {
				_currentInteraction = StateManager.Interaction;
				
				try {
					base.FirstTryWrongItem_State ();
				} catch (Exception ex) {
					_logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
					_logger.Error(ex.StackTrace);
					_automation.Passed = false;
					_automation.EndTest = true;
				}

				switch (_currentInteraction) {
				case 0:
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					// A drag still holding the button when the state changes is released, and the
					// drag step is reset to 0 so the next drag starts with a fresh click.
					if (_automation.Controller.IsProcessingClick) {
						_automation.Controller.ReleaseMouseButton ();
						_automation.State = 0;
					}
					// Reaching this wrong-answer state while a correct answer was expected fails
					// the run. FirstTryWrongPlace_State and ForceCorrectLocation_State repeat the
					// same check.
					if (_correctAnswerExpected) {
						_logger.Error (String.Format("**AUTOMATION TEST FAILED** - In Wrong Answer State when Correct answer was expected for Question #({0})", test_currQuestion));
						_passed = false;
					}

					break;
				case 1:
					break;
				case 2:
					break;
				case 3:
					// SetIncorrectTarget returns false when no enabled wrong item is left. In that
					// case the next drag uses the correct item and a new wrong hotspot is picked
					// for it. When a wrong item is found, the flag keeps its value and the hotspot
					// is not changed.
					if (!SetIncorrectTarget ()) {
						_correctAnswerExpected = true;
						SetIncorrectDropLocation ();
					}
					break;
				case 4:
					if (_correctAnswerExpected) {
						// The flag is flipped only after the drop finishes. On the calls in
						// between it stays true, so this branch keeps driving the same drag.
						if (ClickAndDragTarget (test_correctItem.TargetGraphic, test_distractorHotspots [_currentIncorrectHotSpot].HotspotGraphic)) {
							_correctAnswerExpected = false;
						}
					} else {
						// Drags the wrong item onto the correct hotspot, and only in the
						// controlled modes. In the other modes nothing is dragged here.
						if (_automation.TestMode == TestModes.ControlledRandom || _automation.TestMode == TestModes.FullSmart) {
							_logger.Info ("  ############  Trying to select 2nd incorrect Target  ###########", false);
							_correctAnswerExpected = false;
							ClickAndDragTarget (test_itemSprites [_currentIncorrectTarget].TargetGraphic, test_correctHotspot.HotspotGraphic);
						}
					}

					break;
				default:
					break;
				}


			} catch (Exception ex) {
				_logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
				_logger.Error(ex.StackTrace);
				_automation.Passed = false;
				_automation.EndTest = true;
			}
		}


		[State(5)]
		public void ForceCorrectItem_State()
		{
			if (_automation.CheckToEndActivity()) {
				LetsGo ();
				return;
			}
			
			try {
				_currentInteraction = StateManager.Interaction;
				
				try {
					base.ForceCorrectItem_State ();
				} catch (Exception ex) {
					_logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
					_logger.Error(ex.StackTrace);
					_automation.Passed = false;
					_automation.EndTest = true;
				}

				switch (_currentInteraction) {
				case 0:
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					// Unlike FirstTryWrongItem_State, this leaves _automation.State untouched. The
					// SetIncorrectDropLocation call at interaction 4 resets it before the next
					// drag.
					if (_automation.Controller.IsProcessingClick) {
						_automation.Controller.ReleaseMouseButton ();
					}
					if (_correctAnswerExpected) {
						_logger.Error (String.Format("**AUTOMATION TEST FAILED** - In Wrong Answer State when Correct answer was expected for Question #({0})", test_currQuestion));
						_passed = false;
					}

					break;
				case 1:
					break;
				case 2:
					break;
				case 3:
					break;
				case 4:
					// Picks a wrong hotspot different from the last one, if one exists from the
					// question's starting index, and resets the drag step to 0.
					SetIncorrectDropLocation ();
					break;
				case 5:
					_correctAnswerExpected = false;
					// The correct item dropped on a wrong hotspot, which is expected to lead to a
					// wrong-place state and not to Correct_State.
					ClickAndDragTarget(test_correctItem.TargetGraphic, test_distractorHotspots[_currentIncorrectHotSpot].HotspotGraphic);
					break;
				default:
					break;
				}
				
				
			} catch (Exception ex) {
				_logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
				_logger.Error(ex.StackTrace);
				_automation.Passed = false;
				_automation.EndTest = true;
			}
		}


		[State(6)]
		public void FirstTryWrongPlace_State()
		{
			if (_automation.CheckToEndActivity()) {
				LetsGo ();
				return;
			}
			
			try {
				_currentInteraction = StateManager.Interaction;
				
				try {
					base.FirstTryWrongPlace_State ();
				} catch (Exception ex) {
					_logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
					_logger.Error(ex.StackTrace);
					_automation.Passed = false;
					_automation.EndTest = true;
				}

				switch (_currentInteraction) {
				case 0:
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					if (_correctAnswerExpected) {
						_logger.Error (String.Format("**AUTOMATION TEST FAILED** - In Wrong Answer State when Correct answer was expected for Question #({0})", test_currQuestion));
						_passed = false;
					}
					break;
				case 1:
					break;
				case 2:
					break;
				case 3:
					break;
				case 4:
					break;
				case 5:
					// Same reselection as in ForceCorrectItem_State, so the next wrong drop tries
					// the next eligible hotspot.
					SetIncorrectDropLocation ();
					break;
				case 6:
					_correctAnswerExpected = false;
					ClickAndDragTarget(test_correctItem.TargetGraphic, test_distractorHotspots[_currentIncorrectHotSpot].HotspotGraphic);
					break;
				default:
					break;
				}
				
				
			} catch (Exception ex) {
				_logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
				_logger.Error(ex.StackTrace);
				_automation.Passed = false;
				_automation.EndTest = true;
			}
		}


		[State(7)]
		public void ForceCorrectLocation_State()
		{
			if (_automation.CheckToEndActivity()) {
				LetsGo ();
				return;
			}
			
			try {
				
				_currentInteraction = StateManager.Interaction;
				
				try {
					base.ForceCorrectLocation_State ();
				} catch (Exception ex) {
					_logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
					_logger.Error(ex.StackTrace);
					_automation.Passed = false;
					_automation.EndTest = true;
				}
				
				switch (_currentInteraction) {
				case 0:
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					if (_correctAnswerExpected) {
						_logger.Error (String.Format("**AUTOMATION TEST FAILED** - In Wrong Answer State when Correct answer was expected for Question #({0})", test_currQuestion));
						_passed = false;
					}
					break;
				case 1:
					break;
				case 2:
					break;
				case 3:
					// The final drop of the wrong-answer legs uses the correct item and the
					// correct hotspot, so Correct_State is now the expected result.
					_correctAnswerExpected = true;
					ClickAndDragTarget(test_correctItem.TargetGraphic, test_correctHotspot.HotspotGraphic);
					break;
				default:
					break;
				}
				
				
			} catch (Exception ex) {
				_logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
				_logger.Error(ex.StackTrace);
				_automation.Passed = false;
				_automation.EndTest = true;
			}
		}

		
		[State(8)]
		public void Correct_State()
		{
			if (_automation.CheckToEndActivity()) {
				LetsGo ();
				return;
			}

			try {
				_currentInteraction = StateManager.Interaction;

				try {
					base.Correct_State ();
				} catch (Exception ex) {
					_logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
					_logger.Error(ex.StackTrace);
					_automation.Passed = false;
					_automation.EndTest = true;
				}

				switch (_currentInteraction) {
				case 0:
					// Example: after the reset, SetIncorrectDropLocation on question 2 compares
					// index 2 with -1 and picks 2 at once.
					_currentIncorrectHotSpot = -1;
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					// Reaching Correct_State when a wrong drop was expected fails the run.
					if (!_correctAnswerExpected) {
						_logger.Error (String.Format("**AUTOMATION TEST FAILED** - In Correct Answer State when Wrong answer was expected for Question #({0})", test_currQuestion));
						_passed = false;
					}
					break;
				}

			} catch (Exception ex) {
				_logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
				_logger.Error(ex.StackTrace);
				_automation.Passed = false;
				_automation.EndTest = true;
			}
		}
		
		
		[State(9)]
		public void End_State()
		{
			if (_automation.CheckToEndActivity()) {
				LetsGo ();
				return;
			}

			try {
				_currentInteraction = StateManager.Interaction;

				try {
					base.End_State ();
				} catch (Exception ex) {
					_logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
					_logger.Error(ex.StackTrace);
					_automation.Passed = false;
					_automation.EndTest = true;
				}
				switch (_currentInteraction) {
				case 0:
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					break;
				case 1:
					break;
				case 2:
					break;
				case 3:
					// The first pass checks the visited flow against the expected legs and posts
					// the result. Later passes call AutomationLetsGo to move past the end screen.
					if (!_posted) {
						_passed = _automation.VerifyFlowAtEnd(_passed);
						
						_posted =true;
						_logger.Info("Final result: ("+_passed+"),  TestMode: ("+_automation.TestMode.ToString()+"),  Dataset: ("+DataSet+")", false);
						_automation.PostFinalResult(_passed);
					} else {
						_automation.AutomationLetsGo(this); 
					}
					break;
				case 4:
					break;
				default:
					break;
				}
			} catch (Exception ex) {
				_logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
				_logger.Error(ex.StackTrace);
				_automation.Passed = false;
				_automation.EndTest = true;
			}
		}
		#endregion
		#region Private Methods

		/// <summary>
		/// Scans test_itemSprites in list order and picks the first item that is neither the
		/// correct item (compared by reference) nor disabled. It returns false, leaving the index
		/// unchanged, when the list is empty or only the correct or disabled items remain.
		/// </summary>
		private bool SetIncorrectTarget()
		{
			for (int i = 0 ; i < test_itemSprites.Count ; i++) {
				
				if (test_itemSprites[i] == test_correctItem)
					continue;

				if (test_itemSprites[i].IsDisabled)
					continue;

				_currentIncorrectTarget = i;
				_logger.Info(String.Format("@@@@@@@  RETURN ({0}) @@@@@@@", i), false);
				return true;
			}
			return false;
		}


		/// <summary>
		/// Chooses a wrong hotspot starting from an index set by the question number: questions 1
		/// and 3 start at 0, questions 2 and 4 at 2, and question 4 at 4 when there are more than 4
		/// hotspots. It takes the first index from there that differs from the current one.
		/// Example: with 4 hotspots on question 4 and current index 2, it picks 3. With current
		/// index 3 it picks 2. If the start is at or past Count, nothing changes.
		/// </summary>
		private void SetIncorrectDropLocation ()
		{
			// Resets the drag step so the next ClickAndDragTarget call starts with a click, even
			// if a drag was partly done.
			_automation.State = 0;
			int beginningIndex = 0;
			if (test_currQuestion == 1 || test_currQuestion == 3)
				beginningIndex = 0;
			else if (test_currQuestion == 2 || test_currQuestion == 4)
				beginningIndex = 2;

			if (test_distractorHotspots.Count > 4 && test_currQuestion == 4)
				beginningIndex = 4;

			for (int i = beginningIndex ; i < test_distractorHotspots.Count ; i++) {
				if (_currentIncorrectHotSpot != i) {
					_currentIncorrectHotSpot = i;
					_logger.Info(String.Format("@@@@@@@  USING HOTSPOT ({0}), FOR CURRENT QUESTION ({1}) @@@@@@@",i, test_currQuestion), false);
					return;
				}
			}
		}

		/// <summary>
		/// A two-step drag kept in _automation.State. Step 0 presses on the target, records the
		/// center of the drop hotspot and advances the step. Step 1 walks the cursor at speed 5
		/// while the click is held. On arrival it releases, resets the step to 0 and returns true.
		/// Every other call returns false.
		/// </summary>
		private bool ClickAndDragTarget(IGraphic Target, IGraphic DropLocation)
		{
			switch (_automation.State)
			{
			case 0:
				_startingPoint = _automation.Controller.ClickOnSprite(Target);
				
				_endingPoint = DropLocation.Location;
				// Aims at the hotspot's center. Example: Location (100,40) with Width 60 and
				// Height 20 gives (130,50).
				_endingPoint.X = _endingPoint.X + (DropLocation.Width * 0.5);
				_endingPoint.Y = _endingPoint.Y + (DropLocation.Height * 0.5);

				_automation.State++;
				
				break;
			case 1:
				float speed = 5f;

				// If the controller reports no click in progress, this call does nothing and
				// returns false, and the step stays at 1.
				if (_automation.Controller.IsProcessingClick)
				{
					if(_automation.Controller.WalkToPoint(ref _startingPoint, _endingPoint, speed, true))
					{
						_automation.Controller.ReleaseMouseButton(); 
						_automation.State = 0;
						return true;
					}
				}
				break;
			default:
				break;
			}
			return false;
		}
		
		
		private void SetFlow()
		{
			// Registers the expected states as "state.0" keys, each starting false. Every mode
			// expects states 1, 2, 3, 8 and 9.
			_automation.Flow.Add(1 + ".0", false);		// Splash Screen
			_automation.Flow.Add(2 + ".0", false);		// Intro
			_automation.Flow.Add(3 + ".0", false);		// Question
			_automation.Flow.Add(8 + ".0", false);		// Correct Answer
			_automation.Flow.Add(9 + ".0", false);		// End Screen
			
			// Only the controlled modes make the wrong drops, so only they expect the wrong-answer
			// states 4 to 7.
			if (_automation.TestMode == TestModes.ControlledRandom || _automation.TestMode == TestModes.FullSmart) {
			
				_automation.Flow.Add(4 + ".0", false); 	// Leg 4 -- FirstTryWrongItem which drags 1st incorrect Target to an incorrect Hot Spot
				_automation.Flow.Add(5 + ".0", false); 	// Leg 5 -- ForceCorrectItem which drags a Correct Target to an incorrect Hot Spot
				_automation.Flow.Add(6 + ".0", false); 	// Leg 6 -- FirstTryWrongPlace which drags correct Target to an incorrect Hot Spot
				_automation.Flow.Add(7 + ".0", false); 	// Leg 7 -- ForceCorrectLocation which drags correct Target to Proper Hot Spot
				
			}
		}
		#endregion
	}
}
