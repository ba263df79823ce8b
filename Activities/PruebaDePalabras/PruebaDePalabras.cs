/*
 * Runs a Spanish vocabulary assessment as a state machine. The dataset's word list is read in
 * consecutive triples: the first word of each triple is the target and the next two are
 * distractors. Intro loads media and lays out the boxes. Main builds one round: the player picks
 * an answer box, then presses the done button. SubmitButtonSelected sends the round to Correct or
 * Incorrect. Correct advances `_start` by three and returns to Main, while Incorrect only lets the
 * player pick the target box. End reports scores and shows the reward screen. Rounds share
 * `_start`, `_progDots` and `_targetSelected`, so they must run in this order.
 */
using System.Collections.Generic;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.PruebaDePalabras
{
	[ProductFeature(Product.Spanish)]
	[ActivityVisibility(ReleaseLevel.internalOnly, ReleaseVisibility.visible)]
	public class PruebaDePalabras : Activity
	{
		protected const int IntroState = 1;
		protected const int MainAssessment = 2;
		protected const int CorrectState = 3;
		protected const int IncorrectState = 4;
		protected const int EndState = 5;
		private const int Fade = 500;

		/// <summary>
		/// Built in the constructor from DynamicDataProvider and used once in Init to fetch the
		/// dataset's word entries.
		/// </summary>
		private readonly PruebaDePalabrasDataProvider _dataProvider;

		private PruebaDePalabrasDatasetData _data;
		/// <summary>
		/// Counts rounds answered correctly on the first try; it feeds both the percentage score
		/// and the reward screen.
		/// </summary>
		private int _numCorrect;
		/// <summary>
		/// Index in `_wordList` of the current round's target word. It starts at 0 and grows by 3
		/// per finished round, so `_start / 3` is the round number.
		/// </summary>
		private int _start;
		/// <summary>
		/// Total words, including duplicates; `_numOfWords / 3` is the number of rounds, e.g. 12
		/// words give 4 progress dots.
		/// </summary>
		private int _numOfWords;

		private IGraphic _background;
		private IGraphic _questionBox;
		private IGraphic _answerBox1;
		private IGraphic _answerBox2;
		private IGraphic _answerBox3;
		private IGraphic _answerBoxHighlight;
		private IGraphic _targetGraphicHolder;
		private IGraphic _dis1GraphicHolder;
		private IGraphic _dis2GraphicHolder;
		private IButtonSprite _doneSprite;

		/// <summary>
		/// Maps each word to a two-item list, audio name at index 0 and graphic name at index 1, as
		/// built in GetData.
		/// </summary>
		private Dictionary<string, List<string>> _wordSets;
		private List<string> _wordList;
		private List<IGraphic> _answerBoxes;
		private List<IGraphic> _graphicHolderList;
		/// <summary>
		/// The three fixed centre points for answer boxes. PlaceIcons shuffles it in place each
		/// round, so pictures land in random boxes.
		/// </summary>
		private List<Point> _boxLocations;

		/// <summary>
		/// Set by BoxSelected when the chosen box holds the target picture, and read by
		/// SubmitButtonSelected.
		/// </summary>
		private bool _targetSelected;
		/// <summary>
		/// True while the current round has no wrong submission yet. It is cleared on a wrong
		/// submit and reset in Correct_State, so only first tries score.
		/// </summary>
		private bool _progDots = true;
		private IText _targetWordHolder;
		private string _targetWord;
		private string _targetWordGraphic;
		private string _distractor1Graphic;
		private string _distractor2Graphic;

		private IProgressDots _progressDots;
		private readonly IProgressDotsFactory _progressDotsFactory;

		private ISpanishRewardScreen _spanishRewardScreen;
		private readonly ISpanishRewardScreenFactory _spanishRewardScreenFactory;

		// Audios
		private IAudio _instruct1;
		private IAudio _correctAudio;
		private IAudio _incorrectAudio;
		private IAudio _letsgoAudio;
		private IAudio _targetWordAudio;
		private IAudio _correctSound;
		private IAudio _incorrectSound;
		private IAudio _clickHere;
		private IAudio _instruct2;
		private AudioSequence _correctSequence;
		private AudioSequence _incorrectSequence;
		private AudioSequence _introSequence;
		private IAudio[] _correctAudiosList;
		private IAudio[] _incorrectAudiosList;
		private IAudio[] _introAudios;

		private Dictionary<string, bool> _scoring;
		private Dictionary<string, short[]> _datasetScoring;

		/// <summary>
		/// This is the main constructor - use this one for injection testing
		/// </summary>
		/// <param name="dependencies"></param>
		/// <param name="progressDotsFactory"></param>
		/// <param name="spanishRewardScreenFactory"></param>
		public PruebaDePalabras(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory, ISpanishRewardScreenFactory spanishRewardScreenFactory)
			: base(dependencies)
		{
			_spanishRewardScreenFactory = spanishRewardScreenFactory;
			_dataProvider = new PruebaDePalabrasDataProvider(DynamicDataProvider);
			_progressDotsFactory = progressDotsFactory;
		}

		protected override void Init()
		{
			// The reward screen's media comes from another media set and is waited on before the
			// activity proceeds.
			StateManager.WaitFor(AddMediaFromAnotherMediaSet("Component_SpanishRewardScreen"));
			_data = _dataProvider.GetDatasetData(DataSet);

			_wordSets = new Dictionary<string, List<string>>();
			_wordList = new List<string>();
			_boxLocations = new List<Point>
			{
				new Point(150, 325),
				new Point(400, 325),
				new Point(650, 325)
			};
			_scoring = new Dictionary<string, bool>();
		}

		[State(IntroState)]
		public void Intro_State()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					InitializeAudios();
					_background = InitializeGraphic("Background");
					GetData();
					break;
				case 1:
					PlayIntro();
					_background.Location = new Point(0, 0);
					InitializeStartSprites();
					_answerBoxes = new List<IGraphic>
					{
						_answerBox1,
						_answerBox2,
						_answerBox3
					};
					break;
				case 2:
					// Centring the registration point makes each Location below refer to the
					// sprite's centre.
					_doneSprite.RegPoint = new Point(_doneSprite.Width / 2.0, _doneSprite.Height / 2.0);
					_questionBox.RegPoint = new Point(_questionBox.Width / 2.0, _questionBox.Height / 2.0);

					_doneSprite.Location = new Point(404, 485); //this sprite is placed way low to work with previous assets
					_doneSprite.Highlight();
					_doneSprite.Disable();

					_questionBox.Location = new Point(400, 130); // Location of the question box
					_questionBox.Opacity = 0;

					PlaceAnswerBoxes();
					break;
				case 3:
					// One dot per round plus a second setting of 20. The download is waited on
					// before case 4 initializes the dots.
					_progressDots = _progressDotsFactory.Create(_numOfWords / 3, 20);
					StateManager.WaitFor(_progressDots.Download());
					break;
				case 4:
					// SelectMainBox wires the question box here, before the first round starts.
					_doneSprite.Pressed += SubmitButtonSelected;
					SelectMainBox();
					_progressDots.Initialize();
					_progressDots.CenterOnScreenAtY(555);

					NavBar.LegacyShow(false);
					NavBar.EnableButton(NavBarButton.RepeatInstruction, false);
					StateManager.GoToState(MainAssessment);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(MainAssessment)]
		public void Main_State()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// The list is exhausted once `_start` reaches the word count. With 9 words,
					// rounds start at 0, 3 and 6, and the ninth-word round ends at 9.
					if (_start == _numOfWords)
					{
						StateManager.GoToState(EndState);
					}
					break;
				case 1:
					// CurrentDataSet creates this round's `_targetWordAudio`, so it must run
					// before InitializeAudioSequences, whose correct sequence includes that audio.
					CurrentDataSet();
					InitializeAudioSequences();
					_progressDots.Show();
					InitializeHolders();
					_graphicHolderList = new List<IGraphic>
					{
						_targetGraphicHolder,
						_dis1GraphicHolder,
						_dis2GraphicHolder
					};
					break;
				case 2:
					foreach (var graphicHolder in _graphicHolderList)
					{
						// Centres each picture so it lines up with an answer box placed at the
						// same point.
						graphicHolder.RegPoint = new Point(graphicHolder.Width / 2.0, graphicHolder.Height / 2.0);
						graphicHolder.ZIndex = 2;
					}
					PlaceIcons();
					break;
				case 3:
					StateManager.WaitFor(FadeInto());
					break;
				case 4:
					// On the first round only, the done button flashes while the "click here"
					// prompt plays, then returns to its highlighted look.
					if (_start == 0)
					{
						_doneSprite.Unhighlight();
						_doneSprite.StartFlashing();
						StateManager.WaitFor(AudioManager.Play(_clickHere));
					}
					break;
				case 5:
					if (_start == 0)
					{
						_doneSprite.StopFlashing();
						_doneSprite.Highlight();
					}
					for (var i = 0; i < _answerBoxes.Count; i++)
					{
						_answerBoxes[i].Enable();
						// The target word is spoken as the instruction before input is enabled in
						// case 6.
						_answerBoxes[i].Pressed += BoxSelected;
					}
					AudioManager.PlayInstruction(_targetWordAudio);
					break;
				case 6:
					EnableUserInput();
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(CorrectState)]
		public void Correct_State()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					foreach (var box in _answerBoxes)
					{
						// Box locations and holder locations come from the same three points, so
						// the box matching the target picture's location is the correct one. The
						// other two are disabled.
						if (box.Location != _targetGraphicHolder.Location)
						{
							box.Disable(true);
						}
					}
					_dis1GraphicHolder.Disable(true);
					_dis2GraphicHolder.Disable(true);
					_progDots = true;
					_answerBoxHighlight.StartBlinking();
					_doneSprite.Highlight();
					_doneSprite.Disable();
					// Advanced before Main_State runs again, so the next round reads the following
					// triple and the end check sees the new index.
					_start += 3;
					StateManager.WaitFor(AudioManager.Play(_correctSequence));
					break;
				case 1:
					_answerBoxHighlight.StopBlinking();
					foreach (var box in _answerBoxes)
					{
						// Ungrays boxes disabled in this round's Correct or Incorrect pass, so the
						// next round starts with three usable boxes.
						if (box.IsGrayed)
						{
							box.Ungray();
						}
					}
					_answerBoxHighlight.Visible = false;
					break;
				case 2:
					StateManager.WaitFor(FadeAway());
					break;
				case 3:
					// The pictures and word text are made again each round by InitializeHolders,
					// so this round's copies are disposed once faded out.
					foreach (var holder in _graphicHolderList)
					{
						// The pictures and word text are made again each round by
						// InitializeHolders, so this round's copies are disposed once faded out.
						holder.Dispose();
					}
					_targetWordHolder.Dispose();
					StateManager.GoToState(MainAssessment);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(IncorrectState)]
		public void Incorrect_State()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					StateManager.WaitFor(AudioManager.Play(_incorrectSequence));
					_doneSprite.Highlight();
					_doneSprite.Disable();
					foreach (var box in _answerBoxes)
					{
						// After a wrong answer, the distractor boxes are disabled and the
						// highlight blinks on the target box. Only the target box can still be
						// pressed, so the retry leads through BoxSelected to a correct submit.
						if (box.Location != _targetGraphicHolder.Location)
						{
							box.Disable(true);
						}
						else
						{
							_answerBoxHighlight.Location = box.Location;
							_answerBoxHighlight.StartBlinking();
						}
					}
					_dis1GraphicHolder.Disable(true);
					_dis2GraphicHolder.Disable(true);
					break;
				case 1:
					// Plays the target word again as a hint before input returns.
					AudioManager.Play(_targetWordAudio);
					break;
				case 2:
					EnableUserInput();
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(EndState)]
		public void End_State()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_datasetScoring = new Dictionary<string, short[]>();
					// Reports first-try correct rounds against total rounds, e.g. 3 of 4 for a
					// 12-word dataset.
					_datasetScoring["es_Vocab Assessment " + DataSet + "_vocabulary"] = new short[] { (short)_numCorrect, (short)(_numOfWords / 3) };
					// The answer boxes, question box, done button and highlight live for the whole
					// activity and are freed only here. The background, progress dots and reward
					// screen are freed in OnLetsGoButton.
					foreach (var box in _answerBoxes)
					{
						box.Dispose();
					}
					_questionBox.Dispose();
					_doneSprite.Dispose();
					_answerBoxHighlight.Dispose();
					_spanishRewardScreen = _spanishRewardScreenFactory.Create(MediaSet, _numCorrect, _numOfWords / 3, true);
					
					StateManager.WaitFor(_spanishRewardScreen.Download());
					break;
				case 1:
					_spanishRewardScreen.Show();
					_progressDots.CenterOnScreenAtY(475);
					NavBar.LegacyShow(false);
					break;
				case 2:
					// `_scoring` holds one true/false entry per target word, written in
					// SubmitButtonSelected.
					SetMasteryScoresData(_scoring);
					SetPercentageScoresData(_datasetScoring);

					StateManager.WaitFor(AudioManager.Play(_spanishRewardScreen.PlayAudio()));
					break;
				case 3:
					// Flashes the checkmark for leaving; pressing it leads to OnLetsGoButton.
					AudioManager.PlayInstruction(_letsgoAudio);
					NavBar.EnableButton(NavBarButton.Checkmark, false);
					NavBar.StartFlashing(NavBarButton.Checkmark);
					NavBar.LegacyShow(false);  
					break;
				case 4:
					EnableUserInput();
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#region methods and events to initialize things

		/// <summary>
		/// Initializes the audios used throughout this activity.
		/// </summary>
		private void InitializeAudios()
		{
			_instruct1 = InitializeAudio("PDP_intro_esp");
			_correctAudio = InitializeAudio("PDP_correct_esp");
			_incorrectAudio = InitializeAudio("PDP_incorrect_esp");
			_letsgoAudio = InitializeAudio("PDP_letsgo_esp");
			_correctSound = InitializeAudio("correct_sfx", AudioType.SoundEffect);
			_incorrectSound = InitializeAudio("incorrect_sav_sfx", AudioType.SoundEffect);
			_instruct2 = InitializeAudio("LDP_instruct_1_esp");
			_clickHere = InitializeAudio("CS_done_esp");
		}

		/// <summary>
		/// Initializes the audio sequences that require all of the right audio to be ready first
		/// </summary>
		private void InitializeAudioSequences()
		{
			// The correct sequence plays a sound effect, the praise line, then the target word.
			// The incorrect sequence omits the word, because Incorrect_State plays it separately.
			_correctAudiosList = new[] { _correctSound, _correctAudio, _targetWordAudio };
			_correctSequence = new AudioSequence(_correctAudiosList);
			_incorrectAudiosList = new[] { _incorrectSound, _incorrectAudio };
			_incorrectSequence = new AudioSequence(_incorrectAudiosList);
		}

		/// <summary>
		/// Plays the intro/main instruction
		/// </summary>
		private void PlayIntro()
		{
			// Both intro instructions play back to back, and the intro state waits for them to
			// finish.
			_introAudios = new[] {_instruct1, _instruct2};
			_introSequence = new AudioSequence(_introAudios);
			StateManager.WaitFor(AudioManager.PlayInstruction(_introSequence));
		}

		public override void OnLetsGoButton()
		{
			// Frees the objects kept alive past End_State before handing control to the base
			// class.
			_spanishRewardScreen.Dispose();
			_progressDots.Dispose();
			_background.Dispose();
			base.OnLetsGoButton();
		}

		private void GetData()
		{
			//add words and graphics to the dictionary and list
			foreach (var data in _data.Words)
			{
				// Audio goes first and graphic second; CurrentDataSet reads them as index 0 and
				// index 1.
				var wordGraphicSet = new List<string> { data.Audio, data.Graphic };

				// A repeated word keeps its first audio and graphic, but every occurrence still
				// goes into `_wordList` and counts toward `_numOfWords`.
				if (!_wordSets.ContainsKey(data.Word))
				{
					_wordSets.Add(data.Word, wordGraphicSet);
				}
				_wordList.Add(data.Word);
			}
			_numOfWords = _wordList.Count;
		}

		private void CurrentDataSet()
		{
			// Reads the triple starting at `_start`. For `_start = 3`, the target is word 3 and
			// the distractors are words 4 and 5.
			_targetWord = _wordList[_start];
			var distractor1 = _wordList[_start + 1];
			var distractor2 = _wordList[_start + 2];

			//pull out target word graphic and audio
			List<string> match;
			// Every word in `_wordList` was added as a key by GetData, so these lookups find a
			// match.
			if (!_wordSets.TryGetValue(_targetWord, out match))
			{
				return;
			}

			_targetWordGraphic = match[1];
			// The target's audio is created fresh each round with the ImagineSpeak type. The
			// question-box handlers and the audio sequences read this field.
			_targetWordAudio = InitializeAudio(match[0], AudioType.ImagineSpeak);
			//pull out distractor1 word graphic
			List<string> dist1;
			if (!_wordSets.TryGetValue(distractor1, out dist1))
			{
				return;
			}
			
			_distractor1Graphic = dist1[1];
			
			//pull out distractor2 word graphic
			List<string> dist2;
			if (!_wordSets.TryGetValue(distractor2, out dist2))
			{
				return;
			}
			
			_distractor2Graphic = dist2[1];
		}

		private void InitializeHolders()
		{
			_targetWordHolder = InitializeText(_targetWord);
			_targetWordHolder.FontSize = 50;
			_targetWordHolder.ZIndex = 2;
			_targetWordHolder.SetColor(0, 0, 0);
			_targetWordHolder.RegPoint = new Point(_targetWordHolder.Width / 2.0, _targetWordHolder.Height / 2.0);
			_targetWordHolder.Location = new Point(400, 130); // Location in main question box
			// Red is the highlight colour shown while the question box is held down.
			_targetWordHolder.SetHighlightColor(255, 0, 0);
			// Starts invisible, and FadeInto brings it in together with the boxes.
			_targetWordHolder.Opacity = 0;

			_targetGraphicHolder = InitializeGraphic(_targetWordGraphic);
			_dis1GraphicHolder = InitializeGraphic(_distractor1Graphic);
			_dis2GraphicHolder = InitializeGraphic(_distractor2Graphic);
		}

		private void InitializeStartSprites()
		{
			_doneSprite = InitializeButtonSprite("done", "done_dim", "done_hi");
			_questionBox = InitializeGraphic("QuestionBox");
			_answerBox1 = InitializeGraphic("AnswerBox");
			_answerBox2 = InitializeGraphic("AnswerBox");
			_answerBox3 = InitializeGraphic("AnswerBox");
			_answerBoxHighlight = InitializeGraphic("HiFrame");
			// Puts the highlight frame above the answer boxes, which use ZIndex 1.
			_answerBoxHighlight.ZIndex = 2;
		}

		private void PlaceAnswerBoxes()
		{
			// Drop down three answer boxes
			for (var i = 0; i < _answerBoxes.Count; i++)
			{
				_answerBoxes[i].RegPoint = new Point(_answerBoxes[i].Width / 2.0, _answerBoxes[i].Height / 2.0);
				// Before any shuffle, box i sits at point i. Later shuffles move only the
				// pictures, not the boxes.
				_answerBoxes[i].Location = _boxLocations[i];
				_answerBoxes[i].ZIndex = 1;
				_answerBoxes[i].Opacity = 0;
			}
			_answerBoxHighlight.RegPoint = new Point(_answerBoxHighlight.Width / 2.0, _answerBoxHighlight.Height / 2.0);
		}

		private void PlaceIcons()
		{
			// After shuffling, list entry 0 (the target) takes the first shuffled point, and
			// entries 1 and 2 (the distractors) take the rest.
			_boxLocations.Shuffle(RandomFactory);

			for (var i = 0; i < _graphicHolderList.Count; i++)
			{
				_graphicHolderList[i].Location = _boxLocations[i];
				_graphicHolderList[i].Opacity = 0;
			}
		}

		private void SelectMainBox()
		{
			_questionBox.Enable();
			// The handlers read the fields when pressed, so they always play the current round's
			// word audio and highlight its text.
			_questionBox.PressBegan += (sender, args) =>
			{
				AudioManager.Play(_targetWordAudio);
				_targetWordHolder.Highlight();
			};
			_questionBox.PressEnded += (sender, args) => _targetWordHolder.Unhighlight();
		}

		private void SubmitButtonSelected(object sender, PressEventArgs args)
		{
			int progCoord;
			// Both branches equal `_start / 3`, since 0 / 3 is 0. At `_start = 6` this marks dot
			// 2.
			if (_start == 0)
			{
				progCoord = _start;
			}
			else
			{
				progCoord = _start / 3;
			}

			if (_targetSelected)
			{
				// A correct submit after an earlier wrong one in the same round goes to
				// CorrectState without changing the count, dot or score.
				if(_progDots)
				{
					_numCorrect++;
					_progressDots.SetStatus(ProgressDotStatus.Correct, progCoord);

					_scoring["es_" + _targetWord + "_vocabulary"] = true;
				}
				StateManager.GoToState(CorrectState);
			}
			else
			{
				// Marks the round as missed so the later correct retry does not score it.
				_progDots = false;
				_progressDots.SetStatus(ProgressDotStatus.Incorrect, progCoord);
				
				_scoring["es_" + _targetWord + "_vocabulary"] = false;
				StateManager.GoToState(IncorrectState);
			}
		}

		private void BoxSelected(object sender, PressEventArgs args)
		{
			var pickedBox = (IGraphic)sender;

			if (!_answerBoxHighlight.Visible)
			{
				_answerBoxHighlight.Visible = true;
			}

			// The highlight frame follows whichever box was pressed last.
			_answerBoxHighlight.Location = pickedBox.Location;

			// The box is judged by matching its location to a picture's location, since pictures
			// are moved and boxes are not.
			if (pickedBox.Location == _targetGraphicHolder.Location)
			{
				_targetSelected = true;
				_answerBoxHighlight.StopBlinking(); //just to keep it clean
			}
			else if (pickedBox.Location == _dis1GraphicHolder.Location || pickedBox.Location == _dis2GraphicHolder.Location)
			{
				_targetSelected = false;
			}

			// The done button stays disabled until a box has been chosen, which happens at the
			// start of each round and after each judged submit.
			if (!_doneSprite.IsEnabled)
			{
				_doneSprite.Unhighlight();
				_doneSprite.Enable();
			}
		}

		private WaitEvent[] FadeAway()
		{
			// Slots 0 to 2 hold the three answer boxes and slots 3 to 7 hold the fixed items, so
			// this relies on `_answerBoxes` having exactly three entries.
			var events = new WaitEvent[8];
			for (var i = 0; i < _answerBoxes.Count; i++)
			{
				events[i] = _answerBoxes[i].FadeOut(Fade);
			}
			events[3] = _questionBox.FadeOut(Fade);
			events[4] = _targetGraphicHolder.FadeOut(Fade);
			events[5] = _dis1GraphicHolder.FadeOut(Fade);
			events[6] = _dis2GraphicHolder.FadeOut(Fade);
			events[7] = _targetWordHolder.FadeOut(Fade);

			return events;
		}

		private WaitEvent[] FadeInto()
		{
			// Uses the same slot layout as FadeAway. Everything faded here was set to opacity 0
			// beforehand.
			var events = new WaitEvent[8];
			for (var i = 0; i < _answerBoxes.Count; i++)
			{
				events[i] = _answerBoxes[i].FadeIn(Fade);
			}
			events[3] = _questionBox.FadeIn(Fade);
			events[4] = _targetGraphicHolder.FadeIn(Fade);
			events[5] = _dis1GraphicHolder.FadeIn(Fade);
			events[6] = _dis2GraphicHolder.FadeIn(Fade);
			events[7] = _targetWordHolder.FadeIn(Fade);
			return events;
		}

		#endregion

		#region Test Stuff
		/// <summary>
		/// These are for getting to "live" variables during testing
		/// </summary>
		protected string test_targetWord {get {return _targetWord;}}
		protected List<IGraphic> test_answerBoxes {get {return _answerBoxes;}}
		protected IGraphic test_targetGraphicHolder {get {return _targetGraphicHolder;}}
		protected IGraphic test_dis1GraphicHolder {get {return _dis1GraphicHolder;}}
		protected IGraphic test_dis2GraphicHolder {get {return _dis2GraphicHolder;}}
		protected IButtonSprite test_doneSprite {get {return _doneSprite;}}
		protected int test_start {get {return _start;}}
		#endregion
	}
}
