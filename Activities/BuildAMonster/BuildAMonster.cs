/*
 * Runs a letter-recognition game in which the child first picks a monster or a robot, then plays
 * four rounds. In each round the child picks the correct letter from five dropping letters and
 * then drags one of five body parts onto its matching outline. State1 shows the chooser. The
 * chosen button's handler loads per-game tables and places the letters, then control passes to
 * State2, which draws the backgrounds and drops the letters. A correct letter leads to State5
 * (body parts); a wrong one leads to State3 or State4. A successful drop leads to State8, which
 * either starts the next round through PlaceLetters and State2 or, after the fourth part, shows
 * the final letter. _timeThrough counts rounds: PlaceLetters raises it before State5 and State8
 * read it, and those states use _timeThrough - 1 as the row into the per-round tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using Imagine.Interface;
using Imagine.Interface.Enum;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Attributes;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Point = QuaviTix.Point;

namespace Imagine.Activities.BuildAMonster
{
    // Single activity class holding every state, its audio and its sprites. Subclasses can change
    // audio, backgrounds and the final letter through the virtual members.
    [Imagine.Interface.Attributes.ProductFeature(Imagine.Interface.Enum.Product.RSJ)]
    #pragma warning disable 0618
    [Imagine.Interface.Attributes.ActivityVisibility(ReleaseLevel.RC, ReleaseVisibility.Test)]
    #pragma warning restore 0618
    public class BuildAMonster : Activity
    {
        #region Constant

        /// <summary>
        /// Z-order given to a body part while it is being dragged. It sits above the jar layer (4),
        /// the background top (5) and the hotspot layers (10 to 13), so the dragged part draws over
        /// all of them.
        /// </summary>
        private const int ICON_ZOOMED_ZINDEX = 130;

        #endregion

        #region Protected Variables
        protected IGraphic[] PartHolders
        {
            get { return _partHolders; }
        }

        protected IGraphic[] PartHolderHotSpots
        {
            get { return _partHolderHotSpots; }
        }

        protected IButtonSprite Monster
        {
            get { return _monster; }
        }

        protected IButtonSprite Robot
        {
            get { return _robot; }
        }

        protected IText[] LetterHolders
        {
            get { return _letterHolders; }
        }

        /// <summary>
        /// One alphabet sound per entry in _data.Letters, rebuilt every time InitializeState2Audios
        /// runs.
        /// </summary>
        protected List<IAudio> _lettersAudio;
        private IAudio _music;
        protected IAudio _instruct1;
        protected IAudio _instruct2;
        protected IAudio _instruct3;
        protected IAudio _instruct4;
        protected IAudio _instruct7;
        protected IAudio _instruct8;
        protected IAudio _instruct13;
        /// <summary>
        /// Prompt sequence naming the correct letter (Instruct5, the letter sound, Instruct5b),
        /// played when letter picking opens and again after a wrong pick.
        /// </summary>
        protected AudioSequence _instruct5;
        /// <summary>
        /// Feedback sequence for a wrong pick: Instruct6 followed by the sound of the letter in
        /// _clickedLetter.
        /// </summary>
        protected AudioSequence _instruct6;
        protected AudioSequence _instruct11;
        /// <summary>
        /// Played when a round's letter is right: Instruct8, the correct letter sound, then the
        /// round-specific _instruct13.
        /// </summary>
        protected AudioSequence _congrats;
        protected IAudio _letter;
        /// <summary>
        /// Hotspot currently under a dragged body part, or null. It is updated on each PressMoved
        /// and cleared at the end of every drag.
        /// </summary>
        private IGraphic _receivingHotspot;
        private IGraphic _introBackground;
        private IButtonSprite _monster;
        private IButtonSprite _robot;
        private IGraphic _monsterBackgroundBottom;
        private IGraphic _monsterBackgroundTop;
        private IGraphic _robotBackgroundBottom;
        private IGraphic _robotBackgroundTop;
        protected IText _finalLetter;

        /// <summary>
        /// Draggable body-part icons for the current round, one per entry in _humanoidName. They
        /// are disposed in State8 before the next round creates new ones.
        /// </summary>
        protected readonly IGraphic[] _partHolders = new IGraphic[5];
        /// <summary>
        /// Drop targets matching _partHolders index for index. Each is a second copy of the same
        /// part graphic, shown tinted as an outline on the figure.
        /// </summary>
        private readonly IGraphic[] _partHolderHotSpots = new IGraphic[5];
        /// <summary>
        /// Hotspot accepted in each of the four rounds, indexed by _timeThrough - 1. These stay on
        /// screen as the assembled figure until Play Again disposes them.
        /// </summary>
        protected readonly IGraphic[] _partFinals = new IGraphic[4];
        /// <summary>
        /// The five letter texts for the current round. Their "Letter" var is what every
        /// correctness check compares with _data.CorrectLetter.
        /// </summary>
        protected readonly IText[] _letterHolders = new IText[5];
        /// <summary>
        /// Five figure names; together with _namePrefix and the round's body part they form media
        /// names such as prefix_part_name.
        /// </summary>
        private List<string> _humanoidName;

        /// <summary>
        /// Resting positions of the five letters, indexed like _letterHolders. PlaceLetters uses
        /// the X values, and MoveLetters drops each letter to the matching Y.
        /// </summary>
        private List<Point> _letterLocs;

        /// <summary>
        /// Per-round, per-figure top-left positions of the body-part icons, as [round, figure].
        /// PlaceBodyParts turns each one into a centre point by adding the icon's reg point.
        /// </summary>
        private Point[,] _humanoidPartIconLocs;

        protected Point[,] HumanoidPartIconLocs
        {
            get { return _humanoidPartIconLocs; }
        }

        /// <summary>
        /// Per-round, per-figure positions of the drop hotspots on the figure, as [round, figure].
        /// </summary>
        private Point[,] _humanoidPartLocs;

        protected Point[,] HumanoidPartLocs
        {
            get { return _humanoidPartLocs; }
        }

        /// <summary>
        /// Resting scale of each icon, as [round, figure]. While dragging, UpdateScale grows the
        /// icon from this value up to 1.
        /// </summary>
        private double[,] _humanoidScale;
        /// <summary>
        /// Screen point for the final letter. It is computed in State8 once the second part has
        /// been placed and read by PlaceFinalLetter after the fourth.
        /// </summary>
        protected Point _finalLetterLoc;
        protected GameType _gameType = GameType.Monster;
        private string _namePrefix;

        protected string CorrectLetter
        {
            get { return _data.CorrectLetter; }
        }

        /// <summary>
        /// Letter of the last wrong pick. It is set before the jump to State3 or State4 so
        /// InitializeState3And4Audios can name it.
        /// </summary>
        protected string _clickedLetter;
        protected string ClickedLetter
        {
            get { return _clickedLetter; }
        }

        /// <summary>
        /// Z-order of letters and resting icons. The background top sits one layer above it.
        /// </summary>
        private int _jarBaseLayer;
        /// <summary>
        /// Lowest z-order for hotspots. GetHotSpotLayer adds a round-based offset to it.
        /// </summary>
        private int _hotSpotBaseLayer;
        /// <summary>
        /// Number of rounds whose letters have been placed. It is 0 before a game is chosen and 1
        /// to 4 during play, and it is reset in State1 but not by Play Again itself.
        /// </summary>
        protected int _timeThrough;
        /// <summary>
        /// Wrong picks in the current round. It picks State3 (first miss) or State4 (later misses)
        /// and is reset to 0 on the correct pick.
        /// </summary>
        private int _incorrectCount;
        /// <summary>
        /// Number of completed games, raised in State8. Once it reaches 2, InitializeState8Audios
        /// switches to a shorter outro and no longer enables Play Again.
        /// </summary>
        protected int _playThrough;
        protected BuildAMonsterData _data;

        protected enum GameType
        {
            Monster,
            Robot
        }

        #endregion

        #region Constructor

        public BuildAMonster(ActivityDependencies dependencies)
            : base(dependencies)
        { }

        #endregion

        #region Overrided Methods
        protected override void Init()
        {
            // Letter data is built once here, so the same _data object serves every round and
            // every Play Again unless an override of SetUpNextLetters changes it.
            SetUpData();
            _jarBaseLayer = 4;
            _hotSpotBaseLayer = 10;
            _timeThrough = 0;
            _incorrectCount = 0;
        }
        #endregion
        #region States

        /// <summary>
        /// Intro and game chooser, run one interaction at a time: load assets, show the background
        /// and play the intro, place each button while its instruction plays, wire and highlight
        /// both buttons, then open input.
        /// </summary>
        [State(1)]
        public void State1()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Input stays off through the intro; only case 5 turns it back on.
                    UserInput.Disable();
                    _timeThrough = 0;
                    _introBackground = InitializeGraphic("intro_bg", false);
                    _monster = InitializeButtonSprite("monster_button");
                    _robot = InitializeButtonSprite("robot_button");
                    _music = InitializeAudio("BuildAMonster", AudioType.Background);

                    InitializeState1Audios();
                    break;
                case 1:
                    // Each highlight graphic is parented to its button, so the offsets set in
                    // cases 2 and 3 are relative to the button.
                    _monster.ButtonDepressed = InitializeGraphic("monster_button_hilite", false);
                    _monster.ButtonDepressed.ChangeParentTo(_monster, false);

                    _robot.ButtonDepressed = InitializeGraphic("robot_button_hilite", false);
                    _robot.ButtonDepressed.ChangeParentTo(_robot, false);

                    _introBackground.Location = new Point(0, 0);

                    AudioManager.PlaySfx(_music, 0.25f, true);
                    PlayIntro();
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2));
                    _monster.Location = new Point(150, 150);
                    _monster.ZIndex = 2;
                    _monster.ButtonDepressed.Visible = false;
                    _monster.ButtonDepressed.Location = new Point(-57, -54);
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct3));
                    _robot.Location = new Point(450, 150);
                    _robot.ZIndex = 2;
                    _robot.ButtonDepressed.Visible = false;
                    _robot.ButtonDepressed.Location = new Point(-70, -50);
                    break;

                case 4:
                    // Both handlers route through Init*Game, which fills the per-game tables and
                    // calls PlaceLetters (raising _timeThrough to 1) before State2 draws anything.
                    _monster.Pressed += (sender, args) =>
                        {
                            DisableUserInput();
                            LoggingManager.Info("Pressed Monster");
                            InitMonsterGame();
                            StateManager.GoToState(2);
                        };
                    _robot.Pressed += (sender, args) =>
                        {
                            DisableUserInput();
                            LoggingManager.Info("Pressed Robot");
                            InitRobotGame();
                            StateManager.GoToState(2);
                        };

                    _monster.Enable();
                    _robot.Enable();

                    // Both buttons are highlighted while Instruct4 plays; case 5 removes the
                    // highlight once the wait ends.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4));

                    _monster.Highlight();
                    _robot.Highlight();
                    break;
                case 5:
                    UserInput.Enable();
                    _monster.Unhighlight();
                    _robot.Unhighlight();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Sets up one letter round: load the round's audio, swap the intro for the chosen game's
        /// backgrounds, drop the letters in, then open input with the prompt. It runs again for
        /// rounds 2 to 4 from State8.
        /// </summary>
        [State(2)]
        public virtual void State2()
        {
         
            switch (StateManager.Interaction)
            {
                case 0:
                    UserInput.Disable();
                    InitializeState2Audios();
                    break;
                case 1:
                    {
                        // The intro sprites are disposed here on every entry to State2, not only
                        // the first one.
                        TimeOutManager.Stop();
                        NavBar.LegacyHide(false);
                        _introBackground.Dispose();
                        _monster.Dispose();
                        _robot.Dispose();
                    switch (_gameType)
                    {
                        case GameType.Monster:
                            // Background graphics are created only when null. They persist across
                            // rounds, and OnPlayAgainButton nulls them so the next game loads
                            // fresh ones.
                            InitializeMonsterBackgroundTop();
                            if (_monsterBackgroundBottom == null)
                                _monsterBackgroundBottom = InitializeGraphic("monster_bg_bottom", false);
                            break;
                        case GameType.Robot:
                            InitializeRobotBackgroundTop();
                            if (_robotBackgroundBottom == null)
                                _robotBackgroundBottom = InitializeGraphic("robot_bg_bottom", false);
                            break;
                        default:
                            LoggingManager.Error(string.Format("Unsupported GameType: {0} ", _gameType));
                            break;
                    }
                    }
                    break;
                case 2:
                    if (_gameType == GameType.Monster)
                    {
                        _monsterBackgroundBottom.Location = new Point(0, 0);
                        PlaceMonsterBackgroundTop();
                    }
                    else
                    {
                        _robotBackgroundTop.Location = new Point(0, 0);
                        _robotBackgroundBottom.Location = new Point(0, 0);
                    }
                    break;
                case 3:
                    // MoveLetters returns one WaitEvent per letter, so the next interaction starts
                    // only after all five have landed.
                    StateManager.WaitFor(MoveLetters());
                    break;
                case 4:
                    EnableUserInput(15000);
                    // The prompt is not waited on, so the child can answer while it is still
                    // playing.
                    AudioManager.PlayInstruction(_instruct5);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Creates the monster jar overlay once and puts it one layer above the letters and icons
        /// at _jarBaseLayer, so they appear inside the jar.
        /// </summary>
        protected virtual void InitializeMonsterBackgroundTop() 
        {
            if (_monsterBackgroundTop == null)
                _monsterBackgroundTop = InitializeGraphic("monster_bg_top", false);

            _monsterBackgroundTop.ZIndex = _jarBaseLayer + 1;
        }

        protected virtual void InitializeRobotBackgroundTop()
        {
            if (_robotBackgroundTop == null)
                _robotBackgroundTop = InitializeGraphic("robot_bg_top", false);

            _robotBackgroundTop.ZIndex = _jarBaseLayer + 1;
        }

        /// <summary>
        /// Separate hook for positioning, so a subclass can place the monster overlay differently
        /// from the robot one, which State2 positions inline.
        /// </summary>
        protected virtual void PlaceMonsterBackgroundTop()
        {
            _monsterBackgroundTop.Location = new Point(0, 0);
        }

        /// <summary>
        /// First wrong pick: name the clicked letter, repeat the prompt for the correct one, and
        /// reopen input. The wrongly picked letter has already been disabled by the press handler.
        /// </summary>
        [State(3)]
        public void State3()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    InitializeState3And4Audios();
                    UserInput.Disable();
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct6));
                    break;
                case 2:
                    AudioManager.PlayInstruction(_instruct5);
                    UserInput.Enable();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Second and later wrong picks. By now the press handler has disabled every wrong letter,
        /// so this state names the clicked letter, repeats the prompt, and highlights the correct
        /// letter while Instruct7 plays.
        /// </summary>
        [State(4)]
        public virtual void State4()
        {
            // The search runs on every interaction of this state. If more than one holder carried
            // the correct letter, the last one would win.
            IText correctText = null;
            foreach (var letter in _letterHolders)
            {
                if ((string) letter.Vars["Letter"] == _data.CorrectLetter)
                    correctText = letter;
            }

            switch (StateManager.Interaction)
            {
                case 0:
                    InitializeState3And4Audios();
                    UserInput.Disable();
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct6));
                    break;
                case 2:
                    // Empty step: the state manager moves on without waiting.
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5));
                    break;
                case 4:
                    correctText.Highlight();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct7));
                    break;
                case 5:
                    correctText.Unhighlight();
                    UserInput.Enable();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Correct letter picked: load this round's body parts, replace the letters with them, and
        /// play the congratulations. Row _timeThrough - 1 of each per-round table is used.
        /// </summary>
        [State(5)]
        public void State5()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    UserInput.Disable();
                    InitializeState5Audios();
                    InitializeBodyParts();
                    break;
                case 1:
                    foreach (var letter in _letterHolders)
                        letter.Visible = false;

                    PlaceBodyParts();
                    // Each part starts above the screen and falls to its stored origLocation; the
                    // wait covers all five.
                    StateManager.WaitFor(MoveBodyParts());
                    break;
                case 2:
                    UserInput.Enable();
                    AudioManager.Play(_congrats);
                    // _instruct13 is registered as the last instruction, and it is also replayed
                    // whenever a part is dropped in the wrong place.
                    AudioManager.SetLastInstruction(_instruct13);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// After a part has been placed: clear the round's letters and icons, then either start the
        /// next round or, once four rounds are done, show the final letter with the outro and
        /// navigation buttons.
        /// </summary>
        [State(8)]
        public void State8()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    foreach (var partHolder in _partHolders)
                        partHolder.Dispose();

                    foreach (var letterHolder in _letterHolders)
                        letterHolder.Dispose();

                    break;
                case 1:
                    TimeOutManager.Restart();
                    // After the second round, the final-letter spot is taken from the second
                    // placed part. Its centre is moved up 40, and also left 20 unless that part is
                    // "m_body_dragon". For example, X 439, Y 151, size 100 by 200 gives (469,
                    // 211).
                    if (_timeThrough == 2)
                    {
                        IGraphic icon = _partFinals[1];
                        if (icon.MediaName == "m_body_dragon")
                            _finalLetterLoc = new Point(icon.X + icon.Width / 2, icon.Y + icon.Height / 2 - 40);
                        else
                            _finalLetterLoc = new Point(icon.X + icon.Width / 2 - 20, icon.Y + icon.Height / 2 - 40);
                    }

                    // _timeThrough is 4 after the fourth round, since _partFinals and every
                    // per-round table have four rows. Below that, PlaceLetters starts the next
                    // round and raises the count.
                    if (_timeThrough > 3)
                    {
                        InitializeState8Audios();
                        NavBar.LegacyShow(false);
                        PlaceFinalLetter();
                    }
                    else
                    {
                        PlaceLetters();
                        StateManager.GoToState(2);
                    }
                    break;
                case 2:
                    // This case is reached only on the final branch; the other branch has already
                    // left for State2.
                    EnableUserInput(15000);
                    AudioManager.PlayInstruction(_instruct11);
                    // Counted after the outro is set up, so the first two completed games get the
                    // long outro with Play Again enabled.
                    _playThrough++;
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Loads the four intro instructions used by State1 cases 1 to 4.
        /// </summary>
        protected virtual void InitializeState1Audios()
        {
            _instruct1     = InitializeAudio("Instruct1", AudioType.Instruction);
            _instruct2     = InitializeAudio("Instruct2", AudioType.Instruction);
            _instruct3     = InitializeAudio("Instruct3", AudioType.Instruction);
            _instruct4     = InitializeAudio("Instruct4", AudioType.Instruction);
        }

        /// <summary>
        /// Blocks the state machine until Instruct1 ends, so the buttons are not placed until the
        /// intro finishes.
        /// </summary>
        protected virtual void PlayIntro()
        {
            StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));
        }

        protected virtual void InitializeState2Audios()
        {
            // The middle clip is the correct letter's sound, named by the data set's prefix plus
            // the letter.
            _instruct5 = InitializeAudioSequence(
                InitializeAudio("Instruct5", AudioType.Instruction, AudioRequirement.Required),
                InitializeAudio(_data.LetterPrefix + _data.CorrectLetter, AudioType.AlphabetSound),
                InitializeAudio("Instruct5b", AudioType.Instruction, AudioRequirement.Required));

            _instruct7 = InitializeAudio("Instruct7", AudioType.Instruction);
            _lettersAudio = new List<IAudio>();
            foreach (var letter in _data.Letters)
                _lettersAudio.Add(InitializeAudio(_data.LetterPrefix + letter, AudioType.AlphabetSound));
        }

        protected virtual void InitializeState3And4Audios()
        {
            // Depends on _clickedLetter, so it must run after the press handler has set it, which
            // the handler does before changing state.
            _instruct6 = InitializeAudioSequence(
                InitializeAudio("Instruct6", AudioType.Instruction),
                InitializeAudio(_data.LetterPrefix + _clickedLetter, AudioType.AlphabetSound));
        }

        protected virtual void InitializeState5Audios()
        {
            _instruct8 = InitializeAudio("Instruct8", AudioType.Instruction);
            _letter = InitializeAudio(_data.LetterPrefix + _data.CorrectLetter, AudioType.AlphabetSound);
            // Row _timeThrough - 1 of Instruct9Parts selects this round's clip; with _timeThrough
            // at 0 the index would be -1.
            _instruct13 = InitializeAudio("Instruct13" + _data.Instruct9Parts[_timeThrough-1], AudioType.Instruction);

            _congrats = new AudioSequence(_instruct8, _letter, _instruct13);
        }

        protected virtual void InitializeState8Audios()
        {
            // For the first two completions, the outro invites a replay and Play Again is enabled.
            // After that, only the prompt and "letsgo" play and Play Again stays disabled.
            if (_playThrough < 2)
            {
                _instruct11 = InitializeAudioSequence(
                    InitializeAudio("Instruct11", AudioType.Instruction, AudioRequirement.Required),
                    InitializeAudio("letsgo", AudioType.AlphabetSound),
                    InitializeAudio("Instruct11b", AudioType.Instruction, AudioRequirement.Required));
                NavBar.EnableButton(NavBarButton.PlayAgain, false);
            }
            else
            {
                _instruct11 = InitializeAudioSequence(
                    InitializeAudio("Instruct5", AudioType.AlphabetSound),
                    InitializeAudio("letsgo", AudioType.AlphabetSound));
            }
            // Let's Go is enabled in both branches.
            NavBar.EnableButton(NavBarButton.LetsGo, false);
        }
        #endregion

        #region AudioEvents
        /// <summary>
        /// Removes the highlights added in AudioManager_AudioStarted once the matching clip ends.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "letsgo":
                    NavBar.Unhighlight(NavBarButton.LetsGo);
                    break;
                case "Instruct7":
                    // Single throws unless exactly one letter holder carries the correct letter.
                    _letterHolders.Single(lh => (string) lh.Vars["Letter"] == _data.CorrectLetter).Unhighlight();
                    break;
                case "Instruct11":
                    NavBar.Unhighlight(NavBarButton.PlayAgain);
                    break;
            }
        }

        /// <summary>
        /// Highlights the navigation button or correct letter that a clip talks about while that
        /// clip is playing; clips are matched by name.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "letsgo":
                    NavBar.Highlight(NavBarButton.LetsGo);
                    break;
                case "Instruct11":
                    NavBar.Highlight(NavBarButton.PlayAgain);
                    break;
                case "Instruct7":
                    _letterHolders.Single(lh => (string) lh.Vars["Letter"] == _data.CorrectLetter).Highlight();
                    break;
            }
        }
        #endregion

        #region OverridedNavBarButtons
        /// <summary>
        /// Removes the final letter before the base class handles leaving the activity.
        /// </summary>
        public override void OnLetsGoButton()
        {
            DisposeFinalLetter();
            base.OnLetsGoButton();
        }

        /// <summary>
        /// Resets to the chooser: stop audio, drop the chosen game's backgrounds and placed parts,
        /// remove the final letter, and hide and disable the navigation buttons. State1 then resets
        /// _timeThrough and builds new buttons.
        /// </summary>
        public override void OnPlayAgainButton()
        {
            AudioManager.InterruptAudio();
            switch (_gameType)
            {
                case GameType.Monster:
                    // Fields are set to null after disposal so the null checks in State2 create
                    // the backgrounds again for the next game.
                    if (_monsterBackgroundTop != null)
                    {
                        _monsterBackgroundTop.Dispose();
                        _monsterBackgroundTop = null;
                    }

                    if (_monsterBackgroundBottom != null)
                    {
                        _monsterBackgroundBottom.Dispose();
                        _monsterBackgroundBottom = null;
                    }
                    break;
                case GameType.Robot:
                    if (_robotBackgroundTop != null)
                    {
                        _robotBackgroundTop.Dispose();
                        _robotBackgroundTop = null;
                    }
                    if (_robotBackgroundBottom != null)
                    {
                        _robotBackgroundBottom.Dispose();
                        _robotBackgroundBottom = null;
                    }
                    break;
            }

            if (_partFinals != null)
            {
                foreach (var partFinal in _partFinals)
                    partFinal.Dispose();
            }

            DisposeFinalLetter();

            NavBar.DisableButton(NavBarButton.PlayAgain);
            NavBar.DisableButton(NavBarButton.LetsGo);
          
            NavBar.LegacyHide(false);
            AudioManager.InterruptNonSingleChannelSfx();
            StateManager.GoToState(1);
            base.OnPlayAgainButton();
        }

        /// <summary>
        /// Assumes PlaceFinalLetter has already created _finalLetter.
        /// </summary>
        protected virtual void DisposeFinalLetter()
        {
            _finalLetter.Dispose();
        }

        /// <summary>
        /// Shows the correct letter in large type above everything (z-order 1000) at the spot
        /// computed in State8, highlighted as the game's result.
        /// </summary>
        protected virtual void PlaceFinalLetter()
        {
            _finalLetter = InitializeText(_data.CorrectLetter);
            _finalLetter.SetText(_data.CorrectLetter);
            _finalLetter.FontSize = 50;
            _finalLetter.ZIndex = 1000;
            _finalLetter.Location = _finalLetterLoc;
            _finalLetter.Highlight();
        }
        #endregion

        /// <summary>
        /// Virtual so a subclass can supply different letter data; RandomFactory is passed for
        /// randomised choices.
        /// </summary>
        protected virtual void SetUpData()
        {
            _data = BuildAMonsterData.SetUpLetters(DataSet, RandomFactory);
        }

        #region HumanoidInitialization

        /// <summary>
        /// Fills the monster tables, whose second index follows _humanoidName, then places the
        /// first round's letters.
        /// </summary>
        private void InitMonsterGame()
        {
            _gameType = GameType.Monster;
            _namePrefix = "m";

            _humanoidName = new List<string>
                {
                    "bendy",
                    "dragon",
                    "macho",
                    "puffy",
                    "swampy",
                };
            _letterLocs = new List<Point>
                {
                    new Point(90, 175),
                    new Point(190, 175),
                    new Point(150, 300),
                    new Point(110, 425),
                    new Point(210, 425)
                };
            _humanoidPartIconLocs = new[,] 
                {
                    {//arm
                        new Point(154, 252),
                        new Point(56, 194),
                        new Point(117, 100),
                        new Point(63, 331),
                        new Point(141, 405)
                    },
                    {//body
                        new Point(198, 357),
                        new Point(47, 137),
                        new Point(153, 96),
                        new Point(68, 386),
                        new Point(127, 250)
                    },
                    {//leg
                        new Point(69, 239),
                        new Point(67, 175),
                        new Point(88, 387),
                        new Point(80, 320),
                        new Point(65, 100) 
                    },
                    { //tail
                        new Point(166, 305),
                        new Point(54, 98),
                        new Point(153, 173),
                        new Point(74, 395),
                        new Point(62, 262) 
                    }
                };
            // Row order matches _humanoidPartIconLocs; each point is where the matching hotspot
            // sits on the monster.
            _humanoidPartLocs = new[,]
                {
                    {
                        new Point(438, 338),
                        new Point(454, 323),
                        new Point(427, 323),
                        new Point(445, 340),
                        new Point(438, 343)
                    },
                    {
                        new Point(489, 153),
                        new Point(439, 151),
                        new Point(451, 158),
                        new Point(448, 167),
                        new Point(484, 162)
                    },
                    {
                        new Point(357, 128),
                        new Point(358, 136),
                        new Point(354, 169),
                        new Point(370, 153),
                        new Point(342, 177)
                    },
                    {
                        new Point(462, 044),
                        new Point(453, 033),
                        new Point(462, 038),
                        new Point(452, 033),
                        new Point(462, 078)
                    },
                };

            // Leg-row scales differ per figure, so each part's resting size in the jar varies.
            _humanoidScale = new double[,]
                {
                    { 0.5, 0.5, 0.5, 0.5, 0.5 },
                    { 0.5, 0.5, 0.5, 0.5, 0.5 },
                    { 0.44, 0.44, 0.366, 0.43, 0.39 },
                    { 0.5, 0.5, 0.5, 0.5, 0.5 }
                };

            PlaceLetters();
        }

        /// <summary>
        /// Robot version of InitMonsterGame, with the same table layout and figure order taken from
        /// its own _humanoidName list.
        /// </summary>
        private void InitRobotGame()
        {
            _gameType = GameType.Robot;
            _namePrefix = "r";

            _humanoidName = new List<string>
                {
                    "buff",
                    "goofy",
                    "mean",
                    "nerd",
                    "round"
                };
            // Letters sit in one column at X 100, spaced 100 apart vertically.
            _letterLocs = new List<Point>
                {
                    new Point(100, 95),
                    new Point(100, 195),
                    new Point(100, 295),
                    new Point(100, 395),
                    new Point(100, 495)
                };
            _humanoidPartIconLocs = new[,]
                {
                    {
                        new Point(43, 463),
                        new Point(84, 165),
                        new Point(47, 364),
                        new Point(55, 46),
                        new Point(38, 265)
                    },
                    {
                        new Point(62, 051),
                        new Point(73, 161),
                        new Point(57, 268),
                        new Point(76, 368),
                        new Point(54, 472)
                    },
                    {
                        new Point(36, 466),
                        new Point(38, 369),
                        new Point(39, 069),
                        new Point(37, 162),
                        new Point(30, 258)
                    },
                    {
                        new Point(65, 365),
                        new Point(57, 159),
                        new Point(33, 466),
                        new Point(71, 257),
                        new Point(46, 033)
                    }
                };
            _humanoidPartLocs = new[,]
                {
                    {
                        new Point(392, 324),
                        new Point(465, 341),
                        new Point(391, 341),
                        new Point(399, 326),
                        new Point(360, 346)
                    },
                    {
                        new Point(407, 183),
                        new Point(432, 181),
                        new Point(403, 190),
                        new Point(443, 177),
                        new Point(398, 191)
                    },
                    {
                        new Point(312, 192),
                        new Point(330, 187),
                        new Point(312, 199),
                        new Point(340, 213),
                        new Point(252, 194)
                    },
                    {
                        new Point(437, 063),
                        new Point(424, 062),
                        new Point(387, 075),
                        new Point(448, 066),
                        new Point(411, 037)
                    },
                };

            _humanoidScale = new double[,]
                {
                    { 0.5, 0.5, 0.5, 0.5, 0.5 },
                    { 0.5, 0.5, 0.5, 0.5, 0.5 },
                    { 0.38, 0.38, 0.38, 0.456, 0.32 },
                    { 0.5, 0.5, 0.5, 0.5, 0.5 }
                };

            PlaceLetters();
        }

        /// <summary>
        /// Builds five pressable letter texts for a round and raises _timeThrough. Only X is set
        /// here, because MoveLetters sets Y when it drops the letters in State2. _data.Letters must
        /// hold at least five entries.
        /// </summary>
        protected void PlaceLetters()
        {
            // The hook is skipped before the first round.
            if (_timeThrough > 0)
                SetUpNextLetters();

            // Shuffling each round changes which position shows the correct letter.
            _data.Letters.Shuffle(RandomFactory);

            for (int i = 0; i < 5; i++)
            {
                _letterHolders[i] = InitializeText(_data.Letters[i]);
                _letterHolders[i].SetText(_data.Letters[i]);
                _letterHolders[i].FontSize = 50;
                _letterHolders[i].Vars["Letter"] = _data.Letters[i];
                _letterHolders[i].SetColor(new QuaviTix.Color(0, 0, 0));
                _letterHolders[i].SetHighlightColor(new QuaviTix.Color(255, 123, 0));
                _letterHolders[i].ZIndex = _jarBaseLayer;
                _letterHolders[i].IsJiggable = true;
                _letterHolders[i].Enable();
                // Holders are recreated every round, so each round's texts get their own handler.
                _letterHolders[i].Pressed += (s, e) =>
                    {
                        TimeOutManager.Restart();
                        var s1 = (IText)s;
                        LoggingManager.Info(string.Format("Pressed letter: {0}", s1.GetText()));
                        #region OnCorrectLetter

                        if ((string)s1.Vars["Letter"] == _data.CorrectLetter)
                        {
                            // Disable letter picking
                            foreach (var t in _letterHolders)
                                t.Disable();

                            s1.Highlight();
                            StateManager.GoToState(5);
                            _incorrectCount = 0;
                            return;
                        }
                        #endregion
                        #region OnIncorrectLetter

                        // The first miss disables only the pressed letter; any later miss disables
                        // every wrong letter, leaving the correct one alone.
                        if (_incorrectCount < 1)
                            s1.Disable(true);
                        else
                            foreach (var letter in _letterHolders)
                                if ((string)letter.Vars["Letter"] != _data.CorrectLetter)
                                    letter.Disable(true);

                        _incorrectCount++;
                        _clickedLetter = s1.Vars["Letter"] as string;
                        // With _incorrectCount now 1 the game goes to State3; at 2 or more it goes
                        // to State4.
                        StateManager.GoToState(_incorrectCount == 1 ? 3 : 4);

                        #endregion
                    };
                _letterHolders[i].CenterRegPoint();
                _letterHolders[i].X = _letterLocs[i].X;

                // Dark grey copy of the letter, created with the holder as the second argument and
                // offset by (2, 2) at z-order -1.
                var letterHolderShadow = InitializeText(_data.Letters[i], _letterHolders[i]);
                letterHolderShadow.FontSize = 50;
                letterHolderShadow.SetColor(new QuaviTix.Color(64, 64, 64));
                letterHolderShadow.ZIndex = -1;
                letterHolderShadow.Location = new Point(2, 2);
            }
            // Raised after the letters exist, so State5 and State8 read the round they belong to
            // as _timeThrough - 1.
            _timeThrough++;
        }

        /// <summary>
        /// Empty hook run before rounds 2 to 4, letting a subclass change _data before the letters
        /// are shuffled.
        /// </summary>
        protected virtual void SetUpNextLetters() { }
        /// <summary>
        /// Starts each letter at Y -50 and moves it to its _letterLocs Y over a random 250 to 499
        /// ms. It returns the move events so State2 can wait for all of them.
        /// </summary>
        private WaitEvent[] MoveLetters()
        {
            var events = new WaitEvent[_letterHolders.Length];
            for (int i = 0; i < _letterHolders.Length; i++)
            {
                _letterHolders[i].Y     = -50;
                events[i] = _letterHolders[i].MoveTo(new Point(_letterHolders[i].X, _letterLocs[i].Y), RandomFactory.Next(250, 500));
            }
            return events;
        }

        /// <summary>
        /// Loads two graphics per figure under the same media name, such as m_&lt;part&gt;_dragon:
        /// one becomes the draggable icon and the other the drop hotspot.
        /// </summary>
        private void InitializeBodyParts()
        {
            for (int i = 0; i < 5; i++)
            {
                string partName = _namePrefix + "_" + _data.BodyPartOrder[_timeThrough-1] + "_" + _humanoidName[i];
                _partHolders[i] = InitializeGraphic(partName, false);
                _partHolderHotSpots[i] = InitializeGraphic(partName, false);
            }
        }

        /// <summary>
        /// While dragging, grows the icon from its resting scale to full size as the pointer moves
        /// right. Monster: X 225 to 350; robot: X 125 to 225. With resting scale 0.5 and X 287.5 on
        /// the monster, the result is 62.5 / 125 × 0.5 + 0.5 = 0.75.
        /// </summary>
        private void UpdateScale(ISprite icon, Point point)
        {
            double origScale = (double)icon.Vars["origScale"];
            double maxScale, minScale;

            if (_gameType == GameType.Monster)
            {
                minScale = 225;
                maxScale = 350;
            }
            else
            {
                minScale = 125;
                maxScale = 225;
            }
            double x = point.X;
            if (x < minScale)
                icon.Resize(origScale);
            else if (x > maxScale)
                icon.Resize(1);
            else                
                icon.Resize((x - minScale) / (maxScale - minScale) * (1 - origScale) + origScale);
        }

        /// <summary>
        /// Sets up the icon and hotspot for each of the five figures and wires the drag handlers
        /// that decide whether a drop lands on the matching outline.
        /// </summary>
        private void PlaceBodyParts()
        {
            for (int i = 0; i < 5; i++)
            {
                #region Initialize Part Icon and Part Hotspot and Set Opacity, ZIndex, Regpoint, Enable, etc

                IGraphic icon = _partHolders[i];

                double scale = _humanoidScale[_timeThrough - 1, i];
                icon.Resize(scale);
                icon.Vars["origScale"] = scale;
                // With the reg point at the centre, adding it to the table's top-left point gives
                // the stored centre position. For example, an 80 by 120 icon at (154, 252) gets
                // (194, 312).
                icon.RegPoint = new Point(icon.Width/2, icon.Height/2);
                Point origLocation = _humanoidPartIconLocs[_timeThrough-1, i].Add(icon.RegPoint);
                icon.X = origLocation.X;
                icon.Vars["origLocation"] = origLocation;
                icon.ZIndex = _jarBaseLayer;
                icon.Visible = true;
                icon.Dragging.IsEnabled = true;
                icon.Enable();

                IGraphic hotspot = _partHolderHotSpots[i];
                // The real colour is kept so a correct drop can restore it after the black tint.
                var origHotspotColor = hotspot.GetColor();
                hotspot.Vars["hotspot"] = true;
                // The hotspot layer depends on the round, so each round's outline lands at its own
                // depth among the already placed parts.
                hotspot.ZIndex = GetHotSpotLayer();
                hotspot.Visible = false;
                hotspot.SetColor(new QuaviTix.Color(0, 0, 0));
                hotspot.Opacity = 0.6;
                hotspot.Location = _humanoidPartLocs[_timeThrough-1, i];
                hotspot.Enable();
                #endregion
                
                // A for loop variable is shared by all lambdas, so a per-iteration copy is needed
                // to log the right index.
                var index = i;
                icon.PressBegan += (sender, args) =>
                {
                    LoggingManager.Debug("Picked up part #: " + index + ", name: " + icon.MediaName);
                    icon.ZIndex = ICON_ZOOMED_ZINDEX;
                    UpdateScale(icon, args.Point);
                    hotspot.Visible = true;
                    PlaceBodyPartAudio();
                };
                icon.PressMoved += (sender, args) =>
                {
                    UpdateScale(icon, args.Point);
                    // Any sprite carrying the "hotspot" var counts as a target, not only this
                    // icon's own hotspot.
                    var s = args.SpritesUnderPoint.NextSprite as IGraphic;

                    // The previously hovered hotspot returns to the 60% tint when the pointer
                    // leaves it.
                    if (_receivingHotspot != null && s != _receivingHotspot) 
                        _receivingHotspot.Opacity = 0.6;

                    _receivingHotspot = s != null && s.Vars.ContainsKey("hotspot") ? s : null;

                    if (_receivingHotspot != null)
                        _receivingHotspot.Opacity = 1;
                };
                icon.PressEnded += delegate
                {
                    // Only the icon's own hotspot accepts it. A correct drop turns the outline
                    // into the placed part, records it for this round, disposes the other four
                    // outlines, and moves on to State8.
                    if (_receivingHotspot == hotspot)
                    {
                        _receivingHotspot.Opacity = 1;
                        _receivingHotspot.SetColor(origHotspotColor);
                        _receivingHotspot.Disable();
                        icon.Visible = false;
                        _partFinals[_timeThrough-1] = hotspot;

                        foreach (var hint in _partHolderHotSpots.Where(h => h != hotspot))
                            hint.Dispose();

                        LoggingManager.Debug("Dropped in spot: " + icon.MediaName);
                        StateManager.GoToState(8);
                    }
                    else
                    {
                        // A miss puts the icon back at its jar position and resting scale, hides
                        // the outline, and repeats the round's instruction.
                        LoggingManager.Info(string.Format("Body part: {0}, back to original location: {1}", icon.MediaName, icon.Location));
                        hotspot.Visible = false;
                        icon.Location = origLocation;
                        icon.Resize((double)icon.Vars["origScale"]);
                        icon.ZIndex = _jarBaseLayer;
                        AudioManager.PlayInstruction(_instruct13);
                    }
                    // Cleared on every release so the next drag starts without a target.
                    _receivingHotspot = null;
                };
            }
        }
        
        /// <summary>
        /// Empty hook called when a part is picked up; a subclass can play audio here.
        /// </summary>
        protected virtual void PlaceBodyPartAudio()
        {
            
        }
        /// <summary>
        /// Puts every icon at Y -100 and moves it to its stored origLocation over a random 250 to
        /// 499 ms, returning the move events for State5 to wait on.
        /// </summary>
        private WaitEvent[] MoveBodyParts()
        {
            var events = new WaitEvent[_partHolders.Length];
            for (int i = 0; i < _partHolders.Length; i++)
            {
                IGraphic icon = _partHolders[i];
                icon.Y = -100;
                var finalPos = (Point) icon.Vars["origLocation"];
                events[i] = icon.MoveTo(finalPos, RandomFactory.Next(250, 500));
                LoggingManager.Info(string.Format("Body part: {0}, original location: {1}", icon.MediaName, finalPos));
            }
            return events;
        }
        #endregion
        #region Utilities
        /// <summary>
        /// Maps the round to a hotspot z-order of 10 + round - 1, with rounds 2 and 3 swapped.
        /// Rounds 1 to 4 give 10, 12, 11 and 13.
        /// </summary>
        private int GetHotSpotLayer()
        {
            int hotSpotLayer = _timeThrough;
            switch (hotSpotLayer)
            {
                case 3:
                    hotSpotLayer = 2;
                    break;
                case 2:
                    hotSpotLayer = 3;
                    break;
            }

            return _hotSpotBaseLayer + hotSpotLayer - 1;
        }
        #endregion
    }
}
