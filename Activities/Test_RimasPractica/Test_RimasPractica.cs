/*
 * Runs the practice lesson under automation by subclassing it. Each state handler first calls the
 * lesson's own step, then acts on the interaction that was current on entry. The constructor fills
 * _automation.Flow with the states expected in order; VerifyFlow receives it at each init
 * interaction and VerifyFlowAtEnd at the close. During the submit interaction, MakeSelections
 * advances one mouse step per call, using _automation.State as a step counter kept between calls.
 * The drag it starts sets _correctAnswerExpected, which the correct and incorrect handlers compare
 * with the screen the lesson reaches; a mismatch clears _passed before End_State posts the result.
 */
using System;
using Imagine.Activities.RimasPractica;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;


namespace Imagine.Activities.Test_RimasPractica
{
    /// <summary>
    /// Test subclass of the practice lesson. It answers each question, with wrong drags first
    /// outside Regression mode, and checks that the correct or incorrect state shown matches the
    /// answer dragged.
    /// </summary>
    [AutomationActivityTestAttribute]
    [AutomationModeAttribute(TestModes.Interface,Language.English, true)]
    [AutomationModeAttribute(TestModes.Stress,1, false)]
    [AutomationModeAttribute(TestModes.Regression,Language.English, true)]
    public partial class Test_RimasPractica : RimasPractica.RimasPractica
    {
        /// <summary>
        /// Supplies the mouse controller, the test mode, the expected Flow list and State, which
        /// MakeSelections uses as its step counter across calls.
        /// </summary>
        private readonly IAutomation _automation;
        private readonly IAutomationDetector _automationDetector;
        private readonly ILogger _logger;
        /// <summary>
        /// Starts at -1 and is reassigned from StateManager.Interaction at the top of every
        /// handler, before the lesson step runs, so each switch acts on the interaction current on
        /// entry even if the lesson step moves on.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Becomes true after End_State's first final post; from then on End_State calls
        /// AutomationLetsGo instead of posting again.
        /// </summary>
        private bool posted=false;
        /// <summary>
        /// The state checks only ever set this to false; at the end it is replaced by what
        /// VerifyFlowAtEnd returns for it, and that value is posted.
        /// </summary>
        bool _passed = true;
        /// <summary>
        /// Records whether the drag now in progress starts from the match box. It is set when the
        /// drag starts and read after the drop by the Correct and Incorrect handlers and by
        /// MakeSelections state 3.
        /// </summary>
        bool _correctAnswerExpected = true;
        /// <summary>
        /// Cycles through 0, 1 and 2 outside Regression mode to choose which box the next drag
        /// starts from; Regression mode never changes it.
        /// </summary>
        int _distractorSelectCount = 0;
        /// <summary>
        /// Set from the point ClickOnSprite returns when a drag starts, then moved in place through
        /// the ref argument of WalkToPoint on each later call.
        /// </summary>
        QuaviTix.Point beginPoint;
        /// <summary>
        /// Drop target, computed once when a drag starts and left unchanged while the drag walks
        /// toward it.
        /// </summary>
        QuaviTix.Point endPoint;
        /// <summary>
        /// The base constructor builds the lesson from dependencies before this body wires the
        /// automation to it and fills the expected flow.
        /// </summary>
        public Test_RimasPractica(ActivityDependencies dependencies, IAutomation auto, IDateTime datetime, IAutomationDetector automationDetector) : base(dependencies)
        {
            _automation = auto;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this);
            // Resetting the counter makes the first MakeSelections call press on the match box.
            _automation.State = 0;
            // The expected flow depends on the mode: entries 4 and 5 are added only in Interface
            // and Stress modes, where wrong answers are dragged first.
            _automation.Flow.Add(string.Format("{0}.0", 1));
            _automation.Flow.Add(string.Format("{0}.0", 2));
            _automation.Flow.Add(string.Format("{0}.0", 3));
            // Worked lists: Regression gives 1.0, 2.0, 3.0, 6.0, 8.0, while Interface and Stress
            // give 1.0, 2.0, 3.0, 4.0, 5.0, 6.0, 8.0.
            if (_automation.TestMode == TestModes.Interface || _automation.TestMode == TestModes.Stress)
            {
                _automation.Flow.Add(string.Format("{0}.0", 4));
                _automation.Flow.Add(string.Format("{0}.0", 5));
            }
            _automation.Flow.Add(string.Format("{0}.0", 6));
            // Entry 7 is never added, so a run must not reach that state for VerifyFlow to pass.
            _automation.Flow.Add(string.Format("{0}.0", 8));
        }

