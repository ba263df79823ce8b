/*
 * Automated test run of the TextTypes activity, layered over each base state method, which it
 * hides with `new`. Every state first asks automation whether to end and calls LetsGo if so.
 * Otherwise it runs the base state inside its own try/catch, so activity errors are logged apart
 * from automation errors. It then switches on the interaction captured beforehand: Start entries
 * go to VerifyFlow, and later interactions drive the next sprite click. The fields _passed,
 * _testPass and _automation.State carry the answer path across states until Credits End combines
 * them and posts one final result.
 */
using System;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Automation.Interface;
using Imagine.Interface.Presets;
using Imagine.Interface.Attributes;
using Imagine.Interface.Event;

namespace Imagine.Activities.Test_TextTypes
{
    using Imagine.Automation;
    using Imagine.Interface.UI;
    using Imagine.Interface.Framework;

    [AutomationActivityTestAttribute]
    public partial class Test_TextTypes : Imagine.Activities.TextTypes.TextTypes
    {
        #region Properties
        /// <summary>
        /// Off by default; when true, State1 turns on verbose automation plus the grid and mouse
        /// indicator, and the states log state/interaction banners.
        /// </summary>
        bool printDebug = false;
        IAutomation _automation;
        ILogger _logger;

        /// <summary>
        /// Snapshot of StateManager.Interaction taken before the base state runs, so each switch
        /// acts on the interaction current on entry even if the base state moves it on.
        /// </summary>
        int _currentInteraction = -1;
        /// <summary>
        /// Cleared by State9 on Idle, set back to true by State10 on any non-Start interaction, and
        /// finally passed through VerifyFlowAtEnd at Credits End.
        /// </summary>
        bool _passed = true;
        /// <summary>
        /// Read from DateTime.Now at construction but compared against _dateTime.Now in State11,
        /// where it limits repeated Idle clicks to one per second.
        /// </summary>
        DateTime _startTime = DateTime.Now;
        /// <summary>
        /// Makes Credits End post the final result once; any later End hands control back through
        /// AutomationLetsGo instead.
        /// </summary>
        bool posted = false;
        /// <summary>
        /// 1 on the first quest pass; State11 sets it to 2 after its first lit shelf click, and
        /// from then on State9 always clicks the lit shelf.
        /// </summary>
        int _testPass = 1;

        IDateTime _dateTime;
        #endregion Properties

        /// <summary>
        /// Registers this activity with automation, puts automation State at Start, keeps the clock
        /// used by State11, and fills the Flow list of expected state.interaction keys.
        /// </summary>
        public Test_TextTypes(ActivityDependencies dependencies, IAutomation auto, IDateTime datetime)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;

            _automation.SetupAutomation(this, true);
            _automation.State = (int)AutomationState.Start;
            _dateTime = datetime;
            // Flow is filled here, before any state method runs and calls VerifyFlow with a state
            // and interaction.
            setFlow();

        }

