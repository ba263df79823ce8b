/*
 * Runs a story-map lesson as a state machine. Router picks a starting state from DataSet, and each
 * method tagged with [State] steps through numbered interactions by switching on
 * StateManager.Interaction, then moves on with StateManager.GoToState. Audio and video that later
 * steps depend on are handed to StateManager.WaitFor. The fields carry the learner's progress from
 * one state to the next: _selectedIndex, _explained and _exploreMoreExplained. The ISMQ path shown
 * here runs: intro videos, explaining pieces, exploring, a recap video, a narrated story with
 * highlighted words, and then answering questions, where a wrong piece loops back to the answer
 * prompt. ISMQ_INTRO loads and configures the media before any later ISMQ state uses it.
 */
namespace Imagine.Activities.MapItOut {
	using QuaviTix;
	using Data;
	using Interface.Attributes;
	using Interface.Components;
	using Interface.Enum;
	using Interface.Event;
	using Interface.Sprites;
	using Sprites;

	using System.Collections.Generic;

	[ActivityVisibility(ReleaseLevel.Teacher, ReleaseVisibility.FullAccess)]
	[ProductFeature(Product.Pro)]
	public partial class MapItOut : Activity
	{

		#region State Integers

		/// <summary>
		/// The values are keys for the [State] attributes, so they only need to be distinct. They
		/// are grouped by hundreds per section, but the source order does not follow the numbers:
		/// LETS_GO3 (5500) is listed before the ISMQ4 block (4400 to 5400).
		/// </summary>
		protected const int
			ROUTER = 1,
			ISMQ_INTRO = 100,
			ISMQ_CHOOSE_PIECE_TO_EXPLAIN = 200,
			ISMQ_EXPLAIN_PIECE = 210,
			ISMQ_EXPLORE_MORE = 220,
			ISMQ_EXPLANATION_RECAP = 230,
			ISMQ_READ_STORY = 300,
			ISMQ_CHOOSE_PIECE_TO_ANSWER = 400,
			ISMQ_WAIT_FOR_ANSWER_PIECE = 500,
			ISMQ_INCORRECT_PIECE = 600,
			ISMQ_FORCE_CORRECT_PIECE = 700,
			ISMQ_CORRECT_PIECE = 800,
			ISMQ_ANOTHER_TYPE_OF_QUESTION = 900,
			ISMQ_WAIT_FOR_ANSWER_ANOTHER = 930,
			ISMQ_INCORRECT_ANOTHER = 1000,
			ISMQ_CORRECT_ANOTHER = 1100,
			TTC_INTRO = 1200,
			TTC_FIRST_INCORRECT = 1300,
			TTC_SECOND_INCORRECT = 1400,
			TTC_CORRECT = 1500,
			LETS_GO = 1600,

			ISMQ2_INTRO = 1700,
			ISMQ2_CHOOSE_PIECE_TO_EXPLAIN = 1800, //Yell.
			ISMQ2_EXPLAIN_PIECE = 1810,//Yell.
			ISMQ2_EXPLORE_MORE = 1820,
			ISMQ2_EXPLANATION_RECAP = 1830,
			ISMQ2_READ_STORY = 1900,
			ISMQ2_CHOOSE_PIECE_TO_ANSWER = 2000, //Yell.
			ISMQ2_WAIT_FOR_ANSWER_PIECE = 2100,
			ISMQ2_INCORRECT_PIECE = 2200, //Yell.
			ISMQ2_FORCE_CORRECT_PIECE = 2300, //Yell.
			ISMQ2_CORRECT_PIECE = 2400,
			ISMQ2_ANOTHER_TYPE_OF_QUESTION = 2500,//Yell.
			ISMQ2_WAIT_FOR_ANSWER_ANOTHER = 2530,
			ISMQ2_INCORRECT_ANOTHER = 2600,//Yell.
			ISMQ2_CORRECT_ANOTHER = 2700,
			LETS_GO2 = 2800,

			TTC2_INTRO = 2900,
			TTC2_FIRST_INCORRECT = 3000,
			TTC2_SECOND_INCORRECT = 3100,
			TTC2_CORRECT = 3200,

