/*
 * Drives the evidence-type activity as an automated test: each [State(n)] method runs the base
 * activity's state method, then, depending on StateManager.Interaction, either checks that state
 * against the expected flow or simulates a mouse step. Every mouse step is split across calls: if
 * the controller is still processing a click, the button is released, otherwise a sprite is
 * clicked, so a state method must be invoked repeatedly to complete one press. Standard mode picks
 * the correct option and answers Yes, while UserDriven mode first presses both help speakers,
 * picks the other option and reaches the Yes/No branches. Fields such as _releaseMouse,
 * _helpButtonClick and _answerYES carry progress between calls and between states, and OutroState
 * posts the accumulated pass flag once.
 */
using System;
using System.Linq;
using System.Collections.Generic;

//
//	ADD TO YOUr PROJECT IF NEEDED
//
using Imagine.Interface;
using Imagine.Interface.Sprites;
using Imagine.Interface.Components;
using Imagine.Interface.Framework;
using Imagine.Interface.Attributes;
using Imagine.Activities.TypesOfEvidence;
using Imagine.Automation;



namespace Imagine.Activities.Test_TypesOfEvidence
{
	/// <summary>
	/// The attributes enable this test for Standard and UserDriven modes, and setFlow and the state
	/// methods branch on exactly these two modes.
	/// </summary>
	[AutomationActivityTest()]
	[AutomationMode(TestModes.Standard, true)]
	[AutomationMode(TestModes.UserDriven, true)]
	public class Test_TypesOfEvidence : TypesOfEvidence.TypesOfEvidence
	{
		/// <summary>
		/// Overall result: starts true and is cleared only when IncorrectYesState is entered in
		/// Standard mode. OutroState passes it through VerifyFlowAtEnd before posting.
		/// </summary>
		private bool 				_passed=true;
		/// <summary>
		/// Guards OutroState so the final result is posted only once; later calls at the same
		/// interaction hand control to AutomationLetsGo instead.
		/// </summary>
		private bool				posted;
		protected readonly 			IAutomation _automation;
		/// <summary>
		/// Interaction of the state being handled, copied from StateManager at the start of each
		/// state method; it is -1 until the first such method runs.
		/// </summary>
		private int 				_currentInteraction=-1;
		private ILogger 			_logger;

		/// <summary>
		/// Reads and writes the automation's EndTest flag directly, so it holds no value of its
		/// own.
		/// </summary>
		private bool 				_letsGo
		{
			get { return _automation.EndTest; }
			set { _automation.EndTest = value; }
		}

		/// <summary>
		/// Set once pickTheFactPhrase has chosen an option, so later QuestionState calls go to
		/// clickOnTheFactPhrase; cleared when that click is released.
		/// </summary>
		private bool	 			_releaseMouse;
		/// <summary>
		/// In UserDriven mode, decides which button clickYesorNo presses in CheckState.
		/// CorrectNoState sets it true and IncorrectYesState sets it false when they release their
		/// click.
		/// </summary>
		private bool 				_answerYES=true;
		/// <summary>
		/// Option sprite chosen by pickTheFactPhrase and clicked by clickOnTheFactPhrase; it stays
		/// null until the first pick.
		/// </summary>
		private IText 				_optionAnswerToUse;
		/// <summary>
		/// Which help speaker clickHelpSpeakerButton works on: 0 for the first option's speaker, 1
		/// for the second.
		/// </summary>
		private int 				_helpButtonCount;		// Set helpButton helper
		/// <summary>
		/// While true in UserDriven mode, QuestionState spends its calls on the help speakers. It
		/// drops to false after the second speaker and is set back to true once the fact phrase
		/// click is released.
		/// </summary>
		private bool 				_helpButtonClick=true; 	//Variable helper to click on help speaker button


		/// <summary>
		/// Defaults to false. When true, SplashState turns on verbose automation with a grid and a
		/// mouse indicator, and the states log extra detail.
		/// </summary>
		private bool 				printDebug;	// Just to print messages
		/// <summary>
		/// Copy of the automation script taken in SplashState; it is read only for debug logging.
		/// </summary>
		private Dictionary<string, object> listScriptString;




