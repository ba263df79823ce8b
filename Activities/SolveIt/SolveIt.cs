/*
 * Runs a passage-reading activity as a chain of numbered states. It starts with an intro video or
 * a splash screen with a clip, then shows the passage with an optional read-aloud. In the
 * drag-and-drop phase the learner drops the problem sentence into one area and then each solution
 * sentence into another. It ends by submitting scores and playing a conclusion video. Each [State]
 * method switches on Interaction to do one step per value, and its default case calls
 * RepeatInteraction. Shared fields (_isFirstAttempt, _isBeingGivenAnswer, _progressDotsIndex,
 * _solutionsFound) carry each drop's outcome into progress dots, booster bits and score responses,
 * and the timeout and listen handlers are swapped as the phase changes.
 */
using System.Collections.Generic;
using System.Linq;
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
using Imagine.Activities.SolveIt.Utilities;
using System;

namespace Imagine.Activities.SolveIt
{
    [ActivityVisibility(ReleaseLevel.Ga, ReleaseVisibility.ShowFullyInApp)]
    [ProductFeature(Product.Lti)]
    public class SolveIt : Activity
    {
        private const FontFamily DefalutFont = FontFamily.Regular;
        private const FontFamily DefalutBoldFont = FontFamily.Bold;
        /// <summary>
        /// State ids, grouped by hundreds: 100 intro, 200 and 201 for passage setup and read-aloud,
        /// 300 to 303 for the drag-and-drop steps, 400 finish. They are used by the [State]
        /// attributes and by every GoToState call.
        /// </summary>
        protected const int IntroState = 100;
        protected const int SetupThePassageState = 200;
        protected const int ReadThePassageState = 201;
        protected const int ProblemState = 300;
        protected const int SolutionState = 301;
        protected const int WaitForDownloadAfterClick = 302;
        protected const int WaitForAnimationDownload = 303;
        protected const int FinishState = 400;
        /// <summary>
        /// Loaded once in the constructor; every read in this class uses only Passages[0].
        /// </summary>
        private readonly ProblemSolutionData _activityData;

        /// <summary>
        /// Voiceover clips keyed "I1" to "I34", filled by InitActivityMedia in Intro step 0. Any
        /// lookup before that step throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, IAudio> _activityAudio = new Dictionary<string, IAudio>();
        private readonly ISelectableTextFactory _selectableTextFactory;
        private readonly IAudioSyncHighlighterFactory _audioSyncHighlighterFactory;
        private readonly IProgressDotsFactory _progressDotsFactory;
        private IProgressDots _progressDots;


        private IGraphic _background;
        private IAudio _incorrectSfx;
        private IAudio _correctSfx;
        /// <summary>
        /// One question for the problem plus one per solution. This sizes the progress dots and the
        /// score's NumPossible.
        /// </summary>
        private int _numQuestions;
        private IVideo _animation;
        private IGraphic _splashScreen;

        // State 200
        private IGraphic _textGraphic;
        private IButtonSprite _listenButton;
        private IText _passageText;
        private IText _passageTitle;
        private IText _passageCaption;
        private IRectangleSprite _passageContainer;
        private PassageDisplay _passageDisplayer;
        /// <summary>
        /// True until a wrong drop on the current target. A correct solution and entry to
        /// SolutionState reset it. It chooses between the Correct (gold) and CorrectOnSecondAttempt
        /// (silver) outcomes in SetRewards.
        /// </summary>
        private bool _isFirstAttempt = true;
        private IAudio _titleAudio;
        private IAudio _passageAudio;
        private IAudioSyncHighlighter _highlighter;
        private readonly Color HighlightColor = Colors.DarkOrange;

        // State 300, 301
        private List<string> _areaOneAnimationNames;
        private List<string> _areaTwoAnimationNames;
        private TextDragAndDrop _textDragAndDrop;
        /// <summary>
        /// Compared with Solutions.Count after each correct solution drop to decide whether to go
        /// to FinishState.
        /// </summary>
        private int _solutionsFound;
        /// <summary>
        /// Set after a second wrong drop, while the correct answer is being shown. While it is
        /// true, timeouts and listen presses register I29, and a later correct drop gets the
        /// Incorrect dot and a bronze bit.
        /// </summary>
        private bool _isBeingGivenAnswer;
        /// <summary>
        /// Makes the DataSet 1 help sequence in DownloadAfterClick play only on the first sentence
        /// selection.
        /// </summary>
        private bool _hasHeardHelp;
        private IGraphic _textBackground;
        private IGraphic _areaOneBackgournd;
        private IGraphic _areaTwoBackground;
        private IGraphic _arrow;
        /// <summary>
        /// Dot 0 is the problem and each correct drop advances by one. The scored question number
        /// is this index plus one, so it is 1-based.
        /// </summary>
        private int _progressDotsIndex;
        private AudioSequence _incorrectAudioSequence;
        private IAudio _popupOutSfx;
        private IAudio _popupInSfx;
        /// <summary>
        /// These three values are captured by SetRewards just before ScoreQuestion logs them.
        /// </summary>
        private int _questionNumber;
        private int _attemptNumber;
        private int _selectedSentenceIndex;

