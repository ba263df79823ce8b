/*
 * Runs a drag-and-drop practice sequence: for each entry in the dataset's object list, the player
 * drags an item onto a target area, and distractor areas light up while the item hovers over them.
 * Five numbered states drive it: state 1 loads shared assets and plays the splash, state 2 builds
 * and positions one round's assets and plays its prompts, states 3 and 4 handle a correct or a
 * wrong drop, and state 5 reports scores. The drag callbacks show or hide hotspots during the
 * drag, and the release callback reads that visibility to pick the next state. _targetObjectIndex
 * is the shared cursor through the list, and only the correct state advances it.
 */
namespace Imagine.Activities.FrasesDeLugarPractica
{
    using System.Collections.Generic;
    using QuaviTix;
    using Interface;
    using Interface.Attributes;
    using Interface.Enum;
    using Interface.Event;
    using Interface.Manager;
    using Interface.Media;
    using Interface.Sprites;
    using Interface.Static;
    using QuaviTix.DynamicDataPOCOs;
    using System.Linq;

    [ProductFeature(Product.Espanol)]
    [ActivityVisibility(ReleaseLevel.Common, ReleaseVisibility.Verbose)]
    public partial class FrasesDeLugarPractica : Activity
    {
        #region Dynamic Data

        /// <summary>
        /// Per-dataset content loaded once in the constructor; ObjectDataList holds one entry per
        /// round, and every per-round lookup indexes it with _targetObjectIndex.
        /// </summary>
        private readonly FrasesDeLugarPracticaDatasetData _data;

        #endregion

        #region Variables

        // States
        protected const int ActivityStart = 1;
        /// <summary>
        /// These values match the [State(n)] attributes below, but the state methods pass the
        /// literal numbers to GoToState rather than these constants.
        /// </summary>
        protected const int CreateObjectToPlace = 2;
        protected const int CorrectState = 3;
        protected const int IncorrectState = 4;
        protected const int EndState = 5;

        // Timings
        private const int TimeOutAudioTime = 7500;
        /// <summary>
        /// Milliseconds for every fade; Correct_State also reuses it as its pause before teardown.
        /// </summary>
        private const int FadeTime = 500;

        // BIs
        private IGraphic _border;
        private IGraphic _splash;
        private IGraphic _targetObject;
        /// <summary>
        /// Hotspot for the current round; its Visible flag doubles as the "hovering over the
        /// target" signal that the release handler reads.
        /// </summary>
        private IGraphic _targetArea;
        private IGraphic _backgroundBox;
        /// <summary>
        /// Second copy of the box image, placed at the previous round's box position and faded out
        /// so the old frame disappears while the main box fades in.
        /// </summary>
        private IGraphic _backgroundBox2;

        // Dataset variables
        private readonly List<IGraphic> _distractors;
        /// <summary>
        /// One graphic per object-list entry, created once and reused; the entry for the current
        /// round is revealed when the item is dropped correctly.
        /// </summary>
        private List<IGraphic> _placedObjects;
        private List<IGraphic> _targetBackgrounds;                
        /// <summary>
        /// Second hotspot graphic for rounds where the target is drawn in two pieces; it is only
        /// created and touched while _specialCaseForTargets is true.
        /// </summary>
        private IGraphic _specialCaseGraphic;

        // Background objects
        private readonly Dictionary<string, IGraphic> _backgroundObjects;

        // Audio Clips
        private IAudio _splashAudio;
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _estoesAudio;
        private IAudio _letsgo;
        private IAudio _correctSfx;
        private IAudio _incorrectSfx;
        private IAudio _targetAudio1;
        private IAudio _targetAudio2;
        private IAudio _targetAudio3;
        private IAudio _targetLocationAudio;
        private IAudio _targetLocationAudio2;
        private IAudio _distractorLocationAudio;

        // Rectangle for tracking collisions
        private IRectangleSprite _targetObjectRect;

