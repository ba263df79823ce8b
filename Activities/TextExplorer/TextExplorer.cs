/*
 * Runs an interactive textbook tour as a numbered state machine. An intro video and a bookcase
 * lead to the table of contents, and from there to a home page where the learner presses any book
 * feature not yet explored: the page title, section headings, photos and captions, bold words,
 * sidebar, glossary tab or index tab. Each state method switches on the state manager's
 * interaction number, building media in case 0 and then stepping through narration, highlighting
 * and input. Every state adds itself to _completedStates on entry. RestartOrFinish uses
 * UnclickedItems to choose between the home page's interaction 9 and the Finish state. Book events
 * are wired once on the home page. The audio start and stop overrides pair flashing or
 * highlighting with narration clips, matched by clip name and current state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.InformationalText;
using QuaviTix;
using Imagine.Data;
using Imagine.Interface.Add_Ins;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Source;
using Imagine.Interface.Sprites;
using Point = QuaviTix.Point;

namespace Imagine.Activities.TextExplorer
{
    using TextBook = Imagine.Activities.InformationalText.TextBook;
    /// <summary>
    /// Each public StateN method is bound to a number from States through its State attribute. The
    /// switch inside each method is the only sequencing, so the interaction numbers passed to
    /// GoToState must match existing case labels.
    /// </summary>
    [ProductFeature(Product.Imagine), ActivityVisibility(ReleaseLevel.Limited, ReleaseVisibility.LM)]
    public class TextExplorer : Activity
    {
        #region Constants

        /// <summary>
        /// Top-left placement shared by the full-screen pieces: the intro video, the book
        /// background and the bookcase.
        /// </summary>
        private static readonly Point ORIGIN = new Point(0, 0);
        /// <summary>
        /// Shared registration point for the highlight sprites of the sidebar, visual aids and
        /// chart. InitializeBackArrow sets the same offset with literal values.
        /// </summary>
        private static readonly Point HIGHLIGHT_REGPOINT = new Point(10, 10);

        /// <summary>
        /// Filled with the joined page heading, so "Ocean Animals" becomes "Title\n\nOcean Animals"
        /// on the sticky note.
        /// </summary>
        private const string TITLE_STICKY_FORMAT = "Title\n\n{0}";
        /// <summary>
        /// Filled with the text of the dragged section heading, both in CorrectHeading and when the
        /// Title state pre-fills a heading that was already placed.
        /// </summary>
        private const string HEADING_STICKY_FORMAT = "Heading\n\n{0}";

        #endregion // Constants

        #region Classes/Enums
        /// <summary>
        /// Layers within the activity.
        /// </summary>
        private enum Layers
        {
            /// <summary>
            /// Cast to int it gives 0, the ZIndex of the book background, so sticky note images at
            /// ZIndex 1 draw above it.
            /// </summary>
            Book,
            CrumpledPaper
        }

        /// <summary>
        /// State numbers for the State attributes. UnclickedItems iterates every member, so adding
        /// a member changes the remaining-item count unless it is added to that method's exclusion
        /// list.
        /// </summary>
        private enum States
        {
            /// <summary>
            /// Numbering starts at 1 and runs consecutively, so Finish is 16 and State17 uses
            /// Finish + 1.
            /// </summary>
            Intro = 1,
            TableOfContents,
            HomePage,
            Title,
            TitlePlacement,
            CorrectTitle,
            Headings,
            HeadingPlacement,
            CorrectHeading,
            VisualAids,
            BoldWords,
            Sidebar,
            Glossary,
            GlossaryWordClicked,
            Index,
            Finish
        }

        #endregion // Classes/Enums

        #region Vars

        /// <summary>
        /// Static, so every instance shares it, and each constructor call replaces it with a
        /// provider built from that instance's DynamicDataProvider.
        /// </summary>
        private static TextExplorerDataProvider _dataProvider;

        /// <summary>
        /// Per-data-set content built in Init: captions, sidebar text, glossary words and the
        /// sticky note locations indexed by DataSet - 1.
        /// </summary>
        private TextExplorerData _data;
        /// <summary>
        /// States in the order they were entered. StateComplete appends on case 0, so a feature
        /// counts as explored as soon as its state starts. Entries can repeat, and IsStateComplete,
        /// EnableBookTabs and UnclickedItems only test membership.
        /// </summary>
        private List<States> _completedStates;

        /// <summary>
        /// Drag bookkeeping shared by the title drag and the section heading drag. The press-began
        /// handlers write these fields and the press-ended handlers restore from them, so only one
        /// heading can be in flight at a time.
        /// </summary>
        private Point _oldLocation;
        private int _oldZIndex;
        private ISprite _oldParentSprite;
        /// <summary>
        /// The first heading line's text before multi-line headings are joined. The release handler
        /// restores it only when it is non-empty.
        /// </summary>
        private string _oldText;
        /// <summary>
        /// The heading text as shown while dragging, joined with newlines when there are several
        /// lines. CorrectTitle reads it to fill the title sticky note.
        /// </summary>
        private string _pageHeadingText;

        //states 1-3 media:
        private IVideo _intro;
        private IGraphic _bookcase, _textbookCover, _textbookCoverHi;
        private IAudio _instruct1, _clickHere, _textbookTitle;
        private TextBook _book;

        //book media:
        private IGraphic _background, _backArrow, _backArrowHi, _tocTab, _tocTabFlipped, _glossTab, _glossTabFlipped, _indexTab, _indexTabFlipped,
            _sidebar;

        //ToC page (state 2) media:

        private StickyNote _tableOfContentsStickyNote;
        private IGraphic _tocStickyNoteImage;
        private List<IGraphic> _leftPageVisAids, _rightPageVisAids;
        private IGraphic _chart;
        private IAudio _instruct3, _instruct4, _instruct5, _clickSection1, _sectionTitle;
        /// <summary>
        /// Assigned only in TableOfContents case 8. HomePage case 0 compares it to decide whether
        /// the table of contents flashing and sticky note still need tearing down.
        /// </summary>
        private int _oldState;

        //title/heading states (4-9)
        private IAudio _instruct6, _instruct7, _instruct8, _instruct35,_instruct9, _instruct10, _instruct11, _instruct12, _instruct37;
        //title states (4-6):
        private StickyNote _titleStickyNote;
        private IGraphic _titleStickyNoteImage;
        private IAudio _instruct13, _instruct14, _instruct15;
        private AudioSequence _instruct14And15;
        private IAudio _correctSfx;

        //heading states (7-9):
        private StickyNote _headingStickyNote;
        private IGraphic _headingStickyNoteImage;
        /// <summary>
        /// The section heading sprite most recently grabbed in the heading drag. CorrectHeading
        /// uses it for the sticky note text and the targeted flashing, and the Title state uses it
        /// to pre-fill the heading slot.
        /// </summary>
        private IText _clickedHeading;
        private IAudio _instruct17, _instruct18;
        private AudioSequence _instruct18And15;
        private IAudio _theseAreHeadings;

        //visual aids (state 10):
        private StickyNote _visualAidStickyNote;
        private IGraphic _visualAidStickyNoteImage;
        private IAudio _instruct21, _instruct22, _instruct23;

        //bold words (state 11):
        private StickyNote _boldWordStickyNote;
        private IGraphic _boldWordStickyNoteImage;

        //sidebars (state 12)
        private StickyNote _sidebarStickyNote;
        private IGraphic _sidebarStickyNoteImage;
        private IAudio _instruct24, _instruct25, _instruct26, _instruct27;

        //glossary (states 13-14)
        private StickyNote _glossaryStickyNote;
        private IGraphic _glossaryStickyNoteImage;
        /// <summary>
        /// Set by the glossary press handler just before it switches to GlossaryWordClicked, which
        /// then disables the sprite and plays its definition.
        /// </summary>
        private IText _clickedGlossaryWord;
        private IAudio _instruct36;
        /// <summary>
        /// How many glossary words have been played this run. It is compared against the number of
        /// glossary keys to decide when the glossary is exhausted.
        /// </summary>
        private int _clickedGlossaryWords;

        //index:
        private StickyNote _indexStickyNote;
        private IGraphic _indexStickyNoteImage;
        private IAudio _instruct28, _instruct29, _instruct30, _instruct31, _instruct32;

        //finish:
        private IAudio _instruct33, _moveOn;

        #endregion // Vars
        
        public TextExplorer(ActivityDependencies dependencies)
            : base(dependencies)
        {
			// Built here rather than in Init because the field is static. Init then passes it to
			// TextExplorerData.
			_dataProvider = new TextExplorerDataProvider(DynamicDataProvider);
        }

        #region Test properties

        /// <summary>
        /// Protected read-only accessors exposing private sprites and the book, so a subclass can
        /// reach them.
        /// </summary>
        protected IGraphic Test_TextbookCover { get { return _textbookCover; } }

        protected TextBook Test_Book { get { return _book; } }

        protected List<IGraphic> Test_LeftPageVisAids { get { return _leftPageVisAids; } }

        protected List<IGraphic> Test_RightPageVisAids { get { return _rightPageVisAids; } }

        protected IGraphic Test_Sidebar { get { return _sidebar; } }

        protected IGraphic Test_BackArrow { get { return _backArrow; } }

        protected IGraphic Test_GlossTab { get { return _glossTab; } }

        protected IGraphic Test_TocTab { get { return _tocTab; } }

        protected IGraphic Test_IndexTab { get { return _indexTab; } }

        protected StickyNote Test_TitleStickyNote { get { return _titleStickyNote; } }

        protected IGraphic Test_TitleStickyNoteImage { get { return _titleStickyNoteImage; } }

        protected StickyNote Test_HeadingStickyNote { get { return _headingStickyNote; } }

        protected IGraphic Test_HeadingStickyNoteImage { get { return _headingStickyNoteImage; } }

        #endregion


        #region Initialization

        protected override void Init()
        {
            // Data is built for the current DataSet. A fresh completion list means every feature
            // starts unexplored.
            _data = new TextExplorerData(DataSet, _dataProvider);
            _completedStates = new List<States>(); 
        }

        #endregion //Initialization


        /// <summary>
        /// Intro movie and cartoon textbook.
        /// </summary>
        [State((int)States.Intro)]
        public void State1_Intro()
        {
            // Each interaction case runs one setup step. Interaction numbers with no case fall to
            // default, which asks the state manager to repeat the interaction.
            switch (StateManager.Interaction)
            {
                default:
                    StateManager.RepeatInteraction();
                    break;

                case 0:
                    // Intro, TableOfContents and HomePage are not in UnclickedItems' exclusion
                    // list, so each must be marked complete on entry, or the count could never
                    // reach zero.
                    StateComplete(States.Intro);
                    _intro = InitializeVideo("Intro", null);

                    _bookcase = InitializeGraphic("Bookcase", enable: true);
                    _textbookCover = InitializeGraphic("TextbookCover", enable: true);
                    _textbookCoverHi = InitializeGraphic("TextbookBorderHi", _textbookCover, enable: true);
                    // The highlight border stays hidden until the cover is highlighted in case 4.
                    _textbookCoverHi.Visible = false;

                    _instruct1 = InitializeAudio("Instruct1", AudioType.Instruction);
                    _clickHere = InitializeAudio("ClickHere", AudioType.Instruction);
                    _textbookTitle = InitializeAudio("TextbookTitle", AudioType.Instruction);

                    // Must run before case 1, because the TextBook constructor receives the
                    // background, visual aid, chart and sidebar graphics created here.
                    InitializeBookMedia();
                    
                    break;

                case 1:
                    // ZIndex 100 puts the video above the book background (ZIndex 0) while it
                    // plays.
                    _intro.Location = ORIGIN;
                    _intro.ZIndex = 100;
                    
                    _book = new TextBook(this, _data, _background, 
                        _leftPageVisAids, _rightPageVisAids, _chart, _sidebar);
                    _book.Background.ZIndex = (int)Layers.Book;
                    _book.Background.Location = ORIGIN;

                    break;

                case 2:
                    // The next interaction waits for the whole intro video to finish playing.
                    StateManager.WaitFor(_intro.Play());
                    break;

                case 3:
                    // The video has finished, so it is disposed, and the bookcase is placed behind
                    // the cover (cover ZIndex 2, bookcase ZIndex 1).
                    _intro.Dispose();
                    _bookcase.ZIndex = 1;
                    _bookcase.Location = ORIGIN;

                    InitializeBookCover();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));
                    break;

                case 4:
                    // Needs _book from case 1. The index graphics passed here are null for data
                    // sets without an index, because InitializeBookMedia skips them.
                    _book.BuildTabs(_tocTab, _glossTab, _indexTab, _tocTabFlipped,
                        _glossTabFlipped, _indexTabFlipped);

                    _book.ToCTab.Highlight();

                    _textbookCover.Highlight();
                    // The two clips are played as one sequence, and the step waits for the pair to
                    // finish.
                    StateManager.WaitFor(AudioManager.PlayInstruction(
                        InitializeAudioSequence(_clickHere, _textbookTitle)));
                    break;

                case 5:
                    // All pages are built before input opens, so the cover press can go straight
                    // to TableOfContents, which turns the book to its contents page.
                    _book.BuildAllPages();
                    _textbookCover.StartFlashing();
                    EnableUserInput(15000);
                    break;
            }
        }
        
        /// <summary>
        /// Positions the cover and its highlight border and wires the press that starts the tour.
        /// Intro case 3 calls it after the bookcase is shown.
        /// </summary>
        private void InitializeBookCover()
        {
            _textbookCoverHi.RegPoint = new Point(9, -1);
            _textbookCover.ZIndex = 2;
            _textbookCover.HighlightSprite = _textbookCoverHi;
            _textbookCover.Location = new Point(345, 340);
            _textbookCoverHi.Location = ORIGIN;

            // The flashing started in Intro case 5 is stopped before the state changes, so the
            // cover does not keep flashing behind the book.
            _textbookCover.Pressed += (s, e) =>
            {
                _textbookCover.StopFlashing();
                StateManager.GoToState((int)States.TableOfContents);
            };

            _textbookCover.Enable();
        }

        [State((int)States.TableOfContents)]
        public void State2_TableOfContents()
        {
            switch (StateManager.Interaction)
            {
                default:
                    StateManager.RepeatInteraction();
                    break;

                case 0:
                    // Input is disabled first so the learner cannot press anything while the tour
                    // switches from the bookcase to the book.
                    StateComplete(States.TableOfContents);
                    DisableUserInput();
                    HideState1();

                    // The yellow paper graphic is the backing image for this state's sticky note,
                    // placed in case 2.
                    _tocStickyNoteImage = InitializeGraphic("YellowPaper", enable: true);

                    _instruct3 = InitializeAudio("Instruct3", AudioType.Instruction);
                    _instruct4 = InitializeAudio("Instruct4", AudioType.Instruction);
                    _instruct5 = InitializeAudio("Instruct5", AudioType.Instruction);
                    _clickSection1 = InitializeAudio("ClickSection1", AudioType.Instruction);
                    _sectionTitle = InitializeAudio("SectionTitle", AudioType.Instruction);
                    break;

                case 1:
                    break;

                case 2:
                    // The sticky note draws its title and body on the yellow paper graphic; the
                    // location comes from the data set.
                    _tableOfContentsStickyNote = new StickyNote(this, _tocStickyNoteImage, "Table of Contents",
                        "Found at the beginning of the book." + "\n\n" +
                        "Lists topics and page numbers." + "\n\n" +
                        "Helps you know where to look in the book to find answers to your questions.");

                    _tocStickyNoteImage.Location = _data.ToCStickyNoteLocation;
                    _tocStickyNoteImage.ZIndex = 1;
                    break;

                case 3:
                    // The book turns to the contents page before narration starts, so instructions
                    // 3 to 5 describe what is on screen.
                    _book.TurnTo(ContentType.TableOfContents);
                    break;

                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct3));
                    break;

                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4));
                    break;

                case 6:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5));
                    break;

                case 7:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickSection1));
                    // Section 1's heading and page number both flash during this clip.
                    // AudioManager_AudioStarted restarts the heading flash whenever ClickSection1
                    // starts in this state.
                    _book.ToC.StartFlashingSectionHeading(sectionNumber: 1);
                    _book.ToC.StartFlashingPageNumber(sectionNumber: 1);

                    // Pressing either the heading or the page number leads to the same HomePage
                    // state. Both targets are enabled below so either press works.
                    _book.ToC.SectionHeadingPressed += (s, e) => StateManager.GoToState((int)States.HomePage);
                    _book.ToC.PageNumberPressed += (s, e) => StateManager.GoToState((int)States.HomePage);

                    _book.ToC.EnableSectionTitle(sectionNumber: 1);
                    _book.ToC.EnablePageNumber(sectionNumber: 1);
                    break;

                case 8:
                    // Records where HomePage was entered from, so its case 0 knows the contents
                    // cleanup is needed.
                    _oldState = (int)States.TableOfContents;
                    EnableUserInput(15000);
                    // Unlike the other clips this one is not passed to WaitFor, and user input is
                    // opened before it plays.
                    AudioManager.PlayInstruction(_sectionTitle);
                    break;

                case 9:
                    // The ClickSection1 and SectionTitle pair becomes the last instruction, so a
                    // repeat of the instruction plays both clips.
                    AudioManager.SetLastInstruction(
                        InitializeAudioSequence(_clickSection1, _sectionTitle));
                    break;

            }
        }

        /// <summary>
        /// Loads every graphic the TextBook constructor and BuildTabs need. The optional pieces
        /// depend on the data set: the index tab and chart exist only when HasIndex is true, and
        /// the sidebar only when SidebarText is non-null.
        /// </summary>
        private void InitializeBookMedia()
        {
            _background = InitializeGraphic("Background", enable: true);

            _backArrow = InitializeGraphic("BackArrow", enable: true);
            _backArrowHi = InitializeGraphic("BackArrowHi", _backArrow, enable: true);

            _tocTab = InitializeGraphic("ToCYellow", enable: true);
            _tocTabFlipped = InitializeGraphic("ToCFlipped", enable: true);
            // The flipped contents tab gets its own highlight sprite with a separate registration
            // point; it starts hidden until highlighted.
            _tocTabFlipped.HighlightSprite = InitializeGraphic("ToCFlippedHi", enable: true);
            _tocTabFlipped.HighlightSprite.RegPoint = new Point(9, 17);
            _tocTabFlipped.HighlightSprite.Visible = false;

            // DataSet 1 has no index, so _indexTab and _indexTabFlipped stay null. Later code
            // tests _indexTab or _book.IndexTab before using them.
            if (HasIndex(DataSet))
            {
                _indexTab = InitializeGraphic("Index", enable: true);
                _indexTab.HighlightSprite = InitializeGraphic("IndexHi", enable: true);
                _indexTab.HighlightSprite.Visible = false;

                _indexTabFlipped = InitializeGraphic("IndexFlipped", enable: true);
                _indexTabFlipped.HighlightSprite = InitializeGraphic("IndexFlippedHi", enable: true);
                _indexTabFlipped.HighlightSprite.Visible = false;
            }

            _glossTab = InitializeGraphic("Glossary", enable: true);
            _glossTab.HighlightSprite = InitializeGraphic("GlossaryHi", enable: true);
            _glossTab.HighlightSprite.Visible = false;

            _glossTabFlipped = InitializeGraphic("GlossaryFlipped", enable: true);
            _glossTabFlipped.HighlightSprite = InitializeGraphic("GlossaryFlippedHi", enable: true);
            _glossTabFlipped.HighlightSprite.Visible = false;

            // Without sidebar text no sidebar graphic is made. _sidebar then stays null and is
            // passed to TextBook as null.
            if (_data.SidebarText != null)
            {
                _sidebar = InitializeGraphic("Sidebar", enable: true);
                _sidebar.HighlightSprite = InitializeGraphic("SidebarHi", _sidebar, enable: true);
                _sidebar.HighlightSprite.RegPoint = HIGHLIGHT_REGPOINT;
                // The sidebar starts hidden.
                _sidebar.Visible = false;
            }

            //init visual aids
            _rightPageVisAids = new List<IGraphic>();
            if (_data.RightPageCaptions != null)
            {
                // One graphic per caption, named by 1-based position. Two right-page captions load
                // RightVisAid1, RightVisAid1Hi, RightVisAid2 and RightVisAid2Hi.
                for (int i = 1; i <= _data.RightPageCaptions.Count; i++)
                {
                    IGraphic rightVisAid = InitializeGraphic("RightVisAid" + i, enable: true);
                    rightVisAid.ZIndex = 1;
                    // Each highlight is parented to its own visual aid, so it moves with it.
                    rightVisAid.HighlightSprite = InitializeGraphic("RightVisAid" + i + "Hi", rightVisAid,
                        enable: true);
                    rightVisAid.HighlightSprite.RegPoint = HIGHLIGHT_REGPOINT;
                    _rightPageVisAids.Add(rightVisAid);
                }
            }

            _leftPageVisAids = new List<IGraphic>();
            if (_data.LeftPageCaptions != null)
            {
                for (int i = 1; i <= _data.LeftPageCaptions.Count; i++)
                {
                    IGraphic leftVisAid = InitializeGraphic("LeftVisAid" + i, enable: true);
                    leftVisAid.ZIndex = 1;
                    leftVisAid.HighlightSprite = InitializeGraphic("LeftVisAid" + i + "Hi", leftVisAid,
                        enable: true);
                    leftVisAid.HighlightSprite.RegPoint = HIGHLIGHT_REGPOINT;
                    _leftPageVisAids.Add(leftVisAid);
                }
            }

            // The early return makes the chart the last step. For a data set without an index,
            // _chart stays null, and anything added after this line would also be skipped.
            if (!HasIndex(DataSet)) return;
            _chart = InitializeGraphic("Chart", enable: true);
            _chart.HighlightSprite = InitializeGraphic("ChartHi", _chart, enable: true);
            _chart.HighlightSprite.RegPoint = HIGHLIGHT_REGPOINT;
            _chart.Visible = false;
        }

        /// <summary>
        /// Hides the bookcase scene once the book opens. Finish makes the bookcase and cover
        /// visible again.
        /// </summary>
        private void HideState1()
        {
            _bookcase.Visible = false;
            _textbookCover.Visible = false;
            _textbookCoverHi.Visible = false;
        }

        [State((int)States.HomePage)]
        public void State3_HomePage()
        {
            // Re-entered through RestartOrFinish at interaction 9, so cases 0 to 8 (audio setup,
            // the guided tour and WireBookEvents) run only on the first visit.
            switch (StateManager.Interaction)
            {
                default:
                    StateManager.RepeatInteraction();
                    break;

                case 0:
                    StateComplete(States.HomePage);
                    // Only the first arrival comes from the table of contents, because later
                    // visits skip case 0.
                    DisableUserInput();

                    if (_oldState == (int)States.TableOfContents)
                    {
                        // Cuts off any contents narration still playing, and stops the section 1
                        // flash and contents tab highlight before the page turns.
                        AudioManager.InterruptAllAudio();
                        _book.ToC.StopFlashingSectionHeading(sectionNumber: 1);
                        _book.ToCTab.Unhighlight();
                        _tableOfContentsStickyNote.Visible = false;
                    }

                    _book.TurnTo(ContentType.Section);

                    // Loads the tour narration plus Instruct12 and Instruct37, the two prompts
                    // case 9 chooses between.
                    _instruct6 = InitializeAudio("Instruct6", AudioType.Instruction);
                    _instruct7 = InitializeAudio("Instruct7", AudioType.Instruction);
                    _instruct8 = InitializeAudio("Instruct8", AudioType.Instruction);
                    _instruct35 = InitializeAudio("Instruct35", AudioType.Instruction);
                    _instruct9 = InitializeAudio("Instruct9", AudioType.Instruction);
                    _instruct10 = InitializeAudio("Instruct10", AudioType.Instruction);
                    _instruct11 = InitializeAudio("Instruct11", AudioType.Instruction);
                    _instruct12 = InitializeAudio("Instruct12", AudioType.Instruction);
                    _instruct37 = InitializeAudio("Instruct37", AudioType.Instruction);
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct6));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct7));
                    // Each tour step highlights a group during its clip, and the next case removes
                    // it, so every highlight lasts as long as one instruction.
                    _book.ReadablePages.ToList().ForEach(page =>
                    {
                        page.HighlightPageHeading();
                        page.HighlightSectionHeadings();
                        // Only words that are keys of the data set's glossary are highlighted.
                        page.HighlightGlossaryWords(_data.GlossaryWords.Keys.ToList());
                    });
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct8));
                    _book.ReadablePages.ToList().ForEach(page =>
                    {
                        page.UnhighlightPageHeading();
                        page.UnhighlightSectionHeadings();
                        page.UnhighlightGlossaryWords(_data.GlossaryWords.Keys.ToList());
                        page.HighlightImages();
                        page.HighlightCaptions();
                    });
                    break;

                case 4:
                    // Captions and images highlighted in case 3 are cleared here.
                    _book.ReadablePages.ToList().ForEach(page =>
                    {
                        page.UnhighlightCaptions();
                        page.UnhighlightImages();
                    });
                    
                    // Only DataSet 1 points out the glossary tab in this step. The tab is
                    // unhighlighted in case 5 under the same test.
                    if (DataSet == 1)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct35));
                        _book.GlossaryTab.Highlight();
                    }
                    break;

                case 5:
                    if (DataSet == 1) _book.GlossaryTab.Unhighlight();
                    // The chart clip plays only for data sets 2 to 6, matching the charts created
                    // in InitializeBookMedia.
                    if (HasIndex(DataSet))
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct9));
                        _book.ReadablePages.ToList().ForEach(page => page.HighlightChart());
                    }
                    break;

                case 6:
                    // The chart highlight from case 5 is cleared before the index clip and the
                    // index tab highlight.
                    if (HasIndex(DataSet))
                    {
                        _book.ReadablePages.ToList().ForEach(page => page.UnhighlightChart());
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct10));
                        _book.IndexTab.Highlight();
                    }
                    break;

                case 7:
                    if (HasIndex(DataSet)) _book.IndexTab.Unhighlight();

                    // The sidebar step runs only for data sets 3 to 6.
                    if (HasSidebar(DataSet))
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct11));
                        _book.ReadablePages.ToList().ForEach(page => page.HighlightSidebar());
                    }
                    break;

                case 8:
                    if (HasSidebar(DataSet))
                        _book.ReadablePages.ToList().ForEach(page => page.UnhighlightSidebar(false));
                    // Handlers are attached here, once. Returning to this state at interaction 9
                    // skips this case, so each handler stays subscribed a single time instead of
                    // firing repeatedly per press.
                    WireBookEvents();
                    break;

                case 9:
                    // Re-enables only the parts whose states are not complete, on every return
                    // from a feature state.
                    EnableRemainingBookParts();
                    // With more than one feature left the general prompt plays. With exactly one
                    // left, for example only the index, Instruct37 plays instead.
                    // AudioManager_AudioStarted highlights the remaining parts when either clip
                    // starts.
                    if (UnclickedItems() > 1)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct12));
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct37));
                    }
                    // Input stays off until the next interaction opens it.
                    DisableUserInput();
                    break;

                case 10:
                    EnableUserInput(15000);
                    break;

            }
        }

        /// <summary>
        /// True only for data sets 2 through 6. DataSet 1 or 7 gives false.
        /// </summary>
        private static bool HasIndex(int dataSet)
        {
            if (dataSet < 2 || dataSet > 6) return false;
            return true;
        }

        /// <summary>
        /// True only for data sets 3 through 6, so DataSet 2 has an index but no sidebar step.
        /// </summary>
        private static bool HasSidebar(int dataSet)
        {
            if (dataSet < 3 || dataSet > 6) return false;
            return true;
        }

        /// <summary>
        /// Connects every feature on the book to its state. Press-began and press-ended pairs
        /// toggle highlighting for feedback, and a completed press disables its feature and calls
        /// GoToState for it.
        /// </summary>
        private void WireBookEvents()
        {
            _book.GlossaryTab.Pressed += (s, e) => StateManager.GoToState((int)States.Glossary);
            // Guarded by _indexTab because data sets without an index never create the tab
            // graphic.
            if (_indexTab != null) _book.IndexTab.Pressed += (s, e) => StateManager.GoToState((int)States.Index);
            _book.ReadablePages.ToList().ForEach(
                page =>
                {
                    // A local copy per page so each lambda acts on its own page.
                    ReadablePage pageClosure = page;
                    page.PageHeadingPressBegan += (s, e)=>pageClosure.UnhighlightPageHeading();
                    page.PageHeadingPressEnded += (s, e) => pageClosure.HighlightPageHeading();
                    // Subscribed as a method group so PageHeadingPressed can unsubscribe itself
                    // after the first press.
                    page.PageHeadingPressed += PageHeadingPressed;
                    // The lambdas call the parameterless overloads, which only toggle
                    // highlighting. The two-argument overloads are the drag handlers attached in
                    // the Headings state.
                    page.SectionHeadingPressBegan += (s, e) => SectionHeadingPressBegan();
                    page.SectionHeadingPressEnded += (s, e) => SectionHeadingPressEnded();
                    page.SectionHeadingPressed += SectionHeadingPressed;
                    page.CaptionPressBegan += (s, e) => CaptionPressBegan();
                    page.CaptionPressEnded += (s, e) => CaptionPressEnded();
                    // Caption and photo presses share one handler, which disables visual aids on
                    // the pressed page only.
                    page.CaptionPressed += (s, e) => VisualAidPressed(pageClosure);
                    page.PhotoPressBegan += (s, e) => PhotoPressBegan();
                    page.PhotoPressEnded += (s, e) => PhotoPressEnded();
                    page.PhotoPressed += (s, e) => VisualAidPressed(pageClosure);
                    page.ParagraphPressBegan += (s, e) => ParagraphPressBegan();
                    page.ParagraphPressEnded += (s, e) => ParagraphPressEnded();
                    page.ParagraphPressed += ParagraphPressed;
                    page.SidebarPressBegan += (s, e) => SidebarPressBegan();
                    page.SidebarPressEnded += (s, e) => SidebarPressEnded();
                    page.SidebarPressed += SidebarPressed;
                });
        }

        /// <summary>
        /// Enables each part whose state is not complete and counts the enable calls. With nothing
        /// explored and two pages it returns 1 (index) + 1 (glossary) + 2 × (1 + 1 + 1 + 3 + 1) =
        /// 16. Visual aids add three per page because photos, captions and chart are enabled
        /// separately.
        /// </summary>
        private int EnableRemainingBookParts()
        {
            int num = 0;
            if (_indexTab != null && !IsStateComplete(States.Index))
            {
                _book.IndexTab.Enable();
                num++;
            }
            if (!IsStateComplete(States.Glossary))
            {
                _book.GlossaryTab.Enable();
                num++;
            }

            // The per-page checks repeat for every page, so their counts scale with the number of
            // pages.
            _book.ReadablePages.ToList().ForEach(page =>
            {
                if (!IsStateComplete(States.Title))
                {
                    page.EnablePageHeading();
                    num++;
                }
                if (!IsStateComplete(States.Headings))
                {
                    page.EnableSectionHeadings();
                    num++;
                }
                if (!IsStateComplete(States.BoldWords))
                {
                    page.EnableParagraphs();
                    num++;
                }
                if (!IsStateComplete(States.VisualAids))
                {
                    page.EnablePhotos();
                    num++;
                    page.EnableCaptions();
                    num++;
                    page.EnableChart();
                    num++;
                }
                if (!IsStateComplete(States.Sidebar))
                {
                    page.EnableSidebar();
                    num++;
                }
            });
            return num;
        }

        /// <summary>
        /// Uses the same completion filters as EnableRemainingBookParts, so only parts that can
        /// still be pressed are highlighted.
        /// </summary>
        private void HighlightRemainingBookParts()
        {
            if (_indexTab != null && !IsStateComplete(States.Index)) _book.IndexTab.Highlight();
            if (!IsStateComplete(States.Glossary)) _book.GlossaryTab.Highlight();
            _book.ReadablePages.ToList().ForEach(page =>
            {
                if (!IsStateComplete(States.Title)) page.HighlightPageHeading();
                if (!IsStateComplete(States.Headings)) page.HighlightSectionHeadings();
                if (!IsStateComplete(States.BoldWords))
                    page.HighlightGlossaryWords(_data.GlossaryWords.Keys.ToList());
                if (!IsStateComplete(States.VisualAids))
                {
                    page.HighlightImages();
                    page.HighlightCaptions();
                    page.HighlightChart();
                }
                if (!IsStateComplete(States.Sidebar)) page.HighlightSidebar(false);
            });
        }

        /// <summary>
        /// The mirror of HighlightRemainingBookParts. Each feature state calls it on entry to clear
        /// the home page highlights before highlighting just its own part.
        /// </summary>
        private void UnhighlightRemainingBookParts()
        {
            if (_indexTab != null && !IsStateComplete(States.Index)) _book.IndexTab.Unhighlight();
            if (!IsStateComplete(States.Glossary)) _book.GlossaryTab.Unhighlight();
            _book.ReadablePages.ToList().ForEach(page =>
            {
                if (!IsStateComplete(States.Title)) page.UnhighlightPageHeading();
                if (!IsStateComplete(States.Headings)) page.UnhighlightSectionHeadings();
                if (!IsStateComplete(States.BoldWords))
                    page.UnhighlightGlossaryWords(_data.GlossaryWords.Keys.ToList());
                if (!IsStateComplete(States.VisualAids))
                {
                    page.UnhighlightImages();
                    page.UnhighlightCaptions();
                    page.UnhighlightChart();
                }
                if (!IsStateComplete(States.Sidebar)) page.UnhighlightSidebar(false);
            });
        }

        /// <summary>
        /// Disables every page and unsubscribes from each one, so a second heading press cannot
        /// start the Title state again. The pressed text is disabled as well.
        /// </summary>
        private void PageHeadingPressed(object sender, PageHeadingEventArgs e)
        {
            _book.ReadablePages.ToList().ForEach(page =>
            {
                page.Disable();
                page.PageHeadingPressed -= PageHeadingPressed;
            });
            IText s = sender as IText;
            s.Disable();
            StateManager.GoToState((int)States.Title);
        }

        /// <summary>
        /// Unlike the page heading handler, this disables only section headings, leaving the other
        /// parts of each page enabled.
        /// </summary>
        private void SectionHeadingPressed(object sender, SectionHeadingEventArgs e)
        {
            _book.ReadablePages.ToList().ForEach(page =>
            {
                page.DisableSectionHeadings();
                page.SectionHeadingPressed -= SectionHeadingPressed;
            });
            IText s = sender as IText;
            s.Disable();
            StateManager.GoToState((int)States.Headings);
        }

        /// <summary>
        /// Indexes pages 0 and 1 directly, so the book must have at least two readable pages.
        /// </summary>
        private void ParagraphPressBegan()
        {
            _book.ReadablePages[0].UnhighlightGlossaryWords(_data.GlossaryWords.Keys.ToList());
            _book.ReadablePages[1].UnhighlightGlossaryWords(_data.GlossaryWords.Keys.ToList());
        }

        private void ParagraphPressEnded()
        {
            _book.ReadablePages[0].HighlightGlossaryWords(_data.GlossaryWords.Keys.ToList());
            _book.ReadablePages[1].HighlightGlossaryWords(_data.GlossaryWords.Keys.ToList());

        }

        /// <summary>
        /// Only bold words count. A multi-word glossary key matches when it contains the pressed
        /// word as a substring, and a one-word key must equal the word exactly.
        /// </summary>
        private void ParagraphPressed(object sender, ParagraphEventArgs e)
        {
            string word = e.Word;
            if (!(sender as IText).IsBolded(word)) return;
            foreach (string pressed in _data.GlossaryWords.Keys)
            {
                // With key "food chain", pressing bold "chain" matches. With key "prey", only the
                // exact word "prey" matches.
                if (pressed.Contains(" "))
                {
                    if (!pressed.Contains(word)) continue;
                    _book.ReadablePages.ToList().ForEach(page => page.DisableParagraphs());
                    StateManager.GoToState((int)States.BoldWords);
                }
                else
                {
                    if (pressed != word) continue;
                    _book.ReadablePages.ToList().ForEach(page => page.DisableParagraphs());
                    StateManager.GoToState((int)States.BoldWords);
                }
            }
        }

        /// <summary>
        /// Press feedback for section headings on the home page: the highlight is dropped while
        /// pressed and restored on release.
        /// </summary>
        private void SectionHeadingPressBegan()
        {
            _book.ReadablePages.ToList().ForEach(page => page.UnhighlightSectionHeadings());
        }

        private void SectionHeadingPressEnded()
        {
            _book.ReadablePages.ToList().ForEach(page => page.HighlightSectionHeadings());
        }

        private void CaptionPressBegan()
        {
            _book.ReadablePages.ToList().ForEach(page => page.UnhighlightCaptions());
        }

        private void CaptionPressEnded()
        {
            _book.ReadablePages.ToList().ForEach(page => page.HighlightCaptions());
        }

        /// <summary>
        /// Photos and the chart share the photo press events, so both groups are unhighlighted and
        /// rehighlighted together.
        /// </summary>
        private void PhotoPressBegan()
        {
            _book.ReadablePages.ToList().ForEach(page => page.UnhighlightImages());
            _book.ReadablePages.ToList().ForEach(page => page.UnhighlightChart());
        }

        private void PhotoPressEnded()
        {
            _book.ReadablePages.ToList().ForEach(page => page.HighlightImages());
            _book.ReadablePages.ToList().ForEach(page => page.HighlightChart());
        }

        /// <summary>
        /// Disables only the pressed page's visual aids. VisualAids case 2 later disables them on
        /// every page.
        /// </summary>
        private void VisualAidPressed(ReadablePage pageClosure)
        {
            pageClosure.DisableCaptions();
            pageClosure.DisablePhotos();
            pageClosure.DisableChart();
            StateManager.GoToState((int)States.VisualAids);
        }

        /// <summary>
        /// Press feedback for sidebars on all pages. The false argument is the same one used by
        /// every other sidebar highlight call in this class.
        /// </summary>
        private void SidebarPressBegan()
        {
            _book.ReadablePages.ToList().ForEach(page =>
            {
                ReadablePage pageClosure = page;
                pageClosure.UnhighlightSidebar(false);
            });
        }

        private void SidebarPressEnded()
        {
            _book.ReadablePages.ToList().ForEach(page =>
            {
                ReadablePage pageClosure = page;
                pageClosure.HighlightSidebar(false);
            });
        }

        /// <summary>
        /// Disables the sidebar on every page and unsubscribes this handler, so a second press
        /// cannot re-enter the Sidebar state.
        /// </summary>
        private void SidebarPressed(object sender, SidebarEventArgs e)
        {
            _book.ReadablePages.ToList().ForEach(page =>
            {
                ReadablePage pageClosure = page;
                pageClosure.DisableSidebar();
                pageClosure.SidebarPressed -= SidebarPressed;
            });
            StateManager.GoToState((int) States.Sidebar);
        }


        /// <summary>
        /// Title state.
        /// </summary>
        [State((int)States.Title)]
        public void State4_Title()
        {
            // The title drag runs across three states. This state installs drag handlers on the
            // left page, TitlePlacement only replays the prompt, and the release handler sends a
            // successful drop to CorrectTitle.
            switch (StateManager.Interaction)
            {
                default:
                    StateManager.RepeatInteraction();
                    break;

                case 0:
                    StateComplete(States.Title);
                    DisableUserInput();
                    // Tabs stay disabled until CorrectTitle calls EnableBookTabs, so the learner
                    // cannot leave mid-drag.
                    DisableBookTabs();
                    _titleStickyNoteImage = InitializeGraphic("CrumpledPaper", enable: true);
                    _instruct13 = InitializeAudio("Instruct13", AudioType.Instruction);
                    _instruct14 = InitializeAudio("Instruct14", AudioType.Instruction);
                    // Instruct15 is created again on each entry to Title or Headings, and the
                    // 14+15 sequence is built from that fresh clip.
                    InitializeInstruct15();
                    _instruct14And15 = InitializeAudioSequence(_instruct14, _instruct15);

                    // Home page highlights are cleared first, then only the page headings are lit.
                    UnhighlightRemainingBookParts();
                    _book.ReadablePages.ToList().ForEach(page => page.HighlightPageHeading());
                    break;

                case 1:
                    // The two subtitles name the slots the note shows. TitleBox is the drop target
                    // checked in the release handler.
                    _titleStickyNote = InitializeStickyNote(_titleStickyNote, _titleStickyNoteImage, "Title",
                        "Tells you what you will read about." + "\n\n" +
                        "Helps you think about what you already know and what you will learn.",
                        "Title", "Heading");
                    // Locations are indexed from zero, so DataSet 1 reads element 0. Each list
                    // needs an entry for every data set in use.
                    _titleStickyNoteImage.Location = _data.TitleStickyNoteLocations[DataSet - 1];
                    // If the heading path has already finished, the heading slot is filled from
                    // the last dragged heading, so both slots are shown.
                    if (_completedStates.Contains(States.Headings) && _completedStates.Contains(States.CorrectHeading))
                    {
                        _titleStickyNote.SetSectionHeadingStickyText(string.Format(HEADING_STICKY_FORMAT,
                            _clickedHeading.GetText()));
                    }

                    // Only the left page's heading can be dragged in this state.
                    ReadablePage pageClosure = _book.ReadablePages[(int) TextBook.PageSides.Left];
                    // On pickup, all heading lines are joined into the first text sprite, so the
                    // whole title moves as one. The parent, z-order and location are saved, and
                    // the sprite is detached from its parent so it can move freely.
                    EventHandler<PageHeadingEventArgs> pickUpHeadingHandler = (s, args) =>
                    {
                        List<string> pageHeadingTexts = pageClosure.GetPageHeadingTexts();

                        IText pageHeading = pageClosure.PageHeading.Texts[0];
                        _oldText = pageHeading.GetText();
                        _pageHeadingText = _oldText;
                        // For lines "Life in" and "the Ocean" the loop builds "Life in\nthe
                        // Ocean\n". Trim removes the final newline, and the other line sprites are
                        // hidden while the first carries both.
                        if (pageHeadingTexts.Count > 1)
                        {
                            string newText = "";
                            foreach (string t in pageHeadingTexts)
                            {
                                newText += t + "\n";
                            }
                            newText = newText.Trim();
                            pageHeading.SetText(newText);
                            _pageHeadingText = newText;

                            for (int i = 1; i < pageHeadingTexts.Count; i++)
                            {
                                IText extra = pageClosure.PageHeading.Texts[i];
                                extra.Visible = false;
                            }
                        }

                        _oldParentSprite = pageHeading.ParentSprite;
                        _oldZIndex = pageHeading.ZIndex;
                        // ZIndex 100 lifts the heading above the sticky note images, which sit at
                        // ZIndex 1.
                        pageHeading.ZIndex = 100;
                        _oldLocation = pageHeading.Location;
                        pageHeading.ChangeParentTo(null);

                        pageClosure.HighlightPageHeading();
                    };
                    // On release, the joined text is replaced by the saved first line and the
                    // hidden lines are reshown. The z-order and parent are restored, and the
                    // heading snaps back to its saved location.
                    EventHandler<PageHeadingEventArgs> releaseHeadingHandler = (s, args) =>
                    {
                        IText pageHeading = pageClosure.PageHeading.Texts[0];
                        if (!string.IsNullOrEmpty(_oldText))
                        {
                            pageHeading.SetText(_oldText);

                            List<string> pageHeadingTexts = pageClosure.GetPageHeadingTexts();

                            for (int i = 1; i < pageHeadingTexts.Count; i++)
                            {
                                IText extra = pageClosure.PageHeading.Texts[i];
                                extra.Visible = true;
                            }
                        }

                        pageHeading.ZIndex = _oldZIndex;
                        pageHeading.ChangeParentTo(_oldParentSprite);

                        // The hit test must run before Location is reset. After the reset it would
                        // test the original spot, and a drop on the title box would never be
                        // detected.
                        bool pageHeadingInBox = pageClosure.PageHeading.Texts.Any(text => text.IsCollidingWith(_titleStickyNote.TitleBox));
                        pageHeading.Location = _oldLocation;
                        if (pageHeadingInBox) StateManager.GoToState((int)States.CorrectTitle);
                    };

                    // Turns on move events so the page heading can be dragged.
                    pageClosure.EnablePageHeadingMoveEvent();
                    pageClosure.PageHeadingPressBegan += pickUpHeadingHandler;
                    pageClosure.PageHeadingPressEnded += releaseHeadingHandler;

                    // Everything on the page is disabled first, then only the heading is
                    // re-enabled, so it is the only pressable part during the drag.
                    pageClosure.Disable();
                    pageClosure.EnablePageHeading();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct13));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct14));
                    break;

                case 3:
                    // Input opens just before switching to TitlePlacement, where the drop is
                    // completed by the handlers above.
                    EnableUserInput(15000);
                    StateManager.GoToState((int)States.TitlePlacement);
                    break;
            }
        }

        private void InitializeInstruct15()
        {
            _instruct15 = InitializeAudio("Instruct15", AudioType.Instruction);
        }

        /// <summary>
        /// The incoming stickyNote argument is overwritten without being read, so callers must
        /// assign the returned note. The image is put on ZIndex 1 above the book.
        /// </summary>
        private StickyNote InitializeStickyNote(StickyNote stickyNote, IGraphic image, string title, string body, string subTitleOne, string subTitleTwo)
        {
            stickyNote = new StickyNote(this, image, title, body, subTitleOne, subTitleTwo);
            image.ZIndex = 1;
            return stickyNote;
        }

        /// <summary>
        /// Inclusive screen-space bounds check. A box at ScreenX 100 with Width 50 accepts X from
        /// 100 to 150, both ends included.
        /// </summary>
        private static bool WithinBounds(Point cursorLoc, IRectangleSprite box)
        {
            return cursorLoc.X >= box.ScreenX && cursorLoc.X <= box.ScreenX + box.Width &&
                   cursorLoc.Y >= box.ScreenY && cursorLoc.Y <= box.ScreenY + box.Height;
        }

        /// <summary>
        /// TitlePlacement state.
        /// </summary>
        [State((int)States.TitlePlacement)]
        public void State5_TitlePlacement()
        {
            // Only replays the placement prompt. AudioManager_AudioStarted and
            // AudioManager_AudioStopped blink the title note while Instruct15 plays in this state.
            switch (StateManager.Interaction)
            {
                default:
                    StateManager.RepeatInteraction();
                    break;

                case 0:
                    StateComplete(States.TitlePlacement);
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct15));
                    // The 14+15 pair becomes the last instruction, so a repeat of the instruction
                    // replays the whole drag prompt.
                    AudioManager.SetLastInstruction(_instruct14And15);
                    break;
            }
        }

        /// <summary>
        /// CorrectTitle state.
        /// </summary>
        [State((int)States.CorrectTitle)]
        public void State6_CorrectTitle()
        {
            switch (StateManager.Interaction)
            {
                default:
                    StateManager.RepeatInteraction();
                    break;

                case 0:
                    StateComplete(States.CorrectTitle);
                    DisableUserInput();

                    // Newlines from the joined heading become spaces: "Life in\nthe Ocean" is
                    // shown as "Title\n\nLife in the Ocean".
                    _titleStickyNote.SetTitleStickyText(string.Format(TITLE_STICKY_FORMAT, _pageHeadingText.Replace("\n", " ")));

                    //clean up for title state
                    ReadablePage page = _book.ReadablePages[(int)TextBook.PageSides.Left];
                    // The left page heading is grayed and disabled so it cannot be dragged again,
                    // then shown.
                    page.GrayAndDisablePageHeading();
                    page.ShowPageHeading();

                    InitializeCorrectSfx();
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_correctSfx));
                    break;

                case 2:
                    // A fixed pause on Delay after the sound effect, before the note is removed.
                    StateManager.WaitFor(Delay(1768));
                    break;

                case 3:
                    _titleStickyNote.Dispose();
                    // Undoes the DisableBookTabs from Title case 0, skipping tabs whose states are
                    // already complete.
                    EnableBookTabs();
                    RestartOrFinish();
                    break;
            }
        }

        /// <summary>
        /// Null checks cover books built without an index tab.
        /// </summary>
        private void DisableBookTabs()
        {
            if (_book.GlossaryTab != null) _book.GlossaryTab.Disable();
            if (_book.IndexTab != null) _book.IndexTab.Disable();
        }

        /// <summary>
        /// Tabs whose features have been explored stay disabled.
        /// </summary>
        private void EnableBookTabs()
        {
            if (_book.GlossaryTab != null && !_completedStates.Contains(States.Glossary)) _book.GlossaryTab.Enable();
            if (_book.IndexTab != null && !_completedStates.Contains(States.Index)) _book.IndexTab.Enable();
        }

        /// <summary>
        /// A return to HomePage at interaction 9 skips tour narration and event wiring and goes
        /// straight to enabling the remaining parts. With nothing left, the activity moves to
        /// Finish.
        /// </summary>
        private void RestartOrFinish()
        {
            if (UnclickedItems() > 0)
            {
                StateManager.GoToState((int)States.HomePage, 9);
            }
            else
            {
                StateManager.GoToState((int)States.Finish);
            }
        }

        private void InitializeCorrectSfx()
        {
            _correctSfx = InitializeAudio("CorrectSfx", AudioType.Sfx);
        }

        /// <summary>
        /// Counts States members still to visit. Of the 16 members, Finish and GlossaryWordClicked
        /// are always excluded, Index is excluded for DataSet 1, and Sidebar when there is no
        /// sidebar text. For DataSet 1 without sidebar text, 12 remain, and after Intro,
        /// TableOfContents and HomePage complete, 9 are left.
        /// </summary>
        private int UnclickedItems()
        {
            List<States> stateValues = Enum.GetValues(typeof(States)).OfType<States>().ToList();
            List<States> except = new List<States>();
            if (DataSet == 1) except.Add(States.Index);
            if (string.IsNullOrEmpty(_data.SidebarText))
                except.Add(States.Sidebar);
            except.Add(States.Finish);
            except.Add(States.GlossaryWordClicked);
            // Except yields distinct values, so duplicate entries in _completedStates do not
            // affect the count.
            IEnumerable<States> difference =
                stateValues.Except(except).Except(_completedStates);
            return difference.Count();
        }

        /// <summary>
        /// Headings state.
        /// </summary>
        [State((int)States.Headings)]
        public void State7_Headings()
        {
            // Like the title flow, with the drag handled by the two-argument section heading
            // handlers. HeadingPlacement replays the prompt, and a drop inside HeadingBox moves to
            // CorrectHeading.
            switch (StateManager.Interaction)
            {
                default:
                    StateManager.RepeatInteraction();
                    break;

                case 0:
                    StateComplete(States.Headings);
                    DisableUserInput();
                    DisableBookTabs();
                    _headingStickyNoteImage = InitializeGraphic("CrumpledPaper", enable: true);
                    _instruct17 = InitializeAudio("Instruct17", AudioType.Instruction);
                    _instruct18 = InitializeAudio("Instruct18", AudioType.Instruction);
                    InitializeInstruct15();
                    _instruct18And15 = InitializeAudioSequence(_instruct18, _instruct15);

                    UnhighlightRemainingBookParts();
                    // After the home page highlights are cleared, only section headings stay lit.
                    _book.ReadablePages.ToList().ForEach(page => page.HighlightSectionHeadings());
                    break;

                case 1:
                    _headingStickyNote = InitializeStickyNote(_headingStickyNote, _headingStickyNoteImage,
                        "Headings",
                        "Tell you the topic of each section." + "\n\n" +
                        "Use them to know what part of the text has an answer to your question.",
                        "Title", "Heading");
                    _headingStickyNoteImage.Location = _data.HeadingStickyNoteLocations[DataSet - 1];
                    // The title slot is pre-filled only after both title placement and the correct
                    // title state have run, using the page heading from the data rather than the
                    // dragged text.
                    if (_completedStates.Contains(States.TitlePlacement) &&
                            _completedStates.Contains(States.TitlePlacement) &&
                            _completedStates.Contains(States.CorrectTitle))
                    {
                        _headingStickyNote.SetTitleStickyText(string.Format(TITLE_STICKY_FORMAT,
                            _data.GetPageHeading()));
                    }
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct17));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct18));
                    // The method-group subscriptions pick the two-argument drag overloads. Each
                    // page is disabled and then only its section headings are enabled, with the
                    // same DisableSectionHeadings(true) call applied to each page.
                    _book.ReadablePages.ToList().ForEach(page =>
                    {
                        page.SectionHeadingPressBegan += SectionHeadingPressBegan;
                        page.SectionHeadingPressEnded += SectionHeadingPressEnded;
                        page.Disable();
                        page.EnableSectionHeadings();
                        page.DisableSectionHeadings(true);
                    });
                    break;

                case 3:
                    EnableUserInput(15000);
                    StateManager.GoToState((int)States.HeadingPlacement);
                    break;
            }
        }

        /// <summary>
        /// Starts a heading drag: turns on dragging, sets the registration point to the press
        /// point's offset, saves the parent, z-order and location, and detaches the heading from
        /// its parent.
        /// </summary>
        private void SectionHeadingPressBegan(object s, SectionHeadingEventArgs args)
        {
            _clickedHeading = s as IText;
            _clickedHeading.Dragging.IsEnabled = true;
            // The registration point becomes the offset that GetOffset returns between the
            // heading's screen position and the press point, so the heading moves with the cursor
            // from where it was grabbed.
            _clickedHeading.RegPoint = new Point(_clickedHeading.ScreenX, _clickedHeading.ScreenY).GetOffset(args.Point);
            _oldParentSprite = _clickedHeading.ParentSprite;
            _oldZIndex = _clickedHeading.ZIndex;
            _clickedHeading.ZIndex = 100;
            _oldLocation = _clickedHeading.Location;
            _clickedHeading.ChangeParentTo(null);
            // With no parent, the location is set from the old parent's location plus the old
            // local location plus the new registration point, which keeps the heading where it was
            // on screen before the drag.
            _clickedHeading.Location = _oldParentSprite.Location + _oldLocation + _clickedHeading.RegPoint;
            _book.ReadablePages.ToList().ForEach(page => page.HighlightSectionHeadings());
        }

        /// <summary>
        /// Ends the drag: resets the registration point, stops dragging, restores the z-order and
        /// parent, and puts the heading back at its saved location. The drop is judged at the
        /// location read just before that reset.
        /// </summary>
        private void SectionHeadingPressEnded(object s, SectionHeadingEventArgs args)
        {
            IText header = s as IText;
            header.RegPoint = new Point(0, 0);
            header.Dragging.IsEnabled = false;
            header.ZIndex = _oldZIndex;
            header.ChangeParentTo(_oldParentSprite);
            Point cursorLoc = header.Location;
            header.Location = _oldLocation;
            // Only a drop inside the heading sticky note's HeadingBox advances the state. Any
            // other drop leaves the heading back in place for another try.
            if (WithinBounds(cursorLoc, _headingStickyNote.HeadingBox))
            {
                StateManager.GoToState((int)States.CorrectHeading);
            }
        }

        /// <summary>
        /// HeadingPlacement state.
        /// </summary>
        [State((int)States.HeadingPlacement)]
        public void State8_HeadingPlacement()
        {
            // Replays the placement prompt. The audio overrides blink the heading note while
            // Instruct15 plays in this state.
            switch (StateManager.Interaction)
            {
                default:
                    StateManager.RepeatInteraction();
                    break;

                case 0:
                    StateComplete(States.HeadingPlacement);
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct15));
                    AudioManager.SetLastInstruction(_instruct18And15);
                    break;
            }
        }

        /// <summary>
        /// CorrectHeading state.
        /// </summary>
        [State((int)States.CorrectHeading)]
        public void State9_CorrectHeading()
        {
            switch (StateManager.Interaction)
            {
                default:
                    StateManager.RepeatInteraction();
                    break;

                case 0:
                    StateComplete(States.CorrectHeading);
                    // The dragged heading is made visible again before its text fills the heading
                    // slot of the sticky note.
                    _clickedHeading.Visible = true;
                    DisableUserInput();
                    _headingStickyNote.SetSectionHeadingStickyText(string.Format(HEADING_STICKY_FORMAT,
                        _clickedHeading.GetText()));
                    InitializeCorrectSfx();
                    // Data sets 1, 4 and 5 use Instruct20 and the others Instruct19. The audio
                    // overrides flash only _clickedHeading while either clip plays.
                    _theseAreHeadings = InitializeAudio((DataSet == 1 || DataSet == 4 || DataSet == 5) ? 
                        "Instruct20" : "Instruct19", AudioType.Instruction);
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_correctSfx));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_theseAreHeadings));
                    break;

                case 3:
                    // All section headings are grayed after the explanation, marking the feature
                    // as done.
                    _book.ReadablePages.ToList().ForEach(page => page.GraySectionHeadings());
                    _headingStickyNote.Dispose();
                    EnableBookTabs();
                    RestartOrFinish();
                    break;
            }
        }

        /// <summary>
        /// VisualAids state.
        /// </summary>
        [State((int)States.VisualAids)]
        public void State10_VisualAids()
        {
            // Entered from a photo, caption or chart press. Visual aids on every page are
            // highlighted during the explanation, then grayed and disabled.
            switch (StateManager.Interaction)
            {
                default:
                    StateManager.RepeatInteraction();
                    break;

                case 0:
                    StateComplete(States.VisualAids);
                    DisableUserInput();

                    _visualAidStickyNoteImage = InitializeGraphic("YellowPaper", enable: true);
                    _instruct21 = InitializeAudio("Instruct21", AudioType.Instruction);

                    UnhighlightRemainingBookParts();
                    _book.ReadablePages.ToList().ForEach(page =>
                    {
                        page.HighlightImages();
                        page.HighlightCaptions();
                        page.HighlightChart();
                    });
                    break;

                case 1:
                    _visualAidStickyNote = new StickyNote(this, _visualAidStickyNoteImage, "Photos and Charts",
                        "Give important information." + "\n\n" + "Captions: text that explains what you see.");
                    // Like the other placed notes, the location list is indexed by DataSet - 1.
                    _visualAidStickyNoteImage.Location = _data.VisualAidStickyNoteLocations[DataSet - 1];
                    _visualAidStickyNoteImage.ZIndex = 1;

                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct21));
                    break;

                case 2:
                    // The note is removed and all visual aids are grayed and disabled on every
                    // page, not just the one that was pressed.
                    _visualAidStickyNote.Dispose();
                    _book.ReadablePages.ToList().ForEach(page =>
                    {
                        page.GrayPhotosAndCaptions();
                        page.GrayChart();
                        page.DisablePhotos();
                        page.DisableCaptions();
                        page.DisableChart();
                    });

                    RestartOrFinish();
                    break;
            }
        }

        /// <summary>
        /// BoldWords state.
        /// </summary>
        [State((int)States.BoldWords)]
        public void State11_BoldWords()
        {
            // Entered from a bold word press. Glossary words are highlighted while two clips
            // explain bold words, then paragraphs are grayed.
            switch (StateManager.Interaction)
            {
                default:
                    StateManager.RepeatInteraction();
                    break;

                case 0:
                    StateComplete(States.BoldWords);
                    DisableUserInput();
                    _boldWordStickyNoteImage = InitializeGraphic("YellowPaper", enable: true);
                    _instruct22 = InitializeAudio("Instruct22", AudioType.Instruction);
                    _instruct23 = InitializeAudio("Instruct23", AudioType.Instruction);

                    UnhighlightRemainingBookParts();
                    _book.ReadablePages.ToList().ForEach(page =>
                        page.HighlightGlossaryWords(_data.GlossaryWords.Keys.ToList()));
                    break;

                case 1:
                    _boldWordStickyNote = new StickyNote(this, _boldWordStickyNoteImage, "Bold Words",
                        "Important words to learn and understand." + "\n\n" + "They are also in the glossary.");
                    _boldWordStickyNoteImage.Location = _data.BoldWordStickyNoteLocations[DataSet - 1];
                    _boldWordStickyNoteImage.ZIndex = 1;
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct22));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct23));
                    break;

                case 4:
                    _boldWordStickyNote.Dispose();
                    // Paragraphs are grayed once bold words are done. They were already disabled
                    // by ParagraphPressed.
                    _book.ReadablePages.ToList().ForEach(page => page.GrayParagraphs());
                    RestartOrFinish();
                    break;
            }
        }

        /// <summary>
        /// Sidebar state.
        /// </summary>
        [State((int)States.Sidebar)]
        public void State12_Sidebar()
        {
            // Entered from a sidebar press. The sidebar is highlighted on every page, and
            // AudioManager_AudioStarted also highlights _sidebar while Instruct24 plays.
            switch (StateManager.Interaction)
            {
                default:
                    StateManager.RepeatInteraction();
                    break;

                case 0:
                    StateComplete(States.Sidebar);
                    DisableUserInput();
                    _instruct24 = InitializeAudio("Instruct24", AudioType.Instruction);
                    _sidebarStickyNoteImage = InitializeGraphic("YellowPaper", enable: true);

                    UnhighlightRemainingBookParts();
                    _book.ReadablePages.ToList().ForEach(page => page.HighlightSidebar(false));
                    break;

                case 1:
                    _sidebarStickyNote = new StickyNote(this, _sidebarStickyNoteImage, "Sidebar",
                        "Text in the side margin of a page." + "\n\n" +
                        "Gives you more information about the main topic.");
                    _sidebarStickyNoteImage.Location = _data.SidebarStickyNoteLocations[DataSet - 1];
                    _sidebarStickyNoteImage.ZIndex = 1;

                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct24));
                    break;

                case 2:
                    // Sidebars are grayed before the note is disposed and the tour returns or
                    // finishes.
                    _book.ReadablePages.ToList().ForEach(page => page.GraySidebar());
                    _sidebarStickyNote.Dispose();
                    RestartOrFinish();
                    break;
            }
        }

        /// <summary>
        /// Glossary state.
        /// </summary>
        [State((int)States.Glossary)]
        public void State13_Glossary()
        {
            // Turns to the glossary and wires presses on each definition. Case 5 is also the
            // return point from GlossaryWordClicked, which comes back at interaction 5, so setup
            // and narration are not repeated.
            switch (StateManager.Interaction)
            {
                default:
                    StateManager.RepeatInteraction();
                    break;

                case 0:
                    StateComplete(States.Glossary);
                    DisableUserInput();
                    DisableBookTabs();

                    _instruct25 = InitializeAudio("Instruct25", AudioType.Instruction);
                    _instruct26 = InitializeAudio("Instruct26", AudioType.Instruction);
                    // The glossary list flashes for the length of Instruct26 and is left
                    // highlighted when the clip stops.
                    _instruct26.Started +=
                        (s, e) => _book.Glossary.StartFlashing();
                    _instruct26.Stopped +=
                        (s, e) =>
                        {
                            _book.Glossary.StopFlashing();
                            _book.Glossary.Highlight();
                        };
                    _instruct27 = InitializeAudio("Instruct27", AudioType.Instruction);

                    _glossaryStickyNoteImage = InitializeGraphic("YellowPaper", enable: true);

                    // A new back arrow is loaded here because BackArrowOnPressed and
                    // IndexBackArrowOnPressed dispose the previous one.
                    _backArrow = InitializeGraphic("BackArrow", enable: true);
                    _backArrowHi = InitializeGraphic("BackArrowHi", _backArrow, enable: true);
                    break;

                case 1:
                    _book.GlossaryTab.Unhighlight();
                    if (_book.IndexTab != null) _book.IndexTab.Unhighlight();
                    _book.TurnTo(ContentType.Glossary);
                    // The Glossary argument selects BackArrowOnPressed as the arrow's press
                    // handler.
                    InitializeBackArrow(States.Glossary);
                    _glossaryStickyNote = new StickyNote(this, _glossaryStickyNoteImage, "Glossary",
                        "Usually found in the back of a book." + "\n\n" + "All bold words and their definitions."
                        + "\n\n" + "Words are listed in alphabetical order.");
                    _glossaryStickyNoteImage.Location = _data.GlossaryStickyNoteLocation;
                    _glossaryStickyNoteImage.ZIndex = 1;

                    // Press feedback on definitions. A completed press stores the pressed text for
                    // GlossaryWordClicked to play and disable.
                    _book.Glossary.GlossaryDefinitionPressBegan += (s, e) =>
                        (s as IText).Unhighlight();
                    _book.Glossary.GlossaryDefinitionPressEnded += (s, e) =>
                        (s as IText).Highlight();
                    _book.Glossary.GlossaryDefinitionPressed += (s, e) =>
                    {
                        _clickedGlossaryWord = s as IText;
                        StateManager.GoToState((int)States.GlossaryWordClicked);
                    };

                    _book.Glossary.Enable();
                    _book.Glossary.Highlight();
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct25));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct26));
                    break;

                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct27));
                    break;

                case 5:
                    // Reached both after the first narration and on each return from
                    // GlossaryWordClicked, so the tab is disabled and input reopened every time.
                    _book.GlossaryTab.Disable();
                    EnableUserInput(15000);
                    break;
            }
        }

        /// <summary>
        /// Places and highlights the back arrow and wires its press feedback. The state argument
        /// picks which press handler is attached: Glossary gets BackArrowOnPressed, any other value
        /// gets IndexBackArrowOnPressed.
        /// </summary>
        private void InitializeBackArrow(States state)
        {
            _backArrow.Visible = true;
            _backArrow.HighlightSprite = _backArrowHi;
            _backArrowHi.RegPoint = new Point(10,10);
            _backArrow.Location = new Point(50,35);
            _backArrow.PressBegan += (s, e) => _backArrow.Unhighlight();
            _backArrow.PressEnded += (s, e) => _backArrow.Highlight();
            if (state == States.Glossary)
            {
                _backArrow.Pressed += BackArrowOnPressed;
            }
            else
            {
                _backArrow.Pressed += IndexBackArrowOnPressed;
            }
            _backArrow.Highlight();
            _backArrow.Enable();
        }

        /// <summary>
        /// Unsubscribes before disposing the arrow, turns back to the section pages, and lets
        /// RestartOrFinish decide between the home page and Finish.
        /// </summary>
        private void BackArrowOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            _backArrow.Pressed -= BackArrowOnPressed;
            _glossaryStickyNote.Dispose();
            _backArrow.Dispose();
            _book.TurnTo(ContentType.Section);
            RestartOrFinish();
        }

        /// <summary>
        /// Same as the glossary version, but also re-enables the book tabs, since the Index state
        /// disabled them on entry.
        /// </summary>
        private void IndexBackArrowOnPressed(object sender, PressEventArgs e)
        {
            _backArrow.Pressed -= IndexBackArrowOnPressed;
            _indexStickyNote.Dispose();
            _backArrow.Dispose();
            EnableBookTabs();
            _book.TurnTo(ContentType.Section);
            RestartOrFinish();
        }

        /// <summary>
        /// GlossaryWordClicked state.
        /// </summary>
        [State((int)States.GlossaryWordClicked)]
        public void State14_GlossaryWordClicked()
        {
            // Plays one glossary word and its definition. When every glossary word has been
            // played, the Instruct36 prompt plays; otherwise the Glossary state is resumed at
            // interaction 5.
            switch (StateManager.Interaction)
            {
                default:
                    StateManager.RepeatInteraction();
                    break;

                case 0:
                    StateComplete(States.GlossaryWordClicked);
                    DisableUserInput();
                    // Counted before playing, so the third of three words makes the count equal
                    // the key count and leads to interaction 4.
                    _clickedGlossaryWords++;
                    // Disabled once played, so the same definition cannot be pressed again.
                    _clickedGlossaryWord.Disable();
                    _clickedGlossaryWord.Unhighlight();
                    _instruct36 = InitializeAudio("Instruct36", AudioType.Instruction);
                    break;

                case 1:
                    StateManager.WaitFor(_book.Glossary.PlayGlossaryAndDefinition(_clickedGlossaryWord));
                    break;

                case 2:
                    // Jumps straight to interaction 4; there is no case 3.
                    if (_clickedGlossaryWords >= _data.GlossaryWords.Keys.Count)
                        StateManager.GoToInteraction(4);
                    else
                        StateManager.GoToState((int)States.Glossary, 5);
                    break;

                case 4:
                    // AudioManager_AudioStarted and AudioManager_AudioStopped flash the back arrow
                    // while this clip plays, leading the learner out of the glossary.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct36));
                    EnableUserInput(15000);
                    break;
            }
        }

        /// <summary>
        /// Index state.
        /// </summary>
        [State((int)States.Index)]
        public void State15_Index()
        {
            // Turns to the index, explains it over five clips, then opens input so the back arrow
            // can be pressed. The arrow flashes while Instruct32 plays.
            switch (StateManager.Interaction)
            {
                default:
                    StateManager.RepeatInteraction();
                    break;

                case 0:
                    StateComplete(States.Index);
                    DisableUserInput();
                    DisableBookTabs();
                    _instruct28 = InitializeAudio("Instruct28", AudioType.Instruction);
                    _instruct29 = InitializeAudio("Instruct29", AudioType.Instruction);
                    _instruct30 = InitializeAudio("Instruct30", AudioType.Instruction);
                    _instruct31 = InitializeAudio("Instruct31", AudioType.Instruction);
                    _instruct32 = InitializeAudio("Instruct32", AudioType.Instruction);

                    _indexStickyNoteImage = InitializeGraphic("YellowPaper", enable: true);
                    _backArrow = InitializeGraphic("BackArrow", enable: true);
                    _backArrowHi = InitializeGraphic("BackArrowHi", _backArrow, enable: true);
                    break;

                case 1:
                    _book.GlossaryTab.Unhighlight();
                    _book.IndexTab.Unhighlight();
                    _book.TurnTo(ContentType.Index);
                    // Any value other than Glossary attaches IndexBackArrowOnPressed.
                    InitializeBackArrow(States.Index);
                    _indexStickyNote = new StickyNote(this, _indexStickyNoteImage, "Index",
                        "Found at the back of the book." + "\n\n" + 
                        "Lists names, important words, and subjects in the book in alphabetical order." + "\n\n" +
                        "Gives you the page number to turn to.");
                    _indexStickyNoteImage.Location = _data.IndexStickyNoteLocation;
                    _indexStickyNoteImage.ZIndex = 1;
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct28));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct29));
                    break;

                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct30));
                    break;

                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct31));
                    break;

                case 6:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct32));
                    break;

                case 7:
                    // Disabled here so the index tab cannot be pressed again while the index is
                    // open.
                    _book.IndexTab.Disable();
                    _book.IndexTab.Unhighlight();
                    EnableUserInput(15000);
                    break;
            }
        }

        /// <summary>
        /// Finish state.
        /// </summary>
        [State((int)States.Finish)]
        public void State16_Finish()
        {
            // Closes the book and returns to the bookcase scene. The MoveOn clip flashes the nav
            // bar's move-on button through the audio overrides.
            switch (StateManager.Interaction)
            {
                default:
                    StateManager.RepeatInteraction();
                    break;

                case 0:
                    DisableUserInput();
                    _instruct33 = InitializeAudio("Instruct33", AudioType.Instruction);
                    _moveOn = InitializeAudio("MoveOn", AudioType.Instruction);

                    break;

                case 1:
                    // The book and its pages are disposed; from here on only the bookcase, the
                    // cover and the nav bar are used.
                    _book.Dispose();

                    NavBar.EnableButton(NavBarButton.MoveOn, false);

                    // The bookcase and cover shown in the intro reappear, with the cover disabled
                    // so it cannot restart the tour.
                    _bookcase.Visible = true;
                    _textbookCover.Disable();
                    _textbookCover.Visible = true;
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct33));
                    break;

                case 2:
                    EnableUserInput(15000);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_moveOn));
                    break;

                case 3:
                    break;
            }
        }

        /// <summary>
        /// Plays _correctSfx and resumes CorrectTitle at interaction 2. It relies on _correctSfx
        /// having been loaded by InitializeCorrectSfx in an earlier state.
        /// </summary>
        [State((int)States.Finish + 1)]
        public void State17()
        {
            switch (StateManager.Interaction)
            {
                default:
                    StateManager.RepeatInteraction();
                    break;

                case 0:
                    StateManager.WaitFor(AudioManager.Play(_correctSfx));
                    break;

                case 1:
                    StateManager.GoToState((int)States.CorrectTitle, 2);
                    break;
            }
        }

        #region Audio/Visual Methods

        /// <summary>
        /// Called in case 0 of each state except Finish and State17, so re-entering a state at a
        /// later interaction adds no entry.
        /// </summary>
        private void StateComplete(States state)
        {
            _completedStates.Add(state);
        }

        private bool IsStateComplete(States state)
        {
            return _completedStates.Contains(state);
        }

        /// <summary>
        /// Matches each clip by name and by the current state, so the same clip can drive different
        /// visuals. Instruct15, for example, blinks the title note in TitlePlacement and the
        /// heading note in HeadingPlacement. Renaming an audio asset silently disables its effect
        /// here.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            if (e.Audio.AudioName == "ClickSection1" && StateManager.State == (int) States.TableOfContents)
            {
                _book.ToC.StartFlashingSectionHeading(1);
            }
            else if ((e.Audio.AudioName == "Instruct12" || e.Audio.AudioName == "Instruct37")
                && StateManager.State == (int) States.HomePage)
            {
                HighlightRemainingBookParts();
            }
            else if (e.Audio.AudioName == "Instruct14" && StateManager.State == (int) States.Title)
            {
                _book.ReadablePages.ToList().ForEach(page => page.StartFlashingPageHeading());
            }
            else if (e.Audio.AudioName == "Instruct15" && StateManager.State == (int)States.TitlePlacement)
            {
                // The title note blinks with argument 1 and the heading note with 2.
                _titleStickyNote.StartBlinking(1);
            }
            else if (e.Audio.AudioName == "Instruct15" && StateManager.State == (int)States.HeadingPlacement)
            {
                _headingStickyNote.StartBlinking(2);
            }
            else if (e.Audio.AudioName == "Instruct18" && StateManager.State == (int)States.Headings)
            {
                _book.ReadablePages.ToList().ForEach(page => page.StartFlashingSectionHeadings(null, false));
            }
            else if ((e.Audio.AudioName == "Instruct19" || e.Audio.AudioName == "Instruct20")
                     && StateManager.State == (int)States.CorrectHeading)
            {
                _book.ReadablePages.ToList().ForEach(page => page.StartFlashingSectionHeadings(_clickedHeading, true));
            }
            else if (e.Audio.AudioName == "Instruct23" && StateManager.State == (int)States.Intro)
            {
                _book.GlossaryTab.Highlight();
            }
            else if (e.Audio.AudioName == "Instruct24" && StateManager.State == (int)States.Sidebar)
            {
                _sidebar.Highlight();
            }
            else if (e.Audio.AudioName == "Instruct25" && StateManager.State == (int)States.Glossary)
            {
                _book.GlossaryTab.Unhighlight();
            }
            else if (e.Audio.AudioName == "Instruct27" && StateManager.State == (int)States.Glossary)
            {
                _backArrow.StartFlashing();
            }
            else if (e.Audio.AudioName == "Instruct28" && StateManager.State == (int)States.Index)
            {
                _book.IndexTab.Unhighlight();
            }
            else if (e.Audio.AudioName == "Instruct32" && StateManager.State == (int)States.Index)
            {
                _backArrow.StartFlashing();
            }
            else if (e.Audio.AudioName == "MoveOn" && StateManager.State == (int)States.Finish)
            {
                NavBar.StartFlashing(NavBarButton.MoveOn);
            }
            else if (e.Audio.AudioName == "Instruct36" && StateManager.State == (int)States.GlossaryWordClicked)
            {
                _backArrow.StartFlashing();
            }
            // The base handler always runs after the activity-specific effect.
            base.AudioManager_AudioStarted(sender, e);
        }

        /// <summary>
        /// Undoes what AudioManager_AudioStarted began for the same clip and state: stops flashing
        /// or blinking, and in several cases restores a steady highlight.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (e.Audio.AudioName == "Instruct14" && StateManager.State == (int)States.Title)
            {
                _book.ReadablePages.ToList().ForEach(page =>
                {
                    page.StopFlashingPageHeading();
                    page.HighlightPageHeading();
                });
            }
            else if (e.Audio.AudioName == "Instruct15" && StateManager.State == (int)States.TitlePlacement)
            {
                _titleStickyNote.StopBlinking();
            }
            else if (e.Audio.AudioName == "Instruct15" && StateManager.State == (int)States.HeadingPlacement)
            {
                _headingStickyNote.StopBlinking();
            }
            else if (e.Audio.AudioName == "Instruct18" && StateManager.State == (int)States.Headings)
            {
                _book.ReadablePages.ToList().ForEach(page =>
                {
                    page.StopFlashingSectionHeadings(null, false);
                    page.HighlightSectionHeadings();
                });
            }
            else if ((e.Audio.AudioName == "Instruct19" || e.Audio.AudioName == "Instruct20")
                     && StateManager.State == (int)States.CorrectHeading)
            {
                _book.ReadablePages.ToList().ForEach(page => page.StopFlashingSectionHeadings(_clickedHeading, true));
            }
            else if (e.Audio.AudioName == "Instruct23" && StateManager.State == (int)States.Intro)
            {
                _book.GlossaryTab.Unhighlight();
            }
            else if (e.Audio.AudioName == "Instruct24" && StateManager.State == (int)States.Sidebar)    
            {
                _sidebar.Unhighlight();
            }
            else if (e.Audio.AudioName == "Instruct27" && StateManager.State == (int)States.Glossary)
            {
                _backArrow.StopFlashing();
                _backArrow.Highlight();
            }
            else if (e.Audio.AudioName == "Instruct32" && StateManager.State == (int)States.Index)
            {
                _backArrow.StopFlashing();
                _backArrow.Highlight();
            }
            else if (e.Audio.AudioName == "MoveOn" && StateManager.State == (int)States.Finish)
            {
                NavBar.StopFlashing(NavBarButton.MoveOn);
            }
            else if (e.Audio.AudioName == "Instruct36" && StateManager.State == (int)States.GlossaryWordClicked)
            {
                _backArrow.StopFlashing();
                _backArrow.Highlight();
            }
            base.AudioManager_AudioStopped(sender, e);
        }

        /// <summary>
        /// Input is disabled before LetsGo and the base handler run, so nothing can be pressed
        /// while the activity moves on.
        /// </summary>
        public override void OnMoveOnButton()
        {
            DisableUserInput();
            LetsGo();
            base.OnMoveOnButton();
        }

        #endregion //Audio/Visual Methods
    }
}