        #region States

        /// <summary>
        /// Handles the lesson's opening state; the test adds only a flow check at its init
        /// interaction.
        /// </summary>
        [State(States.InitState)]
        public void Intro_State()
        {
            // On the end signal the lesson step is skipped and the activity advances.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    // Read before the lesson step so the switch below is keyed on the interaction
                    // this call was made for.
                    _currentInteraction = StateManager.Interaction;
                    //
                    try
                    {
                        // Wrapped on its own so a product exception is reported as a product
                        // failure and not as a script error.
                        base.Intro_State();
                    }
                    catch (Exception e)
                    {
                        _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", e.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(e.StackTrace);
                        // This post leaves posted and _passed as they are, so End_State still
                        // makes its own final post later.
                        _automation.PostFinalResult(false);
                    }
                    //
                    switch (_currentInteraction)
                    {
                        case States.InitStateInitInteraction:
                            // The state is read after the lesson step, while the interaction is
                            // the one captured on entry.
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        default:
                            break;

                    }
                }
                catch (Exception e)
                {
                    // Catches exceptions from the test's own code, such as the switch and
                    // MakeSelections; argument 3 adds the automation step counter to the message
                    // so a failing mouse step can be located.
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }
            }
        }

        /// <summary>
        /// Handles question setup; as with the opening state, the test only verifies the flow here.
        /// </summary>
        [State(States.SetupQuestionState)]
        public void SetupQuestion_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    //
                    try
                    {
                        // The lesson's step always runs before the test's checks, so the checks
                        // see the state it produced.
                        base.SetupQuestion_State();
                    }
                    catch (Exception e)
                    {
                        // Product exceptions post a failure, but the interaction switch below
                        // still runs.
                        _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", e.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(e.StackTrace);
                        _automation.PostFinalResult(false);
                    }
                    //
                    switch (_currentInteraction)
                    {
                        case States.SetupQuestionStateInitInteraction:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        default:
                            break;

                    }
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }
            }
        }

        /// <summary>
        /// Answers each question: the init interaction is checked against the flow, and the submit
        /// interaction drives the mouse.
        /// </summary>
        [State(States.ChooseAnswerState)]
        public void ChooseAnswer_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    //
                    try
                    {
                        // Runs before MakeSelections so each mouse step follows the lesson's own
                        // handling of this call.
                        base.ChooseAnswer_State();
                    }
                    catch (Exception e)
                    {
                        _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", e.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(e.StackTrace);
                        _automation.PostFinalResult(false);
                    }
                    //
                    switch (_currentInteraction)
                    {
                        case States.ChooseAnswerStateInitInteraction:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case States.ChooseAnswerStateSubmitInteraction:
                            // One mouse step is taken on each call while the submit interaction is
                            // active.
                            MakeSelections();
                            break;
                        default:
                            break;

                    }
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }
            }
        }

        /// <summary>
        /// Judges the lesson's first incorrect-answer screen against the drag that led to it.
        /// </summary>
        [State(States.FirstIncorrectState)]
        public void FirstIncorrect_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    //
                    try
                    {
                        base.FirstIncorrect_State();
                    }
                    catch (Exception e)
                    {
                        _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", e.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(e.StackTrace);
                        _automation.PostFinalResult(false);
                    }
                    //
                    switch (_currentInteraction)
                    {
                        case States.FirstIncorrectStateInitInteraction:
                            // The flow check runs first, so a state out of order and a wrong
                            // answer screen are both reported for the same call.
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            // An incorrect-answer screen fails the run if the last drag was the
                            // correct match.
                            if (_correctAnswerExpected)
                            {
                                _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Incorrect Answer State when Correct answer was expected."));
                                _passed = false;
                            }
                            break;
                        default:
                            break;

                    }
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }
            }
        }

        /// <summary>
        /// Judges the second incorrect-answer screen against the drag that led to it.
        /// </summary>
        [State(States.SecondIncorrectState)]
        public void SecondIncorrect_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    //
                    try
                    {
                        base.SecondIncorrect_State();
                    }
                    catch (Exception e)
                    {
                        _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", e.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(e.StackTrace);
                        _automation.PostFinalResult(false);
                    }
                    //
                    switch (_currentInteraction)
                    {
                        case States.SecondIncorrectStateInitInteraction:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            // Same check as the first incorrect state, for the second wrong drag.
                            if (_correctAnswerExpected)
                            {
                                _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Incorrect Answer State when Correct answer was expected."));
                                _passed = false;
                            }
                            break;
                        default:
                            break;

                    }
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }
            }
        }

        /// <summary>
        /// Judges the correct-answer screen against the drag that led to it.
        /// </summary>
        [State(States.CorrectState)]
        public void Correct_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    //
                    try
                    {
                        base.Correct_State();
                    }
                    catch (Exception e)
                    {
                        _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", e.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(e.StackTrace);
                        _automation.PostFinalResult(false);
                    }
                    //
                    switch (_currentInteraction)
                    {
                        case States.CorrectStateInitInteraction:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            // A correct-answer screen fails the run if the last drag was a
                            // distractor.
                            if (!_correctAnswerExpected)
                            {
                                _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Correct Answer State when InCorrect answer was expected."));
                                _passed = false;
                            }
                            break;
                        default:
                            break;

                    }
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }
            }
        }

        /// <summary>
        /// Ends the run: checks the flow at init, then posts the verdict and advances from the
        /// match tool interaction.
        /// </summary>
        [State(States.EndState)]
        public void End_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    //
                    try
                    {
                        base.End_State();
                    }
                    catch (Exception e)
                    {
                        _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", e.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(e.StackTrace);
                        _automation.PostFinalResult(false);
                    }
                    //
                    switch (_currentInteraction)
                    {
                        case States.EndStateInitInteraction:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case States.EndStateMatchToolInteraction:
                            // The result is posted only the first time; later calls advance the
                            // activity.
                            if (!posted)
                            {
                                // The flag is passed through VerifyFlowAtEnd, and its return
                                // value, not the flag alone, is what gets logged and posted.
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                _logger.Info("* * * * * Pass/Fail state = " + _passed + " * * * * *");
                                _automation.PostFinalResult(_passed);
                                posted = true;
                            }
                            else
                            {
                                // Each call after the post hands the activity to AutomationLetsGo.
                                _automation.AutomationLetsGo(this);
                            }
                            break;
                        default:
                            break;

                    }
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }
            }
        }

        #endregion



        #region Private Members
        /// <summary>
        /// One mouse step per call: states 0 to 2 click the match box and both distractors, and
        /// state 3 drags an answer onto the missing right match box. Each click presses on one call
        /// and releases on the next.
        /// </summary>
        private void MakeSelections()
        {
            // Values of State outside 0 to 3 match no case, so such a call does nothing.
            switch (_automation.State)
            {
                case (0):
                    if (_automation.Controller.IsProcessingClick)
                    {
                        // Release the current click, proceed to the next clicks
                        _automation.Controller.ReleaseMouseButton(0, true);
                        _automation.State++;
                    }
                    else
                    {
                        // Pressing leaves a click in progress, so the next call takes the release
                        // branch. Trace: calls 1 to 6 press and release the match box and both
                        // distractors, leaving State at 3.
                        _automation.Controller.ClickOnSprite(this.test_matchBox, true, 0, 0.0f, 0.0f, 10);
                    }
                    break;
                case (1):
                    if (_automation.Controller.IsProcessingClick)
                    {
                        // Release the current click, proceed to the next clicks
                        _automation.Controller.ReleaseMouseButton(0, true);
                        _automation.State++;
                    }
                    else
                    {
                        _automation.Controller.ClickOnSprite(this.test_distractor1Box, true, 0, 0.0f, 0.0f, 10);
                    }
                    break;
                case (2):
                    if (_automation.Controller.IsProcessingClick)
                    {
                        // Release the current click, proceed to the next clicks
                        _automation.Controller.ReleaseMouseButton(0, true);
                        _automation.State++;
                    }
                    else
                    {
                        _automation.Controller.ClickOnSprite(this.test_distractor2Box, true, 0, 0.0f, 0.0f, 10);
                    }
                    break;
                // Call 7 presses on the chosen box and fixes the drop point; later calls walk the
                // press toward endPoint until arrival.
                case (3):
                    if (_automation.Controller.IsProcessingClick)
                    {
                        // While this returns false the button stays pressed and State is
                        // unchanged, so the next call continues the same walk.
                        bool result = _automation.Controller.WalkToPoint(ref beginPoint, endPoint, 15, true);
                        if (result)
                        {
                            // Only a correct drag sends the state back to 0 for the next question;
                            // after a wrong drag it stays at 3 to drag again.
                            if (_correctAnswerExpected)
                            {
                                _automation.State = 0;
                            }
                            // Release the current click, proceed to the next clicks
                            _automation.Controller.ReleaseMouseButton(0, false);
                        }
                    }
                    else
                    {
                        // The drop target is the centre of the missing box, e.g. Y 50 and Height
                        // 30 give 65.
                        endPoint.X = this.test_missingRightMatchBox.X + (this.test_missingRightMatchBox.Width * 0.5);
                        endPoint.Y = this.test_missingRightMatchBox.Y + (this.test_missingRightMatchBox.Height * 0.5);

                        // Regression mode drags the match box every time, which is why its flow
                        // omits entries 4 and 5.
                        if (_automation.TestMode == TestModes.Regression) // Always answer correctly
                        {
                            _correctAnswerExpected = true;
                            // Starting from the match box sets the flag true, so the Correct
                            // handler's check passes and either Incorrect handler would fail the
                            // run.
                            beginPoint = _automation.Controller.ClickOnSprite(this.test_matchBox, true, 0, 0.0f, 0.0f, 10);
                        }
                        else // otherwise answer incorrectly first time
                        {
                            // Outside Regression mode each question takes three drags:
                            // distractor1, then distractor2, then the match box. The count then
                            // resets to 0 for the next question.
                            _correctAnswerExpected = false;
                            // The flag was just cleared, so only the counter-2 branch sets it back
                            // to true; the first two drags of a question expect an incorrect
                            // screen.
                            if (_distractorSelectCount == 0)
                            {
                                _distractorSelectCount++;
                                beginPoint = _automation.Controller.ClickOnSprite(this.test_distractor1Box, true, 0, 0.0f, 0.0f, 10);
                            }
                            else if (_distractorSelectCount == 1)
                            {
                                _distractorSelectCount++;
                                beginPoint = _automation.Controller.ClickOnSprite(this.test_distractor2Box, true, 0, 0.0f, 0.0f, 10);
                            }
                            else if (_distractorSelectCount == 2) // answer correctly on 3rd time
                            {
                                // Restoring the flag here lets state 3 return to 0 when this drag
                                // drops, which starts the next question's clicks.
                                _correctAnswerExpected = true;
                                _distractorSelectCount = 0;
                                beginPoint = _automation.Controller.ClickOnSprite(this.test_matchBox, true, 0, 0.0f, 0.0f, 10);
                            }
                        }
                    }
                    break;
            }
        }
        #endregion

    }

}
