/*
 * Drives the blackout letter game as an automated test. Each state calls its base state to advance
 * the game, then acts on the interaction it was entered with, pressing and releasing on tiles and
 * checking that the states reached fit the test mode. In Correct mode the target tile is clicked
 * and Pre and Post are expected. In Incorrect mode a distractor tile is clicked and Action and
 * Reward are expected instead. Failures clear _passed, which ActivityComplete merges with the flow
 * check and posts once.
 */
using System.Collections.Generic;
using System;
using Imagine.Automation.Interface;
using Imagine.Interface.Assets;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Automation;
using Imagine.Interface.Primitives;

namespace Imagine.Activities.Test_AlphabetBlackout
{
	[AutomationActivityTest]
	[AutomationMode(TestModes.Correct, true)]
	[AutomationMode(TestModes.Incorrect, true)]
	public class Test_AlphabetBlackout : AlphabetBlackout.AlphabetBlackout
    {
        private readonly IAutomation _automation;
        private readonly IAutomationDetector _automationDetector;
        private readonly ILogger _logger;
        
        #region Members
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is cleared by the mode checks in Pre and Action, then replaced by
        /// VerifyFlowAtEnd's result before posting.
        /// </summary>
        private bool _passed = true;
        private bool posted;
        /// <summary>
        /// Indexes of in-use tiles other than the target, rebuilt before each answer in Incorrect
        /// mode; its first entry is the tile the test clicks.
        /// </summary>
        private List<int> detractorLetter { get; set; }
	    private string _imageName;
		#endregion

		#region Constructor
		public Test_AlphabetBlackout(ActivityDependencies dependencies, IAutomation auto, IDateTime datetime,
            IAutomationDetector automationDetector) : base(dependencies)
		{ 
			_automation = auto;
			_automationDetector = automationDetector;
			_logger = dependencies.Logger;
			_automation.SetupAutomation(this, true);
			_automation.State = (int)ActivityStates.Undo;
			// For DataSet2 Correct runs outside GUI mode, a fixed LastGameTime value is written
			// into ActivitySpecific, overwriting an existing entry or adding one.
			if (DataSet == (int)AssetGroup.DataSet2 && _automation.TestMode == TestModes.Correct && !_automationDetector.IsGUIMode)
			{
				if (ActivitySpecific.ContainsKey("LastGameTime"))
				{
					ActivitySpecific["LastGameTime"] = "01,01,01";
				}
				else
				{
					ActivitySpecific.Add("LastGameTime", "01,01,01");
				}
			}

			detractorLetter = new List<int>();

			// Introduction, MainGame and Exit are expected in every run; the mode-specific states
			// are added below.
			_automation.Flow.Add(String.Format("{0}.0", (int)States.Introduction), false);
			_automation.Flow.Add(String.Format("{0}.0", (int)States.MainGame), false); 
			_automation.Flow.Add(String.Format("{0}.0", (int)States.Exit), false);
			// The checks below treat Pre as the correct-answer path and Action as the wrong-answer
			// path, so each mode registers only the pair it should visit.
			if (_automation.TestMode == TestModes.Correct)
			{
				_automation.Flow.Add(String.Format("{0}.0", (int)States.Pre), false);
				_automation.Flow.Add(String.Format("{0}.0", (int)States.Post), false); 
			}
			if (_automation.TestMode == TestModes.Incorrect)
			{
				_automation.Flow.Add(String.Format("{0}.0", (int)States.Action), false);
				_automation.Flow.Add(String.Format("{0}.0", (int)States.Reward), false);
			}
		}
		#endregion

		#region Intro1 - Intro
		[State((int)States.Introduction)]
        public new void State1() { _automation.EmptyAutomationState(base.State1, StateManager.State, StateManager.Interaction); }
		#endregion

		#region Main2
		[State((int)States.MainGame)]
		public void State2()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				// Read before base.State2, so the switch acts on the interaction the state was
				// entered with.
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
					case (int)Constants.States.Main.SelectCorrectLetter_Pre:
						if (_automation.TestMode == TestModes.Incorrect)
						{
							// Refilled before each answer so distractors come from the current
							// board. Example: in-use indexes [3, 5, 8] with target 5 give [3, 8],
							// and tile 3 is clicked.
							detractorLetter.Clear();
							foreach (int item in base.test_gameBoard.test_currentlyUsingIndexes)
								if (item != base.test_gameBoard.test_CurrentTargetIndex)
									detractorLetter.Add(item);
						}

