/*
 * Runs the word-survivor activity automatically for testing by overriding each numbered state.
 * Each override lets the base state run first and then acts on the interaction that was current
 * when the tick began. A step counter on the automation object (_automation.State) orders clicks,
 * drags and waits within one interaction; the states, ClickHotspot and the audio and timer
 * handlers advance or reset it. The constructor fills the automation Flow with "state.0" keys
 * expected for the test mode, and states add keys as answers show which screens should appear.
 * VerifyFlowAtEnd folds those keys into _passed, while the feedback-sound, word-audio and rewards
 * checks clear it when the activity misbehaves.
 */
using System;
using Imagine.Activities.WordSurvivor;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Point = QuaviTix.Point;

namespace Imagine.Activities.Test_WordSurvivor
{
    /// <summary>
    /// Marked for the Pass, PassFail and Fail modes, though SetFlow and ClickAndMove also have
    /// branches for DataDriven and PassFail15Percent.
    /// </summary>
    [AutomationActivityTestAttribute]
    [AutomationMode(TestModes.Pass)]
    [AutomationMode(TestModes.PassFail)]
    [AutomationMode(TestModes.Fail)]
    internal class Test_WordSurvivor : WordSurvivor.WordSurvivor
    {
        /// <summary>
        /// Shared driver: its State property is the per-interaction step counter, Flow holds the
        /// expected state keys, and Controller performs the mouse presses, releases and drags.
        /// </summary>
        private readonly Automation.IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Set on the first tick of ActivityComplete interaction 1, so that path posts its result
        /// on one tick and later ticks go to AutomationLetsGo instead.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Counted up by a_Stopped and reset in State4 interaction 3; it is compared with
        /// Buttons.Length after all word buttons have been clicked.
        /// </summary>
        private int _wordsPlayed;
        /// <summary>
        /// The answer picked by the last ClickAndMove; Correct_Stopped and Incorrect_Stopped check
        /// the feedback sound against it.
        /// </summary>
        private bool _selectedCorrectAnswer;
        /// <summary>
        /// Recomputed on every ClickAndMove from the running correct ratio; State9 and State10 use
        /// it to judge whether the activity took the right branch.
        /// </summary>
        private bool _showRewardsScreen;
        /// <summary>
        /// Both counters change only for answers that were not forced, so the forced retry in
        /// State5 does not affect the ratio.
        /// </summary>
        private int _correctCount;
        private int _incorrectCount;
        /// <summary>
        /// Question index passed to GetAnswer in DataDriven mode; it advances on every DataDriven
        /// answer, right or wrong.
        /// </summary>
        private int _currentQuestion;
        /// <summary>
        /// Hotspot currently targeted by the State10 reward loop; it wraps back to 0 after the last
        /// hotspot.
        /// </summary>
        private int _rewardIndex;
        /// <summary>
        /// Number of questions that the DataDriven answer key marks correct, tallied once in
        /// State1.
        /// </summary>
        private int _dataDrivenCorrectCount;

        /// <summary>
        /// Reads and writes EndTest on the automation object; ClickHotspot sets it when a hotspot
        /// has only one of its two reward kinds.
        /// </summary>
        private bool _letsGo
        {
            get { return _automation.EndTest; }
            set { _automation.EndTest = value; }
        }

        /// <summary>
        /// Injected clock used to pace State10; _started takes its first value from DateTime.Now
        /// instead.
        /// </summary>
        private readonly IDateTime _datetime;
        /// <summary>
        /// Holds -1 until the first state tick stores the interaction.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true. The checks only ever set it to false, except VerifyFlowAtEnd, which
        /// replaces it with its own return value.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Press point of the current drag; it is passed by ref to WalkToPoint, which can move it
        /// along tick by tick.
        /// </summary>
        private Point _startingPoint;
        /// <summary>
        /// Time of the last paced action in State10; a new step runs only after 250 ms have passed
        /// since it.
        /// </summary>
        private DateTime _started = DateTime.Now;

