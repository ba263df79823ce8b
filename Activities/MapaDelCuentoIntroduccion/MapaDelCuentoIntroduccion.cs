/*
 * Runs a five-box map lesson as a state machine: each [State] method is called with
 * StateManager.Interaction as its step index, does one step, then hands an animation, video or
 * audio to StateManager.WaitFor or calls GoToState. Intro shows a splash and an intro video; if
 * DataSet is above 1 it ends there with the FinishNext button, otherwise it builds the map and
 * enters Play. Play enables one box chosen by _clickCount. Pressing it opens that box's View
 * state, which zooms in, plays audio and video, zooms out leaving small icons, advances
 * _clickCount and returns to Play. After five boxes, End plays the outro.
 */
using Imagine.Activities;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;

namespace Imagine.Activities.MapaDelCuentoIntroduccion
{
    /// <summary>
    /// The class steps through the state ids declared below. StateManager calls the method tagged
    /// with the current state, and that method's switch on Interaction picks the step. In every
    /// state the default branch calls RepeatInteraction, which holds the state on its last step
    /// until a press handler or a GoToState call moves it on.
    /// </summary>
    [ActivityVisibility(ReleaseLevel.Exclude, ReleaseVisibility.Exclude)]
    [ProductFeature(Product.Espanol)]
    [ActivitySequenceName(ActivityName = "MapaParaCuentos")]
    public class MapaDelCuentoIntroduccion : Activity
    {

        /* States */
        protected const int Intro = 1;
        /// <summary>
        /// These are the state ids from Intro = 1 to End = 8, used in the [State] attributes and in
        /// GoToState. ViewPersonajes through ViewSolucion present _mapBox1 through _mapBox5 in that
        /// order, and Play returns to the next one by _clickCount.
        /// </summary>
        protected const int Play = 2;
        protected const int ViewPersonajes = 3;
        protected const int ViewEscenario = 4;
        protected const int ViewProblema = 5;
        protected const int ViewTrama = 6;
        protected const int ViewSolucion = 7;
        protected const int End = 8;

        /* Layers */
        private const int Layer1 = 1;
        /// <summary>
        /// These are draw-order values given to ZIndex. As used here: background 1, map boxes 2,
        /// zoom graphics at rest 3, their highlight sprites and the small icons 4, arrows and intro
        /// video 5, splash and gray overlay 6, the zoomed box with its video or large icons 7,
        /// trama highlight frames 8, outro 9. A zoomed box is raised to 7 so it sits above the
        /// overlay at 6, and it is dropped back to 3 afterwards.
        /// </summary>
        private const int Layer2 = 2;
        private const int Layer3 = 3;
        private const int Layer4 = 4;
        private const int Layer5 = 5;
        private const int Layer6 = 6;
        private const int Layer7 = 7;
        private const int Layer8 = 8;
        private const int Layer9 = 9;

        // Constant Parameters
        private const int ZoomFadeSpeed = 800;
        /// <summary>
        /// These are durations handed to the fade, resize and move calls. Zoom in and zoom out take
        /// ZoomSpeed, the cross-fade after zoom-out takes ZoomFadeSpeed, and the large video or
        /// icons fade in over IconFadeInSpeed.
        /// </summary>
        private const int ZoomSpeed = 500;
        private const int IconFadeInSpeed = 600;

        #region AssetDeclarations
        /// <summary>
        /// Videos are created only when needed: the intro in Intro step 0, each box's video in step
        /// 0 of its View state, the three trama videos one after another as each segment comes up,
        /// and the outro in End step 0.
        /// </summary>
        private IVideo _introVideo;
        private IVideo _outroVideo;
        private IVideo _personajeVideo;
        private IVideo _escenarioVideo;
        private IVideo _problemaVideo;
        private IVideo _solucionVideo;
        private IVideo _trama1Video;
        private IVideo _trama2Video;
        private IVideo _trama3Video;
        // Graphics
        private IGraphic _splashScreen;
        private IGraphic _arrows;
        private IGraphic _background;
        /// <summary>
        /// The gray overlay is faded in behind each zoomed box and faded out again on zoom-out;
        /// SetupIntroGraphics leaves it transparent at the origin on layer 6.
        /// </summary>
        private IGraphic _grayBackground;
        // MapBox Graphics
        private IGraphic _mapBox1;
        /// <summary>
        /// The _mapBoxN graphics are the fixed boxes on the map. The _mapBoxNZoom graphics are
        /// separate images of the same boxes; they carry the Pressed handlers, and each one is
        /// enlarged during its View state.
        /// </summary>
        private IGraphic _mapBox2;
        private IGraphic _mapBox3;
        private IGraphic _mapBox4;
        private IGraphic _mapBox5;
        private IGraphic _mapBox1Zoom;
        private IGraphic _mapBox2Zoom;
        private IGraphic _mapBox3Zoom;
        private IGraphic _mapBox4Zoom;
        private IGraphic _mapBox5Zoom;
        // MapBox Icon Graphics
        private IGraphic _personajesIconSm;
        /// <summary>
        /// Small icons are created in each View state and left on the map after zoom-out, so
        /// finished boxes keep a picture in their slot.
        /// </summary>
        private IGraphic _escenarioIconSm;
        private IGraphic _problemaIconSm;
        private IGraphic _tramaIconBegSm;
        private IGraphic _tramaIconMidSm;
        private IGraphic _tramaIconEndSm;
        private IGraphic _solucionIconSm;
        // More Graphics
        private IGraphic _personajesFrameLg;
        /// <summary>
        /// Lg and Sm frames are created with their video or icon as the second argument to
        /// InitializeGraphic. The Hi frames are standalone and mark the trama segment whose audio
        /// is playing.
        /// </summary>
        private IGraphic _escenarioFrameLg;
        private IGraphic _problemaFrameLg;
        private IGraphic _tramaBegFrameLg;
        private IGraphic _tramaMidFrameLg;
        private IGraphic _tramaEndFrameLg;
        private IGraphic _solucionFrameLg;
        private IGraphic _personajesFrameSm;
        private IGraphic _escenarioFrameSm;
        private IGraphic _problemaFrameSm;
        private IGraphic _tramaBegFrameSm;
        private IGraphic _tramaMidFrameSm;
        private IGraphic _tramaEndFrameSm;
        private IGraphic _solucionFrameSm;
        private IGraphic _tramaBegFrameHi;
        private IGraphic _tramaMidFrameHi;
        private IGraphic _tramaEndFrameHi;
        private IGraphic _tramaIconBegLg;
        private IGraphic _tramaIconMidLg;
        private IGraphic _tramaIconEndLg;