						break;
					case (int)Constants.States.Main.WaitingForPlayerAnswer:
							// Each answer takes two calls: press on the tile's TileWithTarget
							// sprite, then release on the next call.
							if (_automation.TestMode == TestModes.Correct)
							{
								if (_automation.Controller.IsProcessingClick)
								{
									_automation.Controller.ReleaseMouseButton(0, true);
								}
								else
								{
									_logger.Info("---********---- State 2.6 Click the correct tile ---********---- " +
									             base.test_gameBoard.Tiles[base.test_gameBoard.test_CurrentTargetIndex]
										             .TileText);
									_automation.Controller.ClickOnSprite(base.test_gameBoard
										.Tiles[base.test_gameBoard.test_CurrentTargetIndex].TileWithTarget);
								}
							}
							else
							{
								if (_automation.Controller.IsProcessingClick)
								{
									_automation.Controller.ReleaseMouseButton(0, true);
								}
								else
								{
									_logger.Info("---********---- State 2.6 The correct tile is: " +
									             base.test_gameBoard.Tiles[base.test_gameBoard.test_CurrentTargetIndex]
										             .TileText);
									// If detractorLetter is empty, this indexing throws and the
									// outer catch logs it as an automation error.
									_logger.Info("---********---- State 2.6 Click the incorrect tile ---********---- " +
									             base.test_gameBoard.Tiles[detractorLetter[0]].TileText);
									_automation.Controller.ClickOnSprite(
										base.test_gameBoard.Tiles[detractorLetter[0]].TileWithTarget);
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

		#region Pre3
		[State((int)States.Pre)]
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
					case (int)Constants.States.Pre.PreWaitForAnswer:
						// Reaching the Pre wait in Incorrect mode means the correct tile was
						// taken, so the run fails.
						if (_automation.TestMode == TestModes.Incorrect)
						{
							_logger.Error("********** In state 3.3 **********");
							_logger.Error("********** This failure is because the test mode is set to incorrect but the test selected the correct answer. **********");
							_passed = false;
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

		#region Action4
		[State((int)States.Action)]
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
					case (int)Constants.States.Action.WaitingForPlayerAnswer:
						// The mirror check: reaching Action's wait in Correct mode means a wrong
						// tile was taken.
						if (_automation.TestMode == TestModes.Correct)
						{
							_logger.Error("********** In state 4.5 **********");
							_logger.Error("********** This failure is because the test mode is set to 'correct' and the incorrect answer was selected. **********");
							_passed = false;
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

		#region Post5
		[State((int)States.Post)]
		public new void State5() { _automation.EmptyAutomationState(base.State5, StateManager.State, StateManager.Interaction); }
		#endregion
		
		#region Reward6
		[State((int)States.Reward)]
		public new void State6() { _automation.EmptyAutomationState(base.State6, StateManager.State, StateManager.Interaction); }
		#endregion

		#region RewardScreen_9999
		[State((int)Constants.States.RewardScreen)]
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
					// Call the base to GET to the current Interaction
					base.RewardScreenState();
				}
				catch (Exception ex)
				{
					_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
				}

				// Only Complete is handled here, with no interaction-0 flow check; it hands
				// control back to the automation.
				switch (_currentInteraction)
				{
					case (int)Constants.States.Reward.Complete:
						_automation.AutomationLetsGo(this);
						break;
				}
			}
			catch (Exception ex)
			{
				_automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
			}
		}
		#endregion

		#region ActivityComplete 7
		[State((int)Constants.States.Exit)]
		public new void ActivityComplete()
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
					base.ActivityComplete();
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
					case (int)Constants.States.Complete.AfterTime:
						// Merges the failures from the state checks with the end-of-run flow
						// check.
						_logger.Info("Validation");
						_passed = _automation.VerifyFlowAtEnd(_passed);
						break;
					case (int)Constants.States.Complete.AssessmentCheckTime:
						// The first AssessmentCheckTime visit posts the result and sets posted;
						// any later visit hands control back instead of posting again.
						if (!posted)
						{
							_logger.Info("* * * * * Pass/Fail state = " + _passed + " * * * * *");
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
	}
}
