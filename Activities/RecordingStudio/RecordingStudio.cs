/*
 * Runs a recording activity: the learner plays a chant video, records their voice over it, and can
 * play the recording back with a second version of the video. Each step is a state method picked
 * by a State attribute. StateManager calls that method with a series of interaction numbers, and a
 * switch on StateManager.Interaction decides what to load, place or play at each step. Button
 * handlers and the slider move the flow between states with GoToState, and the audio
 * started/stopped overrides highlight controls while instruction clips play. Fields shared across
 * states hold the chosen speed and the play, recording and listen-again counts, and GetChantName
 * names each recording in RecordingManager.
 */
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using System;
using System.Linq;

namespace Imagine.Activities.RecordingStudio
{
    /// <summary>
    /// The flow runs Introduction, PlayChant, PrepareToRecord, Record and then EndRecording. From
    /// EndRecording only Listen Again is enabled, which leads to RecordingPlays and then Finished.
    /// Finished sends Play to PlayChant, Record to Record and Listen Again to RecordingPlays, and
    /// PlayChant returns to Finished once _timesRecorded is above zero.
    /// </summary>
    [ProductFeature(Product.Imagine)]
    [ActivityVisibility(ReleaseLevel.Unreleased, ReleaseVisibility.CompanyOnly)]
    public class RecordingStudio : Activity
    {
        #region AP Test Hooks
        /// <summary>
        /// These getters let test code find the button graphics, the slider end points, some
        /// instruction clips and the chant videos. Each one reads a field that is only set once the
        /// state that loads it has run, so it is null before that.
        /// </summary>
        protected IGraphic Test_PlayButton { get { return _play.ButtonNormal; } }

        protected IGraphic Test_RecordButton { get { return _record.ButtonNormal; } }

        protected IGraphic Test_ListenAgainButton { get { return _listenAgain.ButtonNormal; } }

        protected IGraphic Test_Slider { get { return _slider.ButtonNormal; } }

        /// <summary>
        /// These are the two points PressMoved snaps the slider to: top means normal speed and
        /// bottom means slow.
        /// </summary>
        protected Point TestSliderTop { get { return SLIDER_TOP_LOCATION; } }

        protected Point TestSliderBottom { get { return SLIDER_BOTTOM_LOCATION; } }

        protected IAudio Test_Instruct1 { get { return _instruct1; } }

        protected IAudio Test_Instruct10 { get { return _instruct10; } }

        protected IAudio Test_Instruct12 { get { return _instruct12; } }

        protected IAudio Test_Instruct14 { get { return _instruct14; } }

        protected IVideo Test_Chant1 { get { return _chant; } }

        protected IVideo Test_Chant2 { get { return _chant2; } }
        #endregion

        private const int ChantMaxWidth = 516;  // This was chosen to fit the width of the record's chants
        private const int ChantMaxHeight = 324; // This was chosen to fit the height of jazz chant videos in general         
        /// <summary>
        /// Finished checks these limits. After three recordings all controls stay gray. Each
        /// recording can be replayed twice, because EndRecording sets _listenAgainCount back to
        /// zero.
        /// </summary>
        private const int MaxRecords = 3;
        private const int MaxListenAgains = 2;
        /// <summary>
        /// The slider only rests at these two points. SliderOnPressEnded and PressMoved split them
        /// at Y 508 (525 - 17).
        /// </summary>
        private static readonly Point SLIDER_TOP_LOCATION  = new Point(220, 475);
        private static readonly Point SLIDER_BOTTOM_LOCATION = new Point(220, 525);
        private static readonly Point PLAY_LOCATION = new Point(303, 453);
        private static readonly Point LISTEN_AGAIN_LOCATION = new Point(296, 487);
        private static readonly Point RECORD_LOCATION = new Point(299, 537);
        /// <summary>
        /// This is the centre of the chant area. The title screen and chant videos set their
        /// RegPoint to their own middle, so they are placed by their centre at this point.
        /// </summary>
        private static readonly Point CHANT_LOCATION = new Point(408, 259);

