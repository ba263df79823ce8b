/*
 * Automates a question activity as a test by subclassing it. Each state handler runs the base
 * state and then, depending on the current interaction number, clicks, drags and submits answers
 * according to the automation's test mode. AnswerQuestions moves across repeated calls through
 * resetting an attempt, building answer-index lists, selecting and submitting. It hands work to
 * MulitpleChoice, MultipleCorrect, Ordering, ClickSubmitButton and DragScrollBar, which press the
 * mouse on one call and release it on a later one. Fields carry this progress between calls, and
 * flags set in the correct and incorrect states steer how SetAnswersLists orders the indices.
 * SetFlow registers the states each mode expects, and State_LetsGo posts the accumulated pass/fail
 * result.
 */
using Imagine.Activities.NewsbreakComprehension;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using System.Collections.Generic;



namespace Imagine.Activities.Test_NewsbreakComprehension
{

    /// <summary>
    /// Marks the class as an automation activity test with the AllCorrect and AllIncorrect modes
    /// enabled. The methods below also have branches for TestModes.Random, which SetFlow and
    /// SetAnswersLists set up separately.
    /// </summary>
    [
    AutomationActivityTest,
    AutomationMode(TestModes.AllCorrect, true),
    AutomationMode(TestModes.AllIncorrect, true)
    ]

