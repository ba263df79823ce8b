/*
 * Runs a spelling game in which each review word is spelled by moving lettered basketballs from a
 * rack onto letter slots. States 1 to 6 each run one step per call, chosen by
 * StateManager.Interaction: intro, set up an attempt, a correct shot, a first miss, a second miss
 * that shows the answer, and the end screen. Leaving state 2 is driven by the ball press handlers:
 * once every slot holds a ball, GoToAppropriateState compares the word, gives rewards, records
 * first-attempt results and picks state 3, 4 or 5. The ball sprites, dash sprites, _spelledWord
 * and the letter sprites are shared by all states and reused from word to word.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.SpellBallShowdown;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.SpellBallShowdown
{
    [ProductFeature(Product.Core)]
    [ActivitySequenceName("SpellingReview")]
    [ActivityVisibility(ReleaseLevel.DevelopmentComplete)]
    #region Activity Documentation
    /// <summary>
    /// SpellBallShowdown
    /// One Sentence Summary: Spell review words by placing lettered basketballs on dashes
    /// </summary>
    #endregion
    public class SpellBallShowdown : Activity
    {
        #region Overrides

        /// <summary>
        /// Drawing layers: the court is at 0 and the hoop parts at 1, 3 and 4. Balls share layer 7
        /// with the swish and brick animations, and a pressed ball is lifted to 8. Letters at 10
        /// stay above even a dragged ball, and the title screen at 20 covers everything until state
        /// 1 hides it.
        /// </summary>
        const int BACKGROUND_ZINDEX = 0;
        const int BACK_RIM_ZINDEX = 1;
        const int FRONT_RIM_ZINDEX = 3;
        const int FRONT_NET_ZINDEX = 4;
        const int CORRECT_WORDS_ZINDEX = 5;
        const int NUMBERS_ZINDEX = 6;
        const int SHOOTING_ANIM_ZINDEX = 7;
        const int BASKETBALL_ZINDEX = SHOOTING_ANIM_ZINDEX;
        const int BASKETBALL_DRAGGING_ZINDEX = BASKETBALL_ZINDEX + 1;
        const int LETTER_ZINDEX = BASKETBALL_DRAGGING_ZINDEX + 2;
        const int INTRO_ZINDEX = 20;
        
        /// <summary>
        /// InitializeLetters reads one character of the letters string for each ball, so every
        /// entry's letters must hold at least eight characters.
        /// </summary>
        const int NUM_BASKETBALLS = 8;
        /// <summary>
        /// Font Size
        /// </summary>
        const int FONT_SIZE = 16;

        /// <summary>
        /// Set to the word length in state 3 and used as the index into _swish, which picks the
        /// animation with that many balls.
        /// </summary>
        int _numLetters;

        /// <summary>
        /// The list of balls that can be used on the basketball rack.
        /// </summary>
        IGraphic[] _basketballs;

        /// <summary>
        /// Five dash sprites, one per letter slot. ShowUnderscores shows the first N for an
        /// N-letter word, so a word can have at most five letters.
        /// </summary>
        IGraphic[] _dashGraphics;

        /// <summary>
        /// List of the letters that are bouncing on the basketballs.
        /// </summary>
        IText[] _letters;

        /// <summary>
        /// The words that have been spelled, in the order they were added.
        /// </summary>
        List<IText> _correctWords;

        /// <summary>
        /// The points where spelled words appear on the screen. Size 14.
        /// </summary>
        List<Point> _correctWordPoints;
        /// <summary>
        /// Stores the location where the basketballs can appear on the rack (before the child shoots them).
        /// </summary>
		List<Point> _ballOnRackPoints;
        /// <summary>
        /// Center of a ball sitting on each of the five slots. A ball's Location is its center
        /// because State2_InitializeMedia puts its registration point in the middle of the image.
        /// </summary>
        List<Point> _ballOnDashPoints;
        /// <summary>
        /// The Points that indicate where the dashes appear for the kid to place the balls on.
        /// </summary>
		List<Point> _dashPoints;
        /// <summary>
        /// Array of rects which are used to check whether the ball lands on a dash or not.
        /// </summary>
        List<Rect> _ballOnDashRects;

        /// <summary>
        /// List of words to use for this activity
        /// </summary>
        SpellBallData[] _wordList;
        /// <summary>
        /// The word that the child is trying to spell.
        /// </summary>
        string _currentWord;
        /// <summary>
        /// One character per ball, in rack order; InitializeLetters gives ball i the letter at
        /// position i.
        /// </summary>
        string _currentLetters;
        /// <summary>
        /// The word that the child has just attempted to spell.
        /// </summary>
        string _spelledWord;

        /// <summary>
        /// Starts at -1 in Init, so the first pass through state 2 step 0 moves it to 0.
        /// </summary>
        int _currentWordIndex;
        /// <summary>
        /// Next slot for PlaceBall when the answer is laid out automatically. Drag and tap
        /// placement write to explicit slots and do not use it.
        /// </summary>
        int _currentLetterIndex;

        /// <summary>
        /// Stores the history of current bundle, all its words and all types of attempts performed on each of them
        /// </summary>
        Dictionary<string, bool> _scoringData;

        #endregion

        #region DynamicData
        /// <summary>
        /// The data provider parses the dynamic data file and provides it to 
        /// the activity in a format the activity expects
        /// </summary>
        readonly SpellBallShowdownDataProvider _dynamicDataProvider;
        #endregion

        #region Media - Current
        IGraphic _introScreen;
        IGraphic _court;
        IGraphic _frontNet;
        IGraphic _frontRim;
        IGraphic _backRim;

        IAudio _introAudio;
        IAudio _ambientSfx;
        IAudio _instruct1;
        IAudio _instruct5;
        IAudio _spellAudio;
        /// <summary>
        /// One audio per word, parallel to _wordList and loaded by the word text. State 2 plays it
        /// right after the "spell" prompt.
        /// </summary>
        IAudio[] _words;

        /// <summary>
        /// Balls laid out by CorrectlySpellWord. Each newly placed ball disables the ones already
        /// in this list.
        /// </summary>
        List<IGraphic> _basketballsInAttemptedWord;

        /// <summary>
        /// Number of finished attempts at the current word. It is reset in state 2 step 0 and
        /// incremented by GoToAppropriateState, so 1 means the first attempt was just judged and 2
        /// the second.
        /// </summary>
        int _timesSpelled;

        /// <summary>
        /// Indexed by ball count. Entries 0 and 1 are null and entries 2 to 5 hold the swish
        /// animations, so a one-letter word would reach a null entry in state 3.
        /// </summary>
        IAnimation[] _swish;
        IAudio _instruct6;
        IAnimation _brick;
        IAudio _instruct7;
        IAudio _instruct4;
        IAudio _instruct3;
        IAudio _endGameBuzzer;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dependencies">ActivityDependencies</param>
        public SpellBallShowdown(ActivityDependencies dependencies)
            : base(dependencies)
        {
            // Wraps the base class's provider, which is needed before Init reads the word list.
            _dynamicDataProvider = new SpellBallShowdownDataProvider(this.DynamicDataProvider);
        }

        protected override void Init()
        {
            // Each entry supplies the word, whose text also names its audio, and the letters
            // string for the rack.
            _wordList = _dynamicDataProvider.GetWordsForDataSetJson(this.DataSet);
            _spelledWord = "";

            _currentWordIndex = -1;
            _currentLetterIndex = 0;

            _correctWords = new List<IText>();
            // Keys are the lowercased word plus "_spell", and values say whether the first attempt
            // was right. State 6 sends the whole dictionary once.
            _scoringData = new Dictionary<string, bool>();
            // 1st column, top to bottom, 2nd column top to bottom ...
            _correctWordPoints = new List<Point>{ new Point(105, 65), new Point(105, 88), new Point(105, 111), new Point(105, 134),
                                       new Point(165, 65),  new Point(165, 88),  new Point(165, 111),  new Point(165, 134),
                                       new Point(225, 65),  new Point(225, 88),  new Point(225, 111),  new Point(225, 134),
                                       new Point(285, 65),  new Point(285, 88) };

            // Two rows of four rack slots. Ball i always starts on slot i and keeps it as
            // "origLoc".
            _ballOnRackPoints = new List<Point>{
                new Point(106, 436), new Point(217, 436), new Point(325, 436), new Point(436, 436),
                new Point(106, 551), new Point(217, 551), new Point(325, 551), new Point(436, 551)
            };
            _ballOnDashPoints = new List<Point>{
                new Point(68, 288), new Point(186, 288), new Point(303, 288), new Point(425, 288), new Point(547, 288)
            };
            _ballOnDashRects = new List<Rect>();
            // Each hit box is a 104 by 104 square centered on its slot. For example, (68, 288)
            // gives Rect(16, 236, 104, 104), so a ball dropped with its center between x 16 and
            // 120 and between y 236 and 340 counts as being on slot 0.
            foreach (Point p in _ballOnDashPoints) {
                _ballOnDashRects.Add(new Rect(p.X-52, p.Y-52, 104, 104));
            }

            // Dash sprites are drawn below the slot centers, at y 347 against 288 for the balls.
            _dashPoints = new List<Point>{
                new Point(32, 347), new Point(152, 347), new Point(271, 347), new Point(391, 347), new Point(514, 347)
            };
        }

        /// <summary>
        /// Read-only access to the activity's state for derived classes. The properties that follow
        /// do the same.
        /// </summary>
        protected IAudio[] Words
        {
            get { return _words; }
        }

        protected IGraphic[] Basketballs
        {
            get { return _basketballs; }
        }

        protected IText[] Letters
        {
            get { return _letters; }
        }

        protected string SpelledWord
        {
            get { return _spelledWord; }
        }

        protected string CurrentWord
        {
            get { return _currentWord; }
        }

        protected int test_timesSpelled
        {
            get { return _timesSpelled; }
        }

        protected string test_spelledWord
        {
            get { return _spelledWord; }
        }

        /// <summary>
        /// Intro: step 2 starts the ambient sound and the intro audio, step 3 removes the title
        /// screen and plays the first instruction, and step 5 moves on to the first word.
        /// </summary>
        [State(1)]
        public void State1()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    State1_DownloadMedia();
                    break;
                case 1:
                    State1_InitializeMedia();
                    break;
                case 2:
                    AudioManager.PlaySfx(_ambientSfx, 0.5f, true);
                    StateManager.WaitFor(AudioManager.Play(_introAudio, false));
                    break;
                case 3:
                    _introScreen.Visible = false;
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1, false));
                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5, false));
                    break;
                case 5:
                    StateManager.GoToState(2);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Sets up one attempt at a word. Entering at step 0 moves to the next word. State 4
        /// re-enters at step 1, so the same word is tried again with _timesSpelled still at 1.
        /// </summary>
        [State(2)]
        public void State2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _timesSpelled = 0;
                    _currentWordIndex++;
                    // An index equal to _wordList.Length would throw here. States 3 and 5 go to
                    // state 6 after the last word, so that case is not reached from them.
                    _currentWord = _wordList[_currentWordIndex].Word;
                    _currentLetters = _wordList[_currentWordIndex].Letters;  // letters include current word and distractors
                    // Media is loaded only for the first word. Later words reuse the balls, dashes
                    // and animations, and their audio was already created for the whole list.
                    if (_currentWordIndex == 0) {
                        State2_DownloadMedia();
                    }
                    break;
                case 1:
                    _currentLetterIndex = 0;
                    // Makes a string of spaces as long as the word; each space is an empty slot.
                    // IndexOf(' ') then finds the first free slot, and no spaces left means every
                    // slot is filled. For example, "cat" starts as three spaces.
                    _spelledWord = "".PadLeft(_currentWord.Length);
                    State2_InitializeMedia();
                    break;
                case 2:
                    TimeOutManager.Start(15000); // 15 seconds
                    NavBar.LegacyShow();
                    // Letter sprites are rebuilt on every entry, retries included, from the
                    // current word's letters string.
                    InitializeLetters();
                    ShowUnderscores();
                    break;
                case 3:
                    for (int i = 0; i < NUM_BASKETBALLS; i++) {
                        _basketballs[i].Enable();
                    }
                    UserInput.Enable();
                    // The "spell" prompt is followed by the current word's audio.
                    StateManager.WaitFor(AudioManager.PlayInstruction(
                                         new AudioSequence(_spellAudio, _words[_currentWordIndex]), false));
                    break;
                case 4:
                    // Keeps repeating while the child plays. The state changes only when a
                    // placement fills the last slot and GoToAppropriateState calls GoToState from
                    // a press handler.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Correct spelling: the rack and hoop are hidden while the swish animation for the word's
        /// length plays, then the word is added to the board.
        /// </summary>
        [State(3)]
        public void State3()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    State3_DownloadMedia();
                    break;
                case 1:
                    State3_InitializeMedia();
                    break;
                case 2:
                    UserInput.Disable();

                    _numLetters = _currentWord.Length;

                    HideHoop();

                    for (int i = 0; i < NUM_BASKETBALLS; i++) {
                        _basketballs[i].Visible = false;
                        _letters[i].Visible = false;
                    }
                    break;
                case 3:
                    // The animation is picked by word length, so only words of 2 to 5 letters have
                    // one.
                    _swish[_numLetters].Visible = true;

                    StateManager.WaitFor(_swish[_numLetters].Play(true));
                    break;
                case 4:
                    ShowHoop();
                    _swish[_numLetters].Visible = false;
                    // add word to correct words
                    AddWord(true);
                    // After the last word the game ends in state 6; otherwise state 2 starts again
                    // at step 0 with the next word.
                    StateManager.GoToState(_currentWordIndex == _wordList.Length-1 ? 6 : 2);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// First wrong attempt: the brick animation and an instruction play, and no word is added
        /// to the board.
        /// </summary>
        [State(4)]
        public void State4()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    State4_DownloadMedia();
                    break;
                case 1:
                    State4_InitializeMedia();
                    break;
                case 2:
                    UserInput.Disable();

                    HideHoop();
                    
                    for (int i = 0; i < NUM_BASKETBALLS; i++) {
                        _basketballs[i].Visible = false;
                        _letters[i].Visible = false;
                    }
                    break;
                case 3:
                    _brick.Visible = true;
                    
                    StateManager.WaitFor(_brick.Play(true));
                    break;
                case 4:
                    ShowHoop();
                    _brick.Visible = false;
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct6, false));
                    break;
                case 5:
                    // Step 1 skips the word advance. The same word is tried again, with
                    // _spelledWord padded afresh and the balls back on the rack.
                    StateManager.GoToState(2, 1);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Second wrong attempt: the correct spelling is laid out automatically, the word is added
        /// in red, and the game moves to the next word or the end.
        /// </summary>
        [State(5)]
        public void State5()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    State5_DownloadMedia();
                    break;
                case 1:
                    UserInput.Disable();

                    HideHoop();

                    for (int i = 0; i < NUM_BASKETBALLS; i++) {
                        _basketballs[i].Visible = false;
                        _letters[i].Visible = false;
                    }
                    break;
                case 2:
                    _brick.Visible = true;
                    
                    StateManager.WaitFor(_brick.Play(true));
                    
                    // _spelledWord is emptied rather than padded because PlaceBall, called in the
                    // next step, builds it by appending letters in order.
                    ResetSpelledWord();
                    break;
                case 3:
                    ShowHoop();
                    _brick.Visible = false;

                    // Returns all balls to the rack and clears every isInWord flag before
                    // CorrectlySpellWord picks balls. Handlers are not attached again because
                    // _timesSpelled is 2 here.
                    State2_InitializeMedia();
                    
                    CorrectlySpellWord();
                    
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct7, false));
                    break;
                case 4:
                    AddWord(false);
                    // Leaves the red word and the laid-out answer on screen for two seconds before
                    // moving on.
                    StateManager.WaitFor(Delay(2000));
                    break;
                case 5:
                    StateManager.GoToState(_currentWordIndex == _wordList.Length-1 ? 6 : 2);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// End screen: sends the scores, clears the play area, then plays two closing instructions
        /// around turning input and the nav bar back on.
        /// </summary>
        [State(6)]
        public void State6()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    State6_DownloadMedia();
                    break;
                case 1:
                    // The dictionary holds one entry per word judged on a first attempt.
                    SendScore();
                    AudioManager.PlaySfx(_endGameBuzzer, 0.5f, false);
                    UserInput.Disable();

                    for (int i = 0; i < NUM_BASKETBALLS; i++) {
                        _basketballs[i].Disable();
                        _basketballs[i].Visible = false;
                        _letters[i].Visible = false;
                    }
                    for (int i = 0; i < _dashGraphics.Length; i++) {
                        _dashGraphics[i].Visible = false;
                    }
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4, false));
                    break;
                case 3:
                    // enable next and home buttons
                    UserInput.Enable();
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow();
                    break;
                case 4:
                    // Playing SBS_3 also highlights the LetsGo button through
                    // AudioManager_AudioStarted, and the highlight is removed when the audio
                    // stops.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct3, false));
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Loads the title, court and hoop graphics, the intro and first two instructions, and the
        /// ambient sound as an Sfx.
        /// </summary>
        private void State1_DownloadMedia()
        {
            _introScreen = InitializeGraphic("titlescreen");         
            _court = InitializeGraphic("court");
            _frontNet = InitializeGraphic("frontnet");
            _frontRim = InitializeGraphic("frontrim");
            _backRim = InitializeGraphic("backrim");

            _introAudio = InitializeAudio("SBS_intro_anim");
            _instruct1 = InitializeAudio("SBS_1");
            _instruct5 = InitializeAudio("SBS_5");

            _ambientSfx = InitializeAudio("amb_loop", AudioType.Sfx);
        }

        private void State1_InitializeMedia()
        {
            _introScreen.Location = new Point(0, 0);
            _introScreen.ZIndex = INTRO_ZINDEX;
            
            _court.Location = new Point(0, 0);
            _court.ZIndex = BACKGROUND_ZINDEX;
            
            // Both rims share one location and differ only in layer: back rim at 1, front rim at
            // 3.
            _frontNet.Location = new Point(563, 140);
            _frontRim.Location = new Point(6, 17);
            _backRim.Location = new Point(6, 17);

            _frontNet.ZIndex = FRONT_NET_ZINDEX;
            _frontRim.ZIndex = FRONT_RIM_ZINDEX;
            _backRim.ZIndex = BACK_RIM_ZINDEX;
        }

        private void State2_DownloadMedia()
        {
            // The null checks keep existing sprites if this is reached again; State2 calls it only
            // for the first word.
            if (_basketballs == null) {
                _basketballs = new IGraphic[NUM_BASKETBALLS];

                for (int i = 0; i < NUM_BASKETBALLS; i++) {
                    int color = RandomFactory.Next(4) + 1; // one of four colors
                    _basketballs[i] = InitializeGraphic("basketball_" + color); // basketball_1 ... basketball_4
                }
            }
            if (_dashGraphics == null) {
                _dashGraphics = new IGraphic[5];
                for (int i = 1; i <= 5; i++) {
                    _dashGraphics[i - 1] = InitializeGraphic("dash" + i); // dash1 ... dash5
                }
            }

            // Builds one audio per word by using the word text as the media name.
            _words = new IAudio[_wordList.Length];
            _spellAudio = InitializeAudio("spell");

            for (int i = 0; i < _wordList.Length; i++) {
                _words[i] = InitializeAudio(_wordList[i].Word);
            }

            if (_swish == null) {
                _swish = new IAnimation[] {null, null,
                                           InitializeAnimation("SB_swish_2Balls"),
                                           InitializeAnimation("SB_swish_3Balls"),
                                           InitializeAnimation("SB_swish_4Balls"),
                                           InitializeAnimation("SB_swish_5Balls")};
                // The brick animation is created with the swishes, only when _swish is still null.
                _brick = InitializeAnimation("SB_brick");
            }
        }

        /// <summary>
        /// Initialize media used in each round, i.a. place the basketballs on the rack and reset the letters' word state
        /// </summary>
        private void State2_InitializeMedia()
        {
            // A fresh list for each attempt, so balls placed in an earlier attempt are not
            // disabled again by PlaceBall.
            _basketballsInAttemptedWord = new List<IGraphic>();
            for (int i = 0; i < NUM_BASKETBALLS; ++i) {
                IGraphic basketball = _basketballs[i];
                // With the registration point at the center, Location is the ball's center. The
                // drop test and the slot points both rely on this.
                basketball.RegPoint = new Point(basketball.Width/2.0, basketball.Height/2.0);
                basketball.Location = _ballOnRackPoints[i];
                // Saved so PlaceBasketballOnRack can slide the ball back to its own slot.
                basketball.Vars["origLoc"] = basketball.Location;
                basketball.ZIndex = BASKETBALL_ZINDEX;
                basketball.Visible = true;
                basketball.Opacity = 1.0;
                // Links the ball to the letter sprite of the same position; CorrectlySpellWord and
                // PlaceBall read it.
                basketball.Vars["index"] = i;
                // Dropping DashPosition stops UpdateSpelledWord from clearing a slot recorded in
                // an earlier attempt.
                basketball.Vars.Remove("DashPosition");
                basketball.Vars["IsBallOnRack"] = true;
                basketball.Dragging.IsEnabled = true;
            }

            // only for the first word and only at the start
            if (_currentWordIndex == 0 && _timesSpelled == 0) {
                // Handlers are attached only once because the same balls are reused in every
                // round; attaching again would run each press more than once.
                State2_InitializeEventListeners();

                for (int i = 0; i < _dashGraphics.Length; i++) {
                    _dashGraphics[i].Location = _dashPoints[i];
                    _dashGraphics[i].ZIndex = NUMBERS_ZINDEX;
                    _dashGraphics[i].Visible = false;
                }
            }

            // _letters is still null on the first word, because InitializeLetters runs later, in
            // state 2 step 2.
            if (_letters != null) {
                for (int i = 0; i < NUM_BASKETBALLS; i++) {
                    _letters[i].Vars["isInWord"] = false;
                }
            }
        }

        private void State3_DownloadMedia()
        {
            
        }

        private void State3_InitializeMedia()
        {
            // Starts at 2 because entries 0 and 1 of _swish are null.
            for (int i = 2; i <= 5; i++) { // there are 4 possible animations corresponding to 2, 3, 4, 5 balls in a word
                _swish[i].ZIndex = SHOOTING_ANIM_ZINDEX;
                _swish[i].Location = new Point(0, 0);
                _swish[i].Visible = false;
            }
        }

        private void State4_DownloadMedia()
        {
            _instruct6 = InitializeAudio("SBS_6");
        }

        private void State4_InitializeMedia()
        {
            // The brick animation covers the whole screen origin on the same layer as the balls.
            _brick.ZIndex = SHOOTING_ANIM_ZINDEX;
            _brick.Location = new Point(0, 0);
            _brick.Visible = false;
        }

        private void State5_DownloadMedia()
        {
            _instruct7 = InitializeAudio("SBS_7");
        }

        private void State6_DownloadMedia()
        {
            _instruct4 = InitializeAudio("SBS_4");
            _instruct3 = InitializeAudio("SBS_3");

            _endGameBuzzer = InitializeAudio("endGame_buzzer", AudioType.Sfx);
        }

        /// <summary>
        /// Initialize letters for the round
        /// </summary>
        private void InitializeLetters()
        {
            // Old letter sprites are disposed before being replaced, so only eight exist at a
            // time.
            if (_letters != null) {
                for (int i = 0; i < NUM_BASKETBALLS; i++) {
                    _letters[i].Dispose();
                }
            }

            _letters = new IText[NUM_BASKETBALLS];

            for (int i = 0; i < NUM_BASKETBALLS; i++) {
                int idx = i;
                // Fails with an index error if the letters string is shorter than eight
                // characters.
                string letter = _currentLetters[i].ToString();
                // The ball carries its letter: UpdateSpelledWord writes it into a slot, and
                // PlaceBasketballOnRack checks it for the hint.
                _basketballs[i].Vars["letter"] = letter;
                // The letter is created with the ball passed to the factory, and its location is
                // half the ball's size. With the centered registration point, this places the
                // letter at the ball's center.
                _letters[idx] = Factory.TextFactory.Create(letter, _basketballs[i]);
                _letters[idx].FontSize = 82;
                _letters[idx].Vars["isInWord"] = false;
                _letters[idx].SetColor(193, 231, 255, 255);
                _letters[idx].TextAlignment = TextAlignment.Center;
                _letters[idx].RegPoint = new Point(_letters[idx].NaturalWidth/2.0, _letters[idx].NaturalHeight/2.0);
                _letters[idx].Location = new Point(_basketballs[i].Width/2.0, _basketballs[i].Height/2.0);
                _letters[idx].ZIndex = LETTER_ZINDEX;
            }
        }

        /// <summary>
        /// Reset all the basketballs on rack and set spelled word blank
        /// </summary>
        private void ResetSpelledWord()
        {
            // Clears which balls were placed automatically and restarts automatic placement at
            // slot 0.
            for (int i = 0; i < NUM_BASKETBALLS; i++) {
                _letters[i].Vars["isInWord"] = false;
            }

            _currentLetterIndex = 0;
            _spelledWord = "";
        }

        /// <summary>
        /// Provide visual cues for the number of letters in the current word
        /// </summary>
        private void ShowUnderscores()
        {
            // Shows one dash per letter and hides the rest. A word longer than five letters would
            // index past the five dash sprites.
            for (int i = 0; i < _currentWord.Length; i++) {
                _dashGraphics[i].Visible = true;
            }
            for (int i = _currentWord.Length; i < _dashGraphics.Length; i++) {
                _dashGraphics[i].Visible = false;
            }
        }

        /// <summary>
        /// Place basketballs in the right order if the player fails to spell the word right on its second attempt by himself
        /// </summary>
        private void CorrectlySpellWord()
        {
            // For each letter of the word, the first ball whose letter matches and is not yet used
            // is placed. For "tot" with two t balls, the first t takes one ball and flags it
            // isInWord, so the last t takes the other. A letter with no matching ball is skipped
            // and _currentLetterIndex does not move.
            string word = _currentWord.ToLower();
            for (int i = 0; i < word.Length; ++i) {
                for (int j = 0; j < _basketballs.Length; ++j) {
                    // "index" equals j, as set in State2_InitializeMedia, so this reads the letter
                    // sprite on ball j.
                    int idx = (int)_basketballs[j].Vars["index"];
                    if (word.Substring(i, 1) == _letters[idx].GetText() && !(bool)_letters[idx].Vars["isInWord"]) {
                        PlaceBall(_basketballs[j]);
                        break;
                    }
                }
            }
            // hide remaining letters and basketballs
            for (int i = 0; i < _letters.Length; ++i) {
                // Balls and letters not used in the answer are hidden, leaving only the laid-out
                // word.
                if (!(bool)_letters[i].Vars["isInWord"]) {
                    _letters[i].Visible = false;
                    _basketballs[i].Visible = false;
                }
            }
        }

        /// <summary>
        /// Convert words spelled using letter on basketballs to a visible word
        /// </summary>
        private void AddWord(bool isCorrect)
        {
            // Adds the word as text on the score board: light blue if right, red if missed twice.
            IText ct = InitializeText(_currentWord, FONT_SIZE, null);
            if (isCorrect) {
                ct.SetColor(193, 231, 255, 255);
            } else {
                ct.SetColor(255, 0, 0, 255); // red
            }
            // Slots fill in order by count. There are fourteen points, so a fifteenth word would
            // index past the list.
            ct.Location = _correctWordPoints[_correctWords.Count];
            ct.ZIndex = CORRECT_WORDS_ZINDEX;
            _correctWords.Add(ct);
        }

        private void RecordScore(bool response)
        {
            // Dictionary.Add throws if the key already exists. This is called only on a word's
            // first judged attempt, so each word is added once unless the list repeats a word.
            _scoringData.Add(_wordList[_currentWordIndex].Word.ToLower() + "_spell" , response);
        }

        private void SendScore()
        {
            // Hands all first-attempt results to the base class in one call.
            SetMasteryScoresData(_scoringData);
        }

        private void HideHoop()
        {
            // The hoop sprites are hidden while the swish or brick animation plays, and ShowHoop
            // restores them afterwards.
            _frontRim.Visible = false;
            _backRim.Visible = false;
            _frontNet.Visible = false;
        }

        private void ShowHoop()
        {
            _frontRim.Visible = true;
            _backRim.Visible = true;
            _frontNet.Visible = true;
        }

        #region Private Methods

        /// <summary>
        /// startLoc, isMoved and basketball are declared inside the loop, so each ball's handlers
        /// capture their own copies.
        /// </summary>
        private void State2_InitializeEventListeners()
        {
            for (int i = 0; i < NUM_BASKETBALLS; i++) {
                IGraphic basketball = _basketballs[i];
                Point startLoc = new Point(0, 0);
                bool isMoved = false;
                // Lowers every ball to the normal layer and lifts the pressed one above the
                // others, then records where the press began.
                basketball.PressBegan += (s, e) => {
                    foreach (IGraphic b in _basketballs) {
                        b.ZIndex = BASKETBALL_ZINDEX;
                    }
                    basketball.ZIndex = BASKETBALL_DRAGGING_ZINDEX;
                    startLoc = e.Point;
                    isMoved = false;
                };
                // A move of more than 10 units from the press point turns the press into a drag;
                // anything less counts as a tap.
                basketball.PressMoved += (s, e) => { if (startLoc.DistanceFrom(e.Point) > 10) { isMoved = true; } };
                basketball.PressEnded += (s, e) => {
                    if (isMoved) {
                        for (int j = 0; j < _currentWord.Length; ++j) {
                            // A drag lands on the first empty slot, one still holding a space,
                            // whose hit box contains the ball's center. Dropping onto a filled
                            // slot, even the ball's own, sends it back to the rack.
                            if (_spelledWord[j].Equals(' ') && _ballOnDashRects[j].Contains(basketball.Location)) {
                                PlaceBasketballOnDash(basketball, j);
                                return;
                            }
                        }
                        PlaceBasketballOnRack(basketball);
                    } else { // player is just tapping the basketball
                        // A tap sends a rack ball to the first empty slot and a placed ball back
                        // to the rack.
                        if ((bool)basketball.Vars["IsBallOnRack"]) {
                            // IndexOf returns -1 when every slot is filled, and
                            // PlaceBasketballOnDash then does nothing.
                            PlaceBasketballOnDash(basketball, _spelledWord.IndexOf(' '));
                        } else {
                            PlaceBasketballOnRack(basketball);
                        }
                    }
                };
            }
        }

        private void WordSpelled()
        {
            // Locks and fades all balls so no further presses change the finished word before it
            // is judged.
            for (int i = 0; i < NUM_BASKETBALLS; ++i) {
                _basketballs[i].Disable();
                _basketballs[i].FadeOut(200);
            }
            _basketballsInAttemptedWord.Clear();
            GoToAppropriateState();
        }

        private void UpdateSpelledWord(IGraphic basketball, int position)
        {
            // Clears the slot this ball held, then writes its letter into the new one. For "cat"
            // as "c  ", moving the c ball to slot 2 gives "   " and then "  c". Passing -1 only
            // clears.
            int pos = basketball.Vars.ContainsKey("DashPosition") ? (int)basketball.Vars["DashPosition"] : -1;
            if (pos >= 0) { // clear this position
                _spelledWord = _spelledWord.Substring(0, pos) + " " +  _spelledWord.Substring(pos + 1);
                basketball.Vars.Remove("DashPosition");
            }
            if (position >= 0) { // set this position
                _spelledWord = _spelledWord.Substring(0, position) + (string)basketball.Vars["letter"] +  _spelledWord.Substring(position + 1);
                basketball.Vars["DashPosition"] = position;
            }
            LoggingManager.Debug("Spelled word: " + _spelledWord);
        }

        private void PlaceBasketballOnDash(IGraphic basketball, int x)
        {
            // A slot index of -1 means no free slot, so the ball stays where it is.
            if (x < 0) return; // no free dash left

            Point point = _ballOnDashPoints [x];

            basketball.SlideTo(point, 200);
            basketball.Vars["IsBallOnRack"] = false;
            UpdateSpelledWord(basketball, x);

            // No space left means every slot holds a letter, so the attempt is judged.
            if (_spelledWord.IndexOf(' ') < 0) {
                WordSpelled();
            }
        }

        private void PlaceBasketballOnRack(IGraphic basketball)
        {
            // Returns the ball to its own rack slot and frees the slot it held in _spelledWord.
            Point point = (Point)basketball.Vars["origLoc"];
            basketball.SlideTo(point, 200);
            basketball.Vars["IsBallOnRack"] = true;
            UpdateSpelledWord(basketball, -1);

            string letter = (string)basketball.Vars["letter"];
            // As a hint, a ball whose letter appears in the word is highlighted when sent back.
            // The check is case-sensitive.
            if (_currentWord.Contains(letter)) {
                ((IHighlightable)basketball).Highlight();
            }
        }

        private void PlaceBall(IGraphic basketball)
        {
            // Places a ball instantly at the next slot in order and appends its letter. This is
            // used only for the automatic answer, where _spelledWord starts empty.
            basketball.Vars["IsBallOnRack"] = false;
            int index = (int)basketball.Vars["index"];
            _spelledWord += _letters[index].GetText();
            _letters[index].Vars["isInWord"] = true;
            basketball.Location = _ballOnDashPoints[_currentLetterIndex];
            _letters[index].Location = new Point(basketball.Width/2.0, basketball.Height/2.0);
            _currentLetterIndex++;
            // Balls placed before this one are disabled, so only the latest placed ball stays
            // enabled.
            foreach (IGraphic b in _basketballsInAttemptedWord) {
                b.Disable();
            }
            _basketballsInAttemptedWord.Add(basketball);
            _letters[index].Visible = true;
        }

        private void GoToAppropriateState()
        {
            // Counts this attempt, so the first judged attempt sees 1 and the retry sees 2.
            _timesSpelled++;

            // disable all remaining basketballs
            for (int i = 0; i < NUM_BASKETBALLS; ++i) {
                _basketballs[i].FadeOut(200);
                _basketballs[i].Disable();
            }

            for (int i = 0; i < NUM_BASKETBALLS; ++i) {
                // Hides the letter of every ball not flagged isInWord.
                if (!(bool)_letters[i].Vars["isInWord"]) {
                    _letters[i].Visible = false;
                }
            }

            // The word is compared in lowercase against letters taken from the balls, so the
            // letters string must be lowercase to match.
            if (_spelledWord == _currentWord.ToLower()) {
                // Rewards: white for a correct first attempt, red for a correct second attempt,
                // clear for a second miss, and none for a first miss. Only first attempts are
                // recorded for scoring.
                if (_timesSpelled == 1) {
                    RecordScore(true);
                    RewardManager.AddBoosterBit(BoosterBitColor.White);
                } else {
                    RewardManager.AddBoosterBit(BoosterBitColor.Red);
                }
                StateManager.GoToState(3);
            } else {
                if (_timesSpelled == 1) {
                    RecordScore(false);
                    StateManager.GoToState(4);
                } else {
                    RewardManager.AddBoosterBit(BoosterBitColor.Clear);
                    StateManager.GoToState(5);
                }
            }
        }

        #endregion

        #region Interface Overrides

        /// <summary>
        /// Listener for AudioStarted. We listen for certain audio starts to enable/highlight buttons
        /// </summary>
        /// <param name="sender">Caller object</param>
        /// <param name="e">Caller args</param>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // SBS_3 is the closing instruction played in state 6, and the LetsGo button stays
            // highlighted while it plays.
            if(e.AudioRecord.Name == "SBS_3")
                NavBar.Highlight(NavBarButton.LetsGo);
        }
        
        /// <summary>
        /// Listener for AudioStopped. We listen for certain audio stops to disable/unhighlight buttons
        /// </summary>
        /// <param name="sender">Caller object</param>
        /// <param name="e">Caller args</param>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (e.AudioRecord.Name == "SBS_3")
                NavBar.Unhighlight(NavBarButton.LetsGo);
        }

        #endregion
    }
}
