/*
 * Runs the reading-comprehension activity under automated test. Each numbered state method hides
 * the base one, runs it, and then acts on StateManager.Interaction to perform one scripted step,
 * such as a mouse press or release, a check, or a result post. Clicks are spread over repeated
 * calls, so ClickWord and BookPages keep their step counters in fields and do one step per call;
 * states reset these counters at their interaction 0. The test mode decides which answer box is
 * clicked, and SetFlow registers in _automation.Flow one "state.0" key per state that the mode is
 * expected to visit. Checks clear _passed, which Reward_State posts once at the end; exceptions
 * instead clear _automation.Passed and set EndTest.
 */
using System.Collections.Generic;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Test_ComprendiendoLaLectura
{
    /// <summary>
    /// Modes registered for this test; the state methods treat each plain mode and its "2" variant
    /// alike when choosing what to click and what to check.
    /// </summary>
    [AutomationModeAttribute(TestModes.AllIncorrect2, false)]
    [AutomationModeAttribute(TestModes.ClickFirstIncorrect2, 1, false)]
    [AutomationModeAttribute(TestModes.AllIncorrect, Language.Spanish, true)]
    [AutomationModeAttribute(TestModes.ClickFirstIncorrect, Language.Spanish, true)]
    [AutomationModeAttribute(TestModes.AllCorrect, Language.Spanish, true)]
    [AutomationModeAttribute(TestModes.AllCorrect2, false)]

    [AutomationActivityTest()]
    public class Test_ComprendiendoLaLectura : Imagine.Activities.ComprendiendoLaLectura.ComprendiendoLaLectura
    {
        /// <summary>
        /// Drives the mouse, holds the test mode, the Flow table and the final-result calls used by
        /// every state method.
        /// </summary>
        private readonly IAutomation _automation;
        private readonly ILogger _logger;

        /// <summary>
        /// Starts at -1 so nothing matches a switch case until a state method stores the current
        /// interaction.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Set only after Reward_State has finished all its result steps; from then on interaction
        /// 5 of Reward_State just calls AutomationLetsGo.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Starts true and is cleared by any failed check in any question. It is passed through
        /// VerifyFlowAtEnd and then posted as the final result.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Gates the verbose "@@@@ DEBUG @@@@" logging only; no click or check depends on it.
        /// </summary>
        private bool _debug;
        /// <summary>
        /// Indices into test_targetBoxes, set to 0, 1 and 2 at the start of each question. The test
        /// treats box 0 as the right answer and boxes 1 and 2 as wrong ones.
        /// </summary>
        private int _correctIndexValue;
        private int _firstIncorrectIndexValue;
        private int _secondIncorrectIndexValue;
        /// <summary>
        /// Step counter for ClickWord, from 0 to 4; it must be reset to 0 before each new answer
        /// click or ClickWord does nothing.
        /// </summary>
        private int _switchClickWord;
        /// <summary>
        /// Index into test_bookPages of the page BookPages is working on; it is advanced by the
        /// right arrow and, after the next-to-last page, by ClickToMaximizeBookPage.
        /// </summary>
        private int _pageToUse;
        /// <summary>
        /// Step counter for BookPages. The value 999, set by ClickOnUpArrowSprite, matches no case,
        /// so BookPages does nothing until ClickOnDownArrowSprite sets it back to 0.
        /// </summary>
        private int _switchBookPages;
        /// <summary>
        /// True after an arrow or page click has been released and false right after a right or
        /// left arrow press. BookPages cases 7 and 8 use it to finish a pressed click before
        /// deciding the next move.
        /// </summary>
        private bool _mouseReleased;
        /// <summary>
        /// Set in BookPages case 5 and cleared only at the start of a question; while true, every
        /// maximize press moves _pageToUse one page further.
        /// </summary>
        private bool _nextToLastPageComplete;
        /// <summary>
        /// Set by VerifyMin once _pageToUse equals test_numPages; BookPages then leaves the page
        /// loop for case 8.
        /// </summary>
        private bool _lastPageComplete;
        /// <summary>
        /// Set just before the correct box is clicked after two misses, so Correct_State can accept
        /// a correct answer in AllIncorrect modes.
        /// </summary>
        private bool _forcedCorrect;
        /// <summary>
        /// Holds the automation Script dictionary taken at interaction 0 of Intro_State.
        /// </summary>
        private Dictionary<string, object> _listScriptString;

        /// <summary>
        /// _automation must be assigned before SetFlow runs, because SetFlow reads its TestMode and
        /// adds to its Flow.
        /// </summary>
        public Test_ComprendiendoLaLectura(ActivityDependencies dependencies, IAutomation auto, ISpanishRewardScreenFactory spanishRewardScreen, IProgressDotsFactory progressDots) : base(dependencies, spanishRewardScreen, progressDots)
        {
            _automation = auto;
            _logger = dependencies.Logger;

            _automation.SetupAutomation(this, true);
            SetFlow();
        }

        /// <summary>
        /// Every state method follows the same pattern. If the automation asks to end, it calls
        /// LetsGo and skips the rest. Otherwise it records the interaction, runs the base state
        /// guarded separately, and then performs the scripted step for that interaction.
        /// </summary>
        [StateAttribute(1)]
        public new void Intro_State()
        {
            // Ending here skips both the base state code and the script step for this call.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                // Exceptions from the product's own state code are logged as product failures and
                // end the test. Execution still continues to the switch below for this call.
                try
                {
                    base.Intro_State();
                }
                catch (System.Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);

                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // The bit test keeps the script only when the Experimental flag is absent
                        // from TestType, whatever other flags are set.
                        if (_automation.Script != null && ((_automation.TestType & TestType.Experimental) != TestType.Experimental))
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL", false);

                            _listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL", false);
                        }
                        break;
                }
            }
            catch (System.Exception e)
            {
                // Errors raised by the test's own steps, rather than the product, land here and
                // also fail and end the test.
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);

                _automation.Passed = false;
                _automation.EndTest = true;
            }

        }

        /// <summary>
        /// Sets up each question at interaction 0, then answers it at interaction 7 by calling
        /// ClickWord once per call.
        /// </summary>
        [StateAttribute(2)]
        public new void Question_State()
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
                    base.Question_State();
                }
                catch (System.Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);

                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        if (_debug)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ Current question = " + test_currQuestion, false);
                            _logger.Info("@@@@ DEBUG @@@@ Setting correct, incorrect index values and resetting _switchClickWord case counter to 0.", false);
                        }

                        // The indices are fixed for every question; only _switchClickWord and the
                        // per-question flags below carry real state between questions.
                        _correctIndexValue = 0;
                        _firstIncorrectIndexValue = 1;
                        _secondIncorrectIndexValue = 2;
                        _switchClickWord = 0;

                        // Clearing these flags keeps a forced correct answer or page progress from
                        // one question from leaking into the next.
                        _forcedCorrect = false;
                        _nextToLastPageComplete = false;
                        _lastPageComplete = false;

                        break;

                    // Each call at interaction 7 does one ClickWord step; four calls press the
                    // chosen box, release, press Done and release.
                    case 7:

                        // The mode checks are separate ifs, but a single TestMode matches at most
                        // one of them.
                        if (_automation.TestMode == TestModes.AllCorrect || _automation.TestMode == TestModes.AllCorrect2)
                        {
                            ClickWord(_correctIndexValue);
                        }
                        if (_automation.TestMode == TestModes.AllIncorrect || _automation.TestMode == TestModes.AllIncorrect2)
                        {
                            ClickWord(_firstIncorrectIndexValue);
                        }
                        if (_automation.TestMode == TestModes.ClickFirstIncorrect || _automation.TestMode == TestModes.ClickFirstIncorrect2)
                        {
                            ClickWord(_firstIncorrectIndexValue);
                        }
                        // The data-driven mode reads the expected outcome for this question number
                        // from the automation and answers right or wrong to match it.
                        if (_automation.TestMode == TestModes.DataDrivenAllOrNothing)
                        {
                            if (_automation.GetAnswer(test_currQuestion.ToString()))
                            {
                                ClickWord(_correctIndexValue);
                            }
                            else
                            {
                                ClickWord(_firstIncorrectIndexValue);

                                // A wrong answer leads through first incorrect, review, page
                                // moves, try again and second incorrect, so states 4 to 8 are
                                // added to Flow here. They are not added in SetFlow, which
                                // registers only 1, 2, 3 and 9 for this mode. Each add is guarded
                                // because this branch runs on every click step and for every
                                // question.
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 4)))
                                    _automation.Flow.Add(string.Format("{0}.0", 4), false);
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 5)))
                                    _automation.Flow.Add(string.Format("{0}.0", 5), false);
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 6)))
                                    _automation.Flow.Add(string.Format("{0}.0", 6), false);
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 7)))
                                    _automation.Flow.Add(string.Format("{0}.0", 7), false);
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 8)))
                                    _automation.Flow.Add(string.Format("{0}.0", 8), false);
                            }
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
        /// Fails the run at its interaction 0 when an AllIncorrect mode reaches a correct answer in
        /// any way other than the forced one.
        /// </summary>
        [StateAttribute(3)]
        public new void Correct_State()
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
                    base.Correct_State();
                }
                catch (System.Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);

                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // In AllIncorrect modes the only expected path here is the correct click
                        // after two misses, which sets _forcedCorrect in SecondIncorrect_State.
                        if (_automation.TestMode == TestModes.AllIncorrect || _automation.TestMode == TestModes.AllIncorrect2)
                        {
                            // Do not allow correct answer if all_incorrect test is set
                            if (!_forcedCorrect)
                            {
                                _logger.Error("Test failure. In AllIncorrect mode and answered a question correctly without being forced to the correct answer after missing twice. Dataset: (" + DataSet + ") -- Test question: (" + test_currQuestion + ")");
                                _passed = false;
                            }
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
        /// Checks that AllCorrect modes never get here, then at interaction 5 scrolls the story
        /// pane with the top arrow.
        /// </summary>
        [StateAttribute(4)]
        public new void FirstIncorrect_State()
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
                    base.FirstIncorrect_State();
                }
                catch (System.Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);

                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (_automation.TestMode == TestModes.AllCorrect || _automation.TestMode == TestModes.AllCorrect2)
                        {
                            // Do not allow incorrect answer if all_correct test is set
                            _logger.Error("Test failure. In AllCorrect mode and answered a question incorrectly. Dataset: (" + DataSet + ") -- Test question: (" + test_currQuestion + ")");
                            _passed = false;
                        }
                        // Clears the click counter so the next ClickWord sequence, in
                        // TryAgain_State, starts again from the press on a box.
                        _switchClickWord = 0;
                        break;

                    case 5:

                        if (_debug)
                        {
                            _logger.Info("@@@@ DEBUG @@@@  In First Incorrect **********", false);
                        }
                        // Called on successive interaction-5 calls. The first call presses the
                        // arrow and a later call releases it, which also primes BookPages at step
                        // 0.
                        ClickOnDownArrowSprite();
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
        /// At interaction 5 it drives one BookPages step per call, stepping through the story
        /// pages.
        /// </summary>
        [StateAttribute(5)]
        public new void Review_State()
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
                    base.Review_State();
                }
                catch (System.Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);

                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 5:

                        if (_debug)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ State 5 -- Case 5", false);
                            _logger.Info("@@@@ DEBUG @@@@ _switchBookPages = " + _switchBookPages, false);
                        }

                        // BookPages continues from wherever _switchBookPages was left, including
                        // by MovePage_State.
                        BookPages();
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
        /// Shares the BookPages step machine with Review_State, advancing it at interaction 2
        /// instead of 5.
        /// </summary>
        [StateAttribute(6)]
        public new void MovePage_State()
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
                    base.MovePage_State();
                }
                catch (System.Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);

                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 2:

                        if (_debug)
                        {
                            // The log text repeats the Review_State wording although this is state
                            // 6, interaction 2.
                            _logger.Info("@@@@ DEBUG @@@@ State 5 -- Case 5", false);
                            _logger.Info("@@@@ DEBUG @@@@ _switchBookPages = " + _switchBookPages, false);
                        }
                        BookPages();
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
        /// Gives the second answer after a first miss, at interaction 3, once the click counter has
        /// been reset at interaction 0.
        /// </summary>
        [StateAttribute(7)]
        public new void TryAgain_State()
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
                    base.TryAgain_State();
                }
                catch (System.Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);

                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Resets ClickWord so the second answer starts with a fresh press on a
                        // box.
                        _switchClickWord = 0;
                        break;

                    case 3:
                        // AllIncorrect misses a second time, leading to SecondIncorrect_State.
                        // ClickFirstIncorrect answers correctly now, which is why SetFlow leaves
                        // state 8 out for that mode.
                        if (_automation.TestMode == TestModes.AllIncorrect || _automation.TestMode == TestModes.AllIncorrect2)
                        {
                            ClickWord(_secondIncorrectIndexValue);
                        }
                        if (_automation.TestMode == TestModes.ClickFirstIncorrect || _automation.TestMode == TestModes.ClickFirstIncorrect2)
                        {
                            ClickWord(_correctIndexValue);
                        }
                        if (_automation.TestMode == TestModes.DataDrivenAllOrNothing)
                        {
                            // An expected-correct question should have been answered right in
                            // Question_State. Reaching try-again therefore means a wrong box was
                            // clicked, and the run is marked failed.
                            if (_automation.GetAnswer(test_currQuestion.ToString()))
                            {
                                _logger.Error("Test mode is DataDriven and answer set to correct and we have selected an incorrect answer. In State 7 - Try Again.");
                                _passed = false;
                            }
                            else
                            {
                                // A scripted-wrong question misses again, so state 8 must be in
                                // Flow; the other states were added when the first wrong answer
                                // was given.
                                ClickWord(_secondIncorrectIndexValue);

                                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 8)))
                                    _automation.Flow.Add(string.Format("{0}.0", 8), false);
                            }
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
        /// After two misses, at interaction 4, it flags the correct answer as forced and clicks it,
        /// so Correct_State accepts it even in AllIncorrect modes.
        /// </summary>
        [StateAttribute(8)]
        public new void SecondIncorrect_State()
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
                    base.SecondIncorrect_State();
                }
                catch (System.Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);

                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Resets ClickWord so the forced correct answer starts with a fresh press
                        // on a box.
                        _switchClickWord = 0;
                        break;

                    case 4:
                        // Set before every ClickWord step, so the flag is already true when the
                        // product later enters Correct_State.
                        _forcedCorrect = true;
                        ClickWord(_correctIndexValue);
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
        /// Finishes the run at interaction 5, doing one result step per call, and then repeatedly
        /// hands control to AutomationLetsGo.
        /// </summary>
        [StateAttribute(9)]
        public new void Reward_State()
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
                    base.Reward_State();
                }
                catch (System.Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);

                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 5:
                        // _automation.State is stepped 0 to 3 over four calls: it checks Flow and
                        // folds the result into _passed, logs, posts the result, then sets
                        // _posted. For example, a run whose flow check fails posts false even if
                        // every answer check passed.
                        if (!_posted)
                        {
                            switch (_automation.State)
                            {
                                case 0:
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                    _automation.State++;
                                    break;

                                case 1:
                                    _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet, false);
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
                            // This kicks off the next level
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

        /// <summary>
        /// Performs one step of a four-step answer per call, chosen by _switchClickWord: 0 presses
        /// the target box, 1 releases, 2 presses Done, 3 releases. From 4 on no case matches, so
        /// extra calls do nothing until a state resets the counter to 0.
        /// </summary>
        private void ClickWord(int indexValue)
        {
            switch (_switchClickWord)
            {
                case 0:
                    if (_debug)
                    {
                        _logger.Info("@@@@ DEBUG @@@@ ClickWord() -- CASE 0 -- Clicking word", false);
                    }

                    // indexValue must be a valid index into test_targetBoxes; the callers only
                    // pass 0, 1 or 2.
                    _automation.Controller.ClickOnSprite(test_targetBoxes[indexValue]);

                    _switchClickWord++;
                    break;

                case 1:
                    if (_debug)
                    {
                        _logger.Info("@@@@ DEBUG @@@@ ClickWord() -- CASE 1 -- Releasing mouse", false);
                    }

                    // A release is a separate step from the press, so the controller sees a full
                    // click across two calls.
                    _automation.Controller.ReleaseMouseButton(0, false);

                    _switchClickWord++;
                    break;

                case 2:

                    _automation.Controller.ClickOnSprite(test_doneButton);
                    _switchClickWord++;
                    break;

                case 3:
                    _automation.Controller.ReleaseMouseButton(0, false);
                    _switchClickWord++;
                    break;

            }

        }

        /// <summary>
        /// Needs two calls: without a click in progress it presses test_topArrow, and once a click
        /// is in progress it releases it. The release also sets _switchBookPages to 0, so BookPages
        /// begins its page loop from the start.
        /// </summary>
        private void ClickOnDownArrowSprite()
        {
            if (_debug)
            {
                _logger.Info("@@@@ DEBUG @@@@ Clicking on top arrow to move story pane down", false);
            }
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton(0, true);
                _mouseReleased = true;
                _switchBookPages = 0;
            }
            else
            {
                _automation.Controller.ClickOnSprite(test_topArrow);
            }
        }

        /// <summary>
        /// Needs two calls: the first presses test_bottomArrow and the one that releases sets
        /// _switchBookPages to 999. That value matches no BookPages case, so the page walk stops.
        /// </summary>
        private void ClickOnUpArrowSprite()
        {
            if (_debug)
            {
                _logger.Info("@@@@ DEBUG @@@@ Clicking on bottom arrow to move story pane up **********", false);
            }
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton(0, true);
                _switchBookPages = 999;
            }
            else
            {
                _automation.Controller.ClickOnSprite(test_bottomArrow);
            }
        }

        /// <summary>
        /// Releases a pending click if there is one. Otherwise it presses the current page, first
        /// moving _pageToUse one further when the next-to-last page is done. For example, with
        /// test_numPages 3 the right arrow stops at _pageToUse 2, and this increment is what brings
        /// it to 3 so VerifyMin can mark the last page complete.
        /// </summary>
        private void ClickToMaximizeBookPage()
        {
            if (_debug)
            {
                _logger.Info("@@@@ DEBUG @@@@ clickToMaximizeBookPage", false);
            }

            if (_automation.Controller.IsProcessingClick)
            {
                if (_debug)
                {
                    _logger.Info("@@@@ DEBUG @@@@ clickToMaximizeBookPage -- released mouse click", false);
                };
                _automation.Controller.ReleaseMouseButton(0, true);
                _mouseReleased = true;
            }
            else
            {

                if (_debug)
                {
                    _logger.Info("@@@@ DEBUG @@@@ BEFORE CHECK TO SEE IF NEXT TO LAST PAGE ", false);
                    _logger.Info("@@@@ DEBUG @@@@ Current Book Page: " + TestCurrPageMinimized, false);
                    _logger.Info("@@@@ DEBUG @@@@ _pageToUse: " + _pageToUse, false);
                }
                // The increment happens on every press while the flag is set, not only once.
                if (_nextToLastPageComplete)
                {
                    _pageToUse++;
                }

                if (_debug)
                {
                    _logger.Info("@@@@ DEBUG @@@@ ADJUSTED VALUE IF NEXT TO LAST PAGE", false);
                    _logger.Info("@@@@ DEBUG @@@@ Current Book Page: " + TestCurrPageMinimized, false);
                    _logger.Info("@@@@ DEBUG @@@@ _pageToUse: " + _pageToUse, false);
                }

                // _pageToUse must stay below test_bookPages.Count or this index is out of range.
                _automation.Controller.ClickOnSprite(test_bookPages[_pageToUse]);
            }
        }

        /// <summary>
        /// Releases a pending click if there is one; otherwise it presses the same page again,
        /// which BookPages then checks as minimized.
        /// </summary>
        private void ClickToMinimizeBookPage()
        {
            if (_debug)
            {
                _logger.Info("@@@@ DEBUG @@@@ clickToMinimizeBookPage", false);
            }

            if (_automation.Controller.IsProcessingClick)
            {
                if (_debug)
                {
                    _logger.Info("@@@@ DEBUG @@@@ clickToMinimizeBookPage -- released mouse click", false);
                };
                _automation.Controller.ReleaseMouseButton(0, true);
                _mouseReleased = true;
            }
            else
            {
                _automation.Controller.ClickOnSprite(test_bookPages[_pageToUse]);
            }
        }

        /// <summary>
        /// Two calls make one arrow click. The press clears _mouseReleased so BookPages case 7
        /// comes back here even past the last page. The release sets _mouseReleased, moves to the
        /// next page index and restarts the page loop at step 1.
        /// </summary>
        private void ClickRightArrow()
        {
            if (_automation.Controller.IsProcessingClick)
            {
                if (_debug)
                {
                    _logger.Info("@@@@ DEBUG @@@@ Releasing right arrow", false);
                }
                _automation.Controller.ReleaseMouseButton(0, true);
                _mouseReleased = true;
                _switchBookPages = 1;
                _pageToUse++;
            }
            else
            {
                if (_debug)
                {
                    _logger.Info("@@@@ DEBUG @@@@ Clicking right arrow", false);
                }
                _automation.Controller.ClickOnSprite(test_rightArrow);
                _mouseReleased = false;
            }
        }

        /// <summary>
        /// Like ClickRightArrow but changes no page index or step; BookPages case 8 keeps calling
        /// it until the minimized view reports page 0.
        /// </summary>
        private void ClickLeftArrow()
        {
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton(0, true);
                _mouseReleased = true;
            }
            else
            {
                if (_debug)
                {
                    _logger.Info("@@@@ DEBUG @@@@ Clicking left arrow", false);
                }
                _automation.Controller.ClickOnSprite(test_leftArrow);
                _mouseReleased = false;

            }
        }

        /// <summary>
        /// Records a failure, without stopping, if the product does not report the book maximized
        /// after a page press.
        /// </summary>
        private void VerifyMax()
        {
            if (_debug)
            {
                _logger.Info("@@@@ DEBUG @@@@ Verify page has been maximized", false);
                _logger.Info("@@@@ DEBUG @@@@ IsMaximized = " + test_isMaximized, false);
            }

            if (test_isMaximized == false)
            {
                _logger.Error("Book was not maximized when clicking on page " + _pageToUse + " --- Dataset: " + DataSet);
                _passed = false;
            }
        }

        /// <summary>
        /// Records a failure if the book is still maximized. It also marks the last page done once
        /// _pageToUse has reached test_numPages, one past the last index the right arrow reaches.
        /// </summary>
        private void VerifyMin()
        {
            if (_debug)
            {
                _logger.Info("@@@@ DEBUG @@@@ Verify page has been minimized", false);
                _logger.Info("@@@@ DEBUG @@@@ IsMaximized = " + test_isMaximized, false);
            }

            if (test_isMaximized == true)
            {
                _logger.Error("Book was not minimized when clicking on page " + _pageToUse + " --- Dataset: " + DataSet);
                _passed = false;
            }

            if (_pageToUse == test_numPages)
            {
                _lastPageComplete = true;
            }
        }

        /// <summary>
        /// Walks the story pages one step per call by _switchBookPages. Step 0 waits for any held
        /// click and starts at page 0, and steps 1 to 3 press a page, release and check it is
        /// maximized. Steps 4 to 6 press again, release and check it is minimized, and step 7 moves
        /// right or ends the loop. Step 8 goes back left to page 0 and finishes with the up arrow.
        /// </summary>
        private void BookPages()
        {
            switch (_switchBookPages)
            {
                case 0:
                    if (_debug)
                    {
                        _logger.Info("@@@@ DEBUG @@@@@@@@@@@@@@@@@@@@@@@@@@@@ Test Question Number: " + test_currQuestion + @" @@@@@@@@@@@@@@@@@@@@@@@@@@@@ DEBUG @@@@", false);
                        _logger.Info("@@@@ DEBUG @@@@ CASE 0 of bookPages()", false);
                    }
                    // Stays at step 0 until no click is in progress, so the arrow click from
                    // FirstIncorrect_State is fully released first.
                    if (_automation.Controller.IsProcessingClick)
                    {
                        _automation.Controller.ReleaseMouseButton(0, true);
                    }
                    else
                    {
                        _switchBookPages = 1;
                        _pageToUse = 0;
                    }
                    break;

                case 1:
                    // This logging is not gated by _debug and runs whenever the minimized view
                    // reports page 10.
                    if (TestCurrPageMinimized == 10)
                    {
                        _logger.Info("@@@@ DEBUG @@@@ CASE 1 -- Current Book Page: " + TestCurrPageMinimized, false);
                        _logger.Info("@@@@ DEBUG @@@@ CASE 1 -- _pageToUse: " + _pageToUse, false);
                        _logger.Info("@@@@ DEBUG @@@@ CASE 1 -- test_bookPages.Count: " + test_bookPages.Count, false);
                        _logger.Info("bp", false);
                    }


                    if (_debug)
                    {
                        _logger.Info("@@@@ DEBUG @@@@ CASE 1 -- of bookPages()", false);
                        _logger.Info("@@@@ DEBUG @@@@ CASE 1 -- Current Book Page: " + TestCurrPageMinimized, false);
                        _logger.Info("@@@@ DEBUG @@@@ CASE 1 -- _pageToUse: " + _pageToUse, false);
                    }

                    // The step advances right after this call, so the matching release is done in
                    // step 2 whether or not the press registered.
                    ClickToMaximizeBookPage();
                    _switchBookPages = 2;
                    break;

                case 2:
                    if (_automation.Controller.IsProcessingClick)
                    {
                        if (_debug)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ CASE 2 --  of bookPages() -- released mouse click", false);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 2 -- Current Book Page: " + TestCurrPageMinimized, false);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 2 -- _pageToUse: " + _pageToUse, false);
                        }
                        _automation.Controller.ReleaseMouseButton(0, true);
                    }

                    // Advances even when no click was pending, so a missed press still goes on to
                    // VerifyMax and fails there.
                    _switchBookPages = 3;
                    break;

                case 3:

                    if (_debug)
                    {
                        _logger.Info("@@@@ DEBUG @@@@ CASE 3 -- bookPages()", false);
                        _logger.Info("@@@@ DEBUG @@@@ CASE 3 -- Verify page was maximized ", false);
                    }
                    VerifyMax();

                    _switchBookPages = 4;
                    break;

                case 4:

                    if (_debug)
                    {
                        _logger.Info("@@@@ DEBUG @@@@ CASE 4 -- bookPages()", false);
                        _logger.Info("@@@@ DEBUG @@@@ CASE 4 -- Current Book Page: " + TestCurrPageMaximized, false);
                        _logger.Info("@@@@ DEBUG @@@@ CASE 4 -- _pageToUse: " + _pageToUse, false);
                    }

                    ClickToMinimizeBookPage();
                    _switchBookPages = 5;
                    break;

                case 5:

                    if (_automation.Controller.IsProcessingClick)
                    {
                        if (_debug)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ CASE 5 -- of bookPages() -- released mouse click", false);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 5 -- Current Book Page: " + TestCurrPageMaximized, false);
                            _logger.Info("@@@@ DEBUG @@@@ CASE 5 -- _pageToUse: " + _pageToUse, false);
                        }
                        // After the release, the page index reported by the maximized view is
                        // compared with Count minus 2. For example, with 5 book pages, page 3 sets
                        // _nextToLastPageComplete.
                        _automation.Controller.ReleaseMouseButton(0, true);

                        // Check to see if next page is the last test page
                        if (TestCurrPageMaximized == (test_bookPages.Count - 2))
                        {
                            _nextToLastPageComplete = true;
                        }
                    }
                    _switchBookPages = 6;
                    break;

                case 6:
                    if (_debug)
                    {
                        _logger.Info("@@@@ DEBUG @@@@ CASE 6 -- of bookPages()", false);
                        _logger.Info("@@@@ DEBUG @@@@ CASE 6 -- Verify page was minimized ", false);
                    }

                    VerifyMin();

                    // Move to next page
                    _switchBookPages = 7;
                    // VerifyMin has already updated _lastPageComplete, which step 7 reads.
                    break;

                case 7:
                    if (_debug)
                    {
                        _logger.Info("@@@@ DEBUG @@@@ CASE 7 -- of bookPages()", false);

                        _logger.Info("@@@@ DEBUG @@@@ CASE 7 -- Current Book Page: " + TestCurrPageMinimized, false);
                        _logger.Info("@@@@ DEBUG @@@@ CASE 7 -- _pageToUse: " + _pageToUse, false);
                        _logger.Info("@@@@ DEBUG @@@@ CASE 7 -- Move to next page if _pageToUse (" + _pageToUse + ") < test_numPages (" + test_numPages + ") || _mouseReleased == false (" + _mouseReleased + ")", false);
                    }

                    // A pending right-arrow press (_mouseReleased false) must be released here
                    // even when the page limit is reached. Otherwise the release would never
                    // happen and _pageToUse would not advance.
                    if (_pageToUse < (test_numPages - 1) || _mouseReleased == false)
                    {

                        ClickRightArrow();
                    }
                    else
                    {
                        // Past the last arrow-reachable page, the loop goes back to step 1 until
                        // VerifyMin reports the last page; then it goes to step 8.
                        if (_lastPageComplete == false)
                        {
                            _switchBookPages = 1;
                        }
                        else
                        {
                            _switchBookPages = 8;
                        }

                    }
                    break;

                case 8:
                    if (_debug)
                    {
                        _logger.Info("@@@@ DEBUG @@@@ CASE 8 -- of bookPages()", false);
                        _logger.Info("@@@@ DEBUG @@@@ CASE 8 -- test_currPage = " + TestCurrPageMinimized, false);
                    }

                    // Keeps clicking left until the minimized view shows page 0 and the last
                    // left-arrow press has been released, then scrolls the pane with the up arrow.
                    if (TestCurrPageMinimized != 0 || _mouseReleased == false)
                    {

                        ClickLeftArrow();
                    }
                    else
                    {

                        ClickOnUpArrowSprite();
                    }

                    break;
            }
        }

        /// <summary>
        /// Registers, per mode, the states a run should visit, keyed "state.0"; the value false is
        /// given for each. AllCorrect expects 1, 2, 3 and 9. AllIncorrect expects 1 to 9, and
        /// ClickFirstIncorrect expects all but 8, since its second answer is correct. The
        /// data-driven mode starts with 1, 2, 3 and 9, and Question_State and TryAgain_State add
        /// the rest when an answer is scripted wrong.
        /// </summary>
        private void SetFlow()
        {
            if (_automation.TestMode == TestModes.AllCorrect || _automation.TestMode == TestModes.AllCorrect2)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 3), false);
                _automation.Flow.Add(string.Format("{0}.0", 9), false);
            }
            if (_automation.TestMode == TestModes.AllIncorrect || _automation.TestMode == TestModes.AllIncorrect2)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 3), false);
                _automation.Flow.Add(string.Format("{0}.0", 4), false);
                _automation.Flow.Add(string.Format("{0}.0", 5), false);
                _automation.Flow.Add(string.Format("{0}.0", 6), false);
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
                _automation.Flow.Add(string.Format("{0}.0", 8), false);
                _automation.Flow.Add(string.Format("{0}.0", 9), false);
            }
            if (_automation.TestMode == TestModes.ClickFirstIncorrect || _automation.TestMode == TestModes.ClickFirstIncorrect2)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 3), false);
                _automation.Flow.Add(string.Format("{0}.0", 4), false);
                _automation.Flow.Add(string.Format("{0}.0", 5), false);
                _automation.Flow.Add(string.Format("{0}.0", 6), false);
                _automation.Flow.Add(string.Format("{0}.0", 7), false);
                _automation.Flow.Add(string.Format("{0}.0", 9), false);
            }
            // Only the always-visited states are listed here, so a question scripted wrong must
            // add states 4 to 8 itself.
            if (_automation.TestMode == TestModes.DataDrivenAllOrNothing)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 3), false);
                _automation.Flow.Add(string.Format("{0}.0", 9), false);
            }
        }
    }
}