        // Score Variables
        private readonly Dictionary<string, ActivityPercentageData> _scoreResponses = new Dictionary<string, ActivityPercentageData>();
        #region Score

        /// <summary>
        /// Creates the entry for the passage's skill name on first access, with NumPossible taken
        /// from _numQuestions at that moment. For example, 2 solutions gives _numQuestions 3 and
        /// NumPossible 3. The first access must therefore come after Intro step 0 has set
        /// _numQuestions.
        /// </summary>
        private ActivityPercentageData SkillsScores
        {
            get
            {
                var skillsName = _activityData.Passages[0].Skillname;
                if (!_scoreResponses.ContainsKey(skillsName))
                    _scoreResponses[skillsName] = new ActivityPercentageData
                    {
                        NumCorrect = 0,
                        NumPossible = (short)_numQuestions
                    };
                return _scoreResponses[skillsName];
            }
        }

        /// <summary>
        /// Appends one response record for every call. NumCorrect rises only when both flags are
        /// true, and only the first-attempt branch of SetRewards passes that pair.
        /// </summary>
        private void ScoreQuestion(bool isCorrect, bool isFirstAttempt)
        {
            var questionResponse = new ActivityQuestionInfo()
            {
                Response = Convert.ToInt16(_selectedSentenceIndex),
                AttemptNumber = Convert.ToInt16(_attemptNumber),
                QuestionNumber = Convert.ToInt16(_questionNumber)
            };
            SkillsScores.Responses.Add(questionResponse);
            if (isFirstAttempt)
                if (isCorrect)
                    SkillsScores.NumCorrect += 1;
            LoggingManager.DebugFormat("Score: QuestionNumber:{0} AttemptNumber:{1} SelectedSentence:{2} IsCorrect:{3} IsFirstAttempt:{4}",
            _questionNumber, _attemptNumber, _selectedSentenceIndex, isCorrect, isFirstAttempt);
        }

        /// <summary>
        /// Called once, from Finish step 0, to hand the per-skill results to the base class.
        /// </summary>
        private void ScoreData()
        {
            SetPercentageScoresData(_scoreResponses);
        }
        #endregion Score

        /// <summary>
        /// Reads the dataset's problem/solution data through SolveItDataProvider and keeps the
        /// injected factories for use in later states.
        /// </summary>
        public SolveIt(ActivityDependencies dependencies,
            ISelectableTextFactory selectableTextFactory,
            IAudioSyncHighlighterFactory audioSyncHighlighterFactory,
            IProgressDotsFactory progressDotsFactory)
            : base(dependencies)
        {
            _activityData = new SolveItDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _audioSyncHighlighterFactory = audioSyncHighlighterFactory;
            _selectableTextFactory = selectableTextFactory;
            _progressDotsFactory = progressDotsFactory;
        }

        private void InitActivityMedia()
        {
            // The bounds are inclusive, giving 34 clips named I1 through I34.
            for (var n = 1; n <= 34; n++)
            {
                _activityAudio.Add("I" + n, InitializeAudio("I" + n, AudioType.Voiceover, AudioRequirement.Mandatory, true));
            }

            _correctSfx = InitializeAudio("CorrectSfx", AudioType.SoundEffect, AudioRequirement.Mandatory, true);
            _incorrectSfx = InitializeAudio("IncorrectSfx", AudioType.SoundEffect, AudioRequirement.Mandatory, true);
        }

        /// <summary>
        /// The test_ properties expose private fields read-only to derived classes; they change no
        /// state.
        /// </summary>
        protected ProblemSolutionData test_activityData
        {
            get { return _activityData; }
        }

        protected IGraphic test_textBackground
        {
            get { return _textBackground; }
        }

