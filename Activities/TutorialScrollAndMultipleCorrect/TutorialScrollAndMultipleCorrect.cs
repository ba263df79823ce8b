/*
 * Runs a tutorial activity as a numbered state machine: splash and intro videos, three scroll-pane
 * lessons on a bat passage, a guided multiple-correct question about colours, two graded bat
 * questions and an outro. Each [State] method switches on StateManager.Interaction and does one
 * step per case. Media is loaded lazily with ??, and a state ends either in a GoToState call or
 * with input enabled, so that a press handler (a paragraph word, the ready button, move-on or
 * lets-go) picks the next state. Graded presses go through OnReadyPressed, which checks the
 * selection count with IsOkayToGrade, counts _attempts, awards booster bits and goes to
 * CORRECT_STATE or INCORRECT_STATE. CorrectState then picks the next question by comparing the
 * question's text with the prompt constants. Between stages, GetNewScrollPane and AddItemToPane
 * rebuild the scroll panes, paragraph text and current question, and the fields are reassigned to
 * the new objects.
 */
using System.Collections.Generic;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Activities.ReadingAce;
using Imagine.Activities.ReadingAce.QuestionManagers;
using System;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;

namespace Imagine.Activities.TutorialScrollAndMultipleCorrect
{
	[ActivityVisibility(ReleaseLevel.development, default(ReleaseVisibility))]
	public class TutorialScrollAndMultipleCorrect : Activity
	{
		/// <summary>
		/// Number of graded wrong answers before IncorrectState stops offering a retry and shows
		/// the answers instead. OnReadyPressed increments _attempts before IncorrectState compares
		/// it, so the first wrong try (1 &lt; 2) gets another chance and the second (2) does not.
		/// </summary>
		private const int MAX_ATTEMPTS = 2;
		/// <summary>
		/// Timeouts are in seconds, and EnableUserInput multiplies them by 1000: this gives 25000
		/// ms for MULTIPLE_CORRECT_PRACTICE_2_STATE.
		/// </summary>
		private const int MEDIUM_TIMEOUT = 25;
		/// <summary>
		/// Gives 60000 ms, used while MULTIPLE_CORRECT_PRACTICE_1_STATE is current.
		/// </summary>
		private const int LONG_TIMEOUT = 60;

		/// <summary>
		/// Background colour set on every pane GetNewScrollPane builds.
		/// </summary>
		private static readonly Color PANE_COLOR = new Color(211, 233, 240);

		private const string COLOR_TEXT = "The primary colors are red, yellow, and blue.";
		/// <summary>
		/// The prompts also act as keys: CorrectState compares the current question's text with
		/// COLOR_Q1, BAT_Q1 and BAT_Q2 to choose the next state, and a text matching none of them
		/// throws there.
		/// </summary>
		private const string COLOR_Q1 = "Which <b>two</b> of the colors below are primary colors?";
		private static readonly string[] COLOR_Q1_ANSWERS = new string[] { "Red", "Green", "Yellow", "Purple", "Orange" };
		/// <summary>
		/// Each correct-answer array is a subset of its answer array, with as many entries as the
		/// prompt's bold number word: two here, two for BAT_Q1 and three for BAT_Q2.
		/// </summary>
		private static readonly string[] COLOR_Q1_CORRECT_ANSWERS = new string[] { "Red", "Yellow" };

		/// <summary>
		/// The markup bolds 'people' and 'Real'. IntroState applies UnBoldText to both, and the
		/// scroll tutorials later bold them one at a time as the word to find.
		/// </summary>
		private const string BAT_TEXT = "BATS\n\nMany <b>people</b> think that bats are creepy. But, bats can be helpful. They help us in at least two ways. They get rid of bugs. They also spread seeds for new plants.\n\nMany bats like to eat bugs. A brown bat can eat 150 mosquitoes in 15 minutes. The gray bat can eat 3,000 bugs in one night. Some people put bat houses in their backyards. They want bats in their yards. The bats help to protect their gardens from beetles and moths.\n\nOther bats spread seeds. When a bat eats fruit, seeds fall to the ground. Some of these seeds will grow into new plants.\n\nSo, bats are not all creepy. <b>Real</b> bats are more helpful than harmful.";
		private const string BAT_Q1 = "What are <b>two</b> ways that bats can be helpful?";
		private static readonly string[] BAT_Q1_ANSWERS = new string[] { "Bats get rid of bugs.", "Bats spread seed for new plants.", "Bats build houses in people’s yards.", "Bats can scare people.", "Bats fly around at night." };
		private static readonly string[] BAT_Q1_CORRECT_ANSWERS = new string[] { "Bats get rid of bugs.", "Bats spread seed for new plants." };
		/// <summary>
		/// Asked after BAT_Q1; only the question pane is rebuilt, so the bat passage stays beside
		/// it.
		/// </summary>
		private const string BAT_Q2 = "What <b>three</b> sentences support the idea that bats get rid of bugs?";
		private static readonly string[] BAT_Q2_ANSWERS = new string[] { "A brown bat can eat 150 mosquitos in 15 minutes.", "The gray bat can eat 3,000 bugs in one night.", "Bats help to protect gardens from beetles and moths.", "When a bat eats fruit, seeds fall to the ground.", "Many people think that bats are creepy." };
		private static readonly string[] BAT_Q2_CORRECT_ANSWERS = new string[] { "A brown bat can eat 150 mosquitos in 15 minutes.", "The gray bat can eat 3,000 bugs in one night.", "Bats help to protect gardens from beetles and moths." };

		/// <summary>
		/// State ids used by the [State] attributes below. The route is 1 to 6 in order; each
		/// question then goes to 10 as many times as needed and finally to 9, and 9 leads on to 7,
		/// then 8, then 11.
		/// </summary>
		protected const int SPLASH_STATE = 1;
		protected const int INTRO_STATE = 2;
		protected const int SCROLL_TUTORIAL_1_STATE = 3;
		protected const int SCROLL_TUTORIAL_2_STATE = 4;
		protected const int SCROLL_TUTORIAL_3_STATE = 5;
		protected const int MULTIPLE_CORRECT_TUTORIAL_1_STATE = 6;
		protected const int MULTIPLE_CORRECT_PRACTICE_1_STATE = 7;
		protected const int MULTIPLE_CORRECT_PRACTICE_2_STATE = 8;
		protected const int CORRECT_STATE = 9;
		protected const int INCORRECT_STATE = 10;
		protected const int OUTRO_STATE = 11;

