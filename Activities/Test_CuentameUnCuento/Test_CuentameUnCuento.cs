/*
 * Drives the CuentameUnCuento story activity automatically as a regression test. Each [State(n)]
 * method runs the matching base-class step and then, on chosen interactions, takes screenshots,
 * turns pages and clicks words. The page and word work is a small sub-state machine kept in
 * _automation.State and advanced one step per call by ProcessPageTurnsAndWordClicks. ClickOnWord,
 * PageTurn and the word-click event handler share wordList, groupIndex, wordIndex, workingWord and
 * _startTime. The story is read twice: the first pass photographs each page, compares it with a
 * baseline and clicks each non-empty word, and MoveOn on the last page starts a second pass that
 * turns pages without screenshots or clicks. Any exception, failed image compare or wrong clicked
 * word clears _passed, which PostFinalResult reports once at the end.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Attributes;
using Imagine.Activities.ListenToAStory;
using QuaviTix;
using Imagine.Activities;
using Imagine.Activities.Book;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface.Framework;
using Imagine.Interface.Enum;
using UnityEngine;
using System.Text.RegularExpressions;
using Imagine.Activities.Book.Events;
using Imagine.Interface.Primitives;
using Imagine.Interface.TestResults.Enum;
using Imagine.Activities.CuentameUnCuento;

namespace Imagine.Activities.Test_CuentameUnCuento
{
    /// <summary>
    /// Registers the class as an automation activity test. The AutomationMode attributes enable it
    /// for Network and Activity modes with Spanish and for ClientCapture with argument 1, and list
    /// Debug with toTest set to false. Because the class derives from the product activity, each
    /// State method can call the real step through base and then work on the same page, NavBar and
    /// UtilBar objects.
    /// </summary>
    [AutomationActivityTest()]
    [AutomationMode(TestModes.Network | TestModes.Activity, QuaviTix.Language.Spanish, toTest: true)]
    [AutomationMode(TestModes.Debug, toTest: false)]
    [AutomationMode(TestModes.ClientCapture, 1, toTest: true)]
    public class Test_CuentameUnCuento : CuentameUnCuento.CuentameUnCuento
    {
        /// <summary>
        /// Holds StateManager.Interaction as read at the start of the current State method; it
        /// stays -1 until the first one runs.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Automation service that holds the sub-state (State) and provides controller clicks,
        /// screenshots, image compares and result posting.
        /// </summary>
        private readonly IAutomation _automation;

        /// <summary>
        /// Overall verdict. Every failure path sets it to false and nothing sets it back to true,
        /// so a single failure decides the posted result.
        /// </summary>
        private bool _passed = true;
        private readonly ILogger _logger;
        /// <summary>
        /// Guards PostFinalResult so results are posted only once; after that the end-of-story
        /// branches call AutomationLetsGo instead.
        /// </summary>
        private bool posted = false;         //added to see if passed data has been sent back after test pass / fail
        /// <summary>
        /// Starts false and is cleared again in FirstScreenshotDone. PageTurn will not turn until
        /// ImageCompareDone sets it true, so a page is never left before its screenshot has been
        /// compared. On the replay pass no screenshot is taken, and the value left by the last
        /// compare lets the pages turn.
        /// </summary>
        private bool imageCompareDone;  //added to allow the image to compare to complete the loop will not exit test otherwise        

        /// <summary>
        /// Pointer position for the touch-screen drag. WalkToPoint takes it by reference and moves
        /// it toward dropSpot, so it must keep its value between PageTurn calls.
        /// </summary>
        private Point walkingPoint;
        private Point dropSpot;
        /// <summary>
        /// Cleaned text of the word ClickOnWord last aimed at; the click handler checks the word
        /// the product reports against it.
        /// </summary>
        private string workingWord;
        private const float SPEED = 10f;

        /// <summary>
        /// Shared timer, restarted by screenshots, page turns and each handled word click; the
        /// waitTime and 1000 ms checks measure from it.
        /// </summary>
        private DateTime _startTime;
        readonly IDateTime _autoDateTime;
        private readonly IAutomationDetector _automationDetector;
        /// <summary>
        /// False during the first read-through, which takes screenshots and clicks words; it is set
        /// true when MoveOn starts the second pass.
        /// </summary>
        private bool PlayAgainDone = false;
        /// <summary>
        /// File name used only in compare log messages; for example, DataSet 3 and ImageName Page-2
        /// give 3-Page-2.png.
        /// </summary>
        private string ImageBeingCompared = string.Empty;
        private string ImageName = string.Empty;
        private bool lastPage = false;
        /// <summary>
        /// Set by sub-state 3 when the end page has no words left to click. State301 interaction 7
        /// and State302 interaction 2 wait for it before starting the replay or posting results.
        /// </summary>
        private bool lastPageWordClickDone = false;
        private bool letsGoAudioPlayed = false;
        /// <summary>
        /// Makes NavBar.Disable in ClickOnWord run at most once.
        /// </summary>
        private bool _automationHideNavBar = false;

        /// <summary>
        /// Next page number for screenshot names. It is post-incremented each time a page
        /// screenshot is taken, so the first page image is named Page-1.
        /// </summary>
        private int PageNum = 1; 
        /// <summary>
        /// Milliseconds to wait before acting on a page. State1 replaces this default with 99
        /// outside GUI mode and 3000 in GUI mode.
        /// </summary>
        private int waitTime = 2000;
        /// <summary>
        /// Set once a screenshot has been requested (in FirstScreenshotDone) or skipped on replay;
        /// State300 interaction 6 waits for it before turning the cover page.
        /// </summary>
        private bool snapshotDone = false;

        /// <summary>
        /// Per text box, counts how often each lowercased word has been aimed at so far, so a
        /// repeated word resolves to its first, second and later occurrence on the page.
        /// </summary>
        private Dictionary<String, int> playedWordList = new Dictionary<String, int>(); 

        /// <summary>
        /// Position within wordList[groupIndex]; it advances only in the click handler, or in
        /// ClickOnWord when a word trims to nothing.
        /// </summary>
        private int wordIndex = 0;
        private int groupIndex = 0;
        /// <summary>
        /// Words of the current page grouped by text box, as returned by
        /// test_page.GetWordsGroupedByTextBox. It is loaded on entering a page and reloaded after
        /// each post-click wait.
        /// </summary>
        private List<List<string>> wordList = null;
        /// <summary>
        /// Word total of the current text box, repeats included, set in sub-state 2.
        /// </summary>
        private int wordCount = 0;

        /// <summary>
        /// Reports printing as enabled for every run of this test class.
        /// </summary>
        public override bool IsPrintingEnabled { get { return true; } }

        /// <summary>
        /// Sub-state saved by ProcessPageTurnsAndWordClicks while a page turn spans several calls;
        /// reset to 0 when the turn completes.
        /// </summary>
        private int previous_automationState = 0;

        /// <summary>
        /// Keeps the injected clock, detector, automation service and logger, then registers this
        /// instance with the automation service and lists the state.interaction markers the test
        /// expects to pass through.
        /// </summary>
        public Test_CuentameUnCuento(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IAutomationDetector automationDetector)
            : base(dependencies, dateTime)                          //pass dependencies so that it can create the different managers when it gets the current state
        {
            _autoDateTime = dateTime;
            _automationDetector = automationDetector;
            _automation = auto;
            _logger = dependencies.Logger;

            _automation.SetupAutomation(this, true);

            // Each Flow entry is a "state.interaction" string; for example, State 301 interaction
            // 0 gives "301.0". The State methods call VerifyFlow with the same two numbers at
            // interaction 0.
            _automation.Flow.Add(string.Format("{0}.{1}", 1, 0)); // SETUP INTRO PAGE
            _automation.Flow.Add(string.Format("{0}.{1}", 11, 0)); // LET'S GO - Start Common Test Pages
            _automation.Flow.Add(string.Format("{0}.{1}", 300, 0)); // COVER PAGE - Start Dataset Pages
            _automation.Flow.Add(string.Format("{0}.{1}", 301, 0)); // MAIN STORY
            _automation.Flow.Add(string.Format("{0}.{1}", 302, 0)); // WORD CLICKED ON PAGES


        }

        #region State 1 - Setup Intro Page

        /// <summary>
        /// Wraps the product intro. An end request goes straight to LetsGo. A product exception is
        /// logged as a test failure, but the switch still runs. An exception in the test's own code
        /// is caught by the outer handler as a script error. At interaction 0 it records the flow,
        /// picks waitTime for GUI or headless runs, and disables the UtilBar.
        /// </summary>
        [State(1)]
        public void State1()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // Captured before the base step runs, so the switch below uses the interaction
                // this call was entered with.
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.Intro();
                }
                catch (Exception e)
                {
                    // Product failures end the test but are not rethrown, so the switch below
                    // still runs for this interaction.
                    _logger.Error(@"Test FAILED in State:Interaction " + StateManager.State + @":" + StateManager.Interaction + " due to Product exception : " + e.Message);
                    _logger.Error(e.StackTrace);
                    _passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Headless runs wait 99 ms before page actions; GUI runs wait 3000 ms.
                        if (!_automationDetector.IsGUIMode)
                        {
                            waitTime = 99;
                        }

                        else
                        {
                            waitTime = 3000;
                        }

                        // IsShowing is a nullable bool, so only an explicit true disables the bar;
                        // null and false leave it alone.
                        bool? isShowing = UtilBar.IsShowing;

                        if (isShowing == true)
                        {
                            if (_automation.Verbose)
                            {
                                if (_automation.Verbose) _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            }

                            UtilBar.Disable();
                        }

                        AccountForSpecialAudioFilesThatAreNotUsedYet();


                        break;
                }
            }

            catch (Exception e)
            {
                _logger.Error(@"Script error in State:Interaction " + StateManager.State + @":" + StateManager.Interaction + " : " + e.Message);
                _logger.Error(e.StackTrace);
                _passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Registers an audio entry named emptyaudio as story audio with requirement
        /// RequiredOnlyIfDefined, passing true as the last argument to the inherited
        /// InitializeAudio.
        /// </summary>
        private void AccountForSpecialAudioFilesThatAreNotUsedYet()
        {
            InitializeAudio("emptyaudio", Imagine.Interface.Enum.AudioType.Story, Imagine.Interface.Enum.AudioRequirement.RequiredOnlyIfDefined, true);
        }

        #endregion

        #region State 2 - PresentTargetWords

        /// <summary>
        /// Runs the product's target-word presentation and only records the flow at interaction 0;
        /// state 2 is not among the Flow entries listed in the constructor.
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
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.PresentTargetWords();
                }
                catch (Exception e)
                {
                    _logger.Error(@"Test FAILED in State:Interaction " + StateManager.State + @":" + StateManager.Interaction + " due to Product exception : " + e.Message);
                    _logger.Error(e.StackTrace);
                    _passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(@"Script error in State:Interaction " + StateManager.State + @":" + StateManager.Interaction + " : " + e.Message);
                _logger.Error(e.StackTrace);
                _passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion

        #region State 4 - LookForWords

        /// <summary>
        /// Runs the product's LookForWords step; apart from the shared error handling, it only
        /// records the flow at interaction 0.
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
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.LookForWords();
                }

                catch (Exception e)
                {
                    _logger.Error(@"Test FAILED in State:Interaction " + StateManager.State + @":" + StateManager.Interaction + " due to Product exception : " + e.Message);
                    _logger.Error(e.StackTrace);
                    _passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(@"Script error in State:Interaction " + StateManager.State + @":" + StateManager.Interaction + " : " + e.Message);
                _logger.Error(e.StackTrace);
                _passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion

        #region State 11 - Start Common Test Pages

        /// <summary>
        /// Runs the product's LetsGo step. Interaction 0 sets the sub-state to 4, so when
        /// interaction 3 calls ProcessPageTurnsAndWordClicks it either posts the final result
        /// (replay done and MoveOn enabled) or calls AutomationLetsGo.
        /// </summary>
        [State(11)]
        public void State11()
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
                    base.LetsGo();
                }
                catch (Exception e)
                {
                    _logger.Error(@"Test FAILED in State:Interaction " + StateManager.State + @":" + StateManager.Interaction + " due to Product exception : " + e.Message);
                    _logger.Error(e.StackTrace);
                    _passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _automation.State = 4;
                        break;
                    case 3:
                        ProcessPageTurnsAndWordClicks();
                        break;
                }
            }

            catch (Exception e)
            {
                _logger.Error(@"Script error in State:Interaction " + StateManager.State + @":" + StateManager.Interaction + " : " + e.Message);
                _logger.Error(e.StackTrace);
                _passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion

        #region State 29 - PlayStoryAnimation

        /// <summary>
        /// Runs the product's story animation; only interaction 0 has test actions.
        /// </summary>
        [State(29)]
        public void State29()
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
                    base.PlayStoryAnimation();
                }

                catch (Exception e)
                {
                    _logger.Error(@"Test FAILED in State:Interaction " + StateManager.State + @":" + StateManager.Interaction + " due to Product exception : " + e.Message);
                    _logger.Error(e.StackTrace);
                    _passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(@"Script error in State:Interaction " + StateManager.State + @":" + StateManager.Interaction + " : " + e.Message);
                _logger.Error(e.StackTrace);
                _passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion

        #region State 300 - Start Dataset Pages

        /// <summary>
        /// Handles the cover page. Interaction 4 hides the UtilBar, and 5 arms the page-turn
        /// sub-state and the timer. Interaction 6 photographs the cover on the first pass, then
        /// turns to the first page once the screenshot is in and waitTime has passed again.
        /// </summary>
        [State(300)]
        public void State300()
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
                    base.SetupFirstPage();
                }
                catch (Exception e)
                {
                    _logger.Error(@"Test FAILED in State:Interaction " + StateManager.State + @":" + StateManager.Interaction + " due to Product exception : " + e.Message);
                    _logger.Error(e.StackTrace);
                    _passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 4:
                        // Hides the UtilBar on the cover only when IsShowing is explicitly true.
                        bool? isShowing = UtilBar.IsShowing;

                        if (isShowing == true)
                        {
                            UtilBar.LegacyHide(true);
                        }
                        break;
                    case 5:
                        // -3 is the page-turn sub-state; ProcessPageTurnsAndWordClicks keeps
                        // calling PageTurn while it holds.
                        _startTime = _autoDateTime.Now;
                        _automation.State = -3;
                        snapshotDone = false;

                        // Releases any mouse button still held by an earlier automated click
                        // before the cover is photographed.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }

                        break;

                    case 6:
                        if (!snapshotDone)
                        {
                            // Nothing happens until waitTime ms after interaction 5; with waitTime
                            // 3000, for example, the screenshot is requested on the first call at
                            // least 3 s later.
                            if ((_autoDateTime.Now - _startTime).TotalMilliseconds > waitTime)
                            {
                                if (_automation.State == -3 && !PlayAgainDone)
                                {
                                    ImageName = "CoverPage";

                                    if (_automation.Verbose)
                                    {
                                        _logger.Info("@@@@ DEBUG @@@@ - 300.5 - automation.state = " + _automation.State + " ScreenShot - (" + ImageName + ")");
                                    }

                                   // snapshotDone stays false until FirstScreenshotDone sets it,
                                   // and _startTime restarts, so the page turn below waits another
                                   // waitTime after the capture.
                                   snapshotDone = false;
                                    _automation.TakeScreenshot(FirstScreenshotDone);
                                    _startTime = _autoDateTime.Now;

                                }

                                // On the replay pass no cover screenshot is taken; marking the
                                // snapshot done sends the next call straight to the page-turn
                                // timer.
                                if (PlayAgainDone)
                                {
                                    snapshotDone = true;

                                    _startTime = _autoDateTime.Now;
                                }
                            }
                        }

                        else if ((_autoDateTime.Now - _startTime).TotalMilliseconds > waitTime)
                        {

                            // The sub-state is still -3 here, so this drives the page turn, which
                            // also waits for the cover image compare to finish.
                            ProcessPageTurnsAndWordClicks();

                        }



                        break;
                }
            }

            catch (Exception e)
            {
                _logger.Error(@"Script error in State:Interaction " + StateManager.State + @":" + StateManager.Interaction + " : " + e.Message);
                _logger.Error(e.StackTrace);
                _passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion

        #region State 301 - Main Story

        /// <summary>
        /// Drives each story page after the base ReadingThroughTheBook step. Interaction 3 prepares
        /// the page, 4 photographs it and starts word clicking, and 5 continues clicking.
        /// Interaction 7 handles the final page, either posting results or starting the replay with
        /// the MoveOn button.
        /// </summary>
        [State(301)]
        public void State301()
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
                    base.ReadingThroughTheBook();
                }
                catch (Exception e)
                {
                    _logger.Error(@"Test FAILED in State:Interaction " + StateManager.State + @":" + StateManager.Interaction + " due to Product exception : " + e.Message);
                    _logger.Error(e.StackTrace);
                    _passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 3:
                        bool? isShowing = UtilBar.IsShowing;

                        if (isShowing == true)
                        {
                            UtilBar.LegacyHide(true);
                        }

                        _startTime = _autoDateTime.Now;
                        snapshotDone = false;

                        // Loads the page's words, one list per text box, before any word on this
                        // page is clicked.
                        wordList = test_page.GetWordsGroupedByTextBox();

                        // On replay the sub-state goes straight to -3, so the page is only turned;
                        // on the first pass, 0 lets interaction 4 take the page screenshot.
                        if (PlayAgainDone)
                        {
                            _automation.State = -3;
                        }
                        else
                        {
                            _automation.State = 0;
                        }

                        // Unsubscribing first keeps exactly one handler attached, even though this
                        // runs on every page.
                        test_page.WordMouseLeftButtonClick -= test_page_WordMouseLeftButtonClick;
                        test_page.WordMouseLeftButtonClick += test_page_WordMouseLeftButtonClick;

                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }

                        break;

                    case 4:
                        // First pass only: moves the sub-state from 0 to 1 and photographs the
                        // page. With PageNum 2, for example, the image is named Page-2 and PageNum
                        // becomes 3.
                        if (_automation.State == 0 && !PlayAgainDone)
                        {
                            _automation.State++;

                            ImageName = "Page-" + PageNum++;

                            if (_automation.Verbose)
                            {
                                _logger.Info("@@@@ DEBUG @@@@ - 301.4 - automation.state = " + _automation.State + " ScreenShot - (" + ImageName + ")");
                            }

                            snapshotDone = false;
                            _automation.TakeScreenshot(FirstScreenshotDone);
                        }

                        // Before waitTime has passed, StateManager is asked to repeat the
                        // interaction. After that, each call advances the sub-state machine one
                        // step: 1 to 2, then 2 builds the word counts, then 3 starts clicking.
                        if ((_autoDateTime.Now - _startTime).TotalMilliseconds > waitTime)
                        {
                            ProcessPageTurnsAndWordClicks();
                        }

                        else
                        {
                            StateManager.RepeatInteraction();
                        }
                        break;

                    case 5:
                        if ((_autoDateTime.Now - _startTime).TotalMilliseconds > waitTime)
                        {
                            ProcessPageTurnsAndWordClicks();
                        }
                        snapshotDone = false;
                        break;

                    case 7:
                        // The last page counts as finished only when MoveOn is enabled and
                        // sub-state 3 has set lastPageWordClickDone.
                        if (NavBar.IsButtonEnabled(NavBarButton.MoveOn) && lastPageWordClickDone)
                        {
                            if (_automation.State == -3 && !PlayAgainDone)
                            {
                                // On the first pass, reaching here at sub-state -3 means the last
                                // page has not been photographed yet; the increment moves State
                                // off -3, so the screenshot is taken once.
                                _automation.State++;

                                ImageName = "Page-" + PageNum++;

                                if (_automation.Verbose)
                                {
                                    _logger.Info("@@@@ DEBUG @@@@ - 301.7 - automation.state = " + _automation.State + " automation.TakeScreenshotnShot - (" + ImageName + ")");
                                }

                                snapshotDone = false;
                                _automation.TakeScreenshot(FirstScreenshotDone);
                            }

                            // Once results are posted, the activity is handed back through
                            // AutomationLetsGo.
                            if (posted)
                            {
                                _automation.AutomationLetsGo(this);
                            }


                            // Results are sent only on the replay pass and while no HTTP request
                            // is in progress; posted then blocks a second post.
                            if (!posted && PlayAgainDone && _automation.IsHTTPProcessing == false) //also make sure the test has been played (play again done)
                            {
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                posted = true; //make sure the image compares are done
                                _logger.Info("Automation Posting Results!");
                                _automation.PostFinalResult(_passed);
                            }

                            // End of the first pass: resets the word cursors and presses MoveOn to
                            // play the story again. With PlayAgainDone set, later pages turn
                            // without screenshots or clicks.
                            if (!PlayAgainDone)
                            {
                                bool? isNavBarShowing = NavBar.IsShowing;

                                if (isNavBarShowing == true)
                                {
                                    _logger.Info("Pressing the MoveOn Button to play story again!");
                                    PlayAgainDone = true;
                                    _automation.State = 0;
                                    groupIndex = 0;
                                    wordCount = 0;
                                    wordIndex = 0;
                                    OnMoveOnButton();

                                    if (_automation.Controller.IsProcessingClick)
                                    {
                                        _automation.Controller.ReleaseMouseButton();
                                    }
                                }

                            }

                            snapshotDone = false;

                        }

                        else
                        {
                            // Pages reached at interaction 7 before the last-page conditions hold
                            // are photographed on the first pass and then processed once waitTime
                            // has passed.
                            if (_automation.State == -3 && !PlayAgainDone)
                            {
                                _automation.State++;

                                ImageName = "Page-" + PageNum++;

                                if (_automation.Verbose)
                                {
                                    _logger.Info("@@@@ DEBUG @@@@ - 301.7 - automation.state = " + _automation.State + " ScreenShot - (" + ImageName + "), PlayAgainDone = (" + PlayAgainDone + ")");
                                }

                                snapshotDone = false;
                                _automation.TakeScreenshot(FirstScreenshotDone);

                            }

                            if ((_autoDateTime.Now - _startTime).TotalMilliseconds > waitTime)
                            {
                                // && binds tighter than ||, so this reads (replay and not touch)
                                // or (touch and sub-state 0). On replay the next line sets -3 in
                                // any case, so only page turns follow.
                                if (PlayAgainDone && !IsTouchScreen || (IsTouchScreen && _automation.State == 0))
                                {
                                    _automation.State++;
                                }

                                if (PlayAgainDone)
                                {
                                    _automation.State = -3;
                                }

                                ProcessPageTurnsAndWordClicks();
                            }
                        }

                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(@"Script error in State:Interaction " + StateManager.State + @":" + StateManager.Interaction + " : " + e.Message);
                _logger.Error(e.StackTrace);
                _passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion

        #region State 302 - Word Clicked On Pages

        /// <summary>
        /// Runs after the product handles a word click. At interaction 2 it starts the replay when
        /// the last page's words are done; otherwise it continues the word and page loop.
        /// </summary>
        [State(302)]
        public void State302()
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
                    base.WordClicked();
                }
                catch (Exception e)
                {
                    _logger.Error(@"Test FAILED in State:Interaction " + StateManager.State + @":" + StateManager.Interaction + " due to Product exception : " + e.Message);
                    _logger.Error(e.StackTrace);
                    _passed = false;
                    _automation.EndTest = true;
                }



                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        // Same replay start as State301 interaction 7: PlayAgainDone set,
                        // sub-state 0, word cursors reset and MoveOn pressed.
                        if (lastPageWordClickDone)
                        {
                            _logger.Info("Pressing the MoveOn Button to play story again!");
                            PlayAgainDone = true;
                            _automation.State = 0;
                            groupIndex = 0;
                            wordCount = 0;
                            wordIndex = 0;
                            OnMoveOnButton();

                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton();
                            }
                        }

                        else
                        {
                            ProcessPageTurnsAndWordClicks();
                        }

                        break;
                }

            }
            catch (Exception e)
            {
                _logger.Error(@"Script error in State:Interaction " + StateManager.State + @":" + StateManager.Interaction + " : " + e.Message);
                _logger.Error(e.StackTrace);
                _passed = false;
                _automation.EndTest = true;
            }
        }
        #endregion

        #region ProcessPageTurns

        /// <summary>
        /// Advances the sub-state machine by one step per call. -3 turns a page, -2 waits 1000 ms
        /// after a click or turn, and 0 and 1 only count up. 2 builds the word counts for the
        /// current text box, 3 clicks the next word or finishes the page, and 4 posts results or
        /// calls AutomationLetsGo. -1 and any other value do nothing.
        /// </summary>
        public void ProcessPageTurnsAndWordClicks()
        {
            bool tempBoolean;
            switch (_automation.State)
            {
                default:
                    break;

                case -3:
                    // While PageTurn runs, the sub-state holds the saved value. If the turn is not
                    // finished, that value is saved again and -3 restored, so the next call
                    // resumes the same turn.
                    _automation.State = previous_automationState;
                    tempBoolean = PageTurn();

                    // A finished turn resets the text-box cursors and the timer. The first pass
                    // goes to -2 to wait before clicking; the replay stays at -3 to keep turning.
                    if (tempBoolean == true)
                    {
                        if (PlayAgainDone)
                        {
                            _automation.State = -3;
                        }

                        else
                        {
                            _automation.State = -2;
                        }

                        previous_automationState = 0;

                        groupIndex = 0;
                        wordIndex = 0;

                        _startTime = _autoDateTime.Now;
                    }

                    else
                    {
                        previous_automationState = _automation.State;
                        _automation.State = -3;
                    }

                    break;

                case -2:
                    // Waits one second from the last page turn or handled click, then reloads
                    // wordList from test_page.
                    if ((_autoDateTime.Now - _startTime).TotalMilliseconds > 1000)
                    {
                        wordList = test_page.GetWordsGroupedByTextBox();

                        // A held click is released first and the check repeats on a later call.
                        // Once wordIndex has passed the box's last word, sub-state 3 takes over;
                        // otherwise PreviousState is called on the automation object.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        else if (wordIndex >= wordCount)
                        {
                            _automation.State = 3;
                        }
                        else
                        {
                            _automation.PreviousState();
                        }
                    }

                    break;

                case 0:
                    _automation.State++;
                    break;

                case 1:
                    _automation.State++;
                    break;

                // Example: a box [el, perro, el] adds keys el and perro with count 0 but sets
                // wordCount to 3, because repeats are counted.
                case 2:
                    wordCount = 0;
                    playedWordList.Clear();

                    foreach (string item in wordList[groupIndex])
                    {
                        if (!playedWordList.ContainsKey(item.ToLower()))
                        {
                            playedWordList.Add(item.ToLower(), 0);
                        }
                    }

                    wordCount = wordList[groupIndex].Count;

                    _automation.State++;
                    break;

                case 3:
                    // While text boxes remain, an empty box on the end page marks the last page
                    // done. Any other box gets its next word clicked, which leaves sub-state -2 to
                    // wait for the click.
                    if (groupIndex < wordList.Count)
                    {
                        if (wordList[groupIndex].Count == 0 && _page.PageNumber == _endPageIndex)
                        {
                            lastPageWordClickDone = true;
                          }

                        else
                        {
                            ClickOnWord(-2);
                        }
                    }

                    else
                    {
                        // All text boxes are done. On the end page (PageNumber + 1 >
                        // _endPageIndex) the last-page flag is set, and in every case the
                        // sub-state goes to -3 to turn the page.
                        if (_page.PageNumber + 1 > _endPageIndex)
                        {
                          lastPageWordClickDone = true; 
                        }
                       
                        _automation.State = -3;
                    }

                    break;

                case 4:
                    // Posts once, only after the replay and with MoveOn enabled; otherwise hands
                    // back through AutomationLetsGo.
                    if (!posted &&
                        PlayAgainDone &&
                        NavBar.IsButtonEnabled(NavBarButton.MoveOn))
                    {
                        _passed = _automation.VerifyFlowAtEnd(_passed);
                        posted = true;
                        _logger.Info("Automation Posting Results!");
                        _automation.PostFinalResult(_passed);
                    }

                    else
                    {
                        _automation.AutomationLetsGo(this);
                    }
                    break;

                case -1:
                    break;
            }
        }

        /// <summary>
        /// Clicks the next word of the current text box. When wordIndex has passed the box's last
        /// word, it moves to the next box (sub-state 2 rebuilds its counts); after the last box it
        /// leaves sub-state 3, so the next call takes the page-finished branch. Otherwise it cleans
        /// the word, finds the rectangle of the right occurrence and clicks it, then sets the
        /// sub-state to processState. The click handler advances wordIndex, not this method.
        /// </summary>
        private void ClickOnWord(int processState)
        {
            // These characters are trimmed from both ends only, never from inside; for example,
            // "[perro]," becomes perro.
            char[] charsToTrim = { ' ', '[', ':', ';', '!', '?', ',', '.', '\"', ']', '“', '”' };

            // Example: wordCount 3 and wordIndex 3 means all three words are done, so groupIndex
            // advances and wordIndex resets to 0.
            if (wordIndex > wordCount - 1 && groupIndex < wordList.Count)
            {
                groupIndex++;

                wordIndex = 0;

                if (groupIndex < wordList.Count)
                {
                    _automation.State = 2;
                }

                return;
            }

            if (wordList[groupIndex].Count != 0)
            {
                workingWord = wordList[groupIndex][wordIndex].Trim(charsToTrim);

                // Bold, underline and italic tags are removed before the lookup; for example,
                // <b>gato</b> becomes gato.
                if (workingWord.Contains("<b>"))
                {
                    workingWord = Regex.Replace(workingWord, @"<b>", string.Empty);
                    workingWord = Regex.Replace(workingWord, @"</b>", string.Empty);
                }

                if (workingWord.Contains("<u>"))
                {
                    workingWord = Regex.Replace(workingWord, @"<u>", string.Empty);
                    workingWord = Regex.Replace(workingWord, @"</u>", string.Empty);
                }
                if (workingWord.Contains("<i>"))
                {
                    workingWord = Regex.Replace(workingWord, @"<i>", string.Empty);
                    workingWord = Regex.Replace(workingWord, @"</i>", string.Empty);
                }

                //If on the last page and the let's go button has not been clicked yet, must not be able to click words.
                if (lastPage == true && letsGoAudioPlayed == false)
                {
                    return;
                }

                if (!String.IsNullOrEmpty(workingWord))
                {
                    // Stays 0 when the cleaned word is not a key of playedWordList, which happens
                    // when trimming or tag removal changed it: the raw item perro, is stored as
                    // "perro,", so the cleaned perro gets 0. Otherwise it takes the count after
                    // incrementing, so the first el in a box gives 1 and the second gives 2.
                    int instanceInSentence = 0;

                    if (playedWordList.ContainsKey(workingWord.ToLower()))
                    {
                        playedWordList[workingWord.ToLower()] = playedWordList[workingWord.ToLower()] + 1;
                        instanceInSentence = playedWordList[workingWord.ToLower()];

                    }

                    _logger.Info("Getting word: (" + workingWord + ") Index: (" + wordIndex + ") Instance in sentence: (" + instanceInSentence + "), Page: (" + test_page.PageNumber + ").");

                    double x;
                    double y;

                    // Only the first rectangle is used. The click lands 30% into its width at its
                    // vertical centre; for example, left 100, width 50 and centre y 40 give (115,
                    // 40).
                    QuaviTix.Rect[] rects = test_page.GetWordRects(workingWord, instanceInSentence);
                    
                    x = rects[0].TopLeft.X + rects[0].Width * .3;
                    y = rects[0].Center.Y;

                    Point pointFoundByAutomation = new Point(x, y);

                    if (_automation.Verbose) _logger.Info("           ######## DEBUG ######## - Trying to click on: (" + workingWord + ") Beginning: " + rects[0].TopLeft + " Ending: " + rects[0].TopRight + " Clicking at: " + pointFoundByAutomation.ToString() + 
                        ", (Width,Height)=(" + rects[0].Width + "," + rects[0].Height  + "), on Page (" + test_page.PageNumber + ").");

                    // On the end page of datasets 14 and 15 the NavBar is disabled once, guarded
                    // by _automationHideNavBar.
                    if (_currentPageIndex == _endPageIndex)
                    {
                        if (DataSet == 14 || DataSet == 15)
                        {
                            if (_automationHideNavBar == false)
                            {
                                _automationHideNavBar = true;
                                _logger.Info("            #############  DISABLE THE NAVBAR FOR DATASETS 14 and 15 ON THE LAST PAGE SO WORDS CAN BE CLICKED  ###########");
                                NavBar.Disable();
                            }
                        }
                    }

                    _automation.Controller.ClickOnPoint(pointFoundByAutomation);
                    // The only caller passes -2, so the sub-state machine then waits for the click
                    // to be handled.
                    _automation.State = processState;
                }
                else
                {
                    // A word that trims to nothing is skipped without a click; the sub-state stays
                    // 3, so the next call tries the following word.
                    wordIndex++;
                }
            }


        }

        /// <summary>
        /// Performs a page turn over several calls and returns true only on the call that completes
        /// it. Until the last screenshot's image compare has finished, it returns false without
        /// acting. Touch screens press at (790, 300) and move toward (575, 300) through WalkToPoint
        /// with 20f, releasing when that call reports arrival. Other screens press one pixel past
        /// the sprite's width on row 1 and release on the next call.
        /// </summary>
        public bool PageTurn()
        {
            if (imageCompareDone == true)
            {
                if (IsTouchScreen)
                {
                    if (!_automation.Controller.IsProcessingClick)
                    {

                        walkingPoint = new Point(790, 300);
                        dropSpot = new Point(575, 300);
                        
                        _automation.Controller.ClickOnPoint(walkingPoint);
                        return false;
                    }

                    else if (_automation.Controller.WalkToPoint(ref walkingPoint, dropSpot, 20f))
                    {
                        _automation.Controller.ReleaseMouseButton();
                    }

                    else
                    {

                        return false;
                    }

                }

                else
                {
                    if (!_automation.Controller.IsProcessingClick)
                    {
                        dropSpot = new Point(GpageSprite.Width - -1, 1);
                        _automation.Controller.ClickOnPoint(dropSpot);
                        return false;
                    }

                    else 
                    {
                        _automation.Controller.ReleaseMouseButton();
                    }
                }
                return true;
            }
            return false;
        }

        #endregion


        #region First Screenshot Done (Compare Image)


        /// <summary>
        /// Callback for TakeScreenshot. It clears imageCompareDone so PageTurn waits, then sends
        /// the image for comparison under the name Test_CuentameUnCuento_ plus ImageName, with
        /// ImageCompareDone as the callback. It then sets snapshotDone so the waiting State methods
        /// can continue.
        /// </summary>
        private void FirstScreenshotDone(byte[] image)
        {
            imageCompareDone = false;

            if (_automation.Verbose) _logger.Info("Screenshot Done");

            List<string> returnValue = new List<string>()
            {
                "Test_CuentameUnCuento" + "_" + ImageName
            };

            ImageBeingCompared = DataSet.ToString() + "-" + ImageName + ".png";

            _automation.CompareImage(image, returnValue, "CuentameUnCuento", DataSet, ImageCompareDone);
            snapshotDone = true;
        }

        /// <summary>
        /// Handles the compare result, matched case-insensitively through ToLower. fail and any
        /// unrecognised string clear _passed; pass, new baseline, disabled and not-connected
        /// results only log. imageCompareDone is set true in every case, so page turns resume.
        /// </summary>
        private void ImageCompareDone(string result)
        {
            if (_automation.Verbose) _logger.Info("Compare Image Done: " + result);

            switch (result.ToLower())
            {
                case "pass":
                    _logger.Info("Image compare passed for (" + ImageBeingCompared + ")!");
                    break;

                case "fail":
                    _logger.Error("Image compare failed for (" + ImageBeingCompared + ")!");
                    _passed = false;
                    break;

                case "pass - new image saved":
                    _logger.Warning("New baseline image saved.");
                    break;

                case "disabled":
                case "screenshots disabled":
                    _logger.Info("Image compare disabled.");
                    break;

                case "not connected to automation server":
                    _logger.Info("Not Connected to Automation Server.");
                    break;
                default:
                    _logger.Error("Unknown result returned from ImageCompare: " + result);
                    _passed = false;
                    break;
            }

            imageCompareDone = true;
        }
        #endregion

        #region Automation Enable User Input

        /// <summary>
        /// The caller's timeOutIntervalMs is ignored and int.MaxValue is passed instead;
        /// showNavBarMinimized is passed through unchanged.
        /// </summary>
        public override void EnableUserInput(int timeOutIntervalMs = 15000, bool showNavBarMinimized = false)
        {
            //Disable the interaction timeout.
            base.EnableUserInput(int.MaxValue, showNavBarMinimized);
        }

        #endregion

        /// <summary>
        /// Handler for the product's word-click event, attached in State301 interaction 3. A
        /// case-insensitive mismatch with workingWord fails the test, except that a clicked word
        /// containing an apostrophe is compared only up to its first apostrophe, so x'y matches x.
        /// Either way wordIndex advances and _startTime restarts, which sub-state -2 uses to time
        /// its next step.
        /// </summary>
        private void test_page_WordMouseLeftButtonClick(object sender, TextBoxWordEventArgs args)
        {
            _logger.Info("Word Clicked by automation " + args.Word);

            if (workingWord.ToLower() != args.Word.ToLower())
            {
                //If the clicked word carries an apostrophe, compare only the part before it with the intended word.

                if (!args.Word.Contains("'"))
                {
                    _logger.Error("**AUTOMATION TEST FAILED** - Word clicked (" + args.Word + "), was NOT intended word to click (" + workingWord.ToLower() + ") - Page - (" + _page.PageNumber + ").");
                    _passed = false;
                }

                else
                {
                    string[] splitWord = args.Word.Split('\'');

                    if (splitWord[0].ToLower() != workingWord.ToLower())
                    {
                        _logger.Error("**AUTOMATION TEST FAILED** - Word clicked (" + splitWord[0].ToLower() + "), was NOT intended word to click (" + workingWord.ToLower() + ") - Page - (" + _page.PageNumber + ").");
                        _passed = false;
                    }
                }
            }

            wordIndex++;
            _startTime = _autoDateTime.Now;
        }
    }
}
