/*
 * Drives the inferential-questions activity through an automated run by subclassing it. Each
 * [State(n)] method first runs the base step for that state, then acts on the StateManager's
 * current interaction index: it verifies the flow, clicks sprites, or releases a click that is
 * still held. The test mode (Good or Bad) decides whether answers are picked correctly or wrongly
 * first, and the Bad path reaches the extra incorrect-answer states. AnswerToClick, fed by
 * GetAnswers, resolves which button to click from the current question's correct letter.
 * _incorrectAnswerCount and selectCnt carry state between calls so the next pick and the
 * answer-then-submit sequence line up. SetFlow, called from the constructor, registers the states
 * expected for the mode, and State19 posts the final result after VerifyFlowAtEnd has checked
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.IntroToInferentialQuestions;
using Imagine.Activities3D;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Commands;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.UI;
using UnityEngine;

namespace Imagine.Activities.Test_IntroToInferentialQuestions
{
    /// <summary> 
    ///  Derived class for IntroToInferentialQuestions, here we can add any test only methods that are not already provided
    ///     in the base class.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.Good, true)]
    [AutomationMode(TestModes.Bad, true)]
    public class Test_IntroToInferentialQuestions : global::Imagine.Activities.IntroToInferentialQuestions.IntroToInferentialQuestions
    {
        // used by flow analysis
        private int _currentInteraction = -1;

        /// <summary>
        /// Has no storage of its own: reading or setting it goes straight to the automation
        /// object's EndTest flag.
        /// </summary>
        private bool _letsGo
        {
            get { return _automation.EndTest; }
            set { _automation.EndTest = value; }
        }

        // end of flow analysis
        
        private DateTime _started = DateTime.Now; // just initializing for the compiler
        /// <summary>
        /// Automation service given to the constructor; every state reaches the controller, test
        /// mode, flow table and error logging through it.
        /// </summary>
        private readonly IAutomation _automation;
        private const int TWO = 2;
        private const int THREE = 3;
        
        // Used for test support
        private readonly ILogger _logger;
        /// <summary>
        /// Running result handed to VerifyFlowAtEnd in State19; it starts true and only that call
        /// replaces it.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Set once the final result is posted, so State19 posts at most once and later calls move
        /// on to AutomationLetsGo.
        /// </summary>
        private bool _posted;
        private ISprite _plReply;
        /// <summary>
        /// Button the next correct-answer click targets; AnswerToClick refreshes it in Good mode,
        /// and in Bad mode when _incorrectAnswerCount is 1.
        /// </summary>
        private IButtonSprite _CorrectAnswer;
        /// <summary>
        /// Button the next wrong-answer click targets in Bad mode; AnswerToClick sets it to the
        /// first wrong button when _incorrectAnswerCount is 0 and to the second when it is 2.
        /// </summary>
        private IButtonSprite _inCorrectAnswer;
        private List<IButtonSprite> _incorrect;
        private List<IButtonSprite> _correct;
        private bool[] IncorrectStatesVisited = new bool[4];       
        /// <summary>
        /// Selector read by AnswerToClick in Bad mode: 0 picks the first wrong answer, 2 the second
        /// wrong answer and 1 the correct one. The states set it after each click so the next retry
        /// or question gets the right pick. For example, after the wrong click in State8 it is 1,
        /// so State12's lookup resolves the correct button.
        /// </summary>
        private int _incorrectAnswerCount;
        private int ClickBrain;
        private int _currentQuestionIndex;
        private int _questionNumber = 1;
        private int waitTime = 300;
        /// <summary>
        /// Step counter for the answer-then-submit sequence in the answer states. It stays 0 until
        /// a pending answer click is released, then becomes 1, after which the same interaction
        /// clicks Test_SubmitButton instead of an answer.
        /// </summary>
        private int selectCnt;
        
        private ISprite _picToClick;
        private int[] _currentAnswerArray;
        private DateTime _startTime;
        private readonly IDateTime _dateTime;
        
        /// <summary>
        /// _automation must be assigned before SetFlow runs, because SetFlow reads
        /// _automation.TestMode; _started is re-read from the injected clock, replacing the field
        /// initializer's DateTime.Now.
        /// </summary>
        public Test_IntroToInferentialQuestions(ActivityDependencies dependencies, IAutomation auto,
            IDateTime dateTime) : base(dependencies)
        {
            _dateTime = dateTime;
            _started = _dateTime.Now;
            _automation = auto;
            _logger = dependencies.Logger;

            // Hands this activity to the automation before the expected flow is built.
            _automation.SetupAutomation(this, true);

            // The Bad-mode entries are only added if TestMode is already set at this point.
            SetFlow();
        }

        #region automation states and methods

        /// <summary>
        /// Introduction state, and the pattern the other scripted states repeat: run the base step,
        /// then act on the interaction index. The inner try keeps a failure in the activity step
        /// from stopping the scripted action, and the outer try covers the scripted actions
        /// themselves.
        /// </summary>
        [State(1)]
        public void State1()
        {
            // When the automation reports the run is over, control goes to LetsGo and both the
            // activity step and the scripted action are skipped.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Captured before the activity step runs, so the switch below acts on the
                // interaction this call started with even if that step changes it.
                _currentInteraction = StateManager.Interaction;

                try
                {
                    Introduction();
                }
                catch (Exception ex)
                {
                    // Logged as an activity error and swallowed, so the switch below still runs
                    // for this interaction.
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Records state 1 at interaction 0 against the flow entries added in
                        // SetFlow.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                    // Disabled only while showing, so repeated calls at interaction 0 do nothing
                    // more to the bar.
                    if (UtilBar.IsShowing == true)
                    {
                        _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                        UtilBar.Disable();
                    }
                          break;
                    case 8:
                        //click on "my book is ready" button
                        _automation.Controller.ClickOnSprite(Test_InferentialText);
                        break;
                    case 9:
                        //releases mouse button if still processing click
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(ELinkControlButton.Left);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Failures in the scripted actions are logged separately as automation errors, and
                // the state returns normally.
                _automation.LogAutomationError(ex,StateManager.State, StateManager.Interaction);
            }
        }

        [State(2)]
        public void State2()
        {
            // Nothing is clicked in this state. The base step and the current state and
            // interaction go to EmptyAutomationState, and states 3, 4, 6, 7, 11, 13 and 16 use it
            // the same way.
            _automation.EmptyAutomationState(SetupPagesAndQuestion, StateManager.State, StateManager.Interaction);
        }

        [State(3)]
        public void State3()
        {
            _automation.EmptyAutomationState(ShowQuestionAndAnswers, StateManager.State, StateManager.Interaction);
        }

        [State(4)]
        public void State4()
        {
            _automation.EmptyAutomationState(Question1Instructions, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Follows the State1 pattern with the base Question1InstructionsForLookInBrain step; only
        /// interactions 0, 4 and 5 act.
        /// </summary>
        [State(5)]
        public void State5()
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
                    Question1InstructionsForLookInBrain();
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

                    case 4:
                        //click on brain
                        _automation.Controller.ClickOnSprite(Test_BrainGraphic);
                        break;

                    case 5:
                        //releases mouse button if still processing click
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(ELinkControlButton.Left);
                        }
                        break;
                }
            }
            catch(Exception ex)
            {
                _automation.LogAutomationError(ex,StateManager.State, StateManager.Interaction);
            }
        }

        [State(6)]
        public void State6()
        {
            _automation.EmptyAutomationState(ReadBookToStudent, StateManager.State, StateManager.Interaction);
        }

        [State(7)]
        public void State7()
        {
            _automation.EmptyAutomationState(Question3Instructions, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Question 1 answer state. Interaction 0 resolves the target buttons, interaction 1 resets
        /// the sequence and interaction 2 runs it. Good mode clicks the correct button; Bad mode
        /// clicks a wrong one and leaves _incorrectAnswerCount at 1, so the lookup in State12
        /// resolves the correct button.
        /// </summary>
        [State(8)]
        public void State8()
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
                    Question1ChooseAnswer();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Resolves _CorrectAnswer or _inCorrectAnswer for this question before
                        // interaction 2 clicks them.
                        AnswerToClick();
                        break;
                    case 1:
                        // Resets the counter so interaction 2 starts with the answer click rather
                        // than the submit click.
                        selectCnt = 0;
                        break;
                    case 2:
                        // Across repeated calls while the interaction stays at 2: the first call
                        // finds no click pending and clicks the answer. The next call finds it
                        // pending, releases it and sets selectCnt to 1. After that, calls
                        // alternate between clicking submit and releasing it.
                        if(selectCnt== 0)
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton(ELinkControlButton.Left);
                                selectCnt++;
                            }
                            else
                            {
                                // These are separate checks on one mode value, so at most one of
                                // the two clicks happens per call.
                                if (_automation.TestMode == TestModes.Good)
                                {
                                    _automation.Controller.ClickOnSprite(_CorrectAnswer);
                                }
                                if (_automation.TestMode == TestModes.Bad)
                                {
                                    _automation.Controller.ClickOnSprite(_inCorrectAnswer);
                                    // Makes the next Bad-mode lookup, in State12, resolve the
                                    // correct button.
                                    _incorrectAnswerCount = 1;
                                }
                            }
                        }
                        else
                        {
                            // With selectCnt at 1, a held click is released first, so submit is
                            // clicked only when no other click is in progress.
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton(ELinkControlButton.Left);
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(Test_SubmitButton);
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

        /// <summary>
        /// Question 2 answer state, with the same sequence as State8 but run at interaction 5. In
        /// Bad mode it clicks the brain graphic rather than an answer button and sets
        /// _incorrectAnswerCount to 0, so State14's lookup resolves the first wrong button.
        /// </summary>
        [State(9)]
        public void State9()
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
                    Question2ChooseAnswer();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        AnswerToClick();
                        break;
                    case 1:
                        selectCnt = 0;
                        break;
                    case 5:
                        if (selectCnt == 0)
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton(ELinkControlButton.Left);
                                selectCnt++;
                            }
                            else
                            {
                                if (_automation.TestMode == TestModes.Good)
                                {
                                    _automation.Controller.ClickOnSprite(_CorrectAnswer);
                                }
                                if (_automation.TestMode == TestModes.Bad)
                                {
                                    _automation.Controller.ClickOnSprite(Test_BrainGraphic);
                                    _incorrectAnswerCount = 0;
                                }
                            }
                        }
                        else
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton(ELinkControlButton.Left);
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(Test_SubmitButton);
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

        /// <summary>
        /// Question 3 answer state. Unlike State8 and State9, the reset of selectCnt and the lookup
        /// share interaction 0, and the sequence runs at interaction 1. A Bad-mode wrong click
        /// leaves the selector at 1, though State17 replaces it with 2 at its interaction 0.
        /// </summary>
        [State(10)]
        public void State10()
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
                    Question3ChooseAnswer();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Reset here because interaction 1 begins the click sequence directly.
                        selectCnt = 0;
                        AnswerToClick();
                        break;
                    case 1:
                        if (selectCnt == 0)
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton(ELinkControlButton.Left);
                                selectCnt++;
                            }
                            else
                            {
                                if (_automation.TestMode == TestModes.Good)
                                {
                                    _automation.Controller.ClickOnSprite(_CorrectAnswer);
                                }
                                if (_automation.TestMode == TestModes.Bad)
                                {
                                    _automation.Controller.ClickOnSprite(_inCorrectAnswer);
                                    // This value is read again only after State17 or State18 has
                                    // set the selector first.
                                    _incorrectAnswerCount = 1;
                                }
                            }
                        }
                        else
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton(ELinkControlButton.Left);
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(Test_SubmitButton);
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
       
        [State(11)]
        public void State11()
        {
            _automation.EmptyAutomationState(Question1LookInBrain, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Retry for question 1, listed in the flow only for Bad mode. The lookup at interaction 1
        /// runs while _incorrectAnswerCount is 1 from State8, so it resolves the correct button.
        /// Interaction 6 clicks that button in either mode and then submits.
        /// </summary>
        [State(12)]
        public void State12()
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
                    Question1IncorrectAnswer();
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

                    case 1:
                        selectCnt = 0;
                        AnswerToClick();
                        break;

                    case 6:
                        if (selectCnt == 0)
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton(ELinkControlButton.Left);
                                selectCnt++;
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(_CorrectAnswer);
                                // Puts the selector back to 0 so the next Bad-mode lookup picks
                                // the first wrong button again.
                                _incorrectAnswerCount = 0;
                            }
                        }
                        else
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton(ELinkControlButton.Left);
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(Test_SubmitButton);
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

        [State(13)]
        public void State13()
        {
            _automation.EmptyAutomationState(Question1CorrectAnswer, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Extra-help state for question 2. The lookup and reset share interaction 0, and with the
        /// selector at 0 from State9, Bad mode resolves the first wrong button. The sequence runs
        /// at interaction 4, and a Bad-mode wrong click sets the selector to 1 for State15.
        /// </summary>
        [State(14)]
        public void State14()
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
                    Question2ExtraHelp();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        AnswerToClick();
                        selectCnt = 0;
                        break;
                    case 4:
                        if (selectCnt == 0)
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton(ELinkControlButton.Left);
                                selectCnt++;
                            }
                            else
                            {
                                if (_automation.TestMode == TestModes.Good)
                                {
                                    _automation.Controller.ClickOnSprite(_CorrectAnswer);
                                }
                                if (_automation.TestMode == TestModes.Bad)
                                {
                                    _automation.Controller.ClickOnSprite(_inCorrectAnswer);
                                    _incorrectAnswerCount = 1;
                                }
                            }
                        }
                        else
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton(ELinkControlButton.Left);
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(Test_SubmitButton);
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

        /// <summary>
        /// Second retry for question 2. At interaction 1 the selector is 1, so the lookup resolves
        /// the correct button; interaction 5 clicks it, submits, and resets the selector to 0 for
        /// question 3.
        /// </summary>
        [State(15)]
        public void State15()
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
                    Question2IncorrectAnswer();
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

                    case 1:
                        selectCnt = 0;
                        AnswerToClick();
                        break;

                    case 5:
                        if (selectCnt == 0)
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton(ELinkControlButton.Left);
                                selectCnt++;
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(_CorrectAnswer);
                                _incorrectAnswerCount = 0;
                            }
                        }
                        else
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton(ELinkControlButton.Left);
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(Test_SubmitButton);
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

        [State(16)]
        public void State16()
        {
            _automation.EmptyAutomationState(Question2CorrectAnswer, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// First-wrong-answer state for question 3. Interaction 0 sets the selector to 2, so the
        /// lookup at interaction 1 resolves the second wrong button, not the one State10 clicked.
        /// Interaction 12 clicks it in Bad mode and sets the selector to 1.
        /// </summary>
        [State(17)]
        public void State17()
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
                    Question3FirstIncorrect();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Must precede interaction 1, where AnswerToClick reads it.
                        _incorrectAnswerCount = 2;
                        break;

                    case 1:
                        selectCnt = 0;
                        AnswerToClick();
                        break;
                    case 12:
                        if (selectCnt == 0)
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton(ELinkControlButton.Left);
                                selectCnt++;
                            }
                            else
                            {
                                if (_automation.TestMode == TestModes.Good)
                                {
                                    _automation.Controller.ClickOnSprite(_CorrectAnswer);
                                }
                                if (_automation.TestMode == TestModes.Bad)
                                {
                                    _automation.Controller.ClickOnSprite(_inCorrectAnswer);
                                    _incorrectAnswerCount = 1;
                                }
                            }
                        }
                        else
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton(ELinkControlButton.Left);
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(Test_SubmitButton);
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

        /// <summary>
        /// Second-wrong-answer state for question 3. Interaction 0 forces the selector to 1, so the
        /// lookup at interaction 1 resolves the correct button, which interaction 4 clicks and
        /// submits.
        /// </summary>
        [State(18)]
        public void State18()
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
                    Question3SecondIncorrect();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Set here rather than trusted from State17, so the correct button is
                        // resolved at interaction 1 whatever the earlier states left behind.
                        _incorrectAnswerCount = 1;
                        break;

                    case 1:
                        selectCnt = 0;
                        AnswerToClick();
                        break;
                    case 4:
                        if (selectCnt == 0)
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton(ELinkControlButton.Left);
                                selectCnt++;
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(_CorrectAnswer);
                                _incorrectAnswerCount = 0;
                            }
                        }
                        else
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton(ELinkControlButton.Left);
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(Test_SubmitButton);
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

        /// <summary>
        /// Final state. At interaction 8 the first call checks the whole flow and posts the result.
        /// _posted keeps that to one post, and every later call at that interaction calls
        /// AutomationLetsGo instead.
        /// </summary>
        [State(19)]
        public void State19()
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
                    Question3CorrectAnswer();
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

                    case 8:
                        if (!_posted)
                        {
                            // The running result goes into VerifyFlowAtEnd and its return replaces
                            // it, so the posted value includes the flow table's check.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            _logger.Info("Automation Post Final Results (" + _passed + ").");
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
                _automation.LogAutomationError(ex,StateManager.State, StateManager.Interaction);
            }
        }
        #endregion

        #region Helper Functions

        /// <summary>
        /// Maps each of the first three answer buttons to whether it is correct for the current
        /// question, using that question's CorrectAnswerLetter. For example, letter "B" gives
        /// button0 false, button1 true and button2 false. If the same button appears twice among
        /// those three, the initializer throws, because it adds each key in turn.
        /// </summary>
        private Dictionary<IButtonSprite, bool> GetAnswers()
        {
            bool isCorrectA = false, isCorrectB = false, isCorrectC = false;
            string correctAnswer = Test_introToInferentialQuestionsData
                .QuestionDatas[Test_currentQuestionIndex].CorrectAnswerLetter;

            // The match is exact and case-sensitive; any value other than "A", "B" or "C",
            // including "b", leaves all three buttons false.
            switch (correctAnswer)
            {
                case "A":
                    isCorrectA = true;
                    break;
                case "B":
                    isCorrectB = true;
                    break;
                case "C":
                    isCorrectC = true;
                    break;
            }

            return new Dictionary<IButtonSprite, bool>
            {
                { Test_AnswerButtons[0], isCorrectA },
                { Test_AnswerButtons[1], isCorrectB },
                { Test_AnswerButtons[2], isCorrectC }
            };
        }

        /// <summary>
        /// Resolves the button the next click should target: Good mode resolves the correct one,
        /// and Bad mode picks by _incorrectAnswerCount. Each filter calls GetAnswers again for
        /// every button, so each lookup reflects the question index at the time of the call. With
        /// letter "B", the correct list is [button1] and the wrong list is [button0, button2], so a
        /// selector of 0 picks button0, 2 picks button2 and 1 picks button1.
        /// </summary>
        private void AnswerToClick()
        {
            if (_automation.TestMode == TestModes.Good)
            {
                _correct = new List<IButtonSprite>();

                foreach (var answer in GetAnswers().Keys.Where(answer => GetAnswers()[answer]))
                {
                    _correct.Add(answer);
                }
                // Throws when no button is marked correct, because the list is empty. The calling
                // state's outer catch then logs it as an automation error.
                _CorrectAnswer = _correct[0];
            }

            if (_automation.TestMode == TestModes.Bad)
            {
                // Separate checks on a value nothing here changes, so at most one branch runs; any
                // other selector value leaves both target buttons as they were.
                if (_incorrectAnswerCount == 0)
                {
                    _incorrect = new List<IButtonSprite>();

                    foreach (var answer in GetAnswers().Keys.Where(answer => !GetAnswers()[answer]))
                    {
                        _incorrect.Add(answer);
                    }
                    _inCorrectAnswer = _incorrect[0];
                }
                if (_incorrectAnswerCount == 2)
                {
                    _incorrect = new List<IButtonSprite>();
                    foreach (var answer in GetAnswers().Keys.Where(answer => !GetAnswers()[answer]))
                    {
                        _incorrect.Add(answer);
                    }
                    // Needs at least two wrong buttons, which holds when exactly one of the three
                    // is marked correct.
                    _inCorrectAnswer = _incorrect[1];
                }
                if (_incorrectAnswerCount == 1)
                {
                    _correct = new List<IButtonSprite>();

                    foreach (var answer in GetAnswers().Keys.Where(answer => GetAnswers()[answer]))
                    {
                        _correct.Add(answer);
                    }
                    _CorrectAnswer = _correct[0];
                }

            }
        }

        /*
        * Setup the flow which is a table of the states expected to be reached; each entry starts as false
        * and is set when the state is verified.  The states reached only after incorrect answers are added
        * for the bad test mode.
        */

        private void SetFlow()
        {
            // Each key names a state at interaction 0, the interaction at which the scripted
            // states call VerifyFlow. States 12, 14, 15, 17 and 18 are left out of this common
            // list.
            _automation.Flow.Add(string.Format("{0}.0", 1), false);
            _automation.Flow.Add(string.Format("{0}.0", 2), false);
            _automation.Flow.Add(string.Format("{0}.0", 3), false);
            _automation.Flow.Add(string.Format("{0}.0", 4), false);
            _automation.Flow.Add(string.Format("{0}.0", 5), false);
            _automation.Flow.Add(string.Format("{0}.0", 6), false);
            _automation.Flow.Add(string.Format("{0}.0", 7), false);
            _automation.Flow.Add(string.Format("{0}.0", 8), false);
            _automation.Flow.Add(string.Format("{0}.0", 9), false);
            _automation.Flow.Add(string.Format("{0}.0", 10), false);
            _automation.Flow.Add(string.Format("{0}.0", 11), false);
            _automation.Flow.Add(string.Format("{0}.0", 13), false);
            _automation.Flow.Add(string.Format("{0}.0", 16), false);
            _automation.Flow.Add(string.Format("{0}.0", 19), false);

            // The mode is read once here, at construction, so the table matches the mode set at
            // that point.
            if (_automation.TestMode == TestModes.Bad )
            {
                _automation.Flow.Add(string.Format("{0}.0", 12), false);
                _automation.Flow.Add(string.Format("{0}.0", 14), false);
                _automation.Flow.Add(string.Format("{0}.0", 15), false);
                _automation.Flow.Add(string.Format("{0}.0", 17), false);
                _automation.Flow.Add(string.Format("{0}.0", 18), false);
            }
        }
    }
        #endregion
}
