/*
 * Runs a vocabulary lesson as a state machine of ten states, repeated for words 1 to 4 of one
 * dataset. A bottle on a beach is clicked, a note shows the word, its definition and a sentence,
 * and the learner then types the word with its article, letter by letter. Each [State] method
 * switches on StateManager.Interaction and does one step per case, often waiting on audio, video,
 * fades or delays. Press and key handlers move control on with GoToState or GoToInteraction(100).
 * Objects built once in Intro serve every word, while per-word sprites are disposed in CleanUp
 * before the next word begins.
 */
using System.Collections.Generic;
using Imagine.Activities.VocabularioDeLecturaIntroduccion;
using System.IO;
using System.Xml.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Localization;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

using System;
using Debug = System.Diagnostics.Debug;

namespace Imagine.Activities.VocabularioDeLecturaIntroduccion
{
	[ActivityVisibility(ReleaseLevel.Proto, ReleaseVisibility.Both)]
	[ProductFeature(Product.ImagineEspanol)]
	public class VocabularioDeLecturaIntroduccion : Activity
	{
		/// <summary>
		/// State ids used by the [State] attributes and GoToState. Control runs Intro, OpenBottle,
		/// ShowWord, ShowDefinition, ShowInSentence and TypingInstruct. Key presses then move among
		/// TypingLoop, CorrectLetter and IncorrectLetter until CloseBottle, which returns to
		/// OpenBottle for the next word.
		/// </summary>
		protected const int IntroState = 1;
		protected const int OpenBottleState = 2;
		protected const int ShowWordState = 3;
		protected const int ShowDefinitionState = 4;
		protected const int ShowInSentenceState = 5;
		protected const int TypingInstructState = 6;
		protected const int TypingLoopState = 7;
		protected const int CorrectLetterState = 8;
		protected const int IncorrectLetterState = 9;
		protected const int CloseBottleState = 10;
		

		private const int ActivityHeight = 600;
		private const int ActivityWidth = 800;
		private const int WordFontSize = 55;
		private const int DefinitionFontSize = 35;
		/// <summary>
		/// Input timeout in milliseconds (110 s) while typing, much longer than the 15000 ms used
		/// for the click prompts.
		/// </summary>
		private const int _timeOut = 110000;
		/// <summary>
		/// Z-index shared by the keyboard and the underscores set in PlaceUnderscores.
		/// </summary>
		protected const int KeyboardZindex = 4;


		private IKeyboardSprite _keyboardSprite;
		private IAudioSyncHighlighterFactory _audioSyncHighlighterFactory;
		private IAudioSyncHighlighter _highlighter;
		private IVideo _openBottleVideo;
		private IVideo _closeBottleVideo;
		private IAnimation _waveAnimation;
		private IGraphic _islandSceneGraphic;
		private IGraphic _emptyIslandGraphic;
		private IGraphic _bottleGraphic;
		private IGraphic _highlightBottleGraphic;
		private IGraphic _bookPageGraphic;
		private IGraphic _paperGraphic;
		private IGraphic _wordGraphic;
		private IGraphic _checkMarkButtonGraphic;
		private IGraphic _checkMarkButtonHiGraphic;
		/// <summary>
		/// One underscore per character of the word-with-article, spaces included. Built in
		/// InitKeyboard, indexed by _currentLetterIndex and disposed through CleanUp.
		/// </summary>
		private List<IGraphic> _underscores;
		
		private IAudio _vocrabIslandAudio;
		private IAudio _messageInBottleAudio1;
		private IAudio _messageInBottleAudio2;
		private IAudio _readOutLoudAudio;
		private IAudio _esAudio;
		private IAudio _clickToHearAudio;
		private IAudio _wordAudio;
		private IAudio _wordAudioWithoutArticle;
		private IAudio _letsGo;
		private IAudio _listenSentenceAudio;
		private IAudio _useKeyboardAudio;
		private IAudio _definitionAudio;
		private IAudio _sentenceAudio;
		private IAudio _correctSfx;
		private IAudio _incorrectSfx;
		private IAudio _letterNameAudio;
		private IAudio _sendToTeacherAudio;
		private AudioSequence _typingAudioSequence;

		/// <summary>
		/// Counts how often each lower-cased cue word has been reached, so the cue handlers
		/// highlight its nth occurrence. Recreated in OpenBottle for each word and emptied again in
		/// ShowInSentence.
		/// </summary>
		private Dictionary<string, int> _wordIndex;
		
		private IRectangleSprite _bottleRectangleSprite;
		private IRectangleSprite _wordBoxRectangleSprite;
		private IRectangleSprite _definitionRectangleSprite;
		private IRectangleSprite _inSentenceRectangleSprite;
		private IText _wordSprite;
		private IText _definitionText;
		private IText _sentenceText;
		
		/// <summary>
		/// Protected read-only access to private sprites and the letter index for derived classes.
		/// </summary>
		protected IRectangleSprite test_bottleRectangleSprite { get { return _bottleRectangleSprite; } }
		protected IText test_wordSprite { get { return _wordSprite; } }
		protected IText test_sentenceText { get { return _sentenceText; } }
		protected IGraphic test_checkMarkButtonGraphic {get { return _checkMarkButtonGraphic; }}
		protected IKeyboardSprite test_keyboardSprite { get { return _keyboardSprite; } }
		protected int test_currentLetterIndex {
			get {
				return _currentLetterIndex;
			}
		}

