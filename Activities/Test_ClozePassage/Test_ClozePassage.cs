/*
 * Drives the cloze-passage activity automatically and grades the result. It overrides each
 * numbered state of the base activity: it runs the base logic, then acts on chosen interactions by
 * clicking sprites, dragging the scroll slider or pressing navigation buttons. Most of the work
 * happens in clickBoxandWord, a step machine kept in _automation.State. It first checks that every
 * box starts empty, then scrolls to the bottom once. After that it fills boxes from the last index
 * down to the first, clicking a box, then an option word, then scrolling up. Failed checks clear
 * _passed, and State4 posts that value once as the final result.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Sprites;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Factory;
using Imagine.Activities.ClozePassage;
using Imagine.Automation.Interface;
using Imagine.Interface.Static;


namespace Imagine.Activities.Test_ClozePassage
{
    /// <summary>
    /// The attributes mark the class for the automation framework and list the Passing and Failing
    /// test modes for it.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.Passing, true)]
    [AutomationMode(TestModes.Failing, true)]

    /// <summary>
    /// Source code for ClozePassage automation test
    /// </summary>
    public class Test_ClozePassage : ClozePassage.ClozePassage
    {
        /// <summary>
        /// Shared automation service: it holds the step-machine state, the mouse controller, the
        /// test mode, the expected-flow table and the final-result posting.
        /// </summary>
        protected IAutomation _automation;
        private IAutomationDetector _automationDetector;
        private ILogger _logger;

        /// <summary>
        /// Interaction number of the state currently running, copied from StateManager at the start
        /// of each state method so the switch that follows uses it.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Stays 0 until scrollToBottom has dragged the pane fully down, then becomes 7. State5 and
        /// step 0 of clickBoxandWord test it against 0 to decide whether to keep scrolling down.
        /// </summary>
        private int _returnValue;
        /// <summary>
        /// Proxies the automation service's EndTest flag, so reading or writing it changes shared
        /// state rather than a local field.
        /// </summary>
        private bool _letsGo { get { return _automation.EndTest;} set { _automation.EndTest = value;}}
        /// <summary>
        /// Starts true and is only ever set to false, by initialAnswerCheck or checkAnswerBoxes.
        /// One failed check therefore fails the whole run.
        /// </summary>
        private bool _passed = true;

        /// <summary>
        /// Drag start and target points for scrollToBottom. Both are recomputed from the slider and
        /// down-button rectangles on every call.
        /// </summary>
        private Point _BeginPoint;
        private Point _EndPoint;

        /// <summary>
        /// Makes sure the final result is posted only on the first State4 interaction-5 pass. Later
        /// passes go to AutomationLetsGo instead.
        /// </summary>
        private bool posted;
        private bool allBoxesEmpty;
        /// <summary>
        /// Set once initialAnswerCheck has run. Until then, step 0 of clickBoxandWord keeps
        /// pressing the dim check button instead of moving on.
        /// </summary>
        private bool initialAnswerCheck_validation;
        /// <summary>
        /// Zero-based index of the next box to click and of the target word that goes with it. Both
        /// start at NumBoxes-1 and count down, so the passage is filled from its last box to its
        /// first.
        /// </summary>
        private int _boxCount;
        /// <summary>
        /// Up-arrow clicks made in the current scroll-up step. Step 4 resets it to zero.
        /// </summary>
        private int _clickCount;
        private int _wordToUse;
        private int _targetCount;
        /// <summary>
        /// Number of up-arrow clicks wanted after each box is filled. Step 3 sets it from the GUI
        /// mode and the dataset.
        /// </summary>
        private double _scrollValue;

        private Dictionary<int, bool> wrongAnswers = new Dictionary<int, bool>();
        private Dictionary<string,object> listScriptString;
        private bool printDebug = false;

        /// <summary>
        /// The base activity gets the dependencies and factories. Automation is set up and the flow
        /// table is filled here, before any state method can call VerifyFlow.
        /// </summary>
        public Test_ClozePassage(ActivityDependencies dependencies, IAutomation auto, IVerticalScrollPaneFactory scrollPaneFactory, IParagraphWithBoxesFactory paragraphFactory, IAutomationDetector automationDetector)
            : base(dependencies, scrollPaneFactory, paragraphFactory)
        {           
            _automation = auto;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;
            if (printDebug)
            {
                _automation.Verbose = true;
            }
            _automation.SetupAutomation(this, true);
            // Puts the clickBoxandWord step machine at its first step, the initial empty-box
            // check.
            _automation.State = 0;

            setFlow();
        }

        /// <summary>
        /// State 1
        /// </summary>
        [State(1)]
        public void State1()
        {
            // When the automation service says the activity should end, the state is left without
            // running any base logic.
            if(_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    // Base activity errors are caught and logged separately, so the automation
                    // switch below still runs after a failure in the activity itself.
                    base.State1();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // The script is only captured when the test type does not include the
                        // Sequence flag. Otherwise listScriptString keeps its earlier value.
                        if (_automation.Script != null && (_automation.TestType & TestTypes.Sequence) != TestTypes.Sequence)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script NOT NULL");
                            listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script IS NULL");
                        }
                        if (_automation.TestMode == TestModes.RandomScripted)
                        {
                            if (listScriptString.Count > 1 && printDebug)
                            {
                                _logger.Warning("@@@@ DEBUG @@@@ - listScriptString.Count = (" + listScriptString.Count + ")");
                                _logger.Info("@@@@ DEBUG @@@@ - testMode = (" + _automation.TestMode + ")");
                            }
                        }
                        else
                        {
                            if(printDebug)
                            {
                                _logger.Warning("**** DEBUG **** listScriptString = null");
                            }
                        }
                        break;
                    case 1:
                        // The grid and mouse indicator are debug aids, created only when
                        // printDebug is on.
                        if (printDebug)
                        {
                            _automation.Controller.CreateGrid(this);
                            _automation.Controller.CreateMouseIndicator(this);
                        }
                        break;
                    case 5:
                        // Box indices are zero-based, so the last box is NumBoxes-1. For 4 boxes
                        // both counters start at 3.
                        _boxCount = Test_passage.NumBoxes-1;
                        _targetCount = Test_passage.NumBoxes-1;
                        _logger.Info(string.Format(" %%%%%%  Dataset ({0}), Number of questions ({1}), mode ({2}) %%%%%% ", DataSet, Test_passage.NumBoxes, _automation.TestMode.ToString()));
                        break;
                    case 6:
                        // Interaction 6 of state 1 is where the step machine first runs: the
                        // empty-box check and the first scroll toward the bottom.
                        clickBoxandWord();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }
        /// <summary>
        /// State 2
        /// </summary>
        [State(2)]
        public void State2()
        {
            if(_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.State2();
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
                    case 5:
                        // The check button is only clicked once the activity has enabled it.
                        if (Test_finishedReg.IsEnabled) clickOnCheckButton();
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }
        /// <summary>
        /// State 3
        /// </summary>
        [State(3)]
        public void State3()
        {
            if(_automation.CheckToEndActivity())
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
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 6:
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("     %% Number of correctly filled boxes = ({0}) %% ", Test_passage.NumCorrectlyFilledBoxes));
                        }
                        // Interaction 6 of state 3 grades the boxes after the passage has been
                        // checked.
                        checkAnswerBoxes();
                        break;
                    default:
                        // Every other interaction except 0 presses Move On, but only when user
                        // input and that button are both enabled.
                        if (UserInput.IsEnabled && NavBar.IsButtonEnabled(Imagine.Interface.Enum.NavBarButton.MoveOn)) OnMoveOnButton();
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }
        /// <summary>
        /// State 4
        /// </summary>
        [State(4)]
        public void State4()
        {
            if(_automation.CheckToEndActivity())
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
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                                
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 5:
                        // The first pass runs the end-of-flow check on _passed and posts the
                        // result. Any later pass hands control back through AutomationLetsGo.
                        if (!posted)
                        {
                            if (printDebug)
                            {
                                _logger.Info(string.Format("<><><><><><><><><><> Final state, exiting program - State: ({0}) Interaction: ({1})", StateManager.State, StateManager.Interaction));
                            }
                            // VerifyFlowAtEnd can turn a passing result into a failing one. Its
                            // return value replaces _passed before the result is logged and
                            // posted.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            posted = true;
                            _logger.Info(string.Format(" [*][*][*][*][*][*]  Final Result = ({0}), Dataset = ({1}), Test mode: ({2}) [*][*][*][*][*][*]", _passed, DataSet, _automation.TestMode.ToString()));
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                    default:
                        break;
                }
                
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }
        /// <summary>
        /// State 5
        /// </summary>
        [State(5)]
        public void State5()
        {
            if(_automation.CheckToEndActivity())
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
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 5:
                        // Until scrollToBottom has finished, this interaction keeps dragging the
                        // slider. After that it advances the box-filling steps.
                        if (_returnValue == 0)
                        {
                            scrollToBottom();
                        }
                        else
                        {
                            clickBoxandWord();
                        }
                        break;
                    case 4:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }
        /// <summary>
        /// State 6
        /// </summary>
        [State(6)]
        public void State6()
        {
            // State6 has no automation actions of its own. The base state runs through
            // EmptyAutomationState together with the current state and interaction.
            _automation.EmptyAutomationState(new Action(() => base.State6()), StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Final State
        /// </summary>
        [State(-9999)]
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
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    // Interaction 43 of the reward screen hands control back to the automation
                    // service.
                    case 43:
                        _automation.AutomationLetsGo(this);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        
       
        /// <summary>
        /// click box and word.
        /// </summary>
        private void clickBoxandWord()
        {
            if (printDebug)
            {
                _logger.Warning(string.Format(" ======clickBoxandWord====== "));
            }
            switch (_automation.State)
            {
                case 0:
                    // The dim check button is clicked while input is enabled. On the next call the
                    // held button is released and the box contents are validated, so the
                    // validation runs only after that press.
                    if (initialAnswerCheck_validation == false)
                    {
                        if (printDebug)
                        {
                            _logger.Warning(string.Format(" %%%%%% ====== Click the check button first. Test mode ({0})====== %%%%%% ", _automation.TestMode));
                            _logger.Warning(string.Format(" %%%%%% ====== UserInput.IsEnabled =  ({0})====== %%%%%% ", UserInput.IsEnabled));
                        }
                        if (UserInput.IsEnabled)
                        {
                            if (_automation.Controller.IsMouseButtonPressed(0))
                            {
                                _automation.Controller.ReleaseMouseButton(0, true);
                                initialAnswerCheck();
                                break;
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(Test_finishedDim, true, 0, 0.0f, 0.0f, 10, null);
                            }
                        }
                    }
                    else
                    {
                        // After validation, the pane is dragged to the bottom until _returnValue
                        // turns nonzero. From then on step 0 goes straight to step 1.
                        if (_returnValue == 0)
                        {
                            scrollToBottom();
                            break;
                        }
                        else
                        {
                            _automation.State = 1;
                        }
                    }
                    break;
                case 1:
                    if (_automation.Controller.IsMouseButtonPressed(0))
                    {
                        _automation.Controller.ReleaseMouseButton(0, true);    
                        
                        _automation.State = 2;
                        
                    }
                    else
                    {
                        if (printDebug)
                        {
                            _logger.Warning("     ** Click on the box **");
                        }

                        if (printDebug)
                        {
                            _logger.Warning(string.Format("     && box = ({0}) / ({1}) &&", _boxCount + 1, Test_passage.NumBoxes));
                        }
                        
                            // Clicks 30% of the way into the box from its top-left screen corner.
                            // For example, a box at (100, 200) sized 80x20 is clicked at (124,
                            // 206).
                            Point pointGP = new Point(Test_passage.GetWordBoxAtIndex(_boxCount).ScreenX,Test_passage.GetWordBoxAtIndex(_boxCount).ScreenY);
                            pointGP.X = pointGP.X + Test_passage.GetWordBoxAtIndex(_boxCount).Width * 0.3;
                            pointGP.Y = pointGP.Y + Test_passage.GetWordBoxAtIndex(_boxCount).Height * 0.3;
                            if (Test_passage.GetWordBoxAtIndex(_boxCount).IsClickable)
                            {
                                _automation.Controller.ClickOnPoint(pointGP, null, 0);
                            }
                            else
                            {
                                // A box that is not clickable is not clicked. The machine goes
                                // straight to the scroll-up step.
                                _automation.State = 3;
                            }
                        
                        
                         
                    }
                    break;
                case 2:
                    if (_automation.Controller.IsMouseButtonPressed(0))
                    {
                        _automation.Controller.ReleaseMouseButton(0, true);
                        
                        _automation.State = 3;
                        // With 3 boxes, _targetCount goes 2 to 1, then 1 to 0, and the third
                        // release moves to 666. That makes exactly three fills.
                        if ((_targetCount - 1) != -1)
                        {
                            _targetCount -= 1; 
                        }
                        else
                        {
                            _automation.State = 666;
                        }
                        break;
                    }
                    else
                    {
                        // The word is chosen before _boxCount is lowered. At this point both
                        // counters still point at the box just clicked.
                        _wordToUse = setTheWord();

                        if (printDebug)
                        {
                            _logger.Warning("     ** Click on the word **");
                        }
                        _automation.Controller.ClickOnSprite(Test_options[_wordToUse], true, 0,  0.0f, 0.0f, 10, null);

                        // _boxCount stops at 0 rather than going negative.
                        if ((_boxCount - 1) != -1)
                        {
                            _boxCount -= 1;
                        }
                       
                    }
                    break;
                    
                case 3:
                    // Up-arrow clicks per box: 4 without GUI mode, and 5 in GUI mode unless the
                    // dataset is listed. Datasets 17 and 22 get 6, dataset 12 gets 7 and the six
                    // listed 100-range datasets get 8.
                    if (!_automationDetector.IsGUIMode)
                    {
                        _scrollValue = 4;
                    }
                    else if (DataSet == 17 || DataSet == 22)
                    {
                        _scrollValue = 6;
                    }
                    else if (DataSet == 12)
                    {
                        _scrollValue = 7;
                    }
                    else if (DataSet == 102 || DataSet == 103 || DataSet == 105 || DataSet == 106 || DataSet == 108 || DataSet == 109)
                    {
                        _scrollValue = 8;
                    }
                    else
                    {
                        _scrollValue = 5;
                    }


                    if (printDebug)
                    {
                        _logger.Warning(string.Format(" ====== scroll up ====== Click the up icon ({0}) times" , _scrollValue));
                    }

                    if (_automation.Controller.IsMouseButtonPressed(0))
                    {
                        _automation.Controller.ReleaseMouseButton(0, true);
                        // The count is only compared on release, after the click that raised it.
                        // Scrolling therefore stops once _clickCount reaches _scrollValue, or
                        // earlier if the pane is already at the top.
                        if (_clickCount == _scrollValue)
                        {
                            _automation.State = 4;
                        }
                    }
                    else
                    {
                        if (Test_scrollPane.ScrollPercentage != 0)
                        {
                            _automation.Controller.ClickOnSprite(Test_scrollPane.UpButton, true, 0, 0.0f, 0.0f, 10, null);
                            _clickCount++;
                        }
                        else
                        {
                            _automation.State = 4;
                        }
                    }  
                    break;
                    
                case 4:
                    // Returns to step 0. Since _returnValue is nonzero by now, the next call moves
                    // straight on to the next box.
                    _automation.State = 0;
                    _clickCount = 0;
                    break;

                default:
                    break;
            }
        }
        /// <summary>
        /// Drags the scroll slider down until the pane reports 100%. The first call clicks the
        /// slider. While the controller reports a click in progress, each later call walks the
        /// pointer from the slider's center toward the top-right of the down button. At full
        /// scroll, the button is released and _returnValue is set to 7 to mark the scroll as done.
        /// </summary>
        private void scrollToBottom()
        {
            if (printDebug)
            {
                _logger.Warning(string.Format(" ======scrollToBottom====== "));
            }
            _BeginPoint = Test_scrollPane.SliderButton.ScreenRect.Center;
            _EndPoint = Test_scrollPane.DownButton.ScreenRect.TopRight;
           
            if (_automation.Controller.IsProcessingClick)
            {    
                if (Test_scrollPane.ScrollPercentage != 1)
                {
                    // WalkToPoint takes the start point by reference, but the start is read again
                    // from the slider on every call. Each step therefore starts from where the
                    // slider is now.
                    _automation.Controller.WalkToPoint(ref _BeginPoint, _EndPoint, 10, true);
                }
                else
                {
                    if (printDebug)
                    {
                        _logger.Warning(string.Format(" **** scrollToBottom ****  ------Release mouse-------- "));
                    }
                    _automation.Controller.ReleaseMouseButton(0, true);
                    _returnValue = 7;
                }
            }
            else
            {
                if (printDebug)
                {
                    _logger.Warning(string.Format(" **** scrollToBottom ****  ------ Click on the slider -------- "));
                }
                _automation.Controller.ClickOnSprite(Test_scrollPane.SliderButton, true, 0, 0.0f, 0.0f, 10, null);
            }
        }

        /// <summary>
        /// set the word the word to click on.
        /// </summary>
        /// <returns>wordToUse</returns>
        private int setTheWord()
        {
            if (printDebug)
            {
                _logger.Warning(string.Format(" ======setTheWord====== "));
                _logger.Warning(string.Format(" ====== target count ({0})====== ", _targetCount));
            }
            int wordToUse = 0;

            if (_automation.TestMode == TestModes.Passing)
            {
                if (Test_targets[_targetCount].ToString() == Test_currentOption1)
                {
                    wordToUse = 0;
                }
                else if (Test_targets[_targetCount].ToString() == Test_currentOption2)
                {
                    wordToUse = 1;
                }
                else if (Test_targets[_targetCount].ToString() == Test_currentOption3)
                {
                    wordToUse = 2;
                }
                else if (Test_targets[_targetCount].ToString() == Test_currentOption4)
                {
                    wordToUse = 3;
                }
            }
            // For example, with target "cat" and options "dog", "cat", ..., Passing returns 1 and
            // Failing returns 0. If option 1 were "cat", Failing would return 1.
            if (_automation.TestMode == TestModes.Failing)
            {
                if (Test_targets[_targetCount].ToString() != Test_currentOption1)
                {
                    wordToUse = 0;
                }
                else if (Test_targets[_targetCount].ToString() != Test_currentOption2)
                {
                    wordToUse = 1;
                }
                else if (Test_targets[_targetCount].ToString() != Test_currentOption3)
                {
                    wordToUse = 2;
                }
                else if (Test_targets[_targetCount].ToString() != Test_currentOption4)
                {
                    wordToUse = 3;
                }
            }
            if (_automation.TestMode == TestModes.RandomScripted)
            {
                // A true answer from the script means this box should get the correct word. False
                // means it should get the first wrong one.
                if (_automation.GetAnswer(_targetCount.ToString()))
                {
                    if (Test_targets[_targetCount].ToString() == Test_currentOption1)
                    {
                        wordToUse = 0;
                    }
                    else if (Test_targets[_targetCount].ToString() == Test_currentOption2)
                    {
                        wordToUse = 1;
                    }
                    else if (Test_targets[_targetCount].ToString() == Test_currentOption3)
                    {
                        wordToUse = 2;
                    }
                    else if (Test_targets[_targetCount].ToString() == Test_currentOption4)
                    {
                        wordToUse = 3;
                    }
                }
                else
                {
                    if (Test_targets[_targetCount].ToString() != Test_currentOption1)
                    {
                        wordToUse = 0;
                    }
                    else if (Test_targets[_targetCount].ToString() != Test_currentOption2)
                    {
                        wordToUse = 1;
                    }
                    else if (Test_targets[_targetCount].ToString() != Test_currentOption3)
                    {
                        wordToUse = 2;
                    }
                    else if (Test_targets[_targetCount].ToString() != Test_currentOption4)
                    {
                        wordToUse = 3;
                    }
                }
            }
            if(printDebug)
            {
                _logger.Warning(string.Format(" %%%%%% ====== wordToUse: ({0}), Test mode ({1})====== %%%%%% ", wordToUse, _automation.TestMode));
            }

            return wordToUse;
        }

        
        /// <summary>
        /// Alternates between releasing a held button and clicking the enabled check button. A full
        /// press therefore takes two calls.
        /// </summary>
        private void clickOnCheckButton()
        {
            if (printDebug)
            {
                _logger.Warning(string.Format(" ======clickOnCheckButton====== "));
            }

            if (_automation.Controller.IsMouseButtonPressed(0))
            {
                _automation.Controller.ReleaseMouseButton(0, true); 
            }
            else
            {
                _automation.Controller.ClickOnSprite(Test_finishedReg, true, 0, 0.0f, 0.0f, 10, null);
            }
        }
        /// <summary>
        /// Grades the filled passage against the test mode. Passing needs every box correct and
        /// Failing needs no box correct. Either failure clears _passed, and the counts are logged
        /// whatever the outcome.
        /// </summary>
        private void checkAnswerBoxes()
        {
            if (printDebug)
            {
                _logger.Warning(string.Format(" ======checkAnswerBoxes====== "));
                _logger.Warning(string.Format(" ====== allBoxesEmpty: ({0}) NumberEmptyBoxes: ({1}), NumBoxes: ({2}) ====== ", allBoxesEmpty, Test_passage.NumEmptyBoxes, Test_passage.NumBoxes));
            }
            // Incorrect boxes are counted as total minus correct, so empty boxes are included in
            // that number.
            _logger.Info(string.Format("^^^^^^^^^^  Total number of boxes ({0}), Number of correctly filled boxes ({1}), Number of incorrect boxes ({2}), Number of empty boxes ({3})  ^^^^^^^^^^", Test_passage.NumBoxes, Test_passage.NumCorrectlyFilledBoxes, Test_passage.NumBoxes - Test_passage.NumCorrectlyFilledBoxes, Test_passage.NumEmptyBoxes));
            
            if(_automation.TestMode == TestModes.Passing && Test_passage.NumCorrectlyFilledBoxes != Test_passage.NumBoxes)
            {
                _passed = false;
                _logger.Error(string.Format(" ====== NumberEmptyBoxes: ({0}): Number of correctly filled boxes ({3}), NumBoxes: ({1}) , _passed set to ({2}) ====== ", Test_passage.NumEmptyBoxes, Test_passage.NumBoxes, _passed, Test_passage.NumCorrectlyFilledBoxes));    
            }

            if (_automation.TestMode == TestModes.Failing && Test_passage.NumCorrectlyFilledBoxes != 0)
            {
                _passed = false;
                _logger.Error(string.Format(" ======  NumberEmptyBoxes: ({0}): NumBoxes: ({1}), _passed set to ({2}), Number of boxes with wrong answers ({3})  ====== ", Test_passage.NumEmptyBoxes, Test_passage.NumBoxes, _passed, Test_passage.NumBoxes - Test_passage.NumCorrectlyFilledBoxes));               
            }
            // allBoxesEmpty is only read by the debug log in this method.
            allBoxesEmpty = true;
        }
        
        /// <summary>
        /// Runs before any box is filled. If even one box is not empty the run fails. The
        /// validation flag is set in every case, so the step machine can move on to scrolling.
        /// </summary>
        private void initialAnswerCheck()
        {
            if (printDebug)
            {
                _logger.Warning(string.Format(" ======initialAnswerCheck====== "));
            }
            if (Test_passage.NumEmptyBoxes != Test_passage.NumBoxes)
            {
                _passed = false;
                _logger.Error(string.Format(" ==initialAnswerCheck==== NumberEmptyBoxes: ({0}), NumBoxes: ({1}) , _passed set to ({2})====== All boxes should be empty", Test_passage.NumEmptyBoxes, Test_passage.NumBoxes, _passed));
            }
            initialAnswerCheck_validation = true;
        }

        /// <summary>
        /// Adds the expected flow entry ("State#.Interaction#") for each state.
        /// </summary>
        private void setFlow()
        {
            // Adds one expected entry per state, keyed "state.0", for states 1 to 5, each starting
            // false. These match the VerifyFlow calls in the interaction-0 branch of State1 to
            // State5. State6 and the reward screen have no entry.
            _logger.Info(string.Format(">>>>>>>>>>>>>>>>>>>>>>>> Set Flow, Dataset: ({0}), Mode: ({1}) <<<<<<<<<<<<<<<<<<<<<<<<<<", DataSet, _automation.TestMode.ToString()));
            _automation.Flow.Add(string.Format("{0}.0", 1), false);
            _automation.Flow.Add(string.Format("{0}.0", 2), false);
            _automation.Flow.Add(string.Format("{0}.0", 3), false);
            _automation.Flow.Add(string.Format("{0}.0", 4), false);
            _automation.Flow.Add(string.Format("{0}.0", 5), false);
        }
    }
}
