/*
 * Runs the BouncyBlends activity under automation. Each state either passes the base step to
 * EmptyAutomationState or calls the base step inside its own try block and then acts on the
 * interaction index read on entry. The start state clicks a bouncer at interaction 2 according to
 * TestMode, counting correct clicks, and releases the click at interaction 3. The finish state
 * compares that count with the score shown on screen, then posts the result over several calls at
 * interaction 7, using _automation.State as a step counter. The expected flow is built once in the
 * constructor from the same TestMode.
 */
using Imagine.Activities.BouncyBlends;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using System;

namespace Imagine.Activities.Test_BouncyBlends
{
    /// <summary>
    /// Test driver for BouncyBlends; the AutomationMode attributes list the modes it can run in,
    /// and the mode chosen decides which answer states the expected flow includes.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.SetCorrect, true)]
    [AutomationMode(TestModes.SetIncorrect, true)]
    [AutomationMode(TestModes.RandomCorrectIncorrect, true)]
    [AutomationMode(TestModes.TimeOut, true)]
    public class Test_BouncyBlends : BouncyBlends.BouncyBlends
    {
        #region Vars

        /// <summary>
        /// Supplies the click controller, the expected Flow list, TestMode and the State step
        /// counter that Finish_State uses to post.
        /// </summary>
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Set only at posting step 3; after that, interaction 7 of the finish state hands control
        /// back instead of posting again.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Copied from StateManager.Interaction before the base step runs, so the switch acts on
        /// the interaction the state was entered with.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is cleared only by a score mismatch; VerifyFlowAtEnd can also turn it
        /// false.
        /// </summary>
        private bool _passed = true;
        private bool _debug;
        /// <summary>
        /// Kept between calls, so an unmatched correct index reuses whatever wrong bouncer was
        /// picked last.
        /// </summary>
        private int _incorrectIndex;
        /// <summary>
        /// Only used in TimeOut mode: once this much time has passed since the start state was
        /// entered, the driver stops clicking so that the activity's timeout fires.
        /// </summary>
        private const int WaitTimeBeforeAction = 60000; //one minute
        /// <summary>
        /// Raised only on correct clicks in SetCorrect and RandomCorrectIncorrect modes. For
        /// example, four random-mode passes at interaction 2 click wrong, right, wrong, right,
        /// which leaves 2; the score box must then read 2.
        /// </summary>
        private int _correctAnswerCount;
        /// <summary>
        /// 0 means the next random-mode click is a wrong answer, 1 means a correct one.
        /// </summary>
        private int _randomClick;
        /// <summary>
        /// Read only by the TimeOut check in Start_State.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Injected clock, read for _startTime and for the TimeOut wait instead of DateTime.Now.
        /// </summary>
        private readonly IDateTime _dateTime;
        #endregion
        #region Constructor
        /// <summary>
        /// _debug is never set before it is checked, so the grid and mouse indicator are created
        /// only if its default is changed.
        /// </summary>
        public Test_BouncyBlends(ActivityDependencies dependencies, IAutomation auto, IDateTime datetime) : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            // Registration comes before the debug aids and the flow, because both use the
            // automation's controller and Flow list.
            _automation.SetupAutomation(this);

