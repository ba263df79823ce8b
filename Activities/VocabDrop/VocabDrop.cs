/*
 * Runs a vocabulary activity as a chain of states: a plane flies in with one window per word slot,
 * each word's picture is highlighted in turn, and then each word gets its own round, in which
 * picture items fall over a scrolling sky while the current word is shown at the top. A repeating
 * timer scrolls two copies of the background leapfrog style. Once the activity is marked complete,
 * that timer brings in an ending background and moves to the end state. A correct click resumes
 * the shared progress meter and starts a per-word timer; when that timer fires, the round's
 * falling-items component is torn down and the loop either re-enters for the next word or ends.
 * The word list comes from the dataset through VocabDropDataProvider, which turns each question
 * entry into a word, up to three distractors and a skill name.
 */
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Effects;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.Media;
using System;
using System.Linq;
using System.Collections.Generic;
using Point = QuaviTix.Point;

namespace Imagine.Activities.VocabDrop
{
    /// <summary>
    /// Each state method below is stepped through by StateManager.Interaction, one switch case per
    /// step. WaitFor holds back only the next step until its task finishes, and the default case
    /// repeats the last interaction instead of advancing.
    /// </summary>
    [ActivityVisibility(ReleaseLevel.Released, ReleaseVisibility.All)]
    [ProductFeature(Product.PallasCat)]
    public class VocabDrop : Activity
    {
        #region Constants

        /// <summary>
        /// Top-left of the clickable area inside the falling-items component, measured in the
        /// coordinates of its parent _bkgContainer.
        /// </summary>
        private static readonly Point CLICKABLE_POSITION = new Point(66, 293);

        private const int ACTIVITY_HEIGHT = 600;
        private const int ACTIVITY_WIDTH = 800;

        private const int CLICKABLE_WIDTH = 210;
        private const int CLICKABLE_HEIGHT = 180;

        /// <summary>
        /// Height each scrolling background copy is resized to in FlyIn_State; ScrollBackground
        /// then works from the Height property, so both must agree.
        /// </summary>
        private const int BACKGROUND_HEIGHT = 1800;
        /// <summary>
        /// Overlap in pixels when the ending background is attached under a background copy;
        /// multiplied by five it also gives the word text's top margin of 10.
        /// </summary>
        private const int Y_OFFSET = 2;

        /// <summary>
        /// Restart positions for the two background copies. When _background reaches -1000, its
        /// bottom is at 800 and _background2 goes to 798. When _background2 reaches -1002, its
        /// bottom is at 798 and _background goes to 796. Each seam therefore overlaps by 2 pixels.
        /// </summary>
        private const int BKG1_STARTY = 796;
        private const int BKG2_STARTY = 798;

        /// <summary>
        /// Horizontal step between plane windows in Initialize_State, reduced by 2*i each time,
        /// which gives x positions 146, 272, 396 and 518.
        /// </summary>
        private const int WINDOW_OFFSET = 126;

        /// <summary>
        /// These three values reach the falling-items component only through WordLoop_State, scaled
        /// to 12000, 40 and 1300 (500 * 2.6).
        /// </summary>
        private const int DROP_SPEED = 6000;

        private const int TOTAL_CORRECT_CLICKS = 20;
        private const int DROP_INTERVAL = 500;
        private const int DELAY_BETWEEN_IMAGES = 750;
        private const int MAX_ITEMS_BETWEEN_CORRECTS = 3;
        /// <summary>
        /// Length of the per-word timer that closes each round, and the unit of the progress meter,
        /// which starts at 5 * 5000 = 25000.
        /// </summary>
        private const int TIME_PER_WORD = 5000;
        /// <summary>
        /// Windows visible at once: items with index 4 and up start hidden, and the intro fades
        /// items in and out in groups of four.
        /// </summary>
        private const int NUM_WINDOWS = 4;

        #endregion

        #region Variables

        /// <summary>
        /// Pixels moved per scroll tick by the plane, both background copies and the ending
        /// background; lowered to 3 once the ending background is attached.
        /// </summary>
        private int _scrollingSpeed = 4;
        /// <summary>
        /// Landing spot and rotation for each ending box item, read by index in PlaceFinalItems and
        /// filled by InitializeFinalLocations.
        /// </summary>
        private Dictionary<Point, double> FinalLocs;

