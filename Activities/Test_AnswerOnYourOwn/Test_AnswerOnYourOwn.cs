/*
 * Automated test subclass of the AnswerOnYourOwn activity that plays through it and checks how it
 * behaves. Each state handler calls the matching base state inside its own try, so activity errors
 * are logged apart from automation errors. It then acts on the interaction number it captured
 * before that call. The constructor registers the "N.0" flow keys the run must reach, and the
 * feedback states add more keys once they become reachable. The click routines work as small step
 * machines across repeated handler calls, sharing counters, switches and a `_startTime` throttle
 * of `waitTime` milliseconds. The result is posted once in `State80`.
 */
using System;

using Imagine.Activities.AnswerOnYourOwn;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Exceptions;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;


namespace Imagine.Activities.Test_AnswerOnYourOwn
{
	[AutomationActivityTest]
	[AutomationMode(TestModes.AllCorrect, true)]
	[AutomationMode(TestModes.AllCorrectPlusIncorrectTricks, true)]
	public class Test_AnswerOnYourOwn : AnswerOnYourOwn.AnswerOnYourOwn
	{
		readonly IAutomation _automation;
		readonly ILogger _logger;

		/// <summary>
		/// Numbers used to build flow keys such as "12.0"; each key matches a state whose handler
		/// calls `VerifyFlow` with that state number.
		/// </summary>
		const int TWO = 2;
		const int THREE = 3;
		const int FOUR = 4;
		const int TEN = 10;
		const int ELEVEN = 11;
		const int TWELVE = 12;
		const int THIRTEEN = 13;
		const int TWENTY = 20;
		const int THIRTY = 30;
		const int THIRTY_ONE = 31;
		const int FORTY = 40;
		const int FIFTY = 50;
		const int FIFTY_ONE = 51;
		const int FIFTY_TWO = 52;
		const int FIFTY_THREE = 53;
		const int FIFTY_FOUR = 54;
		const int SIXTY = 60;
		const int SIXTY_ONE = 61;
		const int SEVENTY = 70;
		const int SEVENTY_ONE = 71;
		const int EIGHTY = 80;

		/// <summary>
		/// `_dateTime` must be assigned before `_started` is read from it, which replaces the field
		/// initializer's `DateTime.Now` with the injected clock.
		/// </summary>
		public Test_AnswerOnYourOwn(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IAutomationDetector automationDetector) : base(dependencies)
		{
			_dateTime = dateTime;
			_automationDetector = automationDetector;
			_started = _dateTime.Now;

			_automation = auto;
			_logger = dependencies.Logger;
			_automation.SetupAutomation(this, true);

			// Required
			_automation.Flow.Add(1 + ".0", false);
			// These keys are registered in every mode; the keys below depend on the data set or
			// the test mode.
			_automation.Flow.Add(TEN + ".0", false);
			_automation.Flow.Add(TWELVE + ".0", false);
			_automation.Flow.Add(THIRTEEN + ".0", false);
			_automation.Flow.Add(TWENTY + ".0", false);
			_automation.Flow.Add(EIGHTY + ".0", false);

			// The threshold here is 1001, while `MainActivityFlowSwitch` compares `DataSet` with
			// 1000; a data set of exactly 1000 registers "11.0" but skips the speaker phase.
			if (DataSet < 1001)
			{
				_automation.Flow.Add(ELEVEN + ".0", false);
			}
			// Only the incorrect-tricks mode expects the incorrect and sentence-feedback states.
			// `RandomClicks` registers "51.0" alone, and it is the only key added with true as the
			// second argument.
			if (_automation.TestMode == TestModes.AllCorrectPlusIncorrectTricks)
			{
				_automation.Flow.Add(THIRTY + ".0", false);
				_automation.Flow.Add(THIRTY_ONE + ".0", false);
				_automation.Flow.Add(FORTY + ".0", false);
				_automation.Flow.Add(FIFTY + ".0", false);
				_automation.Flow.Add(FIFTY_ONE + ".0", false);
			} else if (_automation.TestMode == TestModes.RandomClicks)
			{
				_automation.Flow.Add(FIFTY_ONE + ".0", true);
			}
		}

		#region States for LaunchGameState

		[State((int) AnswerOnYourOwnStates.SplashState)]
		public void State1()
		{
			_automation.EmptyAutomationState(base.State1, StateManager.State, StateManager.Interaction);
		}

		[State((int) AnswerOnYourOwnStates.State10)]
		public void State10()
		{
			_automation.EmptyAutomationState(base.State2, StateManager.State, StateManager.Interaction);
		}
		
