/*
 * Runs an interactive storybook as a state machine in which each State method is re-entered with
 * StateManager.Interaction counting up from 0, and each case loads media, places it, or waits on
 * audio or video. A non-standalone run goes Intro, PresentTargetWords, SetupFirstPage for the
 * cover, then ReadingThroughTheBook once per page, with WordClicked for tapped words; standalone
 * mode goes from Intro straight to the cover. When a reading ends, the move-on and timeout
 * handlers pick the next step from _timesBookPlayed and the dataset: the animation, the
 * comprehension question, another reading, or LetsGo. The _graph and _audio dictionaries cache
 * media by asset name and the _pages list holds every page built, and CleanUpBook resets all
 * three. Two reset events let the move-on handler block until the current state has finished
 * loading.
 */
using QuaviTix;
using QuaviTix.DynamicDataPOCOs.English;
using QuaviTix.Effects;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Imagine.Activities.Book;
using Imagine.Activities.Book.Events;
using Imagine.Activities.Book.Models;
using Page = Imagine.Activities.Book.FlippablePage;

namespace Imagine.Activities.ListenToAStory
{
    [ProductFeature(Product.U4)]
    [ActivityVisibility(ReleaseLevel.AssetManager, ReleaseVisibility.Develop)]
    public class ListenToAStory : Activity
    {
        /// <summary>
        /// State identifiers used by the State attributes, by StateManager.GoToState and by the
        /// switch statements in PerformActivitySpecificAction and OnMoveOnButton. The values are
        /// not in sequence, so a changed value must also be changed in each of those case labels.
        /// </summary>
        protected const int IntroState = 1;
        protected const int PresentTargetWordsState = 2;
        protected const int LookForWordsState = 4;
        protected const int PlayStoryAnimationState = 29;
        protected const int SetupFirstPageState = 300;
        protected const int ReadingThroughTheBookState = 301;
        protected const int WordClickedState = 302;
        protected const int LetsGoState = 11;

        #region Member Variables

        /// <summary>
        /// Filled only when DataSet is 27 or more (see GetDatasetDataUsingDataProvider). Otherwise
        /// it stays null and is passed as null to every ListenToAStoryDataBook lookup.
        /// </summary>
        private ListenToAStoryData _listenToAStoryData;
        
        protected IDateTime _dateTime;
        
        protected IPageSprite _pageSprite;

        private IAudio _bookOpeningSfx;

        private IAudio _phraseOneAudio;
        private IAudio _phraseTwoAudio;
        
        protected IAudio _turnPage;
        private IAudio _animationIntro;

        private IAudio _ltas1;
        private IAudio _ltas1b;
        private IAudio _ltas2;
        private IAudio _ltas2b;
        private IAudio _storyName;
        private IAudio _storyOverview;

        private IAudio _ltas3;
        private IAudio _ltas5;
        private IAudio _ltas5b;
        private IAudio _phraseDef1;
        private IAudio _phraseDef2;
        private IAudio _ltas6;
        private IAudio _ltas8;
        private IAudio _ltas9;
        private IAudio _ltas10;
        private IAudio _ltas11;
        private IAudio _ltas12;
        private IAudio _ltas13;
        private IAudio _ltas14;
        private IAudio _ltas39;
        private IAudio _ltas39b;
        private IAudio _comprehensionQuestionAudio;

        private IAudio _ltas44;
        private IAudio _ltas45;

        protected IAudio _wordAudio;

        /// <summary>
        /// Built by SetUpPrinting, extended by SetUpEndingAudioSequence on the first reading, and
        /// played by BookDone and ThisActivityTimeOut to steer the student to the nav bar after the
        /// last page.
        /// </summary>
        protected AudioSequence _moveOnSequence;
        protected AudioSequence _letsGo;

        /// <summary>
        /// Caches keyed by asset name: cover keys such as "title" and "author", rollover graphic
        /// names, and word audio names made by ConvertWordToAudioName. Init creates them and
        /// CleanUpBook swaps in new empty ones, so a lookup after a cleanup misses until the media
        /// is loaded again.
        /// </summary>
        protected Dictionary<string, IGraphic> _graph;
        protected Dictionary<string, IAudio> _audio;

        /// <summary>
        /// Both accessors return whatever the fields hold at the time of the read. _pageSprite is
        /// replaced each time a page model is built, and _page changes on every page turn.
        /// </summary>
        protected IPageSprite GpageSprite
        {
            get { return _pageSprite; }
        }

        protected Page test_page
        {
            get { return _page; }
        }

        private IGraphic _readingCorner;
        private IGraphic _readingCornerWBook;
        private IGraphic _animationPlay;
        private IGraphic _sequenceIntroBackground1;
        private IGraphic _sequenceIntroBackground2;
        private IGraphic _sequenceIntroBackground3;
        protected IGraphic _cornerHighlight;
        protected IGraphic _fingerSwipe;
        /// <summary>
        /// Set by BookDone and by a move-on that ends the story, and cleared at the start of
        /// SetupFirstPage. ThisActivityTimeOut uses it to choose between the move-on prompt and the
        /// turn-page prompt.
        /// </summary>
        protected bool _finishingBook;
        protected bool _isStandAlone;
        protected bool _playSequenceIntroInstructions;
        protected bool _showSequenceHelpPage;
        private bool _flashTexts;

        /// <summary>
        /// Number of completed readings, raised in BookDone and by a skip that ends the book early.
        /// Its value picks the ending audio (0), the comprehension or animation detour and the
        /// re-read (1), and LetsGo (2).
        /// </summary>
        protected int _timesBookPlayed;
        protected int _comprehensionTimesThrough;
        protected int _animationTimesThrough;
        /// <summary>
        /// Raised when the last page has been read. From the second pass on, SetupFirstPage calls
        /// HandleBookLoaded.
        /// </summary>
        protected int _timesBookRead;
        protected int _bookNumber;
        /// <summary>
        /// Page numbers in the book's data; the cover is built as page 0. CleanUpBook resets
        /// _currentPageIndex to 1, and the FlipCompleted handler raises it once per turned page.
        /// </summary>
        protected int _endPageIndex;
        protected int _currentPageIndex;
        /// <summary>
        /// Written by the page's word-click handler, then read by WordClicked and the word audio
        /// highlight handlers. WordAudioStopped sets them back to "" and 0.
        /// </summary>
        protected string _lastClickedWord;
        protected int _lastClickedInstance;


        private IVideo _bookOpening;
        private IVideo _animation;
        private List<string> _phrases;
        private IText _phraseOneText;
        private IText _phraseTwoText;

        /// <summary>
        /// The current flippable page.
        /// </summary>
        protected Page _page;

        /// <summary>
        /// The model of the next page.
        /// </summary>
        protected PageModel _nextPageModel;

        /// <summary>
        /// The next flippable page.
        /// </summary>
        protected Page _nextPage;

        /// <summary>
        /// Each Page created, the cover and every InitPageView result, is added here so that
        /// CleanUpBook can move off screen and dispose of any page that is not yet disposed.
        /// </summary>
        protected List<Page> _pages;

        /// <summary>
        /// Read only in LetsGo, where each dictionary is passed on only if it holds at least one
        /// entry.
        /// </summary>
        protected readonly Dictionary<string, bool> _masteryScoresData = new Dictionary<string, bool>();
        protected readonly Dictionary<string, short[]> _percentageScoreData = new Dictionary<string, short[]>();

        #endregion

        #region Constructor
        /// <summary>
        /// _pages is created here because InitPageView and SetupFirstPage add to it before
        /// CleanUpBook first replaces it.
        /// </summary>
        public ListenToAStory(ActivityDependencies dependencies, IDateTime dateTime) : base(dependencies)
        {
            _dateTime = dateTime;
            _pages = new List<Page>();
        }
        #endregion

        #region StateMethods

        #region Intro
        /// <summary>
        /// Set in Intro interaction 1 once the corner highlight is placed, and never reset.
        /// PerformActivitySpecificAction calls WaitOne on it in Intro or PresentTargetWords, so a
        /// skip there blocks until that point has been reached.
        /// </summary>
        protected readonly System.Threading.ManualResetEvent _state1LoadingComplete
            = new System.Threading.ManualResetEvent(false);

        /// <summary>
        /// Dataset numbers of 27 and above take their data from the dynamic provider. Lower numbers
        /// leave _listenToAStoryData null.
        /// </summary>
        protected virtual void GetDatasetDataUsingDataProvider()
        {
            if (DataSet >= 27)
            {
                _listenToAStoryData = new ListenToAStoryDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            }
        }

        /// <summary>
        /// The dataset data has to be loaded before GetEndPageIndex, which passes
        /// _listenToAStoryData along with _bookNumber, so this order matters. StartPage defaults to
        /// "1", and int.Parse throws if the setting is not a whole number.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            GetDatasetDataUsingDataProvider();
             
            _audio = new Dictionary<string, IAudio>();
            _graph = new Dictionary<string, IGraphic>();


            _bookNumber = DataSet;
            // For example, a StartPage of "3" sets _currentPageIndex to 3. That value holds until
            // SetupFirstPage runs CleanUpBook, which sets it back to 1.
            int start = int.Parse(GetActivitySpecific("StartPage", "1"));
            _currentPageIndex = start;  //For the targetWord scoring
            GetEndPageIndex();
        }


