/*
 * Runs a reading-comprehension activity as a numbered state machine. Each [State] method is one
 * phase, and StateManager.Interaction selects the step within it, with WaitFor holding the next
 * step until audio, video, a download or a delay completes. The intro loads a passage book, three
 * shared answer boxes and one QuestionBox per question. Each question is then introduced, answered
 * by picking a box and submitting, and routed to a correct, first-incorrect feedback (sentence,
 * words or graphic on an enlarged book) or second-incorrect state. Press, audio, page-size and
 * time-out handlers move between states through shared fields such as _currentQuestion,
 * _timesIncorrect and the two try flags, and after the last question the first-try count is scored
 * out of three.
 */
namespace Imagine.Activities.AnswerOnYourOwn
{
    using System.Collections.Generic;
    using System.Linq;
    using QuaviTix;
    using Imagine.Interface;
    using Imagine.Interface.Attributes;
    using Imagine.Interface.Enum;
    using Imagine.Interface.Event;
    using Imagine.Interface.Manager;
    using Imagine.Interface.Media;
    using Imagine.Interface.Sprites;
    using Imagine.Interface.Static;
    using Imagine.Activities.Passage;
    using QuaviTix.DynamicDataPOCOs;

    [ProductFeature(Product.StudentAssessor)]
    [ActivityVisibility(ReleaseLevel.Pangea2015, ReleaseVisibility.Stable)]
    public partial class AnswerOnYourOwn : Activity
    {
        /// <summary>
        /// Spacing between the three answer boxes, plus the extra Venn layout offsets;
        /// ShowCurrentQuestion adds these to ANSWER_BOX_LOC according to each box's index.
        /// </summary>
        private const int ANSWER_BOX_Y_INCREMENT = 70;
        private const int ANSWER_BOX_VENN_Y_INCREMENT = 95;
        private const int VENN_DIAGRAM_ANSWER_XOFFSET = -49;
        private const int VENN_DIAGRAM_ANSWER_YOFFSET = -15;

        /// <summary>
        /// Stacking order: the intro video (50) sits above the feedback overlay (41), which sits
        /// above the question box (10) and the background (1).
        /// </summary>
        private const int BACKGROUND_ZINDEX = 1;
        private const int BOX_ZINDEX = 10;
        private const int INTRO_VIDEO_ZINDEX = 50;
        private const int GRAPHIC_OVERLAY_ZINDEX = 41;

        //state 1
        private const int INTRO_STATE = 1;

        //state 2
        private const int INTRODUCE_QUESTIONS_BEGINNING_STATE = 10;
        /// <summary>
        /// The four introduce-question states run in numeric order for each question, except that
        /// State2 skips 11 when DataSet is above 1000 and State4 jumps to 13 after the first
        /// question.
        /// </summary>
        private const int INTRODUCE_QUESTIONS_READ_QUESTIONS_STATE = 11;
        private const int INTRODUCE_QUESTIONS_INSTRUCTIONS_STATE = 12;
        private const int INTRODUCE_QUESTIONS_END_STATE = 13;


        //state 5
        //Correct answer state
        private const int CORRECT_STATE = 20;

        //First incorrect answer
        private const int FIRST_INCORRECT_START_STATE = 30;
        /// <summary>
        /// Each feedback branch's end state leads here, and this state restores input for the
        /// second try.
        /// </summary>
        private const int FIRST_INCORRECT_END_STATE = 31;

        //Second incorrect answer
        private const int SECOND_INCORRECT_STATE = 40;

        //First tries state
        private const int SENTENCE_FEEDBACK_START_STATE = 50;
        /// <summary>
        /// These sentence sub-states are entered from the book's close button and curl handlers
        /// while the book is in feedback mode.
        /// </summary>
        private const int SENTENCE_CLOSE_ONE_FEEDBACK_STATE = 51;
        private const int SENTENCE_TURN_TO_SECOND_STATE = 52;
        private const int SENTENCE_TURN_BACK_TO_FIRST_STATE = 53;
        private const int SENTENCE_CLOSE_TWO_FEEDBACKS_STATE = 54;
        /// <summary>
        /// Word and graphic feedback each have a start state that shows the feedback and an end
        /// state that the close button leads to.
        /// </summary>
        private const int WORDS_FEEDBACK_START_STATE = 60;
        private const int WORDS_FEEDBACK_END_STATE = 61;
        private const int GRAPHIC_FEEDBACK_START_STATE = 70;
        private const int GRAPHIC_FEEDBACK_END_STATE = 71;

        //state 8
        private const int FINISH_STATE = 80;

        //state 9
        private const int FLASH_TIME_OUT_STATE = 90;

        //stat 10
        private const int SHOW_GLOSSARY_STATE = 100;

        //outside states
        /// <summary>
        /// The amount of time to wait until they receive input (20 seconds)
        /// </summary>
        private const int TWENTY_SECONDS = 20000;
        /// <summary>
        /// Answer box sizes for the standard and Venn layouts; ShowCurrentQuestion picks one pair
        /// per question.
        /// </summary>
        private const int QA_BOX_WIDTH = 655;
        private const int VENN_QA_BOX_WIDTH = 250;
        private const int QA_BOX_HEIGHT = 64;
        private const int VENN_QA_BOX_HEIGHT = 84;
        /// <summary>
        /// Built in the constructor from DynamicDataProvider and used there for the question list,
        /// the passage data and the time-to-read data.
        /// </summary>
        private readonly AnswerOnYourOwnDataProvider _aoyoDynamicDataProvider;
        private readonly Point ZERO_ZERO = new Point(0, 0);
        private readonly Point QA_BOX_LOCATION = new Point(0, 146);
        private readonly Point SUBMIT_BUTTON_LOC = new Point(717, 189);
        private readonly Point SUBMIT_BUTTON_VENN_LOC = new Point(269, 207);
        private readonly Point QUESTION_SPEAKER_LOC = new Point(20, 25);
        private readonly Point ANSWER_BOX_LOC = new Point(61.5, 120);
        /// <summary>
        /// Created with empty strings in State1 and filled for one word at a time in the glossary
        /// state, from _glossaryWords and _timeToReadMediaSet.
        /// </summary>
        private Glossary _glossary;
        /// <summary>
        /// Keyed by the glossary word text; each value carries the audio names that the constructor
        /// generates from the word's list position.
        /// </summary>
        private readonly Dictionary<string, GlossaryWord> _glossaryWords;
        /// <summary>
        /// The "TimeToRead" media set for the current DataSet, loaded in State1; glossary word and
        /// definition audios come from it rather than from the default media set.
        /// </summary>
        private IMediaSet _timeToReadMediaSet;
        // Used just to access course content
        private AudioSequence _glossarySequence;
        /// <summary>
        /// One QuestionBox per entry in _questionData, in the same order, so _currentQuestion
        /// indexes both lists.
        /// </summary>
        private List<QuestionBox> _questionBoxes;
        private IGraphic _questionInvisible;
        private ResizablePassageBook _book;
        private ResizablePassageGraphics _graphics;
        private readonly PassageData _passageData;
        private readonly List<AnswerOnYourOwnQuestionData> _questionData;
        /// <summary>
        /// Zero-based index into _questionBoxes; only CorrectAnswer increments it, and only after a
        /// question that is not the last.
        /// </summary>
        private int _currentQuestion;
        /// <summary>
        /// Number of questions answered correctly with no wrong submission; ScoreActivity reports
        /// it as the numerator.
        /// </summary>
        private short _numCorrectFirstTime;
        /// <summary>
        /// This is strictly used for scoring purposes only. <br></br>
        ///  True if the user got the questions correct on the first try, false if they got a single question wrong
        /// </summary>
        private bool _correctOnFirstTry;
        /// <summary>
        /// Cleared by the second wrong submission. While it is false, pressing an answer box goes
        /// straight to CorrectAnswer with no submit. CorrectAnswer sets it back to true.
        /// </summary>
        private bool _correctOnSecondTry;
        /// <summary>
        /// Three answer boxes created once and passed to every QuestionBox; the sprites are reused
        /// from question to question.
        /// </summary>
        private IButtonSprite[] _answerBoxes;
        private IButtonSprite _questionSpeaker;
        /// <summary>
        /// Created only when DataSet is below 1000 and null otherwise, so each use checks for null
        /// first.
        /// </summary>
        private IButtonSprite[] _answerSpeakers;
        private IButtonSprite _submitButton;
        /// <summary>
        /// The answer box pressed last; SubmitButtonClicked grades it through its Vars["Index"]
        /// value.
        /// </summary>
        private IButtonSprite _currentlySelectedAnswer;
        /// <summary>
        /// Position of _currentlySelectedAnswer in _answerBoxes. AnswerBoxClicked sets it, graying
        /// an answer or moving to a new question sets it back to -1, and it selects the matching
        /// speaker button.
        /// </summary>
        private int _currentlySelectedAnswerIndex;
        private IVideo _introVideo;
        private IAudio _introAudio;
        private IGraphic _background;
        private IGraphic _questionBoxGraphic;
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        /// <summary>
        /// The instruction that was last before the book was enlarged, saved so
        /// DisableOrEnableAnswers can restore it when the book shrinks.
        /// </summary>
        private AudioSequence _previousInstruction;
        private IAudio _instruct4;
        private IAudio _instruct14;
        private IAudio _instruct15;
        private IAudio _instruct17;
        private IAudio _instruct18;
        private IAudio _instruct19;
        private IAudio _instruct20;
        private IAudio _instruct21;
        private IAudio _instruct22;
        private IAudio _instruct23;
        private IAudio _instruct9;
        private IAudio _question;
        private IAudio[] _answers;
        private IAudio _instruct13;
        private IAudio _instruct10;
        private IAudio _turnPageAudio;
        /// <summary>
        /// Word feedback steps this from 0 to _numWords - 1, handling one word on each pass of its
        /// loop.
        /// </summary>
        private int _currentWordIndex;
        private int _numWords;
        private IAudio[] _words;
        private IGraphic _overlayGraphic;
        private IAudio _overlayAudio;
        private IAudio _instruct11;
        private IAudio _instruct12;
        private IAudio _incorrectFeedback1A;
        private IAudio _incorrectFeedback1B;
        private IAudio _instruct16;
        /// <summary>
        /// 0 until the first wrong submission on the current question, then 1; CorrectAnswer resets
        /// it to 0. SubmitButtonClicked uses it to tell a first miss from a second.
        /// </summary>
        private int _timesIncorrect;

