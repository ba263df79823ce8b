/*
 * Runs a vocabulary activity over the rows of one data set. For each row it introduces a word,
 * shows its definition, plays a four-tile matching game, and runs a task where the word is dragged
 * into the right one of two sentences; it then celebrates and moves to the next row. Every step is
 * a State method that switches on StateManager.Interaction and runs one scripted step per call,
 * holding with WaitFor and idling with RepeatInteraction once its script ends. Title-button, tile,
 * sentence and translation handlers move between states with GoToState, and detour states return
 * through the shared _returnState and _returnInteraction. All states read the current row through
 * _wordNum, which only MoreWords advances before re-entering IntroVideo at interaction 3 or, once
 * every row is done, going to GameOver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.WordATron
{
    /// <summary>
    /// The class keeps all flow data in fields, because each State method returns after a single
    /// interaction and the next call must find the values an earlier step left there.
    /// </summary>
    [ActivityVisibility(ReleaseLevel.Release, ReleaseVisibility.Everywhere)]
    [ProductFeature(Product.Connect)]
    public class WordATron : Activity
    {
        /// <summary>
        /// State numbers used by the State attributes and GoToState; they are not contiguous, so a
        /// new state needs a value that does not collide with these.
        /// </summary>
        protected const int IntroVideoStateIndex = 1;
        protected const int DefineWordOrPhraseStateIndex = 2;
        protected const int DefinitionTranslationStateIndex = 3;
        protected const int PutWordInSentenceStateIndex = 4;
        protected const int PutWordInSentenceCorrectStateIndex = 6;
        protected const int PutWordInSentenceIncorrectStateIndex = 7;
        protected const int MatchingGameSetupStateIndex = 8;
        /// <summary>
        /// MatchingGame is reached from setup for a fresh board, and straight from the matching
        /// title when a started board is resumed, so its first steps must work in both cases.
        /// </summary>
        protected const int MatchingGameStateIndex = 9;
        protected const int MatchingGameFirstIncorrectStateIndex = 10;
        protected const int MatchingGameSecondIncorrectStateIndex = 11;
        protected const int MatchingGameFirstCorrectStateIndex = 12;
        protected const int MatchingGameDoneStateIndex = 13;
        protected const int MatchingGameShowoffStateIndex = 14;
        protected const int MoreWordsStateIndex = 16;
        protected const int GameOverStateIndex = 17;
        /// <summary>
        /// Both showoff states and both translation states are detours entered from title or
        /// translation buttons, not steps of the main per-word script.
        /// </summary>
        protected const int DefinitionShowoffStateIndex = 18;
        protected const int WordTranslationStateIndex = 19;

        /// <summary>
        /// Jump target inside IntroVideo, set far above the scripted steps so it can be reached
        /// with GoToInteraction and resumed after a translation detour.
        /// </summary>
        private const int IntroClickHereInteraction = 100;

        /// <summary>
        /// Draw-order values grouped by layer: content boxes and sentence text share 10, tiles 11,
        /// the door animations 15, with the background, title buttons and target word at higher
        /// numbers. A new sprite should take the value of the layer it belongs with. A dragged tile
        /// gets TargetWordZIndex + 1, the largest value the class uses.
        /// </summary>
        private const int BoxZIndex = 10;
        private const int TileZIndex = 11;
        private const int SentenceZIndex = 10;
        private const int DefinitionIconZIndex = 10;
        private const int DoorAnimationZIndex = 15;

        private const int BackgroundZindex = 20;
        private const int ButtonZIndex = 30;
        private const int ButtonOnZIndex = 40;
        private const int TargetWordHiZIndex = 50;
        private const int TargetWordZIndex = 60;

        /// <summary>
        /// Size of the target word while it rests in its title slot. A drag switches it to the
        /// sentence font size, and the drop handler puts this value back.
        /// </summary>
        private const int TargetWordFontSize = 47;

        /// <summary>
        /// Subtracted from a tile's size to size a text item inside it; the width loses a further
        /// 20, and the item sits at x 10. For a tile 200 wide and 140 high, the text is 200 - 7 -
        /// 20 = 173 wide and 140 - 9 = 131 high.
        /// </summary>
        private const int MatchingTileWidthOffset = 7;
        private const int MatchingTileHeightOffset = 9;

        /// <summary>
        /// Horizontal inset applied on both sides of the definition and sentence text. With 45 the
        /// text is 90 narrower than its highlight box.
        /// </summary>
        protected virtual int SentenceOffset { get { return 45; } }

        /// <summary>
        /// The open and close door animations share nearly the same spot. The door helpers make one
        /// of them visible and hide the other, so only one shows at a time.
        /// </summary>
        private readonly Point DoorOpenAnimLocation = new Point(6, 218);
        private readonly Point DoorCloseAnimLocation = new Point(6, 219);

        private readonly Point WordHighlightLocation = new Point(63, 27);
        /// <summary>
        /// The plain definition box, the icon definition box and the sentence box all sit at this
        /// point and take turns being visible; the matching box uses its own point.
        /// </summary>
        private readonly Point BoxLocation = new Point(17, 230);
        /// <summary>
        /// Also the anchor of the plain-layout definition text and of the reward animation in
        /// MoreWords, which is centered across the width of the definition highlight from here.
        /// </summary>
        private readonly Point BoxHighlightLocation = new Point(53, 260);
        private readonly Point MatchingBoxLocation = new Point(18, 225);

        /// <summary>
        /// In the icon layout, the definition text goes in the right-hand highlight and the picture
        /// is centered in the left one.
        /// </summary>
        private readonly Point IconBox_DefHighlightLocation = new Point(257, 260);
        private readonly Point IconBox_IconHighlightLocation = new Point(53, 260);

        /// <summary>
        /// The two sentence slots share an x and differ by 141 in y; slot 0 is the upper one. Cloze
        /// texts are placed at these points plus SentenceOffset.
        /// </summary>
        private readonly Point SentenceBox1HighlightLocation = new Point(53, 260);
        private readonly Point SentenceBox2HighlightLocation = new Point(53, 401);
        /// <summary>
        /// The same point as WordHighlightLocation, and the word text is sized to the highlight, so
        /// the word sits inside its highlight frame.
        /// </summary>
        private readonly Point TargetWordLocation = new Point(63, 27);

        /// <summary>
        /// Four starting slots in two columns of two. SetupNextMatchingTiles shuffles them for each
        /// word, so the correct items land in random slots.
        /// </summary>
        private readonly Point MatchingTileLocation1 = new Point(44, 260);
        private readonly Point MatchingTileLocation2 = new Point(44, 408);
        private readonly Point MatchingTileLocation3 = new Point(267, 260);
        private readonly Point MatchingTileLocation4 = new Point(267, 408);
        /// <summary>
        /// Landing points of the two drop targets. Each highlight frame sits 9 pixels up and to the
        /// left of its landing point, for example 532 - 523 = 9 and 259 - 250 = 9.
        /// </summary>
        private readonly Point CorrectTileLocation1 = new Point(532, 259);
        private readonly Point CorrectTileHiLocation1 = new Point(523, 250);
        private readonly Point CorrectTileLocation2 = new Point(532, 407);
        private readonly Point CorrectTileHiLocation2 = new Point(523, 398);

        /// <summary>
        /// The word translation button has one fixed place. The definition translation button moves
        /// between the two points below, depending on whether the definition uses the icon layout.
        /// </summary>
        private readonly Point TranslateTargetLocation = new Point(681, 79);
        private readonly Point TranslateDefinitionLocation = new Point(381, 479);
        private readonly Point TranslateDefinitionWithIconLocation = new Point(483, 481);
        
        /// <summary>
        /// Tile slots in shuffled order for the current word. Tile i starts at entry i, and the
        /// same point is stored in its Vars["originalLocation"] so a missed or wrong drop can send
        /// it back.
        /// </summary>
        private Point[] _locations;
        
        /// <summary>
        /// One row per word. Each row is indexed by the column constants declared below (TargetType
        /// = 1 .. Distractor2Audio = 21).
        /// </summary>
        private string[][] _tronData;
        /// <summary>
        /// Copy of the current row's TargetType cell, taken in CreateTargetWord. IntroVideo appends
        /// it to "DSV_Alex_1" to name the lead-in clip, and PutWordInSentence compares it with
        /// "word" to choose narration 26 or 27.
        /// </summary>
        private string _phraseOrWord;

        /// <summary>
        /// Exists only between IntroVideo interactions 0 and 2; interaction 2 disposes it and sets
        /// it to null after it has played.
        /// </summary>
        private IVideo _introAnimation;
        /// <summary>
        /// MoreWords creates a new reward animation for each word and disposes it before the next
        /// word starts.
        /// </summary>
        private IAnimation _rewardAnimation;
        private IAnimation _doorOpenAnimation;
        private IAnimation _doorCloseAnimation;

        /// <summary>
        /// Row index into _tronData for the current word. It starts at 0 and only MoreWords
        /// increments it, so it must stay below _tronData.Length while any per-word state runs.
        /// </summary>
        private int _wordNum;
        /// <summary>
        /// Where a detour goes back to. The press handlers write both just before GoToState into
        /// the detour, and WordTranslation and DefinitionTranslation read them once, at their last
        /// step.
        /// </summary>
        private int _returnState;
        private int _returnInteraction;
        /// <summary>
        /// Slot numbers, 0 or 1, of the correct and the incorrect cloze sentence on the current
        /// visit to the sentence task. They always differ because one is derived from the other.
        /// </summary>
        private int _correctLocation;
        private int _incorrectLocation;
        /// <summary>
        /// Drops counted since the last board setup. The drop handler checks them right after
        /// incrementing. The first correct drop leads to MatchingGameFirstCorrect and the second to
        /// MatchingGameDone. The first wrong drop leads to MatchingGameFirstIncorrect and later
        /// ones to MatchingGameSecondIncorrect.
        /// </summary>
        private int _numCorrectThisWord;
        private int _numIncorrectThisWord;
        /// <summary>
        /// Slot of the cloze sentence whose clip was last started by a hover or press, or -1 before
        /// any. The cue-point handler highlights words in this slot.
        /// </summary>
        private int _indexSentencePlaying;

        /// <summary>
        /// True when the current row has a picture. ShowDefinitionBox and HideDefinitionBox read it
        /// to pick the layout and to decide whether _icon may be touched.
        /// </summary>
        private bool _useIconBox;
        /// <summary>
        /// Set by the matching title handler. It is true when a started board is resumed, so
        /// MatchingGame closes the door first. It is false when the title sends the learner to
        /// setup, which closes the door itself.
        /// </summary>
        private bool _playDoorCloseAnimation;
        /// <summary>
        /// Per-word progress of the matching game, reset in MoreWords. Together these decide
        /// whether the matching title opens setup, the running game or the review.
        /// </summary>
        private bool _hasStartedMatchingGame;
        private bool _matchingGameDone;
        /// <summary>
        /// A wrong sentence or a wrong tile clears it, and the sentence task and matching setup set
        /// it back to true. The correct and done states award a yellow bit while it is still true
        /// and a pink bit otherwise.
        /// </summary>
        private bool _canReceiveBoosterBits = true;

        /// <summary>
        /// Border trimmed from the icon box size to get the picture size. TileBorder is the offset
        /// of each tile's highlight frame from its tile.
        /// </summary>
        private const int GraphicBorderSize = 30;
        private const int TileBorder = 10;

        /// <summary>
        /// How many times each lower-cased word has been cued so far in the sentence clip now
        /// playing. It is cleared whenever a sentence clip starts and before the completed sentence
        /// plays.
        /// </summary>
        private readonly Dictionary<string, int> _wordInstances = new Dictionary<string, int>();

        /// <summary>
        /// Narration clips, filled once in IntroVideo interaction 0 and reused for every word.
        /// </summary>
        private IAudio[] _instructionalAudio;
        private IAudio _intoTheCorrectSentence;
        private IAudio _congratsMusic;
        private IAudio _congratsExclamation;
        private IAudio _tronBellSfx;
        private IAudio _happyTronSfx;
        /// <summary>
        /// The matching prompt being read right now. The global audio handlers compare each clip
        /// with it, highlighting the enabled tiles while it plays and clearing them when it stops.
        /// </summary>
        private IAudio _audioToPlay;
        /// <summary>
        /// Scratch slot for the next clip. Most steps initialize a clip here one interaction before
        /// the interaction that plays it, so nothing may overwrite it between those two steps.
        /// </summary>
        private IAudio _audioToDownload;
        private IAudio _doorOpenSfx;
        private IAudio _doorCloseSfx;

        private IGraphic _background;
        private IGraphic _wordHighlight;
        private IGraphic _definitionBox;
        private IGraphic _definitionBoxHi;
        private IGraphic _definitionIconBox;
        private IGraphic _definitionIconBox_DefHi;
        private IGraphic _definitionIconBox_IconHi;
        private IGraphic _icon;
        private IGraphic _sentenceBox;
        /// <summary>
        /// Two sprites from the same image, one per sentence slot. Hover, press and the correct
        /// answer show one at a time; narration 26b shows both.
        /// </summary>
        private IGraphic _sentenceBoxHighlight1;
        private IGraphic _sentenceBoxHighlight2;

        private IGraphic _matchingBox;
        /// <summary>
        /// Drop targets for the correct tiles. Each has Vars["filled"], set to false at board setup
        /// and to true once a correct tile lands on it. The drag, drop and drag-audio handlers
        /// ignore a filled target.
        /// </summary>
        private IGraphic _correctTileHi1;
        private IGraphic _correctTileHi2;
        /// <summary>
        /// Flashing overlay on the definition title, shown only while MatchingGameFirstIncorrect
        /// sends the learner back to the definition.
        /// </summary>
        private IGraphic _definitionTitleHi;

        /// <summary>
        /// Each section title is a pair. The On button marks the section on screen, and the Active
        /// button is the one that flashes and invites a press. The Show...OnButton and
        /// Show...ActiveButton helpers below leave at most one button of a pair visible.
        /// </summary>
        private IButtonSprite _definitionTitleOnBtn;
        private IButtonSprite _matchingTitleOnBtn;
        private IButtonSprite _sentenceTitleOnBtn;
        /// <summary>
        /// Translation buttons. They are shown only when the learner's L1 is not English, and
        /// pressing one starts a detour that returns to the saved state.
        /// </summary>
        private IButtonSprite _wordTransBtn;
        private IButtonSprite _defTransBtn;

        private IButtonSprite _definitionTitleActiveBtn;
        private IButtonSprite _matchingTitleActiveBtn;
        private IButtonSprite _sentenceTitleActiveBtn;

        /// <summary>
        /// Rebuilt for every word by CreateTargetWord. _dragSetupTargetWordText remembers which
        /// text object already carries the drag handlers, so the handlers are attached once per
        /// word.
        /// </summary>
        private IText _targetWordText;
        private IText _dragSetupTargetWordText;
        /// <summary>
        /// Created anew for each word in DefineWordOrPhrase. It is null until the first definition
        /// step, and the show and hide helpers check it for null.
        /// </summary>
        private IText _definitionText;
        /// <summary>
        /// The correct sentence with its gap filled by the target word, shown by
        /// PutWordInSentenceCorrect.
        /// </summary>
        private string _completeText;
        
        /// <summary>
        /// Whether a detour turns input back on when it returns. The translation and
        /// definition-title handlers set it, and MatchingGame also reads it to leave input on.
        /// </summary>
        private bool _enableUserInput;

        /// <summary>
        /// Read-only protected views of private fields, so a subclass can inspect the buttons,
        /// texts, counters and tiles without being able to replace them.
        /// </summary>
        protected IButtonSprite test_definitionTitleOnBtn { get { return _definitionTitleOnBtn; } }
        protected IButtonSprite test_matchingTitleOnBtn { get { return _matchingTitleOnBtn; } }
        protected IButtonSprite test_sentenceTitleOnBtn { get { return _sentenceTitleOnBtn; } }
        protected IButtonSprite test_definitionTitleActiveBtn { get { return _definitionTitleActiveBtn; } }
        protected IButtonSprite test_matchingTitleActiveBtn { get { return _matchingTitleActiveBtn; } }
        protected IButtonSprite test_sentenceTitleActiveBtn { get { return _sentenceTitleActiveBtn; } }
        protected IButtonSprite test_wordTransBtn { get { return _wordTransBtn; } }
        protected IButtonSprite test_defTransBtn { get { return _defTransBtn; } }
        protected IText test_targetWordText { get { return _targetWordText; } }
        protected IText test_definitionText { get { return _definitionText; } }
        protected List<IText> test_clozeSentenceTexts { get { return _clozeSentenceTexts; } }
        protected int test_correctLocation { get { return _correctLocation; } }
        protected int test_incorrectLocation { get { return _incorrectLocation; } }
        protected int test_numCorrectThisWord { get { return _numCorrectThisWord; } }
        protected int test_numIncorrectThisWord { get { return _numIncorrectThisWord; } }
        protected IGraphic test_correctTileHi1 { get { return _correctTileHi1; } }
        protected IGraphic test_correctTileHi2 { get { return _correctTileHi2; } }
        protected List<IGraphic> test_matchingTiles { get { return _matchingTiles; } }

        /// <summary>
        /// Per-word matching sprites. Once a board is built, the tile, highlight, dimmed tile, item
        /// and dimmed item lists each hold four entries, and entry i of every list belongs to the
        /// same tile. Entries 0 and 1 are the correct items.
        /// </summary>
        private readonly List<IGraphic> _matchingTiles = new List<IGraphic>();
        /// <summary>
        /// One clip per cloze slot, in the same order as _clozeSentenceTexts. Both lists are
        /// emptied and refilled on each visit to the sentence task.
        /// </summary>
        private readonly List<IAudio> _sentenceAudio = new List<IAudio>();
        private readonly List<IGraphic> _matchingTilesHi = new List<IGraphic>();
        private readonly List<IGraphic> _matchingTilesDim = new List<IGraphic>();
        private readonly List<ISprite> _matchingItems = new List<ISprite>();
        private readonly List<ISprite> _matchingItemsDim = new List<ISprite>();
        private readonly List<IText> _clozeSentenceTexts = new List<IText>();

        /// <summary>
        /// The showoff and translation states never overwrite this, so after a detour it still
        /// names the state the learner came from; the DSV_Alex_6 handlers rely on that.
        /// </summary>
        private int _previousState = 1;

        /// <summary>
        /// Data columns for the four matching items: the two correct items first, then the two
        /// distractors. Position i &lt; 2 is therefore treated as correct.
        /// </summary>
        private readonly int[] _itemTypes = new[] {14, 16, 18, 20};
        /// <summary>
        /// Chosen per word in CreateNextMatchingTiles. It decides whether items are texts with
        /// their own audio or pictures with none.
        /// </summary>
        private bool _itemsAreText;
        /// <summary>
        /// Wrapper over the base DynamicDataProvider, built in the constructor and asked for the
        /// rows in IntroVideo's first step.
        /// </summary>
        private readonly WordATronDataProvider _dynamicDataProvider;

        /// <summary>
        /// Column indices into a row of _tronData, so every row needs at least 22 entries.
        /// </summary>
        private const int TargetType = 1;
        private const int TargetWord = 2;
        private const int TargetWordAudio = 3;
        /// <summary>
        /// Translated clips are loaded with AudioType.Translation and played only when the
        /// learner's L1 is not English.
        /// </summary>
        private const int TargetWordTranslatedAudio = 4;
        private const int Definition = 5;
        private const int DefinitionAudio = 6;
        private const int DefinitionTranslatedAudio = 7;
        /// <summary>
        /// An image name, or "n/a" or an empty cell when the word has no picture.
        /// </summary>
        private const int DefinitionPicture = 8;
        /// <summary>
        /// Sentences with a gap written as underscores. GetCompleteSentenceText replaces the span
        /// from the first underscore to the last with the target word.
        /// </summary>
        private const int CorrectSentence = 9;
        /// <summary>
        /// The completed-sentence clip is this name with every "cloze" changed to "cloze_b".
        /// </summary>
        private const int CorrectSentenceAudio = 10;
        private const int IncorrectSentence = 11;
        private const int IncorrectSentenceAudio = 12;
        private const int MatchingGamePromptAudio = 13;
        /// <summary>
        /// Holds item text when Correct1Audio is not "n/a", and an image name otherwise. Each Audio
        /// column follows its item column.
        /// </summary>
        private const int Correct1TextOrIllustration = 14;
        private const int Correct1Audio = 15;
        private const int Correct2TextOrIllustration = 16;
        private const int Correct2Audio = 17;
        private const int Distractor1TextOrIllustration = 18;
        private const int Distractor1Audio = 19;
        private const int Distractor2TextOrIllustration = 20;
        private const int Distractor2Audio = 21;

        /// <summary>
        /// Only builds the data provider. Assets, rows and handlers are set up later in IntroVideo,
        /// so nothing here depends on the data set.
        /// </summary>
        public WordATron(ActivityDependencies dependencies)
            : base(dependencies)
        {
            // Wraps the base provider; the word rows are fetched from it per DataSet in
            // IntroVideo.
            _dynamicDataProvider = new WordATronDataProvider(DynamicDataProvider);
        }

        /// <summary>
        /// Left empty; all setup happens in the first interactions of IntroVideo.
        /// </summary>
        protected override void Init()
        {
        
        }

        /// <summary>
        /// Loads assets and wires buttons on its first pass (interactions 0-2), then introduces one
        /// word (3 onward). Later words re-enter at interaction 3, so the loading and event
        /// subscriptions here run only once.
        /// </summary>
        [State(IntroVideoStateIndex)]
        public void IntroVideo()
        {
            // Interactions 0 to 15 and 100 to 102 form the script. Anything past 102 falls to the
            // default, which repeats, so the state idles there until a title press moves on.
            switch (StateManager.Interaction)
            {
                // Everything subscribed here must stay in interactions 0-2. Re-running it for each
                // word would attach the handlers again.
                case 0:
                    _previousState = IntroVideoStateIndex;
                    // Reads every row of the current DataSet at once. All later steps index the
                    // result with _wordNum and a column constant.
                    _tronData = _dynamicDataProvider.GetWordATronDatasetData(DataSet);
                    
                    // Layout graphics are created with waitForDownload: true. Later steps read
                    // Width and Height from several of them to size text, icons and the reward
                    // animation.
                    _background = InitializeGraphic("dsv_background", waitForDownload: true);
                    _matchingBox = InitializeGraphic("dsv_match_box", waitForDownload: true);
                    _sentenceBox = InitializeGraphic("dsv_sentence_box", waitForDownload: true);
                    // The same image is loaded twice to get two independent sprites, one for each
                    // sentence slot. The tile highlight below is doubled the same way for the two
                    // drop targets.
                    _sentenceBoxHighlight1 = InitializeGraphic("dsv_sentence_box_hi", waitForDownload: true);
                    _sentenceBoxHighlight2 = InitializeGraphic("dsv_sentence_box_hi", waitForDownload: true);
                    _wordHighlight = InitializeGraphic("dsv_word_hi", waitForDownload: true);
                    _definitionBox = InitializeGraphic("dsv_definition_box", waitForDownload: true);
                    _definitionBoxHi = InitializeGraphic("dsv_definition_box_hi", waitForDownload: true);
                    _definitionIconBox = InitializeGraphic("dsv_definition_icon_box", waitForDownload: true);
                    _definitionIconBox_DefHi = InitializeGraphic("dsv_definition_icon_box_defhi", waitForDownload: true);
                    _definitionIconBox_IconHi = InitializeGraphic("dsv_definition_icon_box_iconhi", waitForDownload: true);
                    _correctTileHi1 = InitializeGraphic("dsv_matching_tile_hi", waitForDownload: true);
                    _correctTileHi2 = InitializeGraphic("dsv_matching_tile_hi", waitForDownload: true);

                    _definitionTitleOnBtn = InitializeButtonSprite("dsv_title_definition_on", waitForDownload: true);
                    _definitionTitleActiveBtn = InitializeButtonSprite("dsv_title_definition_active", "dsv_title_definition_hi", waitForDownload: true);

                    _matchingTitleOnBtn = InitializeButtonSprite("dsv_title_matching_on", waitForDownload: true);
                    _matchingTitleActiveBtn = InitializeButtonSprite("dsv_title_matching_active", "dsv_title_matching_hi", waitForDownload: true);

                    _sentenceTitleOnBtn = InitializeButtonSprite("dsv_title_sentence_on", waitForDownload: true);
                    _sentenceTitleActiveBtn = InitializeButtonSprite("dsv_title_sentence_active", "dsv_title_sentence_hi", waitForDownload: true);

                    _wordTransBtn = InitializeButtonSprite("dsv_trans", "dsv_trans_hi", "dsv_trans_pressed", waitForDownload: true);
                    _defTransBtn = InitializeButtonSprite("dsv_transdef", "dsv_transdef_hi", "dsv_transdef_pressed", waitForDownload: true);
                    _definitionTitleHi = InitializeGraphic("dsv_title_hi", waitForDownload: true);

                    _introAnimation = InitializeVideo("DSV_intro_animation", waitForDownload: true);
                    _doorOpenAnimation = InitializeAnimation("DSV_door_open", waitForDownload: true);
                    _doorCloseAnimation = InitializeAnimation("DSV_door_close", waitForDownload: true);

                    // The array is sized so that the slot number equals the number in the audio
                    // name: _instructionalAudio[n] holds "DSV_Alex_n". Slots 0, 1, 9, 14 and 22-25
                    // are never filled and stay null.
                    const int useInstructionalAudioSize = 29;
                    const int useInstructionalAudioStart = 2;
                    _instructionalAudio = new IAudio[useInstructionalAudioSize];

                    for (int i = useInstructionalAudioStart; i < 9; i++)
                    {
                        _instructionalAudio[i] = InitializeAudio("DSV_Alex_" + i);
                    }

                    for (int i = 10; i <= 13; i++)
                    {
                        _instructionalAudio[i] = InitializeAudio("DSV_Alex_" + i);
                    }

                    // Distractor2Audio (21) is used here only as the upper bound, which loads
                    // DSV_Alex_15 .. DSV_Alex_21. Slots 19-21 are the congratulation lines that
                    // MoreWords reloads by name.
                    for (int i = 15; i <= Distractor2Audio; i++)
                    {
                        _instructionalAudio[i] = InitializeAudio("DSV_Alex_" + i);
                    }

                    _instructionalAudio[26] = InitializeAudio("DSV_Alex_26");
                    _instructionalAudio[27] = InitializeAudio("DSV_Alex_27");
                    _instructionalAudio[28] = InitializeAudio("DSV_Alex_28");
                    // Kept out of the array because its name is not a plain number. It is always
                    // played right after slot 26 or 27 in PutWordInSentence.
                    _intoTheCorrectSentence = InitializeAudio("DSV_Alex_26b");
                    
                    _doorOpenSfx = InitializeAudio("DSV_door_open_sfx", AudioType.Sfx, waitForDownload: true);
                    _doorCloseSfx = InitializeAudio("DSV_door_close_sfx", AudioType.Sfx, waitForDownload: true);
                    _tronBellSfx = InitializeAudio("tronBellSFX", AudioType.Sfx);
                    _happyTronSfx = InitializeAudio("happyTron", AudioType.Sfx);

                    // PressBegan and PressEnded only toggle the highlight; the detour itself
                    // starts on Pressed.
                    _wordTransBtn.PressBegan += (sender, args) =>
                    {
                        _wordTransBtn.Highlight();
                    };

                    _wordTransBtn.Pressed += (s, e) =>
                    {
                        // Ignore a second press while the translation is already playing, so the
                        // return state is not overwritten with the translation state itself.
                        if (StateManager.State == WordTranslationStateIndex)
                        {
                            return;
                        }

                        // Saved before the state changes, because WordTranslation needs it to know
                        // where to return.
                        _returnState = StateManager.State;
                        
                        // A press during the scripted intro (before interaction 100) must not
                        // resume mid-script. It returns to the click-here step with input still
                        // off, and that step re-enables input.
                        if(StateManager.State == IntroVideoStateIndex && StateManager.Interaction < IntroClickHereInteraction)
                        {
                            _enableUserInput = false;
                            _returnInteraction = IntroClickHereInteraction;
                        }
                        else
                        {
                            _returnInteraction = StateManager.Interaction;
                            _enableUserInput = true;
                        }
                        
                        // WordTranslation plays the clip and, at its last step, returns with
                        // GoToState followed by GoToInteraction.
                        StateManager.GoToState(WordTranslationStateIndex);
                    };

                    _wordTransBtn.PressEnded += (sender, args) =>
                    {
                        _wordTransBtn.Unhighlight();
                    };

                    _defTransBtn.PressBegan += (sender, args) =>
                    {
                        _defTransBtn.Highlight();
                    };

                    // Same detour pattern as the word button. The return point is always the exact
                    // interaction, and input is re-enabled on return.
                    _defTransBtn.Pressed += (s, e) =>
                    {
                        if (StateManager.State == DefinitionTranslationStateIndex)
                        {
                            return;
                        }

                        _returnState = StateManager.State;
                        _returnInteraction = StateManager.Interaction;
                        _enableUserInput = true;

                        // DefinitionTranslation reads the saved pair at its last step and returns
                        // with a single GoToState call.
                        StateManager.GoToState(DefinitionTranslationStateIndex);
                    };

                    _defTransBtn.PressEnded += (sender, args) =>
                    {
                        _defTransBtn.Unhighlight();
                    };

                    break;

                case 1:
                    // The intro video fills an 800 by 600 area from the top-left corner, and this
                    // step waits on its playback.
                    _introAnimation.Location = new Point(0, 0);
                    _introAnimation.Resize(800, 600);
                    StateManager.WaitFor(_introAnimation.Play());

                    // Both definition box variants share the plain box highlight sprite.
                    _definitionBox.HighlightSprite = _definitionBoxHi;
                    _definitionIconBox.HighlightSprite = _definitionBoxHi;

                    // Both sections stay hidden until the learner opens them from their titles.
                    _matchingBox.Visible = false;
                    _sentenceBox.Visible = false;

                    // Audio 28 is only subscribed once here. While it plays it reveals the
                    // unfilled drop targets, and when it stops it hides them.
                    _instructionalAudio[28].Started += OnDragAudioStarted;
                    _instructionalAudio[28].Stopped += OnDragAudioStopped;

                    break;

                case 2:
                    // The null check lets this step run even when the video is already gone.
                    if (_introAnimation != null)
                    {
                        _introAnimation.Dispose();
                        _introAnimation = null;
                    }
                    
                    // Places every shared sprite once. Per-word elements (the target word,
                    // definition text, icon, cloze texts and tiles) are placed when they are
                    // created.
                    _background.Location = new Point(0, 0);
                    _wordHighlight.Location = WordHighlightLocation;
                    _definitionBox.Location = BoxLocation;
                    _definitionBox.ZIndex = BoxZIndex;
                    _definitionBoxHi.Location = BoxHighlightLocation;
                    _definitionBox.Visible = true;

                    _definitionIconBox.Location = BoxLocation;
                    _definitionIconBox_DefHi.Location = IconBox_DefHighlightLocation;
                    _definitionIconBox_IconHi.Location = IconBox_IconHighlightLocation;
                    _definitionIconBox.Visible = false;
                    _definitionIconBox_DefHi.Visible = false;
                    _definitionIconBox_IconHi.Visible = false;

                    _sentenceBox.Location = BoxLocation;
                    _sentenceBoxHighlight1.Location = SentenceBox1HighlightLocation;
                    _sentenceBoxHighlight2.Location = SentenceBox2HighlightLocation;
                    _sentenceBoxHighlight1.Visible = false;
                    _sentenceBoxHighlight2.Visible = false;
                    _matchingBox.Location = MatchingBoxLocation;
                    // The On button and the flashing overlay of the definition title share one
                    // point. Each Active button sits within a pixel of its On button, so swapping
                    // a pair does not visibly move the title.
                    _definitionTitleOnBtn.Location = new Point(71.5, 170);
                    _definitionTitleHi.Location = new Point(71.5, 170);
                    _definitionTitleActiveBtn.Location = new Point(72, 171);
                    _matchingTitleOnBtn.Location = new Point(295.5, 170);
                    _matchingTitleActiveBtn.Location = new Point(296, 171);
                    _sentenceTitleOnBtn.Location = new Point(518.5, 170);
                    _sentenceTitleActiveBtn.Location = new Point(518, 171);
                    _wordTransBtn.Location = TranslateTargetLocation;

                    _doorOpenAnimation.Location = DoorOpenAnimLocation;
                    _doorCloseAnimation.Location = DoorCloseAnimLocation;
                    _correctTileHi1.Location = CorrectTileHiLocation1;
                    _correctTileHi2.Location = CorrectTileHiLocation2;

                    _background.ZIndex = BackgroundZindex;
                    _definitionTitleOnBtn.ZIndex = ButtonOnZIndex;
                    _definitionTitleHi.ZIndex = ButtonOnZIndex;
                    _definitionTitleActiveBtn.ZIndex = ButtonZIndex;
                    _matchingTitleOnBtn.ZIndex = ButtonOnZIndex;
                    _matchingTitleActiveBtn.ZIndex = ButtonZIndex;
                    _sentenceTitleOnBtn.ZIndex = ButtonOnZIndex;
                    _sentenceTitleActiveBtn.ZIndex = ButtonZIndex;

                    _wordTransBtn.ZIndex = TargetWordHiZIndex;
                    _defTransBtn.ZIndex = 14;
                    _wordHighlight.ZIndex = TargetWordHiZIndex;
                    _definitionIconBox.ZIndex = DefinitionIconZIndex;
                    _sentenceBox.ZIndex = SentenceZIndex;
                    _matchingBox.ZIndex = BoxZIndex;
                    _correctTileHi1.ZIndex = TileZIndex;
                    _correctTileHi2.ZIndex = TileZIndex;
                    _doorOpenAnimation.ZIndex = DoorAnimationZIndex;
                    _doorCloseAnimation.ZIndex = DoorAnimationZIndex;
                    _sentenceBoxHighlight1.ZIndex = SentenceZIndex;
                    _sentenceBoxHighlight2.ZIndex = SentenceZIndex;

                    // These start hidden; later steps show them as the learner reaches each
                    // section.
                    _correctTileHi1.Visible = false;
                    _correctTileHi2.Visible = false;
                    _wordHighlight.Visible = false;

                    _definitionTitleOnBtn.Visible = false;
                    _matchingTitleOnBtn.Visible = false;
                    _sentenceTitleOnBtn.Visible = false;
                    _definitionTitleActiveBtn.Visible = false;
                    _matchingTitleActiveBtn.Visible = false;
                    _sentenceTitleActiveBtn.Visible = false;
                    _definitionTitleHi.Visible = false;

                    // Each title pair routes to a shared handler after adjusting its own pair.
                    // These six subscriptions are made only here.
                    _matchingTitleOnBtn.Pressed += MatchingTitleOnBtnPressed;
                    _matchingTitleActiveBtn.Pressed += MatchingTitleActiveBtnPressed;
                    _sentenceTitleOnBtn.Pressed += SentenceTitleOnBtnPressed;
                    _sentenceTitleActiveBtn.Pressed += SentenceTitleActiveBtnPressed;
                    _definitionTitleOnBtn.Pressed += DefinitionTitleOnBtnPressed;
                    _definitionTitleActiveBtn.Pressed += DefinitionTitleActiveBtnPressed;

                    // Translation buttons exist only for learners whose first language is not
                    // English. Every other translation step checks this same condition.
                    if (Student.L1 != Language.English)
                    {
                        _wordTransBtn.Visible = true;
                        _defTransBtn.Visible = true;
                    }
                    else
                    {
                        _wordTransBtn.Visible = false;
                        _defTransBtn.Visible = false;
                    }

                    break;

                // Per-word entry point. MoreWords returns here for each word after the first.
                case 3:
                    // Input stays off during the per-word introduction. The click-here prompt or
                    // the translation hint turns it on again.
                    DisableUserInput(true);
                    // Matching and sentence titles stay hidden until this word's definition has
                    // been shown; MoreWords has already hidden the definition titles.
                    HideMatchingButtons();
                    HideSentenceButtons();
                    break;

                case 4:
                    // Disposes the previous word's text, builds this word's, and sets
                    // _phraseOrWord, which the next step needs.
                    CreateTargetWord();
                    break;

                case 5:
                    // The word highlight stays on through the bell and the word audio, until the
                    // click-here step hides it.
                    _wordHighlight.Visible = true;

                    StateManager.WaitFor(AudioManager.PlaySfx(_tronBellSfx, 0.5f));
                    // The audio name is built from the row's TargetType value, so that value must
                    // match an existing DSV_Alex_1... asset.
                    _audioToDownload = InitializeAudio("DSV_Alex_1" + _phraseOrWord);

                    break;

                case 6:
                    // The phrase/word lead-in plays only for the first word. Later words fall
                    // straight through.
                    if (_wordNum == 0)
                    {
                        StateManager.WaitFor(AudioManager.Play(_audioToDownload));
                    }
                    else
                    {
                        break;
                    }

                    break;

                case 7:
                    // Loaded one step ahead of the interaction that plays it.
                    _audioToDownload = InitializeAudio(_tronData[_wordNum][TargetWordAudio]);
                    break;

                case 8:
                    // The English clip is handed to Play before _audioToDownload is replaced with
                    // the translation, so step 9 plays the translation.
                    StateManager.WaitFor(AudioManager.Play(_audioToDownload));

                    if (Student.L1 != Language.English)
                    {
                        _audioToDownload = InitializeAudio(_tronData[_wordNum][TargetWordTranslatedAudio], AudioType.Translation);
                    }

                    break;

                case 9:
                    if (Student.L1 != Language.English)
                    {
                        // The word translation button is grayed while the automatic translation
                        // plays and ungrayed in the next step.
                        _wordTransBtn.Gray();
                        StateManager.WaitFor(AudioManager.Play(_audioToDownload));
                    }
                    else
                    {
                        break;
                    }

                    break;

                case 10:
                    if (Student.L1 != Language.English)
                    {
                        _wordTransBtn.Ungray();
                    }

                    // The word clip is loaded again for step 11, because _audioToDownload may
                    // still hold the translation.
                    _audioToDownload = InitializeAudio(_tronData[_wordNum][TargetWordAudio]);
                    // DefineWordOrPhraseStateIndex equals 2, so this plays DSV_Alex_2; the state
                    // constant is being reused as an audio slot.
                    StateManager.WaitFor(AudioManager.Play(_instructionalAudio[DefineWordOrPhraseStateIndex]));
                    break;

                case 11:
                    StateManager.WaitFor(AudioManager.Play(_audioToDownload));
                    break;

                case 12:
                    // A pause before the translation hint or the jump to the click-here step.
                    StateManager.WaitFor(Delay(1500));
                    break;

                case 13:
                    // English speakers have no translation step, so they skip directly to the
                    // click-here step.
                    if (Student.L1 == Language.English)
                    {
                        StateManager.GoToInteraction(IntroClickHereInteraction);
                    }

                    break;

                case 14:
                    if (Student.L1 != Language.English)
                    {
                        // The button becomes pressable here for every non-English learner, whether
                        // or not the hint plays.
                        _wordTransBtn.Enable();

                        // The translation hint plays only on the very first word the learner ever
                        // sees. Otherwise the step is skipped.
                        if (IsFirstTimeEver && _wordNum == 0)
                        {
                            StateManager.WaitFor(AudioManager.PlayInstruction(_instructionalAudio[3]));
                            // After the hint, input is on and step 15 holds. Pressing the word
                            // translation button leads on, because its return lands on the
                            // click-here step.
                            EnableUserInput(15000);
                        }
                        else
                        {
                            StateManager.GoToInteraction(IntroClickHereInteraction);
                        }
                    }

                    break;

                case 15:
                    // Holds the script here until the learner presses something that leaves this
                    // interaction.
                    StateManager.RepeatInteraction();
                    break;

                // Reached by a jump from step 13 for English speakers, from step 14 when the hint
                // does not play, or on return from WordTranslation when the button was pressed
                // during the script.
                case IntroClickHereInteraction:
                    _wordHighlight.Visible = false;
                    break;

                case IntroClickHereInteraction + 1:
                    // Narration 4 makes the definition title flash. Its handler goes to
                    // DefineWordOrPhrase because the state is still IntroVideo.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructionalAudio[4]));
                    ShowDefinitionActiveButton();
                    EnableUserInput(15000);
                    // The nav bar is hidden for this step and shown again in the next one.
                    NavBar.LegacyHide();
                    break;

                case IntroClickHereInteraction + 2:
                    NavBar.LegacyShow();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Shows the definition box for the current word. The box uses the icon layout when the row
        /// has a picture. The state then reads the word and its definition aloud.
        /// </summary>
        [State(DefineWordOrPhraseStateIndex)]
        public void DefineWordOrPhrase()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _previousState = DefineWordOrPhraseStateIndex;
                    DisableUserInput(true);

                    // The word clip is loaded now and played in step 5, after the door has opened.
                    _audioToDownload = InitializeAudio(_tronData[_wordNum][TargetWordAudio]);
                    break;

                case 1:
                    const int baseFontSize = 28;
                    const int baseTextLength = 150;
                    const int fontSize2 = 26;
                    const int baseTextLength2 = 180;
                    const int fontSize3 = 24;

                    // Longer definitions get smaller text. For example, 150 characters stays at
                    // 28, 160 gets 26, and 200 gets 24.
                    int textLength = _tronData[_wordNum][Definition].Length;
                    int textSize = baseFontSize;

                    if (textLength > baseTextLength)
                    {
                        textSize = fontSize2;
                    }

                    if (textLength > baseTextLength2)
                    {
                        textSize = fontSize3;
                    }

                    // A new text object is made for each word, with the size chosen above.
                    _definitionText = InitializeText(_tronData[_wordNum][Definition], textSize);
                    break;

                case 2:
                    // Black text with an orange highlight, the same colors used for the sentences
                    // and tiles.
                    _definitionText.WordWrap = true;
                    _definitionText.FontFamily = FontFamily.DynaPuffSemi;
                    _definitionText.SetColor(Colors.Black);
                    _definitionText.SetHighlightColor(232, 83, 15);
                    _definitionText.ZIndex = BoxZIndex;

                    // "n/a" or an empty cell means the word has no picture. Any earlier word's
                    // icon is disposed before the next one is loaded.
                    if (_tronData[_wordNum][DefinitionPicture] != "n/a" && _tronData[_wordNum][DefinitionPicture] != "")
                    {
                        if (_icon != null)
                        {
                            _icon.Dispose();
                            _icon = null;
                        }

                        // The previous icon was disposed above, so only the current word's picture
                        // exists.
                        _icon = InitializeGraphic(_tronData[_wordNum][DefinitionPicture], waitForDownload: true);
                        _useIconBox = true;
                    }
                    else
                    {
                        // With no picture the plain box is used, and _icon is left as it was.
                        _useIconBox = false;
                    }

                    break;

                case 3:
                    double iconWidth, iconHeight;

                    if (_useIconBox)
                    {
                        Point iconCenter = IconBox_IconHighlightLocation;
                        // The icon is centered on the icon highlight box; its registration point
                        // is centered to match.
                        iconCenter.X += _definitionIconBox_IconHi.Width/2;
                        iconCenter.Y += _definitionIconBox_IconHi.Height/2;
                        _icon.Location = iconCenter;
                        _icon.ZIndex = DefinitionIconZIndex;

                        // Trims a 30-pixel border from each dimension unless that dimension is
                        // already under 30. For example, a box 200x150 gives an icon of 170x120.
                        iconWidth = _definitionIconBox_IconHi.Width < GraphicBorderSize ? _definitionIconBox_IconHi.Width : _definitionIconBox_IconHi.Width - GraphicBorderSize;
                        iconHeight = _definitionIconBox_IconHi.Height < GraphicBorderSize ? _definitionIconBox_IconHi.Height : _definitionIconBox_IconHi.Height - GraphicBorderSize;
                        _icon.Resize(iconWidth, iconHeight);
                        _icon.CenterRegPoint(false, true, false);

                        // The text fills the definition half of the icon box, inset by
                        // SentenceOffset on each side. With an offset of 45 and a highlight 400
                        // wide, the text starts 45 to the right and is 310 wide.
                        _definitionText.Location = new Point(IconBox_DefHighlightLocation.X + (SentenceOffset), IconBox_DefHighlightLocation.Y);
                        _definitionText.Width = _definitionIconBox_DefHi.Width - ((SentenceOffset) * 2);
                        _definitionText.Height = _definitionIconBox_DefHi.Height;

                        // The icon layout leaves less room for text, so the font size chosen in
                        // interaction 1 is overridden here.
                        const int fontSizeWithIcon = 23;
                        _definitionText.FontSize = fontSizeWithIcon;
                        // The definition translation button moves to the point that matches the
                        // icon layout.
                        _defTransBtn.Location = TranslateDefinitionWithIconLocation;
                    }
                    else
                    {
                        // Same inset as the icon layout, measured from the plain box highlight
                        // instead.
                        _definitionText.Location = new Point(BoxHighlightLocation.X + (SentenceOffset), BoxHighlightLocation.Y);
                        _definitionText.Width = _definitionBoxHi.Width - ((SentenceOffset) * 2);
                        _definitionText.Height = _definitionBoxHi.Height;
                        _defTransBtn.Location = TranslateDefinitionLocation;
                    }

                    _definitionText.TextAlignment = TextAlignment.Left;
                    _definitionText.VerticalContentAlignment = VerticalContentAlignment.Middle; 

                    // ShowDefinitionBox picks the layout from _useIconBox, so it must run after
                    // step 2 has set that flag.
                    ShowDefinitionBox();

                    break;

                case 4:
                    // The definition title is marked as the section on screen before the door
                    // opens on it.
                    ShowDefinitionOnButton();
                    PlayDoorOpenAnimation();
                    break;

                case 5:
                    // Plays the word clip loaded in step 0, then loads the definition clip for
                    // step 6.
                    StateManager.WaitFor(AudioManager.Play(_audioToDownload));

                    _audioToDownload = InitializeAudio(_tronData[_wordNum][DefinitionAudio]);
                    break;

                case 6:
                    StateManager.WaitFor(AudioManager.Play(_audioToDownload));

                    break;

                case 7:
                    StateManager.WaitFor(Delay(1000));
                    break;

                case 8:
                    if (Student.L1 != Language.English)
                    {
                        // The definition translation button becomes pressable for every
                        // non-English learner. Narration 5, played only on a first-ever run, makes
                        // it flash.
                        _defTransBtn.Enable();
                        
                        if (IsFirstTimeEver && _wordNum == 0)
                        {
                            StateManager.WaitFor(AudioManager.Play(_instructionalAudio[5]));
                            StateManager.WaitFor(Delay(500));
                        }
                        
                    }

                    break;

                case 9:
                    // Narration 6 in this state makes the matching title flash. The Active
                    // matching title is now the way forward into MatchingGameSetup.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructionalAudio[6]));
                    ShowMatchingActiveButton();
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Detour that plays the translated word and then the translated definition, then returns
        /// to _returnState/_returnInteraction saved by the button or title handler.
        /// </summary>
        [State(DefinitionTranslationStateIndex)]
        public void DefinitionTranslation()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    // Stops the flashing that narration 5 may have started.
                    _defTransBtn.StopFlashing();

                    // Translated word clip, played in step 1 while the word is highlighted.
                    _audioToDownload = InitializeAudio(_tronData[_wordNum][TargetWordTranslatedAudio], AudioType.Translation);
                    break;

                case 1:
                    // The button stays grayed for the whole detour and is ungrayed in step 3.
                    _defTransBtn.Gray();
                    _targetWordText.HighlightAllText();
                    StateManager.WaitFor(AudioManager.Play(_audioToDownload));


                    _audioToDownload = InitializeAudio(_tronData[_wordNum][DefinitionTranslatedAudio], AudioType.Translation);
                    break;

                case 2:
                    // The word highlight is cleared before the definition takes its turn, so only
                    // one text is marked at a time.
                    _targetWordText.UnHighlightAllText();
                    _defTransBtn.Unhighlight();
                    _definitionText.HighlightAllText();
                    StateManager.WaitFor(AudioManager.Play(_audioToDownload));
                    break;

                case 3:
                    _definitionText.UnHighlightAllText();
                    _defTransBtn.Ungray();
                    break;

                case 4:
                    // Returns to the exact saved interaction, so the interrupted step runs again
                    // from its start.
                    StateManager.GoToState(_returnState, _returnInteraction);
                    // The definition translation button sets _enableUserInput to true before
                    // entering, so input comes back on after the return.
                    if (_enableUserInput)
                    {
                        EnableUserInput(15000);
                    }

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Sets up the cloze task: two sentences in a random order, one correct, and the target
        /// word made draggable onto them.
        /// </summary>
        [State(PutWordInSentenceStateIndex)]
        public void PutWordInSentence()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Each visit to the sentence task starts eligible for the yellow bit again. A
                    // wrong drop clears this.
                    _canReceiveBoosterBits = true;
                    _previousState = PutWordInSentenceStateIndex;

                    DisableUserInput(true);
                    // -1 means no sentence audio is playing yet, so the first hover always starts
                    // playback.
                    _indexSentencePlaying = -1;
                    // The door closes over whatever section was showing; the swap happens in the
                    // next step.
                    PlayDoorCloseAnimation();

                    break;

                case 1:
                    // Switches the screen to the sentence box and makes the definition and
                    // matching titles pressable from here.
                    HideDefinitionBox();
                    HideMatchingBox();
                    ShowSentenceBox();
                    EnableDefinitionButtons();
                    EnableMatchingButtons();
                    break;

                case 2:
                    // Picks 0 or 1 for the correct sentence; the other slot always gets the
                    // incorrect one.
                    _correctLocation = RandomFactory.Next(2);
                    _incorrectLocation = (_correctLocation == 0) ? 1 : 0;

                    // Texts from a previous visit are unsubscribed before disposal so their press
                    // handler does not fire on disposed objects.
                    foreach (IText text in _clozeSentenceTexts)
                    {
                        text.Pressed -= OnSentencePressed;
                        text.Dispose();
                    }

                    _clozeSentenceTexts.Clear();

                    // Clips from a previous visit are disposed too; new clips with fresh handlers
                    // are created below.
                    foreach (IAudio audio in _sentenceAudio)
                    {
                        audio.Dispose();
                    }

                    _sentenceAudio.Clear();

                    // Slot 0 is the upper sentence and slot 1 the lower. Which one holds the
                    // correct sentence was chosen above.
                    for (int i = 0; i < 2; i++)
                    {
                        _clozeSentenceTexts.Add(InitializeText(string.Empty));
                        _clozeSentenceTexts[i].FontFamily = FontFamily.DynaPuffSemi;
                        _clozeSentenceTexts[i].TextAlignment = TextAlignment.Left;
                        // Presses and collisions count only over the drawn text, not over the
                        // whole text box.
                        _clozeSentenceTexts[i].PressEventRegionType = TextPressEventRegionType.ExactTextSize;
                        _clozeSentenceTexts[i].ZIndex = SentenceZIndex;
                        _clozeSentenceTexts[i].FontSize = 26;
                        _clozeSentenceTexts[i].SetColor(Colors.Black);
                        _clozeSentenceTexts[i].SetHighlightColor(232, 83, 15);
                        _clozeSentenceTexts[i].Unhighlight();
                        
                        // The press handler, drag handler and cue handler read the index,
                        // correctness and audio from these Vars instead of from the list position.
                        _clozeSentenceTexts[i].Vars["index"] = i;
                        _clozeSentenceTexts[i].Vars["isCorrect"] = (i == _correctLocation);
                        
                        _clozeSentenceTexts[i].Enable();
                        _clozeSentenceTexts[i].Pressed += OnSentencePressed;

                        if (i == 0)
                        {
                            // The text is inset by SentenceOffset on both sides of its highlight,
                            // like the definition text.
                            _clozeSentenceTexts[i].Location = new Point(SentenceBox1HighlightLocation.X + SentenceOffset, SentenceBox1HighlightLocation.Y);
                            _clozeSentenceTexts[i].Width = _sentenceBoxHighlight1.Width - (SentenceOffset*2);
                            _clozeSentenceTexts[i].Height = _sentenceBoxHighlight1.Height;
                        }
                        else
                        {
                            _clozeSentenceTexts[i].Location = new Point(SentenceBox2HighlightLocation.X + SentenceOffset, SentenceBox2HighlightLocation.Y);
                            // Both slots use the size of the first highlight; both highlights are
                            // loaded from the same image.
                            _clozeSentenceTexts[i].Width = _sentenceBoxHighlight1.Width - (SentenceOffset*2);
                            _clozeSentenceTexts[i].Height = _sentenceBoxHighlight1.Height;
                        }

                        _clozeSentenceTexts[i].VerticalContentAlignment = VerticalContentAlignment.Middle;

                        // The correct slot gets the correct sentence and its clip, and the other
                        // slot gets the incorrect pair. _sentenceAudio[i] always matches slot i
                        // because the list was cleared and is filled in slot order.
                        if ((bool) _clozeSentenceTexts[i].Vars["isCorrect"])
                        {
                            _clozeSentenceTexts[i].SetText(_tronData[_wordNum][CorrectSentence]);
                            _sentenceAudio.Add(InitializeAudio(_tronData[_wordNum][CorrectSentenceAudio]));
                        }
                        else
                        {
                            _clozeSentenceTexts[i].SetText(_tronData[_wordNum][IncorrectSentence]);
                            _sentenceAudio.Add(InitializeAudio(_tronData[_wordNum][IncorrectSentenceAudio]));
                        }

                        // Cue-point instance counts start over with each playback, so repeated
                        // words are highlighted from the first occurrence again.
                        _sentenceAudio[i].Started += (sender, args) =>
                        {
                            _wordInstances.Clear();
                        };

                        // A copy is needed because a for-loop variable is shared across
                        // iterations; without it, every closure would see the final value 2.
                        int index = i;
                        _sentenceAudio[i].Stopped += (sender, args) =>
                        {
                            _clozeSentenceTexts[index].UnHighlightAllText();
                        };

                        // Cue points in the clip highlight the spoken words in the slot stored in
                        // _indexSentencePlaying.
                        _sentenceAudio[i].CuePointReached += SentenceAudioOnCuePointReached;

                        // The text carries its own clip, so the hover and press handlers start the
                        // right one without looking it up by position.
                        _clozeSentenceTexts[i].Vars["sentenceAudio"] = _sentenceAudio[i];
                    }

                    // Attaches the drag handlers. On later visits for the same word it returns at
                    // once, because the handlers are already attached.
                    SetupTargetWord();

                    break;

                case 3:
                    // The door opens on the new sentences.
                    PlayDoorOpenAnimation();
                    // A TargetType of "word" (any case) picks slot 26; any other value picks slot
                    // 27.
                    _audioToDownload = _phraseOrWord.ToLower() == "word" ? _instructionalAudio[26] : _instructionalAudio[27];

                    break;

                case 4:
                    // The word becomes draggable; its drop handler decides the next state.
                    _targetWordText.Dragging.IsEnabled = true;
                    _targetWordText.Enable();

                    // Input turns on here for every word except the one at index 1, where it turns
                    // on only in step 5, with the instruction.
                    if (_wordNum != 1)
                    {
                        EnableUserInput(15000);
                    }
                    break;

                case 5:
                    // Played without WaitFor, so the script idles in the default while the learner
                    // can already drag. Narration 26 or 27 shows the word highlight, and 26b
                    // lights both boxes and then starts the word flashing.
                    AudioManager.PlayInstruction(InitializeAudioSequence(_audioToDownload, _intoTheCorrectSentence));
                    EnableUserInput(15000);
                    
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Reached by a correct drop or after PutWordInSentenceIncorrect. It awards the bit, shows
        /// the completed sentence with the word highlighted and reads it, then closes the door and
        /// moves to MoreWords.
        /// </summary>
        [State(PutWordInSentenceCorrectStateIndex)]
        public void PutWordInSentenceCorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _previousState = PutWordInSentenceCorrectStateIndex;

                    DisableUserInput(true);
                    
                    // A yellow bit is awarded when no wrong sentence was chosen on this visit, and
                    // a pink bit otherwise.
                    if (_canReceiveBoosterBits)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
                    }

                    if (!_canReceiveBoosterBits)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Pink);
                    }

                    // Stops the flashing that PutWordInSentenceIncorrect starts on the correct
                    // sentence.
                    _clozeSentenceTexts[_correctLocation].StopFlashing();
                    _clozeSentenceTexts[_correctLocation].Unhighlight();

                    // The other sentence is grayed and both are disabled, so presses no longer
                    // replay them.
                    _clozeSentenceTexts[_incorrectLocation].Gray();
                    _clozeSentenceTexts[0].Disable();
                    _clozeSentenceTexts[1].Disable();

                    // Lights the highlight of the slot that holds the correct sentence.
                    if (_correctLocation == 0)
                    {
                        _sentenceBoxHighlight1.Visible = true;
                    }
                    else
                    {
                        _sentenceBoxHighlight2.Visible = true;
                    }

                    // Shows the sentence with the gap filled and the target word highlighted.
                    _completeText = GetCompleteSentenceText(_wordNum);
                    _clozeSentenceTexts[_correctLocation].SetText(_completeText);
                    _clozeSentenceTexts[_correctLocation].HighlightText(_tronData[_wordNum][TargetWord], 1, false, true, true, 0);

                    // For DataSet 15, on its first word only, the completed sentence is drawn at
                    // 18 instead of 26.
                    if (DataSet == 15 && _wordNum == 0)
                    {
                        _clozeSentenceTexts[_correctLocation].FontSize = 18;
                    }

                    // The happy sound plays while the completed-sentence clip is loaded.
                    StateManager.WaitFor(AudioManager.PlaySfx(_happyTronSfx, 0.5f));

                    // Plays the filled-in recording. Its name is the cloze audio name with "cloze"
                    // changed to "cloze_b".
                    _audioToDownload = InitializeAudio(GetCompleteSentenceAudio(_wordNum));

                    break;

                case 1:
                    // Clears word counts left over from hover playback before the full sentence
                    // plays with cue highlighting.
                    _wordInstances.Clear();
                    break;

                case 2:
                    // The completed sentence is read in full before the pause and the door close.
                    StateManager.WaitFor(AudioManager.Play(_audioToDownload));

                    break;

                case 3:
                    // A pause after the completed sentence, before the door closes.
                    StateManager.WaitFor(Delay(2000));
                    break;

                case 4:
                    // The sentence title becomes pressable, and the door closes before the screen
                    // is cleared.
                    ShowSentenceActiveButton();
                    PlayDoorCloseAnimation();

                    break;

                case 5:
                    // Turns off the highlight lit in step 0.
                    if (_correctLocation == 0)
                    {
                        _sentenceBoxHighlight1.Visible = false;
                    }
                    else
                    {
                        _sentenceBoxHighlight2.Visible = false;
                    }

                    // The target word returns to its plain, visible resting state.
                    _targetWordText.Unhighlight();
                    _targetWordText.StopFlashing();

                    _targetWordText.Visible = true;

                    break;

                case 6:
                    // Both sentences are hidden and reset. They stay in the list until the next
                    // visit to the sentence task disposes them.
                    for (int i = 0; i < 2; i++)
                    {
                        _clozeSentenceTexts[i].Disable();
                        _clozeSentenceTexts[i].Ungray();
                        _clozeSentenceTexts[i].Visible = false;
                    }

                    break;

                case 7:
                    // The word stays disabled until CreateTargetWord replaces it for the next
                    // word.
                    _targetWordText.Disable();
                    break;

                case 8:
                    // Hands over to the celebration and the next word.
                    StateManager.GoToState(MoreWordsStateIndex);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Reached by dropping the word on the wrong sentence. It shows that sentence with the word
        /// filled in while narration 7 plays, points to the correct one with narration 8, and then
        /// continues to PutWordInSentenceCorrect.
        /// </summary>
        [State(PutWordInSentenceIncorrectStateIndex)]
        public void PutWordInSentenceIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _previousState = PutWordInSentenceIncorrectStateIndex;

                    DisableUserInput(true);
                    // The correct sentence is grayed while the wrong one is read back with the
                    // word in it.
                    _clozeSentenceTexts[_correctLocation].Gray();

                    // One wrong choice forfeits the yellow bit for this visit.
                    _canReceiveBoosterBits = false;
                    // With correct set to false, this builds the text from IncorrectSentence
                    // instead.
                    string inCorrectCompleteSentence = GetCompleteSentenceText(_wordNum, false);
                    _clozeSentenceTexts[_incorrectLocation].SetText(inCorrectCompleteSentence);
                    
                    StateManager.WaitFor(AudioManager.Play(_instructionalAudio[7]));

                    break;

                case 1:
                    // Restores the gap in the wrong sentence, then flashes the correct one before
                    // moving on to the correct state.
                    _clozeSentenceTexts[_incorrectLocation].SetText(_tronData[_wordNum][IncorrectSentence]);
                    _clozeSentenceTexts[_incorrectLocation].Gray();
                    _clozeSentenceTexts[_correctLocation].Ungray();
                    _clozeSentenceTexts[_correctLocation].StartFlashing();

                    StateManager.WaitFor(AudioManager.Play(_instructionalAudio[8]));

                    break;

                case 2:

                    // The flashing started in step 1 stops before the correct state, which also
                    // stops it.
                    _clozeSentenceTexts[_correctLocation].StopFlashing();

                    break;

                case 3:
                    // Because _canReceiveBoosterBits was cleared above, the correct state awards a
                    // pink bit.
                    StateManager.GoToState(PutWordInSentenceCorrectStateIndex);

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Builds and places a fresh set of four tiles for the current word, then starts the game.
        /// </summary>
        [State(MatchingGameSetupStateIndex)]
        public void MatchingGameSetup()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _previousState = MatchingGameSetupStateIndex;
                    // After this flag is set, the matching title button resumes the game instead
                    // of rebuilding the tiles.
                    _hasStartedMatchingGame = true;
                    // A fresh board is eligible for the yellow bit until a wrong tile is dropped.
                    _canReceiveBoosterBits = true;

                    // The door closes over the previous section while the tiles are rebuilt.
                    PlayDoorCloseAnimation();
                    DisableUserInput(true);

                    break;

                case 1:
                    // Disposes the previous word's tiles and loads four new sets. It must run
                    // before the next step, which places and wires them.
                    CreateNextMatchingTiles();
                    break;

                case 2:
                    SetupNextMatchingTiles();
                    break;

                case 3:
                    // The title handler set _playDoorCloseAnimation to false before entering
                    // setup, so MatchingGame does not close the door a second time.
                    StateManager.GoToState(MatchingGameStateIndex);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Shows the board and reads the prompt. It is entered from setup, from the matching title
        /// when a started board is resumed, or on return from a word translation detour.
        /// </summary>
        [State(MatchingGameStateIndex)]
        public void MatchingGame()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _previousState = MatchingGameStateIndex;

                    // When returning from a translation detour, input is left on; otherwise it is
                    // turned off for the intro of this state.
                    if (!_enableUserInput)
                    {
                        DisableUserInput(true);    
                    }

                    // The door closes only when resuming a game already in progress. A fresh game
                    // arrives from setup, where the door was already closed.
                    if (_playDoorCloseAnimation)
                    {
                        PlayDoorCloseAnimation();
                    }
                    else
                    {
                        break;
                    }

                    break;

                case 1:
                    // Swaps to the matching box, marks the matching title as the section on
                    // screen, and makes the other two titles pressable.
                    HideDefinitionBox();
                    ShowMatchingBox();
                    ShowMatchingOnButton();
                    EnableDefinitionButtons();
                    EnableSentenceButtons();

                    PlayDoorOpenAnimation();
                    // The prompt clip for this row, played in the next step.
                    _audioToDownload = InitializeAudio(_tronData[_wordNum][MatchingGamePromptAudio]);
                    break;

                case 2:
                    // On a first-ever run, input waits until the prompt has finished (interaction
                    // 3). Otherwise the learner can act while it plays.
                    if (!IsFirstTimeEver)
                    {
                        EnableUserInput(15000);
                    }

                    // The prompt is remembered so the audio handlers can highlight the tiles
                    // exactly while it plays.
                    _audioToPlay = _audioToDownload;
                    // Not waited on. The sequence is the prompt followed by narration 28, whose
                    // Started and Stopped handlers show and hide the free drop targets.
                    AudioManager.PlayInstruction(InitializeAudioSequence(_audioToPlay, _instructionalAudio[28]));

                    break;

                case 3:
                    EnableUserInput(15000);

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// After the first wrong tile, the learner is sent back to the definition, hears the word
        /// and its definition again, and is then pointed back to matching.
        /// </summary>
        [State(MatchingGameFirstIncorrectStateIndex)]
        public void MatchingGameFirstIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _previousState = MatchingGameFirstIncorrectStateIndex;

                    DisableUserInput(true);
                    // Any wrong tile forfeits the yellow bit for this word's matching game.
                    _canReceiveBoosterBits = false;
                    // Narration 10 and a short pause play before the board is swapped out.
                    StateManager.WaitFor(AudioManager.Play(_instructionalAudio[10]));
                    StateManager.WaitFor(Delay(500));

                    break;

                case 1:
                    // The door closes before the definition replaces the board.
                    PlayDoorCloseAnimation();

                    break;

                case 2:
                    // The bell plays while the definition box, its title and the flashing overlay
                    // are put on screen.
                    StateManager.WaitFor(AudioManager.PlaySfx(_tronBellSfx, 0.5f));

                    HideMatchingBox();
                    ShowDefinitionBox();
                    ShowDefinitionOnButton();
                    // Flashes the definition title to show which section is being revisited.
                    _definitionTitleHi.Visible = true;
                    _definitionTitleHi.StartFlashing();

                    break;

                case 3:
                    // The door opens on the definition while the overlay flashes.
                    PlayDoorOpenAnimation();

                    break;

                case 4:

                    _definitionTitleHi.StopFlashing();
                    _definitionTitleHi.Visible = false;

                    // Narration 11 plays, then the word clip is loaded for the next step.
                    StateManager.WaitFor(AudioManager.Play(_instructionalAudio[11]));

                    _audioToDownload = InitializeAudio(_tronData[_wordNum][TargetWordAudio]);

                    break;

                case 5:
                    // The target word is highlighted while its clip plays and cleared before the
                    // definition clip.
                    _targetWordText.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_audioToDownload));

                    _audioToDownload = InitializeAudio(_tronData[_wordNum][DefinitionAudio]);

                    break;

                case 6:
                    _targetWordText.Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_audioToDownload));

                    break;

                case 7:
                    StateManager.WaitFor(AudioManager.Play(_instructionalAudio[12]));

                    break;

                case 8:
                    // Narration 6 in this state flashes the matching title. Pressing it resumes
                    // the started board, because _hasStartedMatchingGame is already true.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructionalAudio[6]));
                    ShowMatchingActiveButton();
                    EnableUserInput(15000);

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Reached on a wrong drop after the first one. The board stays on screen; narration 13
        /// plays, then narrations 12 and 28 repeat the instruction while input is already back on.
        /// </summary>
        [State(MatchingGameSecondIncorrectStateIndex)]
        public void MatchingGameSecondIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _previousState = MatchingGameSecondIncorrectStateIndex;
                    DisableUserInput(true);

                    StateManager.WaitFor(AudioManager.Play(_instructionalAudio[13]));
                    break;

                case 1:
                    // Narration 12 highlights the enabled tiles here, since this is not the
                    // first-incorrect state, and narration 28 shows the free drop targets.
                    AudioManager.PlayInstruction(InitializeAudioSequence(_instructionalAudio[12], _instructionalAudio[28]));
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Reached on the first correct drop. Narration 15 plays and input comes back, then the
        /// prompt is repeated with narration 16 in front of it.
        /// </summary>
        [State(MatchingGameFirstCorrectStateIndex)]
        public void MatchingGameFirstCorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _previousState = MatchingGameFirstCorrectStateIndex;
                    // Input is off only for narration 15; step 2 turns it back on.
                    DisableUserInput(true);

                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_instructionalAudio[15]));

                    break;

                case 2:
                    EnableUserInput(15000);
                    // The prompt clip is loaded for the next step.
                    _audioToDownload = InitializeAudio(_tronData[_wordNum][MatchingGamePromptAudio]);

                    break;

                case 3:
                    _audioToPlay = _audioToDownload;
                    // The plain Play call here does not record an instruction. The next step sets
                    // the replayable instruction to the prompt plus drag audio, without the first
                    // clip.
                    AudioManager.Play(InitializeAudioSequence(_instructionalAudio[16], _audioToPlay, _instructionalAudio[28]));

                    break;

                case 4:
                    AudioManager.SetLastInstruction(new AudioSequence(_audioToPlay, _instructionalAudio[28]));
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Reached on the second correct drop. It awards the bit, shows only the correct tiles and
        /// points to the sentence task.
        /// </summary>
        [State(MatchingGameDoneStateIndex)]
        public void MatchingGameDone()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _previousState = MatchingGameDoneStateIndex;
                    // From now on, the matching title opens the showoff view instead of the game.
                    _matchingGameDone = true;

                    // The same reward rule as the sentence task: yellow when no wrong tile was
                    // dropped since setup, pink otherwise.
                    if (_canReceiveBoosterBits)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
                    }
                    else if (!_canReceiveBoosterBits)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Pink);
                    }

                    // Narration 15 and a pause run with input off.
                    StateManager.WaitFor(AudioManager.Play(_instructionalAudio[15]));
                    DisableUserInput(true);

                    StateManager.WaitFor(Delay(1500));
                    break;

                case 1:
                    // Leaves the correct tiles on their normal face and switches each distractor
                    // to its dimmed copy, whether or not it was dropped.
                    ShowOnlyCorrectMatching();
                    ShowSentenceActiveButton();
                    // Narration 6 in this state flashes the sentence title, which is now the way
                    // forward.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructionalAudio[6]));
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Reviews the finished or partly played matching board without changing its state.
        /// </summary>
        [State(MatchingGameShowoffStateIndex)]
        public void MatchingGameShowoff()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    PlayDoorCloseAnimation();

                    // Clears any sentence highlight left from the sentence task.
                    _sentenceBoxHighlight1.Visible = false;
                    _sentenceBoxHighlight2.Visible = false;
                    break;

                case 1:
                    // The definition and sentence boxes are hidden and the board is shown; the
                    // sentence title becomes pressable.
                    HideDefinitionBox();
                    HideSentenceBox();
                    ShowMatchingBox();
                    ShowSentenceActiveButton();

                    if (_matchingGameDone)
                    {
                        ShowOnlyCorrectMatching();
                    }
                    else
                    {
                        ShowMatchingBox();
                    }

                    break;

                case 2:
                    PlayDoorOpenAnimation();
                    StateManager.WaitFor(Delay(1000));
                    break;

                case 3:
                    // The prompt plays and input returns; the state then idles until a title is
                    // pressed.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructionalAudio[6]));
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Celebrates the word, advances _wordNum, and either restarts IntroVideo at the per-word
        /// step or ends the activity.
        /// </summary>
        [State(MoreWordsStateIndex)]
        public void MoreWords()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _previousState = MoreWordsStateIndex;
                    // The plain definition box is turned on as the backdrop for the reward
                    // animation.
                    _definitionBox.Visible = true;
                    HideMatchingBox();
                    HideSentenceBox();
                    // All three title pairs are hidden; IntroVideo shows the definition title
                    // again for the next word.
                    HideDefinitionButtons();
                    HideMatchingButtons();
                    HideSentenceButtons();

                    // Per-word progress flags are reset so the next word starts with fresh setup
                    // for matching.
                    _hasStartedMatchingGame = false;
                    _matchingGameDone = false;

                    // Both sentences are hidden; the sentence task disposes them on its next
                    // visit.
                    _clozeSentenceTexts[0].Visible = false;
                    _clozeSentenceTexts[1].Visible = false;

                    // Next(3)+1 gives 1..3. This picks DSV_Alex_19..21 together with the matching
                    // DSV_congrats_1..3 animation.
                    int randomCongratsNumber = RandomFactory.Next(3)+1;
                    _congratsExclamation = InitializeAudio("DSV_Alex_" + (18 + randomCongratsNumber));
                    _congratsMusic = InitializeAudio("DSV_congratsmusic", AudioType.Sfx);

                    _rewardAnimation = InitializeAnimation("DSV_congrats_" + randomCongratsNumber);
                    break;

                case 1:
                    // The door opens, revealing the backdrop before the animation is placed.
                    PlayDoorOpenAnimation();
                    // The animation is resized a step before it is placed, because placement uses
                    // its width.
                    _rewardAnimation.Resize(0.75);
                    break;

                case 2:
                    // Centers the animation horizontally in the definition box and places it a
                    // quarter of the way down. For example, a box 600 wide with an animation 300
                    // wide gives an offset of 150.
                    _rewardAnimation.Location = new Point(BoxHighlightLocation.X + (_definitionBoxHi.Width - _rewardAnimation.Width)/2, BoxHighlightLocation.Y + (_definitionBoxHi.Height/4));
                    _rewardAnimation.ZIndex = 14;
                    // This step waits on the animation, the exclamation and the music, all three.
                    StateManager.WaitFor(_rewardAnimation.Play(true));
                    StateManager.WaitFor(AudioManager.Play(_congratsExclamation));
                    StateManager.WaitFor(AudioManager.PlaySfx(_congratsMusic, 0.5f));
                    break;

                case 3:
                    // The "more words" line plays only when there is another row left.
                    if (_wordNum + 1 < _tronData.Length)
                    {
                        StateManager.WaitFor(AudioManager.Play(_instructionalAudio[17]));
                    }
                    else
                    {
                        break;
                    }

                    break;

                case 4:
                    // The door closes before the old word is cleared.
                    PlayDoorCloseAnimation();
                    break;

                case 5:
                    // This word's animation is disposed; the next word creates its own.
                    _rewardAnimation.Dispose();
                    // Clears the word on screen; CreateTargetWord replaces the text object itself.
                    _targetWordText.SetText("");

                    if (Student.L1 != Language.English)
                    {
                        // The translation buttons stay disabled until the next word enables them
                        // again.
                        _defTransBtn.Disable();
                        _wordTransBtn.Disable();
                    }

                    _correctTileHi1.Visible = false;
                    _correctTileHi2.Visible = false;
                    // Incremented before the end check in the next step. When the last row is
                    // done, _wordNum equals _tronData.Length.
                    _wordNum++;
                    break;

                case 6:
                    if (_wordNum >= _tronData.Length)
                    {
                        // All rows are done. For example, after the third word of a three-row set,
                        // _wordNum has become 3, which is not below 3.
                        StateManager.GoToState(GameOverStateIndex);
                    }
                    else
                    {
                        // Input stays off for the jump back into the word introduction.
                        DisableUserInput(true);
                        // Interaction 3 skips asset loading and handler wiring, which would
                        // otherwise subscribe the handlers a second time.
                        StateManager.GoToState(IntroVideoStateIndex, 3);
                    }

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(GameOverStateIndex)]
        public void GameOver()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The title text takes the place of the word, in a different color, and the
                    // text is disabled.
                    _targetWordText.SetText("Word-A-Tron");
                    _targetWordText.SetColor(226, 200, 186);
                    _targetWordText.Disable();
                    _wordTransBtn.Visible = false;

                    // All titles are hidden, leaving the LetsGo nav button as the control the
                    // closing narration points at.
                    HideDefinitionButtons();
                    HideMatchingButtons();
                    HideSentenceButtons();
                    break;

                case 1:
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    // Narration 18 highlights the LetsGo nav button while it plays.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructionalAudio[18]));
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Opened by the definition title outside the intro. It closes the door, puts the
        /// definition back on screen, rereads the word and definition, then idles at the prompt
        /// until another title is pressed.
        /// </summary>
        [State(DefinitionShowoffStateIndex)]
        public void DefinitionShowoff()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    // Stops the flashing that narration 5 may have started.
                    _defTransBtn.StopFlashing();

                    _audioToDownload = InitializeAudio(_tronData[_wordNum][TargetWordAudio]);

                    PlayDoorCloseAnimation();
                    break;

                case 1:
                    // ShowDefinitionBox uses the current word's _useIconBox and _icon, so the
                    // layout matches what DefineWordOrPhrase built.
                    HideMatchingBox();
                    HideSentenceBox();
                    ShowDefinitionBox();
                    PlayDoorOpenAnimation();

                    StateManager.WaitFor(AudioManager.Play(_audioToDownload));

                    _audioToDownload = InitializeAudio(_tronData[_wordNum][DefinitionAudio]);

                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_audioToDownload));
                    StateManager.WaitFor(Delay(1000));

                    break;

                case 3:
                    // Input returns after the prompt, so the learner can press a title to move on.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructionalAudio[6]));
                    EnableUserInput(15000);

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Plays the translated target word, then returns to the saved state and interaction.
        /// </summary>
        [State(WordTranslationStateIndex)]
        public void WordTranslation()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Input is off and the button grayed while the translation plays; step 2
                    // undoes the gray and the highlight.
                    DisableUserInput(true);

                    _wordTransBtn.Gray();

                    _targetWordText.HighlightAllText();

                    // The translated word clip is loaded here and played in the next step.
                    _audioToDownload = InitializeAudio(_tronData[_wordNum][TargetWordTranslatedAudio], AudioType.Translation);

                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_audioToDownload));

                    break;

                case 2:
                    _wordTransBtn.Ungray();

                    _targetWordText.UnHighlightAllText();

                    break;

                // GoToState followed by GoToInteraction lands on the saved interaction, for
                // example 100 when the press came during the intro script.
                case 3:
                    StateManager.GoToState(_returnState);
                    StateManager.GoToInteraction(_returnInteraction);

                    // _enableUserInput is false only when the press came during the intro script.
                    // In that case, step 101 turns input on after its own prompt.
                    if(_enableUserInput)
                    {
                        EnableUserInput(15000);
                    }

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Makes the definition title pressable: the On button is hidden and disabled, and the
        /// Active button is shown and enabled.
        /// </summary>
        private void ShowDefinitionActiveButton()
        {
            _definitionTitleOnBtn.Visible = false;
            _definitionTitleOnBtn.Disable();

            _definitionTitleActiveBtn.Visible = true;
            _definitionTitleActiveBtn.Enable();
        }

        /// <summary>
        /// Marks the definition as the section on screen: the On button is shown but disabled, and
        /// the Active button is hidden and disabled.
        /// </summary>
        private void ShowDefinitionOnButton()
        {
            _definitionTitleOnBtn.Visible = true;
            _definitionTitleOnBtn.Disable();

            _definitionTitleActiveBtn.Visible = false;
            _definitionTitleActiveBtn.Disable();
        }

        /// <summary>
        /// Hides and disables both definition title buttons.
        /// </summary>
        private void HideDefinitionButtons()
        {
            _definitionTitleOnBtn.Visible = false;
            _definitionTitleOnBtn.Disable();

            _definitionTitleActiveBtn.Visible = false;
            _definitionTitleActiveBtn.Disable();
        }

        /// <summary>
        /// Disables both definition title buttons and leaves their visibility as it is.
        /// </summary>
        private void DisableDefinitionButtons()
        {
            _definitionTitleOnBtn.Disable();
            _definitionTitleActiveBtn.Disable();
        }

        /// <summary>
        /// Enables both definition title buttons, including whichever one is hidden.
        /// </summary>
        private void EnableDefinitionButtons()
        {
            _definitionTitleOnBtn.Enable();
            _definitionTitleActiveBtn.Enable();
        }

        /// <summary>
        /// Matching counterpart of ShowDefinitionActiveButton. HideMatchingBox also calls it, so
        /// hiding the board makes the matching title pressable.
        /// </summary>
        private void ShowMatchingActiveButton()
        {
            _matchingTitleOnBtn.Visible = false;
            _matchingTitleOnBtn.Disable();

            _matchingTitleActiveBtn.Visible = true;
            _matchingTitleActiveBtn.Enable();
        }

        /// <summary>
        /// Marks matching as the section on screen, with the On button shown but disabled.
        /// </summary>
        private void ShowMatchingOnButton()
        {
            _matchingTitleOnBtn.Visible = true;
            _matchingTitleOnBtn.Disable();

            _matchingTitleActiveBtn.Visible = false;
            _matchingTitleActiveBtn.Disable();
        }

        /// <summary>
        /// Hides and disables both matching titles, as at the start of each word and in MoreWords
        /// and GameOver.
        /// </summary>
        private void HideMatchingButtons()
        {
            _matchingTitleOnBtn.Visible = false;
            _matchingTitleOnBtn.Disable();

            _matchingTitleActiveBtn.Visible = false;
            _matchingTitleActiveBtn.Disable();
        }

        /// <summary>
        /// Disables both matching titles without changing which one is visible; used when the On
        /// title is pressed.
        /// </summary>
        private void DisableMatchingButtons()
        {
            _matchingTitleOnBtn.Disable();
            _matchingTitleActiveBtn.Disable();
        }

        /// <summary>
        /// Enables both matching titles. It is called when the sentence task opens, so the learner
        /// can return to the board.
        /// </summary>
        private void EnableMatchingButtons()
        {
            _matchingTitleOnBtn.Enable();
            _matchingTitleActiveBtn.Enable();
        }

        /// <summary>
        /// Marks the sentence task as the section on screen; used by the Active sentence title's
        /// press handler.
        /// </summary>
        private void ShowSentenceOnButton()
        {
            _sentenceTitleOnBtn.Visible = true;
            _sentenceTitleOnBtn.Disable();

            _sentenceTitleActiveBtn.Visible = false;
            _sentenceTitleActiveBtn.Disable();
        }

        /// <summary>
        /// Makes the sentence title pressable. The correct-sentence, matching-done and review
        /// states use it to point onward.
        /// </summary>
        private void ShowSentenceActiveButton()
        {
            _sentenceTitleOnBtn.Visible = false;
            _sentenceTitleOnBtn.Disable();

            _sentenceTitleActiveBtn.Visible = true;
            _sentenceTitleActiveBtn.Enable();
        }

        /// <summary>
        /// Hides and disables both sentence titles.
        /// </summary>
        private void HideSentenceButtons()
        {
            _sentenceTitleOnBtn.Visible = false;
            _sentenceTitleOnBtn.Disable();

            _sentenceTitleActiveBtn.Visible = false;
            _sentenceTitleActiveBtn.Disable();
        }

        /// <summary>
        /// Disables both sentence titles without changing their visibility.
        /// </summary>
        private void DisableSentenceButtons()
        {
            _sentenceTitleOnBtn.Disable();
            _sentenceTitleActiveBtn.Disable();
        }

        /// <summary>
        /// Enables both sentence titles; MatchingGame calls it when the board is shown.
        /// </summary>
        private void EnableSentenceButtons()
        {
            _sentenceTitleOnBtn.Enable();
            _sentenceTitleActiveBtn.Enable();
        }

        /// <summary>
        /// Shows the sentence box and its texts, then hides the other two sections. On the very
        /// first visit the text list is still empty here, because PutWordInSentence builds the
        /// texts in the step after it calls this.
        /// </summary>
        private void ShowSentenceBox()
        {
            _sentenceBox.Visible = true;

            foreach (IText text in _clozeSentenceTexts)
            {
                text.Visible = true;
            }

            // Only one content box is shown at a time.
            HideDefinitionBox();
            HideMatchingBox();
        }

        /// <summary>
        /// Hides the sentence box and every cloze text, leaving the texts in the list.
        /// </summary>
        private void HideSentenceBox()
        {
            _sentenceBox.Visible = false;

            foreach (IText text in _clozeSentenceTexts)
            {
                text.Visible = false;
            }
        }

        /// <summary>
        /// Shows the definition in the layout chosen for the current word. _icon is read only when
        /// _useIconBox is true, and DefineWordOrPhrase sets both in the same step.
        /// </summary>
        private void ShowDefinitionBox()
        {
            if (_useIconBox)
            {
                _definitionIconBox.Visible = true;
                _definitionBox.Visible = false;
                _icon.Visible = true;
            }
            else
            {
                _definitionIconBox.Visible = false;
                _definitionBox.Visible = true;
            }

            // The definition text exists only after DefineWordOrPhrase has run for the first word.
            if (_definitionText != null)
            {
                _definitionText.Visible = true;
            }

            if (Student.L1 != Language.English)
            {
                _defTransBtn.Visible = true;
            }
        }

        /// <summary>
        /// Hides both layouts of the definition and its translation button; the plain box is hidden
        /// in every case.
        /// </summary>
        private void HideDefinitionBox()
        {
            // _icon is only guaranteed to exist when the icon layout is in use.
            if (_useIconBox)
            {
                _definitionIconBox.Visible = false;
                _icon.Visible = false;
            }

            _definitionBox.Visible = false;
            
            if (_definitionText != null)
            {
                _definitionText.Visible = false;
            }

            if (Student.L1 != Language.English)
            {
                _defTransBtn.Visible = false;
            }
        }

        /// <summary>
        /// A tile already dropped shows its normal face if it was correct and its dimmed copy if it
        /// was wrong. Untouched tiles show normally.
        /// </summary>
        private void ShowMatchingBox()
        {
            // The sentence box sprite is hidden directly rather than through HideSentenceBox, so
            // the cloze texts keep their current visibility here.
            HideDefinitionBox();
            _sentenceBox.Visible = false;

            for (int i = 0; i < _matchingTiles.Count; i++)
            {
                // The drop handler sets selectedAsAnswer on every tile that landed on a free
                // target, right or wrong.
                if ((bool)_matchingTiles[i].Vars["selectedAsAnswer"])
                {
                    if ((bool)_matchingItems[i].Vars["isCorrect"])
                    {
                        _matchingTiles[i].Visible = true;
                        _matchingTilesDim[i].Visible = false;
                    }
                    else
                    {
                        _matchingTiles[i].Visible = false;
                        _matchingTilesDim[i].Visible = true;
                    }
                }
                else
                {
                    // An untouched tile is shown; its dimmed copy is not changed here.
                    _matchingTiles[i].Visible = true;
                }
            }

            _matchingBox.Visible = true;
        }

        /// <summary>
        /// Final review view: each correct tile shows its normal face, each distractor its dimmed
        /// copy, and no tile stays highlighted.
        /// </summary>
        private void ShowOnlyCorrectMatching()
        {
            for (int i = 0; i < _matchingTiles.Count; i++)
            {
                // Decides by the item's correctness alone, not by whether the tile was dropped.
                if((bool)_matchingItems[i].Vars["isCorrect"])
                {
                    _matchingTiles[i].Visible = true;
                    _matchingTilesDim[i].Visible = false;
                }
                else
                {
                    _matchingTiles[i].Visible = false;
                    _matchingTilesDim[i].Visible = true;
                }

                // Clears any highlight a prompt left on a tile.
                _matchingTiles[i].Unhighlight();
            }

            _matchingBox.Visible = true;
        }

        /// <summary>
        /// Hiding the matching box also switches the matching title back to its active button.
        /// </summary>
        private void HideMatchingBox()
        {
            ShowMatchingActiveButton();

            // Hides every face of every tile and both drop targets. The board keeps its progress
            // in Vars and comes back through ShowMatchingBox.
            foreach (IGraphic tile in _matchingTiles)
            {
                tile.Visible = false;
            }

            foreach (IGraphic itemDim in _matchingTilesDim)
            {
                itemDim.Visible = false;
            }

            foreach (IGraphic tileHi in _matchingTilesHi)
            {
                tileHi.Visible = false;
            }

            _matchingBox.Visible = false;
            _correctTileHi1.Visible = false;
            _correctTileHi2.Visible = false;
        }

        /// <summary>
        /// Shows the open door and adds its animation and sound to the current interaction's waits.
        /// States call it and PlayDoorCloseAnimation on either side of a section swap.
        /// </summary>
        private void PlayDoorOpenAnimation()
        {
            _doorCloseAnimation.Visible = false;
            _doorOpenAnimation.Visible = true;
            StateManager.WaitFor(_doorOpenAnimation.Play(true));
            StateManager.WaitFor(AudioManager.PlaySfx(_doorOpenSfx, 0.5f));
        }

        /// <summary>
        /// The close counterpart. A state usually calls it in one step and changes the screen in
        /// the next, so the changes happen behind the closed door.
        /// </summary>
        private void PlayDoorCloseAnimation()
        {
            _doorOpenAnimation.Visible = false;
            _doorCloseAnimation.Visible = true;
            StateManager.WaitFor(_doorCloseAnimation.Play(true));
            StateManager.WaitFor(AudioManager.PlaySfx(_doorCloseSfx, 0.5f));
        }

        /// <summary>
        /// Returns the index of the first character that parses as a digit, or -1 when there is
        /// none (also for an empty array). For example, "ab3c" returns 2.
        /// </summary>
        public static int ContainsNumber(char[] ToSearch)
        {
            // Each character is parsed alone as a one-character string, so a sign such as '-' on
            // its own does not count as a number.
            for(int index = 0; index < ToSearch.Length; index++)
            {
                int output;
                if(Int32.TryParse(ToSearch[index].ToString(), out output))
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Column 10 is CorrectSentenceAudio. Every "cloze" in the name becomes "cloze_b", so
        /// "x_cloze" becomes "x_cloze_b".
        /// </summary>
        private string GetCompleteSentenceAudio(int wordnumber)
        {
            string completesentence = _tronData[wordnumber][10];
            completesentence = completesentence.Replace("cloze", "cloze_b");
            return completesentence;
        }

        private string GetCompleteSentenceText(int wordnumber, bool correct = true)
        {
            string completesentence = correct ? _tronData[_wordNum][CorrectSentence] : _tronData[_wordNum][IncorrectSentence];
            int start = completesentence.IndexOf('_');
            int end = completesentence.LastIndexOf('_');
            // With no underscore both indexes are -1, so Remove is called with a start of -1 and
            // throws ArgumentOutOfRangeException.
            completesentence = completesentence.Remove(start, end - start + 1);
            completesentence = completesentence.Insert(start, _tronData[wordnumber][TargetWord]);
            return completesentence;
        }

        /// <summary>
        /// Replaces the previous board with four fresh tile sets for the current row. It only
        /// creates sprites; SetupNextMatchingTiles places, styles and wires them.
        /// </summary>
        private void CreateNextMatchingTiles()
        {
            // A row with audio for the first correct item is treated as text tiles. "n/a" means
            // picture tiles, whose cells hold image names.
            _itemsAreText = _tronData[_wordNum][Correct1Audio] != "n/a";

            // The five lists are parallel and always the same length, so one index disposes a
            // whole tile set.
            for (int i = 0; i < _matchingTiles.Count; i++)
            {
                _matchingTiles[i].Dispose();
                _matchingTilesHi[i].Dispose();
                _matchingTilesDim[i].Dispose();
                _matchingItems[i].Dispose();
                _matchingItemsDim[i].Dispose();
            }

            _matchingTiles.Clear();
            _matchingTilesHi.Clear();
            _matchingTilesDim.Clear();
            _matchingItems.Clear();
            _matchingItemsDim.Clear();

            // One set per item. Text rows get empty texts that setup fills in later, and picture
            // rows load the image named in the item's column.
            for (int i = 0; i < 4; i++)
            {
                _matchingTiles.Add(InitializeGraphic("dsv_matching_tile", waitForDownload: true));
                _matchingTilesHi.Add(InitializeGraphic("dsv_matching_tile_hi", waitForDownload: true));
                _matchingTilesDim.Add(InitializeGraphic("dsv_matching_tile_dim", waitForDownload: true));

                if (_itemsAreText)
                {
                    _matchingItemsDim.Add(InitializeText(string.Empty));
                    _matchingItems.Add(InitializeText(string.Empty));
                }
                else
                {
                    // Item i reads column _itemTypes[i], so items 0 and 1 always come from the two
                    // correct columns.
                    _matchingItems.Add(InitializeGraphic(_tronData[_wordNum][_itemTypes[i]], waitForDownload: true));
                    _matchingItemsDim.Add(InitializeGraphic(_tronData[_wordNum][_itemTypes[i]], waitForDownload: true));
                }
            }
        }

        /// <summary>
        /// Places the tiles in shuffled slots, attaches their drag handlers and styles the items.
        /// It resets the drop targets and counters, so it must run once per fresh board and after
        /// CreateNextMatchingTiles.
        /// </summary>
        private void SetupNextMatchingTiles()
        {
            _locations = new[] {MatchingTileLocation1, MatchingTileLocation2, MatchingTileLocation3, MatchingTileLocation4};

            // The four positions are shuffled so the correct items, which are always indices 0 and
            // 1, appear at random places.
            _locations.Shuffle(RandomFactory);

            // A drop target filled by a correct tile no longer accepts drops or shows its
            // highlight.
            _correctTileHi1.Vars["filled"] = false;
            _correctTileHi2.Vars["filled"] = false;

            // Hides the new board and its targets and, as a side effect, makes the matching title
            // pressable; MatchingGame shows the board again.
            HideMatchingBox();

            for (int i = 0; i < 4; i++)
            {
                _matchingTilesDim[i].Location = _locations[i];
                _matchingTilesDim[i].ZIndex = TileZIndex;
                // The highlight frame is assigned as the tile's HighlightSprite; the press
                // handlers below highlight and unhighlight the tile.
                _matchingTiles[i].HighlightSprite = _matchingTilesHi[i];
                _matchingTiles[i].ZIndex = TileZIndex;
                _matchingTiles[i].Enable();
                // Every tile starts enabled and draggable; a drop on a free target disables the
                // dropped tile.
                _matchingTiles[i].Dragging.IsEnabled = true;

                _matchingTiles[i].Location = _locations[i];
                // The highlight frame sits TileBorder (10) up and to the left of the tile.
                _matchingTilesHi[i].Location = new Point(_matchingTiles[i].Location.X - TileBorder, _matchingTiles[i].Location.Y - TileBorder);

                _matchingTiles[i].Vars["originalLocation"] = _locations[i];
                // The tile and its dimmed copy share an index, so a handler can find the dimmed
                // twin and the item from the tile.
                _matchingTiles[i].Vars["index"] = _matchingTilesDim[i].Vars["index"] = i;
                // The chained assignment gives the tile and its dimmed copy the same value.
                _matchingTiles[i].Vars["selectedAsAnswer"] = _matchingTilesDim[i].Vars["selectedAsAnswer"] = false;

                // These handlers belong to this round's new tiles; the old tiles were disposed
                // along with their handlers.
                _matchingTiles[i].PressBegan += (sender, args) =>
                {
                    // Clears highlights left by a prompt, so only the pressed tile ends up
                    // highlighted. The tile is then set to TargetWordZIndex + 1, the largest
                    // draw-order value used, for the drag.
                    foreach (IGraphic matchingTile in _matchingTiles)
                    {
                        matchingTile.Unhighlight();
                    }

                    ((IHighlightable)sender).Highlight();

                    if (_itemsAreText)
                    {
                        // Only text tiles have audio; picture tiles store null.
                        AudioManager.Play((IAudio)_matchingItems[(int)((ISprite)sender).Vars["index"]].Vars["audio"]);
                    }
                  
                    ((IGraphic)sender).ZIndex = TargetWordZIndex + 1;
                };

                // Lights the free drop target under the tile and turns off the other one; with no
                // free target under it, both are hidden.
                _matchingTiles[i].PressMoved += (sender, args) =>
                {
                    ((IGraphic)sender).Unhighlight();
                    
                    bool validLocation = false;

                    // If the tile overlaps both targets, the first target wins.
                    if (((ISprite)sender).IsCollidingWith(_correctTileHi1) && !((bool)_correctTileHi1.Vars["filled"]))
                    {
                        _correctTileHi1.Visible = true;
                        _correctTileHi2.Visible = false;
                        
                        validLocation = true;
                    }
                    else if(((ISprite)sender).IsCollidingWith(_correctTileHi2) && !((bool)_correctTileHi2.Vars["filled"]))
                    {
                        _correctTileHi1.Visible = false;
                        _correctTileHi2.Visible = true;
                       
                        validLocation = true;
                    }

                    if (!validLocation)
                    {
                        _correctTileHi1.Visible = false;
                        _correctTileHi2.Visible = false;
                    }
                };

                _matchingTiles[i].PressEnded += (sender, args) =>
                {
                    ((IHighlightable)sender).Unhighlight();
                    ((IGraphic)sender).ZIndex = TileZIndex;
                    // The z-order raised in PressBegan was set back to the tile layer above.
                    // movePoint stays (0, 0) unless the tile is over a free target.
                    Point movePoint = new Point(0, 0);
                    bool validLocation = false;

                    if (((ISprite)sender).IsCollidingWith(_correctTileHi1) && !((bool)_correctTileHi1.Vars["filled"]))
                    {
                        movePoint = CorrectTileLocation1;
                        validLocation = true;
                    }
                    else if(((ISprite)sender).IsCollidingWith(_correctTileHi2) && !((bool)_correctTileHi2.Vars["filled"]))
                    {
                        movePoint = CorrectTileLocation2;
                        validLocation = true;
                    }
                    
                    if (validLocation)
                    {
                        // Correctness is read from the item with the tile's index, which is true
                        // for indices 0 and 1.
                        if ((bool)_matchingItems[(int)((ISprite)sender).Vars["index"]].Vars["isCorrect"])
                        {
                            _numCorrectThisWord++;
                            ((ISprite)sender).Location = movePoint;

                            // Marks the target just used as filled, so later tiles cannot land
                            // there and the drag audio leaves it dark.
                            if (movePoint == CorrectTileLocation1)
                            {
                                _correctTileHi1.Vars["filled"] = true;
                            }
                            else
                            {
                                _correctTileHi2.Vars["filled"] = true;
                            }

                            // The first correct drop goes to FirstCorrect and the second to Done.
                            // There are exactly two correct tiles.
                            StateManager.GoToState(_numCorrectThisWord == 1 ? MatchingGameFirstCorrectStateIndex : MatchingGameDoneStateIndex);
                        }
                        else
                        {
                            // A wrong tile goes back to its slot and is hidden. Its dimmed copy,
                            // already placed in that slot, is shown and marked as selected.
                            _numIncorrectThisWord++;

                            ((ISprite)sender).Location = (Point)((ISprite)sender).Vars["originalLocation"];
                            ((ISprite)sender).Vars["selectedAsAnswer"] = true;
                            ((ISprite)sender).Visible = false;

                            _matchingTilesDim[(int)((ISprite)sender).Vars["index"]].Visible = true;
                            _matchingTilesDim[(int)((ISprite)sender).Vars["index"]].Vars["selectedAsAnswer"] = true;

                            // The first wrong drop sends the learner back to the definition; later
                            // ones only repeat the prompt.
                            StateManager.GoToState(_numIncorrectThisWord == 1 ? MatchingGameFirstIncorrectStateIndex : MatchingGameSecondIncorrectStateIndex);
                        }
                        ((ISprite)sender).Disable();

                        // For either outcome, both targets are hidden and the tile is marked as
                        // selected. For a correct tile, this keeps it on its normal face when
                        // ShowMatchingBox redraws the board.
                        _correctTileHi1.Visible = false;
                        _correctTileHi2.Visible = false;
                        ((IGraphic)sender).Vars["selectedAsAnswer"] = true;
                        _matchingTilesDim[(int)((ISprite)sender).Vars["index"]].Vars["selectedAsAnswer"] = true;
                    }
                    else
                    {
                        ((ISprite)sender).Location = (Point)((ISprite)sender).Vars["originalLocation"];
                        // After a miss, the tile is already back in its slot; both targets are
                        // hidden and no counter changes.
                        _correctTileHi1.Visible = false;
                        _correctTileHi2.Visible = false;
                    }
                };
            }

            // Audio columns in the same order as _itemTypes, so item i's clip sits in the column
            // right after its text. For example, i = 2 uses text column 18 and audio column 19.
            int[] itemSelection = new[] { Correct1Audio, Correct2Audio, Distractor1Audio, Distractor2Audio };
            for (int i = 0; i < 4; i++)
            {
                if (_itemsAreText)
                {
                    ((IText)_matchingItems[i]).FontFamily = FontFamily.DynaPuffSemi;
                    ((IText)_matchingItems[i]).VerticalContentAlignment = VerticalContentAlignment.Middle;
                    ((IText)_matchingItems[i]).TextAlignment = TextAlignment.Center;
                    // The text is sized from its tile, parented to it, and set at (10, 0) inside
                    // it. The dimmed copy below is built the same way on the dimmed tile.
                    _matchingItems[i].SetColor(Colors.Black);
                    ((IText)_matchingItems[i]).SetHighlightColor(232, 83, 15);
                    ((IText)_matchingItems[i]).FontSize = 20;
                    // The item and its dimmed copy each load the same clip; the PressBegan handler
                    // plays the item's clip.
                    _matchingItems[i].Vars["audio"] = InitializeAudio(_tronData[_wordNum][itemSelection[i]]);
                    ((IText)_matchingItems[i]).Vars["isText"] = true;
                    ((IText)_matchingItems[i]).Vars["isCorrect"] = i < 2;
                    ((IText)_matchingItems[i]).Width = _matchingTiles[i].Width - MatchingTileWidthOffset - 20;
                    ((IText)_matchingItems[i]).Height = _matchingTiles[i].Height - MatchingTileHeightOffset;
                    _matchingItems[i].ChangeParentTo(_matchingTiles[i]);
                    ((IText)_matchingItems[i]).SetText(_tronData[_wordNum][_itemTypes[i]]);
                    ((IText)_matchingItems[i]).Location = new Point(10, 0);

                    ((IText)_matchingItemsDim[i]).FontFamily = FontFamily.DynaPuffSemi;
                    ((IText)_matchingItemsDim[i]).VerticalContentAlignment = VerticalContentAlignment.Middle;
                    ((IText)_matchingItemsDim[i]).TextAlignment = TextAlignment.Center;
                    _matchingItemsDim[i].SetColor(Colors.Black);
                    ((IText)_matchingItemsDim[i]).SetHighlightColor(232, 83, 15);
                    ((IText)_matchingItemsDim[i]).FontSize = 20;
                    _matchingItemsDim[i].Vars["audio"] = InitializeAudio(_tronData[_wordNum][itemSelection[i]]);
                    ((IText)_matchingItemsDim[i]).Vars["isText"] = true;
                    ((IText)_matchingItemsDim[i]).Vars["isCorrect"] = i < 2;
                    ((IText)_matchingItemsDim[i]).Width = _matchingTilesDim[i].Width - MatchingTileWidthOffset - 20;
                    ((IText)_matchingItemsDim[i]).Height = _matchingTiles[i].Height - MatchingTileHeightOffset;
                    _matchingItemsDim[i].ChangeParentTo(_matchingTilesDim[i]);
                    ((IText)_matchingItemsDim[i]).SetText(_tronData[_wordNum][_itemTypes[i]]);
                    ((IText)_matchingItemsDim[i]).Location = new Point(10, 0);
                }
                else
                {
                    // The picture is centered on its tile. For a tile 200 by 140, the item goes to
                    // (100, 70), with its registration point centered.
                    Point newMatchingItemLocation = new Point(0, 0);

                    newMatchingItemLocation.X += _matchingTiles[i].Width / 2;
                    newMatchingItemLocation.Y += _matchingTiles[i].Height / 2;

                    _matchingItems[i].Vars["audio"] = null;
                    _matchingItems[i].Vars["isText"] = false;
                    _matchingItems[i].Vars["isCorrect"] = i < 2;

                    _matchingItems[i].ChangeParentTo(_matchingTiles[i]);
                    _matchingItems[i].Location = newMatchingItemLocation;
                    _matchingItems[i].CenterRegPoint(false, true, false);
                    // A small fixed nudge on top of the centered registration point.
                    _matchingItems[i].RegPoint = new Point(_matchingItems[i].RegPoint.X + 3, _matchingItems[i].RegPoint.Y + 4);

                    ((IGraphic)_matchingItemsDim[i]).Gray();

                    // The dimmed picture copy, grayed just above, gets the same Vars as the normal
                    // item. A text item's dimmed copy is not grayed and stays black.
                    _matchingItemsDim[i].Vars["audio"] = null;
                    _matchingItemsDim[i].Vars["isText"] = false;
                    _matchingItemsDim[i].Vars["isCorrect"] = i < 2;

                    _matchingItemsDim[i].ChangeParentTo(_matchingTilesDim[i]);
                    _matchingItemsDim[i].Location = newMatchingItemLocation;
                    _matchingItemsDim[i].CenterRegPoint(false, true, false);
                    _matchingItemsDim[i].RegPoint = new Point(_matchingItemsDim[i].RegPoint.X + 3, _matchingItemsDim[i].RegPoint.Y + 4);
                }

                // The index lets the handlers find the item that belongs to a pressed tile.
                _matchingItems[i].Vars["index"] = i;
                _matchingItemsDim[i].Vars["index"] = i;
                // Dimmed tiles stay hidden until a wrong drop or a review shows them.
                _matchingTilesDim[i].Visible = false;
            }

            // Counters are reset after the tiles exist, so the drop handlers start counting from
            // zero for this word.
            _numCorrectThisWord = 0;
            _numIncorrectThisWord = 0;
        }

        private void CreateTargetWord()
        {
            // The previous word's text is disposed with its drag handlers before the new one is
            // created.
            if (_targetWordText != null)
            {
                _targetWordText.Dispose();
                _targetWordText = null;
            }

            string baseWord = _tronData[_wordNum][TargetWord];
            // The text fills the highlight frame and is centered in it, and presses count only
            // over the drawn text.
            _targetWordText = InitializeText(baseWord, TargetWordFontSize);
            _targetWordText.FontFamily = FontFamily.DynaPuff;
            _targetWordText.Width = _wordHighlight.Width;
            _targetWordText.Height = _wordHighlight.Height;
            _targetWordText.Location = TargetWordLocation;
            _targetWordText.TextAlignment = TextAlignment.Center;
            _targetWordText.VerticalContentAlignment = VerticalContentAlignment.Middle;
            _targetWordText.PressEventRegionType = TextPressEventRegionType.ExactTextSize;
            _targetWordText.SetColor(Colors.Black);
            _targetWordText.SetHighlightColor(232, 83, 15);
            _targetWordText.ZIndex = TargetWordZIndex;

            // Read in the next IntroVideo step to name the lead-in clip.
            _phraseOrWord = _tronData[_wordNum][TargetType];
        }

        /// <summary>
        /// Makes the target word draggable. Hovering it over a sentence reads that sentence;
        /// dropping it on one decides right or wrong.
        /// </summary>
        private void SetupTargetWord()
        {
            // PutWordInSentence calls this on every visit, so the guard keeps the handlers from
            // being attached twice to the same text. A new word's text passes the guard once.
            if (_dragSetupTargetWordText == _targetWordText)
            {
                return;
            }

            _dragSetupTargetWordText = _targetWordText;

            _targetWordText.PressBegan += (s, e) =>
            {
                // Stops the flashing started when narration 26b ends.
                _targetWordText.StopFlashing();
                // While dragged, the word takes the sentence font size and natural size, so it
                // looks like it fits in the gap.
                _targetWordText.FontSize = _clozeSentenceTexts[0].FontSize;
                _targetWordText.Width = _targetWordText.NaturalWidth;
                _targetWordText.Height = _targetWordText.NaturalHeight;
                // Centers the word on the press point. Pressed at (300, 200) with a natural size
                // of 80 by 30, it moves to (260, 185).
                _targetWordText.Location = new Point(e.Point.X - _targetWordText.Width/2,e.Point.Y - _targetWordText.Height/2);
            };

            _targetWordText.PressMoved += (sender, args) =>
            {
                // The word follows the pointer with the same centering while the hover check below
                // runs.
                _targetWordText.Location = new Point(args.Point.X - _targetWordText.Width/2, args.Point.Y - _targetWordText.Height/2);

                foreach (IText text in _clozeSentenceTexts)
                {
                    int textIndex = (int)text.Vars["index"];

                    if (((ISprite)sender).IsCollidingWith(text))
                    {
                        // Restarts audio only on a different sentence or after playback ends, so
                        // the many move events do not restart the same clip.
                        if(_indexSentencePlaying != textIndex || AudioManager.IsFinished)
                        {
                            // The sentence about to play stops flashing.
                            text.StopFlashing();
                            
                            _indexSentencePlaying = (int)text.Vars["index"];

                            // The other slot stops flashing too, so neither sentence flashes
                            // during hover.
                            int otherTextIndex = _indexSentencePlaying == 1 ? 0 : 1;
                            _clozeSentenceTexts[otherTextIndex].StopFlashing();

                            switch (_indexSentencePlaying)
                            {
                                case 0:
                                    // Only the hovered slot's box is lit.
                                    _sentenceBoxHighlight1.Visible = true;
                                    _sentenceBoxHighlight2.Visible = false;
                                    break;

                                case 1:
                                    _sentenceBoxHighlight2.Visible = true;
                                    _sentenceBoxHighlight1.Visible = false;
                                    break;
                            }

                            IAudio sentenceAudio = (IAudio)text.Vars["sentenceAudio"];
                            // Played without waiting; a hover never changes the state.
                            AudioManager.Play(sentenceAudio);

                            // Only the first sentence hit is handled per move.
                            break;
                        }
                    }
                }
            };

            _targetWordText.PressEnded += (sender, args) =>
            {
                // Stops any hover audio before judging the drop.
                AudioManager.InterruptAudio();

                _sentenceBoxHighlight1.Visible = false;
                _sentenceBoxHighlight2.Visible = false;

                // The first sentence the word overlaps decides the next state. With no overlap,
                // the state stays as it is and the word snaps back.
                foreach (IText text in _clozeSentenceTexts)
                {
                    if (((ISprite)sender).IsCollidingWith(text))
                    {
                        if ((bool)text.Vars["isCorrect"])
                        {
                            StateManager.GoToState(PutWordInSentenceCorrectStateIndex);
                        }
                        else
                        {
                            StateManager.GoToState(PutWordInSentenceIncorrectStateIndex);
                        }

                        break;
                    }
                }

                // The word always snaps back to its title position and size; the state change
                // above does the rest.
                _targetWordText.Location = TargetWordLocation;
                _targetWordText.FontSize = TargetWordFontSize;
                _targetWordText.Width = _wordHighlight.Width;
                _targetWordText.Height = _wordHighlight.Height;
            };
        }

        /// <summary>
        /// Shared by both matching titles once the caller has set its own pair. Any other title
        /// shown as the current section is turned back into its pressable form, because the section
        /// on screen is about to change.
        /// </summary>
        private void MatchingTitleOnBtnPressed_Internal(object sender, PressEventArgs pressEventArgs)
        {
            _targetWordText.StopFlashing();

            if (_definitionTitleOnBtn.Visible)
            {
                ShowDefinitionActiveButton();
            }

            if (_sentenceTitleOnBtn.Visible)
            {
                ShowSentenceActiveButton();
            }

            // The sender is whichever matching title was pressed; its flashing stops.
            IButtonSprite button = (IButtonSprite)sender;

            button.StopFlashing();

            // Interrupting the audio and clearing pending waits keeps the old state's queued waits
            // from advancing the new state.
            AudioManager.InterruptAudio();
            StateManager.ClearWaitEvents();

            // The board's progress decides the destination: review when finished, resume when
            // started, and otherwise a fresh setup.
            if (_matchingGameDone)
            {
                StateManager.GoToState(MatchingGameShowoffStateIndex);
            }
            else if (_hasStartedMatchingGame)
            {
                // Resuming a started board makes MatchingGame close the door first.
                _playDoorCloseAnimation = true;
                StateManager.GoToState(MatchingGameStateIndex);
            }
            else
            {
                // A board not yet started goes to setup, which closes the door itself.
                _playDoorCloseAnimation = false;
                StateManager.GoToState(MatchingGameSetupStateIndex);
            }
        }

        /// <summary>
        /// An On-title press disables both matching titles and shows the Active one before the
        /// shared routing.
        /// </summary>
        private void MatchingTitleOnBtnPressed(object sender, PressEventArgs pressEventArgs)
        {
            DisableUserInput(true);
            DisableMatchingButtons();

            ShowMatchingActiveButton();

            MatchingTitleOnBtnPressed_Internal(sender, pressEventArgs);
        }

        /// <summary>
        /// An Active-title press makes matching the section on screen before the shared routing.
        /// </summary>
        private void MatchingTitleActiveBtnPressed(object sender, PressEventArgs pressEventArgs)
        {
            DisableUserInput(true);
            ShowMatchingOnButton();

            MatchingTitleOnBtnPressed_Internal(sender, pressEventArgs);
        }

        /// <summary>
        /// Shared by both sentence titles. It always goes to PutWordInSentence, which rebuilds the
        /// sentences on each visit and picks the correct slot again.
        /// </summary>
        private void SentenceTitleBtnPressed_Internal(object sender, PressEventArgs pressEventArgs)
        {
            _targetWordText.StopFlashing();

            if (_matchingTitleOnBtn.Visible)
            {
                ShowMatchingActiveButton();
            }

            if (_definitionTitleOnBtn.Visible)
            {
                ShowDefinitionActiveButton();
            }

            IButtonSprite button = (IButtonSprite)sender;

            button.StopFlashing();

            AudioManager.InterruptAudio();
            StateManager.ClearWaitEvents();
            // The sentence task starts from its first step, and no return point is saved.
            StateManager.GoToState(PutWordInSentenceStateIndex);
        }

        /// <summary>
        /// An On-title press disables both sentence titles and shows the Active one before the
        /// shared routing.
        /// </summary>
        private void SentenceTitleOnBtnPressed(object sender, PressEventArgs pressEventArgs)
        {
            DisableUserInput(true);
            DisableSentenceButtons();

            ShowSentenceActiveButton();

            SentenceTitleBtnPressed_Internal(sender, pressEventArgs);
        }

        /// <summary>
        /// An Active-title press makes the sentence task the section on screen before the shared
        /// routing.
        /// </summary>
        private void SentenceTitleActiveBtnPressed(object sender, PressEventArgs pressEventArgs)
        {
            DisableUserInput(true);
            ShowSentenceOnButton();

            SentenceTitleBtnPressed_Internal(sender, pressEventArgs);
        }

        /// <summary>
        /// Shared by both definition titles. Other titles shown as current are made pressable
        /// again, audio and pending waits are cleared, and the press is then routed below.
        /// </summary>
        private void DefinitionTitleBtnPressed_Internal(object sender, PressEventArgs pressEventArgs)
        {
            _targetWordText.StopFlashing();

            if (_matchingTitleOnBtn.Visible)
            {
                ShowMatchingActiveButton();
            }

            if (_sentenceTitleOnBtn.Visible)
            {
                ShowSentenceActiveButton();
            }

            IButtonSprite button = (IButtonSprite)sender;
            button.StopFlashing();
            AudioManager.InterruptAudio();
            StateManager.ClearWaitEvents();

            // From the intro, this starts the definition for the first time. Anywhere else it is a
            // detour to the definition that returns afterwards.
            if (StateManager.State == IntroVideoStateIndex)
            {
                // From the intro, the first definition starts with no return point saved.
                StateManager.GoToState(DefineWordOrPhraseStateIndex);
            }
            else
            {
                // The return point is saved and input is flagged to come back on, as for the
                // translation detours.
                _returnState = StateManager.State;
                _returnInteraction = StateManager.Interaction;
                _enableUserInput = true;
                StateManager.GoToState(DefinitionShowoffStateIndex);
            }
        }

        /// <summary>
        /// An On-title press disables both definition titles and shows the Active one before the
        /// shared routing.
        /// </summary>
        private void DefinitionTitleOnBtnPressed(object sender, PressEventArgs pressEventArgs)
        {
            DisableUserInput(true);
            DisableDefinitionButtons();

            ShowDefinitionActiveButton();

            DefinitionTitleBtnPressed_Internal(sender, pressEventArgs);
        }

        /// <summary>
        /// An Active-title press makes the definition the section on screen before the shared
        /// routing.
        /// </summary>
        private void DefinitionTitleActiveBtnPressed(object sender, PressEventArgs pressEventArgs)
        {
            DisableUserInput(true);
            ShowDefinitionOnButton();

            DefinitionTitleBtnPressed_Internal(sender, pressEventArgs);
        }

        /// <summary>
        /// Pressing a sentence reads it aloud, using the same replay rule and box highlight as
        /// hovering with the word.
        /// </summary>
        private void OnSentencePressed(object sender, PressEventArgs args)
        {
            // The loop finds the first sentence the pressed text overlaps, which selects the slot
            // to play.
            foreach (IText text in _clozeSentenceTexts)
            {
                int textIndex = (int)text.Vars["index"];

                if (((ISprite)sender).IsCollidingWith(text))
                {
                    if (_indexSentencePlaying != textIndex || AudioManager.IsFinished)
                    {
                        text.StopFlashing();

                        _indexSentencePlaying = (int)text.Vars["index"];

                        int otherTextIndex = _indexSentencePlaying == 1 ? 0 : 1;
                        _clozeSentenceTexts[otherTextIndex].StopFlashing();

                        switch (_indexSentencePlaying)
                        {
                            case 0:
                                _sentenceBoxHighlight1.Visible = true;
                                _sentenceBoxHighlight2.Visible = false;
                                break;

                            case 1:
                                _sentenceBoxHighlight2.Visible = true;
                                _sentenceBoxHighlight1.Visible = false;
                                break;
                        }

                        IAudio sentenceAudio = (IAudio)text.Vars["sentenceAudio"];
                        // Played without waiting; a press never changes the state.
                        AudioManager.Play(sentenceAudio);

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Highlights the spoken word. The count makes the nth time a word is spoken highlight its
        /// nth occurrence, so "the" said twice marks the first and then the second "the".
        /// </summary>
        private void SentenceAudioOnCuePointReached(object sender, CuePointReachedEventArgs cuePointReachedEventArgs)
        {
            // The previous cue's highlight is cleared, so only the current word is marked; the
            // clip's Stopped handler clears the last one.
            _clozeSentenceTexts[_indexSentencePlaying].UnHighlightAllText();

            // Lower-casing makes "The" and "the" share a count. For the cues "the", "cat" and
            // "The", the counts become the 1, cat 1, the 2, so the third cue marks the second
            // "the".
            string text = cuePointReachedEventArgs.Text.ToLower();

            if (_wordInstances.ContainsKey(text))
            {
                _wordInstances[text] += 1;
            }
            else
            {
                _wordInstances.Add(text, 1);
            }

            int instanceNumber = _wordInstances[text];

            _clozeSentenceTexts[_indexSentencePlaying].HighlightText(text, instanceNumber, true, true, true, 0);
        }

        /// <summary>
        /// Runs when narration 28 starts and shows each drop target that is not yet filled.
        /// </summary>
        private void OnDragAudioStarted(object sender, AudioEventArgs audioEventArgs)
        {
            if (!((bool) _correctTileHi1.Vars["filled"]))
            {
                _correctTileHi1.Visible = true;
            }

            if (!((bool) _correctTileHi2.Vars["filled"]))
            {
                _correctTileHi2.Visible = true;
            }
        }

        /// <summary>
        /// Hides both targets when narration 28 stops, whether filled or not.
        /// </summary>
        private void OnDragAudioStopped(object sender, AudioEventArgs e)
        {
            _correctTileHi1.Visible = false;
            _correctTileHi2.Visible = false;
        }

        /// <summary>
        /// Reacts by audio name to sync visuals with specific narration. Word translation is
        /// blocked while any audio plays.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // AudioManager_AudioStopped enables word translation again when a clip ends.
            _wordTransBtn.Disable();

            // Tiles light up while the matching prompt recorded in _audioToPlay is speaking.
            if (StateManager.State == MatchingGameStateIndex || StateManager.State == MatchingGameFirstCorrectStateIndex)
            {
                if (e.Audio == _audioToPlay)
                {
                    // Only enabled tiles light up, so tiles already dropped stay dark.
                    foreach (IGraphic matchingTile in _matchingTiles.Where(matchingTile => matchingTile.IsEnabled))
                    {
                        matchingTile.Highlight();
                    }
                }
            }

            // Cases match on the clip name; clips with other names only trigger the steps above.
            switch (e.Audio.AudioName)
            {
                case "DSV_Alex_3":
                    // Narration 3 points at the word translation button, which is unhighlighted
                    // when the clip stops.
                    _wordTransBtn.Highlight();
                    break;

                case "DSV_Alex_4":
                    // The flashing stops when the clip ends, and the title is then left
                    // highlighted.
                    _definitionTitleActiveBtn.StartFlashing();
                    break;

                case "DSV_Alex_5":
                    // The flashing stops when the clip ends.
                    _defTransBtn.StartFlashing();
                    break;

                case "DSV_Alex_6":

                    // The section to point at depends on the state. After the definition or a
                    // first wrong tile it is matching, and after the board is done it is the
                    // sentence task.
                    switch (StateManager.State)
                    {
                        case DefineWordOrPhraseStateIndex:
                        case MatchingGameFirstIncorrectStateIndex:
                            _matchingTitleActiveBtn.StartFlashing();
                            break;

                        case MatchingGameDoneStateIndex:
                            _sentenceTitleActiveBtn.StartFlashing();
                            break;

                        case MatchingGameShowoffStateIndex:
                        case DefinitionShowoffStateIndex:
                            // The showoff states do not set _previousState, so it still names the
                            // task the learner came from, and that task's title is the one that
                            // flashes.
                            switch (_previousState)
                            {
                                case MatchingGameStateIndex:
                                case MatchingGameFirstIncorrectStateIndex:
                                case MatchingGameSecondIncorrectStateIndex:
                                case MatchingGameFirstCorrectStateIndex:
                                    _matchingTitleActiveBtn.StartFlashing();
                                    break;

                                case PutWordInSentenceStateIndex:
                                case MatchingGameDoneStateIndex:
                                    _sentenceTitleActiveBtn.StartFlashing();
                                    break;
                            }
                            break;
                    }

                    break;

                // No tile highlight during FirstIncorrect, because the matching box is hidden in
                // that state.
                case "DSV_Alex_12":
                    if (StateManager.State != MatchingGameFirstIncorrectStateIndex)
                    {
                        foreach (IGraphic matchingTile in _matchingTiles.Where(matchingTile => matchingTile.IsEnabled))
                        {
                            matchingTile.Highlight();
                        }
                    }
                    break;

                case "DSV_Alex_18":
                    // The nav button is unhighlighted when the clip stops.
                    NavBar.Highlight(NavBarButton.LetsGo);
                    break;

                case "DSV_Alex_26":
                case "DSV_Alex_27":
                    // The word highlight shows while the learner is told to use the word, and the
                    // word stops flashing.
                    _wordHighlight.Visible = true;
                    _targetWordText.StopFlashing();
                    break;

                // Both sentence boxes light up while the learner is told to drag the word into a
                // sentence.
                case "DSV_Alex_26b":
                    _sentenceBoxHighlight1.Visible = true;
                    _sentenceBoxHighlight2.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Mirror of AudioManager_AudioStarted. Word translation is enabled again, and each
        /// highlight or flash started for a clip is turned off when that clip stops.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            _wordTransBtn.Enable();

            if (StateManager.State == MatchingGameStateIndex || StateManager.State == MatchingGameFirstCorrectStateIndex)
            {
                if (e.Audio == _audioToPlay)
                {
                    // All tiles are unhighlighted here, not only the enabled ones.
                    foreach (IGraphic matchingTile in _matchingTiles)
                    {
                        matchingTile.Unhighlight();
                    }
                }
            }
            switch (e.Audio.AudioName)
            {
                case "DSV_Alex_3":
                    _wordTransBtn.Unhighlight();
                    break;

                case "DSV_Alex_4":
                    _definitionTitleActiveBtn.StopFlashing();
                    // The flashing stops and the button stays highlighted, so it keeps pointing at
                    // the next action.
                    _definitionTitleActiveBtn.Highlight();
                    break;

                case "DSV_Alex_5":
                    _defTransBtn.StopFlashing();
                    break;

                case "DSV_Alex_6":

                    // Uses the same state and _previousState rules as the Started handler, so the
                    // title that flashed is the one left highlighted.
                    switch (StateManager.State)
                    {
                        case DefineWordOrPhraseStateIndex:
                        case MatchingGameFirstIncorrectStateIndex:
                            _matchingTitleActiveBtn.StopFlashing();
                            _matchingTitleActiveBtn.Highlight();
                            break;

                        case MatchingGameDoneStateIndex:
                            _sentenceTitleActiveBtn.StopFlashing();
                            _sentenceTitleActiveBtn.Highlight();
                            break;

                        case MatchingGameShowoffStateIndex:
                        case DefinitionShowoffStateIndex:
                            switch (_previousState)
                            {
                                case MatchingGameStateIndex:
                                case MatchingGameFirstIncorrectStateIndex:
                                case MatchingGameSecondIncorrectStateIndex:
                                case MatchingGameFirstCorrectStateIndex:
                                    _matchingTitleActiveBtn.StopFlashing();
                                    _matchingTitleActiveBtn.Highlight();
                                    break;

                                case PutWordInSentenceStateIndex:
                                case MatchingGameDoneStateIndex:
                                    _sentenceTitleActiveBtn.StopFlashing();
                                    _sentenceTitleActiveBtn.Highlight();
                                    break;
                            }
                            break;
                    }
                    break;

                case "DSV_Alex_12":
                    // Unhighlights every tile, including those the prompt highlighted.
                    foreach (IGraphic matchingTile in _matchingTiles)
                    {
                        matchingTile.Unhighlight();
                    }

                    break;

                case "DSV_Alex_18":
                    NavBar.Unhighlight(NavBarButton.LetsGo);
                    break;

                case "DSV_Alex_26":
                case "DSV_Alex_27":
                    // Hides the word highlight shown when the clip started.
                    _wordHighlight.Visible = false;
                    break;

                // When that instruction ends, the word starts flashing to invite a drag.
                case "DSV_Alex_26b":
                    _sentenceBoxHighlight1.Visible = false;
                    _sentenceBoxHighlight2.Visible = false;
                    _targetWordText.StartFlashing();
                    break;
            }
        }
    }
}
