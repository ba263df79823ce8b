/*
 * Runs a vowel review game: a plane flies in, its windows show the target vowels one at a time
 * with audio, and then parachuting items fall over an endlessly scrolling sky while the learner
 * clicks the items that match the current target vowel. The constructor loads the dataset, picks
 * the first target and prepares the falling-items component. The state methods then run in turn,
 * each advancing by interaction number and waiting on audio, video or movement before going on.
 * Datasets up to 4 use pictures and two words per group, dataset 5 uses three text groups and
 * later datasets four. Every fifth correct click switches the target vowel, and per-vowel click
 * counts become percentage scores once the component reports completion, after which
 * ScrollBackground brings in the ending background and moves to EndState.
 */
namespace Imagine.Activities.VowelDrop
{
    using QuaviTix;
    using QuaviTix.DynamicDataPOCOs;
    using QuaviTix.Effects;
    using Interface.Attributes;
    using Interface.Components;
    using Interface.Event;
    using Interface.Factory;
    using Imagine.Activities;
    using Interface.Enum;
    using Interface.Framework;
    using Interface.Media;
    using Interface.Sprites;
    using System.Collections.Generic;
    using System.Linq;

    [ActivityVisibility(ReleaseLevel.DAP, ReleaseVisibility.Teacher)]
    [ProductFeature(Product.Gold)]
    public class VowelDrop : Activity
    {
        /// <summary>
        /// Order matters here: _targetVowel and both per-vowel dictionaries must be set before
        /// InitializeFallingItemsComponent runs, because it reads _targetVowel to choose the first
        /// correct words and adds a zero entry per skill name to the dictionaries.
        /// </summary>
        public VowelDrop(ActivityDependencies dependencies, IRandomFactory randomFactory, IFallingItemsComponentFactory fallingItemsComponentFactory, IProgressTimerFactory progressTimerFactory)
            : base(dependencies)
        {
            // The dataset number read from _data here decides every picture-or-text branch in the
            // class.
            _data = new VowelDropDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _random = randomFactory;
            _progressTimerFactory = progressTimerFactory;
            _correctVowelIndex = 0;
            // Index 0 of TargetVowels is the first target; ChangeCorrectVowel later steps
            // _correctVowelIndex through the list.
            _targetVowel = _data.TargetVowels[_correctVowelIndex].SkillName;
            // Datasets 1 to 4 give 2, dataset 5 gives 3 and higher ones give 4. In
            // InitializeActivity the value is both the number of TargetVowels entries that get
            // word and vowel-sound audio and the switch for loading Word3 and Word4.
            if (_data.Dataset <= 4)
            {
                _numWordsPerGroup = 2;
            }
            else if (_data.Dataset == 5)
            {
                _numWordsPerGroup = 3;
            }
            else
            {
                _numWordsPerGroup = 4;
            }
            _totalClicksPerVowel = new Dictionary<string, int>();
            _possibleCorrectPerVowel = new Dictionary<string, int>();
            InitializeFallingItemsComponent(fallingItemsComponentFactory);
            // Adds the media of the "Component_ProgressTimer" set to this activity and holds the
            // state manager until that load completes.
            StateManager.WaitFor(AddMediaFromAnotherMediaSet("Component_ProgressTimer"));
        }

        private const int CLICKABLE_WIDTH = 210;
        private const int CLICKABLE_HEIGHT = 180;
        private const int ACTIVITY_HEIGHT = 600;
        private const int ACTIVITY_WIDTH = 800;
        private const int BACKGROUND_HEIGHT = 1800;
        private const int NUM_CORRECT_SWITCH = 5;
        private const int Y_OFFSET = 2;
        /// <summary>
        /// A background is placed at one of these Y values when its partner reaches its trigger
        /// point; each sits 2 pixels above the partner's bottom edge, so the seam overlaps.
        /// </summary>
        private const int BKG1_STARTY = 796;
        private const int BKG2_STARTY = 798;
        /// <summary>
        /// Base horizontal step between plane windows; Initialize_State shrinks it by 2 pixels for
        /// each window index.
        /// </summary>
        private const int WINDOW_OFFSET = 126;

        /// <summary>
        /// Pixels moved per scroll tick: 4 during the drop, then 3 once the ending background is
        /// attached. The exact -1000 and -1002 checks in ScrollBackground depend on steps of 4
        /// landing exactly on those values.
        /// </summary>
        private int _scrollingSpeed = 4;
        private const int DROP_SPEED = 6000;
        /// <summary>
        /// Correct clicks needed to finish; it also sets the number of ending-box items, which must
        /// equal the 20 FinalLocs entries, and the progress meter length in seconds.
        /// </summary>
        private const int TOTAL_CORRECT_CLICKS = 20;
        private const int DROP_INTERVAL = 2450;
        private const int DELAY_BETWEEN_IMAGES = 750;
        /// <summary>
        /// Equal to NUM_CORRECT_SWITCH, so the component's limit and the modulo test in
        /// HandleCorrectAnswer both use 5.
        /// </summary>
        private const int MAX_ITEMS_BETWEEN_CORRECTS = NUM_CORRECT_SWITCH;
        private static readonly Point CLICKABLE_POSITION = new Point(66, 293);

        /// <summary>
        /// Position and rotation for each ending-box item. PlaceFinalItems reads the entries by
        /// index through ElementAt, so their order matches _endingBoxItems.
        /// </summary>
        private Dictionary<Point, double> FinalLocs;

        private readonly VowelDropData _data;

        private IVideo _introVideo;
        private IGraphic _background;
        private IGraphic _background2;
        private IGraphic _endingBackground;

        private IRectangleSprite _bkgContainer;

        private IActivityTimer _bkgScrollTimer;

        /// <summary>
        /// Each flag records which background the ending background was attached behind. Once
        /// either is set, the ending background scrolls and ScrollBackground can finish.
        /// </summary>
        private bool _endOnBkg1;
        private bool _endOnBkg2;
        private List<ISprite> _endingBoxItems;

