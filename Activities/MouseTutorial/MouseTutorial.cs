/*
 * Runs a mouse-skills lesson as a state machine. Each [State] method switches on
 * StateManager.Interaction, and its cases play narration, show, hide or flash scene objects, play
 * instruction videos, and hand wait events to StateManager before the next step. Initialize loads
 * audio and the splash screen, loads the scene, and then calls ConfigureMedia, which finds scene
 * components by name and ties each narration's Started/Stopped events to flashing. The tutorial
 * runs through pointing, clicking, dragging, loading, aiming, firing and reloading, then GAME;
 * DataSet 0 goes straight to GAME. Each practice step goes through WaitForInput, which stores a
 * check, a reinstruct target, a next state and a narration action in shared fields that
 * WaitForInputState and Reprompt1State read.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Activities;
using Imagine.Interface.Attributes;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Event;
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;
using Imagine.Interface.Framework;

namespace Imagine.Activities.MouseTutorial
{
    /// <summary>
    /// The activity's states are the int constants below, each bound to a method by a State
    /// attribute. Every state method falls back to StateManager.RepeatInteraction in its default
    /// case, so a step number past the last case leaves the state idling until something calls
    /// GoToState.
    /// </summary>
    [ActivityVisibility(ReleaseLevel.Beta, ReleaseVisibility.Released)]
    public class MouseTutorial : Activity
    {
        /// <summary>
        /// Raised around video playback and at a few tutorial points. PlayVideo raises FreezeMonkey
        /// and raises UnFreezeMonkey when the video finishes. RaiseAction is an extension call used
        /// with no subscriber check in this class.
        /// </summary>
        public event Action FreezeMonkey;
        public event Action UnFreezeMonkey;

        /// <summary>
        /// Far outside the 800x600 layout. Moving the video or circle here hides it but keeps the
        /// object, so a later reinstruction can still play the same video.
        /// </summary>
        readonly Point _offscreenLocation = new Point(-1000, -1000);
        /// <summary>
        /// Gap handed to Delay between starting a video and starting its narration.
        /// </summary>
        int _videoAudioDelay = 350;
        /// <summary>
        /// 325.0/13.0 is exactly 25, so a 700x525 video sits at (50, 25). That leaves 50 units on
        /// each side of the 800-wide layout and 50 units below it in the 600-high layout.
        /// </summary>
        readonly Point _videoLocation = new Point(50, 325.0/13.0);

        /// <summary>
        /// State ids are spaced by 100. Some of these values are also passed to Delay further down:
        /// Delay(CLICKING) waits 500, Delay(TEACH_LOAD) 1000, Delay(TEACH_FIRE) 1200,
        /// Delay(CLICK_ON_MULTIPLE_TARGETS) 600 and Delay(MOVE_TO_TARGET_2) 200.
        /// </summary>
        private const int    INITIALIZE =                       1;
        private const int    INTRO =                            100;
        private const int    MOVE_TO_TARGET_2 =                 200;
        private const int    MOVE_TO_TARGET_3 =                 300;
        private const int    MOVE_TO_MULTIPLE_TARGETS =         400;
        private const int    CLICKING =                         500;
        private const int    CLICK_ON_MULTIPLE_TARGETS =        600;
        private const int    DRAG_BANANAPULT =                  700;
        private const int    DRAG_FRUIT =                       800;
        private const int    DRAG_BLENDER =                     900;
        private const int    TEACH_LOAD =                       1000;
        private const int    TEACH_AIM =                        1100;
        private const int    TEACH_FIRE =                       1200;
        private const int    EVALUATE_FIRST_SHOT =              1300;
        private const int    TEACH_RELOAD_BUTTON =              1400;
        /// <summary>
        /// Shared by every practice step. WaitForInputState polls the stored check, and
        /// Reprompt1State replays the stored instruction.
        /// </summary>
        private const int    WAIT_FOR_INPUT =                   4000;
        private const int    REPROMPT_1 =                       4100;
        /// <summary>
        /// TimedIn compares StateManager.State against GAME. Every id below 9000, including
        /// WAIT_FOR_INPUT and REPROMPT_1, counts as tutorial time.
        /// </summary>
        private const int    GAME =                             9000;
        private const int    GAME_WON =                         9100;


        /// <summary>
        /// Seconds of Time.deltaTime summed in _inputTimer before the next escalation step. A
        /// student who does nothing gets a reprompt at 15 s, a reinstruction at 30 s and a teacher
        /// time-out at 45 s.
        /// </summary>
        private   const float    WAIT_FOR_INPUT_TIME =      15.0f;
        /// <summary>
        /// 700x525 keeps a 4:3 ratio and fits inside the 800x600 layout with the margins set by
        /// _videoLocation.
        /// </summary>
        private   const int      _videoWidth =              700;
        private   const int      _videoHeight =             525;
        /// <summary>
        /// Initialize and TimedIn compare DataSet with this value. Only DataSet 0 skips the
        /// tutorial and uses the base TimedIn.
        /// </summary>
        private   const int      GAME_DATASET =             0;

        private IScene     _scene;

        private IGraphic _splashScreen, _bananapultHighlight, _highlightFruitButtons;
        private IVideo   _video;
        /// <summary>
        /// Narration clips, all loaded in InitializeMedia in the first Initialize step.
        /// ConfigureMedia subscribes to some of them, so InitializeMedia must run first.
        /// </summary>
        private IAudio   _splashScreenAudio, _weHaveToHelpMonkey, _weWillUseMouse, _thisIsAMouse,
                    _putHandOnMouse, _thisIsAPointer, _moveTheMouse, _tryItNow, _movePointerHere, _howThePointerMoves,
                    _practicePointing, _goodJob, _remouseInstruction, _niceWork, _letsTryAFewMore, _moveMouseToFruit,
                    _nowLetsTryClicking, _howToClick, _tryClickingTheTarget, _clickTargetsToFindThings, _setUpGame, _thisIsACatapult,
                    _banapultIsTooClose, _youNeedToClickAndDrag, _howToDrag1, _howToDrag2, _moveBananapultToTarget, _youDidIt,
                    _moveFruitToRightSpot, _moveBlenderToMonkey, _helpMonkeyCollectFruit, _howToLoadBananapult, _dragFruitToBananapult, _toSendFruitToMonkey,
                    _howToAimTheBananapult, _aimAtTheBlender, _nowItsYourTurn, _aimTheBananapult, _releaseButtonToLaunch, _greatWork, _aimFruitAtBlenderReminder,
                    _howToUseReloadButton, _getFruitInBlenderToMakeASmoothie, _clickBlenderToMakeSmoothie, _clickLetsGo;
        /// <summary>
        /// Plain scene objects toggled with SetActive rather than sprite visibility.
        /// </summary>
        private GameObject _bananapultPlacementIndicatorGO, _progressBarGO;

        /// <summary>
        /// Found by type in ConfigureMedia. They stay null until Initialize step 2, so no tutorial
        /// state may run before it.
        /// </summary>
        private CameraController    _camera;
        private MouseTamer          _mouseTamer;
        private IMouseTutorialGameManager _game;
        private IReloadButton _reloadButton;
        private IMercurySprite  _simpleCircle, _bananapult, _blender, _realBlender, _fruitDragArrow, _fruitShadows,
                                _draggableLime, _draggablePomegranate, _draggableBananas, _dragBananapultArrow, _blenderDragArrow,
                                _bananaSprite, _limeSprite, _pomegranateSprite, _firstClickTarget;
        /// <summary>
        /// Filled from the children of the "HiddenObjects" scene object.
        /// HaveAllHiddenObjectsBeenFound counts how many of them have been hidden.
        /// </summary>
        private List<IRevealHiddenObjectSprite> _hiddenObjectSprites;

        /// <summary>
        /// Cursor demonstrations started while narration is still playing in TeachLoadBananapult
        /// and Aim. Both are hidden at setup.
        /// </summary>
        private ICursorModelling _fruitDragModelling, _aimModelling;

        /// <summary>
        /// Drag and load behaviours, all disabled in ConfigureMedia and switched on only by the
        /// step that teaches them, or all at once in GAME.
        /// </summary>
        private IEnable      _draggableLimeDrag, _draggablePomegranateDrag, _draggableBananasDrag, _draggableBlenderDrag,
                             _bananapultDrag, _limeLoader, _pomegranateLoader, _bananaLoader;

        /// <summary>
        /// Polled through IsLoaded, IsAiming and IsFiring as the input checks for the loading,
        /// aiming and firing steps.
        /// </summary>
        private ILaunchNode  _launchNode;
        /// <summary>
        /// Set by the video's Pressed handler in GameWonState. GameWonState step 1 waits on it.
        /// </summary>
        private bool         _blenderClicked;
        private bool         _timedOut;
        /// <summary>
        /// True from the first WaitForInput call of a practice step until its check passes. While
        /// it is set, later WaitForInput calls keep the stored targets, and steps guarded by it
        /// skip re-enabling drags and loaders.
        /// </summary>
        private bool         _waitingForInput;
        /// <summary>
        /// Narration started without waiting, so a cursor demonstration can run during it. The
        /// event is stored so a later step can wait for the narration to end.
        /// </summary>
        private WaitEvent    _loadInstructionFinished, _aimInstructionFinished;

        /// <summary>
        /// Turns the 2D camera to depth-only and disables its audio listener before any state runs.
        /// </summary>
        public MouseTutorial(ActivityDependencies dependencies, Interface.ICameras cameras)
            : base(dependencies)
        {
            cameras.Camera2D.SwitchToDepthOnly();
            cameras.Camera2D.DisableAudioListener();
        }

        #region State Functions

        /// <summary>
        /// Setup over four steps: load media, show the splash and load the scene, play the splash
        /// audio and bind scene objects, then choose the first real state.
        /// </summary>
        [State(INITIALIZE)]
        public void Initialize()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The activity is marked non-sequenced and the nav bar stays disabled until
                    // GAME re-enables parts of it.
                    _nonSequencedActivity = true;
                    NavBar.Disable();

                    InitializeMedia();

                    // The game-only dataset never plays the "ThisIsAMouse" video, so _video stays
                    // null there. This is why GAME calls DisposeVideo, which checks for null.
                    if (DataSet != GAME_DATASET)
                        _video = InitializeVideo("ThisIsAMouse", null, true);

                    break;

                case 1:
                    // Stretches the splash to the full 800x600 layout from the origin.
                    _splashScreen.Resize(800, 600);
                    _splashScreen.Location = Point.Origin;

                    StateManager.WaitFor(Delay(350));
                    // The scene is loaded here so that ConfigureMedia, in the next step, can find
                    // its objects by name.
                    _scene = InitializeScene("MouseTutorial");

                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_splashScreenAudio));
                    // ConfigureMedia runs while the splash audio plays, and the splash is removed
                    // only after that audio's wait event completes.
                    ConfigureMedia();

                    break;

                case 3:
                    _splashScreen.Dispose();

                    // DataSet 0 jumps straight to the playable game; any other dataset starts the
                    // pointing lesson.
                    if (DataSet == GAME_DATASET)
                        StateManager.GoToState(GAME);
                    else
                        StateManager.GoToState(INTRO);

                    break;

                default:
                    StateManager.RepeatInteraction();

                    break;
            }
        }

        /// <summary>
        /// The first pointing lesson. It narrates, shows the mouse video, swaps to the
        /// "MoveTheMouse" video, shows a flashing circle at the pointer, and then waits for the
        /// pointer to reach a fixed target.
        /// </summary>
        [State(INTRO)]
        public void Intro_State()
        {
            switch (StateManager.Interaction)
            {
                #region First Segment

                case 0:
                    // The cursor is locked during the opening narration and unlocked in step 9
                    // when the pointer is introduced.
                    _mouseTamer.LockCursor();
                    // CLICKING's value, 500, is what Delay receives.
                    StateManager.WaitFor(Delay(CLICKING));
                    // Sets the win goal the game manager uses later in GAME.
                    _game.FruitsRequiredToWin = 4;
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_weHaveToHelpMonkey));
                    break;

                case 2:
                    FreezeMonkey.RaiseAction();
                    _camera.EaseOut();
                    StateManager.WaitFor(Delay(CLICKING));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(_weWillUseMouse));
                    break;

                case 4:
                    // PlayVideo stores the video's wait event, and step 7 waits on it through
                    // WaitForVideo alongside the narration.
                    PlayVideo();
                    StateManager.WaitFor(Delay(TEACH_LOAD));
                    break;

                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_thisIsAMouse));
                    break;

                case 6:
                    StateManager.WaitFor(Delay(1500));
                    break;

                case 7:
                    StateManager.WaitFor(AudioManager.Play(_putHandOnMouse));
                    WaitForVideo();
                    break;

                case 8:
                    // The first video is finished, so it is replaced by the pointer-movement
                    // video. This object is the one step 11 replays, including when
                    // MOVE_TO_TARGET_2 reinstructs back here.
                    _video.Dispose();
                    _video = InitializeVideo("MoveTheMouse", null, true);
                    StateManager.WaitFor(Delay(350));
                    break;

                case 9:
                    StateManager.WaitFor(AudioManager.Play(_thisIsAPointer));
                    // The circle is placed at the pointer's current position in layout coordinates
                    // so the student sees where the pointer is.
                    _mouseTamer.UnlockCursor();
                    _simpleCircle.Location = CurrentMousePosition();
                    _simpleCircle.StartFlashing();
                    break;

                case 10:
                    StateManager.WaitFor(Delay(1250));
                    break;

                case 11:
                    _simpleCircle.StopFlashing();
                    PlayVideo();
                    // The cursor is locked just after the video starts and stays locked through
                    // the movement narration, until step 13.
                    StateManager.WaitFor(Delay(_videoAudioDelay));
                    _mouseTamer.LockCursor();
                    break;

                case 12:
                    StateManager.WaitFor(AudioManager.Play(_moveTheMouse));
                    break;

                case 13:
                    // The video is moved off screen rather than disposed, because reinstruction
                    // from MOVE_TO_TARGET_2 re-enters at step 11 and plays this same object again.
                    _video.Location = _offscreenLocation;
                    UnFreezeMonkey.RaiseAction();
                    _mouseTamer.UnlockCursor();
                    StateManager.WaitFor(Delay(350));
                    break;

                case 14:
                    StateManager.WaitFor(AudioManager.Play(_tryItNow));
                    break;

                case 15:
                    // Reinstructs at INTRO step 11 and moves on to MOVE_TO_TARGET_2. The
                    // instruction action sets Target before WaitForInputState first polls, so the
                    // check measures against (500, 285).
                    WaitForInput(DidMouseMoveToTarget, INTRO, 11, MOVE_TO_TARGET_2, () => {
                        AudioManager.Play(_movePointerHere);
                        _simpleCircle.Location = Target = new Point(500, 285);
                        });
                    break;

                #endregion

                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }

        /// <summary>
        /// Second pointing target: the banana sprite. Reinstruction goes back to INTRO step 11,
        /// which replays the pointer video.
        /// </summary>
        [State(MOVE_TO_TARGET_2)]
        public void MoveToTarget2()
        {
            switch (StateManager.Interaction)
            {
                #region Second Segment

                // Each state from here opens by jumping the camera out and unlocking the cursor,
                // whatever the previous step left behind.
                case 0:
                    _camera.JumpOut();
                    _mouseTamer.UnlockCursor();
                    _simpleCircle.Location = _offscreenLocation;
                    StateManager.WaitFor(AudioManager.PlayInstruction(_howThePointerMoves));
                    break;

                case 1:
                    StateManager.WaitFor(Delay(350));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_practicePointing));
                    break;

                case 3:
                    // The target is the banana's current location, read when the instruction runs.
                    // Because _waitingForInput is still true when INTRO step 15 runs during a
                    // reinstruction, that call keeps this step's check, banana instruction and
                    // next state.
                    WaitForInput(DidMouseMoveToTarget, INTRO, 11, MOVE_TO_TARGET_3, () => {
                        _bananaSprite.Visible = true;
                        AudioManager.Play(_movePointerHere);
                        Target = _bananaSprite.Location;
                        });
                    break;

                #endregion

                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }

        /// <summary>
        /// Third target: the lime. Before it, the "Remouse" video is loaded and looped to show
        /// lifting and re-placing the mouse.
        /// </summary>
        [State(MOVE_TO_TARGET_3)]
        public void MoveToTarget3()
        {
            switch (StateManager.Interaction)
            {
                #region Third Segment

                case 0:
                    _camera.JumpOut();
                    _mouseTamer.UnlockCursor();

                    // Disposes the pointer video. Any reinstruction from here on uses "Remouse" or
                    // a later video.
                    _video.Dispose();
                    _video = InitializeVideo("Remouse", null, true);

                    // Stops and restarts the video each time it finishes, so it loops until it is
                    // moved off screen. The handler stays attached to this video object.
                    _video.Finished += (s, e) => { _video.Stop(); _video.Play(); };

                    _bananaSprite.Visible = false;
                    StateManager.WaitFor(AudioManager.Play(_goodJob));
                    break;

                case 1:
                    StateManager.WaitFor(Delay(250));
                    break;

                case 2:
                    PlayVideo();
                    StateManager.WaitFor(Delay(_videoAudioDelay));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(_remouseInstruction));
                    WaitForVideo();
                    break;

                case 4:
                    _video.Location = _offscreenLocation;
                    StateManager.WaitFor(Delay(350));
                    break;

                case 5:
                    // Reinstructs at step 2 of this same state, which replays the looping Remouse
                    // video.
                    WaitForInput(DidMouseMoveToTarget, MOVE_TO_TARGET_3, 2, MOVE_TO_MULTIPLE_TARGETS, () => {
                        _limeSprite.Visible = true;
                        AudioManager.Play(_movePointerHere);
                        Target = _limeSprite.Location;
                        });
                    break;

                #endregion

                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }

        /// <summary>
        /// Three fruit at once. The student must pass the pointer over each, in any order and
        /// across any number of frames.
        /// </summary>
        [State(MOVE_TO_MULTIPLE_TARGETS)]
        public void MoveToMultipleTargets()
        {
            switch (StateManager.Interaction)
            {
                #region MoveToMultipleTargets

                case 0:
                    StateManager.WaitFor(AudioManager.Play(_niceWork));
                    _limeSprite.Visible = false;
                    break;

                case 1:
                    StateManager.WaitFor(Delay(250));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_letsTryAFewMore));
                    break;

                case 3:
                    // Only the banana and lime are moved. The pomegranate keeps its position from
                    // the scene.
                    _bananaSprite.Location = new Point(150, 150);
                    _limeSprite.Location = new Point(650, 250);

                    _bananaSprite.Visible = true;
                    _limeSprite.Visible = true;
                    _bananaSprite.Visible = true;
                    _pomegranateSprite.Visible = true;
                    break;

                case 4:
                    // The instruction only plays narration, whose Started/Stopped events flash all
                    // three fruit. Reinstruction returns to MOVE_TO_TARGET_3 step 2.
                    WaitForInput(DidMouseMoveToAllFruitTargets, MOVE_TO_TARGET_3, 2, CLICKING, () => {
                        AudioManager.Play(_moveMouseToFruit);
                        });
                    break;

                    #endregion MoveToMultipleTargets

                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }

        /// <summary>
        /// Teaches a single click on a target, with the click video shown first.
        /// </summary>
        [State(CLICKING)]
        public void Clicking()
        {
            switch (StateManager.Interaction)
            {
                #region Clicking

                case 0:
                    _camera.JumpOut();
                    _mouseTamer.UnlockCursor();

                    _video.Dispose();
                    _video = InitializeVideo("ClickTheMouse", null, true);

                    StateManager.WaitFor(AudioManager.Play(_goodJob));
                    break;

                case 1:
                    StateManager.WaitFor(Delay(250));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_nowLetsTryClicking));
                    break;

                case 3:
                    PlayVideo();
                    StateManager.WaitFor(Delay(_videoAudioDelay));
                    break;

                case 4:
                    StateManager.WaitFor(AudioManager.Play(_howToClick));
                    break;

                case 5:
                    _video.Location = _offscreenLocation;
                    StateManager.WaitFor(Delay(_videoAudioDelay));
                    break;

                case 6:
                    // The target becomes visible only when the instruction runs. Its Pressed
                    // handler from ConfigureMedia hides it, which is what WasFirstClickSuccesful
                    // tests.
                    WaitForInput(WasFirstClickSuccesful, CLICKING, 3, CLICK_ON_MULTIPLE_TARGETS, () => {
                        _firstClickTarget.Visible = true;
                        AudioManager.Play(_tryClickingTheTarget);
                        });
                    break;

                #endregion Clicking

                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }

        /// <summary>
        /// Reveal-by-click: every cover sprite in _hiddenObjectSprites is shown, and the student
        /// clicks each one to uncover the object beneath.
        /// </summary>
        [State(CLICK_ON_MULTIPLE_TARGETS)]
        public void ClickOnMultipleTargets()
        {
            switch (StateManager.Interaction)
            {
                #region ClickOnMultipleTargets

                case 0:
                    _camera.JumpOut();
                    _mouseTamer.UnlockCursor();
                    StateManager.WaitFor(AudioManager.Play(_goodJob));
                    break;

                case 1:
                    StateManager.WaitFor(Delay(250));
                    break;

                case 2:
                    // Showing the covers resets the count that HaveAllHiddenObjectsBeenFound
                    // tracks, since a visible cover counts as not found.
                    foreach (var sprite in _hiddenObjectSprites)
                        sprite.Visible = true;

                    break;

                case 3:
                    // Reinstructs at CLICKING step 3, which replays the click video, before the
                    // student tries again.
                    WaitForInput(HaveAllHiddenObjectsBeenFound, CLICKING, 3, DRAG_BANANAPULT, () => {
                        AudioManager.Play(_clickTargetsToFindThings);
                        });
                    break;

                #endregion ClickOnMultipleTargets

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Introduces the bananapult and teaches dragging it onto a placement indicator. Success
        /// comes from the public BananapultPlaced call, not from polling scene positions.
        /// </summary>
        [State(DRAG_BANANAPULT)]
        public void DragBananapult()
        {
            switch (StateManager.Interaction)
            {
                #region DragBananapult

                case 0:
                    _camera.JumpOut();
                    _mouseTamer.UnlockCursor();

                    _bananapult.Visible = true;

                    _video.Dispose();
                    _video = InitializeVideo("ClickAndDrag", null, true);

                    StateManager.WaitFor(AudioManager.Play(_niceWork));
                    break;

                case 1:
                    StateManager.WaitFor(Delay(250));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_setUpGame));
                    break;

                case 3:
                    StateManager.WaitFor(Delay(250));
                    break;

                case 4:
                    _bananapult.StartFlashing();
                    StateManager.WaitFor(AudioManager.Play(_thisIsACatapult));
                    break;

                case 5:
                    StateManager.WaitFor(Delay(450));
                    break;

                case 6:
                    _bananapult.StopFlashing();
                    // The placement indicator and drag arrow appear together and are hidden again
                    // at the start of DRAG_FRUIT.
                    _bananapultPlacementIndicatorGO.SetActive(true);
                    _dragBananapultArrow.Visible = true;
                    StateManager.WaitFor(AudioManager.Play(_banapultIsTooClose));
                    break;

                case 7:
                    StateManager.WaitFor(Delay(250));
                    break;

                case 8:
                    StateManager.WaitFor(AudioManager.Play(_youNeedToClickAndDrag));
                    break;

                case 9:
                    StateManager.WaitFor(Delay(CLICKING));
                    break;

                case 10:
                    StateManager.WaitFor(AudioManager.Play(_howToDrag1));
                    break;

                case 11:
                    StateManager.WaitFor(Delay(250));
                    break;

                case 12:
                    PlayVideo();
                    StateManager.WaitFor(Delay(_videoAudioDelay));
                    break;

                case 13:
                    StateManager.WaitFor(AudioManager.Play(_howToDrag2));
                    WaitForVideo();
                    break;
                    
                case 14:
                    _video.Location = _offscreenLocation;
                    StateManager.WaitFor(Delay(350));
                    break;

                // The drag is enabled only on the first pass. A reinstruction back to step 8 finds
                // _waitingForInput still true and leaves it as it is.
                case 15:
                    if (!_waitingForInput)
                        _bananapultDrag.Enable();
                    break;

                case 16:
                    // _bananpultPlaced is set only by BananapultPlaced and is never cleared in
                    // this class.
                    WaitForInput(() => _bananpultPlaced, DRAG_BANANAPULT, 8, DRAG_FRUIT, () => {
                        AudioManager.Play(_moveBananapultToTarget);
                        });
                    break;

                #endregion DragBananapult

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The student drags the three revealed fruit onto their shadow spots. WereFruitPlaced
        /// counts a fruit as placed once its sprite is hidden.
        /// </summary>
        [State(DRAG_FRUIT)]
        public void DragFruit()
        {
            switch (StateManager.Interaction)
            {
                #region DragFruit

                case 0:
                    _camera.JumpOut();
                    _mouseTamer.UnlockCursor();

                    // Activates every hidden object, so the fruit and blender are present even if
                    // a cover was never clicked in the earlier step.
                    foreach (var sprite in _hiddenObjectSprites)
                        sprite.GetHiddenObject().SetActive(true);

                    _bananapultPlacementIndicatorGO.SetActive(false);
                    _dragBananapultArrow.Visible = false;

                    StateManager.WaitFor(AudioManager.Play(_youDidIt));
                    break;

                case 1:
                    StateManager.WaitFor(Delay(250));
                    break;

                case 2:
                    // Shadows and fruit drags are set up only on the first pass, not when a
                    // reinstruction re-enters this state.
                    if (!_waitingForInput)
                    {
                        _fruitShadows.Visible = true;
                        _draggableLimeDrag.Enable();
                        _draggablePomegranateDrag.Enable();
                        _draggableBananasDrag.Enable();
                    }
                    break;

                case 3:
                    // Reinstruction goes back to the bananapult drag video at DRAG_BANANAPULT step
                    // 8.
                    WaitForInput(WereFruitPlaced, DRAG_BANANAPULT, 8, DRAG_BLENDER, () => {
                        AudioManager.Play(_moveFruitToRightSpot);
                        });
                    break;

                #endregion DragFruit

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The student drags the blender to the monkey. Placement is detected when the blender's
        /// GameObject becomes inactive.
        /// </summary>
        [State(DRAG_BLENDER)]
        public void DragBlender()
        {
            switch (StateManager.Interaction)
            {
                #region DragBlender

                case 0:
                    _camera.JumpOut();
                    _mouseTamer.UnlockCursor();
                    StateManager.WaitFor(AudioManager.Play(_goodJob));
                    break;

                case 1:
                    StateManager.WaitFor(Delay(250));
                    break;


                case 2:
                    // This step has no _waitingForInput guard, so the blender drag is enabled
                    // again on every pass.
                    _draggableBlenderDrag.Enable();
                    break;

                case 3:
                    // Shares the DRAG_BANANAPULT step 8 reinstruction with the other drag steps.
                    WaitForInput(WasBlenderPlaced, DRAG_BANANAPULT, 8, TEACH_LOAD, () => {
                    AudioManager.Play(_moveBlenderToMonkey);
                    });
                    break;

                #endregion DragBlender

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Moves from setup to the real launcher. It shows the reload button, progress bar and real
        /// blender, demonstrates loading, and waits until the launch node reports loaded.
        /// </summary>
        [State(TEACH_LOAD)]
        public void TeachLoadBananapult()
        {
            switch (StateManager.Interaction)
            {
                #region TeachLoadBananapult

                case 0:
                    _camera.JumpOut();
                    _mouseTamer.UnlockCursor();

                    // Places the bananapult at a fixed local position. Each later tutorial state
                    // and GAME set the same position again on entry.
                    _bananapult.GameObject.transform.localPosition = new UnityEngine.Vector3(-5f, -0.5f, 0f);

                    _reloadButton.Visible = true;
                    _progressBarGO.SetActive(true);
                    _realBlender.Visible = true;
                    
                    StateManager.WaitFor(AudioManager.Play(_niceWork));

                    break;

                case 1:
                    StateManager.WaitFor(Delay(250));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_helpMonkeyCollectFruit));
                    break;

                case 3:
                    break;

                case 4:
                    // The load narration starts without waiting, so step 5's 1200 delay and step
                    // 6's demonstration overlap it. Step 6 then waits for the stored event.
                    _loadInstructionFinished = AudioManager.Play(_howToLoadBananapult);
                    break;

                case 5:
                    StateManager.WaitFor(Delay(TEACH_FIRE));
                    break;

                case 6:
                    _fruitDragModelling.DoModelling();
                    StateManager.WaitFor(_loadInstructionFinished);
                    break;

                case 7:
                    StateManager.WaitFor(Delay(TEACH_LOAD));
                    break;

                case 8:
                    // Loaders are enabled once. Reinstruction at step 4 replays the narration and
                    // demonstration but skips this block, because _waitingForInput stays true.
                    if (!_waitingForInput)
                    {
                        _limeLoader.Enable();
                        _pomegranateLoader.Enable();
                        _bananaLoader.Enable();
                    }

                    // Polls _launchNode.IsLoaded, so any loader that fills the node passes the
                    // step.
                    WaitForInput(() => _launchNode.IsLoaded, TEACH_LOAD, 4, TEACH_AIM, () => {
                        AudioManager.Play(_dragFruitToBananapult);
                        });

                    break;

                #endregion TeachLoadBananapult

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Teaches aiming. The aim narration plays, the aim demonstration runs after it ends, the
        /// real blender flashes as the target, and then the student must start aiming.
        /// </summary>
        [State(TEACH_AIM)]
        public void Aim()
        {
            switch (StateManager.Interaction)
            {
                #region Aim

                case 0:
                    _camera.JumpOut();
                    _mouseTamer.UnlockCursor();

                    _bananapult.GameObject.transform.localPosition = new UnityEngine.Vector3(-5f, -0.5f, 0f);
                    StateManager.WaitFor(AudioManager.Play(_niceWork));
                    break;

                case 1:
                    StateManager.WaitFor(Delay(350));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_toSendFruitToMonkey));
                    break;

                case 3:
                    break;

                case 4:
                    // Stored and waited on in step 6. This lets the 600 delay in step 5 begin
                    // while the narration is still playing.
                    _aimInstructionFinished = AudioManager.Play(_howToAimTheBananapult);
                    break;

                case 5:
                    StateManager.WaitFor(Delay(CLICK_ON_MULTIPLE_TARGETS));
                    break;

                case 6:
                    StateManager.WaitFor(_aimInstructionFinished);
                    // WaitFor is registered first and the demonstration starts in the same call.
                    _aimModelling.DoModelling();
                    break;

                case 7:
                    StateManager.WaitFor(Delay(250));
                    break;

                case 8:
                    _realBlender.StartFlashing();
                    StateManager.WaitFor(AudioManager.Play(_aimAtTheBlender));
                    break;

                case 9:
                    StateManager.WaitFor(Delay(250));
                    break;

                case 10:
                    _realBlender.StopFlashing();
                    StateManager.WaitFor(AudioManager.Play(_nowItsYourTurn));
                    break;

                case 11:
                    StateManager.WaitFor(Delay(MOVE_TO_TARGET_2));
                    break;

                case 12:
                    // The launch node is enabled inside the instruction action, so every replay of
                    // the instruction (first call, reprompt, reinstruction) enables it again.
                    // Reinstruction restarts this state from step 0.
                    WaitForInput(() => _launchNode.IsAiming, TEACH_AIM, 0, TEACH_FIRE, () => {
                        _launchNode.Enable();
                        AudioManager.Play(_aimTheBananapult);
                        });
                    break;

                #endregion Aim

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Waits until the launch node reports firing. Its reinstruct target is this state's own
        /// step 0, which re-runs WaitForInput with the stored release narration.
        /// </summary>
        [State(TEACH_FIRE)]
        public void TeachFire()
        {
            switch (StateManager.Interaction)
            {
                #region TeachFire

                case 0:
                    _camera.JumpOut();
                    _mouseTamer.UnlockCursor();

                    _bananapult.GameObject.transform.localPosition = new UnityEngine.Vector3(-5f, -0.5f, 0f);

                    // A single step. WaitForInput moves the state machine into WAIT_FOR_INPUT, so
                    // no later case is needed.
                    WaitForInput(() => _launchNode.IsFiring, TEACH_FIRE, 0, EVALUATE_FIRST_SHOT, () => {
                        AudioManager.Play(_releaseButtonToLaunch);
                        });

                    break;

                #endregion TeachFire

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Gives feedback on the first shot once the game manager has counted either a hit or a
        /// miss.
        /// </summary>
        [State(EVALUATE_FIRST_SHOT)]
        public void EvaluateFirstShot()
        {
            switch (StateManager.Interaction)
            {
                #region EvaluateFirstShot

                case 0:
                    _camera.JumpOut();
                    _mouseTamer.UnlockCursor();

                    _bananapult.GameObject.transform.localPosition = new UnityEngine.Vector3(-5f, -0.5f, 0f);

                    // A hit takes priority over a miss. With both counts at 0, RepeatInteraction
                    // keeps this step polling each call until the shot lands somewhere.
                    if (_game.MakeCount > 0)
                        StateManager.WaitFor(AudioManager.Play(_niceWork));
                    else if (_game.MissCount > 0)
                        StateManager.WaitFor(AudioManager.Play(_aimFruitAtBlenderReminder));
                    else
                        StateManager.RepeatInteraction();

                    break;

                case 1:
                    // Moves to the reload lesson whichever way the shot went.
                    StateManager.GoToState(TEACH_RELOAD_BUTTON);
                    break;

                #endregion EvaluateFirstShot

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Points out the reload button, then enters GAME. No input is required here.
        /// </summary>
        [State(TEACH_RELOAD_BUTTON)]
        public void TeachReloadButton()
        {
            switch (StateManager.Interaction)
            {
                #region TeachReloadButton

                case 0:
                    _camera.JumpOut();
                    _mouseTamer.UnlockCursor();
           
                    _bananapult.GameObject.transform.localPosition = new UnityEngine.Vector3(-5f, -0.5f, 0f);
                    break;

                case 1:
                    _reloadButton.Visible = true;
                    _reloadButton.StartFlashing();

                    // Pressing the button stops its flashing early. A new handler is attached each
                    // time this step runs.
                    _reloadButton.Pressed += (s, e) => { _reloadButton.StopFlashing(); };
                    StateManager.WaitFor(AudioManager.PlayInstruction(_howToUseReloadButton));
                    break;

                    
                case 2:
                    StateManager.WaitFor(Delay(250));
                    break;

                case 3:
                    StateManager.GoToState(GAME);
                    break;

                #endregion TeachReloadButton

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Seconds of play in GAME before the student is prompted to leave with the golden nav bar
        /// button.
        /// </summary>
        private readonly float   SECONDS_BEFORE_PROMPT =    90;

        /// <summary>
        /// Sums Time.deltaTime in GAME step 1. It starts at 0 and is not reset in this class.
        /// </summary>
        private float               _gameTimer;
        private bool                _hasStudentBeenToldToLeave;

        /// <summary>
        /// The free-play game. Step 0 makes every launcher piece active and visible, starts the
        /// game manager and hands the nav bar back. Step 1 then counts time each call until the
        /// leave prompt and LetsGo.
        /// </summary>
        [State(GAME)]
        public void Game()
        {
            switch (StateManager.Interaction)
            {
                #region Game

                // This setup repeats the tutorial's end state, because DataSet 0 reaches GAME
                // straight from Initialize without running any tutorial step.
                case 0:
                    _camera.JumpOut();
                    _mouseTamer.UnlockCursor();

                    _bananapult.Visible = true;
                    _bananapult.GameObject.SetActive(true);
                    _bananapult.GameObject.transform.localPosition = new UnityEngine.Vector3(-5f, -0.5f, 0f);
                    _reloadButton.Visible = true;
                    _progressBarGO.SetActive(true);
                    _realBlender.Visible = true;
                    _fruitShadows.Visible = true;

                    _limeLoader.Enable();
                    _pomegranateLoader.Enable();
                    _bananaLoader.Enable();
                    _launchNode.Enable();

                    // Clears any tutorial video, or nothing for DataSet 0, before loading the
                    // smoothie video that GameWonState shows later.
                    DisposeVideo();
                    _game.StartGame();
                    UnFreezeMonkey.RaiseAction();
                    _video = InitializeVideo("BlenderSmoothie", null, true);

                    AudioManager.PlayInstruction(_getFruitInBlenderToMakeASmoothie);
                    NavBar.EnableButton(NavBarButton.Golden, false);
                    NavBar.LegacyShow(false, false);

                    // Re-enables input and stops the time-out manager for free play.
                    EnableUserInput(15000);
                    TimeOutManager.Stop();

                    break;

                case 1:
                    // Accumulates frame time. At 90 s the leave prompt plays once and the golden
                    // button flashes; after 100 s LetsGo is called.
                    _gameTimer += UnityEngine.Time.deltaTime;

                    // _hasStudentBeenToldToLeave makes the prompt and flashing happen only once,
                    // even though this check runs on every call after 90 s.
                    if (_gameTimer > SECONDS_BEFORE_PROMPT && !_hasStudentBeenToldToLeave)
                    {
                        _hasStudentBeenToldToLeave = true;
                        AudioManager.Play(_clickLetsGo);
                        NavBar.StartFlashing(NavBarButton.Golden);
                    }
                    if (_gameTimer > SECONDS_BEFORE_PROMPT + 10f)
                    {
                        LetsGo();
                    }

                    StateManager.RepeatInteraction();
                    break;

                #endregion Game

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Entered through GameWon. It shows the smoothie video full-frame at the origin, waits for
        /// the student to click it, plays it through, and ends the activity with LetsGo.
        /// </summary>
        [State(GAME_WON)]
        public void GameWonState()
        {
            switch (StateManager.Interaction) {
                #region GameWin

                case 0:
                    _video.Location = new Point(0, 0);
                    // Clicking the video cuts off the narration and sets the flag that releases
                    // step 1.
                    _video.Pressed += (s, e) => { AudioManager.InterruptAllAudio(); _blenderClicked = true; };
                    AudioManager.Play(_clickBlenderToMakeSmoothie);
                    _video.Enable();
                    EnableUserInput(15000);
                    break;

                case 1:
                    // Repeats until the video has been pressed. Once it has, the break lets the
                    // state move on to playback.
                    if (!_blenderClicked)
                    {
                        StateManager.RepeatInteraction();
                        break;
                    }
                    break;

                case 2:
                    // The video's Play wait event holds the state until playback ends.
                    StateManager.WaitFor(_video.Play());
                    break;

                case 3:
                    LetsGo();
                    break;

                #endregion GameWin

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// In tutorial datasets, any state below GAME resumes with a fresh reprompt: the count is
        /// set to 0 and REPROMPT_1 replays the stored instruction. Otherwise the base handling
        /// runs.
        /// </summary>
        public override void TimedIn()
        {
            if (DataSet != GAME_DATASET && StateManager.State < GAME)
            {
                _timedOut = false;
                _repromptCount = 0;
                StateManager.GoToState(REPROMPT_1);
            }

            else
                base.TimedIn();
        }

        /// <summary>
        /// Marks the time-out, shows the teacher time-out screen and pauses the activity.
        /// WaitForInputState calls it with 3 after the third silent 15 s period.
        /// </summary>
        public override void TimedOut(int times)
        {
            _timedOut = true;

            TimeOutManager.ShowTeacherTimeOutScreen();
            PauseManager.Pause();
        }

        /// <summary>
        /// Only switches to GAME_WON. Nothing in this class calls it.
        /// </summary>
        public void GameWon()
        {
            StateManager.GoToState(GAME_WON);
        }

        #endregion State Functions

        #region Dynamic Teaching States

        /// <summary>
        /// Runs the check stored by WaitForInput and escalates on silence. A passing check clears
        /// _waitingForInput and goes to the stored next state. The first timeout goes to
        /// REPROMPT_1, the second to the reinstruct state and step, and any later one to TimedOut.
        /// </summary>
        [State(WAIT_FOR_INPUT)]
        public void WaitForInputState()
        {
            // Checks may themselves call GoToState on a right click (WasFirstClickSuccesful,
            // HaveAllHiddenObjectsBeenFound) or reset _inputTimer when progress is made.
            if (_inputReceivedCheck())
            {
                _waitingForInput = false;
                StateManager.GoToState(_afterInputState);
            }

            // Timer in seconds. For example, at 60 frames per second it passes 15 after about 900
            // calls with no success.
            _inputTimer += UnityEngine.Time.deltaTime;
            if (_inputTimer > WAIT_FOR_INPUT_TIME)
            {
                _inputTimer = 0;

                if (_repromptCount == 0)
                {
                    _repromptCount++;
                    StateManager.GoToState(REPROMPT_1);
                }

                else if (_repromptCount == 1)
                {
                    // The count becomes 2 and stays there through the reinstruction, because
                    // WaitForInput resets it only when _waitingForInput is false. The next 15 s
                    // without success therefore reaches TimedOut(3).
                    _repromptCount++;
                    StateManager.GoToState(_reinstructState, _reinstructInteraction);
                }

                else
                    TimedOut(3);
            }
            else
                StateManager.RepeatInteraction();
        }

        /// <summary>
        /// A parameterless test polled once per WaitForInputState call.
        /// </summary>
        private delegate bool InputReceivedCheck();

        private InputReceivedCheck _inputReceivedCheck;
        private float   _inputTimer;
        /// <summary>
        /// _afterInputState is where a passing check leads. _reinstructState and
        /// _reinstructInteraction are the state and step that replay the lesson. _repromptCount (0,
        /// 1, 2) picks the escalation step.
        /// </summary>
        private int     _repromptCount, _afterInputState, _reinstructState, _reinstructInteraction;
        /// <summary>
        /// Narration, plus any setup such as setting Target or showing a target, that WaitForInput
        /// and Reprompt1State replay.
        /// </summary>
        private Action  _firstInstruction;

        /// <summary>
        /// Replays the stored instruction without waiting for it, then resets the timer and returns
        /// to WAIT_FOR_INPUT, so the student gets another full 15 s.
        /// </summary>
        [State(REPROMPT_1)]
        public void Reprompt1State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _firstInstruction();
                    break;

                case 1:
                    _inputTimer = 0;
                    StateManager.GoToState(WAIT_FOR_INPUT);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Starts a practice wait. On the first call of a step it records the check, the reinstruct
        /// target, the next state and the instruction, and sets the reprompt count to 0. On every
        /// call it resets the timer, enables input, stops the time-out manager, runs the stored
        /// instruction and enters WAIT_FOR_INPUT.
        /// </summary>
        private void WaitForInput(InputReceivedCheck inputReceivedCheck, int ReinstructState, int ReinstructInteraction, int afterInputState, Action firstInstruction)
        {
            // During a reinstruction _waitingForInput is still true, so arguments passed by the
            // replayed state are ignored. For example, INTRO step 15 re-entered from
            // MOVE_TO_TARGET_2 keeps the banana instruction and MOVE_TO_TARGET_3 as its next
            // state.
            if (!_waitingForInput)
            {
                _inputReceivedCheck = inputReceivedCheck;
                _repromptCount = 0;
                _reinstructState = ReinstructState;
                _reinstructInteraction = ReinstructInteraction;
                _afterInputState = afterInputState;
                _firstInstruction = firstInstruction;
            }

            _inputTimer = 0;
            _waitingForInput = true;

            EnableUserInput(15000);
            TimeOutManager.Stop();

            // The stored action runs, not the argument. This matters when the two differ during a
            // reinstruction.
            _firstInstruction();
            StateManager.GoToState(WAIT_FOR_INPUT);
        }

        /// <summary>
        /// Sizes and places the current video, freezes the monkey until the video finishes, starts
        /// playback and keeps its wait event for WaitForVideo.
        /// </summary>
        private void PlayVideo(bool repeat = false)
        {
            _video.Height = _videoHeight;
            _video.Width = _videoWidth;

            _video.Location = _videoLocation;

            // No caller passes true. MOVE_TO_TARGET_3 attaches its own loop handler instead.
            if (repeat)
                _video.Finished += (s, e) => { _video.Stop(); _video.Play(); };

            _video.Stop();

            // Each call adds another Finished handler to the same video object.
            FreezeMonkey.RaiseAction();
            _video.Finished += (s, e) => { UnFreezeMonkey.RaiseAction(); };
            _videoWaitEvent = _video.Play();
        }

        /// <summary>
        /// The wait event from the most recent PlayVideo call. It is read only by WaitForVideo.
        /// </summary>
        private WaitEvent  _videoWaitEvent;

        /// <summary>
        /// Must follow PlayVideo on the current video, otherwise it waits on an older event or on
        /// null.
        /// </summary>
        private void WaitForVideo()
        {
            StateManager.WaitFor(_videoWaitEvent);
        }

        /// <summary>
        /// Guards the null _video left by DataSet 0, which never loads a tutorial video.
        /// </summary>
        private void DisposeVideo()
        {
            if (_video != null)
                _video.Dispose();
        }

        #endregion Dynamic Teaching States

        #region Private Methods

        /// <summary>
        /// Loads every narration clip and the splash graphic. ConfigureMedia later subscribes to
        /// several of these clips, so this must run first.
        /// </summary>
        private void InitializeMedia()
        {
            _splashScreenAudio = InitializeAudio("000SplashScreen");
            _weHaveToHelpMonkey = InitializeAudio("005WeHaveToHelpMonkey");
            _weWillUseMouse = InitializeAudio("010WeWillUseMouse");
            _thisIsAMouse = InitializeAudio("015ThisIsAMouse");
            _putHandOnMouse = InitializeAudio("020PutHandOnMouse");
            _thisIsAPointer = InitializeAudio("025ThisIsAPointer");
            _moveTheMouse = InitializeAudio("030MoveTheMouse");
            _tryItNow = InitializeAudio("035TryItNow");
            _movePointerHere = InitializeAudio("040MovePointerHere");
            _howThePointerMoves = InitializeAudio("045SeeHowThePointerMoves");
            _practicePointing = InitializeAudio("050NowPracticePointing");
            _goodJob = InitializeAudio("055GoodJob");
            _remouseInstruction = InitializeAudio("060ReMouseInstruction");
            _niceWork = InitializeAudio("065NiceWork");
            _letsTryAFewMore = InitializeAudio("075LetsTryAFewMore");
            _moveMouseToFruit = InitializeAudio("080MoveMouseToFruit");
            _nowLetsTryClicking = InitializeAudio("085NowLetsTryClicking");
            _howToClick = InitializeAudio("090HowToClick");
            _tryClickingTheTarget = InitializeAudio("093TryClickingTheTarget");
            _clickTargetsToFindThings = InitializeAudio("095ClickTargetsToFindThings");
            _setUpGame = InitializeAudio("105SetupGame");
            _thisIsACatapult = InitializeAudio("108ThisIsACatapult");
            _banapultIsTooClose = InitializeAudio("110BananapultIsTooClose");
            _youNeedToClickAndDrag = InitializeAudio("112YouNeedToClickAndDrag");
            _howToDrag1 = InitializeAudio("115HowToDrag1");
            _howToDrag2 = InitializeAudio("120HowToDrag2");
            _moveBananapultToTarget = InitializeAudio("125MoveBanapultToTarget");
            _youDidIt = InitializeAudio("130YouDidIt");
            _moveFruitToRightSpot = InitializeAudio("135MoveFruitToRightSpot");
            _moveBlenderToMonkey = InitializeAudio("140MoveBlenderToMonkey");
            _helpMonkeyCollectFruit = InitializeAudio("145HelpMonkeyCollectFruit");
            _howToLoadBananapult = InitializeAudio("150HowToLoadTheBananapult");
            _dragFruitToBananapult = InitializeAudio("155DragFruitToBananapult");
            _toSendFruitToMonkey = InitializeAudio("163ToSendFruitToMonkey");
            _howToAimTheBananapult = InitializeAudio("165HowToAimTheBananapult");
            _aimAtTheBlender = InitializeAudio("167AimAtTheBlender"); 
            _nowItsYourTurn = InitializeAudio("170NowItsYourTurn");
            _aimTheBananapult = InitializeAudio("175AimTheBananapult");
            _releaseButtonToLaunch = InitializeAudio("180ReleaseButtonToLaunch");
            _greatWork = InitializeAudio("185GreatWork");
            _aimFruitAtBlenderReminder = InitializeAudio("190AimFruitAtBlenderReminder");
            _howToUseReloadButton = InitializeAudio("195ReloadButton");
            _getFruitInBlenderToMakeASmoothie = InitializeAudio("197GetFruitInBlenderToMakeASmoothie");
            _clickBlenderToMakeSmoothie = InitializeAudio("200ClickBlenderToMakeSmoothie");
            _clickLetsGo = InitializeAudio("205ClickLetsGo");


            _splashScreen = InitializeGraphic("SplashScreen");
        }

        /// <summary>
        /// Binds scene objects by name or type, puts each in its starting hidden or disabled state,
        /// and ties narration clips to flashing. It needs the scene from InitializeScene, and any
        /// name missing from the scene leaves a null reference.
        /// </summary>
        private void ConfigureMedia()
        {

            // _game is used by Intro, EvaluateFirstShot, GAME and the reload reprompt handler, so
            // it must be set before any of them run.
            _game = GameObject.Find("Game").GetComponent<IMouseTutorialGameManager>();

            _simpleCircle = GameObject.Find("SimpleCircle").GetComponent<IMercurySprite>();
            _simpleCircle.Location = _offscreenLocation;

            _camera = UnityEngine.Object.FindObjectOfType<CameraController>();
            _mouseTamer = UnityEngine.Object.FindObjectOfType<MouseTamer>();

            _bananapult = GameObject.Find("Bananapult").GetComponent<IMercurySprite>();
            _bananapultDrag = GameObject.Find("BananapultDrag").GetComponent<IEnable>();
            // The drag, loaders and launcher pieces all start disabled, and each teaching step
            // enables them in turn.
            _bananapultDrag.Enable(false);
            _launchNode = GameObject.Find("LaunchNode").GetComponent<ILaunchNode>();
            _dragBananapultArrow = GameObject.Find("BananapultDragArrow").GetComponent<IMercurySprite>();
            _dragBananapultArrow.Visible = false;
            _bananapultPlacementIndicatorGO = GameObject.Find("BananapultPlacementIndicator");
            _bananapultPlacementIndicatorGO.SetActive(false);
            _progressBarGO = GameObject.Find("ProgressBarUI");
            _progressBarGO.SetActive(false);

            _reloadButton = GameObject.Find("ReloadButton").GetComponent<IReloadButton>();
            // The reload button can ask for a reprompt at any time. It is answered with the reload
            // narration unless the game manager already reports a win.
            _reloadButton.ReloadRepromptNeeded += () => { if (!_game.GameWon)
                                                            AudioManager.PlayInstruction(_howToUseReloadButton); };
            _reloadButton.Visible = false;

            _blender = GameObject.Find ("HiddenObject/Blender").GetComponent <IMercurySprite>();
            _draggableBlenderDrag = _blender.GameObject.GetComponent<IEnable>();
            _draggableBlenderDrag.Enable(false);
            _realBlender = GameObject.Find ("RealBlender").GetComponent <IMercurySprite>();
            _realBlender.Visible = false;
            _fruitDragArrow = GameObject.Find("FruitDragArrow").GetComponent<IMercurySprite>();
            _fruitDragArrow.Visible = false;
            _blenderDragArrow = GameObject.Find ("BlenderDragArrow").GetComponent <IMercurySprite>();
            _blenderDragArrow.Visible = false;
            _fruitShadows = GameObject.Find("FruitAmmo/FruitShadows").GetComponent<IMercurySprite>();
            _fruitShadows.Visible = false;

            _bananaSprite = GameObject.Find ("BananaSprite").GetComponent<IMercurySprite>();
            _bananaSprite.Visible = false;
            _limeSprite = GameObject.Find ("LimeSprite").GetComponent<IMercurySprite>();
            _limeSprite.Visible = false;
            _pomegranateSprite = GameObject.Find ("PomegranateSprite").GetComponent<IMercurySprite>();
            _pomegranateSprite.Visible = false;

            _limeLoader = GameObject.Find("LimeClickToLoad").GetComponent<IEnable>();
            _limeLoader.Enable(false);
            _pomegranateLoader = GameObject.Find("PomegranateClickToLoad").GetComponent<IEnable>();
            _pomegranateLoader.Enable(false);
            _bananaLoader = GameObject.Find("BananasClickToLoad").GetComponent<IEnable>();
            _bananaLoader.Enable(false);

            _firstClickTarget = GameObject.Find("FirstClickTarget").GetComponent<IMercurySprite>();
            // Clicking the first target hides it, and WasFirstClickSuccesful treats a hidden
            // target as success.
            _firstClickTarget.Pressed += (s, e) => { _firstClickTarget.Visible = false; };
            _firstClickTarget.Visible = false;

            _draggableLime = GameObject.Find("HiddenObject/Lime").GetComponent<IMercurySprite>();
            _draggableLimeDrag = _draggableLime.GameObject.GetComponent<IEnable>();
            _draggableLimeDrag.Enable(false);
            _draggablePomegranate = GameObject.Find("HiddenObject/Pomegranate").GetComponent<IMercurySprite>();
            _draggablePomegranateDrag = _draggablePomegranate.GameObject.GetComponent<IEnable>();
            _draggablePomegranateDrag.Enable(false);
            _draggableBananas = GameObject.Find("HiddenObject/Bananas").GetComponent<IMercurySprite>();
            _draggableBananasDrag = _draggableBananas.GameObject.GetComponent<IEnable>();
            _draggableBananasDrag.Enable(false);

            // Every child of "HiddenObjects" must carry an IRevealHiddenObjectSprite, and each
            // child is expected to have a hidden object.
            _hiddenObjectSprites = new List<IRevealHiddenObjectSprite>();
            var hiddenObjectGO = GameObject.Find("HiddenObjects");
            for (var i = 0; i < hiddenObjectGO.transform.childCount; ++i)
            {
                var sprite = hiddenObjectGO.transform.GetChild(i).gameObject.GetComponent<IRevealHiddenObjectSprite>();
                // The sprite variable is declared inside the loop body, so each handler reveals
                // its own object and hides its own cover.
                sprite.Pressed += (s, e) => { sprite.GetHiddenObject().SetActive(true); sprite.Visible = false; };

                // The hidden object starts inactive and its cover starts hidden.
                // ClickOnMultipleTargets step 2 shows the covers.
                sprite.GetHiddenObject().SetActive(false);
                sprite.Visible = false;

                _hiddenObjectSprites.Add(sprite);
            }

            _fruitDragModelling = GameObject.Find("FruitDragModelling").GetComponent<ICursorModelling>();
            _fruitDragModelling.Hide();

            _aimModelling = GameObject.Find("AimModelling").GetComponent<ICursorModelling>();
            _aimModelling.Hide();

#region Lots of MovePointerHere Events

            // _movePointerHere is used for the circle, banana and lime targets alike, so all three
            // flash while it plays. Only the sprites that are visible at the time show it.
            _movePointerHere.Started += (s, e) => { _limeSprite.StartFlashing(); };
            _movePointerHere.Stopped += (s, e) => { _limeSprite.StopFlashing(); };

            _movePointerHere.Started += (s, e) => { _simpleCircle.StartFlashing(); };
            _movePointerHere.Stopped += (s, e) => { _simpleCircle.StopFlashing(); };

            _movePointerHere.Started += (s, e) => { _bananaSprite.StartFlashing(); };
            _movePointerHere.Stopped += (s, e) => { _bananaSprite.StopFlashing(); };

    #endregion Lots of MovePointerHere Events

            _tryClickingTheTarget.Started += (s, e) => { _firstClickTarget.StartFlashing(); };
            _tryClickingTheTarget.Stopped += (s, e) => { _firstClickTarget.StopFlashing(); };

#region Lots of Fruits Events

            _moveMouseToFruit.Started += (s, e) => { _limeSprite.StartFlashing(); };
            _moveMouseToFruit.Stopped += (s, e) => { _limeSprite.StopFlashing(); };

            _moveMouseToFruit.Started += (s, e) => { _bananaSprite.StartFlashing(); };
            _moveMouseToFruit.Stopped += (s, e) => { _bananaSprite.StopFlashing(); };

            _moveMouseToFruit.Started += (s, e) => { _pomegranateSprite.StartFlashing(); };
            _moveMouseToFruit.Stopped += (s, e) => { _pomegranateSprite.StopFlashing(); };

            foreach (var item in _hiddenObjectSprites)
            {
                // A copy per iteration, so each pair of handlers flashes its own sprite.
                var sprite = item;
                _clickTargetsToFindThings.Started += (s, e) => { sprite.StartFlashing();};
                _clickTargetsToFindThings.Stopped += (s, e) => 
                    { sprite.StopFlashing();
                    };
            }

#endregion Lots of Fruits Events

#region DragBananapult Events

            _moveBananapultToTarget.Started += (s, e) => { _bananapult.StartFlashing(); _dragBananapultArrow.StartFlashing(); };
            _moveBananapultToTarget.Stopped += (s, e) => { _bananapult.StopFlashing(); _dragBananapultArrow.StopFlashing(); };

#endregion DragBananapult Events

#region Move Fruits to Targets Events

            _moveFruitToRightSpot.Started += (s, e) => { _draggableLime.StartFlashing(); };
            _moveFruitToRightSpot.Stopped += (s, e) => { _draggableLime.StopFlashing(); };

            _moveFruitToRightSpot.Started += (s, e) => { _draggablePomegranate.StartFlashing(); };
            _moveFruitToRightSpot.Stopped += (s, e) => { _draggablePomegranate.StopFlashing(); };

            _moveFruitToRightSpot.Started += (s, e) => { _draggableBananas.StartFlashing(); };
            _moveFruitToRightSpot.Stopped += (s, e) => { _draggableBananas.StopFlashing(); };

            _moveFruitToRightSpot.Started += (s, e) => { _fruitShadows.StartFlashing(); };
            _moveFruitToRightSpot.Stopped += (s, e) => { _fruitShadows.StopFlashing(); };

            _moveFruitToRightSpot.Started += (s, e) => { _fruitDragArrow.StartFlashing(); _fruitDragArrow.Visible = true; };
            _moveFruitToRightSpot.Stopped += (s, e) => { _fruitDragArrow.StopFlashing(); _fruitDragArrow.Visible = false; };

#endregion Move Fruits To Targets Events

            // The blender's arrow is shown only while the narration plays and hidden again when it
            // stops.
            _moveBlenderToMonkey.Started += (s, e) => { _blender.StartFlashing(); _blenderDragArrow.Visible = true; _blenderDragArrow.StartFlashing(); };
            _moveBlenderToMonkey.Stopped += (s, e) => { _blender.StopFlashing(); _blenderDragArrow.Visible = false; _blenderDragArrow.StopFlashing(); };

            // Pairs with the Pressed handler in TeachReloadButton, which can stop the flashing
            // before the narration ends.
            _howToUseReloadButton.Started += (s, e) => { _reloadButton.StartFlashing(); };
            _howToUseReloadButton.Stopped += (s, e) => { _reloadButton.StopFlashing(); };
        }

        /// <summary>
        /// Point tested by DidMouseMoveToTarget. The instruction actions set it before the check
        /// first runs.
        /// </summary>
        Point Target;

        #endregion Private Methods

        #region State Specific Functions

        #region MoveToTarget Functions

        /// <summary>
        /// True once the pointer, in 800x600 layout units, is less than 35 from Target.
        /// </summary>
        private bool DidMouseMoveToTarget()
        {
            return (CurrentMousePosition().DistanceFrom(Target) < 35);
        }

        #endregion MoveToTarget Functions

        #region MoveToMultipleTargetFunctions

        /// <summary>
        /// Hides each fruit the pointer comes within 35 of. Hidden fruit stay hidden, so the three
        /// can be visited across different frames in any order. Returns true when all three are
        /// hidden.
        /// </summary>
        private bool DidMouseMoveToAllFruitTargets()
        {
            var location = CurrentMousePosition();

            if (location.DistanceFrom(_limeSprite.Location) < 35)
                _limeSprite.Visible = false;

            location = CurrentMousePosition();
            if (location.DistanceFrom(_bananaSprite.Location) < 35)
                _bananaSprite.Visible = false;

            if (CurrentMousePosition().DistanceFrom(_pomegranateSprite.Location) < 35)
                _pomegranateSprite.Visible = false;

            // Also passes if a fruit was hidden before this check started polling.
            return (!_limeSprite.Visible && !_bananaSprite.Visible && !_pomegranateSprite.Visible);
        }

        #endregion MoveToMultipleFruitTargets

        #region ClickOnTarget Functions

        /// <summary>
        /// Success is the target being hidden by its Pressed handler. Unity's mouse button 1 is the
        /// right button: a right click while the target is still showing sends the student back to
        /// the reinstruct step.
        /// </summary>
        private bool WasFirstClickSuccesful()
        {
            // The GoToState from here runs while the check is still being evaluated, before
            // WaitForInputState decides on its own transition.
            if (UnityEngine.Input.GetMouseButtonDown(1) && _firstClickTarget.Visible)
            {
                StateManager.GoToState(_reinstructState, _reinstructInteraction);
            }

            return !_firstClickTarget.Visible;
        }

        /// <summary>
        /// The found count from the previous call, used to spot new progress.
        /// </summary>
        private int _hiddenObjectsFoundAsOfLastFrame;

        /// <summary>
        /// Counts covers that are no longer visible, resets the idle timer whenever the count
        /// rises, and returns true when exactly five are hidden. A right click in a call where
        /// nothing new was found triggers reinstruction.
        /// </summary>
        private bool HaveAllHiddenObjectsBeenFound()
        {
            var objectsFound = 0;

            foreach (var sprite in _hiddenObjectSprites)
            {
                if (!sprite.Visible)
                    ++objectsFound;
            }

            // Each find restarts the 15 s window. For example, finding one object at 14 s pushes
            // the reprompt back to 29 s.
            if (objectsFound > _hiddenObjectsFoundAsOfLastFrame)
                _inputTimer = 0;

            // A right click in the same frame as a new find does not reinstruct, because the count
            // differs from the last frame.
            if (UnityEngine.Input.GetMouseButtonDown(1) && objectsFound == _hiddenObjectsFoundAsOfLastFrame)
            {
                StateManager.GoToState(_reinstructState, _reinstructInteraction);
            }

            _hiddenObjectsFoundAsOfLastFrame = objectsFound;

            return (objectsFound == 5);
        }

        #endregion ClickOnTarget Functions

        /// <summary>
        /// Converts Unity screen pixels, whose origin is the bottom-left, to the 800x600 layout
        /// with y growing downward. For example, on a 1600x1200 screen a pointer at (400, 300) maps
        /// to x = 800*400/1600 = 200 and y = 600*(1200-300)/1200 = 450.
        /// </summary>
        private Point CurrentMousePosition()
        {
            var x = 800f * (UnityEngine.Input.mousePosition.x / UnityEngine.Screen.width);
            var y = 600f * (UnityEngine.Screen.height - UnityEngine.Input.mousePosition.y) /
                    UnityEngine.Screen.height;

            return new Point(x, y);
        }

        /// <summary>
        /// Set only by BananapultPlaced and polled by DRAG_BANANAPULT's check.
        /// </summary>
        private bool _bananpultPlaced;

        /// <summary>
        /// Only sets the flag that DRAG_BANANAPULT polls. Nothing in this class calls it.
        /// </summary>
        public void BananapultPlaced()
        {
            _bananpultPlaced = true;
        }

        /// <summary>
        /// The placed count from the previous call. Like _hiddenObjectsFoundAsOfLastFrame, it
        /// starts at 0.
        /// </summary>
        private int _fruitsPlacedAsOfLastFrame;

        /// <summary>
        /// A fruit counts as placed when its draggable sprite is hidden. A rise in the count
        /// restarts the idle timer, and the check passes at 3.
        /// </summary>
        private bool WereFruitPlaced()
        {
            var fruitsPlaced = 0;
            if (!_draggableLime.Visible)
                ++fruitsPlaced;

            if (!_draggablePomegranate.Visible)
                ++fruitsPlaced;

            if (!_draggableBananas.Visible)
                ++fruitsPlaced;

            if (fruitsPlaced > _fruitsPlacedAsOfLastFrame)
                _inputTimer = 0;

            _fruitsPlacedAsOfLastFrame = fruitsPlaced;

            return (fruitsPlaced == 3);
        }

        /// <summary>
        /// The blender counts as placed once its GameObject is inactive, so anything else that
        /// deactivates it also satisfies DRAG_BLENDER.
        /// </summary>
        private bool WasBlenderPlaced()
        {
            return !_blender.GameObject.activeSelf;
        }

        #endregion State Specific Functions
    }
}