        // Other variables used to init obj and play specific sound files based on incorrect answers
        private int _targetObjectIndex;
        private int _numOfIncorrectTimes;
        /// <summary>
        /// Index into _distractors of the distractor under the item at release; Incorrect_State
        /// uses it to choose DistractorAudio1, 2 or 3.
        /// </summary>
        private int _incorrectDistractorSelectedIndex;
        /// <summary>
        /// Set after a second wrong drop in a round; it stops hover highlighting and makes the
        /// release handler require a real overlap with the target.
        /// </summary>
        private bool _disableDistractors;

        // Special cases
        private bool _specialCase;
        /// <summary>
        /// Set when the current round's target hotspot has two graphics, so every hotspot check
        /// also tests _specialCaseGraphic.
        /// </summary>
        private bool _specialCaseForTargets;

        // Scoring
        private Dictionary<string, bool> _scoring;

        //test accessors
        protected IGraphic test_targetObject { get { return _targetObject; } }
        protected IGraphic test_targetArea { get { return _targetArea; } }
        protected List<IGraphic> test_distractors { get { return _distractors; } }
        protected int Test_numOfIncorrectTimes { get { return _numOfIncorrectTimes; } }

        #endregion

        #region Constructor

        /// <summary>
        /// Not readonly because state 2 switches it between (400, 90) and (600, 90) each round;
        /// drops that do not score snap the item back here.
        /// </summary>
        private Point _targetObjectStartingLocation = new Point(400, 90);
        private readonly Point _boxLocation = new Point(312, 23);
        /// <summary>
        /// Highlight image position, 5 left of and 6 above the box position.
        /// </summary>
        private readonly Point _boxHiLocation = new Point(307, 17);

        public FrasesDeLugarPractica(ActivityDependencies dependencies)
            : base(dependencies)
        {
            // The dataset number selects which content is loaded.
            _data = new FrasesDeLugarPracticaDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _backgroundObjects = new Dictionary<string, IGraphic>();
            _distractors = new List<IGraphic>();
            _scoring = new Dictionary<string, bool>();
        }
        #endregion

