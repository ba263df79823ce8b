/*
 * Runs a reading activity as a chain of numbered states: intro videos, a glossary front-load for
 * each of two stories, page-by-page reading with pressable bold words that open a definition box,
 * and a Venn diagram where six detail buttons are dragged into left, center or right regions. Each
 * state method switches on StateManager.Interaction, uses WaitFor to hold a step until playback
 * ends, and leaves through GoToState, either from a step or from a press handler wired during
 * setup. Fields shared across states carry progress: _storyNum, _curPage, _clickedGlossWord,
 * _buttonPressed, _incorrectPlacements and _buttonsPlaced. Init must run first, and each Download
 * method must run before its Place method and before any handler touches the sprites it creates.
 */
namespace Imagine.Activities.MyKindOfArt
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Imagine.Activities.Book;
    using Imagine.Activities.Extensions;
    using QuaviTix;
    using QuaviTix.DynamicDataPOCOs;

    using Imagine.Interface;
    using Imagine.Interface.Attributes;
    using Imagine.Interface.Enum;
    using Imagine.Interface.Event;
    using Imagine.Interface.Manager;
    using Imagine.Interface.Primitives;
    using Imagine.Interface.Sprites;
    using Imagine.Interface.Static;

    [ActivityVisibility(ReleaseLevel.Fill, ReleaseVisibility.All)]
    [ProductFeature(Product.A)]
    public class MyKindOfArt : Activity
    {
        /// <summary>
        /// State ids used by the State attributes and GoToState. VennScreenState (10) and
        /// VennPlacementScreenState (11) are also reused as ZIndex values for the open book and the
        /// glossary texts, so renumbering them changes that layering.
        /// </summary>
        protected const int IntroAnimationState = 1;
        protected const int IntroVideoState = 2;

        protected const int GlossaryFrontLoadState = 3;
        protected const int GlossaryUserInputState = 4;
        protected const int GlossaryDefinitionsState = 5;

        protected const int CompareContrastSkillsStartState = 6;
        protected const int ReadPageState = 7;
        protected const int PageUserInputState = 8;
        protected const int GlossaryWordBoxState = 9;
        protected const int VennScreenState = 10;
        protected const int VennPlacementScreenState = 11;
        protected const int VennPlacementUserInputState = 12;

        /// <summary>
        /// A first wrong drop goes to FirstIncorrectCommonState, which forwards to the Ds1 or Ds25
        /// state by DataSet. Any later wrong drop for the same button goes to SecondIncorrectState.
        /// </summary>
        protected const int FirstIncorrectCommonState = 13;
        protected const int FirstIncorrectDs1State = 14;
        protected const int FirstIncorrectDs25State = 15;

        protected const int SecondIncorrectState = 16;
        protected const int CorrectState = 17;

        protected const int FinishState = 18;

        /// <summary>
        /// Wraps the base DynamicDataProvider. It is built in the constructor so Init can fetch
        /// this DataSet's text content.
        /// </summary>
        private readonly MyKindOfArtDataProvider _dynamicDataProvider;
        /// <summary>
        /// Offset shared by both intro videos, placing them 75 pixels down from the top edge.
        /// </summary>
        private readonly Point _letterBoxedVideoLocation = new Point(0, 75);

        /// <summary>
        /// Built in Init from DataSet and _dataSetData. Holds the page sprites for both stories,
        /// indexed from 0 while _curPage counts from 1.
        /// </summary>
        private MyKindOfArt_Book _book;
        private MyKindOfArtDatasetData _dataSetData;
        /// <summary>
        /// Per-story page lists. The page-corner handler reads the page count of story _storyNum -
        /// 1 from here to decide when a story ends.
        /// </summary>
        private List<MyKindOfArtData.StoryData> _coordinateData;

        /// <summary>
        /// Counts from 1. Init sets it to 1, and the page-corner handler increments it after a
        /// story's last page: 2 replays the glossary front-load for the second story, and any later
        /// value moves on to the Venn screen.
        /// </summary>
        private int _storyNum;
        /// <summary>
        /// Number of front-load glossary words not yet pressed. InitGlossaryWords sets it to the
        /// word count, and each press subtracts one; at zero, GlossaryDefinitions plays _readBold
        /// and moves on instead of returning for more input.
        /// </summary>
        private int _numActiveGlossWords;
        /// <summary>
        /// Index into the parallel glossary lists. It is set by a front-load word press or a
        /// bold-word box press, and read later by GlossaryDefinitions, GlossaryWordBox and the
        /// glossary-box audio handlers.
        /// </summary>
        private int _clickedGlossWord;
        /// <summary>
        /// These lists run in parallel, one entry per glossary word of the current story, and
        /// InitGlossaryWords clears and refills them. The translation list is filled only when the
        /// student's L1 is not English.
        /// </summary>
        private List<IText> _glossaryWords;
        private List<IText> _glossaryWordsDef;
        private List<IAudio> _glossaryWordsAudio;
        private List<IAudio> _glossaryWordsDefAudio;
        private List<IAudio> _glossaryPOSAudio;
        private List<IAudio> _glossaryWordsTransAudio;
        /// <summary>
        /// Counts how many times each lowercased cue word has been reached in the current
        /// definition audio, so a repeated word highlights its nth occurrence. It is cleared at the
        /// start of each GlossaryDefinitions visit.
        /// </summary>
        private Dictionary<string, int> _wordInstances;

        private IVideo _introAnimation;
        private IAudio _introAudio;
        private IAudio _moveOn;
        private IAudio _readBold;
        private IVideo _introVideo;
        private IGraphic _introVideoStill;

        private IAudio _newWords;
        private IAudio _clickAWord;

        private IAudio _article1;
        private IAudio _article2;

        private IGraphic _openBook;

        /// <summary>
        /// Current page, counting from 1. DownloadState5Objects resets it to 1, and the page-corner
        /// handler resets it again when a story ends.
        /// </summary>
        private int _curPage;
        private int _totalStoryPages;
        private IAudio _letsRead;
        private IGraphic _pageCornerR;
        /// <summary>
        /// Invisible, pressable rectangles laid over the bold words of the current page.
        /// BoldAndEnableGlossWords rebuilds this list on every page.
        /// </summary>
        private List<ISprite> _boldedWords;

        private IGraphic _glossBox;
        private IGraphic _glossBoxClose;
        private IGraphic _transButton;

        private IText _glossaryBoxWord;
        private IText _glossaryBoxDefinition;
        private IText _glossaryBoxPartOfSpeech;

        private IAudio _clickhereAudio;

        /// <summary>
        /// A permutation of the button indices 0 to 5. PlaceState7Objects shuffles it in place so
        /// each visit puts the six Venn buttons in random layout slots.
        /// </summary>
        private readonly List<int> _randVennButtonOrder = new List<int> { 0, 1, 2, 3, 4, 5 };
        /// <summary>
        /// Wrong drops for the button currently being placed. A value of 1 selects the
        /// first-incorrect path and anything higher the second. Correct resets it to 0, and
        /// congratulations play only when it is still 0.
        /// </summary>
        private int _incorrectPlacements;
        /// <summary>
        /// Correct placements so far. Correct moves to FinishState once this reaches the number of
        /// Venn buttons.
        /// </summary>
        private int _buttonsPlaced;
        /// <summary>
        /// Landing spots for correctly placed buttons, one per region. Each correct drop adds 78 to
        /// the region's Y so the next button stacks below. DownloadState7Objects sets the starting
        /// values.
        /// </summary>
        private Point _vennLeftButtonPos;
        private Point _vennCenterButtonPos;
        private Point _vennRightButtonPos;

        private IGraphic _vennBackground;
        private IGraphic _vennLeft;
        private IGraphic _vennCenter;
        private IGraphic _vennRight;
        private IGraphic _vennBack;
        private IGraphic _vennArrows;

        /// <summary>
        /// Region flashed during the second-incorrect feedback. It is chosen from the pressed
        /// button's ButtonLoc, and _vennBack is used when the location is none of the three
        /// regions.
        /// </summary>
        private IGraphic _correctVennRegion;

        private IGraphic _vennStoryPicLeft;
        private IGraphic _vennStoryPicLeft2;
        private IGraphic _vennStoryPicRight;
        private IGraphic _vennStoryPicRight2;

        private List<IAudio> _congrats;
        private List<IAudio> _feedback;
        private List<IAudio> _buttonFeedback;
        private IAudio _sorry;
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private IAudio _instruct6;
        private IAudio _instruct6b;
        private IAudio _instruct7;

        private IAudio _correctSfx;
        private IAudio _incorrectSfx;

        private List<VennButton> _vennButtons;
        /// <summary>
        /// Index of the Venn button being dragged, set on press-began. VennScreen resets it to -1,
        /// and the feedback states use it to index _vennButtons, _buttonFeedback and to keep that
        /// one button enabled.
        /// </summary>
        private int _buttonPressed;
        /// <summary>
        /// The wrong region a button was last dropped on. GoToIncorrectState disables it.
        /// </summary>
        private IGraphic _clickedVennRegion;

        private IAudio _finalCongrats;
        private IAudio _letsgo;

        public MyKindOfArt(ActivityDependencies dependencies)
            : base(dependencies)
        {
            _dynamicDataProvider = new MyKindOfArtDataProvider(DynamicDataProvider);
        }

        /// <summary>
        /// These protected accessors expose private sprites and lists to subclasses. Each returns
        /// the live field, so it is null until the Init or Download method that creates it has run.
        /// </summary>
        protected List<IText> test_glossaryWords
        {
            get
            {
                return _glossaryWords;
            }
        }

        protected List<IText> test_glossaryWordsDef
        {
            get
            {
                return _glossaryWordsDef;
            }
        }

        protected IGraphic test_pageCornerR
        {
            get
            {
                return _pageCornerR;
            }
        }

        protected IGraphic test_vennLeft
        {
            get
            {
                return _vennLeft;
            }
        }

        protected IGraphic test_vennCenter
        {
            get
            {
                return _vennCenter;
            }
        }

        protected IGraphic test_vennRight
        {
            get
            {
                return _vennRight;
            }
        }

        protected List<VennButton> test_vennButtons
        {
            get
            {
                return _vennButtons;
            }
        }

        protected Point test_vennLeftButtonPos
        {
            get
            {
                return _vennLeftButtonPos;
            }
        }

        protected Point test_vennCenterButtonPos
        {
            get
            {
                return _vennCenterButtonPos;
            }
        }

        protected Point test_vennRightButtonPos
        {
            get
            {
                return _vennRightButtonPos;
            }
        }

        protected IGraphic test_glossBox_close
        {
            get
            {
                return _glossBoxClose;
            }
        }

        protected List<ISprite> test_boldedWords
        {
            get
            {
                return _boldedWords;
            }
        }
        
        /// <summary>
        /// Prepares data for the whole activity. It starts at story 1, loads this DataSet's text
        /// and page data, builds the book, and creates the glossary lists empty so
        /// InitGlossaryWords can clear and refill them for each story.
        /// </summary>
        protected override void Init()
        {
            _storyNum = 1;
            _dataSetData = _dynamicDataProvider.GetDatasetData(DataSet);
            _coordinateData = MyKindOfArtData.GetCoordinateData(DataSet);
            _book = new MyKindOfArt_Book(this, DataSet, _dataSetData);
            _glossaryWords = new List<IText>();
            _glossaryWordsDef = new List<IText>();
            _glossaryWordsAudio = new List<IAudio>();
            _glossaryWordsDefAudio = new List<IAudio>();
            _glossaryWordsTransAudio = new List<IAudio>();
            _glossaryPOSAudio = new List<IAudio>();
            _wordInstances = new Dictionary<string, int>();
        }
        /// <summary>
        /// Once an interaction number passes the last case, the state falls to RepeatInteraction.
        /// The state is left only through GoToState, either in a step or in an input handler.
        /// </summary>
        [State(IntroAnimationState)]
        public void IntroAnimation()
        {
            switch (StateManager.Interaction)
            {
                // Step 0 loads the assets. Steps 1 and 2 play the animation and then the
                // narration, each held by WaitFor. Step 3 disposes the video before moving to the
                // intro video.
                case 0:
                    _introAnimation = InitializeVideo("MKOA_intro_video");
                    _introAudio = InitializeAudio("MKOA_intro_anim", AudioType.Narration);
                    break;
                case 1:
                    _introAnimation.Location = _letterBoxedVideoLocation;
                    StateManager.WaitFor(_introAnimation.Play());
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_introAudio));
                    break;
                case 3:
                    _introAnimation.Dispose();
                    StateManager.GoToState(IntroVideoState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(IntroVideoState)]
        public void IntroVideo()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // DataSet 1 uses the full-length video; every other DataSet uses the short
                    // one.
                    _introVideo = InitializeVideo(DataSet == 1 ? "MKOA_video_paintsculpt" : "MKOA_video_paintsculpt_short");
                    _moveOn = InitializeAudio("MKOA_move_on", AudioType.Narration);
                    _introVideoStill = InitializeGraphic("MKOA_video_still_paintsculpt");
                    _readBold = InitializeAudio("MKOA_readbold", AudioType.Feedback);
                    break;
                case 1:
                    _introVideo.Location = _letterBoxedVideoLocation;
                    StateManager.WaitFor(_introVideo.Play());
                    break;
                // After the video, the still image takes its place and the MovieForward button is
                // enabled. OnMoveOnButton then moves on to the glossary front-load whenever the
                // student presses it.
                case 2:
                    _introVideoStill.Location = Point.Origin;
                    _introVideo.Dispose();
                    NavBar.EnableButton(NavBarButton.MovieForward, false);
                    EnableUserInput(15000, false);
                    break;
                case 3:
                    // The button flashes only while the _moveOn prompt plays. These handlers stay
                    // on _moveOn, which ReadPage also uses as its repeat prompt.
                    _moveOn.Started += (sender, args) => NavBar.StartFlashing(NavBarButton.MovieForward);
                    _moveOn.Stopped += (sender, args) => NavBar.StopFlashing(NavBarButton.MovieForward);
                    AudioManager.PlayInstruction(_moveOn);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Reached once per story: first from OnMoveOnButton, then from the page-corner handler
        /// after story 1's last page. The title, new-words and click-a-word prompts play in
        /// sequence before input opens.
        /// </summary>
        [State(GlossaryFrontLoadState)]
        public void GlossaryFrontLoad()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    UserInput.Disable();
                    NavBar.DisableButton(NavBarButton.MovieForward);
                    NavBar.LegacyHide(false);

                    _openBook = InitializeGraphic("MKOA_openbook");
                    _article1 = InitializeAudio("MKOA_article1", AudioType.Narration);
                    _article2 = InitializeAudio("MKOA_article2", AudioType.Narration);
                    _newWords = InitializeAudio("MKOA_newwords", AudioType.Narration);
                    _clickAWord = InitializeAudio("MKOA_clickworddef", AudioType.Instruction);
                    // While this prompt plays, every still-enabled glossary word flashes. When it
                    // stops, the words return to their highlighted resting look.
                    _clickAWord.Started += (s, e) => FlashGlossaryWords();
                    _clickAWord.Stopped += (s, e) => UnflashGlossaryWords();

                    InitGlossaryWords(_storyNum);
                    // The still is disposed on the first visit. On the second story's visit it is
                    // already disposed, and this check avoids disposing it again.
                    if (!_introVideoStill.IsDisposed)
                    {
                        _introVideoStill.Dispose();
                    }
                    // Story 1's pages are still shown on the second visit, so all pages are hidden
                    // before the glossary appears on the open book.
                    if (_storyNum == 2)
                    {
                        ClearState5Objects();
                    }
                    break;
                case 1:
                    _openBook.Location = Point.Origin;
                    // ZIndex 10 keeps the open book beneath the glossary texts, which
                    // InitGlossaryWords sets to 11.
                    _openBook.ZIndex = VennScreenState;
                    break;
                case 2:
                    if (_storyNum == 1)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_article1));
                        _book.Story1Pages[0].Title.Visible = true;
                        _book.Story1Pages[0].Flourish.Visible = true;
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_article2));
                        _book.Story2Pages[0].Title.Visible = true;
                        _book.Story2Pages[0].Flourish.Visible = true;
                    }
                    break;
                case 3:
                    if (_storyNum == 1)
                    {
                        _book.Story1Pages[0].PlayTitleAudio();
                    }
                    else
                    {
                        _book.Story2Pages[0].PlayTitleAudio();
                    }
                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_newWords));
                    break;
                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickAWord));
                    break;
                case 6:
                    StateManager.GoToState(GlossaryUserInputState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(GlossaryUserInputState)]
        public void GlossaryUserInput()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Presents one pressed word: it speaks the word, shows its definition, and speaks the
        /// definition while cue points highlight the words being read. It then disables the word
        /// and either returns for more input or, once every word is used, moves on to reading.
        /// </summary>
        [State(GlossaryDefinitionsState)]
        public void GlossaryDefinitions()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The cue counts must start fresh here, or a word repeated across two
                    // definitions would highlight a later occurrence that does not exist in this
                    // text.
                    _wordInstances.Clear();
                    _glossaryWords[_clickedGlossWord].Unhighlight();
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_glossaryWordsAudio[_clickedGlossWord]));
                    _glossaryWordsDef[_clickedGlossWord].Visible = true;
                    break;
                case 2:
                    // Cue points fire while the definition audio plays, and each one highlights
                    // the word being spoken.
                    _glossaryWordsDefAudio[_clickedGlossWord].CuePointReached += OnCuePointReached;
                    StateManager.WaitFor(AudioManager.Play(_glossaryWordsDefAudio[_clickedGlossWord]));
                    break;
                case 3:
                    _glossaryWordsDef[_clickedGlossWord].UnHighlightAllText();
                    _glossaryWords[_clickedGlossWord].Disable();
                    break;
                // The GoToState branch returns to input while words remain. With none left,
                // _readBold plays and step 5 runs next.
                case 4:
                    if (_numActiveGlossWords > 0)
                    {
                        StateManager.GoToState(GlossaryUserInputState);
                        break;
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_readBold));
                        break;
                    }

                // Titles of both stories are hidden regardless of which story is current, clearing
                // the front-load screen before reading starts.
                case 5:
                    _book.Story1Pages[0].Title.Visible = false;
                    _book.Story1Pages[0].Flourish.Visible = false;
                    _book.Story2Pages[0].Title.Visible = false;
                    _book.Story2Pages[0].Flourish.Visible = false;
                    StateManager.GoToState(CompareContrastSkillsStartState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

         /// <summary>
         /// Clears the previous highlight, then counts this cue's text by its lowercase form to
         /// choose which occurrence to highlight. For example, cues "a", "tool", "a" give the
         /// second "a" an instance of 2, so HighlightText marks the second "a" in the definition.
         /// Upper- and lowercase cues share one count.
         /// </summary>
         private void OnCuePointReached(object s, CuePointReachedEventArgs e)
        {
            _glossaryWordsDef[_clickedGlossWord].UnHighlightAllText();

            var cue = new CuePoint { Text = e.Text.ToLower() };

            if (_wordInstances.ContainsKey(cue.Text))
            {
                _wordInstances[cue.Text]++;
            }
            else
            {
                _wordInstances.Add(cue.Text, 1);
            }
            cue.Instance = _wordInstances[cue.Text];

            _glossaryWordsDef[_clickedGlossWord].HighlightText(cue.Text, cue.Instance);
        }

        /// <summary>
        /// Runs once per story. Step 0 creates a new page corner, resets _curPage to 1 and empties
        /// the bold-word list; step 1 hides the glossary, shows page 1 and builds its bold-word
        /// boxes before the read-along prompt.
        /// </summary>
        [State(CompareContrastSkillsStartState)]
        public void CompareContrastSkillsStart()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DownloadState5Objects();
                    break;
                case 1:
                    UserInput.Disable();
                    NavBar.LegacyHide(false);
                    HideGlossaryInfo();
                    PlaceState5Objects(_storyNum);
                    BoldAndEnableGlossWords(_curPage);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsRead));
                    break;
                case 2:
                    StateManager.GoToState(ReadPageState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Reads the current page aloud. _curPage counts from 1, so page 1 is list index 0. Step 1
        /// makes _moveOn the repeat prompt and makes the page corner flash whenever it plays.
        /// </summary>
        [State(ReadPageState)]
        public void ReadPage()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    UserInput.Disable();
                    if (_storyNum == 1)
                    {
                        _book.Story1Pages[_curPage - 1].PlayTextAudio();
                    }
                    else
                    {
                        _book.Story2Pages[_curPage - 1].PlayTextAudio();
                    }
                    break;
                case 1:
                    AudioManager.SetLastInstruction(_moveOn);
                    NavBar.DisableButton(NavBarButton.MovieForward);
                    // These handlers are added on every ReadPage visit, so _moveOn collects one
                    // pair for each page read.
                    _moveOn.Started += (s, e) => _pageCornerR.StartFlashing();
                    _moveOn.Stopped += (s, e) => _pageCornerR.StopFlashing();
                    break;
                case 2:
                    StateManager.GoToState(PageUserInputState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Waits for either the page corner, which turns the page or ends the story, or a bold-word
        /// box, which opens GlossaryWordBox.
        /// </summary>
        [State(PageUserInputState)]
        public void PageUserInput()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    UserInput.Enable();
                    NavBar.LegacyShow(false, false);
                    _pageCornerR.Enable();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Shows the definition box for the pressed bold word. Word, part of speech and definition
        /// are each highlighted while their audio plays; the close button then returns to page
        /// input.
        /// </summary>
        [State(GlossaryWordBoxState)]
        public void GlossaryWordBox()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Created only on the first visit. The box sprites, however, are rebuilt by
                    // DownloadState6Objects on every entry.
                    if (_clickhereAudio == null)
                    {
                        _clickhereAudio = InitializeAudio("MKOA_clickhere", AudioType.Narration);
                    }
                    DownloadState6Objects();
                    break;
                case 1:
                    // Text comes from the current story's glossary entry at _clickedGlossWord,
                    // which the bold-word box set from its position in the page's BoldWords list.
                    string word = _dataSetData.Stories[_storyNum - 1].GlossaryWords[_clickedGlossWord].Word;
                    string wordDef = _dataSetData.Stories[_storyNum - 1].GlossaryWords[_clickedGlossWord].Definition;
                    string wordPOS = _dataSetData.Stories[_storyNum - 1].GlossaryWords[_clickedGlossWord].PartOfSpeech;
                    _glossaryBoxWord.SetText(word);
                    _glossaryBoxDefinition.SetText(wordDef);
                    _glossaryBoxPartOfSpeech.SetText("( " + wordPOS + " )");
                    PlaceState6Objects();
                    ShowGlossBox();
                    break;
                case 2:
                    _glossaryBoxWord.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_glossaryWordsAudio[_clickedGlossWord]));
                    break;
                case 3:
                    _glossaryBoxWord.Unhighlight();
                    _glossaryBoxPartOfSpeech.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_glossaryPOSAudio[_clickedGlossWord]));
                    break;
                case 4:
                    _glossaryBoxPartOfSpeech.Unhighlight();
                    _glossaryBoxDefinition.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_glossaryWordsDefAudio[_clickedGlossWord]));
                    break;
                case 5:
                    // Making _clickhereAudio the repeat prompt ties into
                    // AudioManager_AudioStarted, which flashes the close button whenever that
                    // asset plays.
                    AudioManager.SetLastInstruction(_clickhereAudio);
                    _glossaryBoxDefinition.Unhighlight();
                    _glossaryWords[_clickedGlossWord].Enable();
                    _glossaryWordsDef[_clickedGlossWord].Enable();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Sets up the Venn round. It hides every book page, resets the placement counters, builds
        /// the diagram, and then plays four instructions while flashing the unused buttons and then
        /// each region in turn. Step 7 opens drag input.
        /// </summary>
        [State(VennScreenState)]
        public void VennScreen()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    ClearState5Objects();

                    _incorrectPlacements = 0;
                    _buttonsPlaced = 0;
                    // A value of -1 means no button is being dragged.
                    // VennButtonGraphicOnPressBegan replaces it with a real index.
                    _buttonPressed = -1;

                    DownloadState7Objects();
                    break;
                case 1:
                    PlaceState7Objects();
                    NavBar.LegacyHide(false);
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));
                    break;
                // Each step starts the next flash and stops the one the previous step started, so
                // exactly one element group flashes during each instruction.
                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct7));
                    FlashUnusedVennButtons();
                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2));
                    UnflashUnusedVennButtons();
                    _vennLeft.StartFlashing();
                    break;
                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct3));
                    _vennLeft.StopFlashing();
                    _vennRight.StartFlashing();
                    break;
                case 6:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4));
                    _vennRight.StopFlashing();
                    _vennCenter.StartFlashing();
                    break;
                case 7:
                    _vennCenter.StopFlashing();
                    EnableUserInput(15000, false);
                    EnableVennButtons();
                    EnableVennRegions();

                    // On a repeat, _instruct6 flashes the unplaced buttons through the handlers
                    // wired in DownloadState7Objects.
                    AudioManager.SetLastInstruction(_instruct6);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Re-enables unplaced buttons and regions that are not grayed. It makes _instruct6b the
        /// repeat prompt, which flashes the free regions rather than the buttons, and then waits
        /// for input.
        /// </summary>
        [State(VennPlacementScreenState)]
        public void VennPlacementScreen()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    EnableVennButtons();
                    EnableVennRegions();
                    AudioManager.SetLastInstruction(_instruct6b);
                    break;
                case 1:
                    StateManager.GoToState(VennPlacementUserInputState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Waits for a drag. VennButtonGraphicOnPressEnded decides the next state from where the
        /// button is released.
        /// </summary>
        [State(VennPlacementUserInputState)]
        public void VennPlacementUserInput()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Stops any feedback sequence, plays the error sound and leaves only the dragged button
        /// enabled. It then branches by DataSet, because the _feedback and _buttonFeedback lists
        /// exist only when DataSet is not 1.
        /// </summary>
        [State(FirstIncorrectCommonState)]
        public void FirstIncorrectCommon()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    AudioManager.InterruptAudioSequence();
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, 0.5f));
                    DisableVennButtons(_buttonPressed);
                    break;
                case 1:
                    if (DataSet == 1)
                    {
                        StateManager.GoToState(FirstIncorrectDs1State);
                    }
                    else
                    {
                        StateManager.GoToState(FirstIncorrectDs25State);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// DataSet 1 path: a general hint followed by the dragged button's own feedback clip, then
        /// back to input.
        /// </summary>
        [State(FirstIncorrectDs1State)]
        public void FirstIncorrectDS1()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5));
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_vennButtons[_buttonPressed].FeedBackAudio));
                    break;
                case 2:
                    StateManager.GoToState(VennPlacementUserInputState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// _feedback holds MKOA_incorrect_feedb1 to feedb3 at indexes 0 to 2, and for Spanish L1
        /// also feedb2a and feedb2b at 3 and 4. The sequence wraps the button's clip: non-Spanish
        /// plays 1, clip, 2, while Spanish plays 3, clip, 4, 2.
        /// </summary>
        [State(FirstIncorrectDs25State)]
        public void FirstIncorrectDS2_5()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_feedback[0]));
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_buttonFeedback[_buttonPressed]));
                    break;
                case 2:
                    StateManager.WaitFor(Delay(500));
                    break;
                case 3:
                    if (Student.L1 != Language.Spanish)
                    {
                        StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_feedback[1], _buttonFeedback[_buttonPressed], _feedback[2])));
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_feedback[3], _buttonFeedback[_buttonPressed], _feedback[4], _feedback[2])));
                    }
                    break;
                case 4:
                    StateManager.GoToState(VennPlacementUserInputState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// On a second or later wrong drop, the region matching the button's ButtonLoc is chosen
        /// and flashed during the sorry prompt, pointing the student to the answer before input
        /// reopens.
        /// </summary>
        [State(SecondIncorrectState)]
        public void SecondIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    AudioManager.InterruptAudioSequence();
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, 0.5f));
                    switch (_vennButtons[_buttonPressed].ButtonLoc)
                    {
                        case ButtonLocation.Left:
                            _correctVennRegion = _vennLeft;
                            break;
                        case ButtonLocation.Center:
                            _correctVennRegion = _vennCenter;
                            break;
                        case ButtonLocation.Right:
                            _correctVennRegion = _vennRight;
                            break;
                        default:
                            _correctVennRegion = _vennBack;
                            break;
                    }
                    break;
                case 1:
                    DisableVennButtons(_buttonPressed);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_sorry));
                    _correctVennRegion.StartFlashing();
                    break;
                case 2:
                    _correctVennRegion.StopFlashing();
                    StateManager.GoToState(VennPlacementUserInputState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Handles a correct drop. Congratulations play only if this button went in on the first
        /// try. The round ends once every button is placed; otherwise regions and unplaced buttons
        /// are re-enabled for the next drag.
        /// </summary>
        [State(CorrectState)]
        public void Correct()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableVennButtons();
                    AudioManager.InterruptAudioSequence();
                    StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx, 0.5f));
                    break;
                case 1:
                    _buttonsPlaced++;
                    // Regions grayed after earlier wrong drops are restored so all three can be
                    // targets again.
                    UngrayVennRegions();
                    if (_incorrectPlacements == 0)
                    {
                        // Picks one of the five congratulation clips built in
                        // DownloadState7Objects.
                        int randClip = RandomFactory.Next(5);
                        StateManager.WaitFor(AudioManager.PlayInstruction(_congrats[randClip]));
                    }
                    break;
                case 2:
                    _incorrectPlacements = 0;
                    // With six buttons, the sixth correct drop makes the count 6 and leads to
                    // FinishState.
                    if (_buttonsPlaced >= _vennButtons.Count)
                    {
                        StateManager.GoToState(FinishState);
                    }
                    else
                    {
                        UnhighlightVennRegions();
                        EnableVennRegions();
                        EnableVennButtons();
                        AudioManager.SetLastInstruction(_instruct6);
                        StateManager.GoToState(VennPlacementUserInputState);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// DataSet 1 uses the full closing narration and other sets the short one. The Forward
        /// button flashes only while the _letsgo prompt plays, after a 15000 timeout has been
        /// started.
        /// </summary>
        [State(FinishState)]
        public void Finish()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _finalCongrats = InitializeAudio(DataSet == 1 ? "MKOA_final_congrats" : "MKOA_final_congrats_short", AudioType.Narration);
                    _letsgo = InitializeAudio("letsgo", AudioType.Narration);
                    _letsgo.Started += (object sender, AudioEventArgs args) => NavBar.StartFlashing(NavBarButton.Forward);
                    _letsgo.Stopped += (object sender, AudioEventArgs args) => NavBar.StopFlashing(NavBarButton.Forward);
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_finalCongrats));
                    EnableUserInput(15000, false);
                    NavBar.EnableButton(NavBarButton.Forward, false);
                    NavBar.LegacyShow(false, false);
                    break;
                case 2:
                    TimeOutManager.Start(15000);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsgo));
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Pressing move-on always jumps to the glossary front-load, whatever the current state;
        /// only IntroVideo enables that button.
        /// </summary>
        public override void OnMoveOnButton()
        {
            StateManager.GoToState(GlossaryFrontLoadState);
        }

        #region Event Handlers

        /// <summary>
        /// Each of these three handlers highlights its field and replays its audio, attaching a
        /// Stopped handler that unhighlights the field and detaches itself so it runs once per
        /// press. The Stopped handlers index by _clickedGlossWord when the audio ends.
        /// </summary>
        private void GlossaryBoxDefinitionOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            _glossaryBoxDefinition.Highlight();
            _glossaryWordsDefAudio[_clickedGlossWord].Stopped += OnGlossaryDefAudioStopped;
            AudioManager.Play(_glossaryWordsDefAudio[_clickedGlossWord]);
        }

        private void GlossaryBoxWordOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            _glossaryBoxWord.Highlight();
            _glossaryWordsAudio[_clickedGlossWord].Stopped += OnGlossaryWordAudioStopped;
            AudioManager.Play(_glossaryWordsAudio[_clickedGlossWord]);
        }

        private void GlossaryBoxPOSOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            _glossaryBoxPartOfSpeech.Highlight();
            _glossaryPOSAudio[_clickedGlossWord].Stopped += OnGlossaryPOSAudioStopped;
            AudioManager.Play(_glossaryPOSAudio[_clickedGlossWord]);
        }

        private void OnGlossaryWordAudioStopped(object sender, AudioEventArgs audioEventArgs)
        {
            _glossaryBoxWord.Unhighlight();
            _glossaryWordsAudio[_clickedGlossWord].Stopped -= OnGlossaryWordAudioStopped;
        }

        private void OnGlossaryDefAudioStopped(object sender, AudioEventArgs audioEventArgs)
        {
            _glossaryBoxDefinition.Unhighlight();
            _glossaryWordsDefAudio[_clickedGlossWord].Stopped -= OnGlossaryDefAudioStopped;
        }

        private void OnGlossaryPOSAudioStopped(object sender, AudioEventArgs audioEventArgs)
        {
            _glossaryBoxPartOfSpeech.Unhighlight();
            _glossaryPOSAudio[_clickedGlossWord].Stopped -= OnGlossaryPOSAudioStopped;
        }
        #endregion

        /// <summary>
        /// Hides every page of both stories, used before the second story's glossary and before the
        /// Venn screen.
        /// </summary>
        private void ClearState5Objects()
        {
            for (int i = 0; i < _book.Story1Pages.Count; i++)
            {
                _book.Story1Pages[i].HidePage();
            }

            for (int i = 0; i < _book.Story2Pages.Count; i++)
            {
                _book.Story2Pages[i].HidePage();
            }
        }
        /// <summary>
        /// Creates the page corner and its press logic. It resets _curPage to 1 and starts a new
        /// bold-word list, which BoldAndEnableGlossWords needs before it runs.
        /// </summary>
        private void DownloadState5Objects()
        {
            _curPage = 1;
            _boldedWords = new List<ISprite>();
            _pageCornerR = InitializeGraphic("page_corner");
            _pageCornerR.HighlightSprite = InitializeGraphic("page_corner_hi", _pageCornerR);
            _pageCornerR.ZIndex = 22;

            _pageCornerR.PressBegan += (sender, args) => _pageCornerR.Highlight();
            _pageCornerR.Pressed += (sender, args) =>
            {
                // On the last page the press ends the story instead of turning the page. With 3
                // pages, presses on pages 1 and 2 show the next page, and a press on page 3 (3 >=
                // 3) moves _storyNum on.
                _totalStoryPages = _coordinateData[_storyNum - 1].Pages.Count;
                if (_curPage >= _totalStoryPages)
                {
                    _pageCornerR.Disable();
                    _curPage = 1;
                    _storyNum++;
                    if (_storyNum == 2)
                    {
                        StateManager.GoToState(GlossaryFrontLoadState);
                    }
                    else
                    {
                        StateManager.GoToState(VennScreenState);
                    }
                    return;
                }
                // The page at index _curPage - 1 is the one showing, and index _curPage is the
                // next one; the counter is raised only after the swap.
                if (_storyNum == 1)
                {
                    _book.Story1Pages[_curPage - 1].HidePage();
                    _book.Story1Pages[_curPage].ShowPage();
                }
                else
                {
                    _book.Story2Pages[_curPage - 1].HidePage();
                    _book.Story2Pages[_curPage].ShowPage();
                }

                _curPage++;
                BoldAndEnableGlossWords(_curPage);
                StateManager.GoToState(ReadPageState);
            };

            _pageCornerR.PressEnded += (sender, args) => _pageCornerR.Unhighlight();

            _letsRead = InitializeAudio("MKOA_letsread", AudioType.Narration);
        }

        /// <summary>
        /// Builds a new definition box on every GlossaryWordBox entry. The close button re-enables
        /// the page corner and bold boxes, hides the box, cuts any audio, restores _moveOn as the
        /// repeat prompt and returns to page input.
        /// </summary>
        private void DownloadState6Objects()
        {
            _glossBox = InitializeGraphic("glossary_defbox");
            _glossBoxClose = InitializeGraphic("glossary_defbox_close", _glossBox);
            _glossBoxClose.HighlightSprite = InitializeGraphic("glossary_defbox_close_hi", _glossBoxClose);

            _glossBoxClose.PressBegan += (sender, args) => _glossBoxClose.Highlight();
            _glossBoxClose.Pressed += (sender, args) =>
            {
                _pageCornerR.Enable();
                EnableBoldedWords();
                _glossBox.Visible = false;
                AudioManager.InterruptAllAudio();
                AudioManager.SetLastInstruction(_moveOn);
                StateManager.GoToState(PageUserInputState);
            };

            _glossBoxClose.PressEnded += (sender, args) => _glossBoxClose.Unhighlight();

            _glossBoxClose.Enable();

            _transButton = InitializeGraphic("glossary_translate_button", _glossBox);
            _transButton.HighlightSprite = InitializeGraphic("glossary_translate_button_hi", _transButton);
            _transButton.HighlightSprite.Location = new Point(0, 0);

            // The translate button works only for a non-English L1. For English it stays on the
            // box at 0.4 opacity with no press handlers, and ShowGlossBox never enables it.
            if (Student.L1 != Language.English)
            {
                _transButton.PressBegan += (sender, args) => _transButton.Highlight();
                _transButton.Pressed += (sender, args) => StateManager.WaitFor(AudioManager.Play(_glossaryWordsTransAudio[_clickedGlossWord]));
                _transButton.PressEnded += (sender, args) => _transButton.Unhighlight();
            }
            else
            {
                _transButton.Opacity = 0.4;
            }

            _glossaryBoxWord = InitializeText("", 200, 60, new Point(70, 80), _glossBox, 24, 0, 0, 0, true);
            _glossaryBoxWord.SetHighlightColor(Colors.Orange);
            // Places the part of speech to the right of the word box: with the word at X 70 and
            // width 200, it starts at 365.
            double xPos = _glossaryBoxWord.X + _glossaryBoxWord.Width + 95;
            _glossaryBoxPartOfSpeech = InitializeText("", 300, 60, new Point(xPos, 80), _glossBox, 22, 117, 216, 181, true);
            _glossaryBoxPartOfSpeech.SetHighlightColor(Colors.Orange);
            _glossaryBoxDefinition = InitializeText("", 450, 120, new Point(70, 145), _glossBox, 24, 117, 216, 181, true);
            _glossaryBoxDefinition.SetHighlightColor(Colors.Orange);

            _glossaryBoxWord.Pressed += GlossaryBoxWordOnPressed;
            _glossaryBoxDefinition.Pressed += GlossaryBoxDefinitionOnPressed;
            _glossaryBoxPartOfSpeech.Pressed += GlossaryBoxPOSOnPressed;

            _glossaryBoxWord.Enable();
            _glossaryBoxDefinition.Enable();
            _glossaryBoxPartOfSpeech.Enable();
        }

        /// <summary>
        /// Builds the Venn diagram: a background with back, left, center and right regions, each
        /// with highlight and gray sprites, plus the instruction and feedback audio and six detail
        /// buttons read from the dataset.
        /// </summary>
        private void DownloadState7Objects()
        {
            _vennBackground = InitializeGraphic("MKOA_venn_background");
            _vennBack = InitializeGraphic("MKOA_venn_back", _vennBackground);
            _vennLeft = InitializeGraphic("MKOA_venn_left", _vennBackground, true);
            _vennCenter = InitializeGraphic("MKOA_venn_center", _vennBackground, true);
            _vennRight = InitializeGraphic("MKOA_venn_right", _vennBackground, true);
            _vennArrows = InitializeGraphic("venn_arrows", _vennBackground);
            _vennLeft.HighlightSprite = InitializeGraphic("MKOA_venn_left_hi", _vennLeft);
            _vennCenter.HighlightSprite = InitializeGraphic("MKOA_venn_center_hi", _vennCenter);
            _vennRight.HighlightSprite = InitializeGraphic("MKOA_venn_right_hi", _vennRight);
            _vennLeft.GraySprite = InitializeGraphic("MKOA_venn_left_dim", _vennLeft);
            _vennCenter.GraySprite = InitializeGraphic("MKOA_venn_center_dim", _vennCenter);
            _vennRight.GraySprite = InitializeGraphic("MKOA_venn_right_dim", _vennRight);
            _vennStoryPicLeft = InitializeGraphic("LeftVenn");
            _vennStoryPicLeft2 = InitializeGraphic("LeftVenn");
            _vennStoryPicRight = InitializeGraphic("RightVenn");
            _vennStoryPicRight2 = InitializeGraphic("RightVenn");
            _instruct1 = InitializeAudio("MKOA_1", AudioType.Instruction);
            _instruct2 = InitializeAudio("MKOA_2", AudioType.Instruction);
            _instruct3 = InitializeAudio("MKOA_3", AudioType.Instruction);
            _instruct4 = InitializeAudio("MKOA_4", AudioType.Instruction);
            _instruct6 = InitializeAudio("MKOA_6", AudioType.Instruction);
            _instruct6b = InitializeAudio("MKOA_6", AudioType.Instruction);
            _instruct7 = InitializeAudio("MKOA_7", AudioType.Instruction);
            _instruct5 = InitializeAudio("MKOA_5", AudioType.Feedback);
            _sorry = InitializeAudio("MKOA_sorry", AudioType.Narration);
            _correctSfx = InitializeAudio("correct_sfx", AudioType.Sfx);
            _incorrectSfx = InitializeAudio("incorrect_sfx", AudioType.Sfx);

            // _instruct6 and _instruct6b load the same asset but flash different things: the first
            // the unplaced buttons, the second the regions that are not grayed.
            _instruct6.Started += (sender, args) => FlashUnusedVennButtons();
            _instruct6.Stopped += (sender, args) => UnflashUnusedVennButtons();

            _instruct6b.Started += (sender, args) => FlashFreeVennRegions();
            _instruct6b.Stopped += (sender, args) => UnflashVennRegions();

            _feedback = new List<IAudio>();
            // Feedback lists are built only when DataSet is not 1; FirstIncorrectCommon routes
            // DataSet 1 to a path that does not read them.
            if (DataSet != 1)
            {
                for (int i = 1; i <= 3; i++)
                {
                    _feedback.Add(InitializeAudio("MKOA_incorrect_feedb" + i, AudioType.Feedback));
                }
                if (Student.L1 == Language.Spanish)
                {
                    _feedback.Add(InitializeAudio("MKOA_incorrect_feedb2a", AudioType.Feedback));
                    _feedback.Add(InitializeAudio("MKOA_incorrect_feedb2b", AudioType.Feedback));
                }

                _buttonFeedback = new List<IAudio>();
                for (int i = 1; i <= 6; i++)
                {
                    _buttonFeedback.Add(InitializeAudio("SoundDetailFeedback" + i, AudioType.Feedback));
                }
            }

            _congrats = new List<IAudio>();
            for (int i = 1; i <= 5; i++)
            {
                _congrats.Add(InitializeAudio("MKOA_congrats_" + i, AudioType.Narration));
            }

            _vennButtons = new List<VennButton>();
            for (int i = 1; i <= 6; i++)
            {
                // StoryDetails must hold at least six entries. Each Location string is parsed as a
                // ButtonLocation name, and Enum.Parse throws if it names no member.
                var buttonText = _dataSetData.StoryDetails[i - 1].Detail;

                var easyAudio = "SoundDetail" + i;
                var hardAudio = "SoundDetailFeedback" + i;
                var location = _dataSetData.StoryDetails[i - 1].Location;
                var buttonLoc = (ButtonLocation)Enum.Parse(typeof(ButtonLocation), location);

                _vennButtons.Add(new VennButton(this, "VennButton", buttonText, easyAudio, hardAudio, buttonLoc));
            }

            // Every button gets the same three drag handlers, which find the button by comparing
            // the sender with each Graphic.
            foreach (VennButton button in _vennButtons)
            {
                button.Text.FontSize = 20;
                button.Graphic.PressBegan += VennButtonGraphicOnPressBegan;
                button.Graphic.PressMoved += VennButtonGraphicOnPressMoved;
                button.Graphic.PressEnded += VennButtonGraphicOnPressEnded;
            }

            // Starting landing spots for each region. They are reset here so every Venn round
            // stacks placed buttons from the top again.
            _vennLeftButtonPos = new Point(75, 130);
            _vennCenterButtonPos = new Point(310, 150);
            _vennRightButtonPos = new Point(540, 130);
        }

        /// <summary>
        /// Shows the first page of the given story and parks the page corner at the top right.
        /// </summary>
        private void PlaceState5Objects(int story = 1)
        {
            if (story == 1)
            {
                _book.Story1Pages[0].ShowPage();
            }
            else
            {
                _book.Story2Pages[0].ShowPage();
            }

            _pageCornerR.Location = new Point(722, 7);
        }

        /// <summary>
        /// The box is placed twice, and (55, 59) is the position it keeps. The close and translate
        /// buttons are placed relative to the box, their parent.
        /// </summary>
        private void PlaceState6Objects()
        {
            _glossBox.Location = new Point(0, 0);
            _glossBox.ZIndex = 30;
            _glossBoxClose.Location = new Point(534, 22);
            _transButton.Location = new Point(40, 371);
            _glossBox.Location = new Point(55, 59);
            _glossBoxClose.Resize(80, 80);
            _transButton.Resize(80, 80);
        }

        /// <summary>
        /// Lays out the Venn screen in layers from 40 for the background to 44 for the arrows, with
        /// story pictures above the regions. The six buttons go into two rows of three in shuffled
        /// order.
        /// </summary>
        private void PlaceState7Objects()
        {
            _vennBackground.Location = Point.Origin;
            _vennBackground.ZIndex = 40;
            _vennBack.Location = Point.Origin;
            _vennBack.ZIndex = 41;

            var vennLeftPos = new Point(35, 60);
            _vennLeft.Location = vennLeftPos;
            _vennLeft.ZIndex = 42;

            _vennLeft.HighlightSprite.Location = new Point(-18.5, -20);

            // Centers the region on an 800-pixel width and then shifts it 10 right: a region 300
            // wide lands at X 260.
            var vennCenterPos = new Point(400 - _vennCenter.Width / 2 + 10, 83); // Center Location, then 10 px to right.
            _vennCenter.Location = vennCenterPos;
            _vennCenter.ZIndex = 42;

            _vennCenter.HighlightSprite.Location = new Point(-19.5, -18.5);

            var vennRightPos = new Point(405, 60);
            _vennRight.Location = vennRightPos;
            _vennRight.ZIndex = 42;

            _vennRight.HighlightSprite.Location = new Point(-18.5, -20);

            var vennStoryPicLeftPos = new Point(75, 5);
            _vennStoryPicLeft.Location = vennStoryPicLeftPos;
            _vennStoryPicLeft.ZIndex = 43;
            _vennStoryPicLeft2.Location = new Point(330, 5);
            _vennStoryPicLeft2.ZIndex = 43;

            _vennStoryPicRight.Location = new Point(418, 5);
            _vennStoryPicRight.ZIndex = 43;
            _vennStoryPicRight2.Location = new Point(663, 5);
            _vennStoryPicRight2.ZIndex = 43;

            _vennArrows.Location = Point.Origin;
            _vennArrows.ZIndex = 44;

            _randVennButtonOrder.Shuffle(RandomFactory);
            var pos = new Point(20, 420);
            // The slots are (20,420), (280,420) and (540,420), then X resets and Y drops by 90,
            // giving (20,510), (280,510) and (540,510). ButtonPoint records each slot so
            // ReturnToStartPos can send a button back there.
            for (int i = 0; i < 6; ++i)
            {
                if (i == 3)
                {
                    pos.Y += 90;
                    pos.X = 20;
                }
                _vennButtons[_randVennButtonOrder[i]].ButtonPoint = pos;
                _vennButtons[_randVennButtonOrder[i]].Graphic.Location = pos;
                pos.X += 260;
            }
        }

        /// <summary>
        /// Rebuilds the glossary sprites and audio for one story in two columns: words 1 and 2 at X
        /// 75, and words 3 onward at X 435, both starting 41 pixels below the title flourish. The
        /// count check in SetGlossaryWordActions runs only after these sprites are created.
        /// </summary>
        void InitGlossaryWords(int storyNum)
        {
            _glossaryWords.Clear();
            _glossaryWordsDef.Clear();
            _glossaryWordsAudio.Clear();
            _glossaryWordsDefAudio.Clear();
            _glossaryPOSAudio.Clear();
            _glossaryWordsTransAudio.Clear();

            int x = 75;
            int y;

            if (_storyNum == 1)
            {
                y = (int)_book.Story1Pages[0].Flourish.Y + 41;
            }
            else
            {
                y = (int)_book.Story2Pages[0].Flourish.Y + 41;
            }

            // Each entry takes a word line of 40 pixels, its definition below, and 130 more before
            // the next word. With the flourish at Y 100, word 1 sits at 141, definition 1 at 181,
            // and word 2 at 311.
            for (int i = 1; i <= _dataSetData.Stories[storyNum - 1].GlossaryWords.Count; i++)
            {
                if (i == 3)
                {
                    x = 435;
                    if (_storyNum == 1)
                    {
                        y = (int)_book.Story1Pages[0].Flourish.Y + 41;
                    }
                    else
                    {
                        y = (int)_book.Story2Pages[0].Flourish.Y + 41;
                    }
                }

                var word = _dataSetData.Stories[storyNum - 1].GlossaryWords[i - 1].Word;
                _glossaryWords.Add(InitializeText(word, 200, 40, new Point(x, y), null, 24, 0, 0, 0, true));
                _glossaryWords[i - 1].FontFamily = FontFamily.Read;
                _glossaryWords[i - 1].TextAlignment = TextAlignment.Left;
                _glossaryWords[i - 1].SetHighlightColor(Colors.Orange);
                _glossaryWords[i - 1].ZIndex = VennPlacementScreenState;
                // The highlight marks a word as still available; press handlers and
                // UnflashGlossaryWords rely on this look.
                _glossaryWords[i - 1].Highlight();
                _glossaryWords[i - 1].Enable();

                y += 40;
                _glossaryWordsDef.Add(InitializeText(_dataSetData.Stories[storyNum - 1].GlossaryWords[i - 1].Definition, 300, 200, new Point(x, y), null, 24, 0, 0, 0, true));
                _glossaryWordsDef[i - 1].FontFamily = FontFamily.Write;
                _glossaryWordsDef[i - 1].VerticalContentAlignment = VerticalContentAlignment.Top;
                _glossaryWordsDef[i - 1].TextAlignment = TextAlignment.Left;
                _glossaryWordsDef[i - 1].SetHighlightColor(Colors.Orange);
                _glossaryWordsDef[i - 1].Visible = false;
                _glossaryWordsDef[i - 1].ZIndex = VennPlacementScreenState;

                // Asset names follow Story{n}Word{i}, with a Def suffix for definitions, and pos_
                // plus the dataset's part of speech for that clip.
                _glossaryWordsAudio.Add(InitializeAudio("Story" + storyNum + "Word" + i, AudioType.Narration));
                _glossaryWordsDefAudio.Add(InitializeAudio("Story" + storyNum + "Word" + i + "Def", AudioType.Narration));
                _glossaryPOSAudio.Add(InitializeAudio(string.Format("pos_{0}", _dataSetData.Stories[storyNum - 1].GlossaryWords[i - 1].PartOfSpeech), AudioType.Narration));
                if (Student.L1 != Language.English)
                {
                    _glossaryWordsTransAudio.Add(InitializeAudio("Story" + storyNum + "Word" + i, AudioType.Feedback));
                }

                y += 130;
            }
            var count = _glossaryWords.Count();
            _numActiveGlossWords = count;

            SetGlossaryWordActions(count);

            if (_storyNum == 1)
            {
                _book.Story1Pages[0].Title.Visible = true;
                _book.Story1Pages[0].Flourish.Visible = true;
            }
            else
            {
                _book.Story2Pages[0].Title.Visible = true;
                _book.Story2Pages[0].Flourish.Visible = true;
            }
        }

        /// <summary>
        /// Rejects fewer than one or more than four words by logging and throwing. Otherwise it
        /// wires press behavior on indexes 0 to count - 1.
        /// </summary>
        private void SetGlossaryWordActions(int count)
        {
            if (count < 1)
            {
                LoggingManager.Error("Too few glossary words in data set.  There should be 1-4. You requested: " + count);
                throw new Exception("Incorrect Number of Glossary Words. See Log");
            }
            if (count > 4)
            {
                LoggingManager.Error("Too many few glossary words in data set.  There should be 1-4. You requested: " + count);
                throw new Exception("Incorrect Number of Glossary Words. See Log");
            }

            if (count >= 1)
            {
                SetActionAtIndex(0);
            }
            if (count >= 2)
            {
                SetActionAtIndex(1);
            }
            if (count >= 3)
            {
                SetActionAtIndex(2);
            }
            if (count == 4)
            {
                SetActionAtIndex(3);
            }
        }

        /// <summary>
        /// indexLoc is captured, so each lambda acts on its own word. A press blocks further input,
        /// lowers the active-word count, disables the word and records its index before
        /// GlossaryDefinitions runs.
        /// </summary>
        private void SetActionAtIndex(int indexLoc)
        {
            _glossaryWords[indexLoc].PressBegan += (sender, args) => _glossaryWords[indexLoc].Unhighlight();
            _glossaryWords[indexLoc].Pressed += (sender, args) =>
                {
                    UserInput.Disable();
                    _numActiveGlossWords--;
                    _glossaryWords[indexLoc].Disable();
                    _clickedGlossWord = indexLoc;
                    StateManager.GoToState(GlossaryDefinitionsState);
                };

            _glossaryWords[indexLoc].PressEnded += (sender, args) => _glossaryWords[indexLoc].Highlight();
        }

        /// <summary>
        /// Rebuilds the pressable boxes for one page in two passes. The first pass bolds each bold
        /// word in every text block and records "word:u", where u is its index in BoldWords. The
        /// second pass offers every record to every text block, and CreateBoxAround keeps only
        /// blocks where that word is bold.
        /// </summary>
        void BoldAndEnableGlossWords(int page)
        {
            _boldedWords.Clear();

            List<MyKindOfArt_Page> currentStoryPages;

            if (_storyNum == 1)
            {
                currentStoryPages = _book.Story1Pages;
            }
            else
            {
                currentStoryPages = _book.Story2Pages;
            }

            var page_ = page - 1;

            var boldList = new List<string>();
            foreach (IText test in currentStoryPages[page_].TextContent)
            {

                for (int u = 0; u < currentStoryPages[page_].BoldWords.Count; u++)
                {
                    string item = currentStoryPages[page_].BoldWords[u];
                    if (test.BoldText(item, 1))
                    {
                        boldList.Add(item + ":" + u);
                    }
                }
            }

            foreach (IText test in currentStoryPages[page_].TextContent)
            {
                for (int i = 0; i < boldList.Count; i++)
                {
                    string item_index = boldList[i];
                    // The recorded index after the colon becomes the box's _clickedGlossWord,
                    // which indexes the story's glossary lists.
                    string[] tmp = item_index.Split(':');
                    CreateBoxAround(test, tmp[0], int.Parse(tmp[1]));
                }
            }
        }

        /// <summary>
        /// Covers a bolded, possibly multi-word item with an invisible box. Rects for each
        /// space-separated part are collected; the box starts at the first rect, takes its height,
        /// and sums all widths. For "clay pot" with widths 40 and 30, the box is 70 wide. If no
        /// rect is found, rects[0] throws.
        /// </summary>
        private void CreateBoxAround(IText text, string glossaryItem, int index)
        {
            if (text.IsBolded(glossaryItem))
            {
                text.SetHighlightColor(Colors.Orange);
                var glossaryWordParts = glossaryItem.Split(' ');
                var rects = new List<Rect>();
                foreach (string part in glossaryWordParts)
                {
                    Rect[] partRects = text.GetTextRects(part);
                    rects.AddRange(partRects);
                }
                var box = InitializeRectangleSprite(text);
                box.Location = new Point(rects[0].X, rects[0].Y);
                double width = rects.Sum(rect => rect.Width);
                box.Width = width;
                box.Height = rects[0].Height;
                box.SetColor(Colors.Black);
                box.ZIndex = 31;
                box.Opacity = 0;
                box.Enable();

                int glossWordIndex = index;
                // Pressing the box disables the page corner and all bold boxes so only the
                // definition box responds, and then opens GlossaryWordBox for this word.
                box.Pressed += (sender, args) =>
                    {
                        _pageCornerR.Disable();
                        DisableBoldedWords();
                        _clickedGlossWord = glossWordIndex;
                        StateManager.GoToState(GlossaryWordBoxState);
                    };
                _boldedWords.Add(box);
            }
        }

        /// <summary>
        /// Grays every unplaced button, then restores the one at the exception index, so only the
        /// dragged button looks active during feedback.
        /// </summary>
        private void DimVennButtons(int exception = -1)
        {
            foreach (VennButton button in _vennButtons)
            {
                if (!button.HasBeenPlaced)
                {
                    button.Graphic.Gray();
                    button.Text.Gray();
                }
            }
            if (exception != -1)
            {
                if (exception < 0 || exception > 6)
                {
                    throw new Exception("Attempted to Enable a non-existent Venn Button");
                }
                else
                {
                    _vennButtons[exception].Graphic.Ungray();
                    _vennButtons[exception].Text.Ungray();
                }
            }
        }

        private void DisableBoldedWords()
        {
            foreach (ISprite box in _boldedWords)
            {
                box.Disable();
            }
        }

        /// <summary>
        /// Disables every button, placed or not, and then re-enables only the one at the exception
        /// index. A value of -1 leaves all of them disabled.
        /// </summary>
        private void DisableVennButtons(int exception = -1)
        {
            foreach (VennButton button in _vennButtons)
            {
                button.Graphic.Disable();
            }
            if (exception != -1)
            {
                if (exception < 0 || exception > 6)
                {
                    throw new Exception("Attempted to Enable a non-existent Venn Button");
                }
                else
                {
                    _vennButtons[exception].Graphic.Enable();
                }
            }
        }

        private void EnableBoldedWords()
        {
            foreach (ISprite box in _boldedWords)
            {
                box.Enable();
            }
        }

        /// <summary>
        /// Placed buttons are skipped, so they stay disabled on the diagram.
        /// </summary>
        private void EnableVennButtons()
        {
            foreach (VennButton button in _vennButtons)
            {
                if (!button.HasBeenPlaced)
                {
                    button.Graphic.Enable();
                    button.Graphic.Ungray();
                    button.Text.Ungray();
                }
            }
        }

        /// <summary>
        /// A grayed region is left disabled; regions are ungrayed only in Correct.
        /// </summary>
        private void EnableVennRegions()
        {
            if (!_vennLeft.IsGrayed)
            {
                _vennLeft.Enable();
            }
            if (!_vennCenter.IsGrayed)
            {
                _vennCenter.Enable();
            }
            if (!_vennRight.IsGrayed)
            {
                _vennRight.Enable();
            }
        }

        private void FlashFreeVennRegions()
        {
            if (!_vennLeft.IsGrayed)
            {
                _vennLeft.StartFlashing();
            }
            if (!_vennCenter.IsGrayed)
            {
                _vennCenter.StartFlashing();
            }
            if (!_vennRight.IsGrayed)
            {
                _vennRight.StartFlashing();
            }
        }

        private void UnflashVennRegions()
        {
            _vennLeft.StopFlashing();
            _vennCenter.StopFlashing();
            _vennRight.StopFlashing();
        }

        /// <summary>
        /// Placed buttons do not flash, but UnflashUnusedVennButtons stops flashing on every
        /// button.
        /// </summary>
        private void FlashUnusedVennButtons()
        {
            foreach (VennButton button in _vennButtons)
            {
                if (!button.HasBeenPlaced)
                {
                    button.Graphic.StartFlashing();
                }
            }
        }

        private void UnflashUnusedVennButtons()
        {
            foreach (VennButton button in _vennButtons)
            {
                button.Graphic.StopFlashing();
            }
        }

        /// <summary>
        /// Words already pressed are disabled and so do not flash.
        /// </summary>
        private void FlashGlossaryWords()
        {
            for (int i = 0; i < _glossaryWords.Count; i++)
            {
                if (_glossaryWords[i].IsEnabled)
                {
                    _glossaryWords[i].StartFlashing();
                }
            }
        }

        /// <summary>
        /// Re-highlights only enabled words, restoring the available look on words not yet pressed.
        /// </summary>
        private void UnflashGlossaryWords()
        {
            for (int i = 0; i < _glossaryWords.Count; i++)
            {
                _glossaryWords[i].StopFlashing();
                if (_glossaryWords[i].IsEnabled)
                {
                    _glossaryWords[i].Highlight();
                }
            }
        }

        /// <summary>
        /// Runs after a wrong drop. It disables the wrong region, keeps only the dragged button
        /// enabled and ungrayed, and counts the miss. Because the count resets only in Correct, a
        /// third wrong drop of the same button also goes to SecondIncorrect.
        /// </summary>
        private void GoToIncorrectState()
        {
            _clickedVennRegion.Disable(true);
            DisableVennButtons(_buttonPressed);
            DimVennButtons(_buttonPressed);
            _incorrectPlacements++;
            if (_incorrectPlacements == 1)
            {
                StateManager.GoToState(FirstIncorrectCommonState);
            }
            else
            {
                StateManager.GoToState(SecondIncorrectState);
            }
        }

        /// <summary>
        /// Hides and disables the front-load words and definitions so they cannot be pressed during
        /// reading.
        /// </summary>
        private void HideGlossaryInfo()
        {
            foreach (IText word in _glossaryWords)
            {
                word.Visible = false;
                word.Disable();
            }
            foreach (IText text in _glossaryWordsDef)
            {
                text.Visible = false;
                text.Disable();
            }
        }

        /// <summary>
        /// Scales a button for placement on the diagram. At 0.8, font size 20 becomes 16 and text
        /// at (10,5) moves to (8,4), while the text area follows the scaled graphic less 10 by 5
        /// pixels.
        /// </summary>
        private void Resize(VennButton button, double scale)
        {
            button.Graphic.Resize(scale, true);
            button.Text.Resize(button.Graphic.Width - 10, button.Graphic.Height - 5);
            button.Text.FontSize = button.Text.FontSize * scale;
            button.Text.Location = new Point(button.Text.X * scale, button.Text.Y * scale);
        }

        private void ShowGlossBox()
        {
            _glossBox.Visible = true;
            if (Student.L1 != Language.English)
            {
                _transButton.Enable();
            }
        }

        private void UngrayVennRegions()
        {
            _vennLeft.Ungray();
            _vennCenter.Ungray();
            _vennRight.Ungray();
        }

        private void UnhighlightVennRegions()
        {
            _vennLeft.StopFlashing();
            _vennLeft.Unhighlight();
            _vennCenter.StopFlashing();
            _vennCenter.Unhighlight();
            _vennRight.StopFlashing();
            _vennRight.Unhighlight();
        }

        private void VennClicked()
        {
            UnhighlightVennRegions();
        }

        /// <summary>
        /// A correct drop shrinks the button, places it at the region's next spot and stacks the
        /// next one 78 lower, so (75,130) is followed by (75,208). A wrong drop clears region
        /// highlights, returns the button to its slot and starts the incorrect path with this
        /// region.
        /// </summary>
        private void VennLeftDrop()
        {
            VennButton button = _vennButtons[_buttonPressed];
            if (button.ButtonLoc == ButtonLocation.Left)
            {
                Resize(button, 0.8);
                button.Graphic.Location = _vennLeftButtonPos;
                _vennLeftButtonPos.Y += 78;
                PlaceButtonOnDiagram(button);
            }
            else
            {
                VennClicked();
                button.ReturnToStartPos();
                _clickedVennRegion = _vennLeft;
                GoToIncorrectState();
            }
        }

        /// <summary>
        /// Same rules as the left drop, using the center region and its landing spots.
        /// </summary>
        private void VennCenterDrop()
        {
            VennButton button = _vennButtons[_buttonPressed];
            if (button.ButtonLoc == ButtonLocation.Center)
            {
                Resize(button, 0.8);
                button.Graphic.Location = _vennCenterButtonPos;
                _vennCenterButtonPos.Y += 78;
                PlaceButtonOnDiagram(button);
            }
            else
            {
                VennClicked();
                button.ReturnToStartPos();
                _clickedVennRegion = _vennCenter;
                GoToIncorrectState();
            }
        }

        /// <summary>
        /// Same rules as the left drop, using the right region and its landing spots.
        /// </summary>
        private void VennRightDrop()
        {
            VennButton button = _vennButtons[_buttonPressed];
            if (button.ButtonLoc == ButtonLocation.Right)
            {
                Resize(button, 0.8);
                button.Graphic.Location = _vennRightButtonPos;
                _vennRightButtonPos.Y += 78;
                PlaceButtonOnDiagram(button);
            }
            else
            {
                VennClicked();
                button.ReturnToStartPos();
                _clickedVennRegion = _vennRight;
                GoToIncorrectState();
            }
        }
        /// <summary>
        /// HasBeenPlaced keeps the button out of later enabling, flashing and graying.
        /// </summary>
        private void PlaceButtonOnDiagram(VennButton button)
        {
            button.HasBeenPlaced = true;
            button.Graphic.Disable();
            StateManager.GoToState(CorrectState);
        }

        #region Event Handlers

        /// <summary>
        /// Finds the dragged button by reference. If the sender matches no button, _buttonPressed
        /// keeps its earlier value.
        /// </summary>
        private void VennButtonGraphicOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            for (int i = 0; i < _vennButtons.Count; i++)
            {
                if (sender == _vennButtons[i].Graphic)
                {
                    _buttonPressed = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Highlights the enabled region under the pointer and unhighlights the others. Where
        /// regions overlap, left wins over center and center over right.
        /// </summary>
        private void VennButtonGraphicOnPressMoved(object sender, PressEventArgs pressEventArgs)
        {
            if (_vennLeft.HitTest(pressEventArgs.Point) && _vennLeft.IsEnabled)
            {
                _vennLeft.Highlight();
                _vennCenter.Unhighlight();
                _vennRight.Unhighlight();
            }
            else if (_vennCenter.HitTest(pressEventArgs.Point) && _vennCenter.IsEnabled)
            {
                _vennLeft.Unhighlight();
                _vennCenter.Highlight();
                _vennRight.Unhighlight();
            }
            else if (_vennRight.HitTest(pressEventArgs.Point) && _vennRight.IsEnabled)
            {
                _vennLeft.Unhighlight();
                _vennCenter.Unhighlight();
                _vennRight.Highlight();
            }
            else
            {
                _vennLeft.Unhighlight();
                _vennCenter.Unhighlight();
                _vennRight.Unhighlight();
            }
        }

        /// <summary>
        /// Uses the same left, center, right priority as the hover highlight. A release over no
        /// enabled region sends the button back to its slot without counting a miss.
        /// </summary>
        private void VennButtonGraphicOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            if (_vennLeft.HitTest(pressEventArgs.Point) && _vennLeft.IsEnabled)
            {
                VennLeftDrop();
            }
            else if (_vennCenter.HitTest(pressEventArgs.Point) && _vennCenter.IsEnabled)
            {
                VennCenterDrop();
            }
            else if (_vennRight.HitTest(pressEventArgs.Point) && _vennRight.IsEnabled)
            {
                VennRightDrop();
            }
            else
            {
                _vennButtons[_buttonPressed].ReturnToStartPos();
            }
        }

        #endregion Event Handlers

        #region Overridden Methods

        /// <summary>
        /// Matches the asset name so the close button flashes whenever MKOA_clickhere plays,
        /// including as a repeated prompt, before the base handling runs.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            string assetName = e.Audio.AudioName;

            if (assetName == "MKOA_clickhere")
            {
                _glossBoxClose.StartFlashing();
            }

            base.AudioManager_AudioStarted(sender, e);
        }

        /// <summary>
        /// Stops the close-button flashing when that same asset ends.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            string assetName = e.Audio.AudioName;

            if (assetName == "MKOA_clickhere")
            {
                _glossBoxClose.StopFlashing();
            }

            base.AudioManager_AudioStopped(sender, e);
        }
        #endregion
    }
}
