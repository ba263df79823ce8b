/*
 * Runs a syllable activity in which, for each question, the learner drags a separator to split a
 * word, then picks one of three word clouds and says with Yes or No whether the sentence built
 * from that word is right. Each [State] method switches on StateManager.Interaction and does one
 * step per interaction value. Steps hand audio, video or animation to StateManager.WaitFor, and
 * the default case calls RepeatInteraction. Press handlers for the separator, check mark, clouds
 * and Yes and No store the learner's choice in shared fields and jump between states, and
 * _currentState tells the check mark which step is live. Results gather in _scoreResponses per
 * skill and in _saveData per question, are sent as progress partway through, and are blanked when
 * the activity ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs.English;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.RewardSchemes;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.SyllableSplit
{
    [ProductFeature(Product.Imagine)]
    [ActivityVisibility(ReleaseLevel.Regression, ReleaseVisibility.Global)]
    public class SyllableSplit : Activity
    {
        /// <summary>
        /// Each constant is the id given to a [State] attribute and to GoToState, so the values
        /// must stay distinct. Only SplitWordState, SelectCloudState and IdentifySentenceState are
        /// ever stored in _currentState, which CheckMarkOnPressed, AnswerSelected and
        /// OnListenButton read to decide what a press means.
        /// </summary>
        protected const int IntroState = 1;
        protected const int QuestionSetupState = 2;
        protected const int SplitWordState = 3;
        protected const int LightningBoltState = 4;
        protected const int SplitFirstIncorrectState = 5;
        protected const int SplitSecondIncorrectState = 6;
        protected const int SelectCloudState = 7;
        protected const int SelectCloudForceCorrectState = 8;
        protected const int IdentifySentenceState = 9;
        protected const int CorrectWordSelectedState = 10;
        protected const int IncorrectWordSelectedState = 11;
        protected const int AnswerSelectedState = 12;
        protected const int ClickLetsGoState = 13;

        /// <summary>
        /// Keys of the progress dictionary. Per-question keys join a skill name, the one-based
        /// question number and a suffix, so skill "S" on question 2 gives "S2FirstResponse",
        /// "S2AnsweredCorrect" and "S2AttemptsTried". The score totals join the skill name with
        /// NumCorrectKey or NumPossibleKey. Changing any of these strings stops LoadState from
        /// finding progress saved under the old ones.
        /// </summary>
        private const string SaveKey = "SaveKey";
        private const string FirstResponseKey = "FirstResponse";
        private const string AnsweredCorrectKey = "AnsweredCorrect";
        private const string AttemptsTriedKey = "AttemptsTried";
        private const string NumCorrectKey = "NumCorrectKey";
        private const string NumPossibleKey = "NumPossibleKey";
        /// <summary>
        /// TargetFontSize sizes the word and both syllables. ButtonYLocation is the shared y of the
        /// three cloud buttons and of Yes and No. CloudMoveTime is the duration passed to every
        /// MoveTo, and PauseToReadDelay is how long a word or syllable stays highlighted before the
        /// next step.
        /// </summary>
        private const double TargetFontSize = 90;
        private const double ButtonYLocation = 280;
        private const int CloudMoveTime = 2000;
        private const int PauseToReadDelay = 2000;

        /// <summary>
        /// The two side locations lie to the left and right of the 800 by 600 background, and
        /// _cloudOnScreenLocation lies inside it. The word cloud starts on the left and slides on
        /// in SplitWord. In IdentifySentence it slides back left while the sentence cloud slides in
        /// from the right, and a wrong answer reverses the swap.
        /// </summary>
        private readonly Point _progressDotsPosition = new Point(15, 570);
        private readonly Point _cloudLeftLocation = new Point(-650, 53);
        private readonly Point _cloudOnScreenLocation = new Point(50, 53);
        private readonly Point _cloudRightLocation = new Point(820, 53);
        private readonly Point _checkMarkLocation = new Point(340, 480);

        /// <summary>
        /// A new splitter is made for each question in SplitWord and disposed in LightningBolt. The
        /// letter and vowel highlight methods index its Characters by position in the target word,
        /// so they are only called while it exists, during the split feedback states.
        /// </summary>
        private IWordSplitter _wordSplitter;
        private readonly IWordSplitterFactory _wordSplitterFactory;

        /// <summary>
        /// _cloud carries the target word and is passed when the three cloud buttons are created.
        /// _sentenceCloud carries the sentence and is passed when Yes and No are created. Both use
        /// the "Cloud" graphic, and the two split clouds show the syllables after the lightning
        /// animation.
        /// </summary>
        private IVideo _intro;
        private IAnimation _lightningAnimation;
        private IGraphic _background;
        private IGraphic _cloud;
        private IGraphic _cloudSplitLeft;
        private IGraphic _cloudSplitRight;
        private IGraphic _sentenceCloud;

        /// <summary>
        /// _selectedCloud is the cloud button last pressed in this question and stays null until
        /// then. It is the key used to fetch the chosen word for the sentence. Cloud1 to Cloud3 are
        /// protected so subclasses can reach them through the test accessors.
        /// </summary>
        private IButtonSprite _noButton;
        private IButtonSprite _yesButton;
        private IButtonSprite _checkMark;
        private IButtonSprite _selectedCloud;
        protected IButtonSprite Cloud1;
        protected IButtonSprite Cloud2;
        protected IButtonSprite Cloud3;
        /// <summary>
        /// _cloudButtons maps each cloud button to the word and audio it currently offers, and its
        /// values are null until SetupQuestionMedia fills them for a question. _selectedClouds
        /// lists the buttons already checked in this question, in the order they were checked.
        /// </summary>
        private readonly Dictionary<IButtonSprite, Cloud> _cloudButtons;
        private readonly List<IButtonSprite> _selectedClouds;

        /// <summary>
        /// _saveData starts empty and gains per-question results as answers come in, plus the score
        /// totals when SaveState runs.
        /// </summary>
        private Dictionary<string, string> _saveData;
        private readonly SyllableSplitData _syllableSplitData;

        private IText _targetWord;
        private IText _syllable1;
        private IText _syllable2;
        private IText _targetSentence;

        /// <summary>
        /// _targetSentenceA and _targetSentenceB are the sentence text before and after the chosen
        /// word. _feedbackSentence2 is only read by HighlightVowels to choose which occurrence of a
        /// vowel to light. The three highlight strings are the letters lit during the matching
        /// feedback sentences.
        /// </summary>
        private string _feedbackSentence2;
        private string _targetSentenceA;
        private string _targetSentenceB;
        private string _highlightLetters1;
        private string _highlightLetters2;
        private string _highlightLetters3;

        private readonly string _splitSkillName;
        private readonly string _percentageSkillName;

        /// <summary>
        /// Instruction names matter beyond playback. AudioManager_AudioStarted and
        /// AudioManager_AudioStopped match the record names "Instruct2", "Instruct3", "Instruct5",
        /// "Instruct10", "Instruct13", "Instruct14" and "Instruct31" to start and stop flashing
        /// controls.
        /// </summary>
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private IAudio _instruct6;
        private IAudio _instruct7;
        private IAudio _instruct8;
        private IAudio _instruct9;
        private IAudio _instruct10;
        private IAudio _instruct11;
        private IAudio _instruct12;
        private IAudio _instruct13;
        private IAudio _instruct14;
        private IAudio _instruct15;
        private IAudio _instruct16;
        private IAudio _instruct17;
        private IAudio _instruct18;
        private IAudio _instruct19;
        private IAudio _instruct20;
        private IAudio _instruct31;
        private IAudio _correctSfx;
        private IAudio _incorrectSfx;
        private IAudio _lightningSfx;
        private IAudio _windSfx;
        /// <summary>
        /// SetupQuestionMedia replaces the question audio fields for each question.
        /// _targetWordAudio, _distractor1Audio and _distractor2Audio are also the values
        /// CalculateIdentifyResponse compares by reference to code the learner's pick.
        /// _selectedWordAudio is set when a cloud is pressed and is spoken in the sentence and the
        /// feedback.
        /// </summary>
        private IAudio _targetWordAudio;
        private IAudio _targetSentence1Audio;
        private IAudio _targetSentence2Audio;
        private IAudio _distractor1Audio;
        private IAudio _distractor2Audio;
        private IAudio _feedbackSentence1Audio;
        private IAudio _feedbackSentence2Audio;
        private IAudio _feedbackSentence3Audio;
        private IAudio _selectedWordAudio;
        /// <summary>
        /// Holds three reward clips in the order they are added in InitMedia. Every pick uses
        /// _random.Next(0, 3), which yields 0, 1 or 2.
        /// </summary>
        private readonly List<IAudio> _rewardSounds;

        /// <summary>
        /// _selectedYes records whether Yes or No was pressed last and only picks the feedback
        /// audio. _firstAnswerSelected lets the check-mark prompt play once per step.
        /// _selectedCorrectAudio is true when the chosen cloud's text equals the target word, and
        /// it decides which answer state Yes and No lead to.
        /// </summary>
        private bool _selectedYes;
        private bool _firstAnswerSelected;
        private bool _selectedCorrectAudio;

        private readonly IProgressDotsFactory _progressDotsFactory;
        private IProgressDots _progressDots;

        private readonly Random _random;

        /// <summary>
        /// _incorrectCount counts misses in the current step and is reset in QuestionSetup and at
        /// the first visit to SelectCloud in a question. _response holds the separator's split
        /// index during the split step and the code 0, 1 or 2 once a cloud is picked, and
        /// ScoreQuestion and UpdateSaveData record it. _currentQuestion is zero-based, so stored
        /// question numbers add 1.
        /// </summary>
        private int _currentState;
        private int _incorrectCount;
        private int _response;
        private int _currentQuestion;
        private int _correctSplitIndex;
        private int _numQuestions;

        /// <summary>
        /// These accessors let subclasses read private state without being able to replace it.
        /// </summary>
        protected IWordSplitter Test_WordSplitObject
        {
            get { return _wordSplitter; }
        }

        protected int test_currentQuestionIndex { get { return _currentQuestion; } }
        protected SyllableSplitData test_syllableSplitData { get { return _syllableSplitData; } }

        protected IButtonSprite Test_CheckMark { get { return _checkMark; } }
        protected IButtonSprite Test_YesButton { get { return _yesButton; } }
        protected IButtonSprite Test_NoButton { get { return _noButton; } }
        protected IButtonSprite Test_Cloud1 { get { return Cloud1; } }
        protected IButtonSprite Test_Cloud2 { get { return Cloud2; } }
        protected IButtonSprite Test_Cloud3 { get { return Cloud3; } }
        protected Dictionary<IButtonSprite, Cloud> Test_CloudButtons { get { return _cloudButtons; } }
        protected IAudio Test_TargetWordAudio { get { return _targetWordAudio; } }
        protected IAudio Test_Distractor1Audio { get { return _distractor1Audio; } }
        protected IAudio Test_Distractor2Audio { get { return _distractor2Audio; } }

        /// <summary>
        /// Holds one score record per skill name, filled by ScoreQuestion and handed whole to
        /// SetPercentageScoresData when the activity ends.
        /// </summary>
        private readonly Dictionary<string, ActivityPercentageData> _scoreResponses;

        public SyllableSplit(ActivityDependencies dependencies,
            IProgressDotsFactory progressDotsFactory, 
            IWordSplitterFactory wordSplitterFactory)
            : base(dependencies)
        {
            // The constructor reads the dataset straight away but creates no media. Graphics,
            // audio and handlers wait until the first interactions of Intro.
            _progressDotsFactory = progressDotsFactory;
            _wordSplitterFactory = wordSplitterFactory;
            _saveData = new Dictionary<string, string>();
            _syllableSplitData = new SyllableSplitDataProvider(DynamicDataProvider).GetDatasetData(DataSet);

            // The skill names come from the first question, so every question is scored under the
            // same two skills. This throws if the dataset has no questions.
            _splitSkillName = _syllableSplitData.QuestionDatas[0].SkillNameSplit;
            _percentageSkillName = _syllableSplitData.QuestionDatas[0].SkillNameIdentify;
            _random = new Random();
            _cloudButtons = new Dictionary<IButtonSprite, Cloud>();
            _selectedClouds = new List<IButtonSprite>();
            _rewardSounds = new List<IAudio>();

            _scoreResponses = new Dictionary<string, ActivityPercentageData>();
        }
        /// <summary>
        /// Starts the activity. Interactions 0 and 1 create, wire and place the media, 2 plays the
        /// intro video, 3 disposes it and lays out the progress dots, and 4 restores any saved
        /// progress before the first question.
        /// </summary>
        [State(IntroState)]
        public void Intro()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    InitMedia();
                    SetupCallbacks();
                    break;
                case 1:
                    SetupMedia();
                    break;
                case 2:
                    StateManager.WaitFor(_intro.Play());
                    break;
                case 3:
                    _intro.Dispose();
                    // The dots were created and downloaded in InitMedia, so Initialize can only
                    // run after interaction 0. Location is assigned after the centring call, and
                    // that is the position the dots keep.
                    _progressDots.Initialize();
                    _progressDots.CenterOnScreenAtY(555);
                    _progressDots.Location = _progressDotsPosition;
                    break;
                case 4:
                    // LoadState must come after the dots are initialised, since LoadProgressDots
                    // sets dot statuses. It must also come after InitMedia has set _numQuestions,
                    // which bounds the restored questions.
                    LoadState();
                    StateManager.GoToState(QuestionSetupState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Resets per-question state and loads the current question, then hands over to SplitWord.
        /// It runs once for each question, entered from Intro and from CorrectWordSelected.
        /// </summary>
        [State(QuestionSetupState)]
        public void QuestionSetup()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _incorrectCount = 0;
                    _selectedWordAudio = null;
                    _selectedCloud = null;

                    // Cloud buttons are hidden and disabled before the next question's words are
                    // loaded into them.
                    _firstAnswerSelected = true;
                    DisableCloudButtons();
                    DisableYesNoButtons();
                    break;
                case 1:
                    // Clear removes the three cloud button keys. They are not added back here, so
                    // later loops over _cloudButtons.Keys see no buttons.
                    _cloudButtons.Clear();
                    _selectedClouds.Clear();
                    break;
                case 2:
                    // SetupQuestionMedia assigns Cloud1, Cloud2 and Cloud3 through the dictionary
                    // indexer, so the map holds the three buttons again, each with this question's
                    // word.
                    SetupQuestionMedia();
                    break;
                case 3:
                    // This must run after SetupQuestionMedia has created _targetWord and
                    // _syllable2 for the current question.
                    _correctSplitIndex = CalculateSplitIndex(_targetWord.GetText(), _syllable2.GetText());
                    // The word stays hidden during the split step, where the splitter draws its
                    // own letters. It is centred on its cloud and raised by 75 so SelectCloud can
                    // show it above the buttons.
                    _targetWord.Visible = false;
                    _targetWord.CenterOnParent();
                    _targetWord.Location = new Point(_targetWord.X, _targetWord.Y - 75);
                    StateManager.GoToState(SplitWordState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Builds the draggable splitter for the target word on the word cloud, slides the cloud on
        /// screen and plays the split instruction. From then on the separator and check-mark
        /// handlers drive the step.
        /// </summary>
        [State(SplitWordState)]
        public void SplitWord()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _currentState = SplitWordState;
                    _wordSplitter = _wordSplitterFactory.Create(_targetWord.GetText(), Point.Origin, 
                        MediaSet, "LightningBolt", "LightningBoltHi", _cloud, 25);
                    // The splitter must finish downloading before Layout and the separator event
                    // are used in the next interaction.
                    StateManager.WaitFor(_wordSplitter.Download());
                    break;
                case 1:
                    _wordSplitter.WordLocationAdjustment = new Point(0, -50);
                    _wordSplitter.Layout();
                    // Each splitter is new, so the handler is attached once per question.
                    // Releasing the separator records the split index and moves to AnswerSelected.
                    _wordSplitter.SeparatorPressEnded += WordSplitterOnSeparatorPressEnded;
                    AudioManager.PlaySfx(_windSfx);
                    StateManager.WaitFor(_cloud.MoveTo(_cloudOnScreenLocation, CloudMoveTime));
                    _checkMark.Visible = true;
                    break;
                case 2:
                    // From the second question onward, input opens before the instruction, so the
                    // learner may start dragging without waiting for it.
                    if (_currentQuestion > 0)
                        EnableUserInput(15000);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2));
                    break;
                case 3:
                    // For the first question this is the only place input opens, after the
                    // instruction. Later questions have already opened it in interaction 2.
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Handles the first wrong split. It scores the split skill as wrong, marks the question's
        /// split dot as an error, and plays up to three feedback sentences, each with its letters
        /// lit, before asking again. The second and third sentences are skipped when the question
        /// has no audio for them.
        /// </summary>
        [State(SplitFirstIncorrectState)]
        public void SplitFirstIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    // Dot index 2 * question is the split dot for that question, and 2 * question
                    // + 1 is its sentence dot.
                    _progressDots.SetStatus(ProgressDotStatus.Error, (_currentQuestion * 2));
                    ScoreQuestion(PercentageDataSplit, false);
                    // Attempt 1 with false fixes this question's first response and correct flag
                    // as a miss. Later calls for the split skill only change the attempt count.
                    UpdateSaveData(_splitSkillName, _currentQuestion + 1, _response, 1, false);

                    HighlightLetters(_highlightLetters1);
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx));
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_feedbackSentence1Audio));
                    break;
                case 2:
                    UnHighlightLetters(_highlightLetters1);
                    if (_feedbackSentence2Audio != null)
                    {
                        HighlightVowels(_highlightLetters2);
                        StateManager.WaitFor(AudioManager.PlayInstruction(_feedbackSentence2Audio));
                    }
                    break;
                case 3:
                    if (_feedbackSentence2Audio != null)
                    {
                        UnHighlightVowels(_highlightLetters2);
                    }
                    if (_feedbackSentence3Audio != null)
                    {
                        HighlightLetters(_highlightLetters3);
                        StateManager.WaitFor(AudioManager.PlayInstruction(_feedbackSentence3Audio));
                    }
                    break;
                case 4:
                    if (_feedbackSentence3Audio != null)
                    {
                        UnHighlightLetters(_highlightLetters3);
                    }
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5));
                    break;
                case 5:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Handles the second wrong split. Nothing new is scored, the saved attempt count becomes
        /// 2, every lowercase vowel in the word is lit and the learner tries again. A third miss
        /// goes straight to LightningBolt.
        /// </summary>
        [State(SplitSecondIncorrectState)]
        public void SplitSecondIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    UpdateSaveData(_splitSkillName, _currentQuestion + 1, _response, 2, false);

                    HighlightAllVowels();
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx));
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5));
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
        /// Reached from a correct split or after the third miss. It strikes the word at the right
        /// split and shows the two syllables in separate clouds. It then gives a reward based on
        /// the number of misses and reads each syllable before the cloud step.
        /// </summary>
        [State(LightningBoltState)]
        public void LightningBolt()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    if (_incorrectCount == 0)
                        StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx));
                    break;
                case 1:
                    _checkMark.Visible = false;
                    _checkMark.Disable();
                    _wordSplitter.HideSeparator();
                    if (_correctSplitIndex >= 0)
                    {
                        // This is only placed when the second syllable was found in the word.
                        // Otherwise the animation keeps its previous location.
                        _lightningAnimation.Location = new Point(_wordSplitter.Characters[_correctSplitIndex].Text.ScreenX - 125, 0);
                    }
                    AudioManager.PlaySfx(_lightningSfx);
                    StateManager.WaitFor(_lightningAnimation.Play());
                    break;
                case 2:
                    // After this the splitter's characters are gone, so no letter or vowel
                    // highlighting may run later in the question.
                    _wordSplitter.Dispose();
                    _cloud.Visible = false;

                    // Each syllable is centred on its split cloud. For example, a cloud 400 wide
                    // at x 15 and a syllable 100 wide give x = 15 + 200 - 50 = 165.
                    _syllable1.Location = CalculateWordInCloudLocation(_cloudSplitLeft, _syllable1);
                    _syllable2.Location = CalculateWordInCloudLocation(_cloudSplitRight, _syllable2);
                    _cloudSplitLeft.Visible = true;
                    _cloudSplitRight.Visible = true;

                    // Only a first-try success scores the split question and marks it correct. A
                    // miss was already scored in SplitFirstIncorrect, so the hint and red cases
                    // only colour the dot and the reward.
                    switch (_incorrectCount)
                    {
                        case 0:
                            ScoreQuestion(PercentageDataSplit, true);
                            UpdateSaveData(_splitSkillName, _currentQuestion + 1, _response, 1, true);
                            _progressDots.SetStatus(ProgressDotStatus.Correct, (_currentQuestion * 2));
                            RewardManager.AddBoosterBit(BoosterBitColor.Green);
                            break;
                        case 1:
                            _progressDots.SetStatus(ProgressDotStatus.Hint, (_currentQuestion * 2));
                            RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
                            break;
                        // With three misses the split dot keeps the Error status set in
                        // SplitFirstIncorrect. With one miss, Hint replaces that earlier Error.
                        default:
                            RewardManager.AddBoosterBit(BoosterBitColor.Red);
                            break;
                    }
                    // The random index is taken from the range 0 to 2, matching the three reward
                    // sounds added in InitMedia. _incorrectCount never goes above 3, because the
                    // third miss leads here, so _instruct6 plays only after three misses.
                    StateManager.WaitFor(_incorrectCount < 3 ? AudioManager.PlayInstruction(_rewardSounds.ElementAt(_random.Next(0, 3))) : AudioManager.PlayInstruction(_instruct6));
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct7));
                    break;
                case 4:
                    // The syllables are read one at a time: the first stays lit for
                    // PauseToReadDelay, then the second.
                    _syllable1.HighlightAllText();
                    StateManager.WaitFor(Delay(PauseToReadDelay));
                    break;
                case 5:
                    _syllable1.UnHighlightAllText();
                    _syllable2.HighlightAllText();
                    StateManager.WaitFor(Delay(PauseToReadDelay));
                    break;
                case 6:
                    _syllable2.UnHighlightAllText();
                    StateManager.GoToState(SelectCloudState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Shows the word cloud with the target word and the three word buttons, and asks the
        /// learner to pick one. It is entered from LightningBolt at the start of the step and again
        /// from IncorrectWordSelected after each wrong answer.
        /// </summary>
        [State(SelectCloudState)]
        public void SelectCloud()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _currentState = SelectCloudState;
                    _firstAnswerSelected = true;
                    // A sentence from an earlier try is removed before the clouds come back, since
                    // IdentifySentence builds a new one for each pick.
                    if (_targetSentence != null)
                    {
                        _targetSentence.Dispose();
                    }
                    // The wrong-answer count is reset only at the start of a question's cloud
                    // step. Re-entering after a wrong Yes or No keeps the count, so the
                    // instruction changes and the third visit forces the correct choice.
                    if (_selectedClouds.Count == 0)
                    {
                        _incorrectCount = 0;
                    }
                    _cloud.Visible = true;
                    // The split clouds and syllables from LightningBolt are hidden here. The word
                    // cloud, hidden after the lightning, is shown again.
                    HideSplitCloudsAndSyllables();
                    DisableYesNoButtons();
                    _checkMark.Visible = true;
                    _targetWord.Visible = true;
                    ShowAndEnableCloudButtons();
                    break;
                case 1:
                    // A count of 3 or more plays nothing here. That cannot happen, because the
                    // count of 2 branch leaves this state.
                    switch (_incorrectCount)
                    {
                        case 0:
                            StateManager.WaitFor(AudioManager.PlayInstruction(_instruct8));
                            break;
                        case 1:
                            StateManager.WaitFor(AudioManager.PlayInstruction(_instruct9));
                            break;
                        case 2:
                            StateManager.GoToState(SelectCloudForceCorrectState);
                            break;
                    }
                    break;
                case 2:
                    // The target word is lit for PauseToReadDelay before the instruction that
                    // makes the clouds flash.
                    _targetWord.HighlightAllText();
                    StateManager.WaitFor(Delay(PauseToReadDelay));
                    break;
                case 3:
                    _targetWord.UnHighlightAllText();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct10));
                    break;
                case 4:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Reached after two wrong words. Both were added to _selectedClouds, so
        /// ShowAndEnableCloudButtons left them dimmed and not enabled, and the target word's button
        /// is the only one the learner can press.
        /// </summary>
        [State(SelectCloudForceCorrectState)]
        public void SelectCloudForceCorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct31));
                    break;
                case 1:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Shared by the separator release and the cloud press. Neither case moves to another
        /// state, so the default case repeats until a press handler calls GoToState.
        /// </summary>
        [State(AnswerSelectedState)]
        public void AnswerSelected()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The chosen word is spoken only in the cloud step. After a separator drag the
                    // word is not spoken, because _currentState is still SplitWordState.
                    if (_currentState == SelectCloudState)
                    {
                        StateManager.WaitFor(AudioManager.Play(_selectedWordAudio));
                    }
                    break;
                case 1:
                    // The check-mark prompt plays only on the first selection in each step. The
                    // flag is reset in QuestionSetup and SelectCloud.
                    if (_firstAnswerSelected)
                    {
                        _firstAnswerSelected = false;
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct3));
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }          
        }

        /// <summary>
        /// Builds the sentence with the chosen word, swaps the word cloud for the sentence cloud
        /// and asks whether the sentence is right. Input opens in interaction 7, and the Yes and No
        /// handlers decide the next state.
        /// </summary>
        [State(IdentifySentenceState)]
        public void IdentifySentence()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _currentState = IdentifySentenceState;
                    if (_targetSentence != null)
                    {
                        _targetSentence.Dispose();
                    }
                    // The cloud buttons are disabled and unhighlighted but left visible.
                    DisableCloudButtons(false);
                    EnableYesNoButtons();
                    break;
                case 1:
                    // When the second part is one punctuation character, no space goes before it.
                    // For example, "The" + "rabbit" + "." gives "The rabbit.", while "The" +
                    // "rabbit" + "ran." gives "The rabbit ran.".
                    _targetSentence = _targetSentenceB.Length == 1 && 
                                      Char.IsPunctuation(_targetSentenceB[_targetSentenceB.Length - 1])
                        ? InitializeText(_targetSentenceA + " " + _cloudButtons[_selectedCloud].Text + _targetSentenceB, null)
                        : InitializeText(_targetSentenceA + " " + _cloudButtons[_selectedCloud].Text + " " + _targetSentenceB, null);
                    break;
                case 2:
                    SetupTargetSentence();
                    break;
                case 3:
                    AudioManager.PlaySfx(_windSfx);
                    _sentenceCloud.FlipHorizontally();
                    _sentenceCloud.MoveTo(_cloudOnScreenLocation, CloudMoveTime);
                    _cloud.FlipHorizontally();
                    // Both clouds are flipped before they move, and CorrectWordSelected and
                    // IncorrectWordSelected flip them back.
                    StateManager.WaitFor(_cloud.MoveTo(_cloudLeftLocation, CloudMoveTime));
                    break;
                case 4:
                    // The chosen button is dimmed to the same 0.5 opacity that
                    // ShowAndEnableCloudButtons keeps for tried clouds.
                    _selectedCloud.Opacity = 0.5;
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct11));
                    break;
                case 5:
                    // A second part equal to "." has no audio (see SetupQuestionMedia), so only
                    // the first part and the chosen word are spoken.
                    StateManager.WaitFor(_targetSentence2Audio == null
                        ? AudioManager.PlayInstruction(InitializeAudioSequence(new[] { _targetSentence1Audio, _selectedWordAudio }))
                        : AudioManager.PlayInstruction(InitializeAudioSequence(new[] { _targetSentence1Audio, _selectedWordAudio, _targetSentence2Audio })));
                    break;
                case 6:
                    StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(new[] { _instruct12, _instruct13, _instruct14 })));
                    break;
                case 7:
                    _yesButton.Enable();
                    _noButton.Enable();
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Rewards a correct word, whichever of Yes or No was pressed, then moves on to the next
        /// question or to the end. Here _incorrectCount counts wrong words in this cloud step. A
        /// count of 0 scores the identify skill as correct, 1 turns the earlier Error dot into a
        /// Hint, and 2 leaves it as Error with a red bit.
        /// </summary>
        [State(CorrectWordSelectedState)]
        public void CorrectWordSelected()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    switch (_incorrectCount)
                    {
                        case 0:
                            ScoreQuestion(PercentageDataIdentify, true);
                            UpdateSaveData(_percentageSkillName, _currentQuestion + 1, _response, 1, true);
                            _progressDots.SetStatus(ProgressDotStatus.Correct, ((_currentQuestion * 2) + 1));
                            RewardManager.AddBoosterBit(BoosterBitColor.Green);
                            break;
                        case 1:
                            _progressDots.SetStatus(ProgressDotStatus.Hint, ((_currentQuestion * 2) + 1));
                            RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
                            break;
                        default:
                            RewardManager.AddBoosterBit(BoosterBitColor.Red);
                            break;
                    }
                    // The two audio orders differ in framing. After Yes the correct sound and a
                    // reward come first. After No the word is named before the reward.
                    StateManager.WaitFor(_selectedYes 
                        ? AudioManager.PlayInstruction(InitializeAudioSequence(new[] { _correctSfx, _rewardSounds.ElementAt(_random.Next(0, 3)), _selectedWordAudio, _instruct15 }))
                        : AudioManager.PlayInstruction(InitializeAudioSequence(new[] { _instruct16, _selectedWordAudio, _instruct15, _rewardSounds.ElementAt(_random.Next(0, 3)) })));
                    break;
                case 1:
                    // These flips undo those in IdentifySentence. The word cloud stays where it is
                    // until SplitWord slides it on for the next question.
                    _cloud.FlipHorizontally();
                    _sentenceCloud.FlipHorizontally();
                    _sentenceCloud.MoveTo(_cloudRightLocation, CloudMoveTime);

                    // The word's text is disposed so QuestionSetup can create a new one for the
                    // next question.
                    _targetWord.Dispose();
                    _currentQuestion++;
                    // Progress is saved partway through, once the third question is done.
                    // LoadState later resumes from question index 3.
                    if (_currentQuestion == 3)
                        SaveState();
                    StateManager.GoToState(_currentQuestion >= _numQuestions ? ClickLetsGoState : QuestionSetupState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }

        /// <summary>
        /// Handles a wrong word after Yes or No. It marks the identify dot as an error, counts the
        /// miss, plays the explanation and returns to SelectCloud with the clouds swapped back.
        /// </summary>
        [State(IncorrectWordSelectedState)]
        public void IncorrectWordSelected()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _progressDots.SetStatus(ProgressDotStatus.Error, ((_currentQuestion * 2) + 1));
                    // SelectCloud reads this count to change its instruction and, at 2, to force
                    // the correct choice.
                    _incorrectCount++;
                    StateManager.WaitFor(_selectedYes
                        ? AudioManager.PlayInstruction(InitializeAudioSequence(new[] { _incorrectSfx, 
                        _instruct16, _selectedWordAudio, _instruct18, _instruct19 }))
                        : AudioManager.PlayInstruction(InitializeAudioSequence(new[] { _incorrectSfx, 
                        _instruct17, _selectedWordAudio, _instruct18, _instruct19 })));
                    break;
                case 1:
                    // Only the first wrong answer is scored, so the identify skill gets at most
                    // one scored response per question. Later misses only raise the saved attempt
                    // count to 2.
                    if (_incorrectCount == 1)
                    {
                        ScoreQuestion(PercentageDataIdentify, false);
                        UpdateSaveData(_percentageSkillName, _currentQuestion + 1, _response, 1, false);
                    }
                    else
                    {
                        UpdateSaveData(_percentageSkillName, _currentQuestion + 1, _response, 2, false);
                    }
                    AudioManager.PlaySfx(_windSfx);
                    _cloud.FlipHorizontally();
                    _sentenceCloud.FlipHorizontally();
                    _sentenceCloud.MoveTo(_cloudRightLocation, CloudMoveTime);
                    StateManager.WaitFor(_cloud.MoveTo(_cloudOnScreenLocation, CloudMoveTime));
                    break;
                case 2:
                    StateManager.GoToState(SelectCloudState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Ends the activity. It disables the remaining buttons, sends the final scores, blanks the
        /// saved progress, updates the nav bar and plays a closing instruction.
        /// </summary>
        [State(ClickLetsGoState)]
        public void ClickLetsGo()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _noButton.Disable();
                    _yesButton.Disable();
                    _checkMark.Disable();
                    // Scores are sent before the progress is blanked, so the final totals come
                    // from _scoreResponses in memory, including any that LoadState restored.
                    ScoreData();
                    ClearSaveData();
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false, false);
                    EnableUserInput(15000);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct20));
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Creates every graphic, button and sound, plus the intro video, once. Question-specific
        /// text and audio come later from SetupQuestionMedia.
        /// </summary>
        private void InitMedia()
        {
            _background = InitializeGraphic("Background");
            _cloud = InitializeGraphic("Cloud");
            _cloud.Location = _cloudLeftLocation;
            _sentenceCloud = InitializeGraphic("Cloud");
            _sentenceCloud.Location = _cloudRightLocation;
            _cloudSplitLeft = InitializeGraphic("CloudSplit1");
            _cloudSplitRight = InitializeGraphic("CloudSplit2");
            _noButton = InitializeButtonSprite("NoButton", "NoButtonHi", "NoButton", _sentenceCloud);
            _yesButton = InitializeButtonSprite("YesButton", "YesButtonHi", "YesButton", _sentenceCloud);
            Cloud1 = InitializeButtonSprite("SoundCloudButton", "SoundCloudButtonHi", "SoundCloudButton", _cloud);
            Cloud1.Location = new Point(25, ButtonYLocation);
            // Adding each button with a null value gives _cloudButtons its three keys before any
            // question is loaded, so SetupMedia can hide them.
            _cloudButtons[Cloud1] = null;
            Cloud2 = InitializeButtonSprite("SoundCloudButton", "SoundCloudButtonHi", "SoundCloudButton", _cloud);
            Cloud2.Location = new Point(225, ButtonYLocation);
            _cloudButtons[Cloud2] = null;
            Cloud3 = InitializeButtonSprite("SoundCloudButton", "SoundCloudButtonHi", "SoundCloudButton", _cloud);
            Cloud3.Location = new Point(425, ButtonYLocation);
            _cloudButtons[Cloud3] = null;
            _checkMark = InitializeButtonSprite("CheckButton", "CheckButtonHi", "CheckButton", null);
            _instruct2 = InitializeAudio("Instruct2");
            _instruct3 = InitializeAudio("Instruct3");
            _instruct4 = InitializeAudio("Instruct4");
            _instruct5 = InitializeAudio("Instruct5");
            _instruct6 = InitializeAudio("Instruct6");
            _instruct7 = InitializeAudio("Instruct7");
            _instruct8 = InitializeAudio("Instruct8");
            _instruct9 = InitializeAudio("Instruct9");
            _instruct10 = InitializeAudio("Instruct10");
            _instruct11 = InitializeAudio("Instruct11");
            _instruct12 = InitializeAudio("Instruct12");
            _instruct13 = InitializeAudio("Instruct13");
            _instruct14 = InitializeAudio("Instruct14");
            _instruct15 = InitializeAudio("Instruct15");
            _instruct16 = InitializeAudio("Instruct16");
            _instruct17 = InitializeAudio("Instruct17");
            _instruct18 = InitializeAudio("Instruct18");
            _instruct19 = InitializeAudio("Instruct19");
            _instruct20 = InitializeAudio("Instruct20");
            _instruct31 = InitializeAudio("Instruct31");
            _rewardSounds.Add(InitializeAudio("Reward1"));
            _rewardSounds.Add(InitializeAudio("Reward2"));
            _rewardSounds.Add(InitializeAudio("Reward3"));
            _correctSfx = InitializeAudio("CorrectSfx", AudioType.Sfx);
            _incorrectSfx = InitializeAudio("IncorrectSfx", AudioType.Sfx);
            _lightningSfx = InitializeAudio("LightningSfx", AudioType.Sfx);
            _windSfx = InitializeAudio("WindSfx", AudioType.Sfx);
            _numQuestions = _syllableSplitData.QuestionDatas.Count;
            // Each question has two dots, one for the split and one for the sentence.
            _progressDots = _progressDotsFactory.Create(_numQuestions * 2, 5);
            // The dots' download is handed to WaitFor in interaction 0 of Intro.
            StateManager.WaitFor(_progressDots.Download());
            _intro = InitializeVideo("IntroV");
            _lightningAnimation = InitializeAnimation("LightningA");
        }

        /// <summary>
        /// Places the media created in InitMedia. The cloud buttons start hidden and stay so until
        /// SelectCloud, and both split clouds stay hidden until LightningBolt.
        /// </summary>
        private void SetupMedia()
        {
            _intro.Location = Point.Origin;
            _background.Location = Point.Origin;
            _background.Resize(800, 600);
            _checkMark.Location = _checkMarkLocation;
            foreach (var cloudButton in _cloudButtons.Keys)
            {
                cloudButton.Visible = false;
            }
            _yesButton.Location = new Point(100, ButtonYLocation);
            _yesButton.ButtonHighlight.Location = new Point(-9, -6);
            _noButton.Location = new Point(450, ButtonYLocation);
            _noButton.ButtonHighlight.Location = new Point(-9, -6);
            _cloudSplitLeft.Location = new Point(15, 52);
            _cloudSplitLeft.Visible = false;
            _cloudSplitRight.Location = new Point(415, 63);
            _cloudSplitRight.Visible = false;
        }

        /// <summary>
        /// Loads one question. It creates the word and syllable texts, copies the highlight letters
        /// and sentence parts, loads the question's audio and shuffles its three words onto the
        /// cloud buttons. Audio names join "Q", the one-based question number and a suffix, so
        /// question index 0 loads "Q1TargetWordAudio". The second and third feedback audio are null
        /// when the data has no matching sentence, and the feedback states check for that.
        /// </summary>
        private void SetupQuestionMedia()
        {
            var thisQuestionData = _syllableSplitData.QuestionDatas[_currentQuestion];
            _targetWord = InitializeText(thisQuestionData.TargetWord, TargetFontSize, _cloud);
            _syllable1 = InitializeText(thisQuestionData.Syllable1, TargetFontSize);
            _syllable2 = InitializeText(thisQuestionData.Syllable2, TargetFontSize);
            var highlightColor = new QuaviTix.Color(236, 104, 0);
            _targetWord.SetHighlightColor(highlightColor);
            _syllable1.SetHighlightColor(highlightColor);
            _syllable2.SetHighlightColor(highlightColor);
            _highlightLetters1 = thisQuestionData.HighlightLetters1;
            _highlightLetters2 = thisQuestionData.HighlightLetters2;
            _highlightLetters3 = thisQuestionData.HighlightLetters3;
            _targetSentenceA = thisQuestionData.TargetSentence1;
            _targetSentenceB = thisQuestionData.TargetSentence2;
            _feedbackSentence2 = thisQuestionData.FeedbackSentence2;
            _targetWordAudio = InitializeAudio("Q" + (_currentQuestion + 1) + "TargetWordAudio");
            _distractor1Audio = InitializeAudio("Q" + (_currentQuestion + 1) + "Distractor1WordAudio");
            _distractor2Audio = InitializeAudio("Q" + (_currentQuestion + 1) + "Distractor2WordAudio");
            _feedbackSentence1Audio = InitializeAudio("Q" + (_currentQuestion + 1) + "FeedbackSentence1Audio");
            _feedbackSentence2Audio = thisQuestionData.FeedbackSentence2 == null ? null :
                InitializeAudio("Q" + (_currentQuestion + 1) + "FeedbackSentence2Audio");
            _feedbackSentence3Audio = thisQuestionData.FeedbackSentence3 == null ? null :
                InitializeAudio("Q" + (_currentQuestion + 1) + "FeedbackSentence3Audio");
            _targetSentence1Audio = InitializeAudio("Q" + (_currentQuestion + 1) + "TargetSentence1Audio");
            // A second sentence part of exactly "." has no recorded audio.
            _targetSentence2Audio = thisQuestionData.TargetSentence2 == "." ? null :
                InitializeAudio("Q" + (_currentQuestion + 1) + "TargetSentence2Audio");
            // The first entry carries the target word, and its Text is what CloudButtonOnPressed
            // compares with the word on screen.
            var clouds = new List<Cloud>
                {
                    new Cloud
                    {
                        Text = _syllableSplitData.QuestionDatas[_currentQuestion].TargetWord,
                        Audio = _targetWordAudio
                    },
                    new Cloud
                    {
                        Text = _syllableSplitData.QuestionDatas[_currentQuestion].Distractor1,
                        Audio = _distractor1Audio
                    },
                    new Cloud
                    {
                        Text = _syllableSplitData.QuestionDatas[_currentQuestion].Distractor2,
                        Audio = _distractor2Audio
                    }
                };
            // Shuffling changes which button holds the target word. The response codes come from
            // matching audio in CalculateIdentifyResponse, not from button position.
            clouds.Shuffle(RandomFactory);
            _cloudButtons[Cloud1] = clouds[0];
            _cloudButtons[Cloud2] = clouds[1];
            _cloudButtons[Cloud3] = clouds[2];
        }

        /// <summary>
        /// Runs once, in Intro. These handlers stay attached for all questions, unlike the
        /// splitter's handler, which SplitWord attaches to each new splitter.
        /// </summary>
        private void SetupCallbacks()
        {
            Cloud1.Pressed += CloudButtonOnPressed;
            Cloud2.Pressed += CloudButtonOnPressed;
            Cloud3.Pressed += CloudButtonOnPressed;
            _checkMark.Pressed += CheckMarkOnPressed;
            _yesButton.Pressed += YesButtonOnPressed;
            _noButton.Pressed += NoButtonOnPressed;
        }

        /// <summary>
        /// Returns the text's location centred horizontally on the cloud at a fixed y of 200, in
        /// parent coordinates.
        /// </summary>
        private Point CalculateWordInCloudLocation(ISprite cloud, ISprite text)
        {
            // The cloud's centre is its half width plus its x, and half the text width is
            // subtracted from it, so a wider word starts further left.
            var cloudCenter = cloud.Width / 2 + cloud.Location.X;
            var textCenter = text.Width / 2;
            return new Point(cloudCenter - textCenter, 200);
        }

        /// <summary>
        /// With hide left at true the buttons also vanish, as between questions. IdentifySentence
        /// passes false to keep them on screen.
        /// </summary>
        private void DisableCloudButtons(bool hide = true)
        {
            foreach (var cloudButton in _cloudButtons.Keys)
            {
                cloudButton.Unhighlight();
                cloudButton.Disable();
                if (hide)
                    cloudButton.Visible = false;
            }
        }

        private void DisableYesNoButtons()
        {
            _noButton.Disable();
            _yesButton.Disable();
        }

        /// <summary>
        /// Tried buttons are dimmed and left as they were, which is disabled after the check mark.
        /// Untried ones are enabled at full opacity, and all three are shown.
        /// </summary>
        private void ShowAndEnableCloudButtons()
        {
            foreach (var cloudButton in _cloudButtons.Keys)
            {
                if (_selectedClouds.Contains(cloudButton))
                {
                    cloudButton.Opacity = 0.5;
                }
                else
                {
                    cloudButton.Enable();
                    cloudButton.Opacity = 1;
                }
                cloudButton.Visible = true;
            }
        }

        private void EnableYesNoButtons()
        {
            _yesButton.Enable();
            _noButton.Enable();
        }

        /// <summary>
        /// Sizes the sentence to the sentence cloud's width less 130, moves it onto that cloud,
        /// centres it, raises it by 75, wraps it and underlines the chosen word. It runs after the
        /// text is made in IdentifySentence and again when Listen Again restarts at interaction 2.
        /// </summary>
        private void SetupTargetSentence()
        {
            _targetSentence.FontSize = 35;
            _targetSentence.Width = _sentenceCloud.Width - 130;
            _targetSentence.ChangeParentTo(_sentenceCloud, false);
            _targetSentence.CenterAndLeftJustifyOnParent();
            _targetSentence.Location = new Point(_targetSentence.X, _targetSentence.Y - 75);
            _targetSentence.WordWrap = true;
            _targetSentence.UnderlineText(_cloudButtons[_selectedCloud].Text, 1);
        }

        /// <summary>
        /// The code depends on the word, not the button: 0 for the target word, 1 and 2 for the
        /// distractors. The == on IAudio compares references, and if no audio matches, _response
        /// keeps its previous value.
        /// </summary>
        private void CalculateIdentifyResponse(IButtonSprite selectedCloud)
        {
            if (_cloudButtons[selectedCloud].Audio == _targetWordAudio)
                _response = 0;
            else if (_cloudButtons[selectedCloud].Audio == _distractor1Audio)
                _response = 1;
            else if (_cloudButtons[selectedCloud].Audio == _distractor2Audio)
                _response = 2;
        }

        private void HideSplitCloudsAndSyllables()
        {
            _cloudSplitLeft.Visible = false;
            _cloudSplitRight.Visible = false;
            _syllable1.Visible = false;
            _syllable2.Visible = false;
        }

        /// <summary>
        /// Gives the character position where the second syllable begins, found as its first
        /// ordinal match in the word. For example, "rabbit" with "bit" gives 3. If the syllable is
        /// not found the result is -1, which no separator response can equal.
        /// </summary>
        private int CalculateSplitIndex(string word, string secondSyllable)
        {
            return word.IndexOf(secondSyllable, StringComparison.Ordinal);
        }

        private void HighlightLetters(string letters)
        {
            // The search starts at index 1, so a letter group at the very first position is never
            // highlighted. If there is no match, the method does nothing. At most two letters are
            // highlighted, taken from the splitter's per-character texts.
            var index = _targetWord.GetText().IndexOf(letters, 1, StringComparison.Ordinal);
            if (index == -1) return;
            // For example, the word "rabbit" with letters "bb": the search from index 1 finds 2,
            // so characters 2 and 3 are lit.
            _wordSplitter.Characters[index].Text.HighlightAllText();
            if (letters.Length == 2)
                _wordSplitter.Characters[index + 1].Text.HighlightAllText();
        }

        private void UnHighlightLetters(string letters)
        {
            // This uses the same search as HighlightLetters, so it clears exactly the characters
            // that call lit.
            var index = _targetWord.GetText().IndexOf(letters, 1, StringComparison.Ordinal);
            if (index == -1) return;
            _wordSplitter.Characters[index].Text.UnHighlightAllText();
            if (letters.Length == 2)
                _wordSplitter.Characters[index + 1].Text.UnHighlightAllText();
        }

        private void HighlightVowels(string vowels)
        {
            // With a single vowel, a feedback sentence containing "short" highlights that vowel's
            // last occurrence, and any other sentence highlights its first occurrence. Several
            // vowels highlight every character that matches any of them.
            if (vowels.Length == 1)
            {
                // IndexOf or LastIndexOf returns -1 if the vowel is absent, so the Characters
                // lookup would then use an index of -1.
                var vowelPosition = _feedbackSentence2.Contains("short") 
                    ? _targetWord.GetText().LastIndexOf(vowels, StringComparison.Ordinal) 
                    : _targetWord.GetText().IndexOf(vowels, StringComparison.Ordinal);
                _wordSplitter.Characters[vowelPosition].Text.HighlightAllText();
            }
            else
            {
                // Every character whose text starts with any listed vowel is lit. For example,
                // "ai" in "rain" lights characters 1 and 2.
                foreach (var character in vowels.ToCharArray().SelectMany(vowel => _wordSplitter.Characters, (vowel, character) => new {vowel, character})
                    .Where(a => a.character.Text.GetText()[0] == a.vowel).Select(a => a.character))
                {
                    character.Text.HighlightAllText();
                }
            }
        }

        /// <summary>
        /// This clears every character that matches any listed vowel, so in the single-vowel case
        /// it also covers the one occurrence HighlightVowels lit.
        /// </summary>
        private void UnHighlightVowels(string vowels)
        {
            foreach (var charactter in vowels.ToCharArray().SelectMany(vowel => _wordSplitter.Characters, (vowel, character) => new { vowel, character })
                .Where(a => a.character.Text.GetText()[0] == a.vowel).Select(a => a.character))
            {
                charactter.Text.UnHighlightAllText();
            }
        }

        private void HighlightAllVowels()
        {
            var characters = _wordSplitter.Characters;
            // Only lowercase single-letter texts count as vowels here; "y" and capital letters are
            // not included.
            foreach (var character in characters.Where(character => character.Text.GetText() == "a" ||
                    character.Text.GetText() == "e" ||
                    character.Text.GetText() == "i" ||
                    character.Text.GetText() == "o" ||
                    character.Text.GetText() == "u"))
            {
                character.Text.HighlightAllText();
            }
        }

        /// <summary>
        /// Confirms the current step. Audio is interrupted first so a running instruction stops
        /// before the state changes. In any step other than the split and the cloud pick, the press
        /// does nothing more.
        /// </summary>
        private void CheckMarkOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            AudioManager.InterruptAllAudio();
            switch (_currentState)
            {
                case SplitWordState:
                    // _response holds the separator's character split index, which is compared
                    // with the index of the second syllable's start. Three wrong tries in a row
                    // still reach LightningBoltState, which then shows the correct split.
                    if (_response == _correctSplitIndex)
                    {
                        StateManager.GoToState(LightningBoltState);
                    }
                    else
                    {
                        _incorrectCount++;
                        switch (_incorrectCount)
                        {
                            case 1:
                                StateManager.GoToState(SplitFirstIncorrectState);
                                break;
                            case 2:
                                StateManager.GoToState(SplitSecondIncorrectState);
                                break;
                            default:
                                StateManager.GoToState(LightningBoltState);
                                break;
                        }
                    }
                    break;
                case SelectCloudState:
                    // The check mark does nothing in the cloud step until a cloud has been picked.
                    if (_selectedCloud == null)
                        return;
                    foreach (var cloudButton in _cloudButtons.Keys)
                    {
                        cloudButton.Unhighlight();
                    }
                    _checkMark.Visible = false;
                    _checkMark.Disable();
                    // A cloud added here stays dimmed and disabled for the rest of the question,
                    // so each wrong word can be tried only once. The list is cleared in
                    // QuestionSetup.
                    _selectedClouds.Add(_selectedCloud);
                    foreach (var cloudButton in _cloudButtons.Keys)
                    {
                        cloudButton.Disable();
                    }
                    StateManager.GoToState(IdentifySentenceState);
                    break;
            }
        }

        private void CloudButtonOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            // The check mark is enabled on every press, before the sender is checked.
            _checkMark.Enable();
            var cloudButton = sender as IButtonSprite;
            if (cloudButton == null)
                return;
            foreach (var thisCloudButton in _cloudButtons.Keys)
            {
                thisCloudButton.Unhighlight();
            }
            cloudButton.Highlight();
            _selectedCloud = cloudButton;
            // The chosen word's audio is kept for AnswerSelected, for the sentence and for the
            // feedback.
            _selectedWordAudio = _cloudButtons[cloudButton].Audio;
            // Correctness compares the cloud's text with the target word. Yes and No both go to
            // CorrectWordSelected when the right word is in the sentence, and the audio then
            // differs depending on the answer.
            _selectedCorrectAudio = _cloudButtons[cloudButton].Text == _targetWord.GetText();
            CalculateIdentifyResponse(cloudButton);
            StateManager.GoToState(AnswerSelectedState);
        }

        /// <summary>
        /// Both handlers pick the next state from _selectedCorrectAudio alone. _selectedYes only
        /// changes the audio order in the answer states.
        /// </summary>
        private void YesButtonOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            _selectedYes = true;
            DisableUserInput(true);
            StateManager.GoToState(_selectedCorrectAudio ? CorrectWordSelectedState : IncorrectWordSelectedState);
        }

        private void NoButtonOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            _selectedYes = false;
            DisableUserInput(true);
            StateManager.GoToState(_selectedCorrectAudio ? CorrectWordSelectedState : IncorrectWordSelectedState);
        }

        /// <summary>
        /// The separator split index is kept as _response until the check mark is pressed.
        /// </summary>
        private void WordSplitterOnSeparatorPressEnded(object sender, SeparatorMoveEventArgs separatorMoveEventArgs)
        {
            _response = separatorMoveEventArgs.CharacterSplitIndex;
            _checkMark.Enable();
            // Every release goes through AnswerSelected, where the check-mark prompt plays only on
            // the first release in the step.
            StateManager.GoToState(AnswerSelectedState);
        }

        /// <summary>
        /// Starts flashing the control tied to an instruction while that instruction plays.
        /// AudioManager_AudioStopped stops the same controls, so each flash lasts as long as its
        /// audio. The base handler runs after the local switch.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "Instruct2":
                case "Instruct5":
                    _wordSplitter.StartFlashingSeparator();
                    break;
                case "Instruct3":
                    _checkMark.StartFlashing();
                    break;
                case "Instruct31":
                case "Instruct10":
                    // Clouds that were already tried stay still while the instruction plays.
                    foreach (var cloudButton in _cloudButtons.Keys.Where(cloudButton => !_selectedClouds.Contains(cloudButton)))
                    {
                        cloudButton.StartFlashing();
                    }
                    break;
                case "Instruct13":
                    _yesButton.StartFlashing();
                    break;
                case "Instruct14":
                    _noButton.StartFlashing();
                    break;
                case "LetsGo":
                    NavBar.StartFlashing(NavBarButton.LetsGo);
                    break;
            }
            base.AudioManager_AudioStarted(sender, e);
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "Instruct2":
                case "Instruct5":
                    _wordSplitter.StopFlashingSeparator();
                    break;
                case "Instruct3":
                    _checkMark.StopFlashing();
                    break;
                case "Instruct31":
                case "Instruct10":
                    foreach (var cloudButton in _cloudButtons.Keys.Where(cloudButton => !_selectedClouds.Contains(cloudButton)))
                    {
                        cloudButton.StopFlashing();
                    }
                    break;
                case "Instruct13":
                    _yesButton.StopFlashing();
                    break;
                case "Instruct14":
                    _noButton.StopFlashing();
                    break;
                case "LetsGo":
                    NavBar.StopFlashing(NavBarButton.LetsGo);
                    break;
            }
            base.AudioManager_AudioStopped(sender, e);
        }

        public override void OnListenButton()
        {
            // While the sentence is being judged, Listen Again replays from interaction 2. That
            // rebuilds the sentence layout and replays the cloud move and the sentence audio,
            // instead of using the default behaviour.
            if (_currentState == IdentifySentenceState)
                StateManager.GoToState(IdentifySentenceState, 2);
            else
                base.OnListenButton();
        }

        /// <summary>
        /// Pairs one offered word with its audio. Text is compared with the target word, and Audio
        /// is compared by reference in CalculateIdentifyResponse.
        /// </summary>
        protected class Cloud
        {
            public string Text { get; set; }

            public IAudio Audio { get; set; }
        }

        /// <summary>
        /// The score record for a skill is created on first use. Both properties key
        /// _scoreResponses by skill name, so equal split and identify names would share one record.
        /// </summary>
        private ActivityPercentageData PercentageDataSplit
        {
            get
            {
                if (!_scoreResponses.ContainsKey(_splitSkillName))
                {
                    _scoreResponses[_splitSkillName] = new ActivityPercentageData
                    {
                        NumCorrect = 0,
                        NumPossible = 0
                    };
                }
                return _scoreResponses[_splitSkillName];
            }
        }

        /// <summary>
        /// Uses the same lazy creation as PercentageDataSplit, keyed by the identify skill name.
        /// </summary>
        private ActivityPercentageData PercentageDataIdentify
        {
            get
            {
                if (!_scoreResponses.ContainsKey(_percentageSkillName))
                {
                    _scoreResponses[_percentageSkillName] = new ActivityPercentageData
                    {
                        NumCorrect = 0,
                        NumPossible = 0
                    };
                }
                return _scoreResponses[_percentageSkillName];
            }
        }

        /// <summary>
        /// The attempt number is always 1, because only first attempts are scored.
        /// </summary>
        private void ScoreQuestion(ActivityPercentageData data, bool isCorrect)
        {
            // The recorded response is whatever _response holds, so the caller must have set it
            // for this step. Convert.ToInt16 throws OverflowException for a value outside the
            // Int16 range.
            var questionInfo = new ActivityQuestionInfo
            {
                Response = Convert.ToInt16(_response),
                AttemptNumber = Convert.ToInt16(1),
                QuestionNumber = Convert.ToInt16(_currentQuestion + 1)
            };
            data.NumPossible += 1;
            if (isCorrect)
                data.NumCorrect += 1;
            data.Responses.Add(questionInfo);
        }

        private void ScoreData()
        {
            SetPercentageScoresData(_scoreResponses);
        }

        /// <summary>
        /// Records a skill's result per question under keys formed as skill + question number +
        /// suffix. The first response and the correct flag keep their first written value, so a
        /// later correct pass never overwrites an earlier miss. Only the attempt count is updated
        /// on every call.
        /// </summary>
        private void UpdateSaveData(string skill, int questionNum, int response, int attemp, bool correct)
        {
            // For example, in the split step a first miss writes the response, "False" and "1",
            // and a second miss only changes the attempt count to "2". A correct split after one
            // miss writes nothing here, since LightningBolt only calls this when there were no
            // misses.
            if (!_saveData.ContainsKey(skill + questionNum + FirstResponseKey))
            {
                _saveData.Add(skill + questionNum + FirstResponseKey, response.ToString());
            }
            if (!_saveData.ContainsKey(skill + questionNum + AnsweredCorrectKey))
            {
                _saveData.Add(skill + questionNum + AnsweredCorrectKey, correct.ToString());
            }
            if (!_saveData.ContainsKey(skill + questionNum + AttemptsTriedKey))
            {
                _saveData.Add(skill + questionNum + AttemptsTriedKey, attemp.ToString());
            }
            else
            {
                _saveData[skill + questionNum + AttemptsTriedKey] = attemp.ToString();
            }
        }

        /// <summary>
        /// Only runs once, at question 3. Dictionary.Add throws if SaveKey or a score key already
        /// exists, so a second call on the same _saveData would fail.
        /// </summary>
        private void SaveState()
        {
            _saveData.Add(SaveKey, "True");
            // By question 3 both skills have records. Each question scores the split skill once,
            // at a first-try success or a first miss. It scores the identify skill once, at a
            // first-try correct word or a first wrong word.
            foreach (var skill in _scoreResponses.Keys)
            {
                _saveData.Add(skill + NumCorrectKey, _scoreResponses[skill].NumCorrect.ToString());
                _saveData.Add(skill + NumPossibleKey, _scoreResponses[skill].NumPossible.ToString());
            }
            // The whole dictionary is sent, per-question results included, and LoadPercentageData
            // and LoadProgressDots read it back.
            SendActivityProgressInformation(_saveData);
        }

        private void LoadState()
        {
            try
            {
                // Anything but the exact string "True" means no usable save, so the activity
                // starts from question 0 with empty scores. ClearSaveData blanks this key to "" at
                // the end, so a finished activity is never resumed.
                if (GetActivitySpecific(SaveKey) != "True")
                    return;
                // The two records replace anything already in _scoreResponses, and they are built
                // before any dot is set.
                _scoreResponses[_splitSkillName] = LoadPercentageData(_splitSkillName);
                _scoreResponses[_percentageSkillName] = LoadPercentageData(_percentageSkillName);
                LoadProgressDots(_splitSkillName);
                LoadProgressDots(_percentageSkillName);
                // Resuming always restarts at the fourth question (index 3), because SaveState is
                // only called when _currentQuestion reaches 3.
                _currentQuestion = 3;
            }
            catch (Exception)
            {
                // activitySpecific was reset, input new percentage scores
                _scoreResponses.Clear();
            }
        }

        /// <summary>
        /// Rebuilds one skill's score from saved progress. Convert.ToInt16 throws on an empty or
        /// non-numeric value, which LoadState catches and treats as no saved progress. Only the
        /// first _numQuestions / 2 questions get a response entry; with 6 questions that is
        /// questions 1 to 3, matching the save at question 3.
        /// </summary>
        private ActivityPercentageData LoadPercentageData(string skill)
        {
            var numCorrect = Convert.ToInt16(GetActivitySpecific(skill + NumCorrectKey));
            var numPossible = Convert.ToInt16(GetActivitySpecific(skill + NumPossibleKey));
            var percentageData = new ActivityPercentageData
            {
                NumPossible = numPossible,
                NumCorrect = numCorrect
            };
            // Integer division means 7 questions also give 3.
            for (short questionNum = 1; questionNum <= _numQuestions / 2; questionNum++)
            {
                var questionInfo = new ActivityQuestionInfo(1, questionNum,
                    Convert.ToInt16(GetActivitySpecific(skill + questionNum + FirstResponseKey)));
                percentageData.Responses.Add(questionInfo);
            }
            return percentageData;
        }

        /// <summary>
        /// Replays progress dots and booster bits for the saved questions. Split results sit on
        /// even dots and identify results on odd dots. For example, question 2's identify dot is (2
        /// - 1) * 2 + 1 = 3.
        /// </summary>
        private void LoadProgressDots(string skill)
        {
            var progressDotOffset = skill == _splitSkillName ? 0 : 1;
            for (var questionNum = 1; questionNum <= _numQuestions / 2; questionNum++)
            {
                var currentDotNumber = ((questionNum - 1) * 2) + progressDotOffset;

                // An attempt count of "2" means the learner was wrong twice and takes precedence
                // over the answered-correct flag. The indexer throws if a key is missing, and
                // LoadState's catch then drops all scores.
                if (ActivitySpecific[skill + questionNum + AttemptsTriedKey] == "2")
                {
                    _progressDots.SetStatus(ProgressDotStatus.Error, currentDotNumber);
                    RewardManager.AddBoosterBit(BoosterBitColor.Red);
                }
                else if (ActivitySpecific[skill + questionNum + AnsweredCorrectKey] == "False")
                {
                    _progressDots.SetStatus(ProgressDotStatus.Hint, currentDotNumber);
                    RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
                }
                else
                {
                    _progressDots.SetStatus(ProgressDotStatus.Correct, currentDotNumber);
                    RewardManager.AddBoosterBit(BoosterBitColor.Green);
                }
            }
        }

        private void ClearSaveData()
        {
            // Falls back to the local save data when nothing was loaded. Every key is set to ""
            // rather than removed, and that is enough to make LoadState skip the save next time.
            var saveData = ActivitySpecific ?? _saveData;
            // The keys are copied into a list first, so values are not assigned while the
            // dictionary's own key collection is being enumerated.
            var keys = new List<string>(saveData.Keys);
            foreach (string key in keys)
                saveData[key] = "";
            SendActivityProgressInformation(saveData);
        }
    }
}
