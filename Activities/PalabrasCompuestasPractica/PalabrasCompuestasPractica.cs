/*
 * Runs a compound-word practice screen whose two sliding panels hide the first and second parts of
 * a word; the learner presses each half in turn to reveal that part's picture or animation and
 * hear it. After both halves are open, the two text parts slide together, an explanation plays,
 * and the panels close over the whole word. Each state method is a switch on
 * StateManager.Interaction that runs one step per interaction and repeats in its default case. The
 * states run from ActivityStart to OpenFirstFlap and OpenSecondFlap (each reached by a press),
 * then to OpenDemonstration and CloseBothFlaps. Text colouring is driven by cue-point handlers and
 * by the audio start and stop overrides, and LetsGo disposes every asset held in fields.
 */
using System;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using QuaviTix.Effects;
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Activities.PalabrasCompuestasPractica {
    [ActivityVisibility(ReleaseLevel.Alpha, ReleaseVisibility.Development), ProductFeature(Product.K12English)]
    public class PalabrasCompuestasPractica : Activity {
        #region Private Members

        // Data
        private PalabrasCompuestasPracticaDatasetData _data;

        // Audio
        private IAudio _audioSpace;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _instruct5;
        /// <summary>
        /// Reassigned in OpenDemonstration to a new instance of the same asset; the audio overrides
        /// match by AudioName rather than by instance, so highlighting still follows it after the
        /// swap.
        /// </summary>
        private IAudio _firstWordAudio;
        private IAudio _secWordAudio;
        private IAudio _wordAudio;
        private IAudio _explainationAudio;

        // Splash screen
        private IVideo _splashScreenVideo;

        // Graphics
        private IGraphic _mainScreenLeft, _mainScreenRight, _splitWordsBackground, _firstHalfMainGraphic, _secondHalfMainGraphic,
                         _firstHalfBackGraphic, _secondHalfBackGraphic, _firstBackHiGraphic, _secondBackHiGraphic;
        /// <summary>
        /// Created only when the matching part type is "Animation" and otherwise left null, which
        /// is why DisposeAll checks them.
        /// </summary>
        private IVideo _firstHalfBackAnimation, _secondHalfBackAnimation;

        // Text
        private IText _firstHalfWord, _secondHalfWord, _firstHalfTitle, _secondHalfTitle;

        // Rectangles
        private IRectangleSprite _firstHalfRectangle, _secondHalfRectangle;

        // Calculation variables
        private int _xPositionOfWord;
        /// <summary>
        /// Colour for the part currently being spoken; _defaultTextColor restores it afterwards.
        /// </summary>
        private readonly Color _textHighlight = new Color(149, 135, 237);
        private readonly Color _defaultTextColor = new Color(0, 0, 0);

        #endregion

        #region Protected Members

        #region Test Properties

        /// <summary>
        /// Give derived classes access to the private press rectangles that open each flap.
        /// </summary>
        protected IRectangleSprite test_firstHalfRectangle { get { return _firstHalfRectangle; } }
        protected IRectangleSprite test_secondHalfRectangle { get { return _secondHalfRectangle; } }

        #endregion

        #region State Labels

        /// <summary>
        /// Activity start.
        /// </summary>
        protected const int ActivityStart = 1;

        /// <summary>
        /// User opens the first flap.
        /// </summary>
        protected const int OpenFirstFlap = 2;

        /// <summary>
        /// User opens the second flap.
        /// </summary>
        protected const int OpenSecondFlap = 3;

        /// <summary>
        /// Second flap into the center, animations, sounds, etc.
        /// </summary>
        protected const int OpenDemonstration = 4;

        /// <summary>
        /// User has opened both flaps.
        /// </summary>
        protected const int CloseBothFlaps = 5;

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// The data must be loaded here, before any state runs, because the Init methods and every
        /// state build asset names from _data.
        /// </summary>
        public PalabrasCompuestasPractica(ActivityDependencies dependencies) : base(dependencies) {
            _data = new PalabrasCompuestasPracticaDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
        }

        #endregion

        #region States

        [State(ActivityStart)]
        public void ActivityStart_State() {
            // Case 0 creates assets and case 1 positions them, so the Setup methods can measure
            // text created in the step before.
            switch (StateManager.Interaction) {
                case 0:
                    InitAudio();
                    InitSplashScreen();
                    InitGraphics();
                    InitText();
                    InitAudio();
                    break;
                case 1:
                    // The splash has ZIndex 2, so it covers the screens that are being laid out
                    // underneath it.
                    SetupSplashScreen();
                    SetupGraphics();
                    SetupText();
                    InitOpaqueRectangles();
                    break;
                case 2: 
                    // The splash plays to its end before cue points are attached; it is disposed
                    // in case 4.
                    StateManager.WaitFor(_splashScreenVideo.Play());
                    break;
                case 3:
                    // The whole-word audio played in case 4 raises the "first" and "sec" cues that
                    // highlight the two titles in turn.
                    SetupCuePoints();
                    StateManager.WaitFor(Delay(700));
                    break;
                case 4:
                    _splashScreenVideo.Dispose();
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_audioSpace, _instruct2, _wordAudio, _audioSpace)));
                    // When the first part is an animation, its video is created here and in case 5
                    // is placed at (36, 54) with ZIndex -1, the same spot a static back graphic
                    // would take behind the left panel.
                    if (_data.Data[0].FirstWordType.Equals("Animation")) {
                        _firstHalfBackAnimation = InitializeVideo("PC_icon_" + _data.Data[0].FirstWord + "_" + _data.Data[0].FirstWordEng);
                    }               
                    break;
                case 5:
                    if (_data.Data[0].FirstWordType.Equals("Animation")) {
                        _firstHalfBackAnimation.Location = new Point(36, 54);
                        _firstHalfBackAnimation.ZIndex = -1;
                    }
                    break;
                case 6:
                    // Clears the title highlight left by the "sec" cue of the whole-word audio.
                    _secondHalfTitle.SetColor(_defaultTextColor);
                    AudioManager.Play(new AudioSequence(_instruct3));
                    AudioManager.SetLastInstruction(_instruct3);
                    _firstHalfRectangle.Enable();
                    // The handler is attached before input is enabled; a press on the left half
                    // moves to OpenFirstFlap.
                    _firstHalfRectangle.Pressed += FirstHalfRectangleOnPressed;
                    _firstHalfRectangle.StartFlashing();
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(OpenFirstFlap)]
        public void OpenFirstFlap_State() {
            switch (StateManager.Interaction) {
                case 0:
                    // Input is disabled and the left rectangle disposed before the panel slides,
                    // so that half cannot be pressed again.
                    UserInput.Disable();
                    _firstHalfRectangle.StopFlashing();
                    _firstHalfRectangle.Dispose();
                    _firstHalfTitle.FadeOut(400, 0);
                    _secondHalfTitle.FadeOut(400, 0);
                    break;
                case 1:
                    // Both moves are waited on and run together: the left panel and the left half
                    // of the whole-word graphic slide off to the left, uncovering the back picture
                    // at (36, 54).
                    StateManager.WaitFor(_mainScreenLeft.MoveTo(new Point(-1000,0), 1500));
                    StateManager.WaitFor(_firstHalfMainGraphic.MoveTo(new Point(-778, 54), 1500));
                    break;
                case 2:
                    // Only when both parts are animations, a still graphic of the first part is
                    // created here; in case 3 the first video is disposed and this graphic is
                    // placed where the video was.
                    if (_data.Data[0].FirstWordType.Equals("Animation") && _data.Data[0].SecondWordType.Equals("Animation")) {
                        _firstHalfBackGraphic = InitializeGraphic("PC_icon_" + _data.Data[0].FirstWord + "_" + _data.Data[0].FirstWordEng);
                    }
                    _firstHalfTitle.Dispose();
                    _secondHalfTitle.Dispose();

                    // The part's audio is not waited on; the wait is a one-second delay for a
                    // still graphic or the full length of the animation.
                    AudioManager.PlayInstruction(_firstWordAudio);
                    _firstBackHiGraphic.Visible = true;

                    if (!_data.Data[0].FirstWordType.Equals("Animation")) {
                        StateManager.WaitFor(Delay(1000));
                    }
                    else {
                        StateManager.WaitFor(_firstHalfBackAnimation.Play());
                    }

                    _firstHalfWord.SetColor(_textHighlight);
                    break;
                case 3:
                    if (_data.Data[0].FirstWordType.Equals("Animation") && _data.Data[0].SecondWordType.Equals("Animation")) {
                        _firstHalfBackAnimation.Dispose();
                    }
                    // The second part's video is created here whenever it is an animation, and is
                    // placed behind the right panel at (416, 54) in the next step.
                    if (_data.Data[0].SecondWordType.Equals("Animation")) {
                        if (_data.Data[0].FirstWordType.Equals("Animation")) {
                            _firstHalfBackGraphic.Location = new Point(36, 54);
                            _firstHalfBackGraphic.ZIndex = -1;
                        }
                        _secondHalfBackAnimation = InitializeVideo("PC_icon_" + _data.Data[0].SecondWord + "_" + _data.Data[0].SecondWordEng);
                    }
                    break;
                case 4:
                    if (_data.Data[0].SecondWordType.Equals("Animation")) {
                        _secondHalfBackAnimation.Location = new Point(416, 54);
                        _secondHalfBackAnimation.ZIndex = -1;
                    }
                    break;
                case 5:
                    // Clears the first part's highlight before prompting for the right half, which
                    // moves to OpenSecondFlap when pressed.
                    _firstBackHiGraphic.Visible = false;
                    _firstHalfWord.SetColor(_defaultTextColor);
                    AudioManager.PlayInstruction(_instruct3);
                    _secondHalfRectangle.Enable();
                    _secondHalfRectangle.Pressed += SecondHalfRectangleOnPressed;
                    _secondHalfRectangle.StartFlashing();
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(OpenSecondFlap)]
        public void OpenSecondFlap_State() {
            switch (StateManager.Interaction) {
                case 0:
                    // Same guard as the first flap: the rectangle is disposed so the right half is
                    // handled once.
                    UserInput.Disable();
                    _secondHalfRectangle.StopFlashing();
                    _secondHalfRectangle.Dispose();
                    break;
                case 1:
                    // Both the right panel and the right half of the word graphic slide to x =
                    // 1400, off screen to the right.
                    StateManager.WaitFor(_mainScreenRight.MoveTo(new Point(1400, 0), 1500));
                    StateManager.WaitFor(_secondHalfMainGraphic.MoveTo(new Point(1400, 54), 1500));
                    break;
                case 2:
                    AudioManager.PlayInstruction(_secWordAudio);
                    _secondBackHiGraphic.Visible = true;

                    // A still graphic gets a two-second delay; an animation is waited on for its
                    // whole length.
                    if (!_data.Data[0].SecondWordType.Equals("Animation")) {
                        StateManager.WaitFor(Delay(2000));
                    }
                    else {
                        StateManager.WaitFor(_secondHalfBackAnimation.Play());
                    }
                    _secondHalfWord.SetColor(_textHighlight);
                    break;
                case 3:
                    // The demonstration follows without any further input.
                    StateManager.GoToState(OpenDemonstration);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(OpenDemonstration)]
        public void OpenDemonstration_State() {
            switch (StateManager.Interaction) {
                case 0:
                    // A new instance of the first part's audio is made for playback in case 1.
                    _firstWordAudio = InitializeAudio("CPP_part_" + _data.Data[0].FirstWord + "_esp");
                    // Moves the anchors from the centre to the inner bottom corners, and the
                    // following Location shifts of half the width and height keep both texts drawn
                    // where they were. Example: a 100×50 first word centred at (210, 450) gets
                    // RegPoint (100, 50) and Location (260, 475).
                    _firstHalfWord.RegPoint = new Point(_firstHalfWord.Width, _firstHalfWord.Height);
                    _secondHalfWord.RegPoint = new Point(0, _secondHalfWord.Height);
                    _firstHalfWord.Location = new Point(_firstHalfWord.X + _firstHalfWord.Width / 2, _firstHalfWord.Y + _firstHalfWord.Height / 2);
                    _secondHalfWord.Location = new Point(_secondHalfWord.X - _secondHalfWord.Width / 2, _secondHalfWord.Y + _secondHalfWord.Height / 2);

                    // Both parts slide to _xPositionOfWord, where the left part's right edge meets
                    // the right part's left edge, so the combined word is centred at 400.
                    StateManager.WaitFor(_secondHalfWord.MoveTo(new Point(_xPositionOfWord, _firstHalfWord.Y), 1000));
                    StateManager.WaitFor(_firstHalfWord.MoveTo(new Point(_xPositionOfWord, _secondHalfWord.Y), 1000));
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_firstWordAudio));
                    break;
                case 2:
                    // Dataset 6 shows "balon" in place of the first part's text, the same
                    // substitution InitText makes for the title.
                    if (_data.DatasetNum == 6) {
                        _firstHalfWord.SetText("balon");
                    }
                    StateManager.WaitFor(AudioManager.Play(_secWordAudio));
                    break;
                case 3:
                    // The explanation audio raises "first" and "sec" cues that highlight the two
                    // word parts in turn.
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_audioSpace, _instruct4, _explainationAudio)));
                    break;
                case 4:
                    StateManager.GoToState(CloseBothFlaps);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(CloseBothFlaps)]
        public void CloseBothFlaps_State() {
            switch (StateManager.Interaction) {
                case 0:
                    // Raised from ZIndex -1 so the joined word is drawn above the panels that
                    // slide back over it.
                    _firstHalfWord.ZIndex = 3;
                    _secondHalfWord.ZIndex = 3;

                    // Panels and graphic halves return to the positions set in SetupGraphics.
                    StateManager.WaitFor(_mainScreenLeft.MoveTo(new Point(0, 0), 1500));
                    StateManager.WaitFor(_firstHalfMainGraphic.MoveTo(new Point(222, 54), 1500));
                    StateManager.WaitFor(_mainScreenRight.MoveTo(new Point(400, 0), 1500));
                    StateManager.WaitFor(_secondHalfMainGraphic.MoveTo(new Point(399, 54), 1500));
                    // LetsGo is disabled during the closing sequence.
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    break;
                case 1:
                    _firstHalfWord.SetColor(_textHighlight);
                    _secondHalfWord.SetColor(_textHighlight);
                    // Both parts are highlighted while the whole word is spoken and reset in the
                    // next step.
                    StateManager.WaitFor(AudioManager.Play(_wordAudio));
                    break;
                case 2:
                    _firstHalfWord.SetColor(_defaultTextColor);
                    _secondHalfWord.SetColor(_defaultTextColor);
                    // Starting and stopping this instruction makes LetsGo flash, through the audio
                    // overrides that match its name.
                    AudioManager.PlayInstruction(_instruct5);
                    NavBar.LegacyShow(false);
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Asset names are built from fixed prefixes and fields of Data[0]; the calls that pass an
        /// AudioType mark a clip as Sfx or Vo.
        /// </summary>
        private void InitAudio() {
            _audioSpace = InitializeAudio("Space", AudioType.Sfx);
            _instruct2 = InitializeAudio("CPP_instruct_2", AudioType.Vo);
            _instruct3 = InitializeAudio("CPP_instruct_3");
            _instruct4 = InitializeAudio("CPP_instruct_4", AudioType.Vo);
            _instruct5 = InitializeAudio("CPP_instruct_5");
            _firstWordAudio = InitializeAudio("CPP_part_" + _data.Data[0].FirstWord + "_esp");
            _secWordAudio = InitializeAudio("CPP_part_" + _data.Data[0].SecondWord + "_esp");
            _wordAudio = InitializeAudio("PCI_" + _data.Data[0].Word + "_esp");
            _explainationAudio = InitializeAudio("CPP_explaination");
        }

        /// <summary>
        /// Only the whole-word and explanation audio get cue handlers.
        /// </summary>
        private void SetupCuePoints() {
            _wordAudio.CuePointReached += WordAudioOnCuePointReached;
            _explainationAudio.CuePointReached += ExplainationAudioOnCuePointReached;
        }
        private void SecWordAudioOnCuePointReached(object sender, CuePointReachedEventArgs cuePointReachedEventArgs) {
            _firstHalfWord.SetColor(_defaultTextColor);
            _secondHalfWord.SetColor(_textHighlight);
        }

        private void FirstWordAudioOnCuePointReached(object sender, CuePointReachedEventArgs cuePointReachedEventArgs) {
            _firstHalfWord.SetColor(_textHighlight);
        }

        /// <summary>
        /// Acts only on the cue texts "first" and "sec"; any other cue text is ignored.
        /// </summary>
        private void WordAudioOnCuePointReached(object sender, CuePointReachedEventArgs cuePointReachedEventArgs) {
            switch (cuePointReachedEventArgs.Text) {
                case "first":
                    if (_firstHalfTitle != null) {
                        _firstHalfTitle.SetColor(_textHighlight);
                    }
                    break;
                case "sec":
                    if (_secondHalfTitle != null) {
                        _firstHalfTitle.SetColor(_defaultTextColor);
                        _secondHalfTitle.SetColor(_textHighlight);
                    }
                    break;
            }
        }

        /// <summary>
        /// Colours the word parts during the explanation; AudioStopped clears the second part when
        /// the clip ends.
        /// </summary>
        private void ExplainationAudioOnCuePointReached(object sender, CuePointReachedEventArgs cuePointReachedEventArgs) {
            switch (cuePointReachedEventArgs.Text) {
                case "first":
                    _firstHalfWord.SetColor(_textHighlight);
                    break;
                case "sec":
                    _firstHalfWord.SetColor(_defaultTextColor);
                    _secondHalfWord.SetColor(_textHighlight);
                    break;
            }
        }
        #endregion

        #region Initr/Setup Methods

        private void InitSplashScreen() {
            _splashScreenVideo = InitializeVideo("PCPra_splashscreen_vid");
        }

        private void SetupSplashScreen() {
            _splashScreenVideo.ZIndex = 2;
            _splashScreenVideo.Location = Point.Origin;
        }

        /// <summary>
        /// A still back graphic is created only for a part whose type is "Graphic"; animation parts
        /// get a video later. The two press rectangles each cover one 400×600 half, the second
        /// starting at x = 399.
        /// </summary>
        private void InitGraphics() {
            _mainScreenLeft = InitializeGraphic("PCPra_screen_left");
            _mainScreenRight = InitializeGraphic("PCPra_screen_right");
            _splitWordsBackground = InitializeGraphic("PCPra_splitwords_bg");
            _firstHalfMainGraphic = InitializeGraphic("PC_icon_" + _data.Data[0].Word + "_" + _data.Data[0].Translation +"_left");
            _secondHalfMainGraphic = InitializeGraphic("PC_icon_" + _data.Data[0].Word + "_" + _data.Data[0].Translation + "_right");
            _firstBackHiGraphic = InitializeGraphic("PCPra_icon_hi");
            if (_data.Data[0].FirstWordType.Equals("Graphic")) {
                _firstHalfBackGraphic = InitializeGraphic("PC_icon_" + _data.Data[0].FirstWord + "_" + _data.Data[0].FirstWordEng);
            }
            _secondBackHiGraphic = InitializeGraphic("PCPra_icon_hi");
            if (_data.Data[0].SecondWordType.Equals("Graphic")) {
                _secondHalfBackGraphic = InitializeGraphic("PC_icon_" + _data.Data[0].SecondWord + "_" + _data.Data[0].SecondWordEng);
            }

            _firstHalfRectangle = InitializeRectangleSprite(new Rect(0, 0, 400, 600));
            _secondHalfRectangle = InitializeRectangleSprite(new Rect(399, 0, 400, 600));
        }

        /// <summary>
        /// The left panel sits at x = 0 and the right at x = 400; the whole-word graphic halves
        /// start at 222 and 399, and the back pictures and highlight frames sit at 36 and 416
        /// behind them.
        /// </summary>
        private void SetupGraphics() {
            _mainScreenLeft.Location = Point.Origin;
            _mainScreenRight.Location = new Point(400, 0);
            _splitWordsBackground.Location = Point.Origin;
            _splitWordsBackground.ZIndex = -1;
            _firstBackHiGraphic.Location = new Point(36, 54);
            _secondBackHiGraphic.Location = new Point(416, 54);
            _firstBackHiGraphic.Visible = false;
            _secondBackHiGraphic.Visible = false;
            if (_firstHalfBackGraphic != null) {
                _firstHalfBackGraphic.Location = new Point(36, 54);
                _firstHalfBackGraphic.ZIndex = -1;
            }
            if (_secondHalfBackGraphic != null) {
                _secondHalfBackGraphic.Location = new Point(416, 54);
                _secondHalfBackGraphic.ZIndex = -1;
            }
            _firstHalfMainGraphic.Location = new Point(222, 54);
            _secondHalfMainGraphic.Location = new Point(399, 54);
        }

        /// <summary>
        /// Titles show the parts below the panels before they open, and the Word texts are the
        /// copies that later slide together; all are size 48.
        /// </summary>
        private void InitText() {
            _firstHalfTitle = InitializeText(_data.Data[0].FirstWord, 48);
            _secondHalfTitle = InitializeText(_data.Data[0].SecondWord, 48);
            _firstHalfWord = InitializeText(_data.Data[0].FirstWord, 48);
            _secondHalfWord = InitializeText(_data.Data[0].SecondWord, 48);

            if (_data.DatasetNum == 6) {
                _firstHalfTitle.SetText("balon");
            }

        }

        /// <summary>
        /// Fonts are set before any Width is read, because the widths feed the centring maths.
        /// </summary>
        private void SetupText() {
            _firstHalfTitle.FontFamily = FontFamily.Pala;
            _secondHalfTitle.FontFamily = FontFamily.Pala;
            _secondHalfWord.FontFamily = FontFamily.Pala;
            _firstHalfWord.FontFamily = FontFamily.Pala;
            // Works out the meeting point: half is (w2 - w1) / 2, so x = 400 - half. Example: a
            // 100-wide and a 160-wide title give container 130, half 30, x = 370, so the titles
            // span 270 to 530 and centre at 400.
            double containerWidth = (_firstHalfTitle.Width + _secondHalfTitle.Width) / 2;
            double half = containerWidth - _firstHalfTitle.Width;
            _xPositionOfWord = (int)(400 - half);

            _firstHalfTitle.RegPoint = new Point(_firstHalfTitle.Width, _firstHalfTitle.Height);
            _firstHalfTitle.Location = new Point(_xPositionOfWord, 480);
            _secondHalfTitle.RegPoint = new Point(0, _secondHalfTitle.Height);
            _secondHalfTitle.Location = new Point(_xPositionOfWord, 480);
            _xPositionOfWord = (int)(400 - half);
            // Centre-anchored at 210 and 610, one in each half, with ZIndex -1 so they stay behind
            // the panels until these open.
            _firstHalfWord.RegPoint = new Point(_firstHalfWord.Width/2, _firstHalfWord.Height/2);
            _secondHalfWord.RegPoint = new Point(_secondHalfWord.Width/2, _secondHalfWord.Height/2);
           
            _firstHalfWord.Location = new Point(210, 450);
            _secondHalfWord.Location = new Point(610, 450);

            _firstHalfWord.ZIndex = -1;
            _secondHalfWord.ZIndex = -1;
        }

        /// <summary>
        /// Both rectangles are drawn black at 0.1 opacity and share one TintEffect whose tint
        /// colour is fully transparent, applied through Highlight.
        /// </summary>
        private void InitOpaqueRectangles() {
            _firstHalfRectangle.SetColor(Colors.Black);
            _secondHalfRectangle.SetColor(Colors.Black);
            _firstHalfRectangle.Opacity = 0.1f;
            _secondHalfRectangle.Opacity = 0.1f;

            var alphaEffect = new TintEffect();
            alphaEffect.TintColor = new Color(0, 0, 0, 0);
            _firstHalfRectangle.HighlightEffect = alphaEffect;
            _secondHalfRectangle.HighlightEffect = alphaEffect;

            _firstHalfRectangle.Highlight();
            _secondHalfRectangle.Highlight();
        }
        #endregion

        #region Events
        /// <summary>
        /// Attached in ActivityStart case 6; the rectangle is disposed on entering OpenFirstFlap.
        /// </summary>
        private void FirstHalfRectangleOnPressed(object sender, PressEventArgs pressEventArgs) {
            StateManager.GoToState(OpenFirstFlap);
        }

        /// <summary>
        /// Attached in OpenFirstFlap case 5.
        /// </summary>
        private void SecondHalfRectangleOnPressed(object sender, PressEventArgs pressEventArgs) {
            StateManager.GoToState(OpenSecondFlap);
        }

        /// <summary>
        /// Matches by name, so a replaced audio object still triggers the highlight; the
        /// instruction name is the literal passed to InitAudio.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e) {
            base.AudioManager_AudioStarted(sender, e);
            string name = e.Audio.AudioName;
            if (name.Equals(_firstWordAudio.AudioName)) {
                _firstHalfWord.SetColor(_textHighlight);
            }
            if (name.Equals(_secWordAudio.AudioName)) {
                _firstHalfWord.SetColor(_defaultTextColor);
                _secondHalfWord.SetColor(_textHighlight);
            }
            if (name.Equals("CPP_instruct_5")) {
                NavBar.StartFlashing(NavBarButton.LetsGo);
            }
            
        }

        /// <summary>
        /// Reverses the start handler: clears a part's highlight and hides its frame when that
        /// part's audio ends, and clears the second part after the explanation.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e) {
            base.AudioManager_AudioStopped(sender, e);
            string name = e.Audio.AudioName;
            if (name.Equals(_firstWordAudio.AudioName)) {
                _firstHalfWord.SetColor(_defaultTextColor);
                _firstBackHiGraphic.Visible = false;
            }
            if (name.Equals(_secWordAudio.AudioName)) {
                _secondHalfWord.SetColor(_defaultTextColor);
                _secondBackHiGraphic.Visible = false;
            }
            if (name.Equals("CPP_explaination")) {
                _secondHalfWord.SetColor(_defaultTextColor);
            }
            if (name.Equals("CPP_instruct_5")) {
                NavBar.StopFlashing(NavBarButton.LetsGo);
            }
        }
        /// <summary>
        /// Optional graphics and videos are checked for null because they exist only for their part
        /// type; the splash video was already disposed in ActivityStart.
        /// </summary>
        public void DisposeAll() {
            _mainScreenLeft.Dispose();
            _mainScreenRight.Dispose();
            _splitWordsBackground.Dispose();
            _firstHalfMainGraphic.Dispose();
            _secondHalfMainGraphic.Dispose();
            _firstBackHiGraphic.Dispose();
            _secondBackHiGraphic.Dispose();
            if (_firstHalfBackGraphic != null) {
                _firstHalfBackGraphic.Dispose();
            }
            if (_secondHalfBackGraphic != null) {
                _secondHalfBackGraphic.Dispose();
            }
            if (_firstHalfBackAnimation != null) {
                _firstHalfBackAnimation.Dispose();
            }
            if (_secondHalfBackAnimation != null) {
                _secondHalfBackAnimation.Dispose();
            }
            _instruct2.Dispose();
            _instruct3.Dispose();
            _instruct4.Dispose();
            _instruct5.Dispose();
            _firstWordAudio.Dispose();
            _secWordAudio.Dispose();
            _wordAudio.Dispose();
            _explainationAudio.Dispose();
        }

        /// <summary>
        /// Assets are disposed before the base class handles the button.
        /// </summary>
        public override void OnLetsGoButton() {
            DisposeAll();
            base.OnLetsGoButton();
        }

        #endregion
    }
}
