/*
 * Runs the vowel explorer activity under automation by wrapping each base activity step in a
 * [State(n)] method that runs the step and then simulates the clicks the current interaction
 * expects. Before a step runs, CheckToEndActivity can cut the run short through LetsGo. Errors
 * thrown by the activity step and errors thrown by the simulated input go to separate logs, so one
 * does not hide the other. The constructor builds the expected "state.0" flow keys for the chosen
 * TestMode and DataSet; the states with their own switch pass interaction 0 to VerifyFlow, and
 * state 120 checks and posts the result once. Answer choice is steered by shared fields:
 * incorrectList orders the wrong options, incorrectCount records how many of them the current
 * question has received, and randomCount walks Random mode through its cycle of questions.
 */
using System;
using System.Collections.Generic;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using UnityEngine;




namespace Imagine.Activities.Test_VowelExplorer
{
    /// <summary>
    /// Registers the class with the automation runner and declares the Correct and Incorrect modes;
    /// the state methods below also branch on Random and ListScriptString, which these attributes
    /// do not list.
    /// </summary>
    [AutomationActivityTestAttribute]
    [AutomationModeAttribute(TestModes.Correct, true)]
    [AutomationModeAttribute(TestModes.Incorrect, true)]
    public class Test_VowelExplorer : VowelExplorer.VowelExplorer
    {
#region Public Members
#endregion

#region Private Members
        /// <summary>
        /// Automation service used by every state method for flow checks, error logging, the
        /// end-of-run check and the controller that clicks sprites.
        /// </summary>
        private IAutomation _automation;

        /// <summary>
        /// Reads and writes EndTest on the automation service instead of keeping a separate flag.
        /// </summary>
        private bool _letsGo { get { return _automation.EndTest; } set { _automation.EndTest = value; } }

        /// <summary>
        /// Taken from the activity dependencies and used to log the final pass flag together with
        /// DataSet.
        /// </summary>
        private readonly ILogger _logger;
        
        private Dictionary<string, dynamic> listScriptString;

        /// <summary>
        /// Starts at -1 and holds the interaction captured at the start of the latest wrapped
        /// state.
        /// </summary>
        private int _currentInteraction = -1;

        /// <summary>
        /// Running pass flag; it starts true and is handed to VerifyFlowAtEnd once, in state 120.
        /// </summary>
        private bool _passed = true;

        /// <summary>
        /// Becomes true after the final result is posted, so state 120 posts only once.
        /// </summary>
        private bool posted;

        /// <summary>
        /// Indices into boxes: correct is the answer reported by CorrectAnswer, and incorrect is
        /// the wrong option picked from incorrectList.
        /// </summary>
        private int correct;
        private int incorrect;

        /// <summary>
        /// Number of wrong options the current question has already been given: 0 for none, 1 after
        /// incorrectList[0], 2 after incorrectList[1] and 3 after incorrectList[2]. It returns to 0
        /// when the correct box is clicked, and states 110 to 115 read it to choose their next
        /// click.
        /// </summary>
        private int incorrectCount;

        /// <summary>
        /// Step in the Random mode cycle, 0 to 3. It decides whether a question gets several wrong
        /// answers, one wrong answer or none before the correct one, and it carries across
        /// questions.
        /// </summary>
        private int randomCount;

        /// <summary>
        /// Indices of every answer box except the correct one, in ascending order. It is rebuilt
        /// when a question's answers are read, and the follow-up states pick their later wrong
        /// clicks from it.
        /// </summary>
        private List<int> incorrectList;

        /// <summary>
        /// Answer sprites last fetched from test_multipleChoice. Several states click from this
        /// list without fetching it again.
        /// </summary>
        private List<ISprite> boxes;

        /// <summary>
        /// Index of the next box to click during the level 2 demo; it starts at 0 and only grows.
        /// </summary>
        private int boxesCount;
        
