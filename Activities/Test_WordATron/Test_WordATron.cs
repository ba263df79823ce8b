/*
 * Runs the WordATron activity under automation by overriding each of its state handlers, letting
 * the base activity do its own work, then pressing, dragging and releasing the mouse through the
 * automation controller and checking what the activity did. The constructor registers the states
 * each mode must visit in the automation Flow. Each handler then checks whether the run should
 * end, records the interaction, calls the base handler inside its own try so activity errors and
 * automation errors are logged apart, and switches on the interaction number. The handlers share
 * state through fields: answerCorrect picks right or wrong targets, correctAnswerExpected is set
 * when a drag starts and read by the result states, and _passed gathers every failure until
 * GameOver posts it once. Clicks span several frames, so each press is followed by a release on a
 * later call, often gated by a wait measured from _started.
 */
#region

using System;
using System.Collections.Generic;
using Imagine.Activities.WordATron;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using UnityEngine;

#endregion

namespace Imagine.Activities.Test_WordATron
{
    /// <summary>
    /// Correct and Incorrect modes take the true flag; each detailed-test language takes false.
    /// Detailed runs are therefore registered once per language.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.Correct, true)]
    [AutomationMode(TestModes.Incorrect, true)]
    [AutomationMode(TestModes.DetailedTestCases, Language.Arabic, false)]
    [AutomationMode(TestModes.DetailedTestCases, Language.Cantonese, false)]
    [AutomationMode(TestModes.DetailedTestCases, Language.English, false)]
    [AutomationMode(TestModes.DetailedTestCases, Language.French, false)]
    [AutomationMode(TestModes.DetailedTestCases, Language.German, false)]
    [AutomationMode(TestModes.DetailedTestCases, Language.Hindi, false)]
    [AutomationMode(TestModes.DetailedTestCases, Language.Italian, false)]
    [AutomationMode(TestModes.DetailedTestCases, Language.Russian, false)]
    [AutomationMode(TestModes.DetailedTestCases, Language.Korean, false)]
    [AutomationMode(TestModes.DetailedTestCases, Language.Mandarin, false)]
    [AutomationMode(TestModes.DetailedTestCases, Language.Polish, false)]
    [AutomationMode(TestModes.DetailedTestCases, Language.Portuguese, false)]
    [AutomationMode(TestModes.DetailedTestCases, Language.Spanish, false)]
    [AutomationMode(TestModes.DetailedTestCases, Language.Thai, false)]
    [AutomationMode(TestModes.DetailedTestCases, Language.Vietnamese, false)]
    public class Test_WordATron : WordATron.WordATron
    {
        /// <summary>
        /// Set by the first pass through GameOver interaction 2, so PostFinalResult runs once and
        /// later passes only call AutomationLetsGo.
        /// </summary>
        private bool posted;
        /// <summary>
        /// Chooses correct or wrong targets for drags. IntroVideo and MatchingGameDone set it from
        /// the test mode, and MatchingGameSecondIncorrect forces it to true.
        /// </summary>
        private bool answerCorrect;
        /// <summary>
        /// Number of correct tiles pressed this round, used as the next index into
        /// _correctWordIndex; it stops at 2 and is reset at IntroVideo interaction 103 and
        /// MatchingGameSecondIncorrect interaction 1.
        /// </summary>
        private int _correctWordClickCount;
        /// <summary>
        /// Number of wrong tiles pressed this round; MatchingGameFirstIncorrect reads the entry at
        /// this count minus one as the tile dragged last.
        /// </summary>
        private int _incorrectWordClickCount;
        /// <summary>
        /// Injected clock. Every wait compares its Now against _started, so tests can control
        /// timing through this one source.
        /// </summary>
        private readonly IDateTime _dateTime;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Copied from StateManager.Interaction at the start of each handler; -1 only before the
        /// first handler runs.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is only ever set to false by a failed check, until GameOver replaces it
        /// with the result of VerifyFlowAtEnd.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Start time for the 500 ms wait in PutWordInSentence and the 200 ms wait between tile
        /// presses in MatchingGame.
        /// </summary>
        private DateTime _started = DateTime.Now;
        /// <summary>
        /// False while MatchingGame interaction 4 is still pressing tiles 0 to 3 one at a time;
        /// true once it moves on to dragging.
        /// </summary>
        private bool _pressedEveryWordTile;
        /// <summary>
        /// Index of the next tile to press in MatchingGame; post-incremented on each press, so it
        /// reads 4 after the fourth press.
        /// </summary>
        private int _tileWordPressedIndexCount;
        private bool _clickedDefinitionAgain;
        private bool _clickedMatchingAgain;
        /// <summary>
        /// Drag start point. WalkToPoint takes it by reference and moves it each frame, so it is
        /// the current pointer position during a drag.
        /// </summary>
        private Point _BeginPoint;
        /// <summary>
        /// Drag target, set at the start of each drag in PutWordInSentence and
        /// WalkTileWordToLandingLocation.
        /// </summary>
        private Point _EndPoint;
        /// <summary>
        /// What the next result state should see: true after a correct drop starts, false after a
        /// wrong one. PutWordInSentenceIncorrect sets it back to true.
        /// </summary>
        private bool correctAnswerExpected = true;
        /// <summary>
        /// Its IsGUIMode decides the walk speed for the sentence drag.
        /// </summary>
        private readonly IAutomationDetector _automationDetector;
        /// <summary>
        /// Positions in test_matchingTiles whose tile is marked correct, rebuilt at MatchingGame
        /// interaction 3.
        /// </summary>
        private List<int> _correctWordIndex = new List<int>();
        /// <summary>
        /// Positions of tiles not marked correct, filled in the same loop as _correctWordIndex.
        /// </summary>
        private List<int> _incorrectWordIndex = new List<int>();

