/*
 * Runs a cause-and-effect reading activity as a chain of numbered states. It plays a splash video
 * and an intro video, then a two-step worked example chosen by grade. For each question it then
 * runs three phases: the learner drags passage phrases into effect boxes, then into cause boxes,
 * then taps a signal word. Each state method is called repeatedly by StateManager and steps
 * through its switch on StateManager.Interaction. Press handlers and audio-stopped handlers leave
 * a phase through GoToState. The passage text, boxes, progress dots and the single DraggableBox
 * are rebuilt for each question and shared by all three phases, and each phase swaps which
 * handlers are attached to them. First-try results are tallied per skill in _scores and handed
 * over in the outro.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using ISprite = Imagine.Interface.Sprites.ISprite;
using Imagine.Interface.Attributes;
using QuaviTix.DynamicDataPOCOs;

#endregion
namespace Imagine.Activities.LostCause
{
    #region Class


    /// <summary>
    /// The class inherits StateManager, AudioManager, TimeOutManager, NavBar, RewardManager and the
    /// Initialize and input helpers it uses from Activity, because none of them is declared here.
    /// </summary>
    [ActivityVisibility(ReleaseLevel.Beta)]
	public class LostCause : Activity
    {
        #region Constants

        /// <summary>
        /// The background sits far behind every sprite, and the fade cover sits far in front of
        /// them. Fading only the cover is therefore enough to hide or reveal everything between the
        /// two.
        /// </summary>
        private const int BACKGROUND_Z = -200;
        private const int FADE_COVER_Z = 200;
        /// <summary>
        /// Duration passed to both FadeIn and FadeOut on the cover, so every transition takes the
        /// same time.
        /// </summary>
        private const float FADE_TIME = 500; // ms
        /// <summary>
        /// Used only as the start delay of the fade-out that ends the worked example.
        /// </summary>
        private const int FADE_DELAY = 500; // ms
        /// <summary>
        /// The short timeout applies to the open third-grade layout. On the first prompt of a
        /// question it is lengthened by the passage audio's length.
        /// </summary>
        private const int SHORT_TIMEOUT = 10000; // ms
        /// <summary>
        /// The medium timeout applies to the tall layout after the first prompt, and to input
        /// re-enabled after feedback or listening.
        /// </summary>
        private const int MEDIUM_TIMEOUT = 20000; // ms
        /// <summary>
        /// The long timeout applies only when the tall layout first hands control to the learner,
        /// who must still press listen and read.
        /// </summary>
        private const int LONG_TIMEOUT = 60000; // ms
        /// <summary>
        /// The three skill names are the keys of _scores. Each key is added the first time its
        /// phase records a first-try response.
        /// </summary>
        private const string EFFECT_SKILL_NAME = "identify_effect";
        private const string CAUSE_SKILL_NAME = "identify_cause";
        private const string SIGNAL_SKILL_NAME = "identify_signal_word";
        private const FontFamily CLEAN_FONT = FontFamily.UbuntuSansLight;
        /// <summary>
        /// State ids passed to the State attribute and to GoToState. They only need to be distinct
        /// from each other.
        /// </summary>
        protected const int SPLASH_STATE = 1;
        protected const int INTRO_STATE = 2;
        protected const int REVIEW_1_STATE = 3;
        protected const int REVIEW_2_STATE = 4;
        protected const int QUESTION_EFFECT_STATE = 408;
        protected const int QUESTION_CAUSE_STATE = 409;
        protected const int QUESTION_SIGNAL_STATE = 410;
        protected const int OUTRO_STATE = 411;
        /// <summary>
        /// Keyed by _gradeSuffix, so the keys must cover every suffix the constructor can produce,
        /// or the indexer in Review1State throws KeyNotFoundException. The blank line is shown
        /// while the cause audio plays.
        /// </summary>
        private static readonly Dictionary<string, string> BEFORE_EXAMPLE = new Dictionary<string, string>
        {
            { 
                "_3rd",
                "Because he threw the dough too high, _____________________________________"
            },
            {
                "_4th",
                "If I make a pizza for my dad, then _____________________"
            },
            {
                "_5th",
                "He forgot to turn on the oven.  As a result, ________________________________________________"
            }
        };
        /// <summary>
        /// Swapped in for the BEFORE_EXAMPLE text in Review2State once the effect audio has played,
        /// under the same grade key.
        /// </summary>
        private static readonly Dictionary<string, string> AFTER_EXAMPLE = new Dictionary<string, string>
        {
            { 
                "_3rd",
                "Because he threw the dough too high, the pizza dough stuck to the ceiling!"
            },
            {
                "_4th",
                "If I make a pizza for my dad, then he will be surprised!"
            },
            {
                "_5th",
                "He forgot to turn on the oven.  As a result, the pizza was still raw when it was time to eat."
            }
        };
        /// <summary>
        /// Colour applied to a passage choice while it is selected.
        /// </summary>
        private static readonly Color TEXT_HIGHLIGHT_COLOR = new Color(255, 92, 0);

        #endregion

        #region Sprite Fields

        /// <summary>
        /// Injected factories build the selectable passage, the progress dots and the audio-synced
        /// highlighter again for every question.
        /// </summary>
        private readonly ISelectableTextFactory _selectableTextFactory;
        private readonly IProgressDotsFactory _progressDotsFactory;
        private readonly IAudioSyncHighlighterFactory _audioSyncHighlighterFactory;

        /// <summary>
        /// Created in the splash state and kept for the whole activity, except the splash video,
        /// which is disposed when the splash ends.
        /// </summary>
        private IVideo _splashVideo;
        private IGraphic _backgroundGraphic;
        private IGraphic _fadeGraphic;
        private IAudio _clickSfx;
        private IAudio _correctSfx;
        private IAudio _incorrectSfx;

        /// <summary>
        /// Filled with positiveStatement1 to positiveStatement3 in the splash state;
        /// GetRandomPositive picks one for each correct-answer sequence.
        /// </summary>
        private readonly Imagine.Interface.Sprites.IAudio[] _randomPositives = new Imagine.Interface.Sprites.IAudio[3];

        #endregion

        #region Instance Fields

        /// <summary>
        /// Always one of "_3rd", "_4th" or "_5th". It is appended to media names, used as the
        /// example dictionary key, and "_3rd" alone selects the open layout.
        /// </summary>
        private readonly string _gradeSuffix;
        /// <summary>
        /// Loaded once in the constructor. Questions are taken in list order by _questionNumber.
        /// </summary>
        private readonly LostCauseDataCollection _allData;

        #region Review Fields

        /// <summary>
        /// Worked-example sprites and audio. All of them except the intro video are disposed
        /// together at the end of Review2State.
        /// </summary>
        private IVideo _introVideo;
        private IVideo _animation;
        private IGraphic _causeEffectTextBackdrop;
        private IButtonSprite _clickHereButton;
        private IText _causeEffectText;
        private IAudio _causeAudio;
        private IAudio _clickHereAudio;
        private IAudio _effectAudio;

        #endregion

        #region Question Fields

        /// <summary>
        /// Current question. It is replaced at the start of every effect phase and read by all
        /// three phases.
        /// </summary>
        private LostCauseDataCollection.LostCauseData _questionData;

        /// <summary>
        /// One draggable per question. Each phase attaches its own Closed and PressEnded handlers
        /// to it and removes them when the next phase starts.
        /// </summary>
        private LostCause.DraggableBox _draggable;
        #region Effect Phase

        /// <summary>
        /// Number of effect boxes already filled. It selects both the next find prompt and the
        /// progress-dot index.
        /// </summary>
        private int _effectsFound;
        /// <summary>
        /// Number of drops onto an effect box for the current target. It is 1 on the first drop and
        /// goes back to 0 only after a correct one.
        /// </summary>
        private int _effectAttempts;
        /// <summary>
        /// True only for third grade. This layout uses the short backdrop, one cause box and one
        /// effect box below the passage, no listen button, and the passage plays automatically.
        /// </summary>
        private bool _isOpenLayout;
        private IGraphic _passageBackdrop;
        private IButtonSprite _listenButton;
        private ISelectableText _passageText;
        private IProgressDots _progressDots;
        private IAudio _effectFirstIncorrectAudio;
        private IAudio _effectSecondIncorrectAudio;
        private IAudio _effectSelectTimeoutAudio;
        private IAudio _effectDragTimeoutAudio;
        private IAudio _effectPostPassageAudio;
        private IAudio _listenInstructAudio;
        /// <summary>
        /// One prompt per effect slot, indexed by _effectsFound, so prompt 0 opens the phase and
        /// prompt n follows the nth correct effect.
        /// </summary>
        private readonly List<IAudio> _effectFindAudios = new List<IAudio>();
        private IAudio _passageAudio;
        /// <summary>
        /// Kept in a field so OnInstructEffectAudioStopped can unsubscribe from the same sequence
        /// it was attached to.
        /// </summary>
        private AudioSequence _endEffectSequence;

       /// <summary>
       /// Targets for the cause and effect phases, created anew for each question in numbers taken
       /// from that question's CauseCount and EffectCount.
       /// </summary>
       private readonly List<Box> _causeBoxes = new List<Box>();
       private readonly List<Box> _effectBoxes = new List<Box>();
        /// <summary>
        /// Highlights the passage text in step with _passageAudio. It is recreated whenever the
        /// passage audio is.
        /// </summary>
        private IAudioSyncHighlighter _highlighter;

        #endregion

        #region Cause Phase

        private int _causesFound;
        private int _causeAttempts;
        private readonly List<IAudio> _causeFindAudios = new List<IAudio>();
        private IAudio _causeFirstIncorrectAudio;
        private IAudio _causeSecondIncorrectAudio;
        private IAudio _causeSelectTimeoutAudio;
        private IAudio _causeDragTimeoutAudio;
        private IAudio _causePostPassageAudio;
        private AudioSequence _endCauseSequence;

        #endregion

        #region Signal Phase

        /// <summary>
        /// Not reset after a correct signal, because a correct signal ends the question and the
        /// next question's signal phase sets it back to 0.
        /// </summary>
        private int _signalAttempts;
        private IAudio _signalFindAudio;
        private IAudio _signalFirstIncorrectAudio;
        private IAudio _signalSecondIncorrectAudio;
        private IAudio _signalTimeoutAudio;
        private IAudio _signalPostPassageAudio;
        private AudioSequence _endSignalSequence;

        /// <summary>
        /// Accumulates across every question and is submitted once in the outro. Each entry counts
        /// only first attempts.
        /// </summary>
        private readonly Dictionary<string, ActivityPercentageData> _scores = new Dictionary<string, ActivityPercentageData>();

        #endregion

        #region State Transition

        private IAudio _clickLetsGoAudio;
        #endregion
        #endregion
        #endregion
        #region Properties

        /// <summary>
        /// Starts at -1 so the first increment in QuestionEffectState gives index 0.
        /// </summary>
        private int _questionNumber = -1;
        /// <summary>
        /// Ensures LoadGradeAudios builds its prompt lists only once. A second pass would append
        /// duplicate find prompts.
        /// </summary>
        private bool _loadedGradeAudios;

        #endregion

        #region Test Fireflies

        /// <summary>
        /// Read-only accessors that expose private state to derived classes, for example to inspect
        /// the current question or to press sprites directly.
        /// </summary>
        protected Imagine.Interface.Sprites.IAudio Test_passageAudio { get { return _passageAudio; } }

        protected Imagine.Interface.Sprites.IAudio Test_correctSfx { get { return _correctSfx; } }

        protected Imagine.Interface.Sprites.IAudio Test_incorrectSfx { get { return _incorrectSfx; } }

        protected LostCauseDataCollection.LostCauseData Test_questionData { get { return _questionData; } }

        protected int Test_questionNumber { get { return _questionNumber; } }

        protected LostCause.DraggableBox Test_draggable { get { return _draggable; } }

        protected List<Box> Test_causeBoxes { get { return _causeBoxes; } }

        protected List<Box> Test_effectBoxes { get { return _effectBoxes; } }

        protected IButtonSprite Test_clickHereButton { get { return _clickHereButton; } }

        protected IButtonSprite Test_listenButton { get { return _listenButton; } }

        protected IGraphic Test_passageBackdrop { get { return _passageBackdrop; } }

        protected IGraphic Test_causeEffectTextBackdrop { get { return _causeEffectTextBackdrop; } }

        protected ISelectableText Test_passageText { get { return _passageText; } }

        protected IText Test_causeEffectText { get { return _causeEffectText; } }

        protected LostCauseDataCollection Test_allData { get { return _allData; } }

        #endregion

        #region Constructor

        /// <summary>
        /// Loads the dataset before anything else, because the grade suffix that every later state
        /// depends on comes from it. For example, a grade level of "4" or "4th" both give "_4th",
        /// while "6" or an empty value throws before any state runs.
        /// </summary>
        public LostCause(ActivityDependencies dependencies, ISelectableTextFactory selectableTextFactory,
                         IProgressDotsFactory progressDotsFactory, IAudioSyncHighlighterFactory audioSyncHighlighterFactory)
            : base(dependencies)
        {
            _selectableTextFactory = selectableTextFactory;
            _progressDotsFactory = progressDotsFactory;
            _audioSyncHighlighterFactory = audioSyncHighlighterFactory;

            _allData = new LostCauseDataProvider(dependencies.DynamicDataProvider, LoggingManager).GetDatasetData(DataSet);
            switch (_allData.GradeLevel)
            {
                case "3":
                case "3rd":
                    _gradeSuffix = "_3rd";
                    break;

                case "4":
                case "4th":
                    _gradeSuffix = "_4th";
                    break;

                case "5":
                case "5th":
                    _gradeSuffix = "_5th";
                    break;

                default:
                    throw new Exception(string.Format("Invalid grade detected: [{0}]", _allData.GradeLevel));
            }
        }

        #endregion

        #region Shared States


        /// <summary>
        /// Each case runs for one interaction number in turn. Sprites are created in case 0, placed
        /// and the video played in case 1, the screen covered in case 2, and the next state entered
        /// in case 3. Any later interaction number falls to RepeatInteraction.
        /// </summary>
        [State(SPLASH_STATE)]
        public void SplashState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _splashVideo = InitializeVideo("splash");
                    _backgroundGraphic = InitializeGraphic("background");
                    // The cover is a second copy of the background image. When it fades in above
                    // everything, the screen shows only the background, which hides sprites being
                    // swapped underneath.
                    _fadeGraphic = InitializeGraphic("background");
                    _clickSfx = InitializeAudio("clickSFX", AudioType.Sfx);
                    _correctSfx = InitializeAudio("correctSFX", AudioType.Sfx);
                    _incorrectSfx = InitializeAudio("incorrectSFX", AudioType.Sfx);
                    InitializeRandomPositives();

                    break;

                case 1:
                    _splashVideo.Location = new Point(0, 0);
                    // The play event goes to StateManager.WaitFor, the same call used for
                    // downloads and fades, so case 2 follows the video.
                    StateManager.WaitFor(_splashVideo.Play());
                    _backgroundGraphic.Location = new Point(0, 0);
                    _backgroundGraphic.ZIndex = BACKGROUND_Z;

                    // Use the fade cover to hide background changes
                    _fadeGraphic.Location = new Point(0, 0);
                    _fadeGraphic.ZIndex = FADE_COVER_Z;
                    // Opacity 0 leaves the cover invisible until FadeOutElements fades it in.
                    _fadeGraphic.Opacity = 0;

                    break;

                case 2:
                    // Covers the finished splash before it is disposed, so the video never
                    // vanishes abruptly.
                    FadeOutElements();
                    break;

                case 3:
                    _splashVideo.SafeDispose();
                    // GoToState also disables input, so nothing can be pressed during the change.
                    GoToState(INTRO_STATE);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Mirrors the splash flow. The cover, still opaque from the splash, is faded away to
        /// reveal the intro, then faded back in before the intro is disposed and the first review
        /// state begins.
        /// </summary>
        [State(INTRO_STATE)]
        public void IntroState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _introVideo = InitializeVideo("intro");
                    break;

                case 1:
                    _introVideo.Location = new Point(0, 0);
                    // Fading the cover out reveals the intro video placed beneath it.
                    FadeInElements();
                    break;

                case 2:
                    StateManager.WaitFor(_introVideo.Play());
                    break;

                case 3:
                    FadeOutElements();
                    break;

                case 4:
                    _introVideo.SafeDispose();
                    GoToState(REVIEW_1_STATE);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region Review 1

        /// <summary>
        /// Shows the first half of the worked example. It lays out the animation and the unfinished
        /// sentence, plays the cause audio, then shows a flashing button that leads to
        /// Review2State.
        /// </summary>
        [State(REVIEW_1_STATE)]
        public void Review1State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The animation is created here but played only in Review2State, after the
                    // learner presses the button.
                    _animation = InitializeVideo("animation" + _gradeSuffix);
                    _clickHereButton = InitializeButtonSprite("clickHereButton",
                                                              mediaNameHighlight: "clickHereButton_hi");
                    _causeEffectTextBackdrop = InitializeGraphic("passageBackdropShort");
                    // The text is parented to the short backdrop, so its (10,10) location below is
                    // relative to the backdrop.
                    _causeEffectText = InitializeText(BEFORE_EXAMPLE[_gradeSuffix], _causeEffectTextBackdrop);
                    _causeAudio = InitializeAudio("exampleCause" + _gradeSuffix);
                    _clickHereAudio = InitializeAudio("clickHere");

                    break;

                case 1:
                    _animation.Location = new Point(50, 50);
                    _animation.Resize(700, 287);
                    _clickHereButton.Location = new Point(512, 229);
                    _clickHereButton.Resize(237, 110);
                    // The button is subscribed and enabled now but stays hidden until the cause
                    // audio has finished and the delay in case 3 has passed.
                    _clickHereButton.Visible = false;
                    _clickHereButton.Enable();
                    _clickHereButton.Pressed += OnClickHerePressed;

                    _causeEffectTextBackdrop.Location = new Point(30, 390);
                    _causeEffectText.Location = new Point(10, 10);
                    _causeEffectText.FontFamily = CLEAN_FONT;
                    _causeEffectText.Width = 720;
                    _causeEffectText.FitTextToHeight(80);
                    FadeInElements();
                    break;

                case 2:
                    WaitForAudio(_causeAudio);
                    // Registers the click-here prompt as the last instruction, the same call every
                    // question phase uses for its timeout prompt.
                    AudioManager.SetLastInstruction(_clickHereAudio);
                    break;

                case 3:
                    // Shows the button and starts it flashing right away, and waits 1500 ms before
                    // case 4.
                    StateManager.WaitFor(Delay(1500, true));
                    _clickHereButton.Visible = true;
                    _clickHereButton.StartFlashing();
                    break;

                case 4:
                    _clickHereButton.StopFlashing();
                    // Flashing stops after the delay, and input opens with a 15000 ms timeout. The
                    // second argument differs from the defaulted calls used in the question
                    // phases.
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Unsubscribes before changing state, so a second press cannot start Review2State twice.
        /// </summary>
        private void OnClickHerePressed(object sender, PressEventArgs e)
        {
            AudioManager.PlaySfx(_clickSfx);
            _clickHereButton.Visible = false;
            _clickHereButton.Pressed -= OnClickHerePressed;
            GoToState(REVIEW_2_STATE);
        }

        #endregion

        #region Review 2

        /// <summary>
        /// Completes the worked example. It plays the animation, plays the effect audio, swaps in
        /// the finished sentence, fades out with a delay, and disposes every review sprite before
        /// the first question.
        /// </summary>
        [State(REVIEW_2_STATE)]
        public void Review2State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _effectAudio = InitializeAudio("exampleEffect" + _gradeSuffix);
                    break;

                case 1:
                    // An empty step that uses up one interaction with no action.
                    break;

                case 2:
                    StateManager.WaitFor(_animation.Play());
                    break;

                case 3:
                    WaitForAudio(_effectAudio);
                    _causeEffectText.SetText(AFTER_EXAMPLE[_gradeSuffix]);
                    break;

                case 4:
                    FadeOutElements(FADE_DELAY);
                    break;

                case 5:
                    // The intro and splash videos are already disposed in their own states, so
                    // only the review sprites are listed here.
                    DisposeMany(_animation, _causeEffectTextBackdrop, _clickHereButton, _causeEffectText, _causeAudio,
                                _clickHereAudio, _effectAudio);

                    break;
                case 6:
                    GoToState(QUESTION_EFFECT_STATE);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region Question

        /// <summary>
        /// Case 0 advances to the next question and rebuilds every per-question object, disposing
        /// the previous question's copy first. Case 1 lays them out for the grade's layout. Cases 2
        /// to 4 give the first effect prompt, the listen prompt in the tall layout, and then open
        /// input.
        /// </summary>
        [State(QUESTION_EFFECT_STATE)]
        public void QuestionEffectState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // OnInstructSignalAudioStopped sends the activity to the outro after the last
                    // index, so this increment never goes past Questions.Count - 1.
                    _questionNumber++;
                    _questionData = _allData.Questions[_questionNumber];
                    _effectsFound = 0;
                    _effectAttempts = 0;
                    _isOpenLayout = _gradeSuffix == "_3rd";
                    // Loads grade audio only on the first question. The find-prompt lists get as
                    // many entries as the first question's counts, and every later question
                    // indexes them by found count, so no later question may need more.
                    LoadGradeAudios();

                    _passageAudio.SafeDispose();
                    _passageAudio = InitializeAudio(_questionData.PassageAudioFile);
                    // The backdrop and listen button survive between questions through the ??
                    // checks. Pressed is added again for each question because
                    // OnInstructSignalAudioStopped removes it when each question ends, which
                    // leaves exactly one subscription.
                    if (_isOpenLayout)
                        _passageBackdrop = _passageBackdrop
                            ?? InitializeGraphic("passageBackdropShort");
                    else
                    {
                        _passageBackdrop = _passageBackdrop
                            ?? InitializeGraphic("passageBackdropTall");
                        _listenButton = _listenButton
                            ?? InitializeButtonSprite("listen",
                                                      mediaNameHighlight: "listen_hi",
                                                      parent: _passageBackdrop);
                        _listenButton.Enable();
                        _listenButton.Pressed += OnListenPressed;
                    }

                    _progressDots.SafeDispose();
                    // One dot per effect, one per cause and one for the signal word. For example,
                    // 2 effects and 2 causes give 5 dots: effects use indices 0 and 1, causes use
                    // 2 and 3, and the signal uses 4.
                    _progressDots = _progressDotsFactory.Create(_questionData.EffectCount
                                                                + _questionData.CauseCount
                                                                + 1, // One extra for the signal word
                                                                10);
                    StateManager.WaitFor(_progressDots.Download());

                    // Boxes are rebuilt rather than reused because each question may need a
                    // different number of cause and effect targets.
                    _causeBoxes.ForEach(x => x.SafeDispose());
                    _causeBoxes.Clear();
                    for (var i = 0; i < _questionData.CauseCount; i++)
                        _causeBoxes.Add(new Box(MediaSet, Factory, StateManager, "causeBox",
                                                "causeBox_hi"));

                    _effectBoxes.ForEach(x => x.SafeDispose());
                    _effectBoxes.Clear();
                    for (var i = 0; i < _questionData.EffectCount; i++)
                        _effectBoxes.Add(new Box(MediaSet, Factory, StateManager, "effectBox",
                                                 "effectBox_hi"));

                    // A fresh draggable starts with only the effect-phase handlers. The previous
                    // one was left attached to no handlers of this class by the signal phase.
                    _draggable.SafeDispose();
                    _draggable = new DraggableBox(MediaSet, Factory, StateManager, "draggableBox");
                    _draggable.Closed += OnDraggableClosedFromEffect;
                    _draggable.PressEnded += OnDraggableReleasedFromEffect;

                    _passageText.SafeDispose();
                    // The passage is rebuilt from the question text. Every raw selectable phrase
                    // becomes a pressable choice, even during the effect phase, so wrong picks are
                    // possible.
                    _passageText = _selectableTextFactory.Create(_questionData.Passage);
                    _passageText.ChangeParentTo(_passageBackdrop);
                    foreach (var choice in _questionData.SelectablesRaw)
                        _passageText.AddChoice(choice: choice);
                    _passageText.Enable();
                    _passageText.ChoicePressed += OnChoicePressedFromEffect;
                    _passageText.HighlightChoiceWhenSelected = true;
                    _passageText.HighlightColor = TEXT_HIGHLIGHT_COLOR;

                    _highlighter.SafeDispose();
                    // Tied to the new passage audio and text object, which is why it is recreated
                    // after both.
                    _highlighter = _audioSyncHighlighterFactory.Create(_passageAudio, _passageText.TextObject);

                    break;

                case 1:
                    if (_isOpenLayout)
                    {
                        // Open layout: the boxes are centred on x=200 for the cause and x=600 for
                        // the effect, 30 px below the backdrop. Single() throws unless a
                        // third-grade question has exactly one cause and one effect.
                        _passageBackdrop.Location = new Point(30, 180);
                        _passageText.Location = new Point(10, 10);
                        _passageText.TextObject.FontFamily = CLEAN_FONT;
                        _passageText.TextObject.Width = 720;
                        _passageText.TextObject.FitTextToHeight(80);
                        _causeBoxes.Single().Location = new Point(200 - _causeBoxes.Single().Width / 2,
                                                                  _passageBackdrop.Y + _passageBackdrop.Height + 30);
                        _effectBoxes.Single().Location = new Point(600 - _effectBoxes.Single().Width / 2,
                                                                   _causeBoxes.Single().Location.Y);
                    }
                    else
                    {
                        _passageBackdrop.Location = new Point(10, 10);
                        _passageText.Location = new Point(10, 10);
                        _passageText.TextObject.FontFamily = CLEAN_FONT;
                        _passageText.TextObject.Width = 300;
                        _passageText.TextObject.FitTextToHeight(483 - 0);

                        // Tall layout: causes are stacked in a column at x=340 and effects at
                        // x=570, both centred vertically by DistributeBoxes.
                        DistributeBoxes(_causeBoxes, 340);
                        DistributeBoxes(_effectBoxes, 570);
                    }
                    // The button is a child of the backdrop, so this centres it horizontally and
                    // lets half its height hang below the backdrop's bottom edge.
                    if (_listenButton != null)
                        _listenButton.Location = new Point(_passageBackdrop.Width / 2 - _listenButton.Width / 2,
                                                           _passageBackdrop.Height - _listenButton.Height / 2);

                    _progressDots.Initialize();
                    _progressDots.CenterOnScreenAtY(555);
                    NavBar.LegacyShow(false);
                    FadeInElements();

                    break;

                case 2:
                    // Highlighting the effect boxes shows the learner where to drop once the first
                    // effect prompt has played.
                    WaitForAudio(_effectFindAudios[0]);
                    AudioManager.SetLastInstruction(_effectSelectTimeoutAudio);
                    _effectBoxes.ForEach(x => x.Highlight());
                    break;

                case 3:
                    // Only the tall layout has a listen button, so the open layout skips this
                    // prompt and does nothing in this step.
                    if (_listenButton != null)
                    {
                        WaitForAudio(_listenInstructAudio);
                        _listenButton.StartFlashing();
                        break;
                    }
                    break;

                case 4:
                    if (_listenButton != null)
                        _listenButton.StopFlashing();
                    else
                        AudioManager.Play(_passageAudio);
                    // In the open layout the passage plays on its own and the timeout includes its
                    // length. For example, an 8000 ms passage gives 10000 + 8000 = 18000 ms.
                    EnableUserInput(_isOpenLayout
                                        ? SHORT_TIMEOUT + (int)_passageAudio.TotalTime
                                        : LONG_TIMEOUT);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Replays the passage followed by the current phase's post-passage prompt. In the effect
        /// and cause phases it first calls the close handler directly, so any phrase in the
        /// draggable is dropped and the draggable is moved off-screen. Those prompts exist only
        /// outside third grade, which matches the button existing only in the tall layout.
        /// </summary>
        private void OnListenPressed(object sender, PressEventArgs e)
        {
            var listenBack = new AudioSequence(_passageAudio);

            DisableUserInput(true);
            switch (StateManager.State)
            {
                case QUESTION_EFFECT_STATE:
                    listenBack.Audios.Add(_effectPostPassageAudio);
                    OnDraggableClosedFromEffect(null, null);
                    break;

                case QUESTION_CAUSE_STATE:
                    listenBack.Audios.Add(_causePostPassageAudio);
                    OnDraggableClosedFromCause(null, null);
                    break;

                case QUESTION_SIGNAL_STATE:
                    listenBack.Audios.Add(_signalPostPassageAudio);
                    break;

                default:
                    // The button stays subscribed only during the three question phases, so any
                    // other state reaching here is treated as an error.
                    throw new Exception(string.Format("Listen button pressed from unknown state: [{0}]", StateManager.State));
            }

            AudioManager.Play(listenBack);
            // Input, which was disabled above, comes back through OnListenEnded when the passage
            // audio stops.
            _passageAudio.Stopped += OnListenEnded;
        }

        /// <summary>
        /// Unsubscribes first, so other plays of the passage audio do not re-enable input.
        /// </summary>
        private void OnListenEnded(object sender, AudioEventArgs audioEventArgs)
        {
            _passageAudio.Stopped -= OnListenEnded;
            EnableUserInput(_isOpenLayout ? SHORT_TIMEOUT : MEDIUM_TIMEOUT);
        }

        #region Effect Phase

        /// <summary>
        /// Starts a drag by showing the pressed phrase, in its corrected form, in the draggable
        /// centred on the backdrop. The passage is disabled so no second phrase can be picked until
        /// the drop or close handler enables it again.
        /// </summary>
        private void OnChoicePressedFromEffect(object sender, ChoicePressEventArgs e)
        {
            // The draggable's top-left is set to the backdrop midpoint minus half its size, which
            // centres it. For example, a midpoint of (160,250) and a 200x100 box give (60,200).
            _draggable.Location = _passageBackdrop.GetMidPoint() - new Point(_draggable.Width / 2, _draggable.Height / 2);
            _draggable.SetText(_questionData.GetCorrectedFromRawSelectable(e.ChoicePressed));
            _passageText.Disable();
            AudioManager.PlaySfx(_clickSfx);

            AudioManager.SetLastInstruction(_effectDragTimeoutAudio);
            // While dragging, the timeout prompt changes to the drag instruction, and the interval
            // is set again for the layout.
            TimeOutManager.ChangeInterval(_isOpenLayout ? SHORT_TIMEOUT : MEDIUM_TIMEOUT);
        }

        /// <summary>
        /// Judges a drop. A release that is not over an effect box moves the draggable back to the
        /// centre, with no attempt counted. A drop on any effect box counts as an attempt, and it
        /// is correct when the phrase is one of the question's effects, whichever effect box it
        /// lands on. SingleOrDefault returns null when no box is under the point and throws if more
        /// than one is.
        /// </summary>
        private void OnDraggableReleasedFromEffect(object sender, PressEventArgs e)
        {
            var effectBoxesUnderPoint = e.SpritesUnderPoint.AllSprites.Intersect(
                _effectBoxes.Select(x => x.ContainerSprite)).SingleOrDefault();

            if (effectBoxesUnderPoint != null)
            {
                var spot = _effectBoxes.Single(x => x.ContainerSprite == effectBoxesUnderPoint);
                if (spot != null)
                {
                    // The attempt is counted before judging, so a first drop is attempt 1 whether
                    // it is right or wrong.
                    _effectAttempts++;
                    _passageText.Enable();

                    // Clear anything that might be selected at this time
                    _passageText.ClearSelections();

                    // Move the thing away so we can use other things without this absorbing presses
                    _draggable.Location = new Point(-10000, -10000);

                    // Scoring happens only on attempt 1. A correct first drop adds to both
                    // possible and correct, while a correct drop after a miss adds nothing because
                    // the miss already recorded the response.
                    if (_questionData.Effects.Contains(_draggable.GetText()))
                    {
                        if (_effectAttempts == 1)
                        {
                            if (!_scores.ContainsKey(EFFECT_SKILL_NAME))
                                _scores.Add(
                                    EFFECT_SKILL_NAME, new ActivityPercentageData()
                                                       {
                                                           NumPossible = 0
                                                       }
                                    );
                            _scores[EFFECT_SKILL_NAME].NumPossible++;
                            _scores[EFFECT_SKILL_NAME].NumCorrect++;
                            // The question number is this skill's response count plus 1. The
                            // response number is the 1-based position of the dropped phrase in
                            // SelectablesCorrected, so the third phrase records 3.
                            var questionNumber =
                                (short)(_scores[EFFECT_SKILL_NAME].Responses.Count + 1);
                            var responseNumber = (short)
                                (_questionData.SelectablesCorrected.IndexOf(_draggable.GetText()) + 1);
                            _scores[EFFECT_SKILL_NAME].Responses.Add(
                                new ActivityQuestionInfo(1, questionNumber, responseNumber));
                        }

                        // The phrase is removed from the passage through its raw form, because
                        // choices were added in raw form while the draggable holds corrected text.
                        _passageText.RemoveChoice(_questionData.GetRawFromCorrectedSelectable(_draggable.GetText()));
                        _effectsFound++;
                        spot.SetText(_draggable.GetText());
                        spot.Unhighlight();
                        spot.Disable();
                        // The dot for this effect is at index found-minus-one, and its colour
                        // comes from the attempt count. A first-try correct drop gives Correct
                        // with a green bit, and a correct drop on the second try gives Correction
                        // with a blue bit.
                        SetProgressDots(_progressDots, _effectsFound - 1, _effectAttempts, true);
                        _effectAttempts = 0;
                        DisableUserInput(true);
                        // The feedback is the correct sound and a random praise, followed by the
                        // next find prompt only while effects remain. For example, with 2 effects,
                        // the first success queues prompt 1 and the second queues no prompt.
                        _endEffectSequence = new AudioSequence(_correctSfx, GetRandomPositive());
                        if (_effectsFound < _questionData.EffectCount)
                            _endEffectSequence.Audios.Add(_effectFindAudios[_effectsFound]);
                        AudioManager.Play(_endEffectSequence);
                        _endEffectSequence.Stopped += OnInstructEffectAudioStopped;
                        if (_listenButton != null)
                            _listenButton.Enable();
                    }
                    else
                    {
                        if (_effectAttempts == 1)
                        {
                            if (!_scores.ContainsKey(EFFECT_SKILL_NAME))
                                _scores.Add(
                                    EFFECT_SKILL_NAME, new ActivityPercentageData()
                                                       {
                                                           NumPossible = 0
                                                       }
                                    );
                            _scores[EFFECT_SKILL_NAME].NumPossible++;
                            var questionNumber =
                                (short)(_scores[EFFECT_SKILL_NAME].Responses.Count + 1);
                            var responseNumber = (short)
                                (_questionData.SelectablesCorrected.IndexOf(_draggable.GetText()) + 1);
                            _scores[EFFECT_SKILL_NAME].Responses.Add(
                                new ActivityQuestionInfo(1, questionNumber, responseNumber));
                        }
                        // A miss marks the dot of the effect being sought and adds one attempt in
                        // advance. A first miss therefore shows Correction and a second shows
                        // Incorrect, and no bit is awarded.
                        SetProgressDots(_progressDots, _effectsFound, _effectAttempts + 1, false);
                        if (_effectAttempts == 1)
                            AudioManager.Play(new AudioSequence(_incorrectSfx, _effectFirstIncorrectAudio));
                        else
                        {
                            // From the second miss on, the passage is cut down to the effects not
                            // yet placed, each highlighted. The listen button is disabled, so the
                            // learner can only finish with the answers shown.
                            AudioManager.Play(new AudioSequence(_incorrectSfx, _effectSecondIncorrectAudio));
                            // Selectables maps raw choice keys to corrected values. The correct
                            // effects are matched on the values, and their keys are added back as
                            // choices.
                            var correctEffects = _questionData.Effects.Where(x => _effectBoxes.All(y => x != y.GetText()));
                            var changedChoices = _questionData.Selectables.Where(x => correctEffects.Contains(x.Value))
                                                              .Select(x => x.Key);
                            _passageText.RemoveAllChoices();
// ReSharper disable once LoopCanBeConvertedToQuery
                            foreach (var choice in changedChoices)
                            {
                                _passageText.AddChoice(choice);
                                _passageText.HighlightChoice(choice);
                            }
                            if (_listenButton != null)
                                _listenButton.Disable();
                        }

                        AudioManager.SetLastInstruction(_effectSelectTimeoutAudio);
                    }
                }
                else
                    _draggable.Location = _passageBackdrop.GetMidPoint() - new Point(_draggable.Width / 2, _draggable.Height / 2);
            }
            else
                _draggable.Location = _passageBackdrop.GetMidPoint() - new Point(_draggable.Width / 2, _draggable.Height / 2);
        }

        /// <summary>
        /// Runs when the draggable's close sprite is pressed, and also when OnListenPressed calls
        /// it. It discards the picked phrase, re-enables the passage and moves the draggable
        /// off-screen so it cannot take presses.
        /// </summary>
        private void OnDraggableClosedFromEffect(object sender, PressEventArgs e)
        {
            AudioManager.PlaySfx(_clickSfx);
            AudioManager.SetLastInstruction(_effectSelectTimeoutAudio);

            _passageText.Enable();
            _passageText.ClearSelections();

            // For inactivity, highlight answers they still don't have
            if (_effectAttempts >= 2)
            {
                var correctEffects = _questionData.Effects.Where(x => _effectBoxes.All(y => x != y.GetText()));
                var changedChoices = _questionData.Selectables.Where(x => correctEffects.Contains(x.Value))
                                                  .Select(x => x.Key);
// ReSharper disable once LoopCanBeConvertedToQuery
                foreach (var choice in changedChoices)
                    _passageText.HighlightChoice(choice);
            }

            _draggable.Location = new Point(-10000, -10000);
        }

        /// <summary>
        /// Runs after the correct-answer sequence. When every effect box is filled it moves to the
        /// cause phase. Otherwise it rebuilds the choices as all raw phrases minus those already
        /// placed in any box, which also undoes any narrowing from earlier misses. For example, raw
        /// choices A, B, C, D with B placed leave A, C, D.
        /// </summary>
        private void OnInstructEffectAudioStopped(object sender, AudioSequenceEventArgs e)
        {
            _endEffectSequence.Stopped -= OnInstructEffectAudioStopped;

            if (_effectsFound == _questionData.EffectCount)
                GoToState(QUESTION_CAUSE_STATE);
            else
            {
                _passageText.RemoveAllChoices();
                var shuffledChoices = _questionData.SelectablesRaw;
                // Boxes with empty text are skipped, and only filled boxes are mapped back to
                // their raw phrase.
                var taken = Enumerable.Where(
                    _effectBoxes.Union(_causeBoxes), x => !string.IsNullOrEmpty(x.GetText()))
                         .Select(x => _questionData.GetRawFromCorrectedSelectable(x.GetText())).ToList();
                var remainingChoices = shuffledChoices.Except(taken).ToList();
                remainingChoices.ForEach(x => _passageText.AddChoice(x));
                EnableUserInput(_isOpenLayout ? SHORT_TIMEOUT : MEDIUM_TIMEOUT);
            }
        }
        #endregion

        #region Cause Phase

        /// <summary>
        /// Switches the draggable and the passage from effect handlers to cause handlers, then
        /// restores the full raw choice set, including phrases already placed as effects. Prompts
        /// and input then follow the same pattern as the effect phase, with the cause boxes
        /// highlighted.
        /// </summary>
        [State(QUESTION_CAUSE_STATE)]
        public void QuestionState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _causesFound = 0;
                    _causeAttempts = 0;
                    // The effect handlers must be removed here, or a drop would be judged against
                    // both the effect boxes and the cause boxes.
                    _draggable.Closed -= OnDraggableClosedFromEffect;
                    _draggable.PressEnded -= OnDraggableReleasedFromEffect;
                    _draggable.Closed += OnDraggableClosedFromCause;
                    _draggable.PressEnded += OnDraggableReleasedFromCause;

                    _passageText.ChoicePressed -= OnChoicePressedFromEffect;
                    _passageText.ChoicePressed += OnChoicePressedFromCause;

                    _passageText.RemoveAllChoices();
                    foreach (var choice in _questionData.SelectablesRaw)
                        _passageText.AddChoice(choice: choice);
// ReSharper disable once RedundantJumpStatement
                    break;

                case 1:
                    WaitForAudio(_causeFindAudios[0]);
                    AudioManager.SetLastInstruction(_causeSelectTimeoutAudio);
                    _causeBoxes.ForEach(x => x.Highlight());
                    break;

                case 2:
                    EnableUserInput(_isOpenLayout ? SHORT_TIMEOUT : MEDIUM_TIMEOUT);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #region Cause Phase

        /// <summary>
        /// Same as the effect-phase pick, except the drag timeout prompt is the cause one and the
        /// timeout interval is left as it is.
        /// </summary>
        private void OnChoicePressedFromCause(object sender, ChoicePressEventArgs e)
        {
            _draggable.Location = _passageBackdrop.GetMidPoint() - new Point(_draggable.Width / 2, _draggable.Height / 2);
            _draggable.SetText(_questionData.GetCorrectedFromRawSelectable(e.ChoicePressed));
            _passageText.Disable();
            AudioManager.PlaySfx(_clickSfx);

            AudioManager.SetLastInstruction(_causeDragTimeoutAudio);
        }

        /// <summary>
        /// Mirrors the effect-phase drop logic for cause boxes and the CAUSE_SKILL_NAME tally. Dot
        /// indices are offset past the effect dots. For example, with 2 effects, the first cause
        /// uses index 2.
        /// </summary>
        private void OnDraggableReleasedFromCause(object sender, PressEventArgs e)
        {
            var causeBoxesUnderPoint =
                e.SpritesUnderPoint.AllSprites.Intersect(_causeBoxes.Select(x => x.ContainerSprite)).SingleOrDefault();

            if (causeBoxesUnderPoint != null)
            {
                var spot = _causeBoxes.Single(x => x.ContainerSprite == causeBoxesUnderPoint);
                if (spot != null)
                {
                    _causeAttempts++;
                    _passageText.Enable();

                    // Clear anything that might be selected at this time
                    _passageText.ClearSelections();

                    // Move the thing away so we can use other things without this absorbing presses
                    _draggable.Location = new Point(-10000, -10000);

                    // A phrase counts as a cause only if it appears in Causes. An effect phrase
                    // dropped here is a miss.
                    if (_questionData.Causes.Contains(_draggable.GetText()))
                    {
                        if (_causeAttempts == 1)
                        {
                            if (!_scores.ContainsKey(CAUSE_SKILL_NAME))
                                _scores.Add(
                                    CAUSE_SKILL_NAME, new ActivityPercentageData()
                                                      {
                                                          NumPossible = 0
                                                      }
                                    );
                            _scores[CAUSE_SKILL_NAME].NumPossible++;
                            _scores[CAUSE_SKILL_NAME].NumCorrect++;
                            var questionNumber =
                                (short)(_scores[CAUSE_SKILL_NAME].Responses.Count + 1);
                            var responseNumber = (short)
                                (_questionData.SelectablesCorrected.IndexOf(_draggable.GetText()) + 1);
                            _scores[CAUSE_SKILL_NAME].Responses.Add(
                                new ActivityQuestionInfo(1, questionNumber, responseNumber));
                        }

                        _passageText.RemoveChoice(_questionData.GetRawFromCorrectedSelectable(_draggable.GetText()));
                        _causesFound++;
                        spot.SetText(_draggable.GetText());
                        spot.Unhighlight();
                        spot.Disable();
                        // The dot for the cause just placed is at index
                        // effects-plus-causes-minus-one.
                        SetProgressDots(_progressDots, _effectsFound + _causesFound - 1, _causeAttempts, true);
                        _causeAttempts = 0;
                        DisableUserInput(true);
                        _endCauseSequence = new AudioSequence(_correctSfx, GetRandomPositive());
                        if (_causesFound < _questionData.CauseCount)
                            _endCauseSequence.Audios.Add(_causeFindAudios[_causesFound]);
                        AudioManager.Play(_endCauseSequence);
                        _endCauseSequence.Stopped += OnInstructCauseAudioStopped;
                        if (_listenButton != null)
                            _listenButton.Enable();
                    }
                    else
                    {
                        if (_causeAttempts == 1)
                        {
                            if (!_scores.ContainsKey(CAUSE_SKILL_NAME))
                                _scores.Add(CAUSE_SKILL_NAME,
                                            new ActivityPercentageData
                                            {
                                                NumPossible = 0
                                            });
                            _scores[CAUSE_SKILL_NAME].NumPossible++;

                            var questionNumber =
                                (short)(_scores[CAUSE_SKILL_NAME].Responses.Count + 1);
                            var responseNumber = (short)
                                (_questionData.SelectablesCorrected.IndexOf(_draggable.GetText()) + 1);
                            _scores[CAUSE_SKILL_NAME].Responses.Add(
                                new ActivityQuestionInfo(1, questionNumber, responseNumber));
                        }
                        // A miss marks the dot of the cause being sought, which is index
                        // effects-plus-causes, with one attempt added in advance as in the effect
                        // phase.
                        SetProgressDots(_progressDots, _effectsFound + _causesFound, _causeAttempts + 1, false);
                        if (_causeAttempts == 1)
                            AudioManager.Play(new AudioSequence(_incorrectSfx, _causeFirstIncorrectAudio));
                        else
                        {
                            // From the second miss on, only the unplaced correct causes remain,
                            // each highlighted, and the listen button is disabled.
                            AudioManager.Play(new AudioSequence(_incorrectSfx, _causeSecondIncorrectAudio));
                            var correctCauses = _questionData.Causes.Where(x => _causeBoxes.All(y => x != y.GetText()));
                            var changedChoices = _questionData.Selectables.Where(x => correctCauses.Contains(x.Value))
                                                              .Select(x => x.Key);
                            _passageText.RemoveAllChoices();
// ReSharper disable once LoopCanBeConvertedToQuery
                            foreach (var choice in changedChoices)
                            {
                                _passageText.AddChoice(choice);
                                _passageText.HighlightChoice(choice);
                            }
                            if (_listenButton != null)
                                _listenButton.Disable();
                        }

                        AudioManager.SetLastInstruction(_causeSelectTimeoutAudio);
                    }
                }
                else
                    _draggable.Location = _passageBackdrop.GetMidPoint() - new Point(_draggable.Width / 2, _draggable.Height / 2);
            }
            else
                _draggable.Location = _passageBackdrop.GetMidPoint() - new Point(_draggable.Width / 2, _draggable.Height / 2);
        }

        /// <summary>
        /// Closes a cause-phase drag, and also runs when OnListenPressed calls it. After two or
        /// more misses it highlights the unplaced causes again.
        /// </summary>
        private void OnDraggableClosedFromCause(object sender, PressEventArgs e)
        {
            AudioManager.PlaySfx(_clickSfx);
            AudioManager.SetLastInstruction(_causeSelectTimeoutAudio);

            _passageText.Enable();
            _passageText.ClearSelections();

            // For inactivity, highlight answers they still don't have
            if (_causeAttempts >= 2)
            {
                var correctCauses = _questionData.Causes.Where(x => _causeBoxes.All(y => x != y.GetText()));
                var changedChoices = _questionData.Selectables.Where(x => correctCauses.Contains(x.Value))
                                                  .Select(x => x.Key);
// ReSharper disable once LoopCanBeConvertedToQuery
                foreach (var choice in changedChoices)
                    _passageText.HighlightChoice(choice);
            }

            _draggable.Location = new Point(-10000, -10000);
        }

        /// <summary>
        /// After the correct sequence, it moves to the signal phase once every cause box is filled.
        /// Otherwise it restores all phrases not yet placed in either kind of box.
        /// </summary>
        private void OnInstructCauseAudioStopped(object sender, AudioSequenceEventArgs e)
        {
            _endCauseSequence.Stopped -= OnInstructCauseAudioStopped;

            if (_causesFound == _questionData.CauseCount)
                GoToState(QUESTION_SIGNAL_STATE);
            else
            {
                _passageText.RemoveAllChoices();
                var shuffledChoices = _questionData.SelectablesRaw;
                var taken = Enumerable.Where(
                    _effectBoxes.Union(_causeBoxes), x => !string.IsNullOrEmpty(x.GetText()))
                         .Select(x => _questionData.GetRawFromCorrectedSelectable(x.GetText())).ToList();
                var remainingChoices = shuffledChoices.Except(taken).ToList();
                remainingChoices.ForEach(x => _passageText.AddChoice(x));
                EnableUserInput(_isOpenLayout ? SHORT_TIMEOUT : MEDIUM_TIMEOUT);
            }
        }
        #endregion

        #region Signal Phase

        /// <summary>
        /// The signal phase does not use the draggable. The cause handlers are removed and none are
        /// added, and the passage offers signal words, each tracked by occurrence, with toggling
        /// turned on.
        /// </summary>
        [State(QUESTION_SIGNAL_STATE)]
        public void QuestionSignalState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _signalAttempts = 0;
                    _draggable.Closed -= OnDraggableClosedFromCause;
                    _draggable.PressEnded -= OnDraggableReleasedFromCause;
                    _passageText.ChoicePressed -= OnChoicePressedFromCause;
                    _passageText.ChoicePressed += OnChoicePressedFromSignal;

                    _passageText.RemoveAllChoices();
                    // Each word's occurrence number is the count of that word already added plus
                    // 1. For example, the list if, then, if becomes if#1, then#1, if#2, so
                    // repeated words stay separate choices.
                    foreach (var choice in _questionData.SelectableSignals)
                    {
                        var safeChoice = choice;
                        _passageText.AddChoice(
                            choice,
                            _passageText.GetChoices().Count(x => x == safeChoice) + 1,
                            true);
                    }
                    _passageText.Toggle = true;

                    break;

                case 1:
                    WaitForAudio(_signalFindAudio);
                    AudioManager.SetLastInstruction(_signalTimeoutAudio);
                    break;

                case 2:
                    EnableUserInput(_isOpenLayout ? SHORT_TIMEOUT : MEDIUM_TIMEOUT);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Every tap counts as an attempt and removes that occurrence from the passage, whether it
        /// is right or wrong. A word is correct when it appears in CorrectSignals.
        /// </summary>
        private void OnChoicePressedFromSignal(object sender, ChoicePressEventArgs e)
        {
            _signalAttempts++;
            _passageText.RemoveChoice(e.ChoicePressed, e.ChoiceOccurrence);

            if (_questionData.CorrectSignals.Contains(e.ChoicePressed))
            {
                if (_signalAttempts == 1)
                {
                    if (!_scores.ContainsKey(SIGNAL_SKILL_NAME))
                        _scores.Add(
                            SIGNAL_SKILL_NAME, new ActivityPercentageData()
                                               {
                                                   NumPossible = 0
                                               }
                            );
                    _scores[SIGNAL_SKILL_NAME].NumPossible++;
                    _scores[SIGNAL_SKILL_NAME].NumCorrect++;
                    var questionNumber = (short)(_scores[SIGNAL_SKILL_NAME].Responses.Count + 1);
                    // IndexOf finds the first occurrence of the word, so every tap of a repeated
                    // word records the same response number.
                    var responseNumber = (short)(_questionData.SelectableSignals.IndexOf(e.ChoicePressed) + 1);
                    _scores[SIGNAL_SKILL_NAME].Responses.Add(new ActivityQuestionInfo(1, questionNumber, responseNumber));
                }

                // The signal uses the last dot, at index effects-plus-causes. When correct, the
                // raw attempt count sets the colour: attempt 1 gives green and attempt 2 gives
                // blue.
                SetProgressDots(_progressDots, _effectsFound + _causesFound, _signalAttempts, true);
                DisableUserInput(true);
                _endSignalSequence = new AudioSequence(_correctSfx, GetRandomPositive());
                AudioManager.Play(_endSignalSequence);
                _endSignalSequence.Stopped += OnInstructSignalAudioStopped;

                // Highlight the paired signal word that didn't get pressed
                var lowerCaseChoice = e.ChoicePressed.ToLower();
                // The comparison is case-insensitive, so "If" highlights "then" and "then"
                // highlights "if". Any other word gives an empty string and nothing is
                // highlighted.
                var highlightChoice =
                    lowerCaseChoice == "if" ? "then" : lowerCaseChoice == "then" ? "if" : "";
                if (!string.IsNullOrEmpty(highlightChoice))
                    _passageText.TextObject.HighlightText(highlightChoice, 1, true, true, true);
            }
            else
            {
                if (_signalAttempts == 1)
                {
                    if (!_scores.ContainsKey(SIGNAL_SKILL_NAME))
                        _scores.Add(
                            SIGNAL_SKILL_NAME, new ActivityPercentageData()
                                               {
                                                   NumPossible = 0
                                               }
                            );
                    _scores[SIGNAL_SKILL_NAME].NumPossible++;
                    var questionNumber = (short)(_scores[SIGNAL_SKILL_NAME].Responses.Count + 1);
                    var responseNumber = (short)(_questionData.SelectableSignals.IndexOf(e.ChoicePressed) + 1);
                    _scores[SIGNAL_SKILL_NAME].Responses.Add(new ActivityQuestionInfo(1, questionNumber, responseNumber));
                }

                // As in the other phases, a miss shows the dot with one attempt added in advance
                // and awards no bit.
                SetProgressDots(_progressDots, _effectsFound + _causesFound, _signalAttempts + 1, false);
                if (_signalAttempts == 1)
                    AudioManager.Play(new AudioSequence(_incorrectSfx, _signalFirstIncorrectAudio));
                else
                {
                    // From the second miss on, the passage keeps only the correct signal words,
                    // each highlighted as occurrence 1.
                    AudioManager.Play(new AudioSequence(_incorrectSfx, _signalSecondIncorrectAudio));
                    _passageText.ClearSelections();
                    _passageText.RemoveAllChoices();
                    foreach (var choice in _questionData.CorrectSignals)
                    {
                        _passageText.AddChoice(choice, 1, true);
                        _passageText.HighlightChoice(choice);
                    }
                    if (_listenButton != null)
                        _listenButton.Disable();
                }
            }
        }

        /// <summary>
        /// Ends the question by undoing the per-question wiring. The listen button's Pressed
        /// handler is removed here because the next question's effect state adds it again. The next
        /// state is the outro after the last question index, otherwise the next question. For
        /// example, with 3 questions, index 2 leads to the outro.
        /// </summary>
        private void OnInstructSignalAudioStopped(object sender, AudioSequenceEventArgs e)
        {
            _passageText.Disable();
            _passageText.ChoicePressed -= OnChoicePressedFromSignal;
            if (_listenButton != null)
            {
                _listenButton.Disable();
                _listenButton.Pressed -= OnListenPressed;
            }
            _endSignalSequence.Stopped -= OnInstructSignalAudioStopped;
            GoToState(_questionNumber == (_allData.Questions.Count - 1) ? OUTRO_STATE : QUESTION_EFFECT_STATE);
        }
        #endregion
        #endregion
        #region Outro

        /// <summary>
        /// Hands the accumulated scores to the base class, then plays the closing instruction and
        /// enables the Lets Go nav button. This state never calls GoToState.
        /// </summary>
        [State(OUTRO_STATE)]
        public void OutroState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _clickLetsGoAudio = InitializeAudio("clickLetsGo");
                    SetPercentageScoresData(_scores);

                    break;

                case 1:
                    EnableUserInput(15000, false);
                    AudioManager.PlayInstruction(_clickLetsGoAudio);
                    NavBar.EnableButton(NavBarButton.LetsGo);
                    NavBar.LegacyShow(false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #endregion

        #region Helper Methods

        /// <summary>
        /// Input is disabled before the change of state, so no press is handled while the states
        /// switch.
        /// </summary>
        private void GoToState(int state)
        {
            DisableUserInput(true);
            StateManager.GoToState(state);
        }

        /// <summary>
        /// The cover fades in over the screen here, which makes the elements beneath it disappear;
        /// FadeInElements does the reverse. By default the state waits for the fade.
        /// </summary>
        private void FadeOutElements(int delayMs = 0, bool wait = true)
        {
            var evt = _fadeGraphic.FadeIn(FADE_TIME, delayMs);

            if (wait)
                StateManager.WaitFor(evt);
        }

        private void FadeInElements(int delayMs = 0, bool wait = true)
        {
            var evt = _fadeGraphic.FadeOut(FADE_TIME, delayMs);

            if (wait)
                StateManager.WaitFor(evt);
        }

        /// <summary>
        /// SafeDispose is called on each item, so callers can pass any mix of review sprites and
        /// audio in one call.
        /// </summary>
        private static void DisposeMany(params IDisposable[] disposables)
        {
            foreach (var disposable in disposables)
                disposable.SafeDispose();
        }

        #region Random positive

        private void InitializeRandomPositives()
        {
            for (var i = 0; i < _randomPositives.Length; i++)
            {
                _randomPositives[i] = InitializeAudio("positiveStatement" + (i + 1));
            }
        }

        /// <summary>
        /// The value from Random is used directly as an array index, so it must be below the array
        /// length of 3.
        /// </summary>
        private Imagine.Interface.Sprites.IAudio GetRandomPositive()
        {
            return _randomPositives[Random(_randomPositives.Length)];
        }

        #endregion

        /// <summary>
        /// Stacks the boxes in one column at x, 5 px apart, centred on y=265. Example with 100 px
        /// boxes: 2 boxes give half=1 and startY=265-(105-2)=162, so they sit at 162 and 267. 3
        /// boxes give startY=265-(105+50)=110, so they sit at 110, 215 and 320, and the middle box
        /// is centred on 265. First() throws on an empty collection.
        /// </summary>
        private static void DistributeBoxes(ICollection<Box> boxes, int x)
        {
            var boxHeight = (int)boxes.First().Height;
            var half = boxes.Count / 2;
            if (boxes.Count % 2 == 0)
            {
                var startY = 265 - (half * (boxHeight + 5) - 2);
                foreach (var box in boxes)
                {
                    box.Location = new Point(x, startY);
                    startY += boxHeight + 5;
                }
            }
            else
            {
                var startY = 265 - (half * (boxHeight + 5) + (boxHeight / 2));
                foreach (var box in boxes)
                {
                    box.Location = new Point(x, startY);
                    startY += boxHeight + 5;
                }
            }
        }

        /// <summary>
        /// Sets the dot's status from the attempt count: 1 is Correct, 2 is Correction and 3 or
        /// more is Incorrect. A matching green, blue or red booster bit is added only when award is
        /// true, which callers pass only for correct answers.
        /// </summary>
        private void SetProgressDots(IProgressDots dots, int index, int attempts, bool award = false)
        {
            switch (attempts)
            {
                case 0:
                    throw new Exception("Should be impossible to set progress dots on 0 attempts.");

                case 1:
                    dots.SetStatus(ProgressDotStatus.Correct, index);
                    if (award)
                        RewardManager.AddBoosterBit(BoosterBitColor.Green);
                    break;

                case 2:
                    dots.SetStatus(ProgressDotStatus.Correction, index);
                    if (award)
                        RewardManager.AddBoosterBit(BoosterBitColor.Blue);
                    break;

                default:
                    dots.SetStatus(ProgressDotStatus.Incorrect, index);
                    if (award)
                        RewardManager.AddBoosterBit(BoosterBitColor.Red);
                    break;
            }
        }

        /// <summary>
        /// Media names are the base name, a 1-based slot number for find prompts, and the grade
        /// suffix. For example, "effectFind2_4th" is the second effect prompt in fourth grade.
        /// </summary>
        private void LoadGradeAudios()
        {
            if (!_loadedGradeAudios)
            {
                for (var i = 0; i < _questionData.EffectCount; i++)
                {
                    _effectFindAudios.Add(
                        InitializeAudio(
                            "effectFind" + (i + 1) + _gradeSuffix));
                }
                _effectFirstIncorrectAudio = InitializeAudio(
                    "effectFirstIncorrect" + _gradeSuffix);
                _effectSecondIncorrectAudio = InitializeAudio(
                    "effectSecondIncorrect" + _gradeSuffix);
                _effectSelectTimeoutAudio = InitializeAudio(
                    "effectSelectTimeout" + _gradeSuffix);
                _effectDragTimeoutAudio = InitializeAudio(
                    "effectDragTimeout" + _gradeSuffix);
                for (var i = 0; i < _questionData.CauseCount; i++)
                {
                    _causeFindAudios.Add(
                        InitializeAudio(
                            "causeFind" + (i + 1) + _gradeSuffix));
                }
                _causeFirstIncorrectAudio = InitializeAudio(
                    "causeFirstIncorrect" + _gradeSuffix);
                _causeSecondIncorrectAudio = InitializeAudio(
                    "causeSecondIncorrect" + _gradeSuffix);
                _causeSelectTimeoutAudio = InitializeAudio(
                    "causeSelectTimeout" + _gradeSuffix);
                _causeDragTimeoutAudio = InitializeAudio(
                    "causeDragTimeout" + _gradeSuffix);
                _signalFindAudio = InitializeAudio(
                    "signalFind" + _gradeSuffix);
                _signalFirstIncorrectAudio = InitializeAudio(
                    "signalFirstIncorrect" + _gradeSuffix);
                _signalSecondIncorrectAudio = InitializeAudio(
                    "signalSecondIncorrect" + _gradeSuffix);
                _signalTimeoutAudio = InitializeAudio(
                    "signalTimeout" + _gradeSuffix);
                _listenInstructAudio = InitializeAudio("listen");

                if (_gradeSuffix != "_3rd") // Not used in 3rd grade
                {
                    _effectPostPassageAudio = InitializeAudio(
                        "effectPostPassage" + _gradeSuffix);
                    _causePostPassageAudio = InitializeAudio(
                        "causePostPassage" + _gradeSuffix);
                    _signalPostPassageAudio = InitializeAudio(
                        "signalPostPassage" + _gradeSuffix);
                }

                _loadedGradeAudios = true;
            }
        }

        #endregion

        #region Nested Classes

        /// <summary>
        /// Pairs a graphic with a text child placed at (10,50). When a highlight name is given, a
        /// second graphic offset by (-15,-15) becomes the container's highlight sprite. The
        /// constructor queues both downloads with the state manager.
        /// </summary>
        protected class Box : IDisposable
        {
            protected readonly IText Text;

            #region Instantiation
            public Box(IMediaSet mediaSet, IFactory factory, IStateManager stateManager, string boxMediaName, string boxMediaHighlightName = "")
            {
                // Instantiate controls that we use
                ContainerSprite = factory.GraphicFactory.Create(mediaSet, boxMediaName);
                if (!string.IsNullOrEmpty(boxMediaHighlightName))
                {
                    var highlightSprite = factory.GraphicFactory.Create(mediaSet, boxMediaHighlightName,
                        ContainerSprite);
                    highlightSprite.Location += new Point(-15, -15);
                    ContainerSprite.HighlightSprite = highlightSprite;
                    stateManager.WaitFor(highlightSprite.Download());
                }
                ContainerSprite.Enable();

                stateManager.WaitFor(ContainerSprite.Download());

                // The text starts empty, and SetText fills it when a phrase is placed.
                Text = factory.TextFactory.Create("", ContainerSprite);
                Text.FontFamily = CLEAN_FONT;
                Text.Location = new Point(10, 50);
            }

            #endregion

            public IGraphic ContainerSprite { get; set; }

            #region Properties

            public Point Location
            {
                get { return ContainerSprite.Location; }
                set { ContainerSprite.Location = value; }
            }

            public double Width { get { return ContainerSprite.Width; } }

            public double Height { get { return ContainerSprite.Height; } }

            #endregion

            #region Methods

            public string GetText()
            {
                return Text.GetText();
            }

            /// <summary>
            /// The text is sized to fit inside the container using its current offsets. On a fresh
            /// box, a 220x150 container with the text at (10,50) gives a width of 220-20=200 and a
            /// fitted height of 150-50-10=90, before centring.
            /// </summary>
            public void SetText(string text)
            {
                Text.SetText(text);
                Text.FontSize = 24;
                Text.Width = ContainerSprite.Width - (Text.X * 2);
                Text.FitTextToHeight(ContainerSprite.Height - Text.Y - Text.X);
                Text.Center();
            }

            public void Highlight()
            {
                ContainerSprite.Highlight();
            }

            public void Unhighlight()
            {
                ContainerSprite.Unhighlight();
            }

            public virtual void Enable()
            {
                ContainerSprite.Enable();
            }

            public virtual void Disable()
            {
                ContainerSprite.Disable();
            }


            /// <summary>
            /// Only the container is disposed here. The text and the highlight sprite were created
            /// as its children.
            /// </summary>
            public virtual void Dispose()
            {
                ContainerSprite.Dispose();
            }

            #endregion
        }

        /// <summary>
        /// A box whose container is draggable and that has a close sprite near its top-right
        /// corner. It forwards the container's press-end and the close sprite's press through its
        /// own PressEnded and Closed events, so the activity can swap handlers per phase without
        /// touching the sprites.
        /// </summary>
        protected class DraggableBox : Box
        {
            private readonly IGraphic _closeSprite;
            private EventHandler<PressEventArgs> _pressEnded;
            private EventHandler<PressEventArgs> _closePressed;

            public DraggableBox(IMediaSet mediaSet, IFactory factory, IStateManager stateManager, string boxMediaName, string boxMediaHighlightName = "")
                : base(mediaSet, factory, stateManager, boxMediaName, boxMediaHighlightName)
            {
                ContainerSprite.Dragging.IsEnabled = true;
                ContainerSprite.PressEnded += OnPressEnded;

                Text.Enable();
                Text.PassthroughEvents = true;

                _closeSprite = factory.GraphicFactory.Create(mediaSet, "draggableBoxClose", ContainerSprite);
                // The close sprite is placed 20 px in from the right edge and 10 px above the top,
                // relative to the container.
                _closeSprite.Location = new Point(ContainerSprite.Width - 20, -10);
                _closeSprite.Enable();
                _closeSprite.Pressed += OnClosePressed;

                stateManager.WaitFor(_closeSprite.Download());
            }

            public override void Enable()
            {
                base.Enable();
                _closeSprite.Enable();
            }

            public override void Disable()
            {
                base.Disable();
                _closeSprite.Disable();
            }

            /// <summary>
            /// Detaches from the sprites before disposing them, so no forwarded event fires from a
            /// disposed box.
            /// </summary>
            public override void Dispose()
            {
                ContainerSprite.PressEnded -= OnPressEnded;
                _closeSprite.Pressed -= OnClosePressed;
                base.Dispose();
            }

            private void OnPressEnded(object sender, PressEventArgs e)
            {
                _pressEnded.RaiseEvent(sender, e);
            }

            private void OnClosePressed(object sender, PressEventArgs e)
            {
                _closePressed.RaiseEvent(sender, e);
            }

            /// <summary>
            /// Custom accessors keep one private delegate per event, and a remove is skipped when
            /// no handler is attached.
            /// </summary>
            public event EventHandler<PressEventArgs> PressEnded
            {
                add { _pressEnded += value; }
                remove { if (_pressEnded != null) _pressEnded -= value; }
            }

            public event EventHandler<PressEventArgs> Closed
            {
                add { _closePressed += value; }
                remove { if (_closePressed != null) _closePressed -= value; }
            }
        }
        #endregion
    }
    #endregion
}