        /// <summary>
        /// Key passed to GetAnswer in ListScriptString mode, built from the question's Target and
        /// test_questionNumber.
        /// </summary>
        private string AnswerLetterPlusNumber;
#endregion

#region Constructors
        /// <summary>
        /// The base activity is constructed first with the same dependencies, so DataSet and the
        /// base step methods are available when the body runs.
        /// </summary>
        public Test_VowelExplorer(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime,
            IMultipleChoiceFactory multipleChoiceFactory, IProgressDotsFactory progressDotsFactory) : base(dependencies, multipleChoiceFactory, progressDotsFactory)
        {
            // Stored first because every later line and every state method goes through this
            // service.
            _automation = auto;

            _logger = dependencies.Logger;

            // Hands this activity to the automation service before the state is reset and the flow
            // list is filled.
            _automation.SetupAutomation(this, true);

            // Resets the automation state to 0 before the expected flow is built.
            _automation.State = 0;
            // Runs last, so _automation is already assigned and set up when FlowState reads
            // TestMode and DataSet.
            FlowState();
        }
#endregion

#region Unity Methods
#endregion

#region Other Methods

        
        /// <summary>
        /// States 10 and 20 simulate no input; EmptyAutomationState is handed the base Intro step
        /// together with the current state and interaction.
        /// </summary>
        [State(10)] // Intro()
        public void State1()
        {
            _automation.EmptyAutomationState(Intro, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Same pattern as state 10, handing over the base QuestionSetup step.
        /// </summary>
        [State(20)] // QuestionSetup()
        public void State2()
        {
            _automation.EmptyAutomationState(QuestionSetup, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Pattern shared by the input-driving states: stop early if the run should end, capture
        /// the interaction, run the base Demo step, then act on the captured interaction. Here
        /// interaction 15 opens the demo question and picks an answer by mode, and interaction 16
        /// lets go of the mouse.
        /// </summary>
        [State(30)] // Demo
        public void State3()
        {
            // When this returns true, LetsGo is called and neither the activity step nor any
            // simulated input runs for this call.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // Captured before Demo runs, so the switch acts on the interaction this call was
                // entered with even if Demo moves StateManager.Interaction on.
                _currentInteraction = StateManager.Interaction;
                // The inner try keeps a failing activity step from skipping the simulated input
                // below; such failures are logged as activity errors, not automation errors.
                try
                {
                    Demo();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: //customButtonAnim
                        // Interaction 0 is where the state reports itself, matching the "state.0"
                        // keys that FlowState adds.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 15: //ClickOption
                        // The question box is clicked first and, if a press is still pending,
                        // released before any answer is chosen.
                        _automation.Controller.ClickOnSprite(test_multipleChoice.QuestionBox, true);
                        
                        
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        
                        // Answer sprites are read after the question click; states 42, 110 and 111
                        // to 115 later click from this list.
                        boxes = test_multipleChoice.Answers();
                        
                        if (_automation.TestMode == TestModes.Correct ||
                            _automation.TestMode == TestModes.Random)
                        {
                            // Correct and Random modes both answer the demo question correctly;
                            // CorrectAnswer gives the index into boxes.
                            correct = test_multipleChoice.CorrectAnswer();
                            
                            _automation.Controller.ClickOnSprite(boxes[correct], true);
                        }

                        if (_automation.TestMode == TestModes.Incorrect)
                        {
                            correct = test_multipleChoice.CorrectAnswer();
                            
                            // incorrectList takes every index except the correct one, in ascending
                            // order: with 4 boxes and correct = 2 it becomes [0, 1, 3].
                            incorrectList = new List<int>();

                            for (int i = 0; i < boxes.Count; i++)
                            {
                                if (correct != i)
                                {
                                    incorrectList.Add(i);
                                }
                            }
                            // Only the first wrong attempt on a question takes incorrectList[0]
                            // and sets incorrectCount to 1. If the counter is already non-zero,
                            // the click below reuses whatever index incorrect already holds.
                            if (incorrectCount == 0)
                            {
                                incorrect = incorrectList[0];

                                incorrectCount = 1;
                            }
                            
                            _automation.Controller.ClickOnSprite(boxes[incorrect], true);
                        }
                        
                        if (_automation.TestMode == TestModes.ListScriptString)
                        {
                            // Joins the question's Target with test_questionNumber, so the same
                            // target can be scripted with a different answer for each question
                            // number.
                            AnswerLetterPlusNumber = test_vowelExplorerData.QuestionDatas[test_questionNumber].Target + test_questionNumber;
                            
                            // GetAnswer decides for this key whether the question is answered
                            // correctly; true clicks the correct box.
                            if(_automation.GetAnswer(AnswerLetterPlusNumber))
                            {
                                correct = test_multipleChoice.CorrectAnswer();
                            
                                _automation.Controller.ClickOnSprite(boxes[correct], true);
                            }

                            // A false answer takes the same first-wrong-answer path as Incorrect
                            // mode, rebuilding incorrectList and clicking its first entry.
                            if(!_automation.GetAnswer(AnswerLetterPlusNumber))
                            {
                                correct = test_multipleChoice.CorrectAnswer();
                            
                                incorrectList = new List<int>();

                                for (int i = 0; i < boxes.Count; i++)
                                {
                                    if (correct != i)
                                    {
                                        incorrectList.Add(i);
                                    }
                                }
                                if (incorrectCount == 0)
                                {
                                    incorrect = incorrectList[0];

                                    incorrectCount = 1;
                                }
                            
                                _automation.Controller.ClickOnSprite(boxes[incorrect], true);
                            }
                        }
                        break;
                    // Releases any press left over from the answer click made at interaction 15.
                    case 16: //Release mouse
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Errors in the simulated input itself are logged as automation errors, with the
                // state and interaction in which they happened.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
            
        }
        /// <summary>
        /// Level 2 demo: each pass clicks the answer box at boxesCount at interaction 7 and
        /// releases it and advances the index at interaction 8, so the first pass clicks box 0.
        /// </summary>
        [State(40)] // Level2Demo()
        public void State4()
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
                    Level2Demo();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: //customButtonAnim
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 7: //ClickOption
                        // Answers are fetched again because this demo does not go through the
                        // question click used in state 30.
                        boxes = test_multipleChoice.Answers();
                        
                        _automation.Controller.ClickOnSprite(boxes[boxesCount], true);
                        break;
                    case 8: //Release Mouse
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        // Advancing after the release moves the next demo click on to the
                        // following box; state 41 continues from index 1.
                        boxesCount += 1;
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Continues the demo walk at interaction 2, in every mode. With boxesCount at 1, 2 or 3 it
        /// clicks that box, advancing after 1 and 2 but not 3, so repeated visits click boxes 1, 2,
        /// 3 and then 3 again; any other value clicks nothing.
        /// </summary>
        [State(41)] // Level2DemoWordPressed()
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
                    Level2DemoWordPressed();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: //customButtonAnim
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2: //Option audio
                        if ( _automation.TestMode == TestModes.Correct ||
                             _automation.TestMode == TestModes.Incorrect ||
                             _automation.TestMode == TestModes.Random ||
                             _automation.TestMode == TestModes.ListScriptString)
                        {
                            boxes = test_multipleChoice.Answers();
                            if (boxesCount == 1)
                            {    
                                _automation.Controller.ClickOnSprite(boxes[boxesCount], true);
                                boxesCount += 1;
                            }
                            else if (boxesCount == 2)
                            {    
                                _automation.Controller.ClickOnSprite(boxes[boxesCount], true);
                                boxesCount += 1;
                            }
                            else if (boxesCount == 3)
                            {    
                                // No increment on the last box, so boxesCount stays at 3 and any
                                // later visit clicks box 3 again.
                                _automation.Controller.ClickOnSprite(boxes[boxesCount], true);
                                
                            }
                        }
                        
                        break;
                    case 3: //Release Mouse
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Final demo step: interaction 2 releases any held press, and interaction 5 answers the
        /// demo question by mode, clicking from the boxes list left by the earlier demo states
        /// instead of fetching it again.
        /// </summary>
        [State(42)] // Level2DemoFinsh()
        public void State6()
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
                    Level2DemoFinsh();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: //customButtonAnim
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;
                    case 5: //Option audio
                        if (_automation.TestMode == TestModes.Correct ||
                            _automation.TestMode == TestModes.Random)
                        {
                            correct = test_multipleChoice.CorrectAnswer();
                            
                            // boxes here is whatever an earlier state last stored; it is not
                            // refreshed in this state.
                            _automation.Controller.ClickOnSprite(boxes[correct], true);
                        }
                        
                        if (_automation.TestMode == TestModes.Incorrect)
                        {
                            correct = test_multipleChoice.CorrectAnswer();
                            
                            incorrectList = new List<int>();

                            for (int i = 0; i < boxes.Count; i++)
                            {
                                if (correct != i)
                                {
                                    incorrectList.Add(i);
                                }
                            }
                            // As in state 30, only a question's first wrong attempt picks
                            // incorrectList[0] and sets the counter to 1; the click itself happens
                            // either way.
                            if (incorrectCount == 0)
                            {
                                incorrect = incorrectList[0];

                                incorrectCount = 1;
                            }
                            
                            _automation.Controller.ClickOnSprite(boxes[incorrect], true);
                        }
                        
                        if (_automation.TestMode == TestModes.ListScriptString)
                        {
                            // Unlike states 30, 50 and 110, the key here is the Target alone,
                            // without the question number.
                            if(_automation.GetAnswer(test_vowelExplorerData.QuestionDatas[test_questionNumber].Target))
                            {
                                correct = test_multipleChoice.CorrectAnswer();
                            
                                _automation.Controller.ClickOnSprite(boxes[correct], true);
                            }

                            if(!_automation.GetAnswer(test_vowelExplorerData.QuestionDatas[test_questionNumber].Target))
                            {
                                correct = test_multipleChoice.CorrectAnswer();
                            
                                incorrectList = new List<int>();

                                for (int i = 0; i < boxes.Count; i++)
                                {
                                    if (correct != i)
                                    {
                                        incorrectList.Add(i);
                                    }
                                }
                                if (incorrectCount == 0)
                                {
                                    incorrect = incorrectList[0];

                                    incorrectCount = 1;
                                }
                            
                                _automation.Controller.ClickOnSprite(boxes[incorrect], true);
                            }
                        }
                        break;
                    case 6: //Release Mouse
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Basic question: interaction 7 opens the question and makes the first answer click for
        /// the mode, and interaction 8 releases. Later attempts on the same question are made in
        /// state 110.
        /// </summary>
        [State(50)] // QuestionBasic()
        public void State7()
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
                    QuestionBasic();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: //customButtonAnim
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 7: //ClickQuestion
                        // The question box is clicked and released before the answers are read, as
                        // in the demo.
                        _automation.Controller.ClickOnSprite(test_multipleChoice.QuestionBox, true);

                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        
                        boxes = test_multipleChoice.Answers();
                        
                        // Correct mode answers correctly on the first click and never raises
                        // incorrectCount, so state 110 clicks nothing for it.
                        if (_automation.TestMode == TestModes.Correct)
                        {
                            boxes = test_multipleChoice.Answers();
                                    
                            correct = test_multipleChoice.CorrectAnswer();
                            
                            _automation.Controller.ClickOnSprite(boxes[correct], true);
                        }

                        if (_automation.TestMode == TestModes.Incorrect)
                        {
                            correct = test_multipleChoice.CorrectAnswer();
                            
                            incorrectList = new List<int>();

                            for (int i = 0; i < boxes.Count; i++)
                            {
                                if (correct != i)
                                {
                                    incorrectList.Add(i);
                                }
                            }
                            // Unlike the demo, Incorrect mode clicks only while no wrong answer
                            // has been given yet, so re-entering with a non-zero incorrectCount
                            // clicks nothing here.
                            if (incorrectCount == 0)
                            {
                                incorrect = incorrectList[0];
                                
                                _automation.Controller.ClickOnSprite(boxes[incorrect], true);

                                incorrectCount = 1;
                            }
                        }

                        // Random mode cycles over three questions using randomCount together with
                        // state 110. At 0 the question gets two wrong answers and then the correct
                        // one, and 110 sets randomCount to 1. At 1 it gets one wrong answer here,
                        // with randomCount becoming 2, then the correct one in 110, which sets 3.
                        // At 3 it is answered correctly at once and both counters return to 0.
                        // With randomCount at 2 no branch matches, so nothing is clicked here.
                        if (_automation.TestMode == TestModes.Random)
                        {
                            if (randomCount == 0)
                            {
                                correct = test_multipleChoice.CorrectAnswer();
                            
                                incorrectList = new List<int>();

                                for (int i = 0; i < boxes.Count; i++)
                                {
                                    if (correct != i)
                                    {
                                        incorrectList.Add(i);
                                    }
                                }
                                if (incorrectCount == 0)
                                {
                                    incorrect = incorrectList[0];
                                
                                    _automation.Controller.ClickOnSprite(boxes[incorrect], true);

                                    incorrectCount = 1;
                                }
                            }

                            // Second question of the cycle: one wrong click, after which
                            // randomCount becomes 2 so that state 110 answers correctly next.
                            if (randomCount == 1)
                            {
                                correct = test_multipleChoice.CorrectAnswer();
                            
                                incorrectList = new List<int>();
                                
                                for (int i = 0; i < boxes.Count; i++)
                                {
                                    if (correct != i)
                                    {
                                        incorrectList.Add(i);
                                    }
                                }
                                if (incorrectCount == 0)
                                {
                                    incorrect = incorrectList[0];
                                
                                    _automation.Controller.ClickOnSprite(boxes[incorrect], true);

                                    incorrectCount = 1;
                                    
                                    randomCount = 2;
                                }
                            }

                            // Third question of the cycle: any pending press is released, the
                            // correct box is clicked, and both counters reset so the next question
                            // starts the cycle again.
                            if (randomCount == 3)
                            {
                                if (_automation.Controller.IsProcessingClick)
                                {
                                    _automation.Controller.ReleaseMouseButton();
                                }
                                
                                correct = test_multipleChoice.CorrectAnswer();
                            
                                _automation.Controller.ClickOnSprite(boxes[correct], true);
                                
                                incorrectCount = 0;

                                randomCount = 0;
                            }
                        }

                        if (_automation.TestMode == TestModes.ListScriptString)
                        {
                            // Same question-specific key as in the demo: Target followed by
                            // test_questionNumber.
                            AnswerLetterPlusNumber = test_vowelExplorerData.QuestionDatas[test_questionNumber].Target + test_questionNumber;
                            
                            // A true answer refetches the boxes and clicks the correct one.
                            if(_automation.GetAnswer(AnswerLetterPlusNumber))
                            {
                                boxes = test_multipleChoice.Answers();
                                
                                correct = test_multipleChoice.CorrectAnswer();
                            
                                _automation.Controller.ClickOnSprite(boxes[correct], true);
                            }

                            // A false answer follows the Incorrect path; state 110 then supplies
                            // the second wrong click and the correct one for the same key.
                            if(!_automation.GetAnswer(AnswerLetterPlusNumber))
                            {
                                AnswerLetterPlusNumber = test_vowelExplorerData.QuestionDatas[test_questionNumber].Target + test_questionNumber;
                                
                                correct = test_multipleChoice.CorrectAnswer();
                            
                                incorrectList = new List<int>();

                                for (int i = 0; i < boxes.Count; i++)
                                {
                                    if (correct != i)
                                    {
                                        incorrectList.Add(i);
                                    }
                                }
                                if (incorrectCount == 0)
                                {
                                    incorrect = incorrectList[0];
                                
                                    _automation.Controller.ClickOnSprite(boxes[incorrect], true);

                                    incorrectCount = 1;
                                }
                            }
                        }
                        break;
                    // Releases the press from the answer click made at interaction 7.
                    case 8: //Question release mouse button
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        
        }

        /// <summary>
        /// Advanced question: same shape as state 50, with interaction 6 making the first answer
        /// click and interaction 7 releasing. The follow-up attempts are handled in states 111 to
        /// 114.
        /// </summary>
        [State(60)] // QuestionAdvanced()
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
                    QuestionAdvanced();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: //customButtonAnim
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 6: //ClickOption
                        _automation.Controller.ClickOnSprite(test_multipleChoice.QuestionBox, true);

                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        boxes = test_multipleChoice.Answers();

                        // Correct mode clicks the correct answer at once, so none of the advanced
                        // follow-up states add wrong clicks for it.
                        if (_automation.TestMode == TestModes.Correct)
                        {     
                            correct = test_multipleChoice.CorrectAnswer();
                            
                            _automation.Controller.ClickOnSprite(boxes[correct], true);
                        }

                        if (_automation.TestMode == TestModes.Incorrect)
                        {
                            correct = test_multipleChoice.CorrectAnswer();
                            
                            incorrectList = new List<int>();

                            for (int i = 0; i < boxes.Count; i++)
                            {
                                if (correct != i)
                                {
                                    incorrectList.Add(i);
                                }
                            }
                            if (incorrectCount == 0)
                            {
                                incorrect = incorrectList[0];
                                
                                _automation.Controller.ClickOnSprite(boxes[incorrect], true);

                                incorrectCount = 1;
                            }
                        }

                        // Random mode cycle for advanced questions. At 0, a first wrong click
                        // moves randomCount to 1; states 112, 113 and 114 then add the second and
                        // third wrong answers and the correct one, leaving it at 2. At 2, one
                        // wrong click is made here and state 112 then clicks the correct box and
                        // sets 3. At 3, the correct box is clicked at once and both counters
                        // reset. With randomCount at 1 nothing is clicked here.
                        if (_automation.TestMode == TestModes.Random)
                        {
                            if (randomCount == 0)
                            {
                                correct = test_multipleChoice.CorrectAnswer();
                            
                                incorrectList = new List<int>();

                                for (int i = 0; i < boxes.Count; i++)
                                {
                                    if (correct != i)
                                    {
                                        incorrectList.Add(i);
                                    }
                                }
                                if (incorrectCount == 0)
                                {
                                    incorrect = incorrectList[0];
                                
                                    _automation.Controller.ClickOnSprite(boxes[incorrect], true);

                                    incorrectCount = 1;

                                    randomCount = 1;
                                }
                            }

                            // Second question of the advanced cycle: incorrectCount must be back
                            // at 0, as state 114 leaves it, for the single wrong click to be made.
                            if (randomCount == 2)
                            {
                                correct = test_multipleChoice.CorrectAnswer();
                            
                                incorrectList = new List<int>();
                                    
                                for (int i = 0; i < boxes.Count; i++)
                                {
                                    if (correct != i)
                                    {
                                        incorrectList.Add(i);
                                    }
                                }
                                if (incorrectCount == 0)
                                {
                                    incorrect = incorrectList[0];
                                
                                    _automation.Controller.ClickOnSprite(boxes[incorrect], true);

                                    incorrectCount = 1;
                                    
                                    randomCount = 2;
                                }
                            }

                            // Third question: answered correctly at once, and the cycle restarts
                            // at 0 with no wrong answers counted.
                            if (randomCount == 3)
                            {
                                correct = test_multipleChoice.CorrectAnswer();
                                    
                                _automation.Controller.ClickOnSprite(boxes[correct], true);

                                randomCount = 0;
                                incorrectCount = 0;
                            }
                        }

                        if (_automation.TestMode == TestModes.ListScriptString)
                        {
                            // The key is the Target alone, as in state 42, not Target plus
                            // question number.
                            if(_automation.GetAnswer(test_vowelExplorerData.QuestionDatas[test_questionNumber].Target))
                            {
                                boxes = test_multipleChoice.Answers();
                                
                                correct = test_multipleChoice.CorrectAnswer();
                            
                                _automation.Controller.ClickOnSprite(boxes[correct], true);
                            }

                            // A false answer gives the first wrong click; states 111 to 114 then
                            // continue from incorrectList.
                            if(!_automation.GetAnswer(test_vowelExplorerData.QuestionDatas[test_questionNumber].Target))
                            {
                                correct = test_multipleChoice.CorrectAnswer();
                            
                                incorrectList = new List<int>();

                                for (int i = 0; i < boxes.Count; i++)
                                {
                                    if (correct != i)
                                    {
                                        incorrectList.Add(i);
                                    }
                                }
                                if (incorrectCount == 0)
                                {
                                    incorrect = incorrectList[0];
                                
                                    _automation.Controller.ClickOnSprite(boxes[incorrect], true);

                                    incorrectCount = 1;
                                }
                            }
                        }
                        break;
                    case 7: //Question release mouse button
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// After an answer is picked, interaction 3 clicks the check mark and interaction 4
        /// releases it; this state does not depend on the mode.
        /// </summary>
        [State(80)] // AnswerSelected()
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
                    AnswerSelected();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: //customButtonAnim
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 3: //ClickCheckMark
                        _automation.Controller.ClickOnSprite(test_checkMark, true);
                        break;
                    case 4: //Check mark release mouse button
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// States 90 and 100 simulate no input; EmptyAutomationState is handed the base
        /// AnswerSubmitted or Correct step with the current state and interaction.
        /// </summary>
        [State(90)] // AnswerSubmitted
        public void State10()
        {
            _automation.EmptyAutomationState(AnswerSubmitted, StateManager.State, StateManager.Interaction);
        }
        
        [State(100)] // Correct
        public void State11()
        {
            _automation.EmptyAutomationState(Correct, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Follow-up attempts on a basic question after a wrong answer. Interaction 5 clicks the
        /// next option chosen by incorrectCount, and interaction 6 releases it. incorrectList and
        /// boxes come from the latest rebuild in state 30 or 50.
        /// </summary>
        [State(110)] // IncorrectBasic()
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
                    IncorrectBasic();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: //customButtonAnim
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 5: //ClickOption
                        // Correct mode shares this branch, but nothing in the class raises
                        // incorrectCount for it, so neither arm clicks.
                        if ( _automation.TestMode == TestModes.Correct ||
                             _automation.TestMode == TestModes.Incorrect)
                        {
                            // A count of 1 means incorrectList[0] has been tried, so
                            // incorrectList[1] comes next; with 4 boxes and correct = 2 that is
                            // box 1.
                            if (incorrectCount == 1)
                            {
                                incorrect = incorrectList[1];
                                
                                _automation.Controller.ClickOnSprite(boxes[incorrect], true);

                                incorrectCount = 2;
                            }
                            else if (incorrectCount == 2)
                            {
                                if (_automation.Controller.IsProcessingClick)
                                {
                                    _automation.Controller.ReleaseMouseButton();
                                }
                                
                                correct = test_multipleChoice.CorrectAnswer();
                            
                                _automation.Controller.ClickOnSprite(boxes[correct], true);
                                    
                                incorrectCount = 0;
                            }
                        }
                        
                        if (_automation.TestMode == TestModes.Random)
                        {
                            // First question of the Random cycle: the second wrong answer, then
                            // the correct one, after which randomCount becomes 1 and the next
                            // question starts with one wrong answer in state 50.
                            if (randomCount == 0)
                            {
                                if (incorrectCount == 1)
                                {
                                    incorrect = incorrectList[1];
                                
                                    _automation.Controller.ClickOnSprite(boxes[incorrect], true);

                                    incorrectCount = 2;
                                }
                                else if (incorrectCount == 2)
                                {
                                    if (_automation.Controller.IsProcessingClick)
                                    {
                                        _automation.Controller.ReleaseMouseButton();
                                    }
                                
                                    correct = test_multipleChoice.CorrectAnswer();
                            
                                    _automation.Controller.ClickOnSprite(boxes[correct], true);
                                    
                                    incorrectCount = 0;
                                
                                    randomCount = 1;
                                }
                            }

                            // Second question of the Random cycle: after its single wrong answer
                            // the correct box is clicked and randomCount moves to 3, so the next
                            // question is answered correctly at once.
                            if (randomCount == 2)
                            {
                                correct = test_multipleChoice.CorrectAnswer();
                            
                                _automation.Controller.ClickOnSprite(boxes[correct], true);
                                
                                randomCount = 3;
                            }
                        }
                        
                        if (_automation.TestMode == TestModes.ListScriptString)
                        {
                            // Rebuilds the same key as state 50; only questions scripted as wrong
                            // get the further wrong click and then the correct one.
                            AnswerLetterPlusNumber = test_vowelExplorerData.QuestionDatas[test_questionNumber].Target + test_questionNumber;
                            
                            if(!_automation.GetAnswer(AnswerLetterPlusNumber))
                            {
                                if (incorrectCount == 1)
                                {
                                    incorrect = incorrectList[1];
                                
                                    _automation.Controller.ClickOnSprite(boxes[incorrect], true);
                                    
                                    incorrectCount = 2;
                                }
                                else if (incorrectCount == 2)
                                {
                                    if (_automation.Controller.IsProcessingClick)
                                    {
                                        _automation.Controller.ReleaseMouseButton();
                                    }
                                
                                    correct = test_multipleChoice.CorrectAnswer();
                            
                                    _automation.Controller.ClickOnSprite(boxes[correct], true);

                                    incorrectCount = 0;
                                }
                            }
                        }
                        break;
                    case 6: //Release Mouse
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Advanced follow-up at interaction 3. Incorrect and ListScriptString modes click
        /// incorrectList[1] and release at once, Random does the same with randomCount 1, and with
        /// randomCount 2 Random clicks the correct box. No counter is changed in this state.
        /// </summary>
        [State(111)] // IncorrectAdvanced()
        public void State13()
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
                    IncorrectAdvanced();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: //customButtonAnim
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 3: //ClickOption
                        if (_automation.TestMode == TestModes.Incorrect)
                        {
                            incorrect = incorrectList[1];
                                
                            _automation.Controller.ClickOnSprite(boxes[incorrect], true);
                                
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton();
                            }
                        }
                        if (_automation.TestMode == TestModes.Random)
                        {
                            if (randomCount == 1)
                            {
                                incorrect = incorrectList[1];
                                
                                _automation.Controller.ClickOnSprite(boxes[incorrect], true);
                                
                                if (_automation.Controller.IsProcessingClick)
                                {
                                    _automation.Controller.ReleaseMouseButton();
                                }
                            }

                            if (randomCount == 2)
                            {
                                correct = test_multipleChoice.CorrectAnswer();
                                
                                _automation.Controller.ClickOnSprite(boxes[correct], true);
                            }
                        }
                        
                        if (_automation.TestMode == TestModes.ListScriptString)
                        {
                            // ListScriptString clicks the second wrong option here whatever
                            // GetAnswer returns for this question.
                            incorrect = incorrectList[1];
                                
                            _automation.Controller.ClickOnSprite(boxes[incorrect], true);

                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton();
                            }
                        }
                        break;
                    case 4: //Release Mouse
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Second wrong answer on an advanced question. It is guarded by incorrectCount 1, so it
        /// happens once and moves the counter to 2 for state 113.
        /// </summary>
        [State(112)] // IncorrectAdvanced1Incorrect()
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
                    IncorrectAdvanced1Incorrect();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: //customButtonAnim
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 4: //ClickOption
                        if (_automation.TestMode == TestModes.Incorrect && incorrectCount == 1)
                        {
                            incorrect = incorrectList[1];
                                
                            _automation.Controller.ClickOnSprite(boxes[incorrect], true);
                            
                            incorrectCount = 2;
                        }
                        if (_automation.TestMode == TestModes.Random)
                        {
                            if (randomCount == 1 && incorrectCount == 1)
                            {
                                incorrect = incorrectList[1];
                                
                                _automation.Controller.ClickOnSprite(boxes[incorrect], true);
                                
                                incorrectCount = 2;
                            }
                            
                            // Second question of the advanced Random cycle: the correct box is
                            // clicked and randomCount moves to 3, so the next question is answered
                            // at once.
                            if (randomCount == 2)
                            {
                                correct = test_multipleChoice.CorrectAnswer();
                                
                                _automation.Controller.ClickOnSprite(boxes[correct], true);
                                
                                randomCount = 3;
                            }
                        }
                        
                        if (_automation.TestMode == TestModes.ListScriptString && incorrectCount == 1)
                        {
                            incorrect = incorrectList[1];
                                
                            _automation.Controller.ClickOnSprite(boxes[incorrect], true);
                            
                            incorrectCount = 2;
                        }
                        break;
                    case 5: //Release Mouse
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Runs the same base IncorrectAdvanced1Incorrect step as state 112, but its input is the
        /// third wrong answer: with incorrectCount 2 it releases any pending press, clicks
        /// incorrectList[2] and sets the counter to 3.
        /// </summary>
        [State(113)] // IncorrectAdvanced1Incorrect()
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
                    IncorrectAdvanced1Incorrect();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: //customButtonAnim
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 4: //ClickOption
                        if (_automation.TestMode == TestModes.Incorrect && incorrectCount == 2)
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton();
                            }
                            
                            // incorrectList[2] needs at least three wrong options, which means
                            // four or more answer boxes; with 4 boxes and correct = 2 it is box 3.
                            incorrect = incorrectList[2];
                            
                            _automation.Controller.ClickOnSprite(boxes[incorrect], true);
                            
                            incorrectCount = 3;
                        }
                        // Random takes this step only on the first question of its advanced cycle,
                        // when randomCount is 1.
                        if (_automation.TestMode == TestModes.Random && randomCount == 1 && incorrectCount == 2)
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton();
                            }
                            
                            incorrect = incorrectList[2];
                            
                            _automation.Controller.ClickOnSprite(boxes[incorrect], true);
                            
                            incorrectCount = 3;
                        }