			ISMQ3_INTRO = 3300,
			ISMQ3_CHOOSE_PIECE_TO_EXPLAIN = 3400,
			ISMQ3_EXPLAIN_PIECE = 3410,
			ISMQ3_EXPLORE_MORE = 3420,
			ISMQ3_EXPLANATION_RECAP = 3430,
			ISMQ3_READ_STORY = 3500,
			ISMQ3_CHOOSE_PIECE_TO_ANSWER = 3600, //yell
			ISMQ3_WAIT_FOR_ANSWER_PIECE = 3700,
			ISMQ3_INCORRECT_PIECE = 3800, //yell
			ISMQ3_FORCE_CORRECT_PIECE = 3900,
			ISMQ3_CORRECT_PIECE = 4000,
			ISMQ3_ANOTHER_TYPE_OF_QUESTION = 4100,
			ISMQ3_WAIT_FOR_ANSWER_ANOTHER = 4130,
			ISMQ3_INCORRECT_ANOTHER = 4200, //yell
			ISMQ3_CORRECT_ANOTHER = 4300,

			LETS_GO3 = 5500,

			ISMQ4_INTRO = 4400,
			ISMQ4_CHOOSE_PIECE_TO_EXPLAIN = 4500, //Yell.
			ISMQ4_EXPLAIN_PIECE = 4510,//Yell.
			ISMQ4_EXPLORE_MORE = 4520,
			ISMQ4_EXPLANATION_RECAP = 4530,
			ISMQ4_READ_STORY = 4600,
			ISMQ4_CHOOSE_PIECE_TO_ANSWER = 4700, //Yell.
			ISMQ4_WAIT_FOR_ANSWER_PIECE = 4800,
			ISMQ4_INCORRECT_PIECE = 4900, //Yell.
			ISMQ4_FORCE_CORRECT_PIECE = 5000, //Yell.
			ISMQ4_CORRECT_PIECE = 5100,
			ISMQ4_ANOTHER_TYPE_OF_QUESTION = 5200,//Yell.
			ISMQ4_WAIT_FOR_ANSWER_ANOTHER = 5230,
			ISMQ4_INCORRECT_ANOTHER = 5300,//Yell.
			ISMQ4_CORRECT_ANOTHER = 5400,
			LETS_GO4 = 5600;
		#endregion



		/// <summary>
		/// Router writes DataSet here for data sets 3 through 8. For data sets 1 and 2 Router
		/// leaves it untouched, so it keeps its default of 0 unless something else sets it.
		/// </summary>
		protected int _setState;

		/// <summary>
		/// The values 4, 6 and 8 equal the DataSet values that Router sends to TTC_INTRO after
		/// setting _setState.
		/// </summary>
		protected const int
			DB_JS = 4,
			DB_CBR = 6,
			DB_PBC = 8;

		#region Z-Indices
		/// <summary>
		/// Z_VIDEO (999) is above every other layer, so a video placed at Point.Origin is drawn in
		/// front of the whole scene. Two pairs of values are shared or ordered closely: Z_MINI_PAGE
		/// and Z_SMALL_PIECES are both 20, and Z_DIM_SCREEN (40) is lower than Z_BACKGROUND_2 (45).
		/// </summary>
		private const int
			Z_BACKGROUND_0 = 0,
			Z_SMALL_PIECES = 20,
			Z_SMALL_ILLUSTRATIONS = 22,

			Z_BACKGROUND_2 = 45,
			Z_DIM_SCREEN = 40,
			Z_LARGE_PIECES = 50,
			Z_LARGE_ILLUSTRATIONS = 52,

			Z_MENU_TITLES = 60,
			Z_MENU_ILLUSTRATIONS = 62,

			Z_MINI_PAGE = 20,

			Z_VIDEO = 999;
		#endregion

		#region Animation Speed
		private const int
			MINI_SLIDE_TIME = 400,
			MINI_SLIDE_DISTANCE = 225;
		#endregion

		#region Colors

		readonly QuaviTix.Color BLUE = new QuaviTix.Color(62, 62, 175);

		#endregion

		#region Constants

		private Point _miniPagesLoc = new Point(75, 25);

