/*
 * Runs the ConectandoLaLectura activity under automation and checks the path it takes. Each state
 * handler first runs the activity's own state logic. Then, at set interactions, it clicks answers
 * chosen by the test mode and records any mismatch. The constructor fills _automation.Flow with
 * the state keys the chosen mode should reach. VerifyFlow checks them as each state opens, and
 * VerifyFlowAtEnd checks them once in Reward. Question, FirstIncorrect and SecondIncorrect share
 * the ClickWord step counter, and each of them restarts it at interaction 0. Failed checks clear
 * _passed, while exceptions set _automation.Passed to false and end the test.
 */
#define USERASSERT
#define USELOGGER

using System;
using System.Collections.Generic;
using Imagine.Activities;
using Imagine.Automation;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.UI;
using UnityEngine;

namespace Imagine.Activities.Test_ConectandoLaLectura
{
    #region Automation modes
    // Each attribute names one test mode that automation may run for this activity, with the
    // arguments shown passed to AutomationModeAttribute as they stand.
    [AutomationModeAttribute(TestModes.RandomIncorrect, 1, true)]
    [AutomationModeAttribute(TestModes.Eventually, QuaviTix.Language._1_1_Espanol, true)]
    [AutomationModeAttribute(TestModes.RandomEventually, 1, true)]
    [AutomationModeAttribute(TestModes.AllCorrect, QuaviTix.Language._1_1_Espanol, true)]
    [AutomationModeAttribute(TestModes.AllIncorrect, QuaviTix.Language._1_1_Espanol, true)]
    [AutomationModeAttribute(TestModes.Define, false)]
    [AutomationModeAttribute(TestModes.Random, 1, true)]
    [AutomationActivityTestAttribute()]
    #endregion
    public class Test_ConectandoLaLectura : Imagine.Activities.ConectandoLaLectura.ConectandoLaLectura
    {
        /// <summary>
        /// Supplies the test mode, the expected Flow keys, the input controller, the script answers
        /// and the posting of the final result.
        /// </summary>
        private readonly IAutomation _automation;
        private readonly ILogger _logger;

        /// <summary>
        /// Set once the final result has been posted in Reward interaction 5, so later calls there
        /// hand control back through AutomationLetsGo instead of posting again.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Starts at -1, which matches no switch case, so no test step runs until a state handler
        /// copies StateManager.Interaction into it.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Indices into test_targetBoxes, set at Question interaction 0 to 0, 1 and 2. The
        /// "correct" index is clicked for a right answer and the two others for wrong ones.
        /// </summary>
        private int _correctIndexValue;
        private int _firstIncorrectIndexValue;
        private int _secondIncorrectIndexValue;
        /// <summary>
        /// Step counter for ClickWord, from 0 to 3. Once it passes 3, ClickWord does nothing until
        /// a state resets it to 0.
        /// </summary>
        private int _switchClickWord;

        /// <summary>
        /// Set only by SecondIncorrect just before it clicks the correct index. In the
        /// incorrect-only modes, Correct uses it to tell a forced right answer from a wrong choice
        /// that was accepted.
        /// </summary>
        private bool _forcedCorrect;
        /// <summary>
        /// Running verdict that starts true and is only cleared by mode checks. Reward combines it
        /// with the end-of-run flow check before posting.
        /// </summary>
        private bool _passed = true;

        // The 'Script' used for Espanol 3D test for every Dataset is read in this file
        private Dictionary<string, object> _listScriptString;

        public Test_ConectandoLaLectura(ActivityDependencies dependencies, ISpanishRewardScreenFactory spanishRewardScreen, IProgressDotsFactory progressDots, IAutomation auto)
            : base(dependencies, spanishRewardScreen, progressDots)
        {
            // Assigned first because SetupAutomation and SetFlow below both go through
            // _automation.
            _automation = auto;
            _logger = dependencies.Logger;
            // Runs before SetFlow, which reads _automation.TestMode and adds keys to
            // _automation.Flow.
            _automation.SetupAutomation(this, true);
            SetFlow();
            _logger.Info("             @@@@@@@@@@@@@@@  Language = (" + Student.L1 + "), TestMode = (" + _automation.TestMode + ")  @@@@@@@@@@@@@@", false);
        }

