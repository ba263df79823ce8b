/*
 * Runs one letter lesson as a chain of states, each a method with a State id that switches on
 * StateManager.Interaction. Each interaction either hands a wait (audio, video or fade) to
 * StateManager.WaitFor or jumps with GoToInteraction or GoToState. Init reads the target letter
 * from the data provider, then the flow goes from letter introduction to video, stroke tracing,
 * the word and its first letter, and a six-button practice whose presses enter CORRECT or
 * INCORRECT. Graphics, audio and timers are fields shared across states, so each state relies on
 * what earlier states created or disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Media;
using Imagine.Interface.Attributes;
using Imagine.Interface.Sprites;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using QuaviTix;
using System.Threading;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Activities.Extensions;
using QuaviTix.Effects;

namespace Imagine.Activities.LetterShapesAndSounds
{
    /// <summary>
    /// Letter Shapes and Sounds
    /// LOE 2
    /// 
    /// Instructions
    /// Course 1 | Letter and Shape Awareness | Letter Shapes and Sounds
    /// Lesson 1: “L”
    /// Instructional Activity Summary
    /// Instructions:
    /// Student Objective
    /// Click on the nav buttons to watch a video showing how to click on letters in x.
    /// Voiceover
    /// The student will learn that the target letter is special and different from other letters.
    /// 
    /// Student Activity
    /// Student will click on a picture of a boy saying the sound that x makes and then student will click on a picture of a girl for the student to say the sound that x makes.
    /// Voiceover
    /// Student will click on the red boy and hear “Say the sound that x makes” and then click on the pink girl to say the sound that x makes.
    /// 
    /// Interaction: Student clicks on either on the red boy to hear the sound that x makes or on the pink girl for the student to say the sound that x makes.
    /// Visual Feedback: The target letter flashes red. Target letter continues to flash until student clicks on either one of the pictures of the boy or girl.
    /// Audio Feedback: Audio heard says “Say the sound that x makes”.
    /// </summary>
    [ProductFeature(Product.IBP)]
    [ActivityVisibility(ReleaseLevel.DemoAndAvailable)]
    public class LetterShapesAndSounds : Activity
    {
        #region Constants

        /// <summary>
        /// State ids used by the State attributes and GoToState; CORRECT and INCORRECT call no
        /// GoToState themselves, so the learner stays in them until the next button press or a nav
        /// button.
        /// </summary>
        protected const  int INITIALIZE             =  1;
        protected const  int INTRODUCE_LETTER       =  2;
        protected const  int TRACE_LETTER           =  3;
        protected const  int SELECT_FIRST_LETTER_OF_WORD = 4;
        protected const  int PRACTICE               =  5;
        protected const  int CORRECT                =  31;
        protected const  int INCORRECT              =  32;
        
        /// <summary>
        /// Z order for tracing: the start dot (50) sits above the end dot (40), so where the two
        /// overlap the start stays on top; TRACING_LETTER_Z is also given to the pressed-button
        /// graphic in practice.
        /// </summary>
        protected const  int TRACING_BACKGROUND_Z   = 15;
        protected const  int TRACING_LETTER_Z       = 20;
        protected const  int TRACING_ARROW_Z        = 25;
        protected const  int TRACING_START_DOT_Z    = 50;
        protected const  int TRACING_END_DOT_Z      = 40;

        /// <summary>
        /// Z index given to the practice background while its child buttons are shown; CORRECT
        /// later places the letter one step above it.
        /// </summary>
        protected const  int LETTER_BUTTON_Z        = 80;

        /// <summary>
        /// Drawing errors counted before the arrow replays its stroke; DrawingErrorEventHandler
        /// resets the count each time it reaches this value.
        /// </summary>
        private const int NumberOfIncorrectsBeforeReplay = 3;

        /// <summary>
        /// Allowed distance between the learner's drawing and a stroke's start and end points,
        /// passed to the drawing area as StartAndEndTolerance.
        /// </summary>
        protected const int DistanceStartEndTolerance = 35;

        /// <summary>
        /// One colour for both the learner's brush and the arrow's trail, so the guide and the
        /// drawing match.
        /// </summary>
        private static readonly Color DrawingAndTrailColor = new Color(250, 225, 55, 255);


        /// <summary>
        /// Milliseconds used both as the pause for the learner to speak in the lower-case branch of
        /// INITIALIZE and as the delay of the timer that plays the letter sound after the tracing
        /// instruction; being virtual, a subclass changes both at once.
        /// </summary>
        protected virtual int LETTER_SOUND_TIMER_DELAY
        {
            get { return 3000; }
        }

        /// <summary>
        /// Distance tolerance given to the drawing area; the distance itself comes from the arrow's
        /// closest-point function set in SetUpTracing.
        /// </summary>
        protected virtual int LETTER_DRAWING_TOLERANCE
        {
            get { return 120; }
        }

        /// <summary>
        /// Correct presses needed before the letter name and reward play; with both values at 2,
        /// the first correct press shows only the pressed look and the second plays the sounds and
        /// ends practice.
        /// </summary>
        protected virtual int CORRECT_FEEDBACK_MINIMUM
        {
            get { return 2; }
        }

        /// <summary>
        /// Correct presses after which CORRECT disables and hides all buttons, shows the letter
        /// again and offers Play Again and, when enabled, Print.
        /// </summary>
        protected virtual int CORRECT_FEEDBACK_MAXIMUM
        {
            get { return 2; }
        }

        #endregion Constants

	
		#region LoadedResources

        // The background is the entire window provided for this activity.
        protected IGraphic _gBackground;

        // This is the letter that is flashing, waiting to be the target of a touch
        protected IGraphic _gLetter;
        
        // We must keep track of the lower case version of this.
        protected IGraphic _gRegularLetter;

        // We must keep track of the upper case version of this.
        private IGraphic _gCapitalLetter;

        /// <summary>
        /// Large letter for the word state, created under _gBackground; PRACTICE drops this
        /// reference when it disposes that background.
        /// </summary>
        protected IGraphic _gLargeLetter4;

        /// <summary>
        /// Word graphic shown with the large letter and highlighted while the word prompt plays;
        /// also created under _gBackground.
        /// </summary>
        protected IGraphic _gWord4;

        /// <summary>
        /// First letter of the word, created without a parent and placed by the data provider's
        /// small-letter offset; pressing it leads to PRACTICE.
        /// </summary>
        protected IGraphic _gFirstLetter4;

        /// <summary>
        /// Practice background loaded with the English media; ConfigureMedia and CORRECT place the
        /// letter one Z step above it, and PRACTICE makes it the parent of the six buttons.
        /// </summary>
        protected IGraphic _gBackground5;

        /// <summary>
        /// The six practice buttons, in the order of _buttonLocations.
        /// </summary>
        private List<IGraphic> _gButtons;

        /// <summary>
        /// Letter graphics on the buttons, in the same order as _gButtons, so a button's
        /// buttonIndex var finds its letter.
        /// </summary>
        private List<IGraphic> _gPracticeLetters;

        /// <summary>
        /// One pressed-look graphic shared by all buttons; the feedback states reparent it under
        /// the pressed button and detach it again before they finish.
        /// </summary>
        private IGraphic _gButtonDown;

        /// <summary>
        /// The button last pressed in practice, read by CORRECT, INCORRECT and
        /// PrepareIncorrectFeedback.
        /// </summary>
        protected IGraphic _gClickedButton;



        /// <summary>
        /// When set, a lower-case dataset neither loads the capital form nor takes the lower-case
        /// branch of INITIALIZE, so it runs interactions 2 to 5 there like a capital dataset.
        /// </summary>
        protected bool _isLasLetras2;
        #endregion LoadedResources


        #region DynamicResources

        /// <summary>
        /// Read-only properties in this region give subclasses access to the loaded graphics.
        /// </summary>
        protected IGraphic GLetter
        {
            get { return _gLetter; }
        }

        protected IGraphic GBackground5
        {
            get { return _gBackground5; }
        }

        protected IGraphic GFirstLetter4
        {
            get { return _gFirstLetter4; }
        }

        protected IGraphic GRegularLetter
        {
            get { return _gRegularLetter; }
        }

        protected IGraphic GCapitalLetter
        {
            get { return _gCapitalLetter; }
        }

        protected List<IGraphic> GButtons
        {
            get { return _gButtons; }
        }

        protected List<IGraphic> GPracticeLetters
        {
            get { return _gPracticeLetters; }
        }

        protected IGraphic GButtonDown
        {
            get { return _gButtonDown; }
        }

        protected IGraphic GClickedButton
        {
            get { return _gClickedButton; }
        }


        #endregion DynamicResources


        #region Logic Variables

        /// <summary>
        /// The practice letters as read from the data provider; element 0 is the target letter.
        /// </summary>
        protected List<string> PracticeLetters
        {
            get { return _practiceLetters; }
        }
        
        /// <summary>
        /// This is the offset from the computed position of the letter on the screen for where the letter should actually go, as defined in the grammar.
        /// </summary>
        private Point _letterPointOffset;

        /// <summary>
        /// Letters for the practice buttons: index 0 is the target and indices 1 and 2 the
        /// distractors, so PRACTICE needs at least three entries.
        /// </summary>
        protected List<string> _practiceLetters;

        /// <summary>
        /// The target letter; the case of its first character decides whether the dataset is a
        /// capital one.
        /// </summary>
        protected string _targetLetter;

        /// <summary>
        /// Either "cap" or "low", spliced into asset names; for a lower-case target "b" the large
        /// letter asset is "large_letter_low_b".
        /// </summary>
        private string capOrLow;

        /// <summary>
        /// True when the target starts with an upper-case character; then many sequences begin with
        /// the "capital" audio and the letter assets use the capital names.
        /// </summary>
        protected bool _isCapitalDataSet;


        #region Traceable-Specific logic variables

        protected List<Point> ButtonLocations
        {
            get { return _buttonLocations; }
        }

        /// <summary>
        /// Six fixed positions for the practice buttons; PRACTICE puts button i at entry i.
        /// </summary>
        private List<Point> _buttonLocations;

        /// <summary>
        /// Plays the letter sound LETTER_SOUND_TIMER_DELAY milliseconds after it is started; the
        /// tracing instruction's Started event stops it and its Stopped event starts it.
        /// </summary>
        private IActivityTimer _letterSoundTimer;

        /// <summary>
        /// Fill used for every flash and highlight of the letter, word, first letter and pressed
        /// button; Init picks its colour by dataset.
        /// </summary>
        private FillEffect _letterFillEffect;

        protected int CorrectClicks
        {
            get { return _correctClicks; }
        }

        /// <summary>
        /// Correct presses in the current practice round; reset only when PRACTICE starts, so wrong
        /// presses in between leave it unchanged.
        /// </summary>
        protected int _correctClicks;

        /// <summary>
        /// Timer built with ArrowReplayDelay that replays the arrow's last stroke; each
        /// DrawingStarted event restarts it.
        /// </summary>
        private IActivityTimer _drawingStartTimer;

        /// <summary>
        /// Timer built with TracingTimeLimit that ends tracing and moves to the word state.
        /// </summary>
        private IActivityTimer _drawingTimeoutTimer;

        #endregion Traceable-Specific logic variables


        #endregion Logic Variables


        #region Tracing variables

        protected IPointer Arrow
        {
            get { return _arrow; }
        }

        /// <summary>
        /// The animated arrow, parented to the letter: it holds the strokes, reports the last path
        /// it ran and supplies the distance function that judges the drawing. The word state
        /// disposes it, and TRACE_LETTER checks IsDisposed to know tracing must be built again.
        /// </summary>
        private IPointer _arrow;

        /// <summary>
        /// Drawing surface the size of the letter and parented to it, so drawn points share the
        /// letter's coordinates with the arrow's paths.
        /// </summary>
        private IDrawableRectangle _drawingArea;

        /// <summary>
        /// Dots marking the current stroke's end and start, centred on those points in TRACE_LETTER
        /// and hidden while the arrow plays.
        /// </summary>
        private IGraphic _endDot;

        private IGraphic _startDot;

        protected IGraphic StartDot
        {
            get { return this._startDot; }
        }

        protected IGraphic EndDot
        {
            get { return this._endDot; }
        }

        protected IDrawableRectangle DrawingArea
        {
            get { return this._drawingArea; }
        }

        /// <summary>
        /// Used to adjust animated arrows a little bit, to accommodate extra transition space on
        /// the graphic files due to scrambling.
        /// </summary>
        protected LetterShapesAndSoundsDataProvider _dataProvider;

        /// <summary>
        /// Drawing errors since the last replay; reset only on reaching
        /// NumberOfIncorrectsBeforeReplay, so the count carries over from one stroke to the next.
        /// </summary>
        private int _errors;

        /// <summary>
        /// Completed tracings, raised once each time the last stroke is drawn correctly.
        /// </summary>
        protected int _timesTraced;

        /// <summary>
        /// The wait for the current stroke, kept in a field so DrawingTimeoutTimerEventHandler can
        /// interrupt it.
        /// </summary>
        private DrawingWaitEvent _drawingWaitEvent;

        #endregion Tracing variables


        #region Avatar

        /// <summary>
        /// Introduction video, played once in INTRODUCE_LETTER and then disposed and set to null.
        /// </summary>
        private IVideo _vIntro;

        #endregion Avatar


        #region Instructions

        // These audio sequences incorrectly include the disposition of letters as capitals.
        // This limits objects to being capitals if they are lower case, and if the letter
        // does not have a good lower-case letter specidying the object. The concern with 
        // a simple check of Char.IsLower is that it allows characters that are not letters
        // that are lower case, like numbers.
        protected AudioSequence _aLetterCapital;

        /// <summary>
        /// The letter name, preceded by "capital" in capital datasets, played in CORRECT once
        /// enough correct presses are counted.
        /// </summary>
        protected AudioSequence _aCorrectLetterSequence;

        /// <summary>
        /// Instruction parts around the letter name, played in the lower-case branch of INITIALIZE.
        /// </summary>
        protected AudioSequence _aSayLetter;

        /// <summary>
        /// Same prompt with "capital" before the letter name, played in the capital branch of
        /// INITIALIZE.
        /// </summary>
        protected AudioSequence _aSayLetterCapital;

        /// <summary>
        /// _aLSAS_2 to _aLSAS_5 play in the lower-case branch of INITIALIZE, at interactions 10,
        /// 11, 12 and 15.
        /// </summary>
        protected AudioSequence _aLSAS_2;

        protected AudioSequence _aLSAS_3;

        protected AudioSequence _aLSAS_4;

        protected AudioSequence _aLSAS_5;

        /// <summary>
        /// Prompt played while the letter or the first letter of the word flashes and waits for a
        /// press.
        /// </summary>
        protected AudioSequence _aLSAS_6;

        /// <summary>
        /// Letter name, sound and word, with "capital" first in capital datasets, played after the
        /// introduction video.
        /// </summary>
        protected AudioSequence _aLetterSoundAndWord;

        /// <summary>
        /// The letter sound alone, played after a finished tracing and by the letter sound timer.
        /// </summary>
        protected AudioSequence _aLetterSound;

        /// <summary>
        /// Letter name and sound, played as the word state begins.
        /// </summary>
        protected AudioSequence _aLetterAndSound;

        /// <summary>
        /// Tracing instruction, played before the first stroke only; its Started and Stopped events
        /// drive the letter sound timer.
        /// </summary>
        protected AudioSequence _aLSAS_10;

        /// <summary>
        /// Word prompt, built when the word state loads its graphics.
        /// </summary>
        private AudioSequence   _aLSAS_11;

        /// <summary>
        /// Prompt played while the first letter of the word is highlighted.
        /// </summary>
        protected AudioSequence _aLSAS_12;

        /// <summary>
        /// Practice instruction, built with the plural letter audio.
        /// </summary>
        protected AudioSequence _aLSAS_14;

        /// <summary>
        /// Wrong-press feedback, rebuilt on each wrong press by PrepareIncorrectFeedback because it
        /// names the pressed distractor.
        /// </summary>
        protected AudioSequence _aLSAS_15;

        /// <summary>
        /// Try-again prompt played after the wrong-press feedback.
        /// </summary>
        protected AudioSequence _aLSAS_16;

        /// <summary>
        /// One reward sequence, chosen at random once when the English media load.
        /// </summary>
        protected AudioSequence _aReward;

        /// <summary>
        /// Closing prompt after practice; CORRECT attaches handlers so Play Again is highlighted
        /// while it plays.
        /// </summary>
        protected AudioSequence _aLSAS_18;

        /// <summary>
        /// End-of-tracing prompt: _aLSAS_19 then _aLSAS_20 when printing is enabled, otherwise
        /// _aLSAS_20 alone.
        /// </summary>
        private AudioSequence _playAgainOrMoveOn;

        /// <summary>
        /// Print prompt after practice, played only when printing is enabled.
        /// </summary>
        protected AudioSequence _aLSAS_17;

        /// <summary>
        /// Print part of the end-of-tracing prompt; it highlights the Print button while it plays.
        /// </summary>
        private IAudio _aLSAS_19;

        /// <summary>
        /// Move On part of the end-of-tracing prompt; it highlights Move On while it plays.
        /// </summary>
        private IAudio _aLSAS_20;

        #endregion Instructions


        #region Sound Effects

        /// <summary>
        /// Played at volume 0.5 after a finished tracing and after a correct press.
        /// </summary>
        protected IAudio _aCorrect;

        /// <summary>
        /// Played on each drawing error and on each wrong press.
        /// </summary>
        protected IAudio _aIncorrect;

        #endregion Sound Effects


        #region Property Accessors


        #endregion Property Accessors


        #region Constructors

        /// <summary>
        /// Only passes the dependencies on; all setup happens in Init and the INITIALIZE state.
        /// </summary>
        public LetterShapesAndSounds(ActivityDependencies dependencies)
            : base(dependencies)
        {
        }

        #endregion Constructors


        #region Init

        /// <summary>
        /// Here is what the designers drew:
        /// letters: smaller, larger (which is 5 pixels in any direction bigger), bounding box (smart dot to dot), background
        /// Backgrounds: Green, Blue, Orange, Pink, Yellow (an archived tutor piece uses XII:LIveShow02.flv for the white background)
        /// Practice: 
        /// BackgroundPractice 
        /// LetterSmall1
        /// LetterSmall2
        /// 
        /// Completion animations (use green to ensure contrast):
        /// 
        /// </summary>
        protected override void Init()
        {
            // Must run first, as every following step reads from _dataProvider.
            GetDataProvider();
            _practiceLetters       = _dataProvider.GetPracticeLettersForDataset(DataSet);
            _targetLetter          = _practiceLetters[0];
            // The case of the first character decides the dataset: a target "B" makes a capital
            // dataset, "b" a lower-case one.
            _isCapitalDataSet      = Char.IsUpper(_targetLetter[0]);
            capOrLow               = _isCapitalDataSet ? "cap" : "low";
            // Added to the centred position each time the letter is placed.
            _letterPointOffset     = _dataProvider.GetLetterOffset(_targetLetter);

            // An alternative to the hardcoded values would be to randomly select from two arrays of x and y values, at some point.
            _buttonLocations = new List<Point>()
            {
                new Point(300, -2),
                new Point(477, 98),
                new Point(477, 301),
                new Point(300, 401),
                new Point(123, 302),
                new Point(124, 97)
            };

            // These four dataset numbers get a different fill colour from all others; the fill is
            // shared by every flash and highlight.
            if (DataSet == 2 || DataSet == 26 || DataSet == 28 || DataSet == 52)
            {
                _letterFillEffect = new FillEffect() { FillColor = new Color(240, 220, 78) };
            } 
            else
            {
                _letterFillEffect = new FillEffect() { FillColor = new Color(240, 156, 0) };
            }
        }

        #endregion Init


        #region General logic: Initialize

        /// <summary>
        /// INITIALIZE
        /// </summary>
        [State(INITIALIZE)]
        public void Initialize()
        {
            // Capital datasets, and those with _isLasLetras2, run interactions 0 to 5 and then 20;
            // lower-case datasets jump from 1 to 10 and run 10 to 16 before 20. Every path ends at
            // 20, where the flashing letter waits for a press.
            switch (StateManager.Interaction)
            {
                case 0:
                    // ConfigureMedia, in the next interaction, places the graphics loaded here.
                    InitializeMedia();
                    break;

                case 1:
                    ConfigureMedia();
                    // Example: target "b" without _isLasLetras2 skips the capital prompts and goes
                    // to 10.
                    if (!_isCapitalDataSet && !_isLasLetras2)
                    {
                        StateManager.GoToInteraction(10);
                    }
                    break;

                case 2:
                    // Capital branch: names the capital letter, prompts the learner to say it,
                    // then gives 3000 ms to speak.
                    StateManager.WaitFor(AudioManager.Play(_aLetterCapital, false));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(_aSayLetterCapital, false));
                    break;

                case 4:
                    StateManager.WaitFor(Delay(3000, true));
                    break;

                case 5:
                    StateManager.GoToInteraction(20);
                    break;

                case 10:
                    StateManager.WaitFor(AudioManager.Play(_aLSAS_2, false));
                    break;

                case 11:
                    StateManager.WaitFor(AudioManager.Play(_aLSAS_3, false));
                    break;

                case 12:
                    // In lower-case datasets _gLetter has so far held the capital form; it is
                    // hidden and the lower-case form is centred on the 800 by 600 window. Example:
                    // a letter 200 wide and 300 high goes to (300, 150) before the offset is
                    // added.
                    _gCapitalLetter.Visible = false;
                    _gLetter = _gRegularLetter;
                    _gLetter.Location       = new Point((800 - _gLetter.Width) * 0.5, (600 - _gLetter.Height) * 0.5);
                    _gLetter.Location       += _letterPointOffset;
                    StateManager.WaitFor(AudioManager.Play(_aLSAS_4, false));
                    break;

                case 13:
                    StateManager.WaitFor(AudioManager.Play(_aSayLetter, false));
                    break;

                case 14:
                    // Pause for the learner to say the lower-case letter.
                    StateManager.WaitFor(Delay(LETTER_SOUND_TIMER_DELAY, true));
                    break;

                case 15:
                    StateManager.WaitFor(AudioManager.Play(_aLSAS_5, false));
                    break;

                case 16:
                    StateManager.GoToInteraction(20);
                    break;

                case 20:
                    _gLetter.Enable();
                    // The handler stops the flashing and any instruction, moves to
                    // INTRODUCE_LETTER and hides the letter, which INTRODUCE_LETTER shows again
                    // after the video.
                    _gLetter.Pressed += delegate
                    {
                        DisableUserInput(true);
                        _gLetter.StopFlashing();
                        AudioManager.InterruptAudioSequence();
                        StateManager.GoToState(INTRODUCE_LETTER);
                        _gLetter.Visible = false;
                    };
                    _gLetter.HighlightEffect = _letterFillEffect;
                    _gLetter.StartFlashing();
                    AudioManager.PlayInstruction(_aLSAS_6, false);
                    EnableUserInput(15000, false);
                    break;

                default:
                    // Interactions past the last case repeat, so the state idles until the press
                    // handler leaves it.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion General logic: Initialize


        #region Resource Initialization

        /// <summary>
        /// Virtual, so a subclass can replace the English media; the common media must load first
        /// because ConfigureMedia places the letter they create.
        /// </summary>
        protected virtual void InitializeMedia()
        {
            InitializeCommonMedia();
            InitializeEnglishMedia();
        }


        /// <summary>
        /// Centres whichever graphic _gLetter holds, the capital form in lower-case datasets unless
        /// _isLasLetras2 is set, and puts it one Z step above the practice background.
        /// </summary>
        protected virtual void ConfigureMedia()
        {
            _gBackground.Location   = new Point(0, 0);
            _gLetter.Location       = new Point((800 - _gLetter.Width) * 0.5, (600 - _gLetter.Height) * 0.5);
            _gLetter.Location       += _letterPointOffset;
            _gLetter.ZIndex         = _gBackground5.ZIndex + 1;
        }


        protected void InitializeCommonMedia()
        {
            _aCorrect = InitializeAudio("correct", AudioType.SFX, AudioRequirement.Required);
            _aIncorrect = InitializeAudio("incorrect", AudioType.SFX, AudioRequirement.Required);

            _gBackground = InitializeGraphic("background");
            string letterName;

            // Example: lower-case target "b" loads "letter_lower_b" as _gRegularLetter and then
            // "letter_capital_B" as _gCapitalLetter and current _gLetter.
            if (_isCapitalDataSet)
            {
                letterName = "letter_capital_" + _targetLetter;
            }
            else
            {
                letterName = "letter_lower_" + _targetLetter;
            }
            // _gRegularLetter always holds the form matching the dataset's case; _gLetter starts
            // there and may be replaced by the capital form.
            _gLetter = _gRegularLetter = InitializeGraphic(letterName);

            if (!_isCapitalDataSet && _isLasLetras2 == false)
            {
                _gLetter = _gCapitalLetter = InitializeGraphic("letter_capital_" + _targetLetter.ToUpper());
            }

            // Letter sound used after tracing and by the letter sound timer.
            _aLetterSound = InitializeAudioSequence("letterSound", AudioType.Media, true);
        }


        /// <summary>
        /// Sequences whose parts depend on the dataset case are built by hand, and their Download
        /// is handed to StateManager.WaitFor so the next interaction waits for them; fixed
        /// sequences use InitializeAudioSequence. In capital datasets "capital" is placed before
        /// the letter audio.
        /// </summary>
        private void InitializeEnglishMedia()
        {
            _vIntro = InitializeVideo("movie");

            _aLetterSoundAndWord = new AudioSequence();
            if (_isCapitalDataSet)
            {
                _aLetterSoundAndWord.Audios.Add(InitializeAudio("capital", AudioType.Media, AudioRequirement.Required));
            }
            _aLetterSoundAndWord.Audios.AddRange(new IAudio[] { InitializeAudio("letter", AudioType.Media, AudioRequirement.Required),
                                                                InitializeAudio("letterSound", AudioType.Media, AudioRequirement.Required),
                                                                InitializeAudio("word", AudioType.Media, AudioRequirement.Required) });
            StateManager.WaitFor(_aLetterSoundAndWord.Download());

            _aLetterAndSound = new AudioSequence();
            if (_isCapitalDataSet)
            {
                _aLetterAndSound.Audios.Add(InitializeAudio("capital", AudioType.Media, AudioRequirement.Required));
            }
            _aLetterAndSound.Audios.AddRange(new IAudio[] { InitializeAudio("letter", AudioType.Media, AudioRequirement.Required),
                                                            InitializeAudio("letterSound", AudioType.Media, AudioRequirement.Required) });
            StateManager.WaitFor(_aLetterAndSound.Download());

            _aLetterCapital = InitializeAudioSequence(new IAudio[] { InitializeAudio("capital", AudioType.Media, AudioRequirement.Required),
                                                                     InitializeAudio("letter", AudioType.Media, AudioRequirement.Required) });

            _aSayLetterCapital = InitializeAudioSequence(new IAudio[] { InitializeAudio("LSAS_1", AudioType.Instruction, AudioRequirement.Optional),
																		InitializeAudio("capital", AudioType.Media, AudioRequirement.Required),
																		InitializeAudio("letter", AudioType.Media, AudioRequirement.Required),
																		InitializeAudio("LSAS_1b", AudioType.Instruction, AudioRequirement.Optional) });

            _aSayLetter = InitializeAudioSequence(new IAudio[] { InitializeAudio("LSAS_1", AudioType.Instruction, AudioRequirement.Optional),
																 InitializeAudio("letter", AudioType.Media, AudioRequirement.Required),
																 InitializeAudio("LSAS_1b", AudioType.Instruction, AudioRequirement.Optional) });

            _aLSAS_2 = InitializeAudioSequence(new IAudio[] { InitializeAudio("LSAS_2", AudioType.Instruction, AudioRequirement.Optional),
															  InitializeAudio("capital", AudioType.Media, AudioRequirement.Required),
															  InitializeAudio("letter", AudioType.Media, AudioRequirement.Required),
															  InitializeAudio("LSAS_2b", AudioType.Instruction, AudioRequirement.Optional) });

            _aLSAS_3 = InitializeAudioSequence("LSAS_3", AudioType.Instruction, true);

            _aLSAS_4 = InitializeAudioSequence(new IAudio[] { InitializeAudio("LSAS_4", AudioType.Instruction, AudioRequirement.Optional),
															  InitializeAudio("letter", AudioType.Media, AudioRequirement.Required),
															  InitializeAudio("LSAS_4b", AudioType.Instruction, AudioRequirement.Optional) });

            _aLSAS_5 = InitializeAudioSequence(new IAudio[] { InitializeAudio("LSAS_5", AudioType.Instruction, AudioRequirement.Optional),
															  InitializeAudio("capital", AudioType.Media, AudioRequirement.Required),
															  InitializeAudio("letter", AudioType.Media, AudioRequirement.Required),
															  InitializeAudio("letterSound", AudioType.Media, AudioRequirement.Required),
															  InitializeAudio("LSAS_5b", AudioType.Instruction, AudioRequirement.Optional) });

            _aLSAS_6 = InitializeAudioSequence("LSAS_6", AudioType.Instruction, true);

            _aLSAS_10 = new AudioSequence(new IAudio[] { InitializeAudio("LSAS_10a", AudioType.Instruction, AudioRequirement.Optional) });
            if (_isCapitalDataSet)
            {
                _aLSAS_10.Audios.Add(InitializeAudio("capital", AudioType.Media, AudioRequirement.Required));
            }
            _aLSAS_10.Audios.AddRange(new IAudio[] { InitializeAudio("letter", AudioType.Media, AudioRequirement.Required),
															  InitializeAudio("LSAS_10b", AudioType.Instruction, AudioRequirement.Optional),
                                                              InitializeAudio("letterSound", AudioType.Media, AudioRequirement.Required),
                                                              InitializeAudio("LSAS_10c", AudioType.Instruction, AudioRequirement.Optional)});
            StateManager.WaitFor(_aLSAS_10.Download());

            _aLSAS_12 = new AudioSequence(new IAudio[] { InitializeAudio("LSAS_12a", AudioType.Instruction, AudioRequirement.Optional),
				                                         InitializeAudio("word", AudioType.Media, AudioRequirement.Required),
                                                         InitializeAudio("LSAS_12", AudioType.Instruction, AudioRequirement.Optional) });
            if (_isCapitalDataSet)
            {
                _aLSAS_12.Audios.Add(InitializeAudio("capital", AudioType.Media, AudioRequirement.Required));
            }
            _aLSAS_12.Audios.AddRange(new IAudio[] { InitializeAudio("letter", AudioType.Media, AudioRequirement.Required),
															  InitializeAudio("LSAS_12b", AudioType.Instruction, AudioRequirement.Optional) } );
            StateManager.WaitFor(_aLSAS_12.Download());

            _aLSAS_14 = new AudioSequence(new IAudio[] { InitializeAudio("LSAS_14", AudioType.Instruction, AudioRequirement.Optional) });
            if (_isCapitalDataSet)
            {
                _aLSAS_14.Audios.Add(InitializeAudio("capital", AudioType.Media, AudioRequirement.Required));
            }
            _aLSAS_14.Audios.AddRange(new IAudio[] { InitializeAudio("letterPlural", AudioType.Media, AudioRequirement.Required),
                                                     InitializeAudio("LSAS_14b", AudioType.Instruction, AudioRequirement.Optional) });
            StateManager.WaitFor(_aLSAS_14.Download());

            _aLSAS_16 = new AudioSequence(new IAudio[] { InitializeAudio("LSAS_16", AudioType.Instruction, AudioRequirement.Optional) });
            if (_isCapitalDataSet)
            {
                _aLSAS_16.Audios.Add(InitializeAudio("capital", AudioType.Media, AudioRequirement.Required));
            }
            _aLSAS_16.Audios.AddRange(new IAudio[] { InitializeAudio("letter", AudioType.Media, AudioRequirement.Required),
                                                     InitializeAudio("LSAS_16b", AudioType.Instruction, AudioRequirement.Optional) });
            StateManager.WaitFor(_aLSAS_16.Download());

            _aLSAS_17 = InitializeAudioSequence("LSAS_17", AudioType.Instruction, true);

            _aLSAS_18 = InitializeAudioSequence("LSAS_18", AudioType.Instruction, true);

            _aCorrectLetterSequence = new AudioSequence();
            if (_isCapitalDataSet)
            {
                _aCorrectLetterSequence.Audios.Add(InitializeAudio("capital", AudioType.Media, AudioRequirement.Required));
            }
            _aCorrectLetterSequence.Audios.Add(InitializeAudio("letter", AudioType.Media, AudioRequirement.Required));
            StateManager.WaitFor(_aCorrectLetterSequence.Download());

            // Practice background, loaded here so ConfigureMedia can read its Z index.
            _gBackground5 = InitializeGraphic("background5");

            // Adds one to the draw so the suffix starts at 1; if Next(9) yields 0 to 8 like
            // System.Random, names run "reward1" to "reward9".
            int rewardSequence = RandomFactory.Next(9) + 1;
            _aReward = InitializeAudioSequence("reward" + rewardSequence, AudioType.Media, true);
        }


        /// <summary>
        /// Built on each wrong press, since the message names the pressed button's letter:
        /// buttonNum 2 loads "distractor2". Wrong buttons only carry buttonNum 1 or 2, so only
        /// those two distractor assets are asked for; the download is awaited before INCORRECT goes
        /// on.
        /// </summary>
        protected virtual void PrepareIncorrectFeedback()
        {
            _aLSAS_15 = new AudioSequence(new IAudio[] { InitializeAudio("LSAS_15", AudioType.Instruction, AudioRequirement.Optional) });
            if (_isCapitalDataSet)
            {
                _aLSAS_15.Audios.Add(InitializeAudio("capital", AudioType.Media, AudioRequirement.Required));
            }
            _aLSAS_15.Audios.AddRange(new IAudio[] { InitializeAudio("distractor" + _gClickedButton.Vars["buttonNum"], AudioType.Media, AudioRequirement.Required),
					                                                  InitializeAudio("LSAS_15b", AudioType.Instruction, AudioRequirement.Optional) });
            StateManager.WaitFor(_aLSAS_15.Download());
        }

        #endregion


        #region General logic: Introduce letter


        /// <summary>
        /// 'Introduce letter'
        /// Shows the letter in lower case equivalent. When the user hovers over it with their cursor, it gets filled in with yellow.
        /// Audio: “x is a letter” with x in green letter color.
        /// capital_letter_p.jpg (Inactive)
        /// capital_letter_p.jpg (Active)
        /// </summary>
        [State(INTRODUCE_LETTER)]
        public void IntroduceLetter()
        {
            // Keeps the letter disabled, plays the intro video at the origin, then letter, sound
            // and word, releases the video, shows the letter again and moves to tracing.
            switch (StateManager.Interaction)
{
                // Instruction 2
                case 0:
                    _gLetter.Disable();
                    break;

                // Instruction 3
                case 1:
                    _vIntro.Location = new Point(0, 0);
					StateManager.WaitFor(_vIntro.Play());
                    break;

                // Instruction 4
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_aLetterSoundAndWord, false));
                    break;

                // Instruction 5
                case 3:
                    // The video is released and cleared after its single use.
                    if (_vIntro != null)
                    {
                        _vIntro.Dispose();
                    }
					_vIntro = null;
                    _gLetter.Visible = true;
                    break;

                case 4:
                    StateManager.GoToState(TRACE_LETTER);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion General logic: Introduce letter


        #region KTI-118 Traceable-type Activities

        /// <summary>
        /// The arrow replays after this long without drawing progress.
        /// </summary>
        private const int ArrowReplayDelay = 10000;

        /// <summary>
        /// Tracing moves on to the first letter of the word after this long, counted from its
        /// start, however many times it is played again.
        /// </summary>
        private const int TracingTimeLimit = 60000;

        /// <summary>
        /// TRACE_LETTER: the arrow shows each stroke of the letter (a group of paths of the
        /// letter's data) and the learner draws it from the start dot to the end dot; then Play
        /// Again (back to 2), Print or Move On.
        /// </summary>
        [State(TRACE_LETTER)]
        public void TraceLetter()
        {
            // Interactions 0 and 1 create and configure tracing; Play Again enters at 2.
            // Interactions 4 to 10 run once per stroke: the arrow plays, dots mark the ends, the
            // learner draws, and the flow returns to 4 until every stroke has played. Interactions
            // 11 to 14 close the tracing and offer the nav buttons.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Creating the drawing area, arrow and dots under the letter puts them in the
                    // letter's coordinates, which the points in interaction 5 rely on.
                    InitializeCommonTracingMedia();
                    break;
                case 1:
                    SetUpTracing();
                    break;
                case 2:
                    // The Spanish activities speak their tracing introduction here.
                    break;
                case 3:
                    // Play Again after the practice finds the arrow disposed, so tracing is set up
                    // again from the start.
                    if (_arrow.IsDisposed)
                    {
                        // The old drawing area and dots are released so interaction 0 can create
                        // new ones bound to the letter and interaction 1 can configure them again.
                        _drawingArea.Dispose();
                        _startDot.Dispose();
                        _endDot.Dispose();
                        StateManager.GoToInteraction(0);
                        break;
                    }
                    // Nav buttons stay disabled during tracing; interaction 12 enables them again.
                    NavBar.DisableButton(NavBarButton.PlayAgain, true);
                    NavBar.DisableButton(NavBarButton.PrintButton, true);
                    NavBar.DisableButton(NavBarButton.MoveOn, true);
                    _gLetter.Visible = true;
                    // Clears earlier drawing and rewinds the arrow, so a replay traces the strokes
                    // from the first one.
                    _drawingArea.Erase();
                    _arrow.ResetToFirstSequence();
                    break;
                case 4:
                    // Drawing is off while the arrow shows the next stroke; waiting on
                    // PlayNextSequence holds the next interaction until it ends.
                    _drawingArea.Disable();
                    _startDot.Visible = false;
                    _endDot.Visible = false;
                    StateManager.WaitFor(_arrow.PlayNextSequence());
                    break;
                case 5:
                    // A stroke is the group of paths just played: the dots go at the first path's
                    // start and the last path's end, moved by half their size to centre them.
                    // Example: a 30 by 30 dot at start (120, 80) gets location (105, 65).
                    PathInfo[] stroke = _arrow.LastPathRan;
                    Point start = stroke.First().StartPoint;
                    Point end = stroke.Last().EndPoint;
                    _startDot.Location = start - new Point(_startDot.Width / 2, _startDot.Height / 2);
                    _endDot.Location = end - new Point(_endDot.Width / 2, _endDot.Height / 2);
                    _startDot.Visible = true;
                    _endDot.Visible = true;
                    // Limits correct drawing to the segment from start to end plus the data
                    // provider's extra cross points for this stroke index.
                    _drawingArea.ForceDrawingBetweenLocalPoints(start, end, false, _dataProvider.GetAdditionalCrossPoints(_targetLetter, _arrow.CurrentIndex));
                    break;
                case 6:
                    // The instruction plays only before the first stroke; when it stops, the
                    // letter sound timer starts through the handlers attached in SetUpTracing.
                    if (_arrow.CurrentIndex == 0)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_aLSAS_10, false));
                    }
                    break;
                case 7:
                    // The replay timer starts with the drawing; DrawingStarted restarts it, so the
                    // arrow replays after ArrowReplayDelay without new drawing.
                    _drawingArea.Enable();
                    _drawingStartTimer.Start();
                    EnableUserInput(15000, false);
                    break;
                case 8:
                    // Stored first and waited on in the next interaction, so
                    // DrawingTimeoutTimerEventHandler can interrupt the same event.
                    _drawingWaitEvent = _drawingArea.WaitForCorrectDrawing();
                    break;
                case 9:
                    StateManager.WaitFor(_drawingWaitEvent);
                    break;
                case 10:
                    // A correct stroke stops the replay timer and is saved as a checkpoint; while
                    // strokes remain the flow returns to interaction 4.
                    _drawingStartTimer.Stop();
                    _drawingArea.SaveCheckpoint();
                    if (!_arrow.AllSequencesPlayed)
                    {
                        StateManager.GoToInteraction(4);
                    }
                    break;
                case 11:
                    // All strokes are done: drawing and input go off, the dots hide, and the
                    // correct sound plays at half volume with the letter sound.
                    DisableUserInput(true);
                    _drawingArea.Disable();
                    _startDot.Visible = false;
                    _endDot.Visible = false;
                    AudioManager.PlaySfx(_aCorrect, 0.5f, false, false);
                    StateManager.WaitFor(AudioManager.Play(_aLetterSound, false));
                    break;
                case 12:
                    // Print is enabled only when printing is on, matching the prompt built in
                    // SetUpTracing.
                    _timesTraced++;
                    NavBar.EnableButton(NavBarButton.PlayAgain, false);
                    NavBar.EnableButton(NavBarButton.MoveOn, false);
                    if (IsPrintingEnabled)
                    {
                        NavBar.EnableButton(NavBarButton.PrintButton, false);
                    }
                    break;
                case 13:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_playAgainOrMoveOn, false));
                    break;
                case 14:
                    // Past this interaction the default case repeats, leaving the learner to
                    // choose Play Again, Print or Move On.
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Done once per tracing: the drawing follows the arrow's path within the letter's
        /// tolerance, the arrow holds the letter's strokes, and the timers and the end-of-tracing
        /// audio are made.
        /// </summary>
        private void SetUpTracing()
        {
            // The drawing covers the letter, so its points are the letter's.
            _drawingArea.Location = Point.Origin;
            // The drawing lies below the arrow, and both dots lie above the arrow.
            _drawingArea.ZIndex = TRACING_BACKGROUND_Z;
            _arrow.ZIndex = TRACING_ARROW_Z;
            _startDot.ZIndex = TRACING_START_DOT_Z;
            _endDot.ZIndex = TRACING_END_DOT_Z;
            _startDot.Visible = false;
            _endDot.Visible = false;

            _drawingArea.BrushColor = DrawingAndTrailColor;
            // A stroke must begin and end within DistanceStartEndTolerance of its ends, and every
            // drawn point within LETTER_DRAWING_TOLERANCE of the arrow's path, measured by the
            // arrow's own distance function.
            _drawingArea.StartAndEndTolerance = DistanceStartEndTolerance;
            _drawingArea.DistanceTolerance = LETTER_DRAWING_TOLERANCE;
            _drawingArea.DistanceFunction = _arrow.GetDistanceToClosestPoint;
            // Handlers go on the current drawing area; when tracing is rebuilt a new area is
            // created, so they are not doubled.
            _drawingArea.DrawingError += DrawingErrorEventHandler;
            _drawingArea.DrawingStarted += DrawingProgressEventHandler;

            _arrow.InitializeTrail(DrawingAndTrailColor, 20, 20, 1f);
            // The arrow receives the target letter's strokes from the data provider;
            // PlayNextSequence later walks through them in order.
            _arrow.SetPathSequence(_dataProvider.GetTracingPathForLetter(_targetLetter).ToArray());

            // Of the three timers only the timeout starts here, so it counts the whole tracing,
            // including any replays.
            _letterSoundTimer = InitializeActivityTimer(LETTER_SOUND_TIMER_DELAY, ActivityTimerEventHandler);
            _drawingStartTimer = InitializeActivityTimer(ArrowReplayDelay, ArrowReplayTimerEventHandler, true);
            _drawingTimeoutTimer = InitializeActivityTimer(TracingTimeLimit, DrawingTimeoutTimerEventHandler);
            _drawingTimeoutTimer.Start();
            // The letter sound follows the tracing instruction.
            _aLSAS_10.Started -= StopLetterSoundTimer;
            // Each handler is removed before it is added because _aLSAS_10 is made once with the
            // English media while SetUpTracing can run again after a rebuild; this keeps one
            // handler of each.
            _aLSAS_10.Stopped -= StartLetterSoundTimer;
            _aLSAS_10.Started += StopLetterSoundTimer;
            _aLSAS_10.Stopped += StartLetterSoundTimer;

            // _aLSAS_19 and _aLSAS_20 must exist before they are joined into _playAgainOrMoveOn.
            InitializeEndOfTracingMedia();
            _playAgainOrMoveOn = IsPrintingEnabled
                ? InitializeAudioSequence(_aLSAS_19, _aLSAS_20)
                : InitializeAudioSequence(_aLSAS_20);
        }


        /// <summary>
        /// Handler of _letterSoundTimer; virtual, so a subclass can change what plays.
        /// </summary>
        protected virtual void ActivityTimerEventHandler(Object sender, ActivityTimerEventArgs activityTimerEventArgs)
        {
            AudioManager.Play(_aLetterSound, false);
        }

        public void InitializeCommonTracingMedia()
        {
            // The drawing area takes the letter's size and the letter as parent.
            _drawingArea    = InitializeDrawableRectangle((int)_gLetter.Width, (int)_gLetter.Height, _gLetter);
            _arrow          = InitializePointer("tracing_arrow", _gLetter, true);
            _endDot         = InitializeGraphic("tracing_end", _gLetter, false, true);
            _startDot       = InitializeGraphic("tracing_start", _gLetter, false, true);
        }

        /// <summary>
        /// Each end-of-tracing part highlights its nav button while it plays and removes the
        /// highlight when it stops.
        /// </summary>
        private void InitializeEndOfTracingMedia()
        {
            _aLSAS_19 = InitializeAudio("LSAS_19", AudioType.Media, AudioRequirement.Required, true);
            _aLSAS_19.Started += delegate
            {
                NavBar.Highlight(NavBarButton.PrintButton);
            };
            _aLSAS_19.Stopped += delegate
            {
                NavBar.Unhighlight(NavBarButton.PrintButton);
            };
            _aLSAS_20 = InitializeAudio("LSAS_20", AudioType.Instruction, AudioRequirement.Required, true);
            _aLSAS_20.Started += delegate
            {
                NavBar.Highlight(NavBarButton.MoveOn);
            };
            _aLSAS_20.Stopped += delegate
            {
                NavBar.Unhighlight(NavBarButton.MoveOn);
            };
        }

        private void ArrowReplayTimerEventHandler(object sender, ActivityTimerEventArgs args)
        {
            // Fires when ArrowReplayDelay passes without a DrawingStarted event and replays the
            // current stroke.
            _arrow.ReplayLastSequence();
        }

        private void DrawingTimeoutTimerEventHandler(object sender, ActivityTimerEventArgs args)
        {
            // The tracing time limit leaves tracing; the replay timer is stopped and any pending
            // wait is interrupted so TRACE_LETTER stops waiting on it. The event is null if the
            // limit comes before the first wait was made.
            StateManager.GoToState(SELECT_FIRST_LETTER_OF_WORD);
            _drawingStartTimer.Stop();
            if (_drawingWaitEvent != null)
            {
                _drawingWaitEvent.Interrupt();
            }
        }

        private void DrawingErrorEventHandler(object sender, EventArgs args)
        {
            // Example: the first and second errors only play the sound; the third resets the count
            // to 0 and replays the stroke unless the arrow is already playing.
            AudioManager.PlaySfx(_aIncorrect, 0.5f, false, false);
            _errors++;
            if (_errors >= NumberOfIncorrectsBeforeReplay)
            {
                _errors = 0;
                if (!_arrow.IsPlaying)
                {
                    _arrow.ReplayLastSequence();
                }
            }
        }

        private void DrawingProgressEventHandler(object sender, EventArgs args)
        {
            // Bound to DrawingStarted, so each new stroke attempt pushes the replay back by
            // ArrowReplayDelay.
            _drawingStartTimer.Restart();
        }

        private void StopLetterSoundTimer(object sender, AudioSequenceEventArgs args)
        {
            // Bound to the tracing instruction's Started event, so the letter sound does not
            // overlap it.
            _letterSoundTimer.Stop();
        }

        private void StartLetterSoundTimer(object sender, AudioSequenceEventArgs args)
        {
            // Bound to the tracing instruction's Stopped event.
            _letterSoundTimer.Start();
        }

		#endregion
        #region KTIK119 Load First Letter


        [State(SELECT_FIRST_LETTER_OF_WORD)]
        public void SelectFirstLetterOfWord()
        {
            // Ends tracing, plays the letter and sound, fades in the large letter and the word,
            // highlights the word and then its first letter, and waits for a press on the flashing
            // first letter to start PRACTICE.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Disposes the tracing timers so they do not fire in later states; the null
                    // checks cover any timer not yet created.
                    if (_letterSoundTimer != null)
                    {
                        _letterSoundTimer.Dispose();
                    }
                    if (_drawingStartTimer != null)
                    {
                        _drawingStartTimer.Dispose();
                    }
                    if (_drawingTimeoutTimer != null)
                    {
                        _drawingTimeoutTimer.Dispose();
                    }
                    NavBar.DisableButton(NavBarButton.PrintButton, true);
                    NavBar.DisableButton(NavBarButton.MoveOn, true);
                    NavBar.LegacyShow(false, false);
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_aLetterAndSound, false));
                    break;
                case 2:
                    // Asset names join capOrLow and the target, e.g. "large_letter_cap_B" and
                    // "first_letter_cap_B" for a capital "B".
                    _gLargeLetter4      = InitializeGraphic("large_letter_" + capOrLow + "_" + _targetLetter, _gBackground, false, true);
                    _gLargeLetter4.Opacity = 0;
                    _gWord4             = InitializeGraphic("word4", _gBackground, false, true);
                    _gWord4.Opacity     = 0;
                    _gFirstLetter4      = InitializeGraphic("first_letter_" + capOrLow + "_" + _targetLetter);
                    _aLSAS_11 = InitializeAudioSequence(new IAudio[] {
                        InitializeAudio("LSAS_11",  AudioType.Instruction, AudioRequirement.Optional, true),
                        InitializeAudio("word",     AudioType.Media,       AudioRequirement.Required, true),
                        InitializeAudio("LSAS_11b", AudioType.Instruction, AudioRequirement.Optional, true),
                    });
                    break;
                case 3:
                    _gLetter.Visible = false;
                    _gLetter.Disable();
                    _drawingArea.Disable();
                    // Disposing the arrow marks tracing as finished; a later Play Again sees
                    // IsDisposed in TRACE_LETTER and rebuilds it.
                    _arrow.Dispose();
                    break;
                case 4:
                    _gLargeLetter4.Location = new Point(0, 0);
                    _gWord4.Location        = new Point(0, 0);
                    // The first letter is placed at the data provider's offset but stays hidden
                    // until interaction 6.
                    _gFirstLetter4.Location = _dataProvider.GetSmallLetterOffset(_targetLetter);
                    _gFirstLetter4.Visible  = false;
                    // Both fades start in the same interaction and are both handed to WaitFor.
                    StateManager.WaitFor(_gLargeLetter4.FadeIn(1000, 0));
                    StateManager.WaitFor(_gWord4.FadeIn(1000, 0));
                    break;
                case 5:
                    _gWord4.HighlightEffect = _letterFillEffect;
                    _gWord4.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_aLSAS_11, false));
                    break;
                case 6:
                    _gWord4.Unhighlight();
                    _gFirstLetter4.Visible = true;
					_gFirstLetter4.HighlightEffect = _letterFillEffect;
                    _gFirstLetter4.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_aLSAS_12, false));
                    break;
                case 7:
                    _gFirstLetter4.Enable();
                    // The handler stops the flashing and any instruction, hides the first letter
                    // and starts PRACTICE.
                    _gFirstLetter4.Pressed += delegate
                    {
                        DisableUserInput(true);
                        _gFirstLetter4.StopFlashing();
                        AudioManager.InterruptAudioSequence();
                        _gFirstLetter4.Visible = false;
                        StateManager.GoToState(PRACTICE);
                    };
                    _gFirstLetter4.StartFlashing();
                    AudioManager.PlayInstruction(_aLSAS_6, false);
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion KTIK119 Load First Letter


        #region KTI-120 Practice

        /// <summary>
        /// PRACTICE
        /// </summary>
        [State(PRACTICE)]
        public void Practice()
        {
            // Builds six buttons, fades in the practice background, disposes the old background,
            // plays the instruction and waits for presses; each press leaves for CORRECT or
            // INCORRECT.
            switch (StateManager.Interaction)
            {
                case 0:
                    _correctClicks = 0;
                    // Two buttons for each of the three practice letters. Example: after shuffling
                    // to {2, 0, 1, 0, 2, 1}, buttons 1 and 3 are correct and button 0 shows
                    // practiceLetters[2].
                    List<int> buttonNumbers = new List<int>() { 0, 0, 1, 1, 2, 2 };
                    buttonNumbers.Shuffle(RandomFactory);
                    _gButtons = new List<IGraphic>();
                    _gPracticeLetters = new List<IGraphic>();
                    // Raised so the buttons, its children, show above the graphics still on
                    // screen.
                    _gBackground5.ZIndex = LETTER_BUTTON_Z;
                    for (int i = 0; i < 6; i++)
                    {
                        IGraphic button = InitializeGraphic("ButtonUp", _gBackground5, false, true);
                        button.ZIndex = 10;
                        button.Location = _buttonLocations[i];
                        // buttonNum picks the letter and distractor audio, buttonIndex finds the
                        // button's letter graphic, and correct marks target buttons.
                        button.Vars["buttonNum"] = buttonNumbers[i];
						button.Vars["buttonIndex"] = i;
                        button.Vars["correct"] = (buttonNumbers[i] == 0);
                        button.Enable();
                        // Each handler captures its own button, records it as _gClickedButton, and
                        // chooses the state from its correct var.
                        button.Pressed += delegate
                            {
                                DisableUserInput(true);
                                _gClickedButton = button;
                                if ((bool)button.Vars["correct"])
                                {
                                    AudioManager.PlaySfx(_aCorrect, 0.5f, false, false);
                                    StateManager.GoToState(CORRECT);
                                }
                                else
                                {
                                    StateManager.GoToState(INCORRECT);
                                }
                            };
                        _gButtons.Add(button);
                        string letterGraphicName;
                        if (_isCapitalDataSet)
                        {
                            // Example: in a lower-case dataset a button with buttonNum 1 loads
                            // "button_letter_lower_" plus practiceLetters[1].
                            letterGraphicName = "button_letter_capital_" + _practiceLetters[buttonNumbers[i]];
                        }
                        else
                        {
                            letterGraphicName = "button_letter_lower_" + _practiceLetters[buttonNumbers[i]];
                        }
                    IGraphic letterOnButton = InitializeGraphic(letterGraphicName, button, false, true);
                        letterOnButton.ZIndex = 30;
                        letterOnButton.Location = new Point(30, 30);
                        _gPracticeLetters.Add(letterOnButton);
                    }
                    // The shared pressed-look graphic starts hidden; the feedback states move it
                    // under the pressed button.
                    _gButtonDown = InitializeGraphic("ButtonDown");
                    _gButtonDown.ZIndex = TRACING_LETTER_Z;
                    _gButtonDown.Visible = false;
                    break;
                case 1:
                    // Starts transparent at the origin and fades in over 1000 ms before the old
                    // background is removed.
                    _gBackground5.Opacity = 0;
                    _gBackground5.Location = new Point(0, 0);
                    StateManager.WaitFor(_gBackground5.FadeIn(1000, 0));
                    break;
                case 2:
                    // Disposing the old background also ends the use of the large letter and word
                    // made under it, so their references are dropped; the null check skips this
                    // once it is gone.
                    if (_gBackground != null)
                    {
                        _gBackground.Dispose();
                        _gBackground = null;
                        _gLargeLetter4 = null;
                        _gWord4 = null;
                    }
                    break;
                // Instruction 14
                case 3:
								// Practice instruction, then input is enabled for the first press.
								StateManager.WaitFor(AudioManager.PlayInstruction(_aLSAS_14, false));
					break;
				case 4:
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion KTI-120 Practice


        #region KTI-121 Feedback: Correct


        /// <summary>
        /// FEEDBACK: Correct
        /// </summary>
        [State(CORRECT)]
        public void Correct()
        {
            // Counts the press, shows the pressed look and, once CORRECT_FEEDBACK_MINIMUM is
            // reached, plays the letter name and reward. The button is then hidden; at
            // CORRECT_FEEDBACK_MAXIMUM practice ends and the closing prompts play.
            switch (StateManager.Interaction)
            {
                case 0:
                    _correctClicks++;
                    break;
                // Instruction 24
                case 1:
                    // The pressed look is parented to the clicked button at its origin, so it
                    // covers that button.
                    _gButtonDown.ChangeParentTo(_gClickedButton, false);
                    _gButtonDown.Location = new Point(0, 0);
                    _gButtonDown.Visible = true;
                    _gButtonDown.HighlightEffect = _letterFillEffect;
                    _gButtonDown.Highlight();
                    // Example: on the first correct press CorrectClicks is 1, so no audio plays;
                    // on the second it is 2 and the letter name plays.
                    if (CorrectClicks >= CORRECT_FEEDBACK_MINIMUM)
                    {
                        StateManager.WaitFor(AudioManager.Play(_aCorrectLetterSequence, false));
                    }
                    break;
                // Instruction 25
                case 2:
                    _gClickedButton.Unhighlight();
                    if (_correctClicks >= CORRECT_FEEDBACK_MINIMUM)
                    {
                        StateManager.WaitFor(AudioManager.Play(_aReward, false));
                    }
                    break;
                // Instruction 25b
                case 3:
                    _gButtonDown.Unhighlight();
                    _gButtonDown.Visible = false;
                    _gButtonDown.ChangeParentTo(null, false);
                    _gClickedButton.Visible = false;
                    // Ends practice: all buttons are disabled and hidden, Play Again is offered
                    // and highlighted while _aLSAS_18 plays, and the letter returns above the
                    // practice background.
                    if (_correctClicks >= CORRECT_FEEDBACK_MAXIMUM)
                    {
                        foreach (IGraphic button in _gButtons)
                        {
                            if (button != null)
                            {
                                button.Disable(true);
                            }
                        }
                        NavBar.EnableButton(NavBarButton.PlayAgain, false);
                        _aLSAS_18.Started += delegate(Object o, AudioSequenceEventArgs s)
                        {
                            NavBar.Highlight(NavBarButton.PlayAgain);
                        };
                        _aLSAS_18.Stopped += delegate(Object o, AudioSequenceEventArgs s)
                        {
                            NavBar.Unhighlight(NavBarButton.PlayAgain);
                        };
                        foreach (IGraphic button in _gButtons)
                        {
                            button.Visible = false;
                        }
                        _gLetter.ZIndex = _gBackground5.ZIndex + 1;
                        _gLetter.Visible = true;
                        // Print is offered and highlighted during _aLSAS_17 only when printing is
                        // enabled.
                        if (IsPrintingEnabled)
                        {
                            NavBar.EnableButton(NavBarButton.Print, false);
                            _aLSAS_17.Started += delegate(Object o, AudioSequenceEventArgs s)
                            {
                                NavBar.Highlight(NavBarButton.Print);
                            };
                            _aLSAS_17.Stopped += delegate(Object o, AudioSequenceEventArgs s)
                            {
                                NavBar.Unhighlight(NavBarButton.Print);
                            };
							StateManager.WaitFor(AudioManager.PlayInstruction(_aLSAS_17, false));
                        }
                    }
                    // Input comes back in both cases; before the maximum the remaining buttons can
                    // still be pressed.
                    EnableUserInput(15000, false);
                    break;
                // Instruction 27
                case 4:
                    // The closing prompt plays only after practice has ended.
                    if (_correctClicks >= CORRECT_FEEDBACK_MAXIMUM)
					{
						StateManager.WaitFor(AudioManager.PlayInstruction(_aLSAS_18, false));
					}
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion KTI-121 Feedback: Correct


        #region KTI-121 Feedback: Incorrect


        /// <summary>
        /// FEEDBACK: Incorrect
        /// </summary>
        [State(INCORRECT)]
        public void Incorrect()
        {
            // Plays the wrong sound, greys the pressed button, builds and plays feedback naming
            // its letter, hides the button, and prompts to try again with input enabled.
            switch (StateManager.Interaction)
            {
                // Instruction 26
                case 0:
                    StateManager.WaitFor(AudioManager.Play(_aIncorrect, false));
                    _gClickedButton.Gray();
                    break;
                case 1:
                    _gClickedButton.Gray();
                    // The feedback is built here because it needs _gClickedButton's buttonNum.
                    PrepareIncorrectFeedback();
                    break;
                case 2:
                    _gClickedButton.Gray();
                    // The pressed look is greyed under the pressed button, and the button's own
                    // letter is found through buttonIndex and greyed.
                    _gButtonDown.ChangeParentTo(_gClickedButton, false);
                    _gButtonDown.Location = new Point(0, 0);
                    _gButtonDown.Gray();
                    _gButtonDown.Visible = true;
                    _gPracticeLetters[(int)_gClickedButton.Vars["buttonIndex"]].Gray();
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.Play(_aLSAS_15, false));
                    // The pressed button is hidden in the same interaction that starts the
                    // feedback, so it cannot be pressed again.
                    _gButtonDown.Visible = false;
                    _gButtonDown.ChangeParentTo(null, false);
                    _gClickedButton.Visible = false;
                    break;
                // Instruction 29b: "Try again to find a picture of an x."
                case 4:
					// Try-again prompt; after it, input is enabled for another press.
					StateManager.WaitFor(AudioManager.PlayInstruction(_aLSAS_16, false));
                    break;
                case 5:
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion KTI-121 Feedback: Incorrect

        #region Play Again

        public override void OnPlayAgainButton()
        {
            // Enters tracing at interaction 2, skipping creation and setup; interaction 3 rebuilds
            // them when the arrow was disposed by the word state.
            StateManager.GoToState(TRACE_LETTER, 2);
        }

#endregion

        #region Move On

        public override void OnMoveOnButton()
        {
            // Goes to the word state, which disposes the tracing timers and the arrow.
            StateManager.GoToState(SELECT_FIRST_LETTER_OF_WORD);
        }

        #endregion

        #region Activity Timer

        public override void TimedOut(int timedOutTimes)
        {
            base.TimedOut(timedOutTimes);
            // On the third timeout the letter sound and arrow replay timers are paused if running;
            // TimedIn resumes them.
            if (timedOutTimes == 3)
            {
                if (_letterSoundTimer != null && _letterSoundTimer.IsPlaying)
                {
                    _letterSoundTimer.Pause();
                }
                if (_drawingStartTimer != null && _drawingStartTimer.IsPlaying)
                {
                    _drawingStartTimer.Pause();
                }
            }
        }

        public override void TimedIn()
        {
            base.TimedIn();
            // Only timers paused by TimedOut resume; null checks cover timers not yet created.
            if (_letterSoundTimer != null && _letterSoundTimer.IsPaused)
            {
                _letterSoundTimer.Resume();
            }
            if (_drawingStartTimer != null && _drawingStartTimer.IsPaused)
            {
                _drawingStartTimer.Resume();
            }
        }

        #endregion

        #region Get Data Provider

        protected virtual void GetDataProvider()
        {
            // Virtual, so a subclass can supply another provider; Init calls this before reading
            // any letter data.
            _dataProvider = new LetterShapesAndSoundsDataProvider(DynamicDataProvider);
        }

        #endregion
    }
}
