namespace Imagine.Activities.SpellBall
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using QuaviTix;
    using QuaviTix.DynamicDataPOCOs;
    using Imagine.Interface;
    using Imagine.Interface.Attributes;
    using Imagine.Interface.Enum;
    using Imagine.Interface.Event;
    using Imagine.Interface.Manager;
    using Imagine.Interface.Media;
    using Imagine.Interface.Sprites;
    using Imagine.Interface.Static;

    /// <summary>
    /// This a basketball skill game focused on comprehension.
    /// The user is presented with a picture and a set of randomly
    /// generated letters.  The user is then required to create a
    /// word that corresponds to the picture.  As the user creates
    /// each word, he is rewarded a basketball that gets added to
    /// his score.  Valid words encompass all cases and classes
    /// including upper/lower case and noun/verb lists of 120 words
    /// </summary>
    [ActivityVisibility(ReleaseLevel.Manual, ReleaseVisibility.Hide), ActivitySequenceName("SpellingPractice")]
    [ProductFeature(Product.All)]
    public class SpellBall : Activity
    {
        /// <summary>
        /// Z-index of the absolute back of the screen
        /// </summary>
        private const int BACKGROUND_ZINDEX = 0;

        /// <summary>
        /// Z-index of the words in the top-left scoreboard
        /// </summary>
        private const int SCOREBOARD_WORDS_ZINDEX = 2;

        /// <summary>
        /// Z-index of the back of the hoop
        /// </summary>
        private const int BACK_RIM_ZINDEX = 1;

        /// <summary>
        /// Z-index of the front of the net (moves over basketball)
        /// </summary>
        private const int FRONT_NET_ZINDEX = 4;

        /// <summary>
        /// Z-index of the front of the hoop (moves over basketball)
        /// </summary>
        private const int FRONT_RIM_ZINDEX = 3;

        /// <summary>
        /// Z-index of the number showing how many of each letter
        /// are left to be spelled in the current word
        /// </summary>
        private const int NUMBERS_ZINDEX = 3;

        /// <summary>
        /// Z-index of the basketball graphic
        /// </summary>
        private const int BASKETBALL_ZINDEX = 4;

        /// <summary>
        /// Z-index of the basketball highlight graphic
        /// </summary>
        private const int HIGHLIGHT_ZINDEX = 5;

        /// <summary>
        /// Z-index of the animation played when the user scores a point
        /// </summary>
        private const int SHOOTING_ANIM_ZINDEX = 5;

        /// <summary>
        /// Z-index of the basketball while it's being dragged (To move it
        /// in front of everything else)
        /// </summary>
        private const int BASKETBALL_DRAGGING_ZINDEX = 11;

        /// <summary>
        /// Z-index of the letters in the middle of each basketball
        /// </summary>
        private const int LETTER_ZINDEX = 6;

        /// <summary>
        /// Number of basketballs on the rack
        /// </summary>
        private const int NUM_BASKETBALLS = 8;

        /// <summary>
        /// Number of dashes to spell a word
        /// </summary>
        private const int NUM_DASHES = 5;

        /// <summary>
        /// Font size used for words
        /// </summary>
        private const int FONT_SIZE = 16;

        /// <summary>
        /// Intro State
        /// </summary>
        protected const int IntroState = 1;

        /// <summary>
        /// Letters and ball are to be shown
        /// </summary>
        protected const int ShowLettersState = 6;

        /// <summary>
        /// Swoosh state
        /// </summary>
        protected const int SwooshState = 7;

        /// <summary>
        /// Brick state
        /// </summary>
        protected const int MissState = 8;

        /// <summary>
        /// GameOver state
        /// </summary>
        protected const int GameOverState = 9;

        /// <summary>
        /// Activity Complete
        /// </summary>
        protected const int ActivityCompleteState = 10;

        /// <summary>
        /// Entering force correct state
        /// </summary>
        protected const int ForceCorrect = 12;

        /// <summary>
        /// Points on the scoreboard at which the spelled words are placed
        /// </summary>
        private List<Point> _correctWordPoints;

        /// <summary>
        /// All the words that have been guessed
        /// </summary>
        private List<IText> _correctWords;

        /// <summary>
        /// The current data set of words and letters.
        /// </summary>
        private SpellBallData[] _datas;

        /// <summary>
        /// Equals the number of times the user was corrected through a word
        /// </summary>
        private int _timesThrough;

        /// <summary>
        /// Current word index
        /// </summary>
        private int _currentWordIndex;

        /// <summary>
        /// The basketball to click at this time in the tutorial
        /// </summary>
        private Basketball _tutorialBallToClick;

        /// <summary>
        /// In the tutorial flag
        /// </summary>
        private bool _inTutorial;

        /// <summary>
        /// The tutorial audio played before the user spells the tutorial word
        /// </summary>
        private IAudio _tutorialSpellAudio;

        /// <summary>
        /// Instruct-12 audio
        /// </summary>
        private IAudio _instruct12;

        /// <summary>
        /// Instruct-05 audio
        /// </summary>
        private IAudio _instruct5;

        /// <summary>
        /// Instruct-06 audio, played while the user has to touch a ball in the tutorial
        /// </summary>
        private IAudio _instruct6;

        /// <summary>
        /// Blacklist checker
        /// </summary>
        private BlacklistChecker _blacklist;

        /// <summary>
        /// Word provider
        /// </summary>
        private readonly SpellBallDataProvider _dynamicDataProvider;

        /// <summary>
        /// The score counter
        /// </summary>
        private IGraphicalCounter _score;

        /// <summary>
        /// The front rim graphic
        /// </summary>
        private IGraphic _frontRim;

        /// <summary>
        /// The back rim graphic
        /// </summary>
        private IGraphic _backRim;

        /// <summary>
        /// The net graphic
        /// </summary>
        private IGraphic _net;

        /// <summary>
        /// The picture of the court
        /// </summary>
        private IGraphic _court;

        /// <summary>
        /// Scoreboard putting individual letters on the board for each word formed
        /// </summary>
        private IGraphic _scoreboardWords;

        /// <summary>
        /// The audio that plays during the intro animation
        /// </summary>
        private IAudio _introAudio;

        /// <summary>
        /// The ambient noise that plays during the intro animation
        /// </summary>
        private IAudio _introAmbientSfx;

        /// <summary>
        /// Instruction audio played before the first word
        /// </summary>
        private IAudio _instruct14;

        /// <summary>
        /// Audio file containing the say the word sound effect
        /// </summary>
        private IAudio _spellAudio;

        /// <summary>
        /// Collection of audio to be randomly played, users have to repeat the word
        /// </summary>
        private IAudio[] _words;

        /// <summary>
        /// Equals the number of incorrect words the user gets.
        /// </summary>
        private int _incorrectCount;

        /// <summary>
        /// All the underscores.  To let the user know 
        /// </summary>
        private IGraphic[] _dashGraphics;

        /// <summary>
        /// Collection of corresponding to basketballs
        /// </summary>
        private Basketball[] _bballs;

        /// <summary>
        /// Swish animation
        /// </summary>
        private IAnimation[] _swish;

        /// <summary>
        /// Brick animation
        /// </summary>
        private IAnimation _brick;

        /// <summary>
        /// The current word
        /// </summary>
        private string _currentWord;

        /// <summary>
        /// The current word length
        /// </summary>
        private int _currentWordLength;

        /// <summary>
        /// The current letters
        /// </summary>
        private string _currentLetters;

        /// <summary>
        /// The current spelled word
        /// </summary>
        private string _spelledWord;

        /// <summary>
        /// Points on the rack to show the basketballs
        /// </summary>
        private List<Point> _ballOnRackPoints;

        /// <summary>
        /// Points on the dash at which a basketball would be placed
        /// </summary>
        private List<Point> _ballOnDashPoints;

        /// <summary>
        /// The areas around the dash points in which a dropped basketball is placed on the dash
        /// </summary>
        private List<Rect> _ballOnDashRects;

        /// <summary>
        /// Points at the bottom of the screen where the underscores go for the answer.
        /// </summary>
        private List<Point> _dashPoints;

        /// <summary>
        /// Played to tell the user to put the letters on the board
        /// </summary>
        private IAudio _instruct15;

        /// <summary>
        /// Instruct-02 audio
        /// </summary>
        private IAudio _instruct2;

        /// <summary>
        /// Instruct-11 audio
        /// </summary>
        private IAudio _instruct11;

        /// <summary>
        /// Instruct-13 audio
        /// </summary>
        private IAudio _instruct13;

        /// <summary>
        /// Instruct-08 audio
        /// </summary>
        private IAudio _instruct8;

        /// <summary>
        /// Instruct-09 audio
        /// </summary>
        private IAudio _instruct9;

        /// <summary>
        /// Instruct-10 audio
        /// </summary>
        private IAudio _instruct10;

        /// <summary>
        /// End game buzzer audio
        /// </summary>
        private IAudio _endGameBuzzer;

        /// <summary>
        /// Gets a value indicating whether this is the student's first time attempting to spell any of the words in this activity
        /// </summary>
        private bool IsFirstTime
        {
            get
            {
                // True only while no word has been finished or missed. _currentWordIndex is 0 both
                // during the tutorial and on the first real word, so this gates the one-time setup
                // in State6_Initialize and the SB_14 instruction.
                return _currentWordIndex == 0 && _incorrectCount == 0 && _timesThrough == 0;
            }
        }

        /// <summary>
        /// Gets the collection of audio files for the words that the student has to spell
        /// </summary>
        protected IAudio[] Words
        {
            get
            {
                return _words;
            }
        }

        /// <summary>
        /// Gets the score box
        /// </summary>
        protected IGraphicalCounter Score
        {
            get 
            { 
                return _score; 
            }
        }

        /// <summary>
        /// Gets the collection of basketball graphics
        /// </summary>
        protected IGraphic[] Basketballs
        {
            get
            {
                return _bballs.Select(b => b.BallGraphic).ToArray();
            }
        }

        /// <summary>
        /// Gets the collection of text elements holding the letters on the basketballs
        /// </summary>
        protected IText[] Letters
        {
            get
            {
                return _bballs.Select(b => b.LetterText).ToArray();
            }
        }

        /// <summary>
        /// Gets the basketball manager object
        /// </summary>
        protected Basketball[] BBalls
        {
            get
            {
                return _bballs;
            }
        }

        /// <summary>
        /// Gets the word being spelled by the student
        /// </summary>
        protected string SpelledWord
        {
            get
            {
                return _spelledWord;
            }
        }

        /// <summary>
        /// Gets the word the student has to spell
        /// </summary>
        protected string CurrentWord
        {
            get
            {
                return _currentWord;
            }
        }

        /// <summary>
        /// Gets the basketball to click at this time in the tutorial
        /// </summary>
        protected IGraphic TutorialBallToClick
        {
            get
            {
                return _tutorialBallToClick.BallGraphic;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SpellBall" /> class.
        /// </summary>
        /// <param name="dependencies">The game dependencies.</param>
        public SpellBall(ActivityDependencies dependencies) : base(dependencies) 
        {
            _dynamicDataProvider = new SpellBallDataProvider(this.DynamicDataProvider);
        }

        /// <summary>
        /// Performed to clean, set, or initialize the game objects before each play.
        /// </summary>
        protected override void Init()
        {
            _blacklist = new BlacklistChecker(true);

            _correctWords = new List<IText>();
            _correctWordPoints = new List<Point>()
            {
                new Point(105, 65),
                new Point(105, 88),
                new Point(105, 111),
                new Point(105, 134),
                new Point(165, 65),
                new Point(165, 88),
                new Point(165, 111),
                new Point(165, 134),
                new Point(225, 65),
                new Point(225, 88),
                new Point(225, 111),
                new Point(225, 134),
                new Point(285, 65),
                new Point(285, 88)
            };

            _datas = _dynamicDataProvider.GetWordsForDataSetJson(DataSet);
            _spelledWord = "";
            _incorrectCount = 0;
            _timesThrough = 0;
            // Starts at -1 because both ShowLetters and the tutorial's State2 increment the index
            // before using it, so the first real word is index 0.
            _currentWordIndex = -1;

            _ballOnRackPoints = new List<Point>()
            {
                new Point(106, 436),
                new Point(217, 436),
                new Point(325, 436),
                new Point(436, 436),
                new Point(106, 551),
                new Point(217, 551),
                new Point(325, 551),
                new Point(436, 551)
            };

            _ballOnDashPoints = new List<Point>()
            {
                new Point(68, 288), new Point(186, 288), new Point(303, 288), new Point(425, 288), new Point(547, 288)
            };
            _ballOnDashRects = new List<Rect>();
            foreach (var point in _ballOnDashPoints)
            {
                // Each drop area is a 104x104 square centred on the dash point. For example, (68,
                // 288) gives a rect from (16, 236) to (120, 340).
                _ballOnDashRects.Add(new Rect(point.X - 52, point.Y - 52, 104, 104));
            }

            _dashPoints = new List<Point>()
            {
                new Point(32, 347), new Point(152, 347), new Point(271, 347), new Point(391, 347), new Point(514, 347)
            };
        }

        // *** STATE/INTERACTION METHODS ***

        /// <summary>
        /// REQUIRED: State where intro animation and audio plays
        /// </summary>
        [StateAttribute(IntroState)]
        public void Intro()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    State1_Download();
                    State6_Download();
                    break;

                case 1:
                    State1_Initialize();
                    break;

                case 2:
                    AudioManager.PlaySfx(_introAmbientSfx, 0.5f, true, false);
                    StateManager.WaitFor(AudioManager.Play(_introAudio, false));
                    break;

                case 3:
                    // First-ever players go through the tutorial (State2) before the first real
                    // word.
                    StateManager.GoToState(IsFirstTimeEver ? 2 : ShowLettersState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        
        /// <summary>
        /// Letters and basketballs are to be shown
        /// </summary>
        [StateAttribute(ShowLettersState)]
        public void ShowLetters()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _inTutorial = false;
                    _currentWordIndex++;
                    break;

                case 1:
                    // Keeps the index inside _datas even if it drifts below 0 or past the last
                    // word.
                    if (_currentWordIndex < 0)
                    {
                        _currentWordIndex = 0;
                    }

                    if (_currentWordIndex >= _datas.Length)
                    {
                        _currentWordIndex = _datas.Length - 1;
                    }

                    InitializeWord(_datas[_currentWordIndex].Word, _datas[_currentWordIndex].Letters);

                    SetupScoring();
                    break;

                case 2:
                    State6_Initialize();
                    break;

                case 3:
                    if (IsFirstTime)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct14, false));
                    }

                    break;

                case 4:
                    // Starts a 15-second timeout for this word.
                    TimeOutManager.Start(15000);
                    NavBar.LegacyShow(false, false);
                    ShowLetters(true);
                    ShowUnderscores();
                    ShowHighlights();
                    break;

                case 5:
                    for (int j = 0; j < NUM_BASKETBALLS; j++)
                    {
                        _bballs[j].BallGraphic.Enable();
                    }

                    UserInput.Enable();
                    AudioManager.PlayInstruction(new AudioSequence(_spellAudio, _words[_currentWordIndex]), false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Swoosh state
        /// </summary>
        [StateAttribute(SwooshState)]
        public void Swoosh()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The booster colour follows the same miss tiers as the score: gold for 0
                    // misses, silver for 1, bronze otherwise.
                    if (_incorrectCount == 0)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Gold);
                    }
                    else if (_incorrectCount == 1)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Silver);
                    }
                    else
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Bronze);
                    }

                    UserInput.Disable();
                    HideBalls();
                    HideHoop();
                    // The swish animation is chosen by word length. Only lengths present in the
                    // data set, plus 3 for the tutorial, were loaded in State6_Download.
                    _swish[_currentWordLength].Visible = true;
                    StateManager.WaitFor(_swish[_currentWordLength].Play());
                    break;

                case 1:
                    ShowHoop();
                    _swish[_currentWordLength].Visible = false;
                    // Points are awarded per letter: 3 with no misses, 2 after one, 1 after more.
                    // For example, a 4-letter word spelled after one miss adds 2 * 4 = 8.
                    if (_incorrectCount == 0)
                    {
                        IncrementScore(_currentWordLength, 3);
                    }
                    else if (_incorrectCount == 1)
                    {
                        IncrementScore(_currentWordLength, 2);
                    }
                    else
                    {
                        IncrementScore(_currentWordLength, 1);
                    }
                    
                    AddWord(true);

                    ScoreResponse(true);

                    EndOfWord();
                    break;

                case 2:
                    StateManager.GoToState(ShowLettersState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Brick state
        /// </summary>
        [StateAttribute(MissState)]
        public void Miss()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    UserInput.Disable();
                    HideHoop();
                    HideBalls();
                    _brick.Visible = true;
                    StateManager.WaitFor(_brick.Play());
                    ScoreResponse(false);
                    break;

                case 1:
                    ShowHoop();
                    _brick.Visible = false;
                    _incorrectCount++;
                    // The third miss on one word (count 3) hands off to ForceCorrect. The first
                    // and second misses retry the same word.
                    if (_incorrectCount > 2)
                    {
                        StateManager.GoToState(ForceCorrect);
                    }
                    else
                    {
                        // Steps the index back one so the ShowLetters increment returns to the
                        // same word instead of moving to the next one.
                        _currentWordIndex--;
                        StateManager.GoToState(ShowLettersState);
                    }

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Forces correct answer
        /// </summary>
        [StateAttribute(ForceCorrect)]
        public void StateForceCorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Loaded lazily the first time a word is forced.
                    if (_instruct15 == null)
                    {
                        _instruct15 = this.InitializeAudio("SB_15", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    }
                    
                    RewardManager.AddBoosterBit(BoosterBitColor.Bronze);
                    break;

                case 1:
                    // The balls go back to the rack first, so CorrectlySpellWord can find every
                    // letter among rack balls.
                    ResetBasketballs();
                    CorrectlySpellWord();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct15, false));
                    break;

                case 2:
                    AddWord(false);
                    StateManager.WaitFor(Delay(2000, true));
                    break;

                case 3:
                    EndOfWord();
                    break;

                case 4:
                    StateManager.GoToState(ShowLettersState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Sends score and celebrates end of activity
        /// </summary>
        [StateAttribute(GameOverState)]
        public new void GameOver()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    AudioManager.PlaySfx(_endGameBuzzer, 0.5f, false, false);
                    UserInput.Disable();

                    for (int j = 0; j < NUM_BASKETBALLS; j++)
                    {
                        _bballs[j].BallGraphic.Disable();
                        _bballs[j].BallGraphic.Visible = false;
                        _bballs[j].LetterText.Visible = false;
                    }

                    for (int j = 0; j < NUM_DASHES; j++)
                    {
                        _dashGraphics[j].Visible = false;
                    }

                    break;

                case 1:
                    State9_Download();
                    SendScore();
                    break;

                case 2:
                    _score.FlashHighlight();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2, false));
                    break;

                case 3:
                    _score.FlashHighlightStop();
                    break;

                case 4:
                    StateManager.GoToState(ActivityCompleteState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Activity end
        /// </summary>
        [StateAttribute(ActivityCompleteState)]
        public new void ActivityComplete()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false, false);
                    UserInput.Enable();
                    break;

                case 1:
                    AudioManager.PlayInstruction(_instruct11, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // *** STATE HELPER METHODS ***

        /// <summary>
        /// Downloads the data for the State0 and moves on to the next state to load up all the graphics
        /// </summary>
        private void State1_Download()
        {
            _court                      = this.InitializeGraphic("court");
            _frontRim                   = this.InitializeGraphic("frontrim");
            _backRim                    = this.InitializeGraphic("backrim");
            _net                        = this.InitializeGraphic("Net");
            _scoreboardWords            = this.InitializeGraphic("scoreboard_words");
            _score                      = this.InitializeGraphicalCounter("score_", new Point(345, 88), 0, 40, 2, true, true);
            _introAudio                 = this.InitializeAudio("SB_intro_anim_alex", AudioType.Instruction, AudioRequirement.Mandatory);
            _introAmbientSfx            = this.InitializeAudio("amb_intro", AudioType.ActivitySFX, AudioRequirement.Mandatory);
            _endGameBuzzer              = this.InitializeAudio("endGame_buzzer", AudioType.ActivitySFX, AudioRequirement.Mandatory); 
        }

        /// <summary>
        /// Initializes all the graphics
        /// </summary>
        private void State1_Initialize()
        {
            _court.Location             = new Point(0, 0);
            _court.ZIndex               = BACKGROUND_ZINDEX;
            _scoreboardWords.Location   = new Point(134, 34);
            _scoreboardWords.ZIndex     = SCOREBOARD_WORDS_ZINDEX;
            _frontRim.Location          = new Point(6, 17);
            _backRim.Location           = new Point(6, 17);
            _net.Location               = new Point(563, 140);
            _frontRim.ZIndex            = FRONT_RIM_ZINDEX;
            _backRim.ZIndex             = BACK_RIM_ZINDEX;
            _net.ZIndex                 = FRONT_NET_ZINDEX;
            _score.ZIndex               = SCOREBOARD_WORDS_ZINDEX;
        }

        /// <summary>
        /// Downloads all the graphics for the next state and moves on to initialize everything for this state
        /// </summary>
        private void State6_Download()
        {
            _instruct14 = this.InitializeAudio("SB_14", AudioType.Instruction, AudioRequirement.Mandatory);
            _endGameBuzzer = this.InitializeAudio("endGame_buzzer", AudioType.ActivitySFX, AudioRequirement.Mandatory);

            _words = new IAudio[_datas.Length];
            _spellAudio = this.InitializeAudio("spell", AudioType.Instruction, AudioRequirement.Mandatory);

            for (int i = 0; i < _datas.Length; i++)
            {
                // The word audio is indexed the same as _datas, so _words[_currentWordIndex] is
                // the current word.
                _words[i] = this.InitializeAudio(_datas[i].Word, AudioType.Instruction, AudioRequirement.Mandatory);
            }

            InitializeBasketballs();

            // Initializes the dashes and underscores that the student can spell on top of
            if (_dashGraphics == null)
            {
                _dashGraphics = new IGraphic[NUM_DASHES];
                // The dash graphics are named dash1 to dash5, filling indices 0 to 4.
                for (int i = 1; i <= NUM_DASHES; i++)
                {
                    _dashGraphics[i - 1] = this.InitializeGraphic("dash" + i);
                }
            }

            // Initializes the swishes for each word count
            List<int> wordLengths = new List<int>();
            foreach (SpellBallData word in _datas)
            {
                if (!wordLengths.Contains(word.Word.Length))
                {
                    wordLengths.Add(word.Word.Length);
                }
            }

            // The tutorial word "dad" has 3 letters, so the 3-ball swish must exist even if no
            // data word has that length.
            if (IsFirstTimeEver && !wordLengths.Contains(3))
            {
                wordLengths.Add(3);
            }

            // Loaded only once. Later passes reuse the same animations.
            if (_swish == null)
            {
                // Indexed directly by word length, so every word must be at most 5 letters, which
                // matches NUM_DASHES. Slots for lengths that never occur stay null.
                _swish = new IAnimation[6];
                foreach (int wordLength in wordLengths)
                {
                    _swish[wordLength] = this.InitializeAnimation("SB_swish_" + wordLength + "Balls");
                }

                _brick = this.InitializeAnimation("SB_brick");
            }
        }

        /// <summary>
        /// Downloads the basketball graphics
        /// </summary>
        private void InitializeBasketballs()
        {
            // Ball graphics are created only once. State5 clears _bballs so they are rebuilt after
            // the tutorial.
            if (_bballs != null)
            {
                return;
            }

            _bballs = new Basketball[NUM_BASKETBALLS]; // Basketball objects that we use

            for (int index = 0; index < NUM_BASKETBALLS; index++)
            {
                // Instantiate as a bmp that responds to mouse clicks and drags
                int ballNum = RandomFactory.Next(4) + 1;
                IGraphic ballGraphic = this.InitializeGraphic("basketball_" + ballNum);

                // Instantiate the highlight bmp as a child
                ballGraphic.HighlightSprite = this.InitializeGraphic("basketball_hi", ballGraphic, false, true);

                // Add the ball to our collection
                _bballs[index] = new Basketball(index, ballGraphic);
            }
        }
        
        /// <summary>
        /// Initializes all the graphics
        /// </summary>
        private void State6_Initialize()
        {
            ResetBasketballs();

            // Listeners and dash layout are set only on the first pass, so handlers are not added
            // twice. After the tutorial rebuilds the balls, IsFirstTime is true again, so the new
            // balls get their handlers.
            if (IsFirstTime)
            {
                State6_InitializeEventListeners();

                // This initializes the dashes that the user should place the letters on top of.  Registers them as underscores
                // under the word for the main game
                for (int i = 0; i < NUM_DASHES; i++)
                {
                    _dashGraphics[i].Location = _dashPoints[i];
                    _dashGraphics[i].ZIndex = FRONT_RIM_ZINDEX;
                    _dashGraphics[i].Visible = false;
                }
            }

            // This loop initializes the swish animation for each number of letters and hides it
            for (int i = 2; i < 6; i++)
            {
                if (_swish[i] != null)
                {
                    _swish[i].ZIndex = SHOOTING_ANIM_ZINDEX;
                    _swish[i].Location = new Point(0, 0);
                    _swish[i].Visible = false;
                }
            }

            _brick.ZIndex = SHOOTING_ANIM_ZINDEX;
            _brick.Location = new Point(0, 0);
            _brick.Visible = false;
        }

        /// <summary>
        /// Initializes all the graphics and their appropriate functionality
        /// </summary>
        private void ResetBasketballs()
        {
            for (int j = 0; j < NUM_BASKETBALLS; j++)
            {
                IGraphic ball                           = _bballs[j].BallGraphic;
                // Centring the registration point makes Location the ball's centre. The drop test
                // checks that centre against the dash rects.
                ball.RegPoint                           = new Point(ball.Width / 2, ball.Height / 2);
                ball.Location                           = _ballOnRackPoints[j];
                _bballs[j].OriginalRackLocation         = ball.Location;
                ball.ZIndex                             = BASKETBALL_ZINDEX;
                ball.Visible                            = true;            
                ball.Opacity                            = 1;
                _bballs[j].IsOnRack                     = true;        
                ball.Dragging.IsEnabled                 = true;            
                ISprite highlight                       = ball.HighlightSprite;
                highlight.Location                      = new Point(-5, -6);
                highlight.ZIndex                        = HIGHLIGHT_ZINDEX;
                highlight.Visible                       = false;
            }
        }

        /// <summary>
        /// Initializes all the event listeners on the basketballs
        /// </summary>
        private void State6_InitializeEventListeners()
        {
            for (int j = 0; j < NUM_BASKETBALLS; j++)
            {
                IGraphic ball                           = _bballs[j].BallGraphic;
                _bballs[j].StartDragPoint = Point.Origin;
                _bballs[j].HasMoved = false;

                ball.PressBegan += (object sender, PressEventArgs args) =>
                {
                    IGraphic s = sender as IGraphic;
                    if (s == null)
                    {
                        return;
                    }

                    // Relies on the graphic's "index" var matching the ball's position in _bballs.
                    int index = (int)s.Vars["index"];
                    s.StopFlashing();

                    // Resets every ball first so only the pressed ball is raised to the dragging
                    // z-index.
                    foreach (var b in _bballs)
                    {
                        b.BallGraphic.ZIndex = BASKETBALL_ZINDEX;
                    }

                    s.ZIndex = BASKETBALL_DRAGGING_ZINDEX;
                    _bballs[index].StartDragPoint = args.Point;
                    _bballs[index].HasMoved = false;
                };

                ball.PressMoved += (object sender, PressEventArgs args) =>
                {
                    IGraphic s = sender as IGraphic;
                    if (s == null)
                    {
                        return;
                    }

                    int index = (int)s.Vars["index"];
                    // A press that stays within 10 pixels of where it began counts as a tap, not a
                    // drag.
                    if (_bballs[index].StartDragPoint.DistanceFrom(args.Point) > 10)
                    {
                        _bballs[index].HasMoved = true;
                    }
                };

                ball.PressEnded += (object sender, PressEventArgs args) =>
                {
                    IGraphic s = sender as IGraphic;
                    if (s == null)
                    {
                        return;
                    }

                    int index = (int)s.Vars["index"];
                    foreach (var b in _bballs)
                    {
                        b.BallGraphic.ZIndex = BASKETBALL_ZINDEX;
                    }

                    if (!_bballs[index].HasMoved)
                    {
                        if (_bballs[index].IsOnRack)
                        {
                            // A tap on a rack ball fills the first blank. When no blank is left,
                            // IndexOf returns -1 and PlaceBasketballOnDash ignores it.
                            PlaceBasketballOnDash(s, _spelledWord.IndexOf(' '));
                        }
                        else
                        {
                            // A tap on a ball already on a dash sends it back to the rack.
                            PlaceBasketballOnRack(s);
                        }
                    }
                    else
                    {
                        int pos;
                        // A dragged ball snaps only to an empty dash whose area contains its
                        // centre. Any other drop returns it to the rack.
                        for (pos = 0; pos < _currentWordLength; pos++) 
                        {
                            if(_spelledWord[pos].Equals(' ')) 
                            {
                                if(_ballOnDashRects[pos].Contains(s.Location)) 
                                {
                                    PlaceBasketballOnDash(s, pos);
                                    return;
                                }
                            }
                        }

                        PlaceBasketballOnRack(s);
                    }
                };
            }
        }

        /// <summary>
        /// Highlights the balls that need to be highlight after a miss (3, 4, etc)
        /// </summary>
        private void ShowHighlights()
        {
            // Hints appear only from the second miss on a word.
            if (_incorrectCount < 2)
            {
                return;
            }

            foreach (Basketball highlight in _bballs)
            {
                highlight.BallGraphic.Unhighlight();
            }

            foreach (char letter in _currentWord)
            {
                // Each letter occurrence claims a separate, not yet highlighted ball, so a
                // repeated letter highlights two balls. Comparison is in lowercase.
                Basketball ball = _bballs.FirstOrDefault(x => x.Letter == letter.ToString().ToLower() && !x.BallGraphic.IsHighlighted);
                if (ball != null)
                {
                    ball.BallGraphic.Highlight();
                }
                else
                {
                    LoggingManager.ErrorFormat("Letter \"{0}\" in current word \"{1}\" not found on any unhighlighted basketball.", letter, _currentWord);
                }
            }
        }

        /// <summary>
        /// updates the spelled word string
        /// </summary>
        /// <param name="basketball">The generic type of graphic that represents the basketball</param>
        /// <param name="position">The position of where the last letter should be</param>
        private void UpdateSpelledWord(IGraphic basketball, int position)
        {
            int index = (int)basketball.Vars["index"];
            int oldPosition = _bballs[index].DashPosition;
            if (oldPosition >= 0)
            {
                // Clears the ball's old dash first, so moving it between dashes or back to the
                // rack leaves a blank (space) behind rather than a stale letter.
                _spelledWord = _spelledWord.Substring(0, oldPosition) + " " + _spelledWord.Substring(oldPosition + 1);
                _bballs[index].DashPosition = -1;
            }

            // A negative position only clears the letter. This is how PlaceBasketballOnRack
            // removes it.
            if (position >= 0)
            {
                _spelledWord = _spelledWord.Substring(0, position) + _bballs[index].Letter + _spelledWord.Substring(position + 1);
                _bballs[index].DashPosition = position;
            }

            LoggingManager.Debug("Spelled word: " + _spelledWord);
        }

        /// <summary>
        /// Places the basket on the dash point
        /// </summary>
        /// <param name="basketball">The generic type of graphic that represents the basketball</param>
        /// <param name="x">The dash position the ball should be placed on</param>
        private void PlaceBasketballOnDash(IGraphic basketball, int x)
        {
            if (x < 0)
            {
                return;
            }

            // In the tutorial only the first blank is accepted, so letters are placed strictly
            // left to right.
            if (_inTutorial && (x != _spelledWord.IndexOf(' ')))
            {
                // When in the tutorial, don't allow the user to move the ball.  Have it go back to the rack instead.
                PlaceBasketballOnRack(basketball);
                return;
            }
            else
            {
                Point destination = _ballOnDashPoints[x];
                basketball.SlideTo(destination, 200f, 0);
                _bballs[(int)basketball.Vars["index"]].IsOnRack = false;
                UpdateSpelledWord(basketball, x);
            }

            // The check runs after the letter is placed, so any partial spelling containing a
            // blacklisted word is undone at once.
            if (_blacklist.StringContainsBlacklistedWord(_spelledWord, false))
            {
                PlaceBasketballOnRack(basketball);
                return;
            }

            // Each ball placed in the tutorial advances the tutorial states (2, 3, 4, then 5)
            // instead of checking the word.
            if (_inTutorial)
            {
                // In the tutorial, each placed ball moves on to the next tutorial state
                StateManager.GoToNextState();
                return;
            }

            // The word is complete once no blank is left
            if (_spelledWord.IndexOf(' ') < 0)
            {
                WordSpelled();
            }
        }

        /// <summary>
        /// Places the basketball on the original rack point
        /// </summary>
        /// <param name="basketball">The generic type of graphic that represents the basketball</param>
        private void PlaceBasketballOnRack(IGraphic basketball)
        {
            Point destination = _bballs[(int)basketball.Vars["index"]].OriginalRackLocation;
            basketball.SlideTo(destination, 200f, 0);
            UpdateSpelledWord(basketball, -1);
            _bballs[(int)basketball.Vars["index"]].IsOnRack = true;
            // After two misses, a ball sent back to the rack is highlighted again if its letter is
            // in the word.
            if (_incorrectCount < 2)
            {
                return;
            }

            string letter = _bballs[(int)basketball.Vars["index"]].Letter;
            // This match is case-sensitive against the word as stored, unlike the ShowHighlights
            // search.
            if (_currentWord.Contains(letter))
            {
                basketball.Highlight();
            }
        }

        /// <summary>
        /// When the list is full, the letters spell a word.  Correct is checked to ensure the spelled word is correct.
        /// However, basketballs do not change color unless the user succeeds.
        /// </summary>
        private void WordSpelled()
        {
            // All balls are disabled before the state change, so no further drops can alter the
            // spelled word.
            foreach (Basketball ball in _bballs)
            {
                ball.BallGraphic.Unhighlight();
                ball.BallGraphic.Disable();
                ball.BallGraphic.FadeOut(200f, 0);
            }

            // The comparison ignores case, since ball letters are lowercase and data words may not
            // be.
            StateManager.GoToState(_spelledWord.ToLower().Equals(_currentWord.ToLower()) ? SwooshState : MissState);
        }

        /// <summary>
        /// Downloads the necessary audio files for the GameOver state
        /// </summary>
        private void State9_Download()
        {
            _endGameBuzzer = this.InitializeAudio("endGame_buzzer", AudioType.ActivitySFX, AudioRequirement.Mandatory);
            _instruct2 = this.InitializeAudio("SB_2", AudioType.Instruction, AudioRequirement.Mandatory);
            _instruct11 = this.InitializeAudio("SB_11", AudioType.Instruction, AudioRequirement.Mandatory);
        }

        /// <summary>
        /// Initializes the attributes used for each word.  They are saved each time the user moves on
        /// </summary>
        /// <param name="word">The current word</param>
        /// <param name="letters">The letters for the current word</param>
        private void InitializeWord(string word, string letters)
        {
            _currentWord = word;
            _currentWordLength = _currentWord.Length;
            _currentLetters = letters;

            // The spelled word is all spaces, one per letter; for example, "dad" gives "   ". A
            // space marks an empty dash throughout.
            _spelledWord = "".PadLeft(_currentWordLength);
        }

        /// <summary>
        /// When the word is complete (failed or successful), remove the old objects and move on
        /// </summary>
        private void EndOfWord()
        {
            // This is reset before the end-of-game check. Swoosh therefore has to use
            // _incorrectCount for scoring before it calls this method.
            _incorrectCount = 0;            // resetting the current wrong answers counter to zero
            // Ends the game after the last data item or once the scoreboard has used its last
            // slot. _correctWordPoints has 14 entries, so index 13 is the final word that can be
            // shown.
            if (_currentWordIndex == _datas.Length - 1 || _currentWordIndex >= _correctWordPoints.Count - 1)
            {
                // We are at the end of the dataset or just ran out of points for the score
                StateManager.GoToState(GameOverState);
            }
        }

        /// <summary>
        /// Correctly spells a word.
        /// </summary>
        private void CorrectlySpellWord()
        {
            // Rebuilds the spelled word by appending, taking for each letter the first matching
            // ball still on the rack, then hides the balls left on the rack.
            string word = _currentWord;
            int index = 0;
            _spelledWord = "";

            for (int i = 0; i < word.Length; i++)
            {
                for (int j = 0; j < _bballs.Length; j++)
                {
                    if (word.Substring(i, 1).ToLower() == _bballs[j].Letter && _bballs[j].IsOnRack)
                    {
                        PlaceBall(j, index++);
                        break;
                    }
                }
            }

            foreach (var ball in _bballs)
            {
                ball.BallGraphic.Visible = !ball.IsOnRack;
            }
        }

        /// <summary>
        /// Places the ball, along with updating the necessary variables
        /// </summary>
        /// <param name="ballNum">The index of the ball</param>
        /// <param name="letter">The dash position the ball is placed on</param>
        private void PlaceBall(int ballNum, int letter)
        {
            Basketball ball = _bballs[ballNum];
            ball.IsOnRack = false;
            _spelledWord += ball.Letter;
            // The ball is moved and disabled at once, with no slide, so the answer shows
            // immediately.
            ball.BallGraphic.Location = _ballOnDashPoints[letter];
            ball.BallGraphic.Disable();
            ball.LetterText.Visible = true;
        }

        /// <summary>
        /// The method for randomizing letters on the basketball
        /// </summary>
        /// <param name="randomize">determines that it's a random call or a locked call for the cinematic</param>
        private void ShowLetters(bool randomize)
        {
            string firstFour = "";
            string lastFour = "";
            int loopCount = 0;

            // The answer is blacklisted only while letters are shuffled, so neither rack row
            // spells it out. It is removed again below so the player can still place the correct
            // answer on the dashes.
            _blacklist.AddWord(_currentWord);

            do
            {
                List<int> randomList = null;

                // The random loop gets all 8 numbers, assigns a random number to each basketball,
                // and ensures that no letters are chosen more than once
                if (randomize)
                {
                    randomList = new List<int>();
                    for (int i = 0; i < _bballs.Length; i++)
                    {
                        randomList.Add(i);
                    }
                }

                // The main loop that assigns the random letters to the basketballs
                for (int i = 0; i < _bballs.Length; i++)
                {
                    // With randomize false, ball i gets letter i in order. The tutorial depends on
                    // that fixed layout.
                    int letterIndex = i;
                    if (randomize)
                    {
                        // Draws indices without replacement, so each of the 8 letters is used
                        // exactly once. _currentLetters therefore needs at least NUM_BASKETBALLS
                        // characters.
                        int rand = RandomFactory.Next(randomList.Count);
                        letterIndex = randomList[rand];
                        randomList.RemoveAt(rand);
                    }

                    // Assigns the random letter by their index to the current ball
                    string letter = _currentLetters[letterIndex].ToString();
                    // The letter text is created on first use and reused afterwards.
                    if (_bballs[i].LetterText == null)
                    {
                        _bballs[i].NewLetter(Factory.TextFactory, letter, LETTER_ZINDEX);
                    }
                    else
                    {
                        _bballs[i].Letter = letter;
                    }

                    _bballs[i].LetterText.Visible = true;
                }

                // This ensures that neither row of letters spells out a bad word and, if one does, starts the
                // process over again.  It also ensures that it does not get stuck in an endless loop and gives up
                // after 1000 tries, settling with whatever it has.
                if (randomize)
                {
                    // Balls 0-3 sit on the upper rack row (y 436) and balls 4-7 on the lower row
                    // (y 551). Each row is read left to right as one string for the blacklist
                    // check.
                    firstFour = _bballs[0].Letter + _bballs[1].Letter + _bballs[2].Letter + _bballs[3].Letter;
                    lastFour = _bballs[4].Letter + _bballs[5].Letter + _bballs[6].Letter + _bballs[7].Letter;
                }

                // Caps the reshuffle at 1000 tries. If it gives up, the last arrangement is kept
                // even if a row matches the blacklist.
                if (++loopCount > 1000)
                {
                    LoggingManager.Warning("Warning: in random loop longer than expected; exiting loop. Check letter combination against blacklist.");
                    break;
                }
            }
            while (randomize && (_blacklist.StringContainsBlacklistedWord(firstFour, false) || _blacklist.StringContainsBlacklistedWord(lastFour, false)));
            // Must run after the shuffle loop. Otherwise PlaceBasketballOnDash would reject the
            // correct answer as blacklisted.
            _blacklist.RemoveWord(_currentWord);
        }

        /// <summary>
        /// Shows the dashes under the answer to let the user know that there is a blank space
        /// </summary>
        private void ShowUnderscores()
        {
            for (int i = 0; i < _currentWordLength; i++)
            {
                _dashGraphics[i].Visible = true;
            }

            // Dashes beyond the word's length are hidden, so a 3-letter word shows only three
            // blanks.
            for (int i = _currentWordLength; i < NUM_DASHES; i++)
            {
                _dashGraphics[i].Visible = false;
            }
        }

        /// <summary>
        /// Increments the score by the points earned for the word.
        /// </summary>
        /// <param name="numLetters">the number of letters for the word</param>
        /// <param name="pointsPerWord">points earned per letter of the word</param>
        private void IncrementScore(int numLetters, int pointsPerWord)
        {
            // pointsPerWord is applied per letter. For example, 3 points on a 5-letter word adds
            // 15.
            _score.Number += pointsPerWord * numLetters;
        }

        /// <summary>
        /// This initializes the score board on the top right. 
        /// </summary>
        private void SetupScoring()
        {
        }

        /// <summary>
        /// Initializes the response to what the user see when he scores a point.
        /// </summary>
        /// <param name="response">if the response was correct</param>
        private void ScoreResponse(bool response)
        {
        }

        /// <summary>
        /// Sends the score out to the computer.
        /// </summary>
        private void SendScore()
        {
        }

        /// <summary>
        /// Adds the word to the scoreboard with the proper color
        /// </summary>
        /// <param name="isCorrect">States whether the word is spelled correcly</param>
        private void AddWord(bool isCorrect)
        {
            IText word = InitializeText(_currentWord, FONT_SIZE);
            if (isCorrect)
            {
                word.SetColor(193, 231, 255, 255);
            }
            else
            {
                word.SetColor(255, 0, 0, 255);
            }

            // Words fill the scoreboard slots in the order they are finished; the slot comes from
            // the count so far.
            word.Location = _correctWordPoints[_correctWords.Count];
            word.ZIndex = SCOREBOARD_WORDS_ZINDEX;
            _correctWords.Add(word);
        }

        /// <summary>
        /// The hoop is hidden while the swish/brick animation plays.
        /// </summary>
        private void HideHoop()
        {
            _frontRim.Visible = false;
            _backRim.Visible = false;
            _net.Visible = false;
        }

        /// <summary>
        /// The hoop is shown again after the swish/brick animation.
        /// </summary>
        private void ShowHoop()
        {
            _frontRim.Visible = true;
            _backRim.Visible = true;
            _net.Visible = true;
        }

        /// <summary>
        /// Hides all the basketballs for when the swoosh/brick animation occurs
        /// </summary>
        private void HideBalls()
        {
            foreach (var b in _bballs)
            {
                b.BallGraphic.Visible = false;
            }
        }

        /// <summary>
        /// Event handler for when audio starts playing (for the tutorial to call out balls that need to be clicked)
        /// </summary>
        /// <param name="sender">The AudioSprite that has triggered the event</param>
        /// <param name="e">The event arg object</param>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // SB_6 is the "touch a ball" prompt, so the target ball flashes only while it plays.
            if (e.AudioRecord.Name == "SB_6")
            {
                _tutorialBallToClick.BallGraphic.StartFlashing();
            }

            // SB_11 points the player to the Home button, which stays highlighted only while the
            // audio plays.
            if (e.AudioRecord.Name == "SB_11")
            {
                NavBar.Highlight(NavBarButton.LetsGo);
            }
        }

        /// <summary>
        /// Event handler for when audio stops playing (for the tutorial to call out balls that need to be clicked)
        /// </summary>
        /// <param name="sender">The AudioSprite that has triggered the event</param>
        /// <param name="e">The event arg object</param>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (e.AudioRecord.Name == "SB_6")
            {
                _tutorialBallToClick.BallGraphic.StopFlashing();
            }

            if (e.AudioRecord.Name == "SB_11")
            {
                NavBar.Unhighlight(NavBarButton.LetsGo);
            }
        }

        /// <summary>
        /// State where the tutorial begins
        /// </summary>
        [StateAttribute(2)]
        public void State2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _inTutorial = true;
                    _currentWordIndex++;
                    State2_DownloadAudio();
                    break;

                case 1:
                    State6_Initialize();
                    // The tutorial word and letters are fixed. With no shuffle, the balls hold a,
                    // t, d, l, s, d, p, e in order, so ball 2 is the first "d" and ball 5 the
                    // second.
                    InitializeWord("dad", "atdlsdpe");
                    ShowLetters(false);
                    ShowUnderscores();

                    foreach (var b in _bballs)
                    {
                        b.BallGraphic.Disable();
                    }

                    break;

                case 2:
                    this.StateManager.WaitFor(this.AudioManager.PlayInstruction(_instruct12, false));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_tutorialSpellAudio, false));
                    break;

                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5, false));
                    break;

                case 5:
                    TimeOutManager.Start(15000);
                    NavBar.LegacyShow(false, false);

                    // The first "d" is called out first, matching the left-to-right placement the
                    // tutorial enforces.
                    _tutorialBallToClick = _bballs.First(b => b.Letter == "d");
                    _tutorialBallToClick.BallGraphic.Enable();

                    UserInput.Enable();
                    AudioManager.PlayInstruction(_instruct6, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// State where basketball A needs to be hit
        /// </summary>
        [StateAttribute(3)]
        public void State3()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _tutorialBallToClick.BallGraphic.Disable();

                    _tutorialBallToClick = _bballs.First(b => b.Letter == "a");
                    _tutorialBallToClick.BallGraphic.Enable();

                    UserInput.Enable();
                    AudioManager.PlayInstruction(_instruct6, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// State where second basketball D needs to be hit
        /// </summary>
        [StateAttribute(4)]
        public void State4()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _tutorialBallToClick.BallGraphic.Disable();

                    // Skips the first "d", which is already on the dash, and targets the second
                    // one.
                    bool found = true;
                    foreach (var b in _bballs)
                    {
                        if (b.Letter == "d")
                        {
                            if (found)
                            {
                                found = false;
                            }
                            else
                            {
                                _tutorialBallToClick = b;
                                break;
                            }
                        }
                    }

                    _tutorialBallToClick.BallGraphic.Enable();

                    UserInput.Enable();
                    AudioManager.PlayInstruction(_instruct6, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Tutorial state after spelling is completed
        /// </summary>
        [StateAttribute(5)]
        public void State5()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    UserInput.Disable();
                    TimeOutManager.Stop();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct13, false));
                    break;

                // This is the swoosh animation
                case 1:
                    HideHoop();
                    foreach (var ball in _bballs)
                    {
                        ball.BallGraphic.Visible = false; 
                        ball.BallGraphic.Disable();
                    }

                    _swish[_currentWordLength].Visible = true;
                    StateManager.WaitFor(_swish[_currentWordLength].Play());
                    break;

                // This is called at the end of the above animation.  The hoop is shown, the animation
                // is hidden and the score is incremented
                case 2:
                    ShowHoop();
                    _swish[_currentWordLength].Visible = false;
                    IncrementScore(_currentWordLength, 3);
                    _score.FlashHighlight();
                    StateManager.WaitFor(Delay(1000, true));
                    break;

                case 3:
                    _score.FlashHighlightStop();
                    // Given the fixed tutorial layout, ball 1 ("t") is moved into the last dash
                    // and ball 5 (the second "d") is hidden. This shows a misspelled word ahead of
                    // the brick demo.
                    _bballs[1].BallGraphic.Location = _ballOnDashPoints[2];
                    _bballs[5].BallGraphic.Visible = false;
                    _bballs[0].BallGraphic.Visible = true;
                    _bballs[1].BallGraphic.Visible = true;
                    _bballs[2].BallGraphic.Visible = true;
                    // The score from the demo swish is cleared before the miss demo.
                    _score.Number = 0;
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct8, false));
                    break;

                // Same as above but for the brick animation, showing a wrongly spelled word
                case 4:
                    HideHoop();
                    foreach (var ball in _bballs)
                    {
                        ball.BallGraphic.Visible = false; 
                        ball.BallGraphic.Disable();
                    }

                    break;

                case 5:
                    _brick.Visible = true;
                    StateManager.WaitFor(_brick.Play());
                    break;

                case 6:
                    ShowHoop();
                    _brick.Visible = false;
                    _bballs[0].BallGraphic.Visible = false;
                    _bballs[1].BallGraphic.Visible = false;
                    _bballs[2].BallGraphic.Visible = false;

                    _dashGraphics[0].Visible = false;
                    _dashGraphics[1].Visible = false;
                    _dashGraphics[2].Visible = false;

                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct9, false));
                    break;

                // GoToInteraction allows you to jump to an interaction of this state.
                case 8:
                    // Jumps past the unused interactions to 100. Case 7 does nothing and falls
                    // through to 8.
                    StateManager.GoToInteraction(100);
                    break;

                case 100:
                    StateManager.WaitFor(AudioManager.PlaySfx(_endGameBuzzer, 0.5f, false, false));
                    break;

                case 101:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct10, false));
                    break;

                case 102:
                    // Steps back to -1 so the ShowLetters increment lands on index 0 again, and
                    // the first real word counts as a first try.
                    _currentWordIndex--;
                    // Tutorial points are cleared before the real game begins.
                    _score.Number = 0;
                    foreach (var ball in _bballs)
                    {
                        ball.Dispose();
                    }
                
                    // Disposes and rebuilds the balls, which gives new random ball images for the
                    // real game.
                    _bballs = null;
                    InitializeBasketballs();
                    break;

                case 103:
                    StateManager.GoToState(ShowLettersState);
                    break;

                case 7:
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Downloads the tutorial audio
        /// </summary>
        private void State2_DownloadAudio()
        {
            _instruct12 = this.InitializeAudio("SB_12", AudioType.Tutorial, AudioRequirement.Mandatory);
            _instruct5 = this.InitializeAudio("SB_5", AudioType.Tutorial, AudioRequirement.Mandatory);
            _instruct6 = this.InitializeAudio("SB_6", AudioType.Tutorial, AudioRequirement.Mandatory);
            _instruct13 = this.InitializeAudio("SB_13", AudioType.Tutorial, AudioRequirement.Mandatory);
            _instruct8 = this.InitializeAudio("SB_8", AudioType.Tutorial, AudioRequirement.Mandatory);
            _instruct9 = this.InitializeAudio("SB_9", AudioType.Tutorial, AudioRequirement.Mandatory);
            _instruct10 = this.InitializeAudio("SB_10", AudioType.Instruction, AudioRequirement.Mandatory);
            _tutorialSpellAudio = this.InitializeAudio("tutorial", AudioType.Instruction, AudioRequirement.Mandatory);
        }
    }
}
