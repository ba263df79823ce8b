/*
 * Runs a scripted tutorial on top of the ListenToAStory activity. StateManager drives it through
 * numbered states, and each state method switches on its Interaction count. The flow is a splash
 * and intro, then a loop that asks the child to click three words in turn, then a loop over the
 * first three visible page elements, then a closing prompt. _tutorialCounter is shared by both
 * loops: it indexes _wordsToClick in the first and VisiblePageElements in the second. The event
 * handlers jump to the "clicked" states. PressBegan and PressEnded tint the current target while
 * it is held, and AudioManager_AudioStarted highlights that target when the click-here prompt
 * begins.
 */
using Imagine.Activities.Book.Events;
using Imagine.Activities.ListenToAStory;
using Imagine.Interface;
using Imagine.Interface.Api;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using ColorClass = QuaviTix.Color;
using ColorsClass = QuaviTix.Colors;
using Point = QuaviTix.Point;

namespace Imagine.Activities.HowToReadAStory
{
	[ActivityVisibilityAttribute(ReleaseLevel.Testing, ReleaseVisibility.None)]
	[ProductFeatureAttribute(Product.Global)]
	public partial class HowToReadAStory : ListenToAStory.ListenToAStory
	{
		/// <summary>
		/// AudioManager_AudioStarted matches started audio against this name to spot the click-here
		/// prompt, so the name loaded in SetUpAndIntro and the name matched there stay tied to this
		/// constant.
		/// </summary>
		private const string ClickHereMediaName = "Instruct5";

		/// <summary>
		/// These state ids are used both by the State attributes and by GoToState calls, so each
		/// value must stay unique.
		/// </summary>
		protected const int SetupAndIntroState = 1;
		protected const int ClickWordTutorialState = 2;
		protected const int ClickHereWordInstructionState = 3;
		protected const int ClickedWordState = 4;
		protected const int EndOfClickWordState = 5;
		protected const int RolloverTutorialState = 6;
		protected const int ClickHereRolloverInstructionState = 7;
		protected const int ClickedRolloverState = 8;
		protected const int EndOfRolloverState = 9;
		protected const int EndingState = 10;

		IAudio _introAudio;
		IAudio _hereAreSomeTips;
		IAudio _youCanClickPicture;
		IAudio _youCanClickWord;
		IAudio _dontForgetTheseTips;
		IAudio _clickHere;

		/// <summary>
		/// The array order sets the click sequence, and _textAudios shares its indexes.
		/// TextOnMousePress compares a lowercased click against these entries, so they must stay
		/// lowercase to ever match.
		/// </summary>
		private readonly string[] _wordsToClick = { "we're", "moving", "today" };
		private readonly ColorClass _textHighlightColor = new ColorClass(0, 0, 255);
		private readonly ColorClass _textClickStateColor = ColorsClass.Orange;
		private readonly ColorClass _graphicNormalColor = new ColorClass(120, 120, 120);
		private readonly ColorClass _graphicClickStateColor = ColorsClass.Orange;

		protected string[] test_wordsToClick { get { return _wordsToClick; } }

		/// <summary>
		/// During the word phase this counter is an index into _wordsToClick. RolloverTutorial
		/// resets it to 0, and from then on it indexes VisiblePageElements.
		/// </summary>
		int _tutorialCounter;

		IVideo _splashScreen;
		string _customPageXml;


		/// <summary>
		/// One clip is loaded per entry of _wordsToClick, using the word itself as the media name,
		/// and ClickedWord plays the clip at the same index.
		/// </summary>
		IAudio[] _textAudios;

		public HowToReadAStory(ActivityDependencies dependencies, IDateTime datetime)
			: base(dependencies, datetime)
		{
		}

		protected override void Init()
		{
			base.Init();

			// The custom page text is read for page 1 here, before any state runs, because
			// SetUpAndIntro passes it to both InitPageModelAndBackground and InitPageView.
			_bookNumber = 1;
			_endPageIndex = 3;
			_customPageXml = ListenToAStoryDataBook.GetPageTextProperties(_bookNumber, 1);
		}

		[State(SetupAndIntroState)]
		public void SetUpAndIntro()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_splashScreen = InitializeVideo("SplashScreen", null, true);
					_introAudio = InitializeAudio("IntroAudio", AudioType.InstructionVo, AudioRequirement.Required);
					_hereAreSomeTips = InitializeAudio("Instruct1", AudioType.InstructionVo, AudioRequirement.Required);
					_youCanClickPicture = InitializeAudio("Instruct2", AudioType.InstructionVo, AudioRequirement.Required);
					_youCanClickWord = InitializeAudio("Instruct3", AudioType.InstructionVo, AudioRequirement.Required);
					_dontForgetTheseTips = InitializeAudio("Instruct4", AudioType.InstructionVo, AudioRequirement.Required);
					_clickHere = InitializeAudio(ClickHereMediaName, AudioType.InstructionVo, AudioRequirement.Required);
					_letsGo = new AudioSequence(InitializeAudio("LetsGo", AudioType.InstructionVo, AudioRequirement.Required));