		[State((int) AnswerOnYourOwnStates.State11)]
		public void State11()
		{
			_automation.EmptyAutomationState(base.State3, StateManager.State, StateManager.Interaction);
		}

		[State((int) AnswerOnYourOwnStates.State12)]
		public void State12()
		{
			// Once the automation asks to end, the handler hands control back through `LetsGo` and
			// skips both the base state and any clicking.
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			
			try
			{
				// The interaction is captured before the base call, which may advance
				// `StateManager.Interaction`; the switch must act on the interaction that was
				// current when the handler started.
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.State4();
				}
				catch (Exception er)
				{
					_automation.LogActivityError(er, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
				case 0:
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					VerifyVennDiagramHasShade();
					// Seeds `_spriteToClick` with the first answer box so that `FindIncorrect`,
					// which reads the current sprite's `MediaName`, has a sprite to compare on the
					// first attempt of a question.
					_spriteToClick = Test_AnswerBoxes[0];
					break;
				}
			}
			catch (Exception er)
			{
				_automation.LogAutomationError(er, StateManager.State, StateManager.Interaction);
			}
		}

		private void VerifyVennDiagramHasShade()
		{
			// A `ShadedVennRegion` of -1 means no region is shaded. Both mismatches are logged
			// only and do not clear `_passed`.
			if (Test_QuestionBoxes[Test_CurrentQuestion].HasVennDiagram && Test_QuestionBoxes[Test_CurrentQuestion].ShadedVennRegion == -1)
			{
				_logger.Error("Question " + Test_CurrentQuestion + " has a venn diagram, but no portion is shaded.");
			} else if (!Test_QuestionBoxes[Test_CurrentQuestion].HasVennDiagram && Test_QuestionBoxes[Test_CurrentQuestion].ShadedVennRegion > -1)
			{
				_logger.Error("Question " + Test_CurrentQuestion + " does not have a venn diagram, but is reporting a shaded portion.");
			}
		}
		#endregion State 
		
		#region States for LaunchGameState

