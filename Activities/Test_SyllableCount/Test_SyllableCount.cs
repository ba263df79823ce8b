/*
 * Drives the syllable-count activity by itself under test, using a subclass whose state handlers
 * hide the base ones with `new`. Most handlers run the base handler and then act on the
 * interaction number captured on entry: they verify the flow, press or release sprites, or check
 * that reaching the state fits the test mode. The constructor registers with the automation, fills
 * the expected flow with keys of the form "state.0" for the current TestMode and DataSet, and
 * loads named assets outside GUI mode. Per-question click counters are set at each question's
 * start interaction and then used up by ClickButton and ClickSubmit, which move one step per call.
 * Failed checks clear _passed, which Final_State combines with the end-of-flow check and posts
 * once.
 */
using System;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Globals;
using Imagine.Interface.Messenger;
using Imagine.Interface.Sprites;
using Imagine.Activities.SyllableCount;
using Imagine.Interface.Enum;
using Imagine.Automation;
using Imagine.Automation.Interface;
using UnityEngine;


namespace Imagine.Activities.Test_SyllableCount
{
    /// <summary>
    /// AllCorrect is the declared default mode and AllIncorrect is also declared. The handlers
    /// below also branch on TestModes.DataDriven.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.AllCorrect, isDefault:true)]
    [AutomationMode(TestModes.AllIncorrect, true)]
    public class Test_SyllableCount : SyllableCount.SyllableCount
    {
        /// <summary>
        /// Number of syllable buttons to press for a correct answer. It is copied from
        /// test_currentWordNumOfSyllables at each question's start interaction.
        /// </summary>
        private int _numCorrctClicks = 0;
        /// <summary>
        /// Number of syllable buttons to press for a wrong answer, chosen so it never equals the
        /// correct count. A one-syllable word gets 2 presses and any other word gets 1.
        /// </summary>
        private int _numInCorrectClicks = 0;
        /// <summary>
        /// Count of completed press-and-release pairs on syllable buttons in the current attempt.
        /// It is also the index of the next button ClickButton presses.
        /// </summary>
        private int _numberTimesClickButton;
        /// <summary>
        /// Press/release toggle for ClickButton: 0 means the next call presses, 1 means it
        /// releases.
        /// </summary>
        private int _switchCountClickButton;
        /// <summary>
        /// Step counter for ClickSubmit: 0 presses the done button, 1 releases it, and 2 or more
        /// does nothing until a handler sets it back to 0.
        /// </summary>
        private int _switchCountSubmitButton;
        /// <summary>
        /// Incremented at each question's start interaction. Its decimal string is the key passed
        /// to GetAnswer in DataDriven mode, so the first question counted is "1".
        /// </summary>
        private int _questionNum;
        /// <summary>
        /// Holds StateManager.Interaction as read before the base handler runs. The switch in each
        /// handler acts on that value even if the base handler moves the interaction on.
        /// </summary>
        private int _currentInteraction = -1;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        private readonly IAutomationDetector _automationDetector;
        /// <summary>
        /// Starts true and is only ever set to false, by the checks in Correct_State and
        /// First_Incorrect_State. Final_State passes it to VerifyFlowAtEnd.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Makes Final_State post the result only once. Later calls at the same interaction advance
        /// the activity instead.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Set when First_Incorrect_State is reached in a mode where a miss is expected, and
        /// cleared at each question start. Correct_State reads it to tell whether a miss came
        /// before the correct answer.
        /// </summary>
        private bool _missedOnce;
        public Test_SyllableCount(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector, IProgressDotsFactory progressDotsFactory)
            : base(dependencies, progressDotsFactory)
        {
            // SetFlow and MockDownloadDemo must run after these assignments because they read
            // _automation and _automationDetector.
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            _automationDetector = automationDetector;
            SetFlow();
            MockDownloadDemo();
        }

