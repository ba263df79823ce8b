/*
 * Drives the QuitandoSonidosPractica activity through an automated test run by subclassing it and
 * wrapping each of its state handlers. The constructor records the expected sequence of states in
 * the automation flow. Each wrapped handler first runs the base state logic, then reports its
 * state and interaction to VerifyFlow and, where needed, performs scripted clicks.
 * WaitForUser_State holds the scripted play: it taps the stars, previews the answer choices, picks
 * an answer according to the test mode and presses the done button, recording in
 * _correctAnswerExpected which feedback state should follow. Correct_State and the two
 * incorrect-state handlers compare that expectation with the state actually reached, and
 * EndActivity_State posts the combined pass or fail result once.
 */
using System;
using System.Linq;
using Imagine.Activities;
using Imagine.Activities.QuitandoSilabasPractica;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using UnityEngine;
using QuaviTix;
using Imagine.Activities.QuitandoSonidosPractica;

namespace Imagine.Activities.Test_QuitandoSonidosPractica
{
    /// <summary>
    /// Each attribute pairs one of the three test modes that WaitForUser_State branches on with a
    /// language and a flag; the mode of the current run is read back through _automation.TestMode.
    /// </summary>
    [AutomationModeAttribute(TestModes.HanlderOnTwoIncorrectResponses, Language.English, false)]
    [AutomationModeAttribute(TestModes.HanlderOnFirstIncorrectResponse, Language.Spanish, true)]
    [AutomationModeAttribute(TestModes.HanlderOnSecondIncorrectResponse, Language.Spanish, true)]
    [AutomationActivityTestAttribute]
    public class Test_QuitandoSonidosPractica : QuitandoSonidosPractica.QuitandoSonidosPractica
    {
        //test related members
        private readonly IAutomation _automation;
        private readonly IAutomationDetector _automationDetector;
        private readonly ILogger _logger;
        /// <summary>
        /// Set after the final result is posted in EndActivity_State, so later calls at interaction
        /// 2 go to AutomationLetsGo instead of posting a second time.
        /// </summary>
        private bool posted;
        /// <summary>
        /// Index of the next star to tap in test_stars during automation sub-step 0; it goes back
        /// to 0 after the last star.
        /// </summary>
        private int _currentStar = 0;
        /// <summary>
        /// Index into test_answerChoices, used in two ways: during sub-step 1 it walks every choice
        /// in order, and during sub-steps 2 and 3 it holds the choice last picked, with index 0
        /// being the pick the script treats as correct.
        /// </summary>
        private int _currentAnswerChoice = 0;
        /// <summary>
        /// Written in sub-step 2 when an answer is picked, and read by Correct_State and the
        /// incorrect-state handlers to decide whether the feedback state the activity entered
        /// matches that pick.
        /// </summary>
        private bool _correctAnswerExpected = true;
        /// <summary>
        /// Copy of StateManager.Interaction taken at the start of each wrapped state; it holds -1
        /// until the first state runs.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is cleared only when a feedback state does not match the expected
        /// answer; it is passed through VerifyFlowAtEnd and then posted as the final result.
        /// </summary>
        private bool _passed = true; 

        /// <summary>
        /// The logger comes from the activity dependencies, and randomFactory goes on to the base
        /// activity along with them.
        /// </summary>
        public Test_QuitandoSonidosPractica(ActivityDependencies dependencies, 
                                  IAutomation auto,
                                  IDateTime datetime,
                                  IAutomationDetector automationDetector,
                                  IRandomFactory randomFactory)
            : base(dependencies, randomFactory)
        {
            _automation = auto;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;

            //setup automation
            _automation.SetupAutomation(this);
            // Automation State is a sub-step counter for the scripted clicks in WaitForUser_State:
            // 0 taps stars, 1 previews answer choices, 2 picks an answer, 3 presses the done
            // button.
            _automation.State = 0;

            // ** SETUP AUTOMATION FLOW= states and interactions
            _automation.Flow.Add(string.Format("{0}.{1}", ActivitySetup, 0));
            // Demo is expected only when DataSet is 1, so it is left out of the flow for other
            // data sets.
            if (this.DataSet == 1)
                _automation.Flow.Add(string.Format("{0}.{1}", Demo, 0));
            _automation.Flow.Add(string.Format("{0}.{1}", SetupQuestion, 0));
            _automation.Flow.Add(string.Format("{0}.{1}", Question, 0));
            _automation.Flow.Add(string.Format("{0}.{1}", WaitForUser, 0));
            _automation.Flow.Add(string.Format("{0}.{1}", Correct, 0));
            // In HanlderOnFirstIncorrectResponse mode the script always picks choice 0, treated as
            // correct, so the two incorrect feedback states are not expected and are not added to
            // the flow.
            if (_automation.TestMode != TestModes.HanlderOnFirstIncorrectResponse)
            {
                _automation.Flow.Add(string.Format("{0}.{1}", FirstIncorrect, 0));
                _automation.Flow.Add(string.Format("{0}.{1}", SecondIncorrect, 0));
            }
            
            // These last two entries are added for every mode, after the feedback states.
            _automation.Flow.Add(string.Format("{0}.{1}", DisplayNewWord, 0));
            _automation.Flow.Add(string.Format("{0}.{1}", EndActivity, 0));
           

        }

