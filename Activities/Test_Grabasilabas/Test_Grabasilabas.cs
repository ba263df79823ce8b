/*
 * Runs the Grabasilabas activity as an automated test. Each state handler first runs the base
 * activity's handler, then uses the current interaction number to perform scripted input and
 * checks. The constructor registers the states the chosen test mode should visit, and each handler
 * reports its visit through VerifyFlow at interaction 0. Finish_Activity checks that flow and
 * posts the final result. Placement_State picks correct or wrong letters for the mode and drags
 * them through SelectAndDragLetterToBlank, and the two result states compare the branch the
 * activity took with _correctAnswerExpected. _automation.State is a step counter shared by the
 * drag helper, the recording helper and the final posting sequence, and each of them starts its
 * work at step 0.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface;
using Imagine.Automation;
using Imagine.Interface.Framework;
using Imagine.Interface.UI;
using QuaviTix;
using Imagine.Automation.Interface;
using Imagine.Interface.Sprites;
using Imagine.Interface.Attributes;
using Imagine.Interface.Primitives;
using Imagine.Interface.Static;

namespace Imagine.Activities.Test_Grabasilabas
{
	/// <summary>
	/// Marks the class as an automated activity test and lists the test modes it can run under. The
	/// TestMode a run uses decides which result states the constructor expects and which letters
	/// Placement_State drags.
	/// </summary>
	[AutomationActivityTest]
	[AutomationMode(TestModes.Test01, Language.Des, true)]
	[AutomationMode(TestModes.Test02, Language.Des, true)]
	[AutomationMode(TestModes.Test04, 1, Language.Des, true)]
	[AutomationMode(TestModes.Test05, 2, Language.Des, true)]
	[AutomationMode(TestModes.Test06, 3, Language.Des, true)]
	[AutomationMode(TestModes.NotAutomated, 9, Language.Des, true)]
	[AutomationMode(TestModes.Assessment1Incorrect, true)]
	[AutomationMode(TestModes.Assessment2Incorrect, true)]
	[AutomationMode(TestModes.Assessment3Incorrect, 1, true)]
	[AutomationMode(TestModes.AssessmentChange, 2, true)]
	[AutomationMode(TestModes.Test07, 3, true)]
	[AutomationMode(TestModes.Test08, 9, true)]
	public class Test_Grabasilabas : Grabasilabas.Grabasilabas
	{
		/**********************************
		 * Test Variables                 *
		 **********************************/

		int _selectLetterState;

        /// <summary>
        /// Counts visits to the correct-result state and is incremented at interaction 0 of
        /// Correct_Selection_State. Placement_State compares it with DataSet, or with 4 for
        /// NotAutomated and Test08, to decide when a mode switches from correct to wrong letters.
        /// </summary>
        int _correctAnswerCount;

        /// <summary>
        /// Index into test_letterList of the wrong letter last handed out by
        /// GetNextWrongAssessmentAnswer. It keeps its old value, starting at 0, when no unused
        /// wrong letter is left.
        /// </summary>
        int _currentAnswer;

        /// <summary>
        /// Interaction number captured at the start of each handler, before the base handler runs.
        /// The test switch afterwards therefore acts on the interaction the handler was entered
        /// with, whatever the base call does. -1 means no handler has run yet.
        /// </summary>
        int _currentInteraction = -1;

        /// <summary>
        /// Automation service from the constructor. It holds the test mode, the expected flow, the
        /// shared step counter State and the Controller used for every click and drag.
        /// </summary>
        readonly IAutomation _automation;

        readonly ILogger _logger;

        readonly IAutomationDetector _automationDetector;           // used to see if we are in GUI mode - and if we are, to be more lenient in our click on point logic.
                                                                    // WHY??? because in Game Mode, mouse events are send directly to Unity, which makes it more likely we will
                                                                    // get points off of sprites because the sprites shift depending on resolution.  In GUI Mode, mouse events
                                                                    // are sent with standard windows methods, which avoid this problem.
        bool _passed = true;

        /// <summary>
        /// Set true when Placement_State picks a correct letter and false by
        /// GetNextWrongAssessmentAnswer. The value left by the last pick before Done is what the
        /// two result states check at their interaction 0. _passed, declared above, starts true and
        /// is set false only by those checks.
        /// </summary>
        bool _correctAnswerExpected = true;

        /// <summary>
        /// Set on the step after PostFinalResult. From then on, Finish_Activity interaction 4 only
        /// hands control back through AutomationLetsGo.
        /// </summary>
        bool _posted;

        /// <summary>
        /// True once the first letter of the current round has been dropped, and reset at Placement
        /// interaction 2. Only the Miscellaneous branch reads it, choosing the correct first letter
        /// only while it is false.
        /// </summary>
        bool _firstLetterSelected;

        /// <summary>
        /// Maps each test_letterList index whose text matches neither correct letter to whether it
        /// has already been used as a wrong answer. It is cleared at Placement interaction 0 and
        /// filled at interaction 2.
        /// </summary>
        Dictionary<int, bool> _incorrectLetterAnswers = new Dictionary<int, bool>();

        /// <summary>
        /// Current mouse position during a drag. It starts at the point ClickOnSprite returns, and
        /// WalkToPoint then moves it through its ref parameter until it lies within epsilon of
        /// _endingPoint.
        /// </summary>
        Point _startingPoint;

        /// <summary>
        /// Drop target saved on the drag's first step, so later calls of SelectAndDragLetterToBlank
        /// keep walking to the same point.
        /// </summary>
        Point _endingPoint;

        /// <summary>
        /// Letter sprite chosen on each call of Placement interaction 4. SelectAndDragLetterToBlank
        /// only uses it on the drag's first step, when it clicks the sprite.
        /// </summary>
        IText CurrentLetter;

        /// <summary>
        /// Reference time for the 750 ms wait in Finish_Activity. It is set at construction and
        /// reset at Finish_Activity interaction 3.
        /// </summary>
        DateTime _startTime;

        /// <summary>
        /// Clock source for _startTime and for the elapsed-time check before the result is posted.
        /// </summary>
        readonly IDateTime _dateTime;

        // To conform to new screen animation sequence, we need to wait a bit before testing for results
        // (so we know no further changes will be made to the local results string).
        // Next test results will start after 750 milliseconds of inactivity from this test.
        Dictionary<string, object> _listScriptString;


        /*********************************
        * Constructor                    *
        *********************************/
        public Test_Grabasilabas(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector, IDateTime dateTime)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
			// Hands this activity to the automation service before any flow is registered or
			// TestMode is branched on below.
			_automation.SetupAutomation(this, true); 
            _automationDetector = automationDetector;
            _dateTime = dateTime;
            _startTime = _dateTime.Now;
            _logger.Info(string.Format("             @@@@@@@@@@@@@@@  Language = ({0}), TestMode = ({1})  @@@@@@@@@@@@@@",
                Student.L1, _automation.TestMode));

            /********************************************
            * Add Flows                                 *
            ********************************************/
            _automation.Flow.Add(string.Format("{0}.{1}", IntroState, 0), false);
            // Like the Intro entry above, every run expects this state and the ones that follow.
            // Each key is the state, a dot and 0, which is the interaction at which every handler
            // below calls VerifyFlow. Each entry starts as false.
            _automation.Flow.Add(string.Format("{0}.{1}", PlacementState, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", SetUpRecordingState, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", RecordingAState, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", RecordingBState, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", ClickPlayButton, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", ListenToRecording, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", FinishActivity, 0), false);

            // Modes whose rounds include correct answers expect the correct-result state. Modes
            // that later switch to wrong answers also expect the incorrect-result state.
            if (_automation.TestMode == TestModes.Test01 ||
                _automation.TestMode == TestModes.Test04 ||
                _automation.TestMode == TestModes.Test05 ||
                _automation.TestMode == TestModes.AssessmentChange ||
                _automation.TestMode == TestModes.Test06 ||
                _automation.TestMode == TestModes.Test07 ||
                _automation.TestMode == TestModes.NotAutomated ||
                _automation.TestMode == TestModes.Test08 ||
                _automation.TestMode == TestModes.Assessment1Incorrect ||
                _automation.TestMode == TestModes.Assessment3Incorrect)
            {
                // Test01 and Assessment1Incorrect always drag the correct letters in
                // Placement_State, so only the correct-result state is expected for them.
                if (_automation.TestMode == TestModes.Test01 ||
                    _automation.TestMode == TestModes.Assessment1Incorrect)
                {
                    _automation.Flow.Add(string.Format("{0}.{1}", CorrectSelectionState, 0), false);
                }
                else
                {
                    // Mixed modes answer correctly while _correctAnswerCount is below DataSet (or
                    // 4) and wrongly afterwards, so both result states are expected.
                    _automation.Flow.Add(string.Format("{0}.{1}", CorrectSelectionState, 0), false);
                    _automation.Flow.Add(string.Format("{0}.{1}", IncorrectSelectionState, 0), false);
                }                
            }

            // Test02 and Assessment2Incorrect always drag wrong letters, so only the
            // incorrect-result state is expected. Miscellaneous registers neither here and adds
            // each one in Placement_State the first time an answer of that kind is chosen.
            if (_automation.TestMode == TestModes.Test02 ||
                _automation.TestMode == TestModes.Assessment2Incorrect)
            {
                _automation.Flow.Add(string.Format("{0}.{1}", IncorrectSelectionState, 0), false);
            }
        }

        /**********************************
        * Test States
        **********************************/

		#region State_1:Intro

		[State(IntroState)]
		public void Intro_State()
		{
            // When the automation decides the activity should end, LetsGo replaces both the base
            // handler and the test logic for this call. Every handler below starts the same way.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

		    try
		    {
                _currentInteraction = StateManager.Interaction;

                // An exception from the product's own handler is logged as a product failure and
                // ends the test as failed. The test-specific switch below still runs for this
                // call.
                try
                {
                    // Allow normal execution of state
                    base.Intro_State();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", 
                        StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                // Add Test-Specific logic after
                switch (_currentInteraction)
                {
                    case 0:
		                // Records that Intro was reached at interaction 0, so the registered flow
		                // can be checked at the end.
		                _automation.VerifyFlow(StateManager.State, _currentInteraction);

	                    // for debugging:
	                    if (_automation.Script != null && (_automation.TestType & TestTypes.Playback) != TestTypes.Playback)
	                    {
							// The script is kept only when one exists and the test type lacks the
							// Playback bit. The mask test is false whenever that bit is set,
							// whatever other bits are present.
							_logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL");
							_listScriptString = _automation.Script;
	                    }
	                    else
	                    {
							_logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL");
						}

                        // Tempory: Turn OFF mouse over in test mode
                        if (UtilBar.IsShowing == true)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                        
                            // The UtilBar is disabled only if it is showing at Intro interaction
                            // 0, and nothing in this class enables it again.
                            UtilBar.Disable();
                        }
                        break;
                }
		    }
		    catch (Exception e)
		    {
		        // Any other exception from the test logic is logged as a script error together
		        // with the automation step counter, and it also ends the test as failed. Every
		        // handler below closes with the same catch.
		        _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", 
                    StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
		    }
		}

		#endregion

		#region State_2:Placement

		[State(PlacementState)]
		public void Placement_State()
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
                    // Allow normal execution of state
                    base.Placement_State();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", 
                        StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                // Add Test-Specific logic after
                switch (_currentInteraction)
                {
                    case 0:
                        // Besides reporting the visit, interaction 0 resets the per-round test
                        // state. The drag sequence returns to its first step and the wrong-letter
                        // record is emptied, so wrong letters are handed out afresh each time
                        // Placement starts over.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Let's initialize everything here
                        _selectLetterState = 0;
                        _incorrectLetterAnswers.Clear();
                        break;

                    case 2:
                        // Interaction 2 clears the first-letter flag and fills the dictionary with
                        // every index whose text differs from both correct letters. Example:
                        // letters A, B, C, D, E with correct letters B and D give keys 0, 2 and 4,
                        // all marked unused.
                        _firstLetterSelected = false;

                        // populate dictionary on first encounter
                        for (int i = 0; i < test_letterList.Count; i++)
                        {
                            if (test_letterList[i].GetText() != test_correctFirstLetter.GetText()
                                && test_letterList[i].GetText() != test_correctSecondLetter.GetText())
                            {
                                // Dictionary.Add throws if the index is already present, and the
                                // outer catch would then log a script error. Clearing at
                                // interaction 0 keeps the keys unique within a round.
                                _incorrectLetterAnswers.Add(i, false);
                            }
                        }

                        break;

                    case 4:
                        // Interaction 4 is handled over successive calls. _selectLetterState steps
                        // from 0 to 3 through dragging the first letter, dragging the second
                        // letter, pressing Done and releasing the mouse, and the two drag steps
                        // advance only when the drag reports completion.
                        switch (_selectLetterState)
                        {
                            // Test01 and Assessment1Incorrect always drag the correct letter. The
                            // mixed modes do so until _correctAnswerCount reaches DataSet, or 4
                            // for NotAutomated and Test08. Example: Test04 with a DataSet of 3
                            // drags correct letters in the first three rounds and wrong ones after
                            // that. Modes not named in any branch drag wrong letters.
                            case 0:
                                // grab correct answer on first click
                                if (_automation.TestMode == TestModes.Test01 ||
                                    _automation.TestMode == TestModes.Assessment1Incorrect ||
                                    (_automation.TestMode == TestModes.Test04 && _correctAnswerCount < DataSet) ||
                                    (_automation.TestMode == TestModes.Assessment3Incorrect && _correctAnswerCount < DataSet) ||
                                    (_automation.TestMode == TestModes.Test05 && _correctAnswerCount < DataSet) ||
                                    (_automation.TestMode == TestModes.AssessmentChange && _correctAnswerCount < DataSet) ||
                                    (_automation.TestMode == TestModes.Test06 && _correctAnswerCount < DataSet) ||
                                    (_automation.TestMode == TestModes.Test07 && _correctAnswerCount < DataSet) ||
                                    (_automation.TestMode == TestModes.NotAutomated && _correctAnswerCount < 4) ||
                                    (_automation.TestMode == TestModes.Test08 && _correctAnswerCount < 4))
                                {
                                    _correctAnswerExpected = true;
                                    CurrentLetter = test_correctFirstLetter;
                                }
                                else if (_automation.TestMode == TestModes.Test02 ||
                                    _automation.TestMode == TestModes.Assessment2Incorrect)
                                {
                                    // GetNextWrongAssessmentAnswer sets _currentAnswer and clears
                                    // _correctAnswerExpected. If every wrong letter has already
                                    // been used, both keep their previous values, and the letter
                                    // at the old index is chosen again.
                                    GetNextWrongAssessmentAnswer();
                                    CurrentLetter = test_letterList[_currentAnswer];
                                }
                                else if (_automation.TestMode == TestModes.Miscellaneous)
                                {
                                    // In Miscellaneous mode, the automation's answer for key "0"
                                    // picks the correct first letter while none has been dropped
                                    // this round; otherwise the next wrong letter is picked. The
                                    // matching result state is added to the flow only if it is not
                                    // registered yet.
                                    if (_automation.GetAnswer("0") && 
                                        _firstLetterSelected == false)
                                    {
                                        _correctAnswerExpected = true;
                                        CurrentLetter = test_correctFirstLetter;
                                        if (!_automation.Flow.ContainsKey(string.Format("{0}.{1}", CorrectSelectionState, 0)))
                                        {
                                            _automation.Flow.Add(string.Format("{0}.{1}", CorrectSelectionState, 0), false);
                                        }

                                    }
                                    else
                                    {
                                        GetNextWrongAssessmentAnswer();
                                        CurrentLetter = test_letterList[_currentAnswer];
                                        if (!_automation.Flow.ContainsKey(string.Format("{0}.{1}", IncorrectSelectionState, 0)))
                                        {
                                            _automation.Flow.Add(string.Format("{0}.{1}", IncorrectSelectionState, 0), false);
                                        }
                                    }

                               
                                
                                }
                                else
                                {
                                    GetNextWrongAssessmentAnswer();
                                    CurrentLetter = test_letterList[_currentAnswer];
                                }

                                // The choice above is made again on every call while the drag is
                                // in progress, so each call in a wrong-answer branch marks another
                                // dictionary entry used. The letter picked on the drag's first
                                // step is the one actually moved. The sequence moves to the second
                                // letter only once the drop is done.
                                if (SelectAndDragLetterToBlank(CurrentLetter, test_targetAssessmentBlank.GetFirstBlankLocation()))
                                {
                                    ++_selectLetterState;
                                    _firstLetterSelected = true;
                                }
                                
                                break;

                            case 1:
                                // Move the Second Letter From the pool onto the 2nd blank - not over it
                                Point endPoint = test_targetAssessmentBlank.GetSecondBlankLocation();
                                // The target is moved right from the second blank's location by
                                // half that blank's letter width. Example: location X 200 with
                                // width 40 gives X 220.
                                endPoint.X = endPoint.X + (test_targetAssessmentBlank.GetSecondBlankLetterWidth() / 2);

                                // This is the same choice as for the first letter, and
                                // _correctAnswerCount only changes in the result state after Done.
                                // Outside Miscellaneous, both letters of a round are therefore
                                // correct or both are wrong.
                                if (_automation.TestMode == TestModes.Test01 ||
                                    _automation.TestMode == TestModes.Assessment1Incorrect ||
                                    (_automation.TestMode == TestModes.Test04 && _correctAnswerCount < DataSet) ||
                                    (_automation.TestMode == TestModes.Assessment3Incorrect && _correctAnswerCount < DataSet) ||
                                    (_automation.TestMode == TestModes.Test05 && _correctAnswerCount < DataSet) ||
                                    (_automation.TestMode == TestModes.AssessmentChange && _correctAnswerCount < DataSet) ||
                                    (_automation.TestMode == TestModes.Test06 && _correctAnswerCount < DataSet) ||
                                    (_automation.TestMode == TestModes.Test07 && _correctAnswerCount < DataSet) ||
                                    (_automation.TestMode == TestModes.NotAutomated && _correctAnswerCount < 4) ||
                                    (_automation.TestMode == TestModes.Test08 && _correctAnswerCount < 4))
                                {
                                    _correctAnswerExpected = true;
                                    CurrentLetter = test_correctSecondLetter;
                                }
                                else if (_automation.TestMode == TestModes.Test02 ||
                                    _automation.TestMode == TestModes.Assessment2Incorrect)
                                {
                                    GetNextWrongAssessmentAnswer();
                                    CurrentLetter = test_letterList[_currentAnswer];
                                }
                                else if (_automation.TestMode == TestModes.Miscellaneous)
                                {
                                    // The answer key for the second letter is the index of the
                                    // correct second letter in test_letterList. Example: the
                                    // correct second letter at index 3 gives key "3".
                                    int MiscMenuItem = FindIndexOfSecondCorrectAnswer();
 
                                    if (_automation.GetAnswer(MiscMenuItem.ToString()))
                                    {
                                        _correctAnswerExpected = true;
                                        CurrentLetter = test_correctSecondLetter;
                                        if (! _automation.Flow.ContainsKey(string.Format("{0}.{1}", CorrectSelectionState, 0)))
                                        {
                                            _automation.Flow.Add(string.Format("{0}.{1}", CorrectSelectionState, 0), false);
                                        }

                                    }
                                    else
                                    {
                                        GetNextWrongAssessmentAnswer();
                                        CurrentLetter = test_letterList[_currentAnswer];
                                        if (!_automation.Flow.ContainsKey(string.Format("{0}.{1}", IncorrectSelectionState, 0)))
                                        {
                                            _automation.Flow.Add(string.Format("{0}.{1}", IncorrectSelectionState, 0), false);
                                        }
                                    }
      
                                
                                }
                                else
                                {
                                    GetNextWrongAssessmentAnswer();
                                    CurrentLetter = test_letterList[_currentAnswer];
                                }

                                // Once the second drop is done, the sequence moves on to the Done
                                // step. Until then, this step repeats on each call with endPoint
                                // recomputed.
                                if (SelectAndDragLetterToBlank(CurrentLetter, endPoint))
                                {
                                    ++_selectLetterState;
                                }
                                break;
                                
                            // Done is clicked once and the step advances at once. Step 3 then
                            // releases the button on every later call of interaction 4 and never
                            // advances further.
                            case 2:
                                // press Done button
                                _automation.Controller.ClickOnSprite(test_doneButtonRect);
                                ++_selectLetterState;
                                break;

                            case 3:
                                // release mouse button
                                _automation.Controller.ReleaseMouseButton();
                                break;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", 
                    StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
		}

		#endregion

		#region State_3:Correct_Selection

		[State(CorrectSelectionState)]
		public void Correct_Selection_State()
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
                    // Allow normal execution of state
                    base.Correct_Selection_State();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", 
                        StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                // Add Test-Specific logic after
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Each visit counts as a correct round, which moves the mixed modes
                        // towards wrong answers in Placement_State. Arriving here when a wrong
                        // letter was expected clears _passed, which is only reported in
                        // Finish_Activity and does not end the test now.
                        ++_correctAnswerCount;

                        if (!_correctAnswerExpected)
                        {
                            _passed = false;
                            _logger.Error(string.Format("FAIL - In the Correct Answer State when an incorrect answer was given."));
                        }

                        break;

                    case 3:
                        // At interaction 3, move-on is triggered only while the NavBar is showing;
                        // otherwise this call does nothing.
                        if (NavBar.IsShowing == true)
                        {
                            OnMoveOnButton();
                        }

						break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", 
                    StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
		}

		#endregion

		#region State_4:Incorrect_Selection

		[State(IncorrectSelectionState)]
		public void Incorrect_Selection_State()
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
                    // Allow normal execution of state
                    base.Incorrect_Selection_State();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", 
                        StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                // Add Test-Specific logic after
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Mirror of the check in Correct_Selection_State: arriving here when a
                        // correct answer was expected clears _passed. _correctAnswerCount is left
                        // unchanged.
                        if (_correctAnswerExpected)
                        {
                            _passed = false;
                            _logger.Error(string.Format("FAIL - In the InCorrect Answer State when a correct answer was given."));
                        }

                        break;

                    case 10:
                        // The incorrect-result state is left at interaction 10, whereas the
                        // correct-result state moves on at interaction 3.
                        if (NavBar.IsShowing == true)
                        {
                            OnMoveOnButton();
                        }

						break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", 
                    StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
		}

		#endregion

		#region State_5:Setting_Up_Recording

		[State(SetUpRecordingState)]
		public void Set_Up_Recording_State()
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
                    // Allow normal execution of state
                    base.Set_Up_Recording_State();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", 
                        StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                // Add Test-Specific logic after
                switch (_currentInteraction)
                {
                    case 0:
                        // This state only records its visit; everything else it does comes from
                        // the base handler.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", 
                    StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
		}

		#endregion

		#region State_6:Recording_A

		[State(RecordingAState)]
		public void Recording_A_State()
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
                    // Allow normal execution of state
                    base.Recording_A_State();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                        StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                // Add Test-Specific logic after
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Resets the shared step counter so that SelectRecordStopPlayBack starts
                        // from its first click at interaction 8. A count left over from the letter
                        // drag would skip clicks.
                        _automation.State = 0;
 
                        break;

                    case 8:
                        // Runs one click or release step of the recording sequence on each call of
                        // interaction 8.
                        SelectRecordStopPlayBack();
                        break;
                }
		    }
		    catch (Exception e)
		    {
		        _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", 
                    StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
		    }
		}

		#endregion

		#region State_7:Recording_B

		[State(RecordingBState)]
		public void Recording_B_State()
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
                    // Allow normal execution of state
                    base.Recording_B_State();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                        StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                // Add Test-Specific logic after
                switch (_currentInteraction)
                {					
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        break;

                    case 2:
                        // Recording_B, Click_Play_Button and Listen_To_Recording run the same
                        // sequence at interactions 2, 3 and 4. None of them resets the counter;
                        // each continues from the value the previous sequence left, which is 0
                        // once its final release at step 3 has run.
                        SelectRecordStopPlayBack();
                        break;
                }
		    }
		    catch (Exception e)
		    {
		        _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", 
                    StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
		    }
		}

		#endregion

		#region State_8:Click_Play_Button

		[State(ClickPlayButton)]
		public void Click_Play_Button()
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
                    // Allow normal execution of state
                    base.Click_Play_Button();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                        StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                // Add Test-Specific logic after
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        break;

                    case 3:
                        // Same click sequence as in the recording states, run at interaction 3 of
                        // this state.
                        SelectRecordStopPlayBack();
                        break;
                }
		    }
		    catch (Exception e)
		    {
		        _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", 
                    StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
		    }
		}

		#endregion

		#region State_9:Listen_To_Recording

		[State(ListenToRecording)]
		public void Listen_To_Recording()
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
                    // Allow normal execution of state
                    base.Listen_To_Recording();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                        StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                // Add Test-Specific logic after
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        break;

                    case 4:
                       // Same click sequence again, run at interaction 4 of this state.
                       SelectRecordStopPlayBack();
                        break;
                }
		    }
		    catch (Exception e)
		    {
		        _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", 
                    StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
		    }
		}

		#endregion

		#region StateD:Finish_Activity

		[State(FinishActivity)]
		public void Finish_Activity()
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
                    // Allow normal execution of state
                    base.Finish_Activity();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                        StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                // Add Test-Specific logic after
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 3:
						// Remember when this interaction started, so results are only checked
						// once the screen animation has had time to finish.
						_startTime = _dateTime.Now;
                        break;

                    case 4:
                        // The result is posted over several calls, once more than 750 ms have
                        // passed since interaction 3. Step 0 folds the flow check into _passed,
                        // step 1 only advances, step 2 posts _passed and step 3 sets _posted.
                        // Example: calls at 500 ms do nothing, and calls after 750 ms each run one
                        // step. Step 0 runs only if _automation.State is 0 when the wait ends.
                        if (_posted == false)
                        {
							if ((_dateTime.Now - _startTime).TotalMilliseconds > 750) // 750
							{
                                switch (_automation.State)
                                {
                                    case 0:
                                        // VerifyFlowAtEnd receives the outcome of the answer
                                        // checks, and its return value replaces _passed, becoming
                                        // the value posted at step 2.
                                        _passed = _automation.VerifyFlowAtEnd(_passed);

                                        ++_automation.State;
                                        break;

                                    case 1:
                                        ++_automation.State;
                                        break;

                                    case 2:
                                        _automation.PostFinalResult(_passed);

                                        ++_automation.State;
                                        break;

                                    case 3:
                                        _posted = true;
                                        break;
                                }
							}
                        }
						else
                        {
                            // After posting, every further call of interaction 4 hands control
                            // back through AutomationLetsGo.
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
		    }
		    catch (Exception e)
		    {
		        _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", 
                    StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
		    }
		}

		#endregion

        #region Helper Methods

        /// <summary>
        /// Steps the record, stop and play clicks through _automation.State, one action per call.
        /// Step 0 clicks the start/play sprite, step 1 clicks stop, step 2 clicks start/play again
        /// and step 3 waits. A call that finds the mouse button down only releases it. If the
        /// counter is 3, that release returns it to 0, so the next recording state can run the
        /// sequence again.
        /// </summary>
        public void SelectRecordStopPlayBack()
        {
            // allow button to be released
            if (_automation.Controller.IsMouseButtonPressed())
            {
                _automation.Controller.ReleaseMouseButton();

                // Goto State 0 after last action - for debugging
                if (_automation.State == 3)
                {
                    _automation.State = 0;
                }
                
                return;
            }

            switch (_automation.State)
            {
                case 0:
                    _automation.Controller.ClickOnSprite(test_startAndPlayRecordingRec);

                    _automation.State++;
                    break;

                // Steps 1 and 2 stay where they are until UserInput.IsEnabled is true, so the
                // counter only moves after the product accepts input again.
                case 1:
                    // wait to start recording before clicking on stop
                    if (UserInput.IsEnabled)
                    {
                        _automation.Controller.ClickOnSprite(test_stopRecordingRec);

                        _automation.State++;
                    }
                    break;

                case 2:
                    // wait for recording to stop before clicking on play
                    if (UserInput.IsEnabled)
                    {
                        _automation.Controller.ClickOnSprite(test_startAndPlayRecordingRec);

                        _automation.State++;
                    }
                    break;
            }
        }

        /// <summary>
        /// Drags Answer to EndPoint over several calls using _automation.State. Step 0 stores the
        /// target, clicks the sprite and takes the returned point as the start; step 1 walks that
        /// point towards the target on each call. Returns true only on the call that releases the
        /// button and resets the counter to 0. Answer and EndPoint are only read on step 0.
        /// </summary>
        public bool SelectAndDragLetterToBlank(ISprite Answer, Point EndPoint)
        {
			switch (_automation.State)
			{
				case 0:
					// Move the correct letter from the pool onto the 1st blank - not over it
					// The reason for not moving the letter directly over the blank is
					// because the blank might be empty and we want to give the student a chance to make an error on purpose
					_endingPoint = EndPoint;

					_startingPoint = _automation.Controller.ClickOnSprite(Answer);

					++_automation.State;
					break;

				case 1:
					// Align the mouse cursor's click point with the EndingPoint on the sprite if you plan to
					// click on that particular sprite in the same activity (this asssumes you are not moving it)
                    // NOTE: In Game Mode (vs GUI Mode) we are more strict on point accuracy.
					float epsilon = 10; // if able to click within 10 "pixels" of the correct point, Imagine will talk it as being valid.
                    // Tolerance for reaching the target is 10 in GUI mode and 0.5 otherwise.
                    // Example: in Game Mode the walk only finishes within 0.5 of _endingPoint.
                    if (!_automationDetector.IsGUIMode)
                    {
                        epsilon = 0.5f;
                    }

                    // The walk is attempted only while the controller is still processing the
                    // click. WalkToPoint updates _startingPoint through its ref argument, so
                    // progress carries over between calls.
                    if (_automation.Controller.IsProcessingClick &&
                        _automation.Controller.WalkToPoint(ref _startingPoint, _endingPoint, epsilon))
                    {
                        _automation.Controller.ReleaseMouseButton();
                        _automation.State = 0;
                        return true;
                    }
                    break;
			}

            return false;
        }

        /// <summary>
        /// Takes the first unused entry in the dictionary's enumeration order, marks it used and
        /// makes it the current wrong answer. The loop breaks right after the write, so the
        /// enumerator is never advanced past the change. Example: keys 0, 2 and 4 are handed out in
        /// order, and a fourth call finds no unused entry and changes nothing.
        /// </summary>
        public void GetNextWrongAssessmentAnswer()
        {
            // Find the next item in the dictionary to use as the incorrect answer
            foreach (KeyValuePair<int, bool> entry in _incorrectLetterAnswers)
            {
                if (entry.Value == false)
                {
                    _incorrectLetterAnswers[entry.Key] = true;
                    _currentAnswer = entry.Key;
                    _correctAnswerExpected = false;
                    break;
                }
            }
        }

        /// <summary>
        /// Searches from index 1, not 0, for a letter whose text equals the correct second letter's
        /// text and returns its index. When nothing matches, 1 is returned, so the result is at
        /// least 1.
        /// </summary>
        private int FindIndexOfSecondCorrectAnswer()
        {
            for (int index = 1; index < test_letterList.Count; ++index)
            {
                if (test_letterList[index].GetText() == test_correctSecondLetter.GetText())
                {
                    return index;
                }
            }

            return 1;
        }

		#endregion
	}
}