        private IFallingItemsComponent _fallingItems;

        /// <summary>
        /// Set by HandleActivityCompleted. ScrollBackground reads it to start the ending, and
        /// StopProgressMeter reads it to run the meter to its end.
        /// </summary>
        private bool _activityCompleted;

        /// <summary>
        /// Count of correct clicks so far; it drives target switches and the remaining time passed
        /// to the progress timer.
        /// </summary>
        private int _numCorrect;
        private int _foregroundHeight;
        private int _foregroundWidth;
        private int _fontSize;
        private Point _foregroundLocation;
        private string _targetVowel;
        /// <summary>
        /// Index into both TargetVowels and _vowelAudios for the current target.
        /// </summary>
        private int _correctVowelIndex;

        /// <summary>
        /// Lists handed to the falling-items component: media names paired by position with the
        /// word each item stands for, plus the words currently counted as correct.
        /// </summary>
        private List<string> _foregroundMediaNames;
        private List<string> _backgroundMediaNames;
        private List<string> _correctNames;
        private List<string> _foregroundItemNames;

        /// <summary>
        /// _patternAudios is keyed by SkillName for datasets up to 4 and by Pattern above that.
        /// _vowelAudios holds one prompt per TargetVowels entry in the same order. _vowelSounds is
        /// keyed by Vowel, and _wordAudios by word text.
        /// </summary>
        private Dictionary<string, IAudio> _patternAudios;
        private List<IAudio> _vowelAudios;
        private Dictionary<string, IAudio> _vowelSounds;
        private Dictionary<string, IAudio> _wordAudios;
        private IAudio _clickAudio;
        private IAudio _hereWeGo;
        private IAudio _reviewVowels;
        private IAudio _say;
        private IAudio _thisIs;
        private IAudio _wayToGo;
        private IAudio _deployParachute;
        private IAudio _incorrectSFX;
        private IAudio _bkgMusic;
        private IAudio _letsGo;

        private IGraphic _plane;
        /// <summary>
        /// There is one window per TargetVowels entry, or two per entry for datasets up to 4;
        /// _itemsInWindows[i] becomes a child of _planeWindows[i].
        /// </summary>
        private List<ISprite> _planeWindows;
        private List<ISprite> _itemsInWindows;

        /// <summary>
        /// Per skill name: the clicks made while it was the target, and the correct answers
        /// credited to it in blocks of NUM_CORRECT_SWITCH. Both are filled with the same keys in
        /// the same order, and HandleActivityCompleted relies on that when it pairs them by
        /// position.
        /// </summary>
        private Dictionary<string, int> _totalClicksPerVowel;
        private Dictionary<string, int> _possibleCorrectPerVowel;

        private readonly int _numWordsPerGroup;

        private IProgressTimer _progressTimer;
        private IActivityTimer _oneSecondTimer;
        private IRandomFactory _random;
        private readonly IProgressTimerFactory _progressTimerFactory;
        private TaskWaitEvent<IMediaSet> _componentProgressTimerMediaSetWaitEvent;

        /// <summary>
        /// State ids. ThirdVowel_State sends dataset 5 straight to StartDropState, so FourthVowel
        /// is passed over there.
        /// </summary>
        protected const int InitializeState = 1;
        protected const int FlyInState = 2;
        protected const int FirstVowel = 3;
        protected const int SecondVowel = 4;
        protected const int ThirdVowel = 5;
        protected const int FourthVowel = 6;
        protected const int StartDropState = 7;
        protected const int EndState = 8;

        /// <summary>
        /// Test_ accessors expose internal state to subclasses; Test_CorrectClicks reports the
        /// fixed goal of 20 correct clicks.
        /// </summary>
        protected IFallingItemsComponent Test_FallingItems
        {
            get
            {
                return _fallingItems;
            }
        }

        protected VowelDropData Test_Data
        {
            get
            {
                return _data;
            }
        }

        protected int Test_CorrectClicks
        {
            get
            {
                return TOTAL_CORRECT_CLICKS;
            }
        }

        #region Initialize
        /// <summary>
        /// Interaction 0 creates the progress timer and loads all sprites, audio and falling-items
        /// setup. Interaction 1 lays them out, wires the component events and plays the intro
        /// video, waiting for it to end. Interaction 2 moves on, and any other value repeats.
        /// </summary>
        [State(InitializeState)]
        public void Initialize_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _progressTimer = _progressTimerFactory.Create(MediaSet, true);
                    // FinalLocs must exist before PlaceFinalItems reads it in interaction 1.
                    InitializeFinalLocations();
                    InitializeActivity();
                    break;
                case 1:
                    _endingBackground.Resize(ACTIVITY_WIDTH, ACTIVITY_HEIGHT);
                    PlaceFinalItems();

                    // Puts the falling items in the same container as the scrolling backgrounds
                    // and the ending background.
                    _fallingItems.ChangeParentTo(_bkgContainer);
                    _fallingItems.SetClickableArea(CLICKABLE_WIDTH, CLICKABLE_HEIGHT, CLICKABLE_POSITION, Colors.Red, false);
                    _fallingItems.SetForegroundAreaContainer(_foregroundWidth, _foregroundHeight, _foregroundLocation);
                    _fallingItems.CorrectAnswersFade = false;

                    // Text items get a font size and centring on their rectangle; picture items
                    // get an explicit foreground position instead.
                    if (_data.Dataset > 4)
                    {
                        _fallingItems.SetFontSize(_fontSize);
                        _fallingItems.CenterTextOnRectangle();
                    }
                    else
                    {
                        _fallingItems.SetForegroundPosition(_foregroundLocation);
                    }

                    // These subscriptions are removed again in LetsGo.
                    _fallingItems.OnCorrectAnswerClicked += HandleCorrectAnswer;
                    _fallingItems.OnIncorrectAnswerClicked += HandleIncorrectAnswer;
                    _fallingItems.OnCompleted += HandleActivityCompleted;
                    _introVideo.Location = new Point(0, 0);
                    StateManager.WaitFor(_introVideo.Play());

