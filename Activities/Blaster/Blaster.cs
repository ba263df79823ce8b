/*
 * Runs a timed sight-word shooting game as a series of numbered states: setup, a ship choice, a
 * spoken review of each target word, a 90-second game loop, and a wrap-up that sorts words by hit
 * rate. The state manager calls each [State] method once per interaction number, and fields carry
 * objects between states, so later states depend on what earlier ones created. During play, timers
 * spawn word asteroids and ambient asteroids and repeat the target word, and the game timer ends
 * play. Asteroids come from fixed pools flagged through Vars["InUse"], and graphics that finish
 * falling or explode wait in _offscreenAsteroids until the loop interaction frees them. Correct
 * presses fly the ship to the asteroid and shoot it, shorten the fall time and, after seven in a
 * row, load a harder word set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Framework;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.Blaster
{
    [ActivitySequenceName("PracticeSightWords")]
    [Imagine.Interface.Attributes.ProductFeature(Product.All)]
    [ActivityVisibility(ReleaseLevel.Minor, ReleaseVisibility.ForProductionUse)]
    public class Blaster : Activity
    {
        /// <summary>
        /// State numbers used by the [State] attributes and by GoToState. Play moves from 1 to 6,
        /// except that the SkipIntro setting jumps from state 1 straight to the game loop.
        /// </summary>
        protected const int GameSetupStateIndex = 1;
        protected const int GameIntroStateIndex = 2;
        protected const int CopilotChoiceStateIndex = 3;
        protected const int SightWordReviewStateIndex = 4;
        protected const int GameLoopStateIndex = 5;
        protected const int WrapUpStateIndex = 6;

        /// <summary>
        /// Interaction number the game loop parks on. It lies far above the loop's startup
        /// interactions 0 to 2, and every other number falls to the default branch, which sends it
        /// back here.
        /// </summary>
        protected const int GameLoopInteractionIndex = 100;

        /// <summary>
        /// A word counts as mastered in the wrap-up when hits divided by shots is at least 0.8; for
        /// example, 4 hits of 5 shots passes.
        /// </summary>
        private const double PassingThreshold = 0.8;
        /// <summary>
        /// Ambient spawn delay in seconds. It is also the upper bound that UpdateAmbientSpawnTimer
        /// keeps the delay under, and it is multiplied by 1000 for the timer interval.
        /// </summary>
        private const double DefaultAmbientSpawnDelayInSeconds = 1.5;
        /// <summary>
        /// Starting interval of the word spawn timer, 2000 ms once multiplied by 1000; ChangeSpeed
        /// shifts it by one after each press.
        /// </summary>
        private const int TargetSpawnDelayMaximumInSeconds = 2;
        /// <summary>
        /// Length of play; the game timer is created with 90000 ms and ends the loop when it fires.
        /// </summary>
        private const int GameTimeInSeconds = 90;
        protected const int RepeatTargetWordDelayInSeconds = 5;
        /// <summary>
        /// Correct presses in a row that move the word set up one difficulty level; a wrong press
        /// resets the count.
        /// </summary>
        private const int ConsecutiveCorrectToAdvance = 7;
        /// <summary>
        /// Passed to the scrolling background's StartAnimation when the loop begins.
        /// </summary>
        private const int BackgroundAnimationMaxTime = 25000;
        /// <summary>
        /// Bounds in milliseconds for a word asteroid's fall. ChangeSpeed keeps
        /// _animationTimeInMillis between them, and the minimum is also the repeat interval of the
        /// target word timer.
        /// </summary>
        private const int AsteroidAnimationMinTime = 5000;
        private const int AsteroidAnimationMaxTime = 10000;
        /// <summary>
        /// Time for the chosen character's slide and the wait before the word review starts.
        /// ChangeSpeed also uses it as the 1000 ms step by which the fall time changes.
        /// </summary>
        private const int CopilotMoveTime = 1000;

        /// <summary>
        /// Draw layers for the frame, the score meter and the character choices, from back to
        /// front.
        /// </summary>
        private const int InterfaceZIndex = 20;
        private const int ScoreZIndex = 30;
        private const int CopilotZIndex = 40;

        /// <summary>
        /// Number of graphics made for each asteroid pool. When every graphic of a pool is in use,
        /// a spawn request for that pool gets nothing until cleanup frees one.
        /// </summary>
        private const int MediumAsteroidPoolSize = 20;
        private const int LargeAsteroidPoolSize = 20;
        private const int AmbientAsteroidPoolSize = 20;

        // The end Y location for Amethyst should be just beyond the bottom of the screen. The BlasterVars sprite is
        // 416 units high, is positioned at 111 (so location choice and other sprites are fully visible), and
        // represents the spot on the background window that will be visible on the screen in-game. 111 + 416 = 527.
        // So if the ship is at coordinates (0, 527), it will be just out of view on the game screen.
        private const double AmethystYEnd = 527;

        /// <summary>
        /// End Y values for the other ships, passed to Ship as ShipYLocationEnd, where the chosen
        /// ship is placed for the game loop.
        /// </summary>
        private const double AquaTigerYEnd = 518;

        private const double FireyTitanYEnd = 501;
        private const double LadyFireflyYEnd = 518;

        /// <summary>
        /// Spoken audio for each target word, keyed by the word. It is filled once, so a word that
        /// appeared twice among the targets would make Add throw.
        /// </summary>
        protected readonly Dictionary<string, IAudio> _targetAudios = new Dictionary<string, IAudio>();

        private IAudio _instruct1;
        private IAudio _instruct8;
        private IAudio _instruct15;
        private IAudio _click;
        private IAudio _letsgo;

        protected IAudio _instruct3;
        protected IAudio _instruct5;
        protected IAudio _instruct6;
        protected IAudio _instruct10;
        protected IAudio _instruct11;
        protected IAudio _instruct13;
        protected IAudio _instruct14;
        /// <summary>
        /// Supplies word lists per difficulty; Init creates it before any words are requested.
        /// </summary>
        protected BlasterDataProvider _dataProvider;
        /// <summary>
        /// Last result of _dataProvider.GetData, refilled on every change of difficulty.
        /// </summary>
        private List<WordAndDistractors> _wordAndDistractorsList;
        private WordDifficultyType _currentDifficultyLevel;
        private IAnimation _gameOverAnimation;
        /// <summary>
        /// Count of correct presses, which UpdateScore turns into the meter height.
        /// </summary>
        protected int _score;
        protected IRectangleSprite _scoreMeter;
        /// <summary>
        /// Correct presses since the last wrong press or level change.
        /// </summary>
        private int _consecutiveCorrect;
        /// <summary>
        /// True when a wrong press came after the last correct one, so UpdateNumCorrect is skipped
        /// for a target that needed a retry.
        /// </summary>
        private bool _lastClickWrong;
        /// <summary>
        /// Word the player must shoot now; GetRandomTargetWord always draws it from _targets.
        /// </summary>
        protected string _currentTarget;
        /// <summary>
        /// Clock for spawn timing, supplied through the constructor.
        /// </summary>
        private readonly IDateTime _dateTime;
        /// <summary>
        /// Index of the word being introduced in ReviewSightWords; the list below holds the texts
        /// shown there.
        /// </summary>
        protected int _targetWordIntroIndex;
        protected List<IText> _targetWordTexts;
        /// <summary>
        /// Correct asteroid the ship is flying toward. VehicleOnMoveCompleted shoots it when the
        /// move ends, so it has to be set before the ship moves.
        /// </summary>
        private IGraphic _targetAsteroid;

        /// <summary>
        /// Longest gap in milliseconds allowed between spawns of the current target before
        /// EnsureCorrectTargetGetsSeen forces one.
        /// </summary>
        protected double MaxTimeBeforeNextWord = 3000; // 3 seconds
        /// <summary>
        /// Maps each word of the current difficulty to its distractor words.
        /// </summary>
        protected readonly Dictionary<string, List<string>> _wordSets = new Dictionary<string, List<string>>();
        /// <summary>
        /// Words being practised, with their shot and hit counts. They are filled once from the
        /// first word set loaded and kept across changes of difficulty.
        /// </summary>
        protected readonly List<Target> _targets = new List<Target>();
        /// <summary>
        /// Word asteroids in play. CleanupOffscreenAsteroids removes them, and the game timer hides
        /// whatever remains.
        /// </summary>
        private readonly List<IGraphic> _words = new List<IGraphic>();
        /// <summary>
        /// Asteroids that finished falling or exploded, waiting for CleanupOffscreenAsteroids to
        /// return them to their pools.
        /// </summary>
        private readonly List<IGraphic> _offscreenAsteroids = new List<IGraphic>();

        private IActivityTimer _targetSpawnTimer;
        private IActivityTimer _ambientSpawnTimer;
        private IActivityTimer _gameTimeTimer;
        protected IActivityTimer _repeatTargetWordTimer;
        /// <summary>
        /// Current ambient spawn delay in seconds.
        /// </summary>
        private double _ambientDelayInSeconds = DefaultAmbientSpawnDelayInSeconds;
        /// <summary>
        /// When the current target last spawned or became the target.
        /// </summary>
        private DateTime _lastCorrectTargetSpawnTime = DateTime.Now;

        /// <summary>
        /// X and width of the last word asteroid spawned; SpawnWord reads them to keep the next one
        /// from overlapping it.
        /// </summary>
        private readonly AsteroidInfo _lastAsteroid = new AsteroidInfo();

        private ScrollingBackground _background;
        private IGraphic _interface;
        protected IGraphic _wordMasteryFrame;
        protected IGraphic _wordMasteryDivider;
        protected IGraphic _greenBackground;
        protected IGraphic _redBackground;
        private IGraphic _copilotSelectionFrame;
        private Dictionary<int, IGraphic> _copilotChoices;
        private IGraphic _chosenCopilot;

        private IGraphic _vehicleSelectionFrame;
        /// <summary>
        /// The four ships offered for choice, in the order InitializeVehicles creates them.
        /// </summary>
        private List<Ship> _vehicleChoices;
        private Ship _chosenVehicle;
        private IParticleSystem _rocketFlame;
        /// <summary>
        /// Pools of reusable asteroid graphics; Vars["InUse"] marks the ones in play.
        /// </summary>
        private readonly List<IGraphic> _mediumWordAsteroidPool = new List<IGraphic>();
        private readonly List<IGraphic> _largeWordAsteroidPool = new List<IGraphic>();
        private readonly List<IGraphic> _ambientAsteroidPool = new List<IGraphic>();
        /// <summary>
        /// Texts for words at or above PassingThreshold and below it, shown in the wrap-up frame.
        /// </summary>
        protected readonly List<IText> _masteredTargetWords = new List<IText>();
        protected readonly List<IText> _unmasteredTargetWords = new List<IText>();
        protected List<IText> _masteredTargetWords1 = new List<IText>();
        protected List<IText> _masteredTargetWords2 = new List<IText>();
        protected List<IText> _unmasteredTargetWords1 = new List<IText>();
        protected List<IText> _unmasteredTargetWords2 = new List<IText>();

        private IAudio _backgroundMusic;
        private IAudio _powerUpSfx;
        private IAudio _explosionSoundSmall;
        private IAudio _explosionSoundMedium;
        private IAudio _explosionSoundLarge;
        private IAudio _incorrectSfx;
        private IAudio _takeOff;

        /// <summary>
        /// One hidden laser graphic per laser location of the chosen ship, each a child of its
        /// rocket.
        /// </summary>
        private readonly List<IGraphic> _bullets = new List<IGraphic>();
        private IParticleSystem _explosion;

        /// <summary>
        /// Fall time for newly spawned word asteroids. It starts at the maximum, and ChangeSpeed
        /// moves it in 1000 ms steps.
        /// </summary>
        protected int _animationTimeInMillis = AsteroidAnimationMaxTime;

        /// <summary>
        /// Top-left corner shared by the ship selection frame and the wrap-up word frame.
        /// </summary>
        protected static readonly Point SelectionFrameLocation = new Point(83, 142);
        /// <summary>
        /// Horizontal centre for the review texts and the x position of the chosen ship; review
        /// words stack 50 units apart, starting from its Y.
        /// </summary>
        private static readonly Point TargetWordIntroLocation = new Point(400, 100);
        private static readonly Point[] CopilotRegPoints =
            {
                new Point(-20, -23), new Point(-20, -20), new Point(-23, -29), new Point(-23, -23), new Point(-26, -22),
                new Point(-25, -19), new Point(-22, -23), new Point(-23, -24), new Point(-23, -23), new Point(-27, -26)
            };

        private static readonly Point CopilotLocation = new Point(685, 225);
        /// <summary>
        /// Start points of the four ships on the selection frame.
        /// </summary>
        private static readonly Point AmethystLocation = new Point(226, 310);
        private static readonly Point AquaTigerLocation = new Point(334, 301);
        private static readonly Point FireyTitanLocation = new Point(451, 285);
        private static readonly Point LadyFireflyLocation = new Point(576, 300);

        /// <summary>
        /// Laser offsets relative to each ship's rocket. Their count sets how many bullets the ship
        /// fires.
        /// </summary>
        private static readonly Point AmethystLaser1Location = new Point(10, -9);
        private static readonly Point AquaTigerLaser1Location = new Point(3, -9);
        private static readonly Point AquaTigerLaser2Location = new Point(34, -9);
        private static readonly Point LadyFireflyLaser1Location = new Point(11, 25);
        private static readonly Point LadyFireflyLaser2Location = new Point(58, 25);
        private static readonly Point FireyTitanLaser1Location = new Point(48, -6);

        /// <summary>
        /// Read-only views of private state for subclasses.
        /// </summary>
        protected List<Ship> Test_VehicleChoices { get { return _vehicleChoices; } }
        protected Ship Test_ChosenVehicle { get { return _chosenVehicle; } }
        protected string Test_CurrentTarget { get { return _currentTarget; } }
        protected List<IGraphic> Test_Words { get { return _words; } }
        protected List<IGraphic> Test_Bullets { get { return _bullets; } }
        protected Dictionary<int, IGraphic> Test_CopilotChoices { get { return _copilotChoices; } }
        protected IGraphic Test_ChosenCopilot { get { return _chosenCopilot; } }
        protected int Test_ConsecutiveCorrectToAdvance { get { return ConsecutiveCorrectToAdvance; } }
        protected int Test_ConsecutiveCorrect { get { return _consecutiveCorrect; } }
        protected WordDifficultyType Test_CurrentDifficultyLevel { get { return _currentDifficultyLevel; } }
        protected IActivityTimer Test_TargetSpawnTimer { get { return _targetSpawnTimer; } }
        protected IRectangleSprite Test_ScoreMeter { get { return _scoreMeter; } }

        /// <summary>
        /// Keeps the injected clock, which the spawn timing reads for the current time.
        /// </summary>
        public Blaster(ActivityDependencies dependencies, IDateTime dateTime)
            : base(dependencies)
        {
            _dateTime = dateTime;
        }

        /// <summary>
        /// Loads the Easy word set, which also fills _targets. GameIntro and SetUpSkippedIntro read
        /// _targets, so this has to run first.
        /// </summary>
        protected override void Init()
        {
            _dataProvider = new BlasterDataProvider(DynamicDataProvider);
            GetWordsForDifficultyLevel(WordDifficultyType.Easy);
        }

        [State(GameSetupStateIndex)]
        public void GameSetupState()
        {
            // Interactions run in order: 1 and 4 do nothing, and any number past 5 is repeated.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Click sound that SetClickInstruction plays before the target word.
                    _click = InitializeAudio("Alex_click");
                    break;
                
                case 2:
                    // Creates the background, frame and music that PrepareInterface and the game
                    // loop use in later interactions.
                    InitializeInterface();
                    break;

                case 3:
                    PrepareInterface();
                    // The timers are created here but started only in the game loop's first
                    // interaction. The spawn and repeat timers get a true flag that the game timer
                    // lacks.
                    _gameTimeTimer = InitializeActivityTimer(GameTimeInSeconds * 1000, GameTimeTimerEventHandler);
                    CreateRepeatTargetWordTimer();
                    _targetSpawnTimer = InitializeActivityTimer(TargetSpawnDelayMaximumInSeconds * 1000, WordSpawnTimerEventHandler, true);
                    _ambientSpawnTimer = InitializeActivityTimer((int)(_ambientDelayInSeconds * 1000), AmbientObjectSpawnTimerEventHandler, true);
                    break;

                case 5:
                    // An activity setting of SkipIntro true jumps straight to the game loop, past
                    // ship choice and word review, with what they would have set up. bool.Parse
                    // throws on anything other than true or false.
                    if (bool.Parse(GetActivitySpecific("SkipIntro", "false")))
                    {
                        SetUpSkippedIntro();
                        StateManager.GoToState(GameLoopStateIndex);
                    }
                    else
                    {
                        StateManager.GoToState(GameIntroStateIndex);
                    }
                    break;

                case 1:
                case 4:
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(GameIntroStateIndex)]
        public void GameIntro()
        {
            int i;

            switch (StateManager.Interaction)
            {
                case 0:
                    // Loads narration, effects and one audio per target word, then builds the four
                    // ships; all of these must exist before the player can pick a ship.
                    InitializeIntroNarrationAudios();
                    _powerUpSfx = InitializeAudio("PowerUpSFX", AudioType.Sfx);
                    _incorrectSfx = InitializeAudio("PSW_IncorrectSfx", AudioType.Sfx);
                    _explosionSoundSmall = InitializeAudio("PSW_ExplosionSmall", AudioType.Sfx);
                    _explosionSoundMedium = InitializeAudio("PSW_ExplosionMedium", AudioType.Sfx);
                    _explosionSoundLarge = InitializeAudio("PSW_ExplosionLarge", AudioType.Sfx);

                    for (i = 0; i < _targets.Count; i++)
                    {
                        _targetAudios.Add(_targets[i].Word, InitializeAudio(_targets[i].Word));
                    }

                    InitializeVehicles();
                    break;
                case 1:
                    // Places the ships and wires their presses, then waits for the opening
                    // narration.
                    PrepareVehicles();
                    StateManager.WaitFor(AudioManager.Play(_instruct1));
                    break;
                case 2:
                    // Opens input for 15 seconds and plays the instruction. Later interactions
                    // repeat until VehicleChoicePress moves to CopilotChoiceStateIndex.
                    EnableUserInput(15000, false);
                    AudioManager.PlayInstruction(_instruct3);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(CopilotChoiceStateIndex)]
        public void PickCopilot()
        {
            int i;
            switch (StateManager.Interaction)
            {
                case 0:
                    // Hides the pause button while the ship choice animates away.
                    NavBar.DisableButton(NavBarButton.Pause, true);
                    NavBar.LegacyShow(false, true);

                    // Creates one hidden bullet per laser location, as a child of the chosen
                    // rocket so the bullets travel with it.
                    for (i = 0; i < _chosenVehicle.LaserLocations.Count; i++)
                    {
                        var b = InitializeGraphic(_chosenVehicle.LaserName, _chosenVehicle.Rocket);
                        b.Visible = false;
                        _bullets.Add(b);
                    }

                    // Slides each unchosen ship and the selection frame down to y 1000, off the
                    // screen, and waits only for the frame.
                    foreach (var vehicle in _vehicleChoices.Where(vehicle => vehicle != _chosenVehicle))
                    {
                        vehicle.Rocket.SlideTo(new Point(vehicle.Rocket.X, 1000), 750, 0);
                    }

                    StateManager.WaitFor(
                        _vehicleSelectionFrame.SlideTo(new Point(_vehicleSelectionFrame.X, 1000),
                            750));
                    break;

                case 1:
                    // Sets each bullet at its laser offset. Bullets and LaserLocations share
                    // indices, and FireAmmunition relies on that when it resets them.
                    for (i = 0; i < _chosenVehicle.LaserLocations.Count; i++)
                    {
                        _bullets[i].Location = _chosenVehicle.LaserLocations[i];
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

        [State(SightWordReviewStateIndex)]
        public void ReviewSightWords()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Waits as long as the character's slide before the narration starts.
                    StateManager.WaitFor(Delay(CopilotMoveTime));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_instruct5));
                    // Resets the review cursor; interactions 3 to 6 then loop once per target
                    // word.
                    _targetWordIntroIndex = 0;
                    _targetWordTexts = new List<IText>();
                    break;

                case 3:
                    var targetWord = InitializeText(_targets[_targetWordIntroIndex].Word, 40);
                    targetWord.SetColor(Colors.White);
                    targetWord.Width = 400;
                    targetWord.TextAlignment = TextAlignment.Center;
                    // Centres the 400-wide text on x 400 and places each word 50 units lower than
                    // the one before; the third word, index 2, lands at (200, 200).
                    targetWord.Location = new Point(TargetWordIntroLocation.X - (targetWord.Width / 2), TargetWordIntroLocation.Y + (50 * _targetWordIntroIndex));
                    targetWord.Visible = true;

                    _targetWordTexts.Add(targetWord);
                    break;

                case 4:
                    // Speaks the word while it is highlighted and waits for the audio to end.
                    var targetAudio = _targetAudios[_targets[_targetWordIntroIndex].Word];
                    StateManager.WaitFor(AudioManager.Play(targetAudio));
                    _targetWordTexts[_targetWordIntroIndex].Highlight();
                    break;

                case 5:
                    _targetWordTexts[_targetWordIntroIndex].Unhighlight();
                    // Half-second gap before the next word.
                    StateManager.WaitFor(Delay(500));
                    break;

                case 6:
                    // After the last word, execution falls through to interaction 7; otherwise it
                    // returns to interaction 3 to show the next word.
                    if (++_targetWordIntroIndex >= _targets.Count)
                    {
                        break;
                    }
                    else
                    {
                        StateManager.GoToInteraction(3);
                        break;
                    }

                case 7:
                    StateManager.WaitFor(AudioManager.Play(_instruct6));
                    break;

                case 8:
                    // Removes the review texts and everything left from the ship choice except the
                    // chosen rocket.
                    foreach (IText text in _targetWordTexts)
                    {
                        text.Visible = false;
                        text.Dispose();
                    }

                    foreach (Ship ship in _vehicleChoices)
                    {
                        if (ship == _chosenVehicle)
                        {
                            continue;
                        }

                        ship.Rocket.Dispose();
                    }

                    _vehicleSelectionFrame.Dispose();
                    // From here on, each completed move of the ship fires on _targetAsteroid. The
                    // pools are built now so PrepareAsteroids can set them up in the next
                    // interaction.
                    _chosenVehicle.Rocket.MoveCompleted += VehicleOnMoveCompleted;
                    InitializeAmbientAsteroidPool();
                    InitializeWordAsteroidPool();
                    break;

                case 9:
                    StateManager.WaitFor(AudioManager.Play(_instruct8));
                    // PrepareAsteroids gives each word asteroid the text child that SpawnWord
                    // writes into.
                    PrepareAsteroids();
                    break;

                case 10:

                    StateManager.GoToState(GameLoopStateIndex);
                    break;

                case 1:
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(GameLoopStateIndex)]
        public void GameLoopState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Loops the background music at half volume.
                    AudioManager.PlaySfx(_backgroundMusic, 0.5f, true, false);
                    _chosenVehicle.Rocket.ZIndex = 10;
                    // Attaches the flame to the rocket at its horizontal centre, three quarters of
                    // the way down, behind the ship; for a 60 by 80 rocket that is (30, 60).
                    _rocketFlame = InitializeParticleSystem("Torch(Green)", _chosenVehicle.Rocket);
                    _rocketFlame.Location = new Point(_chosenVehicle.Rocket.Width / 2,  _chosenVehicle.Rocket.Height * 3.0f / 4.0f);
                    _rocketFlame.ZIndex = -1;

                    _explosion = Factory.ParticleSystemFactory.Create("Explosion");

                    // Bullets sit one layer under the rocket, so they appear from beneath it.
                    foreach (IGraphic bullet in _bullets)
                    {
                        bullet.ZIndex = _chosenVehicle.Rocket.ZIndex - 1;
                    }

                    // The score meter starts as an 18-wide bar of zero height at y 563, and
                    // UpdateScore grows it upward.
                    _scoreMeter = Factory.RectangleFactory.Create();
                    _scoreMeter.Width = 18;
                    _scoreMeter.Height = 0;
                    _scoreMeter.Location = new Point(22, 563);
                    _scoreMeter.Visible = true;

                    _scoreMeter.SetColor(new Color(120, 255, 73));
                    _scoreMeter.ZIndex = ScoreZIndex;

                    // Passing the current value, null at this point, lets any word be chosen as
                    // the first target.
                    _currentTarget = GetRandomTargetWord(_currentTarget);
                    _targetSpawnTimer.Start();
                    _ambientSpawnTimer.Start();
                    _gameTimeTimer.Start();
                    break;

                case 1:
                    // Starts the scrolling background and opens input for 20 seconds.
                    _background.StartAnimation(BackgroundAnimationMaxTime);

                    EnableUserInput(20000, true);
                    break;

                case 2:
                    // Speaks the first target, makes it the replayable instruction, shows the
                    // pause button and starts the repeat timer before parking on the loop
                    // interaction.
                    AudioManager.Play(_targetAudios[_currentTarget]);
                    SetClickInstruction();
                    NavBar.EnableButton(NavBarButton.Pause);
                    NavBar.LegacyShow(false, false);
                    _repeatTargetWordTimer.Start();
                    StateManager.GoToInteraction(GameLoopInteractionIndex);
                    break;

                case GameLoopInteractionIndex:
                    // Runs each time the loop comes back here, so asteroids that finished falling
                    // or exploded return to their pools.
                    CleanupOffscreenAsteroids();
                    break;

                default:
                    // Any other interaction number is sent back to the loop interaction.
                    StateManager.GoToInteraction(GameLoopInteractionIndex);
                    break;
            }
        }

        [State(WrapUpStateIndex)]
        public void WrapUpState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Loads the closing audio, the game-over animation and the mastery frame
                    // parts, which the later interactions place and show.
                    InitializeWrapUpStateAudios();
                    _takeOff = InitializeAudio("TakeOffSFX", AudioType.Sfx);
                    _letsgo = InitializeAudio("PSW_letsgo_alex");
                    // Flashes the VPC button while the closing line plays.
                    _letsgo.Started += (sender, args) => NavBar.StartFlashing(NavBarButton.VPC);
                    _letsgo.Stopped += (sender, args) => NavBar.StopFlashing(NavBarButton.VPC);

                    _gameOverAnimation = InitializeAnimation("AsteroidGameOver");
                    _wordMasteryFrame = InitializeGraphic("B_secondary_frame");
                    _wordMasteryDivider = InitializeGraphic("B_secondary_frame_divider", _wordMasteryFrame);
                    _greenBackground = InitializeGraphic("B_secondary_frame_green", _wordMasteryFrame);
                    _redBackground = InitializeGraphic("B_secondary_frame_red", _wordMasteryFrame);

                    InitializePrintingAudios();
                    break;

                case 1:
                    var wrapUpInstructionNumber = RandomFactory.Next(10, 11);

                    switch (wrapUpInstructionNumber)
                    {
                        case 10:
                            StateManager.WaitFor(AudioManager.Play(_instruct10));
                            break;

                        case 11:
                            StateManager.WaitFor(AudioManager.Play(_instruct11));
                            break;
                    }

                    break;

                case 2:
                    // Relights the flame and flies the ship straight up to y -300 over three
                    // seconds while the take-off sound plays.
                    _rocketFlame.Play();
                    _chosenVehicle.Rocket.MoveTo(new Point(_chosenVehicle.Rocket.Location.X, -300), 3000, EaseType.Linear);
                    // Swaps the move handler, so the ship's arrival disposes it instead of firing
                    // on an asteroid.
                    _chosenVehicle.Rocket.MoveCompleted -= VehicleOnMoveCompleted;
                    _chosenVehicle.Rocket.MoveCompleted += VehicleEndGameOnMoveCompleted;
                    StateManager.WaitFor(AudioManager.PlaySfx(_takeOff, 0.5f, false, false));
                    break;

                case 3:
                    // Places the mastery frame where the ship frame was; the divider and the green
                    // and red backgrounds are children of the frame, placed by offsets within it.
                    _wordMasteryFrame.Location = SelectionFrameLocation;
                    _wordMasteryDivider.Location = new Point(14, 150);
                    _greenBackground.Location = new Point(18, 19);
                    _redBackground.Location =  new Point(18, 163);
                    break;

                case 4:
                    foreach (var target in _targets)
                    {
                        // Hit rate for each word. ShotsAtWord counts every press made while the
                        // word was the target, so wrong presses lower it. With no shots, the
                        // double division gives NaN, which fails the comparison and lists the word
                        // as unmastered; 4 hits of 5 shots gives 0.8, which passes.
                        double percentGoodHits = (double)target.HitsOnWord / (double)target.ShotsAtWord;
                        LoggingManager.InfoFormat(@"Shots taken on '{0}': {1}", target.Word, target.ShotsAtWord);

                        LoggingManager.InfoFormat(@"Percent correct on '{0}': {1:P1}", target.Word, percentGoodHits);

                        if (percentGoodHits >= PassingThreshold)
                            _masteredTargetWords.Add(InitializeText(target.Word, _wordMasteryFrame));
                        else
                            _unmasteredTargetWords.Add(InitializeText(target.Word, _wordMasteryFrame));
                    }

                    break;
                case 5:
                    // Mastered words are drawn white at size 35, and the first word's height is
                    // used to centre a single line.
                    foreach (IText text in _masteredTargetWords)
                    {
                        text.SetColor(Colors.White);
                        text.FontSize = 35;                        
                    }

                    if (_masteredTargetWords.Count > 0)
                    {
                        StateManager.WaitFor(AudioManager.Play(_instruct13));
                        // Lines start 10 units inside the green background, or a single line is
                        // centred in it when there are three words or fewer.
                        LayoutWords(_masteredTargetWords.Cast<ISprite>().ToList(), _masteredTargetWords1.Cast<ISprite>().ToList(), _masteredTargetWords2.Cast<ISprite>().ToList(), _greenBackground.Location.Y + 10, _greenBackground.Y + (_greenBackground.Height/2) - (_masteredTargetWords[0].Height/2));
                    }

                    break;
                case 6:
                    // Unmastered words are drawn white at size 40 and laid out in the red
                    // background the same way.
                    foreach (IText text in _unmasteredTargetWords)
                    {
                        text.SetColor(Colors.White);
                        text.FontSize = 40;
                    }

                    if (_unmasteredTargetWords.Count > 0)
                    {
                        StateManager.WaitFor(AudioManager.Play(_instruct14));
                        LayoutWords(_unmasteredTargetWords.Cast<ISprite>().ToList(), _unmasteredTargetWords1.Cast<ISprite>().ToList(), _unmasteredTargetWords2.Cast<ISprite>().ToList(), _redBackground.Location.Y + 10, _redBackground.Y + (_redBackground.Height/2) - (_unmasteredTargetWords[0].Height/2));
                    }
                    break;

                case 7:
                    // Shows the looping game-over animation at a fixed point.
                    _gameOverAnimation.Location = new Point(288, 53);
                    _gameOverAnimation.Play(true);
                    break;

                case 8:
                    // The print step runs only when printing is enabled; otherwise it is passed
                    // over.
                    if (IsPrintingEnabled)
                    {
                        NavBar.EnableButton(NavBarButton.Print, false);
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct15));
                        NavBar.LegacyShow(false, false);
                    }

                    break;

                case 9:
                    // Enables the VPC button and waits for the closing line.
                    NavBar.EnableButton(NavBarButton.VPC, false);
                    NavBar.LegacyShow(false, false);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsgo));
                    break;

                case 10:
                    // Starts a 15-second time-out and opens input again.
                    TimeOutManager.Start(15000);
                    UserInput.Enable();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Places word sprites evenly across the mastery frame's width. Three words or fewer go on
        /// one line at halfwayPoint; otherwise the first three go on a line at yIndex and the rest
        /// on a line below it. For five words, the first pass lays out words 0 to 2 at yIndex, and
        /// the second moves down by the first word's height plus 15 and lays out words 3 and 4.
        /// Throws ArgumentNullException if either list argument is null.
        /// </summary>
        protected void LayoutWords(List<ISprite> words, List<ISprite> wordList1, List<ISprite> wordList2, double yIndex, double halfwayPoint)
        {
            if (wordList1 == null)
                throw new ArgumentNullException("wordList1");

            if (wordList2 == null)
                throw new ArgumentNullException("wordList2");

            int wordsRemaining = words.Count;
            int startIndex = 0;
            if (wordsRemaining > 3)
            {
                for (int j = 1; wordsRemaining > 0 && j < 3; ++j)
                {
                    if (wordsRemaining > 3)
                    {
                        // Break words up over multiple lines as needed
                        wordList1 = words.GetRange(startIndex, 3);
                        startIndex = startIndex + 3;
                        wordsRemaining = wordsRemaining - 3;
                        wordList1.EvenlyDistribute(new Point(0, yIndex), new Point(_wordMasteryFrame.Width, yIndex));
                    }
                    else
                    {
                        yIndex = yIndex + words[0].Height + 15;
                        wordList2 = words.GetRange(startIndex, wordsRemaining);
                        wordsRemaining = 0;
                        wordList2.EvenlyDistribute(new Point(0, yIndex), new Point(_wordMasteryFrame.Width, yIndex));
                    }
                }
            }
            else
            {
                // All words fit on one line
                yIndex = halfwayPoint;
                wordList2 = words.GetRange(startIndex, wordsRemaining);
                wordList2.EvenlyDistribute(new Point(0, yIndex), new Point(_wordMasteryFrame.Width, yIndex));
            }
        }

        /// <summary>
        /// Runs when the ship ends a move toward an asteroid: it puts out the flame and shoots the
        /// stored target.
        /// </summary>
        private void VehicleOnMoveCompleted(object sender, EventArgs eventArgs)
        {
            _rocketFlame.Stop();
            ShootAsteroid(_targetAsteroid);
        }

        /// <summary>
        /// Runs when the closing flight ends, releasing the flame and the ship and stopping the
        /// take-off sound.
        /// </summary>
        private void VehicleEndGameOnMoveCompleted(object sender, EventArgs eventArgs)
        {
            _rocketFlame.Stop();
            _rocketFlame.Dispose();
            _chosenVehicle.Rocket.Dispose();
            _takeOff.Stop();
        }

        /// <summary>
        /// Each spawn tick picks the target or a distractor. Picking the target resets the gap
        /// clock before EnsureCorrectTargetGetsSeen checks it, so that word spawns normally.
        /// </summary>
        private void WordSpawnTimerEventHandler(object sender, ActivityTimerEventArgs args)
        {
            var word = GetCurrentTargetOrDistractorForTarget();

            if (word == _currentTarget)
            {
                _lastCorrectTargetSpawnTime = _dateTime.Now;
            }

            EnsureCorrectTargetGetsSeen(word);
        }

        /// <summary>
        /// Nudges the ambient delay, then spawns a random number of small asteroids: at least one,
        /// and bounded by how many small asteroid graphics the media set holds, capped at 3. Each
        /// falls for a random time from 2000 ms up to AsteroidAnimationMaxTime.
        /// </summary>
        private void AmbientObjectSpawnTimerEventHandler(object sender, ActivityTimerEventArgs args)
        {
            UpdateAmbientSpawnTimer(RandomFactory.Next(-500, 500));

            var count = MediaSet.Graphics.Count(graphicRecord => graphicRecord.Key.Contains(@"B_Asteroid_Small_"));
            if (count > 3)
            {
                count = 3;
            }

            int numberToSpawn = RandomFactory.Next(1, count);
            for (int i = 0; i < numberToSpawn; i++)
            {
                SpawnAmbientAsteroid(RandomFactory.Next(2000, AsteroidAnimationMaxTime));
            }
        }

        /// <summary>
        /// Speaks the current target again on each tick of the repeat timer.
        /// </summary>
        protected void RepeatTargetWordTimerEventHandler(object sender, ActivityTimerEventArgs activityTimerEventArgs)
        {
            AudioManager.Play(_targetAudios[_currentTarget]);
        }

        /// <summary>
        /// Ends play once GameTimeInSeconds has passed. Input is cut, all four timers are stopped
        /// and disposed so none fires again, and each word asteroid still in _words is hidden,
        /// frozen and given an explosion sound for its size.
        /// </summary>
        private void GameTimeTimerEventHandler(object sender, ActivityTimerEventArgs activityTimerEventArgs)
        {
            UserInput.Disable();

            _targetSpawnTimer.Stop();
            _targetSpawnTimer.Dispose();

            _repeatTargetWordTimer.Stop();
            _repeatTargetWordTimer.Dispose();

            _gameTimeTimer.Stop();
            _gameTimeTimer.Dispose();

            _ambientSpawnTimer.Stop();
            _ambientSpawnTimer.Dispose();

            // Bring the vehicle to a level flying position
            _chosenVehicle.Rocket.RotateTo(0, 500);

            foreach (var word in _words)
            {
                word.Visible = false;
                word.StopMovement();
                PlayExplosionSound((AsteroidSizeType)word.Vars[@"Size"]);
            }

            // Disables the ship so it takes no more presses before the wrap-up state runs.
            _chosenVehicle.Rocket.Disable();

            StateManager.GoToState(WrapUpStateIndex);
        }

        private void VehicleChoicePress(object sender, PressEventArgs e)
        {
            AudioManager.InterruptAudio();

            // Single throws unless exactly one ship owns the pressed graphic. The handler is
            // removed from every ship so no ship can be chosen again.
            var vehicle = _vehicleChoices.Single(ship => ship.Rocket == sender);
            _chosenVehicle = vehicle;
            foreach (var choice in _vehicleChoices)
            {
                choice.Rocket.Pressed -= VehicleChoicePress;
            }

            // Slides the chosen ship to the x of TargetWordIntroLocation and its own end Y.
            _chosenVehicle.Rocket.SlideTo(new Point(TargetWordIntroLocation.X, _chosenVehicle.ShipYLocationEnd), 750);
            StateManager.GoToState(CopilotChoiceStateIndex);
        }

        private void CopilotChoicePress(object sender, PressEventArgs pressEventArgs)
        {
            AudioManager.InterruptAudio();

            var copilot = _copilotChoices.Values.Single(copilotCreature => copilotCreature == sender);
            _chosenCopilot = copilot;
            _chosenCopilot.Pressed -= CopilotChoicePress;
            _chosenCopilot.Disable();

            _chosenCopilot.SlideTo(CopilotLocation, CopilotMoveTime);
            DisableUserInput();
            StateManager.GoToState(SightWordReviewStateIndex);
        }

        /// <summary>
        /// Runs when an asteroid's fall ends; it queues the asteroid for cleanup instead of freeing
        /// it here.
        /// </summary>
        private void AsteroidMoveCompleted(object sender, EventArgs e)
        {
            var word = (IGraphic)sender;
            _offscreenAsteroids.Add(word);
        }

        /// <summary>
        /// The repeat timer fires every AsteroidAnimationMinTime, 5000 ms; subclasses can override
        /// how it is created.
        /// </summary>
        protected virtual void CreateRepeatTargetWordTimer()
        {
            _repeatTargetWordTimer = InitializeActivityTimer(AsteroidAnimationMinTime, RepeatTargetWordTimerEventHandler, true);
        }

        /// <summary>
        /// Handles a press on a word asteroid. Grayed asteroids, left by wrong presses, are
        /// ignored, and any other asteroid is disabled at once so it cannot be pressed twice. Each
        /// press counts as a shot at the current target, whatever word the asteroid carried.
        /// </summary>
        protected virtual void AsteroidPressed(object sender, PressEventArgs e)
        {
            var asteroid = sender as IGraphic;
            if (asteroid.IsGrayed)
            {
                return;
            }

            asteroid.Disable();

            var targetWordInPlay = _targets.Single(t => t.Word == _currentTarget);
            targetWordInPlay.ShotsAtWord++;

            var word = ((IText)asteroid.Children[0]).GetText();
            if (word == _currentTarget)
            {
                // A correct press shortens the fall time. _targetAsteroid is stored before the
                // ship moves because VehicleOnMoveCompleted reads it when the ship arrives.
                ChangeSpeed(5);
                _targetAsteroid = asteroid;
                MoveShipAndFireOnAsteroid(asteroid);
               
                UpdateNumPossible(_currentTarget);
                // The word counts as correct for reporting only when no wrong press came since the
                // last correct one.
                if (!_lastClickWrong)
                {
                    UpdateNumCorrect(_currentTarget);
                }

                _lastClickWrong = false;

                targetWordInPlay.HitsOnWord++;
                _consecutiveCorrect++;
                // Seven in a row raise the difficulty, reset the count and change the background
                // colour. At Hard, the count keeps rising and nothing else changes.
                if (_consecutiveCorrect >= ConsecutiveCorrectToAdvance && _currentDifficultyLevel != WordDifficultyType.Hard)
                {
                    _consecutiveCorrect = 0;
                    AudioManager.PlaySfx(_powerUpSfx, 0.75f, false, false);
                    _currentDifficultyLevel = GetNextDifficultyLevel(_currentDifficultyLevel);
                    GetWordsForDifficultyLevel(_currentDifficultyLevel);
                    SetBackground(_currentDifficultyLevel);
                }

                // A new target, different from the last, is chosen and spoken; its gap clock
                // restarts and the score rises.
                _currentTarget = GetRandomTargetWord(_currentTarget);
                _lastCorrectTargetSpawnTime = _dateTime.Now;
                PlayNextTargetAudio();
                SetClickInstruction();
                IncreaseScore();
            }
            else
            {
                // A wrong press lengthens the fall, breaks the streak and grays the asteroid,
                // which stays disabled until cleanup ungrays it.
                _lastClickWrong = true;
                ChangeSpeed(-5);
                _consecutiveCorrect = 0;
                AudioManager.PlaySfx(_incorrectSfx, 0.5f, false, false);
                asteroid.Gray();
            }
        }

        /// <summary>
        /// Speaks the new target and restarts the repeat timer, so the next repeat comes a full
        /// interval later.
        /// </summary>
        protected virtual void PlayNextTargetAudio()
        {
            AudioManager.Play(_targetAudios[_currentTarget]);
            _repeatTargetWordTimer.Restart();
        }

        /// <summary>
        /// Narration for the intro and review, loaded in GameIntro; subclasses can swap it.
        /// </summary>
        protected virtual void InitializeIntroNarrationAudios()
        {
            _instruct1 = InitializeAudio("PSW_1_alex", AudioType.Voice);
            _instruct3 = InitializeAudio("PSW_3_alex", AudioType.Voice);
            _instruct5 = InitializeAudio("PSW_5_alex", AudioType.Voice);
            _instruct6 = InitializeAudio("PSW_6_alex", AudioType.Voice);
            _instruct8 = InitializeAudio("PSW_8_alex", AudioType.Voice);
        }

        protected virtual void InitializeWrapUpStateAudios()
        {
            _instruct10 = InitializeAudio("PSW_10_alex");
            _instruct11 = InitializeAudio("PSW_11_alex");
            _instruct13 = InitializeAudio("PSW_13_alex");
            _instruct14 = InitializeAudio("PSW_14_alex");
        }

        protected virtual void InitializePrintingAudios()
        {
            _instruct15 = InitializeAudio("PSW_15_alex");
            _instruct15.Started += (sender, args) => NavBar.StartFlashing(NavBarButton.Print);
            _instruct15.Stopped += (sender, args) => NavBar.StopFlashing(NavBarButton.Print);
        }

        /// <summary>
        /// Sets the replayed instruction to the click sound followed by the current target; it is
        /// called whenever the target changes.
        /// </summary>
        protected virtual void SetClickInstruction()
        {
            AudioManager.SetLastInstruction(new AudioSequence(new IAudio[]
            {
                _click,
                _targetAudios[_currentTarget]
            }));
        }

        /// <summary>
        /// Reporting hooks for subclasses, empty here. AsteroidPressed calls UpdateNumPossible on
        /// each correct press and UpdateNumCorrect only for hits made without a wrong press in
        /// between.
        /// </summary>
        protected virtual void UpdateNumPossible(string targetWord) { }

        protected virtual void UpdateNumCorrect(string targetWord) { }

        /// <summary>
        /// Fires only when every bullet is hidden, so one volley ends before another starts. Each
        /// bullet shoots to y -50 in 100 ms, then returns to its laser offset and hides.
        /// </summary>
        private void FireAmmunition()
        {
            if (_bullets.TrueForAll(x => !x.Visible))
            {
                AudioManager.PlaySfx(_chosenVehicle.LaserAudio, 0.5f, false, false);

                for (int i = 0; i < _bullets.Count; i++)
                {
                    _bullets[i].Visible = true;
                    _bullets[i].MoveTo(new Point(_bullets[i].Location.X, -50), 100, 0);

                    // Can't use a predictable index. Need to capture the index we're working with.
                    int tempIndex = i;

                    _bullets[i].MoveCompleted += (o, args) =>
                    {
                        _bullets[tempIndex].Location = _chosenVehicle.LaserLocations[tempIndex];
                        _bullets[tempIndex].Visible = false;
                    };
                }
            }
        }

        /// <summary>
        /// Turns the ship to the asteroid's centre, fires, and explodes the asteroid at once; the
        /// explosion does not wait for the bullets.
        /// </summary>
        private void ShootAsteroid(IGraphic target)
        {
            var asteroidCenterPoint = new Point(target.Location.X + (target.Width / 2),
                target.Location.Y + (target.Height / 2));
            RotateShipToFaceTarget(asteroidCenterPoint);
            FireAmmunition();
            ExplodeTarget(target);
        }

        /// <summary>
        /// Turns the ship toward the asteroid's centre. If the ship is within 30 units of the
        /// asteroid's top-left corner, it fires at once. Otherwise it lights the flame and flies
        /// for 500 ms to a point 15 units outside the corner nearest the ship, and
        /// VehicleOnMoveCompleted fires when it arrives.
        /// </summary>
        private void MoveShipAndFireOnAsteroid(IGraphic target)
        {
            var targetLocation = target.Location;
            RotateShipToFaceTarget(new Point(targetLocation.X + (target.Width / 2), targetLocation.Y + (target.Height / 2)));

            var currentVehiclePosition = _chosenVehicle.Rocket.Location;
            var distanceBetweenAsteroidAndVehicle = currentVehiclePosition.DistanceFrom(targetLocation);
            if (distanceBetweenAsteroidAndVehicle > 30)
            {
                _rocketFlame.Play();

                const int timeForRocketToMoveInMillis = 500;
                // The bottom corners are pushed further down by how far the asteroid falls during
                // the 500 ms flight.
                var incrementDistance = MovementDistanceForAsteroids(timeForRocketToMoveInMillis);

                var quadLeft = new Point(targetLocation.X, targetLocation.Y + target.Height / 2);
                var quadRight = new Point(targetLocation.X + target.Width, targetLocation.Y + (target.Height / 2));
                var quadTop = new Point(targetLocation.X + (target.Width / 2), targetLocation.Y);
                var quadBottom = new Point(targetLocation.X + (target.Width / 2), targetLocation.Y + target.Height);
                var distanceFromLeft = _chosenVehicle.Rocket.Location.DistanceFrom(quadLeft);
                var distanceFromRight = _chosenVehicle.Rocket.Location.DistanceFrom(quadRight);
                var distanceFromTop = _chosenVehicle.Rocket.Location.DistanceFrom(quadTop);
                var distanceFromBottom = _chosenVehicle.Rocket.Location.DistanceFrom(quadBottom);
                // Left or right is chosen by whichever side midpoint is closer, and top or bottom
                // the same way. For a ship at (400, 500) and a 100 by 100 asteroid at (300, 200),
                // the left midpoint is about 269 away and the right 250, so Right is chosen; the
                // top is about 304 away and the bottom 206, so Bottom is chosen. With 10000 ms
                // falls the destination is (415, 345).
                var side = distanceFromLeft < distanceFromRight ? Side.Left : Side.Right;
                side |= distanceFromTop < distanceFromBottom ? Side.Top : Side.Bottom;
                var left = targetLocation.X - 15;
                var right = targetLocation.X + target.Width + 15;
                var top = targetLocation.Y - 15;
                var bottom = targetLocation.Y + target.Height + 15 + incrementDistance;

                Point destination;
                switch (side)
                {
                    case Side.Left | Side.Top:
                        destination = new Point(left, top);
                        break;
                    case Side.Left | Side.Bottom:
                        destination = new Point(left, bottom);
                        break;
                    case Side.Right | Side.Top:
                        destination = new Point(right, top);
                        break;
                    case Side.Right | Side.Bottom:
                        destination = new Point(right, bottom);
                        break;
                    default:
                        throw new NotSupportedException("Must have two sides specified");
                }

                _chosenVehicle.Rocket.MoveTo(destination, timeForRocketToMoveInMillis);
            }
            else
            {
                ShootAsteroid(target);
            }
        }

        /// <summary>
        /// Distance an asteroid covers in the given time, at 600 units per full fall of
        /// _animationTimeInMillis: 500 ms of a 10000 ms fall gives 30, and of a 5000 ms fall gives
        /// 60.
        /// </summary>
        private double MovementDistanceForAsteroids(int time)
        {
            var timePercent = time / (double)_animationTimeInMillis;
            return 600 * timePercent;
        }

        /// <summary>
        /// Draws targets until one differs from lastTargetWord; with null, any word is accepted on
        /// the first draw.
        /// </summary>
        private string GetRandomTargetWord(string lastTargetWord = null)
        {
            var result = lastTargetWord;

            while (result == lastTargetWord )
            {
                result = _targets[RandomFactory.Next(0, _targets.Count)].Word;
            }
            
            return result;
        }

        /// <summary>
        /// If the current target has not spawned for MaxTimeBeforeNextWord ms, it spawns instead of
        /// the chosen word. The clock restarts only if that spawn succeeded, so a full pool means
        /// another try on the next tick. Otherwise the chosen word spawns. Start x is random
        /// between 50 and 515, and start y is -100, above the view.
        /// </summary>
        protected virtual void EnsureCorrectTargetGetsSeen(string word)
        {
            var timeSinceCorrectWordSpawn = (_dateTime.Now - _lastCorrectTargetSpawnTime).TotalMilliseconds;
            if (timeSinceCorrectWordSpawn >= MaxTimeBeforeNextWord)
            {
                var spawnedCurrentTarget = SpawnWord(_currentTarget, new Point(RandomFactory.Next(50, 515), -100), _animationTimeInMillis);
                if (spawnedCurrentTarget)
                {
                    _lastCorrectTargetSpawnTime = _dateTime.Now;
                }
            }
            else
            {
                SpawnWord(word, new Point(RandomFactory.Next(50, 515), -100), _animationTimeInMillis);
            }
        }

        /// <summary>
        /// Index 0 returns the target itself, and any other index k returns distractor k - 1; with
        /// three distractors, index 2 gives the second one. The target is therefore one of count +
        /// 1 equally weighted outcomes.
        /// </summary>
        protected virtual string GetCurrentTargetOrDistractorForTarget()
        {
            string result;
            var count = _wordSets[_currentTarget].Count;

            var index = RandomFactory.Next(0, count + 1);
            switch (index)
            {
                case 0:
                    result = _currentTarget;
                    break;
                default:
                    result = _wordSets[_currentTarget][index - 1];
                    break;
            }
            return result;
        }

        private ScrollingBackground InitializeBackground(string scrollingBackgroundName, string staticBackgroundName = null)
        {
            var scrollingBackground = new ScrollingBackground(this, scrollingBackgroundName, staticBackgroundName);

            return scrollingBackground;
        }

        /// <summary>
        /// Creates the starry scrolling background over a gray static layer, the interface frame
        /// and the loop music; subclasses can override this.
        /// </summary>
        protected virtual void InitializeInterface()
        {
            _background = InitializeBackground(@"stars", @"B_space_background_gray");
            _interface = InitializeGraphic(@"interface_frame");
            _backgroundMusic = InitializeAudio("PSW_AstroidBackgroundMusic", AudioType.Sfx);
        }

        /// <summary>
        /// Shows the background in the Easy colour, and shows the frame at the origin above the
        /// game objects.
        /// </summary>
        private void PrepareInterface()
        {
            _background.SetStaticBackgroundColor(Colors.Aqua);
            _background.Visible = true;
            _interface.Visible = true;
            _interface.Location = new Point(0, 0);
            _interface.ZIndex = InterfaceZIndex;
        }

        /// <summary>
        /// Builds the selection frame and four ships, each with a start point, an end Y, a laser
        /// graphic name, laser offsets and a laser sound. Index 0, Amethyst, is the ship
        /// SetUpSkippedIntro picks.
        /// </summary>
        private void InitializeVehicles()
        {
            _vehicleSelectionFrame = InitializeGraphic("B_secondary_frame");

            _vehicleChoices = new List<Ship>
            {
                new Ship(InitializeGraphic("Amethyst"), AmethystLocation, AmethystYEnd,
                    "Amethyst_blast",
                    new List<Point> {AmethystLaser1Location},
                    InitializeAudio("PSW_LaserStandard", AudioType.Sfx)),

                new Ship(InitializeGraphic("AquaTiger"), AquaTigerLocation, AquaTigerYEnd, "AquaTiger_blast", 
                    new List<Point> { AquaTigerLaser1Location, AquaTigerLaser2Location }, 
                    InitializeAudio("PSW_LaserCrackle", AudioType.Sfx)),

                new Ship(InitializeGraphic("FireyTitan"), FireyTitanLocation, FireyTitanYEnd,
                    "FireyTitan_blast", 
                    new List<Point> { FireyTitanLaser1Location }, 
                    InitializeAudio("PSW_LaserModulated", AudioType.Sfx)),

                new Ship(InitializeGraphic("LadyFirefly"), LadyFireflyLocation, LadyFireflyYEnd,
                    "LadyFirefly_blast",
                    new List<Point> { LadyFireflyLaser1Location, LadyFireflyLaser2Location }, 
                    InitializeAudio("PSW_LaserRapid", AudioType.Sfx))
            };
        }

        /// <summary>
        /// Places each ship at its start point, centres its pivot for later rotation, stores its
        /// index and enables presses, which go to VehicleChoicePress.
        /// </summary>
        protected void PrepareVehicles()
        {
            _vehicleSelectionFrame.Location = SelectionFrameLocation;

            for (int i = 0; i < _vehicleChoices.Count; i++)
            {
                _vehicleChoices[i].Rocket.Location = _vehicleChoices[i].ShipLocationStart;

                _vehicleChoices[i].Rocket.RegPoint = new Point(_vehicleChoices[i].Rocket.Width / 2, _vehicleChoices[i].Rocket.Height / 2);
                _vehicleChoices[i].Rocket.Pressed += VehicleChoicePress;
                _vehicleChoices[i].Rocket.Vars["index"] = i;

                _vehicleChoices[i].Rocket.Enable();
            }
        }

        /// <summary>
        /// Sets up what the skipped intro and word review leave for the game loop: their sounds and
        /// target word audios, the first ship as the chosen one with its lasers, and the asteroids.
        /// </summary>
        protected void SetUpSkippedIntro()
        {
            _powerUpSfx = InitializeAudio("PowerUpSFX", AudioType.Sfx);
            _incorrectSfx = InitializeAudio("PSW_IncorrectSfx", AudioType.Sfx);
            _explosionSoundSmall = InitializeAudio("PSW_ExplosionSmall", AudioType.Sfx);
            _explosionSoundMedium = InitializeAudio("PSW_ExplosionMedium", AudioType.Sfx);
            _explosionSoundLarge = InitializeAudio("PSW_ExplosionLarge", AudioType.Sfx);
            foreach (var target in _targets)
            {
                _targetAudios.Add(target.Word, InitializeAudio(target.Word));
            }

            InitializeVehicles();
            _chosenVehicle = _vehicleChoices[0];
            foreach (var ship in _vehicleChoices.Where(ship => ship != _chosenVehicle))
            {
                ship.Rocket.Dispose();
            }
            _vehicleSelectionFrame.Dispose();
            // Centres the pivot and places the ship as VehicleChoicePress would; the bullets are
            // then created already at their laser offsets, as PickCopilot would leave them.
            _chosenVehicle.Rocket.RegPoint = new Point(_chosenVehicle.Rocket.Width / 2, _chosenVehicle.Rocket.Height / 2);
            _chosenVehicle.Rocket.Location = new Point(TargetWordIntroLocation.X, _chosenVehicle.ShipYLocationEnd);
            _chosenVehicle.Rocket.MoveCompleted += VehicleOnMoveCompleted;
            foreach (var laserLocation in _chosenVehicle.LaserLocations)
            {
                var b = InitializeGraphic(_chosenVehicle.LaserName, _chosenVehicle.Rocket);
                b.Visible = false;
                b.Location = laserLocation;
                _bullets.Add(b);
            }

            InitializeAmbientAsteroidPool();
            InitializeWordAsteroidPool();
            PrepareAsteroids();
        }

        private void InitializeCopilots()
        {
            _copilotSelectionFrame = InitializeGraphic("B_secondary_frame");
            var copilotCount = MediaSet.Graphics.Count(graphicRecord => graphicRecord.Key.Contains(@"B_copilot_"));
            _copilotChoices = new Dictionary<int, IGraphic>();
            for (int i = 1; i < copilotCount + 1; i++)
            {
                var frame = InitializeGraphic("B_copilotFrame");
                var copilot = InitializeGraphic(string.Format("B_copilot_{0}", i), frame);

                copilot.RegPoint = CopilotRegPoints[i - 1];

                _copilotChoices[i] = frame;
            }
        }

        private void PrepareCopilots()
        {
            _copilotSelectionFrame.Location = SelectionFrameLocation;

            var firstCopilot = RandomFactory.Next(1, _copilotChoices.Count);
            int secondCopilot;
            do
            {
                secondCopilot = RandomFactory.Next(1, _copilotChoices.Count);
            }
            while (secondCopilot == firstCopilot);

            _copilotChoices[firstCopilot].Dispose();
            _copilotChoices.Remove(firstCopilot);

            _copilotChoices[secondCopilot].Dispose();
            _copilotChoices.Remove(secondCopilot);

            var copilotList = _copilotChoices.Values.ToList();

            var heightDisplacement = 0.0;
            for (int i = 0; i < copilotList.Count; i++)
            {
                if (i != 0 && i % 4 == 0)
                {
                    heightDisplacement += copilotList[0].Height + 15; // Distance between copilots
                }
                var widthDisplacement = (copilotList[0].Width * (i % 4)) + 15 * (i % 4);
                copilotList[i].Location = new Point(SelectionFrameLocation.X + 55 + widthDisplacement, SelectionFrameLocation.Y + heightDisplacement + 55);
                copilotList[i].ZIndex = CopilotZIndex;
                copilotList[i].Pressed += CopilotChoicePress;
                copilotList[i].Vars["index"] = i;
                copilotList[i].Enable();
            }
        }

        /// <summary>
        /// Counts the small asteroid graphics in the media set and fills the ambient pool from
        /// them.
        /// </summary>
        private void InitializeAmbientAsteroidPool()
        {
            var ambientAsteroidTotal = MediaSet.Graphics.Count(graphicRecord => graphicRecord.Key.Contains(@"B_Asteroid_Small_"));
            InitializeAsteroids(@"B_Asteroid_Small_", AsteroidSizeType.Small, ambientAsteroidTotal, AmbientAsteroidPoolSize, _ambientAsteroidPool);
        }

        /// <summary>
        /// Fills the medium and large word pools in the same way from their own graphic names.
        /// </summary>
        private void InitializeWordAsteroidPool()
        {
            var mediumAsteroidTotal = MediaSet.Graphics.Count(graphicRecord => graphicRecord.Key.Contains(@"B_Asteroid_Medium_"));
            InitializeAsteroids(@"B_Asteroid_Medium_", AsteroidSizeType.Medium, mediumAsteroidTotal, MediumAsteroidPoolSize, _mediumWordAsteroidPool);

            var largeAsteroidTotal = MediaSet.Graphics.Count(graphicRecord => graphicRecord.Key.Contains(@"B_Asteroid_Big_"));
            InitializeAsteroids(@"B_Asteroid_Big_", AsteroidSizeType.Large, largeAsteroidTotal, LargeAsteroidPoolSize, _largeWordAsteroidPool);
        }

        /// <summary>
        /// Creates poolCount graphics named with the base plus a number from 1 to total, cycling
        /// through the numbers; with total 3, i = 4 gives 4 % 3 + 1 = 2. A total of zero makes %
        /// throw DivideByZeroException. Each graphic starts free and is tagged with its size for
        /// explosion sounds.
        /// </summary>
        private void InitializeAsteroids(string asteroidBaseName, AsteroidSizeType asteroidSizeType, int total, int poolCount, List<IGraphic> asteroidList)
        {
            for (int i = 0; i < poolCount; i++)
            {
                // Make sure we can use the index for these asteroid names
                var index = (i % total);
                index++;

                var graphic = InitializeGraphic(string.Format(@"{0}{1}", asteroidBaseName, index), null);
                graphic.Vars["InUse"] = false;
                graphic.Vars["Size"] = asteroidSizeType;

                // Add to pool
                asteroidList.Add(graphic);
            }
        }

        /// <summary>
        /// Has to follow pool creation. It scales the graphics and routes the end of each fall to
        /// cleanup; for word asteroids it also wires presses and adds the empty text child that
        /// SpawnWord writes into.
        /// </summary>
        protected void PrepareAsteroids()
        {
            foreach (var graphic in _ambientAsteroidPool)
            {
                graphic.Resize(1.4, true);
                graphic.MoveCompleted += AsteroidMoveCompleted;
            }

            foreach (var graphic in _mediumWordAsteroidPool)
            {
                graphic.Resize(DefaultAmbientSpawnDelayInSeconds, true);
                graphic.MoveCompleted += AsteroidMoveCompleted;
                graphic.Pressed += AsteroidPressed;
                graphic.Enable();
                InitializeText(string.Empty, graphic);
            }

            foreach (var graphic in _largeWordAsteroidPool)
            {
                graphic.Resize(1.3, true);
                graphic.MoveCompleted += AsteroidMoveCompleted;
                graphic.Pressed += AsteroidPressed;
                graphic.Enable();
                InitializeText(string.Empty, graphic);
            }
        }

        /// <summary>
        /// Takes a free word asteroid, places it clear of the last one, writes the word into its
        /// text child and starts its fall. Words of three letters or fewer ask for the Medium size,
        /// longer ones for Large. Returns false when the text is empty, no asteroid is free or the
        /// asteroid has no text child; in every such case nothing is spawned.
        /// </summary>
        protected bool SpawnWord(string text, Point startPosition, int animationTimeInMillis = AsteroidAnimationMaxTime)
        {
            if (!string.IsNullOrEmpty(text))
            {
                var asteroidSizeType = text.Length <= 3 ? AsteroidSizeType.Medium : AsteroidSizeType.Large;
                var asteroid = GetAvailableWordAsteroidFromPool(asteroidSizeType);

                if (asteroid != null)
                {
                    var asteroidWord = asteroid.Children[0] as IText;

                    if (asteroidWord != null)
                    {
                        // When the new asteroid's span overlaps the last one's, it is moved to the
                        // last one's right edge. If that edge passes 515, a random x from 15 up to
                        // the last x minus its width is used. For example, with the last asteroid
                        // at x 200 and 120 wide, a start at 250 moves to 320.
                        if (startPosition.X < _lastAsteroid._locationX + _lastAsteroid._size &&
                            _lastAsteroid._locationX < startPosition.X + asteroid.Width)
                        {
                            startPosition.X = (_lastAsteroid._locationX + _lastAsteroid._size);
                            if (startPosition.X > 515)
                            {
                                startPosition.X = RandomFactory.Next(15, (int)(_lastAsteroid._locationX - _lastAsteroid._size));
                            }
                        }

                        // Records this asteroid for the next overlap check.
                        _lastAsteroid._locationX = startPosition.X;
                        _lastAsteroid._size = asteroid.Width;

                        asteroid.Location = startPosition;
                        asteroid.Vars["AnimationTime"] = animationTimeInMillis;
                        asteroidWord.SetText(text);
                        // Centres the text in the asteroid by subtracting half the text size from
                        // half the asteroid size.
                        asteroidWord.Location = new Point(asteroid.Width / 2, asteroid.Height / 2) - new Point(asteroidWord.Width / 2, asteroidWord.Height / 2);
                        asteroidWord.SetColor(Colors.White);
                        _words.Add(asteroid);

                        // Falls straight down to y 600, and AsteroidMoveCompleted queues it when
                        // it arrives.
                        asteroid.MoveTo(new Point(asteroid.Location.X, 600), animationTimeInMillis);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Starts a free ambient asteroid at a random x along the top and sends it to a random x at
        /// y 600, so it drifts at an angle. Nothing spawns when the pool is exhausted.
        /// </summary>
        private void SpawnAmbientAsteroid(int animationTimeInMillis = 10000)
        {
            var asteroid = GetAvailableAmbientAsteroidFromPool();
            if (asteroid != null)
            {
                asteroid.Location = new Point(RandomFactory.Next(0, 800), 0);
                asteroid.MoveTo(new Point(RandomFactory.Next(0, 800), 600), animationTimeInMillis);
            }
        }

        private IGraphic GetAvailableWordAsteroidFromPool(AsteroidSizeType targetMagnitude)
        {
            return GetAvailableAsteroidFromPool(_largeWordAsteroidPool);
        }

        /// <summary>
        /// Picks a random free graphic from the pool and marks it in use, or returns null when
        /// every graphic is taken.
        /// </summary>
        private IGraphic GetAvailableAsteroidFromPool(List<IGraphic> pool)
        {
            var free = pool.FindAll(x => !(bool)x.Vars["InUse"]);
            IGraphic result = null;
            if (free.Count > 0)
            {
                result = free.ElementAt(RandomFactory.Next(0, free.Count));
                if (result != null)
                {
                    result.Vars["InUse"] = true;
                }
            }

            return result;
        }

        /// <summary>
        /// The same random pick as above, applied to the ambient pool.
        /// </summary>
        private IGraphic GetAvailableAmbientAsteroidFromPool()
        {
            var free = _ambientAsteroidPool.FindAll(x => !(bool) x.Vars["InUse"]);
            IGraphic result = null;
            if (free.Count > 0)
            {
                result = free.ElementAt(RandomFactory.Next(0, free.Count));
                if (result != null)
                {
                    result.Vars["InUse"] = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Easy goes to Medium, Medium to Hard, and Hard stays Hard; any other value gives Easy.
        /// </summary>
        private WordDifficultyType GetNextDifficultyLevel(WordDifficultyType currentDifficultyType)
        {
            switch (currentDifficultyType)
            {
                case WordDifficultyType.Easy:
                    return WordDifficultyType.Medium;

                case WordDifficultyType.Medium:
                    return WordDifficultyType.Hard;

                case WordDifficultyType.Hard:
                    return WordDifficultyType.Hard;
            }

            return WordDifficultyType.Easy;
        }

        /// <summary>
        /// Reloads the word-to-distractor map for the given difficulty; a word listed twice keeps
        /// its last distractor list. _targets is filled only while empty, so targets come from the
        /// first set loaded, in Init, and stay the same after later reloads.
        /// </summary>
        protected void GetWordsForDifficultyLevel(WordDifficultyType difficultyLevel)
        {
            if (_wordAndDistractorsList != null)
                _wordAndDistractorsList.Clear();


            if (_wordSets != null)
                _wordSets.Clear();

            _wordAndDistractorsList = _dataProvider.GetData(DataSet, difficultyLevel);

            foreach (WordAndDistractors wordAndDistractors in _wordAndDistractorsList)
            {
                _wordSets[wordAndDistractors.Word] = wordAndDistractors.Distractors;
            }

            if (_targets.Count == 0)
            {
                foreach (var wordSet in _wordSets)
                {
                    _targets.Add(new Target(wordSet.Key));
                }
            }
        }

        /// <summary>
        /// Tints the static background layer by difficulty, marking a level change.
        /// </summary>
        private void SetBackground(WordDifficultyType difficultyLevel)
        {
            switch (difficultyLevel)
            {
                case WordDifficultyType.Easy:
                    _background.SetStaticBackgroundColor(Colors.Aqua);
                    break;

                case WordDifficultyType.Medium:
                    _background.SetStaticBackgroundColor(Colors.GreenYellow);
                    break;

                case WordDifficultyType.Hard:
                    _background.SetStaticBackgroundColor(Colors.DeepPink);
                    break;
            }
        }

        /// <summary>
        /// Returns each queued asteroid to use: it is ungrayed, enabled, shown and freed. Word
        /// asteroids, which have a text child, are also parked far off-screen, get their text shown
        /// again and are removed from _words. The queue is then cleared.
        /// </summary>
        private void CleanupOffscreenAsteroids()
        {
            foreach (var graphic in _offscreenAsteroids)
            {
                graphic.Ungray();
                graphic.Enable();
                if (graphic.Children.Count > 0)
                {
                    graphic.Location = new Point(-10000, -10000);
                    graphic.Children[0].Visible = true;
                    _words.Remove(graphic);
                }

                graphic.Vars["InUse"] = false;
                graphic.Visible = true;
            }

            _offscreenAsteroids.Clear();
        }

        /// <summary>
        /// X position and width of the last word asteroid spawned.
        /// </summary>
        private class AsteroidInfo
        {
            public double _locationX;
            public double _size;
        }

        /// <summary>
        /// Only the sign of percentage matters. A positive value shortens the fall by 1000 ms, but
        /// not below 5000, and a zero or negative value lengthens it by 1000, up to 10000. The
        /// spawn interval also moves by one. For example, 10000 becomes 8000 after two correct
        /// presses, and 5000 stays 5000 after another one.
        /// </summary>
        private void ChangeSpeed(double percentage)
        {
            if (percentage > 0)
            {
                _targetSpawnTimer.Interval += 1;
                _animationTimeInMillis = AsteroidAnimationMinTime < _animationTimeInMillis - CopilotMoveTime ? _animationTimeInMillis - CopilotMoveTime : AsteroidAnimationMinTime;
            }
            else
            {
                _targetSpawnTimer.Interval -= 1;
                _animationTimeInMillis = AsteroidAnimationMaxTime > _animationTimeInMillis + CopilotMoveTime ? _animationTimeInMillis + CopilotMoveTime : AsteroidAnimationMaxTime;
            }
        }

        /// <summary>
        /// Converts the ship and target points to Cartesian coordinates, takes the angle of the
        /// line between them, converts it to the engine's rotation convention and turns the rocket
        /// to it.
        /// </summary>
        private void RotateShipToFaceTarget(Point point)
        {
            Point oldShipLocation = Translator.ConvertILCoordinatesToCartesian(_chosenVehicle.Rocket.Location);
            Point newShipLocation = Translator.ConvertILCoordinatesToCartesian(point);

            LoggingManager.DebugFormat(@"Previous ship angle: {0}", _chosenVehicle.Rocket.Rotation);
            LoggingManager.DebugFormat(@"Previous ship cartesian position X: {0}, Y: {1}", oldShipLocation.X, oldShipLocation.Y);
            LoggingManager.DebugFormat(@"Target asteroid position X: {0}, Y: {1}", newShipLocation.X, newShipLocation.Y);
            
            var deltaX = (double)(newShipLocation.X - oldShipLocation.X);
            var deltaY = (double)(newShipLocation.Y - oldShipLocation.Y);
            LoggingManager.DebugFormat(@"deltaX: {0}, deltaY: {1}", deltaX, deltaY);
            
            var newShipAngle = Translator.ComputeAngleOnCartesianPlane(deltaX, deltaY);
            LoggingManager.DebugFormat(@"New ship cartesian afngle: {0}", newShipAngle);
            
            var changeForUnityAngles = Translator.ConvertCartesianAngleToUnityAngle(newShipAngle);
            LoggingManager.DebugFormat(@"New ship angle: {0}", changeForUnityAngles);

            _chosenVehicle.Rocket.Rotate(changeForUnityAngles);
        }

        /// <summary>
        /// Hides and halts the asteroid and queues it so cleanup frees it, then plays the explosion
        /// at its centre with a sound matching its size tag.
        /// </summary>
        private void ExplodeTarget(IGraphic target)
        {
            target.Visible = false;
            target.StopAllTweens();
            target.StopMovement();
            _offscreenAsteroids.Add(target);
            _explosion.Location = target.Location + new Point(target.Width / 2, target.Height / 2);
            PlayExplosionSound((AsteroidSizeType)(target.Vars[@"Size"]));

            _explosion.Play();
        }

        /// <summary>
        /// Large and Medium get their own sounds; any other size gets the small sound.
        /// </summary>
        private void PlayExplosionSound(AsteroidSizeType explosionSize)
        {
            if (explosionSize == AsteroidSizeType.Large)
            {
                AudioManager.PlaySfx(_explosionSoundLarge, 0.5f, false, false);
            }
            else if (explosionSize == AsteroidSizeType.Medium)
            {
                AudioManager.PlaySfx(_explosionSoundMedium, 0.5f, false, false);
            }
            else
            {
                AudioManager.PlaySfx(_explosionSoundSmall, 0.5f, false, false);
            }
        }

        private void UpdateAmbientSpawnTimer(double change)
        {
            // A change is applied only if it keeps the delay between 1 second and
            // DefaultAmbientSpawnDelayInSeconds; any change that would leave that range is dropped
            // rather than clamped.
            if (_ambientDelayInSeconds + change <= DefaultAmbientSpawnDelayInSeconds &&
                _ambientDelayInSeconds + change >= 1)
            {
                _ambientDelayInSeconds += change;
                _ambientSpawnTimer.Interval = (int) ((_ambientDelayInSeconds + change) * 1000);
            }
        }

        /// <summary>
        /// Adds one point per correct press and redraws the meter.
        /// </summary>
        private void IncreaseScore()
        {
            ++_score;
            UpdateScore();
        }

        /// <summary>
        /// Each point from 1 to 21 adds 10 to the meter's height and moves it up by 10, so it grows
        /// upward from y 563; after three points it is 30 high at y 533. At 203 or more, the height
        /// is capped at 203 and the meter is placed at y 359.
        /// </summary>
        protected virtual void UpdateScore()
        {
            LoggingManager.DebugFormat("Score: {0}", _score);

            if (_score == 0 || _score > 21)
                return;

            _scoreMeter.Height += 10;
            if (_scoreMeter.Height >= 203)
            {
                _scoreMeter.Height = 203;
                _scoreMeter.Location = new Point(22, 359);
            }
            else
            {
                _scoreMeter.Location = _scoreMeter.Location.AddY(-10);
            }
        }
    }
}
