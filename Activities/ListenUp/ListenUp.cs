/*
 * Runs a listening-comprehension activity as a numbered state machine: StateManager calls each
 * [State] method once per interaction, and the code moves on with WaitFor, GoToState and
 * GoToInteraction. DataSet picks one of two tracks. Datasets 1–6 show a target picture and two
 * distractor pictures for a spoken sentence. Datasets 7–9 play a passage and a question, then show
 * three text answers that are committed through check buttons. One Attempt record per question
 * drives question order, second tries, forced-correct walkthroughs, booster bits and ScoreResponse
 * results, which Finale saves and sends. Doors, jewels and a gem show progress, and a shared
 * animation state returns to a saved state and interaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.ListenUp {

    [ProductFeature(Product.Plus)]
    [ActivityVisibility(ReleaseLevel.Alpha, ReleaseVisibility.Users)]
    public class ListenUp : Activity {

        /// <summary>
        /// Progress for one question. GetNextQuestion and AllQuestionsDone both treat a question as
        /// finished as soon as AllDone is true.
        /// </summary>
        public class Attempt {
            public bool FirstTryToAnswer { get; set; }
            public bool GotItRight { get; set; }
            public int NumberOfTimesSeen { get; set; }

            public Attempt() {
                FirstTryToAnswer = true;
                GotItRight = false;
                NumberOfTimesSeen = 0;
            }

            /// <summary>
            /// A question closes after a right answer or after two showings. For example,
            /// NumberOfTimesSeen 2 with GotItRight false still returns true, so the question is
            /// never offered a third time.
            /// </summary>
            public bool AllDone() {
                if (NumberOfTimesSeen >= 2 || GotItRight) {
                    return true;
                }
                return false;
            }
        }

        #region Constants

        /// <summary>
        /// The values 0, 1 and 2 must stay in this order. Case 11 of the 7–9 state casts shuffled
        /// slot numbers straight to this enum, so slot 0 becomes screen centre, 1 the left third
        /// and 2 the right third.
        /// </summary>
        private enum AlignmentType {
            CenterHorizontalInScreen,
            CenterHorizontalInFirstThird,
            CenterHorizontalInLastThird,
        }

        /// <summary>
        /// Chooses both the layout MakeText applies and which QuestionData field it reads for the
        /// text.
        /// </summary>
        private enum TextType {
            QuestionSentenceText,
            TargetAnswerText,
            Distractor1Text,
            Distractor2Text
        }

        /// <summary>
        /// State numbers bound to methods through the [State] attribute. GoToState calls elsewhere
        /// use these constants, so renumbering changes which method runs.
        /// </summary>
        private const int Introduction = 1;
        private const int ModelingPart1 = 2;
        private const int ModelingCorrectClicked = 3;
        private const int ListenAndAnswerDatasets1To6 = 4;
        private const int ListenAndAnswerDatasets7To9 = 5;
        private const int Correct = 6;
        private const int ForceCorrectDatasets1To6 = 7;
        private const int ForceCorrectDatasets7To9 = 8;
        private const int Reward = 9;
        private const int IAnimation = 10;
        private const int NotRight = 11;
        private const int Finale = 12;
        /// <summary>
        /// Bounds the loop that reads saved per-dataset pass flags; it matches the nine-entry
        /// _passedDatasets array.
        /// </summary>
        private const int NumberOfDatasets = 9;
        private const int Datasets7To9SlowSentenceInteraction = 7;
        private const int Datasets7To9SkipSlowSentenceInteraction = 9;
        /// <summary>
        /// Answer slot count. Picture slots are 267 wide across the 800-wide layout, so slot
        /// numbers 0, 1 and 2 give x positions 0, 267 and 534.
        /// </summary>
        private const int NumberOfIcons = 3;

        private const int IconYpos = 372;
        private const int TextYpos = 357;
        private const float FadeInTime = 500.0f;
        private const float FadeOutTime = 250.0f;
        private const float DoorSlideTime = 1750.0f;
        /// <summary>
        /// Outward distance each door and jewel moves on one SlideDoorsAndJewels call. Datasets 7–9
        /// use 40; odd datasets 1–5 use 57; even datasets 2–6 use 67.
        /// </summary>
        private const double DoorSlideDistanceUpperDatasets = 40.0;
        private const double DoorSlideDistanceLowerOddDatasets = 57.0;
        private const double DoorSlideDistanceLowerEvenDatasets = 67.0;

        private const double AnswerChoicesFontSize = 25.0;
        private const double AnswerBoxWidth = 200.0;
        private const double AnswerBoxHeight = 200.0;
		/// <summary>
		/// Shared origin point. Full-screen layers, animations and cue highlights are placed at it,
		/// and closed doors slide back to it.
		/// </summary>
		private readonly Point _orig = new Point(0, 0);
		private readonly Point _startPos = new Point(0, 225);
		private readonly Point _endPos = new Point(0, 350);
		/// <summary>
		/// Start positions of the icon box and the sentence box. Reward slides both boxes back to
		/// these points.
		/// </summary>
		private readonly Point _iconBoxInitial = new Point(0, 300);
		private readonly Point _sentenceBoxInitial = new Point(0, -100);

        #endregion Constants

        #region Private

        /// <summary>
        /// Stays true until the first entry into the 1–6 question state builds _attempts, so later
        /// questions reuse the same records instead of resetting them.
        /// </summary>
        private bool _setup = true;
        /// <summary>
        /// A value of -1 means no question is active yet. GetNextQuestion steps it to 0, and
        /// TargetGraphic_Pressed skips progress dots while it is negative, as in the modeling
        /// tutorial.
        /// </summary>
        private int _questionNum = -1;
        /// <summary>
        /// Same role as _setup, for the 7–9 question state.
        /// </summary>
        private bool _setup2 = true;
        /// <summary>
        /// Stays true until the first passage has played, which selects the first-passage audio
        /// instead of the next-passage audio.
        /// </summary>
        private bool _comingFromState1 = true;
        /// <summary>
        /// Makes Finale save and send results only once, even if its first interaction runs again.
        /// </summary>
        private bool _finishUp = true;

        #endregion Private

        #region Protected

        /// <summary>
        /// Read-only protected views of current media and completion state. Each view returns
        /// whatever the current question last loaded, so the values change per question.
        /// </summary>
        protected IGraphic Test_TargetGraphic
        {
            get { return _targetGraphic; }
        }
        protected IGraphic Test_DistractorGraphic
        {
            get { return _distractorGraphic; }
        }
        protected IGraphic Test_DistractorGraphic2
        {
            get { return _distractorGraphic2; }
        }
        protected IText Test_TargetAnswerText
        {
            get { return _targetAnswerText; }
        }
        protected IText Test_Distractor1Text
        {
            get { return _distractor1Text; }
        }
        protected IText Test_Distractor2Text
        {
            get { return _distractor2Text; }
        }
        protected IAudio Test_SentenceAudio
        {
            get { return _sentenceAudio; }
        }
        protected IAudio Test_SentenceAudioStressed
        {
            get { return _sentenceAudioStressed; }
        }
        protected IAudio Test_QuestionAudio
        {
            get { return _questionAudio; }
        }
        protected bool Test_AllQuestionsDone
        {
            get { return AllQuestionsDone(); }
        }
        protected IGraphic[] Test_CheckMarkGraphics
        {
            get { return _checkMarkGraphics; }
        }
        #endregion Protected

        #region Variables

        /// <summary>
        /// Three check buttons, one per answer text. Index 0 commits the target and indexes 1 and 2
        /// commit the distractors; they are rebuilt each time case 12 of the 7–9 state runs.
        /// </summary>
        private IGraphic[] _checkMarkGraphics;
        /// <summary>
        /// Media names for the three spoken answer options. Case 1 of the 7–9 state builds them
        /// from the question's PassInfo.
        /// </summary>
        private string[] _answerAudios;
        private IAudio[] _answerOptionAudios;
        private IAnimation _randomAnimation;
        private IGraphic _animationGraphic;
        private IGraphic _questionBar;
        private IAudio _randomAudio;
        private string[] _animationStrings;
        /// <summary>
        /// Random permutation of 0..2. Entry 0 is the target's slot and entries 1 and 2 are the
        /// distractors' slots.
        /// </summary>
        private int[] _randomIconNums;
        /// <summary>
        /// One flag per question index that plays an interlude animation before that question. Each
        /// entry is cleared once used, so the interlude plays once.
        /// </summary>
        private bool[] _animationBoolsLowerDatasets;
        private bool[] _animationBoolsUpperDatasets;
        private bool[] _animationBoolsSuccess;
        /// <summary>
        /// Counts correct responses on any attempt and feeds the proficiency check.
        /// _percentageData.NumCorrect counts only first tries.
        /// </summary>
        private double _numCorrect;
        private string _passInfo;
        private int _animationStringsNum;
        private int _animNum;
        /// <summary>
        /// State and interaction that Animation_State jumps back to at its interaction 4. Callers
        /// set these before entering the animation.
        /// </summary>
        private int _animationReturnState;
        private int _animationReturnInteraction;
        #endregion Variables

        #region Private Fields

        private readonly int _numberOfQuestions;
        private readonly ListenUpDataPOCOs _data;
        private IProgressDots _progressDots;
        private readonly IProgressDotsFactory _progressDotsFactory;
        /// <summary>
        /// Saved pass flag per dataset index. InitializeAndPlaceJewels reads it to decide which
        /// jewels start visible.
        /// </summary>
        private bool[] _passedDatasets;
        /// <summary>
        /// Jewel graphics by index. Indexes 0–4 go to the left array and indexes 5–9 go to the
        /// right array at i − 5.
        /// </summary>
        private IGraphic[] _leftJewels;
        private IGraphic[] _rightJewels;

        private IGraphic[] _speakers;
        private IGraphic _background;
        private IGraphic _treasure;
        private IGraphic _treasureMask;
        private IGraphic _doorLeft;
        private IGraphic _doorRight;
        private IGraphic _iconBox;
        private IGraphic _sentenceBox;
        private IGraphic _foreground;
        private IGraphic _title;
        private IGraphic _whiteScreen;
        private IGraphic _speaker1;
        private IGraphic _speaker2;
        private IGraphic _speaker3;
        private IGraphic _speaker4;
        #endregion Private Field
        #region Private Audio
        private IAudio _bkgrndLoopSfx;
        private IAudio _doorsOpenSfx;
        private IAudio _rewardSfx;
        private IAudio _smallJewelSfx;
        private IAudio _fadeInSfx;

        private IAudio _letsPlayTom;
        private IAudio _readyTom;
        private IAudio _reminder;
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _clickhere;
        private IAudio _firstPass;
        private IAudio _nextPass;
        private IAudio _heresQuest;
        private IAudio _nextQuest;
        private IAudio _notRight;
        private IActivityTimer _speakerAnimation;
        /// <summary>
        /// Current step of the speaker cycle, 0 to 3; see AnimateSpeaker.
        /// </summary>
        private int _speakerAnimationFrame;

        private IAudio _tutorial;
        private IAudio _sentenceAudio;
        private IAudio _sentenceAudioStressed;
        private IAudio _model;
        private IAudio _keyword;

        private AudioSequence _tutorialSequence;
        private AudioSequence _tutorialSequence2;

        private IGraphic _targetGraphic;
        private IGraphic _distractorGraphic;
        private IGraphic _distractorGraphic2;

        private IAudio _reward1;
        private IAudio _onYourOwn;

        private IAudio _remember;

        /// <summary>
        /// One record per question, created on first entry into whichever question state the
        /// dataset uses.
        /// </summary>
        private Attempt[] _attempts;

		private ActivityPercentageData _percentageData;

        private IAudio _normalSentenceAudio;
        private IAudio _questionAudio;
        private IAudio _slowedSentenceAudio;

        private IText _questionText;
        private IText _targetAnswerText;
        private IText _distractor1Text;
        private IText _distractor2Text;

        private IAudio[] _randomRewards;

        private IAudio _reward2;
        private IAudio _reward3;

        private IAudio _listenAgain;

        private IGraphic _hilightGraphic1;
        private IGraphic _hilightGraphic2;

        private IGraphic _gem;

        private IAudio _end1;
        private IAudio _end2;
        private IAudio _letsGo;

        /// <summary>
        /// "1" when the gem was earned and "0" when not. Finale saves it under this dataset's key.
        /// </summary>
        private string _passedString;
        #endregion Private Audio

        #region ProtoTool Methods

        /// <summary>
        /// Reads the question count and question data for the current DataSet once. The progress
        /// dots are only created later, in the first Introduction interaction.
        /// </summary>
        public ListenUp(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory)
            : base(dependencies) {
            var provider = new ListenUpDataProvider(DynamicDataProvider);
            _numberOfQuestions = provider.GetNumberOfQuestions(DataSet);
            _data = provider.GetDatasetData(DataSet);
            _progressDotsFactory = progressDotsFactory;
        }

        [State(Introduction)]
        public void Introduction_State() {
            switch (StateManager.Interaction) {
                case 0:
                    // Retrieve previously obtained jewels
                    RetrievePreviousJewelsWon();

                    // Initialize all graphics and audio needed for state 1
                    InitializeState1GraphicsAndAudio();
                    // Scoring must exist before any answer, because every ScoreResponse call adds
                    // to _percentageData.
                    _percentageData = SetupScoring();

                    // The animation flag arrays built here are indexed by the question states and
                    // Correct, so this call has to come first.
                    SetupRandomAnimations();
					_progressDots = _progressDotsFactory.Create(_numberOfQuestions, 5);
                    // The progress dots are used only after this download wait; interaction 1
                    // initializes them.
                    StateManager.WaitFor(_progressDots.Download());
                    break;
                case 1:
                    // Initialize runs only after the download wait in interaction 0 has finished.
                    _progressDots.Initialize();
					_progressDots.CenterOnScreenAtY(555);

                    NavBar.LegacyShow(false, false);
                    // Kept hidden during the opening audio and animation; interaction 4 shows the
                    // dots again.
                    _progressDots.Hide();
                    // Place graphics seen in state 1
                    PlaceState1Graphics();
                    // Play Tom saying, "Let's play..."
                    AudioManager.PlaySfx(_bkgrndLoopSfx, 0.5f, false, false);

                    // The state stays here until this audio ends, then moves on to the opening
                    // animation.
                    WaitEvent letsPlayTomWaitEvent = AudioManager.Play(_letsPlayTom, false);
                    StateManager.WaitFor(letsPlayTomWaitEvent);
                    break;
                case 2:
                    // Leaves this state for the animation. PlayInitialAnimation stores interaction
                    // 3 as the return point.
                    PlayInitialAnimation();
                    break;
                case 3:
                    _title.FadeOut(FadeInTime, 0);
                    // Picks a reminder clip by word class for each dataset pair. Datasets 7–9
                    // reuse the clip of dataset 6.
                    switch (DataSet) {
                        case 1:
                        case 2:
                            _reminder = InitializeAudio("nouns_Tom", AudioType.Instruction, AudioRequirement.Required, true);
                            break;
                        case 3:
                        case 4:
                            _reminder = InitializeAudio("verbs_Tom", AudioType.Instruction, AudioRequirement.Required, true);
                            break;
                        case 5:
                            _reminder = InitializeAudio("adj_Tom", AudioType.Instruction, AudioRequirement.Required, true);
                            break;
                        case 6:
                            _reminder = InitializeAudio("nvadj_Tom", AudioType.Instruction, AudioRequirement.Required, true);
                            break;
                        case 7:
                        case 8:
                        case 9:
                            _reminder = InitializeAudio("nvadj_Tom", AudioType.Instruction, AudioRequirement.Required, true);
                            break;
                    }
                    break;
                case 4:
					_progressDots.Show();

					// Plays reminder, then ready, then instructions as one sequence. Datasets 7–9
					// use the second instruction clip.
					switch (DataSet) {
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
							StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(_reminder, _readyTom, _instruct1), false));
							break;
                        case 7:
                        case 8:
                        case 9:
							StateManager.WaitFor(AudioManager.PlayInstruction(InitializeAudioSequence(_reminder, _readyTom, _instruct2), false));
							break;
                    }
                    break;
                case 5:
					StateManager.WaitFor(_iconBox.SlideTo(_orig, 1000.0f, 0));
                    break;
                case 6:
					// Stops sound effects still on the sfx channel, including the background loop
					// started in interaction 1, before questions begin.
					AudioManager.InterruptSfxChannel();
					// Datasets 1, 3 and 5 open with the modeling tutorial. Datasets 2, 4 and 6
					// start picture questions at once, and datasets 7–9 start the text track.
					switch (DataSet) {
                        case 1:
                        case 3:
                        case 5:
                            StateManager.GoToState(ModelingPart1);
                            break;
                        case 2:
                        case 4:
                        case 6:
                            StateManager.GoToState(ListenAndAnswerDatasets1To6);
                            break;
                        case 7:
                        case 8:
                        case 9:
                            StateManager.GoToState(ListenAndAnswerDatasets7To9);
                            break;
                    }
                    break;
                default:
                    // Any later interaction repeats, which parks the state until a GoToState takes
                    // effect.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Reads keys passed_dataset_0 to passed_dataset_8, with a missing key taken as "0". Only
        /// the exact value 1 marks a pass; text that is not numeric makes Convert.ToInt32 throw.
        /// </summary>
        private void RetrievePreviousJewelsWon() {
            _passedDatasets = new bool[9];
            for (var i = 0; i < NumberOfDatasets; i++) {
                var str = GetActivitySpecific("passed_dataset_" + i, "0");
                if (Convert.ToInt32(str) == 1) {
                    _passedDatasets[i] = true;
                }
                else {
                    _passedDatasets[i] = false;
                }
            }
        }

        /// <summary>
        /// Sets up the opening interlude. _animNum 1 is decremented to 0 by Animation_State, string
        /// index 0 picks the first shuffled animation, and control returns to the next interaction
        /// of the current state.
        /// </summary>
        private void PlayInitialAnimation() {
            _animNum = 1;
            _animationStringsNum = 0;
            _animationReturnState = StateManager.State;
            _animationReturnInteraction = StateManager.Interaction + 1;
            StateManager.GoToState(IAnimation);
        }

        /// <summary>
        /// Full-screen layers sit at the origin. The two boxes start at their own positions and
        /// slide in later; the icon box does so in Introduction interaction 5.
        /// </summary>
        private void PlaceState1Graphics() {
            _background.Location = _orig;
            _treasure.Location = _orig;
            _treasureMask.Location = _orig;
            _doorLeft.Location = _orig;
            _doorRight.Location = _orig;
            _foreground.Location = _orig;
            _title.Location = _orig;
            _sentenceBox.Location = _sentenceBoxInitial;
            _iconBox.Location = _iconBoxInitial;
        }

        /// <summary>
        /// Loads every sound and layer the opening needs. Jewels are placed here, so
        /// _passedDatasets must already be loaded.
        /// </summary>
        private void InitializeState1GraphicsAndAudio() {
            _bkgrndLoopSfx = InitializeAudio("bkgrdloop", AudioType.Sfx);
            _doorsOpenSfx = InitializeAudio("doorsopen", AudioType.Sfx);
            _rewardSfx = InitializeAudio("reward", AudioType.Sfx);
            _smallJewelSfx = InitializeAudio("smallJewelSFX", AudioType.Sfx);

            _background = InitializeGraphic("background");
            _treasure = InitializeGraphic("treasure");
            _treasureMask = InitializeGraphic("treasure_mask");
            _doorLeft = InitializeGraphic("leftdoor");
            _doorRight = InitializeGraphic("rightdoor");
            InitializeAndPlaceJewels();
            _foreground = InitializeGraphic("foreground");
            _title = InitializeGraphic("title");
            _iconBox = InitializeGraphic("iconbox");
            _sentenceBox = InitializeGraphic("sentence_box");
            // The sentence box stays hidden through the picture track.
            _sentenceBox.Visible = false;
            _letsPlayTom = InitializeAudio("Lets_Play_Tom", AudioType.Instruction);
            _readyTom = InitializeAudio("ready_Tom", AudioType.Instruction);
            _instruct1 = InitializeAudio("instruct_1", AudioType.Tutorial);
            _instruct2 = InitializeAudio("instruct_2", AudioType.Tutorial);
            _clickhere = InitializeAudio("ClickHere", AudioType.Instruction);
            // _remember is loaded only for datasets 1–6. It is played after the modeling tutorial
            // and on the second timeout in the 1–6 question state.
            switch (DataSet) {
                case 1:
                case 2:
                    _remember = InitializeAudio("remember_noun", AudioType.PostAttempt,
                        AudioRequirement.Required, true);
                    break;
                case 3:
                case 4:
                    _remember = InitializeAudio("remember_verb", AudioType.PostAttempt,
                        AudioRequirement.Required, true);
                    break;
                case 5:
                case 6:
                    _remember = InitializeAudio("remember_adj", AudioType.PostAttempt,
                        AudioRequirement.Required, true);
                    break;
            }
        }
        #endregion ProtoTool Methods

        #region Activity Code

        /// <summary>
        /// Tutorial walkthrough for datasets 1, 3 and 5. It plays the sentence, then a stressed
        /// version with model and keyword clips, then asks for a click; only the target is wired,
        /// so only the correct picture advances.
        /// </summary>
        [State(ModelingPart1)]
        public void ModelingPart1_State() {
            switch (StateManager.Interaction) {
                case 0:
                    InitializeTutorialAudioAndGraphics();
                    break;
                case 1:
                    FadeInTargetAndDistractors();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_tutorialSequence, false));
                    break;
                // The second sequence plays the stressed sentence, the word-class model and the
                // keyword.
                case 2: {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_tutorialSequence2, false));
                        break;
                    }
                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickhere, false));
                    _targetGraphic.StartFlashing();
                    break;
                case 4:
                    // Distractors are not subscribed here, so the only press that moves on is the
                    // target's.
                    _targetGraphic.Enable();
                    _targetGraphic.Pressed += TargetGraphic_Pressed;
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Loads the tutorial's "_t" media. _model is loaded only for datasets 1, 3 and 5, which
        /// are the only datasets that enter ModelingPart1.
        /// </summary>
        private void InitializeTutorialAudioAndGraphics() {
            _fadeInSfx = InitializeAudio("LU_anwr_fadeon_sfx", AudioType.Sfx);

            _tutorial = InitializeAudio("tutorial", AudioType.Tutorial, AudioRequirement.Required, true);
            _sentenceAudio = InitializeAudio("phrase_t", AudioType.Instruction);
            _sentenceAudioStressed = InitializeAudio("incorrect_audio_stressed_t", AudioType.Instruction);
            _keyword = InitializeAudio("keyword", AudioType.PostAttempt, AudioRequirement.Required, true);

            switch (DataSet) {
                case 1:
                    _model = InitializeAudio("ModelNoun", AudioType.PostAttempt, AudioRequirement.Required, true);
                    break;
                case 3:
                    _model = InitializeAudio("ModelVerb", AudioType.PostAttempt, AudioRequirement.Required, true);
                    break;
                case 5:
                    _model = InitializeAudio("ModelAdj", AudioType.PostAttempt, AudioRequirement.Required, true);
                    break;
            }

            // Two sequences: the first plays the tutorial and the plain sentence, and the second
            // plays the stressed sentence, the model and the keyword.
            _tutorialSequence = InitializeAudioSequence(_tutorial, _sentenceAudio);
            _tutorialSequence2 = InitializeAudioSequence(_sentenceAudioStressed, _model, _keyword);

            _targetGraphic = InitializeGraphic("target_graphic_t", null, true);
            _distractorGraphic = InitializeGraphic("distractor_graphic_t", null, true);
            _distractorGraphic2 = InitializeGraphic("distractor_graphic2_t", null, true);
            _targetGraphic.HighlightSprite = InitializeGraphic("tMainHi_t", null, false);
            _distractorGraphic.HighlightSprite = InitializeGraphic("dMainHi_t", null, false);
            _distractorGraphic2.HighlightSprite = InitializeGraphic("d2MainHi_t", null, false);
        }

        /// <summary>
        /// Shuffles the slots and fades the three pictures in from transparent. For example, the
        /// permutation [2,0,1] puts the target at x 534, distractor one at 0 and distractor two at
        /// 267.
        /// </summary>
        private void FadeInTargetAndDistractors() {
            _randomIconNums = GenerateRandoms(NumberOfIcons);
            _targetGraphic.Opacity = 0;
            _distractorGraphic.Opacity = 0;
            _distractorGraphic2.Opacity = 0;
            _targetGraphic.Location = new Point(267 * _randomIconNums[0], IconYpos);
            _distractorGraphic.Location = new Point(267 * _randomIconNums[1], IconYpos);
            _distractorGraphic2.Location = new Point(267 * _randomIconNums[2], IconYpos);
            AudioManager.PlaySfx(_fadeInSfx, 0.5f, false, false);
            _targetGraphic.FadeIn(FadeInTime, 0);
            _distractorGraphic.FadeIn(FadeInTime, 0);
            _distractorGraphic2.FadeIn(FadeInTime, 0);
        }

        /// <summary>
        /// Handles a press on the correct picture. The pass dot is set here only when the question
        /// has never been shown before, that is, on a first-try answer; in the tutorial
        /// _questionNum is -1, so this is skipped.
        /// </summary>
        private void TargetGraphic_Pressed(object sender, PressEventArgs e) {
            if (_questionNum >= 0 && _attempts[_questionNum].NumberOfTimesSeen == 0) {
                _progressDots.SetStatus(ProgressDotStatus.Pass, _questionNum);
            }
			DisableUserInput(true);
            // All three handlers are removed so a second press cannot run this logic or a
            // distractor handler again before the next state rewires them.
            _targetGraphic.Pressed -= TargetGraphic_Pressed;
            _distractorGraphic.Pressed -= DistractorGraphicOnPressed;
            _distractorGraphic2.Pressed -= DistractorGraphicOnPressed;
            if (_targetGraphic.IsFlashing) {
                _targetGraphic.StopFlashing();
            }

            _targetGraphic.Highlight();

            // The next step depends on the current state: the tutorial moves to its praise state,
            // a forced walkthrough records the answer without scoring it, and a normal question
            // scores response 0.
            switch (StateManager.State) {
                case ModelingPart1:
                    _targetGraphic.StopFlashing();
                    StateManager.GoToState(ModelingCorrectClicked);
                    break;
                case ForceCorrectDatasets1To6:
                    // After two misses, this press raises NumberOfTimesSeen to 3, so Correct
                    // awards a blue bit and does not slide the doors.
                    _attempts[_questionNum].GotItRight = true;
                    _attempts[_questionNum].NumberOfTimesSeen++;
                    // When this was the last open question, the screen is cleared here and control
                    // goes straight to Reward, skipping Correct.
                    if (AllQuestionsDone()) {
                        if (_targetGraphic != null) {
                            _targetGraphic.FadeOut(FadeOutTime, 0);
                        }
                        if (_distractorGraphic != null) {
                            _distractorGraphic.FadeOut(FadeOutTime, 0);
                        }
                        if (_distractorGraphic2 != null) {
                            _distractorGraphic2.FadeOut(FadeOutTime, 0);
                        }
                        if (_iconBox != null) {
                            _iconBox.SlideTo(_iconBoxInitial, 1000.0f, 0);
                        }
                        if (_sentenceBox != null) {
                            _sentenceBox.SlideTo(_sentenceBoxInitial, FadeInTime, 0);
                        }
                        if (_animationGraphic != null) {
                            _animationGraphic.Dispose();
                        }
                        StateManager.GoToState(Reward);
                    }
                    else {
                        StateManager.GoToState(Correct);
                    }
                    break;
                case ListenAndAnswerDatasets1To6:
                    _attempts[_questionNum].GotItRight = true;
                    _attempts[_questionNum].NumberOfTimesSeen++;
                    ScoreResponse(0);
                    StateManager.GoToState(Correct);
                    break;
            }
        }

        /// <summary>
        /// Works out which distractor was chosen. Pictures are told apart by media name, and text
        /// answers by which check button raised the press.
        /// </summary>
        private void DistractorGraphicOnPressed(object sender, PressEventArgs e) {
            switch (DataSet) {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    DistractorClicked(((IGraphic)sender).MediaName.Contains("distractor_graphic2") ? (short)2 : (short)1);
                    break;
                case 7:
                case 8:
                case 9:
                    DistractorClicked(_checkMarkGraphics[1] == sender ? _distractor1Text : _distractor2Text);
                    break;
            }
        }

        /// <summary>
        /// Highlights the chosen wrong picture, stops input and scores the distractor number (1 or
        /// 2; any nonzero response counts as wrong). The first miss goes to NotRight; the second
        /// goes to the forced walkthrough.
        /// </summary>
        private void DistractorClicked(short distractorNum) {
            switch (distractorNum) {
                case 1:
                    _distractorGraphic.Highlight();
                    break;
                case 2:
                    _distractorGraphic2.Highlight();
                    break;
            }
            DisableUserInput(true);

            _targetGraphic.Pressed -= TargetGraphic_Pressed;
            _distractorGraphic.Pressed -= DistractorGraphicOnPressed;
            _distractorGraphic2.Pressed -= DistractorGraphicOnPressed;
            _attempts[_questionNum].NumberOfTimesSeen++;
            // Scoring runs before FirstTryToAnswer is cleared, so the first miss is recorded as
            // attempt 1.
            ScoreResponse(distractorNum);
            if (_attempts[_questionNum].NumberOfTimesSeen < 2) {
                StateManager.GoToState(NotRight);
                // Clearing this flag makes the question replay the stressed sentence and record
                // later answers as attempt 2.
                _attempts[_questionNum].FirstTryToAnswer = false;
            }
            else {
                StateManager.GoToState(ForceCorrectDatasets1To6);
            }
        }

        /// <summary>
        /// Praise after the tutorial's correct click. It fades the distractors, opens the doors one
        /// step while the reward plays, then plays the on-your-own and remember clips before real
        /// questions.
        /// </summary>
        [State(ModelingCorrectClicked)]
        public void ModelingCorrectClicked_State() {
            switch (StateManager.Interaction) {
                case 0:
                    _reward1 = InitializeAudio("reward1", AudioType.Instruction);
                    _onYourOwn = InitializeAudio("OnYourOwn", AudioType.Tutorial, AudioRequirement.Required, true);
                    break;
                case 1:
                    StateManager.WaitFor(_distractorGraphic.FadeOut(FadeOutTime, 0));
                    StateManager.WaitFor(_distractorGraphic2.FadeOut(FadeOutTime, 0));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_reward1, false));
                    // The doors open during the tutorial as well, so datasets 1, 3 and 5 take one
                    // more door step than their question count.
                    SlideDoorsAndJewels();
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_onYourOwn, false));
                    _targetGraphic.FadeOut(FadeOutTime, 0);
                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_remember, false));
                    break;
                case 5:
                    StateManager.GoToState(ListenAndAnswerDatasets1To6);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Loop for one picture question: choose the next open question, load its media, optionally
        /// play the interlude, fade in the shuffled pictures, speak the sentence, then wait for a
        /// press.
        /// </summary>
        [State(ListenAndAnswerDatasets1To6)]
        public void ListenAndAnswerDatasets1To6_State() {
            switch (StateManager.Interaction) {
                case 0:
                    DisableUserInput(true);
                    // Frees the previous question's pictures and highlight sprites before new ones
                    // are loaded into the same fields.
                    DisposeIcons();
                    if (_setup) {
                        _attempts = new Attempt[_numberOfQuestions];
                        for (int i = 0; i < _attempts.Length; i++) {
                            var tmp = new Attempt();
                            _attempts[i] = tmp;
                        }
                        _notRight = InitializeAudio("notRight", AudioType.PostAttempt);
                        _setup = false;
                    }
                    // Reached again after NotRight and Correct as well, so each visit moves on to
                    // the next open question, not necessarily the same one.
                    _questionNum = GetNextQuestion();
                    InitializeAudioAndGraphics();
                    break;
                case 1:
                    // The six-entry flag array is indexed by question, so this track supports at
                    // most six questions. The flag is cleared before jumping, so the animation
                    // returns to interaction 2 and passes through.
                    if (_animationBoolsLowerDatasets[_questionNum]) {
                        _animationBoolsLowerDatasets[_questionNum] = false;
                        _animNum = 2;
                        _animationStringsNum = 1;
                        _animationReturnState = StateManager.State;
                        _animationReturnInteraction = StateManager.Interaction + 1;
                        StateManager.GoToState(IAnimation);
                        break;
                    }
                    break;
                case 2:
                    // The flag was already cleared in interaction 1, so a return from the
                    // animation falls through here.
                    if (_animationBoolsLowerDatasets[_questionNum]) {
                        StateManager.GoToState(IAnimation);
                        break;
                    }
                    break;
                case 3:
                    // Uses the slots shuffled in InitializeAudioAndGraphics; each picture starts
                    // transparent and fades in.
                    _targetGraphic.Location = new Point(267 * _randomIconNums[0], IconYpos);
                    _distractorGraphic.Location = new Point(267 * _randomIconNums[1], IconYpos);
                    _distractorGraphic2.Location = new Point(267 * _randomIconNums[2], IconYpos);

					AudioManager.PlaySfx(_fadeInSfx, 0.5f, false, false);
                    StateManager.WaitFor(_targetGraphic.FadeIn(FadeInTime, 0));
                    StateManager.WaitFor(_distractorGraphic.FadeIn(FadeInTime, 0));
                    StateManager.WaitFor(_distractorGraphic2.FadeIn(FadeInTime, 0));
                    break;
                case 4:
                    // A first try hears the plain sentence; a retry after NotRight hears the
                    // stressed version.
                    StateManager.WaitFor(_attempts[_questionNum].FirstTryToAnswer ? AudioManager.PlayInstruction(_sentenceAudio, false) : AudioManager.PlayInstruction(_sentenceAudioStressed, false));
                    break;
                case 5:
                    _targetGraphic.Enable();
                    _distractorGraphic.Enable();
                    _distractorGraphic2.Enable();
                    _targetGraphic.Pressed += TargetGraphic_Pressed;
                    _distractorGraphic.Pressed += DistractorGraphicOnPressed;
                    _distractorGraphic2.Pressed += DistractorGraphicOnPressed;
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Loads media named with the 1-based question number, so question index 2 loads phrase_3,
        /// target_graphic_3 and so on. The pictures start transparent for the fade in interaction
        /// 3.
        /// </summary>
        private void InitializeAudioAndGraphics() {
            _randomIconNums = GenerateRandoms(NumberOfIcons);
            _fadeInSfx = InitializeAudio("LU_anwr_fadeon_sfx", AudioType.Sfx);
            _sentenceAudio = InitializeAudio("phrase_" + (_questionNum + 1), AudioType.Instruction);
            _sentenceAudioStressed = InitializeAudio("incorrect_audio_stressed_" + (_questionNum + 1), AudioType.Instruction);

            _targetGraphic = InitializeGraphic("target_graphic_" + (_questionNum + 1));
            _targetGraphic.Opacity = 0;
            _distractorGraphic = InitializeGraphic("distractor_graphic_" + (_questionNum + 1));
            _distractorGraphic.Opacity = 0;
            _distractorGraphic2 = InitializeGraphic("distractor_graphic2_" + (_questionNum + 1));
            _distractorGraphic2.Opacity = 0;
            _targetGraphic.HighlightSprite = InitializeGraphic("tMainHi_" + (_questionNum + 1), null, false);
            _distractorGraphic.HighlightSprite = InitializeGraphic("dMainHi_" + (_questionNum + 1), null, false);
            _distractorGraphic2.HighlightSprite = InitializeGraphic("d2MainHi_" + (_questionNum + 1), null, false);
        }

        /// <summary>
        /// Loop for one text question. Interactions 4–6 play a passage for the first question of
        /// each pair. A retry jumps to 7–8 for a slowed replay. Interactions 9–14 show the question
        /// and three answers, and each answer is committed through a check button.
        /// </summary>
        [State(ListenAndAnswerDatasets7To9)]
        public void ListenAndAnswerDatasets7To9State() {
            switch (StateManager.Interaction) {
                case 0:
                    DisableUserInput(true);
                    // Frees the previous question's texts; InitializeTextsAndAudio then builds
                    // fresh ones, so the anonymous Pressed handlers in interaction 14 attach to
                    // new objects.
                    DisposeText();
                    _questionBar = InitializeGraphic("question_bar");
                    // On first entry this slides the sentence box in, builds the attempt records
                    // and loads the pass and question lead-in clips.
                    if (_setup2) {
                        _sentenceBox.SlideTo(_orig, FadeInTime, 0);
                        _attempts = new Attempt[_numberOfQuestions];
                        for (int i = 0; i < _attempts.Length; i++) {
                            _attempts[i] = new Attempt();
                            _attempts[i].FirstTryToAnswer = true;
                        }
                        _firstPass = InitializeAudio("firstPass", AudioType.PostAttempt);
                        _nextPass = InitializeAudio("nextPass", AudioType.PostAttempt);
                        _heresQuest = InitializeAudio("heresQuest", AudioType.PostAttempt);
                        _nextQuest = InitializeAudio("nextQuest", AudioType.PostAttempt);
                        _notRight = InitializeAudio("notRight", AudioType.PostAttempt);
                        _setup2 = false;
                    }
                    _questionNum = GetNextQuestion();
                    InitializeTextsAndAudio();
                    break;
                case 1:
                    // The bar takes the question text's z-order and a fixed box at (150,20), 520
                    // by 60.
                    _questionBar.ZIndex = _questionText.ZIndex;
                    _questionBar.Visible = true;
                    _questionBar.Location = new Point(150, 20);
                    _questionBar.Width = 520;
                    _questionBar.Height = 60;
                    _passInfo = _data.QuestionData[_questionNum].PassInfo;
                    // PassInfo is split on underscores. The second part, minus its first four
                    // characters, is the pass number; the third part, minus its first character,
                    // is the question number.
                    string[] split = _passInfo.Split('_');
                    int passNum = Convert.ToInt32(split[1].Substring(4));
                    // Two subtractions of 5 fold pass numbers up to 15 into 1–5. For example, 12
                    // becomes 7 and then 2.
                    passNum = passNum > 5 ? passNum - 5 : passNum;
                    passNum = passNum > 5 ? passNum - 5 : passNum;
                    string questNum = split[2].Substring(1);
                    _answerAudios = new string[3];
                    _answerAudios[0] = "answer_p" + passNum + "_q" + questNum + "_a1";
                    _answerAudios[1] = "answer_p" + passNum + "_q" + questNum + "_a2";
                    _answerAudios[2] = "answer_p" + passNum + "_q" + questNum + "_a3";
                    _answerOptionAudios = new IAudio[3];
                    for (int i = 0; i < 3; i++) {
                        _answerOptionAudios[i] = InitializeAudio(_answerAudios[i], AudioType.Instruction);
                    }
                    // The ten-entry upper flag array is indexed by question, so this track
                    // supports at most ten questions. The clear-then-jump order matches the
                    // picture track.
                    if (_animationBoolsUpperDatasets[_questionNum]) {
                        _animationBoolsUpperDatasets[_questionNum] = false;
                        _animNum = 2;
                        _animationStringsNum = 1;
                        _animationReturnState = StateManager.State;
                        _animationReturnInteraction = StateManager.Interaction + 1;
                        StateManager.GoToState(IAnimation);
                        break;
                    }
                    break;
                case 2:
                    if (_animationBoolsUpperDatasets[_questionNum]) {
                        StateManager.GoToState(IAnimation);
                        break;
                    }
                    break;
                case 3:
                    _questionText.Opacity = 0;
                    // The question text is centred across the 800-wide screen at y 37 and stays
                    // hidden until interaction 10.
                    _questionText.Location = new Point(AlignGraphic(AlignmentType.CenterHorizontalInScreen,
                        (int)_questionText.Width), 37);

                    _questionText.SetHighlightColor(Colors.Black);
                    _questionText.SetColor(Colors.Black);
                    // A retry skips the normal passage and goes to interaction 7 for the slowed
                    // replay.
                    if (!_attempts[_questionNum].FirstTryToAnswer) {
                        StateManager.GoToInteraction(7);
                    }
                    break;
                case 4:
                    // Only even indices, the first of each question pair, introduce a passage. The
                    // very first uses the first-pass clip and later ones the next-pass clip.
                    if (IsFirstOfTwoQuestions(_questionNum)) {
                        WaitEvent passWaitEvent = _comingFromState1 ? AudioManager.Play(_firstPass, false) : AudioManager.Play(_nextPass, false);
                        StateManager.WaitFor(passWaitEvent);
                    }
                    break;
                case 5:
                    if (IsFirstOfTwoQuestions(_questionNum)) {
                        InitializeSpeakerAnimation();
                        _speakerAnimation.Start();
                        // Both branches play the same normal passage; the first one also clears
                        // _comingFromState1.
                        if (_comingFromState1) {
                            StateManager.WaitFor(AudioManager.Play(_normalSentenceAudio, false));
                            _comingFromState1 = false;
                            break;
                        }
                        StateManager.WaitFor(AudioManager.Play(_normalSentenceAudio, false));
                    }
                    break;
                case 6:
                    // After the normal passage the slowed replay is skipped, going straight to the
                    // question lead-in.
                    StateManager.GoToInteraction(9);
                    break;
                case 7:
                    // On a retry the slowed passage replays for a first-of-pair question, or when
                    // the pair's first question has been seen exactly once. For index 0 the even
                    // test short-circuits, so index -1 is never read.
                    if (IsFirstOfTwoQuestions(_questionNum) || _attempts[_questionNum - 1].NumberOfTimesSeen == 1) {
                        InitializeSpeakerAnimation();
                    }
                    break;
                case 8:
                    if (IsFirstOfTwoQuestions(_questionNum) || _attempts[_questionNum - 1].NumberOfTimesSeen == 1) {
                        _speakerAnimation.Start();
                        IAudio[] slowSentence = {_nextPass, _slowedSentenceAudio};
                        StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(slowSentence), false));
                    }
                    break;
                case 9:
                    // The speaker timer stops and is disposed before its graphics fade. The
                    // lead-in clip differs for the first and second question of a pair.
                    _speakerAnimation.Stop();
                    _speakerAnimation.Dispose();
                    FadeOutSpeakerAnimation();
                    WaitEvent heres2QuestWaitEvent;
                    if (IsFirstOfTwoQuestions(_questionNum)) {
                        heres2QuestWaitEvent = AudioManager.Play(_heresQuest, false);
                    }
                    else {
                        heres2QuestWaitEvent = AudioManager.Play(_nextQuest, false);
                    }
                    StateManager.WaitFor(heres2QuestWaitEvent);
                    break;
                case 10:
                    // Speaker graphics are freed here, after interaction 9's fade-out has had this
                    // wait to run.
                    DisposeSpeakerAnimation();
                    _questionText.FadeIn(100, 0);
                    StateManager.WaitFor(Delay(1000, true));
                    break;
                case 11:
                    _questionText.Highlight();

                    StateManager.WaitFor(AudioManager.PlayInstruction(_questionAudio, false));
                    _randomIconNums = GenerateRandoms(NumberOfIcons);
                    // Slot numbers are cast to AlignmentType. With 200-wide boxes, slot 0 gives x
                    // 300, slot 1 gives 33.5 and slot 2 gives 566.5, all at y 357.
                    _targetAnswerText.Location = new Point(AlignGraphic((AlignmentType)_randomIconNums[0], (int)_targetAnswerText.Width), 357);
                    _distractor1Text.Location = new Point(AlignGraphic((AlignmentType)_randomIconNums[1], (int)_distractor1Text.Width), 357);
                    _distractor2Text.Location = new Point(AlignGraphic((AlignmentType)_randomIconNums[2], (int)_distractor2Text.Width), 357);
                    break;
                case 12:
                    // A fresh array is made on every pass. Each button gets its own highlight
                    // sprite parented to it.
                    _checkMarkGraphics = new IGraphic[3];
                    for (int i = 0; i < 3; i++) {
                        if (_checkMarkGraphics[i] != null) {
                            _checkMarkGraphics[i].Dispose();
                        }
                        _checkMarkGraphics[i] = InitializeGraphic("check_button");
                        _checkMarkGraphics[i].HighlightSprite = InitializeGraphic("check_button_hi",
                            _checkMarkGraphics[i], false);
                    }

                    AudioManager.PlaySfx(_fadeInSfx, 0.5f, false, false);
                    _targetAnswerText.FadeIn(FadeInTime, 0);
                    _distractor1Text.FadeIn(FadeInTime, 0);
                    _distractor2Text.FadeIn(FadeInTime, 0);
                    break;
                case 13:
                    StateManager.WaitFor(Delay(333, true));
                    break;
                case 14:
                    // Button 0 commits the target and buttons 1–2 commit distractors. Each button
                    // sits 75 right and 10 down from its answer text and stays hidden but enabled
                    // until its text is pressed.
                    _checkMarkGraphics[0].Pressed += TargetAnswerTextOnPressed;
                    _checkMarkGraphics[1].Pressed += DistractorGraphicOnPressed;
                    _checkMarkGraphics[2].Pressed += DistractorGraphicOnPressed;

                    _checkMarkGraphics[0].Location = new Point(_targetAnswerText.Location.X + 75, _targetAnswerText.Location.Y + 10);
                    _checkMarkGraphics[1].Location = new Point(_distractor1Text.Location.X + 75, _distractor1Text.Location.Y + 10);
                    _checkMarkGraphics[2].Location = new Point(_distractor2Text.Location.X + 75, _distractor2Text.Location.Y + 10);
                    for (var i = 0; i < 3; i++) {
                        _checkMarkGraphics[i].Visible = false;
                        _checkMarkGraphics[i].Enable();
                    }

                    // Pressing an answer text only previews it: the option audio plays, and only
                    // that answer's check button shows and flashes. Pressing the visible button
                    // commits the choice.
                    _targetAnswerText.Pressed += delegate {
                        AudioManager.Play(_answerOptionAudios[0], false);
                        _checkMarkGraphics[0].Visible = true;
                        _checkMarkGraphics[0].StartFlashing();
                        _checkMarkGraphics[1].Visible = false;
                        _checkMarkGraphics[1].StopFlashing();
                        _checkMarkGraphics[2].Visible = false;
                        _checkMarkGraphics[2].StopFlashing();
                    };

                    _distractor1Text.Pressed += delegate {
                        AudioManager.Play(_answerOptionAudios[1], false);
                        _checkMarkGraphics[0].Visible = false;
                        _checkMarkGraphics[0].StopFlashing();
                        _checkMarkGraphics[1].Visible = true;
                        _checkMarkGraphics[1].StartFlashing();
                        _checkMarkGraphics[2].Visible = false;
                        _checkMarkGraphics[2].StopFlashing();
                    };

                    _distractor2Text.Pressed += delegate {
                        AudioManager.Play(_answerOptionAudios[2], false);
                        _checkMarkGraphics[0].Visible = false;
                        _checkMarkGraphics[0].StopFlashing();
                        _checkMarkGraphics[1].Visible = false;
                        _checkMarkGraphics[1].StopFlashing();
                        _checkMarkGraphics[2].Visible = true;
                        _checkMarkGraphics[2].StartFlashing();
                    };


                    _targetAnswerText.Enable();
                    _distractor1Text.Enable();
                    _distractor2Text.Enable();
                    EnableUserInput();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Must run after GetNextQuestion, because MakeText reads _questionNum. The distractor
        /// number stored in Vars lets DistractorClicked(IText) score which wrong answer was chosen.
        /// </summary>
        private void InitializeTextsAndAudio() {
            _questionText = MakeText(TextType.QuestionSentenceText);
            _targetAnswerText = MakeText(TextType.TargetAnswerText);
            _distractor1Text = MakeText(TextType.Distractor1Text);
            _distractor1Text.Vars["distractorNum"] = (short)1;
            _distractor2Text = MakeText(TextType.Distractor2Text);
            _distractor2Text.Vars["distractorNum"] = (short)2;

            _normalSentenceAudio = InitializeAudio("passage_audio_" + (_questionNum + 1), AudioType.Instruction);
            _questionAudio = InitializeAudio("question_audio_" + (_questionNum + 1), AudioType.Instruction);
            _slowedSentenceAudio = InitializeAudio("slowed_audio_" + (_questionNum + 1), AudioType.Instruction);

            _fadeInSfx = InitializeAudio("LU_anwr_fadeon_sfx", AudioType.Sfx);
        }

        /// <summary>
        /// Commits the correct text answer. It hides every check button, highlights the answer lime
        /// green, and marks the question right and shown; the progress dot is left for Correct.
        /// </summary>
        private void TargetAnswerTextOnPressed(object sender, PressEventArgs e) {
            for (var i = 0; i < 3; i++) {
                _checkMarkGraphics[i].StopFlashing();
                _checkMarkGraphics[i].Visible = false;
            }

            _targetAnswerText.SetHighlightColor(Colors.LimeGreen);
            if (_targetAnswerText.IsFlashing) {
                _targetAnswerText.StopFlashing();
            }

            _targetAnswerText.Highlight();
            _targetAnswerText.Pressed -= TargetAnswerTextOnPressed;
            _distractor1Text.Pressed -= DistractorGraphicOnPressed;
            _distractor2Text.Pressed -= DistractorGraphicOnPressed;
            DisableUserInput(true);
            _attempts[_questionNum].NumberOfTimesSeen++;
            _attempts[_questionNum].GotItRight = true;
            // Only a normal question is scored. A forced walkthrough goes to Reward when this was
            // the last open question, otherwise to Correct.
            switch (StateManager.State) {
                case ListenAndAnswerDatasets7To9:
                    ScoreResponse(0);
                    StateManager.GoToState(Correct);
                    break;
                case ForceCorrectDatasets7To9:
                    StateManager.GoToState(AllQuestionsDone() ? Reward : Correct);
                    break;
            }
        }

        /// <summary>
        /// Commits a wrong text answer. It marks the dot as failed, greys and highlights the chosen
        /// text, and scores its stored distractor number; the retry rules match the picture-track
        /// DistractorClicked.
        /// </summary>
        private void DistractorClicked(IText sender) {
            _progressDots.SetStatus(ProgressDotStatus.Fail, _questionNum);
            _checkMarkGraphics[0].Pressed -= TargetAnswerTextOnPressed;
            _checkMarkGraphics[1].Pressed -= DistractorGraphicOnPressed;
            _checkMarkGraphics[2].Pressed -= DistractorGraphicOnPressed;
            for (var i = 0; i < 3; i++) {
                _checkMarkGraphics[i].StopFlashing();
                _checkMarkGraphics[i].Visible = false;
            }
            DisableUserInput(true);
            _attempts[_questionNum].NumberOfTimesSeen++;
            sender.SetHighlightColor(Colors.Gray);
            sender.Highlight();
            // Scoring happens before FirstTryToAnswer is cleared, so this miss counts as attempt
            // 1.
            ScoreResponse((short)sender.Vars["distractorNum"]);
            if (_attempts[_questionNum].NumberOfTimesSeen < 2) {
                StateManager.GoToState(NotRight);
                _attempts[_questionNum].FirstTryToAnswer = false;
            }
            else {
                StateManager.GoToState(ForceCorrectDatasets7To9);
            }
        }

        /// <summary>
        /// Plays the not-right clip, marks the dot as failed, then returns to the dataset's
        /// question state. That state calls GetNextQuestion, so the missed question comes back only
        /// after the others.
        /// </summary>
        [State(NotRight)]
        public void NotRight_State() {
            switch (StateManager.Interaction) {
                case 0:
                    WaitEvent notRightWaitEvent = AudioManager.Play(_notRight, false);
                    StateManager.WaitFor(notRightWaitEvent);
                    _progressDots.SetStatus(ProgressDotStatus.Fail, _questionNum);

                    break;
                case 1:
                    // For example, with six questions and a miss on index 1, the next question
                    // shown is index 2, and index 1 returns after the wrap-around if it is still
                    // open.
                    switch (DataSet) {
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                            StateManager.GoToState(ListenAndAnswerDatasets1To6);
                            break;
                        case 7:
                        case 8:
                        case 9:
                            StateManager.GoToState(ListenAndAnswerDatasets7To9);
                            break;
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Plays a random praise clip and an optional success animation. It then awards a bit
        /// coloured by how often the question was shown, and goes to the next open question or to
        /// Reward.
        /// </summary>
        [State(Correct)]
        public void CorrectState() {
            switch (StateManager.Interaction) {
                case 0:
                    _reward1 = InitializeAudio("reward1", AudioType.Instruction);
                    _reward2 = InitializeAudio("reward2", AudioType.Instruction);
                    _reward3 = InitializeAudio("reward3", AudioType.Instruction);
                    _randomRewards = new IAudio[3];
                    _randomRewards[0] = _reward1;
                    _randomRewards[1] = _reward2;
                    _randomRewards[2] = _reward3;
                    // After the shuffle, entry 0 is the clip that plays.
                    _randomRewards.Shuffle(RandomFactory);
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_randomRewards[0], false));
                    break;
                case 2:
                    // One question per run has its success flag set, so one correct answer plays
                    // the last shuffled animation.
                    if (_animationBoolsSuccess[_questionNum]) {
                        _animNum = 3;
                        _animationStringsNum = 2;
                        _animationReturnState = StateManager.State;
                        _animationReturnInteraction = StateManager.Interaction + 1;
                        StateManager.GoToState(IAnimation);
                    }
                    break;
                case 3:
                    // The doors open on answers given on the first or second showing. A forced
                    // answer reaches 3 showings, earns only a blue bit and no door step.
                    if (_attempts[_questionNum].NumberOfTimesSeen <= 2) {
                        SlideDoorsAndJewels();
                    }
                    if (_attempts[_questionNum].NumberOfTimesSeen == 1) {
                        RewardManager.AddBoosterBit(BoosterBitColor.Green);
                        _progressDots.SetStatus(ProgressDotStatus.Pass, _questionNum);
                    }
                    else if (_attempts[_questionNum].NumberOfTimesSeen == 2) {
                        RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
                        _progressDots.SetStatus(ProgressDotStatus.FailPass, _questionNum);
                    }
                    else {
                        RewardManager.AddBoosterBit(BoosterBitColor.Blue);
                    }
                    break;
                case 4:
                    // Reward starts only when every attempt is AllDone; otherwise the dataset's
                    // question state picks the next open one.
                    if (AllQuestionsDone()) {
                        StateManager.GoToState(Reward);
                    }
                    else {
                        switch (DataSet) {
                            case 1:
                            case 2:
                            case 3:
                            case 4:
                            case 5:
                            case 6:
                                StateManager.GoToState(ListenAndAnswerDatasets1To6);
                                break;
                            case 7:
                            case 8:
                            case 9:
                                StateManager.GoToState(ListenAndAnswerDatasets7To9);
                                break;
                        }
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Walkthrough after a second wrong picture. It plays a listen-again clip, highlights the
        /// target in step with cue points in the stressed sentence, then flashes the target and
        /// waits for it to be pressed.
        /// </summary>
        [State(ForceCorrectDatasets1To6)]
        public void ForceCorrectDatasets1To6_State() {
            switch (StateManager.Interaction) {
                case 0:
                    DisableUserInput(true);
                    _targetGraphic.Pressed -= TargetGraphic_Pressed;
                    _distractorGraphic.Pressed -= DistractorGraphicOnPressed;
                    _distractorGraphic2.Pressed -= DistractorGraphicOnPressed;
                    _distractorGraphic.Disable();
                    _distractorGraphic2.Disable();
                    _listenAgain = InitializeAudio("listen_again", AudioType.Instruction);
                    // The first highlight is always loaded. The second is used only if the media
                    // set has it, and stays null otherwise.
                    _hilightGraphic1 = InitializeGraphic("target_graphic_hi_" + (_questionNum + 1), _targetGraphic);
                    _hilightGraphic2 = MediaSet.Graphics.ContainsKey("target_graphic_hi2_" + (_questionNum + 1))
                        ? InitializeGraphic("target_graphic_hi2_" + (_questionNum + 1), _targetGraphic)
                        : null;
                    // The normal highlight sprite is freed so the cue highlights can take its
                    // place; interaction 3 reloads it.
                    if (_targetGraphic.HighlightSprite != null) {
                        _targetGraphic.HighlightSprite.Dispose();
                    }

                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_listenAgain, false));
                    _targetGraphic.HighlightSprite = _hilightGraphic1;
                    break;
                case 2:

                    _distractorGraphic.Unhighlight();
                    _distractorGraphic2.Unhighlight();

                    // Cue "1" shows the first highlight, "2" removes it, "3" shows the second
                    // highlight if present, and "4" removes it. The sentence audio is reloaded per
                    // question, so this handler belongs to this question's clip.
                    _sentenceAudioStressed.CuePointReached += delegate(object s, CuePointReachedEventArgs e) {
                        IGraphic target = _targetGraphic;
                        IGraphic hilight1 = _hilightGraphic1;
                        IGraphic hilight2 = _hilightGraphic2;
                        Point loc = _orig;
                        switch (e.Text) {
                            case "1":
                                hilight1.Location = loc;
                                target.Highlight();
                                break;
                            case "2":
                                target.Unhighlight();
                                if (target.HighlightSprite != null) {
                                    target.HighlightSprite.Dispose();
                                    target.HighlightSprite = null;
                                }
                                break;
                            case "3":
                                if (hilight2 != null) {
                                    target.HighlightSprite = hilight2;
                                    hilight2.Location = loc;
                                    target.Highlight();
                                }
                                break;
                            case "4":
                                target.Unhighlight();
                                if (target.HighlightSprite != null) {
                                    target.HighlightSprite.Dispose();
                                    target.HighlightSprite = null;
                                }
                                break;
                        }
                    };

                    StateManager.WaitFor(AudioManager.Play(_sentenceAudioStressed, false));
                    break;
                case 3:
                    // The cue handler may have disposed or cleared the highlight sprite, so a
                    // normal one is loaded for the press that follows.
                    _targetGraphic.HighlightSprite = InitializeGraphic("tMainHi_" + (_questionNum + 1), null, false);
                    break;
                case 4:
                    StateManager.WaitFor(Delay(1000, true));
                    break;
                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickhere, false));
                    _targetGraphic.StartFlashing();
                    break;
                case 6:
                    // Only the target is wired here, so only the correct picture can end the
                    // walkthrough.
                    _targetGraphic.Pressed += TargetGraphic_Pressed;
                    _targetGraphic.Enable();
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Walkthrough after a second wrong text answer. It disables the distractor texts, plays
        /// not-right, unhighlights them, then flashes the target text and wires it straight to the
        /// commit handler.
        /// </summary>
        [State(ForceCorrectDatasets7To9)]
        public void ForceCorrectDatasets7To9_State() {
            switch (StateManager.Interaction) {
                case 0:
                    _distractor1Text.Disable();
                    _distractor2Text.Disable();
                    // This colour shows while the target is highlighted during the walkthrough;
                    // the commit handler then switches it to lime green.
                    _targetAnswerText.SetHighlightColor(Colors.Chartreuse);
                    _targetAnswerText.Pressed -= TargetAnswerTextOnPressed;
                    _distractor1Text.Pressed -= DistractorGraphicOnPressed;
                    _distractor2Text.Pressed -= DistractorGraphicOnPressed;
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_notRight, false));
                    break;
                case 2:
                    _distractor1Text.Unhighlight();
                    _distractor2Text.Unhighlight();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickhere, false));
                    _targetAnswerText.StartFlashing();
                    break;
                case 3:
                    _targetAnswerText.Pressed += TargetAnswerTextOnPressed;
                    _targetAnswerText.Enable();
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Every interaction hides the dots. The state clears the play area, then branches on
        /// proficiency: a low score plays end2 and skips to Finale, while a pass reveals the gem,
        /// closes the doors and adds this dataset's jewel.
        /// </summary>
        [State(Reward)]
        public void Reward_State() {
            _progressDots.Hide();
			switch (StateManager.Interaction) {
                case 0:
                    if (_targetGraphic != null) {
                        _targetGraphic.FadeOut(FadeOutTime, 0);
                    }
                    if (_distractorGraphic != null) {
                        _distractorGraphic.FadeOut(FadeOutTime, 0);
                    }
                    if (_distractorGraphic2 != null) {
                        _distractorGraphic2.FadeOut(FadeOutTime, 0);
                    }
                    if (_iconBox != null) {
                        _iconBox.SlideTo(_iconBoxInitial, 1000.0f, 0);
                    }
                    if (_animationGraphic != null) {
                        _animationGraphic.Dispose();
                    }
                    if (_sentenceBox != null) {
                        _sentenceBox.SlideTo(_sentenceBoxInitial, FadeInTime, 0);
                    }
                    DisposeText();
                    _end1 = InitializeAudio("end1", AudioType.Instruction, AudioRequirement.Required, true);
                    _end2 = InitializeAudio("end2", AudioType.Instruction, AudioRequirement.Required, true);
                    _letsGo = InitializeAudio("_lets_go", AudioType.Instruction, AudioRequirement.Required, true);
                    // The gem is loaded here, at opacity 0, for interaction 3.
                    InitializeGem();
                    break;
                case 1:
                    DisposeIcons();
                    // For example, with 6 possible a score of 4 gives 0.667 and fails, while 5
                    // gives 0.833 and passes; with 10 possible, 8 are needed.
                    if (ScoreIsNotProficient()) {
                        _passedString = "0";
                        StateManager.WaitFor(AudioManager.Play(_end2, false));
                    }
                    break;
                case 2:
                    if (ScoreIsNotProficient()) {
                        StateManager.GoToState(Finale);
                    }
                    break;
                case 3:
                    _passedString = "1";
                    WaitEvent rewardSfxWaitEvent = AudioManager.PlaySfx(_rewardSfx, 0.5f, false, false);
                    StateManager.WaitFor(rewardSfxWaitEvent);
                    // The treasure mask is dropped at once, and the gem fades in over the door
                    // slide time minus 31.
                    _treasureMask.Opacity = 0;
                    _gem.FadeIn(DoorSlideTime - 31, 0);
                    _gem.Location = _orig;
                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.Play(_end1, false));
                    // Both waits are registered, so the state goes on once the closing clip and
                    // the door sound have ended.
                    StateManager.WaitFor(SlideDoorsAndJewelsBackToClosed());
                    break;
                case 5:
                    AddNewJewel();
                    break;
                case 6:
                    StateManager.GoToState(Finale);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Saves this dataset's pass flag and, for scored datasets, the percentage data, both once.
        /// It then flashes the LetsGo button, plays the closing prompt, enables input and starts a
        /// 15000 timeout.
        /// </summary>
        [State(Finale)]
        public void Finale_State() {
            switch (StateManager.Interaction) {
                case 0:
                    if (_finishUp) {
                        var savedData = new Dictionary<string, string>();
                        // The key uses DataSet itself, while RetrievePreviousJewelsWon reads keys
                        // 0 to 8 into indexes 0 to 8.
                        string dataset = "passed_dataset_" + DataSet;
                        savedData.Add(dataset, _passedString);
                        SetSavedData(savedData);
                        if (IsScoring) {
                            SendScore();
                        }
                        _finishUp = false;
                    }
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.StartFlashing(NavBarButton.LetsGo);
                    break;
                case 1:
                    NavBar.LegacyShow(false, false);
                    WaitEvent letsGoWaitEvent = AudioManager.PlayInstruction(_letsGo, false);
                    StateManager.WaitFor(letsGoWaitEvent);
                    break;
                case 2:
                    UserInput.Enable();
                    TimeOutManager.Start(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Shared interlude. The gecko is a still graphic that slides up from _endPos to _startPos
        /// and back. Other names are animations played at the origin with a matching
        /// "LU_&lt;name&gt;_sfx" sound. Interaction 4 returns to the caller's saved point.
        /// </summary>
        [State(IAnimation)]
        public void Animation_State() {
            switch (StateManager.Interaction) {
                case 0:
                    // Steps _animNum down by one and wraps below 0 to 5 (datasets 1–6) or 9
                    // (datasets 7–9). For example, PlayInitialAnimation sets 1, and this step
                    // turns it into 0.
                    if (_animNum - 1 < 0) {
                        _animNum = DataSet < 7 ? 5 : 9;
                    }
                    else {
                        _animNum--;
                    }
                    // The string index picks the shuffled entry by role: 0 for the opening, 1 for
                    // the pre-question interlude and 2 for success. Each of the three animations
                    // therefore plays in exactly one role.
                    if (_animationStrings[_animationStringsNum] == "gecko") {
                        _animationGraphic = InitializeGraphic("gecko");
                        break;
                    }
                    _randomAnimation = InitializeAnimation(_animationStrings[_animationStringsNum]);
                    _randomAudio = InitializeAudio("LU_" + _animationStrings[_animationStringsNum] + "_sfx", AudioType.Sfx);
                    break;
                case 1:
                    if (_animationStrings[_animationStringsNum] == "gecko") {
                        _animationGraphic.Location = _endPos;
                        break;
                    }
                    _randomAnimation.Location = _orig;
                    // Waits on the animation; its sound plays alongside without being waited on.
                    StateManager.WaitFor(_randomAnimation.Play(true, -1, -1));
                    AudioManager.Play(_randomAudio, false);
                    break;
                case 2:
                    if (_animationStrings[_animationStringsNum] == "gecko") {
                        StateManager.WaitFor(_animationGraphic.SlideTo(_startPos, 1000.0f, 0));
                    }
                    break;
                case 3:
                    if (_animationStrings[_animationStringsNum] == "gecko") {
                        StateManager.WaitFor(_animationGraphic.SlideTo(_endPos, FadeInTime, 0));
                    }
                    break;
                case 4:
                    StateManager.GoToState(_animationReturnState, _animationReturnInteraction);
                    break;
            }
        }

        /// <summary>
        /// In the picture question state, the current sentence is set as the last instruction
        /// before the base handling runs.
        /// </summary>
        public override void TimedIn() {
            if (StateManager.State == ListenAndAnswerDatasets1To6) {
                AudioManager.SetLastInstruction(_sentenceAudio);
            }
            base.TimedIn();
        }

        /// <summary>
        /// The second timeout in the picture question state plays the remember clip instead of the
        /// base response. Every other count and state uses the base behaviour.
        /// </summary>
        public override void TimedOut(int timedOutTimes) {
            switch (StateManager.State) {
                case ListenAndAnswerDatasets1To6:
                    switch (timedOutTimes) {
                        case 2:
                            AudioManager.Play(_remember, false);
                            break;
                        default:
                            base.TimedOut(timedOutTimes);
                            break;
                    }
                    break;
                default:
                    base.TimedOut(timedOutTimes);
                    break;
            }
        }
        #endregion Activity Code

        #region Activity utilities

        /// <summary>
        /// Returns a shuffled permutation of 0..number-1, for example [1,2,0] for 3. Because every
        /// value is present, each slot is used exactly once.
        /// </summary>
        private int[] GenerateRandoms(int number) {
            var result = new int[number];
            for (int i = 0; i < number; i++) {
                result[i] = i;
            }
            result.Shuffle(RandomFactory);
            return result;
        }

        /// <summary>
        /// True only if every attempt is AllDone. An empty array returns the seed, true.
        /// </summary>
        private bool AllQuestionsDone() {
            return _attempts.Aggregate(true, (current, t) => current && t.AllDone());
        }

        /// <summary>
        /// Even indices start a pair of questions that share one passage: 0–1, 2–3 and so on.
        /// </summary>
        private bool IsFirstOfTwoQuestions(int questionNum) {
            return questionNum % 2 == 0;
        }

        /// <summary>
        /// Each flag array holds one true, shuffled so that one random question gets that
        /// animation. The array sizes, 6 or 10, match the question limits of the two tracks.
        /// </summary>
        private void SetupRandomAnimations() {
            _animationStrings = new[] { "monkey", "toucan", "gecko" };
            _animationStrings.Shuffle(RandomFactory);

            _animationBoolsLowerDatasets = new[] { true, false, false, false, false, false };
            _animationBoolsLowerDatasets.Shuffle(RandomFactory);

            _animationBoolsUpperDatasets = new[] { false, false, false, false, false, false, false, false, false, true };
            _animationBoolsUpperDatasets.Shuffle(RandomFactory);

            _animationBoolsSuccess = DataSet >= 7 ? new[] { true, false, false, false, false, false, false, false, false, false } : new[] { false, false, false, false, false, true };
            _animationBoolsSuccess.Shuffle(RandomFactory);
        }

        /// <summary>
        /// Returns a left x for the given width. The screen is 800 wide and a third is 267, with
        /// the last third starting at 533; the final return is reached only for values outside the
        /// enum.
        /// </summary>
        private double AlignGraphic(AlignmentType alignmentType, double graphicWidth) {
            switch (alignmentType) {
                case AlignmentType.CenterHorizontalInScreen:
                    return (800 - graphicWidth) / 2;
                case AlignmentType.CenterHorizontalInFirstThird:
                    return (267 - graphicWidth) / 2;
                case AlignmentType.CenterHorizontalInLastThird:
                    return ((267 - graphicWidth) / 2) + 533;
            }
            return 0;
        }

        /// <summary>
        /// Builds a transparent text from the current question's data. The question uses font size
        /// 20; answers wrap, centred both ways, in a 200 by 200 box at size 25.
        /// </summary>
        private IText MakeText(TextType textType) {
            var text = InitializeText(string.Empty);
            switch (textType) {
                case TextType.QuestionSentenceText:
                    text.FontSize = 20;
                    break;
                case TextType.TargetAnswerText:
                case TextType.Distractor1Text:
                case TextType.Distractor2Text:
                    text.WordWrap = true;
                    text.VerticalContentAlignment = VerticalContentAlignment.Middle;
                    text.Width = AnswerBoxWidth;
                    text.Height = AnswerBoxHeight;
                    text.FontSize = AnswerChoicesFontSize;
                    break;
            }

            text.Opacity = 0;
            switch (textType) {
                case TextType.QuestionSentenceText:
                    text.SetText(_data.QuestionData[_questionNum].QuestionText);
                    break;
                case TextType.TargetAnswerText:
                    text.SetText(_data.QuestionData[_questionNum].AnswerText);
                    text.TextAlignment = TextAlignment.Center;
                    break;
                case TextType.Distractor1Text:
                    text.SetText(_data.QuestionData[_questionNum].DistractorOne);
                    text.TextAlignment = TextAlignment.Center;
                    break;
                case TextType.Distractor2Text:
                    text.SetText(_data.QuestionData[_questionNum].DistractorTwo);
                    text.TextAlignment = TextAlignment.Center;
                    break;
            }
            return text;
        }
		/// <summary>
		/// NumPossible is fixed by dataset, 10 for datasets 7–9 and 6 otherwise, not by
		/// _numberOfQuestions. The proficiency check divides by it.
		/// </summary>
		private ActivityPercentageData SetupScoring()
		{
			short numQuestions = (DataSet > 6) ? (short)10 : (short)6;
			var percentData = new ActivityPercentageData
			{
				NumCorrect = 0,
				NumPossible = numQuestions,
				Responses = new List<ActivityQuestionInfo>()
			};
			return percentData;
		}

		/// <summary>
		/// Only datasets 2, 4, 6 and 9 send percentage scores.
		/// </summary>
		private bool IsScoring
		{
			get { return DataSet == 2 || DataSet == 4 || DataSet == 6 || DataSet == 9; }
		}

		/// <summary>
		/// Records one response: 0 means correct, 1 or 2 names a distractor. For example, a miss
		/// followed by a correct answer adds two entries, attempts 1 and 2, and raises _numCorrect
		/// by one but NumCorrect by none.
		/// </summary>
		private void ScoreResponse(short response)
		{
			var q = new ActivityQuestionInfo();
			if (response == 0)
			{
				_numCorrect++;
			}
			q.Response = response;
			if (_attempts[_questionNum].FirstTryToAnswer)
			{
				q.AttemptNumber = 1;
				if (response == 0)
				{
					_percentageData.NumCorrect++;
				}
			}
			else
			{
				q.AttemptNumber = 2;
			}
			q.QuestionNumber = (short)(_questionNum + 1);
			_percentageData.Responses.Add(q);
		}

		/// <summary>
		/// Maps each scored dataset to its result key and stores the percentage data under it.
		/// </summary>
		private void SendScore()
		{
			var dataSet = "";
			switch (DataSet)
			{
				case 2:
					dataSet = "noun_comp";
					break;
				case 4:
					dataSet = "noun_verb_comp";
					break;
				case 6:
					dataSet = "noun_verb_adj_comp";
					break;
				case 9:
					dataSet = "connected_discourse_comp";
                    break;
			}
			var array = new Dictionary<string,ActivityPercentageData>{{dataSet, _percentageData}};
			SetPercentageScoresData(array);
		}


        /// <summary>
        /// Gem colour follows DataSet modulo 3: datasets 3, 6 and 9 get yellow, 1, 4 and 7 get
        /// blue, and 2, 5 and 8 get green. It starts transparent.
        /// </summary>
        private void InitializeGem() {
            switch (DataSet % 3) {
                case 0:
                {
                    _gem = InitializeGraphic("yellow_gem");
                    break;
                }
                case 1: {
                    _gem = InitializeGraphic("blue_gem");
                    break;
                }
                case 2: {
                    _gem = InitializeGraphic("green_gem");
                    break;
                }
            }
            _gem.Opacity = 0;
        }

        /// <summary>
        /// Creates jewels for indexes 0..DataSet-1, cycling through jewel1 to jewel3. For example,
        /// with DataSet 7, index 6 is jewel1 in right slot 1. Jewels start hidden unless their
        /// dataset was passed, but index 0 is always shown.
        /// </summary>
        private void InitializeAndPlaceJewels() {
            _leftJewels = new IGraphic[5];
            _rightJewels = new IGraphic[5];

            for (var i = 0; i < DataSet; i++) {
                var temp1 = InitializeGraphic("jewel" + (i % 3 + 1));
                // Left jewels 3 and 4 sit at (0,150) and the rest at the origin. Right jewels sit
                // at (98,50), except index 5 at (98,-100); SlideDoorsAndJewelsBackToClosed and
                // AddNewJewel repeat these positions.
                if (i <= 4) {
                    _leftJewels[i] = temp1;
                    _leftJewels[i].Location = _orig;
                    if (i == 3) {
                        _leftJewels[i].Location = new Point(0, 150);
                    }
                    if (i == 4) {
                        _leftJewels[i].Location = new Point(0, 150);
                    }
                }
                if (i >= 5) {
                    _rightJewels[i - 5] = temp1;
                    _rightJewels[i - 5].Location = new Point(98, 50);
                    if (i == 5) {
                        _rightJewels[i - 5].Location = new Point(98, -100);
                    }
                }
                if (!_passedDatasets[i]) {
                    temp1.Opacity = 0;
                }
                if (i == 0) {
                    temp1.Opacity = 1;
                }
            }
        }

        /// <summary>
        /// Returns the door-sound event so Reward can wait on it. The doors and jewels slide back
        /// to the placement positions from InitializeAndPlaceJewels while the mask fades back and
        /// the gem fades out.
        /// </summary>
        private WaitEvent SlideDoorsAndJewelsBackToClosed() {
            SfxWaitEvent waitEvent = AudioManager.PlaySfx(_doorsOpenSfx, 0.5f, false, false);
            _treasureMask.FadeIn(DoorSlideTime, 0);
            _gem.FadeOut(525, 0);
            _doorLeft.SlideTo(_orig, DoorSlideTime, 0);
            _doorRight.SlideTo(_orig, DoorSlideTime, 0);

            for (var i = 0; i < DataSet; i++) {
                Point end;
                if (i <= 4) {
                    end = _orig;
                    if (i == 3 || i == 4) {
                        end = new Point(0, 150);
                    }
                    _leftJewels[i].SlideTo(end, DoorSlideTime, 0);
                }
                if (i >= 5) {
                    end = new Point(98, 50);
                    if (i == 5) {
                        end = new Point(98, -100);
                    }
                    _rightJewels[i - 5].SlideTo(end, DoorSlideTime, 0);
                }
            }
            return waitEvent;
        }

        /// <summary>
        /// Opens the doors one step from their current positions, moving left items left and right
        /// items right. The treasure mask is lowered by 0.15, or 0.10 for datasets 7–9, and each
        /// call adds to the last.
        /// </summary>
        private void SlideDoorsAndJewels() {
            StateManager.WaitFor(AudioManager.PlaySfx(_doorsOpenSfx, 0.5f, false, false));
            switch (DataSet) {
                case 1:
                case 3:
                case 5:
                    // The compound assignment lowers Opacity at once, and the same lowered value
                    // is passed as the fade target. For example, from 1 the mask goes to 0.85.
                    _treasureMask.FadeTo(DoorSlideTime, (float)(_treasureMask.Opacity -= .15), 0);
                    _doorLeft.SlideTo(new Point(_doorLeft.Location.X - DoorSlideDistanceLowerOddDatasets, 0), DoorSlideTime, 0);
                    _doorRight.SlideTo(new Point(_doorRight.Location.X + DoorSlideDistanceLowerOddDatasets, 0), DoorSlideTime, 0);
                    for (var i = 0; i < DataSet; i++) {
                        if (i <= 4) {
                            _leftJewels[i].SlideTo(new Point(_leftJewels[i].Location.X - DoorSlideDistanceLowerOddDatasets, _leftJewels[i].Location.Y), DoorSlideTime, 0);
                        }
                        if (i >= 5) {
                            _rightJewels[i - 5].SlideTo(new Point(_rightJewels[i - 5].Location.X + DoorSlideDistanceLowerOddDatasets, _rightJewels[i - 5].Location.Y), DoorSlideTime, 0);
                        }
                    }
                    break;
                case 2:
                case 4:
                case 6:
                    _treasureMask.FadeTo(DoorSlideTime, (float)(_treasureMask.Opacity -= .15), 0);
                    _doorLeft.SlideTo(new Point(_doorLeft.Location.X - DoorSlideDistanceLowerEvenDatasets, 0), DoorSlideTime, 0);
                    _doorRight.SlideTo(new Point(_doorRight.Location.X + DoorSlideDistanceLowerEvenDatasets, 0), DoorSlideTime, 0);
                    for (var i = 0; i < DataSet; i++) {
                        if (i <= 4) {
                            _leftJewels[i].SlideTo(new Point(_leftJewels[i].Location.X - DoorSlideDistanceLowerEvenDatasets, _leftJewels[i].Location.Y), DoorSlideTime, 0);
                        }
                        if (i >= 5) {
                            _rightJewels[i - 5].SlideTo(new Point(_rightJewels[i - 5].Location.X + DoorSlideDistanceLowerEvenDatasets, _rightJewels[i - 5].Location.Y), DoorSlideTime, 0);
                        }
                    }
                    break;
                case 7:
                case 8:
                case 9:
                    _treasureMask.FadeTo(DoorSlideTime, (float)(_treasureMask.Opacity -= .10), 0);
                    _doorLeft.SlideTo(new Point(_doorLeft.Location.X - DoorSlideDistanceUpperDatasets, 0), DoorSlideTime, 0);
                    _doorRight.SlideTo(new Point(_doorRight.Location.X + DoorSlideDistanceUpperDatasets, 0), DoorSlideTime, 0);
                    for (var i = 0; i < DataSet; i++) {
                        if (i <= 4) {
                            _leftJewels[i].SlideTo(new Point(_leftJewels[i].Location.X - DoorSlideDistanceUpperDatasets, _leftJewels[i].Location.Y), DoorSlideTime, 0);
                        }
                        if (i >= 5) {
                            _rightJewels[i - 5].SlideTo(new Point(_rightJewels[i - 5].Location.X + DoorSlideDistanceUpperDatasets, _rightJewels[i - 5].Location.Y), DoorSlideTime, 0);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds the jewel for this dataset at index DataSet, using the "hi" image, and fades it in.
        /// For example, DataSet 4 gives jewel2hi in left slot 4 at (0,150); DataSet 9 gives right
        /// slot 4 at (98,200).
        /// </summary>
        private void AddNewJewel() {
            int i = DataSet;
            var temp1 = InitializeGraphic("jewel" + (i % 3 + 1) + "hi");
            temp1.Opacity = 0;
            if (i <= 4) {
                _leftJewels[i] = temp1;
                _leftJewels[i].Location = _orig;
                if (i == 3) {
                    _leftJewels[i].Location = new Point(0, 150);
                }
                if (i == 4) {
                    _leftJewels[i].Location = new Point(0, 150);
                }
            }
            if (i >= 5) {
                _rightJewels[i - 5] = temp1;
                _rightJewels[i - 5].Location = new Point(98, 50);
                if (i == 5) {
                    _rightJewels[i - 5].Location = new Point(98, -100);
                }
                if (i == 9) {
                    _rightJewels[i - 5].Location = new Point(98, 200);
                }
            }
            temp1.FadeIn(FadeInTime, 0);
            StateManager.WaitFor(AudioManager.PlaySfx(_smallJewelSfx, 0.5f, false, false));
        }

        /// <summary>
        /// Builds a timer that calls AnimateSpeaker every 1000 and dims the screen with white at
        /// 0.7. Speaker1 is shown as the base, and the other three start transparent for the cycle.
        /// </summary>
        private void InitializeSpeakerAnimation() {
			_speakerAnimation = InitializeActivityTimer(1000, AnimateSpeaker);
            _speakerAnimationFrame = 0;
            _whiteScreen = InitializeGraphic("whiteScreen");
            _speaker1 = InitializeGraphic("speaker1");
            _speaker2 = InitializeGraphic("speaker2");
            _speaker3 = InitializeGraphic("speaker3");
            _speaker4 = InitializeGraphic("speaker4");
            _speakers = new[] { _speaker2, _speaker3, _speaker4 };

            _whiteScreen.Opacity = 0;
            _whiteScreen.Location = _orig;
            StateManager.WaitFor(_whiteScreen.FadeTo(FadeInTime, 0.7f, 0));
            foreach (var speaker in _speakers) {
                speaker.Opacity = 0;
                speaker.Location = _orig;
            }
            _speaker1.Opacity = 0;
            _speaker1.Location = _orig;
            _speaker1.FadeIn(50, 0);
        }

        /// <summary>
        /// Frames 0, 1 and 2 reveal speakers 2, 3 and 4 one by one, keeping earlier ones shown.
        /// Frame 3 hides all three and resets, so one cycle takes four ticks.
        /// </summary>
        private void AnimateSpeaker(object sender, ActivityTimerEventArgs args) {
            if (_speakerAnimationFrame == 3) {
                _speakerAnimationFrame = 0;
                foreach (IGraphic speaker in _speakers) {
                    speaker.Opacity = 0;
                }
                return;
            }
            _speakers[_speakerAnimationFrame].Opacity = 1;
            _speakerAnimationFrame++;
        }

        /// <summary>
        /// Fades out every speaker layer and the white screen; interaction 10 of the 7–9 state
        /// disposes them afterwards.
        /// </summary>
        private void FadeOutSpeakerAnimation() {
            foreach (IGraphic speaker in _speakers) {
                speaker.FadeOut(FadeInTime, 0);
            }
            _speaker1.FadeOut(FadeInTime, 0);
            _whiteScreen.FadeOut(FadeInTime, 0);
        }

        /// <summary>
        /// Null checks allow a call even when a graphic was not created.
        /// </summary>
        private void DisposeSpeakerAnimation() {
            foreach (var speaker in _speakers.Where(speaker => speaker != null)) {
                speaker.Dispose();
            }
            if (_speaker1 != null) {
                _speaker1.Dispose();
            }
            if (_whiteScreen != null) {
                _whiteScreen.Dispose();
            }
        }

        /// <summary>
        /// Steps forward from the current index, wrapping from the last back to 0, until it finds
        /// an attempt that is not AllDone. For example, with 6 questions it goes from -1 to 0 and
        /// from 5 to 0. At least one question must still be open.
        /// </summary>
        private int GetNextQuestion() {
            int ret = _questionNum;
            do {
                if (ret == _numberOfQuestions - 1) {
                    ret = 0;
                }
                else {
                    ret++;
                }
            } while (_attempts[ret].AllDone());
            return ret;
        }

        /// <summary>
        /// Passing means at least 75 percent of NumPossible, counting correct answers from any
        /// attempt.
        /// </summary>
        private bool ScoreIsNotProficient() {
            return !(_numCorrect / _percentageData.NumPossible >= .75);
        }

        /// <summary>
        /// Highlight sprites are created as separate graphics, so they are disposed along with each
        /// picture.
        /// </summary>
        private void DisposeIcons() {
            if (_targetGraphic != null) {
                if (_targetGraphic.HighlightSprite != null) {
                    _targetGraphic.HighlightSprite.Dispose();
                }
                _targetGraphic.Dispose();
            }
            if (_distractorGraphic != null) {
                if (_distractorGraphic.HighlightSprite != null) {
                    _distractorGraphic.HighlightSprite.Dispose();
                }
                _distractorGraphic.Dispose();
            }
            if (_distractorGraphic2 != null) {
                if (_distractorGraphic2.HighlightSprite != null) {
                    _distractorGraphic2.HighlightSprite.Dispose();
                }
                _distractorGraphic2.Dispose();
            }
        }

        /// <summary>
        /// Frees whichever question and answer texts exist before new ones are built or the area is
        /// cleared.
        /// </summary>
        private void DisposeText() {
            if (_questionText != null) {
                _questionText.Dispose();
            }
            if (_targetAnswerText != null) {
                _targetAnswerText.Dispose();
            }
            if (_distractor1Text != null) {
                _distractor1Text.Dispose();
            }
            if (_distractor2Text != null) {
                _distractor2Text.Dispose();
            }
        }
        #endregion Activity utilities
    }
}
