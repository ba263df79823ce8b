/*
 * Plays a selectable-table tutorial activity automatically in two test modes, AllCorrect and
 * AllIncorrect, by overriding each state handler of the base activity. Most handlers first let
 * automation end the activity, then run the base state, then act on the current interaction number
 * by clicking sprites through the automation controller. Each click takes two calls: one clicks
 * the sprite, and a later call, made while the controller still reports the click, releases the
 * mouse; only the release updates the counters and flags. Answer index lists built from the
 * current question are shared across states, and a pass flag is cleared on a mode mismatch and
 * posted once in the outro.
 */
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Activities;
using Imagine.Activities.TutorialSelectableTable;
using System;
using System.Collections.Generic;
using UnityEngine;
using Imagine.Automation;

namespace Imagine.Activities.Test_TutorialSelectableTable 
{
	[AutomationActivityTest]
	[AutomationMode(TestModes.AllCorrect, true)]
	[AutomationMode(TestModes.AllIncorrect, true)]
	public class Test_TutorialSelectableTable : TutorialSelectableTable.TutorialSelectableTable
	{
		private readonly global::Imagine.Automation.IAutomation _automation;
		private readonly ILogger _logger;
		/// <summary>
		/// Stays -1 until the first full state handler copies StateManager.Interaction into it.
		/// </summary>
		private int _currentInteraction = -1;
		private bool _posted;
		/// <summary>
		/// Starts true and is cleared only by the mode checks in CorrectState and IncorrectState;
		/// the outro passes it through VerifyFlowAtEnd before posting.
		/// </summary>
		private bool _passed = true;
		private bool _debug;	// Used to run on local machine to set grid and visualize mouse clicks.
		/// <summary>
		/// Set after the third scroll release and cleared for each new practice question in
		/// TruckState.
		/// </summary>
		private bool _scrollDownDone;
		private bool _clickedOnPopUpButton;
		private bool _clickedOnReadyButton;
		/// <summary>
		/// These two flags are armed when state 6 or 7 opens, and are consumed by IncorrectState,
		/// which resets its counters once per arming.
		/// </summary>
		private bool _firstTimeThroughIncorrectFromStateSix;
		private bool _firstTimeThroughIncorrectFromStateSeven;
		/// <summary>
		/// Once set in IncorrectState after a Ready release, later IncorrectState passes choose
		/// only correct answers.
		/// </summary>
		private bool _forceCorrectChoice;
		/// <summary>
		/// Set when IncorrectState handles a Ready release; CorrectState fails an AllIncorrect run
		/// if it is still false.
		/// </summary>
		private bool _passedThroughIncorrectMode;
		private bool _finishAnsweringRemainingCorrect;
		/// <summary>
		/// Counts answer releases, not clicks. The color states use rising limits (state 3 selects
		/// while below 1, state 4 below 2, state 5 below 3), so each state adds one answer.
		/// </summary>
		private int _selectAnswerTimesThrough;
		private int _questionNumPractice;
		private int _scrollDownClickCount;
		/// <summary>
		/// Counts calls in IncorrectState's forced-correct path, so one finished click takes two
		/// steps (click, then release); the values 2 and 4 mark phase changes there.
		/// </summary>
		private int _clickTimesFirstCorrect;
		private List<int> _correctAnswerIndex = new List<int>();
		private List<int> _inCorrectAnswerIndex = new List<int>();
		private List<int> _workingAnswerList = new List<int>();			//This List has either correct answers or all answers depending on TestMode
		/// <summary>
		/// Hold each index ever passed to selectAnswer, split by correctness and kept free of
		/// duplicates; TruckState clears them for each question.
		/// </summary>
		private List<int> _verifyCurrentlySelectedCorrects = new List<int>();
		private List<int> _verifyCurrentlySelectedIncorrects = new List<int>();

		/// <summary>
		/// SetFlow reads _automation.TestMode, so the expected flow depends on the mode already set
		/// when this constructor runs.
		/// </summary>
		public Test_TutorialSelectableTable(ActivityDependencies dependencies, global::Imagine.Automation.IAutomation auto, Imagine.Interface.Factory.IVerticalScrollPaneFactory verticalScrollFactory, Imagine.Interface.Factory.ISelectableTableFactory selectableTableFactory) : base (dependencies, verticalScrollFactory, selectableTableFactory) {
			_automation = auto;
			_logger = dependencies.Logger;
			_automation.SetupAutomation(this, true);
			
			if (_debug)
			{
				_automation.Controller.CreateGrid(this);
				_automation.Controller.CreateMouseIndicator(this);
			}
			
			SetFlow();
		}
		