        #region States

        #region Intro
        [StateAttribute(Intro)]
        public void Intro_State()
        {
            // When automation reports that the activity should end, LetsGo is called and both the
            // activity's state logic and the test steps are skipped. Every state handler opens
            // this way.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Captured before the base state runs, so the switch below acts on the interaction
                // at entry, even if the base logic changes StateManager.Interaction.
                _currentInteraction = StateManager.Interaction;
                #region WinOS crash catching
                // This inner try keeps exceptions from the activity's own logic apart from errors
                // in the test steps, which the outer catch handles. Both mark the test failed and
                // end it, and only the log message differs.
                try
                {
                    // Facade start
                    base.IntroState();
                    // Facade end
                }
                catch (Exception e)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + e.Message);
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // The script is kept only when it exists and TestType lacks the
                        // Architecture flag. Because this is a bitwise check, a type that has
                        // Architecture together with other flags still counts as architecture.
                        if (_automation.Script != null && (_automation.TestType & TestType.Architecture) != TestType.Architecture)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL", false);
                            _listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL", false);
                        }
                        break;
                }
                #endregion

            }
            catch (Exception e)
            {
                // A script error, so stop test
                _logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + e.Message);
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }

        }

        #endregion

        #region Question
        [StateAttribute(Question)]
        public void Question_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                #region WinOS crash catching
                try
                {
                    // Facade start
                    base.QuestionState();
                    // Facade end
                }
                catch (Exception e)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + e.Message);
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Each question uses fixed targets: index 0 for a right answer and indices
                        // 1 and 2 for wrong ones. The click counter and the forced flag are also
                        // reset here, so every question starts fresh.
                        _correctIndexValue = 0;
                        _firstIncorrectIndexValue = 1;
                        _secondIncorrectIndexValue = 2;
                        _switchClickWord = 0;
                        _forcedCorrect = false;
                        break;
                    // The answer is given at interaction 4. Each call advances ClickWord by one
                    // step, so it takes four calls to select a box and then press done.
                    case 4:
                        if (_automation.TestMode == TestModes.AllCorrect || _automation.TestMode == TestModes.Random
                            || _automation.TestMode == TestModes.Define)
                        {
                            ClickWord(_correctIndexValue);
                        }
                        if (_automation.TestMode == TestModes.AllIncorrect || _automation.TestMode == TestModes.RandomIncorrect)
                        {
                            ClickWord(_firstIncorrectIndexValue);
                        }
                        if (_automation.TestMode == TestModes.Eventually || _automation.TestMode == TestModes.RandomEventually)
                        {
                            ClickWord(_firstIncorrectIndexValue);
                        }
                        // In Script mode, GetAnswer, keyed by the current question number as text,
                        // decides whether to answer right. A wrong answer adds "4.0" to Flow so
                        // the end check expects FirstIncorrect, which the log messages call state
                        // 4.
                        if (_automation.TestMode == TestModes.Script) // Can use this for single testing
                        {
                            if (_automation.GetAnswer(test_currQuestion.ToString()))
                            {
                                ClickWord(_correctIndexValue);
                            }
                            else
                            {
                                ClickWord(_firstIncorrectIndexValue);
                                // String.Format("{0}.0", 4) gives "4.0". The ContainsKey check
                                // stops interaction 4 from adding the same key again when it runs
                                // more than once.
                                if (!_automation.Flow.ContainsKey(String.Format("{0}.0", 4)))
                                {
                                    _automation.Flow.Add(String.Format("{0}.0", 4), false);
                                }
                            }
                        }
                        break;
                }
                #endregion
            }
            catch (Exception e)
            {
                // A script error, so stop test
                _logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + e.Message);
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion

        #region Correct
        [StateAttribute(Correct)]
        public void Correct_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                #region WinOS crash catching
                try
                {
                    // Facade start
                    base.CorrectState();
                    // Facade end
                }
                catch (Exception e)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + e.Message);
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // In AllIncorrect or RandomIncorrect, reaching Correct without
                        // _forcedCorrect means a wrong choice was accepted as right, so the
                        // verdict fails.
                        if ((_automation.TestMode == TestModes.AllIncorrect && !_forcedCorrect) || (_automation.TestMode == TestModes.RandomIncorrect && !_forcedCorrect))
                        {
                            _logger.Error("In AllIncorrect test mode and answered correctly without being forced to the correct answer in state 5.4.");
                            _passed = false;
                        }
                        break;
                }
                #endregion
            }
            catch (Exception e)
            {
                // A script error, so stop test
                _logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + e.Message);
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion

        #region First incorrect
        [StateAttribute(FirstIncorrect)]
        public void FirstIncorrect_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                #region WinOS crash catching
                try
                {
                    // Facade start
                    base.FirstIncorrectState();
                    // Facade end
                }
                catch (Exception e)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + e.Message);
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Restarts ClickWord so the second selection again begins with the press
                        // on a target box.
                        _switchClickWord = 0;
                        break;
                    case 4:
                        // In the correct-only modes, reaching this state at all is a failure. No
                        // click is made, so no further answer is given from here.
                        if (_automation.TestMode == TestModes.AllCorrect || _automation.TestMode == TestModes.Random
                            || _automation.TestMode == TestModes.Define)
                        {
                            _logger.Error("Test mode is AllCorrect and we have selected an incorrect answer. In State 4 - First Incorrect.");
                            _passed = false;
                        }
                        // In the incorrect-only modes, the second attempt picks the other wrong
                        // box, index 2, which leads toward SecondIncorrect ("5.0" in SetFlow).
                        if (_automation.TestMode == TestModes.AllIncorrect || _automation.TestMode == TestModes.RandomIncorrect)
                        {
                            ClickWord(_secondIncorrectIndexValue);
                        }
                        // The Eventually modes answer wrong first and right on the second try,
                        // which matches their flow of 1, 2, 3, 4 and 6 without 5.
                        if (_automation.TestMode == TestModes.Eventually || _automation.TestMode == TestModes.RandomEventually)
                        {
                            ClickWord(_correctIndexValue);
                        }
                        if (_automation.TestMode == TestModes.Script) // Can use this for single testing
                        {
                            // A true script answer means this question was meant to be answered
                            // right, so reaching this state fails the test. Otherwise the second
                            // wrong box is picked and "5.0" is added to the expected flow.
                            if (_automation.GetAnswer(test_currQuestion.ToString()))
                            {
                                _logger.Error("Test mode is AllCorrect and we have selected an incorrect answer. In State 4 - First Incorrect.");
                                _passed = false;
                            }
                            else
                            {
                                ClickWord(_secondIncorrectIndexValue);
                                if (!_automation.Flow.ContainsKey(String.Format("{0}.0", 5)))
                                {
                                    _automation.Flow.Add(String.Format("{0}.0", 5), false);
                                }
                            }
                        }
                        break;
                }
                #endregion
            }
            catch (Exception e)
            {
                // A script error, so stop test
                _logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + e.Message);
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion

        #region Second Incorrect
        [StateAttribute(SecondIncorrect)]
        public void SecondIncorrect_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                #region WinOS crash catching
                try
                {
                    // Facade start
                    base.SecondIncorrectState();
                    // Facade end
                }
                catch (Exception e)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + e.Message);
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Restarts ClickWord so the forced answer below goes through all four
                        // click steps again.
                        _switchClickWord = 0;
                        break;
                    case 4:
                        if (_automation.TestMode == TestModes.AllCorrect || _automation.TestMode == TestModes.Random
                            || _automation.TestMode == TestModes.Define)
                        {
                            _logger.Error("Test mode is AllCorrect and we have selected an incorrect answer twice. In State 5 - Second Incorrect.");
                            _passed = false;
                        }
                        // Set before the click, so that when Correct is reached after this forced
                        // answer it is accepted in the incorrect-only modes.
                        _forcedCorrect = true;
                        ClickWord(_correctIndexValue);
                        break;
                }
                #endregion
            }
            catch (Exception e)
            {
                // A script error, so stop test
                _logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + e.Message);
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion

        #region Reward
        [StateAttribute(Reward)]
        public void Reward_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                #region WinOS crash catching
                try
                {
                    // Facade start
                    base.RewardState();
                    // Facade end
                }
                catch (Exception e)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + e.Message);
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // On the first arrival at interaction 5, _passed is combined with
                    // VerifyFlowAtEnd, and the result is logged and posted once. Any later arrival
                    // only calls AutomationLetsGo.
                    case 5:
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
                #endregion
            }
            catch (Exception e)
            {
                // A script error, so stop test
                _logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + e.Message);
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Performs one step per call: press on target box indexValue, release, press on the done
        /// button, release. indexValue matters only at step 0, so later calls with another index
        /// don't change the box already chosen.
        /// </summary>
        private void ClickWord(int indexValue)
        {
            switch (_switchClickWord)
            {
                case 0:
                    _automation.Controller.ClickOnSprite(test_targetBoxes[indexValue]);
                    _switchClickWord++;
                    break;
                case 1:
                    _automation.Controller.ReleaseMouseButton();
                    _switchClickWord++;
                    break;
                case 2:
                    _automation.Controller.ClickOnSprite(test_doneButton);
                    _switchClickWord++;
                    break;
                case 3:
                    _automation.Controller.ReleaseMouseButton();
                    _switchClickWord++;
                    break;
            }
        }

        /// <summary>
        /// Adds a "N.0" key for each state the mode should reach. The four blocks are independent,
        /// and a mode outside them, such as one not listed, adds nothing. Every listed mode expects
        /// 1, 2, 3 and 6. AllIncorrect and RandomIncorrect add 4 and 5, the Eventually modes add 4,
        /// and Script adds 4 and 5 during the run when an answer is wrong.
        /// </summary>
        private void SetFlow()
        {
            if (_automation.TestMode == TestModes.AllCorrect || _automation.TestMode == TestModes.Random
                || _automation.TestMode == TestModes.Define)
            {
                _automation.Flow.Add(String.Format("{0}.0", 1), false);
                _automation.Flow.Add(String.Format("{0}.0", 2), false);
                _automation.Flow.Add(String.Format("{0}.0", 3), false);
                _automation.Flow.Add(String.Format("{0}.0", 6), false);
            }
            if (_automation.TestMode == TestModes.AllIncorrect || _automation.TestMode == TestModes.RandomIncorrect)
            {
                _automation.Flow.Add(String.Format("{0}.0", 1), false);
                _automation.Flow.Add(String.Format("{0}.0", 2), false);
                _automation.Flow.Add(String.Format("{0}.0", 3), false);
                _automation.Flow.Add(String.Format("{0}.0", 4), false);
                _automation.Flow.Add(String.Format("{0}.0", 5), false);
                _automation.Flow.Add(String.Format("{0}.0", 6), false);
            }
            if (_automation.TestMode == TestModes.Eventually || _automation.TestMode == TestModes.RandomEventually)
            {
                _automation.Flow.Add(String.Format("{0}.0", 1), false);
                _automation.Flow.Add(String.Format("{0}.0", 2), false);
                _automation.Flow.Add(String.Format("{0}.0", 3), false);
                _automation.Flow.Add(String.Format("{0}.0", 4), false);
                _automation.Flow.Add(String.Format("{0}.0", 6), false);
            }
            if (_automation.TestMode == TestModes.Script)
            {
                _automation.Flow.Add(String.Format("{0}.0", 1), false);
                _automation.Flow.Add(String.Format("{0}.0", 2), false);
                _automation.Flow.Add(String.Format("{0}.0", 3), false);
                _automation.Flow.Add(String.Format("{0}.0", 6), false);
            }
        }
    }
}
