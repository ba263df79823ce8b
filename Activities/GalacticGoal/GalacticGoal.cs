using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.Effects;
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
using System;
using System;
using System.Text.RegularExpressions;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.UIElements;

namespace Imagine.Activities.GalacticGoal {
    /// <summary>
    /// The activity class. Each [State] method is one state and each case of its switch is one
    /// step. Handlers for timers, keys and sprite events move between states with GoToState, and
    /// steps that must wait for something poll through RepeatInteraction.
    /// </summary>
    [ProductFeature(Product.EnglishAnywhere)]
    [ActivityVisibility(ReleaseLevel.Final)]
    public class GalacticGoal : Activity {
        #region constants
        //dimensions and state
        private readonly Point OFFSCREEN = SpriteConstants.OffscreenLocation;
        /// <summary>
        /// State numbers are the keys used by the [State] attributes and by GoToState. A few of
        /// them also appear elsewhere as plain integers for z-order and counter arguments, so
        /// renumbering a state changes those values too.
        /// </summary>
        protected const int INTRODUCTION_STATE = 1;
        protected const int SENTENCE_STATE = 2;
        protected const int ADD_TIME_STATE = 3;
        protected const int CORRECT_WORD_STATE = 4;
        protected const int INCORRECT_WORD_STATE = 5;
        protected const int FORCE_CORRECT_WORD_STATE = 6;
        protected const int SPELLING_STATE = 7;
        protected const int CHECK_SPELLING_STATE = 8;
        protected const int GAME_STATE = 9;
        protected const int FINALE_STATE = 10;
        protected const int CORRECT_SPELLING_STATE = 11;
        protected const int INCORRECT_SPELLING_STATE = 12;
        protected const int TUTORIAL_DESKTOP_STATE = 13;
        protected const int SECOND_INCORRECT_WORD_STATE = 14;
        protected const int TUTORIAL_TABLET_STATE = 15;
        protected const int GAME_SCORED_GOAL_STATE = 16;
        //interaction numbers
        protected const int ADD_MORE_SECONDS_INTERACTION = 2;
        /// <summary>
        /// HitBoxPressed compares the tablet tutorial's current interaction with this value. Taps
        /// from interaction 7 onward, which is the wait for a defence, count as defending.
        /// </summary>
        protected const int TUTORIAL_PLAYER_DEFEND_INTERACTION = 7;
        /// <summary>
        /// GameScoredGoal_State returns to this interaction of Game_State. Game_State's cases stop
        /// at 6, so 7 lands in its default branch, which checks the clock on every pass.
        /// </summary>
        protected const int GAME_LOOP_INTERACTION = 7;
        //key codes
        protected const KeyCode UP_KEY = KeyCode.UpArrow;
        /// <summary>
        /// Both keyboard handlers switch on these three codes. The arrows snap the player between
        /// goal rows and Space throws.
        /// </summary>
        protected const KeyCode DOWN_KEY = KeyCode.DownArrow;
        protected const KeyCode THROW_KEY = KeyCode.Space;
        //misc
        private const string CLOZE = "_____";
        /// <summary>
        /// Every player and opponent move lasts 10 * distance / PLAYER_SPEED milliseconds, so 6 px
        /// take 10 ms and 300 px take 500 ms.
        /// </summary>
        private const float PLAYER_SPEED = 6f;
        /// <summary>
        /// Both sides have this many goals. Loops use it, but the goal properties, the forced throw
        /// and the ball targeting also index slots 0 to 2 directly.
        /// </summary>
        private const int NUMBER_OF_GOALS = 3;
        /// <summary>
        /// Interval for the sentence and tutorial collision timers, whose handlers check the ball
        /// against every goal on each tick.
        /// </summary>
        private const int INTRO_TIMER_MILLISECONDS = 10;
        /// <summary>
        /// Interval for GameTimerHandler, which checks forced throws, blocks and goals during the
        /// match.
        /// </summary>
        private const int GAME_TIMER_MILLISECONDS = 10;
        /// <summary>
        /// SecondEvent runs once per this interval, so each tick takes one second off the match
        /// clock.
        /// </summary>
        private const int COUNTDOWN_TIMER_MILLISECONDS = 1000;
        /// <summary>
        /// OpponentMovementHandler picks a new target every 200 ms, but it skips ticks while an
        /// earlier move is still running.
        /// </summary>
        private const int OPPONENT_MOVEMENT_TIMER_MILLISECONDS = 200;
        /// <summary>
        /// The clock starts at 0:20. Each pass through AddTime_State adds SECONDS_TO_ADD, and
        /// CorrectWord_State and CorrectSpelling_State both call it. Four questions answered right
        /// the first time therefore give 20 + 8 * 5 = 60 seconds, shown as 1:00.
        /// </summary>
        private const int INITIAL_GAME_SECONDS = 20;
        private const int SECONDS_TO_ADD = 5;
        private const int PROGRESS_DOTS_Y = 575;
        /// <summary>
        /// Font size for key labels when the keyboard is laid out, both in the desktop tutorial and
        /// in Sentence_State.
        /// </summary>
        private const int SMALL_LETTER_FONTSIZE = 28;
        /// <summary>
        /// Hue shift applied as a highlight effect to the reused red animations, so they read as
        /// the opposing team on low-memory devices.
        /// </summary>
        private const int LOW_MEMORY_HUE_SHIFT_VALUE = 155;
        /// <summary>
        /// Game_State compares Application.SystemMemorySize against this. A value above zero and
        /// below it selects the reused-animation path.
        /// </summary>
        private const int LOW_MEMORY_THRESHOLD = 800;
        #endregion constants
        #region graphics and sprites

        /// <summary>
        /// Injected factory. Introduction_State calls Create once to build the dots for every
        /// question.
        /// </summary>
        private readonly IProgressDotsFactory _progressDotsFactory;
        /// <summary>
        /// Background particle effect placed behind the field in Introduction_State.
        /// </summary>
        private IParticleSystem _starSystem;
        /// <summary>
        /// One dot per step of each question. The feedback states set the status of each dot.
        /// </summary>
        private IProgressDots _progressDots;
        /// <summary>
        /// The wait handle returned by the ball's current MoveTo. Ball moves set it, and the ball's
        /// MoveCompleted handler and the scoring code clear it, so a non-null value means the ball
        /// is still flying. Throwing, goal taps, opponent throws and the end of the match all wait
        /// on it.
        /// </summary>
        private WaitEvent _ballMovingEvent;
        /// <summary>
        /// The pupil's figure, built in Introduction_State interaction 4. The opponent is only
        /// built in Game_State interaction 1 and is null before that.
        /// </summary>
        private Player _player;
        private Player _opponent;
        /// <summary>
        /// The match clock. AddTime_State adds to these two counters before the match, and
        /// SecondEvent counts them down during it.
        /// </summary>
        private IGraphicalCounter _secondsRemaining;
        private IGraphicalCounter _minutesRemaining;
        /// <summary>
        /// Scores, created in Game_State interaction 0. The opponent's handlers compare them to
        /// choose how to play.
        /// </summary>
        private IGraphicalCounter _playerScoreCounter;
        private IGraphicalCounter _opponentScoreCounter;
        /// <summary>
        /// The flow branches on this throughout. Touch screens use taps on goals and the hitbox,
        /// and other devices use the arrow keys and Space.
        /// </summary>
        public override bool IsTouchScreen { get { return base.IsTouchScreen; } }
        /// <summary>
        /// Exactly one goal is correct. These pick it and the two distractors in slot order.
        /// </summary>
        protected IGraphic CorrectGoal { get { return _playerGoals[0].IsCorrect ? _playerGoals[0].GoalGraphic : _playerGoals[1].IsCorrect ? _playerGoals[1].GoalGraphic : _playerGoals[2].GoalGraphic; } }
        /// <summary>
        /// Trace: with the correct word in slot 1, Distractor1Goal returns slot 0 and
        /// Distractor2Goal returns slot 2. With it in slot 2 they return slots 0 and 1.
        /// </summary>
        protected IGraphic Distractor1Goal { get { return !_playerGoals[0].IsCorrect ? _playerGoals[0].GoalGraphic : _playerGoals[1].GoalGraphic; } }
        protected IGraphic Distractor2Goal { get { return _playerGoals[0].IsCorrect ? _playerGoals[2].GoalGraphic : (_playerGoals[1].IsCorrect ? _playerGoals[2].GoalGraphic : _playerGoals[1].GoalGraphic); } }
        /// <summary>
        /// Goal0 to Goal2 read the opponent goals, which only exist once Game_State has built them.
        /// OGoal0 to OGoal2 read the player goals.
        /// </summary>
        protected IGraphic Goal0 { get { return _opponentGoals[0].GoalGraphic; } }
        protected IGraphic Goal1 { get { return _opponentGoals[1].GoalGraphic; } }
        protected IGraphic Goal2 { get { return _opponentGoals[2].GoalGraphic; } }
        protected IGraphic OGoal0 { get { return _playerGoals[0].GoalGraphic; } }
        protected IGraphic OGoal1 { get { return _playerGoals[1].GoalGraphic; } }
        protected IGraphic OGoal2 { get { return _playerGoals[2].GoalGraphic; } }
        /// <summary>
        /// The word that the spelling check compares each typed letter against for the current
        /// question.
        /// </summary>
        protected string CorrectWord { get { return _data.Sentences[_questionIndex].TargetWord; } }
        /// <summary>
        /// These expose the figures, ball and keyboard as they are at the moment of reading. Each
        /// is null until the state that creates it has run.
        /// </summary>
        protected IRectangleSprite GamePlayer { get { return _player.Container; } }
        protected IGraphic Ball { get { return _ball; } }
        protected bool HaveBall { get { return _player.HasBall; } }
        protected IRectangleSprite Defender { get { return _opponent.Container; } }
        protected IKeyboardSprite Keyboard { get { return _keyboardSprite; } }
        #endregion graphics and sprites
        #region misc
        /// <summary>
        /// The opponent's three goals on the left of the pitch, created in Game_State. Their Phrase
        /// is null.
        /// </summary>
        private Goal[] _opponentGoals;
        /// <summary>
        /// The pupil's three goals. Introduction_State creates them, Sentence_State relabels and
        /// shuffles them for each question, and Game_State swaps in new match graphics while
        /// keeping the same Goal objects.
        /// </summary>
        private Goal[] _playerGoals;
        /// <summary>
        /// Whose turn it is in the match and the tablet tutorial. It gates goal taps, forced throws
        /// and opponent throws, and HandleBallPossession flips it after each goal.
        /// </summary>
        private bool _playersTurn;
        /// <summary>
        /// Set by GameTimerHandler when the ball reaches a goal. GameScoredGoal_State reads it once
        /// and then clears both flags.
        /// </summary>
        private bool _playerScored = false;
        private bool _opponentScored = false;
        /// <summary>
        /// Keeps Sentence_State from starting the sentence timer a second time. Later questions
        /// resume it instead.
        /// </summary>
        private bool _introTimerStarted = false;
        /// <summary>
        /// The spoken explanation of added time plays only on the first pass through AddTime_State
        /// for this activity instance.
        /// </summary>
        private bool _earnedTimeBefore = false;
        /// <summary>
        /// Set at the end of the desktop tutorial. Sentence_State reads it when deciding which
        /// throw handler to attach.
        /// </summary>
        private bool _playedTutorial = false;
        /// <summary>
        /// Index of the current question in _data.Sentences and _data.SpellingGameBlanks. Question
        /// i owns progress dots 2*i and 2*i+1, and GoToNextQuestion starts the match once the index
        /// passes 3.
        /// </summary>
        private int _questionIndex;
        /// <summary>
        /// Counts the opponent's completed moves since its last throw. OpponentMoveCompleted
        /// compares it with a threshold and resets it after throwing.
        /// </summary>
        private int _opponentBallCounter;
        /// <summary>
        /// Seconds added in the current AddTime_State pass, compared with SECONDS_TO_ADD.
        /// </summary>
        private int _timeAddedSoFar = 0;
        /// <summary>
        /// Return point saved before a detour state runs. GoToAddTimeState and Game_State's tablet
        /// tutorial branch save it, and the detour resumes the caller at _lastInteraction + 1.
        /// </summary>
        private int _lastState;
        private int _lastInteraction;
        #endregion misc
        #region data
        /// <summary>
        /// Loaded once in the constructor and read by index on every question.
        /// </summary>
        private readonly GalacticGoalDatasetData _data;
        #endregion data
        #region timers
        /// <summary>
        /// Created by whichever tutorial runs, each time with its own handler. Dispose releases it
        /// if it exists.
        /// </summary>
        private IActivityTimer _tutorialTimer;
        /// <summary>
        /// Runs SentenceTimerHandler every 10 ms from Sentence_State until Game_State stops it. The
        /// feedback states pause it and resume it around their audio.
        /// </summary>
        private IActivityTimer _sentenceTimer;
        /// <summary>
        /// Runs GameTimerHandler during the match. FinishGame stops it.
        /// </summary>
        private IActivityTimer _backgroundTimer;
        /// <summary>
        /// Runs OpponentMovementHandler. Either the tablet tutorial or Game_State interaction 6
        /// starts it.
        /// </summary>
        private IActivityTimer _opponentTimer;
        /// <summary>
        /// Runs SecondEvent once a second during the match, and stops itself when the clock reaches
        /// 0:00.
        /// </summary>
        private IActivityTimer _secondEventTimer;
        /// <summary>
        /// Where the on-screen keyboard sits during spelling on touch screens. Keyboard devices
        /// keep it offscreen.
        /// </summary>
        private readonly Point KEYBOARD_LOC = new Point(50, 155);
        #endregion timers

        /// <summary>
        /// Reads the dataset for this activity's DataSet once. Every question indexes
        /// _data.Sentences and _data.SpellingGameBlanks with _questionIndex from 0 to 3, so both
        /// lists need at least four entries.
        /// </summary>
        public GalacticGoal(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory) : base(dependencies) {
            _progressDotsFactory = progressDotsFactory;
            GalacticGoalDataProvider dataProvider = new GalacticGoalDataProvider(DynamicDataProvider);
            _data = dataProvider.GetDatasetData(DataSet);
        }