        /// <state>
        /// <name>Intro</name>
        /// <order>1</order>
        /// <description>The introduction to the Activity.</description>
        /// </state>
        [Imagine.Interface.Attributes.State(IntroState)]
        public virtual void Intro()
        {
            // Each call handles one interaction. Cases that call WaitFor hold the state until
            // their media finishes; the default case repeats the last interaction, which leaves
            // the state idle until a handler moves it.
            switch (StateManager.Interaction)
            {
                // The turn-page audio, corner highlight and finger swipe are loaded here in both
                // modes because the book states, PromptTurnPage and the timeout prompts use them
                // later.
                case 0:
                    //Initializes default settings.
                    _isStandAlone = GetActivitySpecific("Mode", "Normal").ToLower() == "standalone";
                    // The Mode setting is lowercased before the comparison, so "StandAlone" also
                    // counts. Any other value, including the default "Normal", runs the full
                    // introduction.
                    _timesBookPlayed = 0;
                    _playSequenceIntroInstructions = false;
                    _showSequenceHelpPage = false;
                    _comprehensionTimesThrough = 1;
                    _animationTimesThrough = 0;

                    //Initialize some audio and images that we may or may not need, but should load ahead of time.
                    _turnPage = InitializeAudio("LTAS_turn_page", AudioType.Instructions, AudioRequirement.Optional, true);
                    _cornerHighlight = InitializeGraphic("cornerHighlight");
                    _fingerSwipe = InitializeGraphic("finger_swipe");
                    break;

                // The corner highlight sits at x 689 in front of everything (ZIndex 999) and stays
                // hidden. AudioManager_AudioStarted shows it and makes it flash only while
                // LTAS_turn_page plays.
                case 1:
                    _cornerHighlight.ZIndex = 999;
                    _cornerHighlight.Location = new QuaviTix.Point(689, 0);
                    _cornerHighlight.Visible = false;
                    // Signals _state1LoadingComplete so a waiting PerformActivitySpecificAction
                    // can continue, now that the media it cleans up or relies on has been created.
                    _state1LoadingComplete.Set();

                    //If it's standalone, immediately start the book.
                    if (_isStandAlone)
                    {
                        // Standalone mode skips the narrated introduction and the target phrases
                        // and goes straight to the cover.
                        StateManager.GoToState(SetupFirstPageState);

                    }
                        //If it's not standalone, load the intro audio.
                    else
                    {
                        // The narration prompts are Required while the story-specific name and
                        // overview are Optional, so a story without those two clips still gets its
                        // spoken introduction.
                        _ltas1 = InitializeAudio("LTAS_1", AudioType.Tutorial, AudioRequirement.Required, true);
                        _storyName = InitializeAudio("story_name", AudioType.Word, AudioRequirement.Optional, true);
                        _ltas1b = InitializeAudio("LTAS_1b", AudioType.Tutorial, AudioRequirement.Required, true);
                        _ltas2 = InitializeAudio("LTAS_2", AudioType.Tutorial, AudioRequirement.Required, true);
                        _storyOverview = InitializeAudio("story_overview", AudioType.Instructions, AudioRequirement.Optional, true);
                        _ltas2b = InitializeAudio("LTAS_2b", AudioType.Tutorial, AudioRequirement.Required, true);

                        _readingCorner = InitializeGraphic("ReadingCorner");

                        //book opening animation
                        _bookOpening = InitializeVideo("book_opening");
                        _bookOpeningSfx = InitializeAudio("bookopen_sfx", AudioType.Sfx, AudioRequirement.Optional, true);

                        _readingCornerWBook = InitializeGraphic("ReadingCornerWBook");
                     }
                    break;

                    //Plays the story intro instructions.
                case 2:
                    _readingCorner.Location = new Point(0, 0);
                    // Plays LTAS_1, then the story name, then LTAS_1b as one sequence; WaitFor
                    // keeps interaction 3 from starting before it ends.
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_ltas1, _storyName, _ltas1b)));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_ltas2, _storyOverview, _ltas2b)));
                    break;

                    //Goes to the next state.
                case 4:
                    StateManager.GoToState(PresentTargetWordsState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region PresentTargetWords

        /// <state>
        /// <name>PresentTargetWords</name>
        /// <order>3</order>
        /// <description>Presents the target words to the student.</description>
        /// </state>
        [Imagine.Interface.Attributes.State(PresentTargetWordsState)]
        public void PresentTargetWords()
        {
            switch (StateManager.Interaction)
            {
                // Loads every prompt for the phrase presentation. LTAS_5b is loaded only if the
                // media set has it for the student's first language and is otherwise left null;
                // the phrase definitions load only for students whose first language is not
                // English.
                case 0:


                    //Sets up audio.
                    _ltas3 = InitializeAudio("LTAS_3", AudioType.Tutorial, AudioRequirement.Optional, true);
                    _ltas5 = InitializeAudio("LTAS_5", AudioType.Instructions, AudioRequirement.Optional, true);
                    _ltas5b = MediaSet.Audios.ContainsKey(new AudioLookup("LTAS_5b", Student.L1))
                        ? InitializeAudio("LTAS_5b", AudioType.Instructions, AudioRequirement.Optional, true)
                        : null;
                    if (Student.L1 != Language.English)
                    {
                        _phraseDef1 = InitializeAudio("phraseDef1", AudioType.Instructions, AudioRequirement.Optional, true);
                        _phraseDef2 = InitializeAudio("phraseDef2", AudioType.Instructions, AudioRequirement.Optional, true);
                    }
                    _phraseOneAudio = InitializeAudio("phrase1", AudioType.Word, AudioRequirement.Optional, true);
                    // The first time a phrase plays, its text is highlighted. After interaction 5
                    // sets _flashTexts, later plays make it flash instead. The null check covers
                    // plays before the text exists and after CleanUpStatefromeStateOneAndTwo has
                    // cleared it.
                    _phraseOneAudio.Started += delegate
                    {
                        if (_phraseOneText != null)
                        {
                            if (_flashTexts)
                            {
                                _phraseOneText.StartFlashing();
                            }
                            else
                            {
                                _phraseOneText.Highlight();
                            }
                        }
                    };
                    // Stops only the flashing. The steady highlight is removed by the "phrase1"
                    // case in AudioManager_AudioStopped.
                    _phraseOneAudio.Stopped += delegate
                    {
                        if (_phraseOneText != null &&
                            _phraseOneText.IsFlashing)
                        {
                            _phraseOneText.StopFlashing();
                        }
                    };
                    _phraseTwoAudio = InitializeAudio("phrase2", AudioType.Word, AudioRequirement.Optional, true);
                    _phraseTwoAudio.Started += delegate
                    {
                        if (_phraseTwoText != null)
                        {
                            if (_flashTexts)
                            {
                                _phraseTwoText.StartFlashing();
                            }
                            else
                            {
                                _phraseTwoText.Highlight();
                            }
                        }
                    };
                    _phraseTwoAudio.Stopped += delegate
                    {
                        if (_phraseTwoText != null &&
                            _phraseTwoText.IsFlashing)
                        {
                            _phraseTwoText.StopFlashing();
                        }
                    };
                    _ltas6 = InitializeAudio("LTAS_6", AudioType.Instructions, AudioRequirement.Optional, true);
                    _ltas8 = InitializeAudio("LTAS_8", AudioType.Instructions, AudioRequirement.Optional, true);
                    _ltas9 = InitializeAudio("LTAS_9", AudioType.Instructions, AudioRequirement.Optional, true);

                    break;

                    //Plays the book open video and sfx.
                case 1:
                    // The opening video is stretched to 800 by 600 at the origin and waited on.
                    // Its sound effect starts at the same time and is not waited on.
                    _bookOpening.Resize(800, 600);
                    _bookOpening.Location = new Point(0, 0);
                    StateManager.WaitFor(_bookOpening.Play());

                    AudioManager.PlaySfx(_bookOpeningSfx);
                    break;

                // Shows the reading corner with the book over the plain corner, then disposes of
                // the plain corner and the opening video before the LTAS_3 prompt.
                case 2:
                    _readingCornerWBook.Location = new Point(0, 0);
                    _readingCorner.Dispose();
                    _bookOpening.Dispose();

                    StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(_ltas3)));
                    break;

                    //Sets up the first phrase text.
                case 3:
                    // GetPhrases must fill _phrases before it is indexed. This state reads
                    // _phrases[0] and _phrases[1], so the dataset needs at least two phrases.
                    GetPhrases();
                    _phraseOneText = InitializeText(_phrases[0], 36);
                    _phraseOneText.SetHighlightColor(255, 0, 255);
                    _phraseOneText.TextAlignment = TextAlignment.Center;
                    _phraseOneText.WordWrap = true;
                    _phraseOneText.Width = 320;
                    _phraseOneText.Height = 200;
                    // Pressing the phrase replays its audio, restarts the timeout, stops both
                    // texts flashing and clears the MoveOn highlight. The handler refers to
                    // _phraseTwoText, which is created in interaction 9.
                    _phraseOneText.Pressed += delegate
                    {
                        AudioManager.Play(_phraseOneAudio);
                        TimeOutManager.Restart();
                        if (_phraseOneText.IsFlashing)
                        {
                            _phraseOneText.StopFlashing();
                        }
                        if (_phraseTwoText.IsFlashing)
                        {
                            _phraseTwoText.StopFlashing();
                        }
                        NavBar.Unhighlight(NavBarButton.MoveOn);
                    };
                    break;

                    //Sets the location of the first text box.
                case 4:
                    // The registration point is set to half the text height, 100 for a height of
                    // 200. The Location y of 200 therefore refers to the box's vertical middle.
                    _phraseOneText.RegPoint = new Point(0, _phraseOneText.Height / 2);
                    _phraseOneText.Location = new Point(76, 200);
                    StateManager.WaitFor(AudioManager.Play(_phraseOneAudio));
                    break;

                case 5:
                    // From here on, a phrase that starts playing flashes its text instead of
                    // highlighting it (see the Started handlers).
                    _flashTexts = true;
                    StateManager.WaitFor(Delay(750));
                    break;

                case 6:
                    // Students whose first language is English get no definition, and no WaitFor
                    // is set, so the state goes straight on to interaction 7.
                    if (Student.L1 != Language.English)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_phraseDef1));
                    }
                    break;

                case 7:
                    // Builds LTAS_5 followed by the first phrase, with LTAS_5b added under the
                    // same media-set check that decided whether _ltas5b was loaded. The field is
                    // therefore non-null whenever it is added.
                    AudioSequence ltas5Sequence = InitializeAudioSequence(_ltas5, _phraseOneAudio);
                    if (MediaSet.Audios.ContainsKey(new AudioLookup("LTAS_5b", Student.L1)))
                    {
                        ltas5Sequence.Audios.Add(_ltas5b);
                    }
                    StateManager.WaitFor(AudioManager.Play(ltas5Sequence));
                    break;

                case 8:
                    // Pause long enough to read the phrase; GetDelayForPhrase works out the
                    // length.
                    StateManager.WaitFor(GetDelayForPhrase(_phrases[0]));
                    break;

                    //Sets the location of the second text box.
                case 9:
                    _phraseTwoText = InitializeText(_phrases[1], 36);
                    _phraseTwoText.SetHighlightColor(255, 0, 255);
                    _phraseTwoText.TextAlignment = TextAlignment.Center;
                    _phraseTwoText.Width = 320;
                    _phraseTwoText.Height = 200;
                    _phraseTwoText.Pressed += delegate
                    {
                        AudioManager.Play(_phraseTwoAudio);
                        TimeOutManager.Restart();
                        if (_phraseOneText.IsFlashing)
                        {
                            _phraseOneText.StopFlashing();
                        }
                        if (_phraseTwoText.IsFlashing)
                        {
                            _phraseTwoText.StopFlashing();
                        }
                        NavBar.Unhighlight(NavBarButton.MoveOn);
                    };
                    break;

                case 10:
                    _phraseTwoText.RegPoint = new Point(0, _phraseOneText.Height / 2);
                    // Both boxes are 320 wide, so the first covers x 76 to 396 and the second x
                    // 418 to 738, side by side at the same height.
                    _phraseTwoText.Location = new Point(418, 200);
                    StateManager.WaitFor(AudioManager.Play(_phraseTwoAudio));
                    break;

                case 11:
                    StateManager.WaitFor(Delay(750));
                    break;

                case 12:
                    if (Student.L1 != Language.English)
                    {
                        StateManager.WaitFor(AudioManager.Play(_phraseDef2));
                    }
                    break;

                case 13:
                    AudioSequence ltas5Sequence2 = InitializeAudioSequence(_ltas5, _phraseTwoAudio);
                    if (MediaSet.Audios.ContainsKey(new AudioLookup("LTAS_5b", Student.L1)))
                    {
                        ltas5Sequence2.Audios.Add(_ltas5b);
                    }
                    StateManager.WaitFor(AudioManager.Play(ltas5Sequence2));
                    break;

                case 14:
                    StateManager.WaitFor(GetDelayForPhrase(_phrases[1]));
                    break;

                case 15:
                    StateManager.WaitFor(AudioManager.Play(_ltas6));
                    break;

                // Ends the presentation. Flashing turns off so presses highlight again, both
                // phrases become pressable, MoveOn is shown and input is enabled. The state then
                // waits here for move-on or a timeout.
                case 16:
                    _flashTexts = false;
                    _phraseOneText.Enable();
                    _phraseTwoText.Enable();
                    NavBar.EnableButton(NavBarButton.MoveOn, false);
                    NavBar.LegacyShow(false, false);
                    EnableUserInput(15000);
                    // While LTAS_8 plays, both phrases flash, and while LTAS_9 plays, MoveOn is
                    // highlighted. AudioManager_AudioStarted and AudioManager_AudioStopped react
                    // to the same audio names as well.
                    _ltas8.Started += delegate
                    {
                        _phraseTwoText.StartFlashing();
                        _phraseOneText.StartFlashing();
                    };
                    _ltas8.Stopped += delegate
                    {
                        if (_phraseTwoText != null)
                        {
                            _phraseTwoText.StopFlashing();
                        }
                        if (_phraseOneText != null)
                        {
                            _phraseOneText.StopFlashing();
                        }
                    };
                    _ltas9.Started += (s, e) => NavBar.Highlight(NavBarButton.MoveOn);
                    _ltas9.Stopped += (s, e) => NavBar.Unhighlight(NavBarButton.MoveOn);
                    // Not waited on. The default case then repeats, so the student leaves this
                    // state through OnMoveOnButton or PerformActivitySpecificAction.
                    AudioManager.PlayInstruction(InitializeAudioSequence(_ltas8, _ltas9));
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Allows 1000 ms plus 500 ms per word, counting words as pieces of a whitespace split.
        /// "the big dog" gives 3 words and 2500 ms. Split keeps empty pieces, so a double space
        /// adds a word, and an empty phrase counts as one piece, giving 1500 ms.
        /// </summary>
        private WaitEvent GetDelayForPhrase(string phrase)
        {
            int words = phrase.Split().Length;
            return Delay(1000 + words * 500);
        }
        #endregion

        #region LookForWords

        /// <state>
        /// <name>LookForWords</name>
        /// <order>4</order>
        /// <description>Plays the narrator prompting the students to look for the words in the book.</description>
        /// </state>
        [Imagine.Interface.Attributes.State(LookForWordsState)]
        public void LookForWords()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // A _comprehensionTimesThrough of 1, the value Intro sets, plays
                    // ComprehensionQuestion; any other value plays ComprehensionQuestion2.
                    string comprehensionAudioName = _comprehensionTimesThrough == 1
                        ? "ComprehensionQuestion"
                        : "ComprehensionQuestion2";

                    _ltas14 = InitializeAudio("LTAS_14", AudioType.Instructions, AudioRequirement.Optional, true);
                    _ltas39 = InitializeAudio("LTAS_39", AudioType.Instructions, AudioRequirement.Required, true);
                    _comprehensionQuestionAudio = InitializeAudio(comprehensionAudioName, AudioType.Instructions, AudioRequirement.Optional, true);
                    _ltas39b = InitializeAudio("LTAS_39b", AudioType.Instructions, AudioRequirement.Required, true);

                    break;

                case 1:
                    // The question is framed by LTAS_14, LTAS_39 and LTAS_39b and played as an
                    // instruction, so the Listen button can replay it.
                    var questionSequence = InitializeAudioSequence(new [] { _ltas14, _ltas39, _comprehensionQuestionAudio, _ltas39b });
                    StateManager.WaitFor(AudioManager.PlayInstruction(questionSequence));
                    break;

                case 2:
                    // Frees the animation video and replay button if PlayStoryAnimation left them,
                    // and nulls the fields so the null checks in the audio handlers and
                    // OnMoveOnButton skip them.
                    if (_animation != null)
                    {
                        _animation.Dispose();
                        _animation = null;
                    }

                    if (_animationPlay != null)
                    {
                        _animationPlay.Dispose();
                        _animationPlay = null;
                    }

                    break;

                case 3:
                    // This state is entered from interaction 2 of SetupFirstPage, after the cover
                    // is built, so the 3 passed here makes SetupFirstPage go on from that point
                    // rather than rebuild the cover.
                    StateManager.GoToState(SetupFirstPageState, 3);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region PlaystoryAnimation
        /// <state>
        /// <name>PlayStoryAnimation</name>
        /// <order>4</order>
        /// <description>Shows the student the animation associated with the story.</description>
        /// </state>
        [Imagine.Interface.Attributes.State(PlayStoryAnimationState)]
        public void PlayStoryAnimation()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Loads the animation media afresh and resets the viewing count for this
                    // visit.
                    _animationIntro = InitializeAudio("AnimationIntro", AudioType.Word, AudioRequirement.Optional, true);
                    _ltas44 = InitializeAudio("LTAS_44", AudioType.Word, AudioRequirement.Optional, true);
                    _ltas45 = InitializeAudio("LTAS_45", AudioType.Word, AudioRequirement.Optional, true);
                    _animationPlay = InitializeGraphic("AnimationPlay");
                    _animation = InitializeVideo("Animation");
                    _animationTimesThrough = 0;
                    break;

                case 1:
                    _animation.Location = new Point(0, 0);
                    _animationPlay.Location = new Point(0, 0);
                    _animationPlay.Visible = false;
                    _animationPlay.ZIndex = 99;
                    _animationPlay.Disable();
                    // Pressing the replay button stops the prompts and jumps back to interaction
                    // 2, which plays the video again and raises _animationTimesThrough.
                    _animationPlay.Pressed += delegate
                        {
                            DisableUserInput();
                            AudioManager.InterruptAudioSequence();
                            StateManager.GoToInteraction(2);
                        };



                    // Disposes the book pages and empties the media caches before the animation,
                    // so the next reading rebuilds everything from the cover.
                    CleanUpBook();
                    StateManager.WaitFor(AudioManager.Play(_animationIntro));
                    break;

                case 2:
                    _animationTimesThrough++;
                    DisableUserInput();
                    _animationPlay.Visible = false;
                    _animation.Location = new Point(0, 0);
                    StateManager.WaitFor(_animation.Play());
                    break;

                // After the video ends it is stopped, and the replay button and the MoveOn button
                // are shown.
                case 3:
                    _animation.Stop();
                    _animationPlay.Visible = true;
                    _animationPlay.Enable();
                    NavBar.EnableButton(NavBarButton.MoveOn, false);
                    break;

                case 4:
                    EnableUserInput(15000);
                    // The first viewing speaks LTAS_44 and LTAS_45. After a replay, when
                    // _animationTimesThrough is 2 or more, the prompt is only stored as the last
                    // instruction, so it is heard again only through the Listen button.
                    if (_animationTimesThrough <= 1)
                    {
                        AudioManager.PlayInstruction(new AudioSequence(_ltas44, _ltas45));
                    }
                    else
                    {
                        AudioManager.SetLastInstruction(new AudioSequence(_ltas44, _ltas45));
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }

        #endregion

        /// <summary>
        /// Sets up the first page of the book.
        /// </summary>
        #region SetUpFirstPage
        readonly System.Threading.ManualResetEvent _state300LoadingComplete = new System.Threading.ManualResetEvent(false);

        /// <summary>
        /// Builds the cover page and, under it, the first story page, reads the cover, and then
        /// waits for a flip into ReadingThroughTheBook.
        /// </summary>
        [Imagine.Interface.Attributes.State(SetupFirstPageState)]
        public void SetupFirstPage()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Resets the event so a skip during this pass waits until the next page has
                    // been built in interaction 4.
                    _state300LoadingComplete.Reset();
                    // Clears the previous pass's pages and caches and sets the page index back to
                    // 1. This must come before InitializeCoverMedia, whose dictionary Add calls
                    // would clash with keys left from an earlier pass.
                    CleanUpBook();
                    _finishingBook = false;
                    InitializeCoverMedia();
                    break;

                case 1:
                    PlaceCoverGraphics();
                    List<IReadable> elements = SetUpCoverReadablePageElements();
                    // The cover is page 0, built on the cover sprite with the readable title and
                    // author elements and no extra page elements.
                    _page = new Page(this, _dateTime, 0, _pageSprite, elements, null);
                    _pages.Add(_page);
                    _page.FlipBegan += delegate { StopFingerSlide(); };
                    // A corner click on the cover always flips it, unlike story pages, which check
                    // for the last page.
                    _page.ClickedCorner += delegate
                    {
                        AudioManager.InterruptAudioSequence();
                        DisableUserInput();
                        _page.Flip();
                    };
                    // A completed flip disposes the cover and enters ReadingThroughTheBook, which
                    // takes _nextPage as the current page. Swipe flips disable input here; corner
                    // clicks disabled it before flipping.
                    _page.FlipCompleted += (sender, args) =>
                    {
                        if (args.Type == FlipType.Swipe)
                        {
                            DisableUserInput();
                        }
                        _page.Dispose();
                        StateManager.GoToState(ReadingThroughTheBookState);
                    };

                    _page.IsInFront = true;
                    _page.Visible = true;
                    // Building the page 1 model also replaces _pageSprite with that page's
                    // background, so the size changes in interaction 2 apply to the next page's
                    // sprite, not the cover's.
                    _nextPageModel = InitPageModelAndBackground(_currentPageIndex);
                    break;

                case 2:
                    _pageSprite.Width = 800;
                    _pageSprite.Height = 600;
                    // On the second pass (_timesBookPlayed of 1) with a comprehension or animation
                    // dataset, this leaves for LookForWords, which comes back at interaction 3.
                    // When the count is not 1, it goes on to interaction 3 at once.
                    CheckIfAnimationOrComprehensionDataSet();
                    break;

                case 3:
                    // Extra set-up prompts are considered only for a non-standalone re-read;
                    // HandleBookLoaded decides between them using the flags Intro set.
                    if (!_isStandAlone && _timesBookRead >= 1)
                    {
                        HandleBookLoaded();
                    }
                    break;
                case 4:
                    // The next page is built hidden, disabled, at the origin and one ZIndex below
                    // the cover, so a flip reveals it underneath.
                    _nextPage = InitPageView(_nextPageModel);
                    _nextPage.Disable();
                    _nextPage.ZIndex = _page.ZIndex - 1;
                    _nextPage.Location = Point.Origin;
                    _nextPage.Visible = false;
                    
                    _state300LoadingComplete.Set();

                    // Reads the cover aloud and stores its audio as the last instruction.
                    // PromptTurnPage in interaction 5 may replace that stored instruction.
                    StateManager.WaitFor(_page.Read());
                    AudioManager.SetLastInstruction(_page.GetAudio());
                    break;

                case 5:
                    _nextPage.Visible = true;
                    PromptTurnPage();
                    EnableUserInput(15000);
                    _page.Enable();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Starts the finger at the page's right edge, centred vertically, and slides it to three
        /// quarters of the page width in 1500 ms. With a page 800 wide and a finger 100 wide it
        /// runs from x 700 to x 600. FirstFingerMoveCompleted repeats the swipe once, and
        /// SecondFingerMoveCompleted parks the finger off screen.
        /// </summary>
        protected void SlideFingerIcon()
        {
            //Set starting points
            _fingerSwipe.Location = new Point(_page.Width - _fingerSwipe.Width, (_page.Height - _fingerSwipe.Height) / 2);
            _fingerSwipe.ZIndex = _page.ZIndex + 1;
            _fingerSwipe.MoveCompleted += FirstFingerMoveCompleted;

            //Send first swipe
            _fingerSwipe.MoveTo(new Point(_page.Width * 0.75, _fingerSwipe.Y), 1500, EaseType.LinearTween, 0);
        }

        /// <summary>
        /// Swaps itself out for the second handler before starting the repeat swipe, so the finger
        /// swipes twice and then stops.
        /// </summary>
        protected void FirstFingerMoveCompleted(object sender, EventArgs e)
        {
            //remove move completed delegate
            _fingerSwipe.MoveCompleted -= FirstFingerMoveCompleted;
            _fingerSwipe.MoveCompleted += SecondFingerMoveCompleted;

            //place the finger back on the right side of the page
            _fingerSwipe.Location = new Point(_page.Width - _fingerSwipe.Width, (_page.Height - _fingerSwipe.Height) / 2);

            //swipe the finger to the left again
            _fingerSwipe.MoveTo(new Point(_page.Width * 0.75, _fingerSwipe.Y), 1500, EaseType.LinearTween, 0);
        }

        protected void SecondFingerMoveCompleted(object sender, EventArgs e)
        {
            _fingerSwipe.Location = new Point(-_fingerSwipe.Width, 0);
            _fingerSwipe.MoveCompleted -= SecondFingerMoveCompleted;
        }

        /// <summary>
        /// Called when a flip begins. Removes both chained handlers so no queued swipe restarts,
        /// stops the motion and parks the finger just off the left edge.
        /// </summary>
        protected void StopFingerSlide()
        {
            //remove move completed delegate(s)
            _fingerSwipe.MoveCompleted -= FirstFingerMoveCompleted;
            _fingerSwipe.MoveCompleted -= SecondFingerMoveCompleted;

            _fingerSwipe.StopMovement();
            _fingerSwipe.Location = new Point(-_fingerSwipe.Width, 0);
        }

        #endregion

        #region ReadingThroughTheBook

        /// <state>
        /// <name>ReadingThroughTheBook</name>
        /// <order>301</order>
        /// <description>User is presented textual and visual elements.</description>
        /// </state>
        [Imagine.Interface.Attributes.State(ReadingThroughTheBookState)]
        public virtual void ReadingThroughTheBook()
        {
            // Entered once per page. The page built in the previous visit becomes current, the
            // following page is prepared behind it, and the flip handlers re-enter this state
            // until the last page.
            switch (StateManager.Interaction)
            {
                case 0:
                    // The new current page was placed one ZIndex below the old one, so raising it
                    // by 1 returns it to the front layer. The next page then goes one below it,
                    // repeating the same layering.
                    _page = _nextPage;
                    _page.IsInFront = true;
                    _page.ZIndex += 1;  //Move this page in front
                    // On the last page no further model is built, so _nextPageModel and _nextPage
                    // keep their earlier values.
                    if (_currentPageIndex < _endPageIndex)
                    {
                        _nextPageModel = InitPageModelAndBackground(_currentPageIndex + 1);
                    }
                    break;

                case 1:
                    _pageSprite.Width = 800;
                    _pageSprite.Height = 600;
                    if (_currentPageIndex < _endPageIndex)
                    {
                        _nextPage = InitPageView(_nextPageModel);
                        _nextPage.Disable();
                        _nextPage.Location = Point.Origin;
                        _nextPage.ZIndex = _page.ZIndex - 1;    // Move next page below current page
                        _nextPage.Visible = false;
                    }
                    break;

                case 2:
                    // On the last page _nextPage is the same object as _page, so this line makes
                    // the current page visible.
                    _nextPage.Visible = true;
                    _page.FlipBegan += (sender, args) => StopFingerSlide();
                    
                    // A corner click flips only while pages remain; on the last page the click
                    // does nothing.
                    _page.ClickedCorner += (sender, args) =>
                    {
                        if (_currentPageIndex < _endPageIndex)
                        {
                            AudioManager.InterruptAudioSequence();
                            DisableUserInput();
                            _page.Flip();
                        }
                    };
                    // Each finished flip moves the index on and re-enters this state while the
                    // index is within the end. With an end index of 10, a flip from page 9 gives
                    // 10 and re-enters; page 10 cannot be flipped by a corner click.
                    _page.FlipCompleted += (sender, args) =>
                    {
                        if (++_currentPageIndex <= _endPageIndex)
                        {
                            if (args.Type == FlipType.Swipe)
                            {
                                DisableUserInput();
                            }
                            DisableUserInput();
                            _page.Dispose();
                            StateManager.GoToState(ReadingThroughTheBookState);
                        }
                    };
                    // A word click stops any audio still playing and detaches the word handlers
                    // from the previous word's audio, so its Stopped event cannot clear the new
                    // word's highlight. The lowercased word and its occurrence number are kept for
                    // WordClicked.
                    _page.WordMouseLeftButtonClick += delegate(object sender, TextBoxWordEventArgs args)
                    {
                        _page.Unhighlight();
                        if (!AudioManager.IsFinished)
                        {
                            AudioManager.InterruptAudio();
                            if (_wordAudio != null)
                            {
                                _wordAudio.Started -= WordAudioStarted;
                                _wordAudio.Stopped -= WordAudioStopped;
                            }
                        }
                        _lastClickedWord = args.Word.ToLower();
                        _lastClickedInstance = args.Instance;
                        StateManager.GoToState(WordClickedState);
                    };
                    // Rebuilt on every page so that _moveOnSequence is ready when BookDone runs
                    // after the last page.
                    SetUpEndingAudioSequence();
                    break;
                    case 3:
                    _page.Location = Point.Origin;
                      break;

                case 4:
                    // Reads the page aloud, then stores its audio as the last instruction for
                    // replay.
                    StateManager.WaitFor(_page.Read());
                    AudioManager.SetLastInstruction(_page.GetAudio());
                    break;

                case 5:
                    // Only the last page ends the reading: flipping is locked, the read count goes
                    // up and BookDone starts the move-on prompts.
                    if (_currentPageIndex == _endPageIndex)
                    {
                        DisableUserInput();
                        _page.UserCanFlip = false;
                        _timesBookRead++;
                        BookDone();
                    }
                    break;

                case 6:
                    EnableUserInput(15000);
                    _page.Enable();
                    _page.UserCanOnlyFlip = false;
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The first reading (_timesBookPlayed of 0) ends with LTAS_move_on, which highlights
        /// MoveOn, plus two extra prompts; later readings use LTAS_lets_go. Without printing, the
        /// first sequence is LTAS_click, LTAS_move_on, LTAS_click_b, LTAS_to_hear_again,
        /// LTAS_lets_go2.
        /// </summary>
        protected virtual void SetUpEndingAudioSequence()
        {
            IAudio target;
            if (_timesBookPlayed < 1)
            {
                target = InitializeAudio("LTAS_move_on", AudioType.Instructions, AudioRequirement.Optional, true);
                target.Started += (s, e) => NavBar.Highlight(NavBarButton.MoveOn);
                target.Stopped += (s, e) => NavBar.Unhighlight(NavBarButton.MoveOn);
            }
            else
            {
                target = InitializeAudio("LTAS_lets_go", AudioType.Instructions, AudioRequirement.Optional, true);
            }

            // SetUpPrinting creates a new _moveOnSequence, so it must run before the Add calls
            // below.
            SetUpPrinting(target);

            if (_timesBookPlayed < 1)
            {
                _moveOnSequence.Audios.Add(InitializeAudio("LTAS_to_hear_again", AudioType.Word, AudioRequirement.Optional, true));
                _moveOnSequence.Audios.Add(InitializeAudio("LTAS_lets_go2", AudioType.Word, AudioRequirement.Optional, true));

            }
        }
        #endregion
      
        #region WordClicked
        /// <summary>
        /// Highlights the clicked occurrence of the word, then unsubscribes. The same cached audio
        /// object is reused for later clicks, and WordClicked subscribes it again each time.
        /// </summary>
        protected virtual void WordAudioStarted(object sender, AudioEventArgs args)
        {
            _page.HighlightText(_lastClickedWord, _lastClickedInstance);
            //Make sure this doesn't fire twice.
            IAudio audio = args.Audio;
            if (audio != null)
            {
                audio.Started -= WordAudioStarted;
            }
        }

        /// <summary>
        /// Clears the highlight and the stored click, then unsubscribes for the same reason as
        /// WordAudioStarted.
        /// </summary>
        protected virtual void WordAudioStopped(object sender, AudioEventArgs args)
        {
            _page.UnHighlightText(_lastClickedWord, _lastClickedInstance);
            _lastClickedWord = "";
            _lastClickedInstance = 0;

            //Make sure this doesn't fire twice.
            IAudio audio = args.Audio;
            if (audio != null)
            {
                audio.Stopped -= WordAudioStopped;
            }
        }

        /// <summary>
        /// Turns a page word into an audio asset name. "1,000" loses its comma, parses as an int
        /// and becomes "num1000"; "Don't!" loses its punctuation and becomes "dont". "-5" becomes
        /// "num-5" and then "num5", because the hyphen is punctuation. "3,000,000,000" overflows
        /// int, so it gets no prefix.
        /// </summary>
        protected string ConvertWordToAudioName(string word)
        {
            string name = word;

            if (Regex.IsMatch(name, @"\d,\d"))
            {
                name = name.Replace(",", "");
            }
            int tryParse;
            if (int.TryParse(name, out tryParse))
            {
                name = "num" + name;
            }

            name = Regex.Replace(name, "(\\p{P})", String.Empty);

            return name.ToLower().Trim(' ', '\'');
        }

        /// <state>
        /// <name>WordClicked</name>
        /// <order>302</order>
        /// <description>Plays the word audio that has been clicked.</description>
        /// </state>
        [Imagine.Interface.Attributes.State(WordClickedState)]
        public virtual void WordClicked()
        {
            // Interaction 0 loads and caches the word's audio if the name is not empty and not yet
            // cached; interaction 1 converts the word again with the same rules, so it looks up
            // the same key. It attaches the highlight handlers and plays the audio only when the
            // cache holds that name.
            switch (StateManager.Interaction)
            {
                case 0:
                    string audioName = ConvertWordToAudioName(_lastClickedWord);
                    if (!String.IsNullOrEmpty(audioName) && !_audio.ContainsKey(audioName))
                    {
                        _audio.Add(audioName, InitializeAudio(audioName, AudioType.Word, AudioRequirement.Optional, true));
                    }
                    break;

                case 1:
                    if (_audio.TryGetValue(ConvertWordToAudioName(_lastClickedWord), out _wordAudio))
                    {
                        _wordAudio.Started += WordAudioStarted;
                        _wordAudio.Stopped += WordAudioStopped;
                        AudioManager.Play(_wordAudio);
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region LetsGo

        /// <state>
        /// <name>LetsGo</name>
        /// <order>11</order>
        /// <description>Activity scoring screen. Click or touch it to look at how your readers did.</description>
        /// </state>
        [Imagine.Interface.Attributes.State(LetsGoState)]
        public virtual void LetsGo()
        {
            // Shows the ThisActivity button and plays LTAS_click, LTAS_lets_go and LTAS_to_go_on,
            // with that button highlighted while the sequence plays.
            switch (StateManager.Interaction)
            {
                case 0:
                    NavBar.EnableButton(NavBarButton.ThisActivity, false);
                    NavBar.LegacyShow(false, false);

                    IAudio ltas44 = InitializeAudio("LTAS_click", AudioType.Tutorial, AudioRequirement.Optional, true);
                    IAudio ltas45 = InitializeAudio("LTAS_lets_go", AudioType.Tutorial, AudioRequirement.Optional, true);
                    IAudio ltas46 = InitializeAudio("LTAS_to_go_on", AudioType.Instructions, AudioRequirement.Optional, true);

                    _letsGo = new AudioSequence(ltas44, ltas45, ltas46);
                    _letsGo.Started += (s, e) => NavBar.Highlight(NavBarButton.ThisActivity);
                    _letsGo.Stopped += (s, e) => NavBar.Unhighlight(NavBarButton.ThisActivity);
                    break;

                case 1:
                    AudioManager.PlayInstruction(_letsGo);
                    // The sequence is not waited on. Score data is passed on only from a
                    // dictionary that holds entries.
                    if (_masteryScoresData.Any())
                    {
                        SetMasteryScoresData(_masteryScoresData);
                    }
                    if (_percentageScoreData.Any())
                    {
                        SetPercentageScoresData(_percentageScoreData);
                    }
                    break;

                case 2:
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #endregion

        #region HelperMethods

        /// <summary>
        /// On the second pass, comprehension and animation datasets detour through LookForWords. On
        /// any other pass the state goes straight to interaction 3.
        /// </summary>
        protected virtual void CheckIfAnimationOrComprehensionDataSet()
        {
            if (_timesBookPlayed == 1)
            {
                if (ListenToAStoryDataBook.IsComprehensionDataSet(DataSet) ||
                    ListenToAStoryDataBook.IsAnimationDataSet(DataSet))
                {
                    StateManager.GoToState(LookForWordsState);
                }
            }
            else
            {
                StateManager.GoToNextInteraction();
            }
        }

        /// <summary>
        /// When printing is enabled and the dataset has a printout, the sequence starts with
        /// LTAS_38, which highlights PrintBook while it plays. Otherwise it is LTAS_click, then the
        /// target prompt, then LTAS_click_b.
        /// </summary>
        protected virtual void SetUpPrinting(IAudio target)
        {
            if (IsPrintingEnabled && ListenToAStoryDataBook.IsPrintoutDataSet(DataSet))
            {
                IAudio printingAudio= InitializeAudio("LTAS_38", AudioType.Tutorial, AudioRequirement.Optional, true);
                printingAudio.Started +=
                    (s, e) => NavBar.Highlight(NavBarButton.PrintBook);
                printingAudio.Stopped +=
                    (s, e) => NavBar.Unhighlight(NavBarButton.PrintBook);

                _moveOnSequence = InitializeAudioSequence(printingAudio,
                    InitializeAudio("LTAS_click", AudioType.Word, AudioRequirement.Required, true), target,
                    InitializeAudio("LTAS_click_b", AudioType.Word, AudioRequirement.Required, true));
            }
            else
            {
                _moveOnSequence = InitializeAudioSequence(InitializeAudio("LTAS_click", AudioType.Word, AudioRequirement.Required, true), target,
                    InitializeAudio("LTAS_click_b", AudioType.Word, AudioRequirement.Required, true));

            }
        }

        /// <summary>
        /// Uses _bookNumber and the dataset data, both of which Init sets before calling this.
        /// </summary>
        protected virtual void GetEndPageIndex()
        {
            _endPageIndex = ListenToAStoryDataBook.DetermineEndPageIndex(_bookNumber, _listenToAStoryData);
        }

        protected virtual void GetPhrases()
        {
            _phrases = ListenToAStoryDataBook.GetPhrases(DataSet, _listenToAStoryData);
        }

        /// <summary>
        /// A bookNumber of 0 means the current book. The model comes from the page's XML text
        /// properties, and the call replaces _pageSprite, which the callers rely on when they size
        /// and use it next.
        /// </summary>
        protected virtual PageModel InitPageModelAndBackground(int pageNumber, int bookNumber = 0,
            IPageSprite background = null)
        {
            if (bookNumber == 0)
            {
                bookNumber = _bookNumber;
            }
            string xml = ListenToAStoryDataBook.GetPageTextProperties(bookNumber, pageNumber, _listenToAStoryData);
            return InitPageModelAndBackground(xml, background);
        }

        /// <summary>
        /// Unless a background is passed in, the sprite is taken from the model. Either way
        /// _pageSprite changes to the page being built.
        /// </summary>
        protected PageModel InitPageModelAndBackground(string xmlTextProperties, IPageSprite background = null)
        {
            var model = new PageModel(this);
            model.CreateFromXML(xmlTextProperties);
            if (background == null)
            {
                _pageSprite = model.GetPageBackground();
            }
            else
            {
                _pageSprite = background;
            }
            return model;
        }

        /// <summary>
        /// Parses the page XML and turns each rollover into a clickable graphic with a highlight
        /// and an audio clip. It adds the drop box graphic if the book has one, then builds the
        /// Page from the model's readable elements plus these extras and records it in _pages.
        /// </summary>
        protected virtual Page InitPageView(string xmlString, PageModel pageModel)
        {
            XElement pageXmlElement = XElement.Load(System.Xml.XmlReader.Create(new StringReader(xmlString)));

            //Set up the rollovers.
            XElement rollovers = pageXmlElement.Element("rollovers");
            IEnumerable<XElement> rolloverElements;
            if (rollovers != null)
            {
                rolloverElements = rollovers.Elements("rollover");
            }
            else
            {
                rolloverElements = new List<XElement>();
            }
            List<PageElement> pageElements = new List<PageElement>();
            // Graphics are scaled to an 800-wide screen: a background 1600 wide gives a scale of
            // 0.5.
            double scale = 800 / _pageSprite.Width;
            foreach (XElement item in rolloverElements)
            {
                //Initialize the graphic.
                string graphicName = item.Element("graphicname").Value;
                 
                // A graphic name already in the cache is removed and loaded again, so each page
                // gets a newly initialized graphic for that name.
                if (!_graph.ContainsKey(graphicName))
                { 
                    _graph.Add(graphicName, InitializeGraphic(graphicName, null, true, true)); 
                }
                else
                {
                    _graph.Remove(graphicName);
                    _graph.Add(graphicName, InitializeGraphic(graphicName, null, true, true));
                }

                string graphicHighlightName = null;
                bool graphicHighlightExists = item.Element("graphicHighlightName") != null;
                // With a named highlight graphic, the highlight becomes the graphic's
                // HighlightSprite and a child of it; without one, a yellow tint is used as the
                // highlight effect.
                if (graphicHighlightExists)
                {
                    graphicHighlightName = item.Element("graphicHighlightName").Value;
                    if (!_graph.ContainsKey(graphicHighlightName))
                    {
                        _graph.Add(graphicHighlightName, InitializeGraphic(graphicHighlightName, null, true, true));
                    }
                     

                    else
                    {
                        _graph.Remove(graphicHighlightName);
                        _graph.Add(graphicHighlightName, InitializeGraphic(graphicHighlightName, null, true, true));
                    }

                    _graph[graphicName].HighlightSprite = _graph[graphicHighlightName];
                    _graph[graphicHighlightName].ChangeParentTo(_graph[graphicName], false);

                }
                else
                {
                    TintEffect tint = new TintEffect {TintColor = Colors.Yellow};
                    _graph[graphicName].HighlightEffect = tint;
                }



                //setup location for the graphic.
                string loc = item.Element("location").Value;
                // Locations such as "'120, 45'" are split on commas, spaces and apostrophes into
                // "120" and "45"; empty pieces are dropped.
                string[] locArr = loc.Split(new[] { ',', ' ', '\'' }, StringSplitOptions.RemoveEmptyEntries);
                double x = double.Parse(locArr[0]);
                double y = double.Parse(locArr[1]);
                Point location = new Point(x, y);
                _graph[graphicName].Location = location;

                // The highlight graphic gets its own location when graphicHighlightLocation is
                // given, otherwise the origin.
                if (graphicHighlightExists)
                {
                    bool graphicHighlightLocationExists = item.Element("graphicHighlightLocation") != null;
                    if (graphicHighlightLocationExists)
                    {
                        string graphicHighlightLocation = item.Element("graphicHighlightLocation").Value;
                        string[] graphicHighlightLocationArr = graphicHighlightLocation.Split(new[] { ',', ' ', '\'' },
                            StringSplitOptions.RemoveEmptyEntries);
                        double highlightX = double.Parse(graphicHighlightLocationArr[0]);
                        double highlightY = double.Parse(graphicHighlightLocationArr[1]);
                        Point highlightLocation = new Point(highlightX, highlightY);
                        _graph[graphicHighlightName].Location = highlightLocation;
                    }
                    else
                    {
                        _graph[graphicHighlightName].Location = Point.Origin;
                    }
                }



                //Initialize the audio.
                string audioName = item.Element("audioname").Value;
                // Rollover audio uses the same name conversion as clicked words, so both look up
                // the same cache key.
                audioName = ConvertWordToAudioName(audioName);
                if (!_audio.ContainsKey(audioName))
                {
                    _audio.Add(audioName, InitializeAudio(audioName, AudioType.Word, AudioRequirement.Optional, true));
                }

                //Add it to the pageElementList.
                _graph[graphicName].Effect = new PageEffect();
                pageElements.Add(new ReadableGraphicPageElement(this, new AudioSequence(_audio[audioName]), _graph[graphicName], scale, null));
            }

            //Add the dropbox
            if (ListenToAStoryDataBook.GetPageTextDropBox(_bookNumber, pageModel.Number) != null)
            {
                _graph.Add(ListenToAStoryDataBook.GetPageTextDropBox(_bookNumber, pageModel.Number), InitializeGraphic(ListenToAStoryDataBook.GetPageTextDropBox(_bookNumber, pageModel.Number), null, false, true));
                _graph[ListenToAStoryDataBook.GetPageTextDropBox(_bookNumber, pageModel.Number)].Location = ListenToAStoryDataBook.GetPageTextDropBoxLocation(_bookNumber, pageModel.Number);
                pageElements.Add(new GraphicPageElement(this, _graph[ListenToAStoryDataBook.GetPageTextDropBox(_bookNumber, pageModel.Number)], scale, null, false));
            }



            // The page number comes from the model and the sprite is the one set when the model
            // was built. The model's elements are the readable text; pageElements are the rollover
            // graphics and any drop box.
            Page pageView = new Page(this, _dateTime, pageModel.Number, _pageSprite,
                pageModel.GetPageElements(bookNumber: _bookNumber).Cast<IReadable>().ToList(), pageElements);


            _pages.Add(pageView);

            return pageView;
        }

        /// <summary>
        /// Looks up the same XML text properties the model was built from, so the view and the
        /// model describe the same page.
        /// </summary>
        protected virtual Page InitPageView(PageModel pageModel)
        {
            string xml = ListenToAStoryDataBook.GetPageTextProperties(_bookNumber, pageModel.Number, _listenToAStoryData);
            return InitPageView(xml, pageModel);
        }

        /// <summary>
        /// With _playSequenceIntroInstructions set, plays LTAS_14 and LTAS_15 and waits. With
        /// _showSequenceHelpPage set, jumps to interaction 4. Intro sets both flags to false.
        /// </summary>
        private void HandleBookLoaded()
        {
            if (_playSequenceIntroInstructions)
            {
                StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(
                            InitializeAudio("LTAS_14", AudioType.Instructions, AudioRequirement.Optional, true), InitializeAudio("LTAS_15", AudioType.Instructions, AudioRequirement.Optional, true))));
            }
            else if (_showSequenceHelpPage)
            {
                StateManager.GoToInteraction(4);
                return;
            }
        }

        /// <summary>
        /// Needs the cover keys that InitializeCoverMedia adds. The title reads its own audio; the
        /// author reads LTAS_written_by, the author audio, then LTAS_written_by_b. An illustrator
        /// line is added only if both its audio and its graphic were cached.
        /// </summary>
        protected virtual List<IReadable> SetUpCoverReadablePageElements()
        {
            var scale = (800 / _pageSprite.Width);

            AudioSequence authorAudioSequence = InitializeAudioSequence(InitializeAudio("LTAS_written_by", AudioType.Instructions, AudioRequirement.Required, true),
                _audio["author"], InitializeAudio("LTAS_written_by_b", AudioType.Instructions, AudioRequirement.Required, true));

            var elements = new List<IReadable>()
            {
                new ReadableGraphicPageElement(this, new AudioSequence(_audio["title"]), _graph["title"], scale, _graph["title_hi"]),
                new ReadableGraphicPageElement(this, authorAudioSequence, _graph["author"], scale, _graph["author_hi"])
            };

            if (_audio.ContainsKey("illustrator") && _graph.ContainsKey("illustrator"))
            {
                AudioSequence illustratorAudioSequence =
                    InitializeAudioSequence(
                        InitializeAudio("LTAS_illustrated_by", AudioType.Instructions, AudioRequirement.Required, true),
                        _audio["illustrator"],
                        InitializeAudio("LTAS_illustrated_by_b", AudioType.Instructions, AudioRequirement.Required, true));

                elements.Add(new ReadableGraphicPageElement(this, illustratorAudioSequence, _graph["illustrator"], scale, _graph["illustrator_hi"]));
            }
            return elements;
        }

        /// <summary>
        /// The cover locations come as a list indexed title 0, author 1, illustrator 2. The
        /// illustrator is placed whenever its graphic exists, even if its audio does not.
        /// </summary>
        protected virtual void PlaceCoverGraphics()
        {
            _pageSprite.Location = Point.Origin;
            _graph["title"].Location = ListenToAStoryDataBook.GetCoverItemLocs(DataSet, _listenToAStoryData)[0];
            _graph["author"].Location = ListenToAStoryDataBook.GetCoverItemLocs(DataSet, _listenToAStoryData)[1];
            if (_graph.ContainsKey("illustrator"))
            {
                _graph["illustrator"].Location = ListenToAStoryDataBook.GetCoverItemLocs(DataSet, _listenToAStoryData)[2];
            }
        }

        /// <summary>
        /// The illustrator graphic is checked in the media set by name. Its audio is checked under
        /// English, whatever the student's first language.
        /// </summary>
        protected virtual void InitializeCoverMedia()
        {
            //Initialize page backgrounds
            _pageSprite = InitializePageSprite("cover");

            //Initialize graphics
            _graph.Add("title", InitializeGraphic("title", null, false, true));
            _graph.Add("title_hi", InitializeGraphic("title_hi", null, false, true));
            _graph.Add("author", InitializeGraphic("author", null, false, true));
            _graph.Add("author_hi", InitializeGraphic("author_hi", null, false, true));

            if (MediaSet.Graphics.ContainsKey("illustrator"))
            {
                _graph.Add("illustrator", InitializeGraphic("illustrator", null, false, true));
                _graph.Add("illustrator_hi", InitializeGraphic("illustrator_hi", null, false, true));
            }

            //Initialize audio 
            _audio.Add("title", InitializeAudio("title", AudioType.Word, AudioRequirement.Optional, true));
            _audio.Add("author", InitializeAudio("author", AudioType.Word, AudioRequirement.Optional, true));

            if (MediaSet.Audios.ContainsKey(new AudioLookup("illustrator", Language.English)))
            {
                _audio.Add("illustrator", InitializeAudio("illustrator", AudioType.Word, AudioRequirement.Optional, true));
            }
        }

        /// <summary>
        /// Ends a reading. A standalone run goes straight to LetsGo. Otherwise flipping is locked,
        /// MoveOn is shown only after the first reading (count 1 after the increment), ThisActivity
        /// always, and PrintBook when printing applies, and then the move-on prompts play.
        /// </summary>
        protected virtual void BookDone()
        {
            _page.Enable();
            _finishingBook = true;
            _timesBookPlayed++;
            EnableUserInput(15000);
            if (_isStandAlone)
            {
                StateManager.GoToState(LetsGoState);
            }
            else
            {
                _page.UserCanFlip = false;
                if (_timesBookPlayed < 2)
                {
                    NavBar.EnableButton(NavBarButton.MoveOn, false);
                }
                NavBar.EnableButton(NavBarButton.ThisActivity, false);
                NavBar.LegacyShow(false, false);
                if (IsPrintingEnabled && ListenToAStoryDataBook.IsPrintoutDataSet(DataSet))
                {
                    NavBar.EnableButton(NavBarButton.PrintBook, false);
                    NavBar.LegacyShow(false, false);
                }

                //start movement sequence
                AudioManager.PlayInstruction(_moveOnSequence);
            }
        }

        /// <summary>
        /// Resets the page index to 1, moves each undisposed page off screen and disposes of it,
        /// and replaces the page list and both media caches with empty ones. Graphics and audio
        /// held only by the caches are dropped, not disposed here.
        /// </summary>
        protected void CleanUpBook()
        {
            _currentPageIndex = 1;
            if (_pages != null && _pages.Count > 0)
            {
                foreach (var page in _pages)
                {

                    if (!page.IsDisposed)
                    {
                        page.Location =SpriteConstants.OffscreenLocation;
                        page.Dispose();
                    }
                }
                _pages = new List<Page>();
            }

            if (_graph != null && _graph.Count > 0)
            {
                _graph = null;
                _graph = new Dictionary<string, IGraphic>();
            }
            if (_audio != null && _audio.Count > 0)
            {
                _audio = null;
                _audio = new Dictionary<string, IAudio>();
            }
        }
       #endregion
        #region Timedout/MoveOn
        /// <summary>
        /// In Intro and PresentTargetWords it waits for the intro media, removes the intro visuals
        /// and opens the book. In the book states it waits for the next page to be built, marks the
        /// book finished and routes on like a move-on.
        /// </summary>
        public override void PerformActivitySpecificAction()
        {
            switch (StateManager.State)
            {
                case IntroState:
                case PresentTargetWordsState:
                    DisableUserInput();
                    NavBar.DisableButton(NavBarButton.MoveOn);
                    _state1LoadingComplete.WaitOne();
                    CleanUpStatefromeStateOneAndTwo();
                    StateManager.GoToState(SetupFirstPageState);
                    break;

                case SetupFirstPageState:
                case ReadingThroughTheBookState:
                case WordClickedState:
                    DisableUserInput();
                    NavBar.DisableButton(NavBarButton.MoveOn);
                    //finish story
                    _state300LoadingComplete.WaitOne();
                    _finishingBook = true;
                    // A reading that ended on its last page was already counted by BookDone, so
                    // only a book left before its end is counted here.
                    if (_currentPageIndex != _endPageIndex)
                    {
                        _timesBookPlayed++;
                    }

                    CleanUpBook();
                    MoveOnForBookState301();
                    break;

                case PlayStoryAnimationState:
                    DisableUserInput();
                    NavBar.DisableButton(NavBarButton.MoveOn);

                    StateManager.GoToState(_timesBookPlayed == 1 ? LookForWordsState : 5);
                    break;
            }
        }


        private void CleanUpStatefromeStateOneAndTwo()
        {
            if (_bookOpening != null)
            {
                _bookOpening.Dispose();
                _bookOpening = null;
            }
            if (_readingCorner != null)
            {
                _readingCorner.Dispose();
                _readingCorner = null;
            }
            if (_readingCornerWBook != null)
            {
                _readingCornerWBook.Dispose();
                _readingCornerWBook = null;
            }
            if (_phraseOneText != null)
            {
                _phraseOneText.Dispose();
                _phraseOneText = null;
            }
            if (_phraseTwoText != null)
            {
                _phraseTwoText.Dispose();
                _phraseTwoText = null;
            }
        }
        
        /// <summary>
        /// Animation datasets always go to the animation. Otherwise a count of 1 starts the book
        /// again and a count of 2 cleans up and goes to LetsGo; any other count leaves the state as
        /// it is.
        /// </summary>
        protected virtual void MoveOnForBookState301()
        {
            //check to see if there is an animation aspect
            if (ListenToAStoryDataBook.IsAnimationDataSet(DataSet))
            {
                StateManager.GoToState(PlayStoryAnimationState);
            }
            else if (_timesBookPlayed == 1)
            {
                 StateManager.GoToState(SetupFirstPageState);
            }
            else if (_timesBookPlayed == 2)
            {
                CleanUpBook();
                // LetsGo is entered through the state machine, so it starts at its first
                // interaction.
                StateManager.GoToState(LetsGoState);
            }
        }

        /// <summary>
        /// Do something when the user moves on using the navigation bar.
        /// </summary>
        public override void OnMoveOnButton()
        {
            // The nav buttons, input and all audio are stopped before routing, so no prompt or
            // highlight carries over into the next state. In SetupFirstPage only these steps and
            // the base call run.
            NavBar.DisableButton(NavBarButton.MoveOn);
            NavBar.DisableButton(NavBarButton.ThisActivity);
            NavBar.DisableButton(NavBarButton.PrintBook);
            DisableUserInput();
            AudioManager.InterruptAllAudio();
            switch (StateManager.State)
            {
                case IntroState:
                case PresentTargetWordsState:
                    CleanUpStatefromeStateOneAndTwo();
                    StateManager.GoToState(SetupFirstPageState);
                    break;

                case ReadingThroughTheBookState:
                case WordClickedState:
                    MoveOnForBookState301();
                    break;

                // Leaving the animation disposes of the replay button and starts the book again
                // from the cover.
                case PlayStoryAnimationState:
                    if (_animationPlay != null)
                    {
                        _animationPlay.Dispose();
                        _animationPlay = null;
                    }
                    StateManager.GoToState(SetupFirstPageState);
                    break;
            }

            base.OnMoveOnButton();
        }

        /// <summary>
        /// In the book states Listen reads the current page again; elsewhere it replays the last
        /// stored instruction.
        /// </summary>
        public override void OnListenButton()
        {
            if (_page != null &&
                (StateManager.State == SetupFirstPageState ||
                 StateManager.State == ReadingThroughTheBookState ||
                 StateManager.State == WordClickedState))
            {
                _page.Read();
            }
            else
            {
                AudioManager.ReplayLastInstruction();
            }
        }
        /// <summary>
        /// In the book states each timeout plays this activity's prompt, and the base handling runs
        /// only from the third timeout on. For example, timeouts 1 and 2 return early and timeout 3
        /// reaches base.TimedOut.
        /// </summary>
        public override void TimedOut(int timedOutTimes)
        {
            switch (StateManager.State)
            {
                case SetupFirstPageState:
                case ReadingThroughTheBookState:
                case WordClickedState:
                    ThisActivityTimeOut();
                    if (timedOutTimes < 3)
                    {
                        return;
                    }
                    break;
            }
            base.TimedOut(timedOutTimes);
        }

        /// <summary>
        /// A finished book repeats the move-on prompts, or in standalone mode highlights
        /// ThisActivity and plays LTAS_click and LTAS_lets_go. An unfinished book repeats the
        /// turn-page prompt without replacing the last instruction.
        /// </summary>
        protected virtual void ThisActivityTimeOut()
        {
            if (_finishingBook)
            {
                if (_isStandAlone)
                {
                    NavBar.Highlight(NavBarButton.ThisActivity);
                    AudioManager.Play(new AudioSequence(
                        InitializeAudio("LTAS_click", AudioType.Instructions, AudioRequirement.Optional, true),
                        InitializeAudio("LTAS_lets_go", AudioType.Instructions, AudioRequirement.Optional, true)));
                }
                else
                {
                    AudioManager.PlayInstruction(_moveOnSequence);
                }
            }
            else
            {
                PromptTurnPage(false);
            }
        }
        /// <summary>
        /// Touch screens get the finger swipe and, by default, the emptyaudio asset stored as the
        /// last instruction; other screens play LTAS_turn_page, whose start shows the flashing
        /// corner highlight.
        /// </summary>
        protected void PromptTurnPage(bool playNoAudio = true)
        {
            if (IsTouchScreen)
            {
                SlideFingerIcon();
                if (playNoAudio)
                {
                    AudioManager.SetLastInstruction(InitializeAudio("emptyaudio", AudioType.Word, AudioRequirement.Optional, true));
                }
            }
            else
            {
                AudioManager.PlayInstruction(_turnPage);
            }
        }
        public override void TimedIn()
        {
        }
        #endregion
        #region Scoring
        #endregion
        #region AudioEvents
        /// <summary>
        /// Disposes of the book pages and empties the caches before the base class handles the
        /// button.
        /// </summary>
        public override void OnLetsGoButton()
        {
            CleanUpBook();
            base.OnLetsGoButton();
        }
        /// <summary>
        /// Reacts to audio by record name, on top of any per-audio handlers: phrase audio
        /// highlights its text, LTAS_8 flashes both phrases, LTAS_turn_page shows the corner
        /// highlight, and other prompts highlight nav buttons. The base handler runs after the
        /// switch.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "phrase1":
                    if (_phraseOneText != null)
                    {
                        _phraseOneText.Highlight();
                    }
                    break;

                case "phrase2":
                    if (_phraseTwoText != null)
                    {
                        _phraseTwoText.Highlight();
                    }
                    break;

                case "LTAS_8":
                    if (_phraseOneText != null)
                    {
                        _phraseOneText.StartFlashing();
                    }

                    if (_phraseTwoText != null)
                    {
                        _phraseTwoText.StartFlashing();
                    }
                    break;
                case "LTAS_9":
                    NavBar.Highlight(NavBarButton.MoveOn);
                    break;
                case "LTAS_turn_page":
                    if (_cornerHighlight != null)
                    {
                        _cornerHighlight.Visible = true;
                        _cornerHighlight.StartFlashing();
                    }
                    break;
                case "LTAS_44":
                    if (_animationPlay != null)
                    {
                        _animationPlay.StartFlashing();
                    }
                    break;
                case "LTAS_45":
                    NavBar.Highlight(NavBarButton.MoveOn);
                    break;


                case "LTAS_lets_go":
                case "LTAS_lets_go2":
                    NavBar.Highlight(NavBarButton.ThisActivity);
                    break;
            }
            base.AudioManager_AudioStarted(sender, e);
        }


        /// <summary>
        /// Undoes what AudioManager_AudioStarted did for the same names. LTAS_44 also checks
        /// IsDisposed, since the replay button can be disposed while that prompt is still playing.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "phrase1":
                    if (_phraseOneText != null)
                    {
                        _phraseOneText.Unhighlight();
                    }
                    break;

                case "phrase2":
                    if (_phraseTwoText != null)
                    {
                        _phraseTwoText.Unhighlight();
                    }
                    break;

                case "LTAS_8":
                    if (_phraseOneText != null)
                    {
                        _phraseOneText.StopFlashing();
                    }

                    if (_phraseTwoText != null)
                    {
                        _phraseTwoText.StopFlashing();
                    }
                    break;
                case "LTAS_9":
                    NavBar.Unhighlight(NavBarButton.MoveOn);
                    break;
                case "LTAS_turn_page":
                    if (_cornerHighlight != null)
                    {
                        _cornerHighlight.Visible = false;
                        _cornerHighlight.StopFlashing();
                    }
                    break;
                case "LTAS_44":
                    if (_animationPlay != null && !_animationPlay.IsDisposed)
                    {
                        _animationPlay.StopFlashing();
                    }
                    break;
                case "LTAS_45":
                    NavBar.Unhighlight(NavBarButton.MoveOn);
                    break;
                case "LTAS_lets_go":
                case "LTAS_lets_go2":
                    NavBar.Unhighlight(NavBarButton.ThisActivity);
                    break;
            }
            base.AudioManager_AudioStopped(sender, e);
        }
        #endregion
        #region PressEvents

        /// <summary>
        /// Press events reach the page's flip handling only when a page exists, it allows flipping
        /// and input is enabled; this is how swipe flips happen. The base handler always runs.
        /// </summary>
        public override void PressBegan(Point pressPoint, ISprite sprite)
        {
            if (_page != null && _page.UserCanFlip && UserInput.IsEnabled)
            {
                _page.PagePressBeganHandler(pressPoint);
            }
            base.PressBegan(pressPoint, sprite);
        }

        public override void PressMoved(Point pressPoint, ISprite sprite)
        {
            if (_page != null && _page.UserCanFlip && UserInput.IsEnabled)
            {
                _page.PagePressMovedHandler(pressPoint);
            }
            base.PressMoved(pressPoint, sprite);
        }

        public override void PressEnded(Point pressPoint, ISprite sprite)
        {
            if (_page != null && _page.UserCanFlip && UserInput.IsEnabled)
            {
                _page.PagePressEndedHandler(pressPoint);
            }
            base.PressEnded(pressPoint, sprite);
        }
        #endregion
    }
}
