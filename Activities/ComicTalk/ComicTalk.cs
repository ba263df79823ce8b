/*
 * A speaking activity runs as six numbered states. Each state is a [State] method that switches on
 * StateManager.Interaction and moves forward one interaction at a time: intro video and scene,
 * character change, recording prompt, recording, playback prompt, and playback of the
 * conversation. Init loads the dataset, the point table and the mastery entry, and state 1 must
 * call DownloadComicTalkMedia, then InitiliazeComicTalkMedia, then SetLocations, because each uses
 * what the one before it built. Button and character handlers move between states: the first
 * character click goes to 2, done to 3, record to 4 or 6, stop to 5 and play to 6. The fields
 * _choosableSide, _sanitizedPhrase, _timesRecorded, _recording and _state6TimeOuts are shared
 * across states and steer the TimedOut, OnListenButton and TimedIn overrides, and
 * FinalActivityActions stores the recording and the mastery data at the end.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Media;

#endregion

namespace Imagine.Activities.ComicTalk
{
    /// <summary>
    /// Comic Talk is a speaking activity in which we record the user's speech.
    /// Two characters are shown in a comic scene.  The user may change the character
    /// on the selectable side and then push the done button.  The user is then
    /// prompted to record the target phrase in that character's speech bubble and
    /// to listen to the conversation played back with their own recording.
    /// 
    /// All of the data used by this class whether audio graphical or text is generated from
    /// the database
    /// </summary>
    [ActivityVisibility(ReleaseLevel.Preview)]
    [ProductFeature(Product.ImagineEnglish)]
    public partial class ComicTalk : Activity
    {
        /// <summary>The introduction state</summary>
        protected const int IntroductionState = 1;

        /// <summary>The selection state</summary>
        protected const int ViewCharacterState = 2;

        /// <summary>The record intro state</summary>
        protected const int RecordIntroState = 3;

        /// <summary>The record phrase state</summary>
        protected const int RecordPhraseState = 4;

        /// <summary>The prompt listen state</summary>
        protected const int PromptListenState = 5;

        /// <summary>The listen state</summary>
        protected const int ListenState = 6;

        /// <summary>The play user bubble check</summary>
        private const int ListenState_PlayLeftBubble = 0;

        /// <summary>The play calling bubble check</summary>
        private const int ListenState_PlayRightBubble = 1;

        /// <summary>The check if user wants to try again check</summary>
        private const int ListenState_CheckPromptListen = 2;

        /// <summary>The check if user wants to move onto target phrase check</summary>
        private const int ListenState_TargetPhrase = 3;

        /// <summary>The check of idle user check</summary>
        private const int ListenState_TryAgain = 4;

        /// <summary>The state for idle three timed out</summary>
        private const int ListenState_LetsGo = 5;

        /// <summary>This is the state we enable user input on</summary>
        private const int ListenState_EnableUserInput = 6;

        /// <summary>The character and prop locations for each dataset</summary>
        private Dictionary<int, double[]> _datasetPointLocations;

        /// <summary>The mastery data for the target phrase skill</summary>
        private Dictionary<string, bool> _masteryData;

        /// <summary>This is the dataset of words that we are iterating through</summary>
        private ComicTalkDataset _dataset;

        /// <summary>This is the ChangeableCharacters</summary>
        private ChangeableCharacter _changeable;

        /// <summary>the StaticCharacters</summary>
        private StaticCharacter _static;

        /// <summary>The side of the character we can change</summary>
        private Utilities.CharacterLocation _choosableSide;
        /// <summary>
        /// Created at state 1 interaction 0, raised over the scene at 1, played at 2, and hidden
        /// and disposed at 4, after the characters have been shown beneath it.
        /// </summary>
        private IVideo _introMovie;
        /// <summary>
        /// Both lists are allocated empty in DownloadComicTalkMedia; state 3 walks their
        /// concatenation and disables every graphic in it.
        /// </summary>
        private List<IGraphic> _leftPerson;
        private List<IGraphic> _rightPerson;
        private IGraphic _background;
        private IGraphic _scene;
        private IGraphic _prop;
        /// <summary>
        /// These are the scene's first bubbles: the static character's side gets a dialog bubble
        /// and the choosable side a question bubble, each with a matching highlight sprite in the
        /// Hi field.
        /// </summary>
        private IGraphic _lSpeechBubble;
        private IGraphic _rSpeechBubble;
        private IGraphic _lSpeechBubbleHi;
        private IGraphic _rSpeechBubbleHi;
        /// <summary>
        /// The New bubbles are made only for the choosable side, in state 3, which disables that
        /// side's question bubble and puts a dialog bubble in its place; the other side's New
        /// fields stay unset.
        /// </summary>
        private IGraphic _lNewSpeechBubble;
        private IGraphic _rNewSpeechBubble;
        private IGraphic _lNewSpeechBubbleHi;
        private IGraphic _rNewSpeechBubbleHi;
        /// <summary>
        /// The record, stop and sound meter graphics are created in state 3 interaction 1; the
        /// meter line and the play button pair are created in state 4.
        /// </summary>
        private IGraphic _recordButton;
        private IGraphic _recordButtonHi;
        private IGraphic _stopButton;
        private IGraphic _stopButtonHi;
        private IGraphic _soundMeter;
        private IGraphic _soundMeterFill;
        private IGraphic _soundMeterLine;
        private IGraphic _hilightOutline;
        /// <summary>
        /// Created in DownloadComicTalkMedia, shown gray in state 1 and disposed at the start of
        /// state 3, which only its press leads to.
        /// </summary>
        private IGraphic _doneButton;
        private IGraphic _doneButtonHi;
        private IGraphic _doneButtonGray;
        private IGraphic _playButton;
        private IGraphic _playButtonHi;
        /// <summary>
        /// Left bubble audio followed by right bubble audio, played at state 3 interaction 0 to
        /// replay the whole conversation before recording.
        /// </summary>
        private AudioSequence _speechBubbles;
        /// <summary>
        /// Instruction clips named by their CT_ asset number. CT_2 to CT_4 load with the rest of
        /// the media in state 1; the others load in the state that first plays them.
        /// </summary>
        private IAudio _ct2Lily;
        private IAudio _ct3Lily;
        private IAudio _ct4Lily;
        private IAudio _ct5Lily;
        private IAudio _ct6Lily;
        private IAudio _ct7Lily;
        private IAudio _ct8Lily;
        private IAudio _ct9Lily;
        private IAudio _ct10Lily;
        private IAudio _ct12Lily;
        private IAudio _ct30Lily;
        /// <summary>
        /// Each side's spoken line. The clip on the choosable side is loaded with AudioType.Unique
        /// and the other with the default type.
        /// </summary>
        private IAudio _leftBubbleAudio;
        private IAudio _rightBubbleAudio;
        /// <summary>
        /// Slowed-down target phrase audio, played with CT_9 in state 6 in an order chosen by the
        /// learner's L1 and TimesThrough.
        /// </summary>
        private IAudio _recordingTargetAudio;
        private IAudio _changeYourCharacter;
        private IMicVisualizer _visualizer;
        /// <summary>
        /// Text of the static character's line, set from SecondText or FirstText and placed 15
        /// above that side's bubble center.
        /// </summary>
        private IText _phrase;
        /// <summary>
        /// Target phrase text, placed 15 above the choosable side's bubble; SetLocations hides it
        /// and state 6 shows it.
        /// </summary>
        private IText _recordedText;
        /// <summary>
        /// Key under which RecordingManager stores, plays and returns the learner's recording; set
        /// at state 4 interaction 0 from the target phrase.
        /// </summary>
        private string _sanitizedPhrase;
        /// <summary>
        /// Reset when the media is downloaded and incremented each time recording starts; a value
        /// above 1 makes state 6 skip its retry prompts.
        /// </summary>
        private int _timesRecorded;
        /// <summary>
        /// Counts timeouts during state 6 only. It is reset on a fresh entry at interaction 0, by
        /// the listen button, and after the third timeout is passed to the base class.
        /// </summary>
        private int _state6TimeOuts;
        /// <summary>
        /// True from state 4 interaction 0 until the stop handler runs; while it is set, TimedOut
        /// takes its recording branch.
        /// </summary>
        private bool _recording;

        /// <summary>
        /// Gets the non-interactive graphic portion of the character
        /// used for the static animations
        /// </summary>
        protected IGraphic OutlineCharacterGraphic
        {
            // Reads the outline graphic straight from the changeable character, so it only works
            // once DownloadComicTalkMedia has created _changeable.
            get { return _changeable.CharaterOutline; }
        }

        /// <summary>
        /// Gets the number of characters
        /// </summary>
        protected int CharacterCount
        {
            // Counts the names in PossibleCharacterNames and, as above, needs _changeable to
            // exist.
            get { return _changeable.PossibleCharacterNames.Count; }
        }

        /// <summary>
        /// Gets the record button so hide cards can access it
        /// </summary>
        protected IGraphic RecordButton
        {
            // Null until state 3 interaction 1 creates the button.
            get { return _recordButton; }
        }

        /// <summary>
        /// Gets the stop button so hide cards can access it
        /// </summary>
        protected IGraphic StopButton
        {
            // Null until state 3 interaction 1 creates the button.
            get { return _stopButton; }
        }

        /// <summary>
        /// Gets the done button so hide cards can access it
        /// </summary>
        protected IGraphic DoneButton
        {
            // Returns a graphic that is disposed at the start of state 3.
            get { return _doneButton; }
        }

        /// <summary>
        /// Gets the play button so hidecards can access it
        /// </summary>
        protected IGraphic PlayButton
        {
            // Null until state 4 interaction 0 creates the button.
            get { return _playButton; }
        }

        /// <summary>
        /// Gets the center point of the activity
        /// </summary>
        private readonly Point _center = new Point(400, 300);

        /// <summary>Gets the location of the left speech bubble</summary>
        private Point _leftbubble = new Point(208, 119);

        /// <summary>Gets the location of the right speech bubble</summary>
        private Point _rightbubble = new Point(588, 119);

        #region Construction

        /// <summary>
        /// Instaintiates a new instance of ComicTalk
        /// </summary>
        /// <param name="dependencies">The activites dependencies</param>
        public ComicTalk(ActivityDependencies dependencies) : base(dependencies)
        {
        }

        /// <summary>
        /// Setup before the activity begins
        /// </summary>
        protected override void Init()
        {
            // base.Init is called before DynamicDataProvider and DataSet are read below.
            base.Init();
            ComicTalkDataProvider dataProvider = new ComicTalkDataProvider(DynamicDataProvider);
            // Point arrays are keyed by dataset number. Later code reads indices 0 and 1 as the
            // left character, 2 and 3 as the right character, and 4 and 5 as the prop.
            _datasetPointLocations = dataProvider.SetUpPointLocations();
            _dataset = dataProvider.GetDatasetData(DataSet);
            _masteryData = new Dictionary<string, bool>();
            // A single mastery entry, keyed by the formatted skill name, starts false. The record
            // button handler in state 3 sets the same key to true, and FinalActivityActions
            // reports it.
            _masteryData.Add(FormatStringToSkill(_dataset.TargetPhrase), false);
        }

        #endregion

        #region State 1 Introduction

        /// <summary>
        /// Describes state 1, sets the focus border for the state
        /// </summary>
        [State(IntroductionState)]
        public void Introduction_State()
        {
            // Each case runs once when its interaction number comes up. Numbers with no case, 10
            // onward here, go to RepeatInteraction, and the state stays there until a handler
            // moves it.
            switch (StateManager.Interaction)
            {
                case 0:
                    // The video exists before interaction 1, which raises it to ZIndex 2, above
                    // the background's ZIndex 1, while the rest of the scene is built.
                    _introMovie = InitializeVideo("CT_intro_vid", null, true);
                    break;
                case 1:
                    // DownloadComicTalkMedia creates the graphics and audio that
                    // InitiliazeComicTalkMedia then wires up; swapping the two calls would touch
                    // fields that are still null.
                    DownloadComicTalkMedia();
                    InitiliazeComicTalkMedia();
                    _introMovie.Visible = true;
                    _introMovie.Location = new Point(0, 0);
                    _introMovie.ZIndex = 2;
                    break;
                case 2:
                    // WaitFor holds the next interaction until the movie has finished playing.
                    StateManager.WaitFor(_introMovie.Play());
                    break;
                case 3:
                    // Everything is positioned and both characters are shown only after the movie
                    // has played. The changeable character's outline flashes while CT_3 plays, and
                    // clicking the outline enables the done button.
                    SetLocations();
                    _static.Show();
                    _changeable.Show(true);
                    _changeable.FlashOutlineOnAudio(_ct3Lily);
                    _changeable.EnableButtonOnOutlineClick(_doneButton);
                    break;
                case 4:
                    _introMovie.Visible = false;
                    // Interaction 3 has already shown the scene, so removing the movie here
                    // reveals it.
                    _introMovie.Dispose();
                    break;
                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_ct2Lily));
                    break;
                case 7:
                    // Of the three done sprites only the gray one is shown, until the outline
                    // click enables the button.
                    _doneButton.Visible = false;
                    _doneButtonHi.Visible = false;
                    _doneButtonGray.Visible = true;
                    break;
                case 8:
                    // First-time learners wait for CT_3 to finish before input opens at
                    // interaction 9; for all other learners it plays without a wait and input
                    // opens at once.
                    if (IsFirstTimeEver)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_ct3Lily));
                    }
                    else
                    {
                        AudioManager.PlayInstruction(_ct3Lily);
                    }
                    break;
                case 9:
                    _lSpeechBubble.Enable();
                    _rSpeechBubble.Enable();
                    _doneButton.Enable();
                    // Both bubbles and the done button become pressable, and input opens with the
                    // 15000 value used by every state.
                    EnableUserInput(15000, false);
                    break;
                // Interaction 6 has an empty case so that it passes straight on instead of
                // reaching default, which would hold the state there.
                case 6:
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region State 2 View Character State

        /// <summary>
        /// Describes state 2, this state is the character selection state.  At Interaction 0
        /// we load ALL the media even though we only use the character for the side the user
        /// has chosen which is a finite list.  This actually speeds up the activity the first
        /// go around because it does not require us to load it later when the opportunity is
        /// available
        /// </summary>
        [State(ViewCharacterState)]
        public void View_Character_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Only first-time learners have input disabled while CT_52 and CT_4 play; all
                    // other learners go straight on to input at interaction 2.
                    if (IsFirstTimeEver)
                    {
                        DisableUserInput();
                        StateManager.WaitFor(AudioManager.PlayInstruction(_changeYourCharacter));
                    }
                    break;
                case 1:
                    if (IsFirstTimeEver)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_ct4Lily));
                    }
                    // CT_4 is registered as the last instruction whether or not it was just
                    // played, so both kinds of learner end up with the same instruction on record.
                    AudioManager.SetLastInstruction(_ct4Lily);
                    break;
                case 2:
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region State 3 Record Intro State

        /// <summary>
        /// Here we record the starting greeting.
        /// </summary>
        [State(RecordIntroState)]
        public void Record_Intro_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _ct5Lily = InitializeAudio("CT_5");
                    _ct6Lily = InitializeAudio("CT_6");
                    _ct30Lily = InitializeAudio("CT_30");

                    // These handlers read _recordButton when CT_6 plays at interaction 2, so the
                    // button created at interaction 1 already exists by then.
                    _ct6Lily.Started += (s, e) => _recordButton.Highlight();
                    _ct6Lily.Stopped += (s, e) => _recordButton.Unhighlight();
                    
                    // Input is cut while the conversation replays, and the done button that led
                    // into this state is disposed.
                    _doneButton.Dispose();
                    DisableUserInput();

                    foreach (IGraphic person in _leftPerson.Concat(_rightPerson))
                    {
                        person.Disable();
                    }

                    // Plays both lines, left then right; each clip's Started and Stopped handlers
                    // highlight and unhighlight its bubble.
                    StateManager.WaitFor(AudioManager.Play(_speechBubbles));
                    break;
                case 1:
                    // WaitFor only gates the next interaction, so the graphics below are built
                    // while CT_5 plays.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_ct5Lily));

                    // On the choosable side the question bubble is disabled, and a new dialog
                    // bubble with its own highlight sprite takes its place at ZIndex 0.
                    if (Utilities.IsLeft(_choosableSide))
                    {
                        _lSpeechBubble.Disable();
                        _lNewSpeechBubble = InitializeGraphic("dialog_bubbleL", null, false, true);
                        _lNewSpeechBubbleHi = InitializeGraphic("dialog_bubble_hiL", null, false, true);
                        _lNewSpeechBubble.HighlightSprite = _lNewSpeechBubbleHi;
                        _lNewSpeechBubble.Visible = true;
                        _lNewSpeechBubble.ZIndex = 0;
                    }
                    else
                    {
                        _rSpeechBubble.Disable();
                        _rNewSpeechBubble = InitializeGraphic("dialog_bubbleR", null, false, true);
                        _rNewSpeechBubbleHi = InitializeGraphic("dialog_bubble_hiR", null, false, true);
                        _rNewSpeechBubble.HighlightSprite = _rNewSpeechBubbleHi;
                        _rNewSpeechBubble.Visible = true;
                        _rNewSpeechBubble.ZIndex = 0;
                    }

                    _recordButton = InitializeGraphic("record_button", null, false, true);
                    _recordButtonHi = InitializeGraphic("record_button_hi", null, false, true);
                    _soundMeter = InitializeGraphic("recording_bar", null, false, true);
                    _soundMeterFill = InitializeGraphic("recording_bar_fill", null, false, true);
                    _stopButton = InitializeGraphic("stopbutton", null, false, true);
                    _stopButtonHi = InitializeGraphic("stopbutton_hi", null, false, true);
                    _recordButton.HighlightSprite = _recordButtonHi;
                    _stopButton.HighlightSprite = _stopButtonHi;

                    // Pressing stop disables the button; this handler is attached before the one
                    // added in state 4.
                    _stopButton.PressBegan += (sender, args) => _stopButton.Highlight();
                    _stopButton.PressEnded += (sender, args) => _stopButton.Unhighlight();

                    _stopButton.Pressed += (sender, args) => _stopButton.Disable();
                    _recordButton.PressBegan += (s, e) => _recordButton.Highlight();
                    _recordButton.PressEnded += (s, e) => _recordButton.Unhighlight();

                    // Pressing record hides the nav bar, turns off repeat and marks the target
                    // skill true at the moment of the press. With mic permission the flow goes to
                    // state 4 to record; without it, it goes straight to state 6, which finds no
                    // recording and skips the learner's line.
                    _recordButton.Pressed += (s, e) =>
                    { 
                        NavBar.LegacyHide(false);
                        NavBar.DisableButton(NavBarButton.Repeat, true);
                        // The key is built from the same input as in Init, so the indexer updates
                        // the entry Init added instead of adding a new one.
                        _masteryData[FormatStringToSkill(_dataset.TargetPhrase)] = true;
                        RecordingManager.RequestPermission();
                        StateManager.GoToState(RecordingManager.HasPermission() ? RecordPhraseState : ListenState);
                    };
                    break;
                case 2:
                    // Registration points are centered before placing, so the new bubble sits
                    // centered on the old bubble's point, (208, 119) or (588, 119).
                    if (Utilities.IsLeft(_choosableSide))
                    {
                        _lNewSpeechBubble.CenterRegPoint();
                        _lNewSpeechBubbleHi.CenterRegPoint();
                        _lNewSpeechBubble.Location = _leftbubble;
                        _lNewSpeechBubbleHi.Location = _leftbubble;
                    }
                    else
                    {
                        _rNewSpeechBubble.CenterRegPoint();
                        _rNewSpeechBubbleHi.CenterRegPoint();
                        _rNewSpeechBubble.Location = _rightbubble;
                        _rNewSpeechBubbleHi.Location = _rightbubble;
                    }

                    _recordButton.Visible = true;
                    _recordButton.Enable();
                    _recordButton.CenterRegPoint();
                    _recordButtonHi.CenterRegPoint();
                    // The record button sits 15 above the bubble center: (208, 104) on the left or
                    // (588, 104) on the right.
                    _recordButton.Location = Utilities.IsLeft(_choosableSide) ? _leftbubble.AddY(-15) : _rightbubble.AddY(-15);
                    _recordButtonHi.Location = _recordButton.Location;

                    // Returning learners can press record while CT_6 and CT_30 play; first-time
                    // learners get input only at interaction 4.
                    if(!IsFirstTimeEver)
                    {
                        EnableUserInput(15000, false);
                    }

                    StateManager.WaitFor(AudioManager.PlayInstruction(_ct6Lily));
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_ct30Lily));
                    break;
                case 4:
                    AudioManager.SetLastInstruction(_ct6Lily);
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region State 4 Record_Phrase_State

        /// <summary>
        /// Here we record the target phrase.
        /// </summary>
        [State(RecordPhraseState)]
        public void Record_Phrase_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The play button pair is built here, ahead of state 5, which wires it up and
                    // places it.
                    _playButton = InitializeGraphic("playbutton", null, false, true);
                    _playButtonHi = InitializeGraphic("playbutton_hi", null, false, true);
                    _ct7Lily = InitializeAudio("CT_7");
                    _ct7Lily.Started += (s, e) => _stopButton.Highlight();
                    _ct7Lily.Stopped += (s, e) => _stopButton.Unhighlight();
                    // The timeout interval grows with the phrase: 1000 per space-separated word
                    // plus 1000. A four-word phrase such as "Where is the park?" gives 4 * 1000 +
                    // 1000 = 5000. Timeouts while recording go to the recording branch of
                    // TimedOut.
                    TimeOutManager.Start((NumberOfWords(_dataset.TargetPhrase) * 1000) + 1000);
                    _recording = true;
                    _soundMeter.Visible = true;
                    _recordButton.Visible = false;
                    _stopButton.CenterRegPoint();
                    _stopButtonHi.CenterRegPoint();
                    _soundMeter.CenterRegPoint();
                    // Offsets from the bubble center: a places the stop button and b places the
                    // meter to its right. On the left side the stop button lands at (119, 104),
                    // the meter at (247, 104) and the fill at (158, 68).
                    Point a = new Point(-89, -15);
                    Point b = new Point(128, 0);
                    _stopButton.Visible = true;
                    _stopButton.Location = Utilities.IsLeft(_choosableSide) ? _leftbubble.Add(a) : _rightbubble.Add(a);
                    _stopButtonHi.Location = _stopButton.Location;
                    _soundMeterLine = InitializeGraphic("line", null, false, true);
                    // The mic visualizer draws on the line graphic; its numeric arguments are
                    // passed as they stand.
                    _visualizer = Factory.MicVisualizerFactory.Create(_soundMeterLine, MediaSet, _soundMeterLine.MediaName, VisualizationType.Radial, 16, 10, 0);
                    _soundMeter.Location = _stopButton.Location.Add(b);
                    _soundMeterFill.Location = new Point(_soundMeter.X - 89, _soundMeter.Y - 36);
                    // The visualizer's corner comes from the meter's center minus half the meter's
                    // size, shifted 20 right and 15 down.
                    _visualizer.Location = new Point(_soundMeter.Location.X - (_soundMeter.Width / 2) + 20, _soundMeter.Location.Y - (_soundMeter.Height / 2) + 15);
                    // Stacking order is the fill, then the visualizer 5 above it, then the meter
                    // frame 5 above that.
                    _visualizer.ZIndex = _soundMeterFill.ZIndex + 5;
                    _soundMeter.ZIndex = _visualizer.ZIndex + 5;
                    _soundMeter.Visible = true;
                    _soundMeterFill.Visible = true;
                    
                    // Stopping does the following in order: it re-enables the other character's
                    // bubble that is disabled below, ends the flashing started by the first
                    // timeout, and stops the visualizer and the recorder. It then clears
                    // _recording so timeouts return to the normal branch, hides the recording
                    // controls and moves to state 5.
                    _stopButton.Pressed += (s, e) =>
                        {
                            if (Utilities.IsLeft(_choosableSide))
                            {
                                _rSpeechBubble.Enable();
                            }
                            else
                            {
                                _lSpeechBubble.Enable();
                            }
                            
                            _stopButton.StopFlashing();
                            _visualizer.Stop();
                            RecordingManager.Stop();
                            _recording = false;
                            _stopButton.Visible = false;
                            _soundMeter.Visible = false;
                            _soundMeterFill.Visible = false;
                            DisableUserInput();
                            StateManager.GoToState(PromptListenState);
                        };
                    // Runs of invalid characters become underscores: "Where is the park?" becomes
                    // "Where is the park_" and "It's 11:00." becomes "It's 11_00_".
                    _sanitizedPhrase = MakeValidFileName(_dataset.TargetPhrase);

                    // The other character's bubble cannot be pressed while recording runs; the
                    // stop handler re-enables it.
                    if (Utilities.IsLeft(_choosableSide))
                    {
                        _rSpeechBubble.Disable();
                    }
                    else
                    {
                        _lSpeechBubble.Disable();
                    }

                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_ct7Lily));
                    break;
                case 2:
                    // Recording starts under the sanitized key only after CT_7 has finished, and
                    // each start adds one to the retry count.
                    RecordingManager.Start(_sanitizedPhrase);
                    _timesRecorded++;
                    break;
                case 3:
                    // The stop button is enabled only once Delay(1500, true) completes after
                    // recording starts.
                    StateManager.WaitFor(Delay(1500, true));
                    break;
                case 4:
                    _stopButton.Enable();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region State 5 Prompt_Listen_State

        /// <summary>
        /// We check to see if the user wants to hear what they recorded
        /// </summary>
        [State(PromptListenState)]
        public void Prompt_Listen_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // These handlers are added on each entry into the state; CT_8 highlights the
                    // play button while it plays.
                    _ct8Lily = InitializeAudio("CT_8");
                    _ct8Lily.Started += (s, e) => _playButton.Highlight();
                    _ct8Lily.Stopped += (s, e) => _playButton.Unhighlight();
                    // A 15000 timeout interval starts as soon as the state is entered.
                    TimeOutManager.Start(15000);
                    _playButton.HighlightSprite = _playButtonHi;
                    _playButton.Enable();
                    _playButton.PressBegan += (s, e) => _playButton.Highlight();
                    _playButton.PressEnded += (s, e) => _playButton.Unhighlight();
                    // Pressing play hides the button and cuts input before state 6 plays the
                    // conversation back.
                    _playButton.Pressed += (s, e) =>
                        {
                            _playButton.Visible = false;
                            DisableUserInput();
                            StateManager.GoToState(ListenState);
                        };
                    break;
                case 1:
                    // Registration points are centered one interaction before the button is placed
                    // at the activity center, (400, 300).
                    _playButton.CenterRegPoint();
                    _playButtonHi.CenterRegPoint();
                    break;
                case 2:
                    _playButton.Location = _center;
                    _playButtonHi.Location = _center;

                    // As in state 1, first-time learners wait for CT_8 to finish, while all other
                    // learners hear it as input opens at interaction 3.
                    if (IsFirstTimeEver)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_ct8Lily));
                    }
                    else
                    {
                        AudioManager.PlayInstruction(_ct8Lily);
                    }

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

        #region State 6 Listen_State

        /// <summary>
        /// Here we prompt he user to listen to the second person
        /// </summary>
        [State(ListenState)]
        public void Listen_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Only a fresh entry at interaction 0 zeroes the counter; re-entries at
                    // interaction 2 from TimedOut, OnListenButton and TimedIn keep it.
                    _state6TimeOuts = 0;
                    _ct9Lily = InitializeAudio("CT_9");
                    _ct10Lily = InitializeAudio("CT_10");
                    _ct12Lily = InitializeAudio("CT_12");
                    _ct10Lily.Started += (s, e) => _recordButton.Highlight();
                    _ct10Lily.Stopped += (s, e) => _recordButton.Unhighlight();
                    _recordedText.Visible = true;

                    // Playback keeps left-then-right order. With the left side choosable, the
                    // learner's recording plays here and the right line at interaction 1;
                    // otherwise the left line plays here and the recording at interaction 1.
                    if (Utilities.IsLeft(_choosableSide))
                    {
                        _lNewSpeechBubble.Highlight();
                        // If no recording was made, playback of the learner's line is skipped and
                        // the flow jumps to interaction 2. The right side makes the same check at
                        // interaction 1.
                        if (!RecordingManager.Contains(_sanitizedPhrase))
                        {
                            _recordButton.Disable();
                            StateManager.GoToInteraction(ListenState_CheckPromptListen);
                        }
                        else
                        {
                            StateManager.WaitFor(RecordingManager.PlayRecording(_sanitizedPhrase));
                        }
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.Play(_leftBubbleAudio));
                    }

                    break;
                case 1:
                    if (Utilities.IsLeft(_choosableSide))
                    {
                        _lNewSpeechBubble.Unhighlight();
                        StateManager.WaitFor(AudioManager.Play(_rightBubbleAudio));
                    }
                    else
                    {
                        _rNewSpeechBubble.Highlight();
                        if (!RecordingManager.Contains(_sanitizedPhrase))
                        {
                            _recordButton.Disable();
                            StateManager.GoToInteraction(ListenState_CheckPromptListen);
                        }
                        else
                        {
                            StateManager.WaitFor(RecordingManager.PlayRecording(_sanitizedPhrase));
                        }
                    }

                    break;
                case 2:
                    // The left-side new bubble was unhighlighted at interaction 1; the right-side
                    // one is unhighlighted here, after the recording has played.
                    if (Utilities.IsRight(_choosableSide))
                    {
                        _rNewSpeechBubble.Unhighlight();
                    }

                    // From the second recording on, the flow jumps to interaction 5 and skips the
                    // target prompt and the retry offer. The method keeps running after
                    // GoToInteraction, so the two lines below apply in both cases.
                    if (_timesRecorded > 1)
                    {
                        StateManager.GoToInteraction(ListenState_LetsGo);
                    }

                    _recordButton.Visible = false;
                    _recordedText.Visible = true;
                    break;
                case 3:
                    // The highlight uses the orange color set in DownloadComicTalkMedia.
                    _recordedText.Highlight();

                    // if this is the target languages starting state, show the prompt with the target
                    // audio. Else, show the prompt with the L1 audio
                    if (Student.L1 == Language.English && TimesThrough == 0)
                    {
                        StateManager.WaitFor(
                            AudioManager.PlayInstruction(new AudioSequence(_recordingTargetAudio, _ct9Lily)));
                    }
                    else
                    {
                        StateManager.WaitFor(
                            AudioManager.PlayInstruction(new AudioSequence(_ct9Lily, _recordingTargetAudio)));
                    }

                    break;
                case 4:
                    // The text gives way to the record button, which CT_10 highlights. Pressing it
                    // with permission returns to state 4, and the count of 2 then sends the next
                    // pass through this state from interaction 2 straight to 5.
                    _recordedText.Unhighlight();
                    _recordedText.Visible = false;
                    _recordButton.Visible = true;
                    StateManager.WaitFor(AudioManager.PlayInstruction(_ct10Lily));
                    break;
                case 5:
                    // Repeat and the nav bar, turned off when record was pressed, come back here;
                    // CT_12 also highlights Repeat through AudioManager_AudioStarted.
                    NavBar.EnableButton(NavBarButton.Repeat);
                    NavBar.LegacyShow();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_ct12Lily));
                    break;
                case 6:
                    // The state ends in input; timeouts, the listen button and time-ins in this
                    // state restart it at interaction 2.
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region Additional Methods

        /// <summary>
        /// Download all the media we need in the activity
        /// </summary>
        private void DownloadComicTalkMedia()
        {
            // The retry count starts at zero each time the media is loaded in state 1.
            _timesRecorded = 0;

            _leftPerson = new List<IGraphic>();
            _rightPerson = new List<IGraphic>();

            string firstSet = _dataset.FirstSet;
            string firstType = _dataset.FirstType;
            string secondSet = _dataset.SecondSet;
            string secondType = _dataset.SecondType;

            // A first type of "outline" makes the left character choosable; any other value makes
            // the right one choosable.
            _choosableSide = firstType == "outline" ? Utilities.CharacterLocation.Left : Utilities.CharacterLocation.Right;

            _background = InitializeGraphic("background_frame");
            _scene = InitializeGraphic(_dataset.Scene);
            _hilightOutline = InitializeGraphic("character_outline_hi");
            _doneButton = InitializeGraphic("done_button");
            _doneButtonHi = InitializeGraphic("done_button_hi");
            _doneButtonGray = InitializeGraphic("done_button_gray");
            _ct2Lily = InitializeAudio("CT_2");
            _ct3Lily = InitializeAudio("CT_3");
            _ct4Lily = InitializeAudio("CT_4");
            _changeYourCharacter = InitializeAudio("CT_52_lily");
            _phrase = InitializeText("");
            _phrase.FontSize = 22;
            _phrase.ZIndex = 1;

            CharacterFactory characterFactory = new CharacterFactory();
            _recordingTargetAudio = InitializeAudio(_dataset.TargetAudio, AudioType.SlowedDown);
            _recordedText = InitializeText("");
            _recordedText.WordWrap = true;
            _recordedText.Width = 250;
            _recordedText.SetText(_dataset.TargetPhrase);
            _recordedText.FontSize = 22;
            _recordedText.ZIndex = 1;
            _recordedText.Center();
            _recordedText.SetHighlightColor(Colors.Orange);

            // The static character gets the other side's set, type and point; the changeable
            // character gets its own set, RandomFactory and point. Point indices 0 and 1 belong to
            // the left side, 2 and 3 to the right.
            if (Utilities.IsLeft(_choosableSide))
            {
                _static = characterFactory.MakeStaticCharacter(
                    this,
                    secondSet,
                    secondType,
                    Utilities.CharacterLocation.Right,
                    new Point(_datasetPointLocations[DataSet][2], _datasetPointLocations[DataSet][3]),
                    MediaSet);

                _changeable = characterFactory.MakeChangeableCharacter(
                    this,
                    RandomFactory,
                    firstSet,
                    Utilities.CharacterLocation.Left,
                    new Point(_datasetPointLocations[DataSet][0], _datasetPointLocations[DataSet][1]),
                    MediaSet);

                // _phrase shows the static character's line, which here is the right one.
                _phrase.SetText(_dataset.SecondText);
                _phrase.WordWrap = true;
                _phrase.Width = 250;
                _phrase.Center();

                // The static side gets a dialog bubble and the choosable side a question bubble.
                _rSpeechBubble = InitializeGraphic("dialog_bubbleR", null, false, true);
                _rSpeechBubbleHi = InitializeGraphic("dialog_bubble_hiR", null, false, true);
                _lSpeechBubble = InitializeGraphic("question_bubbleL", null, false, true);
                _lSpeechBubbleHi = InitializeGraphic("question_bubble_hiL", null, false, true);
                // The choosable side's clip is the one loaded as AudioType.Unique.
                _leftBubbleAudio = InitializeAudio(_dataset.FirstAudio, AudioType.Unique);
                _rightBubbleAudio = InitializeAudio(_dataset.SecondAudio);
            }
            else
            {
                _static = characterFactory.MakeStaticCharacter(
                    this,
                    firstSet,
                    firstType,
                    Utilities.CharacterLocation.Left,
                    new Point(_datasetPointLocations[DataSet][0], _datasetPointLocations[DataSet][1]),
                    MediaSet);

                _changeable = characterFactory.MakeChangeableCharacter(
                    this,
                    RandomFactory,
                    secondSet,
                    Utilities.CharacterLocation.Right,
                    new Point(_datasetPointLocations[DataSet][2], _datasetPointLocations[DataSet][3]),
                    MediaSet);

                // _phrase shows the static character's line, which here is the left one.
                _phrase.SetText(_dataset.FirstText);
                _phrase.WordWrap = true;
                _phrase.Width = 250;
                _phrase.Center();

                _lSpeechBubble = InitializeGraphic("dialog_bubbleL", null, false, true);
                _lSpeechBubbleHi = InitializeGraphic("dialog_bubble_hiL", null, false, true);
                _rSpeechBubble = InitializeGraphic("question_bubbleR", null, false, true);
                _rSpeechBubbleHi = InitializeGraphic("question_bubble_hiR", null, false, true);
                _leftBubbleAudio = InitializeAudio(_dataset.FirstAudio);
                _rightBubbleAudio = InitializeAudio(_dataset.SecondAudio, AudioType.Unique);
            }

            // The sequence order, left then right, is the order the conversation is replayed in
            // state 3.
            _speechBubbles = new AudioSequence(_leftBubbleAudio,_rightBubbleAudio);
            
            string propName = _dataset.Props;
            // With no prop name, _prop stays unset; SetLocations repeats the same test before
            // placing it.
            if (propName != "")
            {
                _prop = InitializeGraphic(propName);
                _prop.ZIndex = 0;
            }
        }

        /// <summary>
        /// Initilizes the media for the activity 
        /// </summary>
        private void InitiliazeComicTalkMedia()
        {
            // The background at ZIndex 1 sits below the movie at ZIndex 2 during state 1.
            _background.ZIndex = 1;
            _doneButton.HighlightSprite = _doneButtonHi;
            _doneButton.GraySprite = _doneButtonGray;
            _doneButton.ZIndex = 1;
            _doneButton.Visible = false;
            // The done button starts hidden and grayed.
            _doneButton.Gray();
            _rSpeechBubble.HighlightSprite = _rSpeechBubbleHi;
            _lSpeechBubble.HighlightSprite = _lSpeechBubbleHi;

            // These handlers highlight the first bubbles, not the New ones made in state 3,
            // whenever either line plays, including in the state 3 sequence and in state 6.
            _leftBubbleAudio.Started += (s, e) => _lSpeechBubble.Highlight();
            _leftBubbleAudio.Stopped += (s, e) => _lSpeechBubble.Unhighlight();
            _rightBubbleAudio.Started += (s, e) => _rSpeechBubble.Highlight();
            _rightBubbleAudio.Stopped += (s, e) => _rSpeechBubble.Unhighlight();

            _doneButton.PressBegan += (s, e) => _doneButton.Highlight();
            _doneButton.PressEnded += (s, e) => _doneButton.Unhighlight();
            // Done locks the character choice with Disable(false) and moves to state 3.
            _doneButton.Pressed += (s, e) =>
                {
                    _changeable.Disable(false);
                    StateManager.GoToState(RecordIntroState);
                };

            // The first click on the changeable character moves to state 2, which plays the
            // change-character instructions.
            _changeable.ClickedFirstTime += (s, e) => StateManager.GoToState(ViewCharacterState);
            _ct4Lily.Started += (s, e) => _doneButton.Highlight();
            _ct4Lily.Stopped += (s, e) => _doneButton.Unhighlight();
            // Pressing either first bubble replays its line and highlights it, and releasing it
            // unhighlights it. States 3 and 4 control this by disabling and enabling those
            // bubbles.
            _rSpeechBubble.PressBegan += (s, e) =>
            {
                AudioManager.Play(_rightBubbleAudio);
                _rSpeechBubble.Highlight();
            };
            _rSpeechBubble.PressEnded += (s, e) => _rSpeechBubble.Unhighlight();
            _lSpeechBubble.PressEnded += (s, e) => _lSpeechBubble.Unhighlight();
            _lSpeechBubble.PressBegan += (s, e) =>
            {
                AudioManager.Play(_leftBubbleAudio);
                _lSpeechBubble.Highlight();
            };
        }

        /// <summary>
        /// Counts the words of a phrase, split on spaces
        /// </summary>
        /// <param name="phrase">The phrase to count</param>
        /// <returns>The number of words in the phrase</returns>
        private int NumberOfWords(string phrase)
        {
            // Splits on single spaces only: "Where is the park?" gives 4, two spaces in a row add
            // an empty entry, and an empty string still counts as 1, so the state 4 interval is at
            // least 2000.
            return phrase.Split(' ').Count();
        }

        /// <summary>
        /// This method converts a given string to something that is a valid filename 
        /// by stripping out the invalid characters.
        ///  
        /// This is done at the beginning of the recording state for the user
        /// </summary>
        /// <param name="name">This is the name to sanitize</param>
        /// <returns>This is the resulting string that REALLY May be used as a filename</returns>
        private static string MakeValidFileName(string name)
        {
            // The class holds the platform's invalid path characters, escaped for the regex, plus
            // colon, period, question mark, double quote and slash.
            string invalidChars =
                Regex.Escape(new string(Path.GetInvalidPathChars()));
            invalidChars += ":.?\"/\"";
            // The trailing plus makes each run of these characters, not each single character,
            // become one underscore, so "a?." becomes "a_".
            string invalidRegStr = string.Format(@"[{0}]+", invalidChars);
            return Regex.Replace(name, invalidRegStr, "_");
        }

        /// <summary>
        /// Set the locations of the activities sprites and text
        /// </summary>
        private void SetLocations()
        {
            // Registration points are centered first, so every Location set below places a sprite
            // by its center.
            _background.CenterRegPoint();
            _scene.CenterRegPoint();
            _lSpeechBubble.CenterRegPoint();
            _rSpeechBubble.CenterRegPoint();
            _lSpeechBubbleHi.CenterRegPoint();
            _rSpeechBubbleHi.CenterRegPoint();
            _hilightOutline.CenterRegPoint();
            _doneButton.CenterRegPoint();
            _doneButtonHi.CenterRegPoint();
            _doneButtonGray.CenterRegPoint();
            _phrase.CenterRegPoint();
            _recordedText.CenterRegPoint();
            _recordedText.Visible = false;
            _background.Location = _center;
            _scene.Location = _center;
            _lSpeechBubble.Location = _leftbubble;
            _rSpeechBubble.Location = _rightbubble;
            // _phrase goes over the static side's bubble and _recordedText over the choosable
            // side's, both 15 above center: (208, 104) or (588, 104).
            _phrase.Location = Utilities.IsLeft(_choosableSide) ? _rSpeechBubble.Location.AddY(-15) : _lSpeechBubble.Location.AddY(-15);
            _recordedText.Location = Utilities.IsRight(_choosableSide) ? _rSpeechBubble.Location.AddY(-15) : _lSpeechBubble.Location.AddY(-15);
            // The done button sits at (335, 476) when the left side is choosable and at (735, 476)
            // when the right side is.
            _doneButton.Location = Utilities.IsLeft(_choosableSide) ? new Point(335, 476) : new Point(735, 476);
            _doneButtonHi.Location = _doneButton.Location;
            _doneButtonGray.Location = _doneButton.Location;
            // All three done sprites start hidden; state 1 interaction 7 shows the gray one.
            _doneButton.Visible = false;
            _doneButtonHi.Visible = false;
            _doneButtonGray.Visible = false;

            if (_dataset.Props != "")
            {
                // The prop position comes from indices 4 and 5 of this dataset's point array.
                _prop.Location = new Point(_datasetPointLocations[DataSet][4], _datasetPointLocations[DataSet][5]);
            }

            // The highlight sprites copy the positions just given to the base bubbles.
            _lSpeechBubbleHi.Location = _lSpeechBubble.Location;
            _rSpeechBubbleHi.Location = _rSpeechBubble.Location;
        }

        /// <summary>
        /// Overridden by the activity to allow certain portions of it to timeout earlier if we want
        /// </summary>
        public override void TimedOut(int timedOutTimes)
        {
            // While recording, the first timeout flashes the stop button, the second stops the
            // recorder and replays CT_7, and any later one goes to the base handler.
            if (_recording)
            {
                if (timedOutTimes == 1)
                {
                    _stopButton.StartFlashing();
                }
                else if (timedOutTimes == 2)
                {
                    RecordingManager.Stop();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_ct7Lily));
                }
                else
                {
                    base.TimedOut(timedOutTimes);
                }
            }
            else
            {
                // In state 6 the activity keeps its own count: timeouts 1 and 2 restart the state
                // at interaction 2, and the third calls the base with 3 and resets the count to 0.
                if (StateManager.State == ListenState)
                {
                    if (++_state6TimeOuts < 3)
                    {
                        StateManager.GoToState(ListenState, ListenState_CheckPromptListen);
                    }
                    else
                    {
                        base.TimedOut(_state6TimeOuts);
                        _state6TimeOuts = 0;
                    }
                }
                else if (StateManager.State == ViewCharacterState)
                {
                    // In state 2 the first timeout also sets the interval to 15000; later timeouts
                    // only go to the base handler.
                    if (timedOutTimes == 1)
                    {
                        base.TimedOut(timedOutTimes);
                        TimeOutManager.ChangeInterval(15000);
                    }
                    else
                    {
                        base.TimedOut(timedOutTimes);
                    }
                }
                else
                {
                    base.TimedOut(timedOutTimes);
                }
            }
        }

        /// <summary>
        /// Activity will always listen
        /// </summary>
        public override void OnListenButton()
        {
            // In state 6 the listen button zeroes the timeout count and restarts the state at
            // interaction 2.
            if (StateManager.State == ListenState)
            {
                _state6TimeOuts = 0;
                StateManager.GoToState(ListenState, ListenState_CheckPromptListen);
            }
            else
            {
                base.OnListenButton();
            }
        }

        /// <summary>
        /// Activity will timein
        /// </summary>
        public override void TimedIn()
        {
            // A time-in also restarts state 6 at interaction 2, but it leaves the timeout count as
            // it is.
            if (StateManager.State == ListenState)
            {
                StateManager.GoToState(ListenState, ListenState_CheckPromptListen);       
            }
            else
            {
                base.TimedIn();
            }
        }

        /// <summary>
        /// Stores the recording of the target phrase and sets the activity's mastery data
        /// </summary>
        protected override void FinalActivityActions()
        {
            // The recording is fetched by the sanitized key and named "Comic Talk - " plus that
            // key, for example "Comic Talk - Where is the park_".
            StoreRecordings(new RecordingInfo
            {
                RawAudioData = RecordingManager.GetRawAudioData(_sanitizedPhrase),
                RecordingName = string.Format("Comic Talk - {0}", _sanitizedPhrase)
            });

            // Mastery is set after the recording is stored, and the base actions run last.
            SetMasteryScoresData(_masteryData);
            base.FinalActivityActions();
        }

        /// <summary>
        /// This methods takes the raw talk text and formats it to match the
        /// skills that we have
        /// </summary>
        /// <param name="targetPhrase">This is the raw string</param>
        /// <returns>This is the formatted skill name</returns>
        private string FormatStringToSkill(string targetPhrase)
        {
            string skill = "";

            //Sentences that start with 'It's' followed by a time
            //need their names formatted differently
            switch (targetPhrase)
            {
                // The five clock phrases are mapped by hand because the default path keeps the
                // colon and would turn "It's 11:00." into "its_11:00".
                case "It's 11:00.":
                    skill = "its_eleven_oclock";
                    break;
                case "It's 11:15.":
                    skill = "its_eleven_fifteen";
                    break;
                case "It's 11:30.":
                    skill = "its_eleven_thirty";
                    break;
                case "It's 11:45.":
                    skill = "its_eleven_forty_five";
                    break;
                case "It's 12:00.":
                    skill = "its_twelve_oclock";
                    break;
                default:
                    // Default trace for "Where is the park?": underscores are removed, spaces
                    // become underscores ("Where_is_the_park?"), each listed mark is deleted, and
                    // lower-casing gives "where_is_the_park".
                    skill = targetPhrase.Replace("_", "");
                    skill = skill.Replace(" ", "_");
                    // The string is walked one character at a time as a list of marks to delete;
                    // it is never used as a pattern.
                    string regex = "[?.,!';-]";

                    foreach (char c in regex)
                    {
                        skill = skill.Replace(c + "", "");
                    }

                    skill = skill.ToLower();
                    break;
            }

            // Every result gets the "convo_" prefix, for example "convo_where_is_the_park".
            skill = "convo_" + skill;

            // For datasets 16, 24, 29 and 41 the whole result, prefix included, is replaced by
            // SpecialCaseSkillNames, whatever the phrase is.
            if (DataSet == 16 || DataSet == 24 || DataSet == 29 || DataSet == 41)
            {
                skill = SpecialCaseSkillNames();
            }

            return skill;
        }

        /// <summary>
        /// This method is called if the target phrase is:
        ///  - I have blue and yellow
        ///  - How is the weather?
        ///  - 21
        ///  - here it is
        /// 
        /// because of  inconsitent capitalizations needed for placeholders
        /// </summary>
        /// <returns>The formatted string</returns>
        private string SpecialCaseSkillNames()
        {
            // Returns an empty string for any other dataset, though FormatStringToSkill calls this
            // method only for the four listed.
            string phrase = "";
            if (DataSet == 16)
            {
                phrase = "convo_i_have_blue_and_yellow";
            }

            if (DataSet == 24)
            {
                //Used by lessons, no need to snake case, lessons uses name with a space
                phrase = "here it is";
            }

            if (DataSet == 29)
            {
                phrase = "convo_twenty_one";
            }
            
            if (DataSet == 41)
            {
                // Like dataset 24, this name keeps spaces and has no "convo_" prefix, while 16 and
                // 29 use prefixed snake case.
                phrase = "hows the weather";
            }

            return phrase;
        }

        /// <summary>
        /// Highlights the repeat button when the state 6 audio starts playing
        /// </summary>
        /// <param name="sender">The sender of this event</param>
        /// <param name="e">The parameters of the event</param>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            string file;

            // Only the clip named CT_12, played at state 6 interaction 5, highlights Repeat. A
            // null name skips the comparison, and the base handler runs in every case.
            if ((file = e.AudioRecord.Name) != null && file == "CT_12")
            {
                NavBar.Highlight(NavBarButton.Repeat);
            }

            base.AudioManager_AudioStarted(sender, e);
        }

        /// <summary>
        /// Unhighlights the repeat button when the state 6 audio is done playing
        /// </summary>
        /// <param name="sender">The sender of this event</param>
        /// <param name="e">The parameters of the event</param>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            string file;

            // Repeat is unhighlighted when that same clip stops, before the base handler runs.
            if ((file = e.AudioRecord.Name) != null && file == "CT_12")
            {
                NavBar.Unhighlight(NavBarButton.Repeat);
            }

            base.AudioManager_AudioStopped(sender, e);
        }

        #endregion
    }
}
