/*
 * Runs a preschool picture-matching activity as a chain of numbered states, each a switch on
 * StateManager.Interaction whose cases run one step at a time, and StateManager.WaitFor holds a
 * step until its media or download finishes. Each question shows a target word, four picture boxes
 * (two targets, two distractors) and two blank holders; dropping a picture on a holder routes to
 * the Correct or Incorrect state, which both return to WaitForAnswer until both holders are
 * filled. After the last question, each question answered with no wrong picks earns one animal to
 * choose. The chosen animal joins animals restored from saved activity data in a scene. LetsGo
 * writes that scene back as separator-joined strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Imagine.Activities.Framework;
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
using Imagine.Interface.Sprites;


namespace Imagine.Activities.SillyAnimals
{
    /// <summary>
    /// The state attributes below tie each public method to one of the state numbers, and GoToState
    /// calls move between them by those numbers.
    /// </summary>
    [ActivitySequenceName("MatchingGame")]
    [ActivityVisibility(ReleaseLevel.Prod, ReleaseVisibility.Both)]
    [ProductFeature(Product.Preschool100)]
    public class SillyAnimals : Activity
    {
        /// <summary>
        /// Shared duration for every fade, slide and resize tween in this class.
        /// </summary>
        private const int StandardTweenDuration = 500;
        /// <summary>
        /// Graphics that fade in start at this small opacity rather than being hidden.
        /// </summary>
        private const double InvisibleOpacity = 0.01;

        /// <summary>
        /// Member names double as media name prefixes: AnimalMediaName lowercases them, and LetsGo
        /// rebuilds them by uppercasing only the first letter, so each must stay one capitalized
        /// word.
        /// </summary>
        protected enum Animal
        {
            Crocodile,
            Elephant,
            Goat,
            Hermit,
            Monkey,
            Mouse,
            Panda,
            Rabbit,
            Snake,
            Tiger
        }
        /// <summary>
        /// State numbers used both by the State attributes and by every GoToState call; changing
        /// one changes routing everywhere.
        /// </summary>
        protected const int IntroductionStateNum = 1;
        protected const int AskQuestionStateNum = 2;
        protected const int WaitForAnswerState = 3;
        protected const int CorrectStateNum = 4;
        protected const int IncorrectStateNum = 5;
        protected const int ChooseAnimalStateNum = 6;
        protected const int PlaceAnimalStateNum = 7;
        protected const int SomeCorrectStateNum = 8;
        protected const int ZeroCorrectStateNum = 9;

        /// <summary>
        /// Two targets means two blank holders, so the holder count equals NumTargets; the answer
        /// checks compare against either.
        /// </summary>
        private const int NumTargets = 2;
        private const int NumDistractors = 2;

        /// <summary>
        /// Top-left screen position of the target word bar.
        /// </summary>
        private readonly Point WordBarLocation = new Point(200, 20);
        private const int WordBarFontSize = 40;

        /// <summary>
        /// First blank holder; each following holder sits (BlankOptionBoxGridGap + OptionBoxSide) =
        /// 190 px to the right, so the two holders start at x 234 and x 424.
        /// </summary>
        private readonly Point BlankOptionBoxLocation = new Point(234, 110);
        private const int BlankOptionBoxGridGap = 45;

        /// <summary>
        /// First picture box of the bottom row; the four boxes step by 190 px, giving x 40, 230,
        /// 420 and 610, so the last box ends at 755 inside the 800 px screen.
        /// </summary>
        private readonly Point OptionRowLocation = new Point(40, 372);
        private const int OptionBoxSide = 145;

        private const int OptionZIndex = 1;
        private const int AnimalZIndex = 1;

        /// <summary>
        /// Drag bounds for animals in the reward scene; a move is applied only if the whole animal
        /// stays inside this rectangle.
        /// </summary>
        private readonly Rect FullScreenRect = new Rect(0, 0, 800, 600);
        /// <summary>
        /// Saved animals are grouped into scenes of this size; OnPlaceAnimalStateEnter uses it to
        /// pick the current scene and its background.
        /// </summary>
        private const int MaxAnimalsInScene = 11;

        /// <summary>
        /// Scale applied to every animal placed in the reward scene.
        /// </summary>
        private const double AnimalScaleFactor = 0.5;
 
        /// <summary>
        /// Joins entries in the saved "animals", "variants" and "locations" strings, both when
        /// writing in LetsGo and when reading in the Unpack helpers.
        /// </summary>
        readonly char ListSeparatorChar = '$';
        private readonly IProgressDotsFactory _progressDotsFactory;

        /// <summary>
        /// Question list loaded once in Init; every per-question lookup goes through
        /// CurrentQuestion.
        /// </summary>
        private SillyAnimalsDatasetData _datasetData;
        /// <summary>
        /// Counts questions finished with no wrong pick; it sets how many animals are offered and
        /// whether the Some or Zero correct ending runs.
        /// </summary>
        private int _totalQuestionsCorrect;

		// Media.
		private ISprite _introSprite;
        private IGraphic _background;
        private IAudio _sillyAnimals;

		private IAudio _matchEachPictureToTheWords;
		private IProgressDots _progressDots;
		private IAudio _twoOfThesePicturesMatch;
		private IAudio _movethePicturesThatMatch;
		private IAudio _here;
        private AudioSequence _questionIntroAudioSequence;
		private AudioSequence _instructionAudioSequence;
		private WordBox _wordBox;
        private List<OptionBox> _optionBoxes;
		private List<IGraphic> _emptyOptionBoxes;

		// Question State.
		private int _questionIndex;
		/// <summary>
		/// Correct and wrong drops for the current question; CleanupQuestion resets both to zero.
		/// </summary>
		private int _numCorrectPicks;
		private int _numIncorrectPicks;
		/// <summary>
		/// Set on leaving Introduction and cleared after the first question, so shared audio,
		/// progress dots and the _here handlers are set up once.
		/// </summary>
		private bool _isFirstQuestion;
        /// <summary>
        /// Read-only views of private state for derived classes.
        /// </summary>
        protected List<OptionBox> test_optionBoxes { get { return _optionBoxes; } }
        protected List<IGraphic> test_emptyOptionBoxes { get { return _emptyOptionBoxes; } }
        protected OptionBox test_pickedOption { get { return _pickedOption; } }

        /// <summary>
        /// Valid only while _questionIndex is below the question count; WaitForAnswer leaves for
        /// ChooseAnimal as soon as the index reaches it, so AskQuestion never reads past the end.
        /// </summary>
        private SillyAnimalsQuestion CurrentQuestion { get { return _datasetData.Questions[_questionIndex]; } }

		// Correct State.
		private OptionBox _pickedOption;
		/// <summary>
		/// The holder the picked option was dropped on; the Correct state snaps the option onto it
		/// and hides it.
		/// </summary>
		private IGraphic _pickedBlank;
		/// <summary>
		/// Remaining correct box found while the move-this-one prompt plays; the Correct state
		/// unhighlights it when a picture is placed.
		/// </summary>
		private OptionBox _lastOption;
		/// <summary>
		/// True from a correct drop until its feedback ends, keeping MoveThisOneStopped from
		/// re-highlighting _lastOption during that time.
		/// </summary>
		private bool _optionPlaced;

		private IAudio _correctSound;
		private IAudio _putTheOther;
		private IAudio _correctNarratorFeedback;
        private AudioSequence _answerCorrectFeedbackAudioSequence;
		private AudioSequence _partiallyAnsweredAudioSequence;

		// Incorrect State.
		private IAudio _incorrectSound;
		private IAudio _moveThisOne;
		private IAudio _inThisPicture;
		private AudioSequence _inThisPictureAudioSequence;

		// ChooseAnimal State.
		private IGraphic _animalSceneBackground;
		private IGraphic _animalsBackground;
		private IGraphic _chooseOneText;
		private List<IGraphic> _animalsToChooseFrom;
		/// <summary>
		/// Every animal shown in the reward scene; the chosen animal is appended, and LetsGo
		/// serializes this list when it is not null.
		/// </summary>
		private List<IGraphic> _savedAnimals;

		private IAudio _sillyAnimalEarnedAudio;
		private IAudio _niceTryKeepPracticing;
		private IAudio _clickLetsGo;
		private IAudio _moveAnimalsOnTheScreen;
		private IAudio _whenYoureFinished;
		private AudioSequence _moveAnimalsAudioSequence;
		protected List<IGraphic> test_animalsToChooseFrom { get { return _animalsToChooseFrom; } }
        protected int test_totalQuestionsCorrect { get { return _totalQuestionsCorrect; } }
		/// <summary>
		/// Chosen reward animal and its target point in the reward scene.
		/// </summary>
		private IGraphic _pickedAnimal;
		private Point _pickedAnimalPoint;

		/// <summary>
		/// Created in SomeCorrectState and stopped and disposed in LetsGo when present.
		/// </summary>
		private IActivityTimer _someCorrectTimer;

        public SillyAnimals(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory)
            : base(dependencies)
        {
            _progressDotsFactory = progressDotsFactory;
        }

        /// <summary>
        /// Loads the dataset for the configured DataSet before any state runs.
        /// </summary>
        protected override void Init()
        {
            _datasetData = new SillyAnimalsDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
        }

		#region States

        /// <summary>
        /// Plays the intro video or narration, fades in the background, disposes the intro sprite
        /// and then starts the first question.
        /// </summary>
        [State(IntroductionStateNum)]
        public void Introduction()
        {
            switch (StateManager.Interaction)
            {
                case 0: OnIntroductionStateEnter(); break;
                case 1: OnIntroductionStateInitialized(); break;
                case 2: OnIntroductionStatePlayMedia(); break;
                case 3: OnIntroductionStateFadeInBackground(); break;
                case 4: OnIntroductionStateExit(); break;
                case 5: OnIntroductionStateGoToNextState(); break;
                default: StateManager.RepeatInteraction(); break;
            }
        }

		private void OnIntroductionStateEnter()
        {
			// A first-time player sees the intro video; returning players get a still background
			// and, in PlayMedia, narration instead.
			_introSprite = IsFirstTimeEver ? (ISprite)InitializeVideo("introVideo") : InitializeGraphic("introBackground");
			_sillyAnimals = InitializeAudio("MG_52");
			_background = InitializeGraphic("background");
		}

	    private void OnIntroductionStateInitialized()
	    {
		    _introSprite.Location = Point.Origin;
			_introSprite.Resize(800, 600);
			_background.Location = Point.Origin;
			// The background starts nearly transparent so FadeIn in the next step can bring it up.
			_background.Opacity = InvisibleOpacity;
	    }

	    private void OnIntroductionStatePlayMedia()
	    {
		    // Only a video is played here; otherwise the narration is played while the still image
		    // is shown, and either way the step waits for it to end.
		    if (_introSprite is IVideo)
		    {
			    StateManager.WaitFor((_introSprite as IVideo).Play());
		    }
		    else
		    {
			    StateManager.WaitFor(AudioManager.Play(_sillyAnimals, false));
		    }
	    }

	    private void OnIntroductionStateFadeInBackground()
	    {
		    StateManager.WaitFor(_background.FadeIn(StandardTweenDuration));
	    }

	    private void OnIntroductionStateExit()
	    {
		    // The intro sprite is no longer needed once the background has faded in.
		    _introSprite.Dispose();
	    }

	    private void OnIntroductionStateGoToNextState()
	    {
			// Marks the coming question as the first so AskQuestion loads the shared instruction
			// audio and progress dots.
			_isFirstQuestion = true;
			StateManager.GoToState(AskQuestionStateNum);
        }

        /// <summary>
        /// Builds and lays out one question, plays the word alone with the word bar highlighted,
        /// then plays the instruction sequence with highlights on the pictures and holders, before
        /// waiting for drops.
        /// </summary>
        [State(AskQuestionStateNum)]
        public void AskQuestion()
        {
			switch (StateManager.Interaction)
			{
                case 0: OnAskQuestionStateEnter(); break;
                case 1: OnAskQuestionStateInitialized(); break;
				case 2: OnAskQuestionStatePlayMedia(); break;
				case 3: OnAskQuestionStateTargetWordAudioStarted(); break;
				case 4: OnAskQuestionStateInstructionAudioSequencend(); break;
				case 5: OnAskQuestionStateGoToNextState(); break;
                default: StateManager.RepeatInteraction(); break;
            }
        }

        #region AskQuestion State

        private void OnAskQuestionStateEnter()
        {
            if (_isFirstQuestion)
            {
	            // These prompts and the progress dots are kept across questions, so they are made
	            // only for the first one.
	            _matchEachPictureToTheWords = InitializeAudio("MG_30");
                _twoOfThesePicturesMatch = InitializeAudio("MG_54");
                _movethePicturesThatMatch = InitializeAudio("MG_31");
                _here = InitializeAudio("MG_32");

                // One dot per question; the step waits for the dots to download before continuing.
                _progressDots = _progressDotsFactory.Create(_datasetData.Questions.Count, 5);
                StateManager.WaitFor(_progressDots.Download());
            }

            _wordBox = MakeWordBox(_questionIndex, CurrentQuestion.TargetWord);

            // Targets are added before distractors here; Initialized shuffles the list, so the
            // screen order is random.
            _optionBoxes = new List<OptionBox>();
            for (int boxNum = 0; boxNum < NumTargets; boxNum++)
            {
                _optionBoxes.Add(MakeOptionBox(_questionIndex, boxNum, true, CurrentQuestion.TargetWordType));
            }
            for (int boxNum = 0; boxNum < NumDistractors; boxNum++)
            {
                _optionBoxes.Add(MakeOptionBox(_questionIndex, boxNum, false, CurrentQuestion.TargetWordType));
            }

            _emptyOptionBoxes = new List<IGraphic>();
            for(int boxNum = 0; boxNum < NumTargets; boxNum++)
			{
				// Each holder owns its highlight graphic as a child so Highlight and Unhighlight
				// on the holder show it.
				var emptyBox = InitializeGraphic("box");
				var highlightedBox = InitializeGraphic("boxHi");
                emptyBox.HighlightSprite = highlightedBox;
                highlightedBox.ChangeParentTo(emptyBox, false);
				_emptyOptionBoxes.Add(emptyBox);
			}
        }

        private void OnAskQuestionStateInitialized()
        {
	        // Intro sequence for the first question, then the instruction sequence that names the
	        // current word between two prompts.
	        _questionIntroAudioSequence = InitializeAudioSequence(new IAudio[] {_matchEachPictureToTheWords, _twoOfThesePicturesMatch});
            _instructionAudioSequence = InitializeAudioSequence(new IAudio[] { _movethePicturesThatMatch, _wordBox.WordAudio, _here});

            // The word box is new each question, so its audio handlers are attached every time.
            _wordBox.WordAudio.Started += WordAudioStarted;
            _wordBox.WordAudio.Stopped += WordAudioStopped;
            _movethePicturesThatMatch.Started += MovethePicturesThatMatchAudioStarted;

            // _here lives across questions, so its handlers are attached only once to avoid
            // repeated calls.
            if (_isFirstQuestion)
            {
                _here.Started += Here_Started;
                _here.Stopped += Here_Stopped;
            }

	        _wordBox.Initialize();
            _wordBox.Location = WordBarLocation;
            _wordBox.FontSize = WordBarFontSize;

            // Shuffling before layout randomizes which screen positions hold the two targets.
            _optionBoxes.Shuffle(RandomFactory);
            for (int i = 0; i < _optionBoxes.Count; i++)
            {
                _optionBoxes[i].Initialize();
                _optionBoxes[i].ZIndex = OptionZIndex;
                _optionBoxes[i].PressBegan += OptionPressBegan;
                _optionBoxes[i].PressMoved += OptionPressMoved;
                _optionBoxes[i].PressEnded += OptionPressEnded;
            }

            for(int i = 0; i < _emptyOptionBoxes.Count; i++)
            {
                _emptyOptionBoxes[i].Location = BlankOptionBoxLocation + new Point((BlankOptionBoxGridGap + OptionBoxSide) * i, 0);
                // Centers each holder's highlight graphic on the holder by aligning their center
                // offsets.
                _emptyOptionBoxes[i].HighlightSprite.Location = _emptyOptionBoxes[i].ScreenRect.RelativeCenter - _emptyOptionBoxes[i].HighlightSprite.ScreenRect.RelativeCenter;
			}

			for(int i = 0; i < _optionBoxes.Count; i++)
			{
				_optionBoxes[i].Location = OptionRowLocation + new Point((BlankOptionBoxGridGap + OptionBoxSide) * i, 0);
            }

            _progressDots.Initialize();
            // The dots row is centered horizontally at y 555, below the picture row.
            _progressDots.CenterOnScreenAtY(555);

            NavBar.LegacyShow(false, false);
        }

        private void OnAskQuestionStatePlayMedia()
        {
            // Input is enabled with a 15000 argument while media plays.
            EnableUserInput(15000, false);
            for (int i = 0; i < _optionBoxes.Count; i++)
            {
                if (_optionBoxes[i] is AnimationOptionBox)
                {
                    (_optionBoxes[i] as AnimationOptionBox).Play();
                }
            }

            // The intro sequence plays only before the first question; later questions go straight
            // to the word.
            if (_isFirstQuestion)
            {
                StateManager.WaitFor(AudioManager.Play(_questionIntroAudioSequence, false));
            }
        }

        private void OnAskQuestionStateTargetWordAudioStarted()
        {
			// The word plays alone here, so WordAudioStarted and WordAudioStopped highlight and
			// unhighlight the word bar.
			StateManager.WaitFor(AudioManager.Play(_wordBox.WordAudio, false));
		}

        private void OnAskQuestionStateInstructionAudioSequencend()
        {
            // Before the instruction sequence replays the same word audio, its handlers switch:
            // the word bar is no longer toggled, and when the word ends the picture highlights
            // turned on by the first prompt are turned off.
            _wordBox.WordAudio.Started -= WordAudioStarted;
            _wordBox.WordAudio.Stopped -= WordAudioStopped;
            _wordBox.WordAudio.Stopped += WordAudioStoppedInQuestionSequence;

            StateManager.WaitFor(AudioManager.PlayInstruction(_instructionAudioSequence, false));
            EnableUserInput(15000, false);
        }

        private void OnAskQuestionStateGoToNextState()
        {
			// From here input drives the flow; drops route through OptionPressEnded to the Correct
			// or Incorrect state.
			StateManager.GoToState(WaitForAnswerState);
        }
        #endregion

		/// <summary>
		/// Creates an OptionBox filled with a sprite.
		/// </summary>
		/// <param name="questionNum">The zero-based question number.</param>
		/// <param name="boxNum">The question-relative box number. Can be [0-1] for Target, or [0-1] for Distractor.</param>
		/// <param name="isCorrectWord">True if we are creating a Target box: a box that has the correct answer in it.</param>
		/// <param name="partOfSpeech">The part of speech of the target word; any value but None creates an animated box.</param>
        private OptionBox MakeOptionBox(int questionNum, int boxNum, bool isCorrectWord, PartOfSpeech partOfSpeech)
        {
            var optionBoxData = new OptionBoxData
            {
                BoxRect = new Rect(0, 0, OptionBoxSide, OptionBoxSide),
                BoxDropShadowName = "boxShadow",
                BoxHighlightName = "boxHi",
                BoxAudioName = BoxAudioName(questionNum, boxNum, isCorrectWord),
                BoxSpriteName = BoxSpriteName(questionNum, boxNum, isCorrectWord),
                Correct = isCorrectWord
            };

            // Builds an AnimationOptionBox for any part of speech other than None and a
            // GraphicOptionBox otherwise; both download before the step continues.
            OptionBox optionBox = partOfSpeech != PartOfSpeech.None ?
                (OptionBox) new AnimationOptionBox(MediaSet, Factory.RectangleFactory, Factory.GraphicFactory,
                                                  Factory.AnimationFactory, Factory.AudioFactory, Factory.ActivityTimerFactory,
                                                  optionBoxData):
                (OptionBox) new GraphicOptionBox(MediaSet, Factory.RectangleFactory, Factory.GraphicFactory,
                                                 Factory.AudioFactory, Factory.ActivityTimerFactory, optionBoxData);
		   
            StateManager.WaitFor(optionBox.Download());

            return optionBox;
        }

        private WordBox MakeWordBox(int questionIndex, string targetWord)
        {
            var wordBoxData = new WordBoxData
            {
				BoxRect = new Rect(0, 0, 403, 59),
				WordBoxHighlightName = "targetBoxHi",
                WordText = targetWord,
                WordAudioName = TargetWordAudioName(questionIndex)
            };

            var box = new WordBox(MediaSet, Factory.RectangleFactory, Factory.GraphicFactory, 
                                  Factory.TextFactory, Factory.AudioFactory, wordBoxData);
		    StateManager.WaitFor(box.Download());
            return box;
        }

        /// <summary>
        /// Media names are one-based, so question index 0 uses "TargetWord1".
        /// </summary>
        private static string TargetWordAudioName(int questionNum)
        {
            return string.Format("TargetWord{0}", questionNum + 1);
        }

        /// <summary>
        /// Example: question index 0, target box 1 gives "Target2_1"; the distractor in that slot
        /// is "Distractor2_1".
        /// </summary>
        private static string BoxSpriteName(int questionNum, int boxNum, bool isTarget)
        {
            return string.Format("{0}{1}_{2}", isTarget ? "Target" : "Distractor", boxNum + 1, questionNum + 1);
        }

        /// <summary>
        /// Same numbering as BoxSpriteName, e.g. "TargetSentence2_1" for question index 0, target
        /// box 1.
        /// </summary>
        private static string BoxAudioName(int questionNum, int boxNum, bool isTarget)
        {
			return string.Format("{0}Sentence{1}_{2}", isTarget ? "Target" : "Distractor", boxNum + 1, questionNum + 1);
        }

        /// <summary>
        /// Touching any picture cuts off narration and clears every highlight and flash, so prompts
        /// do not keep pointing while the child drags.
        /// </summary>
        private void OptionPressBegan(object sender, PressEventArgs e)
        {
            AudioManager.InterruptAllAudio();

            for (int i = 0; i < _optionBoxes.Count; i++)
            {
                _optionBoxes[i].Unhighlight();
                _optionBoxes[i].StopFlashing();
            }
        }

		// Option was dragged around.
        private void OptionPressMoved(object sender, PressEventArgs e)
        {
			// Dragging also silences narration that started after the press began.
			AudioManager.InterruptAllAudio();
        }

		// Option was dragged to a new Position, or un-pressed in the same Position.  
        private void OptionPressEnded(object sender, PressEventArgs e)
        {
	        // The handler is attached only to option boxes, so other senders are ignored.
	        var option = sender as OptionBox;
	        if (option == null)
		        return;

            for (int i = 0; i < _emptyOptionBoxes.Count; i++)
            {
	            var emptyOptionBox = _emptyOptionBoxes[i];

                // A filled holder is hidden by the Correct state, so it no longer accepts drops; a
                // holder that received a wrong pick stays visible.
                if (option.IsCollidingWith(emptyOptionBox) && emptyOptionBox.Visible)
                {
			        // Both correct and wrong picks disable the box and mark it Picked, so it
			        // cannot be dragged again and RemainingCorrectBox skips it.
			        option.Disable();
			        option.Picked = true;

			        _pickedOption = option;
			        _pickedBlank = _emptyOptionBoxes[i];

			        // The loop stops at the first visible blank touched, so a picture overlapping
			        // both blanks changes state only once.
			        StateManager.GoToState(option.Correct ? CorrectStateNum : IncorrectStateNum);
			        break;
                }
            }
        }

        private void WordAudioStarted(object sender, AudioEventArgs audioEventArgs)
        {
            _wordBox.Highlight();
        }

        private void WordAudioStopped(object sender, AudioEventArgs audioEventArgs)
        {
            _wordBox.Unhighlight();
        }

        private void WordAudioStoppedInQuestionSequence(object sender, AudioEventArgs audioEventArgs)
        {
            for (int i = 0; i < _optionBoxes.Count; i++)
                if(!_optionBoxes[i].IsGrayed)
                    _optionBoxes[i].Unhighlight();
        }

        private void MovethePicturesThatMatchAudioStarted(object sender, AudioEventArgs audioEventArgs)
        {
            for (int i = 0; i < _optionBoxes.Count; i++)
                if (!_optionBoxes[i].IsGrayed)
                    _optionBoxes[i].Highlight();
        }


        private void Here_Started(object sender, AudioEventArgs e)
        {
            for (int i = 0; i < _emptyOptionBoxes.Count; i++)
                if (_emptyOptionBoxes[i].Visible)
					_emptyOptionBoxes[i].Highlight();
        }

        private void Here_Stopped(object sender, AudioEventArgs e)
        {
            for (int i = 0; i < _emptyOptionBoxes.Count; i++)
                if (_emptyOptionBoxes[i].Visible)
					_emptyOptionBoxes[i].Unhighlight();
        }

        /// <summary>
        /// Entered after each drop and after AskQuestion; it ends the question once both holders
        /// are filled, otherwise it just waits.
        /// </summary>
        [State(WaitForAnswerState)]
        public void WaitForAnswer()
        {
            switch (StateManager.Interaction)
            {
                // The check runs once on entry; if holders remain empty the state idles until the
                // next drop re-enters it.
                case 0:
					// Wait for user to drag both correct words into the empty blanks.
					if (_numCorrectPicks >= _emptyOptionBoxes.Count)
					{
						// Scoring: no wrong picks gives a green bit, a correct dot and a point
						// toward animals; one wrong pick gives yellow and a not-first-try dot;
						// more gives red and the Incorrect dot set during the wrong pick stays.
						if (_numIncorrectPicks == 0)
						{
							_totalQuestionsCorrect++;
							_progressDots.SetStatus(ProgressDotStatus.Correct, _questionIndex);

							RewardManager.AddBoosterBit(BoosterBitColor.Green);
						}
						else if (_numIncorrectPicks == 1)
						{
							_progressDots.SetStatus(ProgressDotStatus.CorrectButNotFirstTry, _questionIndex);
							RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
						}
						else // Two or more incorrect picks.
						{
							RewardManager.AddBoosterBit(BoosterBitColor.Red);
						}

						// Advancing the index before the state change means reaching the question
						// count leads to the animal choice, otherwise the next question.
						_questionIndex++;
						_isFirstQuestion = false;
						CleanupQuestion();
						StateManager.GoToState(_questionIndex >= _datasetData.Questions.Count ? ChooseAnimalStateNum : AskQuestionStateNum);
					}
                    break;
                default: StateManager.RepeatInteraction(); break;
            }
        }

        /// <summary>
        /// Detaches drag handlers and disposes every picture box, holder and the word box so the
        /// next AskQuestion starts fresh.
        /// </summary>
        private void CleanupQuestion()
        {
			for(int i = 0; i < _optionBoxes.Count; i++)
			{
				_optionBoxes[i].PressBegan -= OptionPressBegan;
				_optionBoxes[i].PressMoved -= OptionPressMoved;
				_optionBoxes[i].PressEnded -= OptionPressEnded;
			    _optionBoxes[i].Dispose();
			}

			for(int i = 0; i < _emptyOptionBoxes.Count; i++)
			{
				_emptyOptionBoxes[i].Dispose();
			}

            _wordBox.WordAudio.Stopped -= WordAudioStoppedInQuestionSequence;
            _wordBox.Dispose();

			// Resetting the pick counts and selections keeps the previous question's picks out of
			// the next answer check.
			_numCorrectPicks = _numIncorrectPicks = 0;
			_pickedOption = null;
			_pickedBlank = null;
		}


        [State(CorrectStateNum)]
        public void CorrectAnswer()
        {
            switch (StateManager.Interaction)
            {
                case 0: OnCorrectStateEnter(); break;
				case 1: OnCorrectStateInitialized(); break;
				case 2: OnCorrectStatePlayMedia(); break;
			    case 3: OnCorrectStateExitMedia(); break;
                case 4: OnCorrectStateGoToNextState(); break;
                default: StateManager.RepeatInteraction(); break;
            }
        }

	    /// <summary>
	    /// When this pick fills the last holder, input is disabled; the pick count is incremented
	    /// inside the condition.
	    /// </summary>
	    private void OnCorrectStateEnter()
        {
            // If both target sprites have been successfully placed in the holders, disable input.
            if ((++_numCorrectPicks) >= _emptyOptionBoxes.Count)
            {
                DisableUserInput(true);
            }

            // Set before the prompt highlight is cleared so a move-this-one prompt ending now does
            // not highlight the box again.
            _optionPlaced = true;
            if (_lastOption != null)
            {
	            _lastOption.Unhighlight();
            }

	        // Snaps the dropped picture onto the holder's position.
	        _pickedOption.Location = _pickedBlank.Location;
            // Hiding the holder blocks further drops on it and excludes it from the Here
            // highlights.
            _pickedBlank.Visible = false;
        }

	    private void OnCorrectStateInitialized()
	    {
		    _correctSound = InitializeAudio("MG_correct", AudioType.SoundEffect);
		    _putTheOther = InitializeAudio("MG_33");
			// The name is "Reward_" followed by the number drawn with bounds 1 and 6, e.g. a draw
			// of 3 gives "Reward_3".
			_correctNarratorFeedback = InitializeAudio(RandomFeedbackAudioName(RandomFactory), AudioType.SpokenFeedback);

            // Correct sound, spoken praise, then the picked picture's own sentence.
            _answerCorrectFeedbackAudioSequence = InitializeAudioSequence(new IAudio[] { _correctSound, _correctNarratorFeedback, _pickedOption.BoxAudio});
            // This sequence is played only when a holder is still empty.
            _partiallyAnsweredAudioSequence = InitializeAudioSequence(new IAudio[] { _putTheOther, _wordBox.WordAudio, _here});
	    }

	    private void OnCorrectStatePlayMedia()
	    {
		    StateManager.WaitFor(AudioManager.Play(_answerCorrectFeedbackAudioSequence, false));
	    }

	    private void OnCorrectStateExitMedia()
	    {
		    _optionPlaced = false;
		    // After the first of two correct picks, the child is asked to place the other; after
		    // the second, nothing plays and WaitForAnswer moves on.
		    if (_numCorrectPicks < NumTargets)
		    {
				StateManager.WaitFor(AudioManager.PlayInstruction(_partiallyAnsweredAudioSequence, false));
		    }
	    }

	    private void OnCorrectStateGoToNextState()
	    {
		    StateManager.GoToState(WaitForAnswerState);
	    }

	    /// <summary>
	    /// Chooses the spoken feedback clip name from the supplied random source.
	    /// </summary>
	    protected static string RandomFeedbackAudioName(IRandomFactory random)
	    {
			int audioNameNum = random.Next(1, 6);
		    return string.Format("Reward_{0}", audioNameNum);
	    }

        /// <summary>
        /// Grays the wrong picture, plays the wrong sound and names what is in that picture, then
        /// re-prompts on repeated mistakes before returning to WaitForAnswer.
        /// </summary>
        [State(IncorrectStateNum)]
        public void IncorrectAnswer()
        {
            switch (StateManager.Interaction)
            {
                case 0: OnIncorrectStateEnter(); break;
				case 1: OnIncorrectStateInitialized(); break;
				case 2: OnIncorrectStateSubscribeToAudioSequenceEvents(); break;
				case 3: OnIncorrectStatePlayIncorrectSoundAndGrayBox(); break;
				case 4: OnIncorrectStatePlayInThisPictureAudioSequence(); break;
				case 5: OnIncorrectStateReEnableInput(); break;
                case 6: OnIncorrectStateGoToNextState(); break;
                default: StateManager.RepeatInteraction(); break;
            }
        }

		private void OnIncorrectStateEnter()
		{
			// The wrong pick count drives both the scoring in WaitForAnswer and the extra prompt
			// in OnIncorrectStateReEnableInput.
			_numIncorrectPicks++;
			_pickedOption.GrayBoxSprite();
			// Marks this question's dot Incorrect at once; WaitForAnswer overwrites it only when
			// exactly one wrong pick was made.
			_progressDots.SetStatus(ProgressDotStatus.Incorrect, _questionIndex);
		}

	    private void OnIncorrectStateInitialized()
	    {
		    _incorrectSound = InitializeAudio("MG_incorrect", AudioType.SoundEffect);
		    _moveThisOne = InitializeAudio("MG_35");
		    _inThisPicture = InitializeAudio("MG_26");
		    // Plays a lead-in followed by the wrong picture's own sentence.
		    _inThisPictureAudioSequence = InitializeAudioSequence(new IAudio[] {_inThisPicture, _pickedOption.BoxAudio});
	    }

	    private void OnIncorrectStateSubscribeToAudioSequenceEvents()
	    {
		    // The picked picture flashes while its sentence plays; the move-this-one prompt
		    // flashes the correct picture still to be placed.
		    _inThisPictureAudioSequence.Started += InThisPictureSequenceStarted;
		    _inThisPictureAudioSequence.Stopped += InThisPictureSequenceStopped;
		    _moveThisOne.Started += MoveThisOneStarted;
		    _moveThisOne.Stopped += MoveThisOneStopped;
	    }

	    private void OnIncorrectStatePlayIncorrectSoundAndGrayBox()
	    {
		    // Input is off while feedback plays, and an animated wrong picture is stopped.
		    DisableUserInput(true);
		    if (_pickedOption is AnimationOptionBox)
		    {
			    (_pickedOption as AnimationOptionBox).Stop();
		    }

		    StateManager.WaitFor(AudioManager.Play(_incorrectSound, false));
	    }

	    private void OnIncorrectStatePlayInThisPictureAudioSequence()
	    {
		    StateManager.WaitFor(AudioManager.Play(_inThisPictureAudioSequence, false));
	    }

	    private void OnIncorrectStateReEnableInput()
	    {
		    EnableUserInput(15000, false);
		    // From the second wrong pick on, the full instructions replay if no picture is placed
		    // yet; otherwise a shorter prompt plays and flashes the correct picture that remains.
		    if (_numIncorrectPicks >= 2)
		    {
			    StateManager.WaitFor(_numCorrectPicks == 0
				    ? AudioManager.PlayInstruction(_instructionAudioSequence, false)
				    : AudioManager.PlayInstruction(_moveThisOne, false));
		    }
	    }

	    private void OnIncorrectStateGoToNextState()
	    {
		    StateManager.GoToState(WaitForAnswerState );
	    }

        /// <summary>
        /// Gets the unPicked option that is supposed to be dropped into the empty blank box.
        /// </summary>
        private OptionBox RemainingCorrectBox(List<OptionBox> boxes)
        {
	        // Returns the first correct box not yet dropped, or null when both targets are placed.
	        for (int i = 0; i < boxes.Count; i++)
		    {
				if (!boxes[i].Picked && boxes[i].Correct)
					return boxes[i];
		    }

            return null;
        }

        private void InThisPictureSequenceStarted(object sender, AudioSequenceEventArgs e)
        {
            _pickedOption.StartFlashing();
        }

        private void InThisPictureSequenceStopped(object sender, AudioSequenceEventArgs e)
        {
            _pickedOption.StopFlashing();
        }

        private void MoveThisOneStarted(object sender, AudioEventArgs e)
        {
            // The target is looked up when the prompt starts, so it reflects picks made so far.
            _lastOption = RemainingCorrectBox(_optionBoxes);
            if (_lastOption != null)
                _lastOption.StartFlashing();
        }

        private void MoveThisOneStopped(object sender, AudioEventArgs e)
        {
            // After the flashing ends the remaining box stays highlighted, unless a correct drop
            // is in progress.
            if (_lastOption != null)
            {
                _lastOption.StopFlashing();
                if (!_optionPlaced)
                    _lastOption.Highlight();
            }
        }

        /// <summary>
        /// Skips straight to the reward scene when nothing was earned; otherwise offers one animal
        /// per fully correct question and waits for a press when there is more than one.
        /// </summary>
        [State(ChooseAnimalStateNum)]
        public void ChooseAnimal()
        {
			switch (StateManager.Interaction)
            {
                case 0:
					// With zero earned this jumps to PlaceAnimal; otherwise the break lets the
					// next step set up the choice.
					if (_totalQuestionsCorrect <= 0)
		            {
						StateManager.GoToState(PlaceAnimalStateNum);
					}
		            break;
                case 1: OnChooseAnimalStateEnter(); break;
                case 2: OnChooseAnimalStateInitialized(); break;
                case 3: OnChooseAnimalStateMovieInitialize(); break;
                case 4: OnChooseAnimalStatePlayMedia(); break;
                default: StateManager.RepeatInteraction(); break;
            }
        }

	    private void OnChooseAnimalStateEnter()
	    {
			// One clip is used for exactly one earned animal and another for several.
			_sillyAnimalEarnedAudio = InitializeAudio(_totalQuestionsCorrect == 1 ? "MG_59" : "MG_58");

			_animalsBackground = InitializeGraphic("chooseOneBackground");
            // The "choose one" text exists only when there is more than one animal;
            // AnimalPressedAsChoice disposes it.
            if(_totalQuestionsCorrect > 1)
                _chooseOneText = InitializeGraphic("chooseOneText");

            _animalsToChooseFrom = new List<IGraphic>();

            // A shuffled order of the ten Animal values, so the offered animals are different
            // species.
            var variants = Enumerable.Range(0, (int) Animal.Tiger + 1).ToList();
            variants.Shuffle(RandomFactory);
            // Variants 1 to 3 are shuffled and reused in rotation: the fourth animal takes the
            // first variant again.
            var animalVariants = Enumerable.Range(1, 3).ToList();
            animalVariants.Shuffle(RandomFactory);

            for(int i = 0; i < _totalQuestionsCorrect; i++)
            {
				// Example: species Goat and variant 2 give media "goat2_shadow".
				string currMedia = AnimalMediaName((Animal)variants[i], animalVariants[i % animalVariants.Count]);
				IGraphic animal = InitializeGraphic(currMedia);
				_animalsToChooseFrom.Add(animal);
            }
	    }

	    private void OnChooseAnimalStateInitialized()
	    {
		    _animalsBackground.Opacity = InvisibleOpacity;
		    _animalsBackground.Location = Point.Origin;
		    _animalsBackground.Resize(800, 600);

		    // Spreads the choices along y 350 across the screen width, then raises each by half
		    // its height.
		    _animalsToChooseFrom.EvenlyDistribute(new Point(0, 350), new Point(800, 350));
		    for(int i = 0; i < _animalsToChooseFrom.Count; i++)
		    {
			    var animal = _animalsToChooseFrom[i];
			    animal.Location = animal.Location.AddY( - (int)animal.Height / 2);
			    animal.Enable();
			    animal.Pressed += AnimalPressedAsChoice;
		    }

		    if (_totalQuestionsCorrect > 1)
		    {
			    _chooseOneText.Resize(0.25, true);
			    _chooseOneText.Location = new Point(235.5, 60);
		    }

		    _sillyAnimalEarnedAudio.Started += ChooseSillyAnimalAudioSequenceStarted;
		    _sillyAnimalEarnedAudio.Stopped += ChooseSillyAnimalAudioSequenceStopped;
	    }

	    private void OnChooseAnimalStateMovieInitialize()
	    {
		    _animalsBackground.FadeIn(StandardTweenDuration);
		    StateManager.WaitFor(AudioManager.PlayInstruction(_sillyAnimalEarnedAudio, false));
	    }

	    private void OnChooseAnimalStatePlayMedia()
	    {
		    // A single earned animal is picked automatically and its press handler removed, so no
		    // choice is needed.
		    if (_totalQuestionsCorrect == 1)
		    {
			    _pickedAnimal = _animalsToChooseFrom[0];
			    _pickedAnimal.Pressed -= AnimalPressedAsChoice;
			    StateManager.GoToState(PlaceAnimalStateNum);
			    return;
		    }

		    // With several animals, the state waits here for AnimalPressedAsChoice.
		    EnableUserInput(15000, false);
	    }

	    private void ChooseSillyAnimalAudioSequenceStarted(object sender, AudioEventArgs e)
        {
            for (int i = 0; i < _animalsToChooseFrom.Count; i++)
                _animalsToChooseFrom[i].StartFlashing();
        }

        private void ChooseSillyAnimalAudioSequenceStopped(object sender, AudioEventArgs e)
        {
            for (int i = 0; i < _animalsToChooseFrom.Count; i++)
                _animalsToChooseFrom[i].StopFlashing();
        }

        private void AnimalPressedAsChoice(object sender, PressEventArgs e)
        {
            // Keeps the pressed animal and disposes the others and the prompt text before moving
            // to the scene.
            _pickedAnimal = sender as IGraphic;
            _pickedAnimal.Pressed -= AnimalPressedAsChoice;
            _chooseOneText.Dispose();
            for (int i = 0; i < _animalsToChooseFrom.Count; i++)
                if (_animalsToChooseFrom[i] != _pickedAnimal) 
                    _animalsToChooseFrom[i].Dispose();
            StateManager.GoToState(PlaceAnimalStateNum);
        }

	    /// <summary>
	    /// Builds names of the form lowercase species + variant + "_shadow"; LetsGo relies on this
	    /// exact layout to read them back.
	    /// </summary>
	    protected static string AnimalMediaName(Animal animal, int variant)
		{
			return string.Format("{0}{1}_shadow",
                                 animal.ToString().ToLowerInvariant(),
                                 variant);
		}

        [State(PlaceAnimalStateNum)]
        public void PlaceAnimal()
        {
			switch (StateManager.Interaction)
			{
				case 0: OnPlaceAnimalStateEnter(); break;
				case 1: OnPlaceAnimalStateInitialized(); break;
				case 2: OnPlaceAnimalStatePlayMedia(); break;
				case 3: OnPlaceAnimalStateExitMedia(); break;
				case 4: OnPlaceAnimalStateGoToNextState(); break;
                default: StateManager.RepeatInteraction(); break;
			}
        }

		/// <summary>
		/// Restores animals saved by earlier LetsGo calls, shows the current scene's background,
		/// then brings in the chosen animal and lets the child drag them.
		/// </summary>
		private void OnPlaceAnimalStateEnter()
        {
			_moveAnimalsOnTheScreen = InitializeAudio("MG_61");
            _whenYoureFinished = InitializeAudio("MG_62");
			_clickLetsGo = InitializeAudio("MG_25");

			_savedAnimals = new List<IGraphic>();

		    // The three saved strings are parallel lists: entry i of each gives one animal's
		    // species, variant and position.
		    var animalstoMove = UnpackAnimalListFromString(GetActivitySpecific("animals", string.Empty));
			var variants = UnpackVariantListFromString(GetActivitySpecific("variants", string.Empty));
			var locations = UnpackAnimalLocationListFromString(GetActivitySpecific("locations", string.Empty));


			// Show only the animals that belong to the current scene.
			int sceneNum = animalstoMove.Count/MaxAnimalsInScene;
		    // Only the current scene is shown. With 25 saved animals, 25 / 11 gives scene 2, the
		    // first 22 are skipped and 3 remain, with background "reward3". With 11, scene 1 skips
		    // all 11, so the scene starts empty with "reward2".
		    animalstoMove = animalstoMove.Skip(sceneNum * MaxAnimalsInScene).ToList();
		    variants = variants.Skip(sceneNum * MaxAnimalsInScene).ToList();
		    locations = locations.Skip(sceneNum * MaxAnimalsInScene).ToList();


			// Each saved animal goes back at its stored position.
			for(int i = 0; i < animalstoMove.Count; i++)
			{
				IGraphic savedAnimal = InitializeGraphic(AnimalMediaName(animalstoMove[i], variants[i]));
				savedAnimal.Location = locations[i];
				_savedAnimals.Add(savedAnimal);
			}

			_animalSceneBackground = InitializeGraphic(AnimalSceneBackgroundName(sceneNum + 1));
	    }

	    private void OnPlaceAnimalStateInitialized()
	    {
			// While these two prompts play the Let's Go flashing stops, and it restarts when each
			// ends.
			_clickLetsGo.Started += ClickLetsGoStarted;
		    _clickLetsGo.Stopped += ClickLetsGoStopped;
		    _whenYoureFinished.Started += ClickLetsGoStarted;
		    _whenYoureFinished.Stopped += ClickLetsGoStopped;
		    _moveAnimalsOnTheScreen.Started += MoveTheAnimalsStarted;
		    _moveAnimalsOnTheScreen.Stopped += MoveTheAnimalsStopped;
			// First asks the child to move the animals, then tells them what to do when finished.
			_moveAnimalsAudioSequence = InitializeAudioSequence(new IAudio[] {_moveAnimalsOnTheScreen, _whenYoureFinished});

			_animalSceneBackground.Opacity = InvisibleOpacity;
			_animalSceneBackground.Location = Point.Origin;
			_animalSceneBackground.Resize(800, 600);
			// _pickedAnimal is set only when something was earned, so it is touched only then.
			if (_totalQuestionsCorrect > 0)
				_pickedAnimal.ZIndex = AnimalZIndex;

		    // Saved animals start nearly transparent at half scale, with drag handling attached
		    // before they fade in.
		    for(int i = 0; i < _savedAnimals.Count; i++)
		    {
			    var savedAnimal = _savedAnimals[i];
			    savedAnimal.Opacity = InvisibleOpacity;
				savedAnimal.Resize(AnimalScaleFactor, true);
			    savedAnimal.ZIndex = AnimalZIndex;
			    savedAnimal.PressMoved += AnimalPressMoved;
		    }
	    }

	    private void OnPlaceAnimalStatePlayMedia()
	    {
		    StateManager.WaitFor(_animalSceneBackground.FadeIn(StandardTweenDuration));

		    // Each fade is waited on, so the animals appear after the background.
		    for (int i = 0; i < _savedAnimals.Count; i++ )
		    {
			    StateManager.WaitFor(_savedAnimals[i].FadeIn(StandardTweenDuration));
		    }
	    }

	    /// <summary>
	    /// The chosen animal joins _savedAnimals so LetsGo saves it too, becomes draggable and
	    /// slides to a spot centered on (400, 400).
	    /// </summary>
	    private void OnPlaceAnimalStateExitMedia()
	    {
		    // If only a Background is shown, skip any behavior associated with Animal.
		    if (_totalQuestionsCorrect > 0)
		    {
			    _savedAnimals.Add(_pickedAnimal);
				_pickedAnimal.Resize(AnimalScaleFactor, true);

			    _pickedAnimal.PressMoved += AnimalPressMoved;

			    // Subtracting half the size centers the animal on the point: an animal 100 wide
			    // and 80 high goes to (350, 360).
			    _pickedAnimalPoint = new Point(400, 400) - new Point(_pickedAnimal.Width / 2.0, _pickedAnimal.Height / 2.0);
			    StateManager.WaitFor(_pickedAnimal.SlideTo(_pickedAnimalPoint, StandardTweenDuration));
				StateManager.WaitFor(_pickedAnimal.ResizeTo(AnimalScaleFactor, StandardTweenDuration, EaseType.EaseOut));
		    }
	    }

	    private void OnPlaceAnimalStateGoToNextState()
	    {
		    // An earned animal leads to free play with a timeout; otherwise to the try-again
		    // ending.
		    StateManager.GoToState(_totalQuestionsCorrect > 0 ? SomeCorrectStateNum : ZeroCorrectStateNum);
	    }

	    private void MoveTheAnimalsStarted(object sender, AudioEventArgs e)
        {
            foreach (var animalSprite in _savedAnimals)
                animalSprite.StartFlashing();
        }

        private void MoveTheAnimalsStopped(object sender, AudioEventArgs e)
        {
            foreach (var animalSprite in _savedAnimals)
                animalSprite.StopFlashing();
        }

        private void ClickLetsGoStarted(object sender, AudioEventArgs e)
        {
            NavBar.StopFlashing(NavBarButton.LetsGo);
        }

        private void ClickLetsGoStopped(object sender, AudioEventArgs e)
        {
            NavBar.StartFlashing(NavBarButton.LetsGo);
        }

        /// <summary>
        /// Moves a dragged animal so its center follows the pointer, but only if the whole animal
        /// would stay on screen.
        /// </summary>
        private void AnimalPressMoved(object sender, PressEventArgs e)
        {
            var animal = sender as IGraphic;
	        if (animal == null)
		        return;
	        // Example: a 100 px wide animal dragged to x 10 would get X -40, fall outside
	        // FullScreenRect and not move.
	        Point newAnimalPoint = e.Point - animal.ScreenRect.RelativeCenter;
	        Rect movedAnimaRect = animal.ScreenRect;
	        movedAnimaRect.X = newAnimalPoint.X;
	        movedAnimaRect.Y = newAnimalPoint.Y;
	        if (FullScreenRect.Contains(movedAnimaRect))
	        {
		        animal.Location = e.Point - animal.ScreenRect.RelativeCenter;
	        }
        }

        // List Helpers.
        private List<Animal> UnpackAnimalListFromString(string intString)
        {
			// Removing empty entries drops the trailing separator LetsGo writes, and an empty
			// string gives an empty list. Enum.Parse throws on a name that is not an Animal
			// member.
			var results = intString.Split(new char[] { ListSeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
            var animals = new List<Animal>();
			for (int i = 0; i < results.Count(); i++)
				animals.Add((Animal)Enum.Parse(typeof(Animal), results.ElementAt(i)));

			return animals;
        }

		private List<int> UnpackVariantListFromString(string intString)
		{
			// Parses each separated entry as an integer; a non-numeric entry makes int.Parse
			// throw.
			var results = intString.Split(new char[] { ListSeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
			var variants = new List<int>();
			for (int i = 0; i < results.Count(); i++)
				variants.Add(int.Parse(results.ElementAt(i)));

			return variants;
		}

		private List<Point> UnpackAnimalLocationListFromString(string pointString)
		{
			// Each entry is split on parentheses, commas and spaces, and the first two pieces are
			// read as X and Y, so text like "(10, 20)" becomes Point(10, 20).
			var results = pointString.Split(new char[] { ListSeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
            var locations = new List<Point>();
			for (var i = 0; i < results.Count(); i++)
			{
				var resultSplit = results.ElementAt(i).Split(new char[] { '(', ')', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                locations.Add(new Point(double.Parse(resultSplit[0]), double.Parse(resultSplit[1])));
			}

			return locations;
		}

	    /// <summary>
	    /// Scene numbers are one-based, so scene 1 uses "reward1".
	    /// </summary>
	    protected string AnimalSceneBackgroundName(int sceneNum)
	    {
		    return string.Format("reward{0}", sceneNum);
	    }

		#endregion


            #region CorrectState Actions
        /// <summary>
        /// Free play after earning an animal: animals become draggable, Let's Go is enabled and
        /// instructions play; a timer then locks the animals and asks the child to press Let's Go.
        /// </summary>
        [State(SomeCorrectStateNum)]
        public void SomeCorrectState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Animals become draggable only once the scene has finished animating in.
                    for (int i = 0; i < _savedAnimals.Count; i++)
                        _savedAnimals[i].Enable();

                    // Let's Go is enabled before the final narration so the child can leave once done.
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    // Let's Go is enabled before the final narration so the child can leave once
                    // done.
                    NavBar.LegacyShow(false, false);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_moveAnimalsAudioSequence, false));
                    break;
                case 1:
                    // See if anyone is listening every 15s.
                    EnableUserInput(15000, false);
                    break;
                case 2:
                    // After 15000 ms the handler disables every animal and plays the Let's Go
                    // prompt.
                    _someCorrectTimer = InitializeActivityTimer(15000, (sender, args) =>
                    {
                            for (int i = 0; i < _savedAnimals.Count; i++)
                                _savedAnimals[i].Disable();
                            AudioManager.PlayInstruction(_clickLetsGo, false);
                    }, false);
                    _someCorrectTimer.Start();
                    break;
                default: StateManager.RepeatInteraction(); break;
            }
        }
        #endregion


        [State(ZeroCorrectStateNum)]
        public void ZeroCorrectState()
        {
            switch (StateManager.Interaction)
            {
                // Try-again ending: plays encouragement, then enables Let's Go and prompts for it.
                case 0:
                    _niceTryKeepPracticing = InitializeAudio("MG_60");
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_niceTryKeepPracticing, false));
                    break;
                case 2:
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false, false);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickLetsGo, false));
                    break;
                case 3:
                    // See if anyone is listening every 15s.
                    EnableUserInput(15000, false);
                    break;
                default: StateManager.RepeatInteraction(); break;
            }

        }

		/// <summary>
		/// Stops the free-play timer, saves the scene when it was built, then hands off to the base
		/// LetsGo.
		/// </summary>
		public override void LetsGo()
		{
			// The timer exists only if SomeCorrectState reached its last step.
			if (_someCorrectTimer != null)
			{
				_someCorrectTimer.Stop();
				_someCorrectTimer.Dispose();
			}

			// _savedAnimals is null unless PlaceAnimal ran, and then nothing is saved.
			if (_savedAnimals != null)
			{
				var dictionary = new Dictionary<string, string>();

				// Retrieve the names of the animals from the media and make them upperCamelCase
				var sb = new StringBuilder();
				for (int i = 0; i < _savedAnimals.Count; i++)
				{
					string currMedia = _savedAnimals[i].MediaName;
					// Media names end in one variant digit plus "_shadow" (8 characters).
					// "goat2_shadow" loses its last 8 to give "goat", which becomes "Goat" and
					// parses as Animal.Goat.
					string currMediaTrunc = currMedia.Remove(currMedia.Length - 8);
					currMediaTrunc = char.ToUpper(currMediaTrunc[0]) + currMediaTrunc.Substring(1);

					var anim = (Animal) Enum.Parse(typeof (Animal), currMediaTrunc);
					sb.Append(anim);
					sb.Append(ListSeparatorChar);
				}
				dictionary.Add("animals", sb.ToString());
				// Retrieve the variant of the animals from the media
				var variantSb = new StringBuilder();
				for (int i = 0; i < _savedAnimals.Count; i++)
				{
					string currMedia = _savedAnimals[i].MediaName;
					// The character 8 from the end is the single variant digit, '2' in
					// "goat2_shadow"; a variant of two digits would not fit this layout.
					char animal = currMedia[currMedia.Length - 8];
					variantSb.Append(animal);
					variantSb.Append(ListSeparatorChar);
				}
				dictionary.Add("variants", variantSb.ToString());

				// Retrieve the screen locations of the animals
				var locationSB = new StringBuilder();
				for (int i = 0; i < _savedAnimals.Count; i++ )
				{
					// Positions are written with Point's string form, which
					// UnpackAnimalLocationListFromString must be able to read back.
					locationSB.Append(_savedAnimals[i].Location);
					locationSB.Append(ListSeparatorChar);
				}
				dictionary.Add("locations", locationSB.ToString());
				

				// Saves under the same three keys OnPlaceAnimalStateEnter reads, each ending with
				// a separator.
				SetSavedData(dictionary);
			}
			// The base LetsGo runs last, after the scene has been saved.
			base.LetsGo();
        }
    }
}