        #region TEST
        /// <summary>
        /// Protected read-only views of private state, for tests written as derived classes.
        /// </summary>
        protected IButtonSprite Test_QuestionSpeaker { get { return _questionSpeaker; } }

        protected IButtonSprite[] Test_AnswerSpeakers { get { return _answerSpeakers; } }

        protected IButtonSprite[] Test_AnswerBoxes { get { return _answerBoxes; } }

        protected IAudio Test_Question { get { return _question; } }

        protected IAudio[] Test_Answers { get { return _answers; } }

        protected int Test_TimesIncorrect { get { return _timesIncorrect; } }

        protected IButtonSprite Test_CurrentlySelectedAnswer { get { return _currentlySelectedAnswer; } }

        protected List<QuestionBox> Test_QuestionBoxes { get { return _questionBoxes; } }

        protected int Test_CurrentQuestion { get { return _currentQuestion; } }

        protected IButtonSprite Test_SubmitButton { get { return _submitButton; } }

        protected IGraphic Test_QuestionBoxGraphic { get { return _questionBoxGraphic; } }

        protected ResizablePassageBook Test_Book { get { return _book; } }

        #endregion

        /// <summary>
        /// Used to create an Imagine Activity.  DO NOT CHANGE THIS METHOD!
        /// </summary>
        /// <param name="dependencies">This lets you access common methods for taking care of common functionality</param>
        public AnswerOnYourOwn(ActivityDependencies dependencies)
            : base(dependencies)
        {
            // The provider must exist before the question and passage lookups below, which all go
            // through it.
            _aoyoDynamicDataProvider = new AnswerOnYourOwnDataProvider(DynamicDataProvider);
            _questionData = _aoyoDynamicDataProvider.GetAOYODatasetData(DataSet).Questions;
            _aoyoDynamicDataProvider.LoadTimeToReadJson();
            //Because this custom passage is used differently, we have to remove these tags
            _passageData = _aoyoDynamicDataProvider.GetPassageData(DataSet);
            _passageData.RemoveQuestions();

            _glossaryWords = new Dictionary<string, GlossaryWord>();
            List<GlossaryWord> tempTList = _passageData.GlossaryInfo;
            // Glossary audio names come from the one-based list position: the first entry gets
            // "glossary_word_1" and "glossary_word_1_def". Dictionary.Add throws ArgumentException
            // if two entries share the same WordString.
            for (int i = 0; i < tempTList.Count; i++)
            {
                GlossaryWord temp = tempTList[i];
                temp.WordAudio = "glossary_word_" + (i + 1);
                temp.DefAudio = "glossary_word_" + (i + 1) + "_def";
                _glossaryWords.Add(temp.WordString, temp);
            }

            // Increase the likelihood of a Bit Dash (this activity can output a max of 3 per)
            RewardManager.SetPurpleBoosterBitChance(0.6f);
        }

        /// <summary>
        /// Does nothing; setup happens in the constructor and in the steps of State1.
        /// </summary>
        protected override void Init()
        {
        }

