using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;


namespace Imagine.Activities.CuentaSilabas
{
    [ActivityVisibility(ReleaseLevel.Beta, ReleaseVisibility.Dev_Override)]
    [ActivitySequenceName("CuentaSílabas")]
    [ProductFeature(Product.Capstone)]
    public class CuentaSilabas : Activity
    {
        /// <summary>
        /// State ids used both in the State attributes and in GoToState calls; each id pairs one
        /// state method with the calls that target it.
        /// </summary>
        protected const int IntroState = 1;
        protected const int SyllableState = 2;    
        protected const int CorrectState = 3;
        protected const int FirstIncorrectState = 4;
        protected const int SecondIncorrectState = 5;
        protected const int SecondIncorrectInstructState = 6;
        protected const int FinalState = 7;

        #region Constants

        /// <summary>
        /// Top-left positions of the five syllable hit rectangles, from left to right; index i
        /// matches index i of the rectangle, yellow, green and rollover lists, and the press
        /// handlers rely on this when they map a pressed rectangle to its sprites.
        /// </summary>
        private readonly Point[] _rectLocations = 
        {         
            new Point(82, 393),
            new Point(215, 393),
            new Point(345, 393),
            new Point(475, 393),
            new Point(606, 393)
        };

        private readonly Point _doneButtonLocation = new Point(700, 300);
        private readonly Point _windowRecLocation = new Point(120, 50);

        /// <summary>
        /// Positions the transition door slides between: _gateup moves it 300 up, and _gatedown
        /// returns it to the origin where Intro placed it.
        /// </summary>
        private readonly Point _gateup = new Point(0, -300);
        private readonly Point _gatedown = new Point(0, 0);

        private readonly Point _graphicLocation = new Point(400, 215);

        private const int CorrectSyllableCountInt = 4;
        private const int IncorrectSyllableCountInt = 2;

        /// <summary>
        /// Built in the constructor; _data is filled from it in Init and read by
        /// CreateTargetWordDictionary.
        /// </summary>
        private readonly CuentasilabasDataProvider _dataProvider;
        private CuentasilabasDatasetData _data;

        #endregion

        #region Sprites

        private IGraphic _background;
        private IGraphic _checkmark;
        private IGraphic _doneButton;
        private IGraphic _illustrateHi;
        private IGraphic _transitionDoor;
        private IGraphic _windowBackground;     
        private IGraphic _buttonRollover1;
        private IGraphic _buttonRollover2;
        private IGraphic _buttonRollover3;
        private IGraphic _buttonRollover4;
        private IGraphic _buttonRollover5;
        private IGraphic _buttonGreen1;
        private IGraphic _buttonGreen2;
        private IGraphic _buttonGreen3;
        private IGraphic _buttonGreen4;
        private IGraphic _buttonGreen5;
        private IGraphic _buttonYellow1;
        private IGraphic _buttonYellow2;
        private IGraphic _buttonYellow3;
        private IGraphic _buttonYellow4;
        private IGraphic _buttonYellow5;

        /// <summary>
        /// Parallel lists of five entries, in the same left-to-right order as _buttonRecList. The
        /// handlers mark a button as lit by hiding its yellow sprite, so the yellow list also holds
        /// the selection state.
        /// </summary>
        private List<IGraphic> _buttonRolloverList;
        private List<IGraphic> _buttonGreenList;
        private List<IGraphic> _buttonYellowList;

        /// <summary>
        /// Picture for the current word; GetCurrentWordStrings replaces it each round, and the
        /// correct state disposes it before the next one is made.
        /// </summary>
        private IGraphic _currentWordGraphic;

        private IRectangleSprite _button1Rec;
        private IRectangleSprite _button2Rec;
        private IRectangleSprite _button3Rec;
        private IRectangleSprite _button4Rec;
        private IRectangleSprite _button5Rec;
        private IRectangleSprite _doneButtonRec;
        private IRectangleSprite _windowRec;

        private List<IRectangleSprite> _buttonRecList;

        /// <summary>
        /// Protected read-only views of private sprites and counters for derived classes; they
        /// return the live objects themselves.
        /// </summary>
        protected IRectangleSprite test_doneButtonRec
        {
            get { return _doneButtonRec; }
        }

        protected IRectangleSprite test_windowRec
        {
            get { return _windowRec; }
        }

        protected List<IRectangleSprite> test_buttonRecList
        {
            get { return _buttonRecList; }
        }

        #endregion

        #region Content

        /// <summary>
        /// Syllable-by-syllable form of the word, built in the syllable state, kept hidden until
        /// the correct state reveals it, and disposed at the end of that state.
        /// </summary>
        private AssessmentWord _currentAssessmentWord;

        /// <summary>
        /// _score counts rounds solved on the first try and is handed to the reward screen together
        /// with _timesThrough, the count of finished rounds; _tries counts wrong done presses in
        /// the current round and is reset when a round starts.
        /// </summary>
        private int _score;
        private int _tries;
        private int _timesThrough;
        /// <summary>
        /// Number of buttons currently lit; ButtonPressBegan raises and lowers it as buttons
        /// toggle, and a done press compares it with _currentWordNumOfSyllables.
        /// </summary>
        private int _numOfButtonsClicked;
        /// <summary>
        /// Index of the syllable being played or guided; the correct and incorrect states step it
        /// from 0 to _currentWordNumOfSyllables - 1.
        /// </summary>
        private int _syllableCount;
        private int _currentWordNumOfSyllables;

