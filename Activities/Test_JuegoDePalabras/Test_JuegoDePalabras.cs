/*
 * Automated test for the word game activity, built as a subclass that drives it. Each State method
 * first lets the automation end the run, then calls the matching base activity step. Exceptions
 * from that step and exceptions from the test code are caught separately; either kind marks the
 * test failed and ends it. In the game loop the test takes balloons from the base class's moving
 * items in order, clicks the correct or incorrect ones depending on the test mode, and counts its
 * own correct clicks. At conclusion that count is compared with the activity's counter, and the
 * final result is then posted one step per call.
 */
using System;
using Imagine.Activities.JuegoDePalabras;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Automation.Extensions;

namespace Imagine.Activities.Test_JuegoDePalabras
{
    /// <summary>
    /// Each mode declared here is a value that _automation.TestMode is compared against below;
    /// AllIncorrect, PrecedingNegative, and Specialcase1 after its correct quota send FindBalloon
    /// after incorrect balloons instead of correct ones.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.AllCorrect, Language.ENGLISH, true)]
    [AutomationMode(TestModes.SelectWords, 1, true)]
    [AutomationMode(TestModes.AllIncorrect, Language.ENGLISH, true)]
    [AutomationMode(TestModes.PlaySequence, 1, Language.ENGLISH, true)]
    [AutomationMode(TestModes.PrecedingNegative, 1, true)]
    [AutomationMode(TestModes.Specialcase1, 1, true)]
    public class Test_JuegoDePalabras : JuegoDePalabras.JuegoDePalabras
    {
        #region Additional dependencies
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        #endregion

        /// <summary>
        /// In Specialcase1 the test picks correct balloons until the activity's
        /// test_numCorrectClicks reaches 6, and incorrect ones after that.
        /// </summary>
        private const int Specialcase1Totalcorrect = 6;
        /// <summary>
        /// Incremented in State3 for each correct balloon clicked; State5 compares it with
        /// test_numCorrectClicks at interaction 4.
        /// </summary>
        private int _automationCorrectCount = 0;
        /// <summary>
        /// Becomes true once the final-result sequence in State5 reaches automation state 3; after
        /// that, later calls go to AutomationLetsGo instead.
        /// </summary>
        private bool _posted = false;
        private IGraphic _balloonGraphic = null;
        /// <summary>
        /// Position in test_movingItems that FindBalloon inspects next; State4 resets it to 0 on
        /// every call.
        /// </summary>
        private int _currBalloonIndex = 0;

        /// <summary>
        /// Taken before the base step runs, so the switch below acts on the interaction the call
        /// started in, even if the base step moves StateManager on.
        /// </summary>
        private int _currentInteraction = -1;

        /// <summary>
        /// Starts true and is cleared only by the click-count mismatch or by VerifyFlowAtEnd.
        /// </summary>
        private bool _passed = true;

        /// <summary>
        /// Activity setup. Prepare activity logic here, not in Awake/Star or other methods! 
        /// </summary>
        /// <param name="dependencies"></param>
        public Test_JuegoDePalabras(ActivityDependencies dependencies, IAutomation auto, IProgressTimerFactory progressTimerFactory, ISpanishRewardScreenFactory rewardFactory) : base(dependencies, progressTimerFactory, rewardFactory)
        {
            _automation = auto;
            _logger = dependencies.Logger;

            // Setup has to come before the loop below, which uses _automation.Flow.
            _automation.SetupAutomation(this, true);

            // Registers five keys, "1.0" to "5.0", each false at first, matching the five State
            // methods that call VerifyFlow at interaction 0.
            for (int i = 0; i < 5; i++)
            {
                // Add the state to _automation.Flow
                _automation.Flow.Add("" + (i + 1) + ".0", false);
            }
        }

