/*
 * Drives the new-sounds activity under automation: most state methods let automation end the run
 * first, then run the base state in its own try, then act on the interaction captured at entry.
 * Instruction pictures are clicked in order, exploration items are split into right and wrong
 * index lists, and ClickAnswers picks a picture and confirms it with the check button, noting in
 * correctAnswerExpected which kind was confirmed. The correct and incorrect states compare that
 * flag with the state reached, and the reward state steps through the end check, log and post.
 * Every press goes through ClickPic and is released on a later call, with waits measured on the
 * injected clock.
 */
#region

using System;
using System.Collections.Generic;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Automation.Extensions;
using AutomationScoring = Imagine.Automation.AutomationScoring;

#endregion

namespace Imagine.Activities.Test_MeetNewSounds
{
    /// <summary>
    /// Runs the new-sounds activity under automation, exploring the pictures and checking that the
    /// correct or incorrect state matches the answer given.
    /// </summary>
    [AutomationActivityTest]
    [AutomationModeAttribute(TestModes.System)]
    [AutomationModeAttribute(TestModes.Bugzzz)]
    internal partial class Test_MeetNewSounds : MeetNewSounds.MeetNewSounds
    {
        /// <summary>
        /// Automation service whose Controller makes the clicks, whose Flow lists the expected
        /// states and whose State counter drives the reward steps.
        /// </summary>
        protected readonly IAutomation _automation;
        /// <summary>
        /// Starts true and is lowered by the checks in the correct and incorrect states; the reward
        /// state passes it through VerifyFlowAtEnd before posting.
        /// </summary>
        private bool _passed = true;
        private ILogger _logger;
        private bool _posted = false;
        /// <summary>
        /// Chooses which list ClickAnswers draws from first; State1_Introduction sets it true for
        /// System and false for Bugzzz, and other modes keep the default true.
        /// </summary>
        private bool answerCorrect = true;
        /// <summary>
        /// Kind of picture confirmed by the last check-button release: true for a right picture,
        /// false for a wrong one. It starts true.
        /// </summary>
        private bool correctAnswerExpected = true;
        private int _currentInteraction = -1;
        /// <summary>
        /// Time of the last confirmed answer, instruction click or timer restart; picture presses
        /// wait more than 750 ms past it.
        /// </summary>
        private DateTime _started = DateTime.Now;
        /// <summary>
        /// True from the release of a picture click until the release of the check-button click; it
        /// splits ClickAnswers into a picture phase and a check phase.
        /// </summary>
        private bool _pressedSelection = false;
        /// <summary>
        /// Position in test_InstructionGraphics of the next instruction picture to click.
        /// </summary>
        private int _currentItemIndex = 0;
        /// <summary>
        /// Positions within _correctItems and _inCorrectItems of the next picture to pick; each
        /// advances only after the check button is released.
        /// </summary>
        private int _correctAnswerIndex;
        private int _inCorrectAnswerIndex;
        /// <summary>
        /// Indices into test_ExplorationItems, built when exploration waits; null until then.
        /// </summary>
        private List<int> _correctItems;
        private List<int> _inCorrectItems;
        private readonly IDateTime _dateTime;

        public Test_MeetNewSounds(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _dateTime = dateTime;
            // Replaces the field initializer's value so every elapsed time uses the injected
            // clock.
            _started = _dateTime.Now;
            _automation.SetupAutomation(this);
            // Each key is the state formatted with ".0" and starts false; the reward state checks
            // the whole set through VerifyFlowAtEnd.
            _automation.Flow.Add("{0}.0".Fmt(State._01_introduction), false);
            _automation.Flow.Add("{0}.0".Fmt(State._02_instruction), false);
            _automation.Flow.Add("{0}.0".Fmt(State._03_hearagain), false);
            _automation.Flow.Add("{0}.0".Fmt(State._04_sayitwithme), false);
            _automation.Flow.Add("{0}.0".Fmt(State._05_exploration), false);
            _automation.Flow.Add("{0}.0".Fmt(State._06_correct), false);
            _automation.Flow.Add("{0}.0".Fmt(State._08_reward), false);
            // Only Bugzzz picks wrong pictures, so only that mode expects the incorrect state.
            if (_automation.TestMode == TestModes.Bugzzz)
            {
                _automation.Flow.Add("{0}.0".Fmt(State._07_incorrect), false);
            }
            // Scoring is limited to half the answers.
            _automation.ScoringLimiter = AutomationScoring.AnswersHalf;
        }

