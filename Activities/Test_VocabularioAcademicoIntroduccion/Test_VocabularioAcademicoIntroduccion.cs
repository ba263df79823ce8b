/*
 * Runs the VocabularioAcademicoIntroduccion activity under test automation. Each of its twelve
 * state handlers is hidden with a wrapper that first checks CheckToEndActivity and, if set, hands
 * off to LetsGo. Otherwise the wrapper saves StateManager.Interaction, runs the base state inside
 * its own try so product exceptions are logged apart from script errors, and at interaction 0
 * calls VerifyFlow against the list SetFlow built. Scripted clicks go through
 * ClickOn_Buttons_QuestionMark_Record, which uses _automation.State as a cursor over buttons 1–3,
 * the question mark and the record button. The three HearAndSee states compare StateManager.State
 * with the _expectedState that the last button click set, clearing _passed on a mismatch. The End
 * state posts the accumulated result on its first visit at interaction 2 and calls
 * AutomationLetsGo on later visits.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.VocabularioAcademicoIntroduccion;
using Imagine.Automation;
using Imagine.Interface.Static;
using Imagine.Interface.Framework;
using Imagine.Interface.Factory;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Activities;
using Imagine.Activities3D;

namespace Imagine.Activities.Test_VocabularioAcademicoIntroduccion
{
    // This is the automation version of the VocabularioAcademicoIntroduccion activity
    [AutomationMode(TestModes.RunPanel, false)]
    [AutomationActivityTest]
    [AutomationMode(TestModes.RunAll, QuaviTix.Language.Español, true)]
    public class Test_VocabularioAcademicoIntroduccion : VocabularioAcademicoIntroduccion.VocabularioAcademicoIntroduccion
    {
        /// <summary>
        /// State number the last button click should lead to: 4, 5 or 6 for buttons 1, 2 and 3. It
        /// is read at interaction 0 of the three HearAndSee states, starts at 0, and the question
        /// mark and record clicks leave it as it was.
        /// </summary>
        private int _expectedState;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Set once End has posted the final result, so that later visits at interaction 2 call
        /// AutomationLetsGo instead of posting a second time.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Receives the automation script in Setup_State, but only when a script exists and the
        /// test type lacks the Video flag.
        /// </summary>
        private Dictionary<string, object> listScriptString;
        /// <summary>
        /// Copy of StateManager.Interaction taken on entry to each handler, before the base state
        /// runs, so each switch keys on the interaction that was current on entry.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is cleared only by a state mismatch in the HearAndSee states; End passes
        /// it through VerifyFlowAtEnd before posting. Exceptions go through the Log methods and set
        /// _automation.Passed instead.
        /// </summary>
        private bool _passed = true;

        public Test_VocabularioAcademicoIntroduccion(ActivityDependencies dependencies, IRandomFactory randomFactory, IAudioSyncHighlighterFactory audioSyncHighlighterFactory, IAutomation automation) : base(dependencies, randomFactory, audioSyncHighlighterFactory)
		{    
            this._automation = automation;
            this._logger = dependencies.Logger;

            _automation.SetupAutomation(this);
            // Starting the click cursor at 0 makes the first scripted click press button 1 and
            // expect state 4.
            _automation.State = 0;

            // interactions are all 0
            SetFlow();
		}

        #region States
        [StateAttribute(1)]
        new public void Setup_State()
        {
            // When the automation reports the run should end, control goes to LetsGo and both the
            // base state and the scripted input are skipped; every handler below opens with this
            // same check.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try 
            {
                _currentInteraction = StateManager.Interaction;
                // The inner try catches exceptions thrown by the product's own state code and logs
                // them as product failures. The switch below still runs afterwards, while errors
                // in the switch fall to the outer catch.
                try 
                { 
                    base.ActivitySetup_State(); 
                }
                catch (Exception e) 
                { 
                    LogActivityError(e);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // The & isolates the Video bit of the TestType mask, so other flags set
                        // alongside it don't affect whether the script is taken.
                        if (_automation.Script != null && ((_automation.TestType & TestType.Video) != TestType.Video))
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL");
                            listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL");
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Script errors from this handler's own steps end up here and are reported as
                // automation errors rather than product failures.
                LogAutomationError(e);
            }

        }
        [StateAttribute(2)]
        new public void Intro_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.ActivityIntro_State(); } catch (Exception e) { LogActivityError(e); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                LogAutomationError(e);
            }
        }
        [StateAttribute(3)]
        new public void ActivityMainMenu_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.ActivityMainMenu_State(); } catch (Exception e) { LogActivityError(e); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // At interaction 3 of the main menu the click sequence starts from the current
                    // cursor; with _automation.State at 0 this presses button 1 and expects state
                    // 4.
                    case 3:
                        ClickOn_Buttons_QuestionMark_Record();
                        break;
                }
            }
            catch (Exception e)
            {
                LogAutomationError(e);
            }
        }
        [StateAttribute(4)]
        new public void HearAndSeeWord_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.HearAndSeeWord_State(); } catch (Exception e) { LogActivityError(e); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Confirms the previous click landed on this state: button 1 sets
                        // _expectedState to 4, matching this handler's attribute. A mismatch logs
                        // an error and clears _passed, but the test keeps running.
                        if (_expectedState != StateManager.State)
                        {
                            _logger.Error(string.Format("AUTOMATION ERROR - _expectedState ({0}), should equal StateManager.State ({1})", _expectedState, StateManager.State));
                            _passed = false;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                LogAutomationError(e);
            }
        }
        [StateAttribute(5)]
        new public void HearAndSeeDef_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;

            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.HearAndSeeDef_State(); } catch (Exception e) { LogActivityError(e); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // The expected value here is 5, which the button 2 click sets.
                        if (_expectedState != StateManager.State)
                        {
                            _logger.Error(string.Format("AUTOMATION ERROR - _expectedState ({0}), should equal StateManager.State ({1})", _expectedState, StateManager.State));
                            _passed = false;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                LogAutomationError(e);
            }
        }
        [StateAttribute(6)]
        new public void HearAndSeeSent_State()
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
                    base.HearAndSeeSent_State();
                }
                catch (Exception e)
                {
                    LogActivityError(e);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // The expected value here is 6, which the button 3 click sets.
                        if (_expectedState != StateManager.State)
                        {
                            _logger.Error(string.Format("AUTOMATION ERROR - _expectedState ({0}), should equal StateManager.State ({1})", _expectedState, StateManager.State));
                            _passed = false;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                LogAutomationError(e);
            }
        }
        [StateAttribute(7)]
        new public void FindQuestionMark_State()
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
                    base.FindQuestionMark_State();
                }
                catch (Exception e)
                {
                    LogActivityError(e);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // Interaction 3 continues the click sequence from wherever _automation.State
                    // currently stands.
                    case 3:
                        ClickOn_Buttons_QuestionMark_Record();
                        break;
                }
            }
            catch (Exception e)
            {
                LogAutomationError(e);
            }

        }
        [StateAttribute(8)]
        new public void SetupToRecordWord_State()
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
                    base.SetupToRecordWord_State();
                }
                catch (Exception e) 
                { 
                    LogActivityError(e);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // This state scripts its click at interaction 5 rather than 3.
                    case 5:
                        ClickOn_Buttons_QuestionMark_Record();
                        break;
                }
            }
            catch (Exception e)
            {
                LogAutomationError(e);
            }
        }

        [StateAttribute(9)]
        new public void RecordWord_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.RecordWord_State(); } catch (Exception e) { LogActivityError(e); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                LogAutomationError(e);
            }

        }
        [StateAttribute(10)]
        new public void ThinkAboutQuestion_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.ThinkAboutQuestion_State(); } catch (Exception e) { LogActivityError(e); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                LogAutomationError(e);
            }

        }
        [StateAttribute(11)]
        new public void EndOrGoAgain_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;

            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.EndOrGoAgain_State(); } catch (Exception e) { LogActivityError(e); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // Resetting the cursor makes the following call press button 1 and set
                    // _expectedState to 4 again, so the run goes back through the word states.
                    case 2:
                        _automation.State = 0; // go back down as if pressing Sim button
                        ClickOn_Buttons_QuestionMark_Record();
                        break;
                }
            }
            catch (Exception e)
            {
                LogAutomationError(e);
            }

        }

        [StateAttribute(12)]
        new public void End() 
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.End_State();} catch (Exception e) { LogActivityError(e); }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 2:
                        // On the first visit at interaction 2, _passed is combined with
                        // VerifyFlowAtEnd, then logged together with the test mode and DataSet and
                        // posted. _posted sends every later visit to AutomationLetsGo, so the
                        // result is posted only once.
                        if (!_posted)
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
            catch (Exception e)
            {
                LogAutomationError(e);
            }
        }
        #endregion

        /// <summary>
        /// Each click takes two calls. The first call presses the sprite chosen by
        /// _automation.State; the next call sees IsProcessingClick, releases the mouse and advances
        /// the cursor by one. For example, with State 1 the first call presses button 2 and sets
        /// _expectedState to 5, and the second call releases and sets State to 2, ready for button
        /// 3. A cursor outside 0–4 matches no case, so nothing is clicked.
        /// </summary>
        void ClickOn_Buttons_QuestionMark_Record()
        {
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton();
                _automation.State = _automation.State + 1;
                return;
            }

            switch (_automation.State)
            {
                case 0:
                    _logger.Info(string.Format("            @@@@@@@@  PRESSING BUTTON 1  @@@@@@@@"));
                    _expectedState = 4;
                    _automation.Controller.ClickOnSprite(test_button1);
                    break;
                case 1:
                    _logger.Info(string.Format("            @@@@@@@@  PRESSING BUTTON 2  @@@@@@@@"));
                    _expectedState = 5;
                    _automation.Controller.ClickOnSprite(test_button2);
                    break;
                case 2:
                    _logger.Info(string.Format("            @@@@@@@@  PRESSING BUTTON 3  @@@@@@@@"));
                    _expectedState = 6;
                    _automation.Controller.ClickOnSprite(test_button3);
                    break;
                // The question mark and record clicks leave _expectedState as the last button
                // click set it.
                case 3:
                    _logger.Info(string.Format("            @@@@@@@@  PRESSING QUESTIONMARK  @@@@@@@@"));
                    _automation.Controller.ClickOnSprite(test_questionMarkText);
                    break;
                case 4:
                    _logger.Info(string.Format("            @@@@@@@@  PRESSING RECORD  @@@@@@@@"));
                    _automation.Controller.ClickOnSprite(test_recordingButton);
                    break;
            }
        }

        /// <summary>
        /// Fills Flow with entries in state.interaction form, from "1.0" through "12.0". There is
        /// one entry per StateAttribute number, matching the interaction-0 VerifyFlow call that
        /// each handler makes.
        /// </summary>
        void SetFlow()
        {
            _automation.Flow.Add(string.Format("{0}.0", 1));
            _automation.Flow.Add(string.Format("{0}.0", 2));
            _automation.Flow.Add(string.Format("{0}.0", 3));
            _automation.Flow.Add(string.Format("{0}.0", 4));
            _automation.Flow.Add(string.Format("{0}.0", 5));
            _automation.Flow.Add(string.Format("{0}.0", 6));
            _automation.Flow.Add(string.Format("{0}.0", 7));
            _automation.Flow.Add(string.Format("{0}.0", 8));
            _automation.Flow.Add(string.Format("{0}.0", 9));
            _automation.Flow.Add(string.Format("{0}.0", 10));
            _automation.Flow.Add(string.Format("{0}.0", 11));
            _automation.Flow.Add(string.Format("{0}.0", 12));
        }

        /// <summary>
        /// Logs an exception thrown by the base activity's state code, with the state and
        /// interaction it happened in and its stack trace, then marks the automation as failed.
        /// </summary>
        void LogActivityError(Exception e)
        {
            _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
            _logger.Error(e.StackTrace);
            _automation.Passed = false;
            _automation.EndTest = true; // will stop from looping
        }

        /// <summary>
        /// Same handling for exceptions thrown by this class's scripting. The format string places
        /// the automation State ({3}) ahead of the message ({2}) in the logged text.
        /// </summary>
        void LogAutomationError(Exception e)
        {
            _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
            _logger.Error(e.StackTrace);
            _automation.Passed = false;
            _automation.EndTest = true; // will stop from looping
        }
     
    }
}