		/// <summary>
		/// The pop-up, its text, button and blocker are built in InitializePopUp and afterwards
		/// only have their visibility toggled.
		/// </summary>
		private IRectangleSprite _popUp;
		private IRectangleSprite _popUpBlocker;
		private IText _paragraphText, _popUpText;
		/// <summary>
		/// The arrows are created in the scroll tutorials and disposed in ScrollTutorial3State;
		/// _scrollOverlay remains and sets the layer the arrows are drawn just under.
		/// </summary>
		private IGraphic _scrollOverlay, _scrollDownArrow, _scrollUpArrow;
		private IButtonSprite _readyButton, _popUpButton;
		private IVerticalScrollPane _paragraphScrollPane, _questionsScrollPane;
		/// <summary>
		/// Each narration is loaded with ?? the first time a state that uses it runs, so later
		/// states reuse the same instance. The three Sfx are loaded in SplashState without ??.
		/// </summary>
		private IAudio _clickCheckButtonAudio, _clickLetsGoAudio, _clickMoveOnAudio, _clickMoveOnTryAgainAudio, _chooseTheseAudio,
				_explainChooseAllCorrectAudio, _explainMarksAudio, _explainScrollAudio, _followDirections1Audio, _followDirections2Audio,
				_followDirections3Audio, _goFindSecondAudio, _goodJobAudio, _greatJobAudio, _thatsRightAudio, _notQuiteCorrectAudio,
				_notQuiteCorrectStillAudio, _rereadAndTryAgainAudio, _mcPractice1Audio, _mcPractice2Audio, _mcPractice3Audio, _mcPractice4Audio,
				_mcPracticeTimeoutAudio, _mcTutorial1Audio, _mcTutorial2Audio, _mcTutorial3Audio, _mcTutorial4Audio, _mcTutorial5Audio, _mcTutorial6Audio, _mcTutorial7Audio,
				_scrollTutorial1Audio, _scrollTutorial2Audio, _scrollTutorial3Audio, _scrollTutorial4Audio, _scrollTutorial5Audio, _scrollTutorial6Audio, _scrollTutorial7Audio,
				_scrollTutorialTimeoutUpAudio, _scrollTutorialTimeoutDownAudio, _clickSfx, _correctSfx, _incorrectSfx;
		private IAnimation _bannerAnim;
		private IVideo _splashVideo, _introVideo;

		/// <summary>
		/// Replaced at each stage: BAT_Q1 in IntroState, shown but disabled during the scroll
		/// tutorials, then COLOR_Q1, BAT_Q1 and BAT_Q2. These last three are graded through
		/// OnReadyPressed.
		/// </summary>
		private ReadingAceQuestion _question;
		/// <summary>
		/// Graded submissions for the current question. Set to 0 whenever a gradable question is
		/// built, and incremented in OnReadyPressed before routing.
		/// </summary>
		private int _attempts;
		/// <summary>
		/// Submissions rejected because the selection count was wrong. IsOkayToGrade escalates on
		/// the first and second, and lets the third one through to grading.
		/// </summary>
		private int _getRightNumberAttempts;
		/// <summary>
		/// The three _haveExplained flags are never reset, so each explanation plays at most once
		/// in the whole activity. _havePlayedNowGet2 is reset in MultipleCorrectPractice2State.
		/// </summary>
		private bool _haveExplainedMark, _haveExplainedScrolling, _haveExplainedNotEnoughCorrects, _havePlayedNowGet2;
		private readonly IVerticalScrollPaneFactory _scrollFactory;
		private readonly IMultipleCorrectFactory _multipleCorrectFactory;

		/// <summary>
		/// f1 builds every scroll pane in GetNewScrollPane, and f2 is handed to every
		/// RAQ_MultipleCorrect.
		/// </summary>
		public TutorialScrollAndMultipleCorrect(ActivityDependencies dependencies, IVerticalScrollPaneFactory f1, IMultipleCorrectFactory f2) : base(dependencies)
		{
			_scrollFactory = f1;
			_multipleCorrectFactory = f2;
		}

		#region Test Accessors
		/// <summary>
		/// Read-only views of private fields, for tests in a derived class.
		/// </summary>
		protected IVerticalScrollPane test_paragraphScrollPane { get { return _paragraphScrollPane; } }
		protected IVerticalScrollPane test_questionsScrollPane { get { return _questionsScrollPane; } }
		protected IButtonSprite test_readyButton { get { return _readyButton; } }
		protected IButtonSprite test_popUpButton { get { return _popUpButton; } }
		protected IText test_paragraphText { get { return _paragraphText; } }
		protected ReadingAceQuestion test_question { get { return _question; } }
		protected bool test_havePlayedMarkExplanation { get { return _haveExplainedMark; } }
		protected bool test_havePlayedNowGet2 { get { return _havePlayedNowGet2; } }
		#endregion