        /// <summary>
        /// SetFlow runs after SetupAutomation, because it reads TestMode and DataSet and adds keys
        /// to _automation.Flow on the object that was just set up.
        /// </summary>
        public Test_WordSurvivor(ActivityDependencies dependencies, Automation.IAutomation auto, IDateTime datetime) : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _datetime = datetime;

            _automation.SetupAutomation(this, true);
            SetFlow();
        }

        #region State1 - Intro screen

        /// <summary>
        /// Every full state override below has the same shape: end early if the automation says so,
        /// run the base state, then switch on the captured interaction.
        /// </summary>
        [State(1)]
        public new void State1()
        {
            // When the automation asks to end, LetsGo runs in place of the state, and neither the
            // base logic nor any automation step runs on this tick.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // The interaction is captured before base runs, so the switch below acts on the
                // interaction this tick started in, even if the base state advances it.
                _currentInteraction = StateManager.Interaction;
                //activity is running it's logic
                try
                {
                    // The base state has its own try block, so its exceptions are logged as
                    // activity errors and the automation steps below still run.
                    base.State1();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                //this is only called before the interaction changes
                int i;
                double percent;
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // DataDriven mode works out from the answer key, in advance, which result
                        // screens should appear.
                        if (_automation.TestMode == TestModes.DataDriven)
                        {
                            // Answers are looked up by question index as a string: "0", "1" and so
                            // on.
                            for (i = 0; i < TotalQuestions; i++)
                            {
                                if (_automation.GetAnswer(i.ToString()))
                                {
                                    _dataDrivenCorrectCount++;
                                }
                            }

                            // A perfect answer key adds the "12.0" key, but only for dataset 1.
                            if (_dataDrivenCorrectCount == TotalQuestions)
                            {
                                if (DataSet == 1 && !_automation.Flow.ContainsKey(string.Format("{0}.0", 12)))
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 12), false);
                                }
                            }

