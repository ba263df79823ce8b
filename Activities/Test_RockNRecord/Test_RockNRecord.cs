/*
 * Drives the RockNRecord activity as an automated test. Each state method first runs the matching
 * base state, then acts at fixed interaction numbers, either reporting to VerifyFlow or pressing
 * on screen sprites. Clicks go through ClickPic, a press on one call and a release on a later
 * call, and ChangeSpeed drags the slider over several calls, so progress is kept in fields between
 * calls. SetFlow fills the list of "state.0" markers that VerifyFlow is checked against.
 * _starIndex is shared: the rating state picks a star by it, and the finish state counts its
 * record presses with it before EndActivity posts the verified result.
 */
using Imagine.Activities.RockNRecord;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Static;
using System;

namespace Imagine.Activities.Test_RockNRecord
{
    /// <summary>
    /// The class is marked for fluency-tool assessment in each listed language, and also for
    /// regular mode.
    /// </summary>
    [AutomationMode(TestModes.FluencyToolAssessment, Language.PortugesePortugal)]
    [AutomationModeAttribute(TestModes.Regular, true)]
    [AutomationMode(TestModes.FluencyToolAssessment, Language.ChinesePRC)]
    [AutomationMode(TestModes.FluencyToolAssessment, Language.PapiamentoACBalt)]
    [AutomationMode(TestModes.FluencyToolAssessment, Language.ArabicLevantine)]
    [AutomationMode(TestModes.FluencyToolAssessment, Language.ArabicUSA)]
    [AutomationMode(TestModes.FluencyToolAssessment, Language.ArabicGulfern)]
    [AutomationMode(TestModes.FluencyToolAssessment, Language.EnglishAmerica)]
    [AutomationMode(TestModes.FluencyToolAssessment, Language.EnglishUnitedKingdom)]
    [AutomationMode(TestModes.FluencyToolAssessment, Language.EnglishAustralia)]
    [AutomationMode(TestModes.FluencyToolAssessment, Language.EnglishCanada)]
    [AutomationMode(TestModes.FluencyToolAssessment, Language.KoreanKorea)]
    [AutomationMode(TestModes.FluencyToolAssessment, Language.FrenchFrance)]
    [AutomationMode(TestModes.FluencyToolAssessment, Language.FrenchCanada)]
    [AutomationMode(TestModes.FluencyToolAssessment, Language.JapaneseJapan)]
    [AutomationMode(TestModes.FluencyToolAssessment, Language.SpanishLatinAmerica)]
    [AutomationActivityTest]
    public class Test_RockNRecord : RockNRecord.RockNRecord
    {
        #region Declarations
        private const int TWO = 2;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Interaction number captured at the start of each state call; it is -1 until the first
        /// state runs.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Overall pass flag, passed through VerifyFlowAtEnd before it is posted.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Set once the final result is posted, so the next EndActivity call hands control back
        /// through AutomationLetsGo instead of posting again.
        /// </summary>
        private bool _posted = false;
        /// <summary>
        /// Selects the star clicked in state 7 and counts record presses in state 8. State 8
        /// increments it only while it is below 2 and resets it to 0 when moving on, so it stays
        /// within 0 to 2.
        /// </summary>
        private int _starIndex = 0;
        private bool _audioSetup = false;
        /// <summary>
        /// True while ChangeSpeed holds the mouse on the slider, from the press call until the call
        /// that finishes the drag.
        /// </summary>
        private bool _mousePressed = false;
        private bool _mouseWalkDone = false;
        /// <summary>
        /// True once ChangeSpeed has finished a drag and until the play click that follows it is
        /// released.
        /// </summary>
        private bool _changeSpeedDone = false;
        /// <summary>
        /// Step counter for state 4, interaction 8. Steps 0 and 1 each run a speed change followed
        /// by a play click, and step 2 presses record.
        /// </summary>
        private int _initialVideos_Switch = 0;
        /// <summary>
        /// Drag endpoints, computed on the press call and used by the later calls that walk the
        /// mouse.
        /// </summary>
        private Point sliderStart;
        private Point sliderEnd;
        /// <summary>
        /// Direction of the next drag: false drags 50 pixels down and true drags 100 pixels up. It
        /// flips after each completed drag.
        /// </summary>
        private bool _atBottom = false;
        #endregion Declarations