        // Interactions shared by the states
        protected const int BeforeDownload     = 0;
        /// <summary>
        /// These are interaction numbers inside every state, not state numbers. EndRecording uses
        /// the literals 1 and 2 for the same values, and Record continues with case 4 after
        /// AfterInteract.
        /// </summary>
        protected const int SetStageComponents = 1;
        protected const int BeforeInstruct     = 2;
        protected const int AfterInteract      = 3;

        // Instructions
        protected const int Introduction   = 1;

        // Play the chant
        protected const int PlayChant      = 2;
        /// <summary>
        /// PrepareToRecord also handles interactions 10 to 18 for the first-time walkthrough and 50
        /// to 53 for the prompt before recording.
        /// </summary>
        protected const int PrepareToRecord = 3;

        // Record the chant
        protected const int Record         = 4;
        
        // Finish recording after 3 seconds; show sound bar after 2 seconds during record
        protected const int EndRecording   = 5;        

        // watch recording
        protected const int RecordingPlays = 6;
        protected const int Finished       = 7;

        /// <summary>
        /// The title screen fills the chant area whenever no chant video is showing, and it is
        /// hidden while one plays.
        /// </summary>
        private IGraphic _titleScreen;
        private IGraphic _background;
        private IButtonSprite _play;
        private IButtonSprite _slider; // slow/fast
        private IButtonSprite _listenAgain;
        private IButtonSprite _record;
        private IGraphic _soundBar;
        private IAudio _intro, _instruct1, _instruct2, _instruct3, _instruct4, 
            _instruct5, _instruct6, _instruct7, _instruct8, _instruct9, _instruct10, 
            _instruct12, _instruct13, _instruct14, _instruct15, _reward;
        /// <summary>
        /// Each state that shows a chant loads its own video into _chant and disposes it at the end
        /// of that state. _chant2 is only loaded when a second, side-by-side video is requested.
        /// </summary>
        private IVideo _chant, _chant2;
        private IMicVisualizer _visualizer;
        /// <summary>
        /// _isSlow chooses the slow media in PlayChant, Record and RecordingPlays. _newRecording
        /// tells Finished to play a reward once after each fresh recording.
        /// </summary>
        private bool _isSlow, _sideBySide, _newRecording;
        /// <summary>
        /// PlayChant raises _playCount, EndRecording raises _timesRecorded, and RecordingPlays
        /// raises _listenAgainCount.
        /// </summary>
        private int _playCount, _timesRecorded, _listenAgainCount;

        public RecordingStudio(ActivityDependencies dependencies) : base(dependencies) {}

        #region State_Methods

