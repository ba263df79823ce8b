/*
 * Runs a rhyme-matching practice activity as a state machine in which each [State] method switches
 * on StateManager.Interaction to step through its cases and moves on with StateManager.GoToState.
 * Intro loads the shared graphics and audio. SetupNextQuestion builds one question from _data.Data
 * by index, and ChooseAnswer waits while the student drags one of three shuffled choice boxes onto
 * a hidden target slot. The press-ended handlers send control to Correct or to the two incorrect
 * states, and after the question at index 3 the Review and End states follow. The audio start and
 * stop overrides highlight the box whose word is playing, so the audio names built in InitQuestion
 * must keep the pattern those overrides compare against.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Strings;
using Imagine.Interface.Exceptions;

namespace Imagine.Activities.RimasPractica
{
    [ProductFeature(Product.ImagineMathPlus)]
    [ActivityVisibility(ReleaseLevel.Spanish, ReleaseVisibility.VocabularioAtlantico)]
    public class RimasPractica : Activity
	{
		#region Protected Members

		#region Constants

		/// <summary>
		/// State identifiers used both by the [State] attributes and by every GoToState call, so
		/// each value must stay unique across the eight states.
		/// </summary>
		protected const int Intro                = 1;
        protected const int SetupNextQuestion    = 2;
        protected const int ChooseAnswer         = 3;
		protected const int FirstIncorrect       = 4;
        protected const int SecondIncorrect      = 5;
        protected const int Correct              = 6;
        protected const int Review               = 7;
        protected const int End                  = 8;

		#endregion

		#region Instance Fields
		#region Test Properties
		/// <summary>
		/// Read-only accessors for the choice boxes and the target slot; InitQuestion replaces the
		/// three choice boxes every question, so these return the current question's objects.
		/// </summary>
		protected IGraphic test_matchBox { get { return _matchBox; } }

		protected IGraphic test_distractor1Box { get { return _distractor1Box; } }

		protected IGraphic test_distractor2Box { get { return _distractor2Box; } }

		protected IGraphic test_missingRightMatchBox { get { return _missingRightMatchBox; } }

		#endregion Test Properties
		#endregion Instance Fields

		#region StartingState Methods

		#region Intro_State

		[State(Intro)]
        public void Intro_State()
        {
            // Each case is one step of the intro, and any later interaction falls to
            // RepeatInteraction until case 4 leaves for SetupNextQuestion.
            switch (StateManager.Interaction)
            {
                case 0:
                    // We move templates initialization here as State classes are reinitialized on
                    // each run of the activity.
                    InitBasicActivityGraphics();
                    InitBasicAudio();
                    
                    // Attached once, here, because _instruct3 is loaded once in InitBasicAudio and
                    // reused for the whole run, so attaching it per question would stack handlers.
                    AddIntroCuePoint();

                    break;
                case 1:
                    SetupBasicActivityGraphics();
                    break;
                 case 2:
                    // The splash screen sits at the origin while instruction 1 plays; its ZIndex
                    // of Layer4 from SetupBasicActivityGraphics is the highest layer this class
                    // uses.
                    _splashScreen.Location  = Point.Origin;
                    StateManager.WaitFor(
                        AudioManager.Play(_instruct1));
                    break;
                case 3:
                    StateManager.WaitFor(_splashScreen.FadeOut(500));
                    break;
                case 4:
                     StateManager.GoToState(SetupNextQuestion);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

		#endregion Intro_State

		#region SetupQuestion_State

		[State(SetupNextQuestion)]
        public void SetupQuestion_State()
		{
            switch (StateManager.Interaction)
			{
                case 0:


                    // Need to hide the left box even if we're not doing ProgressiveQuestionReveal, 
                    // cos if you try restarting the activity while that left box is enabled, the 
                    // activity crashes on EnableNexButton.
                    if (_leftMatchBox.IsEnabled)
                    {
                        _leftMatchBox.Disable();
                    }

                    _missingRightMatchBox.Unhighlight();

                    // _currentQuestionNum starts at -1, so the first pass makes it 0; InitQuestion
                    // indexes _data.Data with it and must run after this increment.
                    _currentQuestionNum++;

                    // Reset so that GoToRightIncorrectState and the scoring in Correct_State count
                    // only this question's misses.
                    _incorrectCount = 0;

                    InitQuestion();

                    break;
                case 1:
                    // SetupQuestion needs the objects InitQuestion just created, and it builds
                    // _choicesList and _choicesListABCOrder, which cases 3 and 4 depend on.
                    SetupQuestion();
                    break;
                case 2:


                    // English instruction audio is chosen only for the first question (index 0)
                    // when the student's L1 is English; every other case, including English
                    // speakers on later questions, gets the Spanish recording. The sequence is not
                    // waited on; the fixed 3500 ms delay paces the next step instead.
                    if (_currentQuestionNum == 0 && Student.L1 == Language.English)
                    {
                         AudioManager.Play(new AudioSequence(_instruct2En, _rhymeAudio));
                    }
                    else
                    {
                        AudioManager.Play(new AudioSequence(_instruct2Es, _rhymeAudio));
                    }

                    StateManager.WaitFor(
                        Delay(3500));

                    break;
                case 3:
                    // Make sure we register the press events.
                    ChoicesPressBegan();
                    RhymePressBegan();
                    MatchBoxPressEnded();
                    DistractorBoxesPressEnded();

                    // Boxes are enabled and made draggable only after their handlers exist, so no
                    // drag can end before MatchBoxPressEnded or DistractorBoxesPressEnded is
                    // listening.
                    _matchBox.Enable();
                    _distractor1Box.Enable();
                    _distractor2Box.Enable();
                    _leftMatchBox.Enable();

                    _matchBox.Dragging.IsEnabled = true;
                    _distractor1Box.Dragging.IsEnabled = true;
                    _distractor2Box.Dragging.IsEnabled = true;


                    break;
                case 4:
                    // Reads the three choices left to right through _choicesListABCOrder, each
                    // separated by _space. _instruct3 is appended only on the first question of
                    // dataset 1, which is also the only time the cue point from AddIntroCuePoint
                    // can start the target flashing.
                    if (_currentQuestionNum == 0 && _data.DatasetNum == 1)
                    {
                        StateManager.WaitFor(
                            AudioManager.Play(new AudioSequence(_space, _choicesListABCOrder[0].BoxAudio, _space,
                                    _choicesListABCOrder[1].BoxAudio, _space, _choicesListABCOrder[2].BoxAudio, _space, _instruct3)));
                    }
                    else
                    {
                        StateManager.WaitFor(
                            AudioManager.Play(new AudioSequence(_space, _choicesListABCOrder[0].BoxAudio, _space,
                                    _choicesListABCOrder[1].BoxAudio, _space, _choicesListABCOrder[2].BoxAudio)));
                    }

                    EnableUserInput(15000);

                    // _instruct3 is registered as the last instruction on every question, even
                    // when case 4 did not play it.
                    AudioManager.SetLastInstruction(_instruct3);

                    break;
                case 5:
                    StateManager.GoToState(ChooseAnswer);

                    break;
                default:

                    StateManager.RepeatInteraction();

                    break;
			}
		}

		#endregion SetupQuestion_State

		#region ChooseAnswer_State

		[State(ChooseAnswer)]
        public void ChooseAnswer_State()
		{
		    switch (StateManager.Interaction)
		    {
				case 0:

                    // Input is re-enabled on each entry, including returns from the incorrect
                    // states; this state is left from the PressEnded handlers, not from this
                    // switch.
                    EnableUserInput(15000);

					break;

				default:

					StateManager.RepeatInteraction();

					break;
		    }
		}

		#endregion ChooseAnswer_State

		#region FirstIncorrect_State

		[State(FirstIncorrect)]
        public void FirstIncorrect_State()
		{
		    switch (StateManager.Interaction)
		    {
				case 0:

                    LoggingManager.Debug("FIRST INCORRECT STATE");

                    // Counting here, rather than in GoToRightIncorrectState, means the count is
                    // already 1 when the next wrong drop is routed, so that drop goes to
                    // SecondIncorrect.
                    _incorrectCount++;

				    // Must run before getStillAvailableOptionsAudios: it disables the dropped
				    // distractor, and the helper finds the remaining one by checking IsEnabled.
				    ChoseDistractor();

                    IAudio[] stillAvailableOptionsAudios = getStillAvailableOptionsAudios();


					// Replays the rhyme word followed by the two choices still in play, in their
					// left-to-right screen order.
					StateManager.WaitFor(
                        AudioManager.Play(new AudioSequence(_incorrectAudio, _instruct5, _rhymeAudio, _space, 
                            stillAvailableOptionsAudios[0], _space, stillAvailableOptionsAudios[1])));

					break;

				case 1:

                    StateManager.GoToState(ChooseAnswer);

				    break;

				default:

					StateManager.RepeatInteraction();

					break;
		    }
		}

		#endregion FirstIncorrect_State

		#region SecondIncorrect_State

		[State(SecondIncorrect)]
        public void SecondIncorrect_State()
		{
		    switch (StateManager.Interaction)
		    {
				case 0:

                    LoggingManager.Debug("SECOND INCORRECT STATE");

                    _incorrectCount++;

                    // After this second miss both distractors have been disabled and grayed,
                    // leaving the match box as the only enabled choice.
                    ChoseDistractor();

					StateManager.WaitFor(
                        AudioManager.Play(new AudioSequence(_incorrectAudio, _rhymeAudio, _instruct6, _matchAudio)));

                    break;

                case 1:

                    // The match box is highlighted only after the prompt ends, and Correct_State
                    // removes that highlight once the match is dropped.
                    _matchBox.Highlight();

                    StateManager.GoToState(ChooseAnswer);

				    break;

				default:

					StateManager.RepeatInteraction();

					break;
		    }
		}

		#endregion SecondIncorrect_State

		#region Correct_State

		[State(Correct)]
        public void Correct_State()
		{
		    switch (StateManager.Interaction)
		    {
				case 0:

                    LoggingManager.Debug("CORRECT BOX CHOSEN STATE");

                    // Input is disabled at once so no further drag can fire handlers while the
                    // result plays.
                    UserInput.Disable();

                    // The match box snaps onto the target slot's location, so it rests exactly in
                    // the slot.
                    _matchBox.Location = _missingRightMatchBox.Location;

                    _missingRightMatchBox.Unhighlight();

					break;

                case 1:

                    if (_matchBox.IsHighlighted)
                    {
                        _matchBox.Unhighlight();
                    }

					StateManager.WaitFor(
                        AudioManager.Play(new AudioSequence(_correctAudio, _rhymeAudio, _space, _matchAudio, _space)));

				    break;

                case 2:

                    // CleanUp disposes only this question's objects; _leftMatchBox,
                    // _missingRightMatchBox and the shared audio stay for the next question.
                    CleanUp();
                    StateManager.WaitFor(Delay(1));
				    break;

                case 3:
                    // Scores are stored under the question's skill name: no misses gives {10, 10},
                    // one miss {6, 10}, and two misses {0, 10}. Two questions sharing a SkillName
                    // overwrite each other, so the later one wins.
                    if (_incorrectCount == 0)
                    {
                        _datasetScoring[_data.Data[_currentQuestionNum].SkillName] = new short[] { 10, 10 };
                    }
                    else if (_incorrectCount == 1)
                    {
                        _datasetScoring[_data.Data[_currentQuestionNum].SkillName] = new short[] { 6, 10 };
                    }
                    else
                    {
                        _datasetScoring[_data.Data[_currentQuestionNum].SkillName] = new short[] { 0, 10 };
                    }

                    // Questions use indexes 0 to 3: after index 3 (the fourth question) the review
                    // begins, and earlier indexes go back to SetupNextQuestion, which increments
                    // the index.
                    if (_currentQuestionNum < 3)
                    {
                        StateManager.GoToState(SetupNextQuestion);
                    }
                    else
                    {
                        StateManager.GoToState(Review);
                    }

                    break;

				default:

					StateManager.RepeatInteraction();

					break;
		    }
		}

		#endregion Correct_State

        #region Review_State

		[State(Review)]
        public void Review_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    LoggingManager.Debug("Review STATE");

                    // The question screen's left box and background are disposed, and
                    // _reviewBackground is placed at the origin on ZIndex 1, the same value as
                    // Layer1.
                    _leftMatchBox.Dispose();
                    _background.Dispose();
                    
                    _reviewBackground.ZIndex                = 1;
                    _reviewBackground.Location              = Point.Origin;

                    // The song is not waited on; the delays below set the pacing, and case 7
                    // disposes it.
                    AudioManager.Play(_reviewSong);

                    // InitReview builds one ReviewPair for every entry in _data.Data, but the
                    // steps below use only indexes 0 to 3, so the data needs at least four
                    // entries.
                    InitReview();
                    break;
                case 1:
                    SetupReview();

                    StateManager.WaitFor(Delay(1500));

                    break;
                case 2:
                    // Each later step slides the previous pair out and the next pair in. The waits
                    // grow from 4000 to 4200, 4400 and then 6000 ms before the last pair leaves.
                    _reviewList[0].SlideBoxesIn();

                    StateManager.WaitFor(Delay(4000));

                    break;
               case 3:
                    _reviewList[0].SlideBoxesOut();
                    _reviewList[1].SlideBoxesIn();

                    StateManager.WaitFor(Delay(4200));

                    break;
                case 4:
                    _reviewList[1].SlideBoxesOut();
                    _reviewList[2].SlideBoxesIn();

                    StateManager.WaitFor(Delay(4400));

                    break;
                case 5:
                    _reviewList[2].SlideBoxesOut();
                    _reviewList[3].SlideBoxesIn();

                    StateManager.WaitFor(Delay(6000));

                    break;
                case 6:
                    _reviewList[3].SlideBoxesOut();

                    StateManager.WaitFor(Delay(2000));
                    break;
                case 7:

                    _reviewSong.Dispose();

                    StateManager.GoToState(End);

                    break;
                default:
                    StateManager.RepeatInteraction();

                    break;
            }
        }

		#endregion Review_State

        #region End_State

		[State(End)]
		public void End_State()
		{
            switch (StateManager.Interaction)
            {
                case 0:
                    LoggingManager.Debug("END STATE");

                    // _datasetScoring holds one entry for each skill name scored in Correct_State.
                    SetPercentageScoresData(_datasetScoring);

                    _matchBox.Disable();
                    _leftMatchBox.Disable();
                    _distractor1Box.Disable();
                    _distractor2Box.Disable();

                    // Playing RP_letsgo below makes AudioManager_AudioStarted flash this button
                    // and AudioManager_AudioStopped stop the flashing.
                    NavBar.EnableButton(NavBarButton.LetsGo);
                    NavBar.LegacyShow(false);

                    EnableUserInput(15000);

                    AudioManager.PlayInstruction(_letsGo);

                    break;
                default:
                    StateManager.RepeatInteraction();

                    break;
            }
		}

		#endregion End_State

		#endregion StartingState Methods
		#endregion Protected Members


		#region Instance Variables

		#region Input Layers

        /// <summary>
        /// ZIndex values: Layer1 for the background and choice boxes at setup, Layer2 for icons,
        /// text, the fixed boxes and dropped choices, Layer3 for a held choice and the gray
        /// sprites, Layer4 for the splash screen.
        /// </summary>
        private const int Layer1 = 1;
        private const int Layer2 = 2;
        private const int Layer3 = 3;
        private const int Layer4 = 4;

		#endregion Input Layers

		#region Activity Data

        /// <summary>
        /// Loaded once in the constructor; Data is indexed by _currentQuestionNum during questions
        /// and walked in full by InitReview.
        /// </summary>
        private RimasPracticaDatasetData _data;

        #endregion Activity Data

		#region Graphics and Sounds

        private IGraphic _background;
        private IGraphic _reviewBackground;
        private IGraphic _splashScreen;

        /// <summary>
        /// _leftMatchBox holds the rhyme word across all questions; _missingRightMatchBox is the
        /// hidden drop target that every choice is tested against with IsCollidingWith.
        /// </summary>
        private IGraphic _leftMatchBox;
        private IGraphic _missingRightMatchBox;

        private IGraphic _rhyme;
        private IGraphic _match;
        private IGraphic _distractor1;
        private IGraphic _distractor2;

        private IText _rhymeText;
        private IText _matchText;
        private IText _distractor1Text;
        private IText _distractor2Text;

        /// <summary>
        /// Replaced every question by InitQuestion and disposed by CleanUp in Correct_State.
        /// </summary>
        private IGraphic _matchBox;
        private IGraphic _distractor1Box;
        private IGraphic _distractor2Box;

        private IAudio _rhymeAudio;
        private IAudio _matchAudio;
        private IAudio _distractor1Audio;
        private IAudio _distractor2Audio;
        private IAudio _incorrectAudio;
        private IAudio _correctAudio;

        private IAudio _letsGo;

        private IAudio _instruct1;
        private IAudio _instruct2En;
        private IAudio _instruct2Es;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private IAudio _instruct6;

        private IAudio _space;

        private IAudio _reviewSong;

        /// <summary>
        /// Misses on the current question, read by GoToRightIncorrectState and by the scoring in
        /// Correct_State.
        /// </summary>
        private int _incorrectCount;
        /// <summary>
        /// -1 before the first question, so the first increment yields index 0; until then the
        /// audio handlers' i == _currentQuestionNum test never matches.
        /// </summary>
        private int _currentQuestionNum           = -1;

        /// <summary>
        /// Always built in the order match, distractor1, distractor2, and the index 0, 1 and 2
        /// lookups elsewhere rely on that order.
        /// </summary>
        private List<Box> _choicesList;
        /// <summary>
        /// The same three Box objects, ordered by their X position of 50, 300 and 550.
        /// </summary>
        private List<Box> _choicesListABCOrder;

        /// <summary>
        /// The three choice slots, shuffled in place each question. Their X values must stay 50,
        /// 300 and 550 because SetupQuestion sorts boxes by those exact numbers.
        /// </summary>
        private List<Point> _choicePoints = new List<Point>()
                                                        {
                                                            new Point(50, 350), 
                                                            new Point(300, 350), 
                                                            new Point(550, 350)
                                                        };
        private List<ReviewPair> _reviewList = new List<ReviewPair>();

		#endregion Graphics and Sounds

        #region Scoring

		// A dictionary that maps the dataset skill name to an array of primary & bonus scores.
		private Dictionary<string, short[]> _datasetScoring = new Dictionary<string, short[]>();

		#endregion Scoring

		#endregion Instance Variables

		#region Constructor

        public RimasPractica(ActivityDependencies dependencies)
            : base(dependencies)
        {
            // The dataset chosen by DataSet is fetched before any state runs, so every state can
            // read _data.
            _data = new RimasPracticaDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
        }	

		#endregion Constructor

        #region StartingState Methods

		#region Intro_State

        private void InitBasicAudio()
        {
            _instruct1 = InitializeAudio("RP_instruct_1");
            // Both language versions of instruction 2 are loaded so that SetupQuestion_State can
            // pick one per question.
            _instruct2En = InitializeAudio("RP_instruct_2", AudioType.English);
            _instruct2Es = InitializeAudio("RP_instruct_2", AudioType.Spanish);
            _instruct3 = InitializeAudio("RP_instruct_3", AudioType.Default);
            _instruct4 = InitializeAudio("RP_instruct_4", AudioType.Default);
            _instruct5 = InitializeAudio("RP_instruct_5", AudioType.Default);
            _instruct6 = InitializeAudio("RP_instruct_6", AudioType.Default);
            _space = InitializeAudio("rp_space", AudioType.SoundEffect);
            _incorrectAudio = InitializeAudio("rp_incorrect", AudioType.SoundEffect);
            _correctAudio = InitializeAudio("rp_correct", AudioType.SoundEffect);
            _letsGo = InitializeAudio("RP_letsgo");
            _reviewSong = InitializeAudio("ReviewSong");
            
        }

		#region Initialize Methods

        private void InitBasicActivityGraphics()
        {
            _background = InitializeGraphic("rhyme_bg");
            _reviewBackground = InitializeGraphic("bg_end_activity");
            _splashScreen = InitializeGraphic("splashscreen_practica");

            _leftMatchBox = InitializeGraphic("icon_box");
            // Both fixed boxes use the same icon_box graphic with an icon_box_hi highlight sprite,
            // and so do the choice boxes made in InitQuestion.
            _missingRightMatchBox = InitializeGraphic("icon_box");

            _leftMatchBox.HighlightSprite = InitializeGraphic("icon_box_hi");
            _missingRightMatchBox.HighlightSprite = InitializeGraphic("icon_box_hi");
        }

		#endregion Initialize Methods

		#region Setup Methods

        private void SetupBasicActivityGraphics()
        {
            _background.Location = new Point(0, 0);

            // Highlight sprites are placed apart from their boxes: the left one by (-2, -2), the
            // right one by (+3, 0).
            _leftMatchBox.Location  = new Point(196,52);
            _missingRightMatchBox.Location = new Point(400, 52);

            _leftMatchBox.HighlightSprite.Location = new Point(194, 50);
            _missingRightMatchBox.HighlightSprite.Location = new Point(403, 52);

            // The drop target stays invisible; it still takes part in collision tests,
            // highlighting and the flashing cue.
            _missingRightMatchBox.Visible = false;

            _background.ZIndex = Layer1;
            _leftMatchBox.ZIndex = Layer2;
            _missingRightMatchBox.ZIndex = Layer2;
            _splashScreen.ZIndex = Layer4;
            _leftMatchBox.HighlightSprite.ZIndex = Layer2;
            _missingRightMatchBox.HighlightSprite.ZIndex = Layer2;
            
        }

        #region Question Setup

        /// <summary>
        /// Graphics are named from the English fields, while audio and text use the plain fields.
        /// For example, a Rhyme value of X gives the audio name RP_target_X_esp, the form
        /// AudioManager_AudioStarted and AudioManager_AudioStopped compare against.
        /// </summary>
        private void InitQuestion()
        {
            // Initialize variables.
            RimasPracticaData currentQuestion  = _data.Data[_currentQuestionNum];

            // -- Graphics. --
            _rhyme = InitializeGraphic("icon_" + currentQuestion.RhymeEng);
            _match = InitializeGraphic("icon_" + currentQuestion.MatchEng);
            _distractor1 = InitializeGraphic("icon_" + currentQuestion.Distractor1Eng);
            _distractor2 = InitializeGraphic("icon_" + currentQuestion.Distractor2Eng);

            // New boxes are made for every question. Only the two distractors get a gray sprite,
            // matching ChoseDistractor, which grays only distractors.
            _matchBox = InitializeGraphic("icon_box");
            _distractor1Box = InitializeGraphic("icon_box");
            _distractor2Box = InitializeGraphic("icon_box");

            _matchBox.HighlightSprite = InitializeGraphic("icon_box_hi");
            _distractor1Box.HighlightSprite = InitializeGraphic("icon_box_hi");
            _distractor2Box.HighlightSprite = InitializeGraphic("icon_box_hi");

            _distractor1Box.GraySprite = InitializeGraphic("icon_box_gray");
            _distractor2Box.GraySprite = InitializeGraphic("icon_box_gray");

            // -- Audio. --
            _rhymeAudio = InitializeAudio("RP_target_" 
                        + currentQuestion.Rhyme + "_esp");

            _matchAudio = InitializeAudio("RP_target_" 
                        + currentQuestion.Match + "_esp");

            _distractor1Audio = InitializeAudio("RP_target_" 
                        + currentQuestion.Distractor1 + "_esp");

            _distractor2Audio = InitializeAudio("RP_target_" 
                        + currentQuestion.Distractor2 + "_esp");

            // -- Text. --

            _rhymeText = InitializeText(currentQuestion.Rhyme);
            _matchText = InitializeText(currentQuestion.Match);
            _distractor1Text = InitializeText(currentQuestion.Distractor1);
            _distractor2Text = InitializeText(currentQuestion.Distractor2);

        }

        #endregion Question Setup

        #region Review Setup

        private void InitReview()
        {
            // Each pair gets fresh icons, boxes and text, separate from the question objects that
            // CleanUp has already disposed.
            for (int i = 0; i < _data.Data.Count; i++)
            {
                RimasPracticaData question = _data.Data[i];

                IGraphic rhymeIcon = InitializeGraphic("icon_" + question.RhymeEng);
                IGraphic matchIcon = InitializeGraphic("icon_" + question.MatchEng);  

                IGraphic rhymeBox = InitializeGraphic("icon_box");
                IGraphic matchBox = InitializeGraphic("icon_box");

                IText rhymeText = InitializeText(question.Rhyme);
                IText matchText = InitializeText(question.Match);

                ReviewBox rhymeReviewBox = new ReviewBox(rhymeBox, rhymeIcon, rhymeText);
                ReviewBox matchReviewBox = new ReviewBox(matchBox, matchIcon, matchText);

                ReviewPair reviewPair = new ReviewPair(rhymeReviewBox, matchReviewBox);

                _reviewList.Add(reviewPair);
            }
        }

        private void SetupReview()
        {
            for (int i = 0; i < _reviewList.Count; i++)
            {
                ReviewPair reviewPair = _reviewList[i];
                ReviewBox rhymeReviewBox = reviewPair.RhymeBox;
                ReviewBox matchReviewBox = reviewPair.MatchBox;

                rhymeReviewBox.SetTextDetails();
                matchReviewBox.SetTextDetails();

                rhymeReviewBox.CenterIconRegPoints();
                matchReviewBox.CenterIconRegPoints();

                rhymeReviewBox.PlaceIconOnBox();
                matchReviewBox.PlaceIconOnBox();

                // Every pair starts at the same two spots on y 194, with x 1000 and x 1316, 316
                // apart.
                rhymeReviewBox.Box.Location = new Point(1000, 194);
                matchReviewBox.Box.Location = new Point(1316, 194);

                rhymeReviewBox.PlaceTextOnBox();
                matchReviewBox.PlaceTextOnBox();

                matchReviewBox.Box.ZIndex = Layer1;
                matchReviewBox.Icon.ZIndex = Layer2;
                rhymeReviewBox.Box.ZIndex = Layer1;
                rhymeReviewBox.Icon.ZIndex = Layer2;

                rhymeReviewBox.Text.ZIndex = Layer2;
                matchReviewBox.Text.ZIndex = Layer2;
            }
        }

        #endregion Review Setup

        #region Setup Question

        private void SetUpText(IText text)
        {
            text.TextAlignment = TextAlignment.Center;
            text.FontFamily = FontFamily.FuturaLT;
            text.FontSize = 26;
            // The registration point is set to half the width and height, the same centring the
            // icons get in SetupQuestion.
            text.RegPoint = new Point(text.Width / 2, text.Height / 2);
        }

        #region SetupQuestion
        private void SetupQuestion()
        {
            // Parent rhymeIcon and matchIcon to the appropriate boxes.
            _rhyme.ChangeParentTo(_leftMatchBox, false);
            _match.ChangeParentTo(_matchBox, false);
            _distractor1.ChangeParentTo(_distractor1Box, false);
            _distractor2.ChangeParentTo(_distractor2Box, false);
            _rhymeText.ChangeParentTo(_leftMatchBox, false);
            _matchText.ChangeParentTo(_matchBox, false);
            _distractor1Text.ChangeParentTo(_distractor1Box, false);
            _distractor2Text.ChangeParentTo(_distractor2Box, false);

            SetUpText(_rhymeText);
            SetUpText(_matchText);
            SetUpText(_distractor1Text);
            SetUpText(_distractor2Text);

            _rhyme.RegPoint = new Point(_rhyme.Width / 2, _rhyme.Height / 2);
            _match.RegPoint = new Point(_match.Width / 2, _match.Height / 2);
            _distractor1.RegPoint = new Point(_distractor1.Width / 2, _distractor1.Height / 2);
            _distractor2.RegPoint = new Point(_distractor2.Width / 2, _distractor2.Height / 2);

            // All icons, the rhyme included, are centred with _matchBox's size; this works because
            // every box is the same icon_box graphic. For example, a 200 by 180 box would put each
            // icon at (100, 90) within its parent.
            _rhyme.Location = new Point(_matchBox.Width / 2, _matchBox.Height / 2);
            _match.Location = new Point(_matchBox.Width / 2, _matchBox.Height / 2);
            _distractor1.Location = new Point(_matchBox.Width / 2, _matchBox.Height / 2);
            _distractor2.Location = new Point(_matchBox.Width / 2, _matchBox.Height / 2);

            // Randomize _chocesPoints to randomize order of distractor and match boxes.
            _choicePoints.Shuffle(RandomFactory);
            _matchBox.Location = _choicePoints[0];
            _distractor1Box.Location = _choicePoints[1];
            _distractor2Box.Location = _choicePoints[2];
            

            // Each highlight sprite sits 2 pixels up and left of its box's slot.
            _matchBox.HighlightSprite.Location = _choicePoints[0] + new Point(-2, -2);
            _distractor1Box.HighlightSprite.Location = _choicePoints[1] + new Point(-2, -2);
            _distractor2Box.HighlightSprite.Location = _choicePoints[2] + new Point(-2, -2);
            
            _distractor1Box.GraySprite.Location = _choicePoints[1];
            _distractor2Box.GraySprite.Location = _choicePoints[2];

            // Every text uses the same local position because each one is parented to a box of the
            // same size.
            _rhymeText.Location = new Point(108, 165);
            _matchText.Location = new Point(108, 165);
            _distractor1Text.Location = new Point(108, 165);
            _distractor2Text.Location = new Point(108, 165);

            // Set up ZIndex.
            _matchBox.ZIndex = Layer1;
            _distractor1Box.ZIndex = Layer1;
            _distractor2Box.ZIndex = Layer1;

            _rhyme.ZIndex = Layer2;
            _distractor1.ZIndex = Layer2;
            _distractor2.ZIndex = Layer2;

            _rhymeText.ZIndex = Layer2;
            _matchText.ZIndex = Layer2;
            _distractor1Text.ZIndex = Layer2;
            _distractor2Text.ZIndex = Layer2;

            _distractor1Box.GraySprite.ZIndex = Layer3;
            _distractor2Box.GraySprite.ZIndex = Layer3;

            _matchBox.HighlightSprite.ZIndex = Layer1;
            _distractor1Box.HighlightSprite.ZIndex = Layer1;
            _distractor2Box.HighlightSprite.ZIndex = Layer1;

            // Each Box records its starting point, which is used to snap the box back after a drop
            // that misses the target or a wrong drop.
            _choicesList = new List<Box> 
                                { 
                                    new Box(_matchBox, _matchAudio, _matchBox.Location), 
                                    new Box(_distractor1Box, _distractor1Audio, _distractor1Box.Location), 
                                    new Box(_distractor2Box, _distractor2Audio, _distractor2Box.Location)
                                };

            _choicesListABCOrder = new List<Box>() { null, null, null };

            // For example, slots [550, 50, 300] give _choicesListABCOrder = [distractor1,
            // distractor2, match]. A slot X outside 50, 300 and 550 would leave a null entry,
            // which case 4 of SetupQuestion_State would then read.
            foreach (Box box in _choicesList)
            {
                if (box.BoxOrigPoint.X == 50)
                {
                    _choicesListABCOrder[0] = box;
                }
                if (box.BoxOrigPoint.X == 300)
                {
                    _choicesListABCOrder[1] = box;
                }
                if (box.BoxOrigPoint.X == 550)
                {
                    _choicesListABCOrder[2] = box;
                }
            }
        }

        #endregion SetupQuestion

        #endregion Setup Question
        #endregion Setup Methods

        #region Cue Points

        private void AddIntroCuePoint()
        {
            // Starts the target flashing when _instruct3 reaches its cue point;
            // AudioManager_AudioStopped ends it when RP_instruct_3 stops.
            _instruct3.CuePointReached += delegate
            {
                _missingRightMatchBox.StartFlashing();
            };
        }

        #endregion Cue Points
        #endregion Intro_State

        #region Helper Methods

        private IAudio[] getStillAvailableOptionsAudios()
        {
            // Called after ChoseDistractor has disabled the dropped distractor, so the enabled one
            // is the choice still in play. The two audios come back left to right: a match at 300
            // and a remaining distractor at 50 gives {distractor, match}, while a distractor at
            // 550 gives {match, distractor}.
            Box box = _distractor1Box.IsEnabled ? _choicesList[1] : _choicesList[2];

            IAudio first = _matchAudio;
            IAudio second = box.BoxAudio;

            if (box.BoxOrigPoint.X < _choicesList[0].BoxOrigPoint.X)
            {
                first = box.BoxAudio;
                second = _matchAudio;
            }
            return new IAudio[] { first, second };
        }

        #region Distractor Method

        private void ChoseDistractor()
        {
            _missingRightMatchBox.Unhighlight();

            // Only a distractor overlapping the target is disabled and grayed, and it is kept
            // visible in its grayed state.
            if (_distractor1Box.IsCollidingWith(_missingRightMatchBox))
            {
                    _distractor1Box.Disable();
                    _distractor1Box.Gray();
                    _distractor1Box.Visible = true;
            }
            
            if (_distractor2Box.IsCollidingWith(_missingRightMatchBox))
            {
                _distractor2Box.Disable();
                _distractor2Box.Gray();
                _distractor2Box.Visible = true;
            }

            // Move boxes back to their original position.
            _distractor1Box.Location = _choicesList[1].BoxOrigPoint;
            _distractor2Box.Location = _choicesList[2].BoxOrigPoint;
        }

        #endregion Distractor Method
        #endregion Helper Methods

        #region Dispose Stuff

        private void CleanUp()
        {
            _rhyme.Dispose();
            _match.Dispose();
            _distractor1.Dispose();
            _distractor2.Dispose();
            _matchBox.Dispose();
            _distractor1Box.Dispose();
            _distractor2Box.Dispose();
            _matchAudio.Dispose();
            _rhymeAudio.Dispose();
            _distractor1Audio.Dispose();
            _distractor2Audio.Dispose();
            _rhymeText.Dispose();
            _matchText.Dispose();
            _distractor1Text.Dispose();
            _distractor2Text.Dispose();
        }
            

        #endregion Dispose Stuff

        #endregion StartingState Methods

        #region Game Logic Methods

        #region Second Incorrect

        private void GoToRightIncorrectState()
        {
            // Any other count leaves the current state unchanged.
            if (_incorrectCount == 0)
            {
                StateManager.GoToState(FirstIncorrect);
            }
            else if (_incorrectCount == 1)
            {
                StateManager.GoToState(SecondIncorrect);
            }
        }

        #endregion Second Incorrect

        #region Event Handler Methods

        #region Logic EventHandler Methods

        private void RhymePressBegan()
        {
            // Pressing the left box replays the current question's rhyme word.
            _leftMatchBox.PressBegan += delegate
            {
                AudioManager.Play(_rhymeAudio);
            };
        }

        private void ChoicesPressBegan()
        {
            // choiceObj is the foreach variable, so each handler keeps its own box and audio.
            foreach (Box choiceObj in _choicesList)
            {
                IGraphic choice = choiceObj.BoxGraphic;

                choice.PressBegan += delegate
                {
                    // A held choice is raised to Layer3 above the other boxes; the PressEnded
                    // handlers drop it back to Layer2.
                    choice.ZIndex = Layer3;
                    AudioManager.Play(choiceObj.BoxAudio);
                };

                choice.PressMoved += delegate
                {
                    // The target's highlight follows the drag: it is highlighted while the dragged
                    // box overlaps it and unhighlighted otherwise.
                    choice.Highlight();
                    if (choice.IsCollidingWith(_missingRightMatchBox))
                    {
                        _missingRightMatchBox.Highlight();
                    }
                    else
                    {
                        _missingRightMatchBox.Unhighlight();
                    }
                    
                };
            }
        }

        private void MatchBoxPressEnded()
        {
            _matchBox.PressEnded += delegate
            {
                // If we've moved it back to the sign, put it back.
                _matchBox.ZIndex = Layer2;
                if (_matchBox.IsCollidingWith(_missingRightMatchBox))
                {
                    StateManager.GoToState(Correct);
                }
                else
                {
                    // _choicesList[0] is always the match box, so its BoxOrigPoint is the match
                    // box's own slot.
                    _matchBox.Location = _choicesList[0].BoxOrigPoint;
                    _matchBox.Unhighlight();
                }
            };
        }

        private void DistractorBoxesPressEnded()
        {
            // Starts at 1 to skip the match box, which has its own handler; choice is declared
            // inside the loop body, so each handler captures its own box.
            for (int i = 1; i < _choicesList.Count; i++)
            {
                IGraphic choice = _choicesList[i].BoxGraphic;
                choice.PressEnded += delegate
                {
                    // If we've moved it back to the sign, put it back.
                    choice.Unhighlight();
                    choice.ZIndex = Layer2;
                    if (choice.IsCollidingWith(_missingRightMatchBox))
                    {
                        // Dropping a distractor on the target counts as a miss and routes by
                        // _incorrectCount.
                        GoToRightIncorrectState();
                    }
                    else
                    {
                        // Each distractor snaps back to its own recorded slot, found by comparing
                        // it with the two distractor fields.
                        if (choice.Equals(_distractor1Box))
                        {
                            choice.Location = _choicesList[1].BoxOrigPoint;
                        }
                        if (choice.Equals(_distractor2Box))
                        {
                            choice.Location = _choicesList[2].BoxOrigPoint;
                        }
                    }
                };
            }
        }

        #endregion Logic EventHandler Methods

        #region Audio Handler Method

        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // Be sure to call the base class event only at the beginning of your overrides 
            // on the Audio Manager events.
            base.AudioManager_AudioStarted(sender, e);

            string audioName = e.Audio.AudioName;

            string firstPartName = "RP_target_";
            
            // English label is English words without "_esp" and Spanish label is
            // RP_target_<EngWord>_esp.
            string secondPartName = "_esp";

            // Loops over the first four entries of _data.Data, so at least four are required. Only
            // the entry at _currentQuestionNum can match, so this checks the current question's
            // four words. For example, on question 1, starting RP_target_ plus Data[1].Match plus
            // _esp highlights _matchBox.
            for (int i = 0; i < 4; i++)
            {

                if (audioName.Equals(firstPartName + _data.Data[i].Rhyme + secondPartName) && i == _currentQuestionNum)
                {
                    _leftMatchBox.Highlight();
                }

                if (audioName.Equals(firstPartName + _data.Data[i].Match + secondPartName) && i == _currentQuestionNum)
                {
                    _matchBox.Highlight();
                }

                if (audioName.Equals(firstPartName + _data.Data[i].Distractor1 + secondPartName) && i == _currentQuestionNum)
                {
                    _distractor1Box.Highlight();
                }

                if (audioName.Equals(firstPartName + _data.Data[i].Distractor2 + secondPartName) && i == _currentQuestionNum)
                {
                    _distractor2Box.Highlight();
                }
            }

            // Flashes the Let's Go button that End_State enabled while its prompt plays.
            if (audioName.Equals("RP_letsgo"))
            {
                NavBar.StartFlashing(NavBarButton.LetsGo);
            }
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            // Be sure to call the base class event only at the beginning of your overrides 
            // on the Audio Manager events.
            base.AudioManager_AudioStopped(sender, e);

            string audioName = e.Audio.AudioName;

            string firstPartName = "RP_target_";

            // English label is English words without "_esp" and Spanish label is
            // RP_target_<EngWord>_esp.
            string secondPartName = "_esp";

            // Mirrors AudioManager_AudioStarted: the same four-entry loop removes the highlight
            // when the current question's word audio stops.
            for (int i = 0; i < 4; i++)
            {
                if (audioName.Equals(firstPartName + _data.Data[i].Rhyme + secondPartName) && i == _currentQuestionNum)
                {
                    _leftMatchBox.Unhighlight();
                }
                if (audioName.Equals(firstPartName + _data.Data[i].Match + secondPartName) && i == _currentQuestionNum)
                {
                    _matchBox.Unhighlight();
                }
                if (audioName.Equals(firstPartName + _data.Data[i].Distractor1 + secondPartName) && i == _currentQuestionNum)
                {
                    _distractor1Box.Unhighlight();
                }
                if (audioName.Equals(firstPartName + _data.Data[i].Distractor2 + secondPartName) && i == _currentQuestionNum)
                {
                    _distractor2Box.Unhighlight();
                }
            }

            if (audioName.Equals("RP_letsgo"))
            {
                NavBar.StopFlashing(NavBarButton.LetsGo);
            }

            // Ends the flashing that the cue point from AddIntroCuePoint started during this
            // instruction.
            if (audioName.Equals("RP_instruct_3"))
            {
                _missingRightMatchBox.StopFlashing();
            }
        }

        #endregion Audio Handler Method

        #region Let's Go Button

        /// <summary>
        /// Releases the target slot, the last question's icons and boxes, the instruction audios
        /// and every review pair.
        /// </summary>
        private void DisposeAll()
        {
            _missingRightMatchBox.Dispose();
            _match.Dispose();
            _distractor1.Dispose();
            _distractor2.Dispose();
            _matchBox.Dispose();
            _distractor1Box.Dispose();
            _distractor2Box.Dispose();
            _instruct1.Dispose();
            _instruct2En.Dispose();
            _instruct2Es.Dispose();
            _instruct3.Dispose();
            _instruct4.Dispose();
            _instruct5.Dispose();
            _instruct6.Dispose();

            for (int i = 0; i < _reviewList.Count; i++)
            {
                _reviewList[i].Dispose();
            }
        }

        public override void OnLetsGoButton()
        {
            // Everything is disposed before the base handler runs.
            DisposeAll();
            base.OnLetsGoButton();
        }

        #endregion Let's Go Button
        
        #endregion Event Handler Methods
        #endregion Game Logic Methods
	}
}
