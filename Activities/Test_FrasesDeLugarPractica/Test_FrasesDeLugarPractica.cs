/*
 * Drives an automated play-through of the place-phrase practice activity by subclassing it and
 * hooking five of its states. Each override first gives automation a chance to stop the run, then
 * runs the activity's own state logic. At chosen interactions it then checks the visited flow, or
 * drags the object onto the target or onto a distractor. The drag is a two-step routine spread
 * over repeated calls and paced by the shared `_automation.State` counter, which the End state's
 * result posting also steps through. Fields carry several values from one question to the next:
 * whether a correct answer is expected, which distractor to try, the question number and the
 * overall verdict, which End checks against the flow and posts.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Activities.FrasesDeLugarPractica;
using QuaviTix;
using Imagine.Data;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites.UnityImages;
using UnityEngine;

namespace Imagine.Activities.Test_FrasesDeLugarPractica
{
	[AutomationModeAttribute(TestModes.PassFast, Language.Spanish, true)]
	[AutomationModeAttribute(TestModes.Audio, 1, true)]
	[AutomationActivityTestAttribute]
	[AutomationModeAttribute(TestModes.selectAll, new int[] {1,2,3,4,5,6,7,8}, Language.Spanish, true)]
	[AutomationModeAttribute(TestModes.TouchInteractions, Language.Spanish, true)]
	[AutomationModeAttribute(TestModes.TouchPassFast, 1, true)]
	[AutomationModeAttribute(TestModes.TouchSelectAll, new int[] {1,2,3,4,5,6,7,8}, true)]
    public class Test_FrasesDeLugarPractica : FrasesDeLugarPractica.FrasesDeLugarPractica
    {
		// Which distractor the next wrong drag uses. It starts at 0 for each question, steps up
		// after an incorrect answer when there are several distractors, and is set to the last one
		// in select-all modes.
		private int _distractorSelectionIndex = 0;
		private readonly IAutomation _automation;
		private readonly ILogger _logger;
		private bool _posted =false;
		// Holds the automation script, copied at interaction 0 of ActivityStart when a script
		// exists and the mode is not valJson.
		private Dictionary<string, object> listScriptString = null;
		// Captured before the base state runs, so the switch in each state reacts to the
		// interaction current on entry rather than to any value the base state leaves behind.
		private int _currentInteraction = -1;
		// One-based question number. It appears in failure messages and, in valJsonAnswers mode,
		// is the key passed to GetAnswer. It advances only when the Correct state is reached.
		private int _questionsCount = 1;
        // Running verdict. It is cleared by a wrong-route check, then passed through
        // VerifyFlowAtEnd before being posted.
        private bool _passed = true;
		private readonly IAutomationDetector _automationDetector;
		private DateTime _startTime;
		private readonly IDateTime _dateTime;
		private Point _startingPoint;
		private Point _endingPoint;
		// Records what the last drag was meant to produce; Correct and Incorrect compare it with
		// the state actually reached.
		private bool _correctAnswerExpected = true;

		// Assigns `_automation` before SetFlow runs, because SetFlow writes into
		// `_automation.Flow`; the start time comes from the injected clock.
		public Test_FrasesDeLugarPractica(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector, IDateTime dateTime) : base(dependencies)
		{
			_automation = auto;
			_logger = dependencies.Logger;
			_automation.SetupAutomation(this, true);
			_automationDetector = automationDetector;
			_dateTime = dateTime;
			_startTime = _dateTime.Now;
			SetFlow();
		}

		[State((int)StatesList.ActivityStart)]
		public void ActivityStart_State()
		{
			// When automation asks to stop, LetsGo runs cleanup and the base state is skipped for
			// this call; every state override below begins the same way.
			if (_automation.CheckToEndActivity())
			{
				LetsGo();	//Used when automation stops to run automation clean up
				return;
			}

			// The inner try keeps failures thrown by the activity's own state code apart from
			// failures in this script. Either kind marks the test failed and requests an end, but
			// after a product failure the switch below still runs.
			try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.ActivityStart_State();
                }
                catch (Exception err)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + err.Message);
                    _logger.Error(err.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);

                        if (_automation.Script != null && _automation.TestMode != TestModes.valJson)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL", false);
                            listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL", false);
						}
						break;
				}
			}
			catch (Exception err)
			{
				_logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + err.Message);
				_logger.Error(err.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
		}

		[State((int)StatesList.CreateObjectToPlace)]
        public void CreateObjectToPlace_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();   //Used when automation stops to run automation clean up
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.CreateObjectToPlace_State();
                }
                catch (Exception err)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + err.Message);
                    _logger.Error(err.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
                    case 7:
                        // Answers correctly in the pass-fast modes, or in valJsonAnswers mode when
                        // the stored answer for this question allows it; for question 3 the key is
                        // "3". Every other case drops on a distractor first.
                        if (_automation.TestMode == TestModes.PassFast || _automation.TestMode == TestModes.TouchPassFast || (_automation.TestMode == TestModes.valJsonAnswers && _automation.GetAnswer(_questionsCount.ToString())))
						{
							_correctAnswerExpected = true;
							ClickAndDragTarget(test_targetArea);
						}
						else
                        {
                            if (!_automation.Flow.ContainsKey(string.Format("{0}.{1}", (int)StatesList.Incorrect, 0))) _automation.Flow.Add(string.Format("{0}.{1}", (int)StatesList.Incorrect, 0), false); // we don't need to always go to incorrect.  can be correct.

							if (_automation.TestMode == TestModes.selectAll || _automation.TestMode == TestModes.TouchSelectAll)
							{
								// Select-all modes try only the last distractor, and the Incorrect
								// state then sends them straight to the target.
								_distractorSelectionIndex = test_distractors.Count - 1;
							}

							_correctAnswerExpected = false;
							ClickAndDragTarget(test_distractors[_distractorSelectionIndex]);
						}
						break;
                }
            }
            catch (Exception err)
            {
                _logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + err.Message);
                _logger.Error(err.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }


		[State((int)StatesList.Correct)]
        public void Correct_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();   //Used when automation stops to run automation clean up
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.Correct_State();
                }
                catch (Exception err)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + err.Message);
                    _logger.Error(err.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);

						// This makes sure the activity went to the correct route. If the wrong answer was clicked; _correctAnswerExpected == false and _passed == false
						if (!_correctAnswerExpected)
						{
							_logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Correct Answer State when InCorrect answer was expected for Question #({0})", _questionsCount));
							_passed = false;
						}

						// Resets so that the next question's first wrong drag again uses
						// distractor 0.
						_distractorSelectionIndex = 0;
						_questionsCount++;
						break;
                }
            }
            catch (Exception err)
            {
                _logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + err.Message);
                _logger.Error(err.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

		[State((int)StatesList.Incorrect)]
        public void Incorrect_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();   //Used when automation stops to run automation clean up
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.Incorrect_State();
                }
                catch (Exception err)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + err.Message);
                    _logger.Error(err.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);

						// This makes sure the activity went to the correct route. If the correct answer was clicked; _correctAnswerExpected == true and _passed == false
						if (_correctAnswerExpected)
						{
							_logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Wrong Answer State when Correct answer was expected for Question #({0})", _questionsCount));
							_passed = false;
						}

						// This moves on to the next distractor
						if (test_distractors.Count > 1)
						{
							// The index is only advanced here; with a single distractor the same
							// one is reused.
							_distractorSelectionIndex++;
						}
						break;
                    case 5:
						// If fewer than two incorrect tries so far; click-drag another distractor. If not click the target area with the correct answer to end automation
                        if (Test_numOfIncorrectTimes < 2 && _automation.TestMode != TestModes.selectAll && _automation.TestMode != TestModes.TouchSelectAll)
						{
							_logger.Info(string.Format("Test_numOfIncorrectTimes-({0}), test_distractors.Count-({1}), _distractorSelectionIndex-({2})", Test_numOfIncorrectTimes, test_distractors.Count, _distractorSelectionIndex), false);
							_correctAnswerExpected = false;
							ClickAndDragTarget(test_distractors[_distractorSelectionIndex]);
						}
						else
						{
							_correctAnswerExpected = true;
							ClickAndDragTarget(test_targetArea);
						}
						break;
                }
            }
            catch (Exception err)
            {
                _logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + err.Message);
                _logger.Error(err.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

		[State((int)StatesList.End)]
        public void End_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();   //Used when automation stops to run automation clean up
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.End_State();
                }
                catch (Exception err)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + err.Message);
                    _logger.Error(err.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
                    case 2:


                        // Results go out over several calls, one step per call, counted by
                        // `_automation.State`: 0 folds the flow check into the verdict, 1 logs it,
                        // 2 posts it and 3 marks it posted. Later calls hand control back through
                        // AutomationLetsGo. Because the drag routine uses the same counter, these
                        // steps begin wherever the last drag left it.
                        if (!_posted)
                        {
                            switch (_automation.State)
                            {
                                case 0:
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                    _automation.State++;
                                    break;
                                case 1:
                                    _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet, false);
                                    _automation.State++;
                                    break;
                                case 2:
                                    _automation.PostFinalResult(_passed);
                                    _automation.State++;
                                    break;
                                case 3:
                                    _posted = true;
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
            catch (Exception err)
            {
                _logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + err.Message);
                _logger.Error(err.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

		// Moves the object onto DropLocation across repeated calls, keyed on `_automation.State`.
		// State 0 presses on the object and fixes the drop point. State 1 walks the held pointer
		// toward that point at speed 10 and, on arrival, releases it and resets State to 0. The
		// caller must keep calling while the interaction holds.
		private bool ClickAndDragTarget(IGraphic DropLocation)
		{
			switch (_automation.State)
			{
				case 0:
					_startingPoint = _automation.Controller.ClickOnSprite(test_targetObject, true);
					_endingPoint = DropLocation.Location;
					if (DataSet != 2 && DataSet != 4)	// The test sentences and images for this activity contain the entire image so dropping on the edge is OK; else cheat
					{
						// Pulls the drop point up and left by 15% of the target's size; a location
						// of (200, 100) on an 80 by 40 target becomes (188, 94).
						_endingPoint.X -= DropLocation.Width * .15;
						_endingPoint.Y -= DropLocation.Height * .15;
					}

					_automation.State++;
					break;
				case 1:
					float testSpeed = 10f;
					// IsProcessingClick is tested first, so WalkToPoint is only called, and the
					// pointer only moves, while the press from state 0 is still held.
					if (_automation.Controller.IsProcessingClick && _automation.Controller.WalkToPoint(ref _startingPoint, _endingPoint, testSpeed))
					{
						_automation.Controller.ReleaseMouseButton();
						_automation.State = 0;
					}
					break;
			}
			return false;
		}

		// Registers the route every run must take, each entry keyed as the state number, a dot and
		// interaction 0, with each value starting false, for VerifyFlow and VerifyFlowAtEnd to
		// check. Incorrect is added later, only when a distractor drag is scheduled.
		private void SetFlow()
        {
            _automation.Flow.Add(string.Format("{0}.{1}", (int)StatesList.ActivityStart, 0), false);
			_automation.Flow.Add(string.Format("{0}.{1}", (int)StatesList.CreateObjectToPlace, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", (int)StatesList.Correct, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", (int)StatesList.End, 0), false);
        }
	}
}
