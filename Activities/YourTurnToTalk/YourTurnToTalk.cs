/*
 * Runs a speech-practice activity: the child watches an intro, then records a phrase from the
 * selected data set, hears it played back, and can retake it once before moving to the next
 * phrase. Each [State] method is a switch on StateManager.Interaction that steps through numbered
 * interactions. Steps that pass media to StateManager.WaitFor pace the sequence, and the default
 * case calls RepeatInteraction, so a state idles until a button, the record timer or the nav bar
 * calls GoToState. The states run Intro → SetupRecorder → WaitForRecord → Record → Playback →
 * Outro, and Outro loops back to SetupRecorder for a retake or for the next phrase. The shared
 * fields _currentPhrase, _numRecordingsCurrentPhrase and _videoSegments choose the recording name
 * and the closing instructions, and LetsGo gathers the data set's recordings and stores them.
 */
namespace Imagine.Activities.YourTurnToTalk
{
    using QuaviTix;
    using QuaviTix.Effects;
    using Interface;
    using Interface.Attributes;
    using Interface.Enum;
    using Interface.Event;
    using Interface.Factory;
    using Interface.Framework;
    using Interface.Manager;
    using Interface.Media;
    using Interface.Sprites;
    using Interface.Static;
    using System.Collections.Generic;

    [ActivityVisibility(ReleaseLevel.Qualified, ReleaseVisibility.Released)]
    [ProductFeature(Product.ArticulationArcade)]
    public class YourTurnToTalk : Activity
    {
        /// <summary>
        /// Background and recorder are created once in Introduction and kept for the whole
        /// activity; SetupRecorder hides them and Outro shows them again.
        /// </summary>
        private IGraphic _background;
        private IGraphic _recorder;
        private IGraphic _recorderBackground;
        private IGraphic _stillShot;
        private IGraphic _screen;
        private IGraphic _recordHighlight;
        private IGraphic _stopHighlight;
        private IGraphic _introGraphic;

        /// <summary>
        /// Instruction clips are loaded by the state that first plays them; _instruct6 is rebuilt
        /// on every WaitForRecord entry so that it names the current phrase.
        /// </summary>
        private Interface.Media.AudioSequence _instruct1;
        private Interface.Media.AudioSequence _repeatInstruct;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private Interface.Media.AudioSequence _instruct6;
        private IAudio _instruct7;
        private IAudio _instruct9;
        private Interface.Media.AudioSequence _instruct10;
        private IAudio _instruct11;
        private IAudio _introMusic;
        private Interface.Media.AudioSequence _instruct12;

        /// <summary>
        /// Record, stop and reels animations are created anew on each SetupRecorder entry and
        /// disposed in Outro, so they are null before the first pass and disposed between passes.
        /// </summary>
        private IAnimation _recordButton;
        private IAnimation _stopButton;
        private IAnimation _reels;
        private IAnimation _mikeStop;
        private IGraphic _wavFormGraphic;
        private IMicVisualizer _micVisualizer;
        /// <summary>
        /// Set once the RecordButtonPressed handler has been detached; Outro clears it again when a
        /// retake is allowed.
        /// </summary>
        private bool _recordBool;
        private IVideo _video;

        /// <summary>
        /// One row per data set, indexed by DataSet - 1; each entry is both a phrase and the name
        /// under which its recording is saved and fetched.
        /// </summary>
        private string[][] _videoSegments;
        private string _currentRecordingName;
        /// <summary>
        /// 1-based phrase index, used as "phrase{n}" for audio and as _currentPhrase - 1 into the
        /// data set's row.
        /// </summary>
        private int _currentPhrase;
        /// <summary>
        /// Phrase count for the current data set, filled in during the intro; Outro compares
        /// _currentPhrase against it to decide between MoveOn and LetsGo.
        /// </summary>
        private int _numPhrases;
        /// <summary>
        /// Completed takes for the current phrase; at 2 Outro stops offering a retake, and
        /// OnMoveOnButton resets it to 0.
        /// </summary>
        private int _numRecordingsCurrentPhrase;
        /// <summary>
        /// Makes the record/stop teaching steps in SetupRecorder play only on the first pass
        /// through that state.
        /// </summary>
        private bool _firstTimeInState2;

