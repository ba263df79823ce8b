/*
 * Runs a story-map comprehension quiz as a state machine: SetUp builds the shared sprites, then
 * each section of the map is visited in turn through StoryMap, Question or OrderingQuestion, and
 * one of the Correct, FirstIncorrect, SecondIncorrect or TramaIncorrect outcome states, until End
 * submits the scores. _currQuestionNum is the section index shared by every state and helper, and
 * _numTries counts wrong answers in regular sections but names the current drop target in the
 * Trama section. Each section shows three options, and the shuffled _indexes array decides which
 * on-screen slot holds the correct one. SetUpStoryMap must run before the next shuffle, because it
 * reads the previous section's _indexes, _targetGraphic and _targetText to add a finished icon to
 * the map. Per-skill results collect in _scoring and are handed to SetPercentageScoresData in End.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Languages = QuaviTix.Language;

namespace Imagine.Activities.MapaDelCuentoPractica
{
    /// <summary>
    /// Each state method is re-entered by StateManager once per interaction step, so the switch on
    /// StateManager.Interaction walks a state through its steps, and a StateManager.WaitFor call
    /// holds the next step until the awaited audio, delay or move finishes.
    /// </summary>
    [ActivityVisibility(ReleaseLevel.Alpha, ReleaseVisibility.AllStudents)]
    [ProductFeature(Product.AmericanEnglish)]
    public class MapaDelCuentoPractica : Activity
    {
        #region Private Constants

        /// <summary>
        /// Every section builds exactly this many options, and _indexes and each per-option
        /// location array are sized to match, so a change here must be mirrored in all of them.
        /// </summary>
        private const int NumOptions = 3;
        private const int OptionFontSize = 18;
        /// <summary>
        /// Delay before the checkmark starts flashing. OptionPressBegan restarts the timer on every
        /// press, so flashing begins only after three seconds without a new press.
        /// </summary>
        private const int ActivityTimerTimeInMillis = 3000;

        private const int OptionWidth = 204;
        private const int OptionHeight = 204;
        /// <summary>
        /// Used for the regular option clickables when _hasText is set, so the hit area also covers
        /// the caption under the picture.
        /// </summary>
        private const int OptionHeightWithText = 300;
        /// <summary>
        /// Size of each draggable Trama clickable. The Trama Option wrapper is built over the same
        /// clickable, so the collision test against a target uses this area.
        /// </summary>
        private const int TramaOptionWidth = 158;
        private const int TramaOptionHeight = 158;

        #endregion

        #region State Constants

        /// <summary>
        /// State ids passed to the [State] attributes and to StateManager.GoToState. Each value
        /// must stay unique.
        /// </summary>
        protected const int SetUp = 1;
        protected const int StoryMap = 2;
        protected const int Question = 3;
        protected const int OrderingQuestion = 4;
        protected const int Correct = 5;
        protected const int FirstIncorrect = 6;
        protected const int SecondIncorrect = 7;
        protected const int TramaIncorrect = 8;

        protected const int End = 9;
        /// <summary>
        /// Entered when a dragged Trama option is dropped away from the current target. Its value
        /// sits apart from the numbered sequence above.
        /// </summary>
        protected const int WaitOnDraggingState = 100;

        #endregion

        #region Audio Fields

        /// <summary>
        /// Reassigned for each section in SetUpAudiosAndGraphics. The Trama section sets only the
        /// first one, because a wrong drop there goes to TramaIncorrect rather than
        /// SecondIncorrect.
        /// </summary>
        private IAudio _firstIncorrectAudio;
        private IAudio _secondIncorrectAudio;

        private IAudio _correctSfx;
        private IAudio _wrongSfx;
        private IAudio _splashScreenAudio;

        private IAudio _greatJob;
        private IAudio _letsGo;

        private IAudio _clickStoryMapAudio;
        private IAudio _sectionAudio;
        private IAudio _tramaLabelAudio;
        private IAudio _questionAudio;
        private IAudio _pauseAudio;
        /// <summary>
        /// For a regular question this is the question audio followed by the three option audios in
        /// slot order, with a pause between each. During a Trama retry it is rebuilt from the
        /// question audio alone.
        /// </summary>
        private AudioSequence _optionSequence;

        #endregion

        #region Visual Fields

        private IGraphic _storyMapBackground;
        private IGraphic _splashScreen;
        private IGraphic _questionBackground;
        private IGraphic _tramaBackground;

        /// <summary>
        /// Disposed and recreated for each section in SetUpAudiosAndGraphics, so the reference
        /// always points at the label for the current section.
        /// </summary>
        private IGraphic _questionLabel;
        private IGraphic _storyMapArrows;
        /// <summary>
        /// Copies of the correct option's picture and caption for the current section. The next
        /// call to SetUpStoryMap uses them to build the finished icon on the map.
        /// </summary>
        private IGraphic _targetGraphic;
        private IGraphic _questionLabelHi;
        private IText _targetText;

        private IButtonSprite _checkmark;
        private IButtonSprite _checkmarkDim;

        #endregion

        #region User Input and Clickable Sprites

        /// <summary>
        /// Shared by the dim and the active checkmark, so the two sprites stack exactly and only
        /// their visibility changes.
        /// </summary>
        private readonly Point _checkMarkLocation = new Point(351, 515);

        private List<Option> _options;
        private List<Option> _tramaOptions;

        /// <summary>
        /// Shuffled at the start of each section. _indexes[0] is the slot of the correct answer. In
        /// the Trama section, _indexes[k] is the slot of the option that belongs on target k.
        /// </summary>
        private readonly int[] _indexes = {0, 1, 2};

        private List<IRectangleSprite> _optionClickables;
        private List<IRectangleSprite> _storyMapClickables;
        private List<IRectangleSprite> _tramaClickables;

        private List<StoryMapIcon> _storyMapIcons;
        private List<IButtonSprite> _storyMapGraphics;
        /// <summary>
        /// Slot positions for picture-only options. The with-text set below is the same row moved
        /// up by 35 to leave room for the caption.
        /// </summary>
        private readonly Point[] _iconLocations =
        {
            new Point(73, 167),
            new Point(300, 167),
            new Point(527, 167)
        };
        private readonly Point[] _iconLocationsWithText =
        {
            new Point(73, 132),
            new Point(300, 132),
            new Point(527, 132)
        };

        private List<IButtonSprite> _tramaTargets;
        /// <summary>
        /// Drop targets for the Trama section, filled left to right. A correct option is snapped to
        /// X - 2 and Y - 2 of the target so that it sits over the target frame.
        /// </summary>
        private readonly Point[] _tramaTargetLocations =
        {
            new Point(99, 130),
            new Point(326, 130),
            new Point(552, 130)
        };

        private List<IButtonSprite> _optionIcons;
        private List<IButtonSprite> _tramaIcons;
        /// <summary>
        /// Home positions of the three draggable Trama options. Wrong or missed drops are slid back
        /// here.
        /// </summary>
        private readonly Point[] _tramaGraphicsLocations =
        {
            new Point(98, 353),
            new Point(324, 353),
            new Point(550, 353)
        };
        /// <summary>
        /// Map positions for finished-section icons. Entries 0-2 are the first three sections,
        /// entries 3-5 are the three Trama pictures, and entry 6 is the icon placed when
        /// _currQuestionNum equals Moraleja, which is the section just finished before it. For
        /// example, after section 1 ends, _currQuestionNum is 2 and the icon goes to entry 1.
        /// </summary>
        private readonly Point[] _storyBoardIconLocations =
        {
            new Point(57, 121),
            new Point(57, 357),
            new Point(249, 241),
            new Point(442, 110),
            new Point(442, 241),
            new Point(442, 372),
            new Point(632, 241)
        };
        private readonly Point[] _storyBoardIconLocationsWithText =
        {
            new Point(57, 111),
            new Point(57, 352),
            new Point(249, 173),
            new Point(442, 110),
            new Point(442, 241),
            new Point(442, 372),
            new Point(632, 173)
        };
        /// <summary>
        /// Eight positions for central-message datasets. The extra entry 7 takes the last icon when
        /// End calls SetUpStoryMap with _currQuestionNum equal to 6.
        /// </summary>
        private readonly Point[] _storyBoardIconLocationsForCentralMessage =
        {
            new Point(27, 111),
            new Point(27, 352),
            new Point(185, 173),
            new Point(346, 110),
            new Point(346, 241),
            new Point(346, 372),
            new Point(503, 173),
            new Point(663, 173)
        };

        /// <summary>
        /// Clickable areas over the story-map boxes, listed in the same order as _storyMapGraphics,
        /// so entry i is the box for section i. Only the entry for the current section is ever
        /// enabled.
        /// </summary>
        private readonly Rect[] _storyBoardRects =
        {
            new Rect(40, 65, 146, 206),
            new Rect(40, 305, 146, 206),
            new Rect(231, 189, 146, 203),
            new Rect(423, 69, 146, 435),
            new Rect(614, 188, 146, 203)
        };
        private readonly Rect[] _storyBoardRectsWithText =
        {
            new Rect(40, 65, 146, 215),
            new Rect(40, 305, 146, 215),
            new Rect(231, 125, 146, 325),
            new Rect(423, 69, 146, 435),
            new Rect(614, 125, 146, 325)
        };
        /// <summary>
        /// Six areas, one for each of the six boxes built when _centralMessageDataset is set.
        /// </summary>
        private readonly Rect[] _storyBoardRectsForCentralMessage =
        {
            new Rect(10, 65, 146, 215),
            new Rect(10, 305, 146, 215),
            new Rect(170, 125, 146, 325),
            new Rect(325, 69, 146, 435),
            new Rect(485, 125, 146, 325),
            new Rect(645, 125, 146, 325)
        };

        private IActivityTimer _flashingTimer;

        #endregion

        #region Quiz Logic
        /// <summary>
        /// Dataset ids below this value take the picture-only branch in the constructor, whatever
        /// their option counts are.
        /// </summary>
        private const int FIRST_COMPLETE_DATASET = 15;

        /// <summary>
        /// Section indices. They equal the values of _currQuestionNum and the positions in
        /// _storyMapGraphics and _storyMapClickables, so section 3 (Trama) is the one routed to
        /// OrderingQuestion.
        /// </summary>
        private const int Personajes = 0;
        private const int Escenario = 1;
        private const int Problema = 2;
        private const int Trama = 3;
        private const int Solución = 4;
        private const int Moraleja = 5;

        /// <summary>
        /// Protected read-only views of internal state for subclasses. They return the live lists,
        /// not copies.
        /// </summary>
        protected int test_currQuestionNum
        {
            get { return _currQuestionNum; }
        }

        protected int test_rightOptionIndex
        {
            get { return _rightOptionIndex; }
        }

        protected int test_numTries
        {
            get { return _numTries; }
        }

        protected IButtonSprite test_checkmark
        {
            get { return _checkmark; }
        }

        protected List<IRectangleSprite> test_optionClickables
        {
            get { return _optionClickables; }
        }

        protected List<IRectangleSprite> test_storyMapClickables
        {
            get { return _storyMapClickables; }
        }

        protected List<IRectangleSprite> test_tramaClickables
        {
            get { return _tramaClickables; }
        }

        protected List<IButtonSprite> test_tramaTargets
        {
            get { return _tramaTargets; }
        }

        /// <summary>
        /// Suffix appended to asset names to choose the picture-only, text or central-message
        /// artwork: empty, "_text" or "_moraleja".
        /// </summary>
        private readonly string _textString;
        private readonly bool _hasText;
        /// <summary>
        /// Set only in the constructor branch where both the Personaje and Moraleja lists have more
        /// than two entries. Otherwise it keeps its default of false.
        /// </summary>
        private readonly bool _centralMessageDataset;
        private readonly MapaDelCuentoPracticaDatasetData _datasetData;
        /// <summary>
        /// Maps a skill name to {numCorrect, 1}. SetScore overwrites the entry, so the last write
        /// for a section is the one End submits.
        /// </summary>
        private readonly Dictionary<string, short[]> _scoring;
        /// <summary>
        /// The number of sections played. For example, with Personaje, Escenario, Problema, Trama
        /// and Solucion options of three entries each and an empty Moraleja list, this is 5, and
        /// the activity ends after Solución.
        /// </summary>
        private readonly int _numQuestions;
        /// <summary>
        /// Per-playback state for word highlighting during Moraleja option audio. It is reset by
        /// Moraleja_AudioStarted and advanced by Moraleja_CuePointReached.
        /// </summary>
        private string[] _splitSentence;
        private int _cueIndex;
        private IText _currText;
        private Dictionary<IAudio, IText> _audioTexts;
        private Dictionary<string, int> _wordInstances;

        private int _currQuestionNum;
        /// <summary>
        /// In regular sections this counts wrong checkmark presses (0 or 1). In the Trama section
        /// it is the index of the target being filled (0 to 2), and TramaReset brings it to 3 when
        /// the section is done.
        /// </summary>
        private int _numTries;
        private int _rightOptionIndex;
        /// <summary>
        /// Index of the Trama clickable that received the last PressBegan. The drop, checkmark and
        /// incorrect handlers all act on this option.
        /// </summary>
        private int _selectedTramaOption;
        /// <summary>
        /// Incremented only in Correct_State, once for each target filled by the student's own
        /// drop. A total of 3 is required for the Trama skill to score 1.
        /// </summary>
        private int _currentTramaScore;

        /// <summary>
        /// Splits a Moraleja sentence into words that are matched one-to-one with the audio cue
        /// points. Punctuation and quote marks are dropped so that they do not take a cue.
        /// </summary>
        private readonly char[] _delimiters = new[] { ' ', '\n', ',', '.', ':', '-', '\t', '"', '!', '“', '”', '¿', '¡', '?' };

        #endregion

        public MapaDelCuentoPractica(ActivityDependencies dependencies) : base(dependencies)
        {
            // Loads the option lists for the current dataset. Everything else in the constructor
            // is derived from their counts.
            _datasetData = new MapaDelCuentoPracticaDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _scoring = new Dictionary<string, short[]>();
            _numQuestions = 0;
            // A section is counted only when its list holds at least three entries, because each
            // section builds NumOptions options from its list.
            if (_datasetData.PersonajeOptions.Count > 2)
            { _numQuestions++; }
            if (_datasetData.EscenarioOptions.Count > 2)
            { _numQuestions++; }
            if (_datasetData.ProblemaOptions.Count > 2)
            { _numQuestions++; }
            if (_datasetData.TramaOptions.Count > 2)
            { _numQuestions++; }
            if (_datasetData.SolucionOptions.Count > 2)
            { _numQuestions++; }
            if (_datasetData.MoralejaOptions.Count > 2)
            { _numQuestions++; }

            // dataset id < 15 is older versions of the activity with pictures only
            if (DataSet < FIRST_COMPLETE_DATASET)
            {
                _textString = "";
                _hasText = false;
            }
            else if (_datasetData.PersonajeOptions.Count > 2)
            {
                if (_datasetData.MoralejaOptions.Count > 2)
                {
                    _textString = "_moraleja";
                    _centralMessageDataset = true;
                }
                else
                {
                    _textString = "_text";
                }
                _hasText = true;
            }
            else
            {
                _textString = "";
                _hasText = false;
            }
        }

        #region States

        /// <summary>
        /// Runs once at start-up. Step 0 puts up the splash screen, step 1 builds all shared
        /// sprites while the splash audio plays, and step 2 wires events and builds the Option
        /// wrappers before handing over to StoryMap.
        /// </summary>
        [State(SetUp)]
        public void SetUp_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _splashScreen = InitializeGraphic("splashScreen");
                    _splashScreenAudio = InitializeAudio("splashScreenAudio", AudioType.Narration);
                    _splashScreen.Location = Point.Origin;
                    break;
                case 1:
                    // Must finish before step 2, which reads every list this creates.
                    InitializeInitialSprites();

                    StateManager.WaitFor(
                        AudioManager.Play(_splashScreenAudio));
                    break;
                case 2:
                    //add de click
                    for (var i = 0; i < _storyMapGraphics.Count; i++)
                    {
                        // Each box gets both handlers, but ShowStoryMap disables all of them and
                        // StoryMap_State re-enables only the current one, so a press reaches these
                        // handlers only for the active section.
                        _storyMapClickables[i].PressBegan += StoryMapOnPressBegan;
                        _storyMapClickables[i].PressEnded += StoryMapOnPressEnded;
                    }
                    for (var i = 0; i < _optionIcons.Count; i++)
                    {
                        // Option i wraps icon i and clickable i at slot position i.
                        // OptionPressBegan and CheckmarkOnPressEnded depend on _options and
                        // _optionClickables sharing this index.
                        _options.Add(_hasText ? new Option(_optionIcons[i], _iconLocationsWithText[i], _optionClickables[i], false) : new Option(_optionIcons[i], _iconLocations[i], _optionClickables[i], false));
                        _options[i].MakeInvisible();

                        // Offsets the target's highlight frame so that it surrounds the normal
                        // sprite it is parented to.
                        _tramaTargets[i].ButtonHighlight.Location = new Point(-13, -13);
                        _tramaTargets[i].Visible = false;

                        // Trama options are built at their home slots with the final argument set
                        // to true, unlike the regular options above.
                        _tramaOptions.Add(new Option(_tramaIcons[i], _tramaGraphicsLocations[i], _tramaClickables[i], true));
                        _tramaOptions[i].MakeInvisible();
                    }
                    // Built here, after the checkmark exists, because StartFlashingCheckmark
                    // flashes it when the timer fires.
                    _flashingTimer = InitializeActivityTimer(ActivityTimerTimeInMillis, StartFlashingCheckmark);
                    StateManager.GoToState(StoryMap);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Shown before each section. Step 0 builds the finished icon for the previous section,
        /// step 1 shows the map, step 2 shuffles and loads the new section, and step 3 plays the
        /// prompt and enables input.
        /// </summary>
        [State(StoryMap)]
        public void StoryMap_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The first prompt for an early dataset is loaded as an Instruction audio.
                    // Every later prompt is loaded as Narration.
                    if (DataSet < 5 && _currQuestionNum == 0)
                    {
                        _clickStoryMapAudio = InitializeAudio("clickHerePersonajes", AudioType.Instruction);
                    }
                    else
                    {
                        _clickStoryMapAudio = InitializeAudio("clickHere", AudioType.Narration);
                    }
                    // The box for the current section starts flashing when the prompt audio
                    // starts, and stops when StoryMapOnPressBegan runs.
                    _clickStoryMapAudio.Started += ClickStoryMapAudioOnStarted;

                    // Runs before the shuffle in step 2 so that it still sees the previous
                    // section's _indexes, _targetGraphic and _targetText.
                    SetUpStoryMap();
                    break;
                case 1:
                    ShowStoryMap();
                    break;
                case 2:
                    // Resets the retry count, or the Trama target index, for the new section.
                    _numTries = 0;

                    _indexes.Shuffle(RandomFactory);
                    SetUpAudiosAndGraphics();

                    // The splash screen stays up behind the first map build and is released only
                    // once.
                    if (_currQuestionNum == 0)
                    {
                        _splashScreen.Dispose();
                    }

                    _storyMapClickables[_currQuestionNum].Enable();
                    break;
                case 3:
                    AudioManager.PlayInstruction(_clickStoryMapAudio);
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Shows a three-option question. Step 0 hides the map and lays out the options, step 1
        /// flashes the label while the section audio plays, and step 3 reads the question and
        /// options and then waits for an option press followed by a checkmark press.
        /// </summary>
        [State(Question)]
        public void Question_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Stops the map prompt, and input stays off until step 3, so the student
                    // cannot press during the transition.
                    AudioManager.InterruptAllAudio();
                    DisableUserInput();

                    _questionBackground.Visible = true;
                    _storyMapClickables[_currQuestionNum].Disable();

                    // Options are read in slot order 0, 1, 2, so the narration follows the screen
                    // order left to right and not the shuffled file order.
                    _optionSequence = InitializeAudioSequence(_questionAudio, _pauseAudio, _options[0].GetAudio, _pauseAudio, _options[1].GetAudio,
                        _pauseAudio, _options[2].GetAudio);

                    _questionLabel.Visible = true;
                    foreach (var o in _storyMapGraphics)
                    {
                        o.StopFlashing();
                        o.Visible = false;
                        o.GraySprite.Visible = false;
                    }

                    //options
                    for (var i = 0; i < _options.Count; i++)
                    {
                        _options[i].Enable();
                        _options[i].Ungray();
                        _options[i].MakeVisible();
                        _optionClickables[i].Enable();
                    }
                    foreach (var icon in _storyMapIcons)
                    {
                        icon.MakeInvisible();
                    }

                    _checkmarkDim.Visible = true;
                    _storyMapArrows.Visible = false;
                    StateManager.WaitFor(Delay(500));
                    break;
                case 1:
                    _questionLabelHi.Visible = true;
                    StateManager.WaitFor(AudioManager.Play(_sectionAudio));
                    break;
                case 2:
                    _questionLabelHi.Visible = false;
                    StateManager.WaitFor(Delay(500));
                    break;
                case 3:
                    // Marks the question audio as the one to replay when the student asks to hear
                    // the instruction again.
                    AudioManager.SetLastInstruction(_questionAudio);
                    AudioManager.Play(_optionSequence);
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Entered once for each Trama target, with _numTries as the target index. The first entry
        /// lays out the drag screen and swaps the checkmark handler. Later entries only change the
        /// prompt audio for the next target before highlighting it.
        /// </summary>
        [State(OrderingQuestion)]
        public void OrderingQuestion_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    AudioManager.InterruptAllAudio();
                    DisableUserInput();

                    // Clears the gray state left on an option by TramaCheckmarkOnPressEnded after
                    // a wrong check.
                    foreach (var option in _tramaOptions)
                    {
                        option.Ungray();
                    }
                    if (_numTries == 0)
                    {
                        // Routes checkmark presses to the Trama handler for the whole section. The
                        // regular handler is restored in the Solución branch of
                        // SetUpAudiosAndGraphics.
                        _checkmark.PressEnded -= CheckmarkOnPressEnded;
                        _checkmark.PressEnded += TramaCheckmarkOnPressEnded;

                        _optionSequence = InitializeAudioSequence(_questionAudio, _pauseAudio, _tramaOptions[0].GetAudio, _pauseAudio, _tramaOptions[1].GetAudio,
                                                   _pauseAudio, _tramaOptions[2].GetAudio);

                        _tramaBackground.Visible = true;
                        _storyMapClickables[_currQuestionNum].Disable();

                        _questionLabel.Visible = true;
                        foreach (var o in _storyMapGraphics)
                        {
                            o.StopFlashing();
                            o.Visible = false;
                            o.GraySprite.Visible = false;
                        }

                        //options
                        for (var i = 0; i < _tramaOptions.Count; i++)
                        {
                            _tramaOptions[i].MakeVisible();
                            _tramaOptions[i].EnableDragging();
                            _tramaTargets[i].Location = _tramaTargetLocations[i];
                            _tramaTargets[i].Visible = true;
                            _tramaClickables[i].Enable();
                        }
                        foreach (var icon in _storyMapIcons)
                        {
                            icon.MakeInvisible();
                        }
                        _storyMapArrows.Visible = false;
                       
                        // Prompt for the first target. Later targets get their own prompt audio in
                        // the branches below.
                        _tramaLabelAudio = InitializeAudio("plot_instruct2", AudioType.Narration);      
                    }
                    else if (_numTries == 1)
                    {
                        // Clears the highlight on the target that was just filled before the next
                        // one is highlighted in step 3.
                        _tramaTargets[_numTries - 1].Unhighlight();

                        _tramaLabelAudio = InitializeAudio("plot_instruct5", AudioType.Narration);
                        _questionAudio = InitializeAudio("plot_instruct6", AudioType.Narration);
                        _optionSequence = InitializeAudioSequence(_questionAudio);
                    }
                    else if (_numTries == 2)
                    {
                        _tramaTargets[_numTries - 1].Unhighlight();

                        _tramaLabelAudio = InitializeAudio("plot_instruct7", AudioType.Narration);
                        _questionAudio = InitializeAudio("plot_instruct8", AudioType.Narration);
                        _optionSequence = InitializeAudioSequence(_questionAudio);
                    }
                    StateManager.WaitFor(Delay(500));
                    break;
                case 1:
                    if (_numTries == 0)
                    {
                        //moves label up
                        _questionLabelHi.Location = new Point(0, -44);
                        _questionLabelHi.Visible = true;
                        StateManager.WaitFor(AudioManager.Play(_sectionAudio));
                    }
                    break;
                case 2:
                    StateManager.WaitFor(Delay(500));
                    break;
                case 3:
                    if (_numTries == 0)
                    {
                        _questionLabelHi.Visible = false;
                    }

                    // Highlights the target that the next drop has to hit. TramaOptionOnPressEnded
                    // tests collision only against this target.
                    _tramaTargets[_numTries].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_tramaLabelAudio));
                    break;
                case 4:
                    StateManager.WaitFor(Delay(500));
                    break;
                case 5:
                    AudioManager.Play(_optionSequence);
                    AudioManager.SetLastInstruction(_questionAudio);
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Shared by regular and Trama sections. For Trama it places the option, counts the point
        /// and advances the target, looping back to OrderingQuestion until all three targets are
        /// filled. Otherwise it moves to the next section or to End.
        /// </summary>
        [State(Correct)]
        public void Correct_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    AudioManager.InterruptAllAudio();

                    _flashingTimer.Stop();
                    _checkmark.StopFlashing();

                    DisableUserInput();
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx));
                    break;
                case 2:
                    // A drop that already overlaps the target has been snapped there by
                    // TramaOptionOnPressEnded, so only an option judged without a drop is slid
                    // into place here.
                    if (_currQuestionNum == 3 && !_tramaOptions[_selectedTramaOption].IsCollidingWith(_tramaTargets[_numTries]))
                    {
                        StateManager.WaitFor(
                            _tramaClickables[_selectedTramaOption].MoveTo(new Point(_tramaTargetLocations[_numTries].X - 2, _tramaTargets[_numTries].Y - 2),
                                                                    milliseconds: 500));
                    }
                    break;
                case 3:
                    if (_currQuestionNum == 3)
                    {
                        _tramaOptions[_selectedTramaOption].GetRectangle.ZIndex = 1;

                        // On this path the selected option is the correct one, so
                        // _rightOptionIndex names the same option. It is locked in place on the
                        // target.
                        _tramaOptions[_rightOptionIndex].Highlight();
                        _tramaOptions[_rightOptionIndex].DisableDragging();
                        _tramaOptions[_rightOptionIndex].Disable();
                        _currentTramaScore++;

                        // The Trama skill is written once, after the third target, as
                        // all-or-nothing. For example, right, wrong, right gives 2 correct and
                        // writes 0.
                        if (_numTries == 2)
                        {
                            SetScore(_currentTramaScore == 3 ? 1 : 0);
                        }
                    }
                    else if (_numTries == 0)
                    {
                        SetScore(1);
                    }

                    break;
                case 4:
                    if (_currQuestionNum == 3)
                    {
                        // Advances _numTries and marks the next target's correct option before the
                        // check in step 6.
                        TramaReset();
                    }
                    break;
                case 5:
                    StateManager.WaitFor(Delay(200));
                    break;
                case 6:
                    if (_currQuestionNum == 3 && _numTries < 3)
                    {
                        StateManager.GoToState(OrderingQuestion);
                        return;
                    }
                    _currQuestionNum++;

                    StateManager.GoToState(_currQuestionNum < _numQuestions ? StoryMap : End);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Handles the first wrong checkmark press in a regular section. It writes a score of 0,
        /// counts the try, and replays the hint. The state then idles with input on until the next
        /// checkmark press calls GoToState again.
        /// </summary>
        [State(FirstIncorrect)]
        public void FirstIncorrect_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    if (_numTries == 0)
                    {
                        SetScore(0);
                    }

                    _flashingTimer.Stop();
                    _checkmark.StopFlashing();
                    // After this increment, the next wrong press takes CheckmarkOnPressEnded to
                    // SecondIncorrect.
                    _numTries++;

                    DisableUserInput();
                    AudioManager.InterruptAllAudio();
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlaySfx(_wrongSfx));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_firstIncorrectAudio));
                    break;
                case 3:
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// After a second wrong answer it highlights the correct option, plays the reveal audio,
        /// and moves on without writing a new score, so the 0 from FirstIncorrect stands.
        /// </summary>
        [State(SecondIncorrect)]
        public void SecondIncorrect_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _flashingTimer.Stop();
                    _checkmark.StopFlashing();

                    DisableUserInput();
                    AudioManager.InterruptAllAudio();
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlaySfx(_wrongSfx));
                    break;
                case 2:
                    _options[_rightOptionIndex].Highlight();
                    StateManager.WaitFor(AudioManager.Play(_secondIncorrectAudio));
                    break;
                case 3:
                    // Reads the correct option aloud only when the student's first language is
                    // English or the dataset id is above 1.
                    if (Student.L1 == Languages.English || DataSet > 1)
                        StateManager.WaitFor(AudioManager.Play(_options[_rightOptionIndex].GetAudio));
                    break;
                case 4:
                    _options[_rightOptionIndex].Unhighlight();
                    _currQuestionNum++;

                    StateManager.GoToState(_currQuestionNum < _numQuestions ? StoryMap : End);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Handles a wrong Trama placement. It slides the chosen option home, plays the hint,
        /// slides the correct option onto the current target, and then advances the target without
        /// adding to _currentTramaScore.
        /// </summary>
        [State(TramaIncorrect)]
        public void TramaIncorrect_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _flashingTimer.Stop();
                    _checkmark.StopFlashing();

                    DisableUserInput();
                    break;
                case 1:
                    AudioManager.InterruptAllAudio();

                    foreach (var clickable in _tramaClickables)
                    {
                        clickable.Unhighlight();
                    }
                    foreach (var option in _tramaOptions)
                    {
                        option.Unhighlight();
                    }
                    StateManager.WaitFor(AudioManager.PlaySfx(_wrongSfx));
                    break;
                case 2:
                    // Returns the wrongly placed option to its home slot.
                    StateManager.WaitFor(_tramaClickables[_selectedTramaOption].MoveTo(_tramaGraphicsLocations[_selectedTramaOption], milliseconds: 500));
                    break;
                case 3:
                    _tramaOptions[_selectedTramaOption].GetRectangle.ZIndex = 1;
                    StateManager.WaitFor(AudioManager.Play(_firstIncorrectAudio));
                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.Play(_tramaOptions[_rightOptionIndex].GetAudio));
                    _tramaOptions[_rightOptionIndex].Highlight();
                    _tramaOptions[_rightOptionIndex].DisableDragging();
                    _tramaOptions[_rightOptionIndex].Disable();
                    // Raises the correct option above the others while it slides across them, and
                    // step 6 lowers it again.
                    _tramaOptions[_rightOptionIndex].GetRectangle.ZIndex = 2;
                    break;
                case 5:
                    _tramaOptions[_rightOptionIndex].Unhighlight();
                    StateManager.WaitFor(_tramaClickables[_rightOptionIndex].MoveTo(new Point(_tramaTargetLocations[_numTries].X - 2, _tramaTargets[_numTries].Y - 2), milliseconds: 500));
                    break;
                case 6:
                    _tramaOptions[_rightOptionIndex].GetRectangle.ZIndex = 1;
                    TramaReset();
                    break;
                case 7:
                    if (_numTries < 3)
                    {
                        StateManager.GoToState(OrderingQuestion);
                        return;
                    }
                    // Reached only after the third target; writes the same all-or-nothing value
                    // used in Correct_State.
                    SetScore(_currentTramaScore == 3 ? 1 : 0);
                    _currQuestionNum++;

                    StateManager.GoToState(_currQuestionNum < _numQuestions ? StoryMap : End);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Submits the collected scores, adds the last finished icon to the map, shows the
        /// completed map, and then hands control to the navigation bar's LetsGo button.
        /// </summary>
        [State(End)]
        public void End_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Scores are handed over before any end-of-activity audio plays.
                    SetPercentageScoresData(_scoring);
                    foreach (var o in _options)
                    {
                        o.Disable();
                    }

                    // The longer congratulation is used only when more than four sections were
                    // played.
                    _greatJob = InitializeAudio(_numQuestions > 4 ? "greatJobCompleted" : "greatJob", AudioType.Narration);
                    _letsGo = InitializeAudio("letsGo", AudioType.Narration);

                    // At this point _currQuestionNum equals _numQuestions, so this builds the icon
                    // for the last section played.
                    SetUpStoryMap();
                    break;
                case 1:
                    ShowStoryMap(true);
                    StateManager.WaitFor(Delay(200));
                    break;
                case 2:
                    StateManager.WaitFor(
                        AudioManager.Play(_greatJob));
                    break;
                case 3:
                    // Input is re-enabled, so the nav bar's LetsGo button, which is made available
                    // here, is what ends the activity.
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false);

                    AudioManager.PlayInstruction(_letsGo);
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Returns a Trama option dropped outside the current target to its home slot and then
        /// restores input, without judging the drop.
        /// </summary>
        [State(WaitOnDraggingState)]
        public void WaitOnDragging_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    break;
                case 1:
                    StateManager.WaitFor(_tramaClickables[_selectedTramaOption].MoveTo(_tramaGraphicsLocations[_selectedTramaOption], milliseconds: 500));
                    break;
                case 2:
                    _tramaOptions[_selectedTramaOption].GetRectangle.ZIndex = 1;
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion
        #region Events

        /// <summary>
        /// Plays the pressed option's audio, clears every option highlight and the after-audio
        /// flag, and shows an enabled checkmark. Pressing again restarts the countdown to the
        /// checkmark flashing.
        /// </summary>
        private void OptionPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            _checkmark.StopFlashing();

            // The flag is read only on the first option. When it is set, any audio still playing
            // is cut off before the pressed option speaks.
            if (_options[0].UnhighlightAfterAudio)
            {
                AudioManager.InterruptAllAudio();
            }

            for (var i = 0; i < _options.Count; i++)
            {
                // doing a reference comparison to prevent collision on highlighted sprite
                if (ReferenceEquals(_optionClickables[i], sender as IRectangleSprite))
                {
                    AudioManager.Play(_options[i].GetAudio);
                }
                _options[i].Unhighlight();
                _options[i].UnhighlightAfterAudio = false;
            }

            _checkmark.Visible = true;
            _checkmark.Enable();

            // Stop followed by Start resets the three-second countdown instead of leaving an
            // earlier one running.
            _flashingTimer.Stop();
            _flashingTimer.Start();
        }

        /// <summary>
        /// Judges the first highlighted option when the checkmark is released. A press with nothing
        /// highlighted is ignored. A wrong pick is grayed and disabled so that it cannot be chosen
        /// again, and the state is chosen from _numTries.
        /// </summary>
        private void CheckmarkOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            _checkmark.StopFlashing();

            Option highlightedOption = null;
            for (int i = 0; i < _options.Count; i++)
            {
                if (_options[i].Highlighted)
                {
                    highlightedOption = _options[i];
                    break;
                }
            }

            if (highlightedOption == null)
            {
                return;
            }

            if (highlightedOption.IsCorrect)
            {
                StateManager.GoToState(Correct);
                return;
            }

            foreach (var option in _options)
            {
                option.Unhighlight();
            }
            _checkmark.Visible = false;
            _checkmark.Disable();
            highlightedOption.Gray();
            highlightedOption.Disable();
            StateManager.GoToState(_numTries < 1 ? FirstIncorrect : SecondIncorrect);
        }

        private void StartFlashingCheckmark(object sender, ActivityTimerEventArgs activityTimerEventArgs)
        {
            _checkmark.StartFlashing();
        }

        #region Drag Events

        /// <summary>
        /// Records which Trama clickable was grabbed, lifts its option above the others so that it
        /// draws on top while dragged, and plays its audio.
        /// </summary>
        private void TramaOptionOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            _checkmark.StopFlashing();

            // Reads the after-audio flag from the first regular option, as OptionPressBegan does.
            if (_options[0].UnhighlightAfterAudio)
            {
                AudioManager.InterruptAllAudio();
            }
            // option being dragged needs to be on top of all options and have a different audio
            for (var i = 0; i < _tramaClickables.Count; i++)
            {
                if (ReferenceEquals(_tramaClickables[i], sender as IRectangleSprite))
                {
                    _selectedTramaOption = i;

                    _tramaOptions[_selectedTramaOption].GetRectangle.ZIndex = 2;
                    AudioManager.Play(_tramaOptions[_selectedTramaOption].GetAudio);
                }
                _tramaOptions[i].Unhighlight();
                _tramaOptions[i].UnhighlightAfterAudio = false;
            }
        }

        /// <summary>
        /// Judges a drop only when the grabbed option overlaps the current target. A hit snaps the
        /// option onto the target and routes it to Correct or TramaIncorrect by its IsCorrect flag.
        /// A miss goes to WaitOnDraggingState.
        /// </summary>
        private void TramaOptionOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            if (_tramaOptions[_selectedTramaOption].IsCollidingWith(_tramaTargets[_numTries]))
            {
                _tramaTargets[_numTries].Unhighlight();
                _tramaOptions[_selectedTramaOption].SetLocation(new Point(_tramaTargetLocations[_numTries].X - 2, _tramaTargets[_numTries].Y - 2));
                StateManager.GoToState(_tramaOptions[_selectedTramaOption].IsCorrect ? Correct : TramaIncorrect);
            }
            else
            {
                StateManager.GoToState(WaitOnDraggingState);
            }
        }

        /// <summary>
        /// Checkmark handler used during the Trama section. It judges the last grabbed option
        /// without needing a drop and grays a wrong one before TramaIncorrect.
        /// </summary>
        private void TramaCheckmarkOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            _checkmark.StopFlashing();

            if (_tramaOptions[_selectedTramaOption].IsCorrect)
            {
                StateManager.GoToState(Correct);
                return;
            }

            foreach (var option in _tramaOptions)
            {
                option.Unhighlight();
            }
            _tramaOptions[_selectedTramaOption].Gray();
            StateManager.GoToState(TramaIncorrect);
        }
        #endregion
        #region StoryMap Click Events
        /// <summary>
        /// Subscribed to the map prompt audio, so the box to press flashes while the prompt plays.
        /// </summary>
        private void ClickStoryMapAudioOnStarted(object sender, AudioEventArgs audioEventArgs)
        {
            _storyMapGraphics[_currQuestionNum].StartFlashing();
        }

        private void StoryMapOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            _storyMapGraphics[_currQuestionNum].StopFlashing();
            _storyMapGraphics[_currQuestionNum].Highlight();
        }

        /// <summary>
        /// Section 3 is the drag-ordering section, and every other section uses the three-option
        /// Question state.
        /// </summary>
        private void StoryMapOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            StateManager.GoToState(_currQuestionNum == 3 ? OrderingQuestion : Question);
        }

        #endregion
        #region Moraleja Events

        /// <summary>
        /// Each cue point advances to the next split word and highlights it. Occurrences of a word
        /// are counted, so a repeated word highlights its nth instance. For example, in "el gato y
        /// el perro" the fourth cue highlights the second "el". The cue points must line up
        /// one-to-one with the split words.
        /// </summary>
        private void Moraleja_CuePointReached(object sender, CuePointReachedEventArgs e)
        {
            var word = _splitSentence[_cueIndex++].ToLower();
            _currText.UnHighlightAllText();
            var currInstance = 0;
            if (_wordInstances.ContainsKey(word))
            {
                currInstance = _wordInstances[word];
            }
            _wordInstances[word] = ++currInstance;
            _currText.HighlightText(word, currInstance, true);
        }

        /// <summary>
        /// Clears any word highlight when the option audio stops, including when it is interrupted.
        /// </summary>
        private void Moraleja_AudioStopped(object sender, AudioEventArgs e)
        {
            _currText.UnHighlightAllText();
        }

        /// <summary>
        /// Looks up the caption tied to the audio that started and re-splits it. Restarting the
        /// counters here lets the same option be replayed from its first word.
        /// </summary>
        private void Moraleja_AudioStarted(object sender, AudioEventArgs e)
        {
            _currText = _audioTexts[e.Audio];
            _splitSentence = _currText.GetText().Split(_delimiters, StringSplitOptions.RemoveEmptyEntries);
            _cueIndex = 0;
            _wordInstances = new Dictionary<string, int>();
        }

        #endregion
        #endregion

        /// <summary>
        /// Writes {numCorrect, 1} for the current section under the skill name of the first entry
        /// in that section's option list. Calling it again for the same section replaces the
        /// earlier value.
        /// </summary>
        private void SetScore(int numCorrect)
        {
            switch (_currQuestionNum)
            {
                case Personajes:
                    _scoring[_datasetData.PersonajeOptions[0].SkillName] = new [] { (short)numCorrect, (short)1 };
                    break;
                case Escenario:
                    _scoring[_datasetData.EscenarioOptions[0].SkillName] = new[] { (short)numCorrect, (short)1 };
                    break;
                case Problema:
                    _scoring[_datasetData.ProblemaOptions[0].SkillName] = new[] { (short)numCorrect, (short)1 };
                    break;
                case Trama:
                    _scoring[_datasetData.TramaOptions[0].SkillName] = new[] { (short)numCorrect, (short)1 };
                    break;
                case Solución:
                    _scoring[_datasetData.SolucionOptions[0].SkillName] = new[] { (short)numCorrect, (short)1 };
                    break;
                case Moraleja:
                    _scoring[_datasetData.MoralejaOptions[0].SkillName] = new[] { (short)numCorrect, (short)1 };
                    break;
            }
        }

        /// <summary>
        /// Moves the Trama section to the next target. Once _numTries reaches 3 it stops, and
        /// otherwise it marks the option that belongs on the new target. For example, with _indexes
        /// {2, 0, 1}, after the first target the correct option becomes slot 0.
        /// </summary>
        private void TramaReset()
        {
            _tramaOptions[_rightOptionIndex].Unhighlight();
            _numTries++;
            if (_numTries >= 3)
            {
                return;
            }
            _tramaOptions[_indexes[_numTries]].IsCorrect = true;
            _rightOptionIndex = _indexes[_numTries];
        }

        /// <summary>
        /// Adds the finished icon for the section that has just ended. It must run before the
        /// shuffle in StoryMap_State. When _currQuestionNum is 4, the ended section is Trama, which
        /// contributes three icons built from its options in target order.
        /// </summary>
        private void SetUpStoryMap()
        {
            if (_currQuestionNum == 4)
            {
                for (var i = 0; i < _tramaOptions.Count; i++)
                {
                    var targetTextBoxGraphic = InitializeGraphic("smallFrame");
                    // _indexes still holds the Trama shuffle, so icon i shows the picture that
                    // belonged on target i.
                    var targetGraphic = InitializeGraphic(_tramaOptions[_indexes[i]].OptionPicture.MediaName);
                    targetGraphic.Resize(110, 110);
                    var icon = _centralMessageDataset ? new StoryMapIcon(targetTextBoxGraphic, targetGraphic, _storyBoardIconLocationsForCentralMessage[3 + i]) : new StoryMapIcon(targetTextBoxGraphic, targetGraphic, _storyBoardIconLocations[3 + i]);
                    icon.MakeInvisible();
                    _storyMapIcons.Add(icon);
                    // Hides the drop targets once the Trama section is over. It is repeated on
                    // every pass of the outer loop.
                    foreach (var graphic in _tramaTargets)
                    {
                        graphic.Visible = false;
                    }
                }
            }
            else if (_currQuestionNum > 0)
            {
                var targetTextBoxGraphic = InitializeGraphic("smallFrame");
                var targetGraphic = InitializeGraphic(_targetGraphic.MediaName);
                targetGraphic.Resize(110, 110);
                var targetText = InitializeText(_targetText.MediaName, 18);
                targetText.FontFamily = FontFamily.HeySanzMediumV2;
                StoryMapIcon icon;

                if (_hasText)
                {
                    if (_centralMessageDataset)
                    {
                        // For central-message datasets, the icons for the Solución and Moraleja
                        // sections take entries 6 and 7. Every earlier section takes entry
                        // _currQuestionNum - 1.
                        icon = _currQuestionNum >= Moraleja ? new StoryMapIcon(targetTextBoxGraphic, targetGraphic, _storyBoardIconLocationsForCentralMessage[_currQuestionNum + 1], targetText, true) : new StoryMapIcon(targetTextBoxGraphic, targetGraphic, _storyBoardIconLocationsForCentralMessage[_currQuestionNum - 1], targetText);
                    }
                    else
                    {
                        icon = _currQuestionNum == Moraleja ? new StoryMapIcon(targetTextBoxGraphic, targetGraphic, _storyBoardIconLocationsWithText[_currQuestionNum + 1], targetText, true) : new StoryMapIcon(targetTextBoxGraphic, targetGraphic, _storyBoardIconLocationsWithText[_currQuestionNum - 1], targetText);
                    }
                }
                else
                {
                    icon = _currQuestionNum == Moraleja ? new StoryMapIcon(targetTextBoxGraphic, targetGraphic, _storyBoardIconLocations[_currQuestionNum + 1], targetText) : new StoryMapIcon(targetTextBoxGraphic, targetGraphic, _storyBoardIconLocations[_currQuestionNum - 1], targetText);

                }
                icon.MakeInvisible();
                _storyMapIcons.Add(icon);
            }
        }

        /// <summary>
        /// Lays out the story map: finished boxes are shown, the current box is shown in normal
        /// colour, and later boxes stay gray. It disables every option and every map clickable,
        /// hides the question screen, and shows the icons built so far. When endOfActivity is true,
        /// no box is treated as current.
        /// </summary>
        private void ShowStoryMap(bool endOfActivity = false)
        {
            // The backgrounds and boxes are positioned only on the first visit. Later visits
            // change only their visibility.
            if (_currQuestionNum == 0)
            {
                _storyMapBackground.Location = Point.Origin;
                _storyMapArrows.Location = Point.Origin;
                foreach (var graphic in _storyMapGraphics)
                {
                    graphic.Location = Point.Origin;
                    graphic.GraySprite.Location = Point.Origin;
                    graphic.GraySprite.Visible = true;
                }
            }
            _storyMapBackground.Visible = true;
            _storyMapArrows.Visible = true;
            for (var i = 0; i < _options.Count; i++)
            {
                _options[i].MakeInvisible();
                _options[i].Disable();
                _optionClickables[i].Disable();
                _tramaClickables[i].Disable();
                _tramaOptions[i].MakeInvisible();
            }

            for (var i = 0; i < _storyMapGraphics.Count; i++)
            {
                _storyMapClickables[i].Disable();
                // With endOfActivity false, the current section's box is uncovered so that it can
                // flash and be pressed.
                if (i == _currQuestionNum && !endOfActivity)
                {
                    _storyMapGraphics[i].GraySprite.Visible = false;
                    _storyMapGraphics[i].Visible = true;
                }
                else if (i < _currQuestionNum)
                {
                    _storyMapGraphics[i].GraySprite.Visible = false;
                    _storyMapGraphics[i].Visible = true;
                }
                else
                {
                    _storyMapGraphics[i].GraySprite.Visible = true;
                }
            }

            if (_currQuestionNum > 0)
            {
                _questionLabel.Visible = false;
                _questionBackground.Visible = false;
                _checkmarkDim.Visible = false;
                _checkmark.Visible = false;
                _tramaBackground.Visible = false;

                foreach (var icon in _storyMapIcons)
                {
                    icon.MakeVisible();
                }

            }
        }

        /// <summary>
        /// Builds the sprites shared by all sections. The Option wrappers are built afterwards in
        /// SetUp_State from the lists created here.
        /// </summary>
        private void InitializeInitialSprites()
        {
            _storyMapIcons = new List<StoryMapIcon>();

            _tramaClickables = new List<IRectangleSprite>();
            _optionClickables = new List<IRectangleSprite>();

            _options = new List<Option>();
            _tramaTargets = new List<IButtonSprite>();
            _tramaIcons = new List<IButtonSprite>();
            _tramaOptions = new List<Option>();
            _optionIcons = new List<IButtonSprite>();

            _correctSfx = InitializeAudio("correctSfx", AudioType.Effect);
            _wrongSfx = InitializeAudio("wrongSfx", AudioType.Effect);

            _storyMapBackground = InitializeGraphic("storyMapBackground");
            _questionBackground = InitializeGraphic("questionBackground");
            // Arrows and every story-map box choose their artwork through _textString. The option
            // buttons below use the "_text" artwork directly for central-message datasets.
            _storyMapArrows = InitializeGraphic("arrows" + _textString);

            _questionBackground.Location = Point.Origin;
            _questionBackground.Visible = false;

            _tramaBackground = InitializeGraphic("tramaBackground");
            _tramaBackground.Location = Point.Origin;
            _tramaBackground.Visible = false;

            _questionLabelHi = InitializeGraphic("bigLabel_hi");
            _questionLabelHi.Location = Point.Origin;
            _questionLabelHi.Visible = false;

            _checkmarkDim = InitializeButtonSprite("checkMark_dim");
            _checkmark = InitializeButtonSprite("checkMark", "checkMark_hi", "checkMark_depressed");
            _checkmark.Location = _checkMarkLocation;
            _checkmark.Visible = false;
            _checkmarkDim.Location = _checkMarkLocation;
            _checkmarkDim.Visible = false;

            // Default checkmark handler for regular sections. OrderingQuestion swaps it for the
            // Trama handler, and the Solución branch of SetUpAudiosAndGraphics swaps it back.
            _checkmark.PressEnded += CheckmarkOnPressEnded;
            _pauseAudio = InitializeAudio("pause", AudioType.Effect);

            // trama stuff
            for (var i = 0; i < NumOptions; i++)
            {
                var target = InitializeButtonSprite("tramaTarget");
                target.ButtonHighlight = InitializeGraphic("tramaTarget_hi");
                // Parenting the highlight to the normal sprite makes it move and hide together
                // with the button.
                target.ButtonHighlight.ChangeParentTo(target.ButtonNormal);
                _tramaTargets.Add(target);
            }
            for (var i = 0; i < NumOptions; i++)
            {
                var tramaClickable = InitializeRectangleSprite(new Rect(0, 0, TramaOptionWidth, TramaOptionHeight));
                tramaClickable.PressBegan += TramaOptionOnPressBegan;
                tramaClickable.PressEnded += TramaOptionOnPressEnded;
                _tramaClickables.Add(tramaClickable);

                var icon = InitializeButtonSprite("largeTramaFrame");
                icon.ButtonHighlight = InitializeGraphic("largeTramaFrame_hi");
                icon.ButtonHighlight.ChangeParentTo(icon.ButtonNormal);
                _tramaIcons.Add(icon);

                var optionIcon = _centralMessageDataset ? InitializeButtonSprite("icon_button_text") : InitializeButtonSprite("icon_button" + _textString);
                optionIcon.ButtonHighlight = _centralMessageDataset ? InitializeGraphic("icon_button_hi_text") : InitializeGraphic("icon_button_hi" + _textString);
                optionIcon.ButtonHighlight.ChangeParentTo(optionIcon.ButtonNormal);
                _optionIcons.Add(optionIcon);


                var clickable = InitializeRectangleSprite(_hasText ? new Rect(0, 0, OptionWidth, OptionHeightWithText) : new Rect(0, 0, OptionWidth, OptionHeight));
                clickable.PressBegan += OptionPressBegan;
                _optionClickables.Add(clickable);
            }

            // story map stuff
            _storyMapGraphics = new List<IButtonSprite>();
            var personajes = InitializeButtonSprite("personajesBox" + _textString, "personajesBox_hi" + _textString, "personajesBox_hi" + _textString);
            personajes.GraySprite = InitializeGraphic("personajesBox_gray" + _textString);
            _storyMapGraphics.Add(personajes);
            var escenario = InitializeButtonSprite("escenarioBox" + _textString, "escenarioBox_hi" + _textString, "escenarioBox_hi" + _textString);
            escenario.GraySprite = InitializeGraphic("escenarioBox_gray" + _textString);
            _storyMapGraphics.Add(escenario);
            var problema = InitializeButtonSprite("problemaBox" + _textString, "problemaBox_hi" + _textString, "problemaBox_hi" + _textString);
            problema.GraySprite = InitializeGraphic("problemaBox_gray" + _textString);
            _storyMapGraphics.Add(problema);
            var trama = InitializeButtonSprite("tramaBox" + _textString, "tramaBox_hi" + _textString, "tramaBox_hi" + _textString);
            trama.GraySprite = InitializeGraphic("tramaBox_gray" + _textString);
            _storyMapGraphics.Add(trama);
            var solucion = InitializeButtonSprite("solucionBox" + _textString, "solucionBox_hi" + _textString, "solucionBox_hi" + _textString);
            solucion.GraySprite = InitializeGraphic("solucionBox_gray" + _textString);
            _storyMapGraphics.Add(solucion);
            // A sixth box exists only for central-message datasets, which matches the six
            // rectangles in _storyBoardRectsForCentralMessage.
            if (_centralMessageDataset)
            {
                var moraleja = InitializeButtonSprite("moralejaBox", "moralejaBox_hi", "moralejaBox_hi");
                moraleja.GraySprite = InitializeGraphic("moralejaBox_gray");
                _storyMapGraphics.Add(moraleja);
            }

            _storyMapClickables = new List<IRectangleSprite>();
            if (_centralMessageDataset)
            {
                foreach (var point in _storyBoardRectsForCentralMessage)
                {
                    var location = InitializeRectangleSprite(point);
                    _storyMapClickables.Add(location);
                }
            }
            else if (_hasText)
            {
                foreach (var point in _storyBoardRectsWithText)
                {
                    var location = InitializeRectangleSprite(point);
                    _storyMapClickables.Add(location);
                }
            }
            else
            {
                foreach (var point in _storyBoardRects)
                {
                    var location = InitializeRectangleSprite(point);
                    _storyMapClickables.Add(location);
                }
            }
        }

        /// <summary>
        /// Loads the audio, label and three options for the section in _currQuestionNum using the
        /// current shuffle, then keeps copies of the correct option's picture and caption for the
        /// map.
        /// </summary>
        private void SetUpAudiosAndGraphics()
        {

            // Empties the reused Option wrappers before they are refilled for the new section.
            foreach (var option in _options)
            {
                option.Clear();
            }

            if (_currQuestionNum > 0)
            {
                _questionLabel.Dispose();
            }

            // Asset 1 of every section is placed in slot _indexes[i] with i equal to 0, so it is
            // always the correct answer. For example, with _indexes {2, 0, 1}, personaje1 goes to
            // slot 2, personaje2 to slot 0 and personaje3 to slot 1.
            _rightOptionIndex = _indexes[0];
            switch (_currQuestionNum)
            {
                case Personajes:
                    _sectionAudio = InitializeAudio("character_instruct1", AudioType.Narration);
                    _questionAudio = InitializeAudio("character_instruct2", AudioType.Narration);
                    _firstIncorrectAudio = InitializeAudio("character_instruct3", AudioType.Instruction);
                    _secondIncorrectAudio = InitializeAudio("character_instruct4", AudioType.Instruction);
                    _questionLabel = InitializeGraphic("personajesLabel");

                    for (var i = 0; i < NumOptions; i++)
                    {
                        var optionAudio = InitializeAudio("personaje_audio" + (i + 1), AudioType.Narration);
                        IText optionText;
                        if (_hasText)
                        {
                            optionText = InitializeText(_datasetData.PersonajeOptions[i].OptionText, OptionFontSize);
                            optionText.FontFamily = FontFamily.HeySanzMediumV2;
                        }
                        else
                        {
                            optionText = InitializeText("");
                        }
                        var optionGraphic = InitializeGraphic("personaje" + (i + 1));
                        _options[_indexes[i]].Update(optionAudio, optionText, optionGraphic);
                    }
                    break;
                case Escenario:
                    _sectionAudio = InitializeAudio("setting_instruct1", AudioType.Narration);
                    _questionAudio = InitializeAudio("setting_instruct2", AudioType.Narration);
                    _firstIncorrectAudio = InitializeAudio("setting_instruct3", AudioType.Instruction);
                    _secondIncorrectAudio = InitializeAudio("setting_instruct4", AudioType.Instruction);
                    _questionLabel = InitializeGraphic("escenarioLabel");

                    for (var i = 0; i < NumOptions; i++)
                    {
                        var optionAudio = InitializeAudio("escenario_audio" + (i + 1), AudioType.Narration);
                        IText optionText;
                        if (_hasText)
                        {
                            optionText = InitializeText(_datasetData.EscenarioOptions[i].OptionText, OptionFontSize);
                            optionText.FontFamily = FontFamily.HeySanzMediumV2;
                        }
                        else
                        {
                            optionText = InitializeText("");
                        }
                        var optionGraphic = InitializeGraphic("escenario" + (i + 1));
                        _options[_indexes[i]].Update(optionAudio, optionText, optionGraphic);
                    }
                    break;
                case Problema:
                    _sectionAudio = InitializeAudio("problem_instruct1", AudioType.Narration);
                    _questionAudio = InitializeAudio("problem_instruct2", AudioType.Narration);
                    // In this section the instruct4 audio is the first-incorrect hint and
                    // instruct3 is the reveal.
                    _firstIncorrectAudio = InitializeAudio("problem_instruct4", AudioType.Instruction);
                    _secondIncorrectAudio = InitializeAudio("problem_instruct3", AudioType.Instruction);
                    _questionLabel = InitializeGraphic("problemaLabel");

                    for (var i = 0; i < NumOptions; i++)
                    {
                        var optionAudio = InitializeAudio("problema_audio" + (i + 1), AudioType.Narration);
                        IText optionText;
                        if (_hasText)
                        {
                            optionText = InitializeText(_datasetData.ProblemaOptions[i].OptionText, OptionFontSize);
                            optionText.FontFamily = FontFamily.HeySanzMediumV2;
                        }
                        else
                        {
                            optionText = InitializeText("");
                        }
                        var optionGraphic = InitializeGraphic("problema" + (i + 1));
                        _options[_indexes[i]].Update(optionAudio, optionText, optionGraphic);
                    }

                    break;
                case Trama:
                    _sectionAudio = InitializeAudio("plot_instruct1", AudioType.Narration);
                    _questionAudio = InitializeAudio("plot_instruct3", AudioType.Narration);
                    _firstIncorrectAudio = InitializeAudio("plot_instruct9", AudioType.Narration);
                    _questionLabel = InitializeGraphic("tramaLabel");
                    // The Trama section is answered by dropping, so both checkmarks start hidden.
                    _checkmark.Visible = false;
                    _checkmarkDim.Visible = false;

                    for (var i = 0; i < NumOptions; i++)
                    {
                        var optionAudio = InitializeAudio("trama_audio" + (i + 1), AudioType.Narration);
                        var optionText = InitializeText("");
                        _tramaOptions[_indexes[i]].Update(
                            optionAudio,
                            optionText,
                            InitializeGraphic("trama" + (i + 1)));
                    }

                    // Only the first target's option is marked here. TramaReset marks each
                    // following one as the targets advance.
                    _tramaOptions[_rightOptionIndex].IsCorrect = true;
                    foreach (var option in _tramaOptions)
                    {
                        option.MakeInvisible();
                    }
                    break;
                case Solución:
                    // Restores the regular checkmark handler after the Trama section. The Trama
                    // options are no longer needed and are disposed.
                    _checkmark.PressEnded += CheckmarkOnPressEnded;
                    _checkmark.PressEnded -= TramaCheckmarkOnPressEnded;
                    foreach (var option in _tramaOptions)
                    {
                        option.Dispose();
                    }
                    // Undoes the raised label position set in OrderingQuestion.
                    _questionLabelHi.Location = Point.Origin;
                    _sectionAudio = InitializeAudio("solution_instruct1", AudioType.Narration);
                    _questionAudio = InitializeAudio("solution_instruct2", AudioType.Narration);
                    _firstIncorrectAudio = InitializeAudio("solution_instruct3", AudioType.Instruction);
                    _secondIncorrectAudio = InitializeAudio("solution_instruct4", AudioType.Instruction);
                    _questionLabel = InitializeGraphic("solucionLabel");

                    for (var i = 0; i < NumOptions; i++)
                    {
                        var optionAudio = InitializeAudio("solucion_audio" + (i + 1), AudioType.Narration);
                        IText optionText;
                        if (_hasText)
                        {
                            optionText = InitializeText(_datasetData.SolucionOptions[i].OptionText, OptionFontSize);
                            optionText.FontFamily = FontFamily.HeySanzMediumV2;
                        }
                        else
                        {
                            optionText = InitializeText("");
                        }
                        var optionGraphic = InitializeGraphic("solucion" + (i + 1));
                        _options[_indexes[i]].Update(optionAudio, optionText, optionGraphic);
                    }
                    break;
                case Moraleja:
                    foreach (var option in _tramaOptions)
                    {
                        option.Dispose();
                    }
                    _sectionAudio = InitializeAudio("centralMessage_instruct1", AudioType.Narration);
                    _questionAudio = InitializeAudio("centralMessage_instruct2", AudioType.Narration);
                    _firstIncorrectAudio = InitializeAudio("centralMessage_instruct3", AudioType.Instruction);
                    _secondIncorrectAudio = InitializeAudio("centralMessage_instruct4", AudioType.Instruction);
                    _questionLabel = InitializeGraphic("moralejaLabel");
                    // Maps each option audio to its caption so that Moraleja_AudioStarted can find
                    // the text to highlight.
                    _audioTexts = new Dictionary<IAudio, IText>();

                    for (var i = 0; i < NumOptions; i++)
                    {
                        var optionAudio = InitializeAudio("moraleja_audio" + (i + 1), AudioType.Narration);

                        // These handlers drive the word-by-word highlight while an option is read.
                        // They are removed again in LetsGo.
                        optionAudio.Started += Moraleja_AudioStarted;
                        optionAudio.Stopped += Moraleja_AudioStopped;
                        optionAudio.CuePointReached += Moraleja_CuePointReached;

                        IText optionText;
                        if (_hasText)
                        {
                            optionText = InitializeText(_datasetData.MoralejaOptions[i].OptionText, OptionFontSize);
                            optionText.FontFamily = FontFamily.HeySanzMediumV2;
                            optionText.SetHighlightColor(Colors.Orange);
                        }
                        else
                        {
                            optionText = InitializeText("");
                        }
                        var optionGraphic = InitializeGraphic("moraleja" + (i + 1));
                        _options[_indexes[i]].Update(optionAudio, optionText, optionGraphic);
                        _audioTexts[optionAudio] = optionText;
                    }
                    break;
            }
            _questionLabel.Visible = false;
            _questionLabel.Location = Point.Origin;
            // Runs for every section, including Trama, so the regular option in slot
            // _rightOptionIndex is flagged as correct each time.
            _options[_rightOptionIndex].IsCorrect = true;

            foreach (var option in _options)
            {
                option.MakeInvisible();
            }

            // The previous section's copies have already been used by SetUpStoryMap, so they are
            // released before being replaced.
            if (_targetGraphic != null)
                _targetGraphic.Dispose();
            _targetGraphic = InitializeGraphic(_options[_rightOptionIndex].OptionPicture.MediaName);
            if (_targetText != null)
                _targetText.Dispose();
            _targetText = InitializeText(_options[_rightOptionIndex].OptionText.MediaName, 18);
        }

        #region LetsGo

        /// <summary>
        /// Reacts to audio by name: the LetsGo prompt flashes the nav bar button, and
        /// "startDragging" flashes the current Trama target.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            if (e.Audio.AudioName == "letsGo")
            {
                NavBar.StartFlashing(NavBarButton.LetsGo);
            }
            else if (e.Audio.AudioName == "startDragging")
            {
                _tramaTargets[_numTries].StartFlashing();
            }
        }

        /// <summary>
        /// When that audio stops, the flashing ends, and the Trama target is left highlighted as
        /// the place to drop.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (e.Audio.AudioName == "letsGo")
            {
                NavBar.StopFlashing(NavBarButton.LetsGo);
            }
            else if (e.Audio.AudioName == "startDragging")
            {
                _tramaTargets[_numTries].StopFlashing();
                _tramaTargets[_numTries].Highlight();
            }
        }

        /// <summary>
        /// Releases every sprite, option, icon and timer the activity created before the base class
        /// ends the activity.
        /// </summary>
        public override void LetsGo()
        {
            _flashingTimer.Dispose();
    
            foreach (var sprite in _storyMapGraphics)
            {
                sprite.Dispose();
            }
            foreach (var sprite in _storyMapClickables)
            {
                sprite.Dispose();
            }
            foreach (var option in _tramaOptions)
            {
                option.Dispose();
            }
            foreach (var sprite in _tramaClickables)
            {
                sprite.Dispose();
            }
            foreach (var option in _options)
            {
                option.Dispose();
            }
            foreach (var sprite in _optionClickables)
            {
                sprite.Dispose();
            }
            foreach (var icon in _storyMapIcons)
            {
                icon.Dispose();
            }
            _targetGraphic.Dispose();
            _targetText.Dispose();

            // The map exists only if the Moraleja section was loaded. Handlers are detached before
            // each audio is disposed.
            if (_audioTexts != null)
            {
                foreach (var audio in _audioTexts.Select(kv => kv.Key).Where(a => a != null))
                {
                    audio.Started -= Moraleja_AudioStarted;
                    audio.Stopped -= Moraleja_AudioStopped;
                    audio.CuePointReached -= Moraleja_CuePointReached;
                    audio.SafeDispose();
                }
            }

            base.LetsGo();
        }

        #endregion
    }
}
