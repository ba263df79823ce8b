/*
 * Runs a story-sequencing exercise in which the learner drags three picture cards into three
 * ordered slots labelled Principio, Mitad and Final and then presses Done. The activity is a state
 * machine: each [State] method steps through StateManager.Interaction values, and press, timer and
 * audio handlers switch states with GoToState. A first wrong answer opens a drop-down book of
 * story pages for a timed review, after which the question returns. A second wrong answer guides
 * the learner through each slot in turn with highlights and audio. Shared fields track filled
 * slots, the book's paging position and the points that set the mastery score.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Effects;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Static;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Components;

namespace Imagine.Activities.OrdenandoLaLectura
{
	[ActivitySequenceName("StoryRetelling")]
    [ActivityVisibility(ReleaseLevel.Adoption, ReleaseVisibility.What)]
    
    [ProductFeature(Product.Imagine)]
    
    public partial class OrdenandoLaLectura : Activity
    {
        #region Fields

        /// <summary>
        /// Text for the three target boxes, in slot order; PlaceIcons centres each label above its
        /// box.
        /// </summary>
        private readonly string[] _targetBoxLabels;
        /// <summary>
        /// Resting positions of the three target boxes after they slide in during MainPlay
        /// interaction 2.
        /// </summary>
        private readonly Point[] _targetBoxPoints;
        /// <summary>
        /// Starting positions of the target boxes, each exactly 800 px right of its resting point
        /// (827 - 27 = 800), so they slide in horizontally.
        /// </summary>
        private readonly Point[] _targetBoxStartPoints;
        /// <summary>
        /// Home positions for the choice cards. A card's home is picked by its page's 1-based
        /// Position, so Position 3 maps to index 2, (544, 308).
        /// </summary>
        private readonly Point[] _pagePoints;
        /// <summary>
        /// Four slots for the small book pages: index 0 stacks earlier pages off to the left, 1 and
        /// 2 are the two visible pages, and 3 stacks later pages to the right.
        /// </summary>
        private readonly Point[] _minBookLocations;
        /// <summary>
        /// Three slots for the enlarged book page: index 1 is the centred page, while 0 and 2 hold
        /// the pages before and after it off to either side.
        /// </summary>
        private readonly Point[] _maxBookLocations;
        /// <summary>
        /// Top-left corners of the three 200x100 drop rectangles, in slot order. A card snapped
        /// into a slot takes this exact location, which is how later drags detect that a card
        /// started in a slot.
        /// </summary>
        private readonly Point[] _hotSpotLocations;
        private readonly Color _fontColor;

        // Graphics
        private IGraphic _background;
        /// <summary>
        /// Drop-down panel that holds the book pages and the paging arrows; PlaceIcons hangs it
        /// from the bottom arrow, so it moves with the top arrow.
        /// </summary>
        private IGraphic _dropDownBackground;
        /// <summary>
        /// Blinking frame attached to the card the learner must place during each ForcedCorrect
        /// step; it is recreated on every entry to that state.
        /// </summary>
        private IGraphic _highlightGraphic;
        /// <summary>
        /// Tab that opens the review panel. MoveArrowTop is attached to it only in the Incorrect
        /// state.
        /// </summary>
        private IButtonSprite _topArrow;
        private IButtonSprite _bottomArrow;
        /// <summary>
        /// The active and the dimmed Done buttons share one location, and CheckToSeeIfAllAreFull
        /// shows one of them at a time, depending on whether every slot is filled.
        /// </summary>
        private IButtonSprite _doneButton;
        private IButtonSprite _disabledDoneButton;
        private IButtonSprite _leftArrow;
        private IButtonSprite _rightArrow;
        /// <summary>
        /// Target boxes whose index matches the slot index; flashing on one of them during
        /// ForcedCorrect shows the learner where the current card goes.
        /// </summary>
        private List<IButtonSprite> _targetBoxes;
        private List<IGraphic> _bookPages;
        /// <summary>
        /// The three draggable cards. Index i is the card named "choice(i+1)", and
        /// DoneButtonOnPressed counts the answer correct only when card i sits in slot i.
        /// </summary>
        private IGraphic[] _choices;
        private List<IText> _targetBoxText;

        // Media
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        /// <summary>
        /// Narration of the card to place during the current ForcedCorrect step.
        /// </summary>
        private IAudio _pageAudio;
        /// <summary>
        /// Slot-specific prompt (CR_16/17/18_esp) whose start makes the matching target box flash.
        /// </summary>
        private IAudio _locationAudio;
        private IAudio _instruct1B;
        private IAudio _instruct3B;

        // Dynamic Mediaset
        private AudioSequence _instructAudios;
        /// <summary>
        /// Sequence played in ForcedCorrect interaction 3: CR_12_esp followed by the slot-specific
        /// location prompt.
        /// </summary>
        private AudioSequence _locationAudios;
        /// <summary>
        /// Drop rectangles built in MainPlay interaction 3, one per slot in _hotSpotLocations
        /// order; index i is slot i throughout the file.
        /// </summary>
        private List<IRectangleSprite> _receivableRectangles;
        /// <summary>
        /// Occupancy of each drop rectangle: true while a card sits in it. The Done button is
        /// enabled only when every value is true.
        /// </summary>
        private Dictionary<IRectangleSprite, bool> _hotSpots;
        /// <summary>
        /// Narration per book page, loaded only for DataSet 1 or 10 and indexed like _bookPages.
        /// </summary>
        private List<IAudio> _pageAudios;

        //Reward Screen
        private readonly ISpanishRewardScreenFactory _rewardFactory;
        /// <summary>
        /// Created in the Reward state with the earned points and the maximum points.
        /// </summary>
        private ISpanishRewardScreen _rewardScreen;

        // Dynamic Data
        private OrdenandoLaLecturaDatasetData _datasetData;
        
        // Non Media Members
        private IActivityTimer _reviewTimer;
        /// <summary>
        /// Number of guided ForcedCorrect steps started so far. It is incremented only after a
        /// step's prompts finish, so handlers use _forcedCorrectCount - 1 for the current slot.
        /// </summary>
        private int _forcedCorrectCount;
        
        // State Control
        private int _currPageMinimized;
        /// <summary>
        /// Number of pages the data provider reports for the current DataSet. Incorrect builds one
        /// book page graphic per page.
        /// </summary>
        private int _numPages;
        /// <summary>
        /// Points left. They start at 3, lose 1 on the first wrong answer and 1 on every
        /// ForcedCorrect step, and the skill counts as mastered only when more than 1 point
        /// remains.
        /// </summary>
        private int _numPoints;
        /// <summary>
        /// Index of the book page shown enlarged while _isMaximized is true.
        /// </summary>
        private int _currPageMaximized;
        /// <summary>
        /// Set on entering Incorrect. From then on a wrong Done leads to ForcedCorrect, so
        /// Incorrect is entered at most once.
        /// </summary>
        private bool _secondTry;
        private const int FadeInMillis = 500;
        private const int SlideInMillis = 1000;
        private const int NumBoxes = 3;
        private const int NumTotalPoints = 3;
        /// <summary>
        /// One-minute review window; FinishReview runs when it expires.
        /// </summary>
        private const int ReviewTime = 60 * 1000; // 60,000
        private const int TimeOutInMillis = 10000;

        // State Constants
        protected const int MainPlay = 1;
        protected const int Incorrect = 2;
        protected const int Review = 3;
        protected const int MovePageState = 4;
        protected const int ReturnToQuestion = 5;
        protected const int ForcedCorrect = 6;
        protected const int Reward = 7;

        /// <summary>
        /// True while one book page is shown at 600x450. It decides whether the paging arrows and
        /// page presses use the small four-slot layout or the large three-slot layout.
        /// </summary>
        private bool _isMaximized;
        /// <summary>
        /// Location a card had when the drag began, recorded by OnPressBegan. OnPressEnded compares
        /// it with _hotSpotLocations to tell whether the card left a slot.
        /// </summary>
        private Point _prevPoint;
        /// <summary>
        /// Location of a book page just before it was enlarged, used when shrinking to put that
        /// page back on the same side. It is reset to Point.Origin whenever paging or review
        /// starts, so the old side is no longer assumed.
        /// </summary>
        private Point _pagePrevLocation;

        /// <summary>
        /// Mastery result keyed by the dataset's skill name, filled in Reward and passed to
        /// SetMasteryScoresData.
        /// </summary>
        private Dictionary<string, bool> _scoring; 

        #endregion

        #region Test Visible Members

        /// <summary>
        /// The test_ and Test properties expose internal sprites and state to derived test classes
        /// without letting them assign to them.
        /// </summary>
        protected List<IButtonSprite> test_targetBoxes
        {
            get { return _targetBoxes; }
        }

        protected IButtonSprite test_topArrow
        {
            get { return _topArrow; }
        }

        protected IButtonSprite test_bottomArrow
        {
            get { return _bottomArrow; }
        }

        protected IButtonSprite test_leftArrow
        {
            get { return _leftArrow; }
        }

        protected IButtonSprite test_rightArrow
        {
            get { return _rightArrow; }
        }

        protected IButtonSprite test_doneButton
        {
            get { return _doneButton; }
        }

        protected List<IGraphic> test_bookPages
        {
            get { return _bookPages; }
        }

        protected IGraphic[] test_choices
        {
            get { return _choices; }
        }

        protected int TestCurrPageMinimized
        {
            get { return _currPageMinimized; }
        }

        protected int TestCurrPageMaximized
        {
            get { return _currPageMaximized; }
        }

        protected int test_numPages
        {
            get { return _numPages; }
        }

        protected bool test_isMaximized
        {
            get { return _isMaximized; }
        }

        protected Dictionary<IRectangleSprite, bool> test_hotSpots
        {
            get { return _hotSpots; }
        }

        #endregion
        
        /// <summary>
        /// Lays out all fixed screen coordinates and asks the state manager to wait for the shared
        /// reward-screen media set before the activity proceeds.
        /// </summary>
        public OrdenandoLaLectura(ActivityDependencies dependencies, ISpanishRewardScreenFactory rewardFactory)
            : base(dependencies)
        {
            _targetBoxLabels = new[]
                {
                    "Principio", "Mitad", "Final"
                };
            _targetBoxPoints = new[]
                {
                    new Point(27, 75), new Point(280, 75), new Point(534, 75)
                };
            _targetBoxStartPoints = new[]
                {
                    new Point(827, 75), new Point(1080, 75), new Point(1334, 75)
                };
            _pagePoints = new[]
                {
                    new Point(42, 308), new Point(290, 308), new Point(544, 308)
                };
            _minBookLocations = new[]
                {
                    new Point(-290, 175), new Point(100, 175), new Point(435, 175), new Point(810, 175)
                };
            _maxBookLocations = new[]
                {
                    new Point(-600, 50), new Point(100, 50), new Point(810, 50)
                };
            _hotSpotLocations = new[]
                {
                    new Point(39, 88), new Point(292, 88), new Point(547, 88)
                };
            _fontColor = Colors.Orange;

            _rewardFactory = rewardFactory;
            
            // The reward screen's media comes from another media set, so it is added here, long
            // before Reward creates and downloads the screen.
            StateManager.WaitFor(AddMediaFromAnotherMediaSet("Component_SpanishRewardScreen", true));
        }

        #region Initialization

        /// <summary>
        /// Creates the empty collections and reads the dataset's page count and page data, which
        /// later states use to place cards and build the book.
        /// </summary>
        protected override void Init()
        {
            _targetBoxes = new List<IButtonSprite>();
            _choices = new IGraphic[NumBoxes];
            _targetBoxText = new List<IText>();

            var provider = new OrdenandoLaLecturaDataProvider(DynamicDataProvider);
            // _numPages and _datasetData.Pages both come from the same DataSet; cards are indexed
            // through Pages, while book pages count up to _numPages.
            _numPages = provider.GetNumPages(DataSet);
            _datasetData = provider.GetDatasetData(DataSet);

            _hotSpots = new Dictionary<IRectangleSprite, bool>();
            _receivableRectangles = new List<IRectangleSprite>();
            _pageAudios = new List<IAudio>();

            _scoring = new Dictionary<string, bool>();
        }

        #endregion

        #region States

        /// <summary>
        /// Opening sequence: load media, build and place sprites, slide in the target boxes, fade
        /// in the cards, play the instructions and wait for input. The default branch keeps the
        /// state on its last interaction until a handler changes state.
        /// </summary>
        [State(MainPlay)] // state 1
        public void MainPlay_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _numPoints = NumTotalPoints;
                    // Must run before case 1, because SetUpPages and PlaceIcons use the sprites
                    // and target boxes created here.
                    InitializeMediaForState1();

                    for (var i = 0; i < _datasetData.Pages.Count; i++)
                    {
                        // Card graphics are named choice1, choice2, ... in page order, so card i
                        // belongs to _datasetData.Pages[i].
                        _choices[i] = InitializeGraphic("choice" + (i + 1), null);
                    }
                    break;

                case 1:
                    _doneButton.Pressed += DoneButtonOnPressed;
                    SetUpPages();
                    PlaceIcons();

                    // Opacity is forced to 0 so that the fades below start from invisible.
                    _background.Opacity = 0;
                    _topArrow.Opacity = 0;

                    _background.FadeIn(FadeInMillis);
                    StateManager.WaitFor(_topArrow.FadeIn(SlideInMillis));
                    break;

                case 2:
                    for (var i = 0; i < _targetBoxes.Count; i++)
                    {
                        // Each box slides from its off-screen start point to its resting point,
                        // and the state waits for all three moves.
                        StateManager.WaitFor(_targetBoxes[i].MoveTo(_targetBoxPoints[i],
                                                                        SlideInMillis,
                                                                        EaseType.ExpoOut));
                    }
                    break;

                case 3:
                    for (int i = 0; i < NumBoxes; i++)
                    {
                        // Rectangles are built in slot order, so _receivableRectangles[i] is slot
                        // i for the answer check and for ForcedCorrect.
                        _receivableRectangles.Add(InitializeRectangleSprite(
                            new Rect(_hotSpotLocations[i].X, _hotSpotLocations[i].Y, 200, 100), null));
                    }

                    foreach (var choice in _choices)
                    {
                        StateManager.WaitFor(choice.FadeIn(FadeInMillis));
                    }
                    break;

                case 4:
                    for (var i = 0; i < NumBoxes; i++)
                    {
                        // All slots start empty. CheckToSeeIfAllAreFull treats an empty dictionary
                        // as full, so this must happen before the Done button is first evaluated.
                        _hotSpots.Add(_receivableRectangles[i], false);
                    }

                    // For DataSet 5 and below the state waits for the whole instruction sequence.
                    // Higher datasets start the audio and move straight on to enabling input.
                    if (DataSet <= 5)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios));
                    }
                    else
                    {
                        AudioManager.PlayInstruction(_instructAudios);
                    }
                    break;

                case 5:
                    EnableUserInput(15000);
                    break;
                    
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// First wrong answer: dims the cards, builds the book pages inside the drop-down panel,
        /// empties the slots, plays guidance and makes the top tab flash so the learner opens the
        /// review.
        /// </summary>
        [State(Incorrect)] // state 2
        public void Incorrect_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Points drop from 3 to 2 here. _secondTry makes the next wrong Done go to
                    // ForcedCorrect.
                    _numPoints--;
                    _secondTry = true;

                    DisableUserInput(true);

                    foreach (var choice in _choices)
                    {
                        choice.Disable();
                    }

                    _bookPages = new List<IGraphic>();

                    // Pages are numbered from 1 in their media names ("page1"...), but are stored
                    // from index 0.
                    for (var i = 1; i <= _numPages; i++)
                    {
                        var bookPage = InitializeGraphic("page" + i, null);
                        // Parenting each page to the drop-down panel makes it travel with the
                        // panel when the top tab slides.
                        bookPage.ChangeParentTo(_dropDownBackground);
                        bookPage.PressBegan += BookPageOnPressed;
                        _bookPages.Add(bookPage);

                        // Only DataSet 1 and 10 have page narration; _pageAudios stays empty
                        // otherwise, and every later read of it sits behind the same DataSet
                        // check.
                        if (DataSet == 1 || DataSet == 10)
                        {
                            var pageAudio = InitializeAudio("page" + i + "Audio", AudioType.Sfx, AudioRequirement.Mandatory);
                            _pageAudios.Add(pageAudio);
                        }
                    }

                    _instruct1 = InitializeAudio("CR_2_esp", AudioType.Instruction);
                    _instruct2 = InitializeAudio("CR_3_esp", AudioType.Instruction);
                    _instruct3 = InitializeAudio("CR_4_esp", AudioType.Instruction);

                    // Opening the panel starts the Review state.
                    _topArrow.PressBegan += MoveArrowTop;

                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_instruct1));

                    break;

                case 2:
                    // Every card returns home and every slot is marked empty, so the following
                    // CheckToSeeIfAllAreFull shows the dimmed Done button.
                    ResetChoices();
                    CheckToSeeIfAllAreFull();

                    StateManager.WaitFor(Delay(300));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(_instruct2));
                    break;

                case 4:
                    // Start layout for the small view: every page is shrunk and stacked in the
                    // right-hand slot, and then pages 0 and 1 are placed in the two visible slots,
                    // giving _currPageMinimized = 0.
                    foreach (var bookpage in _bookPages)
                    {
                        bookpage.ZIndex = 2;
                        bookpage.Resize(280, 210);
                        bookpage.Location = _minBookLocations[3];
                    }

                    _bookPages[0].Location = _minBookLocations[1];
                    _bookPages[1].Location = _minBookLocations[2];


                    // The instruction is not awaited, so the tab starts flashing while it plays.
                    AudioManager.PlayInstruction(_instruct3);
                    _topArrow.StartFlashing();
                    break;

                case 5:
                    _topArrow.Enable();

                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Timed review of the book: loads the review prompts, starts the one-minute timer, and
        /// enables paging, page enlarging and the button that closes the panel.
        /// </summary>
        [State(Review)] // state 3
        public void Review_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Clearing the remembered location makes the first enlarge and shrink place
                    // the page on the left visible slot unless it is the last page.
                    _pagePrevLocation = Point.Origin;
                    _topArrow.StopFlashing();
                    _topArrow.ShowNormal();

                    DisableUserInput(true);

                    _instruct1 = InitializeAudio("CR_5_esp", AudioType.Instruction);
                    _instruct2 = InitializeAudio("CR_6_esp", AudioType.Instruction);

                    // The extra CR_19_esp prompt makes the first page flash through
                    // AudioManager_AudioStarted, and exists only for the datasets that have page
                    // narration.
                    if (DataSet == 1 || DataSet == 10)
                    {
                        _instruct3 = InitializeAudio("CR_19_esp", AudioType.Instruction);
                        _instructAudios = InitializeAudioSequence(_instruct1, _instruct2, _instruct3);
                    }
                    else
                    {
                        _instructAudios = InitializeAudioSequence(_instruct1, _instruct2);
                    }

                    // When the timer fires, FinishReview closes the panel exactly as the bottom
                    // tab does.
                    _reviewTimer = InitializeActivityTimer(ReviewTime, FinishReview);

                    _bottomArrow.Pressed += MoveArrowBottom;
                    _rightArrow.PressBegan += NextPage;
                    _leftArrow.PressBegan += PreviousPage;

                    break;

                case 1:
                    StateManager.WaitFor(Delay(SlideInMillis));
                    break;

                case 2:
                    // DataSet 1 to 5 and 10 play the review prompts and wait for them. Others only
                    // register the sequence as the last instruction without playing it.
                    if (DataSet < 6 || DataSet == 10)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instructAudios));
                    }
                    else
                    {
                        AudioManager.SetLastInstruction(_instructAudios);
                    }
                    break;

                case 3:
                    _reviewTimer.Start();

                    _leftArrow.Enable();
                    _rightArrow.Enable();
                    _bottomArrow.Enable();

                    foreach (var bookpage in _bookPages)
                    {
                        bookpage.Enable();
                    }

                    EnableUserInput(TimeOutInMillis);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Entered after each paging move. It waits as long as the 200 ms page animation before
        /// showing the arrows again and re-enabling input.
        /// </summary>
        [State(MovePageState)] // state 4
        public void MovePage_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(Delay(200));
                    break;

                case 1:
                    _leftArrow.ShowNormal();
                    _rightArrow.ShowNormal();

                    UserInput.Enable();

                    // In the narrated datasets, an enlarged page that has just been paged to reads
                    // its own narration. The small view plays nothing.
                    if (DataSet == 1 || DataSet == 10)
                    {
                        if (_isMaximized)
                        {
                            AudioManager.Play(_pageAudios[_currPageMaximized]);
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Leaves the review and returns to the card question: the cards are enabled, the tab is
        /// disabled, and the timer is stopped and disposed before the slot instructions play again.
        /// </summary>
        [State(ReturnToQuestion)]
        public void ReturnToQuestion_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    foreach (IGraphic choice in _choices)
                    {
                        choice.Enable();
                    }
                    _topArrow.Disable();

                    // The same state is reached from the bottom tab and from the timer itself, so
                    // the timer is stopped here in both cases.
                    _reviewTimer.Stop();
                    _reviewTimer.Dispose();

                    DisableUserInput(true);

                    _instruct1 = InitializeAudio("instruct1", AudioType.Instruction);
                    _instruct1B = InitializeAudio("instruct1b", AudioType.Instruction, AudioRequirement.Optional);
                    _instruct2 = InitializeAudio("instruct2", AudioType.Instruction);
                    _instruct3 = InitializeAudio("instruct3", AudioType.Instruction);
                    _instruct3B = InitializeAudio("instruct3b", AudioType.Instruction, AudioRequirement.Optional);
                    _instruct4 = InitializeAudio("CR_1_esp", AudioType.Instruction);
                    // Unlike the opening sequence, this one leaves out CR_1_esp, so the Done
                    // button does not flash on the return.
                    _instructAudios = InitializeAudioSequence(_instruct1, _instruct1B, _instruct2, _instruct3, _instruct3B);

                    break;

                case 1:
                    StateManager.WaitFor(Delay(SlideInMillis));
                    break;

                case 2:
                    EnableUserInput(15000);
                    AudioManager.PlayInstruction(_instructAudios);
                    break;
                    
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// One guided step per entry. _forcedCorrectCount 0, 1 and 2 select the card, prompts and
        /// slot for Principio, Mitad and Final. Only that step's card stays enabled, and the
        /// highlight is attached to it.
        /// </summary>
        [State(ForcedCorrect)]
        public void ForcedCorrect_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // ForcedCorrect is reachable only after Incorrect has already taken a point,
                    // so the points are at most 1 from here on and the skill is scored as not
                    // mastered.
                    _numPoints--;
                    DisableUserInput(true);
                    _doneButton.Visible = false;
                    _disabledDoneButton.Visible = true;

                    // The card narration name is based on the step number: step 0 plays
                    // "choice1Audio".
                    _pageAudio = InitializeAudio("choice" + (_forcedCorrectCount + 1) + "Audio", AudioType.Sfx, AudioRequirement.Mandatory);
                    _instruct4 = InitializeAudio("CR_12_esp", AudioType.Instruction);
                    _highlightGraphic = InitializeGraphic("page_highlight", null);

                    if (_forcedCorrectCount == 0)
                    {
                        // Only the first step clears the board; later steps keep the cards already
                        // placed by earlier steps.
                        ResetChoices();

                        _choices[1].Disable();
                        _choices[2].Disable();

                        _instruct1 = InitializeAudio("CR_2_esp", AudioType.Instruction);
                        _instruct2 = InitializeAudio("CR_8_esp", AudioType.Instruction);
                        _instruct3 = InitializeAudio("CR_9_esp", AudioType.Instruction);
                        _instructAudios = InitializeAudioSequence(_instruct1, _instruct2, _instruct3);
                        _locationAudio = InitializeAudio("CR_16_esp", AudioType.Instruction);
                        _highlightGraphic.ChangeParentTo(_choices[0]);
                    }
                    else if (_forcedCorrectCount == 1)
                    {
                        _choices[1].Enable();
                        _choices[0].Disable();
                        _choices[2].Disable();

                        _instruct1 = InitializeAudio("CR_10_esp", AudioType.Instruction);
                        _instructAudios = InitializeAudioSequence(_instruct1);
                        _locationAudio = InitializeAudio("CR_17_esp", AudioType.Instruction);
                        _highlightGraphic.ChangeParentTo(_choices[1]);
                    }
                    else
                    {
                        _choices[2].Enable();
                        _choices[0].Disable();
                        _choices[1].Disable();

                        _instruct1 = InitializeAudio("CR_11_esp", AudioType.Instruction);
                        _instructAudios = InitializeAudioSequence(_instruct1);
                        _locationAudio = InitializeAudio("CR_18_esp", AudioType.Instruction);
                        _highlightGraphic.ChangeParentTo(_choices[2]);
                    }

                    _locationAudios = InitializeAudioSequence(_instruct4, _locationAudio);
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_instructAudios));
                    break;

                case 2:
                    // The offset of -4 on both axes puts the frame slightly outside the card it is
                    // attached to.
                    _highlightGraphic.Location = new Point(-4, -4);
                    _highlightGraphic.StartBlinking();
                    StateManager.WaitFor(AudioManager.Play(_pageAudio));
                    break;

                case 3:
                    _highlightGraphic.StopBlinking();
                    _highlightGraphic.Visible = true;
                    // Starting the location prompt makes the target box for this step flash via
                    // AudioManager_AudioStarted. OnPressEndedFromForcedCorrect stops it.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_locationAudios));
                    break;

                case 4:
                    // Counting up only after the prompts finish means the drop handler reads the
                    // current slot as _forcedCorrectCount - 1.
                    _forcedCorrectCount++;
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Scores and shows the reward screen: it disables the cards, records mastery, plays the
        /// closing prompts, disposes the cards and hides the tab before showing the screen.
        /// </summary>
        [State(Reward)] // state 7
        public void Reward_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    foreach (IGraphic choice in _choices)
                    {
                        choice.Disable();
                    }

                    _doneButton.Disable();
                    DisableUserInput(true);

                    _instruct1 = InitializeAudio("CR_13_esp", AudioType.Instruction);
                    _instruct2 = InitializeAudio("CDMC_line_14", AudioType.Instruction);
                    _instruct3 = InitializeAudio("CR_15_esp", AudioType.Instruction);

                    _rewardScreen = _rewardFactory.Create(MediaSet, _numPoints, NumTotalPoints);
                    StateManager.WaitFor(_rewardScreen.Download());

                    // Mastered only with more than 1 point. Solving on the first try keeps 3 and
                    // solving after one review keeps 2, which both count as mastered; any guided
                    // path leaves at most 1.
                    _scoring[_datasetData.SkillName] = (_numPoints > 1);
                    
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_instruct1));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_instruct2));
                    break;

                case 3:
                    // The cards are disposed here, after all earlier handlers have run, so no
                    // later interaction may touch _choices.
                    foreach (var choice in _choices)
                    {
                        choice.Dispose();
                    }

                    _topArrow.Visible = false;

                    _rewardScreen.Show();
                    StateManager.WaitFor(AudioManager.Play(_rewardScreen.PlayAudio()));
                    break;

                case 4:
                    NavBar.EnableButton(NavBarButton.Continue, false);
                    NavBar.LegacyShow(false, false);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct3));

                    SetMasteryScoresData(_scoring);
                    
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

        #region Events

        /// <summary>
        /// Toggles the book between the small two-page strip and a single enlarged page. While
        /// enlarged, any page press shrinks the book again, keeping the enlarged page visible in
        /// the strip.
        /// </summary>
        private void BookPageOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            AudioManager.InterruptAllAudio();

            if (_bottomArrow.IsFlashing)
            {
                _bottomArrow.StopFlashing();
            }

            // If the sender is not found among the pages, the index stays 0 and page 0 is treated
            // as pressed.
            var pressedIndex = 0;

            for (var i = 0; i < _bookPages.Count; i++)
            {
                if (sender == _bookPages[i])
                {
                    pressedIndex = i;
                    break;
                }
            }

            if (_isMaximized)
            {
                // The enlarged page goes into the right visible slot when it came from there or is
                // the last page, so the strip starts one page earlier. For example, with 4 pages
                // and page 3 enlarged, the strip becomes pages 2 and 3.
                if (_pagePrevLocation == _minBookLocations[2] || _currPageMaximized == _bookPages.Count - 1)
                {
                    _currPageMinimized = _currPageMaximized - 1;
                }
                else
                {
                    _currPageMinimized = _currPageMaximized;
                }

                _isMaximized = false;

                foreach (var bookPage in _bookPages)
                {
                    bookPage.Resize(280, 210);
                }

                _bookPages[_currPageMinimized].Location = _minBookLocations[1];
                _bookPages[_currPageMinimized + 1].Location = _minBookLocations[2];

                // Pages before the strip stack in the left hidden slot, and pages after it stack
                // in the right one.
                for (var i = 0; i < _currPageMinimized; i++)
                {
                    _bookPages[i].Location = _minBookLocations[0];
                }

                for (var i = _currPageMinimized + 2; i < _bookPages.Count; i++)
                {
                    _bookPages[i].Location = _minBookLocations[3];
                }
            }
            else
            {
                _isMaximized = true;

                foreach (var bookPage in _bookPages)
                {
                    bookPage.Resize(600, 450);
                }

                // Remember which small slot the page came from, so that shrinking can put it back
                // on that side.
                _pagePrevLocation = _bookPages[pressedIndex].Location;
                _bookPages[pressedIndex].Location = _maxBookLocations[1];
                _currPageMaximized = pressedIndex;


                // Every earlier page stacks off to the left and every later page stacks off to the
                // right of the centred page.
                for (var i = 0; i < pressedIndex; i++)
                {
                    _bookPages[i].Location = _maxBookLocations[0];
                }
                for (var i = pressedIndex + 1; i < _bookPages.Count; i++)
                {
                    _bookPages[i].Location = _maxBookLocations[2];
                }

                if (DataSet == 1 || DataSet == 10)
                {
                    AudioManager.Play(_pageAudios[pressedIndex]);
                }
            }
        }

        /// <summary>
        /// Pages one step back. In the small view the strip moves left by one page if one exists;
        /// in the enlarged view the previous page slides into the centre. Input stays disabled
        /// until MovePageState re-enables it.
        /// </summary>
        private void PreviousPage(object sender, PressEventArgs pressEventArgs)
        {
            _pagePrevLocation = Point.Origin;

            if (!_isMaximized)
            {
                if (_currPageMinimized > 0)
                {
                    AudioManager.InterruptAllAudio();

                    UserInput.Disable();

                    // Three pages move together: the hidden page enters the left slot, the left
                    // page moves right, and the right page moves into the right-hand stack.
                    _bookPages[_currPageMinimized - 1].MoveTo(_minBookLocations[1],
                                                              200,
                                                              EaseType.Linear);
                    _bookPages[_currPageMinimized].MoveTo(_minBookLocations[2],
                                                          200,
                                                          EaseType.Linear);
                    _bookPages[_currPageMinimized + 1].MoveTo(_minBookLocations[3],
                                                              200,
                                                              EaseType.Linear);

                    _currPageMinimized -= 1;
                    StateManager.GoToState(MovePageState);
                }
            }
            else
            {
                // Only the two pages that change places are animated; the rest are already in
                // their side stacks.
                if (_currPageMaximized > 0)
                {
                    AudioManager.InterruptAllAudio();

                    UserInput.Disable();

                    _bookPages[_currPageMaximized - 1].MoveTo(_maxBookLocations[1], 200, EaseType.Linear);
                    _bookPages[_currPageMaximized].MoveTo(_maxBookLocations[2], 200, EaseType.Linear);

                    _currPageMaximized -= 1;
                    StateManager.GoToState(MovePageState);
                }
            }
        }

        /// <summary>
        /// Pages one step forward. In the small view this happens only if a page exists beyond the
        /// right slot; for example, with 5 pages and _currPageMinimized = 3, 3 + 2 = 5 is not below
        /// 5, so nothing moves.
        /// </summary>
        private void NextPage(object sender, PressEventArgs pressEventArgs)
        {
            _pagePrevLocation = Point.Origin;

            if (!_isMaximized)
            {
                if (_currPageMinimized + 2 < _bookPages.Count)
                {
                    AudioManager.InterruptAllAudio();

                    UserInput.Disable();

                    _bookPages[_currPageMinimized].MoveTo(_minBookLocations[0], 200, EaseType.Linear);
                    _bookPages[_currPageMinimized + 1].MoveTo(_minBookLocations[1], 200, EaseType.Linear);
                    _bookPages[_currPageMinimized + 2].MoveTo(_minBookLocations[2], 200, EaseType.Linear);

                    _currPageMinimized += 1;
                    StateManager.GoToState(MovePageState);
                }
            }
            else
            {
                if (_currPageMaximized + 1 < _bookPages.Count)
                {
                    AudioManager.InterruptAllAudio();

                    UserInput.Disable();

                    _bookPages[_currPageMaximized].MoveTo(_maxBookLocations[0], 200, EaseType.Linear);
                    _bookPages[_currPageMaximized + 1].MoveTo(_maxBookLocations[1], 200, EaseType.Linear);

                    _currPageMaximized += 1;
                    StateManager.GoToState(MovePageState);
                }
            }
        }

        /// <summary>
        /// Checks the answer: the answer is correct only when card i overlaps slot i for all three
        /// slots. Otherwise it goes to Incorrect on the first failure and to guided ForcedCorrect
        /// on any later one.
        /// </summary>
        private void DoneButtonOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            var isSolved = true;

            for (int i = 0; i < NumBoxes; i++)
            {
                if (!_choices[i].IsCollidingWith(_receivableRectangles[i]))
                {
                    isSolved = false;
                    break;
                }
            }

            if (isSolved)
            {
                StateManager.GoToState(Reward);
            }
            else
            {
                if (_secondTry)
                {
                    // The free drop handler is replaced by the guided one, so during ForcedCorrect
                    // a drop counts only for the current step's slot.
                    foreach (IGraphic choice in _choices)
                    {
                        choice.PressEnded -= OnPressEnded;
                        choice.PressEnded += OnPressEndedFromForcedCorrect;
                    }

                    StateManager.GoToState(ForcedCorrect);
                }
                else
                {
                    StateManager.GoToState(Incorrect);
                }
            }
        }

        /// <summary>
        /// Timer expiry closes the review panel the same way the bottom tab does.
        /// </summary>
        private void FinishReview(object sender, ActivityTimerEventArgs activityTimerEventArgs)
        {
            _topArrow.MoveTo(new Point(0, 0), SlideInMillis, EaseType.Linear);
            StateManager.GoToState(ReturnToQuestion);
        }

        /// <summary>
        /// Adds visual cues to spoken prompts by audio name: slot labels highlight while their
        /// instruction plays, and buttons, tabs, target boxes, the first book page and the Continue
        /// button flash during the prompts that mention them.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            var audioName = e.Audio.AudioName;
            if (audioName == "instruct1")
            {
                _targetBoxText[0].Highlight();
            }
            else if (audioName == "instruct1b")
            {
                _targetBoxText[0].Highlight();
            }
            else if (audioName == "instruct2")
            {
                _targetBoxText[1].Highlight();
            }
            else if (audioName == "instruct3")
            {
                _targetBoxText[2].Highlight();
            }
            else if (audioName == "instruct3b")
            {
                _targetBoxText[2].Highlight();
            }
            else if (audioName == "CR_1_esp")
            {
                _doneButton.StartFlashing();
            }
            else if (audioName == "CR_5_esp")
            {
                _leftArrow.StartFlashing();
                _rightArrow.StartFlashing();
            }
            else if (audioName == "CR_6_esp")
            {
                _bottomArrow.StartFlashing();
            }
            else if (audioName == "CR_16_esp")
            {
                _targetBoxes[0].StartFlashing();
            }
            else if (audioName == "CR_17_esp")
            {
                _targetBoxes[1].StartFlashing();
            }
            else if (audioName == "CR_18_esp")
            {
                _targetBoxes[2].StartFlashing();
            }
            else if (audioName == "CR_15_esp")
            {
                NavBar.StartFlashing(NavBarButton.Continue);
            }
            else if (audioName == "CR_19_esp")
            {
                _bookPages[0].StartFlashing();
            }
        }

        /// <summary>
        /// Undoes the cues from AudioManager_AudioStarted. The target boxes are left flashing here;
        /// they stop only when the guided drop succeeds.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            var audioName = e.Audio.AudioName;
            if (audioName == "instruct1")
            {
                _targetBoxText[0].Unhighlight();
            }
            else if (audioName == "instruct1b")
            {
                _targetBoxText[0].Unhighlight();
            }
            else if (audioName == "instruct2")
            {
                _targetBoxText[1].Unhighlight();
            }
            else if (audioName == "instruct3")
            {
                _targetBoxText[2].Unhighlight();
            }
            else if (audioName == "instruct3b")
            {
                _targetBoxText[2].Unhighlight();
            }
            else if (audioName == "CR_1_esp")
            {
                _doneButton.StopFlashing();
                // After the Done prompt ends, the Done button is re-evaluated, so the dimmed or
                // the active button shows according to slot occupancy.
                CheckToSeeIfAllAreFull();
            }
            else if (audioName == "CR_5_esp")
            {
                _leftArrow.StopFlashing();
                _rightArrow.StopFlashing();
            }
            else if (audioName == "CR_6_esp")
            {
                _bottomArrow.StopFlashing();
                // The end of the closing prompt also returns the top tab to its normal look.
                _topArrow.ShowNormal();
            }
            else if (audioName == "CR_15_esp")
            {
                NavBar.StopFlashing(NavBarButton.Continue);
            }
            else if (audioName == "CR_19_esp")
            {
                _bookPages[0].StopFlashing();
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Slides the tab, and with it the panel chain built in PlaceIcons, 599 px down to open the
        /// review.
        /// </summary>
        private void MoveArrowTop(object sender, PressEventArgs pressEventArgs)
        {
            _topArrow.MoveTo(new Point(0, 599), SlideInMillis, EaseType.Linear);
            StateManager.GoToState(Review);
        }

        /// <summary>
        /// Slides the tab back to the top, which closes the panel, and returns to the question.
        /// </summary>
        private void MoveArrowBottom(object sender, PressEventArgs pressEventArgs)
        {
            _topArrow.MoveTo(new Point(0, 0), SlideInMillis, EaseType.Linear);
            StateManager.GoToState(ReturnToQuestion);
        }

        /// <summary>
        /// Recording the card's location at the start of the drag lets OnPressEnded tell whether
        /// the card left a slot and where a displaced card should go.
        /// </summary>
        private void OnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            AudioManager.InterruptAllAudio();

            int index = 0;

            for (; index < _choices.Count(); index++)
            {
                if (_choices[index] == sender)
                {
                    break;
                }
            }

            _prevPoint = _choices[index].Location;
        }

        /// <summary>
        /// Places a dropped card. It snaps into the first slot it overlaps; if that slot already
        /// holds another card, that card moves to the dragged card's old slot (a swap) or, if the
        /// dragged card came from its home, back to its own home. A drop that overlaps no slot
        /// sends the card home. Occupancy is kept in _hotSpots, and the Done button is refreshed at
        /// the end.
        /// </summary>
        private void OnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            int index = 0;

            for (; index < _choices.Count(); index++)
            {
                if (_choices[index] == sender)
                {
                    break;
                }
            }

            bool isOver = false;

            foreach (IRectangleSprite rect in _receivableRectangles)
            {
                if (_choices[index].IsCollidingWith(rect))
                {
                    // Occupied slot. The card resting there is found by location, because snapped
                    // cards sit exactly on the rectangle's corner.
                    if (_hotSpots[rect].Equals(true))
                    {
                        for (int i = 0; i < _choices.Length; i++)
                        {
                            if (i != index)
                            {
                                if (_choices[i].Location == rect.Location)
                                {
                                    // Example swap: card 0 in slot 0 is dragged onto slot 1, which
                                    // holds card 1. _prevPoint (39, 88) is a slot location, so
                                    // card 1 moves to (39, 88), and both slots stay marked full.
                                    if(_hotSpotLocations.Contains(_prevPoint))
                                    {
                                        _choices[i].MoveTo(_prevPoint,
                                                           300,
                                                           EaseType.Linear);
                                    }
                                    else
                                    {
                                        _choices[i].MoveTo(_pagePoints[_datasetData.Pages[i].Position - 1],
                                                       300,
                                                       EaseType.Linear);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // The target slot was empty, so the slot the card left is now empty.
                        if (_hotSpotLocations.Contains(_prevPoint))
                        {
                            MakeHotspotFalse();
                        }
                    }

                    _choices[index].MoveTo(new Point(rect.Location.X, rect.Location.Y),
                                           300,
                                           EaseType.Linear);

                    _hotSpots[rect] = true;

                    isOver = true;
                    break;
                }
            }

            if (!isOver)
            {
                _choices[index].MoveTo(_pagePoints[_datasetData.Pages[index].Position - 1],
                                       300,
                                       EaseType.Linear);

                // A card dragged out of a slot and dropped elsewhere frees that slot.
                if (_hotSpotLocations.Contains(_prevPoint))
                {
                    MakeHotspotFalse();
                }
            }

            CheckToSeeIfAllAreFull();
        }

        /// <summary>
        /// Drop handler for guided steps: only a drop onto the current step's slot counts. The card
        /// snaps in and the flow advances to the next step, or to Reward after the third. Any other
        /// drop sends the card home.
        /// </summary>
        private void OnPressEndedFromForcedCorrect(object sender, PressEventArgs pressEventArgs)
        {
            int index = 0;

            for (; index < _choices.Count(); index++)
            {
                if (_choices[index] == sender)
                {
                    break;
                }
            }

            if (_choices[index].IsCollidingWith(_receivableRectangles[_forcedCorrectCount - 1]))
            {
                _targetBoxes[_forcedCorrectCount - 1].StopFlashing();
                _choices[index].MoveTo(_receivableRectangles[_forcedCorrectCount - 1].Location, 300, EaseType.Linear);
                _hotSpots[_receivableRectangles[_forcedCorrectCount - 1]] = true;
                CheckToSeeIfAllAreFull();
                _highlightGraphic.Visible = false;

                // After the third slot, _forcedCorrectCount equals NumBoxes (3), so the flow moves
                // to Reward instead of another guided step.
                if (_forcedCorrectCount == NumBoxes) StateManager.GoToState(Reward);
                    else StateManager.GoToState(ForcedCorrect);
            }
            else
            {
                _choices[index].MoveTo(_pagePoints[_datasetData.Pages[index].Position - 1], 300, EaseType.Linear);
            }
        }

        /// <summary>
        /// Marks as empty the slot whose corner equals _prevPoint and clears _prevPoint. Callers
        /// invoke it only when _prevPoint is one of the slot locations, so the search finds a
        /// match.
        /// </summary>
        private void MakeHotspotFalse()
        {
            int hotindex = 0;

            for (; hotindex < _receivableRectangles.Count; hotindex++)
            {
                if (_receivableRectangles[hotindex].Location == _prevPoint)
                {
                    break;
                }
            }

            _hotSpots[_receivableRectangles[hotindex]] = false;
            _prevPoint = Point.Origin;
        }

        /// <summary>
        /// Sends every card to its home position from its page's 1-based Position and marks every
        /// slot empty.
        /// </summary>
        private void ResetChoices()
        {
            for (int i = 0; i < _choices.Length; i++)
            {
                int index = _datasetData.Pages[i].Position - 1;
                _choices[i].MoveTo(_pagePoints[index], 300, EaseType.Linear);
            }

            foreach (IRectangleSprite hotspot in _receivableRectangles)
            {
                _hotSpots[hotspot] = false;
            }
        }

        /// <summary>
        /// Shows the active Done button only when every slot holds a card, and the dimmed button
        /// otherwise. An empty dictionary counts as full.
        /// </summary>
        private void CheckToSeeIfAllAreFull()
        {
            bool legit = true;

            foreach (var hotspot in _hotSpots)
            {
                if (!hotspot.Value)
                {
                    legit = false;
                    break;
                }
            }

            if (legit)
            {
                _disabledDoneButton.Visible = false;
                _doneButton.Visible = true;
                _doneButton.Enable();
            }
            else
            {
                _doneButton.Visible = false;
                _doneButton.Disable();
                _disabledDoneButton.Visible = true;
            }
        }

        /// <summary>
        /// Loads the opening instructions and builds every UI sprite for the dataset's theme. This
        /// must run before SetUpPages and PlaceIcons.
        /// </summary>
        private void InitializeMediaForState1()
        {
            _instruct1 = InitializeAudio("instruct1", AudioType.Instruction);
            _instruct1B = InitializeAudio("instruct1b", AudioType.Instruction, AudioRequirement.Optional);
            _instruct2 = InitializeAudio("instruct2", AudioType.Instruction);
            _instruct3 = InitializeAudio("instruct3", AudioType.Instruction);
            _instruct3B = InitializeAudio("instruct3b", AudioType.Instruction, AudioRequirement.Optional);
            _instruct4 = InitializeAudio("CR_1_esp", AudioType.Instruction);
            _instructAudios = InitializeAudioSequence(_instruct1, _instruct1B, _instruct2, _instruct3, _instruct3B, _instruct4);

            // Set sprite prefix
            var prefix = "fish";
            // The theme prefix alternates by dataset parity: DataSet 4 uses "space" (for example
            // "CR_space_btn_done"), and DataSet 3 uses "fish".
            if (DataSet%2 == 0)
            {
                prefix = "space";
            }

            _background = InitializeGraphic(prefix + "_background", null);
            _doneButton = InitializeButtonSprite("CR_" + prefix + "_btn_done", "CR_" + prefix + "_btn_done_hi", "CR_" + prefix + "_btn_done_hi", null);
            _disabledDoneButton = InitializeButtonSprite("CR_" + prefix + "_btn_done_dim", null, null, null);
            _dropDownBackground = InitializeGraphic(prefix + "_background2", null);
            _topArrow = InitializeButtonSprite("CR_" + prefix + "_tabdown", "CR_" + prefix + "_tabdown_hi", "CR_" + prefix + "_tabdown_hi", null);
            _bottomArrow = InitializeButtonSprite("CR_" + prefix + "_tabup", "CR_" + prefix + "_tabup_hi", "CR_" + prefix + "_tabup_hi", null);
            _leftArrow = InitializeButtonSprite("CR_" + prefix + "_btn_arrow_l", "CR_" + prefix + "_btn_arrow_l_hi", "CR_" + prefix + "_btn_arrow_l_hi", null);
            _rightArrow = InitializeButtonSprite("CR_" + prefix + "_btn_arrow_r", "CR_" + prefix + "_btn_arrow_r_hi", "CR_" + prefix + "_btn_arrow_r_hi", null);

            for (var i = 0; i < NumBoxes; i++)
            {
                _targetBoxes.Add(InitializeButtonSprite("CR_" + prefix + "_targetbox", "CR_" + prefix + "_targetbox_hi", null, null));
                _targetBoxText.Add(InitializeText(_targetBoxLabels[i], null));
            }
        }

        /// <summary>
        /// Prepares each card: home position, invisible until the fade-in, draggable, press
        /// handlers attached, drawn under the book pages, resized to 216x162, and given a green
        /// glow highlight.
        /// </summary>
        private void SetUpPages()
        {
            for (int i = 0; i < _choices.Length; i++)
            {
                var index = _datasetData.Pages[i].Position - 1;
                _choices[i].Location = _pagePoints[index];
                _choices[i].Opacity = 0;

                _choices[i].Enable();
                _choices[i].Dragging.IsEnabled = true;
                // OnPressBegan must run before OnPressEnded on each drag, because it records
                // _prevPoint.
                _choices[i].PressBegan += OnPressBegan;
                _choices[i].PressEnded += OnPressEnded;

                _choices[i].ZIndex = 1;
                _choices[i].Resize(216, 162);

                _choices[i].HighlightEffect = new GlowEffect()
                    {
                        GlowColor = Colors.LightGreen,
                        GlowAmount = 0.008f
                    };
            }
        }

        /// <summary>
        /// Places the fixed sprites and builds the chain top tab, bottom tab, drop-down panel,
        /// paging arrows, so moving the top tab carries the whole review panel.
        /// </summary>
        private void PlaceIcons()
        {
            _background.Location = Point.Origin;

            _topArrow.Location = Point.Origin;
            _topArrow.ZIndex = 2;
            _bottomArrow.ZIndex = 2;

            _leftArrow.ChangeParentTo(_dropDownBackground);
            _rightArrow.ChangeParentTo(_dropDownBackground);
            _bottomArrow.ChangeParentTo(_topArrow);

            _leftArrow.Location = new Point(25, 255);
            _rightArrow.Location = new Point(725, 255);
            _rightArrow.ZIndex = 3;
            _leftArrow.ZIndex = 3;
            _bottomArrow.Location = new Point(0, -49);

            _dropDownBackground.ChangeParentTo(_bottomArrow);
            // The panel hangs 550 px above the bottom tab, which sits 49 px above the top tab, so
            // the panel stays off-screen until the tab slides down.
            _dropDownBackground.Location = new Point(0, -550);

            _doneButton.Location = new Point(365, 510);
            _disabledDoneButton.Location = new Point(365, 510);
            // Only the dimmed Done button is visible at first, and it sits at the same spot.
            _doneButton.Visible = false;

            for (int i = 0; i < _targetBoxes.Count; i++)
            {
                _targetBoxes[i].Location = _targetBoxStartPoints[i];
                _targetBoxText[i].ChangeParentTo(_targetBoxes[i]);
                // Centres the label horizontally over its box and places it 25 px above the box.
                // For example, a 240 px box and a 100 px label give x = 120 - 50 = 70.
                _targetBoxText[i].Location = new Point((_targetBoxes[i].NaturalWidth/2) - _targetBoxText[i].NaturalWidth/2, -25);
                _targetBoxText[i].SetColor(_fontColor);
            }
        }

        #endregion
    }
}
