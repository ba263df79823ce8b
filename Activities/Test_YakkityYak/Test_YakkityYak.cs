using System;

using Imagine.Automation;
using Imagine.Automation.Interface;

using QuaviTix;

using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_YakkityYak
{
	/** Automated test file is for YakkityYak
	 * 
	 * Current tests - Test Modes:
	 * 
	 * AllWrong - (1 player run through) Always picks a wrong treasure.
	 * AllCorrect - (1 player run through) 
	 * Mixed - (1 player run through) 
	 */

	[AutomationActivityTest]
	[AutomationModeAttribute(TestModes.AllCorrect, true)]
	[AutomationModeAttribute(TestModes.Mixed, true)]
	[AutomationModeAttribute(TestModes.AllWrong, true)]
	public class Test_YakkityYak : YakkityYak.YakkityYak
	{
		#region Private Properties

		/** The automation object. */
		private readonly IAutomation _automation;

		/** The logger. */
		private readonly ILogger _logger;

		/** The current interaction. */
		private int _currentInteraction = -1;

		/** The loop setting. */
		private bool posted;

		/** The point for walking the yak */
		private Point walkingPoint;

		/** The zigzag. */
		private int zigZag = 1;

		/** The location to drop onto */
		private Point dropSpot;

		// Remember which selection we picked on the last round so we don't pick it again.
		private int treasureSelection = 0;

		/// <summary>
		/// -1 means no wrong pick has been made yet this round; the pick tables in ClickingTreasure
		/// key off it, so it must be set back to -1 whenever a round ends.
		/// </summary>
		private int previousTreasureSelection = -1;

		// keep track of which expectedRight is on this round so we can track issues in the YakkityYak.levelScores variable
		private int expectedRight = -1;

		// Keeps track of how many are right for the rounds for the 3rd player so that it has the 
		// a mix of right and wrong at the end.
		private int currentNumRightForMixed = 0;

		// Some state variables that are needed because of using intervals and the way the state machine works.
		private bool _mouseWalkDone = true;
		/// <summary>
		/// ClickItem flips this each call: true means the next call presses on a sprite, false
		/// means the next call releases the button. It starts true so the first call presses.
		/// </summary>
		private bool _mouseReleased = true;
		/// <summary>
		/// Any failed check clears this, and nothing sets it back to true, so one failure anywhere
		/// fails the whole run.
		/// </summary>
		private bool _passed = true;
		/// <summary>
		/// Set once the word icon click has finished its press and release, so the next frame moves
		/// on to clicking a treasure.
		/// </summary>
		private bool ReplayedWordAudio = false;
		/// <summary>
		/// ClickItem returns true only on the release frame, so this is true only briefly and is
		/// cleared again in the same step.
		/// </summary>
		private bool ClickedTreasure = false;

		/// <summary>
		/// Lets AllCorrect mode replay the activity once through the play-again button; on the
		/// second pass the end state goes on to post the result.
		/// </summary>
		private bool playedAgain = false;

		#endregion

		#region Public Methods
		/// <summary>
		/// Initializes a new instance of the <see cref="Imagine.Activities.Test_YakkityYak.Test_YakkityYak"/> class.
		/// </summary>
		/// <param name="dependencies">Dependencies.</param>
		/// <param name="auto">Auto.</param>
		public Test_YakkityYak(ActivityDependencies dependencies, IAccelerometerController accelerometerController, IAutomation auto) : base(dependencies, accelerometerController)
		{
			_automation = auto;
			_logger = dependencies.Logger;
			// SetupAutomation must run before the flow list is built, because the states below
			// read TestMode and the flow.
			_automation.SetupAutomation(this, true);

			_automation.Controller.EnableAutomation();

			// The flow list is the exact order of states the run must pass through; VerifyFlow
			// checks each state against it and VerifyFlowAtEnd checks it at the end.
			_automation.Flow.Add("1.0");
			_automation.Flow.Add("2.0");
			// The tutorial states 3.0 and 4.0 run only on a first play, so they are expected only
			// then.
			if (IsFirstTimeEver)
			{
				_automation.Flow.Add("3.0");
				_automation.Flow.Add("4.0");
			}
			_automation.Flow.Add("5.0");
			_automation.Flow.Add("6.0");
			_automation.Flow.Add("14.0");
			_automation.Flow.Add("11.0");
			if (_automation.TestMode == TestModes.AllWrong)
			{
				_automation.Flow.Add("9.0");
				_automation.Flow.Add("10.0");
			}
			if (_automation.TestMode == TestModes.AllCorrect || _automation.TestMode == TestModes.Mixed)
			{
				_automation.Flow.Add("7.0");
				_automation.Flow.Add("12.0");
				_automation.Flow.Add("8.0");
				_automation.Flow.Add("13.0");

			}
			// In Mixed mode, every dataset except 5 also passes through the first-incorrect state.
			if (_automation.TestMode == TestModes.Mixed && DataSet != 5)
			{ // dataset 5 has another celebration animation
				_automation.Flow.Add("9.0"); // Running the mixed dataset again - While this dataset is playing we need to do the 8.0 animation for celebration
			}
			if (_automation.TestMode == TestModes.Random)
			{
				// The true argument seems to mark these states as optional in Random mode. Nothing
				// in this class picks answers for Random mode.
				_automation.Flow.Add("7.0", true);
				_automation.Flow.Add("9.0", true);
				_automation.Flow.Add("10.0", true);
				_automation.Flow.Add("12.0", true);
			}
		}

		#region Game Flow Vetting Methods
		/// <summary>
		/// 1.0 - Intro
		/// </summary>
		[State(1)]
		public void State1()
		{
			// EmptyAutomationState runs the game's own state and only does flow checks, with no
			// clicks of its own.
			_automation.EmptyAutomationState(Intro, StateManager.State, StateManager.Interaction);
		}

		/// <summary>
		/// 2.0 - Setup
		/// </summary>
		[State(2)]
		public void State2()
		{
			if (_automation.CheckToEndActivity())
			{
				// Once the automation asks to end the activity, every state hands control back to
				// the game and skips its own checks.
				LetsGo();
				return;
			}
			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					Setup();
				}
				catch (Exception exception)
				{
					_automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case 0: // Wait 0.5 seconds
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 1: // Spin Spinner & Drop the Yak
						// The dataset number sets how many answers in a row Mixed mode gets right
						// before a wrong one. State 11.0 later checks the yak level against this
						// number.
						expectedRight = DataSet;
						break;
				}
			}
			catch (Exception exception)
			{
				_automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
			}
		}

		/// <summary>
		/// 3.0 - Tutorial
		/// </summary>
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
					Tutorial();
				}
				catch (Exception exception)
				{
					_automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case 0: // Turn off tutorial client and disable yakScript
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						if (DataSet != 1)
						{
							_logger.Error("**AUTOMATION TEST FAILED** - Tutorial is only for Dataset 1.  Current Dataset: (" + DataSet + ")");
							_passed = false;
						}
						break;
					case 15: // Click on the word to play the sound for that round.
						if (!ReplayedWordAudio)
						{
							ReplayedWordAudio = ClickItem(test_icon);
						}
						else if (!ClickedTreasure)
						{
							// The tutorial always clicks the correct treasure. test_targetSoundNum
							// counts from 1, so the box index is one less.
							ClickedTreasure = ClickItem(test_boxes[test_targetSoundNum - 1]);

							// Reset Some Stuff
							if (ClickedTreasure)
							{
								// Clears both flags after the release so the next round starts
								// again with the word click.
								ReplayedWordAudio = false;
								ClickedTreasure = false;
							}
						}
						break;
				}
			}
			catch (Exception exception)
			{
				_automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
			}
		}

		/// <summary>
		/// 4.0 - Tutorial Part 2
		/// </summary>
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
				// save the current interaction she's on, because when we call actions below 
				// the current interaction will be incremented.
				_currentInteraction = StateManager.Interaction;

				try
				{
					TutorialPart2();
				}
				catch (Exception exception)
				{
					_automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
				}


				switch (_currentInteraction)
				{
					case 0: // Turn off tutorial client and disable yakScript
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					// Checks that the second tutorial only appears in dataset 1.
					case 12: // Turn off tutorial client and disable yakScript
						if (DataSet != 1)
						{
							_logger.Error("**AUTOMATION TEST FAILED** - Tutorial Part 2 is only for Dataset 1.  Current Dataset: (" + DataSet + ")");
							_passed = false;
						}
						break;
				}
			}
			catch (Exception exception)
			{
				_automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
			}
		}

		/// <summary>
		/// 5.0 - BeginGame Intermediary State
		/// </summary>
		[State(5)]
		public void State5()
		{
			_automation.EmptyAutomationState(BeginGame, StateManager.State, StateManager.Interaction);
		}

		/// <summary>
		/// 6.0 - NewQuestion
		/// </summary>
		[State(6)]
		public void State6()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				// save the current interaction she's on, because when we call actions below 
				// the current interaction will be incremented.
				_currentInteraction = StateManager.Interaction;

				try
				{
					NewQuestion();
				}
				catch (Exception exception)
				{
					_automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
				}


				switch (_currentInteraction)
				{
					case 0: // expected answer is set to one
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					// Replays the word first, then clicks a treasure. The word click takes two
					// frames, press then release, before any treasure click starts.
					case 5: // click any of the treasures to make sure that it plays the correct sound
						if (!ReplayedWordAudio)
						{
							_logger.Info("@@@@ DEBUG @@@@ - Clicking Word to Replay Sound. - " + DateTime.Now.Millisecond);
							ReplayedWordAudio = ClickItem(test_icon);
						}
						else
						{
							ClickingTreasure();
						}
						break;
				}
			}
			catch (Exception exception)
			{
				_automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
			}
		}

		/// <summary>
		/// 7.0 - Correct answer state - 
		/// </summary>
		[State(7)]
		public void State7()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				// save the current interaction she's on, because when we call actions below 
				// the current interaction will be incremented.
				_currentInteraction = StateManager.Interaction;

				try
				{

					CorrectAnswer();


				}
				catch (Exception exception)
				{
					_automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0: // call yak to climb the ladder
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 1: // Verify that stuff happened as expected
						// After a correct answer, the next round's wrong-pick order starts fresh.
						previousTreasureSelection = -1;
						break;
				}
			}
			catch (Exception exception)
			{
				_automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
			}
		}

		/// <summary>
		/// 8.0 - Intermediary State for Yak in Correct Answer Animation
		/// </summary>
		[State(8)]
		public void State8()
		{
			_automation.EmptyAutomationState(YakClimbs, StateManager.State, StateManager.Interaction);
		}

		/// <summary>
		/// 9.0 - First Incorrect - Required for the Mixed Dataset prior to playing the third one.
		/// </summary>
		[State(9)]
		public void State9()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				// save the current interaction she's on, because when we call actions below 
				// the current interaction will be incremented.
				_currentInteraction = StateManager.Interaction;

				try
				{
					FirstIncorrect();
				}
				catch (Exception exception)
				{
					_automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
				}


				switch (_currentInteraction)
				{
					case 0: // call yak to climb the ladder
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 6: // play the same sound
						ClickingTreasure();
						break;
				}
			}
			catch (Exception exception)
			{
				_automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
			}
		}

		/// <summary>
		/// 10.0 - Second Incorrect - Required for the Mixed Dataset to switch modes over to AllCorrect
		/// </summary>
		[State(10)]
		public void State10()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				// save the current interaction she's on, because when we call actions below 
				// the current interaction will be incremented.
				_currentInteraction = StateManager.Interaction;

				try
				{
					SecondIncorrect();
				}
				catch (Exception exception)
				{
					_automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
				}


				switch (_currentInteraction)
				{
					case 0: // call yak to climb the ladder
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 6: // play the same sound
						ClickingTreasure();
						break;
					case 7: // Reset  
						previousTreasureSelection = -1;

						// Some razzle dazzle to make sure the final click on the treasurebox actually releases the mouse button
						_mouseReleased = true;
						_automation.Controller.ReleaseMouseButton(0, false);
						break;
				}
			}
			catch (Exception exception)
			{
				_automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
			}
		}

		/// <summary>
		/// 11.0 - Parachute Yak
		/// </summary>
		[State(11)]
		public void State11()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				// save the current interaction she's on, because when we call actions below 
				// the current interaction will be incremented.
				_currentInteraction = StateManager.Interaction;

				try
				{
					Parachute();
				}
				catch (Exception exception)
				{
					_automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
				}

				int expectedNumWrong = 0;
				switch (_currentInteraction)
				{
					case 0: // call yak to climb the ladder
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						_logger.Info("@@@@ DEBUG @@@@ - in 11.0 BEGIN - " + DateTime.Now.Millisecond);
						if (_automation.TestMode == TestModes.AllCorrect)
						{
							_logger.Info("@@@@ DEBUG @@@@ - in 11.0 allcorrect - " + DateTime.Now.Millisecond);
							// With every answer right, the level ends at 5 and the score at 25,
							// which is 5 points for each of 5 answers.
							if (test_currentYakLevel != 5)
							{
								_logger.Error("**AUTOMATION TEST FAILED** - _currentYakLevel is not " + (5) + " and should be when running 'AllCorrect' mode - _currentYakLevel(" + test_currentYakLevel + ")");
								_passed = false;
							}
							if (test_cornerScoreCounter.Number != (25))
							{
								_logger.Error("**AUTOMATION TEST FAILED** - _cornerScoreCounter is not " + (25) + " and should be when running 'AllCorrect' mode - _cornerScoreCounter(" + test_cornerScoreCounter.Number + ")");
								_passed = false;
							}
						}
						else if(_automation.TestMode == TestModes.Mixed)
						{
							if (test_currentYakLevel != expectedRight)
							{
								_logger.Error("**AUTOMATION TEST FAILED** - _currentYakLevel (" + test_currentYakLevel + ") is not equal to expectedRight (" + expectedRight + ") and should be in 'Mixed' mode!");
								_passed = false;
							}

							// Each answer is either right the first time (5 points) or right after
							// a wrong pick (3 points). For example, expectedRight = 2 gives 2*5 +
							// 3*3 = 19.
							expectedNumWrong = (5 - expectedRight);
							int expectedScore = (5 * expectedRight) + (expectedNumWrong * 3);
							if (test_cornerScoreCounter.Number != expectedScore)
							{
								_logger.Error("**AUTOMATION TEST FAILED** - _cornerScoreCounter (" + test_cornerScoreCounter.Number + ") is not equal to (" + expectedScore + ")");
								_passed = false;
							}
						}

						_logger.Info("@@@@ DEBUG @@@@ - in 11.0 END - " + DateTime.Now.Millisecond);
						break;
				}
			}
			catch (Exception exception)
			{
				_automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
			}
		}

		/// <summary>
		/// 12.0 - Parachuting - Should only be called in Allcorrect Mode
		/// </summary>
		[State(12)]
		public void State12()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				// save the current interaction she's on, because when we call actions below 
				// the current interaction will be incremented.
				_currentInteraction = StateManager.Interaction;

				try
				{
					Parachuting();
				}
				catch (Exception exception)
				{
					_automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case 0: // call yak to climb the ladder
						_automation.VerifyFlow(StateManager.State, _currentInteraction);

						// Setup the zigzagging coordinates
						walkingPoint.X = 400.0;
						walkingPoint.Y = 100.0;

						dropSpot.X = 600.0;
						dropSpot.Y = 100.0;
						break;
					case 1:
					case 2:
						// On the first frame, press on the yak to pick it up. Later frames drag it
						// by steps; WalkToPoint returns true when a leg is complete.
						if (_mouseWalkDone)
						{
							_mouseWalkDone = false;

							_automation.Controller.ClickOnSprite(test_parachutingYak);
						}
						else
						{
							// zigZag starts at 1, so the first leg takes the odd branch, and the
							// next target becomes x=125.
							if ((zigZag % 2) == 0)
							{
								if (_automation.Controller.WalkToPoint(ref walkingPoint, dropSpot))
								{
									zigZag = zigZag + 1;
									dropSpot.X = 675.0;
								}
							}
							else
							{
								if (_automation.Controller.WalkToPoint(ref walkingPoint, dropSpot))
								{
									zigZag = zigZag + 1;
									dropSpot.X = 125.0;
								}
							}
						}
						break;
				}
			}
			catch (Exception exception)
			{
				_automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
			}
		}

		/// <summary>
		/// 13.0 - Land
		/// </summary>
		[State(13)]
		public void State13()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				// save the current interaction she's on, because when we call actions below 
				// the current interaction will be incremented.
				_currentInteraction = StateManager.Interaction;

				try
				{
					Land();
				}
				catch (Exception exception)
				{
					_automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
				}


				switch (_currentInteraction)
				{

					case 0: // call Land()
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 1: // kill yak
						// Releases the held yak and resets the flag, so a replay in 12.0 starts
						// with a new press.
						_mouseWalkDone = true;
						_automation.Controller.ReleaseMouseButton(0, false);

						break;
				}
			}
			catch (Exception exception)
			{
				_automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
			}
		}

		/// <summary>
		/// 14.0 - EndState
		/// </summary>
		[State(14)]
		public void State14()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				// save the current interaction she's on, because when we call actions below 
				// the current interaction will be incremented.
				_currentInteraction = StateManager.Interaction;

				try
				{
					EndState();
				}
				catch (Exception exception)
				{
					_automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
				}


				switch (_currentInteraction)
				{

					case 0: // must reset the automation state for looping
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						// Sets the result-posting sequence in 14.0 back to its first step.
						_automation.State = 0;
						break;
					case 3: // All Wrong Level will be 0
						if (_automation.TestMode == TestModes.AllWrong)
						{
							if (test_currentYakLevel != 0)
							{
								_logger.Error("**AUTOMATION TEST FAILED** - _currentYakLevel is not " + (0) + " and should be when running 'AllWrong' mode - _currentYakLevel(" + test_currentYakLevel + ")");
								_passed = false;
							}
							if (test_cornerScoreCounter.Number != (0))
							{
								_logger.Error("**AUTOMATION TEST FAILED** - _cornerScoreCounter is not " + (0) + " and should be when running 'AllWrong' mode - _highScoreCounter(" + test_cornerScoreCounter.Number + ")");
								_passed = false;
							}
						}

						// The first AllCorrect pass resets every round-tracking field to its
						// starting value and starts the game again instead of posting a result.
						// Any new tracking field needs resetting here too.
						if (_automation.TestMode == TestModes.AllCorrect && playedAgain == false)
						{
							// Reset the test state and play the activity again
							_currentInteraction = -1;
							zigZag = 1;
							treasureSelection = 0;
							previousTreasureSelection = -1;
							expectedRight = -1;
							currentNumRightForMixed = 0;
							_mouseWalkDone = true;
							_mouseReleased = true;
							ReplayedWordAudio = false;
							ClickedTreasure = false;
							playedAgain = true;
							OnPlayAgainButton();
							break;
						}

						// Posting is spread over several frames, one step each: verify the flow,
						// log the result, post it, then mark it done. After that, control is
						// handed back.
						if (!posted)
						{
							switch (_automation.State)
							{
								case 0:
									_passed = _automation.VerifyFlowAtEnd(_passed);
									_automation.State += 1;
									break;
								case 1:
									_logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode.ToString() + " Dataset: " + DataSet);
									_automation.State += 1;
									break;
								case 2:
									_automation.PostFinalResult(_passed);
									_automation.State += 1;
									break;
								case 3:
									posted = true;
									break;
							}
						}
						else
						{
							_automation.AutomationLetsGo(this);
						}
						break;
					case 4: // All Correct Level will be 5
						if (!posted)
						{
							switch (_automation.State)
							{
								// This list has no case 0, so the flow check at the end runs only
								// through interaction 3.
								case 1:
									_logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode.ToString() + " Dataset: " + DataSet);
									_automation.State += 1;
									break;
								case 2:
									_automation.PostFinalResult(_passed);
									_automation.State += 1;
									break;
								case 3:
									posted = true;
									break;
							}
						}
						else
						{
							_automation.AutomationLetsGo(this);
						}
						break;
				}
			}
			catch (Exception exception)
			{
				_automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
			}
		}

		/// <summary>
		/// -9999 - Reward Screen State
		/// </summary>
		[State(-9999)]
		public void RewardScreenState()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				// save the current interaction she's on, because when we call actions below 
				// the current interaction will be incremented.
				_currentInteraction = StateManager.Interaction;

				try
				{
					base.RewardScreenState();
				}
				catch (Exception exception)
				{
					_automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
				}


				switch (_currentInteraction)
				{
					case 43: // End the Reward Screen
						_automation.AutomationLetsGo(this);
						break;
				}
			}
			catch (Exception exception)
			{
				_automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
			}
		}

		#endregion

		#endregion

		#region Private Methods
		/// <summary>
		/// Method for Clicking the Treasure & Some Razzle Dazzle to ensure that it actually releases the mouse when clicking a treasure
		/// </summary>
		public void ClickingTreasure()
		{
			_logger.Info("@@@@ DEBUG @@@@ - testMode = (" + _automation.TestMode + "), StateManager.State = (" + StateManager.State + ")");
			if (_mouseReleased)
			{
				// StateManager.State 10 is the second wrong answer. Even in Mixed mode the pick
				// there is always the correct box.
				if (_automation.TestMode == TestModes.AllCorrect || StateManager.State == 10)
				{ // For both AllCorrect and Mixed, they will always select the correct one
					treasureSelection = test_targetSoundNum - 1;
				}
				else if (_automation.TestMode == TestModes.AllWrong)
				{
					// always pick an incorrect answer from all wrong.
					if ((((test_targetSoundNum - 1) == 0) && (previousTreasureSelection == -1)) || (((test_targetSoundNum - 1) == 2) && (previousTreasureSelection == -1)))
					{
						treasureSelection = 1;
					}
					else if ((((test_targetSoundNum - 1) == 0) && (previousTreasureSelection == 1)) || (((test_targetSoundNum - 1) == 1) && (previousTreasureSelection == 0)))
					{
						treasureSelection = 2;
					}
					else if ((((test_targetSoundNum - 1) == 1) && (previousTreasureSelection == -1)) || (((test_targetSoundNum - 1) == 2) && (previousTreasureSelection == 1)))
					{
						treasureSelection = 0;
					}

					previousTreasureSelection = treasureSelection;
				}
				else if (_automation.TestMode == TestModes.Mixed)
				{
					// The value stored in expectedRight for Mixed Mode will be the number that are expected to be right
					// onwards from the last "expectedRight" we had.  (E.g. the number of consecutive correct answers to give)
					_logger.Info("@@@@ DEBUG @@@@ - currentNumRightForMixed = (" + currentNumRightForMixed + "), expectedRight = (" + expectedRight + "), previousTreasureSelection = (" + previousTreasureSelection + ")");
					// Gives expectedRight correct answers in a row, then one wrong pick. After
					// that it picks the correct box, so the round still ends.
					if (currentNumRightForMixed != expectedRight)
					{
						currentNumRightForMixed++;
						treasureSelection = test_targetSoundNum - 1;
					}
					else
					{
						if ((((test_targetSoundNum - 1) == 0) && (previousTreasureSelection == -1)))
						{
							treasureSelection = 1;
						}
						else if ((((test_targetSoundNum - 1) == 1) && (previousTreasureSelection == -1)))
						{
							treasureSelection = 2;
						}
						else if ((((test_targetSoundNum - 1) == 2) && (previousTreasureSelection == -1)))
						{
							treasureSelection = 0;
						}
						// After one wrong pick, pick the correct answer.
						else if (previousTreasureSelection != -1)
						{
							treasureSelection = (test_targetSoundNum - 1);
						}


						previousTreasureSelection = treasureSelection;
					}
				}
			}
			if (!ClickedTreasure)
			{
				_logger.Info("@@@@ DEBUG @@@@ - Clicking target sound (" + treasureSelection + ") - " + DateTime.Now.Millisecond);
				ClickedTreasure = ClickItem(test_boxes[treasureSelection]);

				// Reset Some Stuff
				if (ClickedTreasure)
				{
					ReplayedWordAudio = false;
					ClickedTreasure = false;
				}
			}
		}

		/// <summary>
		/// Takes two calls for one click: the first presses on the sprite and returns false, the
		/// second releases the button and returns true. Callers must call it again each frame until
		/// it returns true.
		/// </summary>
		public bool ClickItem(ISprite currentSprite)
		{
			if (_mouseReleased)
			{
				_mouseReleased = false;
				_automation.Controller.ClickOnSprite(currentSprite);
				return false;
			}
			else
			{
				_mouseReleased = true;
				_automation.Controller.ReleaseMouseButton(0, false);
				return true;
			}
		}

		#endregion
	}
}