		private readonly VocabularioDeLecturaIntroduccionDatasetData _data;
		private readonly VocabularioDeLecturaIntroduccionDataProvider _dataProvider;
		/// <summary>
		/// Start offset for the next cue-word search in the cue handlers; reset to 0 for each word
		/// and again for the sentence.
		/// </summary>
		private int _highlightIndex;
		/// <summary>
		/// Index into the _wordSprite text of the character expected next. It advances on a correct
		/// key, on a revealed letter and on the space skip in UnlockTheCrate.
		/// </summary>
		private int _currentLetterIndex;
		/// <summary>
		/// Length of the word-with-article text, spaces included, set in InitKeyboard; reaching it
		/// ends typing for the word.
		/// </summary>
		private int _numLettersInVocabWord;
		/// <summary>
		/// Wrong tries at the current letter; the third wrong try reveals the letter.
		/// </summary>
		private int _numAttemptsAtCurrentLetter;
		/// <summary>
		/// 1-based word number, used for WordData[_currentWord - 1], the "targetWord"+n and
		/// "bookpage"+n media and the row-break lookup. Values below 2 mean the first word, the
		/// only one whose instructions are played aloud.
		/// </summary>
		private int _currentWord = 1;
		/// <summary>
		/// Waits for the extra media set, then loads the dataset once; the readonly _data serves
		/// all four words.
		/// </summary>
		public VocabularioDeLecturaIntroduccion(ActivityDependencies dependencies, IAudioSyncHighlighterFactory audioSyncHighlighterFactory) : base(dependencies)
		{
			// Media that should be in the "VocrabIsland" media set but isn't yet
			StateManager.WaitFor(AddMediaFromAnotherMediaSet("VocrabIsland", true));
			
			_audioSyncHighlighterFactory = audioSyncHighlighterFactory;
			_dataProvider = new VocabularioDeLecturaIntroduccionDataProvider(DynamicDataProvider);
			_data = _dataProvider.GetDatasetData(DataSet);

		}

		/// <summary>
		/// Case 0 loads the splash art and audio. Case 1 builds the shared objects and plays the
		/// splash audio, waiting for it. Case 2 hands over to OpenBottle. In every state,
		/// interactions past the last case fall to RepeatInteraction, so a state is left only
		/// through a GoToState call.
		/// </summary>
		[State(IntroState)]
		public void Intro()
		{         
			switch (StateManager.Interaction)
			{
				case 0:
					_islandSceneGraphic = InitializeGraphic("splashScreen", null, readablePixels: false, waitForDownload: true);
					_islandSceneGraphic.Resize(ActivityWidth, ActivityHeight);

					_vocrabIslandAudio = InitializeAudio("splashScreenAudio", AudioType.Sentence, AudioRequirement.Required);

					break;

				case 1:

					// Must run before OpenBottle, which resizes _emptyIslandGraphic and plays
					// _waveAnimation created here. It runs once, so the keyboard and check-button
					// handlers it attaches are not added again for each word.
					InitializeObjects();

					_islandSceneGraphic.Location = new Point(0, 0);
					
					StateManager.WaitFor(AudioManager.Play(_vocrabIslandAudio));

					break;
					
				case 2:
					StateManager.GoToState(OpenBottleState);
					break;

				default:
					StateManager.RepeatInteraction();
					break;

			}
		}

		[State(OpenBottleState)]
		public void OpenBottle()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Per-word reset. ShowInSentence calls Clear on this dictionary, so it must
					// exist before that state runs.
					_highlightIndex = 0;
					_wordIndex = new Dictionary<string, int>();
					
					_openBottleVideo = InitializeVideo("OpenBottle");
					_bottleGraphic = InitializeGraphic("BeachWithBottleNote", null, readablePixels: false, waitForDownload: true);
					_highlightBottleGraphic = InitializeGraphic("BottleGlow", null, readablePixels: false, waitForDownload: true);
					// Click area over the drawn bottle, in stage coordinates.
					_bottleRectangleSprite = InitializeRectangleSprite(new Rect(135, 70, 250, 400));
					
					_emptyIslandGraphic.Resize(ActivityWidth, ActivityHeight);
					_bottleGraphic.Resize(ActivityWidth, ActivityHeight);
					_highlightBottleGraphic.Resize(ActivityWidth, ActivityHeight);

					_messageInBottleAudio1 = InitializeAudio("instruct1", AudioType.Instruction, AudioRequirement.Required);
					_messageInBottleAudio2 = InitializeAudio("instruct2", AudioType.Instruction, AudioRequirement.Required);
					_messageInBottleAudio2.Started += MessageInBottleAudioOnStarted;
					_messageInBottleAudio2.Stopped += MessageInBottleAudioOnStopped;
					break;

				case 1:

					_emptyIslandGraphic.Location = new Point(0, 0);
					_waveAnimation.Location = new Point(0, 0);
					// Adds CloseBottleState's value, 10, to the wave's z-index each time this
					// state is entered, so by word 4 it has risen by 40.
					_waveAnimation.ZIndex += CloseBottleState;

					break;

				case 2:

					_waveAnimation.Play(true, -1);
					StateManager.WaitFor(Delay(1000));
					break;

				case 3:

					_openBottleVideo.Location = new Point(0, 0);
					_bottleGraphic.Location = new Point(0, 0);
					_highlightBottleGraphic.Location = new Point(0, 0);
					_highlightBottleGraphic.Visible = false;
					StateManager.WaitFor(Delay(1000));
					
					break;

				case 4:
					// Only the first word plays instruct1 and waits for it; later words move on at
					// once.
					if (_currentWord < 2)
					{
						StateManager.WaitFor(AudioManager.PlayInstruction(_messageInBottleAudio1));
					}
					break;
				