                    _plane.Resize(ACTIVITY_WIDTH, ACTIVITY_HEIGHT);
                    // This places the plane's bottom-right corner at the origin, so the whole
                    // plane starts off screen at the top left until FlyIn_State moves it in.
                    _plane.Location = new Point(-_plane.Width, -_plane.Height);

                    // Windows land at x 146, 272, 396 and 518, because the step starts at 126 and
                    // shrinks by 2 each time (126, 124, 122). All sit at y 233 and measure 75 by
                    // 85.
                    double windowLocX = 146;
                    for (int i = 0; i < _planeWindows.Count; i++)
                    {
                        ISprite window = _planeWindows[i];
                        window.Width = 75;
                        window.Height = 85;
                        window.Location = new Point(windowLocX, 233);
                        windowLocX += WINDOW_OFFSET - 2 * i;
                    }

                    // Each item becomes a child of the window with the same index. Pictures fill
                    // the window and get a faint glow used by Highlight. Text is sized to the
                    // window width and centred inside it.
                    for (int i = 0; i < _itemsInWindows.Count; i++)
                    {
                        ISprite window = _itemsInWindows[i];
                        window.ChangeParentTo(_planeWindows[i], false);
                        if (_data.Dataset <= 4)
                        {
                            window.Resize(_planeWindows[i].Width, _planeWindows[i].Height);
                            window.Location = new Point(0, 0);
                            ((IHighlightable)window).HighlightEffect = new GlowEffect();
                            ((GlowEffect)((IHighlightable)window).HighlightEffect).GlowAmount = 0.03f;
                        }
                        else
                        {
                            ((IText)window).FontSize = 40;
                            ((IText)window).FitTextToWidth(_planeWindows[i].Width);
                            ((IText)window).Center();
                            // Centres the text inside the window: for example, a 30-wide text in a
                            // 75-wide window gets x 22.5.
                            window.Location = new Point(_planeWindows[i].Width / 2 - window.Width / 2, _planeWindows[i].Height / 2 - window.Height / 2);
                        }
                    }
                    break;
                case 2:
                    StateManager.GoToNextState();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion Initialize

        #region FlyIn
        /// <summary>
        /// Interaction 0 drops the intro video, sizes both backgrounds to 800 by 1800 with
        /// background2 stacked directly above background, and flies the plane to the middle over
        /// 3000 ms. Interaction 1 plays the review-vowels audio and waits.
        /// </summary>
        [State(FlyInState)]
        public void FlyIn_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _introVideo.Dispose();
                    _background.Width = _background2.Width = 800;
                    _background.Height = _background2.Height = 1800;
                    _background.Location = new Point(0, 0);
                    // At -1800, background2 counts as fully scrolled off in ScrollBackground, so
                    // it stays parked until background reaches -1000.
                    _background2.Location = new Point(0, -_background2.Height);

