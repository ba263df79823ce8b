/*
 * Runs a four-choice vocabulary game show. Each word in the data set is shown with three
 * distractors in shuffled boxes, and up to three clues are offered at falling point values. The
 * learner earns 100, 50 or 10 points per word and ends with a rank from 1 to 5, which is saved
 * with a run of perfect sessions. Control moves through numbered states: each State-tagged method
 * switches on StateManager.Interaction to run its steps in order. The word-box and checkmark
 * handlers wired in Intro judge each answer and send the flow to the correct-answer state or to
 * the next clue by miss count. Shared fields carry the round (_timesThrough), the misses for the
 * current word and the slot-to-data shuffle, while the audio event overrides animate the host
 * whenever a host line plays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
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

namespace Imagine.Activities.NameThatWord
{
    /// <summary>
    /// Every state method follows the same pattern: a switch on StateManager.Interaction selects
    /// one step, and a default case calls RepeatInteraction once the steps run out.
    /// </summary>
    [ActivitySequenceName("VocabularyReview")]
    [ActivityVisibility(ReleaseLevel.STABLE, ReleaseVisibility.EXTERNAL)]
    [ProductFeature(Product.BUILDER)]
    public class NameThatWord : Activity
    {
        /// <summary>
        /// State IDs used by the State attributes and by GoToState. The plain path for a word is
        /// CLUE1_SETUP, CLUE1_QUESTION and then CORRECT. Each miss moves on to CLUE2, then
        /// CLUE3_SETUP and CLUE3_QUESTION, then THIRD_ANSWER_INCORRECT followed by FORCED_CORRECT.
        /// The states ending in PRESSED replay a clue when its console button is pressed.
        /// </summary>
        protected const int INTRO_STATE = 1;
        protected const int CLUE1_SETUP_STATE = 2;
        protected const int CLUE1_QUESTION_STATE = 3;
        protected const int CLUE1_PRESSED_STATE = 4;
        protected const int CORRECT_STATE = 5;
        protected const int CLUE2_STATE = 6;
        protected const int CLUE2_PRESSED_STATE = 7;
        protected const int CLUE3_SETUP_STATE = 8;
        protected const int CLUE3_QUESTION_STATE = 9;
        protected const int CLUE3_PRESSED_STATE = 10;
        protected const int THIRD_ANSWER_INCORRECT_STATE = 11;
        protected const int FORCED_CORRECT_STATE = 12;
        protected const int FINALE_STATE = 13;

        // Random Facial Expressions
        internal class GraphicInfo
        {
            /// <summary>
            /// Pairs an asset name with the location it is placed at. It is used only for the brow
            /// entries in _freddyBrowData.
            /// </summary>
            public string Name { get; set; }
            public Point Location { get; set; }
        }
        /// <summary>
        /// Keys of _freddyEyes and _freddyBrows. ShowRandomFacialExpressions draws a number up to
        /// the count of enum names, so a new member also needs a case there and a loaded graphic.
        /// </summary>
        private enum EyePosition { Neutral, Blink };
        private enum BrowPosition { Left, Neutral, Right };
        /// <summary>
        /// Indexed with _newRank - 1 in Finale, so entry 0 is rank 1. The length of this array is
        /// one of the bounds CalculateRank uses.
        /// </summary>
        private readonly string[] _rankAudioNames =
        {
            "NTW_rank_1_host",
            "NTW_rank_2_host",
            "NTW_rank_3_host",
            "NTW_rank_4_host",
            "NTW_rank_5_host"
        };

        // ScoreDigits
        private readonly Point[] _scoreDigitLocations =
        {
            new Point(538, 541),
            new Point(564, 541),
            new Point(590, 541)
        };

        /// <summary>
        /// Keys for saved activity data. Init reads the perfect streak back, and Finale step 8
        /// writes both keys.
        /// </summary>
        private const string CONSECUTIVE_PERFECTS_TAG = "ConsecutivePerfects";
        private const string LAST_RANK_TAG = "Rank";

        /// <summary>
        /// Used when filling the word boxes in Clue1Setup. The text starts at this size and is then
        /// fit to 81.2% of the box width.
        /// </summary>
        private const int WordFontSize = 24;
        private const double WordBoxWidthProportion = 0.812;

        // All Z Indexes
        private const int BackgroundZIndex = 0;
        /// <summary>
        /// Z layering: the screen sits above the background, word boxes above the screen, the
        /// selection highlight above the boxes, the words above that, and the console with its clue
        /// buttons on top. MovieZIndex equals ScreenZIndex, and the clue video is raised 5 above
        /// it.
        /// </summary>
        private const int ScreenZIndex = 50;
        private const int WordBoxZIndex = 60;
        private const int WordHighlightZIndex = 70;
        private const int WordZIndex = 80;
        private const int ConsoleZIndex = 100;

        private const int MovieZIndex = 50;
        private const int FreddyZIndex = 75;

        // Global variables
        private int _timesThrough;
        /// <summary>
        /// One entry per round. _timesThrough selects the current entry, and reaching its count
        /// ends the session.
        /// </summary>
        private NameThatWordData[] _dataSetWords;
        /// <summary>
        /// Audio per screen slot, parallel to _words. It is rebuilt in Clue1Setup for each word and
        /// cleared in CorrectState.
        /// </summary>
        private IAudio[] _wordAudios;
        /// <summary>
        /// Wrong picks for the current word, from 0 to 3. It chooses both the next state after a
        /// miss and the points awarded on a correct answer.
        /// </summary>
        private int _incorrectGuesses;
        /// <summary>
        /// One-based rank from CalculateRank. Finale uses it to pick the rank audio, the arrow to
        /// flash and the rate-box frame.
        /// </summary>
        private int _newRank;
        /// <summary>
        /// Session total. CorrectState adds 100, 50 or 10 for each word; the forced-correct path
        /// adds nothing.
        /// </summary>
        private int _score;
        private IAudio _rankAudio;
        /// <summary>
        /// Count of consecutive sessions that scored rank 5. It is loaded in Init, updated in
        /// CalculateRank and saved in Finale.
        /// </summary>
        private int _consecutivePerfects;

        /// <summary>
        /// Slot-to-data map: slot i shows the word that GetWordByIndex returns for _randomOrder[i],
        /// where 0 means Target. Clue1Setup shuffles it every round, and the values are then read
        /// back by slot.
        /// </summary>
        private readonly List<int> _randomOrder = new List<int>{ 0, 1, 2, 3 };
        /// <summary>
        /// Wraps the base DynamicDataProvider. It supplies the word list and reports whether
        /// DataSet is a preposition set.
        /// </summary>
        private readonly NameThatWordDataProvider _dynamicDataProvider;

        #region Properties
        /// <summary>
        /// Read-only views of private state for derived classes. These return the same array and
        /// sprite objects the activity uses, not copies.
        /// </summary>
        protected NameThatWordData[] test_dataSetWords { get { return _dataSetWords; } }
        protected IText[] test_words { get { return _words; } }
        protected IButtonSprite test_clueButton1 { get { return _clueButton1; } }
        protected IButtonSprite test_clueButton2 { get { return _clueButton2; } }
        protected IButtonSprite test_clueButton3 { get { return _clueButton3; } }
        protected IButtonSprite test_Checkmark { get { return _checkmark; } }
        protected int test_score { get { return _score; } }
        #endregion

        #region Sprites
        private IGraphic _gameshowBackground;
        private IGraphic _console;

        /// <summary>
        /// Host body. It is hidden while the card animation plays during the clue point lines and
        /// shown again when those lines stop.
        /// </summary>
        private IGraphic _freddyStill;
        /// <summary>
        /// Loaded in Intro step 0 with one graphic per enum member. Face changes only toggle
        /// Visible on these graphics.
        /// </summary>
        private Dictionary<EyePosition, IGraphic> _freddyEyes;
        private Dictionary<BrowPosition, IGraphic> _freddyBrows;
        /// <summary>
        /// The neutral brow sits at y 295 (292.5 + 2.5), and the left and right brows use their own
        /// y values. Intro looks these entries up by key, so the keys must match the names used
        /// there.
        /// </summary>
        private readonly Dictionary<string, GraphicInfo> _freddyBrowData =
        new Dictionary<string, GraphicInfo>
        {
            {
            "guy_brow_left", new GraphicInfo
            {
            Name = "guy_brow_left",
            Location = new Point(60, 289)
            }},
            {
            "guy_brow_neutral", new GraphicInfo
            {
            Name = "guy_brow_neutral",
            Location = new Point(60, 292.5+2.5)
            }},
            {
            "guy_brow_right", new GraphicInfo
            {
            Name = "guy_brow_right",
            Location = new Point(60, 290)
            }}
        };

        /// <summary>
        /// _freddyTalk loops the mouth while a host line plays, and _freddyCards shows the host
        /// holding cards during clue point lines. Both are started and stopped from the audio event
        /// overrides.
        /// </summary>
        private IAnimation _freddyTalk;
        private IAnimation _freddyCards;
        /// <summary>
        /// The mouth is placed at FreddyHeadLocation and both eye graphics at FreddyEyeLocation.
        /// The brows keep the locations taken from _freddyBrowData.
        /// </summary>
        private readonly Point FreddyHeadLocation = new Point(31, 267);
        private readonly Point FreddyEyeLocation = new Point(67, 304);

        /// <summary>
        /// Loops during the intro title sequence, then is hidden until Finale shows it and plays it
        /// again.
        /// </summary>
        private IAnimation _spotlights;
        private IGraphic _titleName;
        private IGraphic _titleThat;
        private IGraphic _titleWord;

        /// <summary>
        /// Console score digits in the order hundreds, tens, ones. CorrectState replaces these
        /// graphics with new ones and disposes the old.
        /// </summary>
        private IGraphic[] _scoreDigits;

        /// <summary>
        /// Positions for slots 0 to 3, top to bottom. Slot i always uses entry i, whatever word the
        /// shuffle puts there.
        /// </summary>
        private readonly Point[] WordBoxLocations =
        {
            new Point(50, 84),
            new Point(50, 168),
            new Point(50, 251),
            new Point(50, 336)
        };

        /// <summary>
        /// Arrow positions indexed by rank - 1. The y value falls from 428 to 95, so higher ranks
        /// sit higher on the rate box.
        /// </summary>
        private readonly Point[] RankArrowLocations =
        {
            new Point(656, 428),
            new Point(653, 347),
            new Point(656, 260),
            new Point(656, 175),
            new Point(658, 95)
        };

        /// <summary>
        /// Created in Clue1Setup only for preposition sets. ShowPictureBox and HidePictureBox use
        /// them, so every caller checks IsPrepositionDataSet first.
        /// </summary>
        private IGraphic _pictureBoxStill;
        private IGraphic _clue1Graphic;

        /// <summary>
        /// Console buttons that replay clues 1, 2 and 3. Each is shown and enabled in the state
        /// that first gives its clue, and HideClueButtons hides all three again when the next word
        /// is set up.
        /// </summary>
        private IButtonSprite _clueButton1;
        private IButtonSprite _clueButton2;
        private IButtonSprite _clueButton3;

        /// <summary>
        /// Point-value overlays on the screen. Each is created the first time its value is offered
        /// and reused for later words, and each state that shows one hides the others.
        /// </summary>
        private IGraphic _screen100;
        private IGraphic _screen50;
        private IGraphic _screen10;

        /// <summary>
        /// Loaded fresh for each showing and disposed by DeleteVideo, so it is null between
        /// showings.
        /// </summary>
        private IVideo _clue2Video;
        private IGraphic _movieStill;

        /// <summary>
        /// Text shown in slots 0 to 3. The checkmark handler compares a slot's text with Target to
        /// judge the answer.
        /// </summary>
        private IText[] _words;

        private IGraphic _screenStill;
        private IGraphic _screenHighlight;
        /// <summary>
        /// The four slot boxes, created once in Intro together with their handlers. Only their
        /// location, Index var and child text change from word to word.
        /// </summary>
        private List<IGraphic> _wordBoxes;
        /// <summary>
        /// Created the first time SetupCorrectWordBlink runs and reparented to the correct box in
        /// later rounds.
        /// </summary>
        private IAnimation _correctWordBlink;

        /// <summary>
        /// _checkmark is the live submit button. _checkmarkOff is placed at the same spot and is
        /// shown while no word is chosen.
        /// </summary>
        private IButtonSprite _checkmark;
        private IGraphic _checkmarkOff;
        /// <summary>
        /// Slot of the most recent completed word press. The checkmark handler reads it to find the
        /// guessed text.
        /// </summary>
        private int? _wordPressedIndex;
        /// <summary>
        /// Timer started in ThirdIncorrect. It is kept in a field so that Dispose can release it.
        /// </summary>
        private IActivityTimer _clickHereTimer;

        /// <summary>
        /// The console blink for a correct answer, picked at random from _consoleBlinkAnimNames. It
        /// is disposed once the score update has been shown.
        /// </summary>
        private IAnimation _consoleBlink;
        private readonly string[] _consoleBlinkAnimNames =
        {
            "console_green_2",
            "console_orange"
        };
        /// <summary>
        /// Digit graphics for the new score. They are built in CorrectState step 0 and swapped into
        /// _scoreDigits in step 5.
        /// </summary>
        private IGraphic[] _newScoreDigits;

        /// <summary>
        /// _arrowFrameCount counts ShowRandomArrow ticks. _frame is the rate-box frame that shows
        /// the final rank.
        /// </summary>
        private int _arrowFrameCount;
        private int _frame;
        /// <summary>
        /// One arrow per rank (five in all), created in Finale step 0.
        /// </summary>
        private List<IGraphic> _arrows;
        private IAnimation _rateBoxBlink;

        #endregion

        #region Audio
        /// <summary>
        /// Intro audio: the jingle, the three title words said by the group, and the lead-in to the
        /// host.
        /// </summary>
        private IAudio _itsTimeToPlay;
        private IAudio _groupName;
        private IAudio _groupThat;
        private IAudio _groupWord;
        private IAudio _andHeresYourHost;

        private IAudio _hostIntro1;
        private IAudio _hostIntro2;
        private IAudio _groupGroans;
        private IAudio _groupCheers;

        /// <summary>
        /// Point lines. The "for" lines announce a clue's value and the "you got" lines confirm the
        /// award; each pair is loaded together with its screen overlay.
        /// </summary>
        private IAudio _for100Points;
        private IAudio _for50Points;
        private IAudio _for10Points;
        private IAudio _youGot100Points;
        private IAudio _youGot50Points;
        private IAudio _youGot10Points;

        /// <summary>
        /// Host prompts reloaded for each word in Clue1Setup. _tryToGetItRight is loaded only for
        /// the first word.
        /// </summary>
        private IAudio _whichIsMysteryWord;
        private IAudio _tryToGetItRight;

        private IAudio _clue1;
        private IAudio _clue3;
        private IAudio _hearClueAgain;
        private IAudio _chooseTheMysteryWord;
        private IAudio _doYouKnowWordYet;
        private IAudio _haveYouFiguredItOut;
        private IAudio _soWhatsTheMysteryWord;

        /// <summary>
        /// Queued after a word's audio on a box press, but only while _timesThrough is 0.
        /// </summary>
        private IAudio _checkYourAnswer;

        /// <summary>
        /// Answer audio: the lead-in line, the sentence named by GetCorrectMediaName, and the
        /// target word on its own.
        /// </summary>
        private IAudio _mysteryWordWas;
        private IAudio _solutionSentence;
        private IAudio _solutionWord;

        private IAudio _sorryWordWas;
        private IAudio _clickHere;

        private IAudio _heresYourScore;
        private IAudio _youreRank;
        private IAudio _letsGo;

        #endregion

        /// <summary>
        /// Set from RandomFactory in Init and used only for choosing the host's facial expressions.
        /// </summary>
        private IRandomFactory _generator;

        public NameThatWord(ActivityDependencies dependencies) : base(dependencies)
        {
            // Only the data wrapper is built here. Every sprite and audio is loaded later, inside
            // the state steps.
            _dynamicDataProvider = new NameThatWordDataProvider(DynamicDataProvider);
        }

        #region Init Methods

        /// <summary>
        /// Resets the session counters and loads the word list that every state indexes with
        /// _timesThrough.
        /// </summary>
        protected override void Init()
        {
            // The streak of perfect rounds is carried over from saved data. When nothing is saved
            // it defaults to 0.
            _consecutivePerfects = Convert.ToInt32(GetActivitySpecific(CONSECUTIVE_PERFECTS_TAG, "0"));
            _score = 0;

            _timesThrough = 0;

            _generator = RandomFactory;

            // The length of this array sets the number of rounds: CorrectState and ForcedCorrect
            // compare _timesThrough against it.
            _dataSetWords = _dynamicDataProvider.GetWordsForDataSetJson(DataSet);
        }

        /// <summary>
        /// Per-word reset, called from Clue1Setup step 0. Only the miss count needs clearing here
        /// because the slot arrays are rebuilt in that state.
        /// </summary>
        private void InitWord()
        {
            _incorrectGuesses = 0;
        }

        #endregion

        /*
         * STATE INTRO
         */
        [State(INTRO_STATE)]
        public void Intro()
        {
            // Intro steps: step 0 loads assets, step 1 builds the word boxes and wires the answer
            // handlers, and steps 2 to 4 place the title words as the group says them. Step 6 then
            // clears the title, the host slides in and talks, the screen drops into place, and
            // step 12 starts the first word.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Load all Images and Audio
                    _gameshowBackground = InitializeGraphic("gameshow_bkgd");
                    _console = InitializeGraphic("console");

                    // Load Freddy
                    _freddyStill = InitializeGraphic("guy_still");

                    // Set up Freddy's expressions
                    _freddyEyes = new Dictionary<EyePosition, IGraphic>();
                    // Both eye graphics are loaded now, but step 8 hides them until a host line
                    // picks a face.
                    _freddyEyes[EyePosition.Neutral] = InitializeGraphic("guy_eyes_neutral");
                    _freddyEyes[EyePosition.Blink] = InitializeGraphic("guy_eyes_blink");

                    _freddyBrows = new Dictionary<BrowPosition, IGraphic>();
                    // Each brow takes its asset name and location from _freddyBrowData and stays
                    // hidden until a face is chosen.
                    _freddyBrows[BrowPosition.Left] = InitializeGraphic(_freddyBrowData["guy_brow_left"].Name);
                    _freddyBrows[BrowPosition.Left].Location = _freddyBrowData["guy_brow_left"].Location;
                    _freddyBrows[BrowPosition.Left].Visible = false;
                    _freddyBrows[BrowPosition.Neutral] = InitializeGraphic(_freddyBrowData["guy_brow_neutral"].Name);
                    _freddyBrows[BrowPosition.Neutral].Location = _freddyBrowData["guy_brow_neutral"].Location;
                    _freddyBrows[BrowPosition.Neutral].Visible = false;
                    _freddyBrows[BrowPosition.Right] = InitializeGraphic(_freddyBrowData["guy_brow_right"].Name);
                    _freddyBrows[BrowPosition.Right].Location = _freddyBrowData["guy_brow_right"].Location;
                    _freddyBrows[BrowPosition.Right].Visible = false;

                    _freddyTalk = InitializeAnimation("guy_mouth");
                    _freddyCards = InitializeAnimation("guy_card");

                    _spotlights = InitializeAnimation("spotlights");

                    _titleName = InitializeGraphic("title_name_still");
                    _titleThat = InitializeGraphic("title_that_still");
                    _titleWord = InitializeGraphic("title_word_still");

                    _itsTimeToPlay = InitializeAudio("NTW_1_mel");
                    _groupName = InitializeAudio("NTW_1_name");
                    _groupThat = InitializeAudio("NTW_1_that");
                    _groupWord = InitializeAudio("NTW_1_word");
                    _andHeresYourHost = InitializeAudio("NTW_2_mel");

                    _hostIntro1 = InitializeAudio("NTW_1_host");
                    _hostIntro2 = InitializeAudio("NTW_2_host");
                    _groupCheers = InitializeAudio("NTW_2_group");
                    _groupGroans = InitializeAudio("NTW_3_group");

                    // Three slots, in the order hundreds, tens, ones.
                    _scoreDigits = new IGraphic[3];

                    // These are the same three-digit split used in CorrectState. _score is 0 here
                    // because Init runs first, so all three digits start at score_0.
                    _scoreDigits[0] = InitializeGraphic(String.Format("score_{0}", _score / 100));
                    _scoreDigits[1] = InitializeGraphic(String.Format("score_{0}",
                        (_score % 100) / 10));
                    _scoreDigits[2] = InitializeGraphic(String.Format("score_{0}", _score % 10));

                    _movieStill = InitializeGraphic("movie_still");

                    _screenStill = InitializeGraphic("screen_still");
                    // The highlight is created as a child of the screen and then assigned as the
                    // screen's HighlightSprite.
                    _screenHighlight = InitializeGraphic("screen_highlight", _screenStill);
                    _screenStill.HighlightSprite = _screenHighlight;

                    // The clue buttons are children of the console and stay hidden until each
                    // clue's state shows them.
                    _clueButton1 = InitializeButtonSprite("button_1", "button_1_hlt", "button_1_pressed", _console);
                    _clueButton2 = InitializeButtonSprite("button_2", "button_2_hlt", "button_2_pressed", _console);
                    _clueButton3 = InitializeButtonSprite("button_3", "button_3_hlt", "button_3_pressed", _console);
                    _clueButton1.Visible = false;
                    _clueButton2.Visible = false;
                    _clueButton3.Visible = false;

                    _checkmark = InitializeButtonSprite("checkmark_off", "checkmark_hi", "checkmark_pressed",
                        _screenStill);
                    _checkmarkOff = InitializeGraphic("checkmark_off", _screenStill);
                    break;

                case 1:
                    // Box creation waits until step 1 because the handlers below use _screenStill,
                    // _checkmark and _checkmarkOff, which step 0 creates.
                    _wordBoxes = new List<IGraphic>();

                    // Exactly four boxes are made. _words, _wordAudios, WordBoxLocations and
                    // _randomOrder all assume four slots.
                    for (var i = 0; i < 4; i++)
                    {
                        _wordBoxes.Add(InitializeGraphic("word_box", _screenStill));
                        // Each box gets its own selection graphic as its highlight, and the
                        // handlers below toggle it with Highlight and Unhighlight.
                        _wordBoxes[i].HighlightSprite = InitializeGraphic("word_selection", _wordBoxes[i]);
                        _wordBoxes[i].Visible = false;

                        // These handlers are attached once here. The same four boxes are reused
                        // for every word, and only their "Index" var and text are refreshed each
                        // round.
                        _wordBoxes[i].PressBegan += (sender, e) =>
                        {
                            // Only one box may look chosen, so every box is cleared before the
                            // pressed one is highlighted.
                            foreach (var box in _wordBoxes)
                            {
                                box.Unhighlight();
                            }

                            // Pressing down on a box swaps the off checkmark for the live one
                            // straight away.
                            _checkmarkOff.Visible = false;
                            _checkmark.StopFlashing();
                            _checkmark.Enable();
                            _checkmark.Highlight();

                            // "Index" is the screen slot (0 to 3), set in Clue1Setup. It is not
                            // the data index, so it indexes _words and _wordAudios, which are
                            // filled in slot order.
                            var index = (int) ((IGraphic) sender).Vars["Index"];
                            _wordBoxes[index].Highlight();
                            AudioManager.Play(_wordAudios[index]);

                            // A new sequence is built on every press. On the first word the
                            // answer-check prompt is queued after the word itself.
                            var wordAudioSequence = InitializeAudioSequence();
                            wordAudioSequence.Audios.Add(_wordAudios[index]);
                            // The "check your answer" prompt follows the word audio only for the
                            // first word of the session.
                            if (_timesThrough == 0)
                            {
                                wordAudioSequence.Audios.Add(_checkYourAnswer);
                            }
                            AudioManager.Play(wordAudioSequence);
                        };

                        // When a press is dragged off or cancelled, the highlight and the
                        // checkmark are reset. A completed press is handled separately in Pressed,
                        // which re-enables the checkmark.
                        _wordBoxes[i].PressEnded += (sender, e) =>
                        {
                            // Reverses what PressBegan did for the same box, returning the
                            // checkmark to its off, disabled look.
                            var index = (int) ((IGraphic) sender).Vars["Index"];
                            _wordBoxes[index].Unhighlight();
                            _checkmarkOff.Visible = true;
                            _checkmark.Disable();
                            _checkmark.Unhighlight();
                        };

                        // A completed press records the choice. The checkmark starts flashing to
                        // ask for confirmation, and _wordPressedIndex is set for the checkmark
                        // handler to read.
                        _wordBoxes[i].Pressed += (sender, e) =>
                        {
                            _checkmarkOff.Visible = false;
                            _checkmark.StartFlashing();
                            _checkmark.Enable();

                            var index = (int) ((IGraphic) sender).Vars["Index"];
                            _wordBoxes[index].Highlight();

                            _wordPressedIndex = index;
                        };
                    }

                    // The background and spotlights take the two lowest layers (0 and 1), and the
                    // title words later use layer 2.
                    _gameshowBackground.ZIndex = BackgroundZIndex;
                    _gameshowBackground.Location = new Point(0, 0);
                    _gameshowBackground.Visible = true;

                    _spotlights.ZIndex = BackgroundZIndex + 1;
                    _spotlights.Location = new Point(0, 0);
                    // The spotlights loop until Intro step 6 stops and hides them.
                    _spotlights.Loop = true;
                    _spotlights.Play(true);

                    _console.ZIndex = ConsoleZIndex;
                    _console.Location = new Point(18, 486);
                    _console.Visible = true;

                    _checkmark.Location = _checkmarkOff.Location = new Point(405, 330);
                    // The checkmark stays disabled until a word-box press enables it.
                    _checkmark.Disable();

                    // The checkmark handlers are attached once here and serve every word of the
                    // session.
                    _checkmark.PressBegan += (sender, args) =>
                    {
                        _checkmark.StopFlashing();
                        _checkmark.ShowDepressed();
                    };

                    // On confirm, input is turned off and all highlights are cleared before the
                    // answer is judged. The state chosen below then runs its own steps.
                    _checkmark.Pressed += (sender, args) =>
                    {
                        _checkmark.StopFlashing();
                        _checkmark.Unhighlight();
                        DisableUserInput(true);

                        foreach (var wordBox in _wordBoxes)
                        {
                            wordBox.Unhighlight();
                        }

                        // _wordPressedIndex is set only by a box's Pressed handler. The checkmark
                        // is disabled until a box is pressed, so this value is expected to be set
                        // here.
                        var wordGuess = _words[_wordPressedIndex.Value];
                        // Correctness is judged by comparing the shown text with Target, not by
                        // position. This works because the order of the boxes is shuffled with
                        // _randomOrder.
                        if (wordGuess.GetText() == _dataSetWords[_timesThrough].Target)
                        {
                            // _incorrectGuesses counts wrong picks for this word only; it is reset
                            // in InitWord. Three wrong picks send the learner to
                            // THIRD_ANSWER_INCORRECT_STATE. A correct pick after that is only
                            // reached after the answer has been revealed there.
                            if (_incorrectGuesses < 3)
                            {
                                StateManager.GoToState(CORRECT_STATE);
                            }
                            else
                            {
                                // The student could have guessed the word after each of its clues and after its third incorrect guess
                                // Since the student got it correct on its third incorrect guess, go to FORCED_CORRECT_STATE
                                StateManager.GoToState(FORCED_CORRECT_STATE);
                            }
                        }
                        else
                        {
                            // Disabling and graying the wrong box stops the learner from picking
                            // the same word again. So each word allows at most three wrong picks
                            // before the answer is revealed.
                            _wordBoxes[_wordPressedIndex.Value].Disable();
                            wordGuess.Gray();
                            // Incremented before the state change, because GoToIncorrectState
                            // reads the new value.
                            _incorrectGuesses++;
                            // This leaves the current state for the clue that matches the number
                            // of misses: 1 goes to the video clue, 2 to the lesson clue, and 3 to
                            // the reveal.
                            GoToIncorrectState();
                        }

                        // Runs after the state change has been requested. The checkmark then stays
                        // disabled until the next box press.
                        _checkmark.Disable();
                    };

                    // Restarts the flashing that PressBegan stopped.
                    _checkmark.PressEnded += (sender, args) =>
                    {
                        _checkmark.StartFlashing();
                    };

                    // Step 1 ends by waiting on the opening jingle.
                    StateManager.WaitFor(
                        AudioManager.Play(_itsTimeToPlay)
                        );
                    break;

                case 2:
                    // Each title word is placed and raised to layer 2 in its own step, while the
                    // matching group line plays.
                    _titleName.Location = new Point(142, 31);
                    _titleName.ZIndex = BackgroundZIndex + 2;

                    StateManager.WaitFor(
                        AudioManager.Play(_groupName)
                        );
                    break;

                case 3:
                    _titleThat.Location = new Point(381, 137);
                    _titleThat.ZIndex = BackgroundZIndex + 2;

                    StateManager.WaitFor(
                        AudioManager.Play(_groupThat)
                        );
                    break;

                case 4:
                    _titleWord.Location = new Point(207, 211);
                    _titleWord.ZIndex = BackgroundZIndex + 2;

                    StateManager.WaitFor(
                        AudioManager.Play(_groupWord)
                        );
                    break;

                case 5:
                    StateManager.WaitFor(
                        Delay(2000)
                        );
                    break;

                case 6:
                    // Loop is turned off after Stop and the sprite is hidden. Finale shows the
                    // spotlights and plays them again.
                    _spotlights.Stop();
                    _spotlights.Loop = false;
                    _spotlights.Visible = false;

                    // The title graphics are disposed and their fields nulled because nothing uses
                    // them after the intro.
                    _titleName.Dispose();
                    _titleThat.Dispose();
                    _titleWord.Dispose();

                    _titleName = null;
                    _titleThat = null;
                    _titleWord = null;

                    // The digits move to their console slots, two layers above the console.
                    for (var i = 0; i < 3; i++)
                    {
                        _scoreDigits[i].Location = _scoreDigitLocations[i];
                        _scoreDigits[i].ZIndex = _console.ZIndex + 2;
                    }
                    break;

                case 7:
                    StateManager.WaitFor(
                        AudioManager.Play(_andHeresYourHost)
                        );
                    break;

                case 8:
                    // Host layers: body at 75, mouth at 76, and eyes and brows at 77.
                    _freddyStill.ZIndex = FreddyZIndex;

                    _freddyTalk.Loop = true;
                    _freddyTalk.ZIndex = _freddyStill.ZIndex + 1;
                    _freddyTalk.Location = FreddyHeadLocation;
                    _freddyTalk.Visible = false;

                    foreach (var eye in _freddyEyes.Values)
                    {
                        eye.ZIndex = _freddyStill.ZIndex + 2;
                        eye.Location = FreddyEyeLocation;
                        eye.Visible = false;
                    }

                    foreach (var brow in _freddyBrows.Values)
                    {
                        brow.ZIndex = _freddyStill.ZIndex + 2;
                        brow.Visible = false;
                    }

                    // The host starts 300 px off screen to the left and accelerates to x 14. The
                    // step waits for the move to finish.
                    _freddyStill.Location = new Point(-300, 267);
                    _freddyStill.Visible = true;

                    StateManager.WaitFor(
                        _freddyStill.AccelerateTo(new Point(14, 267), 1000f)
                        );
                    break;

                case 9:
                    StateManager.WaitFor(
                        AudioManager.Play(_hostIntro1)
                        );
                    break;

                case 10:
                    StateManager.WaitFor(
                        AudioManager.Play(_hostIntro2)
                        );
                    break;

                case 11:
                    // This step waits on two things: the cheers, and the screen dropping from y
                    // -600 to y 0.
                    StateManager.WaitFor(
                        AudioManager.Play(_groupCheers)
                        );

                    // Both checkmark graphics sit one layer above the screen.
                    _checkmarkOff.ZIndex = _checkmark.ZIndex = ScreenZIndex + 1;

                    _screenStill.Location = new Point(181, -600);
                    _screenStill.Visible = true;
                    _screenStill.ZIndex = ScreenZIndex;

                    StateManager.WaitFor(
                        _screenStill.MoveTo(new Point(181, 0), 500f)
                        );

                    // The screen flashes from here until step 12 stops it.
                    _screenStill.StartFlashing();
                    break;

                case 12:
                    _screenStill.StopFlashing();
                    StateManager.GoToState(CLUE1_SETUP_STATE);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /*
         * STATE CLUE1_SETUP
         */
        [State(CLUE1_SETUP_STATE)]
        public void Clue1Setup()
        {
            // Per-word setup. Step 0 loads audio and clears the miss count, step 1 resets the
            // screen, step 2 deals the four words into shuffled slots, step 3 announces 100
            // points, and step 4 enables the boxes.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Hides and disables all clue buttons so that clues from the previous word
                    // can't be replayed.
                    HideClueButtons();

                    // Score screens and their audio are loaded lazily on first use and then reused
                    // for later words. The 50 and 10 screens are checked for null because they may
                    // not exist yet.
                    if (_screen100 == null)
                    {
                        _screen100 = InitializeGraphic("screen_100", _screenStill);
                        _screen100.Visible = false;
                        _for100Points = InitializeAudio("NTW_8_host");
                        _youGot100Points = InitializeAudio("NTW_14_host");
                    }

                    InitWord();

                    // The prompts are reloaded every round, and _clue1 is taken from the current
                    // Target.
                    _whichIsMysteryWord = InitializeAudio("NTW_6_host");
                    if (_timesThrough == 0)
                    {
                        _tryToGetItRight = InitializeAudio("NTW_7_host");
                    }
                    _clue1 = GetAudioClue1();
                    _hearClueAgain = InitializeAudio("NTW_11_host");
                    _chooseTheMysteryWord = InitializeAudio("NTW_28_host");
                    _doYouKnowWordYet = InitializeAudio("NTW_19_host");
                    _haveYouFiguredItOut = InitializeAudio("NTW_20_host");
                    _soWhatsTheMysteryWord = InitializeAudio("NTW_21_host");
                    _checkYourAnswer = InitializeAudio("NTW_29_host");

                    // Preposition data sets have a picture clue in addition to the spoken clue.
                    // The picture box and graphic exist only in that case, and the show/hide calls
                    // are guarded the same way.
                    if (_dynamicDataProvider.IsPrepositionDataSet(DataSet))
                    {
                        _pictureBoxStill = InitializeGraphic("picture_box_still");
                        _clue1Graphic = GetGraphicClue1();
                    }
                    break;

                case 1:
                    // Puts the screen back at its resting place (y 0) before the new words are
                    // shown.
                    _screenStill.Location = new Point(181, 0);
                    _screenStill.StartFlashing();
                    break;

                case 2:
                    StateManager.WaitFor(
                        AudioManager.Play(_whichIsMysteryWord)
                        );

                    // The shuffle decides which slot gets Target and which get the distractors.
                    // GetWordByIndex maps 0 to Target and 1 to 3 to the distractors.
                    _randomOrder.Shuffle(RandomFactory);
                    // Fresh arrays are made each round. CorrectState and ForcedCorrect clear the
                    // previous round's texts before returning here.
                    _words = new IText[4];
                    _wordAudios = new IAudio[4];
                    for (var i = 0; i < 4; i++)
                    {
                        // The audio and the text of each slot are taken from the same shuffled
                        // index, so pressing a box plays its own word.
                        _wordAudios[i] = GetWordAudio(GetWordByIndex(_timesThrough, _randomOrder[i]));

                        // Box i always takes slot i's location and an Index var of i, which the
                        // box handlers read.
                        _wordBoxes[i].Location = WordBoxLocations[i];
                        _wordBoxes[i].ZIndex = WordBoxZIndex;
                        _wordBoxes[i].Vars["Index"] = i;
                        _wordBoxes[i].Visible = true;

                        // The text uses the same shuffled data index as the audio above. For
                        // example, if _randomOrder is 2, 0, 3, 1, then slot 0 shows Distractor2
                        // and slot 1 shows Target.
                        _words[i] = InitializeText(GetWordByIndex(_timesThrough, _randomOrder[i]), _wordBoxes[i]);
                        _words[i].FontSize = WordFontSize;
                        _words[i].Location = Point.Origin;
                        // The text is shrunk to fit 81.2% of the box width, leaving a margin. The
                        // text block is then stretched to the full box size so that centring
                        // works.
                        _words[i].FitTextToWidth(_wordBoxes[i].Width * WordBoxWidthProportion);
                        _words[i].Width = _wordBoxes[i].Width;
                        _words[i].Height = _wordBoxes[i].Height;
                        _words[i].TextAlignment = TextAlignment.Center;
                        _words[i].VerticalContentAlignment = VerticalContentAlignment.Center;
                        _words[i].FontFamily = FontFamily.TandyType;
                        _words[i].ZIndex = WordZIndex;
                        _words[i].Visible = true;
                    }
                    break;

                case 3:
                    _screenStill.StopFlashing();

                    var sequence = InitializeAudioSequence();

                    if (_timesThrough == 0)
                    {
                        sequence.Audios.Add(_tryToGetItRight);
                    }
                    sequence.Audios.Add(_for100Points);

                    // Only the 100 overlay is shown. The 50 and 10 overlays left from an earlier
                    // word are hidden if they exist.
                    _screen100.Visible = true;
                    _screen100.Location = new Point(365, 185);
                    _screen100.ZIndex = ScreenZIndex + 1;

                    if (_screen50 != null)
                        _screen50.Visible = false;
                    if (_screen10 != null)
                        _screen10.Visible = false;

                    StateManager.WaitFor(
                        AudioManager.Play(sequence)
                        );
                    break;

                case 4:
                    // Enables all four boxes again, including any that wrong picks disabled on the
                    // previous word. The grayed texts were already replaced in step 2.
                    for (var i = 0; i < 4; i++)
                    {
                        _wordBoxes[i].Enable();
                    }
                    break;

                case 5:
                    StateManager.GoToState(CLUE1_QUESTION_STATE);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Returns null for any index outside 0 to 3.
        /// </summary>
        protected string GetWordByIndex(int timesThrough, int index)
        {
            // 0 is Target and 1 to 3 are the distractors, all read from the round given by
            // timesThrough.
            switch (index)
            {
                case 0:
                    return _dataSetWords[timesThrough].Target;
                case 1:
                    return _dataSetWords[timesThrough].Distractor1;
                case 2:
                    return _dataSetWords[timesThrough].Distractor2;
                case 3:
                    return _dataSetWords[timesThrough].Distractor3;
            }

            return null;
        }

        /*
         * STATE CLUE1_QUESTION
         */
        [State(CLUE1_QUESTION_STATE)]
        public void Clue1Question()
        {
            // Gives clue 1. For preposition sets the picture slides in first; then the spoken clue
            // plays, the picture leaves, the replay button appears and answers are accepted.
            switch (StateManager.Interaction)
            {
                case 0:
                    if (_dynamicDataProvider.IsPrepositionDataSet(DataSet))
                    {
                        ShowPictureBox();
                    }
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_clue1));
                    break;
                case 2:
                    if (_dynamicDataProvider.IsPrepositionDataSet(DataSet))
                    {
                        HidePictureBox();
                    }
                    break;

                case 3:
                    // Button 1 sits at x 326 on the console; buttons 2 and 3 use 382 and 438.
                    _clueButton1.Location = new Point(326, 47);
                    _clueButton1.ZIndex = ConsoleZIndex + 1;
                    _clueButton1.Visible = true;

                    // These handlers are added every time this interaction runs, which is once per
                    // word, while the button object is shared across words.
                    _clueButton1.PressBegan += (s, e) => _clueButton1.Highlight();
                    _clueButton1.Pressed += (sender, args) =>
                    {
                        StateManager.GoToState(CLUE1_PRESSED_STATE);
                    };
                    _clueButton1.PressEnded += (s, e) => _clueButton1.Unhighlight();
                    _clueButton1.Enable();
                    // The "hear the clue again" hint and the button flashing only happen on the
                    // first word. Later words skip the wait.
                    if (_timesThrough == 0)
                    {
                        // These handlers tie the button's flashing to the hint's playback.
                        _hearClueAgain.Started += (s, e) => _clueButton1.StartFlashing();
                        _hearClueAgain.Stopped += (s, e) => _clueButton1.StopFlashing();
                        StateManager.WaitFor(
                            AudioManager.Play(_hearClueAgain)
                            );
                    }
                    // The last instruction is set to "choose the mystery word" so that it is what
                    // gets repeated later.
                    AudioManager.SetLastInstruction(_chooseTheMysteryWord);
                    break;

                case 4:
                    // Input opens with a value of 15000, which every state that waits for an
                    // answer passes in the same way.
                    EnableUserInput(15000);

                    if (_timesThrough == 0)
                    {
                        AudioManager.Play(_chooseTheMysteryWord);
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /*
         * STATE CLUE1_PRESSED
         */
        [State(CLUE1_PRESSED_STATE)]
        public void Clue1Pressed()
        {
            // Replays clue 1 on request. Current audio is cut off and input is blocked during the
            // replay, then input reopens with a nudge prompt. The state is left through a
            // checkmark answer or another clue-button press.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    // Interrupting first stops any prompt still playing so that it doesn't overlap
                    // the replayed clue.
                    AudioManager.InterruptAllAudio();

                    if (_dynamicDataProvider.IsPrepositionDataSet(DataSet))
                    {
                        ShowPictureBox();
                    }
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_clue1));
                    break;

                case 2:
                    if (_dynamicDataProvider.IsPrepositionDataSet(DataSet))
                    {
                        HidePictureBox();
                    }
                    break;

                case 3:
                    EnableUserInput(15000);
                    AudioManager.Play(_doYouKnowWordYet);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /*
         * STATE CORRECT_CLUE
         */
        [State(CORRECT_STATE)]
        public void CorrectState()
        {
            // Correct-answer steps: award points and prepare graphics, blink the correct box
            // during the cheers, say the word and its sentence, announce the points while the
            // console blinks and the digits update, then clean up and move on to the next word or
            // the finale.
            switch (StateManager.Interaction)
            {
                case 0:
                    _solutionSentence = InitializeAudio(GetCorrectMediaName());
                    _mysteryWordWas = InitializeAudio("NTW_13_host");
                    _solutionSentence = GetAnswer();
                    _solutionWord = GetCorrectWordAudio();

                    // Picks one of the two console blink animations at random.
                    var index = RandomFactory.Next(_consoleBlinkAnimNames.Length);
                    _consoleBlink = InitializeAnimation(_consoleBlinkAnimNames[index]);

                    // Must run while _words still holds this round's texts, because it finds the
                    // correct slot by text.
                    SetupCorrectWordBlink();

                    //Update score before it appears on console so that action is synchronized w/ group cheers.
                    _newScoreDigits = new IGraphic[3];
                    // The score is updated here, before the console shows it, so the new digits
                    // are ready when the cheers play. No misses adds 100, one miss adds 50, and
                    // two or more add 10.
                    switch (_incorrectGuesses)
                    {
                        case 0:
                            RewardManager.AddBoosterBit(BoosterBitColor.Green);
                            _score += 100;
                            break;
                        case 1:
                            RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
                            _score += 50;
                            break;
                        default:
                            RewardManager.AddBoosterBit(BoosterBitColor.White);
                            _score += 10;
                            break;
                    }
                    // The score is shown as three digit graphics: hundreds, tens and ones. For
                    // example, 250 loads score_2, score_5 and score_0. The hundreds image name
                    // grows past one digit once the score reaches 1000.
                    _newScoreDigits[0] = InitializeGraphic("score_" + (_score / 100));
                    _newScoreDigits[1] = InitializeGraphic("score_" + ((_score % 100) / 10));
                    _newScoreDigits[2] = InitializeGraphic("score_" + (_score % 10));
                    break;

                case 1:
                    // The TimeOutManager is stopped before the celebration starts.
                    TimeOutManager.Stop();
                    _correctWordBlink.Play(true);
                    StateManager.WaitFor(
                        AudioManager.Play(_groupCheers)
                        );
                    break;

                case 2:
                    _correctWordBlink.Stop();
                    _correctWordBlink.Visible = false;
                    StateManager.WaitFor(
                        AudioManager.Play(InitializeAudioSequence(_mysteryWordWas, _solutionWord))
                        );
                    break;

                case 3:
                    StateManager.WaitFor(
                        Delay(500)
                        );
                    break;

                case 4:
                    StateManager.WaitFor(
                        AudioManager.Play(_solutionSentence)
                        );
                    break;

                case 5:
                    IAudio youGotXPoints;
                    switch (_incorrectGuesses)
                    {
                        case 0:
                            youGotXPoints = _youGot100Points;
                            break;

                        case 1:
                            youGotXPoints = _youGot50Points;
                            break;

                        default:
                            youGotXPoints = _youGot10Points;
                            break;
                    }
                    StateManager.WaitFor(
                        AudioManager.Play(youGotXPoints)
                        );

                    // Blink and increment console for answer
                    _consoleBlink.Location = new Point(0, 0);
                    _consoleBlink.ZIndex = _console.ZIndex + 1;
                    _consoleBlink.Loop = true;
                    _consoleBlink.Play(true);

                    //Update score
                    for (var i = 0; i < 3; i++)
                    {
                        // Each new digit takes the old digit's location and layer, then the old
                        // graphic is disposed. For example, a 100-point answer that takes the
                        // score from 50 to 150 replaces score_0, score_5, score_0 with score_1,
                        // score_5, score_0.
                        IGraphic temp = _scoreDigits[i];
                        _scoreDigits[i] = _newScoreDigits[i];
                        _scoreDigits[i].Location = temp.Location;
                        _scoreDigits[i].ZIndex = temp.ZIndex;
                        temp.Dispose();
                    }
                    break;

                case 6:
                    _consoleBlink.Stop();
                    _consoleBlink.Dispose();
                    _consoleBlink = null;

                    _correctWordBlink.Visible = false;
                    // The texts are disposed and the slot audios dropped. Clue1Setup rebuilds both
                    // for the next word.
                    for (var i = 0; i < _words.Length; i++)
                    {
                        _words[i].Dispose();
                        _words[i] = null;
                        _wordAudios[i] = null;
                    }

                    // _timesThrough is incremented before the comparison, so after the last word
                    // in the data set the flow goes to the finale. For example, with 5 words the
                    // fifth correct answer makes it 5, and 5 >= 5 is true.
                    if ((++_timesThrough) >= _dataSetWords.Count())
                    {
                        StateManager.GoToState(FINALE_STATE);
                    }
                    else
                    {
                        StateManager.GoToState(CLUE1_SETUP_STATE);
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Finds the slot whose text equals Target, parents the blink animation to that box, hides
        /// the other three words and raises the correct one. It is used by CorrectState and by the
        /// third-miss reveal, and it leaves the animation set up but not playing.
        /// </summary>
        private void SetupCorrectWordBlink()
        {
            //Setup new Text's and WordBox's graphics
            var correctWordBoxIndex = _words.IndexOf(s => s.GetText() == _dataSetWords[_timesThrough].Target);

            // The blink animation is created once and then moved under the correct box in later
            // rounds, so no new animation is made for each word.
            if (_correctWordBlink == null)
            {
                _correctWordBlink = InitializeAnimation("correct_word_blink",
                    _wordBoxes[correctWordBoxIndex]);
            }
            else
            {
                _correctWordBlink.ChangeParentTo(_wordBoxes[correctWordBoxIndex]);
            }

            // Change visibility/ZIndex for correct word box+text
            for (var i = 0; i < _words.Length; i++)
            {
                if (correctWordBoxIndex != i)
                {
                    _words[i].Visible = false;
                }
                else
                {
                    // This lifts the correct word above the blink animation, whose z-index is
                    // ScreenZIndex + 1.
                    _words[i].ZIndex = 999;
                }
            }

            // Looping is turned on so that the animation runs after Play until CorrectState or the
            // 3 s timer stops it.
            _correctWordBlink.Visible = true;
            _correctWordBlink.Loop = true;
            _correctWordBlink.Location = new Point(2, 2);
            _correctWordBlink.ZIndex = ScreenZIndex + 1;
        }

        /*
         * STATE CLUE2
         */
        [State(CLUE2_STATE)]
        public void Clue2()
        {
            // Second clue, reached after the first miss. The group groans and the 50-point line
            // plays, then the screen lifts away and the clue video slides in, plays, slides out
            // and is disposed. The screen returns, replay button 2 appears and answers reopen.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);

                    // The 50 overlay and its lines are created the first time any word gets a
                    // miss.
                    if (_screen50 == null)
                    {
                        _screen50 = InitializeGraphic("screen_50", _screenStill);
                        _screen50.Visible = false;
                        _for50Points = InitializeAudio("NTW_9_host");
                        _youGot50Points = InitializeAudio("NTW_15_host");
                    }
                    // Preposition data sets use the "_cloze_flash" animation; the others use
                    // "_cloze_video".
                    _clue2Video = _dynamicDataProvider.IsPrepositionDataSet(DataSet) ? GetAnimationClue2() : GetVideoClue2();
                    break;

                case 1:
                    StateManager.WaitFor(
                        AudioManager.Play(_groupGroans)
                        );
                    break;

                case 2:
                    StateManager.WaitFor(
                        AudioManager.Play(_for50Points)
                        );

                    _screen50.Visible = true;
                    _screen50.Location = new Point(394, 185);
                    _screen50.ZIndex = ScreenZIndex + 1;

                    // _screen100 needs no null check because Clue1Setup always creates it first.
                    _screen100.Visible = false;
                    if (_screen10 != null)
                    _screen10.Visible = false;

                    // The movie frame waits 800 px to the left, and ShowMovieScreen brings it to x
                    // 130.
                    _movieStill.Location = new Point(-800, 0);
                    _movieStill.ZIndex = ScreenZIndex;

                    // The video is placed 800 px off screen to the left. ShowMovieScreen slides it
                    // right by 800, and HideMovieScreen moves it back.
                    _clue2Video.Resize(483, 271);
                    _clue2Video.Location = new Point(-336, 274);
                    // RegPoint is set to the video's centre, after the resize has fixed its size.
                    _clue2Video.RegPoint = new Point(_clue2Video.Width / 2, _clue2Video.Height / 2);
                    // At layer 55 the video sits above the movie frame, which is at layer 50.
                    _clue2Video.ZIndex = MovieZIndex + 5;
                    _clue2Video.Visible = false;
                    break;

                case 3:
                    // HideScreen lifts the screen 600 px, and step 7's ShowScreen brings it back.
                    HideScreen();
                    break;

                case 4:
                    ShowMovieScreen();
                    break;

                case 5:
                    StateManager.WaitFor(
                        _clue2Video.Play()
                        );
                    break;

                case 6:
                    HideMovieScreen();
                    break;

                case 7:
                    DeleteVideo();
                    ShowScreen();
                    break;

                case 8:
                    EnableUserInput(15000);
                    AudioManager.Play(_chooseTheMysteryWord);

                    // Handlers are added to button 2 every time this step runs, which is once for
                    // each word that reaches the second clue.
                    _clueButton2.Visible = true;
                    _clueButton2.Location = new Point(382, 47);
                    _clueButton2.ZIndex = ConsoleZIndex + 1;

                    _clueButton2.PressBegan += (s, e) => _clueButton2.Highlight();
                    _clueButton2.Pressed += (sender, args) =>
                    {
                        StateManager.GoToState(CLUE2_PRESSED_STATE);
                    };
                    _clueButton2.PressEnded += (s, e) => _clueButton2.Unhighlight();

                    _clueButton2.Enable();
                break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /*
         * STATE CLUE2_PRESSED
         */
        [State(CLUE2_PRESSED_STATE)]
        public void Clue2Pressed()
        {
            // Replays clue 2. It follows the same show-play-hide-dispose path as Clue2 steps 2 to
            // 7, without the groan and points line, and ends with a prompt instead of the button
            // setup.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    AudioManager.InterruptAllAudio();
                    // The clue video is disposed by DeleteVideo after each showing, so it is
                    // loaded again before a replay.
                    _clue2Video = _dynamicDataProvider.IsPrepositionDataSet(DataSet) ? GetAnimationClue2() : GetVideoClue2();
                    HideScreen();
                    break;

                case 1:
                    // The reloaded video starts at x -336 again, so the 800 px slide lands it at x
                    // 464 as on the first showing.
                    _clue2Video.Resize(483, 271);
                    _clue2Video.Location = new Point(-336, 274);
                    _clue2Video.RegPoint = new Point(_clue2Video.Width / 2, _clue2Video.Height / 2);
                    _clue2Video.ZIndex = MovieZIndex + 5;
                    break;

                case 2:
                    ShowMovieScreen();
                    break;

                case 3:
                    StateManager.WaitFor(
                        _clue2Video.Play()
                        );
                    break;

                case 4:
                    HideMovieScreen();
                    break;

                case 5:
                    DeleteVideo();
                    ShowScreen();
                    break;

                case 6:
                    EnableUserInput(15000);
                    AudioManager.Play(_haveYouFiguredItOut);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /*
         * STATE CLUE3_SETUP_STATE
         */
        [State(CLUE3_SETUP_STATE)]
        public void Clue3Setup()
        {
            // Third clue, reached after the second miss. It loads the 10-point overlay and the
            // lesson-audio clue, plays the groans and the 10-point line, then swaps the overlays.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);

                    if (_screen10 == null)
                    {
                        _for10Points = InitializeAudio("NTW_10_host");
                        _youGot10Points = InitializeAudio("NTW_16_host");
                        _screen10 = InitializeGraphic("screen_10", _screenStill);
                        _screen10.Visible = false;
                    }

                    // Clue 3 is the lesson audio named after Target, loaded again for each word
                    // that needs it.
                    _clue3 = GetAudioClue3();
                    break;

                case 1:
                    StateManager.WaitFor(
                        AudioManager.Play(_groupGroans)
                        );
                    break;

                case 2:
                    StateManager.WaitFor(
                        AudioManager.Play(_for10Points)
                        );

                    _screen10.Visible = true;
                    _screen10.ZIndex = ScreenZIndex + 1;
                    _screen10.Location = new Point(430, 185);

                    // _screen50 is set at this point because a second miss always passes through
                    // Clue2 first, and Clue2 creates it.
                    _screen50.Visible = false;
                    _screen100.Visible = false;
                    break;

                case 3:
                    StateManager.GoToState(CLUE3_QUESTION_STATE);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /*
         * STATE CLUE3_QUESTION
         */
        [State(CLUE3_QUESTION_STATE)]
        public void Clue3Question()
        {
            // Gives clue 3 the same way Clue1Question gives clue 1, with the picture for
            // preposition sets, then shows button 3 and reopens input.
            switch (StateManager.Interaction)
            {
                case 0:
                    if (_dynamicDataProvider.IsPrepositionDataSet(DataSet))
                    {
                        ShowPictureBox();
                    }
                    break;

                case 1:
                    StateManager.WaitFor(
                        AudioManager.Play(_clue3)
                        );
                    break;

                case 2:
                    if (_dynamicDataProvider.IsPrepositionDataSet(DataSet))
                    {
                        HidePictureBox();
                    }
                    break;

                case 3:
                    EnableUserInput(15000);

                    _clueButton3.Visible = true;
                    _clueButton3.Location = new Point(438, 47);
                    _clueButton3.ZIndex = ConsoleZIndex + 1;

                    // Like button 2, button 3 gets its handlers added each time a word reaches the
                    // third clue.
                    _clueButton3.PressBegan += (s, e) => _clueButton3.Highlight();
                    _clueButton3.Pressed += (sender, args) =>
                    {
                        StateManager.GoToState(CLUE3_PRESSED_STATE);
                    };
                    _clueButton3.PressEnded += (s, e) => _clueButton3.Unhighlight();

                    _clueButton3.Enable();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /*
         * STATE CLUE3_PRESSED
         */
        [State(CLUE3_PRESSED_STATE)]
        public void Clue3Pressed()
        {
            // Replays clue 3, again with the picture for preposition sets, and ends by reopening
            // input and waiting on the closing prompt.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    AudioManager.InterruptAllAudio();

                    if (_dynamicDataProvider.IsPrepositionDataSet(DataSet))
                    {
                        ShowPictureBox();
                    }
                    break;

                case 1:
                    StateManager.WaitFor(
                        AudioManager.Play(_clue3)
                        );
                    break;

                case 2:
                    if (_dynamicDataProvider.IsPrepositionDataSet(DataSet))
                    {
                        HidePictureBox();
                    }
                    break;

                case 3:
                    EnableUserInput(15000);
                    StateManager.WaitFor(
                        AudioManager.Play(_soWhatsTheMysteryWord)
                        );
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /*
         * STATE THIRD_ANSWER_INCORRECT_STATE
         */
        [State(THIRD_ANSWER_INCORRECT_STATE)]
        public void ThirdIncorrect()
        {
            // Runs after three misses: a white booster bit, the reveal lines, the clue buttons
            // grayed and the correct box blinking. Each wrong pick disabled its own box, so only
            // the correct box can still be chosen. The learner's next confirm therefore arrives
            // with _incorrectGuesses at 3 and goes to FORCED_CORRECT_STATE.
            switch (StateManager.Interaction)
            {
                case 0:
                    RewardManager.AddBoosterBit(BoosterBitColor.White);
                    DisableUserInput(true);

                    _sorryWordWas = InitializeAudio("NTW_17_host");
                    _solutionWord = GetCorrectWordAudio();
                    _clickHere = InitializeAudio("NTW_18_host");
                    break;

                case 1:
                    // The groans, the sorry line and the word play as one sequence.
                    StateManager.WaitFor(
                        AudioManager.Play(new AudioSequence(_groupGroans, _sorryWordWas, _solutionWord))
                        );
                    break;

                case 2:
                    // Input opens before the blink starts so that the learner can pick the
                    // revealed word.
                    EnableUserInput(15000);
                    AudioManager.Play(_clickHere);
                    DisableAndGrayClueButtons();

                    SetupCorrectWordBlink();
                    break;

                case 3:
                    _correctWordBlink.Play(true);
                    // After 3 s the blink stops. The timer is kept in a field so that Dispose can
                    // release it if the activity ends first.
                    _clickHereTimer = InitializeActivityTimer(3000, ClickHereTimerComplete);
                    _clickHereTimer.Start();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Stops and hides the blink when the 3 s timer ends. The word stays shown and enabled for
        /// the learner to choose.
        /// </summary>
        private void ClickHereTimerComplete(object sender, ActivityTimerEventArgs e)
        {
            _correctWordBlink.Stop();
            _correctWordBlink.Visible = false;
        }

        /*
         * STATE FORCED_CORRECT
         */
        [State(FORCED_CORRECT_STATE)]
        public void ForcedCorrect()
        {
            // Finishes a revealed word without points. The sentence plays, highlights clear, the
            // words are dropped and the round advances as in CorrectState, and the clue buttons
            // are restored for the next word.
            switch (StateManager.Interaction)
            {
                case 0:
                    _solutionSentence = GetAnswer();
                    break;

                case 1:
                    StateManager.WaitFor(
                        AudioManager.Play(_solutionSentence)
                        );

                    foreach (var wordBox in _wordBoxes)
                    {
                        wordBox.Unhighlight();
                    }
                    break;

                case 2:
                    // Cleanup animation
                    for (var i = 0; i < 4; i++)
                    {
                        // The texts are hidden and their references dropped; Clue1Setup makes new
                        // ones.
                        _words[i].Visible = false;
                        _words[i] = null;
                    }

                    // The same end-of-round test as in CorrectState, but it uses ==. _timesThrough
                    // is incremented here before the state changes.
                    if ((++_timesThrough) == _dataSetWords.Count())
                    {
                        StateManager.GoToState(FINALE_STATE);
                    }
                    else
                    {
                        StateManager.GoToState(CLUE1_SETUP_STATE);
                    }

                    // The clue buttons are ungrayed here because the third-miss path grays them.
                    // This undoes that gray before the next word.
                    _clueButton1.Ungray();
                    _clueButton2.Ungray();
                    _clueButton3.Ungray();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }


        /*
         * STATE FINALE
         */
        [State(FINALE_STATE)]
        public void Finale()
        {
            // End of session: load the rate box and arrows and compute the rank, slide the rate
            // box in, cycle the arrows during the score line, play the rank, and set the rate box
            // to the rank's frame with its arrow flashing. The data is then saved, the nav bar
            // shown and the lets-go prompt played.
            switch (StateManager.Interaction)
            {
                case 0:
                    _rateBoxBlink = InitializeAnimation("ratebox_blink");
                    _arrows = new List<IGraphic>();
                    for (var i = 0; i < 5; i++)
                    {
                        _arrows.Add(InitializeGraphic("arrow_" + (i + 1)));
                    }
                    _heresYourScore = InitializeAudio("NTW_22_host");
                    _youreRank = InitializeAudio("NTW_23a_host");

                    // CalculateRank runs once per session. It also updates _consecutivePerfects,
                    // which step 8 saves.
                    _newRank = CalculateRank();
                    break;

                case 1:
                    DisableUserInput(true);
                    HideScreen();
                    HideClueButtons();

                    // The rate box waits off screen at x 1000 and slides to x 0 in step 2.
                    _rateBoxBlink.Location = new Point(1000, 0);
                    _rateBoxBlink.Loop = true;
                    _rateBoxBlink.ZIndex = ConsoleZIndex;

                    for (var i = 0; i < 5; i++)
                    {
                        _arrows[i].Location = RankArrowLocations[i];
                        _arrows[i].ZIndex = ConsoleZIndex + 3;
                        _arrows[i].Visible = false;
                    }
                    break;

                case 2:
                    StateManager.WaitFor(
                        _rateBoxBlink.MoveTo(new Point(0, 0), 500f)
                        );
                    break;

                case 3:
                    _rateBoxBlink.Play(true);
                    // ShowRandomArrow runs on every registered tick until it is unregistered in
                    // interaction 6. It makes the arrows cycle while the score line plays.
                    StateManager.RegisterAction(ShowRandomArrow);
                    break;

                case 4:
                    StateManager.WaitFor(
                        Delay(1000)
                        );
                    break;

                case 5:
                    StateManager.WaitFor(
                        AudioManager.Play(_heresYourScore)
                        );
                    _rateBoxBlink.Stop();
                    break;

                case 6:
                    StateManager.UnRegisterAction(ShowRandomArrow);

                    foreach (var arrow in _arrows)
                    {
                        arrow.Visible = false;
                    }

                    StateManager.WaitFor(
                        AudioManager.Play(_youreRank)
                        );

                    // _newRank is 1-based, so rank 1 selects "NTW_rank_1_host" at index 0.
                    _rankAudio = InitializeAudio(_rankAudioNames[_newRank - 1]);
                    break;

                case 7:
                    StateManager.WaitFor(
                        AudioManager.Play(_rankAudio)
                    );

                    // This maps rank to a frame of the rate box animation. Ranks 1 to 4 use frames
                    // 2 to 5, and rank 5 uses frame 6. The cases for 6 and the default cover
                    // values that the clamp in CalculateRank would not normally produce.
                    switch (_newRank)
                    {
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                            _frame = _newRank + 1;
                            break;

                        case 5:
                        case 6:
                            _frame = 6;
                            break;

                        default:
                            _frame = 2;
                            break;
                    }

                    // The rank's arrow flashes and stays visible. ShowRandomArrow was unregistered
                    // in step 6, so it no longer hides this arrow.
                    _arrows[_newRank - 1].StartFlashing();
                    _arrows[_newRank - 1].Visible = true;

                    LoggingManager.DebugFormat("New rank: {0} Seek to frame: {1}", _newRank, _frame);

                    // For example, rank 3 seeks to frame 4 and holds there.
                    _rateBoxBlink.Seek(_frame);
                    _rateBoxBlink.Pause();
                    break;

                case 8:
                    _arrows[_newRank - 1].StopFlashing();

                    _spotlights.Visible = true;
                    StateManager.WaitFor(
                        _spotlights.Play(true)
                        );

                    // The rank and the perfect streak are saved so that the next session can
                    // continue the streak.
                    SetSavedData(new Dictionary<string, string>
                    {
                        {LAST_RANK_TAG, ""+_newRank},
                        {CONSECUTIVE_PERFECTS_TAG, ""+_consecutivePerfects}
                    });

                    _letsGo = InitializeAudio("letsgo");
                    break;

                case 9:
                    EnableUserInput(15000);

                    // The Check button is set off and the nav bar is shown. The lets-go line in
                    // step 10 then flashes Check through AudioManager_AudioStarted.
                    NavBar.EnableButton(NavBarButton.Check, false);
                    NavBar.LegacyShow(false);
                    break;

                case 10:
                    AudioManager.PlayInstruction(_letsGo);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Runs on each StateManager tick while it is registered in Finale steps 3 to 6. For
        /// example, with the counter starting at 0, ticks 20, 40 and 60 each show a new arrow and
        /// hide the rest.
        /// </summary>
        private void ShowRandomArrow()
        {
            _arrowFrameCount++;
            // The arrow changes only on every 20th tick. This slows the cycling compared with the
            // tick rate.
            if (_arrowFrameCount % 20 == 0)
            {
                int arrow;
                // This draws again until it finds an arrow that is not visible, so the same arrow
                // never shows twice in a row. It needs at least two arrows, or the loop never ends
                // once the only arrow is visible.
                do
                {
                    arrow = RandomFactory.Next(_arrows.Count);
                } while (_arrows[arrow].Visible);

                foreach (var guy in _arrows)
                {
                    guy.Visible = false;
                }
                _arrows[arrow].Visible = true;
            }
        }

        /// <summary>
        /// Rank is 1 plus the number of whole quarters of the maximum score reached. Example: 3
        /// words give a maximum of 300; a score of 160 gives a ratio of 0.533, floor(0.533 / 0.25)
        /// = 2, so the rank is 3. A perfect score gives a ratio of 1.0, so the rank is 5.
        /// </summary>
        private int CalculateRank()
        {
            // This gets the giddy value between 1 and 5 (inclusive)
            // Each rank is 25% of the total amount of points
            var scoreRatio = _score / (double) (_dataSetWords.Count() * 100);
            // A ratio below 0.25 gives rank 1 and a ratio of exactly 1.0 gives rank 5. Any score
            // between these gives a rank from 1 to 4.
            var rank = ((int) Math.Floor(scoreRatio / 0.25)) + 1;

            // Increment _consecutivePerfects if it is still perfect score
            if (rank == 5)
            {
                _consecutivePerfects++;
            }
            else
            {
                // Any rank below 5 breaks the streak and resets it to 0.
                _consecutivePerfects = 0;
            }

            // If there are 10 or more consecutive perfect scores then up the rank
            if (_consecutivePerfects >= 10)
            {
                // For example, with 9 saved, a perfect session raises the streak to 10, and rank
                // becomes 6 before the clamp below.
                rank++;
            }

            // The result is used as a 1-based index into _rankAudioNames and _arrows. The upper
            // bound must stay no higher than the shorter of the two arrays, or Finale would index
            // past its end.
            var maxRank = Math.Max(_rankAudioNames.Length, _arrows.Count);
            // The clamp bounds come from the array lengths; with five rank names and five arrows
            // the upper bound is 5.
            return rank.Clamp(0, maxRank);
        }

        /// <summary>
        /// Slides the picture box in from x -400 with a bounce, then reparents the clue graphic to
        /// it and bounces it to (70, 50). Both positions are set from scratch on each call, so
        /// every replay starts from the same place.
        /// </summary>
        private void ShowPictureBox()
        {
            _pictureBoxStill.Location = new Point(-400, 0);
            _pictureBoxStill.ZIndex = FreddyZIndex;
            StateManager.WaitFor(
                _pictureBoxStill.BounceTo(new Point(0, 0), 500f)
                );

            // Reparenting on every call brings the graphic back after HidePictureBox has moved it
            // away.
            _clue1Graphic.ChangeParentTo(_pictureBoxStill);
            _clue1Graphic.Location = new Point(70, 50);
            _clue1Graphic.ZIndex = _pictureBoxStill.ZIndex + 1;

            StateManager.WaitFor(
                _clue1Graphic.BounceTo(new Point(70, 50), 500f)
                );
        }

        /// <summary>
        /// Slides the box and the clue graphic off to the left. The next ShowPictureBox resets both
        /// of them.
        /// </summary>
        private void HidePictureBox()
        {
            StateManager.WaitFor(_pictureBoxStill.MoveTo(new Point(-400, 0), 250f));
            StateManager.WaitFor(_clue1Graphic.MoveTo(new Point(-330, 50), 250f));
        }

        /// <summary>
        /// This moves the screen down by 600 and undoes HideScreen. Calls must stay paired, or the
        /// screen drifts 600 px each time.
        /// </summary>
        private void ShowScreen()
        {
            StateManager.WaitFor(
                _screenStill.MoveTo(new Point(_screenStill.X, _screenStill.Y + 600), 250f)
                );
        }

        /// <summary>
        /// Lifts the screen 600 px. Clue2 and Clue2Pressed undo it with ShowScreen. Finale calls it
        /// unpaired, and the next Clue1Setup would set y back to 0.
        /// </summary>
        private void HideScreen()
        {
            StateManager.WaitFor(
                _screenStill.MoveTo(new Point(_screenStill.X, _screenStill.Y - 600), 250f)
                );
        }

        /// <summary>
        /// Moves the video 800 px right of its start (x -336 to x 464), then bounces the movie
        /// frame to x 130. Each move is waited on in turn.
        /// </summary>
        private void ShowMovieScreen()
        {
            _clue2Video.Visible = true;
            var point = new Point(_clue2Video.X + 800, _clue2Video.Y);

            StateManager.WaitFor(
                _clue2Video.BounceTo(point, 500f)
                );

            StateManager.WaitFor(
                _movieStill.BounceTo(new Point(130, 0), 500f)
                );
        }

        /// <summary>
        /// Reverses ShowMovieScreen: the video goes 800 px back left, and the frame returns to x
        /// -800.
        /// </summary>
        private void HideMovieScreen()
        {
            var point = new Point(_clue2Video.X - 800, _clue2Video.Y);

            StateManager.WaitFor(
                _clue2Video.MoveTo(point, 250f)
                );

            StateManager.WaitFor(
                _movieStill.MoveTo(new Point(-800, 0), 250f)
                );
        }

        /// <summary>
        /// Leaves _clue2Video null, so Clue2 and Clue2Pressed load a new one before using it.
        /// </summary>
        private void DeleteVideo()
        {
            _clue2Video.Visible = false;
            _clue2Video.Stop();
            _clue2Video.Dispose();
            _clue2Video = null;
        }

        /// <summary>
        /// Other counts change nothing. With four boxes and each wrong box disabled after its pick,
        /// the count can't pass 3 for one word.
        /// </summary>
        private void GoToIncorrectState()
        {
            switch (_incorrectGuesses)
            {
                case 1:
                    StateManager.GoToState(CLUE2_STATE);
                    break;

                case 2:
                    StateManager.GoToState(CLUE3_SETUP_STATE);
                    break;

                case 3:
                    StateManager.GoToState(THIRD_ANSWER_INCORRECT_STATE);
                    break;
            }
        }

        /// <summary>
        /// Used at each word's setup and at the finale. It hides and disables the buttons; the
        /// graying from the third-miss path is undone separately in ForcedCorrect.
        /// </summary>
        private void HideClueButtons()
        {
            _clueButton1.Visible = false;
            _clueButton1.Disable();
            _clueButton2.Visible = false;
            _clueButton2.Disable();
            _clueButton3.Visible = false;
            _clueButton3.Disable();
        }

        /// <summary>
        /// Called on the third miss so that no clue can be replayed while the answer is shown.
        /// </summary>
        private void DisableAndGrayClueButtons()
        {
            _clueButton1.Disable();
            _clueButton1.Gray();
            _clueButton2.Disable();
            _clueButton2.Gray();
            _clueButton3.Disable();
            _clueButton3.Gray();
        }

        /// <summary>
        /// Picks one eye and one brow pose at random each time a host line starts. Each dictionary
        /// key needs a loaded graphic.
        /// </summary>
        private void ShowRandomFacialExpressions()
        {
            // Choose a random eye expression
            var eyeChance = _generator.Next(Enum.GetNames(typeof(EyePosition)).Length);
            // For example, a draw of 1 gives Blink. The Neutral default covers any value that has
            // no case.
            var eyeExpression = EyePosition.Neutral;
            switch (eyeChance)
            {
                case 0:
                    eyeExpression = EyePosition.Neutral;
                    break;
                case 1:
                    eyeExpression = EyePosition.Blink;
                    break;
            }

            // All poses are hidden before the new pair is shown, so only one eye graphic and one
            // brow graphic are visible at a time.
            HideAllFacialExpressions();

            // Choose a random brow position
            var browChance = _generator.Next(Enum.GetNames(typeof(BrowPosition)).Length);
            var browPosition = BrowPosition.Neutral;
            switch (browChance)
            {
                case 0:
                    browPosition = BrowPosition.Left;
                    break;
                case 1:
                    browPosition = BrowPosition.Neutral;
                    break;
                case 2:
                    browPosition = BrowPosition.Right;
                    break;
            }

            // Show Freddy's random expression
            _freddyEyes[eyeExpression].Visible = true;
            _freddyBrows[browPosition].Visible = true;
        }

        /// <summary>
        /// Restores the resting face when a host line stops.
        /// </summary>
        private void NormalFacialExpressions()
        {
            HideAllFacialExpressions();
            _freddyEyes[EyePosition.Neutral].Visible = true;
            _freddyBrows[BrowPosition.Neutral].Visible = true;
        }

        private void HideAllFacialExpressions()
        {
            foreach (var eye in _freddyEyes.Values)
            {
                eye.Visible = false;
            }

            foreach (var brow in _freddyBrows.Values)
            {
                brow.Visible = false;
            }
        }

        #region Overrides

        /// <summary>
        /// Starts the host animations for host lines, and for the clue point lines also swaps the
        /// still body for the card animation. The lets-go line flashes the nav bar's Check button.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            if (IsFreddyAudio(e.Audio.AudioName))
            {
                ShowRandomFacialExpressions();
                _freddyTalk.Visible = true;
                _freddyTalk.Play(true);

                if (IsClueAudio(e.Audio.AudioName))
                {
                    _freddyStill.Visible = false;
                    _freddyCards.Visible = true;
                    _freddyCards.Location = new Point(0, 0);
                    _freddyCards.ZIndex = FreddyZIndex;
                    _freddyCards.Play(true);
                }
            }

            switch (e.Audio.AudioName)
            {
                case "letsgo":
                    NavBar.StartFlashing(NavBarButton.Check);
                    break;
            }
        }

        /// <summary>
        /// Mirrors AudioManager_AudioStarted: the face returns to neutral and the mouth stops and
        /// hides. After a clue point line, the still body replaces the cards, and the lets-go line
        /// stops the Check flash.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (IsFreddyAudio(e.Audio.AudioName))
            {
                NormalFacialExpressions();
                _freddyTalk.Stop();
                _freddyTalk.Visible = false;

                if (IsClueAudio(e.Audio.AudioName))
                {
                    _freddyCards.Stop();
                    _freddyCards.Visible = false;
                    _freddyStill.Visible = true;
                }
            }

            switch (e.Audio.AudioName)
            {
                case "letsgo":
                    NavBar.StopFlashing(NavBarButton.Check);
                    break;
            }
        }

        /// <summary>
        /// Host voice lines follow the pattern "NTW_..._host". Only these animate the host's mouth
        /// and face.
        /// </summary>
        private bool IsFreddyAudio(string name)
        {
            // For example, "NTW_rank_3_host" matches and animates the face, while "NTW_1_mel" and
            // "letsgo" do not.
            return name.StartsWith("NTW_") && name.EndsWith("_host");
        }

        /// <summary>
        /// The point-value lines for clues 1 to 3 also show the host holding cards.
        /// </summary>
        private bool IsClueAudio(string name)
        {
            // The array is rebuilt on every call. It holds the three "for N points" lines loaded
            // in Clue1Setup, Clue2 and Clue3Setup.
            var clueAudios = new[]
            {
                "NTW_8_host", //Clue 1
                "NTW_9_host", //Clue 2
                "NTW_10_host" //Clue 3
            };
            return clueAudios.Contains(name);
        }

        /// <summary>
        /// The timer is released before base disposal. It exists only if some word reached the
        /// third-miss reveal.
        /// </summary>
        public override void Dispose()
        {
            if (_clickHereTimer != null)
            {
                _clickHereTimer.Dispose();
            }
            base.Dispose();
        }
        #endregion

        #region Dynamic Data
        /// <summary>
        /// Media names come from Target with every character other than ASCII letters and digits
        /// removed. For example, "next to" becomes "nextto_cloze".
        /// </summary>
        private string GetMediaName()
        {
            return string.Format("{0}_cloze", RemoveSpaces(_dataSetWords[_timesThrough].Target));
        }

        /// <summary>
        /// For example, a Target of "next to" gives "nextto_cloze_b". This name is used for the
        /// answer sentence and, with "_l1" added, for the preposition lesson clue.
        /// </summary>
        private string GetCorrectMediaName()
        {
            return string.Format("{0}_cloze_b", RemoveSpaces(_dataSetWords[_timesThrough].Target));
        }

        /// <summary>
        /// Clue 1 audio is named by GetMediaName, for example "nextto_cloze".
        /// </summary>
        private IAudio GetAudioClue1()
        {
            return InitializeAudio(GetMediaName());
        }

        /// <summary>
        /// The picture clue for preposition sets, for example "nextto_cloze_graphic".
        /// </summary>
        private IGraphic GetGraphicClue1()
        {
            return InitializeGraphic(GetMediaName() + "_graphic");
        }

        /// <summary>
        /// The clue 2 animation for preposition sets, for example "nextto_cloze_flash".
        /// </summary>
        private IVideo GetAnimationClue2()
        {
            return InitializeVideo(string.Format("{0}_cloze_flash",
                RemoveSpaces(_dataSetWords[_timesThrough].Target)));
        }

        /// <summary>
        /// The clue 2 video for other sets, for example "nextto_cloze_video".
        /// </summary>
        private IVideo GetVideoClue2()
        {
            return InitializeVideo(String.Format("{0}_cloze_video", RemoveSpaces(_dataSetWords[_timesThrough].Target)));
        }

        private IAudio GetAudioClue3()
        {
            // Both branches name the lesson audio after Target. Preposition sets add "_cloze_b"
            // before "_l1".
            return _dynamicDataProvider.IsPrepositionDataSet(DataSet)
                ? InitializeAudio(GetCorrectMediaName() + "_l1", AudioType.LESSON)
                : InitializeAudio(string.Format("{0}_l1", RemoveSpaces(_dataSetWords[_timesThrough].Target)), AudioType.LESSON);
        }

        /// <summary>
        /// Uses the same name as the audio CorrectState step 0 loads first, since both come from
        /// GetCorrectMediaName.
        /// </summary>
        private IAudio GetAnswer()
        {
            return InitializeAudio(GetCorrectMediaName());
        }

        /// <summary>
        /// The target word's own audio, named by the stripped Target, for example "nextto".
        /// </summary>
        private IAudio GetCorrectWordAudio()
        {
            return InitializeAudio(RemoveSpaces(_dataSetWords[_timesThrough].Target));
        }

        /// <summary>
        /// Every displayed word, target or distractor, has audio named by its stripped text.
        /// </summary>
        private IAudio GetWordAudio(string word)
        {
            return InitializeAudio(RemoveSpaces(word));
        }

        /// <summary>
        /// Removes every character other than ASCII letters and digits, not only spaces. For
        /// example, "can't" gives "cant", and "next to" gives "nextto".
        /// </summary>
        private string RemoveSpaces(string word)
        {
            var rgx = new Regex("[^a-zA-Z0-9]");
            return rgx.Replace(word, "");
        }
        #endregion

    }
}