        protected IGraphic test_areaOneBackground
        {
            get { return _areaOneBackgournd; }
        }

        protected IGraphic test_areaTwoBackground
        {
            get { return _areaTwoBackground; }
        }

        protected int test_solutionsFound
        {
            get { return _solutionsFound; }
        }

        [State(IntroState)]
        public void Intro()
        {
            switch (Interaction)
            {
                case 0:
                    InitActivityMedia();
                    // For example, a passage with 3 solutions gives 4 questions, so 4 progress
                    // dots.
                    _numQuestions = _activityData.Passages[0].Solutions.Count + 1;
                    _progressDots = _progressDotsFactory.Create(_numQuestions, 5);
                    StateManager.WaitFor(_progressDots.Download());
                    // ShouldShowIntro picks the video or the splash screen. Steps 1 and 2 test the
                    // same flag so they play and dispose the object that was actually created,
                    // because the other one stays null.
                    if (_activityData.Passages[0].ShouldShowIntro)
                    {
                        _animation = InitializeVideo("IntroAnim");
                    }
                    else
                    {
                        _splashScreen = InitializeGraphic("SplashScreen");

                    }
                    break;

                case 1:
                    if (_activityData.Passages[0].ShouldShowIntro)
                    {
                        _animation.Location = Point.Origin;
                        StateManager.WaitFor(_animation.Play());
                    }
                    else
                    {
                        _splashScreen.Location = Point.Origin;
                        StateManager.WaitFor(AudioManager.Play(_activityAudio["I1"]));
                    }
                    break;

                case 2:
                    if (_activityData.Passages[0].ShouldShowIntro)
                    {
                        _animation.Dispose();
                    }
                    else
                    {
                        _splashScreen.Dispose();
                    }
                    // The passage setup state is the only exit from the intro.
                    StateManager.GoToState(SetupThePassageState);

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        protected IButtonSprite test_listenButton
        {
            get { return _listenButton; }
        }

        protected bool test_isBeingGivenAnswer
        {
            get { return _isBeingGivenAnswer; }
        }

        [State(SetupThePassageState)]
        public void SetupPassage()
        {
            switch (Interaction)
            {
                case 0:
                    _background = InitializeGraphic("Background");
                    _textBackground = InitializeGraphic("TextBackgroundLarge");
                    _textGraphic = InitializeGraphic("PassageGraphic1");
                    _passageContainer = InitializeRectangleSprite();
                    _listenButton = InitializeButtonSprite("ListenButton", "ListenButtonHi", "ListenButtonDown");
                    // Pressing the button jumps to the read-aloud state. The same button is later
                    // hidden in OnMoveOnButton and handed to TextDragAndDrop, so it still triggers
                    // the read-aloud during the drag-and-drop phase.
                    _listenButton.Pressed += (sender, args) =>
                    {
                        StateManager.GoToState(ReadThePassageState);
                    };
                    _listenButton.Enable();
                    _passageTitle = InitializeText(_activityData.Passages[0].Title);
                    _passageText = InitializeText(_activityData.Passages[0].FullText);
                    _passageCaption = InitializeText(_activityData.Passages[0].ImageCaption);

                    break;

                case 1:
                    // Needs every element created in step 0, so it runs one interaction later.
                    _passageDisplayer = new PassageDisplay(_background, _textBackground, _textGraphic, _listenButton, _passageContainer,
                        _passageTitle, _passageText, _passageCaption);
                    _passageDisplayer.Layout();
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_activityAudio["I33"]));
                    break;
                case 3:
                    // This handler stays attached until OnMoveOnButton removes it.
                    NavBar.ListenButtonPressed += NavBarOnListenButtonPressed;
                    // The MoveOn button is highlighted only while clip I8 plays.
                    _activityAudio["I8"].Started += (sender, args) =>
                    {
                        NavBar.Highlight(NavBarButton.MoveOn);
                    };
                    _activityAudio["I8"].Stopped += (sender, args) =>
                    {
                        NavBar.Unhighlight(NavBarButton.MoveOn);
                    };
                    TimeOutManager.TimedOut += PassageTimeout;
                    EnableUserInput(15000);
                    NavBar.EnableButton(NavBarButton.MoveOn,false);
                    NavBar.LegacyShow(false, false);
                    StateManager.WaitFor(AudioManager.Play(_activityAudio["I8"]));
                    break;
                case 4:
                    _activityAudio["I9"].Started += (sender, args) =>
                    {
                        _listenButton.Highlight();
                    };
                    _activityAudio["I9"].Stopped += (sender, args) =>
                    {
                        _listenButton.Unhighlight();
                    };
                    // The I9 prompt, which highlights the listen button while it plays, is given
                    // only for DataSet 1.
                    if (DataSet == 1)
                    {
                        AudioManager.Play(_activityAudio["I9"]);
                    }
                    // After the first prompt, the timeout is widened from 15 to 45 seconds and
                    // restarted.
                    TimeOutManager.ChangeInterval(45000);
                    TimeOutManager.Restart();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;

            }
        }

