using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Effects;
using QuaviTix.Extensions;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using AudioType = Imagine.Interface.Enum.AudioType;

namespace Imagine.Activities.MegaMazels
{
	[ActivitySequenceName("SpaceAce")]
	[ProductFeature(Product.SuccessMaker)]
	[ActivityVisibility(ReleaseLevel.Beta, ReleaseVisibility.Internal)]
	public class MegaMazels : Activity
	{
		#region Private Members

		#region Immutable Members

		private const string SilentOpenTag = "<#>";
		private const string SilentCloseTag = "</#>";

		// Number of mazels needed for one Mega Mazel
		protected const int NumMazelsForMega = 22;

		private readonly FillEffect _greenFillEffect;
		protected readonly FillEffect _whiteFillEffect;
		private readonly Color _greenHighlightColor = new Color(116, 192, 77);
		protected readonly Color _orangeHighlightColor = new Color(236, 104, 0);
		protected readonly Point _targetPoint = new Point(400.0, 280.0);

		// Names of all Mazels in the system.
		protected string[] _mazelNames = new string[0];

		// Names of all Mega Mazels in the system.
		private string[] _megaMazelNames = new string[0];

		#endregion


		#endregion

		#region Protected Members

		protected bool _highlightSllyablesAtBeginning = true;

		protected bool _playIntroInstruction = true;

		protected bool _activityUsesTutorial = true;

		protected bool _activityUsesTranslation = true;

		// State the syllable highlighting occurs in
		protected int _highlightSllyableState = BlendingState;

		// Interaction the syllable highlighting begins
		protected int _highlightSllyableInteraction = 5;

		// Countdown between each syllable highlight
		protected int _highlightSllyableTime = 1000;

		protected int _numMazelOptions = 3;

		// How much pixels there should be between the choices, and how far the choices should be 
		// offset from the top of the screen.
		protected int _choicePixelBuffer = 150;
		protected int _choiceYPixelStart = 85;

		// The names of the skills mastered or not mastered in this activity, used to determine the skill mastery percentage for this activity
		protected readonly Dictionary<string, bool> _masteryData = new Dictionary<string, bool>();

		protected int WaitTime = 3000;

		protected string _generalInstructAudioName = "instruct12";

		#region Data

		protected MegaMazelsData[] _data;

		// Keeps track of the syllable indexing
		private readonly Dictionary<string, int> _syllableCount = new Dictionary<string, int>();

		// Data counter
		protected int _wordCounter = 1;

		// The name of the read word audio file
		protected string _readWordAudioName = "instruct2";

		// Represents the chosen mazel list.
		protected readonly List<Mazel> _mazelChoices = new List<Mazel>(3);

		// Keep track of the words that the student masters. (The first time that the student sees it)
		private readonly List<string> _masteredWords = new List<string>();

		// Determines whether or not the words should be highlights as the audio is playing
		protected bool _highlightSllyablesOnIncorrect;

		// The name of the correct answer audio
		protected string _correctAnswerAudioName = "Instruct5";

		#endregion

		#region Mazels

		private int _mazelsEarned;

		private readonly string[] _mazelsEarnedNames;

		// The Mega mazels.
		private int _megaMazelsEarned;

		// The names of the Mega mazels used.
		private readonly string[] _megaMazelsEarnedNames;

		// All of the Mega Mazels the student has built so far
		private readonly List<Mazel> _megaMazelsInEnvironment = new List<Mazel>();

		// All of the mazels the student has built so far
		private readonly List<Mazel> _mazelsInEnvironment = new List<Mazel>();

		// Mazels earned during this session
		private readonly List<Mazel> _newMazelsInEnvironment = new List<Mazel>();

		#endregion

		#region activity separators

		private IProgressDots _progressDots;

		private readonly IProgressDotsFactory _progressDotsFactory;

		#endregion

		protected string _letsGoAudioName = "instruct4";

		#endregion

		#region Constructor

		public MegaMazels(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory)
			: base(dependencies)
		{
			// set up the word data
			InitializeData();

			// Progress dots
			_progressDotsFactory = progressDotsFactory;

			// Student mode
			if (IsStudentMode)
			{
				_mazelsEarned = int.Parse(GetActivitySpecific("MazelsEarned", "0"));
				_megaMazelsEarned = int.Parse(GetActivitySpecific("MegaMazelsEarned", "0"));

				// This must run before the name arrays are sized, because it changes both counts.
				FixOverachieverMazels();

				// Empty entries are dropped, so an empty or missing saved value gives zero names
				// rather than one blank name.
				string[] mazelNames = GetActivitySpecific("MazelsEarnedNames", string.Empty).Split(new [] { "," }, StringSplitOptions.RemoveEmptyEntries);
				_mazelsEarnedNames = new string[mazelNames.Length];
				for (int i = 0; i < _mazelsEarnedNames.Length; i++)
					if (i < mazelNames.Length)
						_mazelsEarnedNames[i] = mazelNames[i];
					else
						_mazelsEarnedNames[i] = _mazelNames[(i).Clamp(0, _mazelNames.Length - 1)];

				string[] megaMazelNames = GetActivitySpecific("MegaMazelsEarnedNames", string.Empty).Split(new [] { "," }, StringSplitOptions.RemoveEmptyEntries);
				// The array is sized by the saved count, not by the saved names. Slots with no
				// saved name are filled from the full list, with the index clamped into its range.
				_megaMazelsEarnedNames = new string[_megaMazelsEarned];
				for (int i = 0; i < _megaMazelsEarnedNames.Length; i++)
					if (i < megaMazelNames.Length)
						_megaMazelsEarnedNames[i] = megaMazelNames[i];
					else
						_megaMazelsEarnedNames[i] = _megaMazelNames[i.Clamp(0, _megaMazelNames.Length - 1)];
			}

			// Teacher mode
			else
			{
				// Teacher mode defaults to two mazels per earlier data set, wrapped at a full Mega
				// Mazel: DataSet 5 gives (5 - 1) * 2 = 8, and DataSet 13 gives 24 % 22 = 2.
				_mazelsEarned = (int.Parse(GetActivitySpecific("MazelsEarned", ((DataSet - 1) * 2).ToString(CultureInfo.InvariantCulture))) % NumMazelsForMega);
				// Integer division gives one Mega Mazel per 11 earlier data sets: DataSet 23 gives
				// 22 / 11 = 2, and DataSet 11 gives 0.
				_megaMazelsEarned = int.Parse(GetActivitySpecific("MegaMazelsEarned", Convert.ToInt32((DataSet - 1) / 11).ToString(CultureInfo.InvariantCulture)));

				FixOverachieverMazels();

				// Randomly pick 'mazelsEarned' mazels from the _mazelNames
				List<int> randomize = Enumerable.Range(0, _mazelsEarned).ToList();
				randomize.Shuffle(RandomFactory);

				_mazelsEarnedNames = new string[_mazelsEarned];
				for (int i = 0; i < _mazelsEarnedNames.Length; i++)
					_mazelsEarnedNames[i] = _mazelNames[randomize[i]];

				// Now get the Mega mazels
				randomize = Enumerable.Range(0, _megaMazelsEarned).ToList();
				randomize.Shuffle(RandomFactory);

				_megaMazelsEarnedNames = new string[_megaMazelsEarned];
				for (int i = 0; i < _megaMazelsEarnedNames.Length; i++)
					_megaMazelsEarnedNames[i] = _megaMazelNames[randomize[i]];
			}

			// Set up fill effects
			_greenFillEffect = new FillEffect
			{
				FillColor = _greenHighlightColor
			};

			_whiteFillEffect = new FillEffect
			{
				FillColor = Colors.White
			};
		}

		// If there are too many megaMazelsEarned, add the number of mazels for each over-earned Mega Mazel
		private void FixOverachieverMazels()
		{
			// Each Mega Mazel beyond the number of known Mega Mazel names is turned back into 22
			// regular mazels. With 9 earned and 7 names, two are over, so 44 mazels are added and
			// the count is capped at 7.
			for (int i = _megaMazelsEarned; i > _megaMazelNames.Length; --i)
				_mazelsEarned += NumMazelsForMega;
			_megaMazelsEarned = Math.Min(_megaMazelsEarned, _megaMazelNames.Length);
		}