        [StateAttribute((int)States.SplashScreen)]
        public new void State1()
        {
            // When automation asks to end, LetsGo runs and the rest of the state, including
            // base.State1, is skipped; every state method repeats this check.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            // The outer try logs automation-side failures through LogAutomationError, while the
            // inner try wraps only the base state and logs its failures through LogActivityError,
            // so the switch still runs after an activity error.
            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State1();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); 
                }

                switch (_currentInteraction)
                {
                    case (int)SplashScreenInteractions.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction); 
                        break;

                    case (int)SplashScreenInteractions.EnterInfoWindow:
                        // Enable to debug automation
                        if (printDebug)
                        {
                            // **** DEBUG **** Start the Print on Failure
                            _automation.Verbose = true;
                            _automation.Controller.CreateGrid(this);
                            _automation.Controller.CreateMouseIndicator(this);
                        }

                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", StateManager.State, StateManager.Interaction));
                        }

                        // Picks the answer path from DataSet: datasets 1 and 3 set WrongAnswer,
                        // any other value, such as 2, sets DataSetQuestion; State9 reads this to
                        // choose a shelf.
                        if (base.DataSet == 1 || base.DataSet == 3)
                        {
                            if (printDebug)
                            {
                                _logger.Warning(string.Format("   ~~~~~~~~~~ Dataset: ({0}), answer incorrectly ~~~~~~~~~~ ", DataSet));
                            }
                            _automation.State = (int)AutomationState.WrongAnswer;
                        }
                        else
                        {
                            _automation.State = (int)AutomationState.DataSetQuestion;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); 
            }

        }

        [StateAttribute((int)States.InformationalBook)]
        public new void State2()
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
                    base.State2();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case (int)InformationalBookInteractions.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction); 
                        break;

                    // On ClosedCaptions the test clicks the first literature book; LitBook1_State
                    // is the next entry after InformationalBook in the Flow list.
                    case (int)InformationalBookInteractions.ClosedCaptions:
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%",
                                StateManager.State, StateManager.Interaction));
                            _logger.Info("INFO: %%%%%% Literature selection %%%%%%");
                        }
                        // clickSomethingNow may only release a held mouse button and skip the
                        // click on this call.
                        clickSomethingNow(test_litBook1);
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [StateAttribute((int)States.LitBook1_State)]
        public new void State3()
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
                    base.State3();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case (int)LitBook1_StateInteractions.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction); 
                        break;

                    // On ClickedSubject the second literature book is clicked, the sprite tied to
                    // LitBook2_State in the Flow order.
                    case (int)LitBook1_StateInteractions.ClickedSubject:
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%",
                                StateManager.State, StateManager.Interaction));
                            _logger.Info("INFO: %%%%%% Literature second selection %%%%%%");
                        }
                        clickSomethingNow(test_litBook2);
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [StateAttribute((int)States.LitBook2_State)]
        public new void State4()
        {
            // No interaction-specific action here: EmptyAutomationState gets base.State4 as a
            // delegate together with the current state and interaction.
            _automation.EmptyAutomationState(base.State4, StateManager.State, StateManager.Interaction);
        }

        [StateAttribute((int)States.LitSubjectWindow_State)]
        public new void State5()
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
                    base.State5();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case (int)LitSubjectWindow_StateInteractions.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction); 
                        break;

                    // On PlayAudio the internet sprite is clicked, and the next Flow entry is
                    // LitInternet_State.
                    case (int)LitSubjectWindow_StateInteractions.PlayAudio:
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%",
                                StateManager.State, StateManager.Interaction));
                            _logger.Info("INFO: %%%%%% internet %%%%%%");
                        }
                        clickSomethingNow(test_internet);

                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [StateAttribute((int)States.LitInternet_State)]
        public new void State6()
        {
            // Internet button clicked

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
                    base.State6();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                // State6, State7 and State8 compare against LitSubjectWindow_StateInteractions
                // values, the same enum setFlow uses for their Start entries.
                switch (_currentInteraction)
                {
                    case (int)LitSubjectWindow_StateInteractions.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction); 
                        break;

                    case (int)LitSubjectWindow_StateInteractions.PlayAudio:
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%",
                                StateManager.State, StateManager.Interaction));
                            _logger.Info("INFO: %%%%%% newspaper %%%%%%");
                        }
                        // In the internet state, PlayAudio leads to a click on the newspaper
                        // sprite.
                        clickSomethingNow(test_newspaper);
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [StateAttribute((int)States.LitNewspaper_State)]
        public new void State7()
        {
            // Clicked newspaper, clicked textbook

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
                    base.State7();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case (int)LitSubjectWindow_StateInteractions.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction); 
                        break;

                    case (int)LitSubjectWindow_StateInteractions.PlayAudio:
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%",
                                StateManager.State, StateManager.Interaction));
                            _logger.Info("INFO: %%%%%% textbook %%%%%%");
                        }
                        // In the newspaper state, PlayAudio leads to a click on the textbook
                        // sprite.
                        clickSomethingNow(test_textbook);
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [StateAttribute((int)States.LitTextbook_State)]
        public new void State8()
        {
            // Clicked textbook tab, clicked back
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
                    base.State8();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case (int)LitSubjectWindow_StateInteractions.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction); 
                        break;

                    // AudioComplete calls OnMoveOnButton directly instead of clicking a sprite, so
                    // the test moves to the quest without a mouse action.
                    case (int)LitSubjectWindow_StateInteractions.AudioComplete:
                        // Start moving to the activity immediately
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%",
                                StateManager.State, StateManager.Interaction));
                            _logger.Info("INFO: %%%%%% Click move on.. %%%%%%");
                        }
                        OnMoveOnButton();
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [StateAttribute((int)States.InformationQuest)]
        public new void State9()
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
                    base.State9();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case (int)InformationQuestInteractions.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction); 
                        break;

                    // Idle marks the run failed; a later State10 call with any non-Start
                    // interaction sets _passed back to true.
                    case (int)InformationQuestInteractions.Idle:
                        // This shouldn't be happening ... clicking on the activity shouldn't have failed
                        _passed = false;
                        break;

                    case (int)InformationQuestInteractions.ChallengeClick:
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%",
                                StateManager.State, StateManager.Interaction));
                            _logger.Info("INFO: %%%%%% pick the answer %%%%%%");
                            _logger.Info("INFO: ------ automation state is:  " + _automation.State);
                        }
                        // Shelf choice: on pass 2 the lit shelf; on pass 1 with DataSetQuestion
                        // (datasets other than 1 and 3) the lit shelf; otherwise the info shelf.
                        // For example, DataSet 3 on pass 1 leaves WrongAnswer from State1, so the
                        // info shelf is clicked.
                        if (_testPass == 2) clickSomethingNow(test_litShelf);
                        else if (_automation.State == (int)AutomationState.DataSetQuestion) clickSomethingNow(test_litShelf);
                        else clickSomethingNow(test_infoShelf);
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [StateAttribute((int)States.VerifyAnswer)]
        public new void State10()
        {
            // VerifyAnswer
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
                    base.State10();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case (int)VerifyAnswerInteractions.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction); 
                        break;

                    // Any interaction other than Start sets _passed to true, which overwrites an
                    // earlier false from State9 Idle.
                    default:
                        _passed = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }


        // Repeat pass some tests
        [StateAttribute((int)States.InformationQuestRepeat)]
        public new void State11()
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
                    base.State11();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case (int)InformationQuestInteractions.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction); 
                        break;

                    case (int)InformationQuestInteractions.Idle:
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%",
                                StateManager.State, StateManager.Interaction));
                        }

                        // Idle can arrive many times, so a click happens only once 1000 ms have
                        // passed since _startTime, which is then reset. Example: 1500 ms elapsed
                        // clicks and resets; 400 ms later nothing happens.
                        if ((_dateTime.Now - _startTime).TotalMilliseconds > 1000)
                        {
                            _startTime = _dateTime.Now;
                            // The first throttled Idle clicks the lit shelf, moves to pass 2 and
                            // sets WrongAnswer; every later one clicks the info shelf.
                            if (_testPass == 1)
                            {
                                clickSomethingNow(test_litShelf);
                                _testPass = 2;
                                _automation.State = (int)AutomationState.WrongAnswer; 
                            }
                            else clickSomethingNow(test_infoShelf);

                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        // Misc tests
        [StateAttribute((int)States.Credits)]
        public new void State13()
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
                    base.State13();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case (int)CreditsInteractions.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction); 
                        break;


                    case (int)CreditsInteractions.End:

                        // The first End combines _passed with VerifyFlowAtEnd, logs the result
                        // with dataset and test mode, and posts it once.
                        if (!posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            posted = true;
                            if (printDebug)
                            {
                                _logger.Info("<><><><><><><><><><> Final state, exiting program - State: (" + StateManager.State + ") Interaction: (" + StateManager.Interaction + ")");
                            }
                            _logger.Info(" [*][*][*][*][*][*]  Final Result = (" + _passed + "), Dataset = (" + DataSet + "), Test mode: (" + _automation.TestMode + ") [*][*][*][*][*][*]");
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


        /// <summary>
        /// If mouse button 0 is held, the method only releases it and returns, so no click happens
        /// on that call; a later call is needed to click the sprite.
        /// </summary>
        void clickSomethingNow(IGraphic whatToclick)
        {
            if (_automation.Controller.IsMouseButtonPressed(0))
            {
                _automation.Controller.ReleaseMouseButton();
                return;
            }

            _automation.Controller.ClickOnSprite(whatToclick);
        }

        /// <summary>
        /// Each Flow entry is the state number and interaction number joined by a dot through
        /// "{0}.{1}"; entries are added in visiting order, from the splash screen to Credits.
        /// </summary>
        void setFlow()
        {
            // Build the Flow list
            _logger.Info(">>>>>>>>>>>>>>>>>>>>>>>> Set Flow <<<<<<<<<<<<<<<<<<<<<<<<<<");
            _automation.Flow.Add(string.Format("{0}.{1}", (int)States.SplashScreen, (int)SplashScreenInteractions.Start)); // 1.0
            _automation.Flow.Add(string.Format("{0}.{1}", (int)States.InformationalBook, (int)InformationalBookInteractions.Start)); // 2.0
            _automation.Flow.Add(string.Format("{0}.{1}", (int)States.LitBook1_State, (int)LitBook1_StateInteractions.Start)); // 3.0
            _automation.Flow.Add(string.Format("{0}.{1}", (int)States.LitBook2_State, (int)LitBook2_StateInteractions.Start)); // 4.0
            _automation.Flow.Add(string.Format("{0}.{1}", (int)States.LitSubjectWindow_State, (int)LitSubjectWindow_StateInteractions.Start)); // 5.0
            // The internet, newspaper and textbook states use the Start value of
            // LitSubjectWindow_StateInteractions, matching the enum their state methods switch on.
            _automation.Flow.Add(string.Format("{0}.{1}", (int)States.LitInternet_State, (int)LitSubjectWindow_StateInteractions.Start)); // 6.0
            _automation.Flow.Add(string.Format("{0}.{1}", (int)States.LitNewspaper_State, (int)LitSubjectWindow_StateInteractions.Start)); // 7.0
            _automation.Flow.Add(string.Format("{0}.{1}", (int)States.LitTextbook_State, (int)LitSubjectWindow_StateInteractions.Start)); // 8.0
            _automation.Flow.Add(string.Format("{0}.{1}", (int)States.InformationQuest, (int)InformationQuestInteractions.Start)); // 9.0
            _automation.Flow.Add(string.Format("{0}.{1}", (int)States.VerifyAnswer, (int)VerifyAnswerInteractions.Start)); // 10.0
            _automation.Flow.Add(string.Format("{0}.{1}", (int)States.InformationQuestRepeat, (int)InformationQuestInteractions.Start)); // 11.0

            // The Flow list goes straight from InformationQuestRepeat to Credits.
            _automation.Flow.Add(string.Format("{0}.{1}", (int)States.Credits, (int)CreditsInteractions.Start)); // 13.0
        }
    }
}
