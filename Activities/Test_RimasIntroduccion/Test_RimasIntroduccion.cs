/*
 * Runs the RimasIntroduccion activity as an automated test. Each state handler first runs the base
 * activity's own logic for that state. It then acts on the interaction that was current on entry:
 * it verifies the flow, makes selections, or posts the verdict. Exceptions from the base logic are
 * logged as product failures, and exceptions from the test code as script errors; both post a
 * failing final result. MakeSelections keeps its progress in _automation.State and presses and
 * releases the mouse on separate calls, so each action spreads over several callbacks. _passed and
 * _correctAnswerExpected carry the verdict across calls until End_State posts it once.
 */
using System;
using Imagine.Activities.RimasIntroduccion;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Imagine.Activities.Test_RimasIntroduccion
{
    [AutomationActivityTestAttribute]
    [AutomationModeAttribute(TestModes.Interface,Language.English, true)]
    [AutomationModeAttribute(TestModes.Regression,Language.English, true)]
    [AutomationModeAttribute(TestModes.Stress,1, false)]
    public partial class Test_RimasIntroduccion : RimasIntroduccion.RimasIntroduccion
    {
        private readonly IAutomation _automation;
        private readonly IAutomationDetector _automationDetector;
        private readonly ILogger _logger;
        /// <summary>
        /// Holds -1 until a state handler copies StateManager.Interaction into it.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Makes the end submit interaction post the final result only once; every later call sends
        /// Let's Go instead.
        /// </summary>
        bool posted=false;
        /// <summary>
        /// Starts true and is cleared on any answer mismatch. VerifyFlowAtEnd folds it into the
        /// flow check before it is posted.
        /// </summary>
        bool _passed = true;
        /// <summary>
        /// Records whether the drag in progress was of the correct item. Play_State reads it when
        /// the question interaction comes, and MakeSelections reads it when a drag is released.
        /// </summary>
        bool _correctAnswerExpected = true;
        /// <summary>
        /// Counts drags started outside Regression mode since the last correct drag. When it is 1
        /// the distractor is dragged; when it is 2 the correct item is dragged and the count
        /// resets.
        /// </summary>
        int _distractorSelectCount = 0;
        /// <summary>
        /// Counts completed correct drags. Play_State stops calling MakeSelections once this
        /// reaches test_targetGraphics.Count.
        /// </summary>
        int _answerDoneCount = 0;
        /// <summary>
        /// Set from the point returned by ClickOnSprite when a drag starts. WalkToPoint then moves
        /// it by reference toward endPoint on each call.
        /// </summary>
        QuaviTix.Point beginPoint;
        /// <summary>
        /// Set to the centre of test_rectangle just before each drag starts.
        /// </summary>
        QuaviTix.Point endPoint;
        /// <summary>
        /// Registers this activity with the automation, resets its State to 0 for MakeSelections,
        /// and adds four flow entries, "1.0" through "4.0". There is one entry for each state
        /// handler in this class.
        /// </summary>
        public Test_RimasIntroduccion(ActivityDependencies dependencies, IAutomation auto, IDateTime datetime, IAutomationDetector automationDetector) : base(dependencies)
        {
            _automation = auto;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this);
            _automation.State = 0;
            _automation.Flow.Add(string.Format("{0}.0", 1));
            _automation.Flow.Add(string.Format("{0}.0", 2));
            _automation.Flow.Add(string.Format("{0}.0", 3));
            _automation.Flow.Add(string.Format("{0}.0", 4));
        }

        #region States

        /// <summary>
        /// Follows the same pattern as every state handler here. It either ends the activity
        /// through Let's Go or runs the base state, then verifies the flow on the init interaction.
        /// </summary>
        [State(States.InitState)]
        public void Intro_State()
        {
            // When automation reports the run should end, the base state logic is skipped
            // entirely.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    // Captured before the base call, so the switch below acts on the interaction
                    // that was current on entry even if the base logic moves on.
                    _currentInteraction = StateManager.Interaction;
                    //
                    try
                    {
                        // The inner try keeps product exceptions apart from script errors. After a
                        // product failure, execution still falls through to the switch.
                        base.Intro_State();
                    }
                    catch (Exception e)
                    {
                        // The format arguments are out of order on purpose: {0} is the message,
                        // {1} the state and {2} the interaction.
                        _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", e.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(e.StackTrace);
                        _automation.PostFinalResult(false);
                    }
                    //
                    switch (_currentInteraction)
                    {
                        case States.InitStateInitInteraction:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        default:
                            break;

                    }
                }
                catch (Exception e)
                {
                    // Placeholder {3} is the automation state and {2} is the message, matching the
                    // argument order.
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }
            }
        }

        /// <summary>
        /// Handles the interactive part of the test. The second question interaction triggers one
        /// step of MakeSelections per call, and the question interaction checks the last drag.
        /// </summary>
        [State(States.PlayState)]
        public void Play_State()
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
                        base.Play_State();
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
                        case States.PlayStateInitInteraction:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case States.PlayStateQuestionInteraction:
                            // Logs how many targets must be dragged and which index is current.
                            _logger.Info(string.Format("              ############  Total Targets to drag = ({0}), test_index = ({1})  ###########", this.test_targetGraphics.Count, this.test_index));
                            // Per its error message, reaching this interaction means the lesson
                            // accepted the correct answer. That result is wrong if the last drag
                            // was of the distractor.
                            if (!_correctAnswerExpected)
                            {
                                _logger.Error("**AUTOMATION TEST FAILED** - Correct answer was selected when the wrong answer was expected!");
                                _passed = false;
                            }
                            break;
                        case States.PlayStateQuestion2Interaction:
                            // With three targets, selections continue until three correct drags
                            // have finished. Afterwards, calls in this interaction do nothing.
                            if (_answerDoneCount < this.test_targetGraphics.Count)
                            {
                                MakeSelections();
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
        /// Has no test actions beyond the flow check on its init interaction.
        /// </summary>
        [State(States.Part2VideoState)]
        public void Part2Video_State()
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
                        base.Part2Video_State();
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
                        case States.Part2VideoStateInitInteraction:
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
        /// Finishes the test. It keeps clicking the end icon until Let's Go is enabled, then posts
        /// the verdict once, then presses Let's Go on each later call.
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
                        case States.EndStateSubmitInteraction:
                            // While Let's Go is disabled, the end icon at test_index is clicked with
                            // press and release on separate calls, until the lesson enables
                            // Let's Go.
                            if (!NavBar.IsButtonEnabled(Imagine.Interface.Enum.NavBarButton.LetsGo))
                            {
                                // When a click is held, this call releases it. Otherwise, the next
                                // branch presses again, so two calls make one full click.
                                if (_automation.Controller.IsProcessingClick)
                                {
                                    // Release the current click
                                    _automation.Controller.ReleaseMouseButton(0, true);
                                }
                                else
                                {
                                    _logger.Info(string.Format("              ############  Current Selection Index is ({0})  ###########", this.test_index));
                                    // Presses the end icon for the current test_index; the release
                                    // happens on the following call.
                                    _automation.Controller.ClickOnSprite(this.test_endIcons[this.test_index].Box, true, 0, 0.0f, 0.0f, 10);
                                }
                            }
                            else if (!posted)
                            {
                                // Combines the accumulated answer verdict with the automation's
                                // end-of-flow check before posting.
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                _logger.Info("* * * * * Pass/Fail state = " + _passed + " * * * * *");
                                _automation.PostFinalResult(_passed);
                                posted = true;
                            }
                            else
                            {
                                // Runs only after the result has been posted, so the verdict is
                                // never skipped.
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
        /// Runs one step per call of a four-step cycle held in _automation.State. Steps 0 to 2 each
        /// press a sprite on one call and release it on the next, then advance: main graphic,
        /// correct item, distractor. Step 3 drags an answer onto the centre of test_rectangle.
        /// Every step uses test_index, not _answerDoneCount, to choose the item.
        /// </summary>
        private void MakeSelections()
        {
            switch (_automation.State)
            {
                // First call presses the main graphic; the second call releases it and moves to
                // step 1.
                case (0):
                    if (_automation.Controller.IsProcessingClick)
                    {
                        // Release the current click, proceed to the next clicks
                        _logger.Info(string.Format("              ############  Just clicking Main Graphic item for index ({0})  ###########", this.test_index));
                        _automation.Controller.ReleaseMouseButton(0, true);
                        _automation.State++;
                    }
                    else
                    {
                        _automation.Controller.ClickOnSprite(this.test_mainGraphics[this.test_index].Box, true, 0, 0.0f, 0.0f, 10);
                    }
                    break;
                // Clicks the correct item the same way, without dragging it.
                case (1):
                    if (_automation.Controller.IsProcessingClick)
                    {
                        // Release the current click, proceed to the next clicks
                        _logger.Info(string.Format("              ############  Just clicking Correct item for index ({0})  ###########", this.test_index));
                        _automation.Controller.ReleaseMouseButton(0, true);
                        _automation.State++;
                    }
                    else
                    {
                        _automation.Controller.ClickOnSprite(this.test_targetGraphics[this.test_index].Box, true, 0, 0.0f, 0.0f, 10);
                    }
                    break;
                // Clicks the distractor the same way, without dragging it.
                case (2):
                    if (_automation.Controller.IsProcessingClick)
                    {
                        // Release the current click, proceed to the next clicks
                        _logger.Info(string.Format("              ############  Just clicking Distractor item for index ({0})  ###########", this.test_index));
                        _automation.Controller.ReleaseMouseButton(0, true);
                        _automation.State++;
                    }
                    else
                    {
                        _automation.Controller.ClickOnSprite(this.test_distractorGraphics[this.test_index].Box, true, 0, 0.0f, 0.0f, 10);
                    }
                    break;
                // While the button is held, each call walks the drag toward endPoint. Only when
                // WalkToPoint returns true does the state change and the button get released.
                case (3):
                    if (_automation.Controller.IsProcessingClick)
                    {
                        bool result = _automation.Controller.WalkToPoint(ref beginPoint, endPoint, 15, true);
                        if (result)
                        {
                            // A correct drag counts as done and returns to step 0 for the next
                            // item. A distractor drag stays in step 3, so the next call starts the
                            // follow-up correct drag.
                            if (_correctAnswerExpected)
                            {
                                _answerDoneCount++;
                                _automation.State = 0;
                            }
                            else
                            {
                                _automation.State = 3;
                            }

                            _automation.Controller.ReleaseMouseButton(0, true);
                        }
                    }
                    else
                    {
                        // With a rectangle at X 100 and width 50, the drop X is 100 + 25 = 125; Y
                        // is worked out the same way from the height.
                        endPoint.X = this.test_rectangle.X + (this.test_rectangle.Width * 0.5);
                        endPoint.Y = this.test_rectangle.Y + (this.test_rectangle.Height * 0.5);

                        // Regression mode never drags the distractor, so _distractorSelectCount
                        // stays untouched there.
                        if (_automation.TestMode == TestModes.Regression) // Always answer correctly
                        {
                            _correctAnswerExpected = true;
                            _logger.Info(string.Format("              ############  Click Correct Answer to drag ({0})  ###########", this.test_index));
                            beginPoint = _automation.Controller.ClickOnSprite(this.test_targetGraphics[this.test_index].Box, true, 0, 0.0f, 0.0f, 10);
                        }
                        else
                        {
                            // Tracing other modes: the first press makes the count 1 and drags the
                            // distractor with the flag false. The next press makes it 2, which
                            // exceeds 1, so the correct item is dragged and the count resets to 0.
                            _distractorSelectCount++;
                            if (_distractorSelectCount > 1)
                            {
                                // The distractor drag just before this sets the flag false. If it
                                // still reads true here, the test is marked failed.
                                if (_correctAnswerExpected)
                                {
                                    _logger.Error("**AUTOMATION TEST FAILED** - Wrong answer was selected when the correct answer was expected!");
                                    _passed = false;
                                }
                                _distractorSelectCount = 0;
                                _correctAnswerExpected = true;
                                _logger.Info(string.Format("              ############  Click Correct Answer to drag ({0})  ###########", this.test_index));
                                beginPoint = _automation.Controller.ClickOnSprite(this.test_targetGraphics[this.test_index].Box, true, 0, 0.0f, 0.0f, 10);
                            }
                            else // Start by answering incorrectly
                            {
                                // Setting this false makes Play_State fail the test if the lesson
                                // then shows the question interaction.
                                _correctAnswerExpected = false;
                                _logger.Info(string.Format("              ############  Click InCorrect Answer to drag ({0})  ###########", this.test_index));
                                beginPoint = _automation.Controller.ClickOnSprite(this.test_distractorGraphics[this.test_index].Box, true, 0, 0.0f, 0.0f, 10);
                            }
                        }
                    }
                    break;
            }
        }
        #endregion

    }

}
