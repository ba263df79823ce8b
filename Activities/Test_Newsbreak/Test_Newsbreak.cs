/*
 * Drives the Newsbreak reading activity as an automated test by overriding each state handler.
 * Every handler first runs the base activity's handler, logging its exceptions apart from errors
 * in the test's own steps, then acts on the current interaction number. The test scrolls the
 * article by down-arrow clicks, a touch swipe or a slider drag, chosen by dataset and input mode.
 * It then answers the main idea question correctly or incorrectly according to the test mode or a
 * data-driven answer, and sets _passed to false when the activity reaches a state the mode
 * forbids. Clicks, drags and swipes are split into steps held in counter fields, so one call does
 * one step and an action finishes only over repeated calls. SetFlow fills _automation.Flow with
 * the state keys expected for the mode, and the final state checks that flow, logs the result and
 * posts it.
 */
using System;
using System.Collections.Generic;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Point = QuaviTix.Point;

namespace Imagine.Activities.Test_Newsbreak
{
    /// <summary>
    /// Test subclass of the Newsbreak activity, tagged as an automation test and enabled for the
    /// Lets_Go and Show_Answers modes; each State(n) handler shadows the base handler with the same
    /// number and calls it first.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.Lets_Go, true)]
    [AutomationMode(TestModes.Show_Answers, true)]
    public class Test_Newsbreak : Imagine.Activities.Newsbreak.Newsbreak
    {
        /// <summary>
        /// Automation service that supplies the controller used for simulated clicks, the test
        /// mode, the expected Flow and result posting.
        /// </summary>
        private readonly IAutomation _automation;
        /// <summary>
        /// Only its IsGUIMode flag is read here, as one of the conditions for the touch-swipe
        /// scrolling path.
        /// </summary>
        private readonly IAutomationDetector _automationDetector;
        private readonly ILogger _logger;
        /// <summary>
        /// Interaction number copied from StateManager at the start of each handler; -1 until the
        /// first handler runs.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Overall test result: starts true and is only ever set to false by a failed check, then
        /// passed to VerifyFlowAtEnd and PostFinalResult.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Becomes true once the FinalFlow sequence reaches End; after that the final state only
        /// calls AutomationLetsGo.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// When true, the constructor adds a grid and a mouse indicator, and the scrolling helpers
        /// write extra warning logs.
        /// </summary>
        private bool _debug = false;

        /// <summary>
        /// Step counter for ClickButton: 0 means the next call presses the button, 1 means the next
        /// call releases it.
        /// </summary>
        private int _switchClickButton;
        /// <summary>
        /// Step counter for MultipleChoiceSelection, cycling 0 to 3 through press choice, release,
        /// press submit, release.
        /// </summary>
        private int _switchClickMultipleChoice;
        /// <summary>
        /// Step counter for dragScrollBar: 0 grabs the slider, 1 walks it to the end point.
        /// </summary>
        private int _walkToPointCounter;

        /// <summary>
        /// Set once the article counts as scrolled to the bottom; from then on the ReadArticle
        /// Complete interaction clicks the check button instead of scrolling.
        /// </summary>
        private bool _scrollToBottomOfArticle = false;
        /// <summary>
        /// Set just before the test deliberately picks the correct answer after two wrong ones, so
        /// State_CorrectAnswer does not count reaching it as a failure.
        /// </summary>
        private bool _forcedCorrect = false;
        /// <summary>
        /// In Data_Driven mode, the answer read for key "1" in Introduction: true routes to the
        /// correct choice, false to the incorrect ones; it stays false in other modes.
        /// </summary>
        private bool _dataDrivenAnswer;
        /// <summary>
        /// Step counter for moveScrollBarByTouchScreen: 0 presses at the start point, 1 walks to
        /// the end point and checks the scroll.
        /// </summary>
        private int _moveByTouchScreenCounter;

        /// <summary>
        /// Pointer position shared by both drag helpers; WalkToPoint takes it by ref and moves it
        /// toward _EndPoint on each call.
        /// </summary>
        private Point _BeginPoint = new Point();
        private Point _EndPoint = new Point();
        /// <summary>
        /// Scroll percentage and pixel location recorded before a touch swipe and after it; only
        /// the pixel locations are compared to decide whether the swipe scrolled.
        /// </summary>
        private double _currentScrollBarPercentage;
        private double _newScrollBarPercentage;
        private double _currentScrollBarPixelCount;
        private double _newScrollBarPixelCount;