        [State(Introduction)]
        public void Introduction_State()
        {
            switch (StateManager.Interaction)
            {
                case BeforeDownload:
                    // All buttons are placed relative to the background graphic passed as their
                    // last argument.
                    _background = InitializeGraphic("background");
                    _play = InitializeButtonSprite("playbutton", "playbutton_hi", "playdepressed", _background);
                    _slider = InitializeButtonSprite("sliderbottom", "slider_hi", "slider_dim", _background);
                    _slider.ButtonHighlight.Location = new Point(-4, -3);
                    _listenAgain = InitializeButtonSprite("listenagainbutton", "listenagain_hi", "listenagaindepressed", _background);
                    _record = InitializeButtonSprite("recordbutton", "recordbutton_hi", "recordbuttondepressed", _background);
                    _titleScreen = InitializeGraphic("TitleScreen");
                    // Odd data sets get intro 1 and even ones get intro 2. For example, DataSet 3
                    // gives (1+1)%2+1 = 1, and DataSet 4 gives (0+1)%2+1 = 2.
                    int introAudioNumber = (DataSet % 2 + 1) % 2 + 1;
                    _intro = InitializeAudio("RS_intro_" + introAudioNumber);
                    _instruct1 = InitializeAudio("RS_1");
                    break;

                case SetStageComponents:
                    // The speed, layout and counters are reset here, so the activity starts at
                    // normal speed with nothing recorded.
                    _isSlow = _sideBySide = false;
                    _playCount = _timesRecorded = 0;
                    _background.Location = new Point(0, 0);
                    _play.Location = PLAY_LOCATION;
                    // Only Play starts enabled. The slider, Listen Again and Record start gray
                    // until later instructions unlock them.
                    _play.Pressed += PlayOnPressed;
                    _play.Enable();
                    _slider.Location = SLIDER_TOP_LOCATION;
                    _slider.PressBegan += SliderOnPressBegan;
                    _slider.PressEnded += SliderOnPressEnded;
                    _slider.Dragging.IsEnabled = true;
                    _slider.Gray();
                    _listenAgain.Location = LISTEN_AGAIN_LOCATION;
                    _listenAgain.Pressed += ListenAgainOnPressed;
                    _listenAgain.Gray();
                    _record.Location = RECORD_LOCATION;
                    _record.Pressed += RecordOnPressed;
                    _record.Gray();
                    // The title screen is sized and centred like a chant video, so it sits exactly
                    // where the videos appear.
                    _titleScreen.Resize(ChantMaxWidth, ChantMaxHeight, true, true, false);
                    _titleScreen.RegPoint = new Point(_titleScreen.Width / 2, _titleScreen.Height / 2);
                    _titleScreen.Location = CHANT_LOCATION;
                    var sequence = new AudioSequence(_intro, _instruct1);
                    // On a first visit the state waits for the intro to finish. Otherwise the
                    // audio plays while the flow moves on, so the learner can press Play straight
                    // away.
                    if (IsFirstTimeEver) 
                        StateManager.WaitFor(AudioManager.Play(sequence));
                    else
                        AudioManager.Play(sequence);
                    break;

                case BeforeInstruct:
                    AudioManager.SetLastInstruction(_instruct1);
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(PlayChant)]
        public void PlayChant_State()
        {
            switch (StateManager.Interaction)
            {
                case BeforeDownload:
                    // The video pair depends on the slider speed and on _sideBySide. A second,
                    // minus-track video is only loaded in the side-by-side case.
                    if (_isSlow)
                    {
                        if (_sideBySide)
                            InitializeChant("ChantSlow", "ChantSlowMinusTrack");
                        else
                            InitializeChant("ChantSlow");
                    }
                    else
                    {
                        if (_sideBySide)
                            InitializeChant("Chant", "ChantMinusTrack");
                        else
                            InitializeChant("Chant");
                    }
                    break;

                case SetStageComponents:
                    PlaceChant();
                    break;

                case BeforeInstruct:
                    // Instruction audio is cut off before the chant so the two don't overlap. Only
                    // the first video is waited on, and _chant2 plays alongside it without being
                    // awaited.
                    AudioManager.InterruptAllAudio();
                    _titleScreen.Visible = false;
                    StateManager.WaitFor(_chant.Play());
                    if (_sideBySide) _chant2.Play();
                    break;

                case AfterInteract:
                    _titleScreen.Visible = true;
                    // PrepareToRecord reads _playCount, where a count of 1 means this was the
                    // first play and triggers the RS_8 prompt.
                    _playCount++;
                    _chant.Dispose();
                    _chant2?.Dispose(); 
                    _play.ShowNormal();
                    _play.Enable();
                    // Before any recording the flow continues to PrepareToRecord. After at least
                    // one recording it returns to Finished, where the control limits are applied
                    // again.
                    StateManager.GoToState(_timesRecorded > 0 ? Finished : PrepareToRecord);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(PrepareToRecord)]
        public void PrepareToRecord_State()
        {
            switch (StateManager.Interaction)
            {
                case BeforeDownload:
                    // Returning players skip interactions 10 to 18. This matches DownloadMedia,
                    // which leaves RS_2 to RS_7 out of the media set when this is not the first
                    // visit.
                    StateManager.GoToInteraction(IsFirstTimeEver ? 10 : 50);
                    break;

                case 10:
                    // The walkthrough loads each clip one interaction before it plays, so its
                    // download overlaps the clip that is playing now.
                    _instruct2 = InitializeAudio("RS_2");
                    break;

                case 11:
                    _instruct3 = InitializeAudio("RS_3");
                    _instruct4 = InitializeAudio("RS_4");
                    StateManager.WaitFor(AudioManager.Play(_instruct2));
                    break;

                case 12:
                    // Each control is ungrayed and highlighted only while its clip explains it,
                    // then grayed again. The walkthrough shows the controls without making them
                    // usable.
                    _slider.Ungray();
                    _slider.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_instruct3));
                    break;

                case 13:
                    _instruct5 = InitializeAudio("RS_5");
                    StateManager.WaitFor(AudioManager.Play(_instruct4));
                    break;

                case 14:
                    _slider.Unhighlight();
                    _slider.Gray();
                    _play.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_instruct5));
                    _instruct6 = InitializeAudio("RS_6");
                    break;

