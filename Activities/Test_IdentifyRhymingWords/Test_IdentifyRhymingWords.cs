/*
 * Runs the IdentifyRhymingWords activity as an automated test in mouse or keyboard mode. Each
 * handler calls LetsGo and returns when the automation reports the activity should end; otherwise
 * it runs the base state and then acts on the interaction number. In the game state the test finds
 * which icon is the correct answer and drags from the target window to an icon. Mouse mode always
 * picks the correct icon, while keyboard mode picks both wrong icons before the correct one. The
 * incorrect and correct states count tries, advance to the next question and post the final result
 * once. setFlow registers the states that must be visited.
 */
using Imagine.Activities.IdentifyRhymingWords;
using Imagine.Automation;
using Imagine.Automation.Interface.Components;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using System;
using System.Collections.Generic;
using Imagine.Automation.Interface;

namespace Imagine.Activities.Test_IdentifyRhymingWords
{
    [AutomationActivityTest] // Tells the KEE that this is an automated test .cs file to automatically set up the test.
    [AutomationMode(TestModes.Mouse, true)] // Goes through the activity using the mouse only
    [AutomationMode(TestModes.Keyboard, true)]
    public class Test_IdentifyRhymingWords : IdentifyRhymingWords.IdentifyRhymingWords
    {
        /// <summary>
        /// Current mouse position during a drag. WalkToPoint updates it by reference on each call.
        /// </summary>
        Point _BeginPoint;
        Point _EndPoint;
        /// <summary>
        /// When true, this enables debug logging and, at interaction 5, a grid and mouse indicator;
        /// it is fixed at false here.
        /// </summary>
        readonly bool printDebug = false;
        /// <summary>
        /// Reads and writes the automation's EndTest flag, so the test and the automation share one
        /// stop flag.
        /// </summary>
        private bool _letsGo
        {
            get
            {
                return _automation.EndTest;
            }
            set
            {
                _automation.EndTest = value;
            }
        }
        bool posted = false;
        bool _passed = true;
        /// <summary>
        /// True at the start of each question, so interaction 6 scans the icons once; State4 sets
        /// it back for the next question.
        /// </summary>
        bool _getIndexValues = true;

        /// <summary>
        /// The two wrong-answer icon indexes that keyboard mode drags to on its first and second
        /// tries.
        /// </summary>
        List<int> _inCorrectIconIndex = new List<int>() { 0, 0 };
        int _correctIconIndex;
        /// <summary>
        /// Wrong answers given on the current question. State3 increments it, State4 clears it, and
        /// State2 uses it to choose the next target icon.
        /// </summary>
        int _incorrectTries;
        int _questionNumber = 1;

        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        private readonly IAutomationDetector _automationDetector;

        public override bool IsPrintingEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Snapshot of StateManager.Interaction taken before the base state runs, so the switch
        /// acts on the interaction the handler was entered with.
        /// </summary>
        int _currentInteraction = -1;

        public Test_IdentifyRhymingWords(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector)
            : base(dependencies)
        {
            _automation = auto;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true); // second param is flag to skip session setup and default to false
            _automation.State = 0; // initial state

            // setFlow reads _automation.TestMode and DataSet to choose and log the expected
            // states.
            setFlow();

        }


        [State((int)IdentifyRhymingWordsStates.State1_Introduction)] // 1
        public void State1_Introduction()
        {
            // align the return statement with the automation
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            
            try
            {
                _currentInteraction = StateManager.Interaction;
                // Errors from the base state are logged, but no stop flag is set, and the switch
                // still runs.
                try { base.State1_Introduction(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                    _automation.VerifyFlow(StateManager.State, _currentInteraction);
                         // Outside GUI mode, the test initializes the five background graphics
                         // itself after the flow check.
                         if(!_automationDetector.IsGUIMode)
                         {
                             InitializeGraphic("Background1");
                             InitializeGraphic("Background2");
                             InitializeGraphic("Background3");
                             InitializeGraphic("Background4");
                             InitializeGraphic("Background5");
                         }
                        break;
                }

            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);  }
        }