        // Helper Points
        private readonly Point _hidePoint = new Point(-2000, -2000);
        /// <summary>
        /// _hidePoint lies far off-screen. The _framePoint values are the small negative locations
        /// given to frames right after they are created.
        /// </summary>
        private readonly Point _framePointLg = new Point(-5, -5);
        private readonly Point _framePointTrama = new Point(-4, -4);
        private readonly Point _framePointSm = new Point(-3, -3);
        #endregion
        private bool _firstClick = true;
        /// <summary>
        /// _clickCount counts finished boxes and picks which box Play enables. It is reset to 0 in
        /// Intro, each View state adds one in its last step, and at 5 Play goes to End.
        /// </summary>
        private int _clickCount;
        /// <summary>
        /// This flag is set in Intro step 0 when DataSet is above 1. It skips the map on every
        /// later Intro step and selects which assets DisposeAll releases.
        /// </summary>
        private bool _isOnlyVideoDataset;
        /// <summary>
        /// The sequence is rebuilt in step 0 of every View state from that box's title and
        /// description audio, with the beginning segment added for trama, and it is played in a
        /// later step.
        /// </summary>
        private AudioSequence _mapBoxAudioSequence;
        private IAudio _introAudio;
        private IAudio _mapBox4Audio1;
        private IAudio _mapBox4Audio2;
        private IAudio _mapBox4Audio3;
        /// <summary>
        /// The Title audio for each box is loaded as an instruction and the View audio holds the
        /// description. Both are created in the box's View state and released in DisposeAll.
        /// </summary>
        private IAudio _mapBox1TitleAudio;
        private IAudio _mapBox2TitleAudio;
        private IAudio _mapBox3TitleAudio;
        private IAudio _mapBox4TitleAudio;
        private IAudio _mapBox5TitleAudio;
        private IAudio _mapBox1ViewAudio;
        private IAudio _mapBox2ViewAudio;
        private IAudio _mapBox3ViewAudio;
        private IAudio _mapBox4ViewAudio;
        private IAudio _mapBox5ViewAudio;
        private IAudio _finalAudio;

        #region TestingProperties
        /// <summary>
        /// These are protected read-only views of _clickCount and the five zoom graphics, so
        /// derived classes can observe progress through the map.
        /// </summary>
        protected int test_clickCount { get { return _clickCount; } }
        protected IGraphic test_mapBox1Zoom { get { return _mapBox1Zoom; } }

        protected IGraphic test_mapBox2Zoom { get { return _mapBox2Zoom; } }

        protected IGraphic test_mapBox3Zoom { get { return _mapBox3Zoom; } }

        protected IGraphic test_mapBox4Zoom { get { return _mapBox4Zoom; } }

        protected IGraphic test_mapBox5Zoom { get { return _mapBox5Zoom; } }


        #endregion

        public MapaDelCuentoIntroduccion(ActivityDependencies dependencies)
            : base(dependencies)
        {
        }

