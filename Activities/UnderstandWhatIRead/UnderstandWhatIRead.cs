/*
 * Runs a reading-comprehension activity in which a child answers multiple-choice questions about a
 * book that sits beside the question on a tablet. The constructor picks the question set and
 * scoring from a segment setting, builds the lasting media and the book, and StateManager then
 * drives a state machine: splash, a per-question intro with optional read-aloud of question and
 * answers, then waiting for a submission. SubmitButtonPressed scores each try and routes it to
 * correct feedback or to one of two levels of incorrect feedback, which send the child into the
 * book pages listed for that question. Question view and book view share the screen: the
 * background and book slide between two positions, and the page buttons sit in a scrolling window
 * kept in step with the book's current page. After the last question the activity either hands off
 * to the book with the next segment or ends in a Lets Go step, and CleanUpActivity unhooks
 * handlers and disposes media before leaving.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Imagine.Activities;
using Imagine.Activities.Activities.UnderstandWhatIRead;
using Imagine.Activities.Book;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Debug = System.Diagnostics.Debug;
using FontFamily = QuaviTix.FontFamily;

namespace Imagine.Activities.UnderstandWhatIRead
{
	[ActivityVisibility(ReleaseLevel.A, ReleaseVisibility.Web)]
	[ProductFeature(Product.ES)]
	public class UnderstandWhatIRead : Activity
	{
		#region Constants

		/// <summary>
		/// State ids used both by the [State] attributes on the methods below and by every
		/// GoToState call, so a value changed here must stay unique.
		/// </summary>
		protected const int SplashScreenState = 1;
		protected const int QuestionState = 2;
		protected const int QuestionAnswerAudioState = 3;
		protected const int AnswerState = 4;
		protected const int CorrectState = 5;
		protected const int FirstIncorrectState = 6;
		protected const int FirstIncorrectReturnState = 7;
		protected const int SecondIncorrectIntroState = 8;
		protected const int SecondIncorrectPagesState = 9;
		protected const int SecondIncorrectReturnState = 10;
		protected const int LetsGoState = 11;

		/// <summary>
		/// Sizes in the activity's coordinate space; ACTIVITY_WIDTH and ACTIVITY_HEIGHT also size
		/// the splash cover, place the progress dots and centre the glossary.
		/// </summary>
		private const int ACTIVITY_WIDTH = 800;
		private const int ACTIVITY_HEIGHT = 600;
		private const int NAVBAR_HEIGHT = 66;
		private const int PROGRESS_DOT_GAP = 5;
		private const int STUB_QUESTION_MARGIN = 10;
		private const int QUESTION_MARGIN = 30;
		private const int ANSWER_MARGIN = 15;
		/// <summary>
		/// Together with PAGE_BUTTON_X_INCREMENT this decides how many page buttons fit across the
		/// tablet: (630 - |TABLET_POS.X|) / 51 = 12 with integer division.
		/// </summary>
		private const int TABLET_SCREEN_WIDTH = 630;
		private const int TABLET_SCREEN_HEIGHT = 485;
		private const int TABLET_TOP_MARGIN = 20;
		/// <summary>
		/// Size of the ribbon that holds the short question in book view; the stub text width is
		/// this width minus STUB_QUESTION_MARGIN and a further 40.
		/// </summary>
		private const int STUB_CONTAIER_WIDTH = 625;
		private const int STUB_CONTAIER_HEIGHT = 64;
		private const int PAGE_BUTTON_WIDTH = 47;
		private const int PAGE_BUTTON_HEIGHT = 50;
		private const int PAGE_BUTTON_MARGIN = 4;
		/// <summary>
		/// Horizontal step between page buttons, equal to PAGE_BUTTON_WIDTH 47 plus
		/// PAGE_BUTTON_MARGIN 4; each scroll moves the button container by exactly this step.
		/// </summary>
		private const int PAGE_BUTTON_X_INCREMENT = 51;
		/// <summary>
		/// Passed to Delay between highlighting the glossary word and opening its entry; SLIDE_TIME
		/// is shared by the background move, the book move and the stub text fade so they finish
		/// together.
		/// </summary>
		private const int GLOSSARY_CLICK_DELAY = 1000;
		private const int SLIDE_TIME = 450;

		private const uint QUESTION_FONT_SIZE = 20;
		private const uint ANSWER_FONT_SIZE = 20;
		private const uint STUB_QUESTION_FONT_SIZE = 25;
		/// <summary>
		/// Used instead of STUB_QUESTION_FONT_SIZE when the stub question wraps at the larger size.
		/// </summary>
		private const uint STUB_QUESTION_SMALL_FONT_SIZE = 20;
		private const uint PAGE_NUMBER_FONT_SIZE = 22;
		private const uint COVER_BUTTON_FONT_SIZE = 11;

		/// <summary>
		/// Applied once to the book in LayoutActivity.
		/// </summary>
		private const double BOOK_SCALE = .625;

		/// <summary>
		/// Activity-specific setting that chooses the book segment; ContinueBook writes the next
		/// segment's flag back under the same key.
		/// </summary>
		private const string SEGMENT_KEY = "Segment";
		private const string DEFAULT_SEGMENT = "full";

		/// <summary>
		/// Question Type that takes the glossary path in second incorrect feedback instead of
		/// reading pages aloud; it is compared against Type as stored, while FirstIncorrectState
		/// lower-cases Type only to name the feedback icon.
		/// </summary>
		private const string VOCAB_TYPE = "vocabulary";

		private const FontFamily FONT_FAMILY = FontFamily.Decodable;

		#endregion Constants

		#region Felids

		private readonly IProgressDotsFactory _progressDotsFactory;

		private IProgressDots _progressDots;

		private readonly IBookFactory _bookFactory;

		private IBook _book;
		private readonly BookSegment _bookSegment;
		private readonly string _storyType;
		private readonly int _bookPageLimit;
		private readonly int _bookNumber;
		private IGlossaryComponent _glossary;
		private int _numBookPages;
		/// <summary>
		/// The Test_ properties expose private state to derived classes; Test_book is null when the
		/// book does not implement IBookForTest.
		/// </summary>
		protected IBookForTest Test_book
		{
			get { return _book as IBookForTest; }
		}
		protected IGlossaryComponentForTest Test_glossary
		{
			get { return Test_book.GlossaryComponent; }
		}
		protected IGlossaryComponent Test_glossaryComponent
		{
			get { return _glossary; }
		}

		/// <summary>
		/// Zero-based index into _rawQuestionData; it only advances in CorrectState, so a wrong
		/// answer keeps the same question.
		/// </summary>
		private int _curQuestionIndex;
		/// <summary>
		/// Submissions on the current question: reset to 0 in SetupQuestion and incremented in
		/// SubmitButtonPressed before scoring, so 1 is the first try, 2 the second and 3 the forced
		/// pick after second incorrect feedback.
		/// </summary>
		private int _curQuestionAttempts;
		protected UnderstandWhatIReadQuestion Test_curQuestion
		{
			get { return _curQuestion; }
		}

		protected IButtonSprite Test_submitQuestionButton
		{
			get { return _submitQuestionButton; }
		}

		protected List<IButtonSprite> Test_bookPageButtons
		{
			get { return _bookPageButtons; }
		}
		protected IButtonSprite Test_leftBookPageArrow
		{
			get { return _leftBookPageArrow; }
		}
		protected IButtonSprite Test_rightBookPageArrow
		{
			get { return _rightBookPageArrow; }
		}
		protected int Test_numBookPages
		{
			get { return _numBookPages; }
		}
		protected int Test_curQuestionIndex
		{
			get { return _curQuestionIndex; }
		}
		protected int Test_pageButtonsLimit
		{
			get { return _pageButtonsLimit; }
		}
		protected int Test_bookPageLimit
		{
			get { return _bookPageLimit; }
		}
		protected int Test_bookNumber
		{
			get { return _bookNumber; }
		}
		protected List<UWIRQuestionData> Test_rawQuestionData
		{
			get { return _rawQuestionData; }
		}

		protected BookState Test_curBookState
		{
			get { return _curBookState; }
		}

		protected IButtonSprite Test_tablet
		{
			get { return _tablet; }
		}
		protected IButtonSprite Test_questionPageBackground
		{
			get { return _questionPageBackground; }
		}
		protected IRectangleSprite Test_questionRibbon
		{
			get { return _stubQuestionContainer; }
		}
		protected IGraphic Test_background
		{
			get { return _background; }
		}

		/// <summary>
		/// The background sits at X 0 in book view and X -431 in question view; the book's two
		/// positions differ by the same 431 so book and background slide together.
		/// </summary>
		private readonly Point BOOK_STATE_BG_POS = Point.Origin;
		private readonly Point Q_STATE_BG_POS = new Point(-431, 0);
		private readonly Point TABLET_POS = Point.Origin;
		private readonly Point Q_PAGE_POS = new Point(708, 4);
		private readonly Point Q_STUB_POS = new Point(0, 20);

		private readonly Color _orangeHighlightColor = new Color(236, 104, 0);
		private readonly Color _stubTextColor = new Color(240, 238, 217);
		private readonly Color _pageNumberGrayColor = Colors.LightGray;

		/// <summary>
		/// One button per book page plus the cover at index 0, so a button's list index is its page
		/// number; _bookPageNumbers holds the label for the button at the same index.
		/// </summary>
		private readonly List<IButtonSprite> _bookPageButtons;
		private readonly List<IText> _bookPageNumbers;

		/// <summary>
		/// Returned by _book.CreateBook in the constructor and awaited in the first splash
		/// interaction before the book is positioned.
		/// </summary>
		private WaitEvent _createBookWaitEvent;

		/// <summary>
		/// Which view is showing; it starts as Question, the enum's first member. GoToQuestionView
		/// and GoToBookView read it to ignore repeat requests and set it before returning.
		/// </summary>
		private BookState _curBookState;
		/// <summary>
		/// _bookQPos is the book's location in question view, captured after layout; _bookBookPos
		/// keeps the same Y with X moved by the background's slide distance.
		/// </summary>
		private Point _bookQPos;
		private Point _bookBookPos;
		/// <summary>
		/// Page number currently shown and highlighted, where 0 is the cover.
		/// </summary>
		private int _curPage;
		/// <summary>
		/// Index into the current question's IncorrectPages while they are read aloud; -1 means
		/// none has been read yet.
		/// </summary>
		private int _curSecondIncorrectPageIndex;

		/// <summary>
		/// Highest page index shown without scrolling: 12 from the constructor, lowered to 9 when
		/// arrows are needed, and buttons 0 through this value start visible.
		/// </summary>
		private int _pageButtonsLimit;
		/// <summary>
		/// Ascending, contiguous page numbers whose buttons are currently shown; ScrollPageButtons
		/// adds one at one end and drops one at the other, so the count never changes after layout.
		/// </summary>
		private readonly List<int> _curVisiblePageNumbers;
		/// <summary>
		/// Pages the child may select right now; UpdatePageArrows enables an arrow only when one of
		/// these lies beyond that side of the window.
		/// </summary>
		private List<int> _curEnabledPageNumbers;
		private readonly bool _useGlossary;

		private readonly bool _shouldUseProgressDots;
		/// <summary>
		/// True when the book has at least _pageButtonsLimit pages; only then are the arrow sprites
		/// created, so every arrow use checks this flag first.
		/// </summary>
		private bool _canScrollPages;

		private IAnimation _alexAnimation;

		private IRectangleSprite _coverRectangle;

		private IRectangleSprite _pageButtonPanel;
		private IRectangleSprite _pageButtonContainer;
		private IRectangleSprite _stubQuestionContainer;

		private IGraphic _background;

		private IGraphic _navBar;

		private IGraphic _feedbackIcon;

		private IGraphic _nextFeedbackIllustration;
		private IGraphic _curFeedbackIllustration;

		private IButtonSprite _tablet;
		private IButtonSprite _questionPageBackground;
		private IButtonSprite _submitQuestionButton;

		private IButtonSprite _leftBookPageArrow;
		private IButtonSprite _rightBookPageArrow;

		private IAudio _splashScreenAudio;
		private IAudio _newQuestionAudio;
		private AudioSequence _questionIntroAudio;
		private IAudio _questionViewTimeoutAudio;
		private IAudio _bookViewTimeoutAudio;
		private IAudio _glossaryTimeOutAudio;
		private IAudio _checkAnswerAudio;
		private IAudio _readPageAudio;
		private IAudio _firstIncorrectAudio1;
		private AudioSequence _correctFeedbackAudioSequence;
		private AudioSequence _firstIncorrectBookTimeout;
		private IAudio _tryAgainAudio;
		private IAudio _letsRereadAudio;
		private IAudio _secondIncorrectSummaryFeedback;
		private AudioSequence _incorrectFeedback2AudioSequence;
		private AudioSequence _incorrectFeedback3AudioSequence;
		private IAudio _clickHereAudio;
		private IAudio _letsGoAudio;
		private IAudio _bookSlideOnSfx;
		private IAudio _bookSlideOffSfx;
		private IAudio _incorrectSfx;

		private IText _stubQuestionText;

		/// <summary>
		/// -1 means the question text is read next; 0 and up are visual answer positions, not
		/// indices into QuestionAnswers.
		/// </summary>
		private int _qaAudioIndex = -1;
		/// <summary>
		/// Set by InterruptQaAudio so that re-entering QuestionAnswerAudioState skips straight to
		/// AnswerState; cleared for each new question.
		/// </summary>
		private bool _shouldInterruptQaAudio;

		/// <summary>
		/// False only for the pre segment; then nothing is scored and any submitted answer is
		/// treated as correct.
		/// </summary>
		private readonly bool _shouldScore = true;
		/// <summary>
		/// Makes the check-answer prompt play only once between submissions; cleared after each
		/// submit and in SetupQuestion.
		/// </summary>
		private bool _hasMadeFirstSelection;
		/// <summary>
		/// Responses and counts keyed by the question's skill, handed to SetPercentageScoresData
		/// when the activity saves.
		/// </summary>
		private readonly Dictionary<string, ActivityPercentageData> _percentageData;

		private readonly List<UWIRQuestionData> _rawQuestionData;
		private UWIRQuestionData _curQuestionData;

		/// <summary>
		/// Kept until QuestionState interaction 3 so the old question stays on screen while the new
		/// one is built and its intro plays.
		/// </summary>
		private UnderstandWhatIReadQuestion _prevQuestion;
		private UnderstandWhatIReadQuestion _curQuestion;

		#endregion Felids

		#region Init

		/// <summary>
		/// Reads the segment, questions and book data, builds the lasting media and starts creating
		/// the book. The segment value is lower-cased before matching, so "PRE" and "pre" both
		/// select the pre segment; any other value, including the default "full", selects the full
		/// question set and turns on progress dots.
		/// </summary>
		public UnderstandWhatIRead(ActivityDependencies dependencies, IBookFactory bookFactory, IProgressDotsFactory progressDotsFactory) : base(dependencies)
		{

			_progressDotsFactory = progressDotsFactory;

			_bookFactory = bookFactory;

			var provider = new UnderstandWhatIReadDataProvider(DynamicDataProvider);
			var dataset = provider.GetDatasetData(DataSet);

			var segmentKey = GetActivitySpecific(SEGMENT_KEY, DEFAULT_SEGMENT);
			segmentKey = segmentKey.ToLower();
			switch (segmentKey)
			{
				case "pre":
					_bookSegment = BookSegment.Pre;
					_shouldScore = false;
					_rawQuestionData = dataset.PreQuestions;
					break;
				case "mid":
					_bookSegment = BookSegment.Mid;
					_rawQuestionData = dataset.MidQuestions;
					break;
				case "end":
					_bookSegment = BookSegment.End;
					_rawQuestionData = dataset.EndQuestions;
					break;
				default:
					_bookSegment = BookSegment.Full;
					_shouldUseProgressDots = true;
					_rawQuestionData = dataset.Questions;
					break;
			}

			// The chosen question list must hold at least one entry because First() throws on an
			// empty sequence; only the first question's PageLimit is used for the whole activity.
			_bookPageLimit = _rawQuestionData.First().PageLimit;
			_useGlossary = dataset.UseGlossary;
			_bookNumber = dataset.BookNum;
			_storyType = dataset.StoryType;

			// With TABLET_POS at the origin this is 630 / 51 = 12; SetupInitialMedia lowers it
			// when arrows are needed.
			_pageButtonsLimit = (int)(TABLET_SCREEN_WIDTH - Math.Abs(TABLET_POS.X)) / PAGE_BUTTON_X_INCREMENT;

			_bookPageButtons = new List<IButtonSprite>();
			_bookPageNumbers = new List<IText>();
			_curVisiblePageNumbers = new List<int>();
			_curEnabledPageNumbers = new List<int>();

			_percentageData = new Dictionary<string, ActivityPercentageData>();

			// Must run before CreateBook because it is where _book is assigned.
			SetupInitialMedia();

			_createBookWaitEvent = _book.CreateBook();

			RewardManager.SetPurpleBoosterBitChance(.6f);

		}

		#endregion Init

		#region Click Handles

		/// <summary>
		/// Acts only while questions and answers are being read aloud: it stops all audio, sets the
		/// flag and re-enters the state, whose interaction 0 then clears highlights and moves to
		/// AnswerState. Speaker presses, answer presses and tablet presses all call it.
		/// </summary>
		private void InterruptQaAudio()
		{
			if (StateManager.State == QuestionAnswerAudioState)
			{
				AudioManager.InterruptAllAudio();
				_shouldInterruptQaAudio = true;
				StateManager.GoToState(QuestionAnswerAudioState);
			}
		}

		/// <summary>
		/// Called only when progress dots are used, that is in the full segment. For a correct
		/// answer the attempt count picks the dot status and booster colour: attempt 1 gives
		/// Correct and purple, 2 gives CorrectWithRed and amber, 3 gives Incorrect and red.
		/// </summary>
		private void UpdateRewards(bool isCorrect)
		{
			if (isCorrect)
			{
				switch (_curQuestionAttempts)
				{
					case 2:
						_progressDots.SetStatus(ProgressDotStatus.CorrectWithRed, _curQuestionIndex);
						RewardManager.AddBoosterBit(BoosterBitColor.Amber);
						break;
					case 3:
						RewardManager.AddBoosterBit(BoosterBitColor.Red);
						_progressDots.SetStatus(ProgressDotStatus.Incorrect, _curQuestionIndex);
						break;
					default:
						_progressDots.SetStatus(ProgressDotStatus.Correct, _curQuestionIndex);
						RewardManager.AddBoosterBit(BoosterBitColor.Purple);
						break;
				}
			}
			else
			{
				_progressDots.SetStatus(ProgressDotStatus.Correct, _curQuestionIndex);
			}
		}

		#endregion

		#region State Definitions

		/// <summary>
		/// Interaction 0 covers the screen and waits for the book; 1 removes the cover and, in the
		/// full segment only, loops the intro animation and waits for its audio; 2 downloads
		/// progress dots when used; 3 lays out the activity, places the book relative to the
		/// tablet, records its two slide positions and starts the first question.
		/// </summary>
		[State(SplashScreenState)]
		public void StateSplashScreen()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Set background cover rectangle size and color
					_coverRectangle = InitializeRectangleSprite();
					_coverRectangle.Resize(ACTIVITY_WIDTH, ACTIVITY_HEIGHT);
					_coverRectangle.Location = Point.Origin;
					_coverRectangle.SetColor(Colors.Black);

					// Load and initialize alex splash rectangle
					if (_bookSegment == BookSegment.Full)
					{
						_alexAnimation = InitializeAnimation("introAnimation");
						_splashScreenAudio = InitializeAudio("UWIR_8", AudioType.Audio_EM, AudioRequirement.None);
					}

					StateManager.WaitFor(_createBookWaitEvent);
					break;
				// The book is moved far off screen here so it is not seen over the splash before
				// LayoutActivity scales and places it.
				case 1:
					// Move book off screen so we don't see it on the background
					_book.Location = new Point(-1000, -1000);

					// Remove cover rectangle
					_coverRectangle.Dispose();

					if (_alexAnimation != null)
					{
						_alexAnimation.Loop = true;
						_alexAnimation.Location = Point.Origin;
						_alexAnimation.Play(true);
						StateManager.WaitFor(AudioManager.Play(_splashScreenAudio));
					}

					break;
				case 2:
					// Initialize progress dots
					if (_shouldUseProgressDots)
					{
						_progressDots = _progressDotsFactory.Create(_rawQuestionData.Count, PROGRESS_DOT_GAP);
						StateManager.WaitFor(_progressDots.Download());
					}
					break;
				case 3:
					// Display dots once created
					if (_shouldUseProgressDots)
					{
						_progressDots.Initialize();
						// Centres the dots within the left half of the screen: for a 200-wide row,
						// X = (400 - 200) / 2 = 100.
						_progressDots.Location = new Point((ACTIVITY_WIDTH / 2 - _progressDots.Width) / 2, 557);
					}

					LayoutActivity();

					// Move book into place
					var tabletScreenLoc = _tablet.ScreenLocation;
					_book.Location = new Point(65 + tabletScreenLoc.X, 75 + tabletScreenLoc.Y);
					// _bookBookPos.X = 0 - (-431) + _bookQPos.X, so the book moves right by the
					// same 431 the background moves between its two positions.
					_bookQPos = _book.Location;
					_bookBookPos = new Point(BOOK_STATE_BG_POS.X - Q_STATE_BG_POS.X + _bookQPos.X, _bookQPos.Y);

					// Remove splash screen alien rectangle
					if (_alexAnimation != null)
					{
						_alexAnimation.Dispose();
					}

					StateManager.GoToState(QuestionState);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Interaction 0 builds the question for _curQuestionIndex and its intro audio; 1 downloads
		/// its media; 2 lays it out hidden and off screen while the intro plays; 3 removes the
		/// previous question, shows the new one and resets page buttons; 4 enables input and goes
		/// to read-aloud or straight to waiting.
		/// </summary>
		[State(QuestionState)]
		public void StateQuestion()
		{
			switch (StateManager.Interaction)
			{
				case 0:

					// Load question
					SetupQuestion();
					_questionIntroAudio = GetQuestionIntroAudio();

					break;
				case 1:
					StateManager.WaitFor(_curQuestion.Download());
					break;
				case 2:

					// Laid out invisibly and off screen so the previous question stays in view
					// until the intro audio ends.
					_curQuestion.Visible = false;
					_curQuestion.Layout();
					_curQuestion.Location = new Point(-1000, -1000);

					StateManager.WaitFor(AudioManager.Play(_questionIntroAudio));
					break;
				case 3:

					// Dispose of previous question sprites
					if (_prevQuestion != null)
					{
						// Handlers are removed before disposing so the old question's events no
						// longer reach this activity; on the first question there is no previous
						// one.
						_prevQuestion.Visible = false;
						_prevQuestion.AnswerSelected -= QuestionOnAnswerPressed;
						_prevQuestion.SpeakerPressed -= InterruptQaAudio;

						foreach (UnderstandWhatIReadAnswer answer in _prevQuestion.QuestionAnswers)
						{
							answer.SpeakerPressed -= InterruptQaAudio;
						}

						_prevQuestion.Dispose();
					}

					// Present question
					_curQuestion.Location = new Point(QUESTION_MARGIN, QUESTION_MARGIN);

					// Re-enables pages up to the page limit, undoing any restriction left by
					// feedback, then blocks pressing because page buttons only work in book view.
					ResetBookPageButtons();
					DisablePageButtonPress();
					if (_canScrollPages)
					{
						UpdatePageArrows();
					}

					_curQuestion.Visible = true;

					AudioManager.SetLastInstruction(_questionViewTimeoutAudio);

					break;
				case 4:
					EnableUserInput(15000);
					// Questions flagged PlaysQaAudio first read the question and each answer
					// aloud; the rest go straight to waiting for input.
					StateManager.GoToState(_curQuestion.PlaysQaAudio ? QuestionAnswerAudioState : AnswerState);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Re-entered once per item: index -1 reads and highlights the question, then each visual
		/// answer position in turn. With three answers, indices -1, 0, 1 and 2 are read, and the
		/// increment to 3 reaches the answer count and moves to AnswerState.
		/// </summary>
		[State(QuestionAnswerAudioState)]
		public void StateQuestionAnswerAudio()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Without the flag this interaction does nothing; with it, every answer except
					// the selected one loses its highlight so a selection made during read-aloud
					// stays marked.
					if (_shouldInterruptQaAudio)
					{
						// unHighlight question and view all answers
						_curQuestion.QuestionText.Unhighlight();

						for (int i = 0; i < _curQuestion.QuestionAnswers.Count; i++)
						{
							UnderstandWhatIReadAnswer answerSprite = _curQuestion.QuestionAnswers[i];

							if (i != _curQuestion.SelectedAnswer)
							{
								answerSprite.Unhighlight();
							}
						}

						StateManager.GoToState(AnswerState);
					}

					break;
				case 1:
					if (_qaAudioIndex == -1)
					{
						StateManager.WaitFor(AudioManager.Play(_curQuestion.QuestionAudio));
						_curQuestion.QuestionText.Highlight();
					}
					else
					{
						// Answers may be shuffled, so the visual position is mapped to the
						// answer's index in QuestionAnswers before its audio is played.
						var answerIndex = _curQuestion.GetAnswerAtVisualIndex(_qaAudioIndex);
						UnderstandWhatIReadAnswer qAnswer = _curQuestion.QuestionAnswers[answerIndex];

						StateManager.WaitFor(AudioManager.Play(qAnswer.AnswerAudio));

						// set current answer as highlighted
						qAnswer.Highlight();
					}

					break;
				case 2:
					if (_qaAudioIndex == -1)
					{
						_curQuestion.QuestionText.Unhighlight();
					}
					else
					{
						// unhighlight answer sprite
						var answerIndex = _curQuestion.GetAnswerAtVisualIndex(_qaAudioIndex);
						_curQuestion.QuestionAnswers[answerIndex].Unhighlight();
					}

					_qaAudioIndex++;
					StateManager.GoToState(_qaAudioIndex >= _curQuestionData.Answers.Count ? AnswerState : QuestionAnswerAudioState);

					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Idle state while waiting for presses; the answer, submit, tablet and page handlers move
		/// on from here.
		/// </summary>
		[State(AnswerState)]
		public void StateAnswer()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					break;// user input
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Interaction 0 disables input, builds the feedback sequence, grays wrong answers except
		/// in pre, and slides back to question view if the book is showing; 1 plays the sequence; 2
		/// advances to the next question or finishes the segment.
		/// </summary>
		[State(CorrectState)]
		public void StateCorrect()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					
					List<IAudio> correctFeedbackAudio = new List<IAudio>();

					// append feedback in order of appearance in list
					if(_bookSegment != BookSegment.Pre)
					{
						correctFeedbackAudio.Add(InitializeAudio("correct" + RandomFactory.Next(1, 3), AudioType.Audio_MA, AudioRequirement.None));

						if(_curQuestionAttempts < 3)
						{
							correctFeedbackAudio.Add(InitializeAudio("reward" + RandomFactory.Next(1, 9), AudioType.Audio_EM, AudioRequirement.None));
						}
					}
					else
					{
						// In the pre segment every submission arrives here, so the clip follows
						// the selected answer: selecting answer index 1 loads "summary.PRE.2".
						correctFeedbackAudio.Add(InitializeAudio("summary.PRE." + (_curQuestion.SelectedAnswer + 1), AudioType.Audio_EM, AudioRequirement.None));
					}

					// The summary clip is named by GetQuestionSuffix, for example "summary.3" for
					// the third question of the full book or "summary.MID" in the mid segment; it
					// is left out on the third attempt because SecondIncorrectReturnState already
					// played it under the same condition.
					if (_curQuestionData.Summary != FeedbackType.None && _curQuestionAttempts < 3)
					{
						correctFeedbackAudio.Add(InitializeAudio("summary." + GetQuestionSuffix(), AudioType.Audio_EM, AudioRequirement.None));
					}

					_correctFeedbackAudioSequence = InitializeAudioSequence(correctFeedbackAudio.ToArray());

					if(_bookSegment != BookSegment.Pre)
					{
						// disable incorrect answers if we're keeping track
						_curQuestion.VisualDisableIncorrectAnswers(_curQuestionAttempts < 3);
					}

					// Transition back to question if in book view
					if (_curBookState != BookState.Question)
					{
						StateManager.WaitFor(new[] { GoToQuestionView() });
					}

					break;
				case 1:
					StateManager.WaitFor(AudioManager.Play(_correctFeedbackAudioSequence));
					break;
				case 2:
					// Questions advance only here; after the last one, pre and mid hand off to the
					// book through ContinueBook, while full and end finish in LetsGoState.
					_curQuestionIndex++;

					if (_curQuestionIndex < _rawQuestionData.Count)
					{
						StateManager.GoToState(QuestionState);
					}
					else
					{
						if (_bookSegment == BookSegment.Pre || _bookSegment == BookSegment.Mid)
						{
							ContinueBook();
						}
						else
						{
							StateManager.GoToState(LetsGoState);
						}
					}

					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Handles the first wrong answer: it loads feedback clips, returns to question view,
		/// limits the page buttons to the question's feedback pages, plays the incorrect sound and
		/// first feedback, then slides to book view marked BookOnFirstFeedback and prompts reading.
		/// Pressing the question page or stub from there leads to FirstIncorrectReturnState.
		/// </summary>
		[State(FirstIncorrectState)]
		public void StateFirstIncorrect()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);

					InitializeIncorrectSfx();

					if (_bookSegment == BookSegment.Full)
					{
						var gname = _curQuestionData.Type.ToLower().Trim();
						_feedbackIcon = InitializeGraphic(gname, _questionPageBackground);
					}

					if (_curQuestionData.Fb1 != FeedbackType.None)
					{
						string fb1Name;
						if (_curQuestionData.Fb1 == FeedbackType.Graphic)
						{
							// Graphic feedback picks a clip by question type, otherwise a clip by
							// question suffix such as "incorrectFb1.2" for the second question of
							// the full book; Summary feedback is loaded as Audio_EM and other
							// kinds as Audio.
							fb1Name = "UWIR_5_" + _curQuestionData.Type;
						}
						else
						{
							fb1Name = "incorrectFb1." + GetQuestionSuffix();
						}

						_firstIncorrectAudio1 = InitializeAudio(fb1Name, _curQuestionData.Fb1 == FeedbackType.Summary ? AudioType.Audio_EM : AudioType.Audio,
							AudioRequirement.None);
					}

					if (_curQuestionData.Fb2 != FeedbackType.None)
					{
						_incorrectFeedback2AudioSequence = GetFeedbackSequence("incorrectFb2.", _curQuestionData.Fb2);
					}

					if (_curBookState != BookState.Question)
					{
						StateManager.WaitFor(new[] { GoToQuestionView() });
					}

					break;
				case 1:

					if (_feedbackIcon != null && !_feedbackIcon.IsDisposed)
					{
						// Centres the icon horizontally at the bottom of the question page,
						// PAGE_BUTTON_MARGIN above its lower edge.
						_feedbackIcon.Location = new Point((_questionPageBackground.Width - _feedbackIcon.Width) / 2, _questionPageBackground.Height - _feedbackIcon.Height - PAGE_BUTTON_MARGIN);
					}

					var fbPages = _curQuestionData.IncorrectPages;

					// Only the feedback pages stay selectable; LimitBookPageButtons also moves off
					// the current page if it is excluded, and the next line makes the first listed
					// feedback page current.
					LimitBookPageButtons(fbPages.Select(page => page.PageNumber).ToArray());
					SelectBookPage(_curQuestionData.IncorrectPages.First().PageNumber);

					ScrollToFeedbackPages();

					var hOnFb = _curQuestionData.HighlightOnFb;
					if (hOnFb != null)
					{
						foreach (var text in hOnFb)
						{
							_curQuestion.QuestionText.HighlightText(text);
						}
					}

					StateManager.WaitFor(AudioManager.Play(_incorrectSfx));
					break;
				case 2:

					var feedbackPages = _curQuestionData.IncorrectPages.Select(x => x.PageNumber).Distinct();
					// Duplicate page numbers count once: feedback entries on pages 4 and 4 load
					// UWIR_26, entries on pages 4 and 5 load UWIR_27.
					var readPageAudioName = feedbackPages.Count() > 1 ? "UWIR_27" : "UWIR_26";

					// The clip from the previous question still holds its handlers; removing them
					// first leaves each clip with exactly one pair, which flash and then stop
					// flashing the visible enabled page buttons.
					if (_readPageAudio != null)
					{
						_readPageAudio.Started -= ReadPageAudioOnStarted;
						_readPageAudio.Stopped -= ReadPageAudioOnStopped;
					}

					_readPageAudio = InitializeAudio(readPageAudioName, AudioType.Audio_EM, AudioRequirement.None);
					_readPageAudio.Started += ReadPageAudioOnStarted;
					_readPageAudio.Stopped += ReadPageAudioOnStopped;
					
					// This sequence becomes the last instruction while in first-feedback book
					// view, here and in GoToBookView and the glossary close handler whenever the
					// attempt count is 1.
					IAudio[] firstIncorrectBookTimeoutAudio = { _readPageAudio, _bookViewTimeoutAudio };

					_firstIncorrectBookTimeout = InitializeAudioSequence(firstIncorrectBookTimeoutAudio);

					if (_curQuestionData.Fb1 != FeedbackType.None)
					{
						StateManager.WaitFor(AudioManager.Play(_firstIncorrectAudio1));
					}

					break;
				case 3:
					StateManager.WaitFor(new[] { GoToBookView(true) });
					break;
				case 4:
					StateManager.WaitFor(AudioManager.Play(_readPageAudio));
					AudioManager.SetLastInstruction(_firstIncorrectBookTimeout);
					break;
				case 5:
					// While second feedback plays, the glossary, stub text and question page are
					// disabled so the child cannot leave book view or open the glossary;
					// interaction 6 enables them again.
					EnableUserInput(15000);

					// disable glossary
					if (_glossary != null)
					{
						_glossary.DisableGlossary();
					}

					_stubQuestionText.Disable();
					_questionPageBackground.Disable();

					if (_curQuestionData.Fb2 != FeedbackType.None)
					{
						StateManager.WaitFor(AudioManager.Play(_incorrectFeedback2AudioSequence));
					}

					break;
				case 6:
					if (_glossary != null)
					{
						_glossary.EnableGlossary();
					}
					_stubQuestionText.Enable();
					_questionPageBackground.Enable();
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Reached by pressing the question page or stub from first-feedback book view: slides back
		/// to the question, stops page flashing, plays third feedback if the data has any, removes
		/// the icon and text highlights, re-enables input and then plays the try-again clip without
		/// waiting for it.
		/// </summary>
		[State(FirstIncorrectReturnState)]
		public void StateFirstIncorrectReturn()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_tryAgainAudio = InitializeAudio("UWIR_25", AudioType.Audio_EM, AudioRequirement.None);
					StateManager.WaitFor(new[] { GoToQuestionView() });
					break;
				case 1:
					StopBookPageHighlight();
					if (_curQuestionData.Fb3 != FeedbackType.None)
					{
						_incorrectFeedback3AudioSequence = GetFeedbackSequence("incorrectFb3.", _curQuestionData.Fb3);
					}
					break;
				case 2:
					if (_curQuestionData.Fb3 != FeedbackType.None)
					{
						StateManager.WaitFor(AudioManager.Play(_incorrectFeedback3AudioSequence));
					}

					break;
				case 3:
					if (_feedbackIcon != null)
					{
						_feedbackIcon.Dispose();
					}

					_curQuestion.QuestionText.UnHighlightAllText();

					EnableUserInput(15000);
					break;
				case 4:
					AudioManager.Play(_tryAgainAudio);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Stops flashing on every visible, enabled page button, hides any of them outside the
		/// visible window, and re-highlights the current page when its button is in the window.
		/// </summary>
		private void StopBookPageHighlight()
		{
			var flashers = _bookPageButtons
				.Where(pb => pb.IsEnabled && pb.Visible);

			foreach (var pageButton in flashers)
			{
				pageButton.StopFlashing();

				if (!_curVisiblePageNumbers.Contains(_bookPageButtons.IndexOf(pageButton)))
				{
					pageButton.Visible = false;
				}
			}

			if (_curVisiblePageNumbers.Contains(_curPage))
			{
				_bookPageButtons[_curPage].Highlight();
			}
		}

		/// <summary>
		/// Handles the second wrong answer: returns to question view, scrolls to and selects the
		/// first feedback page, plays the incorrect sound and, for non-vocabulary questions, the
		/// reread clip, then slides to book view. Vocabulary questions highlight the glossary word,
		/// wait, then open its entry, and GlossaryOnReadingStopped moves on to
		/// SecondIncorrectReturnState; other types read their pages in SecondIncorrectPagesState.
		/// </summary>
		[State(SecondIncorrectIntroState)]
		public void StateSecondIncorrectIntro()
		{
			switch (StateManager.Interaction)
			{
				case 0:

					InitializeIncorrectSfx();

					// Loaded on the first second-incorrect and reused for later questions.
					_letsRereadAudio = _letsRereadAudio ?? InitializeAudio("UWIR_30", AudioType.Audio_EM, AudioRequirement.None);

					ScrollToFeedbackPages();
					SelectBookPage(_curQuestionData.IncorrectPages.First().PageNumber);

					if (_curBookState != BookState.Question)
					{
						StateManager.WaitFor(new[] { GoToQuestionView() });
					}
					break;
				case 1:

					StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, 0.5f, false));

					break;
				case 2:
					if(_curQuestionData.Type != VOCAB_TYPE)
					{
						StateManager.WaitFor(AudioManager.Play(_letsRereadAudio));
					}
					break;
				case 3:
					StateManager.WaitFor(new[] { GoToBookView() });
					break;
				case 4:
					if (_curQuestionData.Type == VOCAB_TYPE)
					{
						_book.HighlightPhrase(_curPage, _curQuestionData.GlossaryWordBox, _curQuestionData.GlossaryWord);
						StateManager.WaitFor(Delay(GLOSSARY_CLICK_DELAY));
					}
					else
					{
						StateManager.GoToState(SecondIncorrectPagesState);
					}

					break;
				case 5:
					if (_curQuestionData.Type == VOCAB_TYPE)
					{
						var e = _book.GetGlossaryEntryDataByWord(_curQuestionData.GlossaryWord);
						_book.ClearHighlights(_curPage, _curQuestionData.GlossaryWordBox);

						_glossary.SetAndDisplayGlossaryInfo(e);
					}
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Re-entered once per feedback entry. At index -1 nothing is read and only the next
		/// graphic is preloaded; interaction 1 swaps graphics, advances the index, and either
		/// re-enters directly when the entry is on the current page or turns the page, after which
		/// BookOnPageTurned re-enters. For entries on pages 3, 3 and 4, the first two re-enter
		/// directly because page 3 is already current, and the third turns to page 4.
		/// </summary>
		[State(SecondIncorrectPagesState)]
		public void StateSecondIncorrectPages()
		{
			switch (StateManager.Interaction)
			{
				case 0:

					if (_curSecondIncorrectPageIndex != -1)
					{
						// Waits for the book to read this entry's line aloud; the entry's graphic,
						// preloaded on the previous pass, is shown over the book sprite at 500 by
						// 375.
						var page = _curQuestionData.IncorrectPages.ElementAt(_curSecondIncorrectPageIndex);
						StateManager.WaitFor(_book.ReadLineOnCurrentPage(page.Box, page.Line, AudioHighlightOption.ItemStarted));

						if (_curFeedbackIllustration != null && !_curFeedbackIllustration.IsDisposed)
						{
							_curFeedbackIllustration.Resize(500, 375);
							_curFeedbackIllustration.Location = Point.Origin;
							_curFeedbackIllustration.ZIndex = _curFeedbackIllustration.ParentSprite.ZIndex + 100;
							_curFeedbackIllustration.Visible = true;
						}
					}

					UWIRFeedbackPage nextPage = null;
					if (_curSecondIncorrectPageIndex + 1 < _curQuestionData.IncorrectPages.Count)
					{
						nextPage = _curQuestionData.IncorrectPages.ElementAt(_curSecondIncorrectPageIndex + 1);
					}

					if (nextPage != null && nextPage.HasFeedbackGraphic)
					{
						// The name joins suffix and page number, for example "graphicFeedback.2.7"
						// for the second question of the full book on page 7; it stays hidden
						// until its entry is read.
						_nextFeedbackIllustration = InitializeGraphic("graphicFeedback." + GetQuestionSuffix() + "." + nextPage.PageNumber, _book.BookSprite);
						_nextFeedbackIllustration.Visible = false;
					}

					break;
				case 1:

					if (_curFeedbackIllustration != null)
					{
						_curFeedbackIllustration.Dispose();
					}
					_curFeedbackIllustration = _nextFeedbackIllustration;

					_curSecondIncorrectPageIndex++;
					if (_curSecondIncorrectPageIndex < _curQuestionData.IncorrectPages.Count)
					{
						var pageNum = _curQuestionData.IncorrectPages[_curSecondIncorrectPageIndex].PageNumber;

						if (pageNum == _curPage)
						{
							StateManager.GoToState(SecondIncorrectPagesState);
						}
						else
						{
							SelectBookPage(pageNum);
						}
					}
					else
					{
						StateManager.GoToState(SecondIncorrectReturnState);
					}
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// After reading, returns to question view and plays the summary when there is one, then
		/// re-enables all answers, clears the selection, highlights answer 0 and hooks its
		/// container straight to SubmitButtonPressed so pressing it submits the third attempt while
		/// the click-here clip plays as an instruction.
		/// </summary>
		[State(SecondIncorrectReturnState)]
		public void StateSecondIncorrectReturn()
		{
			switch (StateManager.Interaction)
			{
				case 0:

					// Created once and reused; its handlers flash answer 0's text and leave it
					// highlighted when the clip stops.
					if (_clickHereAudio == null)
					{
						_clickHereAudio = InitializeAudio("UWIR_12", AudioType.Audio_EM, AudioRequirement.None);
						_clickHereAudio.Started += ClickHereAudioOnStarted;
						_clickHereAudio.Stopped += ClickHereAudioOnStopped;
					}

					if (_curQuestionData.Summary != FeedbackType.None)
					{
						_secondIncorrectSummaryFeedback = InitializeAudio("summary." + GetQuestionSuffix(),
							_curQuestionData.Summary == FeedbackType.Summary ? AudioType.Audio_EM : AudioType.Audio, AudioRequirement.None);
					}

					StateManager.WaitFor(new[] { GoToQuestionView() });
					break;
				case 1:
					if (_curQuestionData.Summary != FeedbackType.None)
					{
						StateManager.WaitFor(AudioManager.Play(_secondIncorrectSummaryFeedback));
					}
					break;
				case 2:
					_curQuestion.VisualDisableIncorrectAnswers(false);
					_curQuestion.ResetAnswerSelected();

					var correct = _curQuestion.QuestionAnswers[0];
					correct.Highlight();
					correct.AnswerContainer.Pressed += SubmitButtonPressed;

					AudioManager.PlayInstruction(_clickHereAudio);
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Final step for the full and end segments: disables the question, submit button, tablet
		/// and book, plays the Lets Go prompt while its nav bar button flashes, then re-enables
		/// input and saves the scores.
		/// </summary>
		[State(LetsGoState)]
		public void StateLetsGo()
		{
			switch (StateManager.Interaction)
			{
				case 0:

					_letsGoAudio = InitializeAudio("UWIR_7", AudioType.Audio_EM, AudioRequirement.None);
					_letsGoAudio.Started += LetsGoAudioOnStarted;
					_letsGoAudio.Stopped += LetsGoAudioOnStopped;

					_curQuestion.EnableInput(false);
					_submitQuestionButton.Disable();
					_tablet.Disable();
					_book.Disable();

					NavBar.EnableButton(NavBarButton.LetsGo, false);

					break;
				case 1:
					AudioManager.PlayInstruction(_letsGoAudio);
					break;
				case 2:
					EnableUserInput(15000);
					SaveActivityData();
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Creates the sprites and clips that live across questions and hooks their handlers;
		/// positions are set later in LayoutActivity. The book is created before the page buttons
		/// because its PageCount decides how many buttons are made and whether arrows exist.
		/// </summary>
		private void SetupInitialMedia()
		{
			// Create and position background
			_background = InitializeGraphic("deskBackground");

			// Set splash screen sprite
			_questionPageBackground = InitializeButtonSprite("questionPage", "questionPageHi", "questionPage", _background);
			_questionPageBackground.Pressed += QuestionReturnTriggerPressed;
			_questionPageBackground.Enable();

			_tablet = InitializeButtonSprite("tablet", "tablet_hi", "tablet", _background);
			_tablet.Pressed += BookBackgroundPressed;
			_tablet.Enable();

			// Create and position nav bar
			_navBar = InitializeGraphic("navbarBase");

			// Initialize book
			var bookOptions = _useGlossary ? BookOperations.ListenToBookWithGlossary : BookOperations.ListenToBook;
			// Audio highlighting in the book is always turned off; the dataset decides only
			// whether the glossary variant is used.
			bookOptions |= BookOperations.DisableAudioHighlight;

			_book = _bookFactory.Create(_bookNumber, bookOptions, PageVisibilityOptions.Cover | PageVisibilityOptions.LeftPage | PageVisibilityOptions.RightPage, _bookSegment);
			_book.PageTurned += BookOnPageTurned;

			_numBookPages = _book.PageCount;

			// Create and position submit button
			_submitQuestionButton = InitializeButtonSprite("submitButton", "submitButtonHi", "submitButtonDown", _navBar);
			_submitQuestionButton.Pressed += SubmitButtonPressed;

			// Create and position stub question container
			_stubQuestionContainer = InitializeRectangleSprite(_tablet);
			_stubQuestionContainer.Resize(STUB_CONTAIER_WIDTH, STUB_CONTAIER_HEIGHT);

			// Create and position stub question text
			_stubQuestionText = InitializeText("", _stubQuestionContainer);
			_stubQuestionText.Pressed += QuestionReturnTriggerPressed;
			_stubQuestionText.FadeCompleted += StubQuestionTextOnFadeCompleted;

			// Create page button panel
			_pageButtonPanel = InitializeRectangleSprite(_tablet);
			_pageButtonContainer = InitializeRectangleSprite(_pageButtonPanel);

			// Create book page buttons
			for (int x = 0; x < _numBookPages + 1; x++)
			{
				// One button per page plus one for the cover, so a 20-page book gets 21 buttons;
				// each gets a hidden gray graphic assigned as its GraySprite.
				IButtonSprite bookPageButton = InitializeButtonSprite("paginationButton", "paginationButtonHi", "paginationButtonHi", _pageButtonContainer);
				var grayedBookPageButton = InitializeGraphic("paginationButtonGray", bookPageButton);

				grayedBookPageButton.Location = Point.Origin;
				grayedBookPageButton.Visible = false;

				bookPageButton.GraySprite = grayedBookPageButton;
				bookPageButton.PressEnded += BookPageButtonPressed;

				_bookPageButtons.Add(bookPageButton);
			}

			// With 12 or more pages the arrows are added and the limit drops from 12 to 9, so
			// buttons 0 through 9 are shown between the two arrows.
			if (_numBookPages >= _pageButtonsLimit)
			{
				_canScrollPages = true;
				_pageButtonsLimit -= 3;

				_leftBookPageArrow = InitializeButtonSprite("leftArrow", "leftArrow", "leftArrowDown", _pageButtonPanel);
				_leftBookPageArrow.PressEnded += LeftBookPageArrowPressed;
				_leftBookPageArrow.Enable();

				_rightBookPageArrow = InitializeButtonSprite("rightArrow", "rightArrow", "rightArrowDown", _pageButtonPanel);
				_rightBookPageArrow.PressEnded += RightBookPageArrowPressed;
				_rightBookPageArrow.Enable();
			}

			// load sfx
			_bookSlideOnSfx = InitializeAudio("bookSlideOn", AudioType.Audio_MA, AudioRequirement.None);
			_bookSlideOffSfx = InitializeAudio("bookSlideOff", AudioType.Audio_MA, AudioRequirement.None);

			// Load audio
			_questionViewTimeoutAudio = InitializeAudio(_bookSegment == BookSegment.Pre ? "UWIR_22" : "UWIR_21", AudioType.Audio_EM, AudioRequirement.None);
			if (_bookSegment != BookSegment.Pre)
			{
				_questionViewTimeoutAudio.Started += QuestionViewTimeoutAudioOnStarted;
				_questionViewTimeoutAudio.Stopped += QuestionViewTimeoutAudioOnStopped;
			}

			_bookViewTimeoutAudio = InitializeAudio("UWIR_28", AudioType.Audio_EM, AudioRequirement.None);
			_bookViewTimeoutAudio.Started += BookViewTimeoutAudioOnStarted;
			_bookViewTimeoutAudio.Stopped += BookViewTimeoutAudioOnStopped;

			_checkAnswerAudio = InitializeAudio("UWIR_24", AudioType.Audio_EM, AudioRequirement.None);
			_checkAnswerAudio.Started += CheckAnswerAudioOnStarted;
			_checkAnswerAudio.Stopped += CheckAnswerAudioOnStopped;

			if (_useGlossary)
			{
				_glossaryTimeOutAudio = InitializeAudio("UWIR_29", AudioType.Audio_EM, AudioRequirement.None);
				_glossaryTimeOutAudio.Started += GlossaryTimeOutAudioOnStarted;
				_glossaryTimeOutAudio.Stopped += GlossaryTimeOutAudioOnStopped;
			}
		}

		/// <summary>
		/// Called once from splash interaction 3. It starts in question view with the background at
		/// -431, scales and disables the book, styles the stub text and hides it, hooks the
		/// glossary when the book has one, and lays out the page buttons.
		/// </summary>
		private void LayoutActivity()
		{
			// Position background and nav bar
			_background.Location = Q_STATE_BG_POS;

			_navBar.Location = new Point(0, ACTIVITY_HEIGHT - _navBar.Height);

			_submitQuestionButton.Location = new Point((ACTIVITY_WIDTH - _submitQuestionButton.Width) / 2, (_navBar.Height - _submitQuestionButton.Height) / 2);

			_questionPageBackground.Location = Q_PAGE_POS;

			// Postion tablet
			_tablet.Location = TABLET_POS;

			// Resize book
			_book.Scale(BOOK_SCALE);
			_book.Disable();

			// Position stub question
			_stubQuestionContainer.Location = Q_STUB_POS;
			_stubQuestionText.SetColor(_stubTextColor);
			_stubQuestionText.FontFamily = FONT_FAMILY;

			// Starts fully transparent so FadeIn in GoToBookView reveals it;
			// StubQuestionTextOnFadeCompleted hides it again after a fade-out.
			_stubQuestionText.Opacity = 0;

			// Hook up glossary if used
			_glossary = _book.GlossaryComponent;
			if (_glossary != null)
			{
				_glossary.DisplayCompleted += GlossaryOnDisplayCompleted;
				_glossary.GlossaryCloseButtonPressed += GlossaryOnGlossaryCloseButtonPressEnded;
				_glossary.ReadingStopped += GlossaryOnReadingStopped;
			}

			// Layout book page buttons
			LayoutBookPageButtons();
		}

		/// <summary>
		/// Runs once during layout: places the left arrow, lays buttons out 51 apart inside their
		/// container with labels, builds the visible window, puts the right arrow after the last
		/// visible button, centres the panel, then applies the page limit.
		/// </summary>
		private void LayoutBookPageButtons()
		{
			// Position left arrow and page before resizing page buttons
			int buttonsX = 0;
			if (_canScrollPages)
			{
				_leftBookPageArrow.Location = Point.Origin;
				buttonsX += (int)_leftBookPageArrow.Width + PAGE_BUTTON_MARGIN;
			}

			_pageButtonContainer.Location = new Point(buttonsX, 0);

			buttonsX = 0;
			// Layout page buttons with their page numbers
			for (int x = 0; x < _bookPageButtons.Count; x++)
			{
				bool isCover = x == 0;
				IButtonSprite button = _bookPageButtons[x];
				button.Location = new Point(buttonsX, 0);
				button.Enable();

				IText buttonText = InitializeText(isCover ? "cover" : x.ToString(CultureInfo.InvariantCulture), button);

				buttonText.FontSize = isCover ? COVER_BUTTON_FONT_SIZE : PAGE_NUMBER_FONT_SIZE;
				buttonText.SetGrayColor(_pageNumberGrayColor);
				buttonText.Location = new Point((button.Width - buttonText.Width) / 2, (button.Height - buttonText.Height) / 2);

				_bookPageNumbers.Add(buttonText);

				buttonsX += PAGE_BUTTON_X_INCREMENT;

				// Buttons 0 through the limit start visible: with a limit of 9 and 20 pages,
				// buttons 0 to 9 are shown and 10 to 20 stay hidden until scrolled in.
				if (x <= _pageButtonsLimit)
				{
					_curVisiblePageNumbers.Add(x);
				}
				else
				{
					// hide buttons that don't fit on the screen
					button.Visible = false;
				}
			}

			// Position right arrow if need
			var lastVisibleButton = _bookPageButtons[_curVisiblePageNumbers.Last()];
			var pageContainerRightX = lastVisibleButton.X + lastVisibleButton.Width + _pageButtonContainer.X + PAGE_BUTTON_MARGIN;
			if (_canScrollPages)
			{
				var arrowY = _pageButtonContainer.Y + (lastVisibleButton.Height - _rightBookPageArrow.Height) / 2;
				_rightBookPageArrow.Location = new Point(pageContainerRightX, arrowY);
				_leftBookPageArrow.Y = arrowY;
				// Right edge of the whole strip, arrows included, in panel coordinates; used below
				// to centre the panel.
				pageContainerRightX = _rightBookPageArrow.X + _rightBookPageArrow.Width + _rightBookPageArrow.ParentSprite.X;
			}

			// Position whole button panel at the bottom of the tablet -> middle of answer text
			// Also need to compensate for x since tablet panel shifts by the negative x of tablet x
			var tabletX = Math.Abs(TABLET_POS.X);
			// Centres the strip within the tablet screen width and places it 25 plus the button
			// height above the tablet's bottom edge.
			_pageButtonPanel.Location = new Point((TABLET_SCREEN_WIDTH - tabletX - pageContainerRightX) / 2 + tabletX,
				_tablet.Height - 25 - PAGE_BUTTON_HEIGHT);

			// Select cover by default or last feedback page
			int numberOfAllowedPages = _bookPageLimit;
			int defaultSelectedPage = _bookPageLimit;
			// A negative limit means no limit: every page is allowed and the cover is selected.
			// Otherwise pages 0 through the limit are allowed and the last of them is selected, so
			// a limit of 5 allows pages 0 to 5 and opens page 5.
			if (_bookPageLimit < 0)
			{
				numberOfAllowedPages = _numBookPages;
				defaultSelectedPage = 0;
			}

			LimitBookPageButtons(Enumerable.Range(0, numberOfAllowedPages + 1).ToArray());
			SelectBookPage(defaultSelectedPage);
		}

		/// <summary>
		/// Grays and disables each button not in allowedPages and ungrays the rest, moves the
		/// selection to the first allowed page when the current one is excluded (or to the cover
		/// when the list is empty), gives the same list to the book and refreshes the arrows.
		/// </summary>
		private void LimitBookPageButtons(int[] allowedPages)
		{
			for (int i = 0; i < _bookPageButtons.Count; i++)
			{
				if (allowedPages.Contains(i))
				{
					VisualEnablePageButton(i);
				}
				else
				{
					VisualDisablePageButton(i);
				}
			}

			// Select first available page
			if (!allowedPages.Contains(_curPage))
			{
				SelectBookPage(allowedPages.Any() ? allowedPages[0] : 0);
			}

			_book.LimitToPages(allowedPages);

			_curEnabledPageNumbers = allowedPages.ToList();
			UpdatePageArrows();
		}

		/// <summary>
		/// Turns the book, unhighlights the previous button and hides it if it had scrolled out of
		/// the window, records the page, scrolls the window to include it and highlights it. With
		/// window 0 to 9 and page 12, 0 - 12 is negative so the distance becomes 9 - 12 = -3, and
		/// three steps give window 3 to 12.
		/// </summary>
		private void SelectBookPage(int pageNum)
		{
			// Skipped when the book is already on this page, as when BookOnPageTurned passes the
			// book's own current page.
			if (pageNum != _book.CurrentPage)
			{
				_book.TurnToPage(pageNum);
			}

			// Unhighlight previous page
			if (_curPage >= 0)
			{
				var curPageButton = _bookPageButtons[_curPage];
				curPageButton.Unhighlight();

				if (!_curVisiblePageNumbers.Contains(_curPage))
				{
					curPageButton.Visible = false;
				}
			}

			_curPage = pageNum;

			// Add buttons and shift container if current page isn't visible
			if (!_curVisiblePageNumbers.Contains(_curPage))
			{
				var dist = _curVisiblePageNumbers[0] - _curPage;
				if (dist < 0)
				{
					dist = _curVisiblePageNumbers.Last() - _curPage;
				}
				
				ScrollPageButtons(dist);
			}

			// Highlight current page
			_bookPageButtons[_curPage].Highlight();
		}

		/// <summary>
		/// Negative distances reveal higher pages one step at a time (append last + 1, drop the
		/// first, move the container left by 51); positive distances reveal lower pages (prepend
		/// first - 1, drop the last, move right). It stops early at the cover or the last page, so
		/// the window never runs past either end, and the button scrolled off stops flashing.
		/// </summary>
		private void ScrollPageButtons(int pageDist)
		{
			int distIter = pageDist < 0 ? -1 : 1;

			for (int x = 0; x < Math.Abs(pageDist); x++)
			{
				IButtonSprite removedButton;
				if (distIter == -1)
				{
					var pageToAdd = _curVisiblePageNumbers.Last() + 1;
					if (pageToAdd > _numBookPages)
					{
						return;
					}

					removedButton = _bookPageButtons[_curVisiblePageNumbers[0]];

					_bookPageButtons[pageToAdd].Visible = true;
					_curVisiblePageNumbers.RemoveAt(0);
					_curVisiblePageNumbers.Add(pageToAdd);
				}
				else
				{
					var pageToAdd = _curVisiblePageNumbers.First() - 1;
					if (pageToAdd < 0)
					{
						return;
					}

					var index = _curVisiblePageNumbers.Count - 1;
					removedButton = _bookPageButtons[_curVisiblePageNumbers[index]];

					_bookPageButtons[pageToAdd].Visible = true;
					_curVisiblePageNumbers.RemoveAt(index);
					_curVisiblePageNumbers.Insert(0, pageToAdd);
				}

				removedButton.StopFlashing();
				removedButton.Visible = false;
				_pageButtonContainer.X += distIter * PAGE_BUTTON_X_INCREMENT;

				// Refresh highlight if current page is visible
				if (_curVisiblePageNumbers.Contains(_curPage))
				{
					// Re-applies the current page's highlight after the container has moved.
					_bookPageButtons[_curPage].Unhighlight();
					_bookPageButtons[_curPage].Highlight();
				}
			}

			UpdatePageArrows();
		}

		/// <summary>
		/// Brings the run of feedback pages into the window. It returns early when both ends are
		/// already visible or when the run, from first to last page, is at least as long as the
		/// window. With window 0 to 9 and feedback on pages 11 and 12, the run lies after the
		/// window, so page 12 is aligned with slot 9 and a scroll of -3 gives window 3 to 12.
		/// </summary>
		private void ScrollToFeedbackPages()
		{
			var feedbackPages = _curQuestionData.IncorrectPages;
			var firstPage = feedbackPages.First().PageNumber;
			var lastPage = feedbackPages.Last().PageNumber;

			bool isFirstVisible = _curVisiblePageNumbers.Contains(firstPage);
			bool isLastVisible = _curVisiblePageNumbers.Contains(lastPage);

			// Nothing to do when all feedback pages are shown already
			if (isFirstVisible && isLastVisible)
			{
				return;
			}

			// Feedback pages don't fit in the visible buttons
			if (lastPage - firstPage >= _curVisiblePageNumbers.Count)
			{
				return;
			}

			bool scrollToFirst;
			if (!isFirstVisible && !isLastVisible)
			{
				// When both ends are off screen, scroll toward the first page if the run lies
				// before the window, otherwise toward the last.
				scrollToFirst = _curVisiblePageNumbers.First() > firstPage;
			}
			else
			{
				scrollToFirst = !isFirstVisible;
			}

			var anchorPage = scrollToFirst ? _curVisiblePageNumbers.First() : _curVisiblePageNumbers.Last();
			// The chosen end of the run is aligned with the matching edge of the window, and the
			// difference is the signed distance ScrollPageButtons expects.
			var targetPage = isLastVisible || scrollToFirst ? firstPage : lastPage;

			ScrollPageButtons(anchorPage - targetPage);
		}

		/// <summary>
		/// An arrow is enabled only when some selectable page lies beyond that edge of the window
		/// and the window does not already hold the cover or the last page; with pages 0 to 5
		/// allowed and window 0 to 9, both arrows are grayed.
		/// </summary>
		private void UpdatePageArrows()
		{
			if (!_canScrollPages)
			{
				return;
			}

			var firstVisible = _curVisiblePageNumbers.First();
			var lastVisible = _curVisiblePageNumbers.Last();

			var canGoLeft = _curEnabledPageNumbers.Any(num => num < firstVisible) && !_curVisiblePageNumbers.Contains(0);
			var canGoRight = _curEnabledPageNumbers.Any(num => num > lastVisible) && !_curVisiblePageNumbers.Contains(_numBookPages);

			if (canGoRight)
			{
				_rightBookPageArrow.Ungray();
				_rightBookPageArrow.Enable();
			}
			else
			{
				_rightBookPageArrow.Gray();
				_rightBookPageArrow.Disable();
			}

			if (canGoLeft)
			{
				_leftBookPageArrow.Ungray();
				_leftBookPageArrow.Enable();
			}
			else
			{
				_leftBookPageArrow.Gray();
				_leftBookPageArrow.Disable();
			}
		}

		/// <summary>
		/// Enables pages 0 through the limit, or all pages when the limit is negative, grays the
		/// rest, passes the list to the book and reselects the current page to refresh its
		/// highlight and the window; called at each new question to undo feedback restrictions.
		/// </summary>
		private void ResetBookPageButtons()
		{
			// Visually disable buttons that are not available
			var num = _bookPageLimit < 0 ? _numBookPages : _bookPageLimit;

			var enabledPageNumbers = new List<int>();

			for (int x = 0; x < _numBookPages + 1; x++)
			{
				if (x < num + 1)
				{
					VisualEnablePageButton(x);
					enabledPageNumbers.Add(x);
				}
				else
				{
					VisualDisablePageButton(x);
				}
			}

			_book.LimitToPages(enabledPageNumbers.ToArray());

			_curEnabledPageNumbers = enabledPageNumbers;

			SelectBookPage(_curPage);
		}

		/// <summary>
		/// Controls only whether buttons take presses: grayed buttons stay disabled even when
		/// enabling, so page limits set by LimitBookPageButtons still hold.
		/// </summary>
		private void EnablePageButtonPress(bool enable = true)
		{
			foreach (IButtonSprite pageButton in _bookPageButtons)
			{
				if (enable && !pageButton.IsGrayed)
				{
					pageButton.Enable();
				}
				else
				{
					pageButton.Disable();
				}
			}

			if (enable)
			{
				if (_canScrollPages && !_rightBookPageArrow.IsGrayed)
				{
					_rightBookPageArrow.Enable();
				}
			}
			else if (_canScrollPages)
			{
				_rightBookPageArrow.Disable();
			}
		}

		private void DisablePageButtonPress()
		{
			EnablePageButtonPress(false);
		}

		/// <summary>
		/// Sets the enabled and gray state of a button and its label together; visibility is read
		/// first and restored afterwards, so the call leaves a scrolled-off button hidden.
		/// </summary>
		private void VisualEnablePageButton(int page, bool enable = true)
		{
			IButtonSprite bookPageButton = _bookPageButtons[page];
			IText pageText = _bookPageNumbers[page];
			var visible = bookPageButton.Visible;

			if (enable)
			{
				bookPageButton.Enable();

				bookPageButton.Ungray();
				pageText.Ungray();
			}
			else
			{
				bookPageButton.Disable();

				bookPageButton.Gray();
				pageText.Gray();
			}

			bookPageButton.Visible = visible;
		}

		private void VisualDisablePageButton(int page)
		{
			VisualEnablePageButton(page, false);
		}

		/// <summary>
		/// Does nothing and returns null when already in question view. Otherwise it stops
		/// book-view clips and flashing, enables question input, disables the stub, book and page
		/// presses, starts the slides and returns the background's move event. The new timeout
		/// prompt is the click-here clip from the second attempt on, the question timeout when
		/// nothing is selected, and the check-answer prompt otherwise.
		/// </summary>
		private WaitEvent GoToQuestionView()
		{
			// check that we are in the right cur state
			if (_curBookState != BookState.Book && _curBookState != BookState.BookOnFirstFeedback)
			{
				// The Correct, FirstIncorrect and SecondIncorrectIntro states check the view
				// before waiting on this result.
				return null;
			}

			AudioManager.PlaySfx(_bookSlideOffSfx, 0.5f, false);

			if (_bookViewTimeoutAudio.IsPlaying)
			{
				_bookViewTimeoutAudio.Stop();
			}

			if (_checkAnswerAudio.IsPlaying)
			{
				_checkAnswerAudio.Stop();
			}

			if (_readPageAudio != null && _readPageAudio.IsPlaying)
			{
				_readPageAudio.Stop();
			}

			StopBookPageHighlight();

			// enable select and submit stubs
			_curQuestion.EnableInput();

			// Disable stub button and book
			_stubQuestionText.Disable();
			_book.Disable();

			DisablePageButtonPress();

			// Animate slide
			var moveEvent = _background.MoveTo(Q_STATE_BG_POS, SLIDE_TIME);
			_book.BookSprite.MoveTo(_bookQPos, SLIDE_TIME);
			_stubQuestionText.FadeOut(SLIDE_TIME);

			_curBookState = BookState.Question;

			var timeoutAudio = _curQuestionAttempts >= 2 ? _clickHereAudio :
				_curQuestion.SelectedAnswer == -1 ? _questionViewTimeoutAudio : _checkAnswerAudio;

			AudioManager.SetLastInstruction(timeoutAudio);

			return moveEvent;
		}

		/// <summary>
		/// Mirror of GoToQuestionView that only runs from question view; isFirstFeedback marks
		/// BookOnFirstFeedback, which makes a question page press go to FirstIncorrectReturnState
		/// instead of just sliding back.
		/// </summary>
		private WaitEvent GoToBookView(bool isFirstFeedback = false)
		{
			// check that we are in the right cur state
			if (_curBookState != BookState.Question)
			{
				return null;
			}

			AudioManager.PlaySfx(_bookSlideOnSfx, 0.5f, false);

			if (_questionViewTimeoutAudio.IsPlaying)
			{
				_questionViewTimeoutAudio.Stop();
			}

			// disable select and submit stubs
			_curQuestion.EnableInput(false);
			EnablePageButtonPress();

			// Enable stub button and book
			_stubQuestionText.Enable();
			_book.Enable();

			// Animate slide
			var moveEvent = _background.MoveTo(BOOK_STATE_BG_POS, SLIDE_TIME);
			_book.BookSprite.MoveTo(_bookBookPos, SLIDE_TIME);
			_stubQuestionText.FadeIn(SLIDE_TIME);
			_stubQuestionText.Visible = true;

			_curBookState = isFirstFeedback ? BookState.BookOnFirstFeedback : BookState.Book;

			// After one wrong answer the timeout repeats the read-page prompt before the general
			// book timeout.
			if (_curQuestionAttempts == 1)
			{
				AudioManager.SetLastInstruction(_firstIncorrectBookTimeout);
			}
			else
			{
				AudioManager.SetLastInstruction(_bookViewTimeoutAudio);
			}

			return moveEvent;
		}

		/// <summary>
		/// The third question of the full book gives "3"; other segments give the enum name
		/// upper-cased, such as "MID". Clip and graphic names for feedback and summaries all use
		/// this suffix.
		/// </summary>
		private string GetQuestionSuffix()
		{
			if (_bookSegment == BookSegment.Full)
			{
				return (_curQuestionIndex + 1).ToString();
			}
			return _bookSegment.ToString().ToUpper();
		}

		/// <summary>
		/// On the first question this is the segment intro (UWIR_16 for pre, UWIR_17 for mid,
		/// otherwise UWIR_1_ followed by the dataset's story type) plus the question timeout clip
		/// except in pre; later questions reuse a single cached UWIR_13 clip.
		/// </summary>
		private AudioSequence GetQuestionIntroAudio()
		{
			var questionIntroAudio = new List<IAudio>();

			if (_curQuestionIndex == 0)
			{
				string name;
				switch(_bookSegment)
				{
					case BookSegment.Pre:
						name = "UWIR_16";
						break;
					case BookSegment.Mid:
						name = "UWIR_17";
						break;
					default:
						name = "UWIR_1_" + _storyType;
						break;
				}

				questionIntroAudio.Add(InitializeAudio(name, AudioType.Audio_EM, AudioRequirement.None));

				if(_bookSegment != BookSegment.Pre)
				{
					questionIntroAudio.Add(_questionViewTimeoutAudio);
				}
			}
			else
			{
				_newQuestionAudio = _newQuestionAudio ?? InitializeAudio("UWIR_13", AudioType.Audio_EM, AudioRequirement.None);
				questionIntroAudio.Add(_newQuestionAudio);
			}

			return InitializeAudioSequence(questionIntroAudio.ToArray());
		}

		private void InitializeIncorrectSfx()
		{
			_incorrectSfx = InitializeAudio("incorrect" + RandomFactory.Next(1, 3), AudioType.Audio_MA, AudioRequirement.None);
		}

		/// <summary>
		/// Collects clips named prefix, suffix and a letter from a to z, stopping at the first name
		/// the media set lacks: if "incorrectFb2.2a" and "incorrectFb2.2b" exist but
		/// "incorrectFb2.2c" does not, the sequence has two clips. Summary feedback is looked up
		/// with Student.L2 and loaded as Audio_EM, other kinds with Student.L1 as Audio_ATS.
		/// </summary>
		private AudioSequence GetFeedbackSequence(string fbName, FeedbackType type)
		{
			var audioArray = new List<IAudio>();
			for (int x = 0; x < 26; x++)
			{
				var name = fbName + GetQuestionSuffix() + (char)(x + (int)'a');
				var at = type == FeedbackType.Summary ? AudioType.Audio_EM : AudioType.Audio_ATS;
				var l = type == FeedbackType.Summary ? Student.L2 : Student.L1;
				if (!MediaSet.Audios.ContainsKey(new AudioLookup(name, l)))
				{
					break;
				}

				audioArray.Add(InitializeAudio(name, at, AudioRequirement.None));
			}

			return InitializeAudioSequence(audioArray.ToArray());
		}

		/// <summary>
		/// Builds the question sprite for _curQuestionIndex with a width of the question page minus
		/// two 30 margins, hooks its handlers, fills the stub text and resets the per-question
		/// counters; the previous question is kept so QuestionState can dispose of it later.
		/// </summary>
		private void SetupQuestion()
		{
			// Keep previous question and move to the next question
			_prevQuestion = _curQuestion;

			_curQuestionData = _rawQuestionData[_curQuestionIndex];

			// Create TouchText objects
			_curQuestion = new UnderstandWhatIReadQuestion(
				MediaSet,
				Factory,
				_curQuestionData.Question,
				_curQuestionData.Answers,
				GetQuestionSuffix(),
				(int)(_questionPageBackground.Width - QUESTION_MARGIN * 2),
				ANSWER_MARGIN,
				QUESTION_FONT_SIZE,
				ANSWER_FONT_SIZE,
				FONT_FAMILY,
				_orangeHighlightColor,
				RandomFactory,
				_curQuestionData.PlaysQaAudio,
				_curQuestionData.HasGraphicOrganizer,
				_curQuestionData.ShuffleAnswers,
				_questionPageBackground,
				AudioManager,
				10
				);

			_curQuestion.AnswerSelected += QuestionOnAnswerPressed;
			_curQuestion.SpeakerPressed += InterruptQaAudio;

			foreach (UnderstandWhatIReadAnswer answer in _curQuestion.QuestionAnswers)
			{
				answer.SpeakerPressed += InterruptQaAudio;
			}
			
			// Set stub question data
			var sq = _curQuestionData.StubQuestion;
			// A missing or empty stub falls back to the full question text.
			if (sq == null || sq.Equals(""))
			{
				sq = _curQuestionData.Question;
			}
			_stubQuestionText.Opacity = 1;
			_stubQuestionText.SetText(sq);
			_stubQuestionText.FontSize = STUB_QUESTION_FONT_SIZE;
			// The stub is 625 - 50 = 575 wide; if the text wraps at size 25 it drops to 20, and it
			// is placed at half the ribbon height minus two thirds of its own height.
			_stubQuestionText.Width = _stubQuestionContainer.Width - (STUB_QUESTION_MARGIN + 40);

			if (_stubQuestionText.IsWrapped)
			{
				_stubQuestionText.FontSize = STUB_QUESTION_SMALL_FONT_SIZE;
			}

			_stubQuestionText.Location = new Point(STUB_QUESTION_MARGIN, _stubQuestionContainer.Height / 2f - _stubQuestionText.Height / 1.5f);
			_stubQuestionText.Visible = false;

			// Visible and opacity are set back after measuring so the next FadeIn starts from
			// hidden.
			_stubQuestionText.Opacity = 0;

			// Reset first select and question attempts
			_curQuestionAttempts = 0;

			_qaAudioIndex = -1;
			_curSecondIncorrectPageIndex = -1;
			_hasMadeFirstSelection = false;
			_shouldInterruptQaAudio = false;

			// Disable page buttons
			DisablePageButtonPress();
		}

		/// <summary>
		/// Records every scored submission under the question's skill with its 1-based question
		/// number and attempt number, and counts a correct answer only when it comes on the first
		/// attempt. Answer index 0 is the correct one.
		/// </summary>
		private void ScoreCurrentSelection()
		{
			bool isCorrect = _curQuestion.SelectedAnswer == 0;
			var skill = _curQuestionData.Skill;

			// create a new ActivityPercentageData object
			if (!_percentageData.ContainsKey(skill))
			{
				_percentageData.Add(skill, new ActivityPercentageData());
			}
			else if (_curQuestionAttempts == 1)
			{
				// increment num possible for the activity data
				_percentageData[skill].NumPossible += 1;
			}
			// create and add a new ActivityQuestionInfo
			_percentageData[skill].Responses.Add(new ActivityQuestionInfo()
			{
				Response = (short)_curQuestion.SelectedAnswer,
				QuestionNumber = (short)(_curQuestionIndex + 1),
				AttemptNumber = (short)_curQuestionAttempts
			});

			if (isCorrect && _curQuestionAttempts == 1)
			{
				_percentageData[skill].NumCorrect += 1;
			}

			if (_shouldUseProgressDots)
			{
				UpdateRewards(isCorrect);
			}
		}

		/// <summary>
		/// Detaches the handlers this class attached and disposes its clips, the book, the progress
		/// dots, the current question and the main sprites; called from the LetsGo override and
		/// from ContinueBook.
		/// </summary>
		private void CleanUpActivity()
		{
			if (_readPageAudio != null)
			{
				_readPageAudio.Started -= ReadPageAudioOnStarted;
				_readPageAudio.Stopped -= ReadPageAudioOnStopped;
				_readPageAudio.Dispose();
			}

			if (_clickHereAudio != null)
			{
				_clickHereAudio.Started -= ClickHereAudioOnStarted;
				_clickHereAudio.Stopped -= ClickHereAudioOnStopped;
				_clickHereAudio.Dispose();
			}

			if (_letsGoAudio != null)
			{
				_letsGoAudio.Started -= LetsGoAudioOnStarted;
				_letsGoAudio.Stopped -= LetsGoAudioOnStopped;
				_letsGoAudio.Dispose();
			}

			// Remove touchtext pressed
			_curQuestion.AnswerSelected -= QuestionOnAnswerPressed;
			_curQuestion.SpeakerPressed -= InterruptQaAudio;

			foreach (UnderstandWhatIReadAnswer answer in _curQuestion.QuestionAnswers)
			{
				answer.SpeakerPressed -= InterruptQaAudio;
			}

			// Remove background and controller pressed
			_questionPageBackground.Pressed -= QuestionReturnTriggerPressed;
			_tablet.Pressed -= BookBackgroundPressed;

			// Remove book
			_book.PageTurned -= BookOnPageTurned;

			// remove submit stub button pressed
			_submitQuestionButton.Pressed -= SubmitButtonPressed;

			// Remove stub question pressed
			_stubQuestionText.Pressed -= QuestionReturnTriggerPressed;
			_stubQuestionText.FadeCompleted -= StubQuestionTextOnFadeCompleted;

			// Disconnect buttons
			foreach (IButtonSprite button in _bookPageButtons)
			{
				button.PressEnded -= BookPageButtonPressed;
			}

			if (_canScrollPages)
			{
				_leftBookPageArrow.PressEnded -= LeftBookPageArrowPressed;
				_rightBookPageArrow.PressEnded -= RightBookPageArrowPressed;
			}

			// Remove any audio and video
			if (_questionViewTimeoutAudio != null)
			{
				if (_bookSegment != BookSegment.Pre)
				{
					_questionViewTimeoutAudio.Started -= QuestionViewTimeoutAudioOnStarted;
					_questionViewTimeoutAudio.Stopped -= QuestionViewTimeoutAudioOnStopped;
				}

				_questionViewTimeoutAudio.Dispose();
			}

			_bookViewTimeoutAudio.Started -= BookViewTimeoutAudioOnStarted;
			_bookViewTimeoutAudio.Stopped -= BookViewTimeoutAudioOnStopped;
			_bookViewTimeoutAudio.Dispose();

			_checkAnswerAudio.Started -= CheckAnswerAudioOnStarted;
			_checkAnswerAudio.Stopped -= CheckAnswerAudioOnStopped;
			_checkAnswerAudio.Dispose();

			if (_glossaryTimeOutAudio != null)
			{
				_glossaryTimeOutAudio.Started -= GlossaryTimeOutAudioOnStarted;
				_glossaryTimeOutAudio.Stopped -= GlossaryTimeOutAudioOnStopped;
				_glossaryTimeOutAudio.Dispose();
			}

			if (_glossary != null)
			{
				_glossary.DisplayCompleted -= GlossaryOnDisplayCompleted;
				_glossary.GlossaryCloseButtonPressed -= GlossaryOnGlossaryCloseButtonPressEnded;
				_glossary.ReadingStopped -= GlossaryOnReadingStopped;
			}

			if (_splashScreenAudio != null)
			{
				_splashScreenAudio.Dispose();
			}

			if (_newQuestionAudio != null)
			{
				_newQuestionAudio.Dispose();
			}

			if (_firstIncorrectAudio1 != null)
			{
				_firstIncorrectAudio1.Dispose();
			}

			if (_tryAgainAudio != null)
			{
				_tryAgainAudio.Dispose();
			}

			if (_letsRereadAudio != null)
			{
				_letsRereadAudio.Dispose();
			}

			if (_secondIncorrectSummaryFeedback != null)
			{
				_secondIncorrectSummaryFeedback.Dispose();
			}

			if (_incorrectSfx != null)
			{
				_incorrectSfx.Dispose();
			}

			_bookSlideOffSfx.Dispose();
			_bookSlideOnSfx.Dispose();

			// Dispose of book
			_book.Dispose();

			// Dispose of progress dots
			if (_progressDots != null)
			{
				_progressDots.Dispose();
			}

			// Dispose of TouchText
			_curQuestion.Dispose();

			// Remove sprites
			_stubQuestionContainer.Dispose();
			_background.Dispose();
			_navBar.Dispose();
		}

		private void SaveActivityData()
		{
			SetPercentageScoresData(_percentageData);
		}

		/// <summary>
		/// Saves scores except in pre, cleans up, then hands off to "DecodableBooks" in
		/// ListenToStory mode with the same data set and the following segment's flag: pre passes
		/// the mid flag and mid passes the end flag.
		/// </summary>
		private void ContinueBook()
		{
			if (_bookSegment != BookSegment.Pre)
			{
				SaveActivityData();
			}
			CleanUpActivity();

			string segmentFlag = null;
			switch (_bookSegment)
			{
				case BookSegment.Pre:
					segmentFlag = BookSegment.Mid.Flag();
					break;
				case BookSegment.Mid:
					segmentFlag = BookSegment.End.Flag();
					break;
			}

			var additionalData = new Dictionary<string, string> { { "Mode", "ListenToStory" } };

			if (segmentFlag != null)
			{
				additionalData.Add(SEGMENT_KEY, segmentFlag);
			}

			LetsGo("DecodableBooks", DataSet, additionalData);
		}

		#endregion Helper Methods

		#region Audio Highlighting Handles

		/// <summary>
		/// The audio handlers below flash the control a clip refers to while it plays and stop
		/// flashing when it ends.
		/// </summary>
		private void QuestionViewTimeoutAudioOnStarted(object sender, AudioEventArgs audioEventArgs)
		{
			_tablet.StartFlashing();
		}

		private void QuestionViewTimeoutAudioOnStopped(object sender, AudioEventArgs audioEventArgs)
		{
			_tablet.StopFlashing();
		}

		private void CheckAnswerAudioOnStarted(object sender, AudioEventArgs audioEventArgs)
		{
			_submitQuestionButton.StartFlashing();
		}

		private void CheckAnswerAudioOnStopped(object sender, AudioEventArgs audioEventArgs)
		{
			_submitQuestionButton.StopFlashing();
			_submitQuestionButton.Unhighlight();
		}

		/// <summary>
		/// Scrolls the feedback pages into view first so the buttons that flash are the visible,
		/// enabled ones.
		/// </summary>
		private void ReadPageAudioOnStarted(object sender, AudioEventArgs audioEventArgs)
		{
			ScrollToFeedbackPages();

			var flashers = _bookPageButtons
				.Where(pb => pb.IsEnabled)
				.Where(pageButton => pageButton.Visible);

			foreach (var pageButton in flashers)
			{
				pageButton.StartFlashing();
			}
		}

		private void ReadPageAudioOnStopped(object sender, AudioEventArgs audioEventArgs)
		{
			StopBookPageHighlight();
		}

		private void BookViewTimeoutAudioOnStarted(object sender, AudioEventArgs audioEventArgs)
		{
			_questionPageBackground.StartFlashing();
		}

		private void BookViewTimeoutAudioOnStopped(object sender, AudioEventArgs audioEventArgs)
		{
			_questionPageBackground.StopFlashing();
		}

		private void GlossaryTimeOutAudioOnStarted(object sender, AudioEventArgs audioEventArgs)
		{
			_glossary.StartFlashingCloseButton();
		}

		private void GlossaryTimeOutAudioOnStopped(object sender, AudioEventArgs audioEventArgs)
		{
			_glossary.StopFlashingCloseButton();
		}

		private void ClickHereAudioOnStarted(object sender, AudioEventArgs audioEventArgs)
		{
			_curQuestion.QuestionAnswers[0].AnswerText.StartFlashing();
		}

		/// <summary>
		/// When the prompt ends, the correct answer's text stays highlighted.
		/// </summary>
		private void ClickHereAudioOnStopped(object sender, AudioEventArgs audioEventArgs)
		{
			var answerText = _curQuestion.QuestionAnswers[0].AnswerText;
			answerText.StopFlashing();
			answerText.Highlight();
		}

		private void LetsGoAudioOnStopped(object sender, AudioEventArgs audioEventArgs)
		{
			NavBar.StopFlashing(NavBarButton.LetsGo);
		}

		private void LetsGoAudioOnStarted(object sender, AudioEventArgs audioEventArgs)
		{
			NavBar.StartFlashing(NavBarButton.LetsGo);
		}

		#endregion

		#region Event Handles

		private void InterruptQaAudio(object sender, PressEventArgs args)
		{
			InterruptQaAudio();
		}

		/// <summary>
		/// Signal for the answer being pressed.
		/// </summary>
		private void QuestionOnAnswerPressed(object sender, PressEventArgs args)
		{
			// Stops any read-aloud, then plays the check-answer prompt once per round on the first
			// and second attempts only, and enables the submit button.
			InterruptQaAudio();

			if (!_hasMadeFirstSelection && _curQuestionAttempts < 2)
			{
				AudioManager.PlayInstruction(_checkAnswerAudio);
				_hasMadeFirstSelection = true;
			}

			_submitQuestionButton.Enable();
		}

		/// <summary>
		/// Handles whether the answer selected was correct or incorrect now.. Also an alert to move on to stubSubmit feedback animations.
		/// </summary>
		private void SubmitButtonPressed(object sender, PressEventArgs pressEventArgs)
		{
			// Ignores the press when no valid answer is selected, for example the -1 of no
			// selection.
			var selected = _curQuestion.SelectedAnswer;
			if (selected < 0 || selected >= _curQuestionData.Answers.Count)
			{
				return;
			}

			if (_checkAnswerAudio.IsPlaying)
			{
				_checkAnswerAudio.Stop();
			}

			if (_clickHereAudio != null && _clickHereAudio.IsPlaying)
			{
				_clickHereAudio.Stop();
			}

			// only remove event if we're playing clickHere
			ISprite spriteSender = sender as ISprite;
			// In SecondIncorrectReturnState the correct answer's container is hooked to this
			// handler; it is unhooked when it is the sender so later questions do not keep that
			// hook.
			var correct = _curQuestion.QuestionAnswers[0];
			var ac = correct.AnswerContainer;
			if (spriteSender.Equals(ac))
			{
				ac.Pressed -= SubmitButtonPressed;
			}

			DisableUserInput(true);
			_submitQuestionButton.Disable();

			// Counted before scoring, so the first submission is scored as attempt 1.
			_curQuestionAttempts++;
			_hasMadeFirstSelection = false;

			if(_shouldScore)
			{
				ScoreCurrentSelection();
			}

			// In pre nothing is scored and every answer goes to CorrectState; a wrong scored
			// answer is grayed, the selection is cleared, and attempt 1 goes to first feedback
			// while later attempts go to second feedback.
			if (selected == 0 || !_shouldScore)
			{
				StateManager.GoToState(CorrectState);
			}
			else
			{
				_curQuestion.VisualDisableAnswer(selected);
				_curQuestion.ResetAnswerSelected();

				StateManager.GoToState(_curQuestionAttempts == 1 ? FirstIncorrectState : SecondIncorrectIntroState);
			}
		}

		/// <summary>
		/// Handles setting the book page to the page number that the book page button represents.
		/// </summary>
		private void BookPageButtonPressed(object sender, PressEventArgs pressEventArgs)
		{
			// A button's index equals its page number because the cover is index 0; presses from
			// anything not in the list are ignored.
			IButtonSprite button = (IButtonSprite)sender;
			int page = _bookPageButtons.IndexOf(button);

			if (page >= 0)
			{
				SelectBookPage(page);
			}
		}

		private void RightBookPageArrowPressed(object sender, PressEventArgs pressEventArgs)
		{
			// A negative distance reveals the next higher page; the left arrow's positive distance
			// reveals the next lower one.
			ScrollPageButtons(-1);
		}

		private void LeftBookPageArrowPressed(object sender, PressEventArgs pressEventArgs)
		{
			ScrollPageButtons(1);
		}

		/// <summary>
		/// Goes to the book tablet.
		/// </summary>
		private void BookBackgroundPressed(object sender, PressEventArgs pressEventArgs)
		{
			// Stops read-aloud and slides to book view; GoToBookView ignores the press when the
			// book is already showing.
			InterruptQaAudio();
			GoToBookView();
		}

		/// <summary>
		/// Flips switch to either go back to the question or go to book tablet.
		/// </summary>
		private void QuestionReturnTriggerPressed(object sender, PressEventArgs pressEventArgs)
		{
			// From first-feedback book view, leaving goes through FirstIncorrectReturnState;
			// otherwise it is a plain slide back, which does nothing in question view.
			if (_curBookState == BookState.BookOnFirstFeedback)
			{
				DisableUserInput(true);
				StateManager.GoToState(FirstIncorrectReturnState);
			}
			else
			{
				GoToQuestionView();
			}
		}

		/// <summary>
		/// In SecondIncorrectPagesState the page turn that state started is the signal to read the
		/// next line; otherwise the buttons follow page turns made in the book itself.
		/// </summary>
		private void BookOnPageTurned(object sender, PageTurnedEventArgs pageTurnedEventArgs)
		{
			if (StateManager.State == SecondIncorrectPagesState)
			{
				StateManager.GoToState(SecondIncorrectPagesState);
			}
			else
			{
				SelectBookPage(_book.CurrentPage);
			}
		}

		private void StubQuestionTextOnFadeCompleted(object sender, EventArgs eventArgs)
		{
			// Hidden after a fade-out and shown only at full opacity.
			_stubQuestionText.Visible = _stubQuestionText.Opacity >= 1;
		}

		private void GlossaryOnDisplayCompleted(object sender, EventArgs eventArgs)
		{
			// Center since book center is difference btw glossary center
			var glossaryCenter = new Point(((ACTIVITY_WIDTH - _glossary.Width) / 2f),
				(ACTIVITY_HEIGHT - _navBar.Height - _glossary.Height) / 2f);

			// Centres the glossary within the screen area above the nav bar; the book sprite's
			// screen location is subtracted to turn that screen centre into the glossary's
			// Location.
			_glossary.Location = glossaryCenter - _book.BookSprite.ScreenLocation;

			AudioManager.SetLastInstruction(_glossaryTimeOutAudio);
		}

		/// <summary>
		/// Restores the same book-view timeout GoToBookView would choose, based on the attempt
		/// count.
		/// </summary>
		private void GlossaryOnGlossaryCloseButtonPressEnded(object sender, PressEventArgs pressEventArgs)
		{
			if (_curQuestionAttempts == 1)
			{
				AudioManager.SetLastInstruction(_firstIncorrectBookTimeout);
			}
			else
			{
				AudioManager.SetLastInstruction(_bookViewTimeoutAudio);
			}
		}

		/// <summary>
		/// Acts only in SecondIncorrectIntroState for vocabulary questions: when the glossary
		/// finishes reading it is hidden and the activity moves to SecondIncorrectReturnState; any
		/// other reading stop is ignored.
		/// </summary>
		private void GlossaryOnReadingStopped(object sender, AudioEventArgs audioEventArgs)
		{
			if (StateManager.State != SecondIncorrectIntroState || !_curQuestionData.Type.Equals(VOCAB_TYPE))
			{
				return;
			}

			_glossary.HideGlossary();
			StateManager.GoToState(SecondIncorrectReturnState);
		}

		#endregion

		#region Activity Overrides

		/// <summary>
		/// Unhooks handlers and disposes media before the base class continues.
		/// </summary>
		public override void LetsGo()
		{
			CleanUpActivity();
			base.LetsGo();
		}

		#endregion

		#region Nested type: BookState

		/// <summary>
		/// Question is the question page in view; Book is book view opened by the child;
		/// BookOnFirstFeedback is book view opened by first incorrect feedback, where pressing the
		/// question page goes to FirstIncorrectReturnState.
		/// </summary>
		protected enum BookState
		{
			Question,
			Book,
			BookOnFirstFeedback
		}

		#endregion

	}
}