        /// <summary>
        /// Records which states must be visited. Each entry is "state.interaction", and the flag
        /// says whether the state is optional in that mode. Detailed runs also add the translation
        /// states and mark the first run ever. Incorrect runs add the wrong-answer states.
        /// </summary>
        public Test_WordATron(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime,
            IAutomationDetector automationDetector)
            : base(dependencies)
        {
            // The automation services are kept in fields because every state handler and the drag
            // helper read them.
            _automation = auto;
            _logger = dependencies.Logger;
            _dateTime = dateTime;
            // _started is reset from the injected clock, so all timing measures use the same time
            // source.
            _started = _dateTime.Now;
            // Read only when choosing the walk speed for the sentence drag.
            _automationDetector = automationDetector;

            // Must run before Flow is filled, since the entries below register against this setup.
            _automation.SetupAutomation(this, true);

            // Flow keys join a state index and an interaction with a dot: an index of 7 at
            // interaction 0 gives "7.0".
            if (_automation.TestMode == TestModes.DetailedTestCases)
            {
                _automation.Flow.Add(WordATron.WordATron.DefinitionTranslationStateIndex + ".0", true);
                _automation.Flow.Add(WordATron.WordATron.WordTranslationStateIndex + ".0", false);
                // The flag value is stored as the string "true", not as a bool.
                ActivitySpecific.Add("IsFirstTimeEver", "true");
            }
            // The states below are registered in every mode, each at interaction 0 unless another
            // interaction is listed.
            _automation.Flow.Add(WordATron.WordATron.IntroVideoStateIndex + ".0", false);
            _automation.Flow.Add(WordATron.WordATron.DefineWordOrPhraseStateIndex + ".0", false);
            _automation.Flow.Add(WordATron.WordATron.PutWordInSentenceStateIndex + ".0", false);
            _automation.Flow.Add(WordATron.WordATron.PutWordInSentenceCorrectStateIndex + ".0", false);
            _automation.Flow.Add(WordATron.WordATron.MatchingGameSetupStateIndex + ".0", false);
            _automation.Flow.Add(WordATron.WordATron.MatchingGameStateIndex + ".0", false);
            // Four entries cover interactions 0 to 3 of MatchingGameFirstCorrect, matching the
            // VerifyFlow calls in its cases 0 to 3.
            _automation.Flow.Add(WordATron.WordATron.MatchingGameFirstCorrectStateIndex + ".0", false);
            _automation.Flow.Add(WordATron.WordATron.MatchingGameFirstCorrectStateIndex + ".1", false);
            _automation.Flow.Add(WordATron.WordATron.MatchingGameFirstCorrectStateIndex + ".2", false);
            _automation.Flow.Add(WordATron.WordATron.MatchingGameFirstCorrectStateIndex + ".3", false);
            _automation.Flow.Add(WordATron.WordATron.MatchingGameDoneStateIndex + ".0", false);
            _automation.Flow.Add(WordATron.WordATron.MatchingGameShowoffStateIndex + ".0", false);
            _automation.Flow.Add(WordATron.WordATron.MoreWordsStateIndex + ".0", false);
            _automation.Flow.Add(WordATron.WordATron.GameOverStateIndex + ".0", false);
            _automation.Flow.Add(WordATron.WordATron.DefinitionShowoffStateIndex + ".0", false);
            // Only an Incorrect run drops words on wrong targets, so only it is expected to reach
            // these three wrong-answer states.
            if (_automation.TestMode == TestModes.Incorrect)
            {
                _automation.Flow.Add(WordATron.WordATron.PutWordInSentenceIncorrectStateIndex + ".0", false);
                _automation.Flow.Add(WordATron.WordATron.MatchingGameFirstIncorrectStateIndex + ".0", false);
                _automation.Flow.Add(WordATron.WordATron.MatchingGameSecondIncorrectStateIndex + ".0", false);
            }

            // Logs the language and mode once per run, so each run's log shows which registered
            // variant produced it.
            _logger.Info(
                "             @@@@@@@@@@@@@@@  Language = (" + Student.L1 + "), TestMode = (" + _automation.TestMode +
                ")  @@@@@@@@@@@@@@", false);
        }

