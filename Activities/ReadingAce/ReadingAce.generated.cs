using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix.Extensions;
using Imagine.Interface.Attributes;

namespace Imagine.Activities.ReadingAce
{
    /// <summary>
    /// Activity name: Reading Ace
    /// 
    /// Description:
    /// All questions of a round appear at once. In a round, the child reads a series of multi-paragraph passages then completes
    /// a set of questions associated with each passage. Visual and auditory cues are provided to support the task. Scaffolding,
    /// most notably re-reading, is provided throughout the round.
    /// </summary>
    [ActivityVisibility(Interface.Enum.ReleaseLevel.Beta, Interface.Enum.ReleaseVisibility.General)]
    public class ReadingAce : Activity
    {
        #region MEMBER VARIABLES
        ////////////////SPRITES////////////////
        global::Imagine.Interface.Sprites.IRectangleSprite _popUp;
        global::Imagine.Interface.Sprites.IRectangleSprite _popUpBlocker;

        global::Imagine.Interface.Sprites.IText _paragraphText;
        global::Imagine.Interface.Sprites.IText _popUpText;

        global::Imagine.Interface.Sprites.IGraphic _scrollOverlay;

        global::Imagine.Interface.Sprites.IButtonSprite _readyButton;
        global::Imagine.Interface.Sprites.IButtonSprite _popUpButton;

        global::Imagine.Interface.Components.IVerticalScrollPane _paragraphScrollPane;
        global::Imagine.Interface.Components.IVerticalScrollPane _questionsScrollPane;

        ////////////////AUDIO//////////////////
        // Instructions
        global::Imagine.Interface.Sprites.IAudio _start1Audio; // When starting
        global::Imagine.Interface.Sprites.IAudio _start2Audio; // When starting
        global::Imagine.Interface.Sprites.IAudio _start3Audio; // When starting
        global::Imagine.Interface.Sprites.IAudio _timeoutAudio;
        global::Imagine.Interface.Sprites.IAudio _timeoutSingularAudio;
        global::Imagine.Interface.Sprites.IAudio _explainHintAudio;
        global::Imagine.Interface.Sprites.IAudio _followDirections1Audio; // When not all questions are answered
        global::Imagine.Interface.Sprites.IAudio _followDirections2Audio;
        global::Imagine.Interface.Sprites.IAudio _followDirections3Audio;

        global::Imagine.Interface.Sprites.IAudio _greatJobAudio;
        global::Imagine.Interface.Sprites.IAudio _goodJobAudio;
        global::Imagine.Interface.Sprites.IAudio _thatsRightAudio;

        global::Imagine.Interface.Sprites.IAudio _notQuiteCorrectAudio;

        global::Imagine.Interface.Sprites.IAudio _notQuiteCorrectStillAudio;
        global::Imagine.Interface.Sprites.IAudio _chooseTheseAudio; // There were more than one
        global::Imagine.Interface.Sprites.IAudio _chooseThisAudio; // There was one
        global::Imagine.Interface.Sprites.IAudio _theseAreCorrectAudio;
        global::Imagine.Interface.Sprites.IAudio _chooseTheseThisAudio;
        global::Imagine.Interface.Sprites.IAudio _explainMarksAudio; // When re-reading for the first time, you reached an incorrect answer
        global::Imagine.Interface.Sprites.IAudio _explainScrollAudio; // When the questions pane can be scrolled
        global::Imagine.Interface.Sprites.IAudio _explainChooseAllCorrectAudio; // When the user missed at least one correct answer but chose all the ones that they did choose correctly
        global::Imagine.Interface.Sprites.IAudio _rereadAndTryAgainAudio;
        global::Imagine.Interface.Sprites.IAudio _orderAudio; // Where there were ordering questions present

        global::Imagine.Interface.Sprites.IAudio _clickMoveOnTryAgainAudio;
        global::Imagine.Interface.Sprites.IAudio _clickLetsGoAudio;

        // Sfx
        global::Imagine.Interface.Sprites.IAudio _clickSfx;
        global::Imagine.Interface.Sprites.IAudio _correctSfx;
        global::Imagine.Interface.Sprites.IAudio _incorrectSfx;

        ////////////////ANIMATIONS/////////////
        global::Imagine.Interface.Sprites.IAnimation _bannerAnim;

        ////////////////VIDEOS/////////////////
        global::Imagine.Interface.Sprites.IVideo _splashVideo;
        global::Imagine.Interface.Sprites.IVideo _introVideo;

        ///////////////////////////////////////
        /////////OTHER MEMBER VARIABLES////////
        ///////////////////////////////////////
        // Constant metadata
        const int DEFAULT_X_OFFSET = 5;
        const int DEFAULT_PADDING_HEIGHT = 40;
        const int MAX_ATTEMPTS = 2;
        const int MAX_RIGHT_NUMBER_ATTEMPTS = 1;
        const int DEFAULT_TIMEOUT = 25;
        const int LONG_TIMEOUT = 240;
        static readonly QuaviTix.Color PANE_COLOR = new QuaviTix.Color(211, 233, 240);

        // State names
        protected const int SPLASH_STATE = 1;
        protected const int INTRO_STATE = SPLASH_STATE + 1;
        protected const int QUESTION_STATE = INTRO_STATE + 1;
        protected const int CORRECT_STATE = QUESTION_STATE + 1;
        protected const int INCORRECT_STATE = CORRECT_STATE + 1;
        protected const int TOO_MANY_INCORRECT_STATE = INCORRECT_STATE + 1;
        protected const int OUTRO_STATE = TOO_MANY_INCORRECT_STATE + 1;

        // Dataset metadata
        readonly QuaviTix.DynamicDataPOCOs.ReadingAceDataCollection _allData;
        readonly List<QuestionManagers.ReadingAceQuestion> _questions = new List<QuestionManagers.ReadingAceQuestion>();
        readonly Dictionary<string, short[]> _scoring = new Dictionary<string, short[]>();
        int _currentGroupNumber = 0;
        int _attempts = 0;
        int _getRightNumberAttempts = 0;