        private readonly VocabDropData _data;

        private IVideo _introVideo;
        private IFallingItemsComponentFactory _fallingItemsComponentFactory;
        private readonly IProgressTimerFactory _progressTimerFactory;

        private IGraphic _background;
        private IGraphic _background2;

        private IGraphic _endingBackground;
        private IRectangleSprite _bkgContainer;
        private IActivityTimer _bkgScrollTimer;

        /// <summary>
        /// Set when the ending background is attached under _background2 after _background has left
        /// the top; _background then stops moving. _endOnBkg2 is the mirror case.
        /// </summary>
        private bool _endOnBkg1;
        private bool _endOnBkg2;
        private List<ISprite> _endingBoxItems;

        private IFallingItemsComponent _fallingItems;

        private bool _activityCompleted = false;

        // Falling Item Instantiation Information
        private int _foregroundHeight;
        private int _foregroundWidth;
        private Point _foregroundLocation;
        private int _correctWordIndex;
        private string _targetWord;
        /// <summary>
        /// Index of the window item highlighted by FirstWord_State; it advances by one per pass and
        /// decides when a group of four is swapped.
        /// </summary>
        private int _currentIntroWordIndex;

        // Falling Item Method Parameters
        private List<string> _foregroundMediaNames;
        private List<string> _backgroundMediaNames;
        private List<string> _correctNames;
        private List<string> _foregroundItemNames;
        private List<int> _xPos;

        // Plane Graphic and Dependent Items
        private IGraphic _plane;
        /// <summary>
        /// One rectangle per word slot, each a child of _plane and sized in Initialize_State;
        /// _itemsInWindows[i] is reparented into _planeWindows[i].
        /// </summary>
        private List<ISprite> _planeWindows;
        private List<ISprite> _itemsInWindows;

        // Instance Variables Relating to the Word Loop.
        private readonly int _numWordsPerGroup;
        /// <summary>
        /// Number of word slots, fixed at 5 in the constructor. It sets how many windows and items
        /// are built, how many words the intro shows and the progress meter's total time.
        /// </summary>
        private int _numWords;
        /// <summary>
        /// Counts down in FirstWord_State; reaching zero ends the intro.
        /// </summary>
        private int _wordsLeftToIntroduce;
        /// <summary>
        /// Incremented as each round starts falling. StopProgressMeter ends the activity when it
        /// equals _words.Count, and HandleCorrectAnswer uses it for the time left.
        /// </summary>
        private int _wordsDropped;
        private int _timesThrough;

        private IProgressTimer _progressTimer;
        private IRandomFactory _random;
        private IActivityTimer _wordTimer;

        /// <summary>
        /// Word of the current round; it indexes _words and the media names, and StopProgressMeter
        /// advances it.
        /// </summary>
        private int _currentWordIndex;
        private IText _wordText;

        private List<string> _words = new List<string> { "bow", "bowl", "bed", "bike", "bug" };

        #endregion

        #region States

        /// <summary>
        /// FirstWord_State re-enters itself once per word, so the intro runs entirely in
        /// FirstWordState and then jumps to PrepareForWordLoopState.
        /// </summary>
        protected const int InitializeState = 1;
        protected const int FlyInState = 2;
        protected const int FirstWordState = 3;
        protected const int SecondWordState = 4;
        protected const int ThirdWordState = 5;
        protected const int FourthWordState = 6;
        protected const int PrepareForWordLoopState = 7;
        protected const int WordLoopState = 8;
        protected const int EndState = 9;

        #endregion

        /// <summary>
        /// Loads the dataset's words through VocabDropDataProvider, replacing the built-in list,
        /// and sets the counters for a five-word intro. _targetWord reads _words[0], so an empty
        /// dataset throws here. It also registers a wait on adding the progress-timer media from
        /// another media set.
        /// </summary>
        public VocabDrop(ActivityDependencies dependencies
            , IRandomFactory randomFactory
            , IFallingItemsComponentFactory fallingItemsComponentFactory
            , IProgressTimerFactory progressTimerFactory) : base(dependencies)
        {
            _random = randomFactory;
            _data = new VocabDropDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _words = _data.Words.Select(word => word.Word).ToList();
            _correctWordIndex = 0;
            _targetWord = _words[_currentIntroWordIndex];
            _numWords = 5;
            _wordsLeftToIntroduce = _numWords;
            _wordsDropped = 0;
            _numWordsPerGroup = 4;

            _fallingItemsComponentFactory = fallingItemsComponentFactory;
            _progressTimerFactory = progressTimerFactory;

            StateManager.WaitFor(AddMediaFromAnotherMediaSet("Component_ProgressTimer", true));
        }