        /// <summary>
        /// Intro sequence, whose steps depend on running in order. The TimeToRead media set is
        /// awaited before step 1 reads it, and _graphics is created in step 1 before step 2
        /// initializes it. _book is built in step 3 before step 4 initializes it, and the submit
        /// button from step 4 gets its dim sprite in step 5. The intro video then plays with its
        /// separate audio, the activity and book are shown, and an instruction chosen by DataSet
        /// plays.
        /// </summary>
        [State(INTRO_STATE)]
        public void State1()
        {
            switch (StateManager.Interaction) // define interaction behavior
            {
                case 0:
                    // Placeholder glossary; SetUpGlossaryForWord fills in its text and audio when
                    // a word is chosen.
                    _glossary = new Glossary(this, "", "", "", "", "");
                    // Step 1 reads _mediaSetWaitEvent.Value, so this wait has to finish before
                    // step 1 runs.
                    _mediaSetWaitEvent = LoadMediaSet("TimeToRead", DataSet);
                    StateManager.WaitFor(_mediaSetWaitEvent);
                    _questionBoxes = new List<QuestionBox>();
                    // Progress and scoring start fresh here; both try flags start true, meaning no
                    // miss yet.
                    _currentQuestion = 0;
                    _numCorrectFirstTime = 0;
                    _correctOnFirstTry = true;
                    _correctOnSecondTry = true;
                    break;
                case 1: // play audio
                    _timeToReadMediaSet = _mediaSetWaitEvent.Value;
                    State1_DownloadMedia();
                    break;
                case 2: //initialize the graphics and download the data
                    _graphics.Initialize();
                    break;
                case 3:
                    _book = new ResizablePassageBook(this, _graphics, _passageData);
                    break;
                case 4:
                    Book_InitializeAndAddQuestionBoxes();
                    break;
                case 5:
                    // The dim sprite is attached to the submit button so that Gray in step 6 shows
                    // it; submit stays grayed until an answer is picked.
                    _submitButton.GraySprite = (ISprite)InitializeGraphic("submitButtonDim", _submitButton, visible: true);
                    Book_SetUpSizedPagesAndEvents();
                    break;
                case 6:
                    _submitButton.Gray();
                    QuestionBoxes_DownloadMedia();
                    break;
                case 7:
                    // Runs after step 6 has downloaded each question box's media. It initializes
                    // and hides every box, and ShowCurrentQuestion later shows only the current
                    // one.
                    State1_InitializeMedia();
                    break;
                case 8://play video. Then we can show everything right away. Time to read and Go To Center should begin streaming as soon as the graphics download. 10-09-2013
                    _introVideo = InitializeVideo("intro_anim");
                    _introAudio = InitializeAudio("intro_anim_audio", AudioType.Instruction, AudioRequirement.Required, true);
                    break;
                case 9:
                    _introVideo.Location = ZERO_ZERO;
                    _introVideo.ZIndex = INTRO_VIDEO_ZINDEX;
                    _introVideo.Visible = true;
                    break;
                case 10:
                    // Only the video is awaited; its audio starts alongside it without a wait, so
                    // step 11 runs when the video ends.
                    StateManager.WaitFor(_introVideo.Play());
                    AudioManager.Play(_introAudio);
                    break;
                case 11:
                    // The video is disposed after it plays. ShowActivityAndBook then places the
                    // background, wires the answer, submit and speaker presses, and shows question
                    // one on its starting page.
                    _introVideo.Dispose();
                    ShowActivityAndBook();
                    break;
                case 12:
                    // DataSet range picks the instruction: below 2000 plays instruct1, 2000 to
                    // 2999 plays instruct2, and 3000 or more plays instruct3. State4 uses the same
                    // ranges to pick its instruction pair.
                    if (DataSet < 2000)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));
                    }
                    else if (DataSet < 3000)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2));
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct3));
                    }
                    break;
                case 13:
                    StateManager.GoToState(INTRODUCE_QUESTIONS_BEGINNING_STATE);
                    break;
                default:
                    // After the last step the interaction repeats, so the state idles until a
                    // handler calls GoToState.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Runs at the start of every question. It loads the intro media on the first pass only,
        /// turns input off and plays an opener for the first three questions; a fourth or later
        /// question plays nothing here. If DataSet is above 1000, reading the question aloud is
        /// skipped. Example: DataSet 1000 is not above 1000, so it goes to the read-aloud state,
        /// while DataSet 1500 goes straight to the instructions state.
        /// </summary>
        [State(INTRODUCE_QUESTIONS_BEGINNING_STATE)]
        public void State2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    State2_DownloadMedia();
                    break;
                case 1:
                    UserInput.Disable();
                    switch (_currentQuestion)
                    {
                        case 0:
                            StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4));
                            break;
                        case 1:
                            StateManager.WaitFor(AudioManager.PlayInstruction(_instruct14));
                            break;
                        case 2:
                            StateManager.WaitFor(AudioManager.PlayInstruction(_instruct15));
                            break;
                        default:
                            break;
                    }
                    break;
                case 2:
                    if (DataSet > 1000)
                    {
                        StateManager.GoToState(INTRODUCE_QUESTIONS_INSTRUCTIONS_STATE);
                        break;
                    }
                    StateManager.GoToState(INTRODUCE_QUESTIONS_READ_QUESTIONS_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Reads the question and its three answers aloud, highlighting each part while it plays.
        /// Answer box k (0 to 2) shows scrambled index k + 1, and GetLutIndexAtScrambledIndex turns
        /// that into the index into _answers, so each audio matches the box the learner sees.
        /// </summary>
        [State(INTRODUCE_QUESTIONS_READ_QUESTIONS_STATE)]
        public void State3()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    // Loaded here, for every question, because the audio names depend on
                    // _currentQuestion.
                    DownloadQuestionAndAnswerAudios();
                    break;
                case 1:
                    _questionBoxes[_currentQuestion].HighlightQuestion();
                    StateManager.WaitFor(AudioManager.Play(_question));
                    break;
                case 2:
                    _questionBoxes[_currentQuestion].UnhighlightQuestion();
                    _answerBoxes[0].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_answers[_questionBoxes[_currentQuestion].GetLutIndexAtScrambledIndex(1)]));
                    break;
                case 3:
                    _answerBoxes[0].Unhighlight();
                    _answerBoxes[1].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_answers[_questionBoxes[_currentQuestion].GetLutIndexAtScrambledIndex(2)]));
                    break;
                case 4:
                    _answerBoxes[1].Unhighlight();
                    _answerBoxes[2].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_answers[_questionBoxes[_currentQuestion].GetLutIndexAtScrambledIndex(3)]));
                    break;
                case 5:
                    _answerBoxes[2].Unhighlight();
                    break;
                case 6:
                    StateManager.GoToState(INTRODUCE_QUESTIONS_INSTRUCTIONS_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Instructions for reading the passage, given only before the first question; later
        /// questions go straight to the end state. The book flashes during a two-part sequence
        /// chosen by DataSet. Then any page arrows that are visible flash during instruct23, and
        /// step 3 stops them.
        /// </summary>
        [State(INTRODUCE_QUESTIONS_INSTRUCTIONS_STATE)]
        public void State4()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    if (_currentQuestion != 0)//The first question already had instructions.
                    {
                        StateManager.GoToState(INTRODUCE_QUESTIONS_END_STATE);
                        break;
                    }
                    break;
                case 1:
                    _book.StartFlashing();
                    // Example: DataSet 2500 plays instruct18 then instruct21. DataSet 4000 or more
                    // matches no branch, so no sequence plays, and State2_DownloadMedia loads
                    // neither audio of a pair for it.
                    if (DataSet < 2000)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(_instruct17, _instruct20)));
                        break;
                    }
                    else if (DataSet < 3000)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(_instruct18, _instruct21)));
                        break;
                    }
                    else if (DataSet < 4000)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(_instruct19, _instruct22)));
                        break;
                    }
                    break;
                case 2:
                    _book.StopFlashing();
                    if (_book._graphics.RightArrow.Visible)
                        _book._graphics.RightArrow.StartFlashing();
                    if (_book._graphics.LeftArrow.Visible)
                        _book._graphics.LeftArrow.StartFlashing();
                    //_instruct23 appears if they should check passage
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct23));
                    break;
                case 3:
                    _book._graphics.RightArrow.StopFlashing();
                    _book._graphics.LeftArrow.StopFlashing();
                    break;
                case 4:
                    StateManager.GoToState(INTRODUCE_QUESTIONS_END_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Plays instruct9, then opens input with a 20 second time-out. The state then idles until
        /// an answer box press and submit move it on.
        /// </summary>
        [State(INTRODUCE_QUESTIONS_END_STATE)]
        public void State5()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct9));
                    break;
                case 1:
                    EnableUserInput(TWENTY_SECONDS);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Handles a correct submission. The first-try count and the reward colour are read from
        /// the two try flags before they are reset: purple for no miss, blue after one miss and red
        /// after two. After the last question it jumps to the finish state. Otherwise it moves to
        /// the next question, ungrays and enables all three answer boxes, turns the book to that
        /// question's starting page and restarts the introduce-question loop.
        /// </summary>
        [State(CORRECT_STATE)]
        public void CorrectAnswer()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    UserInput.Disable();
                    CorrectAnswer_DownloadMedia();

                    // Counted here, before step 1 resets _correctOnFirstTry.
                    if (_correctOnFirstTry)
                    {
                        _numCorrectFirstTime++;
                    }

                    _timesIncorrect = 0;
                    _submitButton.Disable(true);
                    _submitButton.StopFlashing();
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct13));
                    // Stops any answer-box flashing started when instruct12 played after a second
                    // miss.
                    for (int i = 0; i < 3; i++)
                    {
                        _answerBoxes[i].StopFlashing();
                    }

                    if (_correctOnFirstTry)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Purple);
                    }
                    else if (_correctOnSecondTry)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Blue);
                    }
                    else
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Red);
                    }
                    // Both flags reset so the next question starts with two tries.
                    _correctOnFirstTry = true;
                    _correctOnSecondTry = true;
                    break;
                case 2:
                    // Hidden before _currentQuestion changes, so the box hidden is the one just
                    // answered.
                    HideCurrentQuestion();
                    // Example: with three questions, _currentQuestion 2 equals Count - 1 and the
                    // activity finishes; 0 or 1 continue to step 3.
                    if (_currentQuestion == _questionBoxes.Count - 1)
                    {
                        StateManager.GoToState(FINISH_STATE);
                        break;
                    }
                    break;
                case 3:
                    _currentQuestion++;
                    // Reset the last answer box chosen to deselect it since there's a new question
                    _currentlySelectedAnswerIndex = -1;
                    // Undoes the graying of the previous question's wrong picks, since the same
                    // three boxes are reused.
                    for (int i = 0; i < _answerBoxes.Count(); i++)
                    {
                        _answerBoxes[i].Ungray();
                        _answerBoxes[i].Enable();
                        if (_answerSpeakers != null)
                        {
                            _answerSpeakers[i].Ungray();
                            _answerSpeakers[i].Enable();
                            _answerSpeakers[i].Visible = false;
                        }
                    }
                    ShowCurrentQuestion();
                    _book.TurnToPage(_questionBoxes[_currentQuestion].Data.StartingPageNumber);
                    break;
                case 4:
                    for (int i = 0; i < 3; i++)
                    {
                        _answerBoxes[i].Unhighlight();
                    }
                    StateManager.GoToState(INTRODUCE_QUESTIONS_BEGINNING_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// First wrong submission. It marks the question as missed on the first try, stops the
        /// time-out, plays instruct10, then puts the book into feedback mode and branches on the
        /// question's FeedbackType. Any value other than "sentence", "words" or "graphic" causes no
        /// transition, and the state idles here.
        /// </summary>
        [State(FIRST_INCORRECT_START_STATE)]
        public void FirstIncorrectAnswer()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    UserInput.Disable();
                    TimeOutManager.Stop();
                    FirstIncorrect_DownloadMedia();
                    _correctOnFirstTry = false;
                    _correctOnSecondTry = true;
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct10));
                    break;
                case 2:
                    // Feedback mode is what makes the close button handler, the curl handlers and
                    // the time-out overrides act for feedback.
                    _book.IsInFeedbackMode = true;
                    string feedbackType = _questionBoxes[_currentQuestion].Data.FeedbackType;
                    switch (feedbackType)
                    {
                        case "sentence":
                            StateManager.GoToState(SENTENCE_FEEDBACK_START_STATE);
                            break;
                        case "words":
                            StateManager.GoToState(WORDS_FEEDBACK_START_STATE);
                            break;
                        case "graphic":
                            StateManager.GoToState(GRAPHIC_FEEDBACK_START_STATE);
                            break;
                        default:
                            //No default
                            break;
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Enlarges the book on the first sentence's page with the page-turn graphics hidden, plays
        /// feedback 1A (and 1B when the question has it), and highlights the sentence. If there is
        /// no second sentence, or it falls on the same spread, only the close button is offered.
        /// Otherwise turn_page_audio plays and the right curl is shown so the learner can go to the
        /// second sentence.
        /// </summary>
        [State(SENTENCE_FEEDBACK_START_STATE)]
        public void SentenceFeedbackState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    SentenceFeedback_DownloadMedia();
                    break;
                case 1:
                    _book.ChangeSize(PageSize.Large);
                    _book.TurnToPage(_questionBoxes[_currentQuestion].Data.Sentences[0].Page);
                    _book.HidePageTurnGraphicsAndCloseButton();
                    break;
                case 2:
                    //Only have one if there's a 1B audio
                    Play1stIncorrectFeedbackAudios();
                    break;
                case 3:
                    HighlightFirstPage();
                    if (!ExistsSecondSentenceFeedback() || TwoFeedbacksOnSamePage())
                    {
                        _book.ShowCloseButton();
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.Play(_turnPageAudio));
                        _book.ShowAndEnableRightTurnGraphics();
                    }
                    // Opens input with a 15 second time-out; in feedback mode a time-out goes to
                    // FLASH_TIME_OUT_STATE to point out the close button or the right arrow.
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Reached from the close button when the feedback fit on one spread. It restores the
        /// page-turn graphics, clears highlights and shrinks the book before finishing the
        /// first-incorrect flow.
        /// </summary>
        [State(SENTENCE_CLOSE_ONE_FEEDBACK_STATE)]
        public void SentenceCloseOneFeedbackState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _book.ShowPageTurnGraphics();
                    _book.ShiftCloseButtonLeft();
                    UnhighlightPages();
                    _book.ChangeSize(PageSize.Small);
                    StateManager.GoToState(FIRST_INCORRECT_END_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Reached from the right curl. It shows the second sentence's page with the left curl to
        /// go back and the right curl hidden, then highlights the second sentence.
        /// </summary>
        [State(SENTENCE_TURN_TO_SECOND_STATE)]
        public void TurnToSecondSentenceFeedbackState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _book.TurnToPage(_questionBoxes[_currentQuestion].Data.Sentences[1].Page);
                    _book._graphics.CloseButton.Visible = true;
                    _book._graphics.LeftCurl.Visible = true;
                    _book._graphics.RightCurl.Visible = false;
                    StopFlashingArrowsAndCloseButton();
                    break;
                case 1:
                    _book.HighlightText(_questionBoxes[_currentQuestion].Data.Sentences[1].Text, _questionBoxes[_currentQuestion].Data.Sentences[1].Page, true);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Reached from the left curl. It returns to the first sentence's page, shows the right
        /// curl and hides the left curl.
        /// </summary>
        [State(SENTENCE_TURN_BACK_TO_FIRST_STATE)]
        public void TurnBackToFirstSentenceState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _book.TurnToPage(_questionBoxes[_currentQuestion].Data.Sentences[0].Page);
                    _book._graphics.CloseButton.Visible = true;
                    _book._graphics.LeftCurl.Visible = false;
                    _book._graphics.RightCurl.Visible = true;
                    StopFlashingArrowsAndCloseButton();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Close after feedback that spanned two pages: restores page-turn graphics, shrinks the
        /// book and clears both highlights. Unlike the one-page close, it does not shift the close
        /// button.
        /// </summary>
        [State(SENTENCE_CLOSE_TWO_FEEDBACKS_STATE)]
        public void CloseTwoFeedbacksState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _book.ShowPageTurnGraphics();
                    _book.ChangeSize(PageSize.Small);
                    UnhighlightPages();
                    StateManager.GoToState(FIRST_INCORRECT_END_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Steps 5 to 9 loop once per word: turn to the word's page, highlight it, play its audio,
        /// pause 1.5 seconds, then unhighlight. Example: with three words, _currentWordIndex runs
        /// 0, 1, 2, and after index 2 the loop falls through to step 10, which opens input with a
        /// 15 second time-out.
        /// </summary>
        [State(WORDS_FEEDBACK_START_STATE)]
        public void WordFeedbackState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    WordFeedback_DownloadMedia();
                    break;
                case 1:
                    _book.ChangeSize(PageSize.Large);
                    break;
                case 2:
                    break;
                case 3:
                    _book.TurnToPage(_questionBoxes[_currentQuestion].Data.Words[_currentWordIndex].Page);
                    _book.HidePageTurnGraphicsAndCloseButton();
                    _book.ShowCloseButton();
                    break;
                case 4:
                    //Only have one if there's a 1B audio
                    Play1stIncorrectFeedbackAudios();
                    break;
                case 5:
                    _book.TurnToPage(_questionBoxes[_currentQuestion].Data.Words[_currentWordIndex].Page);
                    break;
                case 6:
                    _book.HighlightText(_questionBoxes[_currentQuestion].Data.Words[_currentWordIndex].Text, _questionBoxes[_currentQuestion].Data.Words[_currentWordIndex].Page, false);
                    break;
                case 7:
                    StateManager.WaitFor(AudioManager.Play(_words[_currentWordIndex]));
                    break;
                case 8:
                    StateManager.WaitFor(Delay(1500));
                    break;
                case 9:
                    _book.UnhighlightText(_questionBoxes[_currentQuestion].Data.Words[_currentWordIndex].Page);
                    // GoToInteraction(5) re-enters the loop at the page turn for the next word.
                    if (_currentWordIndex < _numWords - 1)
                    {
                        _currentWordIndex++;
                        StateManager.GoToInteraction(5);
                        break;
                    }
                    break;
                case 10:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(WORDS_FEEDBACK_END_STATE)]
        public void WordFeedbackEndState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _book.ShowPageTurnGraphics();
                    _book.ShiftCloseButtonLeft();
                    _book.ChangeSize(PageSize.Small);
                    StateManager.GoToState(FIRST_INCORRECT_END_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Loads the overlay graphic and any overlay audio, places the overlay hidden, enlarges the
        /// book on the overlay's page and plays feedback 1A/1B. It then reveals the overlay and
        /// plays its audio only when the question names one.
        /// </summary>
        [State(GRAPHIC_FEEDBACK_START_STATE)]
        public void GraphicFeedbackState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    GraphicFeedback_DownloadMedia();
                    break;
                case 1:
                    GraphicFeedback_InitializeMedia();
                    break;
                case 2:
                    _book.ChangeSize(PageSize.Large);
                    _book.TurnToPage(_questionBoxes[_currentQuestion].Data.GraphicOverlay.Page);
                    _book.HidePageTurnGraphicsAndCloseButton();
                    _book.ShowCloseButton();
                    break;
                case 3:
                    //Only have one if there's a 1B audio
                    Play1stIncorrectFeedbackAudios();
                    break;
                case 4:
                    _overlayGraphic.Visible = true;
                    if (_overlayAudio != null)
                    {
                        StateManager.WaitFor(AudioManager.Play(_overlayAudio));
                    }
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
        /// Close after graphic feedback: hides the overlay again and shrinks the book before
        /// finishing the first-incorrect flow.
        /// </summary>
        [State(GRAPHIC_FEEDBACK_END_STATE)]
        public void GraphicFeedbackEndState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _book.ShowPageTurnGraphics();
                    _book.ShiftCloseButtonLeft();
                    _overlayGraphic.Visible = false;
                    _book.ChangeSize(PageSize.Small);
                    StateManager.GoToState(FIRST_INCORRECT_END_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Common end of the first-incorrect flow. Leaving feedback mode returns the close button,
        /// curl and time-out handling to normal. It then replays instruct9 and reopens input with a
        /// 20 second time-out for the second try.
        /// </summary>
        [State(FIRST_INCORRECT_END_STATE)]
        public void FirstIncorrectAnswerEnd()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _book.IsInFeedbackMode = false;
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct9));
                    break;
                case 1:
                    UserInput.Enable();
                    TimeOutManager.Start(TWENTY_SECONDS);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Second wrong submission. Once _correctOnSecondTry is false, the next answer box press
        /// goes straight to CorrectAnswer, and with two boxes grayed and disabled only the third
        /// can still be pressed. instruct12 plays after instruct11, and its start makes
        /// AudioManager_AudioStarted flash the correct answer or the close button.
        /// </summary>
        [State(SECOND_INCORRECT_STATE)]
        public void SecondIncorrectAnswer()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _correctOnSecondTry = false;
                    UserInput.Disable();
                    TimeOutManager.Stop();
                    SecondIncorrect_DownloadMedia();
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct11));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct12));
                    break;
                case 3:
                    UserInput.Enable();
                    TimeOutManager.Start(TWENTY_SECONDS);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Finish: hides the answer boxes, submit and question speaker, scores the activity,
        /// disables the book and enables the LetsGo button. It then plays instruct16, which flashes
        /// LetsGo while it plays, and starts a 15 second time-out.
        /// </summary>
        [State(FINISH_STATE)]
        public void State8()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    FinishState_DownloadMedia();
                    //Hide all of the answer boxes
                    for (int i = 0; i < _answerBoxes.Length; i++)
                    {
                        _answerBoxes[i].Visible = false;
                    }
                    _submitButton.Visible = false;
                    if (_questionSpeaker != null)
                    {
                        _questionSpeaker.Visible = false;
                    }
                    break;
                case 1:
                    ScoreActivity();
                    _book.Disable();
                    NavBar.EnableButton(NavBarButton.LetsGo);
                    NavBar.LegacyShow(false,false);
                    UserInput.Enable();
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct16));
                    break;
                case 3:
                    TimeOutManager.Start(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Time-out prompt during feedback. The close button flashes if it is visible, otherwise
        /// the right arrow if that is visible, for five seconds. The same visibility check runs
        /// again before stopping, so what is stopped depends on what is visible at that time.
        /// </summary>
        [State(FLASH_TIME_OUT_STATE)]
        public void State9()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    if (_book._graphics.CloseButton.Visible)
                    {
                        _book._graphics.CloseButton.StartFlashing();
                    }
                    else if (_book._graphics.RightArrow.Visible)
                    {
                        _book._graphics.RightArrow.StartFlashing();
                    }
                    break;
                case 1:
                    StateManager.WaitFor(Delay(5000));
                    break;
                case 2:
                    if (_book._graphics.CloseButton.Visible)
                    {
                        _book._graphics.CloseButton.StopFlashing();
                    }
                    else if (_book._graphics.RightArrow.Visible)
                    {
                        _book._graphics.RightArrow.StopFlashing();
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Looks up the word chosen in the glossary, loads its word and definition audios from the
        /// TimeToRead media set, shows the glossary and plays both audios in sequence. Step 4
        /// repeats until the glossary is closed, then re-enables the book. A word that is not in
        /// _glossaryWords makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        [State(SHOW_GLOSSARY_STATE)]
        public void State10()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    string word = _glossary.GetWord();
                    GlossaryWord foundWord = _glossaryWords[word];
                    IAudio wordAudio = InitializeAudio(_timeToReadMediaSet, foundWord.WordAudio, AudioType.Instruction, AudioRequirement.Required, true);
                    IAudio defAudio = InitializeAudio(_timeToReadMediaSet, foundWord.DefAudio, AudioType.Instruction, AudioRequirement.Required, true);
                    _glossary.SetUpGlossaryForWord(foundWord.WordString, foundWord.DefString, wordAudio, defAudio);
                    break;
                case 1:
                    _glossary.Show();
                    _glossarySequence = InitializeAudioSequence(_glossary.GetWordAudio(), _glossary.GetDefinitionAudio());
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_glossarySequence));
                    break;
                case 3:
                    _glossary.Enable();
                    break;
                case 4:
                    if (!_glossary.IsOpen())
                    {
                        _book.Enable();
                        break;
                    }
                    else
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Hides only the box at _currentQuestion; callers change the index afterwards.
        /// </summary>
        private void HideCurrentQuestion()
        {
            _questionBoxes[_currentQuestion].Visible = false;
        }

        /// <summary>
        /// Shows the current question box and lays out the shared answer boxes for its layout.
        /// Example: in the standard layout box 2 is offset by (0, 140) from (61.5, 120), giving
        /// (61.5, 260). In the Venn layout it is offset by (-49, 190 - 15), giving (12.5, 295).
        /// Submit moves to match and is disabled.
        /// </summary>
        private void ShowCurrentQuestion()
        {
            _questionBoxes[_currentQuestion].Visible = true;
            bool vennDiagram = _questionBoxes[_currentQuestion].HasVennDiagram;
            double width = vennDiagram ? VENN_QA_BOX_WIDTH : QA_BOX_WIDTH;
            double height = vennDiagram ? VENN_QA_BOX_HEIGHT : QA_BOX_HEIGHT;

            // size the answer boxes to fit the venn diagram or question
            for (int i = 0; i < _answerBoxes.Length; i++)
            {
                if (_answerBoxes[i].Width != width)
                {
                    _answerBoxes[i].Width = width;
                }

                if (_answerBoxes[i].Height != height)
                {
                    _answerBoxes[i].Height = height;
                }

                Point loc = vennDiagram ?
                    ANSWER_BOX_LOC.Add(new Point(VENN_DIAGRAM_ANSWER_XOFFSET, ANSWER_BOX_VENN_Y_INCREMENT * i + VENN_DIAGRAM_ANSWER_YOFFSET))
                    : ANSWER_BOX_LOC.Add(new Point(0, ANSWER_BOX_Y_INCREMENT * i ));

                _answerBoxes[i].Location = loc;
            }
            _submitButton.Location = vennDiagram ? SUBMIT_BUTTON_VENN_LOC : SUBMIT_BUTTON_LOC;
            // Submit stays disabled until AnswerBoxClicked enables it for a picked answer.
            _submitButton.Disable(true);
        }

        /// <summary>
        /// Plays feedback 1A alone, or 1A then 1B as one awaited sequence when the question has a
        /// 1B part; FirstIncorrect_DownloadMedia loads both beforehand.
        /// </summary>
        private void Play1stIncorrectFeedbackAudios()
        {
            if (_questionBoxes[_currentQuestion].Data.HasFeedback1B)
            {
                StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_incorrectFeedback1A, _incorrectFeedback1B)));
            }
            else
            {
                StateManager.WaitFor(AudioManager.Play(_incorrectFeedback1A));
            }
        }

        private void DisableAnswers()
        {
            _questionBoxes[_currentQuestion].DisableAnswers();
        }

        private void EnableNonGrayedAnswers()
        {
            _questionBoxes[_currentQuestion].EnableNonGrayAnswers();
        }

        /// <summary>
        /// True when the current question lists two or more feedback sentences; only the first two
        /// are used.
        /// </summary>
        private bool ExistsSecondSentenceFeedback()
        {
            return _questionBoxes[_currentQuestion].Data.Sentences.Count > 1;
        }

        /// <summary>
        /// Returns true if the two sentence feedbacks are close enough that the left page turn button can stay invisible on page 2
        /// (the two feedbacks are on the same page, or the second feedback is on page 3 when the first is on page 2).
        /// We could account for more if we reset the starting page number in the XML after having shown one of them,
        /// so the left turn page button could become invisible automatically on page 1 or page 3, but this only occurs on one passage
        /// for now, so we are supporting 2 and 3 since this can support all cases except one.
        /// </summary>
        /// <returns></returns>
        private bool TwoFeedbacksOnSamePage()
        {
            // Example: first page 2 and second page 3 gives true, since 2 is even and 3 is 2 + 1.
            // First page 3 and second page 4 gives false, and equal pages give true. With fewer
            // than two sentences the result is false.
            if (ExistsSecondSentenceFeedback())
            {
                int firstPage = _questionBoxes[_currentQuestion].Data.Sentences[0].Page;
                int secondPage = _questionBoxes[_currentQuestion].Data.Sentences[1].Page;

                return (firstPage == secondPage || (firstPage % 2 == 0 && firstPage + 1 == secondPage));
            }
            return false;
        }

        /// <summary>
        /// The second sentence is highlighted too when both fit the same spread, because the right
        /// curl is not offered in that case.
        /// </summary>
        private void HighlightFirstPage()
        {
            _book.HighlightText(_questionBoxes[_currentQuestion].Data.Sentences[0].Text, _questionBoxes[_currentQuestion].Data.Sentences[0].Page, true);
            if (TwoFeedbacksOnSamePage())
            {
                _book.HighlightText(_questionBoxes[_currentQuestion].Data.Sentences[1].Text, _questionBoxes[_currentQuestion].Data.Sentences[1].Page, true);
            }
        }

        /// <summary>
        /// Clears highlights on the first sentence's page and, when a second sentence is listed, on
        /// its page as well.
        /// </summary>
        private void UnhighlightPages()
        {
            _book.UnhighlightText(_questionBoxes[_currentQuestion].Data.Sentences[0].Page);
            if (ExistsSecondSentenceFeedback())
            {
                _book.UnhighlightText(_questionBoxes[_currentQuestion].Data.Sentences[1].Page);
            }
        }

        /// <summary>
        /// Build the skill name
        /// </summary>
        /// <returns></returns>
        private string GetSkillName()
        {
            // Example: an Informational passage at Basic difficulty gives "InfoText_B", and a
            // CCFiction passage at Proficient gives "CompareContrast_Fiction_P". A type or
            // difficulty not listed adds nothing for that part.
            string skillName = "";
            switch (_book.Data.Type)
            {
                case PassageType.Informational:
                    skillName = "InfoText";
                    break;
                case PassageType.CCFiction:
                    skillName = "CompareContrast_Fiction";
                    break;
                case PassageType.CCNonfiction:
                    skillName = "CompareContrast_NonFiction";
                    break;
            }
            switch (_book.Data.Difficulty)
            {
                case PassageDifficulty.BelowBasic:
                    skillName += "_BB";
                    break;
                case PassageDifficulty.Basic:
                    skillName += "_B";
                    break;
                case PassageDifficulty.Proficient:
                    skillName += "_P";
                    break;
            }
            return skillName;
        }

        /// <summary>
        /// Reports the first-try count out of a fixed 3 under the skill name; for example, two
        /// questions right on the first try report {2, 3}.
        /// </summary>
        private void ScoreActivity()
        {
            string skillName = GetSkillName();

            Dictionary<string, short[]> actScores = new Dictionary<string, short[]> { { skillName, new[] { _numCorrectFirstTime, (short)3 } } };
            SetPercentageScoresData(actScores);
        }

        /*************************************DOWNLOAD AND INITIALIZATION METHODS************************************/
        #region Download and Initialization methods
        private void State1_DownloadMedia()
        {
            // The passage graphics download is awaited through StateManager, so State1 step 2 can
            // initialize them.
            _graphics = new ResizablePassageGraphics(Factory.RectangleFactory, Factory.GraphicFactory, MediaSet);
            StateManager.WaitFor(_graphics.Download());
            _background = InitializeGraphic("background", visible: true);
            _questionBoxGraphic = InitializeGraphic("qa_box", visible: true);
            _instruct1 = InitializeAudio("instruct1", AudioType.Instruction, AudioRequirement.Required, true);
            _instruct2 = InitializeAudio("instruct2", AudioType.Instruction, AudioRequirement.Required, true);
            _instruct3 = InitializeAudio("instruct3", AudioType.Instruction, AudioRequirement.Required, true);
            // instruct12 is needed by SecondIncorrectAnswer and by DisableOrEnableAnswers, which
            // can run after any question's first miss.
            _instruct12 = InitializeAudio("instruct12", AudioType.Instruction, AudioRequirement.Required, true);//I believe this is the correct location for this download.
        }

        /// <summary>
        /// Makes State2_DownloadMedia load its audios on the first question only, although State2
        /// runs for every question.
        /// </summary>
        private bool _state2MediaSetUp;
        private TaskWaitEvent<IMediaSet> _mediaSetWaitEvent;

        private void State2_DownloadMedia()
        {
            if (!_state2MediaSetUp)
            {
                _instruct4 = InitializeAudio("instruct4", AudioType.Instruction, AudioRequirement.Required, true);//Sequence 1/3, then 6-8
                _instruct14 = InitializeAudio("instruct14", AudioType.Instruction, AudioRequirement.Required, true);//Sequence 2/3, then 6-8
                _instruct15 = InitializeAudio("instruct15", AudioType.Instruction, AudioRequirement.Required, true);//Sequence 3/3, then 6-8
                _instruct23 = InitializeAudio("instruct23", AudioType.Instruction, AudioRequirement.Required, true);//If they should check passage
                _instruct9 = InitializeAudio("instruct9", AudioType.Instruction, AudioRequirement.Required, true);//This should be outside and played between the if statements
                // Only the pair that State4 will play for this DataSet range is loaded; DataSet
                // 4000 or more loads neither pair.
                if (DataSet < 2000)
                {
                    _instruct17 = InitializeAudio("instruct17", AudioType.Instruction, AudioRequirement.Required, true);//First sequence (3/3), then 23, then 9
                    _instruct20 = InitializeAudio("instruct20", AudioType.Instruction, AudioRequirement.Required, true);//Second sequence (3/3), then 23, then 9
                }
                else if (DataSet < 3000)
                {
                    _instruct18 = InitializeAudio("instruct18", AudioType.Instruction, AudioRequirement.Required, true);//First sequence (3/3), then 23, then 9
                    _instruct21 = InitializeAudio("instruct21", AudioType.Instruction, AudioRequirement.Required, true);//Second sequence (3/3), then 23, then 9
                }
                else if (DataSet < 4000)
                {
                    _instruct19 = InitializeAudio("instruct19", AudioType.Instruction, AudioRequirement.Required, true);//First sequence (3/3), then 23, then 9
                    _instruct22 = InitializeAudio("instruct22", AudioType.Instruction, AudioRequirement.Required, true);//Second sequence (3/3), then 23, then 9
                }
                _state2MediaSetUp = true;
            }
        }

        /// <summary>
        /// Must run after QuestionBoxes_DownloadMedia in State1 step 6.
        /// </summary>
        private void State1_InitializeMedia()
        {
            for (int i = 0; i < _questionBoxes.Count; i++)
            {
                _questionBoxes[i].Initialize();

                // hide the question box until it should be shown
                _questionBoxes[i].Visible = false;
            }
        }

        /// <summary>
        /// Creates the three shared answer boxes, the speaker buttons and question speaker (DataSet
        /// below 1000 only) and the submit button, all on the question box graphic. It then
        /// initializes the book and builds one QuestionBox per question, each given the same answer
        /// box array.
        /// </summary>
        private void Book_InitializeAndAddQuestionBoxes()
        {
            _answerBoxes = new IButtonSprite[3];
            if (DataSet < 1000)//I was kind of confused with how they were dealing with the text-to-speech buttons. I didn't want to create a clause that would later be forgotten.
            {
                _answerSpeakers = new IButtonSprite[3];//We can't append visibility and then again assign its location because of the way the TTS should appear when the answer boxes are grayed. If I append it, it doesn't gray with the answer box when it's supposed to.
            }

            for (int i = 0; i < 3; i++)
            {
                _answerBoxes[i] = InitializeButtonSprite("answerBox", "answerBoxSelected", "answerBoxDown", _questionBoxGraphic, true);
                if (_answerSpeakers != null)
                {
                    _answerSpeakers[i] = InitializeButtonSprite("speakerButton", "speakerButtonDim", "speakerButtonDown", _questionBoxGraphic, true);
                    _answerSpeakers[i].Location = new Point(2000, 2000);//They are far away initially so they are invisible.
                }
            }

            if (DataSet < 1000)
            {
                _questionSpeaker = InitializeButtonSprite("speakerButton", "speakerButtonDim", "speakerButtonDown", _questionBoxGraphic, true);
                _questionInvisible = InitializeGraphic("question_box", _questionSpeaker, visible: true);
            }

            _submitButton = InitializeButtonSprite("submitButton", "submitButtonHi", "submitButtonDown", _questionBoxGraphic, true);
            _book.Initialize();

            // Needs _book initialized and _answerBoxes filled first, since every QuestionBox
            // receives the shared array.
            for (int i = 0; i < _questionData.Count; i++)
            {
                _questionBoxes.Add(new QuestionBox(this, _questionData[i], _questionBoxGraphic, _answerBoxes));
            }
        }

        /// <summary>
        /// The curl and close handlers act only while _book.IsInFeedbackMode is true;
        /// PageSizeChanged enables and disables the answers through DisableOrEnableAnswers.
        /// </summary>
        private void Book_SetUpSizedPagesAndEvents()
        {
            _book.SetUpEvents();//Arrows, page size, top coordinates, glossary words
            _book.PageSizeChanged += DisableOrEnableAnswers;
            _book._graphics.LeftCurl.Pressed += LeftCurlClicked_Feedback;
            _book._graphics.RightCurl.Pressed += RightCurlClicked_Feedback;
            _book._graphics.CloseButton.Pressed += CloseButtonClicked_Feedback;
        }

        /// <summary>
        /// Audio names use one-based question numbers: with _currentQuestion at 1 they are
        /// "question2Audio" and "question2answer1" to "question2answer3". Positions in _answers are
        /// lookup indexes, so _answers[0] is the answer SubmitButtonClicked treats as correct. This
        /// runs only in State3, which DataSet up to 1000 reaches, so it covers the below-1000
        /// datasets that have speaker buttons.
        /// </summary>
        private void DownloadQuestionAndAnswerAudios()
        {
            _question = InitializeAudio("question" + (_currentQuestion + 1) + "Audio", AudioType.Instruction, AudioRequirement.Required, true);
            _answers = new[] {
                InitializeAudio("question" + (_currentQuestion + 1) + "answer" + 1, AudioType.Instruction, AudioRequirement.Required, true), 
                InitializeAudio("question" + (_currentQuestion + 1) + "answer" + 2, AudioType.Instruction, AudioRequirement.Required, true), 
                InitializeAudio("question" + (_currentQuestion + 1) + "answer" + 3, AudioType.Instruction, AudioRequirement.Required, true)
            };
        }

        private void QuestionBoxes_DownloadMedia()
        {
            for (int i = 0; i < _questionBoxes.Count; i++)
            {
                _questionBoxes[i].Download();
            }
        }

        /// <summary>
        /// Places the background and question box, wires the presses, and shows the first question
        /// on its starting page in the small book.
        /// </summary>
        private void ShowActivityAndBook()
        {
            _background.Location = ZERO_ZERO;
            _background.ZIndex = BACKGROUND_ZINDEX;
            _questionBoxGraphic.Location = QA_BOX_LOCATION;
            _questionBoxGraphic.ZIndex = BOX_ZINDEX;

            for (int i = 0; i < _answerBoxes.Length; i++)
            {
                // One-based (1 to 3), matching the scrambled indexes State3 passes to
                // GetLutIndexAtScrambledIndex.
                _answerBoxes[i].Vars["Index"] = i + 1;
                _answerBoxes[i].Pressed += AnswerBoxClicked;
                _answerBoxes[i].Enable();
                if (_answerSpeakers != null)
                {
                    _answerSpeakers[i].Visible = false;
                    // The replay handler is attached to the answer box itself, so when speakers
                    // exist, pressing an answer box also plays that answer's audio.
                    _answerBoxes[i].Pressed += AnswerSpeakerClicked;
                }
            }

            _submitButton.Pressed += SubmitButtonClicked;

            // Only DataSet below 1000 has a question speaker; the 647 by 64 invisible area beside
            // it also replays the question when pressed.
            if (_questionSpeaker != null)
            {
                _questionSpeaker.Location = QUESTION_SPEAKER_LOC;
                _questionSpeaker.Pressed += QuestionSpeakerClicked;
                _questionSpeaker.Enable();
                _questionInvisible.Location = new Point(41,0);
                _questionInvisible.Width = 647;
                _questionInvisible.Height = 64;
                _questionInvisible.Visible = true;
                _questionInvisible.Pressed += QuestionSpeakerClicked;
                _questionInvisible.Enable();
                
            }

            //initialize page size, and the 4 buttons
            _book.InitializeArrowsAndCloseButton();

            ShowCurrentQuestion();
            // Index 0 is used directly because _currentQuestion is still 0 during the intro.
            _book.TurnToPage(_questionBoxes[0].Data.StartingPageNumber);
            _book.ShowFirstPageSmall();
        }

        /// <summary>
        /// Records the pressed box and its position, moves the highlight to it, then either makes
        /// submit available and flashing or, after a second miss, goes straight to CorrectAnswer.
        /// </summary>
        private void AnswerBoxClicked(object sender, PressEventArgs args)
        {
            _currentlySelectedAnswer = sender as IButtonSprite;
            if (_currentlySelectedAnswer != null)
            {
                // Iterate through the answer boxes and get the index of the one selected (and therefore
                // the equivalent answer's button index)

                for (int i = 0; i < _answerBoxes.Count(); i++)
                {
                    _answerBoxes[i].Unhighlight();
                    if (_answerBoxes[i] == _currentlySelectedAnswer)
                    {
                        _currentlySelectedAnswerIndex = i;
                    }
                }

                _currentlySelectedAnswer.Highlight();
                if (_correctOnSecondTry)
                {
                    _submitButton.Ungray();
                    _submitButton.Enable(true);
                    _submitButton.StartFlashing();
                }
                else //Maximum of two chances for each question
                {
                    StateManager.GoToState(CORRECT_STATE);
                }
            }
        }

        /// <summary>
        /// This method is used to say the entire question again.
        /// </summary>
        /// <param name="sender">The button that says the entire question</param>
        /// <param name="args">PressEventArg that has extra information about the click that may be useful</param>
        private void QuestionSpeakerClicked(object sender, PressEventArgs args)
        {
            AudioManager.Play(_question);
        }

        /// <summary>
        /// This method is used to say the answer again.
        /// </summary>
        /// <param name="sender">The button that says the answer</param>
        /// <param name="args">PressEventArg that has extra information about the click that may be useful</param>
        private void AnswerSpeakerClicked(object sender, PressEventArgs args)
        {
            // Vars["Index"] holds the one-based display position set in ShowActivityAndBook; the
            // is-int test skips any button without it.
            IButtonSprite button = sender as IButtonSprite;
            if (button != null && button.Vars["Index"] is int)
            {
                AudioManager.Play(_answers[_questionBoxes[_currentQuestion].GetLutIndexAtScrambledIndex((int)button.Vars["Index"])]);
            }
        }

        /// <summary>
        /// Grades the selected answer by turning its one-based display index into a lookup index
        /// through the current QuestionBox. A wrong pick is grayed and disabled; the first miss
        /// goes to first-incorrect feedback, and later ones to the second-incorrect state. With no
        /// selection nothing happens.
        /// </summary>
        private void SubmitButtonClicked(object sender, PressEventArgs args)
        {
            if (_currentlySelectedAnswer != null && _currentlySelectedAnswer.Vars["Index"] is int)
            {
                for (int i = 0; i < _answerBoxes.Count(); i++)
                {
                    _answerBoxes[i].Unhighlight();
                }
                int index = (int)_currentlySelectedAnswer.Vars["Index"];
                LoggingManager.Debug("CLICKED ON ANSWER BOX INDEX: " + index);
                int lutIndex = _questionBoxes[_currentQuestion].GetLutIndexAtScrambledIndex(index);
                LoggingManager.Debug("LUT INDEX CLICKED: " + lutIndex);
                if (lutIndex == 0) //Should be the correct answer first in the list
                {
                    StateManager.GoToState(CORRECT_STATE);
                }
                else
                {
                    // Example: the first miss moves _timesIncorrect from 0 to 1 and opens
                    // feedback; the second miss finds 1 and goes to SECOND_INCORRECT_STATE. Only
                    // CorrectAnswer sets the counter back to 0.
                    if (_timesIncorrect == 0)
                    {
                        _timesIncorrect++;
                        GrayCurrentlySelectedAnswer();
                        StateManager.GoToState(FIRST_INCORRECT_START_STATE);
                    }
                    else
                    {
                        GrayCurrentlySelectedAnswer();
                        StateManager.GoToState(SECOND_INCORRECT_STATE);
                    }
                }
            }
        }

        /// <summary>
        /// Grays and disables the chosen box and its visible children, hides its speaker, clears
        /// the selection index and disables submit. When speakers exist it relies on
        /// _currentlySelectedAnswerIndex from AnswerBoxClicked, and each visible child must
        /// implement IGrayable or the cast throws InvalidCastException.
        /// </summary>
        private void GrayCurrentlySelectedAnswer()
        {
            _currentlySelectedAnswer.Gray();
            _currentlySelectedAnswer.Disable();
            for (int i = 0; i < _currentlySelectedAnswer.Children.Count; i++)
            {
                if (_currentlySelectedAnswer.Children[i].Visible)
                {
                    ((IGrayable)_currentlySelectedAnswer.Children[i]).Gray();
                }
            }
            if (_answerSpeakers != null)
            {
                _answerSpeakers[_currentlySelectedAnswerIndex].Disable(true);
                _answerSpeakers[_currentlySelectedAnswerIndex].Visible = false;
            }
            _currentlySelectedAnswerIndex = -1;
            _submitButton.Disable(true);
            _submitButton.StopFlashing();
        }

        private void CorrectAnswer_DownloadMedia()
        {
            _instruct13 = InitializeAudio("instruct13", AudioType.Instruction, AudioRequirement.Required, true);
        }

        private void FirstIncorrect_DownloadMedia()
        {
            _instruct10 = InitializeAudio("instruct10", AudioType.Instruction, AudioRequirement.Required, true);
            _incorrectFeedback1A = InitializeAudio(_questionBoxes[_currentQuestion].Data.Feedback1MediaName, AudioType.Instruction, AudioRequirement.Required, true);
            if (_questionBoxes[_currentQuestion].Data.HasFeedback1B)
            {
                _incorrectFeedback1B = InitializeAudio(_questionBoxes[_currentQuestion].Data.Feedback1BMediaName, AudioType.Instruction, AudioRequirement.Required, true);
            }
        }

        private void SecondIncorrect_DownloadMedia()
        {
            _instruct11 = InitializeAudio("instruct11", AudioType.Instruction, AudioRequirement.Required, true);
            //The next sound plays in the state itself
        }

        private void SentenceFeedback_DownloadMedia()
        {
            _turnPageAudio = InitializeAudio("turn_page_audio", AudioType.Instruction, AudioRequirement.Required, true);
        }

        /// <summary>
        /// Prepares the word loop: resets the index to 0 and loads one audio per listed word, in
        /// list order.
        /// </summary>
        private void WordFeedback_DownloadMedia()
        {
            _currentWordIndex = 0;
            _numWords = _questionBoxes[_currentQuestion].Data.Words.Count();
            _words = new IAudio[_numWords];
            for (int i = 0; i < _numWords; i++)
            {
                _words[i] = InitializeAudio(_questionBoxes[_currentQuestion].Data.Words[i].AudioName, AudioType.Instruction, AudioRequirement.Required, true);
            }
        }

        private void GraphicFeedback_DownloadMedia()
        {
            _overlayGraphic = InitializeGraphic(_questionBoxes[_currentQuestion].Data.GraphicOverlay.GraphicName, visible: true);
            _overlayAudio = null;
            // A null AudioName means no overlay audio; _overlayAudio is cleared first so a
            // previous question's overlay audio cannot play here.
            if (_questionBoxes[_currentQuestion].Data.GraphicOverlay.AudioName != null)
            {
                _overlayAudio = InitializeAudio(_questionBoxes[_currentQuestion].Data.GraphicOverlay.AudioName, AudioType.Instruction, AudioRequirement.Required, true);
            }
        }

        private void GraphicFeedback_InitializeMedia()
        {
            // Placed hidden at a fixed point above the large book; GraphicFeedbackState reveals it
            // after the feedback audio.
            _overlayGraphic.Location = new Point(441, 66);
            _overlayGraphic.ZIndex = GRAPHIC_OVERLAY_ZINDEX;
            _overlayGraphic.Visible = false;
        }

        private void FinishState_DownloadMedia()
        {
            _instruct16 = InitializeAudio("instruct16", AudioType.Instruction, AudioRequirement.Required, true);
        }
        #endregion

        /*************************************EVENT METHODS************************************/
        #region Event methods
        public void CloseButtonClicked_Feedback(object sender, PressEventArgs e)
        {
            // Sends the close press to the end state for the current feedback type; outside
            // feedback mode the press is ignored here. Sentence feedback takes the one-spread
            // close when at most one spread was involved.
            if (_book.IsInFeedbackMode)
            {
                StopFlashingArrowsAndCloseButton();
                string feedbackType = _questionBoxes[_currentQuestion].Data.FeedbackType;
                switch (feedbackType)
                {
                    case "sentence":
                        if (!ExistsSecondSentenceFeedback() || TwoFeedbacksOnSamePage())
                        {
                            StateManager.GoToState(SENTENCE_CLOSE_ONE_FEEDBACK_STATE);
                        }
                        else
                        {
                            StateManager.GoToState(SENTENCE_CLOSE_TWO_FEEDBACKS_STATE);
                        }
                        break;
                    case "words":
                        StateManager.GoToState(WORDS_FEEDBACK_END_STATE);
                        break;
                    case "graphic":
                        StateManager.GoToState(GRAPHIC_FEEDBACK_END_STATE);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// In feedback mode the curls only move between the two sentence pages; at other times this
        /// handler does nothing.
        /// </summary>
        public void RightCurlClicked_Feedback(object sender, PressEventArgs e)
        {
            if (_book.IsInFeedbackMode)
            {
                StateManager.GoToState(SENTENCE_TURN_TO_SECOND_STATE);
            }
        }

        public void LeftCurlClicked_Feedback(object sender, PressEventArgs e)
        {
            if (_book.IsInFeedbackMode)
            {
                StateManager.GoToState(SENTENCE_TURN_BACK_TO_FIRST_STATE);
            }
        }

        /// <summary>
        /// Called from the close button and curl paths so that no prompt keeps flashing after the
        /// learner acts.
        /// </summary>
        private void StopFlashingArrowsAndCloseButton()
        {
            _book._graphics.RightArrow.StopFlashing();
            _book._graphics.LeftArrow.StopFlashing();
            _book._graphics.RightCurl.StopFlashing();
            _book._graphics.LeftCurl.StopFlashing();
            _book._graphics.CloseButton.StopFlashing();
        }
        /********Activity Overrides********/
        public override void TimedOut(int timedOutTimes)
        {
            // In feedback mode any time-out count other than 3 only flashes the way out. The third
            // time-out, or any time-out outside feedback mode, goes to the base Activity handling.
            // Example: counts 1 and 2 in feedback mode flash, and 3 goes to the base handling.
            if (timedOutTimes != 3 && _book.IsInFeedbackMode)
            {
                StateManager.GoToState(FLASH_TIME_OUT_STATE);
            }
            else
            {
                base.TimedOut(timedOutTimes);
            }
        }

        public override void TimedIn()
        {
            // Outside feedback mode the base handling runs; in feedback mode a time-in flashes the
            // way out instead.
            if (!_book.IsInFeedbackMode)
            {
                base.TimedIn();
            }
            else
            {
                StateManager.GoToState(FLASH_TIME_OUT_STATE);
            }
        }
        #endregion


        /// <summary>
        /// Reacts to named audios starting. instruct12 flashes the close button on an enlarged
        /// book, otherwise the correct answer and every non-grayed answer box. instruct16 flashes
        /// LetsGo, instruct24 flashes the book, and turn_page_audio flashes the right curl.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            if (e.AudioRecord.Name == "instruct12")
            {
                if (_book._sizeShowing == PageSize.Large)
                {
                    _book._graphics.CloseButton.StartFlashing();
                }
                else
                {
                    _questionBoxes[_currentQuestion].StartFlashingCorrect();
                    for (int i = 0; i < 3; i++)
                    {
                        if (!_answerBoxes[i].IsGrayed)
                        {
                            _answerBoxes[i].StartFlashing();
                        }
                    }
                    //I didn't do a check on whether or not they can interact with the TTS buttons but because this instruction is short and predefined, we don't need it. It always shows up right before they submit an answer, and if they are selecting an answer, they can hear each option. 2015-03-05
                }
            }
            if (e.AudioRecord.Name == "instruct16")
            {
                NavBar.StartFlashing(NavBarButton.LetsGo);
            }
            if (e.AudioRecord.Name == "instruct24")//Some question boxes don't have 1B, so they say "good try" and then start reading the answer.
            {
                _book.StartFlashing();
            }
            if (e.AudioRecord.Name == "turn_page_audio")
            {
                _book._graphics.RightCurl.StartFlashing();
            }
        }

        /// <summary>
        /// Stops the prompts started in AudioManager_AudioStarted when those audios end; answer
        /// boxes flashed for instruct12 keep flashing until CorrectAnswer stops them.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (e.AudioRecord.Name == "instruct12")
            {
                _book._graphics.CloseButton.StopFlashing();
                _questionBoxes[_currentQuestion].StopFlashingCorrect();
            }
            if (e.AudioRecord.Name == "instruct16")
            {
                NavBar.StopFlashing(NavBarButton.LetsGo);
            }
            if (e.AudioRecord.Name == "instruct24")
            {
                _book.StopFlashing();
            }
            if (e.AudioRecord.Name == "turn_page_audio")
            {
                _book._graphics.RightArrow.StopFlashing();
            }
        }

        //The methods below are used to disable the answers when they are showing text-to-speech in the sentence. Otherwise, they end up clicking on the answers to the question.
        public void DisableOrEnableAnswers(object sender, PageSizeChangedEventArgs e)
        {
            PageSize newS = e.NewSize;
            PageSize oldS = e.OldSize;
            // Enlarging the book disables the answers and makes instruct12 the last instruction,
            // saving the one it replaces. Shrinking it re-enables only non-grayed answers and puts
            // the saved instruction back. Example: opening feedback enlarges the book, so a replay
            // during feedback plays instruct12, and closing the feedback restores the earlier
            // instruction.
            if (newS == PageSize.Large)
            {
                DisableAnswers();
                _previousInstruction = AudioManager.GetLastInstruction();
                AudioManager.SetLastInstruction(_instruct12);
            }
            if (oldS == PageSize.Large)
            {
                EnableNonGrayedAnswers();
                AudioManager.SetLastInstruction(_previousInstruction);
            }
        }
    }
}