        [State(Intro)]
        public void Intro_State()
        {
            switch (StateManager.Interaction)
            {
                // Step 0 loads the assets. With DataSet 2 or more, only the splash and intro video
                // are loaded. Otherwise the map, the zoom graphics and the intro audio are also
                // created and the press handlers are attached. ClickOnMapBoxAction must follow
                // InitZoomingGraphics because it subscribes to the graphics that method creates.
                // _clickCount is reset to 0 so Play starts at the first box.
                case 0: // Intro
                    if (DataSet > 1)
                    {
                        _isOnlyVideoDataset = true;
                    }
                    else
                    {
                        InitIntroGraphics();
                        InitMapBoxGraphics();
                        InitZoomingGraphics();
                        InitIntroActivityAudio();
                        ClickOnMapBoxAction(); 
                        _clickCount = 0;
                    }
                    // The splash and intro video are loaded on both paths.
                    _splashScreen = InitializeGraphic("MDC_splashscreen_intro", autoLoad: true);
                    InitIntroVideo();

                    break;

                // Step 1 places the splash at the origin and, on the map path, lays out the map
                // behind it. SetupIntroGraphics also sets the splash to layer 6, which keeps it
                // above the map; on the video-only path that call is skipped.
                case 1:
                    _splashScreen.Location = Point.Origin;

                    if (!_isOnlyVideoDataset)
                    {
                        SetupIntroGraphics();
                    }
                    
                    // This is a one-second pause with the splash showing, using the same units as
                    // the speed constants.
                    StateManager.WaitFor(Delay(1000));
                    break;

                // The intro video goes to layer 5, beneath the splash at layer 6, so fading the
                // splash out over 500 reveals the video already in place.
                case 2:
                    _introVideo.Location = Point.Origin;
                    _introVideo.ZIndex = Layer5;

                    StateManager.WaitFor(_splashScreen.FadeOut(500));
                    break;

                case 3:
                    StateManager.WaitFor(_introVideo.Play());
                    break;

                // On the map path the intro video fades out to uncover the map. On the video-only
                // path this step waits on nothing, and the next step follows directly.
                case 4:
                    if (!_isOnlyVideoDataset)
                    {
                        StateManager.WaitFor(_introVideo.FadeOut(500));
                    }
                    break;

                // On the map path, the intro audio is registered as the last instruction rather
                // than played, and the intro video is released because no later step uses it. On
                // the video-only path, the closing instruction is loaded for step 6.
                case 5:
                    if (!_isOnlyVideoDataset)
                    {
                        AudioManager.SetLastInstruction(_introAudio);
                        _introVideo.Dispose();
                    }
                    else
                    {
                        _finalAudio = InitializeAudio("Instruct2", AudioType.Instruction);
                    }
                    break;

                // The map path ends by entering Play. The video-only path finishes here with the
                // same ending End uses: the closing instruction, user input, and the flashing
                // FinishNext button. It then idles on the default branch.
                case 6:
                    if (!_isOnlyVideoDataset)
                    {
                        StateManager.GoToState(Play);
                    }                    
                    else
                    {
                        AudioManager.PlayInstruction(_finalAudio);
                        EnableUserInput();
                        NavBar.EnableButton(NavBarButton.FinishNext);
                        NavBar.StartFlashing(NavBarButton.FinishNext);
                        NavBar.LegacyShow();
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Play)]
        public void Play_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Only the zoom graphic matching _clickCount is enabled, and its map box
                    // flashes, so boxes are taken in order: 0 Personajes, 1 Escenario, 2 Problema,
                    // 3 Trama, 4 Solucion. For example, after ViewEscenario raises _clickCount
                    // from 1 to 2, the next pass enables _mapBox3Zoom. Step 1 falls to
                    // RepeatInteraction until that graphic's Pressed handler calls GoToState.
                    switch (_clickCount)
                    {
                        case 0: // Personajes
                            EnableUserInput();
                            _mapBox1Zoom.Enable();
                            _mapBox1.StartFlashing();
                            break;
                        
                        case 1: // Escenario
                            EnableUserInput();
                            _mapBox2Zoom.Enable();
                            _mapBox2.StartFlashing();
                            break;
                        
                        case 2: // Problema
                            EnableUserInput();
                            _mapBox3Zoom.Enable();
                            _mapBox3.StartFlashing();
                            break;
                        
                        case 3: // Trama - Inicio - Medio - Final
                            EnableUserInput();
                            _mapBox4Zoom.Enable();
                            _mapBox4.StartFlashing();
                            break;
                        
                        case 4: // Solucion
                            EnableUserInput();
                            _mapBox5Zoom.Enable();
                            _mapBox5.StartFlashing();
                            break;
                        
                        // All five boxes are done, so the lesson moves on to the outro.
                        case 5:
                            StateManager.GoToState(End);
                            break;
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// ViewPersonajes sets the pattern that ViewEscenario, ViewProblema and ViewSolucion repeat
        /// with their own assets and zoom-out coordinates. Step 0 loads, 1 zooms in, 2 fades in the
        /// video, 3 plays title and description audio, and 4 plays the video. Step 5 zooms out and
        /// cross-fades to the small icon, and step 6 resets and returns to Play.
        /// </summary>
        [State(ViewPersonajes)]
        public void ViewPersonajes_State()
        {
            switch (StateManager.Interaction)
            {
                // Flashing stops and input is turned off for the length of the presentation; Play
                // turns input back on for the next box.
                case 0:
                    _mapBox1.StopFlashing();
                    DisableUserInput();

                    // The title audio is typed as an instruction. The sequence plays the title,
                    // then the description, in step 3.
                    _mapBox1ViewAudio = InitializeAudio("MapBox1Description");
                    _mapBox1TitleAudio = InitializeAudio("MapBox1Title", AudioType.Instruction);
                    _mapBoxAudioSequence = new AudioSequence(_mapBox1TitleAudio, _mapBox1ViewAudio);

                    // Icons & VOs
                    _personajesIconSm = InitializeGraphic("Goldi_Personajes_Sm", autoLoad: true);
                    _personajeVideo = InitializeVideo("Goldi_Personajes");

                    // Frame Highlights
                    _personajesFrameLg = InitializeGraphic("MDC_Icon_Zoom_Frame", _personajeVideo, autoLoad: true);
                    _personajesFrameSm = InitializeGraphic("MDC_Icon_Sm_Frame", _personajesIconSm, autoLoad: true);
                    break;

                // Step 1 prepares everything hidden, then zooms. The zoom graphic is reset to 0.49
                // before ResizeTo(1), so the growth starts from map scale. It is disabled while
                // enlarged, raised to layer 7 above the overlay, and made fully opaque from its
                // resting 0.01. Only the move is awaited; the resize and the overlay fade use the
                // same ZoomSpeed.
                case 1:
                    // Hide All Icons/VOs
                    _personajeVideo.Opacity = 0;
                    _personajesIconSm.Opacity = 0;
                    // The small icon gets its map size now, 124 by 126. Its frame below is set to
                    // 135 by 137 at (-3,-3), a few pixels larger than the icon.
                    _personajesIconSm.Width = 124;
                    _personajesIconSm.Height = 126;
                    _mapBox1Zoom.Resize(0.49);

                    // Adjust Frames
                    _personajesFrameLg.Location = _framePointLg;
                    _personajesFrameSm.Location = _framePointSm;
                    _personajesFrameSm.Width = 135;
                    _personajesFrameSm.Height = 137;
                    
                    // Then Zoom In
                    _mapBox1Zoom.Disable();
                    _mapBox1Zoom.ZIndex = Layer7;
                    _mapBox1.Unhighlight();
                    _mapBox1Zoom.Opacity = 1;

                    _grayBackground.FadeIn(ZoomSpeed);
                    _mapBox1Zoom.ResizeTo(1, ZoomSpeed); 
                    StateManager.WaitFor(_mapBox1Zoom.MoveTo(new Point(233, 66), ZoomSpeed));
                    break;

                // The video is placed inside the enlarged box, 60 right of and 118 below the box's
                // zoomed location (233,66), then faded in.
                case 2:
                    _personajeVideo.ZIndex = Layer7;
                    _personajeVideo.Location = new Point(293, 184);

                    StateManager.WaitFor(_personajeVideo.FadeIn(IconFadeInSpeed));
                    break;

                // The title and description play in order, and step 4 comes only after the
                // sequence has been awaited.
                case 3:
                    StateManager.WaitFor(AudioManager.Play(_mapBoxAudioSequence));
                    break;

                case 4:
                    StateManager.WaitFor(_personajeVideo.Play());
                    break;

                // On zoom-out, the box and video shrink to 0.49 while moving to the map slot, and
                // the wait covers only the video's move. The small icon is then put exactly where
                // the video ends, (50,116). As the video, box and overlay fade out over
                // ZoomFadeSpeed, the icon fades in on the same spot.
                case 5:
                    // Begin ZoomOut
                    _mapBox1Zoom.ResizeTo(0.49, ZoomSpeed);    
                    _personajeVideo.ResizeTo(0.49, ZoomSpeed);
                    
                    _mapBox1Zoom.MoveTo(new Point(33, 62), ZoomSpeed);
                    StateManager.WaitFor(_personajeVideo.MoveTo(new Point(50, 116), ZoomSpeed));
                    
                    // Show MapBox Title Icons
                    _personajesIconSm.ZIndex = Layer4;                    
                    _personajesIconSm.Location = new Point(50, 116);
                    _personajesIconSm.FadeIn(ZoomFadeSpeed);

                    // Fade Out
                    _mapBox1Zoom.FadeOut(ZoomFadeSpeed);
                    _personajeVideo.FadeOut(ZoomFadeSpeed);
                    _grayBackground.FadeOut(ZoomFadeSpeed);
                    break;

                // The icon is set fully opaque so it ends visible whatever point its fade has
                // reached. The zoom graphic is hidden and returned to layer 3. _clickCount goes
                // from 0 to 1 before GoToState(Play), so Play enables Escenario next.
                case 6:
                    // Cleanup
                    _personajeVideo.Dispose();
                    _personajesIconSm.Opacity = 1;

                    // Reset
                    _mapBox1Zoom.Opacity = 0;
                    _mapBox1Zoom.ZIndex = Layer3;
                    _clickCount++;
                    StateManager.GoToState(Play);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(ViewEscenario)]
        public void ViewEscenario_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _mapBox2.StopFlashing();
                    DisableUserInput();

                    _mapBox2ViewAudio = InitializeAudio("MapBox2Description");
                    _mapBox2TitleAudio = InitializeAudio("MapBox2Title", AudioType.Instruction);
                    _mapBoxAudioSequence = new AudioSequence(_mapBox2TitleAudio, _mapBox2ViewAudio);

                    // Icons & VOs
                    _escenarioVideo = InitializeVideo("Goldi_Escenario");
                    _escenarioIconSm = InitializeGraphic("Goldi_Escenario_Sm", autoLoad: true);
                    
                    // Frame Highlights
                    _escenarioFrameLg = InitializeGraphic("MDC_Icon_Zoom_Frame", _escenarioVideo, autoLoad: true);
                    _escenarioFrameSm = InitializeGraphic("MDC_Icon_Sm_Frame", _escenarioIconSm, autoLoad: true);
                    break;

                case 1:
                    // Hide All Icons/VOs
                    _escenarioVideo.Opacity = 0;
                    _escenarioIconSm.Opacity = 0;
                    _escenarioIconSm.Width = 124;
                    _escenarioIconSm.Height = 126;
                    _mapBox2Zoom.Resize(0.49);

                    // Adjust Frames
                    _escenarioFrameLg.Location = _framePointLg;
                    _escenarioFrameSm.Location = _framePointSm;
                    _escenarioFrameSm.Width = 135;
                    _escenarioFrameSm.Height = 137;
                    
                    // Then Zoom In
                    _mapBox2Zoom.Disable();
                    _mapBox2Zoom.ZIndex = Layer7;
                    _mapBox2.Unhighlight();
                    _mapBox2Zoom.Opacity = 1;

                    _grayBackground.FadeIn(ZoomSpeed);
                    _mapBox2Zoom.ResizeTo(1, ZoomSpeed); 
                    StateManager.WaitFor(_mapBox2Zoom.MoveTo(new Point(233, 66), ZoomSpeed));
                    break;

                case 2:
                    _escenarioVideo.ZIndex = Layer7;
                    _escenarioVideo.Location = new Point(293, 184);

                    StateManager.WaitFor(_escenarioVideo.FadeIn(IconFadeInSpeed));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(_mapBoxAudioSequence));
                    break;

                case 4:
                    StateManager.WaitFor(_escenarioVideo.Play());
                    break;

                case 5:
                    // Begin ZoomOut
                    _mapBox2Zoom.ResizeTo(0.49, ZoomSpeed);
                    _escenarioVideo.ResizeTo(0.49, ZoomSpeed);

                    // Escenario zooms out to the lower-left slot: the box moves to (34,304) and
                    // the video to (50,354), where its small icon then appears.
                    _mapBox2Zoom.MoveTo(new Point(34, 304), ZoomSpeed);
                    StateManager.WaitFor(_escenarioVideo.MoveTo(new Point(50, 354), ZoomSpeed));
                    
                    // Show MapBox Title Icons
                    _escenarioIconSm.ZIndex = Layer4;
                    _escenarioIconSm.Location = new Point(50, 354);
                    _escenarioIconSm.FadeIn(ZoomFadeSpeed);

                    // Fade Out
                    _mapBox2Zoom.FadeOut(ZoomFadeSpeed);
                    _escenarioVideo.FadeOut(ZoomFadeSpeed);
                    _grayBackground.FadeOut(ZoomFadeSpeed);
                    break;

                case 6:
                    // Cleanup
                    _escenarioVideo.Dispose();
                    _escenarioIconSm.Opacity = 1;

                    // Reset
                    _mapBox2Zoom.Opacity = 0;
                    _mapBox2Zoom.ZIndex = Layer3;
                    _clickCount++;
                    StateManager.GoToState(Play);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(ViewProblema)]
        public void ViewProblema_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _mapBox3.StopFlashing();
                    DisableUserInput();

                    _mapBox3ViewAudio = InitializeAudio("MapBox3Description");
                    _mapBox3TitleAudio = InitializeAudio("MapBox3Title", AudioType.Instruction);
                    _mapBoxAudioSequence = new AudioSequence(_mapBox3TitleAudio, _mapBox3ViewAudio);

                    // Icons & VOs
                    _problemaVideo = InitializeVideo("Goldi_Problema");
                    _problemaIconSm = InitializeGraphic("Goldi_Problema_Sm", autoLoad: true);
                    
                    // Frame Highlights
                    _problemaFrameLg = InitializeGraphic("MDC_Icon_Zoom_Frame", _problemaVideo, autoLoad: true);
                    _problemaFrameSm = InitializeGraphic("MDC_Icon_Sm_Frame", _problemaIconSm, autoLoad: true);
                    break;

                case 1:
                    // Hide All Icons/VOs
                    _problemaVideo.Opacity = 0;
                    _problemaIconSm.Opacity = 0;
                    _mapBox3Zoom.Resize(0.49);
                    _problemaIconSm.Width = 124;
                    _problemaIconSm.Height = 126;

                    // Adjust Frames
                    _problemaFrameLg.Location = _framePointLg;
                    _problemaFrameSm.Location = _framePointSm;
                    _problemaFrameSm.Width = 135;
                    _problemaFrameSm.Height = 137;

                    // Then Zoom In
                    _mapBox3Zoom.Disable();
                    _mapBox3Zoom.ZIndex = Layer7;
                    _mapBox3.Unhighlight();
                    _mapBox3Zoom.Opacity = 1;

                    _grayBackground.FadeIn(ZoomSpeed);
                    _mapBox3Zoom.ResizeTo(1, ZoomSpeed); 
                    StateManager.WaitFor(_mapBox3Zoom.MoveTo(new Point(233, 66), ZoomSpeed));
                    break;

                case 2:
                    _problemaVideo.ZIndex = Layer7;
                    _problemaVideo.Location = new Point(293, 184);

                    StateManager.WaitFor(_problemaVideo.FadeIn(IconFadeInSpeed));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(_mapBoxAudioSequence));
                    break;

