/*
 * Runs a rhyme introduction activity as a chain of numbered states, each of which switches on
 * StateManager.Interaction. State 1 loads and places the assets. States 2 and 3 show three icons,
 * first one at a time in a single frame and then side by side in three frames. State 4 swaps to a
 * scene with three highlighted rollover regions, and state 5 lets the student press each one. The
 * shared counter _timesThrough indexes icons, rollovers and audio clips in step, and _passPrefix
 * picks which asset set is loaded. OnMoveOnButton advances the prefix to the next pass and
 * restarts at state 1, while the AudioManager callbacks drive the splash screen, flashing and nav
 * bar highlights as named clips start and stop.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Enum;
using Imagine.Interface.Media;
using Imagine.Interface.Layout;
using QuaviTix;
using QuaviTix.Effects;
using Imagine.Interface.Static;


namespace Imagine.Activities.IntroductionToRhyme
{
    [ActivityVisibility(ReleaseLevel.BETA, ReleaseVisibility.ENABLED)]
    [ProductFeature(Product.EVERYDAY_READER)]
    public class IntroductionToRhyme : Activity
    {
        /// <summary>
        /// Top-left position of the lone frame used in state 2; icons are centered in it by adding
        /// half its width and height.
        /// </summary>
        private const int SINGLE_FRAME_X = 300;
        private const int SINGLE_FRAME_Y = 99;
        /// <summary>
        /// Left edge and top of the first of the three frames in state 3; each later frame sits 230
        /// further right, so the frames land at x = 65, 295 and 525.
        /// </summary>
        private const int MULTI_FRAME_X = 65;
        private const int MULTI_FRAME_Y = 99;
        /// <summary>
        /// Pass prefixes prepended to asset names, e.g. "l1" + "icon1" loads "l1icon1";
        /// GetRolloverLocations matches the same strings as literals, so both places have to change
        /// together.
        /// </summary>
        private const string PRE_L1 = "l1";
        private const string PRE_L21 = "l2.1";
        private const string PRE_L22 = "l2.2";

        /// <summary>
        /// State numbers used by the State attributes and GoToState calls; state 1 is referred to
        /// by its literal number.
        /// </summary>
        private const int OneFrame = 2;
        private const int ThreeFrames = 3;
        private const int Rollovers = 4;
        private const int ClickRollovers = 5;

        #region Graphics

        /// <summary>
        /// Three entries each, indexed by _timesThrough; entry i of _sIcons, _sRollovers and
        /// _audios belong to the same item.
        /// </summary>
        List<IGraphic> _sIcons                          = null;
        List<IGraphic> _sRollovers                      = null;
        /// <summary>
        /// Three separate wood frames for state 3, loaded from the same asset name as _sOneBox.
        /// </summary>
        List<IGraphic> _sThreeBox                       = null;
        IGraphic _sBackground                           = null;
        /// <summary>
        /// Scene shown behind the rollovers from state 4 on; it is loaded per pass and disposed in
        /// OnMoveOnButton.
        /// </summary>
        IGraphic _sSceneBackground                      = null;
        IGraphic _sOneBox                               = null;

        #endregion



        #region Audio

        /// <summary>
        /// Title shown only while Instruct1 plays; the audio callbacks set it to null after
        /// disposing it, so the stop handler acts only once.
        /// </summary>
        IGraphic _splashScreen                          = null;

        /// <summary>
        /// Four clips, one per item plus an ending clip at index 3, which is what plays whenever
        /// _timesThrough has counted up to 3.
        /// </summary>
        List<IAudio> _audios                            = null;
        /// <summary>
        /// Clip of the most recently pressed rollover; state 5 replays it before Instruct11.
        /// </summary>
        IAudio _clickedAudio                            = null;
        IAudio _bgMusic                                 = null;
        IAudio _bloop                                   = null;
        IAudio _instruct1, _instruct2, _instruct4, _instruct6, _instruct7, _instruct8, _instruct9;
        /// <summary>
        /// Two-part instruction built in state 3 from Instruct10 and Instruct10b.
        /// </summary>
        AudioSequence _instruct10;
        IAudio _instruct11;

        #endregion
        
        /// <summary>
        /// Index shared by states 2 to 5; each loop counts it from 0 up to 3, and the value 3 left
        /// behind selects the ending clip.
        /// </summary>
        int _timesThrough;
        /// <summary>
        /// Asset set for the current pass; Init picks l1 or l2.1 and OnMoveOnButton advances it.
        /// </summary>
        string _passPrefix;

        /// <summary>
        /// Returns the live rollover list, not a copy, so callers see the disposal and clearing
        /// done in OnMoveOnButton.
        /// </summary>
        protected List<IGraphic> test_sRollovers {
            get { return _sRollovers; }
        }







        public IntroductionToRhyme(ActivityDependencies dependencies) : base(dependencies) {}

        /// <summary>
        /// Resets the counter and picks the first pass: students whose first language is not
        /// English start on l1, while English speakers go straight to l2.1.
        /// </summary>
        protected override void Init()
        {
            _timesThrough = 0;
            if (Student.L1 != Language.ENGLISH) {
                _passPrefix = PRE_L1;
            }
            else {
                _passPrefix = PRE_L21;
            }
        }




        #region States

        [State(1)]
        public void State1_Introduction() {
            // Interaction 0 loads every asset of the pass before anything is shown, so later
            // states and OnMoveOnButton can rely on these fields being set.
            switch (StateManager.Interaction) {
                case 0:
                    DisableUserInput();

                    // Music and the bloop sound are loaded as sound effects rather than as
                    // narration.
                    _bgMusic        = InitializeAudio("bgMusic",        AudioType.SFX);
                    _bloop          = InitializeAudio("bloop",          AudioType.SFX);

                    _instruct1      = InitializeAudio("Instruct1");
                    _instruct2      = InitializeAudio("Instruct2");

                    _sBackground    = InitializeGraphic("background");
                    _splashScreen   = InitializeGraphic("ITR_title");

                    _sOneBox        = InitializeGraphic("WoodFrame");

                    _sThreeBox = new List<IGraphic>() { InitializeGraphic("WoodFrame"),
                                                        InitializeGraphic("WoodFrame"), 
                                                        InitializeGraphic("WoodFrame")
                    };

                    // Scene, icons, rollovers and clips all take the pass prefix, so re-entering
                    // state 1 after OnMoveOnButton loads a different set.
                    _sSceneBackground = InitializeGraphic(_passPrefix + "SceneBg");

                    _sIcons = new List<IGraphic>() { InitializeGraphic(_passPrefix + "icon1"), 
                                                     InitializeGraphic(_passPrefix + "icon2"), 
                                                     InitializeGraphic(_passPrefix + "icon3") 
                    };

                    // The true argument is passed only for the rollovers, which are the graphics
                    // later enabled and highlighted.
                    _sRollovers = new List<IGraphic>() { InitializeGraphic(_passPrefix + "ro1",true), 
                                                                    InitializeGraphic(_passPrefix + "ro2",true), 
                                                                    InitializeGraphic(_passPrefix + "ro3",true)
                    };

                    // Clips for the l1 pass load as EXTERNAL and those for every other pass as
                    // NARRATION; the fourth entry is the ending clip.
                    _audios = new List<IAudio>() { InitializeAudio(_passPrefix + "audio1", (_passPrefix == PRE_L1) ? AudioType.EXTERNAL : AudioType.NARRATION),
                                                   InitializeAudio(_passPrefix + "audio2", (_passPrefix == PRE_L1) ? AudioType.EXTERNAL : AudioType.NARRATION),
                                                   InitializeAudio(_passPrefix + "audio3", (_passPrefix == PRE_L1) ? AudioType.EXTERNAL : AudioType.NARRATION),
                                                   InitializeAudio(_passPrefix + "audioEnding", (_passPrefix == PRE_L1) ? AudioType.EXTERNAL : AudioType.NARRATION)
                    };

                    // Each rollover carries its clip in Vars under "IAudio" and the Pressed
                    // handler in state 5 reads it back, which pairs rollover i with clip i.
                    for (int i=0; i<_sRollovers.Count; i++) {
                        _sRollovers[i].Vars["IAudio"] = _audios[i];
                    }
                break;
                case 1:
                    // Only when the first language is French are the icons resized, via ResizeTo
                    // with .5, before they appear.
                    if (Student.L1 == Language.FRENCH) {
                        foreach (IGraphic icon in _sIcons) {
                            icon.ResizeTo(.5, 0, EaseType.LINEAR_EASE, 0, true);
                        }
                    }

                    _sBackground.Location = new Point(0,0);

                    AudioManager.PlaySfx(_bgMusic, 1.0F);

                    // Instruct1 starting and stopping also shows and removes the splash screen
                    // through the AudioStarted and AudioStopped callbacks.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));
                break;
                case 2:
                    // The single frame is placed only after Instruct1 has finished.
                    _sOneBox.Location = new Point(SINGLE_FRAME_X,SINGLE_FRAME_Y);
                    
                    StateManager.GoToState(OneFrame);
                break;
                default:
                    StateManager.RepeatInteraction();
                break;
            }
        }



        [State(OneFrame)]
        public void State2_OneFrame() {
            switch (StateManager.Interaction) {
                case 0:
                    // Centering the registration point makes Location the icon's center, so the
                    // frame midpoint set next centers it; e.g. with the frame at (300, 99), a
                    // width of 200 and a height of 150 would give (400, 174).
                    _sIcons[_timesThrough].CenterRegPoint();
                    _sIcons[_timesThrough].Location = new Point(_sOneBox.Location.X + _sOneBox.Width/2,_sOneBox.Location.Y + _sOneBox.Height/2);
                    StateManager.WaitFor(AudioManager.Play(_bloop));
                break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_audios[_timesThrough]));
                break;
                case 2:
                    // Keeps the icon on screen for Delay(2000) after its clip ends, before it is
                    // moved away.
                    StateManager.WaitFor(Delay(2000));
                break;
                case 3:
                    // The icon is moved offscreen rather than disposed, because state 3 places the
                    // same three icons again.
                    _sIcons[_timesThrough].Location = SpriteConstants.OffscreenLocation;

                    _timesThrough++;

                    // After the third icon the counter returns to 0 so that state 3 starts from
                    // the first icon; otherwise the loop goes back to interaction 0 for the next
                    // icon.
                    if (_timesThrough >= 3) {
                        _timesThrough = 0;
                        StateManager.GoToState(ThreeFrames);
                    }
                    else {
                        StateManager.GoToInteraction(0);
                    }
                break;
                default:
                    StateManager.RepeatInteraction();
                break;
            }
        }




        [State(ThreeFrames)]
        public void State3_ThreeFrames() {
            switch(StateManager.Interaction) {
                case 0:
                    // Loads this state's instructions on entry; both Instruct10 parts are marked
                    // NO_USER_CONTROL.
                    _instruct4      = InitializeAudio("Instruct4");
                    _instruct10     = InitializeAudioSequence(InitializeAudio("Instruct10", AudioType.INSTRUCTION, AudioRequirement.NO_USER_CONTROL),
                                                              InitializeAudio("Instruct10b", AudioType.INSTRUCTION, AudioRequirement.NO_USER_CONTROL));
                break;
                case 1:
                    // The single frame is hidden, not disposed, because its Width and Height still
                    // size the icon offsets below.
                    _sOneBox.Visible = false;
                
                    // Frame i goes to x = 65 + i*230 at y = 99.
                    for (int i=0; i<_sThreeBox.Count; i++) {
                        _sThreeBox[i].Location = new Point(MULTI_FRAME_X + i*230,MULTI_FRAME_Y);
                    }
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2));
                break;
                case 2:
                    // Centers icon i in frame i using the single frame's size, e.g. i = 1 gives x
                    // = 65 + 230 + width/2; this relies on every wood frame sharing one size, as
                    // they all load from the same asset.
                    _sIcons[_timesThrough].Location = new Point(MULTI_FRAME_X + _timesThrough*230 + _sOneBox.Width/2,MULTI_FRAME_Y + _sOneBox.Height/2);
                    StateManager.WaitFor(AudioManager.Play(_bloop));
                break;
                case 3:
                    StateManager.WaitFor(AudioManager.Play(_audios[_timesThrough]));
                break;
                case 4:
                    StateManager.WaitFor(Delay(1000));
                break;
                case 5:
                    // Jumps back to interaction 2 for icons 0, 1 and 2; once the count reaches 3
                    // no jump is made, and _timesThrough is left at 3.
                    _timesThrough++;
                    if (_timesThrough < 3) {
                        StateManager.GoToInteraction(2);
                    }
                break;
                case 6:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct10));
                break;
                case 7:
                    // With _timesThrough at 3, this plays _audios[3], the ending clip, after
                    // Instruct10.
                    StateManager.WaitFor(AudioManager.Play(_audios[_timesThrough]));
                break;
                case 8:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4));
                break;
                case 9:
                    // _timesThrough is not reset here; state 4 resets it in interaction 1.
                    StateManager.GoToState(Rollovers);
                break;
                default:
                    StateManager.RepeatInteraction();
                break;
            }
        }



        [State(Rollovers)]
        public void State4_Rollovers() {
            switch(StateManager.Interaction) {
                case 0:
                    _instruct6      = InitializeAudio("Instruct6");
                    _instruct11     = InitializeAudio("Instruct11");
                break;
                case 1:
                    // Disposes the first part's background, frames and icons and clears _sIcons,
                    // so from here on only the rollovers and scene background remain for
                    // OnMoveOnButton to dispose.
                    _sBackground.Dispose();
                    _sOneBox.Dispose();
                    foreach (var sThreeBox in _sThreeBox) {
                        sThreeBox.Dispose();
                    }
                    foreach (var icon in _sIcons) {
                        icon.Dispose();
                    }
                    _sIcons.Clear();                    

                    _sSceneBackground.Location = Point.Origin;

                    // Positions depend on the pass, the first language and DataSet; locs has to
                    // hold at least three points, in the same order as _sRollovers.
                    Point[] locs = GetRolloverLocations();
                    for (int i=0; i<_sRollovers.Count; i++) {
                        _sRollovers[i].Location = locs[i];
                        // The tint set here is what Highlight shows, both in the walk-through
                        // below and when a rollover is pressed in state 5.
                        _sRollovers[i].HighlightEffect = new TintEffect { TintColor = new Color(26, 64, 255) };
                    }

                    _timesThrough = 0;
                break;
                case 2:
                    ((IHighlightable) _sRollovers[_timesThrough]).Highlight();
                    StateManager.WaitFor(AudioManager.Play(_audios[_timesThrough]));
                break;
                case 3:
                    StateManager.WaitFor(Delay(500));
                break;
                case 4:
                    ((IHighlightable) _sRollovers[_timesThrough]).Unhighlight();

                    _timesThrough++;
                    // This is the same 0-to-3 loop as in state 3; leaving the counter at 3 makes
                    // interaction 6 play the ending clip after Instruct11.
                    if (_timesThrough < 3) {
                        StateManager.GoToInteraction(2);
                    }
                break;
                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct11));
                break;
                case 6:
                    StateManager.WaitFor(AudioManager.Play(_audios[_timesThrough]));
                break;
                case 7:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct6));
                break;
                case 8:
                    StateManager.GoToState(ClickRollovers);
                break;
                default:
                    StateManager.RepeatInteraction();
                break;
            }
        }



        [State(ClickRollovers)]
        public void State5_ClickRollovers() {
            switch(StateManager.Interaction) {
                case 0:
                    // Instruct9 gets its own Started and Stopped handlers for the Next button,
                    // while Instruct7 and Instruct8 are matched by name in the AudioManager
                    // callbacks.
                    _instruct7      = InitializeAudio("Instruct7");
                    _instruct8      = InitializeAudio("Instruct8");
                    _instruct9      = InitializeAudio("Instruct9");
                    _instruct9.Started += this._instruct9_Started;
                    _instruct9.Stopped += this._instruct9_Stopped;
                break;
                case 1:
                    // Every rollover starts unclicked; interaction 4 checks this flag on all
                    // three.
                    foreach (var rollover in _sRollovers) {
                        rollover.Vars["Clicked"] = false;
                        rollover.Enable();

                        // The handlers use sender instead of the loop variable, so one handler
                        // body serves each rollover: pressing highlights it and releasing removes
                        // the highlight.
                        rollover.PressBegan += (sender, args) => {
                            var snd = sender as IGraphic;
                            if (snd == null) return;
                            snd.Highlight();
                        };

                        rollover.PressEnded += (sender, args) => {
                            var snd = sender as IGraphic;
                            if (snd == null) return;
                            snd.Unhighlight();
                        };

                        // A completed press marks the rollover as clicked, remembers and plays its
                        // clip, and jumps to interaction 3, leaving the waiting loop in
                        // interaction 2.
                        rollover.Pressed    += (sender, args) => {
                            var snd = sender as IGraphic;
                            if (snd == null) return;

                            snd.Vars["Clicked"] = true;

                            _clickedAudio = (IAudio) snd.Vars["IAudio"];
                            AudioManager.Play(_clickedAudio);

                            StateManager.GoToInteraction(3);
                        };
                    }

                    // Instruct7 is started without WaitFor, so input opens while it plays; the
                    // AudioStarted callback makes the rollovers flash for its length.
                    AudioManager.PlayInstruction(_instruct7);
                    EnableUserInput(15000);
        
                break;
                case 2:
                    // Keeps repeating here until a Pressed handler moves the state to interaction
                    // 3.
                    StateManager.RepeatInteraction();
                break;
                // Interaction 3 does nothing itself; interaction 4 then checks whether every
                // rollover has been pressed.
                case 3:
                break;
                case 4:
                    // Any rollover still unclicked sends the loop back to wait for more presses;
                    // once all three are clicked, input is disabled.
                    if (!_sRollovers.All(rollover => (bool) rollover.Vars["Clicked"])) {
                        StateManager.GoToInteraction(2);
                    }
                    else {
                        DisableUserInput();
                    }
                break;
                case 5:
                    // The rollovers stop responding before the closing audio plays.
                    foreach (var rollover in _sRollovers) {
                        rollover.Disable();
                    }
            
                    // The l2.2 pass calls EnableButton on Next and every other pass calls it on
                    // REWIND, both with false; these are the buttons that Instruct9 and Instruct8
                    // later highlight.
                    if (_passPrefix == PRE_L22) {
                        NavBar.EnableButton(NavBarButton.Next, false);
                    }
                    else {
                        NavBar.EnableButton(NavBarButton.REWIND, false);
                    }
                    NavBar.LegacyShow(false);

                    // Replays the last pressed clip followed by Instruct11, and registers
                    // Instruct11 as the last instruction.
                    var sequence = InitializeAudioSequence(_clickedAudio, _instruct11);
                    StateManager.WaitFor(AudioManager.Play(sequence));

                    AudioManager.SetLastInstruction(_instruct11);
                break;
                case 6:
                    // _timesThrough is still 3 from state 4, so this plays the ending clip again.
                    StateManager.WaitFor(AudioManager.Play(_audios[_timesThrough]));
                break;
                case 7:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct6));
                break;
                case 8:
                    // Input is opened again, and the closing instruction is played without
                    // waiting: Instruct9 on l2.2, whose handlers highlight Next, and Instruct8
                    // otherwise, whose name check in the callbacks highlights REWIND.
                    EnableUserInput(15000);

                    if (_passPrefix == PRE_L22) {
                        AudioManager.PlayInstruction(_instruct9);
                    }
                    else {
                        AudioManager.PlayInstruction(_instruct8);
                    }
                break;            
                default:
                    StateManager.RepeatInteraction();
                break;
            }
        }
        
        #endregion





        /// <summary>
        /// Chooses the three rollover positions by pass and then by DataSet, with the l1 pass also
        /// switching on the student's first language. When DataSet is not 1 to 5, or the prefix
        /// matches none of the three labels, res stays null and null is returned, since those
        /// switches have no default.
        /// </summary>
        Point[] GetRolloverLocations() {
            Point[] res = null;
            switch (_passPrefix) {
                #region L1
                case "l1":
                    switch (Student.L1) {
                        #region Korean
                        case Language.KOREAN:
                            switch (DataSet) {
                                case 1:
                                    res = new Point[] { new Point(400,12), new Point(37,185), new Point(361,286) };
                                break;
                                case 2:
                                    res = new Point[] { new Point(115,245), new Point(450,400), new Point(352,144) };
                                break;
                                case 3:
                                    res = new Point[] { new Point(28,179), new Point(462,445), new Point(114,555) };
                                break;
                                case 4:
                                    res = new Point[] { new Point(0,73), new Point(622,226), new Point(570,239) };
                                break;
                                case 5:
                                    res = new Point[] { new Point(374,24), new Point(344,163), new Point(65,278) };
                                break;
                            }
                        break;
                        #endregion
                        #region Mandarin
                        case Language.MANDARIN:
                            switch (DataSet) {
                                case 1:
                                    res = new Point[] { new Point(208,461), new Point(193,130), new Point(364,39) };
                                break;
                                case 2:
                                    res = new Point[] { new Point(71,292), new Point(18,0), new Point(356,98) };
                                break;
                                case 3:
                                    res = new Point[] { new Point(466,296), new Point(91,67), new Point(492,138) };
                                break;
                                case 4:
                                    res = new Point[] { new Point(229,58), new Point(0,387), new Point(280,75) };
                                break;
                                case 5:
                                    res = new Point[] { new Point(477,276), new Point(170,28), new Point(43,328) };
                                break;
                            }
                        break;
                        #endregion
                        #region Spanish
                        case Language.SPANISH:
                            switch (DataSet) {
                                case 1:
                                    res = new Point[] { new Point(0,0), new Point(0,0), new Point(0,0) };
                                break;
                                case 2:
                                    res = new Point[] { new Point(0,0), new Point(0,0), new Point(0,0) };
                                break;
                                case 3:
                                    res = new Point[] { new Point(183,378), new Point(0,190), new Point(238,57) };
                                break;
                                case 4:
                                    res = new Point[] { new Point(0,0), new Point(0,0), new Point(0,0) };
                                break;
                                case 5:
                                    res = new Point[] { new Point(0,0), new Point(0,0), new Point(0,0) };
                                break;
                            }
                        break;
                        #endregion
                        #region English
                        case Language.ENGLISH:
                            switch (DataSet) {
                                case 1:
                                    res = new Point[] { new Point(1,10), new Point(131,62), new Point(73,130) };
                                break;
                                case 2:
                                    res = new Point[] { new Point(17,11), new Point(136,144), new Point(561,63) };
                                break;
                                case 3:
                                    res = new Point[] { new Point(0,243), new Point(592,3), new Point(383,154) };
                                break;
                                case 4:
                                    res = new Point[] { new Point(96,22), new Point(9,156), new Point(310,0) };
                                break;
                                case 5:
                                    res = new Point[] { new Point(145,30), new Point(554,281), new Point(142,21) };
                                break;
                            }
                        break;

                            #endregion
                        #region Canadian French
                        case Language.FRENCH_CAN:
                            switch (DataSet) {
                                case 1:
                                    res = new Point[] { new Point(421,239), new Point(464,14), new Point(136,229) };
                                break;
                                case 2:
                                    res = new Point[] { new Point(0,0), new Point(0,0), new Point(0,0) };
                                break;
                                case 3:
                                    res = new Point[] { new Point(0,0), new Point(0,0), new Point(0,0) };
                                break;
                                case 4:
                                    res = new Point[] { new Point(0,0), new Point(0,0), new Point(0,0) };
                                break;
                                case 5:
                                    res = new Point[] { new Point(0,0), new Point(0,0), new Point(0,0) };
                                break;
                            }
                        break;

                        #endregion
                        // Any first language not listed above gets this default array rather than
                        // null.
                        default:
                            res = new Point[] { new Point(0,0), new Point(0,0), new Point(0,0) };
                        break;
                    }
                break;
                #endregion
                #region L2.1
                // The l2.1 and l2.2 passes use the same positions for every language and switch
                // only on DataSet.
                case "l2.1":
                    switch (DataSet) {
                        case 1:
                            res = new Point[] { new Point(286,119), new Point(132,17), new Point(90,475) };
                        break;
                        case 2:
                            res = new Point[] { new Point(258,352), new Point(198,18), new Point(305,344) };
                        break;
                        case 3:
                            res = new Point[] { new Point(104,33), new Point(255,266), new Point(105,218) };
                        break;
                        case 4:
                            res = new Point[] { new Point(112,194), new Point(189,124), new Point(0,0) };
                        break;
                        case 5:
                            res = new Point[] { new Point(68,274), new Point(215,33), new Point(331,275) };
                        break;
                    }
                break;
                #endregion
                #region L2.2
                case "l2.2":
                    switch (DataSet) {
                        case 1:
                            res = new Point[] { new Point(182,86), new Point(210,180), new Point(56,10) };
                        break;
                        case 2:
                            res = new Point[] { new Point(154,74), new Point(181,401), new Point(0,237) };
                        break;
                        case 3:
                            res = new Point[] { new Point(84,84), new Point(362,76), new Point(0,0) };
                        break;
                        case 4:
                        res = new Point[] { new Point(398,96), new Point(584,233), new Point(185,65) };
                        break;
                        case 5:
                            res = new Point[] { new Point(274,205), new Point(203,122), new Point(408,0) };
                        break;
                    }
                break;
                #endregion
            }
            return res;
        }







        /// <summary>
        /// Tears down the current pass's scene and rollovers, stops audio and disables REWIND and
        /// input, then advances the pass and restarts at state 1, which reloads assets under the
        /// new prefix. The base call runs last, after the state change has been requested.
        /// </summary>
        public override void OnMoveOnButton() {
            foreach (var rollover in _sRollovers) {
                rollover.Dispose();
            }
            // The list is emptied after disposal; state 1 assigns a fresh list for the next pass.
            _sRollovers.Clear();

            _sSceneBackground.Dispose();

            AudioManager.InterruptAudio();
            NavBar.DisableButton(NavBarButton.REWIND, true);
            DisableUserInput();

            _timesThrough = 0;
            // l1 moves to l2.1 and l2.1 moves to l2.2; l2.2 has no case, so a further press stays
            // on l2.2 and replays it.
            switch (_passPrefix) {
                case PRE_L1:
                    _passPrefix = PRE_L21;
                break;
                case PRE_L21:
                    _passPrefix = PRE_L22;
                break;
            }
            StateManager.GoToState(1);

            base.OnMoveOnButton();
        }



        #region AudioManager callbacks

        /// <summary>
        /// Instruct1 is matched by reference and the others by record name, so any clip named
        /// Instruct7 or Instruct8 triggers the same response.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e) {
            // Puts the title at the origin, on top with ZIndex 50, for the length of Instruct1;
            // the null check skips this once the stop handler has disposed it.
            if (e.Audio == _instruct1 && _splashScreen != null) {
                _splashScreen.Location = Point.Origin;
                _splashScreen.Visible  = true;
                _splashScreen.ZIndex   = 50;
            }

            // The rollovers flash while Instruct7 plays, pointing the student to the areas to
            // press.
            if (e.AudioRecord.Name == "Instruct7") {
                foreach (var rollover in _sRollovers) {
                    ((IHighlightable) rollover).StartFlashing();
                }
            }

            if (e.AudioRecord.Name == "Instruct8") {
                NavBar.Highlight(NavBarButton.REWIND);
            }
        }

        /// <summary>
        /// Mirrors AudioManager_AudioStarted: each action taken on start is undone here on stop.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e) {
            if (e.Audio == _instruct1 && _splashScreen != null) {
                // Setting the field to null after disposal lets both callbacks skip the splash
                // screen on later plays of Instruct1.
                _splashScreen.Dispose();
                _splashScreen = null;
            }

           if (e.AudioRecord.Name == "Instruct7") {
                foreach (var rollover in _sRollovers) {
                    ((IHighlightable) rollover).StopFlashing();
                }
            }

            if (e.AudioRecord.Name == "Instruct8") {
                NavBar.Unhighlight(NavBarButton.REWIND);
            }
        }

        /// <summary>
        /// Attached to the Instruct9 object in state 5; it removes the Next highlight that
        /// _instruct9_Started set when that clip began.
        /// </summary>
        void _instruct9_Stopped(object sender, AudioEventArgs e)
        {
            NavBar.Unhighlight(NavBarButton.Next);
        }

        void _instruct9_Started(object sender, AudioEventArgs e)
        {
            NavBar.Highlight(NavBarButton.Next);
        }

        #endregion
    }
}
