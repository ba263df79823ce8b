/*
 * Plays a chant video in a framed screen with a Play button and grayed slider, listen-again and
 * record buttons, then points the learner to the LetsGo navigation button. DownloadMedia reads the
 * "Mode" setting first; in standalone mode it cuts the media set down to the chant video and the
 * JC_4 audio, and Setup's first step jumps to StandaloneMode_State, which plays the chant once and
 * then JC_4. In normal mode Setup plays the overview video, starts the chant download and wires
 * Play to enter PlayChant_State. PlayChant waits for that download, plays the chant, counts the
 * play and moves to AgainOrLetsGo, which allows a replay until the chant has played three times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.JazzChants
{
    [ProductFeature(Product.BasicOnline)]
    [ActivityVisibility(ReleaseLevel.Internal, ReleaseVisibility.Private)]
    public class JazzChants : Activity
    {
        /// <summary>
        /// State numbers are passed both to the State attributes and to StateManager.GoToState, so
        /// each value must stay unique.
        /// </summary>
        private const int Setup_State = 1;
        private const int PlayChant_State = 2;
        private const int PlayAgainOrLetsGo_State = 3;
        private const int StandaloneMode_State = 10;

        private static readonly Point SLIDER_TOP_LOCATION = new Point(220, 475);

        private const int SCREEN_WIDTH = 800;
        private const int SCREEN_HEIGHT = 600;
        /// <summary>
        /// The title screen and the chant video are both resized to this box and centred on
        /// CHANT_LOCATION, so swapping one for the other keeps the layout.
        /// </summary>
        private const int CHANT_MAX_WIDTH = 516;
        private const int CHANT_MAX_HEIGHT = 324;
        private static readonly Point PLAY_LOCATION = new Point(309, 453);
        private static readonly Point LISTEN_AGAIN_LOCATION = new Point(299, 488);
        private static readonly Point RECORD_LOCATION = new Point(299, 537);
        private static readonly Point CHANT_LOCATION = new Point(408, 259);
        private const string KEY_CHANT = "Chant";
        private const string KEY_LETSGO = "JC_4";

        private IVideo _overview;
        private IVideo _chant;
        /// <summary>
        /// Set in Setup step 6 and awaited in PlayChant step 0, so the chant downloads while the
        /// first instruction plays and the learner decides to press Play.
        /// </summary>
        private DownloadWaitEvent _chantWait;
        private IGraphic _titleScreen;
        private IGraphic _background;
        private IButtonSprite _play;
        private IButtonSprite _slider;
        private IButtonSprite _listenAgain;
        private IButtonSprite _record;
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        /// <summary>
        /// Set in DownloadMedia and read in Setup step 0, so DownloadMedia must run before the
        /// Setup state.
        /// </summary>
        private bool _isStandalone;

        /// <summary>
        /// Incremented after each full chant play. Values 1 and 2 offer another play; at 3 the
        /// chant is disposed and Play is grayed.
        /// </summary>
        private int _timesPlayed;

        public JazzChants(ActivityDependencies dependencies)
            : base(dependencies)
        {}

        protected override void DownloadMedia()
        {
            // The comparison lowercases the setting, so "Standalone" and "STANDALONE" both select
            // standalone mode; a missing setting falls back to "Normal".
            string mode = GetActivitySpecific("Mode", "Normal");
            _isStandalone = mode.ToLower() == "standalone";

            if (_isStandalone == true)
            {
                // Remove all the graphics
                int i = MediaSet.Graphics.Count - 1;
                // Walks indices downward from the last one, so after each removal every lower
                // index is still within the shrunken count.
                for (int j = i; j >= 0; j--)
                {
                    string key = MediaSet.Graphics.Keys.ElementAt(j);
                    MediaSet.Graphics.Remove(key);
                }

                // Remove all the animations (although there shouldn't be any to begin with)
                i = MediaSet.Animations.Count - 1;
                for (int j = i; j >= 0; j--)
                {
                    string key = MediaSet.Animations.Keys.ElementAt(j);
                    MediaSet.Animations.Remove(key);
                }

                // Remove all but "JC_4" Audio
                i = MediaSet.Audios.Count - 1;
                for (int j = i; j >= 0; j--)
                {
                    // Audio entries are keyed by AudioLookup and matched on Name alone, so every
                    // entry named JC_4 survives.
                    AudioLookup key = MediaSet.Audios.Keys.ElementAt(j);

                    if (key.Name != KEY_LETSGO)
                    {
                        MediaSet.Audios.Remove(key);
                        i--;
                    }
                }

                // Remove all but "Chant" Video
                i = MediaSet.Videos.Count - 1;
                for (int j = i; j >= 0; j--)
                {
                    string key = MediaSet.Videos.Keys.ElementAt(j);

                    // Only the video keyed "Chant" is kept; StandAlone later initializes it under
                    // the same key.
                    if (key != KEY_CHANT)
                    {
                        MediaSet.Videos.Remove(key);
                        i--;
                    }
                }
            }

            // Runs after the pruning, so in standalone mode the base download sees only the
            // reduced media set.
            base.DownloadMedia();
        }

        /// <summary>
        /// These accessors let derived classes reach the Play button and chant video without the
        /// private fields.
        /// </summary>
        protected IButtonSprite test_play
        {
            get { return _play; }
        }

        protected IVideo test_chant
        {
            get { return _chant; }
        }

        [State(Setup_State)]
        public void Setup()
        {
            // Each call handles one step, picked by StateManager.Interaction; any step beyond
            // those listed calls RepeatInteraction.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Standalone mode goes straight to StandaloneMode_State at the first step.
                    if (_isStandalone == true)
                    {
                        StateManager.GoToState(StandaloneMode_State);
                    }
                    break;
                case 1:
                    // The background is created first because every button below is given it as
                    // its parent argument.
                    _background = InitializeGraphic("background", null, false);

                    // Load Buttons and sounds
                    _play = InitializeButtonSprite("playbutton", "playbutton_hi",
                                                   "playdepressed", _background);
                    _slider = InitializeButtonSprite("slider_dim", null, null, _background);
                    _listenAgain = InitializeButtonSprite("listenagain_dim", null, null, _background);
                    _record = InitializeButtonSprite("recordbutton_dim", null, null, _background);
                    _overview = InitializeVideo("Overview", null, true);

                    break;
                case 2:
                    _background.Location = new Point(0, 0);
                    _play.Location = PLAY_LOCATION;
                    _slider.Location = SLIDER_TOP_LOCATION;
                    _listenAgain.Location = LISTEN_AGAIN_LOCATION;
                    _record.Location = RECORD_LOCATION;
                    // Only Play is ever used; the slider, listen-again and record buttons stay
                    // grayed for the whole activity.
                    _listenAgain.Gray();
                    _record.Gray();
                    _slider.Gray();
                    _overview.Visible = false;
                    _overview.Location = CHANT_LOCATION;

                    break;
                case 3:
                    // The registration point is set to the video's middle, e.g. (200, 150) for a
                    // 400x300 video, so CHANT_LOCATION sets where its centre sits.
                    _overview.RegPoint = new Point(_overview.Width / 2, _overview.Height / 2);

                    break;
                case 4:
                    _overview.Visible = true;
                    // The title screen and the JC_1 instruction are initialized in the same step
                    // that starts the overview.
                    StateManager.WaitFor(_overview.Play());
                    _titleScreen = InitializeGraphic("TitleScreen", null, false);
                    _instruct1 = InitializeAudio("JC_1", AudioType.Voiceover,
                                                 AudioRequirement.Mandatory, true);
                    // Play flashes while JC_1 is sounding and stops when it ends.
                    _instruct1.Started += clickPlayAudioStarted;
                    _instruct1.Stopped += clickPlayAudioStopped;
                    break;
                case 5:
                    // The overview is disposed once the wait on its playback from step 4 is over.
                    _overview.Dispose();
                    break;
                case 6:
                    // The chant is created through the factory and its download started by hand,
                    // so the returned wait can be held in _chantWait and awaited only when Play is
                    // pressed.
                    _chant = Factory.VideoFactory.Create(AudioManager, MediaSet, KEY_CHANT, null);
                    _chantWait = _chant.Download();

                    _titleScreen.Resize(CHANT_MAX_WIDTH, CHANT_MAX_HEIGHT);
                    _titleScreen.RegPoint = new Point(_titleScreen.Width / 2, _titleScreen.Height / 2);
                    _titleScreen.Location = CHANT_LOCATION;

                    _play.Enable();
                    // These handlers are attached once here; AgainOrLetsGo only re-enables the
                    // button, and the same handlers serve every replay.
                    _play.PressBegan += (s, e) => _play.Highlight();
                    _play.PressEnded += (s, e) => _play.Unhighlight();
                    _play.Pressed += (s, e) =>
                    {
                        // Pressing Play cuts off any instruction still sounding, disables the
                        // button and user input, then enters PlayChant_State.
                        AudioManager.InterruptAllAudio();
                        _play.ShowDepressed();
                        _play.StopFlashing();
                        _play.Disable();
                        DisableUserInput(true);
                        StateManager.GoToState(PlayChant_State);
                    };

                    // On the very first run the step waits for JC_1 to finish before input is
                    // enabled; later runs play it without waiting.
                    if (IsFirstTimeEver == true)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1, false));
                    }
                    else
                    {
                        AudioManager.PlayInstruction(_instruct1, false);
                    }

                    break;
                case 7:
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(PlayChant_State)]
        public void PlayChant()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The title screen is hidden before waiting, then the wait blocks until the
                    // chant download from Setup step 6 is done.
                    _titleScreen.Visible = false;
                    StateManager.WaitFor(_chantWait);
                    break;
                case 1:
                    _chant.Resize(CHANT_MAX_WIDTH, CHANT_MAX_HEIGHT, true);
                    // The centre is taken from Width and Height after the resize, so it matches
                    // the resized video.
                    _chant.RegPoint = new Point(_chant.Width / 2, _chant.Height / 2);

                    _chant.Location = CHANT_LOCATION;

                    _chant.Visible = true;
                    break;
                case 2:
                    StateManager.WaitFor(_chant.Play());
                    break;
                case 3:
                    // Returns Play from its depressed look, swaps the title screen back in and
                    // counts the finished play.
                    _play.ShowNormal();
                    _chant.Visible = false;
                    _titleScreen.Visible = true;
                    _timesPlayed++;
                    StateManager.GoToState(PlayAgainOrLetsGo_State);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Together with the next handler, this makes Play flash for as long as JC_1 or JC_2 is
        /// sounding.
        /// </summary>
        private void clickPlayAudioStopped(object sender, AudioEventArgs e)
        {
            _play.StopFlashing();
        }

        private void clickPlayAudioStarted(object sender, AudioEventArgs e)
        {
            _play.StartFlashing();
        }

        /// <summary>
        /// Together with the next handler, this makes LetsGo flash for as long as JC_3 or JC_4 is
        /// sounding.
        /// </summary>
        private void clickLetsGoAudioStopped(object sender, AudioEventArgs e)
        {
            NavBar.StopFlashing(NavBarButton.LetsGo);
        }

        private void clickLetsGoAudioStarted(object sender, AudioEventArgs e)
        {
            NavBar.StartFlashing(NavBarButton.LetsGo);
        }

        [State(PlayAgainOrLetsGo_State)]
        public void AgainOrLetsGo()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    NavBar.EnableButton(NavBarButton.LetsGo, false);

                    // After plays 1 and 2, fresh JC_2 and JC_3 audios are initialized and wired on
                    // each pass; after play 3, JC_4 is set up and the chant video is disposed,
                    // since it can no longer be replayed.
                    if (_timesPlayed < 3)
                    {
                        _instruct2 = InitializeAudio("JC_2", AudioType.Voiceover,
                                                     AudioRequirement.Mandatory, true);
                        _instruct3 = InitializeAudio("JC_3", AudioType.Voiceover,
                                                     AudioRequirement.Mandatory, true);
                        _instruct2.Started += clickPlayAudioStarted;
                        _instruct2.Stopped += clickPlayAudioStopped;
                        _instruct3.Started += clickLetsGoAudioStarted;
                        _instruct3.Stopped += clickLetsGoAudioStopped;
                    }
                    else
                    {
                        _instruct4 = InitializeAudio(KEY_LETSGO, AudioType.Voiceover,
                                                     AudioRequirement.Mandatory, true);
                        _instruct4.Started += clickLetsGoAudioStarted;
                        _instruct4.Stopped += clickLetsGoAudioStopped;
                        _chant.Dispose();
                    }
                    break;
                case 1:
                    if (_timesPlayed < 3)
                    {
                        // JC_2 (which flashes Play) and JC_3 (which flashes LetsGo) are played as
                        // one sequence in that order.
                        var sequence = new AudioSequence(_instruct2, _instruct3);
                        AudioManager.PlayInstruction(sequence, false);
                    }
                    else
                        AudioManager.PlayInstruction(_instruct4, false);
                    break;
                case 2:
                    // Play is enabled and flashing again only while a replay is still allowed;
                    // after the third play it is grayed.
                    if (_timesPlayed < 3)
                    {
                        _play.Enable();
                        _play.StartFlashing();
                    }
                    else
                        _play.Gray();
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(StandaloneMode_State)]
        public void StandAlone()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Unlike normal mode, the chant is initialized directly, with no separate
                    // download wait and no title screen.
                    _chant = InitializeVideo(KEY_CHANT, null, true);
                    break;
                case 1:
                    _chant.Visible = false;
                    // (400, 300) is half of SCREEN_WIDTH by SCREEN_HEIGHT, so with the centred
                    // registration point set next the video sits mid-screen.
                    _chant.Location = new Point(400, 300);
                    break;
                case 2:
                    // NaturalWidth and NaturalHeight are used because the standalone chant is
                    // never resized.
                    _chant.RegPoint = new Point(_chant.NaturalWidth / 2, _chant.NaturalHeight / 2);
                    _chant.Visible = true;
                    StateManager.WaitFor(_chant.Play());
                    break;
                case 3:
                    // JC_4 is the only audio left in the pruned standalone media set.
                    _instruct4 = InitializeAudio(KEY_LETSGO, AudioType.Voiceover,
                                                 AudioRequirement.Mandatory, true);
                    break;
                case 4:
                    _instruct4.Started += clickLetsGoAudioStarted;
                    _instruct4.Stopped += clickLetsGoAudioStopped;
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    break;
                case 5:
                    EnableUserInput(15000, false);
                    // Input is enabled and the step then waits on the JC_4 instruction, whose
                    // handlers make LetsGo flash while it plays.
                    WaitForInstruction(_instruct4);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
    }
}