                case 4:
                    StateManager.WaitFor(_problemaVideo.Play());
                    break;

                case 5:
                    // Begin ZoomOut
                    _mapBox3Zoom.ResizeTo(0.49, ZoomSpeed);
                    _problemaVideo.ResizeTo(0.49, ZoomSpeed);

                    // Problema zooms out to (215,120), and its video and small icon land at
                    // (242,178).
                    _mapBox3Zoom.MoveTo(new Point(215, 120), ZoomSpeed);
                    StateManager.WaitFor(_problemaVideo.MoveTo(new Point(242, 178), ZoomSpeed));
                    
                    // Show MapBox Title Icons
                    _problemaIconSm.ZIndex = Layer4;
                    _problemaIconSm.Location = new Point(242, 178);
                    _problemaIconSm.FadeIn(ZoomFadeSpeed);

                    // Fade Out
                    _mapBox3Zoom.FadeOut(ZoomFadeSpeed);
                    _problemaVideo.FadeOut(ZoomFadeSpeed);
                    _grayBackground.FadeOut(ZoomFadeSpeed);
                    break;

                case 6:
                    // Cleanup
                    _problemaVideo.Dispose();
                    _problemaIconSm.Opacity = 1;

                    // Reset
                    _mapBox3Zoom.Opacity = 0;
                    _mapBox3Zoom.ZIndex = Layer3;
                    _clickCount++;
                    StateManager.GoToState(Play);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The trama box has three segments, beginning, middle and end, each with its own large
        /// icon, small icon, frames and video. After zoom-in, the title, description and beginning
        /// audio play as one sequence. Then each segment's video plays over its large icon,
        /// followed by the next segment's audio. AudioManager_AudioStarted shows a segment's
        /// highlight frame when its audio starts, and the frame is hidden after that segment's
        /// video. The state has ten steps and rests at 0.92 scale instead of 0.49.
        /// </summary>
        [State(ViewTrama)]
        public void ViewTrama_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _mapBox4.StopFlashing();
                    DisableUserInput();

                    // The segment audio names must match the strings tested in
                    // AudioManager_AudioStarted. The beginning segment closes the sequence built
                    // below, while the middle and end segments are played on their own in steps 4
                    // and 6.
                    _mapBox4ViewAudio = InitializeAudio("MapBox4Description");
                    _mapBox4TitleAudio = InitializeAudio("MapBox4Title", AudioType.Instruction);
                    _mapBox4Audio1 = InitializeAudio("MapBox4Beginning");
                    _mapBox4Audio2 = InitializeAudio("MapBox4Middle");
                    _mapBox4Audio3 = InitializeAudio("MapBox4End");
                    _mapBoxAudioSequence = new AudioSequence(_mapBox4TitleAudio, _mapBox4ViewAudio, _mapBox4Audio1);

