/*
 * Runs scripted test passes over the Quitando Silabas Practica activity by subclassing it and
 * wrapping each numbered state method. Every wrapper records the interaction it was entered with,
 * runs the activity's own state logic, and on interaction 0 reports the visit to an automation
 * flow table that the constructor fills with unvisited "state.interaction" keys. WaitForUser_State
 * is the one wrapper that acts on the activity: on interaction 1 it steps a small sub-state
 * machine, kept in the automation State, that clicks the stars, then every answer choice, then a
 * chosen answer and the done button. The chosen answer sets _correctAnswerExpected, which
 * Correct_State and the two incorrect-answer states compare with the branch the activity took,
 * clearing _passed on a mismatch. EndActivity_State combines _passed with a final flow check and
 * posts the result on interaction 2.
 */
using System;
using Imagine.Activities.QuitandoSilabasPractica;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Factory;
using UnityEngine;

namespace Imagine.Activities.Test_QuitandoSilabasPractica
{
    /// <summary>
    /// Automation test for Quitando Silabas Practica
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.Feature, Language.Spanish)]
    [AutomationMode(TestModes.Negative, 1)]
    [AutomationMode(TestModes.Regression, Language.Spanish)]
    public class Test_QuitandoSilabasPractica : QuitandoSilabasPractica.QuitandoSilabasPractica
    {
        /// <summary>
        /// Guards EndActivity_State so the combined pass/fail result is posted once; later calls at
        /// that interaction only hand control back through AutomationLetsGo.
        /// </summary>
        bool posted = false;

        /// <summary>
        /// Harness that supplies the click controller, the flow table, the test mode and the State
        /// counter used as the click sub-state in WaitForUser_State.
        /// </summary>
        private readonly IAutomation _automation;
        private readonly IAutomationDetector _automationDetector;
        private readonly ILogger _logger;

        /// <summary>
        /// Index of the next star to click in test_stars during sub-state 0; reset to 0 once every
        /// star has been clicked.
        /// </summary>
        private int _currentStar = 0;
        /// <summary>
        /// In sub-state 1, the index of the next answer choice to click; in sub-states 2 and 3, the
        /// choice just submitted (0, 1 or 2), which decides whether another wrong answer follows.
        /// </summary>
        private int _currentAnswerChoice = 0;

        /// <summary>
        /// Set when an answer is submitted: true when choice 0 is clicked, which the test treats as
        /// the correct answer, and false for choices 1 and 2. The result states compare the
        /// activity's branch against it.
        /// </summary>
        private bool _correctAnswerExpected = true;

        /// <summary>
        /// Interaction read at the start of a state call, before the base logic runs, so the switch
        /// acts on the interaction the call was entered with even if the base method moves
        /// StateManager on.
        /// </summary>
        private int _currentInteraction = -1;

        /// <summary>
        /// Starts true so a run with no mismatches passes; any result state that contradicts
        /// _correctAnswerExpected clears it, and it is folded into the final flow check in
        /// EndActivity_State.
        /// </summary>
        private bool _passed = true;

        public Test_QuitandoSilabasPractica(ActivityDependencies dependencies, IAutomation auto, IDateTime datetime, IAutomationDetector automationDetector, IRandomFactory randomFactory)
            : base(dependencies, randomFactory)
        {
            _automation = auto;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;

            // Registers this activity with the harness and starts the click sub-state machine at
            // 0, the star-clicking step. DataSet and TestMode are read below, after the base
            // constructor has run.
            _automation.SetupAutomation(this, true);
            _automation.State = 0;
            // Each flow key is "state.interaction"; for example string.Format("{0}.{1}", 1, 0)
            // yields "1.0", the key State(1) reports through VerifyFlow on interaction 0. Every
            // key starts as false.
            _automation.Flow.Add(string.Format("{0}.{1}",1,0),false);
            // The Demo state (2) is expected only for DataSet 1, so its key is registered only
            // then.
            if (DataSet == 1)
                _automation.Flow.Add(string.Format("{0}.{1}", 2, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 3, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 4, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 5, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 6, 0), false);
            // Feature mode always submits choice 0, so the incorrect-answer states 7 and 8 are
            // expected only in Negative and Regression runs.
            if (_automation.TestMode != TestModes.Feature)
            {
                _automation.Flow.Add(string.Format("{0}.{1}", 7, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 8, 0), false);
            }
            _automation.Flow.Add(string.Format("{0}.{1}", 9, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 10, 0), false);
        }

        [State(1)]
        public void ActivitySetup_State()
        {
            // When the harness says the activity should end, the state's base logic and checks are
            // skipped and LetsGo is called instead; every state wrapper begins the same way.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    // The inner try separates product failures from script failures: an exception
                    // in the activity's own state logic is logged with state and interaction and
                    // posts a failed result, yet the test's own checks below still run.
                    try
                    {
                        base.ActivitySetup_State();
                    }
                    catch (Exception exc)
                    {
                        _logger.Error(String.Format("Test FAILED due to Product exception" + 
                            " - State: {1} Interaction: {2} Message: {0}",
                            exc.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(exc.StackTrace);
                        _automation.PostFinalResult(false);
                    }
                    switch (_currentInteraction)
                    {
                        case 0:
                            // Interaction 0 is the entry into the state; reporting it here pairs
                            // with the "state.0" key registered in the constructor.
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                    }

                }
                catch (Exception e)
                {
                    // The outer catch covers errors in the test script itself; the message also
                    // logs the automation sub-state as placeholder {3}, showing which click step
                    // failed.
                    _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }
            }
        }

        [State(2)]
        public void Demo_State()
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
                    try
                    {
                        base.Demo_State();
                    }
                    catch (Exception exc)
                    {
                        _logger.Error(String.Format("Test FAILED due to Product exception" +
                            " - State: {1} Interaction: {2} Message: {0}",
                            exc.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(exc.StackTrace);
                        _automation.PostFinalResult(false);
                    }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                    }
                    
                }
                catch (Exception e)
                {
                    _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }
            }
        }

        [State(3)]
        public void SetupQuestion_State()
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
                    try
                    {
                        base.SetupQuestion_State();
                    }
                    catch (Exception exc)
                    {
                        _logger.Error(String.Format("Test FAILED due to Product exception" +
                            " - State: {1} Interaction: {2} Message: {0}",
                            exc.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(exc.StackTrace);
                        _automation.PostFinalResult(false);
                    }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                    }

                }
                catch (Exception e)
                {
                    _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }
            }
        }

        [State(4)]
        public void Question_State()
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

                    try
                    {

                        base.Question_State();
                    }
                    catch (Exception exc)
                    {
                        _logger.Error(String.Format("Test FAILED due to Product exception" +
                            " - State: {1} Interaction: {2} Message: {0}",
                            exc.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(exc.StackTrace);
                        _automation.PostFinalResult(false);
                    }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                    }
                    
                }
                catch (Exception e)
                {
                    _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }
            }
        }

        [State(5)]
        public void WaitForUser_State()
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
                    try
                    {
                        base.WaitForUser_State();
                    }
                    catch (Exception exc)
                    {
                        _logger.Error(String.Format("Test FAILED due to Product exception" +
                            " - State: {1} Interaction: {2} Message: {0}",
                            exc.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(exc.StackTrace);
                        _automation.PostFinalResult(false);
                    }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;

                        case 1:
                            // Interaction 1 is reached repeatedly while the activity waits for
                            // input. A call that finds a click still in progress only releases the
                            // mouse button, so the next click step waits for a later call.
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton();
                                break;
                            }
                            else
                            {
                                switch (_automation.State)
                                {
                                    // Sub-state 0 clicks one star per call. With three stars,
                                    // calls click indexes 0, 1 and 2; after the third,
                                    // _currentStar equals Count, so it resets to 0 and moves to
                                    // sub-state 1.
                                    case 0:
                                        _automation.Controller.ClickOnSprite(test_stars[_currentStar++].Graphic);
                                        if (_currentStar == test_stars.Count)
                                        {
                                            _currentStar = 0;
                                            _automation.State++;
                                        }
                                        break;

                                    // Sub-state 1 clicks each answer choice once, in order, one
                                    // per call, then resets the index to 0 and moves to sub-state
                                    // 2 to submit an answer.
                                    case 1:
                                        _automation.Controller.ClickOnSprite(test_answerChoices[_currentAnswerChoice++].Button);
                                        if (_currentAnswerChoice == test_answerChoices.Count)
                                        {
                                            _currentAnswerChoice = 0;
                                            _automation.State++;
                                        }
                                        break;

                                    case 2:
                                        // Feature mode always picks choice 0 and expects a correct
                                        // grade. Negative and Regression try wrong choices first:
                                        // from index 0 they pick 1, then 2, each expecting
                                        // incorrect, and once index 2 has been submitted they go
                                        // back to 0 expecting correct. These modes need at least
                                        // three answer choices.
                                        if (_automation.TestMode == TestModes.Feature || 
                                            ((_automation.TestMode == TestModes.Negative || _automation.TestMode == TestModes.Regression) && _currentAnswerChoice == 2))
                                        {
                                            _currentAnswerChoice = 0;
                                            _correctAnswerExpected = true;
                                        }
                                        else
                                        {
                                            _currentAnswerChoice++;
                                            _correctAnswerExpected = false;
                                        }
                                        
                                        _automation.Controller.ClickOnSprite(test_answerChoices[_currentAnswerChoice].Button);
                                        _automation.State++;
                                        break;

                                    case 3:
                                        // Sub-state 3 submits with the done button. A correct
                                        // answer returns to sub-state 0, so the next question
                                        // starts with the stars again; a wrong one goes back to
                                        // sub-state 2 for the next choice. Negative trace: choice
                                        // 1 wrong, back to 2; choice 2 wrong, back to 2; choice 0
                                        // correct, back to 0.
                                        _automation.Controller.ClickOnSprite(test_doneButton);

                                        if (_correctAnswerExpected)
                                        {
                                            _automation.State = 0;
                                        }
                                        else
                                        {
                                            // Only indexes 1 and 2 reach this branch, and both are
                                            // under 3, so a wrong answer in these modes always
                                            // returns to sub-state 2.
                                            if (_automation.TestMode == TestModes.Negative || _automation.TestMode == TestModes.Regression)
                                                if (_currentAnswerChoice < 3)
                                                    _automation.State = 2;
                                        }

                                        break;
                                }
                            }
                            break;
                    }
                    
                }
                catch (Exception e)
                {
                    _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }
            }
        }

        [State(6)]
        public void Correct_State()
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
                    try
                    {
                        base.Correct_State();
                    }
                    catch (Exception exc)
                    {
                        _logger.Error(String.Format("Test FAILED due to Product exception" +
                            " - State: {1} Interaction: {2} Message: {0}",
                            exc.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(exc.StackTrace);
                        _automation.PostFinalResult(false);
                    }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            // Reaching the correct-answer state after a wrong choice was submitted
                            // means the activity graded differently from the test's expectation;
                            // the run is marked failed but carries on.
                            if (!_correctAnswerExpected)
                            {
                                _logger.Error(String.Format("**AUTOMATION TEST FAILED** - In Correct Answer State when Incorrect answer was expected for question ({0}), TestMode ({1})!", test_currQuestionNum, _automation.TestMode.ToString()));
                                _passed = false;
                            }
                            break;
                    }
                    
                }
                catch (Exception e)
                {
                    _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }
            }
        }

        [State(7)]
        public void FirstIncorrect_State()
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

                    try
                    {
                        base.FirstIncorrect_State();
                    }
                    catch (Exception exc)
                    {
                        _logger.Error(String.Format("Test FAILED due to Product exception" +
                            " - State: {1} Interaction: {2} Message: {0}",
                            exc.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(exc.StackTrace);
                        _automation.PostFinalResult(false);
                    }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            // The inverse check: reaching a wrong-answer state after choice 0 was
                            // submitted fails the run.
                            if (_correctAnswerExpected)
                            {
                                _logger.Error(String.Format("**AUTOMATION TEST FAILED** - In Wrong Answer State when Correct answer was expected for question ({0}), TestMode ({1})!", test_currQuestionNum, _automation.TestMode.ToString()));
                                _passed = false;
                            }
                            break;
                    }
                    
                }
                catch (Exception e)
                {
                    _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }
            }
        }

        [State(8)]
        public void SecondIncorrect_State()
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
                    try
                    {
                        base.SecondIncorrect_State();
                    }
                    catch (Exception exc)
                    {
                        _logger.Error(String.Format("Test FAILED due to Product exception" +
                            " - State: {1} Interaction: {2} Message: {0}",
                            exc.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(exc.StackTrace);
                        _automation.PostFinalResult(false);
                    }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            // Same check as FirstIncorrect_State, applied to the second
                            // wrong-answer state.
                            if (_correctAnswerExpected)
                            {
                                _logger.Error(String.Format("**AUTOMATION TEST FAILED** - In Wrong Answer State when Correct answer was expected for question ({0}), TestMode ({1})!", test_currQuestionNum, _automation.TestMode.ToString()));
                                _passed = false;
                            }
                            break;
                    }
                    
                }
                catch (Exception e)
                {
                    _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }
            }
        }

        [State(9)]
        public void DisplayNewWord_State()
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
                    try
                    {
                        base.DisplayNewWord_State();
                    }
                    catch (Exception exc)
                    {
                        _logger.Error(String.Format("Test FAILED due to Product exception" +
                            " - State: {1} Interaction: {2} Message: {0}",
                            exc.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(exc.StackTrace);
                        _automation.PostFinalResult(false);
                    }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                    }
                    
                }
                catch (Exception e)
                {
                    _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }
            }
        }

        [State(10)]
        public void EndActivity_State()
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
                    try
                    {
                        base.EndActivity_State();
                    }
                    catch (Exception exc)
                    {
                        _logger.Error(String.Format("Test FAILED due to Product exception" +
                            " - State: {1} Interaction: {2} Message: {0}",
                            exc.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(exc.StackTrace);
                        _automation.PostFinalResult(false);
                    }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        // On interaction 2 of the end state, the first call folds _passed into the
                        // final flow verification, logs and posts the result, then sets posted;
                        // any later call at this interaction only lets the harness proceed through
                        // AutomationLetsGo.
                        case 2:
                            if (!posted)
                            {
                                // VerifyFlowAtEnd takes the script's own verdict and returns the
                                // combined result, which is the value logged and posted.
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                _logger.Info("* * * * * Pass/Fail state = " + _passed + " * * * * *");
                                _automation.PostFinalResult(_passed);
                                posted = true;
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
                    _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }
            }
        }
    }
}
