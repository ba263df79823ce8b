/*
 * Runs a Spanish multiple-choice reading activity as a state machine: StateManager selects one of
 * the [State] methods, and each method switches on the current interaction step, with any step it
 * does not handle calling RepeatInteraction. Intro builds a themed scene, slides three answer
 * boxes in from the right and plays instructions. Question then loads the current question's audio
 * and enables input. Selecting a box and pressing Done routes to Correct, FirstIncorrect or
 * SecondIncorrect. _numTries, reset for each question, sets both the feedback audio and the score.
 * After the last question, Reward shows the score and saves per-skill mastery results.
 */
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using System;
using System.Collections.Generic;

namespace Imagine.Activities.ConectandoLaLectura
{
	// POSITIVE REINFORCEMENT ACTIVITY: SPANISH
	[ProductFeature(Product.Imagine_018_2018)]
	[ActivityVisibility(ReleaseLevel.Unfinished_018_2018)]
	[ActivitySequenceName("EvaluaciónOpciónMúltiple")]
	public partial class ConectandoLaLectura : Activity
	{
		// CONSTANTS
		protected const int Intro = 1;
		protected const int Question = 2;
		protected const int Correct = 3;
		protected const int FirstIncorrect = 4;
		protected const int SecondIncorrect = 5;
		protected const int Reward = 6;
		/// <summary>
		/// Font size applied to the question text and to all three option texts.
		/// </summary>
		protected const int FontSize = 35; 
		private readonly Point _doneButtonPoint;
		private readonly Point _questionBoxPoint;
		/// <summary>
		/// Visible answer slots, used when boxes are reshuffled for every question after the first.
		/// </summary>
		private readonly Point[] _targetBoxPoints;
		/// <summary>
		/// Off-screen slots, each 800 px to the right of a visible slot, so the Slide step lands
		/// the boxes on the visible row.
		/// </summary>
		private readonly Point[] _targetBoxStartingPoints;

		/// <summary>
		/// POSITIVE REINFORCEMENT ACTIVITY: SPANISH.
		/// </summary>
		public ConectandoLaLectura(ActivityDependencies dependencies, 
			ISpanishRewardScreenFactory spanishRewardScreen, 
			IProgressDotsFactory progressDots)
			: base(dependencies)
		{
			_doneButtonPoint = new Point(365, 475);
			_questionBoxPoint = new Point(30, 90);
			_targetBoxPoints = new Point[]
			{
				new Point(30, 250),
				new Point(280, 250),
				new Point(530, 250)
			};
			_targetBoxStartingPoints = new Point[]
			{
				new Point(830, 250),
				new Point(1080, 250),
				new Point(1330, 250)
			};
			// The dataset is loaded in the constructor so that Init can already read the question
			// count.
			_dataProvider = new ConectandoLaLecturaDataProvider(DynamicDataProvider);
			_datasetData = _dataProvider.GetDatasetData(DataSet);
			_rewardScreenFactory = spanishRewardScreen;
			_progressDotsFactory = progressDots;

			// Registers the reward screen's media load with StateManager before the activity
			// proceeds.
			StateManager.WaitFor(AddMediaFromAnotherMediaSet("Component_SpanishRewardScreen"));
		}

		protected override void Init()
		{
			// Sets the number of progress dots and the end test in Correct_State.Finish.
			_numTotalQuestions = _datasetData.Questions.Count;
			_targetBoxes = new List<IButtonSprite>();
			_targetText = new List<IText>();

			// Maps skill name to whether a question for that skill was answered on the first try;
			// a later question with the same skill overwrites the earlier value.
			_scoring = new Dictionary<string, bool>();
		}
		#region States

