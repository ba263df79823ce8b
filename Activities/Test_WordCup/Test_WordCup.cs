/*
 * Drives the WordCup activity as an automated test. Each state handler first runs the activity's
 * own state logic, then, at chosen interactions, drags a soccer ball onto the blank in the current
 * question. Which ball is dragged depends on the test mode, so each mode steers the game toward a
 * known outcome: all correct, one or two misses first, or misses only. The constructor fills
 * _automation.Flow with the "N.0" keys expected for the mode, and SelectAnswer adds more keys in
 * RANDOM mode as answers are chosen. At the final interaction of State13, the flow verdict is
 * combined with a check of the shown reward graphic and posted once. A drag spans several calls:
 * one call presses on the ball and stores the pointer position, later calls walk it toward the
 * blank, and the button is released once WalkToPoint returns true.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities;
using Imagine.Activities3D;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Scripting;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Types;
using Color = QuaviTix.Color;
using ActivityState = Imagine.Activities3D.WordCup3D.WordCup3DActivityState;
using Imagine.Activities.WordCup;
using Imagine.Interface.Profiler;
using UnityEngine;
using Gender = Imagine.Interface.Types.Gender;
using Rect = QuaviTix.Rect;
using Resources = Imagine.Interface.Static.Resources;
using System.Diagnostics;

namespace Imagine.Activities.Test_WordCup
{
    /// <summary>
    /// Each [State(n)] method stands in for the base WordCup state of the same number. The mode
    /// attributes list the test modes this class is declared for, and RANDOM is not among them,
    /// although SelectAnswer and the final check have RANDOM handling.
    /// </summary>
    [AutomationActivityTest()]
    [AutomationModeAttribute(TestModes.NONE, true)]
    [AutomationModeAttribute(TestModes.SINGLE, true)]
    [AutomationModeAttribute(TestModes.SINGLE_MISSING, 3, true)]
    [AutomationModeAttribute(TestModes.SINGLE_SILVER, 1, true)]
    [AutomationModeAttribute(TestModes.SINGLE_BRONZE, 2, true)]
    public class Test_WordCup : WordCup.WordCup
    {
        /// <summary>
        /// Index into SoccerBalls of the target ball found by the most recent scan. It starts at
        /// 999 and keeps its last value when a scan finds no target, so the following
        /// SoccerBalls[_correctIconIndex] lookup then uses that earlier value, and any exception
        /// lands in the surrounding catch.
        /// </summary>
        private int _correctIconIndex = 999;
        /// <summary>
        /// When several balls are non-targets, this ends as the highest such index, because each
        /// later one in the scan overwrites it.
        /// </summary>
        private int _inCorrectIconIndex = 999;

        /// <summary>
        /// Pointer position shared across calls. ClickOnSprite returns where the press happened,
        /// and WalkToPoint updates it by reference, so it must persist between calls while
        /// IsProcessingClick stays true.
        /// </summary>
        private Point _BeginPoint;
        /// <summary>
        /// Counts wrong picks in SINGLE_BRONZE. Starting at 1, the picks made at values 1 and 2 go
        /// to a wrong ball and raise it to 3, after which every pick is the target, giving exactly
        /// two misses.
        /// </summary>
        private Int32 bronzeAnswerCnt = 1;
        /// <summary>
        /// Set once the final result has been posted, so a repeat of interaction 14 in State13
        /// calls AutomationLetsGo instead of posting again.
        /// </summary>
        private bool posted = false;
        /// <summary>
        /// Running verdict. It starts true and is only ever combined with AND, so once any check
        /// fails it stays false.
        /// </summary>
        private bool _passed = true;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        private Dictionary<string, object> listScriptString;
        /// <summary>
        /// SINGLE_SILVER picks a wrong ball on its first new press only, then clears this flag, so
        /// exactly one miss precedes the correct answers.
        /// </summary>
        private bool pickIncorrectAnswer = true;
        private bool printDebug = false; //used for debug logging - must set this to true to use
        /// <summary>
        /// Read before base.StateN() runs, so the switch acts on the interaction the call began
        /// with rather than any value the base state leaves behind.
        /// </summary>
        int _currentInteraction = -1;
        
        public Test_WordCup(ActivityDependencies dependencies, IAutomation auto)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            // setFlow runs last because it reads _automation.TestMode and adds to _automation.Flow
            // after SetupAutomation has been called.
            _automation.State = 0;
            _automation.SetupAutomation(this, true);
            setFlow();
        }

        #region Activity States

        //Method name: State1
        //Type: Method
        //Description: State1 - EnterState
        [State(1)]
        public void State1()
        {
            // Hands base.State1 to EmptyAutomationState together with the current state and
            // interaction; states handled this way drive no input of their own.
            _automation.EmptyAutomationState(base.State1, base.StateManager.State, base.StateManager.Interaction);            
        }

        //Method name: State2
        //Type: Method
        //Description: State2 - Play question statement
        [State(2)]
        public void State2()
        {
            // When automation reports that the activity should end, LetsGo is called and neither
            // the base state nor the automation switch runs for this call.
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = base.StateManager.Interaction;
                

                // The base state runs in its own try, so an exception there is logged as an
                // activity error and the automation switch below still runs. Failures in the
                // automation code go to the outer catch as automation errors.
                try { base.State2(); }
                catch (Exception e) { _automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    
                    //attempt to acquire value for soccerball on interaction - 7 listed below
                    case 0:
                        // Only interaction 0 of a state is reported to VerifyFlow, and every Flow
                        // key added in this class has the form "N.0".
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        break;
                    
                    //if seeing Incorrect message, pick correct answer this interaction was setup for
                    case 7:
          
                        // Input is only driven while the activity accepts it; otherwise the call
                        // does nothing and the drag continues on a later call.
                        if (UserInput.IsEnabled)
                        {
                            // The scan sets _correctIconIndex to the target ball and
                            // _inCorrectIconIndex to the last non-target. At interaction 7, State2
                            // then drags the target in every mode.
                            for (int i = 0; i < SoccerBalls.Count; i++)
                            {
                                if (SoccerBalls[i].IsTarget)
                                {
                                    if (printDebug == true)
                                    {
                                        _logger.Warning(
                                            string.Format(
                                                "    ***************** Index value for correct selection (index value:soccerball) - ({2}:{3}) - State: ({0}.{1})",
                                                StateManager.State, StateManager.Interaction, i, SoccerBalls[i].BallText.GetText()));
                                    }

                                     _correctIconIndex = i;
                                    
                                    
                                }
                                else
                                {
                                     //inseted for multiple selection tests
                                    _inCorrectIconIndex = i;
                                }
                            }
                            var TextBlankRect = CurrentQuestion.GetBlankRect();
                            // The drop point is the horizontal centre of the blank, 26 units below
                            // its top. A blank at X=100, Y=200 with Width=60 gives (130, 226).
                            var AnswerVector2 = new Point(TextBlankRect.X + TextBlankRect.Width / 2, TextBlankRect.Y + 26); //this is to have drag ball stop at blank spot

                            // While a press is in progress, the pointer is walked toward the drop
                            // point; otherwise a new press is started on the chosen ball. Each
                            // call therefore performs one step of the drag.
                            if (_automation.Controller.IsProcessingClick == true)
                            {
                                // The third argument is 2.5f * 10f = 25. When the call returns
                                // true, the button is released, dropping the ball at the blank.
                                if (_automation.Controller.WalkToPoint(ref _BeginPoint, AnswerVector2, (2.5f * 10f)))
                                {
                                    _automation.Controller.ReleaseMouseButton();
                                }

                            }
                            else
                            {
                                // The position returned here seeds _BeginPoint for the walk on the
                                // following calls.
                                _BeginPoint = _automation.Controller.ClickOnSprite(SoccerBalls[_correctIconIndex].Ball, true);
                            }

                        }
                        
                        break;
                        
                }

            }
            catch (Exception ex) { _automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction); }
        }

        [State(3)]
        public void State3() 
        {
            _automation.EmptyAutomationState(base.State3, base.StateManager.State, base.StateManager.Interaction);
        }
        
        //Method name: State5
        //Type: Method
        //Description: State5 - Prompt to select correct answer
        [State(5)]
        public void State5()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = base.StateManager.Interaction;
                

                try { base.State5(); }
                catch (Exception e) { _automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    //attempt to acquire value for soccerball on interaction - 9 listed below
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        break;

                    case 9:

                        if (UserInput.IsEnabled)
                        {
                            // The choice of ball depends on the test mode. SelectAnswer also
                            // performs the scan and drag steps that State2, State9 and State11
                            // write inline.
                            SelectAnswer();

                        }
                            
                        break;

                }

            }
            catch (Exception ex) { _automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction); }


        }
        
        //Method name: State7
        //Type: Method
        //Description: State7 - Word about to initiate
        [State(7)]
        public void State7()
        {
            _automation.EmptyAutomationState(base.State7, base.StateManager.State, base.StateManager.Interaction);
        }

        [State(8)]
        public void State8() { _automation.EmptyAutomationState(base.State8, base.StateManager.State, base.StateManager.Interaction);  }

        //Method name: State9
        //Type: Method
        //Description: State9 - Prompt for giving statement
        [State(9)]
        public void State9()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = base.StateManager.Interaction;
                
                try { base.State9(); }
                catch (Exception e) { _automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    //attempt to acquire value for soccerball on interaction - 9 listed below
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        break;

                    case 9:

                        if (UserInput.IsEnabled)
                        {
                            for (int i = 0; i < SoccerBalls.Count; i++)
                            {
                                if (SoccerBalls[i].IsTarget)
                                {
                                    if (printDebug == true)
                                    {
                                        _logger.Warning(
                                            string.Format(
                                                "    ***************** Index value for correct selection (index value:soccerball) - ({2}:{3}) - State: ({0}.{1})",
                                                StateManager.State, StateManager.Interaction, i, SoccerBalls[i].BallText.GetText()));
                                    }
                                
                                    _correctIconIndex = i;
                                    
                                    
                                }
                                else
                                {
                                    //inseted for multiple selection tests
                                    _inCorrectIconIndex = i;
                                }
                            }
                            // The scan and drop point repeat the State2 logic, including the
                            // worked drop point (130, 226) for a blank at X=100, Y=200, Width=60.
                            var TextBlankRect = CurrentQuestion.GetBlankRect();
                            var AnswerVector2 = new Point(TextBlankRect.X + TextBlankRect.Width / 2, TextBlankRect.Y + 26); //this is to have drag ball stop at blank spot

                            if (_automation.Controller.IsProcessingClick == true)
                            {
                                if (_automation.Controller.WalkToPoint(ref _BeginPoint, AnswerVector2, (2.5f * 10f)))
                                {
                                    _automation.Controller.ReleaseMouseButton();
                                }

                            }
                            else
                            {
                                // SINGLE_MISSING drags a wrong ball here, while every other mode
                                // drags the target. SINGLE_MISSING is also the only mode for which
                                // setFlow expects "11.0".
                                if (_automation.TestMode != TestModes.SINGLE_MISSING) { _BeginPoint = _automation.Controller.ClickOnSprite(SoccerBalls[_correctIconIndex].Ball, true); }
                                else { _BeginPoint = _automation.Controller.ClickOnSprite(SoccerBalls[_inCorrectIconIndex].Ball, true); }
                            }

                        }

                        break;

                }

            }
            catch (Exception ex) { _automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction); }


        }
        
        //Method name: State11
        //Type: Method
        //Description: State11 - Prompt to select correct answer
        [State(11)]
        public void State11()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = base.StateManager.Interaction;
                
                try { base.State11(); }
                catch (Exception e) { _automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    //attempt to acquire value for soccerball on interaction - 12 listed below
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        break;

                    // State11 acts at interaction 12 and always drags the target ball, whatever
                    // the mode.
                    case 12:

                        if (UserInput.IsEnabled)
                        {
                            for (int i = 0; i < SoccerBalls.Count; i++)
                            {
                                if (SoccerBalls[i].IsTarget)
                                {
                                    if (printDebug == true)
                                    {
                                        _logger.Warning(
                                            string.Format(
                                                "    ***************** Index value for correct selection (index value:soccerball) - ({2}:{3}) - State: ({0}.{1})",
                                                StateManager.State, StateManager.Interaction, i, SoccerBalls[i].BallText.GetText()));
                                    }
    
                                     _correctIconIndex = i;
                                    
                                    
                                }
                                else
                                {
                                     //inseted for multiple selection tests
                                    _inCorrectIconIndex = i;
                                }
                            }
                            var TextBlankRect = CurrentQuestion.GetBlankRect();
                            var AnswerVector2 = new Point(TextBlankRect.X + TextBlankRect.Width / 2, TextBlankRect.Y + 26); //this is to have drag ball stop at blank spot

                            if (_automation.Controller.IsProcessingClick == true)
                            {
                                if (_automation.Controller.WalkToPoint(ref _BeginPoint, AnswerVector2, (2.5f * 10f)))
                                {
                                    _automation.Controller.ReleaseMouseButton();
                                }

                            }
                            else
                            {
                                _BeginPoint = _automation.Controller.ClickOnSprite(SoccerBalls[_correctIconIndex].Ball, true);
                            }

                        }
                        
                        break;
                        
                }

            }
            catch (Exception ex) { _automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction); }
            
        }

        //Method name: State12
        //Type: Method
        //Description: State12 - Word about to initiate
        [State(12)]
        public void State12()
        {
            _automation.EmptyAutomationState(base.State12, base.StateManager.State, base.StateManager.Interaction);
        }

        //Method name: State13
        //Type: Method
        //Description: State13 - Prompt user for ctrl+r for replay
        [State(13)]
        public void State13()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = base.StateManager.Interaction;

                try { base.State13(); }
                catch (Exception e) { _automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        break;

                    //final state - no need to hit ctl+r
                    case 14:

                        // The first arrival posts the result and sets posted; any later call at
                        // this interaction goes to AutomationLetsGo instead.
                        if (!posted)
                        {
                            // The flow check comes first, and the trophy checks below combine
                            // with it, so a flow failure is reflected in every mode.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            // posted is set before the log, the trophy checks and PostFinalResult,
                            // so an exception in any of them still prevents a second post.
                            posted = true;
                            // The logged result is _passed after the flow check only; the trophy
                            // checks below can still turn it false before it is posted.
                            _logger.Info(
                                string.Format(" [*][*][*][*][*][*]  Final Result = ({0}), Dataset = ({1}), Test mode: ({2}) [*][*][*][*][*][*]", _passed, DataSet, _automation.TestMode), false);

                            if (printDebug == true)
                            {
                                _logger.Info(
                                    string.Format("<><><><><><><><><><> Final state, exiting program - State: ({0}) Interaction: ({1})", StateManager.State, StateManager.Interaction), false);
                            }

                            //if test mode single, checking on golden decision for success, else checking for incorrect trophies
                            //only entering trophies to get to cup game
                            if (_automation.TestMode == TestModes.SINGLE)
                            {
                                // Each mode expects one reward graphic: SINGLE first place, SILVER
                                // second, BRONZE third, and NONE and SINGLE_MISSING none. A
                                // mismatch turns _passed false.
                                _passed = _passed && RewardGraphic.MediaName == "WC_Trophies1stplace";
                            }

                            if (_automation.TestMode == TestModes.SINGLE_SILVER)
                            {
                                _passed = _passed && RewardGraphic.MediaName == "WC_Trophies2ndplace";
                            }

                            if (_automation.TestMode == TestModes.SINGLE_BRONZE)
                            {
                                _passed = _passed && RewardGraphic.MediaName == "WC_Trophies3rdplace";
                            }


                            if (_automation.TestMode == TestModes.SINGLE_MISSING || _automation.TestMode == TestModes.NONE)
                            {
                                _passed = _passed && RewardGraphic.MediaName == "WC_TrophiesNone";
                            }
                            // PostFinalResult receives the flow verdict combined with the trophy
                            // verdict. For RANDOM it receives the flow verdict alone, because no
                            // trophy branch runs in that mode.
                            _automation.PostFinalResult(_passed);
                        }
                        else { _automation.AutomationLetsGo(this); }
                        break;
                        

                }

            }
            catch (Exception ex) { _automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction); }
            

        }

        /// <summary>
        /// State100 runs the base state without automation input; "100.0" is among the six keys
        /// setFlow adds in every mode.
        /// </summary>
        [State(100)]
        public void State100() { _automation.EmptyAutomationState(base.State100, base.StateManager.State, base.StateManager.Interaction);  }

        //Method name: RewardScreenState
        //Type: Method
        //Description: RewardScreenState - Reward Screen State
        [State(ActivityState.RewardScreenState)]
        public void RewardScreenState()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = base.StateManager.Interaction;
                

                try { base.RewardScreenState(); }
                catch (Exception e) { _automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    // Interaction 43 of the reward screen hands control back through
                    // AutomationLetsGo; at other interactions only the base state runs.
                    case 43:
                        //final state, exit automation
                        _automation.AutomationLetsGo(this);
                        break;
                        
                }

            }
            catch (Exception ex) { _automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction); }

        }

        /// <summary> 
        ///     Selects the appropriate answer based on the Test mode and marks flow/graphing accordingly.
        /// </summary>
        public void SelectAnswer()
        {
            // The same scan as in the state handlers. It is repeated on every call, so the indices
            // follow the balls of the current question.
            for (int i = 0; i < SoccerBalls.Count; i++)
            {
                if (SoccerBalls[i].IsTarget)
                {
                    if (printDebug == true)
                    {
                        _logger.Warning(
                            string.Format(
                                "    ***************** Index value for correct selection (index value:soccerball) - ({2}:{3}) - State: ({0}.{1})",
                                StateManager.State, StateManager.Interaction, i, SoccerBalls[i].BallText.GetText()));
                    }
    
                     _correctIconIndex = i;
                    
                    
                }
                else
                {
                     //inseted for multiple selection tests
                    _inCorrectIconIndex = i;
                }
            }
            var TextBlankRect = CurrentQuestion.GetBlankRect();
            var AnswerVector2 = new Point(TextBlankRect.X + TextBlankRect.Width / 2, TextBlankRect.Y + 26); //this is to have drag ball stop at blank spot

            // A press in progress is finished here regardless of mode, so pickIncorrectAnswer and
            // bronzeAnswerCnt only change when a new press starts.
            if (_automation.Controller.IsProcessingClick == true)
            {
                if (_automation.Controller.WalkToPoint(ref _BeginPoint, AnswerVector2, (2.5f * 10f)))
                {
                    _automation.Controller.ReleaseMouseButton();
                }

            }
            else
            {
                //random mode
                //get the right flow only if answers exists
                if (_automation.TestMode == TestModes.RANDOM)
                {
                    // In RANDOM mode, GetAnswer is asked about the target ball's text. Its result
                    // decides both which ball is dragged and which Flow keys are added, and the
                    // method returns before the fixed-mode branches.
                    if(_automation.GetAnswer(SoccerBalls[_correctIconIndex].BallText.GetText()))
                    {
                        //add the flag related to incorrect path
                        if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 8)))
                            _automation.Flow.Add(string.Format("{0}.0", 8), false);

                        _BeginPoint = _automation.Controller.ClickOnSprite(SoccerBalls[_correctIconIndex].Ball, true);

                    }
                    else
                    {

                        //add the flags that belong to correct path
                        if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 7)))
                        {
                            // Only "7.0" is tested because the three keys are always added
                            // together here. setFlow adds none of 7, 8, 9 or 12 in RANDOM, so
                            // these keys exist only after an answer chooses them.
                            _automation.Flow.Add(string.Format("{0}.0", 7), false);
                            _automation.Flow.Add(string.Format("{0}.0", 9), false);
                            _automation.Flow.Add(string.Format("{0}.0", 12), false);
                        }

                        _BeginPoint = _automation.Controller.ClickOnSprite(SoccerBalls[_inCorrectIconIndex].Ball, true);

                    }

                    return;
                }

                // The checks below are separate ifs rather than else-ifs. They are exclusive only
                // because TestMode has one value at a time, and in RANDOM none of them runs
                // because that branch has already returned.
                if (_automation.TestMode == TestModes.SINGLE) { 
                    _BeginPoint = _automation.Controller.ClickOnSprite(SoccerBalls[_correctIconIndex].Ball, true);
                }

                if (_automation.TestMode == TestModes.SINGLE_SILVER)
                {
                    // Only the first new press in SINGLE_SILVER goes to a wrong ball; every later
                    // one goes to the target.
                    if (pickIncorrectAnswer)
                    {
                        _BeginPoint = _automation.Controller.ClickOnSprite(SoccerBalls[_inCorrectIconIndex].Ball, true);
                        pickIncorrectAnswer = false;
                    }

                    else
                    {
                        _BeginPoint = _automation.Controller.ClickOnSprite(SoccerBalls[_correctIconIndex].Ball, true);
                    }


                }

                if (_automation.TestMode == TestModes.SINGLE_BRONZE)
                {
                    // The counter is compared before it is incremented: values 1 and 2 pick a
                    // wrong ball, and 3 and above pick the target.
                    if (bronzeAnswerCnt <= 2)
                    {
                        _BeginPoint = _automation.Controller.ClickOnSprite(SoccerBalls[_inCorrectIconIndex].Ball, true);
                        bronzeAnswerCnt++;
                    }

                    else
                    {
                        _BeginPoint = _automation.Controller.ClickOnSprite(SoccerBalls[_correctIconIndex].Ball, true);
                    }


                }

                // NONE and SINGLE_MISSING drag a wrong ball on every new press, which matches the
                // no-trophy check in State13.
                if (_automation.TestMode == TestModes.NONE || _automation.TestMode == TestModes.SINGLE_MISSING)
                {
                    _BeginPoint = _automation.Controller.ClickOnSprite(SoccerBalls[_inCorrectIconIndex].Ball, true);

                }
                    
            }
        }

        #endregion
        
        /// <summary>
        /// Each key is an "N.0" string that starts false; for example, state 13 gives "13.0". It is
        /// called once, from the constructor.
        /// </summary>
        private void setFlow()
        {
            _logger.Info(string.Format(">>>>>>>>>>>>>>>>>>>>>>>> Set Flow <<<<<<<<<<<<<<<<<<<<<<<<<<"));

            _automation.Flow.Add(string.Format("{0}.0", 1), false);
            _automation.Flow.Add(string.Format("{0}.0", 2), false);
            _automation.Flow.Add(string.Format("{0}.0", 3), false);
            _automation.Flow.Add(string.Format("{0}.0", 5), false);
            _automation.Flow.Add(string.Format("{0}.0", 13), false);
            _automation.Flow.Add(string.Format("{0}.0", 100), false);

            // Expected keys per mode beyond the six above: SINGLE adds 8; SILVER and BRONZE add 8,
            // 7, 9 and 12; NONE adds 7, 9 and 12; SINGLE_MISSING adds 7, 9, 12 and 11. RANDOM adds
            // nothing here and relies on SelectAnswer.
            if (_automation.TestMode == TestModes.SINGLE || _automation.TestMode == TestModes.SINGLE_SILVER
                || _automation.TestMode == TestModes.SINGLE_BRONZE)
            {
                _automation.Flow.Add(string.Format("{0}.0", 8), false);
            }
            if (_automation.TestMode == TestModes.NONE
                || _automation.TestMode == TestModes.SINGLE_SILVER
                || _automation.TestMode == TestModes.SINGLE_BRONZE
                || _automation.TestMode == TestModes.SINGLE_MISSING)
            {
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
                _automation.Flow.Add(string.Format("{0}.0", 9), false);
                _automation.Flow.Add(string.Format("{0}.0", 12), false);
                if (_automation.TestMode == TestModes.SINGLE_MISSING) { _automation.Flow.Add(string.Format("{0}.0", 11), false); }

            }

        }

    }
}
