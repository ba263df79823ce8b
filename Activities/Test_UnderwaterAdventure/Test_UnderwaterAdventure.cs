/*
 * Runs an automated test over the underwater letter activity by calling each base state method and
 * then checking the game's counters and clicks. On the first pass, State2 clicks only bubbles
 * whose letter is not the target, and State4 then expects a loss with zero treasure. When State5
 * reaches interaction 2, it switches `_clickTargetLetterOnly` on, clears the recorded clicks and
 * replays. On that second pass, State3 expects a treasure count of 30 and clicked letters equal to
 * the dataset's distinct target letters. Every check can only clear `_passed`, and the combined
 * result is posted once at the end.
 */
namespace Imagine.Activities.Test_UnderwaterAdventure
{
    using Imagine.Activities.UnderwaterAdventure;
    using System;
    using System.Collections.Generic;
    using Imagine.Automation;
	using QuaviTix;
	using QuaviTix.DynamicDataPOCOs;
	using Imagine.Interface;
	using Imagine.Interface.Attributes;
	using Imagine.Interface.Enum.Automation;
	using Imagine.Interface.Framework;
	using Imagine.Interface.Sprites;

	[AutomationActivityTest] public class Test_UnderwaterAdventure : UnderwaterAdventure
	{
		/// <summary>
		/// False during the first pass, which clicks only wrong letters; State5 sets it to true
		/// before the replay that clicks only target letters.
		/// </summary>
		private bool _clickTargetLetterOnly;
		private readonly IAutomation _automation;
		private readonly ILogger _logger;
		/// <summary>
		/// Guards posting so the final result is sent once; later visits to State5 interaction 2
		/// call AutomationLetsGo instead.
		/// </summary>
		private bool _posted;
		private int _currentInteraction = -1;
		/// <summary>
		/// Starts true and is cleared by any failed check; its last value comes from
		/// VerifyFlowAtEnd before posting.
		/// </summary>
		private bool _passed = true;
		/// <summary>
		/// Distinct letters clicked, in click order; cleared before the second pass so State3
		/// compares only the target-letter clicks.
		/// </summary>
		private readonly List<string> _lettersClicked = new List<string>();
		/// <summary>
		/// Distinct target letters taken from the dataset's letter sets in State1; sorted later for
		/// comparison with `_lettersClicked`.
		/// </summary>
		private readonly List<string> _originalTargetLetters = new List<string>();

		public Test_UnderwaterAdventure(ActivityDependencies dependencies, IAutomation auto) : base(dependencies)
		{
			_automation = auto;
			_logger     = dependencies.Logger;
			// Registers the expected flow keys that VerifyFlow calls in each state check against.
			_automation.SetupAutomation(this, true);
			SetFlow();
		}

		#region States

		/// <summary>
		/// Each state wrapper follows the same pattern: when automation says the activity should
		/// end it calls LetsGo and skips the base state. Otherwise it runs the base state, logging
		/// its exceptions as activity errors, and then acts on the interaction number.
		/// </summary>
		[State(1)] public void State1()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}

			try
			{
				// Captured before State1Initialize runs, so the switch acts on the interaction as
				// it was at the start of this call even if the base call changes it.
				_currentInteraction = StateManager.Interaction;
				try { State1Initialize(); }
				catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case  0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break; // Verify flow
					case  5:
						// For letter sets with targets b, d, b the list becomes b, d.
						_originalTargetLetters.Clear();
						foreach (UnderwaterAdventureLetterSetData letterSet in CurrDataset.LetterSets)
							if (!_originalTargetLetters.Contains(letterSet.TargetLetter))
								_originalTargetLetters.Add(letterSet.TargetLetter);
						break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
		}

