/*
 * Runs a syllable-reading activity as a state machine of numbered states. Each [State] method
 * switches on StateManager.Interaction, so each case is one step: load assets, place sprites, wait
 * on a clip or delay, or jump to another state. A book pass reads the growing page of target
 * sentences. The flow then moves through a multiple-choice question, tapping vowels, dragging a
 * bar to split the word, recombining the syllables, an animation and a yes/no check, with the data
 * provider choosing the next state for each dataset. _timesThroughBookScene indexes _data.Entries
 * and picks the per-pass clips for every later state, and _characters holds the tappable letters
 * that several states build, colour, move and dispose. The AudioStarted and AudioStopped overrides
 * match clips by reference to drive the letter cues, so the letters must exist whenever a cued
 * clip plays.
 */
using System;
using System.Text;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Event.EventTypes;
using Imagine.Interface.Event.EventTypes.Video;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Tutoring;

namespace Imagine.Activities.SyllableStory
{
  /// <summary>
  /// States are numbered ids; the [State] attributes bind each handler to its number, and
  /// GoToNextState asks the data provider for the next id, so renumbering changes the flow for
  /// every dataset.
  /// </summary>
  [ProductFeature(Product.Alpha1)]
  [ActivityVisibility(ReleaseLevel.Production)]
  public class SyllableStory : Imagine.Activities.Activity
  {
    /// <summary>
    /// Built from DynamicDataProvider in the constructor. Besides the dataset entries, it supplies
    /// the next state id, the page and split-box positions, the font size and the animation index
    /// for a given dataset and pass.
    /// </summary>
    private readonly SyllableStoryDataProvider _dataProvider;
    /// <summary>
    /// Entries for the current dataset, read once in the constructor. Each later state reads
    /// Entries[_timesThroughBookScene - 1] for its TargetSentence, TargetWord, FirstSyllable or
    /// SecondSyllable.
    /// </summary>
    private readonly QuaviTix.DynamicDataPOCOs.SyllableStoryData _data;
    /// <summary>
    /// Used to build a highlighter that lights words of _pageText in step with a narration
    /// sequence, both in the book pass and in the yes/no book scene.
    /// </summary>
    private readonly IAudioSyncHighlighterFactory _audioSyncHighlighterFactory;

    #region States

    /// <summary>
    /// Besides the ids returned by GetNextState, AnswerChosen, the correct and incorrect answer
    /// states, ForcePickVowels, AllVowelsSelected, YesChosen and NoChosen are also entered straight
    /// from event handlers through StateManager.GoToState.
    /// </summary>
    public const int IntroductionState = 1;
    public const int BookSceneState = 2;
    public const int MultipleChoiceState = 3;
    public const int AnswerChosenState = 4;
    public const int CorrectAnswerChosenState = 5;
    public const int IncorrectAnswerChosenState = 6;
    public const int SelectVowelsState = 7;
    public const int ForcePickVowelsState = 8;
    public const int AllVowelsSelectedState = 9;
    public const int DivideSyllablesState = 10;
    public const int CombineSyllablesState = 11;
    public const int SplitSyllablesState = 12;
    public const int PlayAnimationState = 13;
    public const int BookSceneWithButtonsState = 14;
    public const int YesChosenState = 15;
    public const int NoChosenState = 16;
    public const int LetsGoState = 17;

    #endregion

    #region Variables

    #region Colors

    /// <summary>
    /// RGB triples. The bracket colours are used only for "[" and "]" letters in
    /// ColorizeCharacters. HighlightTextColor serves as the highlight colour of both the page text
    /// and the underscore.
    /// </summary>
    private readonly Color RedBracketColor = new Color(255, 173, 96);
    private readonly Color BlueBracketColor = new Color(198, 217, 241);
    private readonly Color ConsonantColor = new Color(220, 49, 29);
    private readonly Color VowelColor = new Color(20, 98, 204);
    private readonly Color HighlightTextColor = new Color(239, 104, 0);

    #endregion

    #region Introduction State

    private IAudio _introAudio;
    private IRectangleSprite _whiteBackground;
    private IGraphic _splashScreen;

    #endregion
    #region Book Scene State

    /// <summary>
    /// Created in LoadSentences and never reset afterwards. Each book pass appends its sentence and
    /// a space, so the page keeps every earlier sentence.
    /// </summary>
    private StringBuilder _pageTextBuilder;

    /// <summary>
    /// Narration clips for the book pass. Only the clips for the current dataset and pass are
    /// loaded; the rest stay null.
    /// </summary>
    private IAudio _data1, _data2, _data37, _data38, _data39, _data60, _data61, _data79, _data101, _data117, _data133;

    /// <summary>
    /// A new highlighter is created on each book pass and in the yes/no book scene, and each one is
    /// disposed before its state moves on.
    /// </summary>
    private IAudioSyncHighlighter _highlighter;
    private AudioSequence _bookSceneAudioSequence;

    private IGraphic _bookBackground;
    private IGraphic _pageGraphic;
    private IText _pageText;
    /// <summary>
    /// Starts at 0, so the first book pass is pass 1. It is only ever incremented in
    /// BookScene_State.
    /// </summary>
    private int _timesThroughBookScene;
    /// <summary>
    /// Keeps the book background and page text from being created twice across passes.
    /// </summary>
    private bool _hasInitializedBook;

    #endregion
    #region Multiple Choice State

    private IAudio _data3, _data4, _data5, _data6, _data7, _data8;

    private IGraphic _multipleChoiceBackground;
    private IGraphic _checkmarkButton;
    private IText _questionText;

    /// <summary>
    /// Set by AnswerBoxPressed. It stays null until a box is tapped, and CheckmarkButtonPressed
    /// compares it with _correctAnswer by reference.
    /// </summary>
    private AnswerBox _selectedAnswer;
    private AnswerBox _correctAnswer;
    private AnswerBox _firstAnswer;
    private AnswerBox _secondAnswer;
    private AnswerBox _thirdAnswer;
    private AnswerBox _fourthAnswer;
    /// <summary>
    /// Holds the four boxes in on-screen order once the shuffle has run, so index 0 is the top
    /// slot.
    /// </summary>
    private AnswerBox[] _answerBoxes;
    /// <summary>
    /// The correct answer is found by an exact match against one of these strings, and
    /// GetAnswerAudio matches them with Contains. Any change to this text has to be made in all
    /// three places.
    /// </summary>
    private string[] _answerStrings;
    /// <summary>
    /// Four slots at x 153, spaced 75 apart from y 200 down to y 425.
    /// </summary>
    private Point[] _answerLocations;

    private IAudio _answerChosenAudio, _submitAnswerAudio, _greatStrategyAudio, _usedToDoAudio, _tryThisOneAudio;

    #endregion
    #region Select Vowels State

    /// <summary>
    /// One entry per letter of _word, in word order. Many audio cues index this array at fixed
    /// positions.
    /// </summary>
    private Character[] _characters;
    /// <summary>
    /// The word whose letters are currently on screen. FindFirstVowel reads it to decide where
    /// vowel colouring starts, so it must match _characters.
    /// </summary>
    private string _word;
    /// <summary>
    /// Both counters are reset each time SelectVowels_State starts, so counts never carry over from
    /// an earlier pass.
    /// </summary>
    private int _numVowelsClicked;
    private int _numConsonantsClicked;

    private IAudio _selectVowelsAudio, _thatsAConsonantAudio, _secondTimeConsonantClickedAudio, _thirdTimeConsonantClickedAudio;
    private IAudio _data17, _data18, _data44, _data45, _data83, _data84, _data85, _data86, _data102, _data103, _data104, _data105, _data106,
                   _data118, _data119, _data120, _data121, _data122;

    /// <summary>
    /// Loaded only for dataset 3, and played after the word is rebuilt from its syllables.
    /// </summary>
    private IAudio _prisonShutSfx;

    private AudioSequence _allVowelsSelectedAudioSequence;

    #endregion
    #region Divide Syllables State

    private IAudio _data19, _data20, _data21, _data46, _data47, _data48, _data62, _data63, _data64, _data65, _data87, _data88, _data107, _data108, _data123, _data124;
    private AudioSequence _divideSyllablesAudioSequence;

    /// <summary>
    /// Created only by SeparateSyllables on dataset 2, pass 1. DisposeCharacters clears it again.
    /// </summary>
    private IText _underscoreText;
    private IGraphic _separator;
    private IRectangleSprite _splitBox;
    /// <summary>
    /// Reset on each entry to DivideSyllables_State. It counts real drags, and three of them end
    /// the step.
    /// </summary>
    private int _timesBarDragged;
    private bool _haveInitializedSeparator;
    private const int SeparationOffset = 40;
    private const int SeparatorInitialX = 125;
    private const int SeparatorInitialY = 228;

    #endregion
    #region Combine Syllables State

    private IAudio _data22, _data23, _data24, _data25, _data26, _data27,
                           _data49, _data50, _data51, _data52, _data53,
                           _data66, _data67, _data68, _data89, _data90,
                           _data91, _data92, _data93, _data109, _data125;

    /// <summary>
    /// Used by every dataset, but loaded per pass. The first- and second-syllable clips drive the
    /// syllable highlighting in the audio handlers.
    /// </summary>
    private IAudio _firstSyllableAudio, _secondSyllableAudio, _combineSyllablesAudio, _saySyllablesAndWordAudio, _nowLetsReadTheSentenceAudio;
    private AudioSequence _combineSyllablesAudioSequence;

    #endregion
    #region Split Syllables State

    private IAudio _data33, _data34, _data35, _data36;

    #endregion
    #region Play Animation State

    /// <summary>
    /// Kept alive after pass 4 so that LetsGo can dispose it.
    /// </summary>
    private IVideo _animation;
    /// <summary>
    /// Counts animation plays separately from book passes and is passed to the provider to choose
    /// the video.
    /// </summary>
    private int _animationTimesThrough;

    #endregion
    #region Book Scene With Buttons State

    private IGraphic _yesButton, _noButton;
    private IAudio _bookAudio, _didThatMakeSenseAudio, _selectYesOrNoAudio;
    /// <summary>
    /// The yes/no buttons and their Pressed handlers are created on the first pass and reused on
    /// later passes.
    /// </summary>
    private bool _haveButtonsBeenInitialized;

    #endregion
    #region Yes/No Chosen State

    private IAudio _itMakesSenseAudio, _letsKeepReadingAudio, _letsFinishStoryAudio, _prettySureItMakesSenseAudio;
    
    #endregion
    #region Let's Go State

    private IAudio _letsGoAudio;

    #endregion

    #endregion

    /// <summary>
    /// _audioSyncHighlighterFactory and _dataProvider must be set before anything below uses them.
    /// </summary>
    public SyllableStory(ActivityDependencies dependencies, IAudioSyncHighlighterFactory audioSyncHighlighterFactory) : base(dependencies)
    {
      _audioSyncHighlighterFactory = audioSyncHighlighterFactory;
      // The provider must exist before GetDatasetData and LoadSentences, because both read data
      // through it.
      _dataProvider = new SyllableStoryDataProvider(DynamicDataProvider);
      _data = _dataProvider.GetDatasetData(DataSet);

      // The dataset data must be loaded before this call, because the page text built here is
      // appended to on each book pass.
      LoadSentences();
    }
    
    /// <summary>
    /// Read-only accessor that exposes _data to derived classes. The other test_ properties do the
    /// same for their fields.
    /// </summary>
    protected QuaviTix.DynamicDataPOCOs.SyllableStoryData test_data
    {
      get { return _data; }
    }