                case 15:
                    _play.Unhighlight();
                    _record.Ungray();
                    _record.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_instruct6));
                    _instruct7 = InitializeAudio("RS_7");
                    break;

                case 16:
                    _record.Unhighlight();
                    _record.Gray();
                    _listenAgain.Ungray();
                    _listenAgain.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_instruct7));
                    break;

                case 17:
                    _listenAgain.Unhighlight();
                    _listenAgain.Gray();
                    break;

                case 18:
                    // The walkthrough then joins the prompt that returning players reach directly.
                    StateManager.GoToInteraction(50);
                    break;

                case 50:
                    // RS_8 is loaded and played only when _playCount is 1. Both checks use the
                    // same condition, so _instruct8 is never played unless it was loaded.
                    if (_playCount == 1) _instruct8 = InitializeAudio("RS_8");
                    break;

                case 51:
                    _instruct9 = InitializeAudio("RS_9");
                    _instruct10 = InitializeAudio("RS_10");
                    if(_playCount == 1) StateManager.WaitFor(AudioManager.Play(_instruct8));
                    break;

                case 52:
                    // The slider and Record are ungrayed here but only enabled at interaction 53,
                    // after the instruction has started or finished.
                    _slider.Ungray();
                    _record.Ungray();
                    AudioSequence audioSeq = new AudioSequence(_instruct9, _instruct10);
                    if (IsFirstTimeEver)
                        StateManager.WaitFor(AudioManager.PlayInstruction(audioSeq));
                    else
                        AudioManager.PlayInstruction(audioSeq);
                    break;

                case 53:
                    _slider.Enable();
                    _record.Enable();
                    _play.Enable();
                    // Play stays usable too, so the learner can hear the chant again before
                    // recording.
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Record)]
        public void Record_State()
        {
            switch (StateManager.Interaction)
            {
                case BeforeDownload:
                    // Recording always uses a single video at the current speed, even if the last
                    // play was side by side.
                    _soundBar = InitializeGraphic("soundbar");
                    InitializeChant(_isSlow ? "ChantSlow" : "Chant");
                    break;

                case SetStageComponents:
                    // The sound bar graphic becomes a microphone bar visualizer. It is placed by
                    // its centre near the Record button.
                    _visualizer = Factory.MicVisualizerFactory.Create(_soundBar, MediaSet, _soundBar.MediaName, VisualizationType.Bar, 13);
                    _visualizer.Location = new Point(560, 518);
                    _visualizer.RegPoint = new Point((double)(_soundBar.NaturalWidth / 2), (double)(_soundBar.NaturalHeight / 2));
                    PlaceChant();
                    break;

                case BeforeInstruct:
                    _titleScreen.Visible = false;
                    StateManager.WaitFor(_chant.Play());
                    // Recording starts as the chant begins, under GetChantName. RecordingPlays and
                    // OnLetsGoButton use the same name to find this recording again.
                    RecordingManager.Start(GetChantName());
                    StateManager.WaitFor(Delay(1000, true));
                    break;

                case AfterInteract:
                    // The recording is stopped before the visualizer is hidden and stopped.
                    RecordingManager.Stop();
                    _visualizer.Visible = false;
                    _visualizer.Stop();
                    break;

                case 4:
                    // Record was hidden by RecordOnPressed and is shown again here, disabled and
                    // gray. Finished decides whether it can be used again.
                    _chant.Dispose();
                    _titleScreen.Visible = true;
                    _slider.Gray();
                    _record.Visible = true;
                    _record.Disable();
                    _record.Gray();
                    StateManager.GoToState(EndRecording);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(EndRecording)]
        public void EndRecording_State()
        {
            switch (StateManager.Interaction)
            {
                case BeforeDownload:
                    // Each new recording gets a fresh allowance of MaxListenAgains replays.
                    _timesRecorded++;
                    _listenAgainCount = 0;
                    _instruct12 = InitializeAudio("RS_12");
                    break;

                case 1:
                    _listenAgain.Ungray();
                    if (IsFirstTimeEver)
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct12));
                    else
                        AudioManager.PlayInstruction(_instruct12);
                    break;

                case 2:
                    // The flag makes Finished play a reward when the learner reaches it from this
                    // recording.
                    _newRecording = true;
                    _listenAgain.Enable();
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(RecordingPlays)]
        public void RecordingPlays_State()
        {
            switch (StateManager.Interaction)
            {
                case BeforeDownload:
                    // The video named with MinusTrack, at the chosen speed, plays while the
                    // recording stored under GetChantName plays with it.
                    _chant = InitializeVideo(_isSlow ? "ChantSlowMinusTrack" : "ChantMinusTrack");
                    break;

                case SetStageComponents:
                    _titleScreen.Visible = false;
                    PlaceChant();
                    break;

                case BeforeInstruct:
                    StateManager.WaitFor(_chant.Play());
                    RecordingManager.PlayRecording(GetChantName());
                    break;

                case AfterInteract:
                    // Audio is interrupted so the recording playback stops along with the video.
                    // Listen Again is shown disabled, and Finished decides whether it comes back.
                    _chant.Dispose();
                    AudioManager.InterruptAllAudio();
                    _titleScreen.Visible = true;
                    _listenAgain.Visible = true;
                    _listenAgain.Disable();
                    _listenAgainCount++;                     
                    StateManager.GoToState(Finished);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        [State(Finished)]
        public void Finished_State()
        {
            switch (StateManager.Interaction)
            {
                case BeforeDownload:
                    // RS_13 to RS_15 are loaded only on the first entry, because later entries
                    // find _instruct13 already set.
                    if (_instruct13 == null)
                    {
                        _instruct13 = InitializeAudio("RS_13");
                        _instruct14 = InitializeAudio("RS_14");
                        _instruct15 = InitializeAudio("RS_15");
                    }
                    // Without a new recording the reward steps are skipped. Otherwise the flag is
                    // cleared so the reward plays only once per recording.
                    if (!_newRecording)
                    {
                        StateManager.GoToInteraction(10);
                        break;
                    }
                    _newRecording = false;
                    // The reward clip suffix is RandomFactory.Next(3) + 1.
                    _reward = InitializeAudio("Lily_reward_" + (RandomFactory.Next(3) + 1));
                    break;
                case SetStageComponents:
                    StateManager.WaitFor(AudioManager.Play(_reward));
                    break;
                case BeforeInstruct:
                    StateManager.GoToInteraction(10);
                    break;
                case 10:
                    // Let's Go is disabled on the nav bar, and the bar is then shown through its
                    // legacy call.
                    NavBar.EnableButton(NavBarButton.LetsGo, false);        // disable LetsGo
                    NavBar.LegacyShow(false, false);                // call legacy nav bar
                    // Under the recording limit the controls come back, with Listen Again gray
                    // once it has been used MaxListenAgains times. At the limit everything is
                    // grayed and RS_15 plays.
                    if (_timesRecorded < MaxRecords)
                    {
                        _slider.Ungray();
                        _record.Ungray();
                        if (_listenAgainCount < MaxListenAgains)
                            _listenAgain.Ungray();
                        else
                            _listenAgain.Gray();
                        var sequence = new AudioSequence(_instruct13, _instruct14);
                        // The state waits for RS_13 and RS_14 only on the first visit and right
                        // after the first recording. Later prompts don't block input.
                        if (IsFirstTimeEver && _timesRecorded == 1)
                            StateManager.WaitFor(AudioManager.PlayInstruction(sequence));
                        else
                            AudioManager.PlayInstruction(sequence);
                    }
                    else
                    {
                        _slider.Gray();
                        _listenAgain.Gray();
                        _record.Gray();
                        if (IsFirstTimeEver) StateManager.WaitFor(AudioManager.PlayInstruction(_instruct15));
                        else AudioManager.PlayInstruction(_instruct15);
                    }
                    break;
                case 11:
                    // Enabling follows the same limits as the ungraying in interaction 10. At the
                    // recording limit only user input is turned back on.
                    if (_timesRecorded < MaxRecords)
                    {
                        _slider.Enable();
                        _play.Enable();
                        _record.Enable();
                        if (_listenAgainCount < MaxListenAgains) _listenAgain.Enable();                        
                    }
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region Event Overrides
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // Each highlight or flash started here has a matching undo in
            // AudioManager_AudioStopped, keyed by the same clip name. Both switches need to be
            // changed together.
            switch(e.Audio.AudioName)
            {
                case "RS_1":
                    _play.StartFlashing();
                    break;
                case "RS_9":
                    _slider.Highlight();
                    break;
                case "RS_10":
                case "RS_14":
                    _record.Highlight();
                    break;
                case "RS_12":
                    _listenAgain.Highlight();
                    break;
                case "RS_13":
                case "RS_15":
                    NavBar.Highlight(NavBarButton.LetsGo);
                    break;
            }
            return;
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "RS_1":
                    _play.StopFlashing();
                    break;
                case "RS_9":
                    _slider.Unhighlight();
                    break;
                case "RS_10":
                case "RS_14":
                    _record.Unhighlight();
                    break;
                case "RS_12":
                    _listenAgain.Unhighlight();
                    break;
                case "RS_13":
                case "RS_15":
                    NavBar.Unhighlight(NavBarButton.LetsGo);
                    break;
            }
            return;
        }

        #region Button On Pressed
        private void PlayOnPressed(object sender, PressEventArgs e)
        {
            // The button locks itself and all input before the state change, so a second press
            // can't start the chant twice.
            _play.StopFlashing();
            _play.ShowDepressed();
            _play.Disable();
            DisableUserInput(true);
            // Finished enables the other controls, so they are locked here. In earlier states
            // PrepareToRecord and PlayChant control them.
            if (StateManager.State == Finished)
            {
                _slider.Disable();
                _listenAgain.Disable();
                _record.Disable();
            }
            StateManager.GoToState(PlayChant);
        }

        private void RecordOnPressed(object sender, PressEventArgs e)
        {
            // Every control is locked and the instructions are cut off, so nothing plays over the
            // recording. Record is hidden until Record state interaction 4 shows it again.
            DisableUserInput(true);
            AudioManager.InterruptAllAudio();
            _record.Disable();
            _record.Unhighlight();
            _record.Visible = false;
            _record.ShowDepressed();
            _slider.Disable();
            _slider.Unhighlight();
            _play.Disable();
            _play.Unhighlight();
            _listenAgain.Disable();
            StateManager.GoToState(Record);
        }

        private void ListenAgainOnPressed(object sender, PressEventArgs e)
        {
            DisableUserInput(true);
            AudioManager.InterruptAllAudio();
            _listenAgain.Disable();
            _listenAgain.Unhighlight();
            _listenAgain.Visible = false;  // visibility issue
            _listenAgain.ShowDepressed();
            // As with Play, only Finished needs the other controls disabled, because those are the
            // only states where they are enabled alongside Listen Again.
            if (StateManager.State == Finished)
            {
                _slider.Disable();
                _play.Disable();
                _record.Disable();
                _record.Unhighlight();
            }
            StateManager.GoToState(RecordingPlays);
        }

        private void SliderOnPressBegan(object sender, PressEventArgs e)
        {
            // The slider lights up while it is being held. SliderOnPressEnded removes the
            // highlight when the press ends.
            if (!_slider.IsHighlighted)
                _slider.Highlight();
        }

        private void SliderOnPressEnded(object sender, PressEventArgs e)
        {
            // The speed follows where the slider sits when released. For example, Y 475 is below
            // 508 and gives normal speed, while Y 525 gives slow.
            if (_slider.Location.Y < SLIDER_BOTTOM_LOCATION.Y - 17)
            {
                _isSlow = false;
            }
            else
            {   
                _isSlow = true;
            }
            _slider.Unhighlight();
        }
        #endregion


        public override void PressMoved(Point pressPoint, ISprite sprite)
        {
            base.PressMoved(pressPoint, sprite);

            // Every move snaps the slider to one of the two rest points, using the same 508
            // threshold, so it never stops in between.
            if (_slider.Location.Y < SLIDER_BOTTOM_LOCATION.Y - 17)
            {
                _slider.Location = SLIDER_TOP_LOCATION;
            }
            else
            {
                _slider.Location = SLIDER_BOTTOM_LOCATION;
            }
        }

        // override necessary for AP tests to store the recordings
        public override void OnLetsGoButton()
        {
            // The recording is stored under the same chant name used to record it. This happens
            // before base.OnLetsGoButton so the audio is captured first.
            StoreRecordings(new RecordingInfo
            {
                RawAudioData = RecordingManager.GetRawAudioData(GetChantName()),
                RecordingName = GetChantName()
            });

            base.OnLetsGoButton();
        }
        #endregion

        #region RS_Methods

        private void InitializeChant(string mediaName1, string mediaName2 = null)
        {
            // _chant2 is only replaced when a second name is passed. A call with one name leaves
            // _chant2 as it was.
            _chant = InitializeVideo(mediaName1);
            // if a second chant video is being used, insalize that as well
            if (mediaName2 != null) _chant2 = InitializeVideo(mediaName2);
        }
        private void PlaceChant()
        {
            // Side by side, each video gets half of the 516 width, 258, and their centres are
            // moved 129 either side of X 408, to 279 and 537.
            if (_chant2 != null)
            {
                _chant.Location = new Point(CHANT_LOCATION.X - 129, CHANT_LOCATION.Y);
                _chant.Resize(258, ChantMaxHeight, true);
                _chant.RegPoint = new Point(_chant.Width / 2, _chant.Height / 2);
                _chant.ZIndex = 5;
                _chant2.Location = new Point(CHANT_LOCATION.X + 129, CHANT_LOCATION.Y);
                _chant2.Resize(258, ChantMaxHeight, true);
                _chant2.RegPoint = new Point(_chant.Width / 2, _chant.Height / 2);
                _chant2.ZIndex = 5;
            }
            else
            {
                _chant.Location = CHANT_LOCATION;
                _chant.Resize(ChantMaxWidth, ChantMaxHeight, true);
                _chant.RegPoint = new Point(_chant.Width / 2, _chant.Height / 2);
                _chant.ZIndex = 5;
            }
        }
        private string GetChantName()
        {
            // This name is the recording's key for RecordingManager. Data sets without an entry,
            // such as 2, fall back to "Jazz Chant " plus the number.
            switch (DataSet)
            {
                case 1: return "Keep Counting";
                case 3: return "What Do You Mean";
                case 4: return "Make It Plural";
                case 5: return "Skate";
                case 6: return "Youre Dancing";
                case 7: return "In the Past";
                case 8: return "Maybe Not";
                case 9: return "Be Verbs";
                case 10: return "Its Mine";
                default: return "Jazz Chant " + DataSet;
            }
        }

        // Skips the walkthrough audio when the activity has been played before.
        protected override void DownloadMedia()
        {
            // Returning players skip the walkthrough clips. The loop runs backwards so that
            // removing an entry doesn't shift the indexes still to be checked.
            if(!IsFirstTimeEver)
            {
                string[] introAudios = { "RS_2", "RS_3", "RS_4", "RS_5", "RS_6", "RS_7" };
                for (int i = MediaSet.Audios.Count - 1; i >= 0; i--)
                {
                    if (introAudios.Contains(MediaSet.Audios.Keys.ElementAt(i).Name))
                        MediaSet.Audios.Remove(MediaSet.Audios.Keys.ElementAt(i));
                }
            }
            base.DownloadMedia();
        }
        #endregion
    }
}
