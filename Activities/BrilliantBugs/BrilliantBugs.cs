/*
 * Runs a spelling activity as a numbered state machine. For each word in the data set, a bug
 * carrying the word crawls in, the player types its letters on a keyboard sprite, and then picks
 * the word out of a sentence laid out on a leaf. All words are then reviewed before a closing
 * scene. Each [StateAttribute] method switches on StateManager.Interaction, does one step per
 * interaction and registers animations or audio with StateManager.WaitFor; the keyboard and
 * word-press handlers jump between states with GoToState. The per-word lists are parallel and
 * indexed by _currentWordIndex, and progress dots hold two slots per word.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Effects;

using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Sprites;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Components;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;

namespace Imagine.Activities.BrilliantBugs
{
    /// <summary>
    /// Keeps all per-run state in fields shared by the state methods, so a step often relies on a
    /// field set in an earlier state. For example, Word_Sentence_State reuses _leafPosition from
    /// Initialize_State, and Correct_Sentence_State reuses _sentenceWidth from
    /// CalculateSentenceSize.
    /// </summary>
    [ProductFeature(Product.Imagine)]
    [ActivityVisibility(ReleaseLevel.Beta, ReleaseVisibility.Prod)]
    public class BrilliantBugs : Activity
    {
        /// <summary>
        /// The stage is 800 by 600. GetRandomYCoordinate uses the height, and many positions
        /// hard-code 400 and 300 as the stage centre.
        /// </summary>
        protected const int ACTIVITY_HEIGHT = 600;
        protected const int ACTIVITY_WIDTH = 800;
        /// <summary>
        /// State ids are ordered on purpose: KeyPressed ignores keys whenever the current state
        /// number is above CorrectLetterState, so only states 1 through 5 react to typing. Any
        /// renumbering must keep the letter states at or below that value.
        /// </summary>
        protected const int InitialState = 1;
        protected const int WordIntroState = 2;
        protected const int WordTypingState = 3;
        protected const int IncorrectLetterState = 4;
        protected const int CorrectLetterState = 5;
        protected const int WordInSentenceState = 6;
        protected const int FirstIncorrectSentenceState = 7;
        protected const int SecondIncorrectSentenceState = 8;
        protected const int CorrectSentenceState = 9;
        protected const int ReviewWordState = 10;
        protected const int EndState = 11;

        /// <summary>
        /// Shared size for word texts, per-letter texts, sentence pieces and the full sentence
        /// text.
        /// </summary>
        protected const int FONT_SIZE = 40;

        protected const int BKG_ZINDEX = 1;
        /// <summary>
        /// The leaf, bug, keyboard and letter values layer the typing scene from bottom to top. The
        /// sentence pieces use 5 and 6 directly.
        /// </summary>
        protected const int LEAF_ZINDEX = 2;
        protected const int BUG_ZINDEX = 3;
        protected const int KEYBOARD_ZINDEX = 4;
        protected const int LETTERS_ZINDEX = 5;

        /// <summary>
        /// Horizontal margins inside the leaf. CalculateSentenceSize lets a line grow to the leaf
        /// width minus 140 (60 + 80), and the sentence layout wraps when a word would pass the
        /// leaf's right edge minus 80.
        /// </summary>
        protected const int LEAF_LEFT_OFFSET = 60;
        protected const int LEAF_RIGHT_OFFSET = 80;

        /// <summary>
        /// A crawling bug wobbles between +8 and −8. RotateBug turns it to the negative of its
        /// current rotation on every timer tick, and a tick and a turn both last BUG_ROTATION_TIME
        /// (500). On arrival the bug turns back to BUG_END_ROTATION in half that time (250).
        /// </summary>
        protected const int ROTATION_AMOUNT = 8;
        protected const int BUG_ROTATION_TIME = 500;
        /// <summary>
        /// Used as the duration argument of every crawl MoveTo, so a crawl takes the same time
        /// whatever its distance.
        /// </summary>
        protected const int BUG_SPEED = 2000;
        protected const int BUG_END_ROTATION = 0;

        protected const int BUG_XOFFSET = 15;

        /// <summary>
        /// Loaded once in the constructor. Its Words list fixes _numWords and supplies each word's
        /// text and sentence.
        /// </summary>
        protected readonly BrilliantBugsData _data;
        private IAudioSyncHighlighterFactory _audioSyncHighlighterFactory;
        /// <summary>
        /// Created anew for each sentence in Correct_Sentence_State, tied to that sentence's audio
        /// and full text.
        /// </summary>
        private IAudioSyncHighlighter _highlighter;

        protected IGraphic _background;
        protected IVideo _introVideo;

        /// <summary>
        /// Parallel to _data.Words: index i holds the assets keyed Word{i+1}Audio and
        /// Sentence{i+1}Audio.
        /// </summary>
        protected List<IAudio> _wordAudios;
        protected List<IAudio> _sentenceAudios;

        protected IAudio _brilliantAudio;
        protected IAudio _findWordAudio;
        protected IAudio _goodJobAudio;
        protected IAudio _youSpelledAudio;
        protected IAudio _inSentenceAudio;
        protected IAudio _activityNameAudio;
        protected IAudio _letsGoAudio;
        protected IAudio _niceWorkAudio;
        protected IAudio _nopeAudio;
        protected IAudio _nowFindWordAudio;
        protected IAudio _sayAudio;
        protected IAudio _thisIsAudio;
        protected IAudio _useKeyboardAudio;
        protected IAudio _yesAudio;
        protected IAudio _bugCrawlSfx;
        protected IAudio _correctSfx;
        protected IAudio _incorrectSfx;
        protected IAudio _letsGoLastInst;

        /// <summary>
        /// One leaf serves every word. It shrinks to 0.85 and slides up for typing, returns to full
        /// size at _leafPosition for the sentence, fades out when the word ends, and gets opacity 1
        /// again when the next word's typing begins.
        /// </summary>
        protected IGraphic _leaf;
        /// <summary>
        /// _bugs, _wordBoxes, _wordTexts and _sentenceTexts hold one entry per word in data order.
        /// Each box and word text is parented to the bug with the same index, so moving a bug
        /// carries its word.
        /// </summary>
        protected List<IGraphic> _bugs;
        protected List<IRectangleSprite> _wordBoxes;
        protected List<IText> _wordTexts;
        protected List<IText> _sentenceTexts;
        /// <summary>
        /// Rebuilt by GenerateWords for every word, with one pressable text per sentence token and
        /// per split-off comma or period. Correct_Sentence_State unsubscribes and disposes these
        /// texts once the word is done.
        /// </summary>
        protected List<IText> _sentenceWords;

        /// <summary>
        /// End-scene spots, taken in bug order. X values from 798 to 1200 lie past the 800-wide
        /// stage until End_State slides the background 800 to the left with the bugs parented to
        /// it. For example, 1200 ends at 400 and 810 ends at 10.
        /// </summary>
        protected List<Point> _endingPositions = new List<Point> { new Point(810, -70),
                                                                   new Point(1200, -70),
                                                                   new Point(810, 125),
                                                                   new Point(798, 330),
                                                                   new Point(1199, 125),
                                                                   new Point(1195, 330) };

        /// <summary>
        /// Box width by word index, not by word length. InitializeActivity reads entry i for word
        /// i, and the boxes are 65 high.
        /// </summary>
        protected List<int> _wordBoxWidths = new List<int> { 220, 226, 227, 272,   249, 276 };

        /// <summary>
        /// A single timer shared by all bugs. It is created in Initialize_State, started at each
        /// crawl and stopped by StopBugTimer when any bug finishes a MoveTo. RotateBug always turns
        /// the bug at _currentWordIndex.
        /// </summary>
        protected IActivityTimer _bugTimer;

        protected int _numWords;
        /// <summary>
        /// Index into every per-word list. It advances only at the end of a word's sentence step
        /// and during review, and is reset to 0 between the two passes.
        /// </summary>
        protected int _currentWordIndex;
        /// <summary>
        /// Position within the current word. It indexes the word text's characters,
        /// _spellWordCloze.Letters and _letters alike, because all three are built from the same
        /// string. It advances on a correct key or on a second miss.
        /// </summary>
        private int _currentLetterIndex;
        protected IKeyboardSprite _keyboardSprite;
        /// <summary>
        /// The leaf's centred position, computed from its full size before any shrinking.
        /// </summary>
        private Point _leafPosition;
        private SpellingWord _spellWordCloze;
        /// <summary>
        /// Lower-cased text of the sentence piece pressed last. The incorrect and correct sentence
        /// states compare lower-cased piece texts against it.
        /// </summary>
        private string _wordClicked;
        /// <summary>
        /// Width of the first line, or of the whole sentence when it fits on one line. The layout
        /// centres on it, and the full sentence text uses it as its wrap width.
        /// </summary>
        private double _sentenceWidth;
        private double _sentenceHeight;

        protected IRandomFactory _random;

        private List<IText> _letters;
        /// <summary>
        /// Misses in the current phase. Typing resets it and counts each wrong key; the sentence
        /// states set it to 1 or 2 directly.
        /// </summary>
        private int _numIncorrect;
        /// <summary>
        /// Every wrong key for the current word. It is reset in Word_Intro_State and read by
        /// CorrectLetterProgress.
        /// </summary>
        private int _numTypingMistakes;

        /// <summary>
        /// Index in _sentenceWords of the piece that contains the target word, set by
        /// GenerateWords.
        /// </summary>
        private int _correctWordIndex;
        private bool _twoLines;

        /// <summary>
        /// True while there has been no miss yet on the current letter or the current sentence
        /// pick. A first miss clears it; a second miss or a correct answer sets it back.
        /// WordPressed uses it to choose between the first and second incorrect states.
        /// </summary>
        private bool _noIncorrect = true;

        protected IProgressDots _progressDots;
        protected readonly IProgressDotsFactory _progressDotsFactory;
        /// <summary>
        /// Slot being scored. Each word advances it once after spelling and once after its
        /// sentence, matching the 2 × _numWords dots.
        /// </summary>
        private int _progressDotsIndex;

        /// <summary>
        /// Protected read-only views of internal lists, exposed for derived classes.
        /// </summary>
        protected List<IText> Test_WordTexts { get { return _wordTexts; } }
        protected List<IText> Test_SentenceTexts { get { return _sentenceTexts; } }
        protected List<IText> Test_SentenceWords { get { return _sentenceWords; } }
        protected List<IText> Test_Letters { get { return _letters; } }
        protected IKeyboardSprite Test_keyboardSprite { get { return _keyboardSprite; } }

        /// <summary>
        /// Reads the data set immediately through DynamicDataProvider and DataSet from the base
        /// class. Nothing visual is created until Initialize_State runs.
        /// </summary>
        public BrilliantBugs(ActivityDependencies dependencies, IRandomFactory randomFactory, 
            IAudioSyncHighlighterFactory audioSyncHighlighterFactory, IProgressDotsFactory progressDotsFactory)
            : base(dependencies)
        {
            _random = randomFactory;

            _data = new BrilliantBugsDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _numWords = _data.Words.Count;

            _audioSyncHighlighterFactory = audioSyncHighlighterFactory;
            _progressDotsFactory = progressDotsFactory;
        }

        /// <summary>
        /// First State
        /// </summary>
        [StateAttribute(InitialState)]
        public void Initialize_State()
        {
            // Interaction 0 creates every asset and waits on the progress-dot download.
            // Interaction 1 lays out the bugs and their words, 2 plays the intro video, 3 shows
            // the background and progress dots, and 4 parks every bug off the left edge before
            // moving on.
            switch (StateManager.Interaction)
            {
                case 0:
                    InitializeActivity();

                    CreateProgressDots();
                    // A derived CreateProgressDots may leave _progressDots null, in which case
                    // there is no download to wait on.
                    if (_progressDots != null)
                    {
                        StateManager.WaitFor(_progressDots.Download());
                    }

                    break;
                case 1:
                        // Centres the leaf using its size before Word_Typing_State shrinks it. For
                        // example, a 600×400 leaf gives (100, 100).
                        _leafPosition = new Point(400 - (_leaf.Width / 2), 300 - (_leaf.Height / 2));

                        foreach (var wordText in _wordTexts)
                        {
                            wordText.Visible = false;
                            wordText.FontSize = FONT_SIZE;
                            SetupFontForWord(wordText);
                        }

                        _keyboardSprite.LayoutKeys(new Point(0, -7), 41, 25, 63, 75, 25);

                        foreach (var bug in _bugs)
                        {
                            bug.Visible = false;
                            // Subscribed once per bug here and removed in LetsGo. Any bug's
                            // completed move stops the shared wobble timer.
                            bug.MoveCompleted += StopBugTimer;
                            bug.Resize(.5, true);
                            // The box and text offsets below are computed from the bug's X and Y,
                            // so the bug sits at (0, 0) while they are set.
                            bug.Location = new Point(0, 0);
                        }

                        // Centres each box vertically on its bug, 10 in from the bug's left, then
                        // centres the word text inside the box. For example, with a bug 200 high,
                        // a box 220 wide and 65 high, and a text 100 wide, the box lands at Y 67.5
                        // and the text at X 10 + 110 − 50 = 70. i advances only in the last
                        // expression, after every other use in the iteration.
                        int i = 0;
                        foreach (var box in _wordBoxes)
                        {
                            box.ChangeParentTo(_bugs[i]);
                            box.Location = new Point(_bugs[i].X + 10, _bugs[i].Y + (_bugs[i].Height / 2) - (_wordBoxes[i].Height / 2));

                            _wordTexts[i].ChangeParentTo(_bugs[i]);
                            _wordTexts[i].Location = new Point((_wordBoxes[i].X + _wordBoxes[i].Width / 2 - _wordTexts[i].NaturalWidth / 2),
                                                               _wordBoxes[i].Y + _wordBoxes[i].Height / 2 - _wordTexts[i++].NaturalHeight / 2);
                        }

                    break;
                case 2:
                        _introVideo.Location = new Point(0, 0);
                        StateManager.WaitFor(_introVideo.Play());

                        // The timer must exist before any crawl begins, because later states only
                        // call Start on it.
                        _bugTimer = InitializeActivityTimer(BUG_ROTATION_TIME, RotateBug, true);
                    break;
                case 3:
                        InitProgressDots();

                        NavBar.LegacyShow(false, false);
                        _background.Location = new Point(0, 0);

                        // Disposed after interaction 2 has waited on its playback.
                        _introVideo.Dispose();
                    break;
                case 4:
                        foreach (var bug in _bugs)
                        {
                            // Parked one bug width left of the stage, so each bug later enters
                            // from off-screen.
                            bug.Location = new Point(-bug.Width, 0);
                            bug.Visible = true;
                        }

                        StateManager.GoToNextState();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Word Intro State
        /// </summary>
        [StateAttribute(WordIntroState)]
        public void Word_Intro_State()
        {
            // Brings the current bug in from off the left edge at a random height to near the
            // stage centre, names the word and asks the player to say it. It then resets the
            // per-word miss counters before typing starts.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _keyboardSprite.Disable();
                    _bugs[_currentWordIndex].Location = new Point(-_bugs[_currentWordIndex].Width, GetRandomYCoordinate());
                    _wordTexts[_currentWordIndex].Visible = true;

                    AddProgressForSpanish();

                    // Targets the stage's vertical centre and a left edge of 400 minus two-fifths
                    // of the bug's width. For example, a 300-wide bug stops with its left edge at
                    // 280.
                    StateManager.WaitFor(_bugs[_currentWordIndex].MoveTo(new Point(400 - (2*_bugs[_currentWordIndex].Width/5), 
                        (300 - (_bugs[_currentWordIndex].Height / 2))), BUG_SPEED));
                    // Not waited on. Interaction 1 cuts the crawl sound off once the move ends.
                    AudioManager.PlaySfx(_bugCrawlSfx, 0.7f, true);
                    // First turn of the wobble, around the bug's centre. The timer then flips the
                    // sign every tick until MoveCompleted stops it.
                    _bugs[_currentWordIndex].RotateToAroundPoint(ROTATION_AMOUNT, BUG_ROTATION_TIME, 
                        new Point(_bugs[_currentWordIndex].Width / 2, _bugs[_currentWordIndex].Height / 2));
                    _bugTimer.Start();
                    break;
                case 1:
                    AudioManager.InterruptSfxChannel();
                    AudioSequence audioSequences = new AudioSequence(_thisIsAudio, _wordAudios[_currentWordIndex]);
                    StateManager.WaitFor(AudioManager.Play(audioSequences));
                    _wordTexts[_currentWordIndex].HighlightAllText();
                    // Settles the bug upright in half the wobble time, while the word is named and
                    // highlighted.
                    StateManager.WaitFor(_bugs[_currentWordIndex].RotateToAroundPoint(BUG_END_ROTATION, BUG_ROTATION_TIME/2,
                        new Point(_bugs[_currentWordIndex].Width / 2, _bugs[_currentWordIndex].Height / 2)));
                    break;
                case 2:
                    _wordTexts[_currentWordIndex].UnHighlightAllText();
                    audioSequences = new AudioSequence(_sayAudio, _wordAudios[_currentWordIndex]);
                    StateManager.WaitFor(AudioManager.Play(audioSequences));
                    // Clears the flags left over from the previous word's sentence step before any
                    // letter is judged.
                    _noIncorrect = true;
                    _numIncorrect = 0;
                    break;
                case 3:
                    StateManager.WaitFor(Delay(300, true));
                    break;
                case 4:
                    // Reset here, once per word. CorrectLetterProgress reads it to decide whether
                    // exactly one wrong key was typed.
                    _numTypingMistakes = 0;
                    StateManager.GoToNextState();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Word Typing State
        /// </summary>
        [StateAttribute(WordTypingState)]
        public void Word_Typing_State()
        {
            // Interaction 0 slides the leaf and underscores into place, along with the keyboard on
            // touch screens, while the bug moves up. Interaction 1 splits the word on the bug into
            // one text per letter. Interaction 2 hides the whole word, enables the keyboard and
            // flashes the first underscore. From then on KeyPressed drives the flow by jumping to
            // a letter state.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    _keyboardSprite.Disable();
                    // Shrinks the leaf and parks it at Y 600, just below the stage, so the MoveTo
                    // below slides it up.
                    _leaf.Resize(.85, true);
                    _currentLetterIndex = 0;
                    _leaf.Location = new Point(400 - (_leaf.Width/2), 600);
                    _leaf.Opacity = 1;
                    _leaf.ZIndex = LEAF_ZINDEX;
                    _bugs[_currentWordIndex].ZIndex = BUG_ZINDEX;
                    _keyboardSprite.ZIndex = KEYBOARD_ZINDEX;

                    // Builds one underscore and one hidden cloze letter per character of the
                    // displayed word.
                    _spellWordCloze = new SpellingWord(this, _wordTexts[_currentWordIndex].GetText());
                    _spellWordCloze.SetupWord();
                    // Sets each letter's X centred on the leaf. The Y here is only a starting
                    // point, because the loop below moves every letter to a Y based on
                    // keyboardFinalY.
                    _spellWordCloze.Location = new Point(_leaf.X + _leaf.Width / 2 - _spellWordCloze.Width / 2,
                                                     600 + (_leaf.Height / 2) - 
                                                     (_spellWordCloze.Letters[_currentLetterIndex].ClozeLetter.Height) - 20);
                    _spellWordCloze.Visible = true;

                    _keyboardSprite.Location = new Point(400 - _keyboardSprite.Width/2, 
                        _leaf.Y + _leaf.Height);
                    // Detaching first keeps exactly one subscription, since this state runs for
                    // every word. Without it, each word would add another handler and one key
                    // press would run KeyPressed several times.
                    _keyboardSprite.KeyPressBegan -= KeyPressBegan;
                    _keyboardSprite.KeyPressed -= KeyPressed;
                    _keyboardSprite.KeyPressBegan += KeyPressBegan;
                    _keyboardSprite.KeyPressed += KeyPressed;
                    _keyboardSprite.Scale(1);
                    _keyboardSprite.Opacity = 1;
                    _keyboardSprite.ZIndex = 20;

                    // Row for the letters. On touch screens the leaf moves to 82 and the letters
                    // sit at 64 plus half the leaf height, 18 above the leaf's centre. Otherwise
                    // the leaf goes to 140 and the letters to 120 plus half the leaf height, 20
                    // above its centre.
                    int keyboardFinalY = 0;
                    if (!IsTouchScreen)
                    {
                        // Without a touch screen the keyboard sprite is neither moved nor enabled
                        // here; interaction 2 enables it. The bug rises to Y −50.
                        StateManager.WaitFor(_bugs[_currentWordIndex].MoveTo(new Point(_bugs[_currentWordIndex].X, -50), 1000));
                        StateManager.WaitFor(_leaf.MoveTo(new Point(_leaf.X, 140), 1000));
                        keyboardFinalY = 120;
                    }
                    else
                    {
                        keyboardFinalY = 64;
                        // On touch screens the bug rises by its box offset, and the keyboard is
                        // placed just under the leaf's centre and enabled at once.
                        StateManager.WaitFor(_bugs[_currentWordIndex].MoveTo(new Point(_bugs[_currentWordIndex].X, 
                            -_wordBoxes[_currentWordIndex].Y + 50), 1000));
                        StateManager.WaitFor(_leaf.MoveTo(new Point(_leaf.X, 82), 1000));
                        StateManager.WaitFor(_keyboardSprite.MoveTo(new Point(_keyboardSprite.X, 
                            (102 + _leaf.Height / 2)), 1000));
                        _keyboardSprite.Visible = true;
                        _keyboardSprite.Enable();
                    }

                    // Each cloze letter sits its own height above its underscore at the
                    // underscore's X. Cloze letters stay hidden until a letter is filled in.
                    foreach (var underscore in _spellWordCloze.Letters)
                    {
                        StateManager.WaitFor(underscore.Underscore.MoveTo(new Point(underscore.Underscore.X, 
                            keyboardFinalY + _leaf.Height/2), 1000));
                        StateManager.WaitFor(underscore.ClozeLetter.MoveTo(new Point(underscore.Underscore.X, 
                            keyboardFinalY + (_leaf.Height / 2) - underscore.ClozeLetter.Height), 1000));
                        underscore.ClozeLetter.Visible = false;
                        underscore.Underscore.ZIndex = LETTERS_ZINDEX;
                        underscore.ClozeLetter.ZIndex = LETTERS_ZINDEX;
                    }

                    break;
                case 1:
                        SetUpIndividualLetters();
                        // Lays the letters left to right from the word text's location, each
                        // starting at the right edge of the previous one, so together they cover
                        // the word. Both the letters and the word text are children of the same
                        // bug.
                        var wordPos = _wordTexts[_currentWordIndex].Location;
                        foreach (var letter in _letters)
                        {
                            SetupFontForWord(letter);
                            letter.Location = wordPos;
                            wordPos = new Point(letter.X + letter.Width, letter.Y);
                        }
                    break;
                case 2:
                        // The per-letter texts now stand in for the word, so a single letter can
                        // flash in Incorrect_Letter_State.
                        _wordTexts[_currentWordIndex].Visible = false;
                        EnableUserInput(15000, false);
                        _keyboardSprite.Enable();
                        AudioSequence audioSequences = new AudioSequence(_useKeyboardAudio, _wordAudios[_currentWordIndex]);
                        StateManager.WaitFor(AudioManager.PlayInstruction(audioSequences));

                        // The flashing underscore marks the letter that is expected next.
                        _spellWordCloze.Letters[_currentLetterIndex].Underscore.StartFlashing();
                        _numIncorrect = 0;
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Incorrect Letter State
        /// </summary>
        [StateAttribute(IncorrectLetterState)]
        public void Incorrect_Letter_State()
        {
            // Each wrong key marks the current dot incorrect, flashes the underscore red along
            // with the matching letter on the bug, then restores yellow. A first miss on a letter
            // only clears _noIncorrect. A second miss fills the letter in for the player and moves
            // on, ending the word without CorrectLetterProgress when that was the last letter.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _keyboardSprite.Disable();
                    _numTypingMistakes++;
                    // The Incorrect mark may later become Tertiary in CorrectLetterProgress if
                    // this turns out to be the word's only wrong key.
                    IncorrectLetterIncorrectProgress();
                    _spellWordCloze.Letters[_currentLetterIndex].Underscore.StopFlashing();
                    break;
                case 1:
                    _numIncorrect++;
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx));
                    ((FillEffect)_spellWordCloze.Letters[_currentLetterIndex].Underscore.HighlightEffect).FillColor =
                        Colors.Red;                     
                    _spellWordCloze.Letters[_currentLetterIndex].Underscore.Highlight();
                    // _letters and the cloze letters share an index, since both come from the same
                    // word string.
                    _letters[_currentLetterIndex].StartFlashing();
                    StateManager.WaitFor(Delay(1000));
                    break;
                case 2:
                    _letters[_currentLetterIndex].StopFlashing();
                    _spellWordCloze.Letters[_currentLetterIndex].Underscore.Unhighlight();
                    ((FillEffect)_spellWordCloze.Letters[_currentLetterIndex].Underscore.HighlightEffect).FillColor =
                        Colors.Yellow; 
                    _spellWordCloze.Letters[_currentLetterIndex].Underscore.StartFlashing();

                    // Trace for one letter: the first wrong key finds _noIncorrect true and sets
                    // it to false. A second wrong key finds it false, sets it back to true, writes
                    // the expected character into the cloze letter in black, and advances
                    // _currentLetterIndex.
                    if (!_noIncorrect)
                    {
                        _noIncorrect = true;
                        _spellWordCloze.Letters[_currentLetterIndex].ClozeLetter.SetText(
                            _wordTexts[_currentWordIndex].GetText()[_currentLetterIndex].ToString());
                        _spellWordCloze.Letters[_currentLetterIndex].ClozeLetter.SetColor(Colors.Black);
                        _spellWordCloze.Letters[_currentLetterIndex].ClozeLetter.Visible = true;
                        _spellWordCloze.Letters[_currentLetterIndex].Underscore.StopFlashing();

                        _currentLetterIndex++;
                        // Word finished by fill-in. The letters are hidden rather than disposed,
                        // and the dot index advances with no new status, so the dot keeps its
                        // Incorrect mark.
                        if (_currentLetterIndex == _wordTexts[_currentWordIndex].GetText().Length)
                        {
                            _letters.ForEach(x => x.Visible = false);
                            _wordTexts[_currentWordIndex].Visible = true;
                            IncorrectLetterProgressIncrement();
                            StateManager.GoToState(WordInSentenceState);
                        }
                        else
                        {
                            _spellWordCloze.Letters[_currentLetterIndex].Underscore.StartFlashing();
                        }
                    }
                    else
                    {
                        _noIncorrect = false;
                    }

                    EnableUserInput(15000, false);     // They should have been typing keys, so hint after some time
                    _keyboardSprite.Enable();
                    break;
                case 3:
                    // Nothing to do here: input is enabled, and the next key press leaves through
                    // KeyPressed.
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Correct Letter State
        /// </summary>
        [StateAttribute(CorrectLetterState)]
        public void Correct_Letter_State()
        {
            // Fills in the expected letter, clears any miss on it, and then either flashes the
            // next underscore or, after the last letter, scores the spelling dot. On the last
            // letter it also disposes the per-letter texts, shows the whole word and moves on to
            // the sentence.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Writes the word's own character rather than the typed key. An unaccented key
                    // accepted for an accented letter, such as 'e' for 'é', therefore still shows
                    // 'é'.
                    _spellWordCloze.Letters[_currentLetterIndex].ClozeLetter.SetText(
                            _wordTexts[_currentWordIndex].GetText()[_currentLetterIndex].ToString());
                    _spellWordCloze.Letters[_currentLetterIndex].ClozeLetter.SetColor(Colors.Black);
                    _spellWordCloze.Letters[_currentLetterIndex].ClozeLetter.Visible = true;

                    _noIncorrect = true;
                    _spellWordCloze.Letters[_currentLetterIndex].Underscore.StopFlashing();
                    _currentLetterIndex++;
                    if (_currentLetterIndex == _wordTexts[_currentWordIndex].GetText().Length)
                    {
                        CorrectLetterProgress();
                        foreach(var letter in _letters)
                        {
                            letter.Dispose();
                        }
                        _wordTexts[_currentWordIndex].Visible = true;
                        DisableUserInput(true);
                        StateManager.GoToNextState();
                    }
                    else
                    {
                        _spellWordCloze.Letters[_currentLetterIndex].Underscore.StartFlashing();
                    }
                    break;
                case 1:
                    // Keyboard input is turned back on for the next letter.
                    _keyboardSprite.Enable();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Word in Sentence State
        /// </summary>
        [StateAttribute(WordInSentenceState)]
        public void Word_Sentence_State()
        {
            // Praises the spelling, moves the bug off to the right, and returns the leaf to full
            // size at its centre position. It then splits the sentence into pressable pieces, lays
            // them out on up to two lines on the leaf, and enables input so the player can press
            // the target word.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    StateManager.WaitFor(AudioManager.Play(_youSpelledAudio));
                    break;
                case 1:
                    _wordTexts[_currentWordIndex].HighlightAllText();
                    StateManager.WaitFor(AudioManager.Play(_wordAudios[_currentWordIndex]));
                    break;
                case 2:
                    _wordTexts[_currentWordIndex].UnHighlightAllText();
                    // Slides the keyboard off the bottom of the stage without waiting on it.
                    _keyboardSprite.MoveTo(new Point(_keyboardSprite.X, 600), 1000);
                    _noIncorrect = true;
                    _numIncorrect = 0;
                    // The bug leaves to X 800, the stage's right edge, at a random height,
                    // wobbling as it goes.
                    StateManager.WaitFor(_bugs[_currentWordIndex].MoveTo(new Point(800, GetRandomYCoordinate()), BUG_SPEED));
                    AudioManager.PlaySfx(_bugCrawlSfx, 0.7f, true);
                    _bugs[_currentWordIndex].RotateToAroundPoint(ROTATION_AMOUNT, BUG_ROTATION_TIME,
                        new Point(_bugs[_currentWordIndex].Width / 2, _bugs[_currentWordIndex].Height / 2));
                    _bugTimer.Start();
                    _spellWordCloze.Visible = false;
                    _spellWordCloze.Dispose();
                    // Restores full size and the centre position from Initialize_State, because
                    // the sentence layout below measures the leaf.
                    StateManager.WaitFor(_leaf.ResizeTo(1, 1000));
                    StateManager.WaitFor(_leaf.MoveTo(_leafPosition, 1000));
                    // Must run before CalculateSentenceSize in interaction 3, which reads
                    // _sentenceWords.
                    GenerateWords();
                    break;
                case 3:
                    AudioManager.InterruptSfxChannel();
                    _bugs[_currentWordIndex].RotateToAroundPoint(BUG_END_ROTATION, BUG_ROTATION_TIME /2,
                        new Point(_bugs[_currentWordIndex].Width / 2,
                        _bugs[_currentWordIndex].Height / 2));
                    // Lays the pieces out from a start point centred on the first line's width,
                    // one line above the leaf's centre. For example, a leaf at (100, 100) sized
                    // 600×400 with a 403-wide first line and 45-high words starts at (198.5, 245).
                    CalculateSentenceSize();
                    var sentencePos = new Point(_leaf.X + _leaf.Width / 2 - _sentenceWidth / 2,
                                            _leaf.Y + _leaf.Height / 2 - _sentenceHeight - 10);
                    // Keeps the first line from starting left of X 60.
                    if(sentencePos.X < LEAF_LEFT_OFFSET)
                    {
                        sentencePos.X = LEAF_LEFT_OFFSET;
                    }
                    foreach (var word in _sentenceWords)
                    {
                        // Punctuation pulls back 11, cancelling the gap added after the previous
                        // piece, so a comma or period sits against its word.
                        if(word.GetText() == "." || word.GetText() == ",")
                        {
                            sentencePos.X -= 11;
                        }
                        // A word that would pass the leaf's right edge minus 80 starts the second
                        // line, at the same centred X and at the leaf's centre Y minus 10.5.
                        // Punctuation never triggers the wrap.
                        if ((sentencePos.X + word.Width > _leaf.X + _leaf.Width - LEAF_RIGHT_OFFSET) && (word.GetText() != "." && word.GetText() != ","))
                        {
                            sentencePos = new Point(_leaf.X + _leaf.Width / 2 - _sentenceWidth / 2,
                                                    _leaf.Y + _leaf.Height / 2 - 10.5);
                            if(sentencePos.X < LEAF_LEFT_OFFSET)
                            {
                                sentencePos.X = LEAF_LEFT_OFFSET + _leaf.X;
                            }
                        }
                        word.Location = sentencePos;
                        // The next piece starts 11 to the right of this one, matching the 11 gap
                        // CalculateSentenceSize assumed.
                        sentencePos = new Point(word.X + word.Width + 11, word.Y);
                        word.StartFlashing();
                    }
                    // The prompt plays while every piece flashes; interaction 4 stops the
                    // flashing.
                    StateManager.WaitFor(PlayAudioToFindWordInSentence());
                    _sentenceTexts[_currentWordIndex].StartFlashing();
                    break;
                case 4:
                    foreach (var word in _sentenceWords)
                    {
                        word.StopFlashing();
                    }

                    // The pieces were subscribed to WordPressed and enabled in
                    // CalculateSentenceSize, so a press can now be judged.
                    EnableUserInput(15000, false);
                    _sentenceTexts[_currentWordIndex].StopFlashing();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// First Incorrect Sentence State
        /// </summary>
        [StateAttribute(FirstIncorrectSentenceState)]
        public void First_Incorrect_Sentence_State()
        {
            // Records the first miss and scores the sentence dot incorrect. It greys out and
            // disables the piece that was pressed, then repeats the prompt, prefixed by the "nope"
            // clip, and stores the shorter prompt with SetLastInstruction.
            switch (StateManager.Interaction)
            {
                case 0:
                    _numIncorrect = 1;
                    _noIncorrect = false;
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx));
                    SetFirstIncorrectSentenceProgress();
                    foreach (var word in _sentenceWords)
                    {
                        // Lower-case equality with the pressed text. Only the first matching piece
                        // is disabled, because of the break.
                        if(word.GetText().ToLower() == _wordClicked)
                        {
                            word.SetColor(Colors.Gray);
                            word.Disable();
                            break;
                        }
                    }
                    break;
                case 1:
                        var audioSequences = GetAudioSequenceForIncorrectFind();
                        StateManager.WaitFor(AudioManager.PlayInstruction(audioSequences));
                        audioSequences = GetLastInstForIncorrectFind();
                        AudioManager.SetLastInstruction(audioSequences);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Second Incorrect Sentence State
        /// </summary>
        [StateAttribute(SecondIncorrectSentenceState)]
        public void Second_Incorrect_Sentence_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The red bit is added here. Setting _numIncorrect to 2 later sends
                    // CorrectSentenceProgress to its last branch.
                    SetSecondIncorrectSentenceProgress();
                    _numIncorrect = 2;
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx));
                    foreach (var word in _sentenceWords)
                    {
                        // On the second miss every word that does not contain the spelling word,
                        // by the same test as WordPressed, is disabled.
                        if (!word.GetText().ToLower().Contains(_wordTexts[_currentWordIndex].GetText()))
                        {
                            word.Disable();
                            word.SetColor(Colors.Gray);
                        }
                    }
                    break;
                case 1:
                    AudioSequence tempAudioSequence = new AudioSequence(_thisIsAudio, _wordAudios[_currentWordIndex]);
                    StateManager.WaitFor(AudioManager.Play(tempAudioSequence));
                    // Flashes the target piece; Correct_Sentence_State stops it. After the
                    // disabling above, only pieces that WordPressed accepts remain pressable.
                    _sentenceWords[_correctWordIndex].StartFlashing();
                    break;
                case 2:
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Correct Sentence State
        /// </summary>
        [StateAttribute(CorrectSentenceState)]
        public void Correct_Sentence_State()
        {
            // Scores the sentence and swaps the pieces for the full sentence text while it is read
            // aloud with synced highlighting. It then brings the bug in so its word covers the
            // target piece, sends the bug away and fades the leaf. Finally it disposes the pieces
            // and loops to the next word, or ends with praise and moves on to review.
            switch (StateManager.Interaction)
            {
                case 0:
                    _sentenceWords[_correctWordIndex].StopFlashing();

                    StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx));
                    DisableUserInput(true);
                    CorrectSentenceProgress();
                    // Gives the full sentence text the first line's width and word wrap, placed at
                    // the first piece, so it wraps at about the same width as the piece layout.
                    _sentenceTexts[_currentWordIndex].Width = _sentenceWidth;
                    _sentenceTexts[_currentWordIndex].WordWrap = true;

                    _sentenceTexts[_currentWordIndex].Location = _sentenceWords[0].Location;
                    SetupFontForWord(_sentenceTexts[_currentWordIndex]);
                    _sentenceTexts[_currentWordIndex].FontSize = FONT_SIZE;

                    _sentenceTexts[_currentWordIndex].ZIndex = 5;
                    _sentenceTexts[_currentWordIndex].Visible = false;
                    // Highlights every piece whose lower-cased text equals the pressed one and
                    // raises it above the others.
                    foreach (var word in _sentenceWords)
                    {
                        if (word.GetText().ToLower() == _wordClicked)
                        {
                            word.Visible = true;
                            word.Opacity = 1;
                            word.HighlightAllText();
                            word.ZIndex = 6;
                        }
                    }
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_yesAudio));      // Yeah, that is the word!
                    break;
                case 2:
                    _sentenceWords[_correctWordIndex].UnHighlightAllText();
                    _sentenceTexts[_currentWordIndex].Visible = true;
                    foreach (var word in _sentenceWords)
                    {
                        // The pieces turn transparent while the full sentence text reads.
                        word.Opacity = 0;
                    }
                    var sentenceAudio = new AudioSequence(_sentenceAudios[_currentWordIndex]);
                    // The highlighter is created before playback starts and binds the sentence
                    // audio to the full sentence text.
                    _highlighter = _audioSyncHighlighterFactory.Create(sentenceAudio, _sentenceTexts[_currentWordIndex], false);
                    StateManager.WaitFor(AudioManager.Play(sentenceAudio));  // Audio of sentence plus highlighting of words
                    break;
                case 3:
                    var sentenceTextPos = new Point(0, 0);
                    var maskHeight = 0.0;
                    // Captures the target piece's position and height, and brings that piece back
                    // to full opacity under the fading sentence.
                    sentenceTextPos = _sentenceWords[_correctWordIndex].Location;
                    maskHeight = _sentenceWords[_correctWordIndex].Height;
                    var maskWidth = _sentenceWords[_correctWordIndex].Width;
                    _sentenceWords[_correctWordIndex].Opacity = 1;
                    _sentenceWords[_correctWordIndex].ZIndex = 5;
                    _sentenceTexts[_currentWordIndex].FadeOut(500);

                    _wordTexts[_currentWordIndex].Visible = false;
                    _bugs[_currentWordIndex].Location = new Point(-_bugs[_currentWordIndex].Width, GetRandomYCoordinate());
                    // Aims the bug so its word text covers the piece. The text sits 10 + (box
                    // width − text width) / 2 right of the bug's left edge, so that amount is
                    // subtracted from the piece's X. The bug is centred vertically on the piece: a
                    // 200-high bug over a 45-high piece at Y 245 goes to Y 167.5.
                    StateManager.WaitFor(_bugs[_currentWordIndex].MoveTo(new Point(sentenceTextPos.X - 10 - 
                        ((_wordBoxes[_currentWordIndex].Width / 2) - (_wordTexts[_currentWordIndex].NaturalWidth / 2)),
                        sentenceTextPos.Y - ((_bugs[_currentWordIndex].Height - maskHeight) / 2)), BUG_SPEED));
                    AudioManager.PlaySfx(_bugCrawlSfx, 0.7f, true);
                    _bugs[_currentWordIndex].RotateToAroundPoint(ROTATION_AMOUNT, BUG_ROTATION_TIME,
                        new Point(_bugs[_currentWordIndex].Width / 2, _bugs[_currentWordIndex].Height / 2));
                    _bugTimer.Start();
                    break;
                case 4:
                    AudioManager.InterruptSfxChannel();
                    StateManager.WaitFor(AudioManager.Play(_wordAudios[_currentWordIndex]));
                    StateManager.WaitFor(_bugs[_currentWordIndex].RotateToAroundPoint(BUG_END_ROTATION, BUG_ROTATION_TIME/2,
                        new Point(_bugs[_currentWordIndex].Width / 2,
                        _bugs[_currentWordIndex].Height / 2)));
                    break;
                case 5:
                    AudioAfterSentence();
                    break;
                case 6:
                    StateManager.WaitFor(Delay(400));
                    break;
                case 7:
                    foreach (var word in _sentenceWords)
                    {
                        word.Visible = false;
                    }
                    _wordTexts[_currentWordIndex].Visible = true;
                    // Moves the bug 800 further right, so it leaves the stage from wherever it
                    // stopped.
                    StateManager.WaitFor(_bugs[_currentWordIndex].MoveTo(new Point(800 + _bugs[_currentWordIndex].X, GetRandomYCoordinate()), BUG_SPEED));
                    AudioManager.PlaySfx(_bugCrawlSfx, 0.7f, true);
                    _bugs[_currentWordIndex].RotateToAroundPoint(ROTATION_AMOUNT, BUG_ROTATION_TIME,
                        new Point(_bugs[_currentWordIndex].Width / 2, _bugs[_currentWordIndex].Height / 2));
                    _bugTimer.Start();
                    break;
                case 8:
                    AudioManager.InterruptSfxChannel();
                    _bugs[_currentWordIndex].RotateToAroundPoint(BUG_END_ROTATION, BUG_ROTATION_TIME/2,
                        new Point(_bugs[_currentWordIndex].Width / 2,
                        _bugs[_currentWordIndex].Height / 2));
                    _sentenceTexts[_currentWordIndex].Visible = false;
                    // The leaf fades here; Word_Typing_State sets its opacity back to 1 for the
                    // next word.
                    StateManager.WaitFor(_leaf.FadeOut(1000));
                    break;
                case 9:
                    foreach(var word in _sentenceWords)
                    {
                        // Handlers are removed before disposal, since the next word builds a new
                        // set of pieces.
                        word.Pressed -= WordPressed;
                        word.Dispose();
                    }

                    // After the last word, interaction 10 plays praise. Otherwise the current word
                    // is hidden, the post-increment moves on to the next word, and
                    // Word_Intro_State starts again.
                    if (_currentWordIndex == _numWords - 1)
                    {
                        StateManager.GoToNextInteraction();
                    }
                    else
                    {
                        _sentenceTexts[_currentWordIndex].Visible = false;
                        _wordTexts[_currentWordIndex++].Visible = false;
                        StateManager.GoToState(WordIntroState);
                    }
                    break;
                case 10:
                    RemoveSpanishProgress();

                    StateManager.WaitFor(AudioManager.Play(_brilliantAudio));
                    break;
                case 11:
                    _wordTexts[_currentWordIndex].Visible = false;
                    // Review walks the words again from the first one.
                    _currentWordIndex = 0;
                    StateManager.GoToNextState();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Review Word State
        /// </summary>
        [StateAttribute(ReviewWordState)]
        public void Review_Word_State()
        {
            // For each word in turn: the bug crawls in to the centre, the word is played and the
            // player is asked to say it, then after a pause the bug crawls off to the right. The
            // state re-enters itself until the last word, then goes to the end state.
            switch (StateManager.Interaction)
            {
                case 0:
                    _wordTexts[_currentWordIndex].Visible = true;
                    _bugs[_currentWordIndex].Location = new Point(-_bugs[_currentWordIndex].Width, GetRandomYCoordinate());
                    break;
                case 1:
                        // Aims to put the middle of the word text at X 400, adding the text's
                        // offset within the bug to half its natural width.
                        double theOffset = Math.Abs(_wordTexts[_currentWordIndex].X) + _wordTexts[_currentWordIndex].NaturalWidth / 2;
                        StateManager.WaitFor(_bugs[_currentWordIndex].MoveTo(new Point(400 - theOffset, (300 - (_bugs[_currentWordIndex].Height / 2))), BUG_SPEED));
                        _bugs[_currentWordIndex].RotateToAroundPoint(ROTATION_AMOUNT, BUG_ROTATION_TIME,
                        new Point(_bugs[_currentWordIndex].Width / 2, _bugs[_currentWordIndex].Height / 2));
                        _bugTimer.Start();
                        AudioManager.PlaySfx(_bugCrawlSfx, 0.7f, true);
                    break;
                case 2:
                        AudioManager.InterruptSfxChannel();
                        _bugs[_currentWordIndex].RotateToAroundPoint(BUG_END_ROTATION, BUG_ROTATION_TIME/2,
                        new Point(_bugs[_currentWordIndex].Width / 2,
                        _bugs[_currentWordIndex].Height / 2));
                        StateManager.WaitFor(AudioManager.Play(_wordAudios[_currentWordIndex]));
                    break;
                case 3:
                        AudioSequence audioSequences = new AudioSequence(_sayAudio, _wordAudios[_currentWordIndex]);
                        StateManager.WaitFor(AudioManager.Play(audioSequences));
                    break;
                case 4:
                    StateManager.WaitFor(Delay(3000));
                    break;
                case 5:
                    StateManager.WaitFor(_bugs[_currentWordIndex].MoveTo(new Point(800, GetRandomYCoordinate()), BUG_SPEED));
                    AudioManager.PlaySfx(_bugCrawlSfx, 0.7f, true);
                    _bugs[_currentWordIndex].RotateToAroundPoint(ROTATION_AMOUNT, BUG_ROTATION_TIME,
                        new Point(_bugs[_currentWordIndex].Width / 2, _bugs[_currentWordIndex].Height / 2));
                    _bugTimer.Start();
                    break;
                case 6:
                        AudioManager.InterruptSfxChannel();
                        _bugs[_currentWordIndex].RotateToAroundPoint(BUG_END_ROTATION, BUG_ROTATION_TIME/2,
                                new Point(_bugs[_currentWordIndex].Width / 2,
                                _bugs[_currentWordIndex].Height / 2));
                        // Post-increment hides the reviewed word before moving the index on.
                        // Re-entering ReviewWordState repeats the walk for the next word.
                        if (_currentWordIndex == _numWords - 1)
                        {
                            StateManager.GoToNextState();
                        } 
                        else   
                        {
                            _wordTexts[_currentWordIndex++].Visible = false;
                            StateManager.GoToState(ReviewWordState);
                        }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// End State
        /// </summary>
        [StateAttribute(EndState)]
        public void End_State()
        {

            // Parks every bug at its end-scene spot on the background, shows every word and slides
            // the background left by one stage width over 5000 to reveal them. It then prompts the
            // player and flashes the LetsGo button.
            switch (StateManager.Interaction)
            {
                case 0:
                        int i = 0;
                        foreach (var bug in _bugs)
                        {
                            // As children of the background, the bugs travel with it when it
                            // slides.
                            bug.ChangeParentTo(_background);
                            bug.Location = _endingPositions[i++];
                        }

                        for (int j = 0; j < _numWords; j++)
                        {
                            _wordTexts[j].Visible = true;
                        }
                    break;
                case 1:
                    // Slides the background by one full stage width (800), bringing the off-stage
                    // end positions into view.
                    StateManager.WaitFor(_background.MoveTo(new Point(-800, 0), 5000));
                    break;
                case 2:
                        // The instruction is started without waiting, so input and the button are
                        // enabled while it plays.
                        AudioManager.PlayInstruction(_letsGoAudio);
                        EnableUserInput(15000, false);
                        NavBar.EnableButton(NavBarButton.LetsGo, false);
                        NavBar.LegacyShow(false, false);
                        NavBar.StartFlashing(NavBarButton.LetsGo);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Creates every asset in data order. Bugs are keyed "bug1" upward, word and sentence
        /// audios "Word{n}Audio" and "Sentence{n}Audio" with n counting from 1, and each word gets
        /// a box, a word text and a sentence text from _data.Words.
        /// </summary>
        protected virtual void InitializeActivity()
        {
            _introVideo = InitializeVideo("intro");

            _background = InitializeGraphic("bkg");

            _bugs = new List<IGraphic>();
            for (int i = 0; i < _numWords; i++)
            {
                _bugs.Add(InitializeGraphic("bug" + (i + 1)));
            }

            _wordBoxes = new List<IRectangleSprite>();
            for (int i = 0; i < _numWords; i++)
            {
                // Box width comes from _wordBoxWidths at the same index, with a fixed height of
                // 65.
                _wordBoxes.Add(InitializeRectangleSprite(new Rect(0, 0, _wordBoxWidths[i], 65)));
            }

            _wordTexts = new List<IText>();
            for (int i = 0; i < _numWords; i++)
            {
                _wordTexts.Add(InitializeText(_data.Words[i].Text));
            }

            _wordAudios = new List<IAudio>();
            for (int i = 1; i <= _numWords; i++)
            {
                _wordAudios.Add(InitializeAudio("Word" + i + "Audio", AudioType.Dynamic, AudioRequirement.Required));
            }

            _leaf = InitializeGraphic("leaf");

            _keyboardSprite = InitializeKeyboard("keyboard_base", "keyboard_key", "keyboard_key", "keyboard_key",
                                null, null, null, visibility: true);

            _sentenceTexts = new List<IText>();
            for (int i = 0; i < _numWords; i++)
            {
                _sentenceTexts.Add(InitializeText(_data.Words[i].Sentence));
            }

            _sentenceAudios = new List<IAudio>();
            for (int i = 1; i <= _numWords; i++)
            {
                _sentenceAudios.Add(InitializeAudio("Sentence" + i + "Audio", AudioType.Dynamic, AudioRequirement.Required));
            }

            _brilliantAudio = InitializeAudio("brilliant", AudioType.Dynamic, AudioRequirement.Required);
            _findWordAudio = InitializeAudio("find_word", AudioType.Dynamic, AudioRequirement.Required);
            _goodJobAudio = InitializeAudio("good_job", AudioType.Dynamic, AudioRequirement.Required);
            _youSpelledAudio = InitializeAudio("great_spelled", AudioType.Dynamic, AudioRequirement.Required);
            _inSentenceAudio = InitializeAudio("in_sentence", AudioType.Dynamic, AudioRequirement.Required);
            _activityNameAudio = InitializeAudio("intro", AudioType.Dynamic, AudioRequirement.Required);
            _letsGoAudio = InitializeAudio("lets_go", AudioType.Dynamic, AudioRequirement.Required);
            _niceWorkAudio = InitializeAudio("nice_work", AudioType.Dynamic, AudioRequirement.Required);
            _nopeAudio = InitializeAudio("nope", AudioType.Dynamic, AudioRequirement.Required);
            _nowFindWordAudio = InitializeAudio("now_find", AudioType.Dynamic, AudioRequirement.Required);
            _sayAudio = InitializeAudio("say", AudioType.Dynamic, AudioRequirement.Required);
            _thisIsAudio = InitializeAudio("this_is", AudioType.Dynamic, AudioRequirement.Required);
            _useKeyboardAudio = InitializeAudio("use_keyboard", AudioType.Dynamic, AudioRequirement.Required);
            _yesAudio = InitializeAudio("yes", AudioType.Dynamic, AudioRequirement.Required);

            // The three effect clips are bundled sound effects, unlike the dynamic voice clips
            // above.
            _correctSfx = InitializeAudio("correct", AudioType.BundledSfx, AudioRequirement.Required);
            _incorrectSfx = InitializeAudio("incorrect", AudioType.BundledSfx, AudioRequirement.Required);
            _bugCrawlSfx = InitializeAudio("bug_crawl", AudioType.BundledSfx, AudioRequirement.Required);
        }

        /// <summary>
        /// Full prompt after a wrong pick: "nope", then the find-word clip, then the word.
        /// </summary>
        protected virtual AudioSequence GetAudioSequenceForIncorrectFind()
        {
            return new AudioSequence(_nopeAudio, _findWordAudio, _wordAudios[_currentWordIndex]);
        }

        /// <summary>
        /// Same prompt without "nope", stored as the last instruction.
        /// </summary>
        protected virtual AudioSequence GetLastInstForIncorrectFind()
        {
            AudioSequence s = new AudioSequence(_findWordAudio, _wordAudios[_currentWordIndex]);
            return s;
        }

        /// <summary>
        /// Returns the wait event, so Word_Sentence_State waits until the whole prompt ends.
        /// </summary>
        protected virtual WaitEvent PlayAudioToFindWordInSentence()
        {
            AudioSequence tempAudioSequence = new AudioSequence(_nowFindWordAudio, _wordAudios[_currentWordIndex],
                                                            _inSentenceAudio);
            return AudioManager.PlayInstruction(tempAudioSequence);
        }

        /// <summary>
        /// Called at the start of every word in Word_Intro_State and paired with
        /// RemoveSpanishProgress at the end of the sentences. It does nothing here.
        /// </summary>
        protected virtual void AddProgressForSpanish()
        {
            // no-op for most Brilliant Bugs activities
        }

        protected virtual void InitProgressDots()
        {
            // Centres the dots on the stage at Y 555, below the leaf and keyboard.
            _progressDots.Initialize();
            _progressDots.CenterOnScreenAtY(555);
            _progressDots.Show();
        }

        protected virtual void IncorrectLetterIncorrectProgress()
        {
            // Marks the current slot incorrect on every wrong key without advancing the index.
            _progressDots.SetStatus(ProgressDotStatus.Incorrect, _progressDotsIndex);
        }

        protected virtual void IncorrectLetterProgressIncrement()
        {
            // Ends the spelling slot after a fill-in without changing its status.
            _progressDotsIndex++;
        }

        protected virtual void CreateProgressDots()
        {
            // Two dots per word, one for spelling and one for the sentence. For example, 6 words
            // give 12 dots.
            _progressDots = _progressDotsFactory.Create(numberDots : _numWords*2);
        }

        protected virtual void CorrectLetterProgress()
        {
            // With no miss the slot becomes Correct with a green bit. With exactly one wrong key
            // it becomes Tertiary with a yellow bit. With two or more the slot keeps the Incorrect
            // mark from Incorrect_Letter_State and adds no bit. The index then moves on to the
            // sentence slot.
            if (_numIncorrect == 0)
            {
                _progressDots.SetStatus(ProgressDotStatus.Correct, _progressDotsIndex);
                RewardManager.AddBoosterBit(BoosterBitColor.Green);
            }
            else if (_numTypingMistakes == 1)
            {
                _progressDots.SetStatus(ProgressDotStatus.Tertiary, _progressDotsIndex);
                RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
            }

            _progressDotsIndex++;
        }

        protected virtual void SetFirstIncorrectSentenceProgress()
        {
            // The first wrong pick marks the sentence slot incorrect; the index stays put until
            // CorrectSentenceProgress.
            _progressDots.SetStatus(ProgressDotStatus.Incorrect, _progressDotsIndex);
        }

        protected virtual void SetSecondIncorrectSentenceProgress()
        {
            RewardManager.AddBoosterBit(BoosterBitColor.Red);
        }

        protected virtual void CorrectSentenceProgress()
        {
            // A first-try pick gives Correct and green. One wrong pick gives Tertiary and yellow.
            // After two wrong picks only a red bit is added and the Incorrect mark stays. Either
            // way the index moves on to the next word's spelling slot.
            if (_noIncorrect)
            {
                _progressDots.SetStatus(ProgressDotStatus.Correct, _progressDotsIndex);
                RewardManager.AddBoosterBit(BoosterBitColor.Green);
            }
            else if (_numIncorrect == 1)
            {
                _progressDots.SetStatus(ProgressDotStatus.Tertiary, _progressDotsIndex);
                RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
            }
            else
            {
                RewardManager.AddBoosterBit(BoosterBitColor.Red);
            }

            _progressDotsIndex++;
        }

        protected virtual void AudioAfterSentence()
        {
            // Played after the bug settles on the target piece, asking the player to say the word
            // on its own.
            AudioSequence audioSequences = new AudioSequence(_sayAudio, _wordAudios[_currentWordIndex]);
            StateManager.WaitFor(AudioManager.Play(audioSequences));  // References this word in isolation in "Say <word>"
        }

        protected int GetRandomYCoordinate()
        {
            // Passes the stage height minus the current bug's height as the bound, e.g. 400 for a
            // 200-high bug, to keep the bug's top within reach of the stage.
            int result = _random.Next(ACTIVITY_HEIGHT - (int)_bugs[_currentWordIndex].Height);
            return result;
        }

        private void RotateBug(object sender, ActivityTimerEventArgs e)
        {
            // Turns to the negative of the current rotation, so 8 becomes −8 and then 8 again.
            // Each turn lasts as long as a timer tick.
            _bugs[_currentWordIndex].RotateToAroundPoint(-1 * (int)_bugs[_currentWordIndex].Rotation, BUG_ROTATION_TIME,
                        new Point(_bugs[_currentWordIndex].Width / 2, _bugs[_currentWordIndex].Height / 2));
        }

        private void StopBugTimer(object sender, EventArgs e)
        {
            // Runs when any bug finishes a MoveTo, because every bug's MoveCompleted is wired
            // here.
            _bugTimer.Stop();
        }

        private void KeyPressBegan(object sender, InputArgs args)
        {
            // Cuts off any playing prompt as soon as a key goes down.
            AudioManager.InterruptAudio();
        }

        private void KeyPressed(object sender, InputArgs args)
        {
            // States after CorrectLetterState, that is the sentence, review and end states, ignore
            // the keyboard.
            if (StateManager.State > CorrectLetterState)
            {
                return;
            }

            if (IsCorrectLetter(args.LastInputChar))
            {
                StateManager.GoToState(CorrectLetterState);
            }
            else
            {
                StateManager.GoToState(IncorrectLetterState);
            }
        }

        private bool IsCorrectLetter(char e)
        {
            // The expected character at the current position. The check is case-sensitive, and it
            // also accepts the plain vowel for an accented one: 'a' for 'á', 'e' for 'é', 'i' for
            // 'í', 'o' for 'ó', and 'u' for 'ú' or 'ü'. Typing an accented letter where a plain
            // one is expected only matches if it is identical.
            char l = _wordTexts[_currentWordIndex].GetText()[_currentLetterIndex];

            bool result;
            if (e == l || (l == 'á' && e == 'a') || (l == 'é' && e == 'e')
                || (l == 'í' && e == 'i') || (l == 'ó' && e =='o')
                || ((l == 'ú' || l== 'ü') && e == 'u') )
                result = true;
            else
                result = false;
            return result;
        }

        private void SetUpIndividualLetters()
        {
            // One text per character of the current word, each parented to the current bug so it
            // moves with it.
            _letters = new List<IText>();
            string word = _wordTexts[_currentWordIndex].GetText();
            for (int i = 0; i < word.Length; i++)
            {
                char temp = word[i];
                _letters.Add( InitializeText(temp.ToString(), fontSize: FONT_SIZE,
                    parent: _bugs[_currentWordIndex]));
            }
        }

        /// <summary>
        /// Splits the sentence on single spaces and makes a pressable text per token, turning a
        /// trailing comma or period into its own piece. i tracks the index in _sentenceWords,
        /// gaining one extra for each split-off mark. For example, in "The bug is big, red." with
        /// the word "red", "big," becomes pieces 3 and 4, so "red." becomes "red" at 5 and "." at
        /// 6, and _correctWordIndex is 5.
        /// </summary>
        private void GenerateWords()
        {
            Char delimiter = ' ';
            String[] words = _sentenceTexts[_currentWordIndex].GetText().Split(delimiter);
            _sentenceWords = new List<IText>();

            int i = 0;
            foreach (var word in words)
            {
                // Substring, case-sensitive match. If several tokens contain the word, the last
                // one wins.
                if (word.Contains(_wordTexts[_currentWordIndex].GetText()))
                {
                    _correctWordIndex = i;
                }
                if (word.Contains(','))
                {
                    i++;
                    // Keeps only the text before the comma as the word piece.
                    string[] wordSplit = word.Split(',');
                    IText tempComma = InitializeText(",");
                    _sentenceWords.Add(InitializeText(wordSplit[0]));
                    _sentenceWords.Add(tempComma);
                }
                else if (word.Contains(".\""))
                {
                    _sentenceWords.Add(InitializeText(word));
                }
                else if (word.Contains('.'))
                {
                    // A bare period adds a separate "." entry and advances i to match.
                    i++;
                    string[] wordSplit = word.Split('.');
                    IText tempPeriod = InitializeText(".");
                    _sentenceWords.Add(InitializeText(wordSplit[0]));
                    _sentenceWords.Add(tempPeriod);
                }
                else
                {
                    _sentenceWords.Add(InitializeText(word));
                }
                i++;
            }
        }

        /// <summary>
        /// Counterpart of AddProgressForSpanish, called before the final praise. It does nothing
        /// here.
        /// </summary>
        protected virtual void RemoveSpanishProgress()
        {
            // no-op for most Brilliant Bugs activities
        }

        /// <summary>
        /// Every text in the activity gets this font through this hook, which a derived activity
        /// can override.
        /// </summary>
        protected virtual void SetupFontForWord(IText word)
        {
            word.FontFamily = FontFamily.Andika;
        }

        /// <summary>
        /// Also prepares each piece for pressing. It adds each word's width plus an 11 gap, and
        /// each punctuation piece's width alone. When the running total first passes the leaf width
        /// minus 140, the total before that word becomes _sentenceWidth. For example, with a
        /// 600-wide leaf (limit 460) and words 100, 120, 150 and 90 wide, the totals are 111, 242,
        /// 403 and 504, so the width is 403. Height is the first piece's height.
        /// </summary>
        private void CalculateSentenceSize()
        {
            _sentenceWidth = 0;
            _sentenceHeight = 0;
            double temp = 0;
            foreach (var word in _sentenceWords)
            {
                word.Visible = true;
                SetupFontForWord(word);
                word.FontSize = FONT_SIZE;
                word.Pressed += WordPressed;
                word.Enable();
                word.ZIndex = 5;
                if(word.GetText() != "." && word.GetText() != ",")
                {
                    temp = temp + word.Width + 11;
                    if (temp > _leaf.Width - (LEAF_LEFT_OFFSET + LEAF_RIGHT_OFFSET))
                    {
                        _sentenceWidth = temp - (word.Width + 11);
                        _twoLines = true;
                        temp = 0;
                    }
                }
                else
                {
                    temp = temp + word.Width;
                }
            }
            if (_sentenceWidth == 0)
            {
                _sentenceWidth = temp;
            }
            // One line's height; Word_Sentence_State places the first line one such height above
            // the leaf's centre.
            _sentenceHeight = _sentenceHeight + _sentenceWords[0].Height;
        }

        private void WordPressed(object sender, PressEventArgs e)
        {
            // The pressed text is lower-cased, while the word text is used as is, and a piece
            // counts as correct if it merely contains the word. A miss goes to the first incorrect
            // state while _noIncorrect is true, and to the second one after that.
            _wordClicked = ((IText) sender).GetText().ToLower();
            if (_wordClicked.Contains(_wordTexts[_currentWordIndex].GetText()))
            {
                StateManager.GoToState(CorrectSentenceState);
            }
            else if (_noIncorrect)
            {
                StateManager.GoToState(FirstIncorrectSentenceState);
            }
            else
            {
                StateManager.GoToState(SecondIncorrectSentenceState);
            }
        }

        /// <summary>
        /// Detaches the keyboard and bug handlers before disposing the shared sprites and timer,
        /// then hands over to the base class.
        /// </summary>
        public override void LetsGo()
        {
            _keyboardSprite.KeyPressBegan -= KeyPressBegan;
            _keyboardSprite.KeyPressed -= KeyPressed;
            foreach(var bug in _bugs)
            {
                bug.MoveCompleted -= StopBugTimer;
            }
            _bugTimer.Dispose();
            _background.Dispose();
            _keyboardSprite.Dispose();
            _leaf.Dispose();
            base.LetsGo();
        }

        /// <summary>
        /// Row of fill-in slots, one per character, each a cloze letter text above an underscore
        /// graphic. Location, Visible and Width apply to every slot at once.
        /// </summary>
        private class SpellingWord
        {
            /// <summary>
            /// Each underscore sits 54 below its letter and the next slot starts 50 to the right,
            /// both multiplied by _scale.
            /// </summary>
            private const int UnderscoreOffsetFromLetter = 54;
            private const int OffsetToNextUnderscore = 50;
            private double _scale = 1;

            public SpellingLetter[] Letters { get; private set; }

            public Point Location
            {
                set
                {
                    SetLocation(value);
                }
            }

            public bool Visible
            {
                set
                {
                    for (int i = 0; i < Letters.Length; i++)
                    {
                        Letters[i].ClozeLetter.Visible = value;
                        Letters[i].Underscore.Visible = value;
                    }
                }
            }

            public double Width
            {
                get
                {
                    return CalculateWidth();
                }
            }

            /// <summary>
            /// An underscore character in the source string becomes a blank slot. Every graphic and
            /// text starts hidden.
            /// </summary>
            public SpellingWord(Activity activity, string cloze)
            {
                Letters = new SpellingLetter[cloze.Length];
                // create letters
                for (int i = 0; i < cloze.Length; i++)
                {
                    string letter = cloze[i] == '_' ? " " : cloze[i].ToString();
                    var underscore = activity.InitializeGraphic("underscore");
                    underscore.Visible = false;
                    var clozeLetter = activity.InitializeText(letter);
                    clozeLetter.Visible = false;
                    Letters[i] = new SpellingLetter() { ClozeLetter = clozeLetter, Underscore = underscore };
                }
            }

            /// <summary>
            /// Cloze letters become light grey, centred, size 48 in a 50-wide box. Each underscore
            /// gets a yellow FillEffect, which Incorrect_Letter_State turns red and back.
            /// </summary>
            public void SetupWord()
            {
                for (int i = 0; i < Letters.Length; i++)
                {
                    Letters[i].ClozeLetter.SetColor(Colors.LightGray);
                    Letters[i].ClozeLetter.TextAlignment = TextAlignment.Center;
                    Letters[i].ClozeLetter.FontSize = 48;
                    Letters[i].ClozeLetter.Width = 50;
                    Letters[i].Underscore.HighlightEffect = new FillEffect() { FillColor = Colors.Yellow };
                }
            }

            public void Scale(double scalar)
            {
                Letters[0].Underscore.Resize(scalar, true);
                Letters[0].ClozeLetter.Scale = scalar;
                for (int i = 1; i < Letters.Length; i++)
                {
                    Letters[i].Underscore.Resize(scalar, true);
                    Letters[i].ClozeLetter.Scale = scalar;
                }
                _scale = scalar;
            }

            /// <summary>
            /// Checks for nulls and clears Letters, so a second call does nothing.
            /// </summary>
            public void Dispose()
            {
                if (Letters != null)
                {
                    for (int i = 0; i < Letters.Length; i++)
                    {
                        if (Letters[i].ClozeLetter != null)
                        {
                            Letters[i].ClozeLetter.Dispose();
                        }
                        if (Letters[i].Underscore != null)
                        {
                            Letters[i].Underscore.Dispose();
                        }
                    }
                    Letters = null;
                }
            }

            #region Private Methods

            private void SetLocation(Point value)
            {
                // Slot i goes to X + 50 × i × _scale. For example, three slots at (100, 200) with
                // scale 1 get letters at X 100, 150 and 200, and underscores at Y 254.
                double offset = 0;
                for (int i = 0; i < Letters.Length; i++)
                {
                    Letters[i].Underscore.Location = new Point(value.X + offset, value.Y + (UnderscoreOffsetFromLetter * _scale));
                    Letters[i].ClozeLetter.Location = new Point(value.X + offset, value.Y);
                    offset += OffsetToNextUnderscore*_scale;
                }
            }

            private double CalculateWidth()
            {
                // Adds one step per gap between slots, plus the last underscore's natural width.
                // For example, 4 slots with a 40-wide underscore give 3 × 50 + 40 = 190.
                double width = 0;
                for (int i = 0; i < Letters.Length - 1; i++)
                {
                    width += OffsetToNextUnderscore * _scale;
                }
                return width + Letters[Letters.Length - 1].Underscore.NaturalWidth;
            }

            #endregion
        }

        /// <summary>
        /// Pairs a cloze letter with its underscore. Both are reference-typed properties, so
        /// changes made through an array element reach the shared sprites.
        /// </summary>
        private struct SpellingLetter
        {
            public IText ClozeLetter { get; set; }
            public IGraphic Underscore { get; set; }
        }
    }
}