		#endregion

		#region Abstract Methods

		/// <summary>
		/// Use in the derived classes to set up their own data sets.
		/// </summary>
		protected virtual void InitializeData()
		{
			MegaMazelsDataProvider provider = GetDataProvider();

			_data = provider.GetWordsForDataSet(DataSet);
			_normalMazelPositions = provider.NormalMazelPositions;
			_megaMazelPositions = provider.MegaMazelPositions;
			_mazelNames = provider.MazelNames;
            _megaMazelNames = provider.MegaMazelNames;
		}

		protected virtual MegaMazelsDataProvider GetDataProvider()
		{
			return new MegaMazelsDataProvider(DynamicDataProvider);
		}

		// Used to test the private member of the class
		protected MegaMazelsData[] Test_Data { get { return _data; } }
		protected MegaMazelsData Test_CurrentWordData { get { return _currentWordData; } }
		protected Mazel Test_SelectedMazel { get { return _selectedMazel; } }
		protected IGraphic Test_Target { get { return _target; } }
		protected List<Mazel> Test_MazelChoices { get { return _mazelChoices; } }
		protected int Test_mazelsEared { get { return _mazelsEarned; } }
		protected int Test_megaMazelsEarned { get { return _megaMazelsEarned; } }
		protected int Test_overallIncorrectCount { get { return _overallIncorrectCount; } }
		#endregion

		#region states

		protected const int IntroductionState = 1;

		#region Image paths

		// Title screen
		private IGraphic _titleScreen;
		private IGraphic _background;

		// Main display
		private IGraphic _mazelSection;
		private IGraphic _wordBox;

		#endregion

		#region Audio paths

		// Introduction audios
		private IAudio _intro;
		protected IAudio _instruct1;

		#endregion

		#region initialization methods

		[State(IntroductionState)]
		public void State1_Introduction()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// One progress dot is created per word in the data set.
					_progressDots = _progressDotsFactory.Create(_data.Length, 5);
					StateManager.WaitFor(_progressDots.Download());
					_background = InitializeGraphic("background");
					_mazelSection = InitializeGraphic("mazel_section");
					_wordBox = InitializeGraphic("word_box");
					_titleScreen = InitializeGraphic("title_screen");
					InitializeIntroAudios();
					_intro = InitializeAudio("intro", AudioType.VO, AudioRequirement.Optional);
					break;
				case 1:
					InitializeProgressDots();
					_titleScreen.Location = new Point(0, 0);
					_background.Location = new Point(0, 0);
					_generalInstructAudio.Started += GeneralInstructAudioOnStarted;
					_generalInstructAudio.Stopped += GeneralInstructAudioOnStopped;
					
					StateManager.WaitFor(AudioManager.PlayInstruction(_intro));
					StateManager.WaitFor(Delay(WaitTime));
					break;
				case 2:
					_titleScreen.Dispose();
					break;