        #region States
        [State(1)]
        public void ActivityStart_State(){
            // Each case runs once per interaction step; the default repeats the current step so
            // the state waits instead of falling off the end.
            switch (StateManager.Interaction){
                case 0:
                    // Init audio components
                    _splashAudio = InitializeAudio("splash");
                    _instruct1 = InitializeAudio("instruct1", AudioType.Narration);
                    _instruct2 = InitializeAudio("instruct2");
                    _correctSfx = InitializeAudio("correctsfx", AudioType.Sfx);
                    _incorrectSfx = InitializeAudio("incorrectsfx", AudioType.Sfx);
                    
                    // Create components for BIs
                    _border = InitializeGraphic("border", (ISprite) null, false);
                    // The box gets a highlight sprite here so CreateObjectToPlace_State can call
                    // Highlight and Unhighlight on it later.
                    _backgroundBox = InitializeGraphic("box", (ISprite) null, false);
                    _backgroundBox.HighlightSprite = InitializeGraphic("boxhi", (ISprite) null, false);
                    _backgroundBox2 = InitializeGraphic("box", (ISprite) null, false);
                    _splash = InitializeGraphic("splash", (ISprite) null, false);
                    _targetObjectRect = InitializeRectangleSprite(new Rect(0, 0, 5, 5), (ISprite) null);
                    _targetObjectRect.CenterRegPoint(false, true);
                    
                    _placedObjects = new List<IGraphic>();
                    _targetBackgrounds = new List<IGraphic>();
                    // Names are numbered from 1, so a list of four objects creates placedObject1
                    // to placedObject4 and objectbackground1 to objectbackground4.
                    for (int i = 0; i < _data.ObjectDataList.Count; i++) { 
                        _placedObjects.Add(InitializeGraphic("placedObject" + (i + 1), (ISprite) null, false));
                        _targetBackgrounds.Add(InitializeGraphic("objectbackground" + (i + 1), (ISprite) null, false));
                    }

                    //Import and init/disable shared background objects
                    foreach (var frasesDeLugarPracticaObjectData in _data.ObjectDataList)
                    {
                        if (frasesDeLugarPracticaObjectData.BackgroundObjects != null)
                        {
                            foreach (var backgroundObject in frasesDeLugarPracticaObjectData.BackgroundObjects)
                            {
                                // Only the first occurrence of a name is created, so its Zindex
                                // comes from the first object that lists it.
                                if(_backgroundObjects.ContainsKey(backgroundObject.Name) == false){
                                    var tempImage = InitializeGraphic(backgroundObject.Name, (ISprite) null, false);
                                    tempImage.ZIndex = backgroundObject.Zindex;
                                    _backgroundObjects.Add(backgroundObject.Name, tempImage);
                                }
                            }
                        }
                    }
                    
                    break;
                case 1:
                    //Disable shared background objects
                    if (_backgroundObjects != null){
                        foreach (var backGroundObject in _backgroundObjects){
                            backGroundObject.Value.Opacity = 0;
                            backGroundObject.Value.Location = Point.Origin;
                        }
                    }

                    // Round backgrounds also start transparent and are faded in one at a time as
                    // rounds begin.
                    foreach (var o in _targetBackgrounds){
                        o.Location = Point.Origin;
                        o.ZIndex = 0;
                        o.Opacity = 0;
                    }
                    foreach (var o in _placedObjects){
                        o.Location = Point.Origin;
                        o.ZIndex = 5;
                        o.Visible = false;
                    }
                    _border.Location = Point.Origin;
                    _border.ZIndex = 9;
                    _backgroundBox.Location = _boxLocation;
                    _backgroundBox.HighlightSprite.Location = _boxHiLocation;
                    _backgroundBox.ZIndex = 1;
                    _backgroundBox2.Location = _boxLocation;
                    _backgroundBox2.ZIndex = 1;
                    // Kept hidden until a later round copies the box position into it and fades it
                    // out.
                    _backgroundBox2.Visible = false;
                    _splash.Location = Point.Origin;
                    // The splash sits above everything else until the first round fades it out.
                    _splash.ZIndex = 10;

                    // The state waits for the splash audio to finish before step 2 moves on to the
                    // first round.
                    StateManager.WaitFor(AudioManager.Play(_splashAudio, false));
                    break;
                case 2:
                    StateManager.GoToState(2);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(2)]
        public void CreateObjectToPlace_State(){
            switch (StateManager.Interaction){
                case 0:
                    // Builds this round's graphics and audio; the handlers must be attached after
                    // this call because it replaces _targetObject with a new graphic.
                    InitializeAssets();
                    _targetObject.PressEnded += TargetObjectOnPressEnded;
                    _targetObject.PressMoved += TargetObjectOnPressMoved;
                    break;
                case 1:
                    // Positions the new graphics from the data; the item's starting point is
                    // settled again below once the box layout for this round is known.
                    SetLocations();
                    
                    //Fade out all background objects
                    foreach (var backGroundObject in _backgroundObjects){
                        // Every shared background fades out, including names this round also
                        // lists; the loop below then fades in the ones this round needs.
                        StateManager.WaitFor(backGroundObject.Value.FadeOut(FadeTime));
                    }

                    //Fade in background objects associated with this object
                    if (_data.ObjectDataList[_targetObjectIndex].BackgroundObjects != null)
                    {
                        foreach (var bgObject in _data.ObjectDataList[_targetObjectIndex].BackgroundObjects)
                        {
                            if (_backgroundObjects.ContainsKey(bgObject.Name))
                            {
                                StateManager.WaitFor(_backgroundObjects[bgObject.Name].FadeIn(FadeTime));
                            }
                        }
                    }

                    // The first round removes the splash; later rounds fade out the previous
                    // round's background and the old box position instead.
                    if (_targetObjectIndex == 0){
                        StateManager.WaitFor(_splash.FadeOut(FadeTime));
                    }
                    else{
                        // Fade out previous object background
                        StateManager.WaitFor(_targetBackgrounds[_targetObjectIndex - 1].FadeOut(FadeTime));
                        // Copies the box's current position, which may still be the previous
                        // round's shifted one, before the box is moved below.
                        _backgroundBox2.Location = _backgroundBox.Location;
                        StateManager.WaitFor(_backgroundBox2.FadeOut(FadeTime));
                    }
                    //Fade in current object background
                    StateManager.WaitFor(_targetBackgrounds[_targetObjectIndex].FadeIn(FadeTime));


                    _backgroundBox.Visible = true;
                    // Opacity is reset so FadeIn starts from fully transparent.
                    _backgroundBox.Opacity = 0;
                    StateManager.WaitFor(_backgroundBox.FadeIn(FadeTime));
                    
                    // Seems the only way to do this since the frame is different
                    if ((_targetObjectIndex == 0 && DataSet == 9) ||
                        (_targetObjectIndex == 1 && DataSet == 12))
                    {
                        // The else branch resets the box to (312, 23) every round, so here X
                        // becomes 312 + 200 = 512, and the item starts at (600, 90) instead of
                        // (400, 90).
                        _backgroundBox.Location = new Point(_backgroundBox.X + 200, _backgroundBox.Y);
                        _targetObjectStartingLocation = new Point(600, 90);
                        _targetObject.Location = _targetObjectStartingLocation;
                    }
                    else
                    {
                        _backgroundBox.Location = _boxLocation;
                        _targetObjectStartingLocation = new Point(400, 90);
                        _targetObject.Location = _targetObjectStartingLocation;
                    }
                    break;
                case 2:
                    if (_targetObjectIndex == 0){
                        StateManager.WaitFor(AudioManager.Play(_instruct1, false));
                        // The splash was faded out in the previous step, so it can now be released
                        // for good.
                        _splash.Dispose();
                    }
                    else{
                        // The previous background has finished fading, so it is hidden outright.
                        _targetBackgrounds[_targetObjectIndex - 1].Visible = false;
                    }
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.Play(_targetAudio1, false));
                    // The box stays highlighted through the first prompt, the 750 ms pause and the
                    // second prompt, and is unhighlighted after that.
                    _backgroundBox.Highlight();
                    break;
                case 4:
                    StateManager.WaitFor(Delay(750));
                    break;
                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_targetAudio2, _targetLocationAudio)));
                    _backgroundBox.Unhighlight();
                    break;
                case 6:
                    // The round now waits for a drag; the drag handlers move the state machine on
                    // to state 3 or 4.
                    EnableUserInput(TimeOutAudioTime);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(3)]
        public void Correct_State() {
            switch (StateManager.Interaction){
                case 0:
                    DisableUserInput();
                    // Clears the second-miss mode so the next round starts with hover highlighting
                    // on again.
                    _disableDistractors = false;
                    // Only a first-try drop scores true; after a miss Incorrect_State has already
                    // stored false for this skill.
                    if (_numOfIncorrectTimes == 0){
                        _scoring[_data.ObjectDataList[_targetObjectIndex].SkillName] = true;
                    }
                    _targetArea.StopBlinking();
                    if (_specialCaseForTargets){
                        _specialCaseGraphic.StopBlinking();
                    }
                    // Any prompt still playing is cut off before the success sound.
                    AudioManager.InterruptAllAudio();
                    StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx));
                    break;
                case 1:
                    // Reset here, after scoring has read it, so the next round starts with zero
                    // misses.
                    _numOfIncorrectTimes = 0;
                    StateManager.WaitFor(Delay(FadeTime));
                    break;
                case 2:
                    // Everything created for this round is released; _distractors is cleared so
                    // InitializeAssets starts from an empty list for the next round.
                    _placedObjects[_targetObjectIndex].Visible = false;
                    _targetArea.Visible = false;
                    _targetObject.Dispose();
                    // Handlers are detached from the disposed item; the next round attaches them
                    // to a newly created one.
                    _targetObject.PressEnded -= TargetObjectOnPressEnded;
                    _targetObject.PressMoved -= TargetObjectOnPressMoved;
                    _targetArea.Dispose();
                    if (_specialCaseForTargets)
                    {
                        _specialCaseGraphic.Visible = false;
                        _specialCaseGraphic.Dispose();
                    }
                    foreach (var frasesDeLugarPracticaDistractor in _distractors){
                        frasesDeLugarPracticaDistractor.Dispose();
                    }
                    _distractors.Clear();
                    break;
                case 3:
                    _targetObjectIndex++;
                    // With four objects, finishing index 3 makes the index 4, which is greater
                    // than 3, so the activity moves to the end state; otherwise the next round is
                    // built.
                    if (_targetObjectIndex > _data.ObjectDataList.Count-1) {
                        StateManager.GoToState(5);
                    } else {
                        StateManager.GoToState(2);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(4)]
        public void Incorrect_State() {
            switch (StateManager.Interaction){
                case 0:
                    DisableUserInput();
                    // Any wrong drop marks the skill false, and Correct_State will not turn it
                    // back to true.
                    _scoring[_data.ObjectDataList[_targetObjectIndex].SkillName] = false;
                    _numOfIncorrectTimes++;
                    AudioManager.InterruptAllAudio();
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx));
                    
                    // The index comes from the release handler; with the special case active it is
                    // always 0, because only the first distractor is ever shown.
                    if (_incorrectDistractorSelectedIndex == 0){
                        _distractorLocationAudio = InitializeAudio(_data.ObjectDataList[_targetObjectIndex].DistractorAudio1);
                    }
                    else if (_incorrectDistractorSelectedIndex == 1){
                        _distractorLocationAudio = InitializeAudio(_data.ObjectDataList[_targetObjectIndex].DistractorAudio2);
                    }
                    else if (_incorrectDistractorSelectedIndex == 2){
                        _distractorLocationAudio = InitializeAudio(_data.ObjectDataList[_targetObjectIndex].DistractorAudio3);
                    }
                    break;
                case 1:
                    // Plays the correction prompt for this round followed by the wrong location's
                    // audio.
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_targetAudio3, _distractorLocationAudio)));
                    break;
                case 2:
                    foreach (var frasesDeLugarPracticaDistractor in _distractors) {
                        frasesDeLugarPracticaDistractor.Visible = false;    
                    }
                    // Drops below the round's z-index of 4 set in SetLocations.
                    _targetObject.ZIndex = 3; //open up the way so its easier to see
                    // The probe returns to the start with the item, so no hotspot stays lit from
                    // the wrong drop.
                    _targetObjectRect.Location = _targetObjectStartingLocation;
                    break;
                case 3:
                    // A value above 1 means this is at least the second wrong drop in the round.
                    if (_numOfIncorrectTimes > 1){
                        _estoesAudio = InitializeAudio("estoes");
                    }
                    break;
                case 4:
                    if (_numOfIncorrectTimes > 1){
                        // From now on hovering lights nothing, the target blinks as a hint, and a
                        // drop off the target simply snaps back, because the distractors hidden
                        // above leave the release handler nothing to report.
                        _disableDistractors = true;
                        _targetArea.StartBlinking();
                        if (_specialCaseForTargets){
                            _specialCaseGraphic.StartBlinking();
                        }
                        // These prompts are not waited for, so input is enabled while they play.
                        AudioManager.PlayInstruction(new AudioSequence(_estoesAudio, _targetLocationAudio2));
                    }
                    else{
                        AudioManager.PlayInstruction(new AudioSequence(_targetAudio2, _targetLocationAudio2));
                    }
                    EnableUserInput(TimeOutAudioTime);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(5)]
        public void End_State() {
            switch (StateManager.Interaction){
                case 0:
                    DisableUserInput();
                    // Hands over one entry per skill name seen in the rounds.
                    SetMasteryScoresData(_scoring);
                    
                    _letsgo = InitializeAudio("letsgo");
                    // The closing instruction must finish before the Next button is offered.
                    StateManager.WaitFor(AudioManager.Play(_instruct2, false));
                    break;
                case 1:
                    AudioManager.PlayInstruction(_letsgo);
                    NavBar.EnableButton(NavBarButton.Next);
                    NavBar.StartFlashing(NavBarButton.Next);
                    NavBar.LegacyShow(false, false);
                    EnableUserInput(TimeOutAudioTime);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region Private Classes and Methods

        /*---- Callback from release event -----*/
        private void TargetObjectOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            // A drop counts as correct while the hover highlight on the target is showing, or,
            // once distractors are disabled after two misses, only when the drag rectangle
            // actually overlaps the target area or its second graphic. The highlight state set by the drag handler
            // decides the result, not the drop point itself.
            if ((_targetArea.Visible && _disableDistractors == false)
                || ((_targetObjectRect.IsCollidingWith(_targetArea)
                     || (_specialCaseForTargets && _targetObjectRect.IsCollidingWith(_specialCaseGraphic)))
                    && _disableDistractors))
            {
                // The placed copy is drawn one z-level above the hotspot so it shows on top of it.
                _placedObjects[_targetObjectIndex].Visible = true;
                _targetObject.Visible = false;
                _placedObjects[_targetObjectIndex].ZIndex = _targetArea.ZIndex + 1;
                // Execution continues to the reset lines below, which only move the now-hidden
                // item and the probe back to the start.
                StateManager.GoToState(3);
            }
            else
            {
                // The first visible distractor is taken as the wrong choice; the drag handler
                // keeps at most one visible.
                for (var i = 0; i < _distractors.Count; i++)
                {
                    if (_distractors[i].Visible){
                        _incorrectDistractorSelectedIndex = i;
                        // The item snaps back to the start before the wrong-drop state begins.
                        _targetObject.Location = _targetObjectStartingLocation;
                        StateManager.GoToState(4);
                        return;
                    }
                }
            }
            // Reached after a correct drop or when nothing was highlighted; in the second case
            // this alone snaps the item back and the round goes on.
            _targetObject.Location = _targetObjectStartingLocation;
            _targetObjectRect.Location = _targetObjectStartingLocation;
        }

        /*---- Callback from drag event -----*/
        private void TargetObjectOnPressMoved(object sender, PressEventArgs pressEventArgs)
        {
            // The item's current position comes from the sender, so events from anything other
            // than a graphic are ignored.
            var target = sender as IGraphic;

            if (target == null)
            {
                return;
            }

            // Collision code for tracking mouse
            _targetObjectRect.Location = target.Location;
            // After two misses no highlighting happens, which leaves the target's visibility to
            // its blinking.
            if (!_disableDistractors)
            {
                if (_targetObjectRect.IsCollidingWith(_targetArea) || 
                    (_specialCaseForTargets && _targetObjectRect.IsCollidingWith(_specialCaseGraphic)))
                {
                    // Over the target: the target lights up and every distractor is hidden, so the
                    // release handler scores this drop as correct.
                    _targetArea.Visible = true;
                    if (_specialCaseForTargets){
                        _specialCaseGraphic.Visible = true;
                    }
                    foreach (var frasesDeLugarPracticaDistractor in _distractors){
                        frasesDeLugarPracticaDistractor.Visible = false;
                    }
                }
                else
                {
                    _targetArea.Visible = false;
                    if (_specialCaseForTargets)
                    {
                        _specialCaseGraphic.Visible = false;
                    }
                    if (_specialCase)
                    {
                        // Both of the first two distractors light the same highlight,
                        // distractors[0], so this branch needs at least two distractors.
                        if (_targetObjectRect.IsCollidingWith(_distractors[0]) ||
                            _targetObjectRect.IsCollidingWith(_distractors[1]))
                        {
                            _distractors[0].Visible = true;
                        }
                        else
                        {
                            _distractors[0].Visible = false;
                        }
                    }
                    else
                    {
                        // Each distractor is tested in turn; a hit hides all of them and shows
                        // that one, so when two overlap the probe the later one in the list stays
                        // lit.
                        foreach (var frasesDeLugarPracticaDistractor in _distractors)
                        {
                            if (_targetObjectRect.IsCollidingWith(frasesDeLugarPracticaDistractor))
                            {
                                foreach (var frasesDeLugarPracticaDistractor2 in _distractors)
                                {
                                    frasesDeLugarPracticaDistractor2.Visible = false;
                                }
                                frasesDeLugarPracticaDistractor.Visible = true;
                            }
                            else
                            {
                                frasesDeLugarPracticaDistractor.Visible = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Releases the graphics that live for the whole activity; the per-round ones are released
        /// at the end of each round in Correct_State.
        /// </summary>
        public override void OnLetsGoButton()
        {
            _targetObjectRect.Dispose();
            _border.Dispose();
            foreach (var backGroundObject in _backgroundObjects)
            {
                backGroundObject.Value.Dispose();
            }
            _backgroundBox.HighlightSprite.Dispose();
            _backgroundBox.Dispose();
            _backgroundBox2.Dispose();
            _targetBackgrounds.ForEach(o => o.Dispose());
            _placedObjects.ForEach(o => o.Dispose());
            base.OnLetsGoButton();
        }

        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e){
            // Matches by audio name, and only while input is enabled, so the box flashes only for
            // plays of the second target prompt that start while a drop can be made.
            if (_targetAudio2 != null && e.Audio.AudioName == _targetAudio2.AudioName && UserInput.IsEnabled){
                _backgroundBox.StartFlashing();
            }
            base.AudioManager_AudioStarted(sender, e);
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e){
            // Uses the same conditions as the start handler, so a flash started there is stopped
            // here.
            if (_targetAudio2 != null && e.Audio.AudioName == _targetAudio2.AudioName && UserInput.IsEnabled){
                _backgroundBox.StopFlashing();
            }
            base.AudioManager_AudioStopped(sender, e);
        }

        /*----- Setup Things -----*/
        private void SetLocations(){
            // Called once per round after InitializeAssets, because every graphic it positions was
            // just created.
            _targetObject.CenterRegPoint(false, true);
            _targetObject.Location = _targetObjectStartingLocation;
            _targetObject.ZIndex = 4;
            _targetObject.Enable();
            _targetObject.Dragging.IsEnabled = true;
            // The probe starts at the same point as the item, so no hotspot is hit before the
            // first drag move.
            _targetObjectRect.Location = _targetObjectStartingLocation;
            
            _targetArea.Location = new Point(_data.ObjectDataList[_targetObjectIndex].TargetLocationX, _data.ObjectDataList[_targetObjectIndex].TargetLocationY);
            _targetArea.ZIndex = _data.ObjectDataList[_targetObjectIndex].TargetHotspotGraphicZIndex;
            // The hotspot starts hidden; the drag handler shows it only while the item hovers over
            // it.
            _targetArea.Visible = false;
            _targetArea.CenterRegPoint(true, true);
            if (_specialCaseForTargets){
                // The second target graphic's position comes from a table keyed by dataset, not
                // from the round's object data.
                _specialCaseGraphic.Location = FrasesDeLugarPracticaDataProvider.SpecialCaseGraphicLocations(DataSet);
                _specialCaseGraphic.ZIndex = _data.ObjectDataList[_targetObjectIndex].TargetHotspotGraphicZIndex;
                _specialCaseGraphic.Visible = false;
                _specialCaseGraphic.CenterRegPoint(true, true);
            }

            // _distractors holds one to three entries, and slot i takes the X, Y and z-index
            // fields numbered i + 1.
            for (var i = 0; i < _distractors.Count; i++){
                if (i == 0){
                    _distractors[i].Location = new Point(_data.ObjectDataList[_targetObjectIndex].DistractorLocationX1,
                        _data.ObjectDataList[_targetObjectIndex].DistractorLocationY1);
                    _distractors[i].ZIndex = _data.ObjectDataList[_targetObjectIndex].DistractorGraphicZIndex1;
                }
                else if (i == 1){
                    _distractors[i].Location = new Point(_data.ObjectDataList[_targetObjectIndex].DistractorLocationX2,
                        _data.ObjectDataList[_targetObjectIndex].DistractorLocationY2);
                    _distractors[i].ZIndex = _data.ObjectDataList[_targetObjectIndex].DistractorGraphicZIndex2;
                }
                else if (i == 2){
                    _distractors[i].Location = new Point(_data.ObjectDataList[_targetObjectIndex].DistractorLocationX3,
                        _data.ObjectDataList[_targetObjectIndex].DistractorLocationY3);
                    _distractors[i].ZIndex = _data.ObjectDataList[_targetObjectIndex].DistractorGraphicZIndex3;
                }
                // Distractors act only as hover highlights, so each starts hidden.
                _distractors[i].Visible = false;
                _distractors[i].CenterRegPoint(true, true);
            }
        }

        private void InitializeAssets(){
            // Special case where two distractors share one highlight
            if (DataSet == 11 && _targetObjectIndex == 3)
            {
                _specialCase = true;
            }

            // Datasets 5 to 8 have target hotspots with 2 graphics
            if (_targetObjectIndex == 3)
            {
                if (DataSet == 5 || DataSet == 6 || DataSet == 7 || DataSet == 8)
                {
                    _specialCaseForTargets = true;
                    // The second piece uses the hotspot graphic's name with "1" appended.
                    _specialCaseGraphic = InitializeGraphic(_data.ObjectDataList[_targetObjectIndex].TargetHotspotGraphic + "1", (ISprite) null, false);
                }
                else
                {
                    _specialCaseForTargets = false;
                }
            }
            else
            {
                _specialCaseForTargets = false;
            }
            _targetArea = InitializeGraphic(_data.ObjectDataList[_targetObjectIndex].TargetHotspotGraphic, (ISprite) null, false);

            // The first distractor is always added; the second and third only when their names are
            // non-empty, so the list holds one to three entries.
            _distractors.Add(InitializeGraphic(_data.ObjectDataList[_targetObjectIndex].DistractorGraphic1, (ISprite) null, false));
            if (!string.IsNullOrEmpty(_data.ObjectDataList[_targetObjectIndex].DistractorGraphic2))
            {
                _distractors.Add(InitializeGraphic(_data.ObjectDataList[_targetObjectIndex].DistractorGraphic2, (ISprite) null, false));
            }
            if (!string.IsNullOrEmpty(_data.ObjectDataList[_targetObjectIndex].DistractorGraphic3))
            {
                _distractors.Add(InitializeGraphic(_data.ObjectDataList[_targetObjectIndex].DistractorGraphic3, (ISprite) null, false));
            }

            _targetObject = InitializeGraphic(_data.ObjectDataList[_targetObjectIndex].TargetItem, (ISprite) null, false);

            // Prompt names are numbered from 1, so round index 0 loads instruct1target1,
            // instruct2target1 and instruct3target1.
            _targetAudio1 = InitializeAudio("instruct1target" + (_targetObjectIndex + 1));
            _targetAudio2 = InitializeAudio("instruct2target" + (_targetObjectIndex + 1));
            _targetAudio3 = InitializeAudio("instruct3target" + (_targetObjectIndex + 1));
            _targetLocationAudio = InitializeAudio(_data.ObjectDataList[_targetObjectIndex].TargetHotspotAudio);
            // The alternate location audio, used for the prompts after a wrong drop, is the
            // hotspot audio name with "_b" appended.
            _targetLocationAudio2 = InitializeAudio(_data.ObjectDataList[_targetObjectIndex].TargetHotspotAudio + "_b");
        }

        #endregion
    }
}