		// INTRO
		[State(Intro)]
		public void IntroState()
		{
			switch ((Intro_State)StateManager.Interaction)
			{
				case Intro_State.Load:
					string bgImageSet = "balloon";
					// Theme comes from DataSet mod 3. For example, 4 gives 1 (balloon), 5 gives 2
					// (beach) and 6 gives 0 (dino).
					if (DataSet % 3 == 2)
					{
						bgImageSet = "beach";
					}
					else if (DataSet % 3 == 0)
					{
						bgImageSet = "dino";
					}
					_background = InitializeGraphic(bgImageSet + "_bg");
					_dimDoneButton = InitializeButtonSprite(bgImageSet + "_btn_done_dim");
					_doneButton = InitializeButtonSprite(bgImageSet + "_btn_done",
						bgImageSet + "_btn_done_hi",
						bgImageSet + "_btn_done_hi");
					_targetBoxName = bgImageSet + "_targetbox";
					_targetBoxHiName = bgImageSet + "_targetbox_hi";
					_questionBoxName = bgImageSet + "_questionbox";
					_questionBoxHiName = bgImageSet + "_questionbox_hi";
					_questionBox = InitializeButtonSprite(_questionBoxName,
						_questionBoxHiName,
						_questionBoxHiName);
					_questionText = InitializeText("");
					// Exactly three boxes and texts are created, filled from question 0's options
					// 0 to 2, so every question needs at least three options.
					for (int i = 0; i < 3; i++)
					{
						var targetBox = InitializeButtonSprite(_targetBoxName, _targetBoxHiName, _targetBoxHiName);
						_targetBoxes.Add(targetBox);
						var targetText = InitializeText(_datasetData.Questions[_currQuestion].Options[i].OptionText);
						_targetText.Add(targetText);
					}

					_instruct1 = InitializeAudio("CDMC_line_1");
					_instruct2 = InitializeAudio("CDMC_line_3");
					_incorrectAudio = InitializeAudio("incorrect_sfx", AudioType.Sfx);

					// Set Events
					_doneButton.Pressed += DoneButtonOnPressed;
					break;
				case Intro_State.Start:
					// Sets the trimmed question text and the option texts for question 0 before
					// anything is shown.
					UpdateText();

					_background.Location = Point.Origin;
					_doneButton.Location = _doneButtonPoint;
					_dimDoneButton.Location = _doneButtonPoint;
					_doneButton.Visible = false;

					_questionBox.Location = _questionBoxPoint;
					_questionBox.Pressed += QuestionBoxOnPressBegan;
					// The box starts transparent so the Intro step can fade it in.
					_questionBox.Opacity = 0;
					_questionText.Opacity = 0;
					_questionText.ChangeParentTo(_questionBox, false);
					_questionText.FontSize = FontSize;
					_questionText.CenterOnParent();

					// Shuffles the starting slots in place so box 0, which the code treats as the
					// correct answer, starts at a random position.
					_targetBoxStartingPoints.Shuffle(RandomFactory);
					for (int i = 0; i < _targetBoxes.Count; i++)
					{
						_targetBoxes[i].Location = _targetBoxStartingPoints[i];
						// Press handlers are attached once here, and the same three boxes are
						// reused for every question.
						_targetBoxes[i].Pressed += TargetBoxOnPressed;
					}

					for (int i = 0; i < _targetText.Count; i++)
					{
						_targetText[i].FontSize = FontSize;
						// Text i is parented to box i, so moving box i also moves its text. Box 0
						// therefore always shows Options[0].
						_targetText[i].ChangeParentTo(_targetBoxes[i], false);
						_targetText[i].CenterOnParent();
					}
					_progressDots = _progressDotsFactory.Create(_numTotalQuestions);

					// Progress dots must finish downloading before the Intro step runs.
					StateManager.WaitFor(_progressDots.Download());
					break;
				case Intro_State.Intro:
					StateManager.WaitFor(_questionBox.FadeIn());
					break;
				case Intro_State.Slide:
					for (int i = 0; i < _targetBoxes.Count; i++)
					{
						// Each box moves to its starting X minus 800. For example, 1080 becomes
						// 280, one of the visible slots.
						StateManager.WaitFor(_targetBoxes[i].MoveTo(new Point(_targetBoxStartingPoints[i].X - 800, _targetBoxStartingPoints[i].Y)));
					}
					break;
				case Intro_State.PlayAudio1:
					_progressDots.Initialize();
					// Dots sit at y 555 during play and move to 475 on the reward screen.
					_progressDots.CenterOnScreenAtY(555);
					NavBar.LegacyShow();
					StateManager.WaitFor(AudioManager.Play(_instruct1));
					break;
				case Intro_State.PlayAudio2:
					StateManager.WaitFor(AudioManager.Play(_instruct2));
					break;
				case Intro_State.Finish:
					StateManager.GoToState(Question);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		// QUESTION
		[State(Question)]
		public void QuestionState()
		{
			switch ((Question_State)StateManager.Interaction)
			{
				case Question_State.Load:
					// Shuffle the targets and re-set the text
					if (_currQuestion > 0)
					{
						// The first question was already laid out by Intro. Later questions
						// reshuffle into the visible slots, clear gray from boxes rejected on the
						// previous question, and reload the text.
						ShuffleTargetBoxes();
						UpdateText();
					}

					// Counts wrong Done presses on this question: 0 is the first try, 1 follows
					// one miss and 2 follows two.
					_numTries = 0;
					_questionAudio = InitializeAudio(_datasetData.Questions[_currQuestion].QuestionAudio);
					// Answer audio comes from Options[0], the option the code treats as correct.
					_answerAudio = InitializeAudio(_datasetData.Questions[_currQuestion].Options[0].OptionAudio, AudioType.Dialogue);
					// The clip name uses the 1-based question number, so index 2 loads "sound3".
					_soundAudio = InitializeAudio("sound" + (_currQuestion + 1), AudioType.Dialogue);
					_questionAudioSequence = InitializeAudioSequence(_questionAudio, _soundAudio);

					_doneButton.Visible = false;
					break;
				case Question_State.Start:
					// A new sequence is created for each question in Load, so its handlers are
					// attached again here.
					_questionAudioSequence.Started += QuestionAudioSequenceOnStarted;
					_questionAudioSequence.Stopped += QuestionAudioSequenceOnStopped;
					break;
				case Question_State.Intro:
					// Call into question that shows instructions, and highlights the question box
					_questionBox.Highlight();
					StateManager.WaitFor(AudioManager.PlayInstruction(_questionAudioSequence));
					break;
				case Question_State.Finish:
					// Unhighlight, enable the target boxes, enable the question box, enable user input
					_questionBox.Unhighlight();
					foreach (var targetBox in _targetBoxes)
					{
						// Boxes are enabled only once the question audio finishes, so no answer
						// can be chosen during it.
						targetBox.Enable();
					}
					_questionBox.Enable();
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		// CORRECT
		[State(Correct)]
		public void CorrectState()
		{
			switch ((Correct_State)StateManager.Interaction)
			{
				case Correct_State.Load:
					DisableUserInput();
					_questionBox.Disable();

					// Box 0 is the correct box and is highlighted when it was selected, so its
					// highlight is cleared here.
					_targetBoxes[0].Unhighlight();
					foreach (var targetBox in _targetBoxes)
					{
						targetBox.Disable();
					}
					// Only a first-try answer earns a point, a CorrectFirstTry dot and a true
					// skill score. One miss plays a different praise line. Two misses play only
					// the sound and, optionally, the answer. RepeatTargetWord receives the 1-based
					// question number.
					if (_numTries == 0)
					{
						_numPoints++;
						_progressDots.SetStatus(ProgressDotStatus.CorrectFirstTry, _currQuestion);

						if (_dataProvider.RepeatTargetWord(DataSet, _currQuestion + 1))
						{
							_rewardAudio = InitializeAudioSequence(InitializeAudio("CDMC_line_5"), _soundAudio, _answerAudio);
						}
						else
						{
							_rewardAudio = InitializeAudioSequence(InitializeAudio("CDMC_line_5"), _soundAudio);
						}
						_scoring[_datasetData.Questions[_currQuestion].SkillName] = true;
					}
					else if (_numTries == 1)
					{
						if (_dataProvider.RepeatTargetWord(DataSet, _currQuestion + 1))
						{
							_rewardAudio = InitializeAudioSequence(InitializeAudio("CDMC_line_6"), _soundAudio, _answerAudio);
						}
						else
						{
							_rewardAudio = InitializeAudioSequence(InitializeAudio("CDMC_line_6"), _soundAudio);
						}
						_scoring[_datasetData.Questions[_currQuestion].SkillName] = false;
					}
					else
					{
						if (_dataProvider.RepeatTargetWord(DataSet, _currQuestion + 1))
						{
							_rewardAudio = InitializeAudioSequence(_soundAudio, _answerAudio);
						}
						else
						{
							_rewardAudio = InitializeAudioSequence(_soundAudio);
						}
						_scoring[_datasetData.Questions[_currQuestion].SkillName] = false;
					}
					break;
				case Correct_State.Intro:
					StateManager.WaitFor(AudioManager.Play(_rewardAudio));
					break;
				case Correct_State.Finish:
					// With 5 questions, finishing index 4 sets _currQuestion to 5. Since 5 is not
					// less than 5, the activity goes to Reward.
					_currQuestion++;
					StateManager.GoToState(_currQuestion < _numTotalQuestions ? Question : Reward);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		// FIRST INCORRECT
		[State(FirstIncorrect)]
		public void FirstIncorrectState()
		{
			switch ((FirstIncorrect_State)StateManager.Interaction)
			{
				case FirstIncorrect_State.Load:
					_doneButton.Visible = false;

					// The dot is marked as a first-try miss here. Correct sets the dot only when
					// _numTries is 0, so it is not changed later.
					_progressDots.SetStatus(ProgressDotStatus.IncorrectFirstTry, _currQuestion);

					// _numTries becomes 1, so the next wrong Done goes to SecondIncorrect.
					_numTries++;
					DisableUserInput();
					_questionBox.Disable();

					// Reuses _instruct1 for the feedback line, replacing the intro clip.
					_instruct1 = InitializeAudio("CDMC_line_7");
					break;
				case FirstIncorrect_State.Intro:
					StateManager.WaitFor(AudioManager.Play(_instruct1));
					break;
				case FirstIncorrect_State.Finish:
					StateManager.WaitFor(AudioManager.PlayInstruction(_questionAudioSequence));
					break;
				case FirstIncorrect_State.Reminder:
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		// SECOND INCORRECT
		[State(SecondIncorrect)]
		public void SecondIncorrectState()
		{
			switch ((SecondIncorrect_State)StateManager.Interaction)
			{
				case SecondIncorrect_State.Load:
					_doneButton.Visible = false;
					_doneButton.Disable();
					// _numTries becomes 2. From then on, pressing box 0 goes straight to Correct
					// without pressing Done.
					_numTries++;
					DisableUserInput();

					_instruct1 = InitializeAudio("CDMC_line_9");
					_instruct2 = InitializeAudio("CDMC_line_10");
					break;
				case SecondIncorrect_State.Intro:
					// Box 0 flashes to show the answer. TargetBoxOnPressed stops the flashing when
					// it is pressed.
					_targetBoxes[0].StartFlashing();
					StateManager.WaitFor(AudioManager.Play(_instruct1));
					break;
				case SecondIncorrect_State.Finish:
					AudioManager.PlayInstruction(_instruct2);
					break;
				case SecondIncorrect_State.Reminder:
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		// REWARD
		[State(Reward)]
		public void RewardState()
		{
			switch ((Reward_State)StateManager.Interaction)
			{
				case Reward_State.Load:
					DisableUserInput();

					_instruct1 = InitializeAudio("CDMC_line_14");
					_instruct2 = InitializeAudio("CDMC_line_17");
					// The reward screen is built from first-try points out of the total question
					// count, and its download is awaited.
					_rewardScreen = _rewardScreenFactory.Create(MediaSet, _numPoints, _numTotalQuestions, true);

					StateManager.WaitFor(_rewardScreen.Download());
					break;
				case Reward_State.Start:
					StateManager.WaitFor(AudioManager.Play(_instruct1));
					break;
				case Reward_State.Intro:
					_rewardScreen.Show();
					_progressDots.CenterOnScreenAtY(475);
					NavBar.LegacyShow();
					StateManager.WaitFor(AudioManager.Play(_rewardScreen.PlayAudio()));
					break;
				case Reward_State.PlayAudio1:
					NavBar.EnableButton(NavBarButton.StartArrow, false);
					NavBar.LegacyShow();
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2));
					// Submits the per-skill results gathered in _scoring.
					SetMasteryScoresData(_scoring);
					break;
				case Reward_State.Finish:
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
#endregion
		#region Events

		/// <summary>
		/// Clears every highlight, then highlights the pressed box and records its position in
		/// _targetBoxes as the selection. Index 0 is the correct box. On the third attempt
		/// (_numTries 2), choosing box 0 goes to Correct at once and hides Done.
		/// </summary>
		private void TargetBoxOnPressed(object sender, PressEventArgs pressEventArgs)
		{
			int index = 0;
			foreach (var targetBox in _targetBoxes)
			{
				targetBox.Unhighlight();
				if (sender == targetBox)
				{
					if (targetBox.IsFlashing)
					{
						targetBox.StopFlashing();
					}
					targetBox.Highlight();
					_selectedAnswerIndex = index;

					_doneButton.Visible = true;
					_doneButton.Enable();
					_lastClickedBox = targetBox;
				}
				index++;
			}
			if (_selectedAnswerIndex == 0 && _numTries == 2)
			{
				_doneButton.Visible = false;
				_doneButton.Disable();
				StateManager.GoToState(Correct);
			}
		}

		private void QuestionAudioSequenceOnStopped(object sender, AudioSequenceEventArgs audioSequenceEventArgs)
		{
			_questionBox.Unhighlight();
		}

		private void QuestionAudioSequenceOnStarted(object sender, AudioSequenceEventArgs audioSequenceEventArgs)
		{
			_questionBox.Highlight();
		}

		private void QuestionBoxOnPressBegan(object sender, PressEventArgs pressEventArgs)
		{
			_questionBox.Highlight();
			AudioManager.Play(_questionAudioSequence);
		}

		/// <summary>
		/// Compares the last pressed box with box 0. A wrong choice is grayed and disabled so it
		/// cannot be picked again, and _numTries decides the next state: 0 goes to FirstIncorrect
		/// and 1 goes to SecondIncorrect.
		/// </summary>
		private void DoneButtonOnPressed(object sender, PressEventArgs pressEventArgs)
		{
			if (_targetBoxes[0] == _lastClickedBox)
			{
				StateManager.GoToState(Correct);
			}
			else
			{
				_targetBoxes[_selectedAnswerIndex].Disable();
				_targetBoxes[_selectedAnswerIndex].Gray();

				AudioManager.PlaySfx(_incorrectAudio, 0.5f);
				StateManager.GoToState(_numTries == 1 ? SecondIncorrect : FirstIncorrect);
			}
		}
		#endregion
		public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
		{
			string name = e.Audio.AudioName;
			if (name == "CDMC_line_3")
			{
				_doneButton.Visible = true;
				_doneButton.StartFlashing();
			}
			else if (name == "CDMC_line_17")
			{
				NavBar.StartFlashing(NavBarButton.StartArrow);
			}
		}

		public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
		{
			string name = e.Audio.AudioName;
			if (name == "CDMC_line_3")
			{
				// Hides Done again once the intro demonstration ends. TargetBoxOnPressed shows it
				// when a box is picked.
				_doneButton.StopFlashing();
				_doneButton.Visible = false;
			}
			else if (name == "CDMC_line_17")
			{
				NavBar.StopFlashing(NavBarButton.StartArrow);
			}
		}

		/// <summary>
		/// Cuts the question text at its last '(' and drops the rest. For example, "¿Qué es?
		/// (gato)" becomes "¿Qué es? ". Every question text must contain '(', because a missing one
		/// makes LastIndexOf return -1 and Substring throw.
		/// </summary>
		private void UpdateText()
		{
			// Need to remove the word from the question text
			int index = _datasetData.Questions[_currQuestion].QuestionText.LastIndexOf('(');
			string textQuestion = _datasetData.Questions[_currQuestion].QuestionText.Substring(0, index);
			_questionText.SetText(textQuestion);
			for (int i = 0; i < 3; i++)
			{
				_targetText[i].SetText(_datasetData.Questions[_currQuestion].Options[i].OptionText);
			}
		}

		/// <summary>
		/// Shuffles the visible slots in place and moves each box there. The texts follow because
		/// they are parented to the boxes.
		/// </summary>
		private void ShuffleTargetBoxes()
		{
			_targetBoxPoints.Shuffle(RandomFactory);
			for (int i = 0; i < _targetBoxes.Count; i++)
			{
				_targetBoxes[i].Location = _targetBoxPoints[i];
				_targetBoxes[i].Ungray();
			}
		}

		//Properties
		#region Test Properties
		protected IButtonSprite test_doneButton
		{
			// Read-only accessors that expose internal sprites and counters to derived test
			// classes.
			get
			{
				return _doneButton;
			}
		}

		protected IButtonSprite test_questionBox
		{
			get
			{
				return _questionBox;
			}
		}

		protected List<IButtonSprite> test_targetBoxes
		{
			get
			{
				return _targetBoxes;
			}
		}

		protected List<IText> test_targetText
		{
			get
			{
				return _targetText;
			}
		}

		protected int test_numTotalQuestions
		{
			get
			{
				return _numTotalQuestions;
			}
		}

		protected int test_currQuestion
		{
			get
			{
				return _currQuestion;
			}
		}

		#endregion
		#region Variables

		/// <summary>
		/// Read-only dataset, loaded once in the constructor and read by index through
		/// _currQuestion.
		/// </summary>
		private readonly ConectandoLaLecturaDatasetData _datasetData;

		#endregion

		private ConectandoLaLecturaDataProvider _dataProvider;
		private IAudio _instruct1;
		private IAudio _instruct2;
		private IAudio _questionAudio;
		private IAudio _incorrectAudio;
		private IAudio _answerAudio;
		private IAudio _soundAudio;

		private AudioSequence _rewardAudio;
		private AudioSequence _questionAudioSequence;
		private IGraphic _background;

		private IButtonSprite _doneButton;
		private IButtonSprite _dimDoneButton;

		private IButtonSprite _questionBox;
		private IButtonSprite _lastClickedBox;
		private List<IButtonSprite> _targetBoxes;
		private List<IText> _targetText;

		private string _questionBoxName;
		private string _questionBoxHiName;
		private string _targetBoxName;
		private string _targetBoxHiName;

		private int _numTotalQuestions = 0;
		private int _currQuestion = 0;
		private int _numTries = 0;
		private int _numPoints = 0;
		/// <summary>
		/// Position in _targetBoxes of the last pressed box, where 0 means correct. It keeps its
		/// value until another box is pressed.
		/// </summary>
		private int _selectedAnswerIndex;
		private IText _questionText;
		private Dictionary<string, bool> _scoring;

		private ISpanishRewardScreen _rewardScreen;
		private readonly ISpanishRewardScreenFactory _rewardScreenFactory;
		private readonly IProgressDotsFactory _progressDotsFactory;
		private IProgressDots _progressDots;
	}
}
