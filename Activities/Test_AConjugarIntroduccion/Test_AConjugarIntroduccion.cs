/*
 * Runs the conjugation-introduction activity under automation. It subclasses the activity and
 * hides each state handler with a wrapper. Each wrapper first lets the activity run its own
 * handler, then performs scripted clicks or key presses at chosen interactions. The constructor
 * registers the expected sequence of "state.interaction" keys in the automation flow, with the
 * letter and highlight states chosen by test mode, and every wrapper reports its state to
 * VerifyFlow at interaction 0. Scripted input in the highlighter review and typing states sets
 * expectation flags, which the CorrectLetter, IncorrectLetter and HighlightIncorrect handlers
 * later compare against, clearing _passed on a mismatch. At End, interaction 2 checks the flow,
 * posts the result once and afterwards hands control back through AutomationLetsGo; any activity
 * or script exception posts a failing result.
 */
using System;
using Imagine.Activities.AConjugarIntroduccion;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Attributes;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Enum.Automation;

namespace Imagine.Activities.Test_AConjugarIntroduccion
{
	/// <summary>
	/// The code below branches on _automation.TestMode: MarkerPress drives correct answers, while
	/// KeyboardPress and ExplicitComparison drive wrong ones, and the flow registration follows the
	/// same split.
	/// </summary>
	[AutomationActivityTest]
	[AutomationMode(TestModes.MarkerPress, Language.Spanish, true)]
	[AutomationMode(TestModes.KeyboardPress, Language.Spanish, true)]
	[AutomationMode(TestModes.ExplicitComparison, false)]
	public class Test_AConjugarIntroduccion:AConjugarIntroduccion.AConjugarIntroduccion
	{
		private readonly IAutomation _automation;
		private readonly IAutomationDetector _automationDetector;
		private readonly ILogger _logger;
		/// <summary>
		/// Set once the final result is posted at End interaction 2, so the result is posted a
		/// single time; later calls at that interaction go to AutomationLetsGo instead.
		/// </summary>
		bool posted;
		private bool _markerClicked;

		/// <summary>
		/// Reference time for the 750 ms waits in SelectingWordParts; first taken at construction
		/// and reset after each mouse release there.
		/// </summary>
		private DateTime _startTime;
		/// <summary>
		/// Clock used both for the start time and for every interval check, so all timing follows
		/// the injected IDateTime.
		/// </summary>
		private readonly IDateTime _dateTime;

		#region Automation Overrides

		/// <summary>
		/// True means a visit to HighlightIncorrect counts as a failure; SelectingWordParts sets it
		/// from the test mode just before the done click.
		/// </summary>
		private bool _correctAnswerExpected = true;
		/// <summary>
		/// Set by TypeOrPressChar before each letter is sent; CorrectLetter fails the run when it
		/// is false and IncorrectLetter fails it when it is true.
		/// </summary>
		private bool _expectedCorrectLetter = true;
		/// <summary>
		/// Overwritten from StateManager.Interaction at the start of every state wrapper; it is -1
		/// only before the first state runs.
		/// </summary>
		private int _currentInteraction = -1;
		/// <summary>
		/// Running verdict: starts true, is cleared only by the mismatch checks, and is passed
		/// through VerifyFlowAtEnd at End before posting.
		/// </summary>
		private bool _passed = true;
		/// <summary>
		/// Last character sent or clicked, kept so the mismatch messages can show what was typed
		/// next to the expected letter.
		/// </summary>
		private char charToType = 'x';

		#endregion