        #region State 1
        //Set up introduction state
        private readonly Point MINUTES_LOC = new Point(54, 21);
        /// <summary>
        /// Positions of the two clock digit pairs. The colon graphic sits between them.
        /// </summary>
        private readonly Point SECONDS_LOC = new Point(93, 21);
        /// <summary>
        /// Score counter positions. HandleScoreboardUpdate shifts the opponent's counter from this
        /// origin once its score passes 9.
        /// </summary>
        private readonly Point PLAYER_SCORE_LOC = new Point(362, 24);
        private readonly Point OPPONENT_SCORE_LOC = new Point(440, 24);
        /// <summary>
        /// Where the ball rests inside the holding figure's container. It is hidden while held and
        /// only shown again when thrown.
        /// </summary>
        private readonly Point PLAYER_BALL_LOC = new Point(100, 70);
        private readonly Point OPPONENT_BALL_LOC = new Point(40, 36);
        /// <summary>
        /// Registration points for the figure animations. They are set before the Player wraps
        /// them, so each lines up inside its 25x120 container.
        /// </summary>
        private readonly Point PLAYER_ANIM_REGPOINT = new Point(80, 20);
        private readonly Point OPPONENT_ANIM_REGPOINT = new Point(20, 20);
        /// <summary>
        /// Animation set for the pupil's figure. Introduction_State hands all six to the Player
        /// constructor.
        /// </summary>
        private IAnimation _spacemanMovingAnimation;
        private IAnimation _spacemanMovingWithBallAnimation;
        private IAnimation _spacemanThrowBallAnimation1;
        private IAnimation _spacemanThrowBallAnimation2;
        private IAnimation _spacemanBlockAnimation1;
        private IAnimation _spacemanBlockAnimation2;
        private IGraphic _background;
        private IGraphic _starField;
        private IGraphic _ball;
        private IGraphic _sentenceBox;
        private IGraphic _timerBox;
        private IGraphic _redScoreboard;
        private IGraphic _blueScoreboard;
        private IGraphic _timerColon;
        /// <summary>
        /// The goal chosen by a tap or by the forced throw. HandlePlayerThrowBallAtGoal aims the
        /// ball at it.
        /// </summary>
        private IGraphic _clickedGoal;
        /// <summary>
        /// Intro video, played once in Introduction_State and disposed straight afterwards.
        /// </summary>
        private IVideo _introVid;
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _backgroundAudio;
        private IAudio _sentenceAudio;
        private IAudio _niceJobAudio;
        private IAudio _crowdCheerSfx;
        private IAudio _crowdBooSfx;
        private IAudio _timeAddedSfx;
        private IAudio _throwSfx;
        private IAudio _blockSfx;
        private IAudio _goalScoreSfx;
        /// <summary>
        /// Interaction 0 loads assets and waits for the progress dots to download, 1 to 3 size,
        /// play and dispose the intro video, 4 lays out the field and builds the pupil's figure,
        /// and 5 starts the background loop and moves on. The dots are only initialised in step 4,
        /// after the download that step 0 waits for.
        /// </summary>
        [State(INTRODUCTION_STATE)]
        public void Introduction_State() {
            switch (StateManager.Interaction) {
                case 0:
                    // The Goal array exists from here on, and every later state indexes it.
                    _playerGoals = new Goal[NUMBER_OF_GOALS];

                    // Created but not started. Sentence_State starts it on the first question.
                    _sentenceTimer = InitializeActivityTimer(INTRO_TIMER_MILLISECONDS, SentenceTimerHandler, true);

                    _playersTurn = true;
                    // Loaded only on a first play. Sentence_State only queues it under the same
                    // condition, so it is never played while null.
                    if(IsFirstTimeEver)
                        _instruct1 = InitializeAudio("GG_1_mel", AudioType.Instruction, AudioRequirement.Required, true);
                    _instruct2 = InitializeAudio("GG_2_mel", AudioType.Instruction, AudioRequirement.Required, true);
                    _instruct3 = InitializeAudio("GG_3_mel", AudioType.Instruction, AudioRequirement.Required, true);
                    _niceJobAudio = InitializeAudio("GG_12_mel", AudioType.Instruction, AudioRequirement.Required, true);
                    // Loaded here rather than in the desktop tutorial because Sentence_State also
                    // uses it for the keyboard replay instruction, including on plays where the
                    // tutorial does not run.
                    _instruct24 = InitializeAudio("GG_24_mel", AudioType.Instruction, AudioRequirement.Required, true);

                    // Sound effects reused across the question rounds, the match and the finale.
                    _crowdCheerSfx = InitializeAudio("crowdCheering", AudioType.SFX, AudioRequirement.Required, true);
                    _crowdBooSfx = InitializeAudio("crowdBoo", AudioType.SFX, AudioRequirement.Required, true);
                    _timeAddedSfx = InitializeAudio("setClock", AudioType.SFX, AudioRequirement.Required, true);
                    _throwSfx = InitializeAudio("pass", AudioType.SFX, AudioRequirement.Required, true);
                    _blockSfx = InitializeAudio("shotBlock", AudioType.SFX, AudioRequirement.Required, true);
                    _goalScoreSfx = InitializeAudio("goalScore", AudioType.SFX, AudioRequirement.Required, true);

                    _background = InitializeGraphic("background", null);
                    _starField = InitializeGraphic("starField", null);

                    // The timer box and sentence box each get a highlight child, which the audio
                    // cues and AddTime_State switch on and off.
                    _timerBox = InitializeGraphic("timerBox", null);
                    // Each highlight sprite is created as a child of its base graphic, so
                    // Highlight on the base shows it in place.
                    _timerBox.HighlightSprite = InitializeGraphic("timerBox_hi", _timerBox);

                    _sentenceBox = InitializeGraphic("sentenceBox", null);
                    _sentenceBox.HighlightSprite = InitializeGraphic("sentenceBoxHi", _sentenceBox);

                    // Six animations for the pupil: run, run with ball, two throw frames and two
                    // block frames. Player chains them through their Completed events.
                    _spacemanMovingAnimation = InitializeAnimation("redTeamMoving", null);
                    _spacemanMovingWithBallAnimation = InitializeAnimation("redTeamMovingBall", null);
                    _spacemanThrowBallAnimation1 = InitializeAnimation("redTeamPass1", null);
                    _spacemanThrowBallAnimation2 = InitializeAnimation("redTeamPass2", null);
                    _spacemanBlockAnimation1 = InitializeAnimation("redTeamBlock1", null);
                    _spacemanBlockAnimation2 = InitializeAnimation("redTeamPass2", null);

                    _timerColon = InitializeGraphic("time_colon", null);
                    // Minutes start at 0 and seconds at INITIAL_GAME_SECONDS, so the clock first
                    // reads 0:20.
                    _minutesRemaining = InitializeGraphicalCounter("time", MINUTES_LOC, 0, SECOND_INCORRECT_WORD_STATE, 2, false, true);
                    _secondsRemaining = InitializeGraphicalCounter("time", SECONDS_LOC, INITIAL_GAME_SECONDS, SECOND_INCORRECT_WORD_STATE, 2, false, true);

                    // Each goal gets its graphic, a highlight parented to it, and a text label for
                    // the word.
                    for (int index = 0; index < NUMBER_OF_GOALS; index++) {
                        IGraphic playerGoal = InitializeGraphic("wordGoal", null);
                        _playerGoals[index] = new Goal {
                            GoalGraphic = playerGoal,
                            GoalHighlight = InitializeGraphic("word_goal_hi", playerGoal),
                            Phrase = InitializeText("", null)
                        };
                    }
                    // There is one dot for each sentence and one for each spelling word. Question
                    // i uses dot 2*i for the word choice and 2*i+1 for the spelling.
                    _progressDots = _progressDotsFactory.Create(_data.Sentences.Count + _data.SpellingGameBlanks.Count, 5);
                    // This step waits for the dots' assets. Interaction 4 calls Initialize on
                    // them.
                    StateManager.WaitFor(_progressDots.Download());
                    _introVid = InitializeVideo("IntroVideoSimple");
                    break;
                case 1:
                    // The video is placed and sized to the 800x600 stage before it plays in the
                    // next step.
                    _introVid.Location = Point.Origin;
                    _introVid.Resize(800, 600);
                    break;
                case 2:
                    // The step ends only when the intro video has finished.
                    StateManager.WaitFor(_introVid.Play());
                    break;
                case 3:
                    // Released as soon as playback ends, and the field is cleared so nothing uses
                    // the disposed video.
                    _introVid.Dispose();
                    _introVid = null;
                    break;
                case 4:
                    // The dots are centred horizontally at y 555, below the field.
                    _progressDots.Initialize();
                    _progressDots.CenterOnScreenAtY(555);

                    // Registration points must be set before the Player is built, since the
                    // constructor places each animation at the container origin.
                    _spacemanMovingAnimation.RegPoint = PLAYER_ANIM_REGPOINT;
                    _spacemanMovingWithBallAnimation.RegPoint = PLAYER_ANIM_REGPOINT;
                    _spacemanThrowBallAnimation1.RegPoint = PLAYER_ANIM_REGPOINT;
                    _spacemanThrowBallAnimation2.RegPoint = PLAYER_ANIM_REGPOINT;
                    _spacemanBlockAnimation1.RegPoint = PLAYER_ANIM_REGPOINT;
                    _spacemanBlockAnimation2.RegPoint = PLAYER_ANIM_REGPOINT;
                    // The Player parents all six animations to one container and starts the
                    // running loop.
                    _player = new Player(this, _spacemanMovingAnimation, _spacemanMovingWithBallAnimation, _spacemanThrowBallAnimation1, _spacemanThrowBallAnimation2, _spacemanBlockAnimation1, _spacemanBlockAnimation2);

                    // The ball starts as a child of the player's container, so it travels with the
                    // figure while held.
                    _ball = InitializeGraphic("ball", _player.Container);

                    // Layout for the goals: highlights start hidden at their parent's origin, and
                    // word labels are bold, centred and hidden until Sentence_State shows them.
                    for(int index = 0; index < NUMBER_OF_GOALS; index++) {
                        _playerGoals[index].GoalGraphic.HighlightSprite = _playerGoals[index].GoalHighlight;
                        _playerGoals[index].GoalHighlight.Location = Point.Origin;
                        _playerGoals[index].GoalHighlight.Visible = false;
                        _playerGoals[index].Phrase.FontSize = 20;
                        _playerGoals[index].Phrase.FontFamily = FontFamily.Lato_Bold;
                        _playerGoals[index].Phrase.TextAlignment = TextAlignment.Center;
                        _playerGoals[index].Phrase.VerticalContentAlignment = VerticalContentAlignment.Middle;
                        _playerGoals[index].Phrase.Visible = false;
                        _playerGoals[index].Phrase.ZIndex = TUTORIAL_TABLET_STATE;
                    }

                    // Layering: background at -3, star field at -2, particles at -1, the figure at
                    // 10, goals at 14 and the clock at 25.
                    _background.ZIndex = -3;
                    _background.Location = Point.Origin;

                    _starField.ZIndex = -2;
                    _starField.RegPoint = new Point(-5, 2);
                    _starField.Location = Point.Origin;

                    _starSystem = InitializeParticleSystem("Stars", null);

                    _backgroundAudio = InitializeAudio("background", AudioType.SFX, AudioRequirement.Required, true);

                    _starSystem.Location = new Point(500, 300);
                    _starSystem.ZIndex = -1;

                    for (int index = 0; index < NUMBER_OF_GOALS; ++index) {
                        _playerGoals[index].ZIndex = SECOND_INCORRECT_WORD_STATE;
                    }

                    _player.ZIndex = 10;

                    // Start position. y 318 equals the middle goal's top (278) plus the 40 px row
                    // offset the keys use.
                    _player.Location = new Point(150, 318);

                    // The registration point offsets where the ball is drawn relative to its
                    // location.
                    _ball.RegPoint = new Point(15, 15);
                    _ball.Visible = false;
                    // This is the only place that clears _ballMovingEvent when a flight ends on
                    // its own. That is what lets the next throw, tap or end-of-match check go
                    // ahead.
                    _ball.MoveCompleted += (s, e) => _ballMovingEvent = null;

                    // The clock and the sentence box stay hidden until Sentence_State first shows
                    // them.
                    _timerBox.Location = new Point(16, 12);
                    _timerBox.Visible = false;
                    _timerBox.HighlightSprite.RegPoint = new Point(3, 6);
                    _timerBox.HighlightSprite.Location = Point.Origin;
                    // White fill effects make the clock turn white when AddTime_State or the first
                    // instruction highlights it.
                    _timerColon.HighlightEffect = new FillEffect { FillColor = Colors.White };
                    _timerColon.Location = new Point(53, 19.5);
                    _timerColon.Visible = false;

                    _minutesRemaining.SetHighlightEffect(new FillEffect { FillColor = Colors.White });
                    _secondsRemaining.SetHighlightEffect(new FillEffect { FillColor = Colors.White });
                    _timerColon.ZIndex = 25;
                    _minutesRemaining.ZIndex = 25;
                    _secondsRemaining.ZIndex = 25;

                    // The sentence box sits at the top of the stage at (124, 0), with its
                    // highlight offset by 7 px.
                    _sentenceBox.HighlightSprite.RegPoint = new Point(7, 0);
                    _sentenceBox.Location = new Point(124, 0);
                    _sentenceBox.Visible = false;
                    // Starting slots for the goals at y 111, 278 and 444. Sentence_State reapplies
                    // the same slots after each shuffle.
                    _playerGoals[0].Location = new Point(526, 111);
                    _playerGoals[1].Location = new Point(526, 278);
                    _playerGoals[2].Location = new Point(526, 444);

                    // Starts at the first question. Only GoToNextQuestion changes it after this.
                    _questionIndex = 0;

                    // The handler reads _sentenceAudio when pressed, so a tap always replays the
                    // current question's sentence even though the field is replaced for each
                    // question.
                    _sentenceBox.Pressed += (s, e) => AudioManager.Play(_sentenceAudio, false);
                    break;
                case 5:
                    // The background loop plays at 0.4 volume. IncorrectWord_State restarts it
                    // after stopping all audio.
                    AudioManager.PlaySfx(_backgroundAudio, 0.4f, true);
                    // The keyboard tutorial runs only on a first play with a keyboard. Touch
                    // screens get their tutorial later, inside the match.
                    StateManager.GoToState(IsTouchScreen || !IsFirstTimeEver ? SENTENCE_STATE : TUTORIAL_DESKTOP_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Touch flow: when the run started by WordGoalPressed ends, the throw begins.
        /// Sentence_State attaches this on touch screens and Game_State removes it, and
        /// PlayerThrowAfterMoveCompleted takes over.
        /// </summary>
        private void PlayerMoveCompleted(object sender, EventArgs args) {
            _player.ThrowBall();
        }
        #endregion State 1
        #region State 13
        /// <summary>
        /// Arrow-key overlays drawn on top of the tutorial keyboard, so each key can flash on its
        /// own.
        /// </summary>
        private IGraphic _upButtonGraphic;
        private IGraphic _upArrowGraphic;
        private IGraphic _downButtonGraphic;
        private IGraphic _downArrowGraphic;
        private IGraphic _leftButtonGraphic;
        private IGraphic _leftArrowGraphic;
        private IGraphic _rightButtonGraphic;
        private IGraphic _rightArrowGraphic;
        private IAudio _instruct21;
        private IAudio _instruct22;
        private IAudio _instruct23;
        private IAudio _instruct24;
        private IAudio _instruct25;
        /// <summary>
        /// Set by TutorialKeyPressed and by HandlePlayerThrowBall. The tutorial's polling steps
        /// read them.
        /// </summary>
        private bool _upButtonPressed;
        private bool _downButtonPressed;
        private bool _shootButtonPressed;

        /// <summary>
        /// Three rounds teach up, down and throw. Each round flashes a key, plays its instruction,
        /// enables the keyboard, clears a flag and polls until the key handler sets it. The last
        /// steps wait for the throw to finish and hand over to SENTENCE_STATE.
        /// </summary>
        [State(TUTORIAL_DESKTOP_STATE)]
        public void TutorialDesktop_State() {
            switch (StateManager.Interaction) {
                case 0:
                    //TUTORIAL FOR COMPUTER
                    _tutorialTimer = InitializeActivityTimer(INTRO_TIMER_MILLISECONDS, TutorialDesktopTimerHandler, true);

                    // Built with tutorial art. Case 1 sets _keyboardInitialized so Sentence_State
                    // does not build a second keyboard.
                    _keyboardSprite = InitializeKeyboard("keyboard_tutorial", "keyboard_button", "keyboard_button_hi", "keyboard_button_hi", "keyboard_spacebar", "keyboard_spacebar_hi", "keyboard_spacebar_hi", true, true);

                    _upButtonGraphic = InitializeGraphic("keyboard_button", _keyboardSprite);
                    _upButtonGraphic.HighlightSprite = InitializeGraphic("keyboard_button_hi", _upButtonGraphic);
                    _upArrowGraphic = InitializeGraphic("keyboard_arrow_up", _upButtonGraphic);

                    _downButtonGraphic = InitializeGraphic("keyboard_button", _keyboardSprite);
                    _downButtonGraphic.HighlightSprite = InitializeGraphic("keyboard_button_hi", _downButtonGraphic);
                    _downArrowGraphic = InitializeGraphic("keyboard_arrow_down", _downButtonGraphic);

                    _leftButtonGraphic = InitializeGraphic("keyboard_button", _keyboardSprite);
                    _leftButtonGraphic.HighlightSprite = InitializeGraphic("keyboard_button_hi", _leftButtonGraphic);
                    _leftArrowGraphic = InitializeGraphic("keyboard_arrow_left", _leftButtonGraphic);

                    _rightButtonGraphic = InitializeGraphic("keyboard_button", _keyboardSprite);
                    _rightButtonGraphic.HighlightSprite = InitializeGraphic("keyboard_button_hi", _rightButtonGraphic);
                    _rightArrowGraphic = InitializeGraphic("keyboard_arrow_right", _rightButtonGraphic);

                    _instruct21 = InitializeAudio("GG_21_mel", AudioType.Instruction, AudioRequirement.Required, true);
                    _instruct22 = InitializeAudio("GG_22_mel", AudioType.Instruction, AudioRequirement.Required, true);
                    _instruct23 = InitializeAudio("GG_23_mel", AudioType.Instruction, AudioRequirement.Required, true);
                    _instruct25 = InitializeAudio("GG_25_mel", AudioType.Instruction, AudioRequirement.Required, true);
                    break;
                case 1:
                    // The key layout arguments repeat the ones Sentence_State uses for its own
                    // keyboard.
                    _keyboardSprite.LayoutKeys(new Point(0, -7), 41, 10, 63, 59, SMALL_LETTER_FONTSIZE);

                    // Each overlay button is half transparent and scaled to 0.3, and its location
                    // is scaled by 0.3 too, to match the keyboard's own 0.3 scale below.
                    _upButtonGraphic.Opacity = 0.5;
                    _upButtonGraphic.Location = new Point(635, 128);
                    _upArrowGraphic.Location = Point.Origin;
                    _upButtonGraphic.ZIndex = 5;
                    _upButtonGraphic.Resize(0.3, true);
                    _upButtonGraphic.Location = _upButtonGraphic.Location.Scale(0.3);

                    _downButtonGraphic.Opacity = 0.5;
                    _downButtonGraphic.Location = new Point(635, 187);
                    _downArrowGraphic.Location = Point.Origin;
                    _downButtonGraphic.ZIndex = 5;
                    _downButtonGraphic.Resize(0.3, true);
                    _downButtonGraphic.Location = _downButtonGraphic.Location.Scale(0.3);

                    _leftButtonGraphic.Opacity = 0.5;
                    _leftButtonGraphic.Location = new Point(580, 187);
                    _leftArrowGraphic.Location = Point.Origin;
                    _leftButtonGraphic.ZIndex = 5;
                    _leftButtonGraphic.Resize(0.3, true);
                    _leftButtonGraphic.Location = _leftButtonGraphic.Location.Scale(0.3);

                    _rightButtonGraphic.Opacity = 0.5;
                    _rightButtonGraphic.Location = new Point(690, 187);
                    _rightArrowGraphic.Location = Point.Origin;
                    _rightButtonGraphic.ZIndex = 5;
                    _rightButtonGraphic.Resize(0.3, true);
                    _rightButtonGraphic.Location = _rightButtonGraphic.Location.Scale(0.3);

                    // Hooked here and unhooked in case 14, so the tutorial's key handler never
                    // runs during the question rounds or the match.
                    _keyboardSprite.KeyPressed += TutorialKeyPressed;

                    _keyboardSprite.Scale(0.3);
                    _keyboardSprite.Opacity = 0.5;
                    _keyboardSprite.ZIndex = 5;
                    // Centres the keyboard horizontally on the 800 px stage at y 20.
                    _keyboardSprite.Location = new Point(400 - _keyboardSprite.Width / 2, 10 + 10);
                    _keyboardSprite.Visible = true;
                    // Disabled while the first instructions play. The round steps enable it.
                    _keyboardSprite.Disable();
                    _keyboardInitialized = true;

                    // Without the ball, the up and down rounds only move the figure. Case 9 gives
                    // it the ball for the throw round.
                    _player.HasBall = false;
                    break;
                case 2:
                    // Each instruction is waited on before the next step opens the keyboard.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct21, false));
                    break;
                case 3:

                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct22, false));

                    // The up key starts flashing as the instruction this step waits for begins.
                    _upButtonGraphic.StartFlashing();
                    break;
                case 4:
                    _keyboardSprite.Enable();
                    _keyboardSprite.DisableButtons();
                    // Started in the first round, so goal highlighting and ball return are already
                    // running when the throw round comes.
                    _tutorialTimer.Start();
                    // Cleared just before polling, so only a press made in this round counts.
                    _upButtonPressed = false;
                    break;
                case 5:
                    if (!_upButtonPressed) {
                        StateManager.RepeatInteraction();
                        break;
                    }
                    break;
                case 6:
                    // The keyboard is off again while the next key is introduced.
                    _keyboardSprite.Disable();
                    _upButtonGraphic.StopFlashing();
                    _downButtonGraphic.StartFlashing();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct23, false));
                    break;
                case 7:
                    _keyboardSprite.Enable();
                    _keyboardSprite.DisableButtons();
                    _downButtonPressed = false;
                    break;
                case 8:
                    if (!_downButtonPressed) {
                        StateManager.RepeatInteraction();
                        break;
                    }
                    break;
                case 9:
                    // Giving the ball plays the with-ball animation. HandlePlayerThrowBall then
                    // launches the ball when the throw animation releases it.
                    _player.HasBall = true;
                    _player.ThrowCompleted += HandlePlayerThrowBall;
                    _keyboardSprite.Disable();
                    _downButtonGraphic.StopFlashing();
                    // The Space key on the tutorial keyboard flashes for the throw round.
                    _keyboardSprite.GetKeyButton(THROW_KEY).StartFlashing();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct24, false));
                    break;
                case 10:
                    _keyboardSprite.Enable();
                    _keyboardSprite.DisableButtons();
                    _shootButtonPressed = false;
                    break;
                case 11:
                    if (!_shootButtonPressed) {
                        StateManager.RepeatInteraction();
                        break;
                    }
                    break;
                case 12:
                    _keyboardSprite.GetKeyButton(THROW_KEY).StopFlashing();
                    _keyboardSprite.Disable();
                    break;
                case 13:
                    // Waits until both throw frames have played before the closing instruction.
                    if (_player.IsThrowingBall()) {
                        StateManager.RepeatInteraction();
                        break;
                    }
                    break;
                case 14:
                    // The flag makes Sentence_State skip attaching a second HandlePlayerThrowBall,
                    // since the one attached in case 9 stays attached.
                    _tutorialTimer.Stop();
                    _playedTutorial = true;
                    _keyboardSprite.KeyPressed -= TutorialKeyPressed;
                    // The next step leaves the tutorial once this closing line ends.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct25, false));
                    break;
                case 15:
                    // Moved offscreen but left enabled, so physical key presses keep arriving for
                    // the question rounds.
                    _keyboardSprite.Location = OFFSCREEN;
                    _keyboardSprite.Enable();
                    for (int index = 0; index < NUMBER_OF_GOALS; ++index) {
                        // Clears highlights left on by the tutorial timer's collision checks.
                        _playerGoals[index].GoalGraphic.Unhighlight();
                    }
                    StateManager.GoToState(SENTENCE_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Each arrow press both marks its round as done and moves the figure, so the figure moves
        /// just as it does in the game.
        /// </summary>
        private void TutorialKeyPressed(object sender, InputArgs args) {
            switch (args.LastInput) {
                case UP_KEY:
                    _upButtonPressed = true;
                    HandleUpKeyPress();
                    break;
                case DOWN_KEY:
                    _downButtonPressed = true;
                    HandleDownKeyPress();
                    break;
                case THROW_KEY:
                    // Throwing is ignored until the arrow steps are done.
                    if (!_upButtonPressed && !_downButtonPressed) {
                        return;
                    }
                    HandleThrowBallKeyPress();
                    break;
            }
        }
        #endregion State 13
        #region State 2
        //Text not Cloze Text
        private IText _clozeSentenceText;
        /// <summary>
        /// Rebuilt for each question. Case 1 fills it and case 2 plays it.
        /// </summary>
        private AudioSequence _sentenceInstructionSequence;
        /// <summary>
        /// Records that throw handlers were attached once, for either input type.
        /// </summary>
        private bool _playerMoveCompletedEventHandlerAdded = false;
        /// <summary>
        /// Set once the clock and sentence box are shown, so later questions skip that step.
        /// </summary>
        private bool _displayingInterfaceItems = false;

        /// <summary> DISPLAYS SENTENCE WITH BLANK/CLOZE - ENABLE BUTTONS/GOALS - SHOW SPACEMAN - DISABLE IF NOT FIRST INTERACTION </summary>
        [State(SENTENCE_STATE)]
        public void Sentence_State() {
            // Case 0 resets the board for _questionIndex, 1 and 2 build and start the
            // instructions, 3 hands over the ball, 4 starts or resumes goal detection and 5 opens
            // input. The state then idles in default until SentenceTimerHandler moves to a
            // feedback state.
            switch (StateManager.Interaction) {
                case 0:
                    // Input stays off while the board is rebuilt and the instructions start. Case
                    // 5 opens it.
                    DisableUserInput();
                    // Restores goals grayed on the previous question and shows the figure again
                    // after spelling hid it.
                    ShowSpaceMan();
                    if(!_displayingInterfaceItems) {
                        _timerBox.Visible = true;
                        _timerColon.Visible = true;
                        _minutesRemaining.Visible = true;
                        _secondsRemaining.Visible = true;
                        _sentenceBox.Visible = true;
                        _displayingInterfaceItems = true;
                    }

                    // The flag keeps handlers from being attached again on every later sentence.
                    // Touch screens throw after a run, and the keyboard uses the tutorial throw
                    // handler.
                    if (!_playerMoveCompletedEventHandlerAdded && IsTouchScreen) {
                        _player.Container.MoveCompleted += PlayerMoveCompleted;
                        _player.ThrowCompleted += HandlePlayerThrowBallAtGoal;
                        _playerMoveCompletedEventHandlerAdded = true;
                    }
                    if(!IsTouchScreen && !_playedTutorial && !_playerMoveCompletedEventHandlerAdded) {
                        _player.ThrowCompleted += HandlePlayerThrowBall;
                        _playerMoveCompletedEventHandlerAdded = true;
                    }

                    _sentenceBox.Enable();

                    _sentenceBox.Visible = true;
                    // Created again on each entry as a child of the sentence box. It shows the
                    // blanked sentence, then the full one with the answer in bold, inside a 526 by
                    // 67 px area at (20, 8), centred both ways.
                    _clozeSentenceText = InitializeText("", _sentenceBox);
                    _clozeSentenceText.FontSize = 20;
                    _clozeSentenceText.FontFamily = FontFamily.Lato_Bold;
                    _clozeSentenceText.TextAlignment = TextAlignment.Center;
                    _clozeSentenceText.VerticalContentAlignment = VerticalContentAlignment.Middle;
                    _clozeSentenceText.Width = 526;
                    _clozeSentenceText.Height = 67;
                    _clozeSentenceText.Location = new Point(20, 8);
                    // Each underscore in the data is widened to a five-character blank for
                    // display.
                    _clozeSentenceText.SetText(_data.Sentences[_questionIndex].ClozeSentence.Replace("_", CLOZE));

                    _sentenceBox.Enable();
                    
                    // Labels are sized to their goal graphics, so the centred text sits in the
                    // middle of each goal.
                    for (int index = 0; index < NUMBER_OF_GOALS; index++) {
                        _playerGoals[index].GoalGraphic.Visible = true;
                        _playerGoals[index].Phrase.Width = _playerGoals[index].GoalGraphic.Width;
                        _playerGoals[index].Phrase.Height = _playerGoals[index].GoalGraphic.Height;
                        _playerGoals[index].Phrase.Visible = true;
                        if (IsTouchScreen) {
                            _playerGoals[index].GoalGraphic.Pressed += WordGoalPressed;
                            _playerGoals[index].GoalGraphic.Enable();
                        }                        
                    }

                    // Slot 0 always gets the correct word before the shuffle. The flag set below
                    // keeps track of it afterwards.
                    _playerGoals[0].Phrase.SetText(_data.Sentences[_questionIndex].Correct);
                    _playerGoals[1].Phrase.SetText(_data.Sentences[_questionIndex].Distractor1);
                    _playerGoals[2].Phrase.SetText(_data.Sentences[_questionIndex].Distractor2);

                    _playerGoals[0].IsCorrect = true;
                    _playerGoals[1].IsCorrect = false;
                    _playerGoals[2].IsCorrect = false;
                    // IsCorrect is set before shuffling, so the flag travels with its goal.
                    // Positions are reapplied afterwards so the correct word lands in a random
                    // slot.
                    _playerGoals.Shuffle(RandomFactory);
                    _playerGoals[0].Location = new Point(526, 111);
                    _playerGoals[1].Location = new Point(526, 278);
                    _playerGoals[2].Location = new Point(526, 444);

                    // Sentence audio for this question. AudioManager_AudioStarted highlights the
                    // sentence box while it plays.
                    _sentenceAudio = InitializeAudio(_data.Sentences[_questionIndex].ClozeSentenceAudio, AudioType.Instruction, AudioRequirement.Required, true);
                    
                    NavBar.LegacyShow(false);

                    // The correct and incorrect sounds are loaded once and reused by every
                    // feedback state.
                    if (!_sfxInitialized) {
                        _correctSfx = InitializeAudio("correct", AudioType.SFX, AudioRequirement.Required, true);
                        _incorrectSfx = InitializeAudio("incorrect", AudioType.SFX, AudioRequirement.Required, true);
                        _sfxInitialized = true;
                    }
                    // Only built here when the desktop tutorial did not run. The same keyboard is
                    // then reused for every question and the match.
                    if (!_keyboardInitialized) {
                        _keyboardSprite = InitializeKeyboard("keyboard", "keyboard_button", "keyboard_button_hi", "keyboard_button_hi",
                                                             "keyboard_spacebar", "keyboard_spacebar_hi", "keyboard_spacebar_hi", true, true);
                    }

                    // Counts wrong goals for this sentence. It decides the dot status and whether
                    // the first or second incorrect state runs.
                    _numIncorrect = 0;

                    _sentenceInstructionSequence = InitializeAudioSequence();
                    break;
                case 1:
                    // Only the very first question of a first play gets the full spoken
                    // instructions. Every other question just reads the sentence.
                    if (IsFirstTimeEver && _questionIndex == 0) {
                        _sentenceInstructionSequence.Audios.Add(_instruct1);
                        _sentenceInstructionSequence.Audios.Add(_instruct2);
                        _sentenceInstructionSequence.Audios.Add(_sentenceAudio);
                        if(IsTouchScreen)
                            _sentenceInstructionSequence.Audios.Add(_instruct3);
                    }
                    else
                        _sentenceInstructionSequence.Audios.Add(_sentenceAudio);

                    // The keyboard is laid out but parked offscreen. On keyboard devices physical
                    // keys still reach it, and on touch screens Spelling_State later moves it into
                    // view.
                    if (!_keyboardInitialized) {
                        _keyboardSprite.LayoutKeys(new Point(0, -7), 41, 10, 63, 59, SMALL_LETTER_FONTSIZE);
                        _keyboardSprite.ZIndex = 5;
                        _keyboardSprite.Location = OFFSCREEN;
                        _keyboardSprite.Visible = true;
                        _keyboardSprite.Enable();
                        _keyboardInitialized = true;
                    }
                    break;
                case 2:
                    // Not waited on, so the ball hand-over, the timer start and input all happen
                    // while the instructions play.
                    AudioManager.PlayInstruction(_sentenceInstructionSequence, false);
                    // The stored last instruction is _instruct2 on touch screens, and _instruct24
                    // followed by _instruct2 on keyboards.
                    if(IsTouchScreen)
                        AudioManager.SetLastInstruction(_instruct2);
                    else
                        AudioManager.SetLastInstruction(new AudioSequence(_instruct24, _instruct2));
                    break;
                case 3:
                    // The ball is placed in the pupil's hands before goal detection starts.
                    GiveBallBackToPlayer();
                    break;
                case 4:
                    // The goal-collision timer starts once and is only resumed after that, because
                    // the feedback states pause it.
                    if (!_introTimerStarted) {
                        _sentenceTimer.Start();
                        _introTimerStarted = true;
                        break;
                    }
                    if (!_sentenceTimer.IsPlaying) {
                        _sentenceTimer.Resume();
                    }
                    break;
                case 5:
                    // Attached for every question and removed by CorrectWord_State or
                    // ForceCorrect_State before spelling, so the arrows and Space stop moving or
                    // throwing the figure while letters are typed.
                    if (!IsTouchScreen) {
                        _keyboardSprite.KeyPressed += PlayerMovementKeyPressed;
                        _keyboardSprite.Enable();
                    }
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary> WHEN PLAYER CHOOSES A GOAL - THROW BALL - MAKES PLAYER MOVE TO GOAL </summary>
        private void WordGoalPressed(object s, PressEventArgs e) {
            // A goal tap is ignored while the ball flies, on the opponent's turn, or mid-throw.
            // The goals are then disabled so only one word is thrown per turn.
            if (_ballMovingEvent != null || !_playersTurn || _player.IsThrowingBall()) {
                return;
            }
            // Remembered for HandlePlayerThrowBallAtGoal, which aims the throw at this goal once
            // the run ends.
            _clickedGoal = s as IGraphic;
            // The player runs to 40 px below the tapped goal's top. The throw starts from
            // PlayerMoveCompleted when the run ends.
            _player.Container.MoveTo(new Point(_player.Container.X, _clickedGoal.Y + 40), 10 * (float)Math.Abs(_player.Container.Y + _player.Container.Height / 2 - e.Point.Y) / PLAYER_SPEED);            
            // All goals are turned off until feedback. IncorrectWord_State and
            // SecondIncorrectWord_State re-enable those that are not grayed.
            for(int i = 0; i < 3; i++) {
                _playerGoals[i].GoalGraphic.Disable();
            }
        }
        #endregion State 2
        #region State 3
        //Correct Words 

        /// <summary> ADDS TIME </summary>
        [State(ADD_TIME_STATE)]
        public void AddTime_State() {
            // Entered through GoToAddTimeState from CorrectWord_State and CorrectSpelling_State.
            // It adds SECONDS_TO_ADD seconds one at a time with a sound for each, then returns to
            // the caller.
            switch (StateManager.Interaction) {
                case 0:
                    // Reset on each entry, so every visit adds the full five seconds.
                    _timeAddedSoFar = 0;
                    // Usually already loaded by CorrectWord_State. This covers reaching the state
                    // first from a correct spelling after a forced-correct word.
                    if (_instruct4 == null)
                        _instruct4 = InitializeAudio("GG_4_mel", AudioType.Instruction, AudioRequirement.Required, true);
                    break;
                case 1:
                    if (!_earnedTimeBefore) {
                        //shows 5 seconds added once
                        StateManager.WaitFor(AudioManager.Play(_instruct4, false));
                        _earnedTimeBefore = true; 
                    }

                    // The whole clock is highlighted while seconds are added.
                    _timerBox.Highlight();
                    _timerColon.Highlight();
                    _minutesRemaining.Highlight();
                    _secondsRemaining.Highlight();
                    break;
                case ADD_MORE_SECONDS_INTERACTION:
                    // Each pass adds one second and carries into minutes at 60. For example, 0:58
                    // plus five passes reads 1:03.
                    _secondsRemaining.Number = _secondsRemaining.Number + 1;
                    // Carry example: 0:59 plus one makes 60 seconds, which this turns into 1:00.
                    if (_secondsRemaining.Number >= 60) {
                        _secondsRemaining.Number = 0;
                        _minutesRemaining.Number = _minutesRemaining.Number + 1;
                    }
                    // Each second waits for its sound, which paces the count.
                    StateManager.WaitFor(AudioManager.Play(_timeAddedSfx, false));
                    _timeAddedSoFar++;

                    _minutesRemaining.SetHighlightEffect(new FillEffect { FillColor = Colors.White });
                    _secondsRemaining.SetHighlightEffect(new FillEffect { FillColor = Colors.White });
                    _minutesRemaining.Highlight();
                    _secondsRemaining.Highlight();
                    break;
                case 3:
                    // This loops back to ADD_MORE_SECONDS_INTERACTION until SECONDS_TO_ADD seconds
                    // have been added, each tick with its own sound.
                    if (_timeAddedSoFar < SECONDS_TO_ADD) {
                        StateManager.GoToInteraction(ADD_MORE_SECONDS_INTERACTION);
                        break;
                    }
                    break;
                case 4:
                    _timerBox.Unhighlight();
                    _timerColon.Unhighlight();
                    _minutesRemaining.Unhighlight();
                    _secondsRemaining.Unhighlight();
                    // The state resumes on the interaction after the one that left it. That is why
                    // GoToAddTimeState saves both the state and the interaction.
                    StateManager.GoToState(_lastState, (_lastInteraction + 1));
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion State 3
        #region State 4
        //Correct Word Feedback
        private IVideo _feedbackVideo;
        private IAudio _correctWordAudio;

        private IAudio _correctSentenceAudio;

        /// <summary> SETS RESPONSE TO CORRECT WORD READ FULL SENTENCE </summary>
        [State(CORRECT_WORD_STATE)]
        public void CorrectWord_State() {
            // Case 0 stops the goal round, 1 and 2 play the success sounds and mark the dot, 3
            // shows and reads the full sentence, 4 detours through AddTime_State, and 5 moves on
            // to spelling.
            switch (StateManager.Interaction) {
                case 0:
                    // Parking the ball offscreen takes it off every goal, so SentenceTimerHandler
                    // cannot match the same goal again when its timer later runs.
                    _ball.Location = OFFSCREEN;
                    _ball.Visible = false;
                    DisableUserInput();
                    if (!IsTouchScreen)
                        _keyboardSprite.Disable();
                    // Paused, not stopped. Sentence_State resumes it on the next question.
                    _sentenceTimer.Pause();
                    // Loaded here on every correct word, so AddTime_State finds it ready.
                    _instruct4 = InitializeAudio("GG_4_mel", AudioType.Instruction, AudioRequirement.Required, true);
                    // Full sentence audio. AudioManager_AudioStarted highlights the sentence box
                    // while it plays.
                    _correctSentenceAudio = InitializeAudio(_data.Sentences[_questionIndex].FullSentenceAudio, AudioType.Instruction, AudioRequirement.Required, true);
                    break;
                case 1:
                    // The success sound is waited on, and the dot is set in the same step.
                    StateManager.WaitFor(AudioManager.Play(_correctSfx, false));
                    // Dot 2 * _questionIndex is the word step, so question 1 writes dot 2. Other
                    // miss counts leave the dot as it was.
                    if (_numIncorrect == 0)
                        _progressDots.SetStatus(ProgressDotStatus.CorrectFirstTry, _questionIndex * 2);
                    else if (_numIncorrect == 1)
                        _progressDots.SetStatus(ProgressDotStatus.CorrectAfter1Failure, _questionIndex * 2);
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_crowdCheerSfx, false));
                    break;
                case 3:
                    for (int index = 0; index < NUMBER_OF_GOALS; index++) {
                        _playerGoals[index].Unhighlight();
                    }
                    // The blanked sentence is replaced by the complete one, with the answer in
                    // bold.
                    _clozeSentenceText.SetText(_data.Sentences[_questionIndex].FullSentence);
                    // The blank's position selects which occurrence of the correct word to bold
                    // when the word appears more than once in the sentence.
                    int clozeSentIndex = _data.Sentences[_questionIndex].ClozeSentence.IndexOf("_", StringComparison.Ordinal);
                    int wordIndexInSentence = _data.Sentences[_questionIndex].FullSentence.WholeWordInstanceNum(_data.Sentences[_questionIndex].Correct, clozeSentIndex);
                    _clozeSentenceText.BoldText(_data.Sentences[_questionIndex].Correct, wordIndexInSentence);
                    StateManager.WaitFor(AudioManager.Play(_correctSentenceAudio, false));
                    break;
                case 4:
                    // Saves (CORRECT_WORD_STATE, 4), so AddTime_State comes back at interaction 5.
                    GoToAddTimeState();
                    break;
                case 5:
                    // Removed before spelling, so the arrows and Space no longer move or throw
                    // while letters are typed.
                    if(!IsTouchScreen)
                        _keyboardSprite.KeyPressed -= PlayerMovementKeyPressed;
                    StateManager.GoToState(SPELLING_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// This saves where to return, so AddTime_State can resume the caller at the next step
        /// instead of restarting it.
        /// </summary>
        private void GoToAddTimeState() {
            // Both values are captured before the state changes. From CorrectSpelling_State
            // interaction 2, for example, this saves (11, 2), and AddTime_State later resumes at
            // interaction 3.
            _lastState = StateManager.State;
            _lastInteraction = StateManager.Interaction;
            StateManager.GoToState(ADD_TIME_STATE);
        }

        #endregion State 4
        #region State 5
        //Incorrect Word
        private IAudio _wordAlertAudio;

        /// <summary> START WOMP WOMP SOUND - SHOWS INCORRECT FEEDBACK - ALLOW USERS TO CONTINUE/TRY AGAIN </summary>
        [State(INCORRECT_WORD_STATE)]
        public void IncorrectWord_State() {
            // Case 0 stops the round and loads this sentence's media, 1 to 3 play the miss sounds
            // and a prompt, 4 cuts all audio, 5 and 6 show and release the reminder video, and 7
            // to 9 reopen the remaining goals and give the ball back.
            switch (StateManager.Interaction) {
                case 0:
                    _ball.Location = OFFSCREEN;
                    _ball.Visible = false;
                    DisableUserInput();
                    if(!IsTouchScreen)
                        _keyboardSprite.Disable();
                    _sentenceTimer.Pause();
                    // Reminder video specific to this sentence.
                    _feedbackVideo = InitializeVideo(_data.Sentences[_questionIndex].ReminderVideo);
                    _wordAlertAudio = InitializeAudio("GG_16_mel", AudioType.Instruction, AudioRequirement.Required, true);
                    _correctSentenceAudio = InitializeAudio(_data.Sentences[_questionIndex].FullSentenceAudio, AudioType.Instruction, AudioRequirement.Required, true);
                    for (int index = 0; index < NUMBER_OF_GOALS; index++) {
                        _playerGoals[index].Unhighlight();
                    }

                    // Makes the next correct hit go to FORCE_CORRECT_WORD_STATE. Spelling_State
                    // clears it for the next question.
                    _scoredIncorrect = true;
                    break;
                case 1:
                    // Each sound is waited on before the next step.
                    StateManager.WaitFor(AudioManager.Play(_incorrectSfx, false));
                    // Marks the word dot as missed. If the pupil then hits the right goal after
                    // this single miss, ForceCorrect_State overwrites it with
                    // CorrectAfter1Failure.
                    _progressDots.SetStatus(ProgressDotStatus.FailureBeforeSuccess, _questionIndex * 2);
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_crowdBooSfx, false));
                    break;
                case 3:
                    // A spoken alert about the wrong word comes before the video.
                    StateManager.WaitFor(AudioManager.Play(_wordAlertAudio, false));
                    break;
                case 4:
                    // This also stops the background loop, which is why case 9 starts it again.
                    AudioManager.InterruptAllAudio();
                    break;
                case 5:
                    //PLAY REMINDER VIDEO FOR CORRECT RESPONSE
                    _feedbackVideo.ZIndex = 100;
                    _feedbackVideo.Resize(800, 600);
                    _feedbackVideo.Location = Point.Origin;
                    StateManager.WaitFor(_feedbackVideo.Play());
                    break;
                case 6:
                    _feedbackVideo.Dispose();
                    _feedbackVideo = null;
                    break;
                case 7:
                    // The goal just missed stays grayed and disabled. Only the others can be
                    // pressed again.
                    for (int index = 0; index < NUMBER_OF_GOALS; index++) {
                        if(!_playerGoals[index].GoalGraphic.IsGrayed)
                            _playerGoals[index].GoalGraphic.Enable();
                    }
                    break;
                case 8:
                    GiveBallBackToPlayer();
                    break;
                case 9:
                    AudioManager.SetLastInstruction(_instruct2);
                    // Goal detection continues, and SentenceTimerHandler no longer judges the
                    // grayed goal.
                    _sentenceTimer.Resume();
                    if(!IsTouchScreen)
                        _keyboardSprite.Enable();
                    EnableUserInput(15000, false);
                    // Restarts the background loop stopped in case 4.
                    AudioManager.PlaySfx(_backgroundAudio, 0.4f, true);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 5
        #region State 14
        //Second Incorrect Word
        private IAudio _instruct15;

        /// <summary> START SECOND WOMP WOMP SOUND - CORRECT RESPONSE IS READ AGAIN </summary>
        [State(SECOND_INCORRECT_WORD_STATE)]
        public void SecondIncorrectWord_State() {
            // Handles a second or later miss on the same sentence: miss sounds, then the target
            // word and a prompt while the correct goal flashes, and the round reopens without the
            // reminder video.
            switch (StateManager.Interaction) {
                case 0:
                    DisableUserInput();
                    if(!IsTouchScreen)
                        _keyboardSprite.Disable();
                    _sentenceTimer.Pause();
                    _instruct15 = InitializeAudio("GG_15_mel", AudioType.Instruction, AudioRequirement.Required, true);
                    // AudioManager_AudioStarted makes the correct goal flash while this word
                    // plays.
                    _correctWordAudio = InitializeAudio(_data.Sentences[_questionIndex].TargetWordAudio, AudioType.Instruction, AudioRequirement.Required, true);
                    for (int index = 0; index < NUMBER_OF_GOALS; index++) {
                        _playerGoals[index].Unhighlight();
                    }
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_incorrectSfx, false));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_crowdBooSfx, false));
                    break;
                case 3:
                    // The word first, then the prompt, played as one sequence and waited for.
                    StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_correctWordAudio, _instruct15), false));
                    break;
                case 4:
                    // Ball, goals, stored instruction, timer and input are all restored in one
                    // step.
                    GiveBallBackToPlayer();
                    for (int index = 0; index < NUMBER_OF_GOALS; index++) {
                        if(!_playerGoals[index].GoalGraphic.IsGrayed)
                            _playerGoals[index].GoalGraphic.Enable();
                    }
                    AudioManager.SetLastInstruction(_instruct2);
                    _sentenceTimer.Resume();
                    if(!IsTouchScreen)
                        _keyboardSprite.Enable();
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 14
        #region State 6

        //Correct word After Third Attempt

        /// <summary> IF USER FAILED FIRST ATTEMPT - CHOOSE CORRECT ANSWER TO END ROUND </summary>
        [State(FORCE_CORRECT_WORD_STATE)]
        public void ForceCorrect_State() {
            // Gives the same feedback as CorrectWord_State, but without added time. It relies on
            // _correctSentenceAudio loaded by IncorrectWord_State, which always runs earlier in
            // the same question because only it sets _scoredIncorrect.
            switch (StateManager.Interaction) {
                case 0:
                    DisableUserInput();
                    _sentenceTimer.Pause();
                    if (!IsTouchScreen) {
                        _keyboardSprite.Disable();
                    }
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_correctSfx, false));
                    if (_numIncorrect == 0)
                        _progressDots.SetStatus(ProgressDotStatus.CorrectFirstTry, _questionIndex * 2);
                    else if (_numIncorrect == 1)
                        _progressDots.SetStatus(ProgressDotStatus.CorrectAfter1Failure, _questionIndex * 2);
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_crowdCheerSfx, false));
                    break;
                case 3:
                    for (int index = 0; index < NUMBER_OF_GOALS; index++) {
                        _playerGoals[index].Unhighlight();
                    }
                    _clozeSentenceText.SetText(_data.Sentences[_questionIndex].FullSentence);
                    int clozeSentIndex = _data.Sentences[_questionIndex].ClozeSentence.IndexOf("_", StringComparison.Ordinal);
                    int wordIndexInSentence = _data.Sentences[_questionIndex].FullSentence.WholeWordInstanceNum(_data.Sentences[_questionIndex].Correct, clozeSentIndex);
                    _clozeSentenceText.BoldText(_data.Sentences[_questionIndex].Correct, wordIndexInSentence);
                    StateManager.WaitFor(AudioManager.Play(_correctSentenceAudio, false));
                    break;
                case 4:
                    if(!IsTouchScreen)
                        _keyboardSprite.KeyPressed -= PlayerMovementKeyPressed;
                    // The movement keys are removed here, as in CorrectWord_State, before spelling
                    // starts.
                    StateManager.GoToState(SPELLING_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 6
        #region State 7
        //Show Spelling Word
        private bool _scoredIncorrect = false;
        /// <summary>
        /// Wrong goals on the current sentence. The spelling feedback also reads it for its dot
        /// status.
        /// </summary>
        private int _numIncorrect;

        /// <summary>
        /// Position of the spelling cursor. It moves forward after every judged letter, right or
        /// wrong.
        /// </summary>
        private int _currentWordIndex;
        /// <summary>
        /// Letters right on the first attempt. The word counts as correct only if this equals the
        /// word length.
        /// </summary>
        private int _numberOfLettersCorrect;
        /// <summary>
        /// Tells CheckSpelling_State's second step whether the letter just judged was right, so
        /// that a wrong one is replaced.
        /// </summary>
        private bool _correctLetterPressed = false;
        /// <summary>
        /// Lowercase letters and space, matched against each key's InputText.
        /// </summary>
        private readonly Regex ALPHABET_AND_SPACE = new Regex("[a-z ]");
        /// <summary>
        /// Set once a keyboard exists and is laid out, by either the desktop tutorial or
        /// Sentence_State.
        /// </summary>
        private bool _keyboardInitialized;
        /// <summary>
        /// The character from the last accepted key, judged in CheckSpelling_State.
        /// </summary>
        private char _lastLetterEntered;
        /// <summary>
        /// Letter slots for the current word, disposed and replaced for each question.
        /// </summary>
        private SpellingWord _spellWordCloze;
        private IAudio _instruct5;
        private IAudio _wordAudio;
        /// <summary>
        /// One keyboard serves the tutorial, the question rounds, spelling and the match. Each
        /// phase attaches and removes its own handlers.
        /// </summary>
        private IKeyboardSprite _keyboardSprite;
        private bool _sfxInitialized;
        private IAudio _correctSfx;
        private IAudio _incorrectSfx;

        [State(SPELLING_STATE)]
        public void Spelling_State() {
            // Case 0 hides the goal round and builds the slots, 1 lays out the word and the
            // keyboard, 2 starts the instruction and word audio, 3 flashes the first slot, and 4
            // opens input. Keys then go to KeyPressed, which moves to CHECK_SPELLING_STATE.
            switch (StateManager.Interaction) {
                case 0:
                    _ball.Location = OFFSCREEN;
                    _ball.Visible = false;
                    DisableUserInput();
                    // Taps on the sentence box no longer replay the sentence while spelling.
                    _sentenceBox.Disable();
                    // Cleared so the next question starts with normal correct-word feedback.
                    _scoredIncorrect = false;
                    _clozeSentenceText.Visible = false;
                    _instruct5 = InitializeAudio("GG_5_mel", AudioType.Instruction, AudioRequirement.Required, true);
                    // Audio for the target word. It is played after the spelling instruction and
                    // again in the success feedback.
                    _wordAudio = InitializeAudio(_data.Sentences[_questionIndex].TargetWordAudio, AudioType.Instruction, AudioRequirement.Required, true);
                    // Built from the blank pattern for this question. SpellingWord shows how the
                    // pattern becomes slots.
                    _spellWordCloze = new SpellingWord(this, _data.SpellingGameBlanks[_questionIndex]);
                    _currentWordIndex = 0;
                    _numberOfLettersCorrect = 0;
                    HideSpaceMan();
                    // Both handlers stay attached until GoToNextQuestion removes them.
                    _keyboardSprite.KeyPressBegan += KeyPressBegan;
                    _keyboardSprite.KeyPressed += KeyPressed;
                    break;
                case 1:
                    _spellWordCloze.SetupWord();
                    // This centres the word around 282.5 px into the sentence box.
                    _spellWordCloze.Location = new Point(_sentenceBox.ScreenX + 282.5 - _spellWordCloze.Width / 2d, 5);
                    ScaleWordClozeToFitBox();
                    // Undoes the tutorial's 0.3 scale and half opacity.
                    _keyboardSprite.Scale(1);
                    _keyboardSprite.Opacity = 1;
                    _keyboardSprite.ZIndex = 20;
                    // Keyboard devices type on physical keys, so the on-screen keyboard stays
                    // offscreen. Touch screens show it at KEYBOARD_LOC.
                    if (!IsTouchScreen) {
                        _keyboardSprite.Location = OFFSCREEN;
                    }
                    else {
                        _keyboardSprite.Location = KEYBOARD_LOC;
                    }
                    _keyboardSprite.Visible = true;
                    _keyboardSprite.Enable();
                    _spellWordCloze.Visible = true;
                    break;
                case 2:
                    // Not waited on, so the pupil can start typing while the instruction plays,
                    // and KeyPressBegan then cuts it off.
                    AudioManager.PlayInstruction(new AudioSequence(_instruct5, _wordAudio), false);
                    break;
                case 3:
                    // The flashing underscore marks the slot that the next letter fills.
                    _spellWordCloze.Letters[_currentWordIndex].Underscore.StartFlashing();
                    break;
                case 4:
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Any key press cuts off the instruction audio so the pupil hears the result at once.
        /// </summary>
        private void KeyPressBegan(object sender, InputArgs args) {
            AudioManager.InterruptAudio();
        }

        private void KeyPressed(object sender, InputArgs args) {
            // Cleared for each key. CheckSpelling_State sets it again when the letter is right.
            _correctLetterPressed = false;
            // The pattern matches one lowercase letter or space anywhere in InputText. Uppercase
            // letters, digits and arrow keys are ignored and never reach the checking state.
            if (ALPHABET_AND_SPACE.IsMatch(args.InputText)) {
                // Only the last character is kept, even if InputText holds more.
                _lastLetterEntered = args.LastInputChar;
                // Each accepted key runs CheckSpelling_State. When that state ends without
                // finishing the word, it idles until the next key.
                StateManager.GoToState(CHECK_SPELLING_STATE);
            }


        }

        /// <summary>
        /// Shows the three player goals with their labels and the figure, and clears gray left by
        /// earlier misses. Labels are null in the match, so the null check lets the match reuse
        /// this method.
        /// </summary>
        private void ShowSpaceMan() {
            for (int index = 0; index < NUMBER_OF_GOALS; ++index) {
                _playerGoals[index].GoalGraphic.Visible = true;
                if (_playerGoals[index].Phrase != null) {
                    if(_playerGoals[index].Phrase.IsGrayed)
                        _playerGoals[index].Phrase.Ungray();
                    _playerGoals[index].Phrase.Visible = true;
                }
                if(_playerGoals[index].GoalGraphic.IsGrayed)
                    _playerGoals[index].GoalGraphic.Ungray();
                _player.Container.Visible = true;
            }
        }

        /// <summary>
        /// Hides the figure, the goals and their labels while the pupil types.
        /// </summary>
        private void HideSpaceMan() {
            _player.Container.Visible = false;
            for (int index = 0; index < NUMBER_OF_GOALS; ++index) {
                _playerGoals[index].GoalGraphic.Visible = false;
                if(_playerGoals[index].Phrase != null)
                    _playerGoals[index].Phrase.Visible = false;
            }
        }

        /// <summary>
        /// Used by FinishGame to disable the figure's container when the match ends.
        /// </summary>
        private void DisableSpaceMan() {
            _player.Container.Disable();
        }

        /// <summary>
        /// Words longer than 10 letters are scaled to 10/length. For example, 12 letters give about
        /// 0.83 and are nudged by the 2 extra characters.
        /// </summary>
        private void ScaleWordClozeToFitBox() {
            // The length of the blank pattern drives the scale. Words of 10 letters or fewer keep
            // scale 1 and the position set in Spelling_State.
            if (_data.SpellingGameBlanks[_questionIndex].Length > 10) {
                int extraChars = _data.SpellingGameBlanks[_questionIndex].Length - 10;
                _spellWordCloze.Scale(10d / _data.SpellingGameBlanks[_questionIndex].Length);
                // For 12 letters the word moves 2 px right and down to y 5 + 3 * 2 = 11.
                _spellWordCloze.Location = new Point(_sentenceBox.ScreenX + 282.5 - _spellWordCloze.Width / 2d + extraChars, 5 + 3 * extraChars);
            }
        }
        #endregion State 7
        #region State 8
        //Check Spelling Answer

        /// <summary> DISPLAYS UNDERSCORE WHERE INCORRECT ANSWER WAS </summary>
        [State(CHECK_SPELLING_STATE)]
        public void CheckSpelling_State() {
            // Runs for each accepted key: 0 judges the letter, 1 replaces a wrong one once its
            // sound ends, 2 reopens the keyboard and moves the flashing cursor, and 3 leaves for
            // feedback once every slot is filled.
            switch (StateManager.Interaction) {
                case 0:
                    _numIncorrect = 0;
                    if (NotFinishedSpellingWord()) {
                        // The flash stops on the slot being judged. Case 2 starts it on the next
                        // one.
                        _spellWordCloze.Letters[_currentWordIndex].Underscore.StopFlashing();

                        // A typed letter counts only if it equals the target word's character at
                        // the current position. The comparison is case-sensitive, and the
                        // keystroke regex only lets lowercase letters and space through.
                        if (_lastLetterEntered == _data.Sentences[_questionIndex].TargetWord[_currentWordIndex]) {
                            // Played at half volume and not waited on, so typing can go on at
                            // once.
                            AudioManager.PlaySfx(_correctSfx, 0.5f, false);
                            // A right letter is written in black and the cursor moves on at once.
                            _spellWordCloze.Letters[_currentWordIndex].ClozeLetter.SetText("" + _lastLetterEntered);
                            _spellWordCloze.Letters[_currentWordIndex].ClozeLetter.SetColor(Colors.Black);
                            _currentWordIndex++;
                            _numberOfLettersCorrect++;
                            _correctLetterPressed = true;
                        }
                        else {
                            // Keys are blocked while the wrong-letter sound plays. Case 2
                            // re-enables them.
                            _keyboardSprite.Disable();
                            StateManager.WaitFor(AudioManager.Play(_incorrectSfx, false));
                            // The wrong letter stays in its slot in orange for the length of the
                            // sound.
                            _spellWordCloze.Letters[_currentWordIndex].ClozeLetter.SetText("" + _lastLetterEntered);
                            _spellWordCloze.Letters[_currentWordIndex].ClozeLetter.SetColor(Colors.Orange);
                        }
                    }
                    break;
                case 1:
                    // A wrong letter is shown in orange until the incorrect sound finishes. It is
                    // then replaced by the right letter and the cursor still advances, so the
                    // pupil is never stuck on one blank. _numberOfLettersCorrect is not increased,
                    // so the word ends in the incorrect-spelling state.
                    if (NotFinishedSpellingWord() && !_correctLetterPressed) {
                        _spellWordCloze.Letters[_currentWordIndex].ClozeLetter.SetText("" + _data.Sentences[_questionIndex].TargetWord[_currentWordIndex]);
                        _spellWordCloze.Letters[_currentWordIndex].ClozeLetter.SetColor(Colors.Black);
                        _currentWordIndex++;
                    }
                    break;
                case 2:
                    // The keyboard is back on for the next letter, whether the last one was right
                    // or wrong.
                    _keyboardSprite.Enable();
                    if (NotFinishedSpellingWord()) {
                        _spellWordCloze.Letters[_currentWordIndex].Underscore.StartFlashing();
                    }
                    break;
                case 3:
                    // The word is judged only once every position is filled. It counts as correct
                    // only when each letter was right the first time. For example, 4 of 5 right
                    // goes to INCORRECT_SPELLING_STATE.
                    if (_currentWordIndex == _data.Sentences[_questionIndex].TargetWord.Length) {
                        StateManager.GoToState(_numberOfLettersCorrect == _data.Sentences[_questionIndex].TargetWord.Length ? CORRECT_SPELLING_STATE : INCORRECT_SPELLING_STATE);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// True while slots remain. For a 5-letter word the index is 5 after the fifth letter and
        /// this returns false, which keeps the steps above from reading past the last slot.
        /// </summary>
        private bool NotFinishedSpellingWord() {
            return _currentWordIndex < _spellWordCloze.Letters.Length;
        }
        #endregion State 8
        #region State 11
        //Correct Spelling Feedback
        /// <summary> DISPLAY SPELLED WORD - FEEDBACK - CONTINUE </summary>
        [State(CORRECT_SPELLING_STATE)]
        public void CorrectSpelling_State() {
            // Marks the spelling dot, plays cheering and then the word with praise, adds time
            // through AddTime_State, and moves to the next question.
            switch (StateManager.Interaction) {
                case 0:
                    // Dot 2 * _questionIndex + 1 is the spelling step, so question 0 writes dot 1.
                    if (_numIncorrect == 0)
                        _progressDots.SetStatus(ProgressDotStatus.CorrectFirstTry, _questionIndex * 2 + 1);
                    else if (_numIncorrect == 1)
                        _progressDots.SetStatus(ProgressDotStatus.CorrectAfter1Failure, _questionIndex * 2 + 1);
                    // No more typing once the word is judged.
                    _keyboardSprite.Disable();
                    StateManager.WaitFor(AudioManager.Play(_crowdCheerSfx, false));
                    break;
                case 1:
                    // The word is read again, followed by the praise line.
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_wordAudio, _niceJobAudio), false));
                    break;
                case 2:
                    // Saves interaction 2 of this state, so AddTime_State returns to interaction
                    // 3.
                    GoToAddTimeState();
                    break;
                case 3:
                    GoToNextQuestion();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Ends the current question. The index moves on, the spelling slots are freed, the
        /// spelling handlers are removed and the keyboard is hidden before the next state starts.
        /// </summary>
        private void GoToNextQuestion() {
            _questionIndex++;
            _spellWordCloze.Dispose();
            _spellWordCloze = null;
            _keyboardSprite.KeyPressBegan -= KeyPressBegan;
            _keyboardSprite.KeyPressed -= KeyPressed;
            _keyboardSprite.Visible = false;
            _keyboardSprite.Disable();
            // Questions run from index 0 to 3. After the fourth spelling word the match starts
            // instead of another sentence.
            StateManager.GoToState(_questionIndex > 3 ? GAME_STATE : SENTENCE_STATE);
        }
        #endregion State 11
        #region State 12
        //Incorrect Spelling Feedback
        private IAudio _niceTryAudio;
        private IAudio _tryAnotherWordAudio;

        /// <summary> INCORRECT SPELLING FEEDBACK - CONTINUE </summary>
        [State(INCORRECT_SPELLING_STATE)]
        public void IncorrectSpelling_State() {
            // Marks the spelling dot as missed, waits briefly, plays a closing or next-word line,
            // and goes on without adding time.
            switch (StateManager.Interaction) {
                case 0:
                    // Both lines are loaded, and case 2 picks one by question index.
                    _tryAnotherWordAudio = InitializeAudio("GG_19_mel", AudioType.Instruction, AudioRequirement.Required, true);
                    _niceTryAudio = InitializeAudio("GG_20_mel", AudioType.Instruction, AudioRequirement.Required, true);
                    // Spelling dot 2 * _questionIndex + 1 is marked as missed.
                    _progressDots.SetStatus(ProgressDotStatus.FailureBeforeSuccess, _questionIndex * 2 + 1);
                    _keyboardSprite.Disable();
                    break;
                case 1:
                    // A 250 ms pause before the spoken line.
                    StateManager.WaitFor(Delay(250));
                    break;
                case 2:
                    // Index 3 is the last question, so the closing line plays there instead of the
                    // "try another word" prompt.
                    StateManager.WaitFor(_questionIndex == 3 ? AudioManager.Play(_niceTryAudio, false) : AudioManager.Play(_tryAnotherWordAudio, false));
                    break;
                case 3:
                    GoToNextQuestion();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion State 12
        #region State 15
        private IAudio _instruct8;
        private IAudio _instruct14;
        private bool _tutorialPlayerDefended = false;
        private bool _tutorialPlayerThrewBall = false;
        private bool _alwaysOpponentTurn = false;
        /// <summary>
        /// This is the touch tutorial inside the match. The pupil throws first, then must defend
        /// one opponent shot.
        /// </summary>
        [State(TUTORIAL_TABLET_STATE)]
        public void TutorialTablet_State() {
            // Case 0 loads the tutorial audio, 1 and 2 give the ball and explain, 3 starts both
            // timers, 4 waits for a throw to land, 5 and 6 explain defending, 7 waits for a
            // defence, 8 and 9 finish the exchange and play the closing line, and 10 returns to
            // Game_State.
            switch (StateManager.Interaction) {
                case 0:
                    // _backgroundTimer is not running yet, so goals hit here are handled by
                    // TutorialTabletTimerHandler and never scored.
                    _tutorialTimer = InitializeActivityTimer(INTRO_TIMER_MILLISECONDS, TutorialTabletTimerHandler, true);
                    _instruct8 = InitializeAudio("GG_8_mel", AudioType.Instruction, AudioRequirement.Required, true);
                    _instruct14 = InitializeAudio("GG_14_mel", AudioType.Instruction, AudioRequirement.Required, true);
                    _instruct21 = InitializeAudio("GG_21_mel", AudioType.Instruction, AudioRequirement.Required, true);
                    _instruct25 = InitializeAudio("GG_25_mel", AudioType.Instruction, AudioRequirement.Required, true);
                    break;
                case 1:
                    _playersTurn = true;
                    // The pupil holds the ball and has the turn for the throw step.
                    GiveBallBackToPlayer();
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct21, false));
                    break;
                case 3:
                    _tutorialTimer.Start();
                    // The opponent starts moving now. Game_State interaction 6 resumes this same
                    // timer after the tutorial pauses it.
                    _opponentTimer.Start();
                    EnableUserInput(15000, false);
                    if (IsTouchScreen)
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct8, false));
                    break;
                case 4:
                    // Waits for a throw that has landed on a goal. The tutorial handler sets the
                    // flag on contact once the ball has stopped.
                    if(!_tutorialPlayerThrewBall || _ballMovingEvent != null) {
                        StateManager.RepeatInteraction();
                        return;
                    }
                    break;
                case 5:
                    for (int index = 0; index < NUMBER_OF_GOALS; ++index) {
                        _playerGoals[index].GoalGraphic.Unhighlight();
                    }
                    // Input and the tutorial timer are held while the defending instruction plays,
                    // and AudioManager_AudioStarted makes the opponent goals flash during it.
                    _tutorialTimer.Pause();
                    DisableUserInput();
                    if (IsTouchScreen)
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct14, false));
                    break;
                case 6:
                    _tutorialTimer.Resume();
                    EnableUserInput(15000, false);
                    // From now on any goal hit hands the ball to the opponent until the pupil has
                    // defended, so the opponent always gets a shot to defend against.
                    _alwaysOpponentTurn = true;
                    break;
                case 7:
                    // The tutorial waits until the pupil has defended, the ball has stopped and
                    // the opponent no longer holds it.
                    if(!_tutorialPlayerDefended || _ballMovingEvent != null || _opponent.HasBall) {
                        StateManager.RepeatInteraction();
                        return;
                    }
                    break;
                case 8:
                    // If the opponent still holds the ball, it throws once more and the turn
                    // returns to the pupil with a fresh hold counter.
                    if (_opponent.HasBall) {
                        _opponent.HasBall = false;
                        _opponent.ThrowBall();
                        _playersTurn = true;
                        _playerHoldingBallSeconds = 0;
                        _forcedToThrow = false;
                    }
                    break;
                case 9:
                    // The opponent pauses during the closing line. Game_State resumes it.
                    _opponentTimer.Pause();
                    DisableUserInput();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct25, false));
                    break;
                case 10:
                    _tutorialTimer.Stop();
                    // Game_State saved interaction 3 before coming here, so the match continues at
                    // interaction 4.
                    StateManager.GoToState(_lastState, (_lastInteraction + 1));
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion State 15
        #region State 9
        //Gameplay Between Child and Kid
        private IAnimation _opponentMovingAnimation;
        /// <summary>
        /// Opponent animations: either the blue set or the reused red set, depending on device
        /// memory.
        /// </summary>
        private IAnimation _opponentMovingWithBallAnimation;
        private IAnimation _opponentThrowBallAnimation1;
        private IAnimation _opponentThrowBallAnimation2;
        private IAnimation _opponentBlockAnimation1;
        private IAnimation _opponentBlockAnimation2;
        /// <summary>
        /// Invisible 680x500 touch area over the pitch. Taps on it move the figure up or down.
        /// </summary>
        private IRectangleSprite _hitbox;
        /// <summary>
        /// Alternates the opponent between the bottom and top player goals in one branch of
        /// OpponentMovementHandler.
        /// </summary>
        private bool _opponentMovedDown = false;
        /// <summary>
        /// Speed multiplier for the opponent's rebound after a block. 1 is normal and 2 is twice as
        /// fast.
        /// </summary>
        private float _opponentBlockBallSpeed;
        private IAudio _instruct13;
        /// <summary>
        /// Wait handle of the opponent's current move. OpponentMovementHandler sets it and
        /// OpponentMoveCompleted clears it.
        /// </summary>
        private WaitEvent _opponentMoving;
        /// <summary>
        /// Set when a tap attaches PlayerThrowAfterMoveCompleted, and cleared when that handler
        /// throws.
        /// </summary>
        private bool _playerMoved = false;
        /// <summary>
        /// Set when the pupil deflects a shot and cleared when possession changes. While it is set,
        /// the opponent heads for the rebound's target goal.
        /// </summary>
        private bool _playerBlockedBall;
        /// <summary>
        /// Makes the automatic throw for a held ball happen only once per possession.
        /// </summary>
        private bool _forcedToThrow = false;
        /// <summary>
        /// Whole seconds the pupil has held the ball this turn. SecondEvent counts them, and
        /// HandleBallPossession and the tablet tutorial reset them.
        /// </summary>
        private int _playerHoldingBallSeconds = 0;
        private IAudio _whistleStartSfx;
        private IAudio _gameOverAudio;

        /// <summary>
        /// The goal the ball was last aimed at or scored in. MoveBallTowardGoal and the scoring
        /// code set it, GameScoredGoal_State highlights it, and HandleBallPossession clears it.
        /// </summary>
        private IGraphic _selectedGoal;
        /// <summary> SETS UP GAME - USER THROWS GAME - OPPONENT AT TIMERS MOVES/THROWS BALL TOWARD PLAYER </summary>
        [State(GAME_STATE)]
        public void Game_State() {
            // Case 0 removes the sentence goals and loads the match assets, and 1 builds the
            // opponent and wires the events. Cases 2 to 5 give the instruction, the optional
            // tablet tutorial, the ball and the whistle, and 6 starts the timers. The default
            // branch then checks on each pass whether the match has ended.
            switch (StateManager.Interaction) {
                case 0:
                    DisableUserInput();
                    // Stopped for good, so SentenceTimerHandler no longer judges words during the
                    // match.
                    _sentenceTimer.Stop();

                    //Dispose of unnecessary graphics
                    _sentenceBox.Dispose();
                    // The word labels and word goals are disposed. The Goal objects stay and get
                    // new graphics in the loop below.
                    _playerGoals[0].Phrase.Dispose();
                    _playerGoals[1].Phrase.Dispose();
                    _playerGoals[2].Phrase.Dispose();
                    _playerGoals[0].GoalGraphic.Dispose();
                    _playerGoals[1].GoalGraphic.Dispose();
                    _playerGoals[2].GoalGraphic.Dispose();
                    _playerGoals[0].GoalHighlight.Dispose();
                    _playerGoals[1].GoalHighlight.Dispose();
                    _playerGoals[2].GoalHighlight.Dispose();
                    // The rebound speed starts at normal.
                    _opponentBlockBallSpeed = 1;
                    // A reported size of 0 means unknown and takes the normal path. On low-memory
                    // devices the red team set is reused with a hue shift and mirrored instead of
                    // loading a second set.
                    if(Application.SystemMemorySize > 0 && Application.SystemMemorySize < LOW_MEMORY_THRESHOLD) {
                        _opponentMovingAnimation = InitializeAnimation("redTeamMoving", null);
                        _opponentMovingWithBallAnimation = InitializeAnimation("redTeamMovingBall", null);
                        _opponentThrowBallAnimation1 = InitializeAnimation("redTeamPass1", null);
                        _opponentThrowBallAnimation2 = InitializeAnimation("redTeamPass2", null);
                        _opponentBlockAnimation1 = InitializeAnimation("redTeamBlock1", null);
                        _opponentBlockAnimation2 = InitializeAnimation("redTeamPass2", null);
                        // The hue shift is attached as a highlight effect and switched on by the
                        // Highlight calls below.
                        _opponentMovingAnimation.HighlightEffect = new HSVEffect { HueShift = LOW_MEMORY_HUE_SHIFT_VALUE };
                        _opponentMovingWithBallAnimation.HighlightEffect = new HSVEffect { HueShift = LOW_MEMORY_HUE_SHIFT_VALUE };
                        _opponentThrowBallAnimation1.HighlightEffect = new HSVEffect { HueShift = LOW_MEMORY_HUE_SHIFT_VALUE };
                        _opponentThrowBallAnimation2.HighlightEffect = new HSVEffect { HueShift = LOW_MEMORY_HUE_SHIFT_VALUE };
                        _opponentBlockAnimation1.HighlightEffect = new HSVEffect { HueShift = LOW_MEMORY_HUE_SHIFT_VALUE };
                        _opponentBlockAnimation2.HighlightEffect = new HSVEffect { HueShift = LOW_MEMORY_HUE_SHIFT_VALUE };
                        _opponentMovingAnimation.Highlight();
                        _opponentMovingWithBallAnimation.Highlight();
                        _opponentThrowBallAnimation1.Highlight();
                        _opponentThrowBallAnimation2.Highlight();
                        _opponentBlockAnimation1.Highlight();
                        _opponentBlockAnimation2.Highlight();
                    }
                    else {
                        _opponentMovingAnimation = InitializeAnimation("blueTeamMoving", null);
                        _opponentMovingWithBallAnimation = InitializeAnimation("blueTeamMovingBall", null);
                        _opponentThrowBallAnimation1 = InitializeAnimation("blueTeamPass1", null);
                        _opponentThrowBallAnimation2 = InitializeAnimation("blueTeamPass2", null);
                        _opponentBlockAnimation1 = InitializeAnimation("blueTeamBlock1", null);
                        _opponentBlockAnimation2 = InitializeAnimation("blueTeamPass2", null);
                    }
                    // The keyboard stays offscreen but visible, and the movement handler removed
                    // before spelling is attached again.
                    _keyboardSprite.Location = OFFSCREEN;
                    _keyboardSprite.Visible = true;
                    _keyboardSprite.KeyPressed += PlayerMovementKeyPressed;
                    _hitbox = InitializeRectangleSprite(null);
                    _hitbox.Width = 680;
                    _hitbox.Height = 500;
                    _opponentGoals = new Goal[NUMBER_OF_GOALS];
                    // The match timers are created here but only started in interaction 6, or
                    // earlier by the tablet tutorial in the opponent timer's case.
                    _opponentTimer = InitializeActivityTimer(OPPONENT_MOVEMENT_TIMER_MILLISECONDS, OpponentMovementHandler, true);
                    _backgroundTimer = InitializeActivityTimer(GAME_TIMER_MILLISECONDS, GameTimerHandler, true);
                    
                    for (int index = 0; index < NUMBER_OF_GOALS; index++) {
                        //CREATE OPPONENT GOALS
                        IGraphic opponentGoal = InitializeGraphic("bad_goal", null);
                        IGraphic playerGoal = InitializeGraphic("good_goal", null);
                        // Same Goal object with a new graphic, so the match goals keep their slot
                        // order.
                        _playerGoals[index].GoalGraphic = playerGoal;
                        _playerGoals[index].GoalHighlight = InitializeGraphic("good_goal_hi", playerGoal);
                        _playerGoals[index].GoalGraphic.HighlightSprite = _playerGoals[index].GoalHighlight;
                        _opponentGoals[index] = new Goal {
                            GoalGraphic = opponentGoal,
                            GoalHighlight = InitializeGraphic("bad_goal_hi", opponentGoal),
                            Phrase = null
                        };
                        _opponentGoals[index].ZIndex = 8;
                        _opponentGoals[index].GoalGraphic.HighlightSprite = _opponentGoals[index].GoalHighlight;
                        _opponentGoals[index].GoalHighlight.Location = Point.Origin;
                        _opponentGoals[index].GoalHighlight.Visible = false;
                        // Both sides' goals share z-index 8, below the figures at 10.
                        _playerGoals[index].ZIndex = 8;
                        _playerGoals[index].GoalHighlight.Location = Point.Origin;
                        _playerGoals[index].GoalHighlight.Visible = false;
                        // On touch screens a tap on a goal runs the figure to it and throws.
                        if (IsTouchScreen) {
                            _playerGoals[index].GoalGraphic.Pressed += PlayerGoalPressed;
                            _playerGoals[index].GoalGraphic.Enable();
                        }
                        // Null labels make Goal.Location and ShowSpaceMan skip the text.
                        _playerGoals[index].Phrase = null;
                    }

                    _redScoreboard = InitializeGraphic("redScoreboard", null);
                    _blueScoreboard = InitializeGraphic("blueScoreboard", null);
                    // Both scores start at 0.
                    _playerScoreCounter = InitializeGraphicalCounter("good_score", PLAYER_SCORE_LOC, 0, SECOND_INCORRECT_WORD_STATE, 0, false, true);
                    _playerScoreCounter.ZIndex = 25;
                    _opponentScoreCounter = InitializeGraphicalCounter("bad_score", OPPONENT_SCORE_LOC, 0, SECOND_INCORRECT_WORD_STATE, 0, false, true);
                    _opponentScoreCounter.ZIndex = 25;
                    _whistleStartSfx = InitializeAudio("whistleStart", AudioType.SFX, AudioRequirement.Required, true);
                    _gameOverAudio = InitializeAudio("gameOver", AudioType.SFX, AudioRequirement.Required, true);
                    _instruct13 = InitializeAudio("GG_13_mel", AudioType.Instruction, AudioRequirement.Required, true);
                    // Counts the clock down once a second.
                    _secondEventTimer = InitializeActivityTimer(COUNTDOWN_TIMER_MILLISECONDS, SecondEvent, true);
                    break;
                case 1:
                    _opponentMovingAnimation.RegPoint = OPPONENT_ANIM_REGPOINT;
                    _opponentMovingWithBallAnimation.RegPoint = OPPONENT_ANIM_REGPOINT;
                    _opponentThrowBallAnimation1.RegPoint = OPPONENT_ANIM_REGPOINT;
                    _opponentThrowBallAnimation2.RegPoint = OPPONENT_ANIM_REGPOINT;
                    _opponentBlockAnimation1.RegPoint = OPPONENT_ANIM_REGPOINT;
                    _opponentBlockAnimation2.RegPoint = OPPONENT_ANIM_REGPOINT;
                    // The reused red animations face the player's way, so they are flipped to face
                    // left.
                    if(Application.SystemMemorySize > 0 && Application.SystemMemorySize < LOW_MEMORY_THRESHOLD) {
                        _opponentMovingAnimation.FlipHorizontally();
                        _opponentMovingWithBallAnimation.FlipHorizontally();
                        _opponentThrowBallAnimation1.FlipHorizontally();
                        _opponentThrowBallAnimation2.FlipHorizontally();
                        _opponentBlockAnimation1.FlipHorizontally();
                        _opponentBlockAnimation2.FlipHorizontally();
                    }
                    _opponent = new Player(this, _opponentMovingAnimation, _opponentMovingWithBallAnimation, _opponentThrowBallAnimation1,
                                           _opponentThrowBallAnimation2, _opponentBlockAnimation1, _opponentBlockAnimation2);
                    // Scoreboard backgrounds for the pupil and the opponent.
                    _redScoreboard.Location = new Point(300, 21);
                    _blueScoreboard.Location = new Point(401, 21);
                    _opponent.ZIndex = 10;
                    // The pupil stands at x 150 and shoots right at goals at x 700. The opponent
                    // stands at x 630 and shoots left at goals at x 16.
                    _opponent.Location = new Point(630, 355);

                    _hitbox.ZIndex = 25;
                    // The hitbox starts at the top of the opponent goals and covers the pitch.
                    _hitbox.Location = new Point(16, 98);
                    _opponentGoals[0].Location = new Point(16, 98);
                    _opponentGoals[1].Location = new Point(16, 265);
                    _opponentGoals[2].Location = new Point(16, 431);
                    _playerGoals[0].Location = new Point(700, 98);
                    _playerGoals[1].Location = new Point(700, 265);
                    _playerGoals[2].Location = new Point(700, 431);

                    if (IsTouchScreen) {
                        _hitbox.Pressed += HitBoxPressed;
                        _hitbox.Enable();
                    }
                    // In the match, running to a position no longer throws by itself. Throws now
                    // come from PlayerThrowAfterMoveCompleted or the keys, and
                    // HandlePlayerThrowBallAtGoal stays attached to launch touch throws at
                    // _clickedGoal.
                    _player.Container.MoveCompleted -= PlayerMoveCompleted;
                    // Blocks, opponent moves, opponent throws and opponent blocks are all wired
                    // here, now that the opponent exists.
                    _player.BlockCompleted += HandlePlayerBlockBall;
                    _opponent.Container.MoveCompleted += OpponentMoveCompleted;
                    _opponent.ThrowCompleted += HandleOpponentThrowBall;
                    _opponent.BlockCompleted += HandleOpponentBlockBall;
                    // Shows the match goals and the figure.
                    ShowSpaceMan();
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct13, false));
                    break;
                case 3:
                    // The tablet tutorial runs with this state saved, and comes back at the next
                    // interaction.
                    if (IsFirstTimeEver && IsTouchScreen) {
                        _lastState = StateManager.State;
                        _lastInteraction = StateManager.Interaction;
                        StateManager.GoToState(TUTORIAL_TABLET_STATE);
                    }
                    break;
                case 4:
                    // The pupil always starts the match with the ball.
                    GiveBallBackToPlayer();
                    break;
                case 5:
                    StateManager.WaitFor(AudioManager.Play(_whistleStartSfx, false));
                    break;
                case 6:
                    if(!IsTouchScreen)
                        _keyboardSprite.Enable();
                    // The pupil has the first turn.
                    _playersTurn = true;
                    _playerScoreCounter.Visible = true;
                    _opponentScoreCounter.Visible = true;
                    // The tablet tutorial already started and paused the opponent timer, so here
                    // it is resumed instead of started.
                    if (IsFirstTimeEver && IsTouchScreen) {
                        _opponentTimer.Resume();
                    }
                    else {
                        _opponentTimer.Start();
                    }
                    // The match timers run from here until FinishGame, or until SecondEvent stops
                    // the countdown.
                    _backgroundTimer.Start();
                    _secondEventTimer.Start();
                    UserInput.Enable();
                    NavBar.LegacyHide(false);
                    TimeOutManager.Stop();
                    break;
                default:
                    // The match ends only when the clock reads 0:00 and no ball is still flying,
                    // so the last shot can land.
                    if (_secondsRemaining.Number <= 0 && _minutesRemaining.Number <= 0 && _ballMovingEvent == null) {
                        FinishGame();
                    }
                    else
                        StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion State 9
        #region State 16
        [State(GAME_SCORED_GOAL_STATE)]
        public void GameScoredGoal_State() {
            // Case 0 freezes input and shows the scored goal, 1 plays the goal sound, 2 cheers or
            // boos, passes the ball and updates the score, and 3 returns to the match loop.
            switch (StateManager.Interaction) {
                case 0:
                    //DISABLE STUFF
                    UserInput.Disable();
                    // GameTimerHandler set _selectedGoal just before switching here.
                    _selectedGoal.Highlight();
                    // The ball is detached and parked offscreen, so it stays off every goal while
                    // this state runs.
                    _ball.ChangeParentTo(null);
                    _ball.Location = OFFSCREEN;
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlaySfx(_goalScoreSfx, 1f, false));
                    break;
                case 2:
                    UserInput.Enable();
                    // Cheering when the pupil scored, booing otherwise.
                    AudioManager.PlaySfx(_playerScored ? _crowdCheerSfx : _crowdBooSfx, 1f, false);
                    UnhighlightAllGoals();
                    // Switches possession and clears the targeting state. The score update after
                    // it reads only the scored flags.
                    HandleBallPossession();
                    HandleScoreboardUpdate();
                    break;
                case 3:
                    // Interaction 7 is the default branch of Game_State, which is the per-tick
                    // end-of-match check.
                    StateManager.GoToState(GAME_STATE, GAME_LOOP_INTERACTION);
                    // This is a guard step that returns to the match loop.
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Touch movement in the match and the tablet tutorial: the tap's y, after clamping,
        /// becomes the figure's new centre.
        /// </summary>
        private void HitBoxPressed(object s, PressEventArgs e) {
            // The touch target is clamped to 185 to 530 so the player cannot walk off the goal
            // area.
            if(e.Point.Y > 530) {
                e.Point = new Point(e.Point.X, 530);
            }
            else if(e.Point.Y < 185) {
                e.Point = new Point(e.Point.X, 185);
            }
            // In the tablet tutorial, any movement from the defend step onward counts as
            // defending.
            if(StateManager.State == TUTORIAL_TABLET_STATE && StateManager.Interaction >= TUTORIAL_PLAYER_DEFEND_INTERACTION) {
                _tutorialPlayerDefended = true;
            }
            // Any running move is cancelled, so the new tap wins.
            _player.Container.StopMovement();
            // Movement takes 10 ms per 6 px of travel. For example, moving 120 px takes 200 ms.
            _player.Container.MoveTo(new Point(_player.Container.X, e.Point.Y - _player.Container.Height / 2), 10 * (float)Math.Abs(_player.Container.Y + _player.Container.Height / 2 - e.Point.Y) / PLAYER_SPEED);
        }

        /// <summary>
        /// A tap on a goal runs the figure to that goal's row. If the figure holds the ball, it
        /// throws when the run ends.
        /// </summary>
        private void PlayerGoalPressed(object s, PressEventArgs e) {
            _clickedGoal = s as IGraphic;
            _player.Container.StopMovement();
            // The same duration rule as HitBoxPressed: 10 ms per 6 px between the figure's centre
            // and the tap.
            _player.Container.MoveTo(new Point(_player.Container.X, _clickedGoal.Y + 40), 10 * (float)Math.Abs(_player.Container.Y + _player.Container.Height / 2 - e.Point.Y) / PLAYER_SPEED);
            // The throw-after-move handler is attached once per possession. It removes itself
            // after throwing, so repeated taps do not queue several throws.
            if(_player.HasBall && !_playerMoved) {
                _playerMoved = true;
                _player.Container.MoveCompleted += PlayerThrowAfterMoveCompleted;
            }
        }

        /// <summary>
        /// Clears the one-shot flag, throws, and detaches itself so the next run does not throw
        /// again.
        /// </summary>
        private void PlayerThrowAfterMoveCompleted(object sender, EventArgs args) {
            _playerMoved = false;
            _player.ThrowBall();
            _player.Container.MoveCompleted -= PlayerThrowAfterMoveCompleted;
        }

        /// <summary>
        /// The match key handler, with the same keys as the tutorial but without the round flags.
        /// </summary>
        private void PlayerMovementKeyPressed(object sender, InputArgs args) {
            switch (args.LastInput) {
                case UP_KEY:
                    HandleUpKeyPress();
                    break;
                case DOWN_KEY:
                    HandleDownKeyPress();
                    break;
                case THROW_KEY:
                    HandleThrowBallKeyPress();
                    break;
            }
        }

        /// <summary>
        /// Called when each opponent move ends. It frees the opponent for the next move and may
        /// throw.
        /// </summary>
        private void OpponentMoveCompleted(object sender, EventArgs args) {
            _opponentMoving = null;
            // No throw happens while the ball is in flight, on the player's turn, mid-throw, or
            // once time has run out.
            if (_ballMovingEvent != null || _playersTurn || _opponent.IsThrowingBall() || (_secondsRemaining.Number <= 0 && _minutesRemaining.Number <= 0)) {
                return;
            }

            _opponentBallCounter++;
            // By default the opponent throws on every third completed move. When the player leads,
            // the threshold is random from 0 to 3, so it may throw on the very next move.
            var ballThrowProb = 3;
            if(_playerScoreCounter != null && _opponentScoreCounter != null) {
                if(_playerScoreCounter.Number > _opponentScoreCounter.Number) {
                    ballThrowProb = RandomFactory.Next(4);
                }
            }
            if(_opponentBallCounter < ballThrowProb) {
                return;
            }
            _opponent.ThrowBall();
            _opponentBallCounter = 0;
        }
        #endregion
        #region State 10
        //Doesn't really do anything statewise - Ending state
        private IGraphic _endingScreen;
        private IAudio _endingAudio;
        private IAudio _endingSfx;
        private IAudio _clickLetsGoAudio;

        [State(FINALE_STATE)]
        public void Finale_State() {
            // Case 0 pauses two seconds, 1 picks the result screen and lines, 2 silences
            // everything, 3 shows the screen and plays the lines, and 4 to 6 offer the LetsGo
            // button.
            switch (StateManager.Interaction) {
                case 0:
                    DisableUserInput();
                    StateManager.WaitFor(Delay(2000));
                    break;
                case 1:
                    // A higher score wins, a lower one loses and equal scores tie. The tie path
                    // loads its own sigh instead of reusing a crowd sound.
                    if (_playerScoreCounter.Number > _opponentScoreCounter.Number) {
                        _endingScreen = InitializeGraphic("youWin", null);
                        _endingAudio = InitializeAudio("GG_10_mel", AudioType.Instruction, AudioRequirement.Required, true);
                        _endingSfx = _crowdCheerSfx;
                    }
                    else if (_opponentScoreCounter.Number > _playerScoreCounter.Number) {
                        _endingScreen = InitializeGraphic("youLose", null);
                        _endingAudio = InitializeAudio("GG_11_mel", AudioType.Instruction, AudioRequirement.Required, true);
                        _endingSfx = _crowdBooSfx;
                    }
                    else {
                        _endingSfx = InitializeAudio("crowdSigh", AudioType.SFX, AudioRequirement.Required, true);
                        _endingScreen = InitializeGraphic("youTie", null);
                        _endingAudio = InitializeAudio("GG_17_mel", AudioType.Instruction, AudioRequirement.Required, true);
                    }
                    _clickLetsGoAudio = InitializeAudio("GG_18_mel", AudioType.Instruction, AudioRequirement.Required, true);
                    break;
                case 2:
                    // Stops the background loop and any goal sounds before the result plays.
                    AudioManager.InterruptAllAudio();
                    break;
                case 3:
                    // The result screen goes on top of everything, at full stage size.
                    _endingScreen.ZIndex = 100;
                    _endingScreen.Location = Point.Origin;
                    if (_endingSfx != null)
                        AudioManager.PlaySfx(_endingSfx, 1.5f, false);
                    StateManager.WaitFor(AudioManager.Play(_endingAudio, false));
                    break;
                case 4:
                    // The LetsGo button is enabled and the bar shown. AudioManager_AudioStarted
                    // flashes the button while the prompt plays.
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false);
                    break;
                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickLetsGoAudio, false));
                    break;
                case 6:
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion State 10
        #region Game Methods

        /// <summary> HANDLES SECONDS COUNTDOWN TIMER </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SecondEvent(object sender, ActivityTimerEventArgs e) {
            // This counts whole seconds the player keeps the ball on their turn. GameTimerHandler
            // reads the count to force a throw.
            if (_playersTurn && _player.HasBall) {
                _playerHoldingBallSeconds++;
            }
            // The countdown borrows a minute when seconds reach zero. For example, 1:00 becomes
            // 0:59 and 0:01 becomes 0:00.
            if (_secondsRemaining.Number > 0) {
                _secondsRemaining.Number -= 1;
            }
            else if (_minutesRemaining.Number > 0) {
                _minutesRemaining.Number -= 1;
                _secondsRemaining.Number = 59;
            }
            // At 0:00 the countdown stops and the whistle plays. Game_State ends the match only
            // once the ball has stopped moving.
            if (_secondsRemaining.Number <= 0 && _minutesRemaining.Number <= 0) {
                _secondEventTimer.Stop();
                AudioManager.PlaySfx(_gameOverAudio, 1f, false);
            }
        }
        /// <summary>
        /// Every move chosen here uses EaseType.SlowInOut and stores its wait handle in
        /// _opponentMoving, which the guard below checks.
        /// </summary>
        private void OpponentMovementHandler(object sender, ActivityTimerEventArgs e) {
            // This skips the tick while a previous move is still running, so moves are not
            // stacked. OpponentMoveCompleted clears _opponentMoving.
            if (_opponent.IsThrowingBall() || _opponentMoving != null)
                return;
            // The opponent only tracks the ball or the player while the player is ahead. Otherwise
            // it wanders between its own goals in fixed 700 ms moves.
            if(_playerScoreCounter != null && _opponentScoreCounter != null && _playerScoreCounter.Number > _opponentScoreCounter.Number) {
                if(_playerScoreCounter.Number - _opponentScoreCounter.Number > 0) { //Changed from 1 to 0 to make stylus version easier for explorers
                    if(_ballMovingEvent != null) {
                        // After the player blocks a shot, the opponent heads for the goal the
                        // rebound is aimed at. Otherwise it follows the ball.
                        if(_playerBlockedBall && _selectedGoal != null) {
                            // The duration is 10 ms per 6 px, so a move of 180 px takes 300 ms.
                            _opponentMoving = _opponent.Container.MoveTo(new Point(_opponent.Container.X, _selectedGoal.Y + 40), 10 * (float)Math.Abs(_opponent.Container.Y - (_selectedGoal.Y + 40)) / PLAYER_SPEED, EaseType.SlowInOut);
                        }
                        else {
                            // Aims 40 px above the ball's y, the same row offset the goal moves
                            // use.
                            double newPos = _ball.Y - 40;
                            // This is the same 185 to 530 band used for touch movement, which
                            // keeps the figure inside the pitch.
                            if(newPos > 530) {
                                newPos = 530;
                            }
                            else if(newPos < 185) {
                                newPos = 185;
                            }
                            _opponentMoving = _opponent.Container.MoveTo(new Point(_opponent.Container.X, newPos), 10 * (float)Math.Abs(_opponent.Container.Y - newPos) / PLAYER_SPEED, EaseType.SlowInOut);
                        }
                    }
                    else if(_ballMovingEvent == null && _playersTurn) {
                        // While no ball is flying on the pupil's turn, the opponent matches the
                        // pupil's height to stand in the way.
                        _opponentMoving = _opponent.Container.MoveTo(new Point(_opponent.Container.X, _player.Container.Y), 10 * (float)Math.Abs(_player.Container.Y - _opponent.Container.Y) / PLAYER_SPEED, EaseType.SlowInOut);
                    }
                    else if(_ballMovingEvent != null || _playersTurn) {
                        //do nothing - can't move
                    }
                    else {
                        // With no ball in play on the opponent's turn, it alternates between the
                        // bottom and top player goals.
                        if(!_opponentMovedDown) {
                            _opponentMoving = _opponent.Container.MoveTo(new Point(_opponent.Container.X, _playerGoals[2].GoalGraphic.Y + 40), 10 * (float)Math.Abs(_opponent.Container.Y - (_playerGoals[2].GoalGraphic.Y + 40)) / PLAYER_SPEED, EaseType.SlowInOut);
                            // The flag flips after each move, so successive moves alternate
                            // between bottom and top.
                            _opponentMovedDown = true;
                        }
                        else {
                            _opponentMoving = _opponent.Container.MoveTo(new Point(_opponent.Container.X, _playerGoals[0].GoalGraphic.Y + 40), 10 * (float)Math.Abs(_opponent.Container.Y - (_playerGoals[0].GoalGraphic.Y + 40)) / PLAYER_SPEED, EaseType.SlowInOut);
                            _opponentMovedDown = false;
                        }
                    }
                }
                else {
                    double newPos = _ball.Y - 40;
                    if(newPos > 530) {
                        newPos = 530;
                    }
                    else if(newPos < 185) {
                        newPos = 185;
                    }
                    var randInt = RandomFactory.Next(3);
                    switch(randInt) {
                        case 0:
                            _opponentMoving = _opponent.Container.MoveTo(new Point(_opponent.Container.X, newPos), 10 * (float)Math.Abs(_opponent.Container.Y - newPos) / PLAYER_SPEED, EaseType.SlowInOut);
                            break;
                        case 1:
                            _opponentMoving = _opponent.Container.MoveTo(new Point(_opponent.Container.X, _opponentGoals[1].GoalGraphic.Y + 40), 700, EaseType.SlowInOut);
                            break;
                        case 2:
                            _opponentMoving = _opponent.Container.MoveTo(new Point(_opponent.Container.X, newPos), 10 * (float)Math.Abs(_opponent.Container.Y - newPos) / PLAYER_SPEED, EaseType.SlowInOut);
                            break;
                    }
                }
            }
            else {
                var randInt = RandomFactory.Next(3);
                switch(randInt) {
                    case 0:
                        _opponentMoving = _opponent.Container.MoveTo(new Point(_opponent.Container.X, _opponentGoals[0].GoalGraphic.Y + 40), 700, EaseType.SlowInOut);
                        break;
                    case 1:
                        _opponentMoving = _opponent.Container.MoveTo(new Point(_opponent.Container.X, _opponentGoals[1].GoalGraphic.Y + 40), 700, EaseType.SlowInOut);
                        break;
                    case 2:
                        _opponentMoving = _opponent.Container.MoveTo(new Point(_opponent.Container.X, _opponentGoals[2].GoalGraphic.Y + 40), 700, EaseType.SlowInOut);
                        break;
                }
            }
        }

        /// <summary>
        /// During the desktop tutorial each tick lights goals the ball touches and returns a
        /// stopped ball to the pupil.
        /// </summary>
        private void TutorialDesktopTimerHandler(object sender, ActivityTimerEventArgs e) {
            for(int i = 0; i < NUMBER_OF_GOALS; ++i) {
                // During the desktop tutorial, goals light up while the ball touches them. The
                // ball returns to the player once it stops on a goal, so the throw can be retried.
                if(_ball.IsCollidingWith(_playerGoals[i].GoalGraphic) && !_playerGoals[i].GoalGraphic.IsGrayed) {
                    if(!_playerGoals[i].GoalGraphic.IsHighlighted) {
                        _playerGoals[i].Highlight();
                    }
                }
                else if(_playerGoals[i].GoalGraphic.IsHighlighted) {
                    _playerGoals[i].Unhighlight();
                }
                // Only a ball that has stopped is taken back, so a flying ball only lights goals
                // as it passes.
                if (_ballMovingEvent == null && _ball.IsCollidingWith(_playerGoals[i].GoalGraphic)) {
                    // Parked behind the figure and hidden: the same hand-over as
                    // GiveBallBackToPlayer.
                    _ball.ZIndex = -1;
                    _ball.ChangeParentTo(_player.Container, true);
                    _ball.Location = PLAYER_BALL_LOC;
                    _ball.Visible = false;
                    _player.HasBall = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Runs every 10 ms in the tablet tutorial. It only acts once the ball has stopped, so a
        /// flight ends before possession changes.
        /// </summary>
        private void TutorialTabletTimerHandler(object sender, ActivityTimerEventArgs e) {
            if(_ballMovingEvent == null) {
                for(int i = 0; i < NUMBER_OF_GOALS; ++i) {
                    // A throw landing on a player goal also marks the tutorial's throw step as
                    // done.
                    if(_ball.IsCollidingWith(_playerGoals[i].GoalGraphic)) {
                        _tutorialPlayerThrewBall = true;
                        _ball.ZIndex = -1;
                        // In the tablet tutorial a goal hits hands the ball to the opponent, but
                        // only until the pupil has defended. After that, possession always comes
                        // back to the pupil.
                        if (_playersTurn || _alwaysOpponentTurn) {
                            if(!_tutorialPlayerDefended) {
                                _ball.ChangeParentTo(_opponent.Container, true);
                                _ball.Location = OPPONENT_BALL_LOC;
                                _ball.Visible = false;
                                _playersTurn = false;
                                _opponent.HasBall = true;
                                break;
                            }
                        }
                        // After the defence, or on the opponent's own turn before
                        // _alwaysOpponentTurn is set, the ball goes back to the pupil.
                        _ball.ChangeParentTo(_player.Container, true);
                        _ball.Location = PLAYER_BALL_LOC;
                        _ball.Visible = false;
                        _playersTurn = true;
                        _player.HasBall = true;
                        break;
                    }
                    else if (_ball.IsCollidingWith(_opponentGoals[i].GoalGraphic)) {
                        // The same hand-over rules apply when the ball stops on an opponent goal.
                        _ball.ZIndex = -1;
                        if (_playersTurn || _alwaysOpponentTurn) {
                            if (!_tutorialPlayerDefended) {
                                _ball.ChangeParentTo(_opponent.Container, true);
                                _ball.Location = OPPONENT_BALL_LOC;
                                _ball.Visible = false;
                                _playersTurn = false;
                                _opponent.HasBall = true;
                                break;
                            }
                        }
                        _ball.ChangeParentTo(_player.Container, true);
                        _ball.Location = PLAYER_BALL_LOC;
                        _ball.Visible = false;
                        _playersTurn = true;
                        _player.HasBall = true;
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Every 10 ms during the question rounds, checks the ball against each goal. The first hit
        /// on an active goal decides the feedback state.
        /// </summary>
        private void SentenceTimerHandler(object sender, ActivityTimerEventArgs e) {
            for (int i = 0; i < NUMBER_OF_GOALS; ++i) {
                if (_ball.IsCollidingWith(_playerGoals[i].GoalGraphic)) {
                    // The correct goal lights up whenever the ball touches it, even in passing.
                    if (_playerGoals[i].IsCorrect) {
                        _playerGoals[i].Highlight();
                    }
                    // Grayed goals are ones already missed, and they are never judged again.
                    if (!_playerGoals[i].GoalGraphic.IsGrayed) {
                        if (_playerGoals[i].IsCorrect) {
                            // Once any wrong goal has been hit for this sentence, a later correct
                            // hit goes to the forced-correct feedback instead of the normal one.
                            StateManager.GoToState(_scoredIncorrect ? FORCE_CORRECT_WORD_STATE : CORRECT_WORD_STATE);
                        } else {
                            // Wrong goals are grayed and disabled, so each can be counted only
                            // once. The first miss gives the reminder video, and later misses have
                            // the word read out again.
                            _numIncorrect++;
                            _playerGoals[i].Unhighlight();
                            _playerGoals[i].GoalGraphic.Disable();
                            _playerGoals[i].GoalGraphic.Gray();
                            _playerGoals[i].Phrase.Gray();
                            StateManager.GoToState(_numIncorrect == 1 ? INCORRECT_WORD_STATE : SECOND_INCORRECT_WORD_STATE);
                        }
                        // Only one goal is judged per tick.
                        break;
                    }
                    // A ball resting on a grayed goal is handed back to the player.
                    if (_ballMovingEvent == null) {
                        GiveBallBackToPlayer();
                    }
                }
            }
        }

        /// <summary>
        /// Each tick handles the forced throw for a held ball, then blocks, then goals.
        /// </summary>
        private void GameTimerHandler(object sender, ActivityTimerEventArgs e) {
            // After more than 9 held seconds, a throw is made for the player exactly once. On
            // touch screens it simulates a press on a random goal, and on keyboard it simulates
            // the throw key. _forcedToThrow is cleared again when possession returns in
            // HandleBallPossession.
            if(_playerHoldingBallSeconds > 9 && _playersTurn && _player.HasBall && _ballMovingEvent == null) {
                if (IsTouchScreen) {
                    if(!_forcedToThrow) {
                        // Goal 0, 1 or 2, chosen at random.
                        int randIndex = RandomFactory.Next(3);
                        _clickedGoal = _playerGoals[randIndex].GoalGraphic;
                        // The simulated press goes through the goal's Pressed event at its
                        // top-left screen point, so the throw follows the same path as a real tap.
                        _clickedGoal.FirePressed(_clickedGoal, new PressEventArgs { Point = new Point(_clickedGoal.ScreenX, _clickedGoal.ScreenY) });
                        _forcedToThrow = true;
                    }
                }
                else {
                    if(!_forcedToThrow) {
                        HandleThrowBallKeyPress();
                        _forcedToThrow = true;
                    }
                }
            }
            // Overlap alone is not a block. The ball's Y must also lie within the body's vertical
            // span, so clipping a corner does not count.
            if (_ballMovingEvent != null && _ball.IsCollidingWith(_opponent.Container) && _ball.Y >= _opponent.Container.Y && _ball.Y <= _opponent.Container.Y + _opponent.Container.Height) {
                // The opponent is checked first. The pupil is only checked if the opponent does
                // not block.
                _opponent.Block();
            }
            else if(_ballMovingEvent != null && _ball.IsCollidingWith(_player.Container) && _ball.Y >= _player.Container.Y && _ball.Y <= _player.Container.Y + _player.Container.Height) {
                _player.Block();
            }
            // Scoring stops the ball and clears _ballMovingEvent before changing state. This
            // prevents the 10 ms timer from scoring the same goal again.
            for (int i = 0; i < NUMBER_OF_GOALS; ++i) {
                // A ball touching a player goal counts as the pupil's goal, whoever threw it.
                if (_ball.IsCollidingWith(_playerGoals[i].GoalGraphic)){
                    _ball.StopMovement();
                    _ballMovingEvent = null;
                    _selectedGoal = _playerGoals[i].GoalGraphic;
                    _playerScored = true;
                    StateManager.GoToState(GAME_SCORED_GOAL_STATE);
                    break;
                }
                if (_ball.IsCollidingWith(_opponentGoals[i].GoalGraphic)) {
                    _ball.StopMovement();
                    _ballMovingEvent = null;
                    _selectedGoal = _opponentGoals[i].GoalGraphic;
                    _opponentScored = true;
                    StateManager.GoToState(GAME_SCORED_GOAL_STATE);
                    break;
                }
            }
        }
        /// <summary>
        /// These highlights follow the audio, so each visual cue lasts exactly as long as its line.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e) {
            if (e.Audio == _instruct1) {
                // The first instruction highlights the whole clock.
                _timerBox.Highlight();
                _timerColon.Highlight();
                _minutesRemaining.Highlight();
                _secondsRemaining.Highlight();
            }
            else if(e.Audio == _instruct3 || e.Audio == _instruct8) {
                // The throw instructions make all three player goals flash.
                for(int i = 0; i < NUMBER_OF_GOALS; ++i) {
                    _playerGoals[i].GoalGraphic.StartFlashing();
                }
            }
            else if(e.Audio == _sentenceAudio || e.Audio == _correctSentenceAudio) {
                // The sentence box lights while either the blanked or the full sentence is read.
                _sentenceBox.Highlight();
            }
            else if(e.Audio == _correctWordAudio) {
                for(int i = 0; i < NUMBER_OF_GOALS; ++i) {
                    // Only the correct goal flashes while its word is read after a repeated miss.
                    if(_playerGoals[i].IsCorrect) {
                        _playerGoals[i].GoalGraphic.StartFlashing();
                    }
                }
            }
            else if(e.Audio == _instruct14) {
                // The defending instruction flashes the opponent goals, which exist by the time
                // the tablet tutorial plays it.
                for(int i = 0; i < NUMBER_OF_GOALS; ++i) {
                    _opponentGoals[i].GoalGraphic.StartFlashing();
                }
            }
            else if(e.Audio == _clickLetsGoAudio) {
                // The LetsGo button flashes while the final prompt plays.
                NavBar.StartFlashing(NavBarButton.LetsGo);
            }
        }

        /// <summary>
        /// Undoes each cue started in AudioManager_AudioStarted, branch for branch, when the same
        /// audio stops, so a new cue there needs its undo here.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e) {
            if (e.Audio == _instruct1) {
                _timerBox.Unhighlight();
                _timerColon.Unhighlight();
                _minutesRemaining.Unhighlight();
                _secondsRemaining.Unhighlight();
            }
            else if(e.Audio == _instruct3 || e.Audio == _instruct8) {
                for(int i = 0; i < NUMBER_OF_GOALS; ++i) {
                    _playerGoals[i].GoalGraphic.StopFlashing();
                }
            }
            else if(e.Audio == _sentenceAudio || e.Audio == _correctSentenceAudio) {
                _sentenceBox.Unhighlight();
            }
            else if(e.Audio == _correctWordAudio) {
                for(int i = 0; i < NUMBER_OF_GOALS; ++i) {
                    if(_playerGoals[i].IsCorrect) {
                        _playerGoals[i].GoalGraphic.StopFlashing();
                    }
                }
            }
            else if(e.Audio == _instruct14) {
                for(int i = 0; i < NUMBER_OF_GOALS; ++i) {
                    _opponentGoals[i].GoalGraphic.StopFlashing();
                }
            }
            else if(e.Audio == _clickLetsGoAudio) {
                NavBar.StopFlashing(NavBarButton.LetsGo);
            }
        }

        /// <summary>
        /// Puts the ball inside the pupil's container, hidden behind the figure, and setting
        /// HasBall switches to the with-ball run. The turn is not changed here.
        /// </summary>
        private void GiveBallBackToPlayer() {
            _ball.ZIndex = -1;
            _ball.ChangeParentTo(_player.Container, true);
            _ball.Location = PLAYER_BALL_LOC;
            _ball.Visible = false;
            _player.HasBall = true;
        }

        /// <summary>
        /// Example with goals at y 111, 278 and 444: a figure at 484 moves to 318, one at 318 moves
        /// to 151, and one at 151 stays.
        /// </summary>
        private void HandleUpKeyPress() {
            _player.Container.StopMovement();
            double newPos;
            // Up snaps to the goal row above. Being more than 25 px below a goal's top counts as
            // being in that goal's row, and the top row stays put.
            if(_player.Container.Y > _playerGoals[2].GoalGraphic.Y + 25) {
                newPos = _playerGoals[1].GoalGraphic.Y + 40;
            }
            else if(_player.Container.Y > _playerGoals[1].GoalGraphic.Y + 25) {
                newPos = _playerGoals[0].GoalGraphic.Y + 40;
            }
            else {
                newPos = _playerGoals[0].GoalGraphic.Y + 40;
            }
            _player.Container.MoveTo(new Point(_player.Container.X, newPos), 10 * (float)Math.Abs(_player.Container.Y - newPos) / PLAYER_SPEED);
        }

        /// <summary>
        /// Example with the same goals: a figure at 151 moves to 318, one at 318 moves to 484, and
        /// one at 484 stays.
        /// </summary>
        private void HandleDownKeyPress() {
            _player.Container.StopMovement();
            double newPos;
            // Down snaps to the goal row below. Being less than 60 px below a goal's top counts as
            // that row, and the bottom row stays put.
            if(_player.Container.Y < _playerGoals[0].GoalGraphic.Y + 60) {
                newPos = _playerGoals[1].GoalGraphic.Y + 40;
            }
            else if(_player.Container.Y < _playerGoals[1].GoalGraphic.Y + 60) {
                newPos = _playerGoals[2].GoalGraphic.Y + 40;
            }
            else {
                newPos = _playerGoals[2].GoalGraphic.Y + 40;
            }
            _player.Container.MoveTo(new Point(_player.Container.X, newPos), 10 * (float)Math.Abs(_player.Container.Y - newPos) / PLAYER_SPEED);
        }

        /// <summary>
        /// Throws only while holding the ball, with no ball in flight and no throw animation
        /// running. Together these conditions stop double throws.
        /// </summary>
        private void HandleThrowBallKeyPress() {
            if(_player.HasBall && _ballMovingEvent == null && !_player.IsThrowingBall()) {
                // The ball is released at 20.8% of the body height, which is 25 px for the 120 px
                // container. This height picks the target band: at or above 200 is the top goal,
                // at or below 400 is the bottom goal, and anything between is the middle goal.
                var ballY = _player.Container.Y + _player.Container.Height * 0.208;
                // With the figure at y 151, 318 or 484, ballY is about 176, 343 or 509, which
                // picks the top, middle or bottom goal.
                if(ballY <= 200) {
                    // A grayed goal was already picked wrongly for this sentence, so throwing at
                    // it again is refused.
                    if(_playerGoals[0].GoalGraphic.IsGrayed) {
                        return;
                    }
                }
                else if(ballY >= 400) {
                    if(_playerGoals[2].GoalGraphic.IsGrayed) {
                        return;
                    }
                }
                else {
                    if(_playerGoals[1].GoalGraphic.IsGrayed) {
                        return;
                    }
                }
                _player.ThrowBall();
                // The keyboard stays off from the throw until HandlePlayerThrowBall turns it back
                // on at release.
                _keyboardSprite.Disable();
            }
        }

        /// <summary>
        /// Keyboard release handler for the tutorial, the question rounds and the match. It
        /// launches the ball from the figure's front toward the goal in the band that the throw
        /// height picks.
        /// </summary>
        private void HandlePlayerThrowBall(object sender, EventArgs args) {
            AudioManager.PlaySfx(_throwSfx, 0.5f, false);
            // Both tutorial flags are set on every release, and only the tutorials read them.
            _tutorialPlayerThrewBall = true;
            _shootButtonPressed = true;
            _player.HasBall = false;
            _ball.ChangeParentTo(null);
            _ball.ZIndex = TUTORIAL_DESKTOP_STATE;
            // The launch point is 17 px past the figure's right edge, at the 20.8% height used for
            // aiming.
            _ball.Location = new Point(_player.Container.X + _player.Container.Width + 17, _player.Container.Y + _player.Container.Height * 0.208);
            _ball.Visible = true;
            // These bands must match HandleThrowBallKeyPress, which already checked that the
            // chosen goal is not grayed.
            if(_ball.Y <= 200) {
                MoveBallTowardGoal(_playerGoals[0].GoalGraphic, _playerGoals[0].GoalGraphic.X + _playerGoals[0].GoalGraphic.Width / 2d, 1f);
            }
            else if(_ball.Y >= 400) {
                MoveBallTowardGoal(_playerGoals[2].GoalGraphic, _playerGoals[2].GoalGraphic.X + _playerGoals[2].GoalGraphic.Width / 2d, 1f);
            }
            else {
                MoveBallTowardGoal(_playerGoals[1].GoalGraphic, _playerGoals[1].GoalGraphic.X + _playerGoals[1].GoalGraphic.Width / 2d, 1f);
            }
            // Re-enables the keyboard that was disabled when the throw key was accepted.
            _keyboardSprite.Enable();
        }

        /// <summary>
        /// Touch release handler. It launches the ball the same way as HandlePlayerThrowBall, but
        /// aims at the goal stored in _clickedGoal.
        /// </summary>
        private void HandlePlayerThrowBallAtGoal(object sender, EventArgs args) {
            AudioManager.PlaySfx(_throwSfx, 0.5f, false);
            _player.HasBall = false;
            _ball.ChangeParentTo(null);
            _ball.ZIndex = TUTORIAL_DESKTOP_STATE;
            _ball.Location = new Point(_player.Container.X + _player.Container.Width + 17, _player.Container.Y + _player.Container.Height * 0.208);
            _ball.Visible = true;
            // The touch path aims at the goal that was tapped. The end X is always taken from goal
            // 0 because all goals share one column.
            MoveBallTowardGoal(_clickedGoal, _playerGoals[0].GoalGraphic.X + _playerGoals[0].GoalGraphic.Width / 2d, 1f);
        }

        /// <summary>
        /// Launches the opponent's shot from 32 px in front of its left edge, at the same 20.8%
        /// height.
        /// </summary>
        private void HandleOpponentThrowBall(object sender, EventArgs args) {
            AudioManager.PlaySfx(_throwSfx, 0.5f, false);
            _opponent.HasBall = false;
            _ball.ChangeParentTo(null);
            _ball.ZIndex = TUTORIAL_DESKTOP_STATE;
            _ball.Location = new Point(_opponent.Container.X - 32, _opponent.Container.Y + _opponent.Container.Height * 0.208);
            _ball.Visible = true;
            var distance = new Point(_ball.ScreenX, _ball.ScreenY).DistanceFrom(new Point(_opponentGoals[0].GoalGraphic.X + _opponentGoals[0].GoalGraphic.Height / 2, _ball.ScreenY));
            // The opponent's throw always flies straight left at its current height toward the
            // opponent goals' column, at 2.3 ms per pixel.
            _ballMovingEvent = _ball.MoveTo(new Point(_opponentGoals[0].GoalGraphic.X + _opponentGoals[0].GoalGraphic.Width / 2, _ball.Y), (float)(distance * 2.3) * 1);
        }

        /// <summary>
        /// The ball is stopped and moved 17 px past the pupil's right edge, then either sent off
        /// screen to end the match or rebounded at a player goal.
        /// </summary>
        private void HandlePlayerBlockBall(object sender, EventArgs args) {
            AudioManager.Play(_blockSfx, false);
            _ball.StopMovement();
            _ball.Location = new Point(_player.Container.X + _player.Container.Width + 17, _ball.Y);

            // When time is up, or in the tablet tutorial, a block sends the ball off the top of
            // the screen for 1800 ms and then ends the match.
            if (_secondsRemaining.Number <= 0 || StateManager.State == TUTORIAL_TABLET_STATE) {
                _ballMovingEvent = _ball.MoveTo(new Point(400 , -500) , 900 * 2);
                _ball.MoveCompleted += (s, e) => FinishGame();
            }
            else {
                int randInt = 1;
                // Where the ball hits the player decides the rebound. The top 30% sends it to goal
                // 0, the bottom 30% to goal 2, and the rest to goal 1.
                if(_ball.Y < _player.Container.ScreenY + _player.Container.Height * 0.3) {
                    randInt = 0;
                }
                else if(_ball.Y > _player.Container.ScreenY + _player.Container.Height * 0.7) {
                    randInt = 2;
                }
                _playerBlockedBall = true;
                // Example: with the figure's top at 300 and height 120, a ball at y 320 is above
                // 336 and rebounds to goal 0, and one at 400 is below 384 and goes to goal 2.
                MoveBallTowardGoal(_playerGoals[randInt].GoalGraphic, _playerGoals[0].GoalGraphic.X + _playerGoals[0].GoalGraphic.Width / 2d, 1f);
            }
        }

        /// <summary>
        /// Each opponent block speeds up its rebound and sends the ball at a random opponent goal,
        /// or off screen once the seconds reach zero.
        /// </summary>
        private void HandleOpponentBlockBall(object sender, EventArgs args) {
            AudioManager.Play(_blockSfx, false);
            // Each block by the opponent makes its return shot 0.2 faster, capped at 2. Starting
            // from 1, the cap is reached after five blocks, and HandleBallPossession resets it to
            // 1.
            _opponentBlockBallSpeed += 0.2f;
            if(_opponentBlockBallSpeed > 2) {
                _opponentBlockBallSpeed = 2;
            }
            _ball.StopMovement();
            // The ball is moved 17 px in front of the opponent's left edge, keeping its height.
            _ball.Location = new Point(_opponent.Container.X - 17, _ball.Y);
            if(_secondsRemaining.Number <= 0) {
                _ballMovingEvent = _ball.MoveTo(new Point(400 , -500) , 900 * 2);
                _ball.MoveCompleted += (s, e) => FinishGame();
            }
            else {
                var randInt = RandomFactory.Next(3);
                // The target is random, but the flight ends at the opponent goals' column, which
                // MoveBallTowardGoal extends the line to.
                MoveBallTowardGoal(_opponentGoals[randInt].GoalGraphic, _opponentGoals[0].GoalGraphic.X + _opponentGoals[0].GoalGraphic.Width / 2d, _opponentBlockBallSpeed);
            }
        }

        private void MoveBallTowardGoal(IGraphic goal, double towardXCoordinate, float ballSpeed) {
            // Recorded so the opponent can chase a rebound and the scored-goal state knows what to
            // highlight.
            _selectedGoal = goal;
            // Atan2 gets its arguments as (dx, dy), so the angle is measured from the vertical.
            // Its tangent is dx/dy.
            var angle = Math.Atan2(goal.ScreenX + goal.Width / 2 - _ball.ScreenX, goal.ScreenY + goal.Height / 2 - _ball.ScreenY);
            // This extends the line from the ball through the goal centre until it reaches x =
            // towardXCoordinate. It uses y = y0 + (tx - x0) * dy / dx, so the ball keeps flying
            // past the goal centre.
            var y = _ball.ScreenY + (towardXCoordinate - _ball.ScreenX) / Math.Tan(angle);
            // Straight-line distance from the ball to the end point, which sets the flight time
            // below.
            var distance = new Point(_ball.ScreenX, _ball.ScreenY).DistanceFrom(new Point(towardXCoordinate, y));
            // The travel time is 2.3 ms per pixel divided by speed. For example, 300 px at speed 1
            // takes 690 ms, and at speed 2 it takes 345 ms.
            _ballMovingEvent = _ball.MoveTo(new Point(towardXCoordinate, y), (float)distance * 2.3f / ballSpeed);
        }

        private void HandleBallPossession() {
            // A goal passes the ball to whoever did not just have the turn. Possession resets the
            // hold counter, the forced-throw flag and the block state.
            _ball.ZIndex = -1;
            if(_playersTurn) {
                _ball.ChangeParentTo(_opponent.Container, true);
                _ball.Location = OPPONENT_BALL_LOC;
                _ball.Visible = false;
                _playersTurn = false;
                _opponent.HasBall = true;
            }
            else {
                _ball.ChangeParentTo(_player.Container, true);
                _ball.Location = PLAYER_BALL_LOC;
                _ball.Visible = false;
                _playersTurn = true;
                _player.HasBall = true;
                _playerHoldingBallSeconds = 0;
                _forcedToThrow = false;
            }
            _playerBlockedBall = false;
            _selectedGoal = null;
            _opponentBlockBallSpeed = 1;
        }

        private void HandleScoreboardUpdate() {
            if (_playerScored) {
                _playerScoreCounter.Number += 1;
            }
            else if (_opponentScored) {
                _opponentScoreCounter.Number += 1;
                if(_opponentScoreCounter.Number > 9) {
                    // Two-digit scores shift right by log10(n)*16 px. For example, a score of 10
                    // moves 16 px and 99 moves about 32 px.
                    _opponentScoreCounter.Location = new Point(OPPONENT_SCORE_LOC.X + Math.Log10(_opponentScoreCounter.Number) * 16, OPPONENT_SCORE_LOC.Y);
                }
            }
            // Both flags are cleared so the next goal is counted from fresh values.
            _playerScored = false;
            _opponentScored = false;
        }
        /// <summary>
        /// The timers are stopped before leaving, so no collision or movement tick runs during the
        /// finale.
        /// </summary>
        private void FinishGame() {
            _backgroundTimer.Stop();
            _opponentTimer.Stop();
            _keyboardSprite.Disable();
            DisableSpaceMan();
            StateManager.GoToState(FINALE_STATE);
        }
        /// <summary>
        /// Clears highlights on all six goals after a score.
        /// </summary>
        private void UnhighlightAllGoals() {
            for(int i = 0; i < NUMBER_OF_GOALS; ++i) {
                _playerGoals[i].GoalGraphic.Unhighlight();
                _opponentGoals[i].GoalGraphic.Unhighlight();
            }
        }

        /// <summary>
        /// Timers are created in different states, and some may never have run, so each one is
        /// checked for null.
        /// </summary>
        public override void Dispose() {
            if (_tutorialTimer != null) {
                _tutorialTimer.Dispose();
            }
            if (_sentenceTimer != null) {
                _sentenceTimer.Dispose();
            }
            if (_backgroundTimer != null) {
                _backgroundTimer.Dispose();
            }
            if (_opponentTimer != null) {
                _opponentTimer.Dispose();
            }
            if (_secondEventTimer != null) {
                _secondEventTimer.Dispose();
            }
            base.Dispose();
        }
        #endregion

        #region Helper Classes
        /// <summary>
        /// This is a figure made of one 25x120 invisible container holding six animations. Only the
        /// active one sits at the origin, and the others are parked offscreen.
        /// </summary>
        private class Player {
            /// <summary>
            /// Invisible 25x120 box that carries the animations and the held ball. Block checks,
            /// throw heights and goal rows are measured from it.
            /// </summary>
            public IRectangleSprite Container { get; private set; }
            public bool HasBall {
                get { return _hasBall; }
                // Setting the flag to false does not change the animation. The throw and block
                // sequences switch back to plain running themselves.
                set {
                    _hasBall = value;
                    if(_hasBall) {
                        PlayHasBallAnimation();
                    }
                }
            }

            /// <summary>
            /// _isBlocking is true from the start of a block until its second frame ends.
            /// </summary>
            private bool _hasBall;
            private bool _isBlocking;
            private readonly IAnimation _moving;
            private readonly IAnimation _movingWithBall;
            private readonly IAnimation _passBall1;
            private readonly IAnimation _passBall2;
            private readonly IAnimation _block1;
            private readonly IAnimation _block2;
            /// <summary>
            /// Backing delegates for the two events. RaiseEvent is called on them directly.
            /// </summary>
            private EventHandler<EventArgs> _throwCompleted;
            private EventHandler<EventArgs> _blockCompleted;
            public event EventHandler<EventArgs> ThrowCompleted {
                add { _throwCompleted += value; }
                remove { _throwCompleted -= value; }
            }
            public event EventHandler<EventArgs> BlockCompleted {
                add { _blockCompleted += value; }
                remove { _blockCompleted -= value; }
            }
            
            /// <summary>
            /// Parents the six animations to a new container, shows only the running loop, and
            /// chains the frames: first throw frame to second to running, and first block frame to
            /// second to running.
            /// </summary>
            public Player(Activity activity, IAnimation moving, IAnimation movingWithBall, IAnimation passBall1, IAnimation passBall2, IAnimation block1, IAnimation block2) {
                Container = activity.InitializeRectangleSprite(null);
                // This fixed size is what the block bands at 30% and 70% and the 20.8% throw
                // height are measured against.
                Container.Width = 25;
                Container.Height = 120;
                _moving = moving;
                _movingWithBall = movingWithBall ;
                _passBall1 = passBall1;
                _passBall2 = passBall2;
                _block1 = block1;
                _block2 = block2;
                _moving.ChangeParentTo(Container, false);
                _movingWithBall.ChangeParentTo(Container, false);
                _passBall1.ChangeParentTo(Container, false);
                _passBall2.ChangeParentTo(Container, false);
                _block1.ChangeParentTo(Container, false);
                _block2.ChangeParentTo(Container, false);
                _moving.Location = Point.Origin;
                _movingWithBall.Location = SpriteConstants.OffscreenLocation;
                _passBall1.Location = SpriteConstants.OffscreenLocation;
                _passBall2.Location = SpriteConstants.OffscreenLocation;
                _moving.Loop = true;
                // Only the running loop plays at first. The with-ball loop is set to loop but
                // waits for HasBall.
                _moving.Play();
                _movingWithBall.Loop = true;
                _passBall1.Completed += PlaySecondThrow;
                _passBall2.Completed += PlayMovingAfterThrow;
                _block1.Completed += PlaySecondBlock;
                _block2.Completed += PlayMovingAfterBlock;
            }
            /// <summary>
            /// True while either throw frame is playing. It is used to refuse double throws and to
            /// hold opponent moves mid-throw.
            /// </summary>
            public bool IsThrowingBall() {
                return _passBall1.IsPlaying || _passBall2.IsPlaying;
            }
            /// <summary>
            /// Swaps the plain run for the with-ball run and restarts it with Seek(1).
            /// </summary>
            private void PlayHasBallAnimation() {
                _moving.Stop();
                _moving.Location = SpriteConstants.OffscreenLocation;
                _movingWithBall.Seek(1);
                _movingWithBall.Location = Point.Origin;
                _movingWithBall.Play();
            }
            /// <summary>
            /// Starts the first throw frame in place of the with-ball run.
            /// </summary>
            private void PlayThrowAnimation() {
                // A throw without the ball does nothing.
                if(HasBall) {
                    _movingWithBall.Stop();
                    _movingWithBall.Location = SpriteConstants.OffscreenLocation;
                    _passBall1.Seek(1);
                    _passBall1.Location = Point.Origin;
                    _passBall1.Play();
                }
            }
            /// <summary>
            /// Swaps the run for the first block frame, and raises BlockCompleted before playing
            /// it.
            /// </summary>
            private void PlayBlockAnimation() {
                _isBlocking = true;
                _moving.Stop();
                _moving.Location = SpriteConstants.OffscreenLocation;
                _block1.Seek(1);
                _block1.Location = Point.Origin;
                // BlockCompleted fires when the block starts, so the ball is deflected at once
                // instead of after the animation.
                _blockCompleted.RaiseEvent(this, new EventArgs());
                _block1.Play();
            }
            /// <summary>
            /// Fires ThrowCompleted, then swaps to the second throw frame.
            /// </summary>
            private void PlaySecondThrow(object sender, EventArgs args) {
                // ThrowCompleted fires between the two pass frames, which is the release moment
                // when the ball is launched.
                _throwCompleted.RaiseEvent(this, new EventArgs());
                _passBall1.Location = SpriteConstants.OffscreenLocation;
                _passBall2.Seek(1);
                _passBall2.Location = Point.Origin;
                _passBall2.Play();
            }
            /// <summary>
            /// Hands over from the first block frame to the second.
            /// </summary>
            private void PlaySecondBlock(object sender, EventArgs args) {
                _block1.Location = SpriteConstants.OffscreenLocation;
                _block2.Seek(1);
                _block2.Location = Point.Origin;
                _block2.Play();
            }
            /// <summary>
            /// After the throw the figure returns to the plain run. The release handler has already
            /// set HasBall to false.
            /// </summary>
            private void PlayMovingAfterThrow(object sender, EventArgs args) {
                _passBall2.Location = SpriteConstants.OffscreenLocation;
                _moving.Seek(1);
                _moving.Location = Point.Origin;
                _moving.Play();
            }
            /// <summary>
            /// Ends the block and returns to the plain run, which allows the next Block call.
            /// </summary>
            private void PlayMovingAfterBlock(object sender, EventArgs args) {
                _isBlocking = false;
                _block2.Location = SpriteConstants.OffscreenLocation;
                _moving.Seek(1);
                _moving.Location = Point.Origin;
                _moving.Play();
            }

            /// <summary>
            /// Write-only helpers that move or layer the whole figure through its container.
            /// </summary>
            public Point Location {
                set { Container.Location = value; }
            }
            public int ZIndex {
                set { Container.ZIndex = value; }
            }
            /// <summary>
            /// ThrowBall only starts the animation. The ThrowCompleted handlers launch the ball
            /// itself.
            /// </summary>
            public void ThrowBall() {
                PlayThrowAnimation();
            }
            public void Block() {
                // _isBlocking prevents the 10 ms game timer from restarting a block that is still
                // playing.
                if(!_isBlocking) {
                    PlayBlockAnimation();
                }
            }
        }
        /// <summary>
        /// One goal slot: its graphic, its highlight sprite, an optional word label, and whether it
        /// holds the correct word.
        /// </summary>
        private class Goal {
            public IGraphic GoalGraphic { get; set; }
            public IGraphic GoalHighlight { get; set; }
            public IText Phrase { get; set; }
            /// <summary>
            /// Only meaningful in the question rounds. It is set before each shuffle and read by
            /// the collision handler and the goal properties.
            /// </summary>
            public bool IsCorrect { get; set; }
            public Point Location {
                // The phrase follows the goal. In the match the phrase is null, so only the
                // graphic moves.
                set {
                    GoalGraphic.Location = value;
                    if (Phrase != null) {
                        Phrase.Location = value;
                    }
                }
            }
            /// <summary>
            /// Only the graphic gets the z-index. Labels keep the one set in Introduction_State.
            /// </summary>
            public int ZIndex {
                set { GoalGraphic.ZIndex = value; }
            }
            public void Highlight(){
                GoalGraphic.Highlight();
            }
            public void Unhighlight() {
                GoalGraphic.Unhighlight();
            }
        }
        /// <summary>
        /// This shows one letter slot and one underscore per character. Letters in the blank
        /// pattern are shown pre-filled, and '_' starts as a space.
        /// </summary>
        private class SpellingWord {
            public SpellingLetter[] Letters { get; private set; }

            /// <summary>
            /// Setting this lays out every slot from the given top-left point.
            /// </summary>
            public Point Location { set { SetLocation(value); } }

            /// <summary>
            /// Shows or hides every letter and underscore together.
            /// </summary>
            public bool Visible {
                set {
                    for (int i = 0; i < Letters.Length; i++) {
                        Letters[i].ClozeLetter.Visible = value;
                        Letters[i].Underscore.Visible = value;
                    }
                }
            }

            /// <summary>
            /// Current scale, read by SetLocation and CalculateWidth. Scale must therefore run
            /// before the location is set again, as ScaleWordClozeToFitBox does.
            /// </summary>
            private double _scale = 1;
            private const int UnderscoreOffsetFromLetter = 54;
            private const int OffsetToNextUnderscore = 50;

            /// <summary>
            /// One slot per character of the pattern. For a pattern of "c_t" the slots show c, a
            /// space and t.
            /// </summary>
            public SpellingWord(Activity activity, string cloze) {
                Letters = new SpellingLetter[cloze.Length];

                for (int i = 0; i < cloze.Length; i++) {
                    string letter = cloze[i] == '_' ? " " : "" + cloze[i];

                    var underscore = activity.InitializeGraphic("underscore", null);
                    underscore.Visible = false;

                    var clozeLetter = activity.InitializeText(letter, null);
                    clozeLetter.Visible = false;

                    Letters[i] = new SpellingLetter { ClozeLetter = clozeLetter, Underscore = underscore };
                }
            }

            /// <summary>
            /// Letters are gray, 48 point, in 50 px wide centred boxes, and the underscores turn
            /// yellow when highlighted.
            /// </summary>
            public void SetupWord() {
                for (int i = 0; i < Letters.Length; i++) {
                    Letters[i].ClozeLetter.SetColor(Colors.LightGray);
                    Letters[i].ClozeLetter.TextAlignment = TextAlignment.Center;
                    Letters[i].ClozeLetter.FontSize = 48;
                    Letters[i].ClozeLetter.Width = 50;
                    Letters[i].Underscore.HighlightEffect = new FillEffect { FillColor = Colors.Yellow };
                }
            }

            /// <summary>
            /// Resizes each underscore and letter by the factor and stores it for the next layout.
            /// </summary>
            public void Scale(double scalar) {
                Letters[0].Underscore.Resize(scalar);
                Letters[0].ClozeLetter.Scale = scalar;
                for (int i = 1; i < Letters.Length; ++i) {
                    Letters[i].Underscore.Resize(scalar);
                    Letters[i].ClozeLetter.Scale = scalar;
                }
                _scale = scalar;
            }

            /// <summary>
            /// Frees every sprite and clears Letters, so the word must not be laid out or shown
            /// afterwards.
            /// </summary>
            public void Dispose() {
                if (Letters != null) {
                    for (int i = 0; i < Letters.Length; ++i) {
                        if (Letters[i].ClozeLetter != null) {
                            Letters[i].ClozeLetter.Dispose();
                        }
                        if (Letters[i].Underscore != null) {
                            Letters[i].Underscore.Dispose();
                        }
                    }
                    Letters = null;
                }
            }

            /// <summary>
            /// Slots are spaced 50 px apart times the scale, and each underscore sits 54 px below
            /// its letter times the scale.
            /// </summary>
            private void SetLocation(Point value) {
                // Example at scale 0.8: slots sit 40 px apart and each underscore sits 43.2 px
                // below its letter.
                double totalWidth = 0;
                for (int i = 0; i < Letters.Length; i++) {
                    Letters[i].Underscore.Location = new Point(value.X + totalWidth, value.Y + UnderscoreOffsetFromLetter * _scale);
                    Letters[i].ClozeLetter.Location = new Point(value.X + totalWidth, value.Y);
                    totalWidth += OffsetToNextUnderscore * _scale;
                }
            }

            /// <summary>
            /// Width is the spacing between slots plus the last underscore's natural width. For
            /// example, 4 letters at scale 1 give 150 plus that width.
            /// </summary>
            private double CalculateWidth() {
                double width = 0;

                for (int i = 0; i < Letters.Length - 1; i++) {
                    width += OffsetToNextUnderscore * _scale;
                }

                return width + Letters[Letters.Length - 1].Underscore.NaturalWidth;
            }

            /// <summary>
            /// Recomputed on every read from the current scale and slot count.
            /// </summary>
            public double Width { get { return CalculateWidth(); } }
        }
        /// <summary>
        /// A value type stored in an array. The code only changes the sprites its two references
        /// point to, never the struct's own fields after construction.
        /// </summary>
        private struct SpellingLetter {
            public IText ClozeLetter { get; set; }
            public IGraphic Underscore { get; set; }
        }
        #endregion
    }

}
