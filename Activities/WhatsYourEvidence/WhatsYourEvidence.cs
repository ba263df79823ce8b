/*
 * Runs an evidence-finding lesson as a chain of numbered states. Intro, GoToDad and Tablet play
 * narration over changing scenes. FindEvidence lets the child press hotspots on a small kitchen
 * picture, and FindEvidenceEnd and TakeEvidenceToDad close the activity by flashing the Continue
 * button. Each state method switches on StateManager.Interaction, does one step per case, hands
 * audio, video or delays to StateManager.WaitFor, and calls GoToState after its last step; assets
 * are created by an Init method in case 0 of the state that first needs them, so later states rely
 * on fields set earlier. Press handlers record finds in shared flags, append notepad lines and
 * route to the feedback or incorrect-click states, while narration cue points reveal the help text
 * and tablet highlights.
 */
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.WhatsYourEvidence
{
    [ProductFeature(Product.BookOfTutu)]
    [ActivityVisibility(ReleaseLevel.Empty, ReleaseVisibility.None)]
    [ActivitySequenceName("Evidence")]
    public class WhatsYourEvidence : Activity
    {
        /// <summary>
        /// State ids used by the State attributes and by GoToState. The ids 41 and 42 are side
        /// states entered from press handlers during the search; they hand control back by
        /// re-enabling input, not by calling GoToState back to 40.
        /// </summary>
        protected const int IntroState = 10;
        protected const int GoToDadState = 20;
        protected const int TabletState = 30;
        protected const int FindEvidenceState = 40;
        protected const int EvidenceFoundFeedbackAudioState = 41;
        protected const int IncorrectClickState = 42;
        protected const int FindEvidenceEndState = 50;
        protected const int TakeEvidenceToDadState = 60;

        /// <summary>
        /// _margoLabel is created in GoToDad step 7. _evidenceHelp is created hidden in GoToDad
        /// step 9 and is shown only by the cue points of _instruct10 and _instruct19.
        /// </summary>
        private IText _evidenceHelp;
        private IText _margoLabel;

        /// <summary>
        /// Notepad lines in the order the child found them; each one is created as a child of
        /// _notepad.
        /// </summary>
        private List<IText> _notepadText;

        private List<IGraphic> _evidenceHighlightGraphics;

        /// <summary>
        /// _notepadTextLocations holds exactly one entry at a time: the position for the next
        /// notepad line. _evidenceHotspotLocations is indexed in step with _evidenceHotspots, and
        /// _evidenceHighlightLocations in step with _evidenceHighlightGraphics, so the lengths of
        /// each pair must match.
        /// </summary>
        private List<Point>
            _evidenceHotspotLocations,
            _notepadTextLocations,
            _evidenceHighlightLocations;

        /// <summary>
        /// Four press areas. Indexes 0 and 1 map to highlights 0 and 1, while indexes 2 and 3 both
        /// map to highlight 2 and to Evidence3Pressed.
        /// </summary>
        private List<IRectangleSprite> _evidenceHotspots;
        /// <summary>
        /// Read-only protected accessors expose the private fields to derived classes. The list
        /// properties return the field references themselves, so a caller can change the list
        /// contents through them.
        /// </summary>
        protected List<IText> Test_notepadText
        {
            get
            {
                return this._notepadText;
            }
        }

        protected List<IGraphic> Test_evidenceHighlightGraphics
        {
            get
            {
                return this._evidenceHighlightGraphics;
            }
        }

        protected IGraphic Test_dirtyKitchenSmall
        {
            get
            {
                return this._dirtyKitchenSmall;
            }
        }

        protected List<Point> Test_evidenceHotspotLocations
        {
            get
            {
                return this._evidenceHotspotLocations;
            }
        }

        protected List<Point> Test_notepadTextLocations
        {
            get
            {
                return this._notepadTextLocations;
            }
        }

        protected List<Point> Test_evidenceHighlightLocations
        {
            get
            {
                return this._evidenceHighlightLocations;
            }
        }

        protected List<IRectangleSprite> Test_evidenceHotspots
        {
            get
            {
                return this._evidenceHotspots;
            }
        }

        protected IRectangleSprite Test_evidenceRect1
        {
            get
            {
                return this._evidenceRect1;
            }
        }

        protected IRectangleSprite Test_evidenceRect2
        {
            get
            {
                return this._evidenceRect2;
            }
        }

        protected IRectangleSprite Test_evidenceRect3
        {
            get
            {
                return this._evidenceRect3;
            }
        }

        protected IText Test_evidenceHelp
        {
            get
            {
                return this._evidenceHelp;
            }
        }

        protected IText Test_margoLabel
        {
            get
            {
                return this._margoLabel;
            }
        }

        protected bool Test_evidence1Pressed
        {
            get
            {
                return this._evidence1Pressed;
            }
        }

        protected bool Test_evidence2Pressed
        {
            get
            {
                return this._evidence2Pressed;
            }
        }

        protected bool Test_evidence3Pressed
        {
            get
            {
                return this._evidence3Pressed;
            }
        }

        protected bool Test_playCorrectSfx
        {
            get
            {
                return this._playCorrectSfx;
            }
        }

        protected int Test__examplesHighlightCounter
        {
            get
            {
                return this._examplesHighlightCounter;
            }
        }

        protected int Test_incorrectClickCount
        {
            get
            {
                return this._incorrectClickCount;
            }
        }

        protected IGraphic Test_hintButton
        {
            get
            {
                return this._hintButton;
            }
        }

        /// <summary>
        /// One found flag per piece of evidence; when all three are true,
        /// EvidenceFoundFeedbackAudio_State step 2 ends the search. _playCorrectSfx tells that
        /// state whether the latest press was a new find.
        /// </summary>
        private bool
            _evidence1Pressed,
            _evidence2Pressed,
            _evidence3Pressed,
            _playCorrectSfx;
        
        /// <summary>
        /// Chooses between the video splash and the still image. Only the matching one of
        /// _splashscreen and _stillSplashScreen is ever created, so every use of either must test
        /// this flag first.
        /// </summary>
        private readonly bool _devicePlaysMP4;
        
        /// <summary>
        /// _examplesHighlightCounter counts the cue points of _instruct20 and is never reset.
        /// _incorrectClickCount counts kitchen misses since the last hint replay or new find.
        /// </summary>
        private int
            _examplesHighlightCounter,
            _incorrectClickCount;

        private IRectangleSprite
            _evidenceRect1,
            _evidenceRect2,
            _evidenceRect3,
            _evidenceRectSpeechBubble,
            _whiteBackground,
            _definitionHighlight,
            _examplesHighlight,
            _examplesHelper;

        /// <summary>
        /// Field numbers do not follow the asset names. For example, _instruct8 holds Instruct1Dad,
        /// and _instruct20 holds Instruct11Van, which plays between _instruct12 and _instruct13.
        /// _evidenceFeedbackAudio is never loaded itself; after a find it points at _instruct15,
        /// _instruct16 or _instruct17.
        /// </summary>
        private IAudio
            _instruct1,
            _instruct2,
            _instruct3,
            _instruct4,
            _instruct5,
            _instruct6,
            _instruct7,
            _instruct8,
            _instruct9,
            _instruct10,
            _instruct11,
            _instruct12,
            _instruct13,
            _instruct14,
            _instruct15,
            _instruct16,
            _instruct17,
            _instruct18,
            _instruct19,
            _instruct20,
            _instruct21,
            _instruct22,
            _evidenceFeedbackAudio,
            _letsgoAudio,
            _incorrectSfx,
            _correctSfx;
        
        private IGraphic
            _backgroundBlue,
            _dadGraphic,
            _margoGraphic,
            _cleanKitchen,
            _dirtyKitchen,
            _dirtyKitchenSmall,
            _notepad,
            _tabletGraphic,
            _hintButton,
            _stillSplashScreen;

        private IVideo _splashscreen;
        
        /// <summary>
        /// Sets the video flag once from the platform: true on iPad or Android, false everywhere
        /// else.
        /// </summary>
        public WhatsYourEvidence(ActivityDependencies dependencies) : base(dependencies)
        {
            if (Application.IsIPad || Application.IsAndroid)
            {
                this._devicePlaysMP4 = true;
            }
            else
            {
                this._devicePlaysMP4 = false;
            }
        }
        
        #region States

        /// <summary>
        /// Loads the intro assets in step 0 with input blocked and downloads the video on MP4
        /// devices. It then shows the splash, swaps the clean kitchen for the dirty one while
        /// narration plays, and moves to GoToDadState.
        /// </summary>
        [State(IntroState)]
        public void Intro_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    InitIntroStateAudioAndGraphics();
                    break;

                // Only MP4 devices wait for the video download; on other devices this step does
                // nothing.
                case 1:
                    if (this._devicePlaysMP4)
                    {
                        StateManager.WaitFor(this._splashscreen.Download());
                    }
                    break;

                // On MP4 devices this step waits on the video, and _instruct1 starts alongside it
                // without being waited on. On other devices the still image is shown and the step
                // waits on _instruct1.
                case 2:
                    this._whiteBackground.Location = Point.Origin;
                    this._backgroundBlue.Location = Point.Origin;
                    if (this._devicePlaysMP4)
                    {
                        this._splashscreen.Location = Point.Origin;
                        StateManager.WaitFor(this._splashscreen.Play());
                        AudioManager.Play(this._instruct1);
                    }
                    else
                    {
                        this._stillSplashScreen.Location = Point.Origin;
                        StateManager.WaitFor(AudioManager.Play(this._instruct1));
                    }
                    break;

                case 3:
                    StateManager.WaitFor(Delay(1500));
                    break;

                // Hides whichever splash step 2 showed, using the same flag, before revealing the
                // clean kitchen.
                case 4:
                    if (this._devicePlaysMP4)
                    {
                        this._splashscreen.Visible = false;
                    }
                    else
                    {
                        this._stillSplashScreen.Visible = false;
                    }
                    this._cleanKitchen.Location = Point.Origin;
                    StateManager.WaitFor(AudioManager.Play(this._instruct2));
                    break;

                case 5:
                    StateManager.WaitFor(Delay(500));
                    break;

                case 6:
                    StateManager.WaitFor(AudioManager.Play(this._instruct3));
                    break;

                case 7:
                    // The dirty kitchen is placed before the clean one is hidden. The step waits
                    // on _instruct4 followed by _instruct5, played as a single sequence.
                    this._dirtyKitchen.Location = Point.Origin;
                    this._cleanKitchen.Visible = false;
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(this._instruct4, this._instruct5)));
                    break;

                case 8:
                    StateManager.WaitFor(Delay(500));
                    break;

                case 9:
                    StateManager.GoToState(GoToDadState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Shows Dad, then Margo with a name label, then Dad again with the hidden help text. It
        /// waits on each narration and a short pause, then moves to TabletState.
        /// </summary>
        [State(GoToDadState)]
        public void GoToDad_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    InitGoToDadStateAudioAndGraphics();
                    break;

                case 1:
                    this._dirtyKitchen.Visible = false;
                    this._dadGraphic.Location = Point.Origin;
                    StateManager.WaitFor(AudioManager.Play(this._instruct6));
                    break;

                case 2:
                    StateManager.WaitFor(Delay(500));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(this._instruct7));
                    break;

                case 4:
                    StateManager.WaitFor(Delay(500));
                    break;

                case 5:
                    StateManager.WaitFor(AudioManager.Play(this._instruct8));
                    break;

                case 6:
                    StateManager.WaitFor(Delay(500));
                    break;

                case 7:
                    // _margoLabel is created here rather than in the init method, so it is null
                    // before this step.
                    this._margoLabel = InitializeText("Margo");
                    this._margoLabel.FontSize = 60;
                    this._dadGraphic.Visible = false;
                    this._margoGraphic.Location = Point.Origin;
                    this._margoLabel.Location = new Point(530, 100);
                    StateManager.WaitFor(AudioManager.Play(this._instruct9));
                    break;

                case 8:
                    StateManager.WaitFor(Delay(500));
                    break;

                // _evidenceHelp must exist before _instruct10 plays, because the cue handler
                // hooked in InitGoToDadStateAudioAndGraphics sets its Visible flag. It starts
                // hidden so that the cue decides when it appears.
                case 9:
                    this._margoLabel.Visible = false;
                    this._margoGraphic.Visible = false;
                    this._dadGraphic.Visible = true;
                    this._evidenceHelp = InitializeText("Evidence - How do you know?");
                    this._evidenceHelp.FontSize = 30;
                    this._evidenceHelp.Width = 250;
                    this._evidenceHelp.Location = new Point(60, 175);
                    this._evidenceHelp.Visible = false;
                    StateManager.WaitFor(AudioManager.Play(this._instruct10));
                    break;

                case 10:
                    StateManager.WaitFor(Delay(1000));
                    break;

                case 11:
                    StateManager.GoToState(TabletState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Shows the tablet and plays four narrations. The cue in _instruct12 shows the definition
        /// highlight, step 5 hides it, the cues in _instruct20 then walk through the example
        /// highlights, and step 9 hides those before moving to FindEvidenceState.
        /// </summary>
        [State(TabletState)]
        public void Tablet_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    InitTabletStateAudioAndGraphics();
                    break;

                case 1:
                    // The help text shown by the GoToDad cue is hidden here together with Dad.
                    this._dadGraphic.Visible = false;
                    this._evidenceHelp.Visible = false;
                    this._tabletGraphic.Location = Point.Origin;
                    StateManager.WaitFor(AudioManager.Play(this._instruct11));
                    break;

                case 2:
                    StateManager.WaitFor(Delay(500));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(this._instruct12));
                    break;

                case 4:
                    StateManager.WaitFor(Delay(500));
                    break;

                case 5:
                    this._definitionHighlight.Visible = false;
                    StateManager.WaitFor(AudioManager.Play(this._instruct20));
                    break;

                case 6:
                    StateManager.WaitFor(Delay(500));
                    break;

                case 7:
                    StateManager.WaitFor(AudioManager.Play(this._instruct13));
                    break;

                case 8:
                    StateManager.WaitFor(Delay(500));
                    break;

                case 9:
                    this._examplesHighlight.Visible = false;
                    this._examplesHelper.Visible = false;
                    StateManager.GoToState(FindEvidenceState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Lays out the search screen and enables the hotspots, the kitchen and the hint button,
        /// then plays _instruct14 and _instruct22. After this, progress comes only from press
        /// handlers, which jump to the feedback or incorrect-click states.
        /// </summary>
        [State(FindEvidenceState)]
        public void FindEvidence_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    InitFindEvidenceStateAudioAndGraphics();
                    break;

                case 1:
                    // Hiding the kitchen's children hides the three highlight graphics created
                    // with it as parent, until a find or the hint shows them.
                    this._definitionHighlight.Visible = false;
                    this._tabletGraphic.Visible = false;
                    this._dirtyKitchenSmall.CenterRegPoint(false, true, false);
                    this._dirtyKitchenSmall.Location = new Point(250, 300);
                    foreach (ISprite child in this._dirtyKitchenSmall.Children)
                    {
                        child.Visible = false;
                    }
                    this._notepad.CenterRegPoint(false, true, false);
                    this._notepad.Location = new Point(644, 300);
                    this._backgroundBlue.Location = Point.Origin;

                    // The hint button shares the kitchen's X, and its Y is the kitchen Y minus
                    // half the kitchen height minus 30. For example, with the kitchen at Y 300 and
                    // a 400-high image, the button sits at Y 300 - 200 - 30 = 70.
                    this._hintButton.CenterRegPoint(false, true, false);
                    this._hintButton.Location = new Point(this._dirtyKitchenSmall.Location.X,
                        this._dirtyKitchenSmall.Location.Y - this._dirtyKitchenSmall.Height/2 - 30);
                    // The highlight sprite gets the same registration and location so that it
                    // lines up with the button.
                    this._hintButton.HighlightSprite.CenterRegPoint(false, true, false);
                    this._hintButton.HighlightSprite.Location = this._hintButton.Location;
                    // Registers _instruct22, the same clip that is replayed after every third miss
                    // in a row.
                    this.AudioManager.SetLastInstruction(this._instruct22);

                    EnableEvidenceHotspots();
                    this._dirtyKitchenSmall.Enable();
                    this._hintButton.Enable();
                    // Input opens before the narration in steps 2 to 5, so the child can press
                    // hotspots while that narration is still running.
                    EnableUserInput(15000);
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(this._instruct14));
                    break;

                case 3:
                    StateManager.WaitFor(Delay(500));
                    break;

                case 4:
                    // While _instruct22 plays, AudioManager_AudioStarted and
                    // AudioManager_AudioStopped start and stop the hint button's flashing.
                    StateManager.WaitFor(AudioManager.PlayInstruction(this._instruct22));
                    break;

                case 5:
                    StateManager.WaitFor(Delay(500));
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Entered from an Evidence handler on every hotspot press, whether the press is a new find
        /// or a repeat.
        /// </summary>
        [State(EvidenceFoundFeedbackAudioState)]
        public void EvidenceFoundFeedbackAudio_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    // When _playCorrectSfx is false (a press on evidence already found), nothing
                    // is waited on and the step simply moves on. On a new find, the correct sound
                    // plays at 0.5 first.
                    if (this._playCorrectSfx)
                    {
                        StateManager.WaitFor(AudioManager.PlaySfx(this._correctSfx, 0.5f));
                    }
                    else
                    {
                        break;
                    }
                    break;

                case 1:
                    // _evidenceFeedbackAudio changes only on a new find, so a repeat press replays
                    // the clip of the most recent find.
                    StateManager.WaitFor(AudioManager.Play(this._evidenceFeedbackAudio));
                    break;

                case 2:
                    // When all three flags are set, the search ends. Otherwise input is
                    // re-enabled, and the state idles in the default branch until another press
                    // jumps away.
                    if (this._evidence1Pressed && this._evidence2Pressed && this._evidence3Pressed)
                    {
                        StateManager.GoToState(FindEvidenceEndState);
                    }
                    else
                    {
                        EnableUserInput(15000);
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Entered whenever the kitchen picture itself is pressed.
        /// </summary>
        [State(IncorrectClickState)]
        public void IncorrectClick_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Every third miss in a row blocks input, waits on the incorrect sound
                    // followed by _instruct22, and resets the count; other misses play the sound
                    // without waiting or blocking. For example, misses 1 and 2 play only the
                    // sound, and miss 3 adds the instruction and sets the count back to 0. A new
                    // find also sets it to 0.
                    this._incorrectClickCount++;
                    if (this._incorrectClickCount % 3 == 0)
                    {
                        DisableUserInput(true);
                        StateManager.WaitFor(
                            AudioManager.Play(new AudioSequence(this._incorrectSfx, this._instruct22)));
                        this._incorrectClickCount = 0;
                    }
                    else
                    {
                        AudioManager.Play(this._incorrectSfx);
                    }
                    break;

                case 1:
                    // Reopens input after either branch so the search can continue from this
                    // state.
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Blocks input and disables the hotspots before the closing narration, so no later press
        /// can re-enter the feedback states.
        /// </summary>
        [State(FindEvidenceEndState)]
        public void FindEvidenceEnd_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    DisableEvidenceHotspots();
                    StateManager.WaitFor(Delay(1000));
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(this._instruct18));
                    break;

                case 2:
                    StateManager.WaitFor(Delay(500));
                    break;

                case 3:
                    StateManager.GoToState(TakeEvidenceToDadState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Hides the search screen and shows Dad, then plays _instruct19, whose cue shows the help
        /// text again. It then sets the Continue button flashing and re-enables input.
        /// </summary>
        [State(TakeEvidenceToDadState)]
        public void TakeEvidenceToDadState_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    InitTakeEvidenceToDadStateAudioAndGraphics();
                    break;

                case 1:
                    SetEvidenceHotspotsVisibility(false);
                    this._dirtyKitchenSmall.Visible = false;
                    this._notepad.Visible = false;
                    this._hintButton.Visible = false;
                    this._dadGraphic.Visible = true;
                    StateManager.WaitFor(AudioManager.PlayInstruction(this._instruct19));
                    break;

                case 2:
                    StateManager.WaitFor(Delay(1500));
                    break;

                case 3:
                    // _letsgoAudio is started without waiting on it, so the Continue button is set
                    // up while it plays.
                    AudioManager.PlayInstruction(this._letsgoAudio);
                    NavBar.EnableButton(NavBarButton.Continue, false);
                    NavBar.StartFlashing(NavBarButton.Continue);
                    NavBar.LegacyShow(false);
                    break;

                case 4:
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region Init Functions

        /// <summary>
        /// Creates only what the intro uses. The splash asset is chosen by _devicePlaysMP4, and the
        /// other one stays null.
        /// </summary>
        private void InitIntroStateAudioAndGraphics()
        {
            this._instruct1 = InitializeAudio("Instruct1Van", AudioType.VoiceOver);
            this._instruct2 = InitializeAudio("Instruct2Van", AudioType.VoiceOver);
            this._instruct3 = InitializeAudio("Instruct3Van", AudioType.VoiceOver);
            this._instruct4 = InitializeAudio("Instruct4Van", AudioType.VoiceOver);
            this._instruct5 = InitializeAudio("Instruct5Van", AudioType.VoiceOver);

            // A full 800 by 600 white rectangle, placed at the origin in Intro step 2.
            Rect r = new Rect(0, 0, 800, 600);
            this._whiteBackground = InitializeRectangleSprite(r, null);
            this._whiteBackground.SetColor(Colors.White);

            this._backgroundBlue = InitializeGraphic("BackgroundBlue", null);
            this._cleanKitchen = InitializeGraphic("CleanKitchen", null);
            
            this._dirtyKitchen = InitializeGraphic("DirtyKitchen", null);

            if (this._devicePlaysMP4)
            {
                this._splashscreen = InitializeVideo("Splash", null, true);
            }
            else
            {
                this._stillSplashScreen = InitializeGraphic("EvidenceIntro", null);
            }
        }

        /// <summary>
        /// The cue handler for _instruct10 is hooked here, even though the text it reveals is
        /// created later, in GoToDad step 9, before _instruct10 plays.
        /// </summary>
        private void InitGoToDadStateAudioAndGraphics()
        {
            this._instruct6 = InitializeAudio("Instruct6Van", AudioType.VoiceOver);
            this._instruct7 = InitializeAudio("Instruct7Van", AudioType.VoiceOver);
            this._instruct8 = InitializeAudio("Instruct1Dad", AudioType.VoiceOver);
            this._instruct9 = InitializeAudio("Instruct8Van", AudioType.VoiceOver);
            this._instruct10 = InitializeAudio("Instruct2Dad", AudioType.VoiceOver);
            this._instruct10.CuePointReached += ShowEvidenceHelpOnCuePointReached;
            this._dadGraphic = InitializeGraphic("Dad", null);
            this._margoGraphic = InitializeGraphic("Margo", null);
        }

        /// <summary>
        /// Hooks the two highlight handlers. _instruct12 drives the definition highlight, and
        /// _instruct20 drives the four-step examples highlight.
        /// </summary>
        private void InitTabletStateAudioAndGraphics()
        {
            this._instruct11 = InitializeAudio("Instruct9Van", AudioType.VoiceOver);
            this._instruct12 = InitializeAudio("Instruct10Van", AudioType.VoiceOver);
            this._instruct13 = InitializeAudio("Instruct12Van", AudioType.VoiceOver);
            this._instruct20 = InitializeAudio("Instruct11Van", AudioType.VoiceOver);
            this._instruct12.CuePointReached += HighlightEvidenceDefinitionOnCuePointReached;
            this._instruct20.CuePointReached += HighlightExamplesOnCuePointReached;
            this._tabletGraphic = InitializeGraphic("TabletTilted", null);
            CreateTabletHighlightRectangles();
        }

        /// <summary>
        /// Creates the three yellow rectangles hidden, and the cue handlers later position them.
        /// _examplesHighlight is tilted 5 and _examplesHelper 5.5 about Z, both at 0.3 opacity; the
        /// definition rectangle gets its tilt and opacity only when its cue fires.
        /// </summary>
        private void CreateTabletHighlightRectangles()
        {
            this._definitionHighlight = this.InitializeRectangleSprite(new Rect(0, 0, 280, 75), null);
            this._definitionHighlight.SetColor(Colors.Yellow);
            this._definitionHighlight.Visible = false;

            this._examplesHighlight = this.InitializeRectangleSprite(new Rect(0, 0, 219, 35), null);
            this._examplesHighlight.SetColor(Colors.Yellow);
            this._examplesHighlight.Opacity = 0.3;
            this._examplesHighlight.Rotate(5, true, Axis.Z);
            this._examplesHighlight.Visible = false;

            this._examplesHelper = this.InitializeRectangleSprite(new Rect(0, 0, 293, 90), null);
            this._examplesHelper.SetColor(Colors.Yellow);
            this._examplesHelper.Opacity = 0.3;
            this._examplesHelper.Rotate(5.5, true, Axis.Z);
            this._examplesHelper.Visible = false;
        }

        /// <summary>
        /// Loads the search audio and graphics and wires the kitchen and the hint button. The three
        /// highlight graphics are children of the kitchen picture, listed as jacket, handprint and
        /// mom to match the hotspot and location indexes used by the handlers.
        /// </summary>
        private void InitFindEvidenceStateAudioAndGraphics()
        {
            this._instruct14 = InitializeAudio("Instruct13Van", AudioType.VoiceOver);
            this._instruct15 = InitializeAudio("Instruct15Van", AudioType.VoiceOver);
            this._instruct16 = InitializeAudio("Instruct14Van", AudioType.VoiceOver);
            this._instruct17 = InitializeAudio("Instruct1Mom", AudioType.VoiceOver);
            this._instruct18 = InitializeAudio("Instruct16Van", AudioType.VoiceOver);
            this._instruct22 = InitializeAudio("Instruct18Van", AudioType.VoiceOver);

            this._incorrectSfx = InitializeAudio("IncorrectSFX", AudioType.Sfx);
            this._correctSfx = InitializeAudio("CorrectSFX", AudioType.Sfx);

            this._dirtyKitchenSmall = InitializeGraphic("DirtyKitchenSmall", null);
            this._dirtyKitchenSmall.Pressed += DirtyKitchenSmallOnPressed;

            this._notepad = InitializeGraphic("Notepad", null);

            this._hintButton = InitializeGraphic("HintButton", null);
            this._hintButton.HighlightSprite = InitializeGraphic("HintButtonHighlight", null);
            this._hintButton.PressBegan += HintButtonOnPressBegan;
            this._hintButton.PressEnded += HintButtonOnPressEnded;
            this._hintButton.Pressed += HintButtonOnPressed;
            
            this._evidenceHighlightGraphics = new List<IGraphic>();

            IGraphic
                jacket = InitializeGraphic("JacketHighlight", this._dirtyKitchenSmall),
                handprint = InitializeGraphic("HandprintHighlight", this._dirtyKitchenSmall),
                mom = InitializeGraphic("MomHighlight", this._dirtyKitchenSmall);

            this._evidenceHighlightGraphics.Add(jacket);
            this._evidenceHighlightGraphics.Add(handprint);
            this._evidenceHighlightGraphics.Add(mom);
            // Moves all highlights to (-1000, -1000) until a find or the hint places them at their
            // entries in _evidenceHighlightLocations.
            SetEvidenceHighlightGraphicsLocation(new Point(-1000, -1000));

            this._notepadText = new List<IText>();

            // One position per rectangle, in CreateEvidenceRectangles order. This list must be
            // built before that call, which reads it.
            this._evidenceHotspotLocations = new List<Point>
            {
                new Point(16, 302),
                new Point(205, 322),
                new Point(360, 185),
                new Point(272, 144)
            };

            // Start of the first notepad line. Each find replaces this entry with the spot below
            // the line it just added.
            this._notepadTextLocations = new List<Point>
            {
                new Point(50, 55)
            };

            // Where each highlight sits when shown, by index: jacket, handprint, mom.
            this._evidenceHighlightLocations = new List<Point>
            {
                new Point(58, 269),
                new Point(234.5, 250),
                new Point(395, 191)
            };

            CreateEvidenceRectangles();
        }

        /// <summary>
        /// Builds four rectangle hotspots with no parent. Each gets the shared press-began and
        /// press-ended handlers, plus a Pressed handler chosen by index. The speech-bubble
        /// rectangle is wired to Evidence3Pressed like rectangle 3, so pressing either counts as
        /// the same find.
        /// </summary>
        private void CreateEvidenceRectangles()
        {
            this._evidenceRect1 = InitializeRectangleSprite(new Rect(0, 0, 80, 160), null);
            this._evidenceRect2 = InitializeRectangleSprite(new Rect(0, 0, 60, 60), null);
            this._evidenceRect3 = InitializeRectangleSprite(new Rect(0, 0, 75, 220), null);
            this._evidenceRectSpeechBubble = InitializeRectangleSprite(new Rect(0, 0, 110, 60), null);
            this._evidenceHotspots = new List<IRectangleSprite>
            {
                this._evidenceRect1,
                this._evidenceRect2,
                this._evidenceRect3,
                this._evidenceRectSpeechBubble
            };
            // Reads _evidenceHotspotLocations with the same i, so that list needs at least four
            // entries.
            for (var i = 0; i < this._evidenceHotspots.Count; i++)
            {
                this._evidenceHotspots[i].Location = this._evidenceHotspotLocations[i];
                this._evidenceHotspots[i].PressBegan += EvidenceOnPressBegan;
                this._evidenceHotspots[i].PressEnded += EvidenceOnPressEnded;
            }
            this._evidenceHotspots[0].Pressed += Evidence1Pressed;
            this._evidenceHotspots[1].Pressed += Evidence2Pressed;
            this._evidenceHotspots[2].Pressed += Evidence3Pressed;
            this._evidenceHotspots[3].Pressed += Evidence3Pressed;
        }

        /// <summary>
        /// Reuses ShowEvidenceHelpOnCuePointReached, so the cue in _instruct19 reveals the help
        /// text created in GoToDad.
        /// </summary>
        private void InitTakeEvidenceToDadStateAudioAndGraphics()
        {
            this._instruct19 = InitializeAudio("Instruct3Dad", AudioType.VoiceOver);
            this._letsgoAudio = InitializeAudio("LetsGo", AudioType.VoiceOver);
            this._instruct19.CuePointReached += ShowEvidenceHelpOnCuePointReached;
        }

        #endregion

        #region Functions

        private void EnableEvidenceHotspots()
        {
            foreach (IRectangleSprite hotspot in this._evidenceHotspots)
            {
                hotspot.Enable();
            }
        }

        private void DisableEvidenceHotspots()
        {
            foreach (IRectangleSprite hotspot in this._evidenceHotspots)
            {
                hotspot.Disable();
            }
        }

        private void SetEvidenceHotspotsVisibility(bool visible)
        {
            foreach (IRectangleSprite hotspot in this._evidenceHotspots)
            {
                hotspot.Visible = visible;
            }
        }

        /// <summary>
        /// Moves every highlight to its stored location and sets its visibility, including evidence
        /// not yet found; this is how the hint reveals every answer. The counter i walks
        /// _evidenceHighlightLocations in step with the graphics list.
        /// </summary>
        private void SetEvidenceHighlightVisibility(bool visible)
        {
            var i = 0;
            foreach (IGraphic evidence in this._evidenceHighlightGraphics)
            {
                evidence.Location = _evidenceHighlightLocations[i];
                evidence.Visible = visible;
                i++;
            }
        }

        private void SetEvidenceHighlightGraphicsLocation(Point p)
        {
            foreach (IGraphic h in this._evidenceHighlightGraphics)
            {
                h.Location = p;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// While a hotspot is held, its matching highlight is hidden, and indexes 2 and 3 share
        /// highlight 2. A sender that is not a rectangle sprite is ignored.
        /// </summary>
        private void EvidenceOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            IRectangleSprite evidence = sender as IRectangleSprite;
            if (evidence == null)
            {
                return;
            }
            if (evidence == this._evidenceHotspots[0])
            {
                if (this._evidenceHighlightGraphics[0].Visible)
                {
                    this._evidenceHighlightGraphics[0].Visible = false;
                }
            }
            else if (evidence == this._evidenceHotspots[1])
            {
                if (this._evidenceHighlightGraphics[1].Visible)
                {
                    this._evidenceHighlightGraphics[1].Visible = false;
                }
            }
            else if (evidence == this._evidenceHotspots[2] || evidence == this._evidenceHotspots[3])
            {
                if (this._evidenceHighlightGraphics[2].Visible)
                {
                    this._evidenceHighlightGraphics[2].Visible = false;
                }
            }
        }

        /// <summary>
        /// On release the matching highlight is shown again without being moved. A highlight for
        /// evidence not yet found or hinted therefore becomes visible but stays at (-1000, -1000).
        /// </summary>
        private void EvidenceOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            IRectangleSprite evidence = sender as IRectangleSprite;
            if (evidence == null)
            {
                return;
            }
            if (evidence == this._evidenceHotspots[0])
            {
                this._evidenceHighlightGraphics[0].Visible = true;
            }
            else if (evidence == this._evidenceHotspots[1])
            {
                this._evidenceHighlightGraphics[1].Visible = true;
            }
            else if (evidence == this._evidenceHotspots[2] || evidence == this._evidenceHotspots[3])
            {
                this._evidenceHighlightGraphics[2].Visible = true;
            }
        }

        /// <summary>
        /// A first press records the jacket find. It adds a notepad line at the queued position,
        /// queues the next position, places and shows highlight 0, and disables the hotspot. It
        /// also sets the feedback clip and the correct-sound flag and clears the miss count. A
        /// repeat press only clears _playCorrectSfx, and either way control moves to the feedback
        /// state.
        /// </summary>
        private void Evidence1Pressed(object sender, PressEventArgs pressEventArgs)
        {
            if (!this._evidence1Pressed)
            {
                IText n = InitializeText("- Margo's jacket is right by the cookie plate, and it has cookie icing on it.", this._notepad);
                n.Location = this._notepadTextLocations[0];

                n.Width = 225;
                this._notepadText.Add(n);
                // The used position is swapped for one 15 below the new line. For example, a line
                // at (50, 55) with height 60 queues (50, 130).
                this._notepadTextLocations.RemoveAt(0);
                this._notepadTextLocations.Add(n.Location.AddY((int) n.Height + 15));

                this._evidenceHighlightGraphics[0].Location = this._evidenceHighlightLocations[0];
                this._evidenceHighlightGraphics[0].Visible = true;

                this._evidenceHotspots[0].Disable();

                this._evidence1Pressed = true;
                this._evidenceFeedbackAudio = this._instruct15;
                this._playCorrectSfx = true;

                this._incorrectClickCount = 0;
            }
            else
            {
                this._playCorrectSfx = false;
            }
            StateManager.GoToState(EvidenceFoundFeedbackAudioState);
        }

        /// <summary>
        /// Same steps as Evidence1Pressed for the handprint, using index 1 and _instruct16.
        /// </summary>
        private void Evidence2Pressed(object sender, PressEventArgs pressEventArgs)
        {
            if (!this._evidence2Pressed)
            {
                IText n = InitializeText("- There is a handprint small enough to be Margo's, and it's covered in cookie icing.", this._notepad);
                n.Location = this._notepadTextLocations[0];
                n.Width = 225;
                this._notepadText.Add(n);
                this._notepadTextLocations.RemoveAt(0);
                this._notepadTextLocations.Add(n.Location.AddY((int) n.Height + 15));

                this._evidenceHighlightGraphics[1].Location = this._evidenceHighlightLocations[1];
                this._evidenceHighlightGraphics[1].Visible = true;

                this._evidenceHotspots[1].Disable();

                this._evidence2Pressed = true;
                this._evidenceFeedbackAudio = this._instruct16;
                this._playCorrectSfx = true;

                this._incorrectClickCount = 0;
            }
            else
            {
                this._playCorrectSfx = false;
            }
            StateManager.GoToState(EvidenceFoundFeedbackAudioState);
        }

        /// <summary>
        /// Both rectangle 2 and the speech-bubble rectangle land here. Both are disabled together,
        /// and the single flag _evidence3Pressed covers a press on either.
        /// </summary>
        private void Evidence3Pressed(object sender, PressEventArgs pressEventArgs)
        {
            if (!this._evidence3Pressed)
            {
                IText n = InitializeText("- Mom said, \"I saw Margo eating them.\"", this._notepad);
                n.Location = this._notepadTextLocations[0];
                n.Width = 225;
                this._notepadText.Add(n);
                this._notepadTextLocations.RemoveAt(0);
                this._notepadTextLocations.Add(n.Location.AddY((int) n.Height + 15));

                this._evidenceHighlightGraphics[2].Location = this._evidenceHighlightLocations[2];
                this._evidenceHighlightGraphics[2].Visible = true;

                this._evidenceHotspots[2].Disable();
                this._evidenceHotspots[3].Disable();

                this._evidence3Pressed = true;
                this._evidenceFeedbackAudio = this._instruct17;
                this._playCorrectSfx = true;

                this._incorrectClickCount = 0;
            }
            else
            {
                this._playCorrectSfx = false;
            }
            StateManager.GoToState(EvidenceFoundFeedbackAudioState);
        }

        /// <summary>
        /// The sender cast guards Highlight; a press from anything other than a graphic changes
        /// nothing.
        /// </summary>
        private void HintButtonOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            IGraphic hintButton = sender as IGraphic;
            if (hintButton != null)
            {
                hintButton.Highlight();
            }
        }

        private void HintButtonOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            IGraphic hintButton = sender as IGraphic;
            if (hintButton != null)
            {
                hintButton.Unhighlight();
            }
        }

        /// <summary>
        /// A hint press shows all three highlights at their answer positions. It sets no found
        /// flags and adds no notepad lines.
        /// </summary>
        private void HintButtonOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            IGraphic hintButton = sender as IGraphic;
            if (hintButton != null)
            {
                SetEvidenceHighlightVisibility(true);
            }
        }

        /// <summary>
        /// Any press delivered to the kitchen picture itself counts as a miss.
        /// </summary>
        private void DirtyKitchenSmallOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            StateManager.GoToState(IncorrectClickState);
        }

        /// <summary>
        /// Each cue of _instruct20 advances one step. Step 0 shows the 219 by 35 bar at (264, 277);
        /// step 1 shrinks it to 60 wide at (490, 296); step 2 widens it to 140 at (259, 306); step
        /// 3 moves it to (399, 316.5) and shows the helper. Later cues match no case and change
        /// nothing.
        /// </summary>
        private void HighlightExamplesOnCuePointReached(object sender, CuePointReachedEventArgs cuePointReachedEventArgs)
        {
            switch (this._examplesHighlightCounter)
            {
                case 0:
                    this._examplesHighlight.Location = new Point(264, 277);
                    this._examplesHighlight.Visible = true;
                    this._examplesHighlightCounter++;
                    break;

                case 1:
                    this._examplesHighlight.Resize(60, 35);
                    this._examplesHighlight.Location = new Point(490, 296);
                    this._examplesHighlightCounter++;
                    break;

                case 2:
                    this._examplesHighlight.Resize(140, 35);
                    this._examplesHighlight.Location = new Point(259, 306);
                    this._examplesHighlightCounter++;
                    break;

                case 3:
                    this._examplesHighlight.Location = new Point(399, 316.5);
                    this._examplesHelper.Location = new Point(244, 336);
                    this._examplesHelper.Visible = true;
                    this._examplesHighlightCounter++;
                    break;
            }
        }

        /// <summary>
        /// Places, tilts and shows the definition rectangle at 0.3 opacity each time a cue of
        /// _instruct12 fires. Tablet step 5 hides it again.
        /// </summary>
        private void HighlightEvidenceDefinitionOnCuePointReached(object sender,
            CuePointReachedEventArgs cuePointReachedEventArgs)
        {
            this._definitionHighlight.Location = new Point(281.5, 172);
            this._definitionHighlight.Rotate(5, true, Axis.Z);
            this._definitionHighlight.Visible = true;
            this._definitionHighlight.Opacity = 0.3;
        }
        
        private void ShowEvidenceHelpOnCuePointReached(object sender, CuePointReachedEventArgs cuePointReachedEventArgs)
        {
            this._evidenceHelp.Visible = true;
        }

        /// <summary>
        /// The hint button flashes while _instruct22 plays, whether FindEvidence step 4 or a third
        /// miss started it. The base handler still runs for every clip.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            if (e.Audio == this._instruct22)
            {
                this._hintButton.StartFlashing();
            }
            base.AudioManager_AudioStarted(sender, e);
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (e.Audio == this._instruct22)
            {
                this._hintButton.StopFlashing();
            }
            base.AudioManager_AudioStopped(sender, e);
        }
        #endregion
    }
}
