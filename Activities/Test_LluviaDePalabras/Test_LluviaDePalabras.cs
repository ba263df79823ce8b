/*
 * Drives the word-rain activity automatically by subclassing it and hooking each of its five
 * states. The constructor records the expected order of states. Each state handler then does three
 * things each frame: it first checks whether automation wants to end, then runs the base
 * activity's own step, then performs test actions keyed on the interaction number. During the game
 * loop it clicks balloons chosen by FindBalloon and counts the correct ones it meant to hit. At
 * conclusion it compares that count with the game's own count, verifies the flow and posts the
 * result over several frames.
 */
using Imagine.Activities.LluviaDePalabras;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.Primitives;
using Imagine.Interface.UI;

namespace Imagine.Activities.Test_LluviaDePalabras
{
    /// <summary>
    /// Each AutomationMode attribute names a test mode this class can run under; some also pass a
    /// language, and one passes an extra number whose meaning the attribute defines.
    /// </summary>
    [AutomationMode(TestModes.LeaveLTSTwo)]
    [AutomationMode(TestModes.LeaveLTSOne, Language.Spanish)]
    [AutomationMode(TestModes.PassLTSOneMinusTwo)]
    [AutomationMode(TestModes.PassLTSTwo)]
    [AutomationMode(TestModes.PassLTSOne, Language.Spanish)]

    [AutomationActivityTest]

    [AutomationMode(TestModes.PassLTSOneMinusOne, 1, Language.Spanish)]
    public class Test_LluviaDePalabras : LluviaDePalabras.LluviaDePalabras
    {
        /// <summary>
        /// Holds -1 until a state handler copies StateManager.Interaction into it; each handler
        /// refreshes it every frame before running the product step.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Threshold for the MinusOne and MinusTwo modes: while the game's correct count is below 6
        /// they pick correct balloons, and from 6 onward they pick incorrect ones.
        /// </summary>
        private const int SPECIALCASE1Totalcorrect = 6;
        /// <summary>
        /// Correct clicks the script believes it made: raised when a correct-balloon click is
        /// issued, lowered in Play interaction 2 and at conclusion whenever it exceeds
        /// test_numCorrectClicks, and checked for equality at conclusion interaction 4.
        /// </summary>
        private int _automationCorrectCount;
        /// <summary>
        /// Starts true and is cleared only by the count mismatch at conclusion; it is then passed
        /// through VerifyFlowAtEnd and posted.
        /// </summary>
        private bool _passed = true;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Becomes true once the posting sequence has run; from then on the conclusion handler
        /// calls AutomationLetsGo each frame instead.
        /// </summary>
        private bool _posted;
        private IGraphic _balloonGraphic;
        /// <summary>
        /// Index into test_movingItems of the next item FindBalloon examines. FadeOut resets it to
        /// 0.
        /// </summary>
        private int _currBalloonIndex;

        /// <summary>
        /// Reference time for the 750 ms wait at conclusion; it is reset at interaction 4, so the
        /// wait is measured from there.
        /// </summary>
        private System.DateTime _startTime;
        private readonly IDateTime _dateTime;

        /// <summary>
        /// Activity constructor
        /// </summary>
        public Test_LluviaDePalabras(ActivityDependencies dependencies, IAutomation auto,
                                    IProgressTimerFactory progressTimerFactory, ISpanishRewardScreenFactory rewardFactory, IDateTime dateTime)
            : base(dependencies, progressTimerFactory, rewardFactory)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            // Automation is set up before the flow list is filled.
            _automation.SetupAutomation(this);
            _dateTime = dateTime;
            _startTime = _dateTime.Now;
            // Each entry has the form "<state number>.0". The interaction-0 VerifyFlow calls are
            // checked against this list, so the entries must stay in the order Intro, Play,
            // GameLoop, FadeOut, Conclusion.
            _automation.Flow.Add(string.Format("{0}.0", (int)StateNames.Intro_State));
            _automation.Flow.Add(string.Format("{0}.0", (int)StateNames.Play_State));
            _automation.Flow.Add(string.Format("{0}.0", (int)StateNames.GameLoop_State));
            _automation.Flow.Add(string.Format("{0}.0", (int)StateNames.FadeOut_State));
            _automation.Flow.Add(string.Format("{0}.0", (int)StateNames.Conclusion_State));
        }


        #region States

