/*
 * Runs a picture-word lesson as a numbered state machine. It plays an intro video, then asks one
 * three-choice picture question per dataset word, then plays a carnival mini-game with one turn
 * per word answered without a miss, then shows a summary. Each State-attributed method switches on
 * StateManager.Interaction, one case per step, and a case that calls WaitFor holds back the next
 * step until that media or delay finishes. Press handlers only record what was pressed and jump to
 * the running state's interaction 3, which does the work. The fields carry everything between
 * states: per-word flags and counters for the questions, _masteredWords and _masteryData for the
 * whole lesson, and _numTries, _itemsHit, _screenClickLoc and _itemClicked for the games.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Animation = Imagine.Interface.Sprites.IAnimation;
using AudioRequirement = Imagine.Interface.Enum.AudioRequirement;

namespace Imagine.Activities.RecognizeEverydayWords
{
    /// <summary>
    /// The two attributes are metadata on the activity. One ties it to the Touch product feature
    /// and the other marks it as released with public visibility. Nothing in this class reads them.
    /// </summary>
    [ProductFeature(Product.Touch)]
    [ActivityVisibility(ReleaseLevel.Released, ReleaseVisibility.Public)]
    public class RecognizeEverydayWords : Activity
    {
        /// <summary>
        /// Built once in the constructor around the base DynamicDataProvider. State2 asks it for
        /// two per-word arrays for the current DataSet: the animation flags and the word strings.
        /// </summary>
        private readonly RecognizeEverydayWordsDataProvider _dynamicDataProvider;
        /// <summary>
        /// Maps each word's skill name to its mastered flag, with one entry per word. State6 fills
        /// it with Add, so it must start empty, which Init ensures. State7 hands it to
        /// SetMasteryScoresData.
        /// </summary>
        private Dictionary<string, bool> _masteryData;
        /// <summary>
        /// Counts words answered with no misses. It is the summary numerator and also the number of
        /// mini-game turns. Every play loop ends when _numTries equals it, and a value of 0 sends
        /// State6 straight to the summary.
        /// </summary>
        private int _masteredWords;
        /// <summary>
        /// State numbers for the question loop and the five games. Each game owns a block of ten:
        /// its setup state is the constant and its play loop is the constant plus one. The crane,
        /// dart and milk bottle games also have a restock state at plus two.
        /// </summary>
        private const int TestState = 3;
        private const int BeanBagGameState = 10;
        private const int CraneGameState = 20;
        private const int DartGameState = 30;
        private const int MilkBottleGameState = 40;
        private const int PowerHammerGameState = 50;

        /// <summary>
        /// True after any wrong press on the current word. State4 sets it and State6 reads it to
        /// decide mastery.
        /// </summary>
        private bool _incorrectResponse;
        /// <summary>
        /// One flag per word saying whether that word's three icons are animations. Its length is
        /// the word count: it sizes the progress dots and drives the last-word checks in State6.
        /// </summary>
        private bool[] _isAnimationData;
        /// <summary>
        /// The point of the most recent press in a game. Each press handler writes it, and
        /// interaction 3 of the play loop reads it to place the thrown object.
        /// </summary>
        private Point _screenClickLoc;
        /// <summary>
        /// Per-word strings from the dataset, indexed by _currentTargetIndex. They are turned into
        /// skill names in State6, and their count is the summary total in State7.
        /// </summary>
        private string[] _targetData;
        /// <summary>
        /// Zero-based index of the word being asked. It is also the progress dot index, and plus
        /// one it is the number in the word's icon and audio media names.
        /// </summary>
        private int _currentTargetIndex;
        /// <summary>
        /// Index of the wrong box just pressed. State4 and State5 use it to gray that box and its
        /// picture and to speak that picture's word.
        /// </summary>
        private int _selectedIcon;
        /// <summary>
        /// Targets hit on the current game board. The crane, dart and milk bottle games compare it
        /// with 5 to decide when to restock. The bean bag and hammer games never change it.
        /// </summary>
        private int _itemsHit;
        /// <summary>
        /// Set once per session in State2 to a value from 0 to 4 and never changed afterwards. The
        /// test background, the intro clip and the reward background names all end in this number.
        /// </summary>
        private int _gameSelector;
        /// <summary>
        /// Turns used in the mini-game. Interaction 3 of every play loop increments it, hit or
        /// miss. State2 zeroes it before the questions and State20 zeroes it again.
        /// </summary>
        private int _numTries;
        /// <summary>
        /// Wrong presses on the current word: 1 after State4 and 2 after State5. State6 resets it
        /// after scoring.
        /// </summary>
        private int _numIncorrect;
        private bool _areAnimations;
        /// <summary>
        /// The current word's three choice pictures, with index 0 always the correct one. State3
        /// disposes and rebuilds them for every word.
        /// </summary>
        private ISprite[] _iconSprites;
        /// <summary>
        /// What the last game press hit. Every game tells a miss from a hit by comparing this with
        /// _backgroundRewardState.
        /// </summary>
        private ISprite _itemClicked;
        /// <summary>
        /// The question screen's background is chosen by _gameSelector in State2. The game screen's
        /// background is loaded by the chosen game's setup state and also serves as the miss
        /// target.
        /// </summary>
        private IGraphic _backgroundTestState;
        private IGraphic _backgroundRewardState;
        /// <summary>
        /// Three pressable frames behind the icons. They are kept as separate fields and also
        /// collected in fixed order in _targetBoxes; only their screen slots are shuffled.
        /// </summary>
        private IGraphic _targetBox1;
        private IGraphic _targetBox2;
        private IGraphic _targetBox3;
        private IGraphic[] _targetBoxes;

        /// <summary>
        /// Left edges of the three box slots, 260 pixels apart. Each slot's icon center in _iconX
        /// sits 135.5 pixels to the right of its box edge, for example 5 + 135.5 = 140.5.
        /// </summary>
        private readonly int[] _boxX = {5, 265, 525};
        private const int BoxY = 125;

        private readonly double[] _iconX = {140.5, 400.5, 660.5};
        /// <summary>
        /// The shared center row for all icons, 137 pixels below the boxes' top edge.
        /// </summary>
        private const int IconY = 262;

        /// <summary>
        /// Question-phase audio loaded in State2. The field names follow their media names, for
        /// example _instruct3B loads "instruct3b".
        /// </summary>
        private IAudio _music;
        private IAudio _correctSfx;
        private IAudio _incorrectSfx;
        private IAudio _introAudio;
        private IAudio _instructNumCorrect;
        private IAudio _instructGameIntro;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct3B;
        private IAudio _instruct4;
        private IAudio _instruct4B;
        private IAudio _instruct5;
        private IAudio _instruct6;
        private IAudio _instruct22;
        private IAudio _instruct24;
        /// <summary>
        /// Volume passed to every sound effect. The carnival music is started at volume 1 instead.
        /// </summary>
        private const float SfxVolume = 0.5f;

        /// <summary>
        /// The word prompt sequence, rebuilt for each word in State3 and replayed by State4 after a
        /// first miss.
        /// </summary>
        private AudioSequence _instructState3;

        /// <summary>
        /// Loaded and played in State1, then disposed at the start of State2.
        /// </summary>
        private IVideo _introVideo;
        /// <summary>
        /// One dot per word. State4, State5 and State6 each mark it with how the current word went.
        /// </summary>
        private IProgressDots _progressDots;
        /// <summary>
        /// Injected factory, kept until State2, because the dot count is taken from the dataset
        /// read there.
        /// </summary>
        private readonly IProgressDotsFactory _progressDotsFactory;
        private const int IndicatorSpacingOffset = 32;

        /// <summary>
        /// Anchor points of the five bottle bunches, by bunch index: two on an upper row at y 151,
        /// one in the middle at y 310, and two on a lower row near y 440.
        /// </summary>
        private readonly Point[] _milkLocs = new[]
                                                 {
                                                     new Point(158, 151),
                                                     new Point(653, 151),
                                                     new Point(413, 310),
                                                     new Point(159, 440),
                                                     new Point(658, 440)
                                                 };

        /// <summary>
        /// The X coordinate the claw, its closed image and a grabbed toy move to when they leave to
        /// the left. Being negative, it ends them left of the screen's left edge.
        /// </summary>
        private const int OffScreenX = -200;
        /// <summary>
        /// The duration, 800, passed to every claw and toy MoveTo in the crane game.
        /// </summary>
        private const int CraneMoveTime = 800;
        /// <summary>
        /// The vertical gap between the claw's home height and a carried toy, so the toy hangs
        /// under the claw.
        /// </summary>
        private const int ToyOffset = 100;

        /// <summary>
        /// Bean bag game pieces: the thrown bag, one hit animation per target, one pressable mask
        /// per target, and the landing sound.
        /// </summary>
        private IAnimation _beanBag;
        private IAnimation _beanBottomLeftStar;
        private IAnimation _beanBottomRightStar;
        private IAnimation _beanUpperLeftStar;
        private IAnimation _beanUpperRightStar;
        private IAnimation _beanNose;
        private IGraphic _beanNoseMask;
        private IGraphic _beanUpperLeftStarMask;
        private IGraphic _beanUpperRightStarMask;
        private IGraphic _beanBottomLeftStarMask;
        private IGraphic _beanBottomRightStarMask;
        private IAudio _beanbagThud;

        /// <summary>
        /// Crane game pieces: the open and closed claw images, five toys, the moving-crane loop and
        /// the reward sound.
        /// </summary>
        private IGraphic _craneClosed;
        private IGraphic _craneOpened;
        private IGraphic _craneBee;
        private IGraphic _craneCar;
        private IGraphic _craneGreenGuy;
        private IGraphic _cranePurpleGuy;
        private IGraphic _craneRocket;
        private IAudio _craneSound;
        private IAudio _craneReward;
        /// <summary>
        /// The claw's home position, saved at every grab so interaction 9 can bring it back after
        /// it has left the screen.
        /// </summary>
        private double _origX;
        private double _origY;

        /// <summary>
        /// Dart game pieces: five nearly transparent pressable balloon pictures, one tinted balloon
        /// animation for each, the dart media, and the pop and thud sounds.
        /// </summary>
        private IGraphic _blueBalloonPic;
        private IGraphic _greenBalloonPic;
        private IGraphic _redBalloonPic;
        private IGraphic _violetBalloonPic;
        private IGraphic _yellowBalloonPic;
        private IAudio _dartPop;
        private IAudio _dartThud;
        private IAnimation _dartAnimation;
        private IAnimation _blueBalloonAnimation;
        private IAnimation _greenBalloonAnimation;
        private IAnimation _redBalloonAnimation;
        private IAnimation _violetBalloonAnimation;
        private IAnimation _yellowBalloonAnimation;
        /// <summary>
        /// The five balloon animations collected so State32 can dispose them in one loop.
        /// </summary>
        private List<IAnimation> _baloonAnimations;
        /// <summary>
        /// Every dart thrown this session, newest last. State31 creates the list on first use and
        /// adds one dart per turn.
        /// </summary>
        private LinkedList<IAnimation> _darts;
        /// <summary>
        /// The handle of the latest balloon pop. State31 waits on it only before a restock.
        /// </summary>
        private WaitEvent _baloonPopWaitEvent;

        /// <summary>
        /// Indexed as bunch then bottle, five by five. The bunch index is shared with
        /// _milkBottleMasks, _milkBottlesOnScreen and _milkLocs.
        /// </summary>
        private IGraphic[][] _milkBottles;
        private IGraphic[] _milkBottleMasks;
        private IAudio _milkThud;
        private IAudio _milkMissThud;
        private IAnimation _milkBaseBall;
        /// <summary>
        /// One MilkBottles object per bunch, each built from that bunch's mask, bottles and
        /// location.
        /// </summary>
        private MilkBottles[] _milkBottlesOnScreen;
        /// <summary>
        /// The bunch whose bottle was pressed last. The bottle handlers set it and State41 applies
        /// the hit to it.
        /// </summary>
        private MilkBottles _selectedMilkBunch;

        /// <summary>
        /// Power hammer game pieces: the pressable strike mask, the swinging figure, the bell
        /// contraption animation, and the hit and bell sounds.
        /// </summary>
        private IGraphic _hammerMask;
        private IAnimation _chloeHammer;
        private IAnimation _hammerContraption;
        private IAudio _hammerHit;
        private IAudio _hammerBell;

        /// <summary>
        /// Takes its dependencies by injection and passes the shared ones to the base Activity.
        /// Nothing is loaded here; all media is loaded by the states.
        /// </summary>
        public RecognizeEverydayWords(ActivityDependencies dependencies,
                                      IProgressDotsFactory progressDotsFactory)
            : base(dependencies)
        {
            // The data provider is wrapped now but only queried in State2.
            _dynamicDataProvider = new RecognizeEverydayWordsDataProvider(DynamicDataProvider);
            _progressDotsFactory = progressDotsFactory;
        }

        /// <summary>
        /// Resets the lesson-wide mastery count and the mastery map that State6 fills and State7
        /// reports.
        /// </summary>
        protected override void Init()
        {
            _masteredWords = 0;
            _masteryData = new Dictionary<string, bool>();
        }

        /// <summary>
        /// The test_ properties are read-only views of private fields for subclasses. The class
        /// itself never reads them, so they do not affect the lesson's flow.
        /// </summary>
        protected IGraphic[] test_targetBoxes
        {
            get { return _targetBoxes; }
        }

        protected ISprite test_itemClicked
        {
            get { return _itemClicked; }
        }

        protected IGraphic test_blueBalloonPic
        {
            get { return _blueBalloonPic; }
        }

        protected IGraphic test_greenBalloonPic
        {
            get { return _greenBalloonPic; }
        }

        protected IGraphic test_redBalloonPic
        {
            get { return _redBalloonPic; }
        }

        protected IGraphic test_violetBalloonPic
        {
            get { return _violetBalloonPic; }
        }

        protected IGraphic test_yellowBalloonPic
        {
            get { return _yellowBalloonPic; }
        }

        protected IGraphic test_beanBottomLeftStarMask
        {
            get { return _beanBottomLeftStarMask; }
        }

        protected IGraphic test_beanBottomRightStarMask
        {
            get { return _beanBottomRightStarMask; }
        }

        protected IGraphic test_beanUpperLeftStarMask
        {
            get { return _beanUpperLeftStarMask; }
        }

        protected IGraphic test_beanUpperRightStarMask
        {
            get { return _beanUpperRightStarMask; }
        }

        protected IGraphic test_beanNoseMask
        {
            get { return _beanNoseMask; }
        }

        protected Point[] test_milkLocs
        {
            get { return _milkLocs; }
        }

        protected IGraphic test_craneBee
        {
            get { return _craneBee; }
        }

        protected IGraphic test_craneCar
        {
            get { return _craneCar; }
        }

        protected IGraphic test_craneGreenGuy
        {
            get { return _craneGreenGuy; }
        }

        protected IGraphic test_cranePurpleGuy
        {
            get { return _cranePurpleGuy; }
        }

        protected IGraphic test_craneRocket
        {
            get { return _craneRocket; }
        }

        protected IGraphic test_hammerMask
        {
            get { return _hammerMask; }
        }

        protected int test_masteredWords
        {
            get { return _masteredWords; }
        }

        protected int test_numTries
        {
            get { return _numTries; }
        }

        protected int test_gameSelector
        {
            get { return _gameSelector; }
        }

        protected int test_itemsHit
        {
            get { return _itemsHit; }
        }

        #region Start

        /// <summary>
        /// Plays the intro. Interaction 0 loads the video and its music, 1 places the video at the
        /// origin, 2 starts both, and 3 moves on to setup.
        /// </summary>
        [State(1)]
        public void State1()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _introVideo = InitializeVideo("intro_vid", null, true);
                    _introAudio = InitializeAudio("intro", AudioType.Music, AudioRequirement.Mandatory, true);
                    break;

                case 1:
                    _introVideo.Location = new Point(0, 0);
                    break;

                case 2:
                    // The music is started without a wait. Only the video's end holds back
                    // interaction 3, so the move to State2 follows the video and not the audio.
                    AudioManager.Play(_introAudio, false);
                    StateManager.WaitFor(_introVideo.Play());
                    break;

                case 3:
                    StateManager.GoToState(2);
                    break;

                default:
                    // Any interaction past the handled ones repeats in place. The same default
                    // appears in every state, so a state only leaves through an explicit
                    // GoToState.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion Start

        #region State 2

        /// <summary>
        /// Loads the dataset and all shared question media, creates the dots and boxes, lays out
        /// the screen, starts the music, and hands off to the first word.
        /// </summary>
        [State(2)]
        public void State2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _introVideo.Dispose();
                    // The per-lesson counters start at zero before the first word is asked.
                    _currentTargetIndex = 0;
                    _numTries = 0;
                    // These two arrays are indexed together by _currentTargetIndex, so they must
                    // have the same length for the dataset.
                    _isAnimationData = _dynamicDataProvider.GetIsAnimationData(DataSet);
                    _targetData = _dynamicDataProvider.GetDatasetData(DataSet);
                    _numIncorrect = 0;

                    // Picks which carnival game this session earns. The same number selects the
                    // test background, the game-intro audio and, in State6, the reward state; the
                    // switch there handles 0 to 4.
                    _gameSelector = Random(5);

                    // For example, a _gameSelector of 2 loads "backgroundTestState2".
                    _backgroundTestState = InitializeGraphic("backgroundTestState" + _gameSelector);
                    _targetBox1 = InitializeGraphic("targetBox");
                    _targetBox2 = InitializeGraphic("targetBox");
                    _targetBox3 = InitializeGraphic("targetBox");
                    // Each box gets its own highlight image, which State5 and State6 show through
                    // Highlight.
                    _targetBox1.HighlightSprite = InitializeGraphic("targetBox_hi", _targetBox1);
                    _targetBox2.HighlightSprite = InitializeGraphic("targetBox_hi", _targetBox2);
                    _targetBox3.HighlightSprite = InitializeGraphic("targetBox_hi", _targetBox3);
                    _targetBox1.Vars["picture"] = null;
                    _targetBox1.Vars["picture"] = null;
                    _targetBox1.Vars["picture"] = null;

                    // Collected in order 1, 2, 3. State3 moves each box to a shuffled slot but
                    // keeps its array index, so index 0 stays the correct box.
                    _targetBoxes = new[] {_targetBox1, _targetBox2, _targetBox3};

                    // The game's intro clip is chosen here, so each game setup state only has to
                    // play it.
                    _instructGameIntro = InitializeAudio("gameIntro" + _gameSelector, AudioType.Instruction,
                                                         AudioRequirement.Mandatory, true);
                    _instruct2 = InitializeAudio("instruct2", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    _instruct3 = InitializeAudio("instruct3", AudioType.Instruction, AudioRequirement.Optional, true);
                    _instruct3B = InitializeAudio("instruct3b", AudioType.Instruction, AudioRequirement.Optional, true);
                    _instruct4 = InitializeAudio("instruct4", AudioType.Instruction, AudioRequirement.Optional, true);
                    _instruct4B = InitializeAudio("instruct4b", AudioType.Music, AudioRequirement.Optional, true);
                    _instruct5 = InitializeAudio("instruct5", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    _instruct6 = InitializeAudio("instruct6", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    _instruct22 = InitializeAudio("instruct22", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    _instruct24 = InitializeAudio("instruct24", AudioType.Instruction, AudioRequirement.Mandatory, true);

                    _music = InitializeAudio("CarnivalMusic", AudioType.Other, AudioRequirement.Mandatory, true);

                    // One progress dot per word in the dataset, so the dot index always equals
                    // _currentTargetIndex.
                    _progressDots = _progressDotsFactory.Create(_isAnimationData.Length, 5);
                    // Interaction 1 places and shows the dots, so it must not run until their
                    // media has downloaded.
                    StateManager.WaitFor(_progressDots.Download());
                    break;

                case 1:
                    _progressDots.Initialize();
                    // The dots sit on the row at y 555, below the boxes and icons.
                    _progressDots.CenterOnScreenAtY(555);
                    NavBar.LegacyShow(false, false);
                    _progressDots.Show();
                    _backgroundTestState.Location = new Point(0, 0);
                    _targetBox1.Location = new Point(_boxX[0], BoxY);
                    _targetBox2.Location = new Point(_boxX[1], BoxY);
                    _targetBox3.Location = new Point(_boxX[2], BoxY);

                    // The carnival music loops for the whole lesson; nothing in this class stops
                    // it.
                    AudioManager.PlaySfx(_music, 1, true, false);

                    // These effects are loaded here and not in interaction 0. They are first
                    // played in State4 and State6, which only run after State3.
                    _correctSfx = InitializeAudio("correct_sfx", AudioType.Other, AudioRequirement.Mandatory, true);
                    _incorrectSfx = InitializeAudio("incorrect_sfx", AudioType.Other, AudioRequirement.Mandatory, true);

                    break;

                case 2:
                    // Hands off to the per-word loop. State3 runs once per entry in
                    // _isAnimationData.
                    StateManager.GoToState(TestState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 2

        #region State 3

        /// <summary>
        /// Asks one word. It builds the three icons, loads their spoken words, shuffles them into
        /// slots and hooks the box handlers, then plays the prompt and opens input. What happens
        /// next depends on which box is pressed.
        /// </summary>
        [State(TestState)]
        public void State3()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // On the second and later words, the previous word's icons are still on
                    // screen. Animated ones are stopped before disposal so they do not keep
                    // playing.
                    if (_iconSprites != null)
                    {
                        // The array is null on the first word, because State2 never creates it.
                        foreach (var sprite in _iconSprites)
                        {
                            if (sprite != null)
                            {
                                // The as-cast gives null for still graphics, so only animations
                                // are stopped.
                                var animation = sprite as Animation;
                                if (animation != null) animation.Stop();
                                sprite.Dispose();
                            }
                        }
                    }

                    _areAnimations = false;
                    // A fresh array for each word; the previous word's sprites were disposed just
                    // above.
                    _iconSprites = new ISprite[3];

                    // Icon media names follow "icon<word number>.<choice>", with the word number
                    // starting at 1. For example, the third word loads "icon3.1", "icon3.2" and
                    // "icon3.3". Choice 1 is always the correct picture.
                    string icon1 = "icon" + (_currentTargetIndex + 1) + ".1";
                    string icon2 = "icon" + (_currentTargetIndex + 1) + ".2";
                    string icon3 = "icon" + (_currentTargetIndex + 1) + ".3";

                    // Either all three choices of a word are animations or all are still graphics.
                    // _areAnimations records which, and every later cast to Animation or IGraphic
                    // depends on it.
                    if (_isAnimationData[_currentTargetIndex])
                    {
                        _areAnimations = true;
                        _iconSprites[0] = InitializeAnimation(icon1, null, true);
                        _iconSprites[1] = InitializeAnimation(icon2, null, true);
                        _iconSprites[2] = InitializeAnimation(icon3, null, true);
                    }

                    else
                    {
                        _iconSprites[0] = InitializeGraphic(icon1);
                        _iconSprites[1] = InitializeGraphic(icon2);
                        _iconSprites[2] = InitializeGraphic(icon3);
                    }

                    // Boxes grayed after wrong answers on the previous word are restored here.
                    foreach (var targetBox in _targetBoxes) targetBox.Ungray();

                    break;

                case 1:
                    foreach (var iconSprite in _iconSprites)
                    {
                        // Each icon's spoken word is found by swapping "icon" for "audio" in its
                        // media name, so "icon3.2" plays "audio3.2". State4, State5 and State6
                        // read it back through Vars["IconAudio"].
                        iconSprite.Vars["IconAudio"] = InitializeAudio(iconSprite.MediaName.Replace("icon", "audio"),
                                                                       AudioType.Icon, AudioRequirement.Mandatory, true);
                        // Every icon is forced to 125 by 125, and the centering arithmetic in
                        // interaction 2 relies on that size.
                        iconSprite.Resize(125, 125);
                    }
                    if (_areAnimations)
                    {
                        foreach (var icon in _iconSprites)
                        {
                            icon.Resize(125, 125);
                        }
                    }
                    break;

                case 2:
                    // Shuffles the three choices across the three screen slots. Each icon i gets a
                    // distinct slot j, drawn by retrying until an unused slot comes up. With three
                    // slots the retries end quickly, but the loop only ends because there are as
                    // many slots as icons.
                    var indexCount = _iconX.Length;
                    // indexFilter[j] becomes true once slot j is taken by an icon.
                    bool[] indexFilter = new bool[indexCount];
                    // A new System.Random is made for each word's shuffle, separate from the base
                    // Random(5) that chose the game.
                    var rnd = new System.Random();

                    for (int i = 0; i < _iconSprites.Length; i++)
                    {
                        int j = rnd.Next(indexCount);
                        // prevents repeating of previous index
                        while (indexFilter[j])
                        {
                            j = rnd.Next(indexCount);
                        }
                        // Each slot is marked before the next icon draws, which keeps the three
                        // slots distinct.
                        indexFilter[j] = true;


                        // Animations are placed by their top-left corner, so half their size is
                        // subtracted to center them on slot j. Graphics get a centered
                        // registration point instead and are placed at the slot center directly.
                        // For example, a 125-pixel icon in slot 0 lands at x = 140.5 - 62.5 = 78.
                        if (_areAnimations)
                        {
                            // The box moves to the same slot j as its icon, so each picture stays
                            // inside its own box.
                            _targetBoxes[i].Location = new Point(_boxX[j], BoxY);
                            _iconSprites[i].Location = new Point(_iconX[j] - (_iconSprites[i].Width/2),
                                                                 IconY - (_iconSprites[i].Height/2));
                        }
                        else
                        {
                            _targetBoxes[i].Location = new Point(_boxX[j], BoxY);
                            _iconSprites[i].RegPoint = new Point(_iconSprites[i].Width/2, _iconSprites[i].Height/2);
                            _iconSprites[i].Location = new Point(_iconX[j], IconY);
                        }

                        // Keeps the icons drawn above the target boxes, so a press on an icon's
                        // area still reaches the box under it.
                        _iconSprites[i].ZIndex = 11;

                        // The box's own index i is the same as its icon's index.
                        // OnPressedIncorrect reads it back to know which icon to gray and whose
                        // word to speak.
                        _targetBoxes[i].Vars["index"] = i;

                        if (_areAnimations)
                        {
                            // Animated choices loop from the moment they are placed, for as long
                            // as the word is being asked.
                            var iconAnimation = (Animation) _iconSprites[i];
                            iconAnimation.Loop = true;
                            iconAnimation.Play();
                        }

                        // Box 0 always carries the correct picture, whatever slot the shuffle gave
                        // it. Any change to the correct index must also change State5 and State6,
                        // which hard-code index 0. These handlers are removed in State6
                        // interaction 8; otherwise each new word would stack another set.
                        switch (i)
                        {
                            case 0:
                                _targetBoxes[i].Pressed += OnPressedCorrect;
                                break;

                            case 1:
                                _targetBoxes[i].Pressed += OnPressedIncorrect;
                                break;

                            case 2:
                                _targetBoxes[i].Pressed += OnPressedIncorrect;
                                break;
                        }
                    }

                    // The general instruction plays only before the first word.
                    if (_currentTargetIndex == 0)
                    {
                        // Waiting here keeps the general instruction from overlapping the word
                        // prompt played in interaction 3.
                        StateManager.WaitFor(AudioManager.Play(_instruct2, false));
                    }

                    // For learners whose first language is not English, the target word is framed
                    // by two prompt clips. Otherwise the target word is spoken twice, followed by
                    // one prompt. State4 replays this same sequence after a first wrong answer.
                    _instructState3 = Student.L1 != Language.English
                                          ? InitializeAudioSequence(new[]
                                                                        {
                                                                            _instruct3,
                                                                            (IAudio)
                                                                            _iconSprites[0].Vars["IconAudio"],
                                                                            _instruct3B
                                                                        })
                                          : InitializeAudioSequence(new[]
                                                                        {
                                                                            (IAudio) _iconSprites[0].Vars["IconAudio"],
                                                                            (IAudio) _iconSprites[0].Vars["IconAudio"],
                                                                            _instruct3
                                                                        });
                    break;

                case 3:
                    // The boxes are enabled only after this wait, so they cannot be pressed while
                    // the word is still being spoken.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructState3, false));
                    break;

                case 4:
                    // State6 disables every box after each word, so all three are enabled again
                    // here, including any grayed by misses on the last word.
                    foreach (var targetBox in _targetBoxes) targetBox.Enable();
                    break;

                case 5:
                    // Cleared for each new word, so a miss on an earlier word cannot change this
                    // word's mastery.
                    _incorrectResponse = false;
                    // Input opens only after the prompt has played and the boxes are enabled. From
                    // here the state idles until a box press changes state.
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Any press on the correct box goes to the success state, on the first or a later try.
        /// </summary>
        private void OnPressedCorrect(object sender, PressEventArgs pressEventArgs)
        {
            // Input is shut at once, so a second press cannot start another state change while
            // this one is under way.
            DisableUserInput(true);
            StateManager.GoToState(6);
        }

        /// <summary>
        /// A wrong answer moves forward one state: 3 to 4 on the first miss, 4 to 5 on the second.
        /// Because each wrong box is disabled after it is pressed, a third wrong press cannot
        /// happen, so State6 is never skipped over.
        /// </summary>
        private void OnPressedIncorrect(object sender, PressEventArgs pressEventArgs)
        {
            // The sender is the pressed box. Its index, stored in State3, tells State4 or State5
            // which picture to gray and speak.
            DisableUserInput(true);
            _selectedIcon = (int)((ISprite)sender).Vars["index"];
            StateManager.GoToState(StateManager.State + 1);
        }

        #endregion State 3

        #region State 4

        /// <summary>
        /// Handles the first wrong answer. It grays the pressed box, plays the error sound, speaks
        /// the wrong picture's word, then replays the prompt and reopens input. The next press goes
        /// to State6 if correct or to State5 if wrong.
        /// </summary>
        [State(4)]
        public void State4()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // First wrong answer. _incorrectResponse stops this word from counting as
                    // mastered in State6.
                    _numIncorrect++;
                    DisableUserInput(true);
                    _incorrectResponse = true;
                    _targetBoxes[_selectedIcon].Disable();
                    _targetBoxes[_selectedIcon].Gray();
                    // The dot is marked with the second-try status for now. State6 overwrites it
                    // if the next answer is correct.
                    _progressDots.SetStatus(ProgressDotStatus.IncorrectSecondTry, _currentTargetIndex);
                    // Waiting for the error sound keeps it from overlapping the spoken word in
                    // interaction 1.
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, SfxVolume, false, false));
                    break;

                case 1:
                    // Speaks the name of the wrong picture the child chose, then grays it so it
                    // cannot be mistaken for a live choice.
                    StateManager.WaitFor(AudioManager.Play((IAudio)_iconSprites[_selectedIcon].Vars["IconAudio"], false));
                    // The cast has to match the sprite kind chosen in State3, which is why it
                    // branches on _areAnimations.
                    if(_areAnimations)
                    {
                        ((Animation)_iconSprites[_selectedIcon]).Gray();
                    }
                    else
                    {
                        ((IGraphic)_iconSprites[_selectedIcon]).Gray();
                    }
                    break;

                case 2:
                    // The prompt is started without waiting, so input reopens while it plays.
                    AudioManager.PlayInstruction(_instructState3, false);
                    // The 15000 value is passed unchanged to every EnableUserInput call in this
                    // class.
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 4

        #region State 5

        /// <summary>
        /// Handles the second wrong answer. After it only the correct box is still enabled, so the
        /// flow can only end in State6.
        /// </summary>
        [State(5)]
        public void State5()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Second wrong answer. Only the correct box is still enabled, so the child is
                    // now guided to it.
                    DisableUserInput(true);
                    _numIncorrect++;
                    _targetBoxes[_selectedIcon].Disable();
                    _targetBoxes[_selectedIcon].Gray();
                    // The dot keeps this status for good. In State6, _incorrectResponse is true
                    // and _numIncorrect is 2, so neither the green nor the yellow branch runs and
                    // no second bit is added.
                    _progressDots.SetStatus(ProgressDotStatus.IncorrectSecondTry, _currentTargetIndex);
                    // The red bit is awarded here, not in State6. State6 adds a bit only when
                    // there were no misses or exactly one.
                    RewardManager.AddBoosterBit(BoosterBitColor.Red);
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, SfxVolume, false, false));
                    break;

                case 1:
                    // Speaks the second wrong picture's word, the same way State4 does for the
                    // first.
                    StateManager.WaitFor(AudioManager.Play((IAudio) _iconSprites[_selectedIcon].Vars["IconAudio"], false));
                    if (_areAnimations)
                    {
                        ((Animation) _iconSprites[_selectedIcon]).Gray();
                    }
                    else
                    {
                        ((IGraphic) _iconSprites[_selectedIcon]).Gray();
                    }
                    break;

                case 2:
                    // Highlights the correct picture and box and names the word, so the next press
                    // can only be the answer.
                    if (_areAnimations)
                    {
                        ((Animation) _iconSprites[0]).Highlight();
                    }
                    else
                    {
                        ((IGraphic) _iconSprites[0]).Highlight();
                    }

                    // The box is highlighted together with its picture. Both stay highlighted
                    // through State6 until interactions 3 and 4 there clear them.
                    _targetBoxes[0].Highlight();
                    // The sequence plays the instruct4 clip, then the target word, then the
                    // instruct4b clip.
                    StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(new[]
                                                                  {_instruct4, (IAudio) _iconSprites[0].Vars["IconAudio"], _instruct4B}), false));
                    break;

                case 3:
                    if (_areAnimations)
                    {
                        ((Animation) _iconSprites[0]).StartFlashing();
                    }
                    else
                    {
                        ((IGraphic) _iconSprites[0]).StartFlashing();
                    }


                    // Flashing stays on until State6 interaction 1 stops it.
                    _targetBoxes[0].StartFlashing();
                    // The wait runs while the picture and box are flashing, and input reopens only
                    // in interaction 4.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5, false));
                    break;

                case 4:
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 5

        #region State 6

        /// <summary>
        /// Scores the word and moves on. It plays the correct sound, records mastery, a booster bit
        /// and the dot, shows the answer, then advances to the next word. After the last word it
        /// announces the count and leads to a game or to the summary.
        /// </summary>
        [State(6)]
        public void State6()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The correct sound finishes before the word is scored.
                    StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx, SfxVolume, false, false));
                    break;

                case 1:
                    // Input stays off for the rest of this word; the next word's State3 reopens it
                    // at interaction 5.
                    DisableUserInput(true);
                    // The skill name is the mapping key, so two words in a dataset that reduce to
                    // the same skill name make Dictionary.Add throw an ArgumentException. A word
                    // counts as mastered only when it was answered with no misses.
                    _masteryData.Add(GetSkillName(_targetData[_currentTargetIndex]), !_incorrectResponse);
                    // The stored flag is the inverse of _incorrectResponse, so one miss or two
                    // records the word as not mastered.
                    if (!_incorrectResponse)
                    {
                        // Each mastered word later grants exactly one mini-game turn. The games
                        // end when _numTries reaches this count.
                        _masteredWords++;
                        // For example, a first-press correct answer stores true, adds one turn,
                        // gives a green bit and marks the dot CorrectFirstTry.
                        RewardManager.AddBoosterBit(BoosterBitColor.Green);
                        _progressDots.SetStatus(ProgressDotStatus.CorrectFirstTry, _currentTargetIndex);
                    }
                    else if(_numIncorrect == 1)
                    {
                        // For example, a correct answer after one miss stores false and, since
                        // _numIncorrect is 1, gives a yellow bit and replaces State4's
                        // IncorrectSecondTry dot with IncorrectFirstTry.
                        RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
                        _progressDots.SetStatus(ProgressDotStatus.IncorrectFirstTry, _currentTargetIndex);
                    }
                    // Reset per word, because the yellow branch above depends on this word's
                    // misses only.
                    _numIncorrect = 0;
                    // The correct word is spoken while its box and picture are highlighted below,
                    // and the wait holds interaction 2 until the word ends.
                    StateManager.WaitFor(AudioManager.Play((IAudio) _iconSprites[0].Vars["IconAudio"], false));
                    _targetBoxes[0].StopFlashing();
                    _targetBoxes[0].Highlight();
                    // Disabled so another press on the answered box cannot re-enter
                    // OnPressedCorrect.
                    _targetBoxes[0].Disable();
                    if (_areAnimations)
                    {
                        ((Animation) _iconSprites[0]).StopFlashing();
                        ((Animation) _iconSprites[0]).Highlight();

                        // On a correct answer only the correct animation keeps running; the other
                        // two stop.
                        for (int i = 1; i < _iconSprites.Length; i++)
                        {
                            ((Animation) _iconSprites[i]).Stop();
                        }
                    }
                    else
                    {
                        ((IGraphic) _iconSprites[0]).StopFlashing();
                        ((IGraphic) _iconSprites[0]).Highlight();
                    }
                    break;

                case 2:
                    // Waits for the instruct6 clip before the highlights are cleared.
                    StateManager.WaitFor(AudioManager.Play(_instruct6, false));
                    break;

                case 3:
                    // Only box 0 was highlighted. The loop then disables all three boxes so
                    // nothing is pressable between words.
                    _targetBoxes[0].Unhighlight();

                    foreach (IGraphic targetBox in _targetBoxes)
                    {
                        targetBox.Disable();
                    }
                    break;


                case 4:
                    if (_areAnimations)
                    {
                        ((Animation) _iconSprites[0]).Unhighlight();
                    }
                    else
                    {
                        ((IGraphic) _iconSprites[0]).Unhighlight();
                    }
                    break;

                case 5:
                    // After the last word, the icons are hidden and the "numCorrect<N>" clip is
                    // loaded. For example, 4 mastered words load "numCorrect4". Otherwise
                    // interactions 6 and 7 are skipped.
                    if (_currentTargetIndex + 1 >= _isAnimationData.Length)
                    {
                        foreach (var iconSprite in _iconSprites)
                        {
                            iconSprite.Disable();
                            iconSprite.Visible = false;
                        }
                        _instructNumCorrect = InitializeAudio("numCorrect" + _masteredWords,
                                                              AudioType.Instruction, AudioRequirement.Mandatory, true);
                    }

                    else
                    {
                        StateManager.GoToInteraction(7);
                    }
                    break;

                case 6:
                    StateManager.WaitFor(AudioManager.Play(_instructNumCorrect, false));
                    break;

                case 7:
                    if (_currentTargetIndex + 1 >= _isAnimationData.Length)
                    {
                        // The dots are hidden once every word has been scored, before the game
                        // screen or the summary appears.
                        _progressDots.Hide();
                        foreach (var iconSprite in _iconSprites)
                        {
                            iconSprite.Disable();
                            iconSprite.Visible = false;
                        }

                        // With no mastered words there are no game turns, so the lesson goes
                        // straight to the summary. For words before the last, this case does
                        // nothing and the flow continues to unhook handlers and advance.
                        if(_masteredWords != 0)
                        {
                            // For example, a _gameSelector of 3 goes to MilkBottleGameState, which
                            // is 40. This is the same number that chose the test background and
                            // the intro clip in State2.
                            switch (_gameSelector)
                            {
                                case 0:
                                    StateManager.GoToState(BeanBagGameState);
                                    break;

                                case 1:
                                    StateManager.GoToState(CraneGameState);
                                    break;

                                case 2:
                                    StateManager.GoToState(DartGameState);
                                    break;

                                case 3:
                                    StateManager.GoToState(MilkBottleGameState);
                                    break;

                                case 4:
                                    StateManager.GoToState(PowerHammerGameState);
                                    break;

                                default:
                                    break;
                            }
                        }
                        else
                        {
                            // State7 is the summary.
                            StateManager.GoToState(7);
                        }
                    }
                    break;

                case 8:
                    // Removes the handlers attached in State3, interaction 2, matching index 0 to
                    // the correct handler and the rest to the incorrect one.
                    for (int i = 0; i < _targetBoxes.Count(); i++)
                    {
                        // Detaching mirrors the attach in State3, so every word starts with
                        // exactly one handler on each box.
                        if (i == 0)
                        {
                            _targetBoxes[i].Pressed -= OnPressedCorrect;
                        }
                        else
                        {
                            _targetBoxes[i].Pressed -= OnPressedIncorrect;
                        }
                    }
                    break;

                case 9:
                    // Moves to the next word. State6 interaction 5 has already checked that one
                    // exists.
                    _currentTargetIndex++;
                    // Re-enters State3 at interaction 0, which disposes this word's icons before
                    // building the next word's.
                    StateManager.GoToState(TestState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 6

        /// <summary>
        /// Turns a dataset word into the skill name used as the mastery key. The word is
        /// lower-cased and trimmed, and a few words are renamed per dataset. For example, "Orange"
        /// in dataset 24 becomes "orange_adjective", and "close" in dataset 46 becomes "closed".
        /// Other datasets keep the trimmed lower-case word.
        /// </summary>
        private string GetSkillName(string s)
        {
            // ToLower with no argument uses the current culture, and Trim removes leading and
            // trailing whitespace. For example, " Soccer Ball" in dataset 37 becomes "soccerball".
            s = s.ToLower().Trim();
            // Only these dataset numbers rename words. Each rename matches one exact lower-cased,
            // trimmed word, and every other word is returned unchanged.
            switch (DataSet)
            {
                case 24:
                case 30:
                    if (s == "orange")
                    {
                        s = "orange_adjective";
                    }
                    break;

                case 37:
                    if (s == "soccer ball")
                    {
                        s = "soccerball";
                    }
                    break;

                case 46:
                    // Both checks run in order, but neither replacement equals the other's input,
                    // so at most one of them applies.
                    if (s == "close") s = "closed";
                    if (s == "open") s = "open_adjective";
                    break;

                case 47:
                    if (s == "eyebrows")
                    {
                        s = "eyebrow";
                    }
                    break;

                default:
                    break;
            }

            return s;
        }

        #region State 7

        /// <summary>
        /// Stores the lesson's scores, plays the closing clip, then reopens input and idles in its
        /// default case.
        /// </summary>
        [State(7)]
        public void State7()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The summary score is mastered words out of total words. For example, 4 of 6
                    // is stored as {4, 6}. Both values are narrowed to short.
                    var percentageData = new Dictionary<string, short[]>
                                             {
                                                 {"Summary_RecognizeEverydayWords", new short[] {(short)_masteredWords, (short)_targetData.Length}}
                                             };
                    // The percentage data has one entry, keyed by the activity's summary name.
                    SetPercentageScoresData(percentageData);

                    // Passes on the per-word mastery map that State6 built.
                    SetMasteryScoresData(_masteryData);
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false, false);
                    // While this clip plays, the Next button is highlighted by
                    // AudioManager_AudioStarted and unhighlighted by AudioManager_AudioStopped.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct24, false));
                    break;

                case 1:
                    // Input reopens only after the closing clip has ended.
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 7

        #region State 10

        /// <summary>
        /// Sets up the bean bag game. It loads the bag, five hit animations and five masks, places
        /// and layers them, and hooks a press handler on every mask and on the background. Then it
        /// plays the game intro and hands off to the State11 play loop.
        /// </summary>
        [State(BeanBagGameState)]
        public void State10()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The test-screen visuals are only released when the bean bag game is chosen.
                    TestStateCleanup();
                    // A starting throw point. Every press handler overwrites it before State11
                    // reads it.
                    _screenClickLoc = new Point(465, 185);
                    _beanBag = InitializeAnimation("beanBag");
                    _beanBottomLeftStar = InitializeAnimation("beanBottomLeftStar");
                    _beanBottomRightStar = InitializeAnimation("beanBottomRightStar");
                    _beanUpperLeftStar = InitializeAnimation("beanUpperLeftStar");
                    _beanUpperRightStar = InitializeAnimation("beanUpperRightStar");
                    _beanNose = InitializeAnimation("beanNose");
                    _beanBag = InitializeAnimation("beanBag");
                    _backgroundRewardState = InitializeGraphic("backgroundRewardState" + _gameSelector);
                    // The masks are the pressable areas, and the star and nose animations are what
                    // gets drawn for a hit. Each press records the clicked point and target, then
                    // jumps to interaction 3 of whichever state is running.
                    _beanBottomLeftStarMask = InitializeGraphic("beanStar1Mask", null, true);
                    _beanBottomRightStarMask = InitializeGraphic("beanStar2Mask", null, true);
                    // Diagonal targets share mask media: "beanStar1Mask" serves bottom-left and
                    // upper-right, and "beanStar2Mask" serves bottom-right and upper-left.
                    _beanUpperLeftStarMask = InitializeGraphic("beanStar2Mask", null, true);
                    _beanUpperRightStarMask = InitializeGraphic("beanStar1Mask", null, true);
                    _beanNoseMask = InitializeGraphic("beanNoseMask", null, true);
                    _beanbagThud = InitializeAudio("thud", AudioType.Other, AudioRequirement.Mandatory, true);

                    break;

                case 1:
                    _backgroundRewardState.Location = new Point(0, 0);
                    // The background takes presses too, so a throw that misses every target still
                    // uses a turn.
                    _backgroundRewardState.ZIndex = 3;
                    // Four star masks go near the corners and the nose mask near the center. Each
                    // location is where that mask's registration point, set just below, lands.
                    _beanUpperRightStarMask.Location = new Point(625, 105);
                    _beanUpperLeftStarMask.Location = new Point(176, 105);
                    _beanBottomLeftStarMask.Location = new Point(176, 450);
                    _beanBottomRightStarMask.Location = new Point(624, 450);
                    _beanNoseMask.Location = new Point(404, 309);

                    _beanUpperLeftStarMask.RegPoint = new Point(56, 57);
                    _beanUpperRightStarMask.RegPoint = new Point(56, 57);
                    _beanBottomLeftStarMask.RegPoint = new Point(56, 57);
                    _beanBottomRightStarMask.RegPoint = new Point(56, 57);
                    _beanNoseMask.RegPoint = new Point(48, 49);

                    _beanUpperLeftStarMask.ZIndex = 3;
                    _beanUpperRightStarMask.ZIndex = 3;
                    _beanBottomLeftStarMask.ZIndex = 3;
                    _beanBottomRightStarMask.ZIndex = 3;
                    _beanNoseMask.ZIndex = 3;

                    // The hit animations get their own fixed locations, set apart from their
                    // masks' locations.
                    _beanUpperLeftStar.Location = new Point(-86, 9);
                    _beanUpperRightStar.Location = new Point(-46, 9);
                    _beanBottomLeftStar.Location = new Point(-86, 40);
                    _beanBottomRightStar.Location = new Point(-46, 40);
                    _beanNose.Location = new Point(-66, 27);

                    // Layer 4 draws the hit animations, and later the bag, above the masks and the
                    // background in layer 3.
                    _beanUpperLeftStar.ZIndex = 4;
                    _beanUpperRightStar.ZIndex = 4;
                    _beanBottomLeftStar.ZIndex = 4;
                    _beanBottomRightStar.ZIndex = 4;
                    _beanNose.ZIndex = 4;

                    // Each mask's handler names its own hit animation as the clicked item, which
                    // is the animation State11 plays on a hit.
                    _beanUpperLeftStarMask.Pressed += (s, e) =>
                                                          {
                                                              _screenClickLoc = e.Point;
                                                              _itemClicked = _beanUpperLeftStar;
                                                              StateManager.GoToInteraction(3);
                                                          };
                    _beanUpperRightStarMask.Pressed += (s, e) =>
                                                           {
                                                               _screenClickLoc = e.Point;
                                                               _itemClicked = _beanUpperRightStar;
                                                               StateManager.GoToInteraction(3);
                                                           };
                    _beanBottomLeftStarMask.Pressed += (s, e) =>
                                                           {
                                                               _screenClickLoc = e.Point;
                                                               _itemClicked = _beanBottomLeftStar;
                                                               StateManager.GoToInteraction(3);
                                                           };
                    _beanBottomRightStarMask.Pressed += (s, e) =>
                                                            {
                                                                _screenClickLoc = e.Point;
                                                                _itemClicked = _beanBottomRightStar;
                                                                StateManager.GoToInteraction(3);
                                                            };
                    _beanNoseMask.Pressed += (s, e) =>
                                                 {
                                                     _screenClickLoc = e.Point;
                                                     _itemClicked = _beanNose;
                                                     StateManager.GoToInteraction(3);
                                                 };
                    // A background press names the background itself, which State11 treats as a
                    // miss.
                    _backgroundRewardState.Pressed += (s, e) =>
                                                          {
                                                              _screenClickLoc = e.Point;
                                                              _itemClicked = _backgroundRewardState;
                                                              StateManager.GoToInteraction(3);
                                                          };
                    break;

                case 2:
                    // The intro clip for the chosen game, loaded back in State2.
                    StateManager.WaitFor(AudioManager.Play(_instructGameIntro, false));
                    break;

                case 3:
                    // The set last instruction is the one replayed for this game while waiting for
                    // throws.
                    AudioManager.SetLastInstruction(_instruct22);
                    StateManager.GoToState(11);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 10

        #region State 11

        /// <summary>
        /// The bean bag play loop. It enables the targets, opens input and idles until a press
        /// jumps to interaction 3. It then throws the bag, plays the thud, plays the target's
        /// animation or drops the bag, and finally loops or ends.
        /// </summary>
        [State(11)]
        public void State11()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The previous throw disabled the background, so every target is enabled again
                    // for each turn.
                    _backgroundRewardState.Enable();
                    _beanUpperLeftStarMask.Enable();
                    _beanUpperRightStarMask.Enable();
                    _beanBottomLeftStarMask.Enable();
                    _beanBottomRightStarMask.Enable();
                    _beanNoseMask.Enable();
                    break;

                case 1:
                    EnableUserInput(15000, false);
                    break;

                // Idle loop. Only a press, through its handler's jump to interaction 3, leaves it.
                case 2:
                    StateManager.RepeatInteraction();
                    break;

                case 3:
                    // Input is shut first, so no second press can interrupt the throw.
                    DisableUserInput(true);
                    // Every press, hit or miss, uses one of the turns earned by mastered words.
                    _numTries++;

                    _backgroundRewardState.Disable();
                    // The bag is anchored by this registration point, so it lands where the child
                    // pressed.
                    _beanBag.RegPoint = new Point(475, 300);
                    _beanBag.Location = _screenClickLoc;
                    _beanBag.ZIndex = 4;
                    // Rewound so every throw plays the bag from its first frame.
                    _beanBag.Seek(0, true);
                    StateManager.WaitFor(_beanBag.Play(true, -1, -1));
                    break;

                case 4:
                    // The thud is started without a wait, so the hit or drop in interaction 5
                    // begins while it plays.
                    AudioManager.PlaySfx(_beanbagThud, SfxVolume, false, false);
                    break;

                case 5:
                    // Anything other than the background is one of the five hit animations, so the
                    // Animation casts below match.
                    if (_itemClicked != _backgroundRewardState)
                    {
                        // On a hit the bag is moved out of view and the struck target's own
                        // animation plays from the start.
                        _beanBag.Location = new Point(-1000, -1000);
                        _itemClicked.ZIndex = 4;
                        ((Animation) _itemClicked).Seek(0, true);
                        StateManager.WaitFor(((Animation) _itemClicked).Play(true, -1, -1));
                    }
                    else
                    {
                        // Jumping to 6 skips the hit animation and goes straight to the drop.
                        StateManager.GoToInteraction(6);
                    }
                    break;

                case 6:
                    if (_itemClicked != _backgroundRewardState)
                    {
                        _itemClicked.ZIndex = 4;
                        ((Animation) _itemClicked).Stop();
                    }
                    // The bag's own animation is stopped on hits and misses alike.
                    _beanBag.Stop();

                    // On a miss the bag drops below the screen instead.
                    if (_itemClicked == _backgroundRewardState)
                    {
                        _beanBag.ZIndex = 4;
                        // Only the Y changes, so the bag falls straight down from where it landed
                        // to y 1000 over 500.
                        StateManager.WaitFor(_beanBag.MoveTo(new Point(_beanBag.Location.X, 1000), 500,
                                                              EaseType.None, 0));
                    }
                    break;

                case 7:
                    // With turns left, the state re-enters to wait for the next throw. For
                    // example, 3 mastered words give exactly 3 throws before the summary.
                    StateManager.GoToState(_numTries == _masteredWords ? 7 : 11);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region State 20

        /// <summary>
        /// Sets up the crane game. It loads the claw images, five toys and sounds, anchors the claw
        /// and the toys, and hooks toy and background presses. Then it plays the intro and moves to
        /// the State21 play loop.
        /// </summary>
        [State(CraneGameState)]
        public void State20()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Reset here because the throw counter is shared by all five games.
                    _numTries = 0;
                    _backgroundRewardState = InitializeGraphic("backgroundRewardState" + _gameSelector);
                    _craneClosed = InitializeGraphic("crane_closed");
                    _craneOpened = InitializeGraphic("crane_open");
                    _craneBee = InitializeGraphic("craneBee", null, true);
                    _craneCar = InitializeGraphic("craneCar", null, true);
                    _craneGreenGuy = InitializeGraphic("craneGreenGuy", null, true);
                    _cranePurpleGuy = InitializeGraphic("cranePurpleGuy", null, true);
                    _craneRocket = InitializeGraphic("craneRocket", null, true);
                    _craneSound = InitializeAudio("craneMoving", AudioType.Other, AudioRequirement.Mandatory, true);
                    _craneReward = InitializeAudio("craneReward", AudioType.Other, AudioRequirement.Mandatory, true);
                    _instruct22 = InitializeAudio("instruct22", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    break;

                case 1:
                    _backgroundRewardState.Location = new Point(0, 0);

                    // Both claw images share the open claw's anchor, so swapping between them with
                    // Highlight does not shift the claw.
                    _craneOpened.RegPoint = new Point(_craneOpened.Width / 2, _craneOpened.Height - 25);
                    _craneClosed.RegPoint = new Point(_craneOpened.Width / 2, _craneOpened.Height - 25);
                    // The claw's home position. State21 saves it into _origX and _origY at every
                    // grab.
                    _craneOpened.Location = new Point(399, 190);
                    // The closed claw is used as the open claw's highlight sprite. Highlighting
                    // therefore shows the claw closing over a toy.
                    _craneOpened.HighlightSprite = _craneClosed;
                    _craneOpened.ZIndex = 4;

                    // Toys are anchored at the bottom center, so these points are where they stand
                    // on the shelf.
                    _craneGreenGuy.RegPoint = new Point(_craneGreenGuy.NaturalWidth / 2, _craneGreenGuy.NaturalHeight);
                    // For example, the green figure stands with its bottom center at (80, 510),
                    // while the bee is set 5 pixels higher, at y 505.
                    _craneGreenGuy.Location = new Point(80, 510);

                    _craneCar.RegPoint = new Point(_craneCar.NaturalWidth / 2, _craneCar.NaturalHeight);
                    _craneCar.Location = new Point(270, 510);

                    _craneBee.RegPoint = new Point(_craneBee.NaturalWidth / 2, _craneBee.NaturalHeight);
                    _craneBee.Location = new Point(445, 505);

                    _craneRocket.RegPoint = new Point(_craneRocket.NaturalWidth / 2, _craneRocket.NaturalHeight);
                    _craneRocket.Location = new Point(600, 510);

                    _cranePurpleGuy.RegPoint = new Point(_cranePurpleGuy.NaturalWidth / 2,
                                                         _cranePurpleGuy.NaturalHeight);
                    _cranePurpleGuy.Location = new Point(735, 510);

                    // As in the bean bag game, a toy press names that toy as the clicked item.
                    _craneGreenGuy.Pressed += (s, e) =>
                                                  {
                                                      _screenClickLoc = e.Point;
                                                      _itemClicked = _craneGreenGuy;
                                                      StateManager.GoToInteraction(3);
                                                  };
                    _craneCar.Pressed += (s, e) =>
                                             {
                                                 _screenClickLoc = e.Point;
                                                 _itemClicked = _craneCar;
                                                 StateManager.GoToInteraction(3);
                                             };
                    _craneBee.Pressed += (s, e) =>
                                             {
                                                 _screenClickLoc = e.Point;
                                                 _itemClicked = _craneBee;
                                                 StateManager.GoToInteraction(3);
                                             };
                    _craneRocket.Pressed += (s, e) =>
                                                {
                                                    _screenClickLoc = e.Point;
                                                    _itemClicked = _craneRocket;
                                                    StateManager.GoToInteraction(3);
                                                };
                    _cranePurpleGuy.Pressed += (s, e) =>
                                                   {
                                                       _screenClickLoc = e.Point;
                                                       _itemClicked = _cranePurpleGuy;
                                                       StateManager.GoToInteraction(3);
                                                   };
                    // A background press is an empty grab. The claw still drops and leaves, but no
                    // toy moves and no reward sound plays.
                    _backgroundRewardState.Pressed += (s, e) =>
                                                          {
                                                              _screenClickLoc = e.Point;
                                                              _itemClicked = _backgroundRewardState;
                                                              StateManager.GoToInteraction(3);
                                                          };
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_instructGameIntro, false));
                    break;

                case 3:
                    AudioManager.SetLastInstruction(_instruct22);
                    StateManager.GoToState(21);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 20

        #region State 21

        /// <summary>
        /// The crane play loop. After a press the claw drops to the point, grabs the toy on a hit,
        /// rises, carries everything off to the left and returns open to its home. Then the game
        /// restocks, ends or waits for the next grab.
        /// </summary>
        [State(21)]
        public void State21()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // All five toys are enabled again each turn, including any already carried off
                    // to OffScreenX.
                    _backgroundRewardState.Enable();
                    _craneGreenGuy.Enable();
                    _craneCar.Enable();
                    _craneBee.Enable();
                    _craneRocket.Enable();
                    _cranePurpleGuy.Enable();
                    break;

                case 1:
                    EnableUserInput(15000, false);
                    break;

                case 2:
                    StateManager.RepeatInteraction();
                    break;

                case 3:
                    DisableUserInput(true);
                    _numTries++;
                    // Stops the instruction if it is still playing when the child presses.
                    _instruct22.Stop();

                    // Limits the claw's drop to a band on the toy row. Any press at Y 452 or
                    // below, or at Y 400 or above, sends the claw to Y 452, so only points between
                    // 400 and 452 are kept as pressed.
                    if (_screenClickLoc.Y >= 452) _screenClickLoc.Y = 452;
                    if (_screenClickLoc.Y <= 400) _screenClickLoc.Y = 452;

                    // Every target is disabled, so presses during the claw's trip are ignored.
                    _backgroundRewardState.Disable();
                    _craneGreenGuy.Disable();
                    _craneCar.Disable();
                    _craneBee.Disable();
                    _craneRocket.Disable();
                    _cranePurpleGuy.Disable();

                    // The claw's home position is saved so interaction 9 can bring it back after
                    // it leaves the screen.
                    _origY = _craneOpened.Location.Y;
                    _origX = _craneOpened.Location.X;

                    // The move and the looping crane sound start together, and the wait holds
                    // interaction 4 until the claw arrives.
                    StateManager.WaitFor(_craneOpened.MoveTo(_screenClickLoc, CraneMoveTime, EaseType.None, 0));
                    AudioManager.PlaySfx(_craneSound, SfxVolume, true, true);
                    break;

                case 4:
                    // The looping crane sound plays on the single sfx channel, so each move ends
                    // it before the next starts.
                    AudioManager.InterruptSingleChannelSfx();
                    StateManager.WaitFor(_craneOpened.MoveTo(_screenClickLoc, CraneMoveTime, EaseType.None, 0));
                    AudioManager.PlaySfx(_craneSound, SfxVolume, true, true);
                    break;

                case 5:
                    AudioManager.InterruptSingleChannelSfx();
                    break;

                case 6:
                    // A grabbed toy rises with the claw and hangs ToyOffset below the claw's home
                    // height. The open claw is hidden and its closed image is moved into its
                    // place.
                    if (_itemClicked != _backgroundRewardState)
                    {
                        // Only a grab counts toward the five-toy restock.
                        _itemsHit++;
                        StateManager.WaitFor(_itemClicked.MoveTo(
                            new Point(_craneOpened.X, _origY + ToyOffset), CraneMoveTime, EaseType.None, 0));
                    }

                    _craneOpened.Visible = false;
                    _craneOpened.HighlightSprite.Location = new Point(_craneOpened.Location.X, _craneOpened.Location.Y);
                    _craneOpened.Highlight();

                    // The hidden open claw and the visible closed image both rise to home height,
                    // so the open claw's X stays valid for the moves that follow.
                    StateManager.WaitFor(_craneOpened.MoveTo(
                    new Point(_craneOpened.X, _origY), CraneMoveTime, EaseType.None, 0));

                    StateManager.WaitFor(_craneOpened.HighlightSprite.MoveTo(
                        new Point(_craneOpened.X, _origY), CraneMoveTime, EaseType.None, 0));

                    // The loop sound is stopped by the interrupt at the start of interaction 7.
                    AudioManager.PlaySfx(_craneSound, SfxVolume, true, true);

                    break;

                case 7:
                    AudioManager.InterruptSingleChannelSfx();
                    if (_itemClicked != _backgroundRewardState)
                    {
                        // The claw, the toy and the closed image all leave to the left at the same
                        // height. A grabbed toy is left off screen.
                        StateManager.WaitFor(_itemClicked.MoveTo(
                            new Point(OffScreenX, _origY + ToyOffset), CraneMoveTime, EaseType.None, 0));
                    }

                    // The closed image and the hidden open claw leave together at home height.
                    StateManager.WaitFor(_craneOpened.HighlightSprite.MoveTo(
                        new Point(OffScreenX, _origY), CraneMoveTime, EaseType.None, 0));

                    StateManager.WaitFor(_craneOpened.MoveTo(
                        new Point(OffScreenX, _origY), CraneMoveTime, EaseType.None, 0));
                    AudioManager.PlaySfx(_craneSound, SfxVolume, true, true);
                    break;

                case 8:
                    AudioManager.InterruptSingleChannelSfx();
                    if (_itemClicked != _backgroundRewardState)
                    {
                        // The reward sound plays only when a toy was grabbed.
                        AudioManager.PlaySfx(_craneReward, SfxVolume, false, false);
                    }
                    break;

                // The claw returns from off screen, open again, to where it started.
                case 9:
                    _craneOpened.Visible = true;
                    // Unhighlight switches the view back from the closed image to the open claw.
                    _craneOpened.Unhighlight();
                    AudioManager.PlaySfx(_craneSound, SfxVolume, true, true);
                    // Both images travel home together, so either can be shown on the next grab.
                    StateManager.WaitFor(_craneOpened.HighlightSprite.MoveTo(
                        new Point(_origX, _origY), CraneMoveTime, EaseType.None, 0));

                    StateManager.WaitFor(_craneOpened.MoveTo(
                        new Point(_origX, _origY), CraneMoveTime, EaseType.None, 0));

                    break;

                case 10:
                    AudioManager.InterruptSingleChannelSfx();
                    // Once five toys are gone and turns remain, State22 restocks the shelf.
                    // Otherwise the game ends or waits for the next grab.
                    if (_itemsHit >= 5 && _numTries < _masteredWords)
                    {
                        // For example, with 8 mastered words and the fifth toy taken on turn 5, 5
                        // is less than 8 and the flow goes to State22. Had that been turn 8, the
                        // game would end in State7 instead.
                        StateManager.GoToState(22);
                    }
                    else
                    {
                        StateManager.GoToState(_numTries == _masteredWords ? 7 : 21);
                    }

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 21

        #region State 22

        /// <summary>
        /// Restocks the crane shelf with new toy sprites at the original spots, hooks their presses
        /// and returns to State21.
        /// </summary>
        [State(22)]
        public void State22()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // New toy sprites replace the ones carried off screen, and their press
                    // handlers are attached again. The background gets one more handler each time
                    // this state runs.
                    _itemsHit = 0;
                    _craneBee = InitializeGraphic("craneBee");
                    _craneCar = InitializeGraphic("craneCar");
                    _craneGreenGuy = InitializeGraphic("craneGreenGuy");
                    _cranePurpleGuy = InitializeGraphic("cranePurpleGuy");
                    _craneRocket = InitializeGraphic("craneRocket");
                    break;

                case 1:
                    // The same anchors and shelf positions as State20, so the restocked shelf
                    // matches the first one.
                    _craneGreenGuy.RegPoint = new Point(_craneGreenGuy.NaturalWidth / 2, _craneGreenGuy.NaturalHeight);
                    _craneGreenGuy.Location = new Point(80, 510);

                    _craneCar.RegPoint = new Point(_craneCar.NaturalWidth / 2, _craneCar.NaturalHeight);
                    _craneCar.Location = new Point(270, 510);

                    _craneBee.RegPoint = new Point(_craneBee.NaturalWidth / 2, _craneBee.NaturalHeight);
                    _craneBee.Location = new Point(445, 505);

                    _craneRocket.RegPoint = new Point(_craneRocket.NaturalWidth / 2, _craneRocket.NaturalHeight);
                    _craneRocket.Location = new Point(600, 510);

                    _cranePurpleGuy.RegPoint = new Point(_cranePurpleGuy.NaturalWidth / 2,
                                                         _cranePurpleGuy.NaturalHeight);
                    _cranePurpleGuy.Location = new Point(735, 510);

                    _craneGreenGuy.Pressed += (s, e) =>
                                                  {
                                                      _screenClickLoc = e.Point;
                                                      _itemClicked = _craneGreenGuy;
                                                      StateManager.GoToInteraction(3);
                                                  };
                    _craneCar.Pressed += (s, e) =>
                                             {
                                                 _screenClickLoc = e.Point;
                                                 _itemClicked = _craneCar;
                                                 StateManager.GoToInteraction(3);
                                             };
                    _craneBee.Pressed += (s, e) =>
                                             {
                                                 _screenClickLoc = e.Point;
                                                 _itemClicked = _craneBee;
                                                 StateManager.GoToInteraction(3);
                                             };
                    _craneRocket.Pressed += (s, e) =>
                                                {
                                                    _screenClickLoc = e.Point;
                                                    _itemClicked = _craneRocket;
                                                    StateManager.GoToInteraction(3);
                                                };
                    _cranePurpleGuy.Pressed += (s, e) =>
                                                   {
                                                       _screenClickLoc = e.Point;
                                                       _itemClicked = _cranePurpleGuy;
                                                       StateManager.GoToInteraction(3);
                                                   };
                    _backgroundRewardState.Pressed += (s, e) =>
                                                          {
                                                              _screenClickLoc = e.Point;
                                                              _itemClicked = _backgroundRewardState;
                                                              StateManager.GoToInteraction(3);
                                                          };
                    break;

                case 2:
                    // Back to the play loop, whose interaction 0 enables the new toys.
                    StateManager.GoToState(21);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 22

        #region State 30

        /// <summary>
        /// Sets up the dart game. It loads five balloon animations and five pressable balloon
        /// pictures, colours and places them, marks every balloon unpopped and hooks the presses.
        /// Then it plays the intro and moves to the State31 play loop.
        /// </summary>
        [State(DartGameState)]
        public void State30()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The hit count starts at zero for the first board.
                    _itemsHit = 0;
                    // The five balloon animations use one gray media item tinted per colour in
                    // interaction 1. This list is what State32 disposes.
                    _baloonAnimations = new List<IAnimation>();
                    _dartAnimation = InitializeAnimation("dartAnim");
                    _blueBalloonAnimation = InitializeAnimation("dartGrayBalloonAnim");
                    _greenBalloonAnimation = InitializeAnimation("dartGrayBalloonAnim");
                    _redBalloonAnimation = InitializeAnimation("dartGrayBalloonAnim");
                    _violetBalloonAnimation = InitializeAnimation("dartGrayBalloonAnim");
                    _yellowBalloonAnimation = InitializeAnimation("dartGrayBalloonAnim");
                    _baloonAnimations.Add(_blueBalloonAnimation);
                    _baloonAnimations.Add(_greenBalloonAnimation);
                    _baloonAnimations.Add(_redBalloonAnimation);
                    _baloonAnimations.Add(_violetBalloonAnimation);
                    _baloonAnimations.Add(_yellowBalloonAnimation);
                    _backgroundRewardState = InitializeGraphic("backgroundRewardState" + _gameSelector);
                    // The balloon pictures are the pressable targets, drawn at opacity 0.1 over
                    // the animations.
                    _blueBalloonPic = InitializeGraphic("dartBlueBalloon", null, true);
                    _greenBalloonPic = InitializeGraphic("dartGreenBalloon", null, true);
                    _redBalloonPic = InitializeGraphic("dartRedBalloon", null, true);
                    _violetBalloonPic = InitializeGraphic("dartVioletBalloon", null, true);
                    _yellowBalloonPic = InitializeGraphic("dartYellowBalloon", null, true);
                    _instruct22 = InitializeAudio("instruct22", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    _dartThud = InitializeAudio("lightThud", AudioType.Other, AudioRequirement.Mandatory, true);
                    _dartPop = InitializeAudio("pop", AudioType.Other, AudioRequirement.Mandatory, true);
                    break;

                case 1:
                    _backgroundRewardState.Location = new Point(0, 0);

                    // Each picture and its animation share the registration point (126, 162) but
                    // sit at slightly different points, for example the blue picture at (207, 166)
                    // and its animation at (180, 147).
                    _blueBalloonPic.Location = new Point(207, 166);
                    _greenBalloonPic.Location = new Point(198, 482);
                    _redBalloonPic.Location = new Point(403, 324);
                    _violetBalloonPic.Location = new Point(655, 478);
                    _yellowBalloonPic.Location = new Point(666, 167);

                    _blueBalloonAnimation.SetColor(Colors.Blue);
                    _greenBalloonAnimation.SetColor(Colors.Green);
                    _redBalloonAnimation.SetColor(Colors.Red);
                    _violetBalloonAnimation.SetColor(Colors.Violet);
                    _yellowBalloonAnimation.SetColor(Colors.Yellow);

                    _blueBalloonAnimation.Location = new Point(180, 147);
                    _greenBalloonAnimation.Location = new Point(180, 463);
                    _redBalloonAnimation.Location = new Point(385, 305);
                    _violetBalloonAnimation.Location = new Point(600, 459);
                    _yellowBalloonAnimation.Location = new Point(600, 148);

                    // This flag on each animation is how State31 tells a fresh balloon from one
                    // already popped.
                    _blueBalloonAnimation.Vars["isPopped"] = false;
                    _greenBalloonAnimation.Vars["isPopped"] = false;
                    _redBalloonAnimation.Vars["isPopped"] = false;
                    _violetBalloonAnimation.Vars["isPopped"] = false;
                    _yellowBalloonAnimation.Vars["isPopped"] = false;

                    _blueBalloonPic.RegPoint = new Point(126, 162);
                    _greenBalloonPic.RegPoint = new Point(126, 162);
                    _redBalloonPic.RegPoint = new Point(126, 162);
                    _violetBalloonPic.RegPoint = new Point(126, 162);
                    _yellowBalloonPic.RegPoint = new Point(126, 162);
                    _blueBalloonPic.Opacity = .1;
                    _greenBalloonPic.Opacity = .1;
                    _redBalloonPic.Opacity = .1;
                    _violetBalloonPic.Opacity = .1;
                    _yellowBalloonPic.Opacity = .1;

                    _blueBalloonAnimation.RegPoint = new Point(126, 162);
                    _greenBalloonAnimation.RegPoint = new Point(126, 162);
                    _redBalloonAnimation.RegPoint = new Point(126, 162);
                    _violetBalloonAnimation.RegPoint = new Point(126, 162);
                    _yellowBalloonAnimation.RegPoint = new Point(126, 162);

                    _dartAnimation.ZIndex = 4;
                    _blueBalloonAnimation.ZIndex = 4;
                    _greenBalloonAnimation.ZIndex = 4;
                    _redBalloonAnimation.ZIndex = 4;
                    _violetBalloonAnimation.ZIndex = 4;
                    _yellowBalloonAnimation.ZIndex = 4;

                    _blueBalloonPic.ZIndex = 4;
                    _greenBalloonPic.ZIndex = 4;
                    _redBalloonPic.ZIndex = 4;
                    _violetBalloonPic.ZIndex = 4;
                    _yellowBalloonPic.ZIndex = 4;

                    break;

                case 2:
                    // A press hides and disables that balloon's target so it cannot be hit twice,
                    // and makes its popping animation the clicked item.
                    _blueBalloonPic.Pressed += (s, e) =>
                                                   {
                                                       ((IVisibleComponent) s).Visible = false;
                                                       ((ISprite) s).Disable();
                                                       _screenClickLoc = e.Point;
                                                       // The popping animation is made visible and becomes
                                                       // the clicked item, so State31 pops it and checks
                                                       // its flag.
                                                       _blueBalloonAnimation.Visible = true;
                                                       _itemClicked = _blueBalloonAnimation;
                                                       StateManager.GoToInteraction(3);
                                                   };
                    _greenBalloonPic.Pressed += (s, e) =>
                                                    {
                                                        ((IVisibleComponent) s).Visible = false;
                                                        ((ISprite) s).Disable();
                                                        _screenClickLoc = e.Point;
                                                        _greenBalloonAnimation.Visible = true;
                                                        _itemClicked = _greenBalloonAnimation;
                                                        StateManager.GoToInteraction(3);
                                                    };
                    _redBalloonPic.Pressed += (s, e) =>
                                                  {
                                                      ((IVisibleComponent) s).Visible = false;
                                                      ((ISprite) s).Disable();
                                                      _screenClickLoc = e.Point;
                                                      _redBalloonAnimation.Visible = true;
                                                      _itemClicked = _redBalloonAnimation;
                                                      StateManager.GoToInteraction(3);
                                                  };
                    _violetBalloonPic.Pressed += (s, e) =>
                                                     {
                                                         ((IVisibleComponent) s).Visible = false;
                                                         ((ISprite) s).Disable();
                                                         _screenClickLoc = e.Point;
                                                         _violetBalloonAnimation.Visible = true;
                                                         _itemClicked = _violetBalloonAnimation;
                                                         StateManager.GoToInteraction(3);
                                                     };
                    _yellowBalloonPic.Pressed += (s, e) =>
                                                     {
                                                         ((IVisibleComponent) s).Visible = false;
                                                         ((ISprite) s).Disable();
                                                         _screenClickLoc = e.Point;
                                                         _yellowBalloonAnimation.Visible = true;
                                                         _itemClicked = _yellowBalloonAnimation;
                                                         StateManager.GoToInteraction(3);
                                                     };
                    // Background presses go through the same interaction 3 and count as misses.
                    _backgroundRewardState.Pressed += (s, e) =>
                                                          {
                                                              _screenClickLoc = e.Point;
                                                              _itemClicked = _backgroundRewardState;
                                                              StateManager.GoToInteraction(3);
                                                          };
                    break;

                case 4:
                    StateManager.WaitFor(AudioManager.Play(_instructGameIntro, false));
                    break;

                case 5:
                    AudioManager.SetLastInstruction(_instruct22);
                    StateManager.GoToState(31);
                    break;

                // No work at this interaction; the flow simply moves on to the intro audio.
                case 3:
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 30

        #region State 31

        /// <summary>
        /// The dart play loop. It adds a dart, waits for a press and throws the newest dart to that
        /// point. Then it pops a fresh balloon or plays a thud, and after that it restocks in
        /// State32, loops or ends.
        /// </summary>
        [State(31)]
        public void State31()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Interaction 3 disabled every target, so each turn enables them all again.
                    _backgroundRewardState.Enable();
                    _blueBalloonPic.Enable();
                    _greenBalloonPic.Enable();
                    _redBalloonPic.Enable();
                    _violetBalloonPic.Enable();
                    _yellowBalloonPic.Enable();

                    // A new dart is added for every throw, and earlier darts stay where they
                    // landed. Only the last one in the list is thrown.
                    if (_darts == null) _darts = new LinkedList<IAnimation>();
                    _darts.AddLast(InitializeAnimation("dartAnim"));
                    break;

                case 1:
                    EnableUserInput(15000, false);
                    break;

                case 2:
                    StateManager.RepeatInteraction();
                    break;

                case 3:
                    DisableUserInput(true);
                    // Every throw uses a turn, whether it hits a fresh balloon, a popped one or
                    // the background.
                    _numTries++;
                    // Stops the instruction if it is still playing at the press.
                    _instruct22.Stop();

                    _backgroundRewardState.Disable();
                    _blueBalloonPic.Disable();
                    _greenBalloonPic.Disable();
                    _redBalloonPic.Disable();
                    _violetBalloonPic.Disable();
                    _yellowBalloonPic.Disable();

                    // The dart's registration point is set so its tip lands on the pressed point.
                    _darts.Last.Value.RegPoint = new Point(377, 213);
                    _darts.Last.Value.ZIndex = 4;
                    _darts.Last.Value.Location = _screenClickLoc;
                    _darts.Last.Value.Seek(0, true);
                    // The throw is not waited on, so the hit check in interaction 4 runs while the
                    // dart animates.
                    _darts.Last.Value.Play(true);
                    break;

                case 4:
                    // Pressing the background, or a balloon that already popped, counts as a miss
                    // and goes to the thud sound.
                    if (_itemClicked == _backgroundRewardState || ((bool) _itemClicked.Vars["isPopped"]))
                    {
                        // Interaction 7 plays the thud and then falls through to the restock check
                        // in 8.
                        StateManager.GoToInteraction(7);
                    }

                    break;

                case 5:
                    // Marked popped so the same balloon never counts twice toward the five needed
                    // for a refill.
                    _itemClicked.Vars["isPopped"] = true;
                    // For example, popping the fifth balloon on turn 5 of 8 sets this to 5, and
                    // interaction 8 then waits for the pop before the restock.
                    _itemsHit++;
                    AudioManager.PlaySfx(_dartPop, SfxVolume, false, false);
                    ((Animation) _itemClicked).Seek(0, true);
                    // Play returns a wait handle that is stored, not waited on here.
                    _baloonPopWaitEvent = ((Animation) _itemClicked).Play();
                    // The pop is kept as an event so interaction 8 can wait for it before the
                    // refill.
                    _itemClicked.SlideTo(new Point(_screenClickLoc.X - 50, _screenClickLoc.Y - 5), 500, 200);
                    break;

                case 6:
                    // A hit skips the thud in 7 and goes to the restock check.
                    StateManager.GoToInteraction(8);
                    break;

                case 7:

                    StateManager.WaitFor(AudioManager.PlaySfx(_dartThud, SfxVolume, false, false));
                    break;

                case 8:
                    // Waiting for the pop only matters before a refill. Otherwise the flow goes
                    // straight to the turn check.
                    if (_itemsHit >= 5 && _numTries < _masteredWords)
                    {
                        // After the pop ends, interaction 9 opens the restock state.
                        StateManager.WaitFor(_baloonPopWaitEvent);
                    }
                    else
                    {
                        // Interaction 10 is the shared end-of-turn check.
                        StateManager.GoToInteraction(10);
                    }
                    break;

                case 9:
                    StateManager.GoToState(32);
                    break;

                case 10:
                    // The same end test as the other games: the game stops when turns used equal
                    // turns earned.
                    StateManager.GoToState(_numTries == _masteredWords ? 7 : 31);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 31

        #region State 32

        /// <summary>
        /// Rebuilds the dart board. It moves the old darts and balloons off screen and disposes the
        /// old balloon animations. Then it loads new balloons and targets with State30's layout,
        /// hooks their presses and returns to State31.
        /// </summary>
        [State(32)]
        public void State32()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Counting starts again for the new board.
                    _itemsHit = 0;
                    // All thrown darts and the old balloons are moved off screen before the board
                    // is rebuilt. The dart list itself is kept, so future darts are still added to
                    // it.
                    foreach (var dartAnimation in _darts)
                    {
                        // Thrown darts are moved off screen rather than removed from _darts.
                        dartAnimation.Location = new Point(-1000, -1000);
                    }
                    _blueBalloonAnimation.Location = new Point(-1000, -1000);
                    _greenBalloonAnimation.Location = new Point(-1000, -1000);
                    _redBalloonAnimation.Location = new Point(-1000, -1000);
                    _violetBalloonAnimation.Location = new Point(-1000, -1000);
                    _yellowBalloonAnimation.Location = new Point(-1000, -1000);
                    foreach (var baloonAnimation in _baloonAnimations)
                    {
                        baloonAnimation.Dispose();
                    }
                    break;

                case 1:
                    // The old target pictures are moved away before their fields are replaced, so
                    // they no longer sit over the new board.
                    _blueBalloonPic.Location = new Point(-1000, -1000);
                    _greenBalloonPic.Location = new Point(-1000, -1000);
                    _redBalloonPic.Location = new Point(-1000, -1000);
                    _violetBalloonPic.Location = new Point(-1000, -1000);
                    _yellowBalloonPic.Location = new Point(-1000, -1000);
                    _dartAnimation = InitializeAnimation("dartAnim");
                    _blueBalloonAnimation = InitializeAnimation("dartGrayBalloonAnim");
                    _greenBalloonAnimation = InitializeAnimation("dartGrayBalloonAnim");
                    _redBalloonAnimation = InitializeAnimation("dartGrayBalloonAnim");
                    _violetBalloonAnimation = InitializeAnimation("dartGrayBalloonAnim");
                    _yellowBalloonAnimation = InitializeAnimation("dartGrayBalloonAnim");
                    _blueBalloonPic = InitializeGraphic("dartBlueBalloon", null, true);
                    _greenBalloonPic = InitializeGraphic("dartGreenBalloon", null, true);
                    _redBalloonPic = InitializeGraphic("dartRedBalloon", null, true);
                    _violetBalloonPic = InitializeGraphic("dartVioletBalloon", null, true);
                    _yellowBalloonPic = InitializeGraphic("dartYellowBalloon", null, true);
                    break;

                case 2:
                    _blueBalloonPic.Location = new Point(207, 166);
                    _greenBalloonPic.Location = new Point(198, 482);
                    _redBalloonPic.Location = new Point(403, 324);
                    _violetBalloonPic.Location = new Point(655, 478);
                    _yellowBalloonPic.Location = new Point(666, 167);

                    _blueBalloonAnimation.SetColor(Colors.Blue);
                    _greenBalloonAnimation.SetColor(Colors.Green);
                    _redBalloonAnimation.SetColor(Colors.Red);
                    _violetBalloonAnimation.SetColor(Colors.Violet);
                    _yellowBalloonAnimation.SetColor(Colors.Yellow);

                    _blueBalloonAnimation.Location = new Point(180, 147);
                    _greenBalloonAnimation.Location = new Point(180, 463);
                    _redBalloonAnimation.Location = new Point(385, 305);
                    _violetBalloonAnimation.Location = new Point(600, 459);
                    _yellowBalloonAnimation.Location = new Point(600, 148);

                    _blueBalloonAnimation.Vars["isPopped"] = false;
                    _greenBalloonAnimation.Vars["isPopped"] = false;
                    _redBalloonAnimation.Vars["isPopped"] = false;
                    _violetBalloonAnimation.Vars["isPopped"] = false;
                    _yellowBalloonAnimation.Vars["isPopped"] = false;

                    _blueBalloonPic.RegPoint = new Point(126, 162);
                    _greenBalloonPic.RegPoint = new Point(126, 162);
                    _redBalloonPic.RegPoint = new Point(126, 162);
                    _violetBalloonPic.RegPoint = new Point(126, 162);
                    _yellowBalloonPic.RegPoint = new Point(126, 162);
                    _blueBalloonPic.Opacity = .1;
                    _greenBalloonPic.Opacity = .1;
                    _redBalloonPic.Opacity = .1;
                    _violetBalloonPic.Opacity = .1;
                    _yellowBalloonPic.Opacity = .1;

                    _blueBalloonAnimation.RegPoint = new Point(126, 162);
                    _greenBalloonAnimation.RegPoint = new Point(126, 162);
                    _redBalloonAnimation.RegPoint = new Point(126, 162);
                    _violetBalloonAnimation.RegPoint = new Point(126, 162);
                    _yellowBalloonAnimation.RegPoint = new Point(126, 162);

                    _dartAnimation.ZIndex = 4;
                    _blueBalloonAnimation.ZIndex = 4;
                    _greenBalloonAnimation.ZIndex = 4;
                    _redBalloonAnimation.ZIndex = 4;
                    _violetBalloonAnimation.ZIndex = 4;
                    _yellowBalloonAnimation.ZIndex = 4;

                    // In the refilled board the targets are set one layer above the animations; in
                    // State30 both share layer 4.
                    _blueBalloonPic.ZIndex = 5;
                    _greenBalloonPic.ZIndex = 5;
                    _redBalloonPic.ZIndex = 5;
                    _violetBalloonPic.ZIndex = 5;
                    _yellowBalloonPic.ZIndex = 5;
                    break;

                case 3:
                    // The same handlers as State30, bound to the new pictures and animations.
                    _blueBalloonPic.Pressed += (s, e) =>
                                                   {
                                                       ((IVisibleComponent) s).Visible = false;
                                                       ((ISprite)s).Disable();
                                                       _screenClickLoc = e.Point;
                                                       _blueBalloonAnimation.Visible = true;
                                                       _itemClicked = _blueBalloonAnimation;
                                                       StateManager.GoToInteraction(3);
                                               };
                    _greenBalloonPic.Pressed += (s, e) =>
                                                    {
                                                        ((IVisibleComponent) s).Visible = false;
                                                        ((ISprite)s).Disable();
                                                        _screenClickLoc = e.Point;
                                                        _greenBalloonAnimation.Visible = true;
                                                        _itemClicked = _greenBalloonAnimation;
                                                        StateManager.GoToInteraction(3);
                                                    };
                    _redBalloonPic.Pressed += (s, e) =>
                                                  {
                                                      ((IVisibleComponent) s).Visible = false;
                                                      ((ISprite)s).Disable();
                                                      _screenClickLoc = e.Point;
                                                      _redBalloonAnimation.Visible = true;
                                                      _itemClicked = _redBalloonAnimation;
                                                      StateManager.GoToInteraction(3);
                                                  };
                    _violetBalloonPic.Pressed += (s, e) =>
                                                     {
                                                         ((IVisibleComponent) s).Visible = false;
                                                         ((ISprite)s).Disable();
                                                         _screenClickLoc = e.Point;
                                                         _violetBalloonAnimation.Visible = true;
                                                         _itemClicked = _violetBalloonAnimation;
                                                         StateManager.GoToInteraction(3);
                                                     };
                    _yellowBalloonPic.Pressed += (s, e) =>
                                                     {
                                                         ((IVisibleComponent) s).Visible = false;
                                                         ((ISprite)s).Disable();
                                                         _screenClickLoc = e.Point;
                                                         _yellowBalloonAnimation.Visible = true;
                                                         _itemClicked = _yellowBalloonAnimation;
                                                         StateManager.GoToInteraction(3);
                                                     };
                    _backgroundRewardState.Pressed += (s, e) =>
                                                          {
                                                              _screenClickLoc = e.Point;
                                                              _itemClicked = _backgroundRewardState;
                                                              StateManager.GoToInteraction(3);
                                                          };
                    break;

                case 4:
                    // Back to the play loop, which adds the next dart and enables the new targets.
                    StateManager.GoToState(31);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 32

        #region State 40

        /// <summary>
        /// Sets up the milk bottle game. It loads five bunches of five bottles, one mask per bunch,
        /// the ball and the sounds, and ties every bottle's press to its bunch. Then it plays the
        /// intro and moves to the State41 play loop.
        /// </summary>
        [State(MilkBottleGameState)]
        public void State40()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Five bunches of five bottles. Each bunch shares one mask and one position
                    // from _milkLocs, in the same index order.
                    _milkBottles = new IGraphic[5][];
                    for (int i = 0; i < _milkBottles.Length; i++)
                    {
                        _milkBottles[i] = new IGraphic[5];
                        for (int j = 0; j < _milkBottles[i].Length; j++)
                        {
                            // All 25 bottles come from the same "milkBottle" media.
                            _milkBottles[i][j] = InitializeGraphic("milkBottle");
                        }
                    }

                    _milkThud = InitializeAudio("milkThud", AudioType.Other, AudioRequirement.Mandatory, true);
                    _milkMissThud = InitializeAudio("thud", AudioType.Other, AudioRequirement.Mandatory, true);
                    _backgroundRewardState = InitializeGraphic("backgroundRewardState" + _gameSelector);
                    _milkBaseBall = InitializeAnimation("milkBaseballAnim");
                    _milkBottleMasks = new IGraphic[5];
                    for (int i = 0; i < _milkBottleMasks.Length; i++)
                    {
                        _milkBottleMasks[i] = InitializeGraphic("milkMask");
                    }
                    _instruct22 = InitializeAudio("instruct22", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    break;

                case 1:
                    _backgroundRewardState.Location = new Point(0, 0);
                    // The ball is anchored by this point, and State41 places it at the press point
                    // on each throw.
                    _milkBaseBall.RegPoint = new Point(475, 249);
                    _milkBottlesOnScreen = new MilkBottles[5];
                    for (int i = 0; i < _milkBottlesOnScreen.Length; i++)
                    {
                        for (int j = 0; j < _milkBottles[i].Length; j++)
                        {
                            _milkBottles[i][j].RegPoint = new Point(61, 92);
                            // Each bottle stores its bunch index, so a press on any bottle hits
                            // its bunch's mask and MilkBottles entry.
                            _milkBottles[i][j].Vars["index"] = i;
                            // Each bottle's handler reads the bunch index stored on it, so the
                            // handler does not depend on the loop variable.
                            _milkBottles[i][j].Pressed += (s, e) =>
                                                                 {
                                                                     _screenClickLoc = e.Point;
                                                                     // The bunch's mask, not the bottle, becomes the
                                                                     // clicked item, so a press on any bottle of a bunch
                                                                     // is the same hit.
                                                                     _itemClicked =
                                                                         _milkBottleMasks[
                                                                             (int) ((ISprite) s).Vars["index"]];
                                                                     _selectedMilkBunch =
                                                                         _milkBottlesOnScreen[
                                                                             (int) ((ISprite) s).Vars["index"]];
                                                                     StateManager.GoToInteraction(3);
                                                                 };
                            _milkBottles[i][j].ZIndex = 3;
                        }
                        // Grouped per bunch so a hit can be applied to the whole bunch at once in
                        // State41.
                        _milkBottlesOnScreen[i] = new MilkBottles(_milkBottleMasks[i], _milkBottles[i], _milkLocs[i]);
                    }
                    // A background press is a miss: the ball still flies and falls, but no bunch
                    // is hit.
                    _backgroundRewardState.Pressed += (s, e) =>
                                                          {
                                                              _screenClickLoc = e.Point;
                                                              _itemClicked = _backgroundRewardState;
                                                              StateManager.GoToInteraction(3);
                                                          };
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_instructGameIntro, false));
                    break;

                case 3:
                    AudioManager.SetLastInstruction(_instruct22);
                    // The play loop starts with every bottle enabled.
                    StateManager.GoToState(41);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region State 41

        /// <summary>
        /// The milk bottle play loop. It enables every bottle, waits for a press, throws the ball
        /// to the point, plays a hit or miss thud and hits the bunch on a hit. Then it drops the
        /// ball and restocks, ends or waits again.
        /// </summary>
        [State(41)]
        public void State41()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _backgroundRewardState.Enable();
                    // Every bottle of every bunch is enabled each turn.
                    foreach (var milkBunch in _milkBottles)
                    {
                        foreach (var bottle in milkBunch)
                        {
                            bottle.Enable();
                        }
                    }
                    break;

                case 1:
                    EnableUserInput(15000, false);
                    break;

                case 2:
                    StateManager.RepeatInteraction();
                    break;

                case 3:
                    DisableUserInput(true);
                    _numTries++;
                    _instruct22.Stop();

                    // Bottles are disabled during the throw, so presses are ignored until the next
                    // turn.
                    foreach (var milkBunch in _milkBottles)
                    {
                        foreach (var bottle in milkBunch)
                        {
                            bottle.Disable();
                        }
                    }
                    _backgroundRewardState.Disable();
                    // The ball appears at the press point and plays its throw with a wait.
                    _milkBaseBall.Location = _screenClickLoc;
                    _milkBaseBall.ZIndex = 4;
                    _milkBaseBall.Visible = true;
                    _milkBaseBall.Seek(0, true);
                    StateManager.WaitFor(_milkBaseBall.Play(true, -1, -1));
                    break;

                case 4:
                    // The clicked item is a bunch mask on a hit and the background on a miss.
                    if (_itemClicked != _backgroundRewardState)
                    {
                        // A hit counts toward the five bunches needed before a restock. The ball
                        // then always falls off the bottom.
                        _itemsHit++;
                        AudioManager.PlaySfx(_milkThud, SfxVolume, false, false);
                        _selectedMilkBunch.OnHit();
                    }
                    else
                    {
                        // A miss plays the general "thud" sound instead of "milkThud".
                        AudioManager.PlaySfx(_milkMissThud, SfxVolume, false, false);
                    }
                    break;

                case 5:
                    StateManager.WaitFor(_milkBaseBall.MoveTo(new Point(_milkBaseBall.Location.X, 1000), 1000, EaseType.None,
                                                              0));
                    break;

                case 6:
                    // For example, with 6 mastered words and a fifth hit on turn 5, 5 is less than
                    // 6 and the flow restocks. A fifth hit on turn 6 ends the game.
                    if (_itemsHit >= 5 && _numTries < _masteredWords)
                    {
                        // Reset before the restock, unlike the crane and dart games, which reset
                        // in their refill states.
                        _itemsHit = 0;
                        StateManager.GoToState(42);
                    }
                    else
                    {
                        StateManager.GoToState(_numTries == _masteredWords ? 7 : 41);
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 41

        #region State 42

        /// <summary>
        /// Restocks the milk bottles with new sprites and new bunch objects built the same way as
        /// State40, then returns to State41.
        /// </summary>
        [State(42)]
        public void State42()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Fresh bottles and masks replace the knocked-down set. The old sprites are
                    // not reused.
                    _milkBottles = new IGraphic[5][];
                    for (int i = 0; i < _milkBottles.Length; i++)
                    {
                        _milkBottles[i] = new IGraphic[5];
                        for (int j = 0; j < _milkBottles[i].Length; j++)
                        {
                            _milkBottles[i][j] = InitializeGraphic("milkBottle");
                        }
                    }
                    _milkBottleMasks = new IGraphic[5];
                    for (int i = 0; i < _milkBottleMasks.Length; i++)
                    {
                        _milkBottleMasks[i] = InitializeGraphic("milkMask");
                    }
                    break;

                case 1:
                    _milkBottlesOnScreen = new MilkBottles[5];
                    for (int i = 0; i < _milkBottlesOnScreen.Length; i++)
                    {
                        for (int j = 0; j < _milkBottles[i].Length; j++)
                        {
                            _milkBottles[i][j].RegPoint = new Point(61, 92);
                            _milkBottles[i][j].Vars["index"] = i;
                            _milkBottles[i][j].Pressed += (s, e) =>
                                                              {
                                                                  _screenClickLoc = e.Point;
                                                                  _itemClicked =
                                                                      _milkBottleMasks[
                                                                          (int) ((ISprite) s).Vars["index"]];
                                                                  _selectedMilkBunch =
                                                                      _milkBottlesOnScreen[
                                                                          (int) ((ISprite) s).Vars["index"]];
                                                                  StateManager.GoToInteraction(3);
                                                              };
                            _milkBottles[i][j].ZIndex = 3;
                        }
                        // Rebuilt with the new mask and bottles for the same location, so
                        // _selectedMilkBunch only ever points at current bottles.
                        _milkBottlesOnScreen[i] = new MilkBottles(_milkBottleMasks[i], _milkBottles[i], _milkLocs[i]);
                    }
                    break;

                case 2:
                    // _itemsHit was already reset in State41 before the flow came here.
                    StateManager.GoToState(41);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 42

        #region State 50

        /// <summary>
        /// Sets up the power hammer game. It loads the mask, the swinging figure, the contraption
        /// and the sounds, places and layers them, and hooks the mask and background presses. Then
        /// it plays the intro and moves to the State51 play loop.
        /// </summary>
        [State(PowerHammerGameState)]
        public void State50()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _backgroundRewardState = InitializeGraphic("backgroundRewardState" + _gameSelector);
                    _hammerMask = InitializeGraphic("hammerBoardMask");
                    _hammerHit = InitializeAudio("hammerHit", AudioType.Other, AudioRequirement.Mandatory, true);
                    _hammerBell = InitializeAudio("hammerBell", AudioType.Other, AudioRequirement.Mandatory, true);
                    _instruct22 = InitializeAudio("instruct22", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    _chloeHammer = InitializeAnimation("hammerChloeSwings");
                    _hammerContraption = InitializeAnimation("hammerContraption");
                    break;

                case 1:
                    _backgroundRewardState.Location = new Point(0, 0);
                    _hammerContraption.Location = new Point(-98, 30);
                    _chloeHammer.RegPoint = new Point(600, 550);
                    // The figure's registration point equals its location, so it rests at (600,
                    // 550). State51 moves it back there after each swing.
                    _chloeHammer.Location = new Point(600, 550);
                    _hammerMask.Location = new Point(336, 478);
                    // The mask is tinted and kept highlighted, and it is the pressable strike
                    // zone. It sits below the contraption and the swinging figure in layer order.
                    var tint = new TintEffect {TintColor = new Color(1,1,1,1)};
                    _hammerMask.HighlightEffect = tint;
                    // The mask is highlighted once, so the tint stays on for the whole game.
                    // Nothing here unhighlights it.
                    _hammerMask.Highlight();
                    _hammerMask.RegPoint = new Point(70, 18);
                    // Layers run from the mask at 1, through the contraption at 2, to the figure
                    // at 3.
                    _hammerMask.ZIndex = 1;
                    _hammerContraption.ZIndex = 2;
                    _chloeHammer.ZIndex = 3;
                    // A background press is a miss and skips the bell in State51.
                    _backgroundRewardState.Pressed += (s, e) =>
                                                          {
                                                              _screenClickLoc = e.Point;
                                                              _itemClicked = _backgroundRewardState;
                                                              StateManager.GoToInteraction(3);
                                                          };
                    _hammerMask.Pressed += (s, e) =>
                                               {
                                                   _screenClickLoc = e.Point;
                                                   _itemClicked = _hammerMask;
                                                   StateManager.GoToInteraction(3);
                                               };
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_instructGameIntro, false));
                    break;

                case 3:
                    AudioManager.SetLastInstruction(_instruct22);
                    StateManager.GoToState(51);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 50

        #region State 51

        /// <summary>
        /// The hammer play loop. It waits for a press, swings the figure beside the press point and
        /// plays the hit sound. On a hit it also runs the contraption and rings the bell. Then it
        /// returns the figure to rest and loops or ends.
        /// </summary>
        [State(51)]
        public void State51()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Interaction 3 disabled both pressable items, so they are enabled again each
                    // turn.
                    _backgroundRewardState.Enable();
                    _hammerMask.Enable();
                    break;

                case 1:
                    EnableUserInput(15000, false);
                    break;

                case 2:
                    StateManager.RepeatInteraction();
                    break;

                case 3:
                    // Input is shut first, so no second press can interrupt the swing.
                    DisableUserInput(true);
                    _numTries++;
                    _instruct22.Stop();

                    _backgroundRewardState.Disable();
                    _hammerMask.Disable();
                    // The swing is drawn up and to the right of the press. Beyond X 795 its X is
                    // fixed at 890 and the Y offset grows to 100.
                    _chloeHammer.Location = _screenClickLoc.X < 795
                                                ? new Point(_screenClickLoc.X + 95, _screenClickLoc.Y + 90)
                                                : new Point(890, _screenClickLoc.Y + 100);
                    // For example, a press at (300, 400) has already placed the figure at (395,
                    // 490), and a press at (800, 400) at (890, 500), before this swing starts.
                    _chloeHammer.Play();
                    // A short delay lines up the hit sound with the swing.
                    StateManager.WaitFor(Delay(300));
                    break;

                case 4:
                    // The hit sound plays on hits and misses alike.
                    AudioManager.PlaySfx(_hammerHit, SfxVolume, false, false);
                    break;

                case 5:
                    // A miss skips the bell and goes straight to the reset. A hit hides the mask
                    // while the contraption plays.
                    if (_itemClicked == _backgroundRewardState)
                    {
                        // Interaction 7 waits for the swing to end and returns the figure to rest.
                        StateManager.GoToInteraction(7);
                    }
                    else
                    {
                        // The mask is hidden while the contraption plays, and interaction 8 shows
                        // it again.
                        _hammerMask.Visible = false;
                        // The contraption is not waited on; interaction 6 gives it a delay of 1000
                        // after the bell.
                        _hammerContraption.Play();
                    }
                    break;

                case 6:
                    AudioManager.PlaySfx(_hammerBell, SfxVolume, false, false);
                    StateManager.WaitFor(Delay(1000));
                    break;

                case 7:
                    // Polls until the swing ends. The figure is then moved back to its resting
                    // point (600, 550) if it was left right of or above it.
                    if (_chloeHammer.IsPlaying)
                    {
                        // This case reruns until IsPlaying turns false.
                        StateManager.RepeatInteraction();
                    }
                    else if (_chloeHammer.Location.X > 600 || _chloeHammer.Location.Y < 450)
                    {
                        // The move home is not waited on, so interaction 8 can run while the
                        // figure slides back.
                        _chloeHammer.MoveTo(new Point(600, 550), 500, EaseType.None, 0);
                    }
                    break;

                case 8:
                    // The mask is shown again for the next swing, whether or not it was hidden.
                    _hammerMask.Visible = true;
                    // The same end test as the other games: turns used equal turns earned ends in
                    // State7.
                    StateManager.GoToState(_numTries == _masteredWords ? 7 : 51);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 51

        /// <summary>
        /// Releases the intro video, test background and target boxes. Only the bean bag game calls
        /// this.
        /// </summary>
        private void TestStateCleanup()
        {
            _introVideo.Dispose();
            _backgroundTestState.Dispose();
            // The boxes were last used in State6 and play no part in the bean bag game.
            foreach (var targetBox in _targetBoxes)
            {
                targetBox.Dispose();
            }
        }

        /// <summary>
        /// Reacts to one clip by name when it starts and then passes every event on to the base
        /// handler.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                // Highlights the Next button while the closing summary clip plays, so the child is
                // led to continue.
                case "instruct24":
                    NavBar.Highlight(NavBarButton.LetsGo);
                    break;
            }
            // The base handler runs for every clip, including instruct24.
            base.AudioManager_AudioStarted(sender, e);
        }

        /// <summary>
        /// The counterpart of AudioManager_AudioStarted: it removes the LetsGo highlight when the
        /// summary clip stops, then passes every event on to the base handler.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "instruct24":
                    NavBar.Unhighlight(NavBarButton.LetsGo);
                    break;
            }
            base.AudioManager_AudioStopped(sender, e);
        }
    }
}