    public class Test_NewsbreakComprehension
        : NewsbreakComprehension.NewsbreakComprehension
    {
        /// <summary>
        /// Automation service used for mouse control, flow tracking, test mode, random answer
        /// choice and result posting. The constructor calls SetupAutomation with this instance
        /// before SetFlow reads its TestMode.
        /// </summary>
        private readonly IAutomation _automation;
        /// <summary>
        /// Logger taken from the activity dependencies; used for progress lines, failure reasons
        /// and the debug dumps.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Becomes true once State_LetsGo has stepped _automation.State through the final verify,
        /// log and post steps. After that, the same interaction calls AutomationLetsGo instead.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Debug switch, false as initialized. When true, the constructor adds a grid and mouse
        /// indicator, and most methods log list counts, question data and step counters.
        /// </summary>
        private bool _debug = false;

        /// <summary>
        /// Set by ClickSubmitButton only when the mouse is released on the submit button, so
        /// callers can tell a finished press-and-release from one still in progress.
        /// AnswerQuestions clears it when it acts on the finished click.
        /// </summary>
        private bool _clickedOnSubmitButton = false;

        /// <summary>
        /// Scroll flags for State_Question interaction 1: the down drag comes first, then the up
        /// drag, and answering starts only when both are true. AnswerQuestions case 3 clears both
        /// after each submit, so the next attempt scrolls again.
        /// </summary>
        private bool _scrolledDown = false;
        private bool _scrollUp = false;
        /// <summary>
        /// Step of DragScrollBar. At 0 it presses the slider and chooses the drag points; at 1 it
        /// walks the mouse until it arrives, then releases and checks the scroll percentage.
        /// </summary>
        private int _switchWalkToPointCounter = 0;
        /// <summary>
        /// Set in State_FirstIncorrect, and only in AllIncorrect mode. State_Correct interaction 0
        /// fails the run if an AllIncorrect question reaches Correct with this still false, and
        /// interaction 1 clears it for the next question.
        /// </summary>
        private bool _passedThroughIncorrectFirst = false;
        /// <summary>
        /// True from State_FirstIncorrect until State_SecondIncorrect or State_Correct clears it.
        /// While set, AnswerQuestions case 1 drops entries from the front of the rebuilt working
        /// list, so the retry starts further into it.
        /// </summary>
        private bool _secondIncorrectAttempt = false;
        /// <summary>
        /// Set at State_SecondIncorrect interaction 5. From then on, SetAnswersLists fills the
        /// working list with correct indices only, case 2 picks as many answers as are correct, and
        /// Ordering drags toward the correct order. State_Correct clears it.
        /// </summary>
        private bool _forcedToAnswerCorrects = false;

        /// <summary>
        /// Step of AnswerQuestions. At 0 it resets the attempt, pressing submit first on a retry;
        /// at 1 it builds the lists; at 2 it selects until the question is done; at 3 it presses
        /// submit and goes back to 0.
        /// </summary>
        private int _switchAnswerQuestions = 0;
        /// <summary>
        /// True while Ordering holds the mouse down at _beginPoint and walks toward _endPoint. It
        /// is cleared when the walk arrives and the button is released.
        /// </summary>
        private bool _mousePressedWalkToPoint = false;
        /// <summary>
        /// Ends selection in AnswerQuestions case 2, whose next call moves to submit. It is cleared
        /// at the start of each attempt and in the first and second incorrect handlers.
        /// </summary>
        private bool _currentQuestionDone = false;
        /// <summary>
        /// Sub-step for multiple correct questions. At 0 it chooses by mode, at 1 it selects the
        /// correct count, at 2 it selects one more than the count, at 3 it clicks one entry, and at
        /// 4 it selects the rest. Step 3 follows step 2 on the next attempt, step 4 follows step 3
        /// on the one after that, and AnswerQuestions case 1 reads step 3 to trim the working list.
        /// </summary>
        private int _switchMulitpleCorrect = 0;
        /// <summary>
        /// Selections completed in the current attempt. It goes up on each mouse release in
        /// MulitpleChoice and MultipleCorrect, and on each placed position in Ordering, where it
        /// also serves as the position index being placed.
        /// </summary>
        private int _selectAnswerTimesThrough = 0;
        /// <summary>
        /// Step of Ordering. At 0 it checks whether the position is already in place and finds the
        /// source indices, at 1 it computes the drag points, and at 2 it presses, walks and
        /// releases.
        /// </summary>
        private int _switchDragToOrder = 0;

        /// <summary>
        /// Found in Ordering case 0: the index a at which ResponseAnswers holds the position being
        /// placed. It is the drag source in the correct paths and is reset to 0 after each
        /// placement.
        /// </summary>
        private int _dragToOrderCorrectAnswerCurrentIndexLocation = 0;
        /// <summary>
        /// Also found in Ordering case 0: the last index a whose ResponseAnswers value differs from
        /// the position being placed. It is the drag source in the incorrect paths.
        /// </summary>
        private int _dragToOrderIncorrectAnswerCurrentIndexLocation = 0;
        /// <summary>
        /// Tally of positions i where ResponseAnswers[i] == i, counted once a sequence pass ends. A
        /// tally equal to the ResponseAnswers count ends the question.
        /// </summary>
        private int _dragToOrderNumberCorrect = 0;

        /// <summary>
        /// Target number of selections. AnswerQuestions case 2 recomputes it on every call from the
        /// mode, the question type and the list sizes, and State_Correct resets it to 0.
        /// </summary>
        private int _numberOfTimesToPickChoice = 0;

        /// <summary>
        /// Paired with _mousePressedWalkToPoint in Ordering case 2, where it is read and reset to
        /// false.
        /// </summary>
        private bool _mouseWalkDone = false;

        /// <summary>
        /// Screen Y of the answer sprite chosen by MulitpleChoice or MultipleCorrect; it only
        /// appears in their log lines.
        /// </summary>
        private double _currentSelectedSpriteYLocation;

        /// <summary>
        /// Start of the current wait. It is set in AnswerQuestions case 0 and after each completed
        /// drag; sequence questions act only once more than waitTimeBeforeAction milliseconds have
        /// passed since it.
        /// </summary>
        private System.DateTime _startTime;
        /// <summary>
        /// Injected clock that supplies _started and _startTime, so the waits follow this source.
        /// </summary>
        private readonly IDateTime _dateTime;
        //!For read LMS.Script
        private Dictionary<string, object> listScriptString;


        //! Name of current interaction
        private int _currentInteraction = -1;

        //! Did test pass.
        private bool _passed = true;

        /// <summary>
        /// Question type text copied from the question data in AnswerQuestions case 1. It is
        /// compared with the literals "multiple choice", "supporting detail", "multiple correct",
        /// "multiple supporting details" and "sequence", and State_Correct puts the placeholder
        /// back.
        /// </summary>
        private string _typeOfQuestion = "Not Assigned Yet";
        /// <summary>
        /// Answer indices built by SetAnswersLists: the correct ones, the incorrect ones, and a
        /// working queue whose front entry is the next one to select. SetAnswersLists appends to
        /// them, so AnswerQuestions case 0 clears all three before each rebuild.
        /// </summary>
        List<int> _correctAnswerIndex = new List<int>();
        List<int> _inCorrectAnswerIndex = new List<int>();
        List<int> _workingAnswerList = new List<int>();
        List<int> _tempOrderingList = new List<int>();
        List<System.Enum> _questionType = new List<System.Enum>();

        /// <summary>
        /// Drag start and end points shared by DragScrollBar and Ordering. WalkToPoint receives
        /// _beginPoint by ref, so the walk can update it between calls while _endPoint stays fixed.
        /// </summary>
        QuaviTix.Point _beginPoint = new Point();
        QuaviTix.Point _endPoint = new Point();
        System.DateTime _started = System.DateTime.Now;

        /// <summary>
        /// Delay in milliseconds, compared with TotalMilliseconds, before sequence questions begin
        /// dragging and between positions.
        /// </summary>
        int waitTimeBeforeAction = 2500;

        /// <summary>
        /// Passes the factories to the base activity and keeps the automation, logger and clock. It
        /// marks the activity as supported in ActivitySpecific, then calls SetFlow last, after
        /// SetupAutomation, because SetFlow reads _automation.TestMode and writes _automation.Flow.
        /// </summary>
        public Test_NewsbreakComprehension(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IVerticalScrollPaneFactory scrollPaneFactory, IMultipleCorrectFactory multipleCorrectFactory, IDragToOrderFactory dragToOrderFactory, IProgressDotsFactory progressDotsFactory)
            : base(dependencies, scrollPaneFactory, multipleCorrectFactory, dragToOrderFactory, progressDotsFactory)
        {
            //----------------------------------------------
            // Required members. Do not alter
            //----------------------------------------------
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            _dateTime = dateTime;
            // The field initializer's System.DateTime.Now is replaced by the injected clock's
            // time.
            _started = _dateTime.Now;

            //!Indicate that the activity is covered by automation
            ActivitySpecific.Add("Supported", "True");

            // With _debug false as initialized, the grid and mouse indicator are created only when
            // the switch is turned on.
            if (_debug)
            {
                _automation.Controller.CreateGrid(this);
                _automation.Controller.CreateMouseIndicator(this);
            }


            //----------------------------------------------
            // Set the overall flow
            //----------------------------------------------
            SetFlow();
        }

        /// <summary>
        /// State 1 handler. If the automation asks to end the activity, it calls LetsGo and returns
        /// without running the base state. Otherwise the base state runs in its own try, so an
        /// activity exception is logged as an activity error and the automation step still runs;
        /// the outer catch logs automation errors.
        /// </summary>
        [State(1)]
        public void State_Setup()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            ///////////////////////////
            //Try-Catch
            ///////////////////////////
            try
            {
                // Read before base.State_Setup runs, so the switch below acts on the interaction
                // value this call started with.
                _currentInteraction = StateManager.Interaction;

                ///////////////////////////
                //Try-Catch
                ///////////////////////////
                try
                {
                    base.State_Setup();
                }
                catch (System.Exception e)
                {
                    // The debug dump reports list sizes only, since no question has been chosen
                    // yet in setup.
                    if (_debug)
                    {
                        _logger.Warning(string.Format("@@@@ Debug  Output Below @@@@ "));
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ List Counts --  _correctAnswerIndex {0} -- _inCorrectAnswerIndex {1} -- _workingAnswerList {2} -- _tempOrderingList {3}", _correctAnswerIndex.Count, _inCorrectAnswerIndex.Count, _workingAnswerList.Count, _tempOrderingList.Count));
                    }
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }


                //----------------------------------------------
                // Setup verify and flow
                //----------------------------------------------
                switch (_currentInteraction)
                {
                    // Interaction 0 reports the state and interaction to VerifyFlow; SetFlow
                    // registers the key "1.0" in every mode. The automation script is kept only
                    // when one exists and the Sequence flag is absent from TestType.
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // The bitwise test is true when the Sequence bit of TestType is clear,
                        // whatever other bits are set.
                        if ((_automation.Script != null) && ((_automation.TestType & TestTypes.Sequence) != TestTypes.Sequence))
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
            catch (System.Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }


        /////////////////////////
        // State 2
        /////////////////////////
        [State(2)]
        public void State_Question()
        {
            // State 2 handler, with the same end check and nested error handling as State_Setup.
            // Interaction 0 reports the state to VerifyFlow. Interaction 1 scrolls the question
            // pane down and back up when its scrollbar is visible, then passes each later call to
            // AnswerQuestions.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            //Try-Catch
            try
            {
                _currentInteraction = StateManager.Interaction;

                //Try-Catch


                try
                {
                    base.State_Question();
                }
                catch (System.Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }


                switch (_currentInteraction)
                {

                    ///start when the question screen transition begins. If either answer sprite is clicked on, then the test would fail.
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // The three ifs are not exclusive. The call in which DragScrollBar finishes
                    // the down drag sets _scrolledDown, so the second if starts the up drag in
                    // that same call. Likewise, the call that finishes the up drag goes straight
                    // on to AnswerQuestions. Without a visible scrollbar, answering starts at
                    // once.
                    case 1:

                        //If scroll bar is visible
                        if (Test_questionScrollPane.IsScrollbarVisible == true)
                        {
                            // scroll down once
                            if (_scrolledDown == false)
                            {
                                DragScrollBar("down");
                            }

                            //scroll up once
                            if ((_scrolledDown == true) && (_scrollUp == false))
                            {
                                DragScrollBar("up");
                            }

                            // once scrolled up and down, answer questions
                            if ((_scrolledDown == true) && (_scrollUp == true))
                            {
                                AnswerQuestions();
                            }
                        }
                        else
                        {
                            AnswerQuestions();
                        }

                        break;
                }
            }
            catch (System.Exception e)
            {
                // The debug dump indexes the question data with Test_curQuestionIndex, so it shows
                // the question being answered when the exception was raised.
                if (_debug)
                {
                    _logger.Warning(string.Format("@@@@ Debug  Output Below @@@@ "));
                    _logger.Error(string.Format("@@@@ DEBUG @@@@ List Counts --  _correctAnswerIndex {0} -- _inCorrectAnswerIndex {1} -- _workingAnswerList {2} -- _tempOrderingList {3}", _correctAnswerIndex.Count, _inCorrectAnswerIndex.Count, _workingAnswerList.Count, _tempOrderingList.Count));
                    _logger.Error(string.Format("@@@@ Debug @@@@ Question Number ({0})", Test_curQuestionIndex));
                    _logger.Error(string.Format("@@@@ Debug @@@@ Question Type ({0})", Test_questionDataList[Test_curQuestionIndex].QuestionType));
                    _logger.Error(string.Format("@@@@ Debug @@@@ Question Text ({0})", Test_questionDataList[Test_curQuestionIndex].QuestionText));
                    _logger.Error(string.Format("@@@@ Debug @@@@ Test_curQuestionAttempts ({0})", Test_curQuestionAttempts));
                }
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }


        /////////////////////////
        // State 3
        /////////////////////////
        [State(3)]
        public void State_Correct()
        {
            // State 3 handler. Interaction 0 reports the state and checks that an AllIncorrect run
            // went through an incorrect state first. Interaction 1 clears the per-question answer
            // count and attempt flags before the next question.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            //Try-Catch
            try
            {
                _currentInteraction = StateManager.Interaction;

                //Try-Catch
                try
                {
                    base.State_Correct();
                }
                catch (System.Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        //fail test if setting is AllIncorrect and based a correct selection a sprite is not highlighted red.
                        if ((_automation.TestMode == TestModes.AllIncorrect) && (_passedThroughIncorrectFirst != true))
                        {
                            _logger.Error(string.Format("Test FAILED in TestMode = {0}. The selected answer was correct and should have been selected incorrectly first. State = {1} -- QuestionNum = {2} -- Dataset = {3} -- ", _automation.TestMode, StateManager.State, Test_curQuestionIndex, DataSet));
                            _passed = false;
                        }

                        break;

                    case 1:
                        // Only the type text, the answer count and the attempt flags are reset
                        // here. AnswerQuestions case 0 clears the lists, and case 3 clears the
                        // scroll flags.
                        _typeOfQuestion = "Not Assigned Yet";
                        _numberOfTimesToPickChoice = 0;
                        _forcedToAnswerCorrects = false;
                        _secondIncorrectAttempt = false;
                        _passedThroughIncorrectFirst = false;

                        break;
                }
            }
            catch (System.Exception e)
            {
                if (_debug)
                {
                    _logger.Warning(string.Format("@@@@ Debug  Output Below @@@@ "));
                    _logger.Error(string.Format("@@@@ DEBUG @@@@ List Counts --  _correctAnswerIndex {0} -- _inCorrectAnswerIndex {1} -- _workingAnswerList {2} -- _tempOrderingList {3}", _correctAnswerIndex.Count, _inCorrectAnswerIndex.Count, _workingAnswerList.Count, _tempOrderingList.Count));
                    _logger.Error(string.Format("@@@@ Debug @@@@ Question Number ({0})", Test_curQuestionIndex));
                    _logger.Error(string.Format("@@@@ Debug @@@@ Question Type ({0})", Test_questionDataList[Test_curQuestionIndex].QuestionType));
                    _logger.Error(string.Format("@@@@ Debug @@@@ Question Text ({0})", Test_questionDataList[Test_curQuestionIndex].QuestionText));
                    _logger.Error(string.Format("@@@@ Debug @@@@ Test_curQuestionAttempts ({0})", Test_curQuestionAttempts));
                }
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }


        /////////////////////////
        // State 4
        /////////////////////////
        [State(4)]
        public void State_FirstIncorrect()
        {
            // State 4 handler. Interaction 0 prepares a retry of the same question and applies the
            // mode check; interaction 4 answers again through AnswerQuestions.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            //Try-Catch
            try
            {

                _currentInteraction = StateManager.Interaction;

                //Try-Catch
                try
                {
                    base.State_FirstIncorrect();
                }
                catch (System.Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // A new attempt starts not done with no selections made, and
                        // _secondIncorrectAttempt makes AnswerQuestions case 1 trim the front of
                        // the rebuilt working list.
                        _currentQuestionDone = false;
                        _secondIncorrectAttempt = true;
                        _selectAnswerTimesThrough = 0;


                        if (_automation.TestMode == TestModes.AllIncorrect)
                        {
                            _passedThroughIncorrectFirst = true;
                        }

                        //fail test if setting is AllCorrect and based on a correct selection a sprite is highlighted red
                        if (_automation.TestMode == TestModes.AllCorrect)
                        {
                            _logger.Error(string.Format("Test FAILED in TestMode = {0}. An answer selected was incorrect and should have been correct. State = {1} -- QuestionNum = {2} -- Dataset = {3} -- ", _automation.TestMode, StateManager.State, Test_curQuestionIndex, DataSet));
                            _passed = false;
                        }
                        break;

                    // When Test_curQuestionAttempts is above 1, AnswerQuestions case 0 first
                    // presses and releases submit before clearing the lists.
                    case 4:
                        AnswerQuestions();
                        break;
                }
            }
            catch (System.Exception e)
            {
                if (_debug)
                {
                    _logger.Warning(string.Format("@@@@ Debug  Output Below @@@@ "));
                    _logger.Error(string.Format("@@@@ DEBUG @@@@ List Counts --  _correctAnswerIndex {0} -- _inCorrectAnswerIndex {1} -- _workingAnswerList {2} -- _tempOrderingList {3}", _correctAnswerIndex.Count, _inCorrectAnswerIndex.Count, _workingAnswerList.Count, _tempOrderingList.Count));
                    _logger.Error(string.Format("@@@@ Debug @@@@ Question Number ({0})", Test_curQuestionIndex));
                    _logger.Error(string.Format("@@@@ Debug @@@@ Question Type ({0})", Test_questionDataList[Test_curQuestionIndex].QuestionType));
                    _logger.Error(string.Format("@@@@ Debug @@@@ Question Text ({0})", Test_questionDataList[Test_curQuestionIndex].QuestionText));
                    _logger.Error(string.Format("@@@@ Debug @@@@ Test_curQuestionAttempts ({0})", Test_curQuestionAttempts));
                }
                // Besides the automation error, this handler logs the state, interaction,
                // automation state and exception message.
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }


        /////////////////////////
        // State 5
        /////////////////////////
        [State(5)]
        public void State_SecondIncorrect()
        {
            // State 5 handler. Interaction 0 clears the retry flag and selection progress;
            // interaction 5 makes the last attempt using correct answers only.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            //Try-Catch
            try
            {
                _currentInteraction = StateManager.Interaction;

                //Try-Catch
                try
                {
                    base.State_SecondIncorrect();
                }
                catch (System.Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // The retry flag is cleared here so the forced attempt skips the
                        // second-attempt trim in AnswerQuestions case 1.
                        _secondIncorrectAttempt = false;
                        _currentQuestionDone = false;
                        _selectAnswerTimesThrough = 0;

                        break;

                    case 5:
                        // Set before AnswerQuestions so that, when case 1 rebuilds the lists,
                        // SetAnswersLists chooses correct indices only and the second-attempt trim
                        // is skipped. Case 2 then targets the full correct count.
                        _forcedToAnswerCorrects = true;
                        AnswerQuestions();
                        break;
                }
            }
            catch (System.Exception e)
            {
                if (_debug)
                {
                    _logger.Warning(string.Format("@@@@ Debug  Output Below @@@@ "));
                    _logger.Error(string.Format("@@@@ DEBUG @@@@ List Counts --  _correctAnswerIndex {0} -- _inCorrectAnswerIndex {1} -- _workingAnswerList {2} -- _tempOrderingList {3}", _correctAnswerIndex.Count, _inCorrectAnswerIndex.Count, _workingAnswerList.Count, _tempOrderingList.Count));
                    _logger.Error(string.Format("@@@@ Debug @@@@ Question Number ({0})", Test_curQuestionIndex));
                    _logger.Error(string.Format("@@@@ Debug @@@@ Question Type ({0})", Test_questionDataList[Test_curQuestionIndex].QuestionType));
                    _logger.Error(string.Format("@@@@ Debug @@@@ Question Text ({0})", Test_questionDataList[Test_curQuestionIndex].QuestionText));
                    _logger.Error(string.Format("@@@@ Debug @@@@ Test_curQuestionAttempts ({0})", Test_curQuestionAttempts));
                }
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }



        /////////////////////////
        // State 6
        /////////////////////////
        [State(6)]
        public void State_ChangeNumAnswers()
        {
            // State 6 handler. Interaction 0 reports the state to VerifyFlow, and interaction 2
            // continues answering through AnswerQuestions.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            //Try-Catch
            try
            {
                _currentInteraction = StateManager.Interaction;

                //Try-Catch
                try
                {
                    base.State_ChangeNumAnswers();
                }
                catch (System.Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }


                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 2:
                        AnswerQuestions();
                        break;
                }
            }
            catch (System.Exception e)
            {
                if (_debug)
                {
                    _logger.Warning(string.Format("@@@@ Debug  Output Below @@@@ "));
                    _logger.Error(string.Format("@@@@ DEBUG @@@@ List Counts --  _correctAnswerIndex {0} -- _inCorrectAnswerIndex {1} -- _workingAnswerList {2} -- _tempOrderingList {3}", _correctAnswerIndex.Count, _inCorrectAnswerIndex.Count, _workingAnswerList.Count, _tempOrderingList.Count));
                    _logger.Error(string.Format("@@@@ Debug @@@@ Question Number ({0})", Test_curQuestionIndex));
                    _logger.Error(string.Format("@@@@ Debug @@@@ Question Type ({0})", Test_questionDataList[Test_curQuestionIndex].QuestionType));
                    _logger.Error(string.Format("@@@@ Debug @@@@ Question Text ({0})", Test_questionDataList[Test_curQuestionIndex].QuestionText));
                    _logger.Error(string.Format("@@@@ Debug @@@@ Test_curQuestionAttempts ({0})", Test_curQuestionAttempts));
                }
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }



        /////////////////////////
        // State 7
        /////////////////////////
        [State(7)]
        public void State_LetsGo()
        {
            // State 7 handler. Interaction 3 finishes the run over several calls and then hands
            // control back to the automation.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            //Try-Catch
            try
            {
                _currentInteraction = StateManager.Interaction;

                //Try-Catch
                try
                {
                    base.State_LetsGo();
                }
                catch (System.Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }


                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 3:
                        if (_debug)
                        {
                            _logger.Warning(string.Format("@@@@ DEBUG @@@@ TURN OFF DEBUG"));
                        }

                        // The inner switch advances _automation.State by one per call. At 0 it
                        // folds the end-of-run flow check into _passed, at 1 it logs the result
                        // with mode and dataset, at 2 it posts it, and at 3 it sets _posted. After
                        // that, later calls go to AutomationLetsGo and this sequence does not run
                        // again.
                        if (!_posted)
                        {
                            switch (_automation.State)
                            {
                                case 0:
                                    // VerifyFlowAtEnd receives the current result, and its return
                                    // value becomes the result that is logged and posted.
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
            catch (System.Exception e)
            {
                if (_debug)
                {
                    _logger.Warning(string.Format("@@@@ Debug  Output Below @@@@ "));
                    _logger.Debug(string.Format("@@@@ DEBUG @@@@ List Counts --  _correctAnswerIndex {0} -- _inCorrectAnswerIndex {1} -- _workingAnswerList {2} -- _tempOrderingList {3}", _correctAnswerIndex.Count, _inCorrectAnswerIndex.Count, _workingAnswerList.Count, _tempOrderingList.Count));
                }
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }



        /////////////////////////
        // Reward Screen State
        /////////////////////////
        [State(-9999)]
        public void RewardScreenState()
        {
            // Reward screen handler for state -9999. It runs the base state like the others and,
            // at interaction 43 only, hands control back with AutomationLetsGo.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            //Try-Catch
            try
            {
                _currentInteraction = StateManager.Interaction;

                //Try-Catch
                try
                {
                    base.RewardScreenState();
                }
                catch (System.Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }


                switch (_currentInteraction)
                {
                    case 43:
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (System.Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }



        /// <summary>
        /// Answers the current question over many calls, stepping through _switchAnswerQuestions.
        /// Case 0 starts an attempt, pressing submit first on a retry. Case 1 builds and trims the
        /// answer lists. Case 2 sets the target and calls the selector for the question type until
        /// _currentQuestionDone. Case 3 presses submit, clears the scroll flags and returns to case
        /// 0. It is called from states 2, 4, 5 and 6.
        /// </summary>
        private void AnswerQuestions()
        {
            switch (_switchAnswerQuestions)
            {
                //pause before answering
                case 0:
                    if (_debug)
                    {
                        _logger.Warning(string.Format("@@@@ Debug  Output Below @@@@ "));
                        _logger.Debug(string.Format("@@@@ Debug @@@@ Question Number ({0})", Test_curQuestionIndex));
                        _logger.Debug(string.Format("@@@@ Debug @@@@ Question Type ({0})", Test_questionDataList[Test_curQuestionIndex].QuestionType));
                        _logger.Debug(string.Format("@@@@ Debug @@@@ Question Text ({0})", Test_questionDataList[Test_curQuestionIndex].QuestionText));
                        _logger.Debug(string.Format("@@@@ Debug @@@@ Test_curQuestion ({0})", Test_curQuestion));
                        _logger.Debug(string.Format("@@@@ Debug @@@@ Test_curQuestionAttempts ({0})", Test_curQuestionAttempts));
                        for (int c = 0; c < Test_questionDataList[Test_curQuestionIndex].Answers.Count; c++)
                        {
                            _logger.Debug(string.Format("@@@@ Debug @@@@ Answer {0} = {1}", c, Test_questionDataList[Test_curQuestionIndex].Answers[c].ToString()));
                        }
                        for (int c = 0; c < Test_questionDataList[Test_curQuestionIndex].CorrectAnswers.Count; c++)
                        {
                            _logger.Debug(string.Format("@@@@ Debug @@@@ Correct answers {0} = {1}", c, Test_questionDataList[Test_curQuestionIndex].CorrectAnswers[c].ToString()));
                        }
                        for (int c = 0; c < Test_questions[Test_curQuestionIndex].CorrectAnswers.Count; c++)
                        {
                            _logger.Debug(string.Format("@@@@ Debug @@@@ Correct answers index numbers {0} = {1}", c, Test_questions[Test_curQuestionIndex].CorrectAnswers));
                        }
                        _logger.Debug(string.Format("@@@@ Debug @@@@ _forcedToAnswerCorrects {0}", _forcedToAnswerCorrects));
                        _logger.Debug(string.Format("@@@@ Debug @@@@ TestMode {0}", _automation.TestMode));
                        _logger.Debug(string.Format("@@@@ Debug @@@@ Dataset {0}", DataSet));
                        _logger.Debug(string.Format("@@@@ Debug @@@@ Break Point @@@@ Debug @@@@"));
                    }


                    // _startTime restarts on every call of case 0, so the sequence delay counts
                    // from the last call before the lists are built.
                    _startTime = _dateTime.Now;
                    // A retry first needs submit pressed and released. The first call presses it,
                    // a later call releases it and sets _clickedOnSubmitButton, and the call after
                    // that resets the attempt and moves to case 1. A first attempt resets at once.
                    if (Test_curQuestionAttempts > 1)
                    {
                        if (_clickedOnSubmitButton == false)
                        {
                            ClickSubmitButton();
                        }
                        else
                        {
                            _clickedOnSubmitButton = false;
                            _currentQuestionDone = false;
                            _selectAnswerTimesThrough = 0;

                            _correctAnswerIndex.Clear();
                            _inCorrectAnswerIndex.Clear();
                            _workingAnswerList.Clear();

                            _switchAnswerQuestions = 1;
                        }
                    }
                    else
                    {
                        _clickedOnSubmitButton = false;
                        _currentQuestionDone = false;
                        _selectAnswerTimesThrough = 0;

                        _correctAnswerIndex.Clear();
                        _inCorrectAnswerIndex.Clear();
                        _workingAnswerList.Clear();

                        _switchAnswerQuestions = 1;
                    }

                    break;


                //Question loop. Pick question in order as they show up in each test mode.
                case 1:

                    if (_debug)
                    {
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ AnswerQuestions() -- _switchQuestions Case 1: "));
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ AnswerQuestions() -- Type of Question ({0})", Test_questionDataList[Test_curQuestionIndex].QuestionType));
                    }

                    // Case 1 runs once per attempt and then moves straight to case 2.
                    _typeOfQuestion = Test_questionDataList[Test_curQuestionIndex].QuestionType;

                    //!Create both lists
                    SetAnswersLists(Test_curQuestionIndex);


                    //This questions contain 2 correct answers. We only need our _workingAnswerList to hold one.
                    if (_typeOfQuestion == "multiple correct" || _typeOfQuestion == "multiple supporting details")
                    {
                        // For multiple correct types at sub-step 3, which follows an AllIncorrect
                        // attempt that selected one extra answer, the first
                        // _correctAnswerIndex.Count entries are dropped. Example: five answers
                        // with correct {1,3} give the list [0,2,4,1,3], which becomes [4,1,3]. The
                        // list must hold at least that many entries.
                        if (_switchMulitpleCorrect == 3)
                        {
                            // The count is read once before the loop; RemoveAt(0) shrinks the
                            // working list but not _correctAnswerIndex.
                            int newListMax = _correctAnswerIndex.Count;
                            for (int i = 0; i < newListMax; i++)
                            {
                                _workingAnswerList.RemoveAt(0);
                            }
                        }
                    }


                    //if second incorrect test then remove the correct answer(s) from the working list
                    if (_secondIncorrectAttempt == true && (_typeOfQuestion != "sequence") && (_forcedToAnswerCorrects == false))
                    {
                        // Skipped for sequence questions and forced attempts. For multiple correct
                        // types, the ternary gives 0 when the step-3 trim above has already run,
                        // so the front is cut by _correctAnswerIndex.Count only once. Other types
                        // drop just the front entry, which is the one picked on the first attempt.
                        // Example: four answers with correct {2} give [0,1,3,2]; the first attempt
                        // picks 0, and the retry drops it and picks 1.
                        if (_typeOfQuestion == "multiple correct" || _typeOfQuestion == "multiple supporting details")
                        {
                            int newListMax = (_switchMulitpleCorrect == 3) ? 0 : _correctAnswerIndex.Count;
                            for (int i = 0; i < newListMax; i++)
                            {
                                _workingAnswerList.RemoveAt(0);
                            }
                        }
                        else
                        {
                            _workingAnswerList.RemoveAt(0);
                        }
                    }

                    _switchAnswerQuestions = 2;
                    break;



                //Calculate number to examine. This is typically the number of correct answers, but if we are in TestMode AllIncorrect then we should pick one less an incorrect answer.
                case 2:

                    // The target is recomputed on every call. Incorrect paths (AllIncorrect, or
                    // Random when GetAnswer is false) pick one answer for single-choice types, and
                    // for multiple correct types the smaller of the working list size and the
                    // correct count. Forced attempts, Random-correct and every other mode pick the
                    // correct count. Example: working [4,1,3] with two correct answers gives 2.
                    if (_automation.TestMode == TestModes.AllIncorrect)
                    {
                        if (_forcedToAnswerCorrects == true)
                        {
                            _numberOfTimesToPickChoice = _correctAnswerIndex.Count;
                        }
                        else
                        { 
                            if (_typeOfQuestion == "multiple correct" || _typeOfQuestion == "multiple supporting details")
                            {
                                if (_workingAnswerList.Count < _correctAnswerIndex.Count)
                                {
                                    _numberOfTimesToPickChoice = _workingAnswerList.Count;
                                }
                                else
                                {
                                    _numberOfTimesToPickChoice = _correctAnswerIndex.Count;
                                }
                            }
                            else
                            {
                                _numberOfTimesToPickChoice = 1;
                            }
                        }
                    }
                    else if (_automation.TestMode == TestModes.Random)
                    {
                        //state that this test is random
                        if (_automation.GetAnswer(Test_curQuestionIndex.ToString()))
                        {
                            _numberOfTimesToPickChoice = _correctAnswerIndex.Count;
                        }
                        else
                        {
                            if (_forcedToAnswerCorrects == true)
                            {
                                _numberOfTimesToPickChoice = _correctAnswerIndex.Count;
                            }
                            else
                            {
                                if (_typeOfQuestion == "multiple correct" || _typeOfQuestion == "multiple supporting details")
                                {
                                    if (_workingAnswerList.Count < _correctAnswerIndex.Count)
                                    {
                                        _numberOfTimesToPickChoice = _workingAnswerList.Count;
                                    }
                                    else
                                    {
                                        _numberOfTimesToPickChoice = _correctAnswerIndex.Count;
                                    }
                                }
                                else
                                {
                                    _numberOfTimesToPickChoice = 1;
                                }
                            }
                        }
                    }
                    else
                    {
                        _numberOfTimesToPickChoice = _correctAnswerIndex.Count;
                    }


                    // Selection continues while the question is not done; once a selector marks it
                    // done, the next call moves to the submit step.
                    if (_currentQuestionDone == false)
                    {
                        // Single-choice types pass the front of the working list, and each release
                        // removes that entry, so picks walk down the list until
                        // _selectAnswerTimesThrough reaches the target. In AllIncorrect the target
                        // is 1, so one incorrect index is chosen per attempt.
                        if (_typeOfQuestion == "multiple choice" || _typeOfQuestion == "supporting detail")
                        {
                            if (_selectAnswerTimesThrough < _numberOfTimesToPickChoice)
                            {
                                MulitpleChoice(Test_curQuestionIndex, _workingAnswerList[0]);
                            }
                            else
                            {
                                _currentQuestionDone = true;
                            }
                        }

                        if (_typeOfQuestion == "multiple correct" || _typeOfQuestion == "multiple supporting details")
                        {
                            switch (_switchMulitpleCorrect)
                            {
                                //determine which testmode. if AllCorrect => passthrough to case 1. If AllIncorrect => pass through to case 2.
                                case 0:
                                    _logger.Info(string.Format("@@@@ DEBUG @@@@ _typeOfQuestion == MultipleCorrect || Supporting_Details -- _switchMulitpleCorrect Case 0: Determine TestMode ({0})", _automation.TestMode));
                                    if (_debug)
                                    {
                                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ _switchMulitpleCorrect -- _selectAnswerTimesThrough ({0})", _selectAnswerTimesThrough));
                                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ _switchMulitpleCorrect -- _numberOfTimesToPickChoice ({0})", _numberOfTimesToPickChoice));
                                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ _switchMulitpleCorrect -- _workingAnswerList.Count ({0})", _workingAnswerList.Count));
                                    }

                                    // GetAnswer is called with the question index as text; in
                                    // Random its result chooses step 1 or 2. A mode that matches
                                    // neither condition leaves the step at 0, so no selection is
                                    // made.
                                    if ((_automation.TestMode == TestModes.AllCorrect) || ((_automation.TestMode == TestModes.Random) && (_automation.GetAnswer(Test_curQuestionIndex.ToString()))))
                                    {
                                        _switchMulitpleCorrect = 1;
                                    }
                                    if ((_automation.TestMode == TestModes.AllIncorrect) || ((_automation.TestMode == TestModes.Random) && (!_automation.GetAnswer(Test_curQuestionIndex.ToString()))))
                                    {
                                        _switchMulitpleCorrect = 2;
                                    }
                                    break;



                                //Since this question has 2 correct answers, tap the _questions and select until we have answered _numberOfTimesToPickChoice.
                                case 1:
                                    _logger.Info(string.Format("@@@@ DEBUG @@@@ _typeOfQuestion == MultipleCorrect || Supporting_Details -- _switchMulitpleCorrect Case 1: AllCorrect select correct number of answers"));
                                    if (_debug)
                                    {
                                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ _switchMulitpleCorrect -- _selectAnswerTimesThrough ({0})", _selectAnswerTimesThrough));
                                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ _switchMulitpleCorrect -- _numberOfTimesToPickChoice ({0})", _numberOfTimesToPickChoice));
                                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ _switchMulitpleCorrect -- _workingAnswerList.Count ({0})", _workingAnswerList.Count));
                                    }

                                    // Selects the front entry until the target is met, then puts
                                    // the sub-step back to 0 for the next question.
                                    if (_selectAnswerTimesThrough < _numberOfTimesToPickChoice)
                                    {
                                        MultipleCorrect(Test_curQuestionIndex, _workingAnswerList[0]);
                                    }
                                    else
                                    {
                                        _currentQuestionDone = true;
                                        _switchMulitpleCorrect = 0;
                                    }

                                    break;



                                case 2:
                                    _logger.Info(string.Format("@@@@ DEBUG @@@@ _typeOfQuestion == MultipleCorrect || Supporting_Details -- AllIncorrect -- _switchMulitpleCorrect Case 2: Pick one too many answers"));
                                    if (_debug)
                                    {
                                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ _switchMulitpleCorrect -- _selectAnswerTimesThrough ({0})", _selectAnswerTimesThrough));
                                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ _switchMulitpleCorrect -- _numberOfTimesToPickChoice ({0})", _numberOfTimesToPickChoice));
                                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ _switchMulitpleCorrect -- _workingAnswerList.Count ({0})", _workingAnswerList.Count));
                                    }
                                    // Selects one entry past the target. With [0,2,4,1,3] and a
                                    // target of 2 it picks 0, 2 and 4, so the submission is wrong.
                                    // Step 3 then runs on the following attempt.
                                    if (_selectAnswerTimesThrough < (_numberOfTimesToPickChoice + 1))
                                    {
                                        MultipleCorrect(Test_curQuestionIndex, _workingAnswerList[0]);
                                    }
                                    else
                                    {
                                        _currentQuestionDone = true;
                                        _switchMulitpleCorrect = 3;
                                    }

                                    break;



                                 //Since this question has 2 correct answers, tap _questions and select until we have answered _numberOfTimesToPickChoice.
                                 case 3:
                                    _logger.Info(string.Format("@@@@ DEBUG @@@@ _typeOfQuestion == MultipleCorrect || Supporting_Details -- AllIncorrect -- _switchMulitpleCorrect Case 3: Deselect one answer"));
                                    if (_debug)
                                    {
                                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ _switchMulitpleCorrect -- _selectAnswerTimesThrough ({0})", _selectAnswerTimesThrough));
                                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ _switchMulitpleCorrect -- _numberOfTimesToPickChoice ({0})", _numberOfTimesToPickChoice));
                                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ _switchMulitpleCorrect -- _workingAnswerList.Count ({0})", _workingAnswerList.Count));
                                    }

                                    // Clicks just one entry, the front of the trimmed list; the
                                    // log calls this deselecting. With the example list trimmed to
                                    // [4,1,3], that entry is 4, the last one picked in step 2.
                                    if (_selectAnswerTimesThrough < 1)
                                    {
                                        MultipleCorrect(Test_curQuestionIndex, _workingAnswerList[0]);
                                    }
                                    else
                                    {
                                        _currentQuestionDone = true;
                                        _switchMulitpleCorrect = 4;
                                    }

                                    break;



                                //Since this question has 2 correct answers, tap _questions and select until we have answered _numberOfTimesToPickChoice.
                                case 4:
                                    _logger.Info(string.Format("@@@@ DEBUG @@@@ _typeOfQuestion == MultipleCorrect || Supporting_Details -- AllIncorrect -- _switchMulitpleCorrect Case 4: Pick remaning answers"));
                                    if (_debug)
                                    {
                                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ _switchMulitpleCorrect -- _selectAnswerTimesThrough ({0})", _selectAnswerTimesThrough));
                                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ _switchMulitpleCorrect -- _numberOfTimesToPickChoice ({0})", _numberOfTimesToPickChoice));
                                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ _switchMulitpleCorrect -- _workingAnswerList.Count ({0})", _workingAnswerList.Count));
                                    }

                                    // Reached on the attempt after step 3. On a forced attempt the
                                    // working list holds only correct indices, so meeting the
                                    // target selects them all, for example [1,3] with a target of
                                    // 2.
                                    if (_selectAnswerTimesThrough < _numberOfTimesToPickChoice)
                                    {
                                        MultipleCorrect(Test_curQuestionIndex, _workingAnswerList[0]);
                                    }
                                    else
                                    {
                                        _currentQuestionDone = true;
                                    }

                                    break;
                            }
                        }
                        // Sequence questions wait more than waitTimeBeforeAction milliseconds
                        // after _startTime before each Ordering call. They then place positions in
                        // order, using _selectAnswerTimesThrough as the position index.
                        if (_typeOfQuestion == "sequence")
                        {
                            //!Delay to allow animations to build
                            if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTimeBeforeAction)
                            {
                                if (_selectAnswerTimesThrough < Test_questions[Test_curQuestionIndex].AllAnswers.Count)
                                {
                                    Ordering(Test_curQuestionIndex, _selectAnswerTimesThrough);
                                    // The tally is cleared after each Ordering call, so the check
                                    // below starts from zero.
                                    _dragToOrderNumberCorrect = 0;
                                }
                                else
                                {
                                    // && binds tighter than ||, so this reads: AllCorrect, or a
                                    // forced attempt, or Random with GetAnswer true. In those
                                    // cases the finished order is checked, and if any position is
                                    // out of place the pass restarts at position 0. Example:
                                    // ResponseAnswers [2,0,1] scores 0 of 3 and starts another
                                    // pass. Incorrect paths submit after one pass.
                                    if ((_automation.TestMode == TestModes.AllCorrect) || (_forcedToAnswerCorrects == true) || (_automation.TestMode == TestModes.Random) && (_automation.GetAnswer(Test_curQuestionIndex.ToString())))
                                    {
                                        //error checking
                                        for (int i = 0; i < Test_questions[Test_curQuestionIndex].ResponseAnswers.Count; i++)
                                        {
                                            if ((i == Test_questions[Test_curQuestionIndex].ResponseAnswers[i]))
                                            {
                                                _dragToOrderNumberCorrect++;
                                            }
                                        }

                                        //end the loop
                                        if (_dragToOrderNumberCorrect == Test_questions[Test_curQuestionIndex].ResponseAnswers.Count)
                                        {
                                            _currentQuestionDone = true;
                                        }
                                        else
                                        {
                                            _selectAnswerTimesThrough = 0;
                                        }
                                    }
                                    else
                                    {
                                        _currentQuestionDone = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        _switchAnswerQuestions = 3;
                    }
                    break;



                // Presses and releases submit across two calls, then clears the scroll flags and
                // returns to case 0, ready for the next attempt or question.
                case 3:
                    if (_debug)
                    {
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ AnswerQuestions() -- _switchQuestions Case 5: Click on ready button"));
                    }

                    if (_clickedOnSubmitButton == false)
                    {
                        ClickSubmitButton();
                    }
                    else
                    {
                        _clickedOnSubmitButton = false;
                        _scrolledDown = false;
                        _scrollUp = false;

                        _switchAnswerQuestions = 0;
                    }


                    break;
            }
        }



        /// <summary>
        /// Selects one answer with a press on one call and a release on a later one. With no click
        /// in progress it clicks the sprite at indexValue. Once a click is in progress, it releases
        /// the button, removes the front of the working list and counts the selection. Callers pass
        /// the front entry, so the removal drops the answer just chosen.
        /// </summary>
        private void MulitpleChoice(int questionNumber, int indexValue)
        {
            _currentSelectedSpriteYLocation = Test_questions[questionNumber].AllAnswers[indexValue].ScreenLocation.Y;
            _logger.Info(string.Format("@@@@ DEBUG @@@@ selectAnswer -- MulitpleChoice -- _currentSelectedSpriteYLocation {0}", _currentSelectedSpriteYLocation), false);

            //fail save if a mouse was pressed but is not released within the correct testmode case
            if (_automation.Controller.IsProcessingClick == true)
            {
                _automation.Controller.ReleaseMouseButton(0, true);
                // The entry is removed only on release, so the next call, with no click in
                // progress, selects the next entry.
                _workingAnswerList.RemoveAt(0);
                _selectAnswerTimesThrough++;
                _logger.Info(string.Format("@@@@ DEBUG @@@@ selectAnswer -- MulitpleChoice -- Release Mouse from answer sprite index value {0} -- TestMode ({1})", indexValue, _automation.TestMode), false);
            }
            else
            {
                _logger.Info(string.Format("@@@@ DEBUG @@@@ selectAnswer -- MulitpleChoice -- Click on answer sprite index value {0} -- TestMode ({1})", indexValue, _automation.TestMode), false);
                _automation.Controller.ClickOnSprite(Test_questions[questionNumber].AllAnswers[indexValue]);
            }
        }



        /// <summary>
        /// Same press-and-release pattern as MulitpleChoice, used for multiple correct types: a
        /// release counts the selection and removes the front of the working list. Its first log
        /// line prints the Y stored by an earlier call, because the new Y is recorded after it.
        /// </summary>
        private void MultipleCorrect(int questionNumber, int indexValue)
        {
            _logger.Info(string.Format("@@@@ DEBUG @@@@ selectAnswer -- MultipleCorrect -- _currentSelectedSpriteYLocation {0}", _currentSelectedSpriteYLocation), false);

            _currentSelectedSpriteYLocation = Test_questions[questionNumber].AllAnswers[indexValue].ScreenLocation.Y;

            if (_automation.Controller.IsProcessingClick == true)
            {
                if (_debug == true)
                {
                    _logger.Debug(string.Format("@@@@ DEBUG @@@@ selectAnswer -- MultipleCorrect -- Release Mouse from answer sprite index value {0} -- TestMode ({1})", indexValue, _automation.TestMode));
                }

                _automation.Controller.ReleaseMouseButton(0, true);
                _selectAnswerTimesThrough++;
                _workingAnswerList.RemoveAt(0);
            }
            else
            {
                _logger.Info(string.Format("@@@@ DEBUG @@@@ selectAnswer -- MultipleCorrect -- Click on answer sprite index value {0} -- TestMode ({1})", indexValue, _automation.TestMode), false);
                _automation.Controller.ClickOnSprite(Test_questions[questionNumber].AllAnswers[indexValue]);
            }
        }



        /// <summary>
        /// Places one sequence position, indexValue, over several calls by dragging a source entry
        /// onto it. Case 0 skips positions already in place, case 1 turns the source index and
        /// indexValue into sprite centres, and case 2 presses, walks and releases. Each completed
        /// position increments _selectAnswerTimesThrough, which AnswerQuestions passes back in as
        /// the next indexValue.
        /// </summary>
        private void Ordering(int questionNumber, int indexValue)
        {
            switch (_switchDragToOrder)
            {
                //Determine if current selection is in the correct position.
                case 0:
                    _logger.Info("@@@@ DEBUG @@@@ CASE 0 of Ordering() -- Determine if current selection is in the correct position.");
                    // A position is in place when ResponseAnswers[indexValue] == indexValue.
                    // Otherwise the loop sets the correct source to the index holding indexValue
                    // and the incorrect source to the last other index. Example: ResponseAnswers
                    // [2,0,1] with indexValue 0; index 1 holds 0, so the correct source is 1, and
                    // the incorrect source ends as 2.
                    if (indexValue != Test_questions[questionNumber].ResponseAnswers[indexValue])
                    {
                        //walk through the correct answer list order. Check if a indexValue equals Answer[a].
                        for (int a = 0; a < (Test_questions[questionNumber].ResponseAnswers.Count); a++)
                        {
                            //determine the correct order index number
                            if (indexValue == Test_questions[questionNumber].ResponseAnswers[a])
                            {
                                _dragToOrderCorrectAnswerCurrentIndexLocation = a;
                            }

                            //determine the incorrect index answer to drag on AllCorrect testmode.
                            else
                            {
                                _dragToOrderIncorrectAnswerCurrentIndexLocation = a;
                            }
                        }

                        if (_debug)
                        {
                            for (int b = 0; b < (Test_questions[questionNumber].ResponseAnswers.Count); b++)
                            {
                                _logger.Debug(string.Format("@@@@ DEBUG @@@@ Ordering -- ResponseAnswers List Order {0}", Test_questions[questionNumber].ResponseAnswers[b]));
                            }
                            _logger.Debug(string.Format("@@@@ DEBUG @@@@ Ordering -- Working from Index Value {0} (passed from interaction 3.3). This will be the _endPoint", indexValue));
                            _logger.Debug(string.Format("@@@@ DEBUG @@@@ Ordering -- _dragToOrderCorrectIndexLocation {0}. This will be the _begin point.", _dragToOrderCorrectAnswerCurrentIndexLocation));
                            _logger.Debug(string.Format("@@@@ DEBUG @@@@ _dragToOrderIncorrectIndexLocation {0}", _dragToOrderIncorrectAnswerCurrentIndexLocation));
                        }

                        _switchDragToOrder = 1;
                    }
                    else
                    {
                        // Already in place: the drag state is cleared and the count moves to the
                        // next position without dragging.
                        _mouseWalkDone = false;
                        _mousePressedWalkToPoint = false;
                        _dragToOrderCorrectAnswerCurrentIndexLocation = 0;
                        _dragToOrderIncorrectAnswerCurrentIndexLocation = 0;
                        _switchDragToOrder = 0;
                        _selectAnswerTimesThrough++;
                    }

                    break;

                //Select Begin and End drag Points.
                case 1:
                    // Each point is a sprite centre, X + Width/2 from ScreenRect and
                    // ScreenLocation.Y + Height/2. Example: X 100, width 200, Y 50 and height 40
                    // give (200, 70). The source is the correct index in AllCorrect, forced
                    // attempts and Random-correct, and the incorrect index otherwise; every branch
                    // uses indexValue as the target.
                    _logger.Info("@@@@ Automation INFO @@@@ CASE 1 of Ordering()");

                    //determine _beginPoint based on current testmode.
                    if ((_automation.TestMode == TestModes.AllCorrect) || (_forcedToAnswerCorrects == true))
                    {
                        //setup the begin point
                        _beginPoint = new Point((Test_questions[questionNumber].AllAnswers[_dragToOrderCorrectAnswerCurrentIndexLocation].ScreenRect.X) + ((Test_questions[questionNumber].AllAnswers[_dragToOrderCorrectAnswerCurrentIndexLocation].ScreenRect.Width) / 2),
                            (Test_questions[questionNumber].AllAnswers[_dragToOrderCorrectAnswerCurrentIndexLocation].ScreenLocation.Y) + (Test_questions[questionNumber].AllAnswers[_dragToOrderCorrectAnswerCurrentIndexLocation].ScreenRect.Height) / 2);

                        //setup the end point where we will mouse down and walk to. This is the AllAnswer index value and NOT the _dragToOrderCorrectAnswerCurrentIndexLocation number (which is only used in the AllInorrect test mode.
                        _endPoint = new Point(Test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.X + (Test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.Width) / 2,
                            (Test_questions[questionNumber].AllAnswers[indexValue].ScreenLocation.Y) + (Test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.Height) / 2);
                    }
                    // Forced attempts skip this branch, so an AllIncorrect run drags from the
                    // correct source once _forcedToAnswerCorrects is set.
                    if ((_automation.TestMode == TestModes.AllIncorrect) && (_forcedToAnswerCorrects != true))
                    {
                        //setup the begin point
                        _beginPoint = new Point((Test_questions[questionNumber].AllAnswers[_dragToOrderIncorrectAnswerCurrentIndexLocation].ScreenRect.X) + ((Test_questions[questionNumber].AllAnswers[_dragToOrderIncorrectAnswerCurrentIndexLocation].ScreenRect.Width) / 2),
                            (Test_questions[questionNumber].AllAnswers[_dragToOrderIncorrectAnswerCurrentIndexLocation].ScreenLocation.Y) + (Test_questions[questionNumber].AllAnswers[_dragToOrderIncorrectAnswerCurrentIndexLocation].ScreenRect.Height) / 2);

                        //setup the end point where we will mouse down and walk to. This is the AllAnswer index value and NOT the _dragToOrderCorrectAnswerCurrentIndexLocation number (which is only used in the AllIncorrect test mode.
                        _endPoint = new Point(Test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.X + (Test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.Width) / 2,
                            (Test_questions[questionNumber].AllAnswers[indexValue].ScreenLocation.Y) + (Test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.Height) / 2);
                    }
                    if (_automation.TestMode == TestModes.Random)
                    {
                        if ((_automation.GetAnswer(Test_curQuestionIndex.ToString())) || (_forcedToAnswerCorrects == true))
                        {
                            //!setup the begin point
                            _beginPoint = new Point((Test_questions[questionNumber].AllAnswers[_dragToOrderCorrectAnswerCurrentIndexLocation].ScreenRect.X) +
                                ((Test_questions[questionNumber].AllAnswers[_dragToOrderCorrectAnswerCurrentIndexLocation].ScreenRect.Width) / 2),
                            (Test_questions[questionNumber].AllAnswers[_dragToOrderCorrectAnswerCurrentIndexLocation].ScreenLocation.Y) + (Test_questions[questionNumber].AllAnswers[_dragToOrderCorrectAnswerCurrentIndexLocation].ScreenRect.Height) / 2);

                            //!setup the end point where we will mouse down and walk to. This is the AllAnswer index value and NOT the _dragToOrderCorrectAnswerCurrentIndexLocation number (which is only used in the AllInorrect test mode.
                            _endPoint = new Point(Test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.X + (Test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.Width) / 2,
                            (Test_questions[questionNumber].AllAnswers[indexValue].ScreenLocation.Y) + (Test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.Height) / 2);
                        }
                        else
                        {
                            //setup the begin point
                            _beginPoint = new Point((Test_questions[questionNumber].AllAnswers[_dragToOrderIncorrectAnswerCurrentIndexLocation].ScreenRect.X) +
                                ((Test_questions[questionNumber].AllAnswers[_dragToOrderIncorrectAnswerCurrentIndexLocation].ScreenRect.Width) / 2),
                            (Test_questions[questionNumber].AllAnswers[_dragToOrderIncorrectAnswerCurrentIndexLocation].ScreenLocation.Y) + (Test_questions[questionNumber].AllAnswers[_dragToOrderIncorrectAnswerCurrentIndexLocation].ScreenRect.Height) / 2);

                            //setup the end point where we will mouse down and walk to. This is the AllAnswer index value and NOT the _dragToOrderCorrectAnswerCurrentIndexLocation number (which is only used in the AllInorrect test mode.
                            _endPoint = new Point(Test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.X + (Test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.Width) / 2,
                            (Test_questions[questionNumber].AllAnswers[indexValue].ScreenLocation.Y) + (Test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.Height) / 2);

                        }
                    }


                    // If no branch above matched the mode, the points keep the values left by the
                    // previous drag.
                    _switchDragToOrder = 2;
                    if (_debug)
                    {
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ Ordering -- moving _beginPoint ({0}) ((AllAnswers Index {1})) to _endPoint({2}) ((AllAnswers Index {3}))", _beginPoint, indexValue, _endPoint, _dragToOrderCorrectAnswerCurrentIndexLocation));
                    }


                    break;

                //Use Controller WalkToPoint function.
                case 2:
                    // The first call presses at _beginPoint. Later calls walk it toward _endPoint
                    // with step 2.0 until WalkToPoint reports arrival. The drag is then released,
                    // the drag fields are reset, the position is counted and _startTime restarts,
                    // so the next position waits waitTimeBeforeAction again.
                    if ((_mousePressedWalkToPoint == false) && (_mouseWalkDone == false))
                    {
                        _logger.Info("@@@@ Automation INFO @@@@ CASE 2 of Ordering() -- Setting _beginPoint");
                        //press mouse at _begin point
                        _automation.Controller.ClickOnPoint(_beginPoint);
                        _mousePressedWalkToPoint = true;
                        _mouseWalkDone = false;
                    }
                    else
                    {

                        if ((_mousePressedWalkToPoint == true) && (_mouseWalkDone == false))
                        {
                            //walk to _end point
                            if (_automation.Controller.WalkToPoint(ref _beginPoint, _endPoint, 2.0f, true))
                            {
                                _automation.Controller.ReleaseMouseButton(0, true);
                                _logger.Info("@@@@ Automation INFO @@@@ CASE 2 of Ordering() -- Releasing Mouse");
                                _mouseWalkDone = false;
                                _mousePressedWalkToPoint = false;

                                //reset for next time
                                _dragToOrderCorrectAnswerCurrentIndexLocation = 0;
                                _dragToOrderIncorrectAnswerCurrentIndexLocation = 0;
                                _switchDragToOrder = 0;
                                _selectAnswerTimesThrough++;
                                _startTime = _dateTime.Now;
                            }
                        }
                    }

                    break;
            }
        }


        /// <summary>
        /// Appends to the three index lists for questionNumber; the caller clears them first.
        /// AllAnswers indices found in CorrectAnswers go to the correct list and the rest to the
        /// incorrect list, both in ascending order. The working list gets correct indices in
        /// AllCorrect, forced attempts and Random-correct, or incorrect indices followed by correct
        /// ones otherwise. Example: four answers with correct {2} give correct [2], incorrect
        /// [0,1,3] and incorrect-path working list [0,1,3,2].
        /// </summary>
        public void SetAnswersLists(int questionNumber)
        {
            if (_debug)
            {
                _logger.Debug(string.Format("@@@@ DEBUG @@@@ SetAnswersLists() -- Question ({0}) -- TestMode ({1}) -- Dataset ({2})", Test_curQuestionIndex, _automation.TestMode, DataSet));
            }

            for (int i = 0; i < (Test_questions[questionNumber].AllAnswers.Count); i++)
            {
                if (Test_questions[questionNumber].CorrectAnswers.Contains(i))
                {
                    _correctAnswerIndex.Add(i);
                }
                else
                {
                    _inCorrectAnswerIndex.Add(i);
                }
            }

            //!TestMode == AllCorrect then add all correct answer indexNumbers
            if (_automation.TestMode == TestModes.AllCorrect)
            {
                for (int j = 0; j < _correctAnswerIndex.Count; j++)
                {
                    _workingAnswerList.Add(_correctAnswerIndex[j]);
                }
            }

            //!TestMode == AllIncorrect then add all incorrect answer indexNumbers first and then add all correct indexNumbers
            if (_automation.TestMode == TestModes.AllIncorrect)
            {
                if (_forcedToAnswerCorrects == true)
                {
                    for (int k = 0; k < _correctAnswerIndex.Count; k++)
                    {
                        _workingAnswerList.Add(_correctAnswerIndex[k]);
                    }
                }
                else
                {

                    for (int k = 0; k < _inCorrectAnswerIndex.Count; k++)
                    {
                        _workingAnswerList.Add(_inCorrectAnswerIndex[k]);
                    }
                    for (int j = 0; j < _correctAnswerIndex.Count; j++)
                    {
                        _workingAnswerList.Add(_correctAnswerIndex[j]);
                    }
                }
            }


            if (_automation.TestMode == TestModes.Random)
            {
                // Random asks GetAnswer with Test_curQuestionIndex rather than questionNumber;
                // AnswerQuestions passes that same index, so both refer to one question there.
                if (_automation.GetAnswer(Test_curQuestionIndex.ToString()))
                {
                    for (int j = 0; j < _correctAnswerIndex.Count; j++)
                    {
                        _workingAnswerList.Add(_correctAnswerIndex[j]);
                    }
                }
                else
                {

                    if (_forcedToAnswerCorrects == true)
                    {
                        for (int k = 0; k < _correctAnswerIndex.Count; k++)
                        {
                            _workingAnswerList.Add(_correctAnswerIndex[k]);
                        }
                    }
                    else
                    {
                        for (int k = 0; k < _inCorrectAnswerIndex.Count; k++)
                        {
                            _workingAnswerList.Add(_inCorrectAnswerIndex[k]);
                        }
                        for (int j = 0; j < _correctAnswerIndex.Count; j++)
                        {
                            _workingAnswerList.Add(_correctAnswerIndex[j]);
                        }
                    }
                    //!for the dictionary.
                    //add 4,5,6 in case incorrect was selected first
                    if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 4)))
                    {
                        // SetFlow registers only states 1, 2, 3 and 7 for Random, so when a
                        // question is to be answered wrong, the keys for states 4, 5 and 6 are
                        // added here. Each key is added only if absent, because this runs for
                        // every wrongly answered question.
                        _automation.Flow.Add(string.Format("{0}.0", 4), false);
                    }

                    if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 5)))
                    {
                        _automation.Flow.Add(string.Format("{0}.0", 5), false);
                    }

                    if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 6)))
                    {
                        _automation.Flow.Add(string.Format("{0}.0", 6), false);
                    }

                }
            }

            if (_debug)
            {
                for (int l = 0; l < _correctAnswerIndex.Count; l++)
                {
                    _logger.Debug(string.Format("@@@@ DEBUG @@@@ _correctAnswerIndex list value = {0} --> Used in TestMode AllCorrect.", _correctAnswerIndex[l]));
                }
                for (int m = 0; m < _inCorrectAnswerIndex.Count; m++)
                {
                    _logger.Debug(string.Format("@@@@ DEBUG @@@@ _inCorrectAnswerIndex list value = {0} --> Used in TestMode AllIncorrect.", _inCorrectAnswerIndex[m]));
                }
                for (int n = 0; n < _workingAnswerList.Count; n++)
                {
                    _logger.Debug(string.Format("@@@@ DEBUG @@@@ _workingAnswerList list value = {0} --> This should match the list from the running TestMode. ({1})", _workingAnswerList[n], _automation.TestMode));
                }

                _logger.Debug(string.Format("@@@@ DEBUG @@@@ Number of Correct Answers = {0}", _correctAnswerIndex.Count));
                _logger.Debug(string.Format("@@@@ DEBUG @@@@ Number of Incorrect Answers = {0}", _inCorrectAnswerIndex.Count));

                _logger.Debug(string.Format("@@@@ DEBUG @@@@ Break Point"));
            }
        }



        /// <summary>
        /// Presses and releases submit over two calls. With no click in progress it clicks the
        /// button sprite. Once a click is in progress it releases button 0 and sets
        /// _clickedOnSubmitButton, which AnswerQuestions waits for before moving on.
        /// </summary>
        public void ClickSubmitButton()
        {
            if (_automation.Controller.IsProcessingClick == true)
            {
                _automation.Controller.ReleaseMouseButton(0, true);
                _clickedOnSubmitButton = true;

                if (_debug)
                {
                    _logger.Debug(string.Format("@@@@ DEBUG @@@@ ClickSubmitButton -- Release Mouse -- "));
                }
            }
            else
            {
                _automation.Controller.ClickOnSprite(Test_submitQuestionButton, true);

                if (_debug)
                {
                    _logger.Debug(string.Format("@@@@ DEBUG @@@@ ClickSubmitButton -- Click on Sprite -- Ready Button --"));
                }
            }
        }



        /// <summary>
        /// Drags the question pane's slider to one end over several calls. position must be "down"
        /// or "up"; for any other text, case 0 still presses the slider but leaves the drag points
        /// unchanged.
        /// </summary>
        void DragScrollBar(string position)
        {
            switch (_switchWalkToPointCounter)
            {
                //press on the monkey scroll button and select a starting point and a point to walk to/ scroll to.
                case 0:
                    _automation.Controller.ClickOnSprite(Test_questionScrollPane.SliderButton, true);

                    // The drag runs from the slider's centre to the top-right corner of the down
                    // button, or to the bottom-right corner of the up button.
                    if (position == "down")
                    {
                        _beginPoint = Test_questionScrollPane.SliderButton.ScreenRect.Center;
                        _endPoint = Test_questionScrollPane.DownButton.ScreenRect.TopRight;
                    }

                    if (position == "up")
                    {
                        _beginPoint = Test_questionScrollPane.SliderButton.ScreenRect.Center;
                        _endPoint = Test_questionScrollPane.UpButton.ScreenRect.BottomRight;
                    }

                    // Case 0 runs in a single call and moves to case 1 without waiting for the
                    // click to finish.
                    _switchWalkToPointCounter = 1;
                    break;


                //release on walk to point is complete
                case 1:
                    // && skips WalkToPoint unless button 0 is held, and the step stays at 1 until
                    // the walk (step 10.0) arrives. On arrival, a down drag must leave
                    // ScrollPercentage at exactly 1.0 and an up drag at exactly 0.0, or the run
                    // fails. In either case the matching flag is set, so State_Question moves on.
                    if (_automation.Controller.IsMouseButtonPressed(0) && _automation.Controller.WalkToPoint(ref _beginPoint, _endPoint, 10.0f, true))
                    {
                        _automation.Controller.ReleaseMouseButton(0, false);
                        if (_debug)
                        {
                            _logger.Debug(string.Format("@@@@ DEBUG @@@@ DragScrollBar -- Scrolling {0} -- Final percentage ({1})", position, Test_questionScrollPane.ScrollPercentage));
                        }

                        if (position == "down")
                        {
                            if (Test_questionScrollPane.ScrollPercentage != 1.0)
                            {
                                _logger.Error(string.Format("@@@@ DEBUG @@@@ DragScrollBar -- Scrolling {0} -- Final percentage ({1}) and should be 1.0", position, Test_questionScrollPane.ScrollPercentage));
                                _passed = false;
                            }
                            _scrolledDown = true;
                        }

                        if (position == "up")
                        {
                            if (Test_questionScrollPane.ScrollPercentage != 0.0)
                            {
                                _logger.Error(string.Format("@@@@ DEBUG @@@@ DragScrollBar -- Scrolling {0} -- Final percentage ({1}) and should be 0.0", position, Test_questionScrollPane.ScrollPercentage));
                                _passed = false;
                            }
                            _scrollUp = true;
                        }
                        _switchWalkToPointCounter = 0;
                    }
                    break;

            }
        }

        /// <summary>
        /// Registers the states expected for the test mode as keys of the form "state.0" with the
        /// value false: 1, 2, 3 and 7 for AllCorrect and Random, and 1 through 7 for AllIncorrect.
        /// A mode not listed registers nothing. Random adds 4, 5 and 6 later, in SetAnswersLists,
        /// when a question is to be answered wrong.
        /// </summary>
        void SetFlow()
        {
            if (_automation.TestMode == TestModes.AllCorrect)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 3), false);
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
            }

            if (_automation.TestMode == TestModes.AllIncorrect)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 3), false);
                _automation.Flow.Add(string.Format("{0}.0", 4), false);
                _automation.Flow.Add(string.Format("{0}.0", 5), false);
                _automation.Flow.Add(string.Format("{0}.0", 6), false);
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
            }

            if (_automation.TestMode == TestModes.Random)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 3), false);
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
            }
        }

    }
}
