/*
 * Runs a reading activity over the passages of one dataset. For each passage the learner reads it,
 * highlights its main point among the selectable choices, then drags one of four reasons onto a
 * drop zone. The state methods each switch on StateManager.Interaction and run one step per case.
 * The Ready button handler checks the answers and picks the next state. The passage order is
 * Splash, ReadParagraph, Highlight, its feedback states, AddReason, its feedback states, then
 * Outro, which loops back to ReadParagraph until the last passage and then reports scores. All
 * states share _dataIndex, the attempt counters, the score counters and the lazily created
 * sprites, which are reused from one passage to the next. Practice datasets get hints and retries;
 * other datasets go to Outro after the first wrong answer of either kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Effects;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using ProveThePointData = QuaviTix.DynamicDataPOCOs.ProveThePointDataCollection.ProveThePointData;

namespace Imagine.Activities.ProveThePoint
{
    [ActivityVisibility(ReleaseLevel.Beta, ReleaseVisibility.PublicDevelopment)]
    public partial class ProveThePoint : Activity
    {
        /// <summary>
        /// Key in each reason text's Vars dictionary. SetStart stores the reason's home position
        /// under it, and ReturnToStart and SlideToStart read it back.
        /// </summary>
        private const string START_LOCATION_STRING = "startLocation";

        /// <summary>
        /// DataSet values treated as practice by IsPractice. Practice decides whether wrong answers
        /// get hints and retries, and which outro narration and text the constructor picks.
        /// </summary>
        private static readonly int[] PRACTICE_DATA_SETS = { 1, 2, 3, 4, 5, 6 };
        /// <summary>
        /// Offset from the drop zone's location at which a dropped reason is placed.
        /// GetSelectedReason finds the selected reason by exact equality with this same sum, so
        /// every placement into the zone must use it unchanged.
        /// </summary>
        private static readonly Point REASON_DROP_ZONE_OFFSET = new Point(5, 0);
        /// <summary>
        /// Fill of the plate behind the paragraph; the next colour is the paragraph's highlight for
        /// selected choices.
        /// </summary>
        private static readonly Color TEXT_BACKGROUND_COLOR = new Color(205, 236, 233);
        private static readonly Color TEXT_HIGHLIGHT_COLOR = new Color(0, 151, 140);

        /// <summary>
        /// Reason plate fill and drop zone fill, the drop zone's highlight tint, and the grey given
        /// to the first child of a rejected reason in the incorrect and too-many states.
        /// </summary>
        private static readonly Color REASON_COLOR = new Color(170, 209, 156);
        private static readonly Color REASON_HIGHLIGHT_COLOR = new Color(206, 249, 194);
        private static readonly Color REASON_WRONG_COLOR = new Color(150, 150, 150);

        /// <summary>
        /// Input timeouts in milliseconds for EnableUserInput. The long one is used while reading a
        /// passage and the medium one in the two review states after too many misses; other steps
        /// pass 15000 directly.
        /// </summary>
        private const int LONG_TIME_OUT = 45000;
        private const int MEDIUM_TIME_OUT = 25000;
        /// <summary>
        /// State ids used by the [State] attributes and by the switch statements in the button
        /// handlers and in TimedOut.
        /// </summary>
        protected const int SPLASH_STATE = 1;
        protected const int READ_PARAGRAPH_STATE = 2;
        protected const int HIGHLIGHT_STATE = 3;
        protected const int CORRECT_HIGHLIGHT_STATE = 4;
        protected const int INCORRECT_HIGHLIGHT_STATE = 5;
        protected const int TOO_MANY_INCORRECT_HIGHLIGHT_STATE = 6;
        protected const int ADD_REASON_STATE = 7;
        protected const int CORRECT_ADD_REASON_STATE = 8;
        protected const int INCORRECT_ADD_REASON_STATE = 9;
        protected const int TOO_MANY_INCORRECT_ADD_REASON_STATE = 10;
        protected const int OUTRO_STATE = 11;

        private IGraphic _backgroundGraphic;
        private IButtonSprite _readyButton;
        private IButtonSprite _hintButton;
        /// <summary>
        /// Created by TimedOut to stop the Ready button flashing after 2 seconds; disposed in
        /// HighlightState and OnLetsGoButton.
        /// </summary>
        private IActivityTimer _readyButtonFlashTimer;
        /// <summary>
        /// Area below the paragraph where a reason is dropped. It is created only in the first
        /// AddReasonState, so it can still be null earlier.
        /// </summary>
        private IRectangleSprite _reasonDropZone;
        private IText _instructionText;
        /// <summary>
        /// Always holds four slots; the constructor fills them with null so AddReasonState can
        /// assign by index and create each text on first use.
        /// </summary>
        private readonly List<IText> _reasonTexts = new List<IText>(4);
        private ISelectableText _paragraphText;
        private readonly List<IRectangleSprite> _reasonBackPlates = new List<IRectangleSprite>(4);
        private IRectangleSprite _paragraphBackPlate;
        /// <summary>
        /// Builds a fresh selectable paragraph for each passage in ReadParagraphState.
        /// </summary>
        private readonly ISelectableTextFactory _paragraphTextFactory;

        private IAudio _instruct1Audio;
        private IAudio _instruct1AAudio;
        private IAudio _instruct2Audio;
        private IAudio _instruct4Audio;
        private IAudio _instruct5Audio;
        private IAudio _instruct6Audio;
        private IAudio _instruct7Audio;
        private IAudio _instruct8AAudio;
        private IAudio _instruct8BAudio;
        private IAudio _instruct9Audio;
        private IAudio _instruct10Audio;
        private IAudio _instructOutroAudio;
        private IAudio _hint1Audio;
        private IAudio _hint2Audio;
        private IAudio _hint3Audio;
        private IAudio _moveOnAudio;
        private IAudio _awesomeAudio;
        private IAudio _goodReasonAudio;
        private IAudio _letsGoAudio;
        private IAudio _getAHintAudio;
        private IAudio _getAnotherHintAudio;
        private IAudio _doneReadingAudio;
        /// <summary>
        /// Plays "awesome" then "moveOn" after a correct highlight; it is built once and reused.
        /// </summary>
        private AudioSequence _congratsOnHighlight;
        private IVideo _splashVideo;
        private IAudio _correctSfx;
        private IAudio _incorrectSfx;
        private IAudio _submitSfx;

        /// <summary>
        /// Passages of the current dataset. _dataIndex starts at -1 and rises by one on every entry
        /// to ReadParagraphState, so it indexes the passage now on screen.
        /// </summary>
        private readonly List<ProveThePointData> _data;
        private int _dataIndex;
        /// <summary>
        /// Submitted tries on the current passage. They are reset at the start of HighlightState
        /// and AddReasonState, and the Ready handler compares them with 3 and 2.
        /// </summary>
        private int _highlightAttempts;
        private int _addReasonAttempts;
        private readonly string _outroAudioName;
        private readonly string _outroInstructionText;

        /// <summary>
        /// Number of passages whose point or reason was found. Each rises at most once per passage,
        /// in the two correct-answer states.
        /// </summary>
        private int _identifyPointPercentageScoring;
        private int _identifyReasonPercentageScoring;
        /// <summary>
        /// Every submitted attempt, with its attempt number, passage number and 1-based choice
        /// number, recorded by ReadyButtonOnPressed.
        /// </summary>
        private readonly List<ActivityQuestionInfo> _identifyPointResponses = new List<ActivityQuestionInfo>();
        private readonly List<ActivityQuestionInfo> _identifyReasonResponses = new List<ActivityQuestionInfo>();

        /// <summary>
        /// Loads the dataset's passages, chooses outro narration and text by whether the dataset is
        /// practice, and fills the four reason slots with null. The paragraph factory is kept for
        /// ReadParagraphState.
        /// </summary>
        public ProveThePoint(ActivityDependencies dependencies, ISelectableTextFactory paragraphTextFactory)
            : base(dependencies)
        {
            var provider = new ProveThePointDataProvider(dependencies.DynamicDataProvider);
            _data = provider.GetDatasetData(DataSet).Data;

            // -1 so the first increment in ReadParagraphState step 0 selects passage 0.
            _dataIndex = -1;

            _paragraphTextFactory = paragraphTextFactory;
            _highlightAttempts = 0;
            _addReasonAttempts = 0;
            _outroAudioName = IsPractice() ? "instruct12" : "instruct11";
            _outroInstructionText = IsPractice()
                ? "It's not easy finding the point and the reasons in an author's text. You did a great job!"
                : "Remember that finding the point and its reasons helps you understand what an author is trying to say. Good work!";
            _identifyPointPercentageScoring = _identifyReasonPercentageScoring = 0;
            // Four null entries give both lists Count 4. AddReasonState iterates up to Count,
            // assigns by index and reads Reasons[indexes[i]] for indexes 0 to 3, so each passage
            // needs at least four reasons.
            for (var i = 0; i < 4; i++)
            {
                _reasonTexts.Add(null);
                _reasonBackPlates.Add(null);
            }
        }

        #region Test Accessors

        /// <summary>
        /// Read-only views of private state for subclasses.
        /// </summary>
        protected IActivityTimer Test_readyButtonFlashTimer { get { return _readyButtonFlashTimer; } }
        protected IRectangleSprite Test_reasonDropZone { get { return _reasonDropZone; } }
        protected ISelectableText Test_paragraphText { get { return _paragraphText; } }
        protected IText Test_instructionText { get { return _instructionText; } }
        protected List<IText> Test_reasonTexts { get { return _reasonTexts; } }
        protected List<IRectangleSprite> Test_reasonBackPlates { get { return _reasonBackPlates; } }
        protected IButtonSprite Test_readyButton { get { return _readyButton; } }
        protected IButtonSprite Test_hintButton { get { return _hintButton; } }
        protected IRectangleSprite Test_paragraphBackPlate { get { return _paragraphBackPlate; } }
        protected int Test_highlightAttempts { get { return _highlightAttempts; } }
        protected int Test_addReasonAttempts { get { return _addReasonAttempts; } }
        protected List<ProveThePointData> Test_data { get { return _data; } }

        #endregion

        /// <summary>
        /// Preloads the three sound effects, shows the splash video, waits for it to finish, then
        /// starts the first passage.
        /// </summary>
        [State(SPLASH_STATE)]
        public void SplashState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    // The ?? keeps an existing object if this step ever runs again, so nothing is
                    // created twice.
                    _splashVideo = _splashVideo ?? InitializeVideo("splash");
                    _correctSfx = _correctSfx ?? InitializeAudio("correct", AudioType.Sfx, waitForDownload: true);
                    _incorrectSfx = _incorrectSfx ?? InitializeAudio("incorrect", AudioType.Sfx, waitForDownload: true);
                    _submitSfx = _submitSfx ?? InitializeAudio("click", AudioType.Sfx, waitForDownload: true);
                    break;
                case 1:
                    _splashVideo.Location = Point.Origin;
                    _splashVideo.Visible = true;
                    break;
                case 2:
                    // WaitFor holds the next step until the video's play finishes.
                    StateManager.WaitFor(_splashVideo.Play());
                    break;
                case 3:
                    StateManager.GoToState(READ_PARAGRAPH_STATE);
                    break;
                // Past the last listed step the interaction is repeated rather than running any
                // case again.
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Sets up one passage. Step 0 advances _dataIndex, so every entry from SplashState or
        /// OutroState moves on to the next passage.
        /// </summary>
        [State(READ_PARAGRAPH_STATE)]
        public void ReadParagraphState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    _dataIndex++;

                    _backgroundGraphic = _backgroundGraphic ?? InitializeGraphic("background");
                    _backgroundGraphic.ZIndex = -3;

                    _instructionText = _instructionText ?? InitializeText("");
                    _instructionText.SetText("Read the text on the left. When you are done, click the \"Ready\" button.");
                    _instructionText.Width = 289;
                    _instructionText.WordWrap = true;
                    _instructionText.FontSize = 18;
                    _instructionText.FontFamily = FontFamily.Georgia;

                    _readyButton = _readyButton ?? InitializeButtonSprite("ready", "ready_highlight", "ready_depressed");
                    _readyButton.Enable();
                    // Removing before adding keeps exactly one subscription, even though this step
                    // runs once per passage on the same button.
                    _readyButton.Pressed -= ReadyButtonOnPressed;
                    _readyButton.Pressed += ReadyButtonOnPressed;

                    _instruct1Audio = _instruct1Audio ?? InitializeAudio("instruct1", AudioType.NarrationInstruction);
                    _instruct1AAudio = _instruct1AAudio ?? InitializeAudio("instruct1a", AudioType.NarrationInstruction);

                    // The previous passage's paragraph is disposed and replaced with one built
                    // from this passage's text, with its choices added in data order.
                    _paragraphText.SafeDispose();
                    _paragraphText = _paragraphTextFactory.Create(_data[_dataIndex].Text);
                    foreach (var choice in _data[_dataIndex].Choices)
                    {
                        _paragraphText.AddChoice(choice);
                    }
                    _paragraphText.Width = 400;
                    _paragraphText.TextObject.FontSize = 18;
                    _paragraphText.TextObject.FontFamily = FontFamily.Verdana;
                    // Shrinks the text as needed to fit within 400 height.
                    _paragraphText.TextObject.FitTextToHeight(400);
                    _paragraphText.HighlightColor = TEXT_HIGHLIGHT_COLOR;
                    // Toggle lets a click on a selected choice unselect it. The paragraph stays
                    // disabled until HighlightState step 3 enables it.
                    _paragraphText.Toggle = true;
                    _paragraphText.Disable();
                    _paragraphText.ZIndex = -1;
                    _paragraphText.Logger = LoggingManager;

                    _paragraphBackPlate.SafeDispose();
                    // The plate starts 5 px left and is 410 wide, so it reaches 5 px past each
                    // edge of the 400-wide text. It is rebuilt per passage because the height
                    // depends on the new text.
                    _paragraphBackPlate = InitializeRectangleSprite(new Rect(-5, 0, 410, _paragraphText.Height), _paragraphText.TextObject);
                    _paragraphBackPlate.Height = _paragraphText.Height;
                    _paragraphBackPlate.SetColor(TEXT_BACKGROUND_COLOR);
                    _paragraphBackPlate.Visible = true;
                    _paragraphBackPlate.ZIndex = -1;
                    break;
                case 1:
                    // The splash video is only disposed here, after the first reading screen has
                    // been built in step 0.
                    _splashVideo.SafeDispose();
                    _splashVideo = null;

                    _backgroundGraphic.Location = Point.Origin;
                    _instructionText.Location = new Point(486, 25);

                    _readyButton.Resize(50, 50);
                    _readyButton.ButtonDepressed.Resize(50, 50);
                    _paragraphText.Location = new Point(30, 25);

                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1Audio));
                    break;
                case 2:
                    _readyButton.Location = new Point(386, 431);
                    _readyButton.Visible = true;
                    // The Ready button flashes only for the first passage.
                    if (_dataIndex == 0)
                    {
                        _readyButton.StartFlashing();
                    }
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1AAudio));

                    // Both reading instructions are registered together as the last instruction.
                    AudioManager.SetLastInstruction(new AudioSequence(_instruct1Audio, _instruct1AAudio));
                    break;
                case 3:
                    _readyButton.StopFlashing();
                    // Stops the flashing started above. The 45 s timeout leads to TimedOut's
                    // READ_PARAGRAPH_STATE branch, which flashes the button again.
                    EnableUserInput(LONG_TIME_OUT);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Asks for the main point. The hint button is placed but hidden, and the paragraph is
        /// enabled only after both instructions have played.
        /// </summary>
        [State(HIGHLIGHT_STATE)]
        public void HighlightState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    _readyButton.StopFlashing();
                    // Disposes the flash timer TimedOut may have created while reading.
                    _readyButtonFlashTimer.SafeDispose();
                    // Each passage starts with zero highlight tries.
                    _highlightAttempts = 0;

                    _instruct2Audio = _instruct2Audio ?? InitializeAudio("instruct2", AudioType.NarrationInstruction);
                    _instruct4Audio = _instruct4Audio ?? InitializeAudio("instruct4", AudioType.NarrationInstruction);

                    _instructionText.SetText("What is the main point of this text? Click on the main point to highlight it. Then click the \"Ready\" button.");

                    _hintButton = _hintButton ?? InitializeButtonSprite("hint", "hint_highlight", "hint_depressed");
                    _hintButton.Enable();
                    _hintButton.Pressed -= HintButtonOnPressed;
                    _hintButton.Pressed += HintButtonOnPressed;

                    _hint1Audio = _hint1Audio ?? InitializeAudio("hint1", AudioType.NarrationInstruction);
                    _hint2Audio = _hint2Audio ?? InitializeAudio("hint2", AudioType.NarrationInstruction);

                    break;
                case 1:
                    _hintButton.Resize(50, 50);
                    _hintButton.ButtonDepressed.Resize(50, 50);
                    _hintButton.Location = new Point(329, 431);
                    // The hint button stays hidden until a wrong answer in a practice dataset.
                    _hintButton.Visible = false;

                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2Audio));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4Audio));
                    break;
                case 3:
                    _paragraphText.Enable();
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Counts the point as found once for this passage, plays the praise sequence, then moves
        /// to AddReasonState.
        /// </summary>
        [State(CORRECT_HIGHLIGHT_STATE)]
        public void CorrectHighlightState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);

                    _awesomeAudio = _awesomeAudio ?? InitializeAudio("awesome", AudioType.NarrationInstruction);
                    _moveOnAudio = _moveOnAudio ?? InitializeAudio("moveOn", AudioType.NarrationInstruction);

                    _congratsOnHighlight = _congratsOnHighlight ??
                      InitializeAudioSequence(_awesomeAudio, _moveOnAudio);
                    break;
                case 1:
                    _identifyPointPercentageScoring++;
                    StateManager.WaitFor(AudioManager.Play(_congratsOnHighlight));
                    break;
                case 2:
                    StateManager.GoToState(ADD_REASON_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// After a wrong highlight, practice datasets clear the selection, show and flash the hint
        /// button and invite a hint. Other datasets go straight to OutroState, skipping the reason
        /// task for this passage.
        /// </summary>
        [State(INCORRECT_HIGHLIGHT_STATE)]
        public void IncorrectHighlightState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);

                    _instruct5Audio = _instruct5Audio ?? InitializeAudio("instruct5", AudioType.NarrationInstruction);

                    break;
                case 1:
                    if (IsPractice())
                    {
                        // The two hint prompts are loaded here because step 2 picks one of them.
                        _getAHintAudio = _getAHintAudio ?? InitializeAudio("getAHint", AudioType.NarrationInstruction);
                        _getAnotherHintAudio = _getAnotherHintAudio ?? InitializeAudio("getAnotherHint", AudioType.NarrationInstruction);
                        StateManager.WaitFor(AudioManager.Play(_instruct5Audio));
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.Play(_instruct5Audio));
                    }
                    break;
                case 2:
                    if (IsPractice())
                    {
                        _paragraphText.ClearSelections();
                        _hintButton.Visible = true;
                        _hintButton.StartFlashing();
                        // After 1 miss _getAHintAudio plays, and after 2 misses
                        // _getAnotherHintAudio plays. A third miss goes to
                        // TooManyIncorrectHighlightState instead of this state.
                        StateManager.WaitFor(AudioManager.Play(_highlightAttempts <= 1 ? _getAHintAudio : _getAnotherHintAudio));
                    }
                    else
                    {
                        // Steps 3 and later run only in practice, since the other branch has left
                        // the state.
                        StateManager.GoToState(OUTRO_STATE);
                    }
                    break;
                case 3:
                    _hintButton.StopFlashing();
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// After three wrong highlights, selects the correct choice for the learner, explains it,
        /// waits 10 s, then waits for Ready, which leads to AddReasonState.
        /// </summary>
        [State(TOO_MANY_INCORRECT_HIGHLIGHT_STATE)]
        public void TooManyIncorrectHighlightState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);

                    _instruct6Audio = _instruct6Audio ?? InitializeAudio("instruct6", AudioType.NarrationInstruction);
                    _doneReadingAudio = _doneReadingAudio ?? InitializeAudio("doneReading", AudioType.NarrationInstruction);

                    break;
                case 1:
                    // The correct choice is found by its position in the passage's Choices list,
                    // the same order in which ReadParagraphState added them.
                    _paragraphText.SelectChoice(_data[_dataIndex].Choices.IndexOf(_data[_dataIndex].CorrectChoice));
                    _readyButton.Visible = false;
                    _hintButton.Visible = false;
                    _instructionText.SetText("This is the main point.  Read it, then look at the rest of the passage and see how this is what the author is trying to prove.");

                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct6Audio));
                    break;
                case 2:
                    // Fixed 10 s reading pause before the Ready prompt appears.
                    StateManager.WaitFor(Delay(10000));
                    break;
                case 3:
                    // Disabled so the shown answer can't be changed before moving on.
                    _paragraphText.Disable();
                    _readyButton.Visible = true;
                    // Appends the Ready prompt to the explanation already on screen.
                    _instructionText.SetText(_instructionText.GetText() + "\nWhen you are done, click the \"Ready\" button.");
                    StateManager.WaitFor(AudioManager.PlayInstruction(_doneReadingAudio));
                    break;
                case 4:
                    EnableUserInput(MEDIUM_TIME_OUT);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Builds the reason task. It shows four reasons in random order, sizes them to fit one
        /// column, places plates behind them and shows the drop zone, then plays three instructions
        /// before enabling input.
        /// </summary>
        [State(ADD_REASON_STATE)]
        public void AddReasonState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    // Each passage starts with zero reason tries.
                    _addReasonAttempts = 0;
                    _hintButton.Visible = false;
                    _readyButton.Visible = true;

                    // The paragraph is disabled so its highlight can no longer change.
                    _paragraphText.Disable();

                    _hint3Audio = _hint3Audio ?? InitializeAudio("hint3", AudioType.NarrationInstruction);
                    _instruct7Audio = _instruct7Audio ?? InitializeAudio("instruct7", AudioType.NarrationInstruction);
                    _instruct8AAudio = _instruct8AAudio ?? InitializeAudio("instruct8a", AudioType.NarrationInstruction);
                    _instruct8BAudio = _instruct8BAudio ?? InitializeAudio("instruct8b", AudioType.NarrationInstruction);

                    _instructionText.SetText(
                        "Which of the following reasons would best support the main point? Drag the best reason to the highlighted area at the bottom of the passage. When you are happy with your choice, click the \"Ready\" button.");



                    // Shuffled positions, so reason slot i shows Reasons[indexes[i]]. The Ready
                    // handler maps the dropped text back to its unshuffled index.
                    var indexes = new[] { 0, 1, 2, 3 };
                    indexes.Shuffle(RandomFactory);
                    for (var i = 0; i < _reasonTexts.Count(); i++)
                    {
                        _reasonTexts[i] = _reasonTexts[i] ?? InitializeText("", null);
                        _reasonTexts[i].SetText(_data[_dataIndex].Reasons[indexes[i]]);
                        _reasonTexts[i].Width = 289;
                        _reasonTexts[i].FontSize = 18;
                        _reasonTexts[i].FontFamily = FontFamily.Verdana;
                        _reasonTexts[i].FitTextToHeight(101);
                        _reasonTexts[i].WordWrap = true;
                        // Removing before adding keeps one subscription per text across passages.
                        _reasonTexts[i].PressBegan -= ReasonOnPressBegan;
                        _reasonTexts[i].PressBegan += ReasonOnPressBegan;
                        _reasonTexts[i].PressEnded -= ReasonOnPressEnded;
                        _reasonTexts[i].PressEnded += ReasonOnPressEnded;
                        _reasonTexts[i].Dragging.IsEnabled = true;
                        _reasonTexts[i].Enable();
                        _reasonTexts[i].ZIndex = 2;
                    }

                    // Each text was fitted to 101 height on its own, so all four are set to the
                    // smallest resulting font size to match.
                    var fontsize = int.MaxValue;
                    foreach (IText reason in _reasonTexts)
                    {
                        fontsize = Math.Min(fontsize, (int)reason.FontSize);
                    }
                    foreach (IText reason in _reasonTexts)
                    {
                        reason.FontSize = fontsize;
                    }
                    // Example: with an instruction height of 100, the space is 600 - (25 + 100 +
                    // 10 + 30 + 5 + 59) = 371 px for the four reasons together.
                    int spaceAvailable = 600 - (25 + (int)_instructionText.Height + 10 + 30 + 5 + 59);
                    int spaceUsed = 0;
                    foreach (IText reason in _reasonTexts)
                    {
                        spaceUsed += (int)reason.Height;
                    }
                    // Lowers the shared font size by 1 until the summed heights fit. The loop ends
                    // only because height falls as font size falls.
                    while (spaceUsed > spaceAvailable)
                    {
                        fontsize = fontsize - 1;
                        foreach (IText reason in _reasonTexts)
                        {
                            reason.FontSize = fontsize;
                        }
                        spaceUsed = 0;
                        foreach (IText reason in _reasonTexts)
                        {
                            spaceUsed += (int)reason.Height;
                        }
                    }
                    // Stacks the reasons in a column at x 486, starting 10 px below the
                    // instruction text with 10 px between them. Each position is stored as that
                    // reason's home.
                    double yOffset = _instructionText.Y + _instructionText.Height + 10;
                    foreach (IText reason in _reasonTexts)
                    {
                        SetStart(reason, new Point(486, yOffset));
                        yOffset += reason.Height + 10;
                    }
                    //Color code backgrounds for reason texts
                    for (var i = 0; i < _reasonTexts.Count(); i++)
                    {
                        // Plates are created once and only resized per passage. Each is 5 px left
                        // of its text and 10 px wider.
                        _reasonBackPlates[i] = _reasonBackPlates[i] ?? InitializeRectangleSprite(new Rect(-5, 0, _reasonTexts[i].Width + 10, _reasonTexts[i].Height), _reasonTexts[i]);
                        _reasonBackPlates[i].Height = _reasonTexts[i].Height;
                        _reasonBackPlates[i].SetColor(REASON_COLOR);
                        _reasonBackPlates[i].Visible = true;
                        _reasonBackPlates[i].ZIndex = -1;
                    }

                    _reasonDropZone = _reasonDropZone ?? InitializeRectangleSprite(new Rect(25, 435, 299, 101), null);
                    _reasonDropZone.Enable();
                    _reasonDropZone.Visible = true;
                    _reasonDropZone.SetColor(REASON_COLOR);
                    _reasonDropZone.HighlightEffect = new TintEffect { TintColor = REASON_HIGHLIGHT_COLOR };
                    // 0.4 opacity marks an empty zone; ReasonOnPressEnded sets it to 1 while a
                    // reason sits in it.
                    _reasonDropZone.Opacity = 0.4;
                    break;
                case 1:
                    foreach (IText reason in _reasonTexts)
                    {
                        reason.Visible = true;
                        // Moves every reason to its new home, so none is left at the drop zone
                        // from a previous passage and nothing counts as selected.
                        ReturnToStart(reason);
                    }

                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct7Audio));
                    break;
                case 2:
                    // The zone flashes only while the instruction that explains it is playing.
                    _reasonDropZone.StartFlashing();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct8AAudio));
                    break;
                case 3:
                    _reasonDropZone.StopFlashing();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct8BAudio));
                    break;
                case 4:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Appends the correct reason to the paragraph with both answers highlighted, hides the
        /// reasons and the controls, counts the reason as found, and plays praise. "moveOn" is
        /// skipped on the last passage.
        /// </summary>
        [State(CORRECT_ADD_REASON_STATE)]
        public void CorrectAddReasonState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);

                    _goodReasonAudio = _goodReasonAudio ?? InitializeAudio("goodReason", AudioType.NarrationInstruction);
                    _moveOnAudio = _moveOnAudio ?? InitializeAudio("moveOn", AudioType.NarrationInstruction);

                    break;
                case 1:

                    // The paragraph is refitted to 500 height, which is more than the 400 used in
                    // the too-many state.
                    AddCorrectReasonToText(500);

                    foreach (IText reason in _reasonTexts)
                    {
                        reason.Visible = false;
                        reason.Disable();
                    }
                    _reasonDropZone.Visible = false;
                    _readyButton.Visible = false;
                    _hintButton.Visible = false;

                    _identifyReasonPercentageScoring++;

                    StateManager.WaitFor(AudioManager.Play(_goodReasonAudio));
                    break;
                case 2:
                    // Both branches end the step. On the last passage nothing is waited for, so
                    // the move to OutroState follows at once.
                    if (_dataIndex != _data.Count - 1)
                    {
                        StateManager.WaitFor(AudioManager.Play(_moveOnAudio));
                    }
                    else
                    {
                        break;
                    }
                    break;
                case 3:
                    // OutroState decides whether to load the next passage or finish.
                    StateManager.GoToState(OUTRO_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// After a wrong reason, practice datasets slide it back home, disable it, grey it, clear
        /// the zone and offer a hint. Other datasets go to OutroState.
        /// </summary>
        [State(INCORRECT_ADD_REASON_STATE)]
        public void IncorrectAddReasonState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);

                    _instruct9Audio = _instruct9Audio ?? InitializeAudio("instruct9", AudioType.NarrationInstruction);

                    break;
                case 1:
                    if (IsPractice())
                    {
                        _getAHintAudio = _getAHintAudio ?? InitializeAudio("getAHint", AudioType.NarrationInstruction);
                        StateManager.WaitFor(AudioManager.Play(_instruct9Audio));
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.Play(_instruct9Audio));
                    }
                    break;
                case 2:
                    if (IsPractice())
                    {
                        // The wrong reason is still in the drop zone, so it is found by location
                        // before it slides away.
                        var selectedReason = GetSelectedReason();
                        if (selectedReason != null)
                        {
                            // Only the slide is waited for; the disable and the grey colour apply
                            // at the start of the slide.
                            StateManager.WaitFor(SlideToStart(selectedReason));
                            selectedReason.Disable();
                            selectedReason.Children[0].SetColor(REASON_WRONG_COLOR);
                        }
                        // The zone is empty again, so it returns to its unselected opacity.
                        _reasonDropZone.Opacity = 0.4;
                    }
                    else
                    {
                        StateManager.GoToState(OUTRO_STATE);
                    }
                    break;
                case 3:
                    // Reached only in practice, since the other branch of step 2 has left the
                    // state.
                    _hintButton.Visible = true;
                    _hintButton.StartFlashing();
                    StateManager.WaitFor(AudioManager.Play(_getAHintAudio));
                    break;
                case 4:
                    _hintButton.StopFlashing();
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// After two wrong reasons, returns the last wrong one, slides the correct reason into the
        /// zone, explains it, writes it into the paragraph, waits 10 s, then waits for Ready, which
        /// leads to OutroState.
        /// </summary>
        [State(TOO_MANY_INCORRECT_ADD_REASON_STATE)]
        public void TooManyIncorrectAddReasonState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);

                    _instruct10Audio = _instruct10Audio ?? InitializeAudio("instruct10", AudioType.NarrationInstruction);
                    _doneReadingAudio = _doneReadingAudio ?? InitializeAudio("doneReading", AudioType.NarrationInstruction);

                    break;
                case 1:
                    {
                        var selectedReason = GetSelectedReason();
                        if (selectedReason != null)
                        {
                            StateManager.WaitFor(SlideToStart(selectedReason));
                            selectedReason.Disable();
                            selectedReason.Children[0].SetColor(REASON_WRONG_COLOR);
                        }
                        break;
                    }
                case 2:
                    // Finds the text showing the correct reason. The break means only the first
                    // match is slid, and each step waits for at most one slide.
                    foreach (var reason in _reasonTexts.Where(i => i.GetText() == _data[_dataIndex].CorrectReason))
                    {
                        // It lands at the zone location plus the offset, the same spot
                        // GetSelectedReason checks.
                        StateManager.WaitFor(reason.SlideTo(_reasonDropZone.Location + REASON_DROP_ZONE_OFFSET, milliseconds: 1000));
                        break;
                    }
                    break;
                case 3:
                    _readyButton.Visible = false;
                    _hintButton.Visible = false;
                    _instructionText.SetText("This is the best reason to add to the passage. Read it again. Do you see it supports the main point best?");
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct10Audio));
                    break;
                case 4:

                    // Refits the paragraph to 400 height, not 500 as in CorrectAddReasonState,
                    // with the point and the reason both highlighted.
                    AddCorrectReasonToText(400);

                    foreach (IText reason in _reasonTexts)
                    {
                        reason.Visible = false;
                        reason.Disable();
                    }
                    _reasonDropZone.Visible = false;
                    _readyButton.Visible = false;
                    _hintButton.Visible = false;
                    // Fixed 10 s for reading the completed passage before the Ready prompt.
                    StateManager.WaitFor(Delay(10000));
                    break;
                case 5:
                    _paragraphText.Disable();
                    _readyButton.Visible = true;
                    _instructionText.SetText(_instructionText.GetText() + "\nWhen you are done, click the \"Ready\" button.");
                    StateManager.WaitFor(AudioManager.PlayInstruction(_doneReadingAudio));
                    break;
                case 6:
                    EnableUserInput(MEDIUM_TIME_OUT);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Ends a passage. It hides the controls, and on the last passage it plays the closing
        /// narration, reports scores and enables the LetsGoBig flow; otherwise it returns to
        /// ReadParagraphState for the next passage.
        /// </summary>
        [State(OUTRO_STATE)]
        public void OutroState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);

                    // The reason texts and the drop zone can still be null here, when a
                    // non-practice miss on the first passage's highlight skips AddReasonState
                    // entirely.
                    foreach (var reason in _reasonTexts.Where(i => i != null))
                    {
                        reason.Visible = false;
                    }
                    _readyButton.Visible = false;
                    if (_hintButton != null)
                        _hintButton.Visible = false;
                    if (_reasonDropZone != null)
                        _reasonDropZone.Visible = false;
                    _paragraphText.Disable();

                    _instructOutroAudio = _instructOutroAudio ?? InitializeAudio(_outroAudioName, AudioType.NarrationInstruction);
                    _letsGoAudio = _letsGoAudio ?? InitializeAudio("letsGo", AudioType.NarrationInstruction);
                    break;
                case 1:
                    // The closing text and narration are only for the last passage; otherwise this
                    // step does nothing.
                    if (_dataIndex == _data.Count - 1)
                    {
                        _instructionText.SetText(_outroInstructionText);
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instructOutroAudio));
                    }
                    else
                    {
                        break;
                    }
                    break;
                case 2:
                    // Example: with 6 passages, finding 4 points and 5 reasons reports 4/6 and
                    // 5/6. The responses lists hold every attempt, not only the final ones.
                    if (_dataIndex == _data.Count - 1)
                    {
                        // Scores are out of the passage count for each skill, as correct counts rise
                        // at most once per passage over all data entries; the skill names are taken
                        // from the last passage's data.
                        var percentages = new Dictionary<string, ActivityPercentageData>
                        {
                            { _data[_dataIndex].FirstSkillName, new ActivityPercentageData { NumCorrect = (short)_identifyPointPercentageScoring, NumPossible = (short)_data.Count, Responses = _identifyPointResponses } },
                            { _data[_dataIndex].SecondSkillName, new ActivityPercentageData { NumCorrect = (short)_identifyReasonPercentageScoring, NumPossible = (short)_data.Count, Responses = _identifyReasonResponses } }
                        };
                        SetPercentageScoresData(percentages);
                        NavBar.EnableButton(NavBarButton.LetsGoBig, false);
                        NavBar.LegacyShow(false, false);
                        // Not waited for; AudioManager_AudioStarted flashes the LetsGoBig button
                        // while this clip plays.
                        AudioManager.PlayInstruction(_letsGoAudio);
                        // No further state follows; the next step is left to the LetsGoBig button,
                        // handled in OnLetsGoButton.
                        EnableUserInput(15000);
                    }
                    else
                    {
                        // ReadParagraphState step 0 advances _dataIndex to the next passage.
                        StateManager.GoToState(READ_PARAGRAPH_STATE);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// All answer checks and moves to the next phase come from this button. It acts by the
        /// current state: in the reading and review states it just moves on; in the highlight and
        /// reason states it records and checks the answer.
        /// </summary>
        private void ReadyButtonOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            switch (StateManager.State)
            {
                case READ_PARAGRAPH_STATE:
                    AudioManager.PlaySfx(_submitSfx, 0.5f);
                    StateManager.GoToState(HIGHLIGHT_STATE);
                    break;
                case HIGHLIGHT_STATE:
                case INCORRECT_HIGHLIGHT_STATE:
                    // A press with nothing selected does nothing, so the learner can keep trying
                    // within the same input window.
                    if (_paragraphText.NumSelectedChoices > 0)
                    {
                        _highlightAttempts++;
                        // 0-based position of the first selected choice among all choices, or -1
                        // if it isn't found. Example: choosing the third choice gives 2, recorded
                        // as 3 together with the 1-based passage number.
                        int selectedResponse = _paragraphText.GetChoices().ToList().IndexOf(_paragraphText.GetSelectedChoices().FirstOrDefault());
                        _identifyPointResponses.Add(new ActivityQuestionInfo((short)_highlightAttempts, (short)(_dataIndex + 1), (short)(selectedResponse + 1)));

                        // Correct if any selected choice equals the passage's correct choice.
                        if (_paragraphText.GetSelectedChoices().Contains(_data[_dataIndex].CorrectChoice))
                        {
                            AudioManager.PlaySfx(_correctSfx);
                            StateManager.GoToState(CORRECT_HIGHLIGHT_STATE);
                        }
                        else
                        {
                            // Misses 1 and 2 go to the incorrect state and miss 3 to the too-many
                            // state. In non-practice datasets the incorrect state goes to Outro,
                            // so only one try counts there.
                            if (_highlightAttempts < 3)
                            {
                                AudioManager.PlaySfx(_incorrectSfx);
                                StateManager.GoToState(INCORRECT_HIGHLIGHT_STATE);
                            }
                            else
                            {
                                AudioManager.PlaySfx(_incorrectSfx);
                                StateManager.GoToState(TOO_MANY_INCORRECT_HIGHLIGHT_STATE);
                            }
                        }
                    }
                    break;
                case TOO_MANY_INCORRECT_HIGHLIGHT_STATE:
                    AudioManager.PlaySfx(_submitSfx, 0.5f);
                    StateManager.GoToState(ADD_REASON_STATE);
                    break;
                case ADD_REASON_STATE:
                case INCORRECT_ADD_REASON_STATE:
                    if (IsAnyReasonSelected())
                    {
                        _addReasonAttempts++;
                        // Index of the dropped text in the unshuffled Reasons list, so the
                        // recorded number doesn't depend on the on-screen order.
                        int selectedResponse = _data[_dataIndex].Reasons.IndexOf(GetSelectedReason().GetText());
                        _identifyReasonResponses.Add(new ActivityQuestionInfo((short)_addReasonAttempts, (short)(_dataIndex + 1), (short)(selectedResponse + 1)));

                        if (IsSelectedReasonCorrect())
                        {
                            AudioManager.PlaySfx(_correctSfx);
                            StateManager.GoToState(CORRECT_ADD_REASON_STATE);
                        }
                        else
                        {
                            // Reasons get fewer tries: the first miss goes to the incorrect state,
                            // the second to the too-many state.
                            if (_addReasonAttempts < 2)
                            {
                                AudioManager.PlaySfx(_incorrectSfx);
                                StateManager.GoToState(INCORRECT_ADD_REASON_STATE);
                            }
                            else
                            {
                                AudioManager.PlaySfx(_incorrectSfx);
                                StateManager.GoToState(TOO_MANY_INCORRECT_ADD_REASON_STATE);
                            }
                        }
                    }
                    break;
                case TOO_MANY_INCORRECT_ADD_REASON_STATE:
                    AudioManager.PlaySfx(_submitSfx, 0.5f);
                    StateManager.GoToState(OUTRO_STATE);
                    break;
                default:
                    // Only logs an error; the state doesn't change.
                    LoggingManager.Error("Ready button pressed from within an invalid state");
                    break;
            }
        }

        /// <summary>
        /// Plays the click, then a hint for the current task. For the highlight task, up to 1
        /// attempt gives hint1 and 2 or more give hint2.
        /// </summary>
        private void HintButtonOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            AudioManager.PlaySfx(_submitSfx, 0.5f);

            switch (StateManager.State)
            {
                case HIGHLIGHT_STATE:
                case INCORRECT_HIGHLIGHT_STATE:
                    AudioManager.Play(_highlightAttempts <= 1 ? _hint1Audio : _hint2Audio);
                    break;
                case ADD_REASON_STATE:
                case INCORRECT_ADD_REASON_STATE:
                    AudioManager.Play(_hint3Audio);
                    break;
                default:
                    LoggingManager.Error("Hint button pressed from within an invalid state");
                    break;
            }
        }

        /// <summary>
        /// Raises the pressed reason to ZIndex 4, above the other reasons at 2, while it is
        /// dragged.
        /// </summary>
        private void ReasonOnPressBegan(object sender, PressEventArgs e)
        {
            _submitSfx = _submitSfx ?? InitializeAudio("click", AudioType.Sfx, waitForDownload: true);
            AudioManager.PlaySfx(_submitSfx, 0.5f);
            if (sender is IText)
            {
                ((IText)sender).ZIndex = 4;
            }
            else
            {
                LoggingManager.Error("Reason press ended event sent from non-IText element");
            }
        }

        /// <summary>
        /// Handles a reason being released. Dropped on the zone, it takes the zone's spot and any
        /// reason already there goes home; dropped elsewhere, it goes home. The zone's opacity then
        /// shows whether a reason is selected.
        /// </summary>
        private void ReasonOnPressEnded(object sender, PressEventArgs e)
        {
            _submitSfx = _submitSfx ?? InitializeAudio("click", AudioType.Sfx, waitForDownload: true);
            AudioManager.PlaySfx(_submitSfx, 0.5f);

            if (sender is IText)
            {
                var reason = sender as IText;
                // Back to the common reason level after the raise in ReasonOnPressBegan.
                reason.ZIndex = 2;

                if (e.SpritesUnderPoint.AllSprites.Contains(_reasonDropZone))
                {
                    // Looked up before the dropped reason moves into place, so it finds the reason
                    // that was there before, not the new one.
                    var existingReason = GetSelectedReason();
                    if (existingReason != null)
                    {
                        ReturnToStart(existingReason);
                    }

                    reason.Location = _reasonDropZone.Location + REASON_DROP_ZONE_OFFSET;
                }
                else
                {
                    ReturnToStart(reason);
                }

                _reasonDropZone.Opacity = IsAnyReasonSelected() ? 1 : 0.4;
            }
            else
            {
                LoggingManager.Error("Reason press ended event sent from non-IText element");
            }
        }

        /// <summary>
        /// Fires once after the 2000 ms set in TimedOut and ends the reminder flash.
        /// </summary>
        private void ReadyButtonFlashTimerEvent(object sender, ActivityTimerEventArgs activityTimerEventArgs)
        {
            _readyButton.StopFlashing();
        }

        /// <summary>
        /// Compares the dropped reason's text with the passage's correct reason, so identical text
        /// counts as correct whichever slot it came from.
        /// </summary>
        private bool IsSelectedReasonCorrect()
        {
            return IsAnyReasonSelected() && GetSelectedReason().GetText() == _data[_dataIndex].CorrectReason;
        }

        private bool IsAnyReasonSelected()
        {
            return GetSelectedReason() != null;
        }

        /// <summary>
        /// A reason counts as selected only when its location equals the drop zone spot exactly; if
        /// several did, the first in list order is returned.
        /// </summary>
        private IText GetSelectedReason()
        {
            return _reasonTexts.FirstOrDefault(i => i.Location == _reasonDropZone.Location + REASON_DROP_ZONE_OFFSET);
        }

        /// <summary>
        /// The home position is stored on the text itself, so it stays with that text across the
        /// shuffle.
        /// </summary>
        public void SetStart(IText i, Point p)
        {
            i.Vars[START_LOCATION_STRING] = p;
        }

        public Point GetStart(IText i)
        {
            return (Point)i.Vars[START_LOCATION_STRING];
        }

        public void ReturnToStart(IText i)
        {
            i.Location = GetStart(i);
        }

        /// <summary>
        /// Returns the slide's wait handle so a state step can wait for the 1 s animation.
        /// </summary>
        public WaitEvent SlideToStart(IText i)
        {
            return i.SlideTo(GetStart(i), milliseconds: 1000);
        }

        private bool IsPractice()
        {
            return PRACTICE_DATA_SETS.Contains(DataSet);
        }

        /// <summary>
        /// Rewrites the paragraph as the passage text, a blank line and the correct reason, then
        /// highlights both the main point and the new reason choice. Toggle is turned off and
        /// MaxChoices is set to 2 so both highlights stay. The text is refitted to availableSpace,
        /// or to its current height when -1, and the back plate follows the new height.
        /// </summary>
        private void AddCorrectReasonToText(int availableSpace = -1)
        {
            if (availableSpace == -1)
            {
                availableSpace = (int)_paragraphText.Height;
            }
            _paragraphText.ClearSelections();
            _paragraphText.Toggle = false;
            _paragraphText.MaxChoices = 2;
            _paragraphText.TextObject.SetText(_data[_dataIndex].Text + "\n\n" + _data[_dataIndex].CorrectReason);
            _paragraphText.SelectChoice(_data[_dataIndex].Choices.IndexOf(_data[_dataIndex].CorrectChoice));
            _paragraphText.AddChoice(_data[_dataIndex].CorrectReason);
            // The reason was just added, so it is the last choice.
            _paragraphText.SelectChoice(_paragraphText.GetChoices().Count() - 1);
            _paragraphText.TextObject.FitTextToHeight(availableSpace);
            _paragraphBackPlate.Height = _paragraphText.TextObject.Height;
        }

        /// <summary>
        /// Before leaving, removes every handler this class added and disposes the flash timer,
        /// skipping objects never created. Then it hands over to the base class.
        /// </summary>
        public override void OnLetsGoButton()
        {
            foreach (var reason in _reasonTexts.Where(i => i != null))
            {

                reason.PressBegan -= ReasonOnPressBegan;
                reason.PressEnded -= ReasonOnPressEnded;
            }
            if (_readyButton != null)
            {
                _readyButton.Pressed -= ReadyButtonOnPressed;
            }
            if (_hintButton != null)
            {
                _hintButton.Pressed -= HintButtonOnPressed;
            }
            if (_readyButtonFlashTimer != null)
            {
                _readyButtonFlashTimer.ActivityTimerEventHandler -= ReadyButtonFlashTimerEvent;
                _readyButtonFlashTimer.SafeDispose();
            }
            base.OnLetsGoButton();
        }

        /// <summary>
        /// The LetsGoBig button flashes exactly while the "letsGo" clip from OutroState plays; the
        /// stopped handler below ends the flash.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            if (e.Audio.AudioName == "letsGo")
            {
                NavBar.StartFlashing(NavBarButton.LetsGoBig);
            }
            base.AudioManager_AudioStarted(sender, e);
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (e.Audio.AudioName == "letsGo")
            {
                NavBar.StopFlashing(NavBarButton.LetsGoBig);
            }
            base.AudioManager_AudioStopped(sender, e);
        }

        /// <summary>
        /// Timeout handling. While reading, the first two timeouts flash the Ready button for 2 s,
        /// the second also passes 2 to the base handling, and later ones pass 3. In the two
        /// too-many states, the first timeout flashes and later ones pass 3. All other states pass
        /// the count through unchanged.
        /// </summary>
        public override void TimedOut(int timedOutTimes)
        {
            if (StateManager.State == READ_PARAGRAPH_STATE)
            {
                if (timedOutTimes <= 2)
                {
                    _readyButton.StartFlashing();
                    // Replaces any earlier flash timer so only one stop event is pending.
                    _readyButtonFlashTimer.SafeDispose();
                    _readyButtonFlashTimer = InitializeActivityTimer(2000, ReadyButtonFlashTimerEvent);
                    _readyButtonFlashTimer.Start();
                    if (timedOutTimes == 2)
                    {
                        base.TimedOut(2);
                    }
                }
                else
                {
                    base.TimedOut(3);
                }
            }
            else if (StateManager.State == TOO_MANY_INCORRECT_HIGHLIGHT_STATE || StateManager.State == TOO_MANY_INCORRECT_ADD_REASON_STATE)
            {
                if (timedOutTimes == 1)
                {
                    _readyButton.StartFlashing();
                    _readyButtonFlashTimer.SafeDispose();
                    _readyButtonFlashTimer = InitializeActivityTimer(2000, ReadyButtonFlashTimerEvent);
                    _readyButtonFlashTimer.Start();
                }
                else
                {
                    base.TimedOut(3);
                }
            }
            else
            {
                base.TimedOut(timedOutTimes);
            }
        }
    }
}