        #region 1. Initialize

        /// <summary>
        /// Step 0 builds every sprite and timer, step 1 lays them out and plays the intro video,
        /// and step 2 advances once the video has finished.
        /// </summary>
        [State(InitializeState)]
        public void Initialize_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _progressTimer = _progressTimerFactory.Create(MediaSet, true);

                    InitializeFinalLocations();
                    InitializeActivity();

                    break;

                case 1:
                    _endingBackground.Resize(ACTIVITY_WIDTH, ACTIVITY_HEIGHT);
                    PlaceFinalItems();

                    _introVideo.Location = new Point(0, 0);
                    StateManager.WaitFor(_introVideo.Play());

                    _plane.Resize(ACTIVITY_WIDTH, ACTIVITY_HEIGHT);
                    // Parks the 800x600 plane just off the top-left corner so that FlyIn_State can
                    // move it into view.
                    _plane.Location = new Point(-_plane.Width, -_plane.Height);

                    // Lays out the windows left to right: x goes 146, 272 (146+126), 396
                    // (272+126-2) and 518 (396+126-4). At 518 it wraps, so the fifth window shares
                    // the first window's spot at 146.
                    int xValue = 146;

                    for (int i = 0; i < _planeWindows.Count; i++)
                    {
                        ISprite window = _planeWindows[i];

                        window.Width = 75;
                        window.Height = 85;

                        window.Location = new Point(xValue, 233);

                        if (xValue == 518)
                        {
                            xValue = 146;
                        }
                        else
                        {
                            xValue = (xValue + WINDOW_OFFSET) - (2 * i);
                        }
                    }

                    // Each item fills its window from the window's origin with a faint glow used
                    // by Highlight. Items past the first four start hidden so the fifth can later
                    // fade in over the first window.
                    for (int i = 0; i < _itemsInWindows.Count; i++)
                    {
                        ISprite item = _itemsInWindows[i];
                        item.ChangeParentTo(_planeWindows[i]);
                        item.Resize(_planeWindows[i].Width, _planeWindows[i].Height);
                        ((IHighlightable)(IGraphic)item).HighlightEffect = new GlowEffect();
                        ((GlowEffect)((IHighlightable)(IGraphic)item).HighlightEffect).GlowAmount = 0.03f;
                        item.Location = new Point(0, 0);

                        if (i >= NUM_WINDOWS)
                        {
                            item.Opacity = 0;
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

        #endregion

        #region 2. Fly In

        /// <summary>
        /// Sets up the backgrounds for scrolling and flies the plane in. _background covers the
        /// view at 0 while _background2 waits one full height above; ScrollBackground leaves
        /// _background2 still until _background reaches -1000. Because the plane is 800x600, its
        /// centred target works out to (0,0), and step 2 runs after the 3000 move.
        /// </summary>
        [State(FlyInState)]
        public void FlyIn_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _introVideo.Dispose();

                    _background.Width = _background2.Width = ACTIVITY_WIDTH;
                    _background.Height = _background2.Height = BACKGROUND_HEIGHT;

                    _background.Location = new Point(0, 0);
                    _background2.Location = new Point(0, -_background2.Height);

                    StateManager.WaitFor(_plane.MoveTo(new Point((ACTIVITY_WIDTH / 2) - (_plane.Width / 2), (ACTIVITY_HEIGHT / 2) - (_plane.Height / 2)), 3000, EaseType.CubicIn));

                    break;

                case 1:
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

        #region 3. First Word

        /// <summary>
        /// Highlights one intro item, holds it for DELAY_BETWEEN_IMAGES, unhighlights it and
        /// re-enters this state until every slot has been shown. With five words, after the fourth
        /// item the index is 4 and one word is left, so items 0 to 3 fade out and item 4 fades in.
        /// After the fifth item nothing is left and control passes to PrepareForWordLoopState.
        /// </summary>
        [State(FirstWordState)]
        public void FirstWord_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    ((IHighlightable)_itemsInWindows[_currentIntroWordIndex]).Highlight();
                    break;

                case 1:
                    StateManager.WaitFor(Delay(DELAY_BETWEEN_IMAGES));
                    break;

                case 2:
                    ((IHighlightable)_itemsInWindows[_currentIntroWordIndex++]).Unhighlight();
                    _wordsLeftToIntroduce--;

                    // Runs only on a group boundary with words still to show; the post-increment
                    // above has already moved the index past the item just unhighlighted.
                    if ((_currentIntroWordIndex % 4 == 0) && _wordsLeftToIntroduce > 0)
                    {
                        for (int i = _currentIntroWordIndex - 4; i < _currentIntroWordIndex; i++)
                        {
                            StateManager.WaitFor(_itemsInWindows[i].FadeOut(500));
                        }

                        // Math.Min stops the fade-in from indexing past the last item when the
                        // final group has fewer than four.
                        for (int i = _currentIntroWordIndex; i < _currentIntroWordIndex + Math.Min(_wordsLeftToIntroduce, 4); i++)
                        {
                            StateManager.WaitFor(_itemsInWindows[i].FadeIn(500));
                        }
                    }

                    break;

                case 3:
                    if (_wordsLeftToIntroduce > 0)
                    {
                        StateManager.GoToState(FirstWordState);
                    }
                    else
                    {
                        StateManager.GoToState(PrepareForWordLoopState);
                    }

                    break;

                default:
                    StateManager.RepeatInteraction();

                    break;
            }
        }

