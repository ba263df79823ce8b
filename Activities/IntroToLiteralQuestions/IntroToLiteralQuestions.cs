/*
 * Runs a scripted lesson on literal questions as a chain of state methods, each a switch on
 * StateManager.Interaction whose case 0 loads assets and whose later cases place sprites, play
 * audio or video and wait on them through StateManager.WaitFor. Introduction moves to StoryPage
 * when the literal text sprite is pressed. StoryPage reads the question, the three answers and the
 * third mini page aloud, then calls GoToState for ChooseAnswer. Submitting compares
 * _selectedAnswer with _correctAnswerIndex to enter CorrectAnswer or IncorrectAnswer, and the
 * incorrect path rewires the correct answer button to jump to CorrectAnswer. Fields loaded in one
 * state are used by later ones, so the states rely on running in this order.
 */
#region

using System.Collections.Generic;
using Imagine.Activities.LookInTheBook;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs.English;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

#endregion

namespace Imagine.Activities.IntroToLiteralQuestions
{
    [ProductFeature(Product.Plus)]
    [ActivityVisibility(ReleaseLevel.Alpha)]
    public class IntroToLiteralQuestions : Activity
    {
        /// <summary>
        /// Left edge shared by the question text and all three answer buttons, so the answers line
        /// up under the question; QuestionY places only the question text, while the answer rows
        /// take their Y from _answersY.
        /// </summary>
        private const int QuestionX = 129;
        private const int QuestionY = 314;
        private const int QuestionWidth = 550;
        /// <summary>
        /// Each answer text gets AnswerWidth + AnswerLetterWidth = 440 + 33 = 473 pixels in
        /// StoryPage case 1, with a 10 pixel left inset from TextPadding.
        /// </summary>
        private const int AnswerWidth = 440;
        private const int AnswerLetterWidth = 33;
        private const int QuestionTextSize = 24;

        /// <summary>
        /// Offset of the enlarged page highlight from the enlarged page's top-left corner; with the
        /// page sized to the highlight minus 24 pixels in StoryPage case 10, this leaves a 12 pixel
        /// margin on each side.
        /// </summary>
        private const int ExpandedHighlightOffsetX = -12;
        private const int ExpandedHighlightOffsetY = -12;

        /// <summary>
        /// Inset of each answer text inside its button, and the amount the enlarged page text is
        /// narrowed in StoryPage case 10.
        /// </summary>
        private const int TextPadding = 10;

        /// <summary>
        /// Ids used by the State attributes and by StateManager.GoToState; the submit handler picks
        /// 5 or 6 from the answer comparison.
        /// </summary>
        private const int IntroductionState = 1;
        private const int StoryPageState = 2;
        private const int ChooseAnswerState = 4;
        private const int IncorrectAnswerState = 5;
        private const int CorrectAnswerState = 6;

        /// <summary>
        /// Top-left of the first mini page; StoryPage case 7 steps each page 225 pixels right,
        /// giving X positions 75, 300 and 525.
        /// </summary>
        private readonly Point _miniPagesLoc = new Point(75, 25);
        private readonly Point _questionBoxLoc = new Point(59, 211);
        /// <summary>
        /// Y positions of the answer buttons for A, B and C, indexed by the same 0 to 2 answer
        /// index stored in each button's Vars["index"].
        /// </summary>
        private readonly int[] _answersY = {364, 405, 445};

        private readonly Color _textHighlightColor = Colors.OrangeRed;

        /// <summary>
        /// Built in StoryPage case 1 from _pages and the dataset's book sentences; index 2 is the
        /// target page that is highlighted, enlarged and read sentence by sentence.
        /// </summary>
        private Page[] _miniPages;
        /// <summary>
        /// Loaded once in the constructor for the current DataSet; every lookup in this class reads
        /// QuestionDatas[0].
        /// </summary>
        private readonly IntroToLiteralQuestionsData _introToLiteralQuestionsData;
        /// <summary>
        /// Read-only pass-through for derived types; nothing in this class reads it.
        /// </summary>
        protected IntroToLiteralQuestionsData test_introToLiteralQuestionsData => _introToLiteralQuestionsData;

        #region Graphics

        private IGraphic _background;
        private IGraphic _videoBox;

        /// <summary>
        /// Sprite pressed to leave the introduction; it flashes while the ILQ_2 prompt plays and is
        /// disposed in StoryPage case 1.
        /// </summary>
        private IGraphic _literalText;
        protected IGraphic _LiteralText => _literalText;

        private IGraphic _literalTextHighlight;

        private IGraphic _questionBox;
        /// <summary>
        /// Frame drawn around the target page once it is enlarged; disposed in CorrectAnswer case
        /// 4.
        /// </summary>
        private IGraphic _embiggenedPageHighlight;
        private IGraphic _literalIcon;

