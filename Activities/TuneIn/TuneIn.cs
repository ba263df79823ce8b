/*
 * Runs a listening-comprehension activity as a numbered state machine. Setup downloads media and
 * an intro slides in instruction bullets. Then, for each of three questions, the learner hears a
 * passage through an audio player, picks one of four shuffled answer choices and confirms with a
 * check button. Each state method runs its steps in the order given by StateManager.Interaction,
 * while handlers for answer presses, the check button, the audio player and narration move the
 * machine between states. Shared fields hold the question index, the selected and correct answer
 * texts and the wrong-attempt count. Results are collected per skill name and handed to the base
 * class in the final state.
 */
using System; 
using System.Collections.Generic; 
using System.Linq; 
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs.English;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.TuneIn
{
    /// <summary>
    /// This activity is categorized as a listening comprehension activity. The core facets of this activity are 
    /// determining the main idea of a reading passage and then identifying specific, important points about that 
    /// passage.
    /// </summary>
    [ActivityVisibility(ReleaseLevel.Prerelease)]
    [ProductFeature(new Product[] { Product.LA })]
    public partial class TuneIn : Activity
    {
        #region Test Accessors
        
        // Read-only view of the zero-based question index for subclasses; the other Test_
        // accessors in this region expose private fields the same way.
        protected int Test_currQuestionNum
        {
            get { return _currQuestionNum; }
        }

        protected TuneInData Test_tuneInData
        {
            get { return _tuneInData; }
        }

        protected IGraphic Test_checkButton
        {
            get { return _checkButton; }
        }

        protected IAudioPlayer Test_audioPlayer
        {
            get { return _audioPlayer; }
        }

        protected IText Test_questionText
        {
            get { return _questionText; }
        }

        protected ISelectableText Test_selectableQuestion
        {
            get { return _selectableQuestion; }
        }

        protected List<string> Test_importantWords
        {
            get { return _importantWords; }
        }

        protected List<IText> Test_questionChoices
        {
            get { return _questionChoices; }
        }

        protected IText Test_correctAnswer
        {
            get { return _correctAnswer; }
        }

        #endregion

        #region State declarations/constants

        // State ids used by the State attributes and by StateManager.GoToState. Each must be
        // unique, because the id selects which method runs.
        protected const int SetupState = 1;
        protected const int IntroState = 2;
        protected const int ListenState = 3;
        protected const int SetupQuestionState = 4;
        protected const int QuestionState = 5;
        protected const int ReadQuestionAndAnswerState = 6;
        protected const int WaitForInputState = 7;
        protected const int TuneState = 8;
        protected const int CorrectAnswerState = 9;
        protected const int FirstIncorrectState = 10;
        protected const int SecondIncorrectState = 11;
        protected const int FinalState = 12;

        #endregion

        // Duration of every slide-in and slide-out, also passed to the audio player factory for
        // its own movement.
        private const int BulletMoveTime = 500; //ms
        private const int QuestionAndAnswerLoc = 135; //px
        private const int QuestionAndAnswerOptionLoc = 110;
        private const int QuestionAndAnswerWidth = 650;
        private const int CharFontWidth = 21;
        private const double Margin = 10; //px
        private const int QuestionAndAnswerFontSize = 18; //pt
        // Maximum value of the blur slider created in Setup; its starting value there is 0.
        private const int SliderMax = 30;
        // Drives the number of progress dots, the end condition in CorrectAnswer and the fraction
        // of the blur slider unlocked in Tune.
        private const int NumQuestions = 3;
        // Questions whose Grade is below 4 get narrated question and choice audio and pass through
        // ReadQandA. Grade 4 and above get no narration.
        private const int StopPlayingAudioGrade = 4;

        private readonly IProgressDotsFactory _progressDotsFactory;
        private IProgressDots _progressDots;
        private IVideo _intro;
        private IGraphic _background;
        private IGraphic _answertab;
        private IGraphic _bullet1Background;
        private IGraphic _bullet2Background;
        private IGraphic _bullet3Background;
        private IGraphic _bullet4Background;
        private IGraphic _mainIdeaBackground;
        private IGraphic _checkButton;
        // Phrases of the current ImportantWords question, split on '|'. Refilled by
        // InitQuestionSentence and used to pick the highlight color of a pressed word.
        private readonly List<string> _importantWords;
        private IText _bullet1;
        private IText _bullet2;
        private IText _bullet3;
        private IText _bullet4;
        private IText _questionText;
        private IText _topicText1;
        private IText _topicText2;
        private IText _correctAnswer;
        private IText _selectedAnswer;
        // The four answer texts of the current question in shuffled display order. _correctAnswer
        // is one of these objects and is found by reference, not by text.
        private readonly List<IText> _questionChoices;
        // The A–D letter labels. They are created once in InitMedia and repositioned for every
        // question.
        private readonly List<IText> _options;
        // Keyed by the answer text object rather than by position, so each narration stays with
        // its choice after the list is shuffled.
        private readonly Dictionary<IText, IAudio> _questionAudios;
        private readonly IBlurSliderFactory _imageBlurrerFactory;
        private IBlurSlider _imageBlurrer;
        private IActivityTimer _tunerTimer;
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
        private IAudio _instruct17;
        private IAudio _instruct18;
        private IAudio _instruct19;
        private IAudio _instruct26;
        private IAudio _instruct27;
        private IAudio _instruct28;
        private IAudio _uiSfx;
        private IAudio _correctSfx;
        private IAudio _incorrectSfx;
        private IAudio _firstIncorrectFeedback;
        private IAudio _questionAudio;
        private List<IAudio> _slideSfx;
        private readonly IAudioPlayerFactory _audioPlayerFactory;
        private IAudioPlayer _audioPlayer;
        private readonly Point _progressDotsPosition = new Point(40, 570);
        private readonly Point _checkButtonOnLoc = new Point(365, 529);
        private readonly Point _checkButtonOffLoc = new Point(365, 600);
        private readonly Point _answerTabOnScreenLoc = new Point(0, 219);
        private readonly Point _mainIdeaOffScreenLoc = new Point(800, -7);
        private readonly Point _mainIdeaOnScreenLoc = new Point(0, -7);
        // Bullets are stacked 65 px apart: y 260, 325, 390 and 455. All start off screen at x 800
        // and slide to x 150 during Intro.
        private readonly Point _bullet1OffScreenLoc = new Point(800, 260);
        private readonly Point _bullet2OffScreenLoc = new Point(800, (260 + 65));
        private readonly Point _bullet3OffScreenLoc = new Point(800, (260 + 65 * 2));
        private readonly Point _bullet4OffScreenLoc = new Point(800, (260 + 65 * 3));
        // The audio player starts 125 px above the screen and drops to y 0 in Intro step 12.
        private readonly Point _audioPlayerOffScreenLoc = new Point(175, -125);
        private readonly Point _audioPlayerOnScreenLoc = new Point(175, 0);
        private readonly Color _highlightColor = Colors.DarkOrange;
        private readonly Color _questionWordColor = Colors.Green;
        private readonly Color _importantWordColor = Colors.Blue;
        private readonly Color _otherWordColor = Colors.Gray;

        private readonly ISelectableTextFactory _selectableTextFactory;

        private ISelectableText _selectableQuestion; 
        
        private readonly TuneInData _tuneInData;
        // Stays true until the first ImportantWords question has played its extra instruction in
        // Question step 1.
        private bool _firstTimeImportantWords;
        // Number 1–3 of the distractor the learner first picked wrongly on this question, recorded
        // as the scored response.
        private short _incorrectScoreResponse;
        // Wrong checks on the current question: 0, 1 or 2. Reset in SetupQuestion, and it decides
        // the feedback state and the booster color.
        private int _incorrectCount;
        // Tune rewards so far, used as the numerator of the slider fraction.
        private int _rewardCount;
        private int _currQuestionNum;

        public TuneIn(ActivityDependencies dependencies, IBlurSliderFactory imageBlurrerFactory,
            IAudioPlayerFactory audioPlayerFactory, ISelectableTextFactory selectableTextFactory, 
            IProgressDotsFactory progressDotsFactory)
            : base(dependencies)
        {
            _progressDotsFactory = progressDotsFactory;
            _imageBlurrerFactory = imageBlurrerFactory;
            _audioPlayerFactory = audioPlayerFactory;
            _selectableTextFactory = selectableTextFactory;
            // Question data is loaded once for the whole run. Every later lookup indexes
            // QuestionDatas by _currQuestionNum, so the data set must hold at least NumQuestions
            // entries.
            _tuneInData = new TuneInDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _scoreResponses = new Dictionary<string, ActivityPercentageData>();
            _options = new List<IText>();
            _questionChoices = new List<IText>();
            _questionAudios = new Dictionary<IText, IAudio>();
            _importantWords = new List<string>();
            _firstTimeImportantWords = true;
        }

        #region States

        [State(SetupState)]
        public void Setup()
        {
            // Setup plays the intro video, then builds and downloads media. Where a step hands a
            // task to WaitFor, the next step is held until that task finishes. Layout calls
            // therefore come after the downloads they depend on. Any interaction past the last
            // step just repeats.
            switch (StateManager.Interaction)
            {
                case 0:
                    _intro = InitializeVideo("TuneInIntroMov");
                    break;
                case 1:
                    _intro.Location = Point.Origin;
                    StateManager.WaitFor(_intro.Play());
                    break;
                case 2:
                    _intro.Dispose();
                    // InitMedia creates every graphic, text and audio object, including the audio
                    // player whose download is awaited here.
                    InitMedia();
                    StateManager.WaitFor(_audioPlayer.Download());
                    break;
                case 3:
                    _topicText1.Width = 200;
                    _topicText1.Location = new Point(150, 160);
                    _topicText1.Visible = false;

                    _topicText2.Width = 200;
                    _topicText2.TextAlignment = TextAlignment.Right;
                    _topicText2.Location = new Point(460, 152);
                    _topicText2.Visible = false;

                    // This runs only after the player download awaited in step 2. It lays out the
                    // player and then offsets its slider, play button and backdrop inside its
                    // container.
                    _audioPlayer.Layout();
                    _audioPlayer.SliderYOffset = -18;
                    _audioPlayer.PlayButtonLocation = new Point(71, 21);
                    _audioPlayer.SliderBackdropLocation = new Point(157, 50);

                    StateManager.WaitFor(_progressDots.Download());
                    break;
                case 4:
                    _progressDots.Initialize();
                    _progressDots.CenterOnScreenAtY(555);
                    _progressDots.Location = _progressDotsPosition;

                    // The blur slider sits over the topic image with a maximum of 30 and a
                    // starting value of 0. It stays hidden until the Tune state shows it.
                    _imageBlurrer = _imageBlurrerFactory.CreateWithMediaset(MediaSet,
                        "TopicImage", Point.Origin, "Slider", "BlurSliderBar", "BlurSliderBackground",
                        new Point(125, 425), new Point(30, 48), SliderMax, 0);
                    _imageBlurrer.Visible = false;
                    IDownloadable imageblurrerDownloadable = _imageBlurrer;
                    StateManager.WaitFor(imageblurrerDownloadable.Download()); 
                    break;
                case 5:
                    _imageBlurrer.Layout(); //LB3-350: attach text on blur because
                    //the terminateFF does not get called in blur and blur does not return _textObject on Draw() as check.
                    _tunerTimer = InitializeActivityTimer(5000, TunerTimerEventHandler, true);
                    break;
                case 6:
                    StateManager.GoToState(IntroState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(IntroState)]
        public void Intro()
        {
            // The four instruction bullets slide in one at a time, each with a slide sound
            // followed by its narration. The bullets then leave, and the main idea panel, audio
            // player and check button slide into place.
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(AudioManager.Play(
                        InitializeAudioSequence(_instruct2, _instruct3), false));
                    break;
                case 1:
                    AudioManager.PlaySfx(_slideSfx[0], 0.5f);
                    StateManager.WaitFor(_bullet1Background.MoveTo(new Point(150, _bullet1Background.Y),
                        BulletMoveTime, EaseType.OutSine));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_instruct4));
                    break;
                case 3:
                    AudioManager.PlaySfx(_slideSfx[1], 0.5f);
                    StateManager.WaitFor(_bullet2Background.MoveTo(new Point(150, _bullet2Background.Y),
                        BulletMoveTime, EaseType.OutSine));
                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.Play(_instruct5));
                    break;
                case 5:
                    AudioManager.PlaySfx(_slideSfx[2], 0.5f);
                    StateManager.WaitFor(_bullet3Background.MoveTo(new Point(150, _bullet3Background.Y),
                        BulletMoveTime, EaseType.OutSine));
                    break;
                case 6:
                    StateManager.WaitFor(AudioManager.Play(_instruct6));
                    break;
                case 7:
                    AudioManager.PlaySfx(_slideSfx[3], 0.5f);
                    StateManager.WaitFor(_bullet4Background.MoveTo(new Point(150, _bullet4Background.Y),
                        BulletMoveTime, EaseType.OutSine));
                    break;
                case 8:
                    StateManager.WaitFor(AudioManager.Play(_instruct7));
                    break;
                case 9:
                    StateManager.WaitFor(AudioManager.Play(_instruct8));
                    break;
                case 10:
                    AudioManager.PlaySfx(_uiSfx, 0.5f);
                    // The four bullets slide off to the left with delays of 0, 100, 200 and 300
                    // ms. Only the last move is awaited; it starts last with the same duration, so
                    // it ends last.
                    _bullet1Background.MoveTo(new Point(-_bullet1Background.Width, _bullet1Background.Location.Y),
                        BulletMoveTime, EaseType.OutSine);
                    _bullet2Background.MoveTo(new Point(-_bullet2Background.Width, _bullet2Background.Location.Y),
                        BulletMoveTime, EaseType.OutSine, delayMs: 100); //LB3-349 here added delay
                    _bullet3Background.MoveTo(new Point(-_bullet3Background.Width, _bullet3Background.Location.Y),
                        BulletMoveTime, EaseType.OutSine, delayMs: 200); //LB3-349 here added delay
                    StateManager.WaitFor(_bullet4Background.MoveTo(new Point(-_bullet4Background.Width,
                        _bullet4Background.Location.Y), BulletMoveTime, EaseType.OutSine, delayMs: 300)); //LB3-349 here added delay
                    break;
                case 11:
                    // The main idea panel moves from x 800 to x 0, carrying the topic prompts and
                    // the selectable sentence that are parented to it.
                    StateManager.WaitFor(_mainIdeaBackground.MoveTo(_mainIdeaOnScreenLoc,
                        BulletMoveTime, EaseType.OutSine));
                    break;
                case 12:
                    StateManager.WaitFor(_audioPlayer.ContainerSprite.MoveTo(_audioPlayerOnScreenLoc,
                        BulletMoveTime, EaseType.OutSine));
                    break;
                case 13:
                    StateManager.WaitFor(_checkButton.MoveTo(_checkButtonOnLoc,
                        BulletMoveTime, EaseType.OutSine));
                    break;
                case 14:
                    StateManager.GoToState(SetupQuestionState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(SetupQuestionState)]
        public void SetupQuestion()
        {
            switch (StateManager.Interaction)
            {
                // InitQuestion must run before InitAnswers, because the answer rows are laid out
                // below the new question text's location and natural height.
                case 0:
                    InitQuestionSentence();
                    InitQuestion();
                    InitAnswers();
                    _incorrectCount = 0;
                    _selectedAnswer = null;
                    break;
                case 1:
                    // Only the first question starts by listening to the passage; later questions
                    // go straight to answering, with the player still available.
                    StateManager.GoToState(_currQuestionNum == 0 ? ListenState : QuestionState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(ListenState)]
        public void Listen()
        {
            switch (StateManager.Interaction)
            {
                // After the instruction, the passage plays. When it reaches its end,
                // AudioPlayerOnAudioPlayerStopped moves from Listen to Question.
                case 0:
                    StateManager.WaitFor(AudioManager.Play(_instruct9));
                    break;
                case 1:
                    _audioPlayer.Play();
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(QuestionState)]
        public void Question()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // On the first question only, the player is disabled while Instruct10 and
                    // Instruct11 play. The AudioStarted override highlights the main idea panel
                    // when Instruct11 begins.
                    if (_currQuestionNum == 0)
                    {
                        _audioPlayer.Disable();
                        StateManager.WaitFor(AudioManager.Play(
                            InitializeAudioSequence(_instruct10, _instruct11)));
                    }
                    break;
                case 1:
                    // The first ImportantWords question plays Instruct28 once with the panel
                    // highlighted. The flag is cleared right after playback starts, so later
                    // ImportantWords questions skip this step.
                    if (_tuneInData.QuestionDatas[_currQuestionNum].QuestionType == 
                        "ImportantWords" && _firstTimeImportantWords)
                    {
                        _audioPlayer.Disable();
                        _mainIdeaBackground.Highlight();
                        StateManager.WaitFor(AudioManager.Play(_instruct28));
                        _firstTimeImportantWords = false;
                    }
                    break;
                case 2:
                    _audioPlayer.Enable();
                    // Grade below 4 routes to ReadQandA for narration. EnableAnswers and
                    // EnableUserInput still run after that switch is requested, so the choices can
                    // be pressed while the narration plays.
                    if (_tuneInData.QuestionDatas[_currQuestionNum].Grade < StopPlayingAudioGrade)
                    {
                        StateManager.GoToState(ReadQuestionAndAnswerState);
                    }
                    EnableAnswers();
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(ReadQuestionAndAnswerState)]
        public void ReadQandA()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Highlights the question and then each choice in display order, playing each
                    // one's audio and unhighlighting the previous one. This relies on the four
                    // entries in _questionAudios, which InitAnswers creates under the same grade
                    // condition that routes here.
                    _questionText.HighlightAllText();
                    StateManager.WaitFor(AudioManager.Play(_questionAudio));
                    break;
                case 1:
                    _questionText.UnHighlightAllText();
                    _questionChoices[0].HighlightAllText();
                    StateManager.WaitFor(AudioManager.Play(_questionAudios[_questionChoices[0]]));
                    break;
                case 2:
                    _questionChoices[0].UnHighlightAllText();
                    _questionChoices[1].HighlightAllText();
                    StateManager.WaitFor(AudioManager.Play(_questionAudios[_questionChoices[1]]));
                    break;
                case 3:
                    _questionChoices[1].UnHighlightAllText();
                    _questionChoices[2].HighlightAllText();
                    StateManager.WaitFor(AudioManager.Play(_questionAudios[_questionChoices[2]]));
                    break;
                case 4:
                    _questionChoices[2].UnHighlightAllText();
                    _questionChoices[3].HighlightAllText();
                    StateManager.WaitFor(AudioManager.Play(_questionAudios[_questionChoices[3]]));
                    break;
                case 5:
                    _questionChoices[3].UnHighlightAllText();
                    StateManager.GoToState(WaitForInputState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // Idle state. Progress comes only from the answer, check button, audio player and
        // narration handlers.
        [State(WaitForInputState)]
        public void WaitForInput()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(CorrectAnswerState)]
        public void CorrectAnswer()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Choices are locked before feedback. The question scores as correct only when
                    // no wrong check came first.
                    foreach (var questionChoice in _questionChoices)
                    {
                        questionChoice.Disable();
                    }
                    ScoreQuestion(_incorrectCount == 0);
                    // With no wrong checks, the dot is marked Complete and a green booster is
                    // added. One wrong check gives TimeoutWrong and blue. Two wrong checks give
                    // red with no dot change and no sound, so this step ends without waiting.
                    switch (_incorrectCount)
                    {
                        case 0:
                            _progressDots.SetStatus(ProgressDotStatus.Complete, _currQuestionNum); 
                            RewardManager.AddBoosterBit(BoosterBitColor.Green);
                            StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx,0.5f));
                            break;
                        case 1:
                            _progressDots.SetStatus(ProgressDotStatus.TimeoutWrong, _currQuestionNum);
                            RewardManager.AddBoosterBit(BoosterBitColor.Blue);
                            StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx,0.5f));
                            break;
                        default:
                            RewardManager.AddBoosterBit(BoosterBitColor.Red);
                            break;
                    }
                    break;
                case 1:
                    _currQuestionNum++;
                    break;
                case 2:
                    // The index has already been advanced in step 1. After the third question it
                    // equals 3, which leads to FinalState.
                    StateManager.GoToState(_currQuestionNum < NumQuestions ? SetupQuestionState : FinalState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(FirstIncorrectState)]
        public void FirstIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Marks the dot wrong and records which distractor was chosen by comparing
                    // texts. The other choices stay enabled, so a new press through
                    // OnAnswerPressed moves on to WaitForInput.
                    _progressDots.SetStatus(ProgressDotStatus.Wrong, _currQuestionNum);
                    var question = _tuneInData.QuestionDatas[_currQuestionNum];
                    if (_selectedAnswer.GetText() == question.Distractor1)
                    {
                        _incorrectScoreResponse = 1;
                    }
                    else if (_selectedAnswer.GetText() == question.Distractor2)
                    {
                        _incorrectScoreResponse = 2;
                    }
                    else if (_selectedAnswer.GetText() == question.Distractor3)
                    {
                        _incorrectScoreResponse = 3;
                    }
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx,0.5f));
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_firstIncorrectFeedback));
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(SecondIncorrectState)]
        public void SecondIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Reveals the answer by selecting the correct choice and graying the others.
                    // Re-enabling the check button lets the learner confirm it, which goes to
                    // CorrectAnswer with _incorrectCount at 2 and gives a red booster and an
                    // incorrect score.
                    _selectedAnswer = _correctAnswer;
                    foreach (var choice in _questionChoices.Where(questionChoice => questionChoice != _correctAnswer))
                    {
                        choice.Disable();
                        choice.Gray();
                    }
                    _correctAnswer.HighlightAllText();
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx,0.5f));
                    break;
                case 1:
                    AudioManager.Play(_instruct26);
                    break;
                case 2:
                    _checkButton.Ungray();
                    _checkButton.Enable();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(TuneState)]
        public void Tune()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The unlocked slider fraction grows with each reward. For example, the second
                    // reward gives 2/3.0 ≈ 0.67 of the slider.
                    _rewardCount++;
                    _imageBlurrer.SetPercentageOfSliderDraggable(_rewardCount/(double)NumQuestions);
                    _imageBlurrer.Enable();
                    _imageBlurrer.Visible = true;
                    StateManager.WaitFor(AudioManager.Play(_instruct17));
                    break;
                case 1:
                    // The same timer is reused across rewards: it is restarted if paused, or
                    // started otherwise. Its handler then stops it.
                    if (_tunerTimer.IsPaused)
                    {
                        _tunerTimer.Restart();
                    }
                    else
                    {
                        _tunerTimer.Start();
                    }
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(FinalState)]
        public void Final()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Unhooks the check button and player handlers, submits the collected scores,
                    // disables the hint button, hides the nav bar and plays the closing narration.
                    CleanUpEvents();
                    ScoreData();
                    NavBar.EnableButton(NavBarButton.HINT, false);
                    NavBar.LegacyShow(false);
                    AudioManager.Play(_instruct27);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region Help Methods

        private void InitMedia()
        {
            // Called once, from Setup step 2. All four bullets use the same "BulletBackground"
            // graphic, and each bullet text is centered on its own copy.
            _background = InitializeGraphic("Background");
            _background.Location = Point.Origin;
            
            _instruct2 = InitializeAudio("Instruct2", AudioType.Narration);
            _instruct3 = InitializeAudio("Instruct3", AudioType.Narration);
            _instruct4 = InitializeAudio("Instruct4", AudioType.Narration);
            _instruct5 = InitializeAudio("Instruct5", AudioType.Narration);
            _instruct6 = InitializeAudio("Instruct6", AudioType.Narration);
            _instruct7 = InitializeAudio("Instruct7", AudioType.Narration);
            _instruct8 = InitializeAudio("Instruct8", AudioType.Narration);
            _instruct9 = InitializeAudio("Instruct9", AudioType.Narration);
            _instruct10 = InitializeAudio("Instruct10", AudioType.Narration);
            _instruct11 = InitializeAudio("Instruct11", AudioType.Narration);
            _instruct17 = InitializeAudio("Instruct17", AudioType.Narration);
            _instruct18 = InitializeAudio("Instruct18", AudioType.Narration);
            _instruct19 = InitializeAudio("Instruct19", AudioType.Narration);
            _instruct26 = InitializeAudio("Instruct26", AudioType.Narration);
            _instruct27 = InitializeAudio("Instruct27", AudioType.Narration);
            _instruct28 = InitializeAudio("Instruct28", AudioType.Narration);

            _answertab = InitializeGraphic("AnswerTab");
            _answertab.Location = _answerTabOnScreenLoc;

            _bullet1Background = InitializeGraphic("BulletBackground");
            _bullet1Background.Location = _bullet1OffScreenLoc;
            _bullet1 = InitializeText("Listen carefully", _bullet1Background);
            _bullet1.CenterOnParent();

            _bullet2Background = InitializeGraphic("BulletBackground");
            _bullet2Background.Location = _bullet2OffScreenLoc;
            _bullet2 = InitializeText("Find the main idea", _bullet2Background);
            _bullet2.CenterOnParent();

            _bullet3Background = InitializeGraphic("BulletBackground");
            _bullet3Background.Location = _bullet3OffScreenLoc;
            _bullet3 = InitializeText("Listen for important words", _bullet3Background); 
            _bullet3.CenterOnParent();

            _bullet4Background = InitializeGraphic("BulletBackground");
            _bullet4Background.Location = _bullet4OffScreenLoc;
            _bullet4 = InitializeText("Listen again if you need to", _bullet4Background); 
            _bullet4.CenterOnParent();

            _mainIdeaBackground = InitializeGraphic("MainIdeaBackground");
            _mainIdeaBackground.Location = _mainIdeaOffScreenLoc;
            // Both topic prompts are children of the main idea panel, so they move with it. They
            // are visible only for question types other than ImportantWords.
            _topicText1 = InitializeText("What is the topic?", QuestionAndAnswerFontSize, _mainIdeaBackground);
            _topicText2 = InitializeText("What is being said <i><b>most</b></i> about the topic?", QuestionAndAnswerFontSize, _mainIdeaBackground);
            _options.Add(InitializeText("A.", _answertab));
            _options.Add(InitializeText("B.", _answertab));
            _options.Add(InitializeText("C.", _answertab));
            _options.Add(InitializeText("D.", _answertab));
            foreach (var option in _options)
            {
                option.FontSize = QuestionAndAnswerFontSize;
            }
            
            // The check button starts off screen and grayed. OnAnswerPressed enables and ungrays
            // it once a choice is selected.
            _checkButton = InitializeGraphic("CheckButton");
            _checkButton.Location = _checkButtonOffLoc;
            _checkButton.Pressed += CheckButtonOnPressed;
            _checkButton.GraySprite = InitializeGraphic("CheckButtonGray");
            _checkButton.Gray();

            _progressDots = _progressDotsFactory.Create(NumQuestions, 5);

            // An existing player is reused rather than created again.
            _audioPlayer = _audioPlayer ?? _audioPlayerFactory.CreateWithMediaset(MediaSet, "PassageAudio",
                "AudioPlayerBackground", "Slider", "AudioSliderBar", "PlayButton", "PauseButton",
                "SliderHi", "", "PlayButtonHi", "PauseButtonHi", "SliderGray", "", 
                "PlayButtonGray", "PauseButtonGray", _audioPlayerOffScreenLoc,BulletMoveTime);

            // These handlers drive the Listen→Question and →WaitForInput transitions.
            // CleanUpEvents removes them in FinalState.
            _audioPlayer.AudioPlayerStopped += AudioPlayerOnAudioPlayerStopped;
            _audioPlayer.AudioPlayerStarted += AudioPlayerOnAudioPlayerStarted;

            _slideSfx = new List<IAudio>
            { 
                InitializeAudio("Slide1sfx",AudioType.SoundEffect), 
                InitializeAudio("Slide2sfx",AudioType.SoundEffect), 
                InitializeAudio("Slide3sfx",AudioType.SoundEffect), 
                InitializeAudio("Slide4sfx",AudioType.SoundEffect)
            };
            _uiSfx = InitializeAudio("UIsfx", AudioType.SoundEffect);
            _correctSfx = InitializeAudio("CorrectSfx",AudioType.SoundEffect);
            _incorrectSfx = InitializeAudio("IncorrectSfx",AudioType.SoundEffect);
        }

        private void InitQuestionSentence()
        {
            // The previous question's clickable sentence is unhooked and disposed before a new one
            // is made.
            if (_selectableQuestion != null)
            {
                _selectableQuestion.ChoicePressed -= QuestionSentenceOnPressed;
                _selectableQuestion.Dispose();
            }

            _importantWords.Clear(); 
            var questionData = _tuneInData.QuestionDatas[_currQuestionNum];

            // An ImportantWords question replaces the topic prompts with a clickable copy of the
            // sentence. It is disabled until EnableAnswers runs.
            if (questionData.QuestionType == "ImportantWords")
            {
                _topicText1.Visible = false;
                _topicText2.Visible = false;
                _selectableQuestion = _selectableTextFactory.Create(questionData.Question);
                _selectableQuestion.ChangeParentTo(_mainIdeaBackground);
                _selectableQuestion.HighlightChoiceWhenSelected = false;
                _selectableQuestion.ChoicePressed += QuestionSentenceOnPressed;

                _selectableQuestion.TextObject.Width = QuestionAndAnswerWidth-10;
                _selectableQuestion.TextObject.FontSize = QuestionAndAnswerFontSize;
                _selectableQuestion.AddAllWordsAsChoices();
                _selectableQuestion.Disable();

                // A multi-word phrase becomes one choice. For "main idea|topic", the first
                // occurrences of "main" and "idea" are removed and "main idea" is added, while
                // "topic" stays as the single-word choice it already was.
                var importantWordsList = _tuneInData.QuestionDatas[_currQuestionNum].ImportantWords.Split('|');
                foreach (var phrase in importantWordsList)
                {
                    _importantWords.Add(phrase);
                    if (phrase.Contains(" "))
                    {
                        foreach (var word in phrase.Split(' '))
                        {
                            _selectableQuestion.RemoveChoice(word, 1);
                        }
                        _selectableQuestion.AddChoice(phrase, 1);
                    }
                }

                //LB3-215: change placement of title because of height changes
                _selectableQuestion.Location = _selectableQuestion.TextObject.Height > 23 //text greater than 1 line?
                    ? new Point(QuestionAndAnswerOptionLoc, 148)
                    : new Point(110, 160);
            }
            else
            {
                _topicText1.Visible = true;
                _topicText2.Visible = true;
            }
        }

        private void InitQuestion()
        {
            // The question text is rebuilt for each question at x 110, y 260 − 210 = 50, inside
            // the answer tab.
            if (_questionText != null)
            {
                _questionText.Dispose();
            }

            var questionData = _tuneInData.QuestionDatas[_currQuestionNum];

            _questionText = InitializeText(questionData.Question,_answertab);
            _questionText.Location = new Point(QuestionAndAnswerOptionLoc, _bullet1OffScreenLoc.Y - 210);
            _questionText.Width = QuestionAndAnswerWidth;
            _questionText.FontSize = QuestionAndAnswerFontSize;
            _questionText.SetHighlightColor(_highlightColor);
            // The audio name uses the one-based question number; for example, index 1 loads
            // "Q2QuestionAudio".
            if (questionData.Grade < StopPlayingAudioGrade)
            {
                _questionAudio = InitializeAudio("Q" + (_currQuestionNum + 1) + "QuestionAudio", AudioType.Narration);
            }
        }

        private void InitAnswers()
        {
            // Previous choices are unhooked before disposal, so stale texts cannot raise
            // OnAnswerPressed.
            foreach (var questionChoice in _questionChoices)
            {
                questionChoice.Pressed -= OnAnswerPressed;
                questionChoice.Dispose();
            }
            _questionChoices.Clear();
            // The first answer row starts 10 px below the bottom of the question text.
            var optionY = _questionText.Location.Y + _questionText.NaturalHeight + Margin;
            var questionData = _tuneInData.QuestionDatas[_currQuestionNum];
            // The correct answer is added first and the three distractors after it. Audio is
            // mapped before shuffling, and _correctAnswer keeps the reference, so neither depends
            // on the final order.
            _correctAnswer = InitializeText(questionData.CorrectAnswer, _answertab);
            
            _questionChoices.Add(_correctAnswer);
            _questionChoices.Add(InitializeText(questionData.Distractor1, _answertab));
            _questionChoices.Add(InitializeText(questionData.Distractor2, _answertab));
            _questionChoices.Add(InitializeText(questionData.Distractor3, _answertab));
            
            if (questionData.Grade < StopPlayingAudioGrade)
            {
                _questionAudios[_questionChoices[0]] = InitializeAudio("Q" + (_currQuestionNum + 1) + "CorrectAnswerAudio", AudioType.Narration);
                _questionAudios[_questionChoices[1]] = InitializeAudio("Q" + (_currQuestionNum + 1) + "Distractor1Audio", AudioType.Narration);
                _questionAudios[_questionChoices[2]] = InitializeAudio("Q" + (_currQuestionNum + 1) + "Distractor2Audio", AudioType.Narration);
                _questionAudios[_questionChoices[3]] = InitializeAudio("Q" + (_currQuestionNum + 1) + "Distractor3Audio", AudioType.Narration);
            }
            
            _questionChoices.Shuffle(RandomFactory);

            // Lays out four rows, one per letter label, and relies on _questionChoices also
            // holding four entries. For example, a question at y 50 with natural height 40 puts
            // row A at 100; if row A is 30 px tall, row B goes at 140.
            for (var i = 0; i < _options.Count; i++)
            {
                _options[i].Location = new Point(QuestionAndAnswerOptionLoc, optionY);
                _questionChoices[i].FontSize = QuestionAndAnswerFontSize;
                _questionChoices[i].Width = QuestionAndAnswerWidth - 31;
                _questionChoices[i].Location = new Point(135, optionY);
                _questionChoices[i].Pressed += OnAnswerPressed;
                _questionChoices[i].SetHighlightColor(_highlightColor);
                
                // On the first question the choices start grayed and stay that way until
                // EnableAnswers runs after the listening and instructions.
                if (_currQuestionNum == 0)
                {
                    _questionChoices[i]._Gray();
                }

                optionY += _questionChoices[i].Height + Margin;
            }

            // The first-wrong feedback audio is replaced for each question, using the file name
            // given in the question data.
            _firstIncorrectFeedback.SafeDispose();
            _firstIncorrectFeedback = InitializeAudio(_tuneInData
                .QuestionDatas[_currQuestionNum].FirstIncorrectFeedback,
                AudioType.Narration);
        }

        /// <summary>
        /// Removes the grayed out look for all the answer choices and enables them to be pressed. Also enables the question chioces if there is a text selectable one
        /// </summary>
        private void EnableAnswers()
        {
            foreach (var questionChoice in _questionChoices)
            {
                questionChoice._Ungray();
                questionChoice.Enable();
            }

            if (_selectableQuestion != null)
            {
                _selectableQuestion.Enable();
            }
        }

        private void CleanUpEvents()
        {
            // Detaches the handlers hooked in InitMedia, so no state changes fire once the
            // activity is in FinalState.
            _checkButton.Pressed -= CheckButtonOnPressed;
            _audioPlayer.AudioPlayerStopped -= AudioPlayerOnAudioPlayerStopped;
            _audioPlayer.AudioPlayerStarted -= AudioPlayerOnAudioPlayerStarted;
        }

        #endregion

        #region Event Handlers

        // Makes the pressed choice the only highlighted selection and readies the check button.
        // For grades below 4 it plays that choice's narration. It then goes to WaitForInput, which
        // also ends a ReadQandA sequence or FirstIncorrect.
        private void OnAnswerPressed(object sender, PressEventArgs pressEventArgs)
        {
            _questionText.UnHighlightAllText();
            _mainIdeaBackground.Unhighlight();
            var questionData = _tuneInData.QuestionDatas[_currQuestionNum];
            _checkButton.Enable();
            _checkButton.Ungray();
            _selectedAnswer = sender as IText;
            foreach (var questionChoice in _questionChoices)
            {
                questionChoice.Unhighlight();
            }
            _selectedAnswer.Highlight();
            if (questionData.Grade < StopPlayingAudioGrade)
            {
                AudioManager.Play(_questionAudios[_selectedAnswer]);
            }
            StateManager.GoToState(WaitForInputState);
        }

        // A press on the sentence is colored by category: green for the question word, blue for an
        // important word or phrase, gray for any other word. For example, pressing a phrase listed
        // in ImportantWords marks that occurrence in blue.
        private void QuestionSentenceOnPressed(object sender, ChoicePressEventArgs e)
        {
            var questionData = _tuneInData.QuestionDatas[_currQuestionNum];
            Color highlightColor;
            var sectnecePressed = e.ChoicePressed;
            if (questionData.QuestionWord == sectnecePressed)
            {
                highlightColor = _questionWordColor;
            }
            else if (_importantWords.Contains(sectnecePressed))
            {
                highlightColor = _importantWordColor;
            }
            else
            {
                highlightColor = _otherWordColor; 
                //LB3-345: add other word highlight. There was a hole but to be safe had thought all words that would
                //highlight were within _importantWords.
            }
            _selectableQuestion.HighlightColor = highlightColor;
            _selectableQuestion.HighlightChoice(sectnecePressed, e.ChoiceOccurrence);
        }

        /// <summary>
        /// Handles the AudioPlayerStopped event. 
        /// Determines if the stopped event was caused by the audio ending, in which case waits for input. Does not do anything if the audio was stopped by the player itself.
        /// </summary>
        private void AudioPlayerOnAudioPlayerStopped(object sender, AudioPlayerEventArgs audioPlayerEventArgs)
        {
            // Reacts only when the passage played to its end. The first full hearing in Listen
            // leads to Question; an end reached at any other time returns to WaitForInput.
            if (!audioPlayerEventArgs.EndReached)
            {
                return;
            }
            StateManager.GoToState(StateManager.State == ListenState ? QuestionState : WaitForInputState);
        }

        private void AudioPlayerOnAudioPlayerStarted(object sender, AudioPlayerEventArgs audioPlayerEventArgs)
        {
            // Replaying the passage cancels the question-and-answer narration highlights. Outside
            // Listen, it also jumps to WaitForInput so the narration sequence stops advancing.
            if (StateManager.State == ReadQuestionAndAnswerState ) 
            {
                foreach (var questionChoice in _questionChoices)
                {
                    questionChoice.UnHighlightAllText();
                }
            }
            if (StateManager.State != ListenState)
            {
                StateManager.GoToState(WaitForInputState);
            }
        }

        private void TunerTimerEventHandler(object sender, ActivityTimerEventArgs activityTimerEventArgs)
        {
            // Ends the tuning turn by stopping the timer and locking input and the slider.
            // Instruct18 is played while questions remain, otherwise Instruct19;
            // AudioManager_AudioStopped moves on when that narration ends.
            _tunerTimer.Stop();
            DisableUserInput(true);
            _imageBlurrer.Disable();
            AudioManager.Play(_currQuestionNum < NumQuestions ? _instruct18 : _instruct19);
        }

        private void CheckButtonOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            // Narration is cut off and the button locked before the selection is judged. With
            // nothing selected, the press is ignored.
            AudioManager.InterruptAllAudio();
            _checkButton.Disable();
            _checkButton.Gray();
            if (_selectedAnswer == null)
            {
                return;
            }
            if (_selectedAnswer == _correctAnswer)
            {
                _selectedAnswer.Highlight();
                StateManager.GoToState(CorrectAnswerState);
            }
            else
            {
                _selectedAnswer._Gray();
                _selectedAnswer.Disable();
                _incorrectCount++;
                // The wrong choice is grayed and locked so it cannot be picked again. The first
                // miss goes to FirstIncorrect; the second, with _incorrectCount at 2, goes to
                // SecondIncorrect.
                StateManager.GoToState(_incorrectCount == 1 ? FirstIncorrectState : SecondIncorrectState);
            }
        }

        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                // Highlights the main idea panel while Instruct11 explains it.
                case "Instruct11":
                    _mainIdeaBackground.Highlight();
                    break;
            }
            base.AudioManager_AudioStarted(sender, e);
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "Instruct11":
                    // The highlight is kept only when the current question is ImportantWords and
                    // its Instruct28 has not yet played, so it carries into Question step 1;
                    // otherwise it is removed.
                    if (!_firstTimeImportantWords || _tuneInData.QuestionDatas[_currQuestionNum].QuestionType != "ImportantWords") 
                    {
                        _mainIdeaBackground.Unhighlight();
                    }
                    break;
                // The end of this narration hides the slider and builds the next question.
                case "Instruct18":
                    _imageBlurrer.Visible = false;
                    StateManager.GoToState(SetupQuestionState);
                    break;
                case "Instruct19":
                    EnableUserInput(15000);
                    StateManager.GoToState(FinalState);
                    break;
                case "Instruct28":
                    if (!_firstTimeImportantWords || _tuneInData.QuestionDatas[_currQuestionNum].QuestionType != "ImportantWords")
                    {
                        _mainIdeaBackground.Unhighlight();
                    }
                    break;
                case "Instruct34":
                    StateManager.GoToState(FinalState);
                    break;
            }
            base.AudioManager_AudioStopped(sender, e);
        }

        #endregion

        #region Scoring

        // Key structure:
        //  string: skillcode

        private readonly Dictionary<string, ActivityPercentageData> _scoreResponses;

        // Returns the score entry for the current question's skill, creating an empty one the
        // first time that skill name is seen. Repeated reads within a question return the same
        // entry.
        private ActivityPercentageData PercentageData
        {
            get
            {
                var skillName = _tuneInData.QuestionDatas[_currQuestionNum].SkillName;
                if (!_scoreResponses.ContainsKey(skillName))
                {
                    _scoreResponses[skillName] = new ActivityPercentageData
                    {
                        NumCorrect = 0,
                        NumPossible = 0,
                    };
                }
                return _scoreResponses[skillName];
            }
        }

        private void ScoreQuestion(bool isCorrect)
        {
            // Response is 0 for a correct first try, otherwise the recorded distractor number.
            // AttemptNumber is always 1, and QuestionNumber is one-based.
            var activityQuestionInfo = new ActivityQuestionInfo
            {
                Response = isCorrect ? Convert.ToInt16(0) : _incorrectScoreResponse,
                AttemptNumber = Convert.ToInt16(1),
                QuestionNumber = Convert.ToInt16(_currQuestionNum + 1),
            };

            PercentageData.Responses.Add(activityQuestionInfo);
            PercentageData.NumPossible++;
            if (isCorrect)
            {
                PercentageData.NumCorrect++;
            }
        }

        private void ScoreData()
        {
            // Hands the per-skill results to the base class. This is called once, from FinalState.
            SetPercentageScoresData(_scoreResponses);
        }

        #endregion
    }
}