        #region State Overrides

        /// <summary>
        /// Hides the base ActivitySetup_State; the base logic is reached through the explicit base
        /// call, and the wrapper adds the end-of-test check, error reporting and flow checking
        /// around it. The other state handlers below follow the same pattern.
        /// </summary>
        [State(ActivitySetup)]
        public new void ActivitySetup_State()
        {
            // When CheckToEndActivity returns true, the handler calls LetsGo and returns, skipping
            // both the base state logic and any scripted action.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            // The outer try catches errors raised by the test script itself and logs them as
            // script errors, while the inner try keeps exceptions thrown by the activity code
            // apart.
            try
            {
                // Captured before the base call so the switch below acts on the interaction at
                // which this state was entered.
                _currentInteraction = StateManager.Interaction;

                try
                {
                    // Runs the activity's own setup; any exception from it is logged and posted as
                    // a failed test.
                    base.ActivitySetup_State();
                }
                catch (Exception ex)
                {
                    //any and all uncaught exceptions in the product code cause the test to fail
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    // The failure is posted, but execution still reaches the switch, so flow
                    // checking runs even after a product exception.
                    _automation.PostFinalResult(false);
                }

                // Only interaction 0 does anything here; cases 1 and 2 are empty.
                switch (_currentInteraction)
                {
                    case 0:
                        // move to next state in automation flow if error free setup_state
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 1:
                        break;
                    case 2:
                        break;
                }

            }
            catch (Exception ex)
            {
                // The format arguments are ordered so that {2} is the exception message and {3}
                // the automation sub-step.
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                                            StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        /// <summary>
        /// Wraps the demo, which is part of the flow only for DataSet 1; the structure matches
        /// ActivitySetup_State.
        /// </summary>
        [State(Demo)]
        public new void Demo_State()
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
                    base.Demo_State();
                }
                catch (Exception ex)
                {
                    //any and all uncaught exceptions in the product code cause the test to fail
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // move to next state in automation flow if error free setup_state
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 1:
                        break;
                    case 2:
                        break;
                }

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                                            StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        /// <summary>
        /// Wraps question setup with no scripted action; only interaction 0 is reported to
        /// VerifyFlow.
        /// </summary>
        [State(SetupQuestion)]
        public new void SetupQuestion_State()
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
                    base.SetupQuestion_State();
                }
                catch (Exception ex)
                {
                    //any and all uncaught exceptions in the product code cause the test to fail
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // move to next state in automation flow if error free setup_state
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 1:
                        break;

                    case 2:
                        break;
                }

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                                            StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        /// <summary>
        /// Wraps the question state; like setup, it only reports interaction 0 to VerifyFlow.
        /// </summary>
        [State(Question)]
        public new void Question_State()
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
                    base.Question_State();
                }
                catch (Exception ex)
                {
                    //any and all uncaught exceptions in the product code cause the test to fail
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // move to next state in automation flow if error free setup_state
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 1:
                        break;

                    case 2:
                        break;
                }

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                                            StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        /// <summary>
        /// Holds all scripted input: interaction 0 is reported to VerifyFlow, and interaction 1
        /// performs one click step each time the handler runs.
        /// </summary>
        [State(WaitForUser)]
        public new void WaitForUser_State()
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
                    // The activity's own waiting logic runs before any scripted click for this
                    // interaction.
                    base.WaitForUser_State();
                }
                catch (Exception ex)
                {
                    //any and all uncaught exceptions in the product code cause the test to fail
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // move to next state in automation flow if error free setup_state
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 1:
                        // A click takes two calls: if the controller is still processing a click,
                        // this call only releases mouse button 0, and a later call moves on to the
                        // next sub-step action.
                        if (_automation.Controller.IsProcessingClick)
                            _automation.Controller.ReleaseMouseButton(0);
                        else
                        {
                            switch (_automation.State)
                            {
                                // Taps one star per call; after the last one, for example the
                                // third of three, _currentStar goes back to 0 and the sub-step
                                // advances to previewing the choices.
                                case 0://tap the stars to advance to answer choices
                                    _automation.Controller.ClickOnSprite(test_stars[_currentStar++].Graphic);
                                    if (_currentStar == test_stars.Count)
                                    {
                                        _currentStar = 0;
                                        _automation.State++;
                                    }
                                    break;
                                case 1://tap the answer choices
                                    // Taps every answer choice in order, one per call, then resets
                                    // the index to 0 so sub-step 2 starts from the first choice.
                                    _automation.Controller.ClickOnSprite(test_answerChoices[_currentAnswerChoice++].Button);
                                    if (_currentAnswerChoice == test_answerChoices.Count)
                                    {
                                        _currentAnswerChoice = 0;
                                        _automation.State++;
                                    }
                                    break;
                                case 2://click on AnswerChoiceButton
                                    // Flow for each test mode setups:
                                    // first incorrect mode always clicks the correct answer,
                                    // second incorrect modes click the correct answer after two incorrect ones
                                    if (_automation.TestMode == TestModes.HanlderOnFirstIncorrectResponse ||
                                        ((_automation.TestMode == TestModes.HanlderOnSecondIncorrectResponse ||
                                          _automation.TestMode == TestModes.HanlderOnTwoIncorrectResponses) &&
                                         _currentAnswerChoice == 2)) //click correct
                                    {
                                        // Index 0 is clicked as the correct choice. In the two
                                        // second-incorrect modes the index reaches 2 only after
                                        // two wrong picks: it goes from 0 to 1, then from 1 to 2,
                                        // and on the third pass it equals 2 and is reset to 0.
                                        _currentAnswerChoice = 0;
                                        _correctAnswerExpected = true;
                                    }
                                    else //incorrect
                                    {
                                        // A wrong pick moves to the next index, so the wrong picks
                                        // are choice 1 and then choice 2.
                                        _currentAnswerChoice++;
                                        _correctAnswerExpected = false;
                                    }

                                    // Clicks the button of whichever choice the branch above
                                    // selected.
                                    _automation.Controller.ClickOnSprite(test_answerChoices[_currentAnswerChoice].Button);
                                    // Advances to sub-step 3, so the next click step presses the
                                    // done button.
                                    _automation.State++;

                                    break;

                                case 3: //click on TapHereButton
                                    // After the done button is pressed, the next sub-step depends
                                    // on whether the pick just made was meant to be correct.
                                    _automation.Controller.ClickOnSprite(test_doneButton);

                                    // Set the next answer choice clicking state
                                    if (_correctAnswerExpected)
                                    {
                                        // A correct pick ends the script for this question;
                                        // sub-step 0 taps the stars again for the next one.
                                        _automation.State = 0; // go to stars state
                                    }
                                    else if (_automation.TestMode == TestModes.HanlderOnSecondIncorrectResponse ||
                                             _automation.TestMode == TestModes.HanlderOnTwoIncorrectResponses)
                                    {
                                        // After a wrong pick the index is 1 or 2, so the script
                                        // returns to sub-step 2 for another pick; picks therefore
                                        // run 1, then 2, then 0.
                                        if (_currentAnswerChoice < 3) // 3 answer choices only valid for this
                                            _automation.State = 2; // go back to clicking choices state
                                    }

                                    break;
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
                _automation.PostFinalResult(false);
            }
        }

        /// <summary>
        /// Checks that reaching the correct-answer feedback state agrees with what the script
        /// clicked.
        /// </summary>
        [State(Correct)]
        public new void Correct_State()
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
                    //any and all uncaught exceptions in the product code cause the test to fail
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // move to next state in automation flow if error free setup_state
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        _logger.Info(string.Format("               @@@@@@@@@@@  Correct State for Question - ({0})  @@@@@@@@@@@", test_currQuestionNum), false);
                        // Reaching this state after a deliberate wrong pick fails the run; only
                        // _passed is cleared here, so the activity keeps running and the result is
                        // posted at the end.
                        if (_correctAnswerExpected == false)
                        {
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Correct Answer State when Incorrect answer was expected for question ({0}), TestMode ({1})!",
                                            test_currQuestionNum, _automation.TestMode.ToString()));
                            _passed = false;
                        }

                        break;
                }

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                                            StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        /// <summary>
        /// Listed in the flow only for modes other than HanlderOnFirstIncorrectResponse; it expects
        /// the last pick to have been wrong.
        /// </summary>
        [State(FirstIncorrect)]
        public new void FirstIncorrect_State()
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
                    base.FirstIncorrect_State();
                }
                catch (Exception ex)
                {
                    //any and all uncaught exceptions in the product code cause the test to fail
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // move to next state in automation flow if error free setup_state
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        _logger.Info(string.Format("               @@@@@@@@@@@  1st InCorrect State for Question - ({0})  @@@@@@@@@@@", test_currQuestionNum), false);
                        // A correct pick followed by this state is a mismatch and clears _passed.
                        if (_correctAnswerExpected == true)
                        {
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Wrong Answer State when Correct answer was expected for question ({0}), TestMode ({1})!",
                                            test_currQuestionNum, _automation.TestMode.ToString()));
                            _passed = false;
                        }

                        break;
                }

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                                            StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        /// <summary>
        /// Works like FirstIncorrect_State for the second wrong pick; in the second-incorrect modes
        /// this follows the pick of choice 2.
        /// </summary>
        [State(SecondIncorrect)]
        public new void SecondIncorrect_State()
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
                    base.SecondIncorrect_State();
                }
                catch (Exception ex)
                {
                    //any and all uncaught exceptions in the product code cause the test to fail
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // move to next state in automation flow if error free setup_state
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        _logger.Info(string.Format("               @@@@@@@@@@@  2nd InCorrect State for Question - ({0})  @@@@@@@@@@@", test_currQuestionNum), false);
                        // Same check as in the first incorrect state: the expectation must be a
                        // wrong answer.
                        if (_correctAnswerExpected == true)
                        {
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Wrong Answer State when Correct answer was expected for question ({0}), TestMode ({1})!",
                                            test_currQuestionNum, _automation.TestMode.ToString()));
                            _passed = false;
                        }

                        break;
                }

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                                            StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        /// <summary>
        /// Wraps the move to a new word with no scripted action; the script's own sub-step already
        /// went back to 0 after the correct pick.
        /// </summary>
        [State(DisplayNewWord)]
        public new void DisplayNewWord_State()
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
                    base.DisplayNewWord_State();
                }
                catch (Exception ex)
                {
                    //any and all uncaught exceptions in the product code cause the test to fail
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // move to next state in automation flow if error free setup_state
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 1:
                        break;

                    case 2:
                        break;
                }

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                                            StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        /// <summary>
        /// Ends the test: interaction 0 is reported to VerifyFlow, and interaction 2 produces and
        /// posts the final result.
        /// </summary>
        [State(EndActivity)]
        public new void EndActivity_State()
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
                    // The base end logic runs on every interaction, including after the result has
                    // been posted.
                    base.EndActivity_State();
                }
                catch (Exception ex)
                {
                    //any and all uncaught exceptions in the product code cause the test to fail
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // move to next state in automation flow if error free setup_state
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 1:
                        break;

                    case 2:
                        // VerifyFlowAtEnd receives the feedback outcome in _passed, and its return
                        // value is what gets logged and posted; the posted flag limits this to a
                        // single post.
                        if (!posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _logger.Info("* * * * * Pass/Fail state = " + _passed + " * * * * *");
                            _automation.PostFinalResult(_passed);

                            posted = true;
                        }
                        else
                        {
                            // Once the result is posted, later calls at interaction 2 hand control
                            // to AutomationLetsGo.
                            _automation.AutomationLetsGo(this);
                        }

                        break;
                }

            }
            catch (Exception ex)
            {
                // A script error at the end also posts a failure, even if a result was already
                // posted.
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                                            StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        #endregion

    }
}