		[State(1)]
		public void SplashState() {
			// Splash and Intro hand the whole base state, with its state and interaction numbers,
			// to EmptyAutomationState and make no clicks here.
			_automation.EmptyAutomationState(base.SplashState, StateManager.State, StateManager.Interaction);
		}
		
		[State(2)]
		public void IntroState() {
			_automation.EmptyAutomationState(base.IntroState, StateManager.State, StateManager.Interaction);
		}

		[State(3)]
		public void Color1State() {
			// When automation signals the end, LetsGo runs and the base state is skipped.
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try {
				_currentInteraction = StateManager.Interaction;
				// The inner try logs a base-state exception as an activity error and still runs
				// the switch below; only failures in the automation steps reach the outer catch.
				try {
					base.Color1State();
				} catch (Exception e) {
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction) {
				case 0:
					// Interaction 0 records this state against the expected flow built in SetFlow.
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					break;
				case 6:
					// Builds the answer lists before interaction 9 indexes into them; the lists
					// start empty, which setAnswersLists needs because it only appends.
					setAnswersLists();
					break;
				case 9:
					// Each call does one click phase, so three scroll clicks take six calls before
					// one answer is chosen. Both modes pick a correct answer here; in
					// AllIncorrect, _workingAnswerList[0] would be an incorrect index.
					if (!_scrollDownDone)
					{
						moveScrollBar("down");
					}
					else if (_selectAnswerTimesThrough < 1)
					{
						if (_automation.TestMode == TestModes.AllCorrect)
						{
							selectAnswer(_workingAnswerList[0]);
						}
						else
						{
							selectAnswer(_correctAnswerIndex[0]);
						}
					}
					break;
				}
			} catch (Exception e) {
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}
		[State(4)]
		public void Color2State() {
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try {
				_currentInteraction = StateManager.Interaction;
				try {
					base.Color2State();
				} catch (Exception e) {
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction) {
				case 0:
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					break;
				case 4:
					// Runs only once state 3 has released exactly one answer; in AllIncorrect the
					// second correct index is chosen.
					if (_selectAnswerTimesThrough < 2)
					{
						if (_automation.TestMode == TestModes.AllCorrect)
						{
							selectAnswer(_workingAnswerList[0]);
						}
						else
						{
							selectAnswer(_correctAnswerIndex[1]);
						}
					}
					break;
				}
			} catch (Exception e) {
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}
		[State(5)]
		public void Color3State() {
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try {
				_currentInteraction = StateManager.Interaction;
				try {
					base.Color3State();
				} catch (Exception e) {
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction) {
				case 0:
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					break;
				case 4:
					// Adds the third answer; in AllIncorrect, _correctAnswerIndex[2] assumes the
					// question has at least three correct answers.
					if (_selectAnswerTimesThrough < 3)
					{
						if (_automation.TestMode == TestModes.AllCorrect)
						{
							selectAnswer(_workingAnswerList[0]);
						}
						else
						{
							selectAnswer(_correctAnswerIndex[2]);
						}
					}
					break;
				}
			} catch (Exception e) {
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}
		[State(6)]
		public void Color4State() {
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try {
				_currentInteraction = StateManager.Interaction;
				try {
					base.Color4State();
				} catch (Exception e) {
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction) {
				case 0:
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					// Resetting the counter in AllIncorrect lets interaction 2 pick two fresh
					// answers. Example: six answers with 0, 2 and 4 correct give working
					// [1,3,5,0,2,4]; states 3–5 remove 0, 2 and 4, so here 1 and 3 are picked,
					// then Ready.
					_firstTimeThroughIncorrectFromStateSix = true;
					if (_automation.TestMode == TestModes.AllIncorrect)
					{
						_selectAnswerTimesThrough = 0;
					}
					break;
				case 2:
					// In AllCorrect with 0, 2 and 4 correct, states 3–5 have already released all
					// three, so the counter equals the count of correct answers and Ready is
					// clicked straight away.
					if (_automation.TestMode == TestModes.AllCorrect)
					{
						if (_selectAnswerTimesThrough < _correctAnswerIndex.Count)
						{
							selectAnswer(_workingAnswerList[0]);
						}
						else
						{
							clickReadyButton();
						}
					}
					if (_automation.TestMode == TestModes.AllIncorrect)
					{
						if (_selectAnswerTimesThrough < 2)
						{
							selectAnswer(_workingAnswerList[0]);
						}
						else
						{
							clickReadyButton();
						}
					}
					break;
				}
			} catch (Exception e) {
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}
		[State(7)]
		public void TruckState() {
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try {
				_currentInteraction = StateManager.Interaction;
				try {
					base.TruckState();
				} catch (Exception e) {
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction) {
				case 0:
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					_firstTimeThroughIncorrectFromStateSeven = true;
					break;
				case 2:
					// Interaction 2 starts a new practice question: it bumps the question number,
					// clears per-question flags, counters and lists, and rebuilds the lists from
					// test_question. _clickedOnPopUpButton is not reset, so after the popup has
					// been dismissed once, later questions go straight to scrolling.
					_questionNumPractice++;
					_clickedOnReadyButton = false;
					_scrollDownDone = false;
					_forceCorrectChoice = false;
					_passedThroughIncorrectMode = false;
					_scrollDownClickCount = 0;
					_selectAnswerTimesThrough = 0;
					_workingAnswerList.Clear();
					_correctAnswerIndex.Clear();
					_inCorrectAnswerIndex.Clear();
					_verifyCurrentlySelectedCorrects.Clear();
					_verifyCurrentlySelectedIncorrects.Clear();
					setAnswersLists();
					break;
				case 3:
					// Before the popup is released, Ready is clicked first, and once that release
					// is recorded the popup button is clicked; after the popup, the list is
					// scrolled three times and then answers are chosen.
					if (_clickedOnPopUpButton)
					{
						if (!_scrollDownDone)
						{
							moveScrollBar("down");
						}
						else
						{
							if (_automation.TestMode == TestModes.AllCorrect)
							{
								if (_selectAnswerTimesThrough < _correctAnswerIndex.Count)
								{
									selectAnswer(_workingAnswerList[0]);
								}
								else
								{
									clickReadyButton();	//either in the Incorrect State or the Correct State
								}
							}
							if (_automation.TestMode == TestModes.AllIncorrect)
							{
								// A Ready release recorded in an earlier round resets the counter,
								// so another two answers from the front of the working list
								// (incorrect ones first) are chosen before Ready again.
								if (_clickedOnReadyButton)
								{
									_selectAnswerTimesThrough = 0;
									_clickedOnReadyButton = false;
								}
								if (_selectAnswerTimesThrough < 2)
								{
									selectAnswer(_workingAnswerList[0]);
								}
								else
								{
									clickReadyButton();	//This will move us into the Incorrect State.  In this TestMode we want to verify the flow
								}
							}
						}
					}
					else
					{
						if (_clickedOnReadyButton)
						{
							clickPopUpButton();
						}
						else
						{
							clickReadyButton();
						}
					}
					break;
				}
			} catch (Exception e) {
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}
		[State(8)]
		public void CorrectState() {
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try {
				_currentInteraction = StateManager.Interaction;
				try {
					base.CorrectState();
				} catch (Exception e) {
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction) {
				case 0:
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					//Here is where we check to see if passed through the Incorrect Mode in TestMode.AllIncorrect
					if ((_automation.TestMode == TestModes.AllIncorrect) && (_passedThroughIncorrectMode == false))
					{
						_logger.Error(string.Format("TestMode is AllIncorrect and we selected all correct answers without choosing any incorrect answers. Dataset {0} -- Question {1}", DataSet, _questionNumPractice));
						_passed = false;
					}
					if (_debug)
					{
						_logger.Info(string.Format("@@@@ DEBUG @@@@ In state 8.0 verifying from 6.3 tutorial"), false);
					}
					break;
				case 3:
					// Interaction 3 leaves the correct feedback through the MoveOn button.
					OnMoveOnButton();
					break;
				}
			} catch (Exception e) {
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}
		[State(9)]
		public void IncorrectState() {
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try {
				_currentInteraction = StateManager.Interaction;
				try {
					base.IncorrectState();
				} catch (Exception e) {
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction) {
				case 0:
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					// Any visit to IncorrectState fails an AllCorrect run.
					if (_automation.TestMode == TestModes.AllCorrect)
					{
						_logger.Error(string.Format("TestMode is AllCorrect and we selected an incorrect answer. Dataset {0} -- Question {1}", DataSet, _questionNumPractice));
						_passed = false;
					}
					// Only the first visit after state 6 or 7 opens resets the second-pass
					// counters; clearing both flags keeps later visits from resetting again until
					// one of those states re-arms them.
					if (_firstTimeThroughIncorrectFromStateSix || _firstTimeThroughIncorrectFromStateSeven)
					{
						// initialize for second pass
						_clickedOnReadyButton = false;	
						_finishAnsweringRemainingCorrect = false;
						_selectAnswerTimesThrough = 0;
						_clickTimesFirstCorrect = 0;
						if (_firstTimeThroughIncorrectFromStateSix)
						{
							_firstTimeThroughIncorrectFromStateSix = false;
						}
						if (_firstTimeThroughIncorrectFromStateSeven)
						{
							_firstTimeThroughIncorrectFromStateSeven = false;
						}
					}
					break;
				case 4:
					// An enabled MoveOn button ends the incorrect loop at once.
					if (NavBar.IsButtonEnabled(NavBarButton.MoveOn))
					{
						OnMoveOnButton();
					}
					else
					{
						// Runs once per Ready release. Trace: the counter is 0, so the lists are
						// rebuilt with correct answers only; one answer's click and release raise
						// it to 2, Ready's click and release raise it to 4, and the next pass here
						// sets _finishAnsweringRemainingCorrect.
						if (_clickedOnReadyButton)
						{
							//For this TestMode.  We want to verify the flow through the Incorrect state the first time through.  
							//The ready button is disabled in the Incorrect State the first time through. We want to answer two correct answers
							//and then answer one incorrect answer. Then click Ready
							_passedThroughIncorrectMode = true;
							// The rebuild mirrors setAnswersLists but fills the working list with
							// correct indices only, whatever the mode, and resets the answer
							// counter for the second pass.
							if (_clickTimesFirstCorrect < 2)
							{
								_selectAnswerTimesThrough = 0;
								_workingAnswerList.Clear();
								_correctAnswerIndex.Clear();
								_inCorrectAnswerIndex.Clear();
								for (int i = 0; i < test_question.AllAnswers.Count; i++)
								{
									if (test_question.CorrectAnswers.Contains(i))
									{
										_correctAnswerIndex.Add(i);
									}
									else
									{
										_inCorrectAnswerIndex.Add(i);
									}
								}
								for (int i = 0; i < _correctAnswerIndex.Count; i++)
								{
									_workingAnswerList.Add(_correctAnswerIndex[i]);
								}
							}
							if (_clickTimesFirstCorrect == 4)
							{
								_finishAnsweringRemainingCorrect = true;
							}
							_forceCorrectChoice = true;
							_clickedOnReadyButton = false;	//Need this because the loop goes through this code section a second time and we need to re-initialize
						}
						else
						{
							if (_forceCorrectChoice)
							{
								if (_clickTimesFirstCorrect < 2)
								{
									selectAnswer(_workingAnswerList[0]);
									_clickTimesFirstCorrect++;
								}
								else
								{
									if (_finishAnsweringRemainingCorrect)
									{
										// With _finishAnsweringRemainingCorrect set, answers are
										// chosen until the release counter reaches the question's
										// number of correct answers, then Ready is clicked.
										if (_selectAnswerTimesThrough < test_question.CorrectAnswers.Count)
										{
											selectAnswer(_workingAnswerList[0]);
										}
										else
										{
											clickReadyButton();
											_clickTimesFirstCorrect++;
										}
									}
									else
									{
										clickReadyButton();
										_clickTimesFirstCorrect++;
									}
								}
							}
							else
							{
								// Before any Ready release in this state, two answers from the
								// front of the working list are chosen, then Ready.
								if (_selectAnswerTimesThrough < 2)
								{
									selectAnswer(_workingAnswerList[0]);
								}
								else
								{
									clickReadyButton();
								}
							}
						}
					}
					break;
				}
			} catch (Exception e) {
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}
		[State(10)]
		public void OutroState() {
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try {
				_currentInteraction = StateManager.Interaction;
				try {
					base.OutroState();
				} catch (Exception e) {
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction) {
				case 0:
					_automation.VerifyFlow(StateManager.State, _currentInteraction);
					if (_debug)
					{
						_logger.Info(string.Format("@@@@ DEBUG @@@@ In state 10 verifying before clicking LetsGo"), false);
					}
					break;
				case 3:
					if (_debug)
					{
						_logger.Warning(string.Format("@@@@ DEBUG @@@@ TURN OFF DEBUG"));
					}
					// Interaction 3 posts the result only on its first pass; later passes move on
					// through AutomationLetsGo.
					if (!_posted)
					{
						// VerifyFlowAtEnd receives the running pass flag and returns the value
						// that is posted.
						_passed = _automation.VerifyFlowAtEnd(_passed);
						_posted = true;
						_logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet, false);
						_automation.PostFinalResult(_passed);
					}
					else
					{
						_automation.AutomationLetsGo(this);
					}
					break;
				}
			} catch (Exception e) {
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}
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
				_currentInteraction = StateManager.Interaction;
				try
				{
					base.RewardScreenState();
				}
				catch (Exception e)
				{
					_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
				// The reward screen moves on only at interaction 43.
				case 43:
					_automation.AutomationLetsGo(this);
					break;
				}
			}
			catch (Exception e)
			{
				_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}
		
		/// <summary>
		/// One call clicks the down or up button and the next call, while the click is still in
		/// progress, releases it and counts it. The count grows for either direction, and only the
		/// third release sets _scrollDownDone; TruckState resets the count per question.
		/// </summary>
		public void moveScrollBar(string direction)		// I couldn't get Drag and Drop to work, so instead we click three times
		{
			if (_automation.Controller.IsProcessingClick)
			{
				_automation.Controller.ReleaseMouseButton(0);
				_scrollDownClickCount++;
				if (_debug)
				{
					_logger.Info(string.Format("@@@@ DEBUG @@@@ moveScrollBar --> Number of times clicked down = {0}", _scrollDownClickCount.ToString()), false);
				}
				if (_scrollDownClickCount == 3)
				{
					_scrollDownDone = true;
				}
			}
			else
			{
				if (direction == "down")
				{
					_automation.Controller.ClickOnSprite(test_questionsScrollPane.DownButton);
				}
				else
				{
					_automation.Controller.ClickOnSprite(test_questionsScrollPane.UpButton);
				}
			}
		}

		/// <summary>
		/// Only the release phase sets _clickedOnReadyButton, which TruckState and IncorrectState
		/// read to choose their next step.
		/// </summary>
		public void clickReadyButton()
		{
			if (_automation.Controller.IsProcessingClick)
			{
				_automation.Controller.ReleaseMouseButton(0);
				_clickedOnReadyButton = true;
				if (_debug)
				{
					_logger.Info(string.Format("@@@@ DEBUG @@@@ clickReadyButton -- Release Mouse -- Ready Button for question ({0}) -- TestMode ({1})", _questionNumPractice, _automation.TestMode), false);
				}
			}
			else
			{
				_automation.Controller.ClickOnSprite(test_readyButton);
				if (_debug)
				{
					_logger.Info(string.Format("@@@@ DEBUG @@@@ clickReadyButton -- Click on Sprite -- Ready Button for question ({0}) -- TestMode ({1})", _questionNumPractice, _automation.TestMode), false);
				}
			}
		}

		/// <summary>
		/// Only the release phase sets _clickedOnPopUpButton, which moves TruckState from the
		/// Ready/popup clicks to scrolling.
		/// </summary>
		public void clickPopUpButton()
		{
			if (_automation.Controller.IsProcessingClick)
			{
				_automation.Controller.ReleaseMouseButton(0);
				_clickedOnPopUpButton = true;
				if (_debug)
				{
					_logger.Info(string.Format("@@@@ DEBUG @@@@ clickPopUpButton -- Release Mouse -- Popup Button -- TestMode ({0})", _automation.TestMode), false);
				}
			}
			else
			{
				_automation.Controller.ClickOnSprite(test_popUpButton);
				if (_debug)
				{
					_logger.Info(string.Format("@@@@ DEBUG @@@@ clickPopUpButton -- Click on Sprite -- Popup Button -- TestMode ({0})", _automation.TestMode), false);
				}
			}
		}
		
		/// <summary>
		/// The bookkeeping lists are updated on both the click and the release call, and the
		/// Contains checks keep each index once.
		/// </summary>
		public void selectAnswer(int indexValue)
		{
			if ((_correctAnswerIndex.Contains(indexValue)) && !(_verifyCurrentlySelectedCorrects.Contains(indexValue)))
			{
				_verifyCurrentlySelectedCorrects.Add(indexValue);
			}
			if ((_inCorrectAnswerIndex.Contains(indexValue)) && !(_verifyCurrentlySelectedIncorrects.Contains(indexValue)))
			{
				_verifyCurrentlySelectedIncorrects.Add(indexValue);
			}
			if (_automation.Controller.IsProcessingClick)
			{
				// On release the index leaves the working list, so its first element becomes the
				// next unreleased answer; Remove does nothing if the index is absent.
				_automation.Controller.ReleaseMouseButton(0);
				_workingAnswerList.Remove(indexValue);
				_selectAnswerTimesThrough++;
				if (_debug)
				{
					_logger.Info(string.Format("@@@@ DEBUG @@@@ selectAnswer -- Release Mouse from answer sprite index value {0} -- TestMode ({1})", indexValue, _automation.TestMode), false);
				}
			}
			else
			{
				_automation.Controller.ClickOnSprite(test_question.AllAnswers[indexValue]);
				if (_debug)
				{
					_logger.Info(string.Format("@@@@ DEBUG @@@@ selectAnswer -- Click on answer sprite index value {0} -- TestMode ({1})", indexValue, _automation.TestMode), false);
				}
			}
		}

		/// <summary>
		/// An index is correct when test_question.CorrectAnswers contains it. Nothing is cleared
		/// here, so callers must clear the lists first. Example: six answers with 0, 2 and 4
		/// correct give working [0,2,4] in AllCorrect and [1,3,5,0,2,4] in AllIncorrect, with
		/// incorrect indices first.
		/// </summary>
		public void setAnswersLists()
		{
			for (int i = 0; i < test_question.AllAnswers.Count; i++)
			{
				if (test_question.CorrectAnswers.Contains(i))
				{
					_correctAnswerIndex.Add(i);
				}
				else
				{
					_inCorrectAnswerIndex.Add(i);
				}
			}
			if (_automation.TestMode == TestModes.AllCorrect)
			{
				for (int i = 0; i < _correctAnswerIndex.Count; i++)
				{
					_workingAnswerList.Add(_correctAnswerIndex[i]);
				}
			}
			if (_automation.TestMode == TestModes.AllIncorrect)
			{
				for (int i = 0; i < _inCorrectAnswerIndex.Count; i++)
				{
					_workingAnswerList.Add(_inCorrectAnswerIndex[i]);
				}
				for (int i = 0; i < _correctAnswerIndex.Count; i++)
				{
					_workingAnswerList.Add(_correctAnswerIndex[i]);
				}
			}
			if (_debug)
			{
				for (int i = 0; i < _correctAnswerIndex.Count; i++)
				{
					_logger.Info(string.Format("@@@@ DEBUG @@@@ _correctAnswerIndex list value = {0} --> Used in TestMode AllCorrect.", _correctAnswerIndex[i]), false);
				}
				for (int i = 0; i < _inCorrectAnswerIndex.Count; i++)
				{
					_logger.Info(string.Format("@@@@ DEBUG @@@@ _inCorrectAnswerIndex list value = {0} --> Used in TestMode AllIncorrect.", _inCorrectAnswerIndex[i]), false);
				}
				for (int i = 0; i < _workingAnswerList.Count; i++)
				{
					_logger.Info(string.Format("@@@@ DEBUG @@@@ _workingAnswerList list value = {0} --> This should match the list from the running TestMode. ({1})", _workingAnswerList[i], _automation.TestMode), false);
				}
				_logger.Info(string.Format("@@@@ DEBUG @@@@ Number of Correct Answers = {0}", _correctAnswerIndex.Count), false);
				_logger.Info(string.Format("@@@@ DEBUG @@@@ Number of Incorrect Answers = {0}", _inCorrectAnswerIndex.Count), false);
				_logger.Info(string.Format("@@@@ DEBUG @@@@ _correctAnswerIndex list Break Point"), false);
			}
		}

		/// <summary>
		/// Each expected state is entered as "N.0", for example "3.0". State 9 is added only in
		/// AllIncorrect, where the run must pass through IncorrectState, and it is appended after
		/// state 10.
		/// </summary>
		private void SetFlow()
		{
			_automation.Flow.Add(string.Format("{0}.0", 1));
			_automation.Flow.Add(string.Format("{0}.0", 2));
			_automation.Flow.Add(string.Format("{0}.0", 3));
			_automation.Flow.Add(string.Format("{0}.0", 4));
			_automation.Flow.Add(string.Format("{0}.0", 5));
			_automation.Flow.Add(string.Format("{0}.0", 6));
			_automation.Flow.Add(string.Format("{0}.0", 7));
			_automation.Flow.Add(string.Format("{0}.0", 8));
			_automation.Flow.Add(string.Format("{0}.0", 10));
			if (_automation.TestMode == TestModes.AllIncorrect)
			{
				_automation.Flow.Add(string.Format("{0}.0", 9));
			}
		}
	}
}
