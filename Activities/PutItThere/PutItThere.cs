/*
 * Runs a drag-and-drop lesson as a numbered state machine: each [State] method switches on
 * StateManager.Interaction to pick its current step, and StateManager.GoToState jumps between
 * states or back to a given step. State 1 copies dataset values into fields, loads the interface
 * sprites and audio, and plays an intro with a spinning globe, date digits and a rotating spiral
 * before laying out the scene and the artifact icons. State 2 repeats once per artifact: it loads
 * three slots and that artifact's audio, shows the artifact as draggable and waits for input. The
 * press handlers shrink the artifact, highlight the slot it overlaps most, and on release send
 * control to Correct for the slot at index 0, or to FirstIncorrect. After two wrong drops,
 * SecondIncorrect takes over. Correct records a mastery result per preposition, and Finale submits
 * those results before ActivityComplete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface;
using Imagine.Interface.Sprites;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Media;
using Imagine.Interface.Enum;
using Imagine.Interface.Primitives;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Framework;

namespace Imagine.Activities.PutItThere
{
    /// <summary>
    /// Sprites and audio are created across several states and kept in fields so that later states
    /// and the event handlers can reach them. _currentArtifact is a 1-based round counter, so every
    /// per-artifact list is indexed with _currentArtifact - 1.
    /// </summary>
    [ProductFeature(Product.Alpha)]
    [ActivityVisibility(ReleaseLevel.Beta, ReleaseVisibility.ImagineOnly)]
    public class PutItThere : Activity
    {
        // ---------------------------------------
        // Constants
        // ---------------------------------------

        protected const int CorrectState = 3;
        /// <summary>
        /// These values must match the [State(...)] attributes below and the GoToState calls.
        /// States 1 and 2 are named only by literal numbers, so renumbering has to update those
        /// literals as well.
        /// </summary>
        protected const int FirstIncorrectState = 4;
        protected const int SecondIncorrectState = 5;
        protected const int FinaleState = 6;
        protected const int ActivityCompleteState = 7;

        // zindex constants
        public enum zindexes
        {
            /// <summary>
            /// A lower ZIndex draws behind a higher one. Dataset offsets are subtracted from slots
            /// and placed artifacts to push them behind static pieces, and added to the target
            /// highlight to bring it in front. For example, a slot at 3 with an offset of 2 ends at
            /// 1, below staticPieces at 2. The small gaps between the first five values therefore
            /// decide how those offsets land.
            /// </summary>
            background = 0,
            targetHighlight = 1,
            staticPieces = 2,
            slots = 3,
            artifact = 4,
            videoScreen = 10,
            videoScreenAnim = 11,
            video = 12,
            spiral = 13,
            globe = 14,
            bar = 20,
            greenHL = 21,
            prepText = 22,
            date = 23,
            dot = 24,
            icons = 25, 
            lensflare = 26,
            finale = 30
        };

        // ---------------------------------------
        // Private variables
        // ---------------------------------------

        private const int STAGE_WIDTH = 800;                    // Width of this activity's stage, in pixels.
        private const int STAGE_HEIGHT = 600;                   // Height of this activity's stage, in pixels.

        // UI Elements

        private IAnimation _UILensFlare = null;
        /// <summary>
        /// _UISpinningDate holds four looping digit animations. State 1 step 5 disposes them and
        /// shows instead the five static _currentYear graphics, each copied from the _dateGraphics
        /// entry that _UINumberFrames selects.
        /// </summary>
        private IAnimation _UISpinningGlobe = null;
        private IAnimation _UIVideoScreen = null;
        private IParticleSystem _UISpiralFlash = null;
        private List<IAnimation> _UISpinningDate = null;
        private IGraphic _UIBar = null;
        private IGraphic _UIDot = null;
        private IGraphic _UIGlobeHL = null;
        private IGraphic _UIGreenBubbleHL = null;
        private IGraphic _UIVideoScreenGrid = null;
        private IGraphic _UIDatesHL = null;
        private IGraphic _UISpiral = null;
        private List<IGraphic> _dateGraphics = null;
        private List<IGraphic> _currentYear = null;
        private List<int> _UINumberFrames = null;
        private int _UIGlobeFrame = 0;

        /// <summary>
        /// Each entry is one digit position along the bar. The first four are shared by the
        /// spinning animations and the static digits. The fifth holds only the static era graphic,
        /// whose frame value is always 10 or 11.
        /// </summary>
        private Point[] _UINumberLocations = { 
            new Point(154, 575),
            new Point(163, 575),
            new Point(172, 575),
            new Point(181, 575),
            new Point(192, 577)
        };

        /// <summary>
        /// Set per scene type in initActivity and applied to _UIDot in State 1 step 5.
        /// </summary>
        private Point _UIDotLocation;

        // Background, etc

        private IGraphic _background = null;
        private IGraphic _finaleBackground = null;
        /// <summary>
        /// Recreated each round in State 2 step 1 from the Target{n}Hi media. It is shown only
        /// while _targetLocAudio plays.
        /// </summary>
        private IGraphic _targetLocationHighlight = null;

        // Audio
        private IAudio _intro = null;
        /// <summary>
        /// PIT_1 and PIT_9 are loaded in State 1. PIT_2a through PIT_8 are loaded in State 2 step
        /// 0, so none of them exist before that step has run.
        /// </summary>
        private IAudio _instruct1 = null;
        private IAudio _instruct2a = null;
        private IAudio _instruct2b = null;

        private IAudio _instruct3 = null;

        private IAudio _instruct5 = null;
        private IAudio _instruct6 = null;
        private IAudio _instruct7 = null;
        private IAudio _instruct8 = null;
        private IAudio _instruct9 = null;
        
        private IAudio _congrats = null;
        private IAudio _correctSFX = null;
        private IAudio _incorrectSFX = null;
        private IAudio _spiralSFX = null;
        private IAudio _letsGo = null;
        
        /// <summary>
        /// _instruct2 is built once per round in State 2 step 3 and is played again by
        /// FirstIncorrect step 9. The other sequences are rebuilt each time their state starts.
        /// </summary>
        private AudioSequence _instruct2 = null;
        private AudioSequence _incorrect = null;
        private AudioSequence _clickObject = null;
        private AudioSequence _putItHere = null;
        /// <summary>
        /// These four clips are reloaded for each artifact in State 2 step 1. Their Started and
        /// Stopped handlers are attached in step 2, so every round gets fresh subscriptions on
        /// fresh clip objects.
        /// </summary>
        private IAudio _artifactAudio = null;
        private IAudio _prep1Correct = null;
        private IAudio _prep2 = null;
        private IAudio _targetLocAudio = null;

        // Video
        private IVideo _helperVideo = null;
        private IVideo _fireworks = null;

        // Other variables
        private int _numArtifacts;
        /// <summary>
        /// _currentArtifact is 0 before the first round and is incremented at the start of each
        /// one. _incorrectClicks counts wrong drops in the current round and is reset there.
        /// _slotClicked is the 1-based number of the last wrong slot.
        /// </summary>
        private int _currentArtifact;
        private int _incorrectClicks;
        private int _slotClicked;
        /// <summary>
        /// _artifactPlaced is true from a correct drop until its mastery result is recorded. The
        /// audio listeners use it to highlight the placed artifact and the green bubble.
        /// _madeIncorrectChoice stops the target highlight from showing while wrong-answer feedback
        /// replays the target audio.
        /// </summary>
        private bool _artifactPlaced;
        private bool _madeIncorrectChoice;
        private IText _targetPreposition = null;

        private List<IGraphic> _artifactIcons = null;
        private List<IGraphic> _artifacts = null;
        private List<IGraphic> _staticPieces = null;
        private List<IGraphic> _slots = null;
        private List<IGraphic> _correctArtifacts = null;

        /// <summary>
        /// The key is the normalized preposition and the value is true only when the artifact was
        /// placed with no wrong drops. Dictionary.Add throws ArgumentException if two artifacts
        /// share a preposition that normalizes to the same key.
        /// </summary>
        private Dictionary<string, bool> _masteryScoresData = new Dictionary<string, bool>();

        /// <summary>
        /// Loaded in the constructor for the current DataSet. initActivity copies its lists into
        /// the fields below.
        /// </summary>
        private PutItThereDatasetData _data = null;

        // Values from dataset
        private List<Point> _artifactIconLocations;			// Locations of artifact icon "buttons"
        /// <summary>
        /// Each of these lists is indexed by artifact (_currentArtifact - 1), and each needs at
        /// least _numArtifacts entries. The slot lists are indexed [artifact][slot], with slot 0 to
        /// 2.
        /// </summary>
        private List<Point> _artifactLocations;				// Locations of artifacts
        private List<Point> _artifactHighlightLocations;		// Locations of artifact highlights
        private List<Point> _targetHighlightLocations;		// Locations of target highlights
        private List<Point> _correctLocations;				// Locations of correctly-placed artifacts
        private List<Point> _correctHighlightLocations;		// Locations of correctly-placed artifact highlights
        private List<Point> _staticPieceLocations;			// Locations of static pieces
        private List<List<Point>> _slotLocations;				// Locations of drop slots
        private List<List<Point>> _slotRolloverLocations;		// Locations of drop slot rollovers
        /// <summary>
        /// The code checks these two for null, along with _staticPieceLocations, and then skips the
        /// matching adjustment. Each inner list of _placeSlotBehindStaticPiece may also be null for
        /// a single artifact.
        /// </summary>
        private List<int> _staticPieceTargetIndex;			// The indexes to bring the targetHighlight in front of static pieces
        private List<string> _targetPrepositions;				// The prepositions intended for the user to use.
        private List<List<int>> _placeSlotBehindStaticPiece;		// Indexes to place the slots behind static pieces
        private List<int> _placeCorrectBehindStaticPiece;		// Indexes to place the correct answers behind static pieces

        // ---------------------------------------
        // Private properties
        // ---------------------------------------

        private IGraphic CurrentArtifact
        {
            // Throws ArgumentOutOfRangeException while _currentArtifact is 0. It also needs
            // _artifacts, which State 2 step 0 creates.
            get
            {
                return _artifacts[_currentArtifact - 1];
            }
        }

        // ---------------------------------------
        // Internal properties
        // ---------------------------------------

        protected List<IGraphic> Artifacts { get { return _artifacts; } }
        /// <summary>
        /// Protected accessors that expose round state to derived classes. CurrentArtifactIndex is
        /// the 0-based form of the 1-based counter.
        /// </summary>
        protected int CurrentArtifactIndex { get { return _currentArtifact - 1; } }
        protected List<Point> CorrectLocations { get { return _correctLocations; } }
        protected List<IGraphic> Slots { get { return _slots; } }
        protected IVideo HelperVideo { get { return _helperVideo; } }
        protected List<IGraphic> CorrectArtifacts { get { return _correctArtifacts; } }

        // ---------------------------------------
        // Public methods
        // ---------------------------------------

        public PutItThere(ActivityDependencies dependencies) : base (dependencies)
        {
            // The provider wraps the dynamic data source from the dependencies. The dataset
            // fetched depends on the base class's DataSet value.
            PutItThereDataProvider dataProvider = new PutItThereDataProvider(dependencies.DynamicDataProvider);
            
            _data = dataProvider.GetDatasetData(DataSet);
        }

        // State 1: Intro
        [State(1)]
        public void State1()
        {
            // Step 0 loads assets, step 1 places sprites, steps 2 and 3 play the intro and the
            // spiral, steps 4 and 5 reveal the scene and the icons, steps 7 and 8 play
            // instructions, and step 9 enters State 2.
            switch (StateManager.Interaction)
            {
                // Create graphics, audio, video

                case 0:
                    // Initialize dataset values
                    initActivity();
                    // The icon location list decides how many artifacts the dataset has. Every
                    // other per-artifact list and media name must cover this count.
                    _numArtifacts = _artifactIconLocations.Count;

                    // Set up UI

                    _UIVideoScreenGrid = InitializeGraphic("UIVideoScreenGrid");

                    _background = InitializeGraphic("Background");
                    _UISpiral = InitializeGraphic("spiral");

                    _UISpiralFlash = InitializeParticleSystem("LensFlare");

                    // Four copies of the same number animation, one per digit position. The last
                    // position gets a static era graphic instead.
                    _UISpinningDate = new List<IAnimation>();
                    for (int i = 0; i < 4; i++)
                        _UISpinningDate.Add(InitializeAnimation("UINumbers"));

                    _UIBar = InitializeGraphic("UIBar");
                    _UIGreenBubbleHL = InitializeGraphic("UIGreenBubbleHL");

                    _UISpinningGlobe = InitializeAnimation("UISpinningGlobe");
                    _UIGlobeHL = InitializeGraphic("UIGlobeHL");

                    _UIDot = InitializeGraphic("UIDot");

                    _UIGreenBubbleHL = InitializeGraphic("UIGreenBubbleHL");

                    _UIDatesHL = InitializeGraphic("UIDatesHL");

                    // Set up audio (sfx not initialized until play)
                    _instruct1 = InitializeAudio("PIT_1");
                    _instruct9 = InitializeAudio("PIT_9");

                    // The effects are created with AudioType.Sfx and played later through
                    // AudioManager.PlaySfx or AudioManager.Play, unlike the instruction clips.
                    _correctSFX = InitializeAudio("CorrectSFX", AudioType.Sfx);
                    _incorrectSFX = InitializeAudio("IncorrectSFX", AudioType.Sfx);
                    _spiralSFX = InitializeAudio("SpiralSFX", AudioType.Sfx);
                    
                    // Set up artifact buttons
                    _artifactIcons = new List<IGraphic>();
                    for (int i = 1; i <= _numArtifacts; i++)
                    {
                        // Media names are numbered from 1, so "ArtifactIcon1" goes to list index
                        // 0. The highlight is created with the icon passed as the second argument.
                        IGraphic artifactIcon = InitializeGraphic("ArtifactIcon"+i);
                        IGraphic artifactIconHi = InitializeGraphic("ArtifactIcon"+i+"Hi", artifactIcon);
                        artifactIcon.HighlightSprite = artifactIconHi;
                        _artifactIcons.Add(artifactIcon);

                        // Each download is handed to StateManager.WaitFor, the same call used for
                        // delays and audio, so the state does not move on until the assets have
                        // arrived.
                        StateManager.WaitFor(_artifactIcons[i - 1].Download());
                        StateManager.WaitFor(((IDownloadable)_artifactIcons[i - 1].HighlightSprite).Download());
                    }
                    
                    // Static pieces are optional. When the dataset gives no locations,
                    // _staticPieces stays null, and every later loop over it sits behind the same
                    // null check.
                    if (_staticPieceLocations != null) 
                    {
                        // Set up static pieces (if necessary)
                        _staticPieces = new List<IGraphic>();
                        
                        for (int i = 1; i <= _staticPieceLocations.Count; i++)
                        {
                            IGraphic staticPiece = InitializeGraphic("StaticPiece" + i);
                            _staticPieces.Add(staticPiece);

                            StateManager.WaitFor(_staticPieces[i - 1].Download());
                        }
                    }

                    // Create audio (sfx not initialized until play)
                    _intro = InitializeAudio("intro");

                    // Initialize artifact graphics
                    _correctArtifacts = new List<IGraphic>();
                    // The placed versions are loaded here so they exist before State 2 step 0
                    // hides and positions them, and before any state that shows them.
                    for (int i = 1; i <= _numArtifacts; i++)
                    {
                        IGraphic artifact = InitializeGraphic("Correct"+i);
                        IGraphic artifactHi = InitializeGraphic("Correct" + i + "Hi");
                        artifact.HighlightSprite = artifactHi;
                        _correctArtifacts.Add(artifact);

                        StateManager.WaitFor(_correctArtifacts[i - 1].Download());
                        StateManager.WaitFor(((IDownloadable)_correctArtifacts[i - 1].HighlightSprite).Download());
                    }

                    break;

                // Place sprites
                case 1:
                    _UIVideoScreenGrid.Location = new Point(0, 0);
                    _UIVideoScreenGrid.ZIndex = (int)zindexes.videoScreen;     	// Put this behind everything else, most sprites are sized to fit inside it

                    // Aligns the bar with the bottom of the 600-pixel stage. A bar 80 pixels tall,
                    // for example, is placed at y = 520.
                    _UIBar.Location = new Point(0, 600 - _UIBar.Height);
                    _UIBar.ZIndex = (int)zindexes.bar;

                    _UISpinningGlobe.Location = new Point(157, 523);
                    _UISpinningGlobe.ZIndex = (int)zindexes.globe;
                    _UISpinningGlobe.HighlightSprite = _UIGlobeHL;

                    _UIGlobeHL.Location = new Point(132, 508);
                    _UIGlobeHL.Visible = false;
                    _UIGlobeHL.ZIndex = (int)zindexes.greenHL;

                    _UIGlobeHL.Location = new Point(132, 508);
                    _UIGlobeHL.Visible = false;
                    _UIGlobeHL.ZIndex = (int)zindexes.greenHL;

                    _UIGreenBubbleHL.Visible = false;
                    _UIGreenBubbleHL.ZIndex = (int)zindexes.greenHL;
                    _UIGreenBubbleHL.Location = new Point(280, 522);

                    // Each static digit is a new graphic built from the media name of the chosen
                    // _dateGraphics entry. For scene 0 the frames {1, 3, 2, 4, 10} load UIDates1,
                    // UIDates3, UIDates2, UIDates4 and UIDatesBCE. The digits stay hidden until
                    // step 5.
                    _currentYear = new List<IGraphic>();
                    for (int i = 0; i < 5; i++)
                    {
                        _currentYear.Add(InitializeGraphic(_dateGraphics[_UINumberFrames[i]].MediaName));
                        _currentYear[i].Location = _UINumberLocations[i];
                        _currentYear[i].ZIndex = (int)zindexes.date;
                        _currentYear[i].Visible = false;

                        // Only the first four positions get a spinning counterpart. Each is played
                        // with a different second argument, i + 2, giving 2 to 5.
                        if (i < 4)
                        {
                            _UISpinningDate[i].Location = _UINumberLocations[i];
                            _UISpinningDate[i].ZIndex = (int)zindexes.date;

                            _UISpinningDate[i].Loop = true;
                            _UISpinningDate[i].Play(true, i + 2);
                        }
                    }

                    _UIDatesHL.Location = new Point(138, 553);
                    _UIDatesHL.ZIndex = (int)zindexes.date + 1;
                    _UIDatesHL.Visible = false;

                    break;

                // Advance to next interaction
                case 2:
                    // Cue points in the intro narration drive the highlights: "globe" highlights
                    // the spinning globe, and "dates" removes that highlight and shows the date
                    // highlight.
                    _intro.CuePointReached += delegate(object s, CuePointReachedEventArgs e)
                    {
                        if (e.Text == "globe")
                            ((IHighlightable)_UISpinningGlobe).Highlight();

                        if (e.Text == "dates")
                        {
                            ((IHighlightable)_UISpinningGlobe).Unhighlight();
                            _UIDatesHL.Visible = true;
                        }
                    };

                    _UISpinningGlobe.Loop = true;
                    _UISpinningGlobe.Play(true);

                    // The step waits for the intro narration to finish before the spiral step
                    // starts.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_intro, false));

                    // Opacity is set to 0 so that the FadeIn in step 3 starts from fully
                    // transparent.
                    _UISpiral.Opacity = 0;
                    break;

                case 3:
                    _UIDatesHL.Visible = false;

                    _UISpiralFlash.Location = new Point(400, 300);
                    _UISpiralFlash.ZIndex = (int)zindexes.globe;
                    _UISpiralFlash.Play();

                    _UISpiral.Location = new Point(-165, -250);
                    _UISpiral.ZIndex = (int)zindexes.spiral;
                    _UISpiral.FadeIn(500);
                    // _rotateSpiral turns the spiral 10 degrees on each call for as long as it
                    // stays registered. Step 5 unregisters it.
                    StateManager.RegisterAction(_rotateSpiral);

                    AudioManager.PlaySfx(_spiralSFX, 0.5f);

                    // Holds the spiral on screen for 1700 ms before step 4 swaps the video grid
                    // for the background.
                    StateManager.WaitFor(Delay(1700));
                    break;

                case 4:
                    _UIVideoScreenGrid.Visible = false;

                    _background.Location = new Point(0, 0);
                    _background.ZIndex = (int)zindexes.background;

                    if (_staticPieceLocations != null)
                    {
                        for (int i = 0; i < _staticPieces.Count; i++)
                        {
                            _staticPieces[i].Location = _staticPieceLocations[i];
                            _staticPieces[i].ZIndex = (int)zindexes.staticPieces;
                        }
                    }

                    break;


                case 5:
                    _UISpinningGlobe.Stop();
                    // Stops the globe on the scene's frame, seeking to _UIGlobeFrame - 1. For
                    // scene 2, for example, _UIGlobeFrame is 1, so the seek goes to 0.
                    _UISpinningGlobe.Seek(_UIGlobeFrame - 1, true);

                    // The spinning digits are disposed here and cannot be replayed. The static
                    // _currentYear graphics take their place.
                    foreach (IAnimation spinningDate in _UISpinningDate)
                    {
                        spinningDate.Stop();
                        spinningDate.Dispose();
                    }

                    foreach (IGraphic cDate in _currentYear)
                        cDate.Visible = true;

                    _UIDot.Location = _UIDotLocation;
                    _UIDot.ZIndex = (int)zindexes.dot;

                    // Move artifact icons
                    for (int i = 0; i < _numArtifacts; i++)
                    {
                        _artifactIcons[i].Location = _artifactIconLocations[i];
                        _artifactIcons[i].HighlightSprite.Location = new Point(-3, -3);
                        _artifactIcons[i].ZIndex = (int)zindexes.icons;
                    }

                    _UISpiral.Visible = false;
                    StateManager.UnRegisterAction(_rotateSpiral);


                    break;

                case 6:
                    StateManager.WaitFor(Delay(750));
                    break;

                // The icons flash while instruction 1 plays, and step 8 stops the flashing.
                case 7:
                    // Play the first instruction and flash the artifact buttons
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1, false));

                    foreach (IGraphic artifactIcon in _artifactIcons)
                        artifactIcon.StartFlashing();

                    break;

                case 8:
                    foreach (IGraphic artifactIcon in _artifactIcons)
                        artifactIcon.StopFlashing();

                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct9, false));
                    break;


                // Go to state 2 (first set of choices)
                case 9:
                    // Step 0 of State 2 loads the artifacts and the remaining instruction audio.
                    StateManager.GoToState(2);
                    break;
                default:
                    break;
            }
        }

        // State 2: Artifact selection and drag/drop
        [State(2)]
        public void State2()
        {
            // Step 0 runs once. Step 1 is the start of every round, and Correct returns to it with
            // GoToState(2, 1). Steps 2 to 6 present the round. Steps 7 to 9 fall to default and do
            // nothing. Step 10 starts input, and step 11 repeats until a press handler changes
            // state.
            switch (StateManager.Interaction)
            {
                case 0:
                    _UILensFlare = InitializeAnimation("UILensFlare");
                    StateManager.WaitFor(_UILensFlare.Download());

                    // Create artifact graphics
                    _artifacts = new List<IGraphic>();
                    // The highlight for each artifact is created with the artifact as its second
                    // argument, the same pattern used for the icons.
                    for (int i = 1; i <= _numArtifacts; i++)
                    {
                        IGraphic artifact = InitializeGraphic("Artifact" + i);
                        IGraphic artifactHi = InitializeGraphic("Artifact" + i + "Hi", artifact);
                        artifact.HighlightSprite = artifactHi;
                        _artifacts.Add(artifact);

                        StateManager.WaitFor(_artifacts[i - 1].Download());
                        StateManager.WaitFor(((IDownloadable)_artifacts[i - 1].HighlightSprite).Download());
                    }

                    // The placed versions start hidden and disabled at their final positions. A
                    // correct drop shows them.
                    for (int i = 0; i < _numArtifacts; i++)
                    {
                        _correctArtifacts[i].Visible = false;
                        _correctArtifacts[i].Disable();
                        _correctArtifacts[i].Location = _correctLocations[i];
                        _correctArtifacts[i].HighlightSprite.Location = _correctHighlightLocations[i];
                    }

                    _instruct2a = InitializeAudio("PIT_2a");
                    _instruct2b = InitializeAudio("PIT_2b");

                    _instruct3 = InitializeAudio("PIT_3");

                    _instruct5 = InitializeAudio("PIT_5");
                    _instruct6 = InitializeAudio("PIT_6");
                    _instruct7 = InitializeAudio("PIT_7");
                    _instruct8 = InitializeAudio("PIT_8");
                    break;

                // Choose next artifact
                case 1:
                    // Remove the last artifact
                    if (_currentArtifact - 1 >= 0)
                        CurrentArtifact.Dispose();

                    // The dispose above runs before the increment, so it removes the previous
                    // round's artifact; on the first round the counter is still 0 and nothing is
                    // disposed. After the increment the counter is the new round's 1-based number,
                    // used in every media name below.
                    _incorrectClicks = 0;
                    _currentArtifact++;

                    // Set up audio
                    _artifactAudio = InitializeAudio("Artifact" + _currentArtifact);
                    StateManager.WaitFor(_artifactAudio.Download());

                    // Set up slots
                    _slots = new List<IGraphic>();
                    for (int i = 1; i <= 3; i++)
                    {
                        // Slot media names follow Slot{artifact}_{slot}. Slot 1 of each artifact
                        // lands at list index 0, the only index Artifact_PressEnded accepts as
                        // correct. DroppedOnIncorrectSlot reads the slot number back out of this
                        // name.
                        IGraphic slot = InitializeGraphic("Slot" + _currentArtifact + "_" + i);
                        StateManager.WaitFor(slot.Download());

                        IGraphic slotHi = InitializeGraphic("Slot" + _currentArtifact + "_" + i + "Ro");
                        StateManager.WaitFor(slotHi.Download());

                        slot.HighlightSprite = slotHi;
                        _slots.Add(slot);

                        _slots[i - 1].Location = _slotLocations[_currentArtifact - 1][i-1];
                        _slots[i - 1].HighlightSprite.Location = _slotRolloverLocations[_currentArtifact - 1][i-1];
                        _slots[i - 1].ZIndex = (int)zindexes.slots;
                        // The dataset offset is subtracted from the base slot ZIndex. For example,
                        // an offset of 2 moves a slot from 3 to 1, behind static pieces at 2. A
                        // null outer or inner list leaves the slot at 3.
                        if(_placeSlotBehindStaticPiece != null && _placeSlotBehindStaticPiece[_currentArtifact-1] != null)
                            _slots[i - 1].ZIndex -= _placeSlotBehindStaticPiece[_currentArtifact-1][i-1];

                        _slots[i - 1].Visible = false;
                        // The flag starts false for each new slot. FirstIncorrect sets it on a
                        // wrong slot so that later steps keep that slot hidden and disabled.
                        _slots[i - 1].Vars["IncorrectlySelected"] = false;

                    }

                    // Set up audio
                    _prep1Correct = InitializeAudio("Prep" + _currentArtifact + "_1");
                    StateManager.WaitFor(_prep1Correct.Download());

                    _prep2 = InitializeAudio("Prep" + _currentArtifact + "_2");
                    StateManager.WaitFor(_prep2.Download());
                    StateManager.WaitFor(_prep2.Download());

                    _targetLocAudio = InitializeAudio("TargetLocation" + _currentArtifact);
                    StateManager.WaitFor(_targetLocAudio.Download());

                    // Picks one of Congrats1 to Congrats7, assuming Next(7) yields 0 to 6 as
                    // System.Random does.
                    _congrats = InitializeAudio("Congrats" + (RandomFactory.Next(7)+1));
                    StateManager.WaitFor(_congrats.Download());

                    // Set up graphics
                    _targetLocationHighlight = InitializeGraphic("Target" + _currentArtifact + "Hi");
                    StateManager.WaitFor(_targetLocationHighlight.Download());

                    // The video screen animation is recreated every round. Only FirstIncorrect
                    // plays it.
                    _UIVideoScreen = InitializeAnimation("UIVideoScreen");

                    break;

                case 2:
                    // Highlight the matching sprites while the audio plays
                    _artifactAudio.Started += _artifactAudio_Started;
                    _artifactAudio.Stopped += _artifactAudio_Stopped;

                    _prep1Correct.Started += _prep1Correct_Started;
                    _prep1Correct.Stopped += _prep1Correct_Stopped;

                    _targetLocAudio.Started += _targetLocAudio_Started;
                    _targetLocAudio.Stopped += _targetLocAudio_Stopped;

                    // Make preposition where artifact goes
                    _targetPreposition = InitializeText(string.Empty);
                    _targetPreposition.SetText(_targetPrepositions[_currentArtifact - 1]);
                    _targetPreposition.Width = 200;

                    _targetPreposition.Location = new Point(300, 545);
                    _targetPreposition.FontSize = 27;
                    _targetPreposition.SetColor(0, 0, 0, 255);
                    _targetPreposition.ZIndex = (int)zindexes.prepText;
                    _targetPreposition.TextAlignment = TextAlignment.Center;
                    _targetPreposition.Visible = false;
                    break;

                case 3:
                    // Play initial instruction
                    _instruct2 = InitializeAudioSequence(_instruct2a, _artifactAudio, _instruct2b, _prep1Correct, _targetLocAudio);
                    StateManager.WaitFor(_instruct2.Download());

                    // Show target location
                    _targetLocationHighlight.Location = _targetHighlightLocations[_currentArtifact - 1];
                    _targetLocationHighlight.ZIndex = (int)zindexes.targetHighlight;
                    // The dataset offset is added here, unlike for slots, so that the highlight
                    // can sit in front of static pieces. For example, 1 + 2 = 3, above
                    // staticPieces at 2.
                    if(_staticPieceTargetIndex != null)
                        _targetLocationHighlight.ZIndex += _staticPieceTargetIndex[_currentArtifact-1];
                    _targetLocationHighlight.Visible = false;

                    _UILensFlare.Location = new Point(0, 0);
                    _UILensFlare.ZIndex = (int)zindexes.lensflare;
                    _UILensFlare.Play(true);

                    StateManager.WaitFor(Delay(500));
                    break;

                case 4:
                    // Remove old artifact
                    _artifactIcons[_currentArtifact - 1].Dispose();

                    // Show current artifact
                    CurrentArtifact.Location = _artifactLocations[_currentArtifact - 1];
                    CurrentArtifact.ZIndex = (int)zindexes.artifact;
                    CurrentArtifact.HighlightSprite.Location = _artifactHighlightLocations[_currentArtifact - 1];
                    
                    // These handlers drive the whole drag cycle. Dragging is switched on here, but
                    // the slots stay disabled until a press begins.
                    CurrentArtifact.PressBegan += Artifact_PressBegan;
                    CurrentArtifact.PressEnded += Artifact_PressEnded;
                    CurrentArtifact.PressMoved += Artifact_PressMoved;
                    CurrentArtifact.Dragging.IsEnabled = true;
                    CurrentArtifact.Enable();

                    break;

                // Instructions
                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2, false));

                    break;

                // Show slots
                case 6:
                    // The lens flare that started in step 3 runs until the instruction ends and
                    // the slots appear.
                    _UILensFlare.Stop();

                    foreach (IGraphic slot in _slots)
                        slot.Visible = true;

                    break;

                // First state of timer, start input
                case 10:
                    // Starts input with a value of 15000, which other calls mark as 15 seconds.
                    EnableUserInput(15000);
                    break;

                // Wait for input
                case 11:
                    // Holds State 2 on this step until a press handler calls GoToState.
                    StateManager.RepeatInteraction();
                    break;
                default:
                    break;

            }
        }

        // State 3: Placed
        [State(CorrectState)]
        public void Correct()
        {
            // Steps: 0 removes the slots and plays the correct sound, 1 plays the congratulations
            // sequence, and 2 records mastery and either starts the next round or goes to the
            // finale.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Disable slots
                    foreach (IGraphic slot in _slots)
                        slot.Dispose();

                    // Setting this before the congratulations sequence plays lets the artifact and
                    // preposition listeners highlight the placed artifact and the green bubble
                    // during it.
                    _artifactPlaced = true;

                    // Display for a bit and play sound
                    
                    StateManager.WaitFor(AudioManager.Play(_correctSFX));
                    break;
                    
                case 1:
                    // Play instruction
                    AudioSequence congratsSeq = InitializeAudioSequence(_congrats, _instruct3, _artifactAudio, _prep1Correct, _targetLocAudio);

                    StateManager.WaitFor(AudioManager.Play(congratsSeq));
                    break;

                case 2:
                    // A round counts as mastered only if no wrong drop was made in it. The key is
                    // the normalized preposition, for example "in front of" becomes "in_front_of".
                    if (_incorrectClicks == 0)
                        _masteryScoresData.Add(fixSkillStr(_targetPrepositions[_currentArtifact - 1]), true);
                    else
                        _masteryScoresData.Add(fixSkillStr(_targetPrepositions[_currentArtifact - 1]), false);

                    _artifactPlaced = false;

                    _targetPreposition.SetText(string.Empty);
                    _targetPreposition.Dispose();

                    // After the last artifact the activity goes to the finale. Otherwise
                    // GoToState(2, 1) starts the next round and skips the one-time loading in
                    // State 2 step 0.
                    if (_currentArtifact >= _numArtifacts)
                    {
                        StateManager.GoToState(FinaleState);
                    }
                    else
                    {
                        StateManager.GoToState(2, 1);
                    }
                    break;

                default:
                    break;
            }
        }

        // State 4: First incorrect
        [State(FirstIncorrectState)]
        public void FirstIncorrect()
        {
            // Entered from DroppedOnIncorrectSlot after _incorrectClicks has been increased. On a
            // first mistake the steps play feedback, a helper video and a retry prompt, then
            // return to State 2 step 10. On a second mistake step 3 hands control to
            // SecondIncorrect.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Disable input
                    DisableUserInput(true);

                    // While this is true, the target highlight listeners ignore _targetLocAudio,
                    // which the feedback sequence below replays.
                    _madeIncorrectChoice = true;

                    // The feedback speaks the preposition of the slot that was chosen,
                    // Prep{n}_{slot}, for example Prep2_3 for a drop on slot 3 in round 2.
                    _incorrect = InitializeAudioSequence(_instruct3, _artifactAudio, InitializeAudio("Prep" + _currentArtifact + "_" + _slotClicked), 
                                                                                           _targetLocAudio);
                    break;

                // Feedback
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_incorrectSFX));

                    break;

                // Instructions
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_incorrect, false));
                    break;

                // Hide slots, play instruction
                case 3:
                    // The wrong slot is marked, disabled and hidden, so it can no longer be chosen
                    // and IntendedSlot skips it.
                    _slots[_slotClicked - 1].Vars["IncorrectlySelected"] = true;
                    _slots[_slotClicked - 1].Disable();

                    _slots[_slotClicked - 1].Visible = false;
                    _slots[_slotClicked - 1].HighlightSprite.Visible = false;

                    // On the second wrong drop both wrong slots are now hidden, so the video is
                    // skipped and only the correct slot remains.
                    if (_incorrectClicks == 2)
                        StateManager.GoToState(SecondIncorrectState);
                    else
                        StateManager.WaitFor(AudioManager.Play(_instruct5, false));

                    break;

                // Show video
                case 4:
                    _UIVideoScreen.Location = new Point(0, 0);
                    _UIVideoScreen.ZIndex = (int)zindexes.videoScreenAnim;
                    _UIVideoScreen.Loop = false;

                    // Remove any previously placed artifacts (for '240 BC' dataset)
                    _correctArtifacts.ForEach(delegate(IGraphic artifact)
                    {
                        artifact.Visible = false;
                    });

                    StateManager.WaitFor(_UIVideoScreen.Play(true));
                    break;

                // Transition to helper video
                case 5:

                    // Only the artifacts from earlier rounds come back. On round 3, for example,
                    // indexes 0 and 1 are shown again.
                    for (int i = 0; i < _currentArtifact - 1; i++)
                    {
                        _correctArtifacts[i].Visible = true;
                    }

                    if (_staticPieceLocations != null)
                    {
                        foreach (IGraphic staticPiece in _staticPieces)
                            staticPiece.Visible = false;
                    }

                    foreach (IGraphic slot in _slots)
                        slot.Visible = false;

                    _UIVideoScreenGrid.Visible = true;
                    // The helper video for this round is Prep{n}. It is positioned and played in
                    // the next step.
                    _helperVideo = InitializeVideo("Prep" + _currentArtifact);
                    break;

                // Position/size so it fits in UIVideoScreenGrid
                case 6:
                    // The reg point sits at the center of the 720 by 480 frame, (360, 240), so the
                    // video is centered on (400, 260) inside the video screen grid.
                    _helperVideo.Resize(720, 480);
                    _helperVideo.Location = new Point(400, 260);
                    _helperVideo.RegPoint = new Point(360, 240);
                    _helperVideo.ZIndex = (int)zindexes.video;

                    StateManager.WaitFor(_helperVideo.Play());
                    break;

                case 7:
                    // Hide everything;
                    _UIVideoScreen.Visible = false;
                    _UIVideoScreenGrid.Visible = false;
                    _helperVideo.Visible = false;
                    _helperVideo.Dispose();

                    if(_staticPieceLocations != null)
                    {
                        foreach (IGraphic staticPiece in _staticPieces)
                            staticPiece.Visible = true;
                    }

                    // Every slot returns except those flagged IncorrectlySelected.
                    foreach (IGraphic slot in _slots)
                        if(!(bool)slot.Vars["IncorrectlySelected"])
                            slot.Visible = true;

                    break;

                case 8:
                    // Prompt user to try again
                    StateManager.WaitFor(AudioManager.Play(_instruct6, false));

                    break;
                    
                // Replace artifact and replay instructions
                case 9:
                    // The flag is cleared before _instruct2 replays so that the target highlight
                    // shows again during the target location audio.
                    _madeIncorrectChoice = false;
                    replaceArtifact();

                    StateManager.WaitFor(AudioManager.Play(_instruct2));
                    break;

                // Repeat
                case 10:
                    // The slots stay disabled until the next Artifact_PressBegan enables the
                    // visible ones. GoToState(2, 10) then restarts input.
                    foreach (IGraphic slot in _slots)
                        slot.Disable();

                    StateManager.GoToState(2, 10);
                    break;
                default:
                    break;
            }
        }

        // State 5: Second incorrect
        [State(SecondIncorrectState)]
        public void SecondIncorrect()
        {
            // Step 0 builds the prompt to click the artifact, step 1 plays it, and step 2 returns
            // the artifact and starts input. Artifact_PressBegan jumps to step 4 on every press
            // while _incorrectClicks is above 1. Steps 4 and 5 then play the put-it-here sequence,
            // step 6 re-enables input, and every later step repeats.
            switch (StateManager.Interaction)
            {
                case 0:
                    _madeIncorrectChoice = false;

                    _clickObject = InitializeAudioSequence(_instruct2a, _artifactAudio);

                    break;
                    
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickObject, false));
                    break;

                case 2:
                    // Disable slots
                    foreach (IGraphic slot in _slots)
                        slot.Disable();
                    // The slots are disabled before the artifact returns, so a press has to happen
                    // before any slot accepts a drop.
                    replaceArtifact();
                    EnableUserInput(15000); // 15 seconds
                    break;

                // When inputting
                case 3:
                    StateManager.RepeatInteraction();
                    break;
                
                // Finally incorrect
                case 4:

                    // The sequence names the correct preposition and the target location. The
                    // _instruct7 listeners highlight the correct placed artifact while instruction
                    // 7 plays.
                    _putItHere = InitializeAudioSequence(_instruct7, _prep1Correct, _targetLocAudio);
                    
                    _instruct7.Started += _instruct7_Started;
                    _instruct7.Stopped += _instruct7_Stopped;

                    break;

                case 5:                    

                    // The sequence is not passed to WaitFor, so step 6 re-enables the slots while
                    // it is still playing.
                    AudioManager.Play(_putItHere);
                    break;

                // Enable
                case 6:
                    // Only the correct slot is still unflagged at this point, because both wrong
                    // slots were flagged in FirstIncorrect.
                    foreach (IGraphic slot in _slots)
                        if( !(bool)slot.Vars["IncorrectlySelected"] )
                            slot.Enable();

                    EnableUserInput(15000); // 15 seconds
                    break;

                // When inputting
                default:
                    StateManager.RepeatInteraction();
                    break;

            }
        }

        // State 6: Finale
        [State(FinaleState)]
        public void Finale()
        {
            // Plays the closing instruction, replays the spiral over a still of the fireworks,
            // plays the fireworks video, then submits mastery results and moves to
            // ActivityComplete.
            switch (StateManager.Interaction)
            {
                case 0:
                    _targetPreposition.Dispose();
                    _letsGo = InitializeAudio("PIT_LetsGo");
                    _finaleBackground = InitializeGraphic("FireworksStill");
                    _fireworks = InitializeVideo("Fireworks");
                    break;

                // Play congratulations audio, etc
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_instruct8, false));
                    break;

                case 2:
                    // The spiral was hidden and unregistered in State 1. It is shown again from
                    // transparent so the fade-in in step 3 starts at opacity 0.
                    _UISpiral.Visible = true;
                    _UISpiral.Opacity = 0;
                    break;

                case 3:
                    StateManager.RegisterAction(_rotateSpiral);
                    _UISpiral.FadeIn(500);
                    StateManager.WaitFor(Delay(1500));
                    break;

                case 4:
                    _finaleBackground.Location = new Point(0, 0);
                    // The still is given the videoScreen layer so it sits behind the spiral while
                    // the spiral is still showing.
                    _finaleBackground.ZIndex = (int)zindexes.videoScreen;
                    break;

                case 5:
                    _UISpiral.Visible = false;
                    StateManager.UnRegisterAction(_rotateSpiral);
                    break;

                case 6:
                    _finaleBackground.Visible = false;

                    _fireworks.Location = new Point(0, 0);
                    // The fireworks fill the stage at 800 by 600 pixels.
                    _fireworks.Resize(STAGE_WIDTH, STAGE_HEIGHT);
                    _fireworks.ZIndex = (int)zindexes.videoScreen;

                    StateManager.WaitFor(_fireworks.Play());
                    break;

                case 7:

                    // Sends one entry per artifact, each collected in Correct step 2.
                    SetMasteryScoresData(_masteryScoresData);

                    break;

                case 8:
                    StateManager.GoToState(ActivityCompleteState);

                    break;

                default:
                    break;
            }
        }

        // State 7: Activity complete
        [State(ActivityCompleteState)]
        public void ActivityComplete()
        {
            // Step 0 enables the LetsGo button, shows the nav bar and starts input. Step 1 plays
            // the closing prompt without waiting. Every later step repeats.
            switch (StateManager.Interaction)
            {
                // First state of timer, start input
                case 0:
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false);
                    EnableUserInput(15000);
                    break;

                case 1:
                    // Starting PIT_LetsGo makes AudioManager_AudioStarted flash the LetsGo button,
                    // and AudioManager_AudioStopped stops the flashing when the clip ends.
                    AudioManager.PlayInstruction(_letsGo, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // ---------------------------------------
        // Event Handlers
        // ---------------------------------------

        // Listener for artifact selection
        private void Artifact_PressBegan(object sender, PressEventArgs e)
        {
            // Make slots clickable
            foreach (IGraphic slot in _slots)
                if(slot.Visible)
                    slot.Enable();

            // Resize artifact
            CurrentArtifact.Resize(CurrentArtifact.Width / 2, CurrentArtifact.Height / 2);
            // The artifact is halved, for example from 200 by 100 to 100 by 50. The reg point is
            // then set to minus half of the Width and Height values read after the resize.
            CurrentArtifact.RegPoint = new Point(-CurrentArtifact.Width / 2, -CurrentArtifact.Height / 2);
            // After two wrong drops any press jumps to SecondIncorrect step 4, which replays the
            // put-it-here prompt.
            if (_incorrectClicks > 1)
                StateManager.GoToState(SecondIncorrectState, 4);
        }

        // Listener for artifact dragging
        private void Artifact_PressMoved(object sender, PressEventArgs e)
        {
            // Check for highlights
            _slots.ForEach(delegate(IGraphic s)
            {
                // Every slot is unhighlighted before the best match is highlighted, so at most one
                // slot is highlighted at any time.
                s.Unhighlight();
            });

            IGraphic intSlot = IntendedSlot(CurrentArtifact);

            // Highlight intended slot
            if(intSlot != null)
                intSlot.Highlight();
        }

        // Listener for artifact placement
        private void Artifact_PressEnded(object sender, PressEventArgs e)
        {
            // A drop that touches no visible slot sends the artifact back to where it started, and
            // the round continues.
            IGraphic intSlot = IntendedSlot(CurrentArtifact);
            
            // Move back if not on a slot
            if (intSlot == null)
            {
                replaceArtifact();
                return;
            }

            // The dragged artifact is hidden on any slot drop. A correct drop shows the placed
            // version, and a wrong one brings the artifact back through replaceArtifact.
            CurrentArtifact.Visible = false;
            CurrentArtifact.HighlightSprite.Visible = false;

            // See if we dropped on the right one
            for (int i = 0; i < 3; i++)
            {
                // Correct slot
                if (_slots[i] == intSlot && i == 0)
                {
                    // Only list index 0, the Slot{n}_1 graphic, is correct. The loop is the same
                    // as testing _slots[0] == intSlot.
                    DroppedOnCorrectSlot();
                    return;
                }
            }
            
            // Incorrect slot
            DroppedOnIncorrectSlot(intSlot);

        }

        // ---------------------------------------
        // Private Methods
        // ---------------------------------------

        // Returns what slot the artifact is being dropped on (or that no slot is intended)
        private IGraphic IntendedSlot(IGraphic artifact)
        {
            // Among the visible slots that collide with the artifact, the slot with the largest
            // overlap area wins. For example, an overlap of 30 by 20 (area 600) beats one of 40 by
            // 10 (area 400). Because the test is strictly greater, a tie keeps the slot that comes
            // first.
            IGraphic slot = null;

            Rect rect = new Rect(0, 0, 0, 0);

            foreach (IGraphic s in _slots)
            {
                if (s.Visible && artifact.IsCollidingWith(s))
                {
                    Rect newRect = s.ScreenRect.Intersection(artifact.ScreenRect);
                    
                    // This rect has greater precedence
                    if (newRect.Area > rect.Area)
                    {
                        rect = newRect;
                        slot = s;
                    }
                }
            }

            // A collision whose intersection has zero area, or no collision at all, returns null.
            if (rect.Area == 0)
                slot = null;

            return slot;
        }

        // Called when the artifact is dropped in the correct box
        private void DroppedOnCorrectSlot()
        {
            // Input is disabled before the state change so that further presses cannot start a
            // second drop.
            DisableUserInput(true);

            AudioManager.Play(_correctSFX);

            _correctArtifacts[_currentArtifact - 1].Visible = true;
            _correctArtifacts[_currentArtifact - 1].ZIndex = (int)zindexes.artifact;
            // The same subtraction as for slots, so that the placed artifact can sit behind static
            // pieces.
            if(_placeCorrectBehindStaticPiece != null)
                _correctArtifacts[_currentArtifact - 1].ZIndex -= _placeCorrectBehindStaticPiece[_currentArtifact-1];
            // The booster color depends on the number of wrong drops: 0 gives Black, 1 gives
            // White, 2 gives Brown.
            switch (_incorrectClicks)
            {
                case 1:
                    RewardManager.AddBoosterBit(BoosterBitColor.White);
                    break;
                case 2:
                    RewardManager.AddBoosterBit(BoosterBitColor.Brown);
                    break;
                default:
                    RewardManager.AddBoosterBit(BoosterBitColor.Black);
                    break;
            }

            StateManager.GoToState(CorrectState);
        }

        // Called when the artifact is dropped on the incorrect box.
        private void DroppedOnIncorrectSlot(IGraphic slot)
        {
            // Reads the character at index 6 of the slot's name, assuming MediaName is the name
            // given to InitializeGraphic. For "Slot2_3" that character is '3'. The parse therefore
            // needs a one-digit artifact number.
            _slotClicked = System.Convert.ToInt32(slot.MediaName.Substring(6, 1));

            DisableUserInput(true);

            // FirstIncorrect step 3 and Artifact_PressBegan both read this counter, so it has to
            // be increased before the state change.
            _incorrectClicks++;
            StateManager.GoToState(FirstIncorrectState);
        }

        #region Audio Listeners

        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // Only PIT_LetsGo is handled here. It flashes the LetsGo button for as long as the
            // clip plays.
            switch (e.Audio.AudioName)
            {
                case "PIT_LetsGo":
                    NavBar.StartFlashing(NavBarButton.LetsGo);
                    break;
                default:
                    break;
            }
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "PIT_LetsGo":
                    NavBar.StopFlashing(NavBarButton.LetsGo);
                    break;
                default:
                    break;
            }
        }

        // Cuepoint listener for intro narration
        public void AudioManager_CuePointReached(object sender, CuePointReachedEventArgs e)
        {
            // Handles four cue texts, "globe", "globeEND", "date" and "dateEND", each of which
            // shows or hides a highlight graphic.
            switch (e.Text)
            {
                case "globe":
                    _UIGlobeHL.Visible = true;
                    break;

                case "globeEND":
                    _UIGlobeHL.Visible = false;
                    break;

                case "date":
                    _UIDatesHL.Visible = true;
                    break;

                case "dateEND":
                    _UIDatesHL.Visible = false;

                    break;

                default:
                    break;
            }
        }

        // Listener for instruct 7 (prompt for correct)
        private void _instruct7_Started(object sender, AudioEventArgs e)
        {
            // Instruction 7 plays only in the put-it-here sequence of SecondIncorrect. Its
            // listeners highlight the placed artifact for this round.
            _correctArtifacts[_currentArtifact - 1].Highlight();
        }

        // Listener for instruct 7 (prompt for correct)
        private void _instruct7_Stopped(object sender, AudioEventArgs e)
        {
            _correctArtifacts[_currentArtifact - 1].Unhighlight();
        }
        
        // Listener for target highlights - turning it off
        private void _targetLocAudio_Stopped(object sender, AudioEventArgs e)
        {
            // The highlight is hidden only outside of incorrect feedback. That is the same
            // condition under which it was shown.
            if(!_madeIncorrectChoice)
                _targetLocationHighlight.Visible = false;
        }

        // Listener for target highlights - turning it on
        private void _targetLocAudio_Started(object sender, AudioEventArgs e)
        {
            if(!_madeIncorrectChoice)
                _targetLocationHighlight.Visible = true;
        }

        // Listener for target images - turning it off
        private void _prep1Correct_Stopped(object sender, AudioEventArgs e)
        {
            // The bubble is hidden whenever the clip stops, whether or not it was shown.
            _UIGreenBubbleHL.Visible = false;
        }

        // Listener for target images - turning it on
        private void _prep1Correct_Started(object sender, AudioEventArgs e)
        {
             // The preposition text first appears when the correct preposition is spoken. The
             // green bubble appears only once the artifact has been placed.
             _targetPreposition.Visible = true;
             if (_artifactPlaced)
                 _UIGreenBubbleHL.Visible = true;   
        }

        // Listener for target image
        private void _artifactAudio_Started(object sender, AudioEventArgs e)
        {
            // These listeners act only during the congratulations sequence after a correct drop.
            // The same clip in other sequences does nothing here.
            if(_artifactPlaced)

                _correctArtifacts[_currentArtifact - 1].Highlight();
        }

        // Listener for target image
        private void _artifactAudio_Stopped(object sender, AudioEventArgs e)
        {
            if (_artifactPlaced)
                _correctArtifacts[_currentArtifact - 1].Unhighlight();
        }

        #endregion

        // Artifacts go back to their original locations.
        private void replaceArtifact()
        {
            // Animates the artifact over 500 ms back to its natural size and start position. It
            // clears the reg point set by Artifact_PressBegan and re-enables the artifact for
            // another drag.
            CurrentArtifact.ResizeTo(CurrentArtifact.NaturalWidth, CurrentArtifact.NaturalHeight, 500);
            CurrentArtifact.RegPoint = new Point(0, 0);
            CurrentArtifact.SlideTo(_artifactLocations[_currentArtifact - 1], 500);
            CurrentArtifact.ZIndex = (int)zindexes.artifact;
            CurrentArtifact.HighlightSprite.Location = _artifactHighlightLocations[_currentArtifact - 1];
            CurrentArtifact.Visible = true;
            CurrentArtifact.Enable();
        }

        // turns a skill string in the format "Close to the" into the format
        // "close_to_the". This fixed a bug in the mastery score system.
        private string fixSkillStr ( string skillStr ) {
            // Lower-cases the string, turns spaces into underscores and drops apostrophes. For
            // example, "It's under" becomes "its_under".
            string returnStr = skillStr.ToLower ( );
            returnStr = returnStr.Replace ( " " , "_" );
            returnStr = returnStr.Replace ( "'" , "" );
            return returnStr;
        }

        private void _rotateSpiral()
        {
            // Each call adds 10 degrees to the spiral's rotation around the point (555, 514).
            _UISpiral.Rotate(_UISpiral.Rotation + 10, new Point(555, 514), false);
        }

        // returns the type of scene this is
        private int getSceneType()
        {
            // Datasets cycle through four scenes: DataSet 6, for example, gives 2. A negative
            // DataSet gives a negative remainder in C#, which no case in initActivity matches.
            int sceneType = (DataSet % 4);

            return sceneType;
        }

        // Called on startup to initialize dataset values.
        private void initActivity()
        {
            // Resets the counter so that the first State 2 round becomes artifact 1.
            _currentArtifact = 0;

            // Graphics
            _dateGraphics = new List<IGraphic>();
            // Entries 0 to 9 load UIDates0 to UIDates9, entry 10 loads UIDatesBCE and entry 11
            // loads UIDatesCE. The values in _UINumberFrames index this list.
            for (int i = 0; i < 12; i++)
            {
                string num = "" + i;

                if (i == 10)
                    num = "BCE";

                if (i == 11)
                    num = "CE";

                IGraphic thisDateGraphic = InitializeGraphic("UIDates" + num);

                StateManager.WaitFor(thisDateGraphic.Download());
                _dateGraphics.Add(thisDateGraphic);
            }

            // Figure out which scene we should use and make xml values correspond
            switch (getSceneType())
            {
                // Each scene chooses five date graphic indexes, a globe frame and a dot position.
                // A scene value outside 0 to 3 leaves _UINumberFrames null, and State 1 step 1
                // fails on it.
                case 0:
                    _UINumberFrames = new List<int> { 1, 3, 2, 4, 10 };
                    _UIGlobeFrame = 6;
                    _UIDotLocation = new Point(181, 539);
                    break;

                case 1:
                    _UINumberFrames = new List<int> { 1, 5, 3, 3, 11 };
                    _UIGlobeFrame = 5;
                    _UIDotLocation = new Point(181, 530);
                    break;

                case 2:
                    _UINumberFrames = new List<int> { 1, 8, 7, 5, 11 };
                    _UIGlobeFrame = 1;
                    _UIDotLocation = new Point(172, 536);
                    break;

                case 3:
                    _UINumberFrames = new List<int> { 0, 8, 9, 7, 11 };
                    _UIGlobeFrame = 10;
                    _UIDotLocation = new Point(184, 535);
                    break;
            }

            // Locations
            _artifactIconLocations = _data.ArtifactIconLocations;
            _artifactLocations = _data.ArtifactLocations;
            _artifactHighlightLocations = _data.ArtifactHighlightLocations;
            _targetHighlightLocations = _data.TargetHighlightLocations;
            _correctLocations = _data.CorrectLocations;
            _correctHighlightLocations = _data.CorrectHighlightLocations;
            _staticPieceLocations = _data.StaticPieceLocations;
            _slotLocations = _data.SlotLocations;
            _slotRolloverLocations = _data.SlotRolloverLocations;

            _staticPieceTargetIndex = _data.StaticPieceTargetIndex;
            _targetPrepositions = _data.TargetPrepositions;

            _placeSlotBehindStaticPiece = _data.PlaceSlotBehindStaticPiece;
            _placeCorrectBehindStaticPiece = _data.PlaceCorrectBehindStaticPiece;
        }
    }
}