        #region Initialization
        /// <summary>
        /// SetupAutomation runs before SetFlow, and SetFlow reads the test mode and DataSet, so
        /// SetFlow runs last.
        /// </summary>
        public Test_RockNRecord(ActivityDependencies dependencies, IAutomation auto)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            _logger.Info(String.Format("             @@@@@@@@@@@@@@@  Language = ({0}), TestMode = ({1})  @@@@@@@@@@@@@@", Student.L1, _automation.TestMode));
            SetFlow();
        }
        #endregion Initialization

        #region States
        /// <summary>
        /// States 1, 2 and 5 pass their base state through EmptyAutomationState and take no
        /// automation actions of their own.
        /// </summary>
        [State(1)]
        public void State1()
        {
            _automation.EmptyAutomationState(base.SetupState, this.StateManager.State, this.StateManager.Interaction);
        }

        [State(2)]
        public void State2()
        {
            _automation.EmptyAutomationState(base.SliderTutorialState, this.StateManager.State, this.StateManager.Interaction);
        }

        /// <summary>
        /// If CheckToEndActivity says the run should stop, the activity leaves through LetsGo.
        /// Otherwise the base state runs inside its own try, so a failure there is logged as an
        /// activity error and the automation steps below still run. Failures in those steps are
        /// logged separately as automation errors. States 4, 6, 7 and 8 use the same layout.
        /// </summary>
        [State(3)]
        public void State3()
        {
            if (_automation.CheckToEndActivity())
                this.LetsGo();
            else
            {
                try
                {
                    // Captured before the base state runs, so the switch acts on the interaction
                    // this call began with.
                    _currentInteraction = this.StateManager.Interaction;
                    try
                    {
                        base.IntroducePhraseState();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                    }

                    switch (_currentInteraction)
                    {
                        // Interaction 0 reports the state to VerifyFlow. SetFlow adds the matching
                        // "state.0" markers.
                        case 0:
                            _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                            break;
                        // At interaction 6 the play button is pressed; ClickPic needs a later call
                        // to release it.
                        case 6:
                            ClickPic(this.Test_PlayButton, true);
                            break;
                    } //switch
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
                }
            }
        }