		/// <summary>
		/// Holds five entries, the same count as _explained and _answered. Each of the location
		/// arrays below also has five entries.
		/// </summary>
		private readonly Point[] _smallPieceLocations = new[] {
			new Point(421, 82),
			new Point(129, 82),
			new Point(198, 216),
			new Point(90, 318),
			new Point(198, 456)
		};

		private readonly Point[] _largePieceLocations = new[] {
			new Point(46, 110),
			new Point(46, 110),
			new Point(64,197),
			new Point(46,207),
			new Point(49,192)
		};

		private readonly Point[] _smallIllustrationLocations = new[] {
			new Point(479, 110),
			new Point(135, 117),
			new Point(307, 244),
			new Point(122, 350),
			new Point(306, 484)
		};

		private readonly Point[] _largeIllustrationLocations = new[] {
			new Point(211, 184),
			new Point(64, 207),
			new Point(241,240),
			new Point(77,236),
			new Point(234,238)
		};

		/// <summary>
		/// These arrays differ from _smallIllustrationLocations and _largeIllustrationLocations
		/// only in their first entry.
		/// </summary>
		private readonly Point[]
			_smallIllustrationLocations2 = new[] {
			new Point(436, 117),
			new Point(135, 117),
			new Point(307, 244),
			new Point(122, 350),
			new Point(306, 484)
		},

			_largeIllustrationLocations2 = new[] {
			new Point(53, 190),
			new Point(64, 207),
			new Point(241,240),
			new Point(77,236),
			new Point(234,238)
		};

		private readonly double[] _testIllustrationScaleFactors = new double[] { 0.5, 0.66, 0.72, 0.7, 0.7 };

		private readonly Point[] _testIllustrationLocations = new[] {
			new Point(400, 138),
			new Point(400, 241),
			new Point(400, 62),
			new Point(400,423),
			new Point(400, 350)
		};

		/// <summary>
		/// All four arrays hold the same five points, each at x = 400 with y in 100, 180, 260, 340
		/// and 420. They differ only in the order of those points.
		/// </summary>
		private readonly Point[]

			_testTextLocations = new[] {
			new Point(400, 180),
			new Point(400, 260),
			new Point(400, 100),
			new Point(400, 420),
			new Point(400, 340)
		},

			_testTextLocations3 = new[] {
			new Point(400, 100),
			new Point(400, 340),
			new Point(400, 420),
			new Point(400, 260),
			new Point(400, 180)
		},

			_testTextLocations5 = new[] {
			new Point(400, 420),
			new Point(400, 260),
			new Point(400, 340),
			new Point(400, 100),
			new Point(400, 180)
		},

			_testTextLocations7 = new[] {
			new Point(400, 340),
			new Point(400, 180),
			new Point(400, 260),
			new Point(400, 420),
			new Point(400, 100)
		};

		private readonly Point[] _displayTextLocations = new[] {
			new Point(440, 125),
			new Point(140, 125),
			new Point(220, 250),
			new Point(100, 360),
			new Point(210, 484)
		};
		#endregion


		#region Instance variables

		#region State Tracking

		/// <summary>
		/// Tracks if a piece has been properly answered for the ISMQ part of the activity
		/// </summary>
		private readonly bool[] _answered = new bool[5];

		/// <summary>
		/// Tracks if a piece has been properly explained for the ISMQ part of the activity
		/// </summary>
		private readonly bool[] _explained = new bool[5];

		/// <summary>
		/// Has the 'then go back to the explore the story map screen" been played for the explore the story map screen?
		/// </summary>
		private bool _exploreMoreExplained;

		private bool _anotherCorrect;

		/// <summary>
		/// The ISMQ states read keys 1 and 12 through 18. The Dictionary indexer throws
		/// KeyNotFoundException for an absent key, so these entries must be present before those
		/// states run.
		/// </summary>
		private readonly Dictionary<int, IAudio> _ismqAudios = new Dictionary<int, IAudio>();
		#endregion

		#region Buttons
		/// <summary>
		/// ISMQ_INTRO assigns this button's GraySprite in its second interaction.
		/// </summary>
		private IButtonSprite _decisionButton;
		#endregion

		#region Graphics
		private IGraphic
			_background,

			_storyMapArrows,
			_storyMapButton;
		private IGraphic _dimScreen;
		private IGraphic _storyBackground;