        /// <summary>
        /// State 1 - Intro
        /// </summary>
        [State(1)]
        public void State1()
        {
            // When the automation signals the end, LetsGo runs and the base step is skipped
            // entirely.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            // The outer try catches failures in the test code itself, while the inner one catches
            // failures in the activity step; the inner catch logs and carries on to the switch.
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    Intro();
                }
                catch (Exception ex)
                {
                    // A product exception is reported as a test failure, but execution continues
                    // so the interaction handling below still runs this call.
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + ex.Message);
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Interaction specific code goes below:
                        if (UtilBar.IsShowing == true)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!", false);
                            UtilBar.Disable();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // This logs the automation sub-state as well, since that tells which scripted step
                // threw.
                _logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + ex.Message);
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// State 2 - NextWord
        /// </summary>
        [State(2)]
        public void State2()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // This state only verifies the flow at interaction 0; all other interactions pass
                // through untouched.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    NextWord();
                }
                catch (Exception ex)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + ex.Message);
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + ex.Message);
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// State 3 - GameLoopState
        /// </summary>
        [State(3)]
        public void State3()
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
                    GameLoopState();
                }
                catch (Exception ex)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + ex.Message);
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Interaction specific code goes below:
                        switch (_automation.State)
                        {
                            case -1:
                                // Once the button is released the automation steps back a state,
                                // so a later call searches for the next balloon.
                                if (_automation.Controller.IsMouseButtonPressed(0) == true)
                                {
                                    _automation.Controller.ReleaseMouseButton(0, true);
                                    _automation.PreviousState();
                                }
                                break;
                            case 0:
                                // Take actions to reach testing goals
                                _balloonGraphic = FindBalloon();
                                // If nothing usable is found nothing is clicked this call, and the
                                // next call checks the next index.
                                if ((_balloonGraphic != null) && (_balloonGraphic.ElementVisible) && (_balloonGraphic.IsEnabled))
                                {
                                    // This is the same condition FindBalloon uses, so the count
                                    // rises only when the chosen balloon is a correct one. For
                                    // example, in Specialcase1 with test_numCorrectClicks at 5 the
                                    // balloon is counted; at 6 it is not.
                                    if (_automation.TestMode == TestModes.AllCorrect || _automation.TestMode == TestModes.SelectWords || _automation.TestMode == TestModes.PlaySequence ||
                                        ((_automation.TestMode == TestModes.Specialcase1) && (test_numCorrectClicks < Specialcase1Totalcorrect)))
                                    {
                                        // The current balloon is a correct one -- count it before tapping it
                                        _logger.Info("       ##########  SELECTING THE CORRECT BALLOON - AutomationClicks ({0}), GameClicks - ({1}) #########".ToFormat(_automationCorrectCount, test_numCorrectClicks), false);
                                        _automationCorrectCount++;
                                    }
                                    // Set before the click so the next call waits in -1 instead of
                                    // clicking again.
                                    _automation.State = -1;
                                    // The click offset is half the width and a tenth of the
                                    // height. A 200 by 300 balloon is clicked at (100, 30) within
                                    // the sprite.
                                    _automation.Controller.ClickOnSprite(_balloonGraphic, false, 0, (float)(_balloonGraphic.Width / 2.0), (float)(_balloonGraphic.Height / 10.0), 10, null);
                                }
                                break;
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + ex.Message);
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }
        /// <summary>
        /// State 4 - FadeOutState
        /// </summary>
        [State(4)]
        public void State4()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Reset on every call before the step, so the next game loop scans the moving
                // items from the first one again.
                _currBalloonIndex = 0;

                _currentInteraction = StateManager.Interaction;
                try
                {
                    FadeOutState();
                }
                catch (Exception ex)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + ex.Message);
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + ex.Message);
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }
        /// <summary>
        /// State 5 - ConclusionState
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
                    ConclusionState();
                }
                catch (Exception ex)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + ex.Message);
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Interaction 4 checks that the test and the activity agree on correct clicks.
                    // A mismatch only clears _passed, and the run continues to posting.
                    case 4:
                        if ( _automationCorrectCount!=test_numCorrectClicks)
                        {
                            _passed = false;
                            _logger.Error("FAIL - Number of automation correct clicks {0} NOT equal to the number activity correct clicked {1}.".ToFormat(_automationCorrectCount, test_numCorrectClicks));
                        }
                        break;
                    // Interaction 5 posts the result over several calls. Each call advances
                    // _automation.State by one, so flow verification, logging and posting each
                    // happen on a separate call, in that order.
                    case 5:
                        if (_posted == false)
                        {
                            switch (_automation.State)
                            {
                                case 0:
                                    // In this automation state, verify all interactions were properly gone
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                    _automation.State++;
                                    break;
                                case 1:
                                    // In this automation state, do any last minute checks on the parent activity 
                                    _logger.Info("Final result: " + _passed + ", TestMode: " + _automation.TestMode + ", Dataset: " + base.DataSet, false);
                                    _automation.State++;
                                    break;
                                case 2:
                                    // In this automation state, call post final result
                                    _automation.PostFinalResult(_passed);
                                    _automation.State++;
                                    break;
                                case 3:
                                    _posted = true;
                                    break;
                            }
                        }
                        else
                        {
                            // Reached only on calls after the posting sequence has finished.
                            _automation.AutomationLetsGo(this);
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + ex.Message);
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Returns the background graphic of the item at _currBalloonIndex, or null. The index
        /// advances only when that item's Y is strictly between 25 and 500, and it advances whether
        /// or not the item matches the wanted kind, so a skipped balloon is not revisited until
        /// State4 resets the index. An item at Y 600 returns null and keeps the index, waiting for
        /// it to come into range. In AllCorrect, an item at Y 300 that is incorrect returns null
        /// and moves the index on by one.
        /// </summary>
        public IGraphic FindBalloon()
        {
            IGraphic balloonGraphic = null;

            // The count check comes first, so indexing never runs past the end of the list; once
            // every item has been scanned the method returns null.
            if (_currBalloonIndex < test_movingItems.Count && test_movingItems[_currBalloonIndex].BackgroundImage.Y < 500 && test_movingItems[_currBalloonIndex].BackgroundImage.Y > 25)
            {
                // Modes aiming at correct balloons; every other mode, and Specialcase1 after its
                // quota, wants incorrect balloons.
                if (_automation.TestMode == TestModes.AllCorrect || _automation.TestMode == TestModes.SelectWords || _automation.TestMode == TestModes.PlaySequence ||
                    ((_automation.TestMode == TestModes.Specialcase1) && (test_numCorrectClicks < Specialcase1Totalcorrect)))
                {
                    if (test_movingItems[_currBalloonIndex].IsCorrect == true)
                    {
                        balloonGraphic = test_movingItems[_currBalloonIndex].BackgroundImage;
                    }
                }
                else
                {
                    if (test_movingItems[_currBalloonIndex].IsCorrect == false)
                    {
                        balloonGraphic = test_movingItems[_currBalloonIndex].BackgroundImage;
                    }
                }

                _currBalloonIndex += 1;
            }

            return balloonGraphic;
        }
    }
}