        /// <summary>
        /// Intro state
        /// </summary>
        [State(StateNames.Intro_State)]
        public void State1()
        {
            // Runs before anything else each frame; when it returns true, LetsGo is called and
            // both the product step and the test actions are skipped.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            // The outer catch handles errors in the test actions, while the inner one handles
            // errors from the product step, so the log tells them apart. Both mark the run failed
            // and set EndTest.
            try
            {
                // Read before the product step runs, so the switch below acts on the interaction
                // value from the start of the frame.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    Intro();
                }
                catch (System.Exception prodException)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, prodException.Message));
                    _logger.Error(prodException.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                // Only interaction 0 has test actions here; all other interactions just run the
                // product step.
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Disabled only when it is showing.
                        if (UtilBar.IsShowing == true)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            UtilBar.Disable();
                        }
                        break;
                }
            }
            catch (System.Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }


        /// <summary>
        /// Play state
        /// </summary>
        [State(StateNames.Play_State)]
        public void State2()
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
                    NextWord();
                }
                catch (System.Exception prodException)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, prodException.Message));
                    _logger.Error(prodException.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // If the script's count has run ahead of the game's, it is pulled back by one
                    // per frame while at interaction 2; for example, a script count of 4 against a
                    // game count of 3 becomes 3.
                    case 2:
                        if (_automationCorrectCount > test_numCorrectClicks)
                        {
                            _automationCorrectCount--;
                        }
                        break;
                }
            }
            catch (System.Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }


        /// <summary>
        /// Game loop state
        /// </summary>
        [State(StateNames.GameLoop_State)]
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
                catch (System.Exception prodException)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                                  StateManager.State, StateManager.Interaction, prodException.Message));
                    _logger.Error(prodException.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        //Press balloon states
                        switch (_automation.State)
                        {
                            // While the button is not yet reported pressed, the state stays -1 and
                            // the check repeats on the next frame.
                            case -1: // A click was issued: release the mouse and go back to clicking
                                if (_automation.Controller.IsMouseButtonPressed(0))
                                {
                                    _automation.Controller.ReleaseMouseButton(0, true);
                                    _automation.PreviousState();
                                }

                                break;
                            case 0: // Time to click
                                // Get the balloon graphic to click
                                _balloonGraphic = FindBalloon();

                                // FindBalloon returns null when the current item is out of range,
                                // outside the vertical band, or of the wrong kind. In that case
                                // the state stays 0 and the search retries next frame, possibly at
                                // a later index.
                                if (_balloonGraphic != null && _balloonGraphic.ElementVisible && _balloonGraphic.IsEnabled)
                                {
                                    // This is the same mode test FindBalloon uses, so the count
                                    // rises exactly when a correct balloon was chosen. For
                                    // example, in MinusOne mode with a game count of 6 the test is
                                    // false, an incorrect balloon is clicked and nothing is
                                    // counted.
                                    if ((_automation.TestMode == TestModes.PassLTSOne)
                                        || (_automation.TestMode == TestModes.PassLTSTwo)
                                        || ((_automation.TestMode == TestModes.PassLTSOneMinusOne) && (test_numCorrectClicks < SPECIALCASE1Totalcorrect))
                                        || ((_automation.TestMode == TestModes.PassLTSOneMinusTwo) && (test_numCorrectClicks < SPECIALCASE1Totalcorrect)))
                                    {
                                        _logger.Info(string.Format("       ##########  SELECTING THE CORRECT BALLOON - AutomationClicks ({0}), GameClicks - ({1}) #########", _automationCorrectCount, test_numCorrectClicks));
                                        _automationCorrectCount++;
                                    }

                                    // Set before the click so the next frame goes to the release
                                    // step.
                                    _automation.State = -1;
                                    // The click offsets are 20% of the width and 90% of the
                                    // height; for a 100 by 80 graphic that is 20 and 72.
                                    _automation.Controller.ClickOnSprite(_balloonGraphic, false, 0,
                                            (float)(_balloonGraphic.Width * 0.2), (float)(_balloonGraphic.Height * 0.9), 10, null);
                                }
                                break;
                        }

                        break;
                }
            }
            catch (System.Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }


        /// <summary>
        /// Fade out state
        /// </summary>
        [State(StateNames.FadeOut_State)]
        public void State4()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // Reset on every FadeOut frame, so the next pass over the balloons starts from the
                // first item.
                _currBalloonIndex = 0;
                _currentInteraction = StateManager.Interaction;
                try
                {
                    FadeOutState();
                }
                catch (System.Exception prodException)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, prodException.Message));
                    _logger.Error(prodException.StackTrace);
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
            catch (System.Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }


        /// <summary>
        /// Conclusion state
        /// </summary>
        [State(StateNames.Conclusion_State)]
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
                catch (System.Exception prodException)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, prodException.Message));
                    _logger.Error(prodException.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Releases a button still held from the last balloon click, and takes back
                        // one over-counted click if the script's count is above the game's.
                        if (_automation.Controller.IsMouseButtonPressed(0))
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);

                            if (_automationCorrectCount > test_numCorrectClicks)
                                _automationCorrectCount--;
                        }
                        break;
                    case 4:
                        // The final count check logs the failure and clears _passed, but lets the
                        // run continue to post its result.
                        if (_automationCorrectCount != test_numCorrectClicks)
                        {
                            _passed = false;
                            _logger.Error(string.Format("FAIL - Number of automation correct clicks {0} NOT equal to the number activity" +
                                                        " correct clicked {1}.", _automationCorrectCount, test_numCorrectClicks));
                        }
                        _startTime = _dateTime.Now;
                        break;
                    // Runs over several frames once more than 750 ms have passed: state 0 verifies
                    // the flow, state 1 only advances, state 2 posts the result, and state 3 sets
                    // _posted; the next frame then calls AutomationLetsGo. Each step takes one
                    // frame.
                    case 5:
                        if (!_posted)
                        {
                            // For example, 600 ms after interaction 4 nothing happens; at 800 ms
                            // the state steps begin.
                            if ((_dateTime.Now - _startTime).TotalMilliseconds > 750)
                            {
                                switch (_automation.State)
                                {
                                    case 0: // Check flow at end
                                        // The flow check takes the current verdict and returns the
                                        // combined one, so a count failure is kept.
                                        _passed = _automation.VerifyFlowAtEnd(_passed);
                                        _automation.State++;
                                        break;
                                    // Only advances, leaving one frame between the flow check and
                                    // posting.
                                    case 1:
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
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (System.Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Find valid balloons moving
        /// </summary>
        public IGraphic FindBalloon()
        {
            // Stays null unless the examined item is in the band and of the wanted kind.
            IGraphic balloonToClick = null;

            // When the index has passed the end of the list, null is returned and the index is
            // left unchanged.
            if (_currBalloonIndex < test_movingItems.Count)
            {
                // The item must overlap the vertical band from 125 to 350: its top must be above
                // 350 and its bottom below 125 is rejected. Y 300 with height 40 passes (300 < 350
                // and 340 > 125); Y 100 with height 20 fails because 120 is not above 125, and the
                // index stays put.
                if (test_movingItems[_currBalloonIndex].BackgroundImage.Y < 350
                    && test_movingItems[_currBalloonIndex].BackgroundImage.Y + test_movingItems[_currBalloonIndex].BackgroundImage.Height > 125)
                {
                    // This mode test decides whether a correct or an incorrect item is wanted,
                    // matching the counting condition in the game loop.
                    if ((_automation.TestMode == TestModes.PassLTSOne)
                        || (_automation.TestMode == TestModes.PassLTSTwo)
                        || ((_automation.TestMode == TestModes.PassLTSOneMinusOne) && (test_numCorrectClicks < SPECIALCASE1Totalcorrect))
                        || ((_automation.TestMode == TestModes.PassLTSOneMinusTwo) && (test_numCorrectClicks < SPECIALCASE1Totalcorrect)))
                    {
                        if (test_movingItems[_currBalloonIndex].IsCorrect)
                        {
                            balloonToClick = test_movingItems[_currBalloonIndex].BackgroundImage;
                        }
                    }
                    else
                    {
                        if (!test_movingItems[_currBalloonIndex].IsCorrect)
                        {
                            balloonToClick = test_movingItems[_currBalloonIndex].BackgroundImage;
                        }
                    }
                    // The index advances for every in-band item examined, even when it was not of
                    // the wanted kind, so a mismatched item is skipped for the rest of this pass.
                    _currBalloonIndex++;
                }
            }

            return balloonToClick;
        }
        #endregion
    }
}