        // Scaffolding Metadata
        bool _haveExplainedHints = false;
        bool _haveExplainedMark = false;
        bool _haveExplainedScrolling = false;
        bool _haveExplainedNotEnoughCorrects = false;

        // Factories
        readonly global::Imagine.Interface.Factory.IVerticalScrollPaneFactory _scrollFactory;
        readonly global::Imagine.Interface.Factory.IMultipleCorrectFactory _multipleCorrectFactory;
        readonly global::Imagine.Interface.Factory.ISelectableTextFactory _selectableTextFactory;
        readonly global::Imagine.Interface.Factory.IDragToOrderFactory _dragToOrderFactory;
        readonly global::Imagine.Interface.Factory.ISelectableTableFactory _tableFactory;
        #endregion

        #region TEST ACCESSORS
        protected global::Imagine.Interface.Sprites.IButtonSprite test_readyButton { get { return _readyButton; } }
        protected global::Imagine.Interface.Sprites.IButtonSprite test_popUpButton { get { return _popUpButton; } }
        protected global::Imagine.Interface.Components.IVerticalScrollPane test_questionsScrollPane { get { return _questionsScrollPane; } }
        protected List<QuestionManagers.ReadingAceQuestion> test_questions { get { return _questions; } }
        protected int test_currentGroupNumber { get { return _currentGroupNumber; } }
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dependencies">ActivityDependencies for the activity</param>
        /// <param name="f1">IVerticalScrollPaneFactory for this activity.</param>
        /// <param name="f2">IMultipleCorrectFactory for this activity.</param>
        /// <param name="f3">ISelectableTextFactory for this activity.</param>
        /// <param name="f4">IDragToOrderFactory for this activity.</param>
        /// <param name="f5">ISelectableTableFactory for this activity.</param>
        public ReadingAce(ActivityDependencies dependencies,
            global::Imagine.Interface.Factory.IVerticalScrollPaneFactory f1,
            global::Imagine.Interface.Factory.IMultipleCorrectFactory f2,
            global::Imagine.Interface.Factory.ISelectableTextFactory f3,
            global::Imagine.Interface.Factory.IDragToOrderFactory f4,
            global::Imagine.Interface.Factory.ISelectableTableFactory f5)
            : base(dependencies)
        {
            ReadingAceDataProvider dataProvider = new ReadingAceDataProvider(dependencies.DynamicDataProvider, LoggingManager);
            _allData = dataProvider.GetDatasetData(DataSet);

            _scrollFactory = f1;
            _multipleCorrectFactory = f2;
            _selectableTextFactory = f3;
            _dragToOrderFactory = f4;
            _tableFactory = f5;
        }
        #endregion

        #region STATES
        /// <summary>
        /// Splash State
        /// 
        /// Play a splash video, which can be skipped
        /// </summary>
        [State(SPLASH_STATE)]
        public void SplashState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _splashVideo = _splashVideo ?? InitializeVideo("splash");

                    break;
                case 1:
                    _splashVideo.Location = new QuaviTix.Point(0, 0);

                    StateManager.WaitFor(_splashVideo.Play());
                    _clickSfx = InitializeAudio("clickSFX", Interface.Enum.AudioType.Sfx, Interface.Enum.AudioRequirement.Required, throwIfNull: true);
                    _correctSfx = InitializeAudio("correctSFX", Interface.Enum.AudioType.Sfx, Interface.Enum.AudioRequirement.Required, throwIfNull: true);
                    _incorrectSfx = InitializeAudio("incorrectSFX", Interface.Enum.AudioType.Sfx, Interface.Enum.AudioRequirement.Required, throwIfNull: true);

                    break;
                case 2:
                    StateManager.GoToState(INTRO_STATE);

                    break;
                default:
                    StateManager.RepeatInteraction();

