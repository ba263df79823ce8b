/*
 * Runs a two-part Spanish syllable activity as a set of numbered states. In the first part the
 * student drags the target letter and a vowel into two blanks to complete each dataset word; in
 * the second part the student records and plays back a list of words. Each [State] method is
 * re-entered with StateManager.Interaction stepping through its switch cases, while press handlers
 * and timers jump between states with GoToState. _timeThroughFirstPart and _timeThroughSecondPart
 * index the current word in each part. The number of first-part words decides which background,
 * light graphics and light positions both parts use, and syllable scores gathered in _scoring are
 * submitted at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Imagine.Activities.Extensions;
using Imagine.Activities.Framework;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Util;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Grabasilabas
{
	[ActivityVisibility(ReleaseLevel.Release, ReleaseVisibility.Visible)]
	[ProductFeature(Product.PalabrasEnEspanol)]
	[ActivitySequenceName("Grabasílabas")]
	public class Grabasilabas : Activity
	{
		#region Constant Locations

		/// <summary>
		/// Centres for the word labels under the five lights, used by SetWordAndLight when the
		/// first part has five words; indexed by _timeThroughFirstPart.
		/// </summary>
		private readonly Point[] _lightLocsOne = new[]
		{
			new Point(115, 37),
			new Point(260, 37),
			new Point(405, 37),
			new Point(545, 37),
			new Point(690, 37)
		};

		/// <summary>
		/// Four label positions, used in the first part when it does not have five words and in the
		/// second part when exactly four words are to be recorded.
		/// </summary>
		private readonly Point[] _lightLocsTwo = new[]
		{
			new Point(145, 37),
			new Point(315, 37),
			new Point(487, 37),
			new Point(660, 37)
		};

		/// <summary>
		/// Three label positions, used by Part2LetterLightAppear when the recording list does not
		/// have four words.
		/// </summary>
		private readonly Point[] _lightLocsThree = new[]
		{
			new Point(197, 37),
			new Point(400, 37),
			new Point(605, 37)
		};

		#endregion

		/// <summary>
		/// State ids; each [State] attribute binds one method to one id, and GoToState calls in
		/// states and handlers move between them.
		/// </summary>
		protected const int IntroState = 1;
		protected const int PlacementState = 2;
		protected const int CorrectSelectionState = 3;
		protected const int IncorrectSelectionState = 4;
		protected const int SetUpRecordingState = 5;
		protected const int RecordingAState = 6;
		protected const int RecordingBState = 7;
		protected const int ClickPlayButton = 8;
		protected const int ListenToRecording = 9;
		protected const int FinishActivity = 10;

		/// <summary>
		/// Font size shared by the draggable letter tiles and the word shown for recording.
		/// </summary>
		public const int FontSize = 72;
		/// <summary>
		/// Recording time limit passed to InitializeActivityTimer; when it runs out,
		/// RecordTimeIsOver moves to ClickPlayButton just as pressing stop does.
		/// </summary>
		private const int Timer = 3000;

		/// <summary>
		/// Pause passed to Delay after a wrong answer, once the correct word and its light have
		/// been shown.
		/// </summary>
		private const int IncorrectDelayTime = 3000;


		/// <summary>
		/// Turns the dynamic data for the chosen DataSet into the words, target letter and
		/// recording list used here.
		/// </summary>
		private readonly GrabasilabasDataProvider _dataProvider;
		private GrabasilabasDatasetData _data;
		/// <summary>
		/// _timeThroughFirstPart indexes _word, _part1LightWords and the lights;
		/// _timeThroughSecondPart indexes _recordingWordsList and the part-two lights;
		/// _timesRecorded is reset for each recording word and becomes 1 after the first playback,
		/// so that the next playback moves on.
		/// </summary>
		private int _timeThroughFirstPart, _timeThroughSecondPart, _timesRecorded;

		/// <summary>
		/// Vowel pool; FindLetters shuffles it in place, so the tile order changes from run to run.
		/// </summary>
		private readonly List<string> _vowels = new List<string> { "a", "e", "i", "o", "u" };

		//Graphics
		private IGraphic _background1, _background2, _background3, _wordBox, _letterBox, _microphone, _doneButtonDim, _doneButtonNormal;
		/// <summary>
		/// Light graphics for each background layout: five for background1, four for background2
		/// and three for background3.
		/// </summary>
		private IGraphic _background1Red, _background1Yellow, _background1Orange, _background1Blue, _background1Purple, 
						 _background2Red, _background2Yellow, _background2Orange, _background2Blue, 
						 _background3Red, _background3Yellow, _background3Blue;
		/// <summary>
		/// Lights of the current layout, in the same order as the word counters index them; the
		/// list is replaced when the second part starts.
		/// </summary>
		private List<IGraphic> _lightGraphics;

		//Buttons
		private IButtonSprite _startRecordingButton, _stopRecordingButton, _playRecordingButton;
		/// <summary>
		/// test_ accessors expose private sprites and state to derived classes.
		/// </summary>
		protected IRectangleSprite test_stopRecordingRec { get { return _stopRecordingRec; } }
		protected IRectangleSprite test_startAndPlayRecordingRec { get { return _startAndPlayRecordingRec; } }
		private IRectangleSprite _stopRecordingRec, _startAndPlayRecordingRec, _doneButtonRect;

		//Audio
		private IAudio _activityMusic, _wordAudio, _wordQuestioAudio, _instruct1, _instruct2, _instruct3, _instruct6, _instruct7, _instruct9, _instruct10, 
					   _instruct11, _instruct12, _instruct13, _instruct13_2, _instruct14, _instruct15, _instruct16, _instruct17, _instruct18, _instruct19, 
					   _instruct20, _instruct21;

		//Text-Sprites
		private IText _wordToRecordText, _correctFirstLetter, _correctSecondLetter;
		/// <summary>
		/// _part1LightWords gains one text per word in Placement case 0, so its index matches
		/// _timeThroughFirstPart; _letterList is the target letter followed by the shuffled vowels.
		/// </summary>
		private List<IText> _part1LightWords, _part2LightWords, _letterList;
		protected List<IText> test_letterList { get { return _letterList; } }

		//Lists and Dictionaries
		private string _result;
		/// <summary>
		/// _word holds the shuffled first-part words used as keys into _targetDictionary; _target
		/// is the looked-up entry [word, word without target, target letter, correct second
		/// letter].
		/// </summary>
		private List<string> _word, _target, _recordingWordsList;
		protected List<string> test_target { get { return _target; } }
		protected IText test_correctFirstLetter { get { return _correctFirstLetter; } }
		protected IText test_correctSecondLetter { get { return _correctSecondLetter; } }
		/// <summary>
		/// Maps each first-part word to its four-part entry; its Count (five or not) selects the
		/// layout in both parts.
		/// </summary>
		private Dictionary<string, List<string>> _targetDictionary;
		/// <summary>
		/// Recreated for every first-part word and disposed once that word has been answered.
		/// </summary>
		private AssessmentWord _targetAssessmentBlank;
		protected AssessmentWord test_targetAssessmentBlank { get { return _targetAssessmentBlank; } }

		//Booleans
		private bool _moveSecond, _isAtSecondActivityPart, _lastWasCorrect;

		//Timers
		private IActivityTimer _recordWaitTimer;

		//Scoring
		private Dictionary<string, bool> _scoring;
		protected IRectangleSprite test_doneButtonRect { get { return _doneButtonRect; } }

		#region Initial Setup - Activity Music, Background, Lightboxes, Words and Letters, and Audios

		/// <summary>
		/// Only the data provider is built here; the dataset itself is read in Init.
		/// </summary>
		public Grabasilabas(ActivityDependencies dependencies)
			: base(dependencies)
		{
			_dataProvider = new GrabasilabasDataProvider(DynamicDataProvider);
		}

		/// <summary>
		/// Loads the dataset and creates the empty collections; graphics and audio are created
		/// later, in Intro case 0.
		/// </summary>
		protected override void Init()
		{
			_data = _dataProvider.GetDatasetData(DataSet);

			_word = new List<string>();
			_target = new List<string>();
			_targetDictionary = new Dictionary<string, List<string>>();

			_part1LightWords = new List<IText>();
			_recordingWordsList = new List<string>();
			_part2LightWords = new List<IText>();

			_scoring = new Dictionary<string, bool>();
		}

		#endregion

		#region Activity Parts - State

		#region 1 State - Introduction

		[State(IntroState)]
		public void Intro_State()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// The word list must be built before InitializeBackground, because that method
					// picks the five-light or four-light layout from _targetDictionary.Count.
					DisableUserInput(true);
					InitializePart1WordList();
					InitializeBackground();
					InitializePart1Audios();
					_letterList = FindLetters();
					// An 80x80 hit area placed over the check button, because the check graphics
					// themselves are not pressable.
					var donebuttonRect = new Rect(0, 0, 80, 80);
					_doneButtonRect = InitializeRectangleSprite(donebuttonRect);
					_doneButtonRect.Location = new Point(641, 161);
                    break;

				case 1:
					// All lights start hidden; SetWordAndLight reveals one for each answered word.
					for (var i = 0; i < _lightGraphics.Count; i++)
					{
						_lightGraphics[i].Location = Point.Origin;
						_lightGraphics[i].Visible = false;
					}
					_doneButtonDim.Location = Point.Origin;
					_doneButtonNormal.Location = Point.Origin;
					_doneButtonDim.Visible = true;
					_doneButtonNormal.Visible = false;
					AudioManager.PlaySfx(_activityMusic, 0.25f, true);

					// Only one of the two backgrounds was created by InitializeBackground, so the
					// same Count test chooses which one to place.
					if (_targetDictionary.Count == 5)
						_background1.Location = new Point(0, 0);
					else
						_background2.Location = new Point(0, 0);

					_wordBox.Location = new Point(0, 0);
					_letterBox.Location = new Point(0, 0);
					StateManager.WaitFor(AudioManager.Play(_instruct1));
                    break;

				case 2:
					foreach (var letter in _letterList)
					{
						letter.FontSize = FontSize;
						letter.SetColor(Colors.Black);
					}

					// Spreads the six tiles evenly along y = 290, between x = 140 and x = 640.
					_letterList.EvenlyDistribute(new Point(140.0, 290.0), new Point(640.0, 290.0));
                    break;

				case 3:
					// Dragging is enabled, and the registration point is centred so that Location
					// is the tile centre, which LetterMoveEnded compares against the blank
					// positions.
					foreach (var letter in _letterList)
					{
						letter.Enable();
						letter.Dragging.IsEnabled = true;
						letter.ZIndex = 1;
						letter.CenterRegPoint();
					}

					// Handlers are attached only once; the same tiles are reused for every
					// first-part word.
					foreach (var letter in _letterList)
					{
						letter.PressBegan += LetterMoveBegan;
						letter.PressEnded += LetterMoveEnded;
					}

					// Done handlers are attached once here; Placement case 2 disables the rect
					// again until CheckBlanks finds both blanks filled.
					_doneButtonRect.Enable();
					_doneButtonRect.PressBegan += DoneButtonPressBegan;
					_doneButtonRect.Pressed += DoneButtonPressEnded;
                    break;

				case 4:
					StateManager.GoToState(PlacementState);
                    break;

				default:
					StateManager.RepeatInteraction();
                    break;
			}
		}

		#endregion

		#region 2 State - Word Formation and Assessment

		/// <summary>
		/// Sets up one first-part word each time it is entered, using _timeThroughFirstPart.
		/// </summary>
		[State(PlacementState)]
		public void Placement_State()
		{
			switch (StateManager.Interaction)
			{
				case 0:// instruct 2
					// The general instruction plays only before the first word.
					if (_timeThroughFirstPart == 0)
						StateManager.WaitFor(AudioManager.Play(_instruct2));

					// On a miss, TryGetValue sets _target to null and this interaction returns
					// before building the word.
					if (!_targetDictionary.TryGetValue(_word[_timeThroughFirstPart], out _target))
						return; //error

					// The blank word is built from the word without its target letter (index 1)
					// and the full word (index 0), then centred on x = 390; for example, a width
					// of 200 places it at x = 290.
					_targetAssessmentBlank = new AssessmentWord(this, _target[1], _target[0]);
					_targetAssessmentBlank.EnableFirstBlank();
					_targetAssessmentBlank.EnableSecondBlank();
					_targetAssessmentBlank.Location = new Point(390.0 - _targetAssessmentBlank.Width / 2.0, 170);
					// The label is created now but is styled and placed under its light only in
					// SetWordAndLight, after the answer.
					_part1LightWords.Add(InitializeText(_target[0]));
					// Audio names come from the word, so a word "sapo" loads "gs_sapo_esp" and
					// "gs_sapo_question_esp".
					_wordAudio = InitializeAudio("gs_" + _target[0] + "_esp", AudioType.Word);
					_wordQuestioAudio = InitializeAudio("gs_" + _target[0] + "_question_esp", AudioType.Word);
                    break;

				case 1: //instruct 3 or 7
					if (_lastWasCorrect)
						StateManager.WaitFor(AudioManager.Play(_instruct7));
					else
						StateManager.WaitFor(AudioManager.Play(_instruct3));
                    break;

				case 2: // say the word, play instruct2
					StateManager.WaitFor(AudioManager.Play(_wordAudio));
					// Sets the sequence used when the instruction is replayed: prompt, word, then
					// the general instruction.
					AudioManager.SetLastInstruction(new AudioSequence(_instruct3, _wordAudio, _instruct2));
					_doneButtonRect.Disable();
					// Clones the correct tiles now, so that a wrong answer can animate them into
					// the blanks.
					AssignFirstAndSecondCorrectLetters();
                    break;
					
				case 3:
					EnableUserInput(15000, false);
                    break;
					
				default:
					StateManager.RepeatInteraction();
                    break;
			}
		}

		#endregion

		#region 3 State - Correct Selection

		[State(CorrectSelectionState)]
		public void Correct_Selection_State()
		{
			switch (StateManager.Interaction)
			{
				case 0: //instruct 6
					DisableUserInput(true);
					// The score key joins the entries from index 2 onward (target letter and
					// correct second letter); "m" and "a" give "ma_syllable". A repeated key
					// overwrites its earlier result.
					var sb = new StringBuilder();
					for (var i = 2; i < _target.Count; i++)
						sb.Append(_target[i]);

					_scoring[sb + "_syllable"] = true;

					StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instruct6, _wordAudio)));
                    break;
					
				case 1:
					// Shows the light for this word before case 2 increments the counter, which
					// SetWordAndLight uses as its index.
					SetWordAndLight();
                    break;
					
				case 2:
					_lastWasCorrect = true;
					_targetAssessmentBlank.Dispose();

					// With five words the counter runs 0 to 4; at 4 the test fails and the first
					// part ends instead of loading another word.
					if (_timeThroughFirstPart < _targetDictionary.Count - 1) //repeat if there are more words
					{
						_timeThroughFirstPart++;
						StateManager.GoToState(PlacementState);
					}
					else
						EndofPart1();

					// Runs after the transition call, so the cloned letters are disposed for both
					// the next-word path and the end-of-part path.
					DisposeFirstAndSecondCorrectLetters();
                    break;
					
				default:
					StateManager.RepeatInteraction();
                    break;
			}
		}

		#endregion

		#region 4 State - Incorrect Selection

		[State(IncorrectSelectionState)]
		public void Incorrect_Selection_State()
		{
			switch (StateManager.Interaction)
			{
				case 0: //instruct 10
					DisableUserInput(true);

					var sb = new StringBuilder();

					for (var i = 2; i < _target.Count; i++)
						sb.Append(_target[i]);

					// Records a miss under the same syllable key that a correct answer would use.
					_scoring[sb + "_syllable"] = false;

					StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instruct10, _wordAudio)));
                    break;
					
				case 1:
					// _result names which blanks were right ("none", "first" or "second"), and
					// AssessmentWord uses it when moving and fading the placed letters.
					StateManager.WaitFor(_targetAssessmentBlank.MoveLetters("out", _result));
                    break;
					
				case 2:
					StateManager.WaitFor(_targetAssessmentBlank.FadeOutLetters(_result));
                    break;
					
				case 3:
					_moveSecond = false;

					// For words whose second letter is "ú", the student drags a plain "u", so a
					// fresh "ú" text is created from the "u" tile whenever the second letter must
					// be shown.
					foreach (var letter in _letterList)
					{
						if (letter.GetText() == "u" && _target[3] == "ú") 
						{
							if (_result == "none" || _result == "first")
							{
								_correctSecondLetter = InitializeText("ú");
								SetUpLetter(_correctSecondLetter, letter);
							}
						}
					}
                    break;
					
				case 4:
					// "none" moves the first correct letter now and sets _moveSecond so that case
					// 5 moves the second; "first" needs only the second letter; "second" needs
					// only the first.
					if (_result == "none") // moves first letter, then waits for 5 before moving 2nd letter
					{
						// Blank locations are top-left corners, while the clones use centred
						// registration, so half the letter size is added to land each clone in its
						// blank.
						StateManager.WaitFor(_correctFirstLetter.MoveTo(
							new Point(
								_targetAssessmentBlank.GetFirstBlankLocation().X + _correctFirstLetter.Width / 2.0,
								_targetAssessmentBlank.GetFirstBlankLocation().Y + _correctFirstLetter.Height / 2.0)));

						_correctFirstLetter.Highlight();
						_moveSecond = true;
					}
					else if (_result == "first")
					{
						StateManager.WaitFor(_correctSecondLetter.MoveTo(
							new Point(
								_targetAssessmentBlank.GetSecondBlankLocation().X + _correctSecondLetter.Width / 2.0,
								_targetAssessmentBlank.GetSecondBlankLocation().Y + _correctSecondLetter.Height / 2.0)));

						_correctSecondLetter.Highlight();
					}
					else if (_result == "second")
					{
						StateManager.WaitFor(_correctFirstLetter.MoveTo(
							new Point(
								_targetAssessmentBlank.GetFirstBlankLocation().X + _correctFirstLetter.Width / 2.0,
								_targetAssessmentBlank.GetFirstBlankLocation().Y + _correctFirstLetter.Height / 2.0)));

						_correctFirstLetter.Highlight();
					}
                    break;
					
				case 5:
					if (_moveSecond)
					{
						StateManager.WaitFor(_correctSecondLetter.MoveTo(
							new Point(
								_targetAssessmentBlank.GetSecondBlankLocation().X + _correctSecondLetter.Width / 2.0,
								_targetAssessmentBlank.GetSecondBlankLocation().Y + _correctSecondLetter.Height / 2.0)));

						_correctSecondLetter.Highlight();
					}
                    break;
					
				case 6:
					// Brings the corrected letters back into the word after the clones have been
					// placed.
					StateManager.WaitFor(_targetAssessmentBlank.MoveLetters("in", _result));
                    break;
					
				case 7:
					SetWordAndLight();
					StateManager.WaitFor(Delay(IncorrectDelayTime));
                    break;
					
				case 8:
					// The next-word prompt plays only when words remain; clearing _lastWasCorrect
					// makes the next word open with instruct3.
					if (_timeThroughFirstPart < _targetDictionary.Count - 1)
					{
						StateManager.WaitFor(AudioManager.Play(_instruct11));
						_lastWasCorrect = false;
					}
                    break;
					
				case 9:
					DisposeFirstAndSecondCorrectLetters();
					_targetAssessmentBlank.Dispose();

					// Same end test as the correct path: go to the next word or end the first
					// part.
					if (_timeThroughFirstPart < _targetDictionary.Count - 1) //repeat if there are more words
					{
						_timeThroughFirstPart++;
						StateManager.GoToState(PlacementState);
					}
					else
						EndofPart1();
                    break;
					
				default:
					StateManager.RepeatInteraction();
                    break;
			}
		}

		#endregion

		#region _5 State - Recording and Playing back Student Words

		/// <summary>
		/// Entered from OnMoveOnButton; tears down the first-part scene and builds the recording
		/// scene.
		/// </summary>
		[State(SetUpRecordingState)]
		public void Set_Up_Recording_State()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					// Builds the list of words to record, leaving out the "N/A" placeholders.
					CreateRecordingWordList();

					_letterBox.Dispose();
					_doneButtonRect.Dispose();
					_doneButtonDim.Dispose();
					_doneButtonNormal.Dispose();
					_doneButtonNormal.HighlightSprite.Dispose();

					foreach (var text in _part1LightWords)
						text.Dispose();

					foreach (var letter in _letterList)
						letter.Dispose();

					// A five-word first part moves on to the four-light background2 layout; any
					// other count moves on to the three-light background3 layout.
					if (_targetDictionary.Count == 5)
					{
						foreach (var graphic in _lightGraphics)
							graphic.Dispose();

						_lightGraphics = null;

						// In the five-word case background2 was not created in the first part, so
						// it is created here.
						_background2 = InitializeGraphic("background2");
						_background2Red = InitializeGraphic("button1_2");
						_background2Yellow = InitializeGraphic("button2_2");
						_background2Orange = InitializeGraphic("button3_2");
						_background2Blue = InitializeGraphic("button4_2");

						_lightGraphics = new List<IGraphic> { _background2Red, _background2Yellow, _background2Orange, _background2Blue };
					}
					else
					{
						foreach (var graphic in _lightGraphics)
							graphic.Dispose();

						_lightGraphics = null;

						_background3 = InitializeGraphic("background3");
						_background3Red = InitializeGraphic("button1_3");
						_background3Yellow = InitializeGraphic("button2_3");
						_background3Blue = InitializeGraphic("button3_3");

						_lightGraphics = new List<IGraphic> { _background3Red, _background3Yellow, _background3Blue };
					}

					_startRecordingButton = InitializeButtonSprite("recordbtn", "recordbtn_hi", "recordbtn_dim");
					_stopRecordingButton = InitializeButtonSprite("stopbtn", "stopbtn_hi", "stopbtn_dim");
					_playRecordingButton = InitializeButtonSprite("playbtn", "playbtn_hi", "playbtn_dim");

					// Both rects use the same 80x80 area. Start and play share one rect, and
					// whichever of those two buttons is visible decides what a press does.
					var recordbuttonRect = new Rect(0, 0, 80, 80);
					_startAndPlayRecordingRec = InitializeRectangleSprite(recordbuttonRect);
					_stopRecordingRec = InitializeRectangleSprite(recordbuttonRect);

					_microphone = InitializeGraphic("microphone");
					break;

				case 1: // All graphics repositioned
					_stopRecordingRec.Location = new Point(287, 300);
					_startAndPlayRecordingRec.Location = new Point(410, 300);
					_microphone.Location = new Point(0, 400);

					_stopRecordingButton.Location = Point.Origin;
					_startRecordingButton.Location = Point.Origin;
					_playRecordingButton.Location = Point.Origin;

					foreach (var graphic in _lightGraphics)
					{
						graphic.Location = Point.Origin;
						graphic.Visible = false;
					}

					// The old background is disposed only after the new one has been positioned.
					if (_targetDictionary.Count == 5)
					{
						_background2.Location = Point.Origin;
						_background1.Dispose();
					}
					else
					{
						_background3.Location = Point.Origin;
						_background2.Dispose();
					}

					_wordBox.ZIndex = 1;

					InitializePart2Audios();
                    break;

				case 2:
					// Shuffled here, before RecordingA first reads the list by index.
					_recordingWordsList.Shuffle(RandomFactory);
					_stopRecordingRec.PressBegan += (sender, args) => _stopRecordingButton.Highlight();
					_stopRecordingRec.PressEnded += StopRecordButtonPressEnded;
					_startAndPlayRecordingRec.PressBegan += StartPlayRecordButtonPressBegan;
					_startAndPlayRecordingRec.PressEnded += StartAndPlayButtonPressEnded;
					// Slides the microphone in from (0, 400) to the origin over 750.
					_microphone.MoveTo(Point.Origin, 750.0f);
                    break;
					
				case 3:
					StateManager.GoToState(RecordingAState);
                    break;
					
				default:
					StateManager.RepeatInteraction();
                    break;
			}
		}

		#endregion

		#region 6 State - Record Button

		/// <summary>
		/// Runs once for each word to record; the full instructions play only for the first word.
		/// </summary>
		[State(RecordingAState)]
		public void Recording_A_State()
		{
			switch (StateManager.Interaction)
			{
				case 0: //Doesn't let you move on but do start recording
					DisableUserInput(true);
					// Resetting the count means each new word needs one playback before a second
					// playback moves on.
					_timesRecorded = 0;
					_stopRecordingRec.Disable();
					_stopRecordingButton.ShowDepressed();
					_playRecordingButton.Visible = false;
					_startRecordingButton.Visible = true;
					_startRecordingButton.ShowDepressed();
					_startAndPlayRecordingRec.Enable();

					// For later words, the previous word fades out before case 1 disposes it.
					if (_timeThroughSecondPart > 0) //Fade out
						StateManager.WaitFor(_wordToRecordText.FadeOut(250.0f));

					if (_startRecordingButton.IsFlashing)
						_startRecordingButton.StopFlashing();
                    break;

				case 1: // If states repeated, dispose wordToRecord text
					if (_timeThroughSecondPart > 0)
						_wordToRecordText.Dispose();
                    break;
					
				case 2:
					// The new word starts transparent at (390, 100), and case 3 slides it down 110
					// to y = 210 while fading it in.
					_wordToRecordText = InitializeText(_recordingWordsList[_timeThroughSecondPart]);
					_wordToRecordText.FontSize = FontSize;
					_wordToRecordText.SetColor(Colors.Black);
					_wordToRecordText.Opacity = 0.0;
					_wordToRecordText.Location = new Point(390, 100);
					_wordToRecordText.CenterRegPoint(false);
					_wordToRecordText.ZIndex = 1;
                    break;
					
				case 3:
					_wordToRecordText.MoveTo(new Point(_wordToRecordText.X, _wordToRecordText.Y + 110), 750.0f);
					_wordToRecordText.FadeIn(750.0f);
                    break;
					
				case 4:
					if (_timeThroughSecondPart == 0)
						StateManager.WaitFor(AudioManager.Play(_instruct12));
                    break;
					
				case 5:
					// The first word gets the full record prompt; later words get a short prompt,
					// with the full one kept as the replay instruction.
					if (_timeThroughSecondPart == 0)
					{
						_startRecordingButton.StartFlashing();
						StateManager.WaitFor(AudioManager.PlayInstruction(_instruct13));
					}
					else
					{
						StateManager.WaitFor(AudioManager.PlayInstruction(_instruct21));
						AudioManager.SetLastInstruction(_instruct13);
					}
                    break;
					
				// Only the first word demonstrates the stop button, then the stop flashing is
				// cleared in case 7.
				case 6: //Repeated after word is recorded
					if (_timeThroughSecondPart == 0)
					{
						_startRecordingButton.StopFlashing();
						_startRecordingButton.ShowDepressed();
						_stopRecordingButton.StartFlashing();
						StateManager.WaitFor(AudioManager.PlayInstruction(_instruct13_2));
						AudioManager.SetLastInstruction(_instruct13);
					}
                    break;

				case 7:
					if (_stopRecordingButton.IsFlashing)
					{
						_stopRecordingButton.StopFlashing();
						_stopRecordingButton.ShowDepressed();
					}

					_startRecordingButton.StartFlashing();
					EnableUserInput(15000, false);
                    break;

				default:
					StateManager.RepeatInteraction();
                    break;
			}
		}

		#endregion

		#region 7 State - Stop Recording Button

		/// <summary>
		/// Entered when the start button is released; begins a recording of the current word.
		/// </summary>
		[State(RecordingBState)]
		public void Recording_B_State()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Turns off the move-on arrow that a previous playback may have enabled.
					if (NavBar.IsButtonEnabled(NavBarButton.Arrow))
					{
						NavBar.StopFlashing(NavBarButton.Arrow);
						NavBar.DisableButton(NavBarButton.Arrow);
					}

					DisableUserInput(true);
					// Stops any playing audio before the recording starts.
					AudioManager.InterruptAudio();
					// The recording is keyed by the word with accents replaced; PlayRecording and
					// GetRawAudioData must use the same key.
					RecordingManager.Start(RemoveAccents(_recordingWordsList[_timeThroughSecondPart]));
					_startAndPlayRecordingRec.Disable();
					_playRecordingButton.Visible = true;
					_startRecordingButton.Visible = false;
					_playRecordingButton.ShowDepressed();
					// A new timer is created for each recording and started only in case 1, after
					// the 2000 delay. Either the stop press or this timer leads to
					// ClickPlayButton.
					_recordWaitTimer = InitializeActivityTimer(Timer, RecordTimeIsOver);
					StateManager.WaitFor(Delay(2000));
                    break;

				case 1:
					_stopRecordingButton.ShowNormal();
					_stopRecordingRec.Enable();
					_recordWaitTimer.Start();
					EnableUserInput(15000);
                    break;

				default:
					StateManager.RepeatInteraction();
                    break;
			}
		}

		#endregion

		#region 8 State - Move On or Play Button

		/// <summary>
		/// Ends the recording and makes the play button the active action on the shared rect.
		/// </summary>
		[State(ClickPlayButton)]
		public void Click_Play_Button()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					RecordingManager.Stop();
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct14));
					_startAndPlayRecordingRec.Enable();
					_playRecordingButton.ShowNormal();
					_stopRecordingButton.ShowDepressed();
					_stopRecordingRec.Disable();
                    break;

				case 1:
					_playRecordingButton.StartFlashing();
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

		#region 9 State - Player's Recording Shows up, Records New or Moves On

		/// <summary>
		/// Plays back the recording, then either asks for another attempt or moves on.
		/// </summary>
		[State(ListenToRecording)]
		public void Listen_To_Recording()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);
					// The timer from RecordingB is no longer needed once playback starts; each
					// recording creates its own.
					_recordWaitTimer.Dispose();
					AudioManager.InterruptAudioSequence();

					if (_playRecordingButton.IsFlashing)
					{
						_playRecordingButton.StopFlashing();
						_playRecordingButton.ShowDepressed();
					}
					StateManager.WaitFor(RecordingManager.PlayRecording(RemoveAccents(_recordingWordsList[_timeThroughSecondPart])));
                    break;

				case 1:
					// After the first playback _timesRecorded is 0, so the student is asked to
					// record again, and case 2 raises it to 1 and offers the arrow. A later
					// playback of the same word then takes this branch and advances.
					if (_timesRecorded > 0) // Move on/ Go to second word
					{
						// Before the last word, the current word gets its light and its recording
						// is stored, then the counter moves on; after the last word,
						// FinishActivity does this instead.
						if (_timeThroughSecondPart < _recordingWordsList.Count - 1)
						{
							NavBar.StopFlashing(NavBarButton.Arrow);
							NavBar.DisableButton(NavBarButton.Arrow);
							NavBar.LegacyHide(false);
							Part2LetterLightAppear();
							StoreAudioRecording();
							_timeThroughSecondPart++;
							StateManager.GoToState(RecordingAState);
						}
						else
							StateManager.GoToState(FinishActivity);
					}
					else // Student tries again
					{
						StateManager.WaitFor(AudioManager.Play(_instruct17));
						_startRecordingButton.Visible = true;
						_startRecordingButton.ShowNormal();
						_playRecordingButton.Visible = false;
						_startRecordingButton.StartFlashing();
					}
                    break;

				// Runs only on the first playback; it enables and flashes the arrow so the student
				// may also skip a second attempt through OnMoveOnButton.
				case 2:
					if (_timesRecorded == 0)
					{
						AudioManager.PlayInstruction(_instruct20);
						_startRecordingButton.StopFlashing();
						NavBar.EnableButton(NavBarButton.Arrow, false);
						NavBar.LegacyShow(false, false);
						NavBar.StartFlashing(NavBarButton.Arrow);
						_timesRecorded++;
					}
                    break;
					
				case 3:
					EnableUserInput(15000);
                    break;
					
				default:
					StateManager.RepeatInteraction();
                    break;
			}
		}

		#endregion

		#region 10 State - Done Activity Audios

		/// <summary>
		/// Closes out the last word, submits the scores and points the student to the menu.
		/// </summary>
		[State(FinishActivity)]
		public void Finish_Activity()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					if (_startRecordingButton.IsFlashing)
						_startRecordingButton.StopFlashing();

					_startRecordingButton.Visible = false;
					DisableUserInput(true);
					NavBar.StopFlashing(NavBarButton.Arrow);
					NavBar.DisableButton(NavBarButton.Arrow);
					// Shows the light and stores the recording of the final word, which the
					// advancing branches did not handle.
					Part2LetterLightAppear();
					StoreAudioRecording();
					_instruct15 = InitializeAudio("gs_15_esp", AudioType.Effect);
					_instruct16 = InitializeAudio("gs_16_esp", AudioType.Effect);
                    break;

				case 1:
					_stopRecordingRec.Disable();
					_startAndPlayRecordingRec.Disable();
					_stopRecordingButton.ShowDepressed();
					_playRecordingButton.ShowDepressed();
					StateManager.WaitFor(AudioManager.Play(_instruct15));
					// Submits the syllable results gathered by the correct and incorrect states.
					SetMasteryScoresData(_scoring);
                    break;

				case 2:
					NavBar.EnableButton(NavBarButton.MenuGrid, false);
					NavBar.LegacyShow(false, false);
					NavBar.StartFlashing(NavBarButton.MenuGrid);
					AudioManager.PlayInstruction(_instruct16);
                    break;
					
				case 3:
					EnableUserInput(15000);
                    break;
					
				default:
					StateManager.RepeatInteraction();
                    break;
			}
		}
		#endregion

		#endregion

		#region Support

		#region Scene Transition

		/// <summary>
		/// The arrow is used twice: it first leads from the first part into recording, and then it
		/// skips a second recording of the current word.
		/// </summary>
		public override void OnMoveOnButton()
		{
			if (!_isAtSecondActivityPart) // Second Activity Part
			{
				_isAtSecondActivityPart = true;
				NavBar.StopFlashing(NavBarButton.Arrow);
				NavBar.DisableButton(NavBarButton.Arrow);
				NavBar.LegacyHide(false);
				StateManager.GoToState(SetUpRecordingState);
			}
			else if (_timeThroughSecondPart < _recordingWordsList.Count - 1) // Second Part: After +1 Recordings, go to next word
			{
				// Same advance as Listen_To_Recording case 1: light, store, next word.
				NavBar.StopFlashing(NavBarButton.Arrow);
				NavBar.DisableButton(NavBarButton.Arrow);
				NavBar.LegacyHide(false);
				Part2LetterLightAppear();
				StoreAudioRecording();
				_timeThroughSecondPart++;
				StateManager.GoToState(RecordingAState);
			}
			else // Move on from Second Part
				StateManager.GoToState(FinishActivity);
		}

		/// <summary>
		/// Disposes the second-part sprites before the base class continues.
		/// </summary>
		public override void LetsGo()
		{
			DisposeFinalElements();
			base.LetsGo();
		}

		#endregion

		/// <summary>
		/// The shared rect highlights whichever of start and play is currently visible.
		/// </summary>
		private void StartPlayRecordButtonPressBegan(object sender, PressEventArgs args)
		{
			if (_startRecordingButton.Visible)
				_startRecordingButton.Highlight();
			else if (_playRecordingButton.Visible)
				_playRecordingButton.Highlight();
		}

		/// <summary>
		/// Stops the time limit so it cannot also trigger the transition to ClickPlayButton.
		/// </summary>
		private void StopRecordButtonPressEnded(object sender, PressEventArgs args)
		{
			_recordWaitTimer.Stop();
            _stopRecordingButton.Unhighlight();
			StateManager.GoToState(ClickPlayButton);
		}

		private void RecordTimeIsOver(object sender, ActivityTimerEventArgs args)
		{
			StateManager.GoToState(ClickPlayButton);
		}

		/// <summary>
		/// A visible start button starts a recording; otherwise a visible play button plays it
		/// back.
		/// </summary>
		private void StartAndPlayButtonPressEnded(object sender, PressEventArgs args)
		{
			if (_startRecordingButton.Visible)
			{
				if (_startRecordingButton.IsFlashing)
					_startRecordingButton.StopFlashing();

				_startRecordingButton.Unhighlight();
				StateManager.GoToState(RecordingBState);
			}
			else if (_playRecordingButton.Visible)
			{
				_playRecordingButton.Unhighlight();
				StateManager.GoToState(ListenToRecording);
			}
		}

		private void DoneButtonPressBegan(object sender, PressEventArgs args)
		{
			_doneButtonNormal.StopFlashing();
			_doneButtonNormal.Highlight();
		}

		/// <summary>
		/// Only "both" counts as correct; any other result goes to the incorrect state, which uses
		/// _result to fix the wrong blanks.
		/// </summary>
		private void DoneButtonPressEnded(object sender, PressEventArgs args)
		{
			_doneButtonNormal.Unhighlight();
			_result = _targetAssessmentBlank.CheckIfWordIsCorrect(_target[2], _target[3]);

			if (_result == "both") // goes to correct or incorrect selection
				StateManager.GoToState(CorrectSelectionState);
			else
				StateManager.GoToState(IncorrectSelectionState);
		}

		private void LetterMoveBegan(object sender, PressEventArgs args)
		{
			var letter = sender as IText;

			if (letter == null)
				return;

			// The start position is saved on the first press only, so later drops always return
			// the tile to its original place in the row.
			if (!letter.Vars.ContainsKey("location")) // stored starting location of letter
				letter.Vars["location"] = letter.Location;

			letter.Highlight();
		}

		/// <summary>
		/// Chooses the blank that is nearer. The first blank is measured at its location, the
		/// second at its location shifted right by its letter width. For example, with the first
		/// blank at (300, 170), the second at (360, 170) and a width of 40, a tile at (340, 170) is
		/// 40 from the first and 60 from (400, 170), so it fills the first blank.
		/// </summary>
		private void LetterMoveEnded(object sender, PressEventArgs args)
		{
			var letter = sender as IText;

			if (letter == null)
				return;

			letter.Unhighlight();

			if (_targetAssessmentBlank.IsCollidingWithFirstBlank(letter) || _targetAssessmentBlank.IsCollidingWithSecondBlank(letter))
			{
                var locationOfLetterCenter = letter.Location;

                if (locationOfLetterCenter.DistanceFrom(_targetAssessmentBlank.GetFirstBlankLocation()) < letter.Location.DistanceFrom(new Point(_targetAssessmentBlank.GetSecondBlankLocation().X + _targetAssessmentBlank.GetSecondBlankLetterWidth(), _targetAssessmentBlank.GetSecondBlankLocation().Y)))
                {
                    _targetAssessmentBlank.SetFirstBlankWithLetter(letter);
                    // The blank keeps the letter while the tile returns to its start. The word is
                    // re-centred on x = 390 because filling a blank can change its width.
                    letter.Location = (Point)letter.Vars["location"];
                    _targetAssessmentBlank.Location = new Point(390.0 - _targetAssessmentBlank.Width / 2.0, 170);
                    CheckBlanks();
                }
                else // letter should go to second blank
                {
					// The correct second letter is passed along, which lets the blank handle the
					// "u" tile for an "ú" word.
					_targetAssessmentBlank.SetSecondBlankWithLetter(letter, _target[3]);
					letter.Location = (Point)letter.Vars["location"];
					_targetAssessmentBlank.Location = new Point(390.0 - _targetAssessmentBlank.Width / 2.0, 170);
					CheckBlanks();
				}
			}

			if (!_targetAssessmentBlank.IsCollidingWithSecondBlank(letter) && !_targetAssessmentBlank.IsCollidingWithSecondBlank(letter))
				ReturnAnswerToInitialLocation(letter);
		}

		/// <summary>
		/// Each clone may be null, for example when a word had no matching tile.
		/// </summary>
		private void DisposeFirstAndSecondCorrectLetters()
		{
			if (_correctFirstLetter != null)
				_correctFirstLetter.Dispose();

			if (_correctSecondLetter != null)
				_correctSecondLetter.Dispose();
		}

		/// <summary>
		/// Clones the tiles that match the target letter and the correct second letter; a plain "u"
		/// tile stands in when the correct second letter is "ú".
		/// </summary>
		private void AssignFirstAndSecondCorrectLetters()
		{
			foreach (var letter in _letterList)
			{
				if (letter.GetText() == _target[2])
				{
					_correctFirstLetter = InitializeText(letter.GetText());
					SetUpLetter(_correctFirstLetter, letter);
				}
				else if (letter.GetText() == _target[3])
				{
					_correctSecondLetter = InitializeText(letter.GetText());
					SetUpLetter(_correctSecondLetter, letter);
				}
				else if (letter.GetText() == "u" && _target[3] == "ú")
				{
					_correctSecondLetter = InitializeText("u");
					SetUpLetter(_correctSecondLetter, letter);
				}
			}

		}

		/// <summary>
		/// Called after each drop; once both blanks hold letters, the question prompt plays and the
		/// done button becomes active and flashes.
		/// </summary>
		private void CheckBlanks()
		{
			if (_targetAssessmentBlank.BothBlanksHaveLetters())
			{
				AudioManager.Play(new AudioSequence(_instruct18, _wordQuestioAudio, _instruct19));
				AudioManager.SetLastInstruction(_instruct19);
				_doneButtonRect.Enable();
				_doneButtonDim.Visible = false;
				_doneButtonNormal.Visible = true;
				_doneButtonNormal.StartFlashing();
			}
		}

		/// <summary>
		/// Copies position, size, colour and registration point, so the clone sits exactly over the
		/// tile it copies; the highlight colour is RGB (100, 100, 250).
		/// </summary>
		private void SetUpLetter(IText correctLetter, IText letter)
		{
			correctLetter.Location = letter.Location;
			correctLetter.FontSize = letter.FontSize;
			correctLetter.SetColor(letter.GetColor());
			correctLetter.SetHighlightColor(100, 100, 250);
			correctLetter.RegPoint = letter.RegPoint;
		}

		/// <summary>
		/// Styles the current word label and shows its light; both are indexed by
		/// _timeThroughFirstPart, so this must run before the counter advances.
		/// </summary>
		private void SetWordAndLight()
		{
			_part1LightWords[_timeThroughFirstPart].FontSize = 21;
			_part1LightWords[_timeThroughFirstPart].SetColor(Colors.Black);
			// Uses the five-position set for a five-word first part and the four-position set
			// otherwise, matching the layout InitializeBackground chose.
			_part1LightWords[_timeThroughFirstPart].Location = _targetDictionary.Count == 5 ? _lightLocsOne[_timeThroughFirstPart] : _lightLocsTwo[_timeThroughFirstPart];
			_part1LightWords[_timeThroughFirstPart].CenterRegPoint(false);
			_lightGraphics[_timeThroughFirstPart].Visible = true;
		}

		/// <summary>
		/// Reads the raw audio under the accent-free key, but names the stored recording with the
		/// original accented word.
		/// </summary>
		private void StoreAudioRecording()
		{
			StoreRecordings(new RecordingInfo
							{
								RawAudioData = RecordingManager.GetRawAudioData(RemoveAccents(_recordingWordsList[_timeThroughSecondPart])),
								RecordingName = "Grabasílabas - " + _recordingWordsList[_timeThroughSecondPart]
							});


		}

		/// <summary>
		/// Which background to dispose is chosen by the recording count, four meaning background2
		/// and any other count background3.
		/// </summary>
		private void DisposeFinalElements()
		{
			_wordBox.Dispose();

			if (_recordingWordsList.Count == 4)
				_background2.Dispose();
			else
				_background3.Dispose();

			_wordToRecordText.Dispose();

			foreach (var graphic in _lightGraphics)
				graphic.Dispose();

			_playRecordingButton.Dispose();
			_stopRecordingButton.Dispose();
			_startRecordingButton.Dispose();
			_startAndPlayRecordingRec.Dispose();
			_stopRecordingRec.Dispose();
			_microphone.Dispose();

			foreach (var text in _part2LightWords)
				text.Dispose();
		}

		/// <summary>
		/// Puts a copy of the current word under its part-two light; it must run before
		/// _timeThroughSecondPart is incremented.
		/// </summary>
		private void Part2LetterLightAppear()
		{
			_lightGraphics[_timeThroughSecondPart].Visible = true;
			var text = InitializeText(_wordToRecordText.GetText());
			text.FontSize = 21;
			text.SetColor(Colors.Black);
			text.Location = _recordingWordsList.Count == 4 ? _lightLocsTwo[_timeThroughSecondPart] : _lightLocsThree[_timeThroughSecondPart];
			text.CenterRegPoint(false);
			_part2LightWords.Add(text);
		}

		/// <summary>
		/// Locks the first-part controls, plays the wrap-up prompt and flashes the arrow, which
		/// OnMoveOnButton then treats as the move into recording.
		/// </summary>
		private void EndofPart1()
		{
			_doneButtonDim.Visible = true;
			_doneButtonNormal.Visible = false;
			_doneButtonRect.Disable();

			foreach (var letter in _letterList)
				letter.Disable();

			AudioManager.PlayInstruction(_instruct9);
			NavBar.EnableButton(NavBarButton.Arrow, false);
			NavBar.LegacyShow(false, false);
			NavBar.StartFlashing(NavBarButton.Arrow);
			EnableUserInput(15000);
		}

		private void CreateRecordingWordList()
		{
			foreach (var data in _data.WordsToRecord)
			{
				if (data.Word != "N/A")
					_recordingWordsList.Add(data.Word);
			}
		}

		/// <summary>
		/// Each entry is [word, word without target, target letter, correct second letter]. A
		/// repeated word makes Dictionary.Add throw, and the "N/A" placeholder is removed once from
		/// both the list and the dictionary.
		/// </summary>
		private void InitializePart1WordList()
		{
			foreach (var word in _data.Words)
			{
				_word.Add(word.Word);
				var word1 = new List<string> { word.Word, word.WordWithoutTarget, _data.TargetLetter, word.CorrectSecondLetter };

				_targetDictionary.Add(word.Word, word1);
			}

			_word.Remove("N/A");
			_targetDictionary.Remove("N/A");
			_word.Shuffle(RandomFactory);
		}

		/// <summary>
		/// Builds six tiles: the target letter first, then the five vowels in shuffled order.
		/// </summary>
		private List<IText> FindLetters()
		{
			var list = new List<IText>();

			var firstLetter = InitializeText(_data.TargetLetter);
			list.Add(firstLetter);
			_vowels.Shuffle(RandomFactory);

			foreach (var vowel in _vowels)
			{
				var letter = InitializeText(vowel);
				list.Add(letter);
			}

			return list;
		}

		/// <summary>
		/// Audio for the recording part, loaded when that part is set up.
		/// </summary>
		private void InitializePart2Audios()
		{
			_instruct12 = InitializeAudio("gs_12_esp", AudioType.Effect);
			_instruct13 = InitializeAudio("gs_13a_esp", AudioType.Effect);
			_instruct13_2 = InitializeAudio("gs_13b_esp", AudioType.Effect);
			_instruct14 = InitializeAudio("gs_14_esp", AudioType.Effect);
			_instruct17 = InitializeAudio("gs_17_esp", AudioType.Effect);
			_instruct20 = InitializeAudio("gs_20_esp", AudioType.Effect);
			_instruct21 = InitializeAudio("gs_21_esp", AudioType.Effect);
		}

		/// <summary>
		/// Music and instructions for the first part; the part-two prompts are loaded separately.
		/// </summary>
		private void InitializePart1Audios()
		{
			_activityMusic = InitializeAudio("gs_intromusic_sfx", AudioType.Sfx);
			_instruct1 = InitializeAudio("gs_1_esp", AudioType.Effect);
			_instruct2 = InitializeAudio("gs_2_esp", AudioType.Effect);
			_instruct3 = InitializeAudio("gs_3_esp", AudioType.Effect);
			_instruct6 = InitializeAudio("gs_6_esp", AudioType.Effect);
			_instruct7 = InitializeAudio("gs_7_esp", AudioType.Effect);
			_instruct9 = InitializeAudio("gs_9_esp", AudioType.Effect);
			_instruct10 = InitializeAudio("gs_10_esp", AudioType.Effect);
			_instruct11 = InitializeAudio("gs_11_esp", AudioType.Effect);
			_instruct18 = InitializeAudio("gs_18_esp", AudioType.Effect);
			_instruct19 = InitializeAudio("gs_19_esp", AudioType.Effect);
		}

		/// <summary>
		/// Five first-part words get background1 with five lights; any other count gets background2
		/// with four lights. The lights are listed in the order the word index uses.
		/// </summary>
		private void InitializeBackground()
		{
			if (_targetDictionary.Count == 5)
			{
				_background1 = InitializeGraphic("background");
				_background1Red = InitializeGraphic("button1");
				_background1Yellow = InitializeGraphic("button2");
				_background1Orange = InitializeGraphic("button3");
				_background1Blue = InitializeGraphic("button4");
				_background1Purple = InitializeGraphic("button5");

				_lightGraphics = new List<IGraphic> { _background1Red, _background1Yellow, _background1Orange, _background1Blue, _background1Purple };
			}
			else
			{
				_background2 = InitializeGraphic("background2");
				_background2Red = InitializeGraphic("button1_2");
				_background2Yellow = InitializeGraphic("button2_2");
				_background2Orange = InitializeGraphic("button3_2");
				_background2Blue = InitializeGraphic("button4_2");

				_lightGraphics = new List<IGraphic> { _background2Red, _background2Yellow, _background2Orange, _background2Blue };
			}

			_wordBox = InitializeGraphic("wordbox");
			_letterBox = InitializeGraphic("letterbox");

			_doneButtonDim = InitializeGraphic("checkbtn_dim");
			_doneButtonNormal = InitializeGraphic("checkbtn");
			// The highlight graphic is attached to the normal check button, and
			// Set_Up_Recording_State disposes it with that button.
			_doneButtonNormal.HighlightSprite = InitializeGraphic("checkbtn_hi");
		}

		private void ReturnAnswerToInitialLocation(IText answer)
		{
			// Animates the tile back to the position stored on its first press, over 500 with
			// BackOut easing.
			answer.MoveTo((Point)answer.Vars["location"], 500.0f, EaseType.BackOut);
		}

		/// <summary>
		/// Checks for ñ, then é, then ú, and replaces every occurrence of the first one found;
		/// "niño" becomes "nino". The result is the key used to start, play and read recordings.
		/// </summary>
		private string RemoveAccents(string word)
		{
			var returnWord = word;

			if (returnWord.Contains("ñ"))
				returnWord = returnWord.Replace("ñ", "n");
			else if (returnWord.Contains("é"))
				returnWord = returnWord.Replace("é", "e");
			else if (returnWord.Contains("ú"))
				returnWord = returnWord.Replace("ú", "u");

			return returnWord;
		}

		#endregion
	}
}
