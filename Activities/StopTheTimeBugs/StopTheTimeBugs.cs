/*
 * Runs a two-choice quiz as a chain of numbered states: an intro video, a first round over every
 * dataset question in shuffled order, a second round that retries each first-round miss once, then
 * a review of the missed items and a closing prompt. Each state method switches on
 * StateManager.Interaction and leaves through StateManager.GoToState. Press handlers on the answer
 * boxes, the check button and the review texts also move the flow between states. Counters,
 * shuffled index lists and progress dots are fields shared by every state. InitializeData and
 * InitializeGameMedia must run before any question state reads them.
 */
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using System.Collections.Generic;
using Imagine.Activities.Framework;
using Imagine.Activities.Extensions;
using System.Linq;
using System;
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Activities.StopTheTimeBugs
{
	[ActivityVisibility(ReleaseLevel.Production), ProductFeature(Product.Fusion)]
	public partial class StopTheTimeBugs: Activity 
	{
        #region Constants
        /// <summary>
        /// Numeric IDs that link each [State] method to the targets passed to
        /// StateManager.GoToState. Each value must stay unique, because the attribute and the
        /// GoToState calls are matched only through these numbers.
        /// </summary>
        protected const int Intro_State = 1;
        protected const int AnswerQuestions_State = 2;
        protected const int BeginNewQuestion_State = 3;
        protected const int CorrectAnswerGeneral_State = 4;
        protected const int CorrectAnswerMode1_State = 5;
        protected const int CorrectAnswerMode2_State = 6;
        protected const int CorrectAnswerMode3_State = 7;
        protected const int CorrectAnswerGeneralEnd_State = 8;
        protected const int IncorrectAnswerGeneral_State = 9;
        protected const int ReviewOfIncorrectsGeneral_State = 10;
        protected const int ReviewOfIncorrectsMode1_State = 11;
        protected const int LeftColumnEnabledMode1_State = 12;
        protected const int LeftColumnClickedMode1_State = 13;
        protected const int RightColumnEnabledMode1_State = 14;
        protected const int RightColumnClickedMode1_State = 15;
        protected const int ReviewOfIncorrectsMode2_State = 16;
        protected const int ListItemClickedMode2_State = 17;
        protected const int ReviewOfIncorrectsMode3_State = 18;
        protected const int ListItemClickedMode3_State = 19;
        protected const int CorrectFeedback_State = 20;
        protected const int LetsGo_State = 21;

        /// <summary>
        /// Progress dot colors. Green marks a first-round correct answer and orange a first-round
        /// miss still waiting for its retry. When a retry is answered right or wrong, one orange
        /// dot turns yellow or red. Every dot starts white in PlaceInterfaceGraphics.
        /// </summary>
        private static readonly Color PROGRESS_GREEN_COLOR = new Color(50, 112, 14);
        private static readonly Color PROGRESS_ORANGE_COLOR = new Color(133, 56, 6);
        private static readonly Color PROGRESS_YELLOW_COLOR = new Color(215, 215, 0);
        private static readonly Color PROGRESS_RED_COLOR = new Color(197, 16, 26);
        #endregion
        #region Fields
        private IGraphic _background;
        private IGraphic _additionalBGLayer;
        private IGraphic _landmark;
        private IGraphic _questionBox;
        private IGraphic _ansBox1;
        private IGraphic _ansBox2;
        private IGraphic _trasptBoxMed;
        private IGraphic _opaqueBoxMed;
        private IGraphic _opaqueBoxLarge;
        private IGraphic _check;
        private IGraphic _icon;
        /// <summary>
        /// Transparent container that holds one progress dot per dataset question;
        /// PlaceInterfaceGraphics sizes and centers it.
        /// </summary>
        private IRectangleSprite _progressDotContainer;
        private IGraphic[] _progressDots;
        private IText _question;
        private IText _answer1;
        private IText _answer2;
        private IText _correctFdbkText;
        private IText _leftColumnHeader;
        private IText _rightColumnHeader;
        /// <summary>
        /// Review texts for question mode 1, split into two columns by each question's correct
        /// answer; CreateReviewTextsMode1 fills them.
        /// </summary>
        private List<IText> _leftColumnTexts;
        private List<IText> _rightColumnTexts;
        /// <summary>
        /// Single-column review texts used by question modes 2 and 3.
        /// </summary>
        private List<IText> _oneColumnTexts;
        /// <summary>
        /// Column whose ungrayed texts the flash timer toggles. It must be assigned before
        /// StartFlashingCurrentColumn runs, because _flashColumn iterates it with no null check.
        /// </summary>
        private List<IText> _currentReviewColumnTexts;
        /// <summary>
        /// Review icons, created only when the dataset has question icons; otherwise null, which
        /// ShowLargeBox checks for.
        /// </summary>
        private List<IGraphic> _reviewIcons;
        /// <summary>
        /// Non-null only while a column is flashing; StartFlashingCurrentColumn treats null as "not
        /// running".
        /// </summary>
        private IActivityTimer _columnFlashTimer;
        /// <summary>
        /// True when the next timer tick should highlight the column, false when it should
        /// unhighlight it.
        /// </summary>
        private bool _columnFlashOn;
        private IAudio _introAudio;
        private IAudio _summary1;
        private IAudio _summary1L1;
        private IAudio _summary1bL1;
        private IAudio _summary2;
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _reminder1;
        private IAudio _reminder1B;
        private IAudio _reminder2;
        private IAudio _questionAudio;
        private IAudio _rewardAudio;
        private IAudio _youDidIt;
        private IAudio _answerChoice1Audio;
        private IAudio _answerChoice2Audio;
        private IAudio _anotherChance;
        private IAudio _correctFdbk1;
        private IAudio _correctFdbk2;
        private IAudio _dontForget;
        private IAudio _letsReview;
        private IAudio _leftReviewAudio;
        private IAudio _rightReviewAudio;
        private IAudio _clickAnswer;
        private IAudio _letsGo;
        private IAudio _incorrectSFX;
        private IAudio _correctSFX;
        private IAudio _allCorrectSFX;
        private IVideo _introVid;
        private IVideo _reward;
        /// <summary>
        /// Built on the first question only and kept, so that BeginNewQuestion can register it as
        /// the last instruction for every later question.
        /// </summary>
        private AudioSequence _instructSequence;
        /// <summary>
        /// Turn counter that indexes _questionOrder. Values at or past NumberOfQuestions mean the
        /// second round is under way.
        /// </summary>
        private int _questionCounter;
        /// <summary>
        /// Counts questions answered right in either round. A question is retried at most once, so
        /// this never exceeds NumberOfQuestions, and GrowLandmark scales the landmark by it.
        /// </summary>
        private int _correctCounter;
        /// <summary>
        /// Misses since the last correct answer or the last reminder; GetNextQuestion reads it to
        /// set _giveReminder.
        /// </summary>
        private int _consecutiveIncorrects;
        /// <summary>
        /// Review text most recently pressed, set by the press handler just before the clicked
        /// state runs.
        /// </summary>
        private IText _clickedToReview;
        /// <summary>
        /// 1 when the correct answer is shown in _ansBox1 (left), 2 when it is in _ansBox2 (right).
        /// </summary>
        private int _correctBox;
        private bool _landmarkHasLayer;
        private bool _giveReminder;
        private readonly StopTheTimeBugsDatasetData _datasetData;
        private string question;
        /// <summary>
        /// Question indices in play order. The first NumberOfQuestions entries are a shuffle of all
        /// indices, and AnswerQuestions appends a reshuffled copy of _secondRoundQuestions when the
        /// first round ends.
        /// </summary>
        private List<int> _questionOrder;
        /// <summary>
        /// Indices missed in the first round, each retried once. Misses in the second round are not
        /// added, so a game lasts at most NumberOfQuestions plus this count turns.
        /// </summary>
        private List<int> _secondRoundQuestions;
        /// <summary>
        /// Filled at the same moments as _secondRoundQuestions and never changed afterwards. The
        /// review lists and the LetsGo score both come from it.
        /// </summary>
        private List<int> _questionsToReview;
        /// <summary>
        /// Landmark placement and registration point at natural scale, chosen in InitializeData;
        /// the registration point is later scaled to the landmark's current size.
        /// </summary>
        private Point _landmarkLoc;
        private Point _landmarkRegPoint;
        private bool _onSecondChance;
        /// <summary>
        /// When _staticAnswerBoxes is set, each answer string always sits in the same box, and
        /// _leftAnswerBoxString is the string that goes in box 1.
        /// </summary>
        private bool _onlyTwoPossibleChoices;
        private bool _staticAnswerBoxes;
        private string _leftAnswerBoxString;
        #endregion
        #region Constructor	
        /// <summary>
        /// Loads the dataset data once for the activity's DataSet, through a provider that wraps
        /// the dynamic data source; every state reads _datasetData afterwards.
        /// </summary>
        public StopTheTimeBugs(ActivityDependencies dependencies) : base(dependencies)
        {
            StopTheTimeBugsDataProvider dataProvider = new StopTheTimeBugsDataProvider(dependencies.DynamicDataProvider);
            _datasetData = dataProvider.GetDatasetData(DataSet);
        }
        #endregion
        #region State Management
        #region Introduction
        /// <summary>
        /// Each state method follows the same pattern. It is called with StateManager.Interaction
        /// counting up from 0. A step that calls WaitFor waits on that playback or delay before the
        /// next step runs. After the last numbered step, the default branch calls
        /// RepeatInteraction.
        /// </summary>
        [State(Intro_State)]
        public void Intro()
        {
            switch (StateManager.Interaction)
            {
                // InitializeData runs first, so the shuffled question order and the landmark
                // settings exist before any later state needs them.
                case 0:
                    InitializeData();
                    break;
                case 1:
                    _introVid = InitializeVideo("intro");
                    break;
                case 2:
                    // Placed at the origin with ZIndex 999 so it covers the game graphics.
                    // AnswerQuestions places those graphics, then fades and disposes this video on
                    // the first turn.
                    _introVid.Location = new Point(0, 0);
                    _introVid.ZIndex = 999;
                    StateManager.WaitFor(_introVid.Play());
                    break;
                case 3:
                    StateManager.GoToState(AnswerQuestions_State);
                    break;
                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }
        #endregion
        #region Answer Questions

        [State(AnswerQuestions_State)]
        public void AnswerQuestions()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The very first turn loads the game media. The turn that reaches
                    // NumberOfQuestions opens the second round by appending the shuffled retries
                    // to _questionOrder, so _questionOrder[_questionCounter] stays valid. Example:
                    // with 5 questions and misses on indices 1 and 3, the list grows from 5 to 7
                    // entries, with 1 and 3 in random order at positions 5 and 6.
                    if (_questionCounter == 0)
                    {
                        InitializeGameMedia();
                    }
                    else if (_questionCounter == _datasetData.NumberOfQuestions)
                    {
                        // A copy is shuffled so that _secondRoundQuestions keeps its miss order.
                        var tempQuestions = new List<int>(_secondRoundQuestions);
                        tempQuestions.Shuffle(RandomFactory);
                        for (int i = 0; i < tempQuestions.Count; i++)
                        {
                            _questionOrder.Add(tempQuestions[i]);
                        }

                        _anotherChance = InitializeAudio("giveAnotherChance", AudioType.Sfx);
                        _onSecondChance = true;
                    }
                    // Must come after the append above, because GetNextQuestion indexes
                    // _questionOrder[_questionCounter].
                    GetNextQuestion();
                    break;

                case 1:
                    // The first turn places the interface and fades the intro video over it. The
                    // opening turn of the second round plays the another-chance clip instead.
                    if (_questionCounter == 0)
                    {
                        PlaceInterfaceGraphics();
                        StateManager.WaitFor(_introVid.FadeOut(1000));
                    }
                    else if (_questionCounter == _datasetData.NumberOfQuestions)
                    {
                        StateManager.WaitFor(AudioManager.Play(_anotherChance));
                    }

                    #region Question Icon Code
                    if (_datasetData.HasQuestionIcons)
                    {
                        // Puts the icon just left of the centered question text: box center, minus
                        // half the icon width, minus half the text's natural width, minus a 10 px
                        // gap. Example: a box at X 27 and 700 wide, a 60-wide icon and 300-wide
                        // text give 27 + 350 - 30 - 150 - 10 = 187.
                        _icon.Location = new Point(_questionBox.X + _questionBox.Width / 2
                                                  - _icon.Width / 2 - _question.NaturalWidth / 2 - 10,
                                                    _questionBox.Y + _questionBox.Height / 2 - _icon.Height / 2);

                        _question.TextAlignment = TextAlignment.Left;

                        // The question is a child of _questionBox, while the icon and the box are
                        // both children of _trasptBoxMed. Subtracting _questionBox.X converts the
                        // icon's right edge into box coordinates, and the left-aligned text then
                        // starts 10 px past it.
                        _question.Location = new Point(_icon.X + _icon.Width - _questionBox.X + 10,
                                                      _question.Y);
                    }
                    #endregion
                    break;

                case 2:
                    if (!string.IsNullOrEmpty(_datasetData.Questions[_questionOrder[_questionCounter]].PartOfQuestion))
                    {
                        _question.HighlightText(_datasetData.Questions[_questionOrder[_questionCounter]].PartOfQuestion, 1, false);
                    }

                    // The intro video finished fading in step 1 and is released here, on the first
                    // turn only.
                    if (_questionCounter == 0)
                    {
                        _introVid.Dispose();
                    }

                    // From the second turn on, the intro, summary and instruction audio of steps 3
                    // to 5 are skipped.
                    if (_questionCounter >= 1)
                    {
                        StateManager.GoToState(BeginNewQuestion_State);
                    }
                    break;

                case 3:
                    // Dataset 1 skips the intro clip; every other dataset plays it.
                    if (DataSet != 1)
                    {
                        StateManager.WaitFor(AudioManager.Play(_introAudio));
                    }
                    break;

                case 4:
                    // summary1, followed by summary2 when that L2 clip was found.
                    AudioSequence audioSequence = GetSummaryAudioSequence();
                    
                    StateManager.WaitFor(AudioManager.Play(audioSequence));
                    break;

                case 5:
                    // Kept in a field because BeginNewQuestion registers it as the last
                    // instruction on every later turn.
                    _instructSequence = GetInstructionAudioSequence();
                    
                    StateManager.WaitFor(AudioManager.Play(_instructSequence));
                    break;

                case 6:
                    StateManager.GoToState(BeginNewQuestion_State);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        private AudioSequence GetInstructionAudioSequence()
        {
            return _instruct2 != null ? InitializeAudioSequence(_instruct1, _instruct2)
                                      : InitializeAudioSequence(_instruct1);
        }

        private AudioSequence GetSummaryAudioSequence()
        {
            return _summary2 != null ? InitializeAudioSequence(_summary1, _summary2)
                                     : InitializeAudioSequence(_summary1);
        }
        #endregion
        #region BeginNewQuestion
            
        [State(BeginNewQuestion_State)]
        public void BeginNewQuestion()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    AudioSequence reminderAndQuestion = GetReminderAndQuestionAudioSequence();

                    // The reminder-and-question sequence plays now, and the instruction sequence
                    // saved on the first turn is registered as the last instruction.
                    StateManager.WaitFor(AudioManager.Play(reminderAndQuestion));
                    AudioManager.SetLastInstruction(_instructSequence);
                    break;

                case 1:
                    // Input opens only after the question audio. The check button starts grayed
                    // and disabled; an answer box press enables it.
                    _questionBox.Enable();
                    _ansBox1.Enable();
                    _ansBox2.Enable();
                    _check.Gray();
                    _check.Disable();
                    // The same 15000 argument is used at every point where input is enabled in
                    // this activity.
                    EnableUserInput(15000);
                    break;

                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }


        /// <summary>
        /// Builds the sequence in place: optional reminders first, then the question clip, which
        /// always ends it. Giving a reminder resets _consecutiveIncorrects, so the three-miss rule
        /// in GetNextQuestion needs three new misses before the next reminder. Optional reminder
        /// clips are null when their media is missing and are skipped.
        /// </summary>
        private AudioSequence GetReminderAndQuestionAudioSequence()
        {
            var reminderAndQuestion = InitializeAudioSequence();

            if (_giveReminder)
            {
                _consecutiveIncorrects = 0;

                reminderAndQuestion.Audios.Add(_reminder1);

                // The two optional reminders swap order by the student's L1: reminder1b then
                // reminder2 when it differs from Language.L1, and reminder2 first when it matches.
                if (Student.L1 != Language.L1)
                {
                    if (_reminder1B != null)
                    {
                        reminderAndQuestion.Audios.Add(_reminder1B);
                    }
                    if (_reminder2 != null)
                    {
                        reminderAndQuestion.Audios.Add(_reminder2);
                    }
                }
                else
                {
                    if (_reminder2 != null)
                    {
                        reminderAndQuestion.Audios.Add(_reminder2);
                    }

                    if (_reminder1B != null)
                    {
                        reminderAndQuestion.Audios.Add(_reminder1B);
                    }
                }
            }
            reminderAndQuestion.Audios.Add(_questionAudio);
            return reminderAndQuestion;
        }
        #endregion
        #region Correct State

        #region Correct General
        [State(CorrectAnswerGeneral_State)]
        public void CorrectGeneral()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // A first-round hit earns a green booster bit. A retry earns a yellow one and
                    // turns the leftmost dot still orange yellow, which need not be the dot of the
                    // question being retried. Each first-round miss made one orange dot and each
                    // retry uses one, so First finds a match on every retry.
                    if (!_onSecondChance)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Green);
                    }
                    else if (_onSecondChance)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
                        _progressDots.First(x => x.GetColor() == PROGRESS_ORANGE_COLOR).SetColor(PROGRESS_YELLOW_COLOR);
                    }
                    // Any answer audio is cut, input is closed and the check button stops flashing
                    // before the reward plays.
                    _consecutiveIncorrects = 0;
                    AudioManager.InterruptAllAudio();
                    DisableUserInput(true);
                    _check.StopFlashing();
                    _rewardAudio = InitializeAudio("reward" + (Random(3) + 1), AudioType.Sfx);
                    break;

                case 1:
                    // Dots exist only for first-round turns; retries recolor a dot through the
                    // orange-dot lookup in step 0 instead.
                    if (_questionCounter < _datasetData.NumberOfQuestions)
                    {
                        _progressDots[_questionCounter].SetColor(PROGRESS_GREEN_COLOR);
                    }
                    StateManager.WaitFor(AudioManager.Play(_rewardAudio));
                    break;

                case 2:
                    if (_datasetData.HasQuestionIcons)
                    {
                        // The screen rectangle is read before reparenting so the icon keeps its
                        // vertical screen position inside the opaque box. Its X is set to sit 10
                        // px left of the centered feedback text.
                        var iconScreenRect = _icon.ScreenRect;
                        _icon.ChangeParentTo(_opaqueBoxMed);

                        _icon.Location = new Point(_correctFdbkText.Location.X + _correctFdbkText.Width / 2 -
                                                   _correctFdbkText.NaturalWidth / 2 - _icon.NaturalWidth - 10,
                                                  (iconScreenRect.TopLeft.Y - _opaqueBoxMed.Y));
                    }
                    
                    // Swaps the question panel for the feedback panel that GetNextQuestion filled
                    // in.
                    _trasptBoxMed.Visible = false;
                    _opaqueBoxMed.Visible = true;

                    // QuestionMode picks the feedback variant; a value other than 1, 2 or 3 causes
                    // no transition out of this state.
                    switch (_datasetData.QuestionMode)
                    {
                        case 1:
                            StateManager.GoToState(CorrectAnswerMode1_State);
                            break;
                        case 2:
                            StateManager.GoToState(CorrectAnswerMode2_State);
                            break;
                        case 3:
                            StateManager.GoToState(CorrectAnswerMode3_State);
                            break;
                        default:
                            break;
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion
        #region Correct - Mode 1

        [State(CorrectAnswerMode1_State)]
        public void CorrectMode1()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Media names are 1-based, so question index 0 loads the q1 feedback clips.
                    InitializeCorrectFeedbackAudios(_questionOrder[_questionCounter] + 1);
                    break;

                case 1:
                    AudioSequence correctFeedbackAudios = GetCorrectFeedbackSequence();
                    StateManager.WaitFor(AudioManager.Play(correctFeedbackAudios));
                    break;

                case 2:
                    StateManager.GoToState(CorrectAnswerGeneralEnd_State);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Reads _correctFdbk1 and _correctFdbk2 as InitializeCorrectFeedbackAudios last set them,
        /// so that method must run first for the same question.
        /// </summary>
        private AudioSequence GetCorrectFeedbackSequence()
        {
            var correctFeedbackAudios = InitializeAudioSequence(_correctFdbk1);
            if (_correctFdbk2 != null)
            {
                correctFeedbackAudios.Audios.Add(_correctFdbk2);
            }
            return correctFeedbackAudios;
        }

        private void InitializeCorrectFeedbackAudios(int questionNumber)
        {
            _correctFdbk1 = InitializeAudio("q" + questionNumber + "correctFdbk1", AudioType.Sfx);
            // The second feedback clip is optional and is loaded only when the L2 media has one.
            // It is cleared first, so a question without one plays no second clip.
            _correctFdbk2 = null;
            if (MediaSet.Audios.ContainsKey(new AudioLookup("q" + questionNumber + "correctFdbk2", Student.L2)))
                _correctFdbk2 = InitializeAudio("q" + questionNumber + "correctFdbk2", AudioType.Sfx);
        }
        #endregion
        #region Correct - Mode 2

        [State(CorrectAnswerMode2_State)]
        public void CorrectMode2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _correctFdbk1 = InitializeAudio("q" + (_questionOrder[_questionCounter] + 1) + "correctFdbk1", AudioType.Sfx);
                    break;

                case 1:
                    // Replays the question while its words are highlighted inside the feedback
                    // line, which GetNextQuestion set to the question, " — ", then the feedback
                    // text. After a Delay(500) pause, step 3 plays the feedback clip and
                    // highlights the feedback part.
                    question = _datasetData.Questions[_questionOrder[_questionCounter]].Question;
                    StateManager.WaitFor(AudioManager.Play(_questionAudio));
                    _correctFdbkText.Unhighlight();
                    _correctFdbkText.HighlightText(question, 1, true);
                    break;

                case 2:
                    StateManager.WaitFor(Delay(500));
                    break;

                case 3:
                    string toDisplay = _datasetData.Questions[_questionOrder[_questionCounter]].CorrectFeedbackText;
                    StateManager.WaitFor(AudioManager.Play(_correctFdbk1));
                    _correctFdbkText.Unhighlight();
                    _correctFdbkText.HighlightText(toDisplay, 1, true);
                    break;

                case 4:
                    StateManager.GoToState(CorrectAnswerGeneralEnd_State);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion
        #region Correct - Mode 3

        [State(CorrectAnswerMode3_State)]
        public void CorrectMode3()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Mode 3 plays only the feedback clip, with no question replay and no text
                    // highlighting.
                    _correctFdbk1 = InitializeAudio("q" + (_questionOrder[_questionCounter] + 1) + "correctFdbk1", AudioType.Sfx);
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_correctFdbk1));
                    break;

                case 2:
                    StateManager.GoToState(CorrectAnswerGeneralEnd_State);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion
        #region Correct - End

        [State(CorrectAnswerGeneralEnd_State)]
        public void CorrectEndState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The turn counter rises first, so the end test in step 2 measures the turn
                    // that comes next.
                    _questionCounter++;
                    break;

                case 1:
                    // _correctCounter must rise before GrowLandmark, which computes the new size
                    // from it. The correct sound and the growth start in the same step.
                    _correctCounter++;
                    StateManager.WaitFor(AudioManager.Play(_correctSFX));
                    StateManager.WaitFor(GrowLandmark());
                    break;

                case 2:
                    // The game continues while turns remain. Example: 6 questions with 2
                    // first-round misses give 8 turns. At the end, _correctCounter equals
                    // NumberOfQuestions only when every question was answered right, whether at
                    // first or on retry; that case leads to the all-correct feedback, and any
                    // other leads to review.
                    if (_questionCounter < _datasetData.NumberOfQuestions + _secondRoundQuestions.Count)
                        StateManager.GoToState(AnswerQuestions_State);
                    else
                    {
                        if (_correctCounter == _datasetData.NumberOfQuestions)
                        {
                            StateManager.GoToState(CorrectFeedback_State);
                        }
                        else
                        {
                            StateManager.GoToState(ReviewOfIncorrectsGeneral_State);

                        }
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion 

        #endregion
        #region Incorrect
        [State(IncorrectAnswerGeneral_State)]
        public void Incorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // A missed retry earns a red bit and turns the leftmost orange dot red.
                    if (_onSecondChance)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Red);
                        _progressDots.First(x => x.GetColor() == PROGRESS_ORANGE_COLOR).SetColor(PROGRESS_RED_COLOR);
                    }
                    _consecutiveIncorrects++;
                    AudioManager.InterruptAllAudio();
                    DisableUserInput(true);
                    _check.StopFlashing();
                    _check.Gray();

                    // A first-round miss queues the question for retry and review and marks its
                    // own dot orange. Because of this guard, second-round misses are never queued
                    // again, so each question is retried at most once.
                    if (_questionCounter < _datasetData.NumberOfQuestions)
                    {
                        _secondRoundQuestions.Add(_questionOrder[_questionCounter]);
                        _questionsToReview.Add(_questionOrder[_questionCounter]);
                        _progressDots[_questionCounter].SetColor(PROGRESS_ORANGE_COLOR);
                    }
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSFX, 0.5f));
                    break;

                case 2:
                    // The counter rises at the end of this path. A miss on the final turn always
                    // leads to review, never to the all-correct feedback.
                    _questionCounter++;
                    if (_questionCounter < _datasetData.NumberOfQuestions +
                                                                
                                                        _secondRoundQuestions.Count)
                    {
                        StateManager.GoToState(AnswerQuestions_State);
                    }
                    else
                    {
                        StateManager.GoToState(ReviewOfIncorrectsGeneral_State);
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion
        #region Review of Incorrects

        #region Review of Incorrectes - General

        [State(ReviewOfIncorrectsGeneral_State)]
        public void IncorrectReviewGeneral()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Review media is loaded only when a review happens. The click-answer clip's
                    // Started and Stopped events drive column flashing, so the current column
                    // flashes each time that clip plays.
                    _opaqueBoxLarge = InitializeGraphic("opaque_box_large");

                    _dontForget = InitializeAudio("dontforget", AudioType.Instruction);
                    _letsReview = InitializeAudio("letsreview", AudioType.Instruction);
                    _clickAnswer = InitializeAudio("clickanswer", AudioType.Instruction);

                    _clickAnswer.Started += (sender, args) => StartFlashingCurrentColumn();
                    _clickAnswer.Stopped += (sender, args) => StopFlashingCurrentColumn();
                    break;

                case 1:
                    // The large box is placed but hidden until ShowLargeBox. The medium panels are
                    // hidden so the question area is cleared.
                    _opaqueBoxLarge.Location = new Point(25, 20);

                    _opaqueBoxLarge.Visible = false;

                    _trasptBoxMed.Visible = false;
                    _opaqueBoxMed.Visible = false;

                    break;

                case 2:
                    // Dispatches on QuestionMode, the same way CorrectGeneral does.
                    switch (_datasetData.QuestionMode)
                    {
                        case 1:
                            StateManager.GoToState(ReviewOfIncorrectsMode1_State);
                            break;
                        case 2:
                            StateManager.GoToState(ReviewOfIncorrectsMode2_State);
                            break;
                        case 3:
                            StateManager.GoToState(ReviewOfIncorrectsMode3_State);
                            break;
                        default:
                            break;
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(ReviewOfIncorrectsMode1_State)]
        public void IncorrectReviewMode1()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Every path into review follows at least one first-round miss, so the two
                    // columns together hold at least one text.
                    CreateReviewTextsMode1();

                    // Only the first question's PartOfCorrect decides whether this pass runs;
                    // HighlightSection then checks each text's own question.
                    if (!string.IsNullOrEmpty(_datasetData.Questions[0].PartOfCorrect))
                    {
                        foreach (IText item in _leftColumnTexts)
                        {
                            UnhighlightExceptForSpecialPart(item);
                        }
                        foreach (IText item in _rightColumnTexts)
                        {
                            UnhighlightExceptForSpecialPart(item);
                        }
                    }
                    break;

                case 1:
                    // true selects the two-column icon size and offset.
                    ShowLargeBox(true);

                    StateManager.WaitFor(AudioManager.Play(_dontForget));
                    break;

                case 2:
                    AudioSequence summaryL1 = GetSummaryL1AudioSequence();
                    
                    StateManager.WaitFor(AudioManager.Play(summaryL1));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(_letsReview));
                    break;

                case 4:
                    // The left column is reviewed first when it has texts; otherwise review starts
                    // with the right column.
                    if (_leftColumnTexts.Count > 0)
                        StateManager.GoToState(LeftColumnEnabledMode1_State);
                    else
                        StateManager.GoToState(RightColumnEnabledMode1_State);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Starts with the L1 summary clip when one was found, otherwise summary1. The optional
        /// follow-ups play summary1b then summary2. The order flips only for a student whose L1
        /// equals Language.L1 in one of the listed datasets. Example: DataSet 22 with such a
        /// student gives summary, summary2, summary1b; DataSet 30 gives summary, summary1b,
        /// summary2. Missing clips are skipped.
        /// </summary>
        private AudioSequence GetSummaryL1AudioSequence()
        {
            List<int> l1FirstDatasets = new List<int>() { 21, 22, 23, 24, 55, 56, 57, 58 };
            AudioSequence audioSequence = InitializeAudioSequence();

            if (_summary1L1 != null)
            {
                audioSequence.Audios.Add(_summary1L1); 
            }
            else
            {
                audioSequence.Audios.Add(_summary1);
            }

            if (Student.L1 != Language.L1 || !l1FirstDatasets.Contains(DataSet))
            {
                if (_summary1bL1 != null)
                {
                    audioSequence.Audios.Add(_summary1bL1);
                }
                if (_summary2 != null)
                {
                    audioSequence.Audios.Add(_summary2);
                }
            }
            else
            {
                if (_summary2 != null)
                {
                    audioSequence.Audios.Add(_summary2);
                }
                if (_summary1bL1 != null)
                {
                    audioSequence.Audios.Add(_summary1bL1);
                }
            }

            return audioSequence;
        }


        [State(LeftColumnEnabledMode1_State)]
        public void LeftColumnEnabled()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Set before the instruction plays, because its Started event starts the flash
                    // timer, which reads this list.
                    _currentReviewColumnTexts = _leftColumnTexts;
                    
                    _leftReviewAudio = InitializeAudio("ReviewLeftColumn", AudioType.Instruction);
                    break;

                case 1:
                    var instructionSequence = InitializeAudioSequence(_leftReviewAudio, _clickAnswer);
                    // Both this handler and _clickAnswer's Started handler call
                    // StartFlashingCurrentColumn; the null-timer guard turns the second call into
                    // a no-op. Flashing stops when _clickAnswer's Stopped event fires.
                    instructionSequence.Started += (sender, args) => StartFlashingCurrentColumn();
                    StateManager.WaitFor(AudioManager.PlayInstruction(instructionSequence));
                    break;

                case 2:
                    // Only ungrayed texts become pressable; grayed texts have already been
                    // reviewed.
                    var enableTexts = _leftColumnTexts.Where(text => !text.IsGrayed);
                    enableTexts.ToList().ForEach(text => text.Enable());
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(LeftColumnClickedMode1_State)]
        public void LeftColumnClicked()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Arrives here from the press handler in CreateReviewTextsMode1, with
                    // _clickedToReview already set. The text is disabled so it cannot be pressed
                    // again while its feedback plays, and its Vars["Index"] picks the 1-based
                    // feedback clips.
                    DisableUserInput(true);

                    _clickedToReview.Unhighlight();
                    _clickedToReview.Disable();
                    UnhighlightExceptForSpecialPart(_clickedToReview);

                    InitializeCorrectFeedbackAudios((int)_clickedToReview.Vars["Index"] + 1);
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(GetCorrectFeedbackSequence()));
                    break;

                case 2:
                    // Graying marks the text as reviewed. The flash loop and the enable filters
                    // skip grayed texts, and step 3 counts them.
                    _clickedToReview.Gray();
                    EnableUserInput(15000);
                    AudioManager.SetLastInstruction(_clickAnswer);
                    break;

                case 3:
                    // While any left text is still ungrayed, nothing moves on here; the next press
                    // re-enters this state. Once the left column is done, the right column follows
                    // if it has texts, otherwise LetsGo.
                    if (_leftColumnTexts.All(text => text.IsGrayed))
                    {
                        if (_rightColumnTexts.Count == 0)
                        {
                            StateManager.GoToState(LetsGo_State);
                        }
                        else
                        {
                            StateManager.GoToState(RightColumnEnabledMode1_State);
                        }
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }


        [State(RightColumnEnabledMode1_State)]
        public void RightColumnEnabled()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Input is closed first, because the left-column flow leaves input enabled
                    // when it hands over to this state.
                    DisableUserInput(true);
                    _currentReviewColumnTexts = _rightColumnTexts;
                    _rightReviewAudio = InitializeAudio("ReviewRightColumn", AudioType.Instruction);
                    break;

                case 1:
                    var instructionSequence = InitializeAudioSequence(_rightReviewAudio, _clickAnswer);
                    instructionSequence.Started += (sender, args) => StartFlashingCurrentColumn();
                    StateManager.WaitFor(AudioManager.PlayInstruction(instructionSequence));
                    break;

                case 2:
                    var enableTexts = _rightColumnTexts.Where(text => !text.IsGrayed);
                    enableTexts.ToList().ForEach(text => text.Enable());
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(RightColumnClickedMode1_State)]
        public void RightColumnClicked()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);

                    // Same flow as the left column, with two differences: the text stays fully
                    // unhighlighted, and it is grayed before its feedback plays. When every right
                    // text is grayed the review ends at LetsGo.
                    _clickedToReview.Unhighlight();
                    _clickedToReview.Disable();

                    InitializeCorrectFeedbackAudios((int)_clickedToReview.Vars["Index"] + 1);
                    break;

                case 1:
                    _clickedToReview.Gray();
                    StateManager.WaitFor(AudioManager.Play(GetCorrectFeedbackSequence()));
                    break;

                case 2:
                    EnableUserInput(15000);
                    AudioManager.SetLastInstruction(_clickAnswer);
                    break;

                case 3:
                    if (_rightColumnTexts.All(text => text.IsGrayed))
                    {
                        StateManager.GoToState(LetsGo_State);
                    }

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }


        /// <summary>
        /// Single-column review. Steps 1 to 3 match mode 1; then _oneColumnTexts becomes the flash
        /// target before the click-answer instruction, whose start and stop events flash the list.
        /// </summary>
        [State(ReviewOfIncorrectsMode2_State)]
        public void IncorrectReviewMode2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    CreateReviewTextsModes2And3();
                    break;

                case 1:
                    ShowLargeBox(false);

                    StateManager.WaitFor(AudioManager.Play(_dontForget));
                    break;

                case 2:
                    AudioSequence summaryL1 = GetSummaryL1AudioSequence();

                    StateManager.WaitFor(AudioManager.Play(summaryL1));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(_letsReview));
                    break;
                    
                case 4:
                    _currentReviewColumnTexts = _oneColumnTexts;
                    break;

                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickAnswer));
                    break;

                case 6:
                    var enableTexts = _oneColumnTexts.Where(text => !text.IsGrayed);
                    enableTexts.ToList().ForEach(text => text.Enable());
                    EnableUserInput(15000);
                    break;

                default:
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
            }
        }

        /// <summary>
        /// Icons are children of their review texts, so the negative X places each one to the left
        /// of its text. Two columns use 50x50 icons 60 px out; one column uses 30x30 icons 35 px
        /// out.
        /// </summary>
        private void ShowLargeBox(bool twoColumns)
        {
            if (_reviewIcons != null)
            {
                for (int i = 0; i < _reviewIcons.Count; i++)
                {
                    if (twoColumns)
                    {
                        _reviewIcons[i].Resize(50, 50);
                        _reviewIcons[i].Location = new Point(-60, 6.5);
                    }
                    else
                    {
                        _reviewIcons[i].Resize(30, 30);
                        _reviewIcons[i].Location = new Point(-35, 6.5);
                    }
                }
            }

            _opaqueBoxLarge.Visible = true;
        }

        [State(ListItemClickedMode2_State)]
        public void ListItemClickedMode2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);

                    _clickedToReview.Unhighlight();
                    _clickedToReview.Disable();
                    UnhighlightExceptForSpecialPart(_clickedToReview);

                    // Reassigns _questionAudio to the reviewed item's question clip. Both clip
                    // names come from the text's Vars["Index"] plus one.
                    _questionAudio = InitializeAudio("question" + ((int)_clickedToReview.Vars["Index"] + 1), AudioType.Sfx);
                    _correctFdbk1 = InitializeAudio("q" + ((int)_clickedToReview.Vars["Index"] + 1) + "correctFdbk1", AudioType.Sfx);
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_questionAudio));
                    break;

                case 2:
                    StateManager.WaitFor(Delay(500));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(_correctFdbk1));
                    break;

                case 4:
                    // Graying after the feedback has played marks the item as done for the flash
                    // loop and for the check in step 5.
                    _clickedToReview.Gray();
                    EnableUserInput(15000);
                    AudioManager.SetLastInstruction(_clickAnswer);
                    break;

                case 5:
                    if (_oneColumnTexts.All(text => text.IsGrayed))
                    {
                        StateManager.GoToState(LetsGo_State);
                    }

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// GetNextQuestion attaches these handlers to each new question clip, so the question box
        /// is highlighted while that clip plays.
        /// </summary>
        private void _questionAudio_Started(object sender, AudioEventArgs e)
        {
            _questionBox.Highlight();
        }

        private void _questionAudio_Stopped(object sender, AudioEventArgs e)
        {
            _questionBox.Unhighlight();
        }

        [State(ReviewOfIncorrectsMode3_State)]
        public void IncorrectReviewMode3()
        {
            switch (StateManager.Interaction)
            {
                // Same steps as IncorrectReviewMode2; only the clicked state differs, chosen in
                // CreateReviewTextsModes2And3's press handler.
                case 0:
                    CreateReviewTextsModes2And3();
                    break;

                case 1:
                    ShowLargeBox(false);

                    StateManager.WaitFor(AudioManager.Play(_dontForget));
                    break;

                case 2:
                    AudioSequence summaryL1 = GetSummaryL1AudioSequence();
                    
                    StateManager.WaitFor(AudioManager.Play(summaryL1));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(_letsReview));
                    break;

                case 4:
                    _currentReviewColumnTexts = _oneColumnTexts;
                    break;

                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickAnswer));
                    break;

                case 6:
                    var enableTexts = _oneColumnTexts.Where(text => !text.IsGrayed);
                    enableTexts.ToList().ForEach(text => text.Enable());
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(ListItemClickedMode3_State)]
        public void ListItemClickedMode3()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);

                    _clickedToReview.Unhighlight();
                    _clickedToReview.Disable();
                    UnhighlightExceptForSpecialPart(_clickedToReview);

                    // Mode 3 review plays only the feedback clip for the pressed item.
                    _correctFdbk1 = InitializeAudio("q" + ((int)_clickedToReview.Vars["Index"] + 1) + "correctFdbk1", AudioType.Sfx);
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_correctFdbk1));
                    break;

                case 2:
                    _clickedToReview.Gray();
                    EnableUserInput(15000);
                    AudioManager.SetLastInstruction(_clickAnswer);
                    break;

                case 3:
                    if (_oneColumnTexts.All(text => text.IsGrayed))
                    {
                        StateManager.GoToState(LetsGo_State);
                    }

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion 
        #endregion
        #region Correct Feedback

        [State(CorrectFeedback_State)]
        public void CorrectFeedback()
        {
            // Reached only when _correctCounter equals NumberOfQuestions. If any question needed a
            // retry, the review of those items still follows the reward video.
            switch (StateManager.Interaction)
            {
                case 0:
                    _reward = InitializeVideo("allCorrect");

                    _allCorrectSFX = InitializeAudio("all_correct_sfx", AudioType.Ambient);
                    _youDidIt = InitializeAudio("youdidit", AudioType.Sfx);
                    break;

                case 1:
                    // The fade is not waited on; it runs alongside the all-correct sound.
                    _trasptBoxMed.FadeOut(2000);

                    StateManager.WaitFor(AudioManager.PlaySfx(_allCorrectSFX, 0.5f));
                    break;

                case 2:
                    AudioManager.Play(_youDidIt); //fire and forget

                    _reward.Location = new Point(0, 0);
                    StateManager.WaitFor(_reward.Play());
                    break;

                case 3:
                    if (_secondRoundQuestions.Count > 0)
                        StateManager.GoToState(ReviewOfIncorrectsGeneral_State);
                    else
                        StateManager.GoToState(LetsGo_State);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion
        #region Lets Go 

        [State(LetsGo_State)]
        public void LetsGoState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    _letsGo = InitializeAudio("letsgo", AudioType.Instruction);
                    // The LetsGo nav button flashes for as long as the letsgo clip plays.
                    _letsGo.Started += (sender, args) => NavBar.StartFlashing(NavBarButton.LetsGo);
                    _letsGo.Stopped += (sender, args) => NavBar.StopFlashing(NavBarButton.LetsGo);

                    // Only first-round answers count: a question missed in the first round counts
                    // against the skill even if its retry was right. Example: 10 questions with 3
                    // first-round misses record {7, 10}. Convert.ToInt16 throws for counts above
                    // 32767.
                    if (_datasetData.TargetSkill != null && _datasetData.TargetSkill != "")
                    {
                        var percentagesToRecord = new Dictionary<string, short[]>();
                        var correctNumbers = new short[] { Convert.ToInt16(_datasetData.NumberOfQuestions - _questionsToReview.Count), Convert.ToInt16(_datasetData.NumberOfQuestions) };
                        percentagesToRecord.Add(_datasetData.TargetSkill, correctNumbers);
                        SetPercentageScoresData(percentagesToRecord);
                    }
                    break;

                case 1:
                    EnableUserInput(15000);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsGo));
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion 
        #endregion
        #region Check Button
	
		/// <summary>
		/// Acts only when exactly one box is highlighted. The box handlers highlight one box and
		/// unhighlight the other, and GetNextQuestion clears both, so a press before any choice
		/// does nothing.
		/// </summary>
		private void _check_Pressed(object sender, PressEventArgs e) 
		{
            if (_ansBox1.IsHighlighted == true &&
                _ansBox2.IsHighlighted == false)
            {
                _answerChosen(1);
            }
            else if (_ansBox1.IsHighlighted == false &&
                     _ansBox2.IsHighlighted == true)
            {
                _answerChosen(2);
            }
        }

        private void _answerChosen(int answerChosen)
        {
            // Values other than 1 or 2 are ignored. _correctBox was set for the current turn in
            // GetNextQuestion.
            if (answerChosen == 1 || answerChosen == 2)
            {
                if (answerChosen == _correctBox)
                {
                    StateManager.GoToState(CorrectAnswerGeneral_State);
                }
                else
                {
                    StateManager.GoToState(IncorrectAnswerGeneral_State);
                }
            }
        }
        #endregion
        #region Non-State Management Methods

        private void InitializeData()
        {
            HashSet<string> distractors = new HashSet<string>();
            HashSet<string> corrects = new HashSet<string>();
            HashSet<string> all = new HashSet<string>();
            
            for (int i = 0; i < _datasetData.Questions.Count; i++)
            {
                corrects.Add(_datasetData.Questions[i].CorrectAnswer);
                distractors.Add(_datasetData.Questions[i].Distractor);

                all.Add(_datasetData.Questions[i].CorrectAnswer);
                all.Add(_datasetData.Questions[i].Distractor);
            }

            // True when the correct answers and distractors together form exactly two distinct
            // strings, compared case-sensitively by the default string comparer. The first
            // question's correct answer is then pinned to the left box. Example: with only "Yes"
            // and "No", and "No" correct for question 0, "No" is always on the left.
            _onlyTwoPossibleChoices = all.Count == 2;

            _staticAnswerBoxes = _onlyTwoPossibleChoices && all.Count == 2;

            if (_staticAnswerBoxes)
            {
                _leftAnswerBoxString = _datasetData.Questions[0].CorrectAnswer;
            }


            // Starts as 0..Count-1 and is shuffled with the activity's RandomFactory.
            _questionOrder = new List<int>();
            for (int i = 0; i < _datasetData.Questions.Count; i++)
            {
                _questionOrder.Add(i);
            }
            _questionOrder.Shuffle(RandomFactory);

            _secondRoundQuestions = new List<int>();
            _questionsToReview = new List<int>();
            
            // The last digit of DataSet picks the landmark; from 77 on the count restarts, so 77
            // gives 1 and 86 gives 0. Example: DataSet 23 gives 3 (Camera Model).
            int filter = DataSet % 10;
            if (DataSet >= 77) filter = (DataSet - 76) % 10;
            switch (filter)
            {
                case 1:
                    #region Perfect Match
                    //Perfect Match
                    _landmarkHasLayer = false;
                    // Natural-scale coordinates. PlaceInterfaceGraphics and GrowLandmark divide
                    // the registration point by NumberOfQuestions + 1 to match the shrunken
                    // landmark.
                    _landmarkLoc = new Point(405, 378);
                    _landmarkRegPoint = new Point(271, 334);
                    break;
                #endregion
                case 2:
                    #region Perspective Tunnel
                    //Perspective Tunnel
                    _landmarkHasLayer = true;
                    _landmarkLoc = new Point(405, 375);
                    _landmarkRegPoint = new Point(137, 375);
                    break;
                #endregion
                case 3:
                    #region Camera Model
                    //Camera Model
                    _landmarkHasLayer = false;
                    _landmarkLoc = new Point(290, 305);
                    _landmarkRegPoint = new Point(43, 294);
                    break;
                #endregion
                case 4:
                    #region Manta Ray Model
                    //Manta Ray Model
                    _landmarkHasLayer = false;
                    _landmarkLoc = new Point(443, 369);
                    _landmarkRegPoint = new Point(364, 350);
                    break;
                #endregion
                case 5:
                    #region Future Lift-Off
                    //Future Lift-Off
                    _landmarkHasLayer = true;
                    _landmarkLoc = new Point(400, 378);
                    _landmarkRegPoint = new Point(677.5, 364);
                    break;
                #endregion
                case 6:
                    #region Bottomless Pit
                    //Bottomless Pit
                    _landmarkHasLayer = false;
                    _landmarkLoc = new Point(400, 360);
                    _landmarkRegPoint = new Point(524, 325);
                    break;
                #endregion
                case 7:
                    #region Perspective Wall
                    //Perspective Wall
                    _landmarkHasLayer = true;
                    _landmarkLoc = new Point(417, 335);
                    _landmarkRegPoint = new Point(286, 330);
                    break;
                #endregion
                case 8:
                    #region Shooting Star
                    //Shooting Star
                    _landmarkHasLayer = false;
                    _landmarkLoc = new Point(520, 370);
                    _landmarkRegPoint = new Point(122, 348);
                    break;
                #endregion
                case 9:
                    #region Balance Beak
                    //Balance Beak
                    _landmarkHasLayer = true;
                    _landmarkLoc = new Point(402, 385);
                    _landmarkRegPoint = new Point(318, 422);
                    break;
                #endregion
                case 0:
                    #region Two Stories
                    //Two Stories
                    _landmarkHasLayer = false;
                    _landmarkLoc = new Point(400, 200);
                    _landmarkRegPoint = new Point(440 , 162);
                    break;
                #endregion
                default:
                    break;
            }
        }

        private void InitializeGameMedia()
        {
            // Creates every question-phase sprite and clip once, on the first turn. The question
            // box, answer boxes and check button are children of the transparent medium box, so
            // hiding that box hides the whole question panel.
            _background = InitializeGraphic("background");
            _landmark = InitializeGraphic("landmark");
            if (_landmarkHasLayer)
            {
                _additionalBGLayer = InitializeGraphic("landmarkLayer");
            }

            _trasptBoxMed = InitializeGraphic("traspt_box_med");
            _opaqueBoxMed = InitializeGraphic("opaque_box_med");

            _questionBox = InitializeGraphic("question_box", _trasptBoxMed);
            _questionBox.HighlightSprite = InitializeGraphic("question_box_hi", _questionBox);
            _questionBox.Pressed += (object sender, PressEventArgs args) =>
            {
                AudioManager.Play(_questionAudio);
            };

            _ansBox1 = InitializeGraphic("ans_box1", _trasptBoxMed);
            _ansBox1.HighlightSprite = InitializeGraphic("ans_box1_hi", _ansBox1);
            // The answer box handlers read _check when pressed, not when attached, so _check only
            // has to exist by the first press, and it is created just below.
            _ansBox1.Pressed += (object sender, PressEventArgs args) =>
            {
                _check.Enable(true);
                // Checking IsFlashing first means that switching between boxes does not restart
                // the flash.
                if (!_check.IsFlashing)
                    _check.StartFlashing();
                _ansBox1.Highlight();
                _ansBox2.Unhighlight();
                AudioManager.Play(_answerChoice1Audio);
            };

            _ansBox2 = InitializeGraphic("ans_box2", _trasptBoxMed);
            _ansBox2.HighlightSprite = InitializeGraphic("ans_box2_hi", _ansBox2);
            _ansBox2.Pressed += (object sender, PressEventArgs args) =>
            {
                _check.Enable(true);
                if (!_check.IsFlashing)
                    _check.StartFlashing();
                _ansBox2.Highlight();
                _ansBox1.Unhighlight();
                AudioManager.Play(_answerChoice2Audio);
            };

            _check = InitializeGraphic("check", _trasptBoxMed);
            _check.HighlightSprite = InitializeGraphic("check_hi", _check);
            _check.GraySprite = InitializeGraphic("check_dim", _check);
            _check.PressBegan += (object sender, PressEventArgs args) =>
            {
                _check.Highlight();
            };
            _check.PressEnded += (object sender, PressEventArgs args) =>
            {
                _check.Unhighlight();
            };
            _check.Pressed += _check_Pressed;

            // One dot per first-round question; retries get no dots of their own.
            _progressDots = new IGraphic[_datasetData.NumberOfQuestions];
            _progressDotContainer = InitializeRectangleSprite();
            for (int i = 0; i < _progressDots.Length; i++)
            {
                _progressDots[i] = InitializeGraphic("progress_dot", _progressDotContainer);
            }

            #region Audio
            _introAudio = InitializeAudio("introAudio", AudioType.Sfx);

            _summary1 = InitializeAudio("summary1", AudioType.Sfx);
            // Optional clips load only when MediaSet holds them in the named language and
            // otherwise stay null, which the sequence builders test for. summary1 is loaded as Sfx
            // and, when an L1 version exists, again as Instruction into _summary1L1.
            if (MediaSet.Audios.ContainsKey(new AudioLookup("summary1", Student.L1)))
                _summary1L1 = InitializeAudio("summary1", AudioType.Instruction);

            if (MediaSet.Audios.ContainsKey(new AudioLookup("summary1b", Student.L1)))
                _summary1bL1 = InitializeAudio("summary1b", AudioType.Instruction);

            if (MediaSet.Audios.ContainsKey(new AudioLookup("summary2", Student.L2)))
                _summary2 = InitializeAudio("summary2", AudioType.Sfx);

            _instruct1 = InitializeAudio("instruct1", AudioType.Instruction);
            if (MediaSet.Audios.ContainsKey(new AudioLookup("instruct2", Student.L1)))
                _instruct2 = InitializeAudio("instruct2", AudioType.Instruction);

            _reminder1 = InitializeAudio("reminder1", AudioType.Instruction);
            if (MediaSet.Audios.ContainsKey(new AudioLookup("reminder1b", Student.L1)))
                _reminder1B = InitializeAudio("reminder1b", AudioType.Instruction);

            if (MediaSet.Audios.ContainsKey(new AudioLookup("reminder2", Student.L2)))
                _reminder2 = InitializeAudio("reminder2", AudioType.Sfx);
            #endregion
            #region Question Text
            _question = GetGenericText(_questionBox);
            _question.VerticalContentAlignment = VerticalContentAlignment.Center;
            _question.WordWrap = true;
            // Leaves the left part of the box free for the question icon. Without icons, the text
            // spans almost the whole box.
            if (_datasetData.HasQuestionIcons)
            {
                _question.Width = 500;
                _question.Height = 106;
                _question.Location = new Point(200, 1);
            }
            else
            {
                _question.Width = 680;
                _question.Height = 106;
                _question.Location = new Point(28, 1);
            }
            #endregion
            #region Answer Text
            _answer1 = GetGenericText(_ansBox1);
            _answer1.Width = 325;
            _answer1.Height = 55;
            _answer1.Location = new Point(5, 0);

            _answer2 = GetGenericText(_ansBox2);
            _answer2.Width = 325;
            _answer2.Height = 55;
            _answer2.Location = new Point(5, 0);
            #endregion
            #region Correct Feedback Text
            // The feedback text is a child of the opaque box, so it appears only when
            // CorrectGeneral swaps the panels.
            _correctFdbkText = GetGenericText(_opaqueBoxMed);
            _correctFdbkText.WordWrap = true;

            if (_datasetData.HasQuestionIcons)
            {
                _correctFdbkText.Width = 500;
                _correctFdbkText.Height = 106;
                _correctFdbkText.Location = new Point(227, 20);
            }
            else
            {
                _correctFdbkText.Width = 680;
                _correctFdbkText.Height = 106;
                _correctFdbkText.Location = new Point(54, 20);
            }
            #endregion
            #region SFX

            _incorrectSFX = InitializeAudio("incorrect_sfx", AudioType.Ambient);
            _correctSFX = InitializeAudio("enlarge_sfx", AudioType.Ambient);
            #endregion
        }

        /// <summary>
        /// Prepares the turn at _questionCounter: icon, question clip and text, box contents and
        /// clips, feedback text, and the reminder flag. Names are 1-based, so index 0 loads
        /// question1, correctAnswer1, distractor1 and questionGraphic1.
        /// </summary>
        private void GetNextQuestion()
        {
            #region Question Icon Code
            if (_datasetData.HasQuestionIcons)
            {
                if (_icon != null)
                {
                    // The previous turn's icon is released, so only one question icon exists at a
                    // time.
                    _icon.Dispose();
                }
                _icon = InitializeGraphic("questionGraphic" + (_questionOrder[_questionCounter] + 1), 
                                                              _trasptBoxMed);
                _icon.PassthroughEvents = true;
            }
            #endregion

            _questionAudio = InitializeAudio("question" + (_questionOrder[_questionCounter] + 1), AudioType.Sfx);
            // New handlers are attached because each turn creates a new clip object.
            _questionAudio.Started += _questionAudio_Started;
            _questionAudio.Stopped += _questionAudio_Stopped;

            _question.SetText(_datasetData.Questions[_questionOrder[_questionCounter]].Question);

            // Shows the question panel again after a correct turn left the feedback panel on
            // screen.
            _opaqueBoxMed.Visible = false;
            _trasptBoxMed.Visible = true;

            // Clearing both highlights makes _check_Pressed ignore the check button until a box is
            // chosen this turn.
            _check.Disable(true);
            _ansBox1.Unhighlight();
            _ansBox2.Unhighlight();

            // With pinned boxes, the box follows the answer string. Otherwise the box is chosen at
            // random each turn.
            if (_staticAnswerBoxes)
            {
                _correctBox = _datasetData.Questions[_questionOrder[_questionCounter]].CorrectAnswer == _leftAnswerBoxString ? 1 : 2;
            }
            else
            {
                _correctBox = RandomFactory.Next(1, 3); //dice roll between 1 and 2 inclusive
            }

            if (_correctBox == 1)
            {
                _answer1.SetText(_datasetData.Questions[_questionOrder[_questionCounter]].CorrectAnswer);
                _answer2.SetText(_datasetData.Questions[_questionOrder[_questionCounter]].Distractor);
                #region Yes/No Filter
                // For dataset 55 and question index 6 only, the clips are paired the other way
                // round from the texts: the box showing the correct text plays the distractor
                // clip, and the other box plays the correctAnswer clip.
                if (DataSet == 55)
                {
                    if (_questionOrder[_questionCounter] != 6)
                    {
                        _answerChoice1Audio = InitializeAudio("correctAnswer" + (_questionOrder[_questionCounter] + 1), AudioType.Sfx);
                        _answerChoice2Audio = InitializeAudio("distractor" + (_questionOrder[_questionCounter] + 1), AudioType.Sfx);

                    }
                    else
                    {
                        _answerChoice1Audio = InitializeAudio("distractor" + (_questionOrder[_questionCounter] + 1), AudioType.Sfx);
                        _answerChoice2Audio = InitializeAudio("correctAnswer" + (_questionOrder[_questionCounter] + 1), AudioType.Sfx);

                    }
                }
                #endregion
                else
                {
                    _answerChoice1Audio = InitializeAudio("correctAnswer" + (_questionOrder[_questionCounter] + 1), AudioType.Sfx);
                    _answerChoice2Audio = InitializeAudio("distractor" + (_questionOrder[_questionCounter] + 1), AudioType.Sfx);
                }

            }
            else
            {
                _answer1.SetText(_datasetData.Questions[_questionOrder[_questionCounter]].Distractor);
                _answer2.SetText(_datasetData.Questions[_questionOrder[_questionCounter]].CorrectAnswer);
                #region Yes/No Filter
                if (DataSet == 55)
                {
                    if (_questionOrder[_questionCounter] != 6)
                    {
                        _answerChoice1Audio = InitializeAudio("distractor" + (_questionOrder[_questionCounter] + 1), AudioType.Sfx);
                        _answerChoice2Audio = InitializeAudio("correctAnswer" + (_questionOrder[_questionCounter] + 1), AudioType.Sfx);

                    }
                    else
                    {
                        _answerChoice1Audio = InitializeAudio("correctAnswer" + (_questionOrder[_questionCounter] + 1), AudioType.Sfx);
                        _answerChoice2Audio = InitializeAudio("distractor" + (_questionOrder[_questionCounter] + 1), AudioType.Sfx);
                    }
                }
                #endregion
                else
                {
                    _answerChoice1Audio = InitializeAudio("distractor" + (_questionOrder[_questionCounter] + 1), AudioType.Sfx);
                    _answerChoice2Audio = InitializeAudio("correctAnswer" + (_questionOrder[_questionCounter] + 1), AudioType.Sfx);
                }
            }

            if (!string.IsNullOrEmpty(_datasetData.Questions[_questionOrder[_questionCounter]].PartOfQuestion))
            {
                _question.HighlightText(_datasetData.Questions[_questionOrder[_questionCounter]].PartOfQuestion, 1, false);
            }

            // Mode 2 prefixes the feedback with the question and " — ", so CorrectMode2 can
            // highlight each half in turn.
            if (_datasetData.QuestionMode != 2)
            {
                _correctFdbkText.SetText(_datasetData.Questions[_questionOrder[_questionCounter]].CorrectFeedbackText);
            }
            else
            {
                _correctFdbkText.SetText(_datasetData.Questions[_questionOrder[_questionCounter]].Question + " — " +
                                        _datasetData.Questions[_questionOrder[_questionCounter]].CorrectFeedbackText);
            }

            if (!string.IsNullOrEmpty(_datasetData.Questions[_questionOrder[_questionCounter]].PartOfCorrect))
            {
                _correctFdbkText.HighlightText(_datasetData.Questions[_questionOrder[_questionCounter]].PartOfCorrect, 1, false);
            }

            // A reminder is given after a miss on the first question (turn 1 with one miss), or
            // after three straight misses from turn 3 on. Example: misses on turns 0, 1 and 2 give
            // a reminder on turn 1 and again on turn 3 only if three more misses build up after
            // the reset.
            if ((_questionCounter == 1 && _consecutiveIncorrects == 1) ||
                 (_consecutiveIncorrects >= 3 && _questionCounter >= 3))
            {
                _giveReminder = true;
            }
            else
            {
                _giveReminder = false;
            }
        }

        private void PlaceInterfaceGraphics()
        {
            _landmark.RegPoint = _landmarkRegPoint;
            // The landmark starts at 1/(N+1) of its natural size, and the registration point is
            // scaled to match. Example: with N = 10, an 880x660 landmark starts at 80x60, and a
            // registration point of (271, 334) becomes about (24.6, 30.4).
            _landmark.Resize(_landmark.NaturalWidth / (_datasetData.NumberOfQuestions + 1), _landmark.NaturalHeight / (_datasetData.NumberOfQuestions + 1), true, true, false);
            _landmark.RegPoint = new Point(_landmarkRegPoint.X / (_datasetData.NumberOfQuestions + 1), _landmarkRegPoint.Y / (_datasetData.NumberOfQuestions + 1));
            
            _background.Location = new Point(0, 0);

            _landmark.Location = _landmarkLoc;
            if (_landmarkHasLayer)
            {
                _additionalBGLayer.Location = new Point(0, 0);
            }

            _trasptBoxMed.Location = new Point(4, 381);
            _opaqueBoxMed.Location = new Point(4, 381);

            _questionBox.Location = new Point(27, 18);
            _ansBox1.Location = new Point(24, 132);
            _ansBox2.Location = new Point(437, 132);
            _check.Location = new Point(361, 127);

            _progressDotContainer.SetColor(new Color(0, 0, 0, 0));
            // Each dot gets twice its natural width, and the container is centered in an 800-wide
            // layout. Example: 10 dots 12 px wide make a 240-wide container at X 280.
            // _progressDots[0] needs at least one question.
            _progressDotContainer.Width = _progressDots.Length * (_progressDots[0].NaturalWidth * 2);
            int xoffset = (int)(800 - _progressDotContainer.Width) / 2;
            _progressDotContainer.Height = 20;
            _progressDotContainer.Location = new Point(xoffset, 580);

            for (int i = 0; i < _progressDots.Length; i++)
            {
                _progressDots[i].SetColor(Colors.White);
            }
            _progressDots.EvenlyDistribute(new Point(0, 3), new Point(_progressDotContainer.Width, 3));
        }

        private WaitEvent GrowLandmark()
        {
            // After k correct answers the landmark is at k/(N+1) scale, so the registration point
            // is set at that scale before growing to (k+1)/(N+1). Example: N = 10, third correct:
            // from 3/11 to 4/11 over the 2000 duration. With all N correct it reaches natural
            // size.
            _landmark.RegPoint = new Point(_correctCounter * _landmarkRegPoint.X / (_datasetData.NumberOfQuestions + 1), _correctCounter * _landmarkRegPoint.Y / (_datasetData.NumberOfQuestions + 1));

            return _landmark.ResizeTo((_correctCounter + 1) * _landmark.NaturalWidth / (_datasetData.NumberOfQuestions + 1), (_correctCounter + 1) * _landmark.NaturalHeight / (_datasetData.NumberOfQuestions + 1), 2000, EaseType.InOut);
        }

        private void CreateReviewTextsModes2And3()
        {
            // The row height comes from the starting size 24 (24 * 1.575 = 37.8) and stays fixed
            // even if the font shrinks. Rows sit at Y 30, 67.8, 105.6 and so on. Every text ends
            // at the smallest fitted size, capped at 24.
            double smallestQuestionFontSize = 24;
            double rowHeight = smallestQuestionFontSize * 1.575;

            _oneColumnTexts = new List<IText>();

            if (_datasetData.HasQuestionIcons) { _reviewIcons = new List<IGraphic>(); }

            foreach (int questionIndex in _questionsToReview)
            {
                IText text = GetGenericText(_opaqueBoxLarge);
                text.TextAlignment = TextAlignment.Left;
                text.Vars["Index"] = questionIndex;
                // Mode 2 joins the question and feedback with "--"; mode 3 shows only the
                // feedback.
                var toDisplay = _datasetData.QuestionMode == 2? _datasetData.Questions[questionIndex].Question + "--" + _datasetData.Questions[questionIndex].CorrectFeedbackText
                                                              : _datasetData.Questions[questionIndex].CorrectFeedbackText;
                text.SetText(toDisplay);
                text.Width = 570;
                text.Height = rowHeight;

                if (_datasetData.HasQuestionIcons)
                {
                    IGraphic icon = InitializeGraphic("questionGraphic" + (questionIndex + 1), text);
                    _reviewIcons.Add(icon);
                }

                text.Location = new Point(110, 30 + _oneColumnTexts.Count * rowHeight);

                text.Pressed += (object s, PressEventArgs e) =>
                {
                    // The mode is read at press time to pick which clicked state handles the item.
                    int nextState = _datasetData.QuestionMode == 2 ? ListItemClickedMode2_State : ListItemClickedMode3_State;
                    _clickedToReview = (IText)s;
                    StateManager.GoToState(nextState);
                };
                _oneColumnTexts.Add(text);

                double fontsize = text.FitTextToWidth(text.Width);

                smallestQuestionFontSize = (fontsize < smallestQuestionFontSize) ? fontsize : smallestQuestionFontSize;
            }

            _oneColumnTexts.ForEach(t => t.FontSize = smallestQuestionFontSize);
        }

        private void CreateReviewTextsMode1()
        {
            double headerFormulaFontSize, headerTextFormulaFontSize, headerFontSize;

            _leftColumnHeader = GetGenericText(_opaqueBoxLarge);
            _leftColumnHeader.TextAlignment = TextAlignment.Left;
            _leftColumnHeader.SetText(_datasetData.ReviewHeaderLeft);
            _leftColumnHeader.Width = 310;
            _leftColumnHeader.Height = 55;
            _leftColumnHeader.Location = new Point(45, 45);
            // Each header is fitted to its 310 px width, and both then take the smaller size so
            // they match.
            headerFormulaFontSize = _leftColumnHeader.FitTextToWidth(_leftColumnHeader.Width);

            _rightColumnHeader = GetGenericText(_opaqueBoxLarge);
            _rightColumnHeader.TextAlignment = TextAlignment.Left;
            _rightColumnHeader.SetText(_datasetData.ReviewHeaderRight);
            _rightColumnHeader.Width = 310;
            _rightColumnHeader.Height = 55;
            _rightColumnHeader.Location = new Point(375, 45);
            headerTextFormulaFontSize = _rightColumnHeader.FitTextToWidth(_rightColumnHeader.Width);

            headerFontSize = (headerFormulaFontSize <= headerTextFormulaFontSize) ?
                             headerFormulaFontSize : headerTextFormulaFontSize;
            _leftColumnHeader.FontSize = headerFontSize;
            _rightColumnHeader.FontSize = headerFontSize;

            double smallestQuestionFontSize = 40;

            _leftColumnTexts = new List<IText>();
            _rightColumnTexts = new List<IText>();
            if (_datasetData.HasQuestionIcons)
            {
                _reviewIcons = new List<IGraphic>();
            }
            foreach (int questionIndex in _questionsToReview)
            {
                IText text = GetGenericText(_opaqueBoxLarge);
                text.TextAlignment = TextAlignment.Left;
                text.Vars["Index"] = questionIndex;
                text.SetText(_datasetData.Questions[questionIndex].CorrectFeedbackText);
                text.Width = 235;
                text.Height = 63;

                if (_datasetData.HasQuestionIcons)
                {
                    IGraphic icon = InitializeGraphic("questionGraphic" + (questionIndex + 1), text);
                    _reviewIcons.Add(icon);
                }

                string firstCorrectAnswer = _datasetData.Questions[questionIndex].CorrectAnswer;

                // Questions whose correct answer is exactly one of these strings go to the left
                // column; every other answer goes to the right. Rows are 60 px apart from Y 110,
                // at X 120 (left) or 425 (right).
                if (firstCorrectAnswer == "Yes" ||
                    firstCorrectAnswer == "Singular" ||
                    firstCorrectAnswer == "Past" ||
                    firstCorrectAnswer == "Past Tense")
                {
                    text.Location = new Point(120, 110 + _leftColumnTexts.Count * 60);
                    text.Pressed += (object s, PressEventArgs e) =>
                    {
                        _clickedToReview = (IText)s;
                        StateManager.GoToState(LeftColumnClickedMode1_State);
                    };
                    _leftColumnTexts.Add(text);
                }
                else
                {
                    text.Location = new Point(425, 110 + _rightColumnTexts.Count * 60);
                    text.Pressed += (object s, PressEventArgs e) =>
                    {
                        _clickedToReview = (IText)s;
                        StateManager.GoToState(RightColumnClickedMode1_State);
                    };
                    _rightColumnTexts.Add(text);
                }

                double fontsize = text.FitTextToWidth(text.Width);

                smallestQuestionFontSize = (fontsize < smallestQuestionFontSize) ? fontsize : smallestQuestionFontSize;
            }

            // All review texts share the smallest fitted size, starting from 40. A size below 18
            // is raised to 18 with word wrap on, so those texts wrap instead of shrinking further.
            _leftColumnTexts.ForEach(t => t.FontSize = smallestQuestionFontSize);
            _rightColumnTexts.ForEach(t => t.FontSize = smallestQuestionFontSize);

            foreach (var text in _leftColumnTexts)
            {
                if (text.FontSize < 18)
                {
                    text.FontSize = 18;
                    text.WordWrap = true;
                }
            }
            foreach (var text in _rightColumnTexts)
            {
                if (text.FontSize < 18)
                {
                    text.FontSize = 18;
                    text.WordWrap = true;
                }
            }
        }

        private void HighlightWholeText(IText txt)
        {
            txt.Unhighlight();
            txt.HighlightAllText();
        }

        /// <summary>
        /// Resting look of a review text: all highlight cleared, then only its question's
        /// PartOfCorrect highlighted when there is one.
        /// </summary>
        private void UnhighlightExceptForSpecialPart(IText txt)
		{
			txt.Unhighlight();
			HighlightSection(txt);
		}

		private void HighlightSection(IText txt)
		{
			if (!string.IsNullOrEmpty(_datasetData.Questions[(int)txt.Vars["Index"]].PartOfCorrect))
			{
				txt.HighlightText(_datasetData.Questions[(int)txt.Vars["Index"]].PartOfCorrect, 1, false);
			}
		}

		/// <summary>
		/// The "on" phase of a flash. Texts with a PartOfCorrect light only that part; others light
		/// in full.
		/// </summary>
		private void FlashHighlight(IText txt)
		{
			if (!string.IsNullOrEmpty(_datasetData.Questions[(int)txt.Vars["Index"]].PartOfCorrect))
			{
				HighlightSection(txt);
			}
			else
			{
				HighlightWholeText(txt);
			}
		}

		private void FlashUnhighlight(IText txt)
		{
			txt.Unhighlight();
		}

		private void StartFlashingCurrentColumn()
		{
            // Starts only if no timer is running, so duplicate start events do nothing. Setting
            // _columnFlashOn makes the first tick highlight.
            if (_columnFlashTimer == null)
            {
                _columnFlashOn = true;
                _columnFlashTimer = InitializeActivityTimer(300, _flashColumn);
                _columnFlashTimer.Start();
            }
		}

		private void StopFlashingCurrentColumn()
		{
            // Disposes the timer and nulls it so the next start creates a fresh one. Ungrayed
            // texts then return to their resting look, whichever phase the flash stopped in.
            if (_columnFlashTimer != null)
            {
                _columnFlashTimer.Stop();
                _columnFlashTimer.Dispose();
                _columnFlashTimer = null;
            }

            _columnFlashOn = false;

            if (_currentReviewColumnTexts != null)
            {
                var enableTexts = _currentReviewColumnTexts.Where(text => !text.IsGrayed);
                enableTexts.ToList().ForEach(UnhighlightExceptForSpecialPart);
            }
		}

		private void _flashColumn(object sender, ActivityTimerEventArgs e)
		{
			// Each tick toggles every ungrayed text of the current column and then flips the
			// phase. Texts grayed mid-flash are left alone.
			if (_columnFlashOn)
			{
                foreach (IText item in _currentReviewColumnTexts)
			    {
			        if (!item.IsGrayed)
			        {
			            FlashHighlight(item);
			        }
			    }
			    _columnFlashOn = false;
			}
			else
			{
                foreach (IText item in _currentReviewColumnTexts)
                {
                    if (!item.IsGrayed)
                    {
                        FlashUnhighlight(item);
                    }
                }
                _columnFlashOn = true;
			}
		}

        /// <summary>
        /// Common text setup: black, no wrap, centered, size 40. Callers override size, alignment
        /// and wrapping as their layout needs.
        /// </summary>
        private IText GetGenericText(ISprite parent = null)
		{
			IText text = InitializeText("", parent);
			text.SetColor(0, 0, 0);
			text.SetHighlightColor(0, 169, 211);
			text.FontFamily = FontFamily.SegoeScript;
			text.WordWrap = false;
			text.TextAlignment = TextAlignment.Center;
			text.FontSize = 40;
			return text;
		}
		#endregion

        /// <summary>
        /// Read-only access to internal state for derived classes. The list properties return the
        /// live lists rather than copies.
        /// </summary>
        protected IGraphic test_ansBox1
        {
            get { return _ansBox1; }
        }

        protected IGraphic test_ansBox2
        {
            get { return _ansBox2; }
        }

        protected IGraphic test_check
        {
            get { return _check; }
        }

        protected IText test_question
        {
            get { return _question; }
        }

        protected int test_questionCounter
        {
            get { return _questionCounter; }
        }

        protected int test_correctBox
        {
            get { return _correctBox; }
        }

        protected int test_correctCounter
        {
            get { return _correctCounter; }
        }

        protected int test_consecutiveIncorrects
        {
            get { return _consecutiveIncorrects; }
        }

        protected List<int> test_secondRoundQuestions
        {
            get { return _secondRoundQuestions; }
        }

        protected List<IText> test_leftColumnTexts
        {
            get { return _leftColumnTexts; }
        }

        protected List<IText> test_rightColumnTexts
        {
            get { return _rightColumnTexts; }
        }

        protected List<IText> test_oneColumnTexts
        {
            get { return _oneColumnTexts; }
        }

        protected List<IText> test_currentReviewColumnTexts
        {
            get { return _currentReviewColumnTexts; }
        }

        protected StopTheTimeBugsDatasetData test_datasetData
        {
            get { return _datasetData;}
        }
	}
}