                    break;
            }
        }

        /// <summary>
        /// Intro State
        /// 
        /// Play an intro video, which cannot be skipped
        /// </summary>
        [State(INTRO_STATE)]
        public void IntroState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    // The splash video is released here because it is no longer needed once the
                    // intro begins.
                    _splashVideo.SafeDispose();
                    _splashVideo = null;

                    _introVideo = _introVideo ?? InitializeVideo("intro");

                    break;
                case 1:
                    _introVideo.Location = new QuaviTix.Point(0, 0);

                    StateManager.WaitFor(_introVideo.Play());

                    break;
                case 2:
                    StateManager.GoToState(QUESTION_STATE);

                    break;
                default:
                    StateManager.RepeatInteraction();

                    break;
            }
        }

        /// <summary>
        /// Question State
        /// 
        /// This State performs the main gameplay. The child reads a paragraph and then selects the correct answer(s) after 
        /// that paragraph. If the ready button is pressed before every question is answered, a pop up asks the child to
        /// answer all questions first.
        /// </summary>
        [State(QUESTION_STATE)]
        public void QuestionState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();

                    // Destroy old questions
                    _questions.ForEach(x => x.SafeDispose());
                    _questions.Clear();

                    // Reset state variables
                    _attempts = 0;
                    _getRightNumberAttempts = 0;

                    // Create scrolling panes
                    _paragraphScrollPane = GetNewScrollPane(
                        350, 450,
                        _paragraphScrollPane
                    );

                    _questionsScrollPane = GetNewScrollPane(
                        350, 450,
                        _questionsScrollPane
                    );

                    _scrollOverlay = _scrollOverlay ?? InitializeGraphic("scroll_overlay");

                    // Create question elements
                    _paragraphText = InitializeText(_allData.MainText);
                    _paragraphText.PassthroughEvents = true;
                    _paragraphText.FontFamily = QuaviTix.FontFamily.OpenDyslexic;
                    _paragraphText.FontSize = 20;

                    AddItemToPane(
                        _paragraphScrollPane,
                        _paragraphText,
                        DEFAULT_X_OFFSET,
                        DEFAULT_PADDING_HEIGHT
                    );

                    _questions.AddRange(CreateAllQuestions(_allData, _currentGroupNumber));
                    foreach (var q in _questions)
                    {
                        AddItemToPane(
                            _questionsScrollPane,
                            q.ContainerSprite,
                            DEFAULT_X_OFFSET,
                            DEFAULT_PADDING_HEIGHT
                        );
                    }

                    // Wait on the children to download
                    StateManager.WaitFor(_questions.SelectMany(q => q.Download()).ToArray());

                    // Create buttons
                    _readyButton = _readyButton ?? InitializeButtonSprite("ready", null, "ready_highlight");

                    _readyButton.Enable();
                    // The remove-then-add pattern keeps a single handler on the reused button
                    // across groups.
                    _readyButton.Pressed -= OnReadyPressed;
                    _readyButton.Pressed += OnReadyPressed;

                    // Initialize slightly expensive structures
                    InitializePopUp();

                    // Initialize audio
                    _start1Audio = _start1Audio ?? InitializeAudio("start1", throwIfNull: true);
                    _start2Audio = _start2Audio ?? InitializeAudio("start2", throwIfNull: true);
                    _start3Audio = _start3Audio ?? InitializeAudio("start3", throwIfNull: true);

                    _timeoutAudio = _timeoutAudio ?? InitializeAudio("timeout", throwIfNull: true);
                    _timeoutSingularAudio = _timeoutSingularAudio ?? InitializeAudio("timeoutSingular", throwIfNull: true);

                    _explainHintAudio = _explainHintAudio ?? InitializeAudio("explainHint", throwIfNull: true);

                    _followDirections1Audio = _followDirections1Audio ?? InitializeAudio("followDirections1", throwIfNull: true);
                    _followDirections2Audio = _followDirections2Audio ?? InitializeAudio("followDirections2", throwIfNull: true);
                    _followDirections3Audio = _followDirections3Audio ?? InitializeAudio("followDirections3", throwIfNull: true);

                    break;
                case 1:
                    _introVideo.Visible = false;

                    // Set locations
                    _paragraphScrollPane.Location = new QuaviTix.Point(30, 51);
                    _questionsScrollPane.Location = new QuaviTix.Point(419, 51);

                    _questions.ForEach(q => q.Layout());

                    // Utilities
                    _scrollOverlay.Location = new QuaviTix.Point(0, 0);

                    _readyButton.Location = new QuaviTix.Point(375, 525);
                    _readyButton.Resize(50, 50);

                    HideButtons();

                    break;
                case 2:
                    _readyButton.Visible = true;
                    EnableUserInput(15 * 1000);

                    // The full spoken introduction plays only on the first group. Later groups get
                    // only the timeout reminder.
                    if (_currentGroupNumber == 0)
                    {
                        WaitForAudio(_start1Audio, _start2Audio, _start3Audio);

                        AudioManager.SetLastInstruction(_questions.Count > 1 ? _timeoutAudio : _timeoutSingularAudio);
                    }
                    else
                    {
                        WaitForInstruction(_questions.Count > 1 ? _timeoutAudio : _timeoutSingularAudio);
                    }

                    break;
                case 3:
                    // The hint explanation plays once per activity, and only if some question
                    // shows a hint.
                    if (!_haveExplainedHints && _questions.Any(q => q.IsHintActive))
                    {
                        WaitForAudio(_explainHintAudio);

                        _haveExplainedHints = true;
                    }

                    break;
                default:
                    StateManager.RepeatInteraction();

                    break;
            }
        }

        /// <summary>
        /// Correct State
        /// 
        /// Hide the ready button and move into the next question. When one page of questions is down, move on to the end,
        /// otherwise, return to the question state to show the next page of questions. 
        /// </summary>
        [State(CORRECT_STATE)]
        public void CorrectState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();

                    // Audio
                    _greatJobAudio = _greatJobAudio ?? InitializeAudio("greatJob", throwIfNull: true);
                    _goodJobAudio = _goodJobAudio ?? InitializeAudio("goodJob", throwIfNull: true);
                    _thatsRightAudio = _thatsRightAudio ?? InitializeAudio("thatsRight", throwIfNull: true);

                    //Animations
                    _bannerAnim = _bannerAnim ?? InitializeAnimation("plane_banner");

                    break;
                case 1:
                    // The praise depends on the number of submissions: the banner and "great job"
                    // for the first, "good job" for the second, and "that's right" otherwise.
                    switch (_attempts)
                    {
                        case 1:
                            _bannerAnim.Location = new QuaviTix.Point(0, 0);
                            _bannerAnim.SpeedRatio = 3;
                            StateManager.WaitFor(_bannerAnim.Play());

                            WaitForAudio(_greatJobAudio);
                            break;
                        case 2:
                            WaitForAudio(_goodJobAudio);
                            break;
                        default:
                            WaitForAudio(_thatsRightAudio);
                            break;
                    }

                    AudioManager.PlaySfx(_correctSfx);

                    _questions.ForEach(q => q.ShowCorrectAnswers());

                    // Once past MAX_ATTEMPTS, the answers were forced by the too-many-incorrect
                    // state, so the finished marks are hidden.
                    if (_attempts > MAX_ATTEMPTS)
                    {
                        _questions.ForEach(q => q.FinishedMark.Visible = false);
                    }

                    break; 
                case 2:
                    _currentGroupNumber++;
                    // The group number is advanced before the check, so it moves to the outro
                    // after the last group.
                    StateManager.GoToState(_currentGroupNumber < _allData.Questions.Count ? QUESTION_STATE : OUTRO_STATE);

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Incorrect State
        /// 
        /// Show the move on button that transitions into the next state that allows the child to
        /// complete incomplete questions with the aid of rereading the question and visual scaffolding
        /// </summary>
        [State(INCORRECT_STATE)]
        public void IncorrectState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _notQuiteCorrectAudio = _notQuiteCorrectAudio ?? InitializeAudio("notQuiteCorrect", throwIfNull: true);
                    _explainMarksAudio = _explainMarksAudio ?? InitializeAudio("explainMarks", throwIfNull: true);
                    _explainScrollAudio = _explainScrollAudio ?? InitializeAudio("explainScroll", throwIfNull: true);
                    _explainChooseAllCorrectAudio = _explainChooseAllCorrectAudio ?? InitializeAudio("explainChooseAllCorrect", throwIfNull: true);
                    _rereadAndTryAgainAudio = _rereadAndTryAgainAudio ?? InitializeAudio("rereadAndTryAgain", throwIfNull: true);

                    _clickMoveOnTryAgainAudio = _clickMoveOnTryAgainAudio ?? InitializeAudio("clickMoveOnTryAgain", throwIfNull: true);

                    break;
                case 1:
                    WaitForAudio(_notQuiteCorrectAudio);

                    AudioManager.PlaySfx(_incorrectSfx);

                    _questions.ForEach(q => q.GradeAndReport());
                    _questions.ForEach(q => q.Disable());

                    break;
                case 2:
                    EnableUserInput(15 * 1000);

                    break;
                case 3:
                    List<Interface.Sprites.IAudio> explanations = new List<Interface.Sprites.IAudio>();

                    if (!_haveExplainedMark)
                    {
                        explanations.Add(_explainMarksAudio);

                        _haveExplainedMark = true;
                    }

                    // Scrolling is explained only when the questions pane can actually scroll.
                    // Each explanation plays at most once per activity.
                    if (!_haveExplainedScrolling && _questionsScrollPane.IsScrollbarVisible)
                    {
                        explanations.Add(_explainScrollAudio);

                        _haveExplainedScrolling = true;
                    }

                    if (!_haveExplainedNotEnoughCorrects && _questions.Any(x => x.HasOnlyButNotEnoughCorrect()))
                    {
                        explanations.Add(_explainChooseAllCorrectAudio);

                        _haveExplainedNotEnoughCorrects = true;
                    }

                    WaitForAudio(explanations.ToArray());

                    break;
                case 4:
                    WaitForInstruction(_clickMoveOnTryAgainAudio);

                    ShowMoveOn();

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Too Many Incorrects State
        /// 
        /// Scaffold the students to the correct answer in this state by allowing them a guaranteed path
        /// to the correct answer
        /// </summary>
        [State(TOO_MANY_INCORRECT_STATE)]
        public void TooManyIncorrectState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();

                    _notQuiteCorrectStillAudio = _notQuiteCorrectStillAudio ?? InitializeAudio("notQuiteCorrectStill", throwIfNull: true);
                    // The wording depends on how many correct answers remain unselected across all
                    // questions: more than one, exactly one, or none.
                    if (_questions.SelectMany(q => q.CorrectAnswers.Where(a => !q.ResponseAnswers.Contains(a))).Count() > 1)
                    {
                        _chooseTheseAudio = _chooseTheseAudio ?? InitializeAudio("chooseThese", throwIfNull: true);
                        _chooseTheseThisAudio = _chooseTheseAudio;
                    }
                    else if (_questions.SelectMany(q => q.CorrectAnswers.Where(a => !q.ResponseAnswers.Contains(a))).Count() == 1)
                    {
                        _chooseThisAudio = _chooseThisAudio ?? InitializeAudio("chooseThis", throwIfNull: true);
                        _chooseTheseThisAudio = _chooseThisAudio;
                    }
                    else
                    {
                        _theseAreCorrectAudio = _theseAreCorrectAudio ?? InitializeAudio("theseAreCorrect", throwIfNull: true);
                        _chooseTheseThisAudio = _theseAreCorrectAudio;
                    }

                    _orderAudio = _orderAudio ?? InitializeAudio("order", throwIfNull: true);

                    break;
                case 1:
                    WaitForAudio(_notQuiteCorrectStillAudio);

                    AudioManager.PlaySfx(_incorrectSfx);

                    _questions.ForEach(q => q.GradeAndReport());
                    _questions.ForEach(q => q.Disable());

                    break;
                case 2:
                    // Ordering questions take precedence over the other wordings whenever any
                    // question on the page is an ordering question.
                    WaitForInstruction(_questions.Any(q => q.GetQuestionType() == QuestionManagers.ReadingAceQuestionType.Ordering) ? _orderAudio : _chooseTheseThisAudio);

                    _questions.ForEach(q => q.ForceCorrectAnswers());

                    break;
                case 3:
                    _readyButton.Visible = true;
                    _questions.ForEach(q => q.Enable());

                    EnableUserInput(15 * 1000);

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Outro State
        /// 
        /// Finish off the round once all questions have been answered and report scoring values
        /// to the Data Collection Module
        /// </summary>
        [State(OUTRO_STATE)]
        public void OutroState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();

                    _clickLetsGoAudio = _clickLetsGoAudio ?? InitializeAudio("clickLetsGo", throwIfNull: true);

                    SetPercentageScoresData(_scoring);

                    break;
                case 1:
                    NavBar.EnableButton(Interface.Enum.NavBarButton.LetsGo, false);
                    NavBar.LegacyShow();

                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickLetsGoAudio, false));

                    break;
                case 2:
                    EnableUserInput(15 * 1000);

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region INPUT HANDLERS
        /// <summary>
        /// Ready Pressed Handler
        /// 
        /// Check the current state of the questions for validity and move through the system appropriately
        /// </summary>
        /// <param name="sender">The Ready Button</param>
        /// <param name="e">Pressed Args</param>
        private void OnReadyPressed(object sender, Interface.Manager.PressEventArgs e)
        {
            AudioManager.PlaySfx(_clickSfx);

            switch (StateManager.State)
            {
                case QUESTION_STATE:
                case INCORRECT_STATE:
                case TOO_MANY_INCORRECT_STATE:
                    // All questions not answered
                    if (_questions.Any(x => !x.IsAnswered()))
                    {
                        _popUp.Visible = true;
                    }
                    // Correct number of answers but not each one properly selected
                    else if (_getRightNumberAttempts < MAX_RIGHT_NUMBER_ATTEMPTS && ShouldTriggerCountScaffolding())
                    {
                        _getRightNumberAttempts++;

                        AudioManager.Play(_questions.Count == 1 ? _followDirections1Audio : _followDirections2Audio);
                    }
                    // Multiple correct 
                    else if (_questions.Any(x => x.HasAllAnswersSelected()))
                    {
                        AudioManager.Play(_followDirections3Audio);

                        _questions.Where(x => x.HasAllAnswersSelected()).ToList().ForEach(x => x.ResetSelections());
                    }
                    // Attempting to continue
                    else
                    {
                        // The attempts counter counts full submissions only. Presses rejected by
                        // the earlier checks do not consume an attempt.
                        _attempts++;
                        
                        // The skill score is recorded only on the first submission of a group.
                        // Each skill accumulates {correct, total}; for example, two first-try
                        // questions of one skill with one right give {1, 2}.
                        if (_attempts == 1)
                        {
                            for(int i = 0; i < _questions.Count(); i++)
                            {
                                short gotCorrect = (short)(_questions[i].IsResponseCorrect() ? 1 : 0);
                                // The questions are indexed in step with the data for the current
                                // group, because CreateAllQuestions builds them in data order.
                                string skillName = _allData.Questions[_currentGroupNumber][i].SkillName;

                                if(!_scoring.ContainsKey(skillName))
                                {
                                    _scoring.Add(skillName, new short[] { 0, 0 });
                                }

                                _scoring[skillName][0] += gotCorrect;
                                _scoring[skillName][1]++;
                            }
                        }

                        // A token is given for each newly correct, unfinished question. It is blue
                        // on the first attempt, orange on the second and clear after that.
                        foreach(var q in _questions.Where(q => q.IsResponseCorrect() && !q.Finished))
                        {
                            RewardManager.AddBoosterBit(
                                _attempts == 1 ? Interface.Enum.BoosterBitColor.Blue
                                : _attempts > 2 ? Interface.Enum.BoosterBitColor.Clear
                                : Interface.Enum.BoosterBitColor.Orange);
                        }
                        
                        // With a MAX_ATTEMPTS of 2, a first miss goes to the incorrect state and
                        // any later miss goes to the too-many-incorrect state.
                        int nextState = _questions.All(x => x.IsResponseCorrect()) ? CORRECT_STATE : _attempts < MAX_ATTEMPTS ? INCORRECT_STATE : TOO_MANY_INCORRECT_STATE;

                        StateManager.GoToState(nextState);
                    }

                    break;
                default:
                    LoggingManager.Error("Ready button pressed from invalid state");

                    break;
            }
        }

        /// <summary>
        /// Pop Up Pressed Handler
        /// 
        /// Hide the pop up of trying to press the ready button but not all questions have been addressed
        /// </summary>
        /// <param name="sender">The pop up button</param>
        /// <param name="e">Pressed Args</param>
        private void OnPopUpPressed(object sender, Interface.Manager.PressEventArgs e)
        {
            AudioManager.PlaySfx(_clickSfx);

            _popUp.Visible = false;
        }
        #endregion

        #region UTILITIES
        /// <summary>
        /// Get A New Scroll Pane
        /// 
        /// Construct a new scroll pane by initializing graphics for the pane, as well as disposing of the old
        /// scroll pane (if needed)
        /// </summary>
        /// The width and height of the scroll pane
        /// <param name="width">Width of pane</param>
        /// <param name="height">Height of pane</param>
        /// <param name="oldPane">The pane to destroy</param>
        /// <returns>A new Vertical Scroll Pane</returns>
        private global::Imagine.Interface.Components.IVerticalScrollPane GetNewScrollPane(int width, int height, IDisposable oldPane = null)
        {
            // The old pane is disposed before its replacement is created, so one pane of each kind
            // exists at a time.
            oldPane.SafeDispose();
            var scrollPane = _scrollFactory
                .Create(width, height,
                InitializeGraphic("scroll_up"),
                InitializeGraphic("scroll_down"),
                InitializeGraphic("scroll_slider"),
                InitializeGraphic("scroll_backplate"),
                false);

            scrollPane.PaneBackgroundColor = PANE_COLOR;
            scrollPane.UpButton.Enable();
            scrollPane.DownButton.Enable();
            scrollPane.SliderButton.Enable();
            scrollPane.ScrollIncrement = 50;
            // The negative z-index keeps the panes under the scroll overlay and the buttons.
            scrollPane.ZIndex = -1;
            return scrollPane;
        }

        /// <summary>
        /// Add Item To Pane
        /// 
        /// Add an item to a scroll pane and set the size of the backplate using spacer elements
        /// </summary>
        /// <param name="pane">The scrolling pane</param>
        /// <param name="item">The item to add</param>
        /// <param name="xOffset">How much to set the item in from the left side</param>
        /// <param name="paddingHeight">The height of the spacer element</param>
        private void AddItemToPane(
            global::Imagine.Interface.Components.IVerticalScrollPane pane, 
            global::Imagine.Interface.Sprites.IVisibleComponent item, 
            int xOffset = DEFAULT_X_OFFSET, 
            int paddingHeight = DEFAULT_PADDING_HEIGHT)
        {
            // Question first
            pane.AddItem(item, new QuaviTix.Point(xOffset, 0));
            // Spacer element
            pane.AddItem(InitializeRectangleSprite(new QuaviTix.Rect(0, 0, 0, paddingHeight)), 0, 0);
        }

        /// <summary>
        /// Initialize Pop Up
        /// 
        /// Set up the debounced pop up instructing the child to make sure they have completed all questions before
        /// pressing the ready button.
        /// </summary>
        /// <param name="show">Whether or not to show the pop up</param>
        private void InitializePopUp(bool show = false)
        {
            _popUp = _popUp ?? InitializeRectangleSprite(new QuaviTix.Rect(100, 100, 600, 400));
            _popUp.SetColor(QuaviTix.Colors.White);
            _popUp.ZIndex = 200;

            _popUpText = _popUpText ?? InitializeText("You must answer all questions on the page before moving on. You may have to scroll down to see all questions.", _popUp);
            _popUpText.Width = 400;
            _popUpText.Center();
            _popUpText.Location = new QuaviTix.Point(_popUp.Width / 2, _popUp.Height / 2) - new QuaviTix.Point(_popUpText.Width / 2, _popUpText.Height / 2);

            _popUpButton = _popUpButton ?? InitializeButtonSprite("ready", null, "ready_highlight", _popUp);
            _popUpButton.Enable();
            // The handler is removed before it is added so that repeated initialisation never
            // attaches it twice.
            _popUpButton.Pressed -= OnPopUpPressed;
            _popUpButton.Pressed += OnPopUpPressed;
            _popUpButton.Location = new QuaviTix.Point(
                _popUp.Width / 2 - _popUpButton.Width / 2,
                _popUp.Height / 2 + _popUpText.Height / 2);

            // The blocker is a child of the pop-up, offset by the pop-up's position, so it covers
            // the whole 800 by 600 area. Because it does not pass events through, input outside
            // the pop-up is swallowed.
            _popUpBlocker = _popUpBlocker ?? InitializeRectangleSprite(
                new QuaviTix.Rect(
                    -_popUp.X,
                    -_popUp.Y,
                    800,
                    600),
                _popUp);
            _popUpBlocker.SetColor(QuaviTix.Colors.White);
            _popUpBlocker.Opacity = 0.5;
            _popUpBlocker.Enable();
            _popUpBlocker.PassthroughEvents = false;
            _popUpBlocker.ZIndex = -1;

            _popUp.Visible = show;
        }

        /// <summary>
        /// Hide Buttons
        /// 
        /// Debouncing function used to hide the ready and move on buttons
        /// </summary>
        private void HideButtons()
        {
            if (_readyButton != null)
            {
                _readyButton.Visible = false;
            }

            HideMoveOn();
        }

        /// <summary>
        /// Show Move On
        /// 
        /// Show the move on button and visibly unsubdue it. This is for cases when the ready button is showing
        /// while the child is doing scaffolding but the nav bar buttons should not be availible to interract
        /// with
        /// </summary>
        private void ShowMoveOn()
        {
            NavBar.EnableButton(Interface.Enum.NavBarButton.MoveOn, false);
            NavBar.LegacyShow();
        }

        /// <summary>
        /// Hide Move On
        /// 
        /// Debounce and hide the move on button
        /// </summary>
        private void HideMoveOn()
        {
            NavBar.DisableButton(Interface.Enum.NavBarButton.MoveOn);
        }

        /// <summary>
        /// Should Trigger Count Scaffolding
        /// 
        /// Iterate through each Question's data to see if it requires Count Scaffolding, that is if the amount of
        /// correct answers it has does not match number of selected answers
        /// </summary>
        /// <returns>True if the count of correct answers in the question's data does not equal number of selected answers after pressing ready</returns>
        private bool ShouldTriggerCountScaffolding()
        {
            // This loop relies on the data rows and the built questions for the group lining up
            // index by index.
            for(int i = 0; i < _allData.Questions[_currentGroupNumber].Count; i++)
            {
                if(_allData.Questions[_currentGroupNumber][i].UseCountScaffolding
                    && _questions[i].ResponseAnswers.Count != _questions[i].CorrectAnswers.Count)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region DATASET PARSING

        /// <summary>
        /// Create Questions
        /// 
        /// For the Given Data Collection, all child questions to the paragraph it represents,
        /// as well as the question type the given question is.
        /// </summary>
        /// <param name="allData">The data parsed from DynamicData</param>
        /// <param name="groupNumber">The numer of paragraph to create questions from</param>
        /// <returns></returns>
        private IEnumerable<QuestionManagers.ReadingAceQuestion> CreateAllQuestions(QuaviTix.DynamicDataPOCOs.ReadingAceDataCollection allData, int groupNumber)
        {
            if (0 <= groupNumber && groupNumber < allData.Questions.Count)
            {
                // This sequence is deferred, so a question is built each time it is enumerated.
                // QuestionState materialises it with AddRange.
                return allData.Questions[groupNumber].Select(q => CreateQuestion(q));
            }

            throw new ArgumentException(string.Format("Could not find group number [{0}] out of [{1}]", groupNumber, allData.Questions.Count));
        }

        /// <summary>
        /// Create Question
        /// 
        /// Create a question of the correct type by parsing the question type in data.QuestionType and applying
        /// the data to the question and passing in the correct factories as well
        /// </summary>
        /// <param name="data">The data to create a question from</param>
        /// <returns>A Reading Ace Question with data.QuestionType for type and the data from data applied to it</returns>
        private QuestionManagers.ReadingAceQuestion CreateQuestion(QuaviTix.DynamicDataPOCOs.ReadingAceDataCollection.ReadingAceQuestionData data)
        {
            // The question type must match a member name of ReadingAceQuestionType; anything else
            // throws the exception below.
            if(Enum.IsDefined(typeof(QuestionManagers.ReadingAceQuestionType), data.QuestionType))
            {
                switch((QuestionManagers.ReadingAceQuestionType)Enum.Parse(typeof(QuestionManagers.ReadingAceQuestionType), data.QuestionType))
                {
                    case QuestionManagers.ReadingAceQuestionType.MultipleCorrect:
                        return CreateQuestionMultipleCorrect(data);
                    case QuestionManagers.ReadingAceQuestionType.MultipleChoice:
                        return CreateQuestionMultipleChoice(data);
                    case QuestionManagers.ReadingAceQuestionType.SelectableText:
                        return CreateQuestionSelectableText(data);
                    case QuestionManagers.ReadingAceQuestionType.Ordering:
                        return CreateQuestionOrdering(data);
                    case QuestionManagers.ReadingAceQuestionType.Table:
                        return CreateQuestionTable(data);
                    default:
                        throw new ArgumentException(
                            string.Format("Question type [{0}] was deemed valid but could not be used to create a question",
                            data.QuestionType));
                }
            }

            throw new ArgumentException(string.Format("Unable to recognize question type [{0}]", data.QuestionType));
        }

        /// <summary>
        /// Create Question Multiple Correct
        /// 
        /// For a multiple correct question type, split the answer data into two parts: correct and incorrect.
        /// if the correct is empty, then the question contains no correct answers, in which case GetRandomTrueFalse
        /// should be called instead.
        /// </summary>
        /// <param name="data">The data to create the question from</param>
        /// <returns>A RAQ_MultipleCorrect Question created from the given data</returns>
        private QuestionManagers.RAQ_MultipleCorrect CreateQuestionMultipleCorrect(QuaviTix.DynamicDataPOCOs.ReadingAceDataCollection.ReadingAceQuestionData data)
        {
            List<string> answers = new List<string>();
            List<string> correctAnswers = new List<string>();

            // The answer text holds correct answers before "||" and the incorrect ones after it,
            // each list separated by "|". Without a "||" there is no half[1] and the indexer
            // throws. Correct answers appear first in the full answer list.
            string[] half = data.AnswerText.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
            answers.AddRange(half[0].Split('|'));
            answers.AddRange(half[1].Split('|'));
            correctAnswers.AddRange(half[0].Split('|'));

            return new QuestionManagers.RAQ_MultipleCorrect(
                MediaSet, Factory,
                _multipleCorrectFactory,
                data.QuestionText, answers, correctAnswers,
                data.ShowTypeHint ? AudioManager : null);
        }

        /// <summary>
        /// Create Question Multiple Choice
        /// 
        /// For a question of multiple choice type, split the answers into two parts: correct and incorrect
        /// </summary>
        /// <param name="data">The data of the question to create</param>
        /// <returns>A RAQ_MultipleChoice from the given data</returns>
        private QuestionManagers.RAQ_MultipleChoice CreateQuestionMultipleChoice(QuaviTix.DynamicDataPOCOs.ReadingAceDataCollection.ReadingAceQuestionData data)
        {
            List<string> all = new List<string>();

            // Only one correct answer is taken: the whole text before "||" is used, without
            // splitting on "|".
            string[] half = data.AnswerText.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
            all.Add(half[0]);
            all.AddRange(half[1].Split('|'));

            return new QuestionManagers.RAQ_MultipleChoice(
                MediaSet, Factory,
                _multipleCorrectFactory,
                data.QuestionText, all, half[0],
                data.ShowTypeHint ? AudioManager : null);
        }

        /// <summary>
        /// Create Question Selectable Text
        /// 
        /// For a question of the selectable text type, parse the given text and find the indcies of each
        /// match and wrap correct answers in an asterisk. Lastly, remove the appropriate indicies and
        /// tags for final formatting.
        /// </summary>
        /// <param name="data">The data of the question to create from</param>
        /// <returns></returns>
        private QuestionManagers.RAQ_SelectableText CreateQuestionSelectableText(QuaviTix.DynamicDataPOCOs.ReadingAceDataCollection.ReadingAceQuestionData data)
        {
            // Create text
            string questionText = System.Text.RegularExpressions.Regex.Replace(data.AnswerText, @"[\|\*\{\}]+", " ");
            questionText = System.Text.RegularExpressions.Regex.Replace(questionText, @" \.", ".");
            questionText = System.Text.RegularExpressions.Regex.Replace(questionText, @" \!", "!");
            questionText = System.Text.RegularExpressions.Regex.Replace(questionText, @" \?", "?");
            questionText = System.Text.RegularExpressions.Regex.Replace(questionText, @" \""", "\"");
            questionText = questionText.Trim();

            // Create answers and correct answers
            List<QuaviTix.WordOccurrence> answers = new List<QuaviTix.WordOccurrence>();
            List<QuaviTix.WordOccurrence> correctAnswers = new List<QuaviTix.WordOccurrence>();
            var openingBraces = data.AnswerText.GetAllIndicesOf('{');
            var closingBraces = data.AnswerText.GetAllIndicesOf('}');

            //If the braces are uneven, then throw an exception
            if (openingBraces.Count != closingBraces.Count)
            {
                throw new ArgumentException(String.Format("Answer text has unmatched braces: [{0}]", data.AnswerText));
            }

            for (int i = 0; i < openingBraces.Count; i++)
            {
                // Braces are paired by order: the i-th opening brace with the i-th closing brace.
                // The substring excludes both braces, so "{*word}" yields "*word".
                string word = data.AnswerText.Substring(openingBraces[i] + 1, closingBraces[i] - openingBraces[i] - 1);

                // Is the word one that the child needs to click
                if (word.StartsWith("*"))
                {
                    word = word.Substring(1);

                    var indicies = data.AnswerText.GetAllIndicesOf(word);
                    // The brace opens at openingBraces[i] and the asterisk follows it, so the word
                    // itself starts two characters later; the matching occurrence's position among
                    // all occurrences of the word, counted from 1, gives the occurrence number.
                    // For "{*cat} and {cat}" the first brace is at index 0, the word starts at
                    // index 2, that is the first match, so the index is 1.
                    var index = indicies.IndexOf(openingBraces[i] + 2) + 1;

                    answers.Add(new QuaviTix.WordOccurrence(word, index));
                    correctAnswers.Add(new QuaviTix.WordOccurrence(word, index));
                }
                else
                {
                    var indicies = data.AnswerText.GetAllIndicesOf(word);
                    // Unstarred words start one character after their brace, so the occurrence is
                    // looked up at brace index plus one. If that position is not among the
                    // matches, IndexOf yields -1 and the occurrence becomes 0.
                    var index = indicies.IndexOf(openingBraces[i] + 1) + 1;
                    answers.Add(new QuaviTix.WordOccurrence(word, index));
                }
            }

            return new QuestionManagers.RAQ_SelectableText(
                MediaSet, Factory,
                _selectableTextFactory,
                data.QuestionText, questionText, answers, correctAnswers,
                data.ShowTypeHint ? AudioManager : null);
        }

        /// <summary>
        /// Create Question Ordering
        /// 
        /// For a question of the ordering type, pass in all data provided to be permuted by the given factories
        /// </summary>
        /// <param name="data">The data of the question to create from</param>
        /// <returns>A RAQ_Ordering question made from the given data</returns>
        private QuestionManagers.RAQ_Ordering CreateQuestionOrdering(QuaviTix.DynamicDataPOCOs.ReadingAceDataCollection.ReadingAceQuestionData data)
        {
            return new QuestionManagers.RAQ_Ordering(
                    MediaSet, Factory,
                    _dragToOrderFactory,
                    data.QuestionText, data.AnswerText.Split('|'),
                    data.ShowTypeHint ? AudioManager : null);
        }

        /// <summary>
        /// Create Question Table
        /// 
        /// For a question of the table type, pickle the results of the given data and parse the columns, rows, and
        /// selectable entries into their appropriate lists. Lastly, map T -> true and F -> false to produce the
        /// corrects per each cell in the table
        /// </summary>
        /// <param name="data">The data of the question to create from</param>
        /// <returns>A RAQ_Table question made from the given data</returns>
        private QuestionManagers.RAQ_Table CreateQuestionTable(QuaviTix.DynamicDataPOCOs.ReadingAceDataCollection.ReadingAceQuestionData data)
        {
            // The table text has three sections split by "||": column headers, row headers, then
            // one "T"/"F" string per row. Fewer than three sections makes the indexer throw.
            var halves = data.AnswerText.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);

            string[] columns = halves[0].Split('|');
            string[] rows = halves[1].Split('|');
            string[] corrects = halves[2].Split('|');

            // Every character of every row string becomes one cell, read row by row; only 'T'
            // counts as true. For example, "TF|FT" gives true, false, false, true.
            IEnumerable<bool> boolCorrects = corrects.SelectMany(row => row, (row, cell) => cell == 'T');

            return new QuestionManagers.RAQ_Table(
                MediaSet, Factory,
                _tableFactory,
                data.QuestionText, columns, rows, boolCorrects, 75,
                data.ShowTypeHint ? AudioManager : null);
        }
        #endregion

        #region PARENT CLASS OVERRIDES
        /// <summary>
        /// On Lets Go Button
        /// 
        /// CLear all questions from memory and unassign handlers on ready and popup buttons
        /// </summary>
        public override void OnLetsGoButton()
        {
            if (_questions != null)
            {
                _questions.Clear();
            }

            if (_readyButton != null)
            {
                _readyButton.Pressed -= OnReadyPressed;
            }

            if (_popUpButton != null)
            {
                _popUpButton.Pressed -= OnPopUpPressed;
            }

            base.OnLetsGoButton();
        }

        /// <summary>
        /// Disable User Input
        /// 
        /// Hide the buttons if disabling user input
        /// </summary>
        /// <param name="hideNavBar">Whether to hide the nav bar</param>
        public override void DisableUserInput(bool hideNavBar = true)
        {
            // Every input disable also hides the ready button and disables the Next button, so the
            // states re-show them explicitly.
            HideButtons();

            base.DisableUserInput(hideNavBar);
        }

        /// <summary>
        /// OnMoveOnButton
        /// 
        /// Move on button event handler
        /// </summary>
        public override void OnMoveOnButton()
        {
            AudioManager.PlaySfx(_clickSfx);

            switch (StateManager.State)
            {
                case INCORRECT_STATE:
                    // Only unfinished questions are reset for the next try, so answers already
                    // completed are kept.
                    _questions.Where(x => !x.Finished).ToList()
                        .ForEach(x => x.PrepareForNextAttempt());

                    //Re-enable the questions and show the ready button
                    _questions.ForEach(q => q.Enable());
                    _readyButton.Visible = true;

                    AudioManager.Play(_rereadAndTryAgainAudio);

                    // This restores the timeout reminder that QuestionState sets, choosing the
                    // singular wording for a single question.
                    AudioManager.SetLastInstruction(_questions.Count > 1 ? _timeoutAudio : _timeoutSingularAudio);

                    HideMoveOn();
                    NavBar.LegacyShow();

                    break;
                default:
                    LoggingManager.Error("Move On button pressed from invalid state");

                    break;
            }
        }

        /// <summary>
        /// Enable User Input
        /// 
        /// Enabled user input with a greater timeout value if we are currently in the first attempt
        /// </summary>
        public override void EnableUserInput(int timeOutIntervalMs = 15 * 1000, bool showNavBarMinimized = false)
        {
            // The first page of the first group allows LONG_TIMEOUT seconds; everywhere else it is
            // DEFAULT_TIMEOUT seconds. The timeout the caller passes in is ignored.
            bool firstQuestionState = StateManager.State == QUESTION_STATE && _currentGroupNumber == 0;

            base.EnableUserInput((firstQuestionState ? LONG_TIMEOUT : DEFAULT_TIMEOUT) * 1000, showNavBarMinimized);
        }

        /// <summary>
        /// Timed Out
        /// 
        /// Call the pop up event handler if the pop up is showing (as in we hit the ready button but hadnt
        /// answered all questions)
        /// </summary>
        /// <param name="timedOutTimes"></param>
        public override void TimedOut(int timedOutTimes)
        {
            // On timeout the pop-up is always dismissed, even if it is not showing, so the learner
            // is not left behind it.
            OnPopUpPressed(_popUpButton, new Interface.Manager.PressEventArgs());
            base.TimedOut(timedOutTimes);
        }
        #endregion
    }
}