            if (_debug)
            {
                _automation.Controller.CreateGrid(this);
                _automation.Controller.CreateMouseIndicator(this);
            }
            _dateTime = datetime;
            // SetFlow reads TestMode, so the expected flow is fixed by whichever mode is set at
            // construction.
            SetFlow();

        }
        #endregion  
        #region Flow

        
        /// <summary>
        /// States 100, 200, 300, 700 and 900 are expected in every mode; the answer states (400,
        /// 500 or 600) depend on TestMode.
        /// </summary>
        private void SetFlow()
        {
            // Each entry is the state number followed by ".0", for example "100.0", matching
            // interaction 0 where every checked state calls VerifyFlow.
            _automation.Flow.Add(string.Format("{0}.0", 100));
            _automation.Flow.Add(string.Format("{0}.0", 200));
            _automation.Flow.Add(string.Format("{0}.0", 300));
            _automation.Flow.Add(string.Format("{0}.0", 700));
            _automation.Flow.Add(string.Format("{0}.0", 900));

            // The four mode checks are separate ifs; a mode not listed here adds no answer state
            // at all.
            if (_automation.TestMode == TestModes.SetCorrect)
            {
                _automation.Flow.Add(string.Format("{0}.0", 400));
            }
            if (_automation.TestMode == TestModes.SetIncorrect)
            {
                _automation.Flow.Add(string.Format("{0}.0", 500));
            }
            // Random mode expects both the correct and the incorrect state because it alternates
            // wrong and right clicks.
            if (_automation.TestMode == TestModes.RandomCorrectIncorrect)
            {
                _automation.Flow.Add(string.Format("{0}.0", 400));
                _automation.Flow.Add(string.Format("{0}.0", 500));
            }
            // TimeOut mode expects the timeout state instead of any answer state, since no click
            // is made.
            if (_automation.TestMode == TestModes.TimeOut)
            {
                _automation.Flow.Add(string.Format("{0}.0", 600));
            }
        }
        #endregion
        #region States

        /// <summary>
        /// Needs no input, so only the base step runs through EmptyAutomationState.
        /// </summary>
        [State(100)]
        public void Intro_State()
        {
            _automation.EmptyAutomationState(Intro, StateManager.State, StateManager.Interaction);
        }

        [State(200)]
        public void Setup_State()
        {
            _automation.EmptyAutomationState(SetupState, StateManager.State, StateManager.Interaction);
        }

