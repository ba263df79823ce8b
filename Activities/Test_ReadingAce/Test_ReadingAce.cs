/*
 * Plays the reading activity automatically as a test. It answers each question group with the
 * mouse according to the automation's test mode (AllCorrect, AllIncorrect or DataDriven) and posts
 * a pass or fail result. Each state handler runs the activity's own handler, then acts at chosen
 * interaction numbers, mostly by advancing AnswerQuestions. AnswerQuestions is a step machine that
 * does one press, release or scroll click per call and keeps its place in fields, so it depends on
 * being called again. setAnswersLists builds the ordered list of answer indices, and the per-type
 * helpers consume that list from its front. The Correct, Incorrect and TooManyIncorrect handlers
 * judge each outcome against the mode and restart the machine, and OutroState posts the verdict
 * once.
 */
using System;
using System.Collections.Generic;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using UnityEngine;


namespace Imagine.Activities.Test_ReadingAce
{
    /// <summary>
    /// Test subclass of the reading activity, marked for the AllCorrect and AllIncorrect modes,
    /// with a DataDriven branch throughout. Every [State] handler except IntroState follows one
    /// shape. It checks whether to end, records the interaction, runs the base handler, then acts
    /// on a few interaction numbers inside a switch. Any exception in the automation part is passed
    /// to LogAutomationError and is not rethrown, so one failed step does not stop later calls.
    /// </summary>
    [AutomationMode(TestModes.AllCorrect, true)]
    [AutomationMode(TestModes.AllIncorrect, true)]
    [AutomationActivityTest]
    public class Test_ReadingAce : ReadingAce.ReadingAce
    {
        private readonly IAutomation _automation;
        private readonly IAutomationDetector _automationDetector;
        private readonly ILogger _logger;
        private readonly IDateTime _dateTime;

        /// <summary>
        /// Interaction number copied from StateManager at the start of each handler. It is -1 until
        /// the first handler runs.
        /// </summary>
        private int _currentInteraction = -1;

        /// <summary>
        /// Set when OutroState posts the final result, so PostFinalResult is reached at most once.
        /// Later interaction-3 calls in OutroState go to AutomationLetsGo instead.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Overall verdict. It starts true and is only lowered, by the mode checks in the Correct,
        /// Incorrect and TooManyIncorrect states. Before posting, it passes through
        /// VerifyFlowAtEnd.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Gates the grid and mouse indicator created in the constructor, and every Debug-level
        /// log. The constructor reads it before any method could change it, so turning it on means
        /// changing this initializer.
        /// </summary>
        private bool _debug;

        /// <summary>
        /// True once the current question needs no more clicks, either because its FinishedMark is
        /// visible or because the pick count was reached. Case 4 of AnswerQuestions then moves on
        /// to the next question.
        /// </summary>
        private bool _currentQuestionDone;
        /// <summary>
        /// Set by ClickReadyButton only on its release call, so it means a full press and release
        /// of the ready button has happened. Case 5 and the first-group pop-up path both wait on
        /// it.
        /// </summary>
        private bool _clickedOnReadyButton;
        /// <summary>
        /// Shared by two scroll routines. moveScrollBarTopOfQuestion sets it during case 2, which
        /// clears it again before answering. moveScrollBarWithinSpriteYLocation sets it before each
        /// answer click, and each answer helper clears it after its release so the next answer's
        /// position is checked afresh.
        /// </summary>
        private bool _scrollToQuestionDone;
        /// <summary>
        /// Set by moveScrollBarBottomOfQuestion and cleared in Ordering case 1, so every drag
        /// repeats the bottom-of-question scroll check.
        /// </summary>
        private bool _scrollToBottomOfQuestionDone;
        /// <summary>
        /// Set on the release of the pop-up click and never cleared in this class, so the pop-up
        /// path in case 0 runs once per run.
        /// </summary>
        private bool _clickedOnPopUpButton;

        /// <summary>
        /// Drag sub-state for Ordering case 3. It is true from the press at _beginPoint until the
        /// release at _endPoint.
        /// </summary>
        private bool _mousePressedWalkToPoint;
        private bool _mouseWalkDone;

        /// <summary>
        /// True after IncorrectState and false after TooManyIncorrectState. While set, case 1 drops
        /// the leading entries of the freshly rebuilt working list, so the retry does not repeat
        /// the first picks.
        /// </summary>
        private bool _secondIncorrectAttempt;
        /// <summary>
        /// Set on the release half of ClickOnHint. Case 3 clears it before moving on so the next
        /// hinted question is clicked again.
        /// </summary>
        private bool _clickedOnHintButton;
        /// <summary>
        /// True from TooManyIncorrectState interaction 4 until the next QuestionState interaction
        /// 0. While set, AllIncorrect mode picks only correct answers, and Ordering drags items
        /// toward their correct slots.
        /// </summary>
        private bool _forcedToAnswerCorrects;
        /// <summary>
        /// Set on entering TooManyIncorrectState and cleared when case 0 sees a new group number.
        /// While set, CorrectState skips the AllIncorrect check, because correct answers are then
        /// expected.
        /// </summary>
        private bool _passedThroughIncorrectFirst;


        /// <summary>
        /// Only reported in the OutroState log line.
        /// </summary>
        private int _currentQuestionRunningTotal;
        private int _numberOfCurrentGroup;
        /// <summary>
        /// Index into test_questions of the question being answered. It is zeroed on a group change
        /// and by the Incorrect and TooManyIncorrect states, so the whole group is answered again
        /// from the top.
        /// </summary>
        private int _questionNumberToAnswer;
        /// <summary>
        /// Step of AnswerQuestions: 0 choose the question, 1 build the answer lists, 2 scroll to
        /// the question top, 3 click the hint, 4 pick answers, 5 click ready.
        /// </summary>
        private int _switchQuestions;
        /// <summary>
        /// Count of completed picks for the current question. For Ordering it is instead the index
        /// of the slot being filled.
        /// </summary>
        private int _selectAnswerTimesThrough;
        /// <summary>
        /// Step of Ordering: 0 locate the items, 1 set the drag points, 2 scroll to the bottom of
        /// the question, 3 press, walk and release.
        /// </summary>
        private int _switchDragToOrder;
        /// <summary>
        /// Last group number seen by case 0. It starts at 0, so the first group also triggers the
        /// per-group reset there.
        /// </summary>
        private int _currentQuestionGroup;
        /// <summary>
        /// AllAnswers position of the item that should go into the current slot, found in Ordering
        /// case 0 and used as the drag start in the correct-answering modes.
        /// </summary>
        private int _dragToOrderCorrectAnswerCurrentIndexLocation;
        /// <summary>
        /// AllAnswers position of the last item checked in Ordering case 0 that is not the one
        /// wanted, used as the drag start when answering wrongly.
        /// </summary>
        private int _dragToOrderIncorrectAnswerCurrentIndexLocation;
        /// <summary>
        /// Slots whose response equals their own index, counted after a full Ordering pass. It is
        /// zeroed during every slot step so each count starts fresh.
        /// </summary>
        private int _dragToOrderNumberCorrect;
        /// <summary>
        /// How many answers case 4 picks for the current question. It is recomputed on every case-4
        /// call against the current working-list length.
        /// </summary>
        private int _numberOfTimesToPickChoice;

        /// <summary>
        /// Screen Y of the answer about to be clicked, tested against the scroll pane's visible
        /// band before the click.
        /// </summary>
        private double _currentSelectedSpriteYLocation;

        /// <summary>
        /// Key passed to GetAnswer in DataDriven mode, built as "g" + group + "q" + question. For
        /// example, group 2, question 0 gives "g2q0".
        /// </summary>
        private string _dataDrivenCurrentQuestion;
        /// <summary>
        /// Set at every case 0 and after each finished Ordering drag. Ordering acts only once
        /// waitTimeBeforeAction milliseconds have passed since then.
        /// </summary>
        private DateTime _startTime;

        private readonly List<Enum> _questionType = new List<Enum>();
        /// <summary>
        /// Answer indices split by setAnswersLists. All three lists are cleared in case 0 before
        /// each rebuild, because setAnswersLists only appends.
        /// </summary>
        private readonly List<int> _correctAnswerIndex = new List<int>();
        private readonly List<int> _inCorrectAnswerIndex = new List<int>();
        /// <summary>
        /// Answer indices still to click, in pick order. The answer helpers remove the entry at
        /// index 0 on each release.
        /// </summary>
        private readonly List<int> _workingAnswerList = new List<int>();
        private readonly List<int> _tempOrderingList = new List<int>();
        /// <summary>
        /// One flag per question of the group. A flag is true when the question has exactly two
        /// answers and at least one of them is correct; then the retry's working list, after its
        /// first entry is dropped, holds only a correct answer.
        /// </summary>
        private readonly List<bool> _numberOfChoicesWillForceCorrect = new List<bool>();

        /// <summary>
        /// Question type name taken from GetQuestionType().ToString(). It is compared with the
        /// literals MultipleChoice, MultipleCorrect, SelectableText, Ordering and Table.
        /// </summary>
        private string _typeOfQuestion = "Not Assigned Yet";

