/*
 * Drives the ListenToAStory activity through an automated test run. Most [State] methods first run
 * the activity's own step for that state, then look at the current interaction number to press
 * buttons, take screenshots or advance a small automation state machine. The story is read twice.
 * On the first pass each page is screenshotted and compared against a baseline image, and every
 * word of every text box is clicked in turn; after the last page MoveOn is pressed. On the second
 * pass pages are only turned, and then the final result is posted. ProcessPageTurnsAndWordClicks
 * keeps that machine in _automation.State, while PageTurn and ClickOnWord each perform one step
 * that may need several calls. The screenshot and compare callbacks and the word-click handler
 * share imageCompareDone, wordIndex and _startTime with the machine, so page turns wait for the
 * image compare and each click waits for its event.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Imagine.Activities.Book;
using Imagine.Activities.Book.Events;
using Imagine.Activities.ListenToAStory;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.UI;
using UnityEngine;
using Rect = QuaviTix.Rect;
using AudioType = Imagine.Interface.Enum.AudioType;

namespace Imagine.Activities.Test_ListenToAStory {

    [AutomationActivityTest]
    public partial class Test_ListenToAStory : ListenToAStory.ListenToAStory {
        #region Members

        private readonly IAutomation _automation;
        private readonly ILogger _logger;

        /// <summary>
        /// Set once the final result has been posted, so that PostFinalResult runs only once; after
        /// that, interaction 7 of the reading state hands control on through AutomationLetsGo.
        /// </summary>
        private bool posted;

        /// <summary>
        /// Copy of StateManager.Interaction taken at the start of each state method, before the
        /// activity's own step runs, so the switch acts on the interaction that was current on
        /// entry.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is cleared by any caught exception, failed or unknown image compare, or
        /// wrong word click; before posting it is replaced by the value VerifyFlowAtEnd returns.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Cleared when a screenshot is sent for comparison and set again when the compare result
        /// arrives; PageTurn does nothing until it is true, so a page is never turned before its
        /// image has been compared.
        /// </summary>
        private bool imageCompareDone;
        /// <summary>
        /// Label used only in compare log messages, built as
        /// "&lt;DataSet&gt;-&lt;ImageName&gt;.png".
        /// </summary>
        private string ImageBeingCompared = string.Empty;
        private string ImageName = string.Empty;
        /// <summary>
        /// Current and target positions of the touch-screen drag; they are kept as fields because
        /// PageTurn advances walkingPoint by ref across several calls.
        /// </summary>
        private Point walkingPoint;
        private Point dropSpot;
        /// <summary>
        /// Word most recently targeted by ClickOnWord, with punctuation and &lt;b&gt;, &lt;u&gt;
        /// and &lt;i&gt; tags removed; the click handler compares the clicked word against it.
        /// </summary>
        private string workingWord;
        /// <summary>
        /// Shared timestamp behind every delay in this class: the waitTime pauses, the 1000 ms wait
        /// after a click and the 500 ms wait in WordClicked. It is reset on page turns and by the
        /// click handler.
        /// </summary>
        private DateTime _startTime;
        private readonly IDateTime _autoDateTime;
        private readonly IAutomationDetector _automationDetector;

        /// <summary>
        /// Page counter for screenshot names, advanced after each use, so the first page image is
        /// "Page-1"; it only advances on the first pass.
        /// </summary>
        private int PageNum = 1;
        /// <summary>
        /// False during the first pass (screenshots and word clicks). Set true when MoveOn is
        /// pressed after the last page, which switches every later step to turning pages and
        /// finally posting results.
        /// </summary>
        private bool PlayAgainDone;
        private bool lastPage;
        /// <summary>
        /// Set once the last page has no words left to click; interactions 7 and 2 wait for it
        /// before starting the second pass.
        /// </summary>
        private bool lastPageWordClickDone;
        /// <summary>
        /// Read in ClickOnWord, where lastPage set and this false holds back all clicking.
        /// </summary>
        private bool letsGoAudioPlayed;
        private bool snapshotDone;

        /// <summary>
        /// Position of the next word to click inside wordList[groupIndex]; the click handler
        /// increments it and ClickOnWord resets it when moving to the next group.
        /// </summary>
        private int wordIndex;
        private int groupIndex;
        /// <summary>
        /// Pause in milliseconds before screenshots and page processing; interaction 0 of the intro
        /// replaces it with 99 outside GUI mode or 3000 in GUI mode.
        /// </summary>
        private int waitTime = 2000;
        /// <summary>
        /// Words of the current page, one inner list per text box, as returned by
        /// test_page.GetWordsGroupedByTextBox; it is refreshed at the start of each page and after
        /// each click.
        /// </summary>
        private List<List<string>> wordList;
        /// <summary>
        /// Maps each lowercased word of the current group to how many times it has been clicked so
        /// far, so repeated words are located by instance number.
        /// </summary>
        private Dictionary<string, int> playedWordList = new Dictionary<string, int>();
        private int wordCount;
        /// <summary>
        /// Automation state to restore while a page turn is still in progress; it starts at 0.
        /// </summary>
        private int previous_automationState;

        #endregion

        public override bool IsPrintingEnabled { get { return true; } } // this activity is printable
        #region Constructor
        public Test_ListenToAStory(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime,
                                   IAutomationDetector automationDetector)
            : base(dependencies, dateTime) {
            _autoDateTime = dateTime;
            _automationDetector = automationDetector;
            _automation = auto;
            _logger = dependencies.Logger;

            // Registers this activity with the automation framework before any flow entries are
            // added.
            _automation.SetupAutomation(this, true);
            var automationStateLength = 0;

            // Flow records the expected state sequence in the order added, each entry as "<state
            // number>.0"; every state method calls VerifyFlow with its state at interaction 0.
            _automation.Flow.Add(string.Format("{0}.{1}", (int)ActivityStates.Intro, automationStateLength));
            _automation.Flow.Add(string.Format("{0}.{1}", (int)ActivityStates.PresentTargetWords,
                                               automationStateLength));
            _automation.Flow.Add(string.Format("{0}.{1}", (int)ActivityStates.SetupFirstPage, automationStateLength));
            _automation.Flow.Add(string.Format("{0}.{1}", (int)ActivityStates.ReadingThroughBook, automationStateLength));
            _automation.Flow.Add(string.Format("{0}.{1}", (int)ActivityStates.WordClicked, automationStateLength));

            // The second story plays a animation at the end and this interaction was added.
            if (DataSet >= 22 && DataSet <= 26) {
                _automation.Flow.Add(string.Format("{0}.{1}", (int)ActivityStates.PlayStoryAnimation,
                                                   automationStateLength));
            }

            // Included for DataSet 1 to 10 and 16 to 42; for example, 5 and 20 add the entry,
            // while 12 and 45 do not.
            if (DataSet <= 10 || (DataSet >= 16 && DataSet <= 42)) {
                _automation.Flow.Add(string.Format("{0}.{1}", (int)ActivityStates.PlayedForeverTargetWord,
                                                   automationStateLength));
            }
        }
        #endregion

        #region State Machine
        /// <summary>
        ///   Intro state.
        /// </summary>
        [State((int)ActivityStates.Intro)]
        public void State1() {
            // When the framework reports the activity should end, the state step is skipped and
            // the activity exits through LetsGo.
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try {
                _currentInteraction = StateManager.Interaction;
                // The inner try catches exceptions from the activity's own step (logged as product
                // failures), and the outer try catches errors in the automation switch (logged as
                // script errors). Both clear _passed and set EndTest.
                try { Intro(); }
                catch (Exception ex) {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" +
                                  StateManager.Interaction +
                                  " due to Product exception : " + ex.Message);
                    _logger.Error(ex.StackTrace);
                    _passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction) {
                    case -1: break;
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Outside GUI mode the pauses become almost immediate; in GUI mode they
                        // leave 3 seconds for the screen to settle.
                        if (!_automationDetector.IsGUIMode) { waitTime = 99; }
                        else { waitTime = 3000; }
                        AccountForSpecialAudioFilesThatAreNotUsedYet();
                        break;
                    case 15: break;
                }
            }
            catch (Exception ex) {
                _logger.Error("Script error in State:Interaction " + StateManager.State + ":" + StateManager.Interaction +
                              " : " + ex.Message);
                _logger.Error(ex.StackTrace);
                _passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Outside GUI mode, initializes a fixed set of voice clips through InitializeAudio, and
        /// adds "cover" only when DataSet is below 11. In GUI mode it does nothing.
        /// </summary>
        private void AccountForSpecialAudioFilesThatAreNotUsedYet() {
            if (!_automationDetector.IsGUIMode) {
                if (DataSet < 11) {
                    InitializeAudio("cover", AudioType.Voice);
                }

                InitializeAudio("phraseDef1", AudioType.Voice);
                InitializeAudio("phraseDef2", AudioType.Voice);
                InitializeAudio("LTAS_to_go_on", AudioType.Voice);
                InitializeAudio("emptyaudio", AudioType.Voice);
            }
        }

        /// <summary>
        ///   PresentTargetWords state.
        /// </summary>
        [State((int)ActivityStates.PresentTargetWords)]
        public void State2() {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try {
                _currentInteraction = StateManager.Interaction;
                try { PresentTargetWords(); }
                catch (Exception ex) {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" +
                                  StateManager.Interaction +
                                  " due to Product exception : " + ex.Message);
                    _logger.Error(ex.StackTrace);
                    _passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction) {
                    case -1:
                        break;
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 15:
                        // A null IsShowing is treated as not showing.
                        if (UtilBar.IsShowing ?? false) {
                            if (_automation.Verbose && _automation.Verbose) {
                                _logger.Info("**** DEBUG **** -- Disable the UtilBar!", forceUpload: false);
                            }
                            UtilBar.Disable();
                        }
                        // Resets the automation state so that interaction 16 takes its screenshot.
                        _automation.State = 0;
                        snapshotDone = false;
                        break;
                    case 16:
                        // Moving State from 0 to 1 makes any further call at this interaction skip
                        // the screenshot, so the intro image is captured once.
                        if (_automation.State == 0) {
                            ImageName = "IntroScreen";
                            snapshotDone = false;
                            if (_automation.Verbose) {
                                _logger.Info(
                                    "@@@@ DEBUG @@@@ - 2.16 - automation.state = " + _automation.State +
                                    " ScreenShot - (" + ImageName + ")",
                                    forceUpload: false);
                            }
                            _automation.TakeScreenshot(FirstScreenshotDone);
                            _automation.State++;
                        }
                        break;
                    case 17:
                        if (NavBar.IsShowing ?? false) {
                            // Advances past the target-word presentation and resets State for the
                            // next phase.
                            OnMoveOnButton();
                        }
                        _automation.State = 0;
                        break;
                }
            }
            catch (Exception ex) {
                _logger.Error("Script error in State:Interaction " + StateManager.State + ":" + StateManager.Interaction +
                              " : " + ex.Message);
                _logger.Error(ex.StackTrace);
                _passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        ///   PlayedForeverTargetWord state.
        /// </summary>
        [State((int)ActivityStates.PlayedForeverTargetWord)]
        public void State4() { _automation.EmptyAutomationState(LookForWords, StateManager.State, StateManager.Interaction); }

        /// <summary>
        /// Like State4, but with LetsGo as the step passed to EmptyAutomationState.
        /// </summary>
        [State((int)ActivityStates.LookForWords)]
        public void State11() { _automation.EmptyAutomationState(LetsGo, StateManager.State, StateManager.Interaction); }

        /// <summary>
        ///   PlayStoryAnimation state.
        /// </summary>
        [State((int)ActivityStates.PlayStoryAnimation)]
        public void State29() {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try {
                _currentInteraction = StateManager.Interaction;
                try { PlayStoryAnimation(); }
                catch (Exception ex) {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" +
                                  StateManager.Interaction + " due to Product exception : " + ex.Message);
                    _logger.Error(ex.StackTrace);
                    _passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 4:
                        // Only when MoveOn is both enabled and the nav bar is showing is the
                        // animation finished: State is set to 1 and MoveOn is pressed.
                        if (NavBar.IsButtonEnabled(NavBarButton.MoveOn) && (NavBar.IsShowing ?? false)) {
                            _automation.State = 1;
                            OnMoveOnButton();
                        }
                        break;
                }
            }
            catch (Exception ex) {
                _logger.Error("Script error in State:Interaction " + StateManager.State + ":" + StateManager.Interaction +
                              " : " + ex.Message);
                _logger.Error(ex.StackTrace);
                _passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        ///   SetupFirstPage state.
        /// </summary>
        [State((int)ActivityStates.SetupFirstPage)]
        public void State300() {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try {
                _currentInteraction = StateManager.Interaction;
                try { SetupFirstPage(); }
                catch (Exception ex) {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" +
                                  StateManager.Interaction +
                                  " due to Product exception : " + ex.Message);
                    _logger.Error(ex.StackTrace);
                    _passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction) {
                    case -1:
                        break;
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 4:
                        if (UtilBar.IsShowing ?? false) {
                            // Hides the utility bar so it does not appear in the cover screenshot
                            // or get in the way of clicks.
                            UtilBar.LegacyHide(true);
                        }
                        break;
                    case 5:
                        // Starts the waitTime timer and puts the machine in the page-turn state
                        // (-3), releasing any held mouse button first.
                        _startTime = _autoDateTime.Now;
                        _automation.State = -3;
                        snapshotDone = false;
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(0);
                        }
                        break;
                    case 6:
                        // Until snapshotDone is set (by the screenshot callback, or directly on
                        // the second pass), waits waitTime and then captures "CoverPage" once.
                        // After that, each waitTime interval drives the machine, whose -3 state
                        // turns past the cover.
                        if (!snapshotDone) {
                            if ((_autoDateTime.Now - _startTime).TotalMilliseconds > waitTime) {
                                if (_automation.State == -3 && !PlayAgainDone) {
                                    ImageName = "CoverPage";
                                    if (_automation.Verbose) {
                                        _logger.Info(
                                            "@@@@ DEBUG @@@@ - 300.5 - automation.state = " + _automation.State +
                                            " ScreenShot - (" + ImageName + ")",
                                            forceUpload: false);
                                    }
                                    snapshotDone = false;
                                    _automation.TakeScreenshot(FirstScreenshotDone);
                                    // Restarting the timer here delays the next attempt by another
                                    // waitTime, while the screenshot callback is still pending.
                                    _startTime = _autoDateTime.Now;
                                }
                                // On the second pass no cover screenshot is taken, so the snapshot
                                // is marked as done and the timer restarted.
                                if (PlayAgainDone == true) {
                                    snapshotDone = true;
                                    _startTime = _autoDateTime.Now;
                                }
                            }
                        }
                        else {
                            if ((_autoDateTime.Now - _startTime).TotalMilliseconds > waitTime) {
                                ProcessPageTurnsAndWordClicks();
                            }
                        }
                        break;
                }
            }
            catch (Exception ex) {
                _logger.Error("Script error in State:Interaction " + StateManager.State + ":" + StateManager.Interaction +
                              " : " + ex.Message);
                _logger.Error(ex.StackTrace);
                _passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        ///   Reading State.
        /// </summary>
        [State((int)ActivityStates.ReadingThroughBook)]
        public void State301() {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try {
                _currentInteraction = StateManager.Interaction;
                try { ReadingThroughTheBook(); }
                catch (Exception ex) {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" +
                                  StateManager.Interaction +
                                  " due to Product exception : " + ex.Message);
                    _logger.Error(ex.StackTrace);
                    _passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction) {
                    case -1:
                        break;
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 3:
                        if (UtilBar.IsShowing ?? false) {
                            UtilBar.LegacyHide(true);
                        }

                        _startTime = _autoDateTime.Now;
                        snapshotDone = false;
                        // Refreshes the word groups for the newly shown page before any clicking.
                        wordList = test_page.GetWordsGroupedByTextBox();

                        // The second pass starts each page in the page-turn state (-3). The first
                        // pass starts at 0, which steps through 1 and 2 to reach the word-click
                        // state 3.
                        if (PlayAgainDone) {
                            _automation.State = -3;
                        }
                        else {
                            _automation.State = 0;
                        }

                        // Detaching before attaching keeps exactly one subscription, even though
                        // this interaction runs again on every page.
                        test_page.WordMouseLeftButtonClick -= test_page_WordMouseLeftButtonClick;
                        test_page.WordMouseLeftButtonClick += test_page_WordMouseLeftButtonClick;

                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(0);
                        }
                        break;
                    case 4:
                        // The first pass screenshots each page once: State 0→1 blocks repeats, and
                        // PageNum post-increments (Page-1, then Page-2).
                        if (_automation.State == 0 && !PlayAgainDone) {
                            _automation.State++;
                            ImageName = "Page-" + PageNum++;
                            if (_automation.Verbose) {
                                _logger.Info(
                                    "@@@@ DEBUG @@@@ - 301.4 - automation.state = " + _automation.State +
                                    " ScreenShot - (" + ImageName + ")",
                                    forceUpload: false);
                            }
                            snapshotDone = false;
                            _automation.TakeScreenshot(FirstScreenshotDone);
                        }
                        if ((_autoDateTime.Now - _startTime).TotalMilliseconds > waitTime) {
                            ProcessPageTurnsAndWordClicks();
                        }
                        else { StateManager.RepeatInteraction(); }
                        break;
                    case 5:
                        if ((_autoDateTime.Now - _startTime).TotalMilliseconds > waitTime) {
                            ProcessPageTurnsAndWordClicks();
                        }

                        // Clears snapshotDone so the next page's screenshot sequence starts fresh.
                        snapshotDone = false;
                        break;
                    case 7:
                        // Reached once the last page has been fully clicked and PageNext is
                        // enabled. It either posts the final result (second pass, once, with no
                        // HTTP request pending), hands on after posting, or presses MoveOn to
                        // start the second pass, resetting the indices and the state.
                        if (NavBar.IsButtonEnabled(NavBarButton.PageNext) && lastPageWordClickDone) {
                            if (_automation.State == -3 && !PlayAgainDone) {
                                _automation.State++;
                                ImageName = "Page-" + PageNum++;
                                if (_automation.Verbose) {
                                    _logger.Info(
                                        "@@@@ DEBUG @@@@ - 301.7 - automation.state = " + _automation.State +
                                        " automation.TakeScreenshotnShot - (" + ImageName + ")",
                                        forceUpload: false);
                                }
                                snapshotDone = false;
                                _automation.TakeScreenshot(FirstScreenshotDone);
                            }
                            if (posted) { _automation.AutomationLetsGo(this); }

                            // VerifyFlowAtEnd folds the flow check into _passed just before the
                            // single post.
                            if (!posted && PlayAgainDone && !_automation.IsHTTPProcessing) {
                                _passed = _automation.VerifyFlowAtEnd(_passed);

                                posted = true;
                                _logger.Info("Automation Posting Results!", forceUpload: false);
                                _automation.PostFinalResult(_passed);
                            }

                            if (!PlayAgainDone && (NavBar.IsShowing ?? false)) {
                                _logger.Info("Pressing the MoveOn Button to play story again!", forceUpload: false);
                                PlayAgainDone = true;
                                _automation.State = 0;
                                groupIndex = 0;
                                wordCount = 0;
                                wordIndex = 0;
                                OnMoveOnButton();

                                if (_automation.Controller.IsProcessingClick) {
                                    _automation.Controller.ReleaseMouseButton(0);
                                }
                            }
                            snapshotDone = false;
                        }
                        else {
                            // Otherwise the page is still in progress: on the first pass at state
                            // -3 a page screenshot is taken, and after waitTime the machine is
                            // stepped.
                            if (_automation.State == -3 && !PlayAgainDone) {
                                _automation.State++;
                                ImageName = "Page-" + PageNum++;
                                if (_automation.Verbose) {
                                    _logger.Info(
                                        "@@@@ DEBUG @@@@ - 301.7 - automation.state = " + _automation.State +
                                        " ScreenShot - (" + ImageName + "), PlayAgainDone = (" + PlayAgainDone + ")",
                                        forceUpload: false);
                                }
                                snapshotDone = false;
                                _automation.TakeScreenshot(FirstScreenshotDone);
                            }

                            if ((_autoDateTime.Now - _startTime).TotalMilliseconds > waitTime) {
                                // On the second pass State is forced to -3, so only page turns
                                // happen. On a touch screen during the first pass, state 0 is
                                // bumped to 1 before the machine runs.
                                if ((PlayAgainDone && !IsTouchScreen) || (IsTouchScreen && _automation.State == 0)) {
                                    _automation.State++;
                                }
                                if (PlayAgainDone) { _automation.State = -3; }

                                ProcessPageTurnsAndWordClicks();
                            }
                        }
                        break;
                }
            }
            catch (Exception ex) {
                _logger.Error("Script error in State:Interaction " + StateManager.State + ":" + StateManager.Interaction +
                              " : " + ex.Message);
                _logger.Error(ex.StackTrace);
                _passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        ///   Word clicked state.
        /// </summary>
        [State((int)ActivityStates.WordClicked)]
        public void State302() {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try {
                _currentInteraction = StateManager.Interaction;
                try { WordClicked(); }
                catch (Exception ex) {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" +
                                  StateManager.Interaction +
                                  " due to Product exception : " + ex.Message);
                    _logger.Error(ex.StackTrace);
                    _passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 1:
                        // Repeats this interaction until 500 ms have passed since _startTime,
                        // which the click handler resets, giving the clicked word's response time
                        // to start.
                        if (!((_autoDateTime.Now - _startTime).TotalMilliseconds > 500)) {
                            StateManager.RepeatInteraction();
                        }
                        break;
                    case 2:
                        // After the last page's words are done, starts the second pass exactly as
                        // interaction 7 of the reading state does; otherwise the machine keeps
                        // clicking.
                        if (lastPageWordClickDone) {
                            _logger.Info("Pressing the MoveOn Button to play story again!", forceUpload: false);
                            PlayAgainDone = true;
                            _automation.State = 0;
                            groupIndex = 0;
                            wordCount = 0;
                            wordIndex = 0;
                            OnMoveOnButton();

                            if (_automation.Controller.IsProcessingClick) {
                                _automation.Controller.ReleaseMouseButton(0);
                            }
                        }
                        else { ProcessPageTurnsAndWordClicks(); }
                        break;
                }
            }
            catch (Exception ex) {
                _logger.Error("Script error in State:Interaction " + StateManager.State + ":" + StateManager.Interaction +
                              " : " + ex.Message);
                _logger.Error(ex.StackTrace);
                _passed = false;
                _automation.EndTest = true;
            }
        }
        #endregion

        #region process testing methods

        /// <summary>
        ///   Processes the page turns and word clicks.
        /// </summary>
        public void ProcessPageTurnsAndWordClicks() {
            // Each call performs one step of the automation state machine and returns, so callers
            // invoke it repeatedly from state interactions. -3 turns a page, -2 waits after a
            // click, 0 and 1 only count up, 2 loads the current group's words, and 3 clicks the
            // next word or finishes the page.
            bool result;
            switch (_automation.State) {
                // Flipping pages
                case (-3 + 0):
                    // During the page turn State holds the value saved before it. If PageTurn is
                    // not finished (it returns false while pressing, dragging or waiting for the
                    // image compare), that value is saved again and State returns to -3, so the
                    // turn resumes on the next call.
                    _automation.State = previous_automationState;
                    result = PageTurn();
                    if (result) {
                        // Once the page has turned, the first pass waits for words (-2) and the
                        // second pass goes straight to the next turn (-3); the group and word
                        // indices restart at the top of the new page.
                        _automation.State = PlayAgainDone ? (-3 + 0) : (-2 + 0);
                        previous_automationState = 0;
                        groupIndex = 0;
                        wordIndex = 0;
                        _startTime = _autoDateTime.Now;
                    }
                    else {
                        previous_automationState = _automation.State;
                        _automation.State = -3 + 0;
                    }
                    break;

                // Clicking words
                case (-2 + 0):
                    // Waits more than 1000 ms after the last click or page turn before acting, so
                    // the product can process it.
                    if ((_autoDateTime.Now - _startTime).TotalMilliseconds <= 1000) { break; }

                    wordList = test_page.GetWordsGroupedByTextBox();
                    // A click still held is released first. If every word of the group has been
                    // clicked, the machine returns to state 3; otherwise PreviousState is called.
                    if (_automation.Controller.IsProcessingClick) {
                        _automation.Controller.ReleaseMouseButton(0);
                    }
                    else if (wordIndex >= wordCount) {
                        _automation.State = 3 + 0;
                    }
                    else {
                        _automation.PreviousState();
                    }
                    break;

                case (0 + 0):
                case (1 + 0):
                    _automation.State++;
                    break;

                case (2 + 0):
                    // Builds the per-group instance counts, each starting at 0, from the
                    // lowercased words of the current text box; wordCount is the group's full word
                    // count, duplicates included.
                    wordCount = 0;
                    playedWordList.Clear();
                    foreach (string w in wordList[groupIndex]) {
                        if (!playedWordList.ContainsKey(w.ToLower())) {
                            playedWordList.Add(w.ToLower(), 0);
                        }
                    }
                    wordCount = wordList[groupIndex].Count;
                    _automation.State++;
                    break;

                case (3 + 0):
                    // While groups remain, an empty group on the last page ends the clicking
                    // there; otherwise one click step runs. Past the last group, the page is
                    // marked finished if it is the last one, and the machine moves to the
                    // page-turn state.
                    if (groupIndex < wordList.Count) {
                        if (wordList[groupIndex].Count == 0 && _page.PageNumber == _endPageIndex) {
                            lastPageWordClickDone = true;
                        }
                        else {
                            // Clicking on words brings us to -2 + 0
                            ClickOnWord(-2 + 0);
                        }
                    }
                    else {
                        if ((_page.PageNumber + 1) > _endPageIndex) {
                            lastPageWordClickDone = true;
                        }
                        _automation.State = (-3 + 0);
                    }
                    break;

                default:
                    break;
            }
            // After any step, reaching state 4 with PageNext enabled hands control on through
            // AutomationLetsGo.
            if (_automation.State == 4 + 0 && NavBar.IsButtonEnabled(NavBarButton.PageNext)) { _automation.AutomationLetsGo(this); }
        }

        /// <summary>
        /// Performs at most one click per call. It either rebuilds the counts at the first word of
        /// a group, moves to the next group when the index runs past the last word, or clicks the
        /// current word and sets State to processState so the machine waits for the click.
        /// </summary>
        private void ClickOnWord(int processState) {
            // Characters trimmed from both ends of a word before it is looked up, so "dog," and
            // "dog." both become "dog".
            var nonasks = new[] { ' ', '[', ':', ';', '!', '?', ',', '.', '"', ']' };
            // At the first word of a group, recount its words and instances for the group now
            // current, then move to the next group once past its last word.
            if (wordIndex == 0 && groupIndex < wordList.Count) {
                playedWordList.Clear();
                foreach (string w in wordList[groupIndex]) {
                    if (!playedWordList.ContainsKey(w.ToLower())) {
                        playedWordList.Add(w.ToLower(), 0);
                    }
                }
                wordCount = wordList[groupIndex].Count;
            }
            if (wordIndex > (wordCount - 1) && groupIndex < wordList.Count) {
                groupIndex++;
                wordIndex = 0;
            }
            else if (wordList[groupIndex].Count == 0) {
                // There is nothing to click
            }
            else {
                // Trim removes only leading and trailing characters; the formatting tags are
                // stripped afterwards, so "<b>dog</b>," loses its comma first and then its tags.
                workingWord = wordList[groupIndex][wordIndex].Trim(nonasks);

                if (workingWord.Contains("<b>")) {
                    workingWord = Regex.Replace(workingWord, "<b>", string.Empty);
                    workingWord = Regex.Replace(workingWord, "</b>", string.Empty);
                }

                if (workingWord.Contains("<u>")) {
                    workingWord = Regex.Replace(workingWord, "<u>", string.Empty);
                    workingWord = Regex.Replace(workingWord, "</u>", string.Empty);
                }

                if (workingWord.Contains("<i>")) {
                    workingWord = Regex.Replace(workingWord, "<i>", string.Empty);
                    workingWord = Regex.Replace(workingWord, "</i>", string.Empty);
                }

                if (lastPage && !letsGoAudioPlayed) {
                    // Do nothing, because on the last word, the user must wait until the "let's go" audio is played to click the next page
                }
                else if (!string.IsNullOrEmpty(workingWord)) {
                    // The instance is the 1-based count of this word's clicks within the group.
                    // For the group "The cat saw the dog", the first "The" gets instance 1 and the
                    // second "the" gets instance 2. A word that does not match any key keeps
                    // instance 0.
                    int instance = 0;
                    if (playedWordList.ContainsKey(workingWord.ToLower())) {
                        playedWordList[workingWord.ToLower()]++;
                        instance = playedWordList[workingWord.ToLower()];
                    }

                    _logger.Info("Getting word: (" + workingWord + ") Index: " + wordIndex + " Instance in sentence: " +
                                 instance, forceUpload: false);

                    var rectangles = test_page.GetWordRects(workingWord, instance);
                    // Clicks the centre of the first rectangle returned for that word and
                    // instance.
                    var x = rectangles[0].Center.X;
                    var y = rectangles[0].Center.Y;
                    var clickPoint = new Point(x, y);
                    if (_automation.Verbose) {
                        _logger.Info("@@@@ DEBUG @@@@ - Trying to click on: (" + workingWord + ") Beginning: " + rectangles[0].TopLeft +
                                     " Ending: " + rectangles[0].TopRight + " Clicking at: " + clickPoint, forceUpload: false);
                    }
                    _automation.Controller.ClickOnPoint(clickPoint, null, 0);

                    _automation.State = processState;
                }
                else {
                    // A word that trims to empty, such as a lone ".", is skipped without a click.
                    wordIndex++;
                }
            }
        }

        /// <summary>
        /// Returns true only when a full page turn has been performed, and false while one is
        /// pending, so it must be called repeatedly. Nothing happens until the last screenshot's
        /// image compare has finished.
        /// </summary>
        public bool PageTurn() {

            if (imageCompareDone) {
                if (IsTouchScreen) {
                    // On a touch screen the first call presses at (790,300). Later calls move
                    // walkingPoint toward (575,300) through WalkToPoint, and the button is
                    // released when WalkToPoint reports that the drag has arrived.
                    if (!_automation.Controller.IsProcessingClick) {
                        walkingPoint = new Point(790, 300);
                        dropSpot = new Point(575, 300);
                        _automation.Controller.ClickOnPoint(walkingPoint, null, 0);
                        return false;
                    }
                    if (_automation.Controller.WalkToPoint(ref walkingPoint, dropSpot, 20, true)) {
                        _automation.Controller.ReleaseMouseButton(0);
                    }
                    else {
                        return false;
                    }
                }
                else {
                    if (!_automation.Controller.IsProcessingClick) {
                        // Without touch, one call presses at one pixel past the page sprite's
                        // width (Width - -1 equals Width + 1) and the next call releases there.
                        dropSpot = new Point(GpageSprite.Width - -1, 1);
                        _automation.Controller.ClickOnPoint(dropSpot, null, 0);
                        return false;
                    }
                    _automation.Controller.ReleaseMouseButton(0);
                }
                return true;
            }
            return false;
        }

        #endregion

        #region Screenshot methods

        /// <summary>
        /// Called with the screenshot bytes after TakeScreenshot. It blocks page turns until the
        /// compare answers, sends the image for comparison against the
        /// "Test_ListenToAStory_&lt;ImageName&gt;" asset for this DataSet, and marks the snapshot
        /// as taken.
        /// </summary>
        private void FirstScreenshotDone(byte[] image) {
            imageCompareDone = false;
            if (_automation.Verbose) {
                _logger.Info("Screenshot Done", forceUpload: false);
            }
            List<string> assetNames = new List<string> { "Test_ListenToAStory_" + ImageName };

            // For example, DataSet 5 with ImageName "Page-2" gives "5-Page-2.png".
            ImageBeingCompared = DataSet + "-" + ImageName + ".png";
            _automation.CompareImage(image, assetNames, "ListenToAStory", DataSet, ImageCompareDone);

            snapshotDone = true;
        }

        /// <summary>
        /// Matches the result case-insensitively: "fail" and any unrecognized text clear _passed,
        /// while pass, new baseline, disabled and not-connected results are only logged. Every
        /// result reopens page turning.
        /// </summary>
        private void ImageCompareDone(string result) {
            if (_automation.Verbose) {
                _logger.Info("Compare Image Done: " + result, forceUpload: false);
            }
            switch (result.ToLower()) {
                case "pass":
                    _logger.Info("Image compare passed for (" + ImageBeingCompared + ")!", forceUpload: false);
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
                    _logger.Info("Image compare disabled.", forceUpload: false);
                    break;
                case "not connected to automation server":
                    _logger.Info("Not Connected to Automation Server.", forceUpload: false);
                    break;
                default:
                    _logger.Error("Unknown result returned from ImageCompare: " + result);
                    _passed = false;
                    break;
            }
            imageCompareDone = true;
        }
        #endregion

        #region Overridden Methods
        public override void EnableUserInput(int timeOutIntervalMs = 15000, bool showNavBarMinimized = false)
        {
            // The caller's timeout is replaced by int.MaxValue milliseconds, so input enabling
            // does not time out during a test run.
            base.EnableUserInput(int.MaxValue, showNavBarMinimized);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Checks that the word the product reports as clicked matches workingWord, ignoring case.
        /// For a clicked word containing an apostrophe only the part before it is compared, so
        /// "dog's" matches "dog". A mismatch clears _passed.
        /// </summary>
        private void test_page_WordMouseLeftButtonClick(object sender, TextBoxWordEventArgs args) {
            _logger.Info("Word Clicked by automation " + args.Word, forceUpload: false);
            if (workingWord.ToLower() != args.Word.ToLower()) {
                if (!args.Word.Contains("\'")) {
                    _logger.Error("**AUTOMATION TEST FAILED** - Word clicked (" + args.Word +
                                  "), was NOT intended word to click (" + workingWord.ToLower() + ").");
                    _passed = false;
                }
                else {
                    var values = args.Word.Split('\'');
                    if (values[0].ToLower() != workingWord.ToLower()) {
                        _logger.Error("**AUTOMATION TEST FAILED** - Word clicked (" + values[0].ToLower() +
                                      "), was NOT intended word to click (" + workingWord.ToLower() + ").");
                        _passed = false;
                    }
                }
            }
            // Advancing the index and restarting the timer happen for every click, matched or not.
            // They move ClickOnWord to the next word and start the 1000 ms wait in state -2.
            wordIndex++;
            _startTime = _autoDateTime.Now;
        }
        #endregion


    }
}
