/*
 * Drives the syllable activity through automated test runs by wrapping each of its state methods.
 * Every handler first checks whether the run should end, then calls the matching base-class state,
 * then acts on the interaction number it was entered with. In the choosing interactions a handler
 * picks the index of an answer sprite and records in _correctAnswerExpected whether that pick is
 * right; a later interaction drags that sprite to a blank, and the feedback state the product
 * enters next checks that flag. The test mode decides which states the constructor registers as
 * expected and whether each pick is correct or wrong. _automation.State is a step counter shared
 * by the drag helper and by the result posting in Reward_State, both of which begin at step 0.
 */
#define IMAGINE_AUTOMATION
#define IMAGINE_AUTOMATION_INTERACTIONTEST
#define IMAGINE_AUTOMATION_MOUSE
// PLEASE DON'T REMOVE THE ABOVE LINES (#define)

using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Espanol;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using System;
using System.Collections.Generic;
using Imagine.Interface.UI;
using Imagine.Interface.Sprites;

/// <summary>
/// PLEASE DON'T REMOVE THIS LINE AND ALWAYS PLACE ALL YOUR CODE IN ITS PROPER NAMESPACE
/// PLEASE DON'T FORGET TO EXTEND THE ACTIVITY CLASS
/// </summary>
namespace Imagine.Activities.Test_SilabasPicaPica
{
    /// <summary>
    /// Each attribute names a test mode this class is listed for; the constructor and the handlers
    /// branch on the same TestModes values, and a mode that matches none of their branches gets
    /// only the six common flow entries and is given wrong vowel answers from the first pick.
    /// </summary>
    [AutomationModeAttribute(TestModes.Mode1Incorrect, 3, Language.Spanish, true)]
    [AutomationModeAttribute(TestModes.Mode1MixedAnswers, 5, Language.Spanish, true)]
    [AutomationModeAttribute(TestModes.Mode8, 6, Language.Spanish, true)]
    [AutomationModeAttribute(TestModes.Mode1CorrectThenIncorrect, 4, Language.Spanish, true)]
    [AutomationActivityTest]
    [AutomationModeAttribute(TestModes.Mode1, Language.Spanish, true)]
    [AutomationModeAttribute(TestModes.Mode1SvaraRatt, Language.Spanish, true)]
    [AutomationModeAttribute(TestModes.Mode1SvaraRattSenFel, 1, Language.Spanish, true)]
    [AutomationModeAttribute(TestModes.Mode1Correct, 2, Language.Spanish, true)]
    [AutomationModeAttribute(TestModes.Mode2Variation1, 1, true)]
    [AutomationModeAttribute(TestModes.Mode9, 7, Language.Spanish, true)]
    [AutomationModeAttribute(TestModes.Mode10, 1, true)]
    public class Test_SilabasPicaPica : Imagine.Activities.SilabasPicaPica.SilabasPicaPica
    {
        /// <summary>
        /// Automation service from the constructor; it supplies the test mode, the expected-flow
        /// table, the shared step counter State, the end-of-run check and the controller that
        /// clicks and drags sprites.
        /// </summary>
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Only read in SelectAndDragLetterToBlank, where IsGUIMode picks the third argument passed
        /// to WalkToPoint.
        /// </summary>
        private readonly IAutomationDetector _automationDetector;
        /// <summary>
        /// Copied from StateManager.Interaction at handler entry, before the base state runs, so
        /// the switch acts on the interaction the handler was called for even if the base call
        /// moves StateManager on; the log lines read StateManager directly and may show a later
        /// value. Holds -1 until the first handler runs.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Verdict built up across the run: it starts true, only the feedback checks set it false,
        /// VerifyFlowAtEnd may replace it, and Reward_State posts it. Exceptions bypass it and
        /// write _automation.Passed instead.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Becomes true once the posting sequence in Reward_State reaches its last step; from then
        /// on each call at interaction 6 hands control back through AutomationLetsGo instead of
        /// posting again.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Prediction for the next feedback state: true after a correct sprite is chosen, false
        /// after a wrong one. Correct-feedback states fail the test when it is false and
        /// incorrect-feedback states fail it when it is true.
        /// </summary>
        private bool _correctAnswerExpected = true;
        /// <summary>
        /// Index in test_answers of the sprite whose text equals the vowel-phase syllable; if
        /// several match the last one wins, and if none match it keeps its earlier value, which
        /// starts at 0.
        /// </summary>
        private int _correctAnswer;
        /// <summary>
        /// Index of the sprite to drag next. The same field indexes test_answers during the vowel
        /// phase and test_assessmentAnswers during the assessment, so it must be set by a choosing
        /// interaction before the drag interaction of the same phase.
        /// </summary>
        private int _currentAnswer;
        /// <summary>
        /// Counts correct picks given in the special Mode1 variants; while it is below DataSet
        /// those modes answer correctly, after that wrongly. With DataSet 2, the first two vowel
        /// rounds are answered correctly and the third wrongly. The assessment intro resets it, so
        /// the assessment letters get their own quota.
        /// </summary>
        private int _specialCaseCorrectAnswerCounter;
        /// <summary>
        /// Current drag position: set from the point returned by the click in step 0, then passed
        /// by ref to WalkToPoint on every later step.
        /// </summary>
        private Point _startingPoint;
        /// <summary>
        /// Drop target stored in step 0, so the EndPoint argument of later calls is not read.
        /// </summary>
        private Point _endingPoint;
        /// <summary>
        /// Wrong vowel sprites keyed by index, with the value flagging whether that sprite has
        /// already been used; it lets each retry in one round drag a different wrong sprite.
        /// </summary>
        private Dictionary<int, bool> _incorrectVowelAnswers = new Dictionary<int, bool>();
        /// <summary>
        /// Assessment sprites that match neither correct letter, keyed by index and flagged true
        /// once used, so repeated wrong assessment answers differ.
        /// </summary>
        private Dictionary<int, bool> _incorrectLetterAnswers = new Dictionary<int, bool>();
        /// <summary>
        /// Assessment sprites whose text is the word's consonant or current vowel, flagged true
        /// once dragged; successive correct picks take different entries, so the two blanks get
        /// different letters.
        /// </summary>
        private Dictionary<int, bool> _correctLetterAnswers = new Dictionary<int, bool>();

