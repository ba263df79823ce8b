/*
 * Runs a short state-driven lesson: an intro plays title music and a host video, then the learner
 * keeps choosing between a screen that plays a watch-along video and a camera that plays a
 * practice video. StateManager calls each state method once per interaction step, and the method
 * branches on StateManager.Interaction. A step either finishes at once or waits on audio or video
 * through WaitFor, and any unmatched step repeats. The intro loads the sprites and instruction
 * sequences the later states share, and it wires the screen and camera presses to Watch and
 * Practice. _timesThrough counts progress and picks the prompt ChooseWhatToDo plays, while the
 * audio start and stop handlers flash the screen, camera or Forward button by clip name.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Classes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.ManagedComponents;
using Imagine.Interface.Media;
using Imagine.Interface.Objects;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Tracker;
using Imagine.Interface.Tracker.Events;
using Timer = System.Timers.Timer;

namespace Imagine.Activities.LetsTalk {
    /// <summary>
    /// This Activity introduces a new way of working with Imagine.
    /// </summary>
    [ProductFeature(Product.Demo)]
    [ActivityVisibility(ReleaseLevel.Production, ReleaseVisibility.ReadyForValidation6)]
    public class LetsTalk : Activity {
        #region States
        /// <summary>
        /// Each value links one method below through its State attribute and is the target passed
        /// to StateManager.GoToState.
        /// </summary>
        protected const Int32 Intro_State = 1;
        protected const Int32 Choose_State = 2;
        protected const Int32 Watch_State = 3;
        protected const Int32 Practice_State = 4;

        #endregion

        #region Members
        /// <summary>
        /// Sprites loaded in the intro and then moved on and off screen by the later states and by
        /// ResetScene.
        /// </summary>
        private IGraphic _camera, _background, _screen, _introGraphic;
        private IVideo _mikeIntro, _movieIntro, _scene1, _scene2;
        private IAudio _instruct3, _introMusic;
        private AudioSequence _instruct2, _instruct4, _instruct5, _instruct7, _instruct11;
        /// <summary>
        /// Progress counter set to 1 in Init; in ChooseWhatToDo the values 1, 2, 3 and 4 or more
        /// select Instruct3, the Instruct4 sequence, the Instruct7 sequence and the Instruct11
        /// ending.
        /// </summary>
        private int _timesThrough;
        /// <summary>
        /// Set once the camera has been pressed and never cleared in this class, after which
        /// ChooseWhatToDo stops re-enabling the screen.
        /// </summary>
        private bool _clickedCamera;
        #endregion


        #region Test Properties
        /// <summary>
        /// Read-only access for subclasses to the private sprites and videos, named for test use.
        /// </summary>
        protected IGraphic Test_Screen {
            get { return _screen; }
        }

        protected IGraphic Test_Camera {
            get { return _camera; }
        }

        protected IVideo Test_Scene1 {
            get { return _scene1; }
        }

        protected IVideo Test_Scene2 {
            get { return _scene2; }
        }

        

        #endregion

        #region Constructor

        public LetsTalk(ActivityDependencies dependencies)
            : base(dependencies) {
        }

        #endregion

        #region Initializer

        protected override void Init() {
            // Starting at 1 makes the first pass through ChooseWhatToDo play Instruct3.
            _timesThrough = 1;
        }

        #endregion

        #region Object Initializers
        #endregion

        #region State Methods

        #region Introduction State

        /// <summary>
        /// Method for the Intro State
        /// </summary>
        [State(Intro_State)]
        public void Introduction() {
            // Step 0 loads the title assets, step 1 shows the title and waits for the music, step
            // 2 swaps to the main scene and builds every instruction sequence, step 3 plays the
            // host video, step 4 sets up the choice, and step 5 hands over to ChooseWhatToDo.
            switch (StateManager.Interaction) {
                case 0:
                    _introGraphic = InitializeGraphic("TitleScreen");
                    _introMusic = InitializeAudio("IntroMusic", AudioType.Music, AudioRequirement.Optional, true);
                    break;
                case 1:
                    _introGraphic.Location = new Point(0, 0);
                    StateManager.WaitFor(AudioManager.Play(_introMusic));
                    break;
                case 2:
                    _introGraphic.Dispose();
                    _background = InitializeGraphic("background");
                    _camera = InitializeGraphic("camera");
                    _screen = InitializeGraphic("screen");

                    _mikeIntro = InitializeVideo("MikeIntro");

                    List<IAudio> instruct2 = new List<IAudio>();
                    instruct2.Add(InitializeAudio("Instruct2", AudioType.Instruction));
                    instruct2.Add(InitializeAudio("Instruct2a", AudioType.Instruction, AudioRequirement.Optional));
                    instruct2.Add(InitializeAudio("Instruct2b", AudioType.Instruction, AudioRequirement.Recommended));
                    instruct2.Add(InitializeAudio("Instruct2c", AudioType.Instruction, AudioRequirement.Recommended));
                    instruct2.Add(InitializeAudio("Instruct2Post"));
                    // The main clip, up to three optional or recommended extras and Instruct2Post
                    // form one sequence, so a single WaitFor covers them all.
                    _instruct2 = InitializeAudioSequence(instruct2.ToArray());

                    _instruct3 = InitializeAudio("Instruct3", AudioType.Instruction, AudioRequirement.Optional);

                    _instruct4 = InitializeAudioSequence(InitializeAudio("Instruct4a", AudioType.Instruction,
                                                AudioRequirement.Optional),
                                                InitializeAudio("Instruct4b", AudioType.Instruction,
                                                AudioRequirement.Optional));

                    // Reuses the Instruct2a, 2b and 2c clips between its own opening and closing,
                    // so the practice briefing repeats the middle of the intro instruction.
                    _instruct5 = InitializeAudioSequence(
                        InitializeAudio("Instruct5", AudioType.Instruction),
                        InitializeAudio("Instruct2a", AudioType.Instruction, AudioRequirement.Optional),
                        InitializeAudio("Instruct2b", AudioType.Instruction, AudioRequirement.Recommended),
                        InitializeAudio("Instruct2c", AudioType.Instruction, AudioRequirement.Recommended),
                        InitializeAudio("Instruct5b"));

                    // Instruct10_letsgo in the middle makes the audio handlers flash the Forward
                    // button while it plays, after Instruct7 has flashed the camera.
                    _instruct7 = InitializeAudioSequence(InitializeAudio("Instruct7", AudioType.Instruction),
                                                         InitializeAudio("Instruct10_letsgo", AudioType.Instruction,
                                                         AudioRequirement.Optional),
                                                         InitializeAudio("Instruct7b", AudioType.Instruction));

                    _instruct11 = InitializeAudioSequence(
                                                        InitializeAudio("Instruct11"),
                                                        InitializeAudio("Instruct11b"));
                    break;
                case 3:
                    _mikeIntro.Location = new Point(0, 0);
                    StateManager.WaitFor(_mikeIntro.Play());
                    break;
                case 4:
                    _mikeIntro.Location = SpriteConstants.OffscreenLocation;
                    _mikeIntro.Dispose();
                    _background.Location = new Point(0, 0);
                    // Same screen placement as ResetScene; the camera gets no location here, so
                    // ResetScene is what places it once _timesThrough passes 1.
                    _screen.Location = new Point(625, 147);
                    _screen.RegPoint = new Point(119, 120);
                    // These handlers jump states straight from a press, whatever step is running;
                    // they are attached once here and not removed in this class, so they stay live
                    // on every later pass.
                    _camera.Pressed += (s, e) => StateManager.GoToState(Practice_State);
                    _screen.Pressed += (s, e) => StateManager.GoToState(Watch_State);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2));
                    break;
                case 5:
                    StateManager.GoToState(Choose_State);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region ChooseWhatToDo State

        [State(Choose_State)]
        public void ChooseWhatToDo() {
            switch (StateManager.Interaction) {
                case 0:
                    // Input stays off while the prompt plays and comes back on in step 1.
                    UserInput.Disable();
                    // Example: starting at 1, a trip to Watch raises the count to 2, so the next
                    // pass plays Instruct4; a Practice trip then makes it 3 and plays Instruct7,
                    // and another Practice makes it 4, which plays Instruct11.
                    if (_timesThrough < 2) {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct3));
                    }
                    else if (_timesThrough < 3) {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4));
                    }
                    else if (_timesThrough < 4) {
                        NavBar.EnableButton(NavBarButton.Forward, false);
                        NavBar.LegacyShow(false);
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct7));
                    }
                    else {
                        // From the fourth pass on, both targets go offscreen, and Instruct11
                        // flashes the Forward button instead.
                        _screen.Location = SpriteConstants.OffscreenLocation;
                        _camera.Location = SpriteConstants.OffscreenLocation;
                        
                        NavBar.EnableButton(NavBarButton.Forward, false);
                        NavBar.LegacyShow(false);
                        
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct11));
                    }
                    break;
                case 1:
                    // After a camera press the screen stays disabled, as ResetScene left it, so
                    // only the camera is turned back on.
                    if (!_clickedCamera) {
                        _screen.Enable();
                    }
                    _camera.Enable();

                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region YOLO the Activity Document Specific States

        #region Watch State

        [State(Watch_State)]
        public void Watch() {
            switch (StateManager.Interaction) {
                case 0:
                    // Input stays off through both videos until ChooseWhatToDo re-enables it in
                    // its step 1.
                    DisableUserInput(true);
                    _movieIntro = InitializeVideo("Movie_intro");
                    break;
                case 1:
                    // The press that leads here can come while a prompt is still playing, so that
                    // audio is cut off before the main scene is cleared for the video.
                    AudioManager.InterruptAllAudio();
                    _background.Location = SpriteConstants.OffscreenLocation;
                    _screen.Location = SpriteConstants.OffscreenLocation;
                    _camera.Location = SpriteConstants.OffscreenLocation;
                    
                    _movieIntro.Location = new Point(40, 60);
                    _movieIntro.Stop();
                    StateManager.WaitFor(_movieIntro.Play());
                    break;
                case 2:
                    _movieIntro.Dispose();
                    _scene1 = InitializeVideo("Scene1");
                    break;
                case 3:
                    _scene1.Location = new Point(40, 60);
                    _scene1.Stop();
                    StateManager.WaitFor(_scene1.Play());
                    break;
                case 4:

                    // Watching lifts the count from 1 to 2 but never beyond, so only Practice
                    // moves the flow past the Instruct4 prompt.
                    if (_timesThrough < 2)
                        _timesThrough++;
                    // ResetScene runs after the count changes so that, from 2 on, it also places
                    // the camera and disables the screen.
                    ResetScene();
                    _scene1.Dispose();
                    StateManager.GoToState(Choose_State);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region Practice State

        [State(Practice_State)]
        public void Practice() {
            switch (StateManager.Interaction) {
                case 0:
                    AudioManager.InterruptAllAudio();
                    // Kept for the rest of the activity, so later choose passes leave the screen
                    // disabled.
                    _clickedCamera = true;                    
                    DisableUserInput(true);
                    _scene2 = InitializeVideo("Scene2");
                    break;
                case 1:
                    //make sure the scene looks the same as the scene did in the instructions
                    _background.Location = SpriteConstants.OffscreenLocation;
                    _screen.Location = SpriteConstants.OffscreenLocation;
                    _camera.Location = SpriteConstants.OffscreenLocation;
                    _scene2.Location = new Point(25, 50);
                    break;
                case 2:
                    // The briefing plays over the positioned scene before the video itself starts
                    // in the next step.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5));
                    break;
                case 3:
                    StateManager.WaitFor(_scene2.Play());
                    break;
                case 4:
                    // Unlike Watch, each practice raises the count with no cap, so two practices
                    // starting from 2 reach the Instruct11 ending.
                    _timesThrough++;
                    ResetScene();
                    _scene2.Dispose();
                    StateManager.GoToState(Choose_State);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }            
        }

        #endregion

        #endregion

        #region Hidden Support Methods

        /// <summary>
        /// Restores the main scene that Watch and Practice moved offscreen; the camera placement
        /// and screen disable run only when _timesThrough is above 1, which holds whenever either
        /// state has just raised it.
        /// </summary>
        private void ResetScene() {
            _background.Location = new Point(0, 0);
            _screen.Location = new Point(625, 147);
            _screen.RegPoint = new Point(119, 120);
            if (_timesThrough > 1) {
                _camera.Location = new Point(673, 455);
                _camera.RegPoint = new Point(127, 144);
                _screen.Disable();
            }
        }
        #endregion

        #endregion

        #region Event Handlers
        /// <summary>
        /// Flashing is keyed to clip names inside the sequences: Instruct3 and Instruct4a flash the
        /// screen, Instruct4b and Instruct7 flash the camera, and Instruct10_letsgo and Instruct11
        /// flash the Forward button.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e) {
            if (e.AudioRecord.Name == "Instruct3" || e.AudioRecord.Name == "Instruct4a") {
                _screen.StartFlashing();
            }
            if (e.AudioRecord.Name == "Instruct4b" || e.AudioRecord.Name == "Instruct7") {
                _camera.StartFlashing();
            }
            if (e.AudioRecord.Name == "Instruct10_letsgo" || e.AudioRecord.Name == "Instruct11") {
                NavBar.StartFlashing(NavBarButton.Forward);
            }
        }

        /// <summary>
        /// Mirrors AudioManager_AudioStarted name for name, so each flash ends when its clip stops;
        /// renaming a clip means changing both handlers.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e) {
            if (e.AudioRecord.Name == "Instruct3" || e.AudioRecord.Name == "Instruct4a") {
                _screen.StopFlashing();
            }
            if (e.AudioRecord.Name == "Instruct4b" || e.AudioRecord.Name == "Instruct7") {
                _camera.StopFlashing();
            }
            if (e.AudioRecord.Name == "Instruct10_letsgo" || e.AudioRecord.Name == "Instruct11") {
                NavBar.StopFlashing(NavBarButton.Forward);
            }
        }

        #endregion
    }
}
