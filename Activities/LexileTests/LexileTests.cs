/*
 * Runs a multi-session multiple-choice test as a chain of numbered states, each stepping through
 * its own interactions. SplashState restores or creates two persistent values: the first-access
 * time and a question/response table. It then routes to the intro, returning, too-long or outro
 * state. Question states build a LexileTestsQuestion from the dataset, slide it on, and wait:
 * OnAnswerSelected toggles the ready button, and OnReadyButton appends the response to the table,
 * sends the table, advances _currentQuestionIndex and picks the next state. Question 0 is a
 * practice item that is stored but excluded from scoring, and the too-long and outro paths turn
 * the table into percentage scores before LetsGo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.LexileTests
{
    [ActivityVisibility(ReleaseLevel.Alpha)]
    public partial class LexileTests : Activity
    {
        private const int SLIDE_TIME = 1000;       // ms
        /// <summary>
        /// Days after the recorded first access after which SplashState sends the learner to
        /// TOO_LONG_STATE, checked before any other route.
        /// </summary>
        private const int TOO_LONG_SPAN = 14;      // days
        /// <summary>
        /// Idle timeout passed to EnableUserInput while a question is open; four times the 15000 ms
        /// default used by LetsGo.
        /// </summary>
        private const int LONG_TIMEOUT = 60 * 1000;  // ms

        /// <summary>
        /// Key prefixes; the constructor appends DataSet to them, so each dataset keeps its own
        /// first-access time and response table.
        /// </summary>
        private const string PERSISTENT_FIRST_ACCESS_KEY = "FirstAccessDS";
        private const string PERSISTENT_RECENT_ACCESS_KEY = "RecentAccessDS";
        private const string PERSISTENT_QR_TABLE_KEY = "QRTableDS";

        /// <summary>
        /// The table joins entries with '|', each entry being "question:response"; e.g.
        /// "0:2|1:1|2:4" records three answered questions, with responses stored 1-based.
        /// </summary>
        private const string PERSISTENT_QUESTION_SPLIT = "|";
        private const string PERSISTENT_QUESTION_PART_SPLIT = ":";

        #region States

        /// <summary>
        /// State ids used by the State attributes and GoToState; OnReadyButton accepts presses only
        /// in FIRST_TIME_INTRO_STATE and QUESTION_STATE.
        /// </summary>
        protected const int SPLASH_STATE = 1;
        protected const int FIRST_TIME_INTRO_STATE = 2;
        protected const int FIRST_TIME_FEEDBACK = 3;
        protected const int RETURNING_STATE = 4;
        protected const int TOO_LONG_STATE = 5;
        protected const int INSTRUCTIONS_STATE = 6;
        protected const int QUESTION_STATE = 7;
        protected const int OUTRO_STATE = 8;

        #endregion

        #region Sprites / Videos / etc.

        /// <summary>
        /// Sprites and media are created lazily with the ?? pattern inside states, so re-entering a
        /// state reuses an existing instance instead of creating another.
        /// </summary>
        private IGraphic _backgroundGraphic;
        private IGraphic _progressBackdropGraphic;
        private IGraphic _progressOutlineGraphic;
        private IRectangleSprite _progressFill;
        private IButtonSprite _readyButton;
        private IText _progressSoFarText;
        private IText _progressTotalText;

        private IAudio _practiceInstruct1Audio;
        private IAudio _practiceInstruct2Audio;
        private IAudio _practiceInstruct3Audio;
        private IAudio _practiceFeedbackAudio;
        private IAudio _practiceFeedbackWordAudio;
        private IAudio _beginWorkingAudio;
        private IAudio _timeoutParagraphAudio;
        private IAudio _timeoutNoParagraphAudio;
        private IAudio _clickSfx;

        private IVideo _firstTimeVideo;
        private IVideo _returningVideo;
        private IVideo _tooLongVideo;
        private IVideo _instructionVideo;
        private IVideo _outroVideo;

        #endregion

        #region Data

        /// <summary>
        /// Question list for the current DataSet, loaded once in the constructor; index 0 is the
        /// practice question shown only on a first visit.
        /// </summary>
        private readonly LexileTestsDataCollection _allData;

        /// <summary>
        /// Index of the next question to show; after SplashState it equals the number of stored
        /// table entries, because each answered question appends exactly one entry.
        /// </summary>
        private int _currentQuestionIndex;
        private LexileTestsQuestion _currentQuestion;

        private readonly string _persistentFirstAccessKey;
        private readonly string _persistentQrTableKey;
        /// <summary>
        /// Both keys are seeded with empty strings so later indexing never misses a key;
        /// SendActivityProgressInformation receives the whole dictionary.
        /// </summary>
        private readonly Dictionary<string, string> _persistentData = new Dictionary<string, string>();

        #endregion

        private readonly IMultipleCorrectFactory _mcFactory;

        /// <summary>
        /// Loads the dataset and builds the per-dataset keys; sprites, audio and video are all
        /// created later by the states.
        /// </summary>
        public LexileTests(ActivityDependencies dependencies, IMultipleCorrectFactory mcFactory)
            : base(dependencies)
        {
            _mcFactory = mcFactory;

            var provider = new LexileTestsDataProvider(dependencies.DynamicDataProvider, LoggingManager);
            _allData = provider.GetDatasetData(DataSet);

            _persistentFirstAccessKey = PERSISTENT_FIRST_ACCESS_KEY + DataSet;
            _persistentQrTableKey = PERSISTENT_QR_TABLE_KEY + DataSet;

            _persistentData.Add(_persistentFirstAccessKey, "");
            _persistentData.Add(_persistentQrTableKey, "");
            _currentQuestionIndex = 0;
        }

        /// <summary>
        /// Read-only accessors that expose private state to derived classes.
        /// </summary>
        protected IButtonSprite Test_readyButton
        {
            get { return _readyButton; }
        }

        protected LexileTestsDataCollection Test_allData
        {
            get { return _allData; }
        }

        protected LexileTestsQuestion Test_currentQuestion
        {
            get { return _currentQuestion; }
        }

        protected int Test_currentQuestionIndex
        {
            get { return _currentQuestionIndex; }
        }

        #region States

        // intro
        [State(SPLASH_STATE)]
        public void SplashState()
        {
            // Step 0 loads the background, step 1 restores or creates persistent data, and step 2
            // routes to the next state.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();

                    _backgroundGraphic = _backgroundGraphic ?? InitializeGraphic("background");
                    break;
                case 1:
                    _backgroundGraphic.Location = new Point(0, 0);
                    _backgroundGraphic.ZIndex = -10;

                    _clickSfx = _clickSfx ?? InitializeAudio("clickSFX", AudioType.SoundEffect);

                    // Restores only when both keys are present; if either is missing, both values
                    // are reset as on a first visit.
                    if (ActivitySpecific != null
                        && GetActivitySpecificKeys().Contains(_persistentFirstAccessKey)
                        && GetActivitySpecificKeys().Contains(_persistentQrTableKey))
                    {
                        // copy persistent data to a dictionary
                        _persistentData[_persistentFirstAccessKey] = GetActivitySpecific(_persistentFirstAccessKey);
                        _persistentData[_persistentQrTableKey] = GetActivitySpecific(_persistentQrTableKey);

                        // The resume point is the entry count, e.g. "0:2|1:1" gives index 2, so
                        // question 2 is shown next; RemoveEmptyEntries makes an empty table give
                        // 0.
                        _currentQuestionIndex = _persistentData[_persistentQrTableKey].Split(PERSISTENT_QUESTION_SPLIT.ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Count();

                        // data corruption check
                        DateTime firstAccessTime;
                        // An unparseable time is replaced with now, which restarts the day window
                        // and keeps the DateTime.Parse in step 2 from throwing.
                        if (!DateTime.TryParse(_persistentData[_persistentFirstAccessKey], System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out firstAccessTime))
                        {
                            LoggingManager.WarnFormat("First time access data corrupted: {0}; resetting time.", _persistentData[_persistentFirstAccessKey]);
                            _persistentData[_persistentFirstAccessKey] = DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        }

                        // Any character other than digits, '|' and ':' marks the table as corrupt;
                        // it is cleared and play restarts from the practice question.
                        if (Regex.IsMatch(_persistentData[_persistentQrTableKey], string.Format(@"[^0-9{0}{1}]", PERSISTENT_QUESTION_SPLIT, PERSISTENT_QUESTION_PART_SPLIT)))
                        {
                            LoggingManager.WarnFormat("QR table data corrupted: {0}; resetting contents.", _persistentData[_persistentQrTableKey]);
                            _persistentData[_persistentQrTableKey] = "";
                            _currentQuestionIndex = 0;
                        }
                    }
                    else // first time doing this particular activity
                    {
                        // Times are written in the invariant culture so that the parse in step 2
                        // reads them back the same way whatever the locale. The restored or new
                        // values are sent before this step ends.
                        _persistentData[_persistentFirstAccessKey] = DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        _persistentData[_persistentQrTableKey] = "";
                        _currentQuestionIndex = 0;
                    }

                    // reserialize persistent data and record its information
                    SendActivityProgressInformation(_persistentData);
                    break;
                case 2:
                    // redirect now based on how long it has been since first play
                    DateTime firstPlayTime = DateTime.Parse(_persistentData[_persistentFirstAccessKey], System.Globalization.CultureInfo.InvariantCulture);

                    // Checks run in order, so an expired window wins even over a finished test.
                    // Index 0 means the practice item is unanswered, 1 to Count-1 resumes, and
                    // Count or more means all are answered; e.g. with 10 questions, index 10 goes
                    // to OUTRO_STATE.
                    if (firstPlayTime.AddDays(TOO_LONG_SPAN) < DateTime.Now)
                    {
                        StateManager.GoToState(TOO_LONG_STATE);
                    }
                    else if (_currentQuestionIndex == 0)
                    {
                        StateManager.GoToState(FIRST_TIME_INTRO_STATE);
                    }
                    else if (_currentQuestionIndex >= 1 && _currentQuestionIndex < _allData.Questions.Count)
                    {
                        StateManager.GoToState(RETURNING_STATE);
                    }
                    else if (_currentQuestionIndex >= _allData.Questions.Count)
                    {
                        StateManager.GoToState(OUTRO_STATE);
                    }
                    else
                    {
                        // Only a negative index reaches this branch, since every index of 0 or
                        // more is matched above.
                        LoggingManager.Error("Redirect state didn't catch on any of the potential redirects, which shouldn't be possible.");
                    }
                    break;
                default:
                    // Once the numbered steps are done, further interactions repeat.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(FIRST_TIME_INTRO_STATE)]
        public void FirstTimeIntroState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();

                    _firstTimeVideo = _firstTimeVideo ?? InitializeVideo("firstTime");
                    break;
                case 1:
                    _firstTimeVideo.Location = new Point(0, 0);
                    // The intro video and the practice question download are both handed to
                    // WaitFor in the same step.
                    StateManager.WaitFor(_firstTimeVideo.Play());

                    // The index is 0 here, because SplashState routes to this state only at index
                    // 0.
                    LexileTestsDataCollection.LexileTestsData currentData = _allData.Questions[_currentQuestionIndex];
                    _currentQuestion = new LexileTestsQuestion(MediaSet, Factory, _mcFactory, currentData.Stem, currentData.GetAnswersAsArray(), currentData.PassageText);
                    _currentQuestion.AnswerSelected += OnAnswerSelected;
                    StateManager.WaitFor(_currentQuestion.Download());

                    _readyButton = _readyButton ?? InitializeButtonSprite("ready", null, "ready_hi");
                    _readyButton.ZIndex = 5;
                    _readyButton.Disable();
                    _readyButton.Gray();
                    // Removing before adding keeps a single OnReadyButton subscription when the
                    // same button instance is reused across questions.
                    _readyButton.Pressed -= OnReadyButton;
                    _readyButton.Pressed += OnReadyButton;
                    // Hidden until the EnableUserInput override makes it visible; it stays
                    // disabled and gray until OnAnswerSelected sees a selection.
                    _readyButton.Visible = false;

                    _practiceInstruct1Audio = _practiceInstruct1Audio ?? InitializeAudio("practiceInstruct1");
                    _practiceInstruct2Audio = _practiceInstruct2Audio ?? InitializeAudio("practiceInstruct2");
                    _practiceInstruct3Audio = _practiceInstruct3Audio ?? InitializeAudio("practiceInstruct3");
                    _timeoutParagraphAudio = _timeoutParagraphAudio ?? InitializeAudio("timeoutParagraph");
                    _timeoutNoParagraphAudio = _timeoutNoParagraphAudio ?? InitializeAudio("timeoutNoParagraph");
                    break;
                case 2:
                    // The video is released once it has played; any later visit to this state
                    // creates it again through the ?? check.
                    _firstTimeVideo.SafeDispose();

                    _readyButton.Location = new Point(368, 500);
                    SlideQuestionOn();
                    break;
                case 3:
                    // All three instruction clips are played after the question has slid on and
                    // before input is enabled.
                    WaitForAudio(_practiceInstruct1Audio, _practiceInstruct2Audio, _practiceInstruct3Audio);

                    // Picks the paragraph or no-paragraph timeout clip according to whether the
                    // current question has a passage.
                    AudioManager.SetLastInstruction(_currentQuestion.HasParagraph ? _timeoutParagraphAudio : _timeoutNoParagraphAudio);
                    break;
                case 4:
                    // Input is enabled last, which also shows the ready button through the
                    // override.
                    EnableUserInput(LONG_TIMEOUT);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(FIRST_TIME_FEEDBACK)]
        public void FirstTimeFeedbackState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();

                    _practiceFeedbackAudio = _practiceFeedbackAudio ?? InitializeAudio("practiceFeedback");
                    _practiceFeedbackWordAudio = _practiceFeedbackWordAudio ?? InitializeAudio("sampleWord");
                    break;
                case 1:
                    // By now OnReadyButton has stored the practice response and advanced the index
                    // to 1.
                    _currentQuestion.ShowCorrectAnswer();
                    WaitForAudio(_practiceFeedbackAudio, _practiceFeedbackWordAudio);
                    break;
                case 2:
                    // The practice question slides off before it is released in the next step.
                    SlideQuestionOff();
                    break;
                case 3:
                    // Unsubscribes before disposing so that the released question raises no more
                    // answers; the field still holds the disposed instance afterwards.
                    _currentQuestion.AnswerSelected -= OnAnswerSelected;
                    _currentQuestion.Dispose();
                    StateManager.GoToState(INSTRUCTIONS_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // returning
        [State(RETURNING_STATE)]
        public void ReturningState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();

                    _returningVideo = _returningVideo ?? InitializeVideo("returning");
                    break;
                case 1:
                    _returningVideo.Location = new Point(0, 0);
                    // Returning learners see this video, then the instructions, and then resume at
                    // the stored index.
                    StateManager.WaitFor(_returningVideo.Play());
                    break;
                case 2:
                    _returningVideo.SafeDispose();

                    StateManager.GoToState(INSTRUCTIONS_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // too long
        [State(TOO_LONG_STATE)]
        public void TooLongState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();

                    _tooLongVideo = _tooLongVideo ?? InitializeVideo("tooLong");
                    break;
                case 1:
                    _tooLongVideo.Location = new Point(0, 0);
                    StateManager.WaitFor(_tooLongVideo.Play());
                    break;
                case 2:
                    _tooLongVideo.SafeDispose();

                    // Scores whatever has been answered so far and ends the activity; the stored
                    // table is left unchanged here.
                    SetPercentageScoresData(ConvertPersistentDataToPercentageData());
                    LetsGo();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // instructions
        [State(INSTRUCTIONS_STATE)]
        public void InstructionsState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();

                    _instructionVideo = _instructionVideo ?? InitializeVideo("instruction");
                    break;
                case 1:
                    _instructionVideo.Location = new Point(0, 0);
                    StateManager.WaitFor(_instructionVideo.Play());
                    break;
                case 2:
                    _instructionVideo.SafeDispose();

                    // Both the first-time path, through the feedback state, and the returning path
                    // reach the questions through this state.
                    StateManager.GoToState(QUESTION_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // question
        [State(QUESTION_STATE)]
        public void QuestionState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();

                    // Slides the previous question off before it is replaced; with no current
                    // question this does nothing.
                    SlideQuestionOff();
                    break;
                case 1:
                    #region Setup Question
                    // dispose of previous question if it exists
                    if (_currentQuestion != null)
                    {
                        // The old question is unsubscribed and disposed before the field is
                        // replaced, so only the new question drives OnAnswerSelected.
                        _currentQuestion.AnswerSelected -= OnAnswerSelected;
                        _currentQuestion.Dispose();
                    }

                    // make a new question sprite
                    var currentData = _allData.Questions[_currentQuestionIndex];
                    // Built from the entry at the current index, which OnReadyButton advanced
                    // before re-entering this state.
                    _currentQuestion = new LexileTestsQuestion(MediaSet, Factory, _mcFactory, currentData.Stem, currentData.GetAnswersAsArray(), currentData.PassageText);
                    _currentQuestion.AnswerSelected += OnAnswerSelected;
                    StateManager.WaitFor(_currentQuestion.Download());

                    // ready button
                    _readyButton = _readyButton ?? InitializeButtonSprite("ready", null, "ready_hi");
                    _readyButton.ZIndex = 5;
                    _readyButton.Disable();
                    _readyButton.Gray();
                    // Same remove-then-add as in the intro, keeping one subscription across
                    // repeated entries.
                    _readyButton.Pressed -= OnReadyButton;
                    _readyButton.Pressed += OnReadyButton;
                    _readyButton.Visible = false;

                    // progress bar
                    _progressBackdropGraphic = _progressBackdropGraphic ?? InitializeGraphic("progressBackdrop");
                    _progressOutlineGraphic = _progressOutlineGraphic ?? InitializeGraphic("progressOutline", _progressBackdropGraphic, false);
                    // The fill starts with zero width inside the backdrop; step 2 sets its width
                    // for each question.
                    _progressFill = _progressFill ?? InitializeRectangleSprite(new Rect(10, 5, 0, 40), _progressBackdropGraphic);
                    _progressFill.SetColor(new Color(91, 155, 213));
                    // The text is created once; step 2 updates it with SetText on every question.
                    _progressSoFarText = _progressSoFarText ?? InitializeText(_currentQuestionIndex.ToString(), _progressBackdropGraphic);
                    // The total shows Count - 1 because the practice question is not counted; e.g.
                    // 11 questions display as 10.
                    _progressTotalText = _progressTotalText ?? InitializeText((_allData.Questions.Count - 1).ToString(), _progressBackdropGraphic);
                    _progressOutlineGraphic.ZIndex = 2;
                    _progressFill.ZIndex = 1;
                    _progressSoFarText.ZIndex = 3;
                    _progressTotalText.ZIndex = 3;

                    // audio when entering state
                    if (_currentQuestionIndex == 1)
                    {
                        // Loaded only for index 1, the first scored question, which is also the
                        // only one that plays it in step 3.
                        _beginWorkingAudio = _beginWorkingAudio ?? InitializeAudio("beginWorking");
                    }
                    _timeoutParagraphAudio = _timeoutParagraphAudio ?? InitializeAudio("timeoutParagraph");
                    _timeoutNoParagraphAudio = _timeoutNoParagraphAudio ?? InitializeAudio("timeoutNoParagraph");
                    #endregion

                    break;
                case 2:
                    _readyButton.Location = new Point(368, 500);
                    SlideQuestionOn();
                    
                    #region Update Progress Bar
                    _progressBackdropGraphic.Location = new Point(30, 500);
                    _progressOutlineGraphic.Location = new Point(0, 0);
                    // The width grows from 15 to 179 as the index goes from 0 to Count-1; e.g.
                    // with Count 11 and index 5, 164 * 0.5 + 15 = 97.
                    _progressFill.Width = (164 * ((double) _currentQuestionIndex / (_allData.Questions.Count - 1))) + 15;
                    // The label is right-aligned to the fill's end, clamped to x between 10 and
                    // 179 minus its width, then shifted by 6; e.g. fill 97 and label width 20 give
                    // max(77,10)=77, min(77,159)=77, x=83.
                    _progressSoFarText.SetText(_currentQuestionIndex.ToString());
                    _progressSoFarText.Location = new Point(
                        (Math.Min(Math.Max(_progressFill.Width - _progressSoFarText.Width, 10), 179 - _progressSoFarText.Width)) + 6, 10
                    );
                    // The total label sits 5 units past the right edge of the backdrop.
                    _progressTotalText.Location = new Point(_progressBackdropGraphic.Width + 5, 10);
                    #endregion

                    break;
                case 3:
                    if (_currentQuestionIndex == 1)
                    {
                        // Plays the begin-working clip only on the first scored question.
                        WaitForAudio(_beginWorkingAudio);
                    }
                    // Chooses the timeout clip by HasParagraph, as in the intro.
                    AudioManager.SetLastInstruction(_currentQuestion.HasParagraph ? _timeoutParagraphAudio : _timeoutNoParagraphAudio);
                    break;
                case 4:
                    // Input comes last; its ready button stays disabled until an answer is
                    // selected.
                    EnableUserInput(LONG_TIMEOUT);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // outro
        [State(OUTRO_STATE)]
        public void OutroState()
        {
            switch (StateManager.Interaction)
            {
                // Reached from SplashState when every question is already answered, or from
                // OnReadyButton after the last one; the slide does nothing if no question exists.
                case 0:
                    DisableUserInput();
                    _outroVideo = _outroVideo ?? InitializeVideo("outro");
                    SlideQuestionOff();
                    break;
                case 1:
                    _outroVideo.Location = new Point(0, 0);
                    // The video plays while the question and ready button are released in the same
                    // step.
                    StateManager.WaitFor(_outroVideo.Play());
                    // Case 1 releases _currentQuestion and _readyButton only when they exist. The
                    // path straight from SplashState never creates them.
                    if (_currentQuestion != null)
                    {
                        _currentQuestion.AnswerSelected -= OnAnswerSelected;
                        _currentQuestion.SafeDispose();
                        _currentQuestion = null;
                    }

                    if (_readyButton != null)
                    {
                        _readyButton.Pressed -= OnReadyButton;
                        _readyButton.SafeDispose();
                        _readyButton = null;
                    }

                    _progressBackdropGraphic.SafeDispose();
                    break;
                case 2:
                    // Sets the purple chance to 0 and then grants exactly five purple booster
                    // bits.
                    RewardManager.SetPurpleBoosterBitChance(0);
                    for (int i = 0; i < 5; ++i)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Purple);
                    }

                    // The complete table is scored and sent before the outro video is released and
                    // the activity ends.
                    SetPercentageScoresData(ConvertPersistentDataToPercentageData());
                    break;
                case 3:
                    _outroVideo.SafeDispose();

                    LetsGo();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Keeps the ready button enabled and ungrayed only while at least one answer is selected,
        /// so the button can be pressed only for an answered question.
        /// </summary>
        private void OnAnswerSelected(object sender, LexileTestsQuestion.LexileTestAnswerPressedEventArgs e)
        {
            AudioManager.PlaySfx(_clickSfx);

            // enable or disable the button depending on whether an answer has been selected
            if (e.AnyAnswersSelected)
            {
                _readyButton.Enable();
                _readyButton.Ungray();
            }
            else
            {
                _readyButton.Disable();
                _readyButton.Gray();
            }
        }

        /// <summary>
        /// The response is stored before the index is incremented, so each table entry is keyed by
        /// the question that was actually answered.
        /// </summary>
        private void OnReadyButton(object sender, PressEventArgs e)
        {
            AudioManager.PlaySfx(_clickSfx);
            // sanity check; can only break out of this state once an answer has been selected
            if (_currentQuestion.IsAnswered())
            {
                AddResponseToPersistentData();
                ++_currentQuestionIndex;

                // GoToState can only be called from within a state or an event that it queues
                switch (StateManager.State)
                {
                    case FIRST_TIME_INTRO_STATE:
                        StateManager.GoToState(FIRST_TIME_FEEDBACK);
                        break;
                    case QUESTION_STATE:
                        // E.g. with 10 questions, answering index 9 moves the index to 10, which
                        // selects OUTRO_STATE; any lower index re-enters QUESTION_STATE.
                        StateManager.GoToState(_currentQuestionIndex < _allData.Questions.Count ? QUESTION_STATE : OUTRO_STATE);
                        break;
                    default:
                        // A press in any other state throws, so the button must stay hidden or
                        // detached outside the two question states.
                        throw new Exception(string.Format("OnReadyButton called from invalid state: [{0}]", StateManager.State));
                }
            }
            else
            {
                // Also thrown when the question reports no answer, even if the button was enabled.
                throw new Exception("Ready button pressed even though the question has not been answered.");
            }
        }

        // helper functions that slide the question sprite to or from the screen location it has for active play
        private void SlideQuestionOn()
        {
            // Places the container off screen at x 830, then moves it to (30,30) over SLIDE_TIME
            // ms; WaitFor holds the current step until the move ends.
            if (_currentQuestion != null)
            {
                _currentQuestion.ContainerSprite.Location = new Point(830, 30);
                StateManager.WaitFor(_currentQuestion.ContainerSprite.MoveTo(new Point(30, 30), SLIDE_TIME));
            }
        }
        private void SlideQuestionOff()
        {
            if (_currentQuestion != null)
            {
                // Moves the container to x -770 over SLIDE_TIME ms; the question is not disposed
                // here.
                StateManager.WaitFor(_currentQuestion.ContainerSprite.MoveTo(new Point(-770, 30), SLIDE_TIME));
            }
        }

        private void AddResponseToPersistentData()
        {
            if (_currentQuestion.IsAnswered())
            {
                // Uses the index before OnReadyButton increments it.
                int question = _currentQuestionIndex;
                // Stored 1-based from the pre-shuffle index, so entries do not depend on the
                // on-screen order; e.g. pre-shuffle answer 0 is stored as 1.
                int response = _currentQuestion.ResponseAnswerPreShuffle + 1;
                bool emptyPersistentData = string.IsNullOrEmpty(_persistentData[_persistentQrTableKey]);

                // The '|' separator is added only when the table already has entries; e.g.
                // question 3 with response 1 appends "3:1" to an empty table, otherwise "|3:1".
                string persistentDataToAdd = string.Format(
                    "{0}{1}{2}{3}",
                    !emptyPersistentData ? PERSISTENT_QUESTION_SPLIT : "",
                    question,
                    PERSISTENT_QUESTION_PART_SPLIT,
                    response
                    );
                _persistentData[_persistentQrTableKey] += persistentDataToAdd;

                // Sends the full dictionary after every answer, the same call SplashState makes
                // after restoring or creating the values.
                SendActivityProgressInformation(_persistentData);
            }
            else
            {
                throw new Exception("Attempting to add answer to response table, but the current question hasn't been answered yet.");
            }
        }

        private Dictionary<string, ActivityPercentageData> ConvertPersistentDataToPercentageData()
        {
            // NumPossible counts only scored entries, so a table holding only the practice answer
            // gives 0 possible.
            var percData = new ActivityPercentageData
            {
                NumPossible = 0
            };

            foreach (var responsePair in _persistentData[_persistentQrTableKey].Split(PERSISTENT_QUESTION_SPLIT.ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
            {
                var splitPair = responsePair.Split(PERSISTENT_QUESTION_PART_SPLIT.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                // Each entry must hold two numeric parts within short range; otherwise parsing or
                // indexing here throws.
                var question = short.Parse(splitPair[0]);
                var response = short.Parse(splitPair[1]);

                // Skips the practice question; e.g. "0:2|1:1|2:3" gives NumPossible 2 and
                // NumCorrect 1.
                if (question != 0)
                {
                    // A response of 1 is counted as correct. Responses are stored as the
                    // pre-shuffle index plus 1, so 1 is the first answer before shuffling.
                    percData.NumCorrect += (short) (response == 1 ? 1 : 0);
                    percData.NumPossible += 1;
                    percData.Responses.Add(new ActivityQuestionInfo(1, question, response));
                }
            }

            // The result has a single entry keyed by the dataset's skill name.
            return new Dictionary<string, ActivityPercentageData>()
            {
                { _allData.SkillName, percData }
            };
        }

        #endregion

        /// <summary>
        /// Detaches the answer and ready handlers so no further presses store responses or change
        /// state, then enables input with a 15000 ms timeout before base.LetsGo.
        /// </summary>
        public override void LetsGo()
        {
            // disable all question actions
            if (_currentQuestion != null)
            {
                _currentQuestion.AnswerSelected -= OnAnswerSelected;
            }
            if (_readyButton != null)
            {
                _readyButton.Pressed -= OnReadyButton;
            }

            EnableUserInput(15000);
            base.LetsGo();
        }

        /// <summary>
        /// Every EnableUserInput call in the states goes through here, so the ready button becomes
        /// visible whenever input is enabled.
        /// </summary>
        public override void EnableUserInput(int timeOutIntervalMs = 15000, bool showNavBarMinimized = false)
        {
            if (_readyButton != null)
            {
                _readyButton.Visible = true;
            }
            
            base.EnableUserInput(timeOutIntervalMs, showNavBarMinimized);
        }

        /// <summary>
        /// Hides the ready button whenever input is disabled; each state's step 0 calls this.
        /// </summary>
        public override void DisableUserInput(bool hideNavBar = true)
        {
            if (_readyButton != null)
            {
                _readyButton.Visible = false;
            }
            
            base.DisableUserInput(hideNavBar);
        }
    }
}
