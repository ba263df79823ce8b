/*
 * Runs a book reading activity as a state machine. Numbered state constants are grouped by book
 * type and mode, and each method tagged with a State attribute handles one interaction number at a
 * time under StateManager. Init reads the data set, mode, segment and page range, then queues the
 * shared books media set. InitializationState merges that set with the mode-specific sets from
 * SetUpMediaSetsForCurrentMode, retargets the audio and graphic managers, and routes to the intro
 * state for the book type and mode. Many fields are shared across the partial class, so Init must
 * run before interactions 0, 1 and 2 of the init state, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Book;
using Imagine.Activities.Book.Events;
using Imagine.Activities.Book.Models;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.DecodableBooks
{
    [ActivityVisibility(Imagine.Interface.Enum.ReleaseLevel.Demo)]
    [ProductFeature(Imagine.Interface.Enum.Product.Standard)]
    public partial class DecodableBooks : Activity
    {
        protected const int _pageResizeTime = 150;

        /// <summary>
        /// Numbering pattern: decodable groups sit in the 1000s and readable groups in the 2000s,
        /// and within each type the hundreds digit separates the mode groups. States used by both
        /// types are DB_STATE_INIT and the 900s.
        /// </summary>
        protected const int DB_STATE_INIT = 1;
        protected const int DB_STATE_GLOSSARY_WORD_TUTORIAL = 906;
        protected const int DB_STATE_GLOSSARY_BOX_TUTORIAL = 907;
        protected const int DB_STATE_READ_GLOSSARY_BOX = 908;

        public const int DECODABLE_FTW_STATE_INTRO = 1001;
        public const int DECODABLE_FTW_STATE_DISPLAY_COVER = 1002;
        public const int DECODABLE_FTW_STATE_THOUGHT_MODELLING = 1003;
        public const int DECODABLE_FTW_STATE_DISPLAY_PAGE = 1004;
        public const int DECODABLE_FTW_STATE_CORRECT = 1005;
        public const int DECODABLE_FTW_STATE_INCORRECT = 1006;
        public const int DECODABLE_FTW_STATE_INCORRECT2 = 1007;
        public const int DECODABLE_FTW_STATE_PROMPT = 1008;
        public const int DECODABLE_FTW_STATE_SETUP_NEXT_PAGE = 1009;
        public const int DECODABLE_FTW_STATE_LETS_GO = 1010;
        public const int DECODABLE_FTW_STATE_PRINT = 1011;
        private const string DECODABLE_PUNCUATION = "?!\",'";

        public const int READABLE_FTW_STATE_INTRO = 2001;
        public const int READABLE_FTW_STATE_THOUGHT_MODELLING = 2003;
        public const int READABLE_FTW_STATE_DISPLAY_PAGE = 2004;
        public const int READABLE_FTW_STATE_CORRECT = 2005;
        public const int READABLE_FTW_STATE_INCORRECT = 2006;
        public const int READABLE_FTW_STATE_INCORRECT2 = 2007;
        public const int READABLE_FTW_STATE_PROMPT = 2008;
        public const int READABLE_FTW_STATE_SETUP_NEXT_PAGE = 2009;
        public const int READABLE_FTW_STATE_LETS_GO = 2010;

        public const int DECODABLE_LTAS_STATE_INTRO = 1101;
        public const int DECODABLE_LTAS_STATE_DISPLAY_COVER = 1102;
        public const int DECODABLE_LTAS_STATE_THOUGHT_MODELLING = 1103;
        public const int DECODABLE_LTAS_STATE_DISPLAY_PAGE = 1104;
        public const int DECODABLE_LTAS_STATE_LETS_GO = 1105;
        public const int DECODABLE_LTAS_STATE_CLICKED_WORD = 1110;

        public const int READABLE_LTAS_STATE_INTRO = 2101;
        public const int READABLE_LTAS_STATE_DISPLAY_COVER = 2102;
        public const int READABLE_LTAS_STATE_THOUGHT_MODELLING = 2103;
        public const int READABLE_LTAS_STATE_DISPLAY_PAGE = 2104;
        public const int READABLE_LTAS_STATE_LETS_GO = 2105;
        public const int READABLE_LTAS_STATE_SEGMENTED_SETUP = 2109;

        public const int DECODABLE_RAR_STATE_INTRO = 1201;
        public const int DECODABLE_RAR_STATE_DISPLAY_COVER = 1202;
        public const int DECODABLE_RAR_STATE_THOUGHT_MODELLING = 1203;
        public const int DECODABLE_RAR_STATE_DISPLAY_PAGE = 1204;
        public const int DECODABLE_RAR_STATE_RECORD_INSTRUCTION = 1205;
        public const int DECODABLE_RAR_STATE_RECORD_TOO_SHORT = 1206;
        public const int DECODABLE_RAR_STATE_RECORD_TOO_LONG = 1207;
        public const int DECODABLE_RAR_STATE_RECORD_JUST_RIGHT = 1208;
        public const int DECODABLE_RAR_STATE_REPLAY_ALL = 1210;
        public const int DECODABLE_RAR_STATE_LETS_GO = 1211;
        public const int DECODABLE_RAR_STATE_CLICKED_WORD = 1212;

        public const int READABLE_RAR_STATE_INTRO = 2301;
        public const int READABLE_RAR_STATE_DISPLAY_COVER = 2302;
        public const int READABLE_RAR_STATE_THOUGHT_MODELLING = 2303;
        public const int READABLE_RAR_STATE_DISPLAY_PAGE = 2304;
        public const int READABLE_RAR_STATE_RECORD_INSTRUCTION = 2305;
        public const int READABLE_RAR_STATE_RECORD_TOO_SHORT = 2306;
        public const int READABLE_RAR_STATE_RECORD_TOO_LONG = 2307;
        public const int READABLE_RAR_STATE_RECORD_JUST_RIGHT = 2308;
        public const int READABLE_RAR_STATE_LETS_GO = 2311;
        public const int READABLE_RAR_STATE_CLICKED_WORD = 2312;
        public const int READABLE_RAR_STATE_READ_PAGE = 2313;
        public const int READABLE_RAR_STATE_PRINT = 2314;
        private const int MAX_RECORDED_PAGES = 5;
        private const int MAX_RECORD_ATTEMPTS = 3;

        public const int DECODABLE_RAS_STATE_INTRO = 1301;
        public const int DECODABLE_RAS_STATE_DISPLAY_COVER = 1302;
        public const int DECODABLE_RAS_STATE_THOUGHT_MODELLING = 1303;
        public const int DECODABLE_RAS_STATE_DISPLAY_PAGE = 1304;
        public const int DECODABLE_RAS_STATE_LETS_GO = 1305;
        public const int DECODABLE_RAS_STATE_SEGMENTED_SETUP = 1309;
        public const int DECODABLE_RAS_STATE_CLICKED_WORD = 1310;

        public const int READABLE_RAS_STATE_INTRO = 2201;
        public const int READABLE_RAS_STATE_DISPLAY_COVER = 2202;
        public const int READABLE_RAS_STATE_THOUGHT_MODELLING = 2203;
        public const int READABLE_RAS_STATE_DISPLAY_PAGE = 2204;
        public const int READABLE_RAS_STATE_LETS_GO = 2205;
        public const int READABLE_RAS_STATE_SEGMENTED_SETUP = 2209;
        private const int MIN_READING_TIME = 5000;

        protected readonly Imagine.Interface.Primitives.IDateTime _dateTime;
        private readonly IPreviousActivityData _previousActivityData;

        protected IPageSprite _pageSprite;
        protected Imagine.Interface.Media.IAudioAssetManager AUDIO;
        protected Imagine.Interface.Media.ISpriteAssetManager<IGraphic> GRAPH;

        // Page
        protected FlippablePage _page;
        protected FlippablePage _nextPage;
        protected PageModel _pageModel;
        protected PageModel _nextPageModel;

        protected int _bookNumber;
        /// <summary>
        /// Built in the constructor, but Init tells it which book to use through InitializeForBook
        /// before any page count or segment start is read from it.
        /// </summary>
        private DecodableBooksData _bookData;

        protected Imagine.Interface.Media.IMediaSet _mediaSet;
        protected Imagine.Interface.Media.IMediaSet _bookMediaSet;
        private bool _hasCountryOfOrigin;

        protected BookSegment _bookSegment;
        protected BookMode _bookMode;
        protected BookType _bookType;
        private bool _currentPageRead;


        protected string _lastClickedWordLower;
        protected string _lastClickedWord;
        private string _lastClickedPhrase;
        protected int _lastClickedInstance;

        protected bool _isFirstPage;
        protected bool _isAutoPlay;

        private IBooster _booster;
        
        // Buttons
        protected RecordButtonPanel _buttonPanel;

        // Location
        protected Point _bookLocation;

        private bool _incorrectResponse;
        private bool _secondIncorrectResponse;
        private Dictionary<string, bool> _masteryData;
        private IText _targetWord;
        private IText _clueWord;
        private Point _wordLocation;
        private string _target;
        protected string skillName;
        private bool _firstRecording;
        private bool _pageRecordingFinished;
        private IActivityTimer _minimumRecordingTimer;
        private IActivityTimer _maximumRecordingTimer;
        private bool _minimumRecordingFinished;
        private Dictionary<int, string> _validRecordings;
        private bool _resumingFromSave;
        private int _firstRecordedPage;
        private bool _hasTimedOut;
        private GlossaryBox _glossaryBox;
        private Dictionary<string, object> _glossaryWords;
        private int _returnToState;
        private string _glossaryWord;
        /// <summary>
        /// One-based page numbers forming an inclusive range. A full book runs from 1 to the page
        /// count, and a segment ends one page before the next segment starts.
        /// </summary>
        protected int _currentPage;
        protected int _endPage;
        /// <summary>
        /// Set in Init by mode: 800 by 600 for find, listen and read, and 640 by 480 for Record.
        /// </summary>
        protected double _pageWidth;
        protected double _pageHeight;
        private bool _fingerIsSwiping;
        /// <summary>
        /// Assigned by GetGlobalBooksMediaSet during Init. Its Value is read in interaction 0 of
        /// InitializationState, after StateManager has waited on it.
        /// </summary>
        private TaskWaitEvent<Imagine.Interface.Media.IMediaSet> _mediaSetBooksGlobalWaitEvent;
        /// <summary>
        /// Filled by SetUpMediaSetsForCurrentMode and read again in interaction 1, so the records
        /// of each loaded set can be merged into _mediaSet.
        /// </summary>
        private List<TaskWaitEvent<Imagine.Interface.Media.IMediaSet>> _extraMediaSetWaitEvents;
        private IActivityTimer _wordBlinkTimer;
        private bool _wordBlinkIsActive;
        private bool _forceCorrectionEnabled;
        private List<PageModel> _pageModels;
        private AudioSequence _clickHere;
        private int _targetNumber;
        public bool _removeBold;
        private int _curRecordAttempts;
        private bool _hasExceededMaxRecordAttempts;
        private IActivityTimer _minimumReadingTimer;
        private bool _readingTimerEnded;
        private bool _isCoverPage;

        protected readonly Point ORIGIN = new Point(0,0);
        /// <summary>
        /// Record mode places its smaller page at this offset, while the other modes draw the page
        /// at ORIGIN.
        /// </summary>
        protected readonly Point RECORD_BOOK_LOCATION = new Point(26, 24);
        protected readonly Point COVER_MAPOVERLAY_LOCATION = new Point(17,19);

        // Data Sets for which we don't display an illustrator card
        private readonly List<int> _dataSetsWithoutIllustrators = new List<int>()
        {
            1029,2029,1030,2030,
            2038
        };

        /// <summary>
        /// Key of the activity-specific setting that Init parses into _bookSegment. When the
        /// setting is absent, the segment is Full.
        /// </summary>
        protected string SEGMENT_KEY = "Segment";

        //States designed to repeat the current page
        protected readonly List<int> RepeatPageStates = new List<int>()
        {
            DECODABLE_LTAS_STATE_DISPLAY_COVER,
            DECODABLE_LTAS_STATE_THOUGHT_MODELLING,
            DECODABLE_LTAS_STATE_DISPLAY_PAGE,
            DECODABLE_LTAS_STATE_LETS_GO,
            DECODABLE_LTAS_STATE_CLICKED_WORD,
            READABLE_LTAS_STATE_DISPLAY_COVER,
            READABLE_LTAS_STATE_THOUGHT_MODELLING,
            READABLE_LTAS_STATE_DISPLAY_PAGE,
            READABLE_LTAS_STATE_LETS_GO,
            DB_STATE_READ_GLOSSARY_BOX
        };

        //States that allow for displaying the next page
        protected readonly List<int> GoToNextPageStates = new List<int>()
        {
            DECODABLE_LTAS_STATE_DISPLAY_PAGE, DECODABLE_RAS_STATE_DISPLAY_PAGE,
            DECODABLE_LTAS_STATE_THOUGHT_MODELLING, DECODABLE_RAS_STATE_THOUGHT_MODELLING,
            DECODABLE_RAS_STATE_CLICKED_WORD,
            DECODABLE_LTAS_STATE_CLICKED_WORD,
            DECODABLE_RAR_STATE_RECORD_JUST_RIGHT,
            READABLE_LTAS_STATE_DISPLAY_PAGE,
            READABLE_RAS_STATE_DISPLAY_PAGE,
            READABLE_LTAS_STATE_THOUGHT_MODELLING,
            READABLE_RAS_STATE_THOUGHT_MODELLING,
            DB_STATE_READ_GLOSSARY_BOX,
            READABLE_RAR_STATE_RECORD_JUST_RIGHT,
            READABLE_RAR_STATE_READ_PAGE
        };

        /// <summary>
        /// Contains only the four thought-modelling states of the listen and read modes, for both
        /// decodable and readable books.
        /// </summary>
        private readonly List<int> CoverDisplayedStates = new List<int>()
        {
            DECODABLE_LTAS_STATE_THOUGHT_MODELLING, DECODABLE_RAS_STATE_THOUGHT_MODELLING,
            READABLE_LTAS_STATE_THOUGHT_MODELLING, READABLE_RAS_STATE_THOUGHT_MODELLING
        };

        public override bool IsFirstTimeEver
        {
            get { return base.IsFirstTimeEver || DataSet == DECODABLE_FTW_STATE_INTRO; }
        }

        protected IPageSprite PageSprite
        {
            get { return _pageSprite; }
        }

        protected int CurrentPage
        {
            get { return _currentPage; }
        }

        protected FlippablePage Page
        {
            get { return _page; }
        }

        protected Imagine.Interface.Media.IAudioAssetManager AudioList
        {
            get { return AUDIO; }
        }

        protected string LastClickedWord
        {
            get { return _lastClickedWord; }
        }

        protected int LastClickedInstance
        {
            get { return _lastClickedInstance; }
        }

        protected Imagine.Interface.Media.ISpriteAssetManager<IGraphic> Graph
        {
            get { return GRAPH; }
        }

        protected RecordButtonPanel ButtonPanel
        {
            get { return _buttonPanel; }
        }

        protected PageModel PageModel
        {
            get { return _pageModel; }
        }

        protected DecodableBooksData BookData
        {
            get { return _bookData; }
        }

        //Used as a reference for unit testing
        protected GlossaryBox test_glossaryBox
        {
            get { return _glossaryBox; }
        }

        protected Dictionary<string, object> GlossaryWords
        {
            get { return _glossaryWords; }
        }

        /// <summary>
        /// Keeps the injected date-time and previous-activity services and builds the book data
        /// from the dynamic data provider. No book is chosen until Init runs.
        /// </summary>
        public DecodableBooks(ActivityDependencies dependencies, Imagine.Interface.Primitives.IDateTime dateTime, IPreviousActivityData previousActivityData)
            : base(dependencies)
        {
            _dateTime = dateTime;
            _previousActivityData = previousActivityData;
            _bookData = new DecodableBooksData(dependencies.DynamicDataProvider);
        }

        protected override void Init()
        {
            // Both managers start out pointed at the activity's own MediaSet. Interaction 1 of
            // InitializationState retargets them to the merged _mediaSet once the book sets have
            // loaded.
            GRAPH = Factory.AssetManagerFactory.CreateSpriteManager<IGraphic>(MediaSet);
            AUDIO = Factory.AssetManagerFactory.CreateAudioManager(MediaSet);

            _bookData.InitializeForBook(DataSet);
            
            // DataSet also serves as the book number, which is used for page lookups, for the book
            // type and for every LoadMediaSet call.
            _bookNumber = DataSet;
            
            _isFirstPage = true;
            _currentPage = 1;
            // The full page count is the default end page. The segment switch and the StartPage
            // and EndPage settings below can narrow it.
            _endPage = _bookData.GetPageCount(_bookNumber);
            
            _bookType = Imagine.Activities.Book.Book.GetType(_bookNumber);
            // Enum.Parse ignores case here, so a Mode setting of record matches BookMode.Record,
            // while a value that names no member throws. With no setting, the mode is ReadStory.
            _bookMode = (BookMode)Enum.Parse(typeof(BookMode), GetActivitySpecific("Mode", "ReadStory"), true);
            _bookSegment = (BookSegment)Enum.Parse(typeof(BookSegment), GetActivitySpecific(SEGMENT_KEY, "Full"), true);

            // Must run after _bookNumber is set, because the global set is loaded for that book
            // number.
            GetGlobalBooksMediaSet();
            
            // Only the exact lowercase string true turns autoplay on. The default -1, and any
            // other value, leave it off.
            _isAutoPlay = GetActivitySpecific("autoplaymodel", "-1") == "true";

            switch (_bookMode)
            {
                case BookMode.FindWord:
                case BookMode.ListenToStory:
                case BookMode.ReadStory:
                    _pageWidth = 800;
                    _pageHeight = 600;
                    _bookLocation = ORIGIN;
                    break;
                case BookMode.Record:
                    _pageWidth = 640;
                    _pageHeight = 480;
                    _bookLocation = RECORD_BOOK_LOCATION;
                    break;
            }

            //Limit the pages to the selected segment
            if (_bookType == BookType.Readable &&
                (_bookMode == BookMode.ReadStory || _bookMode == BookMode.ListenToStory))
            {
                // Only readable books in read or listen mode are split here, and the boundaries
                // come from the start pages of Mid and End. For example, with 14 pages, Mid
                // starting at 6 and End at 11: Pre covers 1 to 5, Mid covers 6 to 10 and End
                // covers 11 to 14.
                switch (_bookSegment)
                {
                    case BookSegment.Pre:
                        _currentPage = 1;
                        _endPage = _bookData.GetStartPage(_bookNumber, BookSegment.Mid) - 1;
                        break;
                    case BookSegment.Mid:
                        _currentPage = _bookData.GetStartPage(_bookNumber, BookSegment.Mid);
                        _endPage = _bookData.GetStartPage(_bookNumber, BookSegment.End) - 1;
                        break;
                    case BookSegment.End:
                        _currentPage = _bookData.GetStartPage(_bookNumber, BookSegment.End);
                        _endPage = _bookData.GetPageCount(_bookNumber);
                        break;
                    case BookSegment.Full:
                        _currentPage = 1;
                        _endPage = _bookData.GetPageCount(_bookNumber);
                        break;
                }
            }

            SetUpMidBookResumeIfNeeded();

            // The StartPage and EndPage settings take precedence over the segment range and over
            // anything the resume setup changed. When a setting is absent, the current value is
            // formatted as its default, so nothing changes; int.Parse throws if a setting is not a
            // plain integer.
            _currentPage = int.Parse(GetActivitySpecific("StartPage", string.Format("{0}", _currentPage)));
            _endPage = int.Parse(GetActivitySpecific("EndPage", string.Format("{0}", _endPage)));
        }

        /// <summary>
        /// Starts loading the shared Books_Global set for this book and registers the wait with
        /// StateManager, so the init state can later read the loaded set.
        /// </summary>
        public virtual void GetGlobalBooksMediaSet()
        {
            _mediaSetBooksGlobalWaitEvent = LoadMediaSet("Books_Global", _bookNumber, false);
            StateManager.WaitFor(_mediaSetBooksGlobalWaitEvent);
        }

        /// <summary>
        /// Builds the list of extra media sets for the current mode and book type and keeps it in
        /// _extraMediaSetWaitEvents for the merge in interaction 1. The same events are returned as
        /// an array for StateManager.WaitFor. Every mode gets Books_PassageAudio, and EchoRead,
        /// which has no case, gets only that set.
        /// </summary>
        public virtual WaitEvent[] SetUpMediaSetsForCurrentMode()
        {
            _extraMediaSetWaitEvents = new List<TaskWaitEvent<Imagine.Interface.Media.IMediaSet>>();

            _extraMediaSetWaitEvents.Add(LoadMediaSet("Books_PassageAudio", _bookNumber, false));

            switch (_bookMode)
            {
                case BookMode.FindWord:
                    _extraMediaSetWaitEvents.Add(LoadMediaSet("Books_FindAWord", _bookNumber, false));

                    // Readable books in FindWord, ListenToStory and Record also load the glossary
                    // set. ReadStory loads it for both book types.
                    switch (_bookType)
                    {
                        case BookType.Decodable:
                            break;
                        case BookType.Readable:
                            _extraMediaSetWaitEvents.Add(LoadMediaSet("Books_Glossary", _bookNumber, false));
                            break;
                    }
                    break;


                case BookMode.ListenToStory:
                    _extraMediaSetWaitEvents.Add(LoadMediaSet("Books_ListenToAStory", _bookNumber, false));
                    _extraMediaSetWaitEvents.Add(LoadMediaSet("Books_FrontPage", _bookNumber, false));
                    switch (_bookType)
                    {
                        case BookType.Decodable:
                            break;
                        case BookType.Readable:
                            _extraMediaSetWaitEvents.Add(LoadMediaSet("Books_Glossary", _bookNumber, false));
                            break;
                    }
                    break;

                case BookMode.ReadStory:
                    _extraMediaSetWaitEvents.Add(LoadMediaSet("Books_ReadOnYourOwn", _bookNumber, false));
                    _extraMediaSetWaitEvents.Add(LoadMediaSet("Books_Glossary", _bookNumber, false));
                    _extraMediaSetWaitEvents.Add(LoadMediaSet("Books_FrontPage", _bookNumber, false));

                    // InitializationState switches non-Full segments to ListenToStory outside
                    // student mode. For such segments in ReadStory, the listen-to-a-story set is
                    // loaded here as well.
                    switch (_bookSegment)
                    {
                        case BookSegment.Pre:
                        case BookSegment.Mid:
                        case BookSegment.End:
                            _extraMediaSetWaitEvents.Add(LoadMediaSet("Books_ListenToAStory", _bookNumber, false));
                            break;
                    }

                    break;

                case BookMode.Record:

                    _extraMediaSetWaitEvents.Add(LoadMediaSet("Books_Record", _bookNumber, false));
                    _extraMediaSetWaitEvents.Add(LoadMediaSet("Books_FrontPage", _bookNumber, false));

                    switch (_bookType)
                    {
                        case BookType.Decodable:
                            break;
                        case BookType.Readable:
                            _extraMediaSetWaitEvents.Add(LoadMediaSet("Books_Glossary", _bookNumber, false));
                            break;
                    }
                    break;
            }
            return _extraMediaSetWaitEvents.ToArray();
        }

        /// <summary>
        /// Works through three interactions. Interaction 0 takes the global set and waits for the
        /// mode sets, 1 merges them and prepares shared graphics, and 2 routes to an intro state;
        /// any other interaction number calls RepeatInteraction.
        /// </summary>
        [State(DB_STATE_INIT)]
        public void InitializationState()
        {
            switch (StateManager.Interaction)
            {
                //Set up mediasets.
                case 0:
                    // Relies on the wait that GetGlobalBooksMediaSet queued in Init having
                    // completed.
                    _mediaSet = _mediaSetBooksGlobalWaitEvent.Value;

                    StateManager.WaitFor(SetUpMediaSetsForCurrentMode());

                    break;
                case 1:
                    // The records of each extra set are added to the global set, so a single media
                    // set serves all lookups. The managers are retargeted only after this merge.
                    foreach (var extraMediaSet in _extraMediaSetWaitEvents)
                    {
                        _mediaSet.AddMediaRecords(extraMediaSet.Value.GetMediaRecords());
                    }

                    AUDIO.ChangeTargetMediaSet(_mediaSet);
                    GRAPH.ChangeTargetMediaSet(_mediaSet);

                    // These graphics are registered after the retarget, so their names are looked
                    // up in the merged set.
                    GRAPH.Add("fingerSwipe", "finger_swipe");
                    string cornerCurlElementName = "corner_highlight";
                    // ReadStory books whose data set is 1000 or more use the page_curl graphic for
                    // the corner, and all others use corner_highlight.
                    if (_bookMode == BookMode.ReadStory && DataSet >= 1000)
                    {
                        cornerCurlElementName = "page_curl";
                    }

                    GRAPH.Add("cornerCurl", cornerCurlElementName);
                    GRAPH.Add("cornerCurlMask", "page_curl_mask");


                    // Outside student mode, a partial segment is always run as ListenToStory. This
                    // happens after the media sets were chosen from the original mode and before
                    // interaction 2 routes on _bookMode.
                    if (!IsStudentMode && _bookSegment != BookSegment.Full)
                    {
                        _bookMode = BookMode.ListenToStory;
                    }

                    //Set up glossary box
                    if (_bookType == BookType.Readable)
                    {
                        // Only readable books get a glossary box, so _glossaryBox stays null for
                        // decodable books.
                        _glossaryBox = new GlossaryBox(this, _mediaSet);
                    }

                    // Records with a positive Priority are loaded here, one after another, before
                    // this interaction ends. Records with Priority zero or below are not loaded
                    // here.
                    var synchronousMediaRecords = _mediaSet.GetMediaRecords().Where(media => media.Priority > 0).ToList();

                    foreach (var media in synchronousMediaRecords)
                    {
                        MediaElementLoaderFactory.Create(media).Load();
                    }
                    break;

                //Go to selected state
                case 2:

                    // Routes on _bookType and on _bookMode, which may have been overridden above.
                    // EchoRead and Record share the same record intro state for each book type.
                    switch (_bookType)
                    {
                        case BookType.Decodable:
                            switch (_bookMode)
                            {
                                case (BookMode.FindWord):

                                    StateManager.GoToState(DECODABLE_FTW_STATE_INTRO);
                                    break;

                                case (BookMode.ReadStory):

                                    StateManager.GoToState(DECODABLE_RAS_STATE_INTRO);
                                    break;

                                case (BookMode.ListenToStory):
                                    StateManager.GoToState(DECODABLE_LTAS_STATE_INTRO);
                                    break;

                                case (BookMode.EchoRead):
                                case (BookMode.Record):

                                    StateManager.GoToState(DECODABLE_RAR_STATE_INTRO);
                                    break;
                            }
                            break;

                        case (BookType.Readable):
                            switch (_bookMode)
                            {
                                case (BookMode.FindWord):

                                    StateManager.GoToState(READABLE_FTW_STATE_INTRO);
                                    break;

                                case (BookMode.ReadStory):

                                    StateManager.GoToState(READABLE_RAS_STATE_INTRO);
                                    break;

                                case (BookMode.ListenToStory):

                                    StateManager.GoToState(READABLE_LTAS_STATE_INTRO);
                                    break;

                                case (BookMode.EchoRead):
                                case (BookMode.Record):

                                    StateManager.GoToState(READABLE_RAR_STATE_INTRO);
                                    break;
                            }
                            break;
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Tutorial for glossary words on a readable page. It sets up the media, shows a page with
        /// two bold words, plays an intro and then an instruction that highlights entrance, and
        /// waits for a click on entrance, which leads to DB_STATE_GLOSSARY_BOX_TUTORIAL.
        /// </summary>
        [State(DB_STATE_GLOSSARY_WORD_TUTORIAL)]
        public void GlossaryWordTutorialReadable()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    GRAPH.Add("background", "pageReadableTutorial");

                    AUDIO.Add("DBS2", "DBS_2_intro2", Imagine.Interface.Enum.AudioType.Voice);
                    AUDIO.Add("DBS100", "DBS_100");
                    AUDIO.Add("DBS101", "DBS_101");
                    AUDIO.Add("DBS102", "DBS_102");


                    // The page model and background are prepared here, and interaction 1 builds
                    // the page view from this model.
                    _pageModel = InitPageModelAndBackground(9, false, DECODABLE_FTW_STATE_INTRO, _pageSprite);
                    break;

                case 1:
                    _page = InitPageView(_pageModel);
                    _page.IsInFront = true;
                    // Two words are made bold, and OnlySelectBoldWords is set below, so clicks are
                    // limited to bold words.
                    _page.BoldText("entrance", 1);
                    _page.BoldText("ancient", 1);
                    _page.Location = _bookLocation;
                    
                    _page.OnlySelectBoldWords = true;
                    // Only a click on entrance ends this page, and a click on ancient passes
                    // through the handler with no effect. The page, nav bar, timeout and user
                    // input are all shut down before the switch to the glossary box tutorial
                    // state.
                    _page.WordMouseLeftButtonClick += (sender, args) =>
                    {
                        if (args.Word == "entrance")
                        {
                            _page.Disable();
                            NavBar.LegacyHide(false);
                            TimeOutManager.Stop();
                            UserInput.Disable();
                            StateManager.GoToState(DB_STATE_GLOSSARY_BOX_TUTORIAL);
                        }
                    };

                    break;
                case 2:
                    // Plays the voice intro and two follow-up clips as one sequence and waits for
                    // all of it to finish.
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(AUDIO["DBS2"], AUDIO["DBS100"], AUDIO["DBS101"])));
                    break;
                case 3:
                    // Highlights entrance only while DBS102 plays: the Started handler highlights
                    // the word and the Stopped handler removes the highlight.
                    AUDIO["DBS102"].Started += (sender, args) => _page.HighlightText("entrance", 1);
                    AUDIO["DBS102"].Stopped += (sender, args) => _page.Unhighlight();
                    StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS102"], false));
                    break;
                case 4:
                    // Flipping is turned off while the page and input are enabled again. The way
                    // forward shown here is the entrance click handler set in interaction 1.
                    _page.UserCanFlip = false;
                    _page.Enable();
                    NavBar.LegacyShow(false);
                    // The timeout is started only now, after the audio, so it measures the wait
                    // for the learner's click.
                    TimeOutManager.Start(15000);
                    UserInput.Enable();

                    break;
                // Any later interaction number calls RepeatInteraction instead of advancing, so
                // the state stays on the page until the click handler changes state.
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        } 
    }
}