        /// <summary>
        /// Gates the touch-swipe path in ReadArticle together with an even DataSet and GUI mode; it
        /// defaults to false and is not set in this class.
        /// </summary>
        protected bool Test_isTouchScreen;

        /// <summary>
        /// Holds the automation script when one exists and the test type lacks the Sequence flag;
        /// it is assigned in Introduction.Begin.
        /// </summary>
        private Dictionary<string, object> listScriptString;

        public Test_Newsbreak(
            ActivityDependencies dependencies,
            IAutomation auto,
            IAutomationDetector automationDetector,
            IVerticalScrollPaneFactory scrollPaneFactory)
            : base(dependencies, scrollPaneFactory)
        {
            _automation = auto;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;
            // Automation setup comes before SetFlow, which reads _automation.TestMode and adds
            // keys to _automation.Flow.
            _automation.SetupAutomation(this, true);

            if (_debug)
            {
                _automation.Controller.CreateGrid(this);
                _automation.Controller.CreateMouseIndicator(this);
            }

            // Builds the expected state flow for the current test mode before any state handler
            // runs.
            SetFlow();
        }

        /// <summary>
        /// State 1 handler. If automation says the activity should end, it calls LetsGo and skips
        /// everything else. At Begin it records the flow visit, captures the script and, in
        /// Data_Driven mode, chooses the answer path. At Be_Seated it clicks the search bar button
        /// over two calls.
        /// </summary>
        [State(1)]
        public void State_Introduction()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    // Errors in the base activity logic are logged as activity errors, and the
                    // test steps below still run; the outer catch logs errors from the test's own
                    // steps as automation errors.
                    base.State_Introduction();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case (int)Introduction.Begin:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // The script is kept only when it exists and the Sequence bit is not set
                        // in the TestType flags, checked with a bitwise AND.
                        if (_automation.Script != null && (_automation.TestType & TestTypes.Sequence) != TestTypes.Sequence)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL");
                            listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL");
                        }

