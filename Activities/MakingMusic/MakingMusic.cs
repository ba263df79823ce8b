/*
 * Runs a phoneme and music activity as numbered states that StateManager steps through one
 * interaction at a time. First the child picks a music style and hears its beat (states 1, 13 and
 * 2). Then, for each data-set entry, the child taps a mouth to hear a sound, watches its video and
 * picks the picture whose word has that sound (states 3, 4, 14 and 11). A first-try pick gives a
 * reward and unlocks an instrument track for that entry (states 5, 8 and 12), and wrong picks lead
 * to an explanation or a retry prompt (states 6 and 7). After the last entry, states 9 and 10 play
 * each entry's chant over the beat and the earned tracks, save mastery results and offer Play
 * Again. Shared fields carry the run: _data holds the entry index, _trackSelections the earned
 * tracks, _masteryData the first-try results, and _stateToRepeat with _interactionToRepeat the
 * point that timeouts and the listen button replay from.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using System.Linq;

namespace Imagine.Activities.MakingMusic
{
    /// <summary>
    /// Each [State(n)] method switches on StateManager.Interaction, with one case per step. A step
    /// that passes a clip or a Delay to StateManager.WaitFor gives the next step something to wait
    /// on, while a step without WaitFor lets the next one follow at once. GoToState(n, i) enters
    /// state n at interaction i, and GoToInteraction jumps within the current state.
    /// </summary>
    [ActivitySequenceName("MeetThePhoneme")]
    [ActivityVisibility(ReleaseLevel.Prerelease, ReleaseVisibility.AlwaysVisible)]
    [ProductFeature(Interface.Enum.Product.LilyBooster)]
    public class MakingMusic : Activity
    {
        #region Fields

        /// <summary>
        /// The number of choice icons per entry. It also sets how many speaker buttons and blue
        /// overlays are made, and it must match the three Options in _chooseCorrectSound and the
        /// lengths of ICON_FRAME_LOCS and SPEAKER_BUTTON_LOCS.
        /// </summary>
        private const int ICON_FRAME_COUNT = 3;
        /// <summary>
        /// Four entries are expected per run. This sizes _correctlyChosen and the TargetLettersText
        /// slots, and it bounds the loop that places letters in state 10.
        /// </summary>
        private const int TARGET_LETTER_COUNT = 4;
        /// <summary>
        /// Bounds the loops over the four instrument icons. It must match the four Instrument
        /// values and the four INSTRUMENT_ICON_LOCS.
        /// </summary>
        private const int INSTRUMENT_CHOICE_COUNT = 4;
        /// <summary>
        /// Milliseconds waited in state 10, once after the music stops and once after the nav
        /// buttons are enabled.
        /// </summary>
        private const int COMPLETION_DELAY = 250;
        /// <summary>
        /// The ZIndex shared by the green light, the instrument icons, the chant icons and the
        /// playback letters, so that they sit above their backgrounds.
        /// </summary>
        private const int BUTTON_LAYER = 20;

        /// <summary>
        /// The tint of the 25 percent opacity overlay that state 3 sets as each choice icon's
        /// highlight sprite.
        /// </summary>
        private readonly Color BLUE = new Color(0, 0, 255);

        private BackgroundGraphics _backgroundGraphics;
        private MiscGraphics _miscGraphics;
        private IButtonSprite _styleButton;
        private StyleGraphics _stageGraphics;
        private StyleGraphics _drumsetGraphics;
        private StyleGraphics _keyboardGraphics;
        private PlaybackGraphics _playbackGraphics;
        private InstrumentGraphics _instrumentGraphics;
        private InstrumentGraphic _mainInstrument;
        private IconGraphics _iconGraphics;

        private StyleBeatLoopAudio _styleBeatLoopAudio;
        private IAudio _currBeatAudio;
        private StyleInstrumentAudio _styleInstrumentAudio;
        private LilyInstructionAudios _lilyInstructionAudios;
        private BoosterInstructionAudios _boosterInstructionAudios;
        private ChantAudios _chantAudials;
        private LetterAudios _letterAudios;
        private IAudio _incorrectSfxAudio;

        /// <summary>
        /// One slot per Instrument, in enum order. Each holds -1 or the track number 1 to 4 picked
        /// in state 8. Play Again puts back four -1 values, and the length must stay equal to the
        /// Instrument count and the size of StyleInstrumentAudio.
        /// </summary>
        private int[] _trackSelections = new []{ -1, -1, -1, -1 };
        /// <summary>
        /// Built once in state 8 when the first instrument is earned, and disposed in state 9.
        /// _musicSelectionLoaded tracks whether it currently exists.
        /// </summary>
        private MusicSelection _musicSelection;

        private readonly Point ORIGIN = new Point(0, 0);
        /// <summary>
        /// A negative registration point for the chant icons. They are placed at ORIGIN inside
        /// PlaybackIconBox, so this offset decides where they show within the box.
        /// </summary>
        private readonly Point ICON_REGPOINT = new Point(-40, -40);
        private readonly Point STYLE_BUTTON_LOC = new Point(632, 394);
        private readonly Point MOUTH_FRAME_LOC = new Point(30, 20);
        private readonly Point MOUTH_STILL_LOC = new Point(46, 34);
        private readonly Point ICON_FRAME_LOC = new Point(370, 30);
        private readonly Point EXAMPLE_ICON_LOC = new Point(410, 67);
        private readonly Point PLAYBACK_BUTTON_LOC = new Point(39, 446);
        private readonly Point EQUALIZER_LIGHT_LOC = new Point(153, 483);
        private readonly Point EQUALIZER_BAR_LOC = new Point(100, 430);

        /// <summary>
        /// State 10 places PlaybackIconBox at index 1 of this array.
        /// </summary>
        private readonly Point[] FRAME_LOCS = new[]{ 
            new Point(404, 55),
            new Point(471, 80),
        };

        /// <summary>
        /// In state 10 the current chant letter starts at index 0 and is moved to index 1 and then
        /// index 2 as the chant plays.
        /// </summary>
        private readonly Point[] LETTER_LOCS = new[] { 
            new Point(240, 145),
            new Point(180, 145),
            new Point(325, 145),
        };

        /// <summary>
        /// The order is Club, Rock, Urban. It matches the Options built in state 1 and the Style
        /// enum that ChooseMusicTypeOnOnDecisionMade casts the chosen index to.
        /// </summary>
        private readonly Point[] STYLE_BUTTON_LOCS = new[]
        {
            new Point(390, 0),
            new Point(200, 270),
            new Point(40, 10),
        };

        /// <summary>
        /// Equalizer takes an array. Its constructor reads only element 0 for the starting X and Y,
        /// and DisplayAtLocation(0) reads that same element's Y.
        /// </summary>
        private readonly Point[] EQUALIZER_LOC = new[] { 
            new Point(235, 497),
        };

        /// <summary>
        /// The three choice positions, in the order the Options are built, with the target first.
        /// Shuffle runs after they are passed in.
        /// </summary>
        private readonly Point[] ICON_FRAME_LOCS = new[] { 
            new Point(81, 369),
            new Point(318, 369),
            new Point(553, 369),
        };

        /// <summary>
        /// Speaker button i plays the rollover word of _chooseCorrectSound.Options[i], so index i
        /// here pairs with index i in ICON_FRAME_LOCS.
        /// </summary>
        private readonly Point[] SPEAKER_BUTTON_LOCS = new[]
        {
            new Point(143, 304),
            new Point(378, 304),
            new Point(614, 304),
        };

        /// <summary>
        /// Indexed by the entry index, which is also the Instrument value, so entry 2 (Perc) places
        /// its large instrument at (270, 110).
        /// </summary>
        private readonly Point[] INSTRUMENT_LOCS = new[]
        {
            new Point(205, 125),    
            new Point(170, 130),    
            new Point(270, 110),    
            new Point(255, 105),    
        };
        
        /// <summary>
        /// The top-right row of small instrument icons, in Instrument order.
        /// </summary>
        private readonly Point[] INSTRUMENT_ICON_LOCS = new[]
        {
            new Point(610, 20),    
            new Point(665, 20),    
            new Point(700, 20),    
            new Point(735, 20),    
        };
        
        /// <summary>
        /// The position of the equalizer that state 10 rebuilds for the final playback.
        /// </summary>
        private readonly Point[] FINAL_EQUALIZER_LOC = new[]
        {
            new Point(225, 475),
        };

        /// <summary>
        /// Five values, read by index 0 to 4 in state 10's interactions 4 to 8. Removing one would
        /// leave interaction 8 reading past the end.
        /// </summary>
        private readonly int[] CHANT_DELAYS = new[]
        {
            1067, 1070, 565, 562, 925,
        };


        /// <summary>
        /// The style choice, built in state 1 interaction 2. Its options become enabled only when
        /// the style prompt ends.
        /// </summary>
        private Decision _chooseMusicType;
        /// <summary>
        /// The three-picture choice, rebuilt for each entry in state 3. Its Attempts count drives
        /// the rewards, the mastery result and the branch between states 6 and 7.
        /// </summary>
        private Decision _chooseCorrectSound;

        private TargetVideo _targetVideo;
        private Scene _currentScene;
        /// <summary>
        /// The current entry's letter. Each one is also stored in _targetLetters, so it outlives
        /// its entry for playback.
        /// </summary>
        private IText _targetLetter;
        /// <summary>
        /// Holds one letter per entry index until state 10 replays them. Play Again disposes them.
        /// </summary>
        private TargetLettersText _targetLetters;

        /// <summary>
        /// The spoken letter names for the current entry's display text, built in state 4.
        /// </summary>
        private AudioSequence _letterNames;

        /// <summary>
        /// Set by Play Again. Together with IsFirstTimeEver it gates the first-time intro clips,
        /// and it stops mastery from being saved again.
        /// </summary>
        private bool _afterFirstTime;
        /// <summary>
        /// These one-shot flags make a first-time line play once per activity instance. Only
        /// _hasClickedOnMouth is cleared by Play Again.
        /// </summary>
        private bool _canAddInstrumentHeard;
        private bool _heresHowItWorksHeard;
        private bool _hasClickedOnMouth;
        private bool _mouthHeard;
        private bool _clickedCorrect;
        private bool _musicSelectionLoaded;
        private bool _instrumentIconsLoaded;
        private bool _speakersSuggested;

        /// <summary>
        /// The Option index chosen in _chooseCorrectSound. -1 means no choice, and state 11 then
        /// sends the flow back to state 3.
        /// </summary>
        private int _iconPressed;
        /// <summary>
        /// Counts chants played in state 10, from 0 to 4. It indexes the chant audio, icons and
        /// letters.
        /// </summary>
        private int _chantsPlayed;
        /// <summary>
        /// Set to 0 in Init. State 5 gives booster bits only while it is 0.
        /// </summary>
        private int _timesPlayed;

        /// <summary>
        /// Marks entries answered on the first try. It is recreated in state 1, so Play Again
        /// starts it empty.
        /// </summary>
        private bool[] _correctlyChosen;

        private MeetThePhonemeDataSet _data;
        /// <summary>
        /// Maps keys such as "s_phoneme" to a first-try result. It is written in state 5 and passed
        /// to SetMasteryScoresData in state 10.
        /// </summary>
        private Dictionary<string, bool> _masteryData;
        private Style _style;
        /// <summary>
        /// The bar display. It is created in state 1, replaced in state 10 and disposed by Play
        /// Again. The equalizer timer writes to it.
        /// </summary>
        private Equalizer _eq;
        private IActivityTimer _equalizerTimer;
        /// <summary>
        /// Arms the timeout. RestartTimeOut sets it, and the next StartTimeOut clears it as it
        /// starts the timer.
        /// </summary>
        private bool _startTimeOut;

        /// <summary>
        /// The state and interaction that TimedOut, TimedIn and OnListenButton go back to.
        /// StartTimeOut sets both.
        /// </summary>
        private int _stateToRepeat;
        private int _interactionToRepeat;

        /// <summary>
        /// Static, so every instance shares it, and each new MakingMusic replaces it.
        /// MeetThePhonemeDataSet reads it while loading entries, so it must be set before Init
        /// builds _data.
        /// </summary>
        private static MakingMusicDataProvider _dataProvider;

        #endregion


        #region Public API for tests

        /// <summary>
        /// Read-only protected access to internal fields for test subclasses. Each returns null
        /// until the state that creates it has run, for example test_chooseCorrectSound before
        /// state 3 interaction 2.
        /// </summary>
        protected Decision test_chooseMusicType
        {
            get { return _chooseMusicType; }
        }

        protected Decision test_chooseCorrectSound
        {
            get { return _chooseCorrectSound; }
        }

        protected IButtonSprite test_styleButton
        {
            get { return _styleButton; }
        }

        protected MiscGraphics test_miscGraphics
        {
            get { return _miscGraphics; }
        }

        protected InstrumentGraphic test_mainInstrument
        {
            get { return _mainInstrument; }
        }

        protected PlaybackGraphics test_playbackGraphics
        {
            get { return _playbackGraphics; }
        }

        protected Scene test_currentScene
        {
            get { return _currentScene; }
        }

        protected bool[] test_correctlyChosen
        {
            get { return _correctlyChosen; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The constructor sets the static data provider from DynamicDataProvider. Init relies on
        /// it being set already when it builds the data set.
        /// </summary>
        public MakingMusic(ActivityDependencies dependencies)
            : base(dependencies)
        {
            _dataProvider = new MakingMusicDataProvider(DynamicDataProvider);
        }

        #endregion


        #region General Activity Methods

        /// <summary>
        /// Creates the media holders, loads every entry of the current DataSet, sets up the
        /// equalizer timer and leaves input disabled, with the timeout armed for state 1's first
        /// StartTimeOut.
        /// </summary>
        protected override void Init()
        {
            _backgroundGraphics = new BackgroundGraphics();
            _miscGraphics = new MiscGraphics();
            _stageGraphics = new StyleGraphics();
            _drumsetGraphics = new StyleGraphics();
            _keyboardGraphics = new StyleGraphics();
            _instrumentGraphics = new InstrumentGraphics();
            _mainInstrument = new InstrumentGraphic();
            _playbackGraphics = new PlaybackGraphics();

            _iconGraphics = new IconGraphics();
            _styleBeatLoopAudio = new StyleBeatLoopAudio();
            _styleInstrumentAudio = new StyleInstrumentAudio();
            _lilyInstructionAudios = new LilyInstructionAudios();
            _boosterInstructionAudios = new BoosterInstructionAudios();
            _chantAudials = new ChantAudios();
            _letterAudios = new LetterAudios();
            _targetVideo = new TargetVideo();
            _currentScene = new Scene();
            _targetLetters = new TargetLettersText();
            _masteryData = new Dictionary<string, bool>();
            // All entries for DataSet are read from the provider at this point. The entry index
            // starts at 0.
            _data = new MeetThePhonemeDataSet(DataSet);

            // Every 100 ms the equalizer shows a random number of bars from 0 to 14. It never
            // shows all 20, because Next's upper bound is exclusive.
            _equalizerTimer = InitializeActivityTimer(100, delegate (object sender, ActivityTimerEventArgs args)
            {
                // _eq is created in state 1. The timer is started only in states 10 and 12, after
                // _eq exists.
                _eq.BarsToShow = RandomFactory.Next(0, 15);
            }, true);
            
            // Disables input and hides the nav bar until state 1 reaches its StartTimeOut step.
            RestartTimeOut();
            _timesPlayed = 0;
        }

        #endregion

        #region Timeout


        /// <summary>
        /// This saves the current state and interaction so that a timeout, time-in or listen button
        /// can replay from that point. The timer starts only if RestartTimeOut has armed it since
        /// the last start, which prevents restarting the count.
        /// </summary>
        private void StartTimeOut(int interaction, int milliseconds = 15000)
        {
            UserInput.Enable();
            NavBar.LegacyShow(false, false);

            // The state is read at call time. When a handler changes state before StartTimeOut
            // runs, the new state is the one saved.
            _stateToRepeat = StateManager.State;
            _interactionToRepeat = interaction;
            // If StartTimeOut is called twice without RestartTimeOut between, the second call only
            // updates the saved point, and the timer keeps counting from the first start.
            if (_startTimeOut)
            {
                _startTimeOut = false;
                TimeOutManager.Start(milliseconds);
            }
        }

        /// <summary>
        /// Input and the nav bar stay hidden while audio or animation plays. StartTimeOut turns
        /// them back on when the activity is waiting for the child.
        /// </summary>
        private void RestartTimeOut()
        {
            UserInput.Disable();
            NavBar.LegacyHide(false);

            // The old countdown is stopped before the timer is armed again, so it cannot fire on a
            // screen that has moved on.
            TimeOutManager.Stop();
            _startTimeOut = true;
        }


        /// <summary>
        /// The first timeout replays the saved interaction. From the second on, the base handling
        /// is called with 3.
        /// </summary>
        public override void TimedOut(int timedOutTimes)
        {
            // A timedOutTimes of 0 or 1 replays the saved point. A value of 2 or more goes to the
            // base handling.
            if (timedOutTimes < 2)
            {
                StateManager.GoToState(_stateToRepeat, _interactionToRepeat);
            }
            else
            {
                base.TimedOut(3);
            }
        }

        /// <summary>
        /// Replays the saved point in the same way as the first timeout and the listen button.
        /// </summary>
        public override void TimedIn()
        {
            StateManager.GoToState(_stateToRepeat, _interactionToRepeat);
        }

        #endregion

        #region Events

        /// <summary>
        /// Ties visual cues to the start of named instruction clips. AudioManager_AudioStopped has
        /// the matching case that stops each cue.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "Booster_8":
                    // Highlighting the correct option applies only in state 7, the short retry
                    // prompt, and not when the same clip plays elsewhere.
                    if (StateManager.State == 7)
                    {
                        _chooseCorrectSound.HighlightCorrect();
                    }
                    break;
                case "Lily_9":
                    _miscGraphics.MouthFrame.StartFlashing();
                    break;
                case "Lily_101_Tablet":
                    _mainInstrument.InstrumentType.StartFlashing();
                    break;
                // The four instrument lines highlight the large instrument. AudioStopped calls
                // Highlight for these too, so the instrument stays highlighted after the line
                // ends.
                case "Lily_Keyboard_Tablet":
                case "Lily_Guitar_Tablet":
                case "Lily_Drum_Tablet":
                case "Lily_Piano_Tablet":
                    _mainInstrument.InstrumentType.Highlight();
                    break;
                case "Lily_18":
                    // State 13 also plays this clip. The on button exists only from state 9, so
                    // the check stops a flash on a button that has not been created.
                    if (StateManager.State == 9)
                    {
                        _playbackGraphics.OnButton.StartFlashing();
                    }
                    break;
                case "Lily_4":
                case "Lily_6_Tablet":
                    _chooseMusicType.StartFlashing();
                    break;
            }
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "Booster_8":
                    // The unhighlight also covers state 3, the state the flow returns to when this
                    // clip is cut off by a new entry.
                    if (StateManager.State == 7 || StateManager.State == 3)
                    {
                        _chooseCorrectSound.Unhighlight();
                    }
                    break;
                case "Lily_9":
                    _miscGraphics.MouthFrame.StopFlashing();
                    break;
                case "Lily_101_Tablet":
                    // stop flashing on selected instrument
                    _mainInstrument.InstrumentType.StopFlashing();
                    break;
                case "Lily_Keyboard_Tablet":
                case "Lily_Guitar_Tablet":
                case "Lily_Drum_Tablet":
                case "Lily_Piano_Tablet":
                    _mainInstrument.InstrumentType.Highlight();
                    break;
                case "Lily_18":
                    // State 10 is included for a clip that ends after the on button has moved the
                    // activity into playback.
                    if (StateManager.State == 9 || StateManager.State == 10)
                    {
                        _playbackGraphics.OnButton.StopFlashing();
                    }
                    break;
                // The style options become pressable only when the style prompt has finished.
                case "Lily_4":
                case "Lily_6_Tablet":
                    _chooseMusicType.StopFlashing();
                    _chooseMusicType.Enable();
                    break;
            }
        }

        /// <summary>
        /// Replays the saved point, the same as a time-in.
        /// </summary>
        public override void OnListenButton()
        {
            StateManager.GoToState(_stateToRepeat, _interactionToRepeat);
        }

        /// <summary>
        /// Resets the run and starts again at state 1 with the style choice.
        /// </summary>
        public override void OnPlayAgainButton()
        {
            NavBar.DisableButton(NavBarButton.LetsGo, true);
            NavBar.DisableButton(NavBarButton.PlayAgain, true);
            NavBar.StopFlashing(NavBarButton.LetsGo);
            NavBar.StopFlashing(NavBarButton.PlayAgain);
            NavBar.LegacyHide(false);

            // Play Again clears the earned tracks, the chant counter and the data position.
            // _afterFirstTime skips the first-time intro and stops mastery from being saved again.
            _trackSelections = new []{ -1, -1, -1, -1 };
            _chantsPlayed = 0;

            RestartTimeOut();
            _afterFirstTime = true;
            _data.Reset();
            // Play Again disposes these playback and instrument graphics. State 1 makes a new _eq,
            // and clearing _instrumentIconsLoaded makes InitInstrumentIcons build new icons later.
            _playbackGraphics.Dispose();
            _targetLetters.Dispose();
            _eq.Dispose();
            _instrumentGraphics.Dispose();
            _instrumentIconsLoaded = false;
            // Clearing this flag lets the first entry wait on the mouth prompt again. The other
            // one-shot flags stay set.
            _hasClickedOnMouth = false;
            // State 1 starts at interaction 0, so the style graphics disposed in state 2 are
            // loaded again.
            StateManager.GoToState(1);
        }

        #endregion

        #region States

        /// <summary>
        /// The style selection screen. Interaction 0 loads, 1 places, 2 builds the choice, 3 plays
        /// the first-time intro, 4 prompts, and 5 waits for input with a replay point at
        /// interaction 4.
        /// </summary>
        [State(1)]
        public void State1()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _eq = new Equalizer(this, EQUALIZER_LOC);

                    // A new array on each pass, so first-try marks from an earlier run are
                    // dropped.
                    _correctlyChosen = new bool[TARGET_LETTER_COUNT];


                    _backgroundGraphics.StylesBackground = InitializeGraphic("stylesbackground");

                    _styleButton = InitializeButtonSprite("stylesbutton_dim", "stylesbutton", "stylesbutton_depressed");

                    _stageGraphics.StyleButton = InitializeGraphic("style1");
                    _stageGraphics.PressedStyleButton = InitializeGraphic("style1_depressed");
                    _stageGraphics.HighlightedStyleButton = InitializeGraphic("style1_ro");

                    _drumsetGraphics.StyleButton = InitializeGraphic("style2");
                    _drumsetGraphics.PressedStyleButton = InitializeGraphic("style2_depressed");
                    _drumsetGraphics.HighlightedStyleButton = InitializeGraphic("style2_ro");

                    _keyboardGraphics.StyleButton = InitializeGraphic("style3");
                    _keyboardGraphics.PressedStyleButton = InitializeGraphic("style3_depressed");
                    _keyboardGraphics.HighlightedStyleButton = InitializeGraphic("style3_ro");

                    // Only the first-ever run before any Play Again loads the intro clips. Cases 3
                    // and 4 test the same condition, so they never play a clip that was not
                    // loaded.
                    if (IsFirstTimeEver && !_afterFirstTime)
                    {
                        _lilyInstructionAudios.Instruction1 = InitializeAudio("Lily_1");
                        _lilyInstructionAudios.Instruction2 = InitializeAudio("Lily_2");
                        _lilyInstructionAudios.Instruction3 = InitializeAudio("Lily_3");
                        _lilyInstructionAudios.Instruction4 = InitializeAudio("Lily_4");
                    }
                    _lilyInstructionAudios.Instruction6 = InitializeAudio("Lily_6_Tablet");
                    _lilyInstructionAudios.Instruction18 = InitializeAudio("Lily_18");

                    // All three loops are loaded as sound effects. The option the child picks
                    // decides which one CurrentBeatLoop points to.
                    _styleBeatLoopAudio.ClubBeatLoop = InitializeAudio("club_beat", AudioType.SoundEffect);
                    _styleBeatLoopAudio.RockBeatLoop = InitializeAudio("rock_beat", AudioType.SoundEffect);
                    _styleBeatLoopAudio.UrbanBeatLoop = InitializeAudio("urban_beat", AudioType.SoundEffect);

                    break;

                case 1:
                    _backgroundGraphics.StylesBackground.Location = ORIGIN;
                    _styleButton.Location = STYLE_BUTTON_LOC; 


                    break;

                case 2:
                    // The option order is Club, Rock, Urban. Each option gets its plain and
                    // rollover images, and none gets rollover audio.
                    _chooseMusicType = new Decision(new[]
                    {
                        new Option(this, _stageGraphics.StyleButton,
                            STYLE_BUTTON_LOCS[0],
                            _stageGraphics.HighlightedStyleButton,
                            null,
                            false,
                            false,
                            false),
                        new Option(this, _drumsetGraphics.StyleButton,
                            STYLE_BUTTON_LOCS[1],
                            _drumsetGraphics.HighlightedStyleButton,
                            null,
                            false,
                            false,
                            false),
                        new Option(this, _keyboardGraphics.StyleButton,
                            STYLE_BUTTON_LOCS[2],
                            _keyboardGraphics.HighlightedStyleButton,
                            null,
                            false,
                            false,
                            false),
                    }, RandomFactory, null);

                    // The style button reacts only while it flashes, which state 13 turns on once
                    // the preview beat ends. A press then cuts all audio and confirms the style in
                    // state 2.
                    _styleButton.Pressed += delegate (object sender, PressEventArgs args)
                    {
                        if (_styleButton.IsFlashing)
                        {
                            _styleButton.StopFlashing();

                            AudioManager.InterruptAllAudio();
                            StateManager.GoToState(2);
                        }
                    };

                    // Each option's OnSelected swaps its highlight sprite for the pressed image,
                    // clears the other two highlights and points CurrentBeatLoop at its own beat.
                    // Option 0 gives the club loop.
                    _chooseMusicType.Options[0].OnSelected += delegate (object sender, EventArgs args)
                    {
                        var o = sender as Option;
                        if (o != null)
                        {
                            ((IGraphic)o.Media).HighlightSprite = _stageGraphics.PressedStyleButton;
                            _chooseMusicType.StopFlashing();
                            _chooseMusicType.Options[1].Unhighlight();
                            _chooseMusicType.Options[2].Unhighlight();
                            o.Highlight();
                        }
                        _styleBeatLoopAudio.CurrentBeatLoop = _styleBeatLoopAudio.ClubBeatLoop;
                    };

                    _chooseMusicType.Options[1].OnSelected += delegate (object sender, EventArgs args)
                    {
                        var o = sender as Option;
                        if (o != null)
                        {
                            ((IGraphic)o.Media).HighlightSprite = _drumsetGraphics.PressedStyleButton;
                            _chooseMusicType.StopFlashing();
                            _chooseMusicType.Options[0].Unhighlight();
                            _chooseMusicType.Options[2].Unhighlight();
                            o.Highlight();
                        }
                        _styleBeatLoopAudio.CurrentBeatLoop = _styleBeatLoopAudio.RockBeatLoop;
                    };

                    _chooseMusicType.Options[2].OnSelected += delegate (object sender, EventArgs args)
                    {
                        var o = sender as Option;
                        if (o != null)
                        {
                            ((IGraphic)o.Media).HighlightSprite = _keyboardGraphics.PressedStyleButton;
                            _chooseMusicType.StopFlashing();
                            _chooseMusicType.Options[0].Unhighlight();
                            _chooseMusicType.Options[1].Unhighlight();
                            o.Highlight();
                        }
                        _styleBeatLoopAudio.CurrentBeatLoop = _styleBeatLoopAudio.UrbanBeatLoop;
                    };

                    // When a choice is made, the handler sets _style and moves to state 13 to
                    // preview the beat.
                    _chooseMusicType.OnDecisionMade += ChooseMusicTypeOnOnDecisionMade;

                    _chooseMusicType.Show();

                    break;

                case 3:
                    // After the first-ever run, this step does nothing and the flow goes straight
                    // to the prompt.
                    if (IsFirstTimeEver && !_afterFirstTime)
                    {
                        var lilyIntructions = InitializeAudioSequence(new[]
                            {
                                _lilyInstructionAudios.Instruction1,
                                _lilyInstructionAudios.Instruction2,
                                _lilyInstructionAudios.Instruction3,
                            }
                        );
                        StateManager.WaitFor(AudioManager.PlayInstruction(lilyIntructions));
                    }

                    break;

                case 4:
                    // The prompt is not waited on, so interaction 5 enables input while it plays.
                    // The options are enabled when its Stopped event arrives.
                    AudioManager.PlayInstruction(IsFirstTimeEver && !_afterFirstTime
                        ? _lilyInstructionAudios.Instruction4
                        : _lilyInstructionAudios.Instruction6);
                    break;

                case 5:
                    // Saving interaction 4 makes a timeout or the listen button replay the style
                    // prompt.
                    StartTimeOut(4, 15000);

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Confirms the style. It praises the choice, plays the instrument line once, disposes the
        /// style screen graphics and moves to the first entry.
        /// </summary>
        [State(2)]
        public void State2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    RestartTimeOut();
                    // Next(1, 3) picks suffix 1 or 2.
                    _lilyInstructionAudios.GoodChoice = InitializeAudio("Lily_GoodChoice" + RandomFactory.Next(1, 3));
                    _lilyInstructionAudios.Instruction7 = InitializeAudio("Lily_7");
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_lilyInstructionAudios.GoodChoice));
                break;

                    case 2:
                    // _canAddInstrumentHeard is never cleared, so after Play Again the line is
                    // skipped even on the first-ever run.
                    if (IsFirstTimeEver && !_canAddInstrumentHeard)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_lilyInstructionAudios.Instruction7));
                        _canAddInstrumentHeard = true;
                    }

                    break;

                case 3:
                    // The style screen graphics are freed here. The beat loops in
                    // _styleBeatLoopAudio are kept, because playback in state 10 uses
                    // CurrentBeatLoop.
                    _backgroundGraphics.Dispose();
                    _stageGraphics.Dispose();
                    _drumsetGraphics.Dispose();
                    _keyboardGraphics.Dispose();
                    _styleButton.Dispose();

                    break;

                case 4:
                    StateManager.GoToState(3);

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }

        /// <summary>
        /// Sets up one entry's scene. The first entry enters at interaction 0, while later entries
        /// enter at interaction 1 through GoToState(3, 1) and reuse the background, mouth and icon
        /// frame that case 0 made.
        /// </summary>
        [State(3)]
        public void State3()
        {

            switch (StateManager.Interaction)
            {
                case 0:
                    _lilyInstructionAudios.Instruction8 = InitializeAudio("Lily_8");
                    _lilyInstructionAudios.Instruction9 = InitializeAudio("Lily_9");

                    //Sets next scene's images to show
                    _backgroundGraphics.TargetPictureBackground = InitializeGraphic("targetpicturebackground");
                    _miscGraphics.MouthStill = InitializeGraphic("Mouth");
                    _miscGraphics.MouthFrame = InitializeGraphic("videomouth");
                    _miscGraphics.IconFrame = InitializeGraphic("targetpictureiconbox");
                    _iconPressed = -1;
                    break;

                case 1:
                    //sets incorrect audio
                    _incorrectSfxAudio = InitializeAudio("Incorrect_SFX", AudioType.SoundEffect);

                    // Sets the primary audio and graphics to populate the learning scenes
                    _currentScene.ExampleWord = InitializeAudio(_data.CurrentEntry.ExampleSoundFilename);
                    _currentScene.TargetWord = InitializeAudio(_data.CurrentEntry.LilyTargetAudioFilename);
                    _currentScene.DistractorWord1 = InitializeAudio(_data.CurrentEntry.Distractor1AudioFilename);
                    _currentScene.DistractorWord2 = InitializeAudio(_data.CurrentEntry.Distractor2AudioFilename);
                    _currentScene.LetterSound = InitializeAudio(_data.CurrentEntry.TargetSoundAudioFilename);
                    _currentScene.ExampleIcon = InitializeGraphic(_data.CurrentEntry.ExampleIconFilename);
                    _currentScene.TargetIcon = InitializeGraphic(_data.CurrentEntry.TargetIconFilename);
                    _currentScene.DistractorIcon1 = InitializeGraphic(_data.CurrentEntry.Distractor1IconFilename);
                    _currentScene.DistractorIcon2 = InitializeGraphic(_data.CurrentEntry.Distractor2IconFilename);
                    // Three new speaker buttons per entry. Scene.Dispose in state 5 frees the
                    // previous ones.
                    for (var i = 0; i < ICON_FRAME_COUNT; i++)
                    {
                        _currentScene.SpeakerButtons[i] = InitializeButtonSprite("speaker_button_on", "speaker_button_off", "speaker_button_mouse_down");
                    }
                    // The display letter is upper-cased in Entry and lower-cased here, so "S"
                    // shows as "s".
                    _targetLetter = InitializeText("");
                    _targetLetter.SetText(_data.CurrentEntry.TargetLetterToDisplay.ToLower());
                    _targetLetter.FontSize = 75;
                    _targetLetter.SetColor(Colors.White);

                    break;

                case 2:
                    _backgroundGraphics.TargetPictureBackground.Location = ORIGIN;
                    _miscGraphics.MouthFrame.Location = MOUTH_FRAME_LOC;
                    _miscGraphics.MouthStill.Location = MOUTH_STILL_LOC;
                    _miscGraphics.MouthStill.Width = 300;
                    _miscGraphics.MouthStill.Height = 230;

                    // The still mouth sits one layer above the frame, so it takes the taps while
                    // the frame shows the press highlight.
                    _miscGraphics.MouthStill.ZIndex = _miscGraphics.MouthFrame.ZIndex + 1;
                    // The first mouth tap runs the whole of state 4. State 4 interaction 3
                    // replaces this handler with MouthPressedAgainHandler.
                    _miscGraphics.MouthStill.Pressed += MouthPressedHandler;
                    _miscGraphics.MouthStill.PressBegan += delegate(object sender, PressEventArgs args)
                    {
                        _miscGraphics.MouthFrame.Highlight();
                    };
                    _miscGraphics.MouthStill.PressEnded += delegate(object sender, PressEventArgs args)
                    {
                        _miscGraphics.MouthFrame.Unhighlight();
                    };

                    _miscGraphics.IconFrame.Location = ICON_FRAME_LOC;

                    // Places sprites in the scene
                    _currentScene.ExampleIcon.Location = EXAMPLE_ICON_LOC;
                    // Pressing the example picture plays its word and highlights the frame around
                    // it.
                    _currentScene.ExampleIcon.PressBegan += delegate (object sender, PressEventArgs args)
                    {
                        _miscGraphics.IconFrame.Highlight();
                    };
                    _currentScene.ExampleIcon.PressEnded += delegate (object sender, PressEventArgs args)
                    {
                        _miscGraphics.IconFrame.Unhighlight();
                    };
                    _currentScene.ExampleIcon.Pressed += delegate (object sender, PressEventArgs args)
                    {
                        AudioManager.PlayInstruction(_currentScene.ExampleWord);
                    };
                    _currentScene.TargetIcon.PressBegan += delegate (object sender, PressEventArgs args)
                    {
                        _currentScene.TargetIcon.Highlight();
                    };
                    _currentScene.TargetIcon.PressEnded += delegate (object sender, PressEventArgs args)
                    {
                        _currentScene.TargetIcon.Unhighlight();
                    };
                    _currentScene.DistractorIcon1.PressBegan += delegate (object sender, PressEventArgs args)
                    {
                        _currentScene.DistractorIcon1.Highlight();
                    };
                    _currentScene.DistractorIcon1.PressEnded += delegate (object sender, PressEventArgs args)
                    {
                        _currentScene.DistractorIcon1.Unhighlight();
                    };
                    _currentScene.DistractorIcon2.PressBegan += delegate (object sender, PressEventArgs args)
                    {
                        _currentScene.DistractorIcon2.Highlight();
                    };
                    _currentScene.DistractorIcon2.PressEnded += delegate (object sender, PressEventArgs args)
                    {
                        _currentScene.DistractorIcon2.Unhighlight();
                    };
                    // Centres the letter on (705, 150). A letter 40 wide and 80 high is placed at
                    // (685, 110).
                    _targetLetter.Location = new Point(705 - _targetLetter.Width / 2, 150 - _targetLetter.Height / 2);
                    _targetLetter.PressBegan += delegate (object sender, PressEventArgs args)
                    {
                        _targetLetter.Highlight();
                    };
                    _targetLetter.PressEnded += delegate (object sender, PressEventArgs args)
                    {
                        _targetLetter.Unhighlight();
                    };
                    _targetLetter.Pressed += delegate (object sender, PressEventArgs args)
                    {
                        AudioManager.PlayInstruction(_currentScene.LetterSound);
                    };

                    //Stores the letter for the playback
                    _targetLetters[_data.CurrentEntryIndex] = _targetLetter;

                    // Sets up the first decision
                    _chooseCorrectSound = new Decision(
                        new[]
                        {
                            new Option(this, _currentScene.TargetIcon, ICON_FRAME_LOCS[0], null,
                                _currentScene.TargetWord, false, true, false),
                            new Option(this, _currentScene.DistractorIcon1, ICON_FRAME_LOCS[1], null,
                                    _currentScene.DistractorWord1, false, false, false),
                            new Option(this, _currentScene.DistractorIcon2, ICON_FRAME_LOCS[2], null,
                                _currentScene.DistractorWord2, false, false, false),
                        }, RandomFactory, null);


                    // Each overlay is sized to the target icon and set as the highlight sprite of
                    // the option at the same index. This is done before Shuffle, so an overlay
                    // stays with its option wherever Shuffle places it.
                    for (var i = 0; i < ICON_FRAME_COUNT; i++)
                    {
                        _currentScene.BlueOverlay[i] = InitializeGraphic("blank_icon");
                        _currentScene.BlueOverlay[i].SetColor(BLUE);
                        _currentScene.BlueOverlay[i].Width = _currentScene.TargetIcon.Width;
                        _currentScene.BlueOverlay[i].Height = _currentScene.TargetIcon.Height;
                        _currentScene.BlueOverlay[i].Opacity = 0.25;
                        ((IGraphic)_chooseCorrectSound.Options[i].Media).HighlightSprite = _currentScene.BlueOverlay[i];
                    }
                    
                    // The decision is disabled and the timeout is reset at once, so a second tap
                    // cannot make another choice while the feedback plays.
                    _chooseCorrectSound.OnDecisionMade += delegate(object sender, EventArgs args)
                    {
                        var o = sender as Option;
                        _chooseCorrectSound.Disable();
                        RestartTimeOut();
                        if (o != null)
                        {
                            // The chosen option's index drives the branching in state 11. It is
                            // reset to -1 in state 3 on each new entry.
                            _iconPressed = o.Index;
                            AudioManager.InterruptAllAudio();
                            if (!o.IsCorrect)
                            {
                                _clickedCorrect = false;
                                o.Gray();
                            }
                            else
                            {
                                _clickedCorrect = true;
                            }
                        }
                        // Every choice goes through state 11 first, so the incorrect sound and the
                        // word audio play before the reward or booster states.
                        StateManager.GoToState(11);
                    };

                    // Shuffle runs after the overlays and handlers are attached, so it reorders
                    // options that are already complete.
                    _chooseCorrectSound.Shuffle();
                    _chooseCorrectSound.Show();

                    _backgroundGraphics.TargetPictureBackground.Visible = true;
                    _miscGraphics.Show();
                    // The copy of i gives each handler its own index. Without it, every speaker
                    // would read the final value 3 and go past the three options.
                    for (var i = 0; i < ICON_FRAME_COUNT; i++)
                    {
                        var index = i;
                        _currentScene.SpeakerButtons[i].Pressed += delegate (object sender, PressEventArgs args)
                        {
                            AudioManager.PlayInstruction(_chooseCorrectSound.Options[index].RollOverAudio);
                        };
                        _currentScene.SpeakerButtons[i].Location = SPEAKER_BUTTON_LOCS[i];
                    }
                    break;
                case 3:
                    // The how-it-works line is played only on the first entry of a first-ever run,
                    // and only once.
                    if (_data.CurrentEntryIndex == 0)
                    {
                        if (IsFirstTimeEver && !_heresHowItWorksHeard)
                        {
                            StateManager.WaitFor(AudioManager.PlayInstruction(_lilyInstructionAudios.Instruction8));
                            _heresHowItWorksHeard = true;
                        }
                    }

                    break;

                case 4:
                    // The first entry waits on the mouth prompt before input is enabled. Otherwise
                    // the prompt plays without waiting, and interaction 5 enables the mouth while
                    // it speaks.
                    if (_data.CurrentEntryIndex == 0 && !_hasClickedOnMouth)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_lilyInstructionAudios.Instruction9));
                        _hasClickedOnMouth = true;
                    }
                    else
                    {
                        AudioManager.PlayInstruction(_lilyInstructionAudios.Instruction9);
                    }

                    break;

                case 5:

                    // A replay of interaction 4 repeats the mouth prompt.
                    _miscGraphics.MouthStill.Enable();
                    StartTimeOut(4, 15000);

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Runs after a mouth tap. It spells the letter, plays the mouth video, says the sound and
        /// the example word, records the child, gives the first-time hints, then prompts for the
        /// picture choice and waits.
        /// </summary>
        [State(4)]
        public void State4()
        {

            switch (StateManager.Interaction)
            {
                case 0:
                    _chooseCorrectSound.StopFlashing();

                    // The video name is built from the entry, for example "S_Sun".
                    _targetVideo.Target = InitializeVideo(_data.CurrentEntry.PhonemeVideoName);

                    _lilyInstructionAudios.Instruction10 = InitializeAudio("Lily_10");

                    // These hint clips are loaded only on the first entry of a first-ever run.
                    // Cases 9 and 10 test the same entry and first-time conditions, and each adds
                    // its own one-shot flag.
                    if (_data.CurrentEntryIndex == 0 && IsFirstTimeEver && !_afterFirstTime)
                    {
                        _lilyInstructionAudios.Instruction11 = InitializeAudio("Lily_11_Tablet");
                        _lilyInstructionAudios.Instruction12 = InitializeAudio("Lily_12");
                    }
                    _lilyInstructionAudios.Instruction13 = InitializeAudio("Lily_13_Tablet");

                    _letterNames = InitializeAudioSequence();
                    // Each displayed character is spelled aloud. Audio names are "letter" plus the
                    // character, such as "letterS" for "S", and a repeated letter uses the same
                    // clip again.
                    foreach (var c in _data.CurrentEntry.TargetLetterToDisplay)
                    {
                        _letterAudios[c] = InitializeAudio("letter" + c);
                        _letterNames.Audios.Add(_letterAudios[c]);
                    }
                    // The ends-with line is loaded only for "X". Case 11 uses the same test to
                    // choose between Instruction14 and Instruction13.
                    if (_data.CurrentEntry.TargetLetterToDisplay == "X")
                    {
                        _lilyInstructionAudios.Instruction14 = InitializeAudio("Lily_14");
                    }
                    break; 

                case 1:
                    // The video sits just above the still mouth image, at the same position and
                    // size, so it looks like the mouth is moving.
                    _targetVideo.Target.ZIndex = _miscGraphics.MouthStill.ZIndex + 1;
                    _targetVideo.Target.Location = _miscGraphics.MouthStill.Location;
                    _targetVideo.Target.Width = _miscGraphics.MouthStill.Width;
                    _targetVideo.Target.Height = _miscGraphics.MouthStill.Height;
                    _targetVideo.Target.Visible = true;
                    // When the video ends, it is hidden and the mouth is enabled again, so a
                    // further tap can replay it.
                    _targetVideo.Target.Finished += delegate(object sender, EventArgs args)
                    {
                        _miscGraphics.MouthStill.Enable();
                        _targetVideo.Target.Visible = false;
                    };

                    // The icon frame and the letter stay highlighted while the letter names are
                    // spoken. Case 3 removes the highlight.
                    _miscGraphics.IconFrame.Highlight();
                    _targetLetter.Highlight();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letterNames));
                    break;

                case 2:
                    StateManager.WaitFor(_targetVideo.Target.Play());
                    break;

                case 3:
                    // From now on, a tap on the mouth replays the video through state 14 instead
                    // of restarting the whole state 4 sequence.
                    _miscGraphics.MouthStill.Pressed -= MouthPressedHandler;
                    _miscGraphics.MouthStill.Pressed += MouthPressedAgainHandler;
                    _miscGraphics.IconFrame.Unhighlight();
                    _targetLetter.Unhighlight();

                    break;

                case 4:
                    var aud = InitializeAudioSequence();
                    aud.Audios.Add(_lilyInstructionAudios.Instruction10);
                    aud.Audios.Add(_currentScene.LetterSound);
                    // This pair plays through Play rather than PlayInstruction.
                    StateManager.WaitFor(AudioManager.Play(aud));
                    break;

                case 5:
                    StateManager.WaitFor(Delay(500));
                    break;

                case 6:
                    // Recording starts in the same step as the example word. The take named
                    // "TargetWord" runs from the start of the word through the 2000 ms pause and
                    // is stopped in case 8.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_currentScene.ExampleWord));
                    RecordingManager.Start("TargetWord");
                    break;

                case 7:
                    StateManager.WaitFor(Delay(2000));
                    break;

                case 8:
                    RecordingManager.Stop();
                    break;

                case 9:
                    // The mouth frame flashes during this hint, and case 10 stops the flash.
                    if (_data.CurrentEntryIndex == 0 && IsFirstTimeEver && !_mouthHeard)
                    {
                        _miscGraphics.MouthFrame.StartFlashing();
                        StateManager.WaitFor(AudioManager.PlayInstruction(_lilyInstructionAudios.Instruction12));
                        _mouthHeard = true;
                    }

                    break;

                case 10:
                    _miscGraphics.MouthFrame.StopFlashing();

                    if (_data.CurrentEntryIndex == 0 && IsFirstTimeEver && !_speakersSuggested)
                    {
                        // The speakers flash during the speaker hint, and case 11 stops them.
                        foreach (IButtonSprite speaker in _currentScene.SpeakerButtons)
                        {
                            speaker.StartFlashing();
                        }
                        StateManager.WaitFor(AudioManager.PlayInstruction(_lilyInstructionAudios.Instruction11));
                        _speakersSuggested = true;
                    }

                    break;

                case 11:
                    foreach (IButtonSprite speaker in _currentScene.SpeakerButtons)
                    {
                        speaker.StopFlashing();
                    }

                    // The options flash while the choose prompt and the letter sound play. Case 12
                    // stops the flash.
                    _chooseCorrectSound.StartFlashing();

                    var aud2 = InitializeAudioSequence();
                    aud2.Audios.Add(_data.CurrentEntry.TargetLetterToDisplay == "X"
                        ? _lilyInstructionAudios.Instruction14
                        : _lilyInstructionAudios.Instruction13);
                    aud2.Audios.Add(_currentScene.LetterSound);

                    StateManager.WaitFor(AudioManager.PlayInstruction(aud2));

                    break;

                case 12:
                    _chooseCorrectSound.StopFlashing();


                    break;

                // Every tappable item is enabled here. Saving interaction 10 means a replay runs
                // cases 10 to 13 again, so after the first time it repeats only the choose prompt.
                case 13:
                    _miscGraphics.MouthStill.Enable();
                    _currentScene.ExampleIcon.Enable();
                    _targetLetter.Enable();
                    _chooseCorrectSound.Enable();
                    foreach (var speaker in _currentScene.SpeakerButtons)
                    {
                        speaker.Enable();
                    }
                    StartTimeOut(10, 15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Rewards a correct pick. It records mastery for the entry and then unlocks an instrument,
        /// moves to the next entry or goes to playback.
        /// </summary>
        [State(5)]
        public void State5()
        {

            switch (StateManager.Interaction)
            {
                case 0:
                    RestartTimeOut();
                    // Next(1, 7) picks a reward suffix from 1 to 6.
                    _lilyInstructionAudios.Reward = InitializeAudio("Lily_Reward_" + RandomFactory.Next(1, 7));
                    break;

                case 1:
                    // Only the correct option stays on screen while the reward plays.
                    _chooseCorrectSound.HideIncorrectOptions();
                    AudioManager.InterruptAllAudio();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_lilyInstructionAudios.Reward));
                    // Booster bits are given only on the first run. Blue is for the first try,
                    // yellow for the second, and green for any later try.
                    if (_timesPlayed == 0)
                    {
                        switch (_chooseCorrectSound.Attempts)
                        {
                            case 1:
                                RewardManager.AddBoosterBit(BoosterBitColor.Blue);
                                break;
                            case 2:
                                RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
                                break;
                            default:
                                RewardManager.AddBoosterBit(BoosterBitColor.Green);
                                break;
                        }
                    }

                    break;

                case 2:
                    // Attempts counts every choice made on this decision, so a value of 1 means
                    // correct on the first try.
                    var correctOnFirstAttempt = _chooseCorrectSound.Attempts == 1;

                    // TargetSound is stored upper-cased in Entry, so the lower-casing here gives
                    // keys such as "s_phoneme".
                    var phonemeKeyString = _data.CurrentEntry.TargetSound.ToLower();
                    
                    // The mastery key for the "k" sound is stored as "c" in data set 6 only, so
                    // that set's result is saved under "c_phoneme". Every other set keeps the
                    // lower-cased target sound, for example "K" becomes "k_phoneme".
                    if (phonemeKeyString == "k" && DataSet == 6)
                    {
                        phonemeKeyString = "c";
                    }

                    // Only the first result for a phoneme is kept. A repeat of the same phoneme in
                    // one run cannot overwrite it, and Play Again adds nothing because the
                    // dictionary is never cleared.
                    if (!_masteryData.ContainsKey(phonemeKeyString + "_phoneme"))
                    {
                        _masteryData.Add(phonemeKeyString + "_phoneme", correctOnFirstAttempt);
                    }
                    
                    // The entry's pictures, speakers, overlays and video are freed. The letter is
                    // only hidden, because _targetLetters still holds it for playback.
                    _currentScene.Dispose();
                    _targetVideo.Dispose();
                    _targetLetter.Visible = false;

                    // Only a first-try answer unlocks an instrument through state 8. Any later
                    // correct answer skips the music screen and goes straight to the next entry,
                    // or to playback after the last one.
                    if (_chooseCorrectSound.Attempts == 1)
                    {
                        _correctlyChosen[_data.CurrentEntryIndex] = true;
                    
                        StateManager.GoToState(8);
                    }
                    else
                    {
                        if (_data.HasMoreEntries())
                        {
                            _data.AdvanceEntry();
                            // Interaction 1 reloads the entry media and skips the one-time loads
                            // in case 0.
                            StateManager.GoToState(3, 1);
                        }
                        else
                        {
                            StateManager.GoToState(9);
                        }
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }

        /// <summary>
        /// Explains a wrong first pick. The chosen word is spoken and compared with the target
        /// sound, and then the child is prompted to pick again.
        /// </summary>
        [State(6)]
        public void State6()
        {

            switch (StateManager.Interaction)
            {
                case 0:
                    var targetPosition = "Begins";
                    // Outside the "X" case the two audio names use different words. The result is
                    // "Booster_4_Begins" and "Booster_7_Starts_Tablet".
                    var startsBeginsString = "Starts";
                    // The prefix is stripped from the wrong answer's audio name to get its word,
                    // so "Lily_Sun" becomes "Sun". By default the distractor's sound file is its
                    // first letter, here "S".
                    var distractorWord = _chooseCorrectSound.PreviousResponse.RollOverAudio.AudioName.Replace("Lily_", "");
                    var distractorSoundFilename = distractorWord[0] + "";

                    // For a target shown as "X" the sound comes at the end of the word. The last
                    // letter is used instead, and both phrase variants switch to "Ends".
                    if (_data.CurrentEntry.TargetLetterToDisplay == "X")
                    {
                        targetPosition = "Ends";
                        startsBeginsString = "Ends";
                        // For an "X" target with a wrong pick of "Lily_Box", the word is "Box" and
                        // the sound file becomes "x".
                        distractorSoundFilename = distractorWord[distractorWord.Length - 1] + "";
                    }
                    else
                    {
                        // The first two letters are checked for a digraph. "Chair" gives "ch", so
                        // the "Booster_CH" audio is used rather than "Booster_C". Only the non-X
                        // branch reaches here, and a word shorter than two characters would throw.
                        var digraph = _data.CurrentEntry.TargetLetterToDisplay != "X" ? distractorWord.Substring(0, 2).ToLower() : distractorWord.Substring(distractorWord.Length - 3, 2).ToLower();
                        switch (digraph)
                        {
                            case "ch":
                                distractorSoundFilename = "CH";
                                break;
                            case "qu":
                                distractorSoundFilename = "KW";
                                break;
                            case "sh":
                                distractorSoundFilename = "SH";
                                break;
                            case "th":
                                distractorSoundFilename = "TH";
                                break;
                            case "wh":
                                distractorSoundFilename = "WH";
                                break;
                        }
                    }

                    // Next(1, 3) picks Incorrect variant 1 or 2. With the word "Sun", the
                    // distractor clips are "Booster_Sun" and "Booster_S".
                    _boosterInstructionAudios.Incorrect = InitializeAudio("Booster_3_Incorrect" + RandomFactory.Next(1, 3));
                    _boosterInstructionAudios.Instruction4 = InitializeAudio("Booster_4_" + targetPosition);
                    _boosterInstructionAudios.Instruction6 = InitializeAudio("Booster_6");
                    _boosterInstructionAudios.Instruction7 = InitializeAudio("Booster_7_" + startsBeginsString + "_Tablet");
                    _boosterInstructionAudios.Distractor = InitializeAudio("Booster_" + distractorWord);
                    _boosterInstructionAudios.DistractorSound = InitializeAudio("Booster_" + distractorSoundFilename);
                    _boosterInstructionAudios.TargetSound = InitializeAudio("Booster_" + _data.CurrentEntry.TargetSound);
                    // The example clip keeps its name with the prefix swapped, so "Lily_Sun"
                    // becomes "Booster_Sun".
                    _boosterInstructionAudios.ExampleWord = InitializeAudio(_data.CurrentEntry.ExampleSoundFilename.Replace("Lily_", "Booster_"));
                    break;
                
                // The order runs: the incorrect line, the picked word, the position line, the
                // picked word's sound, Instruction6, the target sound and the example word. Each
                // clip waits for the one before.
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_boosterInstructionAudios.Incorrect));

                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_boosterInstructionAudios.Distractor));

                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_boosterInstructionAudios.Instruction4));
                    break;

                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_boosterInstructionAudios.DistractorSound));

                    break;

                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_boosterInstructionAudios.Instruction6));

                    break;

                case 6:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_boosterInstructionAudios.TargetSound));

                    break;

                case 7:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_boosterInstructionAudios.ExampleWord));

                    break;

                // The options flash while the try-again prompt and the target sound play.
                case 8:
                    _chooseCorrectSound.StartFlashing();

                    var aud = InitializeAudioSequence();
                    aud.Audios.Add(_boosterInstructionAudios.Instruction7);
                    aud.Audios.Add(_boosterInstructionAudios.TargetSound);

                    StateManager.WaitFor(AudioManager.PlayInstruction(aud));

                    break;

                case 9:
                    _chooseCorrectSound.StopFlashing();
                    _chooseCorrectSound.Enable();
                    
                    // A replay of interaction 8 repeats the flashing prompt.
                    StartTimeOut(8, 15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The short retry after a later wrong pick. It plays one prompt and enables the choice
        /// again.
        /// </summary>
        [State(7)]
        public void State7()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _boosterInstructionAudios.Instruction8 = InitializeAudio("Booster_8");

                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_boosterInstructionAudios.Instruction8));


                    break;

                case 2:
                    _chooseCorrectSound.Enable();

                    // Saving interaction 1 replays Booster_8, which starts the correct option's
                    // highlight through AudioManager_AudioStarted.
                    StartTimeOut(1, 15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Unlocks the instrument for the current entry. It picks a random track in the chosen
        /// style, shows the music selection screen with the instrument and green light, plays the
        /// instrument lines and waits for a tap that leads to state 12.
        /// </summary>
        [State(8)]
        public void State8()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The entry scene is hidden rather than disposed. State 9 disposes the mouth
                    // and frames.
                    _miscGraphics.Hide();
                    _targetLetter.Visible = false;
                    _chooseCorrectSound.Hide();
                    break;

                case 1:
                    _lilyInstructionAudios.Instruction100 = InitializeAudio("Lily_100_Tablet");
                    _lilyInstructionAudios.Instruction101 = InitializeAudio("Lily_101_Tablet");

                    // The entry index doubles as the instrument, so entry 0 is Backing, 1 is
                    // BassLine, 2 is Perc and 3 is Lead. A data set with more than four entries
                    // would give an undefined Instrument value and fall outside _trackSelections.
                    var instrument = (Instrument)_data.CurrentEntryIndex;
                    var instrumentString = instrument.ToString();
                    // Next(4) + 1 gives a track number from 1 to 4. With the Rock style and entry
                    // 1, the asset name becomes "Rock_bassline3".
                    var randomTrackForStyle = RandomFactory.Next(4) + 1;
                    // A value of -1 marks an instrument that was not earned. Playback, the grayed
                    // icons and the feedback choice all read this array.
                    _trackSelections[_data.CurrentEntryIndex] = randomTrackForStyle;
                    // The track is loaded as a sound effect so that it can later play alongside
                    // the beat. State 12 plays this one clip alone.
                    _styleInstrumentAudio[_data.CurrentEntryIndex] = InitializeAudio(_style + "_" + instrumentString.ToLower() + randomTrackForStyle, AudioType.SoundEffect);
                    switch (instrument)
                    {
                        // Each Instrument value has its own instruction line, so entry 0 says the
                        // keyboard line.
                        case Instrument.Backing:
                            _lilyInstructionAudios.MainInstrument = InitializeAudio("Lily_Keyboard_Tablet");
                            break;
                        case Instrument.BassLine:
                            _lilyInstructionAudios.MainInstrument = InitializeAudio("Lily_Guitar_Tablet");
                            break;
                        case Instrument.Perc:
                            _lilyInstructionAudios.MainInstrument = InitializeAudio("Lily_Drum_Tablet");
                            break;
                        case Instrument.Lead:
                            _lilyInstructionAudios.MainInstrument = InitializeAudio("Lily_Piano_Tablet");
                            break;
                    }

                    // The music selection screen and its green light handler are built once per
                    // pass through the entries. They are kept across entries and disposed in state
                    // 9.
                    if (!_musicSelectionLoaded)
                    {
                        _musicSelection = new MusicSelection
                        {
                            MusicSelectionBackground =
                            InitializeGraphic("MusicSelectionBackground"),
                            EqualizerBar =
                                InitializeGraphic("EqualizerBar"),
                            GreenLighting =
                                {
                                    Lighting = InitializeGraphic("EqualizerGreenLightDimmed"),
                                    HighlightedLighting = InitializeGraphic("EqualizerGreenLight"),
                                }
                        };

                        // Pressing the light shows its brighter image through the highlight
                        // sprite.
                        _musicSelection.GreenLighting.Lighting.HighlightSprite =
                            _musicSelection.GreenLighting.HighlightedLighting;
                        // The green light and the large instrument both lead to state 12. This
                        // handler is attached once, because the screen is built once.
                        _musicSelection.GreenLighting.Lighting.Pressed += delegate (object sender, PressEventArgs args)
                        {
                            StateManager.GoToState(12);
                        };
                        _musicSelectionLoaded = true;
                    }

                    // The graphic name is the enum name plus "Instrument", for example
                    // "PercInstrument". A fresh graphic is made each entry, because state 12
                    // disposes it.
                    _mainInstrument.InstrumentType = InitializeGraphic(instrument + "Instrument");
                    // The instrument icons are created once and then only regrayed for each entry.
                    // State 9 builds them if no entry was correct on the first try.
                    if (!_instrumentIconsLoaded)
                    {
                        InitInstrumentIcons();
                        _instrumentIconsLoaded = true;
                    }

                    break;

                case 2:
                    _musicSelection.MusicSelectionBackground.Visible = true;
                    _musicSelection.MusicSelectionBackground.Location = ORIGIN;
                    _musicSelection.EqualizerBar.Visible = true;
                    _musicSelection.EqualizerBar.Location = EQUALIZER_BAR_LOC;
                    _musicSelection.GreenLighting.Lighting.ZIndex = BUTTON_LAYER;
                    _musicSelection.GreenLighting.Lighting.Visible = true;
                    _musicSelection.GreenLighting.Lighting.Location = EQUALIZER_LIGHT_LOC;

                    _mainInstrument.InstrumentType.Visible = true;
                    _mainInstrument.InstrumentType.Location = INSTRUMENT_LOCS[_data.CurrentEntryIndex];

                    // Called on every entry, so each newly earned instrument is ungrayed as soon
                    // as it is earned.
                    PlaceInstrumentIcons();

                    // These handlers go on the new graphic for this entry, so they are not stacked
                    // on an earlier one.
                    _mainInstrument.InstrumentType.PressBegan += delegate (object sender, PressEventArgs args)
                    {
                        _mainInstrument.InstrumentType.Highlight();
                    };

                    _mainInstrument.InstrumentType.PressEnded += delegate (object sender, PressEventArgs args)
                    {
                        _mainInstrument.InstrumentType.Unhighlight();
                    };
                    _mainInstrument.InstrumentType.Pressed += delegate (object sender, PressEventArgs args)
                    {
                        StateManager.GoToState(12);
                    };

                    _mainInstrument.InstrumentType.Enable();
                    _musicSelection.GreenLighting.Lighting.Enable();

                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_lilyInstructionAudios.Instruction100));

                    break;

                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_lilyInstructionAudios.MainInstrument));

                    break;

                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_lilyInstructionAudios.Instruction101));

                    break;

                case 6:
                    // A replay of interaction 5 repeats Instruction101 and then starts the wait
                    // again.
                    StartTimeOut(5, 15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Builds the playback screen. It frees the entry screens, shows the instrument icons,
        /// plays the playback lines and enables the on button, which starts state 10.
        /// </summary>
        [State(9)]
        public void State9()
        {

            switch (StateManager.Interaction)
            {
                case 0:
                    RestartTimeOut();
                    // The selection screen exists only if some entry was correct on the first try.
                    if (_musicSelectionLoaded)
                    {
                        _musicSelection.Dispose();
                        _musicSelectionLoaded = false;
                    }
                    _backgroundGraphics.Dispose();
                    _currentScene.Dispose();
                    _miscGraphics.Dispose();
                    
                    break;

                case 1:
                    _playbackGraphics.PlaybackBackground = InitializeGraphic("PlaybackBackground");
                    _playbackGraphics.OnButton = InitializeButtonSprite("PlaybackOnButton", null, "PlaybackOnButtonHighlight");

                    // When no instrument was earned, the icons are built here and all stay grayed,
                    // because every slot of _trackSelections is -1.
                    if (_instrumentIconsLoaded)
                    {
                        _instrumentGraphics.Show();
                    }
                    else
                    {
                        InitInstrumentIcons();
                        PlaceInstrumentIcons();
                        _instrumentIconsLoaded = true;
                    }
                    
                    // The button disables itself and resets the timeout, so one press starts
                    // playback once.
                    _playbackGraphics.OnButton.Pressed += delegate (object sender, PressEventArgs args)
                    {
                        RestartTimeOut();
                        _playbackGraphics.OnButton.Disable();
                        AudioManager.InterruptAllAudio();
                        StateManager.GoToState(10);
                    };

                    _lilyInstructionAudios.Instruction17 = InitializeAudio("Lily_17");
                    _lilyInstructionAudios.Instruction18 = InitializeAudio("Lily_18");
                    break;

                case 2:
                    _playbackGraphics.PlaybackBackground.Location = ORIGIN;
                    _playbackGraphics.OnButton.Location = PLAYBACK_BUTTON_LOC;

                    StateManager.WaitFor(AudioManager.PlayInstruction(_lilyInstructionAudios.Instruction17));

                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_lilyInstructionAudios.Instruction18));


                    break;
                case 4:
                    _playbackGraphics.OnButton.Enable();

                    // A replay of interaction 3 repeats Instruction18, which flashes the on button
                    // in state 9.
                    StartTimeOut(3, 15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }

        /// <summary>
        /// The final playback. Four chants play in turn over the style beat and the earned tracks
        /// while each entry's letter and icon appear on cue, then mastery is saved, feedback plays
        /// and the nav bar offers Play Again or moving on.
        /// </summary>
        [State(10)]
        public void State10()
        {

            switch (StateManager.Interaction)
            {
                case 0:
                    // One chant per entry, for entries 0 to 3. This needs at least four entries in
                    // _data.
                    for (var i = 0; i < _chantAudials.Count; i++)
                    {
                        _chantAudials[i] = InitializeAudio(_data.Entries[i].ChantAudioFilename);
                    }
                    _lilyInstructionAudios.Instruction19 = InitializeAudio("Lily_19");
                    _lilyInstructionAudios.Instruction20 = InitializeAudio("Lily_20");
                    // Feedback depends on how many instruments were earned on the first try. Two
                    // or more earns a "Lily_CoolMusic" line with a suffix from 1 to 4, and fewer
                    // earns "Lily_TryHarder1", because Next(1, 2) can only return 1.
                    int count = _trackSelections.Count(i => i > -1);
                    _lilyInstructionAudios.Feedback = count >= 2 ? InitializeAudio("Lily_CoolMusic" + RandomFactory.Next(1, 5)) : InitializeAudio("Lily_TryHarder" + RandomFactory.Next(1, 2));

                    // The instrument tracks are loaded again from the saved track numbers. This is
                    // needed because State 12 disposed the per-entry instrument graphics, and the
                    // list of loops has to match _trackSelections.
                    for (var i = 0; i < _trackSelections.Length; i++)
                    {
                        if (_trackSelections[i] != -1)
                        {
                            var j = ((Instrument)i).ToString();
                            _styleInstrumentAudio[i] = InitializeAudio(_style + "_" + j.ToLower() + _trackSelections[i], AudioType.SoundEffect);
                        }
                    }

                    // One icon box holds each chant icon. The box is hidden until interaction 5.
                    _playbackGraphics.PlaybackIconBox = InitializeGraphic("PlaybackIconBox");
                    _playbackGraphics.PlaybackIconBox.Location = FRAME_LOCS[1];
                    _playbackGraphics.PlaybackIconBox.Visible = false;
                    for (var i = 0; i < _iconGraphics.Count; i++)
                    {
                        // Each chant icon is created inside PlaybackIconBox, so ORIGIN and
                        // ICON_REGPOINT place it relative to the box.
                        _iconGraphics[i] = InitializeGraphic(_data.Entries[i].ChantImageFilename, _playbackGraphics.PlaybackIconBox);
                        _iconGraphics[i].Visible = false;
                        _iconGraphics[i].Location = ORIGIN;
                        _iconGraphics[i].RegPoint = ICON_REGPOINT;
                        _iconGraphics[i].ZIndex = BUTTON_LAYER;
                    }
                    // The bar row is rebuilt at the final location. The old bars would stay at the
                    // state 1 position.
                    _eq.Dispose();
                    _eq = new Equalizer(this, FINAL_EQUALIZER_LOC);
                    break;
                case 1:
                    // Each stored letter starts hidden at the first letter position. Interaction 4
                    // reveals it.
                    for (var i = 0; i < TARGET_LETTER_COUNT; i++)
                    {
                        var tgt = _targetLetters[i];
                        tgt.Location = LETTER_LOCS[0];
                        tgt.Visible = false;
                    }

                    break;
                case 2:
                    _playbackGraphics.OnButton.Highlight();
                    // DisplayAtLocation(0) reads FINAL_EQUALIZER_LOC, whose Y the constructor
                    // already used, so the bars stay where they are.
                    _eq.DisplayAtLocation(0);
                    _eq.Visible = true;
                    _equalizerTimer.Start();
                    break;

                case 3:
                    // The chant, the beat loop and every earned track start together, and the
                    // chant index moves through entries 0 to 3. The loops restart on each of the
                    // four passes through interactions 3 to 9.
                    AudioManager.PlayInstruction(_chantAudials[_chantsPlayed]);
                    // The beat and the tracks play at half volume under the chant.
                    AudioManager.PlaySfx(_styleBeatLoopAudio.CurrentBeatLoop, 0.5f);
                    for (var i = 0; i < _trackSelections.Length; i++)
                    {
                        if (_trackSelections[i] != -1)
                        {
                            AudioManager.PlaySfx(_styleInstrumentAudio[i], 0.5f);
                        }
                    }
                    break;
                case 4:
                    _targetLetters[_chantsPlayed].Visible = true;
                    _targetLetters[_chantsPlayed].ZIndex = BUTTON_LAYER;
                    // The five CHANT_DELAYS are applied in turn across interactions 4 to 8, adding
                    // up to 4119 ms per chant. Changing one value moves the letter and icon cues
                    // against the chant audio.
                    StateManager.WaitFor(Delay(CHANT_DELAYS[0]));

                    break;

                case 5:
                    _playbackGraphics.PlaybackIconBox.Visible = true;
                    _iconGraphics[_chantsPlayed].Visible = true;
                    StateManager.WaitFor(Delay(CHANT_DELAYS[1]));

                    break;

                case 6:
                    _playbackGraphics.PlaybackIconBox.Visible = false;
                    _targetLetters[_chantsPlayed].Location = LETTER_LOCS[1];
                    StateManager.WaitFor(Delay(CHANT_DELAYS[2]));

                    break;

                case 7:
                    _targetLetters[_chantsPlayed].Location = LETTER_LOCS[2];
                    StateManager.WaitFor(Delay(CHANT_DELAYS[3]));

                    break;

                case 8:
                    _playbackGraphics.PlaybackIconBox.Location = FRAME_LOCS[1];
                    _playbackGraphics.PlaybackIconBox.Visible = true;
                    StateManager.WaitFor(Delay(CHANT_DELAYS[4]));

                    break;

                
                case 9:
                    _targetLetters[_chantsPlayed].Visible = false;
                    _playbackGraphics.PlaybackIconBox.Visible = false;
                    _iconGraphics[_chantsPlayed].Visible = false;

                    // This loops back to interaction 3 until four chants have played, matching
                    // TARGET_LETTER_COUNT and the four slots of _chantAudials and _iconGraphics.
                    _chantsPlayed++;
                    if (_chantsPlayed < 4)
                    {
                        // With four chants, interactions 3 to 9 run four times, and _chantsPlayed
                        // ends at 4.
                        StateManager.GoToInteraction(3);
                    }

                    break;

                case 10:
                    // Stops the chant and the looping beat and tracks together.
                    AudioManager.InterruptAllAudio();
                    _playbackGraphics.OnButton.Unhighlight();
                    _equalizerTimer.Stop();

                    _eq.Visible = false;
                    StateManager.WaitFor(Delay(COMPLETION_DELAY));

                    // Mastery scores are saved only on the first pass. After Play Again,
                    // _afterFirstTime is true and replays record nothing.
                    if (!_afterFirstTime)
                    {
                        SetMasteryScoresData(_masteryData);
                    }

                    break;

                case 11:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_lilyInstructionAudios.Feedback));

                    break;
                case 12:
                    // The nav buttons are enabled but do not flash yet. Interactions 14 and 15
                    // flash each button in turn.
                    NavBar.EnableButton(NavBarButton.PlayAgain, false);
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    StateManager.WaitFor(Delay(COMPLETION_DELAY));
                    break;

                case 13:
                    // A replay of interaction 13 goes through the button hints again.
                    StartTimeOut(13, 15000);
                    NavBar.LegacyShow(false, false);
                    break;

                case 14:
                    NavBar.StartFlashing(NavBarButton.PlayAgain);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_lilyInstructionAudios.Instruction19));
                    break;

                case 15:
                    NavBar.StopFlashing(NavBarButton.PlayAgain);
                    NavBar.StartFlashing(NavBarButton.LetsGo);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_lilyInstructionAudios.Instruction20));
                    break;

                case 16:
                    NavBar.StopFlashing(NavBarButton.LetsGo);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Handles a pick from _chooseCorrectSound. It plays the incorrect sound on a wrong pick,
        /// says the target word on a correct one, and then branches to the reward, the explanation
        /// or the retry.
        /// </summary>
        [State(11)]
        public void State11()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    if (!_clickedCorrect)
                    {
                        // The sound waits to finish before the branch in interaction 1.
                        StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfxAudio, 0.5f));
                    }
                    break;

                case 1:
                    _chooseCorrectSound.StopFlashing();
                    // After Shuffle, index 0 still seems to be the target option, because the
                    // correct flag was set on the first Option and State 11 routes index 0 to the
                    // reward. An index of -1, meaning no choice, goes back to state 3, interaction
                    // 10.
                    switch (_iconPressed)
                    {
                        case 0:
                            // A correct pick hears its word before the reward in state 5. Wrong
                            // picks say nothing here, because state 6 speaks the picked word.
                            StateManager.WaitFor(AudioManager.PlayInstruction(_currentScene.TargetWord));
                            break;
                        case 1:
                        case 2:

                            break;
                        default:
                            StateManager.GoToState(3, 10);
                            break;
                    }

                    break;

                case 2:
                    switch (_iconPressed)
                    {
                        case 0:
                            StateManager.GoToState(5);
                            break;
                        case 1:
                        case 2:
                            // A wrong first pick gets the full explanation in state 6. A wrong
                            // pick after that gets only the short retry prompt in state 7.
                            StateManager.GoToState(_chooseCorrectSound.Attempts == 1 ? 6 : 7);
                            break;
                        default:
                            StateManager.GoToState(3, 10);
                            break;
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }


        /// <summary>
        /// Plays the unlocked track once with the equalizer running, then clears the music screen
        /// and moves on.
        /// </summary>
        [State(12)]
        public void State12()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    if (_mainInstrument.InstrumentType != null)
                    {
                        _mainInstrument.InstrumentType.Disable();
                    }
                    _musicSelection.GreenLighting.Lighting.Disable();
                    _mainInstrument.InstrumentType.Highlight();
                    _musicSelection.GreenLighting.Lighting.Highlight();
                    // The timer redraws the bars every 100 ms while the track plays, and
                    // interaction 2 stops it.
                    _equalizerTimer.Start();

                    _eq.Visible = true;
                    _eq.DisplayAtLocation(0);
                    // The still instrument and the green light lead both to this state. The chosen
                    // track plays once with the equalizer running before the activity moves to the
                    // next entry.
                    break;

                case 1:
                    // The track plays through PlayInstruction so that the step can wait until it
                    // ends.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_styleInstrumentAudio[_data.CurrentEntryIndex]));

                    break;
                case 2:
                    _mainInstrument.InstrumentType.Unhighlight();
                    _musicSelection.GreenLighting.Lighting.Unhighlight();
                    _equalizerTimer.Stop();
                    _eq.Visible = false;
                    
                    _musicSelection.Hide();
                    _instrumentGraphics.Hide();
                    // Only the large instrument is freed. The music selection screen is hidden and
                    // reused for the next earned instrument.
                    _mainInstrument.Dispose();

                    if (_data.HasMoreEntries())
                    {
                        _data.AdvanceEntry();
                        // Interaction 1 of state 3 loads the next entry's media.
                        StateManager.GoToState(3, 1);
                    }
                    else
                    {
                        StateManager.GoToState(9);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }

        /// <summary>
        /// Previews the chosen style's beat. Interactions 1 to 9 have no case, so the state stays
        /// in the default branch until the beat's Stopped event jumps to interaction 10, which
        /// makes the style button flash as a confirm button.
        /// </summary>
        [State(13)]
        public void State13()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _styleButton.StopFlashing();
                    _styleButton.Disable();
                    // The chosen style's beat plays as a preview. When it stops, interaction 10
                    // lets the child confirm through the style button.
                    _currBeatAudio = _styleBeatLoopAudio.CurrentBeatLoop;
                    // CurrBeatAudioOnStopped unsubscribes itself, so each preview moves the state
                    // only once.
                    _currBeatAudio.Stopped += CurrBeatAudioOnStopped;
                    AudioManager.Play(_currBeatAudio);
                    break;
                case 10:
                    _styleButton.StartFlashing();
                    _styleButton.Enable();
                    break;
                case 11:
                    // The playback prompt plays without waiting, and interaction 12 starts the
                    // wait at the same time.
                    AudioManager.PlayInstruction(_lilyInstructionAudios.Instruction18);
                    break;
                case 12:
                    // A replay of interaction 11 repeats the prompt with the style button still
                    // flashing.
                    StartTimeOut(11, 15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }

        /// <summary>
        /// Replays the mouth video after the first one. It then returns to state 4 interaction 12,
        /// which stops the options flashing and enables the scene again.
        /// </summary>
        [State(14)]
        public void State14()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _targetVideo.Target.Visible = true;
                    break;

                case 1:
                    AudioManager.InterruptAllAudio();
                    StateManager.WaitFor(_targetVideo.Target.Play());
                    break;

                case 2:
                    StateManager.GoToState(4, 12);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region Handlers


        /// <summary>
        /// The first mouth tap on an entry. It cuts audio, blocks further taps and runs all of
        /// state 4.
        /// </summary>
        private void MouthPressedHandler(object s, PressEventArgs e)
        {
            AudioManager.InterruptAllAudio();
            _miscGraphics.MouthStill.Disable();
            RestartTimeOut();
            StateManager.GoToState(4);          
        }

        /// <summary>
        /// A later mouth tap, set in state 4 interaction 3. It replays only the video through state
        /// 14.
        /// </summary>
        private void MouthPressedAgainHandler(object s, PressEventArgs e)
        {
            AudioManager.InterruptAllAudio();
            _miscGraphics.MouthStill.Disable();
            RestartTimeOut();
            StateManager.GoToState(14);
        }

        /// <summary>
        /// Runs when the style preview ends. It jumps state 13 to interaction 10.
        /// </summary>
        private void CurrBeatAudioOnStopped(object sender, AudioEventArgs audioEventArgs)
        {
            _currBeatAudio.Stopped -= CurrBeatAudioOnStopped;
            StateManager.GoToInteraction(10);
        }

        /// <summary>
        /// Runs when a style option is chosen. It records the style and restarts the preview in
        /// state 13, even when a preview is already playing.
        /// </summary>
        private void ChooseMusicTypeOnOnDecisionMade(object sender, EventArgs args)
        {
            // Unsubscribing stops a preview that was interrupted by a new choice from moving this
            // state on to interaction 10.
            if (_currBeatAudio != null)
            {
                _currBeatAudio.Stopped -= CurrBeatAudioOnStopped;
            }
            var o = sender as Option;
            if (o != null)
            {
                // The option index maps to Style, so 0 is Club, 1 is Rock and 2 is Urban. This
                // matches the order of the beat loops given to the options.
                _style = (Style)o.Index;
            }
            // The earlier preview is cut off before state 13 starts the new one.
            AudioManager.InterruptAllAudio();
                        
            StateManager.GoToState(13);
        }


        #endregion

        #region Loads

        /// <summary>
        /// Builds a new set of four icons in Instrument order and replaces the previous
        /// InstrumentGraphics object. Callers set _instrumentIconsLoaded so this runs once per run.
        /// </summary>
        private void InitInstrumentIcons()
        {
            _instrumentGraphics = new InstrumentGraphics();
            _instrumentGraphics[0].InstrumentType = InitializeGraphic("BackingIcon");
            _instrumentGraphics[1].InstrumentType = InitializeGraphic("BassLineIcon");
            _instrumentGraphics[2].InstrumentType = InitializeGraphic("PercIcon");
            _instrumentGraphics[3].InstrumentType = InitializeGraphic("LeadIcon");
            for (var i = 0; i < INSTRUMENT_CHOICE_COUNT; i++)
            {
                _instrumentGraphics[i].InstrumentType.ZIndex = BUTTON_LAYER;
            }
        }

        /// <summary>
        /// Places, shows and regrays all four icons from _trackSelections. With {2, -1, 4, -1},
        /// Backing and Perc are ungrayed and BassLine and Lead stay gray.
        /// </summary>
        private void PlaceInstrumentIcons()
        {
            // All icons start grayed, and only instruments with a chosen track are ungrayed.
            for (var i = 0; i < INSTRUMENT_CHOICE_COUNT; i++)
            {
                _instrumentGraphics[i].InstrumentType.Visible = true;
                _instrumentGraphics[i].InstrumentType.Location = INSTRUMENT_ICON_LOCS[i];
                _instrumentGraphics[i].InstrumentType.Gray();
            }
            for (var j = 0; j < INSTRUMENT_CHOICE_COUNT; j++)
            {
                if (_trackSelections[j] != -1)
                {
                    _instrumentGraphics[j].InstrumentType.Ungray();
                }
            }
        }

        #endregion

        #region Data

        /// <summary>
        /// The entries of one data set, loaded at once, with a cursor that the states move forward.
        /// </summary>
        private class MeetThePhonemeDataSet
        {
            public Entry[] Entries;
            private readonly int _dataSetNumber;

            public MeetThePhonemeDataSet(int dataSetNumber)
            {
                _dataSetNumber = dataSetNumber;
                LoadDataSetEntries();
            }

            public Entry CurrentEntry
            {
                // Reads the entry at the cursor. The cursor is not bounds-checked here.
                get { return Entries[CurrentEntryIndex]; }
            }

            public int CurrentEntryIndex { get; private set; }

            /// <summary>
            /// No bounds check. Callers test HasMoreEntries first.
            /// </summary>
            public void AdvanceEntry()
            {
                CurrentEntryIndex++;
            }

            public bool HasMoreEntries()
            {
                // This is true while a later entry exists. With 4 entries it turns false once the
                // index reaches 3.
                return CurrentEntryIndex + 1 < Entries.Length;
            }

            public void Reset()
            {
                // Play Again moves back to the first entry. The entries are not loaded again.
                CurrentEntryIndex = 0;
            }

            private void LoadDataSetEntries()
            {
                // The array size comes from the provider's count for this data set. Each field of
                // entry i is then read with (data set, i).
                Entries = new Entry[_dataProvider.GetEntryCountForDataSet(_dataSetNumber)];
                for (var i = 0; i < Entries.Length; i++)
                {
                    var target = _dataProvider.GetTarget(_dataSetNumber, i);
                    var targetLetterToDisplay = _dataProvider.GetTargetLetterToDisplay(_dataSetNumber, i);
                    var targetSound = _dataProvider.GetTargetSound(_dataSetNumber, i);
                    var distractor1IconFilename = _dataProvider.GetDistractor1IconFilename(_dataSetNumber, i);
                    var distractor2IconFilename = _dataProvider.GetDistractor2IconFilename(_dataSetNumber, i);
                    var exampleIconFilename = _dataProvider.GetExampleIconFilename(_dataSetNumber, i);
                    var exampleForBubble = _dataProvider.GetExampleForBubble(_dataSetNumber, i);
                    var chantName = _dataProvider.GetChantName(_dataSetNumber, i);
                    Entries[i] = new Entry(target, targetLetterToDisplay, targetSound, distractor1IconFilename,
                        distractor2IconFilename, exampleIconFilename, exampleForBubble, chantName);
                }
            }
        }

        /// <summary>
        /// One entry's names, normalised on construction. File names and words are capitalised, and
        /// the sound and display letter are upper-cased, so the derived names below are consistent.
        /// </summary>
        private class Entry
        {
            private readonly string _chantName;
            private readonly string _exampleIconFilename;
            private readonly string _exampleForBubble;
            private readonly string _target;
            private readonly string _targetSound;
            private readonly string _targetLetterToDisplay;
            private readonly string _distractor1IconFilename;
            private readonly string _distractor2IconFilename;

            public Entry(string target, string targetLetterToDisplay, string targetSound, string distractor1IconFilename,
                string distractor2IconFilename, string exampleIconFilename, string exampleForBubble, string chantName)
            {
                _exampleIconFilename = Capitalize(exampleIconFilename);
                _exampleForBubble = Capitalize(exampleForBubble);
                _target = Capitalize(target);
                _targetSound = targetSound.ToUpper();
                _targetLetterToDisplay = targetLetterToDisplay.ToUpper();
                _distractor1IconFilename = Capitalize(distractor1IconFilename);
                _distractor2IconFilename = Capitalize(distractor2IconFilename);
                _chantName = Capitalize(chantName);
            }

            public string ChantImageFilename
            {
                get { return _chantName; }
            }

            public string ChantAudioFilename
            {
                // The chant name "Sun" gives the audio "Sun_Chant" and the image "Sun".
                get { return _chantName + "_Chant"; }
            }

            public string ExampleIconFilename
            {
                get { return _exampleIconFilename; }
            }

            public string TargetLetterToDisplay
            {
                get { return _targetLetterToDisplay; }
            }

            public string TargetSoundAudioFilename
            {
                // The target sound "S" gives "Lily_S".
                get { return "Lily_" + _targetSound; }
            }

            public string TargetSound
            {
                get { return _targetSound; }
            }

            public string TargetIconFilename
            {
                get { return _target; }
            }

            public string LilyTargetAudioFilename
            {
                get { return "Lily_" + _target; }
            }

            public string Distractor1IconFilename
            {
                get { return _distractor1IconFilename; }
            }

            public string Distractor1AudioFilename
            {
                // The distractor audio reuses the capitalised icon name with the prefix added, for
                // example "Lily_Box".
                get { return "Lily_" + _distractor1IconFilename; }
            }

            public string Distractor2IconFilename
            {
                get { return _distractor2IconFilename; }
            }

            public string Distractor2AudioFilename
            {
                get { return "Lily_" + _distractor2IconFilename; }
            }

            public string PhonemeVideoName
            {
                // The video name is the upper-cased sound plus the capitalized example word, for
                // example "S_Sun".
                get { return _targetSound + "_" + _exampleForBubble; }
            }

            public string ExampleSoundFilename
            {
                get { return "Lily_" + _exampleForBubble; }
            }

            private static string Capitalize(string str)
            {
                // Only the first character is upper-cased, so "sun" becomes "Sun". An empty string
                // would throw.
                return str.Substring(0, 1).ToUpper() + str.Substring(1);
            }
        }

        #endregion

        #region Various Media Fields

        #region Backgrounds

        /// <summary>
        /// Holds the style screen and entry scene backgrounds. Dispose clears each field after
        /// freeing it, so a second call skips them.
        /// </summary>
        private class BackgroundGraphics
        {
            public IGraphic StylesBackground;
            public IGraphic TargetPictureBackground;

            public void Dispose()
            {
                if (StylesBackground != null)
                {
                    StylesBackground.Dispose();
                    StylesBackground = null;
                }
                if (TargetPictureBackground != null)
                {
                    TargetPictureBackground.Dispose();
                    TargetPictureBackground = null;
                }
            }
        }
        #endregion

        #region Stage 1 Graphics
        /// <summary>
        /// The mouth still, the mouth frame and the example icon frame. Show and Hide require all
        /// three loaded, which state 3 interaction 0 does.
        /// </summary>
        protected class MiscGraphics
        {
            public IGraphic IconFrame;
            public IGraphic MouthFrame;
            public IGraphic MouthStill;

            public void Show()
            {
                IconFrame.Visible = true;
                MouthFrame.Visible = true;
                MouthStill.Visible = true;
            }

            public void Hide()
            {
                IconFrame.Visible = false;
                MouthFrame.Visible = false;
                MouthStill.Visible = false;
            }

            public void Dispose()
            {
                if (IconFrame != null)
                {
                    IconFrame.Dispose();
                    IconFrame = null;
                }

                if (MouthFrame != null)
                {
                    MouthFrame.Dispose();
                    MouthFrame = null;
                }

                if (MouthStill != null)
                {
                    MouthStill.Dispose();
                    MouthStill = null;
                }
            }
        }

        /// <summary>
        /// One style option's plain, pressed and rollover images. State 2 frees all three.
        /// </summary>
        private class StyleGraphics
        {
            public IGraphic StyleButton;
            public IGraphic PressedStyleButton;
            public IGraphic HighlightedStyleButton;

            public void Dispose()
            {
                if (StyleButton != null)
                {
                    StyleButton.Dispose();
                    StyleButton = null;
                }

                if (PressedStyleButton != null)
                {
                    PressedStyleButton.Dispose();
                    PressedStyleButton = null;
                }

                if (HighlightedStyleButton != null)
                {
                    HighlightedStyleButton.Dispose();
                    HighlightedStyleButton = null;
                }
            }
        }
        #endregion

        #region Stage 3 Graphics

        /// <summary>
        /// The playback screen's background, on button and chant icon box. Play Again frees them.
        /// </summary>
        protected class PlaybackGraphics
        {
            public IGraphic PlaybackBackground;
            public IButtonSprite OnButton;
            public IGraphic PlaybackIconBox;

            public void Dispose()
            {
                if (PlaybackBackground != null)
                {
                    PlaybackBackground.Dispose();
                    PlaybackBackground = null;
                }

                if (OnButton != null)
                {
                    OnButton.Dispose();
                    OnButton = null;
                }

                if (PlaybackIconBox != null)
                {
                    PlaybackIconBox.Dispose();
                    PlaybackIconBox = null;
                }
            }
        }

        /// <summary>
        /// Four instrument slots in Instrument order. Dispose frees each slot's graphics but keeps
        /// the slot objects, so Show and Hide find nothing to change after it.
        /// </summary>
        protected class InstrumentGraphics
        {
            private readonly InstrumentGraphic[] _instruments;

            public InstrumentGraphics()
            {
                // Each slot starts as an empty InstrumentGraphic, so the indexer never returns
                // null for indexes 0 to 3.
                _instruments = new InstrumentGraphic[4];
                for (var i = 0; i < 4; i++)
                {
                    _instruments[i] = new InstrumentGraphic();
                }
            }


            public InstrumentGraphic this[int index]
            {
                get { return _instruments[index]; }
                set { _instruments[index] = value; }
            }

            public void Show()
            {
                foreach (var instrument in _instruments.Where(instrument => instrument.InstrumentType != null))
                {
                    instrument.InstrumentType.Visible = true;
                }
            }

            public void Hide()
            {
                foreach (var instrument in _instruments.Where(instrument => instrument.InstrumentType != null))
                {
                    instrument.InstrumentType.Visible = false;
                }
            }

            public void Dispose()
            {
                foreach (var instrument in _instruments.Where(instrument => instrument != null))
                {
                    instrument.Dispose(); 
                }
            }
        }

        /// <summary>
        /// Holds one instrument's graphic. Dispose frees it and sets the field to null.
        /// </summary>
        protected class InstrumentGraphic
        {
            public IGraphic InstrumentType;
            public IGraphic DimmedInstrument;

            public void Dispose()
            {
                if (InstrumentType != null)
                {
                    InstrumentType.Dispose();
                    InstrumentType = null;
                }

                if (DimmedInstrument != null)
                {
                    DimmedInstrument.Dispose();
                    DimmedInstrument = null;
                }
            }
        }
        #endregion
        #endregion

        #region Various Audio Fields

        #region Secondary Fields

        #region Booster Instructions
        /// <summary>
        /// The explanation clips for states 6 and 7, reloaded on each visit.
        /// </summary>
        private class BoosterInstructionAudios
        {
            public IAudio Incorrect;
            public IAudio Instruction4;
            public IAudio Instruction6;
            public IAudio Instruction7;
            public IAudio Instruction8;
            public IAudio Distractor;
            public IAudio DistractorSound;
            public IAudio TargetSound;
            public IAudio ExampleWord;
        }
        #endregion

        #region Letters

        /// <summary>
        /// One letter per entry, sized by TARGET_LETTER_COUNT. Dispose frees the letters but leaves
        /// them in their slots, and state 3 replaces them as entries run again.
        /// </summary>
        private class TargetLettersText
        {
            private readonly IText[] _targetLetters;

            public TargetLettersText()
            {
                _targetLetters = new IText[TARGET_LETTER_COUNT];
            }

            public IText this[int index]
            {
                get { return _targetLetters[index]; }
                set { _targetLetters[index] = value; }
            }

            public void Dispose()
            {
                foreach (var icon in _targetLetters.Where(icon => icon != null))
                {
                    icon.Dispose();
                }
            }
        }

        #endregion

        #endregion

        #region Style Audios

        /// <summary>
        /// CurrentBeatLoop points at one of the three loops, not at a separate clip, so playback
        /// uses the same clip that was loaded in state 1.
        /// </summary>
        private class StyleBeatLoopAudio
        {
            public IAudio CurrentBeatLoop;
            public IAudio ClubBeatLoop;
            public IAudio RockBeatLoop;
            public IAudio UrbanBeatLoop;
        }

        #endregion

        #region Student Instruction Audios

        /// <summary>
        /// The chosen track per Instrument index. State 8 fills one slot per earned entry, and
        /// state 10 reloads them.
        /// </summary>
        private class StyleInstrumentAudio
        {
            private readonly IAudio[] _instruments;

            public StyleInstrumentAudio()
            {
                _instruments = new IAudio[4];
            }

            public IAudio this[int index]
            {
                get { return _instruments[index]; }
                set { _instruments[index] = value; }
            }
        }

        #endregion

        #region Lily Instructions

        /// <summary>
        /// Instruction clips, loaded by the state that plays them. Some slots are loaded only on
        /// the first-ever run.
        /// </summary>
        private class LilyInstructionAudios
        {
            public IAudio Instruction1;
            public IAudio Instruction2;
            public IAudio Instruction3;
            public IAudio Instruction4;
            public IAudio Instruction6;
            public IAudio Instruction7;

            public IAudio Instruction8;
            public IAudio Instruction9;
            public IAudio Instruction10;
            public IAudio Instruction11;
            public IAudio Instruction12;
            public IAudio Instruction13;
            public IAudio Instruction14;
            public IAudio Instruction100;
            public IAudio Instruction101;
            public IAudio Instruction17;
            public IAudio Instruction18;
            public IAudio Instruction19;
            public IAudio Instruction20;
            public IAudio MainInstrument;
            public IAudio GoodChoice;
            public IAudio Feedback;
            public IAudio Reward;
        }

        #endregion

        #region Chant Audios

        /// <summary>
        /// A fixed four chant slots, filled in state 10 from entries 0 to 3.
        /// </summary>
        private class ChantAudios
        {
            private readonly IAudio[] _chants;
            private readonly int _count;

            public ChantAudios()
            {
                _count = 4;
                _chants = new IAudio[_count];
            }

            public int Count
            {
                get { return _count; }
            }

            public IAudio this[int index]
            {
                get { return _chants[index]; }
                set { _chants[index] = value; }
            }

            public void Dispose()
            {
                if (_chants == null)
                {
                    return;
                }
                foreach (var chant in _chants.Where(chant => chant != null))
                {
                    chant.Dispose();
                }
            }
        }

        #endregion

        #region Letter Audios

        /// <summary>
        /// Letter clips keyed by character. Setting a key that already exists replaces its clip, so
        /// a repeated letter in a word keeps one entry.
        /// </summary>
        private class LetterAudios
        {
            private readonly Dictionary<char, IAudio> _letterAudioDictionary;

            public LetterAudios()
            {
                _letterAudioDictionary = new Dictionary<char, IAudio>();
            }

            public IAudio this[char letter]
            {
                get { return _letterAudioDictionary[letter]; }
                set { _letterAudioDictionary[letter] = value; }
            }

            public void Dispose()
            {
                if (_letterAudioDictionary == null)
                {
                    return;
                }
                // The clips are disposed and then the dictionary is cleared, so a later call finds
                // it empty.
                foreach (IAudio avr in _letterAudioDictionary.Keys.Select(key => _letterAudioDictionary[key]))
                {
                    avr.Dispose();
                }
                _letterAudioDictionary.Clear();
            }
        }

        #endregion

        #endregion

        #region Items

        /// <summary>
        /// The value is the entry index, and the name, lower-cased, is part of each track's asset
        /// name.
        /// </summary>
        private enum Instrument
        {
            Backing,
            BassLine,
            Perc,
            Lead
        }

        /// <summary>
        /// The value is the style option index, and the name starts each track name, for example
        /// "Club_backing2".
        /// </summary>
        private enum Style
        {
            Club,
            Rock,
            Urban,
        }

        #region Target

        /// <summary>
        /// Holds one entry's mouth video. Dispose frees it but keeps the reference, and state 4
        /// interaction 0 assigns a new video for each entry.
        /// </summary>
        private class TargetVideo
        {
            public IVideo Target;

            public void Dispose()
            {
                if (Target != null)
                {
                    Target.Dispose();
                }
            }
        }

        #endregion

        #region MusicSelectionNouns

        /// <summary>
        /// One entry's pictures, speakers, overlays and word clips. A single Scene is reused for
        /// every entry: Dispose frees the graphics, and state 3 interaction 1 loads the next ones.
        /// </summary>
        protected class Scene
        {
            public IGraphic ExampleIcon;
            public IGraphic TargetIcon;
            public IGraphic DistractorIcon1;
            public IGraphic DistractorIcon2;
            public readonly IButtonSprite[] SpeakerButtons;
            public readonly IGraphic[] BlueOverlay;

            public IAudio ExampleWord;
            public IAudio TargetWord;
            public IAudio DistractorWord1;
            public IAudio DistractorWord2;
            public IAudio LetterSound;

            public Scene()
            {
                // Only three overlays are filled, one per icon frame. The fourth slot stays null,
                // and Dispose skips it.
                BlueOverlay = new IGraphic[4];
                SpeakerButtons = new IButtonSprite[3];
            }

            public void Dispose()
            {
                if (ExampleIcon != null)
                {
                    ExampleIcon.Dispose();
                    ExampleIcon = null;
                }
                if (TargetIcon != null)
                {
                    TargetIcon.Dispose();
                    TargetIcon = null;
                }
                if (DistractorIcon1 != null)
                {
                    DistractorIcon1.Dispose();
                    DistractorIcon1 = null;
                }
                if (DistractorIcon2 != null)
                {
                    DistractorIcon2.Dispose();
                    DistractorIcon2 = null;
                }

                foreach (var blueOverlay in BlueOverlay.Where(blueOverlay => blueOverlay != null))
                {
                    blueOverlay.Dispose();
                }
                foreach (var speakerButton in SpeakerButtons.Where(speakerButton => speakerButton != null))
                {
                    speakerButton.Dispose();
                }
            }
        }

        #endregion

        #region Equalizer

        /// <summary>
        /// A row of 20 bar graphics. BarsToShow sets how many from the left are visible.
        /// </summary>
        private class Equalizer
        {
            private const int BAR_COUNT = 20;
            private const int BAR_DISTANCE = 15;
            private const int BAR_WIDTH = 8;

            private readonly Point[] _locations;
            private readonly IGraphic[] _bars;
            private int _barsToShow;

            public int BarsToShow
            {
                get { return _barsToShow; }
                // Each value redraws the bars. Setting 5 shows bars 0 to 4 and hides the rest.
                set
                {
                    // The value is capped at BAR_COUNT and then redrawn at once. Only a negative
                    // value would show no bars without being clamped.
                    _barsToShow = value > BAR_COUNT ? BAR_COUNT : value;
                    Visible = true;
                }
            }

            public bool Visible
            {
                // Set-only. Every bar is hidden first, then false stops there, and true shows the
                // first _barsToShow bars.
                set
                {
                    foreach (var bar in _bars)
                    {
                        bar.Visible = false;
                    }
                    if (!value)
                    {
                        return;
                    }
                    for (var i = 0; i < _barsToShow; i++)
                    {
                        _bars[i].Visible = true;
                    }
                }
            }

            public Equalizer(Activity activity, Point[] locations)
            {
                _locations = locations;
                _bars = new IGraphic[BAR_COUNT];

                var startX = locations[0].X;
                var y = locations[0].Y;
                for (var i = 0; i < BAR_COUNT; i++)
                {
                    _bars[i] = activity.InitializeGraphic("VolumeLine");
                    // The bars are 23 px apart, the gap plus the width. With a start X of 235, bar
                    // 19 sits at X 672.
                    _bars[i].Location = new Point(startX + (BAR_DISTANCE + BAR_WIDTH) * i, y);
                    _bars[i].Visible = false;
                    _bars[i].ZIndex = 100;
                }
                // Starts with no bars, so showing the row before the timer runs shows nothing.
                _barsToShow = 0;
            }

            /// <summary>
            /// Only the Y position changes, taken from the chosen entry of the locations. X stays
            /// where the constructor placed it.
            /// </summary>
            public void DisplayAtLocation(int index)
            {
                foreach (var bar in _bars)
                {
                    bar.Location = new Point(bar.Location.X, _locations[index].Y);
                }
            }

            /// <summary>
            /// Frees all the bar graphics. A new Equalizer is needed to show bars again.
            /// </summary>
            public void Dispose()
            {
                foreach (var bar in _bars.Where(bar => bar != null))
                {
                    bar.Dispose();
                }
            }
        }

        #endregion

        #region MusicSelections

        /// <summary>
        /// The green light's dim and bright images, freed together.
        /// </summary>
        private class LightButton
        {
            public IGraphic Lighting;
            public IGraphic HighlightedLighting;

            public void Dispose()
            {
                if (Lighting != null)
                {
                    Lighting.Dispose();
                    Lighting = null;
                }
                if (HighlightedLighting != null)
                {
                    HighlightedLighting.Dispose();
                    HighlightedLighting = null;
                }
            }
        }

        /// <summary>
        /// The music selection screen, shared by every earned instrument in a run.
        /// </summary>
        private class MusicSelection
        {
            public IGraphic MusicSelectionBackground;
            public IGraphic EqualizerBar;
            public LightButton GreenLighting;

            /// <summary>
            /// The constructor creates GreenLighting. State 8's nested initializer, which has no
            /// new, sets the images on this object rather than replacing it.
            /// </summary>
            public MusicSelection()
            {
                GreenLighting = new LightButton();
            }

            public void Hide()
            {
                if (MusicSelectionBackground != null)
                {
                    MusicSelectionBackground.Visible = false;
                }
                if (EqualizerBar != null)
                {
                    EqualizerBar.Visible = false;
                }
                if (GreenLighting != null)
                {
                    // Only the dim image is hidden, because the bright one shows only as its
                    // highlight sprite.
                    GreenLighting.Lighting.Visible = false;
                }
            }

            public void Dispose()
            {
                if (MusicSelectionBackground != null)
                {
                    MusicSelectionBackground.Dispose();
                    MusicSelectionBackground = null;
                }
                if (EqualizerBar != null)
                {
                    EqualizerBar.Dispose();
                    EqualizerBar = null;
                }
                if (GreenLighting != null)
                {
                    GreenLighting.Dispose();
                    GreenLighting = null;
                }
            }
        }
        #endregion

        /// <summary>
        /// The four chant icons, filled in state 10 from entries 0 to 3.
        /// </summary>
        private class IconGraphics
        {
            private readonly IGraphic[] _icons;
            private readonly int _count;

            public IconGraphics()
            {
                _count = 4;
                _icons = new IGraphic[_count];
            }

            public int Count
            {
                get { return _count; }
            }

            public IGraphic this[int index]
            {
                get { return _icons[index]; }
                set { _icons[index] = value; }
            }

            public void Dispose()
            {
                foreach (var icon in _icons.Where(icon => icon != null))
                {
                    icon.Dispose();
                }
            }
        }

        #endregion
    }
}
