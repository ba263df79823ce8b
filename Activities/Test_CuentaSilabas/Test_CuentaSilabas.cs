/*
 * Runs an automated test of the syllable-counting activity by overriding each numbered state of
 * the activity. Each override first asks the automation whether to end, then runs the base state,
 * then acts on the current interaction number by checking the flow or simulating input. A click is
 * a press and a release done on separate calls, so the click and submit counters carry progress
 * from one call to the next within a question. Interaction 7 of state 2 resets those counters per
 * question and sets how many syllable buttons to press. Later states compare the state reached
 * with the test mode, record any mismatch in _passed, and Final_State posts the result once.
 */
using System;
using System.Collections.Generic;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.UI;

namespace Imagine.Activities.Test_CuentaSilabas
{
    /// <summary>
    /// Each attribute pairs a test mode with a language: the Spanish runs cover AllCorrect and
    /// LastQuestionIncorrect, and the English runs cover the two auto-forward modes.
    /// </summary>
    [AutomationMode(TestModes.AllCorrect, Language.Spanish)]
    [AutomationMode(TestModes.LastQuestionIncorrect, Language.Spanish)]
    [AutomationMode(TestModes.AutoForwardCorrect, Language.English)]
    [AutomationMode(TestModes.AutoForwardIncorrect, Language.English)]
    [AutomationActivityTest]
    public class Test_CuentaSilabas : CuentaSilabas.CuentaSilabas
    {
        /// <summary>
        /// Starts at -1 so that no switch case matches until a state copies
        /// StateManager.Interaction into it.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Local verdict. It starts true and is only ever set to false by the mode checks, then is
        /// passed through VerifyFlowAtEnd in Final_State.
        /// </summary>
        private bool _passed = true;

        /// <summary>
        /// Presses needed for a correct answer. It is copied from test_currentWordNumOfSyllables at
        /// interaction 7 of state 2.
        /// </summary>
        private int numCorrctClicks;
        /// <summary>
        /// Presses used for a wrong answer: 2 for a one-syllable word and 1 otherwise, so it never
        /// equals a syllable count of one or more.
        /// </summary>
        private int numInCorrectClicks;
        /// <summary>
        /// Completed press-and-release pairs in the current attempt. It is also the index into
        /// test_buttonRecList, so the k-th press goes to the k-th button.
        /// </summary>
        private int numberTimesClickButton;
        /// <summary>
        /// Half-click step for syllable buttons: 0 means the next clickButton call presses, and 1
        /// means it releases.
        /// </summary>
        private int switchCountClickButton;
        /// <summary>
        /// Half-click step for the done button: 0 presses, 1 releases, and 2 or more does nothing
        /// until a state resets it to 0.
        /// </summary>
        private int switchCountSubmitButton;
        /// <summary>
        /// Incremented at the end-of-question interaction, so the first question is 1. In
        /// DataDriven mode its string form is the key passed to GetAnswer.
        /// </summary>
        private int questionNum;

        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Makes the first entry into the final interaction post the result, and every later entry
        /// call AutomationLetsGo instead.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Set in First_Incorrect_State when a miss is expected and cleared for each new question.
        /// Correct_State reads it to tell whether the question was missed first.
        /// </summary>
        private bool missedOnce;

        /// <summary>
        /// Assigned from _automation.Script in Intro_State, only when a script exists and TestType
        /// lacks the StandAlone flag.
        /// </summary>
        private Dictionary<string, object> listScriptString; 
// ReSharper disable once RedundantBaseConstructorCall

        public Test_CuentaSilabas(ActivityDependencies dependencies, IAutomation auto, ISpanishRewardScreenFactory spanishRewardScreenFactory, IProgressDotsFactory progressDotsFactory)
            : base(dependencies, spanishRewardScreenFactory, progressDotsFactory)
        {
            // SetFlow reads _automation.TestMode and Flow, so _automation is assigned and set up
            // before it runs.
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            SetFlow();
        }