					// The model must exist before interaction 1, which hands it to InitPageView.
					_nextPageModel = InitPageModelAndBackground(_customPageXml);

					_tutorialCounter = 0;
					DisableUserInput();

					_textAudios = new IAudio[_wordsToClick.Length];
					for (int i = 0; i < _textAudios.Length; ++i)
					{
						_textAudios[i] = InitializeAudio(_wordsToClick[i], AudioType.InstructionVo, AudioRequirement.Required);
					}
					break;
				case 1:
					_currentPageIndex = 0;
					_page = InitPageView(_customPageXml, _nextPageModel);
					break;
				case 2:
					// The page is raised above other sprites but kept hidden while the splash
					// video plays. Interaction 3 then shows the page and disposes of the splash.
					_page.Location = new Point(0, 0);
					_page.ZIndex = _page.ZIndex + 1;
					_page.Visible = false;

					_splashScreen.Location = new Point(0, 0);
					StateManager.WaitFor(_splashScreen.Play());
					AudioManager.Play(_introAudio);
					break;
				case 3:
					_page.Visible = true;
					_splashScreen.Visible = false;
					_splashScreen.Dispose();
					StateManager.GoToState(ClickWordTutorialState);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(ClickWordTutorialState)]
		public void ClickWordTutorial()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					NavBar.LegacyShow(false, false);
					_page.Visible = true;
					_page.IsInFront = true;
					_page.UserCanFlip = false;
					_page.Enable();
					// Every visible page element is disabled so that only words respond during the
					// word phase. The rollover phase later enables the elements one at a time.
					for (int i = 0; i < _page.VisiblePageElements.Count; ++i)
					{
						_page.VisiblePageElements[i].Disable();
					}
					break;
				case 1:
					StateManager.WaitFor(AudioManager.PlayInstruction(_hereAreSomeTips));
					break;
				case 2:
					StateManager.WaitFor(AudioManager.PlayInstruction(_youCanClickWord));
					// The click handler is attached here and removed in EndOfClickingWords, so
					// word clicks count only between those two states.
					_page.WordMouseLeftButtonClick += TextOnMousePress;
					break;
				case 3:
					StateManager.GoToState(ClickHereWordInstructionState);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(ClickHereWordInstructionState)]
		public void ClickWordInstructions()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					StateManager.WaitFor(AudioManager.PlayInstruction(_clickHere));
					break;
				// After this interaction the state only repeats its default case. It leaves when
				// TextOnMousePress moves to ClickedWordState; the 15000 passed to
				// TimeOutManager.Start runs alongside that wait.
				case 1:
					UserInput.Enable();
					TimeOutManager.Start(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;

			}
		}

		[State(ClickedWordState)]
		public void ClickedWord()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					UserInput.Disable();
					TimeOutManager.Stop();
					// Input and the timeout are switched off before the word clip plays, so no
					// further click can re-enter this state while the current word is being
					// handled.
					StateManager.WaitFor(AudioManager.Play(_textAudios[_tutorialCounter]));
					_page.Unhighlight();
					_page.HighlightText(_wordsToClick[_tutorialCounter], 1);
					break;
				case 1:
					_page.UnHighlightText(_wordsToClick[_tutorialCounter], 1);
					// Worked example: clicks 1 and 2 raise the counter to 1 and then 2, and both
					// times control returns to the instruction state. The third click raises it to
					// 3, which equals the array length, so control moves to EndOfClickWordState.
					if (++_tutorialCounter < _wordsToClick.Length)
					{
						// go back for another click
						StateManager.GoToState(ClickHereWordInstructionState);
					}
					else
					{
						StateManager.GoToState(EndOfClickWordState);
					}
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(EndOfClickWordState)]
		public void EndOfClickingWords()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_page.WordMouseLeftButtonClick -= TextOnMousePress;
					break;
				case 1:
					StateManager.GoToState(RolloverTutorialState);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(RolloverTutorialState)]
		public void RolloverTutorial()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					UserInput.Disable();
					TimeOutManager.Stop();
					_page.Disable();
					_page.UserCanFlip = false;
					// The counter restarts at 0 so that the rollover phase begins with the first
					// visible element.
					_tutorialCounter = 0;
					break;
				case 1:
					StateManager.WaitFor(Delay(750));
					break;
				case 2:
					StateManager.WaitFor(AudioManager.PlayInstruction(_youCanClickPicture));
					break;
				case 3:
					StateManager.GoToState(ClickHereRolloverInstructionState);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(ClickHereRolloverInstructionState)]
		public void ClickHereRolloverState()
		{
			switch (StateManager.Interaction)
			{

				case 0:
					StateManager.WaitFor(AudioManager.PlayInstruction(_clickHere));
					break;
				case 1:
					// Only the current element gets the Pressed handler and is enabled.
					// RolloverClickedState removes the handler and disables the element again, so
					// a single target is live at any time.
					_page.VisiblePageElements[_tutorialCounter].Pressed += RolloverPressed;
					_page.VisiblePageElements[_tutorialCounter].Enable();
					UserInput.Enable();
					TimeOutManager.Start(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(ClickedRolloverState)]
		public void RolloverClickedState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					UserInput.Disable();
					TimeOutManager.Stop();
					StateManager.WaitFor(Delay(1000));
					_page.VisiblePageElements[_tutorialCounter].Highlight();
					_page.VisiblePageElements[_tutorialCounter].Pressed -= RolloverPressed;
					break;
				case 1:
					_page.VisiblePageElements[_tutorialCounter].Unhighlight();
					_page.VisiblePageElements[_tutorialCounter].Disable();

					++_tutorialCounter;
					// The limit is a fixed 3, indexes 0 to 2, and is not tied to the number of
					// words. The page needs at least three visible elements, or the index above
					// goes out of range.
					if (_tutorialCounter > 2)
						StateManager.GoToState(EndOfRolloverState);
					else
						StateManager.GoToState(ClickHereRolloverInstructionState);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(EndOfRolloverState)]
		public void RolloverEndState()
		{
			if (StateManager.Interaction == 0)
			{
				_page.Disable();
				StateManager.GoToState(EndingState);
			}
			else
			{
				StateManager.RepeatInteraction();
			}
		}

		[State(EndingState)]
		public void EndState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					StateManager.WaitFor(Delay(750));
					NavBar.EnableButton(NavBarButton.Play, false);
					break;
				case 1:
					StateManager.WaitFor(AudioManager.PlayInstruction(_dontForgetTheseTips));
					break;
				case 2:
					// This prompt is not waited on, so interaction 3 enables input while it is
					// still playing.
					AudioManager.PlayInstruction(_letsGo);
					break;
				case 3:
					UserInput.Enable();
					TimeOutManager.Start(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		void TextOnMousePress(object o, TextBoxWordEventArgs args)
		{
			// A click on any other word is ignored and the state keeps repeating.
			if (args.Word.ToLower() == _wordsToClick[_tutorialCounter])
			{
				StateManager.GoToState(ClickedWordState);
			}
		}

		public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
		{
			switch (e.Audio.AudioName)
			{
				// When the click-here prompt starts, the current target is highlighted according
				// to the state: in the rollover state the element's graphic is highlighted through
				// IHighlightable, and in the word state the current word is highlighted as text.
				case ClickHereMediaName:
					if (StateManager.State == ClickHereRolloverInstructionState)
					{
						((IHighlightable)(_page.VisiblePageElements[_tutorialCounter].VisibleElement as IGraphic)).Highlight();
					}
					else if (StateManager.State == ClickHereWordInstructionState)
					{
						_page.HighlightText(_wordsToClick[_tutorialCounter], 1);
					}
					break;
				default:
					break;
			}

			base.AudioManager_AudioStarted(sender, e);
		}

		void RolloverPressed(object sender, PressEventArgs args)
		{
			StateManager.GoToState(ClickedRolloverState);
		}

		public override void PressBegan(Point pressPoint, ISprite sprite)
		{
			// click word gestures
			if (StateManager.State == ClickHereWordInstructionState)
			{
				IText text = sprite as IText;
				if (text != null)
				{
					TextInstance textInstance = text.GetTextInstanceAtPoint(pressPoint);

					// This comparison is case-sensitive, unlike the lowercased comparison in
					// TextOnMousePress, so a word with different casing gets no press tint even
					// though its click still counts.
					if (textInstance.Text == _wordsToClick[_tutorialCounter])
					{
						text.SetHighlightColor(_textClickStateColor);
						text.HighlightText(textInstance.Text, textInstance.Instance);
					}
				}
			}

			if (StateManager.State == ClickHereRolloverInstructionState)
			{
				IGraphic graphic = sprite as IGraphic;
				if (graphic != null && graphic == _page.VisiblePageElements[_tutorialCounter].VisibleElement)
				{
					graphic.SetColor(_graphicClickStateColor);
				}
			}

			base.PressBegan(pressPoint, sprite);
		}

		public override void PressEnded(Point pressPoint, ISprite sprite)
		{
			if (StateManager.State == ClickHereWordInstructionState)
			{
				IText text = sprite as IText;
				if (text != null)
				{
					// The blue highlight colour is restored on any text sprite when a press ends,
					// whichever word was pressed, so later highlights use blue instead of the
					// press tint.
					text.SetHighlightColor(_textHighlightColor);
				}
			}
			if (StateManager.State == ClickHereRolloverInstructionState)
			{
				IGraphic graphic = sprite as IGraphic;
				if (graphic != null && graphic == _page.VisiblePageElements[_tutorialCounter].VisibleElement)
				{
					// The press tint is undone by setting the fixed grey _graphicNormalColor, not
					// the graphic's earlier colour.
					graphic.SetColor(_graphicNormalColor);
				}
			}

			base.PressEnded(pressPoint, sprite);
		}
	}
}
