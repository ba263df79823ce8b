/*
 * Runs the activity as an automated test that drags each label onto a fiction or non-fiction
 * title. Each state method first runs the base activity's state, then acts or checks according to
 * the current interaction number. Play_State picks a target title for the current label from the
 * test mode and drags the label there. Wrong_State and Correct_State compare the state the product
 * entered with the planned answer, and then either redirect the label to its matching title or
 * move on to the next label. The fields _currentAnswerIndex, _correctAnswerExpected and
 * _endingPoint carry that plan between states, while _automation.State carries the drag's progress
 * across repeated calls.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.FiccionYNoFiccionPrueba;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Activities;
using QuaviTix;
using Imagine.Automation.Interface;
using Imagine.Interface.Primitives;

namespace Imagine.Activities.Test_FiccionYNoFiccionPrueba
{
    [AutomationActivityTestAttribute]
    [AutomationModeAttribute(TestModes.FirstCorrectRestIncorrect, 1, true)]
    [AutomationModeAttribute(TestModes.FirstIncorrectRestCorrect, 1, true)]
    [AutomationModeAttribute(TestModes.AllCorrect, Language.Spanish, true)]
    [AutomationModeAttribute(TestModes.AllIncorrect, Language.Spanish, true)]
    public partial class Test_FiccionYNoFiccionPrueba : FiccionYNoFiccionPrueba.FiccionYNoFiccionPrueba
    {
        /// <summary>
        /// Interaction number of the state being handled, copied from StateManager at the start of
        /// each state method; -1 until the first state runs.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Running verdict: set false when the product enters the opposite result state to the one
        /// planned, and combined by VerifyFlowAtEnd before posting.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Which result state the last drag should produce: true means Correct_State is expected
        /// and false means Wrong_State. Play_State sets it per label, and Wrong_State sets it back
        /// to true after redirecting the label.
        /// </summary>
        private bool _correctAnswerExpected = true;
        /// <summary>
        /// Index into test_labels of the label being sorted; it advances only in Correct_State when
        /// a correct answer was expected, so a wrong drop retries the same label.
        /// </summary>
        private int _currentAnswerIndex = 0;

        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Set once the final result has been posted, so later End_State calls pass control on
        /// instead of posting again.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Receives the automation's script in Intro_State, when a script exists and the test type
        /// lacks the Script flag.
        /// </summary>
        private Dictionary<string, object> listScriptString;
        /// <summary>
        /// Current pointer position during a drag; DragAnswer sets it from the click, and
        /// WalkToPoint then moves it in place on each call.
        /// </summary>
        private Point _startingPoint;
        /// <summary>
        /// Drop target: the centre of the fiction or non-fiction title, chosen in Play_State or
        /// Wrong_State and used by DragAnswer.
        /// </summary>
        private Point _endingPoint;
        private readonly IAutomationDetector _automationDetector;
        /// <summary>
        /// Construction time, read from the injected clock rather than from DateTime.Now.
        /// </summary>
        private DateTime _startTime;
        private readonly IDateTime _dateTime;

        public Test_FiccionYNoFiccionPrueba(ActivityDependencies dependencies, Imagine.Automation.IAutomation auto, Imagine.Automation.Interface.IAutomationDetector automationDetector, Imagine.Interface.Primitives.IDateTime dateTime)
            : base(dependencies)
        {
            this._automation = auto;
            this._logger = dependencies.Logger;
            this._automation.SetupAutomation(this, true);
            this._automationDetector = automationDetector;
            this._dateTime = dateTime;
            this._startTime = this._dateTime.Now;

            // Runs last because it writes into _automation.Flow, which needs _automation assigned
            // above.
            SetFlow();
        }

        #region Activity States
        [State(1)]
        public new void Intro_State()
        {
            // When the automation asks to end the activity, LetsGo moves on and this call skips
            // both the product's state logic and the scripted step; every state method starts with
            // this check.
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
                    // The product's state logic runs in its own try. Its exceptions are logged as
                    // a test failure, setting Passed false and EndTest true, while the scripted
                    // step below still runs for this interaction.
                    base.Intro_State();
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
                        // Passes the current state and interaction 0 to the automation's flow
                        // check; the expected entries come from SetFlow and Play_State.
                        _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                        // The script is copied only when one exists and TestType does not include
                        // the Script flag; otherwise only the debug line is logged.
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
                // The outer catch covers errors in the scripted steps themselves. Its message also
                // reports the automation sub-state, which is the drag step in progress.
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message,_automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [State(2)]
        public new void Play_State()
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
                    base.Play_State();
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

                    case 1:
                        // The target and expectation are chosen only while the label is not on the
                        // cart; once OnCart is true, the drag carries on to the point chosen
                        // earlier.
                        if (!test_labels[_currentAnswerIndex].OnCart)
                        {
                            // Correct branch: AllCorrect, FirstCorrectRestIncorrect, or Random
                            // when GetAnswer, keyed by the label index as text ("0" for the first
                            // label), returns true.
                            if (_automation.TestMode == TestModes.AllCorrect
                                || _automation.TestMode == TestModes.FirstCorrectRestIncorrect
                                || (_automation.TestMode == TestModes.Random && _automation.GetAnswer(_currentAnswerIndex.ToString())))
                            {
                                // A fiction label goes to the fiction title, and a non-fiction
                                // label goes to the non-fiction title.
                                if (test_labels[_currentAnswerIndex].IsFiction)
                                {
                                    _endingPoint = test_fictionTitle.Location;
                                    // The drop point is the title's centre: a title at (100, 200)
                                    // sized 80 by 40 gives (140, 220).
                                    _endingPoint.X = _endingPoint.X + (test_fictionTitle.Width * 0.5);
                                    _endingPoint.Y = _endingPoint.Y + (test_fictionTitle.Height * 0.5);
                                }
                                else
                                {
                                    _endingPoint = test_nonfictionTitle.Location;
                                    _endingPoint.X = _endingPoint.X + (test_nonfictionTitle.Width * 0.5);
                                    _endingPoint.Y = _endingPoint.Y + (test_nonfictionTitle.Height * 0.5);
                                }

                                _correctAnswerExpected = true;
                            }
                            else if (_automation.TestMode == TestModes.AllIncorrect
                                || _automation.TestMode == TestModes.FirstIncorrectRestCorrect
                                || (_automation.TestMode == TestModes.Random && _automation.GetAnswer(_currentAnswerIndex.ToString()) == false))
                            {
                                // Incorrect branch: each label is sent to the opposite title, so a
                                // fiction label lands on non-fiction and the product should enter
                                // Wrong_State.
                                if (test_labels[_currentAnswerIndex].IsFiction)
                                {
                                    _endingPoint = test_nonfictionTitle.Location;
                                    _endingPoint.X = _endingPoint.X + (test_nonfictionTitle.Width * 0.5);
                                    _endingPoint.Y = _endingPoint.Y + (test_nonfictionTitle.Height * 0.5);
                                }
                                else
                                {
                                    _endingPoint = test_fictionTitle.Location;
                                    _endingPoint.X = _endingPoint.X + (test_fictionTitle.Width * 0.5);
                                    _endingPoint.Y = _endingPoint.Y + (test_fictionTitle.Height * 0.5);
                                }
                                // A planned wrong drop makes the Wrong state part of the expected
                                // flow. The key is the state number followed by ".0", and the
                                // ContainsKey check stops the entry being added again on later
                                // ticks or labels.
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.{1}", (int)State.Wrong, 0)))
                                {
                                    _automation.Flow.Add(string.Format("{0}.{1}", (int)State.Wrong, 0), false);
                                }

                                _correctAnswerExpected = false;
                            }
                        }

                        // Called on every tick of interaction 1; DragAnswer advances one step per
                        // call and returns true once the label is released.
                        DragAnswer(test_labels[_currentAnswerIndex].LabelSprite, _endingPoint);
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
        public new void Wrong_State()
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
                    base.Wrong_State();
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

                        // Reaching Wrong_State after a planned correct drop fails the test. The
                        // target is left unchanged, so interaction 5 drags to the same point
                        // again.
                        if (_correctAnswerExpected == true)
                        {
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Wrong Answer State when Correct answer was expected for Label #({0})", _currentAnswerIndex));
                            _passed = false;
                        }
                        else
                        {
                            // After the planned wrong drop, the same label is redirected to its
                            // matching title, and a correct result is now expected for
                            // Correct_State to check.
                            _correctAnswerExpected = true;
                            if (test_labels[_currentAnswerIndex].IsFiction)
                            {
                                _endingPoint = test_fictionTitle.Location;
                                _endingPoint.X = _endingPoint.X + (test_fictionTitle.Width * 0.5);
                                _endingPoint.Y = _endingPoint.Y + (test_fictionTitle.Height * 0.5);
                            }
                            else
                            {
                                _endingPoint = test_nonfictionTitle.Location;
                                _endingPoint.X = _endingPoint.X + (test_nonfictionTitle.Width * 0.5);
                                _endingPoint.Y = _endingPoint.Y + (test_nonfictionTitle.Height * 0.5);
                            }
                        }
                        break;

                    case 5:
                        // Retries the current label toward the point set at interaction 0, one
                        // drag step per call.
                        DragAnswer(test_labels[_currentAnswerIndex].LabelSprite, _endingPoint);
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
        public new void Correct_State()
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
                    base.Correct_State();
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

                        // A correct result after a planned wrong drop fails the test and leaves
                        // the label index where it is.
                        if (_correctAnswerExpected == false)
                        {
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Correct Answer State when Incorrect answer was expected for Label #({0})", _currentAnswerIndex));
                            _passed = false;
                        }
                        else
                        {
                            // Only a confirmed correct drop moves on to the next label.
                            _currentAnswerIndex++;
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

        [State(5)]
        public new void End_State()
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
                    base.End_State();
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

                    case 2:
                        // The first call at interaction 2 combines _passed with the end-of-run
                        // flow check and posts it; later calls pass control on with
                        // AutomationLetsGo.
                        if (!_posted)
                        {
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
        /// Routine to automate the dragging and dropping of a label answer onto a Fiction or Non-Fiction title.
        /// </summary>
        /// <param name="answerToDrag"> The label sprite to be dragged.</param>
        /// <param name="EndPoint">The point on the Fiction or Non-Fiction title where the label is dropped.</param>
        bool DragAnswer(Imagine.Interface.Sprites.IButtonSprite answerToDrag, Point EndPoint)
        {
            // Two-step drag keyed by _automation.State, which must be 0 when a drag starts. Step 0
            // presses on the sprite and keeps the pointer position. Step 1 walks the pointer
            // toward the target and releases the button on arrival.
            switch (_automation.State)
            {

                case 0:
                    // Stores the target in the shared field; both callers pass _endingPoint
                    // itself, so its value stays the same.
                    _endingPoint = EndPoint;
                    // The returned point becomes the start of the walk; the button is released
                    // only in step 1.
                    _startingPoint = _automation.Controller.ClickOnSprite(answerToDrag, true);
                    _automation.State = (_automation.State + 1);
                    break;

                case 1:
                    const float speed = 5.0f;
                    {
                        // WalkToPoint moves _startingPoint by reference toward the target at speed
                        // 5 on each call. The release happens only while the click is still being
                        // processed and the walk reports arrival; otherwise the step stays at 1
                        // and the next tick continues the walk.
                        if (_automation.Controller.IsProcessingClick && _automation.Controller.WalkToPoint(ref _startingPoint, _endingPoint, speed))
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                            // Resets the step so that the next DragAnswer call starts a new drag.
                            _automation.State = 0;
                            return true;
                        }
                    }
                    break;
            }
            return false;
        }

        #endregion

        #region Helpers
        void SetFlow()
        {
            // Seeds the expected flow with interaction 0 of Intro, Play, Correct and End, each set
            // to false; the Wrong entry is added later, only when a wrong drop is planned.
            _automation.Flow.Add(string.Format("{0}.{1}", (int)State.Intro, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", (int)State.Play, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", (int)State.Correct, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", (int)State.End, 0), false);
        }
        #endregion
    }
}
