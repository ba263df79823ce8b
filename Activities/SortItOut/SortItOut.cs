/*
 * Runs a compare-and-contrast lesson as a state machine. Each method marked with a State attribute
 * switches on StateManager.Interaction and runs one step per case; once its cases run out it calls
 * RepeatInteraction, so it leaves only through a GoToState call. In the first half, press handlers
 * set by SetPressEventsOnPicturePair record the pressed pair in _clicked1/_clicked2 and jump to a
 * correct or incorrect state, moving from the compare round to the contrast round and then to two
 * story videos that OnMoveOnButton advances. The second half reuses _storyboard for six draggable
 * objects: OnGraphicPressMoved highlights the Venn section under the pointer, and
 * OnGraphicSectionPressEnded stores the dropped object in _clicked and routes to CorrectPlacement
 * or IncorrectPlacement. CorrectPlacement counts hits in _timesCorrect and goes to Finish after
 * the sixth.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Attributes;
using Imagine.Interface.Sprites;
using Imagine.Interface.Media;
using Imagine.Interface.Enum;
using QuaviTix;
using QuaviTix.Effects;
using Imagine.Interface.Manager;
using Imagine.Interface.Event;

namespace Imagine.Activities.SortItOut
{
    /// <summary>
    /// Assets are created in case 0 or 1 of the state that first needs them, not in the
    /// constructor. Fields stay null until then, and later states depend on earlier ones having run
    /// in the order the transitions allow.
    /// </summary>
    [ProductFeature(Product.HandheldApps)]
    [ActivityVisibility(ReleaseLevel.Alpha, ReleaseVisibility.Hidden)]
    public class SortItOut : Activity
    {
        /// <summary>
        /// Only passes the dependencies to the base Activity; no artwork or audio is loaded here.
        /// </summary>
        public SortItOut(ActivityDependencies dependencies)
            : base(dependencies)
        {
        }

        #region Protected Members

        /// <summary>
        /// Builds a fresh array on each read and lets the base Random helper, given the array
        /// length, pick one of the six pictures from the girl, boat and flowers pairs. Read before
        /// IntroToCompare case 0, every entry is still null.
        /// </summary>
        protected IGraphic Same
        {
            get
            {
                IGraphic[] same = { _girl1, _girl2, _boat1, _boat2, _flowers1, _flowers2 };
                return same[Random(same.Length)];
            }
        }

        /// <summary>
        /// Same scheme as Same, over the four pictures from the slippers and palace pairs; null
        /// before IntroToCompare has loaded them.
        /// </summary>
        protected IGraphic Different
        {
            get
            {
                IGraphic[] different = { _slippers1, _slippers2, _palace1, _palace2 };
                return different[Random(different.Length)];
            }
        }

        /// <summary>
        /// The hit area whose PressEnded handler, attached in SortObjects case 9, slides the tray
        /// out. It is null until SortObjects case 0.
        /// </summary>
        protected IRectangleSprite ReviewOpen
        {
            get { return _trayButton1; }
        }

        /// <summary>
        /// The hit area whose PressEnded handler slides the tray back and turns sorting on again.
        /// </summary>
        protected IRectangleSprite ReviewClose
        {
            get { return _trayButton2; }
        }

        /// <summary>
        /// This accessor and the ones below return the sorting-phase graphics. All are created in
        /// SortObjects case 0, so they are null before that state runs.
        /// </summary>
        protected IGraphic Shirt
        {
            get { return _shirts; }
        }

        protected IGraphic Present
        {
            get { return _present; }
        }

        protected IGraphic FlashLight
        {
            get { return _flashlight; }
        }

        protected IGraphic Monster
        {
            get { return _monster; }
        }
        protected IGraphic BlueDoor
        {
            get { return _blueroomdoor; }
        }

        protected IGraphic GreenDoor
        {
            get { return _greenroomdoor; }
        }

        protected IGraphic Blue
        {
            get { return _vennBlue; }
        }

        protected IGraphic Green
        {
            get { return _vennGreen; }
        }

        protected IGraphic Middle
        {
            get { return _vennMiddle; }
        }

        #endregion Protected Members

        #region Constants

        /// <summary>
        /// One shared effect instance, set as HighlightEffect on the ten pictures in IntroToCompare
        /// and on the six sorting objects in SortObjects.
        /// </summary>
        private readonly IEffect _tintEffect = new TintEffect { TintColor = new Color(180, 180, 180) };
        /// <summary>
        /// Key into each sorting object's Vars. It holds the start point set in SortObjects case 1
        /// and is cast back to Point to send the object home after a miss or a wrong drop.
        /// </summary>
        private const string Originallocation = "OriginalLocation";
        /// <summary>
        /// State ids used in the State attributes, in GoToState and in comparisons with
        /// StateManager.State; they must be unique, and this class gives them no other meaning.
        /// </summary>
        private const int IntroToCompare = 1;
        private const int CompareOrContrastCorrect = 2;
        private const int CompareIncorrect = 3;
        private const int IntroToContrast = 4;
        private const int ContrastIncorrect = 5;
        private const int ListenToAStory1 = 6;
        private const int ListenToAStory2 = 7;
        private const int SortObjects = 8;
        private const int CorrectPlacement = 11;
        private const int IncorrectPlacement = 12;
        private const int Finish = 13;

        #endregion Constants

        #region Attributes

        private IGraphic _background;
        private IGraphic _pict1;
        private IGraphic _pict2;
        private IGraphic _girl1;
        private IGraphic _girl2;
        private IGraphic _boat1;
        private IGraphic _boat2;
        private IGraphic _flowers1;
        private IGraphic _flowers2;
        private IGraphic _compare;
        private IGraphic _slippers1;
        private IGraphic _slippers2;
        private IGraphic _palace1;
        private IGraphic _palace2;

        /// <summary>
        /// Set together by the Pressed handlers. _clicked1 always holds the first argument of the
        /// pair call (girl1, boat1, flowers1, slippers1 or palace1), which CompareOrContrastCorrect
        /// tests to pick its next state.
        /// </summary>
        private IGraphic _clicked1;
        private IGraphic _clicked2;

        //contrast objects
        private IGraphic _contrast;
        private IGraphic _photo1;
        private IGraphic _photo2;

        //sort it out!
        private IGraphic _vennBlue;
        private IGraphic _vennGreen;
        private IGraphic _vennMiddle;
        private IGraphic _shirts;
        private IGraphic _flashlight;
        private IGraphic _greenroomdoor;
        private IGraphic _blueroomdoor;
        private IGraphic _monster;
        private IGraphic _present;
        private IGraphic _tray;
        /// <summary>
        /// The sorting object last dropped, set in OnGraphicSectionPressEnded and read by
        /// CorrectPlacement and IncorrectPlacement.
        /// </summary>
        private IGraphic _clicked;

        /// <summary>
        /// Rectangle hit areas, each 133 by 72 from SortObjects case 0, placed at x 0 and x 666;
        /// the first opens the tray and the second closes it.
        /// </summary>
        private IRectangleSprite _trayButton1;
        private IRectangleSprite _trayButton2;
        //sound objects
        private IVideo _intro;
        private IVideo _state6;
        private IVideo _state7;

        private IAudio _alex1;
        private IAudio _alex2;
        private IAudio _alex3;
        private IAudio _alex4;
        private IAudio _waytogo;
        private IAudio _alex5;
        private IAudio _alex6;
        private IAudio _alex7;
        private IAudio _alex8;
        private IAudio _alex9;
        private IAudio _alex10;
        private IAudio _alex11;
        private IAudio _alex12;
        private IAudio _alex13;
        private IAudio _alex14;
        private IAudio _moveon;
        private IAudio _alex15;
        private IAudio _alex16;
        private IAudio _alex17;
        private IAudio _alex18;
        private IAudio _alex19;
        private IAudio _alex20;
        private IAudio _alex21;
        private IAudio _alex22;
        private IAudio _alex24;
        private IAudio _alex25;
        private IAudio _alexGoodjob;
        private IAudio _alexFinish;
        private IAudio _alexFinish2;
        private IAudio _alexLetsgo;
        private IAudio _correct;
        private IAudio _incorrect;

        //list add sprite to list, act upon list to disable sprites etc
        private List<IGraphic> _storyboard;
        /// <summary>
        /// The three Venn sections that serve as drop targets. EnableSorting, DisableSorting,
        /// OnGraphicPressMoved and CorrectPlacement loop over it.
        /// </summary>
        private List<IGraphic> _venn;

        //points to slide the tray
        private Point _deployed;
        /// <summary>
        /// The tray is also placed here in SortObjects case 1, so it starts off to the left at the
        /// closed position.
        /// </summary>
        private Point _retracted;

        /// <summary>
        /// Reset in SortObjects case 0 and raised once per correct drop. Each object leaves
        /// _storyboard after a correct drop, so the value 6 means all six are sorted.
        /// </summary>
        private int _timesCorrect;

        private IText _finalText;

        #endregion Attributes

        #region States

        /// <summary>
        /// Bring up intro video and wait for both interactions
        /// </summary>
        [State(IntroToCompare)]
        public void IntroToCompare_State()
        {
            // The pictures are created hidden, the intro video plays, and narration follows. Case
            // 7 wires the pair handlers and case 9 opens input; from then on the default branch
            // idles until a Pressed handler calls GoToState.
            switch (StateManager.Interaction)
            {
                case 0:
                    //initialize all artwork and their booleans			
                    _alex1 = InitializeAudio("alex1", AudioType.Narration, AudioRequirement.Required, true);
                    _alex2 = InitializeAudio("alex2", AudioType.MusicAndEffects, AudioRequirement.Required, true);

                    _alex3 = InitializeAudio("alex3", AudioType.Narration, AudioRequirement.Required, true);
                    _alex4 = InitializeAudio("alex4", AudioType.Narration, AudioRequirement.Required, true);
                    _waytogo = InitializeAudio("alex_waytogo", AudioType.MusicAndEffects, AudioRequirement.Required, true);

                    // Holds only the ten pair pictures, not the background or the two backdrop
                    // pictures. Later loops that enable, flash, disable or dispose pictures act on
                    // these ten.
                    _storyboard = new List<IGraphic>(9);

                    // Everything in this case stays hidden until case 3, after the intro video has
                    // finished, so nothing shows behind the video.
                    _background = InitializeGraphic("background", null, visible: false);
                    _pict2 = InitializeGraphic("picture2");
                    _flowers2 = InitializeGraphic("flowers2");
                    _palace2 = InitializeGraphic("palace2");
                    _girl2 = InitializeGraphic("girl2");
                    _boat2 = InitializeGraphic("boat2");
                    _slippers2 = InitializeGraphic("slippers2");
                    _pict1 = InitializeGraphic("picture1");
                    _flowers1 = InitializeGraphic("flowers1");
                    _palace1 = InitializeGraphic("palace1");
                    _girl1 = InitializeGraphic("girl1");
                    _boat1 = InitializeGraphic("boat1");
                    _slippers1 = InitializeGraphic("slippers1");

                    _background.Visible = false;

                    _pict2.Visible = false;

                    _girl2.Visible = false;
                    _boat2.Visible = false;
                    _flowers2.Visible = false;
                    _slippers2.Visible = false;
                    _palace2.Visible = false;

                    _pict1.Visible = false;
                    _girl1.Visible = false;
                    _boat1.Visible = false;
                    _flowers1.Visible = false;
                    _slippers1.Visible = false;
                    _palace1.Visible = false;

                    _background.Location = new Point(0, 0);

                    // The two backdrop pictures split the screen, and each pair has one member on
                    // each side; for example girl1 sits at x 103 over picture1 and girl2 at x 406
                    // over picture2.
                    _pict1.Location = new Point(9, 11);
                    _pict2.Location = new Point(369, 9);

                    _girl1.Location = new Point(103, 142);
                    _girl2.Location = new Point(406, 115);

                    _boat1.Location = new Point(221, 115);
                    _boat2.Location = new Point(619, 137);

                    _flowers1.Location = new Point(72, 178);
                    _flowers2.Location = new Point(438, 193);

                    _slippers1.Location = new Point(286, 415);
                    _slippers2.Location = new Point(573, 453);

                    _palace1.Location = new Point(92, 66);
                    _palace2.Location = new Point(470, 63);

                    _storyboard.Add(_girl2);
                    _storyboard.Add(_girl1);
                    _storyboard.Add(_boat1);
                    _storyboard.Add(_boat2);
                    _storyboard.Add(_flowers1);
                    _storyboard.Add(_flowers2);
                    _storyboard.Add(_slippers1);
                    _storyboard.Add(_slippers2);
                    _storyboard.Add(_palace1);
                    _storyboard.Add(_palace2);
                    break;

                case 1:
                    //Intro to this section
                    _intro = InitializeVideo("state1", null, true);
                    break;

                case 2:
                    _intro.Location = new Point(0, 0);
                    //Intro Video
                    StateManager.WaitFor(_intro.Play());
                    break;

                case 3:
                    // The intro video's playback was passed to WaitFor in case 2, so it is
                    // disposed only here, once that step is past.
                    _intro.Dispose();
                    //I have a secert to share with you. There's a word...
                    StateManager.WaitFor(AudioManager.Play(_alex1));
                    _background.Visible = true;
                    _pict2.Visible = true;
                    _pict1.Visible = true;
                    foreach (var item in _storyboard)
                    {
                        item.Visible = true;
                    }
                    break;

                case 4:
                    //This word is ... compare. Can you say that?
                    StateManager.WaitFor(AudioManager.Play(_alex2));
                    // Created hidden and given a location but not shown in this class;
                    // IntroToContrast case 0 disposes it.
                    _compare = InitializeGraphic("compare", null, false);
                    _compare.Location = new Point(319, 508);
                    break;

                case 5: //Prompt for user to click on something
                    //Let's play a game ... Click on things that are ... Alike
                    StateManager.WaitFor(AudioManager.Play(_alex3));
                    break;

                case 6:
                    break;

                case 7:
                    //enable all click events
                    //Find the pairs that are the same. Click on one of them.
                    SetPressEventsOnPicturePair(_girl1, _girl2, CompareOrContrastCorrect);
                    SetPressEventsOnPicturePair(_boat1, _boat2, CompareOrContrastCorrect);
                    SetPressEventsOnPicturePair(_flowers1, _flowers2, CompareOrContrastCorrect);

                    SetPressEventsOnPicturePair(_slippers1, _slippers2, CompareIncorrect);
                    SetPressEventsOnPicturePair(_palace1, _palace2, CompareIncorrect);

                    foreach (var item in _storyboard)
                    {
                        item.HighlightEffect = _tintEffect;
                        item.Enable();
                    }

                    // These handlers stay attached to _alex4 after the state ends; nothing in this
                    // class removes them.
                    _alex4.Started +=
                        (sender, args) =>
                        {
                            //After the words "Find the pairs" begin to play, start flashing the objects
                            foreach (var item in _storyboard)
                            {
                                item.StartFlashing();
                            }
                        };

                    _alex4.Stopped +=
                        (sender, args) =>
                        {
                            //Once audio stops playing, stop flashing the objects.  User must click on objects
                            foreach (var item in _storyboard)
                            {
                                item.StopFlashing();
                            }
                        };
                    break;

                case 8:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_alex4));
                    break;

                case 9:
                    // This is the last numbered case, so the state then sits in the default branch
                    // until a press on a picture changes state.
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Correct choice for IntroToCompare
        /// </summary>
        [State(CompareOrContrastCorrect)]
        public void CompareOrContrastCorrect_State()
        {
            // Shared by both rounds: the pair recorded in _clicked1/_clicked2 flashes, praise
            // plays, and case 3 picks the next state from which pair it was.
            switch (StateManager.Interaction)
            {
                //Great Message
                case 0:
                    _clicked1.StartFlashing();
                    _clicked2.StartFlashing();

                    //Disable all of the sprites
                    foreach (var item in _storyboard)
                    {
                        item.Disable();
                    }
                    break;

                case 1:
                    //way to go
                    StateManager.WaitFor(AudioManager.Play(_waytogo));
                    break;

                case 2:
                    // Short pause after the praise, before the flashing stops and the state
                    // changes.
                    StateManager.WaitFor(Delay(800));
                    break;

                case 3:
                    _clicked1.StopFlashing();
                    _clicked2.StopFlashing();

                    // In the compare round only girl1, boat1 and flowers1 reach this state,
                    // because IntroToCompare aimed their handlers here. In the contrast round only
                    // slippers1 and palace1 do, and the guard in the Pressed handlers keeps the
                    // older handlers out. So compare success continues to contrast, and contrast
                    // success goes on to the story.
                    if (_clicked1.Equals(_girl1) || _clicked1.Equals(_boat1) || _clicked1.Equals(_flowers1))
                        StateManager.GoToState(IntroToContrast);
                    else
                        StateManager.GoToState(ListenToAStory1);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Incorrect choice for IntroToCompare
        /// </summary>
        [State(CompareIncorrect)]
        public void CompareIncorrect_State()
        {
            switch (StateManager.Interaction)
            {
                // Reached only from the compare round, after the slippers or palace pair was
                // pressed.
                case 0:
                    //Flash the clicked pair. disable the sprites so the user cannot click any more.
                    foreach (var item in _storyboard)
                    {
                        item.Disable();
                    }
                    _clicked1.StartFlashing();
                    _clicked2.StartFlashing();

                    // Loaded here because no other path uses these two narrations.
                    _alex5 = InitializeAudio("alex5", AudioType.Narration, AudioRequirement.Required, true);
                    _alex6 = InitializeAudio("alex6", AudioType.Narration, AudioRequirement.Required, true);
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_alex5));
                    break;

                case 2:
                    _clicked1.StopFlashing();
                    _clicked2.StopFlashing();
                    // The girl pair, one of the alike pairs, flashes during _alex6 and is stopped
                    // in case 3.
                    _girl1.StartFlashing();
                    _girl2.StartFlashing();
                    //Let's Try Again! Rather than this boat and boat pair, let's try the example that we know contrast
                    StateManager.WaitFor(AudioManager.Play(_alex6));
                    break;

                case 3:
                    //Stop flashing the pair, move to IntroToContrast
                    _girl1.StopFlashing();
                    _girl2.StopFlashing();
                    // A wrong compare answer still continues to the contrast round, as a correct
                    // one does.
                    StateManager.GoToState(IntroToContrast);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Contrast example for acceptance test
        /// </summary>
        [State(IntroToContrast)]
        public void IntroToContrast_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Created hidden, placed in case 2 and disposed in ListenToAStory1 case 0;
                    // every path into that state passes through this one.
                    _contrast = InitializeGraphic("contrast", null, false);

                    _alex7 = InitializeAudio("alex7", AudioType.Narration, AudioRequirement.Required, true);
                    _alex8 = InitializeAudio("alex8", AudioType.MusicAndEffects, AudioRequirement.Required, true);

                    _alex9 = InitializeAudio("alex9", AudioType.Narration, AudioRequirement.Required, true);
                    _alex10 = InitializeAudio("alex10", AudioType.Narration, AudioRequirement.Required, true);

                    //Dispose the graphic used in compareb
                    _compare.Dispose();
                    break;

                case 1:
                    //You are doing a super job!...
                    StateManager.WaitFor(AudioManager.Play(_alex7));

                    break;

                case 2:
                    //Next we will work on something that we want to contrast
                    StateManager.WaitFor(AudioManager.Play(_alex8));

                    _contrast.Location = new Point(313, 516);
                    break;

                case 3:
                    //This word is ... contrast. Can you say that?
                    StateManager.WaitFor(AudioManager.Play(_alex9));
                    break;

                case 4: //Prompt for user to contrast

                    // Same flash-while-speaking pattern as _alex4 in IntroToCompare; the handlers
                    // stay on _alex10 for its lifetime.
                    _alex10.Started +=
                        (sender, args) =>
                        {
                            //After the words "Find the pairs" begin to play, start flashing the objects
                            foreach (var item in _storyboard)
                            {
                                item.StartFlashing();
                            }
                        };

                    _alex10.Stopped +=
                        (sender, args) =>
                        {
                            //Once audio stops playing, stop flashing the objects.  User must click an object
                            foreach (var item in _storyboard)
                            {
                                item.StopFlashing();
                            }
                        };
                    break;

                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_alex10));
                    break;

                case 6:
                    //enable all click events
                    foreach (var item in _storyboard)
                    {
                        // The pictures still carry the highlight effect from IntroToCompare case
                        // 7. This state does not call EnableUserInput; it relies on input opened
                        // earlier.
                        item.Enable();
                    }
                    break;

                case 7:
                    // The roles are now reversed: the girl, boat and flowers pairs are wrong for
                    // contrast, while slippers and palace are right. The guard inside each Pressed
                    // handler ensures that only these new handlers act in this state.
                    SetPressEventsOnPicturePair(_girl1, _girl2, ContrastIncorrect);
                    SetPressEventsOnPicturePair(_boat1, _boat2, ContrastIncorrect);
                    SetPressEventsOnPicturePair(_flowers1, _flowers2, ContrastIncorrect);

                    SetPressEventsOnPicturePair(_slippers1, _slippers2, CompareOrContrastCorrect);
                    SetPressEventsOnPicturePair(_palace1, _palace2, CompareOrContrastCorrect);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Incorrect choice for IntroToContrast
        /// </summary>
        [State(ContrastIncorrect)]
        public void ContrastIncorrect_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    //You missed ___ and _____ pair.
                    _alex11 = InitializeAudio("alex11", AudioType.Narration, AudioRequirement.Required, true);
                    _alex12 = InitializeAudio("alex12", AudioType.Narration, AudioRequirement.Required, true);

                    foreach (var item in _storyboard)
                    {
                        item.Disable();
                    }

                    // Reached only from the contrast round, so _clicked1/_clicked2 hold the girl,
                    // boat or flowers pair.
                    _clicked1.StartFlashing();
                    _clicked2.StartFlashing();
                    break;

                case 1:
                    //Let's Try Again!
                    StateManager.WaitFor(AudioManager.Play(_alex11));
                    break;

                case 2:
                    _clicked1.StopFlashing();
                    _clicked2.StopFlashing();
                    // The slippers pair flashes as an example of a pair that contrasts, while
                    // _alex12 plays in case 3.
                    _slippers1.StartFlashing();
                    _slippers2.StartFlashing();
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(_alex12));
                    break;

                case 4:
                    // A wrong contrast answer, like a right one, moves on to the story.
                    StateManager.GoToState(ListenToAStory1);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Transition1 - Audio instructions to sorting activity
        /// </summary>
        [State(ListenToAStory1)]
        public void ListenToAStory1_State()
        {
            switch (StateManager.Interaction)
            {
                // Tears down the picture phase: input is closed, and the ten pictures, the two
                // backdrops and the contrast word are disposed.
                case 0:
                    DisableUserInput();
                    foreach (var item in _storyboard)
                    {
                        // The disposed pictures stay in _storyboard until SortObjects case 0
                        // clears the list.
                        item.Dispose();
                    }
                    //unused, but not unreferenced
                    _pict1.Dispose();
                    _pict2.Dispose();
                    _contrast.Dispose();
                    // The first background stays on screen behind the photos; SortObjects disposes
                    // it and reuses the field for background2.
                    _background.Visible = true;

                    _photo1 = InitializeGraphic("photo1", null, false);
                    _photo2 = InitializeGraphic("photo2", null, false);

                    //The Video 
                    _state6 = InitializeVideo("state6", null, true);

                    _alex13 = InitializeAudio("alex13", AudioType.Narration, AudioRequirement.Required, true);

                    // Also played by ListenToAStory2, which does not load it again.
                    _moveon = InitializeAudio("alex_moveon", AudioType.Narration, AudioRequirement.Required, true);
                    break;

                case 1:
                    _photo1.Location = new Point(14, 11);
                    _photo2.Location = new Point(291, 151);
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_alex13));
                    break;

                case 3:
                    _state6.Location = new Point(0, 0);
                    StateManager.WaitFor(_state6.Play());
                    break;

                case 4:
                    NavBar.EnableButton(NavBarButton.MoveOn, false);
                    NavBar.LegacyShow(false, false);
                    break;

                case 5:
                    //click on the arrow to move on. But you must do so AFTER the audio has been heard:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_moveon));

                    //Show moveon arrow
                    NavBar.StartFlashing(NavBarButton.MoveOn);
                    NavBar.EnableButton(NavBarButton.MoveOn, false);
                    // No further case follows, so the state idles in default until the MoveOn
                    // press reaches OnMoveOnButton, which disposes _state6 and goes to
                    // ListenToAStory2.
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Transition2 - Audio instructions to sorting activity
        /// </summary>
        [State(ListenToAStory2)]
        public void ListenToAStory2_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Closes input opened at the end of ListenToAStory1; case 4 opens it again
                    // once the MoveOn prompt plays.
                    DisableUserInput();

                    _state7 = InitializeVideo("state7", null, true);
                    _alex14 = InitializeAudio("alex14", AudioType.Narration, AudioRequirement.Required, true);
                    break;

                case 1:
                    //You saw how one anwers _____1 is correct and one answers _____2 is correct....
                    StateManager.WaitFor(AudioManager.Play(_alex14));
                    break;

                case 2:
                    _state7.Location = new Point(0, 0);
                    StateManager.WaitFor(_state7.Play());
                    break;

                case 3:
                    NavBar.LegacyShow(false, false);
                    break;

                case 4:
                    //Can you find these objects ____1 and these objects____2?
                    StateManager.WaitFor(AudioManager.PlayInstruction(_moveon));

                    //Show moveon arrow
                    NavBar.StartFlashing(NavBarButton.MoveOn);
                    // Like ListenToAStory1, this state leaves only through OnMoveOnButton, which
                    // disposes _state7 and goes to SortObjects.
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(SortObjects)]
        public void SortObjects_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Entered once, from OnMoveOnButton, so the count starts at zero for the
                    // single sorting round.
                    _timesCorrect = 0;

                    //garbage collection
                    _background.Dispose();
                    _photo1.Dispose();
                    _photo2.Dispose();
                    // The ten pictures were already disposed in ListenToAStory1; clearing drops
                    // those references so the list can hold the six sorting objects.
                    _storyboard.Clear();

                    NavBar.StopFlashing(NavBarButton.MoveOn);
                    NavBar.DisableButton(NavBarButton.MoveOn, true);
                    NavBar.LegacyHide(false);

                    _venn = new List<IGraphic>(3);

                    _deployed = new Point(0, 0);
                    // The tray slides only horizontally, between x -685 (closed) and x 0 (open).
                    _retracted = new Point(-685, 0);

                    _alex15 = InitializeAudio("alex15", AudioType.Narration, AudioRequirement.Required, true);
                    _alex16 = InitializeAudio("alex16", AudioType.Narration, AudioRequirement.Required, true);
                    _alex17 = InitializeAudio("alex17", AudioType.Narration, AudioRequirement.Required, true);
                    _alex18 = InitializeAudio("alex18", AudioType.Narration, AudioRequirement.Required, true);
                    _alex19 = InitializeAudio("alex19", AudioType.Narration, AudioRequirement.Required, true);
                    _alex20 = InitializeAudio("alex20", AudioType.Narration, AudioRequirement.Required, true);
                    _alex21 = InitializeAudio("alex21", AudioType.Narration, AudioRequirement.Required, true);
                    _alex22 = InitializeAudio("alex22", AudioType.Narration, AudioRequirement.Required, true);

                    //Spread Objects into CompareAndContrast Venn Diagram
                    _background = InitializeGraphic("background2", null, false);
                    _vennBlue = InitializeGraphic("venn_blue", null, false);
                    _vennGreen = InitializeGraphic("venn_green", null, false);
                    _vennMiddle = InitializeGraphic("venn_middle", null, false);
                    _shirts = InitializeGraphic("shirts", null, false);
                    _flashlight = InitializeGraphic("flashlight", null, false);
                    _greenroomdoor = InitializeGraphic("greenDoor", null, false);
                    _blueroomdoor = InitializeGraphic("blueDoor", null, false);
                    _monster = InitializeGraphic("monster", null, false);
                    _present = InitializeGraphic("present", null, false);

                    _tray = InitializeGraphic("tray", null, false);
                    _trayButton1 = InitializeRectangleSprite();
                    _trayButton2 = InitializeRectangleSprite();
                    // Both hit areas get the same size through chained assignment: 133 wide and 72
                    // high.
                    _trayButton1.Width = _trayButton2.Width = 133;
                    _trayButton1.Height = _trayButton2.Height = 72;
                    break;

                case 1:
                    //graphics are so scaled, use this
                    _storyboard.Add(_shirts);
                    _storyboard.Add(_flashlight);
                    _storyboard.Add(_greenroomdoor);
                    _storyboard.Add(_blueroomdoor);
                    _storyboard.Add(_monster);
                    _storyboard.Add(_present);

                    _background.Location = new Point(0, 0);
                    _vennBlue.Location = new Point(394, 25);
                    _vennGreen.Location = new Point(22, 25);
                    _vennMiddle.Location = new Point(268, 48);
                    foreach (var item in _storyboard)
                    {
                        // Objects sit in the tray at three quarters size; CorrectPlacement resizes
                        // a placed object back to 1.
                        item.Resize(.75, true);
                        item.HighlightEffect = _tintEffect;
                        item.Dragging.IsEnabled = true;
                        item.PassthroughEvents = true;
                    }

                    // Each object is centred on y 520 using the Height read at this point; for
                    // example, a height of 100 gives a top edge of 520 - 50 = 470. The same Point
                    // is stored under Originallocation so the object can be sent back there.
                    _blueroomdoor.Vars[Originallocation] = _blueroomdoor.Location = new Point(19, 520 - _blueroomdoor.Height / 2.0);
                    _shirts.Vars[Originallocation] = _shirts.Location = new Point(128, 520 - _shirts.Height / 2.0);
                    _present.Vars[Originallocation] = _present.Location = new Point(260, 520 - _present.Height / 2.0);
                    _monster.Vars[Originallocation] = _monster.Location = new Point(389, 520 - _monster.Height / 2.0);
                    _flashlight.Vars[Originallocation] = _flashlight.Location = new Point(506, 520 - _flashlight.Height / 2.0);
                    _greenroomdoor.Vars[Originallocation] = _greenroomdoor.Location = new Point(608, 520 - _greenroomdoor.Height / 2.0);

                    _tray.Visible = false;
                    // The tray starts hidden at the closed x of -685, and case 7 shows it and
                    // slides it open.
                    _tray.Location = new Point(-685, 0);
                    _trayButton1.Location = new Point(0, 0);
                    _trayButton2.Location = new Point(666, 0);

                    // InitializeGraphic receives the tray as its second argument here, and the
                    // highlight sprite is then placed at x 666, the same x as _trayButton2.
                    var trayHighlight = InitializeGraphic("tray_hi", _tray, false);
                    _tray.HighlightSprite = trayHighlight;
                    trayHighlight.Location = new Point(666, 0);

                    // Each Venn section gets its own highlight sprite, set a few pixels up and
                    // left so it lines up with the section.
                    _vennBlue.HighlightSprite = InitializeGraphic("venn_blue_hi", _vennBlue, false);
                    _vennBlue.HighlightSprite.Location = new Point(-2, -4);

                    _vennGreen.HighlightSprite = InitializeGraphic("venn_green_hi", _vennGreen, false);
                    _vennGreen.HighlightSprite.Location = new Point(-4, -4);

                    _vennMiddle.HighlightSprite = InitializeGraphic("venn_middle_hi", _vennMiddle, false);
                    _vennMiddle.HighlightSprite.Location = new Point(-4, -3);

                    // OnGraphicPressMoved walks the sections in this order, blue then green then
                    // middle.
                    _venn.Add(_vennBlue);
                    _venn.Add(_vennGreen);
                    _venn.Add(_vennMiddle);
                    break;

                case 2:
                    //Play introduction to the Sort It Out Activity
                    StateManager.WaitFor(AudioManager.Play(_alex15));
                    break;

                case 3:
                    //Show graphics in storyboard highlights
                    //Gotcha!
                    foreach (var item in _storyboard)
                    {
                        // The six objects are highlighted together during _alex16, then cleared in
                        // case 4 before each Venn section is highlighted in turn during its own
                        // narration.
                        item.Highlight();
                    }
                    StateManager.WaitFor(AudioManager.Play(_alex16));
                    break;

                case 4:
                    //I see...

                    foreach (var item in _storyboard)
                    {
                        item.Unhighlight();
                    }
                    _vennBlue.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_alex17));

                    break;

                case 5:
                    //And I see...
                    _vennBlue.Unhighlight();
                    _vennGreen.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_alex18));
                    break;

                case 6:
                    //Just like these
                    _vennGreen.Unhighlight();
                    _vennMiddle.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_alex19));
                    break;

                case 7:
                    //But first I need to look in my collection bag!
                    _vennMiddle.Unhighlight();

                    //tada, slider
                    _tray.Visible = true;
                    // The slide and the wait both last 500, so the next case starts once the slide
                    // has finished.
                    _tray.SlideTo(_deployed, 500);

                    StateManager.WaitFor(Delay(500));
                    break;

                case 8:
                    _tray.StartFlashing();
                    StateManager.WaitFor(AudioManager.Play(_alex20));
                    break;

                case 9:
                    _tray.StopFlashing();

                    // The tray closes again before the open and close handlers are attached.
                    _tray.SlideTo(_retracted, 500);

                    // Opening the tray turns sorting off, so nothing can be dragged while the tray
                    // is out; only _trayButton2 stays usable to close it.
                    _trayButton1.PressEnded += (s, e) =>
                    {
                        _tray.Unhighlight();


                        _trayButton1.Disable();
                        _tray.StartFlashing();

                        DisableSorting();

                        //Tada
                        _tray.SlideTo(_deployed, 800);

                        //Proceed to the rest of the sorting instructions
                        _trayButton2.Enable();
                        NavBar.LegacyShow(false, false);
                    };

                    _trayButton1.PassthroughEvents = _trayButton2.PassthroughEvents = true;
                    _trayButton1.Enable();

                    // Closing the tray undoes the open handler and turns dragging back on through
                    // EnableSorting.
                    _trayButton2.PressEnded += (s, e) =>
                    {
                        _trayButton2.Disable();

                        //retract tray
                        _tray.SlideTo(_retracted, 500);
                        _tray.StopFlashing();

                        //Enable dragging objects and swiping tray

                        _trayButton1.Enable();
                        EnableSorting();
                    };

                    //The objects in the front of the tray are ... The objects in the middle of the collection tray are
                    StateManager.WaitFor(AudioManager.PlayInstruction(_alex21));
                    break;

                case 10:
                    // The drag handlers are attached once here, because this state runs only once.
                    foreach (var item in _storyboard)
                    {
                        item.PressMoved += OnGraphicPressMoved;
                        item.PressEnded += OnGraphicSectionPressEnded;
                    }

                    EnableSorting();
                    _trayButton1.Enable();
                    // Sorting now depends on the drag handlers: each drop sends control to
                    // CorrectPlacement or IncorrectPlacement, and this state idles in default.
                    NavBar.EnableButton(NavBarButton.Navigate, false);

                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Responding to dragging an object to the sort it out section(s)
        /// </summary>
        [State(CorrectPlacement)]
        public void CorrectPlacement_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Reloaded on every entry, since this state runs once per correct drop.
                    _correct = InitializeAudio("correct", AudioType.SoundEffect, AudioRequirement.Required, true);

                    _timesCorrect++;
                    break;

                case 1:
                    //Disable the graphics in the storyboard, the container (highlights etc), and the venn's overlap (don't know if necessary)
                    // and de... and deselect the object that is within the storyboard
                    foreach (var item in _storyboard)
                    {
                        // Everything is disabled while the placement feedback plays. The loop
                        // below also stops any flashing or highlight left by IncorrectPlacement's
                        // hint or by hovering.
                        item.Disable();
                    }

                    foreach (var item in _venn)
                    {
                        if (item.IsFlashing)
                            item.StopFlashing();

                        if (item.IsHighlighted)
                            item.Unhighlight();

                        item.Disable();
                    }

                    break;

                case 2:
                    // Not passed to WaitFor, so the sound plays while the object is resized and
                    // moved in the same step.
                    AudioManager.Play(_correct);

                    //resize the object that has been dragged to full proportion
                    _clicked.Resize(1, true);

                    //Each object needs a different default position
                    if (_clicked.Equals(_monster))
                    {
                        _clicked.Location = new Point(169, 40);
                    }
                    else if (_clicked.Equals(_greenroomdoor))
                    {
                        _clicked.Location = new Point(134, 209);
                    }
                    else if (_clicked.Equals(_blueroomdoor))
                    {
                        _clicked.Location = new Point(536, 219);
                    }
                    else if (_clicked.Equals(_present))
                    {
                        _clicked.Location = new Point(576, 60);
                    }
                    else if (_clicked.Equals(_flashlight))
                    {
                        _clicked.Location = new Point(346, 78);
                    }
                    else if (_clicked.Equals(_shirts))
                    {
                        _clicked.Location = new Point(336, 209);
                    }

                    // Disabled so the placed object cannot be dragged again.
                    _clicked.Disable();

                    //unhide real object placed in tray
                    _clicked.Visible = true;

                    //Hide graphic in storyboard and object(s) that move to the tray
                    _storyboard.Remove(_clicked);
                    break;

                case 3:
                    AudioManager.SetLastInstruction(_alex21);

                    //Jump to the last state if success achieved (must go to this method first)
                    if (_timesCorrect == 6)
                    {
                        StateManager.GoToState(Finish);
                        return;
                    }

                    //reenable
                    EnableSorting();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Responding to dragging an object to the sort it out section(s)
        /// </summary>
        [State(IncorrectPlacement)]
        public void IncorrectPlacement_State()
        {
            switch (StateManager.Interaction)
            {
                // Entered after a wrong drop, when OnGraphicSectionPressEnded has already disabled
                // and grayed every other unsorted object.
                case 0:
                    //Not sure.  Say the object while you ponder it before placing it in the right section.
                    _alex24 = InitializeAudio("alex24", AudioType.Narration, AudioRequirement.Required, true);
                    _alex25 = InitializeAudio("alex25", AudioType.Narration, AudioRequirement.Required, true);

                    //On no!  Your dragging the  into the incorrect section(s).
                    _incorrect = InitializeAudio("incorrect", AudioType.SoundEffect, AudioRequirement.Required, true);

                    // Stops the tray from opening while the feedback plays.
                    _trayButton1.Disable();
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_incorrect));

                    // The return move runs during the incorrect sound, because only the sound is
                    // passed to WaitFor.
                    _clicked.MoveTo((Point)_clicked.Vars[Originallocation], 150);
                    break;

                case 2:
                    // The flashlight and shirts belong in the middle section, so they get _alex24;
                    // the four single-section objects get _alex25.
                    if (_clicked.Equals(_flashlight) || _clicked.Equals(_shirts))
                    {
                        //"Not sure
                        StateManager.WaitFor(AudioManager.Play(_alex24));
                    }
                    else
                    {
                        //"Are you sure?  
                        StateManager.WaitFor(AudioManager.Play(_alex25));
                    }
                    break;

                case 3:
                    break;

                case 4:
                    // The hint uses the same mapping as OnGraphicSectionPressEnded: present and
                    // blue door go to blue, monster and green door go to green, and anything else
                    // goes to the middle section.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_alex22));

                    //Which venn do they belong to?
                    if (_clicked.Equals(_present) || _clicked.Equals(_blueroomdoor))
                    {
                        _vennBlue.StartFlashing();
                        _vennBlue.Enable();
                    }
                    else if (_clicked.Equals(_monster) || _clicked.Equals(_greenroomdoor))
                    {
                        _vennGreen.StartFlashing();
                        _vennGreen.Enable();
                    }
                    else
                    {
                        _vennMiddle.StartFlashing();
                        _vennMiddle.Enable();
                    }
                    break;

                case 5:
                    // Only the returned object and the tray button are enabled again; the other
                    // unsorted objects stay disabled and grayed until the next correct drop
                    // ungrays them. The state then idles until the object is dropped again.
                    _clicked.Enable();
                    _trayButton1.Enable();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Finish)]
        public void Finish_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _alexGoodjob = InitializeAudio("alex_goodjob", AudioType.MusicAndEffects, AudioRequirement.Required, true);
                    _alexFinish = InitializeAudio("alex_finish", AudioType.MusicAndEffects, AudioRequirement.Required, true);
                    _alexFinish2 = InitializeAudio("alex_finish2", AudioType.MusicAndEffects, AudioRequirement.Required, true);
                    _alexLetsgo = InitializeAudio("alex_letsgo", AudioType.Narration, AudioRequirement.Required, true);

                    // A full-width band across the lower screen, hidden until _alexFinish starts.
                    _finalText = InitializeText("Compare", 55, null);
                    _finalText.Location = new Point(0, 430);
                    _finalText.Width = 800;
                    _finalText.Height = 170;
                    _finalText.TextAlignment = TextAlignment.Center;
                    _finalText.VerticalContentAlignment = VerticalContentAlignment.Center;
                    _finalText.Visible = false;
                    break;

                case 1:
                    // The handlers are attached here, before case 3 plays both clips as one
                    // sequence, so they fire for that playback.
                    _alexFinish.Started += (sender, args) =>
                    {
                        _finalText.Visible = true;
                        _vennMiddle.StartFlashing();
                    };

                    _alexFinish.Stopped += (sender, args) => _vennMiddle.StopFlashing();

                    _alexFinish2.Started += (sender, args) =>
                    {
                        _vennBlue.StartFlashing();
                        _vennGreen.StartFlashing();
                        // The second clip swaps the same text object to the other word while the
                        // blue and green sections flash, and the text is hidden when that clip
                        // stops.
                        _finalText.SetText("Contrast");
                    };

                    _alexFinish2.Stopped +=
                        (sender, args) =>
                        {
                            _vennBlue.StopFlashing();
                            _vennGreen.StopFlashing();
                            _finalText.Visible = false;
                        };
                    break;

                //great I see all the objects that are ______
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_alexGoodjob));
                    break;

                case 3:
                    //What are these words?
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_alexFinish, _alexFinish2)));
                    break;

                case 4:
                    //Would you like to do this again or learn about another set of words? Just click on your choice.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_alexLetsgo));

                    // Shows the LetsGo button to end the lesson; no state change follows in this
                    // method.
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.StopFlashing(NavBarButton.LetsGo);
                    NavBar.LegacyShow(false, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion States

        #region SetPressEvents for Picture Pairs

        /// <summary>
        /// Ties two pictures together as one pair: pressing either one highlights both, releasing
        /// either one clears both, and a completed press records the pair and goes to
        /// switchToState.
        /// </summary>
        private void SetPressEventsOnPicturePair(IGraphic sprite1, IGraphic sprite2, int switchToState)
        {
            // These handlers are added with +=. IntroToCompare and IntroToContrast both call this
            // method on the same sprites, so after both have run, one press fires the handlers
            // from both calls. Each Pressed handler acts only in the state that added it.
            var ownerState = StateManager.State;

            // The highlight handlers are not guarded by state, so after both rounds have wired a
            // pair, each press runs the same highlight calls twice.
            sprite1.PressBegan += (sender, args) =>
            {
                sprite1.Highlight();
                sprite2.Highlight();
            };

            sprite2.PressBegan += (sender, args) =>
            {
                sprite1.Highlight();
                sprite2.Highlight();
            };

            sprite1.PressEnded += (sender, args) =>
            {
                sprite1.Unhighlight();
                sprite2.Unhighlight();
            };

            sprite2.PressEnded += (sender, args) =>
            {
                sprite1.Unhighlight();
                sprite2.Unhighlight();
            };

            sprite1.Pressed += (s, e) =>
            {
                if (!StateManager.State.Equals(ownerState))
                    return;

                // sprite1 is always stored in _clicked1, whichever sprite was pressed, so
                // CompareOrContrastCorrect can test the first member of each pair.
                _clicked1 = sprite1;
                _clicked2 = sprite2;

                StateManager.GoToState(switchToState);
            };

            sprite2.Pressed += (s, e) =>
            {
                if (!StateManager.State.Equals(ownerState))
                    return;

                _clicked1 = sprite1;
                _clicked2 = sprite2;

                StateManager.GoToState(switchToState);
            };
        }

        #endregion SetPressEvents for Picture Pairs

        #region VennDiagram Drag Methods

        /// <summary>
        /// Enables and ungrays, or disables and grays, every unsorted object except the one given.
        /// A null argument changes nothing.
        /// </summary>
        private void EnableDisableStoryboardGraphicsExcept(bool enable, IGraphic excludeGraphic)
        {
            if (excludeGraphic == null)
            {
                return;
            }

            foreach (var item in _storyboard)
            {
                // Compares references, so only the exact excluded instance is skipped.
                if (item != excludeGraphic)
                {
                    // In the shown code this is the only place Ungray runs, and only the
                    // correct-drop branch passes true; objects grayed by a wrong drop stay gray
                    // until the next correct one.
                    if (enable)
                    {
                        item.Enable();
                        item.Ungray();
                    }
                    else
                    {
                        item.Disable();
                        item.Gray();
                    }
                }
            }
        }

        /// <summary>
        /// Since CorrectPlacement removes sorted objects from _storyboard, this enables only the
        /// objects still to be sorted, along with all three sections and the open-tray button.
        /// </summary>
        private void EnableSorting()
        {
            foreach (var item in _storyboard)
            {
                item.Enable();
            }

            foreach (var item in _venn)
            {
                item.Enable();
            }

            _trayButton1.Enable();
        }

        /// <summary>
        /// The mirror of EnableSorting, used when the tray opens; it also disables the open-tray
        /// button.
        /// </summary>
        private void DisableSorting()
        {
            foreach (var item in _storyboard)
            {
                item.Disable();
            }

            foreach (var item in _venn)
            {
                item.Disable();
            }

            _trayButton1.Disable();
        }

        private void OnGraphicPressMoved(object sender, PressEventArgs pressEventArgs)
        {
            // No hover highlighting while IncorrectPlacement runs, so the flashing hint section is
            // the only one marked.
            if (StateManager.State == IncorrectPlacement)
            {
                return;
            }

            //item underneath current positon
            var highlight = pressEventArgs.SpritesUnderPoint.NextSprite as IGraphic;

            //loop throught the venn graphics

            foreach (var spr in _venn)
            {
                //short circuit
                if (spr.IsHighlighted)
                {
                    if (highlight == null || highlight != spr)
                    {
                        spr.Unhighlight();
                        continue;
                    }
                }

                if (highlight != null && !highlight.IsHighlighted)
                {
                    highlight.Highlight();
                }
            }
        }

        private void OnGraphicSectionPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            // The handler is attached only to the six sorting objects in SortObjects case 10, so
            // the sender is one of them.
            _clicked = (IGraphic)sender;

            var spriteUnderPoint = pressEventArgs.SpritesUnderPoint;

            //Return pressed object back to its original place if not NOT over a section in the venn diagram
            if (spriteUnderPoint.NextSprite == null)
            {
                _clicked.MoveTo((Point)_clicked.Vars[Originallocation], 150);

                return;
            }

            var highlight = pressEventArgs.SpritesUnderPoint.NextSprite as IGraphic;

            // If the sprite under the point is not an IGraphic, the method returns and the object
            // stays where it was dropped.
            if (highlight == null)
            {
                return;
            }

            //unhighlight the different venn section(s), it is being changed
            highlight.Unhighlight();

            //was it a correct pick?
            var correct = false;

            // Only six drops count as correct: present or blue door on blue, monster or green door
            // on green, flashlight or shirts on the middle section; any other target is wrong.
            if ((highlight.Equals(_vennBlue) && _clicked.Equals(_present))
                || (highlight.Equals(_vennBlue) && _clicked.Equals(_blueroomdoor)))
            {
                correct = true;
            }
            else if ((highlight.Equals(_vennGreen) && _clicked.Equals(_monster))
                || (highlight.Equals(_vennGreen) && _clicked.Equals(_greenroomdoor)))
            {
                correct = true;
            }
            else if ((highlight.Equals(_vennMiddle) && _clicked.Equals(_flashlight))
                || (highlight.Equals(_vennMiddle) && _clicked.Equals(_shirts)))
            {
                correct = true;
            }

            if (correct)
            {
                //re-enable all other objects in storyboard
                EnableDisableStoryboardGraphicsExcept(true, _clicked);

                StateManager.GoToState(CorrectPlacement);
                return;
            }

            //If dragged to an incorrect section
            //gray out all other objects in storyboard

            EnableDisableStoryboardGraphicsExcept(false, _clicked);

            StateManager.GoToState(IncorrectPlacement);
        }

        #endregion VennDiagram Drag Methods

        #region Override default Automatic Audio Handlers

        /// <summary>
        /// This override does not call the base method, so the base reaction to audio start is
        /// replaced; here only a clip named alex23 highlights the tray.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            if (e.AudioRecord.Name == "alex23")
            {
                _tray.Highlight();
            }
        }

        /// <summary>
        /// Pairs with AudioManager_AudioStarted: when the alex23 clip stops, the tray highlight is
        /// cleared; other clips are ignored.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (e.AudioRecord.Name == "alex23")
            {
                _tray.Unhighlight();
            }
        }

        #endregion overrides

        #region On Move On Button

        /// <summary>
        /// The MoveOn press is the only way out of the two story states. In any other state, this
        /// method just hides the nav bar.
        /// </summary>
        public override void OnMoveOnButton()
        {
            NavBar.LegacyHide(false);
            // Each story video is disposed here rather than in its own state, because that state
            // has no case left to run after the MoveOn prompt.
            if (StateManager.State.Equals(ListenToAStory1))
            {
                _state6.Dispose();
                StateManager.GoToState(ListenToAStory2);
            }
            else if (StateManager.State.Equals(ListenToAStory2))
            {
                _state7.Dispose();
                StateManager.GoToState(SortObjects);
            }
        }

        #endregion On Move On Button
    }
}
