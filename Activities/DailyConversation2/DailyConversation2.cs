/*
 * Runs a three-video conversation-practice activity as numbered states, where each [State(n)]
 * method handles one step per call, chosen by StateManager.Interaction. The learner presses a
 * flashing thumbnail and watches its video, then in the recording room hears each conversation
 * phrase, records a reply of up to six seconds and hears it played back. After that the next
 * thumbnail is offered, and the conclusion screen follows the third video. Shared fields carry the
 * run between states: _currentPhrase counts the phrases left for the current video, _videoNumber
 * names the next video asset, and NextState says where the recording room goes once the phrases
 * run out. Media loaded in states 1 and 3 is reused by later states, so state 3 must run before
 * the recording room is first shown, and the audio start and stop callbacks drive the button
 * highlights by matching audio names.
 */
using System;
using System.Linq;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Copier;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Helpers.Error;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.DailyConversation2
{
    /// <summary>
    /// The states chain as 1 → 3 → 2, which loops through 6 and 7 once per phrase, then 4 → 8 → 2,
    /// then 5 → 9 → 2, and finally 10; several GoToState calls pass bare numbers that equal the
    /// constants declared below.
    /// </summary>
    [ActivityVisibility((ReleaseLevel) 2, (ReleaseVisibility) 0), ProductFeature(new Product[] { (Product) 0 })]
    public class DailyConversation2 : Activity
    {
        // Holds the state the recording room jumps to once every phrase of the current video is
        // done: it starts at SecondVideo, becomes ThirdVideo in SecondVideoState and becomes
        // Conclusion in PlayVideo3State. Reading a const declared further down is legal because
        // constants are compile-time values.
        private int NextState = SecondVideo;
        // These values match the numbers in the [State] attributes on the methods below, so
        // changing one means changing the attribute and every literal GoToState argument that uses
        // it.
        protected const int IntroState = 1;
        protected const int RecordingRoom = 2;
        protected const int FirstVideo = 3;
        protected const int SecondVideo = 4;
        protected const int ThirdVideo = 5;
        protected const int Record = 6;
        protected const int Playback = 7;
        protected const int PlayVideo2 = 8;
        protected const int PlayVideo3 = 9;
        protected const int Conclusion = 10;

        private IGraphic _background;
        private IGraphic _recorderBackground;
        // Holds one frame overlay per thumbnail, each with its own highlight sprite; they are
        // created in step 3 of Introduction and either placed by ShowMarquee or parked away by
        // Hidemarquee.
        private IGraphic[] _marqueeGraphics;
        private IGraphic _recordHighlight;
        private IGraphic _stopHighlight;
        private IGraphic _introGraphic;
        // Holds the thumbnails for the data set's three videos, indexes 0 to 2 in play order; each
        // one is shrunk to 400x250 as the recording-room picture and later sized back from a
        // sibling.
        private IGraphic[] _dailyConGraphics;
        private IAnimation _recordButton;
        private IAnimation _stopButton;
        private IAnimation _reels;
        // Created anew in each RecordState, then disposed and set to null after it plays in
        // Playback_State.
        private IAnimation _mikeStop;
        private IGraphic _waveFormGraphic;
        private IMicVisualizer _micVisualizer;

        // Holds the conversation phrases a, b and c at indexes 0, 1 and 2; the array length
        // follows the highest letter found, so lower slots can stay null.
        private IAudio[] _conversationAudios;
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct10;
        private IAudio _instruct11;
        private IAudio _instruct7;
        private IAudio _instruct8;
        private IAudio _instruct9;
        private IAudio _introAudio;
        private IAudio _instructLetsGo;
        private IVideo _mikeIntro;
        private IVideo _dailyConVideo;

        protected IAnimation RecordButton { get { return _recordButton; } }
        protected IAnimation StopButton { get { return _stopButton; } }
        protected IGraphic[] DailyConGraphics { get { return _dailyConGraphics; } }

        // Built in RecordState from DataSet and _currentPhrase, then read again by Playback_State
        // to play the same take back.
        private string _currentRecordingName;
        // _currentPhrase counts the phrases not yet prompted for the current video, and
        // _videoNumber is the number in the next video asset name.
        private int _currentPhrase, _videoNumber;
        // _firstRecording turns false when Instruct11 finishes, which ends the record/stop
        // tutorial; _firstYourTurn limits Instruct7 to once per video and is set back to true in
        // states 4 and 5.
        private bool _firstRecording = true, _firstYourTurn = true;
        // Enforces the six-second limit on a take. It is created for each take in RecordState and
        // stopped and disposed by whichever of StopButtonPressed or RecordTimer_Fired runs; both
        // of them go to state 7.
        private IActivityTimer _recordTimer;

        // The frame the record and stop animations are seeked to while pressed; Playback_State
        // seeks both back to frame 0.
        private const int DEPRESSEDFRAME = 2;

        public DailyConversation2(ActivityDependencies dependencies) : base(dependencies)
        {
            // Holds a placeholder value only: step 0 of Introduction calls
            // InitializeScreenshotGraphics, which sets the real phrase count.
            _currentPhrase = 0;
        }
        // Loads and lays out the shared media over eight steps, then waits on thumbnail 0, whose
        // Pressed handler is the only GoToState(3) in the class.
        [State(1)]
        public void Introduction()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    _introGraphic = InitializeGraphic("DCSplashScreen", null, false, true);
                    _introAudio = InitializeAudio("DCIntroMic", (AudioType)2, (AudioRequirement)0, true);
                    DisableUserInput(true);
                    // Picks one of two intro videos: a value of 0 loads MikeIntro and any other
                    // value loads MikeIntro2.
                    int num = RandomFactory.Next(0, 2);
                    if (num == 0)
                        _mikeIntro = InitializeVideo("MikeIntro", null, true);
                    else
                        _mikeIntro = InitializeVideo("MikeIntro2", null, true);
                    _background = InitializeGraphic("mikeBackground", null, false, true);
                    _recorderBackground = InitializeGraphic("background", null, false, true);
                    _recordHighlight = InitializeGraphic("purpleHighlight", null, false, true);
                    // Record and stop each get their own instance of the same highlight graphic,
                    // so they can blink and move independently.
                    _stopHighlight = InitializeGraphic("purpleHighlight", null, false, true);
                    _recordButton = InitializeAnimation("rec", null, true);
                    _stopButton = InitializeAnimation("stop", null, true);
                    _waveFormGraphic = InitializeGraphic("waveForm", null, false, true);
                    // The array must exist before InitializeScreenshotGraphics fills it; that call
                    // also loads the phrases and sets _currentPhrase.
                    _dailyConGraphics = new IGraphic[3];
                    InitializeScreenshotGraphics(DataSet);
                    break;
                }
                case 1:
                {
                    // Built on the _waveFormGraphic loaded in step 0, then kept hidden and stopped
                    // until step 2 of RecordState starts it.
                    _micVisualizer = InitializeMicVisualizer(_waveFormGraphic, MediaSet, "waveForm", (VisualizationType)0, 1, 0.0, 0.0, null, false);
                    _micVisualizer.Location = new Point(618.0, 522.0);
                    _micVisualizer.Visible = false;
                    _micVisualizer.Stop();
                    _introGraphic.Location = Point.Origin;
                    StateManager.WaitFor(AudioManager.PlayInstruction(_introAudio, false));
                    StateManager.LoadingScreenWaitTime = 2000;
                    break;
                }
                case 2:
                {
                    // The splash is disposed in the same step that starts the intro video and
                    // places it at the origin.
                    StateManager.WaitFor(_mikeIntro.Play());
                    _mikeIntro.Location = Point.Origin;
                    _introGraphic.Dispose();
                    break;
                }
                case 3:
                {
                    _background.Location = Point.Origin;
                    // Each marquee gets a highlight sprite parented to it; ShowMarquee places them
                    // in step 4.
                    _marqueeGraphics = new IGraphic[3];
                    for (int i = 0; i < _marqueeGraphics.Length; i++)
                    {
                        _marqueeGraphics[i] = InitializeGraphic("marquee", null, false, true);
                        _marqueeGraphics[i].HighlightSprite = InitializeGraphic("marquee_hi", (ISprite) _marqueeGraphics[i], false, true);
                    }
                    break;
                }
                case 4:
                {
                    _mikeIntro.Dispose();
                    // Sets the grid layout shared with SecondVideoState, ThirdVideoState and
                    // ConclusionState: two thumbnails on top and one centred below.
                    _dailyConGraphics[0].Location = new Point(60.0, 100.0);
                    _dailyConGraphics[1].Location = new Point(460.0, 100.0);
                    _dailyConGraphics[2].Location = new Point(260.0, 360.0);
                    ShowMarquee();
                    break;
                }
                case 5:
                {
                    // Picks the first video of the set. For example, DataSet 2 gives 2*3-2 = 4, so
                    // Video4 loads now, and FirstVideoState and PlayVideo2State later load Video5
                    // and Video6; this matches the thumbnail numbering in
                    // InitializeScreenshotGraphics.
                    _videoNumber = DataSet * 3 - 2;
                    _dailyConVideo = InitializeVideo("Video" + _videoNumber, null, true);
                    _instruct1 = InitializeAudio("Instruct1", (AudioType)0, (AudioRequirement)0, true);
                    _instruct2 = InitializeAudio("Instruct2", (AudioType)0, (AudioRequirement)0, true);
                    break;
                }
                case 6:
                {
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1, false));
                    // Step 7 enables only thumbnail 0, so this handler is the way into
                    // FirstVideoState. The handler stays attached, and RecordingRoomState disables
                    // all thumbnails rather than removing it.
                    _dailyConGraphics[0].Pressed += delegate {
                        StateManager.GoToState(3);
                    };
                    break;
                }
                case 7:
                {
                    // Instruct2 is started without WaitFor, unlike Instruct1 in step 6, so the
                    // flashing marquee, the enabled thumbnail and user input all become available
                    // while it plays.
                    AudioManager.PlayInstruction(_instruct2, false);
                    _marqueeGraphics[0].StartFlashing();
                    _dailyConGraphics[0].Enable();
                    EnableUserInput(15000, false);
                    break;
                }
                default:
                {
                    StateManager.RepeatInteraction();
                    break;
                }
            }
        }
        // Runs the recording room. One pass of steps 0-4 prompts one phrase and arms the record
        // button, then RecordState and Playback_State return here for the next phrase until
        // _currentPhrase reaches 0.
        [State(2)]
        public void RecordingRoomState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    AudioManager.InterruptAudio();
                    // The thumbnails are disabled here so that their Pressed handlers, which stay
                    // attached, cannot fire during recording.
                    for (int i = 0; i < 3; i++)
                        _dailyConGraphics[i].Disable();
                    ShowRecordingPage();
                    _recorderBackground.Location = Point.Origin;
                    // Leaves at once for NextState when no phrases are left. For example, after
                    // the last take of the first video Playback_State returns here with 0, and the
                    // activity moves to SecondVideoState.
                    if (_currentPhrase == 0)
                    {
                        StateManager.GoToState(NextState);
                        break;
                    }
                    break;
                }
                case 1:
                {
                    if (_firstYourTurn)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct7, false));
                        _firstYourTurn = false;
                        break;
                    }
                    break;
                }
                case 2:
                {
                    // The Instruct10/Instruct11 tutorial plays only on a learner's first-ever run,
                    // and only until Instruct11 has stopped once; at that point
                    // AudioManager_AudioStopped clears _firstRecording.
                    if (_firstRecording && IsFirstTimeEver)
                    {
                        StateManager.WaitFor(AudioManager.Play(new AudioSequence(new IAudio[2] {_instruct10,_instruct11}), false));
                        break;
                    }
                    break;
                }
                case 3:
                {
                    // Exactly one of these three blocks runs per pass, because they test in
                    // ascending order and each only lowers the count, so a later test cannot match
                    // the new value. The phrase at index _currentPhrase - 1 plays, so three
                    // phrases are prompted as indexes 2, 1, then 0. The count left after the
                    // decrement is what RecordState puts into the recording name.
                    if (_currentPhrase == 1)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(new IAudio[2] {_instruct8,_conversationAudios[0]}), false));
                        _currentPhrase--;
                    }
                    if (_currentPhrase == 2)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(new IAudio[2] {_instruct8,_conversationAudios[1]}), false));
                        _currentPhrase--;
                    }
                    if (_currentPhrase == 3)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(new IAudio[2] {_instruct8,_conversationAudios[2]}), false));
                        _currentPhrase--;
                        break;
                    }
                    break;
                }
                case 4:
                {
                    // Both handlers remove themselves when they fire, so attaching them again on
                    // every pass does not stack them.
                    _recordButton.Pressed += RecordButtonPressed;
                    _stopButton.Pressed += StopButtonPressed;
                    _recordButton.Enable();
                    EnableUserInput(15000, false);
                    break;
                }
                default:
                {
                    StateManager.RepeatInteraction();
                    break;
                }
            }
        }
        // Plays the first video full screen, then turns thumbnail 0 into the recording-room
        // picture and loads the media that the recording room and playback need.
        [State(3)]
        public void FirstVideoState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    DisableUserInput(true);
                    AudioManager.InterruptAudio();
                    _marqueeGraphics[0].StopFlashing();
                    Hidemarquee();

                    // Thumbnails 1 and 2 are pushed 1000 units right of the 800-wide video area,
                    // while thumbnail 0 stays where the learner pressed it.
                    _dailyConGraphics[1].X += 1000.0;
                    _dailyConGraphics[2].X += 1000.0;

                    _dailyConVideo.Location = Point.Origin;
                    _dailyConVideo.Width = 800.0;
                    _dailyConVideo.Height = 600.0;
                    // The reels and Instruct7 to Instruct11 are loaded only here, so
                    // RecordingRoomState, RecordState, Playback_State and HideRecordingPage depend
                    // on this state having run first.
                    _reels = InitializeAnimation("reels", null, true);
                    _instruct10 = InitializeAudio("Instruct10", (AudioType)0, (AudioRequirement)0, true);
                    _instruct11 = InitializeAudio("Instruct11", (AudioType)0, (AudioRequirement)0, true);
                    _instruct7 = InitializeAudio("Instruct7", (AudioType)0, (AudioRequirement)0, true);
                    _instruct8 = InitializeAudio("Instruct8", (AudioType)0, (AudioRequirement)0, true);
                    _instruct9 = InitializeAudio("Instruct9", (AudioType)2, (AudioRequirement)0, true);
                    break;
                }
                case 1:
                {
                    StateManager.WaitFor(_dailyConVideo.Play());
                    break;
                }
                case 2:
                {
                    // Thumbnail 0 becomes a 400x250 still drawn 5 above the recorder background;
                    // SecondVideoState later sets its size back from thumbnail 1.
                    _dailyConGraphics[0].X = 200.0;
                    _dailyConGraphics[0].Y = 100.0;
                    _dailyConGraphics[0].Width = 400.0;
                    _dailyConGraphics[0].Height = 250.0;
                    _dailyConGraphics[0].ZIndex = _recorderBackground.ZIndex + 5;

                    // These two thumbnails move a further 1000, leaving them 2000 right of the
                    // grid; SecondVideoState puts them back with absolute positions.
                    _dailyConGraphics[1].X += 1000.0;
                    _dailyConGraphics[2].X += 1000.0;

                    _background.X += 1000.0;

                    _dailyConVideo.Dispose();
                    break;
                }
                case 3:
                {
                    _recorderBackground.Location = Point.Origin;
                    // Preloads the next video for PlayVideo2State; for example, Video4 is followed
                    // by Video5.
                    _videoNumber++;
                    _dailyConVideo = InitializeVideo("Video" + _videoNumber, null, true);
                    break;
                }
                case 4:
                {
                    StateManager.GoToState(2);
                    break;
                }
                default:
                {
                    StateManager.RepeatInteraction();
                    break;
                }
            }
        }
        // Resets the phrase count and the layout for the second video, then waits for thumbnail 1.
        [State(4)]
        public void SecondVideoState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    AudioManager.InterruptAudio();
                    DisableUserInput(true);
                    // Set here so that, once the second video's phrases are done, the recording
                    // room moves on to ThirdVideoState.
                    NextState = ThirdVideo;
                    // Each video reuses the same phrase array, so the count is restored to its
                    // length.
                    _currentPhrase = _conversationAudios.Count<IAudio>();
                    HideRecordingPage();
                    _background.Location = Point.Origin;
                    // Thumbnail 1 has not been resized yet, so copying its size undoes the 400x250
                    // that FirstVideoState set on thumbnail 0.
                    _dailyConGraphics[0].Width = _dailyConGraphics[1].Width;
                    _dailyConGraphics[0].Height = _dailyConGraphics[1].Height;
                    _dailyConGraphics[0].Location = new Point(60.0, 100.0);
                    _dailyConGraphics[1].Location = new Point(460.0, 100.0);
                    _dailyConGraphics[2].Location = new Point(260.0, 360.0);
                    ShowMarquee();
                    _firstYourTurn = true;
                    StateManager.WaitFor(Delay(200, true));
                    break;
                }
                case 1:
                {
                    // The recorder background is made visible but placed 5 below the main
                    // background in z-order.
                    _recorderBackground.Visible = true;
                    _recorderBackground.ZIndex = _background.ZIndex - 5;
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1, false));
                    break;
                }
                case 2:
                {
                    // Pressing thumbnail 1 leads to PlayVideo2State.
                    _dailyConGraphics[1].Pressed += delegate {
                        StateManager.GoToState(8);
                    };
                    break;
                }
                case 3:
                {
                    _marqueeGraphics[1].StartFlashing();
                    break;
                }
                case 4:
                {
                    AudioManager.PlayInstruction(_instruct2, false);
                    _dailyConGraphics[1].Enable();
                    EnableUserInput(15000, false);
                    break;
                }
                default:
                {
                    StateManager.RepeatInteraction();
                    break;
                }
            }
        }

        // Follows the same flow as SecondVideoState, but for thumbnail 2; NextState stays as it is
        // until PlayVideo3State sets it to Conclusion.
        [State(5)]
        public void ThirdVideoState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    AudioManager.InterruptAudio();
                    DisableUserInput(true);
                    _currentPhrase = _conversationAudios.Count<IAudio>();
                    HideRecordingPage();
                    _background.Location = Point.Origin;
                    // Thumbnail 2 still has its loaded size here, so copying it undoes the 400x250
                    // that PlayVideo2State set on thumbnail 1.
                    _dailyConGraphics[1].Width = _dailyConGraphics[2].Width;
                    _dailyConGraphics[1].Height = _dailyConGraphics[2].Height;
                    _dailyConGraphics[0].Location = new Point(60.0, 100.0);
                    _dailyConGraphics[1].Location = new Point(460.0, 100.0);
                    _dailyConGraphics[2].Location = new Point(260.0, 360.0);
                    ShowMarquee();
                    _firstYourTurn = true;
                    StateManager.WaitFor(Delay(200, true));
                    break;
                }
                case 1:
                {
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1, false));
                    break;
                }
                case 2:
                {
                    // Pressing thumbnail 2 leads to PlayVideo3State.
                    _dailyConGraphics[2].Pressed += delegate {
                        StateManager.GoToState(9);
                    };
                    break;
                }
                case 3:
                {
                    _marqueeGraphics[2].StartFlashing();
                    break;
                }
                case 4:
                {
                    AudioManager.PlayInstruction(_instruct2, false);
                    _dailyConGraphics[2].Enable();
                    EnableUserInput(15000, false);
                    break;
                }
                default:
                {
                    StateManager.RepeatInteraction();
                    break;
                }
            }
        }

        // Entered from RecordButtonPressed; it starts the meter, the reels and a six-second timer,
        // then starts the take.
        [State(6)]
        public void RecordState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    AudioManager.InterruptAllAudio();
                    _mikeStop = InitializeAnimation("mike_stop", null, true);
                    break;
                }
                case 1:
                {
                    _recordButton.Seek(DEPRESSEDFRAME, true);
                    break;
                }
                case 2:
                {
                    _micVisualizer.Visible = true;
                    _micVisualizer.Start();
                    // Loop is set before the reels play and is never cleared, so Playback_State's
                    // later Play of the reels also loops until step 6 there stops them.
                    _reels.Loop = true;
                    _reels.Play(true, -1, -1);
                    _stopButton.Enable();
                    break;
                }
                case 3:
                {
                    // The name is built from the phrase count left after RecordingRoomState's
                    // decrement. With DataSet 1 and three phrases the takes are DC_1_2_Recording,
                    // DC_1_1_Recording and DC_1_0_Recording, and the same names come round again
                    // for each video because the count is reset.
                    _currentRecordingName = "DC_" + DataSet + "_" + _currentPhrase + "_Recording";
                    // The timer is created and started before RecordingManager.Start, so the six
                    // seconds begin just ahead of the take.
                    _recordTimer = InitializeActivityTimer(6000, RecordTimer_Fired, false);
                    _recordTimer.Start();
                    RecordingManager.Start(_currentRecordingName);
                    break;
                }
                case 4:
                {
                    // User input, disabled by RecordButtonPressed, is turned back on only in step
                    // 5, after this one-second delay.
                    StateManager.WaitFor(Delay(1000, true));
                    break;
                }
                case 5:
                {
                    EnableUserInput(15000, false);
                    break;
                }
                default:
                {
                    StateManager.RepeatInteraction();
                    break;
                }
            }
        }
        // Plays the stop animation and resets the recorder controls, then plays Instruct9 and the
        // learner's take with the reels turning, and finally returns to the recording room.
        [State(7)]
        public void Playback_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    AudioManager.InterruptAudio();
                    _mikeStop.Location = Point.Origin;
                    StateManager.WaitFor(_mikeStop.Play(true, -1, -1));
                    break;
                }
                case 1:
                {
                    // The animation is disposed and cleared because RecordState creates a new one
                    // for every take.
                    _mikeStop.Dispose();
                    _mikeStop = null;
                    break;
                }
                case 2:
                {
                    _stopButton.Seek(0, true);
                    _recordButton.Seek(0, true);
                    _reels.Stop();
                    _micVisualizer.Stop();
                    _micVisualizer.Visible = false;
                    break;
                }
                case 3:
                {
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct9, false));
                    break;
                }
                case 4:
                {
                    _reels.Play(true, -1, -1);
                    break;
                }
                case 5:
                {
                    // Plays the take under the name stored in RecordState; the recording was
                    // already stopped by StopButtonPressed or RecordTimer_Fired.
                    StateManager.WaitFor(RecordingManager.PlayRecording(_currentRecordingName));
                    break;
                }
                case 6:
                {
                    _reels.Stop();
                    break;
                }
                case 7:
                {
                    // Returns to RecordingRoomState, which either prompts the next phrase or, at a
                    // count of 0, moves on to NextState.
                    StateManager.GoToState(2);
                    break;
                }
                default:
                {
                    StateManager.RepeatInteraction();
                    break;
                }
            }
        }
        // Plays the second video, then makes thumbnail 1 the recording-room picture and preloads
        // the third video.
        [State(8)]
        public void PlayVideo2State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    DisableUserInput(true);
                    AudioManager.InterruptAudio();
                    _marqueeGraphics[1].StopFlashing();
                    Hidemarquee();

                    _dailyConGraphics[0].X += 1000.0;
                    _dailyConGraphics[2].X += 1000.0;

                    _dailyConVideo.Location = Point.Origin;
                    _dailyConVideo.Width = 800.0;
                    _dailyConVideo.Height = 600.0;
                    StateManager.WaitFor(Delay(200, true));
                    break;
                }
                case 1:
                {
                    StateManager.WaitFor(_dailyConVideo.Play());
                    break;
                }
                case 2:
                {
                    _dailyConGraphics[1].X = 200.0;
                    _dailyConGraphics[1].Y = 100.0;
                    _dailyConGraphics[1].Width = 400.0;
                    _dailyConGraphics[1].Height = 250.0;
                    _dailyConGraphics[1].ZIndex = _recorderBackground.ZIndex + 5;
                    _dailyConVideo.Dispose();
                    // The main background is set to (1000, 1000) rather than shifted, and the
                    // recorder background takes the origin in its place.
                    _background.Location = new Point(1000.0, 1000.0);
                    _recorderBackground.Location = Point.Origin;
                    break;
                }
                case 3:
                {
                    // Preloads the third video for PlayVideo3State; for example, Video5 is
                    // followed by Video6.
                    _videoNumber++;
                    _dailyConVideo = InitializeVideo("Video" + _videoNumber, null, true);
                    break;
                }
                case 4:
                {
                    StateManager.GoToState(2);
                    break;
                }
                default:
                {
                    StateManager.RepeatInteraction();
                    break;
                }
            }
        }
        // Plays the third and last video. No further video is loaded, and NextState is set so that
        // the recording room ends in ConclusionState.
        [State(9)]
        public void PlayVideo3State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    DisableUserInput(true);
                    AudioManager.InterruptAudio();
                    NextState = Conclusion;
                    _marqueeGraphics[2].StopFlashing();
                    Hidemarquee();

                    _dailyConGraphics[0].X += 1000.0;
                    _dailyConGraphics[1].X += 1000.0;
                    _background.X += 1000.0;

                    _dailyConVideo.Location = Point.Origin;
                    _dailyConVideo.Width = 800.0;
                    _dailyConVideo.Height = 600.0;
                    StateManager.WaitFor(Delay(200, true));
                    break;
                }
                case 1:
                {
                    StateManager.WaitFor(_dailyConVideo.Play());
                    break;
                }
                case 2:
                {
                    _dailyConGraphics[2].X = 200.0;
                    _dailyConGraphics[2].Y = 100.0;
                    _dailyConGraphics[2].Width = 400.0;
                    _dailyConGraphics[2].Height = 250.0;
                    _dailyConGraphics[2].ZIndex = _recorderBackground.ZIndex + 5;
                    _dailyConVideo.Dispose();
                    break;
                }
                case 3:
                {
                    StateManager.GoToState(2);
                    break;
                }
                default:
                {
                    StateManager.RepeatInteraction();
                    break;
                }
            }
        }
        // Restores the thumbnail grid, disposes the recording-room controls, and plays the closing
        // instruction while NavBar button 7 flashes.
        [State(10)]
        public void ConclusionState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    _dailyConGraphics[0].Location = new Point(60.0, 100.0);
                    _dailyConGraphics[1].Location = new Point(460.0, 100.0);
                    _dailyConGraphics[2].Location = new Point(260.0, 360.0);
                    _background.Location = Point.Origin;
                    // These objects serve only the recording room, which no later state uses, so
                    // they are released here.
                    _recorderBackground.Dispose();
                    _reels.Dispose();
                    _recordButton.Dispose();
                    _stopButton.Dispose();
                    _micVisualizer.Dispose();
                    _recordHighlight.Dispose();
                    _stopHighlight.Dispose();
                    // Thumbnail 0 has carried thumbnail 1's size since SecondVideoState, so
                    // copying it undoes the 400x250 that PlayVideo3State set on thumbnail 2.
                    _dailyConGraphics[2].Width = _dailyConGraphics[0].Width;
                    _dailyConGraphics[2].Height = _dailyConGraphics[0].Height;
                    // Loaded under the name Instruct6, which the audio callbacks match to start
                    // and stop flashing NavBar button 7.
                    _instructLetsGo = InitializeAudio("Instruct6", (AudioType)2, (AudioRequirement)0, true);
                    ShowMarquee();
                    break;
                }
                case 1:
                {
                    NavBar.EnableButton((NavBarButton)7, false);
                    EnableUserInput(15000, false);
                    break;
                }
                case 2:
                {
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instructLetsGo, false));
                    break;
                }
                default:
                {
                    StateManager.RepeatInteraction();
                    break;
                }
            }
        }
        // Places each marquee over its thumbnail's slot in the fixed grid at (60,100), (460,100)
        // and (260,360), and sets it 5 above that thumbnail in z-order.
        private void ShowMarquee()
        {
            _marqueeGraphics[0].Location = new Point(-21.0, 31.0);
            _marqueeGraphics[0].ZIndex = _dailyConGraphics[0].ZIndex + 5;
            _marqueeGraphics[1].Location = new Point(383.0, 31.0);
            _marqueeGraphics[1].ZIndex = _dailyConGraphics[1].ZIndex + 5;
            _marqueeGraphics[2].Location = new Point(180.0, 291.0);
            _marqueeGraphics[2].ZIndex = _dailyConGraphics[2].ZIndex + 5;
        }
        // Parks all three marquees at (2000, 2000) rather than hiding them; ShowMarquee restores
        // their positions.
        private void Hidemarquee()
        {
            for (int i = 0; i < 3; i++)
            {
                _marqueeGraphics[i].Location = new Point(2000.0, 2000.0);
            }
        }
        // Loads the three thumbnails for data set startNum and the conversation phrases in the
        // learner's L2, then sets _currentPhrase to the length of the phrase array.
        private void InitializeScreenshotGraphics(int startNum)
        {
            // For example, startNum 2 gives 4, so Video4Thumbnail, Video5Thumbnail and
            // Video6Thumbnail fill slots 0, 1 and 2, the same numbers the videos use.
            int num = startNum * 3 - 2;
            for (int i = 0; i < 3; i++)
            {
                _dailyConGraphics[i] = InitializeGraphic("Video" + num + "Thumbnail", (ISprite) null, false, true);
                num++;
            }
            // Letters are checked from c down to a, so the first one found sets the array size and
            // flag stops later letters from replacing it. If c is present the length is 3, if b is
            // the highest present it is 2, and if only a is present it is 1. A missing letter
            // below the highest leaves its slot null.
            bool flag = false;
            string text = "DC_" + startNum + "_c";
            if (MediaSet.Audios.ContainsKey(new AudioLookup(text, new Language?(Student.L2))))
            {
                _conversationAudios = new IAudio[3];
                _conversationAudios[2] = InitializeAudio(text, (AudioType)2, (AudioRequirement)0, true);
                flag = true;
            }
            text = "DC_" + startNum + "_b";
            if (MediaSet.Audios.ContainsKey(new AudioLookup(text, new Language?(Student.L2))))
            {
                if (!flag)
                    _conversationAudios = new IAudio[2];
                _conversationAudios[1] = InitializeAudio(text, (AudioType)2, (AudioRequirement)0, true);
                flag = true;
            }
            text = "DC_" + startNum + "_a";
            if (MediaSet.Audios.ContainsKey(new AudioLookup(text, new Language?(Student.L2))))
            {
                if (!flag)
                    _conversationAudios = new IAudio[1];
                _conversationAudios[0] = InitializeAudio(text, (AudioType)2, (AudioRequirement)0, true);
            }
            // Null slots still count toward this length. If none of the three phrases exists, the
            // array is never created and Enumerable.Count throws ArgumentNullException.
            _currentPhrase = _conversationAudios.Count<IAudio>();
        }
        // Hides the recorder controls between videos without disposing them; ShowRecordingPage
        // shows them again.
        private void HideRecordingPage()
        {
            _recorderBackground.Visible = false;
            _recordHighlight.Visible = false;
            _stopHighlight.Visible = false;
            _recordButton.Visible = false;
            _stopButton.Visible = false;
            _reels.Visible = false;
            _micVisualizer.Visible = false;
        }
        // Shows the recorder and positions every control, linking each button to its highlight
        // sprite. The highlights keep their element hidden until the Instruct10 and Instruct11
        // callbacks reveal them.
        private void ShowRecordingPage()
        {
            _recorderBackground.Visible = true;
            _recorderBackground.Location = Point.Origin;
            _recordHighlight.Visible = true;
            _recordHighlight.Location = new Point(352.0, 524.0);
            _recordHighlight.RegPoint = new Point(58.0, 40.0);
            _recordHighlight.ElementVisible = false;
            _stopHighlight.Visible = true;
            _stopHighlight.Location = new Point(466.0, 524.0);
            _stopHighlight.RegPoint = new Point(58.0, 40.0);
            _stopHighlight.ElementVisible = false;
            _recordButton.Visible = true;
            _recordButton.Location = new Point(315.0, 494.0);
            _recordButton.HighlightSprite = _recordHighlight;
            _stopButton.Visible = true;
            _stopButton.Location = new Point(428.0, 494.0);
            _stopButton.HighlightSprite = _stopHighlight;
            _reels.Visible = true;
            _reels.Location = new Point(116.0, 482.0);
        }
        // Calls RecordingManager.RequestPermission, then locks input and unhooks itself before
        // entering RecordState; RecordingRoomState hooks it again on the next pass.
        private void RecordButtonPressed(object o, PressEventArgs args)
        {
            RecordingManager.RequestPermission();
            _recordButton.Disable();
            DisableUserInput(true);
            _recordButton.Pressed -= RecordButtonPressed;
            StateManager.GoToState(6);
        }

        // Ends the take early. It stops and disposes the six-second timer before it fires, stops
        // recording and goes to Playback_State.
        private void StopButtonPressed(object o, PressEventArgs args)
        {
            _stopButton.Seek(DEPRESSEDFRAME, true);
            _stopButton.Disable();
            _recordTimer.Stop();
            _recordTimer.Dispose();
            DisableUserInput(true);
            RecordingManager.Stop();
            _stopButton.Pressed -= StopButtonPressed;
            StateManager.GoToState(7);
        }
        // Ends the take when the six seconds pass, doing the same work as StopButtonPressed.
        // Removing StopButtonPressed here keeps it from stacking when RecordingRoomState attaches
        // it again.
        protected void RecordTimer_Fired(object sender, ActivityTimerEventArgs e)
        {
            _stopButton.Seek(DEPRESSEDFRAME, true);
            _stopButton.Disable();
            DisableUserInput(true);
            RecordingManager.Stop();
            _recordTimer.Stop();
            _recordTimer.Dispose();
            _stopButton.Pressed -= StopButtonPressed;
            StateManager.GoToState(7);
        }
        // Drives the record and stop highlights and the nav bar flashing during instruction audio;
        // the cases use the names that were passed to InitializeAudio.
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            string name = e.AudioRecord.Name;
            switch (name)
            {
                case "Instruct8":
                    // The highlight is moved back because Instruct11 and the end of Instruct8 both
                    // park it at (1000, 1000).
                    _recordHighlight.Location = new Point(352.0, 524.0);
                    _recordHighlight.StartBlinking();
                    break;
                case "Instruct10":
                    // ShowRecordingPage leaves this element hidden, so it is first revealed here.
                    _recordHighlight.ElementVisible = true;
                    _recordHighlight.StartBlinking();
                    break;
                case "Instruct11":
                    _recordHighlight.StopBlinking();
                    _recordHighlight.Location = new Point(1000.0, 1000.0);
                    _stopHighlight.ElementVisible = true;
                    _stopHighlight.StartBlinking();
                    break;
                case "instruct11":
                    NavBar.StartFlashing((NavBarButton)6);
                    break;
                case "Instruct6":
                    NavBar.StartFlashing((NavBarButton)7);
                    break;
            }
        }

        // Pairs with AudioManager_AudioStarted, parking each highlight or stopping the flashing
        // once its instruction ends.
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            string name = e.AudioRecord.Name;
            switch (name)
            {
                case "Instruct8":
                    _recordHighlight.Location = new Point(1000.0, 1000.0);
                    _recordHighlight.StopBlinking();
                    break;
                case "Instruct11":
                    _stopHighlight.StopBlinking();
                    _stopHighlight.Location = new Point(1000.0, 1000.0);
                    // Ends the tutorial for the rest of the activity, so step 2 of
                    // RecordingRoomState skips it from now on.
                    _firstRecording = false;
                    break;
                case "Instruct6":
                    NavBar.StopFlashing((NavBarButton)7);
                    break;
            }
        }
    }
}
