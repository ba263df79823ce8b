using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Extensions;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.NewsbreakComprehension
{
	[ActivityVisibility(ReleaseLevel.ReleaseTo2011, ReleaseVisibility.CustomerVisible)]
	[ProductFeature(Product.Psp)]
	public class NewsbreakComprehension : Activity
	{
		/// <summary>
		/// State ids passed to StateManager.GoToState and matched by the [State] attributes below.
		/// QuestionState is entered again for every new question and after feedback.
		/// </summary>
		protected const int SetupState = 1;
		protected const int QuestionState = 2;
		protected const int CorrectState = 3;
		protected const int FirstIncorrectState = 4;
		protected const int SecondIncorrectState = 5;
		protected const int ChangeNumAnswersState = 6;
		protected const int LetsGoState = 7;

		private const int ACTIVITY_WIDTH = 800;
		private const int ACTIVITY_HEIGHT = 600;
		private const int TOP_MARGIN = 25;
		private const int ARTICLE_BODY_WIDTH = 410;
		private const int QUESTION_COL_MARGIN = 20;

		/// <summary>
		/// State_Question raises the interval to ANSWER_TIMEOUT when a question is shown. Each
		/// answer change in QuestionInputChanged drops it back to DEFAULT_TIMEOUT.
		/// </summary>
		private const int DEFAULT_TIMEOUT = 15000;
		private const int ANSWER_TIMEOUT = 45000;
		private const double LAYOUT_BUFFER = 10;

		private const double SCROLL_BUTTON_SCALE = 0.5;

		private const double TITLE_FONT_SIZE = 23.0;
		private const double CAPTION_FONT_SIZE = 15.0;
		private const double ARTICLE_BODY_FONT_SIZE = 19.0;

		/// <summary>
		/// Passed to RewardManager.SetPurpleBoosterBitChance once, in the constructor.
		/// </summary>
		private const float BONUS_BIT_CHANCE = 0.1f;

		private const FontFamily DEFAULT_FONT = FontFamily.OpenSans;
		private const FontFamily DEFAULT_FONT_BOLD = FontFamily.OpenSansSemibold;

		/// <summary>
		/// Key read with GetActivitySpecific on the first attempt of each question. Only the exact
		/// string "True" selects SupportedSkill as the score category.
		/// </summary>
		private const string SUPPORTED_KEY = "Supported";
		/// <summary>
		/// Question type strings compared in SetupQuestion. Any other string creates no question.
		/// </summary>
		private const string MULTIPLE_CORRECT = "multiple correct";
		private const string MULTIPLE_CHOICE = "multiple choice";
		private const string SUPPORTING_DETAIL = "supporting detail";
		private const string SUPPORTING_DETAILS = "multiple supporting details";
		private const string SEQUENCE = "sequence";

		private readonly IVerticalScrollPaneFactory _scrollPaneFactory;
		private readonly IMultipleCorrectFactory _multipleCorrectFactory;
		private readonly IDragToOrderFactory _dragToOrderFactory;
		private readonly IProgressDotsFactory _progressDotsFactory;

		private IProgressDots _progressDots;
		private IVerticalScrollPane _questionScrollPane;

		private IButtonSprite _submitQuestionButton;

		private IRectangleSprite _backgroundRectangle;

		private IGraphic _browserHeader;
		private IGraphic _upButton;
		private IGraphic _upButtonHi;
		private IGraphic _downButton;
		private IGraphic _downButtonHi;

		private IGraphic _questionIcon;

		/// <summary>
		/// Only _instruct1, _instruct6 and _instruct13 to _instruct17 plus _correctSfx are loaded
		/// up front. The other instruction clips and _incorrectSfx are loaded lazily with ?? the
		/// first time a feedback path needs them, then reused.
		/// </summary>
		private IAudio _instruct1;
		private IAudio _instruct3;
		private IAudio _instruct4;
		private IAudio _instruct5;
		private IAudio _instruct6;
		private IAudio _instruct7;
		private IAudio _instruct8;
		private IAudio _instruct10;
		private IAudio _instruct11;
		private IAudio _instruct13;
		private IAudio _instruct14;
		private IAudio _instruct15;
		private IAudio _instruct16;
		private IAudio _instruct17;
		private IAudio _correctSfx;
		private IAudio _incorrectSfx;
		private IAudio _feedbackAudio;
		private IAudio _changeNumAnswerAudio;
		private IAudio _chooseAnswerAudio;
		private AudioSequence _secondIncorrectAudioSequence;
		private AudioSequence _correctAudioSequence;

		// Text
		private IText _titleText;
		private IText _byLineText;                  
		private IText _publishedDateText;
		private IText _articleBodyText;
		private IText _copyrightText;

		private readonly string _articleTitle;
		private readonly string _byLine;
		private readonly string _publishedDate;
		private readonly string _articleBody;
		private readonly string _copyright;
		private readonly string _mainIdea;

		// Color
		private readonly Color _scrollBarColor = new Color(241, 241, 241);
		private readonly Color _scrollBarSliderColor = new Color(188, 188, 188);
		private readonly Color _scrollBarSliderPressedColor = new Color(141, 141, 141);
		private readonly Color _questionPaneColor = new Color(250, 250, 250);

		/// <summary>
		/// Replaced in the constructor by the provider's Questions list, so this initial empty list
		/// is only a placeholder until then.
		/// </summary>
		private readonly List<NbComprehensionQuestionData> _questionDataList = new List<NbComprehensionQuestionData>();
		/// <summary>
		/// Built in data order by SetupQuestion, holding only recognised question types. Its
		/// indexes are the indexes used for _curQuestionIndex and the progress dots.
		/// </summary>
		private readonly List<NewsbreakComprehensionQuestion> _questions = new List<NewsbreakComprehensionQuestion>();

		private NewsbreakComprehensionQuestion _curQuestion;
		/// <summary>
		/// Set in SetupQuestionLayout to the top of the question column. The current question is
		/// moved here, while the others stay parked at (-1000, -1000).
		/// </summary>
		private Point _questionLocation;

		private int _curQuestionIndex = 0;
		/// <summary>
		/// Counts wrong submissions of the current question. AdvanceQuestion resets it to 0, and
		/// SubmitQuestionButtonOnPressed uses it for scoring, rewards and the feedback state.
		/// </summary>
		private int _curQuestionAttempts = 0;
		private bool _useSupportedSkill;

		/// <summary>
		/// One entry per skill category, counting only each question's first submission.
		/// SaveActivityData hands it to SetPercentageScoresData.
		/// </summary>
		private readonly Dictionary<string, ActivityPercentageData> _percentageData;

		/// <summary>
		/// Protected read-only views of private state for derived classes.
		/// </summary>
		protected IButtonSprite Test_submitQuestionButton
		{
			get { return _submitQuestionButton; }
		}

		protected IVerticalScrollPane Test_questionScrollPane
		{
			get { return _questionScrollPane; }
		}

		protected NewsbreakComprehensionQuestion Test_curQuestion
		{
			get { return _curQuestion; }
		}

		protected List<NbComprehensionQuestionData> Test_questionDataList
		{
			get { return _questionDataList; }
		}

		protected List<NewsbreakComprehensionQuestion> Test_questions
		{
			get { return _questions; }
		}

		protected int Test_curQuestionIndex
		{
			get { return _curQuestionIndex; }
		}

		protected int Test_curQuestionAttempts
		{
			get { return _curQuestionAttempts; }
		}

		public NewsbreakComprehension(ActivityDependencies dependencies, IVerticalScrollPaneFactory scrollPaneFactory, IMultipleCorrectFactory multipleCorrectFactory, IDragToOrderFactory dragToOrderFactory, IProgressDotsFactory progressDotsFactory)
			: base(dependencies)
		{
			_scrollPaneFactory = scrollPaneFactory;
			_multipleCorrectFactory = multipleCorrectFactory;
			_dragToOrderFactory = dragToOrderFactory;
			_progressDotsFactory = progressDotsFactory;

			// Grab questions and article data
			var dataProvider = new NewsbreakComprehensionDataProvider(DynamicDataProvider);
			// The dataset is read once here. All article strings and the question list come from
			// this one result.
			var preLoader = dataProvider.GetDatasetData(DataSet);

			_articleTitle = preLoader.ArticleTitle;
			_byLine = preLoader.ArticleByline;
			_publishedDate = preLoader.ArticlePublicationDate;
			_articleBody = preLoader.ArticleText;
			_questionDataList = preLoader.Questions;
			// The year is taken from the clock when the activity is constructed.
			_copyright = "Copyright " + DateTime.Now.Year + " Associated Press. All rights reserved. This material may not be published, broadcast, rewritten, or redistributed.";
			_mainIdea = preLoader.MainIdea;

			_percentageData = new Dictionary<string,ActivityPercentageData>();

			// Both loads run before any state method, so the fields they set are ready when
			// State_Setup first runs.
			InitializeAudio();
			InitializeGraphics();

			RewardManager.SetPurpleBoosterBitChance(BONUS_BIT_CHANCE);
		}
		
		[State(SetupState)]
		public void State_Setup()
		{
			// Each case is one interaction step, with WaitFor registering what the step waits on.
			// Step 0 builds the layout and questions and waits for question downloads. Step 1 lays
			// out all questions and shows the first. Steps 2 and 3 create and place the progress
			// dots and play the intro voice-over. Step 4 starts questioning.
			switch (StateManager.Interaction)
			{
				case 0:
					SetupLayout();
					SetupQuestionLayout();
					_questions.ForEach(q => StateManager.WaitFor(q.Download()));
					break;

				case 1:
					_questions.ForEach(q => q.Layout());
					// _curQuestionIndex is still 0 here, so this shows the first question. Every
					// other question stays disabled and off screen.
					_curQuestion = _questions[_curQuestionIndex];
					_curQuestion.ContainerSprite.Location = _questionLocation;
					_curQuestion.EnableQuestion(true);
					break;

				case 2:
					// One dot per question in _questions, so the count excludes data entries with
					// an unrecognised type.
					_progressDots = _progressDotsFactory.Create(_questions.Count, 5);
					StateManager.WaitFor(_progressDots.Download());
					break;

				case 3:
					_progressDots.Initialize();
					_progressDots.CenterOnScreenAtY(555);
					// The dots are centred under the scroll pane, shifted left by the up button's
					// width, and placed LAYOUT_BUFFER below the pane. For example, a pane at X 25,
					// 410 wide, with dots 100 wide and an up button 20 wide, gives X = 25 + 205 -
					// 50 - 20 = 160.
					_progressDots.Location = new Point(_questionScrollPane.X + (_questionScrollPane.Width / 2) - (_progressDots.Width / 2) - _upButton.Width, _questionScrollPane.Y + _questionScrollPane.Height + LAYOUT_BUFFER);
					StateManager.WaitFor(AudioManager.Play(_instruct13));
					break;

				case 4:
					StateManager.GoToState(QuestionState);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(QuestionState)]
		public void State_Question()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Input is enabled with the short timeout, then the interval is raised to
					// ANSWER_TIMEOUT and restarted. This gives a fresh question the longer wait
					// until the first answer change.
					EnableUserInput(DEFAULT_TIMEOUT);
					SetTimeoutAudio();
					TimeOutManager.ChangeInterval(ANSWER_TIMEOUT);
					TimeOutManager.Restart();
					_submitQuestionButton.Enable();
					// Needed for every question after the first, which were left at (-1000, -1000)
					// by SetupQuestion.
					_curQuestion.ContainerSprite.Location = _questionLocation;
					_curQuestion.EnableQuestion(true);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(CorrectState)]
		public void State_Correct()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Any voice-over still playing is cut off. The submit button is disabled so
					// the question cannot be submitted again while the correct sequence plays.
					AudioManager.InterruptAllAudio();
					_submitQuestionButton.Disable();
					StateManager.WaitFor(AudioManager.Play(_correctAudioSequence));
					break;

				case 1:
					// Runs after the correct sequence finishes and moves to the next question or
					// to LetsGoState.
					AdvanceQuestion();
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(FirstIncorrectState)]
		public void State_FirstIncorrect()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					AudioManager.InterruptAllAudio();
					// The icon and feedback clip depend on the current question's skill, so they
					// are rebuilt on every visit.
					SetupFeedbackMedia();

					// Loaded on the first wrong answer and kept. SecondIncorrectState can only
					// follow a first wrong answer, so _incorrectSfx is already set when
					// GetSecondIncorrectAudioSequence uses it.
					_incorrectSfx = _incorrectSfx ?? InitializeAudio("incorrectSFX", AudioType.SoundEffect);
					_instruct3 = _instruct3 ?? InitializeAudio("Instruct3", AudioType.VoiceOver);
					break;

				case 1:
					StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, 0.5f));
					break;

				case 2:
					StateManager.WaitFor(AudioManager.Play(_feedbackAudio));
					// Centres the icon horizontally and places it LAYOUT_BUFFER above the submit
					// button. An icon 100 wide gets X = (800 - 100) / 2 = 350.
					_questionIcon.Location = new Point((ACTIVITY_WIDTH - _questionIcon.Width) / 2, _submitQuestionButton.Y - _questionIcon.Height - LAYOUT_BUFFER);
					break;

				case 3:
					// Played without WaitFor, so input is enabled while this clip is still
					// playing.
					AudioManager.Play(_instruct3);
					_curQuestion.HideIncorrectFeedback();
					_questionIcon.Visible = false;
					SetTimeoutAudio();
					EnableUserInput(DEFAULT_TIMEOUT);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(SecondIncorrectState)]
		public void State_SecondIncorrect()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					AudioManager.InterruptAllAudio();
					// Built before playing; it pairs the incorrect sound with the clip chosen by
					// GetHereCorrectAudio for this question type.
					_secondIncorrectAudioSequence = GetSecondIncorrectAudioSequence();
					break;

				case 1:
					StateManager.WaitFor(AudioManager.Play(_secondIncorrectAudioSequence));
					break;

				case 2:
					// Called after the audio finishes. The learner still has to submit again, and
					// with _curQuestionAttempts at 2 or more that submission is counted as
					// incorrect on the progress dots.
					_curQuestion.ForceCorrectAnswers();
					_chooseAnswerAudio = GetChooseAnswerAudio();
					break;

				case 3:
					// GetChooseAnswerAudio returns null for sequence questions, so this step plays
					// nothing for them.
					if (_chooseAnswerAudio != null)
					{
						StateManager.WaitFor(AudioManager.Play(_chooseAnswerAudio));
					}
					break;
				
				case 4:
					EnableUserInput(DEFAULT_TIMEOUT);
					SetTimeoutAudio();
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(ChangeNumAnswersState)]
		public void State_ChangeNumAnswers()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Reached when the number of selected responses does not match what the
					// question needs. This state only plays a prompt; input was not disabled by
					// the submit handler, so the learner can keep changing answers.
					_changeNumAnswerAudio = GetChangeResponseAudio();
					break;

				case 1:
					if (_changeNumAnswerAudio != null)
					{
						AudioManager.Play(_changeNumAnswerAudio);
					}
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(LetsGoState)]
		public void State_LetsGo()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Input and the Let's Go nav button are disabled while the final instruction
					// is set up.
					_submitQuestionButton.Disable();
					NavBar.EnableButton(NavBarButton.LetsGo, false);
					break;

				case 1:
					// The nav button starts flashing when the clip actually starts playing, not
					// when playback is requested.
					_instruct6.Started += (sender, args) => NavBar.StartFlashing(NavBarButton.LetsGo);
					AudioManager.PlayInstruction(_instruct6);
					break;

				case 2:
					EnableUserInput(DEFAULT_TIMEOUT);
					// The scores are stored once every question has been passed.
					SaveActivityData();
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}

		}

		/// <summary>
		/// Creates the header, the scroll buttons with their pressed images, and the three-image
		/// submit button. The wait events for their downloads are gathered into the returned array.
		/// </summary>
		private WaitEvent[] InitializeGraphics()
		{
			_browserHeader = InitializeGraphic("browser_header");

			_upButton = InitializeGraphic("up_button");
			_downButton = InitializeGraphic("down_button");

			// The second argument passes the normal button graphic along with the pressed image.
			// SetupScrollButtons then uses the pressed image as the button's HighlightSprite.
			_upButtonHi = InitializeGraphic("up_button_down", _upButton);
			_downButtonHi = InitializeGraphic("down_button_down", _downButton);

			_submitQuestionButton = InitializeButtonSprite("check_button", "check_button_hi", "check_button_down");

			var waitEvents = new List<WaitEvent>
			                {
			                    _browserHeader.Download(),
			                    _upButton.Download(),
			                    _downButton.Download(),
			                    _upButtonHi.Download(),
			                    _downButtonHi.Download(),
			                    _submitQuestionButton.Download()
			                };

			return waitEvents.ToArray();
		}

		private void InitializeAudio()
		{
			_instruct1 = InitializeAudio("Instruct1", AudioType.VoiceOver);
			_instruct6 = InitializeAudio("Instruct6", AudioType.VoiceOver);
			_instruct13 = InitializeAudio("Instruct13", AudioType.VoiceOver);
			_instruct14 = InitializeAudio("Instruct14", AudioType.VoiceOver);
			_instruct15 = InitializeAudio("Instruct15", AudioType.VoiceOver);
			_instruct16 = InitializeAudio("Instruct16", AudioType.VoiceOver);
			_instruct17 = InitializeAudio("Instruct17", AudioType.VoiceOver);
			_correctSfx = InitializeAudio("correctSFX", AudioType.SoundEffect);

			// Correct-answer feedback: the correct sound effect followed by Instruct1, played as
			// one sequence in State_Correct.
			_correctAudioSequence = InitializeAudioSequence(_correctSfx, _instruct1);
		}

		private void SetupLayout()
		{
			_backgroundRectangle = InitializeRectangleSprite();
			// A white, full-size background at ZIndex 0, with the header stretched to the full
			// width at ZIndex 100 above it.
			_backgroundRectangle.Resize(ACTIVITY_WIDTH, ACTIVITY_HEIGHT);
			_backgroundRectangle.Location = Point.Origin;
			_backgroundRectangle.SetColor(Colors.White);
			_backgroundRectangle.ZIndex = 0;

			_browserHeader.Resize(ACTIVITY_WIDTH, _browserHeader.Height);
			_browserHeader.Location = Point.Origin;
			_browserHeader.ZIndex = 100;
		}

		private void SetupArticleText()
		{
			_titleText = InitializeText(_articleTitle);
			_titleText.FontSize = TITLE_FONT_SIZE;
			_titleText.FontFamily = FontFamily.OpenSansSemibold;
			_titleText.Width = ARTICLE_BODY_WIDTH;

			_byLineText = InitializeText(_byLine);
			_byLineText.FontSize = CAPTION_FONT_SIZE;
			_byLineText.FontFamily = FontFamily.OpenSans;
			_byLineText.Width = ARTICLE_BODY_WIDTH;

			_publishedDateText = InitializeText(_publishedDate);
			_publishedDateText.FontSize = CAPTION_FONT_SIZE;
			_publishedDateText.FontFamily = FontFamily.OpenSans;
			_publishedDateText.Width = ARTICLE_BODY_WIDTH;

			_articleBodyText = InitializeText(_articleBody);
			_articleBodyText.FontSize = ARTICLE_BODY_FONT_SIZE;
			_articleBodyText.Width = ARTICLE_BODY_WIDTH;
			_articleBodyText.FontFamily = FontFamily.OpenSans;

			_copyrightText = InitializeText(_copyright);
			_copyrightText.FontSize = CAPTION_FONT_SIZE;
			_copyrightText.Width = ARTICLE_BODY_WIDTH;
			_copyrightText.FontFamily = FontFamily.OpenSans;
		}

		private void SetupScrollButtons()
		{
			// Shows the pressed image only while a scroll button is held down.
			_upButton.PressBegan += (sender, args) => _upButton.Highlight();
			_upButton.PressEnded += (sender, args) => _upButton.Unhighlight();
			_downButton.PressBegan += (sender, args) => _downButton.Highlight();
			_downButton.PressEnded += (sender, args) => _downButton.Unhighlight();

			_upButtonHi.Location = Point.Origin;
			_downButtonHi.Location = Point.Origin;

			_upButton.HighlightSprite = _upButtonHi;
			_downButton.HighlightSprite = _downButtonHi;

			// Scales each scroll button by SCROLL_BUTTON_SCALE before the scroll pane is created
			// with them.
			_upButton.Resize(_upButton.Height * SCROLL_BUTTON_SCALE, _upButton.Width * SCROLL_BUTTON_SCALE);
			_downButton.Resize(_downButton.Height * SCROLL_BUTTON_SCALE, _downButton.Width * SCROLL_BUTTON_SCALE);
		}

		private void SetupQuestionLayout()
		{
			SetupScrollButtons();

			// question pane
			double height = ACTIVITY_HEIGHT - _browserHeader.Height - (TOP_MARGIN*2);
			_questionScrollPane = _scrollPaneFactory.Create(ARTICLE_BODY_WIDTH, height, _upButton, _downButton);
			_questionScrollPane.Location = new Point(TOP_MARGIN, _browserHeader.Height + TOP_MARGIN/2);
			_questionScrollPane.PaneBackgroundColor = _questionPaneColor;
			_questionScrollPane.ScrollBarColor = _scrollBarColor;
			_questionScrollPane.SetSliderColor(_scrollBarSliderColor);
			_questionScrollPane.SetSliderPressedColor(_scrollBarSliderPressedColor);
			_questionScrollPane.SetSliderWidthOffset(4);
			_questionScrollPane.TouchScrollEnabled = IsTouchScreen;

			// Setup article text
			SetupArticleText();
			_questionScrollPane.AddItem(_titleText);
			_questionScrollPane.AddItem(_byLineText);
			_questionScrollPane.AddItem(_publishedDateText);
			_questionScrollPane.AddItem(_articleBodyText, 0, ARTICLE_BODY_FONT_SIZE);
			_questionScrollPane.AddItem(_copyrightText, 0, ARTICLE_BODY_FONT_SIZE);

			// questions
			var questionXStart = _questionScrollPane.X + _questionScrollPane.Width + QUESTION_COL_MARGIN;
			var questionWidth = ACTIVITY_WIDTH - questionXStart - QUESTION_COL_MARGIN;
			foreach (NbComprehensionQuestionData data in _questionDataList)
			{
				SetupQuestion(data, (uint)questionWidth);
			}

			_submitQuestionButton.ZIndex = _questionScrollPane.ZIndex + 1;
			// The submit button sits at the column's left edge, TOP_MARGIN above the bottom, drawn
			// one layer above the pane.
			_submitQuestionButton.Location = new Point(questionXStart, ACTIVITY_HEIGHT - _submitQuestionButton.Height - TOP_MARGIN);
			_questionLocation = new Point(questionXStart, _questionScrollPane.Y);
			_submitQuestionButton.Enable();
			_submitQuestionButton.PressEnded += SubmitQuestionButtonOnPressed;

			// Instruct14 is the timeout prompt chosen when all responses are in. These handlers
			// flash the submit button while it plays.
			_instruct14.Started += Instruct14OnStarted;
			_instruct14.Stopped += Instruct14OnStopped;
		}

		private void SetupQuestion(NbComprehensionQuestionData questionData, uint questionWidth)
		{
			var questionType = questionData.QuestionType;
			NewsbreakComprehensionQuestion question = null;

		    // SUPPORTING_DETAIL and SUPPORTING_DETAILS reuse the multiple-choice and
		    // multiple-correct classes, with the article's main idea passed in as well.
		    switch (questionType)
			{
				case MULTIPLE_CORRECT:
					question = new NBC_MultipleCorrect(questionData, MediaSet, Factory, questionWidth, _multipleCorrectFactory);
					break;
				case MULTIPLE_CHOICE:
					question = new NBC_MultipleChoice(questionData, MediaSet, Factory, questionWidth, _multipleCorrectFactory);
					break;
				case SUPPORTING_DETAIL:
					question = new NBC_MultipleChoice(questionData, MediaSet, Factory, questionWidth, _multipleCorrectFactory, _mainIdea);
					break;
				case SUPPORTING_DETAILS:
					question = new NBC_MultipleCorrect(questionData, MediaSet, Factory, questionWidth, _multipleCorrectFactory, _mainIdea);
					break;
				case SEQUENCE:
					question = new NBC_Sequence(questionData, MediaSet, Factory, questionWidth, _dragToOrderFactory);
					break;
			}

			// Data with an unknown type string is dropped. The question is not added, so later
			// indexes and the dot count skip it.
			if (question == null)
			{
				return;
			}

			// Each new question starts disabled and off screen. Setup case 1 and State_Question
			// bring the current one into view.
			question.ContainerSprite.Location = new Point(-1000, -1000);
			question.EnableQuestion(false);
			question.AnswerSelected += QuestionInputChanged;
		    _questions.Add(question);
		}

		private void AdvanceQuestion()
		{
			// Leaves the state unchanged when the index is already out of range.
			if (_curQuestionIndex <= -1 || _curQuestionIndex >= _questions.Count)
			{
				return;
			}

			_curQuestionAttempts = 0;
			_curQuestionIndex++;
			// _curQuestion still refers to the answered question here, so it is unsubscribed and
			// disposed before being replaced below.
			DisposeCurQuestion();

			// Past the last question, the activity goes to the closing state instead of another
			// question.
			if (_curQuestionIndex >= _questions.Count)
			{
				StateManager.GoToState(LetsGoState);
				return;
			}
            
			_curQuestion = _questions[_curQuestionIndex];
			StateManager.GoToState(QuestionState);
		}

		private void SetupFeedbackMedia()
		{  
			var questionSkill = _curQuestion.QuestionData.Skill;

			_questionIcon = InitializeGraphic(questionSkill);

			var audioName = questionSkill;
			// Because && binds tighter than ||, the voice-over switches to "mainIdea" in two
			// cases. One is when the skill is "comp_supporting_detail" and the type is
			// SupportingDetail. The other is whenever the type is SupportingDetails, whatever the
			// skill.
			if (questionSkill.Equals("comp_supporting_detail") &&
				_curQuestion.ComprehensionQuestionType == NewsbreakComprehensionQuestionType.SupportingDetail ||
				_curQuestion.ComprehensionQuestionType == NewsbreakComprehensionQuestionType.SupportingDetails)
			{
				audioName = "mainIdea";
			}

			_feedbackAudio = InitializeAudio(audioName, AudioType.VoiceOver);
		}

		private AudioSequence GetSecondIncorrectAudioSequence()
		{
			var seq = new List<IAudio>
			          {
			              _incorrectSfx,
			              GetHereCorrectAudio()
			          };

			return InitializeAudioSequence(seq.ToArray());
		}

		private IAudio GetHereCorrectAudio()
		{
			var questionType = _curQuestion.ComprehensionQuestionType ;
			// Each clip is loaded on first use and cached. SupportingDetail and Unknown share
			// instruct4, the two multiple-correct kinds share instruct10, and every other type
			// uses instruct11.
			switch (questionType)
			{
				case NewsbreakComprehensionQuestionType.SupportingDetail:
				case NewsbreakComprehensionQuestionType.Unknown:
					return _instruct4 ?? (_instruct4 = InitializeAudio("instruct4", AudioType.VoiceOver));

				case NewsbreakComprehensionQuestionType.SupportingDetails:
				case NewsbreakComprehensionQuestionType.MultipleCorrect:
					return _instruct10 ?? (_instruct10 = InitializeAudio("instruct10", AudioType.VoiceOver));

				default:
					return _instruct11 ?? (_instruct11 = InitializeAudio("instruct11", AudioType.VoiceOver));
			}
		}

		/// <summary>Gets the chose the answer audio.</summary>
		/// <returns>IAudio.</returns>
		private IAudio GetChooseAnswerAudio()
		{
			// Sequence questions get no choose-answer prompt. For other types the clip is created
			// once, and the flash handlers are attached only at creation so they are never added
			// twice.
			if (_curQuestion.ComprehensionQuestionType == NewsbreakComprehensionQuestionType.Sequence)
			{
				return null;
			}

			if (_instruct5 != null)
			{
				return _instruct5;
			}
            
			_instruct5 = InitializeAudio("instruct5", AudioType.VoiceOver);
			_instruct5.Started += ChooseAnswerAudioOnStarted;
			_instruct5.Stopped += ChooseAnswerAudioOnStopped;
			return _instruct5;
		}

		private IAudio GetChangeResponseAudio()
		{
			// A zero difference means the selection count already matches. Only the two
			// multiple-correct types get a prompt: Instruct7 for a positive difference and
			// Instruct8 for a negative one.
			var diff = _curQuestion.GetRemainingResponses();
			if (diff == 0 ||
				_curQuestion.ComprehensionQuestionType != NewsbreakComprehensionQuestionType.MultipleCorrect &&
				_curQuestion.ComprehensionQuestionType != NewsbreakComprehensionQuestionType.SupportingDetails)
			{
				return null;
			}

			if (diff > 0)
			{
				return _instruct7 ?? (_instruct7 = InitializeAudio("Instruct7", AudioType.VoiceOver));
			}
			if (diff < 0)
			{
				return _instruct8 ?? (_instruct8 = InitializeAudio("Instruct8", AudioType.VoiceOver));
			}
			return null;
		}

		private void SetTimeoutAudio()
		{
			// The timeout prompt is picked in order. A complete selection gets Instruct14, fewer
			// than two wrong attempts gets Instruct15, and after that sequence questions get
			// Instruct17 and others Instruct16.
			if (_curQuestion.GetRemainingResponses() == 0)
			{
				AudioManager.SetLastInstruction(_instruct14);
				return;
			}

			if (_curQuestionAttempts < 2)
			{
				AudioManager.SetLastInstruction(_instruct15);
				return;
			}

			AudioManager.SetLastInstruction(_curQuestion.ComprehensionQuestionType == NewsbreakComprehensionQuestionType.Sequence ? _instruct17 : _instruct16);
		}

		private void DisposeCurQuestion()
		{
			// The handler is removed before disposal so a disposed question no longer reaches
			// QuestionInputChanged.
			_curQuestion.AnswerSelected -= QuestionInputChanged;
			_curQuestion.Dispose();
		}

		private void SaveActivityData()
		{
			SetPercentageScoresData(_percentageData);
		}

		#region Event Handlers

		public override void Dispose()
		{
			// Both lists are emptied before the base class disposes.
			if (_questionDataList != null)
			{
				_questionDataList.Clear();
			}

			if (_questions != null)
			{
				_questions.Clear();
			}

			base.Dispose();
		}

		private void QuestionInputChanged(object sender, AnswerSelectedEventArgs e)
		{
			// Runs on every answer change. It refreshes the timeout prompt and highlights the
			// submit button only when the remaining response count is zero. It also shortens and
			// restarts the timeout.
			SetTimeoutAudio();

			if (_curQuestion.GetRemainingResponses() == 0)
			{
				_submitQuestionButton.Highlight();
			}
			else
			{
				_submitQuestionButton.Unhighlight();
			}

			TimeOutManager.ChangeInterval(DEFAULT_TIMEOUT);
			TimeOutManager.Restart();
		}

		private void SubmitQuestionButtonOnPressed(object sender, PressEventArgs pressEventArgs)
		{
			// A count mismatch goes to the change-answers prompt without grading or counting an
			// attempt.
			var responseDiff = _curQuestion.GetRemainingResponses();
			if (responseDiff != 0)
			{
				StateManager.GoToState(ChangeNumAnswersState);
				return;
			}

			DisableUserInput(true);
			bool correct = _curQuestion.GradeResponse();

			// Only the first submission of each question counts toward the percentage score.
			// Retries after feedback change rewards and dots but not the score.
			if (_curQuestionAttempts == 0)
			{
				var supported = GetActivitySpecific(SUPPORTED_KEY, "False");
				_useSupportedSkill = supported.Equals("True");

				var skillCategory = _useSupportedSkill ? _curQuestion.QuestionData.SupportedSkill : _curQuestion.QuestionData.Skill;
				if (!_percentageData.ContainsKey(skillCategory))
				{
					// Creates the category on its first question, so NumPossible counts first
					// attempts per skill. For example, two questions of one skill, one right first
					// time, give 1 of 2.
					_percentageData.Add(skillCategory, new ActivityPercentageData() { NumCorrect = 0, NumPossible = 0 });
				}

				_percentageData[skillCategory].NumCorrect += (short) (correct ? 1 : 0);
				_percentageData[skillCategory].NumPossible += 1;
			}

			if (correct)
			{
				// The reward depends on wrong attempts before this correct one. None gives a
				// Complete dot and a red bit, one gives Partial and green, and two or more give an
				// Incorrect dot and blue.
				switch (_curQuestionAttempts)
				{
					case 0:
						_progressDots.SetStatus(ProgressDotStatus.Complete, _curQuestionIndex);
						RewardManager.AddBoosterBit(BoosterBitColor.Red);
						break;

					case 1:
						RewardManager.AddBoosterBit(BoosterBitColor.Green);
						_progressDots.SetStatus(ProgressDotStatus.Partial, _curQuestionIndex);
						break;

					default:
						_progressDots.SetStatus(ProgressDotStatus.Incorrect, _curQuestionIndex);
						RewardManager.AddBoosterBit(BoosterBitColor.Blue);
						break;
				}

				StateManager.GoToState(CorrectState);
			}
			else
			{
				_progressDots.SetStatus(ProgressDotStatus.Incorrect, _curQuestionIndex);
				// The first wrong answer leads to FirstIncorrectState. Any later wrong answer,
				// with the count at 2 or more, leads to SecondIncorrectState, which reveals the
				// correct answers again.
				_curQuestionAttempts++;

				if (_curQuestionAttempts == 1)
				{
					StateManager.GoToState(FirstIncorrectState);
				}
				if (_curQuestionAttempts >= 2)
				{
					StateManager.GoToState(SecondIncorrectState);
				}
			}
		}

		private void ChooseAnswerAudioOnStopped(object sender, AudioEventArgs audioEventArgs)
		{
			// Hooked to instruct5 once in GetChooseAnswerAudio. The correct answers flash only
			// while that clip plays.
			_curQuestion.StopFlashingCorrectAnswers();
		}

		private void ChooseAnswerAudioOnStarted(object sender, AudioEventArgs audioEventArgs)
		{
			_curQuestion.StartFlashingCorrectAnswers();
		}

		private void Instruct14OnStarted(object sender, AudioEventArgs audioEventArgs)
		{
			_submitQuestionButton.StartFlashing();
		}

		private void Instruct14OnStopped(object sender, AudioEventArgs audioEventArgs)
		{
			_submitQuestionButton.StopFlashing();
			// The button is left highlighted after the prompt ends, matching the highlight
			// QuestionInputChanged gives when all responses are in.
			_submitQuestionButton.Highlight();
		}

		#endregion
	}
}