		public Test_AConjugarIntroduccion(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IAutomationDetector automationDetector)
			: base(dependencies)
		{
			_automation = auto;
			_automationDetector = automationDetector;
			_logger = dependencies.Logger;
			_dateTime = dateTime;
			_startTime = _dateTime.Now;

			// Hands this activity to the automation before its step counter and flow table are
			// configured below.
			_automation.SetupAutomation(this);

			// Step counter that SelectingWordParts walks from 0 to 5 and resets to 0.
			_automation.State = 0;
			// Each flow key joins a state constant and an interaction with a dot and starts as
			// false; for a state constant S the key is "S.0", the same pair each wrapper passes to
			// VerifyFlow at interaction 0.
			_automation.Flow.Add(string.Format("{0}.{1}", Intro, 0), false);
			_automation.Flow.Add(string.Format("{0}.{1}", IntroVideo, 0), false);
			_automation.Flow.Add(string.Format("{0}.{1}", IntroduceConjugations, 0), false);
			_automation.Flow.Add(string.Format("{0}.{1}", TeachConjugations, 0), false);
			_automation.Flow.Add(string.Format("{0}.{1}", ReviewConjugationsHighlighter, 0), false);
			_automation.Flow.Add(string.Format("{0}.{1}", ReviewConjugationsKeyBoard, 0), false);
			
			_automation.Flow.Add(string.Format("{0}.{1}", WaitingToType, 0), false);
			// Only MarkerPress, which types correct letters, expects CorrectLetter; the other two
			// modes type wrong letters and expect IncorrectLetter instead.
			if(_automation.TestMode == TestModes.MarkerPress) _automation.Flow.Add(string.Format("{0}.{1}", CorrectLetter, 0), false);
			if(_automation.TestMode == TestModes.KeyboardPress || _automation.TestMode == TestModes.ExplicitComparison) _automation.Flow.Add(string.Format("{0}.{1}", IncorrectLetter, 0), false);
			_automation.Flow.Add(string.Format("{0}.{1}", NextWordToType, 0), false);
			_automation.Flow.Add(string.Format("{0}.{1}", End, 0), false);

			// In the non-MarkerPress modes the word-part clicks pick index 0 sprites and
			// _correctAnswerExpected becomes false, so HighlightIncorrect is registered only for
			// those modes.
			if(_automation.TestMode == TestModes.KeyboardPress || _automation.TestMode == TestModes.ExplicitComparison) _automation.Flow.Add(string.Format("{0}.{1}", HighlightIncorrect, 0), false);
		}

		#region Base State Methods

		[State(Intro)]
		new public void Intro_State()
		{
			// When the automation reports the activity should finish, LetsGo is called and
			// everything else is skipped, including the activity's own state handler.
			if(_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				// Captured before the base handler runs, so the switch below acts on the
				// interaction current at entry even if the base call moves it on.
				_currentInteraction = StateManager.Interaction;
				try
				{
					// The activity's own handler runs first; any scripted input in the switch
					// follows on the same call.
					base.Intro_State();
				}
				catch (Exception baseException)
				{   //In this inner try { } we will handle errors that are from the Product 
					// A product exception is logged and fails the run, but execution continues
					// into the switch below; placeholders {1} and {2} print state and interaction
					// before the message in {0}.
					_logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",
					                            baseException.Message,
					                            StateManager.State,
					                            StateManager.Interaction));
					_logger.Error(baseException.StackTrace);

					_automation.PostFinalResult(false); //This will cause the Test to Fail
				}

				#region KeyboardPress

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					// Alternates across calls: a call that finds a click in progress only releases
					// the left button, and the next call clicks the TV button, so each press is
					// released on a later call.
					case 7:
						if(_automation.Controller.IsProcessingClick)
						{
							_automation.Controller.ReleaseMouseButton(MouseButtons.Left);
							return;
						}
						_logger.Info("              @@@@@@@@@@@  2 BellyButton Press  @@@@@@@@@@@");
						_automation.Controller.ClickOnSprite(test_introTVButton);
						break;
				}