        /// <summary>
        /// _forceEasy chooses which word list GetCurrentWordStrings reads; _isInIncorrectState
        /// switches the button handlers into the guided mode of the second incorrect state and is
        /// cleared when each round starts.
        /// </summary>
        private bool _forceEasy;
        private bool _isInIncorrectState;

        private string _currentWord;

        /// <summary>
        /// Holds the five syllable texts followed by the five syllable audio names, so the audio
        /// for syllable i sits at index i + 5.
        /// </summary>
        private List<string> _currentWordSyllableTextAndAudio;
        /// <summary>
        /// The easy and hard lists hold word keys in play order; the dictionary maps each key to
        /// its fields in the order built by CreateTargetWordDictionary.
        /// </summary>
        private List<string> _wordDataListEasy;
        private List<string> _wordDataListHard;
        private Dictionary<string, List<string>> _wordDataDictionary;

        protected int test_currentWordNumOfSyllables
        {
            get { return _currentWordNumOfSyllables; }
        }

        protected int test_numOfButtonsClicked
        {
            get { return _numOfButtonsClicked; }
        }

        protected string test_currentWord
        {
            get { return _currentWord; }
        }

        #endregion

        #region Audio

        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private IAudio _instruct6;
        private IAudio _instruct7;
        private IAudio _instruct8;
        private IAudio _instruct9;
        private IAudio _instruct10;
        private IAudio _instruct11;
        private IAudio _letsgoAudio;
        private IAudio _wordAudio;
        private IAudio _buttonClickAudioSfx;
        private IAudio _correctSfx;
        private IAudio _incorrectSfx;
        private IAudio _feedbackOneAudio;
        private IAudio _feedbackTwoAudio;        
        private IAudio _feedbackThreeAudio;
        private IAudio _goodJobFeedbackAudio;
        private IAudio _doorOpenSfx;
        private IAudio _doorCloseSfx;

        /// <summary>
        /// GetCurrentWordStrings appends to _syllableAudios and the correct state clears it at the
        /// end of each round, so index i matches syllable i of the current word.
        /// </summary>
        private List<IAudio> _randomFeedbackAudios;
        private List<IAudio> _syllableAudios;

        #endregion

        #region Final Screen

        private ISpanishRewardScreen _spanishRewardScreen;
        private readonly ISpanishRewardScreenFactory _spanishRewardScreenFactory;

        private IProgressDots _progressDots;
        private readonly IProgressDotsFactory _progressDotsFactory;

        #endregion

        /// <summary>
        /// Stores the factories for the reward screen and progress dots and wraps
        /// DynamicDataProvider in the data provider; no media is loaded here.
        /// </summary>
        public CuentaSilabas(ActivityDependencies dependencies, ISpanishRewardScreenFactory spanishRewardScreenFactory, IProgressDotsFactory progressDotsFactory) : base(dependencies)
        {
            _progressDotsFactory = progressDotsFactory;
            _spanishRewardScreenFactory = spanishRewardScreenFactory;
            _dataProvider = new CuentasilabasDataProvider(DynamicDataProvider);
        }

        /// <summary>
        /// Queues the reward screen media, reads the data set and creates the empty collections
        /// that Intro and each round fill.
        /// </summary>
        protected override void Init()
        {
            StateManager.WaitFor(AddMediaFromAnotherMediaSet("Component_SpanishRewardScreen"));
            _data = _dataProvider.GetDatasetData(DataSet);

            _wordDataListEasy = new List<string>();
            _wordDataListHard = new List<string>();
            _wordDataDictionary = new Dictionary<string, List<string>>();
            _syllableAudios = new List<IAudio>();   
        }

        #region States

        #region State 1- Intro

        /// <summary>
        /// Creates every scene sprite and sound and positions them, loads the progress dots, plays
        /// the opening instruction and attaches all press handlers before passing to the syllable
        /// state.
        /// </summary>
        [State(IntroState)]
        public void Intro_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    // Every session starts on the easy list; only the syllable state clears this
                    // flag.
                    _forceEasy = true;
                    InitializeSceneGraphics();
                    InitializeButtonRectangles();
                    CreateTargetWordDictionary();
                    break;
                case 1:
                    // Scene art is placed at the origin, unlike the hit rectangles, which get
                    // explicit positions in InitializeButtonRectangles.
                    _windowBackground.Location = Point.Origin;
                    _background.Location = Point.Origin;
                    _background.ZIndex = 1;

                    _transitionDoor.Location = Point.Origin;
                    _transitionDoor.ZIndex = 1;

                    foreach (var buttonYellow in _buttonYellowList)
                    {
                        buttonYellow.Location = Point.Origin;
                        buttonYellow.ZIndex = 1;
                    }