		[State((int) AnswerOnYourOwnStates.ReadFirstSentenceState)]
		public void State13()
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
					base.State5();
				}
				catch (Exception er)
				{
					_automation.LogActivityError(er, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
				case 0:
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					break;
				// In feedback mode the sentence-feedback states become reachable, so their keys
				// are added here. The `ContainsKey` guard keeps the three keys from being added
				// again when this interaction repeats.
				case 2:
					if (Test_Book.IsInFeedbackMode)
					{
						if (!_automation.Flow.ContainsKey((FIFTY_TWO + ".0")))
						{
							_automation.Flow.Add(FIFTY_TWO + ".0", false);
							_automation.Flow.Add(FIFTY_THREE + ".0", false);
							_automation.Flow.Add(FIFTY_FOUR + ".0", false);
						}
					}
					// Interactions 2 to 5 all drive the same per-question step machine, so a
					// question can be answered at any of them.
					MainActivityFlowSwitch();
					break;
				case 3:
					MainActivityFlowSwitch();
					break;
				case 4:
					MainActivityFlowSwitch();
					break;
				case 5:
					MainActivityFlowSwitch();
					break;
				}
			}
			catch (Exception er)
			{
				_automation.LogAutomationError(er, StateManager.State, StateManager.Interaction);
			}
		}
		#endregion State 

		#region States for LaunchGameState

		[State((int)AnswerOnYourOwnStates.CorrectAnswerState)]
		public void State20()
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
					base.CorrectAnswer();
				}
				catch (Exception er)
				{
					_automation.LogActivityError(er, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
				case 0:
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					// Reports "not via an incorrect state". In incorrect-tricks mode this fails
					// the run unless `_forcedCorrect` shows the answer was forced after the
					// incorrect path.
					Test_TestModeCheck(false, _forcedCorrect);
					break;
				}
			}
			catch (Exception er)
			{
				_automation.LogAutomationError(er, StateManager.State, StateManager.Interaction);
			}
		}
		#endregion State 

		#region States for LaunchGameState

		[State((int) AnswerOnYourOwnStates.FirstIncorrectAnswerState)]
		public void State30()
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
					base.FirstIncorrectAnswer();
				}
				catch (Exception er)
				{
					_automation.LogActivityError(er, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
				case 0:
					if (_automation.TestMode != TestModes.RandomClicks)
					{
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
					}
					// Set before the mode check so that the later correct answer in `State20`
					// counts as forced. In `AllCorrect` mode the check still fails, because an
					// incorrect state was reached.
					_forcedCorrect = true;
					Test_TestModeCheck(true, _forcedCorrect);
					break;
				case 2:
					// The question's `FeedbackType` picks which review states are expected:
					// "words" adds 60/61 and "graphic" adds 70/71. Each pair is added at most
					// once.
					var feedbackType = Test_QuestionBoxes[Test_CurrentQuestion].Data.FeedbackType;
					if (Test_Book.IsInFeedbackMode && feedbackType == "words" && !_automation.Flow.ContainsKey(SIXTY + ".0"))
					{
						_automation.Flow.Add(SIXTY + ".0", false);
						_automation.Flow.Add(SIXTY_ONE + ".0", false);
					}
					else if (Test_Book.IsInFeedbackMode && feedbackType == "graphic" && !_automation.Flow.ContainsKey(SEVENTY + ".0"))
					{
						_automation.Flow.Add(SEVENTY + ".0", false);
						_automation.Flow.Add(SEVENTY_ONE + ".0", false);
					}
					break;
				}
			}
			catch (Exception er)
			{
				_automation.LogAutomationError(er, StateManager.State, StateManager.Interaction);
			}
		}
		#endregion State 
		
		#region States for LaunchGameState

		[State((int) AnswerOnYourOwnStates.FirstIncorrectAnswerStateEnd)]
		public void State31()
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
					base.FirstIncorrectAnswerEnd();
				}
				catch (Exception er)
				{
					_automation.LogActivityError(er, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
				case 0:
					if (_automation.TestMode != TestModes.RandomClicks)
					{
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
					}
					break;
				case 2:
					// Submits a second answer without forcing it. In tricks mode `FindIncorrect`
					// switches to the other distractor, for example from `Distractor1` to
					// `Distractor2`. Once the submit finishes, the click counters are cleared for
					// the next attempt.
					if (ClickAndSubmitAnswer(false))
					{
						SetupBetweenIncorrects();
					}
					break;
				}
			}
			catch (Exception er)
			{
				_automation.LogAutomationError(er, StateManager.State, StateManager.Interaction);
			}
		}
		#endregion State 
		
		#region States for LaunchGameState

		[State((int) AnswerOnYourOwnStates.SecondIncorrectAnswerState)]
		public void State40()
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
					base.SecondIncorrectAnswer();
				}
				catch (Exception er)
				{
					_automation.LogActivityError(er, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
				case 0:
					if (_automation.TestMode != TestModes.RandomClicks)
					{
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
					}
					break;
				case 4:
					// After the second incorrect answer the correct one is forced.
					// `SetupBetweenIncorrects` clears only the click and submit counters, so the
					// question phase and `_forcedCorrect` stay as they are.
					Test_TestModeCheck(true, _forcedCorrect);
					if (ClickAndSubmitAnswer(true))
					{
						SetupBetweenIncorrects();
					}
					break;
				}
			}
			catch (Exception er)
			{
				_automation.LogAutomationError(er, StateManager.State, StateManager.Interaction);
			}
		}
		#endregion State 

		#region States for LaunchGameState

		[State((int) AnswerOnYourOwnStates.SentenceFeedbackState)]
		public void State50()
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
					base.SentenceFeedbackState();
				}
				catch (Exception er)
				{
					_automation.LogActivityError(er, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
				case 0:
					if (_automation.TestMode != TestModes.RandomClicks)
					{
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
					}
					break;
				case 4:
					CloseReviewPage();
					break;
				}
			}
			catch (Exception er)
			{
				_automation.LogAutomationError(er, StateManager.State, StateManager.Interaction);
			}
		}
		#endregion State 
		#region States for LaunchGameState

		[State((int) AnswerOnYourOwnStates.SentenceFeedbackState2)]
		public void State51()
		{
			_automation.EmptyAutomationState(base.SentenceCloseOneFeedbackState, StateManager.State, StateManager.Interaction);
		}
		#endregion State 
		
		#region States for LaunchGameState

		[State((int) AnswerOnYourOwnStates.SentenceFeedbackState3)]
		public void State52()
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
					// The keys are registered before the base call here as well, so feedback
					// reached through this state alone is still expected in the flow.
					if (Test_Book.IsInFeedbackMode)
					{
						if (!_automation.Flow.ContainsKey((FIFTY_TWO + ".0")))
						{
							_automation.Flow.Add(FIFTY_TWO + ".0", false);
							_automation.Flow.Add(FIFTY_THREE + ".0", false);
							_automation.Flow.Add(FIFTY_FOUR + ".0", false);
						}
					}
					base.TurnToSecondSentenceFeedbackState();
				}
				catch (Exception er)
				{
					_automation.LogActivityError(er, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
				case 0:
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					break;
				case 2:
					CloseReviewPage();
					break;
				}
			}
			catch (Exception er)
			{
				_automation.LogAutomationError(er, StateManager.State, StateManager.Interaction);
			}
		}
		#endregion State 
		
		#region States for LaunchGameState

		[State((int) AnswerOnYourOwnStates.SentenceFeedbackState4)]
		public void State53()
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
					base.TurnBackToFirstSentenceState();
				}
				catch (Exception er)
				{
					_automation.LogActivityError(er, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
				case 0:
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					break;
				case 1:
					CloseReviewPage();
					break;
				}
			}
			catch (Exception er)
			{
				_automation.LogAutomationError(er, StateManager.State, StateManager.Interaction);
			}
		}
		#endregion State 
		
		#region States for LaunchGameState

		[State((int) AnswerOnYourOwnStates.SentenceFeedbackState5)]
		public void State54()
		{
			_automation.EmptyAutomationState(base.CloseTwoFeedbacksState, StateManager.State, StateManager.Interaction);
		}
		#endregion State 

		#region States for LaunchGameState

		[State((int) AnswerOnYourOwnStates.WordFeedback)]
		public void State60()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			
			try 
			{
				// The state is captured before the base call, so `VerifyFlow` records this state
				// even if the base call moves the state machine on.
				int currentState = StateManager.State;
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.WordFeedbackState();
				}
				catch (Exception er)
				{
					_automation.LogActivityError(er, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
				case 0:
					_automation.VerifyFlow(currentState, _currentInteraction);
					break;
				case 11:
					CloseReviewPage();
					break;
				}
			}
			catch (Exception er)
			{
				_automation.LogAutomationError(er, StateManager.State, StateManager.Interaction);
			}
		}
		#endregion State 

		#region States for LaunchGameState

		[State((int) AnswerOnYourOwnStates.WordFeedback2)]
		public void State61()
		{
			_automation.EmptyAutomationState(base.WordFeedbackEndState, StateManager.State, StateManager.Interaction);
		}
		#endregion State 

		#region States for LaunchGameState

		[State((int) AnswerOnYourOwnStates.GraphicFeedback)]
		public void State70()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			
			try 
			{
				int currentState = StateManager.State;
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.GraphicFeedbackState();
				}
				catch (Exception er)
				{
					_automation.LogActivityError(er, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
				case 0:
					_automation.VerifyFlow(currentState, _currentInteraction);
					break;
				case 6:
					CloseReviewPage();
					break;
				}
			}
			catch (Exception er)
			{
				_automation.LogAutomationError(er, StateManager.State, StateManager.Interaction);
			}
		}
		#endregion State 

		#region States for LaunchGameState

		[State((int) AnswerOnYourOwnStates.GraphicFeedback2)]
		public void State71()
		{
			_automation.EmptyAutomationState(base.GraphicFeedbackEndState, StateManager.State, StateManager.Interaction);
		}
		#endregion State 
		
		#region States for LaunchGameState

		[State((int) AnswerOnYourOwnStates.State80)]
		public void State80()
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
					base.State8();
				}
				catch (Exception er)
				{
					_automation.LogActivityError(er, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
				case 0:
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					break;
				case 4:
					// The first pass folds the end-of-flow check into `_passed` and posts it once.
					// Any later pass at this interaction just asks the automation to move on.
					if (!_posted)
					{
						_passed = _automation.VerifyFlowAtEnd(_passed);
						_logger.Info("Final result posted");
						_posted = true;
						_automation.PostFinalResult(_passed);
					} else
					{
						_automation.AutomationLetsGo(this);
					}
					break;
				}
			}
			catch (Exception er)
			{
				_automation.LogAutomationError(er, StateManager.State, StateManager.Interaction);
			}
		}
		#endregion State 

		#region States for LaunchGameState

		[State((int) AnswerOnYourOwnStates.State90)]
		public void State90()
		{
			_automation.EmptyAutomationState(base.State9, StateManager.State, StateManager.Interaction);
		}
		#endregion State 
		
		#region States for LaunchGameState

		[State((int) SpecialStates.RewardScreenState)]
		public void RewardScreenState()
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
				catch (Exception er)
				{
					_automation.LogActivityError(er, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
				// The reward screen is left through the automation only at interaction 43.
				case 43:
					_automation.AutomationLetsGo(this);
					break;
				}
			}
			catch (Exception er)
			{
				_automation.LogAutomationError(er, StateManager.State, StateManager.Interaction);
			}
		}
		#endregion State 
		
		/// <summary>
		/// Ends the activity when `EndTest` is set, and flags a timeout for a later call once
		/// `ActivityTimeout` minutes have passed since `_started`.
		/// </summary>
		public void CheckLetsGo()
		{
			if (_letsGo)
			{
				LetsGo();
			}
			// `_started` is reset each time an answer is chosen, so the timeout measures time
			// since the last chosen answer. For example, with a timeout of 15 and `_started` at
			// 10:00, a call at 10:15:30 logs 15 minutes and sets `EndTest`.
			if (_started.AddMinutes(_automation.ActivityTimeout) <= DateTime.Now)
			{
				int timeTook = (int)(DateTime.Now - _started).TotalMinutes;
				_logger.Error("Activity has been running for " + timeTook + " minutes.  Timed Out.");
				_letsGo = true;
			}
		}

		#region Seeds

		private DateTime _started = DateTime.Now;

		/// <summary>
		/// -1 until the first handler runs; each handler overwrites it with the current
		/// interaction.
		/// </summary>
		int _currentInteraction = -1;
		bool _posted;
		/// <summary>
		/// Starts true, and any failed check clears it; the value is posted as the final result.
		/// </summary>
		bool _passed = true;

		readonly Random _randomInt = new Random();

		#endregion
		
		#region Click switches

		/// <summary>
		/// The counters limit how many `ClickPic` steps or event subscriptions happen. The switches
		/// hold the current step of each click sequence.
		/// </summary>
		int _counter_AudioStart, _counter_AudioEnd, _counter_SpeakerClick, _counter_AnswerClick, _counter_SubmitClick;
		int _switch_clickEachSpeaker, _switch_QuestionSwitch, _switch_PageCurls, _switch_ArrowsAndPages;
		/// <summary>
		/// The last speaker index seen by `MainActivityFlowSwitch`, used to notice when the speaker
		/// step advances.
		/// </summary>
		int _previousInt;
		bool _audioPlaying, _answerChosen, _doneWithRightArrows, _forcedCorrect;
		
		/// <summary>
		/// The answer sprite to click, chosen by `FindCorrect` or `FindIncorrect` through a ref to
		/// this field.
		/// </summary>
		ISprite _spriteToClick;

		#endregion
		
		#region Time

		/// <summary>
		/// Throttle start shared by `ClickPic`, `CloseReviewPage`, `ClickAndSubmitAnswer` and the
		/// speaker phase; a click step runs only once `waitTime` has passed since it.
		/// </summary>
		private DateTime _startTime;
		private readonly IDateTime _dateTime;
		private readonly IAutomationDetector _automationDetector;

		int waitTime = 500; // Adjust based on machine

		#endregion

		#region Private variables

		/// <summary>
		/// Maps the end flag straight onto the automation's `EndTest`, so setting it here is seen
		/// by `CheckToEndActivity` as well.
		/// </summary>
		bool _letsGo
		{
			get
			{
				return _automation.EndTest;
			}
			set
			{
				_automation.EndTest = value;
			}
		}

		#endregion
		#region Methods

		#region Alternate paths through activity

		/// <summary>
		/// `Random.Next` excludes `max`, so `RandomHelper(r, 2)` returns 0 or 1.
		/// </summary>
		int RandomHelper(Random range, int max, int min = 0)
		{
			return range.Next(min, max);
		}

		/// <summary>
		/// Per-question phases. In phase 0 the book pages are browsed. In phase 1 each speaker is
		/// clicked, but only when `DataSet` is below 1000. In phase 2 the answer is clicked and
		/// submitted, after which the counters reset and the next question begins again at phase 0.
		/// </summary>
		void MainActivityFlowSwitch()
		{
			switch (_switch_QuestionSwitch)
			{
			case 0:
				if (ArrowsAndPages())
				{
					if (DataSet < 1000) 
					{
						_switch_QuestionSwitch = 1;
					}
					else
					{
						_switch_QuestionSwitch = 2;
					}
				}
				break;
			case 1:
				// When the speaker step changes, the click counter and throttle are restarted,
				// which gives a `waitTime` pause before the next speaker. After a question ends at
				// step 4, the reset to 0 also shows up as a change on the next question.
				if (_previousInt != _switch_clickEachSpeaker)
				{
					_previousInt = _switch_clickEachSpeaker;
					_counter_SpeakerClick = 0;
					
					_startTime = _dateTime.Now;
				}
				else if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTime)
				{
					if (ClickEachSpeaker())
					{
						_switch_QuestionSwitch++;
						_switch_clickEachSpeaker = 0;
					}
				}
				break;
			case 2:
				Test_TextBoxOverlapCheck();
				if (ClickAndSubmitAnswer())
				{
					SetupBetweenQuestions();
					_switch_QuestionSwitch = 0;
				}
				break;
			}
		}

		/// <summary>
		/// Outside GUI mode no audio events are awaited: a completed click advances to the next
		/// speaker. In GUI mode the step advances only in `Speaker_AudioStopped`.
		/// </summary>
		private void ClickSpeaker(IButtonSprite speakerToClick)
		{
			if (!_automationDetector.IsGUIMode)
			{
				if (ClickPic(speakerToClick))
				{
					_switch_clickEachSpeaker++;
				}
			}
			else if (!_audioPlaying)
			{
				// Two `ClickPic` calls make one full click, the first starting it and the second
				// releasing it; no clicks are made after that even if audio never starts.
				if (_counter_SpeakerClick < TWO)
				{
					_counter_SpeakerClick++;
					ClickPic(speakerToClick);
				}
				// The handlers are attached only once until `SetupBetweenQuestions` clears the
				// counter. This assumes exactly three answer audio sources.
				if (_counter_AudioStart < 1)
				{
					_counter_AudioStart++;
					Test_Question.Started += Speaker_AudioStarted;
					Test_Answers[0].Started += Speaker_AudioStarted;
					Test_Answers[1].Started += Speaker_AudioStarted;
					Test_Answers[2].Started += Speaker_AudioStarted;
				}
			}
			else
			{
				if (_counter_AudioEnd < 1)
				{
					_counter_AudioEnd++;
					Test_Question.Stopped += Speaker_AudioStopped;
					Test_Answers[0].Stopped += Speaker_AudioStopped;
					Test_Answers[1].Stopped += Speaker_AudioStopped;
					Test_Answers[2].Stopped += Speaker_AudioStopped;
				}
			}
		}	

		/// <summary>
		/// Runs across repeated calls and returns true only once the submit is complete. The first
		/// two calls click the chosen answer (start, then release), and the third marks it chosen.
		/// After `waitTime`, two more calls click Submit and the next call returns true. A null
		/// sprite skips the clicks but still counts them.
		/// </summary>
		bool ClickAndSubmitAnswer(bool forcedCorrect = false)
		{
		
			if (!_answerChosen)
			{
				FindAnswerToClick(ref _spriteToClick, forcedCorrect);
				if (_counter_AnswerClick < TWO)
				{
					_counter_AnswerClick++;
					if (_spriteToClick != null) 
					{
						ClickPic(_spriteToClick);
					}
				}
				else if (_counter_AnswerClick == TWO)
				{
					// This resets the activity timeout clock, not the click throttle `_startTime`.
					_started = _dateTime.Now;
					_answerChosen = true;
				}
			}
			else if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTime)
			{
				if (_counter_SubmitClick < TWO)
				{
					_counter_SubmitClick++;
					ClickPic(Test_SubmitButton);
				}
				else
				{
					_answerChosen = false;
					return true;
				}
			}
			return false;
		}

		void FindAnswerToClick(ref ISprite spriteToClick, bool _forcedCorrect = false)
		{
			// A forced-correct request overrides the test mode. In `RandomClicks` mode each call
			// picks correct or incorrect with equal odds.
			if (_automation.TestMode == TestModes.AllCorrect || _forcedCorrect)
			{
				FindCorrect(ref spriteToClick);
			}
			else if (_automation.TestMode == TestModes.AllCorrectPlusIncorrectTricks)
			{
				FindIncorrect(ref spriteToClick);
			}
			else if (_automation.TestMode == TestModes.RandomClicks)
			{
				if (RandomHelper(_randomInt, 2) == 0)
				{
					FindCorrect(ref spriteToClick);
				} else
				{
					FindIncorrect(ref spriteToClick);
				}			}
		}

		/// <summary>
		/// The `break` only leaves the inner loop, so when several children match, the last
		/// matching answer box wins. With no match, the sprite is left unchanged.
		/// </summary>
		void FindCorrect(ref ISprite sprite_to_click)
		{		
			var correctString = Test_QuestionBoxes[Test_CurrentQuestion].Data.CorrectAnswer;
			foreach (var answerbox in Test_AnswerBoxes)
			{
				foreach (var child in answerbox.Children)
				{
					if (correctString == child.MediaName)
					{
						sprite_to_click = child;
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// Alternates distractors between attempts. If the current sprite is `Distractor1` it picks
		/// `Distractor2`, and the reverse; any other sprite, such as the seeded answer box, leads
		/// to `Distractor1`. The result is written to `_spriteToClick` directly, the same field the
		/// caller passes by ref.
		/// </summary>
		void FindIncorrect(ref ISprite sprite_to_click)
		{
			var distractor1String = Test_QuestionBoxes[Test_CurrentQuestion].Data.Distractor1;
			var distractor2String = Test_QuestionBoxes[Test_CurrentQuestion].Data.Distractor2;
			string distractorString = sprite_to_click.MediaName;
			if (sprite_to_click.MediaName == distractor1String)
			{
				distractorString = distractor2String;
			}
			else if (sprite_to_click.MediaName == distractor2String)
			{
				distractorString = distractor1String;
			} else
			{
				distractorString = distractor1String;
			}
			
			foreach(var answerbox in Test_AnswerBoxes)
			{
				foreach(var child in answerbox.Children)
				{
					if (child.MediaName == distractorString)
					{
						_spriteToClick = child;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Steps 0 to 3 are the question speaker and three answer speakers. Hidden answer speakers
		/// are skipped by advancing the step here, while visible ones advance in `ClickSpeaker` or
		/// the audio-stopped handler. Step 4 reports completion.
		/// </summary>
		bool ClickEachSpeaker()
		{
			switch (_switch_clickEachSpeaker)
			{
			case 0:
				ClickSpeaker(Test_QuestionSpeaker);
				break;
			case 1:
				if (Test_AnswerSpeakers[0].Visible)
				{
					ClickSpeaker(Test_AnswerSpeakers[0]);
				}
				else
				{
					_switch_clickEachSpeaker++;
				}
				break;
			case 2:
				if (Test_AnswerSpeakers[1].Visible)
				{
					ClickSpeaker(Test_AnswerSpeakers[1]);
				}
				else
				{
					_switch_clickEachSpeaker++;
				}
				break;
			case 3:
				if (Test_AnswerSpeakers[2].Visible)
				{
					ClickSpeaker(Test_AnswerSpeakers[2]);
				}
				else
				{
					_switch_clickEachSpeaker++;
				}
				break;
			case 4:
				return true;
			}
			return false;
		}

		/// <summary>
		/// Pages the review book forward with the right curl until it is no longer clickable, then
		/// back with the left curl, then clicks Close on each pass until the state changes.
		/// Resetting `_startTime` afterwards allows at most one click step per `waitTime`.
		/// </summary>
		void CloseReviewPage()
		{
			if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTime)
			{
				switch (_switch_PageCurls)
				{
				case 0:
					if (Test_Book._graphics.RightCurl.IsClickable) 
					{
						ClickPic(Test_Book._graphics.RightCurl);
					}
					else
					{
						_switch_PageCurls++;
					}
					break;
				case 1:
					if (Test_Book._graphics.LeftCurl.IsClickable) 
					{
						ClickPic(Test_Book._graphics.LeftCurl);
					}
					else
					{
						_switch_PageCurls++;
					}
					break;
				case 2:
					ClickPic(Test_Book._graphics.CloseButton);
					break;
				}
				_startTime = _dateTime.Now;
			}
		}

		/// <summary>
		/// Browses right with the right arrow, opening and closing the two-page view after each
		/// arrow click, until the right arrow is not clickable. It then does the same leftward and
		/// returns true once the left arrow is not clickable. Neither `_switch_ArrowsAndPages` nor
		/// `_doneWithRightArrows` is reset by `SetupBetweenQuestions`, so after the first full pass
		/// this returns true at once.
		/// </summary>
		bool ArrowsAndPages()
		{
			switch (_switch_ArrowsAndPages)
			{
			case 0:
				if (Test_Book._graphics.RightArrow.IsClickable && !_doneWithRightArrows)
				{
					if (ClickPic(Test_Book._graphics.RightArrow))
					{
						_switch_ArrowsAndPages = 2;
					}
				} else
				{
					_switch_ArrowsAndPages = 1;
					_doneWithRightArrows = true;
				}
				break;
			case 1:
				if (Test_Book._graphics.LeftArrow.IsClickable && _doneWithRightArrows)
				{
					if (ClickPic(Test_Book._graphics.LeftArrow))
					{
						_switch_ArrowsAndPages = 2;
					}
				}
				else
				{
					_switch_ArrowsAndPages = 4;
				}
				break;
			case 2:
				if (ClickPic(Test_Book._graphics.TwoPageBkgd))
				{
					_switch_ArrowsAndPages = 3;
				}
				break;
			case 3:
				if (ClickPic(Test_Book._graphics.CloseButton))
				{
					_switch_ArrowsAndPages = 0;
				}
				break;
			case 4:
				return true;
			}
			return false;
		}

		/// <summary>
		/// Clears the per-question counters and phases so that the next question starts with answer
		/// clicks, audio subscriptions and review paging from the beginning.
		/// </summary>
		void SetupBetweenQuestions()
		{
			_counter_AudioStart = 0;
			_counter_AudioEnd = 0;
			_counter_AnswerClick = 0;
			_counter_SubmitClick = 0;

			_switch_QuestionSwitch = 0;
			
			_switch_PageCurls = 0;
			_forcedCorrect = false;
		}

		void SetupBetweenIncorrects()
		{
			_counter_AnswerClick = 0;
			_counter_SubmitClick = 0;
		}

		/// <summary>
		/// `AllCorrect` fails if any incorrect state is reached. Incorrect-tricks mode fails if the
		/// correct state is reached without an incorrect one first, unless the answer was forced.
		/// `RandomClicks` is never failed here.
		/// </summary>
		void Test_TestModeCheck(bool _beenToIncorrectState, bool forcedCorrect)
		{
			if (_automation.TestMode == TestModes.AllCorrect)
			{
				if (_beenToIncorrectState)
				{
					_logger.Error("Went to incorrect state on an all correct passthrough");
					_passed = false;
				}
			} else if (_automation.TestMode == TestModes.AllCorrectPlusIncorrectTricks)
			{
				if (!_beenToIncorrectState && !forcedCorrect)
				{
					_logger.Error("Should have gone through incorrect states, but didn't");
					_passed = false;
				}
			}
		}

		/// <summary>
		/// GUI mode only: for each answer text child that is not itself an answer box, fails the
		/// run if it starts left of or above its box, or ends below its box's bottom. The right
		/// edge is not compared.
		/// </summary>
		void Test_TextBoxOverlapCheck()
		{
			var distractor1String = Test_QuestionBoxes[Test_CurrentQuestion].Data.Distractor1;
			var distractor2String = Test_QuestionBoxes[Test_CurrentQuestion].Data.Distractor2;
			var correctString = Test_QuestionBoxes[Test_CurrentQuestion].Data.CorrectAnswer;
			if (_automationDetector.IsGUIMode)
			{
				foreach (var answerbox in Test_AnswerBoxes)
				{
					foreach (var child in answerbox.Children)
					{
						if (child.MediaName == distractor1String || child.MediaName == distractor2String || child.MediaName == correctString)   
						{
							if (!child.MediaName.Contains("answerBox"))
							{
								if (answerbox.ScreenX > child.ScreenX || answerbox.ScreenY > child.ScreenY || 
								    (answerbox.ScreenY + answerbox.Height) < (child.ScreenY + child.Height) )
								{
									_passed = false;
									_logger.Error("The following text was outside of its answerbox: (" + child.MediaName + ")");
								}
							}
						}
					}	
				}
			}
		}

		#endregion
		#region Automated helpers

		/// <summary>
		/// Two-call click, throttled by `waitTime`. A call finding the controller idle starts a
		/// click on the sprite and returns false. A call finding it still processing releases mouse
		/// button 0, restarts the throttle and returns true.
		/// </summary>
		private bool ClickPic(ISprite IGraphic, bool centered = true)
		{
			if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTime)
			{
				if (!_automation.Controller.IsProcessingClick)
				{
					_automation.Controller.ClickOnSprite(IGraphic, centered);
					return false;
				} 
				_automation.Controller.ReleaseMouseButton(0, true);
				_startTime = _dateTime.Now;
				return true;
			}
			return false;
		}
		
		void Speaker_AudioStarted(object sender, AudioEventArgs e)
		{
			_audioPlaying = true;
		}

		/// <summary>
		/// Advancing here moves `ClickEachSpeaker` to the next speaker once the current clip
		/// finishes in GUI mode.
		/// </summary>
		void Speaker_AudioStopped(object sender, AudioEventArgs e)
		{
			_audioPlaying = false;
			_switch_clickEachSpeaker++;
		}

		#endregion
		#endregion
	}
}