				#endregion //KeyboardPress
			}
			catch (Exception scriptException)
			{
				// The outer catch covers failures in the script part, such as VerifyFlow or
				// controller calls; {3} prints the automation step before the message in {2}.
				_logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
				                            StateManager.State,
				                            StateManager.Interaction,
				                            scriptException.Message,
				                            _automation.State));
				_logger.Error(scriptException.StackTrace);

				_automation.PostFinalResult(false);	//This will cause the Test to Fail
			}
		}

		[State(IntroVideo)]
		new public void IntroVideo_State()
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
					// Same wrapper shape as Intro_State: end check, base handler inside its own
					// try, then the interaction switch.
					base.IntroVideo_State();
				}
				catch (Exception baseException)
				{   //In this inner try { } we will handle errors that are from the Product 
					_logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",
					                            baseException.Message,
					                            StateManager.State,
					                            StateManager.Interaction));
					_logger.Error(baseException.StackTrace);		

					_automation.PostFinalResult(false);		//This will cause the Test to Fail
				}

				#region KeyboardPress

				// This state gets no scripted input; only the flow check at interaction 0 runs.
				switch (_currentInteraction)
				{

					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;

				}

				#endregion //KeyboardPress
			}
			catch (Exception scriptException)
			{
				_logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
				                            StateManager.State,
				                            StateManager.Interaction,
				                            scriptException.Message,
				                            _automation.State));
				_logger.Error(scriptException.StackTrace);

				_automation.PostFinalResult(false);	//This will cause the Test to Fail
			}
		}

		[State(IntroduceConjugations)]
		new public void IntroduceConjugations_State()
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
					base.IntroduceConjugations_State();
				}
				catch (Exception baseException)
				{   //In this inner try { } we will handle errors that are from the Product 
					_logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",
					                            baseException.Message,
					                            StateManager.State,
					                            StateManager.Interaction));
					_logger.Error(baseException.StackTrace);

					_automation.PostFinalResult(false);
				}

				#region KeyboardPress

				switch (_currentInteraction)
				{

					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;

				}

				#endregion //KeyboardPress
			}
			catch (Exception scriptException)
			{
				_logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
				                            StateManager.State,
				                            StateManager.Interaction,
				                            scriptException.Message,
				                            _automation.State));
				_logger.Error(scriptException.StackTrace);

				_automation.PostFinalResult(false);	//This will cause the Test to Fail
			}
		}

		[State(TeachConjugations)]
		new public void TeachConjugations_State()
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
					base.TeachConjugations_State();
				}
				catch (Exception baseException)
				{   //In this inner try { } we will handle errors that are from the Product 
					_logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",
					                            baseException.Message,
					                            StateManager.State,
					                            StateManager.Interaction));
					_logger.Error(baseException.StackTrace);		

					_automation.PostFinalResult(false);		//This will cause the Test to Fail
				}

				#region KeyboardPress

				switch (_currentInteraction)
				{

					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;

				}

				#endregion //KeyboardPress
			}
			catch (Exception scriptException)
			{
				_logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
				                            StateManager.State,
				                            StateManager.Interaction,
				                            scriptException.Message,
				                            _automation.State));
				_logger.Error(scriptException.StackTrace);

				_automation.PostFinalResult(false);	//This will cause the Test to Fail
			}
		}

		[State(ReviewConjugationsHighlighter)]
		new public void ReviewConjugationsHighlighter_State()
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
					base.ReviewConjugationsHighlighter_State();
				}
				catch (Exception baseException)
				{   //In this inner try { } we will handle errors that are from the Product 
					_logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",
					                            baseException.Message,
					                            StateManager.State,
					                            StateManager.Interaction));
					_logger.Error(baseException.StackTrace);		

					_automation.PostFinalResult(false);		//This will cause the Test to Fail
				}

				#region KeyboardPress

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					// Interaction 4 runs the click sequence. SelectingWordParts advances one step
					// per call using _automation.State, so this case repeats on successive calls
					// until that counter returns to 0.
					case 4:
						SelectingWordParts();
						break;
				}

				#endregion //KeyboardPress
			}
			catch (Exception scriptException)
			{
				_logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
				                            StateManager.State,
				                            StateManager.Interaction,
				                            scriptException.Message,
				                            _automation.State));
				_logger.Error(scriptException.StackTrace);

				_automation.PostFinalResult(false);	//This will cause the Test to Fail
			}
		}

		[State(ReviewConjugationsKeyBoard)]
		new public void ReviewConjugationsKeyBoard_State()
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
					base.ReviewConjugationsKeyBoard_State();
				}
				catch (Exception baseException)
				{   //In this inner try { } we will handle errors that are from the Product 
					_logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",
					                            baseException.Message,
					                            StateManager.State,
					                            StateManager.Interaction));
					_logger.Error(baseException.StackTrace);		

					_automation.PostFinalResult(false);		//This will cause the Test to Fail
				}

				#region KeyboardPress

				switch (_currentInteraction)
				{

					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
				}

				#endregion //KeyboardPress
			}
			catch (Exception scriptException)
			{
				_logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
				                            StateManager.State,
				                            StateManager.Interaction,
				                            scriptException.Message,
				                            _automation.State));
				_logger.Error(scriptException.StackTrace);

				_automation.PostFinalResult(false);	//This will cause the Test to Fail
			}
		}

		[State(WaitingToType)]
		new public void WaitingToType_State()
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
					base.WaitingToType_State();
				}
				catch (Exception baseException)
				{   //In this inner try { } we will handle errors that are from the Product 
					_logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",
					                            baseException.Message,
					                            StateManager.State,
					                            StateManager.Interaction));
					_logger.Error(baseException.StackTrace);

					_automation.PostFinalResult(false);	//This will cause the Test to Fail
				}

				#region KeyboardPress

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 1:
						// Each call at interaction 1 sends at most one character, or only releases
						// a pending click.
						TypeOrPressChar();
						break;
				}

				#endregion //KeyboardPress
			}
			catch (Exception scriptException)
			{
				_logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
				                            StateManager.State,
				                            StateManager.Interaction,
				                            scriptException.Message,
				                            _automation.State));
				_logger.Error(scriptException.StackTrace);

				_automation.PostFinalResult(false);	//This will cause the Test to Fail
			}
		}

		[State(CorrectLetter)]
		new public void CorrectLetter_State()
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
					base.CorrectLetter_State();
				}
				catch (Exception baseException)
				{   //In this inner try { } we will handle errors that are from the Product 
					_logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",
					                            baseException.Message,
					                            StateManager.State,
					                            StateManager.Interaction));
					_logger.Error(baseException.StackTrace);

					_automation.PostFinalResult(false);	//This will cause the Test to Fail
				}

				#region KeyboardPress

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);

						// Reached when the activity judged the letter correct; in the
						// non-MarkerPress modes TypeOrPressChar sent a wrong letter, so being here
						// means a wrong key was accepted.
						if (!_expectedCorrectLetter)
						{
							_logger.Error(string.Format("**AUTOMATION TEST FAILED** - In CorrectLetter Answer State when IncorrectLetter answer was expected!  Letter Expected - ({0}),  Letter Typed - ({1})", test_wordToType[test_currentLetterIndex], charToType));
							_passed = false;
						}

						break;
				}

				#endregion //KeyboardPress
			}
			catch (Exception scriptException)
			{
				_logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
				                            StateManager.State,
				                            StateManager.Interaction,
				                            scriptException.Message,
				                            _automation.State));
				_logger.Error(scriptException.StackTrace);

				_automation.PostFinalResult(false);	//This will cause the Test to Fail
			}
		}

		[State(IncorrectLetter)]
		new public void IncorrectLetter_State()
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
					base.IncorrectLetter_State();
				}
				catch (Exception baseException)
				{   //In this inner try { } we will handle errors that are from the Product 
					_logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",
					                            baseException.Message,
					                            StateManager.State,
					                            StateManager.Interaction));
					_logger.Error(baseException.StackTrace);

					_automation.PostFinalResult(false);	//This will cause the Test to Fail
				}

				#region KeyboardPress

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);

						// Mirror of the CorrectLetter check: in MarkerPress the correct letter was
						// sent, so an IncorrectLetter visit fails the run.
						if (_expectedCorrectLetter)
						{
							_logger.Error(string.Format("**AUTOMATION TEST FAILED** - In IncorrectLetter Answer State when CorrectLetter answer was expected!  Letter Expected - ({0}),  Letter Typed - ({1})", test_wordToType[test_currentLetterIndex], charToType));
							_passed = false;
						}

						break;
				}

				#endregion //KeyboardPress
			}
			catch (Exception scriptException)
			{
				_logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
				                            StateManager.State,
				                            StateManager.Interaction,
				                            scriptException.Message,
				                            _automation.State));
				_logger.Error(scriptException.StackTrace);

				_automation.PostFinalResult(false);	//This will cause the Test to Fail
			}
		}

		[State(NextWordToType)]
		new public void NextWordToType_State()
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
					base.NextWordToType_State();
				}
				catch (Exception baseException)
				{   //In this inner try { } we will handle errors that are from the Product 
					_logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",
					                            baseException.Message,
					                            StateManager.State,
					                            StateManager.Interaction));
					_logger.Error(baseException.StackTrace);

					_automation.PostFinalResult(false);	//This will cause the Test to Fail
				}

				#region KeyboardPress

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
				}

				#endregion //KeyboardPress
			}
			catch (Exception scriptException)
			{
				_logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
				                            StateManager.State,
				                            StateManager.Interaction,
				                            scriptException.Message,
				                            _automation.State));
				_logger.Error(scriptException.StackTrace);

				_automation.PostFinalResult(false);	//This will cause the Test to Fail
			}
		}

		[State(End)]
		new public void End_State()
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
					base.End_State();
				}
				catch (Exception baseException)
				{   //In this inner try { } we will handle errors that are from the Product 
					_logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",
					                            baseException.Message,
					                            StateManager.State,
					                            StateManager.Interaction));
					_logger.Error(baseException.StackTrace);

					_automation.PostFinalResult(false);	//This will cause the Test to Fail
				}

				#region KeyboardPress

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					// Example: the first call at interaction 2 posts the verdict and sets posted;
					// any further call at interaction 2 only calls AutomationLetsGo.
					case 2:	//These are the State that actually end the Automation test.
						if (!posted)
						{
							// VerifyFlowAtEnd receives the running verdict and its return replaces
							// it, so the logged and posted result reflect both the mismatch checks
							// and the end-of-flow check.
							_passed = _automation.VerifyFlowAtEnd(_passed);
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

				#endregion //KeyboardPress
			}
			catch (Exception scriptException)
			{
				_logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
				                            StateManager.State,
				                            StateManager.Interaction,
				                            scriptException.Message,
				                            _automation.State));
				_logger.Error(scriptException.StackTrace);

				_automation.PostFinalResult(false);	//This will cause the Test to Fail
			}
		}

		[State(HighlightIncorrect)]
		new public void HighlightIncorrect_State()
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
					base.HighlightIncorrect_State();
				}
				catch (Exception baseException)
				{   //In this inner try { } we will handle errors that are from the Product 
					_logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}",
					                            baseException.Message,
					                            StateManager.State,
					                            StateManager.Interaction));
					_logger.Error(baseException.StackTrace);

					_automation.PostFinalResult(false);	//This will cause the Test to Fail
				}

				#region KeyboardPress

				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);

						// In MarkerPress the index 1 word parts were clicked and this flag is
						// true, so reaching this state fails the run; in the other modes the wrong
						// parts were clicked and the visit is expected.
						if (_correctAnswerExpected)
						{
							_logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Incorrect Answer State when Correct answer was expected for word parts!"));
							_passed = false;
						}
						break;
				}

				#endregion //KeyboardPress
			}
			catch (Exception scriptException)
			{
				_logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
				                            StateManager.State,
				                            StateManager.Interaction,
				                            scriptException.Message,
				                            _automation.State));
				_logger.Error(scriptException.StackTrace);

				_automation.PostFinalResult(false);	//This will cause the Test to Fail
			}
		}

		#endregion

		//State ReviewConjugationsHighlighter
		private void SelectingWordParts()
		{
			// Six steps over successive calls, indexed by _automation.State: 0 clicks the left
			// word part, 1 releases and restarts the timer, 2 clicks the right word part, 3
			// releases, 4 sets the expectation and clicks done, 5 releases and resets. Steps 0, 2
			// and 4 each wait for more than 750 ms since _startTime; for step 0 that time was set
			// at construction.
			switch (_automation.State)
			{
				case 0:
					TimeSpan interval = _dateTime.Now - _startTime;
					// Until more than 750 ms have passed, the call leaves the step unchanged and
					// the check repeats on the next call.
					if (interval.TotalMilliseconds > 750)
					{
						if (_automation.TestMode == TestModes.MarkerPress)
						{
							//Pass state so CheckAnswer should not start animation
							_logger.Info("              @@@@@@@@@@@  Left side word - Correct  @@@@@@@@@@@");
							// MarkerPress clicks index 1 of each word-link array and the other
							// modes index 0; the comments here treat index 1 as the correct part.
							_automation.Controller.ClickOnSprite(test_wordLinkLeft[1]);
						}
						else
						{
							// Fail State so CheckAnswer should start animation
							_logger.Info("              @@@@@@@@@@@  Left side word - InCorrect  @@@@@@@@@@@");
							_automation.Controller.ClickOnSprite(test_wordLinkLeft[0]);
						}
						// The step advances only after the click, so the matching release in step
						// 1 happens on a later call.
						_automation.State++;
					}
					break;
				case 1:
					_automation.Controller.ReleaseMouseButton(MouseButtons.Left);
					_automation.State++;
					// The timer restarts at the release, so the next click's wait is measured from
					// the release, not from the previous click.
					_startTime = _dateTime.Now;
					break;

				case 2:
					TimeSpan interval2 = _dateTime.Now - _startTime;
					if (interval2.TotalMilliseconds > 750)
					{
						if (_automation.TestMode == TestModes.MarkerPress)
						{
							//Pass state so CheckAnswer should not start animation
							_logger.Info("              @@@@@@@@@@@  Right side word - Correct  @@@@@@@@@@@");
							_automation.Controller.ClickOnSprite(test_wordLinkRight[1]);
						}
						else
						{
							// Fail State so CheckAnswer should start animation
							_logger.Info("              @@@@@@@@@@@  Right side word - InCorrect  @@@@@@@@@@@");
							_automation.Controller.ClickOnSprite(test_wordLinkRight[0]);
						}
						_automation.State++;
					}
					break;
				case 3:
					_automation.Controller.ReleaseMouseButton(MouseButtons.Left);
					_automation.State++;
					_startTime = _dateTime.Now;
					break;

				case 4:
					TimeSpan interval3 = _dateTime.Now - _startTime;
					if (interval3.TotalMilliseconds > 750)
					{
						// The expectation is stored just before the done click, so
						// HighlightIncorrect can compare against it when the activity enters that
						// state.
						if (_automation.TestMode == TestModes.MarkerPress)
						{
							//Pass state so CheckAnswer should not start animation
							_correctAnswerExpected = true;
						}
						else
						{
							// Fail State so CheckAnswer should start animation
							_correctAnswerExpected = false;
						}
						_logger.Info("              @@@@@@@@@@@  CheckButton selection  @@@@@@@@@@@");
						_automation.Controller.ClickOnSprite(test_doneButton);
						_automation.State++;
					}
					break;
				case 5:
					_automation.Controller.ReleaseMouseButton(MouseButtons.Left);
					// Resetting to 0 lets the sequence start over if interaction 4 runs again; the
					// return ends this call.
					_automation.State = 0;
					return;
			}
		}

		/// <summary>
		/// Sends one letter per call: the expected letter in MarkerPress and a wrong one otherwise.
		/// It clicks the on-screen keyboard key when IsTouchScreen is true and sends a key press
		/// when it is not.
		/// </summary>
		private void TypeOrPressChar()
		{
			// A previous on-screen key click is still held; it is released here and the next
			// letter waits for a later call.
			if (_automation.Controller.IsProcessingClick)
			{
				_automation.Controller.ReleaseMouseButton(MouseButtons.Left);
				return;
			}
			if (_automation.TestMode == TestModes.MarkerPress)
			{
				_expectedCorrectLetter = true;
				// The letter the activity expects at test_currentLetterIndex; the conversion below
				// only changes the accented vowel.
				charToType = test_wordToType[test_currentLetterIndex];
				if (charToType == 243) charToType = (char) 111;	//Answers and sprites use extended Unicode of ó 243
																//Keyboard key press is o 111
			}
			else	//Forces an IncorrectLetter_Event - If this fails as a CorrectLetter_Event, Automation posts a Fail
			{
				_expectedCorrectLetter = false;
				// A fixed fallback character, swapped for a second fixed character when it equals
				// the expected letter. Either way, the sent key always differs from the letter at
				// test_currentLetterIndex.
				charToType = (char) 120;
				if (test_wordToType[test_currentLetterIndex] == charToType)
				{
					charToType = (char) 122;
				}
			}
			// The character is logged both as text and as its integer code, so accent
			// substitutions show up in the log.
			_logger.Info(string.Format("     @@@@@@@@@@  IsTouchScreen = ({0}), character is ({1},{2}), Current Word Letter - ({3})  @@@@@@@@@", IsTouchScreen, charToType, (int)charToType, test_currentLetterIndex));

			if (IsTouchScreen)
			{
				// ToImagineKeyCode maps the character to a key on the keyboard sprite, which is
				// clicked like any sprite. The button stays down until the release at the top of
				// this method on a later call.
				_automation.Controller.ClickOnSprite(test_keyboardSprite.GetKeyButton(charToType.ToImagineKeyCode()));
			} 
			else
			{   //Even if TouchScreen is false Automation Needs to work.
				// SendKey with KeyPress delivers the character directly, so no mouse release is
				// needed afterwards.
				_automation.Controller.SendKey(charToType, KeyboardEvent.KeyPress);
			}
		}

	}
}