		private IGraphic	_notMiceIcon,
			 _firstPlaceIcon,
			 _oldDogIcon,
			 _storyMapIcon;

		private IGraphic _testingBackground;

		private IGraphic _closeButton;
		#endregion

		#region Templates
		private IGraphic	_questionBubble,
			 _answerBubble1,
			 _answerBubble2,
			 _answerBubble3;

		private IGraphic[]	_largePieces,
			_smallPieces,
			_smallIllustrations,
			_largeIllustrations,
			_testIllustrations,
			_testTitles;
		#endregion

		#region MiniPages
		private IGraphic	_questionBox,

			 _arrowLeft,
			 _arrowRight,

			 _backgroundMask,

			 _page0,
			 _page1,
			 _page2,
			 _page3,
			 _page4,
			 _page5,
			 _page6,

			 _cover,
			 _author,
			 _titleTtc,
			 _illustratorArt,
			 _answerSubmissionTTC;

		private IText	_title,
			 _paragraph1,
			 _paragraph2,
			 _paragraph3,
			 _paragraph4,
			 _paragraph5,

			_cuePointParagraph;

		/// <summary>
		/// ExplainPiece and WaitForAnswerPiece use _selectedIndex to index five-element arrays, so
		/// it must be between 0 and 4 when those states run. Any other value throws
		/// IndexOutOfRangeException.
		/// </summary>
		private int _currentPageOnLeft, _selectedIndex, _incorrectCount;

		private int _answerSubmission;

		private int _cueIndex;

		private string[] _wordsInLine;

		private Page _enlargedMiniPage;
		#endregion

		#region Questions
		private IText	_questionText,
			 _answerText1,
			 _answerText2,
			 _answerText3;
		private IGraphic _correctAnswer;
		private WaitEvent _miniSliding;
		#endregion
		#endregion

		#region Texts
		private IText[] _testText;
		private IText[] _displayText;
		#endregion

		/// <summary>
		/// These protected getters hand subclasses the same array or sprite instance held in the
		/// field, not a copy.
		/// </summary>
		protected IGraphic[] test_largePieces { get { return _largePieces; } }
		protected IGraphic[] test_smallPieces { get { return _smallPieces; } }

		protected IGraphic[] test_testIllustrations { get { return _testIllustrations; } }

		protected IText[] test_testText { get { return _testText; } }

		protected IGraphic test_storyMapIcon { get { return _storyMapIcon; } }
		protected IButtonSprite test_decisionButton { get { return _decisionButton; } }
		protected int test_selectedIndex { get { return _selectedIndex; } }

		protected IGraphic test_answerBubble1 {
			get { return _answerBubble1; }
		}

		protected IGraphic test_answerBubble2 {
			get { return _answerBubble2; }
		}

		protected IGraphic test_answerBubble3 {
			get { return _answerBubble3; }
		}

		#region TTC vars
		private MapItOutBook _ttc;
		private Page[] _miniPages;
		#endregion

		#region AUDIO

		private IAudio	_ismqMiceTitle,
			 _ismqMiceLine1,
			 _ismqMiceLine2,
			 _ismqMiceLine3,
			 _ismqMiceLine4,

			 _ismqFirstPlaceTitle,
			 _ismqFirstPlaceLine1,
			 _ismqFirstPlaceLine2,
			 _ismqFirstPlaceLine3,
			 _ismqFirstPlaceLine4,
			 _ismqFirstPlaceLine5,
			 _ismqFirstPlaceLine6,
			 _ismqFirstPlaceLine7,
			 _ismqFirstPlaceLine8,
			 _ismqFirstPlaceLine9,
			 _ismqFirstPlaceLine10,
			 _ismqFirstPlaceLine11,
			 _ismqFirstPlaceLine12,
			 _ismqFirstPlaceLine13,

			 _ismqOldDogTitle,
			 _ismqOldDogLine1,
			 _ismqOldDogLine2,
			 _ismqOldDogLine3,
			 _ismqOldDogLine4,
			 _ismqOldDogLine5,
			 _ismqOldDogLine6,
			 _ismqOldDogLine7,
			 _ismqOldDogLine8,
			 _ismqOldDogLine9,
			 _ismqOldDogLine10,
			 _ismqOldDogLine11,
			 _ismqOldDogLine12,

