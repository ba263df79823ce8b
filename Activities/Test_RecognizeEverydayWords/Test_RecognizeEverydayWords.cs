/*
 * Runs the everyday-words activity under test automation by hiding each state handler of the
 * activity class, calling the base handler first and then acting on selected interaction numbers.
 * On question interactions it picks the right or a wrong picture according to the test mode and
 * data set and clicks it. In the mini-game states it clicks game sprites, and it adds the states
 * it expects to visit to the automation's Flow dictionary. State1 fixes the mixed-mode quota
 * before any question runs in State3, and State3 tallies the correct answers it chose. State6
 * compares that tally with the activity's mastered-word count, and State7 checks the flow, logs,
 * and posts a single pass/fail result.
 */
using System;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Automation;
using Imagine.Interface.Factory;
using Imagine.Activities.RecognizeEverydayWords;

namespace Imagine.Activities.Test_RecognizeEverydayWords
{
    /// <summary>
    /// Registers the class as an automation activity test that is enabled in pass, mixed and fail
    /// modes. The state methods below also contain branches for random mode, which reads its
    /// per-question answers from GetAnswer.
    /// </summary>
    [AutomationModeAttribute(TestModes.PassMode, true)]
    [AutomationModeAttribute(TestModes.MixedMode, true)]
    [AutomationModeAttribute(TestModes.FailMode, true)]
    [AutomationActivityTest]
    public class Test_RecognizeEverydayWords : RecognizeEverydayWords.RecognizeEverydayWords
    {
        /// <summary>
        /// Automation service passed to the constructor. Every state uses it for the test mode, the
        /// Flow dictionary of expected states, the mouse controller, error logging and result
        /// posting.
        /// </summary>
        private readonly IAutomation _automation;
        /// <summary>
        /// Taken from the activity dependencies; it writes the debug lines and the failure message
        /// for the tries check.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Index into test_targetBoxes of the sprite that the next click interaction presses. A
        /// choosing interaction sets it and a later interaction reads it. In State3, 0 is the
        /// picture this code counts as correct and 1 is the one it counts as wrong.
        /// </summary>
        private int answerIndex = 0;
        /// <summary>
        /// Number of questions the automation chose to answer correctly. State6 compares it with
        /// test_masteredWords, so it must go up exactly once for each correct choice.
        /// </summary>
        private int earnedTries = 0;
        /// <summary>
        /// Position in the five-step cycle of bean bag targets clicked in State11; it runs 0 to 4
        /// and then starts again at 0.
        /// </summary>
        private int beanBagTarget = 0;
        /// <summary>
        /// How many questions mixed mode answers correctly before it switches to wrong answers.
        /// Only State1 sets it, and only in mixed mode, so in the other modes it stays 0.
        /// </summary>
        private int mixedExpectedCorrect = 0;
        /// <summary>
        /// Correct answers already used from the mixed-mode quota; it only grows, so once it
        /// reaches the quota every later quota check fails.
        /// </summary>
        private int mixedCurrentCorrectCount = 0;
        /// <summary>
        /// Index of the next point in test_milkLocs that State41 clicks.
        /// </summary>
        private int milkBottles = 0;
        /// <summary>
        /// Becomes true after State7 has stepped through verify, log and post; from then on State7
        /// only hands control back through AutomationLetsGo, so the result is posted at most once.
        /// </summary>
        private bool posted;
        /// <summary>
        /// Question counter, raised once per question at State3 interaction 4. Random mode passes
        /// it as a string to GetAnswer to get that question's scripted outcome.
        /// </summary>
        private int _questionNum;

        /// <summary>
        /// Passes the activity dependencies and progress-dots factory to the base activity, then
        /// attaches the automation.
        /// </summary>
        public Test_RecognizeEverydayWords(ActivityDependencies dependencies, IAutomation auto, IProgressDotsFactory progressDotsFactory)
            : base(dependencies, progressDotsFactory)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            // SetupAutomation receives this instance before SetFlow runs, so the expected flow is
            // built on an automation object that is already set up for this activity.
            _automation.SetupAutomation(this, true);
            SetFlow();
        }