        #endregion

        #region 7. Word Loop Preparation

        /// <summary>
        /// Creates the per-word timer, which only HandleCorrectAnswer starts and which calls
        /// StopProgressMeter when it fires. It then downloads the progress meter hidden at (750,0).
        /// Starting the meter with the full 25000 and pausing it at once leaves it ready for
        /// HandleCorrectAnswer to resume.
        /// </summary>
        [State(PrepareForWordLoopState)]
        public void WordLoopPrep_State()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    _wordTimer = InitializeActivityTimer(TIME_PER_WORD, StopProgressMeter);
                    break;

                case 1:
                    _progressTimer.ZIndex(1);
                    _progressTimer.Hide();
                    _progressTimer.Opacity(0);
                    _progressTimer.Location(new Point(750, 0));

                    StateManager.WaitFor(_progressTimer.Download());
                    break;

                case 2:
                    _progressTimer.Start(TIME_PER_WORD * _numWords);
                    _progressTimer.Pause();

                    StateManager.GoToNextState();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region 8. Word Loop

        /// <summary>
        /// Runs once per word, because StopProgressMeter returns here after each round. Every pass
        /// builds a fresh falling-items component, subscribes its handlers, creates new word text
        /// and calls Start on the scroll timer again.
        /// </summary>
        [State(WordLoopState)]
        public void WordLoop_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    {
                        // Initializes.
                        InitializeFallingItemsComponent(_fallingItemsComponentFactory);

                        break;
                    }
                // Step 1 waits for the component to load its media; the scaled arguments come to
                // 12000, 40, 5 and 1300.
                case 1:
                    {
                        // Waits until initialization has been completed.
                        StateManager.WaitFor(_fallingItems.Initialize(
                            MediaSet,
                            _backgroundMediaNames,
                            _foregroundMediaNames,
                            new Point(0, 0),
                            new Point(ACTIVITY_WIDTH, ACTIVITY_HEIGHT),
                            true,
                            DROP_SPEED * 2,
                            TOTAL_CORRECT_CLICKS * 2,
                            5,
                            (int)(DROP_INTERVAL * 2.6),
                            _correctNames,
                            0,
                            0,
                            0,
                            0,
                            _foregroundItemNames,
                            3,
                            _xPos
                            ));

                        break;
                    }
                // WaitFor only holds back the next step, so the text and the scroll timer below
                // are set up at once and step 3 follows a second later.
                case 2:
                    {
                        // Changes the parent, which tells it where it's located in relation to.
                        _fallingItems.ChangeParentTo(_bkgContainer);

                        // Sets the position within the context of the parent.
                        _fallingItems.SetClickableArea(
                            CLICKABLE_WIDTH,
                            CLICKABLE_HEIGHT,
                            CLICKABLE_POSITION,
                            Colors.Red,
                            false
                            );

                        _fallingItems.SetForegroundAreaContainer(
                            _foregroundWidth,
                            _foregroundHeight,
                            _foregroundLocation
                            );

                        _fallingItems.CorrectAnswersFade = true;

                        _fallingItems.SetForegroundPosition(_foregroundLocation);

                        // Handlers are added to each new component, and LetsGo removes them only
                        // from the last one.
                        _fallingItems.OnCorrectAnswerClicked += HandleCorrectAnswer;
                        _fallingItems.OnIncorrectAnswerClicked += HandleIncorrectAnswer;
                        _fallingItems.OnCompleted += HandleActivityCompleted;

                        StateManager.WaitFor(Delay(1000));

                        _wordText = InitializeText(_words[_currentWordIndex], _bkgContainer);
                        _wordText.Opacity = 0;
                        _wordText.FontFamily = FontFamily.Arial;
                        _wordText.FontSize = 32;

                        _bkgScrollTimer.Start();

                        break;
                    }