        /// <summary>
        /// The number in the State attribute matches the flow key built in SetFlow, for example 10
        /// gives "10.0". This state only hands the base handler and the current state and
        /// interaction to EmptyAutomationState and sends no input of its own.
        /// </summary>
        [State(10)]
        public new void Intro_State()
        {
            _automation.EmptyAutomationState(base.Intro_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Hands the base demo handler to EmptyAutomationState in the same way as Intro_State.
        /// </summary>
        [State(11)]
        public new void Demo_State()
        {
            _automation.EmptyAutomationState(base.Demo_State, StateManager.State, StateManager.Interaction);
        }

        [State(12)]
        public new void DemoFirstSyllable_State()
        {
            // When the automation reports that the activity should end, LetsGo is called instead
            // of the base handler. No input is sent on that pass.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                // The outer catch logs faults in the automation logic, while the inner catch logs
                // faults raised by the base activity. Because the inner catch swallows base
                // errors, the switch below still runs after a base error.
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try
                    {
                        base.DemoFirstSyllable_State();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                    }
                    // Demo of the first syllable. Interaction 0 checks the flow, interaction 1
                    // presses the first syllable button and interaction 2 releases it, so the
                    // press and release land on separate interactions.
                    switch (_currentInteraction)
                    {
                        case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 1: _automation.Controller.ClickOnSprite(test_buttonRecList[0]); break;

                        case 2: _automation.Controller.ReleaseMouseButton(); break;

                    }                    
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(13)]
        public new void DemoSecondSyllable_State()
        {
            // Same end-check and error split as DemoFirstSyllable_State.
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
                        base.DemoSecondSyllable_State();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                    }
                    // Demo of the second syllable. The press of button index 1 happens at
                    // interaction 3 and its release at interaction 4.
                    switch (_currentInteraction)
                    {
                        case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 3: _automation.Controller.ClickOnSprite(test_buttonRecList[1]); break;

                        case 4: _automation.Controller.ReleaseMouseButton(); break;

                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(14)]
        public new void DemoFinish_State()
        {
            // Same end-check and error split as DemoFirstSyllable_State.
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
                        base.DemoFinish_State();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {
                        case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        // Each call at interaction 4 moves ClickSubmit one step: press the done
                        // button, then release it, then nothing.
                        case 4: ClickSubmit();break;

                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }
        /// <summary>
        /// State 20 adds no input and goes through EmptyAutomationState like the intro.
        /// </summary>
        [State(20)]
        public new void Syllable_State()
        {
            _automation.EmptyAutomationState(base.Syllable_State, StateManager.State, StateManager.Interaction);
        }

        [State(30)]
        public new void FirstTargetWordState()
        {
            // Same end-check and error split as the demo handlers.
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
                        base.FirstTargetWordState();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {
                        case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;

                        // Start of a question: resets the click counters, the submit step and the
                        // miss flag, then picks the press counts. Example: a three-syllable word
                        // gives 3 correct and 1 incorrect press, and a one-syllable word gives 1
                        // and 2.
                        case 9: _questionNum++;
                                _switchCountClickButton = 0;
                                _switchCountSubmitButton = 0;
                                _numberTimesClickButton = 0;
                                _missedOnce = false;
                            _numCorrctClicks = test_currentWordNumOfSyllables;
                            if (test_currentWordNumOfSyllables == 1)
                            {
                                _numInCorrectClicks = 2;
                            }
                            else
                            {
                                _numInCorrectClicks = 1;
                            }
                                break;

                        // Each call performs one step of the answer. In AllCorrect with a
                        // two-syllable word, six calls press button 0, release it, press button 1,
                        // release it, then press and release the done button. DataDriven has no
                        // branch at this interaction.
                        case 10: 
                            if (_automation.TestMode == TestModes.AllCorrect)
                            {
                                if (_numberTimesClickButton < _numCorrctClicks)
                                {
                                    ClickButton(_numberTimesClickButton);
                                }
                                else
                                {
                                    ClickSubmit();
                                }
                            }
                            // This is a separate if rather than an else, but only one of the two
                            // mode checks can match.
                            if (_automation.TestMode == TestModes.AllIncorrect)
                            {
                                if (_numberTimesClickButton < _numInCorrectClicks)
                                {
                                    ClickButton(_numberTimesClickButton);
                                }
                                else
                                {
                                    ClickSubmit();
                                }
                            } break;

                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }     
        }

        [State(40)]
        public new void OtherTargetWordsState()
        {
            // Same end-check and error split as FirstTargetWordState; here the question start
            // comes at interaction 5 and the answering at interaction 6.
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
                        base.OtherTargetWordsState();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;

                        // Same reset and choice of press counts as interaction 9 of
                        // FirstTargetWordState, done for every later word.
                        case 5: _questionNum++;
                            _switchCountClickButton = 0;
                            _switchCountSubmitButton = 0;
                            _numberTimesClickButton = 0;
                            _missedOnce = false;
                            _numCorrctClicks = test_currentWordNumOfSyllables;
                            if (test_currentWordNumOfSyllables == 1)
                            {
                                _numInCorrectClicks = 2;
                            }
                            else
                            {
                                _numInCorrectClicks = 1;
                            }
                            break;

                        // AllCorrect and AllIncorrect answer step by step exactly as in
                        // FirstTargetWordState.
                        case 6:
                        if (_automation.TestMode == TestModes.AllCorrect)
                        {
                            if (_numberTimesClickButton < _numCorrctClicks)
                            {
                                ClickButton(_numberTimesClickButton);
                            }
                            else
                            {
                                ClickSubmit();
                            }
                        }
                        if (_automation.TestMode == TestModes.AllIncorrect)
                        {
                            if (_numberTimesClickButton < _numInCorrectClicks)
                            {
                                ClickButton(_numberTimesClickButton);
                            }
                            else
                            {
                                ClickSubmit();
                            }
                        }
                        if (_automation.TestMode == TestModes.DataDriven)
                        {
                            // In DataDriven mode the answer key for this question number decides
                            // whether the correct or the incorrect press count is used.
                            if (_automation.GetAnswer(_questionNum.ToString()))
                            {
                                if (_numberTimesClickButton < _numCorrctClicks)
                                {
                                    ClickButton(_numberTimesClickButton);
                                }
                                else
                                {
                                    ClickSubmit();
                                }
                            }
                            else
                            {
                                if (_numberTimesClickButton < _numInCorrectClicks)
                                {
                                    ClickButton(_numberTimesClickButton);
                                }
                                else
                                {
                                    ClickSubmit();
                                }
                                // When the key says this question is to be missed, the
                                // incorrect-path states 60, 70 and 80 become expected in the flow.
                                // The ContainsKey guards stop the same key from being added twice
                                // across repeated calls at this interaction or later missed
                                // questions.
                                if (!(_automation.Flow.ContainsKey((60) + ".0")))
                                    _automation.Flow.Add((60) + ".0", false);
                                if (!(_automation.Flow.ContainsKey((70) + ".0")))
                                    _automation.Flow.Add((70) + ".0", false);
                                if (!(_automation.Flow.ContainsKey((80) + ".0")))
                                    _automation.Flow.Add((80) + ".0", false);
                            }
                        } break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(50)]
        public new void Correct_State()
        {
            // Same end-check and error split as the other answer states.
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
                        _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            // In AllIncorrect mode a correct result must come only after at least
                            // one miss, except in DataSet 1, which is exempt from this check.
                            if(_automation.TestMode == TestModes.AllIncorrect)
                            {
                                if(_missedOnce == false && DataSet != 1)
                                {
                                    _logger.Error("Test should not be in State 3 (Correct_State) unless missing the question at least one time. TestMode is: " + _automation.TestMode + " -- Dataset is: " + DataSet + " -- Test Word is: " + test_currentWord);
                                    _passed = false;
                                }
                            }
                            // In DataDriven mode a question whose key is false must likewise have
                            // been missed before it is marked correct. Questions keyed true are
                            // not checked here.
                            if(_automation.TestMode == TestModes.DataDriven)
                            {
                                if(_automation.GetAnswer(_questionNum.ToString()) == false)
                                {
                                    if (_missedOnce == false)
                                    {
                                        _logger.Error("Test should not be in State 3 (Correct_State) unless missing the question at least one time. TestMode is: " + _automation.TestMode + " -- Dataset is: " + DataSet + " -- Test Word is: " + test_currentWord);
                                        _passed = false;
                                    }
                                }
                            }
                        break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(60)]
        public new void First_Incorrect_State()
        {
            // Same end-check and error split as the other answer states.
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
                        base.First_Incorrect_State();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            // In AllCorrect mode no miss should happen, so reaching this state
                            // fails the run.
                            if (_automation.TestMode == TestModes.AllCorrect)
                            {
                                _logger.Error("Should not be in State 4 (First_Incorrect_State. We are in the AllCorrect test mode and missed a question. TestMode is: " + _automation.TestMode + " -- Dataset is: " + DataSet + " -- Test Word is: " + test_currentWord);
                                _passed = false;
                            }
                            else if (_automation.TestMode == TestModes.DataDriven)
                            {
                                // In DataDriven mode this state is wrong for a question keyed true
                                // and expected for one keyed false. The expected case records the
                                // miss for Correct_State.
                                if(_automation.GetAnswer(_questionNum.ToString()))
                                {
                                    _logger.Error("Should not be in State 4 (First_Incorrect_State). In DataDriven TestMode and the answer key for the question was set to true. TestMode is: " + _automation.TestMode + " -- Dataset is: " + DataSet + " -- Test Word is: " + test_currentWord);
                                    _passed = false; 
                                }
                                else 
                                {
                                    _missedOnce = true;
                                }
                            }
                            else
                            {
                                // Only AllIncorrect reaches this branch, where a miss is expected.
                                _missedOnce = true;
                            } break;
                                

                        // Clears the button count and the submit step so the retry starts again
                        // from button 0 with a fresh press of the done button.
                        case 6:
                            _numberTimesClickButton = 0;
                            _switchCountSubmitButton = 0;
                            break;
                        // The retry again uses the incorrect press count in every mode. Example: a
                        // two-syllable word gets one button press and then submit.
                        case 7:
                            if (_numberTimesClickButton < _numInCorrectClicks)
                            {
                                ClickButton(_numberTimesClickButton);
                            }
                            else
                            {
                                ClickSubmit();
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(70)]
        public new void Second_IncorrectState()
        {
            // Same end-check and error split as First_Incorrect_State.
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
                        base.Second_IncorrectState();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {
                        case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;

                        // Resets the counters before the next attempt, as interaction 6 of
                        // First_Incorrect_State does.
                        case 3: _numberTimesClickButton = 0;
                            _switchCountSubmitButton = 0;
                            break;
                        // This attempt uses the correct press count.
                        case 4:
                            if (_numberTimesClickButton < _numCorrctClicks)
                            {
                                ClickButton(_numberTimesClickButton);
                            }
                            else
                            {
                                ClickSubmit();
                            }
                            break;

                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(80)]
        public new void Second_Incorrect_Instruct_State()
        {
            // Same end-check and error split as the other incorrect states.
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
                        base.Second_Incorrect_Instruct_State();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {
                        case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        // Answers with the correct press count. This handler does not reset the
                        // counters, so it continues from whatever values they had on entry.
                        case 2: if (_numberTimesClickButton < _numCorrctClicks)
                            {
                                ClickButton(_numberTimesClickButton);
                            }
                            else
                            {
                                ClickSubmit();
                            }
                            break;
                        

                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [State(90)]
        public new void Final_State()
        {
            // Same end-check and error split as the other handlers.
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
                        base.Final_State();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {
                        case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        // On the first call at interaction 3, VerifyFlowAtEnd combines _passed
                        // with the end-of-flow check, and the result is logged and posted. Any
                        // later call at interaction 3 advances the activity through
                        // AutomationLetsGo instead.
                        case 3: if(_posted == false)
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
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        /// <summary>
        /// The reward screen only acts at interaction 43, where it advances the activity through
        /// AutomationLetsGo.
        /// </summary>
        [State(-9999)]
        public new void RewardScreenState()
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
                        base.RewardScreenState();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {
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
        }

        /// <summary>
        /// Takes two calls per button: the first presses test_buttonRecList[buttonIndex] and the
        /// second releases it and counts the press. Callers pass _numberTimesClickButton, so after
        /// button 0 is released the next press goes to button 1.
        /// </summary>
        private void ClickButton(int buttonIndex)
        {
            switch (_switchCountClickButton)
            {
                case 0:
                    _automation.Controller.ClickOnSprite(test_buttonRecList[buttonIndex]);
                    _switchCountClickButton = 1;
                    break;
                case 1:
                    _automation.Controller.ReleaseMouseButton();
                    _switchCountClickButton = 0;
                    _numberTimesClickButton++;
                    break;
            }
        }

        /// <summary>
        /// Presses and then releases the done button over two calls, after which further calls do
        /// nothing until the step counter is reset at a question start or a retry.
        /// </summary>
        private void ClickSubmit()
        {
            switch (_switchCountSubmitButton)
            {
                case 0:
                    _automation.Controller.ClickOnSprite(test_doneButtonRec);
                    _switchCountSubmitButton++;
                    break;

                case 1:
                    _automation.Controller.ReleaseMouseButton();
                    _switchCountSubmitButton++;
                    break;
            }
        }

        /// <summary>
        /// Builds the expected flow as keys "state.0" starting at false, which VerifyFlow and
        /// VerifyFlowAtEnd use. Demo keys 11 to 14 are added only for DataSet 1 and only in the
        /// AllCorrect and AllIncorrect modes.
        /// </summary>
        private void SetFlow()
        {
            // Demo states are only in dataSet 1
            if (_automation.TestMode == TestModes.AllCorrect)
            {
                if (DataSet == 1)
                {
                    _automation.Flow.Add(11 + ".0", false); // Demo
                    _automation.Flow.Add(12 + ".0", false); // Demo 1st Syl
                    _automation.Flow.Add(13 + ".0", false); // Demo 2nd Syl
                    _automation.Flow.Add(14 + ".0", false); // Demo Finish
                }
            }
            // AllCorrect expects only the main path from 10 to 50 and then 90, with none of the
            // incorrect states.
            if (_automation.TestMode == TestModes.AllCorrect)
            {
                _automation.Flow.Add(10 + ".0", false); // Start
                _automation.Flow.Add(20 + ".0", false); // Syllable
                _automation.Flow.Add(30 + ".0", false); // First TargetWord
                _automation.Flow.Add(40 + ".0", false);
                _automation.Flow.Add(50 + ".0", false);
                _automation.Flow.Add(90 + ".0", false); // Ending
            }

            // The AllIncorrect demo keys are added under the same DataSet 1 condition as for
            // AllCorrect.
            if(_automation.TestMode == TestModes.AllIncorrect)
            {
                if(DataSet == 1)
                {
                    _automation.Flow.Add(11 + ".0", false); // Demo
                    _automation.Flow.Add(12 + ".0", false); // Demo 1st Syl
                    _automation.Flow.Add(13 + ".0", false); // Demo 2nd Syl
                    _automation.Flow.Add(14 + ".0", false); // Demo Finish
                }           
            }
            // AllIncorrect also expects 60, 70 and 80, because every question is missed on
            // purpose.
            if (_automation.TestMode == TestModes.AllIncorrect)
            {
                _automation.Flow.Add(10 + ".0", false); // Start
                _automation.Flow.Add(20 + ".0", false); // Syllable
                _automation.Flow.Add(30 + ".0", false); // TargetWord
                _automation.Flow.Add(40 + ".0", false);
                _automation.Flow.Add(50 + ".0", false);
                _automation.Flow.Add(60 + ".0", false);
                _automation.Flow.Add(70 + ".0", false);
                _automation.Flow.Add(80 + ".0", false);
                _automation.Flow.Add(90 + ".0", false); // Ending
            }

            // DataDriven starts with the main path only. OtherTargetWordsState adds 60, 70 and 80
            // at run time when a question's key is false.
            if (_automation.TestMode == TestModes.DataDriven)
            {
                _automation.Flow.Add(10 + ".0", false);
                _automation.Flow.Add(20 + ".0", false);
                _automation.Flow.Add(30 + ".0", false);
                _automation.Flow.Add(40 + ".0", false);
                _automation.Flow.Add(50 + ".0", false);
                _automation.Flow.Add(90 + ".0", false);
            }
        }
        
        /*
*  
*  Functions for "mocking" data, only needed 
*  for running automation without the xml and wav file download system
*   
*   
*   */
        private void MockDownloadDemo()
        {
            // Only when not in GUI mode and not in DataSet 1, the graphic and audio named below
            // are loaded through InitializeGraphic and InitializeAudio.
            if(_automationDetector.IsGUIMode == false)
            {
                if(DataSet != 1)
                {
                    InitializeGraphic("Q1WordGraphic");
                    InitializeAudio("Q1Syllable1Audio");
                    InitializeAudio("Q1Syllable2Audio");
                    InitializeAudio("Q1TargetWordAccented");
                    InitializeAudio("Q1WordAudio");
                }
            }
        }
    }
}