        /// <summary>
        /// Filled with three buttons in StoryPage case 1; positions in this list are the answer
        /// indexes held by _selectedAnswer and _correctAnswerIndex.
        /// </summary>
        private readonly List<IButtonSprite> _answerButtons = new List<IButtonSprite>();
        protected List<IButtonSprite> test_answerButton => _answerButtons;

        /// <summary>
        /// Gray sprite attached to the submit button; disposed when the ILQ_letsgo audio stops.
        /// </summary>
        private IGraphic _grayButton;

        /// <summary>
        /// Page graphics Q1Page1Graphic to Q1Page3Graphic, loaded in the introduction and wrapped
        /// by _miniPages.
        /// </summary>
        private IGraphic[] _pages;

        /// <summary>
        /// Text placement per dataset and per page, read as _bookTextProps[DataSet - 1][pageIndex],
        /// so DataSet must be 1 or 2 and the page index 0 to 2. Only Location, FontSize and Color
        /// are read from each entry; for example, dataset 2's third page puts its text at (7, 5) in
        /// white.
        /// </summary>
        private readonly BookTextOptions[][] _bookTextProps =
        {
            new[]
            {
                new BookTextOptions(new Point(25,  130), 305, 36, Colors.Black),
                new BookTextOptions(new Point(25,  130), 305, 36, Colors.Black),
                new BookTextOptions(new Point(25,  130), 645, 36, Colors.Black)
            },
            new[]
            {
                new BookTextOptions(new Point(7,  5), 305, 36, Colors.Black),
                new BookTextOptions(new Point(7,  5), 305, 36, Colors.Black),
                new BookTextOptions(new Point(7,  5), 645, 36, Colors.White)
            },
        };

#endregion

        #region Buttons

        private IButtonSprite _submitButton;
        private IText[] _answersText;
        /// <summary>
        /// Set from the data's correct answer letter in StoryPage case 0: A gives 0, B gives 1, C
        /// gives 2; any other letter leaves the default 0.
        /// </summary>
        private int _correctAnswerIndex;
        /// <summary>
        /// -1 means no answer is chosen; AnswerSelected sets it from the pressed button, and
        /// IncorrectAnswer case 3 resets it so the ILQ_12 handlers flash the correct answer instead
        /// of the submit button.
        /// </summary>
        private int _selectedAnswer = -1;

        protected IButtonSprite _SubmitButton  => _submitButton;
        protected IText[] _AnswersText => _answersText;

        #endregion

        #region Videos

        private IVideo _introVideo;
        private IVideo _alexAnimation;
        private IVideo _endVideo;

        #endregion

        #region Audio

        private IAudio _questionAudio;

        private IAudio _answerAAudio;
        private IAudio _answerBAudio;
        private IAudio _answerCAudio;

        /// <summary>
        /// Recordings of the target page sentences; the third is loaded only when the data lists
        /// more than two target sentences, otherwise it stays null.
        /// </summary>
        private IAudio _sentenceAudio1;
        private IAudio _sentenceAudio2;
        private IAudio _sentenceAudio3;

        private IAudio _questionPromptAudio;
        private IAudio _clickHereToLearnHowToAnswerLiteralQuestions;
        private IAudio _letsLookInTheBook;
        private IAudio _lookAtThisPage;
        private IAudio _letsLookAtTheQuestionAgain;
        private IAudio _heresABigHint;
        private IAudio _thenClickAnAnswer;
        private IAudio _clickHereWhenYouAreDone;
        private IAudio _clickHere;
        private IAudio _noTheAnswerIsRightInTheStory;
        private IAudio _heresTheRightAnswerItSaysTheSameThing;
        private IAudio _thatsIt;
        private IAudio _thatsTheTrickToAnsweringLiteralQuestions;
        private IAudio _youLookInTheBook;
        private IAudio _incorrectFeedback;
        /// <summary>
        /// Loaded by IncorrectAnswer, or by CorrectAnswer when it is still null because the student
        /// answered correctly on the first try.
        /// </summary>
        private IAudio _correctFeedback;
        /// <summary>
        /// Loaded on first entry to IncorrectAnswer; the null check there keeps its highlight
        /// handlers from being attached twice.
        /// </summary>
        private IAudio _targetSentence;
        private IAudio _clickLetsGo;

        #endregion

        #region Text

        private IText _questionText;

        #endregion

        #region Activity Methods

        /// <summary>
        /// Loads the question data for DataSet before any state runs, since every state reads
        /// QuestionDatas[0].
        /// </summary>
        public IntroToLiteralQuestions(ActivityDependencies dependencies) : base(dependencies)
        {
            _introToLiteralQuestionsData = new IntroToLiteralQuestionsDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
        }

