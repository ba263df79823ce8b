/*
 * Drives the TimeSeekers2 activity through a scripted test run. Each state method runs the base
 * activity's screen for that state and then acts on the interaction it entered with, by checking
 * the flow, timing a wait or pressing and releasing sprites. The constructor fills the
 * automation's Flow with "state.interaction" keys chosen by TestMode and DataSet, most state
 * methods hand their interaction 0 to VerifyFlow, and State10 closes with VerifyFlowAtEnd. State
 * is shared through fields: answerCorrect decides whether State6 clicks a wrong box, _answer and
 * _correctAnswer carry the chosen boxes to the later clicks, gotOneWrongAlready links the
 * wrong-answer and correct-answer screens, and _passed gathers failures until State10 posts the
 * result once. ClickOnWatchTableAndHint uses _startTime, clickedWatchTableCount and
 * _automation.State to space its presses more than 500 ms apart.
 */
using System;
using Imagine.Activities.TimeSeekers2;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Imagine.Activities.Test_TimeSeekers2
{
    /// <summary>
    /// Activity TimeSeekers2
    /// </summary>
    [AutomationModeAttribute(TestModes.Correct, true)]
    [AutomationModeAttribute(TestModes.Incorrect, true)]
    [AutomationActivityTestAttribute]
    public class Test_TimeSeekers2 : TimeSeekers2.TimeSeekers2
    {

        /// <summary>
        /// Automation service from the constructor. It supplies TestMode, Flow, the mouse
        /// Controller and the step counter State, and it takes the activity and automation
        /// exceptions and the final result.
        /// </summary>
        private readonly IAutomation _automation;
        /// <summary>
        /// Logger taken from the dependencies. State8 and State9 write their test failures here as
        /// errors and also clear _passed.
        /// </summary>
        private readonly ILogger _logger;
        private bool _letsGo;
        /// <summary>
        /// True while the run should click correct answers. State1 sets it from TestMode at
        /// interaction 0, and State6, State8 and State9 read it.
        /// </summary>
        private bool answerCorrect = true;
        /// <summary>
        /// Cleared by a failed check in State8 or State9. State10 replaces it with the result of
        /// VerifyFlowAtEnd and posts that value.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Set by State8 at interaction 0 and never cleared in this class. Once a wrong-answer
        /// screen has been seen, State9 no longer reports reaching the correct-answer screen as a
        /// failure.
        /// </summary>
        private bool gotOneWrongAlready = false;
        /// <summary>
        /// Guards State10, so VerifyFlowAtEnd and PostFinalResult run on the first pass of
        /// interaction 5 only.
        /// </summary>
        private bool posted = false;
        /// <summary>
        /// Index into test_answers of the box that State6 clicks. It is set at State6 interaction 8
        /// and read at interaction 9.
        /// </summary>
        private int _answer = 0;
        /// <summary>
        /// Index of the box flagged correct. It is kept apart from _answer, so State8's retry can
        /// click the right box even after _answer was moved to a wrong one.
        /// </summary>
        private int _correctAnswer = 0;
        /// <summary>
        /// Reference time for the 500 ms gaps in ClickOnWatchTableAndHint. The constructor
        /// overwrites this initializer with the injected clock, so every difference is taken
        /// between two readings of _dateTime.
        /// </summary>
        private DateTime _startTime = DateTime.Now;
        /// <summary>
        /// Interaction number captured at the start of each state pass. It is -1 only until the
        /// first state method reads StateManager.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Injected clock. Every elapsed-time check in this class reads its Now.
        /// </summary>
        private readonly IDateTime _dateTime;
        /// <summary>
        /// Number of finished mouse releases on the watch table in step 0 of
        /// ClickOnWatchTableAndHint. It rises to 2 and then stays there.
        /// </summary>
        private int clickedWatchTableCount = 0;

        /// <summary>
        /// Stores the injected services and starts the clock first. Only after that does it
        /// register the activity with automation and fill the expected flow, which is the order the
        /// existing note below relies on.
        /// </summary>
        public Test_TimeSeekers2(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime) : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _dateTime = dateTime;
            // Resetting _startTime from the injected clock means the first difference against
            // _dateTime.Now compares two readings from the same source.
            _startTime = _dateTime.Now;
            // SetFlow below depends on the setup done here, and on DataSet from the base
            // constructor, being in place.
            _automation.SetupAutomation(this, true);

            SetFlow();
        }

        /// <summary>
        /// Introduction_State() is the starting point of the activity
        /// </summary>
        [StateAttribute(1)]
        public void State1()
        {
            // Once the automation asks to end, the state is left at once and the activity's own
            // state code is not run.
            if (_automation.CheckToEndActivity())
            {
                // This return comes before the interaction is read, so _currentInteraction keeps
                // the value from the previous pass.
                LetsGo();
                return;
            }

            // Faults raised by the switch below, or by the automation calls in it, land in the
            // outer catch. They are logged as automation errors, kept apart from activity errors.
            try
            {
                // The interaction is read before the base state runs, so the switch below acts on
                // the interaction this pass entered with, even if the base method moves
                // StateManager on.
                _currentInteraction = StateManager.Interaction;
                // Activity exceptions are caught and logged on their own, so the automation step
                // below still runs after the activity itself throws.
                try
                {
                    Introduction_State();
                }
                catch (Exception e)
                {
                    // State and interaction are read again from StateManager at this point. The
                    // log therefore shows where the base state stopped, not where this pass began.
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                // Only interaction 0 is acted on here. Every other interaction of the introduction
                // is left entirely to the base state.
                switch (_currentInteraction)
                {
                    case 0:
                        // VerifyFlow gets state 1 and interaction 0, which matches the "1.0" key
                        // that SetFlow adds for every dataset in both modes.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // The UtilBar is hidden so that it does not cover the sprites that are
                        // clicked later.
                        if (UtilBar.IsShowing == true)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            UtilBar.Disable();
                        }
                        // Any other test mode leaves answerCorrect at its default of true.
                        if (_automation.TestMode == TestModes.Correct)
                        { answerCorrect = true; }
                        else if (_automation.TestMode == TestModes.Incorrect)
                        { answerCorrect = false; }
                        break;
                    default: break;
                }
            }
            catch (Exception e)
            {
                // Uses StateManager's current values rather than _currentInteraction. If the base
                // state moved on before the fault, the log names the newer interaction.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// BackgroundKnowledge_State()
        /// </summary>
        [StateAttribute(2)]
        public void State2()
        {
            // The same early exit as State1: once the automation asks to end, LetsGo runs and this
            // screen is not driven.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // Captured before BackgroundKnowledge_State runs, so case 14 fires for the pass
                // that entered at 14, even if that pass leaves the interaction somewhere else.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    BackgroundKnowledge_State();
                }
                catch (Exception e)
                {
                    // The exception is logged and the pass goes on, so the switch still runs for a
                    // base screen that threw.
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Checks "2.0", which SetFlow adds only for datasets 5, 7, 17 to 19 and
                        // 39.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 14:
                        // Interaction 14 is where this screen waits for the move-on button.
                        OnMoveOnButton();
                        break;
                }
            }
            catch (Exception e)
            {
                // Reached only for faults outside the inner try, such as one raised by VerifyFlow
                // or OnMoveOnButton.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Table_State()
        /// </summary>
        [StateAttribute(3)]
        public void State3()
        {
            // Runs the table screen with no test action beyond what EmptyAutomationState does
            // itself.
            _automation.EmptyAutomationState(Table_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// HorizontalTable_State()
        /// </summary>
        [StateAttribute(11)]
        public void State11()
        {
            // The horizontal table screen, with no extra test action. Its key "11.0" is in every
            // dataset list except those for 11 to 15, 35 and 37.
            _automation.EmptyAutomationState(HorizontalTable_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// VerticalTable_State()
        /// </summary>
        [StateAttribute(12)]
        public void State12()
        {
            // The vertical table screen. Its key "12.0" appears only in the dataset lists that
            // leave out "11.0".
            _automation.EmptyAutomationState(VerticalTable_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Screenshot_State()
        /// </summary>
        [StateAttribute(4)]
        public void State4()
        {
            // The end check comes first, so a run that is stopping never reaches the move-on click
            // at interaction 2.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // Read before Screenshot_State, so the switch acts on the interaction this pass
                // began with.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    Screenshot_State();
                }
                catch (Exception e)
                {
                    // An activity fault is logged here and the switch still runs, so the move-on
                    // click can still happen on the same pass.
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Checks "4.0", which every dataset list in both modes contains.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        // Screenshot screen waits for move-on at interaction 2.
                        OnMoveOnButton();
                        break;
                }
            }
            catch (Exception e)
            {
                // Covers faults from VerifyFlow and OnMoveOnButton, which sit outside the inner
                // try.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// AskQuestionWithHint_State()
        /// </summary>
        [StateAttribute(5)]
        public void State5()
        {
            // The end check comes before the question screen runs, so no timer start or click
            // happens once the automation is ending.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // Cases 9 and 10 depend on this value being the interaction at entry. The timer
                // must be started by the pass that entered at 9 before the passes at 10 begin.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    AskQuestionWithHint_State();
                }
                catch (Exception e)
                {
                    // Logged and passed over, so a question screen that throws can still be driven
                    // through the watch table and hint clicks.
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Checks this state at interaction 0 against the flow built by SetFlow.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 9:
                        // Starts the 500 ms wait that ClickOnWatchTableAndHint needs before its
                        // first click at interaction 10.
                        _startTime = _dateTime.Now;
                        break;
                    case 10:
                        // Called again on every pass while the interaction stays at 10. Each call
                        // makes at most one press or one release, or moves the step counter on.
                        ClickOnWatchTableAndHint();
                        break;
                }
            }
            catch (Exception e)
            {
                // Faults from ClickOnWatchTableAndHint, including controller calls, are logged
                // here as automation errors.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Hint_State()
        /// </summary>
        [StateAttribute(6)]
        public void State6()
        {
            // The end check comes before the answer is chosen, so neither _answer nor
            // _correctAnswer changes on a pass that is ending.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // Cases 8 and 9 must see the interaction at entry. Otherwise a pass that enters at
                // 8 and is moved to 9 by Hint_State would click before choosing a box.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    Hint_State();
                }
                catch (Exception e)
                {
                    // An activity fault here does not stop the answer choice or the click below.
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        // Checks "6.0", which every dataset list in both modes contains.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 8:
                        {
                            // The last answer flagged IsCorrectAnswer wins, so _correctAnswer and
                            // _answer both hold the highest correct index.
                            for (int x = 0; x < test_answers.Length; x++)
                            {
                                if (test_answers[x].IsCorrectAnswer)
                                {
                                    // If no answer is flagged correct, neither field is written
                                    // here. Both keep whatever an earlier question or the initial
                                    // 0 left in them.
                                    _answer = x;
                                    _correctAnswer = x;
                                }
                            }
                            // Incorrect mode picks a deliberately wrong box: a correct index of 1
                            // becomes 2 and any other becomes 1 (0 → 1, 2 → 1). This needs at
                            // least three answers whenever index 1 is the correct one.
                            if (answerCorrect == false)
                            {
                                if (_answer == 1)
                                { _answer = 2; }
                                else
                                { _answer = 1; }
                            }
                            break;
                        }
                    case 9:
                        // A click takes two passes: the first press lands on the sprite and a
                        // later pass, still on this interaction, releases the button.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            // The release completes the click that the earlier pass started with
                            // ClickOnSprite.
                            _automation.Controller.ReleaseMouseButton();
                        }
                        else
                        {
                            // Clicks the box picked at interaction 8, which in Incorrect mode is
                            // the wrong one.
                            _automation.Controller.ClickOnSprite(test_answers[_answer].AnswerBox, true, 0);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Faults such as an out-of-range _answer in test_answers are caught here and
                // logged as automation errors.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// SelectAnswer_State()
        /// </summary>
        [StateAttribute(13)]
        public void State13()
        {
            // The end check comes first, so the check button is not pressed once the automation is
            // ending.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // Read before SelectAnswer_State, so case 2 matches the interaction at entry.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    SelectAnswer_State();
                }
                catch (Exception e)
                {
                    // Logged and passed over, so the check button is still pressed even if the
                    // screen code threw.
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        // Checks "13.0", the last key in every dataset list.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        // The first pass at interaction 2 presses and a later pass releases. Only
                        // after the release is the answer submitted with the check button.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            // This zero-argument release is the same form that State6 and State8
                            // use for their clicks.
                            _automation.Controller.ReleaseMouseButton();
                        }
                        else
                        {
                            // Presses the check button with the same press-then-release pattern
                            // across two passes.
                            _automation.Controller.ClickOnSprite(test_checkButton, true, 0);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Faults from the check-button click are logged here as automation errors.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// AskQuestionWithoutHint_State()
        /// </summary>
        [StateAttribute(7)]
        public void State7()
        {
            // The same early exit as the other interactive states: on the end request, LetsGo runs
            // and nothing else on this screen.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // The timer start at 7 and the clicks at 8 rely on this being the interaction at
                // entry.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    AskQuestionWithoutHint_State();
                }
                catch (Exception e)
                {
                    // An activity fault is logged and the timer start or clicks still follow.
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        // Checks "7.0", which every dataset list in both modes contains.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 7:
                        // Same timer start as State5, here for the click sequence at interaction
                        // 8.
                        _startTime = _dateTime.Now;
                        break;
                    case 8:
                        // This class only ever increments _automation.State. What this call does
                        // here depends on the value State holds when interaction 8 is reached, and
                        // on the clickedWatchTableCount left from State5.
                        ClickOnWatchTableAndHint();
                        break;
                }
            }
            catch (Exception e)
            {
                // Faults from the click sequence are logged as automation errors.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// IncorrectAnswer_State()
        /// </summary>
        [StateAttribute(8)]
        public void State8()
        {
            // The end check comes first, so neither gotOneWrongAlready nor _passed changes on a
            // pass that is ending.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Interaction 0 sets the flag and interaction 5 does the retry click, so each must
                // act on the interaction this pass began with.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    // Runs the wrong-answer screen before any check, so its own handling of the
                    // wrong answer happens first.
                    IncorrectAnswer_State();
                }
                catch (Exception e)
                {
                    // An activity fault does not stop the failure check or the retry click below.
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        // Checks "8.0", a key that SetFlow adds only in Incorrect mode.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Set before the mode check so that State9 accepts the correct-answer
                        // screen that follows this retry.
                        gotOneWrongAlready = true;
                        // In Correct mode every answer clicked is the right one, so reaching this
                        // screen fails the test.
                        if (answerCorrect == true)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - In the Wrong Answer state when you should be in the Correct Answer state.");
                            // Only this line and State9 clear _passed before State10. Once
                            // cleared, it stays false unless VerifyFlowAtEnd returns true.
                            _passed = false;
                        }
                        break;
                    case 5:
                        // The same two-pass click as State6, applied to the correct box chosen at
                        // State6 interaction 8.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            // Releasing completes the retry, which should lead to the
                            // correct-answer screen checked by State9.
                            _automation.Controller.ReleaseMouseButton();
                        }
                        else
                        {
                            // The retry always clicks the correct box, so Incorrect mode goes
                            // wrong once and then right, giving the 8.0 then 9.0 entries in the
                            // flow.
                            _automation.Controller.ClickOnSprite(test_answers[_correctAnswer].AnswerBox, true, 0);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Faults such as an out-of-range _correctAnswer are logged here as automation
                // errors.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// CorrectAnswer_State()
        /// </summary>
        [StateAttribute(9)]
        public void State9()
        {
            // The end check comes first, so the correct-answer failure check is skipped on a pass
            // that is ending.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Captured before CorrectAnswer_State, so the check below runs only for a pass
                // that entered at interaction 0.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    // The base correct-answer screen runs before the check that follows, and that
                    // check does not depend on it.
                    CorrectAnswer_State();
                }
                catch (Exception e)
                {
                    // An activity fault here still lets the pass-or-fail check run.
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        // Checks "9.0", which every dataset list in both modes contains.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // In Incorrect mode this screen is only valid after one wrong answer.
                        // Reaching it first means the deliberately wrong click was accepted.
                        if (answerCorrect == false && gotOneWrongAlready == false)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - In the Correct Answer state when you should be in the Wrong Answer state.");
                            _passed = false;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Faults from VerifyFlow or the logger are caught here and do not change _passed.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Finale_State()
        /// </summary>
        [StateAttribute(10)]
        public void State10()
        {
            // The end check comes first, so a run that is ending through LetsGo never posts a
            // result from this state.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Case 5 must match the interaction at entry, so the result is posted by the pass
                // that entered at 5.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    // The finale screen runs before the result is posted on the same pass.
                    Finale_State();
                }
                catch (Exception e)
                {
                    // A fault in the finale screen is logged but does not stop the result from
                    // being posted.
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        // Checks "10.0", which every dataset list in both modes contains.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 5:
                        // The result is posted only once. Later passes on this interaction just
                        // hand control back through AutomationLetsGo.
                        if (posted == false)
                        {
                            // The flow check at the end can turn an earlier pass into a fail, but
                            // an earlier fail stays in _passed and is passed in here.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            // posted is set before PostFinalResult. If that call throws, later
                            // passes still skip the post and go to AutomationLetsGo.
                            posted = true;
                            // Logs the outcome together with TestMode and DataSet, the two inputs
                            // SetFlow used to pick the expected list.
                            _logger.Info($"Final result: {_passed} " +
                                         $"TestMode: {_automation.TestMode} " +
                                         $"Dataset: {DataSet}");
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // A fault in VerifyFlowAtEnd is caught here before posted is set, so the next pass
                // at interaction 5 tries the post again.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Drives the watch table and hint with _automation.State as a small step counter. Step 0
        /// opens and then closes the watch table, step 1 presses the hint button, and step 2 does
        /// nothing more. Each click waits more than 500 ms after the last release or after
        /// _startTime was set.
        /// </summary>
        public void ClickOnWatchTableAndHint()
        {
            // Worked timeline with _startTime set at t=0. Passes before 500 ms do nothing. Around
            // 510 ms the border is pressed, the next pass releases it, the count becomes 1 and the
            // timer restarts. More than 500 ms later the close button is pressed and released, and
            // the count becomes 2. The next pass moves State to 1, and the hint is pressed more
            // than 500 ms after that second release.
            switch (_automation.State)
            {
            case 0:
                // clickedWatchTableCount counts completed releases: 0 means open the table, 1
                // means close it, and 2 moves on. It is never reset in this class, so a later call
                // that finds step 0 again skips straight to the hint.
                if (clickedWatchTableCount < 2)
                {

                    // Elapsed time since the last release, or since State5 or State7 set
                    // _startTime for this question.
                    TimeSpan _timeSpan = _dateTime.Now - _startTime;
                    // A press waits more than 500 ms after the last release. The release itself is
                    // not delayed, because IsProcessingClick is only checked inside this window,
                    // once it has passed.
                    if (_timeSpan.TotalMilliseconds > 500d)
                    {
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _logger.Info("***** Releasing mouse button to Enlarge the WatchTable *****");
                            _automation.Controller.ReleaseMouseButton(0, true);
                            // The count goes up on the release, not the press. It therefore holds
                            // the number of finished clicks, and a held press is always released
                            // before the next sprite is chosen.
                            clickedWatchTableCount++;
                            // The timer restarts on each release, so the next press waits another
                            // 500 ms.
                            _startTime = _dateTime.Now;
                            // Returning right after the release means the next press is judged on
                            // a later pass, against the freshly restarted timer.
                            return;
                        }
                        else
                        {
                            // The first press hits the screenshot border to enlarge the table, and
                            // the second hits its close button.
                            if (clickedWatchTableCount == 0)
                            {
                                _logger.Info("***** Pressing ScreenShot BorderHighlight *****");
                                // Only the press happens on this pass. The matching release comes
                                // on a later pass, once IsProcessingClick is seen inside the
                                // timing window.
                                _automation.Controller.ClickOnSprite(test_screenShot.BorderHighlight, true, 0);
                                return;
                            }
                            else
                            {
                                _logger.Info("***** Pressing Close Button *****");
                                // The close-button press follows the same pattern. Its release
                                // brings clickedWatchTableCount to 2, which ends step 0.
                                _automation.Controller.ClickOnSprite(test_screenShot.CloseButtonHighlight, true, 0);
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // The table has been opened and closed, so the next pass goes on to the hint
                    // button.
                    _automation.State += 1;
                }
                // Reached when 500 ms have not yet passed, or right after State moves to 1. No
                // click is made on such a pass.
                break;
            case 1:
                // Measured from the second watch-table release, so the hint press also waits more
                // than 500 ms after that release.
                TimeSpan elapsed = _dateTime.Now - _startTime;
                if (elapsed.TotalMilliseconds > 500d)
                {
                    if (_automation.Controller.IsProcessingClick)
                    {
                        _logger.Info("***** Releasing mouse button to Enlarge the WatchTable *****");
                        _automation.Controller.ReleaseMouseButton(0, true);
                        // Moving to step 2 after the hint release ends all further clicks from
                        // this method for this question.
                        _automation.State += 1;
                        // The restart is not read again by this method once State has reached 2.
                        _startTime = _dateTime.Now;
                        return;
                    }
                    else
                    {
                        _logger.Info("***** Pressing Hint Button *****");
                        // No return follows the press, so control reaches the break. The timer is
                        // not restarted on a press, so the release can follow on the very next
                        // pass.
                        _automation.Controller.ClickOnSprite(test_hintButton, true, 0);
                    }
                }
                // Any State value other than 0 or 1 matches no case and leaves the method without
                // a click.
                break;
            }
        }

        /// <summary>
        /// Builds the expected screen order for the current TestMode and DataSet. Each key is
        /// "state.interaction", so $"{1}.0" gives "1.0", and it is always paired with false. This
        /// runs from the constructor, so DataSet and TestMode must already be set by then. The
        /// DataSet ranges do not overlap, so each run adds at most one list. A DataSet outside 1 to
        /// 41, or any other test mode, adds nothing.
        /// </summary>
        private void SetFlow()
        {

            // In Correct mode the lists differ only in whether "2.0" is present and whether "11.0"
            // or "12.0" is used. Eight keys are in every list: 1, 3, 4, 6, 7, 9, 10 and 13, each
            // at interaction 0.
            if (_automation.TestMode == TestModes.Correct)
            {
                // Correct mode never expects 8.0, the wrong-answer screen.
                if (DataSet == 1 || DataSet == 2)
                {
                    // Datasets 1 and 2 get the nine-key list without "2.0", using the horizontal
                    // table "11.0".
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet == 3 || DataSet == 4)
                {
                    // Datasets 3 and 4 add exactly the same nine keys as datasets 1 and 2.
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                // Datasets 5, 7, 17 to 19 and 39 also expect state 2.0, the background knowledge
                // screen.
                if (DataSet == 5)
                {
                    // Dataset 5 gets ten keys, with "2.0" placed after "1.0".
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{2}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet == 6)
                {
                    // Dataset 6 repeats the nine-key horizontal list of datasets 1 to 4.
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet == 7)
                {
                    // Dataset 7 matches dataset 5, with the background screen included.
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{2}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet >= 8 && DataSet <= 10)
                {
                    // Datasets 8 to 10, counting both ends, use the nine-key horizontal list.
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                // Datasets 11 to 15, 35 and 37 expect 12.0, the vertical table, where the others
                // expect 11.0, the horizontal table.
                if (DataSet >= 11 && DataSet <= 15)
                {
                    // These datasets get nine keys, with "12.0" where datasets 1 to 10 have
                    // "11.0".
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{12}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet == 16)
                {
                    // Dataset 16 goes back to the nine-key horizontal list.
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet >= 17 && DataSet <= 19)
                {
                    // Datasets 17 to 19 take the ten-key list with "2.0", like datasets 5 and 7.
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{2}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet >= 20 && DataSet <= 34)
                {
                    // The widest range, 20 to 34, covers fifteen datasets that all share the
                    // nine-key horizontal list.
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet == 35)
                {
                    // Dataset 35 uses the vertical-table list of datasets 11 to 15.
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{12}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
               if (DataSet == 36)
                {
                    // Dataset 36 gets the nine-key horizontal list.
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
               if (DataSet == 37)
                {
                    // Dataset 37 again uses "12.0" in place of "11.0".
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{12}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet == 38)
                {
                    // Dataset 38 gets the nine-key horizontal list.
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);

                }
                if (DataSet == 39)
                {
                    // Dataset 39 is the last dataset that includes "2.0", giving ten keys.
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{2}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet == 40 || DataSet == 41)
                {
                    // Datasets 40 and 41 are the highest values that add any key in this mode.
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
            }

            // Incorrect mode expects the same lists as Correct mode, with 8.0 added between 7.0
            // and 9.0 because of the single wrong answer.
            if (_automation.TestMode == TestModes.Incorrect)
            {
                // Each Incorrect list has one key more than its Correct counterpart. That gives
                // ten keys here and eleven where "2.0" is also present.
                if (DataSet == 1 || DataSet == 2)
                {
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    // "8.0" matches the wrong-answer screen that State8 checks at interaction 0,
                    // reached after the wrong box clicked in State6.
                    _automation.Flow.Add($"{8}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet == 3 || DataSet == 4)
                {
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{8}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet == 5)
                {
                    // Dataset 5 gets eleven keys: the background screen plus the wrong-answer
                    // screen.
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{2}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{8}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet == 6)
                {
                    // Dataset 6 gets the ten-key horizontal list with "8.0".
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{8}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet == 7)
                {
                    // Dataset 7 gets the same eleven keys as dataset 5.
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{2}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{8}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet >= 8 && DataSet <= 10)
                {
                    // Datasets 8 to 10 get ten keys, with "11.0" as the table screen.
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{8}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);


                }
                if (DataSet >= 11 && DataSet <= 15)
                {
                    // Datasets 11 to 15 get ten keys, using the vertical table "12.0" along with
                    // "8.0".
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{8}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{12}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet == 16)
                {
                    // Dataset 16 gets the ten-key horizontal list.
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{8}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet >= 17 && DataSet <= 19)
                {
                    // Datasets 17 to 19 get eleven keys, with both "2.0" and "8.0".
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{2}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{8}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet >= 20 && DataSet <= 34)
                {
                    // Datasets 20 to 34 get the ten-key horizontal list with "8.0".
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{8}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet == 35)
                {
                    // Dataset 35 gets the vertical-table list with "8.0".
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{8}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{12}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet == 36)
                {
                    // Dataset 36 gets the ten-key horizontal list.
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{8}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet == 37)
                {
                    // Dataset 37 gets the vertical-table list with "8.0".
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{8}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{12}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet == 38)
                {
                    // Dataset 38 gets the ten-key horizontal list.
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{8}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);

                }
                if (DataSet == 39)
                {
                    // Dataset 39 gets eleven keys, with the background screen and the wrong-answer
                    // screen.
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{2}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{8}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);
                }
                if (DataSet == 40 || DataSet == 41)
                {
                    // Datasets 40 and 41 get the ten-key horizontal list. These are the highest
                    // DataSet values that add keys in Incorrect mode.
                    _automation.Flow.Add($"{1}.0", false);
                    _automation.Flow.Add($"{3}.0", false);
                    _automation.Flow.Add($"{4}.0", false);
                    _automation.Flow.Add($"{6}.0", false);
                    _automation.Flow.Add($"{7}.0", false);
                    _automation.Flow.Add($"{8}.0", false);
                    _automation.Flow.Add($"{9}.0", false);
                    _automation.Flow.Add($"{10}.0", false);
                    _automation.Flow.Add($"{11}.0", false);
                    _automation.Flow.Add($"{13}.0", false);

                }
            }
        }
    }
}
