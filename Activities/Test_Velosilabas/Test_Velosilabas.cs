/*
 * Plays the syllable-bird activity as an automated test by overriding its five state handlers.
 * Each handler runs the product's logic for that state and then acts on the current interaction.
 * In the game loop, the test inspects moving birds one at a time as they enter a horizontal
 * window. It clicks correct or incorrect birds depending on the test mode and counts its own
 * correct clicks. When the game removes a balloon, that count is pulled back one to match the
 * game's test_numCorrectClicks. The two counts are compared in State5 interaction 4, and the
 * verdict is verified, logged and posted over successive ticks of interaction 5.
 */
using Imagine.Activities.Velosilabas;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using System;

namespace Imagine.Activities.Test_Velosilabas
{
    [AutomationActivityTest]
    [AutomationMode(TestModes.SpanishTarget, 1, true)]
    [AutomationMode(TestModes.EnglishTargetEnglishNonTarget, 1, true)]
    [AutomationMode(TestModes.SpanishTargetEnglishNonTarget, 1, Language.Spanish, true)]
    [AutomationMode(TestModes.EnglishTarget, Language.Spanish, true)]
    [AutomationMode(TestModes.SpanishTargetOnly, Language.Spanish, true)]
    [AutomationMode(TestModes.EnglishTargetOnly, 1, true)]
    public class Test_Velosilabas : Velosilabas.Velosilabas
    {
        /// <summary>
        /// Threshold on the game's correct-click count in the two TargetEnglishNonTarget modes:
        /// below 6 the test clicks correct birds, from 6 onward incorrect ones.
        /// </summary>
        private const int SPECIALCASE1Totalcorrect = 6;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        private bool _posted;
        /// <summary>
        /// Bird image chosen on the latest check; used only within State3.
        /// </summary>
        private IGraphic _objectGraphic;
        /// <summary>
        /// Correct clicks issued by the test, incremented when it decides to click a correct bird
        /// and compared with test_numCorrectClicks in State5.
        /// </summary>
        private int _automationCorrectCount;
        /// <summary>
        /// Index into test_movingBirds of the next bird to inspect; advanced by FindObjectToClick
        /// and reset to 0 on every tick of State4.
        /// </summary>
        private int _currBalloonIndex;
        private int _currentInteraction = -1;
        /// <summary>
        /// Set to false on a count mismatch, then replaced by VerifyFlowAtEnd's result before
        /// posting.
        /// </summary>
        private bool _passed = true;