        /// <summary>
        ///     State: The introduction to the interactive
        /// </summary>
        [State(IntroductionState)]
        public void Introduction()
        {
            // Case 0 loads graphics, audio and the intro video and case 1 places them; the intro
            // video and then the Alex animation each play and are disposed before the literal text
            // is made pressable.
            switch (StateManager.Interaction)
            {
                case 0: // Preload assets
                    DisableUserInput();
                    _background = InitializeGraphic("background");
                    _videoBox = InitializeGraphic("video_box");
                    _literalText = InitializeGraphic("text_literal");
                    _literalTextHighlight = InitializeGraphic("text_literal_hi");

                    _pages = new IGraphic[3];
                    for (var i = 0; i < _pages.Length; i++)
                    {
                        _pages[i] = InitializeGraphic($"Q1Page{i + 1}Graphic");
                    }

                    _introVideo = InitializeVideo("ILQ_intro", null);

                    _clickHereToLearnHowToAnswerLiteralQuestions = InitializeAudio("ILQ_2", AudioType.CaptureVoice);
                    // The literal text flashes only while its prompt audio plays, which ties the
                    // spoken instruction to the sprite the student must press.
                    _clickHereToLearnHowToAnswerLiteralQuestions.Started += (sender, args) => _literalText.StartFlashing();
                    _clickHereToLearnHowToAnswerLiteralQuestions.Stopped += (sender, args) => _literalText.StopFlashing();
                    break;

                case 1: // Setup assets
                    _literalText.HighlightSprite = _literalTextHighlight;
                    DisableUserInput();
                    _background.Location = new Point(0, 0);
                    _videoBox.Location = new Point(53, 95);
                    // Moving the registration point to the video's center makes Location (400,
                    // 300) place the video's center there rather than its top-left corner.
                    _introVideo.RegPoint = new Point(_introVideo.Width/2, _introVideo.Height/2);
                    _introVideo.Location = new Point(400, 300);
                    break;

                case 2:
                    StateManager.WaitFor(_introVideo.Play());
                    break;

                case 3:
                    // Hides the box and disposes the finished intro video before the next
                    // animation is loaded.
                    _videoBox.Visible = false;
                    _introVideo.Dispose();
                    break;

                case 4:
                    _alexAnimation = InitializeVideo("ILQ_alex_anim_1", null);
                    break;

                case 5:
                    _alexAnimation.Location = new Point(0, 0);
                    StateManager.WaitFor(_alexAnimation.Play());
                    break;

                case 6:
                    _alexAnimation.Dispose();
                    _literalText.Location = new Point(134, 168);
                    // Pressing the literal text cuts off any audio still playing, including the
                    // ILQ_2 prompt, and moves to StoryPage.
                    _literalText.Pressed += (s, e) =>
                    {
                        AudioManager.InterruptAllAudio();
                        StateManager.GoToState(StoryPageState);
                    };
                    break;

                case 7:
                    // The prompt is played as an instruction without WaitFor, so the text is
                    // enabled while the audio is still speaking.
                    AudioManager.PlayInstruction(_clickHereToLearnHowToAnswerLiteralQuestions);
                    _literalText.Enable();
                    break;

                case 8:
                    EnableUserInput();
                    break;

                // Any interaction number without a case calls RepeatInteraction.
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        ///     State: The question, the answers and the story pages are displayed and read aloud
        /// </summary>
        [State(StoryPageState)]
        public void StoryPage()
        {
            // Case 0 loads assets and wires handlers, and case 1 builds the pages, question and
            // answers. Cases 2 to 6 read the question and each answer with its item highlighted,
            // and cases 7 to 15 lay out the pages, enlarge the third, read its sentences and point
            // out the hint.
            switch (StateManager.Interaction)
            {
                case 0: // Preload assets
                    _questionBox = InitializeGraphic("question_box");

                    _embiggenedPageHighlight = InitializeGraphic("embiggened_page_hi");

                    _letsLookInTheBook = InitializeAudio("ILQ_4", AudioType.GuideVoice);
                    _lookAtThisPage = InitializeAudio("ILQ_5", AudioType.GuideVoice);
                    _letsLookAtTheQuestionAgain = InitializeAudio("ILQ_8", AudioType.GuideVoice);
                    _heresABigHint = InitializeAudio("Q1HintAudio", AudioType.GuideVoice);

                    _submitButton = InitializeButtonSprite("submitButton", "submitHi", "submitDown");
                    // The gray sprite is created with the submit button as its last argument,
                    // hidden, and registered as the button's GraySprite, which IncorrectAnswer
                    // uses when it calls Gray().
                    _grayButton = InitializeGraphic("submitGray", _submitButton);
                    _grayButton.Visible = false;
                    _submitButton.GraySprite = _grayButton;
                    switch (_introToLiteralQuestionsData.QuestionDatas[0].CorrectAnswerLetter)
                    {
                        case "A":
                            _correctAnswerIndex = 0;
                            break;

                        case "B":
                            _correctAnswerIndex = 1;
                            break;

                        case "C":
                            _correctAnswerIndex = 2;
                            break;
                    }
                    // Submitting stops the flash and disables the button before choosing the next
                    // state: with _selectedAnswer 1 and _correctAnswerIndex 1 it goes to
                    // CorrectAnswerState (6), and with 0 against 1 it goes to IncorrectAnswerState
                    // (5).
                    _submitButton.Pressed += (s, e) =>
                    {
                        _submitButton.StopFlashing();
                        _submitButton.Unhighlight();
                        _submitButton.Disable(true);
                        StateManager.GoToState(_selectedAnswer == _correctAnswerIndex ? CorrectAnswerState : IncorrectAnswerState);
                    };

                    _questionAudio = InitializeAudio("Q1QuestionAudio", AudioType.CaptureVoice);
                    _sentenceAudio1 = InitializeAudio("Q1TargetPageSentence1Audio", AudioType.CaptureVoice);
                    // These handlers read _miniPages, which is only created in case 1. That works
                    // because the sentence audio only plays from case 11 on. Each handler
                    // highlights its sentence on the target page while the audio plays and removes
                    // the highlight when it stops.
                    _sentenceAudio1.Started += (sender, args) =>
                        _miniPages[2].PageText.HighlightText(_introToLiteralQuestionsData.QuestionDatas[0].TargetPageSentences[0], 1);
                    _sentenceAudio1.Stopped += (sender, args) =>
                        _miniPages[2].PageText.UnHighlightText(_introToLiteralQuestionsData.QuestionDatas[0].TargetPageSentences[0], 1);
                    _sentenceAudio2 = InitializeAudio("Q1TargetPageSentence2Audio", AudioType.CaptureVoice);
                    _sentenceAudio2.Started += (sender, args) =>
                        _miniPages[2].PageText.HighlightText(_introToLiteralQuestionsData.QuestionDatas[0].TargetPageSentences[1], 1);
                    _sentenceAudio2.Stopped += (sender, args) =>
                        _miniPages[2].PageText.UnHighlightText(_introToLiteralQuestionsData.QuestionDatas[0].TargetPageSentences[1], 1);
                    // The third sentence is optional; case 13 repeats this count check before
                    // playing it, since the field stays null otherwise.
                    if (_introToLiteralQuestionsData.QuestionDatas[0].TargetPageSentences.Count > 2)
                    {
                        _sentenceAudio3 = InitializeAudio("Q1TargetPageSentence3Audio", AudioType.CaptureVoice);
                        _sentenceAudio3.Started += (sender, args) =>
                            _miniPages[2].PageText.HighlightText(_introToLiteralQuestionsData.QuestionDatas[0].TargetPageSentences[2], 1);
                        _sentenceAudio3.Stopped += (sender, args) =>
                            _miniPages[2].PageText.UnHighlightText(_introToLiteralQuestionsData.QuestionDatas[0].TargetPageSentences[2], 1);
                    }

                    _answerAAudio = InitializeAudio("Q1AnswerAAudio", AudioType.CaptureVoice);
                    _answerBAudio = InitializeAudio("Q1AnswerBAudio", AudioType.CaptureVoice);
                    _answerCAudio = InitializeAudio("Q1AnswerCAudio", AudioType.CaptureVoice);
                    break;

                case 1: // Page setup, audio instructions
                    DisableUserInput();
                    _submitButton.Location = new Point(600, 393);
                    // Each mini page pairs one of the three loaded graphics with a text built from
                    // the matching book page sentences and the dataset's font size.
                    _miniPages = new Page[3];
                    _miniPages[0] = new Page(_pages[0], null,
                        InitializeText(_introToLiteralQuestionsData.QuestionDatas[0].BookPagesSentences[0], _bookTextProps[DataSet - 1][0].FontSize, true));
                    _miniPages[1] = new Page(_pages[1], null,
                        InitializeText(_introToLiteralQuestionsData.QuestionDatas[0].BookPagesSentences[1], _bookTextProps[DataSet - 1][1].FontSize, true));
                    _miniPages[2] = new Page(_pages[2], null,
                        InitializeText(_introToLiteralQuestionsData.QuestionDatas[0].BookPagesSentences[2], _bookTextProps[DataSet - 1][2].FontSize, true));

                    // The literal text from the introduction is no longer needed once the story
                    // page is built.
                    _literalText.Dispose();

                    _questionBox.Location = new Point(_questionBoxLoc.X, _questionBoxLoc.Y);
                    _questionText = InitializeText(_introToLiteralQuestionsData.QuestionDatas[0].QuestionText, QuestionTextSize, null);
                    _questionText.Width = QuestionWidth;
                    _questionText.Location = new Point(QuestionX, QuestionY);
                    _questionText.SetHighlightColor(_textHighlightColor);

                    // The first loop creates three buttons, each with a hidden dim sprite
                    // registered as its GraySprite at the button's origin. The second loop stores
                    // each button's index in Vars, hooks AnswerSelected, places the button and
                    // builds its answer text.
                    _answersText = new IText[3];
                    for (var i = 0; i < _answersText.Length; i++)
                    {
                        var answerBtn = InitializeButtonSprite("AnswerButton", "AnswerButtonHighlight");
                        var answerBtnDim = InitializeGraphic("AnswerButtonDim", answerBtn);
                        answerBtn.GraySprite = answerBtnDim;
                        answerBtn.GraySprite.Location = Point.Origin;
                        answerBtn.GraySprite.Visible = false;
                        _answerButtons.Add(answerBtn);
                    }
                    for (var i = 0; i < _answerButtons.Count; i++)
                    {
                        _answerButtons[i].Vars["index"] = i;
                        _answerButtons[i].Pressed += AnswerSelected;
                        _answerButtons[i].Location = new Point(QuestionX, _answersY[i]);
                        _answersText[i] = InitializeText(_introToLiteralQuestionsData.QuestionDatas[0].Answers[i], QuestionTextSize, _answerButtons[i]);
                        _answersText[i].Location = new Point(TextPadding, 0);
                        _answersText[i].Width = AnswerWidth + AnswerLetterWidth;
                        _answersText[i].SetColor(Colors.Black);
                        _answersText[i].SetHighlightColor(_textHighlightColor);
                        _answersText[i].VerticalContentAlignment = VerticalContentAlignment.Center;
                    }
                    break;

                case 2:
                    _questionText.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_questionAudio));
                    break;

                case 3:
                    // Only one item is lit at a time: the previous item is unhighlighted before
                    // the next is highlighted and its recording played.
                    _questionText.Unhighlight();
                    _answerButtons[0].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_answerAAudio));
                    break;

