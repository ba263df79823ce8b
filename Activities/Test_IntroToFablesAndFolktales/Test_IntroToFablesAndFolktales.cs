/*
 * Drives an automated playthrough of the fables-and-folktales activity by subclassing it and
 * wrapping its state handlers. Each [State] method first lets the automation end the run, then
 * calls the base handler inside its own try block, then acts on the current interaction number:
 * reporting flow at interaction 0, clicking sprites, releasing the mouse or calling base button
 * handlers. SetFlow runs once from the constructor and fills _automation.Flow with "state.0" keys
 * for the states the chosen test mode should reach. State 500 turns that record into the final
 * pass or fail result. In wrong-answer mode, the fields boxes, correct, incorrectList and
 * incorrectCount carry the answer sequence across states 401, 404 and 405.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Imagine.Automation;
using Imagine.Interface.Data;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.Util.Loaders;
using Imagine.Interface.Util;
using Imagine.Interface.InfoConditioning;
using UnityEngine;
using Imagine.Interface.Tweening;
using Imagine.Interface.Factory;
using Imagine.Interface.Attributes;
using Imagine.Interface.Data.InfoBundle;
using Imagine.Interface.BaseClasses;

using Imagine.Interface.DataBoundClasses;
using Imagine.Interface.DataBoundClasses.AudioTagBundle;
using Imagine.Activities.IntroToFablesAndFolktales;

namespace Imagine.Activities
{
    namespace Test_IntroToFablesAndFolktales
    {
        // Enables both RightAnswer and WrongAnswer automation modes for this test activity. The
        // mode read from _automation.TestMode decides which answers are clicked and which states
        // SetFlow expects.
        [AutomationMode(TestModes.RightAnswer, true)]
        [AutomationMode(TestModes.WrongAnswer, true)]
        [AutomationActivityTest()]
        #region Activity Class
        public class Test_IntroToFablesAndFolktales : Imagine.Activities.IntroToFablesAndFolktales.IntroToFablesAndFolktales
        {
            /// <summary>
            /// Automation service injected by the constructor. Every state method goes through it
            /// for clicks, flow checks, error logging and ending the run.
            /// </summary>
            IAutomation _automation;
            /// <summary>
            /// Taken from the activity dependencies and used only to log the final result in state
            /// 500.
            /// </summary>
            private readonly ILogger _logger;
            /// <summary>
            /// Set once state 500 has posted the final result at interaction 8, so later passes
            /// through that interaction call AutomationLetsGo instead of posting again.
            /// </summary>
            private bool _posted = false;


            /// <summary>
            /// Reads and writes _automation.EndTest directly, so this class keeps no separate copy
            /// of that flag.
            /// </summary>
            bool _letsGo
            {
                get { return _automation.EndTest; }
                set { _automation.EndTest = value; }
            }

            /// <summary>
            /// Copied from StateManager at the top of each state's try block, before the base
            /// handler runs. The switch therefore acts on the interaction the state had on entry,
            /// even if the base handler moves it on. Holds -1 until the first copy.
            /// </summary>
            private int _currentInteraction = -1;
            /// <summary>
            /// Starts true and is handed to VerifyFlowAtEnd in state 500, whose return value
            /// replaces it.
            /// </summary>
            private bool _passed = true;

            private Dictionary<string, object> listScriptString;

            private string _imageBeingCompared;
            private string _imageName;

            /// <summary>
            /// Answer sprites from test_multipleChoice.Answers(), read in state 401 at interaction
            /// 7 and reused by states 404 and 405 to click further answers.
            /// </summary>
            private List<ISprite> boxes;
            private int boxesCount;

            /// <summary>
            /// Index into boxes of the correct answer, reread from CorrectAnswer() before every
            /// click on it.
            /// </summary>
            private int correct;
            private int incorrect;
            /// <summary>
            /// Indices of the boxes other than the correct one, in ascending order. For four boxes
            /// with correct = 2, it is [0, 1, 3].
            /// </summary>
            private List<int> incorrectList;
            /// <summary>
            /// Step counter for the wrong-answer sequence: 0 before the first wrong click, 1 after
            /// it (state 401), 2 after the second (state 404), and back to 0 once state 405 clicks
            /// the correct answer.
            /// </summary>
            private int incorrectCount;
            #region ActivityConstructor
            /// <summary>
            /// Passes the dependencies and factories to the base activity and keeps the automation
            /// and logger. SetupAutomation receives this activity before the state is reset to 0.
            /// SetFlow then reads TestMode to register the expected keys.
            /// </summary>
            public Test_IntroToFablesAndFolktales(ActivityDependencies dependencies, 
                IAutomation auto, 
                IAudioSyncHighlighterFactory iAudioSyncHighlighterFactory, 
                IMultipleChoiceFactory multipleChoiceFactory)
                : 
                
                base(dependencies, iAudioSyncHighlighterFactory, multipleChoiceFactory) 
            {
                _automation = auto;
                _logger = dependencies.Logger;

                _automation.SetupAutomation(this, true); //true for Art-E, auto puts false as default
                //set initial state
                _automation.State = 0;
                SetFlow();
            }
            #endregion ActivityConstructor
            #region States
            /// <summary>
            /// Wraps the base Intro state. When CheckToEndActivity says the run should end, LetsGo
            /// hands control to the automation and the base handler is skipped. Errors from Intro
            /// are logged as activity errors in their own catch, so the scripted input below still
            /// runs. Errors in the scripted input reach the outer catch and are logged as
            /// automation errors.
            /// </summary>
            [State(100)]
            public void State1()
            {
                if (_automation.CheckToEndActivity())
                {
                    LetsGo();
                    return;
                }
                try
                {
                    _currentInteraction = base.StateManager.Interaction;
                    try
                    {
                        base.Intro();
                    }
                    catch(Exception ex)
                    {
                        _automation.LogActivityError(ex, base.StateManager.State, base.StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {
                        case (0):
                            // Interaction 0 of each wrapped state reports the state to VerifyFlow,
                            // for which SetFlow has registered matching "state.0" keys.
                            _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                            break;
                        case (6):
                            // The button clicked here picks the branch: yes in RightAnswer mode,
                            // no in WrongAnswer mode. This matches SetFlow, which expects state
                            // 101 in the first mode and 102 in the second.
                            if(_automation.TestMode == TestModes.RightAnswer)
                                _automation.Controller.ClickOnSprite(this.test_yesButton);
                            if (_automation.TestMode == TestModes.WrongAnswer)
                                _automation.Controller.ClickOnSprite(this.test_noButton);
                            break;
                        case (7):
                            // Releases mouse button 0, held by the interaction-6 click, but only
                            // while the controller still reports a click in progress.
                            if (_automation.Controller.IsProcessingClick)
                                _automation.Controller.ReleaseMouseButton(0, true);
                            break;
                            
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction);
                }
            }

            /// <summary>
            /// Yes-answer state with no scripted input. The base YesAnswerChoice handler is passed
            /// to EmptyAutomationState together with the current state and interaction.
            /// </summary>
            [State(101)]
            public void State2()
            {
                _automation.EmptyAutomationState(
                    YesAnswerChoice, 
                    StateManager.State, StateManager.Interaction);
            }

            /// <summary>
            /// Same pattern for the no-answer branch, which SetFlow registers only in WrongAnswer
            /// mode.
            /// </summary>
            [State(102)]
            public void State3()
            {
                _automation.EmptyAutomationState(
                    NoAnswerChoice,
                    StateManager.State, StateManager.Interaction);
            }

            /// <summary>
            /// Background state 200, registered in both modes. At interaction 8, the base
            /// OnMoveOnButton handler is called directly rather than by clicking a sprite.
            /// </summary>
            [State(200)]
            public void State4()
            {
                if (_automation.CheckToEndActivity())
                {
                    LetsGo();
                    return;
                }
                try
                {
                    _currentInteraction = base.StateManager.Interaction;
                    try
                    {
                        base.Background();
                    }
                    catch(Exception ex)
                    {
                        _automation.LogActivityError(ex, base.StateManager.State, base.StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {
                        
                        case (0):
                            _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                            break;
                        case (8):
                            base.OnMoveOnButton();
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction);
                }
            }

            /// <summary>
            /// Title-reading state with no scripted input. SetFlow registers it before checking the
            /// mode.
            /// </summary>
            [State(250)]
            public void State5()
            {
                _automation.EmptyAutomationState(
                    ReadTheTitle,
                    StateManager.State, StateManager.Interaction);
            }

            /// <summary>
            /// Reading state 300, registered by SetFlow regardless of mode. Interaction 6 advances
            /// through the base OnMoveOnButton handler.
            /// </summary>
            [State(300)]
            public void State6()
            {
                if (_automation.CheckToEndActivity())
                {
                    LetsGo();
                    return;
                }
                try
                {
                    _currentInteraction = base.StateManager.Interaction;
                    try
                    {
                        base.ReadingState();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, base.StateManager.State, base.StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {

                        case (0):
                            _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                            break;
                        case (6):
                            base.OnMoveOnButton();
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction);
                }
            }

            /// <summary>
            /// Question state with no scripted input, registered in both modes.
            /// </summary>
            [State(400)]
            public void State7()
            {
                _automation.EmptyAutomationState(
                    QuestionComponent,
                    StateManager.State, StateManager.Interaction);
            }

            /// <summary>
            /// Answer-reading state, where the multiple-choice answer is picked at interaction 7
            /// and the held click is released at interaction 8.
            /// </summary>
            [State(401)]
            public void State8()
            {
                if (_automation.CheckToEndActivity())
                {
                    LetsGo();
                    return;
                }
                try
                {
                    _currentInteraction = base.StateManager.Interaction;
                    try
                    {
                        base.ReadAnswers();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, base.StateManager.State, base.StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {

                        case (0):
                            _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                            break;
                        case (7):
                            // The answer sprites are fetched here and kept in boxes, because
                            // states 404 and 405 click them later without fetching them again.
                            boxes = test_multipleChoice.Answers();
                            // In RightAnswer mode, the correct box is clicked on each pass through
                            // interaction 7.
                            if (_automation.TestMode == TestModes.RightAnswer)
                            {
                                correct = test_multipleChoice.CorrectAnswer();

                                _automation.Controller.ClickOnSprite(boxes[correct]);
                            }
                            if (_automation.TestMode == TestModes.WrongAnswer)
                            {
                                correct = test_multipleChoice.CorrectAnswer();
                                // The list is rebuilt on each pass by skipping the correct index.
                                // With four boxes and correct = 2, it becomes [0, 1, 3].
                                incorrectList = new List<int>();
                                for (int i = 0; i < boxes.Count; i++)
                                {
                                    if (correct != i)
                                        incorrectList.Add(i);
                                }
                                // Only the pass that finds incorrectCount at 0 clicks, so repeated
                                // passes at interaction 7 add no further clicks. The first
                                // non-correct box is chosen (box 0 in the example) and the counter
                                // moves to 1 for state 404.
                                if (incorrectCount == 0)
                                {
                                    incorrect = incorrectList[0];

                                    _automation.Controller.ClickOnSprite(boxes[incorrect]);
                                    incorrectCount = 1;
                                }
                            }
                            break;
                        case (8):
                            if (_automation.Controller.IsProcessingClick)
                                _automation.Controller.ReleaseMouseButton(0, true);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction);
                }
            }

            /// <summary>
            /// Selection state: at interaction 1 the check button is clicked to submit the chosen
            /// box, and at interaction 2 the held button is released.
            /// </summary>
            [State(402)]
            public void State9()
            {
                if (_automation.CheckToEndActivity())
                {
                    LetsGo();
                    return;
                }
                try
                {
                    _currentInteraction = base.StateManager.Interaction;
                    try
                    {
                        base.SelectedButton();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, base.StateManager.State, base.StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {

                        case (0):
                            _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                            break;
                        case (1):
                            _automation.Controller.ClickOnSprite(test_checkbutton);
                            break;
                        case (2):
                            if (_automation.Controller.IsProcessingClick)
                                _automation.Controller.ReleaseMouseButton(0, true);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction);
                }
            }

            /// <summary>
            /// Correct-answer state with no scripted input. It is registered in both modes, since
            /// wrong-answer mode also ends with a correct click in state 405.
            /// </summary>
            [State(403)]
            public void State10()
            {
                _automation.EmptyAutomationState(
                    Correct,
                    StateManager.State, StateManager.Interaction);
            }
            /// <summary>
            /// Timeout state 407, which SetFlow does not register in either mode.
            /// </summary>
            [State(407)]
            public void State11()
            {
                if (_automation.CheckToEndActivity())
                {
                    LetsGo();
                    return;
                }
                try
                {
                    _currentInteraction = base.StateManager.Interaction;
                    try
                    {
                        base.TimedOutWithoutInput();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, base.StateManager.State, base.StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {

                        case (0):
                            _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                            break;
                        case (1):
                            // Interaction 1 inserts the "407.0" key with false, so this state
                            // appears in Flow as an unverified entry. The ContainsKey check keeps
                            // repeated passes from adding the key twice.
                            if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 407)))
                                _automation.Flow.Add(string.Format("{0}.0", 407), false);
                            break;
                            
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction);
                }
            }
            /// <summary>
            /// First-incorrect state 404, registered by SetFlow only in WrongAnswer mode.
            /// </summary>
            [State(404)]
            public void State12()
            {
                if (_automation.CheckToEndActivity())
                {
                    LetsGo();
                    return;
                }
                try
                {
                    _currentInteraction = base.StateManager.Interaction;
                    try
                    {
                        base.First_Incorrect();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, base.StateManager.State, base.StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {

                        case (0):
                            _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                            // Second wrong click, taken only when state 401 has made the first.
                            // incorrectList[1] is the next non-correct index: 1 when the list is
                            // [0, 1, 3]. With only two boxes the list has a single entry, the
                            // index throws, and the outer catch logs it as an automation error.
                            if (incorrectCount == 1)
                            {

                                incorrect = incorrectList[1];

                                _automation.Controller.ClickOnSprite(boxes[incorrect]);
                                incorrectCount = 2;
                            }
                            break;
                        case (1):
                            if (_automation.Controller.IsProcessingClick)
                                _automation.Controller.ReleaseMouseButton(0, true);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction);
                }
            }
            /// <summary>
            /// Second-incorrect state 405, registered only in WrongAnswer mode, where the sequence
            /// finishes with the correct answer.
            /// </summary>
            [State(405)]
            public void State13()
            {
                if (_automation.CheckToEndActivity())
                {
                    LetsGo();
                    return;
                }
                try
                {
                    _currentInteraction = base.StateManager.Interaction;
                    try
                    {
                        base.Second_Incorrect();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, base.StateManager.State, base.StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {

                        case (0):
                            _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                            if (incorrectCount == 2)
                            {

                                // Any held click is released first, so the next click can start.
                                // The correct index is reread, the correct box is clicked, and
                                // incorrectCount returns to 0, so a later pass through state 401
                                // would begin the wrong-answer sequence again.
                                if (_automation.Controller.IsProcessingClick)
                                    _automation.Controller.ReleaseMouseButton(0, true);


                                correct = test_multipleChoice.CorrectAnswer();

                                _automation.Controller.ClickOnSprite(boxes[correct]);
                                incorrectCount = 0;
                            }
                            break;
                        case (1):
                            if (_automation.Controller.IsProcessingClick)
                                _automation.Controller.ReleaseMouseButton(0, true);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction);
                }
            }

            /// <summary>
            /// Wrap-up state 500, registered in both modes. This is where the test result is
            /// produced.
            /// </summary>
            [State(500)]
            public void State14()
            {
                if (_automation.CheckToEndActivity())
                {
                    LetsGo();
                    return;
                }
                try
                {
                    _currentInteraction = base.StateManager.Interaction;
                    try
                    {
                        base.WrapUp();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, base.StateManager.State, base.StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {

                        case (0):
                            _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                            break;
                        case (8):
                            // The first pass through interaction 8 turns Flow into a pass or fail
                            // with VerifyFlowAtEnd, logs it with the data set and posts it.
                            // Because _posted is then true, every later pass at this interaction
                            // calls AutomationLetsGo instead.
                            if (!_posted)
                            {
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                _posted = true;
                                
                                _logger.Info("Final result: " + _passed + " Dataset: "+DataSet);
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
                    _automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction);
                }
            }

            /// <summary>
            /// Called by each wrapped state when CheckToEndActivity is true. It hands this activity
            /// to the automation's LetsGo and does not call the base implementation.
            /// </summary>
            public override void LetsGo()
            {
                _automation.LetsGo(this);

            }

            /// <summary>
            /// Registers, each with value false, one "state.0" key per state the run should reach.
            /// Keys 100, 300 and 250 are added in every mode. RightAnswer then adds 101, 200, 400
            /// to 403 and 500. WrongAnswer adds 102, 200, 400 to 405 and 500. If TestMode is
            /// neither mode, only the three shared keys exist. The two branches exclude each other,
            /// so no key is added twice.
            /// </summary>
            void SetFlow()
            {
                _automation.Flow.Add(string.Format("{0}.0", 100), false);
                _automation.Flow.Add(string.Format("{0}.0", 300), false);
                _automation.Flow.Add(string.Format("{0}.0", 250), false);

                if (_automation.TestMode == TestModes.RightAnswer)
                {
                    _automation.Flow.Add(string.Format("{0}.0", 101), false);
                    _automation.Flow.Add(string.Format("{0}.0", 200), false);
                    _automation.Flow.Add(string.Format("{0}.0", 400), false);
                    _automation.Flow.Add(string.Format("{0}.0", 401), false);
                    _automation.Flow.Add(string.Format("{0}.0", 402), false);
                    _automation.Flow.Add(string.Format("{0}.0", 403), false);
                    _automation.Flow.Add(string.Format("{0}.0", 500), false);

                }
                if (_automation.TestMode == TestModes.WrongAnswer)
                {
                    _automation.Flow.Add(string.Format("{0}.0", 102), false);
                    _automation.Flow.Add(string.Format("{0}.0", 200), false);
                    _automation.Flow.Add(string.Format("{0}.0", 400), false);
                    _automation.Flow.Add(string.Format("{0}.0", 401), false);
                    _automation.Flow.Add(string.Format("{0}.0", 402), false);
                    _automation.Flow.Add(string.Format("{0}.0", 404), false);
                    _automation.Flow.Add(string.Format("{0}.0", 403), false);
                    _automation.Flow.Add(string.Format("{0}.0", 405), false);
                    _automation.Flow.Add(string.Format("{0}.0", 500), false);

                }
            }
            #endregion
        }
        #endregion Activity Class
    }
}