        /// <summary>
        /// Shape shared by the state methods with bodies: an end check, the base state in its own
        /// try so activity errors are logged apart from automation errors, then actions on the
        /// captured interaction.
        /// </summary>
        [State(State._01_introduction)]
        public void State1_Introduction()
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
                    base.State1_Introduction();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case Interaction.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // The UtilBar is turned off at the start so it cannot take the automated
                        // clicks.
                        if (UtilBar.IsShowing == true)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            UtilBar.Disable();
                        }

                        // In Bugzzz mode ClickAnswers picks every wrong picture before any right
                        // one.
                        if (_automation.TestMode == TestModes.System)
                        {
                            // System answers with right pictures only.
                            answerCorrect = true;
                        }
                        else if (_automation.TestMode == TestModes.Bugzzz)
                        {
                            answerCorrect = false;
                        }
                        break;
                }
            }
            catch (Exception x)
            {
                _automation.LogAutomationError(x, StateManager.State, StateManager.Interaction);
            }
        }

        [State(State._02_instruction)]
        public void State2_Instruction()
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
                    base.State2_Instruction();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case Interaction.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Each call in the listening interaction restarts the timer, so the first
                    // instruction click waits 750 ms after the last listening call.
                    case MeetNewSounds2_States.InListen:
                        _started = _dateTime.Now;
                        break;
                    case MeetNewSounds2_States.WaitForWordComplete:
                        // Clicks the instruction pictures in order, 750 ms apart. The index moves
                        // on only when ClickPic returns true, which means a release happened, so
                        // every press is paired with its release.
                        if ((_dateTime.Now - _started).TotalMilliseconds > 750 && _currentItemIndex < test_InstructionGraphics.Count && ClickPic(test_InstructionGraphics[_currentItemIndex]))
                        {
                            _started = _dateTime.Now;
                            // Worked steps: picture 0 is pressed (ClickPic false, index stays 0),
                            // released on the next call (true, index 1, timer reset), then picture
                            // 1 waits 750 ms.
                            _currentItemIndex++;
                        }
                        break;
                }
            }
            catch (Exception x)
            {
                _automation.LogAutomationError(x, StateManager.State, StateManager.Interaction);
            }
        }

        [State(State._03_hearagain)]
        public void State3_HearAgain()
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
                    base.State3_HearAgain();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case Interaction.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Resets the picture index, which is not used again by the states shown.
                        _currentItemIndex = 0;
                        break;
                }
            }
            catch (Exception x)
            {
                _automation.LogAutomationError(x, StateManager.State, StateManager.Interaction);
            }
        }

        [State(State._04_sayitwithme)]
        public void State4_SayItWithMe()
        {
            // Passes the base state as a delegate with the current state and interaction; this
            // test adds nothing of its own here.
            _automation.EmptyAutomationState(base.State4_SayItWithMe, StateManager.State, StateManager.Interaction);
        }

        [State(State._05_exploration)]
        public void State5_Exploration()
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
                    base.State5_Exploration();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case Interaction.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case MeetNewSounds5_States.WaitForExploration:
                        // Splits the exploration items into right and wrong index lists. For
                        // example, items with IsCorrect of true, false, true give [0, 2] and [1].
                        // The counters restart at 0 on each entry.
                        _correctItems = new List<int>();
                        _inCorrectItems = new List<int>();
                        for (int index = 0; index < test_ExplorationItems.Count; index++)
                        {
                            if (test_ExplorationItems[index].IsCorrect)
                            {
                                _correctItems.Add(index);
                            }
                            else
                            {
                                _inCorrectItems.Add(index);
                            }
                        }
                        _correctAnswerIndex = 0;
                        _inCorrectAnswerIndex = 0;
                        // Restarts the timer so the first picture press waits 750 ms after the
                        // lists are built.
                        _started = _dateTime.Now;
                        break;
                    case MeetNewSounds5_States.WaitForExplorationComplete:
                        // Runs on each call until exploration completes; each call makes at most
                        // one press or release.
                        ClickAnswers();
                        break;
                }
            }
            catch (Exception x)
            {
                _automation.LogAutomationError(x, StateManager.State, StateManager.Interaction);
            }
        }

        [State(State._06_correct)]
        public void State6_Correct()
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
                    base.State6_Correct();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case Interaction.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // correctAnswerExpected reflects the last answer confirmed with the check
                        // button.
                        if (!correctAnswerExpected)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - In CorrectAnswer State when Incorrect answer was given!");
                            _passed = false;
                        }
                        break;
                    case MeetNewSounds6_States.Fade:

                        // While Forward is disabled the activity still wants answers, so picking
                        // goes on; once enabled, the activity moves on.
                        if (!NavBar.IsButtonEnabled(NavBarButton.Forward))
                        {
                            ClickAnswers();
                        }
                        else
                        {
                            // Once Forward is enabled, OnMoveOnButton is called directly rather
                            // than by clicking Forward.
                            OnMoveOnButton();
                        }
                        break;
                }
            }
            catch (Exception x)
            {
                _automation.LogAutomationError(x, StateManager.State, StateManager.Interaction);
            }
        }

        [State(State._07_incorrect)]
        public void State7_Incorrect()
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
                    base.State7_Incorrect();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case Interaction.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // True here means a right picture was last confirmed, which does not match
                        // reaching this state.
                        if (correctAnswerExpected)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - In InCorrectAnswer State when correct answer was given!");
                            _passed = false;
                        }
                        break;
                    case MeetNewSounds7_States.WaitForInCorrectAnswer:
                        // Answering goes on from the incorrect state; in Bugzzz the next wrong
                        // picture is used, or a right one once all wrong ones are used.
                        ClickAnswers();
                        break;
                }
            }
            catch (Exception x)
            {
                _automation.LogAutomationError(x, StateManager.State, StateManager.Interaction);
            }
        }

        [State(State._08_reward)]
        public void State8_Reward()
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
                    base.State8_Reward();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case Interaction.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case MeetNewSounds8_States.RewardComplete:
                        // Each call moves one step through verify, log, post and done, so these
                        // actions happen on separate calls; after posting, later calls end the
                        // activity.
                        if (!_posted)
                        {
                            switch (_automation.State)
                            {
                                case 0:
                                    // Folds the flow check into the result before it is logged and
                                    // posted.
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
                                    // Calls one to four run cases 0 to 3; the fifth RewardComplete
                                    // call takes the else branch and ends the activity through
                                    // AutomationLetsGo.
                                    _posted = true;
                                    break;
                                default:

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
            catch (Exception x)
            {
                _automation.LogAutomationError(x, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Chooses a picture, then presses the check button, pressing and releasing each one in
        /// turn. Wrong pictures come first when answerCorrect is false, and the right ones only
        /// once all wrong ones are used. When both lists are used up nothing happens. The return
        /// value is always true.
        /// </summary>
        private bool ClickAnswers()
        {
            // Requires the item lists from the exploration state; if that state has not run first,
            // the lists are null and this throws.
            if (answerCorrect || _inCorrectAnswerIndex >= _inCorrectItems.Count)
            {
                // Right-picture branch. Example in Bugzzz with right items [0, 2] and wrong [1]:
                // the wrong branch first presses and releases item 1 and then the check, leaving
                // _inCorrectAnswerIndex at 1, so this branch then takes item 0, then item 2.
                if (_correctAnswerIndex < _correctItems.Count)
                {
                    if (!_pressedSelection)
                    {
                        // Only the picture press waits 750 ms; the check button is pressed on the
                        // call after the picture's release, with no wait.
                        TimeSpan elapsedTime = _dateTime.Now - _started;
                        if (elapsedTime.TotalMilliseconds > 750)
                        {
                            if (ClickPic(test_ExplorationItems[_correctItems[_correctAnswerIndex]].IGraphic))
                            {
                                _pressedSelection = true;
                            }
                        }
                    }
                    else if (ClickPic(test_Check))
                    {
                        // The flag changes only on the call that releases the check button.
                        correctAnswerExpected = true;
                        _correctAnswerIndex++;
                        _pressedSelection = false;
                        _started = _dateTime.Now;
                    }
                }
            }
            else
            {
                // Wrong-picture branch, the same two phases as above but leaving
                // correctAnswerExpected false after the check.
                if (_inCorrectAnswerIndex < _inCorrectItems.Count)
                {
                    if (!_pressedSelection)
                    {
                        TimeSpan elapsedTime = _dateTime.Now - _started;
                        if (elapsedTime.TotalMilliseconds > 750)
                        {
                            if (ClickPic(test_ExplorationItems[_inCorrectItems[_inCorrectAnswerIndex]].IGraphic))
                            {
                                _pressedSelection = true;
                            }
                        }
                    }
                    else if (ClickPic(test_Check))
                    {
                        correctAnswerExpected = false;
                        _inCorrectAnswerIndex++;
                        _pressedSelection = false;
                        _started = _dateTime.Now;
                    }
                }
            }
            // Every caller here ignores the returned value.
            return true;
        }

        /// <summary>
        /// Returns false on the call that presses and true on the next call, which releases;
        /// callers move on only when it returns true.
        /// </summary>
        private bool ClickPic(ISprite IGraphic, bool centered = true)
        {
            // Presses when no click is in progress, passing centered on to ClickOnSprite.
            if (!_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ClickOnSprite(IGraphic, centered);
                return false;
            }
            // A click is already in progress, so this call releases button 0 instead of pressing.
            _automation.Controller.ReleaseMouseButton(0);
            return true;
        }
    }
}