        private Point _wordToClickLocation = new Point();
        /// <summary>
        /// Drag start and end for Ordering. WalkToPoint takes _beginPoint by ref, so the start
        /// moves as the drag proceeds.
        /// </summary>
        private Point _beginPoint = new Point();
        private Point _endPoint = new Point();

        /// <summary>
        /// Automation script kept in SplashState when one is present and the test type lacks the
        /// Sequence flag.
        /// </summary>
        private Dictionary<string, object> listScriptString;

        /// <summary>
        /// Replaced from _dateTime in the constructor.
        /// </summary>
        DateTime _started = DateTime.Now;
        /// <summary>
        /// Delay in milliseconds before Ordering acts, measured from question start or from the end
        /// of the previous drag.
        /// </summary>
        int waitTimeBeforeAction = 2500;

        #region Constructor

        /// <summary>
        /// Hands the factories to the base activity and registers this instance with the automation
        /// before any state runs. SetFlow is called last because it writes the expected states into
        /// _automation.Flow, which needs _automation already assigned.
        /// </summary>
        public Test_ReadingAce(ActivityDependencies dependencies, IAutomation auto,
            IAutomationDetector automationDetector, IDateTime dateTime, IVerticalScrollPaneFactory f1,
            IMultipleCorrectFactory f2, ISelectableTextFactory f3, IDragToOrderFactory f4, ISelectableTableFactory f5)
            : base(dependencies, f1, f2, f3, f4, f5)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            _automationDetector = automationDetector;
            _dateTime = dateTime;

            _started = _dateTime.Now;

            if (_debug)
            {
                _automation.Controller.CreateGrid(this);
                _automation.Controller.CreateMouseIndicator(this);
            }

            SetFlow();
        }

        #endregion


        #region Splash State

