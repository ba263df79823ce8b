/*
 * Runs a passage-comprehension question in a placement test: reading passages are shown first in
 * vertical scroll panes, then a question view shows answer options, each marked with a
 * radio-button graphic. Initialize creates every sprite and audio and returns their download
 * waits, and SetUp, which needs those sprites, then builds the panes, styles text and fills the
 * intro and question audio sequences. SetUp attaches handlers that highlight passage text,
 * options, the question or slider buttons, or flash the check button, while particular audios
 * play; Dispose detaches them. Radio buttons are placed when the question audio sequence starts,
 * and option presses keep the marks, the selection and the last-instruction audio in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Framework;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.WireEntities;

namespace Imagine.Activities.PreAndPlacementTest
{
	internal class PassageComprehensionPlayer : BookQuestionPlayer
	{
		#region Consts
		/// <summary>
		/// Key into an option sprite's Vars that holds that option's read-aloud IAudio; SetUp and
		/// the option handlers cast the stored value to IAudio.
		/// </summary>
		private const string KEY_AUDIO = "PressAudio";
		/// <summary>
		/// Key into a radio-button graphic's Vars that holds the index of its option in Options, so
		/// press handlers can map a mark back to its answer.
		/// </summary>
		private const string KEY_OPTION = "Button_Option";
		#endregion

		#region Fields
		//Sprites
		private IAudio _clickHereToSeeMore;
		private IAudio _clickHereToReadQuestion;
		protected IAudio ClickHereAudio;
		protected IAudio ClickHereToSubmit;
		private IGraphic _questionBkgd;
		private IGraphic _passageOverlay;
		private IGraphic _questionOverlay;

		private IGraphic _sliderBarA;
		private IGraphic _graphicOrganizer;
		private IGraphic _sliderBarB;

		private IButtonSprite _upArrowA;
		private IButtonSprite _downArrowA;
		private IButtonSprite _sliderButtonA;

		private IButtonSprite _upArrowB;
		private IButtonSprite _downArrowB;
		private IButtonSprite _sliderButtonB;

		/// <summary>
		/// Parallel lists indexed by option: each empty mark at index i is paired with the selected
		/// mark at the same index, which PlaceRadioButtons makes its child and highlight sprite.
		/// </summary>
		private List<IGraphic> _radioButtons;
		private List<IGraphic> _radioHis;

		/// <summary>
		/// Passage index to its ordered text and graphic sprites; keys run 0..n-1, and entry i
		/// fills scroll pane i.
		/// </summary>
		private Dictionary<int, List<ISprite>> _thePassages;

		/// <summary>
		/// One pane per passage entry; only the pane at index 0 starts visible.
		/// </summary>
		protected List<IVerticalScrollPane> ScrollPanes;

		//Factories
		protected readonly IVerticalScrollPaneFactory _paneFactory;

		//Checking
		private bool _havePressedAnswer;
		/// <summary>
		/// True when the question has its own audios; this turns on reading the question and
		/// options aloud and makes the question text pressable.
		/// </summary>
		private bool _questionIsRead;
		#endregion

		public PassageComprehensionPlayer(QuestionPlayerDependencies dependencies, IVerticalScrollPaneFactory scrollPaneFactory) : base(dependencies)
		{
			UnitTestPassageComp = true;
			_paneFactory = scrollPaneFactory;

			// Attached audio stays off on a first run until the first answer press turns it back
			// on in OnOptionPressed or RadioButtonPressed.
			if (IsFirstTime)
			{
				PlayTheAttachedAudio = false;
			}
		}

		#region Download
		public override WaitEvent[] Initialize()
		{
			var myList = new List<WaitEvent>(base.Initialize());

			// Must be set here, before SetUp, which reads it to build the question audio sequence
			// and attach handlers.
			if (QuestionAudios.Count > 0)
				_questionIsRead = true;

			_radioButtons = new List<IGraphic>();
			_radioHis = new List<IGraphic>();

			// One empty and one selected mark per test option. PlaceRadioButtons indexes Options
			// with the same i, so Options must have at least as many entries as these lists.
			for (int i = 0; i < Data.TestQuestionTestOptions.Count; i++)
			{
				var a = Factory.GraphicFactory.Create(MediaSet, "LT_emptyMark");
				var b = Factory.GraphicFactory.Create(MediaSet, "LT_selectedMark"); 
				a.Vars[KEY_OPTION] = i;

				_radioButtons.Add(a);
				_radioHis.Add(b);

				QuestionDisposables.Add(a);
				myList.Add(a.Download());
				QuestionDisposables.Add(b);
				myList.Add(b.Download());
			}

			_clickHereToReadQuestion = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_finishedfirstquestion_audio",
				GetAudioTypeByAudioName("PPT_instruction_finishedfirstquestion_audio"));
			_clickHereToSeeMore = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_clickseemore_audio",
				GetAudioTypeByAudioName("PPT_instruction_clickseemore_audio"));
			ClickHereAudio = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_clickhere_audio",
				GetAudioTypeByAudioName("PPT_instruction_clickhere_audio"));
			// The submit prompt exists only on a first run; it stays null otherwise, and every
			// later use checks for null, which also disables the first-press prompt path.
			if (IsFirstTime)
			{
				ClickHereToSubmit = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_clicksubmit_audio",
					GetAudioTypeByAudioName("PPT_instruction_clicksubmit_audio"));
				myList.Add(ClickHereToSubmit.Download());
			}

			_passageOverlay = Factory.GraphicFactory.Create(MediaSet, "PPT_single_overlay");
			_questionOverlay = Factory.GraphicFactory.Create(MediaSet, "PPT_double_overlay");
			// Passages are built before the pane graphics because DownloadThePaneGraphics reads
			// their count to decide whether to create the second slider set.
			_thePassages = CreateThePassages();

			DownloadThePaneGraphics();

			_questionBkgd = Factory.GraphicFactory.Create(MediaSet, "PPT_passage_background");

			// The first graphic name among the media items becomes the graphic organizer. The
			// background, created just above, is passed to its factory call, so that order must
			// hold.
			if (Data.MediaItems.GetGraphicNames().Count != 0)
			{
				_graphicOrganizer = Factory.GraphicFactory.Create(MediaSet, Data.MediaItems.GetGraphicNames().ToList().First(), _questionBkgd);
				QuestionDisposables.Add(_graphicOrganizer);
				myList.Add(_graphicOrganizer.Download());
			}

			QuestionDisposables.Add(_clickHereToReadQuestion);
			QuestionDisposables.Add(_clickHereToSeeMore);
			QuestionDisposables.Add(ClickHereAudio);

			// Every passage sprite is disposed with the question, but only the graphic sprites get
			// a download wait.
			foreach (var oneSprite in _thePassages.Values.SelectMany(list => list))
			{
				QuestionDisposables.Add(oneSprite);
				var graphic = oneSprite as IGraphic;
				if (graphic != null)
					myList.Add(graphic.Download());
			}

			QuestionDisposables.Add(_passageOverlay);
			QuestionDisposables.Add(_questionOverlay);
			QuestionDisposables.Add(_questionBkgd);

			myList.Add(_clickHereToReadQuestion.Download());
			myList.Add(_clickHereToSeeMore.Download());
			myList.Add(ClickHereAudio.Download());
			myList.Add(_upArrowA.Download());
			myList.Add(_downArrowA.Download());
			myList.Add(_sliderBarA.Download());
			myList.Add(_sliderButtonA.Download());

			// The second slider set exists only for more than one passage, matching
			// DownloadThePaneGraphics, which leaves those fields null otherwise.
			if (_thePassages.Count > 1)
			{
				myList.Add(_upArrowB.Download());
				myList.Add(_downArrowB.Download());
				myList.Add(_sliderBarB.Download());
				myList.Add(_sliderButtonB.Download());
			}
			
			myList.Add(_questionOverlay.Download());
			myList.Add(_passageOverlay.Download());
			myList.Add(_questionBkgd.Download());

			return myList.ToArray();
		}
		#endregion

		#region Setup
		public override void SetUp()
		{
			base.SetUp();

			// Passage text uses the same font and highlight color as the options set below, so
			// narration highlighting looks alike in both views.
			foreach (var text in _thePassages.Values.SelectMany(list => list).OfType<IText>())
			{
				text.FontFamily = FontFamily.IpaPhonetic;
				text.SetHighlightColor(255, 140, 0);
			}

			// ScrollPanes[0] is read right after this call and again in Dispose, so the passage
			// text must yield at least one segment.
			SetUpScrollPanes();

			// When the first passage overflows its pane, the "see more" prompt becomes the second
			// intro audio, and its handlers highlight the slider buttons while it plays.
			if (ScrollPanes[0].IsScrollbarVisible)
			{
				IntroAudioSequence.Audios.Insert(1, _clickHereToSeeMore);
				_clickHereToSeeMore.Started += ClickHereToSeeMoreStarted;
				_clickHereToSeeMore.Stopped += ClickHereToSeeMoreStopped;
			}

			QuestionText.FontFamily = FontFamily.IpaPhonetic;

			foreach (var option in Options.Cast<IText>())
			{
				option.FontFamily = FontFamily.IpaPhonetic;
				option.SetHighlightColor(new Color(255, 140, 0));
			}

			// Without question audios only ClickRightAnswer is queued. Otherwise the order is
			// question audio, each option's audio in Options order, then ClickRightAnswer; four
			// options give six audios.
			if (!_questionIsRead)
			{
				QuestionAudioSequence.Audios.Add(ClickRightAnswer);
			}
			else
			{
				QuestionAudioSequence.Audios.Add(QuestionAudios[0]);
				AddReadAudiosToQuestionAudioSequence();
				QuestionAudioSequence.Audios.Add(ClickRightAnswer);
			}

			if (_graphicOrganizer != null)
				_graphicOrganizer.Location = new Point();

			// When the intro sequence holds a single audio, the first and last entries are the
			// same object, so it gets both pairs of handlers.
			IntroAudioSequence.Audios.Last().Started += MoveOnAudioStarted;
			IntroAudioSequence.Audios.Last().Stopped += MoveOnAudioStopped;
			IntroAudioSequence.Audios[0].Started += OnFirstAudioStarted;
			IntroAudioSequence.Audios[0].Stopped += OnFirstAudioStopped;
			// Starting the question sequence is what triggers radio-button placement, through
			// QuestionAudioSequenceStarted.
			QuestionAudioSequence.Started += QuestionAudioSequenceStarted;
			ClickHereAudio.Started += ClickHereAudioStarted;
			ClickHereAudio.Stopped += ClickHereAudioStopped;
			if (_questionIsRead)
			{
				QuestionText.Enable();
				QuestionText.Pressed += QuestionSpeakerPressed;
				QuestionAudios[0].Started += OnStarted;
				QuestionAudios[0].Stopped += OnStopped;

				// The cast requires every option to carry an IAudio under KEY_AUDIO whenever the
				// question has audios.
				foreach (var audio in Options.Select(option => (IAudio)option.Vars[KEY_AUDIO]))
				{
					audio.Started += MyAudioStarted;
					audio.Stopped += MyAudioStopped;
				}
			}

			if (ClickHereToSubmit != null)
			{
				ClickHereToSubmit.Started += ClickHereAudioStarted;
				ClickHereToSubmit.Stopped += ClickHereAudioStopped;
			}

			_questionOverlay.Location = new Point(0, 0);
			_questionBkgd.Location = new Point(402, 20);
		}
		#endregion

		#region Dispose
		public override void Dispose()
		{
			IntroAudioSequence.Audios.Last().Started -= MoveOnAudioStarted;
			IntroAudioSequence.Audios.Last().Stopped -= MoveOnAudioStopped;
			IntroAudioSequence.Audios[0].Started -= OnFirstAudioStarted;
			IntroAudioSequence.Audios[0].Stopped -= OnFirstAudioStopped;
			ClickHereAudio.Started -= ClickHereAudioStarted;
			ClickHereAudio.Stopped -= ClickHereAudioStopped;
			// Same condition as in SetUp, so the "see more" handlers are removed only when they
			// were attached.
			if (ScrollPanes[0].IsScrollbarVisible)
			{
				_clickHereToSeeMore.Started -= ClickHereToSeeMoreStarted;
				_clickHereToSeeMore.Stopped -= ClickHereToSeeMoreStopped;
			}
			if (_questionIsRead)
			{
				QuestionAudioSequence.Stopped -= QuestionAudioSequenceStarted;
				QuestionText.Pressed -= QuestionSpeakerPressed;
				QuestionAudios[0].Started -= OnStarted;
				QuestionAudios[0].Stopped -= OnStopped;

				foreach (var audio in Options.Select(option => (IAudio) option.Vars[KEY_AUDIO]))
				{
					audio.Started -= MyAudioStarted;
					audio.Stopped -= MyAudioStopped;
				}
			}

			if (ClickHereToSubmit != null)
			{
				ClickHereToSubmit.Started -= ClickHereAudioStarted;
				ClickHereToSubmit.Stopped -= ClickHereAudioStopped;
			}

			// These handlers were attached per option in PlaceRadioButtons.
			foreach (var option in Options)
				option.Pressed -= OnOptionPressed;

			base.Dispose();
		}
		#endregion

		#region Play Audios
		public override void PlayQuestionPart()
		{
			// Switches from the passage view to the question view: the question overlay takes the
			// passage overlay's z-index, the passage overlay hides, and the question background
			// shows.
			_questionOverlay.ZIndex = _passageOverlay.ZIndex;

			_passageOverlay.Visible = false;
			_questionBkgd.Visible = true;
			_questionOverlay.Visible = true;
			if (_graphicOrganizer != null)
			{
				// Centers the organizer in the background and puts it 40 px below the question
				// text's top; a 600 px background and a 200 px organizer give x = 200.
				_graphicOrganizer.Location = new Point(_questionBkgd.Width/2 -
					_graphicOrganizer.Width / 2, QuestionText.Location.Y + 40);

				// Spreads the options between 30 and 300 px below the organizer's bottom edge,
				// keeping the first option's x.
				Options.EvenlyDistribute(new Point(Options[0].Location.X, _graphicOrganizer.Location.Y + _graphicOrganizer.Height +
					30),new Point(Options[0].Location.X, _graphicOrganizer.Y + _graphicOrganizer.Height + 300));

			}

			// Keeps the check button one layer above the overlay z-index so it stays pressable.
			CheckButton.ZIndex = _passageOverlay.ZIndex + 1;

			base.PlayQuestionPart();
		}
		#endregion

		#region Instruction Audio Events
		/// <summary>
		/// Clears the highlight set on every visible passage text while the first intro audio
		/// played.
		/// </summary>
		private void OnFirstAudioStopped(object sender, AudioEventArgs audioEventArgs)
		{
			foreach (var myItem in _thePassages.Values.SelectMany(list => list).OfType<IText>().Where(myItem => myItem.Visible))
			{
				myItem.Unhighlight();
			}
		}

		private void OnFirstAudioStarted(object sender, AudioEventArgs audioEventArgs)
		{
			foreach (var myItem in _thePassages.Values.SelectMany(list => list).OfType<IText>().Where(myItem => myItem.Visible))
			{
				myItem.Highlight();
			}
		}

		/// <summary>
		/// Shared by the click-here and submit prompts; the check button flashes only while either
		/// one plays.
		/// </summary>
		private void ClickHereAudioStopped(object sender, AudioEventArgs audioEventArgs)
		{
			CheckButton.StopFlashing();
		}

		private void ClickHereAudioStarted(object sender, AudioEventArgs audioEventArgs)
		{
			CheckButton.StartFlashing();
		}
		#endregion

		#region Question Audio Events
		private void QuestionAudioSequenceStarted(object sender, AudioSequenceEventArgs audioSequenceEventArgs)
		{
			// Placement runs only while the base SetUpAnswers flag is true.
			if (SetUpAnswers)
			{
				PlaceRadioButtons();
			}
		}

		/// <summary>
		/// An option's highlight also records its selection, since RadioButtonPressed reads
		/// IsHighlighted, so it is cleared on stop only while user input is disabled.
		/// </summary>
		private void MyAudioStopped(object sender, AudioEventArgs e)
		{
			if (!UserInput.IsEnabled)
			{
				var theAudio = e.Audio;
				// Matches the stopped audio to the option whose KEY_AUDIO entry is that audio
				// object.
				var theOption = (IHighlightable) Options.FirstOrDefault(option => option.Vars[KEY_AUDIO] == theAudio);
				theOption.Unhighlight();
			}
		}

		private void MyAudioStarted(object sender, AudioEventArgs e)
		{
			var theAudio = e.Audio;
			var theOption = (IHighlightable) Options.FirstOrDefault(option => option.Vars[KEY_AUDIO] == theAudio);
			theOption.Highlight();
		}
		#endregion

		#region Question Text Events
		private void OnStopped(object sender, AudioEventArgs e)
		{
			QuestionText.Unhighlight();
		}

		private void OnStarted(object sender, AudioEventArgs audioEventArgs)
		{
			QuestionText.Highlight();
		}
		#endregion

		#region Option Events
		/// <summary>
		/// Sender is the pressed option sprite. Its radio mark is highlighted and every other mark
		/// is unhighlighted, so exactly one mark shows as selected.
		/// </summary>
		private void OnOptionPressed(object sender, PressEventArgs pressEventArgs)
		{
			var button = (ISprite)sender;
			foreach (var radioButton in _radioButtons)
			{
				if (Options[(int)radioButton.Vars[KEY_OPTION]] == button)
					radioButton.Highlight();
				else
					radioButton.Unhighlight();
			}

			// On the first press of a first run, the option's own audio plays, if it has one,
			// followed by the submit prompt, which then becomes the replayable instruction. Later
			// presses make the click-here audio the last instruction.
			if (ClickHereToSubmit != null && !_havePressedAnswer)
			{
				if (button.Vars.ContainsKey(KEY_AUDIO))
				{
					AudioManager.Play(new AudioSequence(new[]
					{(IAudio) button.Vars[KEY_AUDIO], ClickHereToSubmit}));
				}
				else
				{
					AudioManager.Play(ClickHereToSubmit);
				}
				AudioManager.SetLastInstruction(ClickHereToSubmit);
				_havePressedAnswer = true;
				PlayTheAttachedAudio = true;
			}
			else
			{
				AudioManager.SetLastInstruction(ClickHereAudio);
			}
		}
		#endregion

		#region Radio Button Events
		/// <summary>
		/// The sender is a radio mark; its KEY_OPTION index selects the matching option, so
		/// pressing the mark acts like pressing the option.
		/// </summary>
		private void RadioButtonPressed(object sender, PressEventArgs pressEventArgs)
		{
			var myButton = (IGraphic) sender;
			if (!AllowsMultipleCorrects)
			{
				// After the base single-selection logic runs, each mark copies its option's
				// highlight state, so the marks mirror whatever the base logic selected.
				SingleSelectionAnswerPressed(Options[(int) myButton.Vars[KEY_OPTION]], new PressEventArgs());
				foreach (var radioButton in _radioButtons)
				{
					var option = (IHighlightable) Options[(int) radioButton.Vars[KEY_OPTION]];
					if (option.IsHighlighted)
						radioButton.Highlight();
					else
						radioButton.Unhighlight();
				}
				// Same first-press submit-prompt rule as OnOptionPressed.
				if (ClickHereToSubmit != null && !_havePressedAnswer)
				{
					var option = Options[(int) myButton.Vars[KEY_OPTION]];
					if (option.Vars.ContainsKey(KEY_AUDIO))
					{
						AudioManager.Play(new AudioSequence(new[]
						{(IAudio) option.Vars[KEY_AUDIO], ClickHereToSubmit}));
					}
					else
					{
						AudioManager.Play(ClickHereToSubmit);
					}
					AudioManager.SetLastInstruction(ClickHereToSubmit);
					_havePressedAnswer = true;
					PlayTheAttachedAudio = true;
				}
				else
				{
					AudioManager.SetLastInstruction(ClickHereAudio);
				}
			}
			else
			{
				// In multiple-selection mode each mark toggles its own highlight. Once the last
				// selected option is cleared, the first question audio becomes the last
				// instruction again.
				MultipleSelectionAnswerPressed(Options[(int) myButton.Vars[KEY_OPTION]], new PressEventArgs());
				if (myButton.IsHighlighted)
				{
					myButton.Unhighlight();
					if (!Options.Where(opt => opt is IHighlightable && ((IHighlightable) opt).IsHighlighted).ToArray().Any())
					{
						AudioManager.SetLastInstruction(QuestionAudioSequence.Audios[0]);
					}
				}
				else
				{
					AudioManager.SetLastInstruction(ClickHereAudio);
					myButton.Highlight();
				}
			}
		}
		#endregion

		#region Button Events

		private void QuestionSpeakerPressed(object sender, PressEventArgs pressEventArgs)
		{
			AudioManager.Play(QuestionAudios[0]);
		}
		#endregion

		#region Read Question Audio Events

		/// <summary>
		/// Slider buttons of visible panes are highlighted only while the "see more" prompt plays;
		/// Started sets the highlight and Stopped clears it.
		/// </summary>
		private void ClickHereToSeeMoreStopped(object sender, AudioEventArgs audioEventArgs)
		{
			foreach (IHighlightable highlightableSprite in ScrollPanes.Where(scrollPane => scrollPane.Visible).Select(scrollPane => (IHighlightable) scrollPane.SliderButton))
			{
				highlightableSprite.Unhighlight();
			}
		}

		private void ClickHereToSeeMoreStarted(object sender, AudioEventArgs audioEventArgs)
		{
			foreach (IHighlightable highlightableSprite in ScrollPanes.Where(scrollPane => scrollPane.Visible).Select(scrollPane => (IHighlightable) scrollPane.SliderButton))
			{
				highlightableSprite.Highlight();
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Appends every option's read-aloud audio in Options order; each option must carry one
		/// under KEY_AUDIO.
		/// </summary>
		private void AddReadAudiosToQuestionAudioSequence()
		{
			foreach (var audio in Options.Select(option => (IAudio) option.Vars[KEY_AUDIO]))
			{
				QuestionAudioSequence.Audios.Add(audio);
			}
		}

		/// <summary>
		/// Each mark becomes 27×27 at z-index 3, 33 px left of its option on the same y; an option
		/// at (100, 250) puts its mark at (67, 250). The selected mark sits at (0, 0) inside it as
		/// the highlight sprite, then the press handlers are attached and the mark is enabled.
		/// </summary>
		private void PlaceRadioButtons()
		{
			for (int i = 0; i < _radioButtons.Count; i++)
			{
				_radioHis[i].ChangeParentTo(_radioButtons[i]);
				_radioButtons[i].Resize(27, 27);
				_radioButtons[i].ZIndex = 3;
				_radioButtons[i].Location = new Point(Options[i].Location.X - 33, Options[i].Location.Y);
				_radioHis[i].Location = new Point(0, 0);
				_radioButtons[i].HighlightSprite = _radioHis[i];
				Options[i].Pressed += OnOptionPressed;
				_radioButtons[i].Pressed += RadioButtonPressed;
				_radioButtons[i].Enable();
			}
		}

		/// <summary>
		/// Each pane is the frame size minus a ninth-ish width and an eighth-ish height: a 470×399
		/// frame gives 420×349. Index 0 uses the A slider set, and every later index reuses the B
		/// set.
		/// </summary>
		public virtual void SetUpScrollPanes()
		{
			ScrollPanes = new List<IVerticalScrollPane>();

			for (int i = 0; i < _thePassages.Count; i++)
			{
				if (i == 0)
				{
					ScrollPanes.Add(_paneFactory.Create(PassageTextFrame.Width - PassageTextFrame.Width/9.4, PassageTextFrame.Height - PassageTextFrame.Height/7.98, _upArrowA, _downArrowA, _sliderButtonA, _sliderBarA, false));
				}
				else
				{
					ScrollPanes.Add(_paneFactory.Create(PassageTextFrame.Width - PassageTextFrame.Width / 9.4, PassageTextFrame.Height - PassageTextFrame.Height / 7.98, _upArrowB, _downArrowB, _sliderButtonB, _sliderBarB, false));
				}
			}

			for (int i = 0; i < ScrollPanes.Count; i++)
			{
				// All panes share one spot 10 px right and 35 px below the frame's corner, so
				// hiding every pane after the first leaves a single pane showing.
				ScrollPanes[i].Location = new Point(PassageTextFrame.Location.X + 10, PassageTextFrame.Location.Y + 35);
				AddItemsToScrollPane(i);
				ScrollPanes[i].PaneBackgroundColor = new QuaviTix.Color(0, 0, 0, 0);
				ScrollPanes[i].MaskColor = new QuaviTix.Color(0, 0, 0, 0);
				// The pane is raised above the frame, and its buttons go one layer higher so they
				// stay above the pane's contents.
				ScrollPanes[i].ZIndex += 5;
				ScrollPanes[i].UpButton.Location = new Point(335, 0);
				ScrollPanes[i].DownButton.Location = new Point(335, ScrollPanes[i].DownButton.Y);
				ScrollPanes[i].SliderButton.Location = new Point(338, ScrollPanes[i].SliderButton.Y);
				QuestionDisposables.Add(ScrollPanes[i]);

				ScrollPanes[i].UpButton.ZIndex += 1;
				ScrollPanes[i].DownButton.ZIndex += 1;
				ScrollPanes[i].SliderButton.ZIndex += 1;

				if (i > 0)
					ScrollPanes[i].Visible = false;
			}

			_sliderBarA.Location = new Point(349, -15);

			// A non-null B arrow marks that the B set was created, which happens only for more
			// than one passage.
			if (_upArrowB != null)
			{
				_sliderBarB.Location = new Point(349, -15);
			}

			_passageOverlay.Location = new Point(0, 0);
			_passageOverlay.ZIndex += 10;

			// When the passage is not new, the question view is shown at once instead of the
			// passage overlay.
			if (!IsNewPassage)
			{
				_passageOverlay.Visible = false;
				_questionOverlay.Visible = true;
				_questionBkgd.Visible = true;
			}
		}

		/// <summary>
		/// Only creates the slider sprites and registers them for disposal; Initialize queues their
		/// downloads after this returns.
		/// </summary>
		private void DownloadThePaneGraphics()
		{
			_upArrowA = Factory.ButtonFactory.Create(MediaSet, "PPT_slider_arrow_button", mediaNameHighlight:"PPT_slider_arrow_button_hi");
			_downArrowA = Factory.ButtonFactory.Create(MediaSet, "PPT_slider_arrow_button_down", mediaNameHighlight:"PPT_slider_arrow_button_down_hi");
			_sliderBarA = Factory.GraphicFactory.Create(MediaSet, "PPT_slider_bar");
			_sliderButtonA = Factory.ButtonFactory.Create(MediaSet, "PPT_slider_button", mediaNameHighlight:"PPT_slider_button_hi");

			QuestionDisposables.Add(_upArrowA);
			QuestionDisposables.Add(_downArrowA);
			QuestionDisposables.Add(_sliderBarA);
			QuestionDisposables.Add(_sliderButtonA);

			if (_thePassages.Count > 1)
			{
				_upArrowB = Factory.ButtonFactory.Create(MediaSet, "PPT_slider_arrow_button", mediaNameHighlight:"PPT_slider_arrow_button_hi");
				_downArrowB = Factory.ButtonFactory.Create(MediaSet, "PPT_slider_arrow_button_down", mediaNameHighlight:"PPT_slider_arrow_button_down_hi");
				_sliderBarB = Factory.GraphicFactory.Create(MediaSet, "PPT_slider_bar");
				_sliderButtonB= Factory.ButtonFactory.Create(MediaSet, "PPT_slider_button", mediaNameHighlight:"PPT_slider_button_hi");

				QuestionDisposables.Add(_upArrowB);
				QuestionDisposables.Add(_downArrowB);
				QuestionDisposables.Add(_sliderBarB);
				QuestionDisposables.Add(_sliderButtonB);
			}
		}

		private Dictionary<int, List<ISprite>> CreateThePassages()
		{
			// "|" separates passages, and empty segments are dropped. Inside a passage, "[INLINE]"
			// separates pieces: a piece containing "PPT" becomes a graphic named by the trimmed
			// piece, and any other piece becomes text. "Intro[INLINE]PPT_pic|Next" gives passage 0
			// = text, graphic and passage 1 = text.
			var thePassage = Data.TestPassage.Text.Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries).ToList();
			var passagesDictionary = new Dictionary<int, List<ISprite>>();

			var passagesPieces = thePassage.Select(passagePiece => passagePiece.Split(new[]{"[INLINE]"}, StringSplitOptions.RemoveEmptyEntries).ToList()).ToList();

			for (int i = 0; i < thePassage.Count; i++)
			{
				var spriteList = new List<ISprite>();
				foreach (string thePiece in passagesPieces[i])
				{
					if (thePiece.Contains("PPT"))
					{
						spriteList.Add(Factory.GraphicFactory.Create(MediaSet, thePiece.Trim()));
					}
					else
					{
						// A piece made only of whitespace survives RemoveEmptyEntries and becomes
						// an empty text sprite after trimming.
						spriteList.Add(Factory.TextFactory.Create(thePiece.Trim()));
					}
				}
				passagesDictionary.Add(i, spriteList);
			}
			return passagesDictionary;
		}

		private void AddItemsToScrollPane(int theIndex)
		{
			var scrollpaneItems = _thePassages[theIndex];

			for (int i = 0; i < scrollpaneItems.Count; i++)
			{
				// A text piece that follows a graphic is shrunk by 4 points and added with 0
				// instead of 30 as the last argument. The smaller size also feeds the scroll-step
				// maximum below, so a lone 20-point text after a graphic gives 16 × 1.25 = 20.
				if (i > 0 && scrollpaneItems[i - 1] is IGraphic && scrollpaneItems[i] is IText)
				{
					var textItem = (IText)scrollpaneItems[i];
					textItem.FontSize -= 4;
					ScrollPanes[theIndex].AddItem(scrollpaneItems[i], 22, 0);
				}
				else
				{
					ScrollPanes[theIndex].AddItem(scrollpaneItems[i], 22, 30);
				}
			}

			// The scroll step is 1.25 times the largest font size among the pane's text items. For
			// example, a largest size of 20 gives 25. A pane with no text items keeps its default
			// scroll step.
			if (scrollpaneItems.OfType<IText>().Any())
				ScrollPanes[theIndex].ScrollIncrement = (int) (scrollpaneItems.Select(list => list).OfType<IText>().Select(font => font.FontSize).Max()*1.25);
		}
		
		#endregion
	}
}