    [State(IntroductionState)]
    public void Introduction_State()
    {
      // Any interaction number past the last case calls RepeatInteraction instead of doing more
      // work.
      switch (StateManager.Interaction)
      {
        case 0:
          // Loaded as required instruction audio and played in interaction 2.
          _introAudio = InitializeAudio("Intro", AudioType.Instruction, AudioRequirement.Required, true);
          // An 800 by 600 white rectangle with no parent. It is placed at the origin in the next
          // interaction.
          _whiteBackground = InitializeRectangleSprite(null);
          _whiteBackground.SetColor(Colors.White);
          _whiteBackground.Width = 800.0;
          _whiteBackground.Height = 600.0;
          _splashScreen = InitializeGraphic("SplashScreen", null, false, true);
          return;
        case 1:
          // The sprites are created in interaction 0 and placed here, one interaction later.
          _whiteBackground.Location = Point.Origin;
          _splashScreen.Location = Point.Origin;
          return;
        case 2:
          // WaitFor holds the state on this step until the intro clip ends. Only then does the
          // 1000 ms pause in interaction 3 start.
          StateManager.WaitFor(AudioManager.Play(_introAudio, false));
          return;
        case 3:
          StateManager.WaitFor(Delay(1000, true));
          return;
        case 4:
          // Only the splash image is disposed; the white rectangle stays behind later screens.
          _splashScreen.Dispose();
          // The next state comes from the provider, so the step after the intro can differ between
          // datasets.
          GoToNextState();
          return;
        default:
          StateManager.RepeatInteraction();
          return;
      }
    }

    /// <summary>
    /// Pre-fills the page with the target sentences of earlier datasets, so a later dataset
    /// continues the same story. Dataset 2 adds one sentence and dataset 3 adds three.
    /// </summary>
    private void LoadSentences()
    {
      // A fresh builder is made on each call. Dataset 1, and any dataset number without a case,
      // starts with an empty page.
      _pageTextBuilder = new StringBuilder();
      switch (DataSet)
      {
        case 1:
          break;
        case 2:
          // For dataset 3 the page starts as dataset 1's first sentence, then dataset 2's first
          // and second sentences, with a space after each one. This pass then appends its own
          // sentence after them.
          QuaviTix.DynamicDataPOCOs.SyllableStoryData datasetData1 = _dataProvider.GetDatasetData(1);
          _pageTextBuilder.Append(datasetData1.Entries[0].TargetSentence).Append(" ");
          break;
        case 3:
          QuaviTix.DynamicDataPOCOs.SyllableStoryData datasetData2 = _dataProvider.GetDatasetData(1);
          _pageTextBuilder.Append(datasetData2.Entries[0].TargetSentence).Append(" ");
          QuaviTix.DynamicDataPOCOs.SyllableStoryData datasetData3 = _dataProvider.GetDatasetData(2);
          _pageTextBuilder.Append(datasetData3.Entries[0].TargetSentence).Append(" ");
          _pageTextBuilder.Append(datasetData3.Entries[1].TargetSentence).Append(" ");
          break;
      }
    }

    /// <summary>
    /// The next state comes from the data provider for the current dataset, so the same state can
    /// lead to different places in different datasets.
    /// </summary>
    private void GoToNextState()
    {
      // Every normal state exit goes through here, so the same state can lead to different places
      // in different datasets.
      StateManager.GoToState(_dataProvider.GetNextState(DataSet));
    }

    #region Book Scene State

    protected int test_timesThroughBookScene
    {
      get { return _timesThroughBookScene; }
    }

    [State(BookSceneState)]
    public void BookScene_State()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          // This counter doubles as the 1-based index into _data.Entries for every later state in
          // the pass. It must be bumped before any audio or entry lookup.
          ++_timesThroughBookScene;
          // Clips are loaded here and wrapped into a sequence in the next interaction, so the
          // sequence never refers to clips that are not loaded yet.
          InitializeBookSceneAudio();
          // The background and the text are created on the first pass only. The page graphic is
          // replaced on each pass, and its name comes from the pass number.
          InitializeBook();

          // Only the first three passes add a sentence. A fourth pass (dataset 3) shows the page
          // as built so far with no new target sentence.
          if (_timesThroughBookScene < 4)
            _pageTextBuilder.Append(_data.Entries[_timesThroughBookScene - 1].TargetSentence).Append(" ");

          break;
        case 1:
          // The sequence must be built before the highlighter below, which is created from it.
          // PlaceBook must run first too, so that the IndexOf search sees the final page text.
          InitializeBookSceneAudioSequence();
          PlaceBook();

          // On the second pass of datasets 2 and 3, the page already holds earlier sentences, so
          // the highlighter is given the offset where the current target sentence starts.
          // Otherwise it would highlight from the top of the page.
          if (DataSet == 2 && _timesThroughBookScene == 2 || DataSet == 3 && _timesThroughBookScene == 2)
            _highlighter = _audioSyncHighlighterFactory.Create(_bookSceneAudioSequence, _pageText, true, _pageText.GetText().IndexOf(_data.Entries[_timesThroughBookScene - 1].TargetSentence, StringComparison.Ordinal));
          else
            _highlighter = _audioSyncHighlighterFactory.Create(_bookSceneAudioSequence, _pageText, true);

          break;
        case 2:
          // The highlighter was built on this same sequence, so page words light up as the
          // narration plays. The state waits until the whole sequence has finished.
          StateManager.WaitFor(AudioManager.PlayInstruction(_bookSceneAudioSequence, false));
          break;
        case 3:
          // Only the dataset 3 final pass holds the page for 3000 ms after the narration.
          if (DataSet == 3 && _timesThroughBookScene >= 4)
            StateManager.WaitFor(Delay(3000, true));

          break;
        case 4:
          // The highlighter is disposed on each pass, and a new one is made next pass. The
          // background is only hidden, because BookSceneWithButtons shows it again with the page
          // still on it.
          _highlighter.Dispose();
          _bookBackground.Visible = false;
          GoToNextState();
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    /// <summary>
    /// Loads the narration clips for the current dataset and pass. Dataset 1 ignores the pass
    /// number, and any dataset and pass pair without a case loads nothing.
    /// </summary>
    private void InitializeBookSceneAudio()
    {
      switch (DataSet)
      {
        case 1:
          _data1 = InitializeAudio("data1", AudioType.Instruction, AudioRequirement.Required, true);
          _data2 = InitializeAudio("data2", AudioType.Instruction, AudioRequirement.Required, true);
          break;
        case 2:
          switch (_timesThroughBookScene)
          {
            case 1:
              _data37 = InitializeAudio("data37", AudioType.Instruction, AudioRequirement.Required, true);
              _data38 = InitializeAudio("data38", AudioType.Instruction, AudioRequirement.Required, true);
              _data39 = InitializeAudio("data39", AudioType.Instruction, AudioRequirement.Required, true);
              break;
            case 2:
              _data60 = InitializeAudio("data60", AudioType.Instruction, AudioRequirement.Required, true);
              _data61 = InitializeAudio("data61", AudioType.Instruction, AudioRequirement.Required, true);
              break;
          }
          break;
        case 3:
          switch (_timesThroughBookScene)
          {
            case 1:
              _data79 = InitializeAudio("data79", AudioType.Instruction, AudioRequirement.Required, true);
              break;
            case 2:
              _data101 = InitializeAudio("data101", AudioType.Instruction, AudioRequirement.Required, true);
              break;
            case 3:
              _data117 = InitializeAudio("data117", AudioType.Instruction, AudioRequirement.Required, true);
              break;
            case 4:
              _data133 = InitializeAudio("data133", AudioType.Instruction, AudioRequirement.Required, true);
              break;
          }
          break;
      }
    }

    /// <summary>
    /// The page graphic is replaced on each pass. The background and text are created only once and
    /// then reused, so the text keeps its growing content.
    /// </summary>
    private void InitializeBook()
    {
      // The previous pass's scene image is disposed first, so scenes never stack on the page.
      if (_pageGraphic != null)
      {
        _pageGraphic.Dispose();
        _pageGraphic = null;
      }

      if (!_hasInitializedBook)
      {
        _bookBackground = InitializeGraphic("BookBackground", null, false, true);
        // The page text is created empty and parented to the background. PlaceBook fills it in.
        _pageText = InitializeText("", _bookBackground);
      }

      // The graphic name is built from the pass number; for example, pass 2 loads "scene2graphic".
      _pageGraphic = InitializeGraphic(string.Format("scene{0}graphic", _timesThroughBookScene), _bookBackground, false, true);
      _hasInitializedBook = true;
    }

    /// <summary>
    /// Each case wraps the clips that InitializeBookSceneAudio loaded for the same dataset and
    /// pass, so the two switches must list the same cases.
    /// </summary>
    private void InitializeBookSceneAudioSequence()
    {
      switch (DataSet)
      {
        case 1:
          _bookSceneAudioSequence = InitializeAudioSequence(_data1, _data2); 
          break;
        case 2:
          switch (_timesThroughBookScene)
          {
            case 1:
              _bookSceneAudioSequence = InitializeAudioSequence(_data37, _data38, _data39); 
              break;
            case 2:
              _bookSceneAudioSequence = InitializeAudioSequence(_data60, _data61);
              break;
          }
          break;
        case 3:
          switch (_timesThroughBookScene)
          {
            case 1:
              _bookSceneAudioSequence = InitializeAudioSequence(_data79); 
              break;
            case 2:
              _bookSceneAudioSequence = InitializeAudioSequence(_data101); 
              break;
            case 3:
              _bookSceneAudioSequence = InitializeAudioSequence(_data117); 
              break;
            case 4:
              _bookSceneAudioSequence = InitializeAudioSequence(_data133); 
              break;
          }
          break;
      }
    }

    private void PlaceBook()
    {
      _bookBackground.Visible = true;
      _bookBackground.Location = Point.Origin;
      // The position and font size come from the provider per dataset and pass, because the page
      // text gets longer on each pass.
      _pageGraphic.Location = _dataProvider.GetPageGraphicLocation(DataSet, _timesThroughBookScene);
      _pageText.FontFamily = FontFamily.ABeeZee;
      _pageText.FontSize = _dataProvider.GetPageTextFontSize(DataSet, _timesThroughBookScene);
      // A fixed width of 320 makes the growing page text wrap onto more lines, not widen.
      _pageText.Width = 320.0;
      // The four leading spaces are part of the page text, so any offset found with IndexOf
      // already accounts for them.
      _pageText.SetText("    " + _pageTextBuilder);
      _pageText.Location = _dataProvider.GetPageTextLocation(DataSet, _timesThroughBookScene);
      _pageText.SetHighlightColor(HighlightTextColor);
    }

    #endregion

    #region Multiple Choice State

    protected AnswerBox test_selectedAnswer
    {
      get { return _selectedAnswer; }
    }

    protected AnswerBox test_correctAnswer
    {
      get { return _correctAnswer; }
    }

    protected AnswerBox[] test_answerBoxes
    {
      get { return _answerBoxes; }
    }

    protected IGraphic test_checkmarkButton
    {
      get { return _checkmarkButton; }
    }

    [State(MultipleChoiceState)]
    public void MultipleChoice_State()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          _data3 = InitializeAudio("data3", AudioType.Instruction, AudioRequirement.Required, true);
          _data4 = InitializeAudio("data4", AudioType.Instruction, AudioRequirement.Required, true);
          _data5 = InitializeAudio("data5", AudioType.Instruction, AudioRequirement.Required, true);
          _data6 = InitializeAudio("data6", AudioType.Instruction, AudioRequirement.Required, true);
          _data7 = InitializeAudio("data7", AudioType.Instruction, AudioRequirement.Required, true);
          _data8 = InitializeAudio("data8", AudioType.Instruction, AudioRequirement.Required, true);

          _answerBoxes = new AnswerBox[4];
          // Every pass rebuilds the array, the boxes and the shuffle from scratch when this state
          // is entered.
          _answerStrings = new string[] {"Ask a friend.", "Guess the word.", "Ignore it.", "Break it into syllables."};
          _answerLocations = new Point[] {new Point(153, 200), new Point(153, 275), new Point(153, 350), new Point(153, 425)};

          _multipleChoiceBackground = InitializeGraphic("MultipleChoiceBackground", null, false, true);
          // The question is parented to the background, so moving or disposing the background also
          // moves or disposes it.
          _questionText = InitializeText("What do you do when you see a long word?", _multipleChoiceBackground);
          _questionText.FontFamily = FontFamily.ABeeZee;
          _questionText.Width = 350.0;
          _questionText.Location = new Point(139, 112);