			 _incorrectSound,
			 _correctSound,

			 //TTC VO's
			 _ttcPage1,
			 _ttcPage2,
			 _ttcPage3,
			 _ttcPage4,
			 _ttcPage5,
			 _ttcPage6,

			 _trickingTheCrocodiles,
			 _retoldByClydieWakeField,
			 _illustrator;

		/// <summary>
		/// ExplainPiece indexes _pieceNames and _pieceExplanations, and WaitForAnswerPiece indexes
		/// _answerPiecePrompts, all by _selectedIndex.
		/// </summary>
		private IAudio[]	_answerPiecePrompts,
			 _answerReinforcers,
			 _pieceNames,
			 _pieceExplanations,
			 _pieceHints,
			 _illustrationCaptions;
		#endregion AUDIO

		// This is used for the captions
		Dictionary<string, int> _occurrenceTracker;

		#region activity monitoring
		/// <summary>
		/// The activity holds one video at a time. Each state disposes the current video before
		/// InitializeVideo replaces it or before the state is left.
		/// </summary>
		private IVideo _video;
		#endregion

		public MapItOut(ActivityDependencies dependencies) : base(dependencies) {
		}

		/// <summary>
		/// Odd data sets go to an ISMQ intro variant: 1 to ISMQ_INTRO, 3 to ISMQ2, 5 to ISMQ3 and 7
		/// to ISMQ4. Every even set goes to TTC_INTRO, so within Router the even sets differ only
		/// in the _setState they leave behind (0, 4, 6 or 8). Any other DataSet calls
		/// RepeatInteraction instead of leaving the state.
		/// </summary>
		[State(ROUTER)]
		public void Router() {
			switch (DataSet) {
				case 1:
					StateManager.GoToState(ISMQ_INTRO);
					break;

				case 2:
					StateManager.GoToState(TTC_INTRO);
					break;

				case 3:
					_setState = 3;
					StateManager.GoToState(ISMQ2_INTRO);
					break;

				case 4:
					_setState = 4;
					StateManager.GoToState(TTC_INTRO);
					break;

				case 5:
					_setState = 5;
					StateManager.GoToState(ISMQ3_INTRO);
					break;

				case 6:
					_setState = 6;
					StateManager.GoToState(TTC_INTRO);
					break;

				case 7:
					_setState = 7;
					StateManager.GoToState(ISMQ4_INTRO);
					break;

				case 8:
					_setState = 8;
					StateManager.GoToState(TTC_INTRO);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		#region ISMQ

		#region Introduction
		/// <summary>
		/// Interaction 0 loads the ISMQ media and creates the intro video. Interaction 1 configures
		/// the media and plays the video centred. Interaction 2 swaps to the second video and shows
		/// the background, interaction 3 plays it full screen, and interaction 4 places the pieces
		/// before the first choice.
		/// </summary>
		[State(ISMQ_INTRO)]
		public void State1() {
			switch(StateManager.Interaction) {
				case 0:
					DisableUserInput(true);
					LoadMediaISMQ();
					_video = InitializeVideo("ISMQ_intro");
					_video.Visible = true;
					break;
				case 1:
					_decisionButton.GraySprite = InitializeGraphic("DecisionButtonGray", _decisionButton, false);
					ConfigureMediaISMQ();
					_video.Resize(768, 422, true);
					// Puts the registration point at the video's centre, for example (384, 211)
					// when Width and Height read 768 and 422. Setting Location to (400, 300) then
					// places that centre there.
					_video.RegPoint =new Point(_video.Width / 2, _video.Height / 2);
					_video.Location = new Point(400, 300);
					StateManager.WaitFor(_video.Play());
					break;
				case 2:
					// The intro video is disposed here before the field is overwritten. Otherwise
					// the reference to it would be lost while it is still undisposed.
					_video.Dispose();
					_video = InitializeVideo("Alex1");
					Show (_background);
					break;
				case 3:
					_video.Location = Point.Origin;          //go full screen
					_video.ZIndex = Z_VIDEO;                    //in front of the background
					StateManager.WaitFor(_video.Play());
					break;
				case 4:
					// PlacePieces runs before the switch to ISMQ_CHOOSE_PIECE_TO_EXPLAIN, so the
					// pieces are already laid out when input is enabled there.
					PlacePieces();
					_video.Dispose();
					StateManager.GoToState(ISMQ_CHOOSE_PIECE_TO_EXPLAIN);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#endregion

		#region Pieces are presented (Icons, Instructions)

		/// <summary>
		/// On the first visit no piece has been explained, so key 1 is only registered as the last
		/// instruction and nothing is waited on. On later visits key 14 is played and waited for
		/// before input returns in interaction 1.
		/// </summary>
		[State(ISMQ_CHOOSE_PIECE_TO_EXPLAIN)]
		public void ClickAPiece() {
			switch(StateManager.Interaction) {
				case 0:
					if (AnyPiecesExplained()) {
						StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[14]));
					}

					else
						AudioManager.SetLastInstruction(_ismqAudios[1]);  //play click a piece, then this sets that as the last instruction
					break;

				case 1:
					EnableUserInput(15000, false);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		#endregion

		/// <summary>
		/// The piece is marked as explained before its name plays. The name and explanation are
		/// then narrated over a dimmed screen, and the small illustration is left visible
		/// afterwards. Interaction 2 goes to ISMQ_EXPLORE_MORE once AllPiecesExplained returns
		/// true. Example: with pieces 0, 2, 3 and 4 already explained, choosing piece 1 sets
		/// _explained[1] and then the state moves to ISMQ_EXPLORE_MORE.
		/// </summary>
		[State(ISMQ_EXPLAIN_PIECE)]
		public void ExplainPiece() {
			// This selectedPiece gets set on OnSelect
			switch(StateManager.Interaction) {
				case 0:
					DisableUserInput(true);
					AudioManager.InterruptAudio();
					// Flashing is stopped on every small piece, not just the chosen one, because
					// any of them may be flashing when input is cut.
					foreach(IGraphic smallPiece in _smallPieces) {
						HighlightableHelperMethods.StopFlashing(smallPiece);
					}
					// This must be set here so that the AllPiecesExplained check in interaction 2
					// counts the current piece.
					_explained[_selectedIndex] = true;
					Show(_dimScreen);
					Show(_largePieces[_selectedIndex]);

					StateManager.WaitFor(AudioManager.PlayInstruction(_pieceNames[_selectedIndex]));
					break;

				case 1:
					Show(_largeIllustrations[_selectedIndex]);
					StateManager.WaitFor(AudioManager.PlayInstruction(_pieceExplanations[_selectedIndex]));
					break;

				case 2:
					Hide(_dimScreen);
					Hide(_largePieces[_selectedIndex]);
					Hide(_largeIllustrations[_selectedIndex]);
					Show(_smallIllustrations[_selectedIndex]);
					if(AllPiecesExplained())
						StateManager.GoToState(ISMQ_EXPLORE_MORE);
					else
						StateManager.GoToState(ISMQ_CHOOSE_PIECE_TO_EXPLAIN);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// The flag makes key 12 play only on the first visit. Later visits do not wait on any
		/// audio in interaction 0. The small pieces are re-enabled so the learner can reopen any
		/// explanation.
		/// </summary>
		[State(ISMQ_EXPLORE_MORE)]
		public void ExploreMore() {
			switch(StateManager.Interaction) {
				case 0:
					NavBar.EnableButton(NavBarButton.NextPage, false);
					NavBar.LegacyShow(false, false);
					if(!_exploreMoreExplained) {
						StateManager.WaitFor(AudioManager.Play(_ismqAudios[12]));
						_exploreMoreExplained = true;
					}
					foreach(var smallPiece in _smallPieces) {
						smallPiece.Enable();
					}

					break;

				case 1:
					EnableUserInput(15000, false);
					AudioManager.SetLastInstruction(_ismqAudios[13]);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#region The Story is reviewed
		/// <summary>
		/// HideExplainScreen runs just before the recap video plays. Interaction 2 disposes that
		/// video and moves on to the story.
		/// </summary>
		[State(ISMQ_EXPLANATION_RECAP)]
		public void ExplanationRecap() {
			switch(StateManager.Interaction) {
				case 0:
					DisableUserInput(true);
					_video = InitializeVideo("Alex2");
					break;
				case 1:
					_video.Location = Point.Origin;
					HideExplainScreen();
					StateManager.WaitFor(_video.Play());
					break;
				case 2:
					_video.Dispose();
					StateManager.GoToState(ISMQ_READ_STORY);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		#endregion

		#region Problem Solving Section
		// Read the first story
		[State(ISMQ_READ_STORY)]
		public void ReadStory() {
			// Each paragraph is passed to PrepareToHighlight just before its narration plays, so
			// the captions follow the voice one paragraph at a time.
			switch(StateManager.Interaction) {
				case 0:
					ShowNotMiceStory();
					StateManager.WaitFor(AudioManager.Play(_ismqAudios[15]));
					break;

				case 1:
					// Keeps track of word captions so we know which is being spoken
					PrepareToHighlight(_title);

					_cuePointParagraph = _title;
					// A new tracker is made on every pass through this interaction, so word counts
					// from an earlier reading do not carry over into this one.
					_occurrenceTracker = new Dictionary<string, int>();
					StateManager.WaitFor(AudioManager.Play(_ismqMiceTitle));
					break;

				case 2:
					PrepareToHighlight(_paragraph1);

					StateManager.WaitFor(AudioManager.Play(_ismqMiceLine1));
					break;

				case 3:
					PrepareToHighlight(_paragraph2);
					StateManager.WaitFor(AudioManager.Play(_ismqMiceLine2));
					break;

				case 4:
					PrepareToHighlight(_paragraph3);

					StateManager.WaitFor(AudioManager.Play(_ismqMiceLine3));
					break;

				case 5:
					PrepareToHighlight(_paragraph4);

					StateManager.WaitFor(AudioManager.Play(_ismqMiceLine4));
					break;

				case 6:
					// Clears whatever highlighting _cuePointParagraph still holds after the last
					// paragraph.
					_cuePointParagraph.UnHighlightAllText();
					StateManager.WaitFor(AudioManager.Play(_ismqAudios[16]));
					break;

				case 7:
					_storyMapIcon.Location = new Point(5, 57);
					// The first media set is disposed before the second is loaded, so both sets
					// are never held at once.
					DisposeMediaISMQ0();
					LoadMediaISMQ1();
					break;

				case 8:
					EnableUserInput(15000, false);
					StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[17]));
					break;

				default:
					StateManager.RepeatInteraction();
					break;

			}
		}
		#endregion

		#region Setup for Questions

		/// <summary>
		/// Unlike in ExplainPiece, the instruction here is not passed to WaitFor. The story map
		/// icon is stopped from flashing and hidden before input is cut.
		/// </summary>
		[State(ISMQ_CHOOSE_PIECE_TO_ANSWER)]
		public void ChoosePieceToAnswer() {
			switch(StateManager.Interaction) {
				case 0:
					HighlightableHelperMethods.StopFlashing(_storyMapIcon);
					_storyMapIcon.Visible = false;
					DisableUserInput(true);
					AudioManager.PlayInstruction(_ismqAudios[18]);
					break;

				case 1:
					EnableUserInput(15000, false);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// IncorrectPiece routes back here, so the prompt for the same _selectedIndex is played
		/// again after every wrong answer.
		/// </summary>
		[State(ISMQ_WAIT_FOR_ANSWER_PIECE)]
		public void WaitForAnswerPiece() {
			switch(StateManager.Interaction) {
				case 0:
					DisableUserInput(true);
					AudioManager.PlayInstruction(_answerPiecePrompts[_selectedIndex]);
					break;

				case 1:
					EnableUserInput(15000, false);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#endregion

		#region Incorrect Piece
		/// <summary>
		/// Only the incorrect sound is played here. _selectedIndex is not changed and
		/// _incorrectCount is not touched before returning to ISMQ_WAIT_FOR_ANSWER_PIECE.
		/// </summary>
		[State(ISMQ_INCORRECT_PIECE)]
		public void IncorrectPiece() {
			switch(StateManager.Interaction) {
				case 0:

					StateManager.WaitFor(AudioManager.Play(_incorrectSound));
					break;

				case 1:
					StateManager.GoToState(ISMQ_WAIT_FOR_ANSWER_PIECE);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		#endregion
		#endregion
	}
}
