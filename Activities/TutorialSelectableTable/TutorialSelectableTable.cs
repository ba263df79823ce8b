/*
 * Runs a tutorial activity that teaches a learner to answer a selectable-table question. It plays
 * a splash and an intro video, then walks through a color table one highlighted cell at a time,
 * and lets the learner try the rest of that table alone. A truck table follows as practice, with
 * correct, incorrect and outro states after it. Each [State] method is a switch on
 * StateManager.Interaction, and WaitFor/WaitForAudio hold the next step until media ends. Press
 * handlers move between states and grade answers; _question and _table are rebuilt for each
 * question, while the _haveExplained flags carry across both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.ReadingAce.QuestionManagers;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.TutorialSelectableTable
{
	/// <summary>
	/// Hidden from normal releases and shown only at the internal test level.
	/// </summary>
	[ActivityVisibility(ReleaseLevel.Test, ReleaseVisibility.Internal)]
	public class TutorialSelectableTable:Activity
	{
		#region Constants

		/// <summary>
		/// Once a question has this many graded attempts, IncorrectState stops giving hints and
		/// forces the correct answers instead.
		/// </summary>
		private const int MAX_ATTEMPTS = 2;
		/// <summary>
		/// Timeouts in seconds; EnableUserInput multiplies them by 1000, giving 25000 ms in
		/// COLOR_4_STATE and 60000 ms in TRUCK_STATE.
		/// </summary>
		private const int MEDIUM_TIMEOUT = 25;
		private const int LONG_TIMEOUT = 60;
		private static readonly Color CELL_NEUTRAL_COLOR = Colors.LightGray;
		/// <summary>
		/// Highlight points at the label or cell the narration is about; CELL_NEUTRAL_COLOR clears
		/// it again.
		/// </summary>
		private static readonly Color CELL_HIGHLIGHT_COLOR = new Color(255, 174, 127);
		private static readonly Color PANE_COLOR = new Color(211, 233, 240);
		private const string COLOR_TEXT = "The primary colors are red, yellow, and blue.\n\nWarm colors are red, yellow, and orange.\n\nCool colors are blue, purple, and green.";
		private const string COLOR_QUESTION = "Click the boxes next to each color to show which kind of color it is. A color may be of more than one kind.";
		private static readonly string[] COLOR_ROW_HEADERS = { "Red", "Purple", "Green", "Yellow", "Orange", "Blue" };
		private static readonly string[] COLOR_COL_HEADERS = { "Primary", "Warm", "Cool" };
		/// <summary>
		/// Eighteen flags, one per cell of the 6-row by 3-column color table, passed to RAQ_Table
		/// as its answer key.
		/// </summary>
		private static readonly bool[] COLOR_ANSWERS = { true, true, false, false, false, true, false, false, true, true, true, false, false, true, false, true, false, true };
		private const string TRUCK_TEXT = "Trucks\n\nTrucks carry people and things. While some trucks can carry anything, other trucks are made to do one specific job.\n\nA moving truck helps people move to a new home. It carries boxes, clothes, and furniture. Some moving trucks help people move across the country. Other moving trucks help people move in the same town.\n\nA tow truck moves cars when they get stuck. It moves cars that are out of gas. It carries cars that have been damaged in an accident. It can take these broken cars to a repair shop.\n\nA fire truck carries firefighters to a fire. It has a loud siren to tell other cars and trucks to get out of its way. It carries ladders and hoses. It might even carry water to fight the fire.\n\nThese are not the only kinds of trucks. Trucks also move other things. They bring food to the store. They take mail from the post office. They take things to trains or airplanes. Look around where you live. What trucks do you see?";
		private const string TRUCK_QUESTION = "Complete the chart to show which kind of truck is described by each statement. Click the boxes next to each statement that matches the trucks in the top row.";
		private static readonly string[] TRUCK_ROW_HEADERS = { "Takes cars to repair shop", "Has a loud siren", "Carries people and things", "Takes things to a new home" };
		private static readonly string[] TRUCK_COL_HEADERS = { "Moving Truck", "Tow Truck", "Fire Truck" };
		/// <summary>
		/// Twelve flags for the 4-row by 3-column truck table.
		/// </summary>
		private static readonly bool[] TRUCK_ANSWERS = { false, true, false, false, false, true, true, true, true, true, false, false };
		/// <summary>
		/// State ids used both as [State] keys and as cases in the press handlers' switches on
		/// StateManager.State.
		/// </summary>
		protected const int SPLASH_STATE = 1;
		protected const int INTRO_STATE = 2;
		protected const int COLOR_1_STATE = 3;
		protected const int COLOR_2_STATE = 4;
		protected const int COLOR_3_STATE = 5;
		protected const int COLOR_4_STATE = 6;
		protected const int TRUCK_STATE = 7;
		protected const int CORRECT_STATE = 8;
		protected const int INCORRECT_STATE = 9;
		protected const int OUTRO_STATE = 10;

		#endregion

		#region Variables

		/// <summary>
		/// Filled in Color1State with clips "tableTutorial1" through "tableTutorial12".
		/// </summary>
		private readonly IAudio[] _tableTutorialAudios = new IAudio[12];
		private IRectangleSprite _popUp;
		private IRectangleSprite _popUpBlocker;
		private IText _paragraphText;
		private IText _popUpText;
		private IGraphic _scrollOverlay;
		private IButtonSprite _readyButton;
		private IButtonSprite _popUpButton;
		private IVerticalScrollPane _paragraphScrollPane;
		private IVerticalScrollPane _questionsScrollPane;
		private IAudio _chooseTheseAudio;
		private IAudio _clickCheckAudio;
		private IAudio _clickLetsGoAudio;
		private IAudio _clickMoveOnTryAgainAudio;
		private IAudio _explainChooseAllCorrectAudio;
		private IAudio _explainMarksAudio;
		private IAudio _explainScrollAudio;
		private IAudio _followDirectionsAudio;
		private IAudio _goodJobAudio;
		private IAudio _greatAudio;
		private IAudio _greatJobAudio;
		private IAudio _notQuiteCorrectAudio;
		private IAudio _notQuiteCorrectStillAudio;
		private IAudio _practiceAudio;
		private IAudio _practiceTimeoutAudio;
		private IAudio _rereadAndTryAgainAudio;
		private IAudio _thatsRightAudio;
		private IAudio _tableTutorialTimeoutAudio;
		private IAudio _clickSfx;
		private IAudio _correctSfx;
		private IAudio _incorrectSfx;
		private IAnimation _bannerAnim;
		private IVideo _splashVideo;
		private IVideo _introVideo;
		private ReadingAceQuestion _question;
		private ISelectableTable _table;
		/// <summary>
		/// Set the first time each hint plays in IncorrectState and never cleared in this class, so
		/// each hint is heard at most once across both questions.
		/// </summary>
		private bool _haveExplainedMark;
		private bool _haveExplainedScrolling;
		private bool _haveExplainedNotEnoughCorrects;
		/// <summary>
		/// Reset to 0 when a question starts, raised by one on each graded ready press; picks the
		/// feedback and reward.
		/// </summary>
		private int _attempts;
		private readonly IVerticalScrollPaneFactory _scrollFactory;
		private readonly ISelectableTableFactory _tableFactory;

		#endregion

		#region Constructors

		/// <summary>
		/// f1 builds the scroll panes and f2 is handed to each RAQ_Table to build its table.
		/// </summary>
		public TutorialSelectableTable(ActivityDependencies dependencies, IVerticalScrollPaneFactory f1, ISelectableTableFactory f2):base(dependencies)
		{
			_scrollFactory = f1;
			_tableFactory = f2;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Read-only access to internal parts for subclasses.
		/// </summary>
		protected IVerticalScrollPane test_paragraphScrollPane { get { return _paragraphScrollPane; } }
		protected IVerticalScrollPane test_questionsScrollPane { get { return _questionsScrollPane; } }
		protected IButtonSprite test_readyButton { get { return _readyButton; } }
		protected IButtonSprite test_popUpButton { get { return _popUpButton; } }
		protected ReadingAceQuestion test_question { get { return _question; } }

		#endregion

		#region State Chart Methods

		[State(SPLASH_STATE)]
		public void SplashState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					// Reuses an existing video if the state is entered again.
					_splashVideo = _splashVideo ?? InitializeVideo("splash");
					break;
				case 1:
					_splashVideo.Location = new Point(0, 0);
					StateManager.WaitFor(_splashVideo.Play());

					// The click and feedback sounds load here so every later handler can play
					// them.
					_clickSfx = InitializeAudio("clickSFX", AudioType.Sfx);
					_correctSfx = InitializeAudio("correctSFX", AudioType.Sfx);
					_incorrectSfx = InitializeAudio("incorrectSFX", AudioType.Sfx);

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
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					// The splash video is finished by now, so it is released before the intro
					// loads.
					_splashVideo.SafeDispose();
					_splashVideo = null;
					_introVideo = _introVideo ?? InitializeVideo("intro");

					break;
				case 1:
					_introVideo.Location = new Point(0, 0);
					StateManager.WaitFor(_introVideo.Play());

					break;
				case 2: //building components

					// Each call disposes the pane passed in and returns a fresh one, so entering
					// this step again leaves no stale pane.
					_paragraphScrollPane = GetNewScrollPane(350, 450, _paragraphScrollPane);
					_questionsScrollPane = GetNewScrollPane(350, 450, _questionsScrollPane);
					_scrollOverlay = _scrollOverlay ?? InitializeGraphic("scroll_overlay");
					// Builds the color question; the state waits on Download before the next
					// interaction lays it out.
					_question = new RAQ_Table(MediaSet, Factory, _tableFactory, COLOR_QUESTION,
						COLOR_ROW_HEADERS, COLOR_COL_HEADERS, COLOR_ANSWERS, 36);
					StateManager.WaitFor(_question.Download());
					_paragraphText = _paragraphText ?? InitializeText(COLOR_TEXT);
					_paragraphText.PassthroughEvents =true;
					_paragraphText.FontFamily = FontFamily.Nunito;
					_paragraphText.FontSize = 20;
					// AddItemToPane also appends the bottom padding rectangle after the item.
					AddItemToPane(_paragraphScrollPane, _paragraphText);
					AddItemToPane(_questionsScrollPane, _question.ContainerSprite, 5, 5);
					// The question is an RAQ_Table here, so this gives the table whose cells and
					// labels the guided steps recolor.
					_table = GetCurrentTable();
					_readyButton = _readyButton ?? InitializeButtonSprite("ready", null, "ready_highlight");
					// Removing the handler before adding it keeps a second pass from registering
					// it twice.
					_readyButton.Pressed -= OnReadyPressed;
					_readyButton.Pressed += OnReadyPressed;
					_readyButton.Enable();
					InitializePopUp();
					break;
				case 3:
					// The ready button is placed now but stays hidden until the free attempt in
					// Color4State.
					_introVideo.Visible = false;
					_paragraphScrollPane.Location = new Point(30, 51);
					_questionsScrollPane.Location = new Point(419, 51);
					_question.Layout();
					_scrollOverlay.Location = new Point(0, 0);
					_readyButton.Location = new Point(375, 500);
					_readyButton.Resize(50, 50);
					_readyButton.Visible = false;
					break;
				case 4:
					StateManager.GoToState(COLOR_1_STATE);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(COLOR_1_STATE)]
		public void Color1State()
		{
			switch (StateManager.Interaction)

			{
				case 0:
					DisableUserInput(true);
					for (int i = 0; i < _tableTutorialAudios.Length; i++)
					{
						// With i from 0 to 11, String.Concat gives the names "tableTutorial1" to
						// "tableTutorial12".
						_tableTutorialAudios[i] = InitializeAudio(String.Concat("tableTutorial", (i + 1)), AudioType.Tutor);
					}
					break;
				case 1: //concept of table

					WaitForAudio(_tableTutorialAudios[0], _tableTutorialAudios[1]);
					break;
				case 2: //question is asking for colors they know

					_table.SelectableCells.ForEach(x => { x.SetCellColor(CELL_HIGHLIGHT_COLOR); });
					WaitForAudio(_tableTutorialAudios[2]);
					break;
				case 3: //concept of rows and columns

					_table.SelectableCells.ForEach(x => { x.SetCellColor(CELL_NEUTRAL_COLOR); });
					_table.RowLabels.ForEach(x => { x.SetCellColor(CELL_HIGHLIGHT_COLOR); });
					// Every row label is highlighted except the first, which goes back to neutral.
					_table.RowLabels[0].SetCellColor(CELL_NEUTRAL_COLOR);
					WaitForAudio(_tableTutorialAudios[3]);
					break;
				case 4:

					_table.RowLabels.ForEach(x => { x.SetCellColor(CELL_NEUTRAL_COLOR); });
					_table.ColumnLabels.ForEach(x => { x.SetCellColor(CELL_HIGHLIGHT_COLOR); });

					// Keeps the column labels highlighted for 1.5 s with no narration before the
					// next step clears them.
					StateManager.WaitFor(Delay(1500));
					break;
				case 5:

					_table.ColumnLabels.ForEach(x => { x.SetCellColor(CELL_NEUTRAL_COLOR); });
					WaitForAudio(_tableTutorialAudios[4]);
					break;
				case 6: //question is asking for primary colors

					WaitForAudio(_tableTutorialAudios[5]);
					break;
				case 7: //row: red; column: primary

					_table.RowLabels[1].SetCellColor(CELL_HIGHLIGHT_COLOR);
					WaitForInstruction(_tableTutorialAudios[6]);
					break;
				case 8:
					// Disables every cell and then enables only the highlighted one, so the
					// learner can press nothing else; the handler moves the state on.
					_table.DisableSelectableCells();
					_table.SelectableCells[0].SetCellColor(CELL_HIGHLIGHT_COLOR);
					_table.SelectableCells[0].Enable();
					_table.SelectableCells[0].CellPressed += OnColorCellPressed;
					// No override case covers this state, so the 15000 ms timeout passes through
					// unchanged.
					EnableUserInput(15000);

					break;
				default:
					StateManager.RepeatInteraction();
					break;

			}
		}

		[State(COLOR_2_STATE)]
		public void Color2State()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					_greatAudio = _greatAudio ?? InitializeAudio("great", AudioType.Tutor);

					// Clears the highlight left on the cell pressed in the previous guided step.
					_table.SelectableCells[0].SetCellColor(CELL_NEUTRAL_COLOR);
					break;
				case 1:
					WaitForAudio(_greatAudio);
					break;
				case 2: //row: yellow; column: primary

					WaitForInstruction(_tableTutorialAudios[7]);
					break;
				case 3:
					_table.DisableSelectableCells();
					_table.SelectableCells[1].SetCellColor(CELL_HIGHLIGHT_COLOR);
					_table.SelectableCells[1].Enable();
					_table.SelectableCells[1].CellPressed += OnColorCellPressed;
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(COLOR_3_STATE)]
		public void Color3State()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					// Clears the previous guided cell; RowLabels[1] stays highlighted until the
					// next step switches to RowLabels[2].
					_table.SelectableCells[1].SetCellColor(CELL_NEUTRAL_COLOR);
					break;
				case 1: //red and yellow are warm, blue is cool

					WaitForAudio(_tableTutorialAudios[8]);
					break;
				case 2: //row: blue; column: warm

					_table.RowLabels[1].SetCellColor(CELL_NEUTRAL_COLOR);
					_table.RowLabels[2].SetCellColor(CELL_HIGHLIGHT_COLOR);
					WaitForInstruction(_tableTutorialAudios[9]);
					break;
				case 3:
					_table.DisableSelectableCells();
					_table.SelectableCells[5].SetCellColor(CELL_HIGHLIGHT_COLOR);
					_table.SelectableCells[5].Enable();
					_table.SelectableCells[5].CellPressed += OnColorCellPressed;
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(COLOR_4_STATE)]
		public void Color4State()
		{
			// Names the first interaction of this state.
			const int INTERACTION_OUTTRO = 0;
			switch (StateManager.Interaction)
			{
				case INTERACTION_OUTTRO:
					DisableUserInput(true);
					// Loaded here because OnReadyPressed and OnMoveOnButton play these clips
					// during the free attempt.
					_tableTutorialTimeoutAudio = _tableTutorialTimeoutAudio ?? InitializeAudio("tableTutorialTimeout", AudioType.Tutor);
					_followDirectionsAudio = _followDirectionsAudio ?? InitializeAudio("followDirections", AudioType.Tutor);
					_table.RowLabels[2].SetCellColor(CELL_NEUTRAL_COLOR);
					_table.SelectableCells[5].SetCellColor(CELL_NEUTRAL_COLOR);
					break;
				case 1:
					// Attempts restart before the first graded press on the color question.
					_attempts = 0;
					_readyButton.Visible = true;
					_table.DisableSelectableCells();
					// Only cells not yet selected are enabled, so the three cells picked in the
					// guided steps stay locked in.
					_table.SelectableCells.Where(x => !x.IsSelected()).ToList().ForEach(x => { x.Enable(); });
					// Because the state is COLOR_4_STATE, the override turns this into a 25000 ms
					// timeout.
					EnableUserInput(15000);
					// OUTRO_STATE is 10, so this plays the eleventh and twelfth tutorial clips.
					WaitForAudio(_tableTutorialAudios[OUTRO_STATE], _tableTutorialAudios[11]);
					// Sets the timeout clip as the last instruction.
					AudioManager.SetLastInstruction(_tableTutorialTimeoutAudio);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(TRUCK_STATE )]
		public void TruckState()
		{
			switch (StateManager.Interaction)
			{
				case 0: 
					DisableUserInput(true);
					_attempts = 0;
					// Replaces both panes, which disposes the color question's panes and content.
					_paragraphScrollPane = GetNewScrollPane(350, 450, _paragraphScrollPane);
					_questionsScrollPane = GetNewScrollPane(350, 450, _questionsScrollPane);
					_question = new RAQ_Table(MediaSet, Factory, _tableFactory, TRUCK_QUESTION,
						TRUCK_ROW_HEADERS, TRUCK_COL_HEADERS, TRUCK_ANSWERS, 75);
					StateManager.WaitFor(_question.Download());
					// Always makes new text; IsOnColorQuestion and IsOnTruckQuestion tell the
					// questions apart by comparing this text.
					_paragraphText = InitializeText(TRUCK_TEXT);
					_paragraphText.PassthroughEvents = true;
					_paragraphText.FontFamily = FontFamily.Nunito;
					_paragraphText.FontSize = 20;
					AddItemToPane(_paragraphScrollPane, _paragraphText);
					// The truck table gets 40 px of bottom padding where the color table got 5.
					AddItemToPane(_questionsScrollPane, _question.ContainerSprite, 5, 40);
					_table = GetCurrentTable();
					_practiceAudio = _practiceAudio ?? InitializeAudio("practice", AudioType.Tutor);
					_practiceTimeoutAudio = _practiceTimeoutAudio ?? InitializeAudio("practiceTimeout", AudioType.Tutor);
					_readyButton.Visible = false;
					// Hides a Move On button that may still be showing from a wrong color answer.
					HideMoveOn();
					break;
				case 1: //no more tutorial, needs to answer on his own
					_paragraphScrollPane.Location = new Point(30, 51);
					_questionsScrollPane.Location = new Point(419, 51);
					_question.Layout();
					WaitForAudio(_practiceAudio);
					AudioManager.SetLastInstruction(_practiceTimeoutAudio);
					break;
				case 2:
					_readyButton.Visible = true;
					// In TRUCK_STATE the override raises this to 60000 ms.
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Plays feedback matched to the attempt count, shows the correct answers, then moves from
		/// the color question to the truck one or from the truck question to the outro.
		/// </summary>
		[State(CORRECT_STATE)]
		public void CorrectState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					_greatJobAudio = _greatJobAudio ?? InitializeAudio("greatJob", AudioType.Tutor);
					_goodJobAudio = _goodJobAudio ?? InitializeAudio("goodJob", AudioType.Tutor);
					_thatsRightAudio = _thatsRightAudio ?? InitializeAudio("thatsRight", AudioType.Tutor);
					_bannerAnim = _bannerAnim ?? InitializeAnimation("plane_banner");
					_readyButton.Visible = false;
					HideMoveOn();
					break;
				case 1:
					// One attempt gives the banner at triple speed plus "greatJob", two give
					// "goodJob", and more give "thatsRight". For example, a press after forced
					// answers makes _attempts 3.
					switch (_attempts)
					{
						case 1:
							_bannerAnim.Location = new Point(0, 0);
							_bannerAnim.SpeedRatio = 3;
							StateManager.WaitFor(_bannerAnim.Play(true));
							WaitForAudio(_greatJobAudio);
							break;
						case 2:
							WaitForAudio(_goodJobAudio);
							break;
						default:
							WaitForAudio(_thatsRightAudio);
							break;
					}
					AudioManager.PlaySfx(_correctSfx, .5f, false, false);
					_question.ShowCorrectAnswers();
					// Three or more attempts means the answers were forced, so the finished mark
					// is hidden.
					if (_attempts > 2)
					{
						_question.FinishedMark.Visible = false;
					}
					break;
				case 2:
					// The question is identified by the paragraph text it shows; any other case
					// throws.
					if (IsOnColorQuestion())
					{
						StateManager.GoToState(TRUCK_STATE);
					}
					else if (IsOnTruckQuestion())
					{
						StateManager.GoToState(OUTRO_STATE); 
					}
					else
					{
						throw new Exception("Reached the correct state on neither the color question nor the truck question, which should be impossible");
					}
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Gives feedback on a wrong answer. Under MAX_ATTEMPTS it plays any hints not yet heard
		/// and offers Move On; at the limit it fills in the correct answers and waits for a ready
		/// press.
		/// </summary>
		[State(INCORRECT_STATE)]
		public void IncorrectState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					_notQuiteCorrectAudio = _notQuiteCorrectAudio ?? InitializeAudio("notQuiteCorrect", AudioType.Tutor);
					_notQuiteCorrectStillAudio = _notQuiteCorrectStillAudio ?? InitializeAudio("notQuiteCorrectStill", AudioType.Tutor);
					_explainMarksAudio = _explainMarksAudio ?? InitializeAudio("explainMarks", AudioType.Tutor);
					_explainScrollAudio = _explainScrollAudio ?? InitializeAudio("explainScroll", AudioType.Tutor);
					_explainChooseAllCorrectAudio = _explainChooseAllCorrectAudio ?? InitializeAudio("explainChooseAllCorrect", AudioType.Tutor);
					_chooseTheseAudio = _chooseTheseAudio ?? InitializeAudio("chooseThese", AudioType.Tutor);
					_clickCheckAudio = _clickCheckAudio ?? InitializeAudio("clickCheck", AudioType.Tutor);
					_rereadAndTryAgainAudio = _rereadAndTryAgainAudio ?? InitializeAudio("rereadAndTryAgain", AudioType.Tutor);
					_rereadAndTryAgainAudio = _rereadAndTryAgainAudio ?? InitializeAudio("rereadAndTryAgain", AudioType.Tutor);
					_clickMoveOnTryAgainAudio = _clickMoveOnTryAgainAudio ?? InitializeAudio("clickMoveOnTryAgain", AudioType.Tutor);
					_readyButton.Visible = false;
					HideMoveOn();
					break;
				case 1:

					// A first miss plays "notQuiteCorrect"; any later miss plays
					// "notQuiteCorrectStill".
					WaitForAudio(_attempts == 1 ? _notQuiteCorrectAudio : _notQuiteCorrectStillAudio);
					AudioManager.PlaySfx(_incorrectSfx, .5f, false, false);
					_question.Disable();
					break;
				case 2:
					// For example, a first wrong answer on the color question has _attempts 1, so
					// it queues the marks hint and, if the pane's scrollbar shows, the scroll
					// hint.
					if (_attempts < MAX_ATTEMPTS)
					{
						var audios = new List<IAudio>();
						if (!_haveExplainedMark)
						{
							audios.Add(_explainMarksAudio);
							_haveExplainedMark = true;
						}
						if (!_haveExplainedScrolling && _questionsScrollPane.IsScrollbarVisible) 
						{
							audios.Add(_explainScrollAudio);
							_haveExplainedScrolling = true;
						}
						// The choose-all hint plays only when HasOnlyButNotEnoughCorrect is true.
						// If every hint was already heard, the array passed to WaitForAudio is
						// empty.
						if (!_haveExplainedNotEnoughCorrects && _question.HasOnlyButNotEnoughCorrect())
						{
							audios.Add(_explainChooseAllCorrectAudio);
							_haveExplainedNotEnoughCorrects = true;
						}
						WaitForAudio(audios.ToArray());
						EnableUserInput(15000);
					}
					else
					{
						// At the limit the correct answers are selected for the learner, who must
						// still press ready to submit them.
						WaitForInstruction(_chooseTheseAudio, _clickCheckAudio);
						_question.ForceCorrectAnswers();
					}
					break;
				case 3:
					if (_attempts < MAX_ATTEMPTS)
					{
						WaitForInstruction(_clickMoveOnTryAgainAudio);
						ShowMoveOn();
					}
					else
					{
						// After forcing answers the question is enabled again so the ready press
						// can grade them, which leads to CorrectState.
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
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					_clickLetsGoAudio = _clickLetsGoAudio ?? InitializeAudio("clickLetsGo", AudioType.Tutor);
					// The question is locked and only Let's Go is offered; OnLetsGoButton then
					// disposes the question.
					_question.Disable();
					_readyButton.Visible = false;
					HideMoveOn();
					break;
				case 1:
					WaitForInstruction(_clickLetsGoAudio);
					NavBar.EnableButton(NavBarButton.LetsGo, false);
					NavBar.LegacyShow(false);
					break;
				case 2:
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;

			}

		}

		#endregion

		#region Event Handling Methods

		/// <summary>
		/// Grades the current question from COLOR_4_STATE, TRUCK_STATE or INCORRECT_STATE. An
		/// unanswered, unfinished question shows the pop-up; an answer with every box selected is
		/// reset with a spoken warning and not counted.
		/// </summary>
		private void OnReadyPressed(object sender, PressEventArgs e)
		{
			AudioManager.PlaySfx(_clickSfx,.5f,false,false);
			switch (StateManager.State)
			{
				case COLOR_4_STATE:
				case TRUCK_STATE:
				case INCORRECT_STATE:
					if (_question.IsAnswered()||_question.Finished)
					{
						if (_question.HasAllAnswersSelected())
						{
							AudioManager.Play(_followDirectionsAudio);
							_question.ResetSelections();
						}
						else
						{
							// This is counted as a graded attempt even when the response is wrong.
							_attempts++;
							// A correct, unfinished response earns GetRight on attempt 1, GotRight
							// on attempt 2 and SeeSolution after that.
							if (_question.IsResponseCorrect() && !_question.Finished) //award most points if getting it right on the first try 
							{
								RewardManager.AddBoosterBit(
									_attempts == 1
										? BoosterBitColor.GetRight
										: (_attempts <= 2 ? BoosterBitColor.GotRight : BoosterBitColor.SeeSolution));
							}
							// GradeAndReport's result chooses between CorrectState and
							// IncorrectState.
							StateManager.GoToState(_question.GradeAndReport() ? CORRECT_STATE: INCORRECT_STATE);
						}
					}
					else
					{
						_popUp.Visible = true;
					}
					break;
				case CORRECT_STATE:
				default:
					LoggingManager.Error("Ready button pressed from invalid state");
					break;
			}
		}

		/// <summary>
		/// Plays the click and hides the pop-up; TimedOut also calls this to dismiss it.
		/// </summary>
		private void OnPopUpPressed(object sender, PressEventArgs e)
		{
			AudioManager.PlaySfx(_clickSfx, .5f,false,false);
			_popUp.Visible = false;
		}

		/// <summary>
		/// Moves the guided steps on: COLOR_1 to COLOR_2, COLOR_2 to COLOR_3 and COLOR_3 to
		/// COLOR_4.
		/// </summary>
		private void OnColorCellPressed(object sender, PressEventArgs e)
		{
			var cell = sender as SelectableCell;
			if (cell != null)
			{
				// Detaching first makes each guided cell advance the state only once, even if it
				// is pressed again.
				cell.CellPressed -= OnColorCellPressed;
				switch (StateManager.State)
				{
					case COLOR_1_STATE:
						StateManager.GoToState(COLOR_2_STATE);
						break;
					case  COLOR_2_STATE:
						StateManager.GoToState(COLOR_3_STATE);
						break;
					case COLOR_3_STATE:
						StateManager.GoToState(COLOR_4_STATE);
						break;
					default:
						LoggingManager.Error("OnColorCellPressed from invalid state");
						break;
				}

			}
			else
			{
				LoggingManager.Error(
					"OnRedPrimaryPressed event sent from non-SelectableCell element, which should be impossible");
			}
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Disposes oldPane and builds a width by height pane with new scroll graphics, the pane
		/// color, enabled buttons, 50-unit scroll steps and ZIndex -1 so it sits behind the other
		/// sprites.
		/// </summary>
		private IVerticalScrollPane GetNewScrollPane(int width, int height, IDisposable oldPane = null)
		{
			oldPane.SafeDispose();
			var pane = _scrollFactory.Create(width, height,
				InitializeGraphic("scroll_up"), InitializeGraphic("scroll_down"),
				InitializeGraphic("scroll_slider"), InitializeGraphic("scroll_backplate"), false);
			pane.PaneBackgroundColor = PANE_COLOR;
			pane.UpButton.Enable();
			pane.DownButton.Enable();
			pane.SliderButton.Enable();
			pane.ScrollIncrement = 50;
			pane.ZIndex = -1;
			return pane;
		}

		// Adds a padding of 0px by height to the bottom of the item being added to a pane,
		// to make room for the scrollbar & provide aesthetic space between bottom of content
		// and backplate.
		private void AddItemToPane(IVerticalScrollPane pane, IVisibleComponent item, int xOffset = 5, int paddingHeight = 40)
		{
			// The padding rectangle has zero width and paddingHeight height, so it adds scrollable
			// height without drawing anything visible.
			pane.AddItem(item, new Point(xOffset, 0));
			pane.AddItem(InitializeRectangleSprite(new Rect(0, 0, 0, paddingHeight)), 0, 0);
		}

		/// <summary>
		/// Builds the pop-up that asks for every question to be answered, hidden unless show is
		/// true; the ?? checks keep its parts from being created twice.
		/// </summary>
		private void InitializePopUp(bool show=false)
		{
			_popUp = _popUp ?? InitializeRectangleSprite(new Rect(100, 100, 600, 400));
			_popUp.SetColor(Colors.White);
			_popUp.ZIndex = 200;
			_popUpText = _popUpText?? InitializeText("You must answer all questions on the page before moving on. You may have to scroll down to see all questions.", _popUp);
			_popUpText.Width = 400;
			_popUpText.Center();
			// Centers the text in the 600 by 400 pop-up; with a width of 400 the x position is 300
			// - 200 = 100.
			_popUpText.Location = new Point(_popUp.Width/2,_popUp.Height/2) - new Point(_popUpText.Width/2,_popUpText.Height/2);

			_popUpButton = _popUpButton ?? InitializeButtonSprite("ready", null, "ready_highlight", _popUp);
			_popUpButton.Enable();
			_popUpButton.Pressed -= OnPopUpPressed;
			_popUpButton.Pressed += OnPopUpPressed;
			// The button is centered horizontally and placed just below the centered text.
			_popUpButton.Location = new Point(_popUp.Width/2-_popUpButton.Width/2, _popUp.Height/2 + _popUpText.Height/2);

			// A child of the pop-up offset by (-100,-100) and 800 by 600 in size, so it covers the
			// area around the pop-up. It is half-opaque and does not pass events through, so
			// presses cannot reach controls behind it.
			_popUpBlocker = _popUpBlocker ?? InitializeRectangleSprite(new Rect(-_popUp.X, -_popUp.Y, 800, 600), _popUp);
			_popUpBlocker.SetColor(Colors.White);
			_popUpBlocker.Opacity = .5;
			_popUpBlocker.Enable();
			_popUpBlocker.PassthroughEvents = false;
			_popUpBlocker.ZIndex = -1;
			_popUp.Visible = show;
		}

		/// <summary>
		/// Depends on _paragraphText being set whenever _question is, which holds because both are
		/// created in the same step.
		/// </summary>
		private bool IsOnColorQuestion()
		{
			return _question != null && _paragraphText.GetText() == COLOR_TEXT;
		}

		private bool IsOnTruckQuestion()
		{
			return _question != null && _paragraphText.GetText() == TRUCK_TEXT;
		}

		/// <summary>
		/// Returns null when the current question is not an RAQ_Table.
		/// </summary>
		private ISelectableTable GetCurrentTable()
		{
			if (!(_question is RAQ_Table))
			{
				return null;
			}
			return (_question as RAQ_Table).GetTable();
		}

		private void ShowMoveOn()
		{
			// Offers Move On during the wrong-answer flow; OnMoveOnButton responds to it only in
			// INCORRECT_STATE.
			NavBar.EnableButton(NavBarButton.MoveOn, false);
			NavBar.LegacyShow(false);

		}
		private void HideMoveOn()
		{
			NavBar.DisableButton(NavBarButton.MoveOn, true);
		}
		#endregion

		#region Overrides

		/// <summary>
		/// Disposes the question and detaches the ready handler before the base class handles Let's
		/// Go.
		/// </summary>
		public override void OnLetsGoButton()
		{
			if (_question!=null)
			{
				_question.Dispose();
			}
			if (_readyButton != null)
			{
				_readyButton.Pressed -= OnReadyPressed;
			}
			base.OnLetsGoButton();
		}

		/// <summary>
		/// Starts the next attempt after a wrong answer: it resets the question, shows ready again,
		/// hides Move On and sets the timeout clip for the current question.
		/// </summary>
		public override void OnMoveOnButton()
		{
			AudioManager.PlaySfx(_clickSfx, .5f, false, false);
			switch (StateManager.State)
			{
				case INCORRECT_STATE:
					_question.PrepareForNextAttempt();
					_question.Enable();
					_readyButton.Visible = true;
					HideMoveOn();
					NavBar.LegacyShow(false);
					AudioManager.Play(_rereadAndTryAgainAudio);
					AudioManager.SetLastInstruction(IsOnColorQuestion()? _tableTutorialTimeoutAudio: _practiceTimeoutAudio );
					break;
				case CORRECT_STATE:
				default:
					LoggingManager.Error("Move On button pressed from invalid state");
					break;
			}
			
		}

		/// <summary>
		/// Overrides the timeout by state: 60000 ms in TRUCK_STATE, 25000 ms in COLOR_4_STATE,
		/// otherwise the given value, such as 15000 in INCORRECT_STATE.
		/// </summary>
		public override void EnableUserInput(int timeOutIntervalMs = 15000, bool showNavBarMinimized = false)
		{
			int timeout;
			switch (StateManager.State)
			{
				case TRUCK_STATE:
					timeout = LONG_TIMEOUT*1000; //1 sec = 1000 ms
					break;
				case COLOR_4_STATE:
					timeout = MEDIUM_TIMEOUT*1000;
					break;
				default:
					timeout = timeOutIntervalMs;
					break;
			}
			
			base.EnableUserInput(timeout, showNavBarMinimized);
		}
		/// <summary>
		/// Closes any open pop-up before the base class handles the timeout.
		/// </summary>
		public override void TimedOut(int timedOutTimes)
		{
			OnPopUpPressed(_popUpButton,new PressEventArgs());
			base.TimedOut(timedOutTimes);
		}

		#endregion
	}
}