                case 3:
                    {
                        // Centres the text from its current width. For example, a 100-pixel-wide
                        // word lands at x = 400 - 50 = 350, y = 10.
                        _wordText.Location = new Point((ACTIVITY_WIDTH / 2) - (_wordText.Width / 2), Y_OFFSET * 5);
                        _wordText.FadeIn(800);

                        _fallingItems.StartFall();
                        EnableUserInput(20000);
                        // Counts the round as dropped as soon as it starts; StopProgressMeter
                        // compares this count with _words.Count.
                        _wordsDropped++;

                        break;
                    }

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region 9. End

        /// <summary>
        /// Step 1 turns input back on and leaves the nav bar's Let's Go button flashing, while step
        /// 0 does nothing. EndState is reached from StopProgressMeter after the last word and from
        /// ScrollBackground when the ending background settles.
        /// </summary>
        [State(EndState)]
        public void End_State()
        {
            switch (StateManager.Interaction)
            {
                case 1:
                    EnableUserInput();

                    // Next Button: the nav bar moves on with its Let's Go
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false, false);
                    NavBar.StartFlashing(NavBarButton.LetsGo);

                    break;

                case 0:
                    break;

                default:
                    StateManager.RepeatInteraction();

                    break;
            }
        }

        #endregion

        #region General Methods

        /// <summary>
        /// Creates the container, both background copies from the same media, the ending
        /// background, the scroll timer and the plane. It then adds one window and one item per
        /// word slot, with item names word1graphic to word5graphic; windows start with an empty
        /// rect and are sized in Initialize_State.
        /// </summary>
        private void InitializeActivity()
        {
            _introVideo = InitializeVideo("intro_video");

            _bkgContainer = InitializeRectangleSprite(new Rect(0, 0, ACTIVITY_WIDTH, ACTIVITY_HEIGHT));

            _background = InitializeGraphic("background", _bkgContainer);
            _background2 = InitializeGraphic("background", _bkgContainer);
            _endingBackground = InitializeGraphic("end_bkg", _bkgContainer);

            _endingBoxItems = new List<ISprite>();

            // Ticks ScrollBackground; the timer is started in WordLoop_State and stopped by
            // ScrollBackground itself.
            _bkgScrollTimer = InitializeActivityTimer(1, ScrollBackground);

            _plane = base.InitializeGraphic("plane");

            _planeWindows = new List<ISprite>();
            _itemsInWindows = new List<ISprite>();

            int itemsIndex = 1;

            for (int i = 0; i < _numWords; i++)
            {
                _planeWindows.Add(InitializeRectangleSprite(new Rect(0, 0, 0, 0), _plane));
                _itemsInWindows.Add(base.InitializeGraphic("word" + (itemsIndex++) + "graphic"));
            }
        }

