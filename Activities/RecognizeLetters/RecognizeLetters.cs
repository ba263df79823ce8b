/*
 * Runs a letter-recognition game as a state machine: each [State] method switches on
 * StateManager.Interaction and moves on with WaitFor, GoToInteraction, GoToState or GoToNextState.
 * InitGame picks the target letters from DataSet, and the intro then shows and speaks them. Each
 * target letter then gets a round in which SetupScene scatters four copies of it and four copies
 * each of two random decoy letters under twelve leaf hotspots. A Pressed handler built in
 * PlaceLetters sends each pick to the correct-click or incorrect-click state, which update
 * progress dots, booster bits and the mastery lists, and four correct picks end the round. After
 * the last letter the scene is disposed, scores are saved and twelve butterflies fly off screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Sprites;
using Imagine.Interface.UserData;
using Imagine.Interface.Media;

namespace Imagine.Activities.RecognizeLetters
{
    /// <summary>
    /// Recognize Letters
    /// </summary>
    [ProductFeature(Product.Pro)]
    [ActivityVisibility(ReleaseLevel.Demo, ReleaseVisibility.Released)]
    public class RecognizeLetters : Activity
    {
        #region STATE CONSTANTS

        /// <summary>
        /// State ids used by the [State] attributes and GoToState calls; BEGIN_GAME_STATE leaves
        /// through GoToNextState, while every other transition names its target.
        /// </summary>
        protected const int INTRO_STATE = 1;
        protected const int BEGIN_GAME_STATE = 2;
        protected const int NEW_LETTER_STATE = 3;
        protected const int CORRECT_CLICK_STATE = 4;
        protected const int INCORRECT_CLICK_STATE = 5;
        protected const int LETTER_COMPLETE_STATE = 6;
        protected const int END_STATE = 7;
        #endregion

        #region MEMBER VARIABLES
        /// <summary>
        /// Eight letter sets, indexed through DataSet in InitGame; a set's letter strings are
        /// prefixed in place for the lowercase data sets.
        /// </summary>
        private List<List<string>> _letters;
        private List<string> _correctLetters;
        private string _letterPrefix;
        /// <summary>
        /// The two decoy letter names for the current round, carrying the same prefix as the target
        /// so that audio names line up; cleared when a letter completes.
        /// </summary>
        private readonly string[] _incorrectLetters = new string[2];
        private int _maskBaseLayer;
        private int _wormsBaseLayer;
        private int _lettersBaseLayer;
        private int _butterflyBaseLayer;
        /// <summary>
        /// Index into _correctLetters of the letter being played; it also gates analytics scoring
        /// and first-round text placement.
        /// </summary>
        private int _correctLetterPos;
        /// <summary>
        /// Correct picks in the current round, compared against _totalCorrects and reset to 0 once
        /// the letter completes.
        /// </summary>
        private int _correctsClicked;
        private int _incorrectsClicked;
        /// <summary>
        /// Number of correct picks that finish a round; it matches the four copies of the target
        /// letter that SetupScene places.
        /// </summary>
        private int _totalCorrects;
        /// <summary>
        /// Progress dot index for the current round, advanced together with _correctLetterPos.
        /// </summary>
        private int _currentLetterIndex;
        private List<IText> _lettersText;
        /// <summary>
        /// Letter name under each of the twelve leaves, shuffled anew by SetupScene for every
        /// round.
        /// </summary>
        private string[] _clickableLetters = new string[12];
        private string _clickedLetter;
        private string _correctLetter;
        /// <summary>
        /// Invisible leaf masks that receive presses; each mask links to its letter text through
        /// Vars["LetterSprite"].
        /// </summary>
        private readonly IGraphic[] _leafLetterHotSpots = new IGraphic[12];
        private List<IText> _lettersLearned;
        private List<IAudio> _correctLettersAudio;
        private List<IAudio> _pluralLetterAudio;
        private readonly IAudio[] _incorrectLettersAudio = new IAudio[2];
        /// <summary>
        /// Cursor used by intro interactions 4 and 5 to speak each learned letter in turn.
        /// </summary>
        private int _sayLettersIndex;
        private List<IGraphic> _worms;
        private List<IAnimation> _butterflys;
        private IGraphic _introBackground;
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IGraphic _gameBackground;
        private List<Point> _wormLocs;
        private List<Point> _letterLocs;
        private List<Point> _maskLocs;
        private List<Point> _maskRegPoints;
        /// <summary>
        /// Next butterfly index to use on a correct pick; it wraps back to 0 after the last one.
        /// </summary>
        private int _butterflyType;
        /// <summary>
        /// Butterfly artwork number for each of the twelve animations; shuffled in InitGame, and
        /// numbers 3, 5 and 6 occur twice.
        /// </summary>
        private int[] _butterflyTypes;
        private bool[] _facingRight;
        private readonly IProgressDotsFactory _progressDotsFactory;
        private IProgressDots _progressDots;
        private IActivityTimerFactory _timerFactory;

        //Analytics
        int _lastScoredQuestion = -1;
        /// <summary>
        /// Display letters scored as mastered or unmastered; a letter lands in one list at most, as
        /// _lastScoredQuestion guards.
        /// </summary>
        List<string> _mastered;
        List<string> _unmastered;
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Read-only views of the game data, available to code that derives from this activity.
        /// </summary>
        protected IGraphic[] LeafLetterHotSpots { get { return _leafLetterHotSpots; } }
        protected IGraphic GameBackground { get { return _gameBackground; } }
        protected List<IText> LettersText { get { return _lettersText; } }
        protected string CorrectLetter { get { return _correctLetter; } }
        protected List<List<string>> Letters { get { return _letters; } }
        protected List<string> CorrectLetters { get { return _correctLetters; } }
        protected string[] IncorrectLetters { get { return _incorrectLetters; } }
        protected int CorrectLetterPos { get { return _correctLetterPos; } }
        protected int TotalCorrects { get { return _totalCorrects; } }
        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dependencies">Activity Dependencies</param>
        /// <param name="progressDotsFactory">Progress Dots Factory</param>
        public RecognizeLetters(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory, IActivityTimerFactory timerFactory)
            : base(dependencies) 
        {
            // Only the factories are stored here; game data is built in Init through InitGame.
            _progressDotsFactory = progressDotsFactory;
            _timerFactory = timerFactory;
        }

        /// <summary>
        /// Initializes the class
        /// </summary>
        protected override void Init()
        {
            //initialize game specific settings
            InitGame();
            // Layer order puts worms under the letter text, the leaf masks two layers above the
            // text, and butterflies above everything.
            _wormsBaseLayer = 15;
            _lettersBaseLayer = 30;
            _maskBaseLayer = 2 + _lettersBaseLayer;
            _butterflyBaseLayer = 60;
            _correctLetterPos = 0;
            _correctsClicked = 0;
            // Four correct picks complete a letter, one for each copy of the target that
            // SetupScene lays out.
            _totalCorrects = 4;

            // -1 lets the first letter (position 0) be scored.
            _lastScoredQuestion = -1; //for analytics
            _mastered = new List<string>();
            _unmastered = new List<string>();
        }
        #endregion

        #region STATES
        /// <summary>
        /// Introduction State
        /// </summary>
        [State(INTRO_STATE)]
        public void Introduction() 
        {
            // The intro loads its assets, downloads the progress dots, lays out the target
            // letters, speaks each letter after Instruct1, plays Instruct2 and then goes to the
            // begin-game state.
            switch (StateManager.Interaction)
            {
                case 0:
                    
                    // The review background is created here but only placed and shown in
                    // interaction 2.
                    _introBackground = InitializeGraphic("review", null);

                    _instruct1 = InitializeAudio("Instruct1");
                    _instruct2 = InitializeAudio("Instruct2");

                    // One dot per target letter; the dots must finish downloading before
                    // Initialize is called in the next interaction.
                    _progressDots = _progressDotsFactory.Create(_correctLetters.Count, 5);
                    StateManager.WaitFor(_progressDots.Download());
                    break;
                case 1:
                    // The dots are placed now but hidden until the first round begins.
                    _progressDots.Initialize();
                    _progressDots.CenterOnScreenAtY(555);

                    NavBar.LegacyShow(false, false);
                    _progressDots.Hide();

                    // Every target letter gets two instruction clips: its name, and its name plus
                    // "s" for the plural that the round prompt uses; later lookups find them by
                    // AudioName.
                    _correctLettersAudio = new List<IAudio>();
                    _pluralLetterAudio = new List<IAudio>();
                    foreach(string letter in _correctLetters)
                    {
                        _correctLettersAudio.Add(InitializeAudio(letter, AudioType.Instruction));
                        _pluralLetterAudio.Add(InitializeAudio(letter + "s", AudioType.Instruction));
                    }
                    break;
                case 2:
                    _introBackground.Location = new Point(0, 0);
                    _introBackground.Visible = true;

                    _lettersLearned = new List<IText>();

                    // Lays the target letters out evenly across an 800-wide row at y 300; with two
                    // letters, x is 800*1/3 = 266 and 800*2/3 = 533.
                    for (int i = 1; i <= _correctLetters.Count; i++)
                    {
                        int j = i - 1;
                        _lettersLearned.Add(InitializeText(string.Empty, null));

                        _lettersLearned[j].SetText(string.Concat(ConvertPseudoLetter(_correctLetters[i - 1])));
                        _lettersLearned[j].FontSize = 50d;
                        _lettersLearned[j].ZIndex = _lettersBaseLayer;
                        _lettersLearned[j].Location = new Point(800 * i / (_correctLetters.Count + 1), 300);
                        _lettersLearned[j].Visible = true;
                    }
                    break;
                case 3:
                    // Resets the cursor that interactions 4 and 5 loop over.
                    _sayLettersIndex = 0;
                    StateManager.WaitFor(AudioManager.Play(_instruct1));
                    break;
                case 4:
                    // Highlights one letter while its clip plays; interaction 5 unhighlights it
                    // and jumps back to 4 until every letter has been spoken.
                    _lettersLearned[_sayLettersIndex].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_correctLettersAudio[_sayLettersIndex]));
                    break;
                case 5:
                    _lettersLearned[_sayLettersIndex].Unhighlight();
                    // Once the last letter has been spoken, the jump back is skipped and the flow
                    // falls through to interaction 6.
                    if (++_sayLettersIndex < _correctLettersAudio.Count)
                    {
                        StateManager.GoToInteraction(4);
                    }
                    break;
                case 6:
                    StateManager.WaitFor(AudioManager.Play(_instruct2));
                    break;
                case 7:
                    StateManager.GoToState(BEGIN_GAME_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Begin Game State
        /// </summary>
        [State(BEGIN_GAME_STATE)]
        public void BeginGame() 
        {
            // Tears down the intro visuals, loads the round prompt and game background, and
            // creates one butterfly animation per entry of _butterflyTypes.
            switch (StateManager.Interaction)
            {
                case 0:

                    // The learned-letter texts are disposed and their slots nulled below; the list
                    // itself is kept.
                    _introBackground.Dispose();
                    _introBackground = null;

                    _instruct1 = null;
                    _instruct2 = null;

                    //remove intro text
                    for (int i = 0; i < _lettersLearned.Count(); i++)
                    {
                        _lettersLearned[i].Dispose();
                        _lettersLearned[i] = null;
                    }

                    // Instruct3 prefixes the plural letter name in each round prompt and in the
                    // feedback after a wrong pick.
                    _instruct3 = InitializeAudio("Instruct3");

                    _gameBackground = InitializeGraphic("leaves", null);

                    _butterflys = new List<IAnimation>();
                    // Twelve animations are created, in the shuffled type order, so _butterflys[i]
                    // is whatever type landed at index i.
                    for (int i = 0; i < _butterflyTypes.Count(); i++)
                    {
                        _butterflys.Add(InitializeAnimation("butterfly" + _butterflyTypes[i], null, true));
                    }
                    break;
                case 1:
                    _gameBackground.Location = new Point(0, 0);
                    _gameBackground.Visible = true;

                    foreach (var butterfly in _butterflys)
                    {
                        // Each butterfly is started, then paused and hidden, so that
                        // PlaceButterfly can later show it and Resume it.
                        butterfly.Play(true, -1, -1);
                        butterfly.Pause();
                        butterfly.ZIndex = _butterflyBaseLayer;
                        butterfly.Loop = true;
                        butterfly.Visible = false;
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

        /// <summary>
        /// New Letter State
        /// </summary>
        [State(NEW_LETTER_STATE)]
        public void NewLetterState() 
        {
            // Builds one round: stops the timeout, lays out the scene, loads decoy audio, waits
            // for the leaf and worm graphics, speaks the prompt and then enables input.
            switch (StateManager.Interaction)
            {
                case 0:                                        
                    // Stops the timeout before the new scene is built and the prompt plays.
                    TimeOutManager.Stop();
                    _progressDots.Show();
                    // SetupScene fills _incorrectLetters, which interaction 1 needs for loading
                    // the decoy audio.
                    SetupScene();
                    foreach (var butterfly in _butterflys)
                    {
                        butterfly.Visible = false;
                        // Butterflies from the previous round are hidden, and any that are still
                        // running are paused.
                        if (butterfly.IsPlaying && !butterfly.IsPaused)
                        {
                            butterfly.Pause();
                        } 
                    }
                    break;
                case 1:
                    // Decoy clips are named after the decoy letter strings, so IncorrectClickState
                    // can find the clicked one by _clickedLetter.
                    for (int i = 0; i < _incorrectLetters.Length; i++)
                    {
                        _incorrectLettersAudio[i] = InitializeAudio(_incorrectLetters[i], AudioType.Instruction);
                    }

                    // Waits for every mask and worm graphic to download before the text is
                    // positioned against them.
                    foreach (IGraphic leafWithLetter in _leafLetterHotSpots) 
                    {
                        StateManager.WaitFor(leafWithLetter.Download());
                    }

                    foreach (IGraphic worm in _worms) 
                    {
                        StateManager.WaitFor(worm.Download());
                    }

                    break;
                case 2:
                    // Text is centred on _letterLocs only in the first round, using each text's
                    // natural size; later rounds reuse the same text objects in place.
                    if (_correctLetterPos == 0) 
                    {
                        for(int i = 0; i < 12; i++)
                        {
                            _lettersText[i].Location = new Point(_letterLocs[i].X - _lettersText[i].NaturalWidth / 2, _letterLocs[i].Y - _lettersText[i].NaturalHeight / 2);
                        }
                    }
                    // The prompt is Instruct3 followed by the target's plural clip; Single needs
                    // exactly one clip with that name.
                    StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(_instruct3, _pluralLetterAudio.Single(a => a.AudioName == _correctLetters[_correctLetterPos] + "s"))));
                    break;
                case 3:
                    // Input is switched on only after the prompt has finished.
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The correct letter has been chosen
        /// </summary>
        [State(CORRECT_CLICK_STATE)]
        public void CorrectClickState() 
        {
            switch (StateManager.Interaction) 
            { 
                case 0:

                    // On the fourth correct pick the letter is scored and the flow goes to the
                    // letter-complete state; otherwise the target's name is spoken again.
                    if (++_correctsClicked >= _totalCorrects) 
                    {
                        //Analytics
                        if (_lastScoredQuestion < _correctLetterPos)
                        {
                            // The letter is scored as mastered only when no wrong pick already
                            // scored it, since a wrong pick sets _lastScoredQuestion first.
                            _mastered.Add(string.Concat(ConvertPseudoLetter(_correctLetters[_correctLetterPos])));
                            _lastScoredQuestion = _correctLetterPos;
                        }

                        // A silver booster bit and a green dot come only from a round with no
                        // wrong picks; any wrong pick earns a plain bit and leaves the dot marked
                        // wrong.
                        if (_incorrectsClicked == 0)
                        {
                            RewardManager.AddBoosterBit(BoosterBitColor.Silver);
                            _progressDots.SetStatus(ProgressDotStatus.Correct, _currentLetterIndex);
                        }
                        else
                        {
                            RewardManager.AddBoosterBit(BoosterBitColor.None);
                        }

                        //Correct count is reached
                        StateManager.GoToState(LETTER_COMPLETE_STATE);
                        // The break skips the repeat of the letter name, because
                        // LetterCompleteState speaks it.
                        break;
                    }
                    
                    //Play correct audio
                    AudioManager.Play(_correctLettersAudio.Single(a => a.AudioName == _correctLetters[_correctLetterPos]));
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// An incorrect letter has been chosen
        /// </summary>
        [State(INCORRECT_CLICK_STATE)]
        public void IncorrectClickState() 
        {
            switch (StateManager.Interaction) 
            {
                case 0:
                    // Counts wrong picks for this round, which decides the reward in
                    // CorrectClickState.
                    _incorrectsClicked++;

                    //Analytics
                    if (_lastScoredQuestion < _correctLetterPos)
                    {
                        // The first wrong pick in a round marks the letter unmastered and blocks
                        // any later mastered entry for that position.
                        _unmastered.Add(string.Concat(ConvertPseudoLetter(_correctLetters[_correctLetterPos])));
                        _lastScoredQuestion = _correctLetterPos;
                    }

                    // Feedback names the wrong letter, then repeats the prompt: Instruct3 plus the
                    // target's plural.
                    AudioManager.Play(InitializeAudioSequence(_incorrectLettersAudio.Single(a => a.AudioName == _clickedLetter)
                        , _instruct3
                        , _pluralLetterAudio.Single(a => a.AudioName == _correctLetters[_correctLetterPos] + "s")));
                    
                    //Updated Progress dots.
                    _progressDots.SetStatus(ProgressDotStatus.Wrong, _currentLetterIndex);
                    // The dot for this round is set to wrong on every wrong pick.
                    break;
                default:    
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The correct amount (_totalCorrects) of a specific letter has been chosen
        /// </summary>
        [State(LETTER_COMPLETE_STATE)]
        public void LetterCompleteState() 
        {
            switch (StateManager.Interaction) 
            { 
                case 0:
                    // Clears the decoys and their audio so that no entries are left over from this
                    // round.
                    Array.Clear(_incorrectLetters, 0, _incorrectLetters.Length);
                    Array.Clear(_incorrectLettersAudio, 0, _incorrectLettersAudio.Length);
                    break;
                case 1:
                    // Says the completed letter once more and blocks input while it plays.
                    StateManager.WaitFor(AudioManager.Play(_correctLettersAudio.Single(a => a.AudioName == _correctLetters[_correctLetterPos])));
                    
                    // Resets the count for the next round.
                    _correctsClicked = 0;

                    //Disable user interaction
                    DisableUserInput();
                    break;
                case 2:
                    // Advances to the next target letter, or to the end state once the last letter
                    // has been played.
                    if(++_correctLetterPos < _correctLetters.Count) 
                    {
                        _incorrectsClicked = 0;

                        // Moves the progress dot together with the letter position, so the two
                        // stay equal.
                        _currentLetterIndex++;

                        StateManager.GoToState(NEW_LETTER_STATE);
                        break;
                    }
                    
                    // Reached only after the last target letter.
                    StateManager.GoToState(END_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The butterfly end
        /// </summary>
        [State(END_STATE)]
        public void ButterFlyExit() 
        {
            switch (StateManager.Interaction) 
            {
                case 0:
                    _instruct3 = null;

                    // Disposes the leaves, letter text and worms and drops every audio reference
                    // before the ending.
                    for(int i = 0; i < _leafLetterHotSpots.Count(); i++)
                    {
                        _leafLetterHotSpots[i].Dispose();
                        _leafLetterHotSpots[i] = null;
                    }

                    for (int i = 0; i < _incorrectLettersAudio.Length; i++)
                    {
                        _incorrectLettersAudio[i] = null;
                    }

                    for(int i = 0; i < _lettersText.Count(); i++)
                    {
                        _lettersText[i].Dispose();
                        _lettersText[i] = null;
                    }

                    for (int i = 0; i < _correctLettersAudio.Count(); i++)
                    {
                        _correctLettersAudio[i] = null;
                    }

                    for (int i = 0; i < _pluralLetterAudio.Count(); i++)
                    {
                        _pluralLetterAudio[i] = null;
                    }

                    for(int i = 0; i < _worms.Count(); i++)
                    {
                        _worms[i].Dispose();
                        _worms[i] = null;
                    }                    
                    
                    //Stop timer
                    TimeOutManager.Stop();

                    // Mastery and percentage scores are saved before the butterfly exit starts.
                    _ScoreActivity(); //Analytics

                    _instruct4 = InitializeAudio("Instruct4");

                    // Every butterfly is shown at the worm of the same index; the Location set
                    // right after overrides the offset used by PlaceButterfly, so it sits exactly
                    // on the worm point.
                    for (int i = 0; i < 12; i++)
                    {
                        PlaceButterfly(i, i, _wormLocs[i]);
                        // Sets the location straight to the worm point, overriding the offset
                        // applied in PlaceButterfly.
                        _butterflys[i].Location = _wormLocs[i];
                    }
                    break;
                case 1:
                    StateManager.WaitFor(_instruct4.Download());
                    break;
                case 2:
                    for (int i = 0; i < 12; i++)
                    {
                        // Each butterfly starts its exit move, and the state waits on the returned
                        // 3000 ms timer.
                        StateManager.WaitFor(CreateExitAnimation(_butterflys[i]));
                    }        
                    break;
                case 3:                    
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4));
                    // The closing instruction plays, the LetsGo button is configured, and input is
                    // enabled.
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region METHODS
        /// <summary>
        /// Init the game pseudo randomly
        /// </summary>
        private void InitGame() 
        {
            // Builds the letter sets, picks the target letters from DataSet, fills the fixed
            // layout tables and shuffles the butterfly types.
            _currentLetterIndex = 0;
            _letters = new List<List<string>>();
            _letters.Add(new List<string>() { "A", "M" });
            _letters.Add(new List<string>() { "D", "S", "T", "P", "A", "M" });
            _letters.Add(new List<string>() { "B", "O", "N", "H", "T", "S" });
            _letters.Add(new List<string>() { "C", "F", "V", "I", "D", "P" });
            _letters.Add(new List<string>() { "U", "R", "G", "I", "A", "N" });
            _letters.Add(new List<string>() { "K", "E", "O", "H", "C", "F" });
            _letters.Add(new List<string>() { "L", "J", "Y", "E", "M", "R" });
            _letters.Add(new List<string>() { "W", "Z", "Q", "X", "U", "G" });

            // DataSet 1 to 8 selects an uppercase set directly; 9 and above select the same sets
            // again as lowercase, for example DataSet 9 gives _letters[0] as "lowA" and "lowM".
            if (DataSet > 8)
            {
                _letterPrefix = "low";
                // _correctLetters refers to the chosen inner list itself, so the loop below
                // rewrites the entries of _letters.
                _correctLetters = _letters[DataSet - 8 - 1];

                for (int i = 0; i < _correctLetters.Count; i++)
                {
                    // The "low" prefix reaches every derived name: audio clips are looked up as
                    // "lowA" and "lowAs", and ConvertPseudoLetter turns it back into a display
                    // character.
                    _correctLetters[i] = _letterPrefix + _correctLetters[i];
                }
            }
            else
            {
                _letterPrefix = "";
                // With no prefix, the letter names serve as both audio names and display text.
                _correctLetters = _letters[DataSet - 1];
            }

            // Twelve parallel tables, one entry per leaf: worm spot, letter centre, mask position,
            // mask registration point and butterfly facing, all sharing one index.
            _wormLocs = new List<Point>() { new Point(70, 23), new Point(262, 69), new Point(470, 33), new Point(551, 95), new Point(645, 26), new Point(389, 214), new Point(26, 186), new Point(157, 320), new Point(16, 375), new Point(406, 395), new Point(548, 253), new Point(670, 326) };
            _letterLocs = new List<Point>() { new Point(120, 127), new Point(256, 150), new Point(444, 65), new Point(577, 191), new Point(727, 128), new Point(372, 294), new Point(147, 281), new Point(264, 429), new Point(91, 479), new Point(438, 507), new Point(570, 356), new Point(727, 455) };
            _maskLocs = new List<Point>() { new Point(121, 113), new Point(271, 176), new Point(458, 90), new Point(572, 190), new Point(705, 128), new Point(389, 303), new Point(133, 282), new Point(258, 444), new Point(92, 493), new Point(417, 502), new Point(556, 371), new Point(685, 469) };
            // Subtracted from _maskLocs in PlaceLetters; mask 1 lands at (121-108, 113-90) = (13,
            // 23).
            _maskRegPoints = new List<Point>() { new Point(108, 90), new Point(102, 103), new Point(129, 90), new Point(115, 95), new Point(95, 101), new Point(106, 107), new Point(118, 79), new Point(103, 102), new Point(92, 88), new Point(107, 98), new Point(105, 100), new Point(114, 113) };
            // A false entry makes PlaceButterfly flip the butterfly placed at that leaf.
            _facingRight = new bool[] { true, true, false, false, false, true, true, true, true, false, false, false };

            // Shuffled with the activity's random source, so the colours shown vary between runs.
            _butterflyTypes = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 3, 5, 6 };
            _butterflyTypes.Shuffle(RandomFactory);
        }

        /// <summary>
        /// Places all the letters in the leaves
        /// </summary>
        private void PlaceLetters() 
        {
            // The first call builds the text, the masks and the press handlers; later calls only
            // refresh the letters and re-enable the leaves, so handlers are never attached twice.
            if(_lettersText == null)
            {
                _lettersText = new List<IText>();                

                for (int i = 0; i < 12; i++)
                {
                    _lettersText.Add(InitializeText(string.Empty, null));

                    _lettersText[i].FontSize = 50d;
                    _lettersText[i].SetText(string.Concat(ConvertPseudoLetter(_clickableLetters[i])));
                    // Vars["Letter"] on the text is what the press handler compares, so the
                    // refresh branch updates it; the mask's own copy is written only once, here.
                    _lettersText[i].Vars["Letter"] = _clickableLetters[i];
                    _lettersText[i].Vars["Index"] = i;
                    _lettersText[i].ZIndex = _lettersBaseLayer;
                    _lettersText[i].Disable();

                    // Mask graphics are named "mask1" to "mask12" to match the index.
                    _leafLetterHotSpots[i] = InitializeGraphic("mask" + (i + 1), null, true, true);
                    _leafLetterHotSpots[i].Vars["Letter"] = _clickableLetters[i];
                    _leafLetterHotSpots[i].Vars["Index"] = i;
                    _leafLetterHotSpots[i].Vars["LetterSprite"] = _lettersText[i];
                    _leafLetterHotSpots[i].ZIndex = _maskBaseLayer;
                    _leafLetterHotSpots[i].Visible = true;
                    // The registration point is subtracted so that the mask's registration point
                    // falls on _maskLocs[i].
                    _leafLetterHotSpots[i].Location = new Point(_maskLocs[i].X - _maskRegPoints[i].X, _maskLocs[i].Y - _maskRegPoints[i].Y);

                    // The mask stays invisible while it can be pressed; a wrong pick raises it to
                    // 0.3.
                    _leafLetterHotSpots[i].Opacity = 0;
                    _leafLetterHotSpots[i].Enable();
                    // Shared handler for every leaf: it reads the linked text sprite, compares
                    // that text's letter to _correctLetter and jumps to the matching state.
                    _leafLetterHotSpots[i].Pressed += (s, e) =>
                    {
                        IGraphic dot = (IGraphic)s;

                        // The pressed leaf is disabled either way, so the same leaf cannot be
                        // scored twice in one round.
                        dot.Disable();

                        ISprite sprite = s as ISprite;
                        ISprite letter = (ISprite)(sprite.Vars["LetterSprite"]);
                        // Compares against the text's Vars["Letter"], which holds the prefixed
                        // name such as "lowA", not the displayed character.
                        if ((string)(letter.Vars["Letter"]) == _correctLetter)
                        {
                            // The worm at the same index is hidden, and a butterfly appears there
                            // in its place.
                            _worms[(int)(letter.Vars["Index"])].Visible = false;

                            letter.Visible = false;

                            // Uses the next butterfly in rotation; PlaceButterfly takes the facing
                            // from the leaf index.
                            PlaceButterfly(_butterflyType, (int)(letter.Vars["Index"]), letter.Location);

                            // Wraps after the last animation, so with 12 butterflies index 11 is
                            // followed by 0.
                            if (++_butterflyType > _butterflyTypes.Count() - 1)
                            {
                                _butterflyType = 0;
                            }

                            StateManager.GoToState(CORRECT_CLICK_STATE);
                        }
                        else
                        {
                            dot.Opacity = 0.3d;
                            ((IGrayable)letter).Disable(true);

                            // Recorded so that IncorrectClickState can find the matching decoy
                            // clip.
                            _clickedLetter = (string)(letter.Vars["Letter"]);
                            StateManager.GoToState(INCORRECT_CLICK_STATE);
                        }
                    };
                }
            }
            else
            {

                // Rewrites each text with the new shuffled letter, undoes the graying left by a
                // wrong pick and re-enables every mask at zero opacity.
                for (int i = 0; i < 12; i++)
                {
                    _lettersText[i].SetText(string.Concat(ConvertPseudoLetter(_clickableLetters[i])));
                    _lettersText[i].Vars["Letter"] = _clickableLetters[i];
                    // Enable(true) undoes the graying from a wrong pick; the Disable() that
                    // follows returns the text to the disabled state it has when first created.
                    _lettersText[i].Enable(true);
                    _lettersText[i].Visible = true;
                    _lettersText[i].Disable();
                    _leafLetterHotSpots[i].Enable();
                    _leafLetterHotSpots[i].Opacity = 0d;
                }
            }

        }


        /// <summary>
        /// 26 uppercase letters used to draw decoys.
        /// </summary>
        private static readonly char[] _upperCaseLetters = new[] { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z' };

        /// <summary>
        /// Gets a random uppercase character.
        /// </summary>
        /// <returns>Random uppercase character.</returns>
        private char GetRandomUpperCaseCharacter()
        {
            // Next(26) gives an index from 0 to 25, so any letter can be chosen, including the
            // target; SetupScene loops until it gets a different one.
            return _upperCaseLetters[RandomFactory.Next(26)];
        }

        /// <summary>
        /// If the pseudo letter is part of the lower case pseudo set, just return the lower case vs the upper case
        /// </summary>
        /// <param name="letter">letter who needs converted</param>
        /// <returns>converted letter</returns>
        private char ConvertPseudoLetter(string letter)
        {
            // For prefixed names such as "lowM", the character after the three-letter prefix is
            // mapped to lowercase: 'a' + ('M' - 'A') = 'a' + 12 = 'm'.
            if (letter.Contains("low")) 
            {
                return (char)(((short)'a') + (((short)letter[3]) - ((short)'A')));
            }

            // Unprefixed names return their first character, such as 'M'.
            return letter[0];
        }

        /// <summary>
        /// Sets up the scene for 1 new start letter
        /// </summary>
        private void SetupScene() 
        {
            // Worms are created once and only made visible again in later rounds, because correct
            // picks hide them.
            if (_worms == null)
            {
                _worms = new List<IGraphic>();

                for (int i = 0; i < 12; i++)
                {
                    _worms.Add(InitializeGraphic(string.Format("worm{0}", (i + 1)), null));

                    _worms[i].Location = _wormLocs[i];
                    _worms[i].ZIndex = _wormsBaseLayer;
                    _worms[i].Visible = true;
                }
            }
            else
            {
                for (int i = 0; i < 12; i++)
                {
                    _worms[i].Visible = true;
                }
            }

            // Sets the target for this round, which the press handler compares against.
            _correctLetter = _correctLetters[_correctLetterPos];

            //Set up incorrect letters
            string incorrect1, incorrect2;
            // Both decoys start equal to the target so that the loops below draw at least once.
            incorrect1 = incorrect2 = _correctLetter;

            while (incorrect1 == _correctLetter)
            {
                incorrect1 = _letterPrefix + GetRandomUpperCaseCharacter();
            }

            // The second decoy must differ from both the target and the first decoy, which leaves
            // three distinct letters per round.
            while (incorrect2 == _correctLetter || incorrect2 == incorrect1)
            {
                incorrect2 = _letterPrefix + GetRandomUpperCaseCharacter();
            }

            _incorrectLetters[0] = incorrect1;
            _incorrectLetters[1] = incorrect2;

            //Choose which _totalCorrects are correct and which 4 are incorrect
            string[] _letterChoices = new string[12];

            // Fills slots 0-3 with the target, 4-7 with the first decoy and 8-11 with the second,
            // four of each.
            for (int _letterCounter = 0; _letterCounter < 12; _letterCounter++) 
            {
                if (_letterCounter < 4) 
                {
                    _letterChoices[_letterCounter] = _correctLetter;
                }
                else if (_letterCounter < 8) 
                {
                    _letterChoices[_letterCounter] = incorrect1;
                }
                else 
                {
                    _letterChoices[_letterCounter] = incorrect2;
                }
            }
            
            // Sorts the twelve choices by random keys from 0 to 11 to mix them across the leaves.
            _clickableLetters = _letterChoices.OrderBy(x => RandomFactory.Next(_letterChoices.Length)).ToArray(); ;
            
            // The letters must be chosen before PlaceLetters writes them onto the text and leaves.
            PlaceLetters();
        }

        /// <summary>
        /// Sets up the butterfly
        /// </summary>
        /// <param name="butterflyType">The Butterfly to Put</param>
        /// <param name="wormNum">The Butterfly to place it on</param>
        /// <param name="wormLoc">The Worm Location</param>
        private void PlaceButterfly(int butterflyType, int wormNum, Point wormLoc) 
        {
            // butterflyType indexes _butterflys directly and is not a type number from
            // _butterflyTypes.
            IAnimation butterfly = _butterflys[butterflyType];
            butterfly.Visible = true;
            // Offset (-100, -97) from the given point.
            butterfly.Location = new Point(wormLoc.X - 100, wormLoc.Y - 97);
            butterfly.Play(true, -1, -1);
            butterfly.Resume();

            // Looks up the facing by leaf index rather than by butterfly index.
            if (!_facingRight[wormNum]) 
            {
                butterfly.FlipHorizontally();
            }
        }

        /// <summary>
        /// Removes the LetsGo highlight when the "letsgo" clip stops; AudioManager_AudioStarted
        /// sets it when the clip starts.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (e.AudioRecord.Name == "letsgo")
            {
                NavBar.Unhighlight(NavBarButton.LetsGo);
            }
        }

        /// <summary>
        /// Highlights the LetsGo button while the "letsgo" clip plays.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            if (e.AudioRecord.Name == "letsgo")
            {
                NavBar.Highlight(NavBarButton.LetsGo);
            }
        }
        #endregion

        /// <summary>
        /// Starts one butterfly flying off screen and returns a 3000 ms timer wait, which is
        /// shorter than the flight.
        /// </summary>
        private WaitEvent CreateExitAnimation(IAnimation butterfly)
        {
            butterfly.Visible = true;
            butterfly.Play(true);

            // Unflipped butterflies exit right at x 820 and flipped ones exit left at x -200,
            // rising 100 but no higher than y -100.
            var moveToLocation = new Point(!butterfly.IsFlippedHorizontally ? 820 : -200, Math.Max(-100d, butterfly.Location.Y - 100d));
            
            // The flight takes 4.10 to 4.49 seconds: Next(10, 50) gives 10 to 49, which is parsed
            // as the fraction of the fourth second, so "00:00:04.25" is 4250 ms.
            butterfly.MoveTo(moveToLocation, Convert.ToSingle(TimeSpan.Parse("00:00:04." + RandomFactory.Next(10, 50)).TotalMilliseconds));

            // The returned timer is what ButterFlyExit waits on for each butterfly.
            return new TimerWaitEvent(_timerFactory, 3000, true);
        }

        /// <summary>
        /// Saves results for teacher data
        /// </summary>
        private void _ScoreActivity() 
        {
            // Keys are the displayed letters, such as "A" or "m", with true for mastered and false
            // for unmastered.
            Dictionary<string, bool> MasteryScoresData = new Dictionary<string, bool>();
            Dictionary<string, short[]> PercentageScoresData = new Dictionary<string, short[]>();

            // Dictionary.Add throws on a repeated key, so every letter must appear in at most one
            // of the two lists.
            for (int i = 0; i < _mastered.Count(); i++)
            {
                MasteryScoresData.Add(_mastered[i], true);
            }

            // Letters from _unmastered are added with false.
            for (int i = 0; i < _unmastered.Count(); i++) 
            {
                MasteryScoresData.Add(_unmastered[i], false);
            }

            // The summary is the number of mastered letters out of the total number of target
            // letters, as two shorts.
            PercentageScoresData.Add("Summary_RecognizeLetters", new short[] { Convert.ToInt16(_mastered.Count()), Convert.ToInt16(_correctLetters.Count()) });

            SetMasteryScoresData(MasteryScoresData);
            SetPercentageScoresData(PercentageScoresData);
        }
    }
}