        [State(1)]
        public void Intro_State()
        {
            // When the automation asks to end, LetsGo is called and neither the base state nor the
            // script step runs. Every state override starts this way.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Captured before the base state runs, and the switch below uses this copy.
                _currentInteraction = StateManager.Interaction;

                // A product exception from the base state is logged as a failure and sets EndTest,
                // but execution still reaches the switch. The outer catch handles errors in the
                // test script itself.
                try
                {
                    base.Intro_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // The utility bar is disabled at the first interaction of the intro
                        // whenever it is showing.
                        if (UtilBar.IsShowing == true)
                        {
                            if (_automation.Verbose && _automation.Verbose == true)
                            {
                                _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            }
                            UtilBar.Disable();
                        }
                        // The bitwise test checks only the StandAlone flag, so other flags set in
                        // TestType do not affect whether the script is copied.
                        if (_automation.Script != null && (_automation.TestType & TestTypes.StandAlone) != TestTypes.StandAlone)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL");
                            listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL");
                        }
                        
                        break;
                }
            }
            catch (Exception ex)
            {
                // The placeholders are out of order: {2} receives the exception message and {3}
                // the automation state.
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [State(2)]
        public void Syllable_State()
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
                    base.Syllable_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 7: //End Of question increase the question identifier so we know which question we are on (the key in the dataDrivenList), clear the auto forward counts for the next question, get the number of correct clicks to do and number of incorrect clicks to do.
                        questionNum++;
                         switchCountClickButton = 0;
                        switchCountSubmitButton = 0;
                        numberTimesClickButton = 0;
                        missedOnce = false;
                        // Worked example: a three-syllable word gives 3 correct presses and 1
                        // incorrect press, and a one-syllable word gives 1 and 2.
                        numCorrctClicks = test_currentWordNumOfSyllables;
                        if (test_currentWordNumOfSyllables == 1)
                        {
                            numInCorrectClicks = 2;
                        }
                        else
                        {
                            numInCorrectClicks = 1;
                        }
                        break;
                    case 8: //Since we have multiple ways to run the automation we need to split the condition tios for each way. Once condition for auto foward correct and alll correct true the answear keys for the question. Auto foward incorrect and LastQuestionIncorrect give an incorrect answer where the asnwer key for the question is false. Datadriiven we have a list of answer keys for each question in which the questionNum is replaced with the key and we get the boolean value from the list. Depending on a true or false the number of correct or incorrect clicks are simulated
                        // One call does one half-click. For a three-syllable word answered
                        // correctly, calls 1 to 6 press and release buttons 0, 1 and 2, calls 7
                        // and 8 press and release done, and later calls do nothing.
                        if (_automation.TestMode == TestModes.AllCorrect || _automation.TestMode == TestModes.AutoForwardCorrect)
                        {
                            if (numberTimesClickButton < numCorrctClicks)
                            {
                                clickButton(numberTimesClickButton);
                            }
                            else
                            {
                                clickSubmit();
                            }
                        }

                        if (_automation.TestMode == TestModes.LastQuestionIncorrect
                            || _automation.TestMode == TestModes.AutoForwardIncorrect)
                        {
                            if (numberTimesClickButton < numInCorrectClicks)
                            {
                                clickButton(numberTimesClickButton);
                            }
                            else
                            {
                                clickSubmit();
                            }
                        }

                       // GetAnswer receives the question number as a string, for example "1" for
                       // the first question, and true selects the correct press count.
                       if (_automation.TestMode == TestModes.DataDriven)
                        {

                            if (_automation.GetAnswer(questionNum.ToString()))
                            {
                                
                                if (numberTimesClickButton < numCorrctClicks)
                                {
                                    clickButton(numberTimesClickButton);
                                }
                                else
                                {
                                    clickSubmit();
                                }
                            }
                            else
                            {
                                if (numberTimesClickButton < numInCorrectClicks)
                                {
                                    clickButton(numberTimesClickButton);
                                }
                                else
                                {
                                    clickSubmit();
                                }

                                // For DataDriven mode, SetFlow registers only states 1, 2, 3 and
                                // 7, so a question keyed false also adds states 4 to 6 as
                                // expected. The ContainsKey checks stop repeated calls and later
                                // wrong questions from adding the same key twice.
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 4)))
                                    _automation.Flow.Add(string.Format("{0}.0", 4), false);
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 5)))
                                    _automation.Flow.Add(string.Format("{0}.0", 5), false);
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 6)))
                                    _automation.Flow.Add(string.Format("{0}.0", 6), false);
                            }
                        }
                        break;
                    }
                    
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [State(3)]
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

                try
                {
                    base.Correct_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // In LastQuestionIncorrect mode the first attempt uses the incorrect press
                        // count, so reaching Correct_State without a recorded miss counts as a
                        // failure.
                        if (_automation.TestMode == TestModes.LastQuestionIncorrect && !missedOnce)
                        {
                            _logger.Error(string.Format("Test should not be in State 3 (Correct_State) unless missing the question at least one time. TestMode is: {0} -- Dataset is: {1} -- Test Word is: {2}", _automation.TestMode, DataSet, test_currentWord));
                            _passed = false;
                        }
                        // In DataDriven mode, a question keyed false must have passed through
                        // First_Incorrect_State before it reaches Correct_State.
                        if (_automation.TestMode == TestModes.DataDriven)
                        {
                            if (_automation.GetAnswer(questionNum.ToString()) == false && !missedOnce)
                            {
                                _logger.Error(string.Format("Test should not be in State 3 (Correct_State) unless missing the question at least one time. TestMode is: {0} -- Dataset is: {1} -- Test Word is: {2}", _automation.TestMode, DataSet, test_currentWord));
                                _passed = false;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [State(4)]
        public void First_Incorrect_State()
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
                    base.First_Incorrect_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                   _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Both correct modes always submit the right count, so any visit to this
                        // state fails them.
                        if (_automation.TestMode == TestModes.AllCorrect || _automation.TestMode == TestModes.AutoForwardCorrect)
                        {
                            _logger.Error(string.Format("Should not be in State 4 (First_Incorrect_State. We are in the AllCorrect test mode and missed a question. TestMode is: {0} -- Dataset is: {1} -- Test Word is: {2}", _automation.TestMode, DataSet, test_currentWord));
                            _passed = false;
                        }
                        else if (_automation.TestMode == TestModes.DataDriven)
                        {
                            // In DataDriven mode a true key means the right count was submitted,
                            // so a miss here is a failure; a false key records the expected miss.
                            if (_automation.GetAnswer(questionNum.ToString()))
                            {
                                _logger.Error(string.Format("Should not be in State 4 (First_Incorrect_State). In DataDriven TestMode and the answer key for the question was set to true. TestMode is: {0} -- Dataset is: {1} -- Test Word is: {2}", _automation.TestMode, DataSet, test_currentWord));
                                _passed = false;
                            }
                            else
                            {
                                missedOnce = true;
                            }
                        }
                        else
                        {
                            // Any other mode, including the two incorrect modes, expects this miss
                            // and records it for Correct_State.
                            missedOnce = true;
                        }
                        break;
                    case 6:
                        //state we come back to to restart the question after the first incorrect answer so we need to reset the counts for the auto forward checks
                        numberTimesClickButton = 0;
                        switchCountSubmitButton = 0;
                        break;
                    // The retry uses the incorrect press count again, so the second attempt in
                    // this state is also wrong.
                    case 7:
                        if (numberTimesClickButton < numInCorrectClicks)
                        {
                            clickButton(numberTimesClickButton);
                        }
                        else
                        {
                            clickSubmit();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [State(5)]
        public void Second_IncorrectState()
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
                    base.Second_IncorrectState();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 3: //We need to get back to the nect state to answer the question again so reset the counts in case the test is auto forward.
                        numberTimesClickButton = 0;
                        switchCountSubmitButton = 0;
                        break;
                    case 4:
                        // The correct press count is used here, so this attempt submits the right
                        // answer.
                        if (numberTimesClickButton < numCorrctClicks) //In this state we want to answer correctly for the first time the question is presented. During the test this can only happen if it is in AutoForward incorrect mode. Because of that it is always a correct answer 
                        {
                            clickButton(numberTimesClickButton);
                        }
                        else
                        {
                            clickSubmit();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [State(6)]
        public void Second_Incorrect_Instruct_State()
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
                    base.Second_Incorrect_Instruct_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2: //in this state we want to correctly answer the question when it is presented again
                        // Uses the correct press count, after the counters were reset at
                        // interaction 3 of Second_IncorrectState.
                        if (numberTimesClickButton < numCorrctClicks)
                        {
                            clickButton(numberTimesClickButton);
                        }
                        else
                        {
                            clickSubmit();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [State(7)]
        public void Final_State()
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
                    base.Final_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 5:
                        // The final verdict combines _passed with the flow check through
                        // VerifyFlowAtEnd and is posted in one call. Later entries hand control to
                        // the automation with AutomationLetsGo.
                        if (!_posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;

                            _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// numberTimesClickButton is only incremented on release, so both halves use the same
        /// index. For example, index 0 presses test_buttonRecList[0], and the next call releases
        /// and moves the count to 1. The list needs at least as many entries as presses requested.
        /// </summary>
        private void clickButton(int buttonIndex)
        {
            switch (switchCountClickButton)
            {
                case 0:
                    _automation.Controller.ClickOnSprite(test_buttonRecList[buttonIndex]);
                    switchCountClickButton = 1;
                    break;
                case 1:
                    _automation.Controller.ReleaseMouseButton();
                    switchCountClickButton = 0;
                    numberTimesClickButton++;
                    break;
            }
        }

        /// <summary>
        /// After press and release the step is 2, which has no case, so extra calls are ignored
        /// until interaction 7 of state 2, interaction 6 of state 4 or interaction 3 of state 5
        /// resets it.
        /// </summary>
        private void clickSubmit()
        {
            switch (switchCountSubmitButton)
            {
                case 0:
                    _automation.Controller.ClickOnSprite(test_doneButtonRec);
                    switchCountSubmitButton++;
                    break;
                case 1:
                    _automation.Controller.ReleaseMouseButton();
                    switchCountSubmitButton++;
                    break;

            }
        }

        /// <summary>
        /// Keys have the form "state.0", each starting false. The two correct modes and DataDriven
        /// expect states 1, 2, 3 and 7, and the two incorrect modes expect all seven. Any other
        /// mode registers nothing.
        /// </summary>
        private void SetFlow()
        {
            if (_automation.TestMode == TestModes.AllCorrect || _automation.TestMode == TestModes.AutoForwardCorrect)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 3), false);
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
            }
            if (_automation.TestMode == TestModes.LastQuestionIncorrect || _automation.TestMode == TestModes.AutoForwardIncorrect)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 3), false);
                _automation.Flow.Add(string.Format("{0}.0", 4), false);
                _automation.Flow.Add(string.Format("{0}.0", 5), false);
                _automation.Flow.Add(string.Format("{0}.0", 6), false);
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
            }

            if (_automation.TestMode == TestModes.DataDriven)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 3), false);
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
            }
        }
    }
}