		//		Constructor m		//
		public Test_TypesOfEvidence(ActivityDependencies	dependencies, IAutomation auto) : base (dependencies)
		{
			_automation = auto;
			_logger = dependencies.Logger; 
			// Registers this activity with the automation before any state runs. The counter is
			// then reset to 0 because clickOnTypeOfEvidence uses it as the banner index, and
			// setFlow fills the expected-state list that VerifyFlow and VerifyFlowAtEnd check.
			_automation.SetupAutomation(this, true);
			_automation.State = 0;
			setFlow();
		}

		//		StateMachine Functions		//
		#region
		[State(1)]
		public void SplashState()
		{
			// Each state method starts this way: once the automation reports that the activity
			// should end, LetsGo is called and the base state is skipped.
			if (_automation.CheckToEndActivity()) { LetsGo();
				return;
			}
			// The outer try catches faults in the test's own steps and logs them as automation
			// errors, while the inner try around the base call logs faults of the activity itself,
			// so one kind is not reported as the other.
			try
			{
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.SplashState();
				}
				catch (Exception activityException)
				{
					_automation.LogActivityError(activityException, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
				case 0:
					// Interaction 0 is the entry into a state; VerifyFlow records it against the
					// list built by setFlow.
					_automation.VerifyFlow(StateManager.State, this._currentInteraction);

					if (printDebug)	//******************************************
					{	_automation.Verbose = true;
						_automation.Controller.CreateGrid(this);
						_automation.Controller.CreateMouseIndicator(this);
					}
					// The script is kept only when one exists and the test type lacks the Sequence
					// flag. The bitwise test looks at that flag alone, so other flags set
					// alongside it do not matter.
					if (null!=_automation.Script && (_automation.TestType & TestTypes.Sequence) != TestTypes.Sequence)
					{	_logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script NOT NULL", false);
						listScriptString=_automation.Script;
					}else
					{	_logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script IS NULL", false);
					}
					if(_automation.TestMode == TestModes.All)
					{	if (listScriptString != null && listScriptString.Count > 1 && printDebug)
						{	_logger.Warning("@@@@ DEBUG @@@@ - listScriptString.Count = ("
						                +listScriptString.Count+")");
							_logger.Info("@@@@ DEBUG @@@@ - testMode = (" +_automation.TestMode+")", false);
						}
					}else
					{	if (printDebug)
							_logger.Warning("**** DEBUG **** listScriptString = null");
					}
					break;
				}
			}
			catch (Exception automationException)
			{
				_automation.LogAutomationError(automationException, StateManager.State, StateManager.Interaction);
			}
		}

		[State(2)]
		public void IntroState()
		{	//In this state it doesn't matter if it's a NOT valid interaction.
			// Runs the base state through EmptyAutomationState with the current state and
			// interaction, and adds no mouse step of its own.
			_automation.EmptyAutomationState(() => base.IntroState(), StateManager.State, StateManager.Interaction);
		}