                    // The plane was resized to 800 by 600, so this target centres it in the 800 by
                    // 600 area.
                    StateManager.WaitFor(_plane.MoveTo(new Point(400 - (_plane.Width / 2), 300 - (_plane.Height / 2)), 3000));
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_reviewVowels, false));
                    break;
                case 2:
                    StateManager.GoToNextState();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region First
        /// <summary>
        /// Highlights window 0 and speaks it. For datasets up to 4 it plays "this is",
        /// TargetVowels[0].Word1 and its skill audio; otherwise it plays the pattern, "say" and the
        /// vowel sound of TargetVowels[0]. A 750 ms pause follows before the next state.
        /// </summary>
        [State(FirstVowel)]
        public void FirstVowel_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:

                    AudioSequence firstAudio;

                    if (_data.Dataset <= 4)
                    {
                        ((IGraphic)_itemsInWindows[0]).Highlight();
                        firstAudio = new AudioSequence(
                        _thisIs,
                        _wordAudios[_data.TargetVowels[0].Word1],
                        _patternAudios[_data.TargetVowels[0].SkillName]);
                    }
                    else
                    {
                        ((IText)_itemsInWindows[0]).Highlight();
                        firstAudio = new AudioSequence(
                            _patternAudios[_data.TargetVowels[0].Pattern],
                            _say,
                            _vowelSounds[_data.TargetVowels[0].Vowel]);
                    }

                    StateManager.WaitFor(AudioManager.Play(firstAudio, false));

                    break;
                case 1:
                    StateManager.WaitFor(Delay(DELAY_BETWEEN_IMAGES));
                    break;
                case 2:
                    StateManager.GoToNextState();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region Second
        /// <summary>
        /// Moves the highlight to window 1. For pictures, windows 0 and 1 both belong to
        /// TargetVowels[0] (Word1, then Word2), so the same skill audio repeats; for text, window 1
        /// is TargetVowels[1].
        /// </summary>
        [State(SecondVowel)]
        public void SecondVowel_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    AudioSequence secondAudio;

                    if (_data.Dataset <= 4)
                    {
                        ((IGraphic)_itemsInWindows[0]).Unhighlight();
                        ((IGraphic)_itemsInWindows[1]).Highlight();
                        secondAudio = new AudioSequence(
                        _thisIs,
                        _wordAudios[_data.TargetVowels[0].Word2],
                        _patternAudios[_data.TargetVowels[0].SkillName]);
                    }
                    else
                    {
                        ((IText)_itemsInWindows[0]).Unhighlight();
                        ((IText)_itemsInWindows[1]).Highlight();
                        secondAudio = new AudioSequence(
                            _patternAudios[_data.TargetVowels[1].Pattern],
                            _say,
                            _vowelSounds[_data.TargetVowels[1].Vowel]);
                    }

                    StateManager.WaitFor(AudioManager.Play(secondAudio, false));

                    break;
                case 1:
                    StateManager.WaitFor(Delay(DELAY_BETWEEN_IMAGES));
                    break;
                case 2:
                    StateManager.GoToNextState();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region Third
        /// <summary>
        /// Moves the highlight to window 2, which is TargetVowels[1].Word1 for pictures and
        /// TargetVowels[2] for text.
        /// </summary>
        [State(ThirdVowel)]
        public void ThirdVowel_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    AudioSequence thirdAudio;

                    if (_data.Dataset <= 4)
                    {
                        ((IGraphic)_itemsInWindows[1]).Unhighlight();
                        ((IGraphic)_itemsInWindows[2]).Highlight();
                        thirdAudio = new AudioSequence(
                        _thisIs,
                        _wordAudios[_data.TargetVowels[1].Word1],
                        _patternAudios[_data.TargetVowels[1].SkillName]);
                    }
                    else
                    {
                        ((IText)_itemsInWindows[1]).Unhighlight();
                        ((IText)_itemsInWindows[2]).Highlight();
                        thirdAudio = new AudioSequence(
                            _patternAudios[_data.TargetVowels[2].Pattern],
                            _say,
                            _vowelSounds[_data.TargetVowels[2].Vowel]);
                    }

                    StateManager.WaitFor(AudioManager.Play(thirdAudio, false));

                    break;
                case 1:
                    StateManager.WaitFor(Delay(DELAY_BETWEEN_IMAGES));
                    break;
                case 2:
                    // Dataset 5 has only three text windows, so it skips FourthVowel_State and
                    // goes straight to the drop.
                    if (_data.Dataset == 5)
                    {
                        StateManager.GoToState(StartDropState);
                        break;
                    }
                    StateManager.GoToNextState();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region Fourth
        /// <summary>
        /// Moves the highlight to window 3, which is TargetVowels[1].Word2 for pictures and
        /// TargetVowels[3] for text.
        /// </summary>
        [State(FourthVowel)]
        public void FourthVowel_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Dataset 5 has no fourth window, so here it only advances to the delay
                    // without audio.
                    if (_data.Dataset == 5)
                    {
                        StateManager.GoToNextInteraction();
                        break;
                    }
                    AudioSequence fourthAudio;

                    if (_data.Dataset <= 4)
                    {
                        ((IGraphic)_itemsInWindows[2]).Unhighlight();
                        ((IGraphic)_itemsInWindows[3]).Highlight();
                        fourthAudio = new AudioSequence(
                        _thisIs,
                        _wordAudios[_data.TargetVowels[1].Word2],
                        _patternAudios[_data.TargetVowels[1].SkillName]);
                    }
                    else
                    {
                        ((IText)_itemsInWindows[2]).Unhighlight();
                        ((IText)_itemsInWindows[3]).Highlight();
                        fourthAudio = new AudioSequence(
                            _patternAudios[_data.TargetVowels[3].Pattern],
                            _say,
                            _vowelSounds[_data.TargetVowels[3].Vowel]);
                    }

                    StateManager.WaitFor(AudioManager.Play(fourthAudio, false));

                    break;
                case 1:
                    StateManager.WaitFor(Delay(DELAY_BETWEEN_IMAGES));
                    break;
                case 2:
                    StateManager.GoToNextState();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region Drop
        /// <summary>
        /// Interaction 0 clears the last highlight, plays "here we go", hides and places the
        /// progress timer, waits for its download and creates the one-second timer. Interaction 1
        /// starts looping background music at half volume. Interaction 2 shows the meter, prompts
        /// for the first target and starts scrolling, falling and input.
        /// </summary>
        [State(StartDropState)]
        public void Drop_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Dataset 5 has no window 3 to unhighlight.
                    if (_data.Dataset != 5)
                    {
                        if (_data.Dataset <= 4)
                        {
                            ((IGraphic)_itemsInWindows[3]).Unhighlight();
                        }
                        else
                        {
                            ((IText)_itemsInWindows[3]).Unhighlight();
                        }
                    }

                    StateManager.WaitFor(AudioManager.Play(_hereWeGo, false));

                    // The meter is hidden at opacity 0 so that the FadeIn in interaction 2 brings
                    // it in from invisible.
                    _progressTimer.ZIndex(1);
                    _progressTimer.Hide();
                    _progressTimer.Opacity(0);
                    _progressTimer.Location(new Point(750, 0));

                    StateManager.WaitFor(_progressTimer.Download());

                    // The meter is paused one second after each correct answer resumes it; see
                    // HandleCorrectAnswer.
                    _oneSecondTimer = InitializeActivityTimer(1000, StopProgressMeter);

                    break;
                case 1:
                    AudioManager.PlaySfx(_bkgMusic, 0.5f, true);
                    break;
                case 2:
                    _progressTimer.FadeIn(2000, 1);
                    // The meter starts with the full 20 seconds and is paused at once, so it only
                    // moves while HandleCorrectAnswer has resumed it.
                    _progressTimer.Start(20000);
                    _progressTimer.Pause();

                    AudioSequence firstSequence = new AudioSequence(_clickAudio, _vowelAudios[_correctVowelIndex]);
                    AudioManager.PlayInstruction(firstSequence, false);

                    // Only the vowel prompt is kept as the last instruction, without the click
                    // lead-in that plays with it the first time.
                    AudioManager.SetLastInstruction(_vowelAudios[_correctVowelIndex]);

                    _bkgScrollTimer.Start();
                    _fallingItems.StartFall();

                    EnableUserInput(20000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region End
        /// <summary>
        /// Stops the music, plays "way to go" and waits for it. It then re-enables input, makes the
        /// FinishChallenge button flash and plays the "let's go" instruction.
        /// </summary>
        [State(EndState)]
        public void End_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _bkgMusic.Stop();
                    StateManager.WaitFor(AudioManager.Play(_wayToGo, false));
                    break;
                case 1:
                    EnableUserInput(15000, false);
                    NavBar.EnableButton(NavBarButton.FinishChallenge, false);
                    NavBar.LegacyShow(false);
                    NavBar.StartFlashing(NavBarButton.FinishChallenge);
                    AudioManager.PlayInstruction(_letsGo, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Creates all media and sprites in one pass: the backgrounds inside a container, the 20
        /// ending-box items, the falling-items setup (awaited by the state manager), the scroll
        /// timer, the audio dictionaries, and the plane with its windows. Picture and text datasets
        /// take separate branches throughout.
        /// </summary>
        private void InitializeActivity()
        {
            _introVideo = InitializeVideo("intro_video");

            _bkgContainer = InitializeRectangleSprite(new Rect(0, 0, ACTIVITY_WIDTH, ACTIVITY_HEIGHT));
            _background = InitializeGraphic("background", _bkgContainer);
            // Two copies of the same image leapfrog each other in ScrollBackground to form an
            // endless sky.
            _background2 = InitializeGraphic("background", _bkgContainer);
            _endingBackground = InitializeGraphic("end_bkg", _bkgContainer);

            _endingBoxItems = new List<ISprite>();

            // One ending item is made per required correct click. For pictures, the number after
            // "Graphic" is the 1-based TargetVowels entry, as in InitializeFallingItemsComponent.
            if (_data.Dataset <= 4)
            {
                for (int i = 0; i < TOTAL_CORRECT_CLICKS; i++)
                {
                    int wordNum = _random.Next(1, 3);
                    int imageNum = _random.Next(1, 3);
                    _endingBoxItems.Add(InitializeGraphic(string.Concat("Word", wordNum, "Graphic", imageNum), _endingBackground));
                }
            }
            else
            {
                for (int i = 0; i < TOTAL_CORRECT_CLICKS; i++)
                {
                    // Dataset 5 re-draws the entry index with an upper bound one lower, matching
                    // its three groups.
                    int vowelNum = _random.Next(0, 4);
                    if (_data.Dataset == 5)
                    {
                        vowelNum = _random.Next(0, 3);
                    }

                    int wordNum = _random.Next(1, 5);
                    // The upper bound is lowered by one when the entry has no Word4, because case
                    // 4 reads Word4.
                    if (_data.TargetVowels[vowelNum].Word4 == null)
                    {
                        wordNum = _random.Next(1, 4);
                    }

                    switch (wordNum)
                    {
                        case 1:
                            _endingBoxItems.Add(InitializeText(_data.TargetVowels[vowelNum].Word1, _endingBackground));
                            break;
                        case 2:
                            _endingBoxItems.Add(InitializeText(_data.TargetVowels[vowelNum].Word2, _endingBackground));
                            break;
                        case 3:
                            _endingBoxItems.Add(InitializeText(_data.TargetVowels[vowelNum].Word3, _endingBackground));
                            break;
                        case 4:
                            _endingBoxItems.Add(InitializeText(_data.TargetVowels[vowelNum].Word4, _endingBackground));
                            break;
                    }
                }
            }

            // The component gets the parachute as background media and the lists built by
            // InitializeFallingItemsComponent. The state manager waits for it before interaction 1
            // places the component and wires its events.
            StateManager.WaitFor(_fallingItems.Initialize(
                MediaSet,
                _backgroundMediaNames,
                _foregroundMediaNames,
                new Point(0, 0),
                new Point(ACTIVITY_WIDTH, ACTIVITY_HEIGHT),
                true,
                DROP_SPEED,
                TOTAL_CORRECT_CLICKS,
                2,
                DROP_INTERVAL,
                _correctNames,
                foregroundActualNames: _foregroundItemNames,
                maxItemsBetweenCorrects: MAX_ITEMS_BETWEEN_CORRECTS));

            // The scroll timer is created here but started only in Drop_State interaction 2; each
            // tick calls ScrollBackground.
            _bkgScrollTimer = InitializeActivityTimer(1, ScrollBackground, true);

            _patternAudios = new Dictionary<string, IAudio>();
            _vowelAudios = new List<IAudio>();

            // ContainsKey stops entries that share a skill name or pattern from hitting
            // Dictionary.Add, which throws on a repeated key. _vowelAudios still gets one item per
            // entry, so it stays index-aligned with TargetVowels.
            foreach (VowelDropData.TargetVowel vowel in _data.TargetVowels)
            {
                if (_data.Dataset <= 4)
                {
                    if (!_patternAudios.ContainsKey(vowel.SkillName))
                    {
                        _patternAudios.Add(vowel.SkillName, InitializeAudio(string.Concat("this_", vowel.SkillName)));
                    }

                    _vowelAudios.Add(InitializeAudio(vowel.SkillName));
                }
                else
                {
                    if (!_patternAudios.ContainsKey(vowel.Pattern))
                    {
                        _patternAudios.Add(vowel.Pattern, InitializeAudio(vowel.Pattern));
                    }

                    _vowelAudios.Add(InitializeAudio(string.Concat("long_", vowel.Vowel)));
                }
            }

            _vowelSounds = new Dictionary<string, IAudio>();
            _wordAudios = new Dictionary<string, IAudio>();

            VowelDropData.TargetVowel target;

            // Only the first _numWordsPerGroup entries get vowel-sound and word audio, from media
            // numbered by the 1-based i. _wordAudios.Add has no guard, so every word across these
            // entries has to be distinct. Word3 is loaded only for dataset 5 and up, and Word4
            // only when it is present.
            for (var i = 1; i <= _numWordsPerGroup; i++)
            {
                target = _data.TargetVowels[i - 1];
                if (!_vowelSounds.ContainsKey(target.Vowel))
                {
                    _vowelSounds.Add(target.Vowel, InitializeAudio(string.Concat("VowelSoundAudio", i)));
                }
                _wordAudios.Add(target.Word1, InitializeAudio(string.Concat("Word1Audio", i)));
                _wordAudios.Add(target.Word2, InitializeAudio(string.Concat("Word2Audio", i)));
                if (_numWordsPerGroup > 2)
                {
                    _wordAudios.Add(target.Word3, InitializeAudio(string.Concat("Word3Audio", i)));

                    if (target.Word4 != null)
                    {
                        _wordAudios.Add(target.Word4, InitializeAudio(string.Concat("Word4Audio", i)));
                    }
                }
            }

            _hereWeGo = InitializeAudio("here_we_go");
            _say = InitializeAudio("say");
            _thisIs = InitializeAudio("this_is");
            _wayToGo = InitializeAudio("way_to_go");
            _deployParachute = InitializeAudio("deploy_parachute", type: AudioType.Sfx);
            _incorrectSFX = InitializeAudio("incorrect_sfx", type: AudioType.Sfx);
            _bkgMusic = InitializeAudio("bkg_music", type: AudioType.Sfx);
            _letsGo = InitializeAudio("letsgo");

            _plane = InitializeGraphic("plane");
            _planeWindows = new List<ISprite>();
            _itemsInWindows = new List<ISprite>();
            // Window sprites are children of the plane and start empty; Initialize_State gives
            // them size and position.
            foreach (VowelDropData.TargetVowel vowel in _data.TargetVowels)
            {
                _planeWindows.Add(InitializeRectangleSprite(new Rect(0, 0, 0, 0), _plane));
                if (_data.Dataset <= 4)
                {
                    _planeWindows.Add(InitializeRectangleSprite(new Rect(0, 0, 0, 0), _plane));
                }
            }

            // The four picture windows use the order Word1Graphic1, Word2Graphic1, Word1Graphic2,
            // Word2Graphic2, which is the order announced by FirstVowel through FourthVowel.
            if (_data.Dataset <= 4)
            {
                _clickAudio = InitializeAudio("click_pictures");
                _reviewVowels = InitializeAudio("review_short_vowels");
                _itemsInWindows.Add(InitializeGraphic("Word1Graphic1"));
                _itemsInWindows.Add(InitializeGraphic("Word2Graphic1"));
                _itemsInWindows.Add(InitializeGraphic("Word1Graphic2"));
                _itemsInWindows.Add(InitializeGraphic("Word2Graphic2"));
            }
            else
            {
                _clickAudio = InitializeAudio("click_words");
                _reviewVowels = InitializeAudio("review_long_vowels");
                foreach (VowelDropData.TargetVowel vowel in _data.TargetVowels)
                {
                    _itemsInWindows.Add(InitializeText(vowel.Pattern));
                }
            }
        }

        /// <summary>
        /// Each tick moves the plane and both backgrounds up by _scrollingSpeed. A background stops
        /// once its top reaches -1800, fully off screen, and waits there to be placed below its
        /// partner. After completion, the ending background follows whichever background is still
        /// showing.
        /// </summary>
        private void ScrollBackground(object sender, ActivityTimerEventArgs e)
        {
            // The plane keeps rising until it has left the top completely.
            if (_plane.Y > -_plane.Height)
            {
                _plane.Y = _plane.Y - _scrollingSpeed;
            }
            // The (int) casts make these exact matches. From 0 at speed 4, background hits -1000
            // after 250 ticks, when its bottom edge is at 800, and background2 then goes to 798.
            // From 798, background2 hits -1002 after 450 ticks, and background then goes to 796.
            if ((int)_background.Y == -1000 && !_endOnBkg1)
            {
                _background2.Location = new Point(0, BKG2_STARTY);
            }

            if ((int)_background2.Y == -1002 && !_endOnBkg2)
            {
                _background.Location = new Point(0, BKG1_STARTY);
            }

            if (_background.Y > -_background.Height && !_endOnBkg1)
            {
                _background.Y = _background.Y - _scrollingSpeed;
            }

            if (_background2.Y > -_background2.Height && !_endOnBkg2)
            {
                _background2.Y = _background2.Y - _scrollingSpeed;
            }

            // The ending background moves only until its bottom edge meets the bottom of the
            // 600-pixel view.
            if (_endOnBkg1 && (_endingBackground.Y > -(_endingBackground.Height - ACTIVITY_HEIGHT)))
            {
                _endingBackground.Y = _endingBackground.Y - _scrollingSpeed;
            }

            if (_endOnBkg2 && (_endingBackground.Y > -(_endingBackground.Height - ACTIVITY_HEIGHT)))
            {
                _endingBackground.Y = _endingBackground.Y - _scrollingSpeed;
            }

            // This runs once: on the first tick after completion where one background is fully off
            // and the other still showing, the ending background is attached 2 pixels up into the
            // remaining background's bottom edge, and the speed drops to 3.
            if (_activityCompleted && !_endOnBkg1 && !_endOnBkg2)
            {
                if (_background.Y <= -_background.Height && _background2.Y > -_background2.Height)
                {
                    _endingBackground.Location = new Point(0, _background2.Y + _background2.Height - Y_OFFSET);
                    _endOnBkg1 = true;
                    _scrollingSpeed = 3;
                }
                else if (_background2.Y <= -_background2.Height && _background.Y > -_background.Height)
                {
                    _endingBackground.Location = new Point(0, _background.Y + _background.Height - Y_OFFSET);
                    _endOnBkg2 = true;
                    _scrollingSpeed = 3;
                }
            }

            // Clamps to the exact end position, since steps of 3 need not land on it, then stops
            // the scroll timer and switches to EndState.
            if (_endOnBkg1 || _endOnBkg2)
            {
                if (_endingBackground.Y <= -(_endingBackground.Height - ACTIVITY_HEIGHT))
                {
                    _endingBackground.Y = -(_endingBackground.Height - ACTIVITY_HEIGHT);
                    _bkgScrollTimer.Stop();
                    StateManager.GoToState(EndState);
                }
            }
        }

        /// <summary>
        /// Sizes each ending item to a 52 by 48 box and gives it the position and rotation of the
        /// FinalLocs entry with the same index.
        /// </summary>
        private void PlaceFinalItems()
        {
            for (int i = 0; i < _endingBoxItems.Count; i++)
            {
                ISprite item = _endingBoxItems[i];
                if (_data.Dataset <= 4)
                {
                    item.Resize(52, 48, false, true, false);
                }
                else
                {
                    ((IText)item).FontSize = 35;
                    ((IText)item).Center();
                    item.Width = 52;
                    item.Height = 48;
                    ((IText)item).FitTextToWidth(52);
                }

                item.Location = FinalLocs.ElementAt(i).Key;
                item.Rotation = FinalLocs.ElementAt(i).Value;
            }
        }

        /// <summary>
        /// Called by the one-second timer after a correct answer resumes the meter. It pauses the
        /// meter so each correct answer moves it about one second, and if completion has been
        /// flagged by then it runs the meter to its end over 250 ms. The timer stops itself, so it
        /// fires once per start.
        /// </summary>
        public void StopProgressMeter(object sender, ActivityTimerEventArgs activityTimerEventArgs)
        {
            _progressTimer.Pause();
            if (_activityCompleted)
            {
                _progressTimer.FinishMeter(250);
            }
            _oneSecondTimer.Stop();
        }

        /// <summary>
        /// Sets 20 slots in rows of 2, 3, 4, 5 and 6 down the ending background, each with a small
        /// rotation. The keys must stay distinct, because the collection initializer calls Add.
        /// </summary>
        private void InitializeFinalLocations()
        {
            FinalLocs = new Dictionary<Point, double>
            {
                {new Point(327, 216), 0}, {new Point(423, 217), -1.5}, //2
                {new Point(277, 283), 0}, {new Point(375, 283), 0}, {new Point(475, 281), 3.6}, // 3
                {new Point(234, 350), 0}, {new Point(319, 350), 0}, {new Point(414, 347), 6}, {new Point(505, 352), 0}, // 4
                {new Point(170, 415), -3}, {new Point(255, 411), 4.9}, {new Point(334, 416), 0}, {new Point(447, 417), -0.5}, {new Point(546, 418), 0}, // 5
                {new Point(157, 479), 0}, {new Point(233, 483), 0}, {new Point(305, 483), 0}, {new Point(379, 487), -1.5}, {new Point(457, 488), 0}, {new Point(579, 483), 0} // 6
            };
        }

        /// <summary>
        /// Builds the name lists and per-skill counters and creates the matching kind of component.
        /// For pictures, entry i adds media Word1Graphic{i} and Word2Graphic{i} paired with its
        /// Word1 and Word2, and the first entry's two words are correct. For text, each non-null
        /// word is both the media name and the item name, and every word of each entry whose skill
        /// name equals _targetVowel is correct.
        /// </summary>
        private void InitializeFallingItemsComponent(IFallingItemsComponentFactory fallingItemsComponentFactory)
        {
            _foregroundMediaNames = new List<string>();
            _backgroundMediaNames = new List<string>();
            _correctNames = new List<string>();
            _foregroundItemNames = new List<string>();

            _backgroundMediaNames.Add("parachute");

            if (_data.Dataset <= 4)
            {
                _correctNames.Add(_data.TargetVowels[0].Word1);
                _correctNames.Add(_data.TargetVowels[0].Word2);
                for (int i = 1; i <= _data.TargetVowels.Count; i++)
                {
                    _foregroundMediaNames.Add(string.Concat("Word1Graphic", i));
                    _foregroundMediaNames.Add(string.Concat("Word2Graphic", i));
                    _foregroundItemNames.Add(_data.TargetVowels[i - 1].Word1);
                    _foregroundItemNames.Add(_data.TargetVowels[i - 1].Word2);

                    // Entries that share a skill name share one counter pair.
                    if(!_totalClicksPerVowel.ContainsKey(_data.TargetVowels[i -1].SkillName))
                    {
                        _totalClicksPerVowel.Add(_data.TargetVowels[i -1].SkillName, 0);
                        _possibleCorrectPerVowel.Add(_data.TargetVowels[i-1].SkillName, 0);
                    }
                }
                _fallingItems = fallingItemsComponentFactory.CreateWithGraphicForeground();
                // Initialize_State uses this foreground size and location when it configures the
                // component.
                _foregroundHeight = 105;
                _foregroundWidth = 105;
                _foregroundLocation = new Point(88, 346);
            }
            else
            {
                foreach (VowelDropData.TargetVowel vowel in _data.TargetVowels)
                {
                    if (vowel.Word1 != null)
                    {
                        _foregroundMediaNames.Add(vowel.Word1);
                        _foregroundItemNames.Add(vowel.Word1);
                    }
                    if (vowel.Word2 != null)
                    {
                        _foregroundMediaNames.Add(vowel.Word2);
                        _foregroundItemNames.Add(vowel.Word2);
                    }
                    if (vowel.Word3 != null)
                    {
                        _foregroundMediaNames.Add(vowel.Word3);
                        _foregroundItemNames.Add(vowel.Word3);
                    }
                    if (vowel.Word4 != null)
                    {
                        _foregroundMediaNames.Add(vowel.Word4);
                        _foregroundItemNames.Add(vowel.Word4);
                    }

                    if (vowel.SkillName == _targetVowel)
                    {
                        if (vowel.Word1 != null)
                        {
                            _correctNames.Add(vowel.Word1);
                        }
                        if (vowel.Word2 != null)
                        {
                            _correctNames.Add(vowel.Word2);
                        }
                        if (vowel.Word3 != null)
                        {
                            _correctNames.Add(vowel.Word3);
                        }
                        if (vowel.Word4 != null)
                        {
                            _correctNames.Add(vowel.Word4);
                        }
                    }

                    if (!_totalClicksPerVowel.ContainsKey(vowel.SkillName))
                    {
                        _totalClicksPerVowel.Add(vowel.SkillName, 0);
                        _possibleCorrectPerVowel.Add(vowel.SkillName, 0);
                    }
                }
                _fallingItems = fallingItemsComponentFactory.CreateWithTextForeground();
                _foregroundHeight = 106;
                _foregroundWidth = 115;
                _fontSize = 45;
                _foregroundLocation = new Point(88, 346);
            }
        }

        /// <summary>
        /// Sets the completion flag that ScrollBackground and StopProgressMeter watch, disables
        /// input, and reports one score per skill name. It pairs the two counter dictionaries by
        /// position, which works because both were filled with the same keys in the same order and
        /// only their values change afterwards.
        /// </summary>
        private void HandleActivityCompleted(object sender, FallingItemsEventArgs e)
        {
            _activityCompleted = true;
            DisableUserInput(true);

            var percentageScores = new Dictionary<string, ActivityPercentageData>();

            for (var i = 0; i < _possibleCorrectPerVowel.Count; i++)
            {
                var possibleCorrect = _possibleCorrectPerVowel.ElementAt(i);
                var totalClicked = _totalClicksPerVowel.ElementAt(i);

                percentageScores.Add(possibleCorrect.Key, new ActivityPercentageData());
                // NumPossible gets the clicks made while this vowel was the target, and NumCorrect
                // gets the correct answers credited to it. For example, 5 correct plus 2 wrong
                // clicks on one vowel give 7 and 5; both are narrowed to short.
                percentageScores[possibleCorrect.Key].NumPossible = (short) totalClicked.Value;
                percentageScores[possibleCorrect.Key].NumCorrect = (short) possibleCorrect.Value;
            }

            SetPercentageScoresData(percentageScores);
        }

        private void HandleCorrectAnswer(object sender, FallingItemsEventArgs e)
        {
            // The remaining time is computed before _numCorrect is incremented, so the first
            // correct answer passes 20000 ms and the fifth passes 16000.
            _progressTimer.Resume(TOTAL_CORRECT_CLICKS * 1000 - _numCorrect * 1000);
            _oneSecondTimer.Start();

            _numCorrect++;
            // e.WordClicked must be a key of _wordAudios, that is, a word from the first
            // _numWordsPerGroup entries.
            AudioSequence audioSequence = new AudioSequence(_deployParachute, _wordAudios[e.WordClicked]);
            // The click is charged to the current target before any switch below, so the fifth
            // correct click still counts for the old vowel.
            _totalClicksPerVowel[_targetVowel]++;

            // At 5, 10 and 15 correct, the next vowel's prompt is appended and becomes the last
            // instruction. At 20, the switch only credits the old vowel, with no new prompt.
            if (_numCorrect % MAX_ITEMS_BETWEEN_CORRECTS == 0)
            {
                ChangeCorrectVowel();

                if (_numCorrect < TOTAL_CORRECT_CLICKS)
                {
                    audioSequence = new AudioSequence(_deployParachute, _wordAudios[e.WordClicked], _vowelAudios[_correctVowelIndex]);
                    AudioManager.SetLastInstruction(_vowelAudios[_correctVowelIndex]);
                }
            }

            AudioManager.Play(audioSequence, false);
        }

        /// <summary>
        /// Credits NUM_CORRECT_SWITCH correct answers to the outgoing vowel, then steps the index
        /// forward, wrapping at the end, past entries with the same skill name. For example, with
        /// entries A, A, B and target A at index 0, the index goes to 1 (A, skipped) and then to 2
        /// (B); from B it wraps to 0 (A).
        /// </summary>
        private void ChangeCorrectVowel()
        {
            _possibleCorrectPerVowel[_targetVowel] += NUM_CORRECT_SWITCH;

            _correctVowelIndex++;
            _correctVowelIndex %= _data.TargetVowels.Count;
            string nextVowel = _data.TargetVowels[_correctVowelIndex].SkillName;

            while (_targetVowel == nextVowel)
            {
                _correctVowelIndex++;
                _correctVowelIndex %= _data.TargetVowels.Count;
                nextVowel = _data.TargetVowels[_correctVowelIndex].SkillName;
            }

            _targetVowel = nextVowel;
            // The component's own correct list is cleared and refilled in place.
            _fallingItems.CorrectNames.Clear();

            // Pictures take only the new entry's Word1 and Word2; text takes every non-null word
            // of every entry with the new skill name.
            if (_data.Dataset <= 4)
            {
                _fallingItems.CorrectNames.Add(_data.TargetVowels[_correctVowelIndex].Word1);
                _fallingItems.CorrectNames.Add(_data.TargetVowels[_correctVowelIndex].Word2);
            }
            else
            {
                foreach (VowelDropData.TargetVowel vowel in _data.TargetVowels)
                {
                    if (vowel.SkillName == _targetVowel)
                    {
                        if (vowel.Word1 != null)
                        {
                            _fallingItems.CorrectNames.Add(vowel.Word1);
                        }
                        if (vowel.Word2 != null)
                        {
                            _fallingItems.CorrectNames.Add(vowel.Word2);
                        }
                        if (vowel.Word3 != null)
                        {
                            _fallingItems.CorrectNames.Add(vowel.Word3);
                        }
                        if (vowel.Word4 != null)
                        {
                            _fallingItems.CorrectNames.Add(vowel.Word4);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Charges the wrong click to the current target's attempt count and plays the error sound
        /// at half volume; the target and the meter stay as they are.
        /// </summary>
        private void HandleIncorrectAnswer(object sender, FallingItemsEventArgs e)
        {
            _totalClicksPerVowel[_targetVowel]++;
            AudioManager.PlaySfx(_incorrectSFX, 0.5f);
        }

        /// <summary>
        /// Unsubscribes the three component handlers before disposing the plane, component,
        /// container, timers and meter, then hands over to the base implementation.
        /// </summary>
        public override void LetsGo()
        {
            _fallingItems.OnCorrectAnswerClicked -= HandleCorrectAnswer;
            _fallingItems.OnIncorrectAnswerClicked -= HandleIncorrectAnswer;
            _fallingItems.OnCompleted -= HandleActivityCompleted;

            _plane.Dispose();
            _fallingItems.Dispose();
            _bkgContainer.Dispose();
            _oneSecondTimer.Dispose();
            _progressTimer.Dispose();
            _bkgScrollTimer.Dispose();
            base.LetsGo();
        }
    }
}