        /// <summary>
        /// Caps each recording; a new timer is created on every Record entry.
        /// </summary>
        private IActivityTimer _recordTimer;

        /// <summary>
        /// Animation frame that shows the record button held down.
        /// </summary>
        private const int DEPRESSEDFRAME = 2;

        /// <summary>
        /// State numbers also appear as literals in ResetState, so renumbering them means updating
        /// that switch too.
        /// </summary>
        protected const int Intro_State = 1;
        protected const int SetupRecorder_State = 2;
        protected const int WaitForRecord_State = 3;
        protected const int Record_State = 4;
        protected const int Playback_State = 5;
        protected const int Outro_State = 6;

        // for testing
        protected IGraphic test_recorder
        { get { return _recorder; } }
        protected IAnimation test_recordButton
        { get { return _recordButton; } }
        protected IAnimation test_stopButton
        { get { return _stopButton; } }

        /// <summary>
        /// Initializer.    
        /// </summary>
        /// <param name="dependencies">The dependency container for this activity.</param>
        public YourTurnToTalk(ActivityDependencies dependencies)
            : base(dependencies) { }

        /// <summary>
        /// Fills the phrase table and resets the counters before any state runs.
        /// </summary>
        protected override void Init()
        {
            // The video segments of all the data sets for this activity 

            _videoSegments = new string[][]
            {
                new string[] { "hello", "goodbye" },                                    // 0
                new string[] { "comeHere" },                                            // 1
                new string[] { "whatIsThis" },                                          // 2
                new string[] { "please", "thankYou", "youreWelcome" },                  // 3
                new string[] { "whatsYourName" },                                       // 4
                new string[] { "whereIsIt", "hereItIs" },                               // 5
                new string[] { "iLikeIt", "iDontLikeIt" },                              // 6
                new string[] { "iDontUnderstand" },                                     // 7
                new string[] { "itsYourTurn" },                                         // 8
                new string[] { "excuseMe", "imSorry" },                                 // 9
                new string[] { "whatDoYouWantToDo" },                                   // 10
                new string[] { "howsTheWeather" },                                      // 11
                new string[] { "whereAreYouGoing" },                                    // 12
                new string[] { "howAreYou" },                                           // 13
                new string[] { "whatHappensNext" },                                     // 14
            };

            // Starts at phrase 1 because the index is 1-based; _numPhrases stays 0 until
            // Introduction reads the data set.
            _currentPhrase = 1;
            _numPhrases = 0;
            _numRecordingsCurrentPhrase = 0;
            _firstTimeInState2 = true;
        }

        [State(Intro_State)]
        public void Introduction()
        {
            switch (StateManager.Interaction)
            {
                case 0: // Load assets for introduction
                    _introGraphic = InitializeGraphic("YTTSplashScreen");
                    _introMusic = InitializeAudio("IntroAudio", AudioType.MetaData);

                    break;

                // Shows the splash at the origin and holds the next step until the intro music
                // ends.
                case 1:
                    _introGraphic.Location = new Point(0, 0);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_introMusic, false));

                    break;

                case 2: // Intro audio completed; load main screen assets
                    _introGraphic.Dispose();
                    // Input stays off through the intro video and instructions until step 7 turns
                    // it back on.
                    DisableUserInput(true);

                    _video = InitializeVideo("introVideo", null, true);
                    _background = InitializeGraphic("background");
                    _recorder = InitializeGraphic("recorder");

                    _instruct1 = InitializeAudioSequence(
                        InitializeAudio("instruct1", AudioType.Instruction, AudioRequirement.RequiredInSequence),
                        InitializeAudio("phrase1", AudioType.MetaData, AudioRequirement.Required),
                        InitializeAudio("phrase2", AudioType.MetaData, AudioRequirement.Optional),
                        InitializeAudio("phrase3", AudioType.MetaData, AudioRequirement.Optional),
                        InitializeAudio("instruct1b", AudioType.Instruction, AudioRequirement.RequiredInSequence));