          // Each box gets three graphics and a text. Only the plain box is parented to the
          // background; the highlight image and the text are re-parented to the button inside the
          // AnswerBox constructor.
          for (int index = 0; index < _answerBoxes.Length; ++index)
          {
            IGraphic answerBox = InitializeGraphic("AnswerBox", _multipleChoiceBackground, false, true);
            IGraphic answerBoxHi = InitializeGraphic("AnswerBoxHi", null, false, true);
            IGraphic answerBoxGrayed = InitializeGraphic("AnswerBoxGray", null, false, true);
            IText answerText = InitializeText(_answerStrings[index], null);

            _answerBoxes[index] = new AnswerBox(answerText, answerBox, answerBoxHi, answerBoxGrayed);
            // Each box stores its index from before the shuffle under Vars["index"]. The handlers
            // below find the box by reference instead of reading this index.
            _answerBoxes[index].AnswerButton.Pressed += AnswerBoxPressed;
            _answerBoxes[index].AnswerButton.Enable();
            _answerBoxes[index].AnswerButton.Vars["index"] = index;

            // The correct box is kept by reference before the shuffle, so it stays correct
            // whatever position it lands in.
            if (_answerStrings[index] == "Break it into syllables.")
              _correctAnswer = _answerBoxes[index];
          }

          // The shuffle happens before the letters a-d are added, so the letters follow the
          // shuffled on-screen order.
          _answerBoxes.Shuffle(RandomFactory);

          // Slots are assigned after the shuffle, so the box that lands in array position 0 goes
          // to the top slot at y 200.
          for (int index = 0; index < _answerBoxes.Length; ++index)
            _answerBoxes[index].Location = _answerLocations[index];

          // These four references give the on-screen order that interactions 3 to 6 use to read
          // the answers from top to bottom.
          _firstAnswer = _answerBoxes[0];
          _secondAnswer = _answerBoxes[1];
          _thirdAnswer = _answerBoxes[2];
          _fourthAnswer = _answerBoxes[3];

          // For example, if "Ignore it." lands first, its text becomes "a. Ignore it.".
          // GetAnswerAudio still finds its clip because it matches with Contains.
          _firstAnswer.AnswerText.SetText(string.Format("a. {0}", _firstAnswer.AnswerText.GetText()));
          _secondAnswer.AnswerText.SetText(string.Format("b. {0}", _secondAnswer.AnswerText.GetText()));
          _thirdAnswer.AnswerText.SetText(string.Format("c. {0}", _thirdAnswer.AnswerText.GetText()));
          _fourthAnswer.AnswerText.SetText(string.Format("d. {0}", _fourthAnswer.AnswerText.GetText()));

          // The gray checkmark carries the coloured one as its highlight sprite. It is not enabled
          // here; AnswerChosen_State enables it after the prompt.
          _checkmarkButton = InitializeGraphic("CheckbuttonGray", _multipleChoiceBackground, false, true);
          _checkmarkButton.HighlightSprite = InitializeGraphic("Checkbutton", _checkmarkButton, false, true);
          _checkmarkButton.Location = new Point(684, 320);
          _checkmarkButton.Pressed += CheckmarkButtonPressed;
          break;
        case 1:
          _multipleChoiceBackground.Location = Point.Origin;
          // The background is placed one interaction after it was created, and the question clip
          // plays as soon as it is on screen.
          StateManager.WaitFor(AudioManager.PlayInstruction(_data3, false));
          break;
        case 2:
          StateManager.WaitFor(AudioManager.PlayInstruction(_data4, false));
          break;
        case 3:
          // Each answer is highlighted while its own clip plays, and it is unhighlighted at the
          // start of the next step.
          _firstAnswer.Highlight();
          StateManager.WaitFor(AudioManager.Play(GetAnswerAudio(_firstAnswer.AnswerText.GetText()), false));
          break;
        case 4:
          _firstAnswer.Unhighlight();
          _secondAnswer.Highlight();
          StateManager.WaitFor(AudioManager.Play(GetAnswerAudio(_secondAnswer.AnswerText.GetText()), false));
          break;
        case 5:
          _secondAnswer.Unhighlight();
          _thirdAnswer.Highlight();
          StateManager.WaitFor(AudioManager.Play(GetAnswerAudio(_thirdAnswer.AnswerText.GetText()), false));
          break;
        case 6:
          _thirdAnswer.Unhighlight();
          _fourthAnswer.Highlight();
          StateManager.WaitFor(AudioManager.Play(GetAnswerAudio(_fourthAnswer.AnswerText.GetText()), false));
          break;
        case 7:
          _fourthAnswer.Unhighlight();
          // Answers can be tapped only after all four have been read.
          EnableUserInput(15000, false);
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    /// <summary>
    /// Contains is used because the box text has an "a. "-style prefix by the time this runs. Text
    /// that matches none of the four answers gets null.
    /// </summary>
    private IAudio GetAnswerAudio(string text)
    {
      // The checks run in order and the first match wins. A text holding two answer strings would
      // get the earlier clip.
      if (text.Contains("Ask a friend."))
        return _data5;
      if (text.Contains("Guess the word."))
        return _data6;
      if (text.Contains("Ignore it."))
        return _data7;
      return text.Contains("Break it into syllables.") ? _data8 : null;
    }

    private void AnswerBoxPressed(object sender, PressEventArgs args)
    {
      // Every box is visited, so a new tap clears the highlight left by an earlier choice.
      for (int index = 0; index < _answerBoxes.Length; ++index)
      {
        // The sender is matched by reference against each box's button, so only the tapped box
        // stays highlighted.
        if (_answerBoxes[index].AnswerButton == sender)
        {
          _answerBoxes[index].Highlight();
          _selectedAnswer = _answerBoxes[index];
        }
        else
          _answerBoxes[index].Unhighlight();
      }
      
      // The answer is not checked here; AnswerChosen plays that answer's clip and then waits for
      // the checkmark.
      StateManager.GoToState(AnswerChosenState);
    }

    /// <summary>
    /// Enabled only in AnswerChosen_State, after the submit prompt has played.
    /// </summary>
    private void CheckmarkButtonPressed(object sender, PressEventArgs args)
    {
      // Stops the flashing started in AnswerChosen_State before the result state begins.
      _checkmarkButton.StopFlashing();
      // The checkmark compares box references. If no answer has been picked, _selectedAnswer is
      // null and is treated as wrong.
      StateManager.GoToState(_selectedAnswer == _correctAnswer ? CorrectAnswerChosenState : IncorrectAnswerChosenState);
    }
    
    [State(AnswerChosenState)]
    public void AnswerChosen_State()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          // Input is off while the chosen answer is read back. Once it is enabled again, tapping
          // another box re-enters this state with the new choice.
          UserInput.Disable();
          _submitAnswerAudio = InitializeAudio("data9", AudioType.Instruction, AudioRequirement.Required, true);
          // Replays the clip for whichever answer was tapped, found from its displayed text.
          _answerChosenAudio = GetAnswerAudio(_selectedAnswer.AnswerText.GetText());
          break;
        case 1:
          StateManager.WaitFor(AudioManager.Play(_answerChosenAudio, false));
          break;
        case 2:
          // The flashing and the enabling are set up in the same step as the prompt, but the
          // prompt's WaitFor holds the next interaction until the clip ends.
          StateManager.WaitFor(AudioManager.PlayInstruction(_submitAnswerAudio, false));
          // The checkmark is enabled only after the prompt, so it can't be pressed while the
          // chosen answer is still being read out.
          _checkmarkButton.StartFlashing();
          _checkmarkButton.Enable();
          break;
        case 3:
          // Input is opened again so the child can press the checkmark or pick a different box.
          UserInput.Enable();
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    [State(CorrectAnswerChosenState)]
    public void CorrectAnswerChosen_State()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          // Input is shut for the praise clip and stays shut until a later state enables it.
          DisableUserInput(true);
          _greatStrategyAudio = InitializeAudio("data10", AudioType.Instruction, AudioRequirement.Required, true);
          break;
        case 1:
          StateManager.WaitFor(AudioManager.Play(_greatStrategyAudio, false));
          break;
        case 2:
          // Disposing the background also removes the answer boxes and checkmark parented to it.
          _multipleChoiceBackground.Dispose();
          GoToNextState();
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }
    
    [State(IncorrectAnswerChosenState)]
    public void IncorrectAnswerChosen_State()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          DisableUserInput(true);
          // The checkmark is disabled so the wrong answer can't be submitted again. From now on,
          // only a tap on the correct box moves on.
          _checkmarkButton.Disable();
          _usedToDoAudio = InitializeAudio("data11", AudioType.Instruction, AudioRequirement.Required, true);
          _tryThisOneAudio = InitializeAudio("data12", AudioType.Instruction, AudioRequirement.Required, true);
          break;
        case 1:
          StateManager.WaitFor(AudioManager.Play(_usedToDoAudio, false));
          break;
        case 2:
          // Every box except the correct one is unhighlighted, grayed and disabled, which leaves
          // one tappable choice.
          for (int index = 0; index < _answerBoxes.Length; ++index)
          {
            if (_answerBoxes[index] != _correctAnswer)
            {
              _answerBoxes[index].Unhighlight();
              _answerBoxes[index].AnswerButton.Gray();
              _answerBoxes[index].AnswerButton.Disable();
            }
          }
          