        public Test_Velosilabas(ActivityDependencies dependencies, IAutomation auto, IProgressTimerFactory progressTimerFactory, ISpanishRewardScreenFactory rewardFactory)
            : base(dependencies, progressTimerFactory, rewardFactory)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this);
            // Expected flow is interaction 0 of states 1 to 5 in order, written as
            // "state.interaction" strings such as "2.0".
            _automation.Flow.Add(string.Format("{0}.{1}", 1, 0));
            _automation.Flow.Add(string.Format("{0}.{1}", 2, 0));
            _automation.Flow.Add(string.Format("{0}.{1}", 3, 0));
            _automation.Flow.Add(string.Format("{0}.{1}", 4, 0));
            _automation.Flow.Add(string.Format("{0}.{1}", 5, 0));
            _logger.Info(string.Format("             @@@@@@@@@@@@@@@  Language = ({0}), TestMode = ({1})  @@@@@@@@@@@@@@", Student.L1, _automation.TestMode));
        }

        [State(1)]
        public void State1()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                // Intro is the product's handler; a failure there ends the test, but the switch
                // below still runs.
                try { Intro(); }
                catch (Exception e) { _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message)); _logger.Error(e.StackTrace); _automation.Passed = false; _automation.EndTest = true; }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // A null IsShowing counts as hidden.
                        if(UtilBar.IsShowing ?? false)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            UtilBar.Disable();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [State(2)]
        public void State2()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { NextWord(); }
                catch (Exception e) { _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message)); _logger.Error(e.StackTrace); _automation.Passed = false; _automation.EndTest = true; }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        break;
                    case 2:

                        // if we have more correct than expected then we removed one of the Game balloons so remove one here to keep them consistent
                        if (_automationCorrectCount > test_numCorrectClicks)
                        {
                            _automationCorrectCount--;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [State(3)]
        public void State3()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { GameLoopState(); }
                catch (Exception e) { _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message)); _logger.Error(e.StackTrace); _automation.Passed = false; _automation.EndTest = true; }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // -1 means a click is waiting for release and 0 means look for a bird; any
                        // other value does nothing here.
                        switch (_automation.State)
                        {
                            case -1:
                                // Waits until the button shows as held, then releases it and calls
                                // PreviousState.
                                if (_automation.Controller.IsMouseButtonPressed(0))
                                { _automation.Controller.ReleaseMouseButton(0, true); _automation.PreviousState(); }
                                break;
                            case 0:
                                // A null, hidden or disabled result leaves the phase at 0 so the
                                // next tick tries again. The bird inspected this tick is not
                                // revisited, because the index has already moved past it.
                                _objectGraphic = FindObjectToClick();
                                if (_objectGraphic != null && _objectGraphic.ElementVisible && _objectGraphic.IsEnabled)
                                {
                                    // Same mode condition as in FindObjectToClick, so the count
                                    // rises only on the branch that picked a correct bird.
                                    if (_automation.TestMode == TestModes.SpanishTarget || _automation.TestMode == TestModes.EnglishTarget ||
                                        ((_automation.TestMode == TestModes.SpanishTargetEnglishNonTarget ||
                                      _automation.TestMode == TestModes.EnglishTargetEnglishNonTarget) && test_numCorrectClicks < SPECIALCASE1Totalcorrect))
                                    {
                                        _logger.Info(string.Format("       ##########  SELECTING THE CORRECT OBJECT - AutomationClicks ({0}), GameClicks - ({1}) #########", _automationCorrectCount, test_numCorrectClicks));
                                        _automationCorrectCount++;
                                    }

                                    _automation.State = -1;
                                    // Offsets of 5% of the width and half the height are passed; a
                                    // 200×80 bird gives 10 and 40.
                                    _automation.Controller.ClickOnSprite(_objectGraphic, false, 0,
                                        (float)(_objectGraphic.Width * .05), (float)(_objectGraphic.Height * .5), 10, null);
                                }
                                break;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [State(4)]
        public void State4()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                // Runs on every tick of this state, so the next word's birds are inspected from
                // index 0.
                _currBalloonIndex = 0;
                _currentInteraction = StateManager.Interaction;
                try { FadeOutState(); }
                catch (Exception e) { _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message)); _logger.Error(e.StackTrace); _automation.Passed = false; _automation.EndTest = true; }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [State(5)]
        public void State5()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { ConclusionState(); }
                catch (Exception e) { _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message)); _logger.Error(e.StackTrace); _automation.Passed = false; _automation.EndTest = true; }


                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // let go of corrects
                        if (_automation.Controller.IsMouseButtonPressed(0))
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                            // if we have more correct than expected then we removed one of the Game balloons so remove one here to keep them consistent
                            if (_automationCorrectCount > test_numCorrectClicks)
                            {
                                _automationCorrectCount--;
                            }
                        }

                        break;
                    case 4:
                        // The test's own count must equal the game's; a mismatch fails the run but
                        // does not end it.
                        if (_automationCorrectCount != test_numCorrectClicks)
                        {
                            _passed = false;
                            _logger.Error(string.Format("FAIL - Number of automation correct clicks {0} NOT equal to the number activity correct clicked {1}.", _automationCorrectCount, test_numCorrectClicks));
                        }
                        break;
                    case 5:
                        // Posting is spread over ticks by stepping _automation.State through 0 to
                        // 3: verify the flow, log the result with mode and dataset, post, then
                        // mark posted. Once posted, every tick calls AutomationLetsGo.
                        if (!_posted)
                        {
                            switch (_automation.State)
                            {
                                case 0:
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                    _automation.State++;
                                    break;
                                case 1:
                                    _logger.Info("Final result: " + _passed + ", TestMode: " + _automation.TestMode + ", Dataset: " + DataSet);
                                    _automation.State++;
                                    break;
                                case 2:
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
                            _automation.AutomationLetsGo(this);
                        }

                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Looks only at the bird at _currBalloonIndex, and only while its X lies strictly between
        /// 25 and 650; outside that window it returns null and keeps the same bird. Inside the
        /// window, it returns the bird's image if the bird matches the mode. Correct birds match in
        /// the two Target modes, and in the TargetEnglishNonTarget modes until the game counts 6.
        /// Incorrect birds match otherwise, including both TargetOnly modes. Example: bird 0 at X
        /// 700 gives null; later at X 600 it is inspected and the index becomes 1.
        /// </summary>
        public IGraphic FindObjectToClick()
        {
            IGraphic graphic = null;
            if ((_currBalloonIndex < test_movingBirds.Count) && test_movingBirds[_currBalloonIndex].BackgroundImage.X < 650 && test_movingBirds[_currBalloonIndex].BackgroundImage.X > 25)
            {
                if (_automation.TestMode == TestModes.SpanishTarget || _automation.TestMode == TestModes.EnglishTarget ||
                    ((_automation.TestMode == TestModes.SpanishTargetEnglishNonTarget ||
                      _automation.TestMode == TestModes.EnglishTargetEnglishNonTarget) && test_numCorrectClicks < SPECIALCASE1Totalcorrect))
                {
                    if (test_movingBirds[_currBalloonIndex].IsCorrect)
                    {
                        graphic = test_movingBirds[_currBalloonIndex].BackgroundImage;
                    }
                }
                else
                {
                    if (!test_movingBirds[_currBalloonIndex].IsCorrect)
                    {
                        graphic = test_movingBirds[_currBalloonIndex].BackgroundImage;
                    }
                }

                // Advances whether or not the bird matched, so each bird is inspected exactly once
                // while in the window.
                _currBalloonIndex++;
            }


            return graphic;
        }
    }
}