        /// <summary>
        /// Registers this activity with the automation service and fills the expected-flow table:
        /// six states every mode passes through, plus feedback states that depend on which answers
        /// the mode gives.
        /// </summary>
        public Test_SilabasPicaPica(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this);
            _automationDetector = automationDetector;

            // Keys have the form "state.interaction", so String.Format("{0}.0", 1) gives "1.0";
            // each handler calls VerifyFlow with its own state and interaction 0 in its case 0,
            // and every entry starts as false.
            _automation.Flow.Add(String.Format("{0}.0", 1), false); // Introduction_State
            _automation.Flow.Add(String.Format("{0}.0", 2), false); // DisplayVowel_State
            _automation.Flow.Add(String.Format("{0}.0", 6), false); // AssessmentIntro_State
            _automation.Flow.Add(String.Format("{0}.0", 7), false); // AssessmentPractice_State
            _automation.Flow.Add(String.Format("{0}.0", 13), false); // AssessmentCompletedWord_State
            _automation.Flow.Add(String.Format("{0}.0", 14), false); // Reward_State


            // Modes that only ever answer correctly expect only the correct-feedback states for
            // the vowel and the assessment letters.
            if (_automation.TestMode == TestModes.Mode1 || _automation.TestMode == TestModes.Mode10)
            {
                _automation.Flow.Add(String.Format("{0}.0", 3), false); // CorrectSyllable_State
                _automation.Flow.Add(String.Format("{0}.0", 8), false); // AssessmentCorrectLetter_State
            }
            else if (_automation.TestMode == TestModes.Mode1SvaraRattSenFel ||
                     _automation.TestMode == TestModes.Mode1Correct ||
                     _automation.TestMode == TestModes.Mode1Incorrect ||
                     _automation.TestMode == TestModes.Mode1CorrectThenIncorrect ||
                     _automation.TestMode == TestModes.Mode1MixedAnswers ||
                     _automation.TestMode == TestModes.Mode8 ||
                     _automation.TestMode == TestModes.Mode9 ||
                     _automation.TestMode == TestModes.Mode1SvaraRatt ||
                     _automation.TestMode == TestModes.Mode2Variation1
                    )
            {
                // Mode1MixedAnswers gets no vowel-incorrect states, Mode8 and Mode9 get only the
                // first one, and the remaining modes in this branch get both plus the
                // forced-correct assessment state. For example, Mode8 registers 1, 2, 6, 7, 13,
                // 14, then 4, 3, 8, 9, 10 and 11.
                if (_automation.TestMode != TestModes.Mode1MixedAnswers)
                {
                    if (_automation.TestMode != TestModes.Mode8 &&
                        _automation.TestMode != TestModes.Mode9)
                    {
                        _automation.Flow.Add(String.Format("{0}.0", 5), false); // SecondIncorrectSyllable_State
                        _automation.Flow.Add(String.Format("{0}.0", 12), false); // AssessmentForcedCorrect_State
                    }
                    _automation.Flow.Add(String.Format("{0}.0", 4), false); // FirstIncorrectSyllable_State
                }
                // Mode1SvaraRatt and Mode2Variation1 get no correct-feedback states; their
                // handlers pick wrong answers first in both the vowel and the assessment phase.
                if (_automation.TestMode != TestModes.Mode1SvaraRatt &&
                    _automation.TestMode != TestModes.Mode2Variation1)
                {
                    _automation.Flow.Add(String.Format("{0}.0", 3), false); // CorrectSyllable_State
                    _automation.Flow.Add(String.Format("{0}.0", 8), false); // AssessmentCorrectLetter_State
                }

                // Every mode in this branch expects all three assessment-incorrect states.
                _automation.Flow.Add(String.Format("{0}.0", 9), false); // AssessmentFirstIncorrect_State
                _automation.Flow.Add(String.Format("{0}.0", 10), false); // AssessmentSecondIncorrect_State
                _automation.Flow.Add(String.Format("{0}.0", 11), false); // AssessmentThirdIncorrect_State
            }
        }

