/*
 * Runs automated tests of the DecodableBooks activity. Each [State(n)] handler first runs the
 * matching base-class step. It then simulates mouse input for the current interaction: clicking
 * the book title, every distinct word on a page, and glossary controls, and turning pages. The
 * constructor records which flow checkpoints are expected, based on DataSet. Per-page fields
 * (testPageTurned, allWordsOnPageClicked, wordIndex, wordsAndInstances) are reset at interaction 0
 * of a page-reading state and then used by ProcessWordClicks. Handlers do at most one click or
 * release per call, so a press and its release happen on separate calls. The final result is
 * posted once, guarded by _posted, before AutomationLetsGo is called.
 */
namespace Imagine.Activities.Test_DecodableBooks__ListenToStory
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Book.Models;
    using QuaviTix;
    using Framework;
    using Imagine.Activities.DecodableBooks;
    using Imagine.Automation;
    using Imagine.Automation.Interface;
    using Imagine.Interface.Attributes;
    using Imagine.Interface.Manager;
    using Imagine.Interface.Primitives;
    using Imagine.Interface.Sprites;
    using Sprites;
    using Imagine.Interface.Framework;

    #endregion

    [AutomationActivityTest]
    public class Test_DecodableBooks__ListenToStory : DecodableBooks
    {
        readonly IAutomation _automation;
        readonly IAutomationDetector _automationDetector;
        readonly ILogger _logger;
        /// <summary>
        /// Set once the final result has been posted, so that States 1105, 1110 and 2105 never post
        /// twice and can move on to AutomationLetsGo afterwards.
        /// </summary>
        bool _posted;
        /// <summary>
        /// Horizontal offset added to the title's left edge when State1103 clicks it. It grows by 2
        /// on every attempt, so successive attempts sweep rightward across the title.
        /// </summary>
        int _X;
        /// <summary>
        /// Counts State1103 calls made while the title has not yet registered a press. The attempt
        /// limit is 60.
        /// </summary>
        int _timesThrough;

        /// <summary>
        /// True once Controller.PageTurn has reported success for the current page. It is reset at
        /// interaction 0 of States 1104 and 2104, so each page is turned exactly once.
        /// </summary>
        bool testPageTurned;
        bool allWordsOnPageClicked;
        /// <summary>
        /// Set by the Pressed handler attached to the title sprite at interaction 4 of State1103.
        /// It is read at interaction 5.
        /// </summary>
        bool _titlePressed;
        /// <summary>
        /// Maps each distinct word on the current page to the occurrence number passed to
        /// ClickOnWord. Keys come from Distinct, so every value starts at 1. Each key is visited
        /// only once, so the click always uses occurrence 1.
        /// </summary>
        Dictionary<string, int> wordsAndInstances;
        /// <summary>
        /// Position of the next key of wordsAndInstances to click. It is compared against the key
        /// count to detect the end of the page.
        /// </summary>
        int wordIndex;
        bool pageTurning;

        /// <summary>
        /// Forwards to the automation object's EndTest flag, so setting this property ends the test
        /// and CheckLetsGo reacts to it.
        /// </summary>
        bool _letsGo
        {
            get { return _automation.EndTest; }
            set { _automation.EndTest = value; }
        }

        /// <summary>
        /// Set at interaction 0 of State1105. State1110 only posts the final result once this is
        /// true.
        /// </summary>
        bool lastPage;
        /// <summary>
        /// Holds -1 until a state handler has copied StateManager.Interaction into it.
        /// </summary>
        int _currentInteraction = -1;
        /// <summary>
        /// Starts as true. It becomes false only when the title cannot be clicked, and it is passed
        /// through VerifyFlowAtEnd before posting.
        /// </summary>
        bool _passed = true;

        public Test_DecodableBooks__ListenToStory(ActivityDependencies dependencies, IAutomation auto, IDateTime _datetime, IPreviousActivityData previousActivityData, IAutomationDetector automationDetector)
            : base(dependencies, _datetime, previousActivityData)
        {
            _automation = auto;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);

            // Each Flow key is a state number followed by ".0", for example 1 gives "1.0". Every
            // entry starts as false. The handlers below call VerifyFlow at interaction 0 of these
            // states.
            _automation.Flow.Add(string.Format("{0}.0", 1), false);

            // A DataSet of 62 or below expects the decodable states 1101–1105. Any higher value
            // expects the readable states 2101–2105 plus 908.
            if (this.DataSet <= 62)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1101), false);
                _automation.Flow.Add(string.Format("{0}.0", 1102), false);
                _automation.Flow.Add(string.Format("{0}.0", 1103), false);
                _automation.Flow.Add(string.Format("{0}.0", 1104), false);
                _automation.Flow.Add(string.Format("{0}.0", 1105), false);
            }
            else
            {
                _automation.Flow.Add(string.Format("{0}.0", 2101), false);
                _automation.Flow.Add(string.Format("{0}.0", 2102), false);
                _automation.Flow.Add(string.Format("{0}.0", 2103), false);
                _automation.Flow.Add(string.Format("{0}.0", 2104), false);
                _automation.Flow.Add(string.Format("{0}.0", 2105), false);
                _automation.Flow.Add(string.Format("{0}.0", 908), false);
            }

            // DataSet 1001 first takes the else branch above and then also adds 906 and 907. It
            // therefore ends with nine Flow entries including "1.0".
            if (this.DataSet == 1001)
            {
                _automation.Flow.Add(string.Format("{0}.0", 906), false);
                _automation.Flow.Add(string.Format("{0}.0", 907), false);
            }
        }

        [State(1)]
        public void InitializationState()
        {
            // Runs the base initialization through EmptyAutomationState with the current state and
            // interaction. No input is simulated for this state.
            _automation.EmptyAutomationState(base.InitializationState, StateManager.State, StateManager.Interaction);
        }

        [State(1101)]
        public void State1101()
        {
            // Runs the decodable intro step with no simulated input.
            _automation.EmptyAutomationState(IntroDecodableLTAS, StateManager.State, StateManager.Interaction);
        }

        [State(1102)]
        public void State1102()
        {
            // Runs the decodable cover step with no simulated input.
            _automation.EmptyAutomationState(DisplayCoverDecodableLTAS, StateManager.State, StateManager.Interaction);
        }

        [State(1103)]
        public void State1103()
        {
            // If the automation reports that the activity should end, the handler leaves at once
            // without running the base step.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;

                // The base step runs in its own try so that its exceptions are logged as activity
                // errors. The switch below still runs on the same call. Failures in the simulated
                // input are logged separately by the outer catch as automation errors.
                try
                {
                    ModelThoughtsDecodableLTAS();
               }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        }

                    case 4:
                        {
                            // Subscribes a handler that only records that the title was pressed.
                            // Interaction 5 polls that flag instead of inspecting the click
                            // result.
                            Graph["title"].Pressed += (s, e) => { _titlePressed = true; };
                            break;
                        }
                    case 5:
                        {
                            if (!_titlePressed)
                            {
                                // Example: the first attempt clicks at the title's X plus 0, the
                                // next at X plus 2, and so on. _X advances even on calls that only
                                // release the button, so 60 calls cover offsets 0 to 118.
                                if (_timesThrough < 60)
                                {
                                    _timesThrough++;
                                    // While a previous click is still being processed, this call
                                    // releases the button instead of clicking again.
                                    if (!_automation.Controller.IsProcessingClick)
                                    {
                                        // Click on the title
                                        Point clickPoint = new Point(Graph["title"].Location.X + _X, Graph["title"].Location.Y + Graph["title"].Height * 0.25);
                                        _automation.Controller.ClickOnPoint(clickPoint);
                                    }
                                    else
                                    {
                                        _automation.Controller.ReleaseMouseButton(0, true);
                                    }
                                    _X += 2;
                                }
                                else
                                {
                                    // After 60 calls without a press, the run is marked failed,
                                    // the result is posted, and the activity is left.
                                    _passed = false;
                                    _logger.Error("Could not find valid spot to click. Leaving activity");
                                    _automation.PostFinalResult(_passed);
                                    LetsGo();
                                }
                            }
                            else if (!testPageTurned)
                                testPageTurned = _automation.Controller.PageTurn(PageSprite, this, _automation);
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                // Catches failures in the simulated input, including any exception from the
                // Graph["title"] lookups.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(1104)]
        public void State1104()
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
                    ReadPageDecodableLTAS();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    // The start of each page resets the per-page fields, so ProcessWordClicks
                    // works through the new page's words from the first one.
                    case 0:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            testPageTurned = false;
                            allWordsOnPageClicked = false;
                            wordIndex = 0;
                            // Single-character punctuation tokens such as "," are dropped. A token
                            // like "end." or "..." is kept, because only one-character tokens
                            // whose first character is punctuation are removed. Duplicates
                            // collapse to one key, each mapped to occurrence 1.
                            wordsAndInstances =
                                Page.GetWords().Where(
                                    word =>
                                    !(char.IsPunctuation(word[0]) && word.Length == 1)).
                                    Distinct().
                                    ToDictionary(word => word, word => 1);
                            break;
                        }
                    case 9:
                        {
                            // Makes one click, release or page-turn attempt per call until the
                            // page is finished.
                            ProcessWordClicks();
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(1105)]
        public void State1105()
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
                    LetsGoDecodableLTAS();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            // Marks this as the last page, which lets State1110 post the final
                            // result once all of its words have been clicked.
                            lastPage = true;
                            break;
                        }
                    case 3:
                        {
                            // Word clicking continues here only until the page is done or the
                            // result has been posted.
                            if (!allWordsOnPageClicked && !_posted)
                            {
                                ProcessWordClicks();
                            }
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(1110)]
        public void State1110()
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
                    ClickedWordDecodableLTAS();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 3:
                        {
                            // ProcessWordClicks runs before the checks below, so the call that
                            // finishes the last page can post the result in the same call.
                            ProcessWordClicks();
                            if (!_posted && allWordsOnPageClicked && lastPage)
                            {
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                _logger.Info(@"***DEBUG*** - Final result posted");
                                _posted = true;
                                _automation.PostFinalResult(_passed);
                            }
                            // This also holds right after posting above, so AutomationLetsGo runs
                            // in the same call that posts the result.
                            if (_posted && allWordsOnPageClicked && lastPage)
                            {
                                _automation.AutomationLetsGo(this);
                            }
                            break;
                        }

                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(906)]
        public void State906()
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
                    GlossaryWordTutorialReadable();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        }
                    case 5:
                        {
                            // Press and release alternate across calls. A call that sees the
                            // button held only releases it. Otherwise it clicks the first
                            // occurrence of "entrance".
                            if (!_automation.Controller.IsMouseButtonPressed(0))
                            {
                                ClickOnWord("entrance");
                            }
                            else
                            {
                                _automation.Controller.ReleaseMouseButton(0, false);
                            }
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(907)]
        public void State907()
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
                    GlossaryBoxTutorialReadable();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        }
                    case 6:
                        {
                            if (!_automation.Controller.IsMouseButtonPressed(0))
                            {
                                // Clicks the glossary box's close button. A later call sees the
                                // button held and releases it.
                                _automation.Controller.ClickOnSprite(test_glossaryBox.CloseButton, true, 0);
                            }
                            else
                            {
                                _automation.Controller.ReleaseMouseButton(0, false);
                            }
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(908)]
        public void State908()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                // The state is captured before the base step runs, and that value is the one
                // passed to VerifyFlow. Verification therefore uses the state this handler was
                // entered in.
                int oldState = StateManager.State;

                try
                {
                    ReadGlossaryBoxReadables();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        {
                            _automation.VerifyFlow(oldState, _currentInteraction);
                            break;
                        }
                    case 7:
                        {
                            if (!_automation.Controller.IsMouseButtonPressed(0))
                            {
                                _automation.Controller.ClickOnSprite(test_glossaryBox.CloseButton, true, 0);
                            }
                            else
                            {
                                _automation.Controller.ReleaseMouseButton(0, false);
                                // After releasing the close-button click, the handler advances to
                                // the next interaction itself. Interaction 8 then starts clicking
                                // words.
                                StateManager.GoToNextInteraction();
                            }
                            break;
                        }
                    case 8:
                        {
                            // Uses the word list built at interaction 0 of the page-reading state.
                            // If wordsAndInstances has never been built, the outer catch logs the
                            // resulting exception.
                            ProcessWordClicks();
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #region States for readable data sets

        [State(2101)]
        public void State2101()
        {
            // Runs the readable intro step with no simulated input.
            _automation.EmptyAutomationState(IntroReadableLTAS, StateManager.State, StateManager.Interaction);
        }

        [State(2102)]
        public void State2102()
        {
            // Runs the readable cover step with no simulated input.
            _automation.EmptyAutomationState(DisplayCoverReadableLTAS, StateManager.State, StateManager.Interaction);
        }

        [State(2103)]
        public void State2103()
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
                    ModelThoughtsReadableLTAS();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        }
                    case 9:
                        {
                            // The readable flow has no title click, so interaction 9 only retries
                            // the page turn until PageTurn returns true.
                            if (!testPageTurned)
                                testPageTurned = _automation.Controller.PageTurn(base.PageSprite, this, _automation);
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(2104)]
        public void State2104()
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
                    ReadPageReadableLTAS();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            testPageTurned = false;
                            allWordsOnPageClicked = false;
                            wordIndex = 0;
                            // Unlike the decodable page, punctuation tokens are not filtered, so
                            // single punctuation marks are clicked as well.
                            wordsAndInstances = Page.GetWords().Distinct().ToDictionary(word => word, word => 1);
                            break;
                        }
                    case 9:
                        {
                            ProcessWordClicks();
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(2105)]
        public void State2105()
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
                    LetsGoReadableLTAS();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        }
                    case 2:
                        {
                            // The first call at interaction 2 verifies the flow and posts the
                            // result. Only a later call reaches AutomationLetsGo, so at least two
                            // calls are needed here.
                            if (!_posted)
                            {
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                _logger.Info(@"***DEBUG*** - Final result posted");
                                _posted = true;
                                _automation.PostFinalResult(_passed);
                            }
                            else
                            {
                                _automation.AutomationLetsGo(this);
                            }
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(2109)] public void State2109()
        {
            // Runs the readable segmented-setup step with no simulated input. The constructor adds
            // no Flow entry for 2109.
            _automation.EmptyAutomationState(SegmentedSetupReadableLTAS, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Performs one action per call. If the button is held it only releases it; otherwise it
        /// clicks the next word. Example: decodable page "the cat saw the dog ." gives keys the,
        /// cat, saw, dog. Calls alternate click and release until the fifth non-release call finds
        /// wordIndex 4 equal to the key count. That call marks the page done and, in the same call,
        /// starts the page turn. The second "the" is never clicked.
        /// </summary>
        void ProcessWordClicks()
        {
            if (!allWordsOnPageClicked)
            {
                // A press from the previous call is released first, so two clicks never overlap.
                if (_automation.Controller.IsMouseButtonPressed(0))
                {
                    _automation.Controller.ReleaseMouseButton(0, false);
                    return;
                }
                if (wordIndex >= wordsAndInstances.Keys.Count())
                {
                    allWordsOnPageClicked = true;
                }
                else
                {
                    string word = wordsAndInstances.Keys.ElementAt(wordIndex);
                    wordIndex++;
                    ClickOnWord(word, wordsAndInstances[word]);
                    // Raises the stored occurrence after the click. Each key is clicked only once
                    // per page, so the next click uses the new value only if the same key were
                    // visited again.
                    wordsAndInstances[word]++;
                }
            }
            // Also runs on calls after the page is finished, so the page turn is retried until
            // PageTurn reports success.
            if (allWordsOnPageClicked && !testPageTurned)
            {
                testPageTurned = _automation.Controller.PageTurn(base.PageSprite, this, _automation);
            }
        }

        public void ClickOnWord(string word, int occurrence = 1)
        {
            // Clicks the centre of the first rectangle returned for the requested occurrence. If
            // the array is empty, indexing throws IndexOutOfRangeException, which the calling
            // state handler logs as an automation error.
            Rect[] wordRects = Page.GetWordRects(word, occurrence);
            double _x = wordRects[0].Center.X;
            double _y = wordRects[0].Center.Y;
            Point _clickPoint = new Point(_x, _y);
            _automation.Controller.ClickOnPoint(_clickPoint);
        }


        #endregion

        public void CheckLetsGo()
        {
            // Leaves the activity only when EndTest has been set on the automation object.
            if (_letsGo)
                LetsGo();
        }
        /// <summary>
        /// Sets a fixed page size when not running in GUI mode
        /// </summary>
        protected override void SetUpCoverDecodables()
        {
            // Applied before the base cover setup, so that setup works with an 800x600 page.
            // Nothing changes in GUI mode or when no page sprite exists yet.
            if (_pageSprite != null && !_automationDetector.IsGUIMode)
            {
                _pageSprite.Width = 800;
                _pageSprite.Height = 600;
            }
            base.SetUpCoverDecodables();
        }

        protected override PageModel InitPageModelAndBackground(int pageNumber, bool removeBold, int bookNumber = 0, IPageSprite background = null)
        {
            var model = base.InitPageModelAndBackground(pageNumber, removeBold, bookNumber, background);
            // Applied after the base method builds the page model, so the 800x600 size replaces
            // whatever size that call left on the sprite. The model is returned unchanged.
            if (_pageSprite != null && !_automationDetector.IsGUIMode)
            {
                _pageSprite.Width = 800;
                _pageSprite.Height = 600;
            }
            return model;
        }
    }
}