                    // Icons & VOs
                    _tramaIconBegSm = InitializeGraphic("Goldi_Trama1_Sm", autoLoad: true);
                    _tramaIconMidSm = InitializeGraphic("Goldi_Trama2_Sm", autoLoad: true);
                    _tramaIconEndSm = InitializeGraphic("Goldi_Trama3_Sm", autoLoad: true);
                    _tramaIconBegLg = InitializeGraphic("Goldi_Trama1_Lg", autoLoad: true);
                    _tramaIconMidLg = InitializeGraphic("Goldi_Trama2_Lg", autoLoad: true);
                    _tramaIconEndLg = InitializeGraphic("Goldi_Trama3_Lg", autoLoad: true);

                    // Icon Highlights
                    _tramaBegFrameLg = InitializeGraphic("MDC_Icon_Zoom_Frame_Trama", _tramaIconBegLg, autoLoad: true);
                    _tramaMidFrameLg = InitializeGraphic("MDC_Icon_Zoom_Frame_Trama", _tramaIconMidLg, autoLoad: true);
                    _tramaEndFrameLg = InitializeGraphic("MDC_Icon_Zoom_Frame_Trama", _tramaIconEndLg, autoLoad: true);
                    _tramaBegFrameSm = InitializeGraphic("MDC_Icon_Sm_Frame", _tramaIconBegSm, autoLoad: true);
                    _tramaMidFrameSm = InitializeGraphic("MDC_Icon_Sm_Frame", _tramaIconMidSm, autoLoad: true);
                    _tramaEndFrameSm = InitializeGraphic("MDC_Icon_Sm_Frame", _tramaIconEndSm, autoLoad: true);
                    // The three Hi frames are created without a second argument and are given
                    // absolute positions in step 1.
                    _tramaBegFrameHi = InitializeGraphic("MDC_Icon_Zoom_Frame_Trama_hi", autoLoad: true);
                    _tramaMidFrameHi = InitializeGraphic("MDC_Icon_Zoom_Frame_Trama_hi", autoLoad: true);
                    _tramaEndFrameHi = InitializeGraphic("MDC_Icon_Zoom_Frame_Trama_hi", autoLoad: true);
                    break;

                // The Hi frames start hidden at 141 by 141 on layer 8, above the large icons on 7.
                // Each sits about 11 pixels up and left of its large icon: the icons are at x 349
                // and y 134, 272, 411, and the frames at x 338 and y 123, 260.416, 400.286.
                case 1:
                    // Adjust Frames
                    _tramaBegFrameLg.Location = _framePointTrama;
                    _tramaMidFrameLg.Location = _framePointTrama;
                    _tramaEndFrameLg.Location = _framePointTrama;
                    _tramaBegFrameSm.Location = _framePointSm;
                    _tramaMidFrameSm.Location = _framePointSm;
                    _tramaEndFrameSm.Location = _framePointSm;
                    _tramaBegFrameSm.Width = 107;
                    _tramaBegFrameSm.Height = 106;
                    _tramaMidFrameSm.Width = 107;
                    _tramaMidFrameSm.Height = 106;
                    _tramaEndFrameSm.Width = 107;
                    _tramaEndFrameSm.Height = 106;
                    _tramaBegFrameHi.Visible = false;                            
                    _tramaMidFrameHi.Visible = false;                            
                    _tramaEndFrameHi.Visible = false;
                    _tramaBegFrameHi.Resize(141, 141);
                    _tramaMidFrameHi.Resize(141, 141);
                    _tramaEndFrameHi.Resize(141, 141);
                    _tramaBegFrameHi.Location = new Point(338, 123);
                    _tramaMidFrameHi.Location = new Point(338, 260.416);
                    _tramaEndFrameHi.Location = new Point(338, 400.286);
                    _tramaBegFrameHi.ZIndex = Layer8;
                    _tramaMidFrameHi.ZIndex = Layer8;
                    _tramaEndFrameHi.ZIndex = Layer8;

                    // Hide All Icons/VOs
                    _tramaIconBegSm.Opacity = 0;
                    _tramaIconMidSm.Opacity = 0;
                    _tramaIconEndSm.Opacity = 0;
                    _tramaIconBegSm.Width = 98;
                    _tramaIconBegSm.Height = 98;
                    _tramaIconMidSm.Width = 98;
                    _tramaIconMidSm.Height = 98;
                    _tramaIconEndSm.Width = 98;
                    _tramaIconEndSm.Height = 98;
                    _tramaIconBegLg.Opacity = 0;
                    _tramaIconMidLg.Opacity = 0;
                    _tramaIconEndLg.Opacity = 0;
                    // The trama zoom graphic is reset to its resting scale of 0.92, then grows to
                    // 1 while moving to (313,66).
                    _mapBox4Zoom.Resize(0.92);

                    // Then Zoom In
                    _mapBox4Zoom.Disable();
                    _mapBox4Zoom.ZIndex = Layer7;
                    _mapBox4.Unhighlight();
                    _mapBox4Zoom.Opacity = 1;

                    _grayBackground.FadeIn(ZoomSpeed);
                    _mapBox4Zoom.ResizeTo(1, ZoomSpeed);
                    StateManager.WaitFor(_mapBox4Zoom.MoveTo(new Point(313, 66), ZoomSpeed));
                    break;

                // The three large icons fade in together, and the wait is placed on the last one's
                // fade. The first segment's video is created here so step 3 can place it, and the
                // audio sequence ends with the beginning segment, whose start shows the first
                // highlight frame.
                case 2:
                    _tramaIconBegLg.ZIndex = Layer7;
                    _tramaIconBegLg.Location = new Point(349, 134);

                    _tramaIconBegLg.FadeIn(IconFadeInSpeed);

                    _tramaIconMidLg.ZIndex = Layer7;
                    _tramaIconMidLg.Location = new Point(349, 272);

                    _tramaIconMidLg.FadeIn(IconFadeInSpeed);

                    _tramaIconEndLg.ZIndex = Layer7;
                    _tramaIconEndLg.Location = new Point(349, 411);

                    StateManager.WaitFor(_tramaIconEndLg.FadeIn(IconFadeInSpeed));

                    _trama1Video = InitializeVideo("Goldi_Trama1");

                    StateManager.WaitFor(AudioManager.Play(_mapBoxAudioSequence));
                    break;

                // Each segment video is placed at its large icon's current location on layer 7, so
                // it plays over that icon.
                case 3:
                    _trama1Video.Location = _tramaIconBegLg.Location;
                    _trama1Video.ZIndex = Layer7;
                    StateManager.WaitFor(_trama1Video.Play());
                    break;

                // After segment one, its highlight is hidden, its video released and the next
                // video created. The middle audio is then played, and its start shows the middle
                // highlight.
                case 4:
                    _tramaBegFrameHi.Visible = false;
                    _trama1Video.Dispose();
                    _trama2Video = InitializeVideo("Goldi_Trama2");

                    StateManager.WaitFor(AudioManager.Play(_mapBox4Audio2));
                    break;

