/*
 * Runs a two-word vocabulary activity as numbered states. StateManager calls the method bound to
 * the current state, and its switch on StateManager.Interaction picks the step to run. The intro
 * video plays first, then two crates slide in on a conveyor carrying the dataset's two target
 * words. The student picks a crate and types its word one letter at a time. The crate then opens
 * onto a video that can be played twice, and the student picks the correct definition from three.
 * Fields such as _lastClickedCrate, indexSuffix, _correctCount and the crate completion flags
 * carry state between the steps. The loop returns to the crates until both are done.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.Effects;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Language = QuaviTix.Language;

namespace Imagine.Activities.WordWarehouse
{
	[ProductFeature(Product = Product.Core)]
	[ActivityVisibility(ReleaseLevel.Released, ReleaseVisibility.Visible)]
	public partial class WordWarehouse : Activity
	{
		/// <summary>
		/// IntroVideo and UnlockTheCrateSetup leave through GoToNextState, and every other
		/// transition names its target. These states therefore expect the next state to be numbered
		/// one higher: 1 then 2, and 4 then 5.
		/// </summary>
		protected const int IntroVideoStateIndex = 1;
		protected const int MoveCratesStateIndex = 2;
		protected const int StartActivityStateIndex = 3;
		protected const int UnlockTheCrateSetupStateIndex = 4;
		protected const int UnlockTheCrateStateIndex = 5;
		protected const int CorrectLetterStateIndex = 6;
		protected const int IncorrectLetterStateIndex = 7;
		protected const int OpenTheCrateStateIndex = 8;
		protected const int PlayVideoStateIndex = 9;
		protected const int SelectDefinitionStateIndex = 10;
		protected const int CorrectDefinitionStateIndex = 11;
		protected const int IncorrectDefinitionStateIndex = 12;
		protected const int FinishStateIndex = 13;

		/// <summary>
		/// Higher values draw on top. Crate2 uses CrateZIndex + 1 so it sits above crate1. The
		/// full-screen black rectangle at 140 covers the open crate at 130 but stays under the
		/// video at 150. The question panel and the keyboard sit above everything else.
		/// </summary>
		private const int CrateZIndex = 100;
		private const int OpenCrateZIndex = 130;
		private const int VideoBackgroundZIndex = 140;
		private const int VideoZIndex = 150;
		private const int QuestionPanelZIndex = 160;
		private const int UnderscoresZIndex = 170;
		private const int KeyboardZIndex = 200;

		/// <summary>
		/// The conveyor has NumPins roller graphics placed side by side. The first pin is offset
		/// RollerLeftShift to the right, and each pin is lifted RollerVerticalShift above the
		/// bottom edge.
		/// </summary>
		private const int NumPins = 11;
		private const int RollerLeftShift = 15;
		private const int RollerVerticalShift = 7;

		/// <summary>
		/// Where each word text slides after its crate is rescaled. The text is created as a child
		/// of its crate, so these points follow the crate.
		/// </summary>
		private readonly Point VocabWord1SlidePoint = new Point(35, 23);
		private readonly Point VocabWord2SlidePoint = new Point(44, 28);

		/// <summary>
		/// Set by Crate1Open or Crate2Open. Every later state uses it to choose the word, audio,
		/// video and sprite positions until the next crate is picked.
		/// </summary>
		private Crates _lastClickedCrate;

		private readonly WordWarehouseDataProvider _dynamicDataProvider;

		/// <summary>
		/// Loaded in IntroVideo interaction 0. MoveCrates reads Questions[0] and Questions[1] from
		/// it, and SelectDefinition reads the definitions.
		/// </summary>
		private QuaviTix.DynamicDataPOCOs.WordWarehouseDatasetData _dataSetInfo;

		/// <summary>
		/// Built once. It turns every pin 6 degrees per call, and it is registered with
		/// StateManager only while a crate slides along the conveyor.
		/// </summary>
		private Action rollerpinRotateDelegate;

		private IVideo _introVideo;
		private IAudio _backgroundNoise;
		private IAudio _rollerPinSfx;

		private IGraphic _crate1;
		private IGraphic _crate2;

		private GlowEffect _dropShadow;

		/// <summary>
		/// Set in CorrectDefinitionSelected. While set, MoveCrates loads the dim crate art and
		/// skips the slide-in, and StartActivity neither flashes nor enables that crate.
		/// </summary>
		private bool _crate1Complete;
		private bool _crate2Complete;

		/// <summary>
		/// MoveCrates runs again after the first crate is finished. This flag makes sure the pins
		/// and the conveyor audio are created and laid out only once.
		/// </summary>
		private bool _rollerpinsInitialized;

		/// <summary>
		/// Resting positions of the crates. MoveCrates slides the crates here, and
		/// ReturnCrateToNormalPosition slides them back here.
		/// </summary>
		private Point _crate1Pos;
		private Point _crate2Pos;

		private IGraphic _background;

		private List<IGraphic> _rollerpin;

		private IText _vocabWord1;
		private IText _vocabWord2;

		private IAudio WW_1;

		/// <summary>
		/// Index in _wordToSpell of the next letter to type, which is also the index of the
		/// underscore that flashes. UnlockTheCrateSetup resets it to 0 for each crate.
		/// </summary>
		private int _correctCount;
		private int _numLettersInVocabWord;
		private int _sWidth;
		/// <summary>
		/// 1-based question numbers. indexSuffix[0] is the question shown on crate1 and
		/// indexSuffix[1] the one on crate2. The same numbers build the asset names TargetWord,
		/// TargetVideo and TargetDefinition.
		/// </summary>
		private int[] indexSuffix = new int[2];

		private string _wordToSpell;

		private Point _topCenterOfScreen;

		private IAudio _zoomBackSfx;
		private IAudio _zoomForwardSfx;
		private IAudio _vocabWord;
		private IAudio _vocabWordL1;
		private IAudio _instruct3;
		private IAudio _instruct5;

		private IKeyboardSprite _keyboard;
		private List<IGraphic> _underscores;

		private IAudio _incorrectSfx;
		private IAudio _correctLetterAudio;
		private IAudio _correctSfx;
		private List<IAudio> _rewards;

		/// <summary>
		/// Counts full plays of the crate video. PlayVideo shows the play button again after one
		/// play and disposes it after two.
		/// </summary>
		private int _videoPlayCount;

		/// <summary>
		/// The video size while it sits inside the open crate. PlayVideo restores this size after
		/// the full-screen play.
		/// </summary>
		private double _vidWidthReduc;
		private double _vidHeightReduc;

		private IAudio _instruct6;
		private IAudio _crateOpenSfx;

		private IGraphic _playButton;
		private IGraphic _playButtonHi;

		private IAnimation _openCrate;
		private Point _crateVidPos;
		private IVideo _video;

		private IAudio _instruct7;
		private IAudio _moveOnAudio;

		private IRectangleSprite _videoLetterBoxBackground;

		private IGraphic _questionPanel;

		private IAudio _instruct8;

		private IText _targetText;
		private List<IText> _possibleDefinitions;
		private List<IAudio> _definitionsAudio;
		private IAudio _translationDefinitionAudio;

		/// <summary>
		/// A permutation of the definition rows. Shuffling moves only the buttons on screen, so
		/// index 0 in _answerButtons, _possibleDefinitions and _definitionsAudio is always the
		/// correct definition.
		/// </summary>
		private List<int> _definitionOrder = new List<int>() { 0, 1, 2 };
		private List<IButtonSprite> _answerButtons;
		private IButtonSprite _checkmark;
		private IButtonSprite _checkmarkSelected;
		/// <summary>
		/// Cleared when a wrong definition is confirmed, and set again in CorrectDefinitionSelected
		/// before the next crate. While it is false, the checkmark press is fired automatically.
		/// </summary>
		private bool _correctOnFirstTry = true;
		/// <summary>
		/// Index of the answer button pressed last, or null before any button has been pressed. The
		/// checkmark handler reads it to pick the correct or the incorrect state.
		/// </summary>
		private int? _definitionPressedIndex;

		private IAudio _incorrectDef;
		private IAudio _instruct10;
		private IAudio _greatJob;
		private IAudio _instruct11;

		private IAudio _letsgo;

		public WordWarehouse(ActivityDependencies dependencies)
			: base(dependencies)
		{
			_dynamicDataProvider = new WordWarehouseDataProvider(DynamicDataProvider);
		}

		/// <summary>
		/// Nothing is set up here. Every state loads its assets in its own interaction 0.
		/// </summary>
		protected override void Init()
		{

		}

		#region Testing Properties

		/// <summary>
		/// Protected accessors that let derived classes reach private sprites.
		/// </summary>
		protected IGraphic test_Crates1 { get { return _crate1; } }

		protected IGraphic test_Crates2 { get { return _crate2; } }

		protected IText test_vocabWord1 { get { return _vocabWord1; } }

		protected IText test_vocabWord2 { get { return _vocabWord2; } }

		protected IKeyboardSprite test_keyboard { get { return _keyboard; } }

		protected IGraphic test_playButton { get { return _playButton; } }

		protected List<IText> test_possibleDefinitions { get { return _possibleDefinitions; } }

		protected List<IButtonSprite> test_answerButtons { get { return _answerButtons; } }

		protected IButtonSprite test_checkmark { get { return _checkmark; } }
		#endregion


		// ********************************************************************
		// *                   State methods start here                       *
		// ********************************************************************
		#region

		[State(IntroVideoStateIndex)]
		public void IntroVideo()
		{
			switch (StateManager.Interaction)
			{
			case 0:
				// The dataset must be loaded here, because MoveCrates interaction 1 reads the
				// question texts.
				_introVideo = InitializeVideo("WW_IntroVideo", null, true);
				_dataSetInfo = _dynamicDataProvider.GetDatasetData(DataSet);
				break;
			case 1:
				// The intro video is not disposed here. MoveCrates disposes it when the first
				// crate slide begins.
				_introVideo.Location = new Point(0, 0);
				StateManager.WaitFor(_introVideo.Play());
				break;
			case 2:
				StateManager.GoToNextState();
				break;
			default:
				StateManager.RepeatInteraction();
				break;
			}
		}

		[State(MoveCratesStateIndex)]
		public void MoveCrates()
		{
			switch (StateManager.Interaction)
			{
			case 0:
				// Each entry loads fresh crates. On a return visit, the earlier crates were
				// disposed in RemoveCrates, and a finished crate comes back with its dim art.
				_background = InitializeGraphic("WW_background");
				_crate1 = InitializeGraphic(_crate1Complete ? "WW_crate1_dim" : "WW_crate1");
				_crate2 = InitializeGraphic(_crate2Complete ? "WW_crate2_dim" : "WW_crate2");
				_crate1Pos = new Point(21, 109);
				_crate2Pos = new Point(374, 143);
				_vocabWord1 = InitializeText(string.Empty, _crate1);
				_vocabWord2 = InitializeText(string.Empty, _crate2);

				// The pins persist across visits, so they and their audio are created only on the
				// first entry.
				if (!_rollerpinsInitialized)
				{
					_rollerpin = new List<IGraphic>();

					for (var i = 0; i < NumPins; i++)
					{
						_rollerpin.Add(InitializeGraphic("WW_rollerpin"));
					}

					_rollerPinSfx = InitializeAudio("WW_conveyor_sfx", AudioType.Sfx);
					_backgroundNoise = InitializeAudio("WW_background_noise", AudioType.Sfx);
				}
				break;
			case 1:
				UserInput.Disable();
				_background.Location = new Point(0, 0);
				// A single glow effect is shared as the highlight effect of both crates and of
				// every underscore.
				_dropShadow = new GlowEffect
				{
					GlowColor = new Color(255, 237, 230, 44)
				};
				// The crates start off screen on opposite sides, crate1 at x 1200 and crate2 at x
				// -400. Interaction 2 slides them to their resting points.
				_crate1.Location = new Point(1200, 109);
				_crate1.ZIndex = CrateZIndex;
				_crate1.HighlightEffect = _dropShadow;
				_crate1.PressBegan += (s, e) => _crate1.Highlight();
				_crate1.PressEnded += (s, e) => _crate1.Unhighlight();
				_crate1.Pressed += (sender, args) => Crate1Open();

				_crate2.Location = new Point(-400, 143);
				_crate2.ZIndex = CrateZIndex + 1;
				_crate2.HighlightEffect = _dropShadow;
				_crate2.PressBegan += (s, e) => _crate2.Highlight();
				_crate2.PressEnded += (s, e) => _crate2.Unhighlight();
				_crate2.Pressed += (sender, args) => Crate2Open();
				// The longer word goes on crate2. For example, with Questions[0] "warehouse" (9
				// letters) and Questions[1] "crate" (5), indexSuffix becomes {2, 1}, so crate1
				// shows "crate" and crate2 shows "warehouse". Equal lengths keep the order {1, 2}.
				if (_dataSetInfo.Questions[0].TargetText.Length > _dataSetInfo.Questions[1].TargetText.Length)
				{
					indexSuffix[0] = 2;
					indexSuffix[1] = 1;
				}
				else
				{
					indexSuffix[0] = 1;
					indexSuffix[1] = 2;
				}
				// Subtracting 1 turns the 1-based suffix into a Questions index.
				_vocabWord1.SetText(_dataSetInfo.Questions[(indexSuffix[0] - 1)].TargetText);
				_vocabWord1.FontSize = 48;
				_vocabWord1.Width = _crate1.Width;
				_vocabWord1.Height = _crate1.Height;
				_vocabWord1.TextAlignment = TextAlignment.Center;
				_vocabWord1.VerticalContentAlignment = VerticalContentAlignment.Middle;
				_vocabWord1.Location = new Point(0, 0);
				_vocabWord2.SetText(_dataSetInfo.Questions[(indexSuffix[1] - 1)].TargetText);
				_vocabWord2.FontSize = 48;
				_vocabWord2.Width = _crate2.Width;
				_vocabWord2.Height = _crate2.Height;
				_vocabWord2.TextAlignment = TextAlignment.Center;
				_vocabWord2.VerticalContentAlignment = VerticalContentAlignment.Middle;
				_vocabWord2.Location = new Point(0, 0);

				if (!_rollerpinsInitialized)
				{
					for (var i = 0; i < NumPins; i++)
					{
						// Pin i sits at x = 15 + width * i. Its y puts it half a pin height plus 7
						// above the natural screen bottom, before the registration point is
						// centered.
						_rollerpin[i].Location = new Point((RollerLeftShift + (_rollerpin[i].Width * i)),
						AppConstants.NaturalScreenHeight - (_rollerpin[i].Height / 2) - RollerVerticalShift);
						_rollerpin[i].CenterRegPoint();
						// Each pin starts at a random multiple of its index, so the pins do not
						// look in step.
						_rollerpin[i].Rotate(i * (RandomFactory.Next(6, 12)), true, Axis.Z);
					}
					rollerpinRotateDelegate = () =>
					{
						foreach (var pin in _rollerpin)
						{
							pin.Rotate(6, true, Axis.Z);
						}
					};
					_rollerpinsInitialized = true;
				}

				// On a return visit the code jumps to interaction 5, which places the crates at
				// once. The rest of this case still runs, and interaction 5 unregisters the
				// delegate that is registered here.
				if (_crate1Complete || _crate2Complete)
				{
					StateManager.GoToInteraction(5);
				}

				StateManager.RegisterAction(rollerpinRotateDelegate);
				StartBackgroundNoises();
				break;
			case 2:
				// Interaction 2 runs only on the first visit, because later visits jump to 5, so
				// the intro video is disposed once.
				_introVideo.Dispose();
				_crate1.SlideTo(_crate1Pos, 1000);
				AudioManager.PlaySfx(_rollerPinSfx, .5f);
				// Only crate2's slide is awaited. Both slides take 1000 ms, so they finish
				// together.
				StateManager.WaitFor(_crate2.SlideTo(_crate2Pos, 1000));
				break;
			case 3:
				// Once the crates arrive, the conveyor sound stops and the pins stop turning.
				AudioManager.InterruptNonSingleChannelSfx();
				StateManager.UnRegisterAction(rollerpinRotateDelegate);
				break;
			case 4:
				StateManager.GoToState(StartActivityStateIndex);
				break;
			case 5:
				StateManager.UnRegisterAction(rollerpinRotateDelegate);
				_crate1.Location = _crate1Pos;
				_crate2.Location = _crate2Pos;
				StateManager.GoToState(StartActivityStateIndex);
				break;
			default:
				StateManager.RepeatInteraction();
				break;
			}
		}

		[State(StartActivityStateIndex)]
		public void StartActivity()
		{
			switch (StateManager.Interaction)
			{
			case 0:
				WW_1 = InitializeAudio("WW_1", AudioType.MainInstruction);
				// Only unfinished crates flash while the main instruction plays. Stopping the
				// instruction stops both crates.
				WW_1.Started += (sender, args) =>
				{
					if (!_crate1Complete)
					{
						_crate1.StartFlashing();
					}
					if (!_crate2Complete)
					{
						_crate2.StartFlashing();
					}
				};
				WW_1.Stopped += (sender, args) =>
				{
					_crate1.StopFlashing();
					_crate2.StopFlashing();
				};
				// Pressing an enabled crate runs Crate1Open or Crate2Open, which leaves this
				// state.
				UserInput.Enable();
				if (!_crate1Complete) { _crate1.Enable(); }
				if (!_crate2Complete) { _crate2.Enable(); }
				break;
			case 1:
				AudioManager.PlayInstruction(WW_1, false);
				break;
			case 2:
				NavBar.LegacyShow(false, false);
				break;
			case 3:
				TimeOutManager.Start(15000);
				break;
			default:
				StateManager.RepeatInteraction();
				break;
			}
		}

		[State(UnlockTheCrateSetupStateIndex)]
		public void UnlockTheCrateSetup()
		{
			switch (StateManager.Interaction)
			{
			case 0:
				UserInput.Disable();
				_correctCount = 0;
				_sWidth = 272;
				// The word to spell is read back from the chosen crate's text, which holds its
				// question's TargetText.
				if (_lastClickedCrate == Crates.Crate1) { _wordToSpell = _vocabWord1.GetText(); }
				if (_lastClickedCrate == Crates.Crate2) { _wordToSpell = _vocabWord2.GetText(); }
				// With _sWidth at 272 this gives (264, 10). Crate2 slides there, and crate1 slides
				// to x 284.
				_topCenterOfScreen = new Point((400 - (_sWidth / 2)), 10);
				// The same asset name is loaded twice: once as main audio and once as
				// native-language audio, used when the student's first language is not English.
				if (_lastClickedCrate == Crates.Crate1) { _vocabWord = InitializeAudio("TargetWord" + indexSuffix[0], AudioType.MainInstruction); _vocabWordL1 = InitializeAudio("TargetWord" + indexSuffix[0], AudioType.NativeLanguageInstruction); }
				else { _vocabWord = InitializeAudio("TargetWord" + indexSuffix[1], AudioType.MainInstruction); _vocabWordL1 = InitializeAudio("TargetWord" + indexSuffix[1], AudioType.NativeLanguageInstruction); }
				_zoomBackSfx = InitializeAudio("WW_zoom_back_sfx", AudioType.Sfx);
				_zoomForwardSfx = InitializeAudio("WW_zoom_forward_sfx", AudioType.Sfx);
				_instruct3 = InitializeAudio("WW_12", AudioType.MainInstruction);
				_instruct5 = InitializeAudio("WW_5", AudioType.MainInstruction);
				// InitKeyboard returns early once the keyboard exists, so the keyboard and its
				// handlers are created only once across both crates.
				InitKeyboard();
				_underscores = new List<IGraphic>();
				_numLettersInVocabWord = _wordToSpell.Length;
				_underscores = new List<IGraphic>();
				// There is one underscore per character, spaces included, so underscore indexes
				// match character indexes. PlaceUnderscores does not position the underscores at
				// spaces.
				for (int i = 0; i < _numLettersInVocabWord; i++)
				{
					_underscores.Add(InitializeGraphic("WW_underscore"));
					_underscores[i].HighlightEffect = _dropShadow;
					_underscores[i].HighlightSprite = InitializeGraphic("WW_underscore_hi", _underscores[i]);
					_underscores[i].HighlightSprite.RegPoint = new Point(6, 7);
				}
				_incorrectSfx = InitializeAudio("WW_incorrect_sfx", AudioType.Sfx);
				_correctLetterAudio = InitializeAudio("WW_4", AudioType.MainInstruction);
				_correctSfx = InitializeAudio("WW_correct", AudioType.Sfx);
				_rewards = new List<IAudio>
				{
					InitializeAudio("WW_Reward1", AudioType.MainInstruction),
					InitializeAudio("WW_Reward2", AudioType.MainInstruction),
					InitializeAudio("WW_Reward3", AudioType.MainInstruction)
				};
				break;
			case 1:
				// The crate that was not chosen slides away: crate1 to the left, or crate2 to the
				// right with the pins turning. Interaction 2 unregisters the pins in both cases.
				if (_lastClickedCrate == Crates.Crate2) { StateManager.WaitFor(_crate1.SlideTo(new Point(-500, 109), 1500)); }
				if (_lastClickedCrate == Crates.Crate1)
				{
					StateManager.RegisterAction(rollerpinRotateDelegate);
					StateManager.WaitFor(_crate2.SlideTo(new Point(1200, 143), 2000));
				}

				AudioManager.PlaySfx(_rollerPinSfx, .5f);
				break;
			case 2:
				AudioManager.InterruptNonSingleChannelSfx();
				StateManager.UnRegisterAction(rollerpinRotateDelegate);
				break;
			case 3:
				// The crate shrinks and moves to the top center while the zoom sound plays. Both
				// are awaited.
				StateManager.WaitFor(AudioManager.PlaySfx(_zoomBackSfx, .5f));
				ShrinkAndCenterCrate(_lastClickedCrate);
				break;
			case 4:
				PlaceUnderscores();
				break;
			case 5:
				// The instruction plays first, then the word itself.
				StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct3, _vocabWord)));
				break;
			case 6:
				_keyboard.LayoutKeys(new Point(0, -7), 41, 10, 63, 50, 24);

				// On touch screens the keyboard rises from below the screen to y 350, centered.
				// Otherwise it is placed at the offscreen location but is still made visible and
				// enabled.
				if (IsTouchScreen)
				{
					_keyboard.Location = new Point(AppConstants.NaturalScreenWidth / 2d - _keyboard.Width / 2d, AppConstants.NaturalScreenHeight);
					_keyboard.SlideTo(new Point(AppConstants.NaturalScreenWidth / 2d - _keyboard.Width / 2d, 350), 500);
				}
				else
					_keyboard.Location = SpriteConstants.OffscreenLocation;

				_keyboard.Visible = true;
				EnableOnscreenKeyboardButtons();
				UserInput.Enable();
				break;
			case 7:
				break;
			case 8:
				// Moves on to UnlockTheCrate, which flashes the underscore for the first letter.
				StateManager.GoToNextState();
				break;
			default:
				StateManager.RepeatInteraction();
				break;
			}
		}

		[State(UnlockTheCrateStateIndex)]
		public void UnlockTheCrate()
		{
			switch (StateManager.Interaction)
			{
			case 0:
				EnableOnscreenKeyboardButtons();
				// Steps over one space. For "ice cream", after "e" is typed the count is 3 (a
				// space), so it becomes 4 and underscore 4 flashes for "c".
				if (_wordToSpell.Substring(_correctCount, 1) == " ") { _correctCount++; }
				_underscores[_correctCount].StartFlashing();
				break;
			case 1:
				EnableUserInput(15000, false);
				break;
			default:
				StateManager.RepeatInteraction();
				break;
			}
		}

		[State(CorrectLetterStateIndex)]
		public void CorrectLetterSelected()
		{
			switch (StateManager.Interaction)
			{
			case 0:
				DisableUserInput(true);
				// The letter is drawn at the current index before the count moves on, so the count
				// always names the next letter to type.
				DisplayCorrectLetter(_correctCount);
				_correctCount++;
				AudioManager.PlaySfx(_correctSfx, .5f);
				break;
			case 1:
				// Once every character has been filled in, the crate opens. Otherwise interaction
				// 2 goes back for the next letter.
				if (_correctCount >= _numLettersInVocabWord)
				{
					StateManager.GoToState(OpenTheCrateStateIndex);
					break;
				}
				break;
			case 2:
				StateManager.GoToState(UnlockTheCrateStateIndex);
				break;
			default:
				StateManager.RepeatInteraction();
				break;
			}
		}

		[State(IncorrectLetterStateIndex)]
		public void IncorrectLetterSelected()
		{
			switch (StateManager.Interaction)
			{
			case 0:
				DisableUserInput(true);
				StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, .5f));
				break;
			case 1:
				// A wrong key still fills in the correct letter and advances the count. Each
				// crate's word is therefore completed after one key press for each non-space
				// letter.
				DisplayCorrectLetter(_correctCount);
				_correctCount++;
				StateManager.WaitFor(AudioManager.PlayInstruction(_correctLetterAudio, false));
				break;
			case 2:
				if (_correctCount >= _numLettersInVocabWord)
				{
					StateManager.GoToState(OpenTheCrateStateIndex);
				}
				else
				{
					// When the student goes back to spelling, this sets the last instruction to
					// the spelling prompt.
					AudioManager.SetLastInstruction(_instruct5);
					StateManager.GoToState(UnlockTheCrateStateIndex);
				}
				break;
			default:
				StateManager.RepeatInteraction();
				break;
			}
		}

		[State(OpenTheCrateStateIndex)]
		public void OpenTheCrate()
		{
			switch (StateManager.Interaction)
			{
			case 0:
				DisableUserInput(true);
				_videoPlayCount = 0;
				_instruct6 = InitializeAudio("WW_6", AudioType.MainInstruction);
				_crateOpenSfx = InitializeAudio("WW_crateOpenSfx", AudioType.Sfx);
				_playButton = InitializeGraphic("WW_playbutton");
				_playButtonHi = InitializeGraphic("WW_playbutton_hi", _playButton);
				_playButton.HighlightSprite = _playButtonHi;
				_playButton.PressBegan += (sender, args) => _playButton.Highlight();
				_playButton.PressEnded += (sender, args) => _playButton.Unhighlight();
				// Each press restarts PlayVideo from interaction 0.
				_playButton.Pressed += (s, e) => StateManager.GoToState(PlayVideoStateIndex);

				if (_lastClickedCrate == Crates.Crate1)
				{
					_openCrate = InitializeAnimation("WW_open_crate1_anim");
					_video = InitializeVideo("TargetVideo" + indexSuffix[0], null, true);
					// These positions are taken while the crate is still shrunk and centered. With
					// crate1 at (284, 10) from ShrinkAndCenterCrate, this gives (72, 148).
					_crateVidPos = new Point(_crate1.X - 212, _crate1.Y + 138);
				}
				else
				{
					_openCrate = InitializeAnimation("WW_open_crate2_anim");
					_video = InitializeVideo("TargetVideo" + indexSuffix[1], null, true);
					_crateVidPos = new Point((_crate2.X + 175), (_crate2.Y + 181));
				}
				// Plays one of the three rewards at random and waits for it to finish.
				StateManager.WaitFor(AudioManager.PlayInstruction(_rewards[RandomFactory.Next(_rewards.Count)], false));
				break;
			case 1:
				if (_lastClickedCrate == Crates.Crate1)
				{
					// The video is sized to fit the open crate: smaller for crate1, larger for
					// crate2.
					_vidWidthReduc = 235;
					_vidHeightReduc = 215;
				}
				else
				{
					_vidWidthReduc = 290;
					_vidHeightReduc = 265;
				}
				_video.Resize(_vidWidthReduc, _vidHeightReduc);
				// The keyboard slides back below the bottom of the screen.
				_keyboard.SlideTo(new Point(AppConstants.NaturalScreenWidth / 2d - _keyboard.Width / 2d, AppConstants.NaturalScreenHeight), 500);
				break;
			case 2:
				ReturnCrateToNormalPosition(_lastClickedCrate);
				FadeOutUnderscores();
				break;
			case 3:
				_crate1.ZIndex = CrateZIndex;
				RemoveUnderscores();
				if (_lastClickedCrate == Crates.Crate1)
				{
					// The open-crate animation is attached to the chosen crate at a fixed offset,
					// so it lines up with the crate art.
					_openCrate.ChangeParentTo(_crate1);
					_openCrate.Location = new Point(-23, -111);
				}
				else
				{
					_openCrate.ChangeParentTo(_crate2);
					_openCrate.Location = new Point(-372, -146);
				}
				_openCrate.ZIndex = OpenCrateZIndex;
				StateManager.WaitFor(_openCrate.Play());
				AudioManager.PlaySfx(_crateOpenSfx, .5f);
				_playButton.CenterRegPoint();
				break;
			case 4:
				_video.ZIndex = VideoZIndex;
				_video.Location = _crateVidPos;
				// The play button's registration point was centered in interaction 3, so this
				// location puts its center in the middle of the crate.
				if (_lastClickedCrate == Crates.Crate1) { _playButton.Location = new Point((_crate1.X + _crate1.Width / 2), (_crate1.Y + _crate1.Height / 2)); }
				else { _playButton.Location = new Point((_crate2.X + _crate2.Width / 2), (_crate2.Y + _crate2.Height / 2)); }
				_playButton.ZIndex = VideoZIndex + 1;
				_playButton.HighlightSprite.RegPoint = new Point(32, 32);
				_playButton.Enable();
				break;
			case 5:
				AudioManager.PlayInstruction(_instruct6, false);
				break;
			case 6:
				EnableUserInput(15000);
				break;
			default:
				StateManager.RepeatInteraction();
				break;
			}
		}

		[State(PlayVideoStateIndex)]
		public void State8()
		{
			switch (StateManager.Interaction)
			{
			case 0:
				_instruct7 = InitializeAudio("WW_7", AudioType.MainInstruction);
				_moveOnAudio = InitializeAudio("WW_moveon", AudioType.MainInstruction);
				// Runs before every play. The helper reloads the video only for one dataset on the
				// second play.
				RedownloadProblemVideoIfNeeded();
				break;
			case 1:

				// The black letterbox is created on the first play and reused afterwards.
				if (_videoLetterBoxBackground == null)
				{
					_videoLetterBoxBackground = InitializeRectangleSprite();
					_videoLetterBoxBackground.SetColor(Colors.Black);
					_videoLetterBoxBackground.Width = AppConstants.NaturalScreenWidth;
					_videoLetterBoxBackground.Height = AppConstants.NaturalScreenHeight;
					_videoLetterBoxBackground.Location = new Point(0, 0);
					_videoLetterBoxBackground.ZIndex = VideoBackgroundZIndex;
				}
				_videoLetterBoxBackground.Visible = true;
				// During playback the video fills the screen width at height 450, starting at y
				// 75, over the black rectangle.
				_video.Resize(AppConstants.NaturalScreenWidth, 450);
				_video.Location = new Point(0, 75);
				UserInput.Disable();
				NavBar.LegacyHide(false);
				_playButton.Visible = false;
				break;
			case 2:
				// The timeout and any audio still playing are stopped so nothing interrupts the
				// video.
				TimeOutManager.Stop();
				AudioManager.InterruptAllAudio();
				StateManager.WaitFor(_video.Play());
				break;
			case 3:
				_video.Stop();
				// After playback the count goes up and the video shrinks back into the crate at
				// its saved size and position.
				_videoPlayCount++;
				_video.Resize(_vidWidthReduc, _vidHeightReduc);
				_video.Location = _crateVidPos;
				_videoLetterBoxBackground.Visible = false;
				StartBackgroundNoises();
				break;
			case 4:
				// After one play the button comes back with a prompt. After the second play it is
				// disposed, and only the Next button leads on.
				if (_videoPlayCount < 2) { _playButton.Visible = true; }
				if (_videoPlayCount == 1) { StateManager.WaitFor(AudioManager.PlayInstruction(_instruct7, false)); }
				if (_videoPlayCount == 2) { _playButton.Dispose(); }
				break;
			case 5:
				StateManager.WaitFor(AudioManager.PlayInstruction(_moveOnAudio, false));
				NavBar.EnableButton(NavBarButton.Next);
				NavBar.LegacyShow(false);
				NavBar.StartFlashing(NavBarButton.Next);
				break;
			case 6:
				UserInput.Enable();
				if (_playButton != null)
					_playButton.StopFlashing();
				NavBar.StopFlashing(NavBarButton.Next);
				TimeOutManager.Start(15000);
				break;
			default:
				StateManager.RepeatInteraction();
				break;
			}
		}

		[State(SelectDefinitionStateIndex)]
		public void SelectDefinition()
		{
			switch (StateManager.Interaction)
			{
			case 0:
				_instruct8 = InitializeAudio("WW_8", AudioType.MainInstruction);
				_questionPanel = InitializeGraphic("WW_question_panel");
				// The panel starts one screen width to the left. Interaction 2 slides it in to (0,
				// 23).
				_questionPanel.Location = new Point((-1 * AppConstants.NaturalScreenWidth), 23);
				_questionPanel.ZIndex = QuestionPanelZIndex;
				NavBar.StopFlashing(NavBarButton.Next);
				NavBar.LegacyHide(false);
				_playButton.Visible = false;
				break;
			case 1:
				_possibleDefinitions = new List<IText>();
				_definitionsAudio = new List<IAudio>();
				_questionPanel.Resize(_questionPanel.Width, _questionPanel.Height + 40);
				_answerButtons = new List<IButtonSprite>();
				for (var i = 0; i < 3; i++)
				{
					_answerButtons.Add(InitializeButtonSprite("WW_answer_button", "WW_answer_button_hi", null, _questionPanel));
				}
				_targetText = InitializeText(_wordToSpell, _questionPanel);
				_targetText.SetHighlightColor(new Color { R = 144, G = 51, B = 28, A = 255 });
				// Crate to question: the crate's suffix minus 1 gives the question index. For
				// example, crate2 with indexSuffix {2, 1} gives index 0, so the audio assets are
				// TargetDefinition1, DistractorDefinition1.1 and DistractorDefinition1.2.
				var suffIndex = _lastClickedCrate == Crates.Crate1 ? 0 : 1;
				suffIndex = indexSuffix[suffIndex] - 1;
				// Text i sits on button i. The correct definition is always on button 0, and
				// distractors 1 and 2 follow.
				_possibleDefinitions.Add(InitializeText(_dataSetInfo.Questions[suffIndex].TargetDefinition, 600, 100, new Point(0, 0), _answerButtons[0], 24));
				_possibleDefinitions.Add(InitializeText(_dataSetInfo.Questions[suffIndex].Distractor1Definition, 600, 100, new Point(0, 0), _answerButtons[1], 24));
				_possibleDefinitions.Add(InitializeText(_dataSetInfo.Questions[suffIndex].Distractor2Definition, 600, 100, new Point(0, 0), _answerButtons[2], 24));
				_translationDefinitionAudio = InitializeAudio("TargetDefinition" + (suffIndex + 1), AudioType.NativeLanguageInstruction);
				_definitionsAudio.Add(InitializeAudio("TargetDefinition" + (suffIndex + 1), AudioType.MainInstruction));
				_definitionsAudio.Add(InitializeAudio("DistractorDefinition" + (suffIndex + 1) + ".1", AudioType.MainInstruction));
				_definitionsAudio.Add(InitializeAudio("DistractorDefinition" + (suffIndex + 1) + ".2", AudioType.MainInstruction));
				_checkmark = InitializeButtonSprite("checkmark_off", "checkmark_hi", "checkmark_pressed", _questionPanel);
				_checkmarkSelected = InitializeButtonSprite("checkmark_on", null, null, _questionPanel);
				// Button 0 plays its audio through a named handler, so IncorrectDefinitionSelected
				// can remove it. The lambda below plays audio only for buttons 1 and 2.
				_answerButtons[0].Pressed += PlayDefinition;
				for (var index = 0; index < 3; index++)
				{
					_answerButtons[index].Vars["Index"] = index;
					// The for-loop variable is shared across iterations. These copies let each
					// handler keep its own button index instead of seeing the final value 3.
					var i1 = index;
					_answerButtons[index].PressBegan += ((sender, e) =>
					{
						// On the first try, pressing a button shows the checkmark as enabled and
						// highlighted, and only the pressed button is highlighted.
						if (_correctOnFirstTry)
						{
							_checkmark.StopFlashing();
							_checkmark.Enable();
							_checkmark.Highlight();
						}
						foreach (var button in _answerButtons)
						{
							button.Unhighlight();
						}
						_answerButtons[i1].Highlight();
					});
					var i2 = index;
					_answerButtons[index].PressEnded+=((sender, e) =>
					{
						_checkmark.Disable();
						_checkmark.Unhighlight();
						_answerButtons[i2].Unhighlight();
					});
					var i3 = index;
					_answerButtons[index].Pressed+=((sender, e) =>
					{
						_definitionPressedIndex = i3;
						if (i3 != 0)
						{
							AudioManager.Play(_definitionsAudio[i3]);
						}
						_answerButtons[i3].Highlight();
						// On the first try the checkmark flashes and waits for the student to
						// confirm. After a wrong answer only button 0 is enabled, and pressing it
						// fires the checkmark press directly.
						if (_correctOnFirstTry)
						{
							_checkmark.StartFlashing();
							_checkmark.Enable();
						}
						else
						{
							_checkmark.Disable();
							_checkmark.FirePressed(_checkmark, new PressEventArgs { Point = new Point(_checkmark.ScreenX, _checkmark.ScreenY) });
						}
					});
				}
				_checkmark.Pressed += ((sender, args) =>
				{
					_checkmark.StopFlashing();
					_checkmark.Visible = false;
					_checkmarkSelected.Visible = true;
					// Index 0 is the correct definition. If no answer has been pressed yet, only
					// the checkmark art changes.
					if (_definitionPressedIndex.HasValue)
					{
						if (_definitionPressedIndex.Value == 0)
						{
							AudioManager.InterruptAudioSequence();
							_possibleDefinitions[0].Disable();
							StateManager.GoToState(CorrectDefinitionStateIndex);
						}
						else
						{
							StateManager.GoToState(IncorrectDefinitionStateIndex);
						}
					}
				});

				// Buttons are drawn one layer above the panel and texts two layers above, so the
				// texts show on top of their buttons.
				for (int i = 0; i < 3; i++)
				{
					_answerButtons[i].ZIndex = _questionPanel.ZIndex + 1;
					_answerButtons[i].Enable();
					_possibleDefinitions[i].ZIndex = _questionPanel.ZIndex + 2;
					_possibleDefinitions[i].TextAlignment = TextAlignment.Left;
					_possibleDefinitions[i].WordWrap = true;
				}
				break;
			case 2:
				NavBar.LegacyShow(false, false);
				_definitionOrder.Shuffle(RandomFactory);
				_targetText.Location = new Point(0, 5);
				_targetText.FontSize = 40;
				_targetText.Width = _questionPanel.Width;
				_targetText.TextAlignment = TextAlignment.Center;
				// Row index holds button _definitionOrder[index], at y = index * h + 10 * (index +
				// 1) + target height. With h 100 and target height H, the rows sit at 10+H, 120+H
				// and 230+H. Each text is a child of its button, so its position is relative to
				// that button.
				for (var index = 0; index < 3; index++)
				{
					var i = _definitionOrder[index];
					_answerButtons[i].Location = new Point(15, (index * _answerButtons[index].Height) + 10 * (index + 1) + _targetText.Height);
					var defWidth = _answerButtons[index].Width - 80;
					_possibleDefinitions[index].Width = defWidth;
					_possibleDefinitions[index].Location = new Point(40, (_answerButtons[index].Height / 2) - (_possibleDefinitions[index].NaturalHeight / 2));
				}
				// The checkmark is centered horizontally, 10 above the bottom of the panel. The
				// selected checkmark is placed exactly over it.
				_checkmark.Location = new Point((_questionPanel.Width / 2) - (_checkmark.Width / 2),
					_questionPanel.Height - _checkmark.Height - 10);
				_checkmark.ZIndex = _questionPanel.ZIndex + 1;
				_checkmarkSelected.Location = _checkmark.Location;
				_checkmarkSelected.ZIndex = _checkmark.ZIndex;
				_checkmarkSelected.Visible = false;

				_questionPanel.SlideTo(new Point(0, 23), 700);
				UserInput.Enable();
				// While the word audio plays in this state, the audio callbacks highlight
				// _targetText.
				AudioManager.PlayInstruction(InitializeAudioSequence(_instruct8, _vocabWord));
				break;
			case 3:
				// This is not awaited, so the translated word plays while the timeout starts.
				if (Student.L1 != Language.English) { AudioManager.Play(_vocabWordL1); }

				TimeOutManager.Start(15000);
				break;
			default:
				StateManager.RepeatInteraction();
				break;
			}
		}

		[State(CorrectDefinitionStateIndex)]
		public void CorrectDefinitionSelected()
		{
			switch (StateManager.Interaction)
			{
			case 0:
				UserInput.Disable();
				DisableAnswerButtons();
				StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx, .5f));
				GrayIncorrectDefinitions();
				ShowCheckmarkOn();
				break;
			case 1:
				// The reward plays only if the first answer was correct. The word and the
				// definition are replayed either way.
				if (_correctOnFirstTry)
					StateManager.WaitFor(AudioManager.PlayInstruction(_rewards[RandomFactory.Next(3)], false));
				break;
			case 2:
				StateManager.WaitFor(AudioManager.PlayInstruction(_vocabWord, false));
				break;
			case 3:
				StateManager.WaitFor(AudioManager.PlayInstruction(_definitionsAudio[0], false));
				break;
			case 4:

				LoggingManager.DebugFormat("L1 Language: {0}", Enum.GetName(typeof(Language), Student.L1));
				// The translated word and definition play only after a wrong first answer for
				// non-English speakers. Otherwise the code jumps to 6 and skips 5.
				if (!_correctOnFirstTry && Student.L1 != Language.English)
				{
					StateManager.WaitFor(AudioManager.PlayInstruction(_vocabWordL1, false));
				}
				else
				{
					StateManager.GoToInteraction(6);
				}
				break;
			case 5:
				StateManager.WaitFor(AudioManager.PlayInstruction(_translationDefinitionAudio, false));
				break;
			case 6:
				_answerButtons[0].Highlight();
				// Resets the flag for the next crate, then marks this crate as finished.
				_correctOnFirstTry = true;
				if (_lastClickedCrate == Crates.Crate1) { _crate1Complete = true; }
				else { _crate2Complete = true; }
				if (_crate1Complete && _crate2Complete)
				{
					RemoveQuestionPanel();
					StateManager.GoToState(FinishStateIndex);
					break;
				}
				// Sprites belonging to this crate are disposed. MoveCrates then reloads both
				// crates, with the finished one dimmed, and skips the slide-in.
				RemoveQuestionPanel();
				_video.Dispose();
				_openCrate.Dispose();
				_playButton.Dispose();
				RemoveCrates();
				StateManager.GoToState(MoveCratesStateIndex);
				break;
			default:
				StateManager.RepeatInteraction();
				break;
			}
		}

		/// <summary>
		/// Indexes 1 and 2 are always the distractors, because the shuffle moves only screen
		/// positions.
		/// </summary>
		private void GrayIncorrectDefinitions()
		{
			_answerButtons[1].Gray();
			_answerButtons[2].Gray();
			_possibleDefinitions[1].Gray();
			_possibleDefinitions[2].Gray();
		}

		private void ShowCheckmarkOn()
		{
			_checkmarkSelected.Visible = true;
			_checkmark.Visible = false;
		}

		/// <summary>
		/// Shows the unselected checkmark but keeps it disabled. After a wrong answer the
		/// confirmation comes from pressing button 0.
		/// </summary>
		private void ShowCheckmarkOff()
		{
			_checkmarkSelected.Visible = false;
			_checkmark.Visible = true;
			_checkmark.Disable();
		}

		[State(IncorrectDefinitionStateIndex)]
		public void IncorrectDefinitionSelected()
		{
			switch (StateManager.Interaction)
			{
			case 0:
				_incorrectDef = InitializeAudio("WW_incorrect", AudioType.MainInstruction);
				_instruct10 = InitializeAudio("WW_10", AudioType.MainInstruction);
				// From now on, pressing an answer fires the checkmark press automatically.
				_correctOnFirstTry = false;
				break;
			case 1:
				// After this, pressing button 0 plays no definition audio.
				// CorrectDefinitionSelected plays that audio itself in interaction 3.
				_answerButtons[0].Pressed -= PlayDefinition;
				DisableAnswerButtons();
				foreach (var answer in _answerButtons)
				{
					answer.Unhighlight();
				}
				GrayIncorrectDefinitions();
				ShowCheckmarkOff();
				AudioManager.InterruptAudio();
				StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, 1));
				break;
			case 2:
				StateManager.WaitFor(AudioManager.PlayInstruction(_incorrectDef, false));
				break;
			case 3:
				_answerButtons[0].StartFlashing();
				StateManager.WaitFor(AudioManager.PlayInstruction(_instruct10, false));
				break;
			case 4:
				// Only button 0 is enabled again, so only the correct definition can be chosen.
				_answerButtons[0].Enable();
				_answerButtons[0].StopFlashing();
				break;
			case 5:
				TimeOutManager.Start(15000);
				break;
			default:
				StateManager.RepeatInteraction();
				break;
			}
		}

		[State(FinishStateIndex)]
		public void FinishActivity()
		{
			switch (StateManager.Interaction)
			{
			case 0:
				_greatJob = InitializeAudio("WW_Reward2", AudioType.MainInstruction);
				_instruct11 = InitializeAudio("WW_11", AudioType.MainInstruction);
				_letsgo = InitializeAudio("WW_letsgo", AudioType.MainInstruction);
				break;
			case 1:
				StateManager.WaitFor(AudioManager.PlayInstruction(_greatJob, false));
				// The definition texts are disposed while the reward plays.
				RemoveDefinitions();
				break;
			case 2:
				StateManager.WaitFor(AudioManager.PlayInstruction(_instruct11, false));
				// The Finish button is enabled and shown, and interaction 3 starts it flashing
				// while the final prompt plays.
				NavBar.EnableButton(NavBarButton.Finish);
				NavBar.LegacyShow(false);
				UserInput.Enable();
				break;
			case 3:
				StateManager.WaitFor(AudioManager.PlayInstruction(_letsgo, false));
				NavBar.StartFlashing(NavBarButton.Finish);
				break;
			case 4:
				break;
			case 6:
				TimeOutManager.Start(15000);
				break;
			default:
				StateManager.RepeatInteraction();
				break;
			}
		}

		#endregion


		// ********************************************************************
		// *                   Audio Manager methods start here               *
		// ********************************************************************
		#region

		public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
		{
			// Flashing follows specific instruction audio by name, and AudioManager_AudioStopped
			// reverses each case.
			if (e.AudioRecord.Name == "WW_6")
			{
				_playButton.StartFlashing();
			}

			if (e.AudioRecord.Name == "WW_7")
			{
				_playButton.StartFlashing();
			}

			if (e.AudioRecord.Name == "WW_10")
			{
				_answerButtons[0].StartFlashing();
			}

			if (e.AudioRecord.Name == "WW_moveon")
			{
				NavBar.StartFlashing(NavBarButton.Next);
			}

			// The highlight happens only in this state, because the word audio also plays while
			// spelling. Both suffixes are checked because either crate's word may be the one
			// playing.
			if (StateManager.State == SelectDefinitionStateIndex)
			{
				if (e.AudioRecord.Name == ("TargetWord" + indexSuffix[0])
					|| e.AudioRecord.Name == ("TargetWord" + indexSuffix[1]))
				{
					_targetText.HighlightAllText();
				}
			}
		}

		public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
		{
			if (e.AudioRecord.Name == "WW_6")
			{
				_playButton.StopFlashing();
			}

			if (e.AudioRecord.Name == "WW_7")
			{
				_playButton.StopFlashing();
			}

			if (e.AudioRecord.Name == "WW_10")
			{
				_answerButtons[0].StopFlashing();
			}

			if (e.AudioRecord.Name == "WW_moveon")
			{
				NavBar.StopFlashing(NavBarButton.Next);
			}

			if (StateManager.State == SelectDefinitionStateIndex)
			{
				if (e.AudioRecord.Name == ("TargetWord" + indexSuffix[0])
					|| e.AudioRecord.Name == ("TargetWord" + indexSuffix[1]))
				{
					_targetText.UnHighlightAllText();
				}
			}
		}
		#endregion


		// ********************************************************************
		// *                   Overridden callbacks go here                   *
		// ********************************************************************

		public override void OnMoveOnButton()
		{
			// Next appears only after the crate video. Pressing it starts the definition question
			// and hides the Next button again.
			base.OnMoveOnButton();
			StateManager.GoToState(SelectDefinitionStateIndex);
			NavBar.LegacyHide(false);
			NavBar.StopFlashing(NavBarButton.Next);
			NavBar.DisableButton(NavBarButton.Next);
		}

		#region Private Methods

		private void PlayDefinition(object s, PressEventArgs e)
		{
			AudioManager.Play(_definitionsAudio[0]);
		}

		private void Crate1Open()
		{
			// Stops the current instruction. Both crates are disabled so a second press cannot
			// restart the spelling setup.
			AudioManager.InterruptAudio();
			_crate1.Disable();
			_crate2.Disable();
			_lastClickedCrate = Crates.Crate1;
			StateManager.GoToState(UnlockTheCrateSetupStateIndex);
		}

		private void Crate2Open()
		{
			AudioManager.InterruptAudio();
			_crate1.Disable();
			_crate2.Disable();
			_lastClickedCrate = Crates.Crate2;
			StateManager.GoToState(UnlockTheCrateSetupStateIndex);
		}

		private void DisableAnswerButtons()
		{
			foreach (var answer in _answerButtons)
			{
				answer.Disable();
			}
		}

		private void DisplayCorrectLetter(int index)
		{
			// Each call adds a new text as a child of that underscore, above it at (-14, -55) and
			// 69 wide.
			var letter = InitializeText(string.Empty, 50, _underscores[index]);
			letter.SetText(_wordToSpell.Substring(index, 1));
			letter.TextAlignment = TextAlignment.Center;
			letter.Width = 69;
			letter.Location = new Point(-14, -55);
		}

		private void DisableOnscreenKeyboardButtons()
		{
			_keyboard.Disable();
		}

		private enum Crates
		{
			Crate1,
			Crate2
		}

		private void RemoveQuestionPanel()
		{
			// Returns at once if the panel was never created or has no children.
			if (_questionPanel == null || _questionPanel.Children.Count == 0) { return; }
			_questionPanel.Visible = false;
			_questionPanel.Dispose();
		}

		private void EnableOnscreenKeyboardButtons()
		{
			_keyboard.Enable();
		}

		private void FadeOutUnderscores()
		{
			foreach (var underscore in _underscores)
			{
				underscore.FadeOut(750);
			}
		}

		private void InitKeyboard()
		{
			// Later calls return here, so the handlers below are attached only once. They read
			// _underscores and _correctCount when they fire, so they use the current crate's
			// values.
			if (_keyboard != null) { return; }
			_keyboard = InitializeKeyboard("WW_keyboard", "WW_keyboard_button", "WW_keyboard_button_hi", "WW_keyboard_button_hi",
				null, null, null, true);
			_keyboard.Visible = false;
			_keyboard.ZIndex = KeyboardZIndex;
			_keyboard.KeyPressBegan += (s, e) =>
				{
					// A key press stops the current instruction.
					AudioManager.InterruptAudio(); //stop instructions like "Spell the word"
				};
			_keyboard.KeyPressed += (s, e) =>
			{
				_underscores[_correctCount].StopFlashing();
				// The keyboard is disabled after one key until the next letter state enables it,
				// so each press is judged once.
				DisableOnscreenKeyboardButtons();
				StateManager.GoToState(IsCorrectLetter(e.LastInputChar.ToString()) ? CorrectLetterStateIndex : IncorrectLetterStateIndex);
			};
		}

		private bool IsCorrectLetter(string letter)
		{
			// Compares the key's text with the expected single character, so case must match
			// exactly.
			return letter == _wordToSpell.Substring(_correctCount, 1);
		}

		private void PlaceUnderscores()
		{
			// 50 * n is computed before halving. For 5 letters, startX = 405 - 125 = 280, and the
			// underscores sit at 280, 330, 380, 430 and 480 with y 290.
			var startX = 405 - (50 * _numLettersInVocabWord / 2);
			var y = 290;
			for (int i = 0; i < _underscores.Count; i++)
			{
				if (_wordToSpell.Substring(i, 1) != " ")
				{
					_underscores[i].Location = new Point(startX, y);
					_underscores[i].ZIndex = UnderscoresZIndex;
				}
				// A space still moves x on by 50, which leaves a gap between the words.
				startX += 50;
			}
		}

		private void RedownloadProblemVideoIfNeeded()
		{
			// On the replay of crate 2's video for dataset 29, the video is reloaded from the
			// indexSuffix[1] asset.
			if (DataSet == 29 && _lastClickedCrate == Crates.Crate2 && _videoPlayCount == 1)
			{
				if (_video != null)
				{
					_video.Dispose();
				}
				_video = InitializeVideo("TargetVideo" + indexSuffix[1], null, true);
				_video.ZIndex = VideoZIndex;
			}
		}

		private void RemoveCrates()
		{
			_crate1.Dispose();
			_crate2.Dispose();
		}

		private void RemoveDefinitions()
		{
			foreach (var definition in _possibleDefinitions)
			{
				definition.Dispose();
			}
		}

		private void RemoveUnderscores()
		{
			foreach (var underscore in _underscores)
			{
				underscore.Dispose();
			}
		}

		private void ReturnCrateToNormalPosition(Crates crate)
		{
			AudioManager.PlaySfx(_zoomForwardSfx, .5f);
			// The word fades over 800 ms while the crate returns to natural size, and each
			// animation is passed to WaitFor. Crate2 is lifted back above crate1.
			if (crate == Crates.Crate1)
			{
				_vocabWord1.FadeOut(800);
				ResizeAndWait(_crate1, 1, 1000);
				StateManager.WaitFor(_crate1.SlideTo(_crate1Pos, 1000));
				StateManager.WaitFor(_vocabWord1.ScaleTo(1.3, 1000));
				StateManager.WaitFor(_vocabWord1.SlideTo(VocabWord1SlidePoint, 1000));
			}
			else
				if (crate == Crates.Crate2)
				{
					_crate2.ZIndex = CrateZIndex + 1;
					_vocabWord2.FadeOut(800);
					ResizeAndWait(_crate2, 1, 1000);
					StateManager.WaitFor(_crate2.SlideTo(_crate2Pos, 1000));
					StateManager.WaitFor(_vocabWord2.ScaleTo(1.3, 1000));
					StateManager.WaitFor(_vocabWord2.SlideTo(VocabWord2SlidePoint, 1000));
				}
		}

		private void ShrinkAndCenterCrate(Crates crate)
		{
			// Both crates shrink to 0.67 of their natural size. Crate1 is placed 20 to the right
			// of the top-center point.
			if (crate == Crates.Crate1)
			{
				ResizeAndWait(_crate1, 0.67, 1000);
				StateManager.WaitFor(_crate1.SlideTo(new Point(_topCenterOfScreen.X + 20, _topCenterOfScreen.Y), 1000));
				StateManager.WaitFor(_vocabWord1.ScaleTo(0.67, 1000));
				StateManager.WaitFor(_vocabWord1.SlideTo(VocabWord1SlidePoint, 1000));

			}
			else
				if (crate == Crates.Crate2)
				{
					ResizeAndWait(_crate2, 0.67, 1000);
					StateManager.WaitFor(_crate2.SlideTo(_topCenterOfScreen, 1000));
					StateManager.WaitFor(_vocabWord2.ScaleTo(0.67, 1000));
					StateManager.WaitFor(_vocabWord2.SlideTo(VocabWord2SlidePoint, 1000));
				}
		}

		private void StartBackgroundNoises()
		{
			AudioManager.PlaySfx(_backgroundNoise, 1f, true, true);
		}

		private void ResizeAndWait(ISprite parent, double scaleFactor, double milliSeconds)
		{
			// The size comes from the natural size, so the factor is absolute, not cumulative. A
			// factor of 1 restores the crate, and a natural width of 300 becomes 201 at 0.67.
			var event1 = parent.ResizeTo(parent.NaturalWidth * scaleFactor, parent.NaturalHeight * scaleFactor, (int)milliSeconds);
			StateManager.WaitFor(event1);
		}

		#endregion
	}
}