                    _instruct2 = InitializeAudio("instruct2");

                    _instruct3 = InitializeAudio("instruct3");

                    // For example, DataSet 4 reads row 3 { "please", "thankYou", "youreWelcome" },
                    // giving 3 phrases.
                    _numPhrases = _videoSegments[this.DataSet - 1].Length;

                    break;

                case 3: // Show intro movie
                    _video.Location = new Point(0, 0);
                    StateManager.WaitFor(_video.Play());

                    break;

                case 4: // Cleanup intro assets, set up the recorder and play the first instructions
                    _video.Dispose();

                    _background.Location = new Point(0, 0);
                    _recorder.Location = new Point(611, 355);
                    _recorder.RegPoint = new Point(118, 95);
                    _recorder.HighlightEffect = new TintEffect { TintColor = new Color(255, 255, 0) };
                    // One handler serves two states: pressing in Intro starts the first recording,
                    // and pressing in Outro starts a retake of the same phrase. It also hides the
                    // nav bar and blocks LetsGo while the retake is in progress.
                    _recorder.Pressed += (sender, args) =>
                    {
                        if (StateManager.State == Intro_State) 
                        { 
                            StateManager.GoToState(SetupRecorder_State); 
                        }
                        else if (StateManager.State == Outro_State)
                        {
                            UserInput.Disable();
                            NavBar.LegacyHide(false);
                            NavBar.DisableButton(NavBarButton.LetsGo);
                            StateManager.GoToState(SetupRecorder_State);
                        }
                    };

                    // Opening instruction with the data set's phrase clips between its two halves;
                    // only phrase1 is required.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1, false));

                    break;

                case 5: // Play instruct2 for the first data sets