		[State(2)] public void State2()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}

			try
			{
				_currentInteraction = StateManager.Interaction;
				try { State2GameLoop(); }
				catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						// Automation State -1 marks a click already issued; while the button is
						// still held it is released and PreviousState is called, so a new bubble
						// is looked for only in another automation state.
						switch (_automation.State)
						{
							case -1:
								if (_automation.Controller.IsMouseButtonPressed())
								{
									_automation.Controller.ReleaseMouseButton();
									_automation.PreviousState();
								}
								break;
							default:
							{
								// Only one click is made per call; VerifyAfterClick runs even when
								// no bubble qualifies, so counters are checked on every frame
								// outside State -1.
								IGraphic bubble = FindBubbleToClickOn(_clickTargetLetterOnly);
								if (bubble != null && bubble.ElementVisible)
								{
									_automation.State = -1;
									_automation.Controller.ClickOnSprite(bubble);
								}
								VerifyAfterClick();
							}
							break;
						}
						break; // Verify flow
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
		}

		[State(3)] public void State3()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}

			try
			{
				_currentInteraction = StateManager.Interaction;
				try { State3PlayerWon(); }
				catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0: // Verify flow and number of buttons on screen
					{
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						// 30 is the treasure count this test expects after the winning
						// target-letter pass.
						if (STreasure._posCorrect != 30)
						{
							_logger.Error("**AUTOMATION TEST FAILED** - Treasure Count = (" + STreasure._posCorrect + "), It should be (" + 30 + ")");
							_passed = false;
						}
						else _logger.Info("**AUTOMATION TEST PASSED** - Treasure Count = (" + STreasure._posCorrect + "), It should be (" + 30 + ")");

						// Sorting makes the string comparison independent of click order: clicked
						// d, b and targets b, d both give "(b,d,)".
						_originalTargetLetters.Sort();
						_lettersClicked.Sort();
						string letters  = "(";
						string expected = "(";
						for (int i = 0; i < _lettersClicked.Count; i++)
							letters += _lettersClicked[i] + ",";
						letters += ")";
						for (int i = 0; i < _originalTargetLetters.Count; i++)
							expected += _originalTargetLetters[i] + ",";
						expected += ")";
						if (letters != expected)
						{
							_logger.Error("**AUTOMATION TEST FAILED** - Letters asked for " + letters + ", It should be " + expected);
							_passed = false;
						}
						else _logger.Info("**AUTOMATION TEST PASSED** - Letters asked for " + letters + ", It should be " + expected);
						break;
					}
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
		}

		[State(4)] public void State4()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}

			try
			{
				_currentInteraction = StateManager.Interaction;
				try { State4_PlayerLost(); }
				catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						// A loss during the target-letter pass is itself a failure; during the
						// wrong-letter pass the treasure count must still be zero.
						if (_clickTargetLetterOnly)
						{
							_logger.Error("**AUTOMATION TEST FAILED** - Expected to win when clicking target letters only, but lost (Scored " + STreasure._posCorrect + ")");
							_passed = false;
						}
						else if (STreasure._posCorrect != 0)
						{
							_logger.Error("**AUTOMATION TEST FAILED** - Treasure Count = (" + STreasure._posCorrect + "), It should be (0)");
							_passed = false;
						}
						else _logger.Info("**AUTOMATION TEST PASSED** - Treasure Count = (" + STreasure._posCorrect + "), It should be (0)");
						break; // Verify flow and number of buttons on screen
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
		}

		[State(5)] public void State5()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}

			try
			{
				_currentInteraction = StateManager.Interaction;
				try { State5Final(); }
				catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						if (_automation.Controller.IsMouseButtonPressed())
							_automation.Controller.ReleaseMouseButton();
						break;
					// First arrival here ends the wrong-letter pass and restarts play; the second
					// arrival posts the combined result; any later arrival hands control back.
					case 2:
						if (!_clickTargetLetterOnly)
						{
							_clickTargetLetterOnly = true;
							_lettersClicked.Clear();
							// Resets automation State so State2 is not left in the -1 release
							// branch when play restarts.
							_automation.State = 0;
							OnPlayAgainButton();
						}
						else if (!_posted)
						{
							_passed               =  _automation.VerifyFlowAtEnd(_passed);
							_posted               =  true;
							_logger.Info("Final result: " + _passed + " Dataset: " + DataSet);
							_automation.PostFinalResult(_passed);
						}
						else _automation.AutomationLetsGo(this);
						break;
				}
			}
			catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
		}

		#endregion

		#region Utility

		/// <summary>
		/// Walks SCreatures in order and skips hidden bubbles. In target mode any bubble showing
		/// the target letter qualifies; otherwise the letter must differ from the target, must not
		/// be grayed, and audio must have finished. The letter is recorded before the click is
		/// sent. Returns null when nothing qualifies.
		/// </summary>
		private IGraphic FindBubbleToClickOn(bool clickCorrect)
		{
			IGraphic foundBubble = null;
			foreach (Creature creature in SCreatures)
			{
				if (!creature.BubbleGraphic.ElementVisible)
					continue;
				string letter = creature.BubbleText.GetText();
				if (clickCorrect && letter == CurrLetterSet.TargetLetter ||
				   !clickCorrect && letter != CurrLetterSet.TargetLetter && !creature.BubbleText.IsGrayed && IsAudioFinishedPlaying)
				{
					RecordLetterClicked(letter);
					foundBubble = creature.BubbleGraphic;
					break;
				}
			}
			return foundBubble;
		}

		/// <summary>
		/// Keeps the list distinct, so repeated clicks on one letter count once in State3.
		/// </summary>
		private void RecordLetterClicked(string letter)
		{
			if (!_lettersClicked.Contains(letter))
				_lettersClicked.Add(letter);
		}

		/// <summary>
		/// In target mode the treasure count must equal CorrectClicks after every click; in
		/// wrong-letter mode both must stay zero. A mismatch is logged on each frame it persists.
		/// </summary>
		private void VerifyAfterClick()
		{
			if (_clickTargetLetterOnly)
			{
				if (STreasure._posCorrect != CorrectClicks)
				{
					_logger.Error("**AUTOMATION TEST FAILED** - Treasure Count = (" + STreasure._posCorrect + "), CorrectClick Count = (" + CorrectClicks + "), They should be equal!");
					_passed = false;
				}
			}
			else
			{
				if (STreasure._posCorrect != 0)
				{
					_logger.Error("**AUTOMATION TEST FAILED** - Treasure Count increased and it was not supposed to.  Count = (" + STreasure._posCorrect + ")");
					_passed = false;
				}
				if (CorrectClicks != 0)
				{
					_logger.Error("**AUTOMATION TEST FAILED** - Correct Clicks Count increased and it was not supposed to.  Count = (" + CorrectClicks + ")");
					_passed = false;
				}
			}
		}

		#endregion

		#region Flow

		/// <summary>
		/// Adds keys "1.0" to "5.0", each initialised to false, one for each VerifyFlow call made
		/// in interaction 0 of every state.
		/// </summary>
		private void SetFlow()
		{
			_automation.Flow.Add(string.Format("{0}.0", 1), false);
			_automation.Flow.Add(string.Format("{0}.0", 2), false);
			_automation.Flow.Add(string.Format("{0}.0", 3), false);
			_automation.Flow.Add(string.Format("{0}.0", 4), false);
			_automation.Flow.Add(string.Format("{0}.0", 5), false);
		}

		#endregion
	}
}
