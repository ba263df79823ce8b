/*
 * Runs a compound-word lesson as a state machine. For each question the learner works through
 * three scored sections: picking the compound word in a sentence, dragging a divider to split it
 * into its two base words, and choosing its meaning from four shuffled answers. A closing picture
 * follows before the next question. Each [State] method is entered with StateManager.Interaction
 * counting up from 0; each case does setup or registers a wait, and the default calls
 * RepeatInteraction, so the state stays parked until a handler or timer calls GoToState. Press
 * handlers on the sentence, divider and answer boxes record the pick in shared fields and go
 * through ClickCheckmarkState, and the check-mark handler attached for the current section then
 * judges the pick and jumps to that section's correct or incorrect state. _currentQuestionIndex,
 * _currentSkillSection, _incorrectCount and _attemptNumber are shared by every state and feed the
 * progress dots, booster bits and per-skill scores that RunOff submits.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs.English;
using QuaviTix.Extensions;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Block = QuaviTix.Block;

namespace Imagine.Activities.CompoundWorld
{
    /// <summary>
    /// Activity subclass whose public methods tagged [State(n)] are the steps of the lesson; the
    /// state constants below are the numbers those attributes register and the numbers passed to
    /// StateManager.GoToState.
    /// </summary>
    [ProductFeature(Product.ImagineMaster)]
    [ActivityVisibility(ReleaseLevel.Beta, ReleaseVisibility.Engine)]
    public class CompoundWorld : Activity
    {
        #region enums

        /// <summary>
        /// Result of the learner's latest pick in whichever section is active. Press handlers set
        /// Correct or Incorrect, and the check-mark handlers read it; any value other than Correct,
        /// including Unselected, sends them to the incorrect state.
        /// </summary>
        protected enum CorrectStatus
        {
            Correct,
            Incorrect,
            Unselected
        }

        #endregion

        #region convenience functions

        /// <summary>
        /// Returns the score bucket for the skill of the current question's active section (1 to
        /// 3), creating an empty bucket on first use. Questions that share a skill name share one
        /// bucket. A section number outside 1 to 3 maps to the empty-string skill.
        /// </summary>
        private ActivityPercentageData SkillsScores
        {
            get
            {
                var currentSkillName = string.Empty;

                // _currentSkillSection is set to 1, 2 or 3 in the first interaction of
                // SelectCompoundWord, DivideWord and WhatDoesTheWordMean, before any scoring, so
                // the bucket follows the section the learner is in.
                switch (_currentSkillSection)
                {
                    case 1:
                        currentSkillName = _compoundWorldData.QuestionDatas[_currentQuestionIndex].SkillName1;
                        break;

                    case 2:
                        currentSkillName = _compoundWorldData.QuestionDatas[_currentQuestionIndex].SkillName2;
                        break;

                    case 3:
                        currentSkillName = _compoundWorldData.QuestionDatas[_currentQuestionIndex].SkillName3;
                        break;
                }

                // Buckets are made on demand. In every section the first access is the NumPossible
                // increment in the section's first interaction, so the bucket exists before
                // ScoreQuestion adds any response to it.
                if (!_scoreResponses.ContainsKey(currentSkillName))
                {
                    _scoreResponses[currentSkillName] = new ActivityPercentageData
                    {
                        NumCorrect = 0,
                        NumPossible = 0
                    };
                }

                return _scoreResponses[currentSkillName];
            }
        }

        /// <summary>
        /// Every attempt is logged as a response, but NumCorrect goes up only when the first
        /// attempt is correct. NumPossible is raised once per section when that section starts.
        /// </summary>
        private void ScoreQuestion(bool isCorrect, bool isFirstAttempt)
        {
            // The response reads shared fields as they stand. _selectedAnswerNum is the picked
            // word's position in the select section, the first base word's length in the divide
            // section, and the 1-based answer box in the meaning section. The calling state has
            // already incremented _attemptNumber. Convert.ToInt16 throws OverflowException for
            // values beyond the Int16 range.
            var questionInfo = new ActivityQuestionInfo
                               {
                                   Response = Convert.ToInt16(_selectedAnswerNum),
                                   AttemptNumber = Convert.ToInt16(_attemptNumber),
                                   QuestionNumber = Convert.ToInt16(_currentQuestion)
                               };

            // SkillsScores is recomputed on each access, but both accesses here reach the same
            // bucket because the section and question index do not change in between.
            SkillsScores.Responses.Add(questionInfo);

            // Example: a wrong check and then a right one in the select section log two responses
            // and leave NumCorrect unchanged. NumPossible went up by one when the section started,
            // so this skill scores 0 of 1 for that question.
            if (isFirstAttempt && isCorrect)
            {
                SkillsScores.NumCorrect++;
            }
        }

        /// <summary>
        /// Hands the whole skill-name-to-bucket dictionary to the base class for percentage
        /// scoring. It is called from RunOff while the closing video plays.
        /// </summary>
        private void ScoreData()
        {
            SetPercentageScoresData(_scoreResponses);
        }

        #endregion

        #region variables

        /// <summary>
        /// State numbers used by the [State] attributes and by GoToState. Each must be distinct; no
        /// code here does arithmetic on them, so only the values matter.
        /// </summary>
        protected const int IntroState = 10;
        protected const int SelectCompoundWordState = 20;
        protected const int ClickCheckmarkState = 30;
        protected const int SelectCompoundWordCorrectState = 40;
        protected const int SelectCompoundWordIncorrectState = 50;
        protected const int DivideWordState = 60;
        protected const int DividerMovedCorrectState = 70;
        protected const int DividerMovedIncorrectState = 80;
        protected const int WordDividedState = 90;
        protected const int WhatDoesTheWordMeanState = 100;
        protected const int WhatDoesTheWordMeanCorrectState = 110;
        protected const int WhatDoesTheWordMeanIncorrectState = 120;
        protected const int TargetIsState = 130;
        protected const int RunOffState = 140;

        private const int SentenceFontSize = 36;
        /// <summary>
        /// Shared footer line: the progress dots sit at this Y, and the check mark is centred
        /// vertically on it.
        /// </summary>
        private const int FooterYPosition = 570;
        private const int DivideWordQuestionOffset = 1;
        private const int WhatIsTargetWordQuestionOffset = 2;
        /// <summary>
        /// Milliseconds of silence after each base word is read. It is used in WordDivided and in
        /// the first-miss hint of the meaning section.
        /// </summary>
        private const int ReadThisWordDelay = 1250;

        /// <summary>
        /// Permutation of answer slots, where 0 is the correct meaning and 1 to 3 are the
        /// distractors. It is shuffled in place for each question, so each shuffle starts from the
        /// previous order; only the list reference is readonly.
        /// </summary>
        private readonly List<int> _answerOrder = new List<int> { 0, 1, 2, 3 };

        /// <summary>
        /// Zero-based index into QuestionDatas, advanced only by OnMoveOnButton. Many one-time
        /// loads are guarded by this being 0, so the first question creates objects that later
        /// questions reuse.
        /// </summary>
        private int _currentQuestionIndex;
        /// <summary>
        /// Running count of sections started across the whole activity, reported as QuestionNumber.
        /// Example: question index 1 gives its select, divide and meaning sections the numbers 4, 5
        /// and 6.
        /// </summary>
        private int _currentQuestion;
        /// <summary>
        /// Misses in the current section. Each section resets it, and it chooses the hint, dot
        /// status and booster colour that follow.
        /// </summary>
        private int _incorrectCount;
        /// <summary>
        /// Checks made in the current section. Each correct and incorrect state increments it
        /// before scoring, so the first check is attempt 1.
        /// </summary>
        private int _attemptNumber;

        private AudioSequence _selectCompoundWordCorrectSequence;
        private AudioSequence _selectCompoundWordIncorrectSequence;
        private AudioSequence _divideWordIncorrectSequence;
        private AudioSequence _whatIsTargetWordIncorrectSequence;
        private AudioSequence _targetWordIsSequence;

        /// <summary>
        /// Loaded once in the constructor for the activity's DataSet. QuestionDatas is indexed by
        /// _currentQuestionIndex throughout.
        /// </summary>
        private readonly CompoundWorldData _compoundWorldData;
        private int _numScorableQuestions;

        private readonly IProgressDotsFactory _progressDotsFactory;
        private IProgressDots _progressDots;
        private readonly ITickerTapeVisualizerFactory _tickerTapeVisualizerFactory;
        private ITickerTapeVisualizer _tickerTapeVisualizer;
        private readonly IWordSplitterFactory _wordSplitterFactory;
        /// <summary>
        /// Sentence audio wrapped as a sequence, so the ticker tape visualizer can follow it while
        /// PlayInstruction plays it.
        /// </summary>
        private AudioSequence _sequence;

        /// <summary>
        /// One check-mark button shared by all three sections. Each section attaches its own
        /// Pressed handler and removes it on the way out, so the press is judged by the handler of
        /// the section in progress.
        /// </summary>
        private IButtonSprite _checkMark;
        /// <summary>
        /// Set once the "click here" prompt has played. DivideWord and WhatDoesTheWordMean clear it
        /// on the first question, so that question plays the prompt once in each of its three
        /// sections and later questions never play it.
        /// </summary>
        private bool _clickHereInstructionsPlayed;

        #endregion

        #region sprites

        private IGraphic _splashScreen;
        private IGraphic _background;
        private IGraphic _backgroundGrass;
        /// <summary>
        /// Holds the sentence. It is loaded on the first question and reused, hidden and parked
        /// above the screen during the later sections, and slid back in as a context hint.
        /// </summary>
        private IGraphic _cloud;

        /// <summary>
        /// Parent of the target word, the word splitter and both base-word rectangles. It is loaded
        /// on the first question, and the answer panel is placed relative to it.
        /// </summary>
        private IGraphic _wordBox;

        /// <summary>
        /// Parent of the four answer boxes. It is created in each meaning section and disposed in
        /// TargetIs.
        /// </summary>
        private IGraphic _answerPanel;
        /// <summary>
        /// The question's closing graphic and, in TargetIs, the parent of the sentence. It is
        /// disposed when the next question starts.
        /// </summary>
        private IGraphic _finalPicture;
        private IButtonSprite _answerBox1;
        private IButtonSprite _answerBox2;
        private IButtonSprite _answerBox3;
        private IButtonSprite _answerBox4;

        #endregion

        #region audio

        // sfx
        private IAudio _backgroundMusic;
        private IAudio _correctSfx;
        private IAudio _incorrectSfx;
        private IAudio _laserCorrectSfx;
        private IAudio _laserIncorrectSfx;
        private IAudio _laserHumSfx;

        // audio
        private IAudio _introAudio;

        // selecting the compound word
        private IAudio _sentenceAudio;
        private IAudio _selectTheCompoundWordAudio;
        private IAudio _greatJobAudio;
        /// <summary>
        /// Created during the first question's click-here prompt. Later ClickCheckmark runs hand
        /// this same object to SetLastInstruction.
        /// </summary>
        private IAudio _clickHereAudio;

        // wrong answer
        private IAudio _thatsNotACompoundWordAudio;
        private IAudio _tryAgainAudio;
        private IAudio _rememberACompoundWordIsAudio;
        private IAudio _chooseThisOneAudio;
        private IAudio _targetWordAudio;

        // compound word is...
        private IAudio _isACompoundWordAudio;

        // dividing the compound word...
        private IAudio _splitTheWordAudio;
        private IAudio _dragTheBarAudio;
        private IAudio _notQuiteAudio;
        private IAudio _theseAreTheTwoWordsAudio;
        private IAudio _listenToEachPartAudio;
        private IAudio _tryUsingContextAudio;
        private IAudio _readThisWordAudio;
        private IAudio _nowReadThisWordAudio;

        // dividing the compound word quiz
        private IAudio _whatIsTargetWordAudio;
        private IAudio _answer1Audio;
        private IAudio _answer2Audio;
        private IAudio _answer3Audio;
        private IAudio _answer4Audio;

        // what does the compound word mean audio
        private IAudio _targetWordIsAudio;
        private IAudio _correctSentenceAudio;
        private IAudio _targetBaseWord1Audio;
        private IAudio _targetBaseWord2Audio;

        // final audio
        private IAudio _readTheSentenceThenMoveOnAudio;

        private IAudio _letsGoAudio;

        #endregion

        #region text

        /// <summary>
        /// The current question's sentence. It is the pick target in the select section, replayed
        /// as a hint in the meaning section, and moved under the final picture in TargetIs.
        /// </summary>
        private IText _sentenceText;
        private IText _targetWordText;
        private IText _targetBaseWord1;
        private IText _targetBaseWord2;

        private IText _answerText1;
        private IText _answerText2;
        private IText _answerText3;
        private IText _answerText4;

        #endregion

        #region video

        private IVideo _runOffVideo;

        #endregion

        #region magic

        /// <summary>
        /// Created at the start of each divide section and centred on the separator when the split
        /// is correct.
        /// </summary>
        private IAnimation _wordSplitterLaserAnim;

        /// <summary>
        /// 1-based box that holds the correct meaning, set from the shuffled order.
        /// </summary>
        private int _correctAnswerNum;
        private int _selectedAnswerNum;
        /// <summary>
        /// Divider position from the last SeparatorPressEnded. It is compared with the first base
        /// word's length when the check mark is pressed.
        /// </summary>
        private int _selectedCharacterIndex;

        /// <summary>
        /// Last word instance picked in the sentence. It is null at each question's start, and that
        /// makes the next pick clear all sentence highlights first.
        /// </summary>
        private TextInstance _selectedWordInSentence;
        private int _currentSkillSection = 1;
        /// <summary>
        /// Set after the second miss in the select section. It stops SentenceTextOnPressed from
        /// clearing the previous pick's highlight.
        /// </summary>
        private bool _onlyAllowTargetWordToBeSelected;
        /// <summary>
        /// The compound word. A sentence pick counts as correct only when its text equals this
        /// exactly, with the ordinal, case-sensitive string == comparison.
        /// </summary>
        private string _targetWord;
        /// <summary>
        /// Wrong picks in the current question's select section.
        /// SelectTheCompoundWordAudioOnStopped uses them to restore their gray after the
        /// instruction highlight.
        /// </summary>
        private readonly List<TextInstance> _grayedWordsInSentence = new List<TextInstance>();
        private CorrectStatus _answerStatus = CorrectStatus.Unselected;
        /// <summary>
        /// One bucket per skill name, kept for the whole activity, so a skill used by several
        /// questions or sections adds up across them.
        /// </summary>
        private readonly Dictionary<string, ActivityPercentageData> _scoreResponses = new Dictionary<string, ActivityPercentageData>();

        private IRectangleSprite _baseWord1Rect;
        private IRectangleSprite _baseWord2Rect;
        private IRectangleSprite _sentenceRect;

        /// <summary>
        /// Built by the factory for each divide section and disposed in WordDivided.
        /// </summary>
        private IWordSplitter _wordSplitter;
        /// <summary>
        /// Created and started in TargetIs. OnMoveOnButton stops it and LetsGo disposes it.
        /// </summary>
        private IActivityTimer _moveOnTimer;

        #endregion

        #region test accessors

        /// <summary>
        /// Read-only views of private state for subclasses; nothing in this class reads them.
        /// </summary>
        protected IButtonSprite test_checkMark
        {
            get { return _checkMark; }
        }

        protected CompoundWorldData test_compoundWorldData
        {
            get { return _compoundWorldData; }
        }

        protected int test_currentQuestionIndex
        {
            get { return _currentQuestionIndex; }
        }

        protected string test_targetWord
        {
            get { return _targetWord; }
        }

        protected IText test_sentenceText
        {
            get { return _sentenceText; }
        }

        protected IGraphic test_cloud
        {
            get { return _cloud; }
        }

        protected IWordSplitter test_divider
        {
            get { return _wordSplitter; }
        }

        protected IGraphic test_wordBox
        {
            get { return _wordBox; }
        }

        protected IButtonSprite test_answerBox1
        {
            get { return _answerBox1; }
        }

        protected IButtonSprite test_answerBox2
        {
            get { return _answerBox2; }
        }

        protected IButtonSprite test_answerBox3
        {
            get { return _answerBox3; }
        }

        protected IButtonSprite test_answerBox4
        {
            get { return _answerBox4; }
        }

        #endregion

        /// <summary>
        /// Stores the three factories and loads the question data at once, so QuestionDatas is
        /// ready before Intro runs; all media is loaded later by the states.
        /// </summary>
        public CompoundWorld(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory, ITickerTapeVisualizerFactory tickerTapeVisualizerFactory, IWordSplitterFactory wordSplitterFactory)
            : base(dependencies)
        {
            _progressDotsFactory = progressDotsFactory;
            _tickerTapeVisualizerFactory = tickerTapeVisualizerFactory;
            _wordSplitterFactory = wordSplitterFactory;
            _compoundWorldData = new CompoundWorldDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
        }

        /// <summary>
        /// Opening state. Interaction 0 loads the shared media and resets the counters, 1 places
        /// the footer widgets and plays the intro over the splash screen, 2 removes the splash, and
        /// 3 starts the first question.
        /// </summary>
        [State(IntroState)]
        public void Intro()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // LoadIntroMedia registers a wait on the progress dots download, so the dots
                    // are ready when interaction 1 initializes them.
                    LoadIntroMedia();
                    _currentQuestionIndex = 0;
                    _currentQuestion = 0;
                    _incorrectCount = 0;
                    _attemptNumber = 0;
                    break;

                case 1:
                    // CenterOnScreenAtY is followed by a fixed Location, so the dots end at (45,
                    // FooterYPosition). They stay hidden until SelectCompoundWord shows them.
                    _progressDots.Initialize();
                    _progressDots.CenterOnScreenAtY(555);
                    _progressDots.Hide();
                    _progressDots.Location = new Point(45, FooterYPosition);

                    _checkMark.Visible = false;
                    // Centres the check mark horizontally and puts its vertical middle on
                    // FooterYPosition. Example: a 60-pixel-tall button gets Y = 570 - 30 = 540.
                    _checkMark.Location = new Point((Block.Width - _checkMark.Width) / 2, FooterYPosition - _checkMark.Height / 2);

                    StateManager.WaitFor(AudioManager.Play(_introAudio, false));
                    break;

                case 2:
                    _splashScreen.Dispose();
                    break;

                case 3:
                    StateManager.GoToState(SelectCompoundWordState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// First section of a question. Interaction 0 resets the per-question state and builds the
        /// sentence, 1 lays it out, 2 to 4 read it with a ticker tape and then play the
        /// instruction, and 5 starts the music and opens input. Picks then arrive through
        /// SentenceTextOnPressed.
        /// </summary>
        [State(SelectCompoundWordState)]
        public void SelectCompoundWord()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _currentQuestion++;
                    _grayedWordsInSentence.Clear();
                    _attemptNumber = 0;
                    _incorrectCount = 0;
                    _onlyAllowTargetWordToBeSelected = false;
                    _currentSkillSection = 1;
                    // NumPossible rises here, when the section starts, for this question's first
                    // skill; how the section ends only decides NumCorrect.
                    SkillsScores.NumPossible++;

                    _progressDots.Show();
                    _selectedWordInSentence = null;
                    _checkMark.Disable();
                    // The previous question's final picture is disposed. It is null on the first
                    // question.
                    _finalPicture?.Dispose();

                    // The background scrolls down through three positions (-515, -813, -1200), one
                    // for each section of a question.
                    _background.Location = new Point(0, -515);
                    // Per-question records are named by the 1-based question number. Example:
                    // index 0 loads "Q1SentenceAudio".
                    _sentenceAudio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "SentenceAudio");

                    // The instruction and the cloud are loaded only on the first question and
                    // reused. Their Started and Stopped handlers are therefore attached once for
                    // the whole activity.
                    if (_currentQuestionIndex == 0)
                    {
                        _selectTheCompoundWordAudio = InitializeAudio("Instruct2");
                        _selectTheCompoundWordAudio.Started += SelectTheCompoundWordAudioOnStarted;
                        _selectTheCompoundWordAudio.Stopped += SelectTheCompoundWordAudioOnStopped;

                        _cloud = InitializeGraphic("Cloud");
                    }

                    // The previous question's sentence text, with its press handler, is disposed
                    // before the new one is built. On the first question it is null.
                    _sentenceText?.Dispose();

                    _cloud.Visible = true;
                    _checkMark.Visible = true;

                    // Attached on every question and removed in SelectCompoundWordCorrect, the
                    // only way out of this section, so one copy is live per question.
                    _checkMark.Pressed += SelectCompoundWordCheckMarkOnPressed;

                    _sentenceText = InitializeText(_compoundWorldData.QuestionDatas[_currentQuestionIndex].TargetSentence, _cloud);
                    _sentenceText.SetHighlightColor(Colors.OrangeRed);
                    _sentenceText.FontSize = SentenceFontSize;
                    _sentenceText.WordWrap = true;
                    _sentenceText.Pressed += SentenceTextOnPressed;
                    _sentenceText.Enable();
                    // Kept hidden through layout at interaction 1 and shown once the ticker tape
                    // visualizer exists at interaction 2.
                    _sentenceText.Visible = false;

                    _targetWord = _compoundWorldData.QuestionDatas[_currentQuestionIndex].TargetWord;
                    _sequence = InitializeAudioSequence(_sentenceAudio);
                    break;

                case 1:
                    // position things.
                    _cloud.Location = new Point((Block.Width - _cloud.Width) / 2, 65);
                    _sentenceText.CenterAndLeftJustifyOnParent(70);
                    _sentenceText.Location = new Point(_sentenceText.X, _sentenceText.Y - 25);
                    break;

                case 2:
                    // The visualizer ties the sequence to the text before either is played. It is
                    // disposed at interaction 4, after the sentence has been read.
                    _tickerTapeVisualizer = _tickerTapeVisualizerFactory.Create(_sequence, _sentenceText);
                    _sentenceText.Visible = true;
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_sequence));
                    break;

                case 4:
                    _tickerTapeVisualizer.Dispose();
                    // Through the handlers attached on the first question, the whole sentence is
                    // highlighted while this instruction plays.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_selectTheCompoundWordAudio));
                    break;

                case 5:
                    // Background music loops from here on. The divider press handlers pause and
                    // resume it, and WordDivided pauses it while the base words are read.
                    AudioManager.PlaySfx(_backgroundMusic, 1.5f, true, false);
                    // Input opens only after both the sentence and the instruction have finished
                    // playing.
                    EnableUserInput();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Stop made after every pick in every section. It arms the check mark and, on the first
        /// question, plays the "click here" prompt. It does not judge the pick; the section's
        /// check-mark handler does that.
        /// </summary>
        [State(ClickCheckmarkState)]
        public void ClickCheckmark()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // this is a bit of a special case, but we only want to play "Click here once/"
                    // if it's their first time in the whole activity. funny thing is that this may
                    // happen at other states besides divide word state.
                    if (_currentQuestionIndex == 0 && !_clickHereInstructionsPlayed)
                    {
                        // New handlers are attached to a new audio object each time this branch
                        // runs, and interaction 1 then sets the flag, so the object is created at
                        // most once per section of the first question.
                        _clickHereAudio = InitializeAudio("Instruct5");
                        _clickHereAudio.Started += (sender, args) => _checkMark.StartFlashing();
                        _clickHereAudio.Stopped += (sender, args) => _checkMark.StopFlashing();
                    }
                    break;

                case 1:
                    if (_currentQuestionIndex == 0 && !_clickHereInstructionsPlayed)
                    {
                        _clickHereInstructionsPlayed = true;
                        StateManager.WaitFor(AudioManager.PlayInstruction(_clickHereAudio));
                    }
                    else
                    {
                        // in order to highlight the audio we need a hold of the audio object.
                        AudioManager.SetLastInstruction(_clickHereAudio);
                    }

                    // now enable user input.
                    EnableUserInput();
                    _checkMark.Enable();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Correct word picked. The state rewards and scores on the select dot, plays praise and
        /// then "&lt;word&gt; is a compound word", removes this section's handlers, and scrolls the
        /// background and cloud before the divide section.
        /// </summary>
        [State(SelectCompoundWordCorrectState)]
        public void SelectCompoundWordCorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();

                    _attemptNumber++;

                    _correctSfx = InitializeAudio("Correct_sfx", AudioType.Track);
                    _greatJobAudio = InitializeAudio("Instruct11");
                    _targetWordAudio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "TargetWordAudio");
                    _isACompoundWordAudio = InitializeAudio("Instruct12");

                    switch (_incorrectCount)
                    {
                        case 0:
                            // Each question uses three progress dots, one for each section. The
                            // select step uses offset 0, divide uses DivideWordQuestionOffset and
                            // meaning uses WhatIsTargetWordQuestionOffset. Example: question index
                            // 2 uses dots 6, 7 and 8.
                            _progressDots.SetStatus(ProgressDotStatus.CorrectFirstAttempt, _currentQuestionIndex * 3);
                            RewardManager.AddBoosterBit(BoosterBitColor.Gold);
                            break;

                        case 1:
                            _progressDots.SetStatus(ProgressDotStatus.CorrectSecondAttempt, _currentQuestionIndex * 3);
                            RewardManager.AddBoosterBit(BoosterBitColor.Silver);
                            break;

                        default:
                            RewardManager.AddBoosterBit(BoosterBitColor.White);
                            break;
                    }

                    // _incorrectCount == 0 means the first check was right, the only case in which
                    // NumCorrect is raised.
                    ScoreQuestion(true, _incorrectCount == 0);

                    StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx, 0.5f, false, false));
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_greatJobAudio, true));
                    break;

                case 2:
                    // The target word and "is a compound word" play back to back as one sequence.
                    _selectCompoundWordCorrectSequence = InitializeAudioSequence(_targetWordAudio, _isACompoundWordAudio);
                    StateManager.WaitFor(AudioManager.Play(_selectCompoundWordCorrectSequence, true));
                    // Handlers are attached for each section and detached on success, so the check
                    // mark calls only the current section's handler.
                    _checkMark.Pressed -= SelectCompoundWordCheckMarkOnPressed;
                    // The sentence stops taking presses once this section is won.
                    _sentenceText.Disable();
                    break;

                case 3:
                    // Two waits are registered in one interaction: the background goes to the
                    // second section position (-813), and the cloud eases up to y=-400.
                    StateManager.WaitFor(_background.MoveTo(new Point(0, -813), 2000f));
                    StateManager.WaitFor(_cloud.MoveTo(new Point(0, -400), 2000f, EaseType.In));
                    break;

                case 4:
                    _sentenceText.UnHighlightAllText();
                    StateManager.WaitFor(Delay(500, true));
                    break;

                case 5:
                    StateManager.GoToState(DivideWordState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Wrong word picked. The state grays and disables the picked instance, logs the miss and
        /// plays a hint. Interaction 2 leaves input open, so the state stays parked until the next
        /// pick goes through ClickCheckmarkState.
        /// </summary>
        [State(SelectCompoundWordIncorrectState)]
        public void SelectCompoundWordIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _attemptNumber++;
                    _incorrectCount++;
                    // SentenceTextOnPressed ignores disabled words, so this instance cannot be
                    // picked again, and the gray marks it as tried.
                    _sentenceText.GrayText(_selectedWordInSentence.Text, _selectedWordInSentence.WholeInstance);
                    _sentenceText.DisableWord(_selectedWordInSentence.Text, _selectedWordInSentence.WholeInstance);
                    _grayedWordsInSentence.Add(_selectedWordInSentence);
                    // Miss audio is loaded on the first miss and reused on later ones.
                    // _chooseThisOneAudio starts the target word blinking when it plays.
                    if (_incorrectCount == 1)
                    {
                        _incorrectSfx = InitializeAudio("Incorrect_sfx", AudioType.Track);
                        _thatsNotACompoundWordAudio = InitializeAudio("Instruct13");
                        _rememberACompoundWordIsAudio = InitializeAudio("Instruct3");
                        _chooseThisOneAudio = InitializeAudio("Instruct14");
                        _chooseThisOneAudio.Started += (sender, args) => FlashWord(_sentenceText, _targetWord);
                    }
                    break;

                case 1:
                    // If the next check is right after exactly one miss, SelectCompoundWordCorrect
                    // overwrites this with CorrectSecondAttempt. After two or more misses the dot
                    // stays Incorrect.
                    _progressDots.SetStatus(ProgressDotStatus.Incorrect, _currentQuestionIndex * 3);
                    // _incorrectCount is at least 1 at this point, so this call only logs a
                    // response and never adds to NumCorrect.
                    ScoreQuestion(false, _incorrectCount == 0);
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, 0.5f, false, false));
                    break;

                case 2:
                    _sentenceText.Enable();
                    EnableUserInput();

                    if (_incorrectCount == 1)
                    {
                        // After the first miss, the general instruction is heard again after the
                        // reminder of what a compound word is.
                        _selectCompoundWordIncorrectSequence = InitializeAudioSequence(_thatsNotACompoundWordAudio, _rememberACompoundWordIsAudio, _selectTheCompoundWordAudio);
                    }
                    else
                    {
                        // From the second miss on, every word except the first instance of the
                        // target word is disabled, so the learner can only pick the right word.
                        _selectCompoundWordIncorrectSequence = InitializeAudioSequence(_thatsNotACompoundWordAudio ,_chooseThisOneAudio);
                        _sentenceText.DisableAllWords();
                        _sentenceText.EnableWord(_targetWord, 1);
                        _onlyAllowTargetWordToBeSelected = true;
                    }

                    // No wait is registered here. Input is already open, so a new pick cuts the
                    // hint off through InterruptAudioSequence in SentenceTextOnPressed.
                    AudioManager.Play(_selectCompoundWordIncorrectSequence, true);

                    // Replay now repeats the current hint: the general instruction after one miss,
                    // "choose this one" after that.
                    AudioManager.SetLastInstruction(_incorrectCount < 2 ? _selectTheCompoundWordAudio : _chooseThisOneAudio);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Second section. The state hides the cloud, shows the word box with a word splitter over
        /// the target word, and attaches the divider and check-mark handlers. Interaction 0 waits
        /// for the splitter download, so Layout at interaction 1 works on loaded media.
        /// </summary>
        [State(DivideWordState)]
        public void DivideWord()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _currentQuestion++;
                    _attemptNumber = 0;
                    // Clears the result left from the select section and disables the check mark
                    // until the divider has been moved.
                    SetAnswerToUnselected();
                    _incorrectCount = 0;
                    _currentSkillSection = 2;
                    SkillsScores.NumPossible++;
                    _cloud.Visible = false;
                    // The cloud is parked just above the screen, so the later context hint can
                    // slide it into view.
                    _cloud.Location = new Point(_cloud.X, -_cloud.Height);

                    // The word box and laser sounds are loaded once, on the first question.
                    // Clearing the flag lets the "click here" prompt play again in this section.
                    if (_currentQuestionIndex == 0)
                    {
                        _clickHereInstructionsPlayed = false;
                        _splitTheWordAudio = InitializeAudio("Instruct4");
                        _dragTheBarAudio = InitializeAudio("Instruct4x");
                        _wordBox = InitializeGraphic("WordBox");

                        _laserCorrectSfx = InitializeAudio("Laser_Correct_sfx", AudioType.Track);
                        _laserIncorrectSfx = InitializeAudio("Laser_Incorrect_sfx", AudioType.Track);
                        _laserHumSfx = InitializeAudio("Laser_Hum_sfx", AudioType.Track);
                    }

                    // Attached on every question and removed in WordDivided, which both the
                    // correct route and the two-miss route reach.
                    _checkMark.Pressed += DivideWordCheckMarkOnPressed;
                    _checkMark.Disable();
                    _checkMark.Visible = true;
                    // The previous question's target word text is disposed. The new one stays
                    // hidden here and is shown in the meaning section.
                    _targetWordText?.Dispose();
                    _targetWordText = InitializeText(_compoundWorldData.QuestionDatas[_currentQuestionIndex].TargetWord, _wordBox);
                    _targetWordText.CenterOnParent();
                    _targetWordText.Location = new Point(_targetWordText.X, _targetWordText.Y - 10);
                    _targetWordText.FontSize = 60.0;
                    _targetWordText.Visible = false;

                    _wordBox.Visible = true;
                    // The word box is centred horizontally at y=100 and stays there through the
                    // meaning section, whose answer panel is positioned from it.
                    _wordBox.Location = new Point((Block.Width - _wordBox.Width) / 2, 100);

                    _wordSplitterLaserAnim = InitializeAnimation("WordDividerLaser");

                    // The splitter is built inside the word box for this question's target word.
                    _wordSplitter = _wordSplitterFactory.Create(_compoundWorldData.QuestionDatas[_currentQuestionIndex].TargetWord, Point.Origin, MediaSet, "WordDivider", "WordDividerHi", _wordBox, 25, 60);
                    StateManager.WaitFor(_wordSplitter.Download());
                    break;

                case 1:
                    // Set before Layout, so the splitter places the word 13 pixels higher.
                    _wordSplitter.WordLocationAdjustment = new Point(0, -13);
                    _wordSplitter.Layout();
                    // The separator flashes while the "drag the bar" instruction plays.
                    _dragTheBarAudio.Started += (sender, args) => _wordSplitter.StartFlashingSeparator();
                    _dragTheBarAudio.Stopped += (sender, args) => _wordSplitter.StopFlashingSeparator();

                    // Pressing the divider starts the laser hum. Releasing it records the split
                    // and goes through ClickCheckmarkState.
                    _wordSplitter.SeparatorPressBegan += WordSplitterOnSeparatorPressBegan;
                    _wordSplitter.SeparatorPressEnded += WordSplitterOnSeparatorPressEnded;

                    // Input opens before the two instructions, so the learner can drag while they
                    // play.
                    EnableUserInput();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_splitTheWordAudio));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_dragTheBarAudio));
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Correct split. The state rewards and scores on the divide dot as the other correct
        /// states do, plays the laser animation over the separator, then praise, then moves to
        /// WordDivided.
        /// </summary>
        [State(DividerMovedCorrectState)]
        public void DividerMovedCorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _attemptNumber++;
                    // Centres the laser on the separator. Example: a separator at (200, 50) sized
                    // 20 by 80 with a 100 by 100 animation gives (200 + (10 - 50), 50 + (40 - 50))
                    // = (160, 40).
                    var laserLocation = new Point(_wordSplitter.SeparatorLocation.X + (_wordSplitter.SeparatorWidth / 2 - _wordSplitterLaserAnim.Width / 2), _wordSplitter.SeparatorLocation.Y + (_wordSplitter.SeparatorHeight / 2 - _wordSplitterLaserAnim.Height / 2));
                    _wordSplitterLaserAnim.Location = laserLocation;

                    _greatJobAudio = InitializeAudio("Instruct11");
                    switch (_incorrectCount)
                    {
                        case 0:
                            _progressDots.SetStatus(ProgressDotStatus.CorrectFirstAttempt, _currentQuestionIndex * 3 + DivideWordQuestionOffset);
                            RewardManager.AddBoosterBit(BoosterBitColor.Gold);
                            break;

                        case 1:
                            _progressDots.SetStatus(ProgressDotStatus.CorrectSecondAttempt, _currentQuestionIndex * 3 + DivideWordQuestionOffset);
                            RewardManager.AddBoosterBit(BoosterBitColor.Silver);
                            break;

                        default:
                            RewardManager.AddBoosterBit(BoosterBitColor.White);
                            break;
                    }

                    ScoreQuestion(true, _incorrectCount == 0);

                    StateManager.WaitFor(AudioManager.PlaySfx(_laserCorrectSfx, 0.5f, false, false));
                    // The separator is hidden while the laser plays and shown again at interaction
                    // 1.
                    _wordSplitter.HideSeparator();
                    StateManager.WaitFor(_wordSplitterLaserAnim.Play(true));
                    break;

                case 1:
                    _wordSplitterLaserAnim.Visible = false;
                    _wordSplitter.ShowSeparator();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_greatJobAudio));
                    break;

                case 2:
                    _wordSplitterLaserAnim.Dispose();
                    break;

                case 3:
                    StateManager.GoToState(WordDividedState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Wrong split. After the first miss the state parks at interaction 3 with input open, so
        /// the learner can drag again. After the second miss it does not ask again and goes to
        /// WordDivided.
        /// </summary>
        [State(DividerMovedIncorrectState)]
        public void DividerMovedIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _attemptNumber++;
                    _incorrectCount++;
                    _notQuiteAudio = InitializeAudio("Instruct16");
                    _tryAgainAudio = InitializeAudio("Instruct15");
                    break;

                case 1:
                    // The incorrect status and the response are recorded only on the first miss. A
                    // second miss skips scoring and moves straight on at case 3.
                    if (_incorrectCount == 1)
                    {
                        _progressDots.SetStatus(ProgressDotStatus.Incorrect, _currentQuestionIndex * 3 + DivideWordQuestionOffset);
                        ScoreQuestion(false, _incorrectCount == 0);
                    }

                    StateManager.WaitFor(AudioManager.PlaySfx(_laserIncorrectSfx, 0.5f, false, false));
                    break;

                case 2:
                    if (_incorrectCount == 1)
                    {
                        // Only the first miss reopens input. On the second miss input stays off,
                        // and interaction 3 moves on.
                        EnableUserInput();
                        _divideWordIncorrectSequence = InitializeAudioSequence(_notQuiteAudio, _tryAgainAudio);
                    }
                    else
                    {
                        _divideWordIncorrectSequence = InitializeAudioSequence(_notQuiteAudio);
                    }

                    StateManager.WaitFor(AudioManager.Play(_divideWordIncorrectSequence, true));

                    // Replay is pointed at the drag instruction, not at the miss audio just
                    // played.
                    AudioManager.SetLastInstruction(_dragTheBarAudio);
                    break;

                case 3:
                    // After two misses the learner is not asked again. A white booster bit is
                    // given and the activity moves on to show the split words.
                    if (_incorrectCount > 1)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.White);
                        StateManager.GoToState(WordDividedState);
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Replaces the splitter with the two base words, laid out in the halves of the word box,
        /// reads each one with highlighting, then scrolls to the third section.
        /// </summary>
        [State(WordDividedState)]
        public void WordDivided()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();

                    // Disposed here for both routes in, the correct split and two misses.
                    _wordSplitter.Dispose();
                    _baseWord1Rect?.Dispose();
                    _baseWord2Rect?.Dispose();
                    // The word box is split into left and right halves with a 42-pixel inset from
                    // each outer edge. The first word is left-aligned and the second
                    // right-aligned.
                    _baseWord1Rect = InitializeRectangleSprite(new Rect(42, 0, _wordBox.Width / 2, _wordBox.Height), _wordBox);
                    _baseWord2Rect = InitializeRectangleSprite(new Rect(_wordBox.Width / 2, 0, _wordBox.Width / 2 - 42, _wordBox.Height), _wordBox);
                    _targetBaseWord1 = InitializeText(_compoundWorldData.QuestionDatas[_currentQuestionIndex].TargetBaseWord1, _baseWord1Rect);
                    _targetBaseWord1.FontSize = 60;
                    _targetBaseWord1.SetHighlightColor(Colors.OrangeRed);
                    CenterTextVertically(_targetBaseWord1);
                    // Base word 1 is placed 10 pixels from its rectangle's left edge and 10 pixels
                    // above the vertical centre.
                    _targetBaseWord1.Location = new Point(10, _targetBaseWord1.Y - 10);
                    _targetBaseWord2 = InitializeText(_compoundWorldData.QuestionDatas[_currentQuestionIndex].TargetBaseWord2, _baseWord2Rect);
                    _targetBaseWord2.FontSize = 60;
                    _targetBaseWord2.SetHighlightColor(Colors.OrangeRed);
                    CenterTextVertically(_targetBaseWord2);
                    // Base word 2 is right-aligned 10 pixels inside its rectangle using
                    // NaturalWidth. Example: a 258-pixel rectangle and a 120-pixel word give X =
                    // 258 - 10 - 120 = 128.
                    _targetBaseWord2.Location = new Point(_baseWord2Rect.Width - 10 - _targetBaseWord2.NaturalWidth, _targetBaseWord2.Y - 10);

                    // The divide handler is detached here rather than in DividerMovedCorrect,
                    // because the state after two misses also ends up here.
                    _checkMark.Pressed -= DivideWordCheckMarkOnPressed;

                    _theseAreTheTwoWordsAudio = InitializeAudio("Instruct6");
                    break;

                case 1:
                    // The two read-word clips are loaded while "these are the two words" plays.
                    // Their handlers highlight each base word for the length of its clip.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_theseAreTheTwoWordsAudio));
                    _readThisWordAudio = InitializeAudio("Instruct7");
                    _nowReadThisWordAudio = InitializeAudio("Instruct8");

                    _readThisWordAudio.Started += (sender, args) => _targetBaseWord1.HighlightAllText();
                    _readThisWordAudio.Stopped += (sender, args) => _targetBaseWord1.UnHighlightAllText();

                    _nowReadThisWordAudio.Started += (sender, args) => _targetBaseWord2.HighlightAllText();
                    _nowReadThisWordAudio.Stopped += (sender, args) => _targetBaseWord2.UnHighlightAllText();
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_readThisWordAudio));
                    // Effects are paused while the base words are read and resumed after the
                    // second word's delay.
                    AudioManager.PauseAllSfx();
                    break;

                case 3:
                    StateManager.WaitFor(Delay(ReadThisWordDelay, true));
                    break;

                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_nowReadThisWordAudio));
                    break;

                case 5:
                    StateManager.WaitFor(Delay(ReadThisWordDelay, true));
                    AudioManager.ResumeAllSfx();
                    break;

                case 6:
                    // The background moves to the third section position (-1200) over three
                    // seconds.
                    StateManager.WaitFor(_background.MoveTo(new Point(0, -1200), 3000f));
                    break;

                case 7:
                    StateManager.GoToState(WhatDoesTheWordMeanState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Third section. The state builds four answer boxes on a fresh panel, shuffles which box
        /// shows the correct meaning, slides the panel up under the word box, asks the question and
        /// reads the answers from top to bottom. Picks arrive through AnswerBoxOnPressed.
        /// </summary>
        [State(WhatDoesTheWordMeanState)]
        public void WhatDoesTheWordMean()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _currentQuestion++;
                    _attemptNumber = 0;

                    if (_currentQuestionIndex == 0)
                    {
                        _clickHereInstructionsPlayed = false;
                    }

                    _incorrectCount = 0;
                    _currentSkillSection = 3;
                    SkillsScores.NumPossible++;

                    // The whole target word is shown again in place of the two base words.
                    _targetWordText.Visible = true;
                    _targetBaseWord1.Visible = false;
                    _targetBaseWord2.Visible = false;
                    _checkMark.Disable();
                    _whatIsTargetWordAudio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "WhatIsTargetWordAudio");

                    _checkMark.Pressed += WhatDoesTheWordMeanCheckMarkOnPressed;

                    // The panel and its boxes are new for each question, and TargetIs disposes the
                    // panel.
                    _answerPanel = InitializeGraphic("AnswerPanel");
                    _answerBox1 = InitializeButtonSprite("AnswerBox", "AnswerBoxHi", "AnswerBoxHi", _answerPanel);
                    _answerBox2 = InitializeButtonSprite("AnswerBox", "AnswerBoxHi", "AnswerBoxHi", _answerPanel);
                    _answerBox3 = InitializeButtonSprite("AnswerBox", "AnswerBoxHi", "AnswerBoxHi", _answerPanel);
                    _answerBox4 = InitializeButtonSprite("AnswerBox", "AnswerBoxHi", "AnswerBoxHi", _answerPanel);

                    _answerBox1.GraySprite = InitializeGraphic("AnswerBoxDim");
                    _answerBox2.GraySprite = InitializeGraphic("AnswerBoxDim");
                    _answerBox3.GraySprite = InitializeGraphic("AnswerBoxDim");
                    _answerBox4.GraySprite = InitializeGraphic("AnswerBoxDim");

                    _answerBox1.Pressed += AnswerBoxOnPressed;
                    _answerBox2.Pressed += AnswerBoxOnPressed;
                    _answerBox3.Pressed += AnswerBoxOnPressed;
                    _answerBox4.Pressed += AnswerBoxOnPressed;
                    _answerBox1.Enable();
                    _answerBox2.Enable();
                    _answerBox3.Enable();
                    _answerBox4.Enable();

                    // Vars.Add throws on a duplicate key. The answer boxes are created fresh in
                    // case 0, so each box gets these keys only once.
                    _answerBox1.Vars.Add("isCorrect", false);
                    _answerBox2.Vars.Add("isCorrect", false);
                    _answerBox3.Vars.Add("isCorrect", false);
                    _answerBox4.Vars.Add("isCorrect", false);

                    // The grass is loaded once and reused; TargetIs only hides it.
                    if (_backgroundGrass == null)
                    {
                        _backgroundGrass = InitializeGraphic("BackgroundGrass");
                    }
                    break;

                case 1:
                    // The bottom of the grass sits at y=600. The answer panel is drawn under the
                    // grass and the check mark above it.
                    _backgroundGrass.Location = new Point(0, 600 - _backgroundGrass.Height);
                    _backgroundGrass.ZIndex = _answerPanel.ZIndex + 1;
                    _backgroundGrass.Visible = true;
                    _checkMark.ZIndex = _backgroundGrass.ZIndex + 1;

                    // The shuffle uses the activity's RandomFactory, so answer placement follows
                    // that random source.
                    _answerOrder.Shuffle(RandomFactory);
                    // Position 0 in the shuffled order holds the correct answer, so its index plus
                    // one gives the 1-based box that shows it. Example: order {2,0,3,1} puts the
                    // correct answer in box 2.
                    _correctAnswerNum = _answerOrder.IndexOf(0) + 1;

                    // The panel starts at y=600, centred under the word box, and slides up at
                    // interaction 2.
                    _answerPanel.Location = new Point(_wordBox.X + _wordBox.Width / 2 - _answerPanel.Width / 2, 600);
                    // The four boxes are stacked 65 pixels apart inside the panel.
                    _answerBox1.Location = new Point(20, 30);
                    _answerBox2.Location = new Point(20, 95);
                    _answerBox3.Location = new Point(20, 160);
                    _answerBox4.Location = new Point(20, 225);

                    _answerBox1.GraySprite.Location = Point.Origin;
                    _answerBox2.GraySprite.Location = Point.Origin;
                    _answerBox3.GraySprite.Location = Point.Origin;
                    _answerBox4.GraySprite.Location = Point.Origin;

                    _answerBox1.GraySprite.Visible = false;
                    _answerBox2.GraySprite.Visible = false;
                    _answerBox3.GraySprite.Visible = false;
                    _answerBox4.GraySprite.Visible = false;

                    // Index 0 holds the correct meaning and indexes 1 to 3 the distractors.
                    // _answerOrder maps each box to one of these slots.
                    var textAnswers = new List<string>
                                      {
                                          _compoundWorldData.QuestionDatas[_currentQuestionIndex].CorrectAnswer,
                                          _compoundWorldData.QuestionDatas[_currentQuestionIndex].Distractors[0],
                                          _compoundWorldData.QuestionDatas[_currentQuestionIndex].Distractors[1],
                                          _compoundWorldData.QuestionDatas[_currentQuestionIndex].Distractors[2],
                                      };

                    // Each box shows textAnswers[_answerOrder[i]]. The answer audio at case 5 uses
                    // the same mapping, so sound and text always match a box.
                    _answerText1 = InitializeText(textAnswers[_answerOrder[0]], _answerBox1);
                    _answerText2 = InitializeText(textAnswers[_answerOrder[1]], _answerBox2);
                    _answerText3 = InitializeText(textAnswers[_answerOrder[2]], _answerBox3);
                    _answerText4 = InitializeText(textAnswers[_answerOrder[3]], _answerBox4);

                    _answerText1.SetHighlightColor(Colors.OrangeRed);
                    _answerText2.SetHighlightColor(Colors.OrangeRed);
                    _answerText3.SetHighlightColor(Colors.OrangeRed);
                    _answerText4.SetHighlightColor(Colors.OrangeRed);

                    // Box numbers 1 to 4 are stored on the boxes, so AnswerBoxOnPressed can tell
                    // which one was pressed.
                    _answerBox1.Vars.Add("index", 1);
                    _answerBox2.Vars.Add("index", 2);
                    _answerBox3.Vars.Add("index", 3);
                    _answerBox4.Vars.Add("index", 4);

                    _answerText1.Location = _answerText2.Location = _answerText3.Location = _answerText4.Location = Point.Origin;

                    _answerText1.CenterOnParent();
                    _answerText2.CenterOnParent();
                    _answerText3.CenterOnParent();
                    _answerText4.CenterOnParent();

                    // If any answer wraps, all four use the smaller font so they stay the same
                    // size.
                    if (_answerText1.IsWrapped || _answerText2.IsWrapped || _answerText3.IsWrapped || _answerText4.IsWrapped)
                    {
                        _answerText1.FontSize = _answerText2.FontSize = _answerText3.FontSize = _answerText4.FontSize = 22;
                    }

                    // Only the correct box is set to true; the other three keep the false set in
                    // interaction 0.
                    switch (_correctAnswerNum)
                    {
                        case 1:
                            _answerBox1.Vars["isCorrect"] = true;
                            break;

                        case 2:
                            _answerBox2.Vars["isCorrect"] = true;
                            break;

                        case 3:
                            _answerBox3.Vars["isCorrect"] = true;
                            break;

                        case 4:
                            _answerBox4.Vars["isCorrect"] = true;
                            break;
                    }
                    break;

                case 2:
                    // The panel slides up until its top is 15 pixels above the word box's bottom
                    // edge.
                    StateManager.WaitFor(_answerPanel.MoveTo(new Point(_wordBox.X + _wordBox.Width / 2 - _answerPanel.Width / 2, _wordBox.Y + _wordBox.Height - 15), 2000f));
                    break;

                case 3:
                    EnableUserInput();
                    StateManager.WaitFor(Delay(500, true));
                    break;

                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_whatIsTargetWordAudio, true));
                    break;

                case 5:
                    // The order here must match textAnswers (correct answer first, then
                    // distractors 1 to 3), because both lists are indexed through _answerOrder.
                    var audioAnswerRecords = new List<string>
                                             {
                                                 "Q" + (_currentQuestionIndex + 1) + "CorrectAnswerAudio",
                                                 "Q" + (_currentQuestionIndex + 1) + "Distractor1AnswerAudio",
                                                 "Q" + (_currentQuestionIndex + 1) + "Distractor2AnswerAudio",
                                                 "Q" + (_currentQuestionIndex + 1) + "Distractor3AnswerAudio"
                                             };

                    _answer1Audio = InitializeAudio(audioAnswerRecords[_answerOrder[0]]);
                    _answer2Audio = InitializeAudio(audioAnswerRecords[_answerOrder[1]]);
                    _answer3Audio = InitializeAudio(audioAnswerRecords[_answerOrder[2]]);
                    _answer4Audio = InitializeAudio(audioAnswerRecords[_answerOrder[3]]);

                    // Each box's text is highlighted while its answer is read.
                    _answer1Audio.Started += (sender, args) => _answerText1.HighlightAllText();
                    _answer1Audio.Stopped += (sender, args) => _answerText1.UnHighlightAllText();

                    _answer2Audio.Started += (sender, args) => _answerText2.HighlightAllText();
                    _answer2Audio.Stopped += (sender, args) => _answerText2.UnHighlightAllText();

                    _answer3Audio.Started += (sender, args) => _answerText3.HighlightAllText();
                    _answer3Audio.Stopped += (sender, args) => _answerText3.UnHighlightAllText();

                    _answer4Audio.Started += (sender, args) => _answerText4.HighlightAllText();
                    _answer4Audio.Stopped += (sender, args) => _answerText4.UnHighlightAllText();
                    break;

                case 6:
                    // Input is already open from interaction 3, so the learner can pick an answer
                    // while the answers are still being read.
                    StateManager.WaitFor(AudioManager.Play(_answer1Audio, true));
                    break;

                case 7:
                    StateManager.WaitFor(AudioManager.Play(_answer2Audio, true));
                    break;

                case 8:
                    StateManager.WaitFor(AudioManager.Play(_answer3Audio, true));
                    break;

                case 9:
                    StateManager.WaitFor(AudioManager.Play(_answer4Audio, true));
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Correct meaning. The state rewards and scores on the meaning dot, plays praise and then
        /// "&lt;word&gt; is &lt;meaning&gt;", slides the answer panel off the bottom of the screen,
        /// then goes to TargetIs.
        /// </summary>
        [State(WhatDoesTheWordMeanCorrectState)]
        public void WhatDoesTheWordMeanCorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _attemptNumber++;
                    // The check-mark handler is detached before moving on, so a stray press cannot
                    // score this section again.
                    _checkMark.Pressed -= WhatDoesTheWordMeanCheckMarkOnPressed;

                    _greatJobAudio = InitializeAudio("Instruct11");
                    switch (_incorrectCount)
                    {
                        case 0:
                            _progressDots.SetStatus(ProgressDotStatus.CorrectFirstAttempt, _currentQuestionIndex * 3 + WhatIsTargetWordQuestionOffset);
                            RewardManager.AddBoosterBit(BoosterBitColor.Gold);
                            break;

                        case 1:
                            _progressDots.SetStatus(ProgressDotStatus.CorrectSecondAttempt, _currentQuestionIndex * 3 + WhatIsTargetWordQuestionOffset);
                            RewardManager.AddBoosterBit(BoosterBitColor.Silver);
                            break;

                        default:
                            RewardManager.AddBoosterBit(BoosterBitColor.White);
                            break;
                    }

                    ScoreQuestion(true, _incorrectCount == 0);

                    StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx, 0.5f, false, false));
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_greatJobAudio, true));
                    // The question's correct-answer record is reused here as the spoken meaning.
                    _targetWordIsAudio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "TargetWordIsAudio");
                    _correctSentenceAudio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "CorrectAnswerAudio");
                    break;

                case 2:
                    _targetWordIsSequence = InitializeAudioSequence(_targetWordIsAudio, _correctSentenceAudio);
                    StateManager.WaitFor(AudioManager.Play(_targetWordIsSequence, true));
                    break;

                case 3:
                    StateManager.WaitFor(_answerPanel.MoveTo(new Point(_answerPanel.X, Block.Height), 2000f));
                    break;

                case 4:
                    StateManager.WaitFor(Delay(500, true));
                    break;

                case 5:
                    StateManager.GoToState(TargetIsState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Wrong meaning. The picked box is grayed and disabled, the miss is scored, and the hint
        /// depends on the miss count: the first miss shows and reads the base words, the second
        /// slides the cloud in and replays the sentence, and later misses light the correct box.
        /// Interactions that do nothing for the current count pass straight on.
        /// </summary>
        [State(WhatDoesTheWordMeanIncorrectState)]
        public void WhatDoesTheWordMeanIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _attemptNumber++;
                    _incorrectCount++;

                    // Only the picked box is grayed, so the boxes the learner has not yet tried
                    // stay open.
                    switch (_selectedAnswerNum)
                    {
                        case 1:
                            _answerText1.UnHighlightAllText();
                            _answerBox1.Unhighlight();
                            _answerBox1.Disable();
                            _answerBox1.Gray();
                            break;

                        case 2:
                            _answerText2.UnHighlightAllText();
                            _answerBox2.Unhighlight();
                            _answerBox2.Disable();
                            _answerBox2.Gray();
                            break;

                        case 3:
                            _answerText3.UnHighlightAllText();
                            _answerBox3.Unhighlight();
                            _answerBox3.Disable();
                            _answerBox3.Gray();
                            break;

                        case 4:
                            _answerText4.UnHighlightAllText();
                            _answerBox4.Unhighlight();
                            _answerBox4.Disable();
                            _answerBox4.Gray();
                            break;
                    }

                    // Hint audio is loaded once, on the first miss of this section, and reused on
                    // later misses.
                    if (_incorrectCount == 1)
                    {
                        _notQuiteAudio = InitializeAudio("Instruct16");
                        _tryAgainAudio = InitializeAudio("Instruct15");
                        _chooseThisOneAudio = InitializeAudio("Instruct14");
                        _chooseThisOneAudio.Started += OnChooseThisOneAudioOnStarted;
                        _chooseThisOneAudio.Stopped += OnChooseThisOneAudioOnStopped;
                        _listenToEachPartAudio = InitializeAudio("Instruct9");
                        _tryUsingContextAudio = InitializeAudio("Instruct10");
                        _targetBaseWord1Audio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "TargetBaseWord1Audio");
                        _targetBaseWord2Audio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "TargetBaseWord2Audio");
                    }
                    break;

                case 1:
                    // Every miss marks the meaning dot Incorrect and logs a response; in the
                    // divide section only the first miss does this.
                    _progressDots.SetStatus(ProgressDotStatus.Incorrect, _currentQuestionIndex * 3 + WhatIsTargetWordQuestionOffset);
                    ScoreQuestion(false, _incorrectCount == 0);
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, 0.5f, false, false));
                    break;

                case 2:
                    if (_incorrectCount == 1)
                    {
                        _whatIsTargetWordIncorrectSequence = InitializeAudioSequence(_notQuiteAudio, _listenToEachPartAudio);
                        _targetWordText.Visible = false;
                        _targetBaseWord1.Visible = true;
                        _targetBaseWord2.Visible = true;

                        _targetBaseWord1Audio.Started += (sender, args) => _targetBaseWord1.HighlightAllText();
                        _targetBaseWord1Audio.Stopped += (sender, args) => _targetBaseWord1.UnHighlightAllText();

                        _targetBaseWord2Audio.Started += (sender, args) => _targetBaseWord2.HighlightAllText();
                        _targetBaseWord2Audio.Stopped += (sender, args) => _targetBaseWord2.UnHighlightAllText();

                        StateManager.WaitFor(AudioManager.PlayInstruction(_whatIsTargetWordIncorrectSequence, true));
                    }
                    else if (_incorrectCount == 2)
                    {
                        _whatIsTargetWordIncorrectSequence = InitializeAudioSequence(_notQuiteAudio, _tryUsingContextAudio);

                        StateManager.WaitFor(AudioManager.PlayInstruction(_whatIsTargetWordIncorrectSequence, true));

                        // The cloud is raised above the answer boxes so the sentence, shown as a
                        // context hint, stays visible over the panel.
                        _cloud.ZIndex = _answerBox4.ZIndex + 1;

                        StateManager.WaitFor(_cloud.MoveTo(new Point((Block.Width - _cloud.Width) / 2, 0), 2000f, EaseType.InOut));
                        _cloud.Visible = true;
                    }
                    break;

                case 3:
                    EnableUserInput();

                    if (_incorrectCount == 1)
                    {
                        // Sound effects, including the looping music, are paused while the base
                        // words are read, and ResumeAllSfx runs at interaction 8.
                        StateManager.WaitFor(AudioManager.Play(_targetBaseWord1Audio, true));
                        AudioManager.PauseAllSfx();
                    }
                    else if (_incorrectCount == 2)
                    {
                        // The sentence audio loaded in this question's SelectCompoundWord is
                        // replayed as the context hint.
                        StateManager.WaitFor(AudioManager.Play(_sentenceAudio, true));
                    }
                    break;

                case 4:
                    if (_incorrectCount == 1)
                    {
                        StateManager.WaitFor(Delay(ReadThisWordDelay, true));
                    }
                    break;

                case 5:
                    if (_incorrectCount == 1)
                    {
                        StateManager.WaitFor(AudioManager.Play(_targetBaseWord2Audio, true));
                    }
                    else if (_incorrectCount == 2)
                    {
                        // After the sentence replay the cloud slides back above the screen.
                        StateManager.WaitFor(_cloud.MoveTo(new Point(_cloud.X, -_cloud.Height), 1000f, EaseType.Out));
                    }
                    break;

                case 6:
                    if (_incorrectCount == 1)
                    {
                        StateManager.WaitFor(Delay(ReadThisWordDelay, true));
                    }
                    break;

                case 7:
                    if (_incorrectCount == 1)
                    {
                        _targetBaseWord1.Visible = false;
                        _targetBaseWord2.Visible = false;
                        _targetWordText.Visible = true;
                    }

                    // The first two misses replay the question. From the third miss on, the
                    // correct answer is highlighted and the learner must pick it.
                    if (_incorrectCount < 3)
                    {
                        StateManager.WaitFor(AudioManager.Play(_tryAgainAudio, true));
                        AudioManager.SetLastInstruction(_whatIsTargetWordAudio);
                    }
                    else
                    {
                        // HighlightSelectedAnswer points at the correct box but does not set
                        // _answerStatus; the learner still has to press that box and the check
                        // mark.
                        StateManager.WaitFor(AudioManager.PlayInstruction(_chooseThisOneAudio, true));
                        HighlightSelectedAnswer(_correctAnswerNum);
                    }
                    break;

                case 8:
                    AudioManager.ResumeAllSfx();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// End of a question. The state clears the section widgets, shows the question's final
        /// picture with the sentence beneath it, and starts a 15-second move-on timer. The move-on
        /// button and the timer both lead to OnMoveOnButton.
        /// </summary>
        [State(TargetIsState)]
        public void TargetIs()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _incorrectCount = 0;
                    // The answer panel and rectangles are recreated for each question, so they are
                    // disposed here.
                    _answerPanel.Dispose();
                    _baseWord1Rect.Dispose();
                    _baseWord2Rect.Dispose();
                    _wordBox.Visible = false;
                    _cloud.Visible = false;
                    _backgroundGrass.Visible = false;
                    _checkMark.Visible = false;
                    _progressDots.Hide();

                    _finalPicture = InitializeGraphic("Q" + (_currentQuestionIndex + 1) + "FinalGraphic");
                    _readTheSentenceThenMoveOnAudio = InitializeAudio("Instruct25");
                    // A 200-pixel band starting at y=400 on the final picture holds the sentence.
                    _sentenceRect = InitializeRectangleSprite(new Rect(0, 400, Block.Width, 200), _finalPicture);
                    // The sentence moves onto the final picture, so it remains shown under it for
                    // the reread step.
                    _sentenceText.ChangeParentTo(_sentenceRect, false);
                    _sentenceText.Visible = true;
                    _sentenceText.Width = _sentenceRect.Width;
                    _sentenceText.Height = _sentenceRect.Height;
                    _sentenceText.CenterAndLeftJustifyOnParent(30);
                    _sentenceText.Location = new Point(_sentenceText.X, _sentenceText.Y - 25);
                    break;

                case 1:
                    _sentenceText.UnHighlightAllText();
                    _finalPicture.Location = Point.Origin;
                    break;

                case 2:
                    EnableUserInput();
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false, false);
                    // Instruct25 also highlights the move-on button through
                    // AudioManager_AudioStarted for as long as it plays.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_readTheSentenceThenMoveOnAudio));
                    // After 15 seconds the activity moves on by itself, as if the learner pressed
                    // the move-on button.
                    _moveOnTimer = InitializeActivityTimer(15000, (sender, args) => OnMoveOnButton());
                    _moveOnTimer.Start();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// After the last question. The state loads the closing video and the let's-go prompt,
        /// plays the video while submitting scores, then opens input while the prompt plays with
        /// the button flashing.
        /// </summary>
        [State(RunOffState)]
        public void RunOff()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    NavBar.DisableButton(NavBarButton.LetsGo, true);
                    NavBar.LegacyShow(false, false);
                    _letsGoAudio = InitializeAudio("LetsGo");
                    _letsGoAudio.Started += (sender, args) => NavBar.StartFlashing(NavBarButton.LetsGo);
                    _letsGoAudio.Stopped += (sender, args) => NavBar.StopFlashing(NavBarButton.LetsGo);

                    _runOffVideo = InitializeVideo("RunOff");

                    break;

                case 1:
                    // Any audio still playing is cut off before the video starts.
                    AudioManager.InterruptAllAudio();
                    _runOffVideo.Location = Point.Origin;
                    StateManager.WaitFor(_runOffVideo.Play());

                    // Scores are submitted once, while the closing video plays.
                    ScoreData();
                    break;

                case 2:
                    EnableUserInput();
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false, false);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsGoAudio));
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #region support

        /// <summary>
        /// Loads media shared by every question and creates the progress dots and the check mark.
        /// Intro calls it in interaction 0, and the dots download wait it registers holds Intro
        /// there until they are ready.
        /// </summary>
        private void LoadIntroMedia()
        {
            _introAudio = InitializeAudio("Intro");

            // Random.Next's upper bound is exclusive, so this picks track 1, 2 or 3.
            var bkgIndex = RandomFactory.Next(1, 4);

            _backgroundMusic = InitializeAudio("CW_GBMusic" + bkgIndex + "_sfx", AudioType.Track);
            _correctSfx = InitializeAudio("Correct_sfx", AudioType.Track);
            _incorrectSfx = InitializeAudio("Incorrect_sfx", AudioType.Track);

            _background = InitializeGraphic("Background");
            _background.Location = Point.Origin;
            _splashScreen = InitializeGraphic("SplashScreen");
            _splashScreen.Location = Point.Origin;

            // Three scorable sections for each question. This must agree with the index * 3 +
            // offset math used for the dots.
            _numScorableQuestions = _compoundWorldData.QuestionDatas.Count * 3;
            _progressDots = _progressDotsFactory.Create(_numScorableQuestions, 5);
            StateManager.WaitFor(_progressDots.Download());

            // The check mark is created once here and reused by every section.
            _checkMark = InitializeButtonSprite("Check_button", "Check_button_hi", "Check_button_down");
        }

        /// <summary>
        /// Disables the check mark and clears the pick result; only DivideWord calls it, at the
        /// start of its section.
        /// </summary>
        private void SetAnswerToUnselected()
        {
            _checkMark.Disable();
            _answerStatus = CorrectStatus.Unselected;
        }

        /// <summary>
        /// Clears all four boxes and then highlights the given 1-based box; any other number leaves
        /// all four plain. It serves both the learner's pick and the hint that points at the
        /// correct answer.
        /// </summary>
        private void HighlightSelectedAnswer(int selectedAnswer)
        {
            _answerText1.UnHighlightAllText();
            _answerBox1.Unhighlight();

            _answerText2.UnHighlightAllText();
            _answerBox2.Unhighlight();

            _answerText3.UnHighlightAllText();
            _answerBox3.Unhighlight();

            _answerText4.UnHighlightAllText();
            _answerBox4.Unhighlight();

            switch (selectedAnswer)
            {
                case 1:
                    _answerText1.HighlightAllText();
                    _answerBox1.Highlight();
                    break;

                case 2:
                    _answerText2.HighlightAllText();
                    _answerBox2.Highlight();
                    break;

                case 3:
                    _answerText3.HighlightAllText();
                    _answerBox3.Highlight();
                    break;

                case 4:
                    _answerText4.HighlightAllText();
                    _answerBox4.Highlight();
                    break;
            }
        }

        /// <summary>
        /// Stretches the text to its parent's height and centres its content vertically;
        /// WordDivided then moves it 10 pixels up.
        /// </summary>
        private void CenterTextVertically(IText text)
        {
            // Text with no parent is left where it is.
            if (text.ParentSprite != null)
            {
                text.Location = Point.Origin;
                text.Height = text.ParentSprite.Height;
                text.VerticalContentAlignment = VerticalContentAlignment.Center;
            }
        }

        #endregion

        #region events

        /// <summary>
        /// Judges the select section from the result of the last sentence pick. The check mark is
        /// disabled until the next pick enables it again.
        /// </summary>
        private void SelectCompoundWordCheckMarkOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            _checkMark.Disable();
            StateManager.GoToState(_answerStatus == CorrectStatus.Correct ? SelectCompoundWordCorrectState : SelectCompoundWordIncorrectState);
        }

        /// <summary>
        /// Judges the divide section from the last divider release. Here, unlike the other
        /// sections, the result is computed in the check-mark handler, not in the pick handler.
        /// </summary>
        private void DivideWordCheckMarkOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            _checkMark.Disable();
            DisableUserInput();
            var numBaseWord1Chars = _compoundWorldData.QuestionDatas[_currentQuestionIndex].TargetBaseWord1.Length;
            // The scored response for this step is the length of the first base word, not where
            // the learner placed the divider.
            _selectedAnswerNum = numBaseWord1Chars; // for scoring.

            // The split is correct only when the divider lands exactly after the first base word's
            // characters. Example: base word 1 of length 3 needs CharacterSplitIndex 3.
            _answerStatus = numBaseWord1Chars == _selectedCharacterIndex ? CorrectStatus.Correct : CorrectStatus.Incorrect;

            StateManager.GoToState(_answerStatus == CorrectStatus.Correct ? DividerMovedCorrectState : DividerMovedIncorrectState);
        }

        /// <summary>
        /// Judges the meaning section from the correctness stored on the last pressed answer box.
        /// </summary>
        private void WhatDoesTheWordMeanCheckMarkOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            _checkMark.Disable();
            StateManager.GoToState(_answerStatus == CorrectStatus.Correct ? WhatDoesTheWordMeanCorrectState : WhatDoesTheWordMeanIncorrectState);
        }

        /// <summary>
        /// Handles a tap on the sentence. It ignores gaps, disabled words and a repeat tap on the
        /// highlighted pick. Otherwise it highlights the tapped instance, records whether it is the
        /// target word and its position in the sentence, and goes to ClickCheckmarkState.
        /// </summary>
        private void SentenceTextOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            var pressInstance = _sentenceText.GetTextInstanceAtPoint(pressEventArgs.Point);

            // this is to handle extra spaces between words, which needs to not be disrupted.
            if (pressInstance == null || pressInstance.Instance == -1)
            {
                return;
            }

            // see if we're allowed to highlight this instance.
            if (!_sentenceText.IsWordEnabled(pressInstance.Text, pressInstance.WholeInstance))
            {
                return;
            }

            // A null previous pick means this is the question's first pick, so any sentence
            // highlight still showing is cleared first.
            if (_selectedWordInSentence == null)
            {
                _sentenceText.UnHighlightAllText();
            }

            // check to see if we've already selected this one, then bail out.
            if (_selectedWordInSentence != null && pressInstance.Instance == _selectedWordInSentence.Instance && pressInstance.Text == _selectedWordInSentence.Text
                && _sentenceText.IsTextHighlighted(_selectedWordInSentence.Text, _selectedWordInSentence.WholeInstance))
            {
                return;
            }

            // Any hint or instruction sequence still playing is cut off by the new pick.
            AudioManager.InterruptAudioSequence();

            _checkMark.Enable();

            // The previous highlight is cleared only if that word is still enabled. Grayed wrong
            // picks keep their look, and once only the target word can be selected nothing is
            // cleared.
            if (_selectedWordInSentence != null && _sentenceText.IsWordEnabled(_selectedWordInSentence.Text, _selectedWordInSentence.WholeInstance) && !_onlyAllowTargetWordToBeSelected)
            {
                _sentenceText.UnHighlightText(_selectedWordInSentence.Text, _selectedWordInSentence.WholeInstance, true, true, 0);
            }

            // Stops the blink cycle set up by FlashWord, so the "choose this one" hint no longer
            // toggles the target word's highlight.
            _sentenceText.RemoveFromBlinkManager();
            _sentenceText.HighlightText(pressInstance.Text, pressInstance.Instance);
            _answerStatus = pressInstance.Text == _targetWord ? CorrectStatus.Correct : CorrectStatus.Incorrect;
            _selectedAnswerNum = FindWordInstance(_sentenceText.GetText(), pressInstance.Text, pressInstance.WholeInstance, true);
            _selectedWordInSentence = pressInstance;

            // The learner confirms each choice with the check mark. That state also plays the
            // one-time "click here" prompt.
            StateManager.GoToState(ClickCheckmarkState);
        }

        /// <summary>
        /// Returns the 1-based position, within the whole sentence, of the given occurrence of the
        /// word, counting every word, not just matches. Example: "the dog saw the cat", word "the",
        /// occurrence 2, gives 4. If the occurrence is never reached, the total word count is
        /// returned.
        /// </summary>
        private int FindWordInstance(string actualText, string word, int occurrence, bool ignoreCase)
        {
            var instance = 0;
            var wordCount = 0;
            var words = actualText.SplitWords();
            foreach (var t in words)
            {
                wordCount++;
                if (ignoreCase ? string.Equals(t, word, StringComparison.OrdinalIgnoreCase) : t == word)
                {
                    instance++;
                    if (instance == occurrence)
                    {
                        // Breaking here leaves wordCount at the matching word's position in the
                        // sentence.
                        break;
                    }
                }
            }
            return wordCount;
        }

        /// <summary>
        /// Makes the text's blink cycle toggle the highlight on the word's first occurrence. The
        /// blinking lasts until SentenceTextOnPressed calls RemoveFromBlinkManager.
        /// </summary>
        private void FlashWord(IText text, string word)
        {
            text.BlinkAction = b =>
                               {
                                   if (b)
                                   {
                                       text.HighlightText(word, 1);
                                   }
                                   else
                                   {
                                       text.UnHighlightText(word, 1);
                                   }
                               };
            text.AddToBlinkManager();
        }

        /// <summary>
        /// Highlights the whole sentence while the select instruction plays.
        /// </summary>
        private void SelectTheCompoundWordAudioOnStarted(object sender, AudioEventArgs audioEventArgs)
        {
            _sentenceText.HighlightAllText();
        }

        private void SelectTheCompoundWordAudioOnStopped(object sender, AudioEventArgs audioEventArgs)
        {
            _sentenceText.UnHighlightAllText();
            // Highlighting the whole sentence for the instruction removes the gray from wrong
            // picks, so those words are grayed again when the audio stops.
            foreach (var grayedWord in _grayedWordsInSentence)
            {
                _sentenceText.GrayText(grayedWord.Text, grayedWord.WholeInstance);
            }
        }

        private void WordSplitterOnSeparatorPressBegan(object sender, SeparatorMoveEventArgs separatorMoveEventArgs)
        {
            // The laser hum loops while the divider is held. Background music is paused until the
            // press ends.
            AudioManager.PlaySfx(_laserHumSfx, 0.5f, true, true);
            _backgroundMusic.Pause();
        }

        /// <summary>
        /// Every release goes through ClickCheckmarkState, so each drag re-arms the check mark.
        /// </summary>
        private void WordSplitterOnSeparatorPressEnded(object sender, SeparatorMoveEventArgs separatorMoveEventArgs)
        {
            AudioManager.InterruptSingleChannelSfx();
            _backgroundMusic.Resume();
            // The divider's chosen position is stored here and judged only when the check mark is
            // pressed.
            _selectedCharacterIndex = separatorMoveEventArgs.CharacterSplitIndex;
            StateManager.GoToState(ClickCheckmarkState);
        }

        /// <summary>
        /// Records which box was pressed and whether it holds the correct meaning, highlights only
        /// that box, and goes to ClickCheckmarkState. It throws if attached to anything that is not
        /// an IButtonSprite.
        /// </summary>
        private void AnswerBoxOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            var graphicHit = sender as IButtonSprite;

            if (graphicHit == null)
            {
                throw new NullReferenceException("AnswerBoxOnPressed hooked up to an object that's not an IGraphic");
            }

            graphicHit.Highlight();

            object indexValue;
            // The "index" and "isCorrect" values are set on every box in WhatDoesTheWordMean cases
            // 0 and 1. The cast after this block relies on "index" being present.
            if (graphicHit.Vars.TryGetValue("index", out indexValue))
            {
                _selectedAnswerNum = (int) indexValue;
            }

            HighlightSelectedAnswer((int) indexValue);

            object isCorrectValue;
            if (graphicHit.Vars.TryGetValue("isCorrect", out isCorrectValue))
            {
                _answerStatus = (bool)isCorrectValue ? CorrectStatus.Correct : CorrectStatus.Incorrect;
            }

            StateManager.GoToState(ClickCheckmarkState);
        }

        /// <summary>
        /// Together with OnChooseThisOneAudioOnStarted below, lights the correct answer box while
        /// the "choose this one" hint of the meaning section plays, and clears it when the hint
        /// stops. Both handlers are attached on that section's first miss.
        /// </summary>
        private void OnChooseThisOneAudioOnStopped(object sender, AudioEventArgs args)
        {
            switch (_correctAnswerNum)
            {
                case 1:
                    _answerText1.UnHighlightAllText();
                    _answerBox1.Unhighlight();
                    break;

                case 2:
                    _answerText2.UnHighlightAllText();
                    _answerBox2.Unhighlight();
                    break;

                case 3:
                    _answerText3.UnHighlightAllText();
                    _answerBox3.Unhighlight();
                    break;

                case 4:
                    _answerText4.UnHighlightAllText();
                    _answerBox4.Unhighlight();
                    break;
            }
        }

        private void OnChooseThisOneAudioOnStarted(object sender, AudioEventArgs args)
        {
            switch (_correctAnswerNum)
            {
                case 1:
                    _answerText1.Highlight();
                    _answerBox1.Highlight();
                    break;

                case 2:
                    _answerText2.Highlight();
                    _answerBox2.Highlight();
                    break;

                case 3:
                    _answerText3.Highlight();
                    _answerBox3.Highlight();
                    break;

                case 4:
                    _answerText4.Highlight();
                    _answerBox4.Highlight();
                    break;
            }
        }

        /// <summary>
        /// Adds nav-bar highlighting for two instruction records, then passes the event to the base
        /// class.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // The NavBar buttons are highlighted by audio record name, so renaming these records
            // breaks the highlight.
            switch (e.AudioRecord.Name)
            {
                case "Instruct25":
                    NavBar.Highlight(NavBarButton.LetsGo);
                    break;

                case "Instruct26":
                    NavBar.Highlight(NavBarButton.Done);
                    break;
            }
            base.AudioManager_AudioStarted(sender, e);
        }

        /// <summary>
        /// Clears the nav-bar highlights set in AudioManager_AudioStarted when those records stop,
        /// then passes the event on.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "Instruct25":
                    NavBar.Unhighlight(NavBarButton.LetsGo);
                    break;

                case "Instruct26":
                    NavBar.Unhighlight(NavBarButton.Done);
                    break;
            }
            base.AudioManager_AudioStopped(sender, e);
        }

        /// <summary>
        /// Moves on to the next question's first section, or to the closing video after the last
        /// question.
        /// </summary>
        public override void OnMoveOnButton()
        {
            // The timer is stopped first, so it does not call this method again for this question.
            _moveOnTimer.Stop();
            // The index advances before the check. Example: with two questions, index 1 becomes 2,
            // 2 < 2 is false, and RunOff follows.
            _currentQuestionIndex++;
            NavBar.DisableButton(NavBarButton.LetsGo, true);
            NavBar.LegacyShow(false, false);
            StateManager.GoToState(_currentQuestionIndex < _compoundWorldData.QuestionDatas.Count ? SelectCompoundWordState : RunOffState);
        }

        /// <summary>
        /// Disposes the move-on timer before passing to the base class's LetsGo; the timer is null
        /// until TargetIs first runs.
        /// </summary>
        public override void LetsGo()
        {
            // The timer is disposed so it cannot fire OnMoveOnButton after the learner has already
            // gone on.
            _moveOnTimer?.Dispose();
            base.LetsGo();
        }

        #endregion
    }
}
