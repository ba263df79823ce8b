/*
 * Runs a sing-along activity as three numbered states, each stepping through interactions counted
 * by StateManager. In normal mode an intro video plays over a background, then the learner presses
 * the wall screen to start the main movie. In Standalone mode, set by the "Mode" activity setting,
 * the intro is skipped and the activity ends through LetsGo after the movie. Otherwise the learner
 * may replay the movie with PlayAgain, which is offered only while fewer than two replays have
 * happened, or go on with LetsGo. Audio start and stop events highlight and unhighlight the
 * matching button or wall screen.
 */
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Operation;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Widgets.UserConfirmationScreens;

namespace Imagine.Activities.SingAndChant
{
    [ActivityVisibility(ReleaseLevel.GAModeRowan, ReleaseVisibility.Visible)]
    [ProductFeature(Product.Imagine)]
    public class SingAndChant : Activity
    {
        private const int IntroductionState = 1;
        private const int PlayVideoState = 2;
        private const int RepeatOrLetsGoState = 3;
        
        private IGraphic _gBackground;
        /// <summary>
        /// Counts PlayAgain presses. Zero means the first viewing, when the movie assets are
        /// created and the video is placed; from 2 onwards PlayAgain is disabled.
        /// </summary>
        private int _timesPlayed;
        /// <summary>
        /// Exposes the private wall screen graphic to derived classes.
        /// </summary>
        protected IGraphic Test_gWallscreen
        {
            get
            {
                return _gWallscreen;
            }
        }

        protected IVideo Test_vMovie
        {
            get
            {
                return _vMovie;
            }
        }

        private string _sMikeIntro;
        private IVideo _vMikeIntro;
        private IGraphic _gWallscreen;
        private IVideo _vMovie;
        private IGraphic _gMovieStill;

        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private bool _bStandAloneMode;
        /// <summary>
        /// Z-order values set in Init: background 1 (intro video one above), wall screen 10, still
        /// 20, video 30. The movie therefore covers the still, which covers the wall screen.
        /// </summary>
        private int _baseLayer;
        private int _wallScreenLayer;
        private int _videoLayer;
       
        private int _stillLayer;

        public SingAndChant(ActivityDependencies dependencies)
            : base(dependencies)
        {
        }

        protected override void Init()
        {
            // Any Mode value other than exactly "Standalone", including the "Normal" default,
            // selects the normal flow.
            _bStandAloneMode = GetActivitySpecific("Mode", "Normal") == "Standalone";
            _baseLayer = 1;
            _wallScreenLayer = 10;
            _stillLayer = 20;
            _videoLayer = 30;
        }

        [State(IntroductionState)]
        public void Introduction()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    UserInput.Disable();
                    if (_bStandAloneMode)
                    {
                        // Standalone mode jumps straight to the movie, without the intro video or
                        // the wall screen.
                        StateManager.GoToState(PlayVideoState);
                    }
                    else
                    {
                        // A result of 1 selects the first dialog name; any other result selects
                        // the second.
                        _sMikeIntro = RandomFactory.Next(2) == 1 ? "mike_dialog_2" : "mike_dialog_9";
                    }
                    break;

                case 1:
                    _gBackground = InitializeGraphic("karaoke_screen");
                    _instruct2 = InitializeAudio("instruct2_nar");
                    _vMikeIntro = InitializeVideo(_sMikeIntro);

                    _gWallscreen = InitializeGraphic("wall_screen");
                    // The wall screen disables itself on press, so a second press cannot start the
                    // movie state again. It then restarts the timeout and moves to the movie.
                    _gWallscreen.Pressed += (s, e) =>
                        {
                            _gWallscreen.Disable();
                            TimeOutManager.Restart();
                            StateManager.GoToState(PlayVideoState);
                        };
                    break;
                case 2:
                    _gBackground.ZIndex = _baseLayer;
                    _gBackground.Location = new Point(0, 0);
                    _vMikeIntro.ZIndex = _baseLayer + 1;
                    _vMikeIntro.Location = new Point(0, 0);
                    break;

                case 3:
                    StateManager.WaitFor(_vMikeIntro.Play());
                    break;

                case 4:
                    // The intro video is disposed of and cleared once it has played, because no
                    // later state uses it.
                    _vMikeIntro.Dispose();
                    _vMikeIntro = null;

