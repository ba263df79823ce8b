/*
 * Runs a picture-word activity in which a scene has five word icons down its left edge, each
 * paired with a target region in the scene. The student presses every icon once to hear its word,
 * then drags each icon onto its region. After every icon is placed, a panel slides in that lists
 * each word with its picture, and the activity ends with print and replay prompts. SetUpDataSet
 * picks the names and region positions for the current DataSet, State1 builds the icons and
 * hotspots, and StateManager runs the numbered state methods one Interaction at a time. The icons'
 * press handlers move control between States 7, 3 and 2, and they share the index, counter and
 * flag fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface;
using QuaviTix;
using QuaviTix.Effects;
using Imagine.Interface.Attributes;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Enum;

namespace Imagine.Activities.EverydayWordsInScenes {
    [ProductFeature(Product.EARLY_ELEMENTARY)]
    [ActivityVisibility(ReleaseLevel.UNDER_DEVELOPMENT)]
    public class EverydayWordsInScenes : Activity {
        

        #region - Constants -

        /// <summary>
        /// Used both as the background's position and as the registration point that State3 resets
        /// placed hotspots to.
        /// </summary>
        private static readonly Point ORIGIN = new Point(0, 0);

        /// <summary>
        /// Draw order: hotspots sit at 20 plus their index, so the overlay (100) covers them,
        /// resting icons (110) sit above the overlay, and a zoomed or dragged icon (130) sits above
        /// everything in the scene.
        /// </summary>
        private const int OVERLAY_ZINDEX        = 100;
        private const int ICON_ZINDEX           = 110;
        private const int ICON_ZOOMED_ZINDEX    = 130;
        #endregion

        #region - Members -

        // Lists to store icon related objects
        protected List<string> _iconNames;
        /// <summary>
        /// One label per entry in _iconNames, in the same order as _icons, kept hidden until State4
        /// shows it under its icon in the panel.
        /// </summary>
        protected List<IText> _myWordBookWords;


        //Used indefinitely
        protected List<Icon> _icons;
        /// <summary>
        /// Parallel to _icons: entry i is the only correct drop target for icon i. PlaceExtraPieces
        /// may replace some entries with _extra1 or _extra2 before the press handlers capture them.
        /// </summary>
        protected List<IGraphic> _hotspots;


        //Used for a brief period of time at initialization
        protected List<Point> _hotspotLocs;

        // Graphics
        private IGraphic _sBackground;
        /// <summary>
        /// Set only by some datasets. It is placed at OVERLAY_ZINDEX so that part of the scene art
        /// covers the hotspots beneath it.
        /// </summary>
        private IGraphic _overlay;
        /// <summary>
        /// Set only for datasets 5, 6, 15 and 20, where PlaceExtraPieces makes them stand in for
        /// one or two of the hotspots.
        /// </summary>
        private IGraphic _extra1;
        private IGraphic _extra2;

        // List of locations and start positions/states for the appropriate icons
        private Point _overlayLoc;
        /// <summary>
        /// Start positions used by PlaceExtraPieces. PlaceHotspots later moves the extras again
        /// when they have become hotspots.
        /// </summary>
        private Point _extra1Loc;
        private Point _extra2Loc;
        private bool _extra1StartVisibility;
        private bool _extra2StartVisibility;

        // Audios

        private IAudio _aInstruct1;
        /// <summary>
        /// Instruct3, 4, 8, 9, 11 and 15 are required assets. Instruct1.1, 1.1b and 2b are loaded
        /// as optional.
        /// </summary>
        private IAudio _aInstruct2;
        private IAudio _aInstruct3;
        private IAudio _aScene;
        private IAudio _aInstruct1b;
        private IAudio _aInstruct2b;
        private IAudio _aInstruct4;
        private IAudio _aInstruct8;
        private IAudio _aInstruct9;
        private IAudio _aInstruct11;
        private IAudio _aInstruct15;
        private IAudio _MWBFInstruct1;
        private IAudio _MWBFInstruct5;
        private IAudio _panelOnSFX;
        private IAudio _panelOffSFX;
        private IAudio _playIconAudio;

        // Currently receiving hotspot
        private IGraphic _receivingHotspot;

        // Variables for state operations
        private int _iconCounter;
        /// <summary>
        /// Compared with _iconNames.Count in State3 to decide whether dragging continues or the
        /// panel opens.
        /// </summary>
        private int _numIconsPlaced;
        /// <summary>
        /// Set by a press once every icon has been heard, read by State3 to choose the feedback
        /// audio, and reset to -1 afterwards.
        /// </summary>
        private int _clickedItemIndex;
        /// <summary>
        /// Switches the press handlers from the listen-once phase (gray the icon and go to State7)
        /// to the drag phase (scale, highlight and drop).
        /// </summary>
        private bool _allIconsPressed;
        /// <summary>
        /// Makes State2 play _aInstruct11 only on its first entry, not each time it is re-entered
        /// after a drop.
        /// </summary>
        private bool _firstIconMoved;
        /// <summary>
        /// True for datasets 11 and 12. Those hotspots come from "Special" graphics and keep their
        /// own colours, and the icons sit further right at x 106.
        /// </summary>
        private bool _IsSpecialCase;
        /// <summary>
        /// Only read when _IsSpecialCase is false, so it stays unset for datasets 11 and 12.
        /// </summary>
        private Color _hotspotColor;
        /// <summary>
        /// 0.6 dims the tinted hotspots of ordinary datasets. The special datasets show theirs
        /// fully opaque.
        /// </summary>
        private double _hotspotOpacity;
        /// <summary>
        /// Filled at State1 interaction 2 and used to restore a hotspot after the highlight leaves
        /// it. A hotspot that was never recorded would fail the lookup, so any swap of hotspot
        /// entries must happen before then.
        /// </summary>
        private readonly Dictionary<IGraphic, Color> _origHotspotColors = new Dictionary<IGraphic, Color>();

        //Need this for MtC for dos3 special cases
        private int _clickedIndex;

        //My Word Book
        protected IGraphic _MWBFWindow;
        /// <summary>
        /// Loop index for State4 interactions 4 to 6, which show one icon and its word per pass.
        /// </summary>
        protected int _currentItemIndex;

        /// <summary>
        /// The panel is first placed at x 800 and slides to x 415 when opened. It slides back to
        /// the start point when closing.
        /// </summary>
        protected readonly Point MWBFWindowStart = new Point(800, 0);
        protected readonly Point MWBFWindowEnd = new Point(415, 0);

        #endregion

        // Constructor
        public EverydayWordsInScenes(ActivityDependencies dependencies)
            : base(dependencies) {
        }

        #region - States -

        #region Actual States Themselves
        /* 
         * State 1 - Setup
         */
        [State(1)]
        public void State1() {
            // Interactions 0 and 1 build and place the scene, and 2 to 4 show and name each icon
            // in turn. Interactions 5 to 7 give instructions and show the hotspots, and 8 to 11
            // wait until every icon has been pressed once. State7 returns here at interaction 10
            // after each press.
            switch(StateManager.Interaction) {
                /*
                 * Setup
                 */
                case 0:
                    //Some dataset specific setup
                    SetUpDataSet();

                    // 11 and 12 are the special datasets. All others tint their hotspots black at
                    // 60% opacity.
                    switch (DataSet)
                    {
                        case 11://dos3 special cases
                        case 12:
                            _IsSpecialCase = true;
                            _hotspotOpacity = 1;
                            break;
                        default:
                            _hotspotColor = Colors.Black;
                            _hotspotOpacity = 0.6;
                            break;
                    }

                    // Initialize Graphics
                    _sBackground = InitializeGraphic("background");

                    _icons = new List<Icon>();
                    _hotspots = new List<IGraphic>();
                    _myWordBookWords = new List<IText>();
                    // The loop runs once per hotspot location, which every dataset sets to five,
                    // and it reads _iconNames[i], so both lists must be at least that long.
                    for(int i = 0; i < _hotspotLocs.Count; i++) {
                        int iconNumber = (i + 1);
                        // Graphic names are 1-based: the icon at index 0 loads "icon1" and
                        // "audio1".
                        IGraphic icon = InitializeGraphic("icon" + iconNumber);
                        // The grayscale highlight effect matches Gray(), which marks an icon as
                        // already heard in the first phase.
                        icon.HighlightEffect = new GrayscaleEffect();

                        IAudio aIconName = InitializeAudio("audio" + iconNumber, AudioType.WORD);
                        IAudio aTranslatedIconName = null;

                        // Ordinary datasets use a second copy of the icon graphic as its hotspot,
                        // which State1 interaction 2 tints to _hotspotColor. Special datasets load
                        // a separate "Special" graphic instead.
                        _hotspots.Add(_IsSpecialCase ? InitializeGraphic("Special" + iconNumber) : InitializeGraphic("icon" + iconNumber));

                        //If not L1=EN, add the translated audio
                        if(!IsNativeEnglish()) {
                            // L1 audio is loaded only when L1 differs from L2. The translated
                            // audio stays null otherwise and is never played in that case, because
                            // State1 interaction 3 makes the same check.
                            aTranslatedIconName = InitializeAudio("audio" + iconNumber, AudioType.WORD_L1);
                        }

                        // Bundles the picture with its English word audio and its L1 word audio,
                        // and tracks whether the icon has been pressed.
                        Icon icon1 = new Icon(icon, aIconName, aTranslatedIconName);
                        _icons.Add(icon1);

                        // Labels are created from the icon names themselves, so the name strings
                        // double as the text the panel shows.
                        _myWordBookWords.Add(InitializeText(_iconNames[i]));
                        _myWordBookWords[i].FontSize = 24;
                        // 210 sits above the panel window's 200, so the labels show on top of it.
                        _myWordBookWords[i].ZIndex = 210;
                        _myWordBookWords[i].Visible = false;
                        _myWordBookWords[i].TextAlignment = TextAlignment.Center;
                        _myWordBookWords[i].SetColor(Colors.Black);
                    }

                    // Initialize Audios
                    _aInstruct1 = InitializeAudio("Instruct1.1", AudioType.INSTRUCTION, AudioRequirement.OPTIONAL);
                    // Instruct1.2 is loaded as word audio and named _aScene. It is replayed at
                    // interactions 2 and 6.
                    _aInstruct1b = InitializeAudio("Instruct1.1b", AudioType.INSTRUCTION, AudioRequirement.OPTIONAL);
                    _aScene = InitializeAudio("Instruct1.2", AudioType.WORD);
                    _aInstruct2 = InitializeAudio("Instruct2");
                    _aInstruct2b = InitializeAudio("Instruct2b", AudioType.INSTRUCTION, AudioRequirement.OPTIONAL);
                    _aInstruct3 = InitializeAudio("Instruct3");
                    _aInstruct4 = InitializeAudio("Instruct4");
                    _aInstruct8 = InitializeAudio("Instruct8");
                    _aInstruct9 = InitializeAudio("Instruct9");
                    _aInstruct11 = InitializeAudio("Instruct11");
                    _aInstruct15 = InitializeAudio("Instruct15");
                    break;

                /*
                 * Place background
                 */
                case 1:
                    _sBackground.Location = ORIGIN;

                    //Play the Instruction audio only if students L1 is not equal to English 
                    if(Student.L1 != Language.English) {
                        // The first instruction is played only for students whose L1 is not
                        // English.
                        StateManager.WaitFor(AudioManager.Play(_aInstruct1, false));
                    }

                    //Any specific extra graphics interactions
                    PlaceExtraPieces();

                    // PlaceExtraPieces must run here, after the hotspots exist and before
                    // interaction 2 records their colours and captures them in the handlers.
                    break;

                /*
                 * Place icons; iterate though word pairs
                 */
                case 2:

                    for(int i = 0; i < _iconNames.Count; i++) {
                        Icon icon = _icons[i];
                        // Centring the registration point makes Location the icon's centre, so
                        // resizing keeps it centred and the distance checks use its centre.
                        icon.Picture.RegPoint = new Point(icon.Picture.Width / 2, icon.Picture.Height / 2);
                        icon.Picture.Resize(100, 80, true, true);
                        // Records the scale the icon ended at after the resize. For example, a
                        // picture 200 wide resized to 100 gives 0.5. Zooming, UpdateScale and
                        // snapping back all work from this value.
                        icon.Picture.Vars["origScale"] = icon.Picture.Width / icon.Picture.NaturalWidth;
                        // Icons stack vertically, 100 apart: y is 100, 200, 300, 400 and 500 for
                        // five icons.
                        icon.Picture.Location = _IsSpecialCase ? new Point(106, (i + 1) * 100) : new Point(75, (i + 1) * 100);
                        icon.Picture.Enable();
                        icon.Picture.ZIndex = ICON_ZINDEX;
                        

                        IGraphic hotspot = _hotspots[i];

                        // The colour is saved before tinting so that a special-case hotspot can be
                        // restored after a drag highlight passes over it.
                        Color origHotspotColor = hotspot.GetColor();
                        _origHotspotColors[hotspot] = origHotspotColor;
                        if (!_IsSpecialCase)
                        {
                            hotspot.SetColor(_hotspotColor);
                        }

                        hotspot.Opacity = _hotspotOpacity;
                        hotspot.Enable();
                        // Hotspots are ordered by index and sit below the overlay and the icons.
                        hotspot.ZIndex = 20 + i;

                        // Copies the loop variable so that each handler keeps its own index, not
                        // the value the shared loop variable ends with.
                        int index = i;

                        // A wrong or missed drop snaps the icon back to this point.
                        Point origIconLocation = icon.Picture.Location;
                        // Before every icon has been heard, a press marks, grays and disables the
                        // icon and hands its audio to State7. After that, a press replays the
                        // word, records the index for State3 and starts scaling the icon as it is
                        // dragged.
                        icon.Picture.PressBegan += delegate(object sender, PressEventArgs args) {

                            if(!_allIconsPressed) {
                                icon.WasPressed = true;
                                icon.Picture.Gray();
                                icon.Picture.Disable();
                                _playIconAudio = icon.IAudio;
                                StateManager.GoToState(7);
                            } else {
                                AudioManager.Play(icon.IAudio, false);
                                _clickedItemIndex = index;
                                UpdateScale(icon.Picture, icon.Picture.Location);
                                icon.Picture.ZIndex = ICON_ZOOMED_ZINDEX;
                            }
                        };

                        // On each move, finds the hotspot within 50 pixels of the icon's centre,
                        // restores the hotspot highlighted before it if that one has changed, and
                        // highlights the new one in black at full opacity.
                        icon.Picture.PressMoved += delegate(object sender, PressEventArgs args) {
                            //Only handle press move after all the icons have been pressed at least once
                            if(!_allIconsPressed) {
                                return;
                            }

                            // Grows the icon as it is dragged right, away from its slot.
                            UpdateScale(icon.Picture, icon.Picture.Location);
                            IGraphic receivingHotspot = null;

                            // Special case 
                            if (hotspot == null)
                            {
                                // When more than one hotspot is within 50 pixels, the loop keeps
                                // the last one in list order.
                                foreach (var temp in _hotspots
                                            .Where(h => h != null && icon.Picture.Location.DistanceFrom(h.Location) < 50)) {
                                    receivingHotspot = temp;
                                }
                            }
                            else if (icon.Picture.Location.DistanceFrom(hotspot.Location) < 50)
                            {
                                receivingHotspot = hotspot;
                            }
                            else
                            {
                                // Filter the list of hotspots to find the one that the dragged item is over
                                // If there is no hotspot that will receive this item, then receivingHotspot will remain null
                                foreach (var temp in _hotspots
                                            .Where(h => h != null && icon.Picture.Location.DistanceFrom(h.Location) < 50))
                                {
                                    receivingHotspot = temp;
                                }
                            }
                            
                            // Check if there is already a receiving hotspot and if the most recent one to pass the filter is different
                            if(_receivingHotspot != null && _receivingHotspot.IsEnabled) {
                                // Only a hotspot still showing a different colour from its
                                // recorded one is reset. The reset uses the saved colour for
                                // special datasets and the shared tint otherwise.
                                if(receivingHotspot != _receivingHotspot && _receivingHotspot.GetColor() != _origHotspotColors[_receivingHotspot]) {
                                    _receivingHotspot.SetColor(_IsSpecialCase ? _origHotspotColors[_receivingHotspot] : _hotspotColor);
                                    _receivingHotspot.Opacity = _hotspotOpacity;
                                }
                            }

                            //Then update the current receiving hotspot
                            _receivingHotspot = receivingHotspot;

                            // Disabled hotspots, which already hold a placed icon, are never
                            // highlighted.
                            if(_receivingHotspot != null && _receivingHotspot.IsEnabled) {
                                _receivingHotspot.SetColor(Colors.Black);
                                _receivingHotspot.Opacity = 1;
                            }
                        };

                        // Dropping on the icon's own hotspot records the index and goes to State3.
                        // Any other drop restores the highlighted hotspot and returns the icon to
                        // its slot at its starting scale.
                        icon.Picture.PressEnded += delegate(object sender, PressEventArgs args) {

                            //Only handle press ended after all the icons have been pressed at least once
                            if(!_allIconsPressed) {
                                return;
                            }

                            // Removes the gray left from the listen-once phase before the icon is
                            // shown again.
                            icon.Picture.Ungray();

                            //Check to see if we are over a receiving hotspot
                            if(_receivingHotspot != null) {
                                //Check to see if it's the correct receiving hotspot
                                if(_receivingHotspot == hotspot) {
                                    // State3 uses this index to fill the hotspot and hide the
                                    // dragged icon.
                                    _clickedIndex = index;
                                    StateManager.GoToState(3);
                                    return;
                                }

                                if(_receivingHotspot.IsEnabled) {
                                    _receivingHotspot.SetColor(_IsSpecialCase ? _origHotspotColors[_receivingHotspot] : _hotspotColor);
                                    _receivingHotspot.Opacity = _hotspotOpacity;
                                }
                            } 
                            
                            icon.Picture.Location = origIconLocation;
                            // Vars holds the scale as an object, so it needs the cast back to
                            // double.
                            icon.Picture.Resize((double)icon.Picture.Vars["origScale"]);
                            icon.Picture.ZIndex = ICON_ZINDEX;

                            // Clears the highlight target so that the next drag starts with none.
                            _receivingHotspot = null;
                        };

                        

                    }

                    //Reset out receivingHotspot, iconCounter, and numIconsPlaced
                    _receivingHotspot = null;
                    // Resets the counters used by the naming loop (interactions 3 and 4) and by
                    // State3's count of placed icons.
                    _iconCounter = 0;
                    _numIconsPlaced = 0;

                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_aScene, _aInstruct1b), false));
                    
                break;

                /*
                 * Zoom Icon Pictures and Play the Audio of the icon name
                 */
                case 3:

                    // _iconCounter starts at 0 and interaction 4 advances it, so each pass names
                    // the next icon.
                    Icon icon2 = _icons[_iconCounter];


                    // Enlarge the icon picture
                    icon2.Picture.Resize((double)icon2.Picture.Vars["origScale"] * 1.5);
                    // A scale 1.5 times the original, for example 0.5 to 0.75, and the zoomed Z
                    // index bring the named icon forward.
                    icon2.Picture.ZIndex = ICON_ZOOMED_ZINDEX;

                    // If L1 is not English, then incorporate both English and L1 audio for the icon pictures
                    AudioSequence aSeq = !IsNativeEnglish() ? new AudioSequence(icon2.IAudio, icon2.TranslatedAudio) : new AudioSequence(icon2.IAudio);
                    // Non-native students hear the English word followed by the L1 word. Native
                    // students hear only the English word.
                    StateManager.WaitFor(AudioManager.Play(aSeq, false));
                    break;

                /*
                 * Zoom out for the icon
                 */
                case 4:

                    // Shrink icon back down to original size
                    Icon icon3 = _icons[_iconCounter];

                    // Returns the icon to the scale and layer it had before interaction 3.
                    icon3.Picture.Resize((double)icon3.Picture.Vars["origScale"]);
                    icon3.Picture.ZIndex = ICON_ZINDEX;

                    // Looping through the state or next state
                    _iconCounter++;
                    
                    // For example, with five icons, passes 0 to 4 loop back to 3. After the fifth
                    // pass the counter equals 5 and the loop ends.
                    if(_iconCounter < _icons.Count) {
                        StateManager.GoToInteraction(3);
                    }
                    break;

                /*
                 * Playing Instruction 2
                 */
                case 5:
                    // Play Instruction 2 only if L1 is not English
                    if(Student.L1 != Language.English) {
                        // Only non-English L1 students hear Instruct2.
                        StateManager.WaitFor(AudioManager.Play(_aInstruct2, false));
                    }
                    break;

                /*
                 * Play rest of Instruction 2
                 */
                case 6:

                    // Playing Instruction 2b
                    if(Student.L1 == Language.English) {
                        // English L1 students get the scene word followed by Instruct2b. Everyone
                        // else hears just the scene word.
                        StateManager.WaitFor(AudioManager.Play(new AudioSequence(_aScene, _aInstruct2b), false));
                    } else {
                        StateManager.WaitFor(AudioManager.Play(_aScene, false));
                    }
                    break;

                /*
                 * Dragging and Dropping State
                 */
                case 7:
                    // Hotspots become visible only now, after the naming loop.
                    PlaceHotspots();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_aInstruct3, false));
                break;

                /*
                 * Ask to press every icon
                 */
                case 8:
                    // While this audio plays, AudioManager_AudioStarted flashes each icon not yet
                    // pressed, and the stop handler ends the flashing.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_aInstruct4, false));
                    AudioManager.SetLastInstruction(_aInstruct4);
                    break;

                case 9://Restart inactive timeout
                    // Opens input and starts a 15-second inactivity timeout while the student
                    // presses the icons.
                    UserInput.Enable();
                    NavBar.LegacyShow(false, false);
                    TimeOutManager.Start(15000);
                    break;

                /*
                 * Wait until every icon has been pressed
                 */
                case 10:
                    // Each return from State7 lands here. Once every icon's WasPressed is set, the
                    // drag phase is unlocked and control moves to interaction 11.
                    if(_icons.All(icon => icon.WasPressed)) {
                        _allIconsPressed = true;
                        StateManager.GoToInteraction(11);
                    }
                    StateManager.RepeatInteraction();
                    break;

                /*
                 * Make the icons usable again and move on to dragging
                 */
                case 11:
                    // Every icon was grayed and disabled when pressed, so all are restored before
                    // dragging begins.
                    StopFlashingIcons();
                    foreach(var icon in _icons) {
                        icon.Picture.Ungray();
                        icon.Picture.Enable();
                    }
                    StateManager.GoToState(2);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Waits for drags. Input is disabled while dragging is switched on for every enabled icon,
        /// and the first entry also plays the drag instruction. Interaction 1 then reopens input
        /// with a 15-second timeout. The icons' PressEnded handler leaves this state for State3 on
        /// a correct drop.
        /// </summary>
        [State(2)]
        public void State2_DraggingAndDropping() {
            switch(StateManager.Interaction) {
                /*
                 * Set the icons as draggable then wait for the instruction to finish before continuing
                 */
                case 0:
                    UserInput.Disable();

                    // Only enabled icons are made draggable.
                    foreach(Icon icon in _icons.Where(icon => icon.Picture.IsEnabled)) {
                        icon.Picture.Dragging.IsEnabled = true;
                    }

                    //Only playback initial 
                    if (!_firstIconMoved)
                    {
                        //Play the first Instruction
                        StateManager.WaitFor(AudioManager.PlayInstruction(_aInstruct11, false));
                        // Records _aInstruct11 with the audio manager as its last instruction.
                        AudioManager.SetLastInstruction(_aInstruct11);
                        _firstIconMoved = true;
                    }
                    break;

                case 1://Restart inactive timeout
                    UserInput.Enable();
                    // The same input, nav bar and 15-second timeout setup as State1 interaction 9,
                    // here for the drag phase.
                    NavBar.LegacyShow(false, false);
                    TimeOutManager.Start(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Fills the target hotspot and hides the dropped icon. It then locks input, plays the
        /// word, Instruct9 and the word again, waits 1.25 seconds, and goes back to dragging or on
        /// to the panel.
        /// </summary>
        [State(3)]
        public void State3_ItemPlaced() {
            switch(StateManager.Interaction) {
                case 0:
                    

                    // For special datasets the hotspot is replaced by a new sprite loaded from the
                    // icon's own media, keeping the old registration point, position and layer.
                    // Ordinary datasets recolour the tinted hotspot with the icon's colour at full
                    // opacity.
                    if (_IsSpecialCase)
                    {
                        var oldRegPoint = _hotspots[_clickedIndex].RegPoint;
                        var oldLocation = _hotspots[_clickedIndex].Location;
                        var oldZIndex = _hotspots[_clickedIndex].ZIndex;
                        // The old sprite is disposed before its list slot is replaced, so
                        // _receivingHotspot is pointed at the new sprite.
                        _hotspots[_clickedIndex].Dispose();
                        _hotspots[_clickedIndex] = InitializeGraphic(_icons[_clickedIndex].Picture.MediaName);
                        _receivingHotspot = _hotspots[_clickedIndex];
                        _receivingHotspot.RegPoint = oldRegPoint;
                        _receivingHotspot.Location = oldLocation;
                        _receivingHotspot.ZIndex = oldZIndex;
                    }
                    else
                    {
                        _receivingHotspot.SetColor(_icons[_clickedIndex].Picture.GetColor());
                        _receivingHotspot.Opacity = 1;
                    }

                    _receivingHotspot.IsJiggable = true;

                    // Moves the registration point to the top-left corner without moving the
                    // sprite on screen. For example, a location of (290, 238) with a registration
                    // point of (50, 40) becomes (240, 198) with a registration point of (0, 0).
                    _receivingHotspot.Location = _receivingHotspot.Location.Subtract(_receivingHotspot.RegPoint);
                    _receivingHotspot.RegPoint = ORIGIN;
                    
                    // Disabling the hotspot keeps the drag handlers from highlighting or resetting
                    // it again.
                    _receivingHotspot.Disable();
                    _icons[_clickedIndex].Picture.Visible = false;

                    _numIconsPlaced++;

                    // Input, the timeout and the nav bar stay off for the feedback. State2 turns
                    // them back on.
                    UserInput.Disable();

                    TimeOutManager.Stop();

                    NavBar.LegacyHide(false);
                    break;

                case 1:
                /*
                     * Play Correct Audio
                     */
                    Icon currIcon = _icons[_clickedItemIndex];
                    // The word plays twice, around Instruct9.
                    var audioSequence = new AudioSequence(currIcon.IAudio, _aInstruct9, currIcon.IAudio);
                    StateManager.WaitFor(AudioManager.Play(audioSequence, false));
                break;

                case 2://Wait a brief moment after the winning sound
                    // A 1250 ms pause follows the feedback audio.
                    StateManager.WaitFor(Delay(1250, true));
                break;


                case 3:
                    _clickedItemIndex = -1;
                    // For example, with five names the fifth placement makes the count 5 and moves
                    // to State4. Fewer placements return to State2.
                    StateManager.GoToState(_numIconsPlaced == _iconNames.Count ? 4 : 2);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #region - MWBF States -

        /// <summary>
        /// Loads the panel assets, slides the panel in with a sound, and shows one icon and its
        /// label per pass with its word audio. It then disposes every icon and label and slides the
        /// panel back out before moving to print or replay.
        /// </summary>
        [State(4)]
        public void State4_MyWordBookWindow() {
            switch (StateManager.Interaction) {
                case 0:
                    
                    //Windown sfx
                    _panelOffSFX = InitializeAudio("PanelOff", AudioType.SFX);
                    _panelOnSFX = InitializeAudio("PanelOn", AudioType.SFX);

                    //Audio
                    _MWBFInstruct1 = InitializeAudio("MWBFInstruct1");
                    _MWBFInstruct5 = InitializeAudio("MWBFInstruct5");

                    //MWBF window
                    _MWBFWindow = InitializeGraphic("MWBFWindow");
                    break;

                //*************************************************************
                case 1:
                    // 200 places the panel above the scene and below the labels (210) and the
                    // icons it shows (1001 and up).
                    _MWBFWindow.ZIndex = 200;
                    _MWBFWindow.Location = MWBFWindowStart;
                    _currentItemIndex = 0;

                    StateManager.WaitFor(AudioManager.Play(_MWBFInstruct1, false));
                    break;

                case 2:
                    // Both the sound effect and the slide are passed to WaitFor in the same
                    // interaction.
                    StateManager.WaitFor(AudioManager.PlaySfx(_panelOnSFX, 0.5f, false));
                    StateManager.WaitFor(_MWBFWindow.SlideTo(MWBFWindowEnd, 300));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(_MWBFInstruct5, false));
                    break;

                //******
                case 4:
                    // Icons hidden when they were placed in State3 are shown again here inside the
                    // panel.
                    IAudio audio = _icons[_currentItemIndex].IAudio;

                    var iconPicture = _icons[_currentItemIndex].Picture;
                    iconPicture.Visible = true;
                    iconPicture.ZIndex = 1001 + _currentItemIndex;

                    //Set up for each option along with position
                    int iconLocInWordBookX;
                    int iconLocInWordBookY;
                    // Two columns at x 547 and 709, with rows at y 91 and 291, take indices 0 to
                    // 3. Any later index goes to (627, 488), centred below them.
                    if(_currentItemIndex == 0 || _currentItemIndex == 2) {
                        iconLocInWordBookX = 547;
                        iconLocInWordBookY = _currentItemIndex == 0 ? 91 : 291;
                    }
                    else if(_currentItemIndex == 1 || _currentItemIndex == 3) {
                        iconLocInWordBookX = 709;
                        iconLocInWordBookY = _currentItemIndex == 1 ? 91 : 291;
                    }
                    else {
                        iconLocInWordBookX = 627;
                        iconLocInWordBookY = 488;
                    }

                    // The icon is resized to 105 by 115 and disabled, so it can no longer be
                    // pressed or dragged in the panel.
                    iconPicture.Resize(105, 115);
                    iconPicture.Disable();
                    iconPicture.Location = new Point(iconLocInWordBookX, iconLocInWordBookY);

                    IText wordBookWord = _myWordBookWords[_currentItemIndex];
                    wordBookWord.Width = 120;
                    // The icon's registration point is still its centre, so subtracting half of
                    // the 120 width centres the label under it, 72 pixels lower. Index 1, for
                    // example, puts the label at (649, 163).
                    wordBookWord.Location = new Point(iconLocInWordBookX - (wordBookWord.Width / 2), iconLocInWordBookY + 72);
                    wordBookWord.Visible = true;

                    iconPicture.Visible = true;
                    iconPicture.ZIndex = 1001 + _currentItemIndex;

                    StateManager.WaitFor(AudioManager.Play(audio, false));
                    break;

                case 5:
                    StateManager.WaitFor(Delay(1000, true));
                    break;

                case 6:
                    // After the last icon, each icon and label is moved to (-1000, -1000),
                    // disposed and set to null, so no later code may use the entries of _icons or
                    // _myWordBookWords.
                    _currentItemIndex++;
                    if(_currentItemIndex < _icons.Count) {
                        StateManager.GoToInteraction(4);
                    } else {
                        for(int i = 0; i < _icons.Count; i++) {
                            _icons[i].Picture.Location = new Point(-1000, -1000);
                            _icons[i].Dispose();
                            _icons[i] = null;

                            _myWordBookWords[i].Location = new Point(-1000, -1000);
                            _myWordBookWords[i].Dispose();
                            _myWordBookWords[i] = null;
                        }

                        // Closing reverses the opening: the panel-off sound plays and the panel
                        // slides back to MWBFWindowStart.
                        StateManager.WaitFor(AudioManager.PlaySfx(_panelOffSFX, 0.5f, false));
                        StateManager.WaitFor(_MWBFWindow.SlideTo(MWBFWindowStart, 300));
                    }
                    break;

                case 7:
                    //Re-enable som UI stuff because we're done
                    UserInput.Enable();

                    // Calls EnableButton for the HowTo button as the activity finishes.
                    NavBar.EnableButton(NavBarButton.HowTo, false);

                    //Give explanation of printer if printing is enabled
                    StateManager.GoToState(IsPrintingEnabled ? 5 : 6);
                // IsPrintingEnabled chooses between the print step (State5) and going straight to
                // the replay step (State6).
                break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion


        //Print prep
        [State(5)]
        public void State5() {
            switch(StateManager.Interaction)
            {
                
                case 0:
                    // Calls EnableButton for the Print button, shows the nav bar, and then hands
                    // over to State6.
                    NavBar.EnableButton(NavBarButton.Print, false);
                    NavBar.LegacyShow(false, false);
                    break;

                case 1:
                    StateManager.GoToState(6);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        //Replay prep
        [State(6)]
        public void State6() {
            switch(StateManager.Interaction) {
                case 0:
                    // When printing is enabled, Instruct8 plays before Instruct15, and the
                    // audio-start handler flashes Print and Replay as each begins.
                    var audioSequence = IsPrintingEnabled ? new AudioSequence(_aInstruct8, _aInstruct15)
                                                          : new AudioSequence(_aInstruct15);
                    NavBar.EnableButton(NavBarButton.Replay, false);
                    NavBar.LegacyShow(false, false);
                    // Starts a 15-second timeout, and the instruction audio is not passed to
                    // WaitFor here.
                    TimeOutManager.Start(15000);
                    AudioManager.PlayInstruction(audioSequence, false);
                    break;

                //Listen for an interruption
                case 1:
                    // Input is opened at interaction 1.
                    UserInput.Enable();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Reached only from an icon press in the listen-once phase. It plays that icon's word with
        /// input disabled, then returns to State1 interaction 10 to check whether every icon has
        /// been pressed.
        /// </summary>
        [State(7)]
        public void State7()
        {
            switch (StateManager.Interaction)
            {
                
                case 0:
                    {
                        UserInput.Disable();
                        // _playIconAudio was set by the press handler just before it switched to
                        // this state.
                        StateManager.WaitFor(AudioManager.PlayInstruction(_playIconAudio, false));
                        break;
                    }
                case 1:
                    UserInput.Enable();
                    StateManager.GoToState(1, 10);
                    
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion




        //Start flashing the icon, printer, or replay button on certain audios
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e) {
            // Flashing is tied to specific audios: Instruct4 flashes only the icons not yet
            // pressed, Instruct8 flashes Print and Instruct15 flashes Replay.
            if(e.Audio == _aInstruct4) {
                foreach(var icon in _icons.Where(icon => !icon.WasPressed)) {
                    icon.Picture.StartFlashing();
                }
            }

            if(e.Audio == _aInstruct8) {
                NavBar.StartFlashing(NavBarButton.Print);
            }

            if(e.Audio == _aInstruct15) {
                NavBar.StartFlashing(NavBarButton.Replay);
            }
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e) {
            // Ending Instruct4 stops flashing on every icon, and ending Instruct8 stops the Print
            // button flashing.
            if(e.Audio == _aInstruct4) {
                StopFlashingIcons();
            }

            if(e.Audio == _aInstruct8) {
                NavBar.StopFlashing(NavBarButton.Print);
            }
        }

        private static bool IsNativeEnglish() {
            // Compares the student's L1 with L2 rather than with English. Elsewhere, the
            // instruction choices test L1 against English directly.
            return Student.L1 == Student.L2;
        }

        #region - Additional Methods -

        public void PlaceHotspots() {
            // Every hotspot is placed so that its top-left corner lands on its _hotspotLocs entry.
            // For example, a 100 by 80 hotspot at (240, 198) gets a registration point of (50, 40)
            // and a location of (290, 238), which is the point the drag distance checks measure
            // from.
            for(int i = 0; i < _hotspots.Count; i++) {
                var hotspot = _hotspots[i];

                // In dataset 6, entries 1 and 3 are the swapped-in extras, and they use fixed
                // registration points instead of their centres.
                if(DataSet == 6 && (i == 1 || i == 3)) {
                    if(i == 1) {
                        hotspot.RegPoint = new Point(220, 170);
                    }

                    if(i == 3) {
                        hotspot.RegPoint = new Point(100, 340);
                    }
                } else {
                    hotspot.RegPoint = new Point(hotspot.Width / 2, hotspot.Height / 2);
                }
                hotspot.Location = _hotspotLocs[i].Add(hotspot.RegPoint);
                // Also makes the extras visible, which PlaceExtraPieces had set hidden.
                hotspot.Visible = true;
            }
        }

        public void UpdateScale(ISprite icon, Point point) {
            // Below x 75 the icon keeps its original scale, above x 150 it is at scale 1, and in
            // between it grows linearly. With an original scale of 0.5 and x at 112.5: (37.5 / 75)
            // × 0.5 + 0.5 = 0.75.
            var scale = (double)icon.Vars["origScale"];
            var xCoord = point.X;
            if(xCoord < 75) {
                icon.Resize(scale);
            } else if(xCoord > 150) {
                icon.Resize(1);
            } else {
                icon.Resize(((xCoord - 75.0) / 75.0) * (1 - scale) + scale);
            }
        }

        // Temporarily doing this method to instantiate sprites, audios, etc. for the different CAN activities
        private void PlaceExtraPieces() {
            // For the less complicated scenes or those where there are not many shared sprites in general, simply instantiate the transparent overlays here
            if(_overlay != null) {
                // The overlay, when present, is positioned and put above the hotspots and below
                // the icons.
                _overlay.Location = _overlayLoc;
                _overlay.ZIndex = OVERLAY_ZINDEX;
            }

            // Instantiate extra sprites with their individualized start states
            if(_extra1 != null) {
                // The extras start hidden at their given positions. PlaceHotspots later moves and
                // shows them once they are hotspots.
                _extra1.Visible = _extra1StartVisibility;
                _extra1.Location = _extra1Loc;
            }

            if(_extra2 != null) {
                _extra2.Visible = _extra2StartVisibility;
                _extra2.Location = _extra2Loc;
            }

            // For datasets 5, 6, 15 and 20, each extra takes the Z index of the hotspot it
            // replaces, that hotspot is disposed, and the extra takes its slot. The matching icon
            // must then be dropped on the extra. Each swap is skipped when its extra was not
            // loaded.
            switch(DataSet) {
                // dos5, Town Square two tables with covers meant as hotspots
                case 5:
                    if(_extra1 != null) {
                        _extra1.ZIndex = _hotspots[4].ZIndex;
                        _hotspots[4].Dispose();
                        _hotspots[4] = _extra1;
                    }
                    break;

                // Dos6, Den two
                case 6: {
                        if(_extra1 != null && _extra2 != null) {
                            _extra1.ZIndex = _hotspots[1].ZIndex;
                            _extra2.ZIndex = _hotspots[3].ZIndex;
                            _hotspots[1].Dispose();
                            _hotspots[3].Dispose();
                            _hotspots[1] = _extra1;
                            _hotspots[3] = _extra2;
                        }

                        break;
                    }

                // Dos15, School Classroom
                case 15: {
                        if(_extra1 != null) {
                            _extra1.ZIndex = _hotspots[2].ZIndex;
                            _hotspots[2].Dispose();
                            _hotspots[2] = _extra1;
                        }

                        break;
                    }

                case 20: {
                        if(_extra1 != null && _extra2 != null) {
                            _extra1.ZIndex = _hotspots[2].ZIndex;
                            _extra2.ZIndex = _hotspots[3].ZIndex;
                            _hotspots[2].Dispose();
                            _hotspots[3].Dispose();
                            _hotspots[2] = _extra1;
                            _hotspots[3] = _extra2;
                        }
                        break;
                    }
            }
        }

        private void StopFlashingIcons() {
            // Stops flashing on every icon, whichever ones are flashing.
            foreach(var icon in _icons) {
                icon.Picture.StopFlashing();
            }
        }

        // Method contains everything related to the data sets, all of the pictures, icon placements, narrations, etc.
        private void SetUpDataSet() {
            // Each handled DataSet from 1 to 25 sets five names and five hotspot top-left
            // positions in the same order, and index i pairs name i with "icon{i+1}", "audio{i+1}"
            // and hotspot i. Some cases also load an overlay or extras. State1 needs both lists
            // set.
            switch(DataSet) {
            // dos1 - Barnyard
            case 1: {
                        _iconNames = new List<string>() { "bird", "cat", "dog", "duck", "fish" };
                        _hotspotLocs = new List<Point>() { new Point(240, 198), new Point(585, 317), new Point(372, 329), new Point(178, 391), new Point(432, 107) };
                        break;
                    }

                // dos2 - Open Field
                case 2: {
                        _iconNames = new List<string>() { "chicken", "cow", "horse", "pig", "sheep" };
                        _hotspotLocs = new List<Point>() { new Point(175, 255), new Point(431, 300), new Point(605, 200), new Point(311, 69), new Point(194, 339) };
                        break;
                    }

                // dos3 - Kitchen
                case 3: {
                        _overlay = InitializeGraphic ("extra1");
                        _overlayLoc = new Point (184, 410);
                        _iconNames = new List<string>() { "bread", "butter", "eggs", "meat", "milk" };
                        _hotspotLocs = new List<Point>() { new Point(350, 221), new Point(164, 437), new Point(299, 389), new Point(486, 308), new Point(678, 340) };
                        break;
                    }

                // dos4 - Fruit counter
                case 4: {
                        _overlay = InitializeGraphic ("extra1");
                        _overlayLoc = new Point (184, 410);
                        _iconNames = new List<string>() { "apple", "grapes", "lemon", "orange", "peach" };
                        _hotspotLocs = new List<Point>() { new Point(647, 301), new Point(410, 239), new Point(163, 373), new Point(285, 336), new Point(493, 371) };
                        break;
                    }

                // dos5 - Town Square
                case 5: {
                        _extra1 = InitializeGraphic ("extra1");
                        _extra1Loc = new Point (636, 214);
                        _extra1StartVisibility = false;
                        _iconNames = new List<string>() { "dad", "sister", "brother", "mom", "baby" };
                        // The extra's start point (636, 214) is the same as hotspot 4's position,
                        // the slot it replaces.
                        _hotspotLocs = new List<Point>() { new Point(179, 24), new Point(337, 255), new Point(440, 256), new Point(581, 112), new Point(636, 214) };
                        break;
                    }

                // dos6 - Den
                case 6: {
                        _extra1 = InitializeGraphic ("extra1");
                        _extra1Loc = new Point (525, 0);
                        _extra1StartVisibility = false;
                        _extra2 = InitializeGraphic ("extra2");
                        _extra2Loc = new Point (247, 100);
                        _extra2StartVisibility = false;
                        _overlay = InitializeGraphic ("extra3");
                        _overlayLoc = new Point (518, 0);
                        _iconNames = new List<string>() { "police", "bus driver", "doctor", "girl", "boy" };
                        // Entries 1 and 3 are replaced by the extras, and PlaceHotspots gives
                        // those two fixed registration points.
                        _hotspotLocs = new List<Point>() { new Point(158, 14), new Point(520, 0), new Point(314, 43), new Point(247, 0), new Point(392, 220) };
                        break;
                    }

                // dos7
                case 7: {
                        _overlay = InitializeGraphic ("extra2");
                        _overlayLoc = ORIGIN;
                        _iconNames = new List<string>() { "bathroom", "bed", "door", "lamp", "window" };
                        _hotspotLocs = new List<Point>() { new Point(673, 34), new Point(327, 137), new Point(120, 86), new Point(541, 24), new Point(311, 42) };
                        break;
                    }

    // dos8 - Bedroom
    case 8: {
                  _iconNames = new List<String>() { "table", "fridge", "oven", "sink", "chair" };
                  _hotspotLocs = new List<Point>() { new Point(321, 247), new Point(472, 77), new Point(158, 197), new Point(649, 152), new Point(349, 135) };

                  break;
              }

// dos9 - Kitchen
case 9: {
                  _overlay = InitializeGraphic ("extra1", null, false, true);
                  _overlayLoc = new Point (252, 37);
                  _iconNames = new List<String>() { "dress", "socks", "shoes", "pants", "shirt" };
                  _hotspotLocs = new List<Point>() { new Point(229, 160), new Point(618, 58), new Point(453, 431), new Point(499, 101), new Point(336, 141) };
                  break;
              }

// dos10, Dressing room
case 10: {
                   _overlay = InitializeGraphic ("extra1", null, false, true);
                   _overlayLoc = new Point (252, 37);
                   _iconNames = new List<String>() { "coat", "hat", "pajamas", "shorts", "sweater" };
                   _hotspotLocs = new List<Point>() { new Point(343, 137), new Point(630, 288), new Point(215, 158), new Point(621, 48), new Point(498, 108) };
                   break;
               }

// dos11, Turtle
case 11: {
                   _iconNames = new List<String>() { "ears", "eyes", "hair", "mouth", "nose" };
                   // Datasets 11 and 12 use fractional positions, and their hotspots are the
                   // "Special" graphics.
                   _hotspotLocs = new List<Point>() { new Point(372.9, 123.8), new Point(400, 97.5), new Point(376.5, 12.5), new Point(412.8, 158.2), new Point(439, 135.7) };
                   break;
               }

// dos12, Stick Figure
case 12: {
                   _iconNames = new List<String>() { "arms", "feet", "hands", "head", "legs" };
                   _hotspotLocs = new List<Point>() { new Point(302.5, 111.5), new Point(421, 438), new Point(313, 42), new Point(382.7, 31), new Point(342, 289) };
                   break;
               }

// dos13, Town Square
case 13: {
                   _iconNames = new List<String>() { "airplane", "bus", "car", "train", "truck" };
                   _hotspotLocs = new List<Point>() { new Point(188, 421), new Point(501, 271), new Point(632, 439), new Point(416, 425), new Point(257, 267) };
                   break;
               }

// dos14, Town Square - 2
case 14: {
                   _iconNames = new List<String>() { "bike", "boat", "helicopter", "motorcycle", "van" };
                   _hotspotLocs = new List<Point>() { new Point(408, 427), new Point(238, 272), new Point(495, 271), new Point(628, 407), new Point(165, 427) };
                   break;
               }

// dos15, School Classroom
case 15: {
                   _extra1 = InitializeGraphic ("extra1");
                   _extra1Loc = new Point (415, 444);
                   _extra1StartVisibility = false;
                   _iconNames = new List<string>() { "board", "computer", "desk", "shelves", "teacher" };
                   // Entry 2 (415, 444) equals _extra1Loc, because the extra replaces that
                   // hotspot.
                   _hotspotLocs = new List<Point>() { new Point(366, 93), new Point(179, 190), new Point(415, 444), new Point(655, 134), new Point(436, 134) };
                   break;
               }

//  dos16, School office
case 16: {
                   _iconNames = new List<String>() { "book", "paper", "crayon", "pen", "pencil" };
                   _hotspotLocs = new List<Point>() { new Point(167, 123), new Point(374, 229), new Point(435, 310), new Point(431, 388), new Point(391, 70) };
                   break;
               }

//  dos17, School Yard
case 17: {
                   _overlay = InitializeGraphic ("extra1");
                   _overlayLoc = new Point (231, 310);
                   _overlay.ZIndex = OVERLAY_ZINDEX;
                   _iconNames = new List<String>() { "ball", "bench", "swing", "trash can", "tree" };
                   _hotspotLocs = new List<Point>() { new Point(383, 481), new Point(187, 313), new Point(374, 6), new Point(570, 348), new Point(731, 81) };
                   break;
               }

// dos18, School yard, part 2
case 18: {
                   _overlay = InitializeGraphic ("extra1");
                   _overlayLoc = new Point (201, 310);
                   _overlay.ZIndex = OVERLAY_ZINDEX;
                   _iconNames = new List<String>() { "baseball", "fence", "grass", "slide", "soccerball" };
                   _hotspotLocs = new List<Point>() { new Point(371, 504), new Point(149, 309), new Point(145, 448), new Point(407, 45), new Point(734, 277) };
                   break;
               }

// dos19, School yard
case 19: {
                   _iconNames = new List<String>() { "bear", "elephant", "lion", "monkey", "zebra" };
                   _hotspotLocs = new List<Point>() { new Point(256, 431), new Point(159, 9), new Point(559, 136), new Point(655, 5), new Point(417, 100) };
                   break;
               }

// dos20, Garden
case 20: {
                   _extra1 = InitializeGraphic ("extra1");
                   _extra1Loc = new Point (160, 31);
                   _extra1StartVisibility = false;
                   _extra2 = InitializeGraphic ("extra2");
                   _extra2Loc = new Point (353, 302);
                   _extra2StartVisibility = false;
                   _iconNames = new List<String>() { "bug", "butterfly", "lizard", "snake", "spider" };
                   // Entries 2 and 3 equal the two extras' start points, because those extras
                   // replace them.
                   _hotspotLocs = new List<Point>() { new Point(498, 162), new Point(561, 139), new Point(160, 31), new Point(353, 302), new Point(452, 14) };
                   break;
               }

// dos21, Countryside
case 21: {
                   _iconNames = new List<String>() { "mountain", "river", "lake", "forest", "map" };
                   _hotspotLocs = new List<Point>() { new Point(148, 10), new Point(254, 262), new Point(162, 415), new Point(528, 106), new Point(388, 260) };
                   break;
               }

// dos22, Countryside - 2
case 22: {
                   _iconNames = new List<String>() { "rain", "snow", "cloud", "sun", "wind" };
                   _hotspotLocs = new List<Point>() { new Point(216, 102), new Point(666, 14), new Point(157, 9), new Point(311, 0), new Point(495, 8) };
                   break;
               }

// dos23, Downtown
case 23: {
                   _iconNames = new List<String>() { "library", "post office", "hospital", "fire station", "restaurant" };
                   _hotspotLocs = new List<Point>() { new Point(212, 33), new Point(561, 30), new Point(148, 82), new Point(691, 215), new Point(453, 220) };
                   break;
               }

// dos24, dt-body
case 24: {
                   _iconNames = new List<String>() { "fingers", "chin", "elbows", "eyebrow", "shoulders" };
                   _hotspotLocs = new List<Point>() { new Point(603, 102), new Point(458, 172), new Point(219, 363), new Point(455, 135), new Point(204, 253) };
                   break;
               }

// dos25, dt-storybook
case 25: {
                   _iconNames = new List<String>() { "title", "illustrator", "author", "pages", "picture" };
                   _hotspotLocs = new List<Point>() { new Point(670, 332), new Point(148, 91), new Point(497, 118), new Point(512, 264), new Point(270, 326) };
                   break;
               }
            }
    }

    public override void OnPrinterButton() {
        base.OnPrinterButton();
        // After the base print handling, the replay instruction Instruct15 plays, and the Replay
        // button flashes while it does.
        AudioManager.PlayInstruction(_aInstruct15, false);
    }
}
#endregion
}