        [State(WordATron.WordATron.IntroVideoStateIndex)]
        public void IntroVideo()
        {
            // When automation says the run is over, LetsGo moves the activity on and this frame
            // does no base or automation work; every stateful handler starts with this check.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // Captured before the base handler runs, so the switch below acts on the
                // interaction this call started with.
                _currentInteraction = StateManager.Interaction;

                // The inner try keeps an exception from the activity from stopping the automation
                // steps below; such errors go to LogActivityError, while errors in the automation
                // code reach the outer catch.
                try
                {
                    base.IntroVideo();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    //AUTOMATION SETUP
                    case 0:
                        _logger.Info("                  ################ First Language = (" + Student.L1 +
                                     ") ################", false);

                        // Marks this state and interaction as reached in Flow; the state handlers
                        // call this at interaction 0 of the states registered in the constructor.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // The IsShowing == true test already excludes null, so the null check
                        // after it never changes the result.
                        if (UtilBar.IsShowing == true && UtilBar.IsShowing != null)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!", false);
                            UtilBar.Disable();
                        }

                        // Only the Incorrect mode makes answers wrong. Detailed cases play the
                        // correct path like the Correct mode does.
                        if (_automation.TestMode == TestModes.Correct ||
                            _automation.TestMode == TestModes.DetailedTestCases)
                        {
                            answerCorrect = true;
                        }
                        else if (_automation.TestMode == TestModes.Incorrect)
                        {
                            answerCorrect = false;
                        }

                        // Resets the sub-step counter that interaction 15 uses to press and then
                        // release the title translation button.
                        _automation.State = 0;
                        break;

                    // Japanese has no title translation button, so this press and release is
                    // skipped.
                    case 15:
                        // With State at 0 from interaction 0, the first call here presses and the
                        // next releases.
                        if (Student.L1 != Language.Japanese)
                        {
                            switch (_automation.State)
                            {
                                case 0:
                                    _logger.Info("***** Pressing button for Translation of Title ***** (" +
                                                 test_wordTransBtn + "), (" + test_wordTransBtn.GetHashCode() + ")");
                                    _automation.Controller.ClickOnSprite(test_wordTransBtn, true);
                                    // State moves from 0 to 1 to 2. A held press at 0 becomes a
                                    // release at 1, and any later frame in this interaction does
                                    // nothing.
                                    _automation.State++;
                                    break;

                                case 1:
                                    _logger.Info("***** Releasing mouse button for Translation of Title *****");
                                    _automation.Controller.ReleaseMouseButton(0, true);
                                    _automation.State++;
                                    break;
                            }
                        }
                        break;

                    // Click counts reset here, ahead of the matching game, so each round starts
                    // its tile picks at index 0.
                    case 103:
                        // Zeroing State here is not read again in this handler; the two counts set
                        // the tile drags back to the first entries of their lists.
                        _automation.State = 0;
                        _correctWordClickCount = 0;
                        _incorrectWordClickCount = 0;

                        // A single interaction is called over several frames. The first call
                        // presses the button and the next releases it; this press-then-release
                        // pattern repeats elsewhere.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _logger.Info("***** Releasing mouse button for Definition Click *****");
                            _automation.Controller.ReleaseMouseButton(0, true);
                        }
                        else
                        {
                            // Pressing the definition title leads toward the definition part,
                            // whose handler is DefineWordOrPhrase.
                            _automation.Controller.ClickOnSprite(test_definitionTitleOnBtn, true);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Errors in the automation steps themselves are logged with the state and
                // interaction, and the frame ends without rethrowing.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(WordATron.WordATron.DefineWordOrPhraseStateIndex)]
        public void DefineWordOrPhrase()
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
                    base.DefineWordOrPhrase();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    //AUTOMATION SETUP
                    case 0:
                        // Registered in every mode, so reaching this state is always checked.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // By interaction 4 the definition text must be on screen; if not, the test
                    // fails.
                    case 4:
                        // The failure is logged along with whatever text the field does hold.
                        if (!test_definitionText.Visible)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - Definition Text Visible is still false and shouldn't be - (" +
                                          test_definitionText.GetText() + ")");
                            _passed = false;
                        }
                        break;