        /// <summary>
        /// Runs on each scroll tick. It lifts the plane until it is fully above the view, leapfrogs
        /// the two background copies, and switches to the ending background after completion. The
        /// restart checks run before this tick's move, and the ending background only starts moving
        /// on the tick after it is attached.
        /// </summary>
        private void ScrollBackground(object sender, ActivityTimerEventArgs e)
        {
            if (_plane.Y > -_plane.Height)
            {
                _plane.Y -= _scrollingSpeed;
            }

            // Exact comparisons work because the copies move in steps of 4 from starting points
            // that land on these values: 0 to -1000 is 250 ticks, 798 to -1002 is 450 ticks and
            // 796 to -1000 is 449 ticks.
            if ((int)_background.Y == -1000 && !_endOnBkg1)
            {
                _background2.Location = new Point(0, BKG2_STARTY);
            }

            if ((int)_background2.Y == -1002 && !_endOnBkg2)
            {
                _background.Location = new Point(0, BKG1_STARTY);
            }

            // A copy stops once its top is a full height above the view (Y <= -1800) and waits
            // there until it is moved back to its restart position.
            if (_background.Y > -_background.Height && !_endOnBkg1)
            {
                _background.Y -= _scrollingSpeed;
            }

            if (_background2.Y > -_background2.Height && !_endOnBkg2)
            {
                _background2.Y -= _scrollingSpeed;
            }

            // Once attached, the ending background scrolls until its bottom meets the bottom of
            // the 600-high view, and the copy named by the flag stays still.
            if (_endOnBkg1 && _endingBackground.Y > -(_endingBackground.Height - ACTIVITY_HEIGHT))
            {
                _endingBackground.Y -= _scrollingSpeed;
            }

            if (_endOnBkg2 && _endingBackground.Y > -(_endingBackground.Height - ACTIVITY_HEIGHT))
            {
                _endingBackground.Y -= _scrollingSpeed;
            }

            // After completion, the ending background is attached under the copy still on screen
            // as soon as the other copy is completely off the top. For example, with _background2
            // at -500 the ending top goes to -500 + 1800 - 2 = 1298. While both copies are partly
            // visible, nothing is attached yet.
            if (_activityCompleted && !_endOnBkg1 && !_endOnBkg2)
            {
                if (_background.Y <= -(_background.Height) && _background2.Y > -(_background2.Height))
                {
                    _endingBackground.Location = new Point(0, _background2.Y + _background2.Height - Y_OFFSET);
                    _endOnBkg1 = true;

                    _scrollingSpeed = 3;
                }
                else if (_background2.Y <= -(_background2.Height) && _background.Y > -(_background.Height))
                {
                    _endingBackground.Location = new Point(0, _background.Y + _background.Height - Y_OFFSET);
                    _endOnBkg2 = true;

                    _scrollingSpeed = 3;
                }
            }

            // Clamps the ending background at its final Y, stops ticking and ends the activity.
            // Since the ending background was resized to 600 high, its final Y is 0.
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
        /// Pairs the i-th item with the i-th entry of FinalLocs in enumeration order; ElementAt
        /// throws if there are more items than the 20 entries.
        /// </summary>
        private void PlaceFinalItems()
        {
            for (int i = 0; i < _endingBoxItems.Count; i++)
            {
                ISprite item = _endingBoxItems[i];

                item.Resize(52, 48, false, true);
                item.Location = FinalLocs.ElementAt(i).Key;
                item.Rotation = FinalLocs.ElementAt(i).Value;
            }
        }

        /// <summary>
        /// Used for ending activity if out of words.
        /// </summary>
        public void StopProgressMeter(object sender, ActivityTimerEventArgs activityTimerEventArgs)
        {
            // Runs when the per-word timer fires and closes the current round: it hides the word
            // and the meter, then fades and disposes the component before moving on. Stopping
            // _wordTimer keeps it idle until the next correct click starts it again.
            _wordTimer.Stop();
            _wordText.FadeOut(500);

            _progressTimer.Pause();
            _progressTimer.Hide();

            _fallingItems.FadeOut(1000);
            _fallingItems.Dispose();

            // Advanced before the branch so the next WordLoop_State pass builds its lists and text
            // from the next word.
            _currentWordIndex++;

            if (_activityCompleted)
            {
                _progressTimer.FinishMeter(250);
            }

            // Ending here also sets _activityCompleted, which lets ScrollBackground attach the
            // ending background while the scroll timer keeps running.
            if (_wordsDropped == _words.Count)
            {
                _activityCompleted = true;
                StateManager.GoToState(EndState);
            }
            else
            {
                StateManager.GoToState(WordLoopState);
            }
        }

        /// <summary>
        /// Twenty landing spots in five rows of 2 to 6, each with a rotation in degrees-like steps
        /// as given. Every Point key is distinct, since a repeated key would make the initializer
        /// throw.
        /// </summary>
        private void InitializeFinalLocations()
        {
            FinalLocs = new Dictionary<Point, double>()
            {
                // Row 1:
                { new Point( 327, 216 ),    0 },
                { new Point( 423, 217 ),    -1.5 },

                // Row 2:
                { new Point( 277, 283 ),    0 },
                { new Point( 375, 283 ),    0 },
                { new Point( 475, 281 ),    3.6 },

                // Row 3:
                { new Point( 234, 350 ),    0 },
                { new Point( 319, 350 ),    0 },
                { new Point( 414, 347 ),    6 },
                { new Point( 505, 352 ),    0 },

                // Row 4:
                { new Point( 170, 415 ),    -3 },
                { new Point( 255, 411 ),    4.9 },
                { new Point( 334, 416 ),    0 },
                { new Point( 447, 417 ),    -0.5 },
                { new Point( 546, 418 ),    0 },

                // Row 5:
                { new Point( 157, 479 ),    0 },
                { new Point( 233, 483 ),    0 },
                { new Point( 305, 483 ),    0 },
                { new Point( 379, 487 ),    -1.5 },
                { new Point ( 457, 488),    0 },
                { new Point ( 579, 483),    0 }
            }; 
        }

        // Initializes the Falling Items Component
        private void InitializeFallingItemsComponent(IFallingItemsComponentFactory fallingItemsComponentFactory)
        {
            // Foreground Items, Background, Correct Items Name Initializations
            _foregroundMediaNames = new List<string> { };
            // Builds the name lists for the current word. For word index 2, the foreground media
            // are word3graphic and distractor1graphic3 to distractor3graphic3, the correct name is
            // _words[2], and the item names are _words[2], _words[3], _words[4] and _words[0].
            _backgroundMediaNames = new List<string> { };
            _correctNames = new List<string> { };
            _foregroundItemNames = new List<string> { };

            // Adds the background name and the correct name to the name lists.
            _backgroundMediaNames.Add("parachute");
            _correctNames.Add(_words[_currentWordIndex]);

            // Adds the correct name and the rest of the artwork names to the types list.
            _foregroundMediaNames.Add("word" + (_currentWordIndex + 1) + "graphic");
            _foregroundMediaNames.Add("distractor1graphic" + (_currentWordIndex + 1));
            _foregroundMediaNames.Add("distractor2graphic" + (_currentWordIndex + 1));
            _foregroundMediaNames.Add("distractor3graphic" + (_currentWordIndex + 1));

            // Adds the correct name and the rest of the artwork item names to the types list.
            for (int i = _currentWordIndex; i < _currentWordIndex + 4; i++)
            {
                // The % 5 wraps back to the start of the list, so _words needs at least five
                // entries.
                _foregroundItemNames.Add(_words[i % 5]);
            }

            // Five x positions handed to the component's Initialize call as given.
            _xPos = new List<int> { -60, 230, 510, 90, 385 };

            // A new component is created each round, since the previous one was disposed in
            // StopProgressMeter.
            _fallingItems = fallingItemsComponentFactory.CreateWithGraphicForeground();

            // Falling Item Instantiation Information
            _foregroundHeight = 105;
            _foregroundWidth = 105;
            _foregroundLocation = new Point(88, 346);
        }

        /// <summary>
        /// Raised by the component. It marks the activity done, disables input and submits an empty
        /// percentage-score set; ScrollBackground then begins the ending sequence.
        /// </summary>
        private void HandleActivityCompleted(object sender, FallingItemsEventArgs e)
        {
            _activityCompleted = true;
            DisableUserInput(true);

            var data = new Dictionary<string, ActivityPercentageData>();
            SetPercentageScoresData(data);
        }

        /// <summary>
        /// Resumes the paused meter with the time left for the remaining words, e.g. in the second
        /// round (5 - 2) * 5000 = 15000. It also starts the per-word timer that closes this round.
        /// </summary>
        private void HandleCorrectAnswer(object sender, FallingItemsEventArgs e)
        {
            _progressTimer.Resume((_numWords - _wordsDropped) * TIME_PER_WORD);

            _wordTimer.Start();
        }

        /// <summary>
        /// Wrong clicks change no timer or state.
        /// </summary>
        private void HandleIncorrectAnswer(object sender, FallingItemsEventArgs e)
        {
        }

        /// <summary>
        /// Unsubscribes from the current component and disposes the plane, the component, the
        /// container and all three timers before handing over to the base class.
        /// </summary>
        public override void LetsGo()
        {
            _fallingItems.OnCorrectAnswerClicked -= HandleCorrectAnswer;
            _fallingItems.OnIncorrectAnswerClicked -= HandleIncorrectAnswer;
            _fallingItems.OnCompleted -= HandleActivityCompleted;
            _plane.Dispose();
            _fallingItems.Dispose();
            _bkgContainer.Dispose();
            _wordTimer.Dispose();
            _progressTimer.Dispose();
            _bkgScrollTimer.Dispose();

            base.LetsGo();
        }

        #endregion
    }

