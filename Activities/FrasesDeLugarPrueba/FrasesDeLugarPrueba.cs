/*
 * Runs a drag-and-drop listening activity as a state machine: the child hears a short
 * conversation, drags the named item out of a row of icon boxes and drops it on the matching spot
 * in a scene. Each state method switches on StateManager.Interaction and moves to another state
 * through StateManager.GoToState, while the three press handlers decide mid-drag and on release
 * whether to enter the wrong-item, wrong-place or correct states. The splash state builds every
 * item, hotspot and icon box once from the dataset and shuffles the items into the boxes. Each
 * question then selects the item and hotspot whose Index equals the question number minus one.
 * Correct records a per-skill result that the end state submits as mastery scores.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.Extensions;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.FrasesDeLugarPrueba
{
    [ProductFeature(Product.Espanol)]
    [ActivityVisibility(ReleaseLevel.Alpha, ReleaseVisibility.Internal)]
    public class FrasesDeLugarPrueba : Activity
    {
        // Constructor, declarations, properties
        #region -- Constructor/Declarations --

        #region States
        protected const int SplashScreen = 1;
        /// <summary>
        /// Each state below is entered with GoToState and stepped through its numbered
        /// interactions; Question waits at its last step for the drag handlers to choose the next
        /// state.
        /// </summary>
        protected const int Intro = 2;
        protected const int Question = 3;
        protected const int FirstTryWrongItem = 4;
        protected const int ForceCorrectItem = 5;
        protected const int FirstTryWrongPlace = 6;
        protected const int ForceCorrectPlace = 7;
        protected const int Correct = 8;
        protected const int EndOfActivity = 9;
        #endregion /States

        #region Private Prototype Member Variables

        // Z-index constants
        private const int ItemZindex = 5;

        // Sounds
        private IAudio _splashScreenAudio;
        /// <summary>
        /// Reused across states: Intro fills the first three with intro clips, Question reloads
        /// four or five with the current conversation, and the end state puts its own two clips
        /// into the first two.
        /// </summary>
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private IAudio _incorrectSfx;
        private IAudio _correctSfx;

        /// <summary>
        /// Built fresh in each Question from the second through last conversation clips and started
        /// without waiting, so the child can start dragging while it plays.
        /// </summary>
        private AudioSequence _conversationAudioSequence;
        private AudioSequence _forceCorrectLocationSequence;

        /// <summary>
        /// Loaded hidden in the splash state; Intro disposes the splash graphic and positions the
        /// other two.
        /// </summary>
        private IGraphic _splashScreen;
        private IGraphic _background;
        private IGraphic _border;

        /// <summary>
        /// _correctItem is picked by ResetQuestion for each question; _selectedItem is whichever
        /// item the current press began on, and it stays set after release for the feedback states
        /// to use.
        /// </summary>
        private TargetItem _correctItem;
        private TargetItem _selectedItem;

        /// <summary>
        /// _selectedHotspot follows the dragged item during PressMoved and is null when the item is
        /// over no eligible hotspot; the release handler and FirstTryWrongPlace read it.
        /// </summary>
        private Hotspot _correctHotspot;
        private Hotspot _selectedHotspot;

        /// <summary>
        /// Item order is shuffled by RandomizeLocations, so list position is the icon box slot,
        /// while TargetItem.Index keeps the data order used to pick questions.
        /// </summary>
        private readonly List<TargetItem> _itemSprites;
        /// <summary>
        /// Holds every item's correct hotspot first, in data order, and then the distractor
        /// hotspots, whose indices restart at 0; ResetQuestion relies on this order.
        /// </summary>
        private readonly List<Hotspot> _hotspots;
        /// <summary>
        /// Created in SetUpItems; also present in _hotspots so the drag test treats distractors as
        /// valid drop places.
        /// </summary>
        private List<Hotspot> _distractorHotspots;
        private readonly List<IGraphic> _iconBoxes;
        private readonly List<IGraphic> _backgroundItems;

        /// <summary>
        /// Starts at 0 and is incremented at the start of each Question, so questions run 1 to 4
        /// and the audio names use that number.
        /// </summary>
        private int _currQuestion;
        /// <summary>
        /// Location tries reach 2 before the location is forced; item tries choose between the two
        /// wrong-item states and are reset per question.
        /// </summary>
        private int _numTriesLocation;
        private int _numTriesItem;

        /// <summary>
        /// Created once in the constructor for the active DataSet; SetUpItems reads the target
        /// items, distractor hotspots and background objects from these.
        /// </summary>
        private readonly FrasesDeLugarPruebaDataProvider _dataProvider;
        private readonly QuaviTix.DynamicDataPOCOs.FrasesDeLugarPruebaDatasetData _datasetData;

        /// <summary>
        /// When true, only the correct hotspot counts as a drop target; set in ForceCorrectPlace
        /// and cleared by ResetQuestion.
        /// </summary>
        private bool _forceCorrectLocation;

        /// <summary>
        /// Sized for four items, matching the four icon box locations that RandomizeLocations
        /// indexes by slot.
        /// </summary>
        private readonly QuaviTix.Point[] _itemInitialLocations;
        /// <summary>
        /// Keyed by item skill name; each question overwrites its own entry, so items sharing a
        /// skill name end up with the last written result.
        /// </summary>
        private readonly Dictionary<String, bool> _scoring;

        /// <summary>
        /// Read-only views of internal state for derived classes; none of them is used inside this
        /// class.
        /// </summary>
        protected int test_currQuestion
        {
            get { return _currQuestion; }
        }

        protected TargetItem test_correctItem
        {
            get { return _correctItem; }
        }

        protected Hotspot test_correctHotspot
        {
            get { return _correctHotspot; }
        }

        protected List<TargetItem> test_itemSprites
        {
            get { return _itemSprites; }
        }

        protected List<Hotspot> test_hotspots
        {
            get { return _hotspots; }
        }

        protected List<Hotspot> test_distractorHotspots
        {
            get { return _distractorHotspots; }
        }
        #endregion /Private Prototype Member Variables

        // Locations of 'icon boxes' (the dotted outlines which represent the items' locations in the intro state)
        private readonly Point[] _iconBoxLocations = new[]
        { new Point(27, 21),  new Point(216, 21), new Point(405, 21), new Point(595, 21)
        };

        #region Constructor

        /// <summary>
        /// Only allocates the collections and fetches dataset data here; graphics and audio are not
        /// loaded until the splash state.
        /// </summary>
        public FrasesDeLugarPrueba(ActivityDependencies dependencies)
            : base(dependencies)
        {
            // These items store game object components
            _itemSprites = new List<TargetItem>();
            _hotspots = new List<Hotspot>();
            _scoring = new Dictionary<string, bool>();
            _iconBoxes = new List<IGraphic>();
            _backgroundItems = new List<IGraphic>();
            _itemInitialLocations = new Point[4];

            // Convenient reference to the data in the database
            _dataProvider = new FrasesDeLugarPruebaDataProvider(DynamicDataProvider);
            // DataSet is read once here, and later code assumes the dataset data does not change
            // during the activity.
            _datasetData = _dataProvider.GetDatasetData(DataSet);
        }
        #endregion /Constructor
        #endregion /Constructor/Declarations

        // Define Activity Interaction
        #region -- Activity Interaction --

        [State(SplashScreen)]
        public void SplashScreen_State()
        {

            // Step 0 loads assets with input disabled, step 1 builds the items while the splash
            // audio plays, and step 2 arranges them before moving on.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Set up
                    DisableUserInput(true);

                    // Only the splash and incorrect sounds are loaded here; the other sounds are
                    // loaded by the states that first need them.
                    _splashScreenAudio = InitializeAudio("splashScreenAudio", AudioType.Instruction, AudioRequirement.Mandatory, true);

                    _splashScreen = InitializeGraphic("splashScreen", null, false, true);

                    _background = InitializeGraphic("background", null, false, true);
                    _border = InitializeGraphic("border", null, false, true);

                    _incorrectSfx = InitializeAudio("incorrectSfx", AudioType.Sfx, AudioRequirement.Mandatory, true);

                    _splashScreen.Location = Point.Origin;

                    break;
                // SetUpItems must run before RandomizeLocations, which reads the item and icon box
                // lists it fills.
                case 1:
                    // play splash screen audio
                    SetUpItems();
                    StateManager.WaitFor(AudioManager.Play(_splashScreenAudio, false));
                    break;
                case 2:
                    // Slots and start positions are fixed here, before Intro shows the boxes and
                    // items.
                    RandomizeLocations();
                    StateManager.GoToState(Intro);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Intro)]
        public void Intro_State()
        {
            int ctr;
            switch (StateManager.Interaction)
            {
                // Disposes the splash graphic and places the scene; the border is set to z-index 6
                // so it stays above an item being dragged at ItemZindex 5.
                case 0:
                    // move the splash screen
                    _splashScreen.Dispose();

                    // Background bottom frame
                    _background.Location = Point.Origin;

                    // Green border
                    _border.ZIndex = 6;
                    _border.Location = Point.Origin;

                    // Background/foreground items
                    foreach (var item in _backgroundItems)
                    {
                        item.Location = Point.Origin;
                    }

                    // Move the icon boxes to their location, highlight and hide the highlight sprite
                    // Move the items to their initial locations and hide them
                    for (ctr = 0; ctr < _iconBoxes.Count; ctr++)
                    {
                        // Box i takes the i-th fixed location, so this assumes no more icon boxes
                        // than the four entries in _iconBoxLocations.
                        _iconBoxes[ctr].Location = _iconBoxLocations[ctr];
                        // create highlight sprite
                        _iconBoxes[ctr].HighlightSprite.ChangeParentTo(_iconBoxes[ctr], false);
                        // The highlight sprite is parented to its box, so this offset makes it sit
                        // just up and left of the box's own corner.
                        _iconBoxes[ctr].HighlightSprite.Location = new Point(-5, -6);

                        // Uses the same counter as the boxes; both lists have one entry per
                        // dataset target item.
                        _itemSprites[ctr].MakeVisible();
                    }

                    // Grab instructions
                    _instruct1 = InitializeAudio("instruct1", AudioType.Default, AudioRequirement.Mandatory, true);
                    // Intro clips replace whatever these fields held before; Question reassigns
                    // them.
                    _instruct2 = InitializeAudio("instruct2", AudioType.Default, AudioRequirement.Mandatory, true);
                    _instruct3 = InitializeAudio("instruct3", AudioType.Default, AudioRequirement.Mandatory, true);
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_instruct1, false));
                    break;
                case 2:
                    // All boxes stay highlighted while the second intro clip plays and are cleared
                    // in the next step.
                    foreach (var highlight in _iconBoxes) HighlightableHelperMethods.Highlight(highlight);

                    StateManager.WaitFor(AudioManager.Play(_instruct2, false));
                    break;
                case 3:
                    foreach (var unlighlight in _iconBoxes) HighlightableHelperMethods.Unhighlight(unlighlight);
                    StateManager.WaitFor(AudioManager.Play(_instruct3, false));
                    break;
                case 4:
                    // Change state to next state
                    StateManager.GoToState(Question);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Question)]
        public void Question_State()
        {
            switch (StateManager.Interaction)
            {
                // ResetQuestion runs first because it advances _currQuestion, which names the
                // clips loaded next; in the first question the clips are convo1_audio1 to
                // convo1_audio4.
                case 0:
                    // Reset question related vars
                    ResetQuestion();

                    // Grab instructions
                    _instruct1 = InitializeAudio("convo" + _currQuestion + "_audio1", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    _instruct2 = InitializeAudio("convo" + _currQuestion + "_audio2", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    _instruct3 = InitializeAudio("convo" + _currQuestion + "_audio3", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    _instruct4 = InitializeAudio("convo" + _currQuestion + "_audio4", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    // Only dataset 8, question 2, has a fifth conversation clip, which is appended
                    // to the sequence.
                    if (DataSet == 8 && _currQuestion == 2)
                    {
                        _instruct5 = InitializeAudio("convo" + _currQuestion + "_audio5", AudioType.Instruction, AudioRequirement.Mandatory, true);
                        _conversationAudioSequence = InitializeAudioSequence(_instruct2, _instruct3, _instruct4, _instruct5);
                    }
                    else
                        _conversationAudioSequence = InitializeAudioSequence(_instruct2, _instruct3, _instruct4);

                    // Pauses 800 ms after setup before the first conversation clip starts.
                    StateManager.WaitFor(Delay(800, true));
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_instruct1, false));
                    break;
                // No WaitFor is set in this step; the state stays here until a drag handler calls
                // GoToState.
                case 2:
                    // Begin conversation
                    EnableUserInput(15000, false);

                    // enable items
                    for (var ctr = 0; ctr < _itemSprites.Count; ctr++)
                    {
                        // Items placed in earlier questions stay disabled so they cannot be
                        // dragged again.
                        if (_itemSprites[ctr].AlreadyPlaced)
                        {
                            _itemSprites[ctr].Disable();
                        }
                        else
                        {
                            _itemSprites[ctr].Enable();
                        }
                    }

                    // Makes the correct item's timeout audio the instruction that is replayed for
                    // this question.
                    AudioManager.SetLastInstruction(_correctItem.TimeOutAudio);

                    AudioManager.Play(_conversationAudioSequence, false);

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(FirstTryWrongItem)]
        public void FirstTryWrongItem_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The first wrong item raises the count to 1, so the next wrong item drag goes
                    // to ForceCorrectItem.
                    _numTriesItem++;
                    DisableUserInput(true);
                    // Gray stays on the rejected item until ResetQuestion ungrays every item at
                    // the next question.
                    _selectedItem.Gray();

                    // return the item to its initial pos
                    StateManager.WaitFor(_selectedItem.ReturnItemToInitialLoc());
                    break;
                // After the return move, z-index 0 drops the item back below the border and into
                // the row of boxes.
                case 1:
                    // Move item back above the icon boxes
                    _selectedItem.TargetGraphic.ZIndex = 0;

                    // play the error sound
                    StateManager.WaitFor(AudioManager.Play(_incorrectSfx, false));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_selectedItem.IncorrectItemAudio, false));
                    break;
                case 3:
                    // Input comes back with the timeout instruction, and the next drag is judged
                    // again by PressMoved.
                    EnableUserInput(15000, false);

                    AudioManager.PlayInstruction(_correctItem.TimeOutAudio, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }

        [State(ForceCorrectItem)]
        public void ForceCorrectItem_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Same feedback as FirstTryWrongItem, then step 3 leaves only the correct item
                    // draggable.
                    _numTriesItem++;
                    DisableUserInput(true);
                    _selectedItem.Gray();
                    // return the item to its initial pos
                    StateManager.WaitFor(_selectedItem.ReturnItemToInitialLoc());
                    break;
                case 1:

                    // Move item back above the icon boxes
                    _selectedItem.TargetGraphic.ZIndex = 0;

                    // play the error sound
                    StateManager.WaitFor(AudioManager.Play(_incorrectSfx, false));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_selectedItem.IncorrectItemAudio, false));
                    break;
                // The highlighted box is the correct item's current slot; ItemGraphicOnPressBegan
                // clears it on the next press.
                case 3:
                    // highlight the correct answer if this number of tries > 1
                    HighlightableHelperMethods.Highlight(_iconBoxes[_correctItem.LocationIndex]);

                    // Disable all the other items and enable the correct item
                    foreach (var target in _itemSprites)
                    {
                        // Every item is disabled first so that only the correct item is left
                        // enabled, even if it was the one the child grabbed.
                        target.Disable();
                    }
                    _correctItem.Enable();

                    // Waits for the force-correct clip before giving input back in step 4.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_correctItem.ForceCorrectAudio, false));
                    break;
                case 4:
                    EnableUserInput(15000, false);

                    AudioManager.PlayInstruction(_correctItem.TimeOutAudio, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(FirstTryWrongPlace)]
        public void FirstTryWrongPlace_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Counts wrong drops of the correct item; on reaching 2, step 5 goes to
                    // ForceCorrectPlace.
                    _numTriesLocation++;
                    DisableUserInput(true);

                    // Reveals the hotspot where the item was dropped while its location clip plays
                    // in step 3.
                    _selectedHotspot.Show();

                    break;
                case 1:
                    // play the error sound
                    StateManager.WaitFor(AudioManager.Play(_incorrectSfx, false));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_selectedItem.IncorrectLocationAudio, false));
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.Play(_selectedHotspot.LocationAudio, false));
                    break;
                // The release handler already started this return, and the state waits for it here
                // before moving on.
                case 4:
                    // return the grayed item to its initial pos
                    StateManager.WaitFor(_selectedItem.ReturnItemToInitialLoc());
                    break;
                case 5:
                    _selectedHotspot.Hide();

                    // Example: the first wrong drop makes the count 1 and plays the reminder; the
                    // second makes it 2 and forces the correct location.
                    if (_numTriesLocation == 2)
                    {
                        StateManager.GoToState(ForceCorrectPlace);
                        break;
                    }

                    // Not waited on, so input is enabled while the reminder plays.
                    AudioManager.Play(_correctItem.ReminderAudio, false);

                    EnableUserInput(15000, false);

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }

        [State(ForceCorrectPlace)]
        public void ForceCorrectLocation_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Hide all other hotspots so that the kid will only see one correct hotspot
                    foreach (var hotspot in _hotspots)
                    {
                        // Clears any hotspot left showing, including distractors, before only the
                        // correct one is shown.
                        hotspot.Hide();
                    }

                    // The item's record needs to be set to not correct in force correct

                    _scoring[_correctItem.SkillName] = false;

                    // Makes PressMoved and PressEnded accept only the correct hotspot from now
                    // until the next ResetQuestion.
                    _forceCorrectLocation = true;
                    var correction = InitializeAudio("correction", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    // Plays the correction clip followed by the correct hotspot's location clip,
                    // which is its "_b" clip.
                    _forceCorrectLocationSequence = InitializeAudioSequence(correction, _correctHotspot.LocationAudio);
                    break;
                case 1:
                    _correctHotspot.Show();
                    StateManager.WaitFor(AudioManager.Play(_forceCorrectLocationSequence, false));
                    break;
                case 2:
                    AudioManager.PlayInstruction(_correctItem.TimeOutAudio, false);
                    // Keeps flashing until the release handler calls StopFlashing on a correct
                    // drop.
                    _correctHotspot.StartFlashing();

                    // Disable all the other items and enable the correct item
                    foreach (var target in _itemSprites)
                    {
                        target.Disable();
                    }
                    _correctItem.Enable();

                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Correct)]
        public void Correct_State()
        {
            switch (StateManager.Interaction)
            {
                // Only wrong places count against the score: an item first picked wrongly but then
                // dropped on the right spot still scores true, while any wrong place scores false.
                case 0:
                    // This is to count the first try correct stuff
                    if (_numTriesLocation == 0)
                    {
                        _scoring[_correctItem.SkillName] = true;
                    }
                    else
                    {
                        _scoring[_correctItem.SkillName] = false;
                    }

                    DisableUserInput(true);

                    // Hidden before the placed graphic is shown, so the drop highlight does not
                    // stay visible.
                    _correctHotspot.Hide();

                    // Grab the correct SFX
                    _correctSfx = InitializeAudio("correctSfx", AudioType.Sfx, AudioRequirement.Mandatory, true);

                    // Disabled before it is put in place; Question keeps disabling items that are
                    // AlreadyPlaced.
                    _correctItem.Disable();
                    _correctItem.PutItemInPlace();

                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_correctSfx, false));
                    break;
                case 2:
                    // _currQuestion is 1 to 4 here, so questions 1 to 3 go to the next question
                    // and question 4 ends the activity.
                    if (_currQuestion <= 3)
                        StateManager.GoToState(Question);
                    else
                        StateManager.GoToState(EndOfActivity);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(EndOfActivity)]
        public void End_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // All items are disabled so nothing can be dragged after the last question.
                    DisableUserInput(true);

                    foreach (var item in _itemSprites)
                    {
                        item.Disable();
                    }

                    _instruct1 = InitializeAudio("instruct4", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    _instruct2 = InitializeAudio("letsGo", AudioType.Instruction, AudioRequirement.Mandatory, true);

                    break;
                case 1:
                    // Submitted before the closing clip, with one true or false entry per skill
                    // name answered.
                    SetMasteryScoresData(_scoring);
                    StateManager.WaitFor(AudioManager.Play(_instruct1, false));
                    break;
                // Continue is enabled and the nav bar shown; the letsGo clip then makes the button
                // flash through the audio handlers.
                case 2:
                    // Activity completed, let them out
                    NavBar.EnableButton(NavBarButton.Continue, false);
                    NavBar.LegacyShow(false, false);
                    EnableUserInput(15000, false);

                    AudioManager.PlayInstruction(_instruct2, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion /Activity Interaction

        // User input
        #region -- Input --
        #region -- Dragging --
        private void ItemGraphicOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            // Clears every box highlight on any press, which also clears the force-correct box
            // highlight once the child starts dragging.
            for (var ctr = 0; ctr < _itemSprites.Count; ctr++)
            {
                HighlightableHelperMethods.Unhighlight(_iconBoxes[ctr]);
                // Identify the object under the cursor
                if (_itemSprites[ctr].TargetGraphic == (sender as IGraphic))
                {
                    // The pressed item is matched by reference with the event sender; z-index 5
                    // keeps it above the boxes but below the border while it is dragged.
                    _selectedItem = _itemSprites[ctr];

                    // Move the object below the icon boxes during drag
                    _selectedItem.TargetGraphic.ZIndex = ItemZindex;
                }
            }
        }

        private void ItemGraphicOnPressMoved(object sender, PressEventArgs pressEventArgs)
        {
            // Placed items ignore movement; PressEnded has the same check.
            if (_selectedItem.AlreadyPlaced) return;

            // A wrong item is rejected as soon as its press rectangle leaves its own icon box,
            // during the drag and not on release.
            if (!_selectedItem.PressRect.IsCollidingWith(_iconBoxes[_selectedItem.LocationIndex]) && _selectedItem != _correctItem)
            {
                // first wrong item is the state that allows the item to go back to its initial pos
                // the force correct actually lets the kid put it somewhere so that him or her can explicitly go to the force correct
                // correct state
                StateManager.GoToState(_numTriesItem < 1 ? FirstTryWrongItem : ForceCorrectItem);
                // Returning here keeps a rejected item from reaching the hotspot checks; the state
                // change turns input off in its first step.
                return;
            }

            if (_selectedItem == _correctItem)
            {
                // In force-correct mode only the correct hotspot is checked; it is shown on
                // contact and is not hidden again when the item moves off.
                if (_forceCorrectLocation)
                {
                    if (_selectedItem.PressRect.IsCollidingWith(_correctHotspot.HotspotGraphic))
                    {
                        _correctHotspot.Show();
                        _selectedHotspot = _correctHotspot;
                    }
                    else
                    {
                        _selectedHotspot = null;
                    }
                }
                else
                {
                    // The first hotspot the item touches, in list order, is shown and selected and
                    // the rest hidden; hotspots checked before a match are hidden as the loop
                    // passes them.
                    foreach (var hotspot in _hotspots)
                    {
                        if (_selectedItem.PressRect.IsCollidingWith(hotspot.HotspotGraphic))
                        {
                            // Turn off all the hotspots
                            foreach (var item in _hotspots)
                            {
                                item.Hide();
                            }

                            // Turn on the current hotspot
                            hotspot.Show();

                            _selectedHotspot = hotspot;
                            return;
                        }
                        hotspot.Hide();
                    }
                    // No hotspot touched, so a release now returns the item to its box.
                    _selectedHotspot = null;
                }
            }
        }

        private void ItemGraphicOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            // _selectedItem was set by PressBegan for this same press, so it is not null here.
            if (_selectedItem.AlreadyPlaced) return;
            if (_selectedItem == _correctItem)
            {
                // Releasing over no hotspot, or over a hotspot other than the correct one while
                // force-correct is on, only returns the item and does not count as a try.
                if (_selectedHotspot == null || (_forceCorrectLocation && _selectedHotspot != _correctHotspot))
                {
                    // return item to init pos
                    _correctItem.ReturnItemToInitialLoc();
                    return;
                }

                // Correct drop: flashing is stopped (it only runs in force-correct mode) and the
                // Correct state scores and places the item.
                if (_selectedHotspot == _correctHotspot)
                {
                    _correctHotspot.StopFlashing();
                    StateManager.GoToState(Correct);
                    // Correct answer
                }
                else
                {
                    // _selectedHotspot is kept so FirstTryWrongPlace can show that hotspot and
                    // play its location clip.
                    _correctItem.ReturnItemToInitialLoc();
                    StateManager.GoToState(FirstTryWrongPlace);
                    // Correct item dropped in the wrong place
                }
            }
            else
            {
                // wrong item was dropped somewhere
                _selectedItem.ReturnItemToInitialLoc();
            }
        }

        #endregion /Dragging

        #region -- Sound  --
        /// <summary>
        /// Only the closing clip is handled here: Continue flashes while letsGo plays and stops
        /// when it ends.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "letsGo":
                    NavBar.StartFlashing(NavBarButton.Continue);
                    break;
            }
        }

        /// <summary>
        /// Pairs with the started handler so the Continue button flashes only while letsGo is
        /// playing.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "letsGo":
                    NavBar.StopFlashing(NavBarButton.Continue);
                    break;
            }
        }

        #endregion /Sound
        #endregion /Input

        // Helper methods
        #region -- Prototype Methods --
        private void SetUpItems()
        {
            // Builds everything once, in dataset order: icon boxes, then one item and its correct
            // hotspot per target, then distractor hotspots, then background objects.
            int ctr;
            for (ctr = 0; ctr < _datasetData.TargetItems.Count; ctr++)
            {
                // One icon box with its own highlight sprite per target item, so the box count
                // always matches the item count.
                var icon = InitializeGraphic("iconBox", null, false, true);
                icon.HighlightSprite = InitializeGraphic("iconBoxHi", null, false, true);
                _iconBoxes.Add(icon);
            }

            ctr = 0;
            foreach (var item in _datasetData.TargetItems)
            {
                // All three press handlers are attached to each item graphic, so they serve every
                // item and find the pressed one through the sender.
                var newTarget = InitializeGraphic(item.TargetGraphic, null, false, true);
                newTarget.PressBegan += ItemGraphicOnPressBegan;
                newTarget.PressMoved += ItemGraphicOnPressMoved;
                newTarget.PressEnded += ItemGraphicOnPressEnded;

                // Only the first entry of CorrectHotspot is used for position, z-index and audio.
                var correctHotspotG = InitializeGraphic(item.CorrectHotspot[0].HotspotGraphic, null, false, true);
                correctHotspotG.Location = new Point(item.CorrectHotspot[0].HotspotXCoord, item.CorrectHotspot[0].HotspotYCoord);
                correctHotspotG.ZIndex = item.CorrectHotspot[0].HotspotZCoord;

                var placedGraphic = InitializeGraphic(item.PlacedGraphic, null, false, true);
                correctHotspotG.Visible = false;
                // For the dataset and item pairs that SpecialCase reports, the placed graphic sits
                // two layers above its hotspot; for the rest it shares the hotspot's z-index.
                if (_dataProvider.SpecialCase(DataSet, ctr))
                {
                    placedGraphic.ZIndex = correctHotspotG.ZIndex + 2;
                }
                else
                {
                    placedGraphic.ZIndex = correctHotspotG.ZIndex;
                }

                // A 5 by 5 rectangle sprite is created for each item and handed to TargetItem.
                var rect = InitializeRectangleSprite(new Rect(0, 0, 5, 5));

                // The hotspot gets the same Index as its item, which is how ResetQuestion pairs
                // item and hotspot for each question.
                var newHotspot = new Hotspot(correctHotspotG, InitializeAudio(item.CorrectHotspot[0].HotspotAudio + "_b", AudioType.Instruction, AudioRequirement.Mandatory, true), ctr);
                _hotspots.Add(newHotspot);

                // The timeout clip leads both sequences below: one continues with the location
                // clip, the other with the "_b" clip.
                var timeOut = InitializeAudio(item.TimeOutAudio, AudioType.Instruction, AudioRequirement.Mandatory, true);
                var locationAudio = InitializeAudio(item.CorrectHotspot[0].HotspotAudio, AudioType.Instruction, AudioRequirement.Mandatory, true);
                var remind = InitializeAudio(item.CorrectHotspot[0].HotspotAudio + "_b", AudioType.Instruction, AudioRequirement.Mandatory, true);

                // The LocationIndex given here is the data order; RandomizeLocations replaces it
                // with the shuffled slot.
                var targetItem = new TargetItem(
                    newTarget,
                    rect,
                    InitializeAudioSequence(timeOut, locationAudio),
                    InitializeAudioSequence(timeOut, remind),
                    InitializeAudio(item.IncorrectLocationAudio, AudioType.Instruction, AudioRequirement.Mandatory, true),
                    InitializeAudio(item.IncorrectItemAudio, AudioType.Instruction, AudioRequirement.Mandatory, true),
                    InitializeAudio(item.ForceCorrectItemAudio, AudioType.Instruction, AudioRequirement.Mandatory, true),
                   placedGraphic
                   , ctr
                   , item.SkillName);

                _itemSprites.Add(targetItem);

                ctr++;
            }

            // Get duummy hotspots for distractor locs
            _distractorHotspots = new List<Hotspot>();
            // Distractor indices restart at 0, so they overlap item indices; the item hotspots
            // come first in _hotspots and are found first.
            ctr = 0;
            foreach (var hotspotData in _datasetData.DistractorHotspots)
            {
                var dummyHotspot = InitializeGraphic(hotspotData.HotspotGraphic, null, false, true);
                dummyHotspot.Location = new Point(hotspotData.HotspotXCoord, hotspotData.HotspotYCoord);
                dummyHotspot.ZIndex = hotspotData.HotspotZCoord;
                dummyHotspot.Visible = false;

                // Distractors get only a "_b" clip, which FirstTryWrongPlace plays when the
                // correct item is dropped on one.
                var newHotspot = new Hotspot(dummyHotspot, InitializeAudio(hotspotData.HotspotAudio + "_b", AudioType.Instruction, AudioRequirement.Mandatory, true), ctr);
                _hotspots.Add(newHotspot);
                _distractorHotspots.Add(newHotspot);

                ctr++;
            }

            // For background/foreground items that are neither items nor hotspots
            // They are positioned at the time of intro
            foreach (var item in _dataProvider.GetBackgroundObjects(DataSet))
            {
                // Key is the graphic name and Value its z-index; Intro positions these at the
                // origin.
                var splashy = InitializeGraphic(item.Key, null, false, true);
                splashy.ZIndex = item.Value;
                _backgroundItems.Add(splashy);
            }

        }

        /// <summary>
        /// Shuffles the item list, then centers each item in the icon box at its new list position
        /// and records that slot as its LocationIndex and start point.
        /// </summary>
        private void RandomizeLocations()
        {
            // Randomize the order of the items in the list
            _itemSprites.Shuffle(RandomFactory);

            // Set the location of each tool item
            for (var ctr = 0; ctr < _itemSprites.Count; ctr++)
            {
                // You want to place the item in the center of the icon box
                var iconLocX = _iconBoxLocations[ctr].X + _iconBoxes[ctr].Width / 2 - _itemSprites[ctr].TargetGraphic.Width / 2;
                // Centering example: a box at (216, 21), 170 wide and 120 high, holding an item
                // 100 by 60 gives X = 216 + 85 - 50 = 251 and Y = 21 + 60 - 30 = 51.
                var iconLocY = _iconBoxLocations[ctr].Y + _iconBoxes[ctr].Height / 2 - _itemSprites[ctr].TargetGraphic.Height / 2;

                var newPoint = new Point(iconLocX, iconLocY);

                // The slot written here is the box PressMoved tests a wrong item against and the
                // box ForceCorrectItem highlights.
                _itemInitialLocations[ctr] = newPoint;
                _itemSprites[ctr].LocationIndex = ctr;
                _itemSprites[ctr].SetInitialLocation(_itemInitialLocations[ctr]);
            }
        }

        /// <summary>
        /// Resets per-question counters, advances the question and picks the item and hotspot for
        /// it by index, not by shuffled position.
        /// </summary>
        private void ResetQuestion()
        {
            _numTriesItem = 0;
            _numTriesLocation = 0;
            // Clearing force-correct here stops the next question from inheriting the previous
            // question's restricted drop target.
            _forceCorrectLocation = false;

            _currQuestion++;

            // Determines questions throughout
            // Show the current graphic
            // Turn off white ouline for current item's hotspot
            foreach (var item in _itemSprites)
            {
                item.Ungray();
                // Question 1 picks Index 0, question 2 Index 1, and so on in data order, no matter
                // where the shuffle placed the item.
                if (item.Index == _currQuestion - 1)
                {
                    _correctItem = item;
                }
            }

            foreach (var hotspot in _hotspots)
            {
                // The loop stops at the first match; correct hotspots come before distractors in
                // _hotspots, so the match is the item's own hotspot and not the distractor with
                // the same index.
                if (hotspot.Index == _currQuestion - 1)
                {
                    _correctHotspot = hotspot;
                    break;
                }
            }
        }
        #endregion /Prototype Methods
    }
}