		// State  3 - PickTypeState
		[State(3)]
		public void PickTypeState()
		{	if (_automation.CheckToEndActivity()) { LetsGo();
				return; }

			try
			{
				_currentInteraction = StateManager.Interaction;
				try {
					base.PickTypeState();
				}
				catch (Exception activityException) {
					_automation.LogActivityError(activityException, StateManager.State, StateManager.Interaction);
				}

				// Perform any AutomationException activites here
				switch (_currentInteraction)
				{
				case 0:
					_automation.VerifyFlow(StateManager.State, this._currentInteraction);
					break;
				// clickOnTypeOfEvidence does one press or one release per call, so each banner
				// takes two invocations of this state at interaction 3.
				case 3:	//If we are in an interaction that is NOT valid.
					if (printDebug)
					{	_logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%",
						                              StateManager.State, StateManager.Interaction));
						_logger.Warning(string.Format("   ------------------ Click on the evidence ------------------"));
						_logger.Warning(string.Format("\t\t-----########----- Automation state: ({0}) -----########----- ", _automation.State ));
					}
					clickOnTypeOfEvidence();
					break;
				}
			}
			catch (Exception automationException) {
				_automation.LogAutomationError(automationException, StateManager.State, StateManager.Interaction);
			}
		}//End of pickTypeState

		// State  4 - ExplainTypeState
		[State(4)]
		public void ExplainTypeState()
		{	//In this state it doesn't matter if it's a NOT valid interaction.
			_automation.EmptyAutomationState(() => base.ExplainTypeState(), StateManager.State, StateManager.Interaction);
		}

		// State  45 - ExplainStatTypeState
		[State(45)]
		public void ExplainStatTypeState()
		{	//In this state it doesn't matter if it's a NOT valid interaction.
			_automation.EmptyAutomationState(() => base.ExplainStatTypeState(), StateManager.State, StateManager.Interaction);
		}

		// State  5 - QuestionState
		[State(5)]
		public void QuestionState()
		{	if (_automation.CheckToEndActivity()) { LetsGo();
				return; }
			try
			{
				_currentInteraction = StateManager.Interaction;
				try     {
					base.QuestionState();
				}
				catch (Exception activityException) {
					_automation.LogActivityError(activityException, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
				case 0:	//If we are in an interaction that is NOT valid.
					_automation.VerifyFlow(StateManager.State, this._currentInteraction);
					break;
				// Interaction 1 only logs the two options and the correct one when debugging; all
				// clicking happens at interaction 3.
				case 1:	//Valid interaction 1
					if (printDebug)
					{	_logger.Info(string.Format("   ------------------ Pick supporting statement ------------------"), false);
						_logger.Info(string.Format("   ------------------ Option 1: ({0}) ------------------", Test_optionText1.GetText()), false);
						_logger.Info(string.Format("   ------------------ Option 2: ({0}) ------------------", Test_optionText2.GetText()), false);
						_logger.Info(string.Format("   ------------------ Correct option: ({0}) ------------------", Test_correctOption), false);
					}
					break;
				case 3:
					if (printDebug)
					{
						_logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%",
						                              StateManager.State, StateManager.Interaction));
						_logger.Info(string.Format("   ------------------ Call pickTheFactPhrase method  ------------------"), false);
					}
					// In UserDriven mode the help speakers come first while _helpButtonClick is
					// true. When the second speaker's release clears that flag, the check below is
					// met in the same call, so choosing the option starts at once.
					if (_automation.TestMode == TestModes.UserDriven)
					{	if(printDebug)
							_logger.Info(string.Format("   ------------------ Call clickHelpSpeakerButton method  ------------------"), false);
						if(_helpButtonClick)
						{	clickHelpSpeakerButton();	}
					}
				
					// Standard mode skips the speakers. The first pass here only chooses the
					// option and sets _releaseMouse, with no mouse action. Each later pass clicks
					// that option or releases the click, and the release resets _releaseMouse and
					// _helpButtonClick for the next question.
					if(!_helpButtonClick || 
					   (_automation.TestMode == TestModes.Standard) )
					{	if(!_releaseMouse)
						{	pickTheFactPhrase();
							_releaseMouse=true;
						}
						else{
							if (printDebug)
							{	_logger.Info(string.Format("   ------------------ Call clickOnTheFactPhrase method  ------------------"), false);	}
							clickOnTheFactPhrase();
						}
					}
					break;
				}
			}
			catch (Exception automationException) {
				_automation.LogAutomationError(automationException, StateManager.State, StateManager.Interaction);
			}
		}//End of QuestionState

		// State  6 - CheckState
		[State(6)]
		public void CheckState()
		{	if (_automation.CheckToEndActivity()) { LetsGo();
				return; }
			try
			{
				_currentInteraction = StateManager.Interaction;
				try    {
					base.CheckState();
				}
				catch (Exception activityException){
					_automation.LogActivityError(activityException, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
				case 0:
					_automation.VerifyFlow(StateManager.State, this._currentInteraction);
					break;
				case 3:
					if (printDebug)
					{	_logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%",
						                              StateManager.State, StateManager.Interaction));
					}
					// clickYesorNo presses Yes in Standard mode and, in UserDriven mode, the
					// button chosen by _answerYES.
					clickYesorNo();
					break;
				}
			}
			catch (Exception automationException) {
				_automation.LogAutomationError(automationException, StateManager.State, StateManager.Interaction);
			}
		}//End of CheckState

		// State  7 - CorrectYesState
		[State(7)]
		public void CorrectYesState()
		{	if (_automation.CheckToEndActivity()) { LetsGo();
				return; }

			try
			{
				_currentInteraction = StateManager.Interaction;
				try {
					base.CorrectYesState();
				}
				catch (Exception activityException) {
					_automation.LogActivityError(activityException, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
				case 0:
					_automation.VerifyFlow(StateManager.State, this._currentInteraction);

					if (printDebug)
					{	_logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%",
						                              StateManager.State, StateManager.Interaction));
					}
					break;
				}
			}
			catch (Exception automationException) {
				_automation.LogAutomationError(automationException, StateManager.State, StateManager.Interaction);
			}
		}

		// State  8 - CorrectNoState
		[State(8)]
		public void CorrectNoState()
		{	if (_automation.CheckToEndActivity()) { LetsGo();
				return; }

			try
			{
				_currentInteraction = StateManager.Interaction;
				try {
					base.CorrectNoState();
				}
				catch (Exception activityException) {
					_automation.LogActivityError(activityException, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
				case 0:	//If we are in an interaction that is NOT valid.
					_automation.VerifyFlow(StateManager.State, this._currentInteraction);
					break;
				case 3:	//Valid interaction 3
					// Releasing the click here sets _answerYES to true, so the next UserDriven
					// CheckState presses Yes; with no click in progress the Yes button is pressed
					// and the release follows on a later call.
					if (_automation.Controller.IsProcessingClick)
					{	if (printDebug)
							_logger.Warning(string.Format("   ------------------ Release the mouse ------------------")); 
						_automation.Controller.ReleaseMouseButton(0, true);
						_answerYES=true;
					}
					else
					{	if (printDebug)
							_logger.Warning(string.Format("   ------------------ Click on the Yes/No button ------------------")); 
						_automation.Controller.ClickOnSprite(Test_yesButton, true);	}
					break;
				}
			}
			catch (Exception automationException) {
				_automation.LogAutomationError(automationException, StateManager.State, StateManager.Interaction);
			}
		}

		// State  9 - IncorrectYesState
		[State(9)]
		public void IncorrectYesState()
		{	if (_automation.CheckToEndActivity()) { LetsGo();
				return; }

			try
			{
				_currentInteraction = StateManager.Interaction;
				try {
					base.IncorrectYesState();
				}
				catch (Exception activityException) {
					_automation.LogActivityError(activityException, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
				case 0:	//If we are in an interaction that is NOT valid.
					_automation.VerifyFlow(StateManager.State, this._currentInteraction);
					// Standard mode answers with the correct option and Yes, so entering this
					// state in that mode marks the test as failed. State 9 is also left out of the
					// Standard flow in setFlow.
					if(_automation.TestMode == TestModes.Standard)
					{	_passed=false;
						_logger.Error(string.Format("Test FAILED.  Test mode is ({0}).  State ({1}.{2}) should not be used while in the ({0}) test mode.", _automation.TestMode, base.StateManager.State, base.StateManager.Interaction));
					}
					break;
				case 3:	//Valid interaction 3
					if (printDebug)
					{	_logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%",
						                              StateManager.State, StateManager.Interaction));
					}
					// After the No button is released, _answerYES becomes false, so the next
					// UserDriven CheckState presses No.
					if (_automation.Controller.IsProcessingClick)
					{	if (printDebug)
							_logger.Warning(string.Format("   ------------------ Release the mouse ------------------")); 
						_automation.Controller.ReleaseMouseButton(0, true);
						_answerYES=false;
					}
					else
					{	if (printDebug)
							_logger.Warning(string.Format("   ------------------ Click on the No button ------------------")); 
						_automation.Controller.ClickOnSprite(Test_noButton, true);	}
					break;
				}
			}
			catch (Exception automationException) {
				_automation.LogAutomationError(automationException, StateManager.State, StateManager.Interaction);
			}
		}//End of IncorrectYesState

		// State  10 - IncorrectNoState
		[State(10)]
		public void IncorrectNoState()
		{	if (_automation.CheckToEndActivity()) { LetsGo();
				return; }

			try
			{
				_currentInteraction = StateManager.Interaction;
				try {
					base.IncorrectNoState();
				}
				catch (Exception activityException) {
					_automation.LogActivityError(activityException, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
				case 0:	//If we are in an interaction that is NOT valid.
					_automation.VerifyFlow(StateManager.State, this._currentInteraction);
					break;
				case 3:	//Valid interaction 3
					if (printDebug)
					{	_logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%",
						                              StateManager.State, StateManager.Interaction));
					}
					if (printDebug)
					{	_logger.Warning(string.Format("   ------------------ Click on the fact phrase ------------------")); }
					// With no click in progress, clicks whichever option is not grayed, trying the
					// second first: if option 2 is grayed, option 1 is clicked, otherwise option
					// 2.
					if (_automation.Controller.IsProcessingClick)
					{	_automation.Controller.ReleaseMouseButton(0, true);
						if (printDebug)
						{	_logger.Warning(string.Format("   ------------------ Release the mouse ------------------")); }
					}
				            else if (Test_optionText2.IsGrayed)
					{	_automation.Controller.ClickOnSprite(Test_optionText1, true);	}
					else
					{	 _automation.Controller.ClickOnSprite(Test_optionText2, true);	}
					break;
				}
			}
			catch (Exception automationException) {
				_automation.LogAutomationError(automationException, StateManager.State, StateManager.Interaction);
			}
		}
		#endregion


		// State  11 - OutroState
		[State(11)]
		public void OutroState()
		{	if (_automation.CheckToEndActivity()) { LetsGo();
				return; }
			try
			{
				_currentInteraction = StateManager.Interaction;
				try	{
					base.OutroState();
				}
				catch (Exception activityException)	{
					_automation.LogActivityError(activityException, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
				case 0:	//If we are in an interaction that is NOT valid.
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					break;
				case 2:
					if (printDebug)
					{	_logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%",
						                              StateManager.State, StateManager.Interaction));
					}
					// The first call at interaction 2 passes the running result through
					// VerifyFlowAtEnd, which returns the final verdict, then logs and posts it.
					// Any further call at interaction 2 goes to AutomationLetsGo.
					if  (!posted) {
						_passed = _automation.VerifyFlowAtEnd(_passed);
						posted = true;
						if (printDebug)
						{	_logger.Info(string.Format("<><><><><><><><><><> Final state, exiting program"+
							                           " - State: ({0}) Interaction: ({1})", StateManager.State,
							                           StateManager.Interaction), false);
						}
						_logger.Info(string.Format(" [*][*][*][*][*][*]  Final Result = ({0}), Dataset = ({1}), Test mode: ({2}) [*][*][*][*][*][*]",
						                           _passed, DataSet, _automation.TestMode.ToString()), false);
						_automation.PostFinalResult(_passed);
					}
					else
					{	_automation.AutomationLetsGo(this);	}
					break;
				// Interaction 4 hands control to AutomationLetsGo without posting a result.
				case 4:
					_automation.AutomationLetsGo(this);
					break;
				}
			}
			catch (Exception automationException) {
				_automation.LogAutomationError(automationException, StateManager.State, StateManager.Interaction);
			}
		}


		/// <summary>
		/// State -9999 acts only at interaction 43, where it hands control to AutomationLetsGo.
		/// </summary>
		[State(-9999)]
		public void RewardScreenState()
		{	if (_automation.CheckToEndActivity()) { LetsGo();
				return; }

			try
			{
				_currentInteraction = StateManager.Interaction;
				try {
					base.RewardScreenState();
				}
				catch (Exception activityException) {
					_automation.LogActivityError(activityException, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
				case 43:
					_automation.AutomationLetsGo(this);
					break;
				}
			}
			catch (Exception automationException) {
				_automation.LogAutomationError(automationException, StateManager.State, StateManager.Interaction);
			}
		}



		//--------------------  PRIVATE METHODS --------------------//
		private void setFlow()
		{
			_logger.Info(string.Format(">>>>>>>>>>>>>>>>>>>>>>>> Set Flow, Dataset: ({0}), Mode: ({1}) <<<<<<<<<<<<<<<<<<<<<<<<<<",
			                           DataSet, _automation.TestMode.ToString()), false);
			// Keys take the form "state.0" and each starts false; for example, state 45 becomes
			// "45.0". These nine states are expected in both modes.
			_automation.Flow.Add(string.Format("{0}.0", 1),false);
			_automation.Flow.Add(string.Format("{0}.0", 2),false);
			_automation.Flow.Add(string.Format("{0}.0", 3),false);
			_automation.Flow.Add(string.Format("{0}.0", 4), false);
			_automation.Flow.Add(string.Format("{0}.0", 45), false);
			_automation.Flow.Add(string.Format("{0}.0", 5),false);
			_automation.Flow.Add(string.Format("{0}.0", 6), false);
			_automation.Flow.Add(string.Format("{0}.0", 7), false);
			_automation.Flow.Add(string.Format("{0}.0", 11), false);

			// States 8, 9 and 10 are expected only in UserDriven mode; in Standard mode, entering
			// state 9 fails the test.
			if(_automation.TestMode == TestModes.UserDriven)
			{	_automation.Flow.Add(string.Format("{0}.0", 8), false);
				_automation.Flow.Add(string.Format("{0}.0", 9), false);
				_automation.Flow.Add(string.Format("{0}.0", 10), false);
			}
		}

		/// <summary>
		/// Works through the three banners with _automation.State as the index: 0 fact, 1 quote, 2
		/// stat. A release advances the index, so from 0 the calls go: click fact, release (1),
		/// click quote, release (2), click stat, release (3). From 3 on, a call with no click in
		/// progress clicks nothing.
		/// </summary>
		private void clickOnTypeOfEvidence()
		{
			// We need to determine the state of the mouse before making a new mouse action.
			if (_automation.Controller.IsProcessingClick)
			{	// Release the mouse button and increment the automation.state
				_automation.Controller.ReleaseMouseButton(0, true);
				if (printDebug)
				{	_logger.Warning(string.Format("   ------------------ Release the mouse ------------------")); }
				_automation.State++;
			}
			else
			{
				if (printDebug)
				{	_logger.Warning(string.Format("   ------------------ Click on the banner ------------------")); }
				// These are separate ifs rather than else-ifs, but only one can match because the
				// index does not change between them.
				if(_automation.State == 0)
				{	_automation.Controller.ClickOnSprite(Test_pickTypeBannerFact, true);	}
				if(_automation.State == 1)
				{	_automation.Controller.ClickOnSprite(Test_pickTypeBannerQuote, true);	}
				if(_automation.State == 2)
				{	_automation.Controller.ClickOnSprite(Test_pickTypeBannerStat, true);	}
			}
		}//End of clickOnTypeEvidence

		/// <summary>
		/// Chooses by Test_correctOption. Standard takes the matching option (1 gives option 1, any
		/// other value option 2), and UserDriven takes the other one. Any other mode leaves the
		/// previous choice in place.
		/// </summary>
		private void pickTheFactPhrase()
		{	if (_automation.TestMode == TestModes.Standard)
			{
				if (Test_correctOption == 1)	//Check if is the 1º option.
					_optionAnswerToUse = Test_optionText1;
				else
					_optionAnswerToUse = Test_optionText2;
			}
			if (_automation.TestMode == TestModes.UserDriven)
			{
				if (Test_correctOption == 1)	//Check if is the 1º option.
					_optionAnswerToUse = Test_optionText2;
				else
					_optionAnswerToUse = Test_optionText1;
			}
		}//End of pickTheFactPhrase

		/// <summary>
		/// Each call does one press or one release. At count 0 it presses the first speaker and
		/// moves to 1 on release, and a speaker that is not clickable is skipped with no click. At
		/// count 1 it presses the second speaker, and on release resets the count to 0 and clears
		/// _helpButtonClick, ending the speaker phase.
		/// </summary>
		private void clickHelpSpeakerButton()
		{	switch (_helpButtonCount)
			{
			case 0:
				if (_automation.Controller.IsProcessingClick)
				{	if (printDebug)
					{ _logger.Warning(string.Format("   ------------------ Release the mouse ------------------")); }
					_automation.Controller.ReleaseMouseButton(0, true);
					_helpButtonCount=1;
				}
				else
				{	if (printDebug)
					{ _logger.Warning(string.Format("   ------------------ Option help speaker 1 ------------------")); }
					if(Test_optionSpeak1.IsClickable)
						_automation.Controller.ClickOnSprite(Test_optionSpeak1, true);
					else
						_helpButtonCount=1;
				}
				break;
			case 1:	
				if (_automation.Controller.IsProcessingClick)
				{	if (printDebug)
					{ _logger.Warning(string.Format("   ------------------ Release the mouse ------------------")); }
					_automation.Controller.ReleaseMouseButton(0, true);
					_helpButtonCount=0;
					_helpButtonClick=false;
				}
				else
				{	if (printDebug)
					{ _logger.Warning(string.Format("   ------------------ Option help speaker 2 ------------------")); }
					// If the second speaker cannot be clicked, the phase ends at once and the
					// count stays at 1.
					if(Test_optionSpeak2.IsClickable)
						_automation.Controller.ClickOnSprite(Test_optionSpeak2, true);
					else
						_helpButtonClick=false;
				}
				break;
			}//end of switch

		}//End of clickHelpSpeakerButton

		/// <summary>
		/// Alternates press and release on the chosen option. The release clears _releaseMouse and
		/// sets _helpButtonClick again, so the next question starts with choosing an option and, in
		/// UserDriven mode, with the speakers.
		/// </summary>
		private void clickOnTheFactPhrase()
		{	if (printDebug)
			{ _logger.Warning(string.Format("   ------------------ Click on the fact phrase ------------------")); }
			if (_automation.Controller.IsProcessingClick)
			{	_automation.Controller.ReleaseMouseButton(0, true);
				_releaseMouse=false;
				_helpButtonClick =true;
				if (printDebug)
				{	_logger.Warning(string.Format("   ------------------ Release the mouse ------------------")); }
			}else
			{
				_automation.Controller.ClickOnSprite(	_optionAnswerToUse, true);
			}
		}

		/// <summary>
		/// Standard mode presses Yes, and UserDriven mode presses Yes or No according to
		/// _answerYES, which starts true. In both modes a click still in progress is released
		/// instead, and any other mode does nothing.
		/// </summary>
		private void clickYesorNo()
		{	if (_automation.TestMode == TestModes.Standard)
			{
				if (_automation.Controller.IsProcessingClick)
				{	if (printDebug)
						_logger.Warning(string.Format("   ------------------ Release the mouse ------------------")); 
					_automation.Controller.ReleaseMouseButton(0, true);
				}
				else
				{	if (printDebug)
						_logger.Warning(string.Format("   ------------------ Click on the yes button ------------------")); 
					_automation.Controller.ClickOnSprite(Test_yesButton, true);
				}	
			}

			if (_automation.TestMode == TestModes.UserDriven)
			{	if (_automation.Controller.IsProcessingClick)
				{	if (printDebug)
						_logger.Warning(string.Format("   ------------------ Release the mouse ------------------")); 
					_automation.Controller.ReleaseMouseButton(0, true);
				}
				else
				{	if (printDebug)
						_logger.Warning(string.Format("   ------------------ Click on the Yes/No button ------------------")); 
					if(_answerYES)
						_automation.Controller.ClickOnSprite(Test_yesButton, true);
					else
						_automation.Controller.ClickOnSprite(Test_noButton, true);
				}
			}
		}//End of clickYesorNo
	}

}
