/*
 * Runs a three-question lesson on inferential questions as a state machine. Each [State] method is
 * dispatched with the current interaction number and steps through its cases, waiting on audio,
 * video or delays, until a press handler or a final case calls GoToState. Introduction plays the
 * opening videos and builds the shared submit button. SetupPagesAndQuestion rebuilds the pages,
 * question and answer buttons for _currentQuestionIndex and routes to that question's path.
 * Submit, answer and brain presses choose the next state from _selectedAnswer, _correctAnswerIndex
 * and _beenTo1StIncorrectAnswer; the first two correct-answer states advance the index and return
 * to setup, and the third ends with a closing video.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.LookInTheBook;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.DynamicDataPOCOs.English;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.StaticData;

namespace Imagine.Activities.IntroToInferentialQuestions
{
    /// <summary>
    /// Marks the activity for the Ell product and the visible release level; nothing inside the
    /// class reads these attributes.
    /// </summary>
    [ProductFeature(Product.Ell)]
    [ActivityVisibility(ReleaseLevel.Visible, ReleaseVisibility.Ell)]
    public class IntroToInferentialQuestions : Activity
    {
        /// <summary>
        /// State ids bound to the state methods through the [State] attribute and passed to
        /// StateManager.GoToState; the numbers are keys, not an order of play. Question 1 runs
        /// ShowQuestionAndAnswers, Question1Instructions, ReadBookToStudent,
        /// Question1InstructionsForLookInBrain, Question1LookInBrain, then Question1ChooseAnswer.
        /// Question 2 runs ReadBookToStudent, ShowQuestionAndAnswers, then Question2ChooseAnswer.
        /// Question 3 runs Question3Instructions, ShowQuestionAndAnswers, then
        /// Question3ChooseAnswer.
        /// </summary>
        protected const int IntroductionState = 1;
        protected const int SetupPagesAndQuestionState = 2;
        protected const int ShowQuestionAndAnswersState = 3;
        protected const int Question1InstructionsState = 4;
        protected const int Question1InstructionsForLookInBrainState = 5;
        protected const int ReadBookToStudentState = 6;
        protected const int Question3InstructionsState = 7;
        protected const int Question1ChooseAnswerState = 8;
        protected const int Question2ChooseAnswerState = 9;
        protected const int Question3ChooseAnswerState = 10;
        protected const int Question1LookInBrainState = 11;
        protected const int Question1IncorrectAnswerState = 12;
        protected const int Question1CorrectAnswerState = 13;
        protected const int Question2ExtraHelpState = 14;
        protected const int Question2IncorrectAnswerState = 15;
        protected const int Question2CorrectAnswerState = 16;
        protected const int Question3FirstIncorrectState = 17;
        protected const int Question3SecondIncorrectState = 18;
        protected const int Question3CorrectAnswerState = 19;
        /// <summary>
        /// Layout for the question and answer rows: the question text sits at (129, 314) and is 500
        /// wide, each answer text is 440 + 33 = 473 wide inside its button, and both use font size
        /// 24.
        /// </summary>
        private const int QuestionX = 129;
        private const int QuestionY = 314;
        private const int QuestionWidth = 500;
        private const int AnswerWidth = 440;
        private const int AnswerLetterWidth = 33;
        private const int QuestionTextSize = 24;
        /// <summary>
        /// Pause passed to Delay after a page frame is highlighted and before the page is enlarged,
        /// and in a few other steps that need a short gap.
        /// </summary>
        private const int DelayTime = 500;
        /// <summary>
        /// Thumbnails sit at z 5; a page being read is raised to 10 so its enlarged 300x300 form
        /// covers the neighbouring thumbnails.
        /// </summary>
        private const int NormalPageZIndex = 5;
        private const int ReadingPageZIndex = 10;
        /// <summary>
        /// Thumbnail positions of the three pages, 225 apart along the top, followed by the
        /// positions each page jumps to while it is enlarged and read; both arrays are indexed by
        /// page number 0 to 2.
        /// </summary>
        private readonly Point[] _miniPagesLoc = { new Point(75, 25), new Point(300, 25), new Point(525, 25) };
        private readonly Point[] _miniPagesReadLoc = { new Point(50, 50), new Point(250, 70), new Point(450, 50) };
        private readonly Point _questionBoxLoc = new Point(59, 211);
        /// <summary>
        /// Y of each answer button row, indexed by answer 0 (A) to 2 (C); setup reads exactly these
        /// three entries.
        /// </summary>
        private readonly int[] _answersY = { 364, 405, 445 };
        /// <summary>
        /// Per-dataset question content (question text, pages, answers, correct letters, target
        /// words), loaded once in the constructor and indexed by _currentQuestionIndex everywhere
        /// else.
        /// </summary>
        private readonly IntroToInferentialQuestionsData _introToInferentialQuestionsData;
        private readonly Color _textHighlightColor = Colors.OrangeRed;
        /// <summary>
        /// Index of the answer the student has picked, or -1 for none. The submit handler returns
        /// early on -1, and the incorrect-answer states reset it to -1 so later click-here prompts
        /// flash the correct answer instead of the submit button.
        /// </summary>
        private int _selectedAnswer = -1;
        /// <summary>
        /// Which of the three questions is active, 0 to 2. Only Question1CorrectAnswer and
        /// Question2CorrectAnswer raise it, and any value above 2 makes the routing switches throw.
        /// </summary>
        private int _currentQuestionIndex;
        /// <summary>
        /// Set by the incorrect-answer states and cleared at the start of every setup. Only
        /// question 3's submit routing reads it, so the first wrong pick there goes to
        /// Question3FirstIncorrect and any later one to Question3SecondIncorrect.
        /// </summary>
        private bool _beenTo1StIncorrectAnswer;
        /// <summary>
        /// Page wrappers, one per page of the current question, each built from the matching _pages
        /// graphic and an IText holding that page's text.
        /// </summary>
        private Page[] _miniPages;
        /// <summary>
        /// Text layout indexed as [dataset - 1][question][page]: two datasets, three questions,
        /// three pages each. Location1, Width1 and FontSize1 are applied to the 200x200 thumbnail,
        /// Location2, Width2 and FontSize2 to the 300x300 enlarged page, and Color sets the text
        /// color once in setup. Example: dataset 2, question 1 (index 0), page 2 reads the second
        /// entry of the first inner group of the second outer group.
        /// </summary>
        private readonly BookTextOptions[][][] _bookTextProps =
        {
            new[]
            {
                new[]
                {
                    new BookTextOptions(new Point(25, 25), new Point(25, 25), 190, 290, 8, 14, Colors.Black),
                    new BookTextOptions(new Point(25, 25), new Point(25, 25), 190, 290, 8, 14, Colors.Black),
                    new BookTextOptions(new Point(25, 25), new Point(37.5, 37.5), 190, 290, 8, 14, Colors.Black)
                },
                new[]
                {
                    new BookTextOptions(new Point(75, 75), new Point(75, 75), 190, 290, 8, 14, Colors.White),
                    new BookTextOptions(new Point(7, 125), new Point(20, 186), 190, 290, 9, 14, Colors.Black),
                    new BookTextOptions(new Point(7, 125), new Point(7, 186), 190, 290, 9, 14, Colors.Black)
                },
                new[]
                {
                    new BookTextOptions(Point.Origin, new Point(5, 2), 190, 290, 12, 16, Colors.Black),
                    new BookTextOptions(new Point(70, 15), new Point(105, 15), 190, 290, 12, 16, Colors.Black),
                    new BookTextOptions(new Point(30, 15), new Point(30, 15), 190, 290, 12, 16, Colors.Black)
                }
            },
            new[]
            {
                new[]
                {
                    new BookTextOptions(new Point(12, 5), new Point(4, 5), 170, 295, 8, 14, Colors.Black),
                    new BookTextOptions(new Point(12, 125), new Point(12, 182), 170, 290, 8, 14, Colors.White),
                    new BookTextOptions(new Point(28, 125), new Point(25, 178), 160, 260, 8, 14, Colors.White)
                },
                new[]
                {
                    new BookTextOptions(new Point(5, 119), new Point(5, 184), 190, 290, 8, 12, Colors.Black),
                    new BookTextOptions(new Point(5, 119), new Point(5, 178), 190, 290, 8, 12, Colors.Black),
                    new BookTextOptions(new Point(5, 119), new Point(5, 184), 190, 290, 8, 12, Colors.Black)
                },
                new[]
                {
                    new BookTextOptions(Point.Origin, new Point(5, 2), 190, 290, 12, 16, Colors.Black),
                    new BookTextOptions(new Point(70, 15), new Point(105, 15), 190, 290, 12, 16, Colors.Black),
                    new BookTextOptions(new Point(30, 15), new Point(30, 15), 190, 290, 12, 16, Colors.Black)
                }
            }
        };
        /// <summary>
        /// Graphics are created in different states. _brains is recreated for questions 1 and 2.
        /// _inferentialIcon is made in Question1CorrectAnswer and later shown again by the question
        /// 2 and 3 correct-answer states.
        /// </summary>
        private IGraphic _background;
        private IGraphic _inferentialText;
        private IGraphic _inferentialTextHighlight;
        private IGraphic _questionBox;
        private IGraphic _inferentialIcon;
        private IGraphic _grayButton;
        private IGraphic _brains;
        private IGraphic _thinkingBubble;
        private IGraphic _thinkingBubbleHi;
        private IGraphic _rightThoughtBubble;
        private IGraphic _rightThoughtBubbleHi;
        private IGraphic _leftThoughtBubble;
        private IGraphic _leftThoughtBubbleHi;
        /// <summary>
        /// One graphic per page of the current question, disposed and refilled by each setup.
        /// </summary>
        private IGraphic[] _pages;
        private IButtonSprite _submitButton;
        /// <summary>
        /// Two looping thought-bubble animations for question 1. The array is allocated in the
        /// brain's press handler, before Question1LookInBrain fills it.
        /// </summary>
        private IAnimation[] _thoughtBubbles;
        /// <summary>
        /// Recreated in every setup, so press handlers attached to the old buttons go away with
        /// them.
        /// </summary>
        private readonly List<IButtonSprite> _answerButtons = new List<IButtonSprite>();
        private IVideo _introVideo;
        private IVideo _alexVideo;
        private IVideo _endVideo;
        private IText _question;
        private IText[] _answersText;
        /// <summary>
        /// Audio clips are loaded by asset name in the state that first needs them and may be
        /// reused later. For example, ITIQ_17 and ClickWhenDone are loaded only in
        /// Question1ChooseAnswer but are also played by the question 2 and 3 states.
        /// </summary>
        private IAudio _clickHereWhenDoneAudio;
        private IAudio _incorrectAudio;
        private IAudio _clickHereAudio;
        private IAudio _clickHereToSeeHowToAnswerAudio;
        private IAudio _questionAudio;
        private IAudio _answerAAudio;
        private IAudio _answerBAudio;
        private IAudio _answerCAudio;
        private IAudio _questionPromptAudio;
        private IAudio _lookAtThisThesePagesAudio;
        private IAudio _page1Audio;
        private IAudio _page2Audio;
        private IAudio _page3Audio;
        private IAudio _chooseTheBestAnswerAudio;
        private IAudio _thinking1Audio;
        private IAudio _thinking2Audio;
        private IAudio _thinking3Audio;
        private IAudio _thinking4Audio;
        private IAudio _thinking5Audio;
        private IAudio _nowYouAnswerThisQuestionAudio;
        private IAudio _ifYouWantExtraHelpClickHereAudio;
        private IAudio _rightBubbleAudio;
        private IAudio _leftBubbleAudio;
        private IAudio _noThatsNotRightAudio;
        private IAudio _rightAudio;
        private IAudio _thatsTheTrickToAnsweringInferentialQuestions;
        private IAudio _youLookInTheBookAndYouDoYourOwnThinkingAudio;
        private IAudio _nowYouTryTheNextQuestionAudio;
        private IAudio _thinkingBubble1Audio;
        private IAudio _thinkingBubble2Audio;
        private IAudio _theRightAnswerIsAudio;
        private IAudio _incorrectFeedback1AAudio;
        private IAudio _incorrectFeedback1BAudio;
        private IAudio _incorrectFeedback2AAudio;
        private IAudio _greatAudioAudio;
        private IAudio _youLookedInTheBookAndYouThoughtAboutItAudio;
        private IAudio _correctFeeback1Audio;
        private IAudio _correctFeeback2Audio;
        private IAudio _tryOneMoreQuestionAudio;
        private IAudio _rememberThisIsAnInferentialQuestionAudio;
        private IAudio _youLookInTheBookAndYouThinkAboutItAudio;
        private IAudio _letsLookBackAtTheStoryFirstAudio;
        private IAudio _textToHighlight1Audio;
        private IAudio _textToHighlight2Audio;
        private IAudio _nowUseYourBrainThinkAboutItAudio;
        private IAudio _chooseTheRightAnswerAudio;
        private IAudio _clickLetsGo;
        /// <summary>
        /// True once any answer has been picked; it stops ITIQ_17 and ITIQ_58 from highlighting
        /// every answer while they play.
        /// </summary>
        private bool _answerSelected;
        /// <summary>
        /// 0, 1 or 2, set in setup from the data's correct letter.
        /// </summary>
        private int _correctAnswerIndex;

        /// <summary>
        /// Test accessors exposing private fields to subclasses. Test_BrainGraphic returns the same
        /// field as Test_Brains, and Test_LiteralText the same as Test_InferentialText.
        /// </summary>
        protected IGraphic Test_InferentialText { get { return _inferentialText; } }

        protected IGraphic Test_Brains { get { return _brains; } }

        protected IGraphic[] Test_Pages { get { return _pages; } }

        protected List<IButtonSprite> Test_AnswerButtons { get { return _answerButtons; } }

        protected IButtonSprite Test_SubmitButton { get { return _submitButton; } }

        protected IGraphic Test_BrainGraphic { get { return _brains; } }

        protected IGraphic Test_LiteralText { get { return _inferentialText; } }

        protected IText[] Test_AnswersText { get { return _answersText; } }

        protected int Test_currentQuestionIndex { get { return _currentQuestionIndex; } }

        protected IntroToInferentialQuestionsData Test_introToInferentialQuestionsData { get { return _introToInferentialQuestionsData; } }

        #region Constructor

        /// <summary>
        /// DataSet comes from the base Activity and picks which data set the provider returns. It
        /// also indexes _bookTextProps as DataSet - 1, which has entries only for 1 and 2.
        /// </summary>
        public IntroToInferentialQuestions(ActivityDependencies dependencies)
            : base(dependencies)
        {
            //This "_introToInferentialQuestionsData" is used to gather dynamic data that needs to be displayed onto the state interactions.
            _introToInferentialQuestionsData = new IntroToInferentialQuestionsDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
        }

        #endregion

        #region States

        [State(IntroductionState)]
        public void Introduction()
        {
            // Any interaction past the last case repeats, so the state idles until a press handler
            // calls GoToState; every state method here follows this pattern.
            switch (StateManager.Interaction)
            {
                // Loads the background, the inferential text button with its highlight graphic,
                // and the intro video. The ITIQ_1 instruction flashes the text button while it
                // plays and leaves it highlighted when it stops.
                case 0:
                    DisableUserInput(true);

                    _background = InitializeGraphic("main_background", null, false);
                    _inferentialText = InitializeGraphic("text_inferential", null, false);
                    _inferentialTextHighlight = InitializeGraphic("text_inferential_hi", null, false);
                    _introVideo = InitializeVideo("ITIQ_intro");

                    _clickHereToSeeHowToAnswerAudio = InitializeAudio("ITIQ_1", AudioType.Static, AudioRequirement.Mandatory);
                    _clickHereToSeeHowToAnswerAudio.Started += delegate(object sender, AudioEventArgs args)
                    {
                        _inferentialText.StartFlashing();
                    };
                    _clickHereToSeeHowToAnswerAudio.Stopped += delegate(object sender, AudioEventArgs args)
                    {
                        _inferentialText.StopFlashing();
                        _inferentialText.Highlight();
                    };
                    break;
                
                case 1:
                    // Attaching the highlight sprite here is what the Highlight call in the ITIQ_1
                    // Stopped handler later shows.
                    _inferentialText.HighlightSprite = _inferentialTextHighlight;

                    DisableUserInput(true);
                    _background.Location = new Point(0, 0);
                    // The video is resized to the 800x600 screen and placed at the origin before
                    // it plays in the next interaction.
                    _introVideo.Resize(800, 600, true);
                    _introVideo.Height = 600;
                    _introVideo.Location = new Point(0, 0);
                    break;

                case 2:
                    // Waits for the intro video to finish playing before interaction 3 disposes
                    // it.
                    StateManager.WaitFor(_introVideo.Play());
                    break;

                case 3:
                    _introVideo.Dispose();
                    break;

                case 4:
                    // The second video is loaded and played in separate interactions, like the
                    // intro.
                    _alexVideo = InitializeVideo("ITIQ_alex_anim_1");
                    break;

                case 5:
                    _alexVideo.Location = new Point(0, 0);
                    StateManager.WaitFor(_alexVideo.Play());
                    break;

                case 6:
                    _alexVideo.Dispose();
                    _inferentialText.Location = new Point(134, 168);
                    // Pressing the inferential text cuts off any playing instruction and starts
                    // setup for question 1 (index 0). The handler stays attached, but setup
                    // disposes this graphic in its first step.
                    _inferentialText.Pressed += delegate

                    {
                        AudioManager.InterruptAllAudio();
                        StateManager.GoToState(SetupPagesAndQuestionState);
                    };
                    
                    break;

                case 7:
                    // This PlayInstruction is not waited on, so the text button is enabled and the
                    // submit button built while ITIQ_1 plays.
                    AudioManager.PlayInstruction(_clickHereToSeeHowToAnswerAudio);
                    _inferentialText.Enable();
                    // The submit button is created once here and reused for all three questions;
                    // setup moves it. Its GraySprite is the submitGray graphic, hidden for now.
                    _submitButton = InitializeButtonSprite("submitButton", "submitHi", "submitDown", null, true);
                    _grayButton = InitializeGraphic("submitGray", _submitButton, false);
                    _grayButton.Visible = false;
                    _submitButton.GraySprite = _grayButton;

                    // Routes a submission by question index and by whether the pick matches
                    // _correctAnswerIndex. Example: on question 3 (index 2) with correct answer B
                    // (1) and pick A (0), a first wrong submission goes to Question3FirstIncorrect
                    // because _beenTo1StIncorrectAnswer is still false, and the next wrong one
                    // goes to Question3SecondIncorrect.
                    _submitButton.Pressed += delegate

                                                     {
                        // With no answer chosen there is nothing to submit yet.
                        if (_selectedAnswer == -1)
                            return;
                        // The button's flashing and highlight are cleared and it is disabled
                        // before leaving, so it cannot be submitted again until a later state
                        // ungrays and enables it.
                        _submitButton.StopFlashing();
                        _submitButton.Unhighlight();
                        _submitButton.Disable(true);
                        int nextState;
                        switch (_currentQuestionIndex)
                        {
                            case 0:
                                nextState = _selectedAnswer == _correctAnswerIndex
                                                ? Question1CorrectAnswerState
                                                : Question1IncorrectAnswerState;
                                break;

                            case 1:
                                nextState = _selectedAnswer == _correctAnswerIndex
                                                ? Question2CorrectAnswerState
                                                : Question2IncorrectAnswerState;
                                break;

                            case 2:
                                nextState = _selectedAnswer == _correctAnswerIndex
                                                ? Question3CorrectAnswerState
                                                : !_beenTo1StIncorrectAnswer
                                                      ? Question3FirstIncorrectState
                                                      : Question3SecondIncorrectState;
                                break;

                            default:
                                throw new ArgumentOutOfRangeException(
                                    string.Format("The question index: {0} was not handled.", _currentQuestionIndex));
                        }
                        StateManager.GoToState(nextState);
                    };
                    break;

                case 8:
                    // Opens input so the inferential text can be pressed; every state that waits
                    // for the student passes 15000 and false the same way.
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
 
        [State(SetupPagesAndQuestionState)]
        public void SetupPagesAndQuestion()
        {
            switch (StateManager.Interaction)
            {
                // Clears the question-3 wrong-answer flag. It disposes the intro's inferential
                // text only the first time, because the field is nulled afterward.
                case 0: //Just unload text
                    _beenTo1StIncorrectAnswer = false;
                    if (_inferentialText != null)
                    {
                        _inferentialText.Dispose();
                        _inferentialText = null;
                    }
                    // The question box, the ITIQ_12 click-here prompt and the incorrect beep are
                    // shared by all questions, so they load only for index 0.
                    if (_currentQuestionIndex == 0)
                    {
                        _questionBox = InitializeGraphic("question_box", null, false);
                        _clickHereAudio = InitializeAudio("ITIQ_12", AudioType.Dynamic, AudioRequirement.Mandatory);

                        //Load the shared sfx beep that is played when the student answers the question incorrectly
                        _incorrectAudio = InitializeAudio("Incorrect", AudioType.Sfx, AudioRequirement.Mandatory);
                    }

                    //Load the correct audios for the question
                    _questionAudio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "QuestionAudio", AudioType.Static, AudioRequirement.Mandatory);
                    // Asset names follow the 1-based question number: index 1 loads
                    // Q2QuestionAudio, Q2AnswerAAudio, Q2AnswerBAudio and Q2AnswerCAudio.
                    _answerAAudio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "AnswerAAudio", AudioType.Static, AudioRequirement.Mandatory);
                    _answerBAudio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "AnswerBAudio", AudioType.Static, AudioRequirement.Mandatory);
                    _answerCAudio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "AnswerCAudio", AudioType.Static, AudioRequirement.Mandatory);
                    break;

                case 1: 
                    
                    // Input stays off while setup builds and lays out the question; the choose and
                    // help states turn it back on.
                    DisableUserInput(true);
                    
                    //Store the correct answer based on the dynamic data
                    switch (_introToInferentialQuestionsData.QuestionDatas[_currentQuestionIndex].CorrectAnswerLetter)
                    {
                        // Maps the data's letter to a button index: A to 0, B to 1, C to 2. Any
                        // other value leaves the index from the previous question in place, or 0
                        // before the first.
                        case "A" :
                            _correctAnswerIndex = 0;
                            break;
                        case "B" :
                            _correctAnswerIndex = 1;
                            break;
                        case "C" :
                            _correctAnswerIndex = 2;
                            break;
                    }

                    // The submit button is drawn one level above the question box and placed at
                    // (600, 393). This reads _questionBox, so it depends on question 1's setup
                    // having created it.
                    _submitButton.ZIndex = _questionBox.ZIndex + 1;
                    _submitButton.Location = new Point(600, 393);
                    //Check if pages and answers are in memory, unload if they are
                    if (_pages != null)
                        foreach (IGraphic page in _pages)
                            page.Dispose();
                    // Pages and answer texts from the previous question are disposed before new
                    // ones are made; on question 1 both arrays are still null, so nothing is
                    // disposed.
                    if (_answersText != null)
                        foreach (IText answer in _answersText)
                            answer.Dispose();
                    

                    // One page graphic per entry in the data's Pages, named by question and
                    // 1-based page number, e.g. Q2Page3Graphic for index 1, page 3. Each gets the
                    // page_hi frame placed at (-13.5, -13.5), the same offset
                    // MakePageHighlightRegularSize uses.
                    _pages = new IGraphic[_introToInferentialQuestionsData.QuestionDatas[_currentQuestionIndex].Pages.Count];
                    for (int i = 0; i < _introToInferentialQuestionsData.QuestionDatas[_currentQuestionIndex].Pages.Count; i++)
                    {
                        _pages[i] = InitializeGraphic("Q" + (_currentQuestionIndex + 1) + "Page" + (i+1) + "Graphic", null, false);
                        IGraphic pageHighlight = InitializeGraphic("page_hi", _pages[i], false);
                        _pages[i].HighlightSprite = pageHighlight;
                        _pages[i].HighlightSprite.Location = new Point(-13.5, -13.5);
                        _pages[i].ZIndex = NormalPageZIndex;
                    }

                    // The wrappers below use the fixed keys Page1 to Page3 and _pages[0..2], so
                    // each question needs those three page entries. A page's text is used only
                    // when its ShowText is set; otherwise the wrapper gets an empty string.
                    _miniPages = new Page[_introToInferentialQuestionsData.QuestionDatas[_currentQuestionIndex].Pages.Count];

                    var text1 = _introToInferentialQuestionsData.QuestionDatas[_currentQuestionIndex].Pages["Page1"].ShowText
                                    ? _introToInferentialQuestionsData.QuestionDatas[_currentQuestionIndex].Pages
                                          ["Page1"].Text
                                    : "";
                    var text2 = _introToInferentialQuestionsData.QuestionDatas[_currentQuestionIndex].Pages["Page2"].ShowText
                                    ? _introToInferentialQuestionsData.QuestionDatas[_currentQuestionIndex].Pages
                                          ["Page2"].Text
                                    : "";
                    var text3 = _introToInferentialQuestionsData.QuestionDatas[_currentQuestionIndex].Pages["Page3"].ShowText
                                    ? _introToInferentialQuestionsData.QuestionDatas[_currentQuestionIndex].Pages
                                          ["Page3"].Text
                                    : "";

                    // Each page text starts at its thumbnail font size (FontSize1) for the current
                    // dataset, question and page.
                    _miniPages[0] = new Page(_pages[0], null, InitializeText(text1, _bookTextProps[DataSet-1][_currentQuestionIndex][0].FontSize1));
                    _miniPages[1] = new Page(_pages[1], null, InitializeText(text2, _bookTextProps[DataSet-1][_currentQuestionIndex][1].FontSize1));
                    _miniPages[2] = new Page(_pages[2], null, InitializeText(text3, _bookTextProps[DataSet-1][_currentQuestionIndex][2].FontSize1));

                    _questionBox.Location = new Point(_questionBoxLoc.X, _questionBoxLoc.Y);
                    //Add the question dynamic data
                    _question = InitializeText(_introToInferentialQuestionsData.QuestionDatas[_currentQuestionIndex].QuestionText, QuestionTextSize);
                    _question.Width = QuestionWidth;
                    _question.Location = new Point(QuestionX, QuestionY);
                    _question.SetHighlightColor(_textHighlightColor);
                    _answersText = new IText[3];

                    //Check if answer buttons are in memory, unload if they are
                    foreach (IButtonSprite button in _answerButtons)
                        button.Dispose();
                    // Buttons are disposed and rebuilt rather than reused, so handlers such as
                    // AnswerSelected, IncorrectToCorrect or question 3's anonymous one do not
                    // carry over to the next question.
                    _answerButtons.Clear();
                    for (int i = 0; i < _answersText.Length; i++)
                    {
                        // Each answer button gets the AnswerButtonDim graphic as its gray sprite,
                        // hidden at the button's origin.
                        var answerButton = InitializeButtonSprite("AnswerButton", "AnswerButtonHighlight", null, null, true);
                        var GarySprite = InitializeGraphic("AnswerButtonDim", answerButton, false);
                        answerButton.GraySprite = GarySprite;
                        answerButton.GraySprite.Location = Point.Origin;
                        answerButton.GraySprite.Visible = false;
                        
                        _answerButtons.Add(answerButton);
                    }

                    for (int j = 0; j < _answerButtons.Count; j++)
                    {
                        // The index stored in Vars is how AnswerSelected learns which answer was
                        // pressed. Each answer text is a child of its button at (10, 0), 473 wide
                        // and centered vertically; button j sits at y _answersY[j], e.g. answer C
                        // at (129, 445).
                        _answerButtons[j].Vars["index"] = j;
                        _answerButtons[j].Pressed += AnswerSelected;
                        _answerButtons[j].Location = new Point(QuestionX, _answersY[j]);
                        _answersText[j] = InitializeText(_introToInferentialQuestionsData.QuestionDatas[_currentQuestionIndex].Answers[j] , QuestionTextSize, _answerButtons[j]);
                        _answersText[j].Location = new Point(10, 0);
                        _answersText[j].Width = AnswerWidth + AnswerLetterWidth;
                        _answersText[j].SetColor(Colors.Black);
                        _answersText[j].SetHighlightColor(_textHighlightColor);
                        _answersText[j].VerticalContentAlignment = VerticalContentAlignment.Center;
                    }
                    //Hides everything created
                    foreach (LookInTheBook.Page miniPage in _miniPages)
                        miniPage.PageBackground.Visible = false;
                    // Everything built here starts hidden. ShowQuestionAndAnswers reveals the
                    // question and answers, and the pages are shown by Question1Instructions,
                    // ReadBookToStudent or Question3Instructions.
                    _question.Visible = false;
                    foreach (IButtonSprite answerButton in _answerButtons)
                        answerButton.Visible = false;
                    _submitButton.Visible = false;
                    break;

                case 2:
                    // Lays the three thumbnails out at 200x200 with their small-page font size,
                    // width, text location and color for this dataset and question. The text takes
                    // the page's z of 5.
                    for (int i = 0; i < _miniPages.Length; i++)
                    {
                        _miniPages[i].PageBackground.Location = _miniPagesLoc[i];
                        _miniPages[i].PageBackground.ZIndex = NormalPageZIndex;
                        _miniPages[i].SetPageAndTextSize(200,200, _bookTextProps[DataSet - 1][_currentQuestionIndex][i].FontSize1, _bookTextProps[DataSet - 1][_currentQuestionIndex][i].Width1);
                        _miniPages[i].PageText.ZIndex = _miniPages[i].PageBackground.ZIndex;
                        _miniPages[i].PageText.Location = _bookTextProps[DataSet - 1][_currentQuestionIndex][i].Location1;
                        _miniPages[i].PageText.SetHighlightColor(_textHighlightColor);
                        _miniPages[i].PageText.SetColor(_bookTextProps[DataSet - 1][_currentQuestionIndex][i].Color);
                    }
                    break;

                case 3:
                    int nextState;
                    // Question 1 shows the question before reading the pages, question 2 reads the
                    // pages first, and question 3 shows its pages and then the question.
                    switch (_currentQuestionIndex)
                    {
                        case 0:
                            nextState = ShowQuestionAndAnswersState;
                            break;
                        case 1:
                            nextState = ReadBookToStudentState;
                            break;
                        case 2:
                            nextState = Question3InstructionsState;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException(
                                string.Format("The question index: {0} was not handled.", _currentQuestionIndex));

                    }
                    StateManager.GoToState(nextState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(ShowQuestionAndAnswersState)]
        public void ShowQuestionAndAnswers()
        {
            switch (StateManager.Interaction)
            {
                // Reveals the question, answers and submit button, then reads the question and
                // each answer in turn, highlighting the item being read. Each WaitFor holds the
                // next step until that audio ends.
                case 0:
                    _question.Visible = true;
                    foreach (var answerButton in _answerButtons)
                        answerButton.Visible = true;

                    _submitButton.Visible = true;
                    _submitButton.Ungray();
                    _question.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_questionAudio));
                    break;
                case 1:
                    _question.Unhighlight();
                    _answerButtons[0].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_answerAAudio));
                    break;
                case 2:
                    _answerButtons[0].Unhighlight();
                    _answerButtons[1].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_answerBAudio));
                    break;
                case 3:
                    _answerButtons[1].Unhighlight();
                    _answerButtons[2].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_answerCAudio));
                    break;
                case 4:
                    _answerButtons[2].Unhighlight();
                    break;

                case 5:
                    int nextState;
                    // Next step by question: question 1 goes on to its instructions, and questions
                    // 2 and 3 go on to choosing an answer; any other index throws.
                    switch (_currentQuestionIndex)
                    {
                        case 0:
                            nextState = Question1InstructionsState;
                            break;
                        case 1:
                            nextState = Question2ChooseAnswerState;
                            break;
                        case 2:
                            nextState = Question3ChooseAnswerState;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException(
                                string.Format("The question index: {0} was not handled.", _currentQuestionIndex));
                    }
                    StateManager.GoToState(nextState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        
        [State(Question1InstructionsState)]
        public void Question1Instructions()
        {
            switch (StateManager.Interaction)
            {
                // Shows the pages hidden in setup; the prompt audio is loaded here and played
                // next.
                case 0:
                    foreach (LookInTheBook.Page miniPage in _miniPages)
                        miniPage.PageBackground.Visible = true;
                    _questionPromptAudio = InitializeAudio("Q1QuestionPromptAudio", AudioType.Dynamic, AudioRequirement.Mandatory);
                    break;

                case 1:
                    // Highlights the data's target word in the question while the prompt plays,
                    // and loads the pages prompt during that wait.
                    _question.HighlightText(_introToInferentialQuestionsData.QuestionDatas[_currentQuestionIndex].QuestionTargetWord, 1);
                    StateManager.WaitFor(AudioManager.Play(_questionPromptAudio));
                    _lookAtThisThesePagesAudio = InitializeAudio("Q1TargetPagePromptAudio", AudioType.Static, AudioRequirement.Mandatory);
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_lookAtThisThesePagesAudio));
                    break;

                case 3:
                    // Reading the pages for question 1 ends in
                    // Question1InstructionsForLookInBrain.
                    StateManager.GoToState(ReadBookToStudentState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Question1InstructionsForLookInBrainState)]
        public void Question1InstructionsForLookInBrain()
        {
            switch (StateManager.Interaction)
            {
                // Loads the three thinking clips for this question, e.g. Q1Thinking1Audio to
                // Q1Thinking3Audio for index 0.
                case 0:
                    foreach (LookInTheBook.Page miniPage in _miniPages)
                        miniPage.PageBackground.Visible = true;

                    _thinking1Audio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "Thinking1Audio",
                                                         AudioType.Static, AudioRequirement.Mandatory);
                    _thinking2Audio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "Thinking2Audio",
                                                         AudioType.Static, AudioRequirement.Mandatory);
                    _thinking3Audio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "Thinking3Audio",
                                                         AudioType.Static, AudioRequirement.Mandatory);
                    break;

                case 1:
                    // The brain is created hidden at (260, 30) while the first two thinking clips
                    // play as one sequence.
                    _brains = InitializeGraphic("brain", null, false);
                    _brains.HighlightSprite = InitializeGraphic("brain_hi", _brains, false);
                    _brains.Location = new Point(260, 30);
                    _brains.Visible = false;

                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_thinking1Audio, _thinking2Audio)));
                    break;

                case 2:
                    // Dataset 1 hides pages 1 and 2. Dataset 2 hides page 3 and slides page 2 into
                    // page 3's thumbnail slot over 1000. Question1ChooseAnswer later shows the
                    // pages left visible here.
                    if (DataSet == 1)
                    {
                        _miniPages[0].PageBackground.Visible = false;
                        _miniPages[1].PageBackground.Visible = false;
                    }

                    else if (DataSet == 2)
                    {
                        _miniPages[2].PageBackground.Visible = false;
                        StateManager.WaitFor(_miniPages[1].PageBackground.MoveTo(_miniPagesLoc[2], 1000));
                    }

                    StateManager.WaitFor(AudioManager.Play(_thinking3Audio));
                    // From now on the click-here prompt flashes the brain while it plays and
                    // leaves it highlighted. The brain's press handler removes both handlers.
                    _clickHereAudio.Started += ClickHereOnBrainAudioOnStarted;
                    _clickHereAudio.Stopped += ClickHereOnBrainAudioOnStopped;
                    break;

                case 3:
                    _brains.Visible = true;
                    _brains.Enable();
                    // Pressing the brain allocates the two-slot bubble array that
                    // Question1LookInBrain fills. It also unhooks the brain flashing from ITIQ_12
                    // so later click-here prompts stop touching the brain, then moves on.
                    _brains.Pressed +=
                        delegate
                            {
                                _thoughtBubbles = new IAnimation[2];
                                _clickHereAudio.Started -= ClickHereOnBrainAudioOnStarted;
                                _clickHereAudio.Stopped -= ClickHereOnBrainAudioOnStopped;
                                
                                StateManager.GoToState(Question1LookInBrainState);
                            };

                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickHereAudio));
                    break;

                case 4:
                    // The brain stays highlighted while input is open, waiting for the press.
                    _brains.Highlight();
                    EnableUserInput(15000, false); ;

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(ReadBookToStudentState)]
        public void ReadBookToStudent()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Shows the three thumbnails; the audio clips below are loaded only for pages
                    // whose ReadPage is set.
                    foreach (LookInTheBook.Page miniPage in _miniPages)
                        miniPage.PageBackground.Visible = true;

                    break;
                case 1:
                    // A readable page gets its Q{n}Page{m}Audio clip, which highlights the whole
                    // page text while it plays and clears it on stop. A page without ReadPage
                    // keeps a null clip, and every later step for that page is skipped on that
                    // null.
                    if (_introToInferentialQuestionsData.QuestionDatas[_currentQuestionIndex].Pages["Page1"].
                            ReadPage)
                    {
                        _page1Audio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "Page1Audio",
                                                         AudioType.Static, AudioRequirement.Mandatory);
                        _page1Audio.Started +=
                            delegate(object sender, AudioEventArgs args)
                                {
                                    _miniPages[0].PageText.HighlightAllText();
                                };
                        _page1Audio.Stopped +=
                            delegate(object sender, AudioEventArgs args)
                                {
                                    _miniPages[0].PageText.UnHighlightAllText();
                                };
                    }

                    if (_introToInferentialQuestionsData.QuestionDatas[_currentQuestionIndex].Pages["Page2"].
                            ReadPage)
                    {
                        _page2Audio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "Page2Audio",
                                                         AudioType.Static, AudioRequirement.Mandatory);
                        _page2Audio.Started +=
                            delegate(object sender, AudioEventArgs args)
                                {
                                    _miniPages[1].PageText.HighlightAllText();
                                };
                        _page2Audio.Stopped +=
                            delegate(object sender, AudioEventArgs args)
                                {
                                    _miniPages[1].PageText.UnHighlightAllText();
                                };
                    }

                    if (_introToInferentialQuestionsData.QuestionDatas[_currentQuestionIndex].Pages["Page3"].
                            ReadPage)
                    {
                        _page3Audio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "Page3Audio",
                                                         AudioType.Static, AudioRequirement.Mandatory);
                        _page3Audio.Started +=
                            delegate(object sender, AudioEventArgs args)
                                {
                                    _miniPages[2].PageText.HighlightAllText();
                                };
                        _page3Audio.Stopped +=
                            delegate(object sender, AudioEventArgs args)
                                {
                                    _miniPages[2].PageText.UnHighlightAllText();
                                };
                    }
                    break;
                case 2:
                    // Pages are read in order 0, 1, 2, four interactions each. Each page's frame
                    // is highlighted and the state pauses, then the page is enlarged to 300x300 at
                    // its reading spot on z 10. Its clip is played, and finally the thumbnail is
                    // restored at z 5.
                    if (_page1Audio != null)
                    {
                        _pages[0].Highlight();
                        StateManager.WaitFor(Delay(DelayTime));
                    }
                    break;
                case 3:
                    if (_page1Audio != null)
                    {
                        // Enlarging swaps to the FontSize2, Width2 and Location2 values and grows
                        // the highlight frame so it still surrounds the bigger page.
                        _miniPages[0].SetPageAndTextSize(300, 300, _bookTextProps[DataSet - 1][_currentQuestionIndex][0].FontSize2, _bookTextProps[DataSet - 1][_currentQuestionIndex][0].Width2);
                        MakePageHighlightLargeSize(0);
                        _miniPages[0].PageBackground.Location = _miniPagesReadLoc[0];
                        _miniPages[0].PageText.Location = _bookTextProps[DataSet - 1][_currentQuestionIndex][0].Location2;
                        _miniPages[0].PageBackground.ZIndex = ReadingPageZIndex;
                        StateManager.WaitFor(Delay(200));
                    }
                    break;
                case 4:
                    if (_page1Audio != null)
                    {
                        StateManager.WaitFor(AudioManager.Play(_page1Audio));
                    }
                    break;
                case 5:
                    if (_page1Audio != null)
                    {
                        // Restoring mirrors the enlarge step with the FontSize1, Width1 and
                        // Location1 values, the regular frame and the thumbnail slot.
                        _pages[0].Unhighlight();
                        _miniPages[0].SetPageAndTextSize(200, 200, _bookTextProps[DataSet - 1][_currentQuestionIndex][0].FontSize1, _bookTextProps[DataSet - 1][_currentQuestionIndex][0].Width1);
                        MakePageHighlightRegularSize(0);
                        _miniPages[0].PageBackground.Location = _miniPagesLoc[0];
                        _miniPages[0].PageText.ZIndex = _miniPages[0].PageBackground.ZIndex;
                        _miniPages[0].PageText.Location = _bookTextProps[DataSet - 1][_currentQuestionIndex][0].Location1;
                        _miniPages[0].PageBackground.ZIndex = NormalPageZIndex;
                    }
                    break;
                case 6:
                    if (_page2Audio != null)
                    {
                        _pages[1].Highlight();
                        StateManager.WaitFor(Delay(DelayTime));
                    }
                    break;
                case 7:
                    if (_page2Audio != null)
                    {
                        _miniPages[1].SetPageAndTextSize(300, 300, _bookTextProps[DataSet - 1][_currentQuestionIndex][1].FontSize2, _bookTextProps[DataSet - 1][_currentQuestionIndex][1].Width2);
                        MakePageHighlightLargeSize(1);
                        _miniPages[1].PageBackground.Location = _miniPagesReadLoc[1];
                        _miniPages[1].PageText.Location = _bookTextProps[DataSet - 1][_currentQuestionIndex][1].Location2;
                        _miniPages[1].PageBackground.ZIndex = ReadingPageZIndex;
                        StateManager.WaitFor(Delay(200));
                    }
                    break;
                case 8:
                    if (_page2Audio != null)
                    {
                        StateManager.WaitFor(AudioManager.Play(_page2Audio));
                    }
                    break;
                case 9:
                    if (_page2Audio != null)
                    {
                        _pages[1].Unhighlight();
                        _miniPages[1].SetPageAndTextSize(200,200, _bookTextProps[DataSet - 1][_currentQuestionIndex][1].FontSize1, _bookTextProps[DataSet - 1][_currentQuestionIndex][1].Width1);
                        MakePageHighlightRegularSize(1);
                        _miniPages[1].PageBackground.Location = _miniPagesLoc[1];
                        _miniPages[1].PageText.ZIndex = _miniPages[1].PageBackground.ZIndex;
                        _miniPages[1].PageText.Location = _bookTextProps[DataSet - 1][_currentQuestionIndex][1].Location1;
                        _miniPages[1].PageBackground.ZIndex = NormalPageZIndex;
                    }
                    break;
                case 10:
                    if (_page3Audio != null)
                    {
                        _pages[2].Highlight();
                        StateManager.WaitFor(Delay(DelayTime));
                    }
                    break;
                case 11:
                    if (_page3Audio != null)
                    {
                        _miniPages[2].SetPageAndTextSize(300, 300, _bookTextProps[DataSet - 1][_currentQuestionIndex][2].FontSize2, _bookTextProps[DataSet - 1][_currentQuestionIndex][2].Width2);
                        MakePageHighlightLargeSize(2);
                        _miniPages[2].PageBackground.Location = _miniPagesReadLoc[2];
                        _miniPages[2].PageText.Location = _bookTextProps[DataSet - 1][_currentQuestionIndex][2].Location2;
                        _miniPages[2].PageBackground.ZIndex = ReadingPageZIndex;
                        StateManager.WaitFor(Delay(200));
                    }
                    break;
                case 12:
                    if (_page3Audio != null)
                    {
                        StateManager.WaitFor(AudioManager.Play(_page3Audio));
                    }
                    break;
                case 13:
                    if (_page3Audio != null)
                    {
                        _pages[2].Unhighlight();
                        _miniPages[2].SetPageAndTextSize(200, 200, _bookTextProps[DataSet - 1][_currentQuestionIndex][2].FontSize1, _bookTextProps[DataSet - 1][_currentQuestionIndex][2].Width1);
                        MakePageHighlightRegularSize(2);
                        _miniPages[2].PageBackground.Location = _miniPagesLoc[2];
                        _miniPages[2].PageText.ZIndex = _miniPages[2].PageBackground.ZIndex;
                        _miniPages[2].PageText.Location = _bookTextProps[DataSet - 1][_currentQuestionIndex][2].Location1;
                        _miniPages[2].PageBackground.ZIndex = NormalPageZIndex;
                    }
                    break;
                case 14:

                    // Page clips are disposed and nulled so the null checks on the next question
                    // reflect that question's ReadPage flags, not this one's.
                    if (_page1Audio != null)
                    {
                        _page1Audio.Dispose();
                        _page1Audio = null;
                    }

                    if (_page2Audio != null)
                    {
                        _page2Audio.Dispose();
                        _page2Audio = null;
                    }
                    if (_page3Audio != null)
                    {
                        _page3Audio.Dispose();
                        _page3Audio = null;
                    }

                    // Question 1 goes on to the brain instructions and question 2 to showing its
                    // question; question 3 does not pass through this state.
                    StateManager.GoToState(_currentQuestionIndex == 0 ? Question1InstructionsForLookInBrainState : ShowQuestionAndAnswersState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Question2ChooseAnswerState)]
        public void Question2ChooseAnswer()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // ITIQ_34's Started handler reads _brains when it fires, so it highlights the
                    // brain created in the next interaction.
                    _nowYouAnswerThisQuestionAudio = InitializeAudio("ITIQ_33", AudioType.Dynamic, AudioRequirement.Mandatory);
                    _ifYouWantExtraHelpClickHereAudio = InitializeAudio("ITIQ_34", AudioType.Dynamic, AudioRequirement.Mandatory);
                    _ifYouWantExtraHelpClickHereAudio.Started += delegate { _brains.Highlight(); };
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_nowYouAnswerThisQuestionAudio));
                    // A fresh brain is made for question 2, because question 1's was disposed in
                    // Question1CorrectAnswer.
                    _brains = InitializeGraphic("brain", null, false);
                    _brains.HighlightSprite = InitializeGraphic("brain_hi", _brains, false);
                    break;

                case 2:
                    // The brain is placed at (325, 180) and shrunk to 150x120. From here on,
                    // pressing it leads to Question2ExtraHelp.
                    _brains.Location = new Point(325, 180);
                    _brains.Resize(150, 120);
                    StateManager.WaitFor(AudioManager.Play(_ifYouWantExtraHelpClickHereAudio));
                    _brains.Enable();

                    _brains.Pressed +=
                        delegate
                            {
                                StateManager.GoToState(Question2ExtraHelpState);
                            };
                    break;

                case 3:
                    // The answer buttons turn on only after the extra-help prompt. Input then
                    // opens with the choose-and-submit instructions that were loaded in
                    // Question1ChooseAnswer.
                    foreach (IButtonSprite answerButton in _answerButtons)
                        answerButton.Enable();
                    StateManager.WaitFor(Delay(200));
                    break;

                case 4:
                    EnableUserInput(15000, false); ;
                    AudioManager.PlayInstruction(
                        InitializeAudioSequence(_chooseTheBestAnswerAudio, _clickHereWhenDoneAudio));

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Question3InstructionsState)]
        public void Question3Instructions()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Shows the question 3 thumbnails, then reuses ShowQuestionAndAnswers to read
                    // the question and answers.
                    foreach (LookInTheBook.Page miniPage in _miniPages)
                        miniPage.PageBackground.Visible = true;

                    StateManager.GoToState(ShowQuestionAndAnswersState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Question3ChooseAnswerState)]
        public void Question3ChooseAnswer()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Clearing _answerSelected lets ITIQ_17 highlight the answers while it plays,
                    // since AudioManager_AudioStarted skips that once a pick exists.
                    _answerSelected = false;
                    foreach (IButtonSprite answerButton in _answerButtons)
                        answerButton.Enable();
                    AudioManager.PlayInstruction(
                        InitializeAudioSequence(_chooseTheBestAnswerAudio, _clickHereWhenDoneAudio));
                    EnableUserInput(15000, false) ;
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Question1LookInBrainState)]
        public void Question1LookInBrain()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Loads both bubble clips and the fourth thinking clip; dataset 1 also loads a
                    // fifth.
                    _rightBubbleAudio = InitializeAudio("Q1RightBubbleAudio", AudioType.Static, AudioRequirement.Mandatory);
                    _leftBubbleAudio = InitializeAudio("Q1LeftBubbleAudio", AudioType.Static, AudioRequirement.Mandatory);
                    _thinking4Audio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "Thinking4Audio", AudioType.Static, AudioRequirement.Mandatory);

                    if (DataSet == 1)
                    {
                        _thinking5Audio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "Thinking5Audio", AudioType.Static, AudioRequirement.Mandatory);
                    }

                    // All page graphics and the brain's input are turned off while the thought
                    // bubbles appear. The two animations go into the array made by the brain
                    // press.
                    foreach (IGraphic page in _pages)
                        page.Visible = false;

                    _brains.Disable();
                    DisableUserInput(true);
                    _thoughtBubbles[0] = InitializeAnimation("brain_right", null);
                    _thoughtBubbles[1] = InitializeAnimation("brain_left", null);
                    break;

                case 1:
                    StateManager.WaitFor(Delay(200));

                    // The right animation loops at (470, 25), and after a pause its bubble graphic
                    // appears at (470, -5). The left pair follows the same way at (260, 25) and
                    // (32, -5).
                    _thoughtBubbles[0].Location = new Point(470, 25);
                    _thoughtBubbles[0].Play(true, -1);
                    _rightThoughtBubble = InitializeGraphic("Q1RightBubbleGraphic", null, false);
                    _rightThoughtBubbleHi = InitializeGraphic("Q1RightBubbleHiGraphic", _rightThoughtBubble, false);
                    _leftThoughtBubble = InitializeGraphic("Q1LeftBubbleGraphic", null, false);
                    _leftThoughtBubbleHi = InitializeGraphic("Q1LeftBubbleHiGraphic", _leftThoughtBubble, false);
                    _rightThoughtBubble.HighlightSprite = _rightThoughtBubbleHi;
                    _leftThoughtBubble.HighlightSprite = _leftThoughtBubbleHi;
                    break;
                case 2:
                    StateManager.WaitFor(Delay(200));
                    _rightThoughtBubble.Location = new Point(470, -5);
                    break;

                case 3:
                    StateManager.WaitFor(Delay(DelayTime));
                    _thoughtBubbles[1].Location = new Point(260, 25);
                    _thoughtBubbles[1].Play(true, -1);
                    break;

                case 4:
                    StateManager.WaitFor(Delay(200));
                    _leftThoughtBubble.Location = new Point(32, -5);
                    break;

                case 5:
                    // Each bubble is read in turn with its graphic highlighted and its looping
                    // animation hidden. The brain's highlight from the previous state is cleared
                    // here.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_rightBubbleAudio));
                    _rightThoughtBubble.Highlight();
                    _thoughtBubbles[0].Visible = false;
                    _brains.Unhighlight();
                    break;

                case 6:
                    _rightThoughtBubble.Unhighlight();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_leftBubbleAudio));
                    _leftThoughtBubble.Highlight();
                    _thoughtBubbles[1].Visible = false;
                    break;

                case 7:
                    _leftThoughtBubble.Unhighlight();
                    // Dataset 1 plays the fourth and fifth thinking clips as a sequence; other
                    // datasets play only the fourth.
                    StateManager.WaitFor(DataSet == 1
                                             ? AudioManager.Play(InitializeAudioSequence(_thinking4Audio, _thinking5Audio))
                                             : AudioManager.Play(_thinking4Audio));
                    break;

                case 8:

                    // The bubble walkthrough ends in choosing the answer for question 1.
                    StateManager.GoToState(Question1ChooseAnswerState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Question1ChooseAnswerState)]
        public void Question1ChooseAnswer()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Brings back the pages that Question1InstructionsForLookInBrain left in
                    // place, and hides the bubbles and brain before the student answers.
                    if (DataSet == 1)
                        _miniPages[2].PageBackground.Visible = true;
                    else if (DataSet == 2)
                    {
                        _miniPages[0].PageBackground.Visible = true;
                        _miniPages[1].PageBackground.Visible = true;
                    }
                    _rightThoughtBubble.Visible = false;
                    _leftThoughtBubble.Visible = false;
                    _brains.Visible = false;
                    DisableUserInput(true);

                    // ITIQ_17 and ClickWhenDone are loaded only here and are reused by the
                    // question 2 and 3 choose and help states.
                    _chooseTheBestAnswerAudio = InitializeAudio("ITIQ_17", AudioType.Dynamic, AudioRequirement.Mandatory);
                    _clickHereWhenDoneAudio = InitializeAudio("ClickWhenDone", AudioType.Dynamic, AudioRequirement.Mandatory);
                    break;

                case 1:
                    // Enables all answers and input, then plays the choose prompt followed by the
                    // click-when-done prompt. The audio Started and Stopped overrides highlight
                    // the answers and flash submit while these clips play.
                    foreach (IButtonSprite answerButton in _answerButtons)
                        answerButton.Enable();
                    
                    EnableUserInput(15000, false);
                    AudioManager.PlayInstruction(
                        InitializeAudioSequence(_chooseTheBestAnswerAudio, _clickHereWhenDoneAudio));
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Question1IncorrectAnswerState)]
        public void Question1IncorrectAnswer()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // A wrong question 1 pick grays that button, removes AnswerSelected from every
                    // button so no other choice can be made, and clears _selectedAnswer. With the
                    // pick at -1, a submit press returns early and the click-here handlers flash
                    // the correct answer instead of the submit button.
                    DisableUserInput(true);
                    _beenTo1StIncorrectAnswer = true;
                    AudioManager.InterruptAllAudio();
                    _incorrectFeedback1AAudio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "IncorrectFeedback1AAudio", AudioType.Dynamic, AudioRequirement.Mandatory);
                    _incorrectFeedback2AAudio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "IncorrectFeedback2AAudio", AudioType.Dynamic, AudioRequirement.Mandatory);
                    _answerButtons[_selectedAnswer].Unhighlight();
                    _answerButtons[_selectedAnswer].Disable(true);
                    _answersText[_selectedAnswer].SetColor(145, 145, 145, 255);
                    for (int i = 0; i < _answerButtons.Count; i++)
                    {
                        _answerButtons[i].Pressed -= AnswerSelected;
                        _answerButtons[i].Disable();
                    }
                    _selectedAnswer = -1;
                    break;

                case 1:
                    // Plays the shared incorrect beep at 0.5 and waits for it.
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectAudio, 0.5f, false, false));

                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_incorrectFeedback1AAudio));
                    // The highlighted pages are the ones still shown for question 1: page 3 in
                    // dataset 1, pages 1 and 2 in dataset 2.
                    if (DataSet == 1)
                    {
                        _pages[2].Highlight();
                    }
                    else if (DataSet == 2)
                    {
                        _pages[0].Highlight();
                        _pages[1].Highlight();
                    }

                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_incorrectFeedback2AAudio));
                    break;
                case 4:
                    // Only the correct button is highlighted, enabled and given
                    // IncorrectToCorrect, so pressing it leads to the correct-answer state. The
                    // click-here prompt is not waited on.
                    AudioManager.PlayInstruction(_clickHereAudio);
                    _answerButtons[_correctAnswerIndex].Highlight();
                    _answerButtons[_correctAnswerIndex].Enable();
                    _answerButtons[_correctAnswerIndex].Pressed += IncorrectToCorrect;
                    break;
                case 5:
                    // Hooking the click-here handlers lets later plays of ITIQ_12 flash the
                    // correct answer. Question2IncorrectAnswer and Question3SecondIncorrect unhook
                    // them.
                    _clickHereAudio.Started += IncorrectClickHereAudioOnStarted;
                    _clickHereAudio.Stopped += IncorrectClickHereAudioOnStopped;
                    EnableUserInput(15000, false) ;
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Question1CorrectAnswerState)]
        public void Question1CorrectAnswer()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    // Stops any prompt still playing from the choose state before the praise clips
                    // load.
                    AudioManager.InterruptAllAudio();
                    _rightAudio = InitializeAudio("ITIQ_20", AudioType.Static, AudioRequirement.Mandatory);
                    _youLookedInTheBookAndYouThoughtAboutItAudio = InitializeAudio("ITIQ_41", AudioType.Dynamic, AudioRequirement.Mandatory);
                    _thatsTheTrickToAnsweringInferentialQuestions = InitializeAudio("ITIQ_22", AudioType.Dynamic, AudioRequirement.Mandatory);
                    _youLookInTheBookAndYouDoYourOwnThinkingAudio = InitializeAudio("ITIQ_23", AudioType.Dynamic, AudioRequirement.Mandatory);
                    _nowYouTryTheNextQuestionAudio = InitializeAudio("ITIQ_24", AudioType.Dynamic, AudioRequirement.Mandatory);
                    break;

                case 1:
                    // Leaves only the correct answer showing, disables every button and hides
                    // submit.
                    for (int i = 0; i < _answerButtons.Count; i++)
                    {
                        if (i != _correctAnswerIndex)
                        {
                            _answerButtons[i].Visible = false;
                            _answersText[i].Visible = false;
                        }
                        _answerButtons[i].Disable();
                    }
                    _submitButton.Visible = false;
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_rightAudio));
                    _answerButtons[_correctAnswerIndex].StopFlashing();
                    _answerButtons[_correctAnswerIndex].Highlight();
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(_youLookedInTheBookAndYouThoughtAboutItAudio));

                    break;
                case 4:
                    // The brain is still present here and is highlighted while ITIQ_22 plays. The
                    // inferential icon is loaded during that wait and placed at (300, 475) next.
                    _brains.Highlight();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_thatsTheTrickToAnsweringInferentialQuestions));
                    _inferentialIcon = InitializeGraphic("inferential_icon", null, false);
                    break;

                case 5:
                    _inferentialIcon.Location = new Point(300, 475);
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_youLookInTheBookAndYouDoYourOwnThinkingAudio, _nowYouTryTheNextQuestionAudio)));
         
                    break;
                case 6:
                    // Disposes question 1's bubbles, question text and brain, and hides the pages.
                    // The icon is only hidden, because the question 2 and 3 correct states show it
                    // again. The pages, answer texts and buttons are disposed by the next setup.
                    foreach (IAnimation bubble in _thoughtBubbles)
                        bubble.Dispose();
                    _inferentialIcon.Visible = false;
                    _question.Dispose();
                    _brains.Dispose();
                    foreach (IGraphic page in _pages)
                        page.Visible = false;
                    _answerSelected = false;
                    break;
                
                case 7:
                    // Moving to index 1 and back to setup starts question 2.
                    _currentQuestionIndex++;
                    StateManager.GoToState(SetupPagesAndQuestionState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Question2ExtraHelpState)]
        public void Question2ExtraHelp()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Extra help stops prompts, disables submit and the answers, and clears the
                    // pick flag. It swaps the pages and brain for a thinking-bubble graphic.
                    DisableUserInput(true);
                    AudioManager.InterruptAllAudio();
                    _submitButton.StopFlashing();
                    _submitButton.Disable();
                    _answerSelected = false;
                    foreach (IGraphic page in _pages)
                        page.Visible = false;
                    foreach (IButtonSprite answerButton in _answerButtons)
                    {
                        answerButton.Unhighlight();
                        answerButton.Disable();
                    }
                    _brains.Visible = false;
                    _brains.Disable();
                    _thinkingBubble = InitializeGraphic("Q2ThinkingBubbleGraphic", null, false);
                    _thinkingBubbleHi = InitializeGraphic("Q2ThinkingBubbleHiGraphic", _thinkingBubble, false);
                    _thinkingBubble.HighlightSprite = _thinkingBubbleHi;
                    // The bubble is highlighted when Q2Thinking1Audio reaches its cue point;
                    // dataset 1 also loads a second thinking clip.
                    _thinkingBubble1Audio = InitializeAudio("Q2Thinking1Audio", AudioType.Static, AudioRequirement.Mandatory);
                    _thinkingBubble1Audio.CuePointReached +=
                        delegate { _thinkingBubble.Highlight(); };
                    if (DataSet == 1)
                        _thinkingBubble2Audio = InitializeAudio("Q2Thinking2Audio", AudioType.Static,
                                                                   AudioRequirement.Mandatory);
                    break;

                case 1:
                    // The bubble is placed at (263.5, -5), followed by a short delay before the
                    // clips play.
                    _thinkingBubble.Location = new Point(263.5, -5);
                    StateManager.WaitFor(Delay(300));
                    break;

                case 2:
                    // Dataset 1 plays both thinking clips as one sequence and other datasets only
                    // the first; the answers are enabled in the same step.
                    StateManager.WaitFor(DataSet == 1
                                             ? AudioManager.Play(InitializeAudioSequence(_thinkingBubble1Audio,
                                                                                            _thinkingBubble2Audio))
                                             : AudioManager.Play(_thinkingBubble1Audio));
                    foreach (IButtonSprite answerButton in _answerButtons)
                        answerButton.Enable();
                    break;

                case 3:
                    // Submit is ungrayed and input opened with the choose-and-submit prompt, so
                    // the student can answer after the help.
                    _thinkingBubble.Unhighlight();
                    _submitButton.Ungray();
                    EnableUserInput(15000, false);
                    AudioManager.PlayInstruction(
                        InitializeAudioSequence(_chooseTheBestAnswerAudio, _clickHereWhenDoneAudio));
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Question2IncorrectAnswerState)]
        public void Question2IncorrectAnswer()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // As for question 1, the wrong pick is grayed, and all buttons lose
                    // AnswerSelected and are disabled. _selectedAnswer is kept until interaction 3
                    // because the feedback below depends on it.
                    DisableUserInput(true);
                    _beenTo1StIncorrectAnswer = true;
                    AudioManager.InterruptAllAudio();
                    _theRightAnswerIsAudio = InitializeAudio("ITIQ_39", AudioType.Static, AudioRequirement.Mandatory);
                    _incorrectFeedback1AAudio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "IncorrectFeedback1AAudio", AudioType.Dynamic, AudioRequirement.Mandatory);
                    _incorrectFeedback2AAudio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "IncorrectFeedback2AAudio", AudioType.Dynamic, AudioRequirement.Mandatory);
                    _answerButtons[_selectedAnswer].Unhighlight();
                    _answerButtons[_selectedAnswer].Disable(true);
                    _answersText[_selectedAnswer].SetColor(145, 145, 145, 255);
                    for (int i = 0; i < _answerButtons.Count; i++)
                    {
                        _answerButtons[i].Pressed -= AnswerSelected;
                        _answerButtons[i].Disable();
                    }
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectAudio, 0.5f, false, false));

                    break;

                case 2:
                    _brains.Disable();
                    // The feedback clip follows which wrong answer was picked: A (0) plays
                    // IncorrectFeedback1A and C (2) plays IncorrectFeedback2A. The click-here
                    // handlers are unhooked here and hooked again after the right answer is read.
                    if (_selectedAnswer == 0)
                        StateManager.WaitFor(AudioManager.PlayInstruction(_incorrectFeedback1AAudio));
                    if (_selectedAnswer == 2)
                        StateManager.WaitFor(AudioManager.PlayInstruction(_incorrectFeedback2AAudio));

                    _clickHereAudio.Started -= IncorrectClickHereAudioOnStarted;
                    _clickHereAudio.Stopped -= IncorrectClickHereAudioOnStopped;
                    break;

                case 3:
                    // Picks the clip for the correct letter and plays "the right answer is", that
                    // answer, and the click-here prompt as one sequence. Then only the correct
                    // button is enabled, with IncorrectToCorrect. Example: correct B (1) plays
                    // ITIQ_39, _answerBAudio, then ITIQ_12.
                    IAudio correctAnswerAudio = null;
                    switch (_correctAnswerIndex)
                    {
                        case 0:
                            correctAnswerAudio = _answerAAudio;
                            break;
                        case 1:
                            correctAnswerAudio = _answerBAudio;
                            break;
                        case 2:
                            correctAnswerAudio = _answerCAudio;
                            break;
                    }
                    StateManager.WaitFor(
                        AudioManager.PlayInstruction(InitializeAudioSequence(_theRightAnswerIsAudio, correctAnswerAudio,
                                                                                    _clickHereAudio)));
                    _answerButtons[_correctAnswerIndex].Highlight();
                    _answerButtons[_correctAnswerIndex].Enable();
                    _answerButtons[_correctAnswerIndex].Pressed += IncorrectToCorrect;
                    // Clearing the pick makes later click-here plays flash the correct answer, not
                    // submit.
                    _selectedAnswer = -1;
                    break;
                
                case 4:
                    _clickHereAudio.Started += IncorrectClickHereAudioOnStarted;
                    _clickHereAudio.Stopped += IncorrectClickHereAudioOnStopped;
                    EnableUserInput(15000, false) ;
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Question2CorrectAnswerState)]
        public void Question2CorrectAnswer()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    AudioManager.InterruptAllAudio();
                    // Loads the praise clip, the question's two correct-feedback clips and the
                    // one-more-question prompt.
                    _greatAudioAudio = InitializeAudio("ITIQ_40", AudioType.Static, AudioRequirement.Mandatory);
                    _correctFeeback1Audio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "CorrectFeedback1Audio", AudioType.Static, AudioRequirement.Mandatory);
                    _correctFeeback2Audio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "CorrectFeedback2Audio", AudioType.Static, AudioRequirement.Mandatory);
                    _tryOneMoreQuestionAudio = InitializeAudio("ITIQ_44", AudioType.Static, AudioRequirement.Mandatory);
                    break;

                case 1:
                    for (int i = 0; i < _answerButtons.Count; i++)
                    {
                        if (i != _correctAnswerIndex)
                        {
                            _answerButtons[i].Visible = false;
                            _answersText[i].Visible = false;
                        }
                        _answerButtons[i].Disable();
                    }
                    _submitButton.Visible = false;
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_greatAudioAudio));
                    _answerButtons[_correctAnswerIndex].StopFlashing();
                    _answerButtons[_correctAnswerIndex].Highlight();
                    // Shows the pages again, since extra help hides them, and disposes the
                    // thinking bubble if extra help created it.
                    foreach (IGraphic page in _pages)
                        page.Visible = true;
                    if (_thinkingBubble != null)
                        _thinkingBubble.Dispose();
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_youLookedInTheBookAndYouThoughtAboutItAudio));
                    // Uses the icon created in Question1CorrectAnswer.
                    _inferentialIcon.Visible = true;

                    break;

                case 4:
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_correctFeeback1Audio, _correctFeeback2Audio, _tryOneMoreQuestionAudio)));

                    // Highlights the pages the feedback refers to: page 3 for dataset 1, pages 2
                    // and 3 for dataset 2.
                    if (DataSet == 1)
                    {
                        _pages[2].Highlight();
                    }
                    else if (DataSet == 2)
                    {
                        _pages[1].Highlight();
                        _pages[2].Highlight();
                    }

                    break;

                case 5:
                    _inferentialIcon.Visible = false;
                    _question.Dispose();
                    _brains.Dispose();
                    // Moves to question 3 (index 2) through setup, after disposing the question
                    // text and brain.
                    _currentQuestionIndex++;
                    StateManager.GoToState(SetupPagesAndQuestionState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The enlarged frame is 45.5 wider and taller than the page and offset by -22. For a
        /// 300-wide page it is 345.5 wide, leaving 22 on the left and 23.5 on the right.
        /// </summary>
        private void MakePageHighlightLargeSize(int index)
        {
            _miniPages[index].PageBackground.HighlightSprite.Width = _miniPages[index].PageBackground.Width + 45.5;
            _miniPages[index].PageBackground.HighlightSprite.Height = _miniPages[index].PageBackground.Height + 45.5;
            _miniPages[index].PageBackground.HighlightSprite.Location = new Point(-22, -22);
        }

        /// <summary>
        /// The regular frame is 27 wider and taller, offset by half of that, -13.5, so a 200-wide
        /// page gets an even 13.5 border on each side.
        /// </summary>
        private void MakePageHighlightRegularSize(int index)
        {
            _miniPages[index].PageBackground.HighlightSprite.Width = _miniPages[index].PageBackground.Width + 27;
            _miniPages[index].PageBackground.HighlightSprite.Height = _miniPages[index].PageBackground.Height + 27;
            _miniPages[index].PageBackground.HighlightSprite.Location = new Point(-13.5, -13.5);
        }
        
        [State(Question3FirstIncorrectState)]
        public void Question3FirstIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // A first wrong pick on question 3 grays only that button and removes
                    // AnswerSelected from it alone, so the other two answers stay selectable for
                    // the second try. The flag set here sends the next wrong submission to
                    // Question3SecondIncorrect.
                    DisableUserInput(true);
                    _beenTo1StIncorrectAnswer = true;
                    AudioManager.InterruptAllAudio();
                    _rememberThisIsAnInferentialQuestionAudio = InitializeAudio("ITIQ_49", AudioType.Dynamic, AudioRequirement.Mandatory);
                    _youLookInTheBookAndYouThinkAboutItAudio = InitializeAudio("ITIQ_50", AudioType.Dynamic, AudioRequirement.Mandatory);
                    _letsLookBackAtTheStoryFirstAudio = InitializeAudio("ITIQ_51", AudioType.Dynamic, AudioRequirement.Mandatory);
                    _textToHighlight1Audio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "TextToHighlight1Audio", AudioType.Static, AudioRequirement.Mandatory);
                    _textToHighlight2Audio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "TextToHighlight2Audio", AudioType.Static, AudioRequirement.Mandatory);
                    _nowUseYourBrainThinkAboutItAudio = InitializeAudio("ITIQ_55", AudioType.Dynamic, AudioRequirement.Mandatory);
                    _incorrectFeedback1AAudio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "IncorrectFeedback1AAudio", AudioType.Dynamic, AudioRequirement.Mandatory);
                    _incorrectFeedback1BAudio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "IncorrectFeedback1BAudio", AudioType.Dynamic, AudioRequirement.Mandatory);
                    _chooseTheRightAnswerAudio = InitializeAudio("ITIQ_58", AudioType.Static, AudioRequirement.Mandatory);
                    _answerButtons[_selectedAnswer].Unhighlight();
                    _answerButtons[_selectedAnswer].Disable(true);
                    _answerButtons[_selectedAnswer].Pressed -= AnswerSelected;
                    _answersText[_selectedAnswer].SetColor(145, 145, 145, 255);
                    break;

                case 1:
                    // The reminder clips play as one sequence before the story pages are
                    // revisited.
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_rememberThisIsAnInferentialQuestionAudio, _youLookInTheBookAndYouThinkAboutItAudio, _letsLookBackAtTheStoryFirstAudio)));
                    break;

                case 2:
                    // Page 2 (index 1) is enlarged and its TextToHighlight1 phrase is highlighted
                    // while its clip plays. Its z is set to page 3's z + 5, e.g. 5 + 5 = 10.
                    _pages[1].Highlight();
                    StateManager.WaitFor(Delay(DelayTime));
                    break;

                case 3:
                    _miniPages[1].SetPageAndTextSize(300, 300, _bookTextProps[DataSet - 1][_currentQuestionIndex][1].FontSize2, _bookTextProps[DataSet - 1][_currentQuestionIndex][1].Width2);
                    MakePageHighlightLargeSize(1);
                    _miniPages[1].PageBackground.ZIndex = _miniPages[2].PageBackground.ZIndex + 5;
                    _miniPages[1].PageBackground.Location = _miniPagesReadLoc[1];
                    _miniPages[1].PageText.Location = _bookTextProps[DataSet - 1][_currentQuestionIndex][1].Location2;
                    break;

                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_textToHighlight1Audio));
                    _miniPages[1].PageText.HighlightText(_introToInferentialQuestionsData.QuestionDatas[_currentQuestionIndex].TextToHighlight1,1);
                    break;

                case 5:
                    _pages[1].Unhighlight();
                    _miniPages[1].SetPageAndTextSize(200, 200, _bookTextProps[DataSet - 1][_currentQuestionIndex][1].FontSize1, _bookTextProps[DataSet - 1][_currentQuestionIndex][1].Width1);
                    MakePageHighlightRegularSize(1);
                    _miniPages[1].PageBackground.Location = _miniPagesLoc[1];
                    _miniPages[1].PageText.Location = _bookTextProps[DataSet - 1][_currentQuestionIndex][1].Location1;
                    _miniPages[1].PageText.UnHighlightAllText();
                    break;

                case 6:
                    // Page 3 is then raised to page 2's z + 5. Page 2's z is not put back in the
                    // restore step, so here page 3 becomes 10 + 5 = 15 and stays above page 2.
                    _pages[2].Highlight();
                    StateManager.WaitFor(Delay(DelayTime));
                    break;

                case 7:
                    _miniPages[2].SetPageAndTextSize(300, 300, _bookTextProps[DataSet - 1][_currentQuestionIndex][2].FontSize2, _bookTextProps[DataSet - 1][_currentQuestionIndex][2].Width2);
                    MakePageHighlightLargeSize(2);
                    _miniPages[2].PageBackground.ZIndex = _miniPages[1].PageBackground.ZIndex + 5;
                    _miniPages[2].PageText.Location = _bookTextProps[DataSet - 1][_currentQuestionIndex][2].Location2;
                    _miniPages[2].PageBackground.Location = _miniPagesReadLoc[2];
                    break;

                case 8:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_textToHighlight2Audio));
                    _miniPages[2].PageText.HighlightText(_introToInferentialQuestionsData.QuestionDatas[_currentQuestionIndex].TextToHighlight2,1);
                    break;
                case 9:
                    _pages[2].Unhighlight();
                    _miniPages[2].SetPageAndTextSize(200, 200, _bookTextProps[DataSet - 1][_currentQuestionIndex][2].FontSize1, _bookTextProps[DataSet - 1][_currentQuestionIndex][2].Width1);
                    MakePageHighlightRegularSize(2);
                    _miniPages[2].PageBackground.Location = _miniPagesLoc[2];
                    _miniPages[2].PageText.Location = _bookTextProps[DataSet - 1][_currentQuestionIndex][2].Location1;
                    _miniPages[2].PageText.UnHighlightAllText();
                    // Once page 3 is restored, the brain prompt plays, followed by the two
                    // incorrect-feedback clips.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_nowUseYourBrainThinkAboutItAudio));
                    break;
                case 10:
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_incorrectFeedback1AAudio, _incorrectFeedback1BAudio)));
                    break;

                case 11:
                    // Submit is ungrayed and enabled, and the pick is cleared so the submit
                    // handler waits for a new choice. ITIQ_58 then ClickWhenDone prompt the retry,
                    // and ITIQ_58's handlers highlight the answers that are not grayed.
                    _submitButton.Ungray();
                    _submitButton.Enable();
                    AudioManager.PlayInstruction(
                        InitializeAudioSequence(_chooseTheRightAnswerAudio, _clickHereWhenDoneAudio));
                    _selectedAnswer = -1;
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Question3SecondIncorrectState)]
        public void Question3SecondIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // On the second wrong pick all buttons lose AnswerSelected, and the click-here
                    // handlers from earlier steps are unhooked. _selectedAnswer is cleared, so
                    // later click-here plays flash the correct answer.
                    DisableUserInput(true);
                    AudioManager.InterruptAllAudio();
                    _noThatsNotRightAudio = InitializeAudio("ITIQ_59", AudioType.Static, AudioRequirement.Mandatory);
                    _theRightAnswerIsAudio = InitializeAudio("ITIQ_39", AudioType.Static, AudioRequirement.Mandatory);
                    _answerButtons[_selectedAnswer].Unhighlight();
                    _answerButtons[_selectedAnswer].Disable(true);
                    _answersText[_selectedAnswer].SetColor(145, 145, 145, 255);
                    for (int i = 0; i < _answerButtons.Count; i++)
                        _answerButtons[i].Pressed -= AnswerSelected;
                    _clickHereAudio.Started -= IncorrectClickHereAudioOnStarted;
                    _clickHereAudio.Stopped -= IncorrectClickHereAudioOnStopped;
                    _selectedAnswer = -1;
                    break;

                case 1:
                    {
                        // Plays "no, that's not right", "the right answer is" and the correct
                        // answer's clip as one sequence, with the clip chosen the same way as in
                        // Question2IncorrectAnswer.
                        IAudio correctAnswerAudio = null;
                        switch (_correctAnswerIndex)
                        {
                            case 0:
                                correctAnswerAudio = _answerAAudio;
                                break;
                            case 1:
                                correctAnswerAudio = _answerBAudio;
                                break;
                            case 2:
                                correctAnswerAudio = _answerCAudio;
                                break;
                        }
                        StateManager.WaitFor(
                        AudioManager.Play(InitializeAudioSequence(_noThatsNotRightAudio, _theRightAnswerIsAudio,
                                                                                    correctAnswerAudio)));
                        break;}

                case 2:
                    // After the click-here prompt, the flash handlers are hooked and a press on
                    // the correct button goes to Question3CorrectAnswer.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickHereAudio));
                    _answerButtons[_correctAnswerIndex].Highlight();
                    break;

                case 3:
                    _clickHereAudio.Started += IncorrectClickHereAudioOnStarted;
                    _clickHereAudio.Stopped += IncorrectClickHereAudioOnStopped;
                    _answerButtons[_correctAnswerIndex].Pressed +=
                        delegate { StateManager.GoToState(Question3CorrectAnswerState); };
                    EnableUserInput(15000, false) ;
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Question3CorrectAnswerState)]
        public void Question3CorrectAnswer()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    AudioManager.InterruptAllAudio();
                    // Only the first correct-feedback clip is loaded here; ITIQ_22 and ITIQ_23
                    // come from Question1CorrectAnswer.
                    _correctFeeback1Audio = InitializeAudio("Q" + (_currentQuestionIndex + 1) + "CorrectFeedback1Audio", AudioType.Static, AudioRequirement.Mandatory);
                    break;

                case 1:
                    _answerButtons[_correctAnswerIndex].StopFlashing();
                    _answerButtons[_correctAnswerIndex].Highlight();
                    _answerButtons[_correctAnswerIndex].Disable();

                    for (int i = 0; i < _answerButtons.Count; i++)
                    {
                        if (i != _correctAnswerIndex)
                        {
                            _answerButtons[i].Visible = false;
                            _answersText[i].Visible = false;
                        }
                        _answerButtons[i].Disable();
                    }
                    _submitButton.Visible = false;
                    break;

                case 2:
                    StateManager.WaitFor(
                        AudioManager.Play(InitializeAudioSequence(_correctFeeback1Audio,
                                                                     _thatsTheTrickToAnsweringInferentialQuestions)));
                    break;
                case 3:
                    // The conclusion video is loaded while the last instruction plays, then sized
                    // to 800x600 at the origin and played.
                    _inferentialIcon.Visible = true;
                    StateManager.WaitFor(
                        AudioManager.PlayInstruction(_youLookInTheBookAndYouDoYourOwnThinkingAudio));

                    _endVideo = InitializeVideo("ITIQ_conclusion");
                    break;
                case 4:
                    foreach (IGraphic page in _pages)
                        page.Visible = false;
                    _clickLetsGo = InitializeAudio("ITIQ_letsgo", AudioType.Static, AudioRequirement.Mandatory);
                    
                    DisableUserInput(true);
                    _endVideo.Resize(800, 600, true);
                    _endVideo.Height = 600;
                    _endVideo.Location = Point.Origin;

                    break;

                case 5:
                    StateManager.WaitFor(_endVideo.Play());
                    break;

                case 6:
                    // After the video the success button is enabled and the nav bar shown. The
                    // ITIQ_letsgo Started handler opens input and flashes that button, and its
                    // Stopped handler ends the flashing.
                    NavBar.EnableButton(NavBarButton.Success, false);
                    NavBar.LegacyShow(false, false);
                    StateManager.WaitFor(Delay(DelayTime));
                    break;

                case 7:
                    AudioManager.PlayInstruction(_clickLetsGo);
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Handles the press on the correct answer after a wrong pick. It stops the button flashing
        /// and detaches itself, so a second press does nothing here, then goes to the current
        /// question's correct state; an index above 2 throws.
        /// </summary>
        private void IncorrectToCorrect(object s, PressEventArgs e)
        {
            _answerButtons[_correctAnswerIndex].StopFlashing();
            _answerButtons[_correctAnswerIndex].Pressed -= IncorrectToCorrect;
            var nextState = 0;
            switch (_currentQuestionIndex)
            {
                case 0:
                    nextState = Question1CorrectAnswerState;
                    break;
                case 1:
                    nextState = Question2CorrectAnswerState;
                    break;
                case 2:
                    nextState = Question3CorrectAnswerState;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(
                        string.Format("The question index: {0} was not handled.", _currentQuestionIndex));
            }
            StateManager.GoToState(nextState);
        }

        /// <summary>
        /// Reads the pressed button's index from Vars, highlights only that answer, plays its clip
        /// and readies the submit button. SetLastInstruction records ITIQ_12 as the audio manager's
        /// last instruction after each pick.
        /// </summary>
        private void AnswerSelected(object sender, PressEventArgs pressEventArgs)
        {
            _selectedAnswer = (int) ((IButtonSprite) sender).Vars["index"];
            _answerSelected = true;
            _answerButtons[_selectedAnswer].Highlight();
            
            for (int i = 0; i < _answerButtons.Count; i++)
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

            _submitButton.StopFlashing();
            _submitButton.Highlight();
            _submitButton.Enable();
            AudioManager.SetLastInstruction(_clickHereAudio);
        }

        /// <summary>
        /// Reacts to audio by asset name for the whole activity. ITIQ_17 and ITIQ_58 highlight
        /// every non-grayed answer while no pick exists, and ITIQ_12 flashes submit only when an
        /// answer is picked. ClickWhenDone always flashes submit, and ITIQ_letsgo opens input and
        /// flashes the success button.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "ITIQ_17":
                case "ITIQ_58":

                    if (!_answerSelected)
                        foreach (IButtonSprite answerButton in _answerButtons)
                            if (!answerButton.IsGrayed)
                                answerButton.Highlight();
                    break;
                case "ITIQ_12":
                    if (_selectedAnswer != -1)
                        _submitButton.StartFlashing();

                    break;
                case "ClickWhenDone":
                    _submitButton.StartFlashing();
                    break;
                case "ITIQ_letsgo":
                    EnableUserInput(15000, false);
                    NavBar.EnableButton(NavBarButton.Success, false);
                    NavBar.StartFlashing(NavBarButton.Success);
                    break;
            }
        }

        /// <summary>
        /// Undoes the Started effects: answers are unhighlighted under the same conditions, and the
        /// submit or success flashing stops when its clip ends. ITIQ_12 has no case here.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "ITIQ_17":
                case "ITIQ_58":

                    if (!_answerSelected)
                        foreach (IButtonSprite answerButton in _answerButtons)
                            if (!answerButton.IsGrayed)
                                answerButton.Unhighlight();
                    break;
                case "ClickWhenDone":
                    _submitButton.StopFlashing();
                    break;
                case "ITIQ_letsgo":
                    NavBar.StopFlashing(NavBarButton.Success);
                    break;
            }
        }

        /// <summary>
        /// Hooked to ITIQ_12 only between Question1InstructionsForLookInBrain and the brain press.
        /// </summary>
        private void ClickHereOnBrainAudioOnStarted(object sender, AudioEventArgs audioEventArgs)
        {
            _brains.StartFlashing();
        }

        private void ClickHereOnBrainAudioOnStopped(object sender, AudioEventArgs audioEventArgs)
        {
            _brains.StopFlashing();
            _brains.Highlight();
        }

        /// <summary>
        /// Hooked to ITIQ_12 after a wrong pick. With an answer picked the submit button flashes;
        /// otherwise the correct answer flashes while the prompt plays.
        /// </summary>
        private void IncorrectClickHereAudioOnStarted(object sender, AudioEventArgs audioEventArgs)
        {
            if (_selectedAnswer != -1)
            {
                _submitButton.StartFlashing();
            }
            else
            {
                _answerButtons[_correctAnswerIndex].StartFlashing();
            }
        }

        /// <summary>
        /// On stop, a pending pick keeps the submit button flashing; otherwise the correct answer
        /// stops flashing and stays highlighted.
        /// </summary>
        private void IncorrectClickHereAudioOnStopped(object sender, AudioEventArgs audioEventArgs)
        {
            if (_selectedAnswer != -1)
            {
                _submitButton.StartFlashing();
            }
            else
            {
                _answerButtons[_correctAnswerIndex].StopFlashing();
                _answerButtons[_correctAnswerIndex].Highlight();
            }
        }
    #endregion
    }
}
