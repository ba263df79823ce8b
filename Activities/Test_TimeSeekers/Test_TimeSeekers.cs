/*
 * Drives an automated playthrough of the TimeSeekers activity. It subclasses the activity and
 * wraps each numbered base state in a [State(n)] method that checks flow and scores the run. The
 * constructor registers with the automation and calls SetFlow, which builds the list of "state.0"
 * entries expected for the current DataSet and test mode. As the activity runs, each wrapper calls
 * the matching base state and then acts on particular interactions: it verifies flow at
 * interaction 0, clicks the story's next-page button, or drags word buttons onto sentence blanks.
 * State is shared across the state methods through fields. answerCorrect comes from the test mode,
 * currentAnswer records whether the last drop was correct, _timesThrough counts completed drops,
 * _passed collects failures and _posted makes the final result post once, from State12 or, for
 * DataSet 30, from State13.
 */
using System;
using Imagine.Activities.TimeSeekers;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface.Attributes;
using QuaviTix;
using Imagine.Interface.Framework;
using Imagine.Interface.Helpers;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_TimeSeekers
{
	/// <summary>
	/// Only these two modes get expected-flow entries in SetFlow. In any other mode Flow is left as
	/// SetupAutomation leaves it.
	/// </summary>
	[AutomationMode(TestModes.ShortTestAllPass)]
	[AutomationMode(TestModes.ShortTestAllFail)]
	[AutomationActivityTest]
	public class Test_TimeSeekers : TimeSeekers.TimeSeekers
	{
		/// <summary>
		/// Starts at -1 and holds the interaction number each state method read from StateManager
		/// before calling its base state.
		/// </summary>
		private int _currentInteraction = -1;
		private readonly IAutomation _automation;
		private readonly ILogger _logger;
		/// <summary>
		/// Begins true and only ever flips to false, either in a state check or through the
		/// VerifyFlowAtEnd result. Its final value is what PostFinalResult receives.
		/// </summary>
		private bool _passed = true;
		/// <summary>
		/// Index into test_blankButtons of the button being dragged. It must stay fixed across the
		/// calls of one drag because ClickAndWalkIGraphic logs that button's text.
		/// </summary>
		private int _selectIGraphicIndex;
		/// <summary>
		/// Set at State1 interaction 0 from the test mode: true for all-pass, false for all-fail.
		/// SelectIGraphic reads it to decide whether to pick a wrong word.
		/// </summary>
		private bool answerCorrect = true;
		private readonly IAutomationDetector _automationDetector;

		/// <summary>
		/// The automation is set up with this instance before SetFlow runs. SetFlow reads both
		/// _automation.TestMode and DataSet, so the base constructor must already have made DataSet
		/// available here.
		/// </summary>
		public Test_TimeSeekers(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector)
			: base(dependencies)
		{
			_automationDetector = automationDetector;
			_automation = auto;
			_logger = dependencies.Logger;
			_automation.SetupAutomation(this);
			SetFlow();
		}

		/// <summary>
		/// Builds the ordered list of states expected at interaction 0, as strings such as "12.0".
		/// Every group starts 1,2,3,4,5 and ends with 12, or with 12 then 13 for DataSet 30. Extra
		/// states are added only for certain DataSet values. A DataSet outside 1–41 adds nothing.
		/// </summary>
		private void SetFlow()
		{
			// In all-pass mode, state 6 is never listed, since no wrong word is dropped. The base
			// flow is 1,2,3,4,5,7,8,10,12.
			if (_automation.TestMode == TestModes.ShortTestAllPass)
			{
			    if (DataSet == 1 || DataSet == 2)
			    {
			        // Main StateManager flow
			        _automation.Flow.Add($"{1}.0");
                    _automation.Flow.Add($"{2}.0");
                    _automation.Flow.Add($"{3}.0");
                    _automation.Flow.Add($"{4}.0");
                    _automation.Flow.Add($"{5}.0");
                    _automation.Flow.Add($"{7}.0");
                    _automation.Flow.Add($"{8}.0");
                    _automation.Flow.Add($"{10}.0");
                    _automation.Flow.Add($"{12}.0");
			    }

                // DataSet 3, like 35, 37 and 39–41, also expects state 11 between 10 and 12.
                if (DataSet == 3)
                {
                    // Main StateManager flow
                    _automation.Flow.Add($"{1}.0");
                    _automation.Flow.Add($"{2}.0");
                    _automation.Flow.Add($"{3}.0");
                    _automation.Flow.Add($"{4}.0");
                    _automation.Flow.Add($"{5}.0");
                    _automation.Flow.Add($"{7}.0");
                    _automation.Flow.Add($"{8}.0");
                    _automation.Flow.Add($"{10}.0");
                    _automation.Flow.Add($"{11}.0");
                    _automation.Flow.Add($"{12}.0");
                }

                if (DataSet >= 4 && DataSet <= 12)
                {
                    // Main StateManager flow
                    _automation.Flow.Add($"{1}.0");
                    _automation.Flow.Add($"{2}.0");
                    _automation.Flow.Add($"{3}.0");
                    _automation.Flow.Add($"{4}.0");
                    _automation.Flow.Add($"{5}.0");
                    _automation.Flow.Add($"{7}.0");
                    _automation.Flow.Add($"{8}.0");
                    _automation.Flow.Add($"{10}.0");
                    _automation.Flow.Add($"{12}.0");
                }

                // DataSets 13–15 expect both state 9 and state 11 in addition to the base flow.
                if (DataSet >= 13 && DataSet <= 15)
                {
                    // Main StateManager flow
                    _automation.Flow.Add($"{1}.0");
                    _automation.Flow.Add($"{2}.0");
                    _automation.Flow.Add($"{3}.0");
                    _automation.Flow.Add($"{4}.0");
                    _automation.Flow.Add($"{5}.0");
                    _automation.Flow.Add($"{7}.0");
                    _automation.Flow.Add($"{8}.0");
                    _automation.Flow.Add($"{9}.0");
                    _automation.Flow.Add($"{10}.0");
                    _automation.Flow.Add($"{11}.0");
                    _automation.Flow.Add($"{12}.0");
                }

                // DataSet 16 expects state 9 but not state 11.
                if (DataSet == 16)
                {
                    // Main StateManager flow
                    _automation.Flow.Add($"{1}.0");
                    _automation.Flow.Add($"{2}.0");
                    _automation.Flow.Add($"{3}.0");
                    _automation.Flow.Add($"{4}.0");
                    _automation.Flow.Add($"{5}.0");
                    _automation.Flow.Add($"{7}.0");
                    _automation.Flow.Add($"{8}.0");
                    _automation.Flow.Add($"{9}.0");
                    _automation.Flow.Add($"{10}.0");
                    _automation.Flow.Add($"{12}.0");
                }

			    if (DataSet >= 17 && DataSet <= 29)
			    {
			        // Main StateManager flow
                    _automation.Flow.Add($"{1}.0");
                    _automation.Flow.Add($"{2}.0");
                    _automation.Flow.Add($"{3}.0");
                    _automation.Flow.Add($"{4}.0");
                    _automation.Flow.Add($"{5}.0");
                    _automation.Flow.Add($"{7}.0");
                    _automation.Flow.Add($"{8}.0");
                    _automation.Flow.Add($"{10}.0");
                    _automation.Flow.Add($"{12}.0");
			    }

            
                // DataSet 30 alone continues to state 13. That is where State13 posts its final
                // result, in place of State12.
                if (DataSet == 30)
                {
                    // Main StateManager flow
                    _automation.Flow.Add($"{1}.0");
                    _automation.Flow.Add($"{2}.0");
                    _automation.Flow.Add($"{3}.0");
                    _automation.Flow.Add($"{4}.0");
                    _automation.Flow.Add($"{5}.0");
                    _automation.Flow.Add($"{7}.0");
                    _automation.Flow.Add($"{8}.0");
                    _automation.Flow.Add($"{10}.0");
                    _automation.Flow.Add($"{12}.0");
                    _automation.Flow.Add($"{13}.0");
                }

                if (DataSet >= 31 && DataSet <= 34)
                {
                    // Main StateManager flow
                    _automation.Flow.Add($"{1}.0");
                    _automation.Flow.Add($"{2}.0");
                    _automation.Flow.Add($"{3}.0");
                    _automation.Flow.Add($"{4}.0");
                    _automation.Flow.Add($"{5}.0");
                    _automation.Flow.Add($"{7}.0");
                    _automation.Flow.Add($"{8}.0");
                    _automation.Flow.Add($"{10}.0");
                    _automation.Flow.Add($"{12}.0");
                }

                if (DataSet == 35)
                {
                    // Main StateManager flow
                    _automation.Flow.Add($"{1}.0");
                    _automation.Flow.Add($"{2}.0");
                    _automation.Flow.Add($"{3}.0");
                    _automation.Flow.Add($"{4}.0");
                    _automation.Flow.Add($"{5}.0");
                    _automation.Flow.Add($"{7}.0");
                    _automation.Flow.Add($"{8}.0");
                    _automation.Flow.Add($"{10}.0");
                    _automation.Flow.Add($"{11}.0");
                    _automation.Flow.Add($"{12}.0");
                }

                if (DataSet == 36)
                {
                    // Main StateManager flow
                    _automation.Flow.Add($"{1}.0");
                    _automation.Flow.Add($"{2}.0");
                    _automation.Flow.Add($"{3}.0");
                    _automation.Flow.Add($"{4}.0");
                    _automation.Flow.Add($"{5}.0");
                    _automation.Flow.Add($"{7}.0");
                    _automation.Flow.Add($"{8}.0");
                    _automation.Flow.Add($"{10}.0");
                    _automation.Flow.Add($"{12}.0");
                }

                if (DataSet == 37)
                {
                    // Main StateManager flow
                    _automation.Flow.Add($"{1}.0");
                    _automation.Flow.Add($"{2}.0");
                    _automation.Flow.Add($"{3}.0");
                    _automation.Flow.Add($"{4}.0");
                    _automation.Flow.Add($"{5}.0");
                    _automation.Flow.Add($"{7}.0");
                    _automation.Flow.Add($"{8}.0");
                    _automation.Flow.Add($"{10}.0");
                    _automation.Flow.Add($"{11}.0");
                    _automation.Flow.Add($"{12}.0");
                }

                if (DataSet == 38)
                {
                    // Main StateManager flow
                    _automation.Flow.Add($"{1}.0");
                    _automation.Flow.Add($"{2}.0");
                    _automation.Flow.Add($"{3}.0");
                    _automation.Flow.Add($"{4}.0");
                    _automation.Flow.Add($"{5}.0");
                    _automation.Flow.Add($"{7}.0");
                    _automation.Flow.Add($"{8}.0");
                    _automation.Flow.Add($"{10}.0");
                    _automation.Flow.Add($"{12}.0");
                }

                if (DataSet >= 39 && DataSet <= 41)
                {
                    // Main StateManager flow
                    _automation.Flow.Add($"{1}.0");
                    _automation.Flow.Add($"{2}.0");
                    _automation.Flow.Add($"{3}.0");
                    _automation.Flow.Add($"{4}.0");
                    _automation.Flow.Add($"{5}.0");
                    _automation.Flow.Add($"{7}.0");
                    _automation.Flow.Add($"{8}.0");
                    _automation.Flow.Add($"{10}.0");
                    _automation.Flow.Add($"{11}.0");
                    _automation.Flow.Add($"{12}.0");
                }
			}

			// All-fail mode inserts state 6 after state 5 in every group, because the first drop
			// is deliberately wrong. Otherwise it mirrors the pass lists, except for DataSet 30.
			if (_automation.TestMode == TestModes.ShortTestAllFail)
			{
                if (DataSet == 1 || DataSet == 2)
                {
                    // Main StateManager flow
                    _automation.Flow.Add($"{1}.0");
                    _automation.Flow.Add($"{2}.0");
                    _automation.Flow.Add($"{3}.0");
                    _automation.Flow.Add($"{4}.0");
                    _automation.Flow.Add($"{5}.0");
                    _automation.Flow.Add($"{6}.0");
                    _automation.Flow.Add($"{7}.0");
                    _automation.Flow.Add($"{8}.0");
                    _automation.Flow.Add($"{10}.0");
                    _automation.Flow.Add($"{12}.0");
                }

			    if (DataSet == 3)
			    {
			        // Main StateManager flow
			        _automation.Flow.Add($"{1}.0");
			        _automation.Flow.Add($"{2}.0");
			        _automation.Flow.Add($"{3}.0");
			        _automation.Flow.Add($"{4}.0");
			        _automation.Flow.Add($"{5}.0");
			        _automation.Flow.Add($"{6}.0");
			        _automation.Flow.Add($"{7}.0");
			        _automation.Flow.Add($"{8}.0");
			        _automation.Flow.Add($"{10}.0");
			        _automation.Flow.Add($"{11}.0");
			        _automation.Flow.Add($"{12}.0");
			    }

			    if (DataSet >= 4 && DataSet <= 12)
			    {
			        // Main StateManager flow
			        _automation.Flow.Add($"{1}.0");
			        _automation.Flow.Add($"{2}.0");
			        _automation.Flow.Add($"{3}.0");
			        _automation.Flow.Add($"{4}.0");
			        _automation.Flow.Add($"{5}.0");
			        _automation.Flow.Add($"{6}.0");
			        _automation.Flow.Add($"{7}.0");
			        _automation.Flow.Add($"{8}.0");
			        _automation.Flow.Add($"{10}.0");
			        _automation.Flow.Add($"{12}.0");
			    }

			    if (DataSet >= 13 && DataSet <= 15)

			    {
			        // Main StateManager flow
			        _automation.Flow.Add($"{1}.0");
			        _automation.Flow.Add($"{2}.0");
			        _automation.Flow.Add($"{3}.0");
			        _automation.Flow.Add($"{4}.0");
			        _automation.Flow.Add($"{5}.0");
			        _automation.Flow.Add($"{6}.0");
			        _automation.Flow.Add($"{7}.0");
			        _automation.Flow.Add($"{8}.0");
			        _automation.Flow.Add($"{9}.0");
			        _automation.Flow.Add($"{10}.0");
			        _automation.Flow.Add($"{11}.0");
			        _automation.Flow.Add($"{12}.0");
			    }

			    if (DataSet == 16)
			    {
			        // Main StateManager flow
			        _automation.Flow.Add($"{1}.0");
			        _automation.Flow.Add($"{2}.0");
			        _automation.Flow.Add($"{3}.0");
			        _automation.Flow.Add($"{4}.0");
			        _automation.Flow.Add($"{5}.0");
			        _automation.Flow.Add($"{6}.0");
			        _automation.Flow.Add($"{7}.0");
			        _automation.Flow.Add($"{8}.0");
			        _automation.Flow.Add($"{9}.0");
			        _automation.Flow.Add($"{10}.0");
			        _automation.Flow.Add($"{12}.0");
			    }

			    if (DataSet >= 17 && DataSet <= 29)
			    {
			        // Main StateManager flow
			        _automation.Flow.Add($"{1}.0");
			        _automation.Flow.Add($"{2}.0");
			        _automation.Flow.Add($"{3}.0");
			        _automation.Flow.Add($"{4}.0");
			        _automation.Flow.Add($"{5}.0");
			        _automation.Flow.Add($"{6}.0");
			        _automation.Flow.Add($"{7}.0");
			        _automation.Flow.Add($"{8}.0");
			        _automation.Flow.Add($"{10}.0");
			        _automation.Flow.Add($"{12}.0");
			    }

                // In fail mode DataSet 30 also lists states 9 and 11, which its all-pass list does
                // not include.
                if (DataSet == 30)
                {
                    // Main StateManager flow
                    _automation.Flow.Add($"{1}.0");
                    _automation.Flow.Add($"{2}.0");
                    _automation.Flow.Add($"{3}.0");
                    _automation.Flow.Add($"{4}.0");
                    _automation.Flow.Add($"{5}.0");
                    _automation.Flow.Add($"{6}.0");
                    _automation.Flow.Add($"{7}.0");
                    _automation.Flow.Add($"{8}.0");
                    _automation.Flow.Add($"{9}.0");
                    _automation.Flow.Add($"{10}.0");
                    _automation.Flow.Add($"{11}.0");
                    _automation.Flow.Add($"{12}.0");
                    _automation.Flow.Add($"{13}.0");
                }

                if (DataSet >= 31 && DataSet <= 34)
                {
                    // Main StateManager flow
                    _automation.Flow.Add($"{1}.0");
                    _automation.Flow.Add($"{2}.0");
                    _automation.Flow.Add($"{3}.0");
                    _automation.Flow.Add($"{4}.0");
                    _automation.Flow.Add($"{5}.0");
                    _automation.Flow.Add($"{6}.0");
                    _automation.Flow.Add($"{7}.0");
                    _automation.Flow.Add($"{8}.0");
                    _automation.Flow.Add($"{10}.0");
                    _automation.Flow.Add($"{12}.0");
                }

                if (DataSet == 35)
			    {
			        // Main StateManager flow
			        _automation.Flow.Add($"{1}.0");
			        _automation.Flow.Add($"{2}.0");
			        _automation.Flow.Add($"{3}.0");
			        _automation.Flow.Add($"{4}.0");
			        _automation.Flow.Add($"{5}.0");
			        _automation.Flow.Add($"{6}.0");
			        _automation.Flow.Add($"{7}.0");
			        _automation.Flow.Add($"{8}.0");
			        _automation.Flow.Add($"{10}.0");
			        _automation.Flow.Add($"{11}.0");
			        _automation.Flow.Add($"{12}.0");
			    }

			    if (DataSet == 36)
			    {
			        // Main StateManager flow
			        _automation.Flow.Add($"{1}.0");
			        _automation.Flow.Add($"{2}.0");
			        _automation.Flow.Add($"{3}.0");
			        _automation.Flow.Add($"{4}.0");
			        _automation.Flow.Add($"{5}.0");
			        _automation.Flow.Add($"{6}.0");
			        _automation.Flow.Add($"{7}.0");
			        _automation.Flow.Add($"{8}.0");
			        _automation.Flow.Add($"{10}.0");
			        _automation.Flow.Add($"{12}.0");
			    }

			    if (DataSet == 37)
			    {
			        // Main StateManager flow
			        _automation.Flow.Add($"{1}.0");
			        _automation.Flow.Add($"{2}.0");
			        _automation.Flow.Add($"{3}.0");
			        _automation.Flow.Add($"{4}.0");
			        _automation.Flow.Add($"{5}.0");
			        _automation.Flow.Add($"{6}.0");
			        _automation.Flow.Add($"{7}.0");
			        _automation.Flow.Add($"{8}.0");
			        _automation.Flow.Add($"{10}.0");
			        _automation.Flow.Add($"{11}.0");
			        _automation.Flow.Add($"{12}.0");
			    }

			    if (DataSet == 38)
			    {
			        // Main StateManager flow
			        _automation.Flow.Add($"{1}.0");
			        _automation.Flow.Add($"{2}.0");
			        _automation.Flow.Add($"{3}.0");
			        _automation.Flow.Add($"{4}.0");
			        _automation.Flow.Add($"{5}.0");
			        _automation.Flow.Add($"{6}.0");
			        _automation.Flow.Add($"{7}.0");
			        _automation.Flow.Add($"{8}.0");
			        _automation.Flow.Add($"{10}.0");
			        _automation.Flow.Add($"{12}.0");
			    }

			    if (DataSet >= 39 && DataSet <= 41)
			    {
			        // Main StateManager flow
			        _automation.Flow.Add($"{1}.0");
			        _automation.Flow.Add($"{2}.0");
			        _automation.Flow.Add($"{3}.0");
			        _automation.Flow.Add($"{4}.0");
			        _automation.Flow.Add($"{5}.0");
			        _automation.Flow.Add($"{6}.0");
			        _automation.Flow.Add($"{7}.0");
			        _automation.Flow.Add($"{8}.0");
			        _automation.Flow.Add($"{10}.0");
			        _automation.Flow.Add($"{11}.0");
			        _automation.Flow.Add($"{12}.0");
			    }
			}
		}

		/// <summary>
		/// Each full state wrapper follows the same order. First it may end the activity. Then it
		/// captures the interaction, runs the base state and logs its exceptions as activity
		/// errors. Only after that does the automation act on the captured interaction, with any
		/// exception there logged as an automation error.
		/// </summary>
		[State(1)]
		public void State1()
		{
			// When the automation says the activity should end, LetsGo runs and the base state is
			// skipped entirely for this call.
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				// Captured before the base call, so the switch below acts on the interaction this
				// call entered with.
				_currentInteraction = StateManager.Interaction;
				// The inner try keeps a failure in the activity's own code apart from a failure in
				// the automation steps. Each is logged through a different call, and the switch
				// still runs after an activity error.
				try
				{
					base.IntroState();
				}
				catch (Exception exc)
				{
					_automation.LogActivityError(exc, StateManager.State, StateManager.Interaction);
				}

                switch (_currentInteraction)
                {
                    // answerCorrect is fixed here, at the start of the activity, before any word
                    // is chosen in State5.
                    case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
	                    if (_automation.TestMode == TestModes.ShortTestAllPass)
	                    {
	                        answerCorrect = true;
	                    }
	                    if (_automation.TestMode == TestModes.ShortTestAllFail)
	                    {
	                        answerCorrect = false;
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
		/// Runs the story-reading state. It verifies flow on entry and, at interaction 8, presses
		/// and releases the story's next-page button.
		/// </summary>
		[State(2)]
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
					base.ReadAStory();
				}
				catch (Exception exc)
				{
					_automation.LogActivityError(exc, StateManager.State, StateManager.Interaction);
				}

                switch (_currentInteraction)
                {
                    case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // ClickPic works over two calls. The first press happens on one entry, and the
                    // release happens on a later entry while the click is still being processed.
                    case 8:
                        ClickPic(test_storyNextPageButton);
                        break;
                }
			}
			catch (Exception exception)
			{
				_automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
			}
		}

		/// <summary>
		/// For these states the base method is handed to EmptyAutomationState together with the
		/// current state and interaction. This class adds no actions of its own for them.
		/// </summary>
		[State(3)]
		public void State3()
		{
			_automation.EmptyAutomationState(FillInTheBlank, StateManager.State, StateManager.Interaction);
		}

		[State(4)]
		public void State4()
		{
			_automation.EmptyAutomationState(ReadLine, StateManager.State, StateManager.Interaction);
		}

		/// <summary>
		/// Runs the word-choosing state. At interaction 3 it drives the drag of a word button
		/// toward the current sentence's blank.
		/// </summary>
		[State(5)]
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
					base.ChooseAWord();
				}
				catch (Exception exc)
				{
					_automation.LogActivityError(exc, StateManager.State, StateManager.Interaction);
				}

                switch (_currentInteraction)
                {
                    case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // SelectIGraphic may need several calls to finish one drag, since each call
                    // either starts the click or walks the pointer further.
                    case 3:
                        SelectIGraphic();
                        break;
                }
			}
			catch (Exception exception)
			{
				_automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
			}
		}

		/// <summary>
		/// Reached after a wrong drop. Interaction 5 rolls back the drop count, and interaction 6
		/// redoes the drag with the correct word.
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
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.IncorrectWord();
				}
				catch (Exception exc)
				{
					_automation.LogActivityError(exc, StateManager.State, StateManager.Interaction);
				}

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // currentAnswer is still true here only if the last drop was the correct
                        // word. That means the activity entered IncorrectWord after a right
                        // answer.
                        if (currentAnswer == true)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - In InCorrect Answer state, when the correct answer was given!");
                            _passed = false;
                        }
                        break;
                    // The wrong drop counted as a completed drop in SelectIGraphic, so this undoes
                    // it. For example, a wrong drop on sentence 0 raises _timesThrough to 1, this
                    // lowers it back to 0, and the retry at interaction 6 targets sentence 0
                    // again.
                    case 5:
                        _timesThrough--;
			            break;
			        // In state 6 SelectIGraphic skips the wrong-word branch and sets currentAnswer
			        // true, so the retry drops the correct word.
			        case 6:
                        SelectIGraphic();
                        break;
                }
			}
			catch (Exception exception)
			{
				_automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
			}
		}

		/// <summary>
		/// Reached after a correct drop. It flags the run as failed if the last drop recorded by
		/// SelectIGraphic was the wrong word.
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
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.CorrectWord();
				}
				catch (Exception exc)
				{
					_automation.LogActivityError(exc, StateManager.State, StateManager.Interaction);
				}

                switch (_currentInteraction)
                {
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // currentAnswer false means the wrong word was dropped last, yet the
                        // activity reports a correct answer.
                        if (currentAnswer == false)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - In Correct Answer state, when the incorrect answer was given!");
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

		[State(8)]
		public void State8()
		{
			_automation.EmptyAutomationState(DirectingToNotice, StateManager.State, StateManager.Interaction);
		}
		[State(9)]
		public void State9()
		{
			_automation.EmptyAutomationState(AnimateFirstText, StateManager.State, StateManager.Interaction);
		}
		[State(10)]
		public void State10()
		{
			_automation.EmptyAutomationState(SecondNoticeState, StateManager.State, StateManager.Interaction);
		}
		[State(11)]
		public void State11()
		{
			_automation.EmptyAutomationState(AnimateSecondTexts, StateManager.State, StateManager.Interaction);
		}

		/// <summary>
		/// Runs the closing state. Interaction 6 checks that every sentence got a drop, and
		/// interaction 7 posts the final result for every DataSet except 30.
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
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.DirectingToNoticeEnd();
				}
				catch (Exception exc)
				{
					_automation.LogActivityError(exc, StateManager.State, StateManager.Interaction);
				}

                switch (_currentInteraction)
                {
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;

                    case 6:
						// Each sentence needs one counted drop, with wrong drops already rolled
						// back in state 6. With 3 blank sentences, _timesThrough must be 3 here; a
						// value of 2 fails the run.
						if (_timesThrough != test_blankSentences.Count)
						{
							_logger.Error("**AUTOMATION TEST FAILED** - (" + test_blankSentences.Count + ") word to sentence " +
							              "drops exptected, but only (" + _timesThrough + ") were done!");
							_passed = false;
						}
						break;
						
                    // Posting happens only once. VerifyFlowAtEnd combines the flow check with
                    // _passed before the result is sent.
                    case 7:
                        // DataSet 30 still has state 13 in its expected flow, so its result is
                        // posted there rather than here.
                        if (DataSet != 30)
                        {
                            if (!_posted)
                            {
                                // Verify the correct order, of all the States, that were hit during this Activity
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                _posted = true;
                                _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);
                                _automation.PostFinalResult(_passed);
                            }
                            else
                            {
                                // Once the result has been posted, any later pass through this
                                // interaction hands control to AutomationLetsGo instead of posting
                                // again.
                                _automation.AutomationLetsGo(this);
                            }
                        }
                        else
                        {
                            // Move on to the next Interaction, manually.
                            OnMoveOnButton();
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
		/// Runs the base PronounsVideo state. Only DataSet 30's flow includes this state.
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
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.PronounsVideo();
                }
                catch (Exception exc)
                {
                    _automation.LogActivityError(exc, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 4:
                        // This is the final-result post for data set 30 only. Like State 12, it
                        // calls VerifyFlowAtEnd.
                        if (!_posted)
                        {
                            // Verify the correct order, of all the States, that were hit during this Activity
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            // A second entry at interaction 4 after posting goes to
                            // AutomationLetsGo instead, the same way as in State12.
                            _logger.Info("Automation PostFinalResult - _passed = (" + _passed + ")");
                            _automation.PostFinalResult(_passed);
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

		//*********************************************************************
		//  Helper Methods
		//*********************************************************************
		/// <summary>
		/// Clicks on an IGraphic, and releases.
		/// </summary>
		private bool ClickPic(ISprite IGraphic, bool centered = true)
		{
			// Two-phase click. If no click is in progress, it presses on the sprite and returns
			// false. If a click is still being processed, it releases the button and returns true.
			// A full click therefore needs two calls.
			if (!_automation.Controller.IsProcessingClick)
			{
				_automation.Controller.ClickOnSprite(IGraphic, centered);
				return false;
			}
			_automation.Controller.ReleaseMouseButton();	// Release
			return true;
		}

		/// <summary>
		/// True when the most recent drop was the correct word. State6 and State7 read it at
		/// interaction 0 to check that the activity judged the drop as the automation intended.
		/// </summary>
		bool currentAnswer = true;
	    /// <summary>
	    /// Index of the next sentence in test_blankSentences to fill. It is incremented after each
	    /// finished drag and decremented in state 6 after a wrong one.
	    /// </summary>
	    private int _timesThrough;
        /// <summary>
        /// Pointer position during a drag. It is set to the dragged sprite's center at the press,
        /// then advanced in place by WalkToPoint through the ref argument.
        /// </summary>
        private Point _BeginPoint = new Point();
        /// <summary>
        /// Guards the final post so PostFinalResult is called at most once per run.
        /// </summary>
        private bool _posted;

        /// <summary>
        /// Chooses a word button for the current sentence and drags it to that sentence's blank
        /// over repeated calls. It counts the drop once the drag ends with a release.
        /// </summary>
        private void SelectIGraphic()
		{
            // Once every sentence has a counted drop, further calls do nothing.
            if (_timesThrough < test_blankSentences.Count)
            {
                // Types of Buttons
                var blstno = test_blankSentences[_timesThrough];
                blstno = test_blankSentences[_timesThrough];

                string CorrectAnswer = blstno.CorrectWord;

                // Get the correct RandomizedList
                for (int i = 0; i < test_blankButtons.Count; i++)
                {
                    // Only non-grayed buttons are considered, and the first match wins. If no
                    // button matches, _selectIGraphicIndex keeps its previous value.
                    if ((test_blankButtons[i]).Word == CorrectAnswer &&
                        ((IGrayable)(test_blankButtons[i]).Button).IsGrayed == false)
                    {
                        // Found it!
                        _selectIGraphicIndex = i;
                        break;
                    }
                }

                // In IncorrectWord the retry must be correct, so the correct button found above is
                // used whatever the test mode.
                if (StateManager.State == 6)
                {
                    currentAnswer = true;
                }
					
                // If this is IncorrectWord then get an incorrect choice from the same list
                if (StateManager.State != 6 && answerCorrect == false)
                {
                    // Only in all-fail mode outside state 6: the first non-grayed button with a
                    // different word replaces the correct choice, and the drop is marked wrong.
                    for (int i = 0; i < test_blankButtons.Count; i++)
                    {
                        if ((test_blankButtons[i]).Word != CorrectAnswer && ((IGrayable)(test_blankButtons[i]).Button).IsGrayed == false)
                        {
                            // Found it!
                            _selectIGraphicIndex = i;
                            break;
                        }
                    }
                    currentAnswer = false;
                }

                // The index is re-evaluated on every call, but the grayed checks and _timesThrough
                // keep it on the same button while one drag is in progress.
                if (ClickAndWalkIGraphic(test_blankButtons[_selectIGraphicIndex].Button, blstno.BlankCenterLocation))
                {
                    _timesThrough++;
                }
            }
		}

		/// <summary>
		/// Clicks on an IGraphic, and releases.
		/// </summary>
		private bool ClickAndWalkIGraphic(ISprite IGraphicToMove, Point DestinationPoint)
		{
			// Drags a sprite to a point over repeated calls. The first call, with no click in
			// progress, presses on the sprite and returns false. Later calls walk the pointer
			// toward the destination and return true only on the call that arrives and releases.
			if (!_automation.Controller.IsProcessingClick)
			{
                _logger.Info("                 @@@@@@@@@@@@@@@@ Selecting (" + test_blankButtons[_selectIGraphicIndex].Text.GetText() + "), _selectIGraphicIndex = " + _selectIGraphicIndex + ", _timesThrough = " + _timesThrough + ", to Move to Sentence.");
				_automation.Controller.ClickOnSprite(IGraphicToMove);
                // The walk starts from the sprite's center. For example, a sprite at (100, 200)
                // that is 80 wide and 40 tall gives a start point of (140, 220).
                _BeginPoint.X = IGraphicToMove.Location.X + (IGraphicToMove.Width / 2d);
                _BeginPoint.Y = IGraphicToMove.Location.Y + (IGraphicToMove.Height / 2d);
			}
			else
			{
			    // The factor passed to WalkToPoint is 8 when the automation detector reports GUI
			    // mode and 1 otherwise.
			    float factor = 8f;
                if (_automationDetector.IsGUIMode == false)
                {
                    factor = 1f;
                }
				// _BeginPoint is passed by ref so each call continues from where the previous
				// call's walk stopped.
				if (_automation.Controller.WalkToPoint(ref _BeginPoint, DestinationPoint, factor))
				{
					_logger.Info("@@@@ DEBUG @@@@ - MOUSE Release after WalkToPoint "+DestinationPoint);
					_automation.Controller.ReleaseMouseButton();	// Release
					return true;
				}
			}
			// Reached after the initial press and after every walk step that has not yet arrived,
			// so the caller keeps calling until true.
			return false;
		}
	}
}