        [State((int)IdentifyRhymingWordsStates.State2_Game)] // 2
        public void State2_Game()
        {
            // align the return statement with the automation
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            
            try
            {
                _currentInteraction = StateManager.Interaction;
                // Errors from the base game step are only logged; the drag logic below still runs.
                try { base.State2_Game(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                    _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 5:
                        if (printDebug)
                        {
                            _automation.Controller.CreateGrid(this);
                            _automation.Controller.CreateMouseIndicator(this);
                        }
                        break;
                                           
                    case 6:
                        // The icon equal to the connecting line's correct sprite gives
                        // _correctIconIndex, and the other two of indexes 0 to 2 become the wrong
                        // answers. For example, a correct icon at index 1 yields wrong indexes 0
                        // and 2. A correct icon at index 3 or above, or no match at all, leaves
                        // the previous indexes in place.
                        if (_getIndexValues)
                        {
                            if (printDebug)
                            {
                                _logger.Warning("@@@@ DEBUG @@@@ - Set the index values for the answers ");
                            }
                            for(int i=0; i<_SIcons.Count;i++)
                            {
                                if (_SIcons[i] == _ConnectingLine._CorrectSprite)
                                {
                                    _correctIconIndex = i;
                                    // set the incorrect values properly
                                    if (i == 0)
                                    {
                                        _inCorrectIconIndex[0] = 1;
                                        _inCorrectIconIndex[1] = 2;
                                    }
                                    else if (i == 1)
                                    {
                                        _inCorrectIconIndex[0] = 0;
                                        _inCorrectIconIndex[1] = 2;
                                    }
                                    else if (i == 2)
                                    {
                                        _inCorrectIconIndex[0] = 0;
                                        _inCorrectIconIndex[1] = 1;
                                    }
                                }
                                _getIndexValues = false;
                            }
                        }
                        // Mouse button is clicked down, check to see if the walk is done
                        if (_automation.Controller.IsProcessingClick)
                        {
                            // Moves _BeginPoint toward _EndPoint across successive calls and
                            // returns true on arrival, so one drag spans several calls of
                            // interaction 6.
                            if (_automation.Controller.WalkToPoint(ref _BeginPoint, _EndPoint, 12f))
                            {
                                // Once we're there, lift the mouse button up.  State does not advance again until new interaction value is returned.
                                _automation.Controller.ReleaseMouseButton();
                            }
                            
                        }
                        else // this is a new interaction
                        {

                            if (printDebug)
                            {
                                _logger.Warning($"@@@@ DEBUG @@@@ - _questionNumber =  ({_questionNumber})");
                                _logger.Warning($"@@@@ DEBUG @@@@ - _incorrectTries =  ({_incorrectTries})");
                            }
                            // mouse walk to answer
                            if (_automation.TestMode == TestModes.Mouse)
                            {

                                if (printDebug)
                                {
                                    _logger.Warning("@@@@ DEBUG @@@@ - Pick the right answer ");

                                }

                                _BeginPoint = STargetWindow.Location;
                                // The point returned from clicking the target window becomes the
                                // start of the drag toward _EndPoint.
                                _BeginPoint = _automation.Controller.ClickOnSprite(STargetWindow);
                                _EndPoint = _automation.Controller.GetCenterPoint(_SIcons[_correctIconIndex]);

                            }

                            // Keyboard mode picks its target by the number of wrong tries: 0 gives
                            // the first wrong index, 1 gives the second, and 2 or more gives the
                            // correct icon.
                            if (_automation.TestMode == TestModes.Keyboard)
                            {

                                if (_incorrectTries == 0)
                                {
                                    if (printDebug)
                                    {
                                        _logger.Warning($"   +++++++++ First attempt, index value ({_inCorrectIconIndex[0]})+++++++++");
                                    }

                                    _BeginPoint = STargetWindow.Location;
                                    _BeginPoint = _automation.Controller.ClickOnSprite(STargetWindow);
                                   _EndPoint = _automation.Controller.GetCenterPoint(_SIcons[_inCorrectIconIndex[0]]);
                                }
                                else if (_incorrectTries == 1)
                                {
                                    if (printDebug)
                                    {
                                        _logger.Warning($"   +++++++++ Second attemptindex value ({_inCorrectIconIndex[1]})+++++++++");
                                    }

                                    _BeginPoint = STargetWindow.Location;
                                    _BeginPoint = _automation.Controller.ClickOnSprite(STargetWindow);

                                    _EndPoint = _automation.Controller.GetCenterPoint(_SIcons[_inCorrectIconIndex[1]]);
                                }
                                else
                                {
                                    if (printDebug)
                                    {
                                        _logger.Warning($"   +++++++++ Final attempt - pick the right answer,index value ({_correctIconIndex})+++++++++");
                                    }


                                    _BeginPoint = STargetWindow.Location;
                                    _BeginPoint = _automation.Controller.ClickOnSprite(STargetWindow);

                                    _EndPoint = _automation.Controller.GetCenterPoint(_SIcons[_correctIconIndex]);
                                }
                            }
                        }

                        break;

                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }

        [State((int)IdentifyRhymingWordsStates.State3_IncorrectChoice)] // 3
        public void State3_IncorrectChoice()
        {

            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.State3_IncorrectChoice(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Mouse mode always drags to the correct icon, so reaching this state in
                        // that mode marks the run as failed. In both modes the try count rises, so
                        // State2 picks the next icon.
                        if (_automation.TestMode == TestModes.Mouse)
                        {
                            _passed = false;
                            _logger.Error($"Test FAILED because the testmode is ({_automation.TestMode}) and this state should not appear in this mode.  State.interaction ({StateManager.State}.{StateManager.Interaction})");
                        }

                        _incorrectTries++;
                        break;

                }

            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }

        [State((int)IdentifyRhymingWordsStates.State4_CorrectChoice)] // 4
        public void State4_CorrectChoice()
        {

            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.State4_CorrectChoice(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Prepares the next question: the question number advances, the icon scan
                        // is re-armed, the automation state returns to 0 and the wrong-try count
                        // is cleared.
                        _questionNumber++;
                        _getIndexValues = true;
                        _automation.State = 0;
                        _incorrectTries = 0;
                        break;
                    // Interaction 16 is handled over several calls. The first call merges the
                    // end-of-flow check into _passed, logs it and posts it, and later calls end
                    // the automation.
                    case 16:
                        if (!posted)
                        {
                            // A mouse-mode visit to State3 has already set _passed to false.
                            // VerifyFlowAtEnd receives that value, and its return is what gets
                            // posted.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            posted = true;

                            if (printDebug)
                            {

                                _logger.Info("<><><><><><><><><><> Final state, exiting program - State: (" + StateManager.State + ") Interaction: (" + StateManager.Interaction + ")", false);
                                
                            }
                            _logger.Info(" [*][*][*][*][*][*]  Final Result = ("+_passed+"), Dataset = ("+DataSet+"), Test mode: ("+_automation.TestMode.ToString()+") [*][*][*][*][*][*]");
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;


                }

            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }

        }


        [State((int)IdentifyRhymingWordsStates.RewardScreen)]
        public void RewardScreenState()
        {

            // align the return statement with the automation
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.RewardScreenState(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    // Interaction 43 of the reward screen ends the automation directly.
                    case 43:
                        _automation.AutomationLetsGo(this);
                        break;

                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }

        }
        
        /// <summary>
        /// Calls LetsGo when the shared EndTest flag is set.
        /// </summary>
        public void CheckLetsGo()
        {
            if(_letsGo)
            {
                LetsGo();
            }           
        }

        /// <summary>
        /// Logs the data set and mode, then registers interaction 0 of the introduction, game and
        /// correct-choice states as expected flow. Keyboard mode also expects the incorrect-choice
        /// state; in mouse mode that state fails the run in State3.
        /// </summary>
        private void setFlow()
        {
            // base test flow stating the main states
            _logger.Info($">>>>>>>>>>>>>>>>>>>>>>>> Set Flow, Dataset: ({DataSet}), Mode: ({_automation.TestMode.ToString()}) <<<<<<<<<<<<<<<<<<<<<<<<<<");

             // Each key is the state's integer value followed by ".0", matching the VerifyFlow
             // calls made at interaction 0.
             _automation.Flow.Add(String.Format("{0}.0", (int)IdentifyRhymingWordsStates.State1_Introduction), false);
            _automation.Flow.Add(String.Format("{0}.0", (int)IdentifyRhymingWordsStates.State2_Game), false);
            _automation.Flow.Add(String.Format("{0}.0", (int)IdentifyRhymingWordsStates.State4_CorrectChoice), false);
            if (_automation.TestMode == TestModes.Keyboard)
            {
                
                _automation.Flow.Add(String.Format("{0}.0", (int)IdentifyRhymingWordsStates.State3_IncorrectChoice), false);
            }
        }
    }
}