        /// <summary>
        /// Interaction number captured at the start of each state call, before the base handler
        /// runs. The switch therefore acts on the interaction the call began in, even if the base
        /// handler moves StateManager on.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Overall test verdict. It starts true, State6 clears it on a tries mismatch, and in
        /// State7 it is passed through VerifyFlowAtEnd before posting.
        /// </summary>
        private bool _passed = true;

        /// <summary>
        /// Opening state: besides running the base logic, it records the flow check and, in mixed
        /// mode, derives how many questions to answer correctly from DataSet.
        /// </summary>
        [State(1)]
        public new void State1()
        {
            // Each full state wrapper first asks whether the automation wants to stop. If so it
            // calls LetsGo and returns without running the base handler or any test action.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // Stored before the base call; see the field above for why the switch must not
                // read StateManager.Interaction afterwards.
                _currentInteraction = StateManager.Interaction;

                // The inner try keeps an exception in the activity's own code from skipping the
                // automation step. Such exceptions are logged as activity errors, while those in
                // the test code reach the outer catch as automation errors.
                try
                {
                    base.State1();
                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Interaction 0 is the entry of each state; this reports the current state
                        // to the automation's flow check, whose keys are built as the state number
                        // plus ".0".
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (_automation.TestMode == TestModes.MixedMode)
                        {
                            // Worked values: odd data sets below 4 give themselves (1 gives 1, 3
                            // gives 3), odd ones from 5 to 25 give 1 (7 gives 1), and odd ones
                            // from 27 to 49 give 3. Even ones below 5 give themselves (2 gives 2,
                            // 4 gives 4), even ones from 6 to 24 give 2, and even ones from 26 to
                            // 50 give 4.
                            if (DataSet < 51)
                            {
                                if (DataSet % 2 != 0)
                                {
                                    if (DataSet < 4)
                                    {
                                        mixedExpectedCorrect = DataSet;
                                    }
                                    else if (DataSet > 4 && DataSet < 26)
                                    {
                                        mixedExpectedCorrect = 1;
                                    }
                                    else if (DataSet > 26 && DataSet < 50)
                                    {
                                        mixedExpectedCorrect = 3;
                                    }
                                }
                                else
                                {
                                    if (DataSet < 5)
                                    {
                                        mixedExpectedCorrect = DataSet;
                                    }
                                    else if (DataSet > 5 && DataSet < 25)
                                    {
                                        mixedExpectedCorrect = 2;
                                    }
                                    else if (DataSet > 25 && DataSet < 51)
                                    {
                                        mixedExpectedCorrect = 4;
                                    }
                                }
                            }
                            else
                            {
                                // Data sets above 50 take the quota straight from the number, for
                                // example 55 gives 5 and 60 gives 10 correct answers.
                                mixedExpectedCorrect = DataSet - 50;
                            }
                        }

                        break;
                    default:
                        break;
                }
            }
            catch (Exception exception)
            {
                // Reports failures in the test code itself, together with the live state and
                // interaction, without stopping the activity.
                _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// No test actions here; EmptyAutomationState receives the base handler as a delegate
        /// together with the current state and interaction, so the activity logic runs under the
        /// automation wrapper.
        /// </summary>
        [State(2)]
        public new void State2()
        {
            _automation.EmptyAutomationState(base.State2, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Question state. Interaction 4 counts the question and adds the chosen mini-game's states
        /// to the expected flow, interaction 5 decides right or wrong, and interaction 6 clicks the
        /// chosen picture.
        /// </summary>
        [State(3)]
        public new void State3()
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
                    base.State3();
                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 4:
                        // Raised before the mode checks, so interaction 5 of the same question
                        // passes the same number to GetAnswer.
                        _questionNum += 1;
                        
                        // test_gameSelector picks the mini-game. Selector 0 expects states 10 and
                        // 11, 1 expects 20 and 21, 2 expects 30 and 31, 3 expects 40 and 41, and 4
                        // expects 50 and 51.
                        if (test_gameSelector == 0)
                        {
                            // For selector 0 the game states are expected in every mode except
                            // fail mode. In random mode they are expected only when this question
                            // is scripted as correct.
                            if (_automation.TestMode != TestModes.FailMode)
                            {
                                if (_automation.TestMode == TestModes.RandomMode)
                                {
                                    if (_automation.GetAnswer(_questionNum.ToString()) == true)
                                    {
                                        // Each Add is guarded by ContainsKey because the same game
                                        // can be chosen on several questions, and a second Add of
                                        // an existing dictionary key would throw.
                                        if (_automation.Flow.ContainsKey(string.Format("{0}.0", 10)) == false)
                                        {
                                            _automation.Flow.Add(string.Format("{0}.0", 10), false);
                                        }

                                        if (_automation.Flow.ContainsKey(string.Format("{0}.0", 11)) == false)
                                        {
                                            _automation.Flow.Add(string.Format("{0}.0", 11), false);
                                        }
                                    }
                                }
                                else
                                {
                                    // Pass and mixed modes reach this branch and always expect the
                                    // selector-0 game.
                                    if (_automation.Flow.ContainsKey(string.Format("{0}.0", 10)) == false)
                                    {
                                        _automation.Flow.Add(string.Format("{0}.0", 10), false);
                                    }

                                    if (_automation.Flow.ContainsKey(string.Format("{0}.0", 11)) == false)
                                    {
                                        _automation.Flow.Add(string.Format("{0}.0", 11), false);
                                    }
                                }
                            }
                        }
                        else if (test_gameSelector == 1)
                        {
                            // For selectors 1 to 4, pass mode and mixed mode always add the game's
                            // two states, random mode adds them only for a question scripted as
                            // correct, and fail mode adds nothing.
                            if (_automation.TestMode == TestModes.PassMode)
                            {
                                if (_automation.Flow.ContainsKey(string.Format("{0}.0", 20)) == false)
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 20), false);
                                }

                                if (_automation.Flow.ContainsKey(string.Format("{0}.0", 21)) == false)
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 21), false);
                                }
                            }

                            // Same check as in interaction 5, which keeps the expected game states
                            // in step with the answer that will be given for this question number.
                            if (_automation.TestMode == TestModes.RandomMode)
                            {
                                if (_automation.GetAnswer(_questionNum.ToString()) == true)
                                {
                                    if (_automation.Flow.ContainsKey(string.Format("{0}.0", 20)) == false)
                                    {
                                        _automation.Flow.Add(string.Format("{0}.0", 20), false);
                                    }

                                    if (_automation.Flow.ContainsKey(string.Format("{0}.0", 21)) == false)
                                    {
                                        _automation.Flow.Add(string.Format("{0}.0", 21), false);
                                    }
                                }
                            }

                            if (_automation.TestMode == TestModes.MixedMode)
                            {
                                if (_automation.Flow.ContainsKey(string.Format("{0}.0", 20)) == false)
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 20), false);
                                }

                                if (_automation.Flow.ContainsKey(string.Format("{0}.0", 21)) == false)
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 21), false);
                                }
                            }
                        }
                        else if (test_gameSelector == 2)
                        {
                            // Selector 2 follows the same three mode checks as selector 1, using
                            // the state pair 30 and 31.
                            if (_automation.TestMode == TestModes.PassMode)
                            {
                                if (_automation.Flow.ContainsKey(string.Format("{0}.0", 30)) == false)
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 30), false);
                                }

                                if (_automation.Flow.ContainsKey(string.Format("{0}.0", 31)) == false)
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 31), false);
                                }
                            }

                            if (_automation.TestMode == TestModes.RandomMode)
                            {
                                if (_automation.GetAnswer(_questionNum.ToString()) == true)
                                {
                                    if (_automation.Flow.ContainsKey(string.Format("{0}.0", 30)) == false)
                                    {
                                        _automation.Flow.Add(string.Format("{0}.0", 30), false);
                                    }

                                    if (_automation.Flow.ContainsKey(string.Format("{0}.0", 31)) == false)
                                    {
                                        _automation.Flow.Add(string.Format("{0}.0", 31), false);
                                    }
                                }
                            }

                            if (_automation.TestMode == TestModes.MixedMode)
                            {
                                if (_automation.Flow.ContainsKey(string.Format("{0}.0", 30)) == false)
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 30), false);
                                }

                                if (_automation.Flow.ContainsKey(string.Format("{0}.0", 31)) == false)
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 31), false);
                                }
                            }
                        }
                        else if (test_gameSelector == 3)
                        {
                            // Selector 3 follows the same three mode checks, using the state pair
                            // 40 and 41.
                            if (_automation.TestMode == TestModes.PassMode)
                            {
                                if (_automation.Flow.ContainsKey(string.Format("{0}.0", 40)) == false)
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 40), false);
                                }

                                if (_automation.Flow.ContainsKey(string.Format("{0}.0", 41)) == false)
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 41), false);
                                }
                            }

                            if (_automation.TestMode == TestModes.RandomMode)
                            {
                                if (_automation.GetAnswer(_questionNum.ToString()) == true)
                                {
                                    if (_automation.Flow.ContainsKey(string.Format("{0}.0", 40)) == false)
                                    {
                                        _automation.Flow.Add(string.Format("{0}.0", 40), false);
                                    }

                                    if (_automation.Flow.ContainsKey(string.Format("{0}.0", 41)) == false)
                                    {
                                        _automation.Flow.Add(string.Format("{0}.0", 41), false);
                                    }
                                }
                            }

                            if (_automation.TestMode == TestModes.MixedMode)
                            {
                                if (_automation.Flow.ContainsKey(string.Format("{0}.0", 40)) == false)
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 40), false);
                                }

                                if (_automation.Flow.ContainsKey(string.Format("{0}.0", 41)) == false)
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 41), false);
                                }
                            }
                        }
                        else if (test_gameSelector == 4)
                        {
                            // Selector 4 follows the same three mode checks, using the state pair
                            // 50 and 51.
                            if (_automation.TestMode == TestModes.PassMode)
                            {
                                if (_automation.Flow.ContainsKey(string.Format("{0}.0", 50)) == false)
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 50), false);
                                }

                                if (_automation.Flow.ContainsKey(string.Format("{0}.0", 51)) == false)
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 51), false);
                                }
                            }

                            if (_automation.TestMode == TestModes.RandomMode)
                            {
                                if (_automation.GetAnswer(_questionNum.ToString()) == true)
                                {
                                    if (_automation.Flow.ContainsKey(string.Format("{0}.0", 50)) == false)
                                    {
                                        _automation.Flow.Add(string.Format("{0}.0", 50), false);
                                    }

                                    if (_automation.Flow.ContainsKey(string.Format("{0}.0", 51)) == false)
                                    {
                                        _automation.Flow.Add(string.Format("{0}.0", 51), false);
                                    }
                                }
                            }

                            if (_automation.TestMode == TestModes.MixedMode)
                            {
                                if (_automation.Flow.ContainsKey(string.Format("{0}.0", 50)) == false)
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 50), false);
                                }

                                if (_automation.Flow.ContainsKey(string.Format("{0}.0", 51)) == false)
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 51), false);
                                }
                            }
                        }
                        
                        break;
                    case 5:
                        //select correct answer
                        if(_automation.TestMode == TestModes.PassMode)
                        {
                            //click on picture that represents expected result
                            answerIndex = 0;
                            // In pass mode every question counts toward the expected tries; with
                            // three questions earnedTries ends at 3.
                            earnedTries++;
                        }
                        else if (_automation.TestMode == TestModes.FailMode || _automation.TestMode == TestModes.MixedMode)
                        {
                            //click on picture that does NOT represent expected result
                            answerIndex = 1;

                            // A wrong answer is the default; it is switched to a correct one while
                            // the quota lasts. Example with a quota of 2: questions 1 and 2 pick
                            // index 0 and raise earnedTries, and question 3 onward picks index 1.
                            // In fail mode the quota is 0, so every answer is wrong.
                            if (mixedCurrentCorrectCount < mixedExpectedCorrect)
                            {
                                answerIndex = 0;
                                mixedCurrentCorrectCount++;
                                earnedTries++;
                            }
                        }
                        else if (_automation.TestMode == TestModes.RandomMode)
                        {
                            // Random mode follows the script for this question number; a scripted
                            // correct answer is counted just like one in pass mode.
                            if (_automation.GetAnswer(_questionNum.ToString()) == true)
                            {
                                //click on picture that represents expected result
                                answerIndex = 0;
                                earnedTries++;
                            }
                            else
                            {
                                //click on picture that does NOT represent expected result
                                answerIndex = 1;

                                if (mixedCurrentCorrectCount < mixedExpectedCorrect)
                                {
                                    answerIndex = 0;
                                    mixedCurrentCorrectCount++;
                                    earnedTries++;
                                }

                                // Once a random-mode question is answered wrongly, states 4 and 5
                                // also become expected; SetFlow does not add them for random mode.
                                if (_automation.Flow.ContainsKey(string.Format("{0}.0", 4)) == false)
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 4), false);
                                }

                                if (_automation.Flow.ContainsKey(string.Format("{0}.0", 5)) == false)
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 5), false);
                                }
                            }
                        }

                        break;
                    case 6:
                        //ClickOnSprite
                        if (_automation.Controller.IsMouseButtonPressed(0))
                        {
                            // If the button is still down from an earlier call, this call only
                            // releases it. A later call in the same interaction then performs the
                            // click, so a press and its release never happen in the same call.
                            _automation.Controller.ReleaseMouseButton(0);
                        }
                        else
                        {
                            // Logs the chosen index and the activity's mastered-word count at the
                            // moment of the click.
                            _logger.Info(String.Format("@@@@ DEBUG @@@@ - answerIndex = ({0}), test_masterdWords = ({1}), State 3", answerIndex, test_masteredWords));
                            // Clicks the target box picked in interaction 5; answerIndex must
                            // point into test_targetBoxes.
                            _automation.Controller.ClickOnSprite(test_targetBoxes[answerIndex]);
                        }

                        break;
                    default:
                        break;
                }
            }
            catch (Exception exception)
            {
                _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Follow-up question state; interaction 2 chooses a box and interaction 3 clicks it with
        /// the same press and release pattern as State3.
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

                try
                {
                    base.State4();
                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        // Mixed mode clicks box 0 here, while every other mode clicks box 2.
                        // Neither branch changes earnedTries.
                        if (_automation.TestMode == TestModes.MixedMode)
                        {
                            answerIndex = 0;
                        }
                        else
                        {
                            answerIndex = 2;
                        }

                        break;
                    case 3:
                        //ClickOnSprite
                        if (_automation.Controller.IsMouseButtonPressed(0))
                        {
                            // Releases a held button first; the click happens on a later call.
                            _automation.Controller.ReleaseMouseButton(0);
                        }
                        else
                        {
                            _logger.Info(String.Format("@@@@ DEBUG @@@@ - answerIndex = ({0}), test_masterdWords = ({1}), State 4", answerIndex, test_masteredWords));
                            // Clicks the box chosen in interaction 2.
                            _automation.Controller.ClickOnSprite(test_targetBoxes[answerIndex]);
                        }

                        break;
                    default:
                        break;
                }
            }
            catch (Exception exception)
            {
                _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Another answer state. Interaction 4 always selects box 0, and interaction 5 clicks it
        /// without counting a try.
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

                try
                {
                    base.State5();
                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 4:
                        answerIndex = 0;

                        break;
                    case 5:
                        //ClickOnSprite
                        if (_automation.Controller.IsMouseButtonPressed(0))
                        {
                            // Same release-then-click order as in the other answer states.
                            _automation.Controller.ReleaseMouseButton(0);
                        }
                        else
                        {
                            _logger.Info(String.Format("@@@@ DEBUG @@@@ - answerIndex = ({0}), test_masterdWords = ({1}), State 5", answerIndex, test_masteredWords));
                            _automation.Controller.ClickOnSprite(test_targetBoxes[answerIndex]);
                        }

                        break;
                    default:
                        break;
                }
            }
            catch (Exception exception)
            {
                _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Reward-tries check: at interaction 6 the count kept by the automation must equal the
        /// activity's test_masteredWords.
        /// </summary>
        [State(6)]
        public new void State6()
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
                    base.State6();
                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 6:
                        //Final Game Tries count validation
                        _logger.Info(String.Format("@@@@ DEBUG @@@@ - Expected Earn Reward Tries - ({0}), actual Game Reward Tries - ({1}).", earnedTries, test_masteredWords));

                        // Example: with a mixed-mode quota of 3 and more than three questions,
                        // earnedTries is 3. The test fails here if the activity reports any other
                        // mastered-word count.
                        if (earnedTries != test_masteredWords)
                        {
                            _logger.Error(String.Format("**AUTOMATION TEST FAILED** - Expected Earn Reward Tries - ({0}), NOT equal to actual Game Reward Tries - ({1}).", earnedTries, test_masteredWords));
                            _passed = false;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception exception)
            {
                _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Closing state. Interaction 2 runs one result step per call until posting is done, then
        /// lets the activity continue.
        /// </summary>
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

                try
                {
                    base.State7();
                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        if (!posted)
                        {
                            // _automation.State counts through the closing steps, one per call: 0
                            // checks the flow, 1 logs, 2 posts, and 3 marks the result as posted.
                            // Calling PostFinalResult before VerifyFlowAtEnd would post a verdict
                            // that skips the flow check.
                            switch (_automation.State)
                            {
                                case 0:
                                    // Combines the verdict so far with the end-of-run flow check;
                                    // the returned value replaces _passed.
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                    _automation.State++;
                                    break;
                                // The summary line has the verdict, mode, data set and the number
                                // of questions asked.
                                case 1: _logger.Info("Final result: " + _passed + ", TestMode: " + _automation.TestMode + ", Dataset: " + DataSet + ", Ending Question Number = " + _questionNum);
                                    _automation.State++;
                                    break;
                                case 2:
                                    // Sends the final verdict; the later steps guard against
                                    // posting it again.
                                    _automation.PostFinalResult(_passed);
                                    _automation.State++;
                                    break;
                                case 3:
                                    // From the next call on, the else branch runs instead of this
                                    // switch.
                                    posted = true;
                                    break;
                            }
                        }
                        else
                        {
                            // Hands control back to the activity through the automation once the
                            // result is posted.
                            _automation.AutomationLetsGo(this);
                        }

                        break;
                    default:
                        break;
                }
            }
            catch (Exception exception)
            {
                _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// First state of the selector-0 game; runs the base handler without test actions.
        /// </summary>
        [State(10)]
        public new void State10()
        {
            _automation.EmptyAutomationState(base.State10, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Bean bag game. Interaction 2 throws at five targets in a fixed cycle, one click per
        /// call, with a release call between clicks.
        /// </summary>
        [State(11)]
        public new void State11()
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
                    base.State11();
                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        if (_automation.Controller.IsMouseButtonPressed(0))
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                        }
                        else
                        {
                            // Order of targets: upper-left star, upper-right star, bottom-right
                            // star, bottom-left star, then nose.
                            switch (beanBagTarget)
                            {
                                case 0:
                                    _automation.Controller.ClickOnSprite(test_beanUpperLeftStarMask);
                                    break;
                                case 1:
                                    _automation.Controller.ClickOnSprite(test_beanUpperRightStarMask);
                                    break;
                                case 2:
                                    _automation.Controller.ClickOnSprite(test_beanBottomRightStarMask);
                                    break;
                                case 3:
                                    _automation.Controller.ClickOnSprite(test_beanBottomLeftStarMask);
                                    break;
                                case 4:
                                    _automation.Controller.ClickOnSprite(test_beanNoseMask);
                                    // Set to -1 so the increment below brings it back to 0, which
                                    // restarts the cycle after the nose.
                                    beanBagTarget = -1;
                                    break;
                            }

                            // Advances only after a click; a release call leaves the target
                            // unchanged.
                            beanBagTarget++;
                        }

                        break;
                    default:
                        break;
                }
            }
            catch (Exception exception)
            {
                _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// First state of the selector-1 game; the base handler runs under the empty automation
        /// wrapper.
        /// </summary>
        [State(20)]
        public new void State20()
        {
            _automation.EmptyAutomationState(base.State20, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Crane game. Interaction 2 clicks crane items, and interaction 9 adds the continuation
        /// state to the expected flow when the game should go on.
        /// </summary>
        [State(21)]
        public new void State21()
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
                    base.State21();
                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        if (_automation.Controller.IsMouseButtonPressed(0))
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                        }
                        else if (test_craneBee.X > 0.0)
                        {
                            // Clicks the first item with X greater than 0, checked in the order
                            // bee, car, green guy, purple guy, rocket. If none qualifies the call
                            // does nothing.
                            _automation.Controller.ClickOnSprite(test_craneBee);
                        }
                        else if (test_craneCar.X > 0.0)
                        {
                            _automation.Controller.ClickOnSprite(test_craneCar);
                        }
                        else if (test_craneGreenGuy.X > 0.0)
                        {
                            _automation.Controller.ClickOnSprite(test_craneGreenGuy);
                        }
                        else if (test_cranePurpleGuy.X > 0.0)
                        {
                            _automation.Controller.ClickOnSprite(test_cranePurpleGuy);
                        }
                        else if (test_craneRocket.X > 0.0)
                        {
                            _automation.Controller.ClickOnSprite(test_craneRocket);
                        }

                        break;
                    case 9:
                        //Interaction to continue games if conditions are met.
                        if (test_itemsHit >= 5 && test_numTries < test_masteredWords)
                        {
                            // Expects state 22 only when at least five items were hit and the
                            // activity's try count is still below test_masteredWords. Example:
                            // with 5 hits, 2 tries and 3 mastered words, 22 is added.
                            if (_automation.Flow.ContainsKey(string.Format("{0}.0", 22)) == false)
                            {
                                _automation.Flow.Add(string.Format("{0}.0", 22), false);
                            }
                        }

                        break;
                    default:
                        break;
                }
            }
            catch (Exception exception)
            {
                _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Continuation state of the crane game; no test actions.
        /// </summary>
        [State(22)]
        public new void State22()
        {
            _automation.EmptyAutomationState(base.State22, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// First state of the selector-2 game; no test actions.
        /// </summary>
        [State(30)]
        public new void State30()
        {
            _automation.EmptyAutomationState(base.State30, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Balloon game. Interaction 2 pops visible balloons one per click, and interaction 8
        /// decides whether state 32 is expected.
        /// </summary>
        [State(31)]
        public new void State31()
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
                    base.State31();
                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        if (_automation.Controller.IsMouseButtonPressed(0))
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                        }
                        else if (test_blueBalloonPic.Visible)
                        {
                            // Clicks the first visible balloon in the order blue, yellow, violet,
                            // green, red. When none is visible the call does nothing.
                            _automation.Controller.ClickOnSprite(test_blueBalloonPic);
                        }
                        else if (test_yellowBalloonPic.Visible)
                        {
                            _automation.Controller.ClickOnSprite(test_yellowBalloonPic);
                        }
                        else if (test_violetBalloonPic.Visible)
                        {
                            _automation.Controller.ClickOnSprite(test_violetBalloonPic);
                        }
                        else if (test_greenBalloonPic.Visible)
                        {
                            _automation.Controller.ClickOnSprite(test_greenBalloonPic);
                        }
                        else if (test_redBalloonPic.Visible)
                        {
                            _automation.Controller.ClickOnSprite(test_redBalloonPic);
                        }

                        break;
                    case 8:
                        //Interaction to continue games if conditions are met.
                        if (test_itemsHit >= 5 && test_numTries < test_masteredWords)
                        {
                            // Same continuation rule as the crane game: five or more hits and
                            // fewer tries than mastered words make state 32 expected.
                            if (_automation.Flow.ContainsKey(string.Format("{0}.0", 32)) == false)
                            {
                                _automation.Flow.Add(string.Format("{0}.0", 32), false);
                            }
                        }

                        break;
                    default:
                        break;
                }
            }
            catch (Exception exception)
            {
                _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Continuation state of the balloon game; no test actions.
        /// </summary>
        [State(32)]
        public new void State32()
        {
            _automation.EmptyAutomationState(base.State32, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// First state of the selector-3 game; no test actions.
        /// </summary>
        [State(40)]
        public new void State40()
        {
            _automation.EmptyAutomationState(base.State40, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Milk game. Interaction 2 clicks the points in test_milkLocs in order, and interaction 5
        /// decides whether state 42 is expected.
        /// </summary>
        [State(41)]
        public new void State41()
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
                    base.State41();
                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        if (_automation.Controller.IsMouseButtonPressed(0))
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                        }
                        else
                        {
                            // Clicks the next stored point and advances. Example with three
                            // points: calls click points 0, 1 and 2, the next call only resets the
                            // index, and the call after that clicks point 0 again.
                            if (milkBottles < test_milkLocs.Length)
                            {
                                _automation.Controller.ClickOnPoint(test_milkLocs[milkBottles]);
                                milkBottles++;
                            }
                            else
                            {
                                // The reset call makes no click, so a full round of n points takes
                                // n plus one clicking calls.
                                milkBottles = 0;
                            }
                        }

                        break;
                    case 5:
                        //Interaction to continue games if conditions are met.
                        if (test_itemsHit >= 5 && test_numTries < test_masteredWords)
                        {
                            // Same continuation rule as the other games: five or more hits and
                            // fewer tries than mastered words make state 42 expected.
                            if (_automation.Flow.ContainsKey(string.Format("{0}.0", 42)) == false)
                            {
                                _automation.Flow.Add(string.Format("{0}.0", 42), false);
                            }
                        }

                        break;
                    default:
                        break;
                }
            }
            catch (Exception exception)
            {
                _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Continuation state of the milk game; no test actions.
        /// </summary>
        [State(42)]
        public new void State42()
        {
            _automation.EmptyAutomationState(base.State42, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// First state of the selector-4 game; no test actions.
        /// </summary>
        [State(50)]
        public new void State50()
        {
            _automation.EmptyAutomationState(base.State50, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Hammer game. Interaction 2 keeps clicking the hammer sprite, releasing the button
        /// between clicks; this game has no continuation check.
        /// </summary>
        [State(51)]
        public new void State51()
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
                    base.State51();
                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        if (_automation.Controller.IsMouseButtonPressed(0))
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                        }
                        else
                        {
                            // Every clicking call hits the same sprite; the press and release
                            // alternate on later calls as in the other games.
                            _automation.Controller.ClickOnSprite(test_hammerMask);
                        }

                        break;
                    default:
                        break;
                }
            }
            catch (Exception exception)
            {
                _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Reward screen. After the base handler runs, interaction 43 hands control back through
        /// the automation so the run is not held on the reward screen.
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

                try
                {
                    base.RewardScreenState();
                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 43:
                        _automation.AutomationLetsGo(this);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception exception)
            {
                _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Builds the states each mode must visit; each key is the state number plus ".0" with the
        /// value false. Called once from the constructor, before any state runs.
        /// </summary>
        private void SetFlow()
        {
            // Pass mode expects states 1, 2, 3, 6 and 7; game states are added per question in
            // State3.
            if (_automation.TestMode == TestModes.PassMode)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 3), false);
                _automation.Flow.Add(string.Format("{0}.0", 6), false);
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
            }

            // Fail mode also expects states 4 and 5, since every answer is wrong.
            if (_automation.TestMode == TestModes.FailMode)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 3), false);
                _automation.Flow.Add(string.Format("{0}.0", 4), false);
                _automation.Flow.Add(string.Format("{0}.0", 5), false);
                _automation.Flow.Add(string.Format("{0}.0", 6), false);
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
            }

            // Mixed mode expects state 4 in addition to the pass-mode states, but not state 5.
            if (_automation.TestMode == TestModes.MixedMode)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 3), false);

                // Data set 60 gives a quota of 10 correct answers in State1; for that set state 4
                // is not expected.
                if (DataSet != 60)
                {
                    _automation.Flow.Add(string.Format("{0}.0", 4), false);
                }

                _automation.Flow.Add(string.Format("{0}.0", 6), false);
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
            }

            // Random mode starts from the pass-mode list; State3 adds states 4 and 5 as soon as a
            // question is scripted to be answered wrongly.
            if (_automation.TestMode == TestModes.RandomMode)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 3), false);
                _automation.Flow.Add(string.Format("{0}.0", 6), false);
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
            }
        }
    }
}