        [State(300)]
        public void Start_State()
        {
            // An end request is checked before any work, so the activity can be torn down from
            // this state.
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
                    // Activity faults are caught here and logged as activity errors, so the switch
                    // below still runs.
                    StartState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // The timestamp set here is what the TimeOut check at interaction 2
                        // measures from.
                        _startTime = _dateTime.Now;
                        break;
                    case 2:
                        if (_automation.TestMode == TestModes.SetCorrect)
                        {
                            // Clicks the centre location of the bouncer the activity marks as
                            // correct.
                            _automation.Controller.ClickOnPoint(test_bouncers[test_correctindex].Location);
                            _correctAnswerCount++;
                        }
                        if (_automation.TestMode == TestModes.SetIncorrect)
                        {
                            // Picks the next bouncer along as the wrong answer, wrapping 2 to 0.
                            // This assumes exactly three bouncers; for any other correct index the
                            // previous _incorrectIndex is reused.
                            if (test_correctindex == 0)
                            { _incorrectIndex = 1; } else if (test_correctindex == 1)
                            { _incorrectIndex = 2; } else if (test_correctindex == 2)
                            { _incorrectIndex = 0; }

                            // With correct index 1, this clicks bouncer 2.
                            _automation.Controller.ClickOnPoint(test_bouncers[_incorrectIndex].Location);
                        }

                        if (_automation.TestMode == TestModes.RandomCorrectIncorrect)
                        {
                            // Random mode alternates strictly, wrong then right, rather than
                            // drawing at random; _randomClick holds which comes next.
                            if (_randomClick == 0)
                            {
                                if (test_correctindex == 0)
                                {
                                    _incorrectIndex = 1;
                                    _randomClick = 1;
                                }
                                else if (test_correctindex == 1)
                                {
                                    _incorrectIndex = 2;
                                    _randomClick = 1;
                                }
                                else if (test_correctindex == 2)
                                {
                                    _incorrectIndex = 0;
                                    _randomClick = 1;
                                }
                                // For example, correct index 2 clicks bouncer 0 and sets
                                // _randomClick to 1, so the next pass clicks bouncer 2 and counts
                                // it.
                                _automation.Controller.ClickOnPoint(test_bouncers[_incorrectIndex].Location);
                            }
                            else
                            {
                                _randomClick = 0;
                                _automation.Controller.ClickOnPoint(test_bouncers[test_correctindex].Location);
                                _correctAnswerCount++;
                            }

                        }
                        // TimeOut mode never clicks; after the wait it returns early, which only
                        // skips the break.
                        if (_automation.TestMode == TestModes.TimeOut)
                        {
                            // Before the minute has passed this branch also does nothing, so
                            // TimeOut mode only waits for the activity to time out.
                            if ((_dateTime.Now - _startTime).TotalMilliseconds > WaitTimeBeforeAction)
                            {
                                //Let the timeout state handle it
                                return;
                            }
                        }
                        break;

                    case 3:
                        // Interaction 3 releases any click left held from interaction 2.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            // A release with no click held is avoided by the IsProcessingClick
                            // test.
                            _automation.Controller.ReleaseMouseButton();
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
        /// The correct-answer state needs no input; its flow check is left to EmptyAutomationState.
        /// </summary>
        [State(400)]
        public void Correct_State()
        {
            _automation.EmptyAutomationState(CorrectState, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Only the flow check at interaction 0 is added here; every other interaction just runs
        /// the base step.
        /// </summary>
        [State(500)]
        public void Incorrect_State()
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
                    IncorrectState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        // Checked at entry so the incorrect state shows up in the visited flow for
                        // SetIncorrect and random modes.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// The timeout state is reached only when TimeOut mode stops clicking.
        /// </summary>
        [State(600)]
        public void TimeOut_State()
        {
            _automation.EmptyAutomationState(TimeOutState, StateManager.State, StateManager.Interaction);
        }

        [State(700)]
        public void NextWord_State()
        {
            // The next-word state runs between rounds with no driver input.
            _automation.EmptyAutomationState(NextWordState, StateManager.State, StateManager.Interaction);
        }

        [State(900)]
        public void Finish_State()
        {
            // Same end check as the other driven states, so a stop request skips the score
            // comparison.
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
                    // The base finish step runs first, so the score box it fills can be read at
                    // interaction 0.
                    FinishState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Int32.Parse throws on non-numeric score text; the outer catch logs that
                        // as an automation error.
                        int score = Int32.Parse(test_ScoreBox.ScoreNumber.GetText());
                        // A mismatch logs an error and sets _passed to false.
                        if (_correctAnswerCount != score) { _logger.Error("Was expecting Score " + score + " But got Score" + _correctAnswerCount); _passed = false; }

                        // The score check happens once, at interaction 0, before any posting step.
                        break;
                    case 7:
                        // Each call at interaction 7 advances one posting step until _posted is
                        // set.
                        if (!_posted)
                        {
                            // Posting is spread over successive calls with _automation.State as
                            // the step: verify, log, post, then mark as posted. Later calls at
                            // interaction 7 hand control back.
                            switch (_automation.State)
                            {
                                // The flow check comes first, so a flow mismatch can still turn a
                                // pass into a fail before posting.
                                case 0:
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                    _automation.State++;
                                    break;
                                case 1:
                                    // The log line records the mode and dataset with the result,
                                    // so a run can be matched to its input.
                                    _logger.Info("Final result: " + _passed + ", TestMode: " + _automation.TestMode.ToString() + ", Dataset: " + DataSet);
                                    _automation.State++;
                                    break;

                                case 2:
                                    // Posted once, since the step counter moves past 2 right
                                    // after.
                                    _automation.PostFinalResult(_passed);
                                    _automation.State++;
                                    break;
                                case 3:
                                    // _automation.State stays at 3, and from the next call the
                                    // else branch runs instead.
                                    _posted = true;
                                    break;

                            }
                        }
                        else
                        {
                            // Hands control back once the result is posted.
                            _automation.AutomationLetsGo(this);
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
        /// The reward screen is driven by state -9999; it hands control back at interaction 43.
        /// </summary>
        [State(-9999)]
        public void RewardScreenState()
        {
            // The reward screen honours the same end request as the other states.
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
                    // Calls the base version explicitly, since this method has the same name.
                    base.RewardScreenState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    // Interaction 43 is the only point where the reward screen gives control back
                    // to the automation.
                    case 43:
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion


    }
}
