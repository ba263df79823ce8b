/*
 * Runs the crayon-selection activity as an automated test. Each state method first runs the base
 * activity's state, then acts or checks according to the current interaction number.
 * StartCrayon_State chooses a crayon from the test mode: the target test_crayonToSelectIndex, the
 * crayon after it, or an enabled distractor when the target is 3 or more. It clicks the choice
 * through ClickCrayon. IncorrectCrayonSelected_State repeats a planned wrong choice once before
 * switching to the target, and CorrectCrayonSelected_State checks the expectation and resets the
 * attempt count. ActivityEnd_State verifies the recorded flow and posts the final result once.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.FrasesDeLugarIntroduccion;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Activities;
using QuaviTix;
using Imagine.Automation.Interface;
using Imagine.Interface.Primitives;

namespace Imagine.Activities.Test_FrasesDeLugarIntroduccion
{
    [AutomationActivityTestAttribute]
    [AutomationModeAttribute(TestModes.FirstIncorrectRestCorrect, 1, true)]
    [AutomationModeAttribute(TestModes.FirstCorrectRestIncorrect, 1, true)]
    [AutomationModeAttribute(TestModes.AllCorrect, Language.Spanish, true)]
    [AutomationModeAttribute(TestModes.AllIncorrect, Language.Spanish, true)]
    public partial class Test_FrasesDeLugarIntroduccion : FrasesDeLugarIntroduccion.FrasesDeLugarIntroduccion
    {
        private int _currentInteraction = -1;
        private bool _passed = true;
        /// <summary>
        /// True when the click should lead to CorrectCrayonSelected_State, false for
        /// IncorrectCrayonSelected_State; it is set in StartCrayon_State and switched back to true
        /// after the second wrong result.
        /// </summary>
        private bool _correctAnswerExpected = true;
        /// <summary>
        /// Index into test_crayons of the crayon to click. Each round sets it from
        /// test_crayonToSelectIndex, or from the crayon after it, rather than counting it up.
        /// </summary>
        private int _currentAnswerIndex = 0;
        /// <summary>
        /// Wrong results seen this round before the switch to the target: 0 after a correct result,
        /// 1 after the first wrong one.
        /// </summary>
        private int _incorrectAttemptCount = 0;
        /// <summary>
        /// Index into test_distractors of the distractor clicked when the target index is 3 or
        /// more. It is kept between StartCrayon_State and IncorrectCrayonSelected_State, so the
        /// retry clicks the same distractor.
        /// </summary>
        private int _distractorSelectionIndex = 0;

        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Guards the single posting of the final result in ActivityEnd_State.
        /// </summary>
        private bool _posted;
        private Dictionary<string, object> listScriptString;
        private readonly IAutomationDetector _automationDetector;
        private DateTime _startTime;
        private readonly IDateTime _dateTime;

        public Test_FrasesDeLugarIntroduccion(ActivityDependencies dependencies, Imagine.Automation.IAutomation auto, Imagine.Automation.Interface.IAutomationDetector automationDetector, Imagine.Interface.Primitives.IDateTime dateTime)
            : base(dependencies)
        {
            this._automation = auto;
            this._logger = dependencies.Logger;
            this._automation.SetupAutomation(this, true);
            this._automationDetector = automationDetector;
            this._dateTime = dateTime;
            this._startTime = this._dateTime.Now;
            
            // Must follow the assignment of _automation, since it writes into _automation.Flow.
            SetFlow();
        }

        #region Activity States
        [State(1)]
        public new void ActivityStart_State()
        {
            // When the automation asks to end the activity, LetsGo moves on and this call skips
            // both the product state and the scripted step; every state method starts with this
            // check.
            if (_automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                _currentInteraction = this.StateManager.Interaction;
                try
                {
                    // The product's logic runs in its own try, so its exceptions are logged as a
                    // test failure, setting Passed false and EndTest true, and the scripted step
                    // below still runs.
                    base.ActivityStart_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                        // Copies the script only when one exists and TestType lacks the Script
                        // flag; otherwise only the debug message is logged.
                        if (_automation.Script != null && (_automation.TestType & Imagine.Automation.TestType.Script) != Imagine.Automation.TestType.Script)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL");
                            listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL");
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Catches errors in the scripted steps themselves. The message adds the automation
                // sub-state, which is the click step in progress.
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message,_automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [State(2)]
        public new void StartCrayon_State()
        {
            if (_automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            
            try
            {
                _currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.StartCrayon_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                        break;

                    case 5:
                        // Correct branch: AllCorrect, FirstCorrectRestIncorrect, or Random when
                        // GetAnswer returns true. The Random key is _currentAnswerIndex as text,
                        // which at this point still holds the crayon index from the previous round
                        // ("0" on the first).
                        if (_automation.TestMode == TestModes.AllCorrect
                            || _automation.TestMode == TestModes.FirstCorrectRestIncorrect
                            || (_automation.TestMode == TestModes.Random && _automation.GetAnswer(_currentAnswerIndex.ToString())))
                        {
                            // Clicks the crayon the activity asks for.
                            _currentAnswerIndex = test_crayonToSelectIndex;

                            _correctAnswerExpected = true;
                        }
                        else if (_automation.TestMode == TestModes.AllIncorrect
                            || _automation.TestMode == TestModes.FirstIncorrectRestCorrect
                            || (_automation.TestMode == TestModes.Random && _automation.GetAnswer(_currentAnswerIndex.ToString()) == false))
                        {
                            // The wrong choice is the crayon after the target: 0 gives 1, 1 gives
                            // 2, and 2 gives 3. For a target of 3 or more the index is not changed
                            // here, and the distractor path below is used instead.
                            if (test_crayonToSelectIndex == 0)
                            {
                                _currentAnswerIndex = 1;
                            }
                            else if (test_crayonToSelectIndex == 1)
                            {
                                _currentAnswerIndex = 2;
                            }
                            else if (test_crayonToSelectIndex == 2)
                            {
                                _currentAnswerIndex = 3;
                            }

                            // A wrong result is now expected, so the Wrong state entry becomes
                            // part of the required flow; the key check keeps it from being added
                            // twice across rounds.
                            if (!_automation.Flow.ContainsKey(string.Format("{0}.{1}", (int)State.Wrong, 0)))
                            {
                                _automation.Flow.Add(string.Format("{0}.{1}", (int)State.Wrong, 0), false);
                            }
                            _correctAnswerExpected = false;
                        }

                        // A crayon is clicked for any correct plan and for wrong plans whose
                        // target is below 3; a wrong plan with a larger target clicks a distractor
                        // instead.
                        if (_correctAnswerExpected == true || (_correctAnswerExpected == false && test_crayonToSelectIndex < 3))
                        {
                            // Called on each tick of interaction 5; ClickCrayon presses on the
                            // first call and releases on the second.
                            ClickCrayon(test_crayons[_currentAnswerIndex]);
                        }
                        else
                        {
                            // Picks the first enabled distractor. If none is enabled, the index
                            // keeps its earlier value, which is 0 at the start.
                            for (int i = 0; i < test_distractors.Count; i++)
                            {
                                if (test_distractors[i].IsEnabled == true)
                                {
                                    _distractorSelectionIndex = i;
                                    break;
                                }
                            }
                            ClickCrayon(test_distractors[_distractorSelectionIndex]);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message,_automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [State(3)]
        public new void IncorrectCrayonSelected_State()
        {
            if (_automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                _currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.IncorrectCrayonSelected_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(this.StateManager.State, _currentInteraction);

                        // A wrong result after a planned correct click fails the test and leaves
                        // the choice unchanged.
                        if (_correctAnswerExpected == true)
                        {
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Wrong Answer State when Correct answer was expected for Crayon #({0})", _currentAnswerIndex));
                            _passed = false;
                        }
                        else if (_incorrectAttemptCount == 1)
                        {
                            // Second wrong result this round: switch to the target crayon and
                            // expect a correct result next. Trace for target 1 in AllIncorrect:
                            // crayon 2 is clicked and the count goes from 0 to 1, crayon 2 is
                            // clicked again, then this branch sets the index to 1 for the next
                            // click.
                            _correctAnswerExpected = true;
                            _currentAnswerIndex = test_crayonToSelectIndex;
                        }
                        else
                        {
                            // First wrong result: count it and keep the same wrong choice for the
                            // retry at interaction 3.
                            _incorrectAttemptCount++;
                        }
                        break;

                    case 3:
                        // Same choice rule as StartCrayon_State, except that the distractor index
                        // is reused rather than searched for again.
                        if (_correctAnswerExpected == true || (_correctAnswerExpected == false && test_crayonToSelectIndex < 3))
                        {
                            ClickCrayon(test_crayons[_currentAnswerIndex]);
                        }
                        else
                        {
                            ClickCrayon(test_distractors[_distractorSelectionIndex]);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message,_automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [State(4)]
        public new void CorrectCrayonSelected_State()
        {
            if (_automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                _currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.CorrectCrayonSelected_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(this.StateManager.State, _currentInteraction);

                        // A correct result after a planned wrong click fails the test.
                        if (_correctAnswerExpected == false)
                        {
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Correct Answer State when Incorrect answer was expected for Crayon #({0})", _currentAnswerIndex));
                            _passed = false;
                        }
                        // Resets the wrong-result count for the next round, whatever the
                        // expectation was.
                        _incorrectAttemptCount = 0;
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message,_automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [State(5)]
        public new void PrepositionalZoom_State()
        {
            if (_automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                _currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.PrepositionalZoom_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                
                switch (_currentInteraction)
                {
                    case 0:
                        // Only the flow check runs here; no input is scripted for this state.
                        _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                        break;

                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message,_automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [State(6)]
        public new void ActivityEnd_State()
        {
            if (_automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                _currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.ActivityEnd_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                        
                switch (_currentInteraction)
                {

                    case 0:
                        _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                        break;

                    case 3:
                        // The first call at interaction 3 combines _passed with the end-of-run
                        // flow check and posts it; later calls pass control on with
                        // AutomationLetsGo.
                        if (!_posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);

                            _posted = true;
                            _logger.Info("Final result: (" + _passed + "),  TestMode: (" + _automation.TestMode + "),  Dataset: (" + DataSet + ")", false);
                            _automation.PostFinalResult(_passed);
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
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message,_automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion

        #region Animation Routines

        /// <summary>
        /// Click on a crayon to select it
        /// </summary>
        /// <param name="crayonToClick">The crayon to be selected.</param>
        private bool ClickCrayon(Imagine.Interface.Sprites.IGraphic crayonToClick)
        {
            // Two-step click keyed by _automation.State, which must be 0 when a click starts. Step
            // 0 presses on the sprite, and step 1 releases the button and resets the step to 0, so
            // the next call starts a new click. Returns true only on the release.
            switch (_automation.State)
            {

                case 0:
                    _automation.Controller.ClickOnSprite(crayonToClick, true);
                    _automation.State = (_automation.State + 1);
                    break;

                case 1:
                    _automation.Controller.ReleaseMouseButton(0, true);
                    _automation.State = 0;
                    return true;
            }
            return false;
        }

        #endregion

        #region Helpers
        void SetFlow()
        {
            // Seeds the expected flow with interaction 0 of Start, Play, CorrectCrayon, Zoom and
            // End, each set to false; the Wrong entry is added only when a wrong click is planned.
            _automation.Flow.Add(string.Format("{0}.{1}", (int)State.Start, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", (int)State.Play, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", (int)State.CorrectCrayon, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", (int)State.Zoom, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", (int)State.End, 0), false);
        }
        #endregion
    }
}
