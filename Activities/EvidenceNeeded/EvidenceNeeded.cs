/*
 * Runs an evidence-reading activity as a state machine. The student reads an article, picks the
 * sentence that states its main point, says whether the article has evidence, finds that evidence
 * and labels it as a fact, quote or statistic, and ends by approving or flagging the article with
 * a stamp. Each method marked with StateAttribute handles one state, split into numbered steps by
 * a switch on StateManager.Interaction. Button and text-choice handlers pick the next state
 * through StateManager.GoToState, often by reading the current StateManager.State. A wrong answer
 * on the whole-article questions switches the flow to a section-by-section pass, and two score
 * tallies kept across states are reported once at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Activities.EvidenceNeeded;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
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
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Colors=QuaviTix.Colors;

namespace Imagine.Activities.EvidenceNeeded
{
	/// <summary>
	/// Each state is a public method tagged with one of the STATE_ constants below; the handlers
	/// move between them only through StateManager.GoToState.
	/// </summary>
	[ProductFeatureAttribute(Product.IML)]
	[ActivityVisibility(ReleaseLevel.PBT, ReleaseVisibility.None)]
	public class EvidenceNeeded : Activity
	{
		/// <summary>
		/// State identifiers used by the StateAttribute tags and by the switches in
		/// CheckBtn_Pressed, GrayArticle and the press handlers, so a value changed here changes
		/// routing in all of those places.
		/// </summary>
		protected const int STATE_INTRO = 1;
		protected const int STATE_READARTICLE = 2;
		protected const int STATE_MAINPOINT = 3;
		protected const int STATE_CORRECTPOINT = 4;
		protected const int STATE_HASEVIDENCE = 5;
		protected const int STATE_CORRECT_NOEVIDENCE = 6;
		protected const int STATE_CORRECT_HASEVIDENCE = 7;
		protected const int STATE_FINDEVIDENCE = 8;
		protected const int STATE_TYPEOFEVIDENCE = 9;
		protected const int STATE_CORRECT_TYPE = 10;
		protected const int STATE_INCORRECT_TYPE = 11;
		protected const int STATE_FORCECORRECT_TYPE = 12;
		protected const int STATE_FINDANOTHER = 13;
		protected const int STATE_INCORRECT_EVIDENCE = 14;
		protected const int STATE_SECTIONHASEVIDENCE = 15;
		protected const int STATE_CORRECT_SECTION = 16;
		protected const int STATE_INCORRECT_SECTION = 17;
		protected const int STATE_APPROVEARTICLE = 18;
		protected const int STATE_CORRECT_APPROVAL = 19;
		protected const int STATE_INCORRECT_APPROVAL = 20;
		protected const int STATE_HINTBUTTON = 21;
		protected const int STATE_OUTRO = 22;
		protected const int STATE_STAMP = 23;
		protected const int STATE_LETSGO = 24;

		/// <summary>
		/// Layer values given to ZIndex, in ascending order: background, article text, the backdrop
		/// behind the type buttons, buttons, stamp ink, then the stamp graphic.
		/// </summary>
		const int Z_BG = 1;
		const int Z_TEXT = 2;
		const int Z_BTNBG = 3;
		const int Z_BUTTONS = 4;
		const int Z_STAMPINK = 5;
		const int Z_STAMP = 6;

		/// <summary>
		/// The two web sizes are used only in OutroState: the small size fits the miniature page
		/// shown during the outro video, and the large size is for the full page shown after it.
		/// </summary>
		const int ARTICLE_FONT_SIZE = 19;
		const int TITLE_FONT_SIZE = 20;
		const int AUTHOR_FONT_SIZE = 20;
		const int SMALLWEB_FONT_SIZE = 5;
		const int LARGEWEB_FONT_SIZE = 16;
		const int MARGIN_X = 25;
		const int MARGIN_Y = 12;

		/// <summary>
		/// Seconds allowed per word when sizing the reading timeout in ReadArticleState; for
		/// example, a 300-word article gives 300 * 0.7 = 210 seconds, scaled by
		/// Constants.TIME_MILLISEC_PER_SEC.
		/// </summary>
		const double SEC_PER_WORD = 0.7;
		/// <summary>
		/// Skill keys for the two score tallies; CompileAndSendScores uses them as dictionary keys
		/// and leaves out any skill with no possible points.
		/// </summary>
		const string EVIDENCE_SKILL_NAME = "identify_evidence";
		const string TYPE_SKILL_NAME = "identify_evidence_type";

		/// <summary>
		/// The Test_ properties expose private state to subclasses as read-only views; the fields
		/// behind them are declared on the same lines or further down.
		/// </summary>
		protected ISelectableText Test_selText { get { return _selText; } } ISelectableText _selText;
		protected ISelectableTextFactory Test_selTextFactory { get { return _selTextFactory; } }
		protected IGraphic Test_checkBtn { get { return _checkBtn; } } IGraphic _checkBtn;
		protected IGraphic Test_evBtn { get { return _evBtn; } } IGraphic _evBtn;
		protected IGraphic Test_noevBtn { get { return _noevBtn; } } IGraphic _noevBtn;
		protected IGraphic Test_statBtn { get { return _statBtn; } } IGraphic _statBtn;
		protected IGraphic Test_quoteBtn { get { return _quoteBtn; } } IGraphic _quoteBtn;
		protected IGraphic Test_factBtn { get { return _factBtn; } } IGraphic _factBtn;
		protected IGraphic Test_hintBtn { get { return _hintBtn; } } IGraphic _hintBtn;

		/// <summary>
		/// Built fresh in CompileAndSendScores from whichever tallies have possible points.
		/// </summary>
		Dictionary<string, ActivityPercentageData> _scoreResponses;
		/// <summary>
		/// Points for finding evidence. Each section adds 2 possible points, either one at a time
		/// as a section is handled or all at once for an article without evidence.
		/// </summary>
		ActivityPercentageData _evidenceScore;
		/// <summary>
		/// Points for naming the evidence type correctly: 2 possible points for each piece of
		/// evidence that reaches TypeOfEvidenceState.
		/// </summary>
		ActivityPercentageData _typeScore;
		/// <summary>
		/// Result of the most recent Check press, read by the state it routes to.
		/// </summary>
		bool _correct;
		/// <summary>
		/// False from IntroState onward and set true for good by IncorrectEvidenceState; it changes
		/// scoring, graying and which state follows a type answer.
		/// </summary>
		bool _sectionBySection;
		/// <summary>
		/// True when the last answer was No Evidence or Evidence Needed. It selects the stamp ink,
		/// the approval audio and whether CorrectSectionState moves on to the next section or to
		/// type checking.
		/// </summary>
		bool _noEvidenceClicked;
		/// <summary>
		/// Text of the choice the student just selected, or an empty string after a deselect or a
		/// No Evidence press; it is the key for the evidence and type lookups.
		/// </summary>
		string _selection;
		/// <summary>
		/// Count of evidence pieces that have reached the type question. TypeOfEvidenceState
		/// increments it, and CorrectTypeState and ForceCorrectTypeState read it to decide whether
		/// to ask for another piece.
		/// </summary>
		int _evidenceFound;
		/// <summary>
		/// Answers given to the current question. Several states reset it to 0, and the press
		/// handlers increment it before routing, so a value of 1 means a first-try answer.
		/// </summary>
		int _attempts;
		/// <summary>
		/// Index of the current section in the flattened section order shared by _allSections,
		/// _allEvidence, _allTypes and SectionContainsEvidence.
		/// </summary>
		int _section;
		EvidenceType _selectedType;

		protected string Test_selection { get { return _selection; } }
		protected EvidenceNeededData Test_data { get { return _data; } } readonly EvidenceNeededData _data;
		protected List<string> Test_allSection { get { return _allSections; } }
		protected List<string> Test_allEvidence { get { return _allEvidence; } }
		protected List<EvidenceType> Test_allTypes { get { return _allTypes; } }
		protected Dictionary<string, EvidenceType> Test_evidenceTypes { get { return _evidenceTypes; } }
		protected int Test_evidenceFound { get { return _evidenceFound; } }
		protected bool Test_noEvidenceClicked { get { return _noEvidenceClicked; } }

		/// <summary>
		/// Maps both section text and evidence text to their evidence type, with Unknown for
		/// sections without evidence. It is built once by BuildEvidenceDictionary, so every section
		/// text and evidence text must be distinct, because Dictionary.Add throws on a repeated
		/// key.
		/// </summary>
		Dictionary<string, EvidenceType> _evidenceTypes;
		/// <summary>
		/// Holds indices into the flattened section order of evidence already typed in
		/// whole-article mode; IncorrectEvidenceState and AdvanceSection skip those sections.
		/// </summary>
		List<int> _doneSections; // Don't re-setup sections once they've been gone thru
		/// <summary>
		/// Section texts in flattened order, built only when section-by-section mode starts.
		/// </summary>
		List<string> _allSections;
		/// <summary>
		/// Evidence text for each section in flattened order, with null where a section has none,
		/// so a section's index here matches its index in _allSections.
		/// </summary>
		List<string> _allEvidence;
		/// <summary>
		/// Evidence type for each section in the same order, with Unknown for sections without
		/// evidence; HintBtnOnPressed reads it in section-by-section mode.
		/// </summary>
		List<EvidenceType> _allTypes;
		readonly ISelectableTextFactory _selTextFactory;

		IAudio _instruct1;
		IVideo _titleVid;
		IVideo _introVid;
		IVideo _outroVid;
		IText _author;
		IText _title;
		IRectangleSprite _bg;
		IAudio _instruct4;
		int _readingTimeout;
		IAudio _instruct5_6;
		IAudio _instruct7;
		IAudio _instruct8;
		IAudio _instruct7_8;
		IAudio _instruct28;
		IAudio _instruct24;
		IAudio _instruct29;
		IAudio _instruct41;
		IAudio _instruct31;
		IAudio _instruct32;
		IAudio _instruct33;
		IGraphic _btnBG;
		/// <summary>
		/// Holds the wait handle from the latest PlayInstruction call so a step can choose whether
		/// to block on it.
		/// </summary>
		WaitEvent waitEvents;
		bool _typeBtnsInit;
		IAudio _instruct34_35;
		IAudio _instruct36;
		/// <summary>
		/// The type button most recently pressed wrongly, so the incorrect-type states can gray and
		/// disable it.
		/// </summary>
		EvidenceType _clickedTypeBtn;
		IAudio _answer;
		IAudio _ansFact;
		IAudio _ansQuote;
		IAudio _ansStat;
		EvidenceType _correctType;
		IAudio _instruct40;
		IAudio _instruct30;
		IAudio _instruct38;
		IAudio _instruct15;
		IAudio _instruct16;
		IAudio _instruct15_16;
		IAudio _instruct18;
		IAudio _instruct19;
		IAudio _instruct20;
		IAudio _instruct21;
		IAudio _instruct22_24;
		IGraphic _stampInk;
		IGraphic _stamp;
		IAudio _instruct23_25;
		IAudio _hintFact;
		IAudio _hintQuote;
		IAudio _hintStat;
		IAudio _hintNone;
		/// <summary>
		/// Whichever hint clip HintButtonState picked for the current evidence type.
		/// </summary>
		IAudio _hintAudio;
		IAudio _stampsfx;
		IGraphic _website;
		IAudio _instruct27;
		IText _webText;
		IAudio _letsgo;


		/// <summary>
		/// Highlight colours: steel blue marks the main-point selection, light steel blue marks the
		/// confirmed main point afterwards, green marks a selection, light goldenrod marks the
		/// active section, and light green marks accepted evidence.
		/// </summary>
		readonly QuaviTix.Color MAINPOINT_SELECT_COLOR = Colors.SteelBlue;
		readonly QuaviTix.Color MAINPOINT_COLOR = Colors.LightSteelBlue;
		readonly QuaviTix.Color SELECTION_COLOR = Colors.Green;
		readonly QuaviTix.Color SECTION_COLOR = Colors.LightGoldenrod;
		readonly QuaviTix.Color EVIDENCE_COLOR = Colors.LightGreen;

		//==================================================================================================================
		//	Activity
		//
		//	One Activity object per activity.  
		//==================================================================================================================

		public EvidenceNeeded(ActivityDependencies dependencies, ISelectableTextFactory selText)
			: base(dependencies)
		{
			// The factory is kept because ReadArticleState builds the selectable text only after
			// the full article string is assembled.
			_selTextFactory = selText;
			try
			{
				// _data is readonly, so this is its only assignment. If the provider throws its
				// data exception, the message is logged and _data stays null.
				_data = new EvidenceNeededDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
			}
			catch (EvidenceNeededDataProvider.EvidenceNeededDataException ex)
			{
				LoggingManager.Error(ex.Message);
			}
		}

		/// <summary>
		/// State0 is the Intro, which only plays once.
		/// This is the only state that should use "First-Time-Ever" audio.
		/// In addition, there should be no duplicate audio in this state and others (State1, for example).
		/// </summary>
		[StateAttribute(STATE_INTRO)]
		public void IntroState()
		{
			// Each step does one job, and a WaitFor holds the step until the awaited video, audio
			// or delay finishes; steps past the last case fall through to RepeatInteraction.
			switch (StateManager.Interaction)
			{
				case 0:
					// Starts every run in whole-article mode; only IncorrectEvidenceState turns
					// section-by-section mode on.
					_sectionBySection = false;
					_titleVid = InitializeVideo("titleVid");
					_instruct1 = InitializeAudio("instruct1");
					break;
				case 1:
					_titleVid.Visible = true;
					_titleVid.Location = Point.Origin;
					break;
				case 2:
					// The title video and the first instruction are both waited on in this step,
					// so the state moves on only when both have finished.
					StateManager.WaitFor(_titleVid.Play());
					WaitForAudio(_instruct1);
					break;
				case 3:
					StateManager.WaitFor(Delay(1000));
					break;
				case 4:
					// The title video is disposed before the intro video is loaded, so only one
					// video object is alive at a time.
					_titleVid.SafeDispose();
					break;
				case 5:
					_introVid = InitializeVideo("introVid");
					break;
				case 6:
					_introVid.Location = Point.Origin;
					_introVid.Visible = true;
					break;
				case 7:
					StateManager.WaitFor(_introVid.Play());
					break;
				case 8:
					_introVid.SafeDispose();
					break;
				case 9:
					// After the intro, control always goes to reading the article.
					StateManager.GoToState(STATE_READARTICLE);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// State 2 is the readming of the article, which is done three times.
		/// This is an ideal state to use To-Be-Continued audio.
		/// </summary>
		[StateAttribute(STATE_READARTICLE)]
		public void ReadArticleState()
		{
			switch (StateManager.Interaction)
			{
				// Step 0 only creates objects and step 1 lays them out, because sizes such as
				// _title.Height are used for placement in step 1.
				case 0:
					_instruct1.SafeDispose(); //just in case player refreshed during ToBeContinued audio
					_instruct4 = InitializeAudio("instruct4");
					// A white full-screen rectangle behind the article text, set up in step 1.
					_bg = InitializeRectangleSprite(new Rect(0, 0, Constants.WIDTH, Constants.HEIGHT), null);
					_checkBtn = InitializeGraphic("checkBtn");
					_checkBtn.HighlightSprite = InitializeGraphic("checkBtn_hi");
					_title = InitializeText(_data.Title, TITLE_FONT_SIZE);
					_author = InitializeText(_data.Author, AUTHOR_FONT_SIZE);
					// Joins the intro and every paragraph with a blank line between them; for an
					// intro "A" and paragraphs "B" and "C" the result is "A\n\nB\n\nC". This one
					// string is what the selectable text shows and what later highlight and gray
					// calls search.
					var fullText = _data.Paragraphs.Aggregate(_data.IntroParagraph, (current, p) => current + string.Format("\n\n{0}", p.Text));      //displayed text
					// Total words times SEC_PER_WORD, converted to milliseconds with
					// Constants.TIME_MILLISEC_PER_SEC. Step 3 waits a third of this before
					// enabling Check, and step 4 uses the full value as the input timeout.
					_readingTimeout = (int)(fullText.SplitWords().Length * SEC_PER_WORD * Constants.TIME_MILLISEC_PER_SEC);
					_selText = _selTextFactory.Create(fullText);
					// Both tallies start at zero here, so nothing scored before this state carries
					// into the final report.
					_evidenceScore = new ActivityPercentageData { NumCorrect = 0, NumPossible = 0 };
					_typeScore = new ActivityPercentageData { NumCorrect = 0, NumPossible = 0 };
					break;
				case 1:
					// The cue point named "checkBtn" in this clip starts the Check button
					// flashing, and the clip's stop event in AudioManager_AudioStopped ends it.
					_instruct4.CuePointReached += CuePointReached;
					_bg.SetColor(Colors.White);
					_bg.ZIndex = Z_BG;
					_bg.Visible = true;

					_checkBtn.Visible = true;
					_checkBtn.Resize(0.65);
					_checkBtn.HighlightSprite.Resize(0.65);
					// Centres the Check button horizontally and places it 15 pixels above the
					// bottom edge; the highlight sprite is scaled to the same 0.65 so the two
					// match.
					_checkBtn.Location = new Point((Constants.WIDTH / 2) - (_checkBtn.Width / 2), Constants.HEIGHT - _checkBtn.Height - 15);
					_checkBtn.ZIndex = Z_BUTTONS;
					// Check stays disabled and gray until step 4, which forces the student to
					// spend at least a third of the reading time first.
					_checkBtn.Disable();
					_checkBtn.Gray();
					_checkBtn.PressBegan += Btn_PressBegan;
					_checkBtn.PressEnded += Btn_PressEnded;
					_checkBtn.Pressed += CheckBtn_Pressed;

					_title.Location = new Point(MARGIN_X, MARGIN_Y);
					_title.ZIndex = Z_TEXT;
					_title.Visible = true;
					_title.FontFamily = FontFamily.Quicksand_Bold;

					// Title, author and article are stacked top to bottom; each is placed from the
					// previous one's location and height.
					_author.Location = _title.Location + new Point(0, _title.Height);
					_author.ZIndex = Z_TEXT;
					_author.Visible = true;
					_author.FontFamily = FontFamily.Quicksand_Light;

					_selText.Disable();
					_selText.TextObject.FontSize = ARTICLE_FONT_SIZE;
					_selText.TextObject.Location = _author.Location + new Point(0, _author.Height + MARGIN_Y);
					_selText.TextObject.ZIndex = Z_TEXT;
					_selText.TextObject.Visible = true;
					_selText.TextObject.Width = Constants.WIDTH - 2 * MARGIN_X;

					// Only the intro's sentences become choices at this point, so the main point
					// the student later picks must be one of them.
					AddSentencesAsChoices(_data.IntroParagraph);
					_selText.Toggle = true;
					_selText.HighlightColor = MAINPOINT_SELECT_COLOR;
					// The same ChoicePressed handler keeps the selection and the Check button in
					// sync until IncorrectEvidenceState swaps it for SelTextOnEvidencePressed.
					_selText.ChoicePressed += SelTextOnChoicePressed;

					break;
				case 2:
					WaitForInstruction(_instruct4);
					break;
				case 3:
					// For example, a 210-second reading timeout makes this a 70-second wait.
					StateManager.WaitFor(Delay(_readingTimeout / 3));
					break;
				case 4:
					_checkBtn.Ungray();
					_checkBtn.Enable();
					EnableUserInput(timeOutIntervalMs: _readingTimeout);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// State 3 is the "Find the Main Point" state where students must click on the headline that states the article's main point.
		/// </summary>
		[StateAttribute(STATE_MAINPOINT)]
		public void MainPointState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// The first-ever run hears instruct5; later runs hear instruct6.
					_instruct5_6 = InitializeAudio(IsFirstTimeEver ? "instruct5" : "instruct6");
					// Grays every body paragraph and leaves the intro readable, then outlines the
					// intro so the student knows where to look.
					GrayUnusedParagraphs(_data.IntroParagraph);
					_selText.TextObject.BackdropHighlight(_data.IntroParagraph, 1, SECTION_COLOR);
					// Check is gray again until a sentence is chosen; SelTextOnChoicePressed
					// re-enables it through GrayOrShowCheckBtn.
					_checkBtn.Gray();
					_checkBtn.Disable();
					break;
				case 1:
					_selText.Enable();
					AudioManager.PlayInstruction(_instruct5_6);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// State 4 is the "Was this the correct Main Point?" state.
		/// </summary>
		[StateAttribute(STATE_CORRECTPOINT)]
		public void CorrectPointState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					_instruct7_8 = InitializeAudio(_correct ? "instruct7" : "instruct8"); //reuse instruct7_8
					// The matching clip is also kept in _instruct7 or _instruct8. _instruct7 is
					// reused with the ?? pattern in later states, so it is not loaded a second
					// time.
					if (_correct)
					{
						_instruct7 = _instruct7_8 = InitializeAudio("instruct7");
					}
					else
					{
						_instruct8 = _instruct7_8 = InitializeAudio("instruct8");
					}
					break;
				case 1:
					// A correct pick earns a green booster. A wrong pick is replaced by the real
					// main point, selected programmatically, so the student sees the answer while
					// the audio plays.
					if (_correct)
					{
						//give reward
						RewardManager.AddBoosterBit(BoosterBitColor.Green);
					}
					else
					{
						_selText.ClearSelections();
						_selText.SelectChoice(_data.MainPoint, 1);
						GrayArticle();
					}

					WaitForAudio(_instruct7_8);
					break;
				case 2:
					// Removes the intro sentences as choices so they cannot be selected during the
					// evidence questions.
					_selText.RemoveAllChoices();
					StateManager.WaitFor(Delay(1000));
					break;
				case 3:
					StateManager.GoToState(STATE_HASEVIDENCE);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// State 5 is the "does the article have evidence?" state where students must choose between "No Evidence!" and "Find Evidence!" buttons
		/// </summary>
		[StateAttribute(STATE_HASEVIDENCE)]
		public void HasEvidenceState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_evBtn = InitializeGraphic("evidenceBtn");
					_evBtn.HighlightSprite = InitializeGraphic("evidenceBtn_hi");
					_noevBtn = InitializeGraphic("noEvidenceBtn");
					_noevBtn.HighlightSprite = InitializeGraphic("noEvidenceBtn_hi");
					_instruct28 = InitializeAudio("instruct28");
					break;
				case 1:
					// The "evBtn" and "noevBtn" cue points in this clip flash the two buttons in
					// turn.
					_instruct28.CuePointReached += CuePointReached;
					_selText.ClearSelections();
					_selText.TextObject.UnHighlightAllText();
					// Swaps the intro's section outline for a main-point outline, so the confirmed
					// main point stays marked for the rest of the activity.
					_selText.TextObject.BackdropUnhighlight(_data.IntroParagraph, 1);
					_selText.TextObject.BackdropHighlight(_data.MainPoint, 1, MAINPOINT_COLOR);
					GrayArticle();

					_checkBtn.Disable();
					_checkBtn.Hide();
					_evBtn.Visible = true;
					_evBtn.ZIndex = Z_BUTTONS;
					_evBtn.Resize(0.68);
					_evBtn.HighlightSprite.Resize(0.68);
					_noevBtn.Visible = true;
					_noevBtn.ZIndex = Z_BUTTONS;
					_noevBtn.Resize(0.68);
					_noevBtn.HighlightSprite.Resize(0.68);

					// Places the two buttons side by side, meeting at the horizontal centre, 477
					// pixels down.
					_evBtn.Location = new Point(Constants.WIDTH / 2 - _evBtn.Width, 477);
					_noevBtn.Location = new Point(Constants.WIDTH / 2, 477);

					_evBtn.PressBegan += Btn_PressBegan;
					_evBtn.PressEnded += Btn_PressEnded;
					// Both press handlers check StateManager.State and act only in
					// STATE_HASEVIDENCE. The No Evidence handler is later swapped out when the
					// flow moves to section-by-section mode.
					_evBtn.Pressed += EvStampOnPressed;
					_noevBtn.PressBegan += Btn_PressBegan;
					_noevBtn.PressEnded += Btn_PressEnded;
					_noevBtn.Pressed += NoStamp_Article_OnPressed;
					break;
				case 2:
					WaitForInstruction(_instruct28);
					_evBtn.Enable();
					_noevBtn.Enable();
					//Count up the potential points in the article
					if (!ArticleContainsEvidence())
					{
						// For an article without evidence, every possible evidence point is
						// counted here, 2 per section; for example, 3 paragraphs of 2 sections
						// each give 12. Articles with evidence add their possible points later,
						// section by section.
						_evidenceScore.NumPossible = (short)(_data.Paragraphs.SelectMany(p => p.Sections).Count() * 2); //(sections * 2 points) per section, no evidence here
					}

					break;
				case 3:
					// Waits for the student's button press, with a 15-second input timeout.
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// State 6 is the "You're correct, there is no evidence here!" state
		/// </summary>
		[StateAttribute(STATE_CORRECT_NOEVIDENCE)]
		public void CorrectNoEvidenceState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					_evBtn.Hide();
					_noevBtn.Hide();
					// Cuts off instruct28 if the student answered while it was still playing.
					AudioManager.InterruptAllAudio();
					_instruct24 = InitializeAudio("instruct24");
					break;
				case 1:
					RewardManager.AddBoosterBit(BoosterBitColor.Green);
					WaitForAudio(_instruct24);
					break;
				case 2:
					// A correct No Evidence answer on an article without evidence earns every
					// point counted in HasEvidenceState.
					_evidenceScore.NumCorrect = _evidenceScore.NumPossible; //won the stated number of evidence points
					// Selects the Evidence Needed stamp ink; StampState then goes straight to the
					// final state because the article has no evidence.
					_noEvidenceClicked = true;
					StateManager.GoToState(STATE_STAMP);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// State 7 is the "You're correct, there is evidence here!" state.
		/// </summary>
		[StateAttribute(STATE_CORRECT_HASEVIDENCE)]
		public void CorrectHasEvidenceState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Cuts off instruct28 if the student answered while it was still playing.
					AudioManager.InterruptAllAudio();
					// Loads instruct7 only if CorrectPointState has not already done so.
					_instruct7 = _instruct7 ?? InitializeAudio("instruct7");
					_instruct29 = InitializeAudio("instruct29");
					_instruct41 = InitializeAudio("instruct41");
					break;
				case 1:
					_evBtn.Hide();
					_noevBtn.Hide();
					_evBtn.Disable();
					_noevBtn.Disable();
					_checkBtn.Disable();
					_checkBtn.Gray();
					_checkBtn.Visible = true;

					// Starts an empty record of typed evidence; TypeOfEvidenceState adds to it and
					// section-by-section mode skips whatever it holds.
					_doneSections = new List<int>();

					// Every section's evidence text and sentences become choices. The evidence is
					// added first, and AddSentencesAsChoices skips any sentence already inside a
					// choice, so each piece of evidence stays one selectable unit.
					foreach (var section in _data.Paragraphs.SelectMany(p => p.Sections))
					{
						AddSectionAsChoices(section);
					}
					_selText.HighlightColor = SELECTION_COLOR;
					_selText.Enable();

					// Resets the evidence count and builds the per-section evidence list that the
					// section checks use.
					_evidenceFound = 0;
					InitAllEvidenceList();

					//give reward
					RewardManager.AddBoosterBit(BoosterBitColor.Green);
					WaitForAudio(_instruct7, _instruct29);
					break;
				case 2:
					// FindEvidenceState only enables input; the Check button handler then decides
					// between type checking and the section-by-section pass.
					WaitForInstruction(_instruct41);
					break;
				case 3:
					StateManager.GoToState(STATE_FINDEVIDENCE);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// State 8 is the "Find where the evidence is in the article" state.
		/// </summary>
		[StateAttribute(STATE_FINDEVIDENCE)]
		public void FindEvidenceState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Waits for a selection and a Check press, with a 15-second input timeout.
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// State 9 will check if the student has chosen the correct type of evidence here (fact, statistic, or quote) 
		/// </summary>
		[StateAttribute(STATE_TYPEOFEVIDENCE)]
		public void TypeOfEvidenceState()
		{
			// Scale shared by the three type buttons and their highlight sprites.
			const double BTN_SCALE = 0.5;
			double y;
			int index;

			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					_selText.Disable();
					_checkBtn.Disable();
					_noevBtn.Disable();
					// The ?? pattern loads each clip only once across repeated visits to this
					// state.
					_instruct7 = _instruct7 ?? InitializeAudio("instruct7");
					_instruct31 = _instruct31 ?? InitializeAudio("instruct31");
					_instruct32 = _instruct32 ?? InitializeAudio("instruct32");
					_instruct33 = _instruct33 ?? InitializeAudio("instruct33");

					if (!_typeBtnsInit)
					{
						_statBtn = InitializeGraphic("statBtn");
						_quoteBtn = InitializeGraphic("quoteBtn");
						_factBtn = InitializeGraphic("factBtn");

						_statBtn.HighlightSprite = InitializeGraphic("statBtn_hi");
						_quoteBtn.HighlightSprite = InitializeGraphic("quoteBtn_hi");
						_factBtn.HighlightSprite = InitializeGraphic("factBtn_hi");

						_btnBG = InitializeGraphic("buttonsBG");
					}
					break;
				case 1:
					if (!_typeBtnsInit)
					{
						_factBtn.Resize(BTN_SCALE);
						_quoteBtn.Resize(BTN_SCALE);
						_statBtn.Resize(BTN_SCALE);
						_factBtn.HighlightSprite.Resize(BTN_SCALE);
						_quoteBtn.HighlightSprite.Resize(BTN_SCALE);
						_statBtn.HighlightSprite.Resize(BTN_SCALE);

						// Splits the leftover width equally on both sides so the three buttons sit
						// centred in a row; for three 200-pixel buttons the left margin is
						// (Constants.WIDTH - 600) / 2.
						var margin = (Constants.WIDTH - _factBtn.Width - _quoteBtn.Width - _statBtn.Width) / 2;
						_factBtn.Location = new Point(margin, 0);
						_quoteBtn.Location = new Point(_factBtn.X + _factBtn.Width, 0);
						_statBtn.Location = new Point(_quoteBtn.X + _quoteBtn.Width, 0);

						_factBtn.ZIndex = Z_BUTTONS;
						_quoteBtn.ZIndex = Z_BUTTONS;
						_statBtn.ZIndex = Z_BUTTONS;

						_factBtn.PressBegan += Btn_PressBegan;
						_factBtn.PressEnded += Btn_PressEnded;
						_factBtn.Pressed += _factBtn_Pressed;
						_quoteBtn.PressBegan += Btn_PressBegan;
						_quoteBtn.PressEnded += Btn_PressEnded;
						_quoteBtn.Pressed += _quoteBtn_Pressed;
						_statBtn.PressBegan += Btn_PressBegan;
						_statBtn.PressEnded += Btn_PressEnded;
						_statBtn.Pressed += _statBtn_Pressed;

						_btnBG.Location = new Point(0, 0);
						_btnBG.ZIndex = Z_BTNBG;
						//Build evidence->type dictionary
						BuildEvidenceDictionary();
					}

					//stick the buttons somewhere near the evidence
					y = _selText.TextObject.ConvertPositionToLocation(_selText.TextObject.GetText().IndexOf(_selection)).Y
						+ _selText.Location.Y - _factBtn.Height - 10;
					_factBtn.Y = y;
					_quoteBtn.Y = y;
					_statBtn.Y = y;
					_btnBG.Y = y - 60;

					_checkBtn.Hide();
					_noevBtn.Hide();

					// Removes the chosen evidence as a choice so it cannot be picked again. The
					// green backdrop marks it as accepted for the rest of the activity.
					_selText.ClearSelections();
					_selText.RemoveChoice(_selection, 1);
					_selText.TextObject.BackdropHighlight(_selection, 1, EVIDENCE_COLOR);
					GrayArticle();
					break;
				case 2:
					_factBtn.Visible = true;
					_quoteBtn.Visible = true;
					_statBtn.Visible = true;
					_btnBG.Visible = true;
					_factBtn.Enable();
					_quoteBtn.Enable();
					_statBtn.Enable();


					// Records this evidence's section index so the section-by-section pass skips a
					// section already answered.
					index = _allEvidence.IndexOf(_selection);
					_doneSections.Add(index);

					// Each piece of evidence adds 2 possible points to both skills. In
					// whole-article mode finding it earns both evidence points; in
					// section-by-section mode it earns 1, and only when the section was answered
					// on the first Check press.
					_evidenceScore.NumPossible += 2;
					_typeScore.NumPossible += 2;
					if (_sectionBySection)
					{
						if (_attempts == 1)
						{
							_evidenceScore.NumCorrect += 1;
						}
					}
					else
					{
						_evidenceScore.NumCorrect += 2;
						RewardManager.AddBoosterBit(BoosterBitColor.Green);
					}

					// Resets attempts for the type question; OnEvidenceTypePicked counts the type
					// presses from here.
					_attempts = 0;

					WaitForAudio(_instruct7);
					break;
				case 3:
					{
						// The three clips name fact, quote and statistic in turn, and
						// AudioManager_AudioStarted flashes each matching button while its clip
						// plays.
						var seq = new AudioSequence(_instruct31, _instruct32, _instruct33);
						waitEvents = AudioManager.PlayInstruction(seq);
						// Only the first piece of evidence waits for the whole explanation; the
						// count goes up after the comparison. For a second piece the sequence
						// plays while step 4 already enables input.
						if ((_evidenceFound++) == 0)
						{
							StateManager.WaitFor(waitEvents);
						}
						break;
					}
				case 4:
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// State 10 tells a student they're correct on another type of evidence in the same article.
		/// </summary>
		[StateAttribute(STATE_CORRECT_TYPE)]
		public void CorrectTypeState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					// instruct34 follows the first piece of evidence and instruct35 follows any
					// later one.
					_instruct34_35 = InitializeAudio(_evidenceFound == 1 ? "instruct34" : "instruct35");
					break;

				case 1:
					// Type scoring, in section-by-section mode: a first-try answer earns 1 point
					// (red-green booster), a later one earns 0 (red). In whole-article mode: a
					// first-try answer earns 2 (green), a second-try answer earns 1 (red-green).
					if (_sectionBySection)
					{
						if (_attempts > 1)
						{
							RewardManager.AddBoosterBit(BoosterBitColor.Red);
						}
						else
						{
							_typeScore.NumCorrect += 1;
							RewardManager.AddBoosterBit(BoosterBitColor.RedGreen);
						}
					}
					else
					{
						if (_attempts > 1)
						{
							_typeScore.NumCorrect += 1;
							RewardManager.AddBoosterBit(BoosterBitColor.RedGreen);
						}
						else
						{
							_typeScore.NumCorrect += 2;
							RewardManager.AddBoosterBit(BoosterBitColor.Green);
						}
					}

					_hintBtn.Hide();

					WaitForAudio(_instruct34_35);
					break;
				case 2:
					_instruct34_35.SafeDispose();
					break;
				case 3:
					//Go to the next section, if we're on a section-by-section basis
					if (_sectionBySection)
					{
						// Moves to the next section not already typed; once the index runs past
						// the last section, the flow goes to approval.
						AdvanceSection();
						StateManager.GoToState(_section < _allSections.Count ? STATE_SECTIONHASEVIDENCE : STATE_APPROVEARTICLE);
					}
					else
					{
						// Clears the flag so approval plays instruct22 and the Approved stamp.
						_noEvidenceClicked = false;
						// In whole-article mode, at most two pieces of evidence are asked for.
						// After the first, _evidenceFound is 1 and the student is asked to find
						// another; after the second, the article is approved.
						StateManager.GoToState(_evidenceFound != 1 ? STATE_CORRECT_APPROVAL : STATE_FINDANOTHER);
					}
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// State 11 tells the user they're wrong on the type of evidence clicked.
		/// This state lets the student try again.
		/// </summary>
		[StateAttribute(STATE_INCORRECT_TYPE)]
		public void IncorrectTypeState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					// The cue-point handler is attached only when the clip is first loaded, so
					// repeat visits do not stack handlers.
					if (_instruct36 == null)
					{
						_instruct36 = InitializeAudio("instruct36");
						_instruct36.CuePointReached += CuePointReached;
					}
					if (_hintBtn == null)
					{
						_hintBtn = _hintBtn ?? InitializeGraphic("hintBtn");
						_hintBtn.HighlightSprite = InitializeGraphic("hintBtn_hi");
					}
					break;
				case 1:
					// Grays the wrongly chosen type so the retry must be one of the other two.
					DisableTypeButton(_clickedTypeBtn);
					// InitHintButton removes its handlers before adding them, so calling it again
					// keeps exactly one of each.
					InitHintButton();
					_hintBtn.Visible = true;
					break;
				case 2:
					WaitForAudio(_instruct36);
					break;
				case 3:
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		
		/// <summary>
		/// State 12 tells the user they're wrong on the type of evidence clicked, and highlights the correct one
		/// </summary>
		[StateAttribute(STATE_FORCECORRECT_TYPE)]
		public void ForceCorrectTypeState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					// The selection text is the dictionary key; whole-article selections are
					// evidence texts, which BuildEvidenceDictionary adds alongside the section
					// texts.
					_correctType = _evidenceTypes[_selection];
					switch (_correctType)
					{
						case EvidenceType.Fact:
							_answer = _ansFact = _ansFact ?? InitializeAudio("ans_fact");
							break;
						case EvidenceType.Quote:
							_answer = _ansQuote = _ansQuote ?? InitializeAudio("ans_quote");
							break;
						case EvidenceType.Statistic:
							_answer = _ansStat = _ansStat ?? InitializeAudio("ans_stat");
							break;
						// For an Unknown type the step returns without choosing an answer clip.
						default:
							return;
					}
					break;
				case 1:
					// Shows the right type by highlighting its button while the answer clip plays,
					// and awards only a red booster with no type points.
					HighlightTypeButton(_correctType);
					_hintBtn.Hide();
					DisableTypeButton(_clickedTypeBtn);

					//give reward
					RewardManager.AddBoosterBit(BoosterBitColor.Red);

					WaitForAudio(_answer);
					break;
				case 2:
					_factBtn.Unhighlight();
					_statBtn.Unhighlight();
					_quoteBtn.Unhighlight();
					if (_sectionBySection)
					{
						AdvanceSection();
						StateManager.GoToState(_section < _allSections.Count ? STATE_SECTIONHASEVIDENCE : STATE_APPROVEARTICLE);
					}
					else
					{
						// In whole-article mode, a forced answer on a later piece of evidence goes
						// straight to the outro, skipping approval and the stamp. After the first
						// piece it still asks for another.
						StateManager.GoToState(_evidenceFound != 1 ? STATE_OUTRO : STATE_FINDANOTHER);
					}
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// State 13 asks the user if they found all the evidence in the talent at hand.
		/// </summary>
		[StateAttribute(STATE_FINDANOTHER)]
		public void FindAnotherState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Re-enables the text so the student can pick a second piece; CheckBtn_Pressed
					// treats this state like FindEvidenceState.
					_selText.Enable();
					_instruct40 = InitializeAudio("instruct40");
					break;
				case 1:
					_factBtn.Hide();
					_quoteBtn.Hide();
					_statBtn.Hide();
					_btnBG.Visible = false;
					_checkBtn.Visible = true;
					_checkBtn.Disable();
					_checkBtn.Gray();

					AudioManager.Play(_instruct40);
					// _instruct41 was loaded in CorrectHasEvidenceState, which every route to this
					// state passes through.
					AudioManager.SetLastInstruction(_instruct41);
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// State 14 is the "Sorry, that's incorrect, can you help me find evidence in the article?" state.
		/// </summary>
		[StateAttribute(STATE_INCORRECT_EVIDENCE)]
		public void IncorrectEvidenceState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// From here to the end of the run, answers are handled one section at a time.
					_sectionBySection = true;
					DisableUserInput();
					_checkBtn.Hide();

					_instruct30 = InitializeAudio("instruct30");

					// Three lists in the same flattened section order, so one _section index
					// addresses the text, the evidence and the type of the same section.
					_allSections = _data.Paragraphs.SelectMany(p => p.Sections.Select(s => s.Text)).ToList();
					InitAllEvidenceList();
					//build the list of evidence types (for section-by-section type checking)
					_allTypes = _data.Paragraphs.SelectMany(p => p.Sections.Select(s => s.Evidence == null ? EvidenceType.Unknown : s.Evidence.Type)).ToList();

					//No is no longer about the entire article, and instead affects each section
					_noevBtn.Pressed -= NoStamp_Article_OnPressed;
					// The No Evidence button now judges only the current section, through
					// NoStamp_Section_OnPressed.
					_noevBtn.Pressed += NoStamp_Section_OnPressed;

					//Change what happens when player double taps a word to suit this state
					_selText.ClearSelections();
					// SelTextOnEvidencePressed has the same body as the handler it replaces; the
					// swap keeps the two modes on separate handlers.
					_selText.ChoicePressed -= SelTextOnChoicePressed;
					_selText.ChoicePressed += SelTextOnEvidencePressed;
					if (_hintBtn == null)
					{
						_hintBtn = InitializeGraphic("hintBtn");
						_hintBtn.HighlightSprite = InitializeGraphic("hintBtn_hi");
					}

					break;
				case 1:
					InitHintButton();
					break;
				case 2:
					WaitForAudio(_instruct30);
					// Starts at the first section not already typed; for example, with
					// _doneSections holding {0}, _section becomes 1. The list may still be null
					// when the article-wide No Evidence answer led here, so it is created if
					// missing.
					_section = 0;
					_doneSections = _doneSections ?? new List<int>();
					while (_doneSections.Contains(_section)) { _section++; }
					break;
				case 3:
					StateManager.GoToState(STATE_SECTIONHASEVIDENCE);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// State 15 Determines if the current section has evidence or not, and asks the appropriate question
		/// </summary>
		[StateAttribute(STATE_SECTIONHASEVIDENCE)]
		public void SectionHasEvidenceState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_instruct38 = _instruct38 ?? InitializeAudio("instruct38");
					break;
				case 1:
					// Only No Evidence and Check are offered: Check submits a chosen sentence as
					// evidence, and No Evidence declares the section empty.
					_evBtn.Hide();
					_noevBtn.Visible = true;
					_hintBtn.Visible = true;
					_checkBtn.Visible = true;
					_checkBtn.Gray();
					_checkBtn.Disable();
					// Centres the Check button on x = 350.
					_checkBtn.X = 350 - _checkBtn.Width / 2;

					// The type buttons and their backdrop exist only if TypeOfEvidenceState has
					// run at least once.
					if (_factBtn != null)
					{
						_factBtn.Hide();
						_quoteBtn.Hide();
						_statBtn.Hide();
						_btnBG.Visible = false;
					}

					_selText.TextObject.UnHighlightAllText();
					GrayArticle();
					// Clears all choices, outlines the current section and makes only its evidence
					// and sentences selectable.
					_selText.RemoveAllChoices();
					_selText.TextObject.BackdropHighlight(_allSections[_section], 1, SECTION_COLOR);
					AddSectionAsChoices(_data.Paragraphs.SelectMany(p => p.Sections).ElementAt(_section));
					_selText.HighlightColor = SELECTION_COLOR;
					_selText.Enable();
					_noevBtn.Enable();
					_noevBtn.Ungray();

					// Every section starts with a fresh attempt count for scoring.
					_attempts = 0;

					waitEvents = AudioManager.PlayInstruction(_instruct38);
					// Only the first section waits for instruct38 to finish; later sections enable
					// input while it plays.
					if (_section == 0)
					{
						StateManager.WaitFor(waitEvents);
					}
					break;
				case 2:
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// State 16 tells the user if they found evidence in this section.
		/// </summary>
		[StateAttribute(STATE_CORRECT_SECTION)]
		public void CorrectSectionState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// This branch runs after a correct No Evidence on a section; a correct
					// evidence pick skips it and adds its points in TypeOfEvidenceState.
					if (_noEvidenceClicked)
					{
						_selText.ClearSelections();
						GrayArticle();

						// A correct No Evidence earns its point only when it was the student's
						// first answer for this section. Like a section with evidence it is worth
						// two points; an article without evidence counted them all up front.
						if (ArticleContainsEvidence())
						{
							_evidenceScore.NumPossible += 2;
						}
						if (_attempts <= 1)
						{
							_evidenceScore.NumCorrect += 1;
						}
					}
					DisableUserInput();

					_instruct7 = _instruct7 ?? InitializeAudio("instruct7");
					break;
				case 1:
					// A red-green booster for a first-try answer, a red one otherwise.
					RewardManager.AddBoosterBit(_attempts <= 1 ? BoosterBitColor.RedGreen : BoosterBitColor.Red);
					// An empty selection means the No Evidence path, which plays instruct7 here.
					// The evidence path plays instruct7 in TypeOfEvidenceState instead.
					if (string.IsNullOrEmpty(_selection)) { WaitForAudio(_instruct7); }
					break;
				case 2:
					if (string.IsNullOrEmpty(_selection))
					{
						StateManager.WaitFor(Delay(1000));
					}
					break;
				case 3:
					//take care of highlights that otherwise wouldn't get dealt with
					_selText.ClearSelections();
					// Removes the section outline and keeps the green backdrop on evidence the
					// student found.
					_selText.TextObject.BackdropUnhighlight(_allSections[_section], 1);

					if (!string.IsNullOrEmpty(_selection)) { _selText.TextObject.BackdropHighlight(_selection, 1, EVIDENCE_COLOR); }

					//Go to the next section, if we're on a section-by-section basis
					if (_noEvidenceClicked)
					{
						AdvanceSection();
						StateManager.GoToState(_section < _allSections.Count ? STATE_SECTIONHASEVIDENCE : STATE_APPROVEARTICLE);
					}
					else
					{
						StateManager.GoToState(STATE_TYPEOFEVIDENCE);
					}
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// State 17 tells the user it's wrong about this section having evidence.
		/// </summary>
		[StateAttribute(STATE_INCORRECT_SECTION)]
		public void IncorrectSectionState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					// A wrong No Evidence disables that button, leaving Check as the only way to
					// answer. A wrong sentence is removed as a choice so it cannot be picked
					// again.
					if (_noEvidenceClicked)
					{
						//No Evidence clicked
						_noevBtn.Disable();
						_noevBtn.Gray();

						_instruct15_16 = _instruct15 = _instruct15 ?? InitializeAudio("instruct15");
					}
					else
					{
						//Found Evidence clicked
						_selText.ClearSelections();
						_selText.RemoveChoice(_selection, 1);
						GrayArticle();
						_checkBtn.Gray();
						_checkBtn.Disable();

						_instruct15_16 = _instruct16 = _instruct16 ?? InitializeAudio("instruct16");
					}

					// The "hintBtn" cue point in these clips flashes the hint button, and their
					// stop events end the flashing.
					_instruct15_16.CuePointReached += CuePointReached;

					break;
				case 1:
					WaitForAudio(_instruct15_16);
					break;
				case 2:
					// Waits for the retry, with a 15-second input timeout. Check presses in this
					// state are routed like those in SectionHasEvidenceState.
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// State 18 is the "Let's approve this article" state.
		/// </summary>
		[StateAttribute(STATE_APPROVEARTICLE)]
		public void ApprovArticleState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					_selText.Disable();
					// This state is reached only from section-by-section routes, by which time
					// NoStamp_Section_OnPressed has replaced the article-wide No Evidence handler.
					// That handler is removed here before both graphics are disposed.
					CleanupEvidenceButtons();
					break;
				case 1:
					// Loads the Approved and Evidence Needed graphics into the same _evBtn and
					// _noevBtn fields.
					InitEvidenceButtons();

					_instruct18 = InitializeAudio("instruct18");
					_instruct19 = InitializeAudio("instruct19");
					_instruct20 = InitializeAudio("instruct20");
					_instruct21 = InitializeAudio("instruct21");
					break;
				case 2:
					_hintBtn.Hide();
					_checkBtn.Hide();
					if (_factBtn != null)
					{
						_factBtn.Hide();
						_quoteBtn.Hide();
						_statBtn.Hide();
					}
					// The type-button backdrop is disposed here, and OutroState disposes it again
					// in case the student refreshes on that state.
					_btnBG.SafeDispose();

					_evBtn.Visible = true;
					_evBtn.ZIndex = Z_BUTTONS;
					_noevBtn.Visible = true;
					_noevBtn.ZIndex = Z_BUTTONS;
					// New graphics get fresh handlers: Approved judges the article as having
					// evidence, and Evidence Needed judges it as lacking evidence.
					_evBtn.PressBegan += Btn_PressBegan;
					_evBtn.PressEnded += Btn_PressEnded;
					_evBtn.Pressed += ApprovedOnPressed;
					_noevBtn.PressBegan += Btn_PressBegan;
					_noevBtn.PressEnded += Btn_PressEnded;
					_noevBtn.Pressed += EvNeededOnPressed;
					_evBtn.Enable();
					_noevBtn.Enable();
					_evBtn.Resize(0.68);
					_evBtn.HighlightSprite.Resize(0.68);
					_noevBtn.Resize(0.68);
					_noevBtn.HighlightSprite.Resize(0.68);
					// Uses the same side-by-side layout as HasEvidenceState, meeting at the centre
					// 477 pixels down.
					_noevBtn.Location = new Point(Constants.WIDTH / 2, 477);
					_evBtn.Location = new Point(Constants.WIDTH / 2 - _evBtn.Width, 477);
					_selText.TextObject.UnHighlightAllText();
					break;
				case 3:
					// Resets attempts so the booster in CorrectApprovalState reflects only the
					// approval answer.
					_attempts = 0;
					WaitForAudio(_instruct18);
					break;
				case 4:
					// instruct19 and instruct20 flash Approved and instruct21 flashes Evidence
					// Needed, through AudioManager_AudioStarted.
					WaitForInstruction(_instruct19, _instruct20, _instruct21);
					break;
				case 5:
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// State 19 is part of the "Let's approve this article" state where the student is correct in approving this article.
		/// </summary>
		[StateAttribute(STATE_CORRECT_APPROVAL)]
		public void CorrectApprovalState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					if (_factBtn != null)
					{
						_factBtn.Hide();
						_quoteBtn.Hide();
						_statBtn.Hide();
					}
					_btnBG.SafeDispose();
					_evBtn.Hide();
					_noevBtn.Hide();
					DisableUserInput();
					// instruct24 follows a correct Evidence Needed and instruct22 follows a
					// correct Approved.
					_instruct22_24 = InitializeAudio(_noEvidenceClicked ? "instruct24" : "instruct22");
					_instruct7 = _instruct7 ?? InitializeAudio("instruct7");
					break;
				case 1:
					// Only section-by-section mode awards a booster here; whole-article mode
					// arrives straight from a correct type answer that has already rewarded the
					// student.
					if (_sectionBySection)
					{
						RewardManager.AddBoosterBit(_attempts <= 1 ? BoosterBitColor.RedGreen : BoosterBitColor.Red);
					}
					// instruct7 is added in front only for a section-by-section Approved answer.
					if (_sectionBySection && !_noEvidenceClicked) { WaitForAudio(_instruct7, _instruct22_24); }
					else { WaitForAudio(_instruct22_24); }
					break;
				case 2:
					StateManager.GoToState(STATE_STAMP);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// State 20 is part of the "Let's approve this article" state where the student is wrong in approving this article.
		/// </summary>
		[StateAttribute(STATE_INCORRECT_APPROVAL)]
		public void IncorrectApprovalState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					// Disables the wrong button so only the other answer remains.
					if (_noEvidenceClicked)
					{
						_noevBtn.Disable();
						_noevBtn.Gray();
					}
					else
					{
						_evBtn.Disable();
						_evBtn.Gray();
					}
					_instruct23_25 = InitializeAudio(_noEvidenceClicked ? "instruct25" : "instruct23");
					break;
				case 1:
					WaitForAudio(_instruct23_25);
					break;
				case 2:
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// State 21 is the state where students use the hint button to see evidence on their own.
		/// </summary>
		[StateAttribute(STATE_HINTBUTTON)]
		public void HintButtonState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Section-by-section mode can reach a hint before the type dictionary exists,
					// so it is built here if missing.
					BuildEvidenceDictionary();
					// _selectedType is set by HintBtnOnPressed, and Unknown plays the hint for a
					// section without evidence.
					switch (_selectedType)
					{
						case EvidenceType.Fact:
							_hintAudio = _hintFact = _hintFact ?? InitializeAudio("hint_fact");
							break;
						case EvidenceType.Quote:
							_hintAudio = _hintQuote = _hintQuote ?? InitializeAudio("hint_quote");
							break;
						case EvidenceType.Statistic:
							_hintAudio = _hintStat = _hintStat ?? InitializeAudio("hint_stat");
							break;
						case EvidenceType.Unknown:
							_hintAudio = _hintNone = _hintNone ?? InitializeAudio("hint_none");
							break;
					}
					break;
				case 1:
					// The hint plays without blocking, and Check presses in this state are routed
					// like those in SectionHasEvidenceState.
					AudioManager.Play(_hintAudio);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Animates the stamp. The stamp graphic starts 650 pixels above the top, drops to -100
		/// over 200 time units with the sound effect, shows the ink with a small random tilt, then
		/// lifts back up. Articles with evidence then go to the website outro; articles without
		/// evidence go straight to the end.
		/// </summary>
		[StateAttribute(STATE_STAMP)]
		public void StampState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					_stamp = InitializeGraphic("stamp");
					// The ink graphic is chosen by the last approval answer: Evidence Needed when
					// _noEvidenceClicked is set, Approved otherwise.
					_stampInk = InitializeGraphic(_noEvidenceClicked ? "evNeededStamp" : "approvedStamp");
					_stampsfx = InitializeAudio("stampSfx", AudioType.Sfx);
					break;
				case 1:
					_stamp.Location = new Point(0, -650);
					_stamp.ZIndex = Z_STAMP;
					_stamp.Visible = true;
					_stampInk.Visible = false;
					// Centres the ink horizontally, around y = 350.
					_stampInk.Location = new Point(Constants.WIDTH / 2 - _stampInk.Width / 2, 350 - _stampInk.Height / 2);
					_stampInk.ZIndex = Z_STAMPINK;
					break;
				case 2:
					StateManager.WaitFor(Delay(250));
					break;
				case 3:
					AudioManager.PlaySfx(_stampsfx, 0.5f);
					StateManager.WaitFor(_stamp.MoveTo(new Point(0, -100), 200));
					break;
				case 4:
					_stampInk.Visible = true;
					_stampInk.Rotate(RandomFactory.Next(-5, 5));
					StateManager.WaitFor(Delay(250));
					break;
				case 5:
					StateManager.WaitFor(_stamp.MoveTo(new Point(0, -650), 200));
					break;
				case 6:
					StateManager.WaitFor(Delay(1500));
					break;
				case 7:
					StateManager.GoToState(ArticleContainsEvidence() ? STATE_OUTRO : STATE_LETSGO);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// State 22 is a simulation of an actual page on a website with your article shown.
		/// </summary>
		[StateAttribute(STATE_OUTRO)]
		public void OutroState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					_website = InitializeGraphic("websiteBg");
					_instruct27 = InitializeAudio("instruct27");
					// Copies the article text before step 1's CleanupEvents disposes the
					// selectable text, so this read must stay in step 0.
					_webText = InitializeText(_selText.TextObject.GetText(), SMALLWEB_FONT_SIZE);
					_outroVid = InitializeVideo("outroVid");
					break;
				case 1:
					// Removes every event handler and disposes the article objects, buttons and
					// instruction clips before the website view is built.
					CleanupEvents();
					_btnBG.SafeDispose(); // Because students can refresh on state 22
					_stampInk.SafeDispose();
					_bg.SafeDispose();
					_website.ZIndex = Z_BG;
					_website.Visible = false;
					_website.Location = Point.Origin;

					// Places the text, title and author at the miniature page's position in small
					// type, hidden until the video ends.
					_webText.Width = 205;
					_webText.Location = new Point(65, 415);
					_webText.ZIndex = Z_TEXT;
					_webText.Visible = false;

					_title.FontSize = SMALLWEB_FONT_SIZE;
					_title.Location = new Point(65, 402);
					_author.FontSize = SMALLWEB_FONT_SIZE;
					_author.Location = new Point(65, 408);
					_title.Visible = false;
					_author.Visible = false;

					_outroVid.Location = Point.Origin;
					_outroVid.Visible = true;
					break;
				case 2:
					StateManager.WaitFor(_outroVid.Play());
					break;
				case 3:
					// After the video, shows the full-size page, with the title at y = 185, the
					// author at y = 205 and the article from y = 230, all in the large font.
					_website.Visible = true;
					_webText.Location = new Point(MARGIN_X, 230);
					_webText.Width = Constants.WIDTH - 2 * MARGIN_X;
					_webText.FontSize = LARGEWEB_FONT_SIZE;
					_webText.Visible = true;
					_title.Location = new Point(MARGIN_X, 185);
					_title.FontSize = LARGEWEB_FONT_SIZE;
					_title.Visible = true;
					_author.Location = new Point(MARGIN_X, 205);
					_author.FontSize = LARGEWEB_FONT_SIZE;
					_author.Visible = true;
					break;
				case 4:
					_outroVid.SafeDispose();
					WaitForAudio(_instruct27);
					break;
				case 5:
					StateManager.WaitFor(Delay(1500));
					break;
				case 6:
					StateManager.GoToState(STATE_LETSGO);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// The last state: reports the scores once and hands control to the LetsGo navigation
		/// button.
		/// </summary>
		[StateAttribute(STATE_LETSGO)]
		public void LetsGoState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_letsgo = InitializeAudio("letsgo");
					// Called once, when the final state starts.
					CompileAndSendScores();
					break;
				case 1:
					NavBar.EnableButton(NavBarButton.LetsGo, false);
					NavBar.LegacyShow(false, false);
					AudioManager.PlayInstruction(_letsgo);
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Starts flashing the button that each named clip describes; instruct31, instruct32 and
		/// instruct33 are the three type clips.
		/// </summary>
		public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
		{
			string name = e.Audio.AudioName;
			switch (name)
			{
				case "letsgo": NavBar.StartFlashing(NavBarButton.LetsGo); break;

				case "instruct31": _factBtn.StartFlashing(); break;
				case "instruct32": _quoteBtn.StartFlashing(); break;
				case "instruct33": _statBtn.StartFlashing(); break;

				case "instruct19":
				case "instruct20": _evBtn.StartFlashing(); break;
				case "instruct21": _noevBtn.StartFlashing(); break;
			}
			base.AudioManager_AudioStarted(sender, e);
		}
		/// <summary>
		/// Stops the flashing that the start handler or a cue point began for each clip. instruct4,
		/// instruct28 and the hint clips have only stop entries because their flashing begins at
		/// cue points.
		/// </summary>
		public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
		{
			string name = e.Audio.AudioName;
			switch (name)
			{
				case "letsgo": NavBar.StopFlashing(NavBarButton.LetsGo); break;

				case "instruct4": _checkBtn.StopFlashing(); break;

				case "instruct31": _factBtn.StopFlashing(); break;
				case "instruct32": _quoteBtn.StopFlashing(); break;
				case "instruct33": _statBtn.StopFlashing(); break;

				case "instruct19":
				case "instruct20": _evBtn.StopFlashing(); break;
				case "instruct21": _noevBtn.StopFlashing(); break;

				case "instruct28": _evBtn.StopFlashing(); _noevBtn.StopFlashing(); break;
				case "instruct36":
				case "instruct15":
				case "instruct16": _hintBtn.StopFlashing(); break;
			}
			base.AudioManager_AudioStopped(sender, e);
		}

		/// <summary>
		/// Cue point names embedded in instruction clips. "noevBtn" moves the flashing from one
		/// evidence button to the other.
		/// </summary>
		private void CuePointReached(object sender, CuePointReachedEventArgs e)
		{
			switch (e.Text)
			{
				case "checkBtn": _checkBtn.StartFlashing(); break;

				case "evBtn": _evBtn.StartFlashing(); break;
				case "noevBtn": _evBtn.StopFlashing(); _noevBtn.StartFlashing(); break;

				case "hintBtn": _hintBtn.StartFlashing(); break;
			}
		}
		/// <summary>
		/// Unhighlights the button on release; senders that are not IHighlightable are ignored.
		/// </summary>
		private void Btn_PressEnded(object sender, PressEventArgs e)
		{
			var button = sender as IHighlightable;
			if (button == null)	return;

			button.Unhighlight();
		}

		/// <summary>
		/// Highlights the button while it is held, paired with Btn_PressEnded on release.
		/// </summary>
		private void Btn_PressBegan(object sender, PressEventArgs e)
		{
			var button = sender as IHighlightable;
			if (button == null) return;

			button.Highlight();
		}

		//==================================================================================================================
		//	Event Handlers
		//==================================================================================================================
		private void CheckBtn_Pressed(object sender, PressEventArgs e)
		{
			// Changes the next state depending on the state in which the Check button was pressed.
			switch (StateManager.State)
			{
				// In the reading state, Check only moves on to the main-point question.
				case STATE_READARTICLE:
					StateManager.GoToState(STATE_MAINPOINT);
					break;
				case STATE_MAINPOINT:
					//stop audio ASAP
					AudioManager.InterruptAllAudio();

					// Single requires exactly one selected choice. Check is enabled only when at
					// least one is selected, and the comparison is by exact text.
					_correct = _selText.GetSelectedChoices().Single() == _data.MainPoint;
					StateManager.GoToState(STATE_CORRECTPOINT);
					break;
				case STATE_FINDEVIDENCE:
				case STATE_FINDANOTHER:  
					// Whole-article mode: the pick is correct only if it exactly matches some
					// section's evidence text; a wrong pick switches to the section-by-section
					// pass.
					_correct = _data.Paragraphs.Any(p => p != null && p.Sections.Any(s => s != null && s.Evidence != null && s.Evidence.Text == _selection));
					StateManager.GoToState(_correct ? STATE_TYPEOFEVIDENCE : STATE_INCORRECT_EVIDENCE);
					break;
				// Choices are limited to the current section, so searching the whole evidence list
				// still answers for that section. The list holds nulls for empty sections, which a
				// non-null selection never matches.
				case STATE_SECTIONHASEVIDENCE:
					_attempts++;
					DisableUserInput();
					_noEvidenceClicked = false;
					StateManager.GoToState(_allEvidence.Contains(_selection) ? STATE_CORRECT_SECTION : STATE_INCORRECT_SECTION);
					break;
				case STATE_INCORRECT_SECTION:
				case STATE_HINTBUTTON:
					_attempts++;
					DisableUserInput();
					_noEvidenceClicked = false;
					StateManager.GoToState(_allEvidence.Contains(_selection) ? STATE_CORRECT_SECTION : STATE_INCORRECT_SECTION);
					break;
			}
		}

		private void SelTextOnChoicePressed(object sender, ChoicePressEventArgs e)
		{
			GrayArticle();
			// A deselect leaves an empty selection, which GrayOrShowCheckBtn turns into a gray,
			// disabled Check button.
			_selection = e.ChoiceSelected ? e.ChoicePressed : "";
			GrayOrShowCheckBtn();
		}

		private void GrayOrShowCheckBtn()
		{
			// Check is usable only while the text control reports at least one selected choice.
			if (_selText.NumSelectedChoices > 0)
			{
				_checkBtn.Ungray();
				_checkBtn.Enable();
			}
			else
			{
				_checkBtn.Gray();
				_checkBtn.Disable();
			}
		}

		private void SelTextOnEvidencePressed(object sender, ChoicePressEventArgs e)
		{
			GrayArticle();
			_selection = e.ChoiceSelected ? e.ChoicePressed : "";
			GrayOrShowCheckBtn();
		}

		/// <summary>
		/// Called when we press the "No Evidence" button on state 5
		/// </summary>
		/// <param name="sender">The sender</param>
		/// <param name="e">The argument</param>
		private void NoStamp_Article_OnPressed(object sender, PressEventArgs e)
		{
			//Because this buttom does double duty across different states, check the state number on press
			switch (StateManager.State)
			{
				// Whole-article No Evidence: correct only when no section has evidence, otherwise
				// the section-by-section pass begins.
				case STATE_HASEVIDENCE:
					StateManager.GoToState(ArticleContainsEvidence() ? STATE_INCORRECT_EVIDENCE : STATE_CORRECT_NOEVIDENCE);
					break;
			}
		}

		/// <summary>
		/// Called when we press the "No Evidence" button on state 15
		/// Which is now a per-section evaluation, not a per-article evaluation.
		/// </summary>
		/// <param name="sender">The sender</param>
		/// <param name="e">The argument</param>
		private void NoStamp_Section_OnPressed(object sender, PressEventArgs e)
		{
			// Counts the attempt and clears any selection, so CorrectSectionState sees an empty
			// selection and takes its No Evidence branch.
			_attempts++;
			_selection = "";
			_noEvidenceClicked = true;
			_selText.ClearSelections();
			GrayArticle();
			GrayOrShowCheckBtn();
			StateManager.GoToState(SectionContainsEvidence(_section) ? STATE_INCORRECT_SECTION : STATE_CORRECT_SECTION);
		}

		/// <summary>
		///	Called when we press the "Approved" button on state 18.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The args.</param>
		private void ApprovedOnPressed(object sender, PressEventArgs e)
		{
			// The attempt count set to 0 in ApprovArticleState decides the booster colour in
			// CorrectApprovalState.
			_attempts++;
			_noEvidenceClicked = false;
			StateManager.GoToState(ArticleContainsEvidence() ? STATE_CORRECT_APPROVAL : STATE_INCORRECT_APPROVAL);
		}

		/// <summary>
		/// Called when we press clicked the "Evidence Needed" button on state 18.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The args.</param>
		private void EvNeededOnPressed(object sender, PressEventArgs e)
		{
			// Sets the flag so a correct answer plays instruct24 and stamps Evidence Needed.
			_attempts++;
			_noEvidenceClicked = true;
			StateManager.GoToState(ArticleContainsEvidence() ? STATE_INCORRECT_APPROVAL : STATE_CORRECT_APPROVAL);
		}

		/// <summary>
		/// Called when we click 'Evidence Here!'
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The args.</param>
		private void EvStampOnPressed(object sender, PressEventArgs e)
		{
			//Because this buttom does double duty across different states, check the state number on press
			switch (StateManager.State)
			{
				// Whole-article Evidence answer: a correct one starts the evidence search, a wrong
				// one starts the section-by-section pass.
				case STATE_HASEVIDENCE:
					StateManager.GoToState(ArticleContainsEvidence() ? STATE_CORRECT_HASEVIDENCE : STATE_INCORRECT_EVIDENCE);
					break;
			}
		}

		private void _factBtn_Pressed(object sender, PressEventArgs e)
		{
			OnEvidenceTypePicked(EvidenceType.Fact);
		}

		private void _quoteBtn_Pressed(object sender, PressEventArgs e)
		{
			OnEvidenceTypePicked(EvidenceType.Quote);
		}

		private void _statBtn_Pressed(object sender, PressEventArgs e)
		{
			OnEvidenceTypePicked(EvidenceType.Statistic);
		}

		private void HintBtnOnPressed(object sender, PressEventArgs pressEventArgs)
		{
			StateManager.GoToState(STATE_HINTBUTTON);
			// Section-by-section mode takes the current section's type; whole-article mode looks
			// up the selected evidence text.
			_selectedType = _sectionBySection ? _allTypes[_section] : _evidenceTypes[_selection];
		}

		//==================================================================================================================
		//	Scores
		//==================================================================================================================
		private void CompileAndSendScores()
		{
			// Skills with no possible points are left out, and nothing is sent when both are
			// empty. For example, an article without evidence and 6 sections sends only the
			// evidence skill, at 12 of 12 if answered right.
			_scoreResponses = new Dictionary<string, ActivityPercentageData>();

			if (_evidenceScore.NumPossible > 0) { _scoreResponses[EVIDENCE_SKILL_NAME] = _evidenceScore; }
			if (_typeScore.NumPossible > 0) { _scoreResponses[TYPE_SKILL_NAME] = _typeScore; }

			if (_scoreResponses.Count > 0)
			{
				SetPercentageScoresData(_scoreResponses);
			}
		}

		//==================================================================================================================
		// Utility functions
		//==================================================================================================================
		/// <summary>
		/// Does the article really have evidence?
		/// </summary>
		/// <returns></returns>
		public bool ArticleContainsEvidence()
		{
			// True when any non-null paragraph has a non-null section with evidence; null
			// paragraphs and sections are skipped.
			return _data.Paragraphs.Any(p => p != null && p.Sections.Any(s => s != null && s.Evidence != null));
		}

		/// <summary>
		/// Do the article's sections contain evidence?
		/// </summary>
		/// <returns></returns>
		public bool SectionContainsEvidence(int i)
		{
			// Uses the same flattened order as _allSections; ElementAt throws if the index is past
			// the last section.
			return _data.Paragraphs.SelectMany(p => p.Sections).ElementAt(i).Evidence != null;
		}

		/// <summary>
		/// Adds text to the selectable stuff in the state.
		/// This is where the illusion happens. The header is actually several choices at once.
		/// </summary>
		/// <param name="section"></param>
		private void AddSectionAsChoices(EvidenceNeededData.Section section)
		{
			// The evidence is added before the sentences so that its own sentences, which it
			// contains, are skipped as separate choices.
			if (section.Evidence != null) { _selText.AddChoice(section.Evidence.Text); }
			AddSentencesAsChoices(section.Text);
		}

		/// <summary>
		/// Unboxes paragraphs into sentences.
		/// </summary>
		private void AddSentencesAsChoices(string paragraph)
		{
			//String manipulation FTW
			var sentences = paragraph.Replace(".", ".|");
			// Marks a split point after every sentence-ending mark. The quote fixes keep a closing
			// quote with its sentence, the ?! fix joins the combined mark, and the title fixes
			// remove the false split after Mr., Mrs. and Ms.; for example, He said "Hi." Then Mr.
			// Lee left. splits into two sentences.
			sentences = sentences.Replace("!", "!|");
			sentences = sentences.Replace("?", "?|");
			sentences = sentences.Replace(".|\"", ".\"|");
			sentences = sentences.Replace("!|\"", "!\"|");
			sentences = sentences.Replace("?|\"", "?\"|");
			sentences = sentences.Replace("?|!|", "?!|"); //Fixes Question mark + exclamation mark combo
			sentences = sentences.Replace("Mr.|", "Mr."); //Fixes Mr&Mrs
			sentences = sentences.Replace("Mrs.|", "Mrs.");
			sentences = sentences.Replace("Ms.|", "Ms.");

			// Blank pieces are dropped, and so is any sentence already contained in an existing
			// choice, which stops duplicates and sentences inside evidence from becoming separate
			// choices.
			foreach (var sentence in sentences.Split('|'))
			{
				var s = sentence.Trim();
				if (!string.IsNullOrEmpty(s)
					&& !_selText.GetChoices().Any(ch => ch.Contains(s)))
				{
					_selText.AddChoice(s);
				}
			}
		}

		/// <summary>
		/// Builds or fixes missing entries in evidence dictionary
		/// </summary>
		private void BuildEvidenceDictionary()
		{
			// Builds the dictionary only once; later calls return at once.
			if (_evidenceTypes != null) { return; }

			_evidenceTypes = new Dictionary<string, EvidenceType>();
			foreach (var s in _data.Paragraphs.SelectMany(p => p.Sections))
			{
				if (s.Evidence == null)
				{
					_evidenceTypes.Add(s.Text, EvidenceType.Unknown);
				}
				else
				{
					// Evidence text gets its own key because whole-article mode looks up the
					// selected evidence text, not the section text.
					_evidenceTypes.Add(s.Text, s.Evidence.Type);

					// Add the evidence as well, just in case
					_evidenceTypes.Add(s.Evidence.Text, s.Evidence.Type);
				}
			}
		}

		/// <summary>
		/// Initialization code that gets called when any button for evidence type is clicked.
		/// Throws logic for correct / incorrect into a function that calls gotostate
		/// </summary>
		/// <param name="type">EvidenceType clicked</param>
		private void OnEvidenceTypePicked(EvidenceType type)
		{
			// A correct type on any attempt goes to CorrectTypeState. A first wrong answer allows
			// a retry, and a second wrong answer reveals the right type.
			_attempts++;
			if (type == _evidenceTypes[_selection]) { StateManager.GoToState(STATE_CORRECT_TYPE); return; }
			// Remembered so the following state can gray the wrong button.
			_clickedTypeBtn = type;
			StateManager.GoToState(_attempts == 1 ? STATE_INCORRECT_TYPE : STATE_FORCECORRECT_TYPE);
		}

		private void DisableTypeButton(EvidenceType type)
		{
			// Unknown matches no button and is ignored.
			switch (type)
			{
				case EvidenceType.Fact:
					_factBtn.Gray();
					_factBtn.Disable();
					break;
				case EvidenceType.Quote:
					_quoteBtn.Gray();
					_quoteBtn.Disable();
					break;
				case EvidenceType.Statistic:
					_statBtn.Gray();
					_statBtn.Disable();
					break;
			}
		}

		private void HighlightTypeButton(EvidenceType type)
		{
			// Unknown matches no button and is ignored.
			switch (type)
			{
				case EvidenceType.Fact:
					_factBtn.Highlight();
					break;
				case EvidenceType.Quote:
					_quoteBtn.Highlight();
					break;
				case EvidenceType.Statistic:
					_statBtn.Highlight();
					break;
			}
		}

		private void InitHintButton()
		{
			// Places the hint button 25 pixels from the right edge and 5 from the top, hidden
			// until a state shows it.
			_hintBtn.Hide();
			_hintBtn.Resize(0.6);
			_hintBtn.HighlightSprite.Resize(0.6);
			_hintBtn.Location = new Point(Constants.WIDTH - _hintBtn.Width - 25, 5);
			_hintBtn.ZIndex = Z_BUTTONS;
			_hintBtn.Enable();
			// Removes the handlers before adding them, so repeated calls leave exactly one
			// subscription each.
			_hintBtn.PressBegan -= Btn_PressBegan;
			_hintBtn.PressEnded -= Btn_PressEnded;
			_hintBtn.Pressed -= HintBtnOnPressed;
			_hintBtn.PressBegan += Btn_PressBegan;
			_hintBtn.PressEnded += Btn_PressEnded;
			_hintBtn.Pressed += HintBtnOnPressed;
		}

		private void InitEvidenceButtons()
		{
			// Loads the approval graphics into the evidence-button fields; CleanupEvidenceButtons
			// must have released the old graphics first.
			_evBtn = InitializeGraphic("approvedBtn");
			_evBtn.HighlightSprite = InitializeGraphic("approvedBtn_hi");
			_noevBtn = InitializeGraphic("evNeededBtn");
			_noevBtn.HighlightSprite = InitializeGraphic("evNeededBtn_hi");
		}

		private void CleanupEvidenceButtons()
		{
			// Removes the handlers from the evidence-search buttons before disposing them.
			_evBtn.PressBegan -= Btn_PressBegan;
			_evBtn.PressEnded -= Btn_PressEnded;
			_evBtn.Pressed -= EvStampOnPressed;
			_noevBtn.PressBegan -= Btn_PressBegan;
			_noevBtn.PressEnded -= Btn_PressEnded;
			_noevBtn.Pressed -= NoStamp_Section_OnPressed;
			_evBtn.SafeDispose();
			_noevBtn.SafeDispose();
		}

		/// <summary>
		/// Grays out article text based on state
		/// </summary>
		void GrayArticle()
		{
			// Chooses what to gray by state: the intro during evidence search, every body
			// paragraph during main-point work, and every section but the current one in
			// section-by-section states. States not listed gray nothing.
			switch (StateManager.State)
			{
				case STATE_HASEVIDENCE:
				case STATE_FINDEVIDENCE:
				case STATE_FINDANOTHER:
					_selText.TextObject.GrayText(_data.IntroParagraph, 1);
					break;
				case STATE_MAINPOINT:
				case STATE_CORRECTPOINT:
					GrayUnusedParagraphs(_data.IntroParagraph);
					break;
				case STATE_SECTIONHASEVIDENCE:
				case STATE_CORRECT_SECTION:
				case STATE_INCORRECT_SECTION:
					GrayUnusedSections(_allSections[_section]);
					break;
				case STATE_HINTBUTTON:
					if (_sectionBySection)
					{
						GrayUnusedSections(_allSections[_section]);
					}
					break;
				case STATE_TYPEOFEVIDENCE:
					if (_sectionBySection)
					{
						GrayUnusedSections(_allSections[_section]);
					}
					else
					{
						_selText.TextObject.GrayText(_data.IntroParagraph, 1);
					}
					break;
			}
		}

		/// <summary>
		/// Grays every section except the given one, and the intro paragraph unless it is the given one.
		/// </summary>
		/// <param name="section"></param>
		void GrayUnusedSections(string section)
		{
			// Compares by exact text: every section other than the given one is grayed, and so is
			// the intro unless it is the given text.
			if (_data.IntroParagraph != section)
			{
				_selText.TextObject.GrayText(_data.IntroParagraph, 1);
			}

			foreach (var p in _data.Paragraphs.SelectMany(p => p.Sections))
			{
				if (p.Text != section)
				{
					_selText.TextObject.GrayText(p.Text, 1);
				}
			}
		}

		/// <summary>
		/// Can gray everything but paragraph the user is hovering over and the Intro paragraph, depending on the current state.
		/// </summary>
		/// <param name="paragraph"></param>
		void GrayUnusedParagraphs(string paragraph)
		{
			// MainPointState passes the intro, so every body paragraph is grayed and the intro
			// stays readable.
			if (_data.IntroParagraph != paragraph)
			{
				_selText.TextObject.GrayText(_data.IntroParagraph, 1);
			}
			foreach (var p in _data.Paragraphs)
			{
				if (p.Text != paragraph)
				{
					_selText.TextObject.GrayText(p.Text, 1);
				}
			}
		}

		/// <summary>
		/// Builds the list of evidence texts per section, with null for sections that have no evidence.
		/// </summary>
		private void InitAllEvidenceList()
		{
			// Rebuilt each time it is called, from the flattened section order that _allSections
			// and _allTypes also use.
			_allEvidence = _data.Paragraphs.SelectMany(p => p.Sections.Select(s => s.Evidence == null ? null : s.Evidence.Text)).ToList();
		}

		/// <summary>
		/// Moves the current section to the next unseen section
		/// </summary>
		void AdvanceSection()
		{
			// Always moves forward at least one section, then skips indices already typed; for
			// example, from 1 with {2, 3} done it lands on 4. The result may pass the end, which
			// the callers check against _allSections.Count.
			_section++;
			while (_doneSections.Contains(_section)) { _section++; }
		}

		/// <summary>
		/// Cleans up some events
		/// </summary>
		private void CleanupEvents()
		{
			//selText
			if (_selText != null)
			{
				// Handlers are removed only when the object exists, while SafeDispose is called on
				// each field whether or not it was created.
				_selText.ChoicePressed -= SelTextOnChoicePressed;
				_selText.ChoicePressed -= SelTextOnEvidencePressed;
			}
			_selText.SafeDispose();

			//instructs
			if (_instruct4 != null) { _instruct4.CuePointReached -= CuePointReached; }
			if (_instruct28 != null) { _instruct28.CuePointReached -= CuePointReached; }
			if (_instruct36 != null) { _instruct36.CuePointReached -= CuePointReached; }
			if (_instruct15_16 != null) { _instruct15_16.CuePointReached -= CuePointReached; }
			_instruct4.SafeDispose();
			_instruct28.SafeDispose();
			_instruct36.SafeDispose();
			_instruct15_16.SafeDispose();

			//button stuff
			if (_checkBtn != null)
			{
				_checkBtn.PressBegan -= Btn_PressBegan;
				_checkBtn.PressEnded -= Btn_PressEnded;
				_checkBtn.Pressed -= CheckBtn_Pressed;
			}
			_checkBtn.SafeDispose();

			if (_hintBtn != null)
			{
				_hintBtn.PressBegan -= Btn_PressBegan;
				_hintBtn.PressEnded -= Btn_PressEnded;
				_hintBtn.Pressed -= HintBtnOnPressed;
			}
			_hintBtn.SafeDispose();

			if (_evBtn != null)
			{
				_evBtn.PressBegan -= Btn_PressBegan;
				_evBtn.PressEnded -= Btn_PressEnded;
				_evBtn.Pressed -= EvStampOnPressed;
				// Removes every handler the evidence buttons may carry across the search and
				// approval states.
				_evBtn.Pressed -= ApprovedOnPressed;
			}
			_evBtn.SafeDispose();

			if (_noevBtn != null)
			{
				_noevBtn.PressBegan -= Btn_PressBegan;
				_noevBtn.PressEnded -= Btn_PressEnded;
				_noevBtn.Pressed -= NoStamp_Article_OnPressed;
				_noevBtn.Pressed -= NoStamp_Section_OnPressed;
				_noevBtn.Pressed -= EvNeededOnPressed;
			}
			_noevBtn.SafeDispose();

			// The three type buttons are created together, so checking _factBtn covers all three.
			if (_factBtn != null)
			{
				_factBtn.PressBegan -= Btn_PressBegan;
				_factBtn.PressEnded -= Btn_PressEnded;
				_factBtn.Pressed -= _factBtn_Pressed;
				_quoteBtn.PressBegan -= Btn_PressBegan;
				_quoteBtn.PressEnded -= Btn_PressEnded;
				_quoteBtn.Pressed -= _quoteBtn_Pressed;
				_statBtn.PressBegan -= Btn_PressBegan;
				_statBtn.PressEnded -= Btn_PressEnded;
				_statBtn.Pressed -= _statBtn_Pressed;
			}
			_factBtn.SafeDispose();
			_quoteBtn.SafeDispose();
			_statBtn.SafeDispose();
		}
	}
}