                    // Data sets 4 and above skip instruct2; for example, DataSet 3 still plays it.
                    if (DataSet >= 4)
                    {
                        break;
                    }
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2, false));

                    break;

                case 6: // Enable, highlight, and play instructions for microphone.
                    // Enabled before instruct3 plays so that AudioManager_AudioStarted can flash
                    // it during that clip.
                    _recorder.Enable();

                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct3, false));

                    break;

                case 7: // Enable userInput
                    // Input returns only after all intro instructions, so the recorder press can't
                    // interrupt them.
                    EnableUserInput(15000, false);

                    break;
                default:
                    // Idles here until the recorder handler moves to SetupRecorder.
                    StateManager.RepeatInteraction();
                    break;

            }
        }

        [State(SetupRecorder_State)]
        public void SetupRecorder()
        {
            switch (StateManager.Interaction)
            {
                case 0: // Load Assets (for Setup screen)
                    // In this state ResetState only disables MoveOn and input; it skips the
                    // record/stop buttons, which are replaced below.
                    ResetState();
                    _background.Visible = false;
                    _recorder.Visible = false;

                    // A fresh set is loaded on every entry; Outro disposes the previous set before
                    // control comes back here.
                    _recorderBackground = InitializeGraphic("recorderBG");
                    _stillShot = InitializeGraphic("stillShot");
                    _recordHighlight = InitializeGraphic("purplehighlight");
                    // A second highlight instance, because each button takes its own highlight
                    // sprite.
                    _stopHighlight = InitializeGraphic("purplehighlight");
                    _recordButton = InitializeAnimation("rec");
                    _stopButton = InitializeAnimation("stop");
                    _reels = InitializeAnimation("reels");
                    _screen = InitializeGraphic("screen");

                    //Get the instruction audio
                    _instruct4 = InitializeAudio("instruct4");
                    _instruct5 = InitializeAudio("instruct5");

                    //Initialize microphone sprites
                    _wavFormGraphic = InitializeGraphic("waveForm");

                    break;

                case 1: // Display Setup instructions. Show graphical elements.
                    _recorderBackground.Location = new Point(0, 0);
                    _screen.Location = new Point(63, 7);
                    _stillShot.Location = new Point(173, 77);
                    _stillShot.Resize(453, 300);

                    // Record button
                    _recordHighlight.Location = new Point(352, 524);
                    _recordHighlight.RegPoint = new Point(58, 40);
                    _recordHighlight.ElementVisible = false;
                    _recordButton.Location = new Point(315, 494);
                    _recordButton.HighlightSprite = _recordHighlight;
                    // The handler checks the state, so presses while the record button is flashing
                    // during setup are ignored until WaitForRecord.
                    _recordButton.Pressed += (sender, args) =>
                    {
                        if (StateManager.State == WaitForRecord_State) 
                        { 
                            UserInput.Disable();
                            _recordButton.Seek(DEPRESSEDFRAME);
                            StateManager.GoToState(Record_State); 
                        }
                    };

                    // Stop button
                    _stopHighlight.Location = new Point(466, 524);
                    _stopHighlight.RegPoint = new Point(58, 40);
                    _stopHighlight.ElementVisible = false;
                    _stopButton.Location = new Point(428, 494);
                    _stopButton.HighlightSprite = _stopHighlight;
                    _stopButton.Pressed += (sender, args) =>
                    {
                        // Accepted only while recording. It stops the timer first so
                        // RecordTimer_Fired can't also stop the recording and change state.
                        if (StateManager.State == Record_State)
                        {
                            UserInput.Disable();
                            _stopButton.Disable();
                            _recordTimer.Stop();
                            RecordingManager.Stop();
                            // Jumps to about two thirds through the animation; for example, 30
                            // frames gives (int)20.1 = 20.
                            _stopButton.Seek((int)(_stopButton.TotalFrames * 0.67));
                            StateManager.GoToState(Playback_State);
                        }
                    };

                    // Reels and Mic
                    _reels.Location = new Point(116, 482);
                    // Created hidden and stopped; Record shows and starts it, and Playback hides
                    // it again.
                    _micVisualizer = InitializeMicVisualizer(_wavFormGraphic, MediaSet, "waveForm", VisualizationType.XLeft, 1, 0, 0, null, false);
                    _micVisualizer.Location = new Point(618, 522);
                    _micVisualizer.Visible = false;
                    _micVisualizer.Stop();

                    break;

                case 2: // First time only: flash the record button and play instruct4
                    // On later passes steps 2 and 3 do nothing, and control goes straight on to
                    // WaitForRecord.
                    if (_firstTimeInState2)
                    {
                        _recordButton.StartFlashing();

                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4, false));
                    }

                    break;

                case 3: // First time only: flash the stop button and play instruct5
                    if (_firstTimeInState2)
                    {
                        // The flag is cleared here rather than in step 2 so that both teaching
                        // steps run on the first pass.
                        _firstTimeInState2 = false;
                        _recordButton.StopFlashing();
                        _stopButton.StartFlashing();
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5, false));
                    }
                    break;

                case 4:
                    // The stop button's flashing is stopped by ResetState at the start of
                    // WaitForRecord.
                    StateManager.GoToState(WaitForRecord_State);

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }

        /// <summary>
        /// Flags the detach as done, disables the record button and input, moves to WaitForRecord
        /// and unsubscribes itself, so each subscription fires at most once.
        /// </summary>
        private void RecordButtonPressed(object o, PressEventArgs args)
        {
            _recordBool = true;
            _recordButton.Disable();
            UserInput.Disable();
            StateManager.GoToState(WaitForRecord_State);

            _recordButton.Pressed -= RecordButtonPressed;
        }

        [State(WaitForRecord_State)]
        public void WaitForRecord()
        {
            switch (StateManager.Interaction)
            {
                case 0: // Detach the record button handler once and load the instructions
                    // The detach runs at most once until Outro clears _recordBool for a retake.
                    if (_recordBool == false)
                    {
                        // Remove the record button handler.
                        _recordButton.Pressed -= RecordButtonPressed;
                        _recordBool = true;
                    }

                    // In state 3 ResetState stops the flashing on both buttons and disables them,
                    // along with MoveOn and input, until step 2.
                    ResetState();
                    // Built per entry so that the middle clip names the current phrase; for
                    // example, _currentPhrase 2 loads "phrase2".
                    _instruct6 = InitializeAudioSequence(
                        InitializeAudio("instruct6", AudioType.Instruction, AudioRequirement.RequiredInSequence),
                        InitializeAudio($"phrase{_currentPhrase}", AudioType.MetaData, AudioRequirement.Required),
                        InitializeAudio("instruct6b", AudioType.Instruction, AudioRequirement.RequiredInSequence));

                    break;

                case 1: // Play instruction 6 while the record button flashes
                    // These handlers go on the newly built sequence, so they don't pile up across
                    // passes.
                    _instruct6.Started += (s, e) => { _recordButton.StartFlashing(); };
                    _instruct6.Stopped += (s, e) => { _recordButton.StopFlashing(); };
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct6, false));

                    break;

                case 2: //Enable record button, NavBar and user input
                    _recordButton.Enable();
                    // Repeat becomes available here along with the record button, once the
                    // instruction has finished.
                    NavBar.EnableButton(NavBarButton.Repeat, false);

                    EnableUserInput(15000, false);

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;

            }
        }

        [State(Record_State)]
        public void Record()
        {
            switch (StateManager.Interaction)
            {
                case 0: // Assets for record screen
                    // Disables both buttons so a second record press can't restart the state; step
                    // 2 re-enables only stop.
                    ResetState();
                    // Stops any instruction sequence still playing so that it doesn't overlap the
                    // recording.
                    AudioManager.InterruptAudioSequence();

                    _instruct7 = InitializeAudio("instruct7", AudioType.MetaData);
                    _mikeStop = InitializeAnimation("mike_stop");

                    break;

                case 1:
                    // Keeps the record button shown pressed while recording.
                    _recordButton.Seek(DEPRESSEDFRAME);

                    break;

                case 2: // Start mic visualizer and reels, enable stop button
                    _micVisualizer.Visible = true;
                    _micVisualizer.Start();
                    _reels.Loop = true;
                    _reels.Play(true);
                    // Stop is enabled here, but input stays off until step 5, so each take runs
                    // for at least the one-second delay.
                    _stopButton.Enable();

                    break;

                case 3: // Start recording voice
                    // For example, DataSet 4 and phrase 2 give "thankYou"; the same name is used
                    // for playback and for LetsGo.
                    _currentRecordingName = _videoSegments[DataSet - 1][_currentPhrase - 1];
                    // The timer and the stop button both end in Playback; whichever comes first
                    // stops the recording.
                    _recordTimer = InitializeActivityTimer(6000, RecordTimer_Fired, false);
                    _recordTimer.Start();
                    RecordingManager.Start(_currentRecordingName);

                    break;

                case 4: // Wait one second
                    StateManager.WaitFor(Delay(1000, true));

                    break;

                case 5: // Let the user stop the recording
                    UserInput.Enable();
                    // Shows the nav bar during recording.
                    NavBar.LegacyShow(false, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Playback_State)]
        public void Playback()
        {
            switch (StateManager.Interaction)
            {
                case 0: // Play the microphone stop animation
                    // In state 5 ResetState disables the buttons and input, so no press can
                    // interfere while the take is played back.
                    ResetState();

                    _mikeStop.Location = new Point(0, 0);
                    StateManager.WaitFor(_mikeStop.Play(true));

                    break;

                case 1: //Microphone Animation Complete (destroy it)
                    // Record loads a new one on every pass, so this one is dropped once it has
                    // played.
                    _mikeStop.Dispose();
                    _mikeStop = null;

                    break;
                case 2: // Seek to playback frame in animation
                    // Resets both buttons to their idle frames and stops the reels that looped
                    // during recording.
                    _stopButton.Seek(_recordButton.TotalFrames / 2);
                    _recordButton.Seek(1);
                    _reels.Stop();

                    // Hide mic visualizer
                    _micVisualizer.Visible = false;
                    _micVisualizer.Stop();
                    // Counted once per finished take, whether it ended by the stop button or by
                    // the timer.
                    _numRecordingsCurrentPhrase++;

                    break;

                case 3: // Play instruction 7
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct7, false));

                    break;

                case 4: // Play back the last thing that was recorded
                    _reels.Play(true);
                    // Plays back under the same name that Record passed to RecordingManager.Start.
                    StateManager.WaitFor(RecordingManager.PlayRecording(_currentRecordingName));

                    break;

                case 5: // When playback ended, continue through the rest of the sequence
                    _reels.Stop();
                    // The reels spun only while the playback was heard.
                    StateManager.GoToState(Outro_State);

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Outro_State)]
        public void Outro()
        {
            switch (StateManager.Interaction)
            {
                case 0: // Reset state
                    // In state 6 ResetState disables both buttons before step 1 disposes them.
                    ResetState();
                    break;

                case 1: // Dispose of assets
                    // Disposes the set loaded by SetupRecorder; the background and recorder stay
                    // because this state shows them.
                    _recorderBackground.Dispose();
                    _stillShot.Dispose();
                    _screen.Dispose();
                    _recordHighlight.Dispose();
                    _stopHighlight.Dispose();
                    _recordButton.Dispose();
                    _stopButton.Dispose();
                    _reels.Dispose();
                    _micVisualizer.Dispose();

                    break;

                case 2: 
                    _instruct9 = InitializeAudio("instruct9");
                    _instruct10 = InitializeAudioSequence(
                        InitializeAudio("instruct10", AudioType.Instruction, AudioRequirement.RequiredInSequence),
                        InitializeAudio("instruct10letsgo"),
                        InitializeAudio("instruct10b", AudioType.Instruction, AudioRequirement.RequiredInSequence));

                    _instruct11 = InitializeAudio("instruct11");
                    _instruct12 = InitializeAudioSequence(
                        InitializeAudio("instruct12", AudioType.Instruction, AudioRequirement.RequiredInSequence),
                        InitializeAudio("instruct10letsgo", AudioType.MetaData),
                        InitializeAudio("instruct12b", AudioType.Instruction, AudioRequirement.RequiredInSequence));

                    // Used for a retake offer when more phrases remain: instruct9 and then
                    // instruct11.
                    _repeatInstruct = InitializeAudioSequence(_instruct9, _instruct11);

                    break;

                case 3: // Check if last phrase or not and play instruction accordingly. Enable/highlight buttons.
                    // Kept disabled unless a retake is allowed below, so a third take can't be
                    // started.
                    _recorder.Disable();
                    _recorder.StopFlashing();
                    _background.Visible = true;
                    _recorder.Visible = true;

                    NavBar.EnableButton(NavBarButton.Repeat, false);
                    // For example, with _numPhrases 3 and _currentPhrase 1, MoveOn is enabled; at
                    // phrase 3 LetsGo is enabled instead.
                    if (_currentPhrase < _numPhrases)
                    {
                        NavBar.EnableButton(NavBarButton.MoveOn, false);
                    } 
                    else 
                    {
                        NavBar.EnableButton(NavBarButton.LetsGo, false);
                    }

                    // With 0 or 1 takes a retake is offered; at 2 only the move-on or finish
                    // instruction plays. A one-phrase data set goes straight to the LetsGo branch.
                    if (_numRecordingsCurrentPhrase < 2)
                    {
                        _recorder.Enable();
                        // Lets WaitForRecord run its one-time detach again on the retake pass.
                        _recordBool = false;

                        if (_currentPhrase < _numPhrases)
                        {
                            StateManager.WaitFor(AudioManager.PlayInstruction(_repeatInstruct, false)); // More phrases
                        }
                        else
                        {
                            StateManager.WaitFor(AudioManager.PlayInstruction(_instruct10, false)); // No more phrases
                        }
                    }
                    else
                    {
                        if (_currentPhrase < _numPhrases) // Two recordings made for this phrase; no re-record
                        {                                 
                            StateManager.WaitFor(AudioManager.PlayInstruction(_instruct11, false));
                        }
                        else
                        {
                            StateManager.WaitFor(AudioManager.PlayInstruction(_instruct12, false));
                        }
                    }

                    // Shows the nav bar so that the MoveOn or LetsGo button enabled above can be
                    // used.
                    NavBar.LegacyShow(false, false);

                    break;

                case 4:
                    // Input returns after the instruction, enabling whichever recorder or nav bar
                    // action was set up above.
                    EnableUserInput(15000, false);

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Called at step 0 of states 2 to 6 to silence and lock controls before each state's own
        /// setup.
        /// </summary>
        private void ResetState()
        {
            switch (StateManager.State)
            {
                // States 1 and 2 skip the buttons: in the intro they don't exist yet, and on
                // re-entering setup they are the ones Outro disposed.
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                    // Stop flashing and disable the record and stop buttons
                    _recordButton.StopFlashing();
                    _stopButton.StopFlashing();
                    _recordButton.Disable();
                    _stopButton.Disable();

                    break;
            }

            // Disable the move on button
            NavBar.DisableButton(NavBarButton.MoveOn);

            DisableUserInput(true);
        }

        /// <summary>
        /// Auto-stop after the record timer's interval; it mirrors the stop-button handler and also
        /// disposes the timer, which the next Record entry replaces.
        /// </summary>
        protected void RecordTimer_Fired(object sender, ActivityTimerEventArgs e)
        {
            UserInput.Disable();
            RecordingManager.Stop();
            _recordTimer.Stop();
            _recordTimer.Dispose();
            StateManager.GoToState(Playback_State);
        }

        /// <summary>
        /// Flashes the control each clip refers to while it plays; AudioManager_AudioStopped undoes
        /// each case for the same names.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "instruct3":
                    _recorder.StartFlashing();
                    break;
                case "instruct9":
                    _recorder.StartFlashing();
                    break;
                case "instruct11":
                    NavBar.StartFlashing(NavBarButton.MoveOn);
                    break;
                case "instruct10":
                    _recorder.StartFlashing();
                    break;
                case "instruct10letsgo":
                    NavBar.StartFlashing(NavBarButton.LetsGo);
                    break;
            }
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "instruct3":
                    _recorder.StopFlashing();
                    break;
                case "instruct9":
                    _recorder.StopFlashing();
                    break;
                case "instruct11":
                    NavBar.StopFlashing(NavBarButton.MoveOn);
                    break;
                case "instruct10":
                    _recorder.StopFlashing();
                    break;
                case "instruct10letsgo":
                    NavBar.StopFlashing(NavBarButton.LetsGo);
                    break;
            }
        }

        /// <summary>
        /// Advances to the next phrase with a fresh take count and goes back to setup for it.
        /// </summary>
        public override void OnMoveOnButton()
        {
            base.OnMoveOnButton();
            _currentPhrase++;
            _numRecordingsCurrentPhrase = 0;
            StateManager.GoToState(SetupRecorder_State);
        }

        /// <summary>
        /// Same as finishing without a skip type.
        /// </summary>
        public override void LetsGo() => LetsGo(null);

        public override void LetsGo(SkipType? skippedType)
        {
            List<RecordingInfo> recordings = new List<RecordingInfo>();

            // Gathers one entry per phrase in the data set, fetched under the names Record used,
            // and labels each for storage.
            foreach (string recordingName in _videoSegments[this.DataSet - 1])
            {
                recordings.Add(new RecordingInfo
                {
                    RecordingName = $"Your Turn to Talk - {recordingName}",
                    RawAudioData = RecordingManager.GetRawAudioData(recordingName),
                });
            }

            StoreRecordings(recordings.ToArray());

            base.LetsGo(skippedType);
        }

    }
}