                case 5:
                    _trama2Video.Location = _tramaIconMidLg.Location;
                    _trama2Video.ZIndex = Layer7;
                    StateManager.WaitFor(_trama2Video.Play());
                    break;

                case 6:
                    _tramaMidFrameHi.Visible = false;
                    _trama2Video.Dispose();
                    _trama3Video = InitializeVideo("Goldi_Trama3");

                    StateManager.WaitFor(AudioManager.Play(_mapBox4Audio3));
                    break;

                case 7:
                    _trama3Video.Location = _tramaIconEndLg.Location;
                    _trama3Video.ZIndex = Layer7;
                    StateManager.WaitFor(_trama3Video.Play());
                    break;

                // After the last segment, the box shrinks back to 0.92 and the large icons to 0.82
                // as they move into the map column at x 448. The wait covers only the end icon's
                // move. The small icons then appear at the same three points, y 129, 254 and 382,
                // and fade in while the large icons, the box and the overlay fade out.
                case 8:
                    _tramaEndFrameHi.Visible = false;
                    _trama3Video.Dispose();

                    // Begin ZoomOut
                    _mapBox4Zoom.ResizeTo(0.92, ZoomSpeed);
                    _tramaIconBegLg.ResizeTo(0.82, ZoomSpeed);
                    _tramaIconMidLg.ResizeTo(0.82, ZoomSpeed);
                    _tramaIconEndLg.ResizeTo(0.82, ZoomSpeed);

                    _mapBox4Zoom.MoveTo(new Point(408, 62), ZoomSpeed);
                    _tramaIconBegLg.MoveTo(new Point(448, 129), ZoomSpeed);
                    _tramaIconMidLg.MoveTo(new Point(448, 254), ZoomSpeed);
                    StateManager.WaitFor(_tramaIconEndLg.MoveTo(new Point(448, 382), ZoomSpeed));

                    // Show MapBox Title Icons
                    _tramaIconBegSm.ZIndex = Layer4;
                    _tramaIconBegSm.Location = new Point(448, 129);
                    _tramaIconBegSm.FadeIn(ZoomFadeSpeed);

                    _tramaIconMidSm.ZIndex = Layer4;
                    _tramaIconMidSm.Location = new Point(448, 254);
                    _tramaIconMidSm.FadeIn(ZoomFadeSpeed);

                    _tramaIconEndSm.ZIndex = Layer4;
                    _tramaIconEndSm.Location = new Point(448, 382);
                    _tramaIconEndSm.FadeIn(ZoomFadeSpeed);

                    // Fade Out
                    _mapBox4Zoom.FadeOut(ZoomFadeSpeed);
                    _tramaIconBegLg.FadeOut(ZoomFadeSpeed);
                    _tramaIconMidLg.FadeOut(ZoomFadeSpeed);
                    _tramaIconEndLg.FadeOut(ZoomFadeSpeed);
                    _grayBackground.FadeOut(ZoomFadeSpeed);
                    break;

                // The small icons are set fully opaque on layer 4, and the zoom graphic is hidden
                // on layer 3. _clickCount goes from 3 to 4, so Play enables Solucion next.
                case 9:
                    // Reset
                    _mapBox4Zoom.Opacity = 0;

                    _tramaIconBegSm.Opacity = 1;
                    _tramaIconMidSm.Opacity = 1;
                    _tramaIconEndSm.Opacity = 1;

                    _mapBox4Zoom.ZIndex = Layer3;
                    _tramaIconBegSm.ZIndex = Layer4;
                    _tramaIconMidSm.ZIndex = Layer4;
                    _tramaIconEndSm.ZIndex = Layer4;
                    _clickCount++;
                    StateManager.GoToState(Play);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Solucion is the fifth box. It follows the ViewPersonajes steps, and its increment takes
        /// _clickCount to 5, so the following Play pass goes to End.
        /// </summary>
        [State(ViewSolucion)]
        public void ViewSolucion_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _mapBox5.StopFlashing();
                    DisableUserInput();

                    _mapBox5ViewAudio = InitializeAudio("MapBox5Description");
                    _mapBox5TitleAudio = InitializeAudio("MapBox5Title", AudioType.Instruction);
                    _mapBoxAudioSequence = new AudioSequence(_mapBox5TitleAudio, _mapBox5ViewAudio);

                    // Icons & VOs
                    _solucionVideo = InitializeVideo("Goldi_Solucion");
                    _solucionIconSm = InitializeGraphic("Goldi_Solucion_Sm", autoLoad: true); 
                    
                    // Frame Highlights
                    _solucionFrameLg = InitializeGraphic("MDC_Icon_Zoom_Frame", _solucionVideo, autoLoad: true);
                    _solucionFrameSm = InitializeGraphic("MDC_Icon_Sm_Frame", _solucionIconSm, autoLoad: true);
                    break;

                case 1:
                    // Hide All Icons/VOs
                    _solucionVideo.Opacity = 0;
                    _solucionIconSm.Opacity = 0;
                    _mapBox5Zoom.Resize(0.49);
                    _solucionIconSm.Width = 124;
                    _solucionIconSm.Height = 126;

                    // Adjust Frames
                    _solucionFrameLg.Location = _framePointLg;
                    _solucionFrameSm.Location = _framePointSm;
                    _solucionFrameSm.Width = 135;
                    _solucionFrameSm.Height = 137;

                    // Then Zoom In
                    _mapBox5Zoom.Disable();
                    _mapBox5Zoom.ZIndex = Layer7;
                    _mapBox5.Unhighlight();
                    _mapBox5Zoom.Opacity = 1;

                    _grayBackground.FadeIn(ZoomSpeed); 
                    _mapBox5Zoom.ResizeTo(1, ZoomSpeed);
                    StateManager.WaitFor(_mapBox5Zoom.MoveTo(new Point(233, 66), ZoomSpeed));
                    break;

                case 2:
                    _solucionVideo.ZIndex = Layer7;
                    _solucionVideo.Location = new Point(293, 184);

                    StateManager.WaitFor(_solucionVideo.FadeIn(IconFadeInSpeed));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(_mapBoxAudioSequence));
                    break;

                case 4:
                    StateManager.WaitFor(_solucionVideo.Play());
                    break;

                case 5:
                    // Begin ZoomOut
                    _mapBox5Zoom.ResizeTo(0.49, ZoomSpeed);
                    _solucionVideo.ResizeTo(0.49, ZoomSpeed);

                    // Solucion zooms out to the right-hand slot: the box moves to (600,118), and
                    // the video and small icon land at (627,178).
                    _mapBox5Zoom.MoveTo(new Point(600, 118), ZoomSpeed);
                    StateManager.WaitFor(_solucionVideo.MoveTo(new Point(627, 178), ZoomSpeed));
                    
                    // Show MapBox Title Icons
                    _solucionIconSm.ZIndex = Layer4;
                    _solucionIconSm.Location = new Point(627, 178);
                    _solucionIconSm.FadeIn(ZoomFadeSpeed);

                    // Fade Out
                    _mapBox5Zoom.FadeOut(ZoomFadeSpeed);
                    _solucionVideo.FadeOut(ZoomFadeSpeed);
                    _grayBackground.FadeOut(ZoomFadeSpeed);
                    break;