                        //// Force question type to be correct or incorrect
                        if (_automation.TestMode == TestModes.Data_Driven)
                        {

                            // A true answer for key "1" sends the test down the correct path, so
                            // the Flow from SetFlow is already complete for it.
                            if (_automation.GetAnswer("1") == true)
                            {
                                _dataDrivenAnswer = true;
                            }
                            else
                            {
                                // Any answer other than true means the question will be answered
                                // wrongly, so both incorrect-answer states must be expected; the
                                // ContainsKey checks keep a key from being added twice if Begin
                                // runs again.
                                _dataDrivenAnswer = false;
                                // Need to add the incorrect answer states to the Flow
                                if (!_automation.Flow.ContainsKey(String.Format("{0}.0", (int)StateIndex.First_Incorrect_answer)))
                                    _automation.Flow.Add(String.Format("{0}.0", (int)StateIndex.First_Incorrect_answer), false);
                                if (!_automation.Flow.ContainsKey(String.Format("{0}.0", (int)StateIndex.Second_Incorrect_answer)))
                                    _automation.Flow.Add(String.Format("{0}.0", (int)StateIndex.Second_Incorrect_answer), false);
                            }
                        }
                        break;
                    case (int)Introduction.Be_Seated:
                        // ClickButton presses on this call and releases on the next, so the
                        // Be_Seated interaction must be handled twice for a full click.
                        ClickButton(Test_searchBarButton);
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// State 2 handler. At Begin it records the flow visit. At Complete it either scrolls one
        /// step further or, once the bottom has been reached, starts clicking the check button.
        /// </summary>
        [State(2)]
        public void State_ReadArticle()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State_ReadArticle();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case (int)ReadArticle.Begin:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case (int)ReadArticle.Complete:
                        // Scroll method by dataset: DataSet 1 uses the down arrow; an even DataSet
                        // on a touch screen in GUI mode swipes; every other case drags the slider.
                        // For example, DataSet 4 with touch off drags the slider, and DataSet 3
                        // always drags.
                        if (_scrollToBottomOfArticle)
                        {
                            ClickButton(Test_checkButton);
                        }
                        else if (DataSet == 1)
                        {
                            moveScrollBarBottomOfArticle();
                        }
                        else if (DataSet % 2 == 0 && Test_isTouchScreen == true && _automationDetector.IsGUIMode == true)
                        {
                            // Touch scrolling is enabled on the pane before the swipe so the drag
                            // can move the content.
                            Test_scrollPane.TouchScrollEnabled = true; 
                            // Below 98 percent another swipe is made, each taking two calls; at 98
                            // percent or more the article counts as read without a further swipe.
                            if (Test_scrollPane.ScrollPercentage < .98)
                                moveScrollBarByTouchScreen();
                            else
                                _scrollToBottomOfArticle = true;
                        }
                        else
                        {
                            // dragScrollBar sets _scrollToBottomOfArticle itself once the slider
                            // reaches the down button, so the next Complete call clicks the check
                            // button.
                            dragScrollBar();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// State 3 handler. At AnswerAllQuestions it picks the correct choice in Lets_Go mode or
        /// for a true data-driven answer, and otherwise the first incorrect choice. Each pick takes
        /// four calls through MultipleChoiceSelection.
        /// </summary>
        [State(3)]
        public void State_MainIdeaQuestion()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State_MainIdeaQuestion();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case (int)MainIdeaQuestion.Begin:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case (int)MainIdeaQuestion.AnswerAllQuestions:
                        // Lets_Go takes the first branch whatever _dataDrivenAnswer is;
                        // Show_Answers leaves _dataDrivenAnswer false, so it takes the second.
                        if (_automation.TestMode == TestModes.Lets_Go || _dataDrivenAnswer == true)
                            MultipleChoiceSelection((int)ChoiceIndex.Correct);
                        else if (_automation.TestMode == TestModes.Show_Answers || _dataDrivenAnswer == false)
                            MultipleChoiceSelection((int)ChoiceIndex.First_Incorrect);
                        else
                            _logger.Error("***** Automation Error ***** -- MainIdeaQuestionState -- No TestMode defined --");
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// State 4 handler. It only checks, at interaction 0, that arriving at the correct-answer
        /// state is allowed for the mode.
        /// </summary>
        [State(4)]
        public void State_CorrectAnswer()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State_CorrectAnswer();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                       
                        //// _forcedCorrect check prevents error from being thrown when test forces user to select correct
                        ////   answer to move on to Explanation state
                        if (_automation.TestMode == TestModes.Show_Answers && _forcedCorrect == false)
                        {
                            // In Show_Answers mode, reaching this state before the test has forced
                            // the correct choice means a choice meant to be incorrect was accepted
                            // as correct, so the run fails.
                            _logger.Error(string.Format("Test FAILED in TestMode = {0}. Selcted answer is correct while in AllIncorrect TestMode without being forced to choose the correct answer. State = {1} -- Dataset = {2} -- ", _automation.TestMode, StateManager.State, DataSet));
                            _passed = false;
                        } 
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// State 5 handler, entered after a first wrong answer. In Lets_Go mode or with a true
        /// data-driven answer, being here means a correct pick was scored as wrong, so the run
        /// fails; otherwise the test picks the second incorrect choice.
        /// </summary>
        [State(5)]
        public void State_FirstIncorrectAnswer()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State_FirstIncorrectAnswer();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case (int)FirstIncorrectAnswer.Begin:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case (int)FirstIncorrectAnswer.AnswerAllQuestions:
                        if (_automation.TestMode == TestModes.Lets_Go || _dataDrivenAnswer == true)
                        {
                            // The failure is only logged and recorded; no choice is clicked, so
                            // the activity stays on this interaction.
                            _logger.Error(string.Format("Test FAILED in TestMode = {0}. Incorrect answer selected. State = {1} -- Dataset = {2} -- ", _automation.TestMode, StateManager.State, DataSet));
                            _passed = false;
                        }
                        else if (_automation.TestMode == TestModes.Show_Answers || _dataDrivenAnswer == false)
                            MultipleChoiceSelection((int)ChoiceIndex.Second_Incorrect);
                        else
                            _logger.Error("***** Automation Error ***** -- FirstIncorrectAnswerState -- No TestMode defined --");
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// State 6 handler, entered after a second wrong answer. At ExplanationText the correct
        /// choice is picked so the activity can move on, with _forcedCorrect set first so
        /// State_CorrectAnswer accepts the arrival.
        /// </summary>
        [State(6)]
        public void State_SecondIncorrectAnswer()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State_SecondIncorrectAnswer();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case (int)SecondIncorrectAnswer.Begin:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case (int)SecondIncorrectAnswer.ExplanationText:
                        // The same pass and fail rule as the first incorrect state: in Lets_Go
                        // mode or with a true data-driven answer, this state should never be
                        // reached.
                        if (_automation.TestMode == TestModes.Lets_Go || _dataDrivenAnswer == true)
                        {
                            _logger.Error(string.Format("Test FAILED in TestMode = {0}. Incorrect answer selected. State = {1} -- Dataset = {2} -- ", _automation.TestMode, StateManager.State, DataSet));
                            _passed = false;
                        }
                        else if (_automation.TestMode == TestModes.Show_Answers || _dataDrivenAnswer == false)
                        {
                            _forcedCorrect = true; //// forceCorrect bool indicates deliberate (test-driven) selection of correct answer -- prevents error from being thrown when test forces user to select correct answer to move on to Explanation state
                            MultipleChoiceSelection((int)ChoiceIndex.Correct);
                        }
                        else
                            _logger.Error("***** Automation Error ***** -- SecondIncorrectAnswerState -- No TestMode defined --");
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// State 7 handler, the final state. At interaction 2 it posts the result over several
        /// calls and then keeps calling AutomationLetsGo.
        /// </summary>
        [State(7)]
        public void State7_LetsGo()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State7_LetsGo();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        if (_debug)
                            _logger.Warning(String.Format("@@@@ DEBUG @@@@ TURN OFF DEBUG"));
                       
                        // _automation.State steps once per call through VerifyFlowAtEnd, Log, Post
                        // and End. For example, four calls verify the flow (which may turn _passed
                        // false), log, post, and then set _posted.
                        if (!_posted)
                        {
                            // The flow check runs before the log and the post, so both report the
                            // result after VerifyFlowAtEnd; the End case does not advance State,
                            // and _posted stops further entries.
                            switch (_automation.State)
                            {
                                case (int)FinalFlow.VerifyFlowAtEnd:
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                    _automation.State++;
                                    break;
                                case (int)FinalFlow.Log:
                                    _logger.Info("Final result: " + _passed + ", TestMode: " + _automation.TestMode + ", Dataset: " + DataSet);
                                    _automation.State++;
                                    break;
                                case (int)FinalFlow.Post:
                                    _automation.PostFinalResult(_passed);
                                    _automation.State++;
                                    break;
                                case (int)FinalFlow.End:
                                    _posted = true;
                                    break;
                            }
                        }
                        else
                            _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Swipes upward across the scroll pane in two stages kept in _moveByTouchScreenCounter,
        /// and fails the run if the pixel location did not change. It returns true only on the call
        /// that finishes the swipe; at the end the counter goes back to 0 so the next swipe starts
        /// fresh.
        /// </summary>
        private bool moveScrollBarByTouchScreen()
        {
            bool complete = false;
            switch (_moveByTouchScreenCounter)
            {
                case 0:
                    // Start and end points lie on the pane's vertical center line, 10 pixels
                    // inside its bottom and top edges. For a pane with X=100, Width=400, Y=50,
                    // Height=300, it goes from (300, 340) to (300, 60).
                    _BeginPoint = new QuaviTix.Point(Test_scrollPane.X + Test_scrollPane.Width / 2, Test_scrollPane.Y + Test_scrollPane.Height);
                    _BeginPoint.Y = _BeginPoint.Y - 10;
                    _EndPoint = new QuaviTix.Point(Test_scrollPane.X + Test_scrollPane.Width / 2, Test_scrollPane.Y + 10);
                    _currentScrollBarPercentage = Test_scrollPane.ScrollPercentage;
                    _currentScrollBarPixelCount = Test_scrollPane.ScrollLocation;

                    // The press starts the gesture; the starting scroll values are recorded first
                    // so the later comparison measures only this swipe.
                    _automation.Controller.ClickOnPoint(_BeginPoint);
                    _moveByTouchScreenCounter++;

                    if (_debug)
                    {
                        _logger.Warning(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>> moveScrollBarByTouchScreen: Beginning of case 0 <<<< "));
                        _logger.Warning(string.Format("@@@@ DEBUG @@@@ "));
                        _logger.Warning(string.Format("@@@@ DEBUG @@@@ "));
                        _logger.Warning(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: Begin Point ({0}))", _BeginPoint));
                        _logger.Warning(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: End Point ({0}))", _EndPoint));
                        _logger.Warning(string.Format("@@@@ DEBUG @@@@ "));
                        _logger.Warning(string.Format("@@@@ DEBUG @@@@ "));
                        _logger.Warning(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: Starting Percentage ({0}))", _currentScrollBarPercentage));
                        _logger.Warning(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: Starting Pixel ({0}))", Test_scrollPane.ScrollLocation));
                        _logger.Warning(string.Format("@@@@ DEBUG @@@@ "));
                        _logger.Warning(string.Format("@@@@ DEBUG @@@@ "));
                        _logger.Warning(string.Format("@@@@ DEBUG @@@@ -------------------- Test_scroll --------------------"));
                        _logger.Warning(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: Test_scroll.X ({0}))", Test_scrollPane.X));
                        _logger.Warning(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: Test_scroll.Width ({0}))", Test_scrollPane.Width));
                        _logger.Warning(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: Test_scroll.Y ({0}))", Test_scrollPane.Y));
                        _logger.Warning(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: Test_scroll.Height ({0}))", Test_scrollPane.Height));
                        _logger.Warning(string.Format("@@@@ DEBUG @@@@ "));
                        _logger.Warning(string.Format("@@@@ DEBUG @@@@ "));
                    }
                    break;

                case 1:
                    if (_debug)
                        _logger.Warning(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>> moveScrollBarByTouchScreen: Start of case 1 <<<<<<<< "));
                    // The walk only goes on while button 0 is held; if it is not held, the counter
                    // stays at 1 and the call does nothing.
                    if (_automation.Controller.IsMouseButtonPressed(0))
                    {
                        if (_debug)
                            _logger.Debug(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: _BeginPoint {0}", _BeginPoint));
                        // WalkToPoint advances _BeginPoint toward _EndPoint through the ref
                        // argument and returns true once it arrives; only then is the button
                        // released and the scroll measured.
                        if (_automation.Controller.WalkToPoint(ref _BeginPoint, _EndPoint,10,true))
                        {
                            _automation.Controller.ReleaseMouseButton();

                            _newScrollBarPercentage = Test_scrollPane.ScrollPercentage;
                            _newScrollBarPixelCount = Test_scrollPane.ScrollLocation;

                            // Equal pixel locations before and after a full swipe mean the content
                            // did not scroll, which fails the run.
                            if (_currentScrollBarPixelCount == _newScrollBarPixelCount)
                            {
                                _passed = false;
                                _logger.Error(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: Scrolling by touch did not change the pixel location of the scroll bar -- Starting Percentage ({0}) -- Ending Percentage ({1})", _currentScrollBarPixelCount, _newScrollBarPixelCount));
                            }

                            _moveByTouchScreenCounter = 0;
                            complete = true;
                            if (_debug)
                            {
                                _logger.Warning(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: Ending Percentage ({0}))", _newScrollBarPercentage));
                                _logger.Warning(string.Format("@@@@ DEBUG @@@@ Vertical Scroll >>>>>  moveScrollBarByTouchScreen: Ending Pixel ({0}))", _newScrollBarPixelCount));
                            }
                        }
                    }
                    break;
            }
            return complete;
        }

        /// <summary>
        /// Answers the question in four calls: press the choice rectangle, release, press the
        /// submit button, release. The counter is shared by all callers and wraps to 0 after the
        /// fourth call.
        /// </summary>
        private void MultipleChoiceSelection(int choiceIndex)
        {
            switch (_switchClickMultipleChoice)
            {
                case 0:
                    // The log shows the MediaName of the choice's first child, so each choice
                    // rectangle needs at least one child, and choiceIndex must be a valid index
                    // into the rectangles.
                    _logger.Info(string.Format("@@@@ DEBUG @@@@ MultipleChoiceSelection -- Choice index ({0}) -- Choice Text ({1})", choiceIndex, Test_questionChoiceRectangles[choiceIndex].Children[0].MediaName));
                    _automation.Controller.ClickOnSprite(Test_questionChoiceRectangles[choiceIndex]);
                    _switchClickMultipleChoice++;
                    break;

                case 1:
                    _automation.Controller.ReleaseMouseButton();
                    _switchClickMultipleChoice++;
                    break;

                case 2:
                    _automation.Controller.ClickOnSprite(Test_submitQuestionButton);
                    _switchClickMultipleChoice++;
                    break;

                // Resetting to 0 lets the next question start again from the choice press.
                case 3:
                    _automation.Controller.ReleaseMouseButton();
                    _switchClickMultipleChoice = 0;
                    break;
            }
        }

        /// <summary>
        /// Clicks a sprite over two calls, pressing first and releasing second. The counter does
        /// not know which sprite it belongs to, so a different button passed in mid-click only gets
        /// released.
        /// </summary>
        private void ClickButton(ISprite buttonToClick)
        {
            switch (_switchClickButton)
            {
                case 0:
                    _automation.Controller.ClickOnSprite(buttonToClick);
                    _switchClickButton++;
                    break;

                case 1:
                    _automation.Controller.ReleaseMouseButton();
                    _switchClickButton = 0;
                    break;
            }
        }

        /// <summary>
        /// Scrolls with the down arrow, one press or release per call. A press goes on the arrow;
        /// the next call, while the click is still processing, releases it and marks the bottom
        /// reached once the pane is past 98 percent.
        /// </summary>
        public void moveScrollBarBottomOfArticle()
        {
            // While a click is being processed, this call only releases; the scroll check is made
            // after release.
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton(0, true);
                if (_debug)
                    _logger.Warning(string.Format("@@@@ DEBUG @@@@ moveScrollBarBottomOfArticle -- Scroll Pane Percentage {0}", Test_scrollPane.ScrollPercentage));
                if (Test_scrollPane.ScrollPercentage > .98)
                    _scrollToBottomOfArticle = true;
            }
            else
            {
                // The press lands at half the arrow's width and a fifth of its height. For
                // example, a 16 by 20 arrow is pressed at offset (8, 4).
                float offsetX = (float)(Test_scrollPane.DownButton.Width * 0.5);
                float offsetY = (float)(Test_scrollPane.DownButton.Height * 0.2);

                _automation.Controller.ClickOnSprite(Test_scrollPane.DownButton, false, 0, offsetX, offsetY);
            }
        }

        /// <summary>
        /// Drags the slider to the bottom in two stages kept in _walkToPointCounter. The first call
        /// grabs the slider's center; later calls walk toward the top-right corner of the down
        /// arrow until the walk finishes.
        /// </summary>
        private void dragScrollBar()
        {
            switch (_walkToPointCounter)
            {
                case 0:
                    _automation.Controller.ClickOnSprite(Test_scrollPane.SliderButton);
                    // Aiming at the down arrow's top-right corner takes the pointer past the
                    // bottom of the slider track.
                    _BeginPoint = Test_scrollPane.SliderButton.ScreenRect.Center;
                    _EndPoint = Test_scrollPane.DownButton.ScreenRect.TopRight;
                    _walkToPointCounter = 1;
                    break;

                case 1:
                    // If the button is not held, the counter stays at 1 and the walk waits for a
                    // later call.
                    if (_automation.Controller.IsMouseButtonPressed(0))
                    {
                        if (_automation.Controller.WalkToPoint(ref _BeginPoint, _EndPoint, 10, true))
                        {
                            // Finishing the walk counts as reaching the bottom; the scroll
                            // percentage is not checked on this path.
                            _automation.Controller.ReleaseMouseButton(0, false);
                            _scrollToBottomOfArticle = true;
                            _walkToPointCounter = 0;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds the state keys the run is expected to visit, each "&lt;state index&gt;.0" set to
        /// false. Lets_Go and Data_Driven expect five states; Show_Answers also expects both
        /// incorrect-answer states. Any other mode adds nothing.
        /// </summary>
        private void SetFlow()
        {
            if (_automation.TestMode == TestModes.Lets_Go)
            {
                _automation.Flow.Add(String.Format("{0}.0", (int)StateIndex.Experience_Reading), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)StateIndex.Read_Article), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)StateIndex.Main_Idea_Question), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)StateIndex.Correct_answer), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)StateIndex.Experience_the_Rest), false);
            }

            if (_automation.TestMode == TestModes.Show_Answers)
            {
                _automation.Flow.Add(String.Format("{0}.0", (int)StateIndex.Experience_Reading), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)StateIndex.Read_Article), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)StateIndex.Main_Idea_Question), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)StateIndex.Correct_answer), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)StateIndex.First_Incorrect_answer), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)StateIndex.Second_Incorrect_answer), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)StateIndex.Experience_the_Rest), false);
            }

            // Data_Driven starts with the correct-answer flow; Introduction.Begin adds the
            // incorrect-answer states when the data-driven answer is not true.
            if (_automation.TestMode == TestModes.Data_Driven)
            {
                _automation.Flow.Add(String.Format("{0}.0", (int)StateIndex.Experience_Reading), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)StateIndex.Read_Article), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)StateIndex.Main_Idea_Question), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)StateIndex.Correct_answer), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)StateIndex.Experience_the_Rest), false);
            }
        }
    }
}