        #region State Calls


        /// <summary>
        /// Entry state of the activity; at interaction 0 it checks the flow entry and turns off the
        /// utility bar if the bar reports that it is showing.
        /// </summary>
        [StateAttribute(1)]
        public void Introduction_State()
        {
            // When the automation reports the run should end, the base state is skipped entirely
            // and LetsGo moves the activity on; every handler in this class opens with this same
            // guard.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            // The outer try catches failures in this class's own processing, while the inner try
            // below wraps only the base-class call, so the log tells product exceptions apart from
            // script exceptions.
            try
            {
                _currentInteraction = StateManager.Interaction;

                //1 ENTERING THE STATE FROM PRODUCT
                try
                {
                    // A product exception is logged and ends the test, but control still falls
                    // through to the switch below for this call.
                    base.Introduction_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                //2 THE PROCESSING
                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // IsShowing is nullable; a null value is treated as not showing and the
                        // bar is left alone.
                        bool? isShowing = UtilBar.IsShowing;
                        if (isShowing != null && isShowing.Value)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            UtilBar.Disable();
                        }

                        break;
                    default:
                    break;
                }
                //3 EXITING THE STATE TO PRODUCT
                //None here
            }
            catch (Exception ex)
            {
                // Format indices are not in argument order: {2} is filled by the exception message
                // and {3} by _automation.State.
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Vowel round: case 0 resets the used wrong answers, case 1 sorts the sprites and picks
        /// one according to the mode, and case 6 drags the pick to the word's blank.
        /// </summary>
        [StateAttribute(2)]
        public void DisplayVowel_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                //1 ENTERING THE STATE FROM PRODUCT
                try
                {
                    base.DisplayVowel_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                //2 THE PROCESSING
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Case 1 adds every sprite index again, and Dictionary.Add throws on a key
                        // left from an earlier round, which the outer catch would turn into a
                        // failed test.
                        _incorrectVowelAnswers.Clear();
                        break;

                    case 1:

                        // A sprite is correct when its text equals the part-1 syllable for the
                        // current vowel; all others become unused wrong candidates. With texts
                        // "X", "Y", "Z" and target "Y", _correctAnswer becomes 1 and the wrong
                        // keys are 0 and 2.
                        for (int i = 0; i < test_answers.Length; i++)
                        {
                            if (test_answers[i].GetText() == test_dataProvider.GetPart1Syllable(test_data, test_currentVowel))
                            {
                                _correctAnswer = i;
                            }
                            else
                            {
                                _incorrectVowelAnswers.Add(i, false);
                            }
                        }

                        // Mode1 and Mode10 always drag the correct sprite.
                        if (_automation.TestMode == TestModes.Mode1 || _automation.TestMode == TestModes.Mode10)
                        {
                            _currentAnswer = _correctAnswer;
                            _correctAnswerExpected = true;
                        }
                        else if (_automation.TestMode == TestModes.Mode1SvaraRattSenFel ||
                                 _automation.TestMode == TestModes.Mode1Correct ||
                                 _automation.TestMode == TestModes.Mode1Incorrect ||
                                 _automation.TestMode == TestModes.Mode1CorrectThenIncorrect ||
                                 _automation.TestMode == TestModes.Mode1MixedAnswers)
                        {
                            // The special variants answer correctly while the counter is below
                            // DataSet and wrongly afterwards; the counter is not reset between
                            // vowel rounds, only at the assessment intro.
                            if (_specialCaseCorrectAnswerCounter < DataSet)
                            {
                                _specialCaseCorrectAnswerCounter++;
                                _currentAnswer = _correctAnswer;
                                _correctAnswerExpected = true;
                            }
                            else
                            {
                                GetNextWrongVowelAnswer();
                            }
                        }
                        else
                        {
                            // Every other mode, including Mode8, Mode9, Mode1SvaraRatt and
                            // Mode2Variation1, starts with a wrong vowel.
                            GetNextWrongVowelAnswer();
                        }
                        break;

                    case 6:

                        // Each call advances the drag by one step, so this interaction has to be
                        // handled again until the helper sets _automation.State back to 0.
                        SelectAndDragLetterToBlank(test_answers[_currentAnswer], test_targetWordBlank.Location);
                        break;


                    default:
                        break;
                }
                //3 EXITING THE STATE TO PRODUCT
                //None here
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Correct-feedback state of the vowel round; reaching it after a wrong pick fails the
        /// test, and no new answer is chosen or dragged here.
        /// </summary>
        [StateAttribute(3)]
        public void CorrectSyllable_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                //1 ENTERING THE STATE FROM PRODUCT
                try
                {
                    base.CorrectSyllable_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                //2 THE PROCESSING
                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        if (_correctAnswerExpected == false)
                        {
                            _passed = false;
                            _logger.Error(String.Format("FAIL - In the Correct Answer State when an incorrect answer was given."));
                        }

                        break;
                    default:
                        break;
                }
                //3 EXITING THE STATE TO PRODUCT
                //None here
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// First incorrect-feedback state of the vowel round: it checks the prediction, chooses the
        /// retry at interaction 4 and drags it at interaction 5.
        /// </summary>
        [StateAttribute(4)]
        public void FirstIncorrectSyllable_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                //1 ENTERING THE STATE FROM PRODUCT
                try
                {
                    base.FirstIncorrectSyllable_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                //2 THE PROCESSING
                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Reaching this state after a correct pick means the product rejected a
                        // right answer.
                        if (_correctAnswerExpected == true)
                        {
                            _passed = false;
                            _logger.Error(String.Format("FAIL - In the InCorrect Answer State when a correct answer was given."));
                        }

                        break;

                    case 4:

                        // Modes in this list retry with another unused wrong vowel; any other
                        // mode, such as Mode8 or Mode9, retries with the correct one. If no unused
                        // wrong vowel is left, GetNextWrongVowelAnswer changes nothing, so the
                        // previous sprite is dragged again with the flag still false.
                        if (_automation.TestMode == TestModes.Mode1SvaraRatt ||
                            _automation.TestMode == TestModes.Mode1SvaraRattSenFel ||
                            _automation.TestMode == TestModes.Mode1Correct ||
                            _automation.TestMode == TestModes.Mode1Incorrect ||
                            _automation.TestMode == TestModes.Mode1CorrectThenIncorrect ||
                            _automation.TestMode == TestModes.Mode1MixedAnswers ||
                            _automation.TestMode == TestModes.Mode2Variation1)
                        {
                            GetNextWrongVowelAnswer();
                        }
                        else
                        {
                            _currentAnswer = _correctAnswer;
                            _correctAnswerExpected = true;
                        }
                        break;

                    case 5:

                        // Drags whatever case 4 chose, using the same multi-call helper and blank
                        // as the first attempt.
                        SelectAndDragLetterToBlank(test_answers[_currentAnswer], test_targetWordBlank.Location);
                        break;

                    default:
                        break;
                }
                //3 EXITING THE STATE TO PRODUCT
                //None here
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Second incorrect-feedback state of the vowel round; it only checks the prediction and
        /// neither chooses nor drags an answer.
        /// </summary>
        [StateAttribute(5)]
        public void SecondIncorrectSyllable_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                //1 ENTERING THE STATE FROM PRODUCT
                try
                {
                    base.SecondIncorrectSyllable_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                //2 THE PROCESSING
                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        if (_correctAnswerExpected == true)
                        {
                            _passed = false;
                            _logger.Error(String.Format("FAIL - In the InCorrect Answer State when a correct answer was given."));
                        }

                        break;
                    default:
                        break;
                }
                //3 EXITING THE STATE TO PRODUCT
                //None here
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Start of the assessment; its case 0 checks the flow entry and restarts the
        /// correct-answer quota.
        /// </summary>
        [StateAttribute(6)]
        public void AssessmentIntro_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                //1 ENTERING THE STATE FROM PRODUCT
                try
                {
                    base.AssessmentIntro_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                //2 THE PROCESSING
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Resetting here gives the special Mode1 variants a fresh quota of DataSet
                        // correct letters, independent of how many correct vowels they gave
                        // earlier.
                        _specialCaseCorrectAnswerCounter = 0;
                        break;
                    default:
                        break;
                }
                //3 EXITING THE STATE TO PRODUCT
                //None here
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Assessment practice: case 0 empties the letter maps, case 1 sorts the letter sprites and
        /// picks one, and case 6 drags it to the first blank of the target word.
        /// </summary>
        [StateAttribute(7)]
        public void AssessmentPractice_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                //1 ENTERING THE STATE FROM PRODUCT
                try
                {
                    base.AssessmentPractice_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                //2 THE PROCESSING
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Both maps are rebuilt with Add in case 1, so they are emptied here to
                        // avoid duplicate keys from an earlier word.
                        _incorrectLetterAnswers.Clear();
                        _correctLetterAnswers.Clear();
                        break;

                    case 1:

                        // A sprite counts as correct when its text is the word's consonant or the
                        // vowel for the current practice pass; a sprite matching both is added
                        // once through the first branch. With the consonant at index 1 and the
                        // vowel at index 3, the correct keys are 1 and 3 and the wrong keys 0 and
                        // 2.
                        for (int i = 0; i < test_assessmentAnswers.Length; i++)
                        {
                            if (test_assessmentAnswers[i].GetText() == test_data.Part2Consonant)
                            {
                                _correctLetterAnswers.Add(i, false);
                            }
                            else if (test_assessmentAnswers[i].GetText() == test_dataProvider.GetPart2Vowel(test_data, test_timesThroughPractice))
                            {
                                _correctLetterAnswers.Add(i, false);
                            }
                            else
                            {
                                _incorrectLetterAnswers.Add(i, false);
                            }
                        }

                        // Mode1 and Mode10 take the first unused correct letter the enumeration
                        // yields and mark it used, so AssessmentCorrectLetter_State later takes
                        // the other one.
                        if (_automation.TestMode == TestModes.Mode1 || _automation.TestMode == TestModes.Mode10)
                        {
                            // The loop breaks right after writing to the dictionary, so the
                            // enumeration never continues past the change.
                            foreach (var answer in _correctLetterAnswers)
                            {
                                if (answer.Value == false)
                                {
                                    _correctLetterAnswers[answer.Key] = true;
                                    _currentAnswer = answer.Key;
                                    _correctAnswerExpected = true;
                                    break;
                                }
                            }
                        }
                        else if (_automation.TestMode == TestModes.Mode1SvaraRattSenFel ||
                                 _automation.TestMode == TestModes.Mode1Correct ||
                                 _automation.TestMode == TestModes.Mode1Incorrect ||
                                 _automation.TestMode == TestModes.Mode1CorrectThenIncorrect ||
                                 _automation.TestMode == TestModes.Mode1MixedAnswers)
                        {
                            // The counter grows only when an unused correct letter is found; if
                            // none is left, the earlier pick and flag stay as they were.
                            if (_specialCaseCorrectAnswerCounter < DataSet)
                            {
                                foreach (var answer in _correctLetterAnswers)
                                {
                                    if (answer.Value == false)
                                    {
                                        _specialCaseCorrectAnswerCounter++;
                                        _correctLetterAnswers[answer.Key] = true;
                                        _currentAnswer = answer.Key;
                                        _correctAnswerExpected = true;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                GetNextWrongAssessmentAnswer();
                            }
                        }
                        else
                        {
                            // Modes outside both lists, such as Mode8, Mode9 and Mode1SvaraRatt,
                            // start the assessment with a wrong letter.
                            GetNextWrongAssessmentAnswer();
                        }
                        break;

                    case 6:

                        // Practice picks always go to the blank at index _firstBlank of the target
                        // word's letters.
                        SelectAndDragLetterToBlank(test_assessmentAnswers[_currentAnswer], test_targetAssessmentBlank.IndividualLetters[test_targetAssessmentBlank._firstBlank].Location);
                        break;

                    default:
                        break;
                }
                //3 EXITING THE STATE TO PRODUCT
                //None here
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Correct-letter feedback: it checks the prediction, chooses the next letter with the same
        /// mode rules as practice, and at interaction 3 drags it to the second blank. With correct
        /// keys 1 and 3 and key 1 already used in practice, key 3 is chosen here.
        /// </summary>
        [StateAttribute(8)]
        public void AssessmentCorrectLetter_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                //1 ENTERING THE STATE FROM PRODUCT
                try
                {
                    base.AssessmentCorrectLetter_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                //2 THE PROCESSING
                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Reaching this state after a wrong letter pick fails the test.
                        if (_correctAnswerExpected == false)
                        {
                            _passed = false;
                            _logger.Error(String.Format("FAIL - In the Correct Answer State when an incorrect answer was given."));
                        }


                        if (_automation.TestMode == TestModes.Mode1 || _automation.TestMode == TestModes.Mode10)
                        {
                            foreach (var answer in _correctLetterAnswers)
                            {
                                if (answer.Value == false)
                                {
                                    _correctLetterAnswers[answer.Key] = true;
                                    _currentAnswer = answer.Key;
                                    _correctAnswerExpected = true;
                                    break;
                                }
                            }
                        }
                        else if (_automation.TestMode == TestModes.Mode1SvaraRattSenFel ||
                                 _automation.TestMode == TestModes.Mode1Correct ||
                                 _automation.TestMode == TestModes.Mode1Incorrect ||
                                 _automation.TestMode == TestModes.Mode1CorrectThenIncorrect ||
                                 _automation.TestMode == TestModes.Mode1MixedAnswers)
                        {
                            if (_specialCaseCorrectAnswerCounter < DataSet)
                            {
                                foreach (var answer in _correctLetterAnswers)
                                {
                                    if (answer.Value == false)
                                    {
                                        _specialCaseCorrectAnswerCounter++;
                                        _correctLetterAnswers[answer.Key] = true;
                                        _currentAnswer = answer.Key;
                                        _correctAnswerExpected = true;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Once the special quota is used up, the second blank is attempted
                                // with a wrong letter even though the first blank was filled
                                // correctly.
                                GetNextWrongAssessmentAnswer();
                            }
                        }
                        else
                        {
                            GetNextWrongAssessmentAnswer();
                        }
                        break;

                    case 3:

                        // After a correct first letter the next letter always targets the blank at
                        // index _secondBlank.
                        SelectAndDragLetterToBlank(test_assessmentAnswers[_currentAnswer], test_targetAssessmentBlank.IndividualLetters[test_targetAssessmentBlank._secondBlank].Location);
                        break;
                    default:
                        break;
                }
                //3 EXITING THE STATE TO PRODUCT
                //None here
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// First assessment incorrect-feedback state: it checks the prediction, chooses the retry,
        /// and drags it at interaction 2.
        /// </summary>
        [StateAttribute(9)]
        public void AssessmentFirstIncorrect_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                //1 ENTERING THE STATE FROM PRODUCT
                try
                {
                    base.AssessmentFirstIncorrect_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                //2 THE PROCESSING
                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        if (_correctAnswerExpected == true)
                        {
                            _passed = false;
                            _logger.Error(String.Format("FAIL - In the Assessment First InCorrect Answer State when a correct answer was given."));
                        }


                        // Mode8 switches to a correct letter after one wrong letter; every other
                        // mode stays on wrong letters here.
                        if (_automation.TestMode == TestModes.Mode8)
                        {
                            foreach (var answer in _correctLetterAnswers)
                            {
                                if (answer.Value == false)
                                {
                                    _correctLetterAnswers[answer.Key] = true;
                                    _currentAnswer = answer.Key;
                                    _correctAnswerExpected = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            GetNextWrongAssessmentAnswer();
                        }
                        break;

                    case 2:

                        // The target is the first blank unless PartiallyFilledWord1 is visible, in
                        // which case the second blank is used; this lets the same code retry
                        // either blank.
                        Point secStartPoint = test_targetAssessmentBlank.IndividualLetters[test_targetAssessmentBlank._firstBlank].Location;

                        if (test_targetAssessmentBlank.PartiallyFilledWord1.Visible)
                        {
                            secStartPoint = test_targetAssessmentBlank.IndividualLetters[test_targetAssessmentBlank._secondBlank].Location;
                        }

                        SelectAndDragLetterToBlank(test_assessmentAnswers[_currentAnswer], secStartPoint);

                        break;

                    default:
                        break;
                }
                //3 EXITING THE STATE TO PRODUCT
                //None here
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Second assessment incorrect-feedback state: it checks the prediction, chooses the retry,
        /// and drags it at interaction 4.
        /// </summary>
        [StateAttribute(10)]
        public void AssessmentSecondIncorrect_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                //1 ENTERING THE STATE FROM PRODUCT
                try
                {
                    base.AssessmentSecondIncorrect_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                //2 THE PROCESSING
                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        if (_correctAnswerExpected == true)
                        {
                            _passed = false;
                            _logger.Error(String.Format("FAIL - In the Assessment Second InCorrect Answer State when a correct answer was given."));
                        }

                        // Mode9 switches to a correct letter after two wrong letters; every other
                        // mode picks a third wrong letter.
                        if (_automation.TestMode == TestModes.Mode9)
                        {
                            foreach (var answer in _correctLetterAnswers)
                            {
                                if (answer.Value == false)
                                {
                                    _correctLetterAnswers[answer.Key] = true;
                                    _currentAnswer = answer.Key;
                                    _correctAnswerExpected = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            GetNextWrongAssessmentAnswer();
                        }
                        break;

                    case 4:

                        // Same blank choice as in the first incorrect state: the second blank once
                        // PartiallyFilledWord1 is visible, otherwise the first.
                        Point secStartPoint = test_targetAssessmentBlank.IndividualLetters[test_targetAssessmentBlank._firstBlank].Location;

                        if (test_targetAssessmentBlank.PartiallyFilledWord1.Visible)
                        {
                            secStartPoint = test_targetAssessmentBlank.IndividualLetters[test_targetAssessmentBlank._secondBlank].Location;
                        }

                        SelectAndDragLetterToBlank(test_assessmentAnswers[_currentAnswer], secStartPoint);
                        break;

                    default:
                        break;
                }
                //3 EXITING THE STATE TO PRODUCT
                //None here
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Third assessment incorrect-feedback state: every mode switches to a correct letter here
        /// and drags it at interaction 4.
        /// </summary>
        [StateAttribute(11)]
        public void AssessmentThirdIncorrect_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                //1 ENTERING THE STATE FROM PRODUCT
                try
                {
                    base.AssessmentThirdIncorrect_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                //2 THE PROCESSING
                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        if (_correctAnswerExpected == true)
                        {
                            _passed = false;
                            _logger.Error(String.Format("FAIL - In the Assessment Third InCorrect Answer State when a correct answer was given."));
                        }

                        // If every correct letter is already used, nothing changes and
                        // _correctAnswerExpected stays false from the last wrong pick.
                        foreach (var answer in _correctLetterAnswers)
                        {
                            if (answer.Value == false)
                            {
                                _correctLetterAnswers[answer.Key] = true;
                                _currentAnswer = answer.Key;
                                _correctAnswerExpected = true;
                                break;
                            }
                        }
                        break;

                    case 4:

                        Point secStartPoint = test_targetAssessmentBlank.IndividualLetters[test_targetAssessmentBlank._firstBlank].Location;

                        if (test_targetAssessmentBlank.PartiallyFilledWord1.Visible)
                        {
                            secStartPoint = test_targetAssessmentBlank.IndividualLetters[test_targetAssessmentBlank._secondBlank].Location;
                        }

                        SelectAndDragLetterToBlank(test_assessmentAnswers[_currentAnswer], secStartPoint);

                        break;
                    default:
                        break;
                }
                //3 EXITING THE STATE TO PRODUCT
                //None here
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Forced-correct assessment state: it takes the next unused correct letter and drags it to
        /// the second blank at interaction 2.
        /// </summary>
        [StateAttribute(12)]
        public void AssessmentForcedCorrect_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                //1 ENTERING THE STATE FROM PRODUCT
                try
                {
                    base.AssessmentForcedCorrect_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                //2 THE PROCESSING
                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // The flag is set true without any check on entry, since this state is
                        // reached without a prior prediction to compare.
                        foreach (var answer in _correctLetterAnswers)
                        {
                            if (answer.Value == false)
                            {
                                _correctLetterAnswers[answer.Key] = true;
                                _currentAnswer = answer.Key;
                                _correctAnswerExpected = true;
                                break;
                            }
                        }
                        break;

                    case 2:

                        SelectAndDragLetterToBlank(test_assessmentAnswers[_currentAnswer], test_targetAssessmentBlank.IndividualLetters[test_targetAssessmentBlank._secondBlank].Location);
                        break;

                    default:
                        break;
                }
                //3 EXITING THE STATE TO PRODUCT
                //None here
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Completed-word state; it only checks its flow entry and chooses nothing.
        /// </summary>
        [StateAttribute(13)]
        public void AssessmentCompletedWord_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                //1 ENTERING THE STATE FROM PRODUCT
                try
                {
                    base.AssessmentCompletedWord_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                //2 THE PROCESSING
                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    default:
                        break;
                }
                //3 EXITING THE STATE TO PRODUCT
                //None here
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Reward state: case 0 checks the flow entry, case 6 posts the final result and then hands
        /// control back.
        /// </summary>
        [StateAttribute(14)]
        public void Reward_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                //1 ENTERING THE STATE FROM PRODUCT
                try
                {
                    base.Reward_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                //2 THE PROCESSING
                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 6:
                        // Posting runs over several calls, one step per call, with
                        // _automation.State as the counter: step 0 runs VerifyFlowAtEnd, step 1
                        // only advances, step 2 posts _passed, step 3 sets _posted. If a drag left
                        // the counter above 0 when this interaction is first handled, step 0 would
                        // be skipped.
                        if (!_posted)
                        {
                            switch (_automation.State)
                            {
                                case 0:
                                    // The return value of VerifyFlowAtEnd replaces _passed, and
                                    // that value is what step 2 posts.
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                    _automation.State++;
                                    break;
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
                        else
                        {
                            // Each further call after posting hands control back to the automation
                            // instead of repeating the sequence.
                            _automation.AutomationLetsGo(this);
                        }
                        break;

                    default:
                        break;
                }
                //3 EXITING THE STATE TO PRODUCT
                //None here
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Drags a sprite to a point over several calls, driven by _automation.State: step 0 stores
        /// the target, clicks the sprite and keeps the returned point as the start, and step 1
        /// repeats on each call until the walk reports arrival. Callers must keep calling it from
        /// the same interaction until the counter returns to 0; other counter values do nothing.
        /// </summary>
        public void SelectAndDragLetterToBlank(ISprite Answer, Point EndPoint)
        {
            switch (_automation.State)
            {
                case 0://select the answer to drag to the blank
                    //set the ending point prior to clicking on the sprite
                    _endingPoint = EndPoint;
                    _startingPoint = _automation.Controller.ClickOnSprite(Answer);
                    _automation.State += 1;
                    break;

                case 1:

                    float delta = 10.0f;

                    // Outside GUI mode the third WalkToPoint argument drops from 10 to 0.5.
                    if (!_automationDetector.IsGUIMode)
                    {
                        delta = 0.5f;
                    }

                    // IsProcessingClick is tested first, so WalkToPoint is not called while no
                    // click is in progress; in that case the counter stays at 1 and the next call
                    // tries again.
                    if (_automation.Controller.IsProcessingClick && _automation.Controller.WalkToPoint(ref _startingPoint, _endingPoint, delta))
                    {
                        // Releasing the button and resetting the counter to 0 lets the next drag,
                        // or the posting sequence in Reward_State, start at step 0.
                        _automation.Controller.ReleaseMouseButton();
                        _automation.State = 0;
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Takes the first unused wrong vowel index the enumeration yields, marks it used, makes it
        /// the current answer and predicts incorrect feedback. With no unused entry left, no field
        /// changes and the previous pick and flag remain.
        /// </summary>
        public void GetNextWrongVowelAnswer()
        {
            foreach (var answer in _incorrectVowelAnswers)
            {
                if (answer.Value == false)
                {
                    _incorrectVowelAnswers[answer.Key] = true;
                    _currentAnswer = answer.Key;
                    _correctAnswerExpected = false;
                    break;
                }
            }
        }

        /// <summary>
        /// Same selection over the assessment's wrong letters, used both by modes that answer
        /// wrongly from the start and by special variants whose quota of correct picks is used up;
        /// with no unused entry left, no field changes.
        /// </summary>
        public void GetNextWrongAssessmentAnswer()
        {
            foreach (var answer in _incorrectLetterAnswers)
            {
                if (answer.Value == false)
                {
                    _incorrectLetterAnswers[answer.Key] = true;
                    _currentAnswer = answer.Key;
                    _correctAnswerExpected = false;
                    break;
                }
            }
        }

        #endregion
    }
}