				case 5:

					// For the first word, playing instruct2 fires Started and Stopped, which show
					// and hide the blinking glow. Later words skip the audio, so the glow is
					// turned on here directly and SetLastInstruction registers instruct2 without
					// playing it.
					if (_currentWord < 2)
					{
						AudioManager.PlayInstruction(_messageInBottleAudio2);
					}
					else
					{
						AudioManager.SetLastInstruction(_messageInBottleAudio2);

						_highlightBottleGraphic.Visible = true;
						_highlightBottleGraphic.StartBlinking();
						break;
					}

					break;

				case 6:
					// A bottle press goes to BottleClicked, which disables the click area and
					// input before moving to ShowWordState.
					EnableUserInput(15000);
					_bottleRectangleSprite.Enable();
					_bottleRectangleSprite.Pressed += BottleClicked;

					break;

				default:

					StateManager.RepeatInteraction();
					break;

			}
		}

		[State(ShowWordState)]
		public void ShowWord()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					
					_highlightBottleGraphic.StopBlinking();
					_highlightBottleGraphic.Visible = false;

					_paperGraphic = InitializeGraphic("Paper", null, readablePixels: false, waitForDownload: true);
					
					// Word box, definition and sentence areas. The texts are parented to them, and
					// the sentence area is enabled only in ShowInSentence case 5.
					_wordBoxRectangleSprite = InitializeRectangleSprite(new Rect(150, 75, 500, 50));
					_definitionRectangleSprite = InitializeRectangleSprite(new Rect(160, 160, 500, 50));
					_inSentenceRectangleSprite = InitializeRectangleSprite(new Rect(160, 390, 500, 150));

					_inSentenceRectangleSprite.Pressed += SentenceOnPressed;

					// Starts with the bare TargetWord; ShowDefinition later swaps in the form with
					// its article.
					_wordSprite = InitializeText(_data.WordData[_currentWord - 1].TargetWord, _wordBoxRectangleSprite);

					_paperGraphic.Resize(ActivityWidth, ActivityHeight);
					_wordSprite.FontSize = WordFontSize;
					_readOutLoudAudio = InitializeAudio("instruct3", AudioType.Instruction, AudioRequirement.Required);
					_clickToHearAudio = InitializeAudio("instruct4", AudioType.Instruction, AudioRequirement.Required);
					
					break;
				
				case 1:
					
					_bottleGraphic.Visible = false;
					// Stops any running instruction before the bottle video plays; the wait ends
					// when the video does.
					AudioManager.InterruptAllAudio();
					StateManager.WaitFor(_openBottleVideo.Play());
					
					break;
				
				case 2:
					
					_wordSprite.CenterOnParent();
					_wordSprite.FitTextToWidth();
					
					_wordSprite.Opacity = 0;
					_paperGraphic.Opacity = 0;
					_paperGraphic.Location = new Point(0, 0);
					// Waits only on the paper fade, while the word fades in over the same 500 ms.
					StateManager.WaitFor(_paperGraphic.FadeIn(500, 0));
					_wordSprite.FadeIn(500);
					
					break;
					
				case 3:
					
					_openBottleVideo.Dispose();
					
					break;
				
				case 4:

					StateManager.WaitFor(AudioManager.PlayInstruction(_readOutLoudAudio));
					
					break;
				
				case 5:
					
					_wordAudio = InitializeAudio(_data.WordData[_currentWord - 1].TargetWordAudio, AudioType.Sentence, AudioRequirement.Required);
					// The "_short" clip is played first in ShowDefinition. The full _wordAudio is
					// replayed later and ends the typing instruction sequence.
					_wordAudioWithoutArticle = InitializeAudio(_data.WordData[_currentWord - 1].TargetWordAudio + "_short", AudioType.Sentence, AudioRequirement.Required);
					StateManager.WaitFor(Delay(2500));
					break;
				
				case 6:

					EnableUserInput(15000);
					_wordSprite.StartFlashing();
					// Pressing the word goes to WordOnPressBegan, which moves to
					// ShowDefinitionState.
					_wordBoxRectangleSprite.PressBegan += WordOnPressBegan;
					_wordBoxRectangleSprite.Enable();

					if (_currentWord < 2)
					{
						AudioManager.PlayInstruction(_clickToHearAudio);
					}
					else
					{
						AudioManager.SetLastInstruction(_clickToHearAudio);
					}

					break;
				
				default:
					
					StateManager.RepeatInteraction();
					break;
			}
			
		}

		/// <summary>
		/// Speaks the word, swaps its text for the form with its article, shows and reads the
		/// definition, fades in the word picture and then moves to the sentence.
		/// </summary>
		[State(ShowDefinitionState)]
		public void ShowDefinition()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_wordSprite.StopFlashing();
					_wordSprite.HighlightAllText();
					_definitionText = InitializeText(_data.WordData[_currentWord - 1].Definition, _definitionRectangleSprite);
					_definitionText.FontSize = DefinitionFontSize;
					_definitionAudio = InitializeAudio(_data.WordData[_currentWord - 1].TargetWordAudio + "_def", AudioType.Sentence, AudioRequirement.Required);
					_highlighter = _audioSyncHighlighterFactory.Create(_definitionAudio, _definitionText);
					_wordGraphic = InitializeGraphic("targetWord" + _currentWord, null, false, true);

					// Plays the word without its article; the full _wordAudio follows after the
					// text swap in case 3.
					StateManager.WaitFor(AudioManager.Play(_wordAudioWithoutArticle));
					break;
				
				case 1:

					_wordSprite.UnHighlightAllText();

					StateManager.WaitFor(Delay(200));
					break;
				
				case 2:
					
					StateManager.WaitFor(_wordSprite.FadeOut(500));
					break;

				case 3:

					// From here _wordSprite holds the word with its article. InitKeyboard measures
					// this text and the typing states read it letter by letter, so the article and
					// its space are part of the typed word.
					_wordSprite.SetText(_data.WordData[_currentWord - 1].TargetWordWithArticle);
					PlaceText(_definitionText);
					_definitionText.Opacity = 0;

					// AuxiliaryVerb is optional: when it is null, the audio is neither loaded here
					// nor played in case 6.
					if (_data.WordData[_currentWord - 1].AuxiliaryVerb != null)
					{
						_esAudio = InitializeAudio(_data.WordData[_currentWord - 1].AuxiliaryVerb, AudioType.Sentence, AudioRequirement.Required);
					}
					break;
				
				case 4:
					
					_wordSprite.FadeIn(500);
					StateManager.WaitFor(_definitionText.FadeIn(500));
					
					break;

				case 5:

					StateManager.WaitFor(AudioManager.Play(_wordAudio));
					break;

				case 6:

					if (_data.WordData[_currentWord - 1].AuxiliaryVerb != null)
					{
						StateManager.WaitFor(AudioManager.Play(_esAudio));
					}

					break;

				case 7:

					// Centres the picture on x 400, the middle of the 500-wide area starting at
					// 150, and places it 20 px below the definition. For example, width 200 gives
					// 150 + (250 - 100) = 300, so it spans 300 to 500.
					_wordGraphic.Location = new Point(150 + (250 - _wordGraphic.Width / 2), _definitionText.ScreenY + _definitionText.Height + 20);
					_wordGraphic.Opacity = 0;
					StateManager.WaitFor(AudioManager.Play(_definitionAudio));
					break;

				case 8:

					_definitionText.UnHighlightAllText();
					StateManager.WaitFor(Delay(300));
					break;

				case 9:
					
					_wordGraphic.FadeIn(500);
					StateManager.WaitFor(Delay(200));
					break;



				case 10:

					StateManager.WaitFor(AudioManager.Play(_wordAudio));

					break;

				case 11:

					StateManager.WaitFor(Delay(700));
					
					break;

                case 12:

					StateManager.GoToState(ShowInSentenceState);
                    break;
				
				default:
					
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Fades the definition out and a book page and the sentence in. It then waits for a press
		/// on the sentence, whose handler jumps to interaction 100 to play the sentence before
		/// typing.
		/// </summary>
		[State(ShowInSentenceState)]
		public void ShowInSentence()
		{
			switch (StateManager.Interaction)
			{
				case 0:

					// Empties the cue counts so sentence highlighting starts from the first
					// occurrence of each word.
					_wordIndex.Clear();
					_wordIndex = new Dictionary<string, int>();

					_highlightIndex = 0;
					_sentenceText = InitializeText(_data.WordData[_currentWord - 1].Sentence, _inSentenceRectangleSprite);
					_sentenceText.FontSize = DefinitionFontSize;
					_sentenceAudio = InitializeAudio(_data.WordData[_currentWord - 1].SentenceAudio, AudioType.Sentence, AudioRequirement.Required);

					_highlighter = _audioSyncHighlighterFactory.Create(_sentenceAudio, _sentenceText);
					_bookPageGraphic = InitializeGraphic("bookpage" + _currentWord, null, false, true);
					_listenSentenceAudio = InitializeAudio("instruct5", AudioType.Instruction, AudioRequirement.Required);
					break;
				
				case 1:
					
					PlaceText(_sentenceText);
					_sentenceText.Opacity = 0;
					
					// Centres the page on (400, 265); for example, a 200×100 page lands at (300,
					// 215).
					_bookPageGraphic.Location = new Point(150 + (250 - _bookPageGraphic.Width / 2), 145 + (120 - _bookPageGraphic.Height / 2));
					_bookPageGraphic.Opacity = 0;

					_wordGraphic.FadeOut(500);
					StateManager.WaitFor(_definitionText.FadeOut(500));
					break;

				case 2:

					StateManager.WaitFor(Delay(1000));
					break;

				case 3:

					// Disposed only after case 1's fades and the one-second pause, so they are
					// gone before the sentence appears.
					_wordGraphic.Dispose();
					_definitionText.Dispose();
					_bookPageGraphic.FadeIn(500);
					StateManager.WaitFor(_sentenceText.FadeIn(500));
					break;

				case 4:

					StateManager.WaitFor(Delay(1000));
					break;
				
				case 5:
					
					EnableUserInput(15000);
					_inSentenceRectangleSprite.Enable();
					_sentenceText.StartFlashing();

					if (_currentWord < 2)
					{
						AudioManager.PlayInstruction(_listenSentenceAudio);
					}
					else
					{
						AudioManager.SetLastInstruction(_listenSentenceAudio);
						break;
                    }
					
					break;

				// Reached only through SentenceOnPressed's GoToInteraction(100). It plays the
				// sentence and waits, then 101 leaves for typing.
				case 100:
					
					_sentenceText.StopFlashing();
                    StateManager.WaitFor(AudioManager.Play(_sentenceAudio));
					break;

				case 101:

					StateManager.GoToState(TypingInstructState);
					break;
				
				default:
					
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Prepares the underscores and keyboard for the word, plays the typing instruction
		/// followed by the word, and flashes the first underscore. Key presses then go through
		/// KeyboardSpriteOnKeyPressed.
		/// </summary>
		[State(TypingInstructState)]
		public void Typing()
		{
			switch (StateManager.Interaction)
			{
				case 0:

					_sentenceText.UnHighlightAllText();
					// Must follow the text swap in ShowDefinition, because it sizes _underscores
					// and _numLettersInVocabWord from the current word text. It also attaches the
					// key handler that CleanUp removes.
					InitKeyboard();
					_useKeyboardAudio = InitializeAudio("instruct6", AudioType.Instruction, AudioRequirement.Required);

					_bookPageGraphic.FadeOut(500, 500);
					StateManager.WaitFor(_sentenceText.FadeOut(500, 500));
					
					break;
				
				case 1:

					_typingAudioSequence = InitializeAudioSequence(_useKeyboardAudio, _wordAudio);

					PlaceUnderscores();
					// Typing starts at character 0 with no misses.
					_currentLetterIndex = 0;
					_numAttemptsAtCurrentLetter = 0;

					StateManager.WaitFor(Delay(500));
					break;

				case 2:

					_keyboardSprite.LayoutKeys(new Point(0, -7), 41, 25, 63, 75, 25);
					
					// On touch screens the keyboard slides up from y 600, the bottom edge of the
					// 600-high stage, to 350 and is shown. Otherwise it stays hidden where
					// InitializeObjects put it.
					if (IsTouchScreen)
					{
						StateManager.WaitFor(_keyboardSprite.MoveTo(new Point(_keyboardSprite.X, 350), 500));
						_keyboardSprite.Visible = true;
						_keyboardSprite.Enable();
					}
					foreach(var c in _underscores) {
						c.FadeIn(750);
					}
						
					break;
				
				case 3:

					AudioManager.PlayInstruction(_typingAudioSequence);
					// Uses the long typing timeout instead of the 15000 ms used elsewhere.
					EnableUserInput(_timeOut);
					
					_keyboardSprite.Enable();
					_underscores[_currentLetterIndex].StartFlashing();
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Entered after each correct or revealed letter while letters remain. It resets the miss
		/// count, re-enables the keyboard, skips one space and flashes the next underscore.
		/// </summary>
		[State(TypingLoopState)]
		public void UnlockTheCrate()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					
					_wordSprite.UnHighlightAllText();
					
					// The wrong-try count is reset here and before the first letter, so it counts
					// tries at one letter and not across the word.
					_numAttemptsAtCurrentLetter = 0;
					EnableOnscreenKeyboardButtons();
					UserInput.Enable();

					// Skips blank space
					if (_wordSprite.GetText().Substring(_currentLetterIndex, 1) == " ")
					{
						// Just skip to the next letter index
						_currentLetterIndex++;
						
					}
					
					// Flashes the underscore of the character now expected; after a skip, this is
					// the one following the space.
					_underscores[_currentLetterIndex].StartFlashing();

					break;

				case 1:

					// Per-letter 15 s timer, stopped again in CorrectLetter.
					TimeOutManager.Start(15000);
					
					break;
				
				default:
					
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(CorrectLetterState)]
		public void CorrectLetter()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					
					_wordSprite.UnHighlightAllText();
					
					TimeOutManager.Stop();
					// Shows the letter as stored in the word text, so an accented target shows its
					// accent even when the plain vowel was typed.
					DisplayCorrectLetter(_currentLetterIndex);
					_currentLetterIndex++;
					AudioManager.PlaySfx(_correctSfx, .5f, false);
					break;
				case 1:

					// Example: for "el gato" (7 characters), a correct "o" at index 6 moves the
					// index to 7, which ends typing.
					StateManager.GoToState(_currentLetterIndex >= _numLettersInVocabWord
						? CloseBottleState
						: TypingLoopState);
					break;
				
				
				default:
					
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Counts the miss and plays the error sound. It then highlights the expected letter in the
		/// word twice, 200 ms on and 200 ms off. After a third miss it speaks the letter and
		/// reveals it.
		/// </summary>
		[State(IncorrectLetterState)]
		public void IncorrectLetter()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Not reset on a retry inside this state, only in Typing and UnlockTheCrate,
					// so it counts every miss at one letter.
					_numAttemptsAtCurrentLetter++;
					
					AudioManager.PlaySfx(_incorrectSfx, .5f, false);
					break;
				
				case 1:
					
					_wordSprite.HighlightSubstring(_currentLetterIndex, 1);
					StateManager.WaitFor(Delay(200));
					break;
				
				case 2:
					
					_wordSprite.UnHighlightAllText();
					StateManager.WaitFor(Delay(200));
					break;
				
				case 3:
					
					_wordSprite.HighlightSubstring(_currentLetterIndex, 1);
					StateManager.WaitFor(Delay(200));
					break;
				
				case 4:
					
					_wordSprite.UnHighlightAllText();
					
					// After the first and second misses, typing is re-enabled and the next key
					// press re-enters this state or CorrectLetter. The third miss loads the
					// letter's audio instead, named by GetSubstringAudio.
					if (_numAttemptsAtCurrentLetter <= 2)
					{
						EnableUserInput(_timeOut);
						EnableOnscreenKeyboardButtons();
						_underscores[_currentLetterIndex].StartFlashing();
					}
					else
					{
						_letterNameAudio = InitializeAudio(GetSubstringAudio(), AudioType.Sentence, AudioRequirement.Required);
					}
					break;

				case 5:

					// Only a third miss jumps to 100; otherwise the state holds until the next key
					// press.
					if (_numAttemptsAtCurrentLetter > 2)
					{
						StateManager.GoToInteraction(100);
					}
					
					break;

				case 100:
				{
					StateManager.WaitFor(AudioManager.Play(_letterNameAudio));
					break;
				}


				case 101:
					
					// Reveals the letter the same way a correct key would, then advances.
					DisplayCorrectLetter(_currentLetterIndex);
					_currentLetterIndex++;
					break;
				
				case 102:
					
					StateManager.GoToState(_currentLetterIndex >= _numLettersInVocabWord
						? CloseBottleState
						: TypingLoopState);
					break;
				
				default:
					
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Hides the keyboard and shows the check button. Once it is pressed, the state clears the
		/// word, plays the closing video, disposes the per-word sprites and starts the next word or
		/// the final prompt.
		/// </summary>
		[State(CloseBottleState)]
		public void CloseBottle()
		{
			switch (StateManager.Interaction)
			{
				case 0:

					if (IsTouchScreen)
					{
						// Slides the on-screen keyboard back below the stage.
						StateManager.WaitFor(_keyboardSprite.MoveTo(new Point(_keyboardSprite.X, 600), 500));
					}
					
					_sendToTeacherAudio = InitializeAudio("instruct7", AudioType.Instruction, AudioRequirement.Required);
					_closeBottleVideo = InitializeVideo("CloseBottle");
					break;
				case 1:

					_checkMarkButtonGraphic.Visible = true;
					// The audio is re-created for each word, so these handlers attach to the new
					// object each time.
					_sendToTeacherAudio.Started += SendToTeacherAudioOnStarted;
					_sendToTeacherAudio.Stopped += SendToTeacherAudioOnStopped;
					
					StateManager.WaitFor(_checkMarkButtonGraphic.MoveTo(new Point(_checkMarkButtonGraphic.X, 522), 500));
					break;

				case 2:
					
					// A check press goes to CheckButtonPress, which jumps to interaction 100.
					AudioManager.PlayInstruction(_sendToTeacherAudio);
					_checkMarkButtonGraphic.Enable();
					EnableUserInput(15000);
					break;


				case 100:

					// Disable User Input by tapping Check Mark Button
					AudioManager.InterruptAllAudio();
					
					_checkMarkButtonGraphic.Disable();
					
					foreach(var c in _underscores) {
						c.FadeOut(500);
					}

					//This fades the underscores, slides the check button down, and fades out the current word
					_checkMarkButtonGraphic.MoveTo(new Point(_checkMarkButtonGraphic.X, 600), 500);
					StateManager.WaitFor(_wordSprite.FadeOut(500));

					break;

				case 101:

					// Must run before the next word's InitKeyboard, since it removes the
					// KeyPressed handler that InitKeyboard adds again; otherwise each key would be
					// handled once more per word.
					CleanUp();
					_closeBottleVideo.Location = new Point(0, 0);
					StateManager.WaitFor(_closeBottleVideo.Play());
					break;
				
				case 102:

					_waveAnimation.Play(true, -1);
					StateManager.WaitFor(Delay(1000));
					break;
				
				case 103:

					_closeBottleVideo.Dispose();
					StateManager.WaitFor(Delay(1000));
					break;
				
				case 104:

					// Words 1 to 4 loop back to OpenBottle. After the fourth, _currentWord is 5
					// and the "letsGo" audio is loaded; its playback flashes the nav bar's LetsGo
					// button.
					_currentWord++;
					if (_currentWord <= 4)
					{
						StateManager.GoToState(OpenBottleState);
					}
					else
					{
						_letsGo = InitializeAudio("letsGo", AudioType.Sentence, AudioRequirement.Required);
						_letsGo.Started += LetsGoOnStarted;
						_letsGo.Stopped += LetsGoOnStopped;
					}
					break;

				case 105:
					
					// Shows the nav bar before the final prompt plays.
					NavBar.EnableButton(NavBarButton.LetsGo, false);
					NavBar.LegacyShow(false);
					AudioManager.PlayInstruction(_letsGo);

					break;
				case 106:
					EnableUserInput(15000);
					break;
				
				default:
					
					StateManager.RepeatInteraction();

					break;
			}

		}

		/// <summary>
		/// Picks the audio name for the expected letter: an accented vowel or ü maps to its plain
		/// vowel, so "é" gives "e". Any other character is used as its own name.
		/// </summary>
		private string GetSubstringAudio()
		{
			switch (_wordSprite.GetText().Substring(_currentLetterIndex, 1))
			{
				case "á":
					return "a";

				case "é":
					return "e";
				
				case "í":
					return "i";

				case "ó":
					return "o";

				case "ú":
				case "ü":
					return "u";

				default:
					return _wordSprite.GetText().Substring(_currentLetterIndex, 1);
			}
		}



		/// <summary>
		/// Builds the objects shared by all words: the empty beach, the waves, the keyboard and the
		/// check button.
		/// </summary>
		private void InitializeObjects()
		{
			_emptyIslandGraphic = InitializeGraphic("EmptyBeach", null, readablePixels: false, waitForDownload: true);
            
            _waveAnimation = InitializeAnimation("Wave", null);

			_keyboardSprite = InitializeKeyboard(
				"keyboard_base", "keyboard_key", "keyboard_key",
				"keyboard_key");
			_keyboardSprite.Visible = false;
			_keyboardSprite.ZIndex = KeyboardZindex;
			// A key press start cuts off any playing audio.
			_keyboardSprite.KeyPressBegan += (s, e) =>
			{
				AudioManager.InterruptAudio();
			};
			// Parked below the 600-high stage until Typing slides it up on touch screens.
			_keyboardSprite.Location = new Point(50, 600);

			_checkMarkButtonGraphic = InitializeGraphic("Check_button", null, readablePixels: false, waitForDownload: true);
			_checkMarkButtonHiGraphic = InitializeGraphic("Check_button_hi", null, readablePixels: false, waitForDownload: true);
			_checkMarkButtonGraphic.HighlightSprite = _checkMarkButtonHiGraphic;
			_checkMarkButtonGraphic.Resize(0.8, true);
			_checkMarkButtonGraphic.Visible = false;
			_checkMarkButtonGraphic.Location = new Point(360, 600);
			// Subscribed once here; the button is enabled only in CloseBottle case 2, and
			// CheckButtonPress jumps to interaction 100.
			_checkMarkButtonGraphic.Pressed += CheckButtonPress;
			_checkMarkButtonGraphic.ZIndex = 1;
		}

		/// <summary>
		/// Disposes the sprites created for one word and removes the per-word key handler, so the
		/// next word rebuilds them from scratch.
		/// </summary>
		private void CleanUp()
		{
			_paperGraphic.Dispose();
			RemoveUnderscores();
			_keyboardSprite.KeyPressed -= KeyboardSpriteOnKeyPressed;
			_bottleRectangleSprite.Dispose();
			_wordBoxRectangleSprite.Dispose();
			_definitionRectangleSprite.Dispose();
			_inSentenceRectangleSprite.Dispose();
			_highlightBottleGraphic.Dispose();

		}


		/// <summary>
		/// Makes a text fill its parent's width from the parent's origin, left-aligned and
		/// wrapping.
		/// </summary>
		private void PlaceText(IText t)
		{
			t.Location = Point.Origin;
			t.Width = t.ParentSprite.Width;
			t.TextAlignment = TextAlignment.Left;
			t.WordWrap = true;
		}



		/// <summary>
		/// Adds the letter at index as a text child of its underscore. The offset (-14, -55) is
		/// relative to that underscore, so the letter sits above it.
		/// </summary>
		private void DisplayCorrectLetter(int index)
		{
			var sprite = InitializeText(string.Empty, 50, _underscores[index]);
			sprite.SetText(_wordSprite.GetText().Substring(index, 1));
			sprite.TextAlignment = TextAlignment.Center;
			sprite.Width = 69;
			sprite.Location = new Point(-14, -55);
		}

		private void EnableOnscreenKeyboardButtons()
		{
			_keyboardSprite.Enable();
		}

		private void RemoveUnderscores()
		{
			foreach (var underscore in _underscores)
			{
				underscore.Dispose();
			}
		}

		/// <summary>
		/// One underscore per character, spaces included, each hidden at opacity 0 until Typing
		/// fades them in.
		/// </summary>
		private void InitKeyboard()
		{
			_numLettersInVocabWord = _wordSprite.GetText().Length;

			_underscores = new List<IGraphic>();
			for (var x = 0; x < _numLettersInVocabWord; x++)
			{
				_underscores.Add(InitializeGraphic("underscore", null, false, true));
				_underscores[x].HighlightSprite = InitializeGraphic("underscore_hi", _underscores[x], false, true);
				_underscores[x].Opacity = 0;
			}

			_keyboardSprite.KeyPressed += KeyboardSpriteOnKeyPressed;

			_correctSfx = InitializeAudio("correctSfx", AudioType.Tutorial, AudioRequirement.Required);
			_incorrectSfx = InitializeAudio("incorrectSfx", AudioType.Tutorial, AudioRequirement.Required);
		}

		/// <summary>
		/// Stops the instruction sequence, stops the flashing underscore and locks the keyboard
		/// until the next state re-enables it. It then routes to CorrectLetterState or
		/// IncorrectLetterState.
		/// </summary>
		private void KeyboardSpriteOnKeyPressed(object sender, InputArgs e)
		{
			AudioManager.InterruptAudioSequence();
			_underscores[_currentLetterIndex].StopFlashing();
			DisableOnscreenKeyboardButtons();
			StateManager.GoToState(IsCorrectLetter(e.LastInputChar.ToString()) ? CorrectLetterState : IncorrectLetterState);
		}

		private void DisableOnscreenKeyboardButtons()
		{
			_keyboardSprite.Disable();
		}

		/// <summary>
		/// Lays the underscores 50 px apart, centred on x 405, in one or two rows; a space gets no
		/// placed underscore. Example: 11 characters with a break at 2 put indexes 0 to 1 at 355
		/// and 405 on y 250, skip the space at index 2, and put indexes 3 to 10 at 205 to 555 on y
		/// 325.
		/// </summary>
		private void PlaceUnderscores()
		{
			// Index of the character where the word breaks onto a second row; 0 means a single
			// row.
			int underScoreSpecialCasesInt = _dataProvider.UnderScoreSpecialCases(DataSet, _currentWord);
			double underScoreSpecialCasesDouble = 405;
			if (underScoreSpecialCasesInt != 0)
			{
				// The first row is centred on the characters before the break: 405 - 25 × count.
				underScoreSpecialCasesDouble -= 50 * underScoreSpecialCasesInt / 2;
			}
			else
			{
				underScoreSpecialCasesDouble -= 50 * _numLettersInVocabWord / 2;
			}


			double y = 250;

			for (var x = 0; x < _underscores.Count; x++)
			{

				// At the break, moves to y 325 and re-centres on the n - k - 1 characters after
				// it.
				if (x == underScoreSpecialCasesInt && underScoreSpecialCasesInt != 0)
				{
					y = 325;
					underScoreSpecialCasesDouble = 405 -
												   (50 * (_numLettersInVocabWord - underScoreSpecialCasesInt - 1)) / 2;
				}

				if (_wordSprite.GetText().Substring(x, 1) != " ")
				{
					_underscores[x].Location = new Point(underScoreSpecialCasesDouble, y);
					_underscores[x].ZIndex = KeyboardZindex;
				}

				// Advances x for every character except a space at the break, so a space in one
				// row leaves a 50 px gap and a space at the break leaves none.
				if (_wordSprite.GetText().Substring(x, 1) != " " || x != underScoreSpecialCasesInt)
				{
					underScoreSpecialCasesDouble += 50;
				}
			}
		}

		/// <summary>
		/// Accepts an exact, case-sensitive match, or the plain vowel for an accented target or ü.
		/// Example: target "ú" accepts "u", while target "a" rejects "á".
		/// </summary>
		private bool IsCorrectLetter(string e)
		{
			string substring = _wordSprite.GetText().Substring(_currentLetterIndex, 1);
			if (e == substring)
			{
				return e == substring;
			}
			switch (substring)
			{
				case "á":
					return e == "a";

				case "é":
					return e == "e";
				
				case "í":
					return e == "i";

				case "ó":
					return e == "o";

				case "ú":
				case "ü":
					return e == "u";

				default:
					return false;
				
			}
		}


		/// <summary>
		/// The LetsGo button flashes only while the "letsGo" audio plays.
		/// </summary>
		void LetsGoOnStopped(object sender, AudioEventArgs audioEventArgs)
		{
			NavBar.StopFlashing(NavBarButton.LetsGo);
		}

		void LetsGoOnStarted(object sender, AudioEventArgs audioEventArgs)
		{
			NavBar.StartFlashing(NavBarButton.LetsGo);
		}

		/// <summary>
		/// Disables input and jumps CloseBottle to interaction 100.
		/// </summary>
		void CheckButtonPress(object sender, PressEventArgs e)
		{
			DisableUserInput();
			StateManager.GoToInteraction(100);
		}

		void SendToTeacherAudioOnStopped(object sender, AudioEventArgs audioEventArgs)
		{
			_checkMarkButtonGraphic.StopFlashing();
		}

		void SendToTeacherAudioOnStarted(object sender, AudioEventArgs audioEventArgs)
		{
			_checkMarkButtonGraphic.StartFlashing();
		}

		private void MessageInBottleAudioOnStopped(object sender, AudioEventArgs audioEventArgs)
		{
			_highlightBottleGraphic.StopBlinking();
			_highlightBottleGraphic.Visible = false;
		}


		private void MessageInBottleAudioOnStarted(object sender, AudioEventArgs audioEventArgs)
		{
			_highlightBottleGraphic.Visible = true;
			_highlightBottleGraphic.StartBlinking();
		}

		/// <summary>
		/// Disables the sentence area and input, then jumps ShowInSentence to interaction 100 to
		/// play the sentence.
		/// </summary>
		void SentenceOnPressed(object sender, PressEventArgs pressEventArgs)
		{
			_inSentenceRectangleSprite.Disable();
			DisableUserInput();
			StateManager.GoToInteraction(100);
		}

		/// <summary>
		/// Lower-cases the cue word and counts how many times it has been reached, then highlights
		/// that occurrence in the sentence. For example, a second cue of "la" highlights the second
		/// "la". _highlightIndex records where the search last found it.
		/// </summary>
		void SentenceOnCuePointReached(object sender, CuePointReachedEventArgs e)
		{
			_sentenceText.UnHighlightAllText();

			var cueText = e.Text.ToLower();
			var text = _sentenceText.GetText().ToLower();

			var index = text.IndexOf(cueText, _highlightIndex, StringComparison.Ordinal);

			if (index >= 0)
			{
				_highlightIndex = index;
			}
			
			if (_wordIndex.ContainsKey(cueText))
			{
				_wordIndex[cueText]++;
			}
			else
			{
				_wordIndex.Add(cueText, 1);
			}

			_sentenceText.HighlightText(cueText, _wordIndex[cueText], true, true, true);
		}

		/// <summary>
		/// Same as SentenceOnCuePointReached but for the definition, sharing _wordIndex and
		/// _highlightIndex.
		/// </summary>
		void DefinitionOnCuePointReached(object sender, CuePointReachedEventArgs e)
		{
			_definitionText.UnHighlightAllText();

			var cueText = e.Text.ToLower();
			var text = _definitionText.GetText().ToLower();

			var index = text.IndexOf(cueText, _highlightIndex, StringComparison.Ordinal);

			if (index >= 0)
			{
				_highlightIndex = index;
			}
			
			if (_wordIndex.ContainsKey(cueText))
			{
				_wordIndex[cueText]++;
			}
			else
			{
				_wordIndex.Add(cueText, 1);
			}

			_definitionText.HighlightText(cueText, _wordIndex[cueText], true, true, true);
		}

		/// <summary>
		/// Disables the word box and input before moving to ShowDefinitionState, so a second press
		/// cannot start the state again.
		/// </summary>
		void WordOnPressBegan(object sender, PressEventArgs pressEventArgs)
		{
			_wordBoxRectangleSprite.Disable();
			DisableUserInput();
			StateManager.GoToState(ShowDefinitionState);
		}

		/// <summary>
		/// Disables the bottle area and input before moving to ShowWordState.
		/// </summary>
		private void BottleClicked(object sender, PressEventArgs e)
		{
			_bottleRectangleSprite.Disable();
			DisableUserInput();
			StateManager.GoToState(ShowWordState);
		}

	}
}
