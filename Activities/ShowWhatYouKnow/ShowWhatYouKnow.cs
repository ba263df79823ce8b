/*
 * Runs a word-choice quiz as a series of numbered states. State1 loads shared media once. Then,
 * for each question, it loads a cloze video and three word clips, places the target word and two
 * distractors in shuffled slots, plays each slot's word and then the video, and waits for a pick.
 * Pressing the target goes to Correct, a distractor goes to Wrong, and the video goes to State11
 * for a replay. Correct plays an answer video and re-enters State1 at interaction 3 for the next
 * question, or moves on to End. End shows and speaks the first-try score, saves per-skill mastery
 * and may play a reward before ActivityComplete.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Imagine.Interface.Controller;
using Imagine.Interface.Factory;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Media;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using QuaviTix.DynamicDataPOCOs;
using System.Xml.Linq;

namespace Imagine.Activities.ShowWhatYouKnow
{
	[ProductFeature(Product.LeapFrog)]
	[ActivityVisibility(ReleaseLevel.Beta, ReleaseVisibility.Everyone)]
    public class ShowWhatYouKnow : Activity
    {
        /// <summary>
        /// State numbers for the handlers below; State1 and State11 use the literal numbers 1 and
        /// 11, so these values must stay clear of them.
        /// </summary>
        protected const int WrongState = 2;
		protected const int CorrectState = 3;
		protected const int EndState = 4;
		protected const int ActivityCompleteState = 5;

		private const int VIDEO_WIDTH = 435;
		private const int VIDEO_HEIGHT = 242;
		private const int WORD_WIDTH = 186;
		private const int WORD_HEIGHT = 118;
		private const int SPEAKER_CENTER = 30;
		private const int CLOZE_ZINDEX = 5;
		private const int MAX_WIDTH = 800;
		private const int MAX_HEIGHT = 600;
		
		/// <summary>
		/// Screen position shared by the cloze video, the answer video and the score title in End.
		/// </summary>
		private readonly Point _videoLoc = new Point(181, 80);
		private readonly Point _zeroZero = new Point(0, 0);
		/// <summary>
		/// The three answer slots from left to right; _shuffleArray maps each word to one of these
		/// slots, and End reuses them for the score texts.
		/// </summary>
		private readonly Point[] _wordLocs = { new Point(38, 440), new Point(305, 440), new Point(576, 440) };
		private readonly Point[] _speakerLocs = { new Point(132, 420), new Point (399, 420), new Point (666, 420) };
		private readonly IProgressDotsFactory _progressDotsFactory;

		
		/// <summary>
		/// Named positions from the data provider; State1 reads the keys smframe1-3, largeframe_hi,
		/// smart1-3 and videospot, and a missing key makes the indexer throw KeyNotFoundException.
		/// </summary>
		private Dictionary<string, Point> _locations;
		private int _currentQuestion;
		private int _rightAnswers;
		/// <summary>
		/// Screen slot (0 to 2) of the last pressed word, used to show the highlight frame over
		/// that slot.
		/// </summary>
		private int _selectedIndex;
		/// <summary>
		/// Keyed by instruction number 1 to 13 without 9 and 10, so a lookup of 9 or 10 would
		/// throw.
		/// </summary>
		private Dictionary<int, IAudio> _instructions;
		/// <summary>
		/// Spoken count of right answers, indexed directly by _rightAnswers, which can range from 0
		/// to 12 here.
		/// </summary>
		private List<IAudio> _instruct10;
		private List<IAudio> _reward;
		/// <summary>
		/// Indexed by NumberOfQuestions - 1 in End, which needs between 1 and 12 questions.
		/// </summary>
		private List<IAudio> _score;
		/// <summary>
		/// Word clips for word index 0 (target), 1 and 2 (distractors); each list gains one entry
		/// per question, so an entry's position equals its question number.
		/// </summary>
		private List<IAudio> _words1;
		private List<IAudio> _words2;
		private List<IAudio> _words3;
		private IAudio _correct;
		private IAudio _incorrect;
		private IAudio _letsgo;
		private IVideo _cloze;
		private IVideo _clozeAnswer;
		private List<IGraphic> _smallFrameHi;
		private List<IGraphic> _smallFrameArt;
		private IGraphic _largeFrameHi;
		private IGraphic _largeFrameArt;
		private IGraphic _background;
		private IButtonSprite[] _speakers;
		private IGraphic[] _speakerFrames;
		private List<IText> _textWords;
		private IText _scoreText;
		private IText _correctText;
		private IText _outOfText;
		private IText _totalText;
		private IRectangleSprite _backgroundRectangle;
		private IProgressDots _progressDots;
		/// <summary>
		/// Maps word index (0 target, 1 and 2 distractors) to screen slot; GetIndex inverts it.
		/// </summary>
		private int[] _shuffleArray;
		/// <summary>
		/// Set by the first wrong pick on a question; while set, the question gets no first-try
		/// credit, no second mastery entry and no Correct progress dot.
		/// </summary>
		private bool _failedQuestion;
		/// <summary>
		/// Skill to first-try result, one entry per question; Dictionary.Add throws if two
		/// questions share a Skill.
		/// </summary>
		private Dictionary<string, bool> _masteryData;
		private ShowWhatYouKnowData[] _data;

		private int NumberOfQuestions
		{
			get
			{
				return _data.Length;
			}
		}
		private readonly ShowWhatYouKnowDataProvider _dataProvider;

		/// <summary>
		/// Read-only views of private state for derived classes.
		/// </summary>
		protected List<IText> test_textWords
		{
			get
			{
				return _textWords;
			}
		}
		protected int test_rightAnswers
		{
			get
			{
				return _rightAnswers;
			}
		}
		protected IGraphic test_background
		{
			get
			{
				return _background;
			}
		}
		protected int test_currentQuestion
		{
			get
			{
				return _currentQuestion;
			}
		}
		protected int test_numberOfQuestions
		{
			get
			{
				return NumberOfQuestions;
			}
		}
		protected IVideo test_cloze
		{
			get
			{
				return _cloze;
			}
		}

		public ShowWhatYouKnow(ActivityDependencies dependencies,
			IProgressDotsFactory progressDotsFactory)
			:base(dependencies)
		{
			_progressDotsFactory = progressDotsFactory;
			_dataProvider = new ShowWhatYouKnowDataProvider(DynamicDataProvider);
		}
        /// <summary>
        /// Loads the location map and question data that State1 reads from its first interaction
        /// on, and resets the counters.
        /// </summary>
        protected override void Init()
        {
			_masteryData = new Dictionary<string, bool>();
			_locations = _dataProvider.GetLocations(DataSet);
			_data = _dataProvider.GetWordsForDataSet(DataSet);
			_currentQuestion = 0;
			_rightAnswers = 0;
        }
		[State(1)]
		public void State1()
		{
			switch(StateManager.Interaction)
			{
			// Loads media used by every question; the progress dots are sized from the question
			// count and downloaded here so that interaction 1 can initialize them.
			case 0:
				_correct = InitializeAudio ("correct", AudioType.Instruction, AudioRequirement.Required, true);
				_incorrect = InitializeAudio ("incorrect", AudioType.Instruction, AudioRequirement.Required, true);
				_instructions = new Dictionary<int, IAudio> ();
				// Skips 9 and 10; the VT_10a_ clips go to _instruct10 instead.
				for (int i = 1; i <= 13; i++) {
					if (i != 9 && i != 10) {
						_instructions.Add (i, InitializeAudio ("VT_" + i, AudioType.Instruction, AudioRequirement.Required, true));
					}
				}
				_instruct10 = new List<IAudio> ();
				for (int k = 0; k <= 12; k++) {
					_instruct10.Add (InitializeAudio ("VT_10a_" + k, AudioType.Instruction, AudioRequirement.Required, true));
				}
				_reward = new List<IAudio> ();
				for (int l = 1; l <= 7; l++) {
					_reward.Add (InitializeAudio ("VT_reward_" + l, AudioType.Instruction, AudioRequirement.Required, true));
				}
				_score = new List<IAudio> ();
				for (int k = 1; k <= 12; k++) {
					_score.Add (InitializeAudio ("VT_score_" + k, AudioType.Instruction, AudioRequirement.Required, true));
				}
				_words1 = new List<IAudio> ();
				_words2 = new List<IAudio> ();
				_words3 = new List<IAudio> ();
				_speakers = new IButtonSprite[3];
				_speakerFrames = new IGraphic[3];
				_smallFrameHi = new List<IGraphic> ();
				_smallFrameArt = new List<IGraphic> ();
				for (int i = 1; i <= 3; i++) {
					_smallFrameHi.Add (InitializeGraphic ("SmallFrameHi" + i, null, false, true));
					_smallFrameHi [i - 1].Location = _locations ["smframe" + i];
					_smallFrameHi [i - 1].ZIndex = 99;
					_smallFrameHi [i - 1].Visible = false;
					_smallFrameArt.Add (InitializeGraphic ("SmallFrameArt" + i, null, false, true));
				}
				_largeFrameHi = InitializeGraphic ("LargeFrameHi", null, false, true);
				_largeFrameHi.Location = _locations ["largeframe_hi"];
				_largeFrameHi.Visible = false;
				_largeFrameHi.ZIndex = 99;
				_largeFrameArt = InitializeGraphic ("LargeFrameArt", null, false, true);
				_background = InitializeGraphic ("Background", null, false, true);
				_backgroundRectangle = InitializeRectangleSprite (null);
				_backgroundRectangle.Location = _zeroZero;
				_backgroundRectangle.Width = 800;
				_backgroundRectangle.Height = 600;
				_backgroundRectangle.SetColor (Colors.White);
				_backgroundRectangle.Visible = false;
				for (int m = 0; m < _speakers.Length; m++) {
					_speakers [m] = InitializeButtonSprite ("speaker", "speaker_hi", "speaker_down", null, true);
					_speakers [m].RegPoint = new Point (30.0, 30.0);
					_speakers [m].Location = _speakerLocs [m];
					_speakers [m].ZIndex = 100;
					_speakers [m].Enable ();
					_speakers [m].ButtonDepressed.Location = new Point (2.5, 2.5);
					_speakerFrames [m] = InitializeGraphic ("speaker_frame", null, false, true);
					_speakerFrames [m].RegPoint = new Point (30.0, 30.0);
					// Each frame is offset by (-5.5, -8.5) from its speaker, so the speaker at
					// (132, 420) gets its frame at (126.5, 411.5).
					_speakerFrames [m].Location = new Point (_speakerLocs [m].X - 5.5, _speakerLocs [m].Y - 8.5);
					_speakerFrames [m].ZIndex = 99;
				}
				_progressDots = _progressDotsFactory.Create (NumberOfQuestions, CLOZE_ZINDEX);
				StateManager.WaitFor (_progressDots.Download ());
				break;
			case 1:
				_background.Location = _zeroZero;
				_background.ZIndex = 98;
				NavBar.EnableButton (NavBarButton.Tutorial, false);
				for (int i = 0; i < 3; i++) {
					_smallFrameArt [i].Location = _locations ["smart" + (i + 1)];
					_smallFrameArt [i].ZIndex = 97;
				}
				_largeFrameArt.Location = _locations ["videospot"];
				_largeFrameArt.ZIndex = 97;
				_backgroundRectangle.Visible = true;
				_currentQuestion = 0;
				StateManager.WaitFor (AudioManager.PlayInstruction (_instructions [1]));
				_progressDots.Initialize ();
				_progressDots.CenterOnScreenAtY (555);
				NavBar.LegacyShow (false, false);
				break;
			case 2:
				if (IsFirstTimeEver) {
					StateManager.WaitFor (AudioManager.PlayInstruction (_instructions [2]));
				};
				break;
			// Correct re-enters here for every question after the first, so each pass loads that
			// question's video and word clips and clears the failure flag.
			case 3:
				InitQuestionMedia ();
				_failedQuestion = false;
				break;
			case 4:
				_cloze.Width = VIDEO_WIDTH;
				_cloze.Height = VIDEO_HEIGHT;
				_cloze.Location = _videoLoc;
				_cloze.ZIndex = CLOZE_ZINDEX;
				break;
			// Builds and shuffles the words, hides the frame art and blocks input during the
			// preview playback in interactions 6 to 10.
			case 5:
				SetTextWords ();
				for (int i = 0; i < 3; i++) {
					StateManager.WaitFor (_smallFrameArt [i].FadeOut (300));
				}
				StateManager.WaitFor (_largeFrameArt.FadeOut (300));
				DisableUserInput (true);
				break;
			case 6:
				StateManager.WaitFor (AudioManager.PlayInstruction (_instructions [3]));
				break;
			// Interactions 7 to 9 highlight slots 0, 1 and 2 in turn and play the word shown in
			// each. With _shuffleArray {2, 0, 1}, slot 0 plays word 1, slot 1 plays word 2 and
			// slot 2 plays the target.
			case 7:
				_smallFrameHi [0].Visible = true;
				PlayIndex (GetIndex (0));
				break;
			case 8:
				_smallFrameHi [0].Visible = false;
				_smallFrameHi [1].Visible = true;
				PlayIndex (GetIndex (1));
				break;
			case 9:
				_smallFrameHi [1].Visible = false;
				_smallFrameHi [2].Visible = true;
				PlayIndex (GetIndex (2));
				break;
			case 10:
				_smallFrameHi [2].Visible = false;
				StateManager.WaitFor (_cloze.Play ());
				break;
			case 11:
				// The large highlight and its instruction appear on the first question only; the
				// video and the words become pressable only here, after the preview.
				if (_currentQuestion < 1) {
					_largeFrameHi.Visible = true;
					StateManager.WaitFor (AudioManager.PlayInstruction (_instructions [12]));
				};
				_cloze.Enable ();
				foreach (IText text in _textWords) {
					text.Enable ();
				}
				break;
			case 12:
				_largeFrameHi.Visible = false;
				// Not passed to WaitFor, unlike the other instructions in this state.
				AudioManager.PlayInstruction (_instructions [6]);
				break;
			case 13:
				EnableUserInput (15000);
				break;
			default:
				StateManager.RepeatInteraction ();
				break;
			}
        }
		/// <summary>
		/// Reached by pressing the cloze video; it replays the clip with input blocked, then
		/// returns to State1 interaction 13 to accept answers again.
		/// </summary>
		[StateAttribute(11)]
		public void State11()
		{
			switch (StateManager.Interaction) {
			case 0:
				AudioManager.InterruptAllAudio ();
				break;
			case 1:
				DisableUserInput (true);
				break;
			case 2:
				_cloze.Stop ();
				StateManager.WaitFor (_cloze.Play ());
				break;
			case 3:
				EnableUserInput (15000, false);
				StateManager.GoToState(1, 13);
				break;
			default:
				StateManager.RepeatInteraction ();
				break;
			}
		}
		/// <summary>
		/// Handles a distractor pick; the question can still be answered afterwards, but it earns
		/// no first-try credit.
		/// </summary>
		[State(WrongState)]
		public void Wrong()
		{
			switch (StateManager.Interaction) {
			case 0:
				DisableUserInput (true);
				_smallFrameHi [_selectedIndex].Visible = true;
				if (!_failedQuestion) {
					_masteryData.Add (_data [_currentQuestion].Skill, false);
				}
				_failedQuestion = true;
				_progressDots.SetStatus (ProgressDotStatus.Incorrect, _currentQuestion);
				StateManager.WaitFor (AudioManager.Play (_incorrect));
				break;
			case 1:
				foreach (IText text in _textWords) {
					// Grays and disables every word except the target, which stays enabled as the
					// only remaining choice.
					if ((string)text.Vars ["word"] != _data [_currentQuestion].TargetWord) {
						text.Gray ();
						text.Disable();
					}
				}
				StateManager.WaitFor (AudioManager.PlayInstruction (_instructions [8]));
				break;
			case 2:
				_smallFrameHi [_selectedIndex].Visible = false;
				break;
			case 3:
				foreach (IText text in _textWords) {
					// Finds the target's text and plays instruction 13 followed by that word's
					// clip; the index stored in Vars picks the matching word list.
					if (Regex.Replace (_data [_currentQuestion].TargetWord, "_", " ").ToLower().Equals(((string)text.Vars ["word"]).ToLower ())) {
						int index = (int)text.Vars ["index"];
						if (index == 0) {
							StateManager.WaitFor (AudioManager.PlayInstruction (InitializeAudioSequence (new IAudio[] {
								_instructions [13],
								_words1[_currentQuestion]
							})));
						}
						if (index == 1) {
							StateManager.WaitFor (AudioManager.PlayInstruction (InitializeAudioSequence (new IAudio[] {
								_instructions [13],
								_words2[_currentQuestion]
							})));
						}
						if (index == 2) {
							StateManager.WaitFor (AudioManager.PlayInstruction (InitializeAudioSequence (new IAudio[] {
								_instructions [13],
								_words3[_currentQuestion]
							})));
						}
					}
				}
				EnableUserInput (15000);
				break;
			default:
				StateManager.RepeatInteraction ();
				break;
			}
		}
		/// <summary>
		/// Handles a target pick, whether on the first try or after wrong picks.
		/// </summary>
		[State(CorrectState)]
		public void Correct()
		{
			switch (StateManager.Interaction) {
			case 0:
				DisableUserInput (true);
				// A white booster bit for a first-try answer, a green one after any wrong pick.
				RewardManager.AddBoosterBit (_failedQuestion ? BoosterBitColor.Green : BoosterBitColor.White);
				_smallFrameHi [_selectedIndex].Visible = true;
				if (!_failedQuestion) {
					_progressDots.SetStatus (ProgressDotStatus.Correct, _currentQuestion);
				}
				StateManager.WaitFor (AudioManager.Play (_correct));
				// The question video is disposed here; the answer video takes its place at the
				// same spot in interactions 1 to 3.
				_cloze.Dispose ();
				break;
			case 1:
				_clozeAnswer = InitializeVideo ("ClozeAnswer" + (_currentQuestion + 1), null, true);
				if (!_failedQuestion) {
					_masteryData.Add (_data [_currentQuestion].Skill, true);
				}
				foreach (IText text in _textWords) {
					text.Disable ();
					if (!Regex.Replace (_data[_currentQuestion].TargetWord, "_", " ").ToLower().Equals(((string)text.Vars ["word"]).ToLower ())) {
						text.Gray ();
					}
				}
				if (!_failedQuestion) {
					_rightAnswers++;
				}
				break;
			case 2:
				_clozeAnswer.Width = VIDEO_WIDTH;
				_clozeAnswer.Height = VIDEO_HEIGHT;
				_clozeAnswer.Location = _videoLoc;
				break;
			case 3:
				StateManager.WaitFor (_clozeAnswer.Play ());
				break;
			case 4:
				_smallFrameHi [_selectedIndex].Visible = false;
				for (int i = 0; i < 3; i++) {
					StateManager.WaitFor (_smallFrameArt [i].FadeIn (300));
				}
				StateManager.WaitFor (_largeFrameArt.FadeIn (300));
				break;
			case 5:
				_clozeAnswer.Dispose ();
				// Advances the question and either loops back to State1 interaction 3 or ends.
				// With 5 questions, finishing question index 4 raises it to 5 and goes to End.
				if (++_currentQuestion < NumberOfQuestions) {
					StateManager.GoToState(1, 3);
				} else {
					StateManager.GoToState(EndState);
				}
				break;
			default:
				StateManager.RepeatInteraction ();
				break;
			}
		}
		[State(EndState)]
		public void End()
		{
			switch (StateManager.Interaction) {
			case 0:
				DisableUserInput (true);
				// Word texts and speakers are disposed before the score texts take their slots.
				foreach (IText text in _textWords) {
					text.Dispose ();
				}
				foreach (IButtonSprite button in _speakers) {
					button.Dispose ();
				}
				_letsgo = InitializeAudio ("VT_letsgo", AudioType.Instruction, AudioRequirement.Required, true);
				_scoreText = InitializeText ("Score", VIDEO_WIDTH, VIDEO_HEIGHT, _videoLoc, null, 40.0, 0, 0, 0, true);
				_scoreText.TextAlignment = TextAlignment.Center;
				_scoreText.VerticalContentAlignment = VerticalContentAlignment.Center;
				_correctText = InitializeText (Convert.ToString (_rightAnswers), WORD_WIDTH, WORD_HEIGHT, _wordLocs [0], null, 40.0, 0, 0, 0, true);
				_correctText.TextAlignment = TextAlignment.Center;
				_correctText.VerticalContentAlignment = VerticalContentAlignment.Center;
				_outOfText = InitializeText ("out of", WORD_WIDTH, WORD_HEIGHT, _wordLocs [1], null, 40.0, 0, 0, 0, true);
				_outOfText.TextAlignment = TextAlignment.Center;
				_outOfText.VerticalContentAlignment = VerticalContentAlignment.Center;
				_totalText = InitializeText (Convert.ToString (NumberOfQuestions), WORD_WIDTH, WORD_HEIGHT, _wordLocs [2], null, 40.0, 0, 0, 0, true);
				_totalText.TextAlignment = TextAlignment.Center;
				_totalText.VerticalContentAlignment = VerticalContentAlignment.Center;
				break;
			case 1:
				for (int i = 0; i < 3; i++) {
					StateManager.WaitFor (_smallFrameArt [i].FadeOut (300));
				}
				StateManager.WaitFor (_largeFrameArt.FadeOut (300));
				break;
			case 2:
				// Speaks the first-try count and then the total; 7 right out of 10 plays VT_10a_7
				// and then VT_score_10.
				StateManager.WaitFor (AudioManager.PlayInstruction (InitializeAudioSequence (new IAudio[] {
					_instruct10 [_rightAnswers],
					_score [NumberOfQuestions - 1]
				})));
				break;
			case 3:
				SetMasteryScoresData (_masteryData);
				// The cast avoids integer division: 8 of 10 gives 0.8 and earns a reward, while 7
				// of 10 gives 0.7 and does not. RandomNumber(0, 7) picks one of the seven reward
				// clips.
				if ((double)_rightAnswers / NumberOfQuestions >= 0.8) {
					StateManager.WaitFor (AudioManager.Play (_reward [RandomNumber (0, 7)]));
				}
				break;
			case 4:
				StateManager.GoToState (ActivityCompleteState);
				break;
			default:
				StateManager.RepeatInteraction ();
				break;
			}
		}
		[State(ActivityCompleteState)]
		public void ActivityComplete()
		{
			switch (StateManager.Interaction) {
			case 0:
				// The LetsGo button flashes while VT_letsgo plays, through the audio event
				// handlers at the end of the class.
				NavBar.EnableButton (NavBarButton.LetsGo, false);
				break;
			case 1:
				StateManager.WaitFor (AudioManager.PlayInstruction (_letsgo));
				NavBar.LegacyShow (false, false);
				EnableUserInput (15000);
				break;
			default:
				StateManager.RepeatInteraction ();
				break;
			}

		}
		/// <summary>
		/// Called once per question from State1 interaction 3; these Add calls are what keep each
		/// word list's positions equal to _currentQuestion.
		/// </summary>
		private void InitQuestionMedia()
		{
			_cloze = InitializeVideo ("Cloze" + (_currentQuestion + 1), null, true);
			// Pressing the video jumps to State11 for a replay; _cloze.Enable is called in State1
			// interaction 11.
			_cloze.PressBegan += (s, e) => StateManager.GoToState(11, 0);
			_words1.Add (InitializeAudio ("Word1." + (_currentQuestion + 1), AudioType.Instruction, AudioRequirement.Required, true));
			_words2.Add (InitializeAudio ("Word2." + (_currentQuestion + 1), AudioType.Instruction, AudioRequirement.Required, true));
			_words3.Add (InitializeAudio ("Word3." + (_currentQuestion + 1), AudioType.Instruction, AudioRequirement.Required, true));
		}
		/// <summary>
		/// Returns a value from min up to, but not including, max.
		/// </summary>
		private static int RandomNumber(int min, int max){
			Random x = new Random ();
			return x.Next (min, max);
		}
		/// <summary>
		/// Rebuilds the three answer texts for the current question and wires their press handlers;
		/// word 0 is always the target, so only its handler leads to CorrectState.
		/// </summary>
		private void SetTextWords()
		{
			if (_textWords != null) {
				foreach (IText text in _textWords) {
					text.Dispose();
				}
			}
			_textWords = new List<IText> ();
			_shuffleArray = Shuffle ();
			// Starts high and keeps the smallest fitted font size, so all three words share it;
			// fits of 36, 40 and 28 leave all three at 28.
			double num = 10000;
			for (int i = 0; i < 3; i++){
				string word = GetWordByIndex(i);
				_textWords.Add(InitializeText(word, WORD_WIDTH, WORD_HEIGHT, 
					_wordLocs [_shuffleArray [i]], null, 40, 0, 0, 0, false));
				_textWords[i].TextAlignment = TextAlignment.Center;
				_textWords[i].VerticalContentAlignment = VerticalContentAlignment.Center;
				double textsize = _textWords[i].FitTextToWidth (WORD_WIDTH);
				if (num > textsize) {
					num = textsize;
				}
				_textWords[i].Vars["word"] = word;
				_textWords[i].Vars["index"] = i;
				int x1 = i;
				// x1 is a per-pass copy of i, so each handler keeps its own choice; a lambda that
				// used i directly would see 3 once the loop ends. Handlers are added to the
				// speaker buttons on the first question only, and they read the current question
				// and shuffle when pressed.
				if (_currentQuestion == 0) {
					_speakers[i].PressBegan += delegate (object sender, PressEventArgs e) {
						PlayIndex (GetIndex (x1), false);
					};
				}
				if (i == 0) {
					_textWords [i].Pressed += delegate (object sender, PressEventArgs e) {
						// Stores the word's screen slot so that the Correct or Wrong state can
						// highlight the frame over that slot.
						_selectedIndex = _shuffleArray [x1];
						StateManager.GoToState (CorrectState);
					};
				} else {
					// A distractor pick disables user input at once, before the state change.
					_textWords [i].Pressed += delegate (object sender, PressEventArgs e) {
						UserInput.Disable ();
						_selectedIndex = _shuffleArray [x1];
						StateManager.GoToState (WrongState);
					};
				}
			}
			for (int j = 0; j < 3; j++){
				_textWords[j].FontSize = num;
				_textWords[j].TextAlignment = TextAlignment.Center;
			}
		}
		/// <summary>
		/// Word index 0 is the target and 1 is the first distractor; any other index gives the
		/// second distractor.
		/// </summary>
		private string GetWordByIndex(int index)
		{
			if (index == 0) {
				return _data [_currentQuestion].TargetWord;
			}
			if (index == 1) {
				return _data [_currentQuestion].Distractor1;
			}
			return _data [_currentQuestion].Distractor2;
		}
		/// <summary>
		/// Builds a random permutation of 0 to 2 by taking a random remaining value on each pass:
		/// drawing positions 1, 0, 0 from [0, 1, 2] yields {1, 0, 2}.
		/// </summary>
		private static int[] Shuffle()
		{
			List<int> list = new List<int> (new int[] {
				0,
				1,
				2
			});;
			int[] result = new int[3];
			for (int i = 0; i < 3; i++) {
				result [i] = list [RandomNumber (0, 3 - i)];
				list.Remove (result [i]);
			}
			return result;
		}
		/// <summary>
		/// Plays the clip for word index i of the current question; with wait false the state does
		/// not wait on it, as for speaker presses, and an index outside 0 to 2, such as -1 from
		/// GetIndex, plays nothing.
		/// </summary>
		private void PlayIndex(int i, bool wait = true)
		{
			switch (i) {
			case 0:
				if (!wait) {
					AudioManager.Play (_words1 [_currentQuestion]);
					return;
				}
				StateManager.WaitFor (AudioManager.Play (_words1 [_currentQuestion]));
				break;
			case 1:
				if (!wait) {
					AudioManager.Play (_words2 [_currentQuestion]);
					return;
				}
				StateManager.WaitFor (AudioManager.Play (_words2 [_currentQuestion]));
				break;
			case 2:
				if (!wait) {
					AudioManager.Play (_words3 [_currentQuestion]);
					return;
				}
				StateManager.WaitFor (AudioManager.Play (_words3 [_currentQuestion]));
				break;
			}
		}
		/// <summary>
		/// Inverts _shuffleArray by returning the word index shown in screen slot x, or -1 when no
		/// word maps to that slot.
		/// </summary>
		private int GetIndex(int x)
		{
			for (int i = 0; i < 3; i++) {
				if (_shuffleArray [i] == x) {
					return i;
				}
			}
			return -1;
		}
        /// <summary>
        /// Starts LetsGo flashing when the VT_letsgo clip begins, matched by audio name; the stop
        /// handler below ends it.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            if (e.AudioRecord.Name == "VT_letsgo")
            {
                NavBar.StartFlashing(NavBarButton.LetsGo);
            }
        }
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
			if (e.AudioRecord.Name == "VT_letsgo")
			{
				NavBar.StopFlashing(NavBarButton.LetsGo);
			}
        }
    }
}
