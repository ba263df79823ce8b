/*
 * Drives the underwater letter-treasure activity as an automated test by overriding its numbered
 * state handlers. Each handler first runs the product's own logic for that state and then acts on
 * the current interaction. The game is played twice. The first pass clicks only bubbles whose
 * letter differs from the target, expects zero treasure and zero correct clicks, and treats the
 * lost state as the expected outcome. State5 then sets _clickTargetLetterOnly, clears the recorded
 * letters and presses play again; the second pass clicks only target letters and must reach 30
 * treasure positions covering every target letter gathered in State1.
 */
using Imagine.Activities.TesoroDeLetrasSubmarinas;
using Imagine.Activities.UnderwaterAdventure;
using Imagine.Automation;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Imagine.Activities.Test_TesoroDeLetrasSubmarinas
{
    [AutomationActivityTest]
    [AutomationMode(TestModes.SpanishTargetEnglishNonTarget, 1, true)]
    [AutomationMode(TestModes.SpanishTarget, false)]
    [AutomationMode(TestModes.EnglishTarget, Language.Spanish, true)]
    public class Test_TesoroDeLetrasSubmarinas : TesoroDeLetrasSubmarinas.TesoroDeLetrasSubmarinas
    {
        /// <summary>
        /// Treasure count State3 requires when the game is won; any other value at that point fails
        /// the test.
        /// </summary>
        private const int EXPECTED_NUMCORRECTGUESSES = 30;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Set once PostFinalResult has run, so later ticks of the final interaction call
        /// AutomationLetsGo instead of posting again.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Holds -1 until the first state handler copies StateManager.Interaction into it; each
        /// handler refreshes it before its switch.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Verdict kept by the test itself: starts true, is set to false by the in-game checks,
        /// then replaced by the result of VerifyFlowAtEnd before posting.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// False during the first pass (non-target letters), true during the second (target letter
        /// only); flipped once in State5 and read by the bubble search, VerifyAfterClick and
        /// State4.
        /// </summary>
        private bool _clickTargetLetterOnly;
        /// <summary>
        /// Distinct letters clicked in the current pass; cleared when the second pass starts, so
        /// State3 compares only letters clicked while targeting.
        /// </summary>
        private readonly List<string> _lettersClicked = new List<string>();
        /// <summary>
        /// Distinct target letters of the current dataset, filled in State1 interaction 5 and
        /// compared with _lettersClicked in State3.
        /// </summary>
        private readonly List<string> _originalTargetLetters = new List<string>();

        public Test_TesoroDeLetrasSubmarinas(ActivityDependencies dependencies, IAutomation auto)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this);
            // Records the expected flow as interaction 0 of states 1 to 5, in order, as
            // "state.interaction" strings such as "1.0".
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
            // When the automation reports the run is over, the activity is released via LetsGo and
            // no state work is done on this tick; every handler opens with this check.
            if (this._automation.CheckToEndActivity()) { this.LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                // An exception from the product's state logic fails and ends the test but does not
                // skip the switch below; errors in the test's own code fall to the outer catch
                // instead.
                try { State1Initialize(); }
                catch (Exception e) { _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message)); _logger.Error(e.StackTrace); _automation.Passed = false; _automation.EndTest = true; }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // IsShowing is nullable; null counts as not showing, so the bar is
                        // disabled only when it reports true.
                        if(UtilBar.IsShowing ?? false)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            UtilBar.Disable();
                        }
                        break;
                    case 5:
                        // Cleared first so a repeated run of this interaction holds only the
                        // current dataset's letters; the Contains check keeps each letter once
                        // when several sets share it, e.g. targets a, m, a give [a, m].
                        _originalTargetLetters.Clear();
                        foreach (UnderwaterAdventureLetterSetData ls in CurrDataset.LetterSets)
                        {
                            if (!_originalTargetLetters.Contains(ls.TargetLetter))
                            {
                                _originalTargetLetters.Add(ls.TargetLetter);
                            }
                        }

                        break;
                }

            }
            catch (Exception e)
            {
                // The format places the automation state in slot 3 ahead of the message in slot 2,
                // so the log reads state, interaction, automation state, then message.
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
                try { State2GameLoop(); }
                catch (Exception e) { _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message)); _logger.Error(e.StackTrace); _automation.Passed = false; _automation.EndTest = true; }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // _automation.State is the test's click phase: -1 means a click was issued
                        // and awaits release, any other value lets the test look for a new bubble.
                        switch (_automation.State)
                        {
                            case -1:
                                // Does nothing until the click shows as a held button, then
                                // releases it and calls PreviousState.
                                if (_automation.Controller.IsMouseButtonPressed(0))
                                { _automation.Controller.ReleaseMouseButton(0, false); _automation.PreviousState(); }
                                break;
                            default:
                                // When no bubble qualifies on this tick, nothing is clicked and
                                // the search repeats on the next tick.
                                IGraphic correctBubble = FindBubbleToClickOn(_clickTargetLetterOnly);
                                if (correctBubble != null && correctBubble.ElementVisible)
                                {
                                    // The phase is set to -1 before clicking, so following ticks
                                    // wait for the release rather than clicking again.
                                    _automation.State = -1;

                                    _automation.Controller.ClickOnSprite(correctBubble, true, 0,
                                        0, 0, 10, null);
                                }
                                // Runs on every tick of this branch, whether or not a click
                                // happened, so the counters are checked throughout play.
                                VerifyAfterClick();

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

        /// <summary>
        /// Scans SCreatures in order and returns the first visible bubble that fits the pass, or
        /// null. In the target pass its text must equal the current target letter. Otherwise the
        /// text must differ from the target, the text must not be grayed, and the activity's audio
        /// must have finished. The letter is recorded at selection time. Example: target "m" with
        /// visible bubbles "s" then "m" returns "s" in the first pass and "m" in the second.
        /// </summary>
        private IGraphic FindBubbleToClickOn(bool clickCorrect)
        {
            IGraphic correctBubble = null;
            foreach (Creature c in SCreatures)
            {
                if (c.BubbleGraphic.ElementVisible)
                {
                    string text = c.BubbleText.GetText();
                    if ((clickCorrect && text == CurrLetterSet.TargetLetter) ||
                        (!clickCorrect && text != CurrLetterSet.TargetLetter && !c.BubbleText.IsGrayed && IsAudioFinishedPlaying))
                    {
                        RecordLetterClicked(text);
                        correctBubble = c.BubbleGraphic;
                        break;
                    }
                }
            }

            return correctBubble;
        }

        /// <summary>
        /// Rejects duplicates so State3 compares sets of letters, not click counts.
        /// </summary>
        private void RecordLetterClicked(string letter)
        {
            if (!_lettersClicked.Contains(letter))
            {
                _lettersClicked.Add(letter);
            }
        }

        /// <summary>
        /// In the target pass, the treasure position _posCorrect must equal CorrectClicks after
        /// every check. In the non-target pass, both must stay 0, and each non-zero value logs its
        /// own failure. A failure is logged on every tick it persists, and _passed never returns to
        /// true.
        /// </summary>
        private void VerifyAfterClick()
        {
            if (_clickTargetLetterOnly)
            {
                if (STreasure._posCorrect != CorrectClicks)
                {
                    _logger.Error("**AUTOMATION TEST FAILED** - Treasure Count = (" + STreasure._posCorrect +
                                  "), CorrectClick Count = (" +
                                  CorrectClicks + "), They should be equal!");
                    _passed = false;
                }
            }
            else
            {
                if (STreasure._posCorrect != 0)
                {
                    _logger.Error("**AUTOMATION TEST FAILED** - Treasure Count increased and it was not supposed to.  Count = (" + STreasure._posCorrect + ")");
                    _passed = false;
                }

                if (CorrectClicks != 0)
                {
                    _logger.Error("**AUTOMATION TEST FAILED** - Correct Clicks Count increased and it was not supposed to.  Count = (" + CorrectClicks + ")");
                    _passed = false;
                }
            }
        }
        [State(3)]
        public void State3()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { State3PlayerWon(); }
                catch (Exception e) { _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message)); _logger.Error(e.StackTrace); _automation.Passed = false; _automation.EndTest = true; }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Winning must leave exactly EXPECTED_NUMCORRECTGUESSES treasure positions
                        // filled.
                        if (STreasure._posCorrect != EXPECTED_NUMCORRECTGUESSES)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - Treasure Count = (" + STreasure._posCorrect + "), It should be (" + EXPECTED_NUMCORRECTGUESSES + ")");
                            _passed = false;
                        }
                        else
                        {
                            _logger.Info("**AUTOMATION TEST PASSED** - Treasure Count = (" + STreasure._posCorrect + "), It should be (" + EXPECTED_NUMCORRECTGUESSES + ")");
                        }

                        // Both lists are sorted and rendered as "(x,y,)" so click order does not
                        // matter; e.g. clicked m, a and dataset a, m both become "(a,m,)". A
                        // letter present on only one side makes the strings differ.
                        _originalTargetLetters.Sort();
                        _lettersClicked.Sort();
                        string result = _lettersClicked.Aggregate("(", (current, t) => current + (t + ","));
                        result += ")";
                        string orig = _originalTargetLetters.Aggregate("(", (current, t) => current + (t + ","));
                        orig += ")";
                        if (result != orig)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - Letters asked for " + result + ", It should be " + orig);
                            _passed = false;
                        }
                        else
                        {
                            _logger.Info("**AUTOMATION TEST PASSED** - Letters asked for " + result + ", It should be " + orig);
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
                _currentInteraction = StateManager.Interaction;
                try { State4_PlayerLost(); }
                catch (Exception e) { _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message)); _logger.Error(e.StackTrace); _automation.Passed = false; _automation.EndTest = true; }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Losing during the target-only pass fails by itself; during the
                        // non-target pass the loss is expected, and it passes only if the treasure
                        // count is still 0.
                        if (_clickTargetLetterOnly)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - Expected to win when clicking target letters only, but lost (Scored " + STreasure._posCorrect + ")");
                            _passed = false;
                        }
                        else if (STreasure._posCorrect != 0)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - Treasure Count = (" + STreasure._posCorrect + "), It should be (0)");
                            _passed = false;
                        }
                        else
                        {
                            _logger.Info("**AUTOMATION TEST PASSED** - Treasure Count = (" + STreasure._posCorrect + "), It should be (0)");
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

        [State(5)]
        public void State5()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { State5Final(); }
                catch (Exception e) { _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message)); _logger.Error(e.StackTrace); _automation.Passed = false; _automation.EndTest = true; }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // let go of corrects
                        if (_automation.Controller.IsMouseButtonPressed(0))
                        {
                            _automation.Controller.ReleaseMouseButton(0, false);
                        }
                        break;
                    case 2:
                        // After the first pass, switches to target-only clicking, clears recorded
                        // letters, resets the click phase to 0 and replays via OnPlayAgainButton;
                        // after the second pass, finishes the test.
                        if (!_clickTargetLetterOnly)
                        {
                            _clickTargetLetterOnly = true;
                            _lettersClicked.Clear();
                            _automation.State = 0;
                            OnPlayAgainButton();
                        }
                        else
                        {
                            if (!_posted)
                            {
                                // The accumulated _passed goes into VerifyFlowAtEnd and its return
                                // value is what gets posted.
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                _posted = true;
                                _automation.PostFinalResult(_passed);
                            }
                            else
                            {
                                _automation.AutomationLetsGo(this);
                            }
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
    }
}