                    foreach (var buttonGreen in _buttonGreenList)
                    {
                        buttonGreen.Location = Point.Origin;
                        buttonGreen.ZIndex = 1;
                    }

                    foreach (var rollover in _buttonRolloverList)
                    {
                        rollover.Location = Point.Origin;
                        // Rollovers show only while a button is held; the press handlers show and
                        // hide them.
                        rollover.Visible = false;
                        rollover.ZIndex = 1;
                    }

                    _checkmark.Location = Point.Origin;
                    _checkmark.ZIndex = 1;

                    _doneButton.Location = Point.Origin;
                    _doneButton.ZIndex = 1;

                    // The illustration highlight starts hidden; the round states and the window
                    // press handlers show it or make it flash.
                    _illustrateHi.Location = Point.Origin;
                    _illustrateHi.Visible = false;
                    _illustrateHi.ZIndex = 1;

                    InitializeSceneAudios();

                    // The next interaction initializes and positions the progress dots, so their
                    // download has to finish first.
                    _progressDots = _progressDotsFactory.Create(5, 20);
                    StateManager.WaitFor(_progressDots.Download());                   
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));
                    _progressDots.Initialize();
                    _progressDots.CenterOnScreenAtY(555);

                    NavBar.LegacyShow();
                    break;
                case 3:
                    _progressDots.Show();

                    // Handlers are attached only in Intro, so each event has one subscription for
                    // the whole activity as long as Intro is entered once.
                    foreach (var rectangle in _buttonRecList)
                    {
                        rectangle.PressBegan += ButtonPressBegan;
                        rectangle.PressEnded += ButtonPressEnded;
                    }

                    _doneButtonRec.PressBegan += DoneButtonPressBegan;
                    _doneButtonRec.PressEnded += DoneButtonPressEnded;

                    _windowRec.PressBegan += WindowPressBegan;
                    _windowRec.PressEnded += WindowPressEnded;
                    break;             
                case 4:
                    StateManager.GoToState(SyllableState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region State 2- Syllable

        /// <summary>
        /// Sets up one round: it picks the word, resets the per-round counters, builds the word
        /// sprite and audio, opens the door and plays the instructions, then hands control to the
        /// button handlers.
        /// </summary>
        [State(SyllableState)]
        public void Syllable_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Generates copy of Word's Sprite                                  
                    if (_score > 2 && _timesThrough < 4)
                    {
                        // _score rises only for a round solved on the first try, and _timesThrough
                        // counts finished rounds, so _score > 2 with _timesThrough < 4 holds only
                        // at _timesThrough 3 with a score of 3. Example: three first-try rounds
                        // give score 3 and timesThrough 3, so round four reads hard index 0. The
                        // flag is never set back, so all later rounds also read the hard list.
                        _forceEasy = false;
                    }

                    // Must run after the difficulty check, because it reads _forceEasy and
                    // _timesThrough, and before case 1, which needs the word, graphic and syllable
                    // data it sets.
                    GetCurrentWordStrings();

                    // Only the first button can be pressed at the start of a round;
                    // ButtonPressEnded then enables the others one at a time.
                    SetFirstButtonToEnable();
                    _doneButtonRec.Enable();
                    _windowRec.Enable();

                    _isInIncorrectState = false;
                    _numOfButtonsClicked = 0;
                    _tries = 0;
                    break;

                case 1:
                    _currentAssessmentWord = new AssessmentWord(this, _currentWordSyllableTextAndAudio, _currentWordNumOfSyllables);
                    // Centers the word on x 400 at y 150; for a width of 300 the left edge is 250.
                    _currentAssessmentWord.Location = new Point(400 - _currentAssessmentWord.Width/2, 150);
                    _currentAssessmentWord.MakeInvisible(); 

                    ResizeGraphic(_currentWordGraphic);
                    _currentWordGraphic.Location = _graphicLocation;
                    _currentWordGraphic.CenterRegPoint(false, true);

                    // The audio name is built as CS_ plus the word plus _esp, so each word key in
                    // the data needs matching audio media.
                    _wordAudio = InitializeAudio(string.Concat("CS_", _currentWord, "_esp"), AudioType.WordPronunciation);

                    break;
                case 2:                  
                    OpenDoor();
                    break;
                case 3:
                    // Instructions gated on _timesThrough == 0 play only in the first round.
                    if (_timesThrough == 0)
                    {
                        StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instruct2, _instruct3)));
                    }
                    break;
                case 4:                    
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_wordAudio, _instruct4, _wordAudio, _instruct5, _wordAudio)));
                    break;     
                case 5:
                    _illustrateHi.Visible = true;
                    if (_timesThrough == 0)
                    {
                        StateManager.WaitFor(AudioManager.Play(_instruct6));
                        _illustrateHi.StartFlashing();
                    }
                    break;
                case 6:
                    _illustrateHi.StopFlashing();
                    
                    if (_timesThrough == 0)
                    {
                        StateManager.WaitFor(AudioManager.Play(_instruct7));
                    }

                    // Sets the replayable last instruction for this round; ButtonPressBegan
                    // replaces it with the done prompt once a button is lit.
                    AudioManager.SetLastInstruction(new AudioSequence(_instruct5, _wordAudio));
                    break;              
                case 7:
                    // Input turns on only after every instruction of the round has finished.
                    EnableUserInput();                    
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }          
        }

        #endregion

        #region State 3- Correct

        /// <summary>
        /// Reached from a matching done press or from the end of guided mode. It plays feedback,
        /// records the round and replays the word syllable by syllable, then chooses the next round
        /// or the final state.
        /// </summary>
        [State(CorrectState)]
        public void Correct_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();

                    // Making every yellow sprite visible clears all lit buttons for the replay.
                    foreach (var button in _buttonYellowList)
                    {
                        button.Visible = true;
                    }

                    // _tries is zero only when the first done press was correct; rounds that
                    // passed through an incorrect state skip the sound effect and get the good-job
                    // line instead of a random reward.
                    if (_tries == 0)
                    {
                        StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx, 1.5f));
                    }
                    break;
                case 1:
                    if (_tries == 0)
                    {
                        // Picks one of the three reward lines; Next(count) returns 0 to count - 1.
                        var number = RandomFactory.Next(_randomFeedbackAudios.Count);

                        StateManager.WaitFor(AudioManager.Play(_randomFeedbackAudios[number]));
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.Play(_goodJobFeedbackAudio));
                    }
                    break;
                case 2:
                    CloseDoor();

                    // Keeps track of stars; if the user answered the question correctly on the first try           
                    // increments score and also indicator dot color          

                    if (_tries > 0)
                    {                      
                        // The dot index is the round number before the increment below, so round
                        // one marks dot 0.
                        _progressDots.SetStatus(ProgressDotStatus.Incorrect, _timesThrough);
                    }
                    else
                    {                       
                        _progressDots.SetStatus(ProgressDotStatus.Correct, _timesThrough);
                        _score++;
                    }
                    _timesThrough++;
                    break;
                case 3:
                    // CloseDoor in the previous case was waited on, so the picture is disposed and
                    // the syllable word revealed while the door is shut, before it reopens.
                    _currentWordGraphic.Dispose();                  
                    OpenDoor();                 
                    _currentAssessmentWord.MakeVisible();
                    _syllableCount = 0;
                    break;
                case 4:                                                      
                    // Cases 4 and 5 form a loop: highlight and play syllable _syllableCount, then
                    // return to case 4 until the last index has played. Example: for three
                    // syllables, indices 0, 1 and 2 play, and then the whole word.
                    _currentAssessmentWord.HighlightSyllable(_syllableCount);                   
                    StateManager.WaitFor(AudioManager.Play(_syllableAudios[_syllableCount]));                    
                    break;              
                case 5:
                    if (_syllableCount != _currentWordNumOfSyllables - 1)
                    {
                        _syllableCount++;
                        StateManager.GoToInteraction(4);
                    }
                    else
                    {
                        _currentAssessmentWord.UnhighlightSyllable();

                        // A one-syllable word gets a short Delay instead of a second playing of
                        // the whole word.
                        if (_syllableCount > 0)
                        {
                            StateManager.WaitFor(AudioManager.Play(_wordAudio));
                        }
                        else
                        {
                            StateManager.WaitFor(Delay(500, true));
                        }
                    }
                    break;
                case 6:                    
                    CloseDoor();                   
                    break;                      
                case 7:
                    _currentAssessmentWord.Dispose();
                    // GetCurrentWordStrings appends to _syllableAudios, so without this Clear the
                    // next word's syllables would sit after this word's and the wrong audio would
                    // play.
                    _syllableAudios.Clear();

                    // The length of the easy list after CreateTargetWordDictionary sets the number
                    // of rounds, whether or not hard words are used. Example: nine data words
                    // leave seven easy keys, so the final state follows the seventh round.
                    if (_timesThrough > _wordDataListEasy.Count - 1)
                    {
                        StateManager.GoToState(FinalState);
                    }
                    else
                    {
                        StateManager.GoToState(SyllableState);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }            
        }

        #endregion

        #region State 4- First Incorrect

        /// <summary>
        /// Runs after the first wrong done press: it clears the lit buttons, plays each syllable
        /// with a short gap as a model, and lets the child count the same word again.
        /// </summary>
        [State(FirstIncorrectState)]
        public void First_Incorrect_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:

                    DisableUserInput();                    
                  
                    // Restarts the button chain from the first button, matching the cleared
                    // counter and the visible yellow sprites below.
                    SetFirstButtonToEnable();

                    _numOfButtonsClicked = 0;
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, 1.5f));
                   
                    foreach (var button in _buttonYellowList)
                    {
                       button.Visible = true; 
                    }
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_instruct8));
                    _illustrateHi.Visible = true;
                    _syllableCount = 0;
                    break;
                case 2:
                    // Cases 2 to 4 loop over the syllables with a 250 delay between them,
                    // returning to case 2 until _syllableCount reaches the last index.
                    StateManager.WaitFor(AudioManager.Play(_syllableAudios[_syllableCount]));
                    break;
                case 3:
                    StateManager.WaitFor(Delay(250, true));
                    break;
                case 4:
                    if (_syllableCount != _currentWordNumOfSyllables - 1)
                    {
                        _syllableCount++;
                        StateManager.GoToInteraction(2);
                    }
                    else
                    {
                        _illustrateHi.StartFlashing();
                        StateManager.WaitFor(AudioManager.Play(_instruct6));
                    }
                    break;
                case 5:
                    _illustrateHi.StopFlashing();
                    _illustrateHi.Visible = true;
                    break;
                case 6:
                    EnableUserInput();                    
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region State 5- Second Incorrect

        /// <summary>
        /// Runs after the second or a later wrong done press: it clears the answer and switches to
        /// guided mode, where only one blinking button can be pressed at a time and the window and
        /// done button are off.
        /// </summary>
        [State(SecondIncorrectState)]
        public void Second_IncorrectState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Disables user input and hides the user’s answer
                    DisableUserInput();
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, 1.5f));

                    foreach (var button in _buttonYellowList)
                    {
                        button.Visible = true;
                    }

                    // While this flag is set, ButtonPressEnded sends every release to the guided
                    // instruct state, and ButtonPressBegan leaves the last instruction unchanged.
                    _isInIncorrectState = true;
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instruct9, _instruct10, _wordAudio)));
                    _illustrateHi.Visible = true;
                    _syllableCount = 0;
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct11));
                    _buttonYellowList[0].StartBlinking();
                    _windowRec.Disable();
                    SetFirstButtonToEnable();
                    _doneButtonRec.Disable();
                    break;
                case 3:
                    EnableUserInput();                   
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region 6- Second Incorrect Instruct

        /// <summary>
        /// Runs once per guided press: it locks and lights the pressed button and plays its
        /// syllable, then arms the next button or, after the last syllable, goes to the correct
        /// state with _tries above zero, so the round is marked incorrect.
        /// </summary>
        [State(SecondIncorrectInstructState)]
        public void Second_Incorrect_Instruct_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    
                    // _syllableCount starts at 0 in the second incorrect state and is also the
                    // index of the button just pressed, because only that button was enabled.
                    _buttonRecList[_syllableCount].Disable();

                    _buttonYellowList[_syllableCount].StopBlinking();
                    _buttonYellowList[_syllableCount].Visible = false;                   
                    
                    StateManager.WaitFor(AudioManager.Play(_syllableAudios[_syllableCount]));
                 
                    _syllableCount++;
                    break;
                case 1:
                    // Compares with the count itself, not count - 1, because _syllableCount was
                    // already incremented. Example: for two syllables it equals 2 after the second
                    // press, and the round ends.
                    if (_syllableCount != _currentWordNumOfSyllables)
                    {
                        _buttonYellowList[_syllableCount].StartBlinking();
                        _buttonRecList[_syllableCount].Enable();
                        EnableUserInput();
                    }
                    else
                    {
                        StateManager.GoToState(CorrectState);
                    }
                    break;
             
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion      

        #region State 7- Final
        /// <summary>
        /// Frees the scene, builds the reward screen from _score and _timesThrough, plays its
        /// audio, and leaves the flashing LetsGo button as the way out.
        /// </summary>
        [State(FinalState)]
        public void Final_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisposeActivityGraphics();

                    _spanishRewardScreen = _spanishRewardScreenFactory.Create(MediaSet, _score, _timesThrough);
                    StateManager.WaitFor(_spanishRewardScreen.Download());
                    break;
                case 1:
                    _spanishRewardScreen.Show();
                    // The progress dots are not disposed with the scene graphics; they stay on
                    // screen and move to y 475.
                    _progressDots.CenterOnScreenAtY(475);
                    NavBar.LegacyShow();
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_spanishRewardScreen.PlayAudio()));
                    _letsgoAudio = InitializeAudio("narrator_letsgo_esp");
                    break;
                case 3:
                    AudioManager.PlayInstruction(_letsgoAudio);
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.StartFlashing(NavBarButton.LetsGo);
                    NavBar.LegacyShow();
                    break;
                case 4:
                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Disposes the reward screen and progress dots, which DisposeActivityGraphics leaves
        /// alone, before the base class continues.
        /// </summary>
        public override void OnLetsGoButton()
        {
            _spanishRewardScreen.Dispose();
            _progressDots.Dispose();

            base.OnLetsGoButton();
        }
        #endregion

        #endregion

        #region Helper methods

        #region Adding events

        /// <summary>
        /// The done button flashes for exactly as long as the done instruction plays; this override
        /// and the stopped override both still call the base handler.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            if (e.Audio == _instruct7)
            {
                _doneButton.StartFlashing();
            }

            base.AudioManager_AudioStarted(sender, e);
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (e.Audio == _instruct7)
            {
                _doneButton.StopFlashing();
            }

            base.AudioManager_AudioStopped(sender, e);
        }

        /// <summary>
        /// Holding the picture area shows the highlight; releasing hides it and replays the word.
        /// </summary>
        private void WindowPressEnded(object sender, PressEventArgs e)
        {
            _illustrateHi.Visible = false;
            AudioManager.Play(_wordAudio);
        }

        private void WindowPressBegan(object sender, PressEventArgs e)
        {
            _illustrateHi.Visible = true;
        }


        /// <summary>
        /// Presses with no lit button are ignored. A lit count equal to the word's syllable count
        /// is correct; otherwise the first miss of the round goes to the first incorrect state and
        /// any later miss to the second.
        /// </summary>
        private void DoneButtonPressEnded(object sender, PressEventArgs e)
        {
            if (_numOfButtonsClicked > 0)
            {
                _doneButton.Unhighlight();

                if (_numOfButtonsClicked == _currentWordNumOfSyllables)
                {
                    StateManager.GoToState(CorrectState);
                }
                else
                {
                    _tries++;

                    if (_tries == 1)
                    {
                        StateManager.GoToState(FirstIncorrectState);
                    }
                    else
                    {
                        StateManager.GoToState(SecondIncorrectState);
                    }
                }
            }
        }

        private void DoneButtonPressBegan(object sender, PressEventArgs e)
        {
            if (_numOfButtonsClicked > 0)
            {
                _doneButton.Highlight();
            }
        }

        /// <summary>
        /// Chains button access so the lit row grows and shrinks from the left: lighting button i
        /// enables i + 1 and disables i - 1, and unlighting it disables i + 1 and re-enables i - 1.
        /// Example: lighting buttons 0 and 1 leaves 1 and 2 pressable, and then unlighting 1 leaves
        /// 0 and 1. In guided mode every release goes to the instruct state instead.
        /// </summary>
        private void ButtonPressEnded(object sender, PressEventArgs e)
        {
            var lastButton = (IRectangleSprite)sender;
            if (lastButton == null)
            {
                return;
            }


            for (int i = 0; i < _buttonRecList.Count; i++)
            {
                if (_buttonRecList[i] == lastButton)
                {
                    _buttonRolloverList[i].Visible = false;

                    // ButtonPressBegan has already toggled the yellow sprite, so a hidden yellow
                    // here means this press lit the button.
                    if (!_isInIncorrectState && !_buttonYellowList[i].Visible && i < _buttonRecList.Count-1)
                    {
                        _buttonRecList[i+1].Enable();

                        if (i != 0)
                        {
                            _buttonRecList[i-1].Disable();
                        }
                    }
                    else if (!_isInIncorrectState && _buttonYellowList[i].Visible && i < _buttonRolloverList.Count-1)
                    {
                        _buttonRecList[i+1].Disable();

                        if (i != 0)
                        {
                            _buttonRecList[i-1].Enable();
                        }
                    }

                    else if (!_isInIncorrectState && i == _buttonRecList.Count - 1)
                    {
                        // The last button has no right neighbour, so only its left neighbour is
                        // changed.
                        if (_buttonYellowList[i].Visible)
                        {
                            _buttonRecList[i-1].Enable();
                        }
                        else
                        {
                            _buttonRecList[i-1].Disable();
                        }
                    }
                    else if (_isInIncorrectState)
                    {
                        StateManager.GoToState(SecondIncorrectInstructState);
                    }
                }
            }
        }

        /// <summary>
        /// Toggles the pressed button: a visible yellow means unlit, so it is hidden and the count
        /// rises; otherwise it is shown again and the count falls. The rollover is shown in both
        /// cases and hidden on release.
        /// </summary>
        private void ButtonPressBegan(object sender, PressEventArgs e)
        {
            AudioManager.Play(_buttonClickAudioSfx);

            var button = (IRectangleSprite)sender;
            if (button == null)
            {
                return;
            }

            for (int i = 0; i < _buttonRecList.Count; i++)
            {
                if (_buttonRecList[i] == button)
                {
                    if (_buttonYellowList[i].Visible)
                    {
                        _buttonYellowList[i].Visible = false;
                        _buttonRolloverList[i].Visible = true;
                        _numOfButtonsClicked++;
                    }
                    else
                    {
                        _buttonYellowList[i].Visible = true;
                        _buttonRolloverList[i].Visible = true;
                        _numOfButtonsClicked--;
                    }
                }
            }

            // Once any button is lit, the replayable instruction becomes the done prompt; the
            // Contains check skips setting it again when it is already the done prompt.
            if (_numOfButtonsClicked > 0 && !AudioManager.GetLastInstruction().Audios.Contains(_instruct7) && !_isInIncorrectState)
            {
                AudioManager.SetLastInstruction(_instruct7);
            }
        }

        /// <summary>
        /// Enables the first rectangle and disables the other four.
        /// </summary>
        private void SetFirstButtonToEnable()
        {
            foreach (var rectangle in _buttonRecList)
            {
                if (rectangle == _buttonRecList[0])
                {
                    rectangle.Enable();
                }
                else
                {
                    rectangle.Disable();
                }
            }
        }

        #endregion

        /// <summary>
        /// Releases the scene sprites and hit rectangles; the reward screen and progress dots
        /// remain for the final state.
        /// </summary>
        private void DisposeActivityGraphics()
        {
            _windowBackground.Dispose();
            _transitionDoor.Dispose();
            _background.Dispose();

            foreach (var button in _buttonGreenList)
            {
                button.Dispose();
            }

            foreach (var rectangle in _buttonRecList)
            {
                rectangle.Dispose();
            }

            foreach (var rollover in _buttonRolloverList)
            {
                rollover.Dispose();
            }

            foreach (var button in _buttonYellowList)
            {
                button.Dispose();
            }

            // The highlight sprite attached to the done button is disposed separately.
            _doneButton.HighlightSprite.Dispose();
            _doneButton.Dispose();
            _checkmark.Dispose();
            _illustrateHi.Dispose();
            _doneButtonRec.Dispose();
            _windowRec.Dispose();
        }

        /// <summary>
        /// Creates the scene art; the order of each list sets which sprite belongs to which hit
        /// rectangle.
        /// </summary>
        private void InitializeSceneGraphics()
        {
            _windowBackground = InitializeGraphic("CS_window_background");
            _transitionDoor = InitializeGraphic("CS_transitiondoor");
            _background = InitializeGraphic("background");

            _buttonGreen1 = InitializeGraphic("Button_green1");
            _buttonGreen2 = InitializeGraphic("Button_green2");
            _buttonGreen3 = InitializeGraphic("Button_green3");
            _buttonGreen4 = InitializeGraphic("Button_green4");
            _buttonGreen5 = InitializeGraphic("Button_green5");

            _buttonGreenList = new List<IGraphic>() { _buttonGreen1, _buttonGreen2, _buttonGreen3, _buttonGreen4, _buttonGreen5 };

            _buttonYellow1 = InitializeGraphic("Button_yellow1");
            _buttonYellow2 = InitializeGraphic("Button_yellow2");
            _buttonYellow3 = InitializeGraphic("Button_yellow3");
            _buttonYellow4 = InitializeGraphic("Button_yellow4");
            _buttonYellow5 = InitializeGraphic("Button_yellow5");

            _buttonYellowList = new List<IGraphic>() { _buttonYellow1, _buttonYellow2, _buttonYellow3, _buttonYellow4, _buttonYellow5 };

            _buttonRollover1 = InitializeGraphic("Button_rollover1");
            _buttonRollover2 = InitializeGraphic("Button_rollover2");
            _buttonRollover3 = InitializeGraphic("Button_rollover3");
            _buttonRollover4 = InitializeGraphic("Button_rollover4");
            _buttonRollover5 = InitializeGraphic("Button_rollover5");

            _buttonRolloverList = new List<IGraphic>() { _buttonRollover1, _buttonRollover2, _buttonRollover3, _buttonRollover4, _buttonRollover5 };

            _doneButton = InitializeGraphic("CS_donebutton");
            _doneButton.HighlightSprite = InitializeGraphic("CS_donebutton_highlight");
            _checkmark = InitializeGraphic("CS_checkmark");
            _illustrateHi = InitializeGraphic("CS_illustrate_highlight");          
        }

        /// <summary>
        /// Loads the instruction, feedback and effect sounds used across the states; the three
        /// reward lines form the pool the correct state picks from.
        /// </summary>
        private void InitializeSceneAudios()
        {
            _doorOpenSfx = InitializeAudio("doorOpenSfx", AudioType.Sfx);
            _doorCloseSfx = InitializeAudio("doorCloseSfx", AudioType.Sfx);

            _instruct1 = InitializeAudio("CS_intro_esp");
            _instruct2 = InitializeAudio("CS_click_esp");
            _instruct3 = InitializeAudio("CS_start_esp");
            _instruct4 = InitializeAudio("CS_say_esp");
            _instruct5 = InitializeAudio("CS_howmany_esp");
            _instruct6 = InitializeAudio("CS_again_esp");
            _instruct7 = InitializeAudio("CS_done_esp");
            _instruct8 = InitializeAudio("CS_incorrect1_esp");
            _instruct9 = InitializeAudio("CS_incorrect2_esp");
            _instruct10 = InitializeAudio("CS_incorrect3_esp");
            _instruct11 = InitializeAudio("CS_incorrect4_esp");
            _buttonClickAudioSfx = InitializeAudio("buttonSfx", AudioType.Sfx);
            _correctSfx = InitializeAudio("correctSfx", AudioType.Sfx);
            _incorrectSfx = InitializeAudio("incorrectSfx", AudioType.Sfx);
            _feedbackOneAudio = InitializeAudio("CS_reward1_esp"); 
            _feedbackTwoAudio = InitializeAudio("CS_reward2_esp");
            _feedbackThreeAudio = InitializeAudio("CS_reward3_esp");

            _randomFeedbackAudios = new List<IAudio>() { _feedbackOneAudio, _feedbackTwoAudio, _feedbackThreeAudio };
            
            _goodJobFeedbackAudio =InitializeAudio("CS_bienhecho_esp");
        }

        private void InitializeButtonRectangles()
        {
            // Hit areas are 115 by 115 for each syllable button, 85 by 80 for done, and 560 by 320
            // for the picture window.
            var size = new Rect(0, 0, 115, 115);
            _button1Rec = InitializeRectangleSprite(size);
            _button2Rec = InitializeRectangleSprite(size);
            _button3Rec = InitializeRectangleSprite(size);
            _button4Rec = InitializeRectangleSprite(size);
            _button5Rec = InitializeRectangleSprite(size);

            _buttonRecList = new List<IRectangleSprite> { _button1Rec, _button2Rec, _button3Rec, _button4Rec, _button5Rec };

            for (int i = 0; i < _buttonRecList.Count; i++)
            {
                _buttonRecList[i].Location = _rectLocations[i];
                _buttonRecList[i].ZIndex = 1;
            }

            var doneRecSize = new Rect(0, 0, 85, 80);
            _doneButtonRec = InitializeRectangleSprite(doneRecSize);
            _doneButtonRec.Location = _doneButtonLocation;
            _doneButtonRec.ZIndex = 1;

            var windowRecSize = new Rect(0, 0, 560, 320);
            _windowRec = InitializeRectangleSprite(windowRecSize);
            _windowRec.Location = _windowRecLocation;
            _windowRec.ZIndex = 1;
        }

        #region Door control methods

        /// <summary>
        /// Each door move plays its sound without waiting on it, but waits for the slide, so the
        /// calling state does not advance mid-animation.
        /// </summary>
        private void OpenDoor()
        {
            AudioManager.Play(_doorOpenSfx);

            StateManager.WaitFor(_transitionDoor.SlideTo(_gateup, 1500, 0));
        }

        private void CloseDoor()
        {
            AudioManager.Play(_doorCloseSfx);

            StateManager.WaitFor(_transitionDoor.SlideTo(_gatedown, 1500, 0));
        }

        #endregion

        #region Target word handling methods

        /// <summary>
        /// Builds one entry per data word, keyed by the word text, with fields in this order: word,
        /// graphic, difficulty, light-button count, then five text and audio pairs. Duplicate word
        /// text makes Dictionary.Add throw, and the list needs at least seven words for the index
        /// moves below.
        /// </summary>
        private void CreateTargetWordDictionary()
        {
            foreach (var word in _data.Words)
            {              
                var wordData = new List<string> {word.Word, word.WordGraphic, word.DifficultyLevel.ToString(), word.NumLightButtons.ToString(), word.SyllableText1, word.SyllableAudio1, word.SyllableText2, word.SyllableAudio2, word.SyllableText3, word.SyllableAudio3, word.SyllableText4, word.SyllableAudio4, word.SyllableText5, word.SyllableAudio5};
                
                _wordDataListEasy.Add(word.Word);
                _wordDataDictionary.Add(word.Word, wordData);
            }

            // The sixth and seventh data words become the hard list, seventh first; removing index
            // 6 before index 5 keeps index 5 pointing at the right word. Example: from nine words,
            // seven stay easy.
            _wordDataListHard.Add(_wordDataListEasy[6]);
            _wordDataListHard.Add(_wordDataListEasy[5]);
            _wordDataListEasy.RemoveAt(6);
            _wordDataListEasy.RemoveAt(5);
          
            // Both lists are shuffled with the activity's random source, so the order of rounds
            // can change between runs.
            _wordDataListEasy.Shuffle<string>(RandomFactory);
            _wordDataListHard.Shuffle<string>(RandomFactory);
        }

        private void GetCurrentWordStrings()
        {
            List<string> wordData;

            if (_forceEasy)
            {
                // Easy rounds read the easy list at _timesThrough; hard rounds subtract 3, the
                // only round at which hard mode can begin.
                if (!_wordDataDictionary.TryGetValue(_wordDataListEasy[_timesThrough], out wordData))
                {
                    // A missing key returns early and leaves the previous word's fields and audio
                    // in place.
                    return;
                }
            }
            else
            {
                if (!_wordDataDictionary.TryGetValue(_wordDataListHard[_timesThrough-3], out wordData))
                {
                    return;
                }
            }
                               
            _currentWord = wordData[0];

            _currentWordGraphic = InitializeGraphic(wordData[1]);
            // The light-button count field is the syllable count that the answer is checked
            // against.
            _currentWordNumOfSyllables = Convert.ToInt32(wordData[3]);

            _currentWordSyllableTextAndAudio = new List<string>{ wordData[4], wordData[6], wordData[8], wordData[10], wordData[12], wordData[5], wordData[7], wordData[9], wordData[11], wordData[13]};

            // Loads only the first _currentWordNumOfSyllables audio names; the remaining pairs are
            // never read.
            for (int i = 0; i < _currentWordNumOfSyllables; i++)
            {
                var syllableAudio = InitializeAudio(_currentWordSyllableTextAndAudio[i + 5], AudioType.WordPronunciation);
                _syllableAudios.Add(syllableAudio);
            }                       
        }

        #endregion

        private void ResizeGraphic(IGraphic icon)
        {          
            // Word pictures are forced to 200 by 200 before the syllable state positions and
            // centers them.
            icon.Resize(200, 200);
        }

        #endregion
    }
}