                    _gWallscreen.ZIndex = _wallScreenLayer; 
                    _gWallscreen.Location = new Point(505, 27);
                    _gWallscreen.Enable();
                    AudioManager.PlayInstruction(_instruct2);
                    // Input is enabled only after the intro has finished and the instruction has
                    // started, so the wall screen cannot be pressed during the intro.
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(PlayVideoState)]
        public void PlayVideo()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    // Assets are created only on the first viewing; replays reuse the same video,
                    // still and narration.
                    if (_timesPlayed == 0)
                    {
                        _vMovie = InitializeVideo("movie");
                        _instruct3 = InitializeAudio("instruct3_overview_nar");
                        _gMovieStill = InitializeGraphic("movie_still");
                    }
                    break;

                case 1:
                    _gMovieStill.Width = 800;
                    _gMovieStill.Height = 600;
                    _gMovieStill.ZIndex = _stillLayer;

                    // In normal mode the background and wall screen are hidden and input is
                    // disabled. The full-size still sits at the origin while the interaction waits
                    // for the overview narration, and this also happens on each replay.
                    if (!_bStandAloneMode)
                    {
                        // Move the background image to the top and big
                        SetUpForStandaloneMode();
                        _gMovieStill.Location = new Point(0, 0);

                        StateManager.WaitFor(AudioManager.Play(_instruct3));
                    }
                    break;

                case 2:
                    // Make sure this is visible only after we've repositioned it
                    _gMovieStill.Visible = false;
                    _vMovie.Visible = true;
                    // The video is placed and sized only on the first viewing; later viewings keep
                    // that placement.
                    if (_timesPlayed == 0)
                    {
                        _vMovie.ZIndex = _videoLayer;
                        _vMovie.Location = new Point(0, 0);
                        _vMovie.Resize(800, 600);
                    }
                    break;

                case 3:
                    StateManager.WaitFor(_vMovie.Play());
                    break;

                case 4:
                    _vMovie.Visible = false;

                    // Standalone mode ends through LetsGo. Otherwise the background returns and
                    // the still is shrunk to 175x150 at (535, 75).
                    if (_bStandAloneMode)
                    {
                        LetsGo();
                    }
                    else
                    {
                        _gBackground.Visible = true;
                        _gMovieStill.ZIndex = _stillLayer;
                        _gMovieStill.Location = new Point(535, 75);
                        _gMovieStill.Resize(175, 150);
                        _gMovieStill.Visible = true;
                    }
                    break;

                case 5:
                    StateManager.GoToNextState();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(RepeatOrLetsGoState)]
        public void RepeatOrLetsGo()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _instruct4 = InitializeAudio("instruct4_nar");
                    _instruct5 = InitializeAudio("instruct5_nar");
                    break;

                case 1:
                    var audio = InitializeAudioSequence(_instruct4, _instruct5);
                    // With _timesPlayed at 0 or 1, PlayAgain is offered. From 2 on it is disabled
                    // and instruct4, the first audio in the sequence, is removed so only the
                    // instruct5 prompt plays.
                    if(_timesPlayed < 2)
                    {
                        NavBar.EnableButton(NavBarButton.PlayAgain);                       
                    } else
                    {
                        NavBar.DisableButton(NavBarButton.PlayAgain);
                        audio.Audios.RemoveAt(0); // Don't play the play button audio
                    }                    
                    NavBar.EnableButton(NavBarButton.LetsGo);
                    NavBar.LegacyShow(false, false);

                    AudioManager.PlayInstruction(audio);
                    break;

                case 2:
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        private void SetUpForStandaloneMode()
        {
            DisableUserInput();
            _gBackground.Visible = false;
            _gWallscreen.Visible = false;
        }

        /// <summary>
        /// Undoes what AudioManager_AudioStarted does for the same audio names: it unhighlights the
        /// button or stops the wall screen flashing when that audio ends.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "letsgo":
                case "instruct5_nar": NavBar.Unhighlight(NavBarButton.LetsGo); break;
                case "instruct2_nar": _gWallscreen.StopFlashing(); break;
                case "instruct4_nar": NavBar.Unhighlight(NavBarButton.PlayAgain); break;

            }
        }

        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "letsgo":
                case "instruct5_nar": NavBar.Highlight(NavBarButton.LetsGo); break;
                case "instruct2_nar": _gWallscreen.StartFlashing(); break;
                case "instruct4_nar": NavBar.Highlight(NavBarButton.PlayAgain); break;
            }
        }

        public override void OnPlayAgainButton()
        {
            // The replay is counted before the state change. PlayVideo therefore sees a non-zero
            // count and skips creating and placing the movie, and RepeatOrLetsGo uses the count to
            // decide whether to offer another replay.
            _timesPlayed++;
            _gBackground.Visible = false;
            DisableUserInput();
            StateManager.GoToState(PlayVideoState);

            base.OnPlayAgainButton();
        }

    }
}