                case 4:
                    _answerButtons[0].Unhighlight();
                    _answerButtons[1].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_answerBAudio));
                    break;

                case 5:
                    _answerButtons[1].Unhighlight();
                    _answerButtons[2].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_answerCAudio));
                    break;

                case 6:
                    _answerButtons[2].Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_letsLookInTheBook));
                    break;

                case 7:
                    for (var i = 0; i < _miniPages.Length; i++)
                    {
                        // Pages sit in a row 225 pixels apart, for example the third at (75 + 450,
                        // 25) = (525, 25). Each is sized 200 by 200, with text 10 pixels narrower
                        // than its background and on the same z-index.
                        _miniPages[i].PageBackground.Location = new Point(_miniPagesLoc.X + (i * 225), _miniPagesLoc.Y);
                        _miniPages[i].PageBackground.ZIndex = 5;
                        _miniPages[i].SetPageSize(200, 200, 8);
                        _miniPages[i].PageText.Width = _miniPages[i].PageBackground.Width - 10;
                        _miniPages[i].PageText.ZIndex = _miniPages[i].PageBackground.ZIndex;
                        _miniPages[i].PageText.Location = _bookTextProps[DataSet - 1][i].Location;
                        _miniPages[i].PageText.SetHighlightColor(_textHighlightColor);
                        _miniPages[i].PageText.SetColor(_bookTextProps[DataSet - 1][i].Color);
                    }

                    break;

                case 8:
                    _miniPages[2].PageBackground.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_lookAtThisPage));
                    break;

                case 9:
                    _miniPages[2].PageBackground.Unhighlight();
                    break;

                case 10:
                    // The target page is sized to the highlight frame less 24 pixels and shifted
                    // 100 pixels left. For example, a 500-wide frame gives a 476-wide page whose
                    // text is 466 wide after TextPadding.
                    const int padding = 24;
                    var textWidth = _embiggenedPageHighlight.Width -padding;
                    _miniPages[2].SetPageSize(textWidth, _embiggenedPageHighlight.Height - padding, 14);
                    _miniPages[2].PageBackground.Location = new Point(_miniPages[2].PageBackground.X - 100, _miniPages[2].PageBackground.Y);
                    _miniPages[2].PageText.Width = (textWidth - TextPadding);
                    // Only dataset 1 moves the enlarged page's text to (30, 210); dataset 2 keeps
                    // the location set in case 7.
                    if (DataSet == 1)
                    {
                        _miniPages[2].PageText.Location = new Point(30, 210);
                    }
                    // The frame is placed 12 pixels up and left of the page and given z-index 99,
                    // above the pages' 5.
                    _embiggenedPageHighlight.Location = new Point(_miniPages[2].PageBackground.Location.X + ExpandedHighlightOffsetX,
                        _miniPages[2].PageBackground.Location.Y + ExpandedHighlightOffsetY);
                    _embiggenedPageHighlight.ZIndex = 99;
                    break;

                case 11:
                    StateManager.WaitFor(AudioManager.Play(_sentenceAudio1));
                    break;

                case 12:
                    StateManager.WaitFor(AudioManager.Play(_sentenceAudio2));
                    break;

                case 13:
                    if (_introToLiteralQuestionsData.QuestionDatas[0].TargetPageSentences.Count > 2)
                    {
                        StateManager.WaitFor(AudioManager.Play(_sentenceAudio3));
                    }
                    break;

                case 14:
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_letsLookAtTheQuestionAgain, _heresABigHint)));
                    break;

                case 15:
                    // Marks HintLineTarget in the question while the hint words audio plays; this
                    // step does not remove the highlight.
                    _questionText.HighlightText(_introToLiteralQuestionsData.QuestionDatas[0].HintLineTarget, 1);
                    StateManager.WaitFor(AudioManager.Play("Q1HintWordsAudio", AudioType.CaptureVoice));
                    break;

                case 16:
                    // Repeats the frame placement from case 10 using the page's current location
                    // before handing over to ChooseAnswer.
                    _embiggenedPageHighlight.Location = new Point(_miniPages[2].PageBackground.Location.X + ExpandedHighlightOffsetX,
                        _miniPages[2].PageBackground.Location.Y + ExpandedHighlightOffsetY);
                    _embiggenedPageHighlight.ZIndex = 99;
                    StateManager.GoToState(ChooseAnswerState);
                    break;

                case 17:
                    // Enable interactions
                    EnableUserInput();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        ///     State: The student chooses an answer
        /// </summary>
        [State(ChooseAnswerState)]
        public void ChooseAnswer()
        {
            switch (StateManager.Interaction)
            {
                case 0: // Preload audio
                    _questionPromptAudio = InitializeAudio("Q1QuestionPromptAudio", AudioType.GuideVoice);
                    _thenClickAnAnswer = InitializeAudio("ILQ_15", AudioType.GuideVoice);
                    _clickHere = InitializeAudio("ILQ_12", AudioType.GuideVoice);
                    // ILQ_12 gets the IncorrectClickHere handlers, which flash the submit button
                    // when an answer is selected and the correct answer otherwise.
                    _clickHere.Started += IncorrectClickHereAudioOnStarted;
                    _clickHere.Stopped += IncorrectClickHereAudioOnStopped;
                    _clickHereWhenYouAreDone = InitializeAudio("ILQ_27", AudioType.GuideVoice);
                    _clickHereWhenYouAreDone.Started += (sender, args) => _submitButton.StartFlashing();
                    _clickHereWhenYouAreDone.Stopped += (sender, args) => _submitButton.StopFlashing();
                    // Clears the sentence highlights left on the target page by the earlier
                    // readings.
                    _miniPages[2].PageText.UnHighlightAllText();
                    break;

                case 1:
                    // The question prompt and ILQ_15 play as one instruction sequence, and the
                    // next step waits for it to finish.
                    StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(_questionPromptAudio, _thenClickAnAnswer)));
                    break;

                case 2:
                    // This audio flashes the submit button while it plays. The answer buttons and
                    // input are enabled in the same step that starts it, not in a later one.
                    StateManager.WaitFor(AudioManager.Play(_clickHereWhenYouAreDone));
                    foreach (var ab in _answerButtons)
                    {
                        ab.Enable();
                    }
                    EnableUserInput();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        ///     State: The student selected the incorrect answer, provide feedback
        ///     and allow them to try again
        /// </summary>
        [State(IncorrectAnswerState)]
        public void IncorrectAnswer()
        {
            switch (StateManager.Interaction)
            {
                case 0: // Preload assets
                    // Stops any answer or prompt audio and grays the submit button before the
                    // wrong choice is marked.
                    DisableUserInput();
                    AudioManager.InterruptAllAudio();
                    _submitButton.Disable();
                    _submitButton.Gray();

                    if (_targetSentence == null)
                    {
                        _targetSentence = InitializeAudio("Q1TargetSentenceAudio", AudioType.CaptureVoice);
                        _targetSentence.Started +=
                            (sender, args) => _miniPages[2].PageText.HighlightText(_introToLiteralQuestionsData.QuestionDatas[0].TargetSentence, 1);
                        _targetSentence.Stopped +=
                            (sender, args) => _miniPages[2].PageText.UnHighlightText(_introToLiteralQuestionsData.QuestionDatas[0].TargetSentence, 1);
                    }
                    _noTheAnswerIsRightInTheStory = InitializeAudio("ILQ_16", AudioType.GuideVoice);
                    _incorrectFeedback = InitializeAudio("Q1IncorrectFeedbackAudio", AudioType.GuideVoice);
                    _heresTheRightAnswerItSaysTheSameThing = InitializeAudio("ILQ_19", AudioType.GuideVoice);
                    _correctFeedback = InitializeAudio("Q1CorrectFeedbackAudio", AudioType.CaptureVoice);
                    // The wrong choice is unhighlighted, its text turned gray (145, 145, 145,
                    // fully opaque) and its button disabled; _selectedAnswer still holds its index
                    // at this point.
                    _answersText[_selectedAnswer].UnHighlightAllText();
                    _answersText[_selectedAnswer].SetColor(145, 145, 145, 255);
                    _answerButtons[_selectedAnswer].Unhighlight();
                    _answerButtons[_selectedAnswer].Disable(true);
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_noTheAnswerIsRightInTheStory, _incorrectFeedback)));
                    break;

                case 2:
                    // The target sentence is highlighted before its audio starts; the audio's
                    // Stopped handler removes the highlight when it ends.
                    _miniPages[2].PageText.HighlightText(_introToLiteralQuestionsData.QuestionDatas[0].TargetSentence, 1, false, true);
                    StateManager.WaitFor(AudioManager.Play(_targetSentence));
                    break;

                case 3:
                    // From here on only the correct button can answer. AnswerSelected is unhooked
                    // from every button, and the correct button gets a handler that jumps straight
                    // to CorrectAnswer without going through the submit button.
                    foreach (var ab in _answerButtons)
                    {
                        ab.Pressed -= AnswerSelected;
                        ab.Disable();
                    }
                    _answerButtons[_correctAnswerIndex].Pressed += (sender, args) => StateManager.GoToState(CorrectAnswerState);
                    // Resetting to -1 sends the ILQ_12 handlers down their correct-answer branch,
                    // so the correct button flashes while that prompt plays.
                    _selectedAnswer = -1;
                    _answerButtons[_correctAnswerIndex].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_heresTheRightAnswerItSaysTheSameThing));
                    break;

                case 4:
                    StateManager.WaitFor(AudioManager.Play(_correctFeedback));
                    break;

                case 5:
                    // Played as an instruction without waiting, while the correct answer button is
                    // enabled for the press.
                    AudioManager.PlayInstruction(_clickHere);
                    _answerButtons[_correctAnswerIndex].Enable();
                    break;

                case 6:
                    //Enable Interaction Again
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        ///     State: The student selected the correct answer, provide additional
        ///     feedback and prompt them to progress to the next part of the
        ///     interactive
        /// </summary>
        [State(CorrectAnswerState)]
        public void CorrectAnswer()
        {
            switch (StateManager.Interaction)
            {
                case 0: // Preload assets
                    DisableUserInput();
                    AudioManager.InterruptAllAudio();

                    // The submit button is hidden whichever path led here.
                    _submitButton.Visible = false;
                    // A student who answered correctly on the first try arrives here before
                    // IncorrectAnswer has loaded this audio.
                    if (_correctFeedback == null)
                    {
                        _correctFeedback = InitializeAudio("Q1CorrectFeedbackAudio", AudioType.CaptureVoice);
                    }
                    _thatsIt = InitializeAudio("ILQ_21", AudioType.CaptureVoice);
                    _thatsTheTrickToAnsweringLiteralQuestions = InitializeAudio("ILQ_25", AudioType.GuideVoice);
                    _youLookInTheBook = InitializeAudio("ILQ_26", AudioType.GuideVoice);
                    _clickLetsGo = InitializeAudio("ILQ_letsgo", AudioType.GuideVoice);
                    break;

                case 1:
                    // Stops any flashing left from the ILQ_12 prompt, keeps the correct answer
                    // lit, hides the other answers and their texts, and disables every button.
                    _answerButtons[_correctAnswerIndex].StopFlashing();
                    _answerButtons[_correctAnswerIndex].Highlight();
                    for (var i = 0; i < _answerButtons.Count; i++)
                    {
                        if (i != _correctAnswerIndex)
                        {
                            _answerButtons[i].Visible = false;
                            _answersText[i].Visible = false;
                        }
                        _answerButtons[i].Disable();
                    }
                    DisableUserInput();
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_thatsIt, _correctFeedback)));
                    break;

                case 2:
                    // The conclusion video and icon are loaded while ILQ_25 plays, ahead of the
                    // steps that show them.
                    _endVideo = InitializeVideo("ILQ_conclusion", null);
                    _literalIcon = InitializeGraphic("literal_icon");
                    StateManager.WaitFor(AudioManager.Play(_thatsTheTrickToAnsweringLiteralQuestions));
                    break;

                case 3:
                    _literalIcon.Location = new Point(287, 505);
                    StateManager.WaitFor(AudioManager.Play(_youLookInTheBook));
                    break;

                case 4:
                    // Tears down the question screen: pages are cleaned up, answer buttons and
                    // question text hidden, and the remaining sprites disposed before the
                    // conclusion video.
                    _embiggenedPageHighlight.Dispose();
                    foreach (var page in _miniPages)
                    {
                        page.Cleanup();
                    }
                    foreach (var ab in _answerButtons)
                    {
                        ab.Visible = false;
                    }
                    _questionText.Visible = false;
                    _submitButton.Dispose();
                    _questionBox.Dispose();
                    _literalIcon.Dispose();
                    _videoBox.Location = new Point(53, 95);
                    break;

                case 5:
                    // Centered the same way as the intro video.
                    _endVideo.RegPoint = new Point(_endVideo.Width/2, _endVideo.Height/2);
                    _endVideo.Location = new Point(400, 300);
                    StateManager.WaitFor(_endVideo.Play());
                    break;

                case 6:
                    // Sets up the nav bar's next arrow and pauses 500 ms before the closing
                    // prompt.
                    NavBar.EnableButton(NavBarButton.NextArrow, false);
                    NavBar.LegacyShow(false, false);
                    StateManager.WaitFor(Delay(500));
                    break;

                case 7:
                    // ILQ_letsgo is matched by name in the AudioManager overrides below, which
                    // flash the next arrow while it plays.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickLetsGo));
                    EnableUserInput();

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