          // The correct box's handler is swapped so that tapping it now goes straight to the
          // correct state without another checkmark step.
          _correctAnswer.AnswerButton.Pressed -= AnswerBoxPressed;
          _correctAnswer.AnswerButton.Pressed += ForceCorrectAnswerPressed;
          // While this clip plays, AudioStarted highlights the correct box, and AudioStopped
          // removes the highlight when it ends.
          StateManager.WaitFor(AudioManager.PlayInstruction(_tryThisOneAudio, false));
          break;
        case 3:
          // Input opens only after the "try this one" prompt has finished.
          EnableUserInput(15000, false);
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }
    
    private void ForceCorrectAnswerPressed(object sender, PressEventArgs args)
    {
      // This highlight stays on, so the chosen box is shown while the praise clip plays and until
      // the background is disposed.
      _correctAnswer.Highlight();
      StateManager.GoToState(CorrectAnswerChosenState);
    }

    #endregion

    #region Select Vowels State

    protected Character[] test_characters
    {
      get { return _characters; }
    }
    
    [State(SelectVowelsState)]
    public void SelectVowels_State()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          // Reset on each pass, so the vowel target and the three-consonant limit apply afresh to
          // each word.
          _numVowelsClicked = 0;
          _numConsonantsClicked = 0;

          // A null check is needed because datasets whose flow skips the multiple-choice question
          // never create this background.
          if (_multipleChoiceBackground != null)
            _multipleChoiceBackground.Dispose();
          
          // The word comes from the current pass's entry, so the pass counter must already have
          // been bumped by BookScene_State.
          _word = _data.Entries[_timesThroughBookScene - 1].TargetWord;
          // Brackets in TargetWord are stripped so only letters become tappable characters.
          _word = _word.Replace("[", "").Replace("]", "");
          
          // Letters are created and enabled here but laid out in the next interaction.
          InitializeCharacters(_word);
          EnableCharacters();
          
          // The first two consonant-tap clips are loaded here. The third is loaded in
          // ForcePickVowels_State.
          _selectVowelsAudio = InitializeAudio("instruct2", AudioType.Instruction, AudioRequirement.Required, true);
          _thatsAConsonantAudio = InitializeAudio("instruct3", AudioType.Instruction, AudioRequirement.Required, true);
          _secondTimeConsonantClickedAudio = InitializeAudio("instruct9", AudioType.Instruction, AudioRequirement.Required, true);
          break;
        case 1:
          PlaceCharacters();
          break;
        case 2:
          StateManager.WaitFor(AudioManager.PlayInstruction(_selectVowelsAudio, false));
          break;
        case 3:
          EnableUserInput(15000, false);
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    /// <summary>
    /// Creates one tappable text per character of the word, in word order. Every character index
    /// used by the audio cues depends on this order.
    /// </summary>
    private void InitializeCharacters(string word)
    {
      // The array length equals the word length, so an empty word produces no letters.
      _characters = new Character[word.Length];
      
      for (int index = 0; index < _characters.Length; ++index)
      {
        // Each letter is its own text sprite with no parent, so PlaceCharacters positions it in
        // screen coordinates.
        IText text = InitializeText(word[index].ToString(), null);
        _characters[index] = new Character(text);
        _characters[index].Text.Pressed += CharacterPressed;
      }
    }

    private void EnableCharacters()
    {
      for (int index = 0; index < _characters.Length; ++index)
        _characters[index].Text.Enable();
    }

    /// <summary>
    /// Letters are laid out left to right from x 266 at y 248, each one advanced by the previous
    /// letter's natural width.
    /// </summary>
    private void PlaceCharacters()
    {
      // For example, with letter widths 40 and 36, letter 0 sits at x 266, letter 1 at 306 and
      // letter 2 at 342, all at y 248.
      int x = 266;
      for (int index = 0; index < _characters.Length; ++index)
      {
        _characters[index].Location = new Point(x, 248);
        x += _characters[index].Text.NaturalWidth;
      }
    }

    /// <summary>
    /// Also removes the underscore created for dataset 2, pass 1. Call only while _characters is
    /// set.
    /// </summary>
    private void DisposeCharacters()
    {
      // The underscore is cleared here so it does not outlive the letters it was placed between.
      if (_underscoreText != null)
      {
        _underscoreText.Dispose();
        _underscoreText = null;
      }
 
      // Each letter is disposed and its slot nulled, and then the array itself is dropped. A later
      // InitializeCharacters builds a new one.
      for (int index = 0; index < _characters.Length; ++index)
      {
        _characters[index].Dispose();
        _characters[index] = null;
      }
      
      _characters = null;
    }

    private void CharacterPressed(object sender, PressEventArgs args)
    {
      // A sender that is not a text sprite is ignored without any count or cue.
      IText text = sender as IText;
      
      if (text == null)
        return;
      
      // A vowel is coloured as soon as it is tapped. The text disable below stops it from being
      // tapped again.
      if (IsVowel(text.GetText()))
      {
        text.SetColor(VowelColor);
        ++_numVowelsClicked;
      }
      else if (IsConsonant(text.GetText()))
      {
        // The count picks which cue plays: first tap, second tap, or on the third the forced-vowel
        // state.
        ++_numConsonantsClicked;
        switch (_numConsonantsClicked)
        {
          case 1:
            // Play is not wrapped in WaitFor, so the clip runs while the child can keep tapping.
            AudioManager.Play(_thatsAConsonantAudio, false);
            break;
          case 2:
            AudioManager.Play(_secondTimeConsonantClickedAudio, false);
            break;
          // On the third consonant tap the method returns early, so the vowel-count check below
          // never runs for that tap.
          case 3:
            text.Disable();
            StateManager.GoToState(ForcePickVowelsState);
            return;
        }
      }
      
      // Each tapped letter is disabled, whether vowel or consonant, so a vowel can't be counted
      // twice.
      text.Disable();
      
      // The third pass expects three vowels and the others expect two. Reaching the count disables
      // every letter, so no extra taps land before the state change.
      if ((_timesThroughBookScene != 3 && _numVowelsClicked == 2) || (_timesThroughBookScene == 3 && _numVowelsClicked == 3))
      {
        for (int index = 0; index < _characters.Length; ++index)
          _characters[index].Text.Disable();

        StateManager.GoToState(AllVowelsSelectedState);
      }
    }

    /// <summary>
    /// Only single-letter strings are passed in. Y is counted as a consonant here, never as a
    /// vowel.
    /// </summary>
    protected bool IsVowel(string character)
    {
      // ToLower lets upper-case vowels count as well.
      return "aeiou".Contains(character.ToLower());
    }

    protected bool IsConsonant(string character)
    {
      // A character in neither list, such as a bracket or a digit, counts as neither vowel nor
      // consonant. A tap on it plays no cue but still disables it.
      return "bcdfghjklmnpqrstvwxyz".Contains(character.ToLower());
    }

    private bool IsSquareBracket(string character)
    {
      // Letters built from TargetWord have their brackets stripped, so only words rebuilt from the
      // syllable fields can contain bracket letters.
      return "[]".Contains(character);
    }
    
    /// <summary>
    /// Reached on the third consonant tap; the activity colours the vowels for the child and then
    /// carries on as if they had all been found.
    /// </summary>
    [State(ForcePickVowelsState)]
    public void ForcePickVowels_State()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          DisableUserInput(true);
          
          // All letters are disabled so that no more taps are counted while the forced colouring
          // plays.
          for (int index = 0; index < _characters.Length; ++index)
            _characters[index].Text.Disable();
          
          // The third-consonant clip is loaded only when this state is reached.
          _thirdTimeConsonantClickedAudio = InitializeAudio("instruct10", AudioType.Instruction, AudioRequirement.Required, true);
          break;
        case 1:
          StateManager.WaitFor(AudioManager.Play(_thirdTimeConsonantClickedAudio, false));
          break;
        case 2:
          ColorizeVowels();
          // ColorizeVowels relies on _word still matching the displayed letters.
          break;
        case 3:
          // A 1000 ms pause keeps the coloured vowels on screen before the shared all-vowels step
          // runs.
          StateManager.WaitFor(Delay(1000, true));
          break;
        case 4:
          StateManager.GoToState(AllVowelsSelectedState);
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    [State(AllVowelsSelectedState)]
    public void AllVowelsSelected_State()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          // ColorizeVowels colours any vowel in its range that was not tapped, so both the normal
          // path and the forced path end with the same colouring.
          DisableUserInput(true);
          ColorizeVowels();
          // Clips are loaded here, and the sequence is built from them in the next interaction.
          InitializeAllVowelsSelectedAudio();
          break;
        case 1:
          InitializeAllVowelsSelectedAudioSequence();
          break;
        case 2:
          // Each clip in the sequence fires AudioStarted. For example, on dataset 1, _data18 turns
          // letters 2 and 3 to the consonant colour.
          StateManager.WaitFor(AudioManager.Play(_allVowelsSelectedAudioSequence, false));
          break;
        case 3:
          if (DataSet == 3)
          {
            // The letters from SelectVowels are still in _characters at this point, which
            // DisposeCharacters needs.
            DisposeCharacters();
            // Dataset 3 rebuilds the letters from the two syllable fields. Any square brackets
            // those fields contain then show as letters and get bracket colours.
            _word = _data.Entries[_timesThroughBookScene - 1].FirstSyllable + _data.Entries[_timesThroughBookScene - 1].SecondSyllable;
            InitializeCharacters(_word);
            // Colour is applied before layout, and bracket letters take their colour here because
            // ColorizeCharacters covers the whole word.
            ColorizeCharacters();
            PlaceCharacters();
          }

          break;
        // The cell-shut sound plays only for dataset 3, after the word has been rebuilt from its
        // syllables.
        case 4:
          if (DataSet == 3)
            StateManager.WaitFor(AudioManager.Play(_prisonShutSfx, false));

          break;
        case 5:
          // Any colouring done here stays on screen into the next state.
          GoToNextState();
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    /// <summary>
    /// Dataset 3 loads the cell-shut sound on every pass, and datasets 1 and 2 load the same pair
    /// whatever the pass.
    /// </summary>
    private void InitializeAllVowelsSelectedAudio()
    {
      switch (DataSet)
      {
        case 1:
          _data17 = InitializeAudio("data17", AudioType.Instruction, AudioRequirement.Required, true);
          _data18 = InitializeAudio("data18", AudioType.Instruction, AudioRequirement.Required, true);
          break;
        case 2:
          _data44 = InitializeAudio("data44", AudioType.Instruction, AudioRequirement.Required, true);
          _data45 = InitializeAudio("data45", AudioType.Instruction, AudioRequirement.Required, true);
          break;
        case 3:
          _prisonShutSfx = InitializeAudio("PrisonCellShut", AudioType.Sfx, AudioRequirement.Required, true);
          switch (_timesThroughBookScene)
          {
            case 1:
              _data83 = InitializeAudio("data83", AudioType.Instruction, AudioRequirement.Required, true);
              _data84 = InitializeAudio("data84", AudioType.Instruction, AudioRequirement.Required, true);
              _data85 = InitializeAudio("data85", AudioType.Instruction, AudioRequirement.Required, true);
              _data86 = InitializeAudio("data86", AudioType.Instruction, AudioRequirement.Required, true);
              break;
            case 2:
              _data102 = InitializeAudio("data102", AudioType.Instruction, AudioRequirement.Required, true);
              _data103 = InitializeAudio("data103", AudioType.Instruction, AudioRequirement.Required, true);
              _data104 = InitializeAudio("data104", AudioType.Instruction, AudioRequirement.Required, true);
              _data105 = InitializeAudio("data105", AudioType.Instruction, AudioRequirement.Required, true);
              _data106 = InitializeAudio("data106", AudioType.Instruction, AudioRequirement.Required, true);
              break;
            case 3:
              _data118 = InitializeAudio("data118", AudioType.Instruction, AudioRequirement.Required, true);
              _data119 = InitializeAudio("data119", AudioType.Instruction, AudioRequirement.Required, true);
              _data120 = InitializeAudio("data120", AudioType.Instruction, AudioRequirement.Required, true);
              _data121 = InitializeAudio("data121", AudioType.Instruction, AudioRequirement.Required, true);
              _data122 = InitializeAudio("data122", AudioType.Instruction, AudioRequirement.Required, true);
              break;
          }
          break;
      }
    }

    private void InitializeAllVowelsSelectedAudioSequence()
    {
      switch (DataSet)
      {
        case 1:
          // These sequences are built directly instead of through InitializeAudioSequence, from
          // clips loaded one interaction earlier.
          _allVowelsSelectedAudioSequence = new AudioSequence(_data17, _data18);
          break;
        case 2:
          _allVowelsSelectedAudioSequence = new AudioSequence(_data44, _data45);
          break;
        case 3:
          switch (_timesThroughBookScene)
          {
            case 1:
              _allVowelsSelectedAudioSequence = new AudioSequence(_data83, _data84, _data85, _data86);
              break;
            case 2:
              _allVowelsSelectedAudioSequence = new AudioSequence(_data102, _data103, _data104, _data105, _data106);
              break;
            case 3:
              _allVowelsSelectedAudioSequence = new AudioSequence(_data118, _data119, _data120, _data121, _data122);
              break;
          }
          break;
      }
    }
    
    #endregion

    #region Divide Syllables State

    protected IGraphic test_separator
    {
      get { return _separator; }
    }

    protected IRectangleSprite test_splitBox
    {
      get { return _splitBox; }
    }
    
    [State(DivideSyllablesState)]
    public void DivideSyllables_State()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          // Three real drags are allowed on each pass before the split is done for the child.
          _timesBarDragged = 0;

          if (DataSet == 2 && _timesThroughBookScene == 2)
          {
            // Dataset 2, pass 2 skips the vowel states, so its letters are first created here from
            // the syllables.
            _word = _data.Entries[_timesThroughBookScene - 1].FirstSyllable + _data.Entries[_timesThroughBookScene - 1].SecondSyllable;
            InitializeCharacters(_word);
          }
          
          InitializeSeparator();
          // A 30 by 180 rectangle that acts as the drop target. A drag that touches it splits the
          // word, and the provider places it per dataset and pass.
          _splitBox = InitializeRectangleSprite(null);
          _splitBox.Width = 30.0;
          _splitBox.Height = 180.0;
          _splitBox.Location = _dataProvider.GetSplitBoxLocation(DataSet, _timesThroughBookScene);
          
          // Clips load here, the sequence is built next interaction, and it plays in interaction
          // 2.
          InitializeDivideSyllablesAudio();
          break;
        case 1:
          InitializeDivideSyllablesAudioSequence();
          
          // That same pass is not recoloured here, because the AudioStarted cues for that pass set
          // its colours one letter at a time.
          if (DataSet != 2 || _timesThroughBookScene != 2)
            ColorizeCharacters();
          
          // Letters are laid out only after they are coloured, and they keep their layout until
          // SeparateSyllables moves them.
          PlaceCharacters();
          // The bar is sent back to the start position on each pass and its dragging turned on
          // again. The previous pass locked it at the split location.
          _separator.Location = new Point(125, 228);
          _separator.Dragging.IsEnabled = true;
          _separator.Enable();
          break;
        case 2:
          // The bar stays hidden until a cue in this sequence makes it visible.
          StateManager.WaitFor(AudioManager.PlayInstruction(_divideSyllablesAudioSequence, false));
          break;
        case 3:
          // Dragging becomes possible only after the instruction has finished.
          EnableUserInput(15000, false);
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    /// <summary>
    /// Loads the clips for the current dataset and pass. The cues in AudioManager_AudioStarted
    /// refer to several of these fields.
    /// </summary>
    private void InitializeDivideSyllablesAudio()
    {
      switch (DataSet)
      {
        case 1:
          _data19 = InitializeAudio("data19", AudioType.Instruction, AudioRequirement.Required, true);
          _data20 = InitializeAudio("data20", AudioType.Instruction, AudioRequirement.Required, true);
          _data21 = InitializeAudio("data21", AudioType.Instruction, AudioRequirement.Required, true);
          break;
        case 2:
          switch (_timesThroughBookScene)
          {
            case 1:
              _data46 = InitializeAudio("data46", AudioType.Instruction, AudioRequirement.Required, true);
              _data47 = InitializeAudio("data47", AudioType.Instruction, AudioRequirement.Required, true);
              _data48 = InitializeAudio("data48", AudioType.Instruction, AudioRequirement.Required, true);
              break;
            case 2:
              _data62 = InitializeAudio("data62", AudioType.Instruction, AudioRequirement.Required, true);
              _data63 = InitializeAudio("data63", AudioType.Instruction, AudioRequirement.Required, true);
              _data64 = InitializeAudio("data64", AudioType.Instruction, AudioRequirement.Required, true);
              _data65 = InitializeAudio("data65", AudioType.Instruction, AudioRequirement.Required, true);
              break;
          }
          break;
        case 3:
          switch (_timesThroughBookScene)
          {
            case 1:
              _data87 = InitializeAudio("data87", AudioType.Instruction, AudioRequirement.Required, true);
              _data88 = InitializeAudio("data88", AudioType.Instruction, AudioRequirement.Required, true);
              break;
            case 2:
              _data107 = InitializeAudio("data107", AudioType.Instruction, AudioRequirement.Required, true);
              _data108 = InitializeAudio("data108", AudioType.Instruction, AudioRequirement.Required, true);
              break;
            case 3:
              _data123 = InitializeAudio("data123", AudioType.Instruction, AudioRequirement.Required, true);
              _data124 = InitializeAudio("data124", AudioType.Instruction, AudioRequirement.Required, true);
              break;
          }
          break;
      }
    }

    /// <summary>
    /// The sequence is built from clips loaded in the previous interaction, so these two steps must
    /// stay in this order.
    /// </summary>
    private void InitializeDivideSyllablesAudioSequence()
    {
      switch (DataSet)
      {
        case 1:
          _divideSyllablesAudioSequence = new AudioSequence(_data19, _data20, _data21);
          break;
        case 2:
          switch (_timesThroughBookScene)
          {
            case 1:
              _divideSyllablesAudioSequence = new AudioSequence(_data46, _data47, _data48); 
              break;
            case 2:
              _divideSyllablesAudioSequence = new AudioSequence(_data62, _data63, _data64, _data65); 
              break;
          }
          break;
        case 3:
          switch (_timesThroughBookScene)
          {
            case 1:
              _divideSyllablesAudioSequence = new AudioSequence(_data87, _data88); 
              break;
            case 2:
              _divideSyllablesAudioSequence = new AudioSequence(_data107, _data108); 
              break;
            case 3:
              _divideSyllablesAudioSequence = new AudioSequence(_data123, _data124); 
              break;
          }
          break;
      }
    }
    
    /// <summary>
    /// The drag handlers are attached only once, for the same reason; later passes reuse the same
    /// bar.
    /// </summary>
    private void InitializeSeparator()
    {
      // Creating the bar again would add a second pair of handlers, so each drag would be handled
      // twice.
      if (!_haveInitializedSeparator)
      {
        _separator = InitializeGraphic("Separator", null, false, true);
        _separator.PressMoved += SeparatorPressMoved;
        _separator.PressEnded += SeparatorPressEnded;
        // The bar starts hidden; the instruction cues for each dataset make it visible.
        _separator.Visible = false;
      }
      
      _haveInitializedSeparator = true;
    }

    private void SeparatorPressMoved(object sender, PressEventArgs args)
    {
      IGraphic draggedSeparator = sender as IGraphic;
      
      if (draggedSeparator == null)
        return;
      
      // The Y is pinned to 228 on every move, so the bar can only slide sideways along the word.
      draggedSeparator.Location = new Point(draggedSeparator.X, 228);
      
      // Touching the split box while still dragging is enough to split; the child does not need to
      // let go.
      if (draggedSeparator.IsCollidingWith(_splitBox))
      {
        // The word is split, the bar parked at the provider's location, and dragging turned off
        // before the state change, so later move events can't split again.
        SeparateSyllables();
        draggedSeparator.Location = _dataProvider.GetPostSplitSeparatorLocation(DataSet, _timesThroughBookScene);
        draggedSeparator.Dragging.IsEnabled = false;
        draggedSeparator.Disable();
        GoToNextState();
      }
    }

    private void SeparatorPressEnded(object sender, PressEventArgs args)
    {
      IGraphic draggedSeparator = sender as IGraphic;
      
      if (draggedSeparator == null)
        return;
      
      // Only drags long enough to suppress a press count toward the three tries; a plain tap does
      // not.
      if (draggedSeparator.Dragging.WasDraggedTooFarToFirePressedEvent)
        ++_timesBarDragged;
      
      // After three drags that end away from the split box, the word is split for the child anyway
      // and the activity moves on.
      if (_timesBarDragged >= 3 && !draggedSeparator.IsCollidingWith(_splitBox))
      {
        SeparateSyllables();
        draggedSeparator.Location = _dataProvider.GetPostSplitSeparatorLocation(DataSet, _timesThroughBookScene);
        draggedSeparator.Dragging.IsEnabled = false;
        draggedSeparator.Disable();
        GoToNextState();
      }
      else if (!draggedSeparator.IsCollidingWith(_splitBox))
        draggedSeparator.Location = new Point(125, 228);
    }

    /// <summary>
    /// Returns -1 when the word has no vowel.
    /// </summary>
    private int FindFirstVowel(string word)
    {
      // Returns the first index whose letter counts as a vowel, testing one letter at a time.
      for (int index = 0; index < word.Length; ++index)
      {
        if (IsVowel(word[index].ToString()))
          return index;
      }
      
      return -1;
    }

    private void SeparateSyllables()
    {
      // The split index is the length of FirstSyllable. For "rab" plus "bit", letters 0 to 2 move
      // left and 3 to 5 move right.
      string firstSyllable = _data.Entries[_timesThroughBookScene - 1].FirstSyllable;
      
      for (int index = 0; index < _characters.Length; ++index)
      {
        // Letters of the first syllable move 40 to the left and the rest move 40 to the right. For
        // example, two letters 36 apart end up 36 + 80 = 116 apart across the split.
        int num = 40;
        
        // The split point is the length of FirstSyllable, so the displayed characters must line up
        // one-to-one with the syllable text.
        if (index < firstSyllable.Length)
        {
          num = -40;
          
          // On dataset 2, pass 1 the first syllable moves a further 30 left, 70 in all, which
          // leaves room for the underscore placed at x 314.
          if (DataSet == 2 && _timesThroughBookScene == 1)
            num -= 30;
        }
        
        // The new position is computed from each letter's current X and Y, so the letters must
        // already be laid out. Running this twice would shift them twice.
        _characters[index].Location = new Point(_characters[index].Text.X + num, _characters[index].Text.Y);
      }

      if (DataSet == 2 && _timesThroughBookScene == 1)
      {
        // The underscore is drawn at the letters' font size of 72 and flashes on the _data49 cue.
        _underscoreText = InitializeText("_", null);
        _underscoreText.FontSize = 72.0;
        _underscoreText.Location = new Point(314, 248);
        _underscoreText.SetHighlightColor(HighlightTextColor);
      }
    }

    private void RecombineSyllables()
    {
      // Brackets are stripped again, so the rebuilt letters come from TargetWord. They get their
      // colour and layout in the next interaction.
      _word = _data.Entries[_timesThroughBookScene - 1].TargetWord;
      _word = _word.Replace("[", "").Replace("]", "");
      DisposeCharacters();
      InitializeCharacters(_word);
    }

    private void ColorizeVowels()
    {
      // For example, with "rabbit" the first vowel is at index 1 and the loop covers indexes 1 to
      // 4. It colours 'a' and 'i' and leaves 'r' and the final 't' untouched.
      int firstVowel = FindFirstVowel(_word);
      // Colouring starts at the first vowel and stops before the last character, so leading
      // letters and the final letter keep their current colour.
      for (int index = firstVowel; index < _characters.Length - 1; ++index)
      {
        if (IsVowel(_characters[index].Text.GetText()))
          _characters[index].Text.SetColor(VowelColor);
      }
    }

    private void ColorizeCharacters()
    {
      // Both passes read the letters' displayed text, so the colours follow what is on screen.
      int firstVowel = FindFirstVowel(_word);
      
      // Same range as ColorizeVowels, but consonants in it are also coloured. The bracket pass
      // below covers the whole word.
      for (int index = firstVowel; index < _characters.Length - 1; ++index)
      {
        if (IsVowel(_characters[index].Text.GetText()))
          _characters[index].Text.SetColor(VowelColor);
        else if (IsConsonant(_characters[index].Text.GetText()))
          _characters[index].Text.SetColor(ConsonantColor);
      }
      
      // This pass runs over every letter, including the first and last, because brackets can sit
      // at either end.
      for (int index = 0; index < _characters.Length; ++index)
      {
        if (IsSquareBracket(_characters[index].Text.GetText()))
        {
          // Only dataset 3, pass 3 uses blue brackets; every other pass uses the red bracket
          // colour.
          if (DataSet == 3 && _timesThroughBookScene == 3)
            _characters[index].Text.SetColor(BlueBracketColor);
          else
            _characters[index].Text.SetColor(RedBracketColor);
        }
      }
    }

    #endregion

    #region Combine Syllables State

    [State(CombineSyllablesState)]
    public void CombineSyllables_State()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          // All three syllable clips are loaded together, and the combine sequence is built from
          // them one interaction later.
          InitializeCombineSyllablesAudio();
          InitializeFirstSyllableAudio();
          InitializeSecondSyllableAudio();
          break;
        case 1:
          InitializeCombineSyllablesAudioSequence();
          break;
        case 2:
          // The flashing cues tied to this sequence's clips start and stop through the audio
          // handlers.
          StateManager.WaitFor(AudioManager.PlayInstruction(_combineSyllablesAudioSequence, false));
          break;
        case 3:
          // While this clip plays, AudioStarted highlights the first FirstSyllable.Length letters,
          // which are still split apart on screen.
          StateManager.WaitFor(AudioManager.PlayInstruction(_firstSyllableAudio, false));
          break;
        case 4:
          StateManager.WaitFor(Delay(1500, true));
          break;
        case 5:
          StateManager.WaitFor(AudioManager.PlayInstruction(_secondSyllableAudio, false));
          break;
        case 6:
          StateManager.WaitFor(Delay(1500, true));
          break;
        case 7:
          // The combine clip plays while the letters are still split. They are rebuilt as one word
          // only after it ends.
          StateManager.WaitFor(AudioManager.PlayInstruction(_combineSyllablesAudio, false));
          break;
        case 8:
          // The bar is hidden but kept, because InitializeSeparator reuses it on later passes.
          _separator.Visible = false;
          // The split letters are thrown away and the unsplit word is rebuilt; the next
          // interaction colours and lays it out again.
          RecombineSyllables();
          break;
        case 9:
          // The rebuilt letters are coloured and then laid out from x 266, which closes up the gap
          // left by the split.
          ColorizeCharacters();
          PlaceCharacters();
          break;
        case 10:
          StateManager.WaitFor(AudioManager.PlayInstruction(_saySyllablesAndWordAudio, false));
          break;
        case 11:
          StateManager.WaitFor(Delay(1500, true));
          break;
        case 12:
          // Only dataset 3, pass 2 loads this clip. On other passes the step passes without
          // waiting.
          if (DataSet == 3 && _timesThroughBookScene == 2)
            StateManager.WaitFor(AudioManager.Play(_nowLetsReadTheSentenceAudio, false));
          break;
        case 13:
          // Letters are disposed before leaving, so the next pass can create a fresh set.
          DisposeCharacters();
          GoToNextState();
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    private void InitializeCombineSyllablesAudio()
    {
      switch (DataSet)
      {
        case 1:
          _data22 = InitializeAudio("data22", AudioType.Instruction, AudioRequirement.Required, true);
          _data23 = InitializeAudio("data23", AudioType.Instruction, AudioRequirement.Required, true);
          _data24 = InitializeAudio("data24", AudioType.Instruction, AudioRequirement.Required, true);
          _data25 = InitializeAudio("data25", AudioType.Instruction, AudioRequirement.Required, true);
          _data26 = InitializeAudio("data26", AudioType.Instruction, AudioRequirement.Required, true);
          _data27 = InitializeAudio("data27", AudioType.Instruction, AudioRequirement.Required, true);
          // Each pass loads its combine clip and its "say syllables and word" clip into shared
          // fields. The first- and second-syllable clips are loaded by the two methods below.
          _combineSyllablesAudio = InitializeAudio("data30", AudioType.Instruction, AudioRequirement.Required, true);
          _saySyllablesAndWordAudio = InitializeAudio("data31", AudioType.Instruction, AudioRequirement.Required, true);
          break;
        case 2:
          switch (_timesThroughBookScene)
          {
            case 1:
              _data49 = InitializeAudio("data49", AudioType.Instruction, AudioRequirement.Required, true);
              _data50 = InitializeAudio("data50", AudioType.Instruction, AudioRequirement.Required, true);
              _data51 = InitializeAudio("data51", AudioType.Instruction, AudioRequirement.Required, true);
              _data52 = InitializeAudio("data52", AudioType.Instruction, AudioRequirement.Required, true);
              _data53 = InitializeAudio("data53", AudioType.Instruction, AudioRequirement.Required, true);
              _combineSyllablesAudio = InitializeAudio("data56", AudioType.Instruction, AudioRequirement.Required, true);
              _saySyllablesAndWordAudio = InitializeAudio("data57", AudioType.Instruction, AudioRequirement.Required, true);
              break;
            case 2:
              _data66 = InitializeAudio("data66", AudioType.Instruction, AudioRequirement.Required, true);
              _data67 = InitializeAudio("data67", AudioType.Instruction, AudioRequirement.Required, true);
              _data68 = InitializeAudio("data68", AudioType.Instruction, AudioRequirement.Required, true);
              _combineSyllablesAudio = InitializeAudio("data71", AudioType.Instruction, AudioRequirement.Required, true);
              _saySyllablesAndWordAudio = InitializeAudio("data72", AudioType.Instruction, AudioRequirement.Required, true);
              break;
          }
          break;
        case 3:
          switch (_timesThroughBookScene)
          {
            case 1:
              _data89 = InitializeAudio("data89", AudioType.Instruction, AudioRequirement.Required, true);
              _data90 = InitializeAudio("data90", AudioType.Instruction, AudioRequirement.Required, true);
              _data91 = InitializeAudio("data91", AudioType.Instruction, AudioRequirement.Required, true);
              _data92 = InitializeAudio("data92", AudioType.Instruction, AudioRequirement.Required, true);
              _data93 = InitializeAudio("data93", AudioType.Instruction, AudioRequirement.Required, true);
              _combineSyllablesAudio = InitializeAudio("data97", AudioType.Instruction, AudioRequirement.Required, true);
              _saySyllablesAndWordAudio = InitializeAudio("data98", AudioType.Instruction, AudioRequirement.Required, true);
              break;
            case 2:
              _data109 = InitializeAudio("data109", AudioType.Instruction, AudioRequirement.Required, true);
              _combineSyllablesAudio = InitializeAudio("data112", AudioType.Instruction, AudioRequirement.Required, true);
              _saySyllablesAndWordAudio = InitializeAudio("data113", AudioType.Instruction, AudioRequirement.Required, true);
              _nowLetsReadTheSentenceAudio = InitializeAudio("data114", AudioType.Instruction, AudioRequirement.Required, true);
              break;
            case 3:
              _data125 = InitializeAudio("data125", AudioType.Instruction, AudioRequirement.Required, true);
              _combineSyllablesAudio = InitializeAudio("data128", AudioType.Instruction, AudioRequirement.Required, true);
              _saySyllablesAndWordAudio = InitializeAudio("data129", AudioType.Instruction, AudioRequirement.Required, true);
              break;
          }
          break;
      }
    }

    /// <summary>
    /// Wraps the clips loaded in InitializeCombineSyllablesAudio for the same dataset and pass.
    /// </summary>
    private void InitializeCombineSyllablesAudioSequence()
    {
      switch (DataSet)
      {
        case 1:
          _combineSyllablesAudioSequence = new AudioSequence(_data22, _data23, _data24, _data25, _data26, _data27);
          break;
        case 2:
          switch (_timesThroughBookScene)
          {
            case 1:
              _combineSyllablesAudioSequence = new AudioSequence(_data49, _data50, _data51, _data52, _data53);
              break;
            case 2:
              // _data53 was loaded on pass 1 of dataset 2, and the pass-2 sequence reuses it, so
              // pass 2 depends on pass 1 having run first.
              _combineSyllablesAudioSequence = new AudioSequence(_data66, _data67, _data68, _data53);
              break;
          }
          break;
        case 3:
          switch (_timesThroughBookScene)
          {
            case 1:
              _combineSyllablesAudioSequence = new AudioSequence(_data89, _data90, _data91, _data92, _data93);
              break;
            case 2:
              _combineSyllablesAudioSequence = new AudioSequence(_data109);
              break;
            case 3:
              _combineSyllablesAudioSequence = new AudioSequence(_data125);
              break;
          }
          break;
      }
    }

    /// <summary>
    /// The clip loaded here is also the key the audio handlers use to highlight the first
    /// syllable's letters.
    /// </summary>
    private void InitializeFirstSyllableAudio()
    {
      switch (DataSet)
      {
        case 1:
          _firstSyllableAudio = InitializeAudio("data28", AudioType.Instruction, AudioRequirement.Required, true);
          break;
        case 2:
          switch (_timesThroughBookScene)
          {
            case 1:
              _firstSyllableAudio = InitializeAudio("data54", AudioType.Instruction, AudioRequirement.Required, true);
              break;
            case 2:
              _firstSyllableAudio = InitializeAudio("data69", AudioType.Instruction, AudioRequirement.Required, true);
              break;
          }
          break;
        case 3:
          switch (_timesThroughBookScene)
          {
            case 1:
              _firstSyllableAudio = InitializeAudio("data94", AudioType.Instruction, AudioRequirement.Required, true);
              break;
            case 2:
              _firstSyllableAudio = InitializeAudio("data110", AudioType.Instruction, AudioRequirement.Required, true);
              break;
            case 3:
              _firstSyllableAudio = InitializeAudio("data126", AudioType.Instruction, AudioRequirement.Required, true);
              break;
          }
          break;
      }
    }

    /// <summary>
    /// The clip loaded here drives highlighting of the letters from FirstSyllable.Length to the end
    /// of the word.
    /// </summary>
    private void InitializeSecondSyllableAudio()
    {
      switch (DataSet)
      {
        case 1:
          _secondSyllableAudio = InitializeAudio("data29", AudioType.Instruction, AudioRequirement.Required, true);
          break;
        case 2:
          switch (_timesThroughBookScene)
          {
            case 1:
              _secondSyllableAudio = InitializeAudio("data55", AudioType.Instruction, AudioRequirement.Required, true);
              break;
            case 2:
              _secondSyllableAudio = InitializeAudio("data70", AudioType.Instruction, AudioRequirement.Required, true);
              break;
          }
          break;
        case 3:
          switch (_timesThroughBookScene)
          {
            case 1:
              _secondSyllableAudio = InitializeAudio("data95", AudioType.Instruction, AudioRequirement.Required, true);
              break;
            case 2:
              _secondSyllableAudio = InitializeAudio("data111", AudioType.Instruction, AudioRequirement.Required, true);
              break;
            case 3:
              _secondSyllableAudio = InitializeAudio("data127", AudioType.Instruction, AudioRequirement.Required, true);
              break;
          }
          break;
      }
    }

    #endregion

    #region Split Syllables State

    [State(SplitSyllablesState)]
    public void SplitSyllables_State()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          // The word comes from TargetWord without brackets. The clip names in this state are
          // fixed, and their cues index letters 1 to 4, so the word needs at least five letters.
          _word = _data.Entries[_timesThroughBookScene - 1].TargetWord;
          _word = _word.Replace("[", "").Replace("]", "");
          InitializeCharacters(_word);
          _data33 = InitializeAudio("data33", AudioType.Instruction, AudioRequirement.Required, true);
          _data34 = InitializeAudio("data34", AudioType.Instruction, AudioRequirement.Required, true);
          _data35 = InitializeAudio("data35", AudioType.Instruction, AudioRequirement.Required, true);
          _data36 = InitializeAudio("data36", AudioType.Instruction, AudioRequirement.Required, true);
          break;
        case 1:
          // The letters are coloured and laid out before the first clip. The _data33 cue flashes
          // letters 1 and 4 while it plays.
          ColorizeCharacters();
          PlaceCharacters();
          StateManager.WaitFor(AudioManager.PlayInstruction(_data33, false));
          break;
        case 2:
          StateManager.WaitFor(AudioManager.PlayInstruction(_data34, false));
          break;
        case 3:
          // Here the split is shown rather than dragged, using the same letter offsets as a drag.
          SeparateSyllables();
          StateManager.WaitFor(AudioManager.PlayInstruction(_data35, false));
          break;
        case 4:
          StateManager.WaitFor(AudioManager.PlayInstruction(_data36, false));
          break;
        case 5:
          // The split letters are left on screen when the state moves on.
          GoToNextState();
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    #endregion

    #region Play Animation State

    [State(PlayAnimationState)]
    public void PlayAnimation_State()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          // Input stays off for the whole animation.
          DisableUserInput(true);
          // Counted separately from the book passes, so the provider can pick a different video
          // for each animation in a dataset.
          ++_animationTimesThrough;
          // The video is chosen by dataset and animation count, and it is placed at the origin in
          // the next interaction.
          _animation = InitializeVideo(_dataProvider.GetAnimationIndex(DataSet, _animationTimesThrough), null, true);
          break;
        case 1:
          _animation.Location = Point.Origin;
          break;
        case 2:
          // The state waits until the video finishes playing.
          StateManager.WaitFor(_animation.Play());
          break;
        case 3:
          // On pass 4 the animation is left on screen; LetsGo disposes it later.
          if (_timesThroughBookScene != 4)
            _animation.Dispose();
          
          GoToNextState();
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    #endregion

    #region Book Scene With Buttons State

    protected IGraphic test_yesButton
    {
      get { return _yesButton; }
    }

    protected IGraphic test_noButton
    {
      get { return _noButton; }
    }
    
    [State(BookSceneWithButtonsState)]
    public void BookSceneWithButtons_State()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          DisableUserInput(true);
          // The book hidden at the end of BookScene_State is shown again, with the full page text
          // it already holds.
          _bookBackground.Visible = true;
          // Buttons are made once and then reused. Input stays disabled until interaction 6, so
          // they can't be tapped before the question.
          InitializeButtons();
          InitializeBookSceneWithButtonsAudio();
          // The offset points the highlighter at this pass's target sentence inside the full page
          // text.
          _highlighter = _audioSyncHighlighterFactory.Create(new AudioSequence(_bookAudio), _pageText, true, _pageText.GetText().IndexOf(_data.Entries[_timesThroughBookScene - 1].TargetSentence, StringComparison.Ordinal));
          break;
        case 1:
          // The single book clip is played directly. The highlighter was built on a sequence
          // wrapping that same clip, so it follows this playback.
          StateManager.WaitFor(AudioManager.Play(_bookAudio, false));
          break;
        case 2:
          // Highlighting is cleared before the highlighter is disposed, so no words stay lit while
          // the question plays.
          _pageText.UnHighlightAllText();
          _highlighter.Dispose();
          // A 1500 ms pause between the reading and the "did that make sense" question.
          StateManager.WaitFor(Delay(1500, true));
          break;
        case 3:
          StateManager.WaitFor(AudioManager.Play(_didThatMakeSenseAudio, false));
          break;
        case 4:
          // The buttons are shown and enabled, then placed side by side at y 416.
          ShowButtons();
          _yesButton.Location = new Point(56, 416);
          _noButton.Location = new Point(220, 416);
          break;
        case 5:
          StateManager.WaitFor(AudioManager.PlayInstruction(_selectYesOrNoAudio, false));
          break;
        case 6:
          // Input opens only after the yes-or-no instruction has played.
          EnableUserInput(15000, false);
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    private void InitializeBookSceneWithButtonsAudio()
    {
      // The question and instruction clips are the same on every pass. Only the book clip depends
      // on the dataset and pass.
      _didThatMakeSenseAudio = InitializeAudio("instruct5", AudioType.Instruction, AudioRequirement.Required, true);
      _selectYesOrNoAudio = InitializeAudio("instruct6", AudioType.Instruction, AudioRequirement.Required, true);

      switch (DataSet)
      {
        case 1:
          _bookAudio = InitializeAudio("data32", AudioType.Instruction, AudioRequirement.Required, true);
          break;
        case 2:
          switch (_timesThroughBookScene)
          {
            case 1:
              _bookAudio = InitializeAudio("data58", AudioType.Instruction, AudioRequirement.Required, true);
              break;
            case 2:
              _bookAudio = InitializeAudio("data75", AudioType.Instruction, AudioRequirement.Required, true);
              break;
          }
          break;
        case 3:
          switch (_timesThroughBookScene)
          {
            case 1:
              _bookAudio = InitializeAudio("data99", AudioType.Instruction, AudioRequirement.Required, true);
              break;
            case 2:
              _bookAudio = InitializeAudio("data115", AudioType.Instruction, AudioRequirement.Required, true);
              break;
            case 3:
              _bookAudio = InitializeAudio("data131", AudioType.Instruction, AudioRequirement.Required, true);
              break;
          }
          break;
      }
    }

    /// <summary>
    /// Buttons and their handlers are wired once. A second pass would otherwise add a second
    /// handler, and one tap would fire the state change twice.
    /// </summary>
    private void InitializeButtons()
    {
      // The buttons are parented to the book background, so hiding the background hides them as
      // well.
      if (!_haveButtonsBeenInitialized)
      {
        _yesButton = InitializeGraphic("YesButton", _bookBackground, false, true);
        _noButton = InitializeGraphic("NoButton", _bookBackground, false, true);
        _yesButton.Pressed += YesButtonPressed;
        _noButton.Pressed += NoButtonPressed;
        _yesButton.Enable();
        _noButton.Enable();
      }
      
      _haveButtonsBeenInitialized = true;
    }

    private void HideButtons()
    {
      // The buttons are disabled as well as hidden, so they can't be pressed while the book is off
      // screen.
      _yesButton.Visible = false;
      _noButton.Visible = false;
      _yesButton.Disable();
      _noButton.Disable();
    }

    private void ShowButtons()
    {
      _yesButton.Visible = true;
      _noButton.Visible = true;
      _yesButton.Enable();
      _noButton.Enable();
    }

    private void YesButtonPressed(object sender, PressEventArgs args)
    {
      // A yes tap jumps straight to the state. Input was disabled earlier and is not disabled
      // again here.
      StateManager.GoToState(YesChosenState);
    }

    private void NoButtonPressed(object sender, PressEventArgs args)
    {
      StateManager.GoToState(NoChosenState);
    }

    [State(YesChosenState)]
    public void YesChosen_State()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          DisableUserInput(true);
          // The feedback clip and any transition clip are both loaded here, before either plays.
          _itMakesSenseAudio = InitializeAudio("instruct7", AudioType.Instruction, AudioRequirement.Required, true);
          InitializeBookTransitionAudio();
          break;
        case 1:
          StateManager.WaitFor(AudioManager.Play(_itMakesSenseAudio, false));
          break;
        case 2:
          // PlayBookTransitionAudio calls WaitFor only when a transition clip exists. Otherwise
          // this step passes without waiting.
          PlayBookTransitionAudio();
          break;
        case 3:
          // The buttons are hidden, and the book is hidden too except after dataset 2, pass 2.
          HideBookAndButtons();
          GoToNextState();
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    private void InitializeBookTransitionAudio()
    {
      // Transition audio plays only while more passes remain (pass number below the dataset
      // number). Dataset 1 therefore never plays it.
      if (_timesThroughBookScene < DataSet)
      {
        // Dataset 3 after pass 2 uses the "finish the story" clip; every other early pass uses
        // "keep reading".
        if (DataSet == 3 && _timesThroughBookScene == 2)
          _letsFinishStoryAudio = InitializeAudio("data116", AudioType.Instruction, AudioRequirement.Required, true);
        else
          _letsKeepReadingAudio = InitializeAudio("data59", AudioType.Instruction, AudioRequirement.Required, true);
      }
    }

    private void PlayBookTransitionAudio()
    {
      // Guard mirrors InitializeBookTransitionAudio, so a clip is never played unless it was
      // loaded.
      if (_timesThroughBookScene >= DataSet)
        return;
      if (DataSet == 3 && _timesThroughBookScene == 2)
        StateManager.WaitFor(AudioManager.Play(_letsFinishStoryAudio, false));
      else
        StateManager.WaitFor(AudioManager.Play(_letsKeepReadingAudio, false));
    }

    private void HideBookAndButtons()
    {
      // Buttons are hidden in every case, whatever happens to the book.
      HideButtons();
      // After dataset 2, pass 2 the book stays visible; every other case hides it.
      if (DataSet != 2 || _timesThroughBookScene != 2)
        _bookBackground.Visible = false;
    }

    [State(NoChosenState)]
    public void NoChosen_State()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          DisableUserInput(true);
          // Uses the same transition loading as the yes path, so both answers end the same way.
          _prettySureItMakesSenseAudio = InitializeAudio("instruct8", AudioType.Instruction, AudioRequirement.Required, true);
          InitializeBookTransitionAudio();
          break;
        case 1:
          StateManager.WaitFor(AudioManager.Play(_prettySureItMakesSenseAudio, false));
          break;
        case 2:
          // After a "no" answer, the sentence is read again before moving on.
          StateManager.WaitFor(AudioManager.Play(_bookAudio, false));
          break;
        case 3:
          PlayBookTransitionAudio();
          break;
        case 4:
          HideBookAndButtons();
          GoToNextState();
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    #endregion

    #region Let's Go State

    [State(LetsGoState)]
    public void LetsGo_State()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          // Loaded first; the nav bar is set up in the next interaction before the clip plays.
          _letsGoAudio = InitializeAudio("instruct11", AudioType.Instruction, AudioRequirement.Required, true);
          break;
        case 1:
          // The star button is disabled while the closing clip is prepared; its flashing starts
          // and stops with that clip.
          NavBar.EnableButton(NavBarButton.LetsGo, false);
          break;
        case 2:
          // The nav bar is shown just before the closing clip. The cue on _letsGoAudio then makes
          // the LetsGo button flash.
          NavBar.LegacyShow(false, false);
          StateManager.WaitFor(AudioManager.PlayInstruction(_letsGoAudio, false));
          break;
        case 3:
          // Input opens after the clip, so the child can press the LetsGo button.
          EnableUserInput(15000, false);
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }

    #endregion

    /// <summary>
    /// These cues index fixed character positions, so each one assumes the word length of the
    /// dataset and pass whose clip it matches. Clips not loaded on this pass stay null and never
    /// match a real audio.
    /// </summary>
    public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
    {
      // The correct answer is highlighted only while the "try this one" clip is playing.
      if (e.Audio == _tryThisOneAudio)
        _correctAnswer.Highlight();
      else if (e.Audio == _data18)
      {
        // Dataset 1 all-vowels cue. It colours letters 2 and 3 as consonants, so that word needs
        // at least four letters.
        _characters[2].Text.SetColor(ConsonantColor);
        _characters[3].Text.SetColor(ConsonantColor);
      }
      else if (e.Audio == _data19)
      {
        // The flashing stops in AudioManager_AudioStopped when _data19 ends. _data21 then shows
        // the bar.
        _characters[2].Text.StartFlashing();
        _characters[3].Text.StartFlashing();
      }
      else if (e.Audio == _data21)
        _separator.Visible = true;
      else if (e.Audio == _data22)
        _characters[2].Text.StartFlashing();
      else if (e.Audio == _data23)
        _characters[1].Text.StartFlashing();
      else if (e.Audio == _data25)
        _characters[1].Text.StartFlashing();
      else if (e.Audio == _data26)
        _characters[4].Text.StartFlashing();
      else if (e.Audio == _firstSyllableAudio)
      {
        // Highlights characters 0 to FirstSyllable.Length - 1, which is the first syllable once
        // the letters are laid out in word order.
        for (int index = 0; index < _data.Entries[_timesThroughBookScene - 1].FirstSyllable.Length; ++index)
          _characters[index].Text.Highlight();
      }
      else if (e.Audio == _secondSyllableAudio)
      {
        // Highlights the remaining characters, which form the second syllable.
        for (int index = _data.Entries[_timesThroughBookScene - 1].FirstSyllable.Length; index < _characters.Length; ++index)
          _characters[index].Text.Highlight();
      }
      else if (e.Audio == _data33)
      {
        // SplitSyllables cues. Flashing on 1 and 4, then 2 and 3, and a highlight on 1 and 4
        // again, each undone when its clip stops.
        _characters[1].Text.StartFlashing();
        _characters[4].Text.StartFlashing();
      }
      else if (e.Audio == _data34)
      {
        _characters[2].Text.StartFlashing();
        _characters[3].Text.StartFlashing();
      }
      else if (e.Audio == _data36)
      {
        _characters[1].Text.Highlight();
        _characters[4].Text.Highlight();
      }
      else if (e.Audio == _data44)
      {
        // Dataset 2, pass 1 all-vowels cues run on the SelectVowels letters, which are still on
        // screen during that sequence.
        _characters[2].Text.StartFlashing();
        _characters[4].Text.StartFlashing();
      }
      else if (e.Audio == _data45)
        _characters[3].Text.SetColor(ConsonantColor);
      else if (e.Audio == _data46)
        _characters[3].Text.StartFlashing();
      else if (e.Audio == _data47)
        _separator.Visible = true;
      else if (e.Audio == _data49)
        _underscoreText.StartFlashing();
      else if (e.Audio == _data50)
        _characters[2].Text.StartFlashing();
      else if (e.Audio == _data52)
        _characters[2].Text.StartFlashing();
      else if (e.Audio == _data62)
      {
        // Dataset 2, pass 2 letters are built uncoloured in DivideSyllables. These cues colour
        // letters 1 and 3 as vowels, and _data64 colours letter 2 as a consonant and shows the
        // bar.
        _characters[1].Text.SetColor(VowelColor);
        _characters[3].Text.SetColor(VowelColor);
      }
      else if (e.Audio == _data63)
        _characters[2].Text.StartFlashing();
      else if (e.Audio == _data64)
      {
        _characters[2].Text.SetColor(ConsonantColor);
        _separator.Visible = true;
      }
      else if (e.Audio == _data66)
        _characters[2].Text.StartFlashing();
      else if (e.Audio == _data67)
        _characters[1].Text.StartFlashing();
      else if (e.Audio == _data68)
        _characters[1].Text.StartFlashing();
      else if (e.Audio == _data83)
      {
        // Dataset 3, pass 1 all-vowels cues play before the word is rebuilt. They act on the
        // bracket-free TargetWord letters, and _data84 sets consonant colours that stay.
        _characters[1].Text.StartFlashing();
        _characters[5].Text.StartFlashing();
      }
      else if (e.Audio == _data84)
      {
        _characters[2].Text.SetColor(ConsonantColor);
        _characters[3].Text.SetColor(ConsonantColor);
        _characters[4].Text.SetColor(ConsonantColor);
      }
      else if (e.Audio == _data85)
      {
        _characters[3].Text.StartFlashing();
        _characters[4].Text.StartFlashing();
      }
      else if (e.Audio == _data87)
      {
        // Divide cues for dataset 3 run on the letters rebuilt from the syllable fields, and reach
        // index 6, so those need at least seven characters.
        _separator.Visible = true;
        _characters[2].Text.StartFlashing();
      }
      else if (e.Audio == _data88)
      {
        _characters[3].Text.StartFlashing();
        _characters[4].Text.StartFlashing();
        _characters[5].Text.StartFlashing();
        _characters[6].Text.StartFlashing();
      }
      else if (e.Audio == _data102)
      {
        _characters[1].Text.StartFlashing();
        _characters[5].Text.StartFlashing();
      }
      else if (e.Audio == _data103)
      {
        _characters[2].Text.SetColor(ConsonantColor);
        _characters[3].Text.SetColor(ConsonantColor);
        _characters[4].Text.SetColor(ConsonantColor);
      }
      else if (e.Audio == _data104)
      {
        _characters[3].Text.StartFlashing();
        _characters[4].Text.StartFlashing();
      }
      else if (e.Audio == _data107)
      {
        _separator.Visible = true;
        _characters[2].Text.StartFlashing();
      }
      else if (e.Audio == _data108)
      {
        _characters[3].Text.StartFlashing();
        _characters[4].Text.StartFlashing();
        _characters[5].Text.StartFlashing();
        _characters[6].Text.StartFlashing();
      }
      else if (e.Audio == _data118)
      {
        // Dataset 3, pass 3 all-vowels cues. Only flashing is started, and AudioStopped stops it.
        _characters[1].Text.StartFlashing();
        _characters[2].Text.StartFlashing();
        _characters[4].Text.StartFlashing();
      }
      else if (e.Audio == _data119)
      {
        _characters[1].Text.StartFlashing();
        _characters[2].Text.StartFlashing();
      }
      else if (e.Audio == _data123)
      {
        // Dataset 3, pass 3 divide cue. It shows the bar and flashes letters 1 to 4.
        _separator.Visible = true;
        _characters[1].Text.StartFlashing();
        _characters[2].Text.StartFlashing();
        _characters[3].Text.StartFlashing();
        _characters[4].Text.StartFlashing();
      }
      else if (e.Audio == _data124)
        _characters[5].Text.StartFlashing();
      else if (e.Audio == _letsGoAudio)
        NavBar.StartFlashing(NavBarButton.LetsGo);
    }

    /// <summary>
    /// Stops the flashing or highlights started by the matching clip in AudioManager_AudioStarted.
    /// A cue without a matching entry here keeps flashing or keeps its colour.
    /// </summary>
    public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
    {
      // The highlight added when "try this one" started is removed when the clip ends.
      if (e.Audio == _tryThisOneAudio)
        _correctAnswer.Unhighlight();
      else if (e.Audio == _data19)
      {
        _characters[2].Text.StopFlashing();
        _characters[3].Text.StopFlashing();
      }
      else if (e.Audio == _data22)
        _characters[2].Text.StopFlashing();
      else if (e.Audio == _data23)
        _characters[1].Text.StopFlashing();
      else if (e.Audio == _data25)
        _characters[1].Text.StopFlashing();
      else if (e.Audio == _data26)
        _characters[4].Text.StopFlashing();
      else if (e.Audio == _firstSyllableAudio)
      {
        // Uses the same bounds as the matching AudioStarted branch, so exactly the letters that
        // were highlighted are cleared.
        for (int index = 0; index < _data.Entries[_timesThroughBookScene - 1].FirstSyllable.Length; ++index)
          _characters[index].Text.Unhighlight();
      }
      else if (e.Audio == _secondSyllableAudio)
      {
        for (int index = _data.Entries[_timesThroughBookScene - 1].FirstSyllable.Length; index < _characters.Length; ++index)
          _characters[index].Text.Unhighlight();
      }
      else if (e.Audio == _data33)
      {
        _characters[1].Text.StopFlashing();
        _characters[4].Text.StopFlashing();
      }
      else if (e.Audio == _data34)
      {
        _characters[2].Text.StopFlashing();
        _characters[3].Text.StopFlashing();
      }
      else if (e.Audio == _data36)
      {
        _characters[1].Text.Unhighlight();
        _characters[4].Text.Unhighlight();
      }
      else if (e.Audio == _data44)
      {
        _characters[2].Text.StopFlashing();
        _characters[4].Text.StopFlashing();
      }
      else if (e.Audio == _data45)
        _characters[3].Text.StopFlashing();
      else if (e.Audio == _data46)
        _characters[3].Text.StopFlashing();
      else if (e.Audio == _data49)
        _underscoreText.StopFlashing();
      else if (e.Audio == _data50)
        _characters[2].Text.StopFlashing();
      else if (e.Audio == _data52)
        _characters[2].Text.StopFlashing();
      else if (e.Audio == _data63)
        _characters[2].Text.StopFlashing();
      else if (e.Audio == _data66)
        _characters[2].Text.StopFlashing();
      else if (e.Audio == _data67)
        _characters[1].Text.StopFlashing();
      else if (e.Audio == _data68)
        _characters[1].Text.StopFlashing();
      else if (e.Audio == _data83)
      {
        // Clips that only set colours, such as _data84 and _data103, have no branch here because
        // colours are meant to stay.
        _characters[1].Text.StopFlashing();
        _characters[5].Text.StopFlashing();
      }
      else if (e.Audio == _data85)
      {
        _characters[3].Text.StopFlashing();
        _characters[4].Text.StopFlashing();
      }
      else if (e.Audio == _data87)
        _characters[2].Text.StopFlashing();
      else if (e.Audio == _data88)
      {
        _characters[3].Text.StopFlashing();
        _characters[4].Text.StopFlashing();
        _characters[5].Text.StopFlashing();
        _characters[6].Text.StopFlashing();
      }
      else if (e.Audio == _data102)
      {
        _characters[1].Text.StopFlashing();
        _characters[5].Text.StopFlashing();
      }
      else if (e.Audio == _data104)
      {
        _characters[3].Text.StopFlashing();
        _characters[4].Text.StopFlashing();
      }
      else if (e.Audio == _data107)
        _characters[2].Text.StopFlashing();
      else if (e.Audio == _data108)
      {
        _characters[3].Text.StopFlashing();
        _characters[4].Text.StopFlashing();
        _characters[5].Text.StopFlashing();
        _characters[6].Text.StopFlashing();
      }
      else if (e.Audio == _data118)
      {
        _characters[1].Text.StopFlashing();
        _characters[2].Text.StopFlashing();
        _characters[4].Text.StopFlashing();
      }
      else if (e.Audio == _data119)
      {
        _characters[1].Text.StopFlashing();
        _characters[2].Text.StopFlashing();
      }
      else if (e.Audio == _data123)
      {
        _characters[1].Text.StopFlashing();
        _characters[2].Text.StopFlashing();
        _characters[3].Text.StopFlashing();
        _characters[4].Text.StopFlashing();
      }
      else if (e.Audio == _data124)
        _characters[5].Text.StopFlashing();
      else if (e.Audio == _letsGoAudio)
        NavBar.StopFlashing(NavBarButton.LetsGo);
    }

    /// <summary>
    /// Called when the activity ends through its LetsGo action. The video kept by
    /// PlayAnimation_State on pass 4 is released here.
    /// </summary>
    public override void LetsGo()
    {
      // Matches the pass-4 case in PlayAnimation_State, where the video was kept alive.
      if (_timesThroughBookScene == 4 && _animation != null)
        _animation.Dispose();
      
      // The base class finishes the LetsGo handling after the video is disposed.
      base.LetsGo();
    }

    /// <summary>
    /// Groups one answer's button, highlight image and text, so the whole box can be moved,
    /// highlighted or disposed as one.
    /// </summary>
    protected class AnswerBox : IDisposable
    {
      public IGraphic AnswerButton
      {
        get; 
        private set;
      }

      public IGraphic AnswerButtonHi
      {
        get; 
        private set;
      }

      public IText AnswerText
      {
        get; 
        private set;
      }

      /// <summary>
      /// Write-only. It moves only the button, and the children follow because they are parented to
      /// it.
      /// </summary>
      public Point Location
      {
        set
        {
          AnswerButton.Location = value;
        }
      }

      public AnswerBox(IText answerText, IGraphic answerButton, IGraphic answerButtonHi, IGraphic answerButtonGrayed)
      {
        AnswerButton = answerButton;
        AnswerButtonHi = answerButtonHi;
        AnswerText = answerText;
        AnswerText.FontFamily = FontFamily.ABeeZee;
        // The text and the highlight image are parented to the button, so setting the button's
        // location moves the whole box. Their offsets are relative to the button.
        AnswerText.ChangeParentTo(AnswerButton, false);
        AnswerText.Location = new Point(30, 12);
        // The text sits above the highlight image (z 2 over z 1), so it stays readable when the
        // box is highlighted.
        AnswerText.ZIndex = 2;
        // The highlight starts hidden. Highlight and Unhighlight only toggle its visibility.
        AnswerButtonHi.Visible = false;
        AnswerButtonHi.ChangeParentTo(AnswerButton, false);
        AnswerButtonHi.Location = Point.Origin;
        AnswerButtonHi.ZIndex = 1;
        // Gray() on the button shows this sprite for the wrong answers.
        AnswerButton.GraySprite = answerButtonGrayed;
      }

      public void Highlight()
      {
        // Shows the highlight image at z 1, beneath the text.
        AnswerButtonHi.Visible = true;
      }

      public void Unhighlight()
      {
        AnswerButtonHi.Visible = false;
      }

      /// <summary>
      /// Each part is nulled after it is disposed, so calling Dispose again does nothing.
      /// </summary>
      public void Dispose()
      {
        // The button is disposed first. The children are disposed by their own fields, so each
        // part is released through its own reference.
        if (AnswerButton != null)
        {
          AnswerButton.Dispose();
          AnswerButton = null;
        }

        if (AnswerButtonHi != null)
        {
          AnswerButtonHi.Dispose();
          AnswerButtonHi = null;
        }

        if (AnswerText == null)
          return;
        
        AnswerText.Dispose();
        AnswerText = null;
      }
    }

    /// <summary>
    /// Wraps one tappable letter's text sprite so that it can be placed, shown and disposed as one
    /// unit.
    /// </summary>
    protected class Character : IDisposable
    {
      public IText Text
      {
        get; 
        private set;
      }

      /// <summary>
      /// Write-only, passed straight through to the text sprite.
      /// </summary>
      public bool Visible
      {
        set
        {
          Text.Visible = value;
        }
      }

      public Point Location
      {
        set
        {
          Text.Location = value;
        }
      }

      public Character(IText text)
      {
        Text = text;
        // Every letter uses size 72. Layout widths and the underscore size assume this size.
        Text.FontSize = 72.0;
        // Light grey is the highlight colour that the syllable highlights show on each letter.
        Text.SetHighlightColor(new Color(184, 184, 184));
      }

      public void Dispose()
      {
        if (Text != null)
        {
          Text.Dispose();
          Text = null;
        }
      }
    }
  }
}