                    // Same Japanese exception as the title translation: the definition translation
                    // button is pressed and released only for other languages.
                    case 9:
                        if (Student.L1 != Language.Japanese)
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _logger.Info("***** Releasing mouse button for Translation of Title *****");
                                _automation.Controller.ReleaseMouseButton(0, true);
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(test_defTransBtn, true);
                            }
                        }
                        break;

                    case 10:
                        // Interaction 10 presses the matching title, which leads on to the
                        // matching game states.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _logger.Info("***** Releasing mouse button for Matching Click *****");
                            _automation.Controller.ReleaseMouseButton(0, true);
                        }
                        else
                        {
                            // The press is released on the next call of this interaction, when
                            // IsProcessingClick reports the click in progress.
                            _automation.Controller.ClickOnSprite(test_matchingTitleOnBtn, true);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(WordATron.WordATron.DefinitionTranslationStateIndex)]
        public void DefinitionTranslation()
        {
            // DefinitionTranslation has no automation steps; EmptyAutomationState receives the
            // base handler together with the current state and interaction.
            _automation.EmptyAutomationState((Action)base.DefinitionTranslation, StateManager.State, StateManager.Interaction);
        }

        [State(WordATron.WordATron.PutWordInSentenceStateIndex)]
        public void PutWordInSentence()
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
                    base.PutWordInSentence();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                        //AUTOMATION SETUP
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Cleared each time a sentence round starts, so the next matching game
                        // presses all four tiles again before dragging.
                        _pressedEveryWordTile = false;
                        break;

                    // With a gap at Location.X 100 and NaturalWidth 60 the drop X is 130; the Y
                    // uses half the Height. Interaction 6 recomputes this end point from the mode
                    // before the drag.
                    case 2:
                        // The X coordinate uses NaturalWidth, but Y uses Height. The point is the
                        // middle of the gap's natural text width.
                        _EndPoint.X = test_clozeSentenceTexts[test_correctLocation].Location.X +
                                      test_clozeSentenceTexts[test_correctLocation].NaturalWidth / 2;
                        _EndPoint.Y = test_clozeSentenceTexts[test_correctLocation].Location.Y +
                                      test_clozeSentenceTexts[test_correctLocation].Height / 2;

                        // The drag starts from the middle of the target word, using its full
                        // Width; WalkToPoint moves this point toward _EndPoint.
                        _BeginPoint.X = test_targetWordText.Location.X + test_targetWordText.Width / 2;
                        _BeginPoint.Y = test_targetWordText.Location.Y + test_targetWordText.Height / 2;
                        break;

                    case 4:
                        // Starts the clock for the 500 ms wait at interaction 6.
                        _started = _dateTime.Now;
                        break;

                    case 6:
                        // Waits 500 ms after interaction 4, and again after each release, so each
                        // click lands after the previous one has been handled.
                        if ((_dateTime.Now - _started).TotalMilliseconds > 500)
                        {
                            // Presses the definition title once more and releases it before the
                            // drag starts. The _clickedDefinitionAgain flag is never reset, so
                            // later rounds skip that press.
                            if (!_clickedDefinitionAgain)
                            {
                                // The first call after the wait presses the definition title; the
                                // next call, with the click in progress, releases it.
                                if (!_automation.Controller.IsProcessingClick)
                                {
                                    _automation.Controller.ClickOnSprite(test_definitionTitleActiveBtn, true);
                                }
                                else
                                {
                                    // The flag is set and the clock restarted before the release,
                                    // so the drag begins only after another 500 ms.
                                    _clickedDefinitionAgain = true;
                                    _started = _dateTime.Now;
                                    _automation.Controller.ReleaseMouseButton(0, true);
                                }
                            }
                            else if (!_automation.Controller.IsProcessingClick)
                            {
                                // With the definition title done and no button held, the next call
                                // starts the drag by pressing on the target word.
                                _logger.Info(
                                    "***** Initial Click on Target Word moving to Sentence ***** - (" +
                                    test_targetWordText.GetText() + ")");
                                _automation.Controller.ClickOnSprite(test_targetWordText, true);

                                // The press point was set at interaction 2, and only the drop
                                // target depends on the mode. An incorrect run drops the word on
                                // test_incorrectLocation and records that a wrong result is
                                // expected.
                                if (answerCorrect)
                                {
                                    // The result state checks this value: PutWordInSentenceCorrect
                                    // fails if it is false, PutWordInSentenceIncorrect if it is
                                    // true.
                                    correctAnswerExpected = true;

                                    _EndPoint.X = test_clozeSentenceTexts[test_correctLocation].Location.X +
                                                  test_clozeSentenceTexts[test_correctLocation].NaturalWidth / 2;
                                    _EndPoint.Y = test_clozeSentenceTexts[test_correctLocation].Location.Y +
                                                  test_clozeSentenceTexts[test_correctLocation].Height / 2;
                                }
                                else
                                {
                                    correctAnswerExpected = false;

                                    // The wrong gap's point is worked out the same way as the
                                    // correct one, from test_incorrectLocation.
                                    _EndPoint.X = test_clozeSentenceTexts[test_incorrectLocation].Location.X +
                                                  test_clozeSentenceTexts[test_incorrectLocation].NaturalWidth / 2;
                                    _EndPoint.Y = test_clozeSentenceTexts[test_incorrectLocation].Location.Y +
                                                  test_clozeSentenceTexts[test_incorrectLocation].Height / 2;
                                }
                            }
                            else
                            {
                                // Walk speed: 10 in GUI mode and 0.5 otherwise.
                                float walk2PointSpeed = 10;
                                // Outside GUI mode the pointer moves at 0.5 instead of 10, so the
                                // walk takes more frames.
                                if (!_automationDetector.IsGUIMode)
                                {
                                    walk2PointSpeed = .5f;
                                }
                                // WalkToPoint moves _BeginPoint by reference and returns true on
                                // arrival; the button is released only then.
                                if (_automation.Controller.WalkToPoint(ref _BeginPoint, _EndPoint, walk2PointSpeed,
                                        true))
                                {
                                    // Restarting the clock before the release makes any later
                                    // press in this interaction wait another 500 ms.
                                    _logger.Info("@@@@ DEBUG @@@@ - MOUSE Release after WalkToPoint " + _EndPoint);

                                    _started = _dateTime.Now;
                                    _automation.Controller.ReleaseMouseButton(0, true);
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(WordATron.WordATron.PutWordInSentenceCorrectStateIndex)]
        public void PutWordInSentenceCorrect()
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
                    base.PutWordInSentenceCorrect();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                        //AUTOMATION SETUP
                    case 0:
                        // Registered in every mode, so this check runs whether or not a wrong drop
                        // came first.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Reaching the correct state after a deliberate wrong drop means the
                        // activity judged it wrongly.
                        if (!correctAnswerExpected)
                        {
                            // In an Incorrect run the first drop goes to test_incorrectLocation,
                            // so the activity must not reach this state straight after it.
                            _logger.Error(
                                "**AUTOMATION TEST FAILED** - In PutWordInSentenceCorrectStateIndex when placing the word in the wrong sentence!");
                            _passed = false;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(WordATron.WordATron.PutWordInSentenceIncorrectStateIndex)]
        public void PutWordInSentenceIncorrect()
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
                    base.PutWordInSentenceIncorrect();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Registered only for Incorrect runs, so VerifyFlow here confirms the
                        // wrong drop was noticed.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // Reaching the incorrect state after a correct drop is a failure. The
                    // expectation is then set back to true for the next attempt.
                    case 2:
                        // The check waits until interaction 2 of this state before reading the
                        // expectation.
                        if (correctAnswerExpected)
                        {
                            _logger.Error(
                                "**AUTOMATION TEST FAILED** - In PutWordInSentenceIncorrectStateIndex when placing the word in the correct sentence!");
                            _passed = false;
                        }
                        correctAnswerExpected = true;
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(WordATron.WordATron.MatchingGameSetupStateIndex)]
        public void MatchingGameSetup()
        {
            // MatchingGameSetup needs no input; EmptyAutomationState receives the base handler
            // with the current state and interaction.
            _automation.EmptyAutomationState((Action)base.MatchingGameSetup, StateManager.State, StateManager.Interaction);
        }

        [State(WordATron.WordATron.MatchingGameStateIndex)]
        public void MatchingGame()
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
                    base.MatchingGame();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                        //AUTOMATION SETUP
                    case 0:
                        // Registered in every mode; the tile lists are filled later, at
                        // interaction 3.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 3:
                        // Sorts tile positions into correct and incorrect by the first child's
                        // "isCorrect" flag. These lists are cleared first, so each round holds
                        // only its own indices.
                        _correctWordIndex.Clear();
                        _incorrectWordIndex.Clear();
                        for (var i = 0; i < test_matchingTiles.Count; i++)
                        {
                            // Each tile's first child carries the "isCorrect" var; the unboxing
                            // cast needs a bool stored there.
                            if ((bool) test_matchingTiles[i].Children[0].Vars["isCorrect"])
                            {
                                _correctWordIndex.Add(i);
                            }
                            else
                            {
                                _incorrectWordIndex.Add(i);
                            }
                        }
                        // Starts the clock for the first 200 ms wait before pressing tile 0.
                        _started = _dateTime.Now;
                        break;

                    case 4:
                        if (!_pressedEveryWordTile)
                        {
                            // Waits 200 ms between each press and release, so the activity sees
                            // separate clicks rather than one long hold.
                            if ((_dateTime.Now - _started).TotalMilliseconds > 200)
                            {
                                // A held click means the last tile press is still down, so this
                                // call releases it.
                                if (_automation.Controller.IsProcessingClick)
                                {
                                    _automation.Controller.ReleaseMouseButton(0, true);
                                    // Tiles 0 through 3 are pressed in turn, so the test assumes
                                    // at least four matching tiles. The count is checked after the
                                    // release, so the fourth press is released before the drag
                                    // phase starts and the counter returns to zero.
                                    if (_tileWordPressedIndexCount == 4)
                                    {
                                        _pressedEveryWordTile = true;
                                        _tileWordPressedIndexCount = 0;
                                    }
                                    else
                                    {
                                        // The clock restarts after each of the first three
                                        // releases, so the next tile press waits 200 ms.
                                        _started = _dateTime.Now;
                                    }
                                }
                                else
                                {
                                    // Trace: tile 0 is pressed and the count becomes 1; after the
                                    // release 1 is not 4, so the clock restarts. Pressing tile 3
                                    // makes it 4, and that release ends the pressing phase.
                                    _automation.Controller.ClickOnSprite(
                                        test_matchingTiles[_tileWordPressedIndexCount++], true);
                                }
                            }
                        }
                        else
                        {
                            // Once the four presses are done, each later call at interaction 4
                            // continues or starts a tile drag.
                            WalkTileWordToLandingLocation();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(WordATron.WordATron.MatchingGameFirstIncorrectStateIndex)]
        public void MatchingGameFirstIncorrect()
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
                    base.MatchingGameFirstIncorrect();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                        //AUTOMATION SETUP
                    case 0:
                        // Registered only for Incorrect runs, the first state reached after a
                        // wrong tile drop.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 4:
                        // correctAnswerExpected was set by the last tile drag.
                        if (correctAnswerExpected)
                        {
                            // Logged when the last drag was of a correct tile even though the
                            // activity reported a wrong one.
                            _logger.Error(
                                "**AUTOMATION TEST FAILED** - In MatchingGameFirstIncorrect when placing the wrong word in the correct Tile location.");
                            _passed = false;
                        }

                        // _incorrectWordClickCount - 1 is the tile dragged last. This read throws
                        // if no incorrect tile was pressed, because the index becomes -1.
                        if (test_matchingTiles[_incorrectWordIndex[_incorrectWordClickCount - 1]].Visible)
                        {
                            _logger.Error(
                                "**AUTOMATION TEST FAILED** - Word Tile in Matching mode should have been set to Grayed on a wrong choice and wasn't.");
                            _passed = false;
                        }
                        break;

                    // Interaction 9 presses the matching title and releases it on a later call.
                    case 9:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _logger.Info("***** Releasing mouse button for Matching Click *****");
                            _automation.Controller.ReleaseMouseButton(0, true);
                        }
                        else
                        {
                            _automation.Controller.ClickOnSprite(test_matchingTitleOnBtn, true);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(WordATron.WordATron.MatchingGameSecondIncorrectStateIndex)]
        public void MatchingGameSecondIncorrect()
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
                    base.MatchingGameSecondIncorrect();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                        //AUTOMATION SETUP
                    case 0:
                        // Registered only for Incorrect runs, after the second wrong tile drop.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // A second miss must come from a wrong tile, so an expected-correct answer
                        // here is a failure.
                        if (correctAnswerExpected)
                        {
                            _logger.Error(
                                "**AUTOMATION TEST FAILED** - In MatchingGameSecondIncorrect when placing the correct word in the correct Tile location.");
                            _passed = false;
                        }
                        break;

                    // After two misses the test switches to correct answers and starts the correct
                    // picks again from the first index.
                    case 1:
                        // The next drags use _correctWordIndex from its first entry, so the round
                        // can finish with correct matches.
                        answerCorrect = true;
                        _correctWordClickCount = 0;
                        break;

                    case 2:
                        // Interaction 2 carries out the drags with the new correct-answer choice.
                        WalkTileWordToLandingLocation();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(WordATron.WordATron.MatchingGameFirstCorrectStateIndex)]
        public void MatchingGameFirstCorrect()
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
                    base.MatchingGameFirstCorrect();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                        //AUTOMATION SETUP
                    case 0:
                        // Interactions 0 to 3 are each verified, matching the four Flow entries
                        // registered for this state.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 1:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 2:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 3:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // Interactions 4 and 5 both continue a drag, since a drag spans several
                    // frames.
                    case 4:
                    case 5:
                        // Each call either starts the next correct drag or moves the pointer one
                        // step, releasing on arrival.
                        WalkTileWordToLandingLocation();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(WordATron.WordATron.MatchingGameDoneStateIndex)]
        public void MatchingGameDone()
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
                    base.MatchingGameDone();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                        //AUTOMATION SETUP
                    case 0:
                        // Registered in every mode, after the matching game ends.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Resets the mode-based answer choice, because MatchingGameSecondIncorrect
                        // switched it to correct.
                        if (_automation.TestMode == TestModes.Correct ||
                            _automation.TestMode == TestModes.DetailedTestCases)
                        {
                            answerCorrect = true;
                        }
                        else if (_automation.TestMode == TestModes.Incorrect)
                        {
                            answerCorrect = false;
                        }
                        break;

                    case 2:
                        // Interaction 2 presses the sentence title, which leads back toward
                        // PutWordInSentence.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _logger.Info("***** Releasing mouse button for Sentence Click *****");
                            _automation.Controller.ReleaseMouseButton(0, true);
                        }
                        else
                        {
                            _automation.Controller.ClickOnSprite(test_sentenceTitleOnBtn, true);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(WordATron.WordATron.MatchingGameShowoffStateIndex)]
        public void MatchingGameShowoff()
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
                    base.MatchingGameShowoff();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                        //AUTOMATION SETUP
                    case 0:
                        // Registered in every mode.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 4:
                        // Interaction 4 presses the active sentence title and releases it on the
                        // next call.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _logger.Info("***** Releasing mouse button for Sentence Click *****");
                            _automation.Controller.ReleaseMouseButton(0, true);
                        }
                        else
                        {
                            _automation.Controller.ClickOnSprite(test_sentenceTitleActiveBtn, true);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(WordATron.WordATron.MoreWordsStateIndex)]
        public void MoreWords()
        {
            // MoreWords has no automation steps; EmptyAutomationState receives the base handler
            // with the current state and interaction.
            _automation.EmptyAutomationState((Action)base.MoreWords, StateManager.State, StateManager.Interaction);
        }

        [State(WordATron.WordATron.GameOverStateIndex)]
        public void GameOver()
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
                    base.GameOver();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    //AUTOMATION SETUP
                    case 0:
                        // Registered in every mode, so reaching the end state is itself checked.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // The first call verifies the whole flow and posts the result once; later
                    // calls only move the activity on.
                    case 2:
                        if (!posted)
                        {
                            // The accumulated result goes to VerifyFlowAtEnd, and its return value
                            // becomes the result that is posted.
                            _passed = _automation.VerifyFlowAtEnd(_passed);

                            posted = true;
                            _logger.Info("Automation PostFinalResult - _passed = (" + _passed + ")");
                            // Posted once; on every later call at this interaction the else branch
                            // moves the activity on.
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            // AutomationLetsGo is also what RewardScreenState calls to leave the
                            // activity.
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(WordATron.WordATron.DefinitionShowoffStateIndex)]
        public void DefinitionShowoff()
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
                    base.DefinitionShowoff();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                        //AUTOMATION SETUP
                    case 0:
                        // Registered in every mode.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 4:
                        // Clicks the matching title once and releases it; the flag keeps it from
                        // repeating.
                        if (!_clickedMatchingAgain)
                        {
                            // Press first; the next call, with the click in progress, sets the
                            // flag and releases.
                            if (!_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ClickOnSprite(test_matchingTitleActiveBtn, true);
                            }
                            else
                            {
                                // The flag is never cleared, so later passes through interaction 4
                                // press nothing.
                                _clickedMatchingAgain = true;
                                _started = _dateTime.Now;
                                _automation.Controller.ReleaseMouseButton(0, true);
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(WordATron.WordATron.WordTranslationStateIndex)]
        public void WordTranslation()
        {
            // WordTranslation needs no input; EmptyAutomationState receives the base handler with
            // the current state and interaction.
            _automation.EmptyAutomationState((Action)base.WordTranslation, StateManager.State, StateManager.Interaction);
        }

        [State(RewardScreenStateNumber)]
        public void RewardScreenState()
        {
            // The reward screen has no VerifyFlow check because no Flow entry is registered for
            // it.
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
                    // The base reward screen runs first, as in the other handlers, before the exit
                    // at interaction 43.
                    base.RewardScreenState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    // Interaction 43 of the reward screen is where automation leaves the activity.
                    case 43:
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// btnPosition is 1 for definition, 2 for matching and 3 for sentence; any other value
        /// checks nothing. A button passes if it is highlighted or flashing.
        /// </summary>
        public void TestForCorrectButtonHighlighted(int btnPosition)
        {
            if (btnPosition == 1)
            {
                // The button fails only when it is neither highlighted nor flashing; either one is
                // enough to pass.
                if (!test_definitionTitleOnBtn.IsHighlighted && !test_definitionTitleOnBtn.IsFlashing)
                {
                    _logger.Error(
                        "**AUTOMATION TEST FAILED** - (definition) Title Button is NOT highlighted Or flashing and should be!");
                    _passed = false;
                }
            }
            else if (btnPosition == 2)
            {
                if (!test_matchingTitleOnBtn.IsHighlighted && !test_matchingTitleOnBtn.IsFlashing)
                {
                    _logger.Error(
                        "**AUTOMATION TEST FAILED** - (matching) Title Button is NOT highlighted Or flashing and should be!");
                    _passed = false;
                }
            }
            else if (btnPosition == 3)
            {
                if (!test_sentenceTitleOnBtn.IsHighlighted && !test_sentenceTitleOnBtn.IsFlashing)
                {
                    _logger.Error(
                        "**AUTOMATION TEST FAILED** - (sentence) Title Button is NOT highlighted Or flashing and should be!");
                    _passed = false;
                }
            }
        }

        /// <summary>
        /// Drives one drag per call, repeated each frame. With no button held it presses the next
        /// tile and chooses a target; while held it walks the pointer toward the target and
        /// releases on arrival. At most two correct and two incorrect tiles are ever pressed,
        /// because the click counts stop at 2.
        /// </summary>
        public void WalkTileWordToLandingLocation()
        {
            // No button held means the previous drag is finished, so this call starts a new one
            // instead of moving the pointer.
            if (!_automation.Controller.IsProcessingClick)
            {
                // Indexing _correctWordIndex needs at least _correctWordClickCount + 1 entries,
                // which the list built in MatchingGame interaction 3 must supply.
                if (answerCorrect && _correctWordClickCount < 2)
                {
                    _logger.Info("***** Initial Click on Correct Tile Word ***** _correctWordIndex (" +
                                 _correctWordIndex[_correctWordClickCount] + ")");
                    _automation.Controller.ClickOnSprite(
                        test_matchingTiles[_correctWordIndex[_correctWordClickCount]], true);

                    // The drag starts at the pressed tile's midpoint, so WalkToPoint moves from
                    // where the press landed.
                    _BeginPoint = test_matchingTiles[_correctWordIndex[_correctWordClickCount]].GetMidPoint();
                    // Trace: with _correctWordIndex of [1, 3], the first drag uses tile 1 and the
                    // count becomes 1, the second uses tile 3 and the count becomes 2, and then no
                    // more correct presses happen.
                    _correctWordClickCount++;
                    correctAnswerExpected = true;
                }
                else if (!answerCorrect && _incorrectWordClickCount < 2)
                {
                    _logger.Info("***** Initial Click on InCorrect Tile Word ***** _inorrectWordIndex (" +
                                 _incorrectWordIndex[_incorrectWordClickCount] + ")");
                    _automation.Controller.ClickOnSprite(
                        test_matchingTiles[_incorrectWordIndex[_incorrectWordClickCount]], true);

                    _BeginPoint = test_matchingTiles[_incorrectWordIndex[_incorrectWordClickCount]].GetMidPoint();
                    // The wrong tile's list position is kept in the count, so
                    // MatchingGameFirstIncorrect can read back the tile just dropped.
                    _incorrectWordClickCount++;
                    correctAnswerExpected = false;
                }

                // The first highlight slot is filled before the second, so the end point moves to
                // the second slot once the first reports "filled". This flag is read as a bool and
                // throws if it holds anything else.
                if (!(bool) test_correctTileHi1.Vars["filled"])
                {
                    // This target is set even when both count limits are reached and no tile was
                    // pressed, so such a call only refreshes _EndPoint.
                    _EndPoint = test_correctTileHi1.GetMidPoint();
                }
                else
                {
                    _EndPoint = test_correctTileHi2.GetMidPoint();
                }
            }
            else
            {
                // The walk speed here is fixed at 10, unlike PutWordInSentence, which slows to 0.5
                // outside GUI mode.
                if (_automation.Controller.WalkToPoint(ref _BeginPoint, _EndPoint, 10, true))
                {
                    _logger.Info("@@@@ DEBUG @@@@ - MOUSE Release after WalkToPoint " + _EndPoint);
                    // Releasing drops the tile, and the next call with no held button starts the
                    // next drag or recomputes the target.
                    _automation.Controller.ReleaseMouseButton(0, true);
                }
            }
        }
    }
}