#endregion

        #region Audio Helper Methods

        /// <summary>
        /// Reacts to audio by its AudioName rather than by field; only ILQ_letsgo is handled,
        /// starting the next arrow's flash.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "ILQ_letsgo":
                    NavBar.StartFlashing(NavBarButton.NextArrow);
                    break;
            }
        }

        /// <summary>
        /// When ILQ_letsgo ends, the arrow stops flashing and the submit button's gray sprite is
        /// disposed.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "ILQ_letsgo":
                    _grayButton.Dispose();
                    NavBar.StopFlashing(NavBarButton.NextArrow);
                    break;
            }
        }
        /// <summary>
        ///     Records the player's answer selection
        /// </summary>
        private void AnswerSelected(object sender, PressEventArgs pressEventArgs)
        {
            // The index comes from Vars["index"], set in StoryPage case 1. For example, pressing
            // the second button sets 1, highlights it, unhighlights buttons 0 and 2 and replays
            // the answer B recording.
            _selectedAnswer = (int) ((ISprite) sender).Vars["index"];
            _answerButtons[_selectedAnswer].Highlight();
            for (var i = 0; i < _answerButtons.Count; i++)
            {
                if (i != _selectedAnswer)
                {
                    _answerButtons[i].Unhighlight();
                }
            }

            switch (_selectedAnswer)
            {
                case 0:
                    AudioManager.Play(_answerAAudio);
                    break;

                case 1:
                    AudioManager.Play(_answerBAudio);
                    break;

                case 2:
                    AudioManager.Play(_answerCAudio);
                    break;
            }
            // Enables and lights the submit button and registers ILQ_12 as the last instruction;
            // with an answer now chosen, that audio's Started handler flashes the submit button.
            _submitButton.StopFlashing();
            _submitButton.Highlight();
            _submitButton.Enable();
            AudioManager.SetLastInstruction(_clickHere);
        }

        /// <summary>
        ///     Swaps clickHere cue as appropriate for this activity.
        ///     This clickHere plays when the student clicks the wrong answer.
        /// </summary>
        private void IncorrectClickHereAudioOnStarted(object sender, AudioEventArgs audioEventArgs)
        {
            // _selectedAnswer decides what flashes: with a choice pending it is the submit button,
            // and after IncorrectAnswer resets it to -1 it is the correct answer button.
            if (_selectedAnswer != -1)
            {
                //If an answer is selected, flash the submit button.
                _submitButton.StartFlashing();
                return;
            }

            _answerButtons[_correctAnswerIndex].StartFlashing();
        }

        private void IncorrectClickHereAudioOnStopped(object sender, AudioEventArgs audioEventArgs)
        {
            // With an answer selected the submit button is left flashing; otherwise the correct
            // answer's flash stops and it stays highlighted.
            if (_selectedAnswer != -1)
            {
                //If an answer is selected, flash the submit button.
                _submitButton.StartFlashing();
                return;
            }

            _answerButtons[_correctAnswerIndex].StopFlashing();
            _answerButtons[_correctAnswerIndex].Highlight();
        }
#endregion
    }
}