        [State(1)]
        public void SplashState()
        {
            // When CheckToEndActivity returns true, LetsGo is called and nothing else runs, not
            // even the base handler. Every state handler except IntroState opens this way.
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
                    // The base handler runs in its own try, so an activity exception goes to
                    // LogActivityError and the automation switch below still runs for this
                    // interaction.
                    base.SplashState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(
                        e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    #region State 1, interaction 0

                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // A script is kept only when one exists and the test type lacks the
                        // Sequence flag. Otherwise listScriptString stays null.
                        if (_automation.Script != null && !_automation.TestType.HasFlag(TestTypes.Sequence))
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL");
                            listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL");
                        }

                        break;
                    #endregion
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(
                    e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region Intro State

        [State(2)]
        public void IntroState()
        {
            // Intro gets no automation action of its own. EmptyAutomationState receives the base
            // handler together with the current state and interaction.
            _automation.EmptyAutomationState(base.IntroState, StateManager.State, StateManager.Interaction);
        }

        #endregion

        #region Question State

        [State(3)]
        public void QuestionState()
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
                    base.QuestionState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(
                        e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    #region State 3, interaction 0

                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // A new question screen ends any forced correct answering left over from
                        // TooManyIncorrectState.
                        _forcedToAnswerCorrects = false;

                        break;
                    #endregion

                    #region State 3, interaction 4

                    case 4:
                        // Each call advances the answering step machine by one step. The machine
                        // keeps its place between calls in _switchQuestions and the related flags.
                        AnswerQuestions();
                        break;
                    #endregion
                }
            }
            catch (Exception e)
            {
                if (_debug)
                {
                    // When debugging, the answering machine's position is dumped before the error
                    // is logged. The same dump appears in the Correct, Incorrect and
                    // TooManyIncorrect handlers.
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ Question Group {0}", test_currentGroupNumber));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ Question Number {0}", _questionNumberToAnswer));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ Question Type {0}", _typeOfQuestion));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ _selectAnswerTimesThrough {0}",
                                                _selectAnswerTimesThrough));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ _secondIncorrectAttempt statementhere {0}",
                                                _secondIncorrectAttempt));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ _forcedToAnswerCorrects {0}",
                                                _forcedToAnswerCorrects));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ TestMode {0}", _automation.TestMode));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ Dataset {0}", DataSet));
                }

                _automation.LogAutomationError(
                    e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region Correct State

        [State(4)]
        public void CorrectState()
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
                    base.CorrectState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(
                        e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    #region State 4, interaction 0

                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // In AllIncorrect mode, reaching this state is acceptable only if every
                        // question in the group has two answers and at least one correct one,
                        // because the retry list then leaves only a correct answer. The flags are
                        // rebuilt here from test_questions. For example, answer counts of 2, 2 and
                        // 4 give [true, true, false], which fails the run. The check is skipped
                        // once TooManyIncorrectState has been passed, since correct answers are
                        // forced after it.
                        if (_automation.TestMode == TestModes.AllIncorrect && !_passedThroughIncorrectFirst)
                        {
                            _numberOfChoicesWillForceCorrect.Clear();

                            for (int i = 0; i < test_questions.Count; i++)
                            {
                                if (_debug)
                                {
                                    _logger.Debug(string.Format(
                                        "@@@@ DEBUG @@@@ Question {0} Type is {1}",
                                        i, test_questions[i].GetQuestionType()));
                                    _logger.Debug(string.Format(
                                        "@@@@ DEBUG @@@@ Number of choices for question {0} -- Type {1} -- is {2}",
                                        i, test_questions[i].GetQuestionType(), test_questions[i].AllAnswers.Count));
                                    _logger.Debug(
                                        string.Format(
                                            "@@@@ DEBUG @@@@ Number of correct answers for question {0} -- Type {1} -- is {2}",
                                            i, test_questions[i].GetQuestionType(),
                                            test_questions[i].CorrectAnswers.Count));
                                }


                                // Two answers with at least one correct means a single wrong pick
                                // plus the retry's dropped entry leave only a correct choice.
                                if (test_questions[i].AllAnswers.Count == 2 &&
                                    test_questions[i].CorrectAnswers.Count >= 1)
                                {
                                    _numberOfChoicesWillForceCorrect.Add(true);
                                }
                                else
                                {
                                    _numberOfChoicesWillForceCorrect.Add(false);
                                }
                            }

                            // One false flag means some question still had a wrong answer to pick,
                            // so arriving here marks the run failed.
                            if (_numberOfChoicesWillForceCorrect.Contains(false))
                            {
                                _logger.Error(string.Format(
                                    "@@@@ DEBUG @@@@ CORRECT_STATE -- FAILED -- TestMode: {0} -- A Correct answer was picked in group {1} -- quesiton {2}",
                                    _automation.TestMode, _numberOfCurrentGroup, _questionNumberToAnswer));
                                _passed = false;
                            }
                            else
                            {
                                if (_debug)
                                {
                                    _logger.Debug(string.Format(
                                        "@@@@ DEBUG @@@@ CORRECT_STATE -- We should be here _numberOfChoicesWillForceCorrect"));
                                }
                            }
                        }

                        break;
                    #endregion

                    #region State 4, interaction 3

                    case 3:
                        // Interaction 3 hands over to OnMoveOnButton.
                        OnMoveOnButton();
                        break;
                    #endregion
                }
            }
            catch (Exception e)
            {
                if (_debug)
                {
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ Question Group {0}", test_currentGroupNumber));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ Question Number {0}", _questionNumberToAnswer));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ Question Type {0}", _typeOfQuestion));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ _selectAnswerTimesThrough {0}",
                                                _selectAnswerTimesThrough));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ _secondIncorrectAttempt statementhere {0}",
                                                _secondIncorrectAttempt));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ _forcedToAnswerCorrects {0}",
                                                _forcedToAnswerCorrects));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ TestMode {0}", _automation.TestMode));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ Dataset {0}", DataSet));
                }

                _automation.LogAutomationError(
                    e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region Incorrect State

        [State(5)]
        public void IncorrectState()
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
                    base.IncorrectState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(
                        e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    #region State 5, interaction 0

                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // In AllCorrect mode, any visit to this state means a wrong answer was
                        // chosen, which fails the run. The other modes expect this state.
                        if (_automation.TestMode == TestModes.AllCorrect)
                        {
                            _logger.Error(string.Format(
                                "@@@@ DEBUG @@@@ TOO_MANY_INCORRECT_STATE -- FAILED -- TestMode: {0} -- An incorrect answer was picked in group {1} -- quesiton {2}",
                                _automation.TestMode, _numberOfCurrentGroup, _questionNumberToAnswer));
                            _passed = false;
                        }

                        // Restarts AnswerQuestions at case 0 from the group's first question.
                        // _secondIncorrectAttempt makes case 1 skip the entries tried on the first
                        // pass.
                        _switchQuestions = 0;
                        _selectAnswerTimesThrough = 0;
                        _questionNumberToAnswer = 0;
                        _currentQuestionDone = false;
                        _clickedOnReadyButton = false;
                        _secondIncorrectAttempt = true;
                        break;
                    #endregion

                    #region State 5, interaction 5

                    case 5:
                        // While NavBar reports MoveOn disabled, answering continues one step per
                        // call. Once MoveOn is enabled, OnMoveOnButton is called instead.
                        if (!NavBar.IsButtonEnabled(NavBarButton.MoveOn))
                        {
                            AnswerQuestions();
                        }
                        else
                        {
                            OnMoveOnButton();
                        }
                        break;
                    #endregion
                }
            }
            catch (Exception e)
            {
                if (_debug)
                {
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ Question Group {0}", test_currentGroupNumber));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ Question Number {0}", _questionNumberToAnswer));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ Question Type {0}", _typeOfQuestion));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ _selectAnswerTimesThrough {0}",
                                                _selectAnswerTimesThrough));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ _secondIncorrectAttempt statementhere {0}",
                                                _secondIncorrectAttempt));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ _forcedToAnswerCorrects {0}",
                                                _forcedToAnswerCorrects));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ TestMode {0}", _automation.TestMode));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ Dataset {0}", DataSet));
                }

                _automation.LogAutomationError(
                    e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region TooManyIncorrect State

        [State(6)]
        public void TooManyIncorrectState()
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
                    base.TooManyIncorrectState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(
                        e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    #region State 6, interaction 0

                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Records that the group went through this state, so a later CorrectState
                        // does not fail the AllIncorrect run.
                        _passedThroughIncorrectFirst = true;

                        if (_automation.TestMode == TestModes.AllCorrect)
                        {
                            _logger.Error(string.Format(
                                "@@@@ DEBUG @@@@ TOO_MANY_INCORRECT_STATE -- FAILED -- TestMode: {0} -- An incorrect answer was picked in group {1} -- quesiton {2}",
                                _automation.TestMode, _numberOfCurrentGroup, _questionNumberToAnswer));
                            _passed = false;
                        }

                        // Ends retry mode and restarts the group from question 0. Unlike
                        // IncorrectState, this leaves the working list unshortened, because forced
                        // answering follows.
                        _secondIncorrectAttempt = false;
                        _switchQuestions = 0;
                        _selectAnswerTimesThrough = 0;
                        _questionNumberToAnswer = 0;
                        _currentQuestionDone = false;
                        _clickedOnReadyButton = false;
                        break;
                    #endregion

                    #region State 6, interaction 4

                    case 4:
                        // From here until the next QuestionState interaction 0, every mode picks
                        // correct answers.
                        _forcedToAnswerCorrects = true;
                        AnswerQuestions();
                        break;
                    #endregion
                }
            }
            catch (Exception e)
            {
                if (_debug)
                {
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ Question Group {0}", test_currentGroupNumber));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ Question Number {0}", _questionNumberToAnswer));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ Question Type {0}", _typeOfQuestion));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ _selectAnswerTimesThrough {0}",
                                                _selectAnswerTimesThrough));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ _secondIncorrectAttempt statementhere {0}",
                                                _secondIncorrectAttempt));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ _forcedToAnswerCorrects {0}",
                                                _forcedToAnswerCorrects));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ TestMode {0}", _automation.TestMode));
                    _logger.Debug(string.Format("@@@@ EXCEPTION @@@@ Dataset {0}", DataSet));
                }

                _automation.LogAutomationError(
                    e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region Outro State

        [State(7)]
        public void OutroState()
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
                    base.OutroState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(
                        e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    #region State 7, interaction 0

                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    #endregion

                    #region State 7, interaction 3

                    case 3:
                        if (_debug)
                        {
                            _logger.Warning(string.Format(
                                "@@@@ DEBUG @@@@ TURN OFF DEBUG"));
                        }

                        // The first call at interaction 3 merges _passed with VerifyFlowAtEnd,
                        // logs it and posts it. Any later call hands control back through
                        // AutomationLetsGo.
                        if (!_posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode +
                                         " Dataset: " + DataSet);
                            _logger.Info("Total number of questions: " + _currentQuestionRunningTotal);
                            _posted = true;
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }

                        break;
                    #endregion
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(
                    e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region RewardScreen State
        
        /// <summary>
        /// Runs under state number -9999. Interaction 43 calls AutomationLetsGo.
        /// </summary>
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
                    _automation.LogActivityError(
                        e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    #region State -9999, interaction 43

                    case 43:
                        _automation.AutomationLetsGo(this);
                        break;
                    #endregion
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(
                    e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Main method for answering the questions of the current question group.
        /// </summary>
        private void AnswerQuestions()
        {
            // One step per call. The usual path is 0 to 1, then to 2 and 3 when the question is
            // Ordering or shows an active hint, then 4, which returns to 0 with the next question.
            // When no questions remain, case 0 goes to 5 to click ready. Mouse actions take two
            // calls, a press and then a release while IsProcessingClick holds. For that reason
            // each case checks its completion flags rather than finishing in one call.
            switch (_switchQuestions)
            {
                #region Case 0 - Set _questionNumberToAnswer to the next question not answered. If all questions are answered go to _switchQuestions case 5

                case 0:

                    if (_debug)
                    {
                        _logger.Debug(string.Format("@@@@ Debug @@@@ Question Group {0}", test_currentGroupNumber));
                        _logger.Debug(string.Format("@@@@ Debug @@@@ Question Number {0}", _questionNumberToAnswer));
                        _logger.Debug(string.Format("@@@@ Debug @@@@ Question Type {0}", _typeOfQuestion));
                        _logger.Debug(string.Format("@@@@ Debug @@@@ _selectAnswerTimesThrough {0}",
                                                    _selectAnswerTimesThrough));
                        _logger.Debug(string.Format("@@@@ Debug @@@@ _secondIncorrectAttempt statementhere {0}",
                                                    _secondIncorrectAttempt));
                        _logger.Debug(string.Format("@@@@ Debug @@@@ _forcedToAnswerCorrects {0}",
                                                    _forcedToAnswerCorrects));
                        _logger.Debug(string.Format("@@@@ Debug @@@@ TestMode {0}", _automation.TestMode));
                        _logger.Debug(string.Format("@@@@ Debug @@@@ Dataset {0}", DataSet));
                    }

                    // Restarts the Ordering delay at every question.
                    _startTime = _dateTime.Now;

                    // A new group number restarts at question 0 and clears the TooManyIncorrect
                    // marker, so CorrectState checks the new group normally.
                    if (_currentQuestionGroup != test_currentGroupNumber)
                    {
                        _currentQuestionGroup = test_currentGroupNumber;
                        _questionNumberToAnswer = 0;
                        _passedThroughIncorrectFirst = false;
                    }

                    // In AllIncorrect mode, if every question in the group would be forced to a
                    // correct answer, "4.0" is added to Flow so reaching CorrectState counts as
                    // expected. For example, two questions each with answers [wrong, right] give
                    // [true, true], so the key is added if missing.
                    if (_automation.TestMode == TestModes.AllIncorrect)
                    {
                        _numberOfChoicesWillForceCorrect.Clear();

                        for (int i = 0; i < test_questions.Count; i++)
                        {
                            if (test_questions[i].AllAnswers.Count == 2 &&
                                test_questions[i].CorrectAnswers.Count >= 1)
                            {
                                _numberOfChoicesWillForceCorrect.Add(true);
                            }
                            else
                            {
                                _numberOfChoicesWillForceCorrect.Add(false);
                            }
                        }

                        if (!_numberOfChoicesWillForceCorrect.Contains(false))
                        {
                            if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 4)))
                            {
                                _automation.Flow.Add(string.Format("{0}.0", 4), false);
                            }
                        }
                    }

                    // On the first question of group 1 in AllCorrect mode, ready and then the
                    // pop-up button are clicked before answering. ClickReadyButton repeats until
                    // its release sets _clickedOnReadyButton, then ClickPopUpButton repeats until
                    // its release sets _clickedOnPopUpButton.
                    if (test_currentGroupNumber == 1 && _questionNumberToAnswer == 0 && !_clickedOnPopUpButton &&
                        _automation.TestMode == TestModes.AllCorrect)
                    {
                        if (_clickedOnReadyButton)
                        {
                            ClickPopUpButton();
                            return;
                        }

                        ClickReadyButton();
                        return;
                    }

                    // Per-question reset. The list clears must come before case 1, because
                    // setAnswersLists appends.
                    _selectAnswerTimesThrough = 0;
                    _currentQuestionDone = false;
                    _clickedOnReadyButton = false;
                    _scrollToQuestionDone = false;

                    _correctAnswerIndex.Clear();
                    _inCorrectAnswerIndex.Clear();
                    _workingAnswerList.Clear();

                    // Example: a group of 3 questions reaches 3 after the last one is done, which
                    // goes to case 5 and the ready button.
                    if (_questionNumberToAnswer < test_questions.Count)
                    {
                        _switchQuestions = 1;
                        return;
                    }
                    _switchQuestions = 5;
                    return;
                    #endregion

                #region Case 1 - Get list of correct answers -- _correctAnswerIndex & inCorrect -- _inCorrectAnswerIndex.

                case 1:

                    if (_debug)
                    {
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ AnswerQuestions() -- _switchQuestions Case 1: "));
                    }

                    _logger.Info(string.Format(
                        "@@@@ Automation INFO @@@@ Interaction 3.3 -- _switchQuestions Case 0: -- Current Question Group ({0}) -- Question Number ({1}) -- TestMode ({2}) -- Dataset ({3})",
                        test_currentGroupNumber, _questionNumberToAnswer, _automation.TestMode, DataSet));

                    // The type name and data-driven key are fixed here and read by case 4 and by
                    // setAnswersLists on later calls.
                    _typeOfQuestion = test_questions[_questionNumberToAnswer].GetQuestionType().ToString();
                    _dataDrivenCurrentQuestion = "g" + test_currentGroupNumber + "q" + _questionNumberToAnswer;

                    // Fills the three lists in the order the current mode picks from.
                    setAnswersLists(_questionNumberToAnswer);

                    // On the retry after IncorrectState, entries from the front of the rebuilt
                    // list are dropped. For MultipleCorrect, as many entries are dropped as there
                    // are correct answers; for other types, one entry. Example: four answers with
                    // index 2 correct give [0,1,3,2] in AllIncorrect mode. The first pass picks 0,
                    // and the retry drops 0 and picks 1. Ordering is exempt because it drags by
                    // slot, not from this list.
                    if (_secondIncorrectAttempt && _typeOfQuestion != "Ordering" && !_forcedToAnswerCorrects)
                    {
                        if (_typeOfQuestion == "MultipleCorrect")
                        {
                            for (int i = 0; i < _correctAnswerIndex.Count; i++)
                            {
                                _workingAnswerList.RemoveAt(0);
                            }
                        }
                        else
                        {
                            _workingAnswerList.RemoveAt(0);
                        }
                    }

                    // Ordering and hinted questions first scroll the question's top into view in
                    // case 2. Other types go straight to case 4, where each answer click does its
                    // own scrolling.
                    if (_typeOfQuestion == "Ordering" ||
                        (test_questions[_questionNumberToAnswer].IsHintActive &&
                         test_questions[_questionNumberToAnswer].HintButton.Visible))
                    {
                        _switchQuestions = 2;
                        break;
                    }
                    _switchQuestions = 4;
                    return;
                    #endregion

                #region Case 2 - Check scrolly thingy to see if we need to click on the hint button prior to choosing the answer.

                case 2:

                    if (_debug)
                    {
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ AnswerQuestions() -- _switchQuestions Case 2: "));
                    }

                    // Repeats until moveScrollBarTopOfQuestion reports the question aligned. Each
                    // scroll click takes two calls.
                    if (!_scrollToQuestionDone)
                    {
                        moveScrollBarTopOfQuestion(_questionNumberToAnswer);
                        break;
                    }

                    if (_debug)
                    {
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ AnswerQuestions() -- Going to _switchQuestions Case 3: "));
                    }

                    if (test_questions[_questionNumberToAnswer].IsHintActive &&
                        test_questions[_questionNumberToAnswer].HintButton.Visible)
                    {
                        _switchQuestions = 3;
                    }
                    else
                    {
                        _switchQuestions = 4;
                    }

                    // Cleared because the answer helpers in case 4 reuse the same flag for their
                    // own scroll check.
                    _scrollToQuestionDone = false;

                    break;
                #endregion

                #region Case 3 - Click on the hint button.

                case 3:

                    if (_debug)
                    {
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ AnswerQuestions() -- _switchQuestions Case 3: Click on hint button "));
                    }

                    // Repeats until the release of the hint click sets _clickedOnHintButton, then
                    // clears it for the next question.
                    if (!_clickedOnHintButton)
                    {
                        ClickOnHint(_questionNumberToAnswer);
                        break;
                    }
                    _clickedOnHintButton = false;
                    _switchQuestions = 4;
                    break;
                #endregion

                #region Case 4 - Next part of the state. 1) If the current question gets finished, _currentQuestionDone is set to true. 2) Depending on the test mode, the number of choices to pick is set. 3) Click handling.

                case 4:

                    // A visible FinishedMark ends the question even if picks remain.
                    if (test_questions[_questionNumberToAnswer].FinishedMark.Visible)
                    {
                        _currentQuestionDone = true;
                    }

                    // Pick count by mode. Forced answering uses the number of correct answers.
                    // AllIncorrect MultipleCorrect uses the smaller of the working-list length and
                    // the correct count. Other AllIncorrect types pick once. DataDriven picks the
                    // correct count when GetAnswer is true and once otherwise, and other modes
                    // pick the correct count. Example: five answers with {1,3} correct give
                    // [0,2,4,1,3] and a pick count of 2, so 0 and 2 are chosen.
                    if (_automation.TestMode == TestModes.AllIncorrect)
                    {
                        if (_forcedToAnswerCorrects)
                        {
                            _numberOfTimesToPickChoice = _correctAnswerIndex.Count;
                        }
                        else
                        {
                            if (_typeOfQuestion == "MultipleCorrect")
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
                    else if (_automation.TestMode == TestModes.DataDriven)
                    {
                        if (_automation.GetAnswer(_dataDrivenCurrentQuestion))
                        {
                            _numberOfTimesToPickChoice = _correctAnswerIndex.Count;
                        }
                        else
                        {
                            _numberOfTimesToPickChoice = 1;
                        }
                    }
                    else
                    {
                        _numberOfTimesToPickChoice = _correctAnswerIndex.Count;
                    }

                    if (!_currentQuestionDone)
                    {
                        if (_typeOfQuestion == "MultipleChoice")
                        {

                            // Each type helper is called with the head of the working list until
                            // its release increments _selectAnswerTimesThrough up to the pick
                            // count.
                            if (_selectAnswerTimesThrough < _numberOfTimesToPickChoice)
                            {
                                MulitpleChoice(_questionNumberToAnswer, _workingAnswerList[0]);
                            }
                            else
                            {
                                _currentQuestionDone = true;
                            }
                        }

                        if (_typeOfQuestion == "MultipleCorrect")
                        {

                            if (_selectAnswerTimesThrough < _numberOfTimesToPickChoice)
                            {
                                MultipleCorrect(_questionNumberToAnswer, _workingAnswerList[0]);
                            }
                            else
                            {
                                _currentQuestionDone = true;
                            }
                        }

                        if (_typeOfQuestion == "SelectableText")
                        {

                            if (_selectAnswerTimesThrough < _numberOfTimesToPickChoice)
                            {
                                SelectableText(_questionNumberToAnswer, _workingAnswerList[0]);
                            }
                            else
                            {
                                _currentQuestionDone = true;
                            }
                        }

                        if (_typeOfQuestion == "Ordering")
                        {
                            // Waits waitTimeBeforeAction after the question start or the last
                            // drag, then fills slots 0 to AllAnswers.Count-1 in turn.
                            if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTimeBeforeAction)
                            {
                                if (_selectAnswerTimesThrough < test_questions[_questionNumberToAnswer].AllAnswers.Count)
                                {
                                    Ordering(_questionNumberToAnswer, _selectAnswerTimesThrough);
                                    _dragToOrderNumberCorrect = 0;
                                }


                                else if (_automation.TestMode == TestModes.AllCorrect || _forcedToAnswerCorrects ||
                                         (_automation.TestMode == TestModes.DataDriven &&
                                          _automation.GetAnswer(_dataDrivenCurrentQuestion)))
                                {
                                    // After a full pass in a correct-answering mode, slots whose
                                    // response equals their index are counted. Example: responses
                                    // [0,2,1] match only slot 0, so 1 of 3 matches and the pass
                                    // restarts from slot 0. In other modes, one pass ends the
                                    // question.
                                    for (int i = 0; i < test_questions[_questionNumberToAnswer].ResponseAnswers.Count;
                                         i++)
                                    {
                                        if (i == test_questions[_questionNumberToAnswer].ResponseAnswers[i])
                                        {
                                            _dragToOrderNumberCorrect++;
                                        }
                                    }

                                    if (_dragToOrderNumberCorrect ==
                                        test_questions[_questionNumberToAnswer].ResponseAnswers.Count)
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

                        if (_typeOfQuestion == "Table")
                        {
                            if (_selectAnswerTimesThrough < _numberOfTimesToPickChoice)
                            {
                                SelectableTable(_questionNumberToAnswer, _workingAnswerList[0]);
                            }
                            else
                            {
                                _currentQuestionDone = true;
                            }
                        }
                    }
                    else
                    {
                        // Question finished; case 0 picks the next one or, past the last, goes to
                        // the ready button.
                        _questionNumberToAnswer = _questionNumberToAnswer + 1;
                        _switchQuestions = 0;
                    }

                    break;
                #endregion

                #region Case 5 - Click on the Ready Button to Continue
                case 5:
                    if (_debug)
                    {
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ AnswerQuestions() -- _switchQuestions Case 5: Click on ready button"));
                    }

                    // Repeats until the release of the ready click sets the flag, then clears it
                    // and returns to case 0.
                    if (!_clickedOnReadyButton)
                    {
                        ClickReadyButton();
                    }
                    else
                    {
                        _clickedOnReadyButton = false;
                        _switchQuestions = 0;
                    }
                    break;
                    #endregion
            }
        }


        /// <summary>
        /// Selects the MultipleChoice answer sprite.
        /// </summary>
        private void MulitpleChoice(int questionNumber, int indexValue)
        {
            // Works over several calls. The first calls scroll until the answer's Y lies in the
            // pane's visible band, then a press is made on the sprite. On the following call,
            // while IsProcessingClick holds, the mouse is released, the head of _workingAnswerList
            // is removed, the pick count rises and the scroll flag is cleared so the next answer
            // is rechecked.
            _currentSelectedSpriteYLocation = test_questions[questionNumber].AllAnswers[indexValue].ScreenLocation.Y;

            if (_debug)
            {
                _logger.Debug(
                    string.Format(
                        "@@@@ DEBUG @@@@ selectAnswer -- MulitpleChoice -- _currentSelectedSpriteYLocation {0}",
                        _currentSelectedSpriteYLocation));
            }

            if (!_scrollToQuestionDone)
            {
                moveScrollBarWithinSpriteYLocation(_questionNumberToAnswer, _currentSelectedSpriteYLocation);
            }
            else
            {
                if (_automation.Controller.IsProcessingClick)
                {
                    _automation.Controller.ReleaseMouseButton(0, true);

                    // The head is removed only on release, so indexValue, which is
                    // _workingAnswerList[0], stays the same answer across the press and release
                    // calls.
                    _workingAnswerList.RemoveAt(0);
                    _selectAnswerTimesThrough++;
                    _scrollToQuestionDone = false;

                    if (_debug)
                    {
                        _logger.Debug(
                            string.Format(
                                "@@@@ DEBUG @@@@ selectAnswer -- MulitpleChoice -- Release Mouse from answer sprite index value {0} -- TestMode ({1})",
                                indexValue, _automation.TestMode));
                    }
                }
                else
                {
                    if (_debug)
                    {
                        _logger.Debug(
                            string.Format(
                                "@@@@ DEBUG @@@@ selectAnswer -- MulitpleChoice -- Click on answer sprite index value {0} -- TestMode ({1})",
                                indexValue, _automation.TestMode));
                    }

                    _automation.Controller.ClickOnSprite(test_questions[questionNumber].AllAnswers[indexValue]);
                }
            }
        }

        /// <summary>
        /// Selects a MultipleCorrect answer sprite.
        /// </summary>
        private void MultipleCorrect(int questionNumber, int indexValue)
        {
            // Same press, release and scroll sequence as MulitpleChoice. Case 4 keeps calling it
            // until the MultipleCorrect pick count is reached, each call working on the current
            // head of _workingAnswerList.
            _currentSelectedSpriteYLocation = test_questions[questionNumber].AllAnswers[indexValue].ScreenLocation.Y;

            if (_debug)
            {
                _logger.Debug(
                    string.Format(
                        "@@@@ DEBUG @@@@ selectAnswer -- MultipleCorrect -- _currentSelectedSpriteYLocation {0}",
                        _currentSelectedSpriteYLocation));
            }

            if (!_scrollToQuestionDone)
            {
                moveScrollBarWithinSpriteYLocation(_questionNumberToAnswer, _currentSelectedSpriteYLocation);
            }
            else
            {
                if (_automation.Controller.IsProcessingClick)
                {
                    if (_debug)
                    {
                        _logger.Debug(
                            string.Format(
                                "@@@@ DEBUG @@@@ selectAnswer -- MultipleCorrect -- Release Mouse from answer sprite index value {0} -- TestMode ({1})",
                                indexValue, _automation.TestMode));
                    }

                    _automation.Controller.ReleaseMouseButton(0, true);

                    // Removing the head advances case 4 to the next index, and clearing the scroll
                    // flag makes that answer's position checked again before it is pressed.
                    _workingAnswerList.RemoveAt(0);
                    _selectAnswerTimesThrough++;
                    _scrollToQuestionDone = false;
                }
                else
                {
                    if (_debug)
                    {
                        _logger.Debug(
                            string.Format(
                                "@@@@ DEBUG @@@@ selectAnswer -- MultipleCorrect -- Click on answer sprite index value {0} -- TestMode ({1})",
                                indexValue, _automation.TestMode));
                    }

                    _automation.Controller.ClickOnSprite(test_questions[questionNumber].AllAnswers[indexValue]);
                }
            }
        }

        /// <summary>
        /// Drags the ordering answers into their positions.
        /// </summary>
        private void Ordering(int questionNumber, int indexValue)
        {
            // Fills slot indexValue by dragging one item onto it. The code takes
            // ResponseAnswers[i] as the item now at position i, so slot k is right when
            // ResponseAnswers[k] equals k. Each step finishes over several calls, and
            // _switchDragToOrder holds the step between them.
            switch (_switchDragToOrder)
            {
                #region Case 0 - Determine if current selection is in the correct position.

                case 0:

                    _logger.Info(
                        "@@@@ DEBUG @@@@ CASE 0 of Ordering() -- Determine if current selection is in the correct position.");

                    // Example: responses [2,0,1] and slot 0. Item 0 sits at position 1, so the
                    // correct location becomes 1. The else branch runs for positions 0 and 2 and
                    // keeps the last one, 2, as the incorrect location.
                    if (indexValue != test_questions[questionNumber].ResponseAnswers[indexValue])
                    {
                        for (int i = 0; i < test_questions[questionNumber].ResponseAnswers.Count; i++)
                        {
                            if (indexValue == test_questions[questionNumber].ResponseAnswers[i])
                            {
                                _dragToOrderCorrectAnswerCurrentIndexLocation = i;
                            }
                            else
                            {
                                _dragToOrderIncorrectAnswerCurrentIndexLocation = i;
                            }
                        }

                        if (_debug)
                        {
                            for (int i = 0; i < test_questions[questionNumber].ResponseAnswers.Count; i++)
                            {
                                _logger.Debug(string.Format(
                                    "@@@@ DEBUG @@@@ Ordering -- ResponseAnswers List Order {0}",
                                    test_questions[questionNumber].ResponseAnswers[i]));
                            }

                            _logger.Debug(string.Format(
                                "@@@@ DEBUG @@@@ Ordering -- Working from Index Value {0} (passed from interaction 3.3). This will be the _endPoint",
                                indexValue));
                            _logger.Debug(string.Format(
                                "@@@@ DEBUG @@@@ Ordering -- _dragToOrderCorrectIndexLocation {0}. This will be the _begin point.",
                                _dragToOrderCorrectAnswerCurrentIndexLocation));
                            _logger.Debug(string.Format("@@@@ DEBUG @@@@ " +
                                                        "_dragToOrderIncorrectIndexLocation {0}",
                                                        _dragToOrderIncorrectAnswerCurrentIndexLocation));
                        }

                        _switchDragToOrder = 1;
                        break;
                    }
                    // The slot already holds its item, so no drag is made. The drag state is reset
                    // and the next slot follows.
                    _mouseWalkDone = false;
                    _mousePressedWalkToPoint = false;
                    _dragToOrderCorrectAnswerCurrentIndexLocation = 0;
                    _dragToOrderIncorrectAnswerCurrentIndexLocation = 0;
                    _switchDragToOrder = 0;
                    _selectAnswerTimesThrough++;
                    break;

                #endregion

                #region Case 1 - First part of activity. Set begin and end points of movable sprite.

                case 1:

                    _logger.Info("@@@@ Automation INFO @@@@ CASE 1 of Ordering()");

                    // Cleared so this drag re-runs the bottom-of-question scroll check in case 2.
                    _scrollToBottomOfQuestionDone = false;

                    // The start is the centre of the item found in case 0: its ScreenRect X plus
                    // half its width, and its ScreenLocation Y plus half its height. For example,
                    // X 100, width 80, Y 200 and height 40 give (140, 220). The end is the centre
                    // of the slot's own sprite. Correct-answering modes start from the wanted
                    // item.
                    if (_automation.TestMode == TestModes.AllCorrect || _forcedToAnswerCorrects)
                    {
                        _beginPoint = new Point(
                            test_questions[questionNumber].AllAnswers[_dragToOrderCorrectAnswerCurrentIndexLocation].
                                ScreenRect.X +
                            test_questions[questionNumber].AllAnswers[_dragToOrderCorrectAnswerCurrentIndexLocation].
                                ScreenRect.Width/2,
                            test_questions[questionNumber].AllAnswers[_dragToOrderCorrectAnswerCurrentIndexLocation].
                                ScreenLocation.Y +
                            test_questions[questionNumber].AllAnswers[_dragToOrderCorrectAnswerCurrentIndexLocation].
                                ScreenRect.Height/2);

                        _endPoint = new Point(
                            test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.X +
                            test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.Width/2,
                            test_questions[questionNumber].AllAnswers[indexValue].ScreenLocation.Y +
                            test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.Height/2);
                    }
                    // Unforced AllIncorrect starts the drag from the unwanted item, so the slot
                    // receives a wrong item.
                    if (_automation.TestMode == TestModes.AllIncorrect && !_forcedToAnswerCorrects)
                    {
                        _beginPoint = new Point(
                            test_questions[questionNumber].AllAnswers[_dragToOrderIncorrectAnswerCurrentIndexLocation].
                                ScreenRect.X +
                            test_questions[questionNumber].AllAnswers[_dragToOrderIncorrectAnswerCurrentIndexLocation].
                                ScreenRect.Width/2,
                            test_questions[questionNumber].AllAnswers[_dragToOrderIncorrectAnswerCurrentIndexLocation].
                                ScreenLocation.Y +
                            test_questions[questionNumber].AllAnswers[_dragToOrderIncorrectAnswerCurrentIndexLocation].
                                ScreenRect.Height/2);

                        _endPoint = new Point(
                            test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.X +
                            test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.Width/2,
                            test_questions[questionNumber].AllAnswers[indexValue].ScreenLocation.Y +
                            test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.Height/2);
                    }
                    // DataDriven chooses the wanted or unwanted item according to GetAnswer for
                    // this question's key.
                    if (_automation.TestMode == TestModes.DataDriven)
                    {
                        if (_automation.GetAnswer(_dataDrivenCurrentQuestion))
                        {
                            _beginPoint = new Point(
                                test_questions[questionNumber].AllAnswers[
                                    _dragToOrderCorrectAnswerCurrentIndexLocation].ScreenRect.X +
                                test_questions[questionNumber].AllAnswers[
                                    _dragToOrderCorrectAnswerCurrentIndexLocation].ScreenRect.Width/2,
                                test_questions[questionNumber].AllAnswers[
                                    _dragToOrderCorrectAnswerCurrentIndexLocation].ScreenLocation.Y +
                                test_questions[questionNumber].AllAnswers[
                                    _dragToOrderCorrectAnswerCurrentIndexLocation].ScreenRect.Height/2);

                            _endPoint = new Point(
                                test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.X +
                                test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.Width/2,
                                test_questions[questionNumber].AllAnswers[indexValue].ScreenLocation.Y +
                                test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.Height/2);
                        }
                        else
                        {
                            _beginPoint = new Point(
                                test_questions[questionNumber].AllAnswers[
                                    _dragToOrderIncorrectAnswerCurrentIndexLocation].ScreenRect.X +
                                test_questions[questionNumber].AllAnswers[
                                    _dragToOrderIncorrectAnswerCurrentIndexLocation].ScreenRect.Width/2,
                                test_questions[questionNumber].AllAnswers[
                                    _dragToOrderIncorrectAnswerCurrentIndexLocation].ScreenLocation.Y +
                                test_questions[questionNumber].AllAnswers[
                                    _dragToOrderIncorrectAnswerCurrentIndexLocation].ScreenRect.Height/2);

                            _endPoint = new Point(
                                test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.X +
                                test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.Width/2,
                                test_questions[questionNumber].AllAnswers[indexValue].ScreenLocation.Y +
                                test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.Height/2);
                        }
                    }

                    _switchDragToOrder = 2;

                    if (_debug)
                    {
                        _logger.Debug(string.Format(
                            "@@@@ DEBUG @@@@ Ordering -- moving _beginPoint ({0}) ((AllAnswers Index {1})) to _endPoint({2}) ((AllAnswers Index {3}))",
                            _beginPoint, indexValue, _endPoint, _dragToOrderCorrectAnswerCurrentIndexLocation));
                    }

                    break;

                #endregion

                #region Case 2 - If there is a scroll bar. Automation needs to move it to the bottom of the question prior to starting click and drag.

                case 2:

                    // A visible down button is taken to mean the pane can scroll. In that case the
                    // view is brought to the bottom of the question before dragging; otherwise the
                    // drag starts at once.
                    if (((IVisibleComponent) test_questionsScrollPane.DownButton).Visible)
                    {
                        if (!_scrollToBottomOfQuestionDone)
                        {
                            moveScrollBarBottomOfQuestion(_questionNumberToAnswer);
                            break;
                        }
                        _switchDragToOrder = 3;
                        break;
                    }
                    _switchDragToOrder = 3;
                    break;

                #endregion

                #region Case 3 - Click and drag automation.

                case 3:

                    // The first call presses at _beginPoint. Later calls pass _beginPoint by ref
                    // to WalkToPoint until it returns true, and then the mouse is released at the
                    // end point.
                    if (!_mousePressedWalkToPoint && !_mouseWalkDone)
                    {
                        _logger.Info("@@@@ Automation INFO @@@@ CASE 2 of Ordering() -- Setting _beginPoint");

                        _automation.Controller.ClickOnPoint(_beginPoint);

                        _mousePressedWalkToPoint = true;
                        _mouseWalkDone = false;
                        break;
                    }

                    if (_mousePressedWalkToPoint && !_mouseWalkDone)
                    {
                        if (_automation.Controller.WalkToPoint(ref _beginPoint, _endPoint, 2, true))
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);

                            _logger.Info(
                                "@@@@ Automation INFO @@@@ CASE 2 of Ordering() -- Releasing Mouse");


                            // Resets the drag, moves to the next slot and restarts the delay
                            // timer, so the next slot waits waitTimeBeforeAction again.
                            _mouseWalkDone = false;
                            _mousePressedWalkToPoint = false;
                            _dragToOrderCorrectAnswerCurrentIndexLocation = 0;
                            _dragToOrderIncorrectAnswerCurrentIndexLocation = 0;
                            _switchDragToOrder = 0;
                            _selectAnswerTimesThrough++;
                            _startTime = _dateTime.Now;
                        }
                        break;
                    }
                    break;
                #endregion
            }
        }

        /// <summary>
        /// Clicks on the word of a selectable text answer.
        /// </summary>
        private void SelectableText(int questionNumber, int indexValue)
        {
            // The click point is the top-left corner of the answer's ScreenRect in either detector
            // mode, not its centre.
            if (_automationDetector.IsGUIMode)
            {
                _wordToClickLocation = new Point(
                    test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.X,
                    test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.Y);
            }
            else
            {
                _wordToClickLocation = new Point(
                     test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.X,
                     test_questions[questionNumber].AllAnswers[indexValue].ScreenRect.Y);
            }

            // The click point's Y, not the sprite's location, decides the scrolling.
            _currentSelectedSpriteYLocation = _wordToClickLocation.Y;

            if (_debug)
            {
                _logger.Debug(
                    string.Format(
                        "@@@@ DEBUG @@@@ selectAnswer -- SelectableText -- _currentSelectedSpriteYLocation {0}",
                        _currentSelectedSpriteYLocation));
            }

            if (!_scrollToQuestionDone)
            {
                moveScrollBarWithinSpriteYLocation(_questionNumberToAnswer, _currentSelectedSpriteYLocation);
                // Scrolling takes its own calls, and the word is clicked only after the point is
                // in the visible band.
                return;
            }
            // Release call: the head of the working list is removed only now, so the same word is
            // pressed and released.
            if (_automation.Controller.IsProcessingClick)
            {
                _logger.Info(string.Format(
                    "@@@@ Automation INFO @@@@ SelectableText -- Release Mouse on word location ({0})",
                    _wordToClickLocation));

                _automation.Controller.ReleaseMouseButton(0, true);

                _workingAnswerList.RemoveAt(0);
                _selectAnswerTimesThrough++;
                _scrollToQuestionDone = false;

                if (_debug)
                {
                    _logger.Debug(
                        string.Format(
                            "@@@@ DEBUG @@@@ selectAnswer -- SelectableText -- Release Mouse from answer sprite index value {0} -- TestMode ({1})",
                            indexValue, _automation.TestMode));
                }
            }
            else
            {
                _logger.Info(string.Format(
                    "@@@@ Automation INFO @@@@ SelectableText -- Click on word location ({0})",
                    _wordToClickLocation));

                // Press at the computed point. The debug block logs the pane and question geometry
                // to compare against that point.
                _automation.Controller.ClickOnPoint(_wordToClickLocation);

                if (_debug)
                {
                    _logger.Debug(string.Format(""));
                    _logger.Debug(string.Format(""));
                    _logger.Debug(string.Format("@@@@ DEBUG @@@@ SelectableText -- Scroll Pane Location ({0}, {1})",
                                                test_questionsScrollPane.X, test_questionsScrollPane.Y));
                    _logger.Debug(string.Format("@@@@ DEBUG @@@@ SelectableText -- Scroll Pane Location Height ({0})",
                                                test_questionsScrollPane.Height));
                    _logger.Debug(string.Format("@@@@ DEBUG @@@@ SelectableText -- Scroll Pane Location Width ({0})",
                                                test_questionsScrollPane.Width));


                    _logger.Debug(string.Format(""));
                    _logger.Debug(string.Format(""));


                    _logger.Debug(
                        string.Format(
                            "@@@@ DEBUG @@@@ SelectableText -- Question Screen Location ({0}, {1})",
                            test_questions[questionNumber].ContainerSprite.ScreenLocation.X,
                            test_questions[questionNumber].ContainerSprite.ScreenLocation.Y));
                    _logger.Debug(
                        string.Format(
                            "@@@@ DEBUG @@@@ SelectableText -- Question Screen Location Height ({0})",
                            test_questions[questionNumber].ContainerSprite.Height));

                    _logger.Debug(
                        string.Format(
                            "@@@@ DEBUG @@@@ SelectableText -- Question Screen Location Width ({0})",
                            test_questions[questionNumber].ContainerSprite.Width));


                    _logger.Debug(string.Format(""));
                    _logger.Debug(string.Format(""));

                    _logger.Debug(string.Format(
                        "@@@@ DEBUG @@@@ selectAnswer -- Underlying sprite index value {0} -- location ({1},{2})-- TestMode ({3})",
                        indexValue, _wordToClickLocation.X, _wordToClickLocation.Y, _automation.TestMode));
                }
            }
        }

        /// <summary>
        /// Selects an answer cell of a selectable table.
        /// </summary>
        private void SelectableTable(int questionNumber, int indexValue)
        {
            // Same scroll, press and release sequence as MulitpleChoice, with the table cell's
            // sprite as the target and its ScreenLocation Y as the scroll test.
            _currentSelectedSpriteYLocation = test_questions[questionNumber].AllAnswers[indexValue].ScreenLocation.Y;

            if (_debug)
            {
                _logger.Debug(
                    string.Format(
                        "@@@@ DEBUG @@@@ selectAnswer -- SelectableTable -- _currentSelectedSpriteYLocation {0}",
                        _currentSelectedSpriteYLocation));
            }

            if (!_scrollToQuestionDone)
            {
                moveScrollBarWithinSpriteYLocation(_questionNumberToAnswer, _currentSelectedSpriteYLocation);
            }
            else
            {
                if (_automation.Controller.IsProcessingClick)
                {
                    _automation.Controller.ReleaseMouseButton(0, true);

                    _workingAnswerList.RemoveAt(0);
                    _selectAnswerTimesThrough++;
                    _scrollToQuestionDone = false;

                    if (_debug)
                    {
                        _logger.Debug(
                            string.Format(
                                "@@@@ DEBUG @@@@ selectAnswer -- SelectableTable -- Release Mouse from answer sprite index value {0} -- TestMode ({1})",
                                indexValue, _automation.TestMode));
                    }
                }
                else
                {

                    // Press on the cell. The next call, while IsProcessingClick holds, releases it
                    // and advances the working list.
                    _automation.Controller.ClickOnSprite(test_questions[questionNumber].AllAnswers[indexValue]);
                    if (_debug)
                    {
                        _logger.Debug(
                            string.Format(
                                "@@@@ DEBUG @@@@ selectAnswer -- SelectableTable -- Click on answer sprite index value {0} -- TestMode ({1})",
                                indexValue, _automation.TestMode));
                    }
                }
            }
        }

        /// <summary>
        /// Scrolls until the selected sprite lies within the visible part of the scroll pane.
        /// </summary>
        public void moveScrollBarWithinSpriteYLocation(int questionNumber, double spriteYLocation)
        {
            if (_debug)
            {
                _logger.Debug(
                    string.Format("@@@@ DEBUG @@@@ moveScrollBar() -- Group ({0}) -- Question ({1}) -- TestMode ({2}) -- Dataset ({3})",
                                  test_currentGroupNumber, _questionNumberToAnswer, _automation.TestMode, DataSet));
            }

            // A held click from a previous scroll or answer press is released first, so each
            // scroll click spans two calls.
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton(0, true);
                return;
            }
            if (_debug)
            {
                _logger.Debug(string.Format(
                    "@@@@ DEBUG @@@@ moveScrollBar -- Question Selected Sprite should be between the top and bottom Y locations"));
                _logger.Debug(
                    string.Format(
                        "@@@@ DEBUG @@@@ moveScrollBar -- Question {0} scroll panel TOP Y coordinate is ({1})",
                        questionNumber, test_questionsScrollPane.Y));
                _logger.Debug(
                    string.Format(
                        "@@@@ DEBUG @@@@ moveScrollBar -- Question {0} scroll panel TOP Y coordinate + 10 is ({1})",
                        questionNumber, test_questionsScrollPane.Y + 15));
                _logger.Debug(
                    string.Format(
                        "@@@@ DEBUG @@@@ moveScrollBar -- Question {0} currently selected sprite Y location is ({1})",
                        questionNumber, spriteYLocation));
                _logger.Debug(
                    string.Format(
                        "@@@@ DEBUG @@@@ moveScrollBar -- Question {0} scroll panel BOTTOM Y coordinate is ({1})",
                        questionNumber, (test_questionsScrollPane.Y + test_questionsScrollPane.Height)));
                _logger.Debug(
                    string.Format(
                        "@@@@ DEBUG @@@@ moveScrollBar -- Question {0} scroll panel BOTTOM Y coordinate - 10 is ({1})",
                        questionNumber, (test_questionsScrollPane.Y + test_questionsScrollPane.Height - 15)));
            }

            // The sprite must lie between 15 pixels below the pane's top and 15 above its bottom.
            // For example, pane Y 100 and height 400 give 115 to 485. A sprite at 90 clicks up,
            // one at 500 clicks down, and one at 300 sets the done flag.
            if (spriteYLocation < test_questionsScrollPane.Y + 15)
            {
                _automation.Controller.ClickOnSprite(test_questionsScrollPane.UpButton);
            }
            else if (spriteYLocation > test_questionsScrollPane.Y + (test_questionsScrollPane.Height - 15))
            {
                _automation.Controller.ClickOnSprite(test_questionsScrollPane.DownButton);
            }
            else
            {
                _scrollToQuestionDone = true;
            }
        }

        /// <summary>
        /// Scrolls until the top of the question lines up with the top of the scroll pane.
        /// </summary>
        public void moveScrollBarTopOfQuestion(int questionNumber)
        {
            // Releases any held click first and returns, so the alignment test runs only with the
            // mouse up.
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton(0, true);
                return;
            }

            if (_debug)
            {
                _logger.Debug(
                    string.Format("@@@@ DEBUG @@@@ moveScrollBarTopOfQuestion -- Question {0} screen location y is ({1})",
                                  questionNumber,
                                  test_questions[questionNumber].ContainerSprite.ScreenLocation.Y));
                _logger.Debug(
                    string.Format("@@@@ DEBUG @@@@ moveScrollBarTopOfQuestion -- Question {0} scroll panel y is ({1})",
                                  questionNumber, test_questionsScrollPane.Y));
                _logger.Debug(
                    string.Format(
                        "@@@@ DEBUG @@@@ moveScrollBarTopOfQuestion -- Question {0} screen location y is within ({1})",
                        questionNumber,
                        (test_questions[questionNumber].ContainerSprite.ScreenLocation.Y - test_questionsScrollPane.Y)));
                _logger.Debug(
                    string.Format(
                        "@@@@ DEBUG @@@@ moveScrollBarTopOfQuestion -- Question {0} scroll panel percentage is ({1})",
                        questionNumber,
                        (test_questionsScrollPane.ScrollPercentage)));
            }

            // Done when the question's top is within 25 pixels of the pane's top. It is also done
            // when the first question is at scroll 0, or the last at scroll 1, because the pane
            // cannot scroll further. Otherwise it scrolls toward the question: a top 160 pixels
            // below the pane clicks down.
            if (test_questions[questionNumber].ContainerSprite.ScreenLocation.Y - test_questionsScrollPane.Y <= 25 &&
                test_questions[questionNumber].ContainerSprite.ScreenLocation.Y - test_questionsScrollPane.Y >= -25)
            {
                _scrollToQuestionDone = true;
            }

            else if (questionNumber == 0 && test_questionsScrollPane.ScrollPercentage == 0)
            {
                _scrollToQuestionDone = true;
            }
            else if (questionNumber == test_questions.Count - 1 && test_questionsScrollPane.ScrollPercentage == 1)
            {
                _scrollToQuestionDone = true;
            }
            else if (test_questions[questionNumber].ContainerSprite.ScreenLocation.Y - test_questionsScrollPane.Y > 0)
            {
                _automation.Controller.ClickOnSprite(test_questionsScrollPane.DownButton);
            }
            else
            {
                _automation.Controller.ClickOnSprite(test_questionsScrollPane.UpButton);
            }
        }

        /// <summary>
        /// Scrolls until the bottom of the question lines up with the top of the scroll pane or the pane is fully scrolled.
        /// </summary>
        public void moveScrollBarBottomOfQuestion(int questionNumber)
        {
            // Unlike the top routine, the done test runs only on the release call, so at least one
            // scroll click is made before it can finish.
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton(0, true);

                if (_debug)
                {
                    _logger.Debug(
                        string.Format("@@@@ DEBUG @@@@ moveScrollBarBottomOfQuestion -- Question {0} screen location y + Height is ({1})",
                                      questionNumber,
                                      (test_questions[questionNumber].ContainerSprite.ScreenLocation.Y + test_questions[questionNumber].ContainerSprite.Height)));
                    _logger.Debug(
                        string.Format("@@@@ DEBUG @@@@ moveScrollBarBottomOfQuestion -- Question {0} scroll panel y is ({1})",
                                      questionNumber, test_questionsScrollPane.Y));
                    _logger.Debug(
                        string.Format(
                            "@@@@ DEBUG @@@@ moveScrollBarBottomOfQuestion -- Question {0} screen location y is within ({1})",
                            questionNumber,
                            (test_questions[questionNumber].ContainerSprite.ScreenLocation.Y +
                            test_questions[questionNumber].ContainerSprite.Height - test_questionsScrollPane.Y)));
                    _logger.Debug(
                        string.Format(
                            "@@@@ DEBUG @@@@ moveScrollBarBottomOfQuestion -- Question {0} scroll panel percentage is ({1})",
                            questionNumber,
                            (test_questionsScrollPane.ScrollPercentage)));
                }

                // Because && binds tighter than ||, done means the question's bottom is within 25
                // pixels of the pane's top, or the pane is fully scrolled.
                if ((test_questions[questionNumber].ContainerSprite.ScreenLocation.Y +
                    test_questions[questionNumber].ContainerSprite.Height - test_questionsScrollPane.Y) <= 25 &&
                    (test_questions[questionNumber].ContainerSprite.ScreenLocation.Y +
                    test_questions[questionNumber].ContainerSprite.Height - test_questionsScrollPane.Y) >= -25 ||
                    test_questionsScrollPane.ScrollPercentage == 1)
                {
                    _scrollToBottomOfQuestionDone = true;
                    return;
                }
            }
            else
            {
                // No click held: scroll down if the question's bottom is still below the pane's
                // top, otherwise up.
                if ((test_questions[questionNumber].ContainerSprite.ScreenLocation.Y +
                     test_questions[questionNumber].ContainerSprite.Height - test_questionsScrollPane.Y) > 0)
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
        /// One of the main methods. It sets the _correctAnswerIndex to corrects collection and _inCorrectAnswerIndex to the incorrects collection.
        /// </summary>
        public void setAnswersLists(int questionNumber)
        {
            if (_debug)
            {
                _logger.Debug(
                    string.Format(
                        "@@@@ DEBUG @@@@ setAnswersLists() -- Group Number ({0}) -- Question ({1}) -- TestMode ({2}) -- Dataset ({3})",
                        test_currentGroupNumber, _questionNumberToAnswer, _automation.TestMode, DataSet));
                _logger.Debug(
                    string.Format("@@@@ DEBUG @@@@ setAnswersLists() -- DataDriven question number ({0})",
                                  _dataDrivenCurrentQuestion));
            }

            // Splits indices 0 to AllAnswers.Count-1 by whether CorrectAnswers contains them,
            // appending to the lists that case 0 cleared. For example, four answers with {1}
            // correct give correct [1] and incorrect [0,2,3].
            for (int i = 0; i < test_questions[questionNumber].AllAnswers.Count; i++)
            {
                if (test_questions[questionNumber].CorrectAnswers.Contains(i))
                {
                    _correctAnswerIndex.Add(i);
                }
                else
                {
                    _inCorrectAnswerIndex.Add(i);
                }
            }

            // Builds the pick order. AllCorrect and forced answering use only correct indices.
            // Wrong answering lists incorrect indices first and correct ones after, so correct
            // answers come up only once the wrong ones are used up. The example above gives
            // [0,2,3,1].
            if (_automation.TestMode == TestModes.AllCorrect)
            {
                for (int i = 0; i < _correctAnswerIndex.Count; i++)
                {
                    _workingAnswerList.Add(_correctAnswerIndex[i]);
                }
            }
            if (_automation.TestMode == TestModes.AllIncorrect)
            {
                if (_forcedToAnswerCorrects)
                {
                    for (int i = 0; i < _correctAnswerIndex.Count; i++)
                    {
                        _workingAnswerList.Add(_correctAnswerIndex[i]);
                    }
                }
                else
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
            }
            // DataDriven follows GetAnswer for this question's key. It also adds the states that
            // answer should lead to, 4.0 for correct and 5.0 and 6.0 for incorrect, to Flow if
            // they are missing, since SetFlow leaves them out for this mode.
            if (_automation.TestMode == TestModes.DataDriven)
            {
                if (_automation.GetAnswer(_dataDrivenCurrentQuestion))
                {
                    for (int i = 0; i < _correctAnswerIndex.Count; i++)
                    {
                        _workingAnswerList.Add(_correctAnswerIndex[i]);
                    }
                    if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 4)))
                    {
                        _automation.Flow.Add(string.Format("{0}.0", 4), false);
                    }
                }
                else
                {
                    for (int i = 0; i < _inCorrectAnswerIndex.Count; i++)
                    {
                        _workingAnswerList.Add(_inCorrectAnswerIndex[i]);
                    }
                    for (int i = 0; i < _correctAnswerIndex.Count; i++)
                    {
                        _workingAnswerList.Add(_correctAnswerIndex[i]);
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
                for (int i = 0; i < _correctAnswerIndex.Count; i++)
                {
                    _logger.Debug(
                        string.Format(
                            "@@@@ DEBUG @@@@ _correctAnswerIndex list value = {0} --> Used in TestMode AllCorrect.",
                            _correctAnswerIndex[i]));
                }
                for (int i = 0; i < _inCorrectAnswerIndex.Count; i++)
                {
                    _logger.Debug(
                        string.Format(
                            "@@@@ DEBUG @@@@ _inCorrectAnswerIndex list value = {0} --> Used in TestMode AllIncorrect.",
                            _inCorrectAnswerIndex[i]));
                }
                for (int i = 0; i < _workingAnswerList.Count; i++)
                {
                    _logger.Debug(
                        string.Format(
                            "@@@@ DEBUG @@@@ _workingAnswerList list value = {0} --> This should match the list from the running TestMode. ({1})",
                            _workingAnswerList[i], _automation.TestMode));
                }
                _logger.Debug(string.Format("@@@@ DEBUG @@@@ Number of Correct Answers = {0}",
                                            _correctAnswerIndex.Count));
                _logger.Debug(string.Format("@@@@ DEBUG @@@@ Number of Incorrect Answers = {0}",
                                            _inCorrectAnswerIndex.Count));
            }
        }

        /// <summary>
        /// Clicks on the hint button.
        /// </summary>
        private void ClickOnHint(int questionNumber)
        {
            // The press is made on one call and the release on the next, while IsProcessingClick
            // holds. Only the release sets _clickedOnHintButton, which case 3 waits for.
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton(0, true);
                _clickedOnHintButton = true;

                if (_debug)
                {
                    _logger.Debug(string.Format(
                        "@@@@ DEBUG @@@@ selectAnswer -- ClickOnHint Button -- Release Mouse from Group {0} -- Question ({1}) -- QuestionType ({2}) -- TestMode ({3})",
                        test_currentGroupNumber, questionNumber, _typeOfQuestion, _automation.TestMode));
                }
            }
            else
            {
                _automation.Controller.ClickOnSprite(test_questions[questionNumber].HintButton);
                if (_debug)
                {
                    _logger.Debug(string.Format(
                        "@@@@ DEBUG @@@@ selectAnswer -- ClickOnHint Button -- from Group {0} -- Question ({1}) -- QuestionType ({2}) -- TestMode ({3})",
                        test_currentGroupNumber, questionNumber, _typeOfQuestion, _automation.TestMode));
                }
            }
        }
      
        /// <summary>
        /// Clicks on the ready button/check button.
        /// </summary>
        public void ClickReadyButton()
        {
            // Two-call press and release on test_readyButton. Only the release sets
            // _clickedOnReadyButton, which case 5 and the first-group pop-up path wait for.
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton(0, true);
                _clickedOnReadyButton = true;

                if (_debug)
                {
                    _logger.Debug(string.Format(
                        "@@@@ DEBUG @@@@ clickReadyButton -- Release Mouse -- "));
                }
            }
            else
            {
                _automation.Controller.ClickOnSprite(test_readyButton);
                if (_debug)
                {
                    _logger.Debug(string.Format(
                        "@@@@ DEBUG @@@@ clickReadyButton -- Click on Sprite -- Ready Button --"));
                }
            }
        }

        /// <summary>
        /// Clicks on the PopUp Button.
        /// </summary>
        public void ClickPopUpButton()
        {
            // Two-call press and release on test_popUpButton. The release sets
            // _clickedOnPopUpButton, and nothing here clears it again.
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton(0, true);
                _clickedOnPopUpButton = true;

                if (_debug)
                {
                    _logger.Debug(string.Format(
                        "@@@@ DEBUG @@@@ clickPopUpButton -- Release Mouse -- Popup Button -- "));
                }
            }
            else
            {
                _automation.Controller.ClickOnSprite(test_popUpButton);
                if (_debug)
                {
                    _logger.Debug(string.Format(
                        "@@@@ DEBUG @@@@ clickPopUpButton -- Click on Sprite -- Popup Button -- "));
                }
            }
        }

        /// <summary>
        /// Sets up the flow chart for automation.
        /// </summary>
        private void SetFlow()
        {
            // Registers the states each mode is expected to visit, keyed "state.0". For example,
            // string.Format("{0}.0", 4) gives "4.0". Every key starts false. Later additions in
            // AnswerQuestions and setAnswersLists check ContainsKey first, so they do not repeat
            // these keys.
            if (_debug)
            {
                _logger.Debug(string.Format("@@@@ DEBUG @@@@ SetFlow()"));
            }

            // AllCorrect expects every state except Incorrect (5) and TooManyIncorrect (6).
            if (_automation.TestMode == TestModes.AllCorrect)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 3), false);
                _automation.Flow.Add(string.Format("{0}.0", 4), false);
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
            }
            // AllIncorrect expects every state from 1 to 7, including the correct state 4 that
            // forced answering leads to.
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
            // DataDriven registers only the states common to every run. setAnswersLists adds 4, 5
            // or 6 per question as GetAnswer decides.
            if (_automation.TestMode == TestModes.DataDriven)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 3), false);
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
            }
        }

        #endregion
    }
}