                case 6:
                    // Cleanup
                    _solucionVideo.Dispose();

                    // Reset
                    _mapBox5Zoom.Opacity = 0;
                    _solucionIconSm.Opacity = 1;
                    _mapBox5Zoom.ZIndex = Layer3;
                    _clickCount++;
                    StateManager.GoToState(Play);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// End is reached from Play once _clickCount is 5. Step 0 disables input, loads the closing
        /// instruction and the outro, and clears every box highlight. Step 1 plays the outro on
        /// layer 9, above everything. Step 2 plays the closing instruction, re-enables input, and
        /// enables, flashes and shows FinishNext; the state then idles on the default branch.
        /// </summary>
        [State(End)]
        public void End_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _finalAudio = InitializeAudio("Instruct2", AudioType.Instruction);
                    _outroVideo = InitializeVideo("outro");

                    HighlightMapBoxes(false);
                    break;

                case 1:
                    _outroVideo.Location = Point.Origin;
                    _outroVideo.ZIndex = Layer9;
                    StateManager.WaitFor(_outroVideo.Play());
                    break;

                case 2:
                    AudioManager.PlayInstruction(_finalAudio);
                    EnableUserInput();
                    NavBar.EnableButton(NavBarButton.FinishNext);
                    NavBar.StartFlashing(NavBarButton.FinishNext);
                    NavBar.LegacyShow();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #region InitSetups

        /// <summary>
        /// The intro instruction is loaded as plain audio. Intro step 5 registers it as the last
        /// instruction, and AudioManager_AudioStopped matches its name "Instruct1" to clear the box
        /// highlights.
        /// </summary>
        private void InitIntroActivityAudio()
        {
            _introAudio = InitializeAudio("Instruct1");
        }

        private void InitIntroVideo()
        {
            _introVideo = InitializeVideo("intro");
        }

        private void InitIntroGraphics() 
        {
            _arrows = InitializeGraphic("MDC_arrows", autoLoad: true);
            _background = InitializeGraphic("MDC_background", autoLoad: true);
            _grayBackground = InitializeGraphic("GreyBackground", autoLoad: true);
        }

        /// <summary>
        /// This runs in Intro step 1, after the Init methods have created these graphics. The
        /// overlay is moved off-screen, faded out with zero duration so it turns transparent at
        /// once, then returned to the origin on layer 6. Each View state then needs only FadeIn and
        /// FadeOut on it. The splash is also lifted to layer 6 above the map.
        /// </summary>
        private void SetupIntroGraphics() 
        {
            _background.Location = Point.Origin;
            _arrows.Location = Point.Origin;
            _grayBackground.Location = _hidePoint;
            _grayBackground.FadeOut(0);

            _background.ZIndex = Layer1;
            _arrows.ZIndex = Layer5;
            _splashScreen.ZIndex = Layer6;
            _grayBackground.ZIndex = Layer6;
            _grayBackground.Location = Point.Origin;
        }

        /// <summary>
        /// This creates the five map boxes, each with its own highlight sprite. All are placed at
        /// (0,-2) on layer 2, beneath the zoom graphics on layer 3.
        /// </summary>
        private void InitMapBoxGraphics()
        {
            _mapBox1 = InitializeGraphic("MDC_personajes_box", autoLoad: true);
            _mapBox2 = InitializeGraphic("MDC_escenario_box", autoLoad: true);
            _mapBox3 = InitializeGraphic("MDC_problema_box", autoLoad: true);
            _mapBox4 = InitializeGraphic("MDC_trama_box", autoLoad: true);
            _mapBox5 = InitializeGraphic("MDC_solucion_box", autoLoad: true);

            _mapBox1.HighlightSprite = InitializeGraphic("MDC_personajes_box_hi", autoLoad: true);
            _mapBox2.HighlightSprite = InitializeGraphic("MDC_escenario_box_hi", autoLoad: true);
            _mapBox3.HighlightSprite = InitializeGraphic("MDC_problema_box_hi", autoLoad: true);
            _mapBox4.HighlightSprite = InitializeGraphic("MDC_trama_box_hi", autoLoad: true);
            _mapBox5.HighlightSprite = InitializeGraphic("MDC_solucion_box_hi", autoLoad: true);

            _mapBox1.Location = new Point(0, -2);
            _mapBox2.Location = new Point(0, -2);
            _mapBox3.Location = new Point(0, -2);
            _mapBox4.Location = new Point(0, -2);
            _mapBox5.Location = new Point(0, -2);

            _mapBox1.ZIndex = Layer2;
            _mapBox2.ZIndex = Layer2;
            _mapBox3.ZIndex = Layer2;
            _mapBox4.ZIndex = Layer2;
            _mapBox5.ZIndex = Layer2;
        }

        /// <summary>
        /// This creates the five zoom graphics that receive presses, and it must run before
        /// ClickOnMapBoxAction. Each rests at map scale, 0.49 or 0.92 for trama, at its map slot.
        /// Its highlight sprite is scaled the same and placed on layer 4. The View states depend on
        /// these resting values, resetting the scale before zoom-in and the layer to 3 afterwards.
        /// </summary>
        private void InitZoomingGraphics()
        {
            _mapBox1Zoom = InitializeGraphic("MDC_personajes_box_zoom", autoLoad: true);
            _mapBox2Zoom = InitializeGraphic("MDC_escenario_box_zoom", autoLoad: true);
            _mapBox3Zoom = InitializeGraphic("MDC_problema_box_zoom", autoLoad: true);
            _mapBox4Zoom = InitializeGraphic("MDC_trama_box_zoom", autoLoad: true);
            _mapBox5Zoom = InitializeGraphic("MDC_solucion_box_zoom", autoLoad: true);

            _mapBox1Zoom.HighlightSprite = InitializeGraphic("MDC_personajes_box_zoom_hi", autoLoad: true);
            _mapBox2Zoom.HighlightSprite = InitializeGraphic("MDC_escenario_box_zoom_hi", autoLoad: true);
            _mapBox3Zoom.HighlightSprite = InitializeGraphic("MDC_problema_box_zoom_hi", autoLoad: true);
            _mapBox4Zoom.HighlightSprite = InitializeGraphic("MDC_trama_box_zoom_hi", autoLoad: true);
            _mapBox5Zoom.HighlightSprite = InitializeGraphic("MDC_solucion_box_zoom_hi", autoLoad: true);

            _mapBox1Zoom.ZIndex = Layer3;
            _mapBox2Zoom.ZIndex = Layer3;
            _mapBox3Zoom.ZIndex = Layer3;
            _mapBox4Zoom.ZIndex = Layer3;
            _mapBox5Zoom.ZIndex = Layer3;

            // highlight zoom gfx z-index
            _mapBox1Zoom.HighlightSprite.ZIndex = Layer4;
            _mapBox2Zoom.HighlightSprite.ZIndex = Layer4;
            _mapBox3Zoom.HighlightSprite.ZIndex = Layer4;
            _mapBox4Zoom.HighlightSprite.ZIndex = Layer4;
            _mapBox5Zoom.HighlightSprite.ZIndex = Layer4;

            // resize zoom gfx
            _mapBox1Zoom.Resize(0.49);
            _mapBox2Zoom.Resize(0.49);
            _mapBox3Zoom.Resize(0.49);
            _mapBox4Zoom.Resize(0.92);
            _mapBox5Zoom.Resize(0.49);

            // resize highlight zooms
            _mapBox1Zoom.HighlightSprite.Resize(0.49);
            _mapBox2Zoom.HighlightSprite.Resize(0.49);
            _mapBox3Zoom.HighlightSprite.Resize(0.49);
            _mapBox4Zoom.HighlightSprite.Resize(0.92);
            _mapBox5Zoom.HighlightSprite.Resize(0.49);

            // hide all zoom graphics
            _mapBox1Zoom.Opacity = 0.01;
            // Resting opacity is 0.01 rather than 0. A View state raises it to 1 on zoom-in and
            // sets it to 0 once its box is finished.
            _mapBox2Zoom.Opacity = 0.01;
            _mapBox3Zoom.Opacity = 0.01;
            _mapBox4Zoom.Opacity = 0.01;
            _mapBox5Zoom.Opacity = 0.01;

            _mapBox1Zoom.Location = new Point(40, 65);
            _mapBox2Zoom.Location = new Point(40, 304);
            _mapBox3Zoom.Location = new Point(231, 125);
            _mapBox4Zoom.Location = new Point(423, 67);
            _mapBox5Zoom.Location = new Point(614, 125);
        }