        /// <summary>
        /// Registers I10 as the last instruction before OnListenButton runs during the passage
        /// phase.
        /// </summary>
        private void NavBarOnListenButtonPressed(object sender, EventArgs eventArgs)
        {
            AudioManager.SetLastInstruction(_activityAudio["I10"]);
            OnListenButton();
        }

        /// <summary>
        /// Leaves the passage view: it disposes the passage pieces, detaches the passage-phase
        /// handlers and goes to ProblemState. The listen button is only hidden because the
        /// drag-and-drop phase reuses it.
        /// </summary>
        public override void OnMoveOnButton()
        {
            _textBackground.Dispose();
            _passageTitle.Dispose();
            _passageText.Dispose();
            _textGraphic.Dispose();
            _listenButton.Visible = false;
            TimeOutManager.TimedOut -= PassageTimeout;
            NavBar.DisableButton(NavBarButton.MoveOn,true);
            NavBar.StopFlashing(NavBarButton.MoveOn);
            NavBar.ListenButtonPressed -= NavBarOnListenButtonPressed;      
            DisableUserInput();
            StateManager.GoToState(ProblemState);
            base.OnMoveOnButton();
        }

        /// <summary>
        /// The first timeout registers I8 with a MoveOn highlight. Later timeouts register I8 with
        /// MoveOn flashing instead. Both branches then hand the count to TimedOut.
        /// </summary>
        private void PassageTimeout(object sender, TimedOutEventArgs timedOutEventArgs)
        {

            if (timedOutEventArgs.Times <= 1)
            {
                AudioManager.SetLastInstruction(_activityAudio["I8"]);
                _activityAudio["I8"].Started += (send, args) =>
                {
                    NavBar.Highlight(NavBarButton.MoveOn);
                };
                _activityAudio["I8"].Stopped += (send, args) =>
                {
                    NavBar.Unhighlight(NavBarButton.MoveOn);
                };
                TimedOut(timedOutEventArgs.Times);
            }
            else // after two unsuccesful attempts, flash the button
            {
                AudioManager.SetLastInstruction(_activityAudio["I8"]);
                _activityAudio["I8"].Started += (send, args) =>
                {
                    NavBar.StartFlashing(NavBarButton.MoveOn);
                };
                _activityAudio["I8"].Stopped += (send, args) =>
                {
                    NavBar.StopFlashing(NavBarButton.MoveOn);
                };
                TimedOut(timedOutEventArgs.Times);      
            }
        }