				case 3:
					if (_playIntroInstruction)
						StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));
					PlaceProgressDots();
					_mazelSection.Location = new Point(0, 0);
					_wordBox.Location = new Point(200, 100);
					break;

				case 4:
					StateManager.GoToState(BlendingState);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		protected virtual void InitializeProgressDots()
		{
			_progressDots.Initialize();
		}

		protected virtual void PlaceProgressDots()
		{
			// The dots are centered in the area to the right of the mazel section on an
			// 800-pixel-wide screen. With a section width of 200 and dots 100 wide, x = 200 + 300
			// - 50 = 450.
			_progressDots.Location = new Point(_mazelSection.Width + (800d - _mazelSection.Width) / 2d - _progressDots.Width / 2d, 560 );
		}

		protected void GeneralInstructAudioOnStopped(object sender, AudioEventArgs audioEventArgs)
		{
			_target.StopFlashing();
		}

		protected void GeneralInstructAudioOnStarted(object sender, AudioEventArgs audioEventArgs)
		{
			_target.HighlightEffect = _whiteFillEffect;
			_target.StartFlashing();
		}

		protected virtual void InitializeIntroAudios()
		{
			_instruct1 = InitializeAudio("instruct1", AudioType.VO, AudioRequirement.Optional);
			_generalInstructAudio = InitializeAudio(_generalInstructAudioName, AudioType.VO, AudioRequirement.Optional);
		}

		#endregion

		#endregion

		#region Blending

		protected const int BlendingState = 2;

		#region Path locations

		// Syllables of the current word
		protected string[] _syllables;

		#endregion

		protected int _syllableIndex;
		private bool _highlightSyllables;

		protected IAudio _readWordAudio;
		private IVideo _commercial;

		// This audio is the first audio played when the mazel choices show up.
		protected IAudio _instruct3;

		private IAudio _letsGoAudio;
		protected IAudio _generalInstructAudio;
		protected IAudio _instruct19;
		protected IAudio _tutorialInstructAudio;

		protected IText _word;

		// Component that appears when the answers appear
		protected IGraphic _target;

		protected IAudio _instruct5;

		protected Mazel _selectedMazel;

		// Data
		protected MegaMazelsData _currentWordData;

		private IButtonSprite _translateButton; // Button that, when clicked, plays the translation of the target word

		// Audio
		private IAudio _translation; // Translation of the target word

		private IAudio _instruct6;
		private IAudio _instruct15;
		private IAudio _wordStretch;

		// Keep track of the number of times the student answers incorrectly to determine the feedback that the student gets
		protected AudioSequence _firstIncorrectAudioSequence;
		protected int _incorrectCount;
		protected int _overallIncorrectCount;
		protected IAudio _instruct7;

		// Review an reward audios
		private AudioSequence _readWordsSequence;

		// Final screen IText of all of the words
		private IText _finalWords;

		private IAudio _instruct16;
		private IAudio _instruct18;

		#endregion

		#region states

		#region general

		[State(BlendingState)]
		public void State2_Blending()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_highlightSyllables = true;
					InitializeReadWordAudio();
					// _wordCounter is 1-based, so word n reads _data[n - 1].
					_currentWordData = _data[_wordCounter - 1];
					_word = InitializeText(_currentWordData.TargetWord, _wordBox);
					_syllables = _data[_wordCounter - 1].Syllables.Split(new[] { '-' });

					// Commericals
					if (_currentWordData.Commercial != null && MediaSet.Videos.ContainsKey("commercial" + _currentWordData.Commercial.Value))
						_commercial = InitializeVideo("commercial" + _currentWordData.Commercial.Value);

					SetUpQuestionMazels();

					// Create the target that will be used for drag [& drop] in the activity.
					_target = InitializeGraphic("target");
					break;

				case 1:
					// Play a commercial before the word if there is one
					if (_commercial != null)
					{
						_commercial.Location = new Point(0, 0);
						_progressDots.Hide();
						StateManager.WaitFor(_commercial.Play());
						break;
					}
					break;

				case 2:
					if (_commercial != null)
					{
						_commercial.Dispose();
						_commercial = null;
						_progressDots.Show();
					}

					_word.SetHighlightColor(_orangeHighlightColor);
					_word.Location = new Point(0, -8); //Short adjustment to make the blended word look aligned with spacing between mazel and box.
					_word.FontSize = 80;
					_word.Width = _wordBox.Width;
					_word.Height = _wordBox.Height;
					_word.TextAlignment = TextAlignment.Center;
					_word.VerticalContentAlignment = VerticalContentAlignment.Center;


					for (int i = 0; i < _mazelChoices.Count; i++)
					{
						_mazelChoices[i].ButtonSprite.Vars["mazel"] = _mazelChoices[i];
						_mazelChoices[i].ZIndex = 99;
						_mazelChoices[i].Location = _mazelChoices[i].StartLocation;
						_mazelChoices[i].HighlightEffect = new TintEffect
						{
							TintColor = _orangeHighlightColor
						};
						_mazelChoices[i].PressBegan += MazelChoicePressBegan;
						_mazelChoices[i].PressMoved += MazelChoicePressMoved;
						_mazelChoices[i].PressEnded += MazelChoicePressEnded;
						_mazelChoices[i].Enable();
                    }

					_target.Location = _targetPoint;

					if (RequiresTutorial && _activityUsesTutorial)
						SetUpMazelsForTutorial();
					break;

				case 3:
					StateManager.WaitFor(AudioManager.PlayInstruction(_readWordAudio));
					break;

				case 4:
					if (_highlightSllyablesAtBeginning)
						StateManager.GoToState(HighlightSyllablesState);
					else
					{
						_word.Highlight();
						StateManager.WaitFor(Delay(1000));
					}
					break;
				
				case 5:
					// This stops early once a drag has started, because the drag handler clears
					// _highlightSyllables.
					if (_syllableIndex < _syllables.Length && _highlightSyllables && _highlightSllyablesAtBeginning)
						StateManager.GoToState(HighlightSyllablesState);
					break;
				
				case 6:
					// The syllable state is reset before any later pass, so occurrence counts
					// start fresh for the next highlighting.
					_syllableIndex = 0;
					_syllableCount.Clear();
					_word.UnHighlightAllText();
					_word.Unhighlight();

					if (RequiresTutorial && _activityUsesTutorial)
						StateManager.GoToState(FullTutorialState);
					else if (_wordCounter == 1)
						StateManager.GoToState(PartialTutorialState);
					else
						StateManager.GoToState(ChooseTheMazelState);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		protected virtual void InitializeReadWordAudio()
		{
			_readWordAudio = InitializeAudio(_readWordAudioName, AudioType.VO, AudioRequirement.Optional);
		}

		protected virtual void SetUpMazelsForTutorial()
		{
			_mazelChoices.ForEach(
				mazel =>
				{
					mazel.Dragging.IsEnabled = false;
					mazel.PressEnded += MazelOnPressEnded;
				});
		}

		private void MazelChoicePressBegan(object sender, PressEventArgs args)
		{
			// Get the sprite as the clicked button
			IButtonSprite button = sender as IButtonSprite;

			if (button == null)
				return;

			Mazel mazel = button.Vars["mazel"] as Mazel;

			if (mazel == null)
				return;

			// Stop the mazel's flashing
			mazel.StopFlashing();

			AudioManager.Play(mazel.Audio);
		}

		private void MazelChoicePressMoved(object sender, PressEventArgs args)
		{
			// Get the sprite as the clicked button
			IButtonSprite button = sender as IButtonSprite;

			if (button == null)
				return;

			Mazel mazel = button.Vars["mazel"] as Mazel;

			if (mazel == null)
				return;

			// stop the phonics syllable highlighting
			_highlightSyllables = false;

			// A drag counts as a real move only beyond 80 pixels from the start location; shorter
			// drags stay unhighlighted.
			if (mazel.ScreenRect.TopLeft.DistanceFrom(mazel.StartLocation) > 80)
				mazel.Highlight();
			else
				mazel.Unhighlight();

			if (IsMazelInsideTarget(mazel))
				HighlightTarget(_whiteFillEffect);
			else
				_target.Unhighlight();
		}

		private void MazelChoicePressEnded(object sender, PressEventArgs args)
		{
			// Get the sprite as the clicked button
			IButtonSprite button = sender as IButtonSprite;

			if (button == null)
				return;

			// Get the Mazel component that this button represents
			Mazel mazel = button.Vars["mazel"] as Mazel;

			if (mazel == null)
				return;

			// Disable the mazel.
			mazel.Disable();

			mazel.WasPressed = true;

			// Turn highlight off
			mazel.Unhighlight();

			// Stop the blinking of the mazel once it is dragged
			if (mazel.ButtonNormal.IsBlinking)
				mazel.ButtonNormal.StopBlinking();

			_selectedMazel = mazel;
            
			// If the mazel is inside of the target
			// Test to see if the point is inside of the target. If so, then the mazel was dropped in the correct position.
			if (IsMazelInsideTarget(mazel))
			{
				DisableUserInput();

				// Snap the mazel to the target location, but first determine what  the mazel's registration point is.
				// The point below is the where the mazel will move to at the end of this statement.
				Point center = _target.ScreenRect.TopLeft.Add(new Point(_target.Width / 2, _target.Height / 2));

				// If the target were to be used here anywhere else, this point would have to be returned and
				// not recalculated.  This is the last call that uses this point.
				Point target = center.Subtract(new Point(mazel.Width / 2, mazel.Height / 2));
				mazel.MoveCompleted += MazelMovedToTarget;
				mazel.MoveTo(target, 250, EaseType.Linear);
			}
			// the drag and is outside the target
			else
			{
				mazel.MoveCompleted += MazelMovedToStart;
				mazel.MoveTo(mazel.StartLocation, 250, EaseType.Linear);
			}

			// Any drag ends the syllable highlighting, so its state and display are reset here.
			_syllableIndex = 0;
			_syllableCount.Clear();
			_word.UnHighlightAllText();
		}

		private void MazelOnPressEnded(object sender, PressEventArgs pressEventArgs)
		{
			IButtonSprite button = sender as IButtonSprite;

			if (button == null)
				return;

			Mazel mazel = button.Vars["mazel"] as Mazel;

			if (mazel == null)
				return;

			// turn off drag and greyscale mazel
			mazel.DisableAndGray();
			// This unsubscribes after the first release, so the mazel is grayed only once during
			// the full tutorial.
			mazel.PressEnded -= MazelOnPressEnded; // we only need to gray this mazel once
		}

		private string HighlightSyllable(string syllable, int instance, Color highlightColor, Color grayColor)
		{
			// The syllable string uses '-' as its separator and is rejoined without it. For
			// "to-day" and syllable "day" at instance 1, the result is
			// "to<color=#...>day</color>". The silent tags stay in the string while the index is
			// found and are stripped afterwards. The gray color is used only when the syllable
			// itself carries the silent tag.
			string returnString = _currentWordData.Syllables.Replace("-", string.Empty);
			// The instance counts occurrences of this syllable text in the joined string. This
			// lets a repeated syllable highlight its second or later occurrence, not always the
			// first.
			int index = returnString.NthIndexOf(syllable, instance);
			if (index == -1) return returnString;

			// build new string with target formatted
			string formattedString = string.Format("{0}<color={1}>{2}</color>{3}",
				returnString.Substring(0, index),
				syllable.Contains(SilentOpenTag) ? grayColor.ToHexColor() : highlightColor.ToHexColor(),
				returnString.Substring(index, syllable.Length),
				returnString.NthIndexOf(syllable, instance) + syllable.Length >= returnString.Length ? string.Empty : returnString.Substring(index + syllable.Length));

			formattedString = formattedString.Replace(SilentOpenTag, string.Empty);
			formattedString = formattedString.Replace(SilentCloseTag, string.Empty);

			return formattedString;
        }

		#endregion

		#region Full tutorial

		protected const int FullTutorialState = 30;

		protected virtual bool RequiresTutorial
		{
			get { return IsFirstTimeEver && _wordCounter == 1; }
		}

		[State(FullTutorialState)]
		public void State30_FullTutorialForChoosingTheMazel()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_instruct3 = InitializeAudio("instruct3", AudioType.VO, AudioRequirement.Optional);
					break;
				case 1:
					_instruct3.Started += delegate
					{
						// Flash each mazel while that audio is playing
						_mazelChoices.ForEach(mazel => mazel.StartFlashing());
					};
					_instruct3.Stopped += delegate
					{
						// Stop flashing each mazel once the audio is done
						_mazelChoices.ForEach(mazel => mazel.StopFlashing());
					};
					break;

				case 2:
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct3));
					break;

				case 3:
					EnableUserInput(15000);
					break;

				case 4:
					// Ensure that each mazel's audio has been played. Also Check to see if the audio has stopped playing.
					if (!_mazelChoices.All(mazel => mazel.WasPressed) || !AudioManager.IsFinished)
						StateManager.RepeatInteraction();
					break;

				case 5:
					DisableUserInput();
					break;

				case 6:
					StateManager.WaitFor(AudioManager.PlayInstruction(_generalInstructAudio));
					break;

				case 7:
					StateManager.GoToState(ChooseTheMazelState);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#endregion

		#region Partial tutorial

		protected const int PartialTutorialState = 31;

		[State(PartialTutorialState)]
		public void State31_PartialTutorialForChoosingTheMazel()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// moving any mazel interrupts the tutorial
					_mazelChoices.ForEach(x => x.PressMoved += InterruptOnPressMoved);

					// The instructions are different if the activity uses the tutorial or not.
					string audioName = "instruct22";
					if (!_activityUsesTutorial)
						audioName = _generalInstructAudioName;
					else
						InitializeInstruct19();

					// Used if activity wants its own audio for the word target
					InitializeTutorialInstruct(audioName);

					_tutorialInstructAudio.Started += (s, e) =>
					{
						_target.HighlightEffect = _whiteFillEffect;
						_target.StartFlashing();
					};

					_tutorialInstructAudio.Stopped += (s, e) =>
					{
						_target.StopFlashing();
					};
					break;

				case 1:
					if (_activityUsesTutorial)
						StateManager.WaitFor(AudioManager.Play(_instruct19));
					break;

				case 2:
					EnableUserInput(15000);
					AudioManager.PlayInstruction(_tutorialInstructAudio);
					break;

				case 3:
					StateManager.GoToState(ChooseTheMazelState);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		protected virtual void InitializeTutorialInstruct(string tutorialInstructAudioName)
		{
			_tutorialInstructAudio = InitializeAudio(tutorialInstructAudioName, AudioType.VO, AudioRequirement.Optional);
		}

		// Can be overridden if an activity is to contain its own prompt individual audio
		protected virtual void InitializeInstruct19()
		{
			_instruct19 = InitializeAudio("instruct19", AudioType.VO, AudioRequirement.Optional);
		}

		#endregion

		#region HighlightSyllables

		protected const int HighlightSyllablesState = 32;

		[State(HighlightSyllablesState)]
		public void State32_HighlightSyllables()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					string syllable = _syllables[_syllableIndex];

					// Keys are lowercase, so "Ba" and "ba" share one occurrence counter.
					if (!_syllableCount.ContainsKey(syllable.ToLowerInvariant()))
						_syllableCount.Add(syllable.ToLowerInvariant(), 1);
					else
						_syllableCount[syllable.ToLowerInvariant()]++;

					// Each letter of a multi-letter syllable is counted too. Then a later
					// one-letter syllable points past letters already shown. For "ba-a", after
					// "ba" the count for "a" is 1, so the syllable "a" becomes instance 2, the
					// second 'a'.
					if (syllable.Length > 1)
					{
						foreach (string eachLetter in syllable.ToCharArray().Select(c => c.ToString()))
						{
							if (_syllableCount.ContainsKey(eachLetter.ToLowerInvariant()))
								_syllableCount[eachLetter.ToLowerInvariant()]++;
							else
								_syllableCount.Add(eachLetter.ToLowerInvariant(), 1);
						}
					}

					// Is there an apostrophe in the target word?
					string formattedString = HighlightSyllable(syllable, _syllableCount[syllable.ToLowerInvariant()], _orangeHighlightColor, Colors.Gray);

					// The syllable data holds no apostrophe, so it is put back into the formatted
					// string. The insert point is the apostrophe's position in the target word,
					// counted in visible characters only; tag characters are skipped.
					if (_currentWordData.TargetWord.Contains("'"))
					{
						// yes? Do the index calculations
						// first we need to find the index that we need to insert into
						int apostrophePosition = _currentWordData.TargetWord.IndexOf("'", StringComparison.Ordinal);
						int visibleChars = 0;
						int allChars = 0;
						
						IEnumerator charsEnumerator = formattedString.ToCharArray().GetEnumerator();
						while (charsEnumerator.MoveNext())
						{
							// skip coloring info in formatted words
							if ((char)charsEnumerator.Current == '<')
							{
								// Everything from '<' through '>' is a formatting tag and is
								// counted only toward the raw insert offset.
								while ((char)charsEnumerator.Current != '>')
								{
									allChars++;
									charsEnumerator.MoveNext();
								}
								allChars++;
							}
							else
							{
								// count characters that are actual displayed in the word
								visibleChars++;
								allChars++;
								// For "don't", the apostrophe index is 3, so the insert happens
								// right after the third visible character.
								if (visibleChars == apostrophePosition)
								{
									// check for close colored text tag "</color>" right behind the original apostrophe position and add the amount of chars in tag to the position to be inserted
									if (allChars + 8 < formattedString.Length && formattedString.Substring(allChars, 8) == "</color>")
									{
										allChars += 8;
									}

									formattedString = formattedString.Insert(allChars, "'");
									break;
								}
							}
						}
					}

					_word.SetText(formattedString);

					StateManager.WaitFor(Delay(_highlightSllyableTime));
					break;

				case 1:
					// Update syllable
					_syllableIndex++;
					// Go to specified state
					StateManager.GoToState(_highlightSllyableState, _highlightSllyableInteraction);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#endregion

		#region IncorrectHighlightSyllable

		protected const int IncorrectHighlightSyllableState = 33;

		[State(IncorrectHighlightSyllableState)]
		public virtual void State33_IncorrectHighlightSyllable()
		{
			//do nothing            
		}

		#endregion

		#region ChooseTheMazel
		// The user is given a target word and mazels to attempt to match it
		protected const int ChooseTheMazelState = 3;

		private void InterruptOnPressMoved(object sender, PressEventArgs pressEventArgs)
		{
			// Every choice is unsubscribed before the jump, so only the first drag during the
			// partial tutorial interrupts it.
			_mazelChoices.ForEach(x => x.PressMoved -= InterruptOnPressMoved);

			StateManager.GoToState(ChooseTheMazelState);
		}

		[State(ChooseTheMazelState)]
		public void State3_ChooseTheMazel()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// set the last played instruction
					AudioManager.SetLastInstruction(_generalInstructAudio);
					_mazelChoices.ForEach(mazel => mazel.Enable());
					EnableUserInput(15000);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}

		}

        private void MazelMovedToStart(object sender, EventArgs e)
		{
			// Get the sprite as the clicked button
			IButtonSprite button = sender as IButtonSprite;

			if (button == null)
				return;

			Mazel mazel = button.Vars["mazel"] as Mazel;

			if (mazel == null)
				return;

			// Re-enable the mazel once it is back at its start, unless the answer was already correct.
			if (mazel.Dragging.IsEnabled && StateManager.State != CorrectState)
			{
				// once the mazel pops back to the start location, the mazel's movement no longer needs to be monitored
				mazel.MoveCompleted -= MazelMovedToStart;
				mazel.Enable();
			}
		}

		private void MazelMovedToTarget(object sender, EventArgs e)
		{
			// once the mazel reaches the target, the mazel's movement no longer needs to be monitored
			_selectedMazel.MoveCompleted -= MazelMovedToTarget;

			// Score the question
			ScoreQuestionPercentage();

			// Determine whether it is correct or if it is the second incorrect.
			// The correct mazel is always the first mazel choice because its index is at zero.
			if (_mazelChoices.IndexOf(_selectedMazel) == 0)
			{
				AddBoosterBit();
				StateManager.GoToState(CorrectState);
			}
			else // incorrect instances
			{
				// Keep track of the incorrect count
				_incorrectCount++;

				// Change the status of the progress dot
				SetProgressDotStatusToRed();
				// The first miss on a word goes to the first-incorrect feedback. Any later miss on
				// the same word goes to the second-incorrect feedback; _incorrectCount is reset
				// only in DisposeMazels.
				StateManager.GoToState(_incorrectCount <= 1 ? FirstIncorrectState : SecondIncorrectState);
			}
		}

		#endregion

		protected virtual void SetProgressDotStatusToRed()
		{
			// Dots are indexed from 0, so word n marks dot n - 1.
			_progressDots.SetStatus(ProgressDotStatus.Incorrect, _wordCounter - 1);
		}

		protected virtual void AddBoosterBit()
		{
			// Determine the booster bit that the student should receive.
			switch (_incorrectCount)
			{
				case 0:
					_progressDots.SetStatus(ProgressDotStatus.Correct, _wordCounter - 1);
					RewardManager.AddBoosterBit(BoosterBitColor.Green);
					break;
				case 1:
					RewardManager.AddBoosterBit(BoosterBitColor.Blue);
					_progressDots.SetStatus(ProgressDotStatus.CorrectWithOneIncorrect, _wordCounter - 1);
					break;
				case 2:
					_progressDots.SetStatus(ProgressDotStatus.Incorrect, _wordCounter - 1);
					RewardManager.AddBoosterBit(BoosterBitColor.Red);
					break;
			}
		}

		// Hide the mazels (so they don't show up behind screen.) Can be optionally overridden
		protected virtual void hideMazel(Mazel mazel = null)
		{
		}

		#region Targeting and movements of the mazel

		// Ensures that when a correct mazel is dropped, the image is within the target
		private bool IsMazelInsideTarget(Mazel mazel)
		{
			Rect targetRect = _target.ScreenRect;
			// Only the mazel's center has to be inside the target rectangle, not the whole mazel.
			return targetRect.Contains(mazel.ScreenRect.Center);
		}

		#endregion

		#region Words read in and added to the list of 'mastered' words.
		#region Correct

		protected const int CorrectState = 4;

		[State(CorrectState)]
		public void State4_Correct()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_instruct5 = InitializeAudio(_correctAnswerAudioName, AudioType.VO, AudioRequirement.Optional);

					// Make sure that the chosen mazel is always visible, so bring that to the front
					_selectedMazel.ZIndex = 200;

					// Create the translation button asset
					if (Student.L1 != Language.ENG && _translateButton == null && _activityUsesTranslation)
						_translateButton = InitializeButtonSprite("translate_button", "translate_button_clicked", "translate_button_clicked");

					break;

				case 1:
					if (Student.L1 != Language.ENG && _activityUsesTranslation)
					{
						// Position the translate button
						_translateButton.Location = new Point(600, 100);
						_translateButton.Visible = true;
						_translateButton.Pressed += (sender, args) =>
						{
							_translateButton.StopFlashing();
							StateManager.GoToState(TranslationButtonState);
						};
					}

					// Do the work here to highlight the word on the target.
					HighlightTarget(_greenFillEffect);

					// What should the student do in an event of a correct answer that would require a visual effect?
					// This can be overridden in any given activity.
					CorrectEffect();

					// Generate the audio sequence and play it
					StateManager.WaitFor(AudioManager.PlayInstruction(GetCorrectAudioSequence()));
					break;

				case 2:
					// Unhighlight the target
					_target.Unhighlight();
					break;

				case 3:
					string skillName = _word.GetText().StripHtmlFormatting();
					// Only a word answered with no misses counts as mastered. The review screen
					// lists and voices those words in green first.
					if (_incorrectCount == 0)
					{
						_masteredWords.Add(skillName);
						UpdateScore(skillName, _incorrectCount);
					}
					else
						UpdateScore(skillName, _incorrectCount);

					break;

				case 4:
					if (Student.L1 != Language.ENG && _activityUsesTranslation)
					{
						// At the correct state, gray out unselected mazels, disable the selected mazel, 
						foreach (Mazel mazel in _mazelChoices)
							if (ReferenceEquals(mazel, _selectedMazel))
								mazel.Disable();
							else
								mazel.DisableAndGray();

						// And start flashing the translate button, enable user input
						_translateButton.Enable();
						_translateButton.StartFlashing();
						EnableUserInput(15000);
					}
					else
						StateManager.GoToState(WrapUpQuestionState);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		protected virtual void UpdateScore(string word, int incorrectCount)
		{
			if (incorrectCount == 0)
				_masteryData[GetSkillName(word)] = true;
			else
				_masteryData[GetSkillName(word)] = false;
		}

		/* Can be overridden to setup some graphic or something that needs to happen 
		so that the student knows that he picked the correct answer in a derived class */
		protected virtual void CorrectEffect()
		{
		}

		/* Can be overridden to setup an audio playback that the student
		 * should hear in the event that he is correct */
		protected virtual AudioSequence GetCorrectAudioSequence()
		{
			return InitializeAudioSequence(_instruct5, _mazelChoices[0].Audio);
		}

		public override void OnListenButton()
		{
			// While a non-English student is on the correct screen, the translate button is the
			// pending action, so the listen button does nothing.
			if (StateManager.State == CorrectState && Student.L1 != Language.ENG)
				return;

			base.OnListenButton();
		}

		public override void TimedOut(int timedOutTimes)
		{
			// Timeouts on the translate prompt are ignored for the first two occurrences; from the
			// third on, the base handling applies.
			if (StateManager.State == CorrectState && Student.L1 != Language.ENG && timedOutTimes < 3)
				return;

			base.TimedOut(timedOutTimes);
		}

		public override void TimedIn()
		{
			if (StateManager.State == CorrectState && Student.L1 != Language.ENG)
				return;

			base.TimedIn();
		}

		#endregion

		protected const int WrapUpQuestionState = 5;

		[State(WrapUpQuestionState)]
		public void State5_WrapUpQuestion()
		{
			if (StateManager.Interaction == 0)
			{
				// Increment the word counter
				_wordCounter++;

				// Dispose the mazels from the correct and incorrect answers.
				DisposeMazels();

				// Check to see if that is the end
				if (_wordCounter > _data.Length)
					StateManager.GoToState(ReviewWordsState);
				else
					StateManager.GoToState(BlendingState);
			}
			else
				StateManager.RepeatInteraction();
		}

		private void DisposeMazels()
		{
			// The list is copied before the loop so the mazels are disposed from a snapshot, and
			// then the list is cleared.
			foreach (Mazel mazel in _mazelChoices.GetRange(0, _mazelChoices.Count))
				mazel.Dispose();
			_mazelChoices.Clear();
			_target.Dispose();
			_word.Dispose();

			// Resetting the count here gives each new word first-incorrect feedback again.
			_incorrectCount = 0;
		}
		#endregion

		#region Translation

		protected const int TranslationButtonState = 9;

		[State(TranslationButtonState)]
		public void State9_Translation()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					if (Student.L1 != Language.ENG && _activityUsesTranslation)
					{
						// Translation audio is named by the 1-based word number, for example
						// WordTranslation3 for the third word.
						_translation = InitializeAudio(string.Format("WordTranslation{0}", _wordCounter), AudioType.Instruction, AudioRequirement.Optional);
						DisableUserInput();
					}
					break;

				case 1:
					if (Student.L1 != Language.ENG && _activityUsesTranslation)
						StateManager.WaitFor(AudioManager.Play(_translation));
					break;

				case 2:
					_translateButton.Visible = false;
					StateManager.GoToState(WrapUpQuestionState);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#endregion

		#region Incorrect states

		protected const int FirstIncorrectState = 6;

		[State(FirstIncorrectState)]
		public virtual void State6_1stIncorrect()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Keep track of the mega counter
					_overallIncorrectCount++;

					// The first incorrect feedback is in a saved AudioSequence so the student doesn't hear different feedback while this prompt is playing.
					_firstIncorrectAudioSequence = GetFirstAudioSequenceIncorrect();
					break;

				case 1:
					// disable the mazel that was dropped in the wrong location
					_selectedMazel.DisableAndGray();

					StateManager.WaitFor(_selectedMazel.MoveTo(_selectedMazel.StartLocation, 250, EaseType.Linear));
					break;

				case 2:
					// Highlight the word.
					_word.Highlight();
					StateManager.WaitFor(AudioManager.PlayInstruction(_firstIncorrectAudioSequence));
					break;

				case 3:
					_target.Unhighlight();
					_word.Unhighlight();
					AudioManager.SetLastInstruction(_generalInstructAudio);
					EnableUserInput(15000);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/* The audio sequence that the student hears after the first incorrect answer, ending with the stretched word. */
		protected virtual AudioSequence GetFirstAudioSequenceIncorrect()
		{
			_instruct6 = InitializeAudio("Instruct6", AudioType.VO, AudioRequirement.Optional);
			_instruct15 = InitializeAudio("Instruct15", AudioType.VO, AudioRequirement.Optional);
			_wordStretch = InitializeAudio(string.Format("Word{0}_Stretch", _wordCounter), AudioType.VO, AudioRequirement.Optional);

			return InitializeAudioSequence(_instruct6, _instruct15, _wordStretch);
		}

		protected const int SecondIncorrectState = 7;

		[State(SecondIncorrectState)]
		public void State7_2ndIncorrect()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_instruct7 = InitializeAudio("Instruct7", AudioType.VO, AudioRequirement.Optional);
					break;

				case 1:
					// Only keep the correct mazel
					for (int i = 1; i < _mazelChoices.Count(); i++)
					{
						Mazel mazel = _mazelChoices[i];

						mazel.DisableAndGray();
						mazel.Visible = false;
						hideMazel(mazel);
					}

					// Calculate and return the selected mazel to its original location as a button press event or animation
					StateManager.WaitFor(_selectedMazel.MoveTo(_selectedMazel.StartLocation, 250, EaseType.Linear));

					// on the audio start, use the visual effect to start flashing the correct mazel button
					_instruct7.Started += (s, e) =>
					{
						// The blink toggles an orange tint on and off while the second-incorrect
						// prompt plays.
						_mazelChoices[0].ButtonNormal.BlinkAction = (blink) =>
						{
							if (blink)
								_mazelChoices[0].ButtonNormal.Effect = new TintEffect { TintColor = _orangeHighlightColor };
							else
								_mazelChoices[0].ButtonNormal.Effect = null;
						};
						_mazelChoices[0].ButtonNormal.StartBlinking();
					};
					_instruct7.Stopped += (s, e) =>
					{
						_mazelChoices[0].ButtonNormal.StopBlinking();
					};
					break;

				case 2:
					StateManager.WaitFor(AudioManager.Play(GetSecondAudioSequenceIncorrect()));
					break;

				case 3:
					_target.Unhighlight();
					_word.Unhighlight();
					AudioManager.SetLastInstruction(_instruct7);
					TimeOutManager.Start(15000);
					EnableUserInput(15000);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		// on the second incorrect answer, the student hears only the second incorrect instruction
		protected virtual AudioSequence GetSecondAudioSequenceIncorrect()
		{
			return InitializeAudioSequence(_instruct7);
		}

		#endregion

		#region reviewWords

		protected const int ReviewWordsState = 8;

		[State(ReviewWordsState)]
		public virtual void State8_ReviewWords()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// First get the sprites in the right place, and then play all of the audio
					_mazelSection.Dispose();
					_wordBox.Dispose();
					HideProgressDots();

					StringBuilder builder = new StringBuilder();
					// Display the words that are mastered first, in green font
					for (int i = 0; i < _data.Length; i++)
						if (_masteredWords.Contains(_data[i].TargetWord))
							builder.Append(_data[i].TargetWord + Environment.NewLine);

					// Any words that aren't green are orange
					for (int i = 0; i < _data.Length; i++)
						if (!_masteredWords.Contains(_data[i].TargetWord))
							builder.Append(_data[i].TargetWord + Environment.NewLine);

					// so now order is established, add it to the IText
					_finalWords = InitializeText(builder.ToString());
					_finalWords.Location = new Point(0, 0);
					_finalWords.ZIndex = 50;

					// Format the fonts
					_finalWords.FontSize = 80;
					_finalWords.Width = 800;
					_finalWords.Height = 600;
					_finalWords.TextAlignment = TextAlignment.Center;
					_finalWords.VerticalContentAlignment = VerticalContentAlignment.Center;

					_readWordsSequence = BuildReviewAndRewardSequence();
					break;

				case 1:
					StateManager.WaitFor(AudioManager.PlayInstruction(_readWordsSequence));
					break;

				case 2:
					StateManager.WaitFor(Delay(2000));
					break;

				case 3:
					_finalWords.Dispose();
					DisposeProgressDots();
					_background.Dispose();
					StateManager.GoToState(MazelShelfState);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		protected virtual void HideProgressDots()
		{
			_progressDots.Hide();
		}

		protected virtual void DisposeProgressDots()
		{
			_progressDots.Dispose();
		}

		protected enum ReviewState
		{
			SingleQuestionCorrect = 0,
			SingleQuestionIncorrect = 1,
			MutlipleQuestionsAllCorrect = 2,
			MultipleQeustionsAllIncorrect = 3,
			MultipleQuestionsOneIncorrect = 4,
			MultipleQuestionsOneOrMoreIncorrect = 5
		}

		// Determine the review audio sequence
		private ReviewState GetReviewState()
		{
			// Determine what audios to play
			ReviewState state;
			
			// With a single word, any miss counts as incorrect. With several words, the review
			// separates zero misses, exactly one, every word missed, and the rest.
			if (_data.Length == 1)
			{
				switch (_overallIncorrectCount)
				{
					case 0:
						state = ReviewState.SingleQuestionCorrect;
						break;
					default:
						state = ReviewState.SingleQuestionIncorrect;
						break;
				}
			}
			else
			{
				switch (_overallIncorrectCount)
				{
					case 0:
						state = ReviewState.MutlipleQuestionsAllCorrect;
						break;
					case 1:
						state = ReviewState.MultipleQuestionsOneIncorrect;
						break;
					default:
						// This compares total misses with the word count. For example, 5 words
						// with 5 misses gives "all incorrect", and 5 words with 3 misses gives
						// "one or more".
						state = _data.Length == _overallIncorrectCount ? ReviewState.MultipleQeustionsAllIncorrect : ReviewState.MultipleQuestionsOneOrMoreIncorrect;
						break;
				}
			}
			return state;
		}

		/// <summary>
		/// The order matters: correct prompt, mastered words, incorrect prompt, remaining words,
		/// reward. This matches the on-screen list, which shows mastered words first.
		/// </summary>
		private AudioSequence BuildReviewAndRewardSequence()
		{
			ReviewState state = GetReviewState();

			// Initialize the sequence
			AudioSequence sequence = InitializeAudioSequence();

			// Correct prompts
			AddCorrectAudio(state, sequence);

			// Correct word
			AddCorrectWords(sequence);

			// Incorrect prompts
			AddIncorrectAudio(state, sequence);

			// Incorrect words
			AddIncorrectWords(sequence);

			// Reward
			AddRewardAudio(state, sequence);

			return sequence;
		}

		private void AddCorrectWords(AudioSequence audioSequence)
		{
			for (int i = 0; i < _data.Length; i++)
			{
				string targetWord = _data[i].TargetWord;
				if (_masteredWords.Contains(targetWord))
				{
					// Word audio is named by the word's 1-based position in the data set, so the
					// review voices each word in its data order within its group.
					var audio = InitializeAudio("Word1_" + (i + 1), AudioType.VO, AudioRequirement.Optional);
					audio.Started += (sender, args) =>
					{
						_finalWords.SetHighlightColor(_greenHighlightColor);
						// The first occurrence of the word text is highlighted. This relies on
						// each target word appearing once in the list.
						_finalWords.HighlightText(targetWord, 1);
					};
					audio.Stopped += (sender, args) =>
					{
						_finalWords.UnHighlightText(targetWord, 1);
					};
					audioSequence.Audios.Add(audio);
				}
			}
		}

		private void AddIncorrectWords(AudioSequence audioSequence)
		{
			for (int i = 0; i < _data.Length; i++)
			{
				string targetWord = _data[i].TargetWord;
				if (!_masteredWords.Contains(targetWord))
				{
					var audio = InitializeAudio("Word1_" + (i + 1), AudioType.VO, AudioRequirement.Optional);
					audio.Started += (sender, args) =>
					{
						_finalWords.SetHighlightColor(_orangeHighlightColor);
						_finalWords.HighlightText(targetWord, 1);
					};
					audio.Stopped += (sender, args) =>
					{
						_finalWords.UnHighlightText(targetWord, 1);
					};
					audioSequence.Audios.Add(audio);
				}
			}
		}

		//Can be overrideen
		protected virtual void AddCorrectAudio(ReviewState reviewState, AudioSequence sequence)
		{
			IAudio audio = null;
			switch (reviewState)
			{
				case ReviewState.SingleQuestionCorrect:
					audio = InitializeAudio("instruct20", AudioType.VO, AudioRequirement.Optional);
					break;
				case ReviewState.MutlipleQuestionsAllCorrect:
					audio = InitializeAudio("instruct14", AudioType.VO, AudioRequirement.Optional);
					break;
				case ReviewState.MultipleQuestionsOneIncorrect:
				case ReviewState.MultipleQuestionsOneOrMoreIncorrect:
					audio = InitializeAudio("instruct13", AudioType.VO, AudioRequirement.Optional);
					break;
			}
			if (audio != null) sequence.Audios.Add(audio);
		}

		//Can be overridden
		protected virtual void AddIncorrectAudio(ReviewState reviewState, AudioSequence sequence)
		{
			IAudio audio = null;
			switch (reviewState)
			{
				case ReviewState.SingleQuestionIncorrect:
				case ReviewState.MultipleQuestionsOneIncorrect:
					audio = InitializeAudio("instruct21", AudioType.VO, AudioRequirement.Optional);
					break;
				case ReviewState.MultipleQeustionsAllIncorrect:
				case ReviewState.MultipleQuestionsOneOrMoreIncorrect:
					audio = InitializeAudio("instruct10", AudioType.VO, AudioRequirement.Optional);
					break;
			}
			if (audio != null) sequence.Audios.Add(audio);
		}

		//Can be overridden
		protected virtual void AddRewardAudio(ReviewState reviewState, AudioSequence sequence)
		{
			IAudio audio = null;
			switch (reviewState)
			{
				case ReviewState.SingleQuestionCorrect:
				case ReviewState.MutlipleQuestionsAllCorrect:
					audio = InitializeAudio("instruct9", AudioType.VO, AudioRequirement.Optional);
					break;
				case ReviewState.SingleQuestionIncorrect:
				case ReviewState.MultipleQuestionsOneIncorrect:
					audio = InitializeAudio("instruct8", AudioType.VO, AudioRequirement.Optional);
					break;
			}
			if (audio != null) sequence.Audios.Add(audio);
		}
		#endregion

		#region mazels

		protected const int MazelShelfState = 10;

		private IAudio _flyinLeftRight;
		private IAudio _flyinRightLeft;
		private IGraphic _environment;

		#region MazelShelf

		[State(MazelShelfState)]
		public void State10_MazelShelf()
		{
			switch (StateManager.Interaction)
			{
				#region initialize instructs

				case 0:
					_instruct16 = InitializeAudio("instruct16", AudioType.VO, AudioRequirement.Optional);

					InitializeLevelUpAudio();
					_flyinLeftRight = InitializeAudio("flyin_leftright", AudioType.SFX, AudioRequirement.Optional);
					_flyinRightLeft = InitializeAudio("flyin_rightleft", AudioType.SFX, AudioRequirement.Optional);
					_environment = InitializeGraphic("mazel_environment");
					break;

				#endregion

				case 1:

					//initialize mazels
					for (int i = 0; i < _mazelsEarnedNames.Length; ++i)
						_mazelsInEnvironment.Add(InitializeMazel(new MazelOptions(_mazelsEarnedNames[i] + "_normal", _mazelsEarnedNames[i] + "_drag", _mazelsEarnedNames[i] + "_mousedown", InitializeGraphic("mazel_shadow"), startLocation: _normalMazelPositions[i.Clamp(0, _normalMazelPositions.Length - 1)])));

                    for (int i = 0; i < _megaMazelsEarned; ++i)
					{
						var mazeShadow =  InitializeGraphic("mazel_shadow");
						mazeShadow.Visible = false;
						_megaMazelsInEnvironment.Add(InitializeMazel(new MazelOptions(_megaMazelsEarnedNames[i] + "_normal", _megaMazelsEarnedNames[i] + "_drag", _megaMazelsEarnedNames[i] + "_mousedown", mazeShadow, startLocation: _megaMazelPositions[(i).Clamp(0, _megaMazelPositions.Length - 1)])));
					}

                    // Award a new mazel for each incorrect answer short of two
                    if (_overallIncorrectCount < 2)
					{
						// The student earns one new mazel for each miss short of two. Zero misses
						// gives two new mazels, one miss gives one, and two or more give none.
						for (int i = _overallIncorrectCount; i < 2; ++i)
						{
							// New mazels continue the shelf positions after the earned ones,
							// clamped to the last position.
							int index = _mazelsEarned + i;
							int rand = RandomFactory.Next(0, _mazelNames.Length);

							_newMazelsInEnvironment.Add(InitializeMazel(new MazelOptions(_mazelNames[rand] + "_normal", _mazelNames[rand] + "_drag", _mazelNames[rand] + "_mousedown", InitializeGraphic("mazel_shadow"), startLocation: _normalMazelPositions[(index).Clamp(0, _normalMazelPositions.Length - 1)])));
						}
						// Count the new mazels as earned
						_mazelsEarned += 2 - _overallIncorrectCount;
					}
					break;

				case 2:
					// position the mazels
					_environment.Location = new Point(0, 0);

					foreach (Mazel mazel in _megaMazelsInEnvironment)
					{
						mazel.Location = mazel.StartLocation;
						mazel.Animate(Factory.ActivityTimerFactory, RandomFactory);
					}

					foreach (Mazel mazel in _mazelsInEnvironment)
					{
						mazel.Resize(0.6f);
						mazel.Location = mazel.StartLocation;
						mazel.CenterRegPoint(true);
						mazel.Animate(Factory.ActivityTimerFactory, RandomFactory);
					}

					// New mazels start above the screen so they can fly in
					foreach (Mazel mazel in _newMazelsInEnvironment)
					{
						mazel.Resize(0.6f);
						// New mazels start 200 pixels above the screen so they can fall into place
						// in AnimateNewMazelsState.
						mazel.Location = new Point(mazel.StartLocation.X, -200);
						mazel.CenterRegPoint(true);
						mazel.Animate(Factory.ActivityTimerFactory, RandomFactory);
					}

					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct16));
					
					break;

				case 3:
					// This condition matches the one above, so the animate state is entered only
					// when at least one new mazel exists.
					StateManager.GoToState(_overallIncorrectCount < 2 ? AnimateNewMazelsState : LetsGoState);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		//Can be overridden
		protected virtual void InitializeLevelUpAudio()
		{
			_instruct18 = InitializeAudio("instruct18", AudioType.VO, AudioRequirement.Optional);
		}

		#endregion

		#region AnimateNewMazels

		protected const int AnimateNewMazelsState = 11;

		int _newMazelsAnimated;

		[State(AnimateNewMazelsState)]
		public void State11_AnimateNewMazels()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// The target adds RegPoint because CenterRegPoint shifted the mazel's origin;
					// the resting spot then matches the earned mazels placed at StartLocation.
					StateManager.WaitFor(_newMazelsInEnvironment[_newMazelsAnimated].MoveTo(_newMazelsInEnvironment[_newMazelsAnimated].StartLocation.Add(_newMazelsInEnvironment[_newMazelsAnimated].RegPoint), 1500, EaseType.EaseOutBounce));

					// The first new mazel uses the left-to-right sound and any later one uses
					// right-to-left.
					StateManager.WaitFor(_newMazelsAnimated == 0 ? AudioManager.PlaySfx(_flyinLeftRight, 0.5f) : AudioManager.PlaySfx(_flyinRightLeft, 0.5f));
					_newMazelsAnimated++;
					break;

				case 1:
					if (_newMazelsAnimated < _newMazelsInEnvironment.Count)
						StateManager.GoToInteraction(0);
					break;

				case 2:
					// A level-up happens once 22 mazels are earned, and only while fewer than 7
					// Mega Mazels exist.
					StateManager.GoToState(_mazelsEarned >= NumMazelsForMega && _megaMazelsEarned < 7 ? LevelUpState : LetsGoState);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#endregion

		#region LevelUp

		protected const int LevelUpState = 12;

		private IAudio _morph;
		private Mazel _newMegaMazel;

		[State(LevelUpState)]
		public void State12_LevelUp()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_morph = InitializeAudio("morph", AudioType.SFX, AudioRequirement.Optional);

					// Create the new Mega Mazel
					IGraphic x = InitializeGraphic("mazel_shadow");
					x.Visible = false;
					int rand = RandomFactory.Next(0, _megaMazelNames.Length);
					// The new Mega Mazel takes the next free Mega position, indexed by the current
					// earned count.
					_newMegaMazel = InitializeMazel(new MazelOptions(_megaMazelNames[rand] + "_normal", _megaMazelNames[rand] + "_drag", _megaMazelNames[rand] + "_mousedown", x, startLocation: _megaMazelPositions[_megaMazelsEarned]));
					_megaMazelsInEnvironment.Add(_newMegaMazel);
					break;

				case 1:
					foreach (Mazel mazel in _newMazelsInEnvironment.Union(_mazelsInEnvironment))
					{
						mazel.Twirl(InitializeParticleSystem("MazelWhirl", mazel));
						StateManager.WaitFor(mazel.FadeOut(2000));
					}
					break;

				case 2:
					AudioManager.PlaySfx(_morph, 0.5f);

					// All regular mazels converge on the center of the new Mega Mazel's position
					// while it is still hidden.
					foreach (Mazel mazel in _newMazelsInEnvironment.Union(_mazelsInEnvironment))
						StateManager.WaitFor(mazel.MoveTo(_megaMazelPositions[_megaMazelsEarned].Add(new Point(_newMegaMazel.Width / 2, _newMegaMazel.Height / 2)), 1000, EaseType.Linear));
					break;

				case 3:
					// Opacity starts at 0 so the fade-in reveals the Mega Mazel only after the
					// others have merged into it.
					_newMegaMazel.Opacity = 0;
					_newMegaMazel.Location = _newMegaMazel.StartLocation;
					_newMegaMazel.ZIndex = 99;
					_newMegaMazel.Animate(Factory.ActivityTimerFactory, RandomFactory);

					StateManager.WaitFor(_newMegaMazel.FadeIn(1000));

					foreach (Mazel mazel in _newMazelsInEnvironment.Union(_mazelsInEnvironment))
						mazel.StopTwirl();

					break;

				case 4:
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct18));
					StateManager.WaitFor(Delay(1500));
					break;

				case 5:
					StateManager.GoToState(LetsGoState);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		#endregion
		
		#region LetsGo

		protected const int LetsGoState = 13;

		[State(LetsGoState)]
		public void State13_LetsGo()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					NavBar.EnableButton(NavBarButton.LetsGo, false);

					// initialize the let's go audio only once
					if (_letsGoAudio == null)
						_letsGoAudio = InitializeAudio(_letsGoAudioName, AudioType.VO, AudioRequirement.Optional);
					break;

				case 1:
					_letsGoAudio.Started += (sender, args) =>
					{
						NavBar.StartFlashing(NavBarButton.LetsGo);
					};

					_letsGoAudio.Stopped += (sender, args) =>
					{
						NavBar.StopFlashing(NavBarButton.LetsGo);
					};

					AudioManager.PlayInstruction(_letsGoAudio);
					// Data is saved as soon as the prompt starts, not when the student leaves.
					SaveActivityData();
					break;

				case 2:
					EnableUserInput(15000);
					// After 3 seconds, any audio still playing is cut off and the activity exits.
					_rewardTimer = InitializeActivityTimer(3000, LetsGoTimerHandler);
					_rewardTimer.Start();
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		private void LetsGoTimerHandler(object sender, ActivityTimerEventArgs activityTimerEventArgs)
		{
			AudioManager.InterruptAllAudio();
			LetsGo();
		}

		protected virtual void SaveActivityData()
		{
			StringBuilder builder = new StringBuilder();
			// Union removes duplicate names from the saved name list, while MazelsEarned counts
			// every mazel object. The two values can therefore differ when a name repeats.
			foreach (string mazel in _mazelsInEnvironment.Select(mazel => mazel.ButtonNormal.MediaName.Replace("_normal", "")).Union(_newMazelsInEnvironment.Select(mazel => mazel.ButtonNormal.MediaName.Replace("_normal", ""))))
				builder.AppendFormat("{0},", mazel);

			StringBuilder megaMazels = new StringBuilder();
			foreach (string mazel in _megaMazelsInEnvironment.Select(mazel => mazel.ButtonNormal.MediaName.Replace("_normal", "")))
				megaMazels.AppendFormat("{0},", mazel);

			SendScores();

			SetSavedData(new
				Dictionary<string, string>
				{
					{ "MazelsEarned", _newMegaMazel != null ? "0" : (_mazelsInEnvironment.Count + _newMazelsInEnvironment.Count).ToString(CultureInfo.InvariantCulture) },
					{ "MazelsEarnedNames", _newMegaMazel != null ? string.Empty : builder.ToString().TrimEnd(new [] { ',' })},
					{ "MegaMazelsEarned", _megaMazelsInEnvironment.Count.ToString() },
					{ "MegaMazelsEarnedNames", megaMazels.ToString().TrimEnd(new [] { ',' })}
				});
		}

		protected virtual void SendScores()
		{
			SetMasteryScoresData(_masteryData);
		}

		#endregion

		#endregion

		#region Utility, Extraneous and static variables

		private void HighlightTarget(IEffect fill)
		{
			_target.Unhighlight();
			_target.HighlightEffect = fill;
			_target.Highlight();
		}

		// return a skill based on the word
		protected virtual string GetSkillName(string word)
		{
			word = word.Trim();
			word = word.Replace(" ", "_");
			word = word.Replace("'", "");
			// Only the exact word "Miss" is lowercased. Apostrophes are removed and spaces become
			// underscores, so "Mr. Smith's" gives "Mr._Smiths_decodable".
			if (word == "Miss")
				word = word.ToLower();
			return word + "_decodable";
		}

		private Mazel InitializeMazel(MazelOptions options, ISprite parent = null)
		{
			IButtonSprite buttonSprite = InitializeButtonSprite(MediaSet, options.MediaNameNormal, options.MediaNameDrag, options.MediaNameDepressed, parent);
			return new Mazel(buttonSprite, options.Shadow, options.IAudio, options.StartLocation);
		}

		private void SetUpQuestionMazels()
		{
			List<Point> indices = new List<Point>();
			for (int i = 0; i < _numMazelOptions; i++)
				indices.Add(new Point(30, i * _choicePixelBuffer + _choiceYPixelStart));
			// Positions are shuffled while the choices keep their order. This way the correct
			// choice at index 0 appears at a random slot: with buffer 150 and start 85, the slots
			// are y = 85, 235 and 385.
			indices.Shuffle(RandomFactory);

			// Use -1 as a non-existant index
			int[] answerIndices = new[] { -1, -1, -1 };
			if (_numMazelOptions == 4)
				answerIndices = new[] { -1, -1, -1, -1 };

			int choice = 0;
			// This is rejection sampling for distinct names. It ends only if there are at least
			// _numMazelOptions mazel names.
			while (choice < _numMazelOptions)
			{
				int rand = RandomFactory.Next(0, _mazelNames.Length);
				if (answerIndices.Contains(rand))  // if the mazel is in the answer choices, do not pick this mazel
					continue;

				answerIndices[choice] = rand;
				choice++;
			}

			// add the mazel choices
			for (int i = 0; i < _numMazelOptions; i++)
			{
				int currentPosition = answerIndices[i];

				// The audio is named by choice index and then word number, so Word1_{n} is the
				// correct answer's audio for word n.
				_mazelChoices.Add(InitializeMazel(new MazelOptions(_mazelNames[currentPosition] + "_normal", _mazelNames[currentPosition] + "_drag", _mazelNames[currentPosition] + "_mousedown", InitializeGraphic("mazel_shadow"), InitializeAudio(string.Format("Word{0}_{1}", i + 1, _wordCounter), AudioType.VO, AudioRequirement.Optional), indices[i])));

			}
		}

		// Can be overridden in an activity that wants to count the score differently
		protected virtual void ScoreQuestionPercentage()
		{
			
		}

		public override void Dispose()
		{
			// The timer exists only once LetsGo has started, so it may still be null here.
			if (_rewardTimer != null)
				_rewardTimer.Dispose();

			base.Dispose();
		}

		// Positions of all the mazels
		private Point[] _normalMazelPositions;
		private Point[] _megaMazelPositions;
		private IActivityTimer _rewardTimer;

		#endregion
		#endregion
	}
}