        [State(4)]
        public void State4()
        {
            if (_automation.CheckToEndActivity())
                this.LetsGo();
            else
            {
                try
                {
                    _currentInteraction = this.StateManager.Interaction;
                    try
                    {
                        base.PracticePhraseState();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                    }

                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                            break;
                        // Interaction 7 resets the speed-change sequence, so interaction 8 starts
                        // from step 0 with no finished drag pending.
                        case 7:
                            _changeSpeedDone = false;
                            _initialVideos_Switch = 0;
                            break;
                        case 8:
                            // In steps 0 and 1, the step advances only when ClickPic returns true
                            // on the play button's release. Starting from _atBottom false, step 0
                            // drags down (logged as slow speed) and step 1 drags back up (logged
                            // as regular speed).
                            switch (_initialVideos_Switch)
                            {
                                case 0:
                                case 1:
                                    if (!_changeSpeedDone)
                                    {
                                        // ChangeSpeed returns true only on the call that finishes
                                        // the drag, so this branch repeats on each call until
                                        // then.
                                        _changeSpeedDone = ChangeSpeed();
                                    }
                                    else
                                    {
                                        if (ClickPic(this.Test_PlayButton, true))
                                        {
                                            _changeSpeedDone = false;
                                            _initialVideos_Switch++;
                                        }

                                    }
                                    break;
                                case 2:
                                    // Step 2 is not advanced here; it stays at 2 until interaction
                                    // 7 resets the counter.
                                    ClickPic(this.Test_RecordButton, true);
                                    break;
                            }
                            break;
                    } //switch
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
                }
            }
        }

        [State(5)]
        public void State5()
        {
            _automation.EmptyAutomationState(base.RecordPhraseState, this.StateManager.State, this.StateManager.Interaction);
        }

        [State(6)]
        public void State6()
        {
            if (_automation.CheckToEndActivity())
                this.LetsGo();
            else
            {
                try
                {
                    _currentInteraction = this.StateManager.Interaction;
                    try
                    {
                        base.PromptToListenState();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                    }

                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                            break;
                        // Interaction 4 presses the listen-again button.
                        case 4:
                            ClickPic(this.Test_ListenAgain, true);
                            break;
                    } //switch
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
                }
            }
        }

        [State(7)]
        public void State7()
        {
            if (_automation.CheckToEndActivity())
                this.LetsGo();
            else
            {
                try
                {
                    _currentInteraction = this.StateManager.Interaction;
                    try
                    {
                        base.ListenCompareRateState();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                    }

                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                            break;
                        case 1:
                            ClickPic(this.Test_ListenAgain, true);
                            break;
                        // The star clicked depends on how many record presses state 8 has counted:
                        // star 0, 1 or 2.
                        case 8:
                            ClickPic(this.Test_ListOfStars[_starIndex], true);
                            break;
                    } //switch
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
                }
            }
        }

        [State(8)]
        public void State8()
        {
            if (_automation.CheckToEndActivity())
                this.LetsGo();
            else
            {
                try
                {
                    _currentInteraction = this.StateManager.Interaction;
                    try
                    {
                        base.FinishState();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                    }

                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                            break;
                        // While fewer than two record presses have completed, record is pressed
                        // again and counted on the release call. On the next pass the counter is
                        // reset and the activity moves on: through Next if that button is enabled,
                        // otherwise through EndActivity.
                        case 3:
                            if (_starIndex < 2)
                            {
                                if (ClickPic(this.Test_RecordButton, true))
                                    _starIndex++;
                            }
                            else
                            {
                                _starIndex = 0;
                                if (this.NavBar.IsButtonEnabled(Imagine.Interface.Enum.NavBarButton.Next))
                                {
                                    this.OnMoveOnButton();
                                }
                                else
                                {
                                    EndActivity();
                                }
                            }
                            break;
                    } //switch
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
                }
            }
        }
        #endregion //States

        #region Methods
        /// <summary>
        /// EndActivity needs two calls. The first replaces _passed with VerifyFlowAtEnd's result,
        /// logs it and posts it. Any later call hands control back through AutomationLetsGo.
        /// </summary>
        private void EndActivity()
        {
            if (!_posted)
            {
                _passed = _automation.VerifyFlowAtEnd(_passed);
                _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode.ToString() + " Dataset: " + DataSet);
                _posted = true;
                _automation.PostFinalResult(_passed);
            }
            else
                _automation.AutomationLetsGo(this);
        }

        /// <summary>
        /// When no click is in progress, ClickPic presses on the sprite and returns false. A later
        /// call made while the controller still reports the click releases the button and returns
        /// true. Callers advance only on true.
        /// </summary>
        private bool ClickPic(Imagine.Interface.Sprites.ISprite IGraphic, bool centered = true)
        {
            if (_automation.Controller.IsProcessingClick == false)
            {
                _automation.Controller.ClickOnSprite(IGraphic, centered);
                return false;
            }
            else
            {
                _automation.Controller.ReleaseMouseButton();
                return true;
            }
        }

        /// <summary>
        /// Drags the slider over several calls. The first call computes the endpoints, presses on
        /// the slider and returns false. Later calls walk the mouse toward sliderEnd and return
        /// true only when the walk completes and the button is released.
        /// </summary>
        private bool ChangeSpeed()
        {
            if (!_mousePressed && !_mouseWalkDone)
            {
                // The drag starts at the slider's center. For example, ScreenX 100, Width 40,
                // ScreenY 200 and Height 20 give (120, 210). A slow-speed drag then ends at (120,
                // 260) and a regular-speed drag at (120, 110).
                sliderStart = new Point(Test_Slider.ScreenX + (Test_Slider.Width / 2), Test_Slider.ScreenY + (Test_Slider.Height / 2));
                if (!_atBottom)
                {
                    _logger.Info("***DEBUG*** - Changing to slow video speed");
                    sliderEnd = new Point(Test_Slider.ScreenX + (Test_Slider.Width / 2), Test_Slider.ScreenY + (Test_Slider.Height / 2) + 50);
                }
                else
                {
                    _logger.Info("***DEBUG*** - Changing to regular video speed");
                    sliderEnd = new Point(Test_Slider.ScreenX + (Test_Slider.Width / 2), Test_Slider.ScreenY + (Test_Slider.Height / 2) - 100);
                }

                // The button is pressed here and released only after the walk, so it stays down
                // for the whole drag.
                _automation.Controller.ClickOnSprite(Test_Slider, true);
                _mousePressed = true;
                _mouseWalkDone = false;
            }
            else if (_mousePressed && !_mouseWalkDone)
            {
                // sliderStart is passed by ref, so WalkToPoint may change it between calls. The
                // walk is retried on each call until it returns true; then the button is released
                // and the direction flipped.
                if (_automation.Controller.WalkToPoint(ref sliderStart, sliderEnd, 1.0f, true))
                {
                    _mouseWalkDone = false;
                    _automation.Controller.ReleaseMouseButton();
                    _mousePressed = false;
                    _atBottom = !_atBottom;
                    return true;
                }
            }
            // Returns false on the press call and on every call while the walk is still under way.
            return false;
        }
        #endregion //Methods

        #region Helper Methods
        /// <summary>
        /// In regular and fluency-tool modes, dataset 1 expects states 1 through 8 and every other
        /// dataset skips state 2. Any other mode expects all eight. Each entry is the state number
        /// followed by ".0", the pair VerifyFlow receives at interaction 0.
        /// </summary>
        private void SetFlow()
        {
            if ((_automation.TestMode == TestModes.Regular) ||
                (_automation.TestMode == TestModes.FluencyToolAssessment))
            {
                if (DataSet == 1)
                {
                    _automation.Flow.Add(1 + ".0");
                    _automation.Flow.Add(2 + ".0");
                    _automation.Flow.Add(3 + ".0");
                    _automation.Flow.Add(4 + ".0");
                    _automation.Flow.Add(5 + ".0");
                    _automation.Flow.Add(6 + ".0");
                    _automation.Flow.Add(7 + ".0");
                    _automation.Flow.Add(8 + ".0");
                }
                else
                {
                    _automation.Flow.Add(1 + ".0");
                    _automation.Flow.Add(3 + ".0");
                    _automation.Flow.Add(4 + ".0");
                    _automation.Flow.Add(5 + ".0");
                    _automation.Flow.Add(6 + ".0");
                    _automation.Flow.Add(7 + ".0");
                    _automation.Flow.Add(8 + ".0");
                }
            }
            else
            {
                _automation.Flow.Add(1 + ".0");
                _automation.Flow.Add(2 + ".0");
                _automation.Flow.Add(3 + ".0");
                _automation.Flow.Add(4 + ".0");
                _automation.Flow.Add(5 + ".0");
                _automation.Flow.Add(6 + ".0");
                _automation.Flow.Add(7 + ".0");
                _automation.Flow.Add(8 + ".0");
            }
        }
        #endregion //Helper Methods
    } //Test_RockNRecord
} //namespace