                            // Both operands are cast, which avoids integer division. For example,
                            // 8 of 10 gives 0.8 and adds "10.0", while 7 of 10 gives 0.7 and adds
                            // "9.0". With zero questions the ratio is NaN, the comparison fails,
                            // and "9.0" is added.
                            percent = (Double) _dataDrivenCorrectCount/(Double) TotalQuestions;
                            if (percent >= .80)
                            {
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 10)))
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 10), false);
                                }
                            }
                            else
                            {
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 9)))
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 9), false);
                                }
                            }
                        }

                        break;
                }
                //All automation action should be done after the base.activity1 is called which should be the very last thing to do
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region State2 - Start Play

        /// <summary>
        /// Plays the opening by clicking Buttons[0], [1] and [2] in turn during interaction 5.
        /// </summary>
        [State(2)]
        public new void State2()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                //activity is running it's logic
                try
                {
                    base.State2();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                //this is only called before the interaction changes
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 5:
                        switch (_automation.State)
                        {
                            case 0:
                            case 1:
                            case 2:
                                // No click is made while audio is still playing, so each button
                                // waits for the previous sound to end.
                                if (!AudioManager.IsFinished)
                                {
                                    break;
                                }

                                // Each click takes two ticks. The first presses the button that
                                // the step numbers; the next, seeing the click in progress,
                                // releases it and moves to the next step. For example, step 0
                                // presses Buttons[0] and then becomes step 1.
                                if (!_automation.Controller.IsProcessingClick)
                                {
                                    int buttonIndex = _automation.State;
                                    _logger.Info(string.Format("Clicking on button: {0}", buttonIndex));
                                    _automation.Controller.ClickOnSprite(Buttons[buttonIndex]);
                                }
                                else
                                {
                                    _automation.Controller.ReleaseMouseButton(0);
                                    ++_automation.State;
                                }
                                break;

                            // After the third button, step 3 waits for any pending click to clear
                            // and then returns the step to 0 for the following states.
                            case 3:
                                if (_automation.Controller.IsProcessingClick)
                                {
                                    _automation.Controller.ReleaseMouseButton(0);
                                }
                                else
                                {
                                    _automation.State = 0; //reset for next state
                                }
                                break;
                        }
                        break;
                }
                //All automation action should be done after the base.activity1 is called which should be the very last thing to do
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region State3 - Instructional Audio

        /// <summary>
        /// Gives base.State3 with the current state and interaction to EmptyAutomationState; this
        /// class adds no steps of its own here.
        /// </summary>
        [State(3)]
        public new void State3()
        {
            _automation.EmptyAutomationState(base.State3, StateManager.State, StateManager.Interaction);
        }

        #endregion

        #region State4 - Word Select

        /// <summary>
        /// Clicks every word button, checks that each one's audio played, then answers by dragging
        /// a button to AnswerSpot.
        /// </summary>
        [State(4)]
        public new void State4()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                //activity is running it's logic
                try
                {
                    base.State4();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                //this is only called before the interaction changes
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // Handlers are wired here, before the clicks of interaction 5, so each word
                    // audio, button press and feedback sound is observed. Every handler removes
                    // itself after it fires once.
                    case 3:
                        _logger.Info("Setting up events");

                        foreach (IButtonSprite button in Buttons)
                        {
                            button.PressBegan += b_PressBegan;
                        }

                        foreach (IAudio audioButton in WordAudioArray)
                        {
                            audioButton.Started += a_Started;
                            audioButton.Stopped += a_Stopped;
                        }

                        Incorrect.Stopped += Incorrect_Stopped;
                        Correct.Stopped += Correct_Stopped;
                        _automation.State = 0;
                        _wordsPlayed = 0;
                        break;

                    case 5:
                        switch (_automation.State)
                        {
                            case 0:
                            case 1:
                            case 2:
                                // Steps 0 to 2 click the button whose index equals the step.
                                if (!_automation.Controller.IsProcessingClick)
                                {
                                    int buttonIndex = _automation.State;
                                    _logger.Info(string.Format("Clicking on button: {0}", buttonIndex));
                                    // Step -1 matches no case in this switch, so later ticks do
                                    // nothing here until a_Stopped runs after the word audio ends
                                    // and moves the step on.
                                    _automation.State = -1; //do this to not false your automation state  percing your states by trying to click on more than one button
                                    _automation.Controller.ClickOnSprite(Buttons[buttonIndex]);
                                }
                                else
                                {
                                    _automation.Controller.ReleaseMouseButton(0);
                                }
                                break;

                            // Step 3 is reached after three audio stops. It releases any pending
                            // click and then checks that one audio played per button.
                            case 3:
                                if (_automation.Controller.IsProcessingClick)
                                {
                                    _automation.Controller.ReleaseMouseButton(0);
                                }
                                else
                                {
                                    if (_wordsPlayed != Buttons.Length)
                                    {
                                        _logger.Error(string.Format("Failure: Audio did not play when button was clicked.  Played {0} should of played {1}",
                                                                    _wordsPlayed, Buttons.Length));
                                        _passed = false;
                                    }
                                    else
                                    {
                                        _logger.Info("All audio played");
                                    }
                                    _automation.State += 1;
                                }
                                break;

                            // Step 4 calls ClickAndMove on every tick: the first call presses the
                            // chosen button and later calls drag it to AnswerSpot.
                            case 4:
                                //Please do not use this for any activities that are meant to be correct off the bat
                                ClickAndMove();
                                break;
                        }
                        break;
                }
                //All automation action should be done after the base.activity1 is called which should be the very last thing to do
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region State5 - Word Guess

        /// <summary>
        /// Checks the retry screen after an answer and then drags the correct word.
        /// </summary>
        [State(5)]
        public new void State5()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                //activity is running it's logic
                try
                {
                    base.State5();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                //this is only called before the interaction changes
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // The step is reset at interaction 0 so that the gray-out check in
                        // interaction 3 runs first.
                        _automation.State = 0;
                        break;

                    case 3:
                        switch (_automation.State)
                        {
                            case 0:
                                // Only the correct button should remain active, so each other
                                // button that is not grayed logs an error and fails the test.
                                for (int i = 0; i < Buttons.Length; i++)
                                {
                                    if (i != CorrectButtonIndex && !Buttons[i].IsGrayed)
                                    {
                                        _passed = false;
                                        _logger.Error("Button not Grayed out when it should be");
                                    }
                                    else
                                    {
                                        _logger.Info("Button grayed out correctly - " + Buttons.Length);
                                    }
                                }

                                _automation.State += 1;
                                break;

                            case 1:
                                // forceCorrect drags the correct button and leaves the counters
                                // and the mode's answer choice alone, though _showRewardsScreen is
                                // still recomputed from the existing counts.
                                ClickAndMove(forceCorrect: true);
                                break;
                        }
                        break;
                }
                //All automation action should be done after the base.activity1 is called which should be the very last thing to do
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region State6 - Feedback Audio

        /// <summary>
        /// Gives base.State6 to EmptyAutomationState and adds no steps of its own.
        /// </summary>
        [State(6)]
        public new void State6()
        {
            _automation.EmptyAutomationState(base.State6, StateManager.State, StateManager.Interaction);
        }

        #endregion

        #region State7 - Results Screen

        [State(7)]
        public new void State7()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                //activity is running it's logic
                try
                {
                    base.State7();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                //this is only called before the interaction changes
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // For datasets above 1 with a first-try success, the last digit of the correct
                    // count decides whether "12.0" is expected. For example, 13 gives 3 and 28
                    // gives 8, which add the key, while 20 gives 0, which does not.
                    case 2:
                        if (DataSet > 1)
                        {
                            if (Test_correctOnFirstTry)
                            {
                                int lastDigit = NumQuestionsAnsweredCorrectly % 10;
                                if (lastDigit == 3 || lastDigit == 8)
                                {
                                    //pass
                                    if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 12)))
                                    {
                                        _automation.Flow.Add(string.Format("{0}.0", 12), false);
                                    }
                                }
                            }
                        }
                        break;
                }
                //All automation action should be done after the base.activity1 is called which should be the very last thing to do
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region State8 - Results Feedback

        [State(8)]
        public new void State8()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                //activity is running it's logic
                try
                {
                    base.State8();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                //this is only called before the interaction changes
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 2:
                        // DataDriven mode already set its result keys in State1, so this runs only
                        // for the other modes. For example, 4 of 5 correct gives 0.8 and adds
                        // "10.0"; the cast to double avoids integer division.
                        if (_automation.TestMode != TestModes.DataDriven)
                        {
                            double percent = (Double) NumQuestionsAnsweredCorrectly/TotalQuestions;
                            if (percent >= .80)
                            {
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 10)))
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 10), false);
                                }
                            }
                        }
                        break;
                }
                //All automation action should be done after the base.activity1 is called which should be the very last thing to do
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region State9 - Try Again Screen

        [State(9)]
        public new void State9()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                //activity is running it's logic
                try
                {
                    base.State9();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                //this is only called before the interaction changes
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 1:
                        // Reaching the try-again screen after the running ratio reached 80% means
                        // the rewards screen was skipped wrongly.
                        if (_showRewardsScreen)
                        {
                            _passed = false;
                            _logger.Error(string.Format("We SKIPPED rewards page when we should of seen it.  Correct: {0} - Incorrect: {1}",
                                                        _correctCount, _incorrectCount));
                        }
                        break;
                }
                //All automation action should be done after the base.activity1 is called which should be the very last thing to do
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region State10 - Rewards Intro

        [State(10)]
        public new void State10()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                //activity is running it's logic
                try
                {
                    base.State10();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                //this is only called before the interaction changes
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // The opposite check to State9: reaching the rewards intro with a ratio
                        // below 80% is a failure.
                        if (!_showRewardsScreen)
                        {
                            _passed = false;
                            _logger.Error(string.Format("We made it into the rewards pages when we should NOT of.  Correct: {0} - Incorrect: {1}",
                                                        _correctCount, _incorrectCount));
                        }
                        // Step 0 starts the hotspot loop of interaction 4.
                        _automation.State = 0;
                        break;

                    case 2:
                        _rewardIndex = 0;
                        break;

                    // The timer is hooked only when rewards are expected. Its handler jumps the
                    // step to 100, which ends the hotspot loop.
                    case 3:
                        if (_showRewardsScreen)
                        {
                            RewardTimer.ActivityTimerEventHandler += RewardTimer_ActivityTimerEventHandler;
                        }
                        break;

                    case 4:
                        // Pacing: nothing runs until 250 ms have passed since _started, which is
                        // reset after each click and each release.
                        if ((_datetime.Now - _started).TotalMilliseconds < 250)
                        {
                            break;
                        }

                        switch (_automation.State)
                        {
                            // ClickHotspot leaves step -1 after a click. This releases the mouse,
                            // restarts the pacing clock and moves on to the index-advance step.
                            case -1:
                                _automation.Controller.ReleaseMouseButton(0);
                                _started = _datetime.Now;
                                _automation.State = 1;
                                break;

                            // A hotspot that is not clickable is skipped straight to step 1
                            // without any click.
                            case 0:
                                if (RewardHotSpots[_rewardIndex].HotSpot.IsClickable)
                                {
                                    ClickHotspot(_rewardIndex);
                                    _started = _datetime.Now;
                                }
                                else
                                {
                                    _logger.Info(string.Format("Hotspot {0} not ciickable.. skipping", _rewardIndex));
                                    _automation.State += 1;
                                }
                                break;

                            // The index wraps around. With 3 hotspots, index 2 goes back to 0 and
                            // any other index goes up by one, so the loop keeps clicking until the
                            // timer sets step 100.
                            case 1:
                                if (_rewardIndex >= RewardHotSpots.Count - 1)
                                {
                                    _rewardIndex = 0;
                                }
                                else
                                {
                                    _rewardIndex++;
                                }
                                _automation.State = 0;
                                break;

                            // Steps 100 to 103 run one per tick: release the mouse and verify the
                            // flow, log the totals, post the result, then call AutomationLetsGo.
                            // Step 103 does not advance, so AutomationLetsGo repeats on every
                            // later tick.
                            case 100:
                                if (_automation.Controller.IsMouseButtonPressed(0))
                                {
                                    _automation.Controller.ReleaseMouseButton(0);
                                }

                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                ++_automation.State;
                                break;

                            case 101:
                                _logger.Info(string.Format("Final Result: {0} Dataset: {1} TestMode: {2}", _passed, DataSet, _automation.TestMode));
                                _logger.Info(string.Format("Total Question Count = {0}, Total Correct = {1}, Total Incorrect = {2}",
                                                            TotalQuestions, NumQuestionsAnsweredCorrectly,
                                                            NumQuestionsAnsweredIncorrectly));
                                ++_automation.State;
                                break;

                            case 102:
                                _automation.PostFinalResult(_passed);
                                ++_automation.State;
                                break;

                            case 103:
                                _automation.AutomationLetsGo(this);
                                break;
                        }
                        break;

                    case 5:
                        LetsGo();
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region State12 - 12th State

        /// <summary>
        /// Gives base.State12 to EmptyAutomationState and adds no steps of its own.
        /// </summary>
        [State(12)]
        public new void State12()
        {
            _automation.EmptyAutomationState(base.State12, StateManager.State, StateManager.Interaction);
        }

        #endregion

        #region State13 - Activity Complete

        /// <summary>
        /// Posts the final result when the activity ends without going through the rewards loop.
        /// </summary>
        [State(13)]
        public new void ActivityComplete()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                //activity is running it's logic
                try
                {
                    base.ActivityComplete();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                //this is only called before the interaction changes
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 1:
                        // The first tick of interaction 1 verifies the flow, logs and posts the
                        // result; every later tick calls AutomationLetsGo.
                        if (!_posted)
                        {
                            _posted = true;

                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _logger.Info(string.Format("Final Result: {0} Dataset: {1} TestMode: {2}", _passed, DataSet, _automation.TestMode));
                            _logger.Info(string.Format("Total Question Count = {0}, Total Correct = {1}, Total Incorrect = {2}",
                                            TotalQuestions, NumQuestionsAnsweredCorrectly,
                                            NumQuestionsAnsweredIncorrectly));
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
                //All automation action should be done after the base.activity1 is called which should be the very last thing to do
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region Rewards screen state

        /// <summary>
        /// Only runs the base rewards screen, until interaction 43, where each tick calls
        /// AutomationLetsGo.
        /// </summary>
        [State(-9999)]
        public new void RewardScreenState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                //activity is running it's logic
                try
                {
                    base.RewardScreenState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                //this is only called before the interaction changes
                switch (_currentInteraction)
                {
                    case 43:
                        _automation.AutomationLetsGo(this);
                        break;
                }
                //All automation action should be done after the base.activity1 is called which should be the very last thing to do
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        /// <summary>
        /// Clicks one reward hotspot for the State10 loop and leaves the step at -1, so the next
        /// paced tick releases the mouse.
        /// </summary>
        private void ClickHotspot(int index)
        {
            // A hotspot with neither audio nor animation rewards is skipped by advancing the step
            // without a click; in State10 this moves step 0 to 1.
            if (RewardHotSpots == null || RewardHotSpots[index] == null ||
                RewardHotSpots[index].AudioRewards == null && RewardHotSpots[index].AnimationRewards == null)
            {
                _automation.State += 1;
                _logger.Info("Audio and IGraphic are null");
                return;
            }

            // Both-null was handled above, so reaching this means exactly one reward kind is
            // missing. The test is marked failed and EndTest is set, but the click below still
            // happens.
            if (RewardHotSpots == null || RewardHotSpots[index] == null || RewardHotSpots[index].AudioRewards == null ||
                RewardHotSpots[index].AnimationRewards == null)
            {
                _passed = false;
                _letsGo = true;
                _logger.Info("Audio OR IGraphic is null.  Values in both are required.");
                int count = 0;
                for (int i = 0; i < RewardHotSpots.Count; i++)
                {
                    RewardHotSpot hotspot = RewardHotSpots[i];
                    if (hotspot.AudioRewards != null)
                    {
                        count += hotspot.AudioRewards.Count;
                    }
                }

                if (RewardHotSpots[index] != null && RewardHotSpots[index].AudioRewards != null && RewardHotSpots.Count == count)
                {
                    _logger.Error(string.Format("The number of reward audios is not at least the amount of reward hotspots. {1} != {0}",
                                                RewardHotSpots.Count, count));
                }
            }

            RewardHotSpot spot = RewardHotSpots[index];
            if (spot != null)
            {
                _logger.Info(string.Format("Click hotspot at : {0}  AutomationState: {1} MediaName: {2}", spot.HotSpot.Location,
                                            _automation.State, spot.HotSpot.MediaName));
                // The step is set before the clickable check. An unclickable hotspot therefore
                // goes from -1 to 0 rather than to the release step.
                _automation.State = -1;
                if (spot.HotSpot.IsClickable)
                {
                    _automation.Controller.ClickOnSprite(spot.HotSpot, false);
                }
                else
                {
                    _logger.Info("Hotspot disabled.  Skipping");
                    _automation.State += 1;
                }
            }
        }

        /// <summary>
        /// Answers in two phases keyed on IsProcessingClick. With no click in progress, it picks a
        /// button, updates the counters and presses it; while the click is held, each call drags
        /// toward the center of AnswerSpot and releases once WalkToPoint reports arrival.
        /// </summary>
        private void ClickAndMove(bool forceCorrect = false)
        {
            if (!_automation.Controller.IsProcessingClick)
            {
                // The pick starts at the correct button and is moved off it below if the mode
                // chooses a wrong answer.
                int buttonIndex = CorrectButtonIndex;
                _selectedCorrectAnswer = true;

                if (!forceCorrect)
                {
                    switch (_automation.TestMode)
                    {
                        case TestModes.Fail:
                            _selectedCorrectAnswer = false;
                            break;

                        case TestModes.Pass:
                            _selectedCorrectAnswer = true;
                            break;

                        case TestModes.PassFail15Percent:
                            break;

                        case TestModes.PassFail:
                            // The answer is wrong only once the correct count equals DataSet mod
                            // 23. For example, with dataset 5 the first five answers are right,
                            // and then the count stays at 5, so every later answer is wrong.
                            // Datasets 0 and 23 answer wrong from the start.
                            _selectedCorrectAnswer = DataSet%(23) != _correctCount;
                            break;

                        case TestModes.DataDriven:
                            // The answer key decides the choice, and a wrong answer adds "5.0",
                            // the key for the retry state, to the expected flow.
                            if (_automation.GetAnswer(_currentQuestion.ToString()))
                            {
                                _selectedCorrectAnswer = true;
                                _currentQuestion++;
                            }
                            else
                            {
                                _selectedCorrectAnswer = false;
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 5)))
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 5), false);
                                }
                                _currentQuestion++;
                            }
                            break;
                    }
                }

                if (!_selectedCorrectAnswer && !forceCorrect)
                {
                    // A wrong pick uses a neighbouring button: index 0 becomes 1, and any other
                    // index goes down by one, so a correct index of 2 gives 1.
                    if (CorrectButtonIndex == 0)
                    {
                        buttonIndex += 1;
                    }
                    else
                    {
                        buttonIndex -= 1;
                    }
                }

                if (!forceCorrect)
                {
                    if (_selectedCorrectAnswer)
                    {
                        ++_correctCount;
                    }
                    else
                    {
                        ++_incorrectCount;
                    }
                }

                int totalCount = _correctCount + _incorrectCount;
                // The totalCount check keeps the ratio defined before any answer is counted. For
                // example, 4 correct of 5 gives 0.8 and shows rewards, while 3 of 4 gives 0.75 and
                // does not.
                if (totalCount > 0 && ((float) _correctCount/(float) (totalCount)) >= .80)
                {
                    _showRewardsScreen = true;
                }
                else
                {
                    _showRewardsScreen = false;
                }

                // The press point is the button's center. For example, ScreenX 100 with Width 60
                // gives x = 130.
                _startingPoint = new Point(Buttons[buttonIndex].ScreenX + Buttons[buttonIndex].Width/2d,
                                              Buttons[buttonIndex].ScreenY + Buttons[buttonIndex].Height/2d);
                _automation.Controller.ClickOnSprite(Buttons[buttonIndex]);
            }
            else
            {
                if (_automation.Controller.WalkToPoint(ref _startingPoint,
                                                       new Point(AnswerSpot.ScreenX + AnswerSpot.Width/2d,
                                                                 AnswerSpot.ScreenY + AnswerSpot.Height/2d)))
                {
                    _automation.Controller.ReleaseMouseButton(0);
                }
            }
        }

        /// <summary>
        /// Fires once: it detaches itself and jumps the State10 step to 100, which leaves the
        /// hotspot loop and starts the finishing steps.
        /// </summary>
        private void RewardTimer_ActivityTimerEventHandler(object sender, ActivityTimerEventArgs e)
        {
            _automation.State = 100;
            RewardTimer.ActivityTimerEventHandler -= RewardTimer_ActivityTimerEventHandler;
        }

        /// <summary>
        /// Builds the expected flow. Keys 1, 2, 3, 4 and 13 are always added, and further keys
        /// depend on the test mode; a mode with no branch here, such as PassFail15Percent, keeps
        /// only the base keys.
        /// </summary>
        private void SetFlow()
        {
            _automation.Flow.Add(string.Format("{0}.0", 1), false);
            _automation.Flow.Add(string.Format("{0}.0", 2), false);
            _automation.Flow.Add(string.Format("{0}.0", 3), false);
            _automation.Flow.Add(string.Format("{0}.0", 4), false);
            _automation.Flow.Add(string.Format("{0}.0", 13), false);

            if (_automation.TestMode == TestModes.DataDriven)
            {
                _automation.Flow.Add(string.Format("{0}.0", 6), false);
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
                _automation.Flow.Add(string.Format("{0}.0", 8), false);
            }

            if (_automation.TestMode == TestModes.Pass)
            {
                _automation.Flow.Add(string.Format("{0}.0", 6), false);
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
                _automation.Flow.Add(string.Format("{0}.0", 8), false);
                _automation.Flow.Add(string.Format("{0}.0", 12), false);
            }

            if (_automation.TestMode == TestModes.Fail)
            {
                _automation.Flow.Add(string.Format("{0}.0", 5), false);
                _automation.Flow.Add(string.Format("{0}.0", 6), false);
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
                _automation.Flow.Add(string.Format("{0}.0", 8), false);
                _automation.Flow.Add(string.Format("{0}.0", 9), false);
            }

            if (_automation.TestMode == TestModes.PassFail)
            {
                _automation.Flow.Add(string.Format("{0}.0", 6), false);
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
                _automation.Flow.Add(string.Format("{0}.0", 8), false);

                // PassFail datasets in this list expect both the retry state (5) and the try-again
                // state (9). For example, dataset 5 adds both keys, dataset 7 matches the next
                // list and adds only 5, and dataset 12 adds neither.
                if (DataSet <= 6 || DataSet == 13 || (DataSet >= 23 && DataSet <= 35) || DataSet == 38 || DataSet == 39 || DataSet == 46)
                {
                    _automation.Flow.Add(string.Format("{0}.0", 5), false);
                    _automation.Flow.Add(string.Format("{0}.0", 9), false);
                }

                if (DataSet == 7 || DataSet == 8 || DataSet == 10 || DataSet == 11 || DataSet == 15 || DataSet == 17 || DataSet == 18 ||
                    DataSet == 21 || DataSet == 36 || DataSet == 37 || DataSet == 40)
                {
                    _automation.Flow.Add(string.Format("{0}.0", 5), false);
                }
            }
        }

        /// <summary>
        /// Runs once per word audio, since it detaches itself. It counts the play and then calls
        /// PreviousState before adding one to the step; this is what takes State4 off the -1 that
        /// its word click set.
        /// </summary>
        private void a_Stopped(object sender, AudioEventArgs e)
        {
            e.Audio.Stopped -= a_Stopped;
            _wordsPlayed++;
            _automation.PreviousState();
            _automation.State += 1;
            if (_automation.Verbose)
            {
                _logger.Info(string.Format("Automation State: {1}  Audio Played: {0}", (e.Audio).AudioName, _automation.State));
            }
        }

        /// <summary>
        /// Only detaches itself and records nothing.
        /// </summary>
        private void a_Started(object sender, AudioEventArgs e)
        {
            e.Audio.Started -= a_Started;
        }

        /// <summary>
        /// Only detaches itself. The sender is cast with "as", so a sender that is not a button
        /// sprite is ignored.
        /// </summary>
        private void b_PressBegan(object sender, PressEventArgs e)
        {
            var button = sender as IButtonSprite;
            if (button != null)
            {
                button.PressBegan -= b_PressBegan;
            }
        }

        /// <summary>
        /// Detaches after one playback, so it checks only the first correct sound heard. That sound
        /// fails the test if the last pick was wrong.
        /// </summary>
        private void Correct_Stopped(object sender, AudioEventArgs e)
        {
            e.Audio.Stopped -= Correct_Stopped;
            if (!_selectedCorrectAnswer)
            {
                _logger.Error("Wrong sound played.  The correct sound played for the incorrect answer");
                _passed = false;
            }
            else
            {
                _logger.Info("Correct sound played for the correct answer");
            }
        }

        /// <summary>
        /// The mirror of Correct_Stopped: the first incorrect sound fails the test if the last pick
        /// was right.
        /// </summary>
        private void Incorrect_Stopped(object sender, AudioEventArgs e)
        {
            e.Audio.Stopped -= Incorrect_Stopped;
            if (_selectedCorrectAnswer)
            {
                _logger.Error("Wrong sound played.  The incorrect sound played for the correct answer");
                _passed = false;
            }
            else
            {
                _logger.Info("Incorrect sound played for the incorrect answer");
            }
        }
    }
}
