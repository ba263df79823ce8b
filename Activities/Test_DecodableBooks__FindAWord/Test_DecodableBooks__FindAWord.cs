/*
 * Drives the find-a-word book activity through scripted play and records whether it behaved as
 * expected. The constructor chooses one of two state sequences from DataSet and registers the
 * expected states in the automation flow. Each [State] method runs the matching base handler and
 * then acts on the interaction that was current when it was entered: at interaction 0 it checks
 * the flow, and at later interactions it clicks words, checks outcomes or closes the glossary.
 * FindWordToClick, ClickWord and the fields they share (_twiceThrough, _targetAndDistractorIndex,
 * _comingFromState, _testCorrect) link the prompt state to the correct and incorrect states that
 * follow it. Any check that fails clears _passed, and the LetsGo states post that result once at
 * the end.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.Book.Models;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Static;
using Imagine.Activities.Book;
using Imagine.Interface.UI;
using Imagine.Interface.Error;


namespace Imagine.Activities.Test_DecodableBooks__FindAWord
{
    /// <summary>
    /// Marks the class as an automation activity test and flags the PerfectRun and FailureRun modes
    /// on it; the class inherits the real activity so it can wrap each base state handler.
    /// </summary>
    [AutomationActivityTest]
    [AutomationModeAttribute(TestModes.PerfectRun, true)]
    [AutomationModeAttribute(TestModes.FailureRun, true)]
    public class Test_DecodableBooks__FindAWord : DecodableBooks.DecodableBooks
    {
        #region State Variables

        /// <summary>
        /// Automation harness passed in through the constructor; it owns the flow table, the mouse
        /// controller, error logging and result posting.
        /// </summary>
        private readonly global::Imagine.Automation.IAutomation _automation;

        private readonly ILogger _logger;

        /// <summary>
        /// Set when a prompt's question starts (and again while a click is released); state 1008
        /// waits until more than 1000 ms have passed since this time before it clicks.
        /// </summary>
        private DateTime _startTime;

        /// <summary>
        /// Interaction number read from StateManager when a state method is entered; -1 until any
        /// state method has run.
        /// </summary>
        private int _currentInteraction = -1;

        private readonly IDateTime _dateTime;

        /// <summary>
        /// Ensures the final result is posted only once, even though LetsGo interactions 3 and 4
        /// both reach the posting code and a state method can run for more than one frame.
        /// </summary>
        private bool _posted;

        /// <summary>
        /// Reads and writes the harness's EndTest flag; the constructor sets it for DataSet 3001
        /// and 3003.
        /// </summary>
        private bool _letsGo
        {
            get { return _automation.EndTest; }
            set { _automation.EndTest = value; }
        }

        /// <summary>
        /// Always true, so the activity's printing path stays enabled while under test.
        /// </summary>
        public override bool IsPrintingEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// Overall test result; it starts true, every failed check sets it false, and
        /// VerifyFlowAtEnd has the last say before posting.
        /// </summary>
        private bool _passed = true;

        /// <summary>
        /// Counts FindWordToClick calls for the current question: 0 after reset, 1 on the call that
        /// searches and clicks, 2 on the call that either releases the click or reports the word as
        /// not found.
        /// </summary>
        private int _twiceThrough;

        /// <summary>
        /// State number that made the last click (1006, 1008, 2006, 2007, 2008) or 908 after the
        /// glossary was closed; the incorrect-answer states check it to confirm how they were
        /// reached.
        /// </summary>
        private int _comingFromState;

        /// <summary>
        /// Index into PageInstruction.Targets and Distractors for the current question; it grows by
        /// one for each further question on the same page and goes back to 0 on a new page.
        /// </summary>
        private int _targetAndDistractorIndex;

        /// <summary>
        /// Page number recorded when a correct-answer state begins; the next prompt compares it
        /// with the current page to pick _targetAndDistractorIndex.
        /// </summary>
        private int _previousPageNum;

        /// <summary>
        /// True when the last click was meant to be the right word; the correct and incorrect
        /// states use it to detect that the activity took the wrong branch.
        /// </summary>
        private bool _testCorrect;

        /// <summary>
        /// Target word after lower-casing and CheckForPunctuation; it is also shown in the
        /// not-found error.
        /// </summary>
        private string _workingWord;

        /// <summary>
        /// Question counter, raised once per prompt; in Quiz mode its text ("1", "2", ...) is the
        /// key passed to GetAnswer.
        /// </summary>
        private int _questionNum;

        #endregion

        #region Constructor

        /// <summary>
        /// Registers itself with the harness and then fills the expected flow; DataSet is read
        /// here, so the base constructor must already have set it.
        /// </summary>
        public Test_DecodableBooks__FindAWord(ActivityDependencies dependencies, global::Imagine.Automation.IAutomation auto, IDateTime dateTime, IPreviousActivityData previousActivityData)
            : base(dependencies, dateTime, previousActivityData)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            // Setup runs before any Flow.Add below, so the flow entries go into a harness that is
            // already tied to this activity.
            _automation.SetupAutomation(this, true);
            _dateTime = dateTime;

            _logger.Info(string.Format("             @@@@@@@@@@@@@@@  TestMode = ({0})  @@@@@@@@@@@@@@", _automation.TestMode), false);



            // Flow keys are strings like "1001.0". DataSet 62 or below expects the 1000-series
            // states and anything higher expects the 2000-series states, and this matches the
            // threshold FindWordToClick uses for its own flow additions.
            _automation.Flow.Add(string.Format("{0}.0", 1), false);

            //*******  Readable First  ***********
            if (DataSet <= 62)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1001), false);
                _automation.Flow.Add(string.Format("{0}.0", 1004), false);
                _automation.Flow.Add(string.Format("{0}.0", 1005), false);
                // Only FailureRun expects a first wrong answer up front; other modes add 1006 or
                // 1007 later, in FindWordToClick or SetCorrectIncorrect, when they actually choose
                // a wrong word.
                if (_automation.TestMode == TestModes.FailureRun)
                    _automation.Flow.Add(string.Format("{0}.0", 1006), false);
                _automation.Flow.Add(string.Format("{0}.0", 1008), false);
                _automation.Flow.Add(string.Format("{0}.0", 1009), false);
                _automation.Flow.Add(string.Format("{0}.0", 1010), false);
                _automation.Flow.Add(string.Format("{0}.0", 1011), false);
            }
                //*******  Decodable First  ***********
            else
            {
                _automation.Flow.Add(string.Format("{0}.0", 2001), false);
                _automation.Flow.Add(string.Format("{0}.0", 2004), false);
                _automation.Flow.Add(string.Format("{0}.0", 2005), false);
                _automation.Flow.Add(string.Format("{0}.0", 2008), false);
                _automation.Flow.Add(string.Format("{0}.0", 2009), false);
                _automation.Flow.Add(string.Format("{0}.0", 2010), false);
            }

            // For these two data sets the EndTest flag is raised at once, so the
            // CheckToEndActivity calls in the state methods can end the activity straight away.
            if(DataSet == 3001 || DataSet == 3003)
                _letsGo = true;

            return;
        }

        #endregion

        #region SetUp

        /// <summary>
        /// Delegates the base initialization state to EmptyAutomationState together with the
        /// current state and interaction; no checks of its own are added.
        /// </summary>
        [State(1)]
        public void State1() // Empty automation AnimScene function call.
        {
            _automation.EmptyAutomationState(base.InitializationState, StateManager.State, StateManager.Interaction);
        }

        #endregion

        #region Readable First

        /// <summary>
        /// The states that delegate straight to EmptyAutomationState have no automation behaviour
        /// beyond what that call does.
        /// </summary>
        [State(1001)]
        public void IntroDecodableFTW()
        {
            _automation.EmptyAutomationState(base.IntroDecodableFTW, StateManager.State, StateManager.Interaction);
        }

        [State(1004)]
        public void ReadPageDecodableFTW()
        {
            _automation.EmptyAutomationState(base.ReadPageDecodableFTW, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Correct-answer state, 1000 series. At interaction 0 it records the page so the next
        /// prompt can tell whether it stayed on the same page; at interaction 1 it fails the test
        /// if the last click was meant to be wrong.
        /// </summary>
        [State(1005)]
        public void ClickedCorrectWordDecodableFTW()
        {
            // When the harness reports the activity should end, it leaves through LetsGo and skips
            // the base handler entirely.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // Read before the base call, so the switch below acts on the interaction this
                // frame entered with, even if the base handler moves on.
                _currentInteraction = StateManager.Interaction;
                // The inner catch logs faults in the activity's own code apart from faults in the
                // automation code (outer catch), and the automation checks below still run after
                // an activity fault.
                try
                {
                    base.ClickedCorrectWordDecodableFTW();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Example: a correct answer on page 3 stores 3; if the next prompt is also
                        // on page 3 the index goes from 0 to 1, so the next target is Targets[1].
                        _previousPageNum = Page.PageNumber;
                        break;

                    case 1:
                        
                        if (_testCorrect == false)
                        {
                            _logger.Error("FAILED - Tried to pass an incorrect answer, but went to a correct answer state");
                            _passed = false;
                        }
                
                        break;

                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// First wrong-answer state, 1000 series. It must have been reached from a click made in
        /// 1008 with _testCorrect false; it then makes a second click attempt, labelled as coming
        /// from 1006.
        /// </summary>
        [State(1006)]
        public void ClickedIncorrectWordDecodableFTW()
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
                    base.ClickedIncorrectWordDecodableFTW();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    
                    // Checks the branch taken and how it was reached, then sets _twiceThrough to 0
                    // so interaction 12 can run a new search-and-click cycle.
                    case 11:
                        if (_testCorrect == true)
                        {
                            _logger.Error("FAILED - Tried to pass a correct answer, but went to a incorrect answer state");
                            _passed = false;
                        }
                        if (_comingFromState != 1008)
                        {
                            _logger.Error("State accessed in wrong order. Should have come from State 1008. Instead, came from State " + _comingFromState);
                            _passed = false;
                        }
                        _twiceThrough = 0;
                        break;

                    // Runs at most two frames: the first searches and clicks, the second releases
                    // the click or reports the word as not found (see FindWordToClick). Whether
                    // this click is right or wrong again follows the test mode.
                    case 12:
                        if (_twiceThrough < 2)
                        {
                            _twiceThrough++;
                            FindWordToClick(SetCorrectIncorrect(), 1006);
                        }
                        break;


                    default:
                        break;
                }

            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Second wrong-answer state, 1000 series; it must have been reached from 1006, and it then
        /// always clicks the correct word so the question can finish.
        /// </summary>
        [State(1007)]
        public void ClickedSecondIncorrectWordDecodableFTW()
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
                    base.ClickedSecondIncorrectWordDecodableFTW();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // Same checks as in 1006, but the expected previous state is 1006.
                    case 6:
                        if (_testCorrect == true)
                        {
                            _logger.Error("FAILED - Tried to pass a correct answer, but went to a incorrect answer state");
                            _passed = false;
                        }

                        if (_comingFromState != 1006)
                        {
                            _logger.Error("State accessed in wrong order. Should have come from State 1006. Instead, came from State " + _comingFromState);
                            _passed = false;
                        }

                        _twiceThrough = 0;
                        break;

                    // Passes true, so after two wrong answers the correct word is clicked whatever
                    // the test mode.
                    case 7:
                        if (_twiceThrough < 2)
                        {
                            _twiceThrough++;
                            FindWordToClick(true, 1007);
                        }
                        break;

                    default:
                        break;
                }

            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Prompt state, 1000 series: interaction 3 prepares the question and interaction 4 makes
        /// the first answer click after a delay.
        /// </summary>
        [State(1008)]
        public void PromptForWordDecodableFTW()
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
                    base.PromptForWordDecodableFTW();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    
                    // Resetting _twiceThrough here is what allows interaction 4 to make one new
                    // search-and-click cycle for this question.
                    case 3:
                        _twiceThrough = 0;
                        
                        // Compares with the page stored at the last correct answer: the same page
                        // means the next target in the page's list, and a new page starts again at
                        // 0.
                        if (_previousPageNum == Page.PageNumber)
                            _targetAndDistractorIndex++;
                        else
                            _targetAndDistractorIndex = 0;

                        // Starting time for the 1000 ms wait at interaction 4.
                        _startTime = _dateTime.Now;
                        _questionNum++;
                        break;

                    case 4:
                        // Both conditions are needed: the click waits until more than a second has
                        // passed since interaction 3, and the counter limits this question to the
                        // click frame plus one follow-up frame.
                        if (((_dateTime.Now - _startTime).TotalMilliseconds > 1000) && (_twiceThrough < 2))
                        {
                            _twiceThrough++;
                            FindWordToClick(SetCorrectIncorrect(), 1008);
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }


        [State(1009)]
        public void SetUpNextPageDecodableFTW()
        {
            _automation.EmptyAutomationState(base.SetUpNextPageDecodableFTW, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// End of the 1000-series run: interaction 0 checks the flow, and interaction 3 or 4
        /// finalizes and posts the result before handing control back through AutomationLetsGo.
        /// </summary>
        [State(1010)]
        public void LetsGoDecodableFTW()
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
                    base.LetsGoDecodableFTW();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 3:
                    case 4: // Intentional fall-through
                        // VerifyFlowAtEnd receives the current result and returns the final one,
                        // so checking the flow can also fail a run that was passing until now.
                        if (!_posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode.ToString() + " Dataset: " + DataSet, false);
                            _posted = true;
                            _automation.PostFinalResult(_passed);
                        }
                        // Called on every frame that reaches interaction 3 or 4, after the result
                        // has been posted once.
                        _automation.AutomationLetsGo(this);
                        break;
                    
                    default:
                        break;
                }

            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(1011)]
        public void PrintoutDecodableFTW()
        {
            _automation.EmptyAutomationState(base.PrintoutDecodableFTW, StateManager.State, StateManager.Interaction);
        }

        #endregion

        #region Decodable First

        /// <summary>
        /// Intro state, 2000 series; besides checking the flow it hides the UtilBar at interaction
        /// 0 if it is showing.
        /// </summary>
        [State(2001)]
        public void IntroReadableFTW()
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
                    base.IntroReadableFTW();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // IsShowing is a nullable bool, so null is ruled out before the cast.
                        if (UtilBar.IsShowing != null && (true && (bool)UtilBar.IsShowing)) // 8/27/14 - This was added because sometimes the module would advance to
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!", false);
                            UtilBar.Disable();                              // the next activity while the UtilBar was still visible (causing lots of problems).
                        }
                        break;
                    
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(2004)]
        public void ReadPageReadableFTW()
        {
            _automation.EmptyAutomationState(base.ReadPageReadableFTW, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Correct-answer state, 2000 series; same page recording and branch check as state 1005.
        /// </summary>
        [State(2005)]
        public void ClickedCorrectWordReadableFTW()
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
                    base.ClickedCorrectWordReadableFTW();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _previousPageNum = Page.PageNumber;
                        break;

                    case 1:

                        if (_testCorrect == false)
                        {
                            _logger.Error("FAILED - Tried to pass an incorrect answer, but went to a correct answer state");
                            _passed = false;
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// First wrong-answer state, 2000 series; it can be reached from the prompt (2008) or from
        /// the glossary box (908), which sets _comingFromState when it closes.
        /// </summary>
        [State(2006)]
        public void ClickedIncorrectWordReadableFTW()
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
                    base.ClickedIncorrectWordReadableFTW();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 6:
                        if (_testCorrect == true)
                        {
                            _logger.Error("FAILED - Tried to pass a correct answer, but went to a incorrect answer state");
                            _passed = false;
                        }

                        // 908 is also accepted because closing the glossary box overwrites
                        // _comingFromState after the wrong click was made in 2008.
                        if (_comingFromState != 2008 && _comingFromState != 908)
                        {
                            _logger.Error("State accessed in wrong order. Should have come from State 1008. Instead, came from State " + _comingFromState);
                            _passed = false;
                        }

                        _twiceThrough = 0;
                        this.StateManager.GoToNextInteraction(); // The 2006 state will be run again
                        break;

                    // Search-and-click cycle for a second answer, labelled 2006; FindWordToClick
                    // adds 2007 to the flow when it picks a wrong word while the current state is
                    // 2006.
                    case 7:
                        if (_twiceThrough < 2)
                        {
                            _twiceThrough++;
                            FindWordToClick(SetCorrectIncorrect(), 2006);
                        }
                        break;

                    default:
                        break;
                }

            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Second wrong-answer state, 2000 series; it expects to come from 2006 or the glossary and
        /// then always clicks the correct word.
        /// </summary>
        [State(2007)]
        public void ClickedSecondIncorrectWordReadableFTW()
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
                    base.ClickedSecondIncorrectWordReadableFTW();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 6:
                        if (_testCorrect == true)
                        {
                            _logger.Error("FAILED - Tried to pass a correct answer, but went to a incorrect answer state");
                            _passed = false;
                        }

                        // 908 is accepted for the same reason as in state 2006.
                        if (_comingFromState != 2006 && _comingFromState != 908)
                        {
                            _logger.Error("State accessed in wrong order. Should have come from State 1006. Instead, came from State " + _comingFromState);
                            _passed = false;
                        }

                        _twiceThrough = 0;
                        break;

                    case 7:
                        if (_twiceThrough < 2)
                        {
                            _twiceThrough++;
                            FindWordToClick(true, 2007);
                        }
                        break;

                    // Releases the mouse button if a click is still being processed when this
                    // state reaches interaction 8.
                    case 8:
                        if (_automation.Controller.IsProcessingClick == true)
                            _automation.Controller.ReleaseMouseButton(0,true);
                        break;
                        
                    default:
                        break;
                }

            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Prompt state, 2000 series; like 1008 but with the preparation at interaction 4 and the
        /// click at interaction 5, with no time delay.
        /// </summary>
        [State(2008)]
        public void PromptForWordReadableFTW()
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
                    base.PromptForWordReadableFTW();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // Same page-based index choice and question counting as state 1008,
                    // interaction 3; no start time is recorded here.
                    case 4:
                        _twiceThrough = 0;

                        if (_previousPageNum == Page.PageNumber)
                            _targetAndDistractorIndex++;
                        else
                            _targetAndDistractorIndex = 0;

                        _questionNum++;
                        break;

                    // Clicks as soon as interaction 5 runs; the counter still limits this to a
                    // click frame and one follow-up frame.
                    case 5:
                        if (_twiceThrough < 2)
                        {
                            _twiceThrough++;
                            FindWordToClick(SetCorrectIncorrect(), 2008);
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }


        /// <summary>
        /// Delegates straight to the base handler through EmptyAutomationState.
        /// </summary>
        [State(2009)]
        public void SetUpNextPageReadableFTW()
        {
            _automation.EmptyAutomationState(base.SetUpNextPageReadableFTW, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// End of the 2000-series run; the same one-time posting as LetsGoDecodableFTW.
        /// </summary>
        [State(2010)]
        public void LetsGoReadableFTW()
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
                    base.LetsGoReadableFTW();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 3:
                    case 4: // Intentional fall-through
                        if (!_posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode.ToString() + " Dataset: " + DataSet, false);
                            _posted = true;
                            _automation.PostFinalResult(_passed);
                        }
                        _automation.AutomationLetsGo(this);
                        break;

                    default:
                        break;
                }

            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region Glossary

        /// <summary>
        /// Glossary tutorial states only delegate; the glossary box itself is handled in state 908.
        /// </summary>
        [State(906)]
        public void GlossaryWordTutorialReadable()
        {
            _automation.EmptyAutomationState(base.GlossaryWordTutorialReadable, StateManager.State, StateManager.Interaction);
        }

        [State(907)]
        public void GlossaryBoxTutorialReadable()
        {
            _automation.EmptyAutomationState(base.GlossaryBoxTutorialReadable, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Set once the close button has been pressed and released, so interaction 7 does nothing
        /// on later frames.
        /// </summary>
        private bool glossaryDone = false;
        /// <summary>
        /// False between the frame that presses the close button and the frame that releases it.
        /// </summary>
        private bool mouseReleased = true;
        /// <summary>
        /// The (word, occurrence) pairs that FindWordToClick last searched; kept in a field so the
        /// old-content path can clear and reuse it.
        /// </summary>
        private List<Tuple<string, int>> wordList;

        /// <summary>
        /// Closes the glossary box. Interaction 6 resets the two flags, and interaction 7 presses
        /// the close button on one frame and releases it on a later frame.
        /// </summary>
        [State(908)]
        public void ReadGlossaryBoxReadables()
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
                    base.ReadGlossaryBoxReadables();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 6:
                        glossaryDone = false;
                        mouseReleased = true;
                        break;

                    case 7:
                        if (!glossaryDone)
                        {
                            // The press waits until user input is enabled; if input is disabled
                            // and the mouse is up, this frame does nothing and the check repeats
                            // on the next frame.
                            if (UserInput.IsEnabled && mouseReleased)
                            {
                                _automation.Controller.ClickOnSprite(test_glossaryBox.CloseButton, true, 0, 0.0f, 0.0f, 10);
                                mouseReleased = false;
                            }
                            else if (!mouseReleased)
                            {
                                // Second phase: this runs on a frame after the press and finishes
                                // the close.
                                mouseReleased = true;
                                glossaryDone = true;
                                // Lets states 2006 and 2007 accept being reached through the
                                // glossary.
                                _comingFromState = 908;
                                _automation.Controller.ReleaseMouseButton(0); // Release from mouse click
                            }
                        }
                        break;

                    default:
                        break;
                }

            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region End State

        /// <summary>
        /// Reward screen, the final state; at interaction 43 control is handed back through
        /// AutomationLetsGo.
        /// </summary>
        [State(-9999)]
        public void RewardScreenState()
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
                    base.RewardScreenState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 43:
                        _automation.AutomationLetsGo(this);
                        break;

                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion
        
        #region Helpers

        /// <summary>
        /// One shared generator, so repeated Mixed-mode picks come from a single sequence.
        /// </summary>
        private readonly Random _randomInt = new Random();
        
        /// <summary>
        /// Chooses whether the next answer click aims at the right word: always in PerfectRun,
        /// never in FailureRun, from the stored answer in Quiz, and at random in Mixed; any other
        /// mode aims at the right word.
        /// </summary>
        private bool SetCorrectIncorrect()
        {
            if (_automation.TestMode == TestModes.PerfectRun)
                return true;
            if (_automation.TestMode == TestModes.FailureRun)
                return false;
            // Keyed by _questionNum, which the prompt states have already raised for this
            // question.
            if (_automation.TestMode == TestModes.Quiz)
            {
                if (_automation.GetAnswer(_questionNum.ToString()))
                    return true;
                else
                {
                    if (DataSet <= 62 && !_automation.Flow.ContainsKey(string.Format("{0}.0", 1006))) // If we're testing DLB 1, and 1006 is not in the flow,
                        _automation.Flow.Add(string.Format("{0}.0", 1006), false);                     // add it to the flow before we return 'false'.
                    return false;
                }
            }
            // RandomHelper gives 0 to 9, and values 4 to 9 give false, so about six answers in ten
            // are wrong.
            if (_automation.TestMode == TestModes.Mixed)
            {
                if (RandomHelper(_randomInt) > 3)
                    return false;
                else
                    return true;
            }
            return true;
        }

        /// <summary>
        /// Returns a value from 0 to 9 inclusive.
        /// </summary>
        private int RandomHelper(Random rng)
        {
            return rng.Next(10);
        }

        /// <summary>
        /// Works out which word to click for the current question and clicks it, and adds the
        /// wrong-answer states to the expected flow when it aims wrong. It behaves as a two-frame
        /// cycle tied to _twiceThrough: with count 1 and no click in progress it searches and
        /// clicks; with count 2 and no click in progress it fails the test; while a click is in
        /// progress it releases the button and restarts the timer.
        /// </summary>
        private void FindWordToClick(bool correct, int comingFromState)
        {
            _logger.Info("@@@@ DEBUG @@@@ - On Page (" + Page.PageNumber + ")", false);

            // Recorded before any branch, so the states that check it see the state that made this
            // attempt even when no click was made.
            _comingFromState = comingFromState;

            // If the search finds no matching word, nothing is clicked, so on the next call
            // IsProcessingClick is false and the count of 2 leads to the not-found failure.
            if ((_automation.Controller.IsProcessingClick == false) && (_twiceThrough == 1))
            {
                // The target is taken from the page instruction in both branches; only the list of
                // words to compare against differs.
                string w = PageModel.PageInstruction.Targets[_targetAndDistractorIndex].Word;
                // For DataSet 1000 and above, the candidates are this question's distractors
                // followed by the target, each with its own occurrence number, and the target is
                // always last.
                if (DataSet >= 1000) // This is new content
                {
                    List<DistractorModel> d = PageModel.PageInstruction.Distractors[_targetAndDistractorIndex];
                    List<Tuple<string, int>> dList = new List<Tuple<string, int>>();
                    foreach (DistractorModel dis in d) 
                    {
                        dList.Add(new Tuple<string, int>(dis.Word, dis.Instance));
                    }
                    // The target goes last, so a wrong-answer search reaches a distractor before
                    // it.
                    dList.Add(new Tuple<string, int>(w, PageModel.PageInstruction.Targets[_targetAndDistractorIndex].Instance));
                    wordList = dList;
                }
                else // We're going to have to do this the hard way.
                {
                    // Older content has no distractor data, so every word on the page becomes a
                    // candidate and occurrence numbers are counted here.
                    List<string> lstStrings = Page.GetWords();
                    // Reset our running list
                    if (wordList == null)
                        wordList = new List<Tuple<string, int>>();
                    else
                        wordList.Clear();

                    // Create a list of Tuples out of the string list.
                    for (int i = 0; i < lstStrings.Count; i++)
                    {
                        Tuple<string, int> t = new Tuple<string, int>(lstStrings[i], 1);
                        // Tuple equality compares by value, so a repeated word gets the next free
                        // occurrence number; for the page words "the cat the" the list becomes
                        // (the,1), (cat,1), (the,2).
                        while (wordList.Contains(t))
                            t = new Tuple<string, int>(t.Item1, t.Item2 + 1);

                        wordList.Add(t);
                    }
                }

                // Maps spelled-out names in the target to the text that appears on the page, such
                // as "comma" to "," or "dont" to "don't".
                _workingWord = CheckForPunctuation(w.ToLower());
                
                // Holds the candidate before the current one in the loop; it is updated only when
                // the loop does not stop at that candidate.
                string prevWord = "";
                foreach (Tuple<string,int> t in wordList) // Look through all the words on the page
                {
                    string currentWord = t.Item1;

                    _logger.Info("***DEBUG*** - Looking for (" + _workingWord + "). Comparing to word (" + currentWord.ToLower() + ")", false);
                    // Right-answer search: click the first non-empty candidate equal to the
                    // working word, using its own occurrence number.
                    if (correct == true) // Test passes a correct word
                    {
                        if ((_workingWord == currentWord.ToLower()) && (!string.IsNullOrEmpty(currentWord.ToLower())))
                        {
                            _testCorrect = true;
                            _logger.Info("***DEBUG*** - Passing CORRECT word (" + currentWord.ToLower() + ")", false);
                            ClickWord(currentWord.ToLower(), t.Item2);
                            break;
                        }
                    }
                    else // Test passes incorrect word or punctuation
                    {
                        // Wrong-answer search: the first candidate that is not empty, not "." and
                        // differs from the working word.
                        if ((_workingWord != currentWord.ToLower()) &&
                            (!string.IsNullOrEmpty(currentWord.ToLower()) &&
                            (currentWord.ToLower() != ".")))
                        {
                            // When the target is a single punctuation mark, a candidate directly
                            // after that same mark is skipped and the next one is tried.
                            if ((!(_workingWord.Length == 1 && char.IsPunctuation(_workingWord[0]) && prevWord == _workingWord)))
                            {
                                _testCorrect = false;
                                _logger.Info("***DEBUG*** - Passing INCORRECT word (" + currentWord.ToLower() + ")", false);

                                // 2000-series flow: the first wrong answer expects 2006 and the
                                // glossary state 908 next; the ContainsKey check keeps each key
                                // from being added twice across questions.
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 2006)) && DataSet > 62)
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 2006), false);
                                    _automation.Flow.Add(string.Format("{0}.0", 908), false);
                                }
                                // A wrong click made while already in 2006 is a second wrong
                                // answer, so 2007 becomes expected.
                                if ((!_automation.Flow.ContainsKey(string.Format("{0}.0", 2007)) && StateManager.State == 2006))
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 2007), false);
                                }
                                // 1000-series flow: the first wrong answer expects 1006, and a
                                // wrong click made from 1006 expects 1007.
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 1006)) && DataSet <= 62)
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 1006), false);
                                }
                                if ((!_automation.Flow.ContainsKey(string.Format("{0}.0", 1007)) && DataSet <= 62 && comingFromState == 1006))
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 1007), false);
                                }
                                
                                ClickWord(currentWord.ToLower(), t.Item2);
                                break;
                            }
                        }
                    }
                    // A match in either search ends the loop, so prevWord only ever holds
                    // candidates that were passed over.
                    prevWord = currentWord;
                }
            }
            else if ((_automation.Controller.IsProcessingClick == false) && (_twiceThrough == 2))
            {
                // Reached on the follow-up call when the click frame made no click.
                _passed = false;
                _logger.Error("Couldn't find the current word (" + _workingWord + ") in this page's word list");
            }
            else
            {
                // A click is still being processed: release it and restart the timer.
                _startTime = _dateTime.Now;
                _automation.Controller.ReleaseMouseButton(0,true);
            }
        }

        /// <summary>
        /// Clicks the centre of the chosen occurrence of a word on the page; when the word has
        /// several rectangles, the widest one is used.
        /// </summary>
        private void ClickWord(string word, int wordOccurance)
        {
           
            double textWidth = 0.0f;
            double textHeight = 0.0f;

            // Occurrence numbers start at 1, as built in FindWordToClick.
            Rect[] rects = Page.GetWordRects(word, wordOccurance);
            int rectangleToClickOn = GetWidestRect(rects);
            textWidth = rects[rectangleToClickOn].Center.X;
            textHeight = rects[rectangleToClickOn].Center.Y;

            Point WordToClick = new Point(textWidth, textHeight);
            // The log shows the span from the first rectangle's top-left corner to the last
            // rectangle's top-right corner, along with the point that was clicked.
            _logger.Info("Trying to click on word: (" + word + ") Beginning: " + rects[0].TopLeft + " Ending: " + rects[rects.Length - 1].TopRight + " Clicking at: " + WordToClick,false);

            _automation.Controller.ClickOnPoint(WordToClick, null, 0);
        }

        /// <summary>
        /// Returns the index of the widest rectangle; because the comparison is strict, the first
        /// of two equal widths wins.
        /// </summary>
        private int GetWidestRect(Rect[] rects)
        {
            // Stays -1 when the array is empty or no rectangle has a width greater than zero.
            int widestRect = -1;
            double width = 0.0;

            for (int i = 0; i < rects.Length; i++)
            {
                if (rects[i].Width > width)
                {
                    widestRect = i;
                    width = rects[widestRect].Width;
                }
            }

            return widestRect;
        }

        /// <summary>
        /// Turns a lower-cased target name into the form that appears on the page; any word not
        /// listed is returned unchanged, and the checks are exact, case-sensitive string matches.
        /// </summary>
        private string CheckForPunctuation(string word)
        {
            if (word == "question")
                return "?";
            if (word == "exclamation")
                return "!";
            if (word == "quotation")
                return "\"";
            if (word == "'")
                return "pam's";
            if (word == "comma")
                return ",";
            if (word == "im")
                return "i'm";
            if (word == "id")
                return "i'd";
            if (word == "youre")
                return "you're";
            if (word == "its")
                return "it's";
            if (word == "didnt")
                return "didn't";
            if (word == "lets")
                return "let's";
            if (word == "dont")
                return "don't";
            if (word == "isnt")
                return "isn't";
            if (word == "couldnt")
                return "couldn't";
            if (word == "criss")
                return "cris's";
            if (word == "frogs")
                return "frog's";
            if (word == "cant")
                return "can't";
            return word;
        }

        #endregion
    }
}
