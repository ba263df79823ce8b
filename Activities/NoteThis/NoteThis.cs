/*
 * Runs a sight-word lesson as a state machine of eighteen numbered states, each a StateN method
 * whose switch performs one step per StateManager.Interaction value and then waits, repeats or
 * calls GoToState. For each word in the dataset the flow models the word, has the child drag
 * lettered stickies into dotted boxes, records and plays back the child saying it, and has them
 * drag the word into a sentence blank. After the last word it runs a card-matching review and a
 * sticker reward. Press handlers and audio start/stop handlers move the machine on by calling
 * GoToState. Fields such as _wordNum, _currWord, _stickyPlaced and _spriteLetter carry state
 * between states and handlers. Sticker progress is read from saved data in Init and written back
 * in the conclusion state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Logging;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Xml;


namespace Imagine.Activities.NoteThis {
    [ActivityVisibility(ReleaseLevel.Released, ReleaseVisibility.Visible)]
    [ProductFeature(Product.Imagine)]
    [ActivitySequenceName("MeetSightWords")]
	public class NoteThis : Activity {
        /// <summary>
        /// A single highlight colour is used for the target word, every gray letter and each word
        /// copied into the notebook list.
        /// </summary>
        private readonly QuaviTix.Color _highlightColor = new QuaviTix.Color(100, 100, 255, 255);

        /// <summary>
        /// Draw-order layers, from lowest to highest: desk background, notebook, items lying on the
        /// page, items above the page, the hint arrow, and the page-turn video over everything
        /// else.
        /// </summary>
        private const int BackgroundZ = 1;
        private const int NotebookZ = 2;
        private const int OnPageZ = 3;
        private const int OverPageZ = 8;
        private const int ArrowZ = 9;
        private const int NewpageZ = 10;
        
        /// <summary>
        /// WordFontSize is used for the card word and the separable letters. SentenceFontSize is
        /// used for the sentence, the list numbers, and as the size each list word shrinks to.
        /// </summary>
        private const int WordFontSize = 42;
        private const int SentenceFontSize = 28;
        private const int WordWidth = 255;

        /// <summary>
        /// InitializeCards takes one name per dataset word from this array, so a dataset gets at
        /// most five cards.
        /// </summary>
        protected readonly string[] _cardNames = new string[] { "card_blue", "card_green", "card_yellow", "card_pink", "card_purple" };
	    /// <summary>
	    /// SetUpRandomStickies picks one of these three colours at random for each sticky.
	    /// </summary>
	    private readonly string[] _stickyNames = new string[] { "sticky_blue", "sticky_green", "sticky_yellow" };

        protected const int RECORDING_TIME_UPPER_BOUND = 5000;
        
        /// <summary>
        /// Each value matches the State attribute on one StateN method. GoToState is always called
        /// with these constants, never with literals.
        /// </summary>
        protected const int IntroState = 1;
        protected const int WordModelingState = 2;
        protected const int PlacementState = 3;
        protected const int CorrectPlacementState = 4;
        protected const int IncorrectPlacementState = 5;
        protected const int ForcedPlacementState = 6;
        protected const int FinishWordState = 7;
        protected const int SayWordState = 8;
        protected const int RecordingState = 9;
        protected const int PlaybackState = 10;
        protected const int SentenceState = 11;
        protected const int MyWordsState = 12;
        protected const int ReviewState = 13;
        protected const int CorrectReviewState = 14;
        protected const int IncorrectReviewState = 15;
        protected const int StickerState = 16;
        protected const int PlaceStickerState = 17;
        protected const int ConclusionState = 18;

        /// <summary>
        /// State12 resumes State2 at this interaction for each later word, past the notebook, card
        /// and sound loading in interactions 0 to 2.
        /// </summary>
        private const int WordStartInt = 3;
        /// <summary>
        /// State14 resumes State13 here for each further review word, so the card layout built in
        /// interaction 1 is made only once.
        /// </summary>
        private const int ReviewStartInt = 2;
        
        
        protected static readonly Point Origin = new Point(0, 0);
        /// <summary>
        /// A card starts above the screen at CardStartLoc, slides to CardPlacementLoc for
        /// modelling, and later slides to CardSentenceLoc beside the sentence page.
        /// </summary>
        private static readonly Point CardPlacementLoc = new Point(270, 120);
        private static readonly Point CardSentenceLoc = new Point(150, 75);
        private static readonly Point CardStartLoc = new Point(200, -200);
        
        /// <summary>
        /// The word text sits at the card's location plus this offset, both on screen and as a
        /// child of the card during review.
        /// </summary>
        private static readonly Point CardTextOffset = new Point(0, 25);
        /// <summary>
        /// The hint arrow is drawn at this offset from the wrong sticky and then from the target
        /// box, so its start and end line up the same way.
        /// </summary>
        private static readonly Point ArrowOffset = new Point(10, 80);

        /// <summary>
        /// State13 slides the notebook by this amount, and State16 moves the cards back by
        /// subtracting it.
        /// </summary>
        private static readonly Point NotebookSlide = new Point(0, -310);
        private static readonly Point BackgroundOffset = new Point(100, 65);
        /// <summary>
        /// The sticker background starts 310 px above its final Y, the same distance the notebook
        /// travels back, so both arrive together.
        /// </summary>
        private static readonly Point BackgroundStart = new Point(100, -310);
        /// <summary>
        /// The sticker sheet and all unplaced stickers are parked below the screen at this point,
        /// and slide back there when one sticker is grabbed.
        /// </summary>
        private static readonly Point StickersheetStart = new Point(0, 900);
        private static readonly Point PlacedStickersStart = new Point(0, -700);
        /// <summary>
        /// A grabbed sticker's home becomes this point minus half its size, which centres it on the
        /// sticker background.
        /// </summary>
        private static readonly Point StickerBgCenter = new Point(400, 200);
        

        /// <summary>
        /// Nine candidate sticky positions scattered across the page. SetUpRandomStickies picks
        /// them by shuffled index, so a word can use at most nine.
        /// </summary>
        protected static Point[] StickyLocs = new Point[9] {
          new Point(100, 302), new Point(190, 253), new Point(217, 406),
          new Point(284, 287), new Point(351, 428), new Point(426, 277),
          new Point(456, 395), new Point(540, 295), new Point(608, 403)
        };
        /// <summary>
        /// Entry 0 is the centre slot and each later pair steps 60 px left and then right, so
        /// taking the first n entries always gives a gap-free row of n boxes.
        /// </summary>
        protected static Point[] BoxLocs = new Point[9] {
            new Point(370, 125), new Point(310, 125), new Point(430, 125), 
            new Point(250, 125), new Point(490, 125), new Point(190, 125),  
            new Point(550, 125), new Point(130, 125), new Point(610, 125)
        };
        /// <summary>
        /// Five list slots, 40 px apart down a column at x=600. Word n slides to slot n-1, and its
        /// number label is right-aligned against the same point.
        /// </summary>
        protected static Point[] MyWordLocs = new Point[5] {
            new Point(600, 100), new Point(600, 140), new Point(600, 180), 
            new Point(600, 220), new Point(600, 260)
        };
        /// <summary>
        /// Review layout: two rows of two cards and a fifth card centred below. Card i is placed at
        /// entry i.
        /// </summary>
        private static readonly Point[] ReviewCardLocs = new Point[5] {
            new Point(75, 281), new Point(475, 281), 
            new Point(75, 391), new Point(475, 391),
            new Point(275, 501)
        };
        /// <summary>
        /// Filing spots on the raised notebook. They are indexed by word number, so each word's
        /// card lands in its own spot whatever order the words are asked in.
        /// </summary>
        private static readonly Point[] NotebookCardLocs = new Point[5] {
            new Point(75, 35), new Point(475, 35), 
            new Point(75, 135), new Point(475, 135),
            new Point(275, 85)
        };

        /// <summary>
        /// Title text drawn above the word list in State11.
        /// </summary>
        protected string WordListName = "My Words";
        /// <summary>
        /// Milliseconds State17 allows for arranging stickers before its timer moves to the
        /// conclusion.
        /// </summary>
        protected int _stickerArrangeTime = 20000;

        /// <summary>
        /// Number of stickers on a sheet. Loading, saving and the sticker loops all index this many
        /// entries.
        /// </summary>
        protected const int StickerCount = 6;
        
        /// <summary>
        /// Keys under which sticker positions, placed flags and the current biome are read by
        /// GetActivitySpecific and written by SetSavedData.
        /// </summary>
        protected const string QueryStickerLocs = "StickerLocs";
        protected const string QueryPlacedStickers = "PlacedStickers";
        protected const string QueryCurrentBiome = "CurrentBiome";

        #region Test Fields
        /// <summary>
        /// The fields in this region are exposed unchanged through the protected test_ properties
        /// that follow.
        /// </summary>
        protected IVideo _introVid;
        protected List<IGraphic> _stickyNotes; 
        protected List<IGraphic> _dottedBoxes;
	    protected List<IText> _myWords;
	    private List<IText> _myWordNumbers;
        /// <summary>
        /// Zero-based word indices still to be asked during review. State13 builds and shuffles it,
        /// and takes entries from the front.
        /// </summary>
        private List<int> _choices;

        /// <summary>
        /// Set to true once a correctly lettered sticky has been dropped on the box. Covered boxes
        /// can no longer be selected.
        /// </summary>
        protected Dictionary<IGraphic, bool> _boxCovered;
        /// <summary>
        /// Holds a letter for every sticky and every dotted box, so a drop is judged by comparing
        /// the two entries.
        /// </summary>
        protected Dictionary<IGraphic, char> _spriteLetter;
        /// <summary>
        /// Counts wrong drops per sticky. It is reset to 0 when the stickies are enabled for a
        /// word.
        /// </summary>
        protected Dictionary<IGraphic, int> _stickyIncorrect;
        /// <summary>
        /// During spelling this marks stickies already placed. Review reuses it for cards, keyed by
        /// the card graphic.
        /// </summary>
        protected Dictionary<IGraphic, bool> _stickyPlaced;

        /// <summary>
        /// Maps each review card to the 1-based number of the word it carries, for comparison with
        /// _wordNum.
        /// </summary>
        private Dictionary<IGraphic, int> _cardWordNum;

        /// <summary>
        /// Saved sticker state as loaded in Init. SaveStickerLocations may replace the placed flags
        /// and advance the biome.
        /// </summary>
        private List<Point> _savedStickerLocs;
        protected List<bool> _savedPlacedStickers;
        private Biome _savedBiome;

        /// <summary>
        /// These read-only properties return the matching fields as they are, for derived classes
        /// to inspect.
        /// </summary>
        protected List<IGraphic> test_stickyNotes {
            get { return _stickyNotes; }
        }
        protected List<IGraphic> test_dottedBoxes {
            get { return _dottedBoxes; }
        }
        protected List<IGraphic> test_stickers {
            get { return _stickers; }
        }
	    protected List<IGraphic> test_cards {
	        get { return _cards; }
	    }
	    protected IGraphic test_recordNormal
	    {
	        get { return _recordNormal; }
	    }
	    protected IGraphic test_stopNormal {
	        get { return _stopNormal; }
	    }
	    protected IGraphic test_notebookOpen
	    {
	        get { return _notebookOpen; }
	    }
	    protected IRectangleSprite test_notebookOpen2 {
	        get { return _notebookOpen2; }
	    }
        protected IGraphic test_stickerBackground {
            get { return _stickerBackground; }
        }
	    protected List<IText> test_myWords {
	        get { return _myWords; }
	    }
	    protected List<IText> test_myWordNumbers {
	        get { return _myWordNumbers; }
	    }
        protected List<int> test_choices { 
            get { return _choices; }       
        }
        protected IText test_targetWord {
            get { return _targetWord; }
        }
        protected IText test_sentenceText {
            get { return _sentenceText; }
        }
        protected IText test_wordsTitle {
            get { return _wordsTitle; }
        }
	    protected IText test_blankSentence {
	        get { return _blankSentence; }
	    }
        protected Point test_blankLoc {
            get { return _blankLoc; }
        }
        protected Point test_StickerBgCenter {
            get { return StickerBgCenter; }
        }
	    protected string test_currWord {
	        get { return _currWord; }
	    }
	    protected string test_sentence {
	        get { return _sentence; }
	    }
	    protected int test_wordNum {
	        get { return _wordNum; }
	    }
        #endregion Test Fields

        /// <summary>
        /// One text object serves every word. Each word sets its text, slides it with the card,
        /// makes it draggable in the sentence step, and copies it into the list.
        /// </summary>
        protected IText _targetWord;
        private IText _sentenceText;
        private IText _wordsTitle;
        protected IText _blankSentence;
        /// <summary>
        /// Screen offset of the first underscore in the blank sentence, computed in State11 and
        /// exposed through test_blankLoc.
        /// </summary>
        private Point _blankLoc;
        /// <summary>
        /// Per-letter texts that fly from the card onto the stickies and are then reparented to
        /// them.
        /// </summary>
        protected ISeparableText _wordToSpell;
        /// <summary>
        /// A second copy of the word, shown gray inside the boxes as a hint. State7 ungrays it and
        /// slides the letters together to form the word.
        /// </summary>
        protected ISeparableText _grayLetters;

        /// <summary>
        /// Name the recording is started and played back under. SetRecordingName builds it from the
        /// current word.
        /// </summary>
        protected string _recordingWordName;
        protected string _currWord;
        protected string _sentence;
        /// <summary>
        /// Sentence with the sight word replaced by underscores. It is shown first and swapped for
        /// _sentence on a correct drop.
        /// </summary>
        protected string _sentenceWBlank;
        /// <summary>
        /// 1-based number of the word being taught. During review it is set to the word being
        /// asked, and card, audio and slot lookups all subtract one.
        /// </summary>
        protected int _wordNum;
        /// <summary>
        /// Correct sticky drops for the current word. State4 compares it with the word length.
        /// </summary>
        private int _numCorrect;
        protected int _numOfWordsInDataset;

        /// <summary>
        /// During spelling this is the uncovered box under the pointer, or null. During review it
        /// is the card that was just dropped.
        /// </summary>
        private IGraphic _selectedGraphic;
        /// <summary>
        /// The sticky most recently pressed. State6 flashes it and points the arrow from it.
        /// </summary>
        private IGraphic _grabbedSticky;
        /// <summary>
        /// Wait returned by the last wrong sticky's slide home. State6 waits on it before showing
        /// the arrow.
        /// </summary>
        private WaitEvent _slideWait;
        /// <summary>
        /// Written on every sticker move and read on drop to decide whether the sticker stays where
        /// it was dropped.
        /// </summary>
        protected bool _onStickerBg;
        protected bool _letsGoClicked;

        /// <summary>
        /// Timer, text and position used to flash words inside _blankSentence. _wordIndex counts
        /// how often each cue word has been heard in the current sentence.
        /// </summary>
        private IActivityTimer _flashTimer;
        private string _flashText;
        protected int _highlightIndex;
        protected Dictionary<string, int> _wordIndex;

        /// <summary>
        /// Page-turn video, loaded at the end of the intro and played before and after each
        /// sentence page. It is disposed after the last word.
        /// </summary>
        protected IVideo _pageTurn;
        protected IGraphic _notebookOpen;
        /// <summary>
        /// Rectangle as wide as the notebook and 270 high. NoteCardDropped treats a card colliding
        /// with it as dropped into the notebook.
        /// </summary>
        protected IRectangleSprite _notebookOpen2;
        private IGraphic _desktop;
        private IGraphic _arrow;
        /// <summary>
        /// Record and stop button graphics, built once in State8 and disposed in State12 after the
        /// last word.
        /// </summary>
        protected IGraphic _recordNormal;
        private IGraphic _recordDim;
        private IGraphic _recordHi;
        protected IGraphic _recordOn;
        protected IGraphic _stopNormal;
        private IGraphic _stopDim;
        private IGraphic _stopHi;
        private IGraphic _wordsLine;
        private IGraphic _tapeBottom;
        private IGraphic _tapeTop;
        protected IGraphic _stickersheet;
        private IGraphic _stickerBackground;

        /// <summary>
        /// Cards are made once for all words. Pages are appended one per word, and stickers are
        /// loaded in State16.
        /// </summary>
        protected List<IGraphic> _cards;
        protected List<IGraphic> _pages;
        protected List<IGraphic> _stickers;

        /// <summary>
        /// Instruction audios named after their asset. Most are loaded by an Initialize helper the
        /// first time a state needs them.
        /// </summary>
        protected IAudio _instruction1;
        protected IAudio _instruction2;
        protected IAudio _instruction11;
        protected IAudio _instruction5;
        protected IAudio _instruction22;
        protected IAudio _instruction8;
        protected IAudio _instruction18;
        protected IAudio _instruction16;
        protected IAudio _instruction17;
        protected IAudio _instruction19;
        protected IAudio _instruction21;
        protected IAudio _instruction24;
        protected IAudio _instruction9;
        protected IAudio _instruction10;
        protected IAudio _instruction23;
        protected IAudio _instruction13;
        protected IAudio _instruction14;
        protected IAudio _instruction4;
        protected IAudio _instruction15;
        protected IAudio _stickerReward;
        protected IAudio _intro3;
        private IAudio _correctSfx;
        private IAudio _incorrectSfx;
        private IAudio _letterSlideSfx;

        /// <summary>
        /// Word audios are appended as each word starts, so entry n-1 is word n. Review relies on
        /// every word having been appended before it begins.
        /// </summary>
        protected List<IAudio> _words;
        private List<IAudio> _translatedWords;
        /// <summary>
        /// One page narration per word. Its cue points drive the word-by-word highlighting in
        /// AudioManagerCuePointReached.
        /// </summary>
        private List<IAudio> _pageAudios;
        /// <summary>
        /// Three reward clips. State7 and State14 pick one with RandomFactory.Next(0, 3).
        /// </summary>
        protected List<IAudio> _rewards;

        protected IActivityTimer _recordingTimer;
        protected IActivityTimer _stickerArrangementTimer;

        /// <summary>
        /// Source of the word count, each sight word, its sentences and blank, and the sticker
        /// sheet positions.
        /// </summary>
        private NoteThisDataProvider _dataProvider;

		/// <summary>
		/// The data provider is set up for the DataSet here, in the constructor, because Init
		/// immediately asks it for the word count.
		/// </summary>
		public NoteThis(ActivityDependencies dependencies) : base(dependencies) {
            _dataProvider = new NoteThisDataProvider(dependencies.DynamicDataProvider);
            _dataProvider.InitializeForDataset(DataSet);
		}

		protected override void Init() {
            _words = new List<IAudio>();
            // Translated word audio is loaded only for learners whose first language is not
            // English, outside the Spanish product. The same test guards every use of
            // _translatedWords.
            if (Student.L1 != Language.English && !IsSpanishProduct()) {
                _translatedWords = new List<IAudio>();    
            }

			_pageAudios = new List<IAudio>();
			_rewards = new List<IAudio>();
			_pages = new List<IGraphic>();
			_stickers = new List<IGraphic>();
			_stickyNotes = new List<IGraphic>();
			_dottedBoxes = new List<IGraphic>();
			_myWords = new List<IText>();
			_myWordNumbers = new List<IText>();

		    // Saved sticker state is loaded before play starts, so State16 can restore the sheet
		    // from it.
		    _savedStickerLocs = GetStickerLocs();
		    _savedPlacedStickers = GetPlacedStickers();
		    _savedBiome = GetCurrentBiome();

			_boxCovered = new Dictionary<IGraphic, bool>();
			_spriteLetter = new Dictionary<IGraphic, char>();
			_stickyIncorrect = new Dictionary<IGraphic, int>();
			_stickyPlaced = new Dictionary<IGraphic, bool>();

			_cardWordNum = new Dictionary<IGraphic, int>();

		    // A 300 ms repeating timer toggles the highlight on _flashText to make it flash.
		    _flashTimer = InitializeActivityTimer(300, FlashHighlightSelection, true);

			// _wordNum starts at 0. State2 increments it to 1 before its first use, so it is
			// 1-based wherever it indexes a list.
			_wordNum = 0;
            FindNumWordsInDataset();
		}

        #region State1: Intro Video
        /// <summary>
        /// The video is loaded, shown and played in separate interactions. The first-time greeting
        /// follows only for a first-ever session. Then the state hands over to modelling.
        /// </summary>
        [State(IntroState)]
        public virtual void State1() {
            switch (StateManager.Interaction) {
                // First-ever sessions get the long intro and also the intro3 audio in interaction
                // 3. Other sessions get the short intro only.
                case 0:
                    // Intro video
                    _introVid = InitializeVideo(IsFirstTimeEver ? "long_intro" : "short_intro");
                    break;
                case 1:
                    _introVid.Location = Origin;
                    _introVid.Visible = true;
                    break;
                case 2:
                    _intro3 = InitializeAudio("intro3");
                    StateManager.WaitFor(_introVid.Play());
                    break;
                case 3:
                    if (IsFirstTimeEver) {
                        StateManager.WaitFor(AudioManager.Play(_intro3));
                    }
                    break;
                case 4:
                    // cleanup
                    _introVid.Dispose();
                    // The page-turn video is loaded here and kept for every word's sentence step.
                    _pageTurn = InitializeVideo("pageTurn");
                    break;
                case 5:
                    StateManager.GoToState(WordModelingState);
                    break;
				default:
				    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region State2: Displays Notebook, Cards, Plays Music, Instruction and Word Audio
        /// <summary>
        /// Interactions 0 to 2 run once to load the notebook, cards and sounds. Interactions 3 to
        /// 10 run for every word, choosing the word, building stickies and boxes, modelling the
        /// word, and enabling spelling. The default case calls RepeatInteraction, so the state
        /// stays put until a sticky drop calls GoToState.
        /// </summary>
        [State(WordModelingState)]
        public void State2() {
            switch (StateManager.Interaction) {
                case 0:
                    // The page-turn video is positioned over everything but kept hidden until a
                    // sentence page needs it.
                    _pageTurn.Location = Origin;
                    _pageTurn.ZIndex = NewpageZ;
                    _pageTurn.Visible = false;
                    _notebookOpen = InitializeGraphic("notebook_open");
                    _desktop = InitializeGraphic("desktop");

                    InitializeCards();
                    InitializeInstruct1And2();
                    _correctSfx = InitializeAudio("correctSfx", AudioType.Sfx);
                    _incorrectSfx = InitializeAudio("incorrectSfx", AudioType.Sfx);
                    break;
                case 1:
                    // Every card gets a highlight sprite and is drawn above the page.
                    for (int i = 0; i < _cards.Count; i++) {
                        _cards[i].HighlightSprite = InitializeGraphic("card_hi");
                        _cards[i].ZIndex = OverPageZ;
                    }
                    break;
                case 2:
                    _notebookOpen.Location = Origin;
                    // This is the review drop area: the notebook's width by 270 px.
                    _notebookOpen2 = InitializeRectangleSprite(new Rect(0, 0, _notebookOpen.Width, 270));

                    _desktop.Location = Origin;

                    _notebookOpen.Visible = true;
                    _desktop.Visible = true;

                    _notebookOpen.ZIndex = NotebookZ;
                    _notebookOpen2.ZIndex = NotebookZ;
                    _desktop.ZIndex = BackgroundZ;

                    // _targetWord is created once with empty text. Interaction 3 sets the current
                    // word each time.
                    _targetWord = InitializeText("");
                    _targetWord.ZIndex = OverPageZ;
                    _targetWord.SetHighlightColor(_highlightColor);

                    // The intro video was already disposed at the end of State1. This is a second
                    // Dispose call on it.
                    _introVid.Dispose();
                    break;
                case 3:
                    _wordIndex = new Dictionary<string, int>();

                    _wordNum++;
                    _words.Add(InitializeAudio("word" + _wordNum));
                    if (Student.L1 != Language.English && !IsSpanishProduct()) {
                        _translatedWords.Add(InitializeAudio("word" + _wordNum, AudioType.CopyText));
                    }

                    // _wordNum is 1-based here. Word n uses card n-1, audio "word"+n, and page n.
                    _cards[_wordNum - 1].Location = CardStartLoc;
                    // The card for this word is shown at its offscreen start, ready to slide down
                    // with the word.
                    _cards[_wordNum - 1].Visible = true;

                    // The count restarts at zero for the new word, and State4 compares it with
                    // this word's length.
                    _numCorrect = 0;

                    // GetCurrentWord must run before the stickies and boxes are built, because
                    // both are sized by _currWord.Length.
                    GetCurrentWord();
                    // Stickies are reshuffled until their left-to-right order no longer spells the
                    // word. A single-letter word can never be out of order, so it exits after one
                    // pass.
                    do {
                        SetUpRandomStickies();
                    } while(StickiesInOrder(_stickyNotes) && _stickyNotes.Count > 1);

                    // Boxes are built after the stickies, one per letter.
                    SetUpBoxes();

                    _targetWord.SetText(_currWord);
                    SetFontSize(_targetWord);
                    // The fixed width and centre alignment keep the word centred on the card.
                    _targetWord.Width = 255;
                    _targetWord.TextAlignment = QuaviTix.TextAlignment.Center;
                    _targetWord.Location = CardPlacementLoc + CardTextOffset;

                    // Two separable copies of the word are made. _wordToSpell moves onto the
                    // stickies, and _grayLetters stays in the boxes.
                    _wordToSpell = Factory.TextFactory.CreateSeparableText(_currWord, WordFontSize);
                    _wordToSpell.LocationOffset = new Point(6, 0);

                    _grayLetters = Factory.TextFactory.CreateSeparableText(_currWord, WordFontSize);
                    _grayLetters.LocationOffset = new Point(6, 0);
                    // The flying letters are disabled and pass presses through, so a press on a
                    // letter reaches the sticky underneath.
                    foreach (IText t in _wordToSpell.Letters) {
                        t.Disable();
                        t.PassthroughEvents = true;
                    }

                    for (int i = 0; i < _currWord.Length; i++) {
                        _grayLetters[i].SetHighlightColor(_highlightColor);
                    }

					// This offset is pretty arbitrary, but it's necessary
					// to align with the dotted box and sticky text
                    _grayLetters.LocationOffset = new Point(-3, -3);
                    // Gray letter i goes on box i. This matches letter order because SetUpBoxes
                    // sorts the boxes by X.
                    for (int i = 0; i < _currWord.Length; i++) {
                        _grayLetters[i].Gray();
                        _grayLetters[i].Location = _dottedBoxes[i].Location + GetLetterOffset(_grayLetters[i]);
                        _grayLetters[i].ZIndex = OnPageZ;
                    }
					// The word is moved to the card's offscreen start so that the card and word
					// slide the 1000 ms into place together.
					_targetWord.Location = CardStartLoc + CardTextOffset;
                    _grayLetters.Visible = false;
                    _wordToSpell.Visible = false;
                    _targetWord.Visible = true;
                    StateManager.WaitFor(_cards[_wordNum - 1].SlideTo(CardPlacementLoc, 1000));
                    StateManager.WaitFor(_targetWord.SlideTo(CardPlacementLoc + CardTextOffset, 1000));
                    break;
                case 4:
                    PlayInstruction11();
                    // Dragging is switched on and each sticky records its current spot as
                    // BaseLocation, which SlideHome returns it to after a miss.
                    foreach (IGraphic g in _stickyNotes) {
                        g.Dragging.IsEnabled = true;
                        g.Vars["BaseLocation"] = g.Location;
                    }
                    break;
                case 5:
                    // Modelling plays instruction1 then the word, plus the translated word when
                    // that list exists.
                    AudioSequence wordModeling = new AudioSequence(_instruction1, _words[_wordNum - 1]);
                    if (Student.L1 != Language.English && !IsSpanishProduct()) {
                        wordModeling.Audios.Add(_translatedWords[_wordNum - 1]);
                    }
                    StateManager.WaitFor(AudioManager.Play(wordModeling));
                    break;
                case 6:
                    // The card and word are hidden, and the stickies appear. The letters start in
                    // a row at x=400 level with the word, then fly to their stickies.
                    _cards[_wordNum - 1].Visible = false;
                    foreach (IGraphic g in _stickyNotes) {
                        g.Visible = true;
                    }
                    _targetWord.Visible = false;
                    // Move the letters to the stickies
                    _wordToSpell.Visible = true;
                    _wordToSpell.Location = new Point(400, _targetWord.Y);
                    _wordToSpell.ZIndex = OverPageZ;
                    WaitForStickiesToMove();
                    break;
                case 7:
                    StateManager.WaitFor(Delay(800));
                    break;
                case 8:
                    // EnableStickies attaches each letter to its sticky, fills the letter and
                    // placement maps, and hooks the drag handlers.
                    EnableStickies();
                    break;
                case 9:
                    EnableUserInput(15000);
                    break;
                case 10:
                    // This instruction is not waited on. After it the state idles in its default
                    // case until a sticky drop changes state.
                    AudioManager.PlayInstruction(new AudioSequence(_instruction2, _words[_wordNum - 1]));
                    break;
				default:
				    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region State 3: Guided Match Sound to Written Letter
        [State(PlacementState)]
        public void State3() {
            switch (StateManager.Interaction) {
                case 0:
                    // The arrow exists only after a forced placement, so it is hidden when
                    // present.
                    if (_arrow != null) {
                        _arrow.Visible = false;
                    }
                    // Re-enable the stickies that are not placed yet
                    foreach (IGraphic g in _stickyNotes) {
                        if (!_stickyPlaced[g]) {
                            g.Enable();
                            g.Ungray();
                        }
                    }
                    break;
				default:
					StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region State 4: Correct Placement
        /// <summary>
        /// Each correct drop lands here. For "the", the third correct drop makes _numCorrect 3,
        /// which is at least 3, so the word finishes. Earlier drops return to PlacementState, which
        /// re-enables the unplaced stickies.
        /// </summary>
        [State(CorrectPlacementState)]
        public void State4() {
            switch (StateManager.Interaction) {
                case 0:
                    _numCorrect++;
                    AudioManager.PlaySfx(_correctSfx, 0.5f);
                    break;
                case 1:
                    StateManager.GoToState(_numCorrect >= _currWord.Length ? FinishWordState : PlacementState);
                    break;
				default:
					StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region State 5: Incorrect Placement
        /// <summary>
        /// The drop handler has already sent the sticky home. This state only plays the sound and
        /// then idles until the next drop.
        /// </summary>
        [State(IncorrectPlacementState)]
        public void State5() {
            switch (StateManager.Interaction) {
                case 0:
                    AudioManager.PlaySfx("incorrectSfx");
                    break;
				default:
					StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region State 6: Forced Incorrect Placement
        [State(ForcedPlacementState)]
        public void State6() {
            switch (StateManager.Interaction) {
                case 0:
                    // Input stays off while the arrow demonstrates. The arrow graphic is created
                    // on the first forced placement only.
                    DisableUserInput(true);
                    if (_arrow == null) {
                        _arrow = InitializeGraphic("arrow");
                    }
                    break;
                case 1:
                    // Gray out remainder
                    foreach (IGraphic g in _stickyNotes) {
                        // Every other unplaced sticky is grayed, so only the wrongly dropped one
                        // stands out while it flashes.
                        if (g != _grabbedSticky && !_stickyPlaced[g]) {
                            g.Gray();
                        }
                    }
                    _grabbedSticky.StartFlashing();
                    // The arrow waits for the wrong sticky to finish sliding home, so that its
                    // start point is the sticky's base location.
                    StateManager.WaitFor(_slideWait);
                    _arrow.Visible = true;
                    _arrow.Opacity = 0;
                    break;
                case 2:
                    _arrow.ZIndex = ArrowZ;
                    // The arrow starts at the sticky's home position, because interaction 1 waited
                    // for the slide home to finish.
                    _arrow.Location = _grabbedSticky.Location + ArrowOffset;
                    StateManager.WaitFor(_arrow.FadeIn(1000));
                    break;
                case 3:
                    Point target = SpriteConstants.OffscreenLocation;
                    // Boxes are scanned in left-to-right order, so with a repeated letter the
                    // arrow points at the leftmost uncovered match.
                    foreach (IGraphic g in _dottedBoxes) {
                        // The arrow targets the first uncovered box holding the grabbed sticky's
                        // letter. If none is found, it aims at the offscreen location.
                        if ((_spriteLetter[g] == _spriteLetter[_grabbedSticky])
                            && (!_boxCovered[g])) {
                            target = g.Location;
                            break;
                        }
                    }
                    // The arrow ends at the same offset from the box that it had from the sticky.
                    StateManager.WaitFor(_arrow.SlideTo(target + ArrowOffset, 1000));
                    break;
                case 4:
                    _arrow.FadeOut(1000);
                    _grabbedSticky.StopFlashing();
                    EnableUserInput(15000);

                    foreach (IGraphic sticky in _stickyNotes) {
                        sticky.Disable();
                    }
                    // Every sticky except the one that was dropped wrongly is disabled. The child
                    // must place that one before anything else.
                    _grabbedSticky.Enable();
                    break;
				default:
					StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region State 7: Finish Word
        /// <summary>
        /// Finishing a word: the stickies and boxes fade, the gray letters turn black and slide
        /// together, the card fades back in behind them, and a reward, instruction5 and the word
        /// are played. Stickies and boxes are then disposed.
        /// </summary>
        [State(FinishWordState)]
        public void State7() {
            switch (StateManager.Interaction) {
                case 0:
                    // Any instruction still playing from spelling is cut off before the sounds are
                    // loaded.
                    AudioManager.InterruptAudioSequence();
                    if (_instruction5 == null) {
                        InitializeInstruct5();
                    }
                    if (_letterSlideSfx == null) {
                        _letterSlideSfx = InitializeAudio("letterSlide", AudioType.Sfx);
                    }
                    break;
                case 1:
                    _wordToSpell.Visible = false;
                    // The gray letters are ungrayed and raised above the page so they stay visible
                    // while the stickies and boxes fade out.
                    for (int i = 0; i < _currWord.Length; i++) {
                        _grayLetters[i].Ungray();
                        _grayLetters[i].ZIndex = OverPageZ;
                    }
                    foreach (IGraphic g in _stickyNotes) {
                        // A wait is registered for each fade and for the 750 ms delay, so the next
                        // step starts after all of them.
                        StateManager.WaitFor(g.FadeOut(1000));
                    }
                    foreach (IGraphic g in _dottedBoxes) {
                        StateManager.WaitFor(g.FadeOut(1000));
                    }

                    StateManager.WaitFor(Delay(750));
                    break;
                case 2:
                    // The card fades in from zero opacity. The word's fade is not waited on, but
                    // the letter slide and its sound are.
                    _cards[_wordNum - 1].Visible = true;
                    _cards[_wordNum - 1].Opacity = 0;
                    StateManager.WaitFor(_cards[_wordNum - 1].FadeIn(1000));
                    _targetWord.Visible = true;
                    _targetWord.Opacity = 0;
                    _targetWord.FadeIn(1000);
                    StateManager.WaitFor(AudioManager.Play(_letterSlideSfx));
                    StateManager.WaitFor(_grayLetters.SlideAllLettersHome(1000));
                    break;
                case 3:
                    // The reward list is rebuilt on every word.
                    InitializeRewardAudios();
                    break;
                case 4:
                    // Next(0, 3) yields 0 to 2, which matches the three reward audios loaded by
                    // InitializeRewardAudios.
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_rewards[RandomFactory.Next(0, 3)], _instruction5, _words[_wordNum - 1])));
                    break;
                case 5:
                    // The stickies and boxes for this word are disposed here. The next word gets
                    // new ones from SetUpRandomStickies and SetUpBoxes.
                    CleanupStickiesAndBoxes();
                    StateManager.GoToState(SayWordState);
                    break;
				default:
				    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region State 8: Say Word
        /// <summary>
        /// The say-word step shows the card word and the record and stop buttons. It prompts the
        /// child and then waits for the record button.
        /// </summary>
        [State(SayWordState)]
        public void State8() {
            switch (StateManager.Interaction) {
                case 0:
                    DisableUserInput(true);
                    _grayLetters.Visible = false;
                    _targetWord.Visible = true;

                    // The button graphics and their handlers are built only when _recordNormal is
                    // still null. Later words reuse them.
                    if (_recordNormal == null) {
                        InitializeRecordingInstructions();
                        _recordNormal = InitializeGraphic("record_normal");
                        _recordDim = InitializeGraphic("record_dim");
                        _recordHi = InitializeGraphic("record_hi");
                        _recordOn = InitializeGraphic("record_on");
                        _stopNormal = InitializeGraphic("stop_normal");
                        _stopDim = InitializeGraphic("stop_dim");
                        _stopHi = InitializeGraphic("stop_hi");
                        _recordNormal.ZIndex = OverPageZ;
                        _stopNormal.ZIndex = OverPageZ;
                        _recordOn.ZIndex = OverPageZ;

                        _recordNormal.HighlightSprite = InitializeGraphic("record_hi");
                        _recordNormal.GraySprite = InitializeGraphic("record_dim");

                        _stopNormal.HighlightSprite = InitializeGraphic("stop_hi");
                        _stopNormal.GraySprite = InitializeGraphic("stop_dim");

                        _recordNormal.Location = new Point(200, 300);
                        _recordOn.Location = new Point(200, 300);
                        _stopNormal.Location = new Point(500, 300);

                        // These handlers are attached once, so each press produces one state
                        // change.
                        _recordNormal.Pressed += RecordBtnPressed;
                        _stopNormal.Pressed += StopBtnPressed;
                    }
                    break;
                case 1:
                    _recordNormal.Visible = true;
                    _recordOn.Visible = false;
                    _stopNormal.Visible = true;
                    // The stop button stays gray until recording actually starts.
                    _stopNormal.Gray();
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_instruction22));
                    break;
                case 3:
                    // PlayRecordAudio starts with instruction8, whose start and stop events make
                    // the record button flash and stop.
                    PlayRecordAudio();
                    _recordNormal.Enable();
                    break;
                case 4:
                    EnableUserInput(15000);
                    break;
				default:
				    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region State 9: Recording
        /// <summary>
        /// Recording swaps the record button for its on-state graphic, activates stop, and starts
        /// recording under the word's name.
        /// </summary>
        [State(RecordingState)]
        public void State9() {
            switch (StateManager.Interaction) {
                case 0: 
                    NavBar.LegacyHide(false);
                    _recordNormal.StopFlashing();
                    // The first letter's flash state stands for all letters, because they are
                    // started and stopped together.
                    if (_grayLetters[0].IsFlashing) {
                        // Every letter of the current word is stopped together.
                        for (int i = 0; i < _currWord.Length; i++) {
                            _grayLetters[i].StopFlashing();
                        }
                    }
                    AudioManager.InterruptAudio();
                    // The on graphic replaces the normal record button, and the stop button
                    // becomes active.
                    _recordOn.Visible = true;
                    _recordNormal.Disable();
                    _recordNormal.Visible = false;
                    _stopNormal.Enable();
                    _stopNormal.Ungray();
                    break;
                case 1:
                    // The name is set before Start so that State10 plays back the same recording.
                    SetRecordingName();
                    RecordingManager.Start(_recordingWordName);
                    // Recording stops itself after RECORDING_TIME_UPPER_BOUND ms unless the stop
                    // button is pressed first.
                    _recordingTimer = InitializeActivityTimer(RECORDING_TIME_UPPER_BOUND, delegate(object s, ActivityTimerEventArgs e) {
                                                                             StateManager.GoToState(PlaybackState);
                                                                         }, false);
                    _recordingTimer.Start();
                    break;
                default:
					StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region State 10: Playback
        /// <summary>
        /// Playback is reached either from the stop button or from the recording timer. It stops
        /// recording, grays both buttons, plays the recording, then says the word.
        /// </summary>
        [State(PlaybackState)]
        public virtual void State10() {
            switch (StateManager.Interaction) {
                case 0:
                    // Recording is stopped here, whichever path led to this state.
                    RecordingManager.Stop();
                    _recordOn.Visible = false;
                    _recordNormal.Visible = true;

                    _recordNormal.Gray();

                    _stopNormal.Disable();
                    _stopNormal.Gray();

                    _targetWord.Disable();
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_instruction21));
                    break;
                case 2:
                    // Playback uses the name the recording was started under.
                    StateManager.WaitFor(RecordingManager.PlayRecording(_recordingWordName));
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instruction24, _words[_wordNum - 1])));
                    break;
                case 4:
                    StateManager.GoToState(SentenceState);
                    break;
				default:
					StateManager.RepeatInteraction();
					break;
            }
        }
        #endregion

        #region State 11: Put Word in Sentence
        /// <summary>
        /// After a page turn the card and word drop onto the sentence page. The page, tapes, list
        /// and blank sentence are shown, and the word becomes draggable. The step then waits for
        /// WordDropped to find a hit.
        /// </summary>
        [State(SentenceState)]
        public void State11() {
            switch (StateManager.Interaction) {
                case 0:
                    // The page-turn video is shown and played, and the page contents are
                    // rearranged while it covers the screen.
                    _pageTurn.Visible = true;
                    StateManager.WaitFor(_pageTurn.Play());
                    break;
                case 1:
                    _stopNormal.Ungray();
                    _recordNormal.Ungray();
                    _stopNormal.Visible = false;
                    _recordNormal.Visible = false;

                    // The card is moved off the top of the screen while keeping its X. The target
                    // word is placed relative to it so both slide in together.
                    _cards[_wordNum - 1].Y = -200;
                    _targetWord.Location = _cards[_wordNum - 1].Location + CardTextOffset;
                    break;
                case 2:
					_pageTurn.Visible = false;
                    DisableUserInput(true);
                    // The sentence-page furniture and the number labels are built only for the
                    // first word and reused by later words.
                    if (_wordNum == 1) {
                        InitializeInstruct9And10();
                        _wordsLine = InitializeGraphic("words_line");
                        _tapeBottom = InitializeGraphic("tape_bottom");
                        _tapeTop = InitializeGraphic("tape_top");
                        _wordsLine.Location = new Point(550, 55);
                        _tapeTop.Location = new Point(50, 175);
                        _tapeBottom.Location = new Point(425, 475);

                        _wordsLine.ZIndex = OnPageZ;
                        _tapeBottom.ZIndex = OverPageZ;
                        _tapeTop.ZIndex = OverPageZ;

                        _sentenceText = InitializeText(string.Empty);
                        _sentenceText.FontSize = SentenceFontSize;
                        _sentenceText.Location = new Point(75, 490);
                        _sentenceText.ZIndex = OnPageZ;

                        _wordsTitle = InitializeText(WordListName, 24);
                        _wordsTitle.SetColor(130, 0, 0, 255);
                        _wordsTitle.ZIndex = OnPageZ;
                        _wordsTitle.Location = new Point(580, 60);

                        // One number label is made per dataset word, so later words only reveal
                        // labels that already exist.
                        for (int i = 0; i < _numOfWordsInDataset; i++) {
                            // The label text is built from the 1-based index.
                            IText num = InitializeText("" + (i + 1) + ".,");
                            num.SetHighlightColor(new Color(0, 0, 0, 0));
                            num.FontSize = SentenceFontSize;
                            // Each number is right-aligned to its list slot by shifting it left by
                            // its own width.
                            num.Location = MyWordLocs[i].AddX(-(int) num.Width);
                            num.ZIndex = OverPageZ;
                            num.Visible = false;
                            _myWordNumbers.Add(num);
                        }
                    }

                    // One page graphic is appended per word, so page n sits at index n-1.
                    _pages.Add(InitializeGraphic("page" + _wordNum));
                    _pages[_wordNum - 1].ZIndex = OnPageZ;

                    FindSentence();

                    // The blank sentence is a new text for every word. The complete sentence is
                    // stored in its Vars for SubInDroppedText to swap in.
                    _blankSentence = InitializeText(_sentenceWBlank);
                    _blankSentence.Vars["FilledSentence"] = _sentence;
                    _blankSentence.FontSize = SentenceFontSize;
                    _blankSentence.Location = new Point(100, 490);
                    _blankSentence.ZIndex = OnPageZ;
                    _blankSentence.WordWrap = false;
                    _blankSentence.Width = 650;
                    // The sentence is kept on one line and fitted to 650 px.
                    _blankSentence.FitTextToWidth(650);

                    foreach (IText num in _myWordNumbers) {
                        num.HighlightText(",", 1, true, false, true);
                        num.Visible = true;
                    }

                    // When the slide ends, OnTargetWordMoveCompleted snaps the word to its exact
                    // spot and records it as the drag home.
                    _targetWord.MoveCompleted += OnTargetWordMoveCompleted;
                    StateManager.WaitFor(_cards[_wordNum - 1].SlideTo(CardSentenceLoc, 1000));
                    StateManager.WaitFor(_targetWord.SlideTo(CardSentenceLoc + CardTextOffset, 1000));
                    break;
                case 3:
                    // The first underscore's offset within the blank sentence is stored here.
                    _blankLoc = _blankSentence.ConvertPositionToLocation(_blankSentence.GetText().IndexOf('_'));
                    _wordsTitle.Visible = true;
                    foreach (IText text in _myWords) {
                        text.Visible = true;
                    }
                    _wordsLine.Visible = true;
                    _tapeBottom.Visible = true;
                    _tapeTop.Visible = true;

                    // The page is placed, scaled and tilted 4 degrees. The tapes are then
                    // reparented to the page and repositioned.
                    _pages[_wordNum - 1].Location = new Point(85, 210);
                    ResizePage();
                    _pages[_wordNum - 1].Visible = true;
                    _pages[_wordNum - 1].Rotate(-4, true, Axis.Z);
                    _tapeBottom.ChangeParentTo(_pages[_wordNum - 1], false);
                    _tapeTop.ChangeParentTo(_pages[_wordNum - 1], false);
                    _tapeBottom.Location = new Point(300, 230);
                    _tapeTop.Location = new Point(-40, -40);

                    // Dragging and the grab, move and drop handlers are attached for this word's
                    // sentence step.
                    _targetWord.Dragging.IsEnabled = true;
                    _targetWord.Vars["BaseLocation"] = _targetWord.Location;
                    _targetWord.PressEnded += WordDropped;
                    _targetWord.PressMoved += WordMoved;
                    _targetWord.PressBegan += WordGrabbed;
                    _targetWord.Enable();
                    break;
                case 4:
                    _pages[_wordNum - 1].Visible = true;
                    // The blank becomes the flashing text. AudioManager_AudioStarted starts the
                    // flash when instruction10 begins, and the stopped handler ends it in this
                    // state.
                    string blank = FindWordBlank();
                    _flashText = blank;
                    AudioManager.PlayInstruction(new AudioSequence(_instruction9, _words[_wordNum - 1], _instruction10));
                    break;
                case 5:
                    EnableUserInput(15000);
                    break;
				default:
					StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region State 12: Check Sentence
        /// <summary>
        /// Once the word is in the sentence, the page is read with cue-driven highlighting and the
        /// word is stressed. A copy of the word shrinks into the notebook list. The activity then
        /// turns the page to the next word or moves to review after the last one.
        /// </summary>
        [State(MyWordsState)]
        public void State12() {
            switch (StateManager.Interaction) {
                case 0:
                    AudioManager.InterruptAudioSequence();
                    // Flashing of the blank is stopped before the word is flashed instead.
                    StopFlashingWord();
                    break;
                case 1:
                    InitializeAudios11And23();
                    _targetWord.Disable();
                    // The grab and drop handlers are removed so the word can no longer be dragged
                    // out of the sentence.
                    _targetWord.PressBegan -= WordGrabbed;
                    _targetWord.PressEnded -= WordDropped;
                    // The page narration is loaded with its cue handler and stored at index
                    // _wordNum-1.
                    IAudio pageAudio = InitializeAudio("page" + _wordNum);
                    pageAudio.CuePointReached += AudioManagerCuePointReached;
                    _pageAudios.Add(pageAudio);
                    // The word now flashes in the filled sentence while the correct sound plays.
                    _flashText = _currWord;
                    StartFlashingWord();
                    StateManager.WaitFor(AudioManager.Play(_correctSfx));
                    break;
                case 2:
                    NavBar.LegacyHide(false);
                    // The cue search starts again from the beginning of the sentence for the page
                    // narration.
                    _highlightIndex = 0;
                    StopFlashingWord();
                    StateManager.WaitFor(AudioManager.Play(_pageAudios[_wordNum - 1]));
                    break;
                case 3:
                    WaitForAMoment();
                    break;
                case 4:
                    _blankSentence.Unhighlight();
                    StartFlashingWord();
                    // The word is highlighted inside the sentence while its audio plays.
                    _blankSentence.HighlightText(_targetWord.GetText(), 1, true, true, true);
                    StateManager.WaitFor(AudioManager.Play(_words[_wordNum - 1]));
                    break;
                case 5:
                    // Add a word to the list of words in the notebook
                    _blankSentence.UnHighlightText(_targetWord.GetText(), 1, true);
                    // The copy keeps the target word's text, size and alignment, and is turned
                    // black for the list.
                    IText copy = CloneText(_targetWord);
                    copy.SetColor(0, 0, 0, 255);
                    copy.FontSize = _targetWord.FontSize;
                    // The copy starts where the word sits in the filled sentence. The search is
                    // case-insensitive, because capitalisation may have changed the word's first
                    // letter.
                    Point location = _blankSentence.ConvertPositionToLocation(_blankSentence.GetText().ToLower().IndexOf(copy.GetText().ToLower(), StringComparison.Ordinal));
                    copy.Location = _blankSentence.Location + location;
                    copy.SetHighlightColor(_highlightColor);
                    // The copy joins the notebook list at index _wordNum-1, matching MyWordLocs
                    // and the later review lookups.
                    _myWords.Add(copy);

                    StateManager.WaitFor(Delay(1000));
                    break;
                case 6:
                    StopFlashingWord();

                    IText newWord = _myWords.Last();
                    newWord.Visible = true;
                    _blankSentence.Visible = false;
                    IText dummyText = InitializeText(newWord.GetText(), SentenceFontSize);
                    // The scale factor is the ratio of the sentence-size height to the current
                    // height, so the word shrinks to list size while it slides.
                    StateManager.WaitFor(newWord.ScaleTo(dummyText.Height / newWord.Height, 1000, EaseType.In));
                    // The temporary text only provided a height and is disposed once the scale is
                    // set.
                    dummyText.Dispose();
                    // OnWordMoveCompleted pins the word exactly on its slot and unhooks itself.
                    newWord.MoveCompleted += OnWordMoveCompleted;
                    StateManager.WaitFor(newWord.SlideTo(MyWordLocs[_wordNum - 1], 2000));
                    StateManager.WaitFor(AudioManager.Play(_instruction23));
                    break;
                case 7:
                    _pageTurn.Visible = true;
                    StateManager.WaitFor(_pageTurn.Play());
                    break;
                case 8:
                    _pageTurn.Visible = false;
                    // The word's font size is restored, because WordGrabbed changed it to the
                    // sentence size.
                    _targetWord.FontSize = WordFontSize;
                    foreach (IText myWord in _myWords) {
                        myWord.Visible = false;
                    }
                    _wordsLine.Visible = false;
                    _tapeBottom.Visible = false;
                    _tapeBottom.ChangeParentTo(null, false);
                    _tapeTop.Visible = false;
                    _tapeTop.ChangeParentTo(null, false);
                    _cards[_wordNum - 1].Visible = false;
                    _wordsTitle.Visible = false;
                    _myWordNumbers.ForEach(num => num.Visible = false);
                    // Each word's page is disposed once its sentence step ends.
                    _pages[_wordNum - 1].Dispose();

                    // The recording and page assets are disposed only after the last word, because
                    // each word reuses them.
                    if (_wordNum >= _numOfWordsInDataset) {
                        _pageTurn.Dispose();
                        _wordsLine.Dispose();
                        _tapeBottom.Dispose();
                        _tapeTop.Dispose();
                        _recordNormal.Dispose();
                        _recordDim.Dispose();
                        _recordHi.Dispose();
                        _recordOn.Dispose();
                        _stopNormal.Dispose();
                        _stopDim.Dispose();
                        _stopHi.Dispose();

                        StateManager.GoToState(ReviewState);
                    }
                    else {
                        // Later words resume State2 at interaction 3, skipping the one-time
                        // notebook and card setup.
                        StateManager.GoToState(WordModelingState, WordStartInt);
                    }
                    break;
                default:
					StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region State 13: Review Words (Match Word and Card)
        /// <summary>
        /// Review: the list words are restored to full size and the notebook slides up. Each word
        /// is then placed on a card in a shuffled layout, and the child is asked for the words in a
        /// second shuffled order. Each correct card is filed in the notebook.
        /// </summary>
        [State(ReviewState)]
        public void State13() {
            switch (StateManager.Interaction) {
                case 0:
                    DisableUserInput(true);
                    InitializeInstruct13And14();
                    foreach (IText word in _myWords) {
                        // This returns the list words to full scale before they are reparented
                        // onto the review cards.
                        StateManager.WaitFor(word.ScaleTo(1, 1, EaseType.In));
                    }

                    // The notebook slides up 310 px. State16 later moves the cards down by the
                    // same amount so they follow it back.
                    StateManager.WaitFor(_notebookOpen.SlideTo(NotebookSlide, 1000));
                    break;
                case 1:
                    // For three words the list starts as [0,1,2]. The first shuffle decides which
                    // word goes on which card.
                    _choices = new List<int>();
                    for (int i = 0; i < _numOfWordsInDataset; i++) {
                        _choices.Add(i);
                    }
                    _choices.Shuffle(RandomFactory);
                    for (int i = 0; i < _numOfWordsInDataset; i++) {
                        // Review reuses _stickyPlaced to mark cards already filed in the notebook.
                        _stickyPlaced.Add(_cards[i], false);
                        // Card i stays in fixed slot i, while the word on it is
                        // _myWords[_choices[i]], so the card colours no longer follow word order.
                        IGraphic card = _cards[i];
                        card.Visible = true;
                        card.Location = ReviewCardLocs[i];
                        IText word = _myWords[_choices[i]];
                        SetFontSize(word);
                        word.SetColor(Colors.Black);
                        word.Width = 255;
                        word.TextAlignment = QuaviTix.TextAlignment.Center;
                        // The word is parented to the card and given the card-relative offset, so
                        // it moves with the card when dragged.
                        word.ChangeParentTo(card, false);
                        word.Location = CardTextOffset;
                        word.Visible = true;
                        // Card numbers are 1-based word numbers, matching _wordNum as set from
                        // _choices in interaction 2.
                        _cardWordNum.Add(card, _choices[i] + 1);

                        card.Dragging.IsEnabled = true;
                        card.Vars["BaseLocation"] = card.Location;
                        // Each card becomes draggable and reports its drop to NoteCardDropped.
                        // BaseLocation lets a missed drop slide it back.
                        card.PressEnded += NoteCardDropped;
                        card.Enable();
                    }
                    // Longer words are layered lower, so shorter cards draw on top of longer ones.
                    // Each card shares the ZIndex of its word.
                    List<IText> orderedWords = _myWords.OrderByDescending(word => word.GetText().Length).ToList();
                    // With ZIndex values from OverPageZ upwards, the longest word is at the bottom
                    // and the shortest at the top.
                    for (int i = 0; i < orderedWords.Count(); i++) {
                        orderedWords[i].ZIndex = OverPageZ + i;
                        orderedWords[i].ParentSprite.ZIndex = OverPageZ + i;
                    }
                    // The second shuffle sets the order in which words are asked. It is
                    // independent of the card layout produced by the first shuffle.
                    _choices.Shuffle(RandomFactory);
                    break;
                case 2:

                    DisableUserInput(true);
                    // The next word is taken from the front. For [2,0,1], _wordNum becomes 3 and
                    // the list is left as [0,1].
                    _wordNum = _choices.First() + 1;
                    _choices.RemoveAt(0);

                    // The full prompt including instruction14 is registered as the last
                    // instruction, while only its first two parts are played now. Interaction 3
                    // plays instruction14 separately.
                    AudioManager.SetLastInstruction(new AudioSequence(_instruction13, _words[_wordNum - 1], _instruction14));
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instruction13, _words[_wordNum - 1])));
                    break;
                case 3:
                    // instruction14 is not waited on. Its start makes the notebook flash and its
                    // end stops it.
                    AudioManager.Play(_instruction14);
                    EnableUserInput(15000);
                    break;
				default:
					StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region State 14: Correct Review Word
        /// <summary>
        /// A correct card is marked filed, the other cards are restored, a reward plays, and the
        /// card slides to its notebook spot. The word is said, then the next word is asked or
        /// stickers begin.
        /// </summary>
        [State(CorrectReviewState)]
        public void State14() {
            switch (StateManager.Interaction) {
                case 0:
                    DisableUserInput(true);
                    // Marking the card filed first keeps the loop below from re-enabling it.
                    _stickyPlaced[_selectedGraphic] = true;
                    for (int i = 0; i < _numOfWordsInDataset; i++) {
                        // Filed cards stay disabled, while every card is ungrayed after an
                        // incorrect attempt.
                        if (!_stickyPlaced[_cards[i]]) {
                            _cards[i].Enable();
                        }
                        _cards[i].Ungray();
                    }

                    _selectedGraphic.Disable();
                    _selectedGraphic.ZIndex = OverPageZ;
                    PlayRandomRewardAudio();
                    // The filing spot is chosen by word number, not by card slot.
                    StateManager.WaitFor(_selectedGraphic.SlideTo(NotebookCardLocs[_wordNum - 1], 1000));
                    break;
                case 1:
                    // The list word flashes during this audio through AudioManager_AudioStarted's
                    // CorrectReviewState branch.
                    StateManager.WaitFor(AudioManager.Play(_words[_wordNum - 1]));
                    break;
                case 2:
                    // Words remain while _choices is non-empty, and review resumes at interaction
                    // 2 for the next one.
                    if (_choices.Count > 0) {
                        StateManager.GoToState(ReviewState, ReviewStartInt);
                    }
                    else {
                        StateManager.GoToState(StickerState);
                    }
                    break;
				default:
					StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region State 15: Incorrect Review Word
        /// <summary>
        /// A wrong card drop lands here: the other wrong unfiled cards are grayed, and the prompt
        /// is repeated with the word.
        /// </summary>
        [State(IncorrectReviewState)]
        public void State15() {
            switch (StateManager.Interaction) {
                case 0:
                    DisableUserInput(true);
                    if (_instruction4 == null) {
                        InitializeInstruct4();
                    }
                    break;
                case 1:
                    for (int i = 0; i < _numOfWordsInDataset; i++) {
                        // Only wrong cards that are not yet filed are grayed. State14 re-enables
                        // unfiled cards and ungrays every card.
                        if (_cardWordNum[_cards[i]] != _wordNum
                            && !_stickyPlaced[_cards[i]]) {
                            _cards[i].Disable();
                            _cards[i].Gray();
                        }
                    }
                    // The sound waits at half volume before the prompt replays.
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, 0.5f));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruction4, _words[_wordNum - 1])));
                    break;
                case 3:
                    EnableUserInput(15000);
                    break;
				default:
					StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region State 16: Sticker Time
        /// <summary>
        /// Stickers: the biome's background, sheet and six stickers are loaded, and saved
        /// placements are restored. The notebook and cards slide back down, and the sheet and
        /// unplaced stickers rise from below.
        /// </summary>
        [State(StickerState)]
        public void State16() {
            switch (StateManager.Interaction) {
                case 0:
                    DisableUserInput(true);
                    // Asset names are built from the biome name in lower case, for the background,
                    // the sheet and each sticker.
                    _stickerBackground = InitializeGraphic("sticker_background_" + _savedBiome.ToString().ToLower());
                    
                    InitializeInstruct15And16And19();
                    InitializeStickerRewardAudios();
                    _stickersheet = InitializeGraphic("stickersheet_" + _savedBiome.ToString().ToLower());
                    _stickersheet.Location = StickersheetStart;
                    _stickersheet.ZIndex = OverPageZ;
                    // Stickers 1 to 6 are loaded and all start parked at the sheet start below the
                    // screen.
                    for (int num = 1; num <= StickerCount; num++) {
                        _stickers.Add(InitializeGraphic("sticker_" + _savedBiome.ToString().ToLower() + "_" + num, null, true));
                        IGraphic sticker = _stickers[num - 1];
                        sticker.Location = StickersheetStart;
                        sticker.ZIndex = OverPageZ;
                        sticker.Enable();
                    }

                    // Saved locations are stored on-notebook. Adding PlacedStickersStart (0,-700)
                    // parks placed stickers above the screen so they can slide down with the
                    // notebook later. A saved point of (300,400) starts at (300,-300).
                    for (int i = 0; i < _savedStickerLocs.Count; i++) {
                        // Entry i of the saved locations pairs with placed flag i. Unplaced
                        // stickers stay parked.
                        Point loc = _savedStickerLocs[i];
                        if (_savedPlacedStickers[i]) {
                            _stickers[i].Location = loc.Add(PlacedStickersStart);
                        }
                    }
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_instruction16));
                    break;
                case 2:
                    // The six existing stickers are appended to _stickers again, which leaves the
                    // list holding 12 entries. Loops elsewhere index only the first StickerCount,
                    // so the duplicates are never visited by index.
                    for (int num = 1; num <= 6; num++) {
                        // Each of the six stickers gets dragging and the grab, first-drop, drop
                        // and move handlers.
                        IGraphic sticker = _stickers[num - 1];
                        sticker.Dragging.IsEnabled = true;
                        sticker.PressBegan += StickerGrabbed;
                        sticker.PressEnded += FirstStickerDropped;
                        sticker.PressEnded += StickerDropped;
                        sticker.PressMoved += StickerPressMoved;
                        sticker.Vars["IsDragging"] = false;
                        _stickers.Add(sticker);
                    }
                    // The sticker background is drawn just above the notebook, and placed stickers
                    // share that layer.
                    _stickerBackground.ZIndex = NotebookZ + 1;
                    _stickerBackground.Enable();
                    _stickerBackground.Location = BackgroundStart;

                    StateManager.WaitFor(_notebookOpen.SlideTo(Origin, 1000));

                    for (int i = 0; i < _numOfWordsInDataset; i++) {
                        IGraphic card = _cards[i];
                        // Subtracting NotebookSlide (0,-310) moves each card down 310 px, in step
                        // with the notebook returning to the origin.
                        StateManager.WaitFor(card.SlideTo(card.Location.Subtract(NotebookSlide), 1000));
                    }
                    StateManager.WaitFor(_stickerBackground.SlideTo(BackgroundOffset, 1000));
                    const int count = StickerCount;
                    for (int num = 1; num <= count; num++) {
                        IGraphic sticker = _stickers[num - 1];
                        if (_savedPlacedStickers[num - 1]) {
                            // This undoes the -700 offset applied in interaction 0, returning each
                            // placed sticker to its saved notebook position. Its BaseLocation is
                            // set there so that SlideHome returns it to the same place.
                            Point locationOnNotebook = sticker.Location.Subtract(PlacedStickersStart);
                            sticker.ZIndex = NotebookZ + 1;
                            sticker.Disable();
                            _stickers[num - 1].Vars["BaseLocation"] = locationOnNotebook;
                            StateManager.WaitFor(sticker.SlideTo(locationOnNotebook, 1000));
                        }
                    }
                    // Nothing is over the background yet, so a drop before any move slides the
                    // sticker home.
                    _onStickerBg = false;
                    // The sheet and any unplaced stickers slide up to their positions for this
                    // biome.
                    SlideStickersAndSheet();
                    break;
                case 3:
                    EnableUserInput(15000);
                    AudioManager.PlayInstruction(_instruction15);
                    break;
				default:
					StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region State 17: Arrange Stickers
        /// <summary>
        /// Arranging: after the first sticker drop, stickers may be moved freely until the timer or
        /// Let's Go leads to the conclusion.
        /// </summary>
        [State(PlaceStickerState)]
        public virtual void State17() {
            switch (StateManager.Interaction) {
                case 0:
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false, false);
                    AudioManager.PlayInstruction(_instruction19);
                    // The timer is created here and started in the next interaction. When it
                    // fires, the activity goes to ConclusionState.
                    _stickerArrangementTimer = InitializeActivityTimer(_stickerArrangeTime, delegate(object s, ActivityTimerEventArgs e) {
                        StateManager.GoToState(ConclusionState);

                    }, false);
                    break;
                case 1:
                    _stickerArrangementTimer.Start();
                    break;
				default:
					StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region State 18: Conclusion
        /// <summary>
        /// The conclusion saves sticker progress first. It then plays the sticker reward, adding
        /// instruction17 unless Let's Go was pressed, and either leaves or waits for input.
        /// </summary>
        [State(ConclusionState)]
        public virtual void State18() {
            switch (StateManager.Interaction) {
                case 0:
                    DisableUserInput(true);
                    _instruction17 = InitializeAudio("instruction17");

                    // Sticker locations are saved before any audio, so they are stored even if the
                    // session ends during the reward.
                    SaveStickerLocations();
                    
                    break;
                case 1:
                    AudioSequence sound = new AudioSequence(_stickerReward);
                    // When the child pressed Let's Go, the extra prompt is skipped and the
                    // activity leaves straight after the reward audio.
                    if (!_letsGoClicked) {
                        sound.Audios.Add(_instruction17);
                        NavBar.LegacyShow(false, false);
                    }
                    StateManager.WaitFor(AudioManager.Play(sound));
                    break;
                case 2:
                    if (_letsGoClicked) {
                        LetsGo();
                    } else {
                        EnableUserInput(15000);
                    }
                    break;
				default:
					StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Range(1, 3) yields 1 to 3, giving "reward1" to "reward3". The list is replaced on each
        /// call.
        /// </summary>
        protected virtual void InitializeRewardAudios() {
            _rewards = Enumerable.Range(1, 3).Select(num => InitializeAudio("reward" + num)).ToList();
        }

        /// <summary>
        /// All recording-step audios are loaded together, the first time State8 builds its buttons.
        /// </summary>
        protected virtual void InitializeRecordingInstructions() {
            _instruction22 = InitializeAudio("instruction22");
            _instruction8 = InitializeAudio("instruction8");
            _instruction18 = InitializeAudio("instruction18");
            _instruction21 = InitializeAudio("instruction21");
            _instruction24 = InitializeAudio("instruction24");
        }

        protected virtual void InitializeInstruct9And10() {
            _instruction9 = InitializeAudio("instruction9");
            _instruction10 = InitializeAudio("instruction10");
        }

        protected virtual void InitializeInstruct13And14() {
            _instruction13 = InitializeAudio("instruction13");
            _instruction14 = InitializeAudio("instruction14");
        }

        protected virtual void InitializeInstruct4() {
            _instruction4 = InitializeAudio("instruction4");
        }

        protected virtual void InitializeInstruct15And16And19() {
            _instruction15 = InitializeAudio("instruction15");
            _instruction16 = InitializeAudio("instruction16");
            _instruction19 = InitializeAudio("instruction19");
        }

        protected virtual void InitializeInstruct5() {
            _instruction5 = InitializeAudio("instruction5");
        }

        protected virtual void InitializeInstruct1And2() {
            _instruction1 = InitializeAudio("instruction1");
            _instruction2 = InitializeAudio("instruction2");
        }

        /// <summary>
        /// Empty here, so State12 interaction 3 passes straight on.
        /// </summary>
        protected virtual void WaitForAMoment() {
            
        }

        /// <summary>
        /// Review also uses this to set each list word's size on its card.
        /// </summary>
        protected virtual void SetFontSize(IText text) {
            text.FontSize = WordFontSize;
        }

        protected virtual void InitializeStickerRewardAudios() {
            string sticker = "sticker";
            // Next(1, 4) picks one of "sticker1" to "sticker3".
            sticker += RandomFactory.Next(1, 4);
            // The chosen clip becomes _stickerReward, played at the conclusion.
            _stickerReward = InitializeAudio(sticker);
        }

        protected virtual void PlayRandomRewardAudio() {
            // One of the three rewards loaded in State7, chosen at random and waited on.
            StateManager.WaitFor(AudioManager.Play(_rewards[RandomFactory.Next(0, 3)]));
        }

        protected virtual void PlayRecordAudio() {
            // Sequence: instruction8, the current word, instruction18.
            AudioSequence seq = new AudioSequence(_instruction8, _words[_wordNum - 1], _instruction18);
            AudioManager.PlayInstruction(seq);
        }

        protected virtual void InitializeAudios11And23() {
            // The null check means both audios load only on the first word's State12.
            if (_instruction11 == null) {
                _instruction11 = InitializeAudio("instruction11");
                _instruction23 = InitializeAudio("instruction23");
            }
        }

        protected virtual void PlayInstruction11() {
            // This instruction plays only from the second word on.
            if (_wordNum > 1) {
                StateManager.WaitFor(AudioManager.Play(_instruction11));
            }
        }

        protected virtual void WaitForStickiesToMove() {
            // Waits until every letter has reached its sticky.
            StateManager.WaitFor(MoveLettersToStickies());
        }
        protected virtual void EnableStickies() {
            List<IText> myCopies = new List<IText>();
            for (int i = 0; i < _stickyNotes.Count; i++) {
                IGraphic dottedBox = _dottedBoxes[i];
                IGraphic sticky = _stickyNotes[i];
                // Letter i is parented to sticky i and centred within it by GetLetterOffset.
                _wordToSpell[i].ChangeParentTo(_stickyNotes[i], false);
                _wordToSpell[i].Location = GetLetterOffset(_wordToSpell[i]);
                myCopies.Add(_wordToSpell[i]);
                _stickyIncorrect[sticky] = 0;
                // A sticky's letter is taken from the separable text at the same index. The sticky
                // list order matches letter order, and only the screen positions are shuffled.
                _spriteLetter[sticky] = _wordToSpell[i].GetText().First();
                _stickyPlaced[sticky] = false;
                // Add, not indexer, is used here. The box is new for each word, but the
                // dictionaries are never cleared, so they grow by one entry per box across words.
                _spriteLetter.Add(dottedBox, _currWord[i]);
                // Every box starts uncovered. A correct drop sets its flag.
                _boxCovered.Add(dottedBox, false);
                dottedBox.Visible = true;
                dottedBox.Enable();
                _grayLetters[i].Visible = true;
                _stickyNotes[i].Enable();
                // These handlers are added for each word's new stickies.
                _stickyNotes[i].PressBegan += StickyNoteGrabbed;
                _stickyNotes[i].PressEnded += StickyNoteDropped;
                _stickyNotes[i].PressMoved += StickyNotePressMoved;
            }
        }

        protected virtual void SetRecordingName() {
            // The same word always produces the same recording name, with the fixed prefix
            // followed by the word.
            _recordingWordName = "MSW_" + _currWord;
        }

        protected virtual void SlideStickersAndSheet() {
            // The sheet position depends on the biome. Only unplaced stickers move to their sheet
            // slots, because placed ones are already on the notebook.
            StateManager.WaitFor(_stickersheet.SlideTo(_dataProvider.GetLocationForStickerSheet(_savedBiome), 1000));
            for (int num = 1; num <= StickerCount; num++) {
                IGraphic sticker = _stickers[num - 1];
                if (!_savedPlacedStickers[num - 1]) {
                    StateManager.WaitFor(sticker.SlideTo(_dataProvider.GetLocationForSticker(_savedBiome, num), 1000));
                }
            }
        }

        protected virtual void ResizePage() {
            // The page is scaled to 55% of its size.
            _pages[_wordNum - 1].Resize(.55, true);
        }

        protected virtual bool IsSpanishProduct() {
            // Always false here, so translated audio depends only on the learner's first language.
            return false;
        }

        protected virtual void FindSentence() {
            // The flag selects the form: false gives the complete sentence, and true gives the
            // version with the underscore blank.
            _sentence = _dataProvider.GetSentence(_wordNum, false);
            _sentenceWBlank = _dataProvider.GetSentence(_wordNum, true);
        }

        protected virtual string FindWordBlank() {
            // The blank for this word becomes _flashText in State11.
            return _dataProvider.GetWordBlank(_dataProvider.GetSightWord(_wordNum));
        }

        protected virtual void FindNumWordsInDataset() {
            // This count bounds every per-word loop and the number labels.
            _numOfWordsInDataset = _dataProvider.GetNumWords();
        }

        protected virtual void GetCurrentWord() {
            // _wordNum is 1-based when this is called.
            _currWord = _dataProvider.GetSightWord(_wordNum);
        }

        protected virtual void InitializeCards() {
            // One card is made per dataset word, up to the five card colours. The same count
            // bounds MyWordLocs, ReviewCardLocs and NotebookCardLocs.
            _cards = _cardNames.Take(_dataProvider.GetNumWords()).Select(card => InitializeGraphic(card)).ToList();
        }

        protected virtual void SaveStickerLocations() {
            List<Point> locationList = new List<Point>();
            // Positions are taken in sticker order, so when read back entry i still matches placed
            // flag i.
            for (int num = 1; num <= StickerCount; num++) {
                IGraphic sticker = _stickers[num - 1];
                sticker.Disable();
                locationList.Add(sticker.Location);
            }
            // When every sticker has been placed, the sheet counts as complete. Saved locations
            // are emptied, all six flags are reset, and the biome advances, wrapping from Space
            // back to City, so the next session opens a fresh sheet.
            if (_savedPlacedStickers.All(placed => placed)) {
                // A full sheet saves no positions. State16 then loops over zero saved locations
                // and leaves all stickers parked.
                locationList = new List<Point>(StickerCount);
                _savedPlacedStickers = new List<bool> { false, false, false, false, false, false };
                if (_savedBiome == Biome.Space) {
                    _savedBiome = Biome.City;
                }
                else {
                    // This relies on the Biome enum values being consecutive up to Space. The
                    // increment moves to the next declared member.
                    _savedBiome++;
                }
            }
            // Saving stickers is project specific so we have to do it this way
            SetSavedData(new Dictionary<string, string>() {
                {QueryStickerLocs , SerializeStickerLocs(locationList)},
                {QueryPlacedStickers , SerializeActiveStickers(_savedPlacedStickers)},
                {QueryCurrentBiome , SerializeCurrentBiome(_savedBiome)}
            });
        }

	    private IText CloneText(IText text) {
	        // Text, size, wrapping and parent are copied at creation, then alignment, location,
	        // visibility and layer. State12 sets the copy's colour and highlight itself.
	        IText clone = InitializeText(text.GetText(), text.FontSize, text.WordWrap, text.ParentSprite);
	        clone.TextAlignment = text.TextAlignment;
	        clone.Location = text.Location;
	        clone.Visible = text.Visible;
	        clone.ZIndex = text.ZIndex;
	        return clone;
	    }

	    protected Point GetLetterOffset(IText letter) {
            // This centres a letter horizontally on a 70 px sticky or box and sets it 15 px down.
            // A 20 px letter gives (25, 15).
            return new Point(35 - letter.Width / 2, 15);
        }

        private void CleanupStickiesAndBoxes() {
            // After disposal the lists still hold these references until the next word replaces
            // both lists.
            foreach (IGraphic sticker in _stickyNotes) {
                sticker.Dispose();
            }
            foreach (IGraphic box in _dottedBoxes) {
                box.Dispose();
            }
        }

        private void SetUpRandomStickies() {
            // A fresh list is made on each call, so each retry in State2's loop leaves only its
            // own stickies in _stickyNotes.
            _stickyNotes = new List<IGraphic>();

            List<int> chosenRandomLocs = new List<int>();
            int numStickiesNeeded = _currWord.Length;
            List<int> shuffledOrder = new List<int>();
            // The shuffle is over all nine slot indices, 0 to 8.
            for (int i = 0; i < StickyLocs.Length; i++) {
                shuffledOrder.Add(i);
            }
            shuffledOrder.Shuffle(RandomFactory);

            // For this dataset and word, the shuffle is replaced by a fixed placement of four
            // stickies. It needs at least as many entries as letters.
            if (DataSet == 8 && _currWord == "hits") {
                shuffledOrder = new List<int>() {0, 3, 7, 6};
            }

            // This takes the first word-length slots of the shuffled nine. Words longer than nine
            // letters would run past StickyLocs.
            for (int i = 0; i < numStickiesNeeded; i++) {
                // The first n shuffled indices become the slots. For a three-letter word they
                // might be 5, 1 and 8.
                chosenRandomLocs.Add(shuffledOrder[i]);
            }

            foreach (int i in chosenRandomLocs) {
                // Next(0, Length) picks one of the three colours for each sticky.
                int colorInt = RandomFactory.Next(0, _stickyNames.Length);
                IGraphic sticky = InitializeGraphic(_stickyNames[colorInt]);
                sticky.Location = StickyLocs[i];
                sticky.ZIndex = OverPageZ;
                sticky.Visible = false;
                _stickyNotes.Add(sticky);
            }
        }

        private void SetUpBoxes() {
            _dottedBoxes = new List<IGraphic>();
            // One box is built per letter of the current word.
            int length = _currWord.Length;

            int locOffset = 0;
            // BoxLocs alternate outward from a centre slot at x=370. Even-length words shift 30 px
            // right so the row stays centred. A 4-letter word uses 310..490, shifted to 340..520.
            if (_currWord.Length % 2 == 0) {
                locOffset = 30;
            }
            for (int i = 0; i < length; i++) {
                IGraphic box = InitializeGraphic("dotted_box");
                box.Visible = false;
                // The even-length offset is added to every box, for example 370+30=400 for the
                // centre slot.
                box.Location = BoxLocs[i].Add(new Point(locOffset, 0));
                box.ZIndex = OnPageZ;
                _dottedBoxes.Add(box);
            }
            // Boxes are sorted left to right so that box i lines up with letter i of the word in
            // EnableStickies and in the gray-letter placement.
            _dottedBoxes.Sort(CompareBoxesByXLoc);
        }

        private Imagine.Interface.Event.WaitEvent[] MoveLettersToStickies() {
            // One slide per letter is collected: letter i goes to sticky i plus its centring
            // offset. The array is what WaitForStickiesToMove waits on.
            List<Imagine.Interface.Event.WaitEvent> events = new List<WaitEvent>();
            for (int i = 0; i < _stickyNotes.Count; i++) {
                // A separate copy of the loop index is kept for the slide call.
                int index = i;
                events.Add(_wordToSpell[index].SlideTo(_stickyNotes[index].Location.Add(GetLetterOffset(_wordToSpell[index])), 1000));
            }
            return events.ToArray();
        }

        /// <summary>
        /// Equal X values count as in order. The -1 start accepts any non-negative first location.
        /// </summary>
        protected static bool StickiesInOrder(List<IGraphic> stickyNotes) {
            // X positions 100, 190, 190 give true. Positions 284, 100 give false at the second
            // sticky.
            double lastLocX = -1;
            foreach (IGraphic sticky in stickyNotes) {
                if (sticky.Location.X < lastLocX) {
                    return false;
                }
                lastLocX = sticky.Location.X;
            }
            return true;
        }

        private static int CompareBoxesByXLoc(IGraphic a, IGraphic b) {
            // Orders boxes by ascending X for List.Sort. Boxes with the same X compare equal.
            if (a.Location.X > b.Location.X) {
                return 1;
            }
            else if (a.Location.X < b.Location.X) {
                return -1;
            }
            return 0;
        }

        protected string SerializeStickerLocs(List<Point> points) {
            // Points are written as "x,y" separated by "/" with no trailing slash. GetStickerLocs
            // splits on the same characters and skips empty pieces. An empty list gives "".
            if (!points.Any()) {
                // Two points (10,20) and (30,40) become "10,20/30,40".
                return "";
            }
            string result = "";
            for (int i = 0; i < points.Count - 1; i++) {
                result += points[i].X + "," + points[i].Y + "/";
            }
            result += points[points.Count - 1].X + "," + points[points.Count - 1].Y;
            return result;
        }

        protected string SerializeActiveStickers(List<bool> placed) {
            // Flags are written with bool's ToString as "True" and "False" joined by "/", which
            // Convert.ToBoolean reads back in GetPlacedStickers.
            if (!placed.Any()) {
                return "";
            }
            string result = "";
            for (int i = 0; i < placed.Count - 1; i++) {
                result += placed[i].ToString() + "/";
            }
            result += placed[placed.Count - 1];
            return result;
        }

        public string SerializeCurrentBiome(Biome biome) {
            // The enum member's name is stored, and GetCurrentBiome parses it back with
            // Enum.Parse.
            return biome.ToString();
        }

        public virtual List<Point> GetStickerLocs(string q = null) {
            List<Point> result = new List<Point>();
            // With no stored value the result is an empty list. Each "x,y" piece becomes one
            // Point.
            string points = GetActivitySpecific(QueryStickerLocs, null);
            if (points != null) {
                // Coordinates are parsed with the current culture. A culture that writes a comma
                // as the decimal separator would split the point text wrongly.
                var pointStrs = points.Split('/');
                result.AddRange(pointStrs.Where(s => !string.IsNullOrEmpty(s))
                                         .Select(s => s.Split(','))
                                         .Select(p => new Point(Convert.ToDouble(p[0]), Convert.ToDouble(p[1]))));
            }
            return result;
        }

        public virtual List<bool> GetPlacedStickers(string q = null) {
            List<bool> result = new List<bool>();
            // For example "True/False/False/False/False/False" yields six flags with the first
            // placed.
            string activeStrs = GetActivitySpecific(QueryPlacedStickers, null);
            if (activeStrs != null) {
                var activeStrings = activeStrs.Split('/');
                result.AddRange(activeStrings.Where(s => !string.IsNullOrEmpty(s))
                                         .Select(s => Convert.ToBoolean(s)));
            }

            // Stored flags are discarded and reset to six falses when the count is not exactly
            // StickerCount or every sticker is already placed. A full sheet therefore reads back
            // as a fresh one, so the saved flags always index the six stickers safely.
            if (result.Count != StickerCount || result.TrueForAll(p => { return p; })) {
                result.Clear();
                for (int i = 0; i < StickerCount; i++) {
                    result.Add(false);
                }
            }
            return result;
        }

        public virtual Biome GetCurrentBiome(string q = null) {
            // Reads the biome name stored by SerializeCurrentBiome.
            string str = GetActivitySpecific(QueryCurrentBiome, null);
            // With no stored biome, the sheet starts at City. A stored name not defined in Biome
            // makes Enum.Parse throw.
            Biome result = Biome.City;
            if (str != null) {
                result = (Biome) System.Enum.Parse(typeof (Biome), str);
            }
            return result;
        }

	    protected void StartFlashingWord() {
            // Each 300 ms tick of the timer toggles the highlight of _flashText in the blank
            // sentence.
            _flashTimer.Start();
	    }

	    /// <summary>
	    /// The flash timer is stopped, and StartFlashingWord restarts the same timer afterwards.
	    /// </summary>
	    protected void StopFlashingWord() {
	        // Stopping also clears any highlight left on the sentence by the last tick.
	        _flashTimer.Stop();
            _blankSentence.Unhighlight();
	    }

        /// <summary>
        /// This capitalises the first letter of the text and the first letter after each period.
        /// Empty input is returned as is, and null throws.
        /// </summary>
        protected static string CapitalizeSentence(string sentence) {
            // For "the cat. a dog", the result is "The cat. A dog". Letters after "." wait for the
            // next letter, so spaces in between are skipped.
            if (sentence == null) {
                throw new ArgumentNullException();
            }
            if (sentence == "") {
                return sentence;
            }
            bool capNext = true;
            string result = string.Empty;
            foreach (char c in sentence) {
                if (capNext && Char.IsLetter(c)) {
                    result += Char.ToUpper(c);
                    capNext = false;
                } else {
                    result += c;
                }
                if (c == '.') {
                    capNext = true;
                }
            }
            return result;
        }

        private WaitEvent SlideHome(ISprite s) {
            // Every draggable stores BaseLocation before it can be dropped: stickies in State2,
            // the target word in State11, cards in State13, and stickers on grab or at restore.
            return s.SlideTo((Point)s.Vars["BaseLocation"], 500);
        }

        private bool SubInDroppedText(IText textWithBlank, Point dropLocation) {
            // find bounding box of blank
            string sentence = textWithBlank.GetText();
            // Every underscore's screen position in the sentence is collected, giving one point
            // per underscore.
            List<Point> bufferPoints = new List<Point>();
            for (int i = 0; i < sentence.Length; i++) {
                if (sentence[i] == '_') {
                    Point po = textWithBlank.ConvertPositionToLocation(i);
                    bufferPoints.Add(textWithBlank.Location + po);
                }
            }

            // A one-character text measures an underscore's width and height for the far edge of
            // the hit area.
            IText underscore = InitializeText("_", textWithBlank.FontSize);
            // The hit area around the blank grows with the number of underscores. One underscore
            // gives 35 px of padding, and four or more give 20 px.
            int sideBuffer = 40 - (bufferPoints.Count < 4 ? bufferPoints.Count * 5 : 20);
            // With three underscores the padding is 40-15=25 px on every side of the blank.
            double minX = bufferPoints.Min(p => p.X) - sideBuffer;
            double minY = bufferPoints.Min(p => p.Y) - sideBuffer;
            // These are width and height, not right and bottom edges: the far edge minus minX (and
            // minY). That is the form Rect expects.
            double maxX = bufferPoints.Max(p => p.X) + underscore.Width + sideBuffer - minX;
            double maxY = bufferPoints.Max(p => p.Y) + underscore.Height + sideBuffer - minY;
            Rect bufferRect = new Rect(minX, minY, maxX, maxY);

            // check if drop location is in blank
            if (bufferRect.Contains(dropLocation)) {
                // A hit swaps in the complete sentence stored when the blank text was created. The
                // dragged word is never compared, because it is the only word that can be dropped.
                textWithBlank.SetText((string) textWithBlank.Vars["FilledSentence"]);

                // A hit reports true, and the caller capitalises the sentence and moves to the
                // next state.
                return true;
            }
            return false;
        }

        public override void OnLetsGoButton() {
            // During arranging, Let's Go ends the session through the conclusion state so sticker
            // positions are saved first. Elsewhere it leaves at once.
            if (StateManager.State == PlaceStickerState) {
                // The flag tells State18 to skip instruction17 and leave after the reward.
                _letsGoClicked = true;
                StateManager.GoToState(ConclusionState);
            } else {
                LetsGo();
            }
        }

        private void OnWordMoveCompleted(object s, EventArgs e) {
            IText t = s as IText;
            if (t == null) {
                return;
            }
            // The list word is pinned exactly on its slot, then the handler removes itself so it
            // runs once.
            t.Location = MyWordLocs[_wordNum - 1];
            t.MoveCompleted -= OnWordMoveCompleted;
        }

	    private void OnTargetWordMoveCompleted(object s, EventArgs e) {
	        IText t = s as IText;
	        if (t == null) {
	            return;
	        }
	        // The word is snapped beside the card in the sentence layout, and that spot becomes
	        // where a missed drop returns it.
	        t.Location = CardSentenceLoc + CardTextOffset;
	        t.Vars["BaseLocation"] = _targetWord.Location;
	        t.MoveCompleted -= OnTargetWordMoveCompleted;
	    }

        private void FlashHighlightSelection(object sender, ActivityTimerEventArgs e) {
            // Each tick flips the first instance of _flashText between highlighted and plain.
            if (_blankSentence.IsTextHighlighted(_flashText, 1, false, true)) {
                _blankSentence.Unhighlight();
            } else {
                _blankSentence.HighlightText(_flashText, 1, false, true, true);
            }
        }

        #region Mouse Handlers

        private void BoxMouseEnter(object sender) {
            // Only dotted boxes reach this handler, through StickyNotePressMoved.
            IGraphic box = sender as IGraphic;
            if (box == null) {
                return;
            }

            // Covered boxes are never selected. A sticky dropped over an occupied box is treated
            // as dropped on nothing and slides home.
            if (!_boxCovered[box]) {
                _selectedGraphic = box;
            }
        }

        private void BoxMouseLeave() {
            // Clearing the selection makes a drop away from any box slide the sticky home.
            _selectedGraphic = null;
        }

        private void RecordBtnPressed(object sender, PressEventArgs e) {
            // All audio is cut before recording starts.
            AudioManager.InterruptAllAudio();
            StateManager.GoToState(RecordingState);
        }

        private void StopBtnPressed(object sender, PressEventArgs e) {
            // The timer is stopped so that its expiry cannot trigger PlaybackState a second time.
            _recordingTimer.Stop();
            // The timer is disposed here. A new one is made on each visit to State9.
            _recordingTimer.Dispose();

            StateManager.GoToState(PlaybackState);
        }

        #endregion Mouse Handlers

        #region OnAudioStarted/Stopped Handlers

        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e) {
            // Handlers are chosen by audio asset name, and the base handler runs afterwards in
            // every case.
            string name = e.Audio.AudioName;
            switch (name) {
                case "instruction8":
					_recordNormal.StartFlashing();
                    break;
                case "instruction10":
                    StartFlashingWord();
                    break;
                case "instruction14":
                    _notebookOpen.StartFlashing();
                    break;
                case "instruction21":
                    _recordNormal.StopFlashing();
                    break;
                case "instruction17":
                case "instruction19":
					// Both closing prompts flash the Let's Go button.
					NavBar.StartFlashing(NavBarButton.LetsGo);
                    break;
                default:
                    // Any audio whose name contains "word" counts as a word clip. Letters flash
                    // while it plays in the finish and say-word states, and the list word flashes
                    // during correct review.
                    if (name.Contains("word")) {
                        // Word clips in other states start no flashing.
                        switch (StateManager.State) {
                            case FinishWordState:
                            case SayWordState:
                                for (int i = 0; i < _currWord.Length; i++) {
                                    _grayLetters[i].StartFlashing();
                                }
                                break;
                            case CorrectReviewState:
                                _myWords[_wordNum - 1].StartFlashing();
                                break;
                        }
                    }
                    break;
            }
            base.AudioManager_AudioStarted(sender, e);
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e) {
            // The flashing started by each audio in AudioManager_AudioStarted is stopped by name
            // here.
            string name = e.Audio.AudioName;
            switch (name) {
				case "instruction8":
					_recordNormal.StopFlashing();
                    break;
                case "instruction10":
                    // The word flash ends with instruction10 only during the sentence step, and
                    // State12 manages it after that.
                    if (StateManager.State == SentenceState) {
                        StopFlashingWord();
                    }
                    break;
                case "instruction14":
                    _notebookOpen.StopFlashing();
                    break;
                case "instruction17":
                case "instruction19":
					NavBar.StopFlashing(NavBarButton.LetsGo);
                    break;
                default:
                    if (name.Contains("word")) {
                        switch (StateManager.State) {
                            case FinishWordState:
                            case SayWordState:
                                for (int i = 0; i < _currWord.Length; i++) {
                                    _grayLetters[i].StopFlashing();
                                }
                                break;
                            case CorrectReviewState:
                                _myWords[_wordNum - 1].StopFlashing();
                                break;
                        }
                    }
                    break;
            }
            // The stopped handler forwards to the base stopped handler.
            base.AudioManager_AudioStopped(sender, e);
        }

        public virtual void AudioManagerCuePointReached(object sender, CuePointReachedEventArgs e) {
            // Each cue clears the previous highlight before lighting the next word.
            _blankSentence.Unhighlight();

            // The cue text and the sentence are both lower-cased, so matching ignores capitals.
            string currWord = e.Text.ToLower();
            string pageText = _blankSentence.GetText().ToLower();

            // The search starts at the last matched position, so repeated cue words move forward
            // through the sentence. A miss keeps the previous index.
            int index = pageText.IndexOf(currWord, _highlightIndex, StringComparison.Ordinal);
            if (index >= 0) {
                _highlightIndex = index;
            }

            // The occurrence count per word picks which instance to highlight. _wordIndex is
            // recreated per word in State2, so counts start fresh for each sentence.
            if (_wordIndex.ContainsKey(currWord)) {
                // If "the" is cued twice, the second cue highlights the second "the" in the
                // sentence.
                _wordIndex[currWord]++;
            }
            else {
                _wordIndex.Add(currWord, 1);
            }

            // The highlight picks the occurrence by count, not by _highlightIndex.
            _blankSentence.HighlightText(currWord, _wordIndex[currWord], true, true, true);
        }

        #endregion OnAudioStarted/Stopped Handlers

        #region Sticky Note and Box Input Handlers

        protected void StickyNotePressMoved(object sender, PressEventArgs e) {
            // Each move rescans the sprites under the pointer for a dotted box.
            IGraphic closestBox = null;
            SpritesUnderPoint spUnderPoint = e.SpritesUnderPoint;
            foreach (ISprite sprite in spUnderPoint.AllSprites) {
                IGraphic box = sprite as IGraphic;

                // If several boxes are under the point, the last one listed wins.
                if (box != null && _dottedBoxes.Contains(box)) {
                    closestBox = box;
                }
            }
            if (closestBox == null) {
                BoxMouseLeave();
                return;
            }
            // BoxMouseEnter selects the box only if it is uncovered.
            BoxMouseEnter(closestBox);
        }

        protected void StickyNoteGrabbed(object sender, PressEventArgs e) {
            // The pressed sticky is remembered for State6 before any drop is judged.
            _grabbedSticky = sender as IGraphic;
        }

        protected void StickyNoteDropped(object sender, PressEventArgs e) {
            // Null senders are ignored.
            IGraphic graphicDropped = sender as IGraphic;
            if (graphicDropped == null) {
                return;
            }
            if (_selectedGraphic == null) {
                // We didn't drop it on a box, return the sprite
                SlideHome(graphicDropped);
                return;
            }
            // _spriteLetter holds a letter for both stickies and boxes. A drop is correct when the
            // sticky's letter equals the hovered box's letter, so repeated letters may go in any
            // matching box.
            if (_spriteLetter[graphicDropped] == _spriteLetter[_selectedGraphic]) {
                // Slide sticky onto box; notify Manager of correct placement
                graphicDropped.SlideTo(_selectedGraphic.Location, 250);
                // The box is marked covered, the sticky placed and disabled, so neither can take
                // part in another drop.
                _boxCovered[_selectedGraphic] = true;
                _stickyPlaced[graphicDropped] = true;
                graphicDropped.Disable();
                StateManager.GoToState(CorrectPlacementState);
            }
            else {
                // Slide sticky home; notify Manager of incorrect placement
                _slideWait = SlideHome(graphicDropped);
                // The pre-increment makes the first wrong drop of a sticky play the incorrect
                // sound. The second wrong drop of the same sticky goes to the forced state, where
                // an arrow shows the right box.
                StateManager.GoToState(++_stickyIncorrect[graphicDropped] < 2
                                            ? IncorrectPlacementState
                                            : ForcedPlacementState);
            }
        }

        private void WordDropped(object sender, PressEventArgs e) {
            // The drop is tested against the area around the blank at the release point.
            IText word = sender as IText;
            if (word == null) {
                return;
            }
            if (SubInDroppedText(_blankSentence, e.Point)) {
                // The swapped-in sentence is capitalised, which can change the word's first
                // letter. State12 therefore searches for it case-insensitively.
                _blankSentence.SetText(CapitalizeSentence(_blankSentence.GetText()));
                word.Visible = false;
                // The dragged word is hidden once the sentence shows it.
                word.Location = e.Point;
                AudioManager.InterruptAllAudio();
                StateManager.GoToState(MyWordsState);
            } else {
                // A miss restores the card font size and slides the word back beside the card.
                word.FontSize = WordFontSize;
                word.SlideTo(((Point) word.Vars["BaseLocation"]), 500);
            }
        }

        private void WordGrabbed(object sender, PressEventArgs e) {
	        IText word = sender as IText;
            if (word != null) {
                // While dragged, the word takes the sentence's font size, so it previews how it
                // will fit in the blank.
                word.FontSize = _blankSentence.FontSize;
            }
        }

        private void WordMoved(object sender, PressEventArgs e) {
            IText word = sender as IText;
            // The word is centred on the pointer: its top-left is the press point minus half its
            // width and height.
            word.Location = e.Point - new Point(word.Width / 2, word.Height / 2);
        }

        private void NoteCardDropped(object sender, PressEventArgs e) {
            IGraphic draggableGraphic = sender as IGraphic;
            if (draggableGraphic == null) {
                return;
            }

            // The dropped card is stored for State14 to file or State15 to compare.
            _selectedGraphic = draggableGraphic;
            // Only a card overlapping the notebook rectangle is judged. Other drops just slide
            // home.
            if (_selectedGraphic.IsCollidingWith(_notebookOpen2)) {
                // Put card in notebook
                if (_cardWordNum[_selectedGraphic] == _wordNum) {
                    // A correct card drops its handler, so once filed it cannot be dropped again.
                    draggableGraphic.PressEnded -= NoteCardDropped;
                    StateManager.GoToState(CorrectReviewState);
                } else {
                    SlideHome(draggableGraphic);
                    StateManager.GoToState(IncorrectReviewState);
                }
            } else {
                SlideHome(draggableGraphic);
            }
        }

        private void StickerGrabbed(object sender, PressEventArgs e) {
            IGraphic graphicGrabbed = sender as IGraphic;
            if (graphicGrabbed == null) {
                return;
            }
            // The flag records the drag and is cleared again by StickerDropped.
            graphicGrabbed.Vars["IsDragging"] = true;
            // The home position becomes the center of the sticker background, offset by half the
            // sticker's size. A drop off the background therefore slides the sticker onto the
            // background instead of back to the sheet.
            graphicGrabbed.Vars["BaseLocation"] = StickerBgCenter - new Point(graphicGrabbed.Width / 2, graphicGrabbed.Height / 2);
            // The sheet slides back below the screen as soon as any sticker is grabbed.
            _stickersheet.SlideTo(StickersheetStart, 1000);


            // Grabbing an unplaced sticker marks it placed straight away, before it is dropped.
            // Every other unplaced sticker slides off with the sheet, so only one new sticker can
            // be taken per session.
            for (int num = 1; num <= StickerCount; num++) {
                IGraphic sticker = _stickers[num - 1];
                if (!_savedPlacedStickers[num - 1]) {
                    if (sticker == graphicGrabbed) {
                        _savedPlacedStickers[num - 1] = true;
                    }
                    else {
                        sticker.SlideTo(StickersheetStart, 1000);
                    }
                }
            }
        }

        /// <summary>
        /// This runs only for the first drop. It detaches itself and StickerGrabbed from every
        /// sticker, so later drags rearrange stickers without taking another one, and then it
        /// starts the timed arrange state.
        /// </summary>
        private void FirstStickerDropped(object sender, PressEventArgs e) {
            // Only the first six list entries are visited, which covers each sticker once.
            for (int num = 0; num < StickerCount; num++) {
                var sticker = _stickers[num];
                sticker.Enable();
                _stickers[num].PressEnded -= FirstStickerDropped;
                _stickers[num].PressBegan -= StickerGrabbed;
            }
            // Any prompt still playing is cut before the arranging state starts.
            AudioManager.InterruptAllAudio();
            StateManager.GoToState(PlaceStickerState);
        }

        private void StickerDropped(object sender, PressEventArgs e) {
            // Every drop, first or later, ends here.
            IGraphic graphicDropped = sender as IGraphic;
            if (graphicDropped == null) {
                return;
            }
            graphicDropped.Vars["IsDragging"] = false;
            if (_onStickerBg) {
                // A drop over the background makes the drop point the sticker's new home, and
                // SaveStickerLocations later stores it.
                graphicDropped.Vars["BaseLocation"] = graphicDropped.Location;
            } else {
                SlideHome(graphicDropped);
            }
        }

        protected virtual void StickerPressMoved(object sender, PressEventArgs e) {
            // The sticker only counts as on the background when the sprite directly beneath the
            // dragged sticker is the background itself. Overlapping another sticker counts as off.
            _onStickerBg = e.SpritesUnderPoint.NextSprite == _stickerBackground;
        }

        #endregion Sticky Note and Box Input Handlers

        public override void Dispose() {
            // Each timer is disposed only if it was created, and then the base class is disposed.
            if (_stickerArrangementTimer != null) {
                _stickerArrangementTimer.Dispose();
            }
            if (_flashTimer != null) {
                _flashTimer.Dispose();
            }
            base.Dispose();
        }

	}
}