        /// <summary>
        /// This turns the highlight of all five map boxes on (the default) or off. End and the
        /// "Instruct1" stop event pass false, and the cue-point handlers pass nothing.
        /// </summary>
        private void HighlightMapBoxes(bool highlight = true)
        {
            if (highlight)
            {
                _mapBox1.Highlight();
                _mapBox2.Highlight();
                _mapBox3.Highlight();
                _mapBox4.Highlight();
                _mapBox5.Highlight();
            }
            else
            {
                _mapBox1.Unhighlight();
                _mapBox2.Unhighlight();
                _mapBox3.Unhighlight();
                _mapBox4.Unhighlight();
                _mapBox5.Unhighlight();
            }
        }

        #endregion

        #region

        /// <summary>
        /// This subscribes one Pressed handler to each zoom graphic. Because C# events accumulate
        /// subscribers, calling it again would add duplicate handlers; in the code here it is
        /// called only from Intro step 0.
        /// </summary>
        private void ClickOnMapBoxAction()
        {
            ClickOnMapBox1Action();
            ClickOnMapBox2Action();
            ClickOnMapBox3Action();
            ClickOnMapBox4Action();
            ClickOnMapBox5Action();
        }
        
        /// <summary>
        /// The handlers do not check order themselves. The order comes from Play enabling only the
        /// zoom graphic for the current _clickCount.
        /// </summary>
        private void ClickOnMapBox1Action()
        {
            _mapBox1Zoom.Pressed += ((sender, args) => StateManager.GoToState(ViewPersonajes));
        }

        private void ClickOnMapBox2Action()
        {
            _mapBox2Zoom.Pressed += ((sender, args) => StateManager.GoToState(ViewEscenario));
        }

        private void ClickOnMapBox3Action()
        {
            _mapBox3Zoom.Pressed += ((sender, args) => StateManager.GoToState(ViewProblema));
        }

        private void ClickOnMapBox4Action()
        {
            _mapBox4Zoom.Pressed += ((sender, args) => StateManager.GoToState(ViewTrama));
        }

        private void ClickOnMapBox5Action()
        {
            _mapBox5Zoom.Pressed += ((sender, args) => StateManager.GoToState(ViewSolucion));
        }
        #endregion

        #region AudioManager Events
        /// <summary>
        /// The base handler runs first, then the trama highlight frame matching the starting
        /// audio's name is shown. The names must match the InitializeAudio keys in ViewTrama, and
        /// any other audio leaves the frames untouched. ViewTrama hides each frame again after its
        /// segment's video.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            base.AudioManager_AudioStarted(sender, e);

            switch (e.Audio.AudioName)
            {
                case "MapBox4Beginning":
                    _tramaBegFrameHi.Visible = true;
                    break;
                case "MapBox4Middle":
                    _tramaMidFrameHi.Visible = true;
                    break;
                case "MapBox4End":
                    _tramaEndFrameHi.Visible = true;
                    break;
            }
        }
        
        /// <summary>
        /// The base handler runs first. Only the stop of the intro instruction triggers extra work
        /// here.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            base.AudioManager_AudioStopped(sender, e);

            switch (e.Audio.AudioName)
            {
                // "Instruct1" is the name InitIntroActivityAudio loads. When it stops, all five
                // box highlights are cleared.
                case "Instruct1":
                    HighlightMapBoxes(false);
                    break;
            }
        }

        /// <summary>
        /// These handlers have the CuePointReached signature. The first two highlight all five
        /// boxes, and the third starts _mapBox1 flashing.
        /// </summary>
        private void FinalAudioOnCuePointReached(object sender, CuePointReachedEventArgs cuePointReachedEventArgs)
        {
            HighlightMapBoxes();
        }

        private void IntroAudioOnCuePointReached(object sender, CuePointReachedEventArgs cuePointReachedEventArgs)
        {
            HighlightMapBoxes();
        }

        private void IntroAudio2OnCuePointReached(object sender, CuePointReachedEventArgs cuePointReachedEventArgs)
        {
            _mapBox1.StartFlashing();
        }
        #endregion

        #region Disposal Methods

        /// <summary>
        /// This releases assets according to the path chosen in Intro. The video-only path frees
        /// the splash and intro video. The map path frees the outro, the backgrounds, the five map
        /// boxes, and the title, description and trama segment audio created in the View states.
        /// </summary>
        private void DisposeAll()
        {
            if (_isOnlyVideoDataset)
            {
                _splashScreen.Dispose();
                _introVideo.Dispose();
            }
            else
            {
                _outroVideo.Dispose();

                _background.Dispose();
                _grayBackground.Dispose();

                _mapBox1.Dispose();
                _mapBox2.Dispose();
                _mapBox3.Dispose();
                _mapBox4.Dispose();
                _mapBox5.Dispose();

                _mapBox4Audio1.Dispose();
                _mapBox4Audio2.Dispose();
                _mapBox4Audio3.Dispose();

                _introAudio.Dispose();
                _mapBox1ViewAudio.Dispose();
                _mapBox2ViewAudio.Dispose();
                _mapBox3ViewAudio.Dispose();
                _mapBox4ViewAudio.Dispose();
                _mapBox5ViewAudio.Dispose();
                _mapBox1TitleAudio.Dispose();
                _mapBox2TitleAudio.Dispose();
                _mapBox3TitleAudio.Dispose();
                _mapBox4TitleAudio.Dispose();
                _mapBox5TitleAudio.Dispose();
            }
        }

        #endregion

        #region LetsGo

        /// <summary>
        /// This activity's assets are released before control passes to the base Let's Go handling.
        /// </summary>
        public override void OnLetsGoButton()
        {
            DisposeAll();
            base.OnLetsGoButton();
        }

        #endregion
    }
}