    #region VocabDrop Data Class

    /// <summary>
    /// Builds VocabDropData for one dataset from the dynamic-data provider's JSON.
    /// </summary>
    public class VocabDropDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public VocabDropDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Loads the given JSON into the provider first, so that later GetDatasetData calls read
        /// from it.
        /// </summary>
        public VocabDropDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// Reads the dataset number, then builds one VocabWord per entry in QuestionInfos. A
        /// missing question list returns data with no words, and an entry without QuestionItems is
        /// skipped. Item types other than the three handled are ignored, and a word is added even
        /// without PictureWord text. A Text value that is not a string is stored as null.
        /// </summary>
        public VocabDropData GetDatasetData(int dataset)
        {
            var data = _dynamicDataProvider.GetDatasetJson(dataset);

            var datasetNumber = Convert.ToInt32(data["Dataset"]);

            var vocabDropData = new VocabDropData
            {
                Dataset = datasetNumber
            };

            var questions = _dynamicDataProvider.ToArrayOfDictionaries(data["QuestionInfos"]);

            if (questions == null) return vocabDropData;

            foreach (var qinfos in questions)
            {
                var words = new VocabDropData.VocabWord();

                var items = _dynamicDataProvider.ToArrayOfDictionaries(qinfos["QuestionItems"]);

                if (items == null) continue;

                foreach (var item in items)
                {
                    var type = item["QuestionItemType"];

                    var intType = Convert.ToInt32(type);

                    switch (intType)
                    {
                        case (int)VocabDropData.QuestionItemType.PictureWord:

                            words.Word = item["Text"] as string;

                            break;
                        case (int)VocabDropData.QuestionItemType.Distractor:

                            // Distractors fill the first free slot of three. A text equal to one
                            // already held is written back to that slot, so a duplicate takes no
                            // new slot, and a fourth distinct text is dropped. For example, A, B,
                            // A, C, D gives A, B, C.
                            if (words.Distractor1 == null || words.Distractor1 == item["Text"] as string)
                            {
                                words.Distractor1 = item["Text"] as string;
                            }

                            else if (words.Distractor2 == null || words.Distractor2 == item["Text"] as string)
                            {
                                words.Distractor2 = item["Text"] as string;
                            }

                            else if (words.Distractor3 == null || words.Distractor3 == item["Text"] as string)
                            {
                                words.Distractor3 = item["Text"] as string;
                            }

                            break;
                        case (int)VocabDropData.QuestionItemType.QuestionText:

                            words.SkillName = item["Text"] as string;

                            break;
                    }
                }

                vocabDropData.Words.Add(words);
            }

            return vocabDropData;
        }
    }

    #endregion
}
