/*
 * Runs an affix-building activity as a state machine. Each [State] method switches on
 * StateManager.Interaction and handles one step per case, and steps passed to StateManager.WaitFor
 * wait for their audio, video, slide or animation. Intro_State loads the sprites and audio, walks
 * first-time users through a scripted sample, then builds the three word-part columns and the
 * action belt before going to Practice_State. Each word then goes through CheckAnswer_State to
 * Correct_State (via SpellingChange_State when flagged), or through the incorrect states, which
 * gray wrong picks and, after a second miss, flash the correct parts one at a time. Shared fields
 * such as _wordCount, _incorrectClicks, _forcedCorrect and each Column's ChosenEntry/CorrectEntry
 * carry progress between states. Each finished word records an action number, which Reward_State
 * replays as animations tinted to the belt color.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Effects;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using IDisposable = System.IDisposable;

namespace Imagine.Activities.AffixAction
{
    [ProductFeature(Product.PhonicsInteractive)]
	[ActivityVisibility(ReleaseLevel.Staging, ReleaseVisibility.GlobalAdministratorOnly)]
    public partial class AffixAction : Activity
    {
        #region Data Member.

        #region activity contents

        /// <summary>
        /// The prefix column to select prefixes from
        /// </summary>
        protected Column PrefixColumn { get { return _prefixColumn; } }

        /// <summary>
        /// The base column to select roots from
        /// </summary>
        protected Column BaseColumn { get { return _baseColumn; } }

        /// <summary>
        /// The suffix column to select suffixes from
        /// </summary>
        protected Column SufixColumn { get { return _suffixColumn; } }

        /// <summary>
        /// The sprite checkmark indicating that the user has completed the affix creation process and waits to see if what they created is correct.
        /// </summary>
        protected IGraphic CheckMark { get { return _imDoneButton; } }

        /// <summary>
        /// The combination of the chosen affixes from the word part columns to create a new word.
        /// </summary>
        protected IText CreatedWord { get { return _createWordText; } }

        /// <summary>
        /// The possible action choices offered after a correct word.
        /// </summary>
        protected List<IGraphic> Actions { get { return _actions; } }

        /// <summary>
        /// The sprite that allows the user to replay the animation from the reward state.
        /// </summary>
        protected IGraphic ReplyButton { get { return _replayButton; } }

        /// <summary>
        /// The specific location of the spelling change location to prompt the user to click on during the spelling change state, in the form of '|spelling_change|'.
        /// </summary>
        protected string SpellingChanges { get { return _affixData.Words[_wordCount].SpellingMarks; } }

        /// <summary>
        /// Test whether or not this activity is configured to include a spelling change, revealed during the spelling change state upon correctly creating the new word.
        /// </summary>
        protected bool test_SpellingChange { get { return _affixData.Words[_wordCount].SpellingChange; } }


        /// <summary>
        /// The sprites for the example prefixes in the intro.
        /// </summary>
        private List<IText> _introSamplePrefixes;

        /// <summary>
        /// The sprites for the example roots in the intro.
        /// </summary>
        private List<IText> _introSampleRoots;

        /// <summary>
        /// The sprites for the example suffixes in the intro.
        /// </summary>
        private List<IText> _introSampleSuffixes;

        /// <summary>
        /// The rice screens that make up the intro background and mask the action belt, respectively.
        /// </summary>
        private List<IGraphic> _riceScreens;

        /// <summary>
        /// The sprites for the created words listed in the new word box.
        /// </summary>
        private List<IText> _newWordText;

        /// <summary>
        /// The rice screen on the left side of the background presented in the intro.
        /// </summary>
        private IGraphic _riceScreenLeft;

        /// <summary>
        /// The rice screen on the right side of the background presented in the intro.
        /// </summary>
        private IGraphic _riceScreenRight;

        /// <summary>
        /// The sprite for the left column that contains prefixes.
        /// </summary>
        private Column _prefixColumn;

        /// <summary>
        /// The sprite for the middle column that contains roots.
        /// </summary>
        private Column _baseColumn;

        /// <summary>
        /// The sprite for the right column that contains suffixes.
        /// </summary>
        private Column _suffixColumn;

        /// <summary>
        /// The box sprite that combines the prefix, root, and suffix after the user chose them.
        /// </summary>
        private IGraphic _newWordBox;

        /// <summary>
        /// The numbers of the actions chosen for each word, 0 for a word that was not built correctly on the first try.
        /// </summary>
        private List<int> _chosenActionNumbers;

        /// <summary>
        /// The sprite for the word created by the user combining a prefix, root, and suffix.
        /// </summary>
        private IText _createWordText;

        /// <summary>
        /// The xy point of where the word created by the user will stay.
        /// </summary>
        private readonly QuaviTix.Point CreateWordPoint = new QuaviTix.Point(57, 444);

        /// <summary>
        /// A list of all columns.
        /// </summary>
        private List<Column> _columns;

        /// <summary>
        /// The sprite for the belt's actionbar.
        /// </summary>
        private IGraphic _beltActionBar;

        /// <summary>
        /// The sprite for the belt.
        /// </summary>
        private IGraphic _belt;

        /// <summary>
        /// The highlight sprite for the belt.
        /// </summary>
        private IGraphic _beltHighlight;

        /// <summary>
        /// The sprite of the box behind the created word.
        /// </summary>
        private IGraphic _createWordBox;

        /// <summary>
        /// The sprite that displays a checkmark/the done button.
        /// </summary>
        private IGraphic _imDoneButton;

        /// <summary>
        /// The sprite that displays the done button's checkmark highlighted.
        /// </summary>
        private IGraphic _imDoneButtonHighlight;

        /// <summary>
        /// The sprite mask on top of the actionbelt.
        /// </summary>
        private IGraphic _beltMask;

        /// <summary>
        /// The sprite that contains the possible choices for the prize mechanism.
        /// </summary>
        private IGraphic _popUpBox;

        /// <summary>
        /// The sprite of the "wrong" icon shown on the belt when the word was not built correctly on the first try.
        /// </summary>
        private IGraphic _displayIconWrong;

        /// <summary>
        /// The sprite that contains the action chosen by the user.
        /// </summary>
        private IGraphic _pressedAction;

        /// <summary>
        /// The sprite for the full rice picture that appears with TransShrt.
        /// </summary>
        private IGraphic _splashScreen;

        /// <summary>
        /// The sprite for the full gray screen that fades in for the reward state.
        /// </summary>
        private IRectangleSprite _fadeScreen;

        /// <summary>
        /// The sprite for the replay button that comes up during the reward state.
        /// </summary>
        private IGraphic _replayButton;

        /// <summary>
        /// The animation played when the new word is created.
        /// </summary>
        private IAnimation _poofAnim;

        /// <summary>
        /// The animation played when the created word is moved to the new word box.
        /// </summary>
        private IAnimation _flickAnim;

        /// <summary>
        /// The current reward animation played.
        /// </summary>
        private RewardAnimation _currentAnimation;

        /// <summary>
        /// The previous reward animation played.
        /// </summary>
        private RewardAnimation _previousAnimation;

        #endregion

        #region states.

        /// <summary>
        /// The start state of the activity.
        /// </summary>
        protected const int IntroState = 1;

        /// <summary>
        /// The practice state of the activity.
        /// </summary>
        protected const int PracticeState = 2;

        /// <summary>
        /// The state that checks the created word.
        /// </summary>
        protected const int CheckAnswerState = 3;

        /// <summary>
        /// The state reached when the created word is correct.
        /// </summary>
        protected const int CorrectState = 4;

        /// <summary>
        /// The state representing the incorrect checking answer state when the choices from the columns don't form a correct word.
        /// </summary>
        protected const int FirstIncorrectState = 5;

        /// <summary>
        /// The state representing the second incorrect when the choices from the element columns don't form a correct word, and the word is given and played.
        /// </summary>
        protected const int SecondIncorrectState = 6;
        
        /// <summary>
        /// The state when the user has chosen to play a move.
        /// </summary>
        protected const int PickActionState = 7;

        /// <summary>
        /// The state that represents the word spelling change state.
        /// </summary>
        protected const int SpellingChangeState = 8;
        
        /// <summary>
        /// The state when the user completes and continues from the lesson.
        /// </summary>
        protected const int RewardState = 9;

        /// <summary>
        /// This is the state that represents the second mistake and offered one correct hint per click.
        /// </summary>
        protected const int SecondIncorrectClickMoreState = 10;

        /// <summary>
        /// The state representing when only one part of three was missing after the user tried to create the word.
        /// </summary>
        protected const int OnePartWrongState = 11;

        /// <summary>
        /// The state representing when two parts of the word are missing after the user tried to create the word.
        /// </summary>
        protected const int TwoPartsWrongState = 12;

        /// <summary>
        /// The state representing when all parts of the word were wrong after the user tried to create the word.
        /// </summary>
        protected const int AllPartsWrongState = 13;
        #endregion

        #region local data members and audio/interactions

        #region first time ever interactions
        /// <summary>
        /// Intro_State interaction 20. Returning users jump here from interaction 1, skipping the
        /// video and the scripted sample, and hear the short transition before the belt
        /// introduction. First-time users arrive after interaction 19 and are sent on to
        /// SkipBeltInteraction.
        /// </summary>
        private const int SkipIntroInteraction = 20;
        /// <summary>
        /// Loaded only for returning users, as "AAP_nick_" plus the belt index plus 9, so White
        /// gives AAP_nick_9 and Yellow gives AAP_nick_10. It plays while the belt flashes in
        /// Intro_State interaction 21.
        /// </summary>
        private IAudio _beltAudio;
        #endregion

        #region spelling change state interactions
        /// <summary>
        /// Per-word click prompt, loaded from the current word's ClickAudio when
        /// SpellingChange_State starts and played after the changed letters are highlighted.
        /// </summary>
        private IAudio _spellingChangePrompt;
        /// <summary>
        /// Holds two indexes into the word's SpellingMarks: the first and the last '|'.
        /// CreateWordTextPressed accepts a click whose character position is at least the first
        /// index and below the second.
        /// </summary>
        private List<int> _wordClickRange;
        #endregion

        #region reward state interactions
        /// <summary>
        /// Intro_State interaction 23, where the word list and the actions are built. First-time
        /// users jump here from interaction 20 and so skip the belt introduction in interactions 21
        /// and 22.
        /// </summary>
        private const int SkipBeltInteraction = 23;
        /// <summary>
        /// Counts presses of the replay button. Reward_State shows the button again only while this
        /// is below 2, so the reward sequence can be replayed at most twice.
        /// </summary>
        private int _replayCount;
        /// <summary>
        /// Position in the reward sequence. Values 0 and _numberOfActions + 1 play the bow. Values
        /// in between play the action stored at _chosenActionNumbers[_animationCount - 1].
        /// </summary>
        private int _animationCount;
        /// <summary>
        /// Number of belt slots and of action steps in the reward sequence: 6 when DataSet is 4 or
        /// less, otherwise 8.
        /// </summary>
        private int _numberOfActions;
        /// <summary>
        /// These two narration clips are loaded only for first-time users and are played only in
        /// the scripted intro.
        /// </summary>
        private IAudio _reusableNick;
        private IAudio _reusablePromptNick;
        /// <summary>
        /// Chosen again for each correct word from four numbered clips, and skipped when the word
        /// was completed through forced hints.
        /// </summary>
        private IAudio _congratulations;
        /// <summary>
        /// Copied from the dataset's AvailableMoves. It sets how many choice icons the pop-up box
        /// gets, and whether the box uses pop_up_box_1 (fewer than 8) or pop_up_box_2.
        /// </summary>
        private int _maxActionIcons;
        /// <summary>
        /// Failed checks for the current word. PracticeInit resets it, and CheckAnswer_State caps
        /// it at 2: 1 routes to FirstIncorrectState and 2 to SecondIncorrectState. Any value above
        /// 0 makes Correct_State record a wrong icon instead of offering an action.
        /// </summary>
        private int _incorrectClicks;
        /// <summary>
        /// Count of required parts the user got wrong. FirstIncorrect_State zeroes it, and
        /// RemoveIncorrectWordParts increments it once per column whose chosen entry differs from
        /// the correct one.
        /// </summary>
        private int _wrongParts;
        /// <summary>
        /// 3 when the word needs both a prefix and a suffix, otherwise 2. FirstIncorrect_State
        /// compares it with _wrongParts to tell "two of three wrong" apart from "all wrong".
        /// </summary>
        private int _questionParts;
        private IAudio _poofSfx;
        private IAudio _flickSfx;
        private IAudio _riceCloseSfx;
        private IAudio _riceOpenSfx;
        private IAudio _incorrectSfx;
        private IAudio _affixActionTransShrt;
        /// <summary>
        /// Font size for the column entries. SetupWordList sets it to 26 when any root option is
        /// longer than 8 characters, otherwise to 30.
        /// </summary>
        private int _wordPartFontSize;
        /// <summary>
        /// Index of the current word. It selects the entry in Words, _prompts, _correctWords,
        /// _newWordText and the belt slots. It is incremented after each word, and reaching
        /// Words.Count sends the activity to RewardState.
        /// </summary>
        private int _wordCount;
        /// <summary>
        /// Vertical spacing between column entries, computed in SetupWordList from the column
        /// height and the number of root options.
        /// </summary>
        private double _nextY;
        /// <summary>
        /// Left inset of each column entry. It is also subtracted from the column's usable width
        /// when AddTextSprites sizes each entry.
        /// </summary>
        private double _textXInset;
        /// <summary>
        /// Set on the second miss. It makes AffixPressed accept the flashing hint instead of a free
        /// choice, earns a Grey booster bit, and suppresses the congratulation audio.
        /// </summary>
        private bool _forcedCorrect;
        /// <summary>
        /// Set on the first miss and reset per word. When _forcedCorrect is not set, it earns a
        /// Black rather than a White booster bit.
        /// </summary>
        private bool _incorrect;
        /// <summary>
        /// Stays set across words, so the choose-a-move narration is heard aloud once. Later words
        /// only register it as the last instruction.
        /// </summary>
        private bool _playedChooseMoveAudio;
        #endregion

        #region lesson and question data
        /// <summary>
        /// Same value as RepeatAnimationInteraction. The replay button jumps here after resetting
        /// the sequence, and the reward loop jumps back here for each next animation.
        /// </summary>
        private const int ReplayRewardAnimationsInteraction = 3;

        private const int RepeatAnimationInteraction = 3;
        /// <summary>
        /// Dataset content loaded once in the constructor: the words with their correct parts and
        /// audio, the option lists per column, the belt color and the available moves.
        /// </summary>
        private readonly AffixActionDatasetData _affixData;
        /// <summary>
        /// Screen positions for the pop-up box, the choice icons, the belt slots and the mini
        /// icons. SetupActions, Correct_State and PickAction index them by icon or word number.
        /// </summary>
        private readonly AffixActionPoints _affixPoints;
        /// <summary>
        /// Sample prefixes, roots and suffixes with their screen locations and the completed word,
        /// used only by the scripted first-time intro.
        /// </summary>
        private readonly AffixSampleData _affixSampleData;

        /// <summary>
        ///  The font size scale for each word part in the word list column.
        /// </summary>
        private const int WordPartFontsize = 28;

        /// <summary>
        /// The xy point for the poof animation for the landscape form.
        /// </summary>
        private const int PoofWordX = 0;

        /// <summary>
        /// The xy point for the poof animation for the landscape form.
        /// </summary>
        private const int PoofWordY = 0;
        #endregion

        #region sprites
        private IGraphic _background;
        #endregion

        #region audio
        /// <summary>
        /// Narration clips referred to by number. Each is loaded in the state that first plays it
        /// rather than all at once, and several are loaded only for first-time users.
        /// </summary>
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private IAudio _instruct6;
        private IAudio _instruct7;
        private IAudio _instruct8;
        /// <summary>
        /// Six transition clips rebuilt in PracticeAudioInit. Practice_State plays one picked by
        /// RandomFactory.Next(6) before every word except the first.
        /// </summary>
        private List<IAudio> _transitions;
        private IAudio _transition1;
        private IAudio _transition2;
        private IAudio _transition3;
        private IAudio _transition4;
        private IAudio _transition5;
        private IAudio _transition6;
        /// <summary>
        /// PracticeAudioInit appends one prompt per word, in order, so _prompts[_wordCount] is
        /// always the current word's prompt. It is also reused by the incorrect states.
        /// </summary>
        private List<IAudio> _prompts;
        /// <summary>
        /// Correct_State appends one clip per word, so _correctWords[_wordCount] plays the word
        /// just built.
        /// </summary>
        private List<IAudio> _correctWords;
        private IAudio _instruct15;
        private IAudio _instruct16;
        private IAudio _instruct17;
        private IAudio _instruct18;
        private IAudio _instruct19;
        private IAudio _instruct20;
        private IAudio _instruct21;
        private IAudio _instruct22;
        private IAudio _instruct28;
        private IAudio _instruct29;
        private IAudio _instruct30;
        private IAudio _instruct31;
        private IAudio _instruct33;
        private IAudio _instruct34;
        private IAudio _instruct35;
        private IAudio _instruct36;
        private IAudio _instruct37;
        #endregion

        #region animations
        /// <summary>
        /// Height given to every column graphic. SetupWordList subtracts 70 from it, so the entries
        /// share 340 pixels of vertical space.
        /// </summary>
        private const int COLUMN_HEIGHT = 410;
        /// <summary>
        /// Choice icons inside the pop-up box. Each stores its 1-based number in
        /// Vars["actionNumber"], and pressing one records it as _pressedAction.
        /// </summary>
        private List<IGraphic> _actions;
        /// <summary>
        /// Belt slots, one per action step. They start as empty placeholders, and PickAction
        /// replaces the slot at _wordCount with the chosen or the wrong icon.
        /// </summary>
        private List<IGraphic> _actionIcons;
        /// <summary>
        /// Small icons inside the new word box, one per slot, shown beside each finished word once
        /// PickAction sets them.
        /// </summary>
        private List<IGraphic> _miniIcons;
        #endregion

        #region videos
        /// <summary>
        /// Created only for first-time users and played once, then disposed, in Intro_State
        /// interactions 2 and 3.
        /// </summary>
        private IVideo _introVideo;
        #endregion

        #region beltcolor
        /// <summary>
        /// Derived from DataSet, four datasets per belt. It chooses the belt narration clip and the
        /// color values below.
        /// </summary>
        private readonly Belt _beltRank;
        /// <summary>
        /// Hue shift, saturation offset and value offset for this belt. Reward_State puts them in a
        /// ColorReplacementEffect on every reward animation.
        /// </summary>
        private readonly float _beltHueShift;
        private readonly float _beltSatOffset;
        private readonly float _beltValOffset;
        #endregion


        #endregion

        #endregion

        #region constructor

        public AffixAction(ActivityDependencies dependencies)
            : base(dependencies)
        {
            // Everything read from the data provider is fixed for the activity's lifetime, which
            // is why these fields are readonly. The dataset content is chosen by DataSet.
            AffixActionDataProvider dataprovider = new AffixActionDataProvider(DynamicDataProvider);
            _affixData = dataprovider.GetAffixData(DataSet);
            _affixPoints = dataprovider.GetAffixPoints();
            _affixSampleData = dataprovider.GetAffixSampleData();

            // The rank must be computed before the three color lookups below, because each lookup
            // is keyed by it.
            _beltRank = CalculateBeltRank();
            _beltHueShift = dataprovider.GetHueShiftForBeltColor(_beltRank);
            _beltSatOffset = dataprovider.GetSaturationOffsetForBeltColor(_beltRank);
            _beltValOffset = dataprovider.GetValueOffsetForBeltColor(_beltRank);
        }
        #endregion

        #region init
        /// <summary>
        /// Left empty: all setup happens in Intro_State, starting at interaction 0 with IntroInit.
        /// </summary>
        protected override void Init()
        {
        }
        #endregion

        #region states

        /// <summary>
        /// Entry state. Interactions 0 and 1 load and place the intro sprites. First-time users
        /// then get the video and a scripted sample build (2–19). Returning users get the
        /// transition and belt introduction (20–22). Both paths build the word list and actions in
        /// 23, and interaction 24 moves on to practice.
        /// </summary>
        [State(IntroState)]
        public void Intro_State()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    IntroInit();
                    break;
                case 1:
                    SetupIntro();
                    // First-time users fall through to the video in interaction 2. Everyone else
                    // skips to interaction 20.
                    if(IsFirstTimeEver)
                        break;
                    StateManager.GoToInteraction(SkipIntroInteraction);
                    break;
                case 2:
                    _introVideo.Location = QuaviTix.Point.Origin;
                    StateManager.WaitFor(_introVideo.Play());
                    break;
                case 3:
                    _introVideo.Dispose();
                    break;
                case 4:
                    SetupIntroLesson();
                    StateManager.WaitFor(AudioManager.Play(_instruct2, false));
                    // All three columns are highlighted while the overview narration plays. The
                    // next interaction removes the highlight before explaining each part.
                    _prefixColumn.ColumnGraphic.Highlight();
                    _suffixColumn.ColumnGraphic.Highlight();
                    _baseColumn.ColumnGraphic.Highlight();
                    break;
                case 5:
                    _prefixColumn.ColumnGraphic.Unhighlight();
                    _suffixColumn.ColumnGraphic.Unhighlight();
                    _baseColumn.ColumnGraphic.Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_instruct3, false));
                    break;
                case 6:
                    StateManager.WaitFor(AudioManager.Play(_instruct36, false));
                    break;
                case 7:
                    StateManager.WaitFor(AudioManager.Play(_reusablePromptNick, false));
                    break;
                case 8:
                    _prefixColumn.ColumnGraphic.Highlight();
                    _suffixColumn.ColumnGraphic.Unhighlight();
                    _baseColumn.ColumnGraphic.Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_instruct4, false));
                    break;
                case 9:
                    // Interactions 9–13 pick sample prefix 0, root 2 and suffix 0, then swap to
                    // suffix 1. Each pick is colored turquoise and the created word is rebuilt
                    // with spaces between the parts, while the highlight moves to the column that
                    // is explained next.
                    _introSamplePrefixes[0].SetColor(QuaviTix.Colors.DarkTurquoise);
                    _createWordText.SetText(_affixSampleData.Prefixes[0].Affix);
                    _prefixColumn.ColumnGraphic.Unhighlight();
                    _baseColumn.ColumnGraphic.Highlight();
                    _suffixColumn.ColumnGraphic.Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_instruct31, false));
                    break;
                case 10:
                    _introSampleRoots[2].SetColor(QuaviTix.Colors.DarkTurquoise);
                    _createWordText.SetText(string.Format("{0} {1}", _affixSampleData.Prefixes[0].Affix, _affixSampleData.Roots[2].Affix));
                    _prefixColumn.ColumnGraphic.Unhighlight();
                    _baseColumn.ColumnGraphic.Unhighlight();
                    _suffixColumn.ColumnGraphic.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_instruct31, false));
                    break;
                case 11:
                    _introSampleSuffixes[0].SetColor(QuaviTix.Colors.DarkTurquoise);
                    _createWordText.SetText(string.Format("{0} {1} {2}", _affixSampleData.Prefixes[0].Affix, _affixSampleData.Roots[2].Affix, _affixSampleData.Suffixes[0].Affix));
                    _prefixColumn.ColumnGraphic.Unhighlight();
                    _baseColumn.ColumnGraphic.Unhighlight();
                    _suffixColumn.ColumnGraphic.Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_instruct5, false));
                    break;
                case 12:
                    _suffixColumn.ColumnGraphic.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_instruct37, false));
                    break;
                case 13:
                    _introSampleSuffixes[0].SetColor(QuaviTix.Colors.Black);
                    _introSampleSuffixes[1].SetColor(QuaviTix.Colors.DarkTurquoise);
                    _createWordText.SetText(string.Format("{0} {1} {2}", _affixSampleData.Prefixes[0].Affix, _affixSampleData.Roots[2].Affix, _affixSampleData.Suffixes[1].Affix));
                    _suffixColumn.ColumnGraphic.Unhighlight();
                    // The done button is ungrayed and flashes until interaction 15, while the
                    // narration in interaction 14 explains it.
                    _imDoneButton.Ungray();
                    _imDoneButton.StartFlashing();
                    break;
                case 14:
                    StateManager.WaitFor(AudioManager.Play(_instruct6, false));
                    break;
                case 15:
                    _imDoneButton.StopFlashing();
                    break;
                case 16:
                    // The poof animation is waited on while its sound starts without being waited
                    // on. The sample parts are replaced by the completed word at the same time.
                    _poofAnim.Location = new QuaviTix.Point(0,0);
                    StateManager.WaitFor(_poofAnim.Play(true));
                    AudioManager.Play(_poofSfx, false);
                    _createWordText.SetText(_affixSampleData.CompletedWord);
                    break;
                case 17:
                    _poofAnim.Visible = false;
                    StateManager.WaitFor(AudioManager.Play(_reusableNick, false));
                    break;
                case 18:
                    StateManager.WaitFor(AudioManager.Play(_instruct7, false));
                    break;
                case 19:
                    StateManager.WaitFor(AudioManager.Play(_instruct8, false));
                    // The narration is waited on, but the sample texts are disposed right away and
                    // the stage is grayed while it plays. This leaves empty columns for the real
                    // word list.
                    for(int i = 0; i < _introSamplePrefixes.Count; i++)
                    {
                        _introSamplePrefixes[i].Dispose();
                    }
                    for(int i = 0; i < _introSampleRoots.Count; i++)
                    {
                        _introSampleRoots[i].Dispose();
                    }
                    for(int i = 0; i < _introSampleSuffixes.Count; i++)
                    {
                        _introSampleSuffixes[i].Dispose();
                    }
                    _createWordText.SetText("");
                    _imDoneButton.Gray();
                    _prefixColumn.ColumnGraphic.Gray();
                    _baseColumn.ColumnGraphic.Gray();
                    _suffixColumn.ColumnGraphic.Gray();
                    break;
                case SkipIntroInteraction:
                    if(!IsFirstTimeEver)
                    {
                        // Returning users hear the short transition here. Its start and stop
                        // events show and then dispose the splash screen.
                        StateManager.WaitFor(AudioManager.Play(_affixActionTransShrt, false));
                        break;
                    }
                    StateManager.GoToInteraction(SkipBeltInteraction);
                    break;
                case 21:
                    // Returning users reach the stage here for the first time, so SetupStage
                    // places the columns, belt and buttons before the belt flashes during its
                    // narration.
                    SetupStage();
                    _belt.StartFlashing();
                    StateManager.WaitFor(AudioManager.Play(_beltAudio, false));
                    break;
                case 22:
                    _belt.StopFlashing();
                    StateManager.WaitFor(AudioManager.Play(_instruct15, false));
                    break;
                case SkipBeltInteraction:
                    // Both paths end here. The column entries and the belt and pop-up icons need
                    // the sprites from SpriteInit and the layout from SetupStage.
                    SetupWordList();
                    SetupActions();
                    break;
                case 24:
                    StateManager.GoToState(PracticeState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region Intro_State helpers 
        /// <summary>
        /// Loads the shared sprites and resets the per-run counters before loading the audio and
        /// the remaining sprites. SpriteInit reads _riceScreens, so the list must be filled first.
        /// </summary>
        private void IntroInit()
        {
            #region background and splash screen
            _background = InitializeGraphic("AAP_mainback");
            _splashScreen = InitializeGraphic("AAction_title");
            #endregion
            
            #region rice-screen spriteslist
            _riceScreens = new List<IGraphic>
                {
                    InitializeGraphic("AAP_screen_door"),
                    InitializeGraphic("AAP_screen_door"),
                    InitializeGraphic("AAP_bar_mask_screen")
                };
            #endregion

            // Datasets 1–4 use six belt slots and reward steps, later datasets eight.
            _numberOfActions = DataSet <= 4 ? 6 : 8;
            _wordCount = 0;
            _wordClickRange = new List<int>();
            _replayCount = 0;
            IntroAudioInit();
            SpriteInit();
        }

        /// <summary>
        /// Sound effects are loaded for everyone. Narration depends on IsFirstTimeEver: the
        /// scripted intro clips for first-time users, or the short transition, belt clip and
        /// _instruct15 for returning users.
        /// </summary>
        private void IntroAudioInit()
        {
            _poofSfx = InitializeAudio("sfx_poof", AudioType.Sfx);
            _riceOpenSfx = InitializeAudio("sfx_riceOpen", AudioType.Sfx);
            _riceCloseSfx = InitializeAudio("sfx_riceClose", AudioType.Sfx);

            if(IsFirstTimeEver)
            {
                _instruct2 = InitializeAudio("AAP_nick_2", AudioType.Instruction);
                _instruct3 = InitializeAudio("AAP_nick_3", AudioType.Instruction);
                _instruct4 = InitializeAudio("AAP_nick_4", AudioType.Instruction);
                _instruct5 = InitializeAudio("AAP_nick_5", AudioType.Instruction);
                _instruct6 = InitializeAudio("AAP_nick_6", AudioType.Instruction);
                _instruct7 = InitializeAudio("AAP_nick_7", AudioType.Instruction);
                _instruct8 = InitializeAudio("AAP_nick_8", AudioType.Instruction);
                _instruct31 = InitializeAudio("AAP_nick_31", AudioType.Instruction);
                _instruct36 = InitializeAudio("AAP_nick_36", AudioType.Instruction);
                _instruct37 = InitializeAudio("AAP_nick_37", AudioType.Instruction);
                _reusableNick = InitializeAudio("reusable_nick", AudioType.Instruction);
                _reusablePromptNick = InitializeAudio("reusable_prompt_nick", AudioType.Instruction);
            }
            else
            {
                _affixActionTransShrt = InitializeAudio("AAP_TransShrt", AudioType.Sfx);
                _beltAudio = InitializeAudio("AAP_nick_" + ((int)_beltRank + 9), AudioType.Instruction);
                _instruct15 = InitializeAudio("AAP_nick_15", AudioType.Instruction);
            }
        }

        /// <summary>
        /// Builds every sprite the practice and reward states reuse: the three columns with their
        /// highlight children, the belt, the created-word text, the done button, the pop-up box
        /// under the mask, the wrong icon, the fade screen, the replay button and the two
        /// animations.
        /// </summary>
        private void SpriteInit()
        {
            #region rice-screen spriteslist
            // The third rice screen is not a door. It masks the action belt and is the parent of
            // the pop-up box.
            const int maskingScreenIndex = 2;
            _riceScreenLeft = _riceScreens[0];
            _riceScreenRight = _riceScreens[1];
            #endregion

            #region videos.
            if(IsFirstTimeEver)
            {
               _introVideo = InitializeVideo("aap_intro");
            }
            #endregion

            #region columns
            _columns = new List<Column>();

            IGraphic prefixColumn = InitializeGraphic("prefixcol");
            // Each column gets the same gray tint, applied by Gray() when the column is not in use
            // for the current word.
            prefixColumn.GrayEffect = new TintEffect { TintColor = new Color(70, 70, 70, 90) };
            IGraphic prefixHighlight = InitializeGraphic("prefixcol_hi", prefixColumn);
            prefixColumn.HighlightSprite = prefixHighlight;
            _prefixColumn = new Column { ColumnGraphic = prefixColumn };
            _columns.Add(_prefixColumn);

            IGraphic baseColumn = InitializeGraphic("basecol");
            baseColumn.GrayEffect = new TintEffect { TintColor = new Color(70, 70, 70, 90) };
            IGraphic baseHighlight = InitializeGraphic("basecol_hi", baseColumn);
            baseColumn.HighlightSprite = baseHighlight;
            _baseColumn = new Column { ColumnGraphic = baseColumn };
            _columns.Add(_baseColumn);

            IGraphic suffixColumn = InitializeGraphic("suffixcol");
            suffixColumn.GrayEffect = new TintEffect { TintColor = new Color(70, 70, 70, 90) };
            IGraphic suffixHighlight = InitializeGraphic("suffixcol_hi", suffixColumn);
            suffixColumn.HighlightSprite = suffixHighlight;
            _suffixColumn = new Column { ColumnGraphic = suffixColumn };
            _columns.Add(_suffixColumn);
            #endregion

            #region combine word box
            _newWordBox = InitializeGraphic("new_word_box");
            #endregion

            #region belt and actionbar
            _beltActionBar = InitializeGraphic("action_belt_bar");
            // The belt art is chosen by name from the dataset's BeltColor, with a matching "_hi"
            // child used as its highlight.
            _belt = InitializeGraphic(_affixData.BeltColor + "_belt");
            _beltHighlight = InitializeGraphic(_affixData.BeltColor + "_belt_hi", _belt);
            _belt.HighlightSprite = _beltHighlight;
            #endregion

            #region created word sprites
            _createWordBox = InitializeGraphic("createbox");
            _createWordText = InitializeText("");
            _createWordText.SetColor(QuaviTix.Colors.Black);
            _createWordText.SetHighlightColor(QuaviTix.Colors.Orange);
            _createWordText.FontFamily = FontFamily.OpenDyslexicRegular;
            _createWordText.FontSize = 30;
            _createWordText.Width = 300;
            _createWordText.Height = 50;
            // The created word starts disabled. SpellingChange_State enables it so that a press on
            // it can be mapped to a character.
            _createWordText.Disable();
            #endregion

            #region done/checkmark button
            _imDoneButton = InitializeGraphic("AAP_done");
            _imDoneButtonHighlight = InitializeGraphic("AAP_done_hi", _imDoneButton);
            _imDoneButton.HighlightSprite = _imDoneButtonHighlight;
            #endregion

            #region mask and popBox
            // _maxActionIcons must be set before the pop-up box, because it chooses between the
            // two box images.
            _beltMask = _riceScreens[maskingScreenIndex];
            _maxActionIcons = _affixData.AvailableMoves;
            _popUpBox = InitializeGraphic( _maxActionIcons < 8 ? "pop_up_box_1" : "pop_up_box_2", _beltMask);
            #endregion

            #region wrong button
            _displayIconWrong = InitializeGraphic("display_wrong");
            #endregion

            #region reward state fade screen
            // A light, partly transparent rectangle the size of the whole 800 by 600 screen, shown
            // behind the replay button once the reward animations end.
            _fadeScreen = InitializeRectangleSprite();
            _fadeScreen.SetColor(new Color(242, 244, 242, 156 ));
            _fadeScreen.Width = 800;
            _fadeScreen.Height = 600;
            #endregion

            #region replay button
            _replayButton = InitializeGraphic("replay");
            _replayButton.HighlightEffect = new GlowEffect { GlowColor = new Color(225, 225, 225, 225) };
            // The replay button highlights while pressed, and a completed press restarts the
            // reward sequence through ReplayButtonPressed.
            _replayButton.PressBegan += (s, e) => (s as IGraphic).Highlight();
            _replayButton.PressEnded += (s, e) => (s as IGraphic).Unhighlight();
            _replayButton.Pressed += new System.EventHandler<PressEventArgs>(ReplayButtonPressed);
            #endregion

            #region animations
            _poofAnim = InitializeAnimation("AAP_poof");
            _flickAnim = InitializeAnimation("AAP_flick");
            #endregion
            _chosenActionNumbers = new List<int>();
        }

        /// <summary>
        /// Places the two door screens side by side: the left at the origin, the right mirrored at
        /// x 400. Reward_State later slides them apart. The splash screen waits off screen until
        /// the transition audio starts.
        /// </summary>
        private void SetupIntro()
        {
            #region rice-screen sprites
            IGraphic leftRiceScreen = _riceScreens[0];
            leftRiceScreen.Location = QuaviTix.Point.Origin;
            IGraphic rightRiceScreen = _riceScreens[1];
            rightRiceScreen.FlipHorizontally();
            rightRiceScreen.Location = new QuaviTix.Point(400, 0);
            #endregion
            
            #region background and splash screen
            _background.Location = QuaviTix.Point.Origin;
            _splashScreen.Location = SpriteConstants.OffscreenLocation;
            #endregion
        }

        /// <summary>
        /// Builds the stage, then one text sprite per sample part at its data location. The columns
        /// are ungrayed because SetupStage grays them.
        /// </summary>
        private void SetupIntroLesson()
        {
            SetupStage();
            _introSamplePrefixes = new List<IText>();
            _introSampleRoots = new List<IText>();
            _introSampleSuffixes = new List<IText>();
            for(int i = 0; i < _affixSampleData.Prefixes.Length; i++)
            {
                SetupSampleAffix(_affixSampleData.Prefixes[i], _introSamplePrefixes);
            }
            for(int i = 0; i < _affixSampleData.Roots.Length; i++)
            {
                SetupSampleAffix(_affixSampleData.Roots[i], _introSampleRoots);
            }
            for(int i = 0; i < _affixSampleData.Suffixes.Length; i++)
            {
                SetupSampleAffix(_affixSampleData.Suffixes[i], _introSampleSuffixes);
            }
            _prefixColumn.ColumnGraphic.Ungray();
            _baseColumn.ColumnGraphic.Ungray();
            _suffixColumn.ColumnGraphic.Ungray();
        }

        /// <summary>
        /// Sets the fixed layout of the columns, the new word box and the bottom bar. Every column
        /// is grayed and the fade screen and replay button are hidden. The done button's press
        /// handler, which starts the answer check, is attached here.
        /// </summary>
        private void SetupStage()
        {
            #region columns sprites
            _prefixColumn.ColumnGraphic.Location = new QuaviTix.Point(17, 26);
            _prefixColumn.ColumnGraphic.Height = COLUMN_HEIGHT;
            _prefixColumn.ColumnGraphic.HighlightSprite.Location = new QuaviTix.Point(-5, -12);
            _prefixColumn.ColumnGraphic.Gray();

            _baseColumn.ColumnGraphic.Location = new QuaviTix.Point(155, 26);
            _baseColumn.ColumnGraphic.Height = COLUMN_HEIGHT;
            _baseColumn.ColumnGraphic.HighlightSprite.Location = new QuaviTix.Point(-5, -12);
            _baseColumn.ColumnGraphic.Gray();

            _suffixColumn.ColumnGraphic.Location = new QuaviTix.Point(332, 26);
            _suffixColumn.ColumnGraphic.Height = COLUMN_HEIGHT;
            _suffixColumn.ColumnGraphic.HighlightSprite.Location = new QuaviTix.Point(-4, -12);
            _suffixColumn.ColumnGraphic.Gray();
            #endregion

            #region created word box sprite
            _newWordBox.Location = new QuaviTix.Point(468, 26);
            #endregion

            #region bottom ui.
            _beltActionBar.Location = new QuaviTix.Point(0, 489);
            _belt.Location = new QuaviTix.Point(19, 543);
            _beltHighlight.Location = new QuaviTix.Point(-15, -14);

            _createWordBox.Location = new QuaviTix.Point(17, 429);

            _createWordText.Location = CreateWordPoint;

            _imDoneButton.Location = new QuaviTix.Point(354, 430);
            _imDoneButtonHighlight.Location = QuaviTix.Point.Origin;
            // A press on the done button always goes to CheckAnswerState. The button is kept gray
            // until AffixPressed sees every required part chosen.
            _imDoneButton.Pressed += new System.EventHandler<PressEventArgs>((s, e) => StateManager.GoToState(CheckAnswerState));
            _imDoneButton.Gray();
            #endregion

            #region fade and replay button.
            _fadeScreen.Location = QuaviTix.Point.Origin;
            _fadeScreen.Visible = false;
            _replayButton.Location = new QuaviTix.Point(308, 172);
            _replayButton.Visible = false;
            #endregion

        }

        /// <summary>
        /// Sizes and fills the three columns from the dataset options. A column whose option list
        /// is null gets an empty AffixList, so the later loops over AffixList still work.
        /// </summary>
        private void SetupWordList()
        {
            int longestPartCharLength = -1;
            if(_affixData.RootOptions != null)
            {
                for(int i = 0; i < _affixData.RootOptions.Length; i++)
                {
                    int tempMax = _affixData.RootOptions[i].Length;
                    if(tempMax > longestPartCharLength)
                        longestPartCharLength = tempMax;
                }
            }

            // Example: if the longest root option has 9 characters, the entries use 26; with at
            // most 8 characters they use 30.
            _wordPartFontSize = longestPartCharLength > 8 ? 26 : 30;

            // Example: with 4 root options, _nextY = 340 / 5 = 68, so the rows sit at y 56, 124,
            // 192 and 260. All columns use this spacing, which keeps their rows level.
            double containerSpace = _baseColumn.ColumnGraphic.Height - 70;
            _nextY = containerSpace / (_affixData.RootOptions.Length + 1);
            _textXInset = 14;

            if(_affixData.PrefixOptions != null)
            {
                AddTextSprites(_prefixColumn);
            }
            else
            {
                _prefixColumn.AffixList = new List<ColumnEntry>();
            }

            if(_affixData.RootOptions != null)
            {
                AddTextSprites(_baseColumn);
            }

            if(_affixData.SuffixOptions != null)
            {
                AddTextSprites(_suffixColumn);
            }
            else
            {
                _suffixColumn.AffixList = new List<ColumnEntry>();
            }
        }

        /// <summary>
        /// Creates one intro sample text at the location given by the sample data and appends it to
        /// the given list. Intro_State later recolors and disposes entries by their index in that
        /// list.
        /// </summary>
        private void SetupSampleAffix(AffixSample affix, List<IText> introSampleAffixes)
        {
            IText introSampleAffix = InitializeText("");
            introSampleAffixes.Add(introSampleAffix);
            introSampleAffix.SetColor(QuaviTix.Colors.Black);
            introSampleAffix.SetHighlightColor(QuaviTix.Colors.Orange);
            introSampleAffix.FontFamily = FontFamily.OpenDyslexicRegular;
            introSampleAffix.FontSize = WordPartFontsize;
            introSampleAffix.Width = 409;
            introSampleAffix.Height = 50;
            introSampleAffix.Location = affix.Location;
            introSampleAffix.SetText(affix.Affix);
        }

        /// <summary>
        /// Works out the word part from the column graphic's media name, then adds one
        /// right-aligned text child per option. The right edge is fixed per column type: 137 for
        /// prefix, 176 for root, 111 for suffix.
        /// </summary>
        private void AddTextSprites(Column column)
        {
            WordPart type;
            double offsetXFix;
            IGraphic columnSprite = column.ColumnGraphic;
            switch(columnSprite.MediaName)
            {
                case "prefixcol":
                    type = WordPart.Prefix;
                    offsetXFix = 137;
                    break;
                case "basecol":
                    type = WordPart.Root;
                    offsetXFix = 176;
                    break;
                case "suffixcol":
                    type = WordPart.Suffix;
                    offsetXFix = 111;
                    break;
                default:
                    type = WordPart.Prefix;
                    offsetXFix = 0;
                    break;
            }

            column.AffixList = new List<ColumnEntry>();

            string[] options;
            switch(type)
            {
                case WordPart.Root:
                    options = _affixData.RootOptions;
                    break;
                case WordPart.Prefix:
                    options = _affixData.PrefixOptions;
                    break;
                default:
                    options = _affixData.SuffixOptions;
                    break;
            }
            
            // AffixList is still empty at this point, so only the column graphic is grayed.
            GrayColumn(column);

            for(int i = 0; i < options.Length; ++i)
            {
                ColumnEntry entry = new ColumnEntry
                    {
                        Affix = InitializeText("", columnSprite),
                        AlreadyTried = false
                    };
                
                column.AffixList.Add(entry);
                entry.Affix.SetColor(QuaviTix.Colors.Black);
                entry.Affix.SetHighlightColor(QuaviTix.Colors.Orange);
                entry.Affix.FontFamily = FontFamily.OpenDyslexicNormal;
                entry.Affix.FontSize = _wordPartFontSize;
                // Example: a prefix entry is 137 − 14 = 123 wide and starts 14 in, so right
                // alignment puts its text against the column's right edge.
                entry.Affix.Width = offsetXFix - _textXInset;
                entry.Affix.Location = new QuaviTix.Point(_textXInset, 56 + i * _nextY);
                
                entry.Affix.TextAlignment = TextAlignment.Right;
                entry.Affix.SetText(options[i]);
            }
        }
        
        /// <summary>
        /// Builds the pop-up choice icons, then one belt slot, one mini icon and one new-word text
        /// per action step. The box is positioned and hidden at the end.
        /// </summary>
        private void SetupActions()
        {
            _beltMask.Location = new QuaviTix.Point(0, 565);
            _beltMask.ZIndex = SecondIncorrectClickMoreState;

            _popUpBox.Location = _affixPoints.PopupBoxHiddenPoint;
            _popUpBox.ZIndex = -1;

            _actions = new List<IGraphic>();
            _actionIcons = new List<IGraphic>();
            _miniIcons = new List<IGraphic>();
            _newWordText = new List<IText>();
            for(int i = 0; i < _maxActionIcons; i++)
            {
                IGraphic popUpMoveIcon = InitializeGraphic("action_icon_" + (i + 1), _popUpBox);
                IGraphic popUpMoveIconHighlight = InitializeGraphic("action_icon_" + (i + 1) + "_hi", popUpMoveIcon);
                popUpMoveIcon.HighlightSprite = popUpMoveIconHighlight;
                _actions.Add(popUpMoveIcon);
                
                _actions[i].Location = _affixPoints.ActionIconPoints[i];
                // The 1-based number stored here matches the digit in the icon's media name, which
                // is what PickAction reads back.
                _actions[i].Vars["actionNumber"] = i + 1;
                _actions[i].Enable();
                _actions[i].HighlightSprite.Location = QuaviTix.Point.Origin;
                _actions[i].PressBegan += new System.EventHandler<PressEventArgs>((s, e) => (s as IGraphic).Highlight());
                _actions[i].PressEnded += new System.EventHandler<PressEventArgs>((s, e) => (s as IGraphic).Unhighlight());
                // The pressed icon is stored before the state change, because PickAction_State
                // reads _pressedAction in its interaction 1.
                _actions[i].Pressed += new System.EventHandler<PressEventArgs>((s, e) =>
                        {
                            _pressedAction = s as IGraphic;
                            StateManager.GoToState(PickActionState);
                        }
                    );
            }

            //setup belt,etc.
            for(int i = 0; i < _numberOfActions; i++)
            {
                // Each belt slot starts as an empty placeholder under the mask, with its reward
                // var set to 0, until PickAction fills it.
                IGraphic beltIcon = InitializeGraphic(@"empty_action", _beltMask);
                beltIcon.Visible = true;
                _actionIcons.Add(beltIcon);

                _actionIcons[i].Location = _affixPoints.DisplayActionIconPoints[i];
                _actionIcons[i].Vars["reward"] = 0;

                IGraphic newWordMiniIcon = InitializeGraphic("mini_icon_" + (i + 1), _newWordBox);
                newWordMiniIcon.Visible = false;
                _miniIcons.Add(newWordMiniIcon);

                _miniIcons[i].Location = _affixPoints.MiniActionIconPoints[i];
                IText newWordText = InitializeText("", _newWordBox);
                _newWordText.Add(newWordText);
                _newWordText[i].Visible = false;
                _newWordText[i].SetColor(QuaviTix.Colors.Black);
                _newWordText[i].SetHighlightColor(QuaviTix.Colors.Orange);
                _newWordText[i].FontFamily = FontFamily.OpenDyslexicNormal;
                _newWordText[i].FontSize = 30;
                _newWordText[i].Width = 409;
                _newWordText[i].Height = 50;
                // Each finished word's text sits 55 pixels right of its mini icon, on the same row
                // inside the new word box.
                _newWordText[i].Location = new QuaviTix.Point(_affixPoints.MiniActionIconPoints[i].X + 55, _affixPoints.MiniActionIconPoints[i].Y);
                _newWordText[i].Visible = false;
            }

            _popUpBox.Location = _affixPoints.PopupBoxInitialPoint;
            _popUpBox.Visible = false;
        }

        /// <summary>
        /// Restarts the reward sequence at the first bow. Any playing audio is cut off, and the
        /// jump goes straight to the animation-selection interaction.
        /// </summary>
        private void ReplayButtonPressed(object sender, PressEventArgs args)
        {
            _animationCount = 0;
            _replayCount++;
            AudioManager.InterruptAllAudio();
            StateManager.GoToState(RewardState, ReplayRewardAnimationsInteraction);
        }
        #endregion

        #region practice state and helpers.

        /// <summary>
        /// Runs once per word: reset the per-word state, play a transition for every word after the
        /// first, set up the columns and play the word's prompt, then open input. AffixPressed and
        /// the done button drive what follows.
        /// </summary>
        [State(PracticeState)]
        public void Practice_State()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    PracticeInit();
                    break;
                case 1:
                    if(_wordCount > 0)
                        StateManager.WaitFor(AudioManager.Play(_transitions[RandomFactory.Next(6)], false));
                    break;
                case 2:
                    SetupQuestion();
                    // _prompts was appended to in PracticeInit for this same word, so index
                    // _wordCount exists here.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_prompts[_wordCount], false));
                    break;
                case 3:
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region Practice_State helpers

        /// <summary>
        /// Per-word reset: the miss counter and flags are cleared, and every ChosenEntry is set to
        /// "". That empty value is what CheckAnswer_State and the done-button checks compare
        /// against.
        /// </summary>
        private void PracticeInit()
        {
            PracticeAudioInit();
            _incorrectClicks = 0;
            _prefixColumn.ChosenEntry = "";
            _baseColumn.ChosenEntry = "";
            _suffixColumn.ChosenEntry = "";
            _imDoneButton.Gray();

            _forcedCorrect = false;
            _incorrect = false;
        }
        /// <summary>
        /// Reloads the six transitions on every word and appends this word's prompt, which keeps
        /// _prompts indexed by word number.
        /// </summary>
        private void PracticeAudioInit()
        {
            _transition1 = InitializeAudio("AAP_trans1_nick", AudioType.Instruction);
            _transition2 = InitializeAudio("AAP_trans2_nick", AudioType.Instruction);
            _transition3 = InitializeAudio("AAP_trans3_nick", AudioType.Instruction);
            _transition4 = InitializeAudio("AAP_trans4_nick", AudioType.Instruction);
            _transition5 = InitializeAudio("AAP_trans5_nick", AudioType.Instruction);
            _transition6 = InitializeAudio("AAP_trans6_nick", AudioType.Instruction);
            _transitions = new List<IAudio> { _transition1, _transition2, _transition3, _transition4, _transition5, _transition6 };

            if(_prompts == null)
                _prompts = new List<IAudio>();
            _prompts.Add(InitializeAudio(_affixData.Words[_wordCount].PromptAudio, AudioType.Instruction));

            _instruct16 = InitializeAudio("AAP_nick_16", AudioType.Instruction);
        }
        /// <summary>
        /// Copies the current word's correct parts into the columns. Prefix and suffix columns are
        /// shown and highlighted only when the word needs them. The base column is always enabled.
        /// </summary>
        private void SetupQuestion()
        {
            _createWordText.Location = CreateWordPoint;
            _prefixColumn.CorrectEntry = _affixData.Words[_wordCount].CorrectPrefix;
            _baseColumn.CorrectEntry = _affixData.Words[_wordCount].CorrectRoot;
            _suffixColumn.CorrectEntry = _affixData.Words[_wordCount].CorrectSuffix;
            // A missing prefix or suffix becomes "", so an unused column compares equal to its
            // empty ChosenEntry in CheckAnswer_State and RemoveIncorrectWordParts.
            if(_prefixColumn.CorrectEntry == null)
                _prefixColumn.CorrectEntry = "";
            if(_suffixColumn.CorrectEntry == null)
                _suffixColumn.CorrectEntry = "";
            if(_affixData.Words[_wordCount].NeedsPrefix)
            {
                UngrayColumn(_prefixColumn);
                _prefixColumn.ColumnGraphic.Visible = true;
                _prefixColumn.ColumnGraphic.Highlight();
                SetupAndEnableText(_prefixColumn);
            }
            else
            {
                GrayColumn(_prefixColumn);
                _prefixColumn.ColumnGraphic.Visible = false;
            }

            if(_affixData.Words[_wordCount].NeedsSuffix)
            {
                UngrayColumn(_suffixColumn);
                _suffixColumn.ColumnGraphic.Visible = true;
                _suffixColumn.ColumnGraphic.Highlight();
                SetupAndEnableText(_suffixColumn);
            }
            else
            {
                GrayColumn(_suffixColumn);
                _suffixColumn.ColumnGraphic.Visible = false;
            }
            UngrayColumn(_baseColumn);
            _baseColumn.ColumnGraphic.Highlight();
            SetupAndEnableText(_baseColumn);
        }

        /// <summary>
        /// Resets every entry of a column for a new word: not tried, black, enabled and ungrayed,
        /// with the press handler attached.
        /// </summary>
        private void SetupAndEnableText(Column column)
        {
            for(int i = 0; i < column.AffixList.Count; i++)
            {
                column.AffixList[i].AlreadyTried = false;
                column.AffixList[i].Affix.SetColor(QuaviTix.Colors.Black);
                column.AffixList[i].Affix.Enable();
                column.AffixList[i].Affix.Ungray();
                // The highlight handlers are added on every question, so entries that are reused
                // across words build up repeat subscriptions. The press handler is removed first so
                // it is attached only once.
                column.AffixList[i].Affix.PressBegan += new System.EventHandler<PressEventArgs>((s, e) => (s as IText).Highlight());
                column.AffixList[i].Affix.PressEnded += new System.EventHandler<PressEventArgs>((s, e) => (s as IText).Unhighlight());
                column.AffixList[i].Affix.Pressed -= new System.EventHandler<PressEventArgs>(AffixPressed);
                column.AffixList[i].Affix.Pressed += new System.EventHandler<PressEventArgs>(AffixPressed);
                
                column.AffixList[i].Affix.Enable();
            }
        }

        /// <summary>
        /// Finds which column owns the pressed text by scanning all three lists for the same IText,
        /// then hands the entry and its column to the overload.
        /// </summary>
        private void AffixPressed(object sender, PressEventArgs args)
        {
            for(int i = 0; i < _prefixColumn.AffixList.Count; i++)
            {
                if(_prefixColumn.AffixList[i].Affix == (sender as IText))
                {
                    AffixPressed(_prefixColumn.AffixList[i], _prefixColumn);
                }
            }
            for(int i = 0; i < _baseColumn.AffixList.Count; i++)
            {
                if(_baseColumn.AffixList[i].Affix == (sender as IText))
                {
                    AffixPressed(_baseColumn.AffixList[i], _baseColumn);
                }
            }
            for(int i = 0; i < _suffixColumn.AffixList.Count; i++)
            {
                if(_suffixColumn.AffixList[i].Affix == (sender as IText))
                {
                    AffixPressed(_suffixColumn.AffixList[i], _suffixColumn);
                }
            }
        }

        /// <summary>
        /// Handles a pick in one column. In forced mode it locks in the flashing hint. Otherwise it
        /// records a free choice and enables the done button once every required column has a pick.
        /// </summary>
        private void AffixPressed(ColumnEntry wordPart, Column column)
        {
            // In forced mode only the flashing correct entry is enabled, so this press is taken as
            // correct. It is disabled and grayed, and control goes to the state that flashes the
            // next hint.
            if(_forcedCorrect)
            {
                wordPart.Affix.StopFlashing();
                wordPart.Affix.Gray();
                wordPart.Affix.Disable();
                column.ColumnGraphic.Unhighlight();
                
                column.ChosenEntry = wordPart.Affix.GetText();
                column.ChosenEntryIsCorrect = true;
                _createWordText.SetText(_prefixColumn.ChosenEntry + " " + _baseColumn.ChosenEntry + " " + _suffixColumn.ChosenEntry);
                DisableUserInput();
                StateManager.GoToState(SecondIncorrectClickMoreState);
                return;
            }
            // Untried entries go back to black so that only the latest pick is turquoise. Entries
            // marked AlreadyTried keep their look.
            for(int i = 0; i < column.AffixList.Count; i++)
            {
                if(!column.AffixList[i].AlreadyTried)
                {
                    column.AffixList[i].Affix.SetColor(QuaviTix.Colors.Black);
                }
            }
            wordPart.Affix.SetColor(QuaviTix.Colors.DarkTurquoise);
            column.ColumnGraphic.Unhighlight();
            
            column.ChosenEntry = wordPart.Affix.GetText();
            // Parts are joined with single spaces even when empty. For example, without a prefix,
            // a root "happy" and a suffix "ness" show as " happy ness".
            _createWordText.SetText(_prefixColumn.ChosenEntry + " " + _baseColumn.ChosenEntry + " " + _suffixColumn.ChosenEntry);

            // The done button stays off until the base part and every required prefix or suffix
            // are chosen. Picking an unneeded column does not count.
            if(string.IsNullOrEmpty(_baseColumn.ChosenEntry))
                return;
            if(_affixData.Words[_wordCount].NeedsPrefix && _prefixColumn.ChosenEntry == "")
                return;
            if(_affixData.Words[_wordCount].NeedsSuffix && _suffixColumn.ChosenEntry == "")
                return;

            _imDoneButton.Ungray();
            _imDoneButton.Enable();
            AudioManager.PlayInstruction(_instruct16, false);
        }
        #endregion

        /// <summary>
        /// Interaction 0 compares each column's chosen text with its correct text. A full match
        /// grays the columns and goes to the spelling change or correct state; a mismatch counts a
        /// miss and picks the incorrect state.
        /// </summary>
        [State(CheckAnswerState)]
        public void CheckAnswer_State()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    _imDoneButton.Gray();
                    // All three columns are compared, including unused ones, which match because
                    // both their chosen and correct entries are "".
                    if(_prefixColumn.CorrectEntry.Equals(_prefixColumn.ChosenEntry) && _baseColumn.CorrectEntry.Equals(_baseColumn.ChosenEntry) && _suffixColumn.CorrectEntry.Equals(_suffixColumn.ChosenEntry))
                    {
                        GrayColumn(_prefixColumn);
                        GrayColumn(_baseColumn);
                        GrayColumn(_suffixColumn);
                        StateManager.GoToState(_affixData.Words[_wordCount].SpellingChange ? SpellingChangeState : CorrectState);
                    }
                    else
                    {
                        // The cap keeps every later miss on the second-incorrect path, so the
                        // switch below always matches 1 or 2.
                        _incorrectClicks++;
                        if(_incorrectClicks > 2)
                        {
                            _incorrectClicks = 2;
                        }
                        switch(_incorrectClicks)
                        {
                            case 1:
                                StateManager.GoToState(FirstIncorrectState);
                                break;
                            case 2:
                                StateManager.GoToState(SecondIncorrectState);
                                break;
                        }
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #region Correct_State and helpers.

        /// <summary>
        /// Plays the poof and turns the word into the target word, slides it into the new word box,
        /// and plays the congratulation and word audio. A word with any miss gets a wrong icon and
        /// ends at interaction 8. Otherwise the pop-up box rises and waits for an action pick.
        /// </summary>
        [State(CorrectState)]
        public void Correct_State()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    // _poofSfx is loaded in IntroAudioInit, so it is reloaded here only if it is
                    // missing.
                    if(_poofSfx == null)
                        _poofSfx = InitializeAudio("sfx_poof", AudioType.Sfx);
                    _flickSfx = InitializeAudio(@"sfx_push", AudioType.Sfx);

                    if(_correctWords == null)
                        _correctWords = new List<IAudio>();
                    _correctWords.Add(InitializeAudio(_affixData.Words[_wordCount].TargetWordAudio, AudioType.Instruction));

                    // Clip number is 24 plus the value RandomFactory.Next(4) returns.
                    _congratulations = InitializeAudio(string.Format("AAP_nick_{0}", RandomFactory.Next(4) + 24), AudioType.Instruction);
                    _instruct28 = InitializeAudio("AAP_nick_28", AudioType.Instruction);
                    break;
                case 1:
                    _poofAnim.Location = new QuaviTix.Point(0,0);
                    _poofAnim.Visible = true;
                    StateManager.WaitFor(_poofAnim.Play(true));
                    AudioManager.Play(_poofSfx, false);
                    _createWordText.SetText(_affixData.Words[_wordCount].TargetWord);
                    // The booster bit records how the word was reached: Grey after forced hints,
                    // Black after one miss, White on the first try. _forcedCorrect is tested first
                    // because _incorrect is also set on that path.
                    if(_forcedCorrect)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Grey);
                    }
                    else if(_incorrect)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Black);
                    }
                    else
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.White);
                    }
                    break;
                case 2:
                    _poofAnim.Visible = false;
                    StateManager.WaitFor(Delay(300));
                    break;
                case 3:
                    // The flick animation starts without being waited on. Only a 150 ms delay is
                    // waited on, and the target slot's text is filled but kept hidden until the
                    // slide ends.
                    _flickAnim.Location = QuaviTix.Point.Origin;
                    _flickAnim.Visible = true;
                    _flickAnim.Play(true);
                    StateManager.WaitFor(Delay(150));
                    _newWordText[_wordCount].SetText(_createWordText.GetText());
                    _newWordText[_wordCount].Visible = false;
                    break;
                case 4:
                    // The slot text is a child of the new word box, so its X and Y are added to
                    // the box's position to get the screen point the created word slides to.
                    _createWordText.SlideTo(new QuaviTix.Point(_newWordBox.X + _newWordText[_wordCount].X, _newWordBox.Y + _newWordText[_wordCount].Y), 300);
                    StateManager.WaitFor(AudioManager.Play(_flickSfx, false));
                    break;
                case 5:
                    _flickAnim.Visible = false;
                    _newWordText[_wordCount].Visible = true;
                    _createWordText.SetText("");
                    _createWordText.Location = CreateWordPoint;
                    // Congratulation audio is skipped after forced hints. The word audio in
                    // interaction 6 still plays.
                    if(_forcedCorrect == false)
                        StateManager.WaitFor(AudioManager.Play(_congratulations, false));

                    break;
                case 6:
                    StateManager.WaitFor(AudioManager.Play(_correctWords[_wordCount], false));
                    break;
                case 7:
                    // Any miss on this word records action 0 and shows the wrong icons instead of
                    // offering the pop-up choices.
                    if(_incorrectClicks > 0)
                        PickAction(_displayIconWrong);
                    break;
                case 8:
                    // Words with a miss end here: move to the next word, or to the reward when
                    // this was the last one. Only first-try words continue to the pop-up.
                    if(_incorrectClicks > 0)
                    {
                        _wordCount++;
                        _popUpBox.Visible = false;
                        StateManager.GoToState(_wordCount == _affixData.Words.Count ? RewardState : PracticeState);
                    }
                    break;
                case 9:
                    // The box is a child of the belt mask. It starts at the current belt slot's x
                    // and rises by its own height, which is reversed in PickAction_State.
                    _popUpBox.Location = new QuaviTix.Point(_affixPoints.DisplayActionIconPoints[_wordCount].X, 0);
                    _popUpBox.Visible = true;
                    StateManager.WaitFor(_popUpBox.SlideTo(new QuaviTix.Point(_popUpBox.X, -1 * _popUpBox.Height), 500));
                    AudioManager.Play(_riceOpenSfx, false);
                    break;
                case 10:
                    // _incorrectClicks is always 0 by this point, so the choose-a-move narration
                    // plays aloud only for the first such word. Later it is only set as the last
                    // instruction.
                    if((_incorrectClicks == 0) && !_playedChooseMoveAudio)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct28, false));
                        _playedChooseMoveAudio = true;
                    }
                    else
                    {
                        AudioManager.SetLastInstruction(_instruct28);
                    }
                    break;
                case 11:
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }

        /// <summary>
        /// Records one action for the current word: the belt slot and the mini icon at _wordCount
        /// are replaced with the chosen icon, or with the wrong icon for 0, and the number is
        /// appended to _chosenActionNumbers for the reward sequence.
        /// </summary>
        private void PickAction(IGraphic clickedAction)
        {
            string s = clickedAction.MediaName;
            // The number is the digit after the last underscore of the media name. For example,
            // "action_icon_3" gives 3, and "display_wrong" gives 0.
            int numActionClicked = s == "display_wrong" ? 0 : System.Convert.ToInt32(s.Substring(s.LastIndexOf('_') + 1));
            if(numActionClicked == 0)
            {
                _miniIcons[_wordCount] = InitializeGraphic("mini_wrong", _newWordBox);
                _actionIcons[_wordCount] = InitializeGraphic("display_wrong", _beltMask);
            }
            else
            {
                _miniIcons[_wordCount] = InitializeGraphic("mini_icon_" + numActionClicked, _newWordBox);
                _actionIcons[_wordCount] = InitializeGraphic("display_icon_" + numActionClicked, _beltMask);
            }
            _miniIcons[_wordCount].Location = _affixPoints.MiniActionIconPoints[_wordCount];
            _miniIcons[_wordCount].Visible = true;
            _actionIcons[_wordCount].Location = _affixPoints.DisplayActionIconPoints[_wordCount];
            _actionIcons[_wordCount].Visible = true;
            _chosenActionNumbers.Add(numActionClicked);
        }
        #endregion

        #region PickAction_State and helpers.
        /// <summary>
        /// Applies the pressed choice, slides the pop-up back down by its height while the close
        /// sound plays, then moves to the next word or to the reward.
        /// </summary>
        [State(PickActionState)]
        public void PickAction_State()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    break;
                case 1:
                    PickAction(_pressedAction);
                    // PickAction must run before the word counter is incremented in interaction 2,
                    // so the icon lands in the current word's slot.
                    StateManager.WaitFor(_popUpBox.SlideTo(new QuaviTix.Point(_popUpBox.X, _popUpBox.Y + _popUpBox.Height), 500));
                    AudioManager.Play(_riceCloseSfx, false);
                    break;
                case 2:
                    _popUpBox.Visible = false;
                    _wordCount++;
                    StateManager.GoToState(_wordCount == _affixData.Words.Count ? RewardState : PracticeState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region SpellingChange_State and helpers.
       
        /// <summary>
        /// The state related to the spelling change click and response.
        /// </summary>
        [State(SpellingChangeState)]
        public void SpellingChange_State()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _spellingChangePrompt = InitializeAudio(_affixData.Words[_wordCount].ClickAudio, AudioType.Instruction);
                    break;
                case 1:
                    // Example with SpellingMarks "hap|pi|ness": the pipes are at 3 and 6, so the
                    // marked text is "pi". The loop counts each "pi" that starts before a second
                    // pipe has been seen. Here the count is 1, meaning the first occurrence is the
                    // one to highlight.
                    if(_affixData.Words[_wordCount].SpellingChange)
                    {
                        string word = _affixData.Words[_wordCount].SpellingMarks;
                        _wordClickRange = new List<int> { word.IndexOf( "|", StringComparison.Ordinal ), word.LastIndexOf("|", StringComparison.Ordinal) };
                        int highlightPosCharCount = 0;
                        int pipesFound = 0;
                        string spellingChangeText = word.Substring(_wordClickRange[0] + 1, _wordClickRange[1] - _wordClickRange[0] - 1);
                        for(int i = 0; i < _affixData.Words[_wordCount].SpellingMarks.Length; i++)
                        {
                            if(i + spellingChangeText.Length > _affixData.Words[_wordCount].SpellingMarks.Length)
                                break;
                            if(word.Substring(i, spellingChangeText.Length) == spellingChangeText)
                            {
                                if(pipesFound < 2)
				            	{
				            		highlightPosCharCount++;
				            	}
                            }
                            if(word.Substring(i, 1) == @"|")
                            {
                                pipesFound++;
                            }
                        }
                        _createWordText.SetText(word.Replace(@"|", ""));
                        // Once the pipes are removed, the changed text starts at the first pipe's
                        // index and has length (last pipe - first pipe - 1). It is a part of the
                        // word, counted as such above, so it is not matched as a whole word.
                        _createWordText.HighlightText(word.Replace("|", "").Substring(_wordClickRange[0], _wordClickRange[1] - _wordClickRange[0] - 1), highlightPosCharCount, false, false);
                        // A press on the shown word is checked by CreateWordTextPressed, which
                        // moves to the correct state on a hit.
                        _createWordText.Enable();
                        _createWordText.Pressed += new System.EventHandler<PressEventArgs>(CreateWordTextPressed);
                    }
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_spellingChangePrompt, false));
                    break;
                case 3:
                    // Input opens only after the click prompt has finished playing.
                    _createWordText.Enable();
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }

        /// <summary>
        /// Converts the press point to coordinates local to the text by subtracting the text's
        /// screen position, then asks for the character under it. A hit inside the pipe range shows
        /// the target word and continues as a correct answer.
        /// </summary>
        private void CreateWordTextPressed(object sender, PressEventArgs args)
        {
            if(sender == null)
                return;
            QuaviTix.Point point = new QuaviTix.Point(args.Point.X - (sender as IText).ScreenX, args.Point.Y - (sender as IText).ScreenY);
            int charIndexFound = (sender as IText).ConvertLocationToCharacterPosition(point);
            if(charIndexFound >= _wordClickRange[0] && charIndexFound < _wordClickRange[1])
            {
                _createWordText.SetText(_affixData.Words[_wordCount].TargetWord);
                StateManager.GoToState(CorrectState);
            }
        }

        #region FirstIncorrect_State and helpers.

        /// <summary>
        /// First miss. It records which columns are required, clears the correctness flags, and
        /// grays the wrongly chosen entries. Then it routes to the one-, two- or all-wrong
        /// narration by comparing _wrongParts with _questionParts.
        /// </summary>
        [State(FirstIncorrectState)]
        public void FirstIncorrect_State()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    _incorrect = true;
                    DisableUserInput();
                    _incorrectSfx = InitializeAudio("sfx_incorrect", AudioType.Sfx);
                    _prefixColumn.NeedsThisColumn = _affixData.Words[_wordCount].NeedsPrefix;
                    _baseColumn.NeedsThisColumn = true;
                    _suffixColumn.NeedsThisColumn = _affixData.Words[_wordCount].NeedsSuffix;
                    _prefixColumn.ChosenEntryIsCorrect = false;
                    _baseColumn.ChosenEntryIsCorrect = false;
                    _suffixColumn.ChosenEntryIsCorrect = false;
                    _wrongParts = 0;
                    // Example: a word needing only a prefix has _questionParts 2, so two wrong
                    // parts route to AllPartsWrongState rather than TwoPartsWrongState.
                    if(_prefixColumn.NeedsThisColumn && _suffixColumn.NeedsThisColumn)
                        _questionParts = 3;
                    else
                        _questionParts = 2;
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_incorrectSfx, false));
                    // RemoveIncorrectWordParts sets ChosenEntryIsCorrect, so the highlight loop
                    // after it can mark each column that still needs a new pick. Unused columns
                    // count as correct and stay unhighlighted.
                    RemoveIncorrectWordParts();
                    for(int i = 0; i < _columns.Count; i++)
                    {
                        if(!_columns[i].ChosenEntryIsCorrect)
                        {
                            _columns[i].ColumnGraphic.Highlight();
                        }
                    }
                    break;
                case 2:
                    if(_wrongParts == 1)
                        StateManager.GoToState(OnePartWrongState);
                    else if(_wrongParts == 2 && _questionParts == 3)
                        StateManager.GoToState(TwoPartsWrongState);
                    else if(_wrongParts == _questionParts)
                        StateManager.GoToState(AllPartsWrongState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Exactly one required part was wrong. It explains which one, then plays the prompt again
        /// and stores the explanation and prompt together as the last instruction for a repeat.
        /// </summary>
        [State(OnePartWrongState)]
        public void OnePartWrong_State()
        {
            // These locals are rebuilt on every call, so interaction 3 must work out the
            // explanation again instead of reusing what interaction 2 picked.
            AudioSequence audioSequenceTemp = null;
            IAudio explainIncorrectAudio = null;
            IAudio promptAudio = null;

            switch(StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _instruct17 = InitializeAudio("AAP_nick_17", AudioType.Instruction);
                    _instruct18 = InitializeAudio("AAP_nick_18", AudioType.Instruction);
                    _instruct19 = InitializeAudio("AAP_nick_19", AudioType.Instruction);
                    _instruct20 = InitializeAudio("AAP_nick_20", AudioType.Instruction);
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_instruct17, false));
                    break;
                case 2:
                    // The explanation is chosen by the wrong column: _instruct18 for the prefix,
                    // _instruct20 for the base, _instruct19 for the suffix.
                    if(!_prefixColumn.ChosenEntryIsCorrect)
                    {
                        explainIncorrectAudio = _instruct18;
                    }
                    if(!_baseColumn.ChosenEntryIsCorrect)
                    {
                        explainIncorrectAudio = _instruct20;
                    }
                    if(!_suffixColumn.ChosenEntryIsCorrect)
                    {
                        explainIncorrectAudio = _instruct19;
                    }
                    StateManager.WaitFor(AudioManager.Play(explainIncorrectAudio, false));
                    EnableUserInput();
                    break;
                case 3:
                    if(!_prefixColumn.ChosenEntryIsCorrect)
                    {
                        explainIncorrectAudio = _instruct18;
                        promptAudio = _prompts[_wordCount];
                        audioSequenceTemp = InitializeAudioSequence(explainIncorrectAudio, promptAudio);
                    }
                    if(!_baseColumn.ChosenEntryIsCorrect)
                    {
                        explainIncorrectAudio = _instruct20;
                        promptAudio = _prompts[_wordCount];
                        audioSequenceTemp = InitializeAudioSequence(explainIncorrectAudio, promptAudio);
                    }
                    if(!_suffixColumn.ChosenEntryIsCorrect)
                    {
                        explainIncorrectAudio = _instruct19;
                        promptAudio = _prompts[_wordCount];
                        audioSequenceTemp = InitializeAudioSequence(explainIncorrectAudio, promptAudio);
                    }
                    // Only the prompt is played now, while the stored sequence adds the
                    // explanation if the instruction is repeated.
                    AudioManager.Play(promptAudio, false);
                    AudioManager.SetLastInstruction(audioSequenceTemp);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Two of three parts were wrong: one narration followed by the word's prompt, then input
        /// reopens for another try.
        /// </summary>
        [State(TwoPartsWrongState)]
        public void TwoPartsWrong_State()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _instruct21 = InitializeAudio("AAP_nick_21", AudioType.Instruction);
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(_instruct21, _prompts[_wordCount]), false));
                    break;
                case 2:
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Every required part was wrong: the same pattern as two-wrong, with its own narration
        /// before the prompt.
        /// </summary>
        [State(AllPartsWrongState)]
        public void AllPartsWrong_State()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _instruct22 = InitializeAudio("AAP_nick_22", AudioType.Instruction);
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(_instruct22, _prompts[_wordCount]), false));
                    break;
                case 2:
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #endregion

        #region SecondIncorrect_State and helpers.

        /// <summary>
        /// Second miss. It sets forced mode, removes the wrong parts, disables and grays every
        /// entry, then flashes the first correct part still missing. The user completes the word
        /// one hint at a time.
        /// </summary>
        [State(SecondIncorrectState)]
        public void SecondIncorrect_State()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    SecondIncorrectAudioInit();
                    DisableUserInput();
                    _imDoneButton.Gray();
                    _forcedCorrect = true;
                    break;
                case 1:
                    RemoveIncorrectWordParts();
                    for(int i = 0; i < _columns.Count; i++)
                    {
                        // This locks every entry, including untried ones. FlashNextCorrectPart
                        // then re-enables only the single entry the user should press.
                        for(int j = 0; j < _columns[i].AffixList.Count; j++)
                        {
                            _columns[i].AffixList[j].Affix.Disable();
                            _columns[i].AffixList[j].Affix.Gray();
                        }
                    }
                    StateManager.WaitFor(AudioManager.Play(_incorrectSfx, false));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_instruct29, false));
                    FlashNextCorrectPart();
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct30, false));
                    break;
                case 4:
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// _instruct31 is reloaded here because IntroAudioInit loads it only for first-time users.
        /// </summary>
        private void SecondIncorrectAudioInit()
        {
            _instruct29 = InitializeAudio("AAP_nick_29", AudioType.Instruction);
            _instruct30 = InitializeAudio("AAP_nick_30", AudioType.Instruction);
            _instruct31 = InitializeAudio("AAP_nick_31", AudioType.Instruction);
        }

        /// <summary>
        /// Runs after each forced hint is pressed. It flashes the next missing correct part if one
        /// remains; otherwise the answer is checked again and now matches.
        /// </summary>
        [State(SecondIncorrectClickMoreState)]
        public void SecondIncorrectClickMore_State()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    if(FlashNextCorrectPart())
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct31, false));
                        EnableUserInput();
                    }
                    else
                    {
                        StateManager.GoToState(CheckAnswerState);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region Reward_State and helpers.

        /// <summary>
        /// Clears the practice screen and opens the rice doors. It then plays the bow, one
        /// animation per recorded action, and a closing bow, before offering the replay button and
        /// waiting for the user to continue.
        /// </summary>
        [State(RewardState)]
        public void Reward_State()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    // The timeout interval is set to 5000 here. TimeOutManager.Start is called
                    // only in interaction 8, after the closing narration.
                    TimeOutManager.ChangeInterval(5000);
                    RewardAudioInit();
                    DisableUserInput();
                    NavBar.LegacyShow(false, false);

                    // The practice sprites are disposed before the doors open, so only the
                    // background and the reward animations remain on screen.
                    if(_displayIconWrong != null)
                        _displayIconWrong.Dispose();
                    for(int i = 0; i < _newWordText.Count; i++)
                    {
                        if(_newWordText[i] != null)
                            _newWordText[i].Dispose();
                    }

                    _prefixColumn.Dispose();
                    _baseColumn.Dispose();
                    _suffixColumn.Dispose();
                    _createWordBox.Dispose();
                    _newWordBox.Dispose();
                    _belt.Dispose();
                    _beltActionBar.Dispose();
                    _beltMask.Dispose();
                    _imDoneButton.Dispose();

                    break;
                case 1:
                    // The doors slide off to each side over 750 ms. Only the open sound is waited
                    // on, and the doors are disposed in the next interaction.
                    _riceScreenLeft.SlideTo(new QuaviTix.Point(-400, 0), 750);
                    _riceScreenRight.SlideTo(new QuaviTix.Point(800, 0), 750);
                    StateManager.WaitFor(AudioManager.Play(_riceOpenSfx, false));
                    break;
                case 2:
                    _riceScreenLeft.Dispose();
                    _riceScreenRight.Dispose();
                    StateManager.WaitFor(AudioManager.Play(_instruct33, false));
                    break;
                case ReplayRewardAnimationsInteraction:
                    DisableUserInput();
                    _replayButton.Visible = false;
                    _fadeScreen.Visible = false;

                    // The bow opens and closes each pass. For example, with 6 actions it plays at
                    // counts 0 and 7, with the recorded actions at counts 1 to 6.
                    if(_animationCount == 0 || _animationCount == _numberOfActions + 1)
                    {
                        _currentAnimation = new RewardAnimation
                            {
                                Anim = InitializeAnimation("bow"),
                                IAudio = InitializeAudio("bow", AudioType.Sfx)
                            };
                    }
                    else
                    {
                        // Reads one recorded action per belt slot, so _chosenActionNumbers must
                        // hold an entry for each of the _numberOfActions slots.
                        int chosenActionNumber = _chosenActionNumbers[_animationCount-1];
                        if(chosenActionNumber != 0)
                        {
                           _currentAnimation = new RewardAnimation
                            {
                                Anim = InitializeAnimation("reward_action_" + chosenActionNumber),
                                IAudio = InitializeAudio("reward_action_" + chosenActionNumber , AudioType.Sfx)
                            };                            
                        }
                        else
                        {
                             // A word with a miss recorded 0, so no animation is created, and
                             // interactions 4 and 5 skip the play while still advancing the count.
                             _currentAnimation = null;
                        }
                    }
                    break;
                case 4:
                    if(_currentAnimation != null)
                    {
                        // Recolors each reward animation with this belt's hue shift and saturation
                        // and value offsets, limited by the 0.8 and 0.9 bounds.
                        _currentAnimation.Anim.Effect = new ColorReplacementEffect { 
                            LowerLimit = .8f,
                            UpperLimit = .9f,
                            Shift = _beltHueShift, 
                            SaturationOffset = _beltSatOffset, 
                            ValueOffset = _beltValOffset
                        };
                        _currentAnimation.Anim.Location = QuaviTix.Point.Origin;
                        // The previous animation is disposed only when the next one is about to
                        // play, so the last drawn frame stays on screen through any skipped step.
                        if(_previousAnimation != null)
                        {
                            _previousAnimation.Anim.Dispose();
                        }
                        StateManager.WaitFor(_currentAnimation.Play(this));
                    }
                    break;
                case 5:
                    if(_currentAnimation != null)
                    {
                        _previousAnimation = _currentAnimation;
                    }
                    // Loops back to interaction 3 until counts 0 through _numberOfActions + 1 have
                    // been played. For 8 actions that is 10 passes.
                    _animationCount++;
                    if(_animationCount < _numberOfActions + 2)
                    {
                        StateManager.GoToInteraction(RepeatAnimationInteraction);
                    }
                    break;
                // Disposes the last animation and clears _previousAnimation, so a replay starts
                // without an earlier animation waiting to be disposed.
                case 6:
                    if(_currentAnimation != null)
                    {
                        _currentAnimation.Anim.Dispose();
                    }
                    _previousAnimation = null;
                    _fadeScreen.Visible = true;
                    // Fewer than two replays so far shows the button again. After the second
                    // replay the button stays hidden.
                    if(_replayCount < 2)
                        _replayButton.Visible = true;
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    break;
                case 7:
                    NavBar.LegacyShow(false, false);
                    IAudio instructions = _instruct35;
                    StateManager.WaitFor(AudioManager.PlayInstruction(instructions, false));
                    break;
                case 8:
                    // Input and the timeout start only after the closing narration, whose start
                    // and stop events flash the LetsGo button.
                    UserInput.Enable();
                    TimeOutManager.Start();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// An animation that plays along with audio to express the user's reward.
        /// </summary>
        private class RewardAnimation
        {
            /// <summary>
            /// Backing field for Anim. Reward_State disposes it through Anim once the next
            /// animation starts or the sequence ends.
            /// </summary>
            private IAnimation _anim;

            public IAnimation Anim
            {
                get
                {
                    return _anim;
                }
                set
                {
                    _anim = value;
                }
            }

            /// <summary>
            /// Only Play reads the audio, so the getter is private.
            /// </summary>
            public IAudio IAudio { private get; set; }

            /// <summary>
            /// Starts the sound without waiting for it, rewinds the animation to its start so a
            /// replayed animation begins from the first frame, and returns the animation's play
            /// event for the caller to wait on.
            /// </summary>
            public WaitEvent Play(Activity activity)
            {
                activity.AudioManager.Play(IAudio, false);
                Anim.Seek(0, true);
                return Anim.Play(true);
            }
        }

        /// <summary>
        /// Loaded when the reward begins. _instruct33 plays after the doors open and _instruct35
        /// before input opens.
        /// </summary>
        private void RewardAudioInit()
        {
            _instruct33 = InitializeAudio("AAP_nick_33", AudioType.Instruction);
            _instruct34 = InitializeAudio("AAP_nick_34", AudioType.Instruction);
            _instruct35 = InitializeAudio("AAP_nick_35", AudioType.Instruction);
        }
        #endregion

        #region AudioManager event handlers

        /// <summary>
        /// Ties visuals to specific audio: the splash screen appears above everything while the
        /// short transition plays, and the done button, replay button or LetsGo button flashes
        /// during its own narration.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            if(e.Audio == _affixActionTransShrt)
            {
                _splashScreen.ZIndex = 50;
                _splashScreen.Location = QuaviTix.Point.Origin;
                _splashScreen.Visible = true;
            }
            if(e.Audio == _instruct16)
                _imDoneButton.StartFlashing();
            if(e.Audio == _instruct34)
                _replayButton.StartFlashing();
            if(e.Audio == _instruct35)
                NavBar.StartFlashing(NavBarButton.LetsGo);
        }

        /// <summary>
        /// Called when audio stops.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            // Mirrors the start handler: the splash screen is disposed and cleared when the
            // transition ends, and each flashing button stops.
            if(e.Audio == _affixActionTransShrt)
            {
                _splashScreen.Dispose();
                _splashScreen = null;
            }
            if(e.Audio == _instruct16)
                _imDoneButton.StopFlashing();
            if(e.Audio == _instruct34)
                _replayButton.StopFlashing();
            if(e.Audio == _instruct35)
                NavBar.StopFlashing(NavBarButton.LetsGo);
        }
        #endregion
        #region beltcolor
        /// <summary>
        /// Belt ranks in order. CalculateBeltRank maps every four datasets to the next rank.
        /// </summary>
        public enum Belt
        {
            White,
            Yellow,
            Orange,
            Green,
            Blue,
            Black,
            Purple,
            Brown
        }

        /// <summary>
        /// Example: DataSet 1–4 give index 0 (White), 5–8 give 1 (Yellow), and 29–32 give 7
        /// (Brown).
        /// </summary>
        private Belt CalculateBeltRank()
        {
            int beltIndex = (DataSet - 1) / 4;
            return (Belt)beltIndex;
        }
        #endregion
        #region generic helpers

        /// <summary>
        /// Disables and grays every entry and the column graphic, without touching AlreadyTried, so
        /// a later UngrayColumn still knows which picks were wrong.
        /// </summary>
        private void GrayColumn(Column column)
        {
            for(int i = 0; i < column.AffixList.Count; i++)
            {
                column.AffixList[i].Affix.Disable();
                column.AffixList[i].Affix.Gray();
            }
            column.ColumnGraphic.Gray();
        }

        /// <summary>
        /// Re-enables only entries not yet tried, so wrong picks from the first miss stay gray when
        /// a column is turned back on.
        /// </summary>
        private void UngrayColumn(Column column)
        {
            for(int i = 0; i < column.AffixList.Count; i++)
            {
                if(!column.AffixList[i].AlreadyTried)
                {
                    column.AffixList[i].Affix.SetColor(QuaviTix.Colors.Black);
                    column.AffixList[i].Affix.Enable();
                    column.AffixList[i].Affix.Ungray();
                }
            }
            column.ColumnGraphic.Ungray();
        }

        /// <summary>
        /// Splits the attempt into kept and removed parts. Correct columns are locked and flagged
        /// correct. In a wrong column the chosen entry is grayed, disabled and marked tried, and
        /// its ChosenEntry is cleared. The created word is rebuilt from the correct parts alone.
        /// </summary>
        private void RemoveIncorrectWordParts()
        {
            _createWordText.SetText("");
            string correctParts = "";
            for(int i = 0; i < _columns.Count; i++)
            {
                if(_columns[i].ChosenEntry == _columns[i].CorrectEntry)
                {
                    // Correct parts are joined without spaces, unlike the spaced display in
                    // AffixPressed. For example, a correct prefix "un" and root "happy" with a
                    // wrong suffix show "unhappy".
                    correctParts += _columns[i].CorrectEntry;
                    _columns[i].ChosenEntryIsCorrect = true;
                    for(int j = 0; j < _columns[i].AffixList.Count; j++)
                    {
                        _columns[i].AffixList[j].Affix.Gray();
                        _columns[i].AffixList[j].Affix.Disable();
                    }
                }
                else
                {
                    // _wrongParts is not reset here. FirstIncorrect_State zeroes it before its
                    // call.
                    _wrongParts++;
                    for(int j = 0; j < _columns[i].AffixList.Count; j++)
                    {
                        if(_columns[i].AffixList[j].Affix.GetText() == _columns[i].ChosenEntry)
                        {
                            _columns[i].AffixList[j].Affix.Gray();
                            _columns[i].AffixList[j].Affix.Disable();
                            _columns[i].AffixList[j].AlreadyTried = true;
                        }
                    }
                    _columns[i].ChosenEntry = "";
                }
            }
            _createWordText.SetText(correctParts);
        }

        /// <summary>
        /// Goes through the columns in prefix, base, suffix order and finds the first required
        /// column not yet correct. It enables and flashes that column's correct entry and
        /// highlights the column, then returns true. It returns false when no such part remains.
        /// </summary>
        private bool FlashNextCorrectPart()
        {
            bool found = false;
            for(int i = 0; i < _columns.Count; i++)
            {
                if(_columns[i].NeedsThisColumn && !_columns[i].ChosenEntryIsCorrect)
                {
                    for(int j = 0; j < _columns[i].AffixList.Count; j++)
                    {
                        if(_columns[i].AffixList[j].Affix.GetText() == _columns[i].CorrectEntry)
                        {
                            _columns[i].AffixList[j].Affix.Enable();
                            _columns[i].AffixList[j].Affix.StartFlashing();
                            _columns[i].ColumnGraphic.Highlight();
                            found = true;
                            break;
                        }
                    }
                    if(found)
                        break;
                }
            }
            return found;
        }

        #region Column
        /// <summary>
        /// Within the context of the activity, it is a positional column in the referenced structure and correct answer state after a user attempts to answer the question.
        /// </summary>
        protected class Column
        {
            /// <summary>
            /// A single instance of a sprite container for the column, represented in state for possible intereactions, gray state, hidden state, etc.
            /// </summary>
            public IGraphic ColumnGraphic { get; set; }

            /// <summary>
            /// A collection of possible entries for this column; their visibility defines if they are the potential choice.
            /// </summary>
            public List<ColumnEntry> AffixList { get; set; }

            /// <summary>
            /// The result of a chosen entry at the end of an interaction.
            /// </summary>
            public string ChosenEntry { get; set; }

            /// <summary>
            /// Defines the correct result of the entry at the end of an interaction.
            /// </summary>
            public string CorrectEntry { get; set; }

            /// <summary>
            /// Indicates if the potential of selecting an entry is configured in the current set of conditions.
            /// </summary>
            public bool NeedsThisColumn { get; set; }

            /// <summary>
            /// Indicates if chosen entry is correct
            /// </summary>
            public bool ChosenEntryIsCorrect { get; set; }

            /// <summary>
            /// Disposes of the column, along with any children represented.
            /// </summary>
            public void Dispose()
            {
                // Each field is nulled after disposal, so calling Dispose twice does nothing the
                // second time.
                if(ColumnGraphic != null)
                {
                    ColumnGraphic.Dispose();
                    ColumnGraphic = null;
                }
                if(AffixList != null)
                {
                    for(int i = 0; i < AffixList.Count; i++)
                    {
                        if(AffixList[i] != null && AffixList[i].Affix != null)
                            AffixList[i].Affix.Dispose();
                    }
                    // The column's own list is emptied and dropped after its texts are disposed.
                    // Any later loop over AffixList would then meet null.
                    AffixList.Clear();
                    AffixList = null;
                }

            }
        }
        #endregion
        #region ColumnEntry
        /// <summary>
        /// Defines a distinct entry in a <code>Column</code>.
        /// </summary>
        protected class ColumnEntry
        {
            /// <summary>
            /// Contains the words in a prefix, root or suffix to be chosen.
            /// </summary>
            public IText Affix { get; set; }

            /// <summary>
            /// defines the alreadyTouched status of the affixes(for incorrects after picking the word wrong or after correct pick
            /// </summary>
            public bool AlreadyTried { get; set; }
        }
        #endregion

        /// <summary>
        /// The types of the word parts in a creation of the new word. 
        /// </summary>
        private enum WordPart
        {
            /// <summary>
            /// The order is not used. AddTextSprites maps column media names to these values and
            /// picks the option list by them.
            /// </summary>
            Prefix,
            Root,
            Suffix
        }
        #endregion
    }
}