		#region States
		[State(SPLASH_STATE)]
		public void SplashState()
		{
			// Every state method follows this pattern: one case per step, with the default branch
			// calling RepeatInteraction instead of running a step.
			switch(StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					// The pop-up is built before any grading can happen, because IsOkayToGrade and
					// TimedOut use _popUp and _popUpButton.
					_splashVideo = _splashVideo ?? InitializeVideo("splash");
					InitializePopUp();
					break;
				case 1:
					_splashVideo.Location = new Point(0, 0);
					// The sound effects load while the splash plays; OnReadyPressed, CorrectState,
					// IncorrectState and the button handlers all use them later.
					StateManager.WaitFor(_splashVideo.Play());
					_clickSfx = InitializeAudio("clickSFX", AudioType.Sfx, AudioRequirement.SelfVoicing);
					_correctSfx = InitializeAudio("correctSFX", AudioType.Sfx, AudioRequirement.SelfVoicing);
					_incorrectSfx = InitializeAudio("incorrectSFX", AudioType.Sfx, AudioRequirement.SelfVoicing);
					break;
				case 2:
					StateManager.GoToState(INTRO_STATE);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(INTRO_STATE)]
		public void IntroState()
		{
			switch(StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					// The splash video is no longer needed once the intro starts, so it is
					// disposed and the field cleared.
					_splashVideo.SafeDispose();
					_splashVideo = null;
					_introVideo = _introVideo ?? InitializeVideo("intro");
					break;
				case 1:
					_introVideo.Location = new Point(0,0);
					StateManager.WaitFor(_introVideo.Play());
					break;
				case 2:
					// Both panes get their content here so the scroll tutorials have something on
					// screen. The question is only for display and is disabled in
					// ScrollTutorial1State.
					_paragraphScrollPane = GetNewScrollPane(350, 450, _paragraphScrollPane);
					_questionsScrollPane = GetNewScrollPane(350, 450, _questionsScrollPane);
					_scrollOverlay = _scrollOverlay ?? InitializeGraphic("scroll_overlay");
					_question = new RAQ_MultipleCorrect(MediaSet, Factory, _multipleCorrectFactory, BAT_Q1, BAT_Q1_ANSWERS, BAT_Q1_CORRECT_ANSWERS);
					StateManager.WaitFor(_question.Download());
					_paragraphText = _paragraphText ?? InitializeText(BAT_TEXT);		// Long text to see many indicators move
					_paragraphText.PassthroughEvents = true;
					_paragraphText.FontFamily = FontFamily.Serif;
					_paragraphText.FontSize = 20;
					AddItemToPane(_paragraphScrollPane, _paragraphText);
					AddItemToPane(_questionsScrollPane, _question.ContainerSprite);
					break;
				case 3:
					// Clears the bold that BAT_TEXT puts on these two words, so that only the word
					// bolded by the current tutorial stands out.
					_paragraphText.UnBoldText("Real", 1, true, true);
					_paragraphText.UnBoldText("people", 1, true, true);
					_introVideo.Visible = false;
					// The paragraph pane sits at x 30 and the question pane at x 419; both are 350
					// wide, leaving a 39-pixel gap (30 + 350 = 380, then 419).
					_paragraphScrollPane.Location = new Point(30, 51);
					_questionsScrollPane.Location = new Point(419, 51);
					_scrollOverlay.Location = new Point(0, 0);
					break;
				case 4:
					StateManager.GoToState(SCROLL_TUTORIAL_1_STATE);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(SCROLL_TUTORIAL_1_STATE)]
		public void ScrollTutorial1State()
		{
			switch(StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					_scrollTutorial1Audio = _scrollTutorial1Audio ?? InitializeAudio("scrollTutorial1", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_scrollTutorial2Audio = _scrollTutorial2Audio ?? InitializeAudio("scrollTutorial2", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_scrollTutorial3Audio = _scrollTutorial3Audio ?? InitializeAudio("scrollTutorial3", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_scrollTutorial4Audio = _scrollTutorial4Audio ?? InitializeAudio("scrollTutorial4", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_scrollTutorial5Audio = _scrollTutorial5Audio ?? InitializeAudio("scrollTutorial5", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_scrollTutorialTimeoutDownAudio = _scrollTutorialTimeoutDownAudio ?? InitializeAudio("scrollTutorialTimeoutDown", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_scrollDownArrow = _scrollDownArrow ?? InitializeGraphic("arrow");
					// The shared arrow image is turned 270 degrees to point down and placed one
					// layer below the scroll overlay.
					_scrollDownArrow.Rotate(270, true, Axis.Z);
					_scrollDownArrow.ZIndex = _scrollOverlay.ZIndex - 1;
					break;
				case 1:
					// The paragraph becomes pressable while 'Real' is bold. OnParagraphPressed
					// moves to SCROLL_TUTORIAL_2_STATE when GetTextInstanceAtPoint reports "real",
					// instance 1.
					WaitForAudio(_scrollTutorial1Audio, _scrollTutorial2Audio);
					_paragraphText.BoldText("Real", 1, true, true);
					_paragraphText.Enable();
					_paragraphText.Pressed += OnParagraphPressed;
					// Any use of the paragraph pane's scroll controls clears the tutorial
					// highlights through OnScrollPaneMove. These handlers stay attached until
					// MultipleCorrectTutorial1State removes them.
					_paragraphScrollPane.UpButton.Pressed += OnScrollPaneMove;
					_paragraphScrollPane.DownButton.Pressed += OnScrollPaneMove;
					_paragraphScrollPane.SliderButton.Pressed += OnScrollPaneMove;
					_paragraphScrollPane.SliderButton.PressBegan += OnScrollPaneMove;
					// Input is enabled at this step, so pressing the word can change state while
					// the later hint steps (arrow, highlights) have not run yet.
					EnableUserInput(15000);
					break;
				case 2:
					_scrollDownArrow.Location = new Point(155, 360);
					// Slides the arrow from y 360 to y 700 over 1000.
					StateManager.WaitFor(_scrollDownArrow.MoveTo(new Point(155, 700), 1000));
					break;
				case 3:
					_scrollDownArrow.Visible = false;
					WaitForAudio(_scrollTutorial3Audio);
					break;
				case 4:
					(_paragraphScrollPane.DownButton as IHighlightable).Highlight();
					WaitForAudio(_scrollTutorial4Audio);
					break;
				case 5:
					(_paragraphScrollPane.SliderButton as IHighlightable).Highlight();
					WaitForAudio(_scrollTutorial5Audio);
					break;
				case 6:
					// Once the hints are done, the timeout prompt becomes the scroll-down audio
					// and the question pane's controls are disabled. The state then waits for
					// OnParagraphPressed.
					AudioManager.SetLastInstruction(_scrollTutorialTimeoutDownAudio);
					_question.Disable();
					_questionsScrollPane.UpButton.Disable();
					_questionsScrollPane.DownButton.Disable();
					_questionsScrollPane.SliderButton.Disable();
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(SCROLL_TUTORIAL_2_STATE)]
		public void ScrollTutorial2State()
		{
			switch(StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					_goodJobAudio = _goodJobAudio ?? InitializeAudio("goodJob", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_scrollTutorial6Audio = _scrollTutorial6Audio ?? InitializeAudio("scrollTutorial6", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_scrollTutorial7Audio = _scrollTutorial7Audio ?? InitializeAudio("scrollTutorial7", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_scrollTutorialTimeoutUpAudio = _scrollTutorialTimeoutUpAudio ?? InitializeAudio("scrollTutorialTimeoutUp", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_scrollUpArrow = _scrollUpArrow ?? InitializeGraphic("arrow");
					// A second copy of the arrow image, rotated 90 degrees; case 2 moves it from y
					// 190 to y -150.
					_scrollUpArrow.Rotate(90, true, Axis.Z);
					_scrollUpArrow.Visible = true;
					_scrollUpArrow.ZIndex = _scrollOverlay.ZIndex - 1;
					break;
				case 1:
					WaitForAudio(_goodJobAudio, _scrollTutorial6Audio);
					// Leaves only 'people' bold and clears the down-scroll hints from the previous
					// state.
					_paragraphText.UnBoldAllText();
					_paragraphText.BoldText("people", 1, true, true);
					_scrollDownArrow.Visible = false;
					(_paragraphScrollPane.DownButton as IHighlightable).Unhighlight();
					(_paragraphScrollPane.SliderButton as IHighlightable).Unhighlight();
					EnableUserInput(15000);
					break;
				case 2:
					_scrollUpArrow.Location = new Point(240, 190);
					StateManager.WaitFor(_scrollUpArrow.MoveTo(new Point(240, -150), 1000));
					break;
				case 3:
					_scrollUpArrow.Visible = false;
					WaitForAudio(_scrollTutorial7Audio);
					break;
				case 4:
					(_paragraphScrollPane.UpButton as IHighlightable).Highlight();
					// No later case advances this state; OnParagraphPressed moves on when
					// 'people', instance 1, is pressed.
					AudioManager.SetLastInstruction(_scrollTutorialTimeoutUpAudio);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(SCROLL_TUTORIAL_3_STATE)]
		public void ScrollTutorial3State()
		{
			switch(StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					_goodJobAudio = _goodJobAudio ?? InitializeAudio("goodJob", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_clickMoveOnAudio = _clickMoveOnAudio ?? InitializeAudio("clickMoveOn", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_clickMoveOnTryAgainAudio = _clickMoveOnTryAgainAudio ?? InitializeAudio("clickMoveOnTryAgain", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					// The arrows are disposed and the paragraph handler removed, so further
					// presses on the text do nothing.
					_scrollDownArrow.SafeDispose();
					_scrollUpArrow.SafeDispose();
					_paragraphText.Pressed -= OnParagraphPressed;
					(_paragraphScrollPane.UpButton as IHighlightable).Unhighlight();
					// The ready button is created and subscribed here and reused for every graded
					// question; OnLetsGoButton removes the handler.
					_readyButton = _readyButton ?? InitializeButtonSprite("ready", null, "ready_highlight");
					_readyButton.Enable();
					_readyButton.Pressed += OnReadyPressed;
					break;
				case 1:
					WaitForAudio(_goodJobAudio);
					_readyButton.Location = new Point(375, 500);
					_readyButton.Resize(50, 50);
					// Kept hidden until MultipleCorrectTutorial1State shows it. DisableUserInput
					// also hides it each time a state starts.
					_readyButton.Visible = false;
					break;
				case 2:
					// Only move-on advances from here: OnMoveOnButton goes to
					// MULTIPLE_CORRECT_TUTORIAL_1_STATE.
					WaitForInstruction(_clickMoveOnAudio);
					ShowMoveOn();
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(MULTIPLE_CORRECT_TUTORIAL_1_STATE)]
		public void MultipleCorrectTutorial1State()
		{
			switch(StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					_mcTutorial1Audio = _mcTutorial1Audio ?? InitializeAudio("mcTutorial1", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_mcTutorial2Audio = _mcTutorial2Audio ?? InitializeAudio("mcTutorial2", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_mcTutorial3Audio = _mcTutorial3Audio ?? InitializeAudio("mcTutorial3", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_mcTutorial4Audio = _mcTutorial4Audio ?? InitializeAudio("mcTutorial4", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_mcTutorial5Audio = _mcTutorial5Audio ?? InitializeAudio("mcTutorial5", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_mcTutorial6Audio = _mcTutorial6Audio ?? InitializeAudio("mcTutorial6", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_mcTutorial7Audio = _mcTutorial7Audio ?? InitializeAudio("mcTutorial7", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_mcPracticeTimeoutAudio = _mcPracticeTimeoutAudio ?? InitializeAudio("mcPracticeTimeout", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_followDirections1Audio = _followDirections1Audio ?? InitializeAudio("followDirections1", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_followDirections2Audio = _followDirections2Audio ?? InitializeAudio("followDirections2", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_followDirections3Audio = _followDirections3Audio ?? InitializeAudio("followDirections3", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					// The scroll handlers are removed before the old paragraph pane is replaced,
					// because they are attached to that pane's buttons.
					_paragraphScrollPane.UpButton.Pressed -= OnScrollPaneMove;
					_paragraphScrollPane.DownButton.Pressed -= OnScrollPaneMove;
					_paragraphScrollPane.SliderButton.Pressed -= OnScrollPaneMove;
					_paragraphScrollPane.SliderButton.PressBegan -= OnScrollPaneMove;
					_paragraphScrollPane = GetNewScrollPane(350, 450, _paragraphScrollPane);
					_questionsScrollPane = GetNewScrollPane(350, 450, _questionsScrollPane);
					_paragraphText.SafeDispose();
					// _attempts restarts for the colour question; _getRightNumberAttempts is not
					// reset here.
					_attempts = 0;
					_question = new RAQ_MultipleCorrect(MediaSet, Factory, _multipleCorrectFactory, COLOR_Q1, COLOR_Q1_ANSWERS, COLOR_Q1_CORRECT_ANSWERS);
					StateManager.WaitFor(_question.Download());
					_paragraphText = InitializeText(COLOR_TEXT);
					_paragraphText.PassthroughEvents = true;
					_paragraphText.FontFamily = FontFamily.Serif;
					_paragraphText.FontSize = 20;
					AddItemToPane(_paragraphScrollPane, _paragraphText);
					AddItemToPane(_questionsScrollPane, _question.ContainerSprite);
					break;
				case 1:
					_paragraphScrollPane.Location = new Point(30, 51);
					_questionsScrollPane.Location = new Point(419, 51);
					_question.Layout();
					WaitForAudio(_mcTutorial1Audio, _mcTutorial2Audio);
					break;
				case 2:
					// _question is typed as ReadingAceQuestion, so a cast is needed to reach
					// FakeHighlightBoxes.
					if(_question is RAQ_MultipleCorrect)
						(_question as RAQ_MultipleCorrect).FakeHighlightBoxes();
					WaitForAudio(_mcTutorial3Audio);
					break;
				case 3:
					if(_question is RAQ_MultipleCorrect)
						(_question as RAQ_MultipleCorrect).FakeUnhighlightBoxes();
					WaitForAudio(_mcTutorial4Audio, _mcTutorial5Audio);
					break;
				case 4:
					// Draws attention to the number word in COLOR_Q1, which matches its two
					// correct answers.
					_question.Question.HighlightText("two");
					WaitForAudio(_mcTutorial6Audio);
					break;
				case 5:
					_question.Question.UnHighlightAllText();
					WaitForInstruction(_mcTutorial7Audio);
					break;
				case 6:
					// The ready button comes back only after all the narration, and from then on
					// this question is graded through OnReadyPressed like the practice questions.
					_readyButton.Visible = true;
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(MULTIPLE_CORRECT_PRACTICE_1_STATE)]
		public void MultipleCorrectPractice1State()
		{
			switch(StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					_mcPractice1Audio = _mcPractice1Audio ?? InitializeAudio("mcPractice1", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_mcPractice2Audio = _mcPractice2Audio ?? InitializeAudio("mcPractice2", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_mcPractice3Audio = _mcPractice3Audio ?? InitializeAudio("mcPractice3", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_mcPractice4Audio = _mcPractice4Audio ?? InitializeAudio("mcPractice4", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_mcPracticeTimeoutAudio = _mcPracticeTimeoutAudio ?? InitializeAudio("mcPracticeTimeout", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_goFindSecondAudio = _goFindSecondAudio ?? InitializeAudio("goFindSecond", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_clickCheckButtonAudio = _clickCheckButtonAudio ?? InitializeAudio("clickCheckButton", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					break;
				case 1:
					// Both panes and the text are rebuilt with the bat passage and BAT_Q1,
					// replacing the colour content.
					_paragraphScrollPane = GetNewScrollPane(350, 450, _paragraphScrollPane);
					_questionsScrollPane = GetNewScrollPane(350, 450, _questionsScrollPane);
					_paragraphText.SafeDispose();
					_attempts = 0;
					_question = new RAQ_MultipleCorrect(MediaSet, Factory, _multipleCorrectFactory, BAT_Q1, BAT_Q1_ANSWERS, BAT_Q1_CORRECT_ANSWERS);
					StateManager.WaitFor(_question.Download());
					_paragraphText = InitializeText(BAT_TEXT);
					_paragraphText.PassthroughEvents = true;
					_paragraphText.FontFamily = FontFamily.Serif;
					_paragraphText.FontSize = 20;
					AddItemToPane(_paragraphScrollPane, _paragraphText);
					AddItemToPane(_questionsScrollPane, _question.ContainerSprite);
					// Per-answer prompts are attached only for this question.
					// MultipleCorrectPractice2State detaches them before replacing _question.
					foreach(ISprite s in _question.AllAnswers)
						s.Pressed += OnAnswerPressed;
					_getRightNumberAttempts = 0;
					break;
				case 2:
					_paragraphScrollPane.Location = new Point(30, 51);
					_questionsScrollPane.Location = new Point(419, 51);
					_question.Layout();
					WaitForAudio(_mcPractice1Audio);
					break;
				case 3:
					WaitForAudio(_mcPractice2Audio, _mcPractice3Audio, _mcPractice4Audio);
					// After the instructions, the timeout prompt becomes mcPracticeTimeout, and
					// EnableUserInput gives this state a 60000 ms timeout.
					AudioManager.SetLastInstruction(_mcPracticeTimeoutAudio);
					_readyButton.Visible = true;
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(MULTIPLE_CORRECT_PRACTICE_2_STATE)]
		public void MultipleCorrectPractice2State()
		{
			switch(StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					// Handlers come off the old answer sprites before _question is replaced;
					// otherwise they would stay attached to those sprites.
					foreach(ISprite s in _question.AllAnswers)
						s.Pressed -= OnAnswerPressed;
					// Only the question pane is rebuilt; the bat passage from practice 1 stays in
					// the paragraph pane.
					_questionsScrollPane = GetNewScrollPane(350, 450, _questionsScrollPane);
					_havePlayedNowGet2 = false;
					_attempts = 0;
					_question = new RAQ_MultipleCorrect(MediaSet, Factory, _multipleCorrectFactory, BAT_Q2, BAT_Q2_ANSWERS, BAT_Q2_CORRECT_ANSWERS);
					StateManager.WaitFor(_question.Download());
					AddItemToPane(_questionsScrollPane, _question.ContainerSprite);
					_getRightNumberAttempts = 0;
					break;
				case 1:
					_questionsScrollPane.Location = new Point(420, 51);
					_question.Layout();
					break;
				case 2:
					// EnableUserInput turns the 15000 passed here into 25000 ms for this state.
					AudioManager.SetLastInstruction(_mcPracticeTimeoutAudio);
					_readyButton.Visible = true;
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(CORRECT_STATE)]
		public void CorrectState()
		{
			switch(StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					_greatJobAudio = _greatJobAudio ?? InitializeAudio("greatJob", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_goodJobAudio = _goodJobAudio ?? InitializeAudio("goodJob", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_thatsRightAudio = _thatsRightAudio ?? InitializeAudio("thatsRight", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_bannerAnim = _bannerAnim ?? InitializeAnimation("plane_banner");
					break;
				case 1:
					// _attempts includes this submission. At 1, the banner plays at triple speed
					// with greatJob; at 2, goodJob plays; at 3 or more, thatsRight plays.
					switch(_attempts)
					{
						case 1:
							_bannerAnim.Location = new Point(0, 0);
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
					_question.ShowCorrectAnswers();
					// _attempts can exceed 2 only after IncorrectState took its forced-answer
					// branch at 2 and the answers were then submitted once more.
					if(_attempts > 2)
						_question.FinishedMark.Visible = false;

					break;
				case 2:
					// The question text picks the route: colour to practice 1, BAT_Q1 to practice
					// 2, BAT_Q2 to the outro.
					switch(_question.Question.GetText())
					{
						case COLOR_Q1:
							StateManager.GoToState(MULTIPLE_CORRECT_PRACTICE_1_STATE);
							break;
						case BAT_Q1:
							StateManager.GoToState(MULTIPLE_CORRECT_PRACTICE_2_STATE);
							break;
						case BAT_Q2:
							StateManager.GoToState(OUTRO_STATE);
							break;
						default:
							throw new Exception("Reached the correct state on none of the three valid questions, which should be impossible");
					}
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(INCORRECT_STATE)]
		public void IncorrectState()
		{
			switch(StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					_notQuiteCorrectAudio = _notQuiteCorrectAudio ?? InitializeAudio("notQuiteCorrect", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_notQuiteCorrectStillAudio = _notQuiteCorrectStillAudio ?? InitializeAudio("notQuiteCorrectStill", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_explainMarksAudio = _explainMarksAudio ?? InitializeAudio("explainMarks", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_explainScrollAudio = _explainScrollAudio ?? InitializeAudio("explainScroll", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_explainChooseAllCorrectAudio = _explainChooseAllCorrectAudio ?? InitializeAudio("explainChooseAllCorrect", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_chooseTheseAudio = _chooseTheseAudio ?? InitializeAudio("chooseThese", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_rereadAndTryAgainAudio = _rereadAndTryAgainAudio ?? InitializeAudio("rereadAndTryAgain", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_clickMoveOnTryAgainAudio = _clickMoveOnTryAgainAudio ?? InitializeAudio("clickMoveOnTryAgain", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					break;
				case 1:
					// _attempts is 1 on the first wrong try, which selects notQuiteCorrect; later
					// tries select notQuiteCorrectStill.
					WaitForAudio(_attempts == 1 ? _notQuiteCorrectAudio : _notQuiteCorrectStillAudio);
					AudioManager.PlaySfx(_incorrectSfx);
					_question.GradeAndReport();
					_question.Disable();
					break;
				case 2:
					// With MAX_ATTEMPTS at 2, only _attempts 1 takes the retry path; at 2 the
					// correct answers are shown instead.
					if(_attempts < MAX_ATTEMPTS)
					{
						var audioSet = new List<IAudio>();
						// The explanations are queued together, and each plays once per activity.
						// The scroll note plays only if the question pane shows a scrollbar, and
						// the not-enough note only if HasOnlyButNotEnoughCorrect returns true. If
						// none applies, an empty array is passed.
						if(!_haveExplainedMark)
						{
							audioSet.Add(_explainMarksAudio);
							_haveExplainedMark = true;
						}
						if(!_haveExplainedScrolling && _questionsScrollPane.IsScrollbarVisible)
						{
							audioSet.Add(_explainScrollAudio);
							_haveExplainedScrolling = true;
						}
						if(!_haveExplainedNotEnoughCorrects && _question.HasOnlyButNotEnoughCorrect())
						{
							audioSet.Add(_explainChooseAllCorrectAudio);
							_haveExplainedNotEnoughCorrects = true;
						}
						WaitForAudio(audioSet.ToArray());
						EnableUserInput(15000);
					}
					else
					{
						// On the final attempt the correct answers are forced and narrated; the
						// learner still has to press ready to submit them.
						WaitForInstruction(_chooseTheseAudio);
						_question.ForceCorrectAnswers();
					}
					break;
				case 3:
					// The retry path waits for move-on, which OnMoveOnButton handles. The forced
					// path reopens the question and shows the ready button directly.
					if(_attempts < MAX_ATTEMPTS)
					{
						WaitForInstruction(_clickMoveOnTryAgainAudio);
						ShowMoveOn();
					}
					else
					{
						_question.Enable();
						_readyButton.Visible = true;
					}
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(OUTRO_STATE)]
		public void OutroState()
		{
			switch(StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					_clickLetsGoAudio = _clickLetsGoAudio ?? InitializeAudio("clickLetsGo", AudioType.NarrationShort, AudioRequirement.SelfVoicing);
					_question.Disable();
					break;
				case 1:
					WaitForInstruction(_clickLetsGoAudio);
					// Only the lets-go button is offered; OnLetsGoButton disposes the question and
					// detaches the ready handler.
					NavBar.EnableButton(NavBarButton.LetsGo, false);
					NavBar.LegacyShow(false, false);
					break;
				case 2:
					EnableUserInput(15000, false);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		#endregion

		#region Event Handlers
		private void OnParagraphPressed(object sender, PressEventArgs e)
		{
			// Only the two scroll-tutorial states react to a press. The word under the press is
			// compared with "real" or "people", first instance, and a match moves to the next
			// tutorial state.
			switch(StateManager.State)
			{
				case SCROLL_TUTORIAL_1_STATE:
					var info = _paragraphText.GetTextInstanceAtPoint(e.Point);
					if(info.Text == "real" && info.Instance == 1)
						StateManager.GoToState(SCROLL_TUTORIAL_2_STATE);
					break;
				case SCROLL_TUTORIAL_2_STATE:
					info = _paragraphText.GetTextInstanceAtPoint(e.Point);
					if(info.Text == "people" && info.Instance == 1)
						StateManager.GoToState(SCROLL_TUTORIAL_3_STATE);
					break;
				default:
					LoggingManager.Error("Ready button pressed from invalid state");
					break;
			}
		}

		/// <summary>
		/// A press on any scroll control clears all three highlights, whichever ones the tutorial
		/// had set.
		/// </summary>
		private void OnScrollPaneMove(object sender, PressEventArgs e)
		{
			(_paragraphScrollPane.UpButton as IHighlightable).Unhighlight();
			(_paragraphScrollPane.DownButton as IHighlightable).Unhighlight();
			(_paragraphScrollPane.SliderButton as IHighlightable).Unhighlight();
		}

		private void OnReadyPressed(object sender, PressEventArgs e)
		{
			AudioManager.PlaySfx(_clickSfx);
			// Grading is allowed from the tutorial question, both practice questions, and the
			// retry inside IncorrectState.
			switch(StateManager.State)
			{
				case MULTIPLE_CORRECT_TUTORIAL_1_STATE:
				case MULTIPLE_CORRECT_PRACTICE_1_STATE:
				case MULTIPLE_CORRECT_PRACTICE_2_STATE:
				case INCORRECT_STATE:
					if(IsOkayToGrade())
					{
						// Selecting every choice is rejected without counting an attempt:
						// followDirections3 plays and the selections are reset.
						if(_question.HasAllAnswersSelected())
						{
							AudioManager.Play(_followDirections3Audio);
							_question.ResetSelections();
						}
						else
						{
							_attempts++;
							// A bit is awarded only for a correct response that is not yet
							// Finished: one orange bit for the colour question, otherwise blue on
							// attempt 1, yellow on attempt 2 and faded after that. The else pairs
							// with the inner if.
							if(_question.IsResponseCorrect() && !_question.Finished)
								if(_question.Question.GetText() == COLOR_Q1)
									RewardManager.AddOrangeBoosterBit(1);
								else
									RewardManager.AddBoosterBit(_attempts == 1 ? BoosterBitColor.Blue : _attempts <= 2 ? BoosterBitColor.Yellow : BoosterBitColor.Faded);
							// IsResponseCorrect is checked again here to choose between
							// CORRECT_STATE and INCORRECT_STATE.
							StateManager.GoToState(_question.IsResponseCorrect() ? CORRECT_STATE : INCORRECT_STATE);
						}
					}
					break;
				default:
					LoggingManager.Error("Ready button pressed from invalid state");
					break;
			}
		}

		private void OnAnswerPressed(object sender, PressEventArgs e)
		{
			// Compares the number of selected answers with the number of correct ones. If they are
			// equal, clickCheckButton plays. If exactly one is selected, goFindSecond plays, but
			// only the first time, because _havePlayedNowGet2 then stays true.
			var numCurrentAnswers = _question.ResponseAnswers.Count;
			var numCorrectAnswers = _question.CorrectAnswers.Count;

			if(numCurrentAnswers == numCorrectAnswers)
				AudioManager.Play(_clickCheckButtonAudio);
			else if(numCurrentAnswers == 1 && !_havePlayedNowGet2)
			{
				AudioManager.Play(_goFindSecondAudio);
				_havePlayedNowGet2 = true;
			}
		}

		private void OnPopUpPressed(object sender, PressEventArgs e)
		{
			// Only hides the box; TimedOut also calls this.
			AudioManager.PlaySfx(_clickSfx);
			_popUp.Visible = false;
		}
		#endregion

		#region Utility Methods
		/// <summary>
		/// The old pane is disposed first. Callers pass in the current field and assign the result
		/// back to it, so only the new pane stays referenced.
		/// </summary>
		IVerticalScrollPane GetNewScrollPane(int width, int height, IDisposable oldPane = null)
		{
			oldPane.SafeDispose();
			// The sprites are built in the order up, down, slider, matching the factory's argument
			// order. Each gets a highlight child placed at its own origin.
			var spriteNames = new string[] { "up", "down", "slider" };
			var baseSprites = new List<IGraphic>();
			foreach(var sn in spriteNames)
			{
				var cur = InitializeGraphic("scroll_" + sn);
				cur.HighlightSprite = InitializeGraphic("scroll_" + sn + "_highlight");
				cur.HighlightSprite.ChangeParentTo(cur);
				cur.HighlightSprite.Location = new Point(0, 0);
				baseSprites.Add(cur);
			}

			var pane = _scrollFactory.Create(width, height, baseSprites[0], baseSprites[1], baseSprites[2], InitializeGraphic("scroll_backplate"), false);
			pane.PaneBackgroundColor = PANE_COLOR;
			pane.UpButton.Enable();
			pane.DownButton.Enable();
			pane.SliderButton.Enable();
			// Each scroll step moves 50, and ZIndex -1 draws the pane below sprites on higher
			// layers.
			pane.ScrollIncrement = 50;
			pane.ZIndex = -1;
			return pane;
		}

		/// <summary>
		/// The item goes at x offset 5 by default and is followed by a zero-width rectangle
		/// paddingHeight tall (40 by default), which acts as a spacer.
		/// </summary>
		void AddItemToPane(IVerticalScrollPane pane, IVisibleComponent item, int xOffset = 5, int paddingHeight = 40)
		{
			pane.AddItem(item, new Point(xOffset, 0));
			pane.AddItem(InitializeRectangleSprite(new Rect(0, 0, 0, paddingHeight)));
		}

		/// <summary>
		/// Returns false when there is nothing to grade: with no selection it shows the pop-up, and
		/// with a selection count different from CorrectAnswers.Count it plays the direction
		/// prompts.
		/// </summary>
		bool IsOkayToGrade()
		{
			if(_question.ResponseAnswers.Count == 0)
			{
				_popUp.Visible = true;
				return false;
			}
			else if(_question.ResponseAnswers.Count != _question.CorrectAnswers.Count)
			{
				// The pre-increment counts this rejection. On the first, the direction audio
				// plays; on the second, it plays and 'two' and 'three' are highlighted in the
				// prompt. From the third on, no case matches and grading goes ahead with the wrong
				// count.
				switch(++_getRightNumberAttempts)
				{
					case 1:
						AudioManager.Play(new AudioSequence(_followDirections1Audio, _followDirections2Audio));
						return false;
					case 2:
						AudioManager.Play(new AudioSequence(_followDirections1Audio, _followDirections2Audio));
						_question.Question.HighlightText("two");
						_question.Question.HighlightText("three");
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Safe to call again: ?? keeps the existing sprites, and the -= before += keeps the
		/// handler from being attached twice.
		/// </summary>
		void InitializePopUp(bool show = false)
		{
			_popUp = _popUp ?? InitializeRectangleSprite(new Rect(100, 100, 600, 400));
			_popUp.SetColor(Colors.White);
			_popUp.ZIndex = 200;
			_popUpText = _popUpText ?? InitializeText("You must answer all questions on the page before moving on. You may have to scroll down to see all questions.", _popUp);
			_popUpText.Width = 400;
			_popUpText.Center();
			// Centres the text inside the 600 by 400 box: x = 300 - 200 = 100 for the 400-wide
			// text, and y puts the text's middle at 200.
			_popUpText.Location = new Point(_popUp.Width / 2 - _popUpText.Width / 2, _popUp.Height / 2 - _popUpText.Height / 2);
			_popUpButton = _popUpButton ?? InitializeButtonSprite("ready", null, "ready_highlight", _popUp);
			_popUpButton.Enable();
			_popUpButton.Pressed -= OnPopUpPressed;
			_popUpButton.Pressed += OnPopUpPressed;
			// The button's top lines up with the text's bottom edge, at 200 plus half the text
			// height.
			_popUpButton.Location = new Point(_popUp.Width / 2 - _popUpButton.Width / 2, _popUp.Height / 2 + _popUpText.Height / 2);
			// A child of the pop-up offset by minus the pop-up's position, (-100, -100), so its
			// 800 by 600 rectangle starts at the origin. It is drawn half-transparent under the
			// box at ZIndex -1, with PassthroughEvents false.
			_popUpBlocker = _popUpBlocker ?? InitializeRectangleSprite(new Rect(-_popUp.X, -_popUp.Y, 800, 600), _popUp);
			_popUpBlocker.SetColor(Colors.White);
			_popUpBlocker.Opacity = 0.5f;
			_popUpBlocker.Enable();
			_popUpBlocker.PassthroughEvents = false;
			_popUpBlocker.ZIndex = -1;
			_popUp.Visible = show;
		}

		/// <summary>
		/// Move-on is shown through the nav bar. HideMoveOn disables it again, and DisableUserInput
		/// calls HideMoveOn every time a state starts.
		/// </summary>
		void ShowMoveOn()
		{
			NavBar.EnableButton(NavBarButton.MoveOn, false);
			NavBar.LegacyShow(false, false);
		}

		void HideMoveOn()
		{
			NavBar.DisableButton(NavBarButton.MoveOn, true);
		}
		#endregion

		#region Inherited methods
		/// <summary>
		/// Every state's first step calls this, so the ready and move-on buttons stay hidden until
		/// a later step shows them. _readyButton is null before ScrollTutorial3State.
		/// </summary>
		public override void DisableUserInput(bool hideNavBar = true)
		{
			if(_readyButton != null)
				_readyButton.Visible = false;
			HideMoveOn();
			base.DisableUserInput(hideNavBar);
		}

		public override void OnLetsGoButton()
		{
			// The null checks cover a lets-go press that comes before _question or _readyButton
			// exist.
			if(_question != null)
				_question.Dispose();
			if(_readyButton != null)
				_readyButton.Pressed -= OnReadyPressed;

			base.OnLetsGoButton();
		}

		public override void OnMoveOnButton()
		{
			AudioManager.PlaySfx(_clickSfx);
			switch(StateManager.State)
			{
				case SCROLL_TUTORIAL_3_STATE:
					StateManager.GoToState(MULTIPLE_CORRECT_TUTORIAL_1_STATE);
					break;
				// The retry stays in INCORRECT_STATE: the question is reopened and move-on hidden,
				// and the next ready press is graded from here.
				case INCORRECT_STATE:
					// Enable inputs
					_question.PrepareForNextAttempt();
					_question.Enable();
					_readyButton.Visible = true;

					// Hide moveOn button
					HideMoveOn();
					NavBar.LegacyShow(false, false);

					// Play audio
					AudioManager.Play(_rereadAndTryAgainAudio);
					AudioManager.SetLastInstruction(_mcPracticeTimeoutAudio);
					break;
				default:
					LoggingManager.Error("MoveOn button pressed from invalid state");
					break;
			}
		}

		public override void EnableUserInput(int timeOutIntervalMs = 15000, bool showNavBarMinimized = false)
		{
			// The practice states override the caller's interval: LONG_TIMEOUT (60) gives 60000 ms
			// and MEDIUM_TIMEOUT (25) gives 25000 ms. Other states keep the argument, which is
			// 15000 at every call in this class.
			int timeout;
			switch(StateManager.State)
			{
				case MULTIPLE_CORRECT_PRACTICE_1_STATE:
					timeout = LONG_TIMEOUT * 1000;
					break;
				case MULTIPLE_CORRECT_PRACTICE_2_STATE:
					timeout = MEDIUM_TIMEOUT * 1000;
					break;
				default:
					timeout = timeOutIntervalMs;
					break;
			}
			base.EnableUserInput(timeout, showNavBarMinimized);
		}
		#endregion


		public override void TimedOut(int timedOutTimes)
		{
			// A timeout closes the pop-up as if its button were pressed, click sound included,
			// before the base handling runs.
			OnPopUpPressed(_popUpButton, new PressEventArgs());
			base.TimedOut(timedOutTimes);
		}
	}
}
