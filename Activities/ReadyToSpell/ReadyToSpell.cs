/*
 * Runs a spelling activity as a numbered state machine. State1 loads the shared art, then sends
 * first-time users through tutorial States 2–8 and everyone else straight to State9, which loads a
 * data set and presents one word at a time on six dash spots with eight sticky-note letters below.
 * SetLetters places the word-family letters on disabled dashes, and PlaceSticky moves the
 * remaining notes between the bottom row and the dashes as the learner drags or taps them.
 * Pressing the check mark compares the dashes with the target word and routes to State12 when
 * correct, State10 on a first miss and State11 (auto-help) on the next. State12 advances the word
 * index until the list is done, then State13 saves the per-skill mastery dictionary, while audio
 * start and stop events trigger blinking and highlight cues keyed by audio name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.ReadyToSpell
{
	/// <summary>
	/// Students place letters to form words
	/// </summary>
	[ActivitySequenceName("WordFamilySpelling")]
	[ActivityVisibility(ReleaseLevel.Prerelease, ReleaseVisibility.Always)]
	[ProductFeature(Product.CapstoneAlpha)]
	public class ReadyToSpell : Activity
	{
		#region Constants

		/// <summary>
		/// Draw order runs background 0, title 1, push pin 2, letters and stickies 3, cursor letter
		/// 11 and a dragged sticky 15, so a note being moved draws above everything else on the
		/// board.
		/// </summary>
		private const int TEXT_SIZE = 60;
		private const int CORRECT_TEXT_SIZE = 40;
		/// <summary>
		/// Eight bottom-row stickies but only six dashes, so a word can use at most six letters;
		/// ShowDashes hides dashes past the current word's length.
		/// </summary>
		private const int NUM_STICKYNOTES = 8;
		private const int NUM_DASHES = 6;
		private const int BACKGROUND_ZINDEX = 0;
		private const int TITLE_ZINDEX = 1;
		private const int LETTER_ZINDEX = 3;
		private const int PUSH_PIN_ZINDEX = 2;
		private const int STICKY_NOTE_ZINDEX = 3;
		private const int CURSOR_LETTER_ZINDEX = 11;
		private const int MOVING_STICKY_ZINDEX = 15;

		/// <summary>
		/// Created once in the constructor from the base class's dynamic data source and queried by
		/// GetData for each data set.
		/// </summary>
		private readonly ReadyToSpellDataProvider _dataProvider;
		private IGraphic _backgroundIntro;
		private IGraphic _background;
		private IButtonSprite _pushPin;
		/// <summary>
		/// One DashSpot per position in _dashPoints; index i is also the letter position in
		/// _currentWord that the dash must match.
		/// </summary>
		private DashSpot[] _dashSpots;
		/// <summary>
		/// Bottom-row notes whose IDs run from 1 to 8; DisableStickys relies on no note having ID
		/// -1.
		/// </summary>
		private StickyNote[] _stickyNotes;
		private IAudio _clickSfx;
		private IAudio _introAudio;
		private IAudio _reminderAudio;
		private IAudio _feedbackAudio;
		private IAudio _instruct9;
		private IAudio _instruct51;
		private IAudio _instruct12;
		private IAudio _instruct13;
		private IAudio _instruct14;
		private IAudio _instruct15;
		private IAudio _instruct16;
		private IAudio _instruct20;
		private IAudio _instruct21;
		private IAudio _instruct22;
		private IAudio _instruct23;
		/// <summary>
		/// Three praise clips, RTS_17 to RTS_19, one of which State12 picks at random.
		/// </summary>
		private IAudio[] _instructGood;
		/// <summary>
		/// Per-word audio arrays sized by GetData to the word count and filled lazily by
		/// State9_DownloadAudios for the current index only.
		/// </summary>
		private IAudio[] _targetWords;
		private IAudio[] _stretchTargetWords;
		/// <summary>
		/// Last clue sequence played; EnableCheckMark registers it as the replayable last
		/// instruction while the word is still incomplete.
		/// </summary>
		private AudioSequence _currentInstruction;
		/// <summary>
		/// Labels for words already solved, in solve order; the count also selects the next slot in
		/// _correctWordPoints.
		/// </summary>
		private List<IText> _correctWordTexts;
		private List<ReadyToSpellData> _wordData;
		/// <summary>
		/// Skill name to mastery flag: SetupScoring starts every skill at true and State10 sets it
		/// to false, and nothing shown sets it back to true.
		/// </summary>
		private Dictionary<String, bool> _scoringData; // mastery scores
		private string _currentLetters;
		private string _currentWord;
		private string _wordFamily;
		/// <summary>
		/// Nine label slots in three columns of three; a tenth solved word would index past the
		/// end.
		/// </summary>
		private Point[] _correctWordPoints;
		/// <summary>
		/// Dash lines are 100 px apart, and _dashStickyPoints sits directly above each one where a
		/// placed note rests.
		/// </summary>
		private Point[] _dashPoints;
		private Point[] _dashStickyPoints;
		private Point[] _bottomStickyPoints;
		private Random _generator;
		/// <summary>
		/// Position in _wordData of the word being spelled; only State12 advances it.
		/// </summary>
		private int _currentWordIndex;
		/// <summary>
		/// Check-mark presses for the current word, counted by Pushpin_Pressed and reset in State9
		/// and after a correct answer; State12 turns it into a booster colour.
		/// </summary>
		private int _attempt;
		private string _selectedStickyLetter;
		private IText _selectedStickyText;
		private bool _wordFamSuffix;
		private bool _hasReminder;
		private bool _hasFeedback;
		private bool _isClueWord;
		/// <summary>
		/// True while the next wrong check should go to State10 and false while it should go to
		/// State11; a correct answer or an auto-help visit sets it back to true.
		/// </summary>
		private bool _firstIncorrect;
		/// <summary>
		/// While set, PlaceSticky routes every drop through ForceCorrect and EnableStickys enables
		/// and highlights only notes whose letters appear in the word.
		/// </summary>
		private bool _inAutoHelp;
		private IGraphic _rtsTitle;
		private IGraphic _goodWork;
		private IAudio _instruct1;
		private IAudio _instruct49;
		private IAudio _instruct2;
		private IAudio _instruct3;
		/// <summary>
		/// Dash index the tutorial currently targets: 0 in State2, then incremented by State3 and
		/// State4 to 1 and 2.
		/// </summary>
		private int _tutorialLetterIndex;
		/// <summary>
		/// Set only by State1 on the first-ever run and cleared by State9; it switches PlaceSticky,
		/// EnableStickys, EnableCheckMark and Pushpin_Pressed to their tutorial behaviour.
		/// </summary>
		private bool _inTutorial;
		private IAudio _instruct4;
		private IAudio _instruct5;
		private IAudio _instruct6;
		private IAudio _instruct7;
		private IAudio _instruct8;
		private IAudio _instruct11;
		private IAudio _instruct50;

		#endregion

		public ReadyToSpell(ActivityDependencies dependencies)
			: base(dependencies)
		{
			// The provider wraps the base class's DynamicDataProvider, so it is ready before any
			// state runs.
			_dataProvider = new ReadyToSpellDataProvider(DynamicDataProvider);
		}

		protected override void Init()
		{
			// init variable
			_isClueWord = true;
			// Starts true so that the first wrong check on a word goes to State10 rather than
			// State11.
			_firstIncorrect = true;
			_inAutoHelp = false;

			// ui
			_selectedStickyLetter = " ";
			_selectedStickyText = InitializeText(_selectedStickyLetter, TEXT_SIZE);
			_selectedStickyText.ZIndex = CURSOR_LETTER_ZINDEX;

			// other
			_generator = new Random();
			_attempt = 0;
			// Screen positions for solved-word labels, filled in the order words are solved.
			_correctWordPoints = new[]
			{
				new Point(60, 25),
				new Point(60, 80),
				new Point(60, 135),
				new Point(210, 25),
				new Point(210, 80),
				new Point(210, 135),
				new Point(360, 25),
				new Point(360, 80),
				new Point(360, 135)
			};
			_dashPoints = new[]
			{
				new Point(102, 350),
				new Point(202, 350),
				new Point(302, 350),
				new Point(402, 350),
				new Point(502, 350),
				new Point(602, 350)
			};
			_dashStickyPoints = new[]
			{
				new Point(60, 237),
				new Point(160, 237),
				new Point(260, 237),
				new Point(360, 237),
				new Point(460, 237),
				new Point(560, 237)
			};
			// Home slots of the eight bottom stickies, handed to each StickyNote as its original
			// location.
			_bottomStickyPoints = new[]
			{
				new Point(64, 466),
				new Point(160, 466),
				new Point(256, 466),
				new Point(351, 466),
				new Point(448, 466),
				new Point(546, 466),
				new Point(646, 466),
				new Point(743, 466)
			};
		}

		#region Protected

		/// <summary>
		/// Read-only views of private state for derived classes.
		/// </summary>
		protected IButtonSprite test_pushPin { get { return _pushPin; } }
		protected StickyNote[] test_stickyNotes { get { return _stickyNotes; } }
		protected Point[] test_dashStickyPoints { get { return _dashStickyPoints; } }
		protected DashSpot[] test_dashSpots { get { return _dashSpots; } }
		protected string test_currentLetters { get { return _currentLetters; } }
		protected string test_wordFamily { get { return _wordFamily; } }
		protected string test_currentWord { get { return _currentWord; } }

		#endregion

		#region State1

		/// <summary>
		/// Prompt
		/// </summary>
		[State(1)]
		public void State1()
		{
			// Each call handles one interaction step; steps that call WaitFor hold until their
			// audio ends, and steps outside the listed cases repeat.
			switch (StateManager.Interaction)
			{
				case 0: State1_Initialize(); break;
				case 1: StateManager.WaitFor(AudioManager.PlayInstruction(_introAudio, false)); break;
				case 2:
					// First-time users start the tutorial at State2, whose states chain by State+1
					// through State8; everyone else goes straight to State9.
					if (IsFirstTimeEver)
					{
						_inTutorial = true;
						StateManager.GoToState(2);
					}
					else
					{
						StateManager.GoToState(9);
					}
					break;
				default: StateManager.RepeatInteraction(); break;
			}
		}

		private void State1_Initialize()
		{
			// Loads the intro clip and click effect, then builds the two backgrounds and the
			// title; the whiteboard background stays hidden until State2 or State9 disposes the
			// intro art.
			_introAudio = InitializeAudio("RTS_intro_anim", AudioType.Instruction, AudioRequirement.Required, true);
			_clickSfx = InitializeAudio("click_sfx", AudioType.SoundEffect, AudioRequirement.Required, true);

			// graphics
			_backgroundIntro = InitializeGraphic("corkboard");
			_background = InitializeGraphic("corkboard_whiteboard");
			_rtsTitle = InitializeGraphic("title");

			// background
			_background.Location = new Point(0, 0);
			_background.ZIndex = BACKGROUND_ZINDEX;
			_background.Visible = false;
			_backgroundIntro.Location = new Point(0, 0);
			_backgroundIntro.ZIndex = BACKGROUND_ZINDEX;

			// title
			_rtsTitle.Location = new Point(136, 125);
			_rtsTitle.ZIndex = TITLE_ZINDEX;

			// letter dashes
			if (_dashSpots == null)
			{
				_dashSpots = new DashSpot[NUM_DASHES];
				for (var i = 0; i < NUM_DASHES; i++)
				{
					_dashSpots[i] = new DashSpot(this, _background, _dashPoints[i], _dashStickyPoints[i], i);
				}
			}

			// pushpin
			if (_pushPin == null)
			{
				_pushPin = InitializeButtonSprite("checkmark", "checkmark_hi", "checkmark_depressed", _background);
				_pushPin.Location = new Point(650, 245);
				// Highlight and pressed images are offset relative to the button so they line up
				// over the checkmark art.
				_pushPin.ButtonHighlight.Location = new Point(-12, -13);
				_pushPin.ButtonDepressed.Location = new Point(-1, 6);
				_pushPin.Visible = false;
				_pushPin.ZIndex = PUSH_PIN_ZINDEX;
			}

			// letter sticky notes
			if (_stickyNotes == null)
			{
				_stickyNotes = new StickyNote[NUM_STICKYNOTES];
				for (var i = 0; i < NUM_STICKYNOTES; i++)
				{
					// IDs start at 1, so DisableStickys' default exception index of -1 matches no
					// note.
					_stickyNotes[i] = new StickyNote(this, _background, _bottomStickyPoints[i], i + 1);
				}
			}

		}

		#endregion

		#region State9

		[State(9)]
		public void State9()
		{
			switch (StateManager.Interaction)
			{
				// Starts the real exercise: clears the tutorial and auto-help flags, resets the
				// attempt count and loads this activity's DataSet, replacing the tutorial word
				// list.
				case 0: 
					_inTutorial = false;
					_inAutoHelp = false;
					_attempt = 0;
					GetData(DataSet);
					TimeOutManager.Stop();
					break;
				case 1:
					_rtsTitle.Dispose();
					_backgroundIntro.Dispose();
					_background.Visible = true;
					break;
				case 2:
					State9_DownloadAudios();
					ShowNextLetterSet();
					// The tutorial path already attached handlers in State2, so the handlers are
					// attached here only on the first word when State1's IsFirstTimeEver test
					// skipped the tutorial; this prevents a second subscription.
					if (_currentWordIndex == 0 && !IsFirstTimeEver)
					{
						SetEventHandlers();                        
					}
					break;
				case 3:
					// The reminder plays only when the word's ReminderAudio is not "na"; otherwise
					// this step returns without waiting.
					DisableUserInput();
					if (_hasReminder)
					{
						_currentInstruction = new AudioSequence(_instruct51, _reminderAudio);
						StateManager.WaitFor(AudioManager.PlayInstruction(_currentInstruction, false));
					}
					break;
				case 4:
					EnableCheckMark();
					// The word's FirstWordInstruction value picks which lead-in clip precedes the
					// target-word audio; any value other than "RTS_13_pat" uses _instruct12.
					if (_wordData[_currentWordIndex].FirstWordInstruction == "RTS_13_pat")
					{
						_currentInstruction = new AudioSequence(_instruct13, _targetWords[_currentWordIndex]);
						StateManager.WaitFor(AudioManager.PlayInstruction(_currentInstruction, false));
					}
					else
					{
						_currentInstruction = new AudioSequence(_instruct12, _targetWords[_currentWordIndex]);
						StateManager.WaitFor(AudioManager.PlayInstruction(_currentInstruction, false));
					}
					break;
				case 5:
					// Starts a 15-second timeout, then opens only the empty, non-family dashes and
					// the stickies before handing input back to the learner.
					TimeOutManager.Start(15000);
					if (_currentWordIndex == 0)
					{
						NavBar.LegacyShow(false, false);
					}
					EnableEmptyDashes();
					EnableStickys();
					// user input
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#endregion

		#region State10

		/// <summary>
		/// Initial Incorrect
		/// </summary>
		[State(10)]
		public void State10()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					_pushPin.Disable();
					TimeOutManager.Stop();
					// Any miss marks the word's skill false for the whole session; a later correct
					// answer does not restore it.
					_scoringData[_wordData[_currentWordIndex].SkillName] = false; // incorrect answer, score is false for current skill
					State10_DownloadAudios();
					break;
				case 1:
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct14));
					// Removes only the stickies that do not match the target letter at their dash,
					// so correct placements stay while the instruction clip plays.
					ReturnIncorrectLetters();
					break;
				case 2:
					if (_hasReminder)
					{
						StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct51, _reminderAudio)));
					}
					break;
				case 3:
					_currentInstruction = new AudioSequence(_instruct15, _stretchTargetWords[_currentWordIndex]);
					StateManager.WaitFor(AudioManager.PlayInstruction(_currentInstruction));
					break;
				case 4:
					// Re-enables the word-family dashes, then disables any dash whose sticky
					// reports Locked, so only movable placements can be changed again.
					EnableAllDashes();
					EnableStickys();
					DisableDashesWithDisabledStickies();
					TimeOutManager.Start(15000);
					// user input
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#endregion

		#region State11

		/// <summary>
		/// Second Incorrect, Autohelp 
		/// </summary>
		[State(11)]
		public void State11()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					_pushPin.Disable();
					TimeOutManager.Stop();
					// Setting auto-help before re-enabling means EnableStickys in step 3 offers
					// only the notes whose letters are in the word, highlighted.
					_inAutoHelp = true;
					State11_DownloadAudios();
					break;
				case 1:
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct16));
					ReturnIncorrectLetters();
					break;
				case 2:
					_currentInstruction = new AudioSequence(_instruct15, _stretchTargetWords[_currentWordIndex]);
					StateManager.WaitFor(AudioManager.PlayInstruction(_currentInstruction));
					break;
				case 3:
					// Disabling every sticky first clears the state left from the last attempt, so
					// that EnableStickys' auto-help pass decides alone which notes are active.
					DisableStickys();
					EnableStickys();
					break;
				case 4:
					TimeOutManager.Start(15000);
					// user input
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#endregion

		#region State12

		/// <summary>
		/// Correct
		/// </summary>
		[State(12)]
		public void State12()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// disable
					DisableUserInput();
					_pushPin.Disable();
					TimeOutManager.Stop();
					_inAutoHelp = false;
					State12_DownloadAudios();
					break;
				case 1:
					// Next(3) returns 0, 1 or 2, choosing RTS_17, RTS_18 or RTS_19 from
					// _instructGood.
					int i = _generator.Next(3);
					for (var j = 0; j < _currentWord.Length; j++)
					{
						_dashSpots[j].StickyNote.Highlight();
					}
					StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instructGood[i], _targetWords[_currentWordIndex])));
					// Correct on the first press earns gold, on the second silver, and on any
					// later press bronze.
					switch (_attempt)
					{
						case 1:
							RewardManager.AddBoosterBit(BoosterBitColor.Gold);
							break;
						case 2:
							RewardManager.AddBoosterBit(BoosterBitColor.Silver);
							break;
						default:
							RewardManager.AddBoosterBit(BoosterBitColor.Bronze);
							break;
					}
					_attempt = 0;
					break;
				case 2:
					for (var j = 0; j < _currentWord.Length; j++)
					{
						_dashSpots[j].StickyNote.Unhighlight();
					}
					// The new label goes in slot Count-1: the first solved word lands at (60,25),
					// the fourth at (210,25).
					_correctWordTexts.Add(InitializeText(_currentWord, CORRECT_TEXT_SIZE, _background)); // correct words, desensitize
					_correctWordTexts[_correctWordTexts.Count - 1].Location = _correctWordPoints[_correctWordTexts.Count - 1];

					// feedback if needed, instead of increment
					if (_hasFeedback)
					{
						StateManager.WaitFor(AudioManager.PlayInstruction(_feedbackAudio, false));
					}
					break;
				case 3:
					// After the last word, for example index 5 of 6 words becoming 6, control goes
					// to State13; otherwise the following steps set up the next word.
					_currentWordIndex++;
					if (_currentWordIndex == _wordData.Count)
					{
						StateManager.GoToState(13);
					}
					break;
				case 4:
					State9_DownloadAudios();
					ShowNextLetterSet();
					break;
				case 5:
					// Clue words re-enter State9 at interaction 3, replaying the reminder and
					// lead-in; other words fall through to step 6, which names the previous and
					// the new target word.
					if (_isClueWord)
					{
						StateManager.GoToState(9);
						StateManager.GoToInteraction(3);
					}
					break;
				case 6:
					// Uses index-1 for the word just solved, which is safe because
					// _currentWordIndex was already incremented in step 3.
					_currentInstruction = new AudioSequence(_instruct20, _targetWords[_currentWordIndex - 1], _instruct21, _targetWords[_currentWordIndex]);
					StateManager.WaitFor(AudioManager.PlayInstruction(_currentInstruction));
					break;
				case 7:
					EnableStickys();
					EnableEmptyDashes();
					TimeOutManager.Start(15000);
					// user input
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#endregion

		#region State13

		/// <summary>
		/// Done
		/// </summary>
		[State(13)]
		public void State13()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					TimeOutManager.Stop();
					DisableUserInput();
					// Hands the skill-to-mastery dictionary to the base class once, after every
					// word is finished.
					SetMasteryScoresData(_scoringData);
					State13_DownloadMedia();
					ShowStickys(false);
					ShowDashes(false);
					_pushPin.Visible = false;
					_pushPin.Disable();
					break;
				case 1:
					State13_InitializeMedia();
					// RTS_22 starting is what highlights every solved-word label in
					// AudioManager_AudioStarted.
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct22));
					break;
				case 2:
					NavBar.EnableButton(NavBarButton.LetsGo);
					NavBar.LegacyShow(false, false);
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct23));
					break;
				case 3:
					//userinput
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		private void State13_DownloadMedia()
		{
			_instruct22 = InitializeAudio("RTS_22", AudioType.Instruction, AudioRequirement.Required, true);
			_instruct23 = InitializeAudio("RTS_23", AudioType.Instruction, AudioRequirement.Required, true);
			_goodWork = InitializeGraphic("good_work");
		}

		private void State13_InitializeMedia()
		{
			_goodWork.Location = new Point(181, 260);
			_goodWork.ZIndex = LETTER_ZINDEX;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Display the next word
		/// </summary>
		private void ShowNextLetterSet()
		{
			// Must run after GetData and State9_DownloadAudios for the same index, since it reads
			// _wordData[_currentWordIndex] and resets every sticky and dash before laying out the
			// new word.
			_pushPin.Visible = true;
			_currentWord = _wordData[_currentWordIndex].TargetWord;
			_currentLetters = _wordData[_currentWordIndex].Letters;
			// Only these two lead-in values count as clue words, and State12 uses that to decide
			// whether the next word replays State9's prompt.
			_isClueWord = _wordData[_currentWordIndex].FirstWordInstruction == "RTS_13_pat" || _wordData[_currentWordIndex].FirstWordInstruction == "RTS_12_pat";
			_hasReminder = _wordData[_currentWordIndex].ReminderAudio != "na";
			_hasFeedback = _wordData[_currentWordIndex].FeedbackAudio != "na";
			_wordFamSuffix = _wordData[_currentWordIndex].WordFamilyPrefixOrSuffix == "suffix";
			ResetStickyNotes();
			ShowDashes();
			// A word family of "na" is treated as no family, so SetLetters places no pre-filled
			// letters and spreads every letter on the bottom row.
			_wordFamily = _wordData[_currentWordIndex].WordFamily != "na" ? _wordData[_currentWordIndex].WordFamily : "";
			// set the dashes/stickynotes, like in -at
			SetLetters(_wordFamily, _currentLetters, _currentWord.Length, _wordFamSuffix);
			ShowStickys(true);
		}

		/// <summary>
		/// Family letters take stickies from the right end (index 7, then 6, …) and are placed on
		/// disabled dashes; each family letter is removed from currentLetters by its last
		/// occurrence, and the letters left over fill stickies from index 0. Example: "cat" with
		/// suffix family "at" puts 't' on dash 2 using sticky 7 and 'a' on dash 1 using sticky 6.
		/// currentLetters must contain every family letter, or LastIndexOf returns -1 and Remove
		/// throws.
		/// </summary>
		private void SetLetters(string wordFamily, string currentLetters, int wordLength, bool suffix)
		{
			int j, k;
			if (suffix) // goes from right to left
			{
				j = NUM_STICKYNOTES - 1;
				k = wordLength - 1;
				// set word family dashes and stickies
				foreach (var letter in wordFamily.Reverse())
				{
					_dashSpots[k].SetStickyNote(_stickyNotes[j]);
					_dashSpots[k].Disable();
					_dashSpots[k].StickyNote.Letter = letter.ToString();
					_dashSpots[k].StickyNote.SetWhiteBkgd();
					_dashSpots[k].IsInWordFamily = true;
					currentLetters = currentLetters.Remove(currentLetters.LastIndexOf(letter), 1);
					j--;
					k--;
				}
			}
			else // goes from left to right
			{
				// A prefix family fills dashes from the left, 0, 1, …, still taking stickies from
				// index 7 downward.
				j = NUM_STICKYNOTES - 1;
				int i = 0;
				// set word family dashes and stickies
				foreach (var letter in wordFamily)
				{
					_dashSpots[i].SetStickyNote(_stickyNotes[j]);
					_dashSpots[i].Disable();
					_dashSpots[i].StickyNote.Letter = letter.ToString();
					_dashSpots[i].StickyNote.SetWhiteBkgd();
					_dashSpots[i].IsInWordFamily = true;
					currentLetters = currentLetters.Remove(currentLetters.LastIndexOf(letter), 1);
					j--;
					i++;
				}
			}
			// remaining letters are set left to right
			j = 0;
			foreach (var letter in currentLetters)
			{
				_stickyNotes[j++].Letter = letter.ToString();
			}
		}

		/// <summary>
		/// Double tap from bottom to an available dash spot.
		/// </summary>
		/// <param name="stickyNote"></param>
		/// <param name="location"></param>
		/// <param name="moved"></param>
		private void PlaceSticky(StickyNote stickyNote, Point location, bool moved)
		{
			if (stickyNote == null)
			{
				return;
			}
			DisableUserInput();
			// unhighlight
			UnhighlightDashes();
			// A tap targets the first enabled empty dash, and a drag targets the enabled dash
			// under the drop point; either way -1 means no target.
			int validIndex = !moved ? GetNextEmptyIndex() : OverDashSpot(location);
			if (!_inTutorial)
			{
				// didn't move from the bottom OR we moved it but not over a dash spot
				if (!moved || validIndex < 0)
				{
					// if we're in autohelp, place in the correct dash location
					if (_inAutoHelp)
					{
						ForceCorrect(GetNextEmptyIndex(), stickyNote);
					}
					// clicked on a sticky that's already placed on a dash, remove it
					else if (stickyNote.OnDash)
					{
						var removedNote = _dashSpots[stickyNote.DashIndex].RemoveStickyNote();
						ReturnStickyToBottom(removedNote);
					}
					// set a sticky on a dash spot
					else if (validIndex >= 0)
					{
						_dashSpots[validIndex].SetStickyNote(stickyNote);
					}
					// return the sticky to its spot
					else
					{
						ReturnStickyToBottom(stickyNote);
					}
				}
				// else, moved and hovering over a dash spot
				else
				{
					DashSpot spotClicked = _dashSpots[validIndex];
					spotClicked.Unhighlight();
					// A drop on an occupied dash swaps with its note; a drop on an empty dash
					// first clears the note's previous dash so it is not recorded in two places.
					if (!_inAutoHelp)
					{
						// swap 
						if (spotClicked.HasSticky)
						{
							SwapSticky(spotClicked, stickyNote);
						}
							// set a sticky on a dash spot
						else
						{
							if (stickyNote.OnDash)
							{
								_dashSpots[stickyNote.DashIndex].RemoveStickyNote();
							}
							spotClicked.SetStickyNote(stickyNote);
						}
					}
						// place at a specific spot
					else
					{
						ForceCorrect(validIndex, stickyNote);
					}
				}
			}
			else
			{
				// not valid drop location, or sticky has already been placed on the word
				if (validIndex < 0 || stickyNote.OnDash)
				{
					// if we have a letter on the current letter spot, return to bottom
					if (_dashSpots[_tutorialLetterIndex].StickyNote != null)
					{
						StickyNote removedNote = _dashSpots[_tutorialLetterIndex].RemoveStickyNote();
						ReturnStickyToBottom(removedNote);
						int state = StateManager.State;
						StateManager.GoToState(state + 1);
					}
					else
					{
						ReturnStickyToBottom(stickyNote);
					}
				}
				else
				{
					DashSpot spotClicked = _dashSpots[validIndex];
					spotClicked.Unhighlight();
					spotClicked.SetStickyNote(stickyNote);
					int state = StateManager.State;
					// Each successful tutorial placement advances to the next numbered state, so
					// the tutorial steps must remain consecutive state numbers.
					StateManager.GoToState(state + 1);
				}
			}
			// Drops the note from the drag layer, then refreshes the check mark against the new
			// placement and reopens stickies and input that PressBegan and this method disabled.
			stickyNote.ZIndex = STICKY_NOTE_ZINDEX;
			EnableCheckMark();
			EnableStickys();
			EnableUserInput(15000);
		}

		/// <summary>
		/// If the dragged note came from another dash, the displaced note moves to that dash, so
		/// the two swap places; if it came from the bottom, the displaced note goes back to its
		/// home slot.
		/// </summary>
		private void SwapSticky(DashSpot spotClicked, StickyNote stickyNote)
		{
			// swapping to where we grabbed it from
			if (stickyNote.OnDash)
			{
				int d = stickyNote.DashIndex;
				StickyNote removedNote = spotClicked.RemoveStickyNote();
				_dashSpots[d].SetStickyNote(removedNote);
			}
				// swapping with something at the bottom
			else
			{
				StickyNote removedNote = spotClicked.RemoveStickyNote();
				ReturnStickyToBottom(removedNote);
			}
			spotClicked.SetStickyNote(stickyNote);
		}

		/// <summary>
		/// Return the sticky note to its original spot
		/// </summary>
		/// <param name="stickynote"></param>
		private void ReturnStickyToBottom(StickyNote stickynote)
		{
			// Only the background graphic is moved; the note's own location is reset separately in
			// ResetStickyNotes.
			stickynote.Background.Location = stickynote.OrigLocation;
		}

		private void ReturnIncorrectLetters()
		{
			// first get the ones to remove
			foreach (var stickyNote in from dashSpot in _dashSpots where dashSpot.HasSticky && _currentWord[dashSpot.DashIndex] != Convert.ToChar(dashSpot.Letter) select dashSpot.RemoveStickyNote())
			{
				ReturnStickyToBottom(stickyNote);
			}
		}

		private void ResetStickyNotes()
		{
			// Occupied dashes have their note cleared, recoloured yellow, detached and sent home;
			// then all eight notes are cleared, unhighlighted and returned to their original
			// slots.
			foreach (var dashSpot in _dashSpots)
			{
				if (dashSpot.HasSticky)
				{
					dashSpot.StickyNote.ClearLetter();
					dashSpot.StickyNote.SetYellowBkgd();
					StickyNote stickyNote = dashSpot.RemoveStickyNote();
					ReturnStickyToBottom(stickyNote);
				}
			}
			foreach (var stickyNote in _stickyNotes)
			{
				stickyNote.Unhighlight();
				stickyNote.ClearLetter();
				stickyNote.Location = stickyNote.OrigLocation;
			}
		}

		/// <summary>
		/// Enable Stickys not placedon the word's dash spots
		/// </summary>
		private void EnableStickys()
		{
			// Does nothing in the tutorial, where each state enables its own single sticky;
			// outside the tutorial, normal play enables every note that is not Locked.
			if (!_inTutorial)
			{
				if (!_inAutoHelp)
				{
					// enable
					foreach (var stickyNote in _stickyNotes)
					{
						if (!stickyNote.Locked)
						{
							stickyNote.Enable();
						}
					}
				}
				else
				{
					// only stickies with letters of the word
					foreach (var stickyNote in _stickyNotes)
					{
						// Matching ignores case; in auto-help a qualifying note already on a dash
						// disables that dash so the note stays put, and one at the bottom is
						// enabled. Either way it is highlighted.
						if (_currentWord.ToLower().Contains(stickyNote.Letter.ToLower()))
						{
							// enable stickies not on the dash spot
							if (stickyNote.OnDash)
							{
								_dashSpots[stickyNote.DashIndex].Disable();
							}
							else
							{
								stickyNote.Enable();
							}
							// highlight it
							stickyNote.Highlight();
						}
					}
				}
			}
		}

		private void DisableDashesWithDisabledStickies()
		{
			foreach (var dash in _dashSpots.Where(d => d.HasSticky && d.StickyNote.Locked))
			{
				dash.Disable();
			}
		}

		private void DisableStickys(int exceptionIndex = -1)
		{
			// IDs run from 1 to 8, so the default -1 disables every note; PressBegan passes the
			// dragged note's ID so that only it stays active.
			foreach (var stickyNote in _stickyNotes.Where(stickyNote => stickyNote.ID != exceptionIndex))
			{
				stickyNote.Disable();
			}
		}

		/// <summary>
		/// Toggle
		/// </summary>
		/// <param name="visible"></param>
		private void ShowStickys(bool visible)
		{
			foreach (var stickyNote in _stickyNotes)
			{
				stickyNote.Visible = visible;
			}
		}

		/// <summary>
		/// autohelp control
		/// </summary>
		/// <param name="dashspotIndex"></param>
		/// <param name="stickyNote"></param>
		private void ForceCorrect(int dashspotIndex, StickyNote stickyNote)
		{
			// specified dashspot
			if (dashspotIndex >= 0 && dashspotIndex < _currentWord.Length)
			{
				DashSpot dashspot = _dashSpots[dashspotIndex];
				if (!dashspot.HasSticky)
				{
					if (_currentWord[dashspot.DashIndex].ToString().ToLower() == stickyNote.Letter.ToLower())
					{
						dashspot.SetStickyNote(stickyNote);
						return;
					}
				}
				int correctIndex = GetNextCorrectIndex(stickyNote.Letter);
				if (correctIndex >= 0 && correctIndex < _currentWord.Length)
				{
					_dashSpots[GetNextCorrectIndex(stickyNote.Letter)].SetStickyNote(stickyNote);
				}
			}
				// otherwise the next correct spot
			else
			{
				int correctIndex = GetNextCorrectIndex(stickyNote.Letter);
				if (correctIndex >= 0 && correctIndex < _currentWord.Length)
				{
					_dashSpots[correctIndex].SetStickyNote(stickyNote);
				}
			}
		}

		/// <summary>
		/// Returns the open spot index
		/// </summary>
		/// <returns></returns>
		private int GetNextEmptyIndex()
		{
			foreach (var dash in _dashSpots)
			{
				// Returns the first enabled dash with no letter, scanning from the left, or -1
				// when every enabled dash is filled.
				if (dash.IsEnabled && dash.Letter == string.Empty)
				{
					return dash.DashIndex;
				}
			}
			return -1;
		}

		private int GetNextCorrectIndex(string letter)
		{
			foreach (var dash in _dashSpots)
			{
				// The first enabled dash whose target character, as a string, equals the letter
				// exactly; unlike the check in ForceCorrect, this comparison is case-sensitive.
				if (dash.IsEnabled && _currentWord[dash.DashIndex].ToString() == letter)
				{
					return dash.DashIndex;
				}
			}
			return -1;
		}

		private int OverDashSpot(Point location)
		{
			int index = -1;
			// The loop keeps overwriting index, so when dashes overlap the last enabled match
			// wins; it returns -1 if the point is over no enabled dash.
			foreach (var dash in _dashSpots.Where(dash => dash.IsEnabled && dash.Contains(location)))
			{
				index = dash.DashIndex;
			}
			return index;
		}

		private void ShowDashes(bool visible = true)
		{
			for (var i = 0; i < NUM_DASHES; i++)
			{
				// Dashes past the word length are always hidden; for a 3-letter word, dashes 3 to
				// 5 stay hidden even when visible is true.
				_dashSpots[i].Visible = i >= _currentWord.Length ? false : visible;
			}
		}

		private void EnableAllDashes()
		{
			// Enables only the dashes SetLetters marked as word family; empty dashes are not
			// changed here.
			foreach (var dash in _dashSpots.Where(d => d.IsInWordFamily))
			{
				dash.Enable();
			}
		}

		private void EnableEmptyDashes()
		{
			// Every dash is disabled first, so only positions inside the word that are empty and
			// not family letters end up enabled.
			for (var i = 0; i < _dashSpots.Length; i++)
			{
				_dashSpots[i].Disable();
			}
			for (var i = 0; i < _currentWord.Length; i++)
			{
				if (_dashSpots[i].Letter == "" && !_dashSpots[i].IsInWordFamily)
				{
					_dashSpots[i].Enable();
				}
			}
		}

		private void UnhighlightDashes()
		{
			for (var i = 0; i < _currentWord.Length; i++)
			{
				_dashSpots[i].Unhighlight();
			}
		}

		/// <summary>
		/// Toggle pushpin
		/// </summary>
		private void EnableCheckMark()
		{
			if (!_inTutorial)
			{
				bool stickysPlaced = true;
				// The check mark is enabled and flashing only when every dash within the word
				// length holds a note; the replay instruction switches to RTS_9 when the word is
				// complete and back to the word prompt otherwise.
				for (var i = 0; i < _currentWord.Length; i++)
				{
					if (!_dashSpots[i].HasSticky)
					{
						stickysPlaced = false;
					}
				}
				if (stickysPlaced)
				{
					AudioManager.SetLastInstruction(_instruct9);
					_pushPin.StartFlashing();
					_pushPin.Enable();
				}
				else
				{
					AudioManager.SetLastInstruction(_currentInstruction);
					_pushPin.StopFlashing();
					_pushPin.Disable();
				}
			}
		}

		private void GetData(int dataset)
		{
			// Replaces the word list and resets scoring, per-word audio arrays and solved labels;
			// it must run before any per-word access to _wordData or _targetWords.
			_wordData = _dataProvider.GetWordsForDataSet(dataset);
			_scoringData = new Dictionary<String, bool>(); // mastery scores
			SetupScoring();
			_targetWords = new IAudio[_wordData.Count];
			_stretchTargetWords = new IAudio[_wordData.Count];
			_correctWordTexts = new List<IText>();
		}

		private void SetupScoring()
		{
			for (var i = 0; i < _wordData.Count(); i++)
			{
				// Dictionary.Add throws on a duplicate key, so each skill name may appear only
				// once in a data set.
				_scoringData.Add(_wordData[i].SkillName, true);// maps skillname (score name) to true, correct by default
			}
		}

		/// <summary>
		/// Pushpin and dashes event handlers
		/// </summary>
		private void SetEventHandlers()
		{
			// press
			_pushPin.Pressed += Pushpin_Pressed;

			// press and drag
			for (var i = 0; i < 8; i++)
			{
				var stickyNote = _stickyNotes[i];
				var startLoc = new Point(0, 0);
				var isMoved = false;
				stickyNote.Background.PressBegan += (s, e) =>
				{
					// Starting a press freezes every other note and lifts this one to the top drag
					// layer; PlaceSticky re-enables the stickies when the press ends.
					DisableStickys(stickyNote.ID);
					if (!_inAutoHelp)
					{
						stickyNote.StopBlinking();
					}
					stickyNote.ZIndex = MOVING_STICKY_ZINDEX;
					startLoc = e.Point;
					isMoved = false;
				};
				stickyNote.Background.PressMoved += (s, e) =>
				{
					var endLoc = e.Point;
					// The press counts as a drag only after it moves more than 10 units from its
					// start; smaller movement counts as a tap.
					if (!isMoved && startLoc.DistanceFrom(endLoc) > 10)
					{
						isMoved = true;
					}
					var overDashSpot = OverDashSpot(endLoc);
					// hovering over a dash spot
					if (overDashSpot >= 0)
					{
						UnhighlightDashes();
						_dashSpots[overDashSpot].Highlight();
					}
					// off the stick note
					if (overDashSpot < 0)
					{
						UnhighlightDashes();
					}
				};
				stickyNote.Background.PressEnded += (s, e) =>
				{
					PlaceSticky(stickyNote, e.Point, isMoved);
				};
			}
		}

		/// <summary>
		/// Pushpin pressed handler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Pushpin_Pressed(object sender, PressEventArgs e)
		{
			// Every press counts, including presses in the tutorial.
			_attempt++;
			_pushPin.StopFlashing();
			_pushPin.Unhighlight();
			AudioManager.PlaySfx(_clickSfx);
			if (_inTutorial)
			{
				int state = StateManager.State;
				StateManager.GoToState(state + 1);
			}
			else
			{
				// correct
				var userInput = "";
				// Concatenates the letters on the dashes within the word length and compares them
				// with the target ignoring case: "CAt" matches "cat".
				for (var i = 0; i < _currentWord.Length; i++)
				{
					userInput += _dashSpots[i].Letter;
				}
				if (_currentWord.ToLower() == userInput.ToLower())
				{
					_firstIncorrect = true;
					// correct answer
					StateManager.GoToState(12);
				}// incorrect
				else if (_firstIncorrect)
				{
					_firstIncorrect = false;
					// first incorrect
					StateManager.GoToState(10);
				}// possibly 2nd incorrect
				else
				{
					_firstIncorrect = true;
					StateManager.GoToState(11);
				}
			}
		}

		public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
		{
			// Each named clip starting blinks the tutorial's note or dash for that step, flashes
			// the push pin or a nav-bar button, or highlights the solved words.
			if (e.AudioRecord.Name == "RTS_2")
			{
				_stickyNotes[4].StartBlinking();
			}
			if (e.AudioRecord.Name == "RTS_3")
			{
				_dashSpots[_tutorialLetterIndex].StartBlinking();
			}
			if (e.AudioRecord.Name == "RTS_4")
			{
				_stickyNotes[1].StartBlinking();
			}
			if (e.AudioRecord.Name == "RTS_5")
			{
				_stickyNotes[7].StartBlinking();
			}
			if (e.AudioRecord.Name == "RTS_7")
			{
				_stickyNotes[7].StartBlinking();
			}
			if (e.AudioRecord.Name == "RTS_8")
			{
				_stickyNotes[7].StartBlinking();
			}
			if (e.AudioRecord.Name == "RTS_9")
			{
				_pushPin.StartFlashing();
			}
			if (e.AudioRecord.Name == "RTS_11")
			{
				NavBar.StartFlashing(NavBarButton.MoveOn);
			}
			if (e.AudioRecord.Name == "RTS_22")
			{

				foreach (var correctText in _correctWordTexts)
				{
					// Highlights every solved-word label in RGB (35,128,254) while RTS_22 plays;
					// AudioManager_AudioStopped clears it.
					correctText.SetHighlightColor(new Color(35, 128, 254));
					correctText.Highlight();
				}
			}
			if (e.AudioRecord.Name == "RTS_23")
			{
				NavBar.StartFlashing(NavBarButton.LetsGo);
			}
			if (e.AudioRecord.Name == "RTS_50")
			{
				// Reads the note on each of the first three dashes, so those dashes must be
				// occupied whenever RTS_50 plays.
				for (var j = 0; j < 3; j++)
				{
					_dashSpots[j].StickyNote.StartBlinking();
				}
			}
		}

		public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
		{
			// Each cue started in AudioManager_AudioStarted for RTS_3, RTS_11, RTS_22, RTS_23 and
			// RTS_50 is undone here when that clip stops.
			if (e.AudioRecord.Name == "RTS_3")
			{
				_dashSpots[_tutorialLetterIndex].StopBlinking();
			}
			if (e.AudioRecord.Name == "RTS_11")
			{
				NavBar.StopFlashing(NavBarButton.MoveOn);
			}
			if (e.AudioRecord.Name == "RTS_22")
			{
				foreach (var correctText in _correctWordTexts)
				{
					correctText.Unhighlight();
				}
			}
			if (e.AudioRecord.Name == "RTS_23")
			{
				NavBar.StopFlashing(NavBarButton.LetsGo);
			}
			if (e.AudioRecord.Name == "RTS_50")
			{
				for (var j = 0; j < 3; j++)
				{
					_dashSpots[j].StickyNote.StopBlinking();
				}
			}
		}

		#endregion

		#region Tutorial

		/// <summary>
		/// Prompt user, "let's complete a word together", -at
		/// </summary>
		[State(2)]
		public void State2()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// word family
					GetData(0);
					_tutorialLetterIndex = 0;
					State2_DownloadAudios();
					break;
				case 1:
					_rtsTitle.Dispose();
					_backgroundIntro.Dispose();
					_background.Visible = true;
					break;
				// init
				case 2:
					ShowNextLetterSet();
					// This is the only point where the tutorial path attaches handlers, which is
					// why State9 skips attaching them for first-time users.
					SetEventHandlers();
					break;
				//stickies
				case 3:
					// Only sticky 4 and dash 0 are usable, so the learner can make just the one
					// placement the narration asks for.
					DisableStickiesDashes();
					_stickyNotes[4].Enable();
					_dashSpots[_tutorialLetterIndex].Enable();
					break;
					// remember the words letters
				case 4:
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));
					break;
				// the a is part of word family
				case 5:
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct49));
					break;
				// put a in
				case 6:
					StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct2, _instruct49, _instruct3)));
					break;
				// user input
				case 7:
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(3)]
		public void State3()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					// Runs after PlaceSticky advanced from State2; it moves the target to dash 1
					// and offers only sticky 1.
					DisableStickiesDashes();
					// select next letter dash
					_tutorialLetterIndex++;
					State3_DownloadAudios();
					// letter stickys
					_stickyNotes[1].Enable();
					// letter dashes
					_dashSpots[_tutorialLetterIndex].Enable();
					break;
				// new letter
				case 1:
					StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct4, _instruct49, _instruct3)));
					break;
				// enable input
				case 2:
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(4)]
		public void State4()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// The index advances to dash 2, and sticky 7 is the only note offered.
					_tutorialLetterIndex++;
					DisableUserInput();
					State4_DownloadAudios();
					DisableStickiesDashes();

					// letter stickys
					_stickyNotes[7].Enable();
					// letter dashes
					_dashSpots[_tutorialLetterIndex].Enable();
					break;
				// new letter
				case 1:
					StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct5, _instruct49, _instruct3)));
					break;
				// enable input
				case 2:
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(5)]
		public void State5()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// deselect old letter dash
					DisableUserInput();
					State5_DownloadAudios();
					DisableStickiesDashes();
					// Only the note already on dash 2 is enabled; dragging it off makes
					// PlaceSticky send it home and advance to State6.
					_dashSpots[_tutorialLetterIndex].StickyNote.Enable();
					break;
				// can move back to bottom
				case 1:
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct6));
					break;
				// the correct order matters
				case 2:
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct7));
					// enable input
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(6)]
		public void State6()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// deselect old letter dash
					DisableUserInput();
					State6_DownloadAudios();
					DisableStickiesDashes();
					// letter stickys
					_stickyNotes[7].Enable();
					// letter dashes
					_dashSpots[_tutorialLetterIndex].Enable();
					break;
				// can reposition
				case 1:
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct8));
					// enable input
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(7)]
		public void State7()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// deselect old letter dash
					DisableUserInput();
					_instruct9 = InitializeAudio("RTS_9", AudioType.Narration, AudioRequirement.Required, true);
					DisableStickiesDashes();
					// pushpin check
					_pushPin.Enable();
					break;
				// press check
				case 1:
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct9));
					break;
				// enable input
				case 2:
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(8)]
		public void State8()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// deselect old letter dash
					DisableUserInput();
					State8_DownloadAudios();
					DisableStickiesDashes();
					_pushPin.Disable();
					break;
				// press check
				case 1:
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct50));
					break;
				// next lets play
				case 2:
					// Shows the Move On button, whose handler in OnMoveOnButton ends the tutorial.
					NavBar.EnableButton(NavBarButton.MoveOn);
					NavBar.LegacyShow(false, false);
					StateManager.WaitFor(AudioManager.PlayInstruction( _instruct11)); // 11 "let's play"
					// enable input
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#region helper methods

		public override void OnMoveOnButton()
		{
			NavBar.DisableButton(NavBarButton.MoveOn, true);
			NavBar.LegacyShow(false, false);
			// Hides and clears the tutorial board before State9 lays out the first real word.
			ShowStickys(false);
			ResetStickyNotes();
			StateManager.GoToState(9);
			base.OnMoveOnButton();
		}

		private void State2_DownloadAudios()
		{
			_instruct1 = InitializeAudio("RTS_1", AudioType.Narration, AudioRequirement.Required, true);
			_instruct49 = InitializeAudio("RTS_49", AudioType.Instruction, AudioRequirement.Required, true);
			_instruct2 = InitializeAudio("RTS_2", AudioType.Narration, AudioRequirement.Required, true);
			_instruct3 = InitializeAudio("RTS_3", AudioType.Narration, AudioRequirement.Required, true);
		}

		private void State3_DownloadAudios()
		{
			_instruct4 = InitializeAudio("RTS_4", AudioType.Narration, AudioRequirement.Required, true);
		}

		private void State4_DownloadAudios()
		{
			_instruct5 = InitializeAudio("RTS_5", AudioType.Narration, AudioRequirement.Required, true);
		}

		private void State5_DownloadAudios()
		{
			_instruct6 = InitializeAudio("RTS_6", AudioType.Narration, AudioRequirement.Required, true);
			_instruct7 = InitializeAudio("RTS_7", AudioType.Narration, AudioRequirement.Required, true);
		}

		private void State6_DownloadAudios()
		{
			_instruct8 = InitializeAudio("RTS_8", AudioType.Narration, AudioRequirement.Required, true);
		}

		private void State8_DownloadAudios()
		{
			_instruct50 = InitializeAudio("RTS_50", AudioType.Instruction, AudioRequirement.Required, true);
			_instruct11 = InitializeAudio("RTS_11", AudioType.Narration, AudioRequirement.Required, true);
		}

		private void DisableStickiesDashes()
		{
			//disable and reset dash spots
			for (var i = 0; i < NUM_DASHES; i++)
			{
				_dashSpots[i].StopBlinking();
				_dashSpots[i].Disable();
			}
			// disable and reset stickys
			for (var i = 0; i < NUM_STICKYNOTES; i++)
			{
				_stickyNotes[i].StopBlinking();
				_stickyNotes[i].Disable();
			}
		}

		private void State9_DownloadAudios()
		{
			// RTS_9 may already be loaded by tutorial State7, so it is created here only when
			// missing.
			if (_instruct9 == null)
			{
				_instruct9 = InitializeAudio("RTS_9", AudioType.Narration, AudioRequirement.Required, true);
			}
			_instruct51 = InitializeAudio("RTS_51", AudioType.Instruction, AudioRequirement.Required, true);
			_instruct12 = InitializeAudio("RTS_12", AudioType.Instruction, AudioRequirement.Required, true);
			_instruct13 = InitializeAudio("RTS_13", AudioType.Instruction, AudioRequirement.Required, true);
			// Loads the audio only for the current index, so each word's clips are fetched just
			// before that word is shown.
			_targetWords[_currentWordIndex] = InitializeAudio(_wordData[_currentWordIndex].TargetAudio, AudioType.Instruction, AudioRequirement.Required, true);
			_stretchTargetWords[_currentWordIndex] = InitializeAudio(_wordData[_currentWordIndex].StretchAudio, AudioType.Instruction, AudioRequirement.Required, true);
			_hasReminder = _wordData[_currentWordIndex].ReminderAudio != "na";
			_hasFeedback = _wordData[_currentWordIndex].FeedbackAudio != "na";
			// Cleared before reloading so a word without a reminder or feedback does not keep the
			// previous word's clip.
			_reminderAudio = null;
			if (_hasReminder)
			{
				_reminderAudio = InitializeAudio(_wordData[_currentWordIndex].ReminderAudio, AudioType.Instruction, AudioRequirement.Required, true);
			}
			_feedbackAudio = null;
			if (_hasFeedback)
			{
				_feedbackAudio = InitializeAudio(_wordData[_currentWordIndex].FeedbackAudio, AudioType.Instruction, AudioRequirement.Required, true);
			}
		}

		private void State10_DownloadAudios()
		{
			_instruct14 = InitializeAudio("RTS_14", AudioType.Instruction, AudioRequirement.Required, true);
			_instruct15 = InitializeAudio("RTS_15", AudioType.Instruction, AudioRequirement.Required, true);
		}

		private void State11_DownloadAudios()
		{
			_instruct16 = InitializeAudio("RTS_16", AudioType.Instruction, AudioRequirement.Required, true);
		}

		private void State12_DownloadAudios()
		{
			_instructGood = new IAudio[3];
			for (var i = 0; i < 3; i++)
			{
				// Builds the names RTS_17, RTS_18 and RTS_19 for indices 0 to 2.
				var file = i + 17;
				_instructGood[i] = InitializeAudio("RTS_" + file, AudioType.Instruction, AudioRequirement.Required, true);
			}
			_instruct20 = InitializeAudio("RTS_20", AudioType.Instruction, AudioRequirement.Required, true);
			_instruct21 = InitializeAudio("RTS_21", AudioType.Instruction, AudioRequirement.Required, true);
		}

		#endregion

		#endregion
	}
}
