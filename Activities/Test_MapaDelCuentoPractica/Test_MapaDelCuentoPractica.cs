/*
 * Runs the story-map activity under test automation by subclassing it and wrapping each of its
 * state handlers. Each handler first asks the automation whether to end. If not, it runs the base
 * handler in its own try block, then checks the state against the expected flow on interaction 0
 * and sends input on a state-specific interaction through SelectAnswerOption or ClickSprite. The
 * constructor builds the expected flow from the test mode and data set, and SelectAnswerOption
 * adds incorrect states when it is about to give a wrong answer. _correctAnswerExpected is set
 * when an answer is chosen and checked when a Correct or Incorrect state is reached, and any
 * mismatch clears _passed, which End_State folds into the final result it posts once.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.MapaDelCuentoPractica;
using Imagine.Activities.Test_MapaDelCuentoPractica;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using UnityEngine;

// 2013-02-15 Test automation was crashing out at exit by having class namespace same as main class (webplayer only)
namespace Imagine.Activities.Test_MapaDelCuentoPractica
{
    /// <summary>
    /// The attributes list the test modes this class is registered for. The answer logic below also
    /// handles Right_3 and StressTest, so the same code serves any of those modes if they are run.
    /// </summary>
    [AutomationModeAttribute(TestModes.AllIncorrect_2, Language.Spanish, true)]
    [AutomationModeAttribute(TestModes.AllCorrect_1, Language.Spanish, true)]
    [AutomationModeAttribute(TestModes.Wrong_4, false)]
    [AutomationActivityTestAttribute]

    public class Test_MapaDelCuentoPractica : MapaDelCuentoPractica.MapaDelCuentoPractica
    {
        #region variables
        /// <summary>
        /// Index into the option or trama clickables chosen for the current answer. It is also the
        /// key, as text, that StressTest passes to GetAnswer, and the number quoted in failure
        /// messages.
        /// </summary>
        private int _currentAnswerIndex;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Set once the final result has been posted, so later passes through End_State interaction
        /// 4 call AutomationLetsGo instead of posting a second time.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// False until the first drag of the ordering question. That first drag is released at a
        /// fixed point away from the target, and every later drag goes to the target's centre.
        /// </summary>
        private bool _invalidDropLocationAttemptDone;
        /// <summary>
        /// Interaction number copied from StateManager at the start of each state handler. It stays
        /// -1 until the first handler runs.
        /// </summary>
        private int _currentInteraction = -1;

        /// <summary>
        /// Receives the automation script at SetUp interaction 0, under the condition checked
        /// there.
        /// </summary>
        private Dictionary<string, object> listScriptString;
        private readonly IAutomationDetector _automationDetector;

        private DateTime _startTime;

        private readonly IDateTime _dateTime;

        // used in state machine for dragging and dropping
        private Point _startingPoint;
        private Point _endingPoint;

        // Flags to record results
        private bool _passed = true;
        // Flags to record what is expected for flow and score. Allow error in Automation to be detected
        private bool _correctAnswerExpected = true;
        #endregion
        /// <summary>
        /// The base activity is built first, then the automation is wired to this instance. SetFlow
        /// runs last so that _automation is assigned when it reads the test mode and fills Flow; it
        /// also reads DataSet from the base activity. The start time comes from the injected clock.
        /// </summary>
        public Test_MapaDelCuentoPractica(ActivityDependencies dependencies, IAutomation auto,
                IAutomationDetector automationDetector, IDateTime dateTime)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;

            _automation.SetupAutomation(this, true);

            _automationDetector = automationDetector;
            _dateTime = dateTime;
            _startTime = _dateTime.Now;

            SetFlow();
        }

        #region verify and perform actions
        /// <summary>
        /// Every state handler has the same shape: an end check, the base handler in an inner try,
        /// and test actions chosen by interaction in an outer try. The inner catch logs a product
        /// exception and marks the test failed and ended, but the switch still runs afterwards. The
        /// outer catch does the same for errors raised by the test actions.
        /// </summary>
        [State(1)]
        public void SetUp_State()
        {
            // When the automation reports that the activity should end, LetsGo is called instead,
            // and neither the base handler nor any test action runs on this pass.
            if (_automation.CheckToEndActivity())
                LetsGo();
            else
            {
                try
                {
                    // The interaction is read before the base handler runs, so the switch acts on
                    // the interaction this pass started with, even if the base handler changes
                    // StateManager.
                    _currentInteraction = StateManager.Interaction;
                    try
                    {
                        base.SetUp_State();
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                        _logger.Error(ex.StackTrace);
                        _automation.Passed = false;
                        _automation.EndTest = true;
                    }
                    // Interaction 0 is where each handler reports its state to VerifyFlow,
                    // matching the "<state>.0" keys that SetFlow and SelectAnswerOption put into
                    // Flow.
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);

                            // The script is copied only when one exists and the Script bit of the
                            // test type is clear. Every other case goes to the else branch.
                            if ((_automation.Script != null) && ((_automation.TestType & TestTypes.Script) != TestTypes.Script))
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
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
            }
        }

        /// <summary>
        /// Only interactions 0 and 4 do test work here.
        /// </summary>
        [State(2)]
        public void StoryMap_State()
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
                        base.StoryMap_State();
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
                        // At interaction 4 the story map advances by clicking the clickable for
                        // the current question. ClickSprite clicks on one call and releases on a
                        // later call that finds the button down, so the click completes only if
                        // this interaction runs more than once.
                        case 4:
                            ClickSprite(test_storyMapClickables[test_currQuestionNum]);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
            }
        }

        /// <summary>
        /// Interaction 0 prepares the click-an-option path, and interaction 4 drives it.
        /// </summary>
        [State(3)]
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
                            // Automation state 0 sends SelectAnswerOption down the multiple-choice
                            // path: step 0 picks and clicks an option, and step 1 clicks the
                            // checkmark.
                            _automation.State = 0;

                            break;
                        // Called on each pass at this interaction. SelectAnswerOption performs at
                        // most one input step per call.
                        case 4:
                            SelectAnswerOption();
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
            }
        }

        /// <summary>
        /// Interaction 0 prepares the drag path, and interaction 6 starts it.
        /// </summary>
        [State(4)]
        public void OrderingQuestion_State()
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
                        base.OrderingQuestion_State();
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
                            // Automation state 2 sends SelectAnswerOption down the drag path: step
                            // 2 picks and grabs a trama option, and step 3 walks it to the drop
                            // point and releases it.
                            _automation.State = 2;
                            break;
                        // Interaction 6 is where the ordering question takes its input, beginning
                        // at automation state 2.
                        case 6:
                            SelectAnswerOption();
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
            }
        }

        /// <summary>
        /// Arriving here while _correctAnswerExpected is false means the activity accepted an
        /// answer the test chose to be wrong. _passed is cleared, and End_State later hands that
        /// flag to VerifyFlowAtEnd.
        /// </summary>
        [State(5)]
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
                            // ERROR: Reached Correct state when expected Incorrect.
                            if (!_correctAnswerExpected)
                            {
                                _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Correct Answer State when Incorrect answer was expected for Crayon #({0})", _currentAnswerIndex));
                                _passed = false;
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
            }
        }

        /// <summary>
        /// The mirror check of Correct_State: arriving here while a right answer was expected
        /// clears _passed. Interaction 4 sends the retry through SelectAnswerOption. Case 1 left
        /// the automation state at 0, so the retry picks an option again, skipping any that are no
        /// longer enabled.
        /// </summary>
        [State(6)]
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
                            // ERROR: Reached Incorrect state when expected Correct.
                            if (_correctAnswerExpected)
                            {
                                _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In First Wrong Answer State when Correct answer was expected for object #({0})", _currentAnswerIndex));
                                _passed = false;
                            }
                            break;
                        case 4:
                            SelectAnswerOption();
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
            }
        }

        /// <summary>
        /// The same expectation check for the second wrong state. No input is sent from this state.
        /// </summary>
        [State(7)]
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
                            // ERROR: Reached Second Incorrect state when expected Correct.
                            if (_correctAnswerExpected)
                            {
                                _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Second Wrong Answer State when Correct answer was expected for object #({0})", _currentAnswerIndex));
                                _passed = false;
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
            }
        }

        /// <summary>
        /// This is the wrong-answer state of the ordering question. Flow only expects it once
        /// SelectAnswerOption has chosen a wrong trama option.
        /// </summary>
        [State(8)]
        public void TramaIncorrect_State()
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
                        base.TramaIncorrect_State();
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
                            // ERROR: Reached Trama Incorrect state when expected Correct.
                            if (_correctAnswerExpected)
                            {
                                _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In TramaIncorrect Answer State when Correct answer was expected for object #({0})", _currentAnswerIndex));
                                _passed = false;
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
            }
        }

        /// <summary>
        /// Interaction 0 checks the flow, and interaction 4 closes the test.
        /// </summary>
        [State(9)]
        public void End_State()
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
                        base.End_State();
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
                        case 4:
                            // _posted guards interaction 4, which can be reached on more than one
                            // pass: the first posts the result, and any later one calls
                            // AutomationLetsGo with this activity.
                            if (!_posted)
                            {
                                // VerifyFlowAtEnd receives the flag built up by the Correct and
                                // Incorrect checks. It returns the result that is logged and
                                // posted.
                                _passed = _automation.VerifyFlowAtEnd(_passed);

                                _posted = true;
                                _logger.Info("Final result: (" + _passed + "),  TestMode: (" + _automation.TestMode + "),  Dataset: (" + DataSet + ")", false);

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
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
            }
        }

        /// <summary>
        /// Interaction 0 checks the flow. Interaction 3 keeps calling SelectAnswerOption, which
        /// continues whichever drag step the automation state holds.
        /// </summary>
        [State(100)]
        public void WaitOnDragging_State()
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
                        base.WaitOnDragging_State();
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

                        // Each call can move the pointer one step toward the drop point, so the
                        // drag progresses across passes at this interaction.
                        case 3:
                            SelectAnswerOption();
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// Advances the automation's input one step per call, keyed by _automation.State, which the
        /// Question and OrderingQuestion handlers seed with 0 or 2. A step moves State on only once
        /// its input action is complete, so the method relies on being called again on later
        /// passes.
        /// </summary>
        public void SelectAnswerOption()
        {
            // States 0 and 1 answer the multiple-choice question, and states 2 and 3 drag a trama
            // option to its target. Any other value does nothing.
            switch (_automation.State)
            {
                case 0:  // Move towards object state
                    // Our error detection for result alg needs to know what to expect at the Correct and Incorrect states.
                    // ** NOTE: Any development updates must be accounted for in this test script. **
                    if ((_automation.TestMode == TestModes.AllCorrect_1) ||
                         (_automation.TestMode == TestModes.Right_3) ||
                         ((_automation.TestMode == TestModes.StressTest) && _automation.GetAnswer(_currentAnswerIndex.ToString())))
                    {
                        // Get Right answer
                        _currentAnswerIndex = test_rightOptionIndex;
                        // Recorded so the Correct and Incorrect state handlers can compare the
                        // activity's judgement with what the test intended.
                        _correctAnswerExpected = true;
                    }
                    else if ((_automation.TestMode == TestModes.AllIncorrect_2) ||
                         (_automation.TestMode == TestModes.Wrong_4) ||
                         ((_automation.TestMode == TestModes.StressTest) && !_automation.GetAnswer(_currentAnswerIndex.ToString())))
                    {
                        // Get one of the two wrong answers
                        if (test_rightOptionIndex == 0)
                        {
                            // Picks a wrong option out of three, skipping one that is no longer
                            // enabled. Right index 0 gives 1, or 2 if 1 is disabled; right 1 gives
                            // 2, or 0; right 2 gives 0, or 1. A right index outside 0 to 2 leaves
                            // _currentAnswerIndex unchanged.
                            if (test_optionClickables[test_rightOptionIndex + 1].IsEnabled)
                                _currentAnswerIndex = test_rightOptionIndex + 1;
                            else
                                _currentAnswerIndex = test_rightOptionIndex + 2;
                        }
                        else if (test_rightOptionIndex == 1)
                        {
                            if (test_optionClickables[test_rightOptionIndex + 1].IsEnabled)
                                _currentAnswerIndex = test_rightOptionIndex + 1;
                            else
                                _currentAnswerIndex = 0;
                        }
                        else if (test_rightOptionIndex == 2)
                        {
                            if (test_optionClickables[0].IsEnabled)
                                _currentAnswerIndex = 0;
                            else
                                _currentAnswerIndex = test_rightOptionIndex - 1;
                        }

                        // Add new expected states for the possibility of reporting incorrect answers.
                        if (!_automation.Flow.ContainsKey(String.Format("{0}.0", (int)FirstIncorrect)))
                        {
                            // Flow starts without the incorrect states, because SetFlow does not
                            // know whether wrong answers will be given. Both keys are added on the
                            // first wrong pick, and the check on FirstIncorrect keeps later picks
                            // from adding them again.
                            _automation.Flow.Add(String.Format("{0}.0", (int)FirstIncorrect), false);
                            _automation.Flow.Add(String.Format("{0}.0", (int)SecondIncorrect), false);
                        }
                        _correctAnswerExpected = false;
                    }

                    // Click answer item.
                    if (ClickSprite(test_optionClickables[_currentAnswerIndex]))
                        _automation.State += 1;
                    break;

                // Case 0 reaches this step only on the call where ClickSprite releases over the
                // chosen option. The checkmark is clicked the same two-call way, and State then
                // returns to 0 for the next answer.
                case 1: // Click the checkmark
                    if (ClickSprite(test_checkmark))
                        _automation.State = 0;
                    break;

                // Same choice as case 0 but over the trama clickables. In AllIncorrect_2 and
                // Wrong_4 the right answer is taken once test_numTries equals 2, so those modes
                // end the ordering question with a correct drop. That is why SetFlow expects
                // Correct for them when DataSet is above 13.
                case 2:  // Move towards object state
                    // Our error detection for result alg needs to know what to expect at the Correct and Incorrect states. 
                    // ** NOTE: Any development updates must be accounted for in this test script. **
                    if ((_automation.TestMode == TestModes.AllCorrect_1) ||
                         (_automation.TestMode == TestModes.Right_3) ||
                         (_automation.TestMode == TestModes.StressTest && _automation.GetAnswer(_currentAnswerIndex.ToString())) ||
                         ((_automation.TestMode == TestModes.AllIncorrect_2 || _automation.TestMode == TestModes.Wrong_4) && (test_numTries == 2)))
                    {
                        // Get Right answer                    
                        _currentAnswerIndex = test_rightOptionIndex;
                        _correctAnswerExpected = true;
                    }
                    else if ((_automation.TestMode == TestModes.AllIncorrect_2) ||
                         (_automation.TestMode == TestModes.Wrong_4) ||
                         ((_automation.TestMode == TestModes.StressTest) && !_automation.GetAnswer(_currentAnswerIndex.ToString())))
                    {
                        // Get one of the two wrong answers
                        if (test_rightOptionIndex == 0)
                        {
                            // The wrong pick follows the same table as case 0, checked against
                            // test_tramaClickables: for example, right index 1 with option 2
                            // disabled gives 0.
                            if (test_tramaClickables[test_rightOptionIndex + 1].IsEnabled)
                                _currentAnswerIndex = test_rightOptionIndex + 1;
                            else
                                _currentAnswerIndex = test_rightOptionIndex + 2;
                        }
                        else if (test_rightOptionIndex == 1)
                        {
                            if (test_tramaClickables[test_rightOptionIndex + 1].IsEnabled)
                                _currentAnswerIndex = test_rightOptionIndex + 1;
                            else
                                _currentAnswerIndex = 0;
                        }
                        else if (test_rightOptionIndex == 2)
                        {
                            if (test_tramaClickables[0].IsEnabled)
                                _currentAnswerIndex = 0;
                            else
                                _currentAnswerIndex = test_rightOptionIndex - 1;
                        }

                        // Add new expected state for the possibility of reporting incorrect answers.
                        if (!_automation.Flow.ContainsKey(String.Format("{0}.0", (int)TramaIncorrect)))
                        {
                            // Only TramaIncorrect is added here, and only on the first wrong trama
                            // pick.
                            _automation.Flow.Add(String.Format("{0}.0", (int)TramaIncorrect), false);
                        }
                        _correctAnswerExpected = false;
                    }

                    // On the retry, try releasing the option outside the drop location radius.
                    // Expecting an error state and non-advance to the next state.
                    if (_invalidDropLocationAttemptDone)
                    {
                        // The drop point is the centre of the target indexed by test_numTries. For
                        // example, a target at (200, 300) with width 80 and height 40 gives an end
                        // point of (240, 320).
                        _endingPoint = test_tramaTargets[test_numTries].Location;
                        _endingPoint.X += test_tramaTargets[test_numTries].Width / 2;
                        _endingPoint.Y += test_tramaTargets[test_numTries].Height / 2;
                    }
                    else
                    {
                        // The flag starts false, so the first drag of the run ends at the fixed
                        // point (100, 500). The activity is then expected to show an error and not
                        // advance. Setting the flag sends every later drag to the target centre.
                        _endingPoint.X = 100;
                        _endingPoint.Y = 500;
                        _invalidDropLocationAttemptDone = true;
                    }

                    // ClickOnSprite presses on the chosen option and returns the point where the
                    // drag starts. Step 3 then moves that point.
                    _startingPoint = _automation.Controller.ClickOnSprite(test_tramaClickables[_currentAnswerIndex]);
                    _automation.State += 1;
                    break;

                case 3:  // Release object into slot state
                    const float SPEED = 10.0f;
                    // WalkToPoint takes _startingPoint by reference, so each call can carry it
                    // toward _endingPoint at SPEED. The button is released and State set back to 2
                    // only when the click is still being processed and the walk reports
                    // completion. The next answer then starts with a fresh pick.
                    if (_automation.Controller.IsProcessingClick
                        && _automation.Controller.WalkToPoint(ref _startingPoint, _endingPoint, SPEED))
                    {
                        _automation.Controller.ReleaseMouseButton();
                        _automation.State = 2;
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Two-call click used by the multiple-choice and story-map steps. A call that finds mouse
        /// button 0 down releases it and returns true; otherwise it clicks the sprite and returns
        /// false. Callers therefore advance only on a later, releasing call.
        /// </summary>
        private bool ClickSprite(ISprite spriteToClick)
        {
            bool foundSprite;

            if (_automation.Controller.IsMouseButtonPressed(0))
            {
                _automation.Controller.ReleaseMouseButton();
                foundSprite = true;
            }
            else
            {
                _automation.Controller.ClickOnSprite(spriteToClick);
                foundSprite = false;
            }
            return foundSprite;
        }

        /// <summary>
        /// Builds the expected flow as keys "&lt;state value&gt;.0" mapped to false; for example, a
        /// state whose value is 3 gives "3.0". SetUp, StoryMap, Question and End are added in every
        /// mode, and OrderingQuestion and the dragging state only when DataSet is above 13. Correct
        /// is added in the right-answer modes, and in the wrong-answer modes only when DataSet is
        /// above 13. Incorrect states are added later by SelectAnswerOption.
        /// </summary>
        private void SetFlow()
        {
            _automation.Flow.Add(String.Format("{0}.0", (int)SetUp), false);
            _automation.Flow.Add(String.Format("{0}.0", (int)StoryMap), false);
            _automation.Flow.Add(String.Format("{0}.0", (int)Question), false);
            if (DataSet > 13)
            {
                _automation.Flow.Add(String.Format("{0}.0", (int)OrderingQuestion), false);
                _automation.Flow.Add(String.Format("{0}.0", (int)WaitOnDraggingState), false);
            }
            if ((_automation.TestMode == TestModes.AllCorrect_1) ||
                    (_automation.TestMode == TestModes.Right_3))
            {
                _automation.Flow.Add(String.Format("{0}.0", (int)Correct), false);
            }
            if ((_automation.TestMode == TestModes.AllIncorrect_2) ||
                    (_automation.TestMode == TestModes.Wrong_4))
            {
                // Wrong-answer modes still reach Correct on the drag path, because step 2 switches
                // to the right option when test_numTries is 2.
                if (DataSet > 13)
                {
                    _automation.Flow.Add(String.Format("{0}.0", (int)Correct), false);
                }
            }
             // End is added last, whatever the mode or data set.
             _automation.Flow.Add(String.Format("{0}.0", (int)End), false);
        }
    }
}
