/*
 * Runs a rhyming activity as a chain of four numbered states. Each state method switches on
 * StateManager.Interaction to pick its current step, and its default case repeats. The intro plays
 * a splash and a video. Each Play round then fades in a main icon with a target and a distractor,
 * and the child drags one of them onto a drop rectangle. The target's drop handler either starts
 * the next round or, after the last one, waits for the looping sound or the safety timer to reach
 * Part2Video, which swaps in a second video and end icons. EndState walks the child through
 * tapping those icons in pairs until Lets Go appears, with the shared _index and two phase flags
 * steering every handler.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.RimasIntroduccion
{
    [ActivityVisibility(ReleaseLevel.Demo, ReleaseVisibility.Beta)]
    [ProductFeature(Product.Espanol)]
    public class RimasIntroduccion : Activity
    {
        /// <summary>
        /// State ids shared by the [State] attributes and every GoToState call; changing a value
        /// must keep both in step.
        /// </summary>
        protected const int Intro = 1;
        protected const int Play = 2;
        protected const int Part2Video = 3;
        protected const int EndState = 4;
        /// <summary>
        /// Length given to the safety timer started after the final correct drop; if the looping
        /// sound's Stopped event has not moved the activity on by then, SafeTimer does.
        /// </summary>
        private const int SafeTimerTime = 9000;

        /// <summary>
        /// Index of the current Play round, -1 before the first round; Play_State tests -1 to skip
        /// the fade-out and to dispose the intro video. Part2Video resets it to 0, and from then on
        /// it indexes _endIcons, reaching 4 after the last end icon is pressed.
        /// </summary>
        private int _index = -1;

        private IVideo _part1Video;
        private IVideo _part2Video;

        private IGraphic _background;
        private IGraphic _splash;

        private IAudio _loopingAudio;
        private IAudio _correctAudio;
        private IAudio _incorrectAudio;

        private IAudio _finalInstruct1;
        private IAudio _finalInstruct2;

        private IAudio _letsGoAudio;
        private IAudio _splashAudio;

        /// <summary>
        /// Parallel lists filled by InitializeAudios with four entries each and indexed by round;
        /// every cue audio raises OnCuePointReached.
        /// </summary>
        private readonly List<IAudio> _instruct;
        private readonly List<IAudio> _instructCue;

        private IRectangleSprite _rectangle;

        private IActivityTimer _timer;

        /// <summary>
        /// One Icon per RimasIntroduccionData.Data entry in each of the three round lists, so a
        /// round index picks the main, target and distractor for that round.
        /// </summary>
        private readonly List<Icon> _mainGraphics;
        private readonly List<Icon> _targetGraphics;
        private readonly List<Icon> _distractorGraphics;
        /// <summary>
        /// Filled from RimasIntroduccionData.EndData in Part2Video; EndState addresses indices 0 to
        /// 3, so at least four entries are expected.
        /// </summary>
        private readonly List<Icon> _endIcons;

        /// <summary>
        /// X positions of the left and right answer slots used by SetGraphicLocations;
        /// OnCuePointReached compares the target's X against them to find which slot a cue refers
        /// to.
        /// </summary>
        private readonly List<int> _iconLocations = new List<int>{128,477};

        /// <summary>
        /// True from Play setup until Part2Video setup; it gates TimedOut hints for a round and
        /// lets only the first of OnStopped and SafeTimer switch to Part2Video.
        /// </summary>
        private bool _isInMiddleInteracticePart;
        /// <summary>
        /// True while the end icons are being tapped, so TimedOut flashes _endIcons[_index];
        /// cleared in the Lets Go step.
        /// </summary>
        private bool _isfinalPartOfActivity;
        
        /// <summary>
        /// Protected read-only accessors exposing internal fields to derived classes.
        /// </summary>
        protected IRectangleSprite test_rectangle
        {
            get { return _rectangle; }
        }
        protected List<Icon> test_mainGraphics
        {
            get { return _mainGraphics; }
        }
        protected List<Icon> test_targetGraphics
        {
            get { return _targetGraphics; }
        }
        protected List<Icon> test_distractorGraphics
        {
            get { return _distractorGraphics; }
        }
        protected List<Icon> test_endIcons
        {
            get { return _endIcons; }
        }
        protected int test_index
        {
            get { return _index; }
        }

        /// <summary>
        /// Only the lists are created here; all media is created in the Intro setup step.
        /// </summary>
        public RimasIntroduccion(ActivityDependencies dependencies) : base(dependencies)
        {
            _mainGraphics  = new List<Icon>();
            _distractorGraphics = new List<Icon>();
            _targetGraphics = new List<Icon>();
            _endIcons = new List<Icon>();

            _instruct = new List<IAudio>();
            _instructCue = new List<IAudio>();
        }

        [State(Intro)]
        public void Intro_State()
        {
            switch (StateManager.Interaction)
            {
                //Setup
                case 0:                    
                    // Every round asset, icon and audio is created up front, so later steps only
                    // position, show and dispose them.
                    _splash = InitializeGraphic("splash");
                    _background = InitializeGraphic("background");                                      
                    _part1Video = InitializeVideo("RI_Part1");    
                    _loopingAudio = InitializeAudio("RI_Looping", AudioType.Sfx);
                    _correctAudio = InitializeAudio("correct", AudioType.Instruction);
                    _incorrectAudio = InitializeAudio("incorrect", AudioType.Instruction);
                    InitializeIcons();
                    // Drop area beside the main icon; target and distractor drops are tested
                    // against it with IsCollidingWith.
                    _rectangle = InitializeRectangleSprite(new Rect(420,60,177,197));
                    
                    InitializeAudios();
                    // The timer is created here but started only after the last round's correct
                    // drop.
                    _timer = InitializeActivityTimer(SafeTimerTime, SafeTimer);
                    break;

                case 1:
                    _splash.Location = Point.Origin;
                    StateManager.WaitFor(AudioManager.Play(_splashAudio));
                    break;

                case 2:
                    //Play the video that introduces the concept 
                    _part1Video.Location = Point.Origin;
                    // The step waits on the video, so case 3 cannot run before it ends; the
                    // background is placed at ZIndex -1 so it stays behind every sprite drawn
                    // later.
                    StateManager.WaitFor(_part1Video.Play());
                    //Show the background behind the other sprites
                    _background.Location = Point.Origin;
                    _background.ZIndex = -1;
                    break;
                case 3:
                    // The splash stays through the video step and is released just before the
                    // first round.
                    _splash.Dispose();
                    StateManager.GoToState(Play);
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
                //Setup
                case 0:
                    // Input stays off while icons change and comes back in step 4, after the
                    // instructions play.
                    DisableUserInput();
                    _isInMiddleInteracticePart = true;

                    // From the second round on, a short pause follows the previous correct drop
                    // before the old icons fade.
                    if (_index != -1)
                        StateManager.WaitFor(Delay(1000));
                    break;

                case 1:
                    if (_index != -1)
                    {
                        // Only the target's fade is waited on; the other two fade alongside it for
                        // the same duration.
                        StateManager.WaitFor(_targetGraphics[_index].Box.FadeOut(500));
                        _distractorGraphics[_index].Box.FadeOut(500);
                        _mainGraphics[_index].Box.FadeOut(500);
                    }
                        
                            break;

                case 2:
                        // On the first pass no handlers exist yet, so the intro video is dropped
                        // and the looping background sound starts. Later passes detach the
                        // previous round's target and distractor handlers, so those icons no
                        // longer react.
                        if (_index == -1)
                        {
                            _part1Video.Dispose();
                            AudioManager.PlaySfx(_loopingAudio,0.5f,true,true);
                        }
                        else
                        {
                            _distractorGraphics[_index].Box.PressBegan -= BoxOnPressBegan;
                            _targetGraphics[_index].Box.PressBegan -= BoxOnPressBegan;
                            _distractorGraphics[_index].Box.PressEnded -= DistractorOnPressEnded;
                            _targetGraphics[_index].Box.PressEnded -= TargetOnPressEnded;
                        }

                        // Moves to the next round, e.g. -1 becomes 0 on the first pass and 0
                        // becomes 1 after the first correct drop.
                        _index++;

                        SetGraphicLocations();

                        // Opacity is zeroed before fading in, so the icons appear from
                        // transparent; only the main icon's fade is waited on.
                        _targetGraphics[_index].Box.Opacity = 0;
                        _distractorGraphics[_index].Box.Opacity = 0;
                        _mainGraphics[_index].Box.Opacity = 0;

                        _targetGraphics[_index].Box.FadeIn(500);
                        _distractorGraphics[_index].Box.FadeIn(500);
                        StateManager.WaitFor(_mainGraphics[_index].Box.FadeIn(500));

                        break;

                case 3:
                    // Handlers for this round are attached before the instruction and its cue
                    // audio play back to back; the cue audio's cue points highlight the slots as
                    // they are named.
                    SetGraphicEvents();
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instruct[_index], _instructCue[_index])));
                    // The main instruction, not the cue audio, is recorded as the last
                    // instruction.
                    AudioManager.SetLastInstruction(_instruct[_index]);
                    break;

                case 4:
                    // Clears any highlight left by the last cue point before the child is allowed
                    // to act.
                    _distractorGraphics[_index].Unhighlight();
                    _targetGraphics[_index].Unhighlight();
                    EnableUserInput(8000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Part2Video)]
        public void Part2Video_State()
        {
            switch (StateManager.Interaction)
            {
                // Setup
                case 0:
                    // Clearing the flag makes a late OnStopped or SafeTimer call do nothing and
                    // stops round hints in TimedOut.
                    _isInMiddleInteracticePart = false;                    
                    _part2Video = InitializeVideo("RI_Part2");
                    break;

                case 1:
                    // Positions the second video and frees every round icon, the first background
                    // and the drop rectangle.
                    DisposeMainGraphics();
                    break;

                case 2:
                    StateManager.WaitFor(_part2Video.Play());
                    // While the video plays, the second background and the end icons are built.
                    // Each end icon mirrors a round icon, with its own box and highlight sprite,
                    // child graphic and text, and an audio named after its graphic.
                    _background = InitializeGraphic("background2");
                    //Create icons
                    foreach (var data in RimasIntroduccionData.EndData)
                    {
                        IGraphic box = InitializeGraphic("box");
                        box.HighlightSprite = InitializeGraphic("boxhi");
                        _endIcons.Add(new Icon
                                      {
                                          Box = box,
                                          Graphic = InitializeGraphic(data.GraphicToDisplay, box),
                                          Text = InitializeText(data.TextToDisplay, 26, box),
                                          Audio = InitializeAudio(data.GraphicToDisplay, AudioType.Instruction)
                                      });
                    }
                    //Set highlight color and location for text
                    foreach (var icon in _endIcons)
                    {
                        // Text X is 104 minus half its width, e.g. a width of 60 gives X 74,
                        // before Center is applied.
                        icon.Text.Location = new Point((104 - icon.Text.Width/2), 150);
                        icon.Text.SetHighlightColor(15, 219, 182);
                        icon.Text.Center();
                    }
                    break;
                case 3:
                    //Set the locations 
                    _endIcons[0].Box.Location = new Point(800,194);
                    _endIcons[2].Box.Location = new Point(1116,194);
                    _endIcons[1].Box.Location = new Point(800,194);
                    _endIcons[3].Box.Location = new Point(1116,194);
                    // _index now counts end icons, and 0 makes EndState run its first-pass steps.
                    _index = 0;
                    _part2Video.Dispose();
                    _background.Location = Point.Origin;
                    StateManager.GoToState(EndState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(EndState)]
        public void End_State()
        {
            switch (StateManager.Interaction)
            {
                // Setup
                case 0:
                    _isfinalPartOfActivity = true;
                    // _index is 2 only when BoxOnPressed re-enters this state after the first
                    // pair; a short pause comes before that pair slides out.
                    if (_index == 2)
                        StateManager.WaitFor(Delay(1000));
                    break;

                case 1:
                    if (_index == 2)
                    {
                        // Both icons of the first pair move to X -250, and icon 2 is enabled so
                        // the next tap goes to it.
                        _endIcons[0].Box.MoveTo(new Point(-250,194),500);
                        StateManager.WaitFor(_endIcons[1].Box.MoveTo(new Point(-250,194),500));
                        _endIcons[_index].Box.Enable();
                    }
                    break;
                case 2:
                    // For _index 0 this slides icons 0 and 1 to X 138 and 454, and for _index 2 it
                    // slides icons 2 and 3. With _index 4 the guard keeps _endIcons[5] from being
                    // read.
                    if (_index < 3)
                    {
                        _endIcons[_index ].Box.MoveTo(new Point(138,194),500);
                        StateManager.WaitFor(_endIcons[_index + 1].Box.MoveTo(new Point(454,194),500));
                    }
                    break;

                case 3:
                    // First pass only: every end icon gets the press handler once, only icon 0 is
                    // enabled, and the two final instructions play in sequence.
                    if (_index == 0)
                    {                        
                        foreach(var icon in _endIcons)
                            icon.Box.Pressed += BoxOnPressed;

                        _endIcons[_index].Box.Enable();
                        
                        StateManager.WaitFor(AudioManager.Play(new AudioSequence(_finalInstruct1,_finalInstruct2)));

                        AudioManager.SetLastInstruction(_finalInstruct2);

                        _letsGoAudio = InitializeAudio("letsgo", AudioType.Instruction);
                    }

                    // An _index above 3 means the fourth icon was pressed; the pause comes before
                    // the closing steps.
                    if( _index > 3)
                        StateManager.WaitFor(Delay(1000));
                    break;

                case 4:
                    if (_index > 3)
                    {
                        // All end icons are disabled and the Lets Go button is shown and flashed.
                        // Clearing the flag stops TimedOut from reaching _endIcons[_index] now
                        // that _index is past the last icon.
                        foreach(var icon in _endIcons)
                            icon.Box.Disable();

                        AudioManager.PlayInstruction(_letsGoAudio);
                        NavBar.EnableButton(NavBarButton.LetsGo);
                        NavBar.LegacyShow();
                        NavBar.StartFlashing(NavBarButton.LetsGo);
                        _isfinalPartOfActivity = false;
                    }
                    break;
                case 5:
                    // Reached on every pass through EndState, including after the Lets Go step.
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // Highlights whichever end icon owns the audio that started, such as the name audio
            // BoxOnPressed plays for the tapped icon.
            foreach (var icon in _endIcons)
            {
                if (icon.Audio == e.Audio)
                    icon.Highlight();
            }
            // While the second final instruction plays with input still off, all end icons flash
            // together; AudioManager_AudioStopped stops them under the same condition.
            if (e.Audio == _finalInstruct2 && !UserInput.IsEnabled)
            {
                foreach (var icon in _endIcons)
                {
                    icon.StartFlashing();
                }
            }



            base.AudioManager_AudioStarted(sender, e);
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            // Mirror of AudioManager_AudioStarted: the icon whose audio ended loses its highlight.
            foreach (var icon in _endIcons)
            {
                if (icon.Audio == e.Audio)
                    icon.Unhighlight();
            }

            if (e.Audio == _finalInstruct2 && !UserInput.IsEnabled)
            {
                foreach (var icon in _endIcons)
                {
                    icon.StopFlashing();
                }
            }
            
            base.AudioManager_AudioStopped(sender, e);
        }

        public override void TimedOut(int timedOutTimes)
        {
            // The first timeout only reaches the base handler; from the second on, a hint is added
            // for the current phase.
            if (timedOutTimes > 1)
            {
                if (_isInMiddleInteracticePart)
                {
                    // During a round, the target flashes and the distractor is locked and greyed,
                    // leaving one possible move.
                    _targetGraphics[_index].StartFlashing();
                    _distractorGraphics[_index].Box.Disable();
                    _distractorGraphics[_index].GrayGraphic.Visible = true;
                }
                else if (_isfinalPartOfActivity)
                {
                    _endIcons[_index].StartFlashing();
                }
            }

            base.TimedOut(timedOutTimes);
        }

        public override void OnLetsGoButton()
        {
            // Releases the timer and the end-phase sprites before handing off to the base Lets Go
            // handling.
            _timer.Dispose();

            foreach (var icon in _endIcons)
            {
                icon.Text.Dispose();
                icon.Graphic.Dispose();
                icon.Box.HighlightSprite.Dispose();
                icon.Box.Dispose();
            }

            _background.Dispose();

            base.OnLetsGoButton();
        }

        #region Component Initializing
        //Creates all the instruction audios and add their cue point events
        private void InitializeAudios()
        {
            _splashAudio = InitializeAudio("splash", AudioType.Instruction);
            // The loop runs i from 1 to 4, giving four instruct and instruct_cue pairs; list
            // position i-1 is the round index.
            for (int i = 1; i < 5; i++)
            {
                _instruct.Add(InitializeAudio("instruct" + i, AudioType.Instruction));
                _instructCue.Add(InitializeAudio("instruct_cue" + i, AudioType.Instruction));
                _instructCue[i - 1].CuePointReached += OnCuePointReached;
            }
            _finalInstruct1 = InitializeAudio("final_instruct_1", AudioType.Instruction);
            _finalInstruct2 = InitializeAudio("final_instruct_2", AudioType.Instruction);
        }
        //Creates all the icons and their associated data (text, graphics, box, and audio)
        private void InitializeIcons()
        {
            // Each data entry yields three icons, each with its own box and highlight sprite; the
            // graphic and text are created inside the box, and the audio shares the graphic's
            // name.
            foreach (var data in RimasIntroduccionData.Data)
            {                
                IGraphic box = InitializeGraphic("box");
                box.HighlightSprite = InitializeGraphic("boxhi");
                _mainGraphics.Add(new Icon
                                  {
                                      Box = box,
                                      Graphic = InitializeGraphic(data.MainGraphicToDisplay, box),
                                      Text = InitializeText(data.MainTextToDisplay, 26, box),
                                      Audio = InitializeAudio(data.MainGraphicToDisplay,AudioType.Instruction),
                                  });

                IGraphic box2 = InitializeGraphic("box");
                box2.HighlightSprite = InitializeGraphic("boxhi");
                _targetGraphics.Add(new Icon
                                  {
                                      Box = box2,
                                      Graphic = InitializeGraphic(data.TargetGraphicToDisplay, box2),
                                      Text = InitializeText(data.TargetTextToDisplay, 26, box2),
                                      Audio = InitializeAudio(data.TargetGraphicToDisplay, AudioType.Instruction)
                                  });

                IGraphic box3 = InitializeGraphic("box");
                box3.HighlightSprite = InitializeGraphic("boxhi");
                // Only distractor icons get a grey overlay, which is shown when the distractor is
                // locked.
                _distractorGraphics.Add(new Icon
                                  {
                                      Box = box3,
                                      Graphic = InitializeGraphic(data.DisGraphicToDisplay,box3),
                                      Text = InitializeText(data.DisTextToDisplay, 26, box3),
                                      Audio = InitializeAudio(data.DisGraphicToDisplay, AudioType.Instruction),
                                      GrayGraphic = InitializeGraphic("boxgray",box3)
                                  });
            }
        }
        //Sets the events for all the item's events that handle dargging, and pressing
        private void SetGraphicEvents()
        {
            // Target and distractor can be dragged; the main icon is only enabled for presses,
            // which play its audio.
            _distractorGraphics[_index].Box.Enable();
            _distractorGraphics[_index].Box.Dragging.IsEnabled = true;

            _targetGraphics[_index].Box.Enable();
            _targetGraphics[_index].Box.Dragging.IsEnabled = true;

            _mainGraphics[_index].Box.Enable();

            // PressBegan is shared by all three icons, while the PressEnded handler differs by
            // role.
            _mainGraphics[_index].Box.PressBegan += BoxOnPressBegan;
            _mainGraphics[_index].Box.PressEnded += BoxOnPressEnded;

            _distractorGraphics[_index].Box.PressBegan += BoxOnPressBegan;
            _targetGraphics[_index].Box.PressBegan += BoxOnPressBegan;
                        
            _distractorGraphics[_index].Box.PressEnded += DistractorOnPressEnded;
            _targetGraphics[_index].Box.PressEnded += TargetOnPressEnded;
        }
        //Sets the locations for the different icons.
        private void SetGraphicLocations()
        {
            // The main icon sits at a fixed point next to the drop rectangle.
            _mainGraphics[_index].Box.Location = new Point(196,52);
            _mainGraphics[_index].Text.Location = new Point((104 - _mainGraphics[_index].Text.Width/2), 150);
            _mainGraphics[_index].Text.Center();
            _mainGraphics[_index].Text.SetHighlightColor(15, 219, 182);

            // Rounds 0 and 3 put the target in the left slot (X 128) and the distractor in the
            // right one (X 477); rounds 1 and 2 swap them, so the answer side varies.
            if (_index == 0 || _index == 3)
            {
                _distractorGraphics[_index].Box.Location = new Point(_iconLocations[1], 340);
                _targetGraphics[_index].Box.Location = new Point(_iconLocations[0], 340);
            }
            else
            {
                _distractorGraphics[_index].Box.Location = new Point(_iconLocations[0], 340);
                _targetGraphics[_index].Box.Location = new Point(_iconLocations[1], 340);
            }
            _distractorGraphics[_index].Text.Location = new Point((104 - _distractorGraphics[_index].Text.Width / 2), 150);
            _distractorGraphics[_index].Text.Center();
            _distractorGraphics[_index].Text.SetHighlightColor(15, 219, 182);

            _targetGraphics[_index].Text.Location = new Point((104 - _targetGraphics[_index].Text.Width / 2), 150);
            _targetGraphics[_index].Text.Center();
            _targetGraphics[_index].Text.SetHighlightColor(15, 219, 182);

            // Remembered locations are where a missed drop snaps back to, and the distractor's
            // grey overlay starts hidden for the round.
            _distractorGraphics[_index].OriginalLocation = _distractorGraphics[_index].Box.Location;
            _distractorGraphics[_index].GrayGraphic.Visible = false;
            _targetGraphics[_index].OriginalLocation = _targetGraphics[_index].Box.Location;
        }
        //Disposes of all the main graphics and their data
        private void DisposeMainGraphics()
        {
            // The second video is placed at the origin before the round sprites are freed.
            _part2Video.Location = Point.Origin;
            _background.Dispose();
            foreach (var main in _mainGraphics)
            {
                main.Text.Dispose();
                main.Graphic.Dispose();
                main.Box.HighlightSprite.Dispose();
                main.Box.Dispose();
            }

            foreach (var main in _distractorGraphics)
            {
                main.Text.Dispose();
                main.Graphic.Dispose();
                main.Box.HighlightSprite.Dispose();
                main.GrayGraphic.Dispose();
                main.Box.Dispose();
            }

            foreach (var main in _targetGraphics)
            {
                main.Text.Dispose();
                main.Graphic.Dispose();
                main.Box.HighlightSprite.Dispose();
                main.Box.Dispose();
            }
            _rectangle.Dispose();
        }
        #endregion

        #region Cue Points and Click Events / Methods
        //Removes the highlight of the graphic after a cuepoint is reached in the current instruction that has focus
        private void OnCuePointReached(object sender, CuePointReachedEventArgs cuePointReachedEventArgs)
        {
            // Both answer icons are cleared first, so at most one is highlighted at a time.
            var text = cuePointReachedEventArgs.Text;
            _targetGraphics[_index].Unhighlight();
            _distractorGraphics[_index].Unhighlight();

            if (text == "1")
            {
                // Cue text 1 means the left slot and 2 the right; the icon whose X is within 2 of
                // that slot is highlighted. For example, in round 1 the target sits at 477, so cue
                // 1 highlights the distractor at 128. Any other cue text leaves both
                // unhighlighted.
                if (Math.Abs(_targetGraphics[_index].Box.Location.X - _iconLocations[0]) < 2)
                    _targetGraphics[_index].Highlight();
                else
                    _distractorGraphics[_index].Highlight();
            }
            else if (text == "2")
            {
                if (Math.Abs(_targetGraphics[_index].Box.Location.X - _iconLocations[1]) < 2)
                    _targetGraphics[_index].Highlight();
                else
                    _distractorGraphics[_index].Highlight();
            }
        }
        //Specific behaviour for the end of the activity where the child must tap to proceed.
        //If its at the end, this means that those buttons don't transition or move anaywhere, they just need to play the audio.
        //If not it is the end of the whole activity.
        private void BoxOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            // Each tap disables the pressed icon, stops its flashing and plays its audio, which
            // AudioManager_AudioStarted turns into a highlight.
            _endIcons[_index].Box.Disable();

            _endIcons[_index].Box.StopFlashing();

            AudioManager.Play(_endIcons[_index].Audio);

            // Pressing icon 1 or 3 ends a pair: _index becomes 2 or 4, and EndState restarts to
            // slide the next pair in or to finish. Pressing icon 0 or 2 only enables the next icon
            // of the same pair.
            if (_index == 1 || _index == 3)
            {
                _index++;
                StateManager.GoToState(EndState);
            }
            else
            {
                _index++;
                _endIcons[_index].Box.Enable();
            }
        }
        //When pressend on the target icon, check in correct location.
        //If correct, play correct audio and disable its pressed and drag.
        //If incorrect move back to starting place
        private void TargetOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            var graphic = sender as IGraphic;
            if (graphic == null)
                return;

            // Undoes the raise applied in BoxOnPressBegan.
            graphic.ZIndex -= 1;
            _targetGraphics[_index].Unhighlight();

            // A drop overlapping the rectangle is correct: the box snaps to (400,52), plays the
            // correct sound and locks.
            if (graphic.IsCollidingWith(_rectangle))
            {
                graphic.Location = new Point(400,52);
                AudioManager.Play(_correctAudio);
                graphic.Disable();
                if (_targetGraphics[_index].Box.IsFlashing)
                    _targetGraphics[_index].StopFlashing();
                // After the fourth round (_index 3), input stays off and the activity waits for
                // the sound channel's Stopped event, with the timer as fallback. Earlier rounds go
                // straight back to Play for the next round.
                if (_index > 2)
                {
                    DisableUserInput();
                    _timer.Start();
                    AudioManager.SetLoopSfxChannel(false);
                    AudioManager.GetSingleSoundFxChannel().Stopped += OnStopped;
                }
                else
                {
                    StateManager.GoToState(Play);
                }
            }
            else
            {
                // A miss returns the target to where SetGraphicLocations placed it.
                _targetGraphics[_index].Box.Location = _targetGraphics[_index].OriginalLocation;
            }
        }
        
        //When pressed ended on the main icon, unhighlight its text and graphic
        private void BoxOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            var graphic = sender as IGraphic;
            if (graphic == null)
                return;
            // Matches by box reference, so only the pressed main icon loses its highlight.
            foreach (var icon in _mainGraphics)
            {
                if (icon.Box == graphic)
                     icon.Unhighlight();
            }
        }
        //When pressed began on any icon, play its audio and highlight the text and graphic. Also move it to the top
        private void BoxOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            var graphic = sender as IGraphic;
            if (graphic == null)
                return;

            // The sender is searched for in all three lists. Target and distractor boxes are
            // raised one level while held so they draw above the other icons, and their PressEnded
            // handlers lower them again.
            foreach (var icon in _mainGraphics)
            {
                if (icon.Box == graphic)
                {
                    icon.Highlight();
                    AudioManager.Play(icon.Audio);
                }
            }

            foreach (var icon in _targetGraphics)
            {
                if (icon.Box == graphic)
                {
                    icon.Highlight();
                    AudioManager.Play(icon.Audio);
                    graphic.ZIndex += 1;
                }
            }

            foreach (var icon in _distractorGraphics)
            {
                if (icon.Box == graphic)
                {
                    icon.Highlight();
                    AudioManager.Play(icon.Audio);
                    graphic.ZIndex += 1;
                }
            }
        }
        
        //When pressend on the Distractor icon, check if its wrongly placed.
        //If wrong, play incorrect audio and disable its pressed and drag. Either way move back to starting place.
        private void DistractorOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            var graphic = sender as IGraphic;
            if (graphic == null)
                return;

            graphic.ZIndex -= 1;
            _distractorGraphics[_index].Unhighlight();
            // A distractor dropped on the rectangle is wrong: it plays the incorrect sound,
            // flashes the target as a hint, and greys and locks itself. Wherever it is dropped, it
            // returns to its start.
            if (graphic.IsCollidingWith(_rectangle))
            {
                AudioManager.Play(_incorrectAudio);
                _targetGraphics[_index].StartFlashing();
                _distractorGraphics[_index].GrayGraphic.Visible = true;

                graphic.Disable();
            }
            _distractorGraphics[_index].Box.Location = _distractorGraphics[_index].OriginalLocation; 
        }
        //When the looping audio has stopped, go to the next state
        private void OnStopped(object sender, AudioEventArgs audioEventArgs)
        {
            // Attached only after the last round. Part2Video's setup clears the flag, so only the
            // first of this and SafeTimer switches states.
            if (_isInMiddleInteracticePart)
                StateManager.GoToState(Part2Video);
        }
        //If the timer has reached its limit, go to next state
        private void SafeTimer(object sender, ActivityTimerEventArgs e)
        {
            if (_isInMiddleInteracticePart)
                StateManager.GoToState(Part2Video);
        }        
        #endregion

        /// <summary>
        /// Groups a box sprite with its child graphic, text and audio, so an icon can be
        /// highlighted, flashed and disposed as a unit. OriginalLocation is set only for round
        /// target and distractor icons.
        /// </summary>
        protected class Icon
        {
            public IGraphic Box { get; set; }
            public IGraphic Graphic { get; set; }
            public IGraphic GrayGraphic { get; set; }
            public IText Text { get; set; }
            public IAudio Audio { get; set; }
            public Point OriginalLocation { get; set; }
            public void StartFlashing()
            {
                Box.StartFlashing();
                Text.StartFlashing();
            }
            public void StopFlashing()
            {
                Box.StopFlashing();
                Text.StopFlashing();
            }
            public void Highlight()
            {
                // Flashing is stopped first, so highlighting an icon that was flashing as a hint
                // ends the hint.
                Box.StopFlashing();
                Text.StopFlashing();

                Box.Highlight();
                Text.Highlight();
            }
            public void Unhighlight()
            {
                Box.Unhighlight();
                Text.Unhighlight();
            }
        }
    }
}