        /// <summary>
        /// Works in two modes. Before ProblemState has created _textDragAndDrop, it reads the title
        /// and then the full passage, highlighting _passageText. Afterwards it skips the title and
        /// highlights the drag-and-drop passage.
        /// </summary>
        [State(ReadThePassageState)]
        public void ReadPassage()
        {
            switch (Interaction)
            {
                case 0:
                    DisableUserInput();
                    // The title clip is created only in the first mode, so _titleAudio stays null
                    // in the later mode.
                    if(_textDragAndDrop == null)
                        _titleAudio = InitializeAudio("PassageTitleAudio1", AudioType.Voiceover, AudioRequirement.Mandatory, true);
                    break;

                case 1:
                    if(_textDragAndDrop == null)
                        _highlighter = _audioSyncHighlighterFactory.Create(_titleAudio, _passageTitle);  
                    break;
                case 2:
                    if (_textDragAndDrop == null)
                    {
                        _passageTitle.SetHighlightColor(HighlightColor);
                        StateManager.WaitFor(AudioManager.Play(_titleAudio));
                    }
                    break;

                case 3:
                    // SafeDispose is used because in the drag-and-drop mode no title highlighter
                    // was made in this visit.
                    _highlighter.SafeDispose();
                    break;

                case 4:
                    // The passage clip is initialized again on every visit to this state.
                    _passageAudio = InitializeAudio("PassageAudio1", AudioType.Voiceover, AudioRequirement.Mandatory, true);
                    break;

                case 5:
                    if (_textDragAndDrop == null)
                    {
                        _highlighter = _audioSyncHighlighterFactory.Create(_passageAudio, _passageText);
                        _passageText.SetHighlightColor(HighlightColor);
                    }
                    else
                    {
                        _highlighter = _audioSyncHighlighterFactory.Create(_passageAudio, _textDragAndDrop.Passage);
                    }
                    break;
                case 6:
                    // During drag-and-drop, clicks on the text are turned off while the narration
                    // plays and turned back on when it stops.
                    if (_textDragAndDrop != null)
                    {
                        _passageAudio.Started += (sender, args) =>
                        {
                            _textDragAndDrop.DisableClickOnText();
                        };
                        _passageAudio.Stopped += (sender, args) =>
                        {
                            _textDragAndDrop.EnableClickOnText();
                        };
                    }
                    StateManager.WaitFor(AudioManager.Play(_passageAudio));
                    break;
                case 7:
                    _highlighter.SafeDispose();
                    // Input was disabled in step 0 and is restored only after the narration ends.
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        protected TextDragAndDrop test_textDragAndDrop
        {
            get { return _textDragAndDrop; }
        }

        [State(ProblemState)]
        public void Problem()
        {
            switch (Interaction)
            {
                case 0:
                    // Returns the timeout to 15 seconds after the 45-second interval set in
                    // SetupPassage.
                    TimeOutManager.ChangeInterval(15000);
                    TimeOutManager.Restart();

                    _popupOutSfx = InitializeAudio("PopupOut", AudioType.SoundEffect, AudioRequirement.Mandatory, true);
                    _popupInSfx = InitializeAudio("PopupIn", AudioType.SoundEffect, AudioRequirement.Mandatory, true);
                    _textBackground = InitializeGraphic("TextBackground");
                    _areaOneBackgournd = InitializeGraphic("ProblemBox");
                    _areaTwoBackground = InitializeGraphic("SolutionBox");
                    _arrow = InitializeGraphic("Arrow");

                    // The frown names go to area one (problem) and the smile names to area two
                    // (solution) through TextDragAndDrop.Create.
                    _areaOneAnimationNames = new List<string>()
                    {
                        "Frown1",
                        "Frown2",
                        "Frown3",
                        "Frown4",
                        "Frown6",
                        "Frown7",
                    };
                    _areaTwoAnimationNames = new List<string>()
                    {
                        "Smile1",
                        "Smile2",
                        "Smile3",
                        "Smile4",
                        "Smile5",
                        "Smile6",
                        "Smile7",
                    };
                    break;
                case 1:
                    // From here on, a non-null _textDragAndDrop tells ReadPassage and the timeout
                    // helpers that the drag-and-drop phase has started.
                    _textDragAndDrop = new TextDragAndDrop(StateManager, AudioManager, LoggingManager,_selectableTextFactory,Factory,RandomFactory,MediaSet);
                    _textDragAndDrop.Create(_textBackground, _areaOneBackgournd, _areaTwoBackground, _arrow, 
                        _listenButton, "Popup", "ExitButton", _areaOneAnimationNames, _areaTwoAnimationNames, _activityData.Passages[0], HighlightColor, DefalutFont);
                    break;
                case 2:
                    _progressDots.Initialize();
                    // Dots are centred horizontally at y = 555 before they are shown.
                    _progressDots.CenterOnScreenAtY(555);
                    NavBar.LegacyShow(false, false);
                    _progressDots.Show();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_activityAudio["I11"]));
                    break;

                case 3:
                    // Not waited for, so step 4 enables input while I12 may still be playing.
                    AudioManager.PlayInstruction(_activityAudio["I12"]);
                    break;
                case 4:
                    // Handlers are attached only after the instructions. Only area one is enabled
                    // here; area two is enabled on entering SolutionState.
                    _textDragAndDrop.SelectSentence += TextDragAndDropOnSelectSentence;
                    _textDragAndDrop.PopupRemoved += TextDragAndDropOnPopupRemoved;
                    _textDragAndDrop.DropOnAreaOne += DropAreaOne;
                    _textDragAndDrop.EnableDropAreaOne();
                    _textDragAndDrop.EnableClickOnText();
                    TimeOutManager.TimedOut += ProblemTimeout;
                    NavBar.ListenButtonPressed += ProblemStateListenButtonPressed;
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(SolutionState)]
        public void Solution()
        {
            switch (Interaction)
            {
                case 0:
                    DisableUserInput();
                    // Swaps the problem-phase timeout and listen handlers for the solution ones,
                    // so the fallback prompt becomes I30 instead of I34.
                    NavBar.ListenButtonPressed -= ProblemStateListenButtonPressed;
                    TimeOutManager.TimedOut -= ProblemTimeout;
                    TimeOutManager.TimedOut += SolutionTimeout;
                    NavBar.ListenButtonPressed += SoluitonStateListenButtonPressed;
              
                    _listenButton.Enable();
                    // Resets both flags, because the problem drop may have left them changed.
                    _isFirstAttempt = true;
                    _isBeingGivenAnswer = false;
                    _textDragAndDrop.EnableDropAreaTwo();
                    AudioSequence audioSequence;
                    // A single solution gets the I20/I21 instructions and several solutions get
                    // I23/I24.
                    if(_activityData.Passages[0].Solutions.Count == 1)
                        audioSequence = InitializeAudioSequence(new[]
                        {
                            _activityAudio["I20"],
                            _activityAudio["I21"]
                        });
                    else
                        audioSequence = InitializeAudioSequence(new[]
                        {
                            _activityAudio["I23"],
                            _activityAudio["I24"]
                        });

                    AudioManager.PlayInstruction(audioSequence);
       
                    break;
                case 1:
                    // Attached one step later than EnableDropAreaTwo, so drops on area two go to
                    // DropOnAreaTwo from here on.
                    _textDragAndDrop.DropOnAreaTwo += DropOnAreaTwo;
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(WaitForDownloadAfterClick)]
        public void DownloadAfterClick()
        { 
            switch (Interaction)
            {
                case 0:
                    // Waits on the downloads that TextDragAndDrop collected for the selected
                    // sentence.
                    StateManager.WaitFor(_textDragAndDrop.Downloads); 
                    break;
                case 1:
                    EnableUserInput(15000);
                    // Cleared so a later selection starts from a fresh download set.
                    _textDragAndDrop.Downloads = null;
                    // For DataSet 1, the first selection plays the popup sound followed by help
                    // clips I13 and I14. Every other selection plays only the popup sound.
                    if (DataSet == 1 && !_hasHeardHelp)
                    {
                        var audio = InitializeAudioSequence(new[]
                        {
                            _popupInSfx,
                            _activityAudio["I13"],
                            _activityAudio["I14"],
                        });
                        AudioManager.PlayInstruction(audio); 
                        _hasHeardHelp = true;
                    }
                    else
                        AudioManager.Play(_popupInSfx);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Registers the prompt for the current situation, then hands the timeout count to
        /// TimedOut.
        /// </summary>
        private void ProblemTimeout(object sender, TimedOutEventArgs timedOutEventArgs)
        {
            SetProblemTimeout();
            TimedOut(timedOutEventArgs.Times);   
        }

        private void ProblemStateListenButtonPressed(object sender, EventArgs eventArgs)
        {
            SetProblemTimeout();
            OnListenButton();
        }

        private void SolutionTimeout(object sender, TimedOutEventArgs timedOutEventArgs)
        {
            SetSolutionTimeout();
            TimedOut(timedOutEventArgs.Times);
        }

        private void SoluitonStateListenButtonPressed(object sender, EventArgs eventArgs)
        {
            SetSolutionTimeout();
            OnListenButton();
        }

        /// <summary>
        /// Checked in priority order: answer being shown (I29), sentence selected (I15), otherwise
        /// I34. Nothing is registered before _textDragAndDrop exists.
        /// </summary>
        private void SetProblemTimeout()
        {
            if (_textDragAndDrop != null)
            {
                if (_isBeingGivenAnswer)
                {
                    AudioManager.SetLastInstruction(_activityAudio["I29"]);
                    return;
                }
                if (_textDragAndDrop.HasSelectedSentence)
                {
                    AudioManager.SetLastInstruction(_activityAudio["I15"]);
                    return;
                }
                AudioManager.SetLastInstruction(_activityAudio["I34"]);
            }
        }

        /// <summary>
        /// Same priority order as SetProblemTimeout; only the fallback clip differs (I30).
        /// </summary>
        private void SetSolutionTimeout()
        {
            if (_textDragAndDrop != null)
            {
                if (_isBeingGivenAnswer)
                {
                    AudioManager.SetLastInstruction(_activityAudio["I29"]);
                    return;
                }
                if (_textDragAndDrop.HasSelectedSentence)
                {
                    AudioManager.SetLastInstruction(_activityAudio["I15"]);
                    return;
                }
                AudioManager.SetLastInstruction(_activityAudio["I30"]);
            }
        }

        private void DropAreaOne(ITextDragAndDrop sender, DropOnAreaArgs args)
        {
            // Roles by index: [0] first wrong drop of a distractor, [1] any other first wrong
            // drop, [2] and [3] played after the correct answer is shown.
            var audioList = new List<IAudio>
            {
                _activityAudio["I17"],
                _activityAudio["I16"],
                _activityAudio["I18"],
                _activityAudio["I19"]
            };
            DropLogic(audioList, args.TextDropped, true);
        }

        private void DropOnAreaTwo(ITextDragAndDrop sender, DropOnAreaArgs args)
        {
            // Same roles as in DropAreaOne, plus [4], which follows the correct sound when more
            // solutions remain. Only this list has a fifth entry.
            var audioList = new List<IAudio>
            {
                _activityAudio["I27"],
                _activityAudio["I26"],
                _activityAudio["I32"],
                _activityAudio["I30"],
                _activityAudio["I25"],
            };
            DropLogic(audioList, args.TextDropped, false);
        }

        /// <summary>
        /// Grades one drop. isProblem tells which area received the text, and passageData
        /// classifies the text as the problem, a distractor or a solution.
        /// </summary>
        private void DropLogic(List<IAudio> audioList, string textDropped, bool isProblem)
        {
            DisableUserInput();
            // The list needs at least four clips, because indexes 0 to 3 are read on the
            // wrong-answer paths.
            if (audioList.Count < 4)
            {
                return;
            }
            var passageData = _activityData.Passages[0];

            // Only area one accepts the problem sentence as correct. The move to SolutionState
            // waits for the drop animation to finish.
            if (isProblem && passageData.isProblem(textDropped))
            {
                // First choose problem
                SetRewards(true);
                _progressDotsIndex++;
                _textDragAndDrop.GoToStateWhenAnimationFinished(SolutionState);
                AudioManager.PlayInstruction(_correctSfx);
                _textDragAndDrop.PopupPlaced();
                return;
            }
            switch (isProblem)
            {
                // Choose correct solution
                case false when passageData.isProblem(textDropped) == false && passageData.isDistractor(textDropped) == false:
                    SetRewards(true);
                    _progressDotsIndex++;
                    _solutionsFound++;
                    _isBeingGivenAnswer = false;
                    _isFirstAttempt = true;
                    // For example, with 2 solutions the first correct drop makes _solutionsFound
                    // 1, plays the correct sound and audioList[4], and re-enables input. The
                    // second correct drop makes it 2 and leads to FinishState.
                    if (_activityData.Passages[0].Solutions.Count == _solutionsFound)
                    {
                        AudioManager.PlayInstruction(_correctSfx);
                        _textDragAndDrop.GoToStateWhenAnimationFinished(FinishState);
                    }
                    else
                    {
                        var audio = new AudioSequence(new []{_correctSfx,audioList[4]});
                        AudioManager.PlayInstruction(audio);
                        EnableUserInput(15000);
                    }
                    _textDragAndDrop.PopupPlaced();
                    return;
            }
            // If it is the first attempt
            if (_isFirstAttempt)
            {
                //if the answer was a distractor
                if (passageData.isDistractor(textDropped))
                {
                    var audio = new AudioSequence(new []{_incorrectSfx,audioList[0]});
                    AudioManager.PlayInstruction(audio);
                }
                else
                {
                    var audio = new AudioSequence(new []{_incorrectSfx,audioList[1]});
                    AudioManager.PlayInstruction(audio);
                }
                AudioManager.AudioSequenceStopped += AudioStopped;
                // _isFirstAttempt is cleared before SetRewards, so the dot is marked
                // CorrectOnSecondAttempt and a response is logged with AttemptNumber 2 and no
                // NumCorrect gain.
                _isFirstAttempt = false;
                SetRewards(false);
                return;
            }
            // Second wrong drop: the listen button is disabled, the dot is marked Incorrect, and
            // after the wrong sound SfxStopped shows the correct answer and plays clips [2] and
            // [3].
            _isBeingGivenAnswer = true;
            SetRewards(false);
            _listenButton.Disable();
            _incorrectAudioSequence = new AudioSequence(new[] { audioList[2], audioList[3] });
            AudioManager.AudioSequenceStopped += SfxStopped;
            AudioManager.PlayInstruction(_incorrectSfx);
        }

        /// <summary>
        /// Maps the attempt state to a dot status and a bit colour: first attempt gives Correct and
        /// gold, a later attempt while no answer is being shown gives CorrectOnSecondAttempt and
        /// silver, and otherwise Incorrect and bronze. Bits are added only when
        /// shouldAddBoosterBits is true. Only the first two cases log a score response.
        /// </summary>
        private void SetRewards(bool shouldAddBoosterBits)
        {
            if (_isFirstAttempt)
            {
                _progressDots.SetStatus(ProgressDotStatus.Correct, _progressDotsIndex);
                if(shouldAddBoosterBits)
                    RewardManager.AddBoosterBit(BoosterBitColor.Gold);
                _selectedSentenceIndex = _textDragAndDrop.SelectedSentenceIndex;
                _attemptNumber = 1;
                _questionNumber = _progressDotsIndex+1;
                ScoreQuestion(true,true);
            }
            else if(_isFirstAttempt == false && _isBeingGivenAnswer == false)
            {
                _progressDots.SetStatus(ProgressDotStatus.CorrectOnSecondAttempt, _progressDotsIndex);
                if (shouldAddBoosterBits)
                    RewardManager.AddBoosterBit(BoosterBitColor.Silver);
                _selectedSentenceIndex = _textDragAndDrop.SelectedSentenceIndex;
                _attemptNumber = 2;
                _questionNumber = _progressDotsIndex+1;
                ScoreQuestion(false,false);
            }
            else
            {
                _progressDots.SetStatus(ProgressDotStatus.Incorrect, _progressDotsIndex);
                if (shouldAddBoosterBits)
                    RewardManager.AddBoosterBit(BoosterBitColor.Bronze);
            }
        }

        /// <summary>
        /// Fires once after first-wrong feedback: it re-enables input, removes the popup and
        /// unsubscribes itself.
        /// </summary>
        private void AudioStopped(object sender, AudioSequenceEventArgs e)
        {
            EnableUserInput(15000);
            _textDragAndDrop.RemovePopup();
            AudioManager.AudioSequenceStopped -= AudioStopped;
        }

        /// <summary>
        /// Fires once after the wrong sound: it unsubscribes itself, reveals the correct answer and
        /// plays the stored sequence.
        /// </summary>
        private void SfxStopped(object sender, AudioSequenceEventArgs audioSequenceEventArgs)
        {
            EnableUserInput(15000);
            AudioManager.AudioSequenceStopped -= SfxStopped;
            _textDragAndDrop.ShowCorrectAnswer();
            AudioManager.PlayInstruction(_incorrectAudioSequence);
        }

        private void TextDragAndDropOnSelectSentence(object sender, SentenceSelectedArgs args)
        {
            // Input stays off until DownloadAfterClick has waited for the selected sentence's
            // downloads.
            DisableUserInput();
            StateManager.GoToState(WaitForDownloadAfterClick);
        }

        private void TextDragAndDropOnPopupRemoved(object sender, PopupRemovedArgs args)
        {
            AudioManager.Play(_popupOutSfx);
        }

        [State(FinishState)]
        public void Finish()
        {
            switch (Interaction)
            {
                    case 0:
                    // Stops any feedback still playing, waits two seconds and submits the
                    // collected scores before teardown.
                    AudioManager.InterruptAllAudio();
                    StateManager.WaitFor(Delay(2000));
                    ScoreData();
                    break;
                    case 1:
                    // Disposes the drag-and-drop view, the listen button and the dots, and
                    // detaches the solution timeout before the conclusion video is created.
                    _textDragAndDrop.Dispose();
                    TimeOutManager.TimedOut -= SolutionTimeout;
                    _listenButton.Dispose();
                    _progressDots.Dispose();
                    _animation = InitializeVideo("Conclusion");
                    break;
                    case 2:
                    _animation.Location = Point.Origin;
                    break;
                    case 3:
                    StateManager.WaitFor(_animation.Play());
                    break;

                    case 4:
                    _animation.Dispose();
                    // LetsGo is called only after the conclusion video has played and been
                    // disposed.
                    LetsGo();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
    }
}