                        if (_automation.TestMode == TestModes.ListScriptString && incorrectCount == 2)
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton();
                            }
                            
                            incorrect = incorrectList[2];
                            
                            _automation.Controller.ClickOnSprite(boxes[incorrect], true);
                            
                            incorrectCount = 3;
                        }
                        break;
                    case 5: //Release Mouse
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Last advanced attempt. The correct click happens at interaction 0, straight after
        /// VerifyFlow, and interaction 1 releases it. The counter returns to 0 so the next question
        /// starts with no wrong answers.
        /// </summary>
        [State(114)] // IncorrectAdvanced3Incorrect()
        public void State16()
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
                    IncorrectAdvanced3Incorrect();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: //customButtonAnim
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        if (_automation.TestMode == TestModes.Incorrect)
                        {
                            correct = test_multipleChoice.CorrectAnswer();
                            
                            _automation.Controller.ClickOnSprite(boxes[correct], true);
                            
                            incorrectCount = 0;
                        }
                        // Random acts only at randomCount 1, the first question of its cycle, and
                        // moves on to 2 so that the next question gets a single wrong answer in
                        // state 60.
                        if (_automation.TestMode == TestModes.Random && randomCount == 1)
                        {
                            correct = test_multipleChoice.CorrectAnswer();
                            
                            _automation.Controller.ClickOnSprite(boxes[correct], true);
                            
                            incorrectCount = 0;

                            randomCount = 2;
                        }

                        if (_automation.TestMode == TestModes.ListScriptString)
                        {
                            correct = test_multipleChoice.CorrectAnswer();
                            
                            _automation.Controller.ClickOnSprite(boxes[correct], true);
                            
                            incorrectCount = 0;
                        }
                        break;
                    case 1: //Release Mouse
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Follow-up after a wrong demo answer, with the same two steps as state 110 but no mode
        /// check. incorrectCount alone decides: 1 gives the second wrong option, 2 gives the
        /// correct one, and 0 clicks nothing.
        /// </summary>
        [State(115)] // IncorrectDemo()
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
                    IncorrectDemo();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: //customButtonAnim
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 5: //ClickOption
                        if (incorrectCount == 1)
                        {
                            incorrect = incorrectList[1];
                                
                            _automation.Controller.ClickOnSprite(boxes[incorrect], true);

                            incorrectCount = 2;
                        }
                        else if (incorrectCount == 2)
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton();
                            }
                            
                            correct = test_multipleChoice.CorrectAnswer();
                            
                            _automation.Controller.ClickOnSprite(boxes[correct], true);
                                    
                            incorrectCount = 0;
                        }
                        break;
                    case 6: //Release Mouse
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Activity end: interaction 2 settles the result once, and on any later interaction-2
        /// entry hands control back through AutomationLetsGo.
        /// </summary>
        [State(120)] // ActivityComplete()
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
                    ActivityComplete();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: //customButtonAnim
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2: //Result
                        // posted keeps a repeated interaction 2 from posting a second result.
                        if (!posted)
                        {
                            // VerifyFlowAtEnd receives the running pass flag, which starts true,
                            // and its return value becomes the flag that is logged and posted.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            posted = true;
                            _logger.Info("Final result: " + _passed + " Dataset: " + DataSet, false);
                            _automation.PostFinalResult(_passed);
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
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Reward screen wrapper registered as state -9999. It calls the base RewardScreenState
        /// directly and hands control back at interaction 43.
        /// </summary>
        [State(-9999)] // RewardScreenState()
        public void RewardScreenState()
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
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 43:
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        
        /// <summary>
        /// Builds the flow keys the run is expected to reach, each added with false. Each key is
        /// the state number followed by ".0", so 30 becomes "30.0", matching the interaction-0
        /// VerifyFlow calls. Which keys are added depends on TestMode and on DataSet, grouped as 1,
        /// 2 to 5, 6, and 7 or more. For one mode and DataSet no key is added twice. For example,
        /// Incorrect with DataSet 3 expects 10, 20, 120, 50, 110, 80, 90 and 100.
        /// </summary>
        public void FlowState()
        {
            // Every mode and DataSet expects the intro, the question setup and activity complete.
            _automation.Flow.Add(string.Format("{0}.0", 10), false);
            _automation.Flow.Add(string.Format("{0}.0", 20), false);
            _automation.Flow.Add(string.Format("{0}.0", 120), false);

            // Correct mode adds the check mark, submitted and correct states; ListScriptString
            // adds these and also 110, because some of its answers are scripted as wrong.
            if (_automation.TestMode == TestModes.Correct)
            {
                _automation.Flow.Add(string.Format("{0}.0", 80), false);
                _automation.Flow.Add(string.Format("{0}.0", 90), false);
                _automation.Flow.Add(string.Format("{0}.0", 100), false);
            }
            
            if (_automation.TestMode == TestModes.ListScriptString)
            {
                _automation.Flow.Add(string.Format("{0}.0", 80), false);
                _automation.Flow.Add(string.Format("{0}.0", 90), false);
                _automation.Flow.Add(string.Format("{0}.0", 100), false);
                _automation.Flow.Add(string.Format("{0}.0", 110), false);
            }
            
            // DataSet 1 expects the demo state 30 and the basic question 50 in every mode;
            // Incorrect also expects 115 and 110, and Random expects 110.
            if (DataSet == 1 && _automation.TestMode == TestModes.Correct)
            {
                _automation.Flow.Add(string.Format("{0}.0", 30), false);
                _automation.Flow.Add(string.Format("{0}.0", 50), false);
            }

            if (DataSet == 1 && _automation.TestMode == TestModes.ListScriptString)
            {
                _automation.Flow.Add(string.Format("{0}.0", 30), false);
                _automation.Flow.Add(string.Format("{0}.0", 50), false);
            }

            if(DataSet == 1 && _automation.TestMode == TestModes.Incorrect)
            {
                _automation.Flow.Add(string.Format("{0}.0", 30), false);
                _automation.Flow.Add(string.Format("{0}.0", 50), false);
                _automation.Flow.Add(string.Format("{0}.0", 115), false);
                _automation.Flow.Add(string.Format("{0}.0", 110), false);
            }

            if(DataSet == 1 && _automation.TestMode == TestModes.Random)
            {
                _automation.Flow.Add(string.Format("{0}.0", 30), false);
                _automation.Flow.Add(string.Format("{0}.0", 50), false);
                _automation.Flow.Add(string.Format("{0}.0", 110), false);
            }

            // DataSets 2 to 5 use basic questions in every mode, and the wrong-answer modes also
            // expect 110.
            if (DataSet > 1 && DataSet < 6)
            {
                _automation.Flow.Add(string.Format("{0}.0", 50), false);
            }

            if (DataSet > 1 && DataSet < 6 && _automation.TestMode == TestModes.Incorrect)
            {
                _automation.Flow.Add(string.Format("{0}.0", 110), false);
            }

            // DataSet 6 runs the level 2 demo (40, 41, 42) and advanced questions (60); Incorrect,
            // Random and ListScriptString also expect the advanced follow-up states 111 to 114.
            if(DataSet == 6 && _automation.TestMode == TestModes.Incorrect)
            {
                _automation.Flow.Add(string.Format("{0}.0", 40), false);
                _automation.Flow.Add(string.Format("{0}.0", 41), false);
                _automation.Flow.Add(string.Format("{0}.0", 42), false);
                _automation.Flow.Add(string.Format("{0}.0", 60), false);
                _automation.Flow.Add(string.Format("{0}.0", 112), false);
                _automation.Flow.Add(string.Format("{0}.0", 113), false);
                _automation.Flow.Add(string.Format("{0}.0", 114), false);
                _automation.Flow.Add(string.Format("{0}.0", 111), false);
            }

            if((DataSet == 6 && _automation.TestMode == TestModes.Random)||
               (DataSet == 6 && _automation.TestMode == TestModes.ListScriptString))
            {
                _automation.Flow.Add(string.Format("{0}.0", 40), false);
                _automation.Flow.Add(string.Format("{0}.0", 41), false);
                _automation.Flow.Add(string.Format("{0}.0", 42), false);
                _automation.Flow.Add(string.Format("{0}.0", 60), false);
                _automation.Flow.Add(string.Format("{0}.0", 112), false);
                _automation.Flow.Add(string.Format("{0}.0", 113), false);
                _automation.Flow.Add(string.Format("{0}.0", 114), false);
                _automation.Flow.Add(string.Format("{0}.0", 111), false);
            }
            
            // Correct mode on DataSet 6 answers each question at once, so no follow-up states are
            // expected.
            if(DataSet == 6 && _automation.TestMode == TestModes.Correct)
            {
                _automation.Flow.Add(string.Format("{0}.0", 40), false);
                _automation.Flow.Add(string.Format("{0}.0", 41), false);
                _automation.Flow.Add(string.Format("{0}.0", 42), false);
                _automation.Flow.Add(string.Format("{0}.0", 60), false);
            }

            // Incorrect mode still reaches the check mark, submitted and correct states, since
            // every question ends with a correct click.
            if (_automation.TestMode == TestModes.Incorrect)
            {
                _automation.Flow.Add(string.Format("{0}.0", 80), false);
                _automation.Flow.Add(string.Format("{0}.0", 90), false);
                _automation.Flow.Add(string.Format("{0}.0", 100), false);
            }

            // DataSet 7 and up uses advanced questions without the level 2 demo; Incorrect and
            // Random expect all four advanced follow-up states.
            if( (DataSet >= 7 && _automation.TestMode == TestModes.Incorrect ) ||
                (DataSet >= 7 && _automation.TestMode == TestModes.Random    ))
            {
                _automation.Flow.Add(string.Format("{0}.0", 60), false);
                _automation.Flow.Add(string.Format("{0}.0", 111), false);
                _automation.Flow.Add(string.Format("{0}.0", 112), false);
                _automation.Flow.Add(string.Format("{0}.0", 113), false);
                _automation.Flow.Add(string.Format("{0}.0", 114), false);
            }
           
            if (DataSet >= 7 && _automation.TestMode == TestModes.Correct)
            {
                _automation.Flow.Add(string.Format("{0}.0", 60), false);
            }
            
            // Random mode also expects the check mark, submitted and correct states, as every
            // question in its cycle ends correctly.
            if (_automation.TestMode == TestModes.Random)
            {
                _automation.Flow.Add(string.Format("{0}.0", 80), false);
                _automation.Flow.Add(string.Format("{0}.0", 90), false);
                _automation.Flow.Add(string.Format("{0}.0", 100), false);
            }
            
            // Random on DataSets 2 to 5 expects 110 for the wrong answers in the first two
            // questions of its cycle.
            if(DataSet > 1 && DataSet < 6 && _automation.TestMode == TestModes.Random)
            {
                _automation.Flow.Add(string.Format("{0}.0", 110), false);
            }
        }
#endregion
    }
}
