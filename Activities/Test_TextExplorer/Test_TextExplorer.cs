/*
 * Drives the TextExplorer activity through a scripted run by subclassing it. In each numbered
 * state it first runs the base state's own logic, then issues simulated mouse input chosen by the
 * current interaction number. The constructor registers the states expected for the current
 * DataSet, and State1 loads that DataSet's headings, bold words and glossary words. State3 uses a
 * switcher to pick which home-page element to click next; the later states compare the element
 * they belong to with the one that click aimed at, then advance the switcher. Clicks are split
 * into a press and a release on successive calls, and drags move the mouse a step per call, so all
 * progress is kept in fields. State16 posts one pass/fail result built from the per-click checks
 * through VerifyFlowAtEnd.
 */
using System;
using Imagine.Activities.InformationalText;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_TextExplorer
{
    using TextBook = Imagine.Activities.InformationalText.TextBook;
    /// <summary>
    /// Each State method below calls the matching base state method before adding automated input,
    /// so the activity's own logic runs as it would for a user and this class only supplies the
    /// clicks and checks.
    /// </summary>
    [AutomationActivityTest]
    public class Test_TextExplorer : TextExplorer.TextExplorer
    {
        /// <summary>
        /// Supplied at construction and used for the simulated mouse Controller, the Flow table,
        /// error logging and posting the final result.
        /// </summary>
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Overall pass flag, starting true. FailIncorrectClick can only clear it, and State16
        /// replaces it with the VerifyFlowAtEnd result, so a single wrong landing fails the run
        /// whatever happens after it.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Set once the final result is posted, so State16 at interaction 3 posts only once however
        /// often it is called.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Passed to FindTarget, which searches only while this is below 1; States 1, 2 and 3 reset
        /// it to 0 at their setup interactions.
        /// </summary>
        private int _timesThrough_target;
        /// <summary>
        /// Counts searches within the current question. The search branches run only while it is 0,
        /// so the target picked on the first call is reused by the following press and release
        /// calls. SetupBetweenQuestions puts it back to 0.
        /// </summary>
        private int _timesThrough_findWord;
        /// <summary>
        /// Selects which home-page element State3 clicks at interaction 11, from case 1 (visual
        /// aids) to case 7 (sidebar); the states that check a landing increment it so the next
        /// home-page visit moves to the next case.
        /// </summary>
        private int _homePageSwitcher = 1;
        /// <summary>
        /// Sprite picked by the latest search or random choice. State5 and State8 drag this same
        /// sprite, so it has to come from the title or heading case of State3 before those walks
        /// run.
        /// </summary>
        private ISprite _currentTarget;
        /// <summary>
        /// Bold text picked in the bold-words case and clicked on every call until the next
        /// question resets the search counter.
        /// </summary>
        private IText _currentWord;
        /// <summary>
        /// Copy of StateManager.Interaction taken before the base state method runs, so each switch
        /// acts on the interaction current on entry even if the base code moves it on. The starting
        /// -1 matches no case.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Lets State14 advance _homePageSwitcher only once, although interaction 5 can be reached
        /// once for every glossary word looked up.
        /// </summary>
        private bool _glossaryFlag = true;

        /// <summary>
        /// Per-DataSet search terms filled by WordsSetup at State1 interaction 5; before that they
        /// are null. BoldWords are matched through IText.IsBolded.
        /// </summary>
        private string[] BoldWords;
        /// <summary>
        /// Headings hold full sprite names, because FindTarget compares headings to sprite names
        /// for exact equality.
        /// </summary>
        private string[] Headings;
        /// <summary>
        /// Consumed in order by State13 through _glossaryWordsIndex; each entry ends in a colon and
        /// is matched as a substring.
        /// </summary>
        private string[] GlossaryWords;
        /// <summary>
        /// Phases of WalkItem: neither set means the drag has not started, pressed alone means the
        /// mouse is down and walking, and both set means it is finished. SetupForWalk returns both
        /// to false.
        /// </summary>
        private bool _mousePressed;
        private bool _mouseWalkDone;
        /// <summary>
        /// Label of the element the last home-page click aimed at. The checking states pass it to
        /// FailIncorrectClick together with their own label; it is empty until a home-page case
        /// sets it.
        /// </summary>
        private string _intendedTarget = "";
        /// <summary>
        /// Current mouse position of a drag; WalkToPoint advances it in place through its ref
        /// parameter, so progress carries from one call to the next.
        /// </summary>
        private Point fromPoint;
        /// <summary>
        /// Where the drag ends: the centre of the sticky note's box, computed once when the drag
        /// starts.
        /// </summary>
        private Point toPoint;
        /// <summary>
        /// Horizontal offset added to a bold text's left edge when ClickWord presses; it grows by 5
        /// on each release and returns to 0 between questions.
        /// </summary>
        private int _addToX;
        /// <summary>
        /// Index of the next glossary word State13 looks up; it equals GlossaryWords.Length once
        /// every word has been used.
        /// </summary>
        private int _glossaryWordsIndex = 0;

        public Test_TextExplorer(ActivityDependencies dependencies, IAutomation auto)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            // The automation is bound to this activity before SetFlow fills its Flow table, and
            // SetFlow reads DataSet here, so the registered states match the data set this
            // instance was built with.
            _automation.SetupAutomation(this, true);
            SetFlow();
        }

        [State(1)]
        public void State1()
        {
            // When the automation decides the run should end, the activity is sent on with LetsGo
            // and nothing else in the state runs; every State method except State17 starts with
            // this check.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Captured before the base state runs; see _currentInteraction.
                _currentInteraction = StateManager.Interaction;
                // Errors thrown by the activity's own state code are logged as activity errors and
                // swallowed, so the automated input below still runs and activity faults are
                // reported apart from faults in this test, which the outer catch logs as
                // automation errors.
                try
                {
                    State1_Intro();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Interaction 0 is the entry into a state; VerifyFlow receives the same
                        // state number that SetFlow registered as an "n.0" key.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 5:
                        // Clears the search counter and click offset, then loads this DataSet's
                        // word lists, which States 3, 13 and 14 index into; this has to happen
                        // before the home page is reached.
                        SetupBetweenQuestions();
                        WordsSetup();
                        // Lets FindTarget search again for the new question.
                        _timesThrough_target = 0;
                        break;
                    case 6:
                        // Each call either presses or releases on the cover, depending on whether
                        // a click is still being processed.
                        ClickPic(Test_TextbookCover);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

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
                    State2_TableOfContents();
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
                    case 9:
                        SetupBetweenQuestions();
                        _timesThrough_target = 0;
                        break;
                    case 10:
                        // The heading rectangle is relative to the table-of-contents background,
                        // so the background location is added. Example: background at (100, 50)
                        // and a heading at X 20, Y 10, size 200 by 40 gives the point (100 + 20 +
                        // 100, 50 + 10 + 20) = (220, 80), the heading's centre.
                        var FirstSectionLoco = new Point(Test_Book.ToC.Background.Location.X + Test_Book.ToC.SectionHeadings[0].Item1.X + Test_Book.ToC.SectionHeadings[0].Item1.Width / 2, Test_Book.ToC.Background.Location.Y + Test_Book.ToC.SectionHeadings[0].Item1.Y + Test_Book.ToC.SectionHeadings[0].Item1.Height / 2);
                        // Presses or releases at that point on alternate calls, like ClickPic.
                        ClickLoc(FirstSectionLoco);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(3)]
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
                    State3_HomePage();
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
                    case 10:
                        // Resets per-question counters before interaction 11 picks a home-page
                        // element.
                        SetupBetweenQuestions();
                        _timesThrough_target = 0;
                        break;
                    case 11:
                        // Picks the element for the current switcher value; every case sets
                        // _intendedTarget except case 7, so the next checking state can compare it
                        // with its own label.
                        switch (_homePageSwitcher)
                        {
                                // 7 cases:
                                // 1) Visual aids (both left and right pages)
                                // 2) Title
                                // 3) Heading
                                // 4) Bold words
                                // 5) Glossary
                                // 6) Index
                                // 7) (if applicable) sidebar

                            case 1:
                                _logger.Info("CASE 1 - Photos and Charts");
                                _intendedTarget = "photos";

                                // Chooses the picture once per question; later calls keep clicking
                                // the same sprite so press and release land on one target.
                                if (_timesThrough_findWord < 1)
                                {
                                    _timesThrough_findWord++;
                                    // The left page is preferred; the right page is used only when
                                    // the left has no visual aids. If both are empty,
                                    // _currentTarget keeps the sprite it already held.
                                    if (Test_LeftPageVisAids.Count > 0)
                                        _currentTarget = Test_LeftPageVisAids[RandomNumber(Test_LeftPageVisAids.Count)];
                                    else if (Test_RightPageVisAids.Count > 0)
                                        _currentTarget = Test_RightPageVisAids[RandomNumber(Test_RightPageVisAids.Count)];
                                }
                                ClickPic(_currentTarget);

                                break;
                            case 2:
                                _logger.Info("CASE 2 - Title");
                                _intendedTarget = "title";

                                if (_timesThrough_findWord < 1)
                                {
                                    _timesThrough_findWord++;
                                    // Mode "title" falls to FindTarget's substring branch, so any
                                    // sprite whose name contains "Section 1" matches. toPage is
                                    // exclusive, so with 5 page sprites pages 1 to 4 are searched.
                                    _currentTarget = FindTarget(_intendedTarget, _timesThrough_target, Test_Book, toFind: "Section 1", fromPage: 1,
                                        toPage: Test_Book.Background.Children.Count);
                                }

                                ClickPic(_currentTarget);

                                break;
                            case 3:
                                _logger.Info("CASE 3 - Headings");
                                _intendedTarget = "headings";

                                if (_timesThrough_findWord < 1)
                                {
                                    _timesThrough_findWord++;
                                    // A random heading is looked up by exact sprite name from page
                                    // 2 onward; the sprite found is later dragged in State8.
                                    _currentTarget = FindTarget(_intendedTarget, _timesThrough_target, Test_Book, toFind: Headings[RandomNumber(Headings.Length)], fromPage: 2,
                                        toPage: Test_Book.Background.Children.Count);
                                }
                                ClickPic(_currentTarget);

                                break;
                            case 4:
                                _logger.Info("CASE 4 - Bold Words");
                                _intendedTarget = "bold_words";

                                if (_timesThrough_findWord < 1)
                                {
                                    _timesThrough_findWord++;
                                    // A random bold word is found through the readable pages
                                    // rather than by sprite name.
                                    var toFind = BoldWords[RandomNumber(BoldWords.Length)];
                                    _currentWord = FindWord(Test_Book, toFind);
                                }

                                // _addToX is passed by reference so each release shifts the next
                                // press 5 pixels to the right across the word.
                                ClickWord(_currentWord, ref _addToX);

                                break;
                            case 5:
                                _logger.Info("CASE 5 - Glossary");
                                _intendedTarget = "glossary";
                                // The glossary tab is clicked directly; the glossary words are
                                // searched later in State13.
                                ClickPic(Test_GlossTab);
                                break;
                            case 6:
                                _logger.Info("CASE 6 - Index");
                                _intendedTarget = "index";
                                // Data set 1 leaves the index unclicked; SetFlow also leaves state
                                // 15 out of the flow for that data set.
                                if (DataSet == 1)
                                    break;
                                ClickPic(Test_IndexTab);
                                break;
                            case 7:
                                _logger.Info("CASE 7 - Sidebar");
                                // The sidebar is clicked only for data sets 3 and up, the same
                                // data sets for which SetFlow registers state 12.
                                if (DataSet > 2)
                                    ClickPic(Test_Sidebar);
                                break;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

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
                    State4_Title();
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
                    case 1:
                        // Clears per-question counters as the title step begins.
                        SetupBetweenQuestions();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(5)]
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
                    State5_TitlePlacement();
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
                    case 1:
                        // Landing in the title placement state is correct only if the home-page
                        // click aimed at the title; otherwise the run is marked failed.
                        FailIncorrectClick("title", _intendedTarget, ref _passed);

                        SetupBetweenQuestions();
                        // Moves the next home-page visit on to the following element.
                        _homePageSwitcher++;
                        // Must run before interaction 2 so WalkItem starts a fresh drag instead of
                        // treating the last one as done.
                        SetupForWalk();
                        break;
                    case 2:
                        // Drags the title sprite found in State3 onto the title sticky note's box;
                        // _currentTarget has to still hold that sprite.
                        WalkItem(Test_TitleStickyNote.TitleBox, Test_TitleStickyNoteImage, _currentTarget);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(6)]
        public void State6()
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
                    State6_CorrectTitle();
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
                    case 1:
                        // Clears per-question counters after the correct title step.
                        SetupBetweenQuestions();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(7)]
        public void State7()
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
                    State7_Headings();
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
                    case 1:
                        // Clears per-question counters as the headings step begins.
                        SetupBetweenQuestions();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(8)]
        public void State8()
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
                    State8_HeadingPlacement();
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
                    case 1:
                        // Same check as the title step, for headings.
                        FailIncorrectClick("headings", _intendedTarget, ref _passed);

                        SetupBetweenQuestions();
                        _homePageSwitcher++;
                        // Resets the walk phases so the heading drag at interaction 2 starts by
                        // pressing.
                        SetupForWalk();
                        break;
                    case 2:
                        // Drags the heading sprite picked in State3 onto the heading sticky note's
                        // box.
                        WalkItem(Test_HeadingStickyNote.HeadingBox, Test_HeadingStickyNoteImage, _currentTarget);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(9)]
        public void State9()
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
                    State9_CorrectHeading();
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
                    case 1:
                        // Clears per-question counters after the correct heading step.
                        SetupBetweenQuestions();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(10)]
        public void State10()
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
                    State10_VisualAids();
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
                    case 1:
                        // The visual-aids state is correct only after the photos case of the home
                        // page; the switcher then moves on.
                        FailIncorrectClick("photos", _intendedTarget, ref _passed);
                        SetupBetweenQuestions();
                        _homePageSwitcher++;
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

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
                    State11_BoldWords();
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
                    case 1:
                        // Checks that the bold-words case led here; the switcher is advanced
                        // before the counters are cleared, and the two steps are independent.
                        FailIncorrectClick("bold_words", _intendedTarget, ref _passed);

                        _homePageSwitcher++;
                        SetupBetweenQuestions();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(12)]
        public void State12()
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
                    State12_Sidebar();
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
                    case 1:
                        // This state only clears counters; it neither checks the intended target
                        // nor advances the switcher.
                        SetupBetweenQuestions();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(13)]
        public void State13()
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
                    State13_Glossary();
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
                    case 5:
                        // Checks that the glossary tab click led here and clears counters for the
                        // word lookups that follow.
                        FailIncorrectClick("glossary", _intendedTarget, ref _passed);
                        SetupBetweenQuestions();
                        break;
                    case 6:
                        // One lookup per question, and none once every glossary word has been
                        // used; ClickPic then keeps using the last target.
                        if (_timesThrough_findWord < 1 && _glossaryWordsIndex != GlossaryWords.Length)
                        {
                            _timesThrough_findWord++;
                            // Searches pages 0 and 1 only, since toPage is exclusive; mode
                            // "glossary" uses the substring match, so "path:" matches any sprite
                            // name containing it.
                            _currentTarget = FindTarget(_intendedTarget, _timesThrough_target, Test_Book, toFind: GlossaryWords[_glossaryWordsIndex], fromPage: 0,
                                toPage: 2);
                            // Right after the increment the counter is 1, so the index moves on to
                            // the next word after each lookup.
                            if (_timesThrough_findWord == 1)
                                _glossaryWordsIndex++;
                        }
                        ClickPic(_currentTarget);
                        break;

                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(14)]
        public void State14()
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
                    State14_GlossaryWordClicked();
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
                    case 1:
                        // Checks that the glossary path led here and clears counters.
                        FailIncorrectClick("glossary", _intendedTarget, ref _passed);
                        SetupBetweenQuestions();
                        break;
                    case 5:
                        // The flag lets only the first visit to interaction 5 advance the
                        // switcher; later glossary words pass through without moving it.
                        if (_glossaryFlag == true)
                        {
                            _glossaryFlag = false;
                            _homePageSwitcher++;
                        }
                        // Once the index has passed the last glossary word, the back arrow is
                        // pressed and released instead.
                        if (_glossaryWordsIndex == GlossaryWords.Length) // couldn't close so we came back
                            ClickPic(Test_BackArrow);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(15)]
        public void State15()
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
                    State15_Index();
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
                    case 1:
                        // Checks that the index case led here, clears counters and moves the
                        // switcher to the sidebar case.
                        FailIncorrectClick("index", _intendedTarget, ref _passed);
                        SetupBetweenQuestions();
                        _homePageSwitcher++;
                        break;
                    case 8:
                        // Leaves the index by pressing and releasing the back arrow.
                        ClickPic(Test_BackArrow);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(16)]
        public void State16()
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
                    State16_Finish();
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
                        // The result is computed, logged and posted once; later calls at
                        // interaction 3 skip it because _posted is set.
                        if (!_posted)
                        {
                            // Hands the per-click result to the automation's end-of-flow check and
                            // keeps what it returns as the final verdict.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _logger.Info("Final result: " + _passed + " Dataset: " + DataSet);
                            _posted = true;
                            _automation.PostFinalResult(_passed);
                        }

                        break;
                    case 4:
                        // Interaction 4 ends the activity through the automation rather than the
                        // base LetsGo.
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(17)]
        public void State17()
        {
            // The final state passes the base State17 to EmptyAutomationState and adds no end
            // check or interaction switch of its own.
            _automation.EmptyAutomationState(base.State17, StateManager.State, StateManager.Interaction);
        }

        //Find a random number between 0 and max
        private int RandomNumber(int max)
        {
            // Callers use the result directly as an index into an array of length max, so it has
            // to stay below max.
            return RandomFactory.Next(max);
        }

        // Find an ISprite to then use for ClickPic
        private ISprite FindTarget(string mode, int timesThrough, TextBook book, string toFind, int fromPage = 0, int toPage = 3)
        {
            // Stays null when no sprite matches or when timesThrough is 1 or more, and callers
            // then click whatever null or earlier target they hold.
            ISprite block = null;
            if (timesThrough < 1)
            {
                // Pages run from fromPage up to but not including toPage; each page sprite's
                // children are the candidates, and the first match ends both loops.
                for (int i = fromPage; i < toPage; i++)
                {
                    for (int j = 0; j < book.Background.Children[i].Children.Count; j++)
                    {
                        if (mode == "bold_words")
                        {
                            // Bold-word mode needs the name to contain the word and rejects names
                            // with a colon, so for "path" a sprite whose name holds "path:" is
                            // skipped and only one without a colon is taken.
                            if (!book.Background.Children[i].Children[j].SpriteController.Name.ToString().Contains(toFind) || book.Background.Children[i].Children[j].SpriteController.Name.ToString().Contains(":"))
                                continue;

                            block = book.Background.Children[i].Children[j];
                            break;
                        }
                        else if(mode =="headings" || mode == "sidebar")
                        {
                            // Headings and sidebar need an exact name: "Sprite_Land" matches a
                            // sprite of that name but not one named "Sprite_Landforms".
                            if (book.Background.Children[i].Children[j].SpriteController.Name.ToString() != toFind)
                                continue;
                            block = book.Background.Children[i].Children[j];
                            break; 
                        }
                        else
                        {
                            // Every other mode, such as "title" and "glossary", accepts any name
                            // containing toFind.
                            if (!book.Background.Children[i].Children[j].SpriteController.Name.ToString().Contains(toFind))
                                continue;
                            block = book.Background.Children[i].Children[j];
                            break;
                        }
                    }
                    // Stops the page loop too once the inner loop has found a sprite.
                    if (block != null)
                        break;
                }
            }
            return block;
        }

        // Find an IText to then use for ClickWord()
        private IText FindWord(TextBook book, string toFind)
        {
            // Walks pages, then paragraphs, then texts in order and returns the first text that
            // IsBolded reports for the word; null if none does.
            foreach (ReadablePage p in book.ReadablePages)
                foreach (TextBookParagraph P in p.Paragraphs)
                    foreach (IText t in P.Texts)
                    {
                        if (t.IsBolded(toFind)) // words are searched on full bolded texts (not words spanned on two texts)
                            return t;
                    }
            return null;
        }

        // For picture elements:
        // ClickPic(stuff , {description of whether the picture occupies the entire space around it});
        private void ClickPic(ISprite IGraphic, bool centered = true)
        {
            // If done processing previous click, do the next step. Otherwise release the current step
            if (!_automation.Controller.IsProcessingClick)
            {
                // Starts a click on the sprite; the next call, while the click is still being
                // processed, releases the button instead, so a full click takes two calls.
                _automation.Controller.ClickOnSprite(IGraphic, centered, 0);
            }
            else
            {
                _automation.Controller.ReleaseMouseButton(MouseButtons.Left);
            }
        }

        // For text elements:
        // ClickText(stuff, stuff, { distance from the bold words I want the text to be}, true, true)
        private void ClickWord(IText IGraphic, ref int _x, bool centered = true)
        {
            // If done processing previous click, do the next step. Otherwise release the current step
            if (!_automation.Controller.IsProcessingClick)
            {
                // Presses at the text's left edge plus the offset, halfway down its natural
                // height; with ScreenX 300 and an offset of 0 the first press is at x 300, and
                // after one release the next is at x 305.
                var toClick = new Point(IGraphic.ScreenX + _x,
                    IGraphic.ScreenY + IGraphic.NaturalHeight * .5);
                _automation.Controller.ClickOnPoint(toClick);
            }
            else
            {
                // Each release moves the following press 5 pixels further right;
                // SetupBetweenQuestions returns the offset to 0.
                _x = _x + 5; // to make sure it clicks on the whole word, incase letters in the word are of / rely heavily on parts of the texts below/above it. THIS MAY LONG TERM BE A PROBLEM.
                _automation.Controller.ReleaseMouseButton(MouseButtons.Left);
            }
        }

        // For clicking on a certain spot on the text book:
        private void ClickLoc(Point location)
        {
            // If done processing previous click, do the next step. Otherwise release the current step
            if (!_automation.Controller.IsProcessingClick)
            {
                // Same two-call press and release pattern as ClickPic, aimed at a screen point.
                _automation.Controller.ClickOnPoint(location);
            }
            else
            {
                _automation.Controller.ReleaseMouseButton(MouseButtons.Left);
            }
        }

        // Store important words for each dataset (that should be clicked)
        private void WordsSetup()
        {
            // Each case replaces all three arrays; a DataSet outside 1 to 6 leaves them as they
            // were. Headings carry the full sprite names FindTarget compares exactly,
            // GlossaryWords end in a colon, and BoldWords have none, which matches FindTarget's
            // colon rule.
            switch (DataSet)
            {
                case 1:
                    Headings = new string[] { "Sprite_Land", "Sprite_Water", "Sprite_Air" };
                    BoldWords = new string[] { "path", "track", "highway", "ferry" };
                    GlossaryWords = new string[] { "path:", "track:", "highway:", "ferry:" };
                    break;
                case 2:
                    Headings = new string[] { "Sprite_Living", "Sprite_Not Living" };
                    BoldWords = new string[] { "waste", "grow", "react" };
                    GlossaryWords = new string[] { "waste:", "grow:", "react:", "healthy:", "oxygen:" };
                    break;
                case 3:
                    Headings = new string[] { "Sprite_African Elephants", "Sprite_Asian Elephants" };
                    BoldWords = new string[] { "explore", "communicate", "tusks" };
                    GlossaryWords = new string[] { "tusks:", "explore:", "communicate:", "ivory:", "predator:" };
                    break;
                case 4:
                    Headings = new string[] { "Sprite_Egg", "Sprite_Tadpole", "Sprite_Tadpole with Legs", "Sprite_Froglet", "Sprite_Adult Frog" };
                    BoldWords = new string[] { "amphibians", "life cycle", "tadpoles", "froglet" };
                    GlossaryWords = new string[] { "amphibians:", "life cycle:", "tadpoles:", "froglet:", "spawn:" };
                    break;
                case 5:
                    Headings = new string[] { "Sprite_New Moon", "Sprite_Full Moon", "Sprite_First and Third Quarter" };
                    BoldWords = new string[] { "orbit", "shadow" };
                    GlossaryWords = new string[] { "orbit:", "shadow:", "crescent moon:", "gibbous moon:", "phase:", "transition:" };
                    break;
                case 6:
                    Headings = new string[] { "Sprite_The Asteroid Belt", "Sprite_Ceres", "Sprite_Ida and Dactyl" };
                    BoldWords = new string[] { "formation", "gravity", "mass", "solitary", "binary asteroids" };
                    GlossaryWords = new string[] { "formation:", "gravity:", "mass:", "solitary:", "binary asteroids:", "dwarf planet:" };
                    break;
            }
        }

        // To be able to drag something from point A to poitn B on the screen
        private void WalkItem(IRectangleSprite box, IGraphic stickyNote, ISprite target)
        {
            // intially, click on a sprite
            if (!_mousePressed && !_mouseWalkDone)
            {
                // Start point is the centre of the dragged sprite: at (100, 200) with size 40 by
                // 20 it is (120, 210).
                fromPoint = new Point(target.X + target.Width / 2, target.Y + target.Height / 2);
                // The box is placed relative to the sticky note, so their positions are added: a
                // note at (500, 300) with a box at (10, 20) sized 100 by 30 gives (560, 335).
                toPoint = new Point(stickyNote.X + (box.X + box.Width / 2), stickyNote.Y + (box.Y + box.Height / 2));

                // Pressing on the sprite begins the drag; later calls take the walking branch.
                _automation.Controller.ClickOnSprite(target);
                _mousePressed = true;
            }
            // with mouse held down, walk to the second sprite, then release mouse
            else if (_mousePressed && !_mouseWalkDone && _automation.Controller.WalkToPoint(ref fromPoint, toPoint, 10))
            {
                _mouseWalkDone = true;
                _automation.Controller.ReleaseMouseButton(MouseButtons.Left);
            }
        }

        // Once the mouse walk is complete, toggle all the values back to normal to be able to be used in the future
        private void SetupForWalk()
        {
            // Must be called before each new drag, since WalkItem does nothing while
            // _mouseWalkDone is set.
            _mousePressed = false;
            _mouseWalkDone = false;
        }

        // Setup variables after each interaction question, so the next one doesn't have mis-setting values
        private void SetupBetweenQuestions()
        {
            // Resets the bold-word click offset and the search counter so the next question
            // searches afresh and clicks from the text's left edge.
            _addToX = 0;
            _timesThrough_findWord = 0;
        }

        /// <summary>
        /// Compares the label a checking state expects with the label the last home-page click
        /// aimed at; a mismatch is logged and clears the pass flag, and a match changes nothing.
        /// </summary>
        private void FailIncorrectClick(string desired, string actual, ref bool passed)
        {
            if (desired != actual)
            {
                _logger.Error("Intended target was incorrect! Expected to click on " + desired + ", but clicked on " + actual);
                passed = false;
            }
        }

        /// <summary>
        /// Registers each expected state as a key "n.0" with value false, for example "13.0" for
        /// state 13. Data set 1 leaves out states 12 and 15, data set 2 leaves out 12, and data
        /// sets 3 and above list all of states 1 to 16; state 17 is never registered.
        /// </summary>
        private void SetFlow()
        {
            if (DataSet == 1)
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
                _automation.Flow.Add(string.Format("{0}.0", 10), false);
                _automation.Flow.Add(string.Format("{0}.0", 11), false);
                _automation.Flow.Add(string.Format("{0}.0", 13), false);
                _automation.Flow.Add(string.Format("{0}.0", 14), false);
                _automation.Flow.Add(string.Format("{0}.0", 16), false);
            }
            // Separate if statements rather than else-if: the DataSet values 1, 2 and 3 or more
            // are disjoint, so at most one block runs.
            if (DataSet == 2)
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
                _automation.Flow.Add(string.Format("{0}.0", 10), false);
                _automation.Flow.Add(string.Format("{0}.0", 11), false);
                _automation.Flow.Add(string.Format("{0}.0", 13), false);
                _automation.Flow.Add(string.Format("{0}.0", 14), false);
                _automation.Flow.Add(string.Format("{0}.0", 15), false);
                _automation.Flow.Add(string.Format("{0}.0", 16), false);
            }
            if (DataSet >= 3)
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
                _automation.Flow.Add(string.Format("{0}.0", 10), false);
                _automation.Flow.Add(string.Format("{0}.0", 11), false);
                _automation.Flow.Add(string.Format("{0}.0", 12), false);
                _automation.Flow.Add(string.Format("{0}.0", 13), false);
                _automation.Flow.Add(string.Format("{0}.0", 14), false);
                _automation.Flow.Add(string.Format("{0}.0", 15), false);
                _automation.Flow.Add(string.Format("{0}.0", 16), false);
            }
        }

    }
}
