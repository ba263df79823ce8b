/*
 * Runs a syllable-counting activity as a set of numbered states, each a switch on
 * StateManager.Interaction, where WaitFor holds the next interaction until audio, a delay or a
 * slide ends. Intro loads graphics, audio and hit rectangles and attaches the press handlers.
 * Syllable_State then loads one question's word, picture and syllable clips and opens the doors. A
 * demo path runs for a demo question on the first ever run; otherwise the target-word prompts run.
 * The learner selects buttons and presses the checkmark, and DoneButtonPressEnded compares the
 * selected count with the word's syllable count to choose Correct, FirstIncorrect or
 * SecondIncorrect. Correct_State scores the question, replays the word syllable by syllable, then
 * moves to the next question or FinalState, which submits per-skill scores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Framework;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs.English;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.SyllableCount
{
    [ProductFeature(new[] { Product.BLT })]
    [ActivityVisibility(ReleaseLevel.Beta2013, ReleaseVisibility.Visible)]
    public class SyllableCount : Activity
    {
        #region Constants

        // Delegate states
        protected const int IntroState = 10;
        // States 11 to 14 are reached only on a question whose data is flagged IsDemo, and the
        // flags _isInDemoFirstSyllableState and _isInDemoSecondSyllableState tell ButtonPressEnded
        // which of them comes next.
        protected const int DemoState = 11;
        protected const int DemoFirstSyllableState = 12;
        protected const int DemoSecondSyllableState = 13;
        protected const int DemoFinishState = 14;
        protected const int SyllableState = 20;
        protected const int FirstTargetWord = 30;
        protected const int OtherTargetWords = 40;
        protected const int CorrectState = 50;
        protected const int FirstIncorrectState = 60;
        protected const int SecondIncorrectState = 70;
        protected const int SecondIncorrectInstructState = 80;
        protected const int FinalState = 90;

        private const Int32 CorrectSyllableCountInt = 8;
        // Passed to the progress dots factory in Intro_State; each dot is addressed by
        // _timesThrough, which advances only when a non-demo question is answered correctly.
        private const Int32 NumProgressDots = 7;
        private const Int32 GapBetweenDots = 5;
        
        #endregion // Constants

        #region Assets

        //POCO objects
        private readonly SyllableCountData _syllableCountData;

        //Graphics
        private IGraphic _background;
        private IGraphic _checkmark;
        private IGraphic _illustrateHi;
        private IGraphic _transitionDoorLeft;
        private IGraphic _transitionDoorRight;
        private IGraphic _windowBackground;
        private IGraphic _button1;
        private IGraphic _button2;
        private IGraphic _button3;
        private IGraphic _button4;
        private IGraphic _button5;
        private IGraphic _buttonSelected1;
        private IGraphic _buttonSelected2;
        private IGraphic _buttonSelected3;
        private IGraphic _buttonSelected4;
        private IGraphic _buttonSelected5;
        // Replaced for every question by GetCurrentWordStrings and disposed in Correct_State
        // interaction 7, before the syllable review is shown behind the doors.
        private IGraphic _currentWordGraphic;

        //Lists of Graphics
        private List<IGraphic> _buttonSelectedList;
        // Index i in _buttonList, _buttonSelectedList and _buttonRecList always refers to the same
        // on-screen button; a button counts as selected when its plain graphic is hidden and its
        // highlight graphic is visible.
        private List<IGraphic> _buttonList;

        //Locations
        private readonly Point[] _rectLocations = {new Point(143, 370), new Point(250, 370), new Point(356, 370), new Point(463, 370), new Point(570, 370)};
        // The done hit rectangle sits two pixels left of the checkmark graphic at the same height,
        // so presses on the checkmark land on it.
        private readonly Point _doneButtonLocation = new Point(368, 519);
        private readonly Point _windowRecLocation = new Point(120, 22);
        private readonly Point _graphicLocation = new Point(400, 185);
        private readonly Point _checkmarkLocation = new Point(370, 519);
        // Applied after CenterOnScreenAtY in Intro_State, so this explicit point is the last
        // location set for the dots.
        private readonly Point _progressDotsLocation = new Point(45, 570);

        //Rectangles
        private IRectangleSprite _button1Rec;
        private IRectangleSprite _button2Rec;
        private IRectangleSprite _button3Rec;
        private IRectangleSprite _button4Rec;
        private IRectangleSprite _button5Rec;
        // Receives DoneButtonPressBegan and DoneButtonPressEnded, which are the only place an
        // answer is judged.
        private IRectangleSprite _doneButtonRec;
        // Covers the picture area; pressing it shows the illustrate highlight and releasing it
        // replays the word audio.
        private IRectangleSprite _windowRec;

        //Lists of Rectangles
        private List<IRectangleSprite> _buttonRecList;

        //Objects
        private AssessmentWord _currentAssessmentWord;
        
        //Primitive types
        private Int32 _tries;
        // Number of non-demo questions answered correctly so far; it selects the progress dot to
        // colour and decides when FinalState is reached.
        private Int32 _timesThrough;
        // Number of buttons currently selected rather than a count of presses: ButtonPressBegan
        // adds one on select and subtracts one on deselect, and the done handler compares it with
        // _currentWordNumOfSyllables.
        private Int32 _numOfButtonsClicked;
        // Cursor into _syllableAudios and the button lists, shared by the syllable replay in
        // Correct_State and the guided walk in SecondIncorrectInstructState; both reset it to 0
        // before use.
        private Int32 _syllableCount;
        private Int32 _currentWordNumOfSyllables;
        // Index into QuestionDatas; asset names use it plus one, so question 0 loads clips named
        // with Q1. _questionIndex is the position reached in _randomizedQuestionNumbers.
        private Int32 _questionNumber;
        private Int32 _questionIndex;
        // Set by Second_IncorrectState so that button presses drive the guided syllable walk
        // instead of the neighbour enable/disable logic; Syllable_State clears it for each new
        // question.
        private Boolean _isInIncorrectState;
        // Cleared again by DemoSecondSyllable_State and DemoFinish_State, so at most one of the
        // two demo flags is set at a time.
        private Boolean _isInDemoFirstSyllableState;
        private Boolean _isInDemoSecondSyllableState;
        private String _currentWord;
        private IText _imageText;
        private Boolean _showText;

        //Audio
        private IAudio _instruct1;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private IAudio _instruct6;
        private IAudio _instruct7;
        private IAudio _instruct8;
        private IAudio _instruct9;
        private IAudio _instruct10;
        private IAudio _instruct11;
        private IAudio _instruct12;
        private IAudio _instruct13;
        private IAudio _instruct14;
        private IAudio _instruct15;
        private IAudio _instruct16;
        private IAudio _instruct17;
        private IAudio _instruct18;
        private IAudio _instruct19;
        private IAudio _instruct20;
        private IAudio _instruct22;
        private IAudio _letsgoAudio;
        private IAudio _demoWordAccented;
        private IAudio _wordAudio;
        private IAudio _buttonClickAudioSfx;
        private IAudio _correctSfx;
        private IAudio _incorrectSfx;
        private IAudio _goodJobFeedbackAudio;
        private IAudio _doorOpenSfx;
        private IAudio _doorCloseSfx;
        private IAudio _hasNumSyllables; //change audio depending on question
        private IAudio _demoWordSyllable1; //change audio depending on question
        private IAudio _demoWordSyllable2; //change audio depending on question
        private IAudio _wordAudioAccented; //change audio depending on question
        // Holds three instruction clips; one is picked at random when a question is answered
        // correctly on the first try.
        private List<IAudio> _randomFeedbackAudios;
        // Filled by GetCurrentWordStrings with one clip per syllable of the current word and
        // cleared in Correct_State interaction 11, so index i is always syllable i of the current
        // word.
        private List<IAudio> _syllableAudios;
        // Order in which question indices are visited; built by InitRandomQuestionNumbers and
        // stepped through by _questionIndex in Correct_State.
        private List<Int32> _randomizedQuestionNumbers;
      
        //Sprites
        private IProgressDots _progressDots;

        //Interface
        private readonly IProgressDotsFactory _progressDotsFactory;
        // Downloaded and played during Intro_State and disposed in DisposeActivityGraphics.
        private IVideo _splashScreenVideo;

        //Misc
        private readonly Dictionary<String, ActivityPercentageData> _scoreResponses;

        // Protected getters expose the hit rectangles and current-word state to derived classes
        // without letting them replace the values.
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

        protected Int32 test_currentWordNumOfSyllables
        {
            get { return _currentWordNumOfSyllables; }
        }

        protected Int32 test_numOfButtonsClicked
        {
            get { return _numOfButtonsClicked; }
        }

        protected String test_currentWord
        {
            get { return _currentWord; }
        }

        #endregion // Assets

        #region Constructors

        // The dataset is read once at construction; per-question state stays empty until
        // Syllable_State calls GetCurrentWordStrings.
        public SyllableCount(ActivityDependencies dependencies,
                             IProgressDotsFactory progressDotsFactory)
            : base(dependencies)
        {
            _progressDotsFactory = progressDotsFactory;
            _syllableCountData = new SyllableCountDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _scoreResponses = new Dictionary<String, ActivityPercentageData>();
        }

        #endregion // Constructors

        // Creates the syllable clip list that GetCurrentWordStrings appends to and fixes the first
        // question number before any state runs.
        protected override void Init()
        {
            _syllableAudios = new List<IAudio>();
            InitRandomQuestionNumbers();
        }

        #region States

        [State(IntroState)]
        public void Intro_State()
        {
            // Each call handles the current interaction number; WaitFor keeps the next interaction
            // from starting until the awaited task ends, and any number without a case calls
            // RepeatInteraction.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Input stays disabled through loading; the press handlers are only attached
                    // in interaction 6, after the opening instruction has been started.
                    DisableUserInput(true);
                    InitializeSceneGraphics();
                    InitializeSceneAudios();
                    InitializeButtonRectangles();
                    break;
                case 1:
                    // The splash video must finish downloading before interaction 2 shows and
                    // plays it.
                    StateManager.WaitFor(_splashScreenVideo.Download());
                    break;
                case 2:
                    _splashScreenVideo.Location = Point.Origin;
                    _splashScreenVideo.Visible = true;
                    StateManager.WaitFor(_splashScreenVideo.Play());
                    break;
                case 3:
                    StateManager.WaitFor(Delay(500, true));
                    break;
                case 4:
                    _windowBackground.Location = Point.Origin;
                    _background.Location = Point.Origin;
                    _background.ZIndex = 1;
                    // These are the closed door positions, the same targets CloseDoor slides to,
                    // so each question starts behind closed doors until OpenDoor runs.
                    _transitionDoorLeft.Location = new Point(57, 0);
                    _transitionDoorRight.Location = new Point(400, 0);

                    // Some sprites need to be on a higher z-index
                    _transitionDoorLeft.ZIndex = 1;
                    _transitionDoorRight.ZIndex = 1;

                    // Plain buttons are parked at the origin and then placed by
                    // EvenlyDistributeButtons below.
                    foreach (var b in _buttonList)
                    {
                        b.Location = Point.Origin;
                        b.ZIndex = 1;
                    }

                    // Highlight graphics start hidden, which is the unselected state for every
                    // button.
                    foreach (var b in _buttonSelectedList)
                    {
                        b.Location = Point.Origin;
                        b.ZIndex = 1;
                        b.Visible = false;
                    }
                    EvenlyDistributeButtons();
                    _checkmark.Location = _checkmarkLocation;
                    // The checkmark highlight is offset 4 pixels up and left, so for the checkmark
                    // at (370, 519) it sits at (366, 515).
                    _checkmark.HighlightSprite.Location = new Point(_checkmarkLocation.X - 4, _checkmarkLocation.Y - 4);
                    _checkmark.ZIndex = 1;

                    _illustrateHi.Location = Point.Origin;
                    _illustrateHi.Visible = false;
                    _illustrateHi.ZIndex = 1;

                    _imageText.ZIndex = 1;

                    // The dots must finish downloading before interaction 5 calls Initialize on
                    // them.
                    _progressDots = _progressDotsFactory.Create(NumProgressDots, GapBetweenDots);
                    StateManager.WaitFor(_progressDots.Download());
                    break;
                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));
                    _progressDots.Initialize();
                    _progressDots.CenterOnScreenAtY(555);
                    _progressDots.Location = _progressDotsLocation;
                    // The dots stay hidden until FirstTargetWordState shows them.
                    _progressDots.Hide();
                    break;
                case 6:
                    // All five hit rectangles share the same two handlers, which find the pressed
                    // button's index by comparing the sender with each list entry.
                    foreach (var button in _buttonRecList)
                    {
                        button.PressBegan += ButtonPressBegan;
                        button.PressEnded += ButtonPressEnded;
                    }

                    _doneButtonRec.PressBegan += DoneButtonPressBegan;
                    _doneButtonRec.PressEnded += DoneButtonPressEnded;

                    _windowRec.PressBegan += WindowPressBegan;
                    _windowRec.PressEnded += WindowPressEnded;
                    break;
                case 7:
                    // Every question, including the first, is set up by Syllable_State.
                    StateManager.GoToState(SyllableState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }


        #region Delegate States

        [State(DemoState)]
        public void Demo_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The demo clips use fixed question 1 names whatever _questionNumber holds;
                    // DemoSecondSyllable_State and DemoFinish_State play them later.
                    _demoWordSyllable1 = InitializeAudio("Q1Syllable1Audio", AudioType.Voice, AudioRequirement.Immediate, true);
                    _demoWordSyllable2 = InitializeAudio("Q1Syllable2Audio", AudioType.Voice, AudioRequirement.Immediate, true);
                    _demoWordAccented = InitializeAudio("Q1TargetWordAccented", AudioType.Voice, AudioRequirement.Immediate, true);

                    // The done button stays disabled for the whole demo until DemoFinish_State
                    // enables it.
                    _doneButtonRec.Disable();
                    StateManager.WaitFor(AudioManager.Play(_instruct4));
                    break;
                case 1:
                    StateManager.WaitFor(Delay(500, true));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_instruct7));
                    break;
                case 3:
                    StateManager.WaitFor(Delay(500, true));
                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.Play(_wordAudio));
                    break;
                case 5:
                    StateManager.WaitFor(Delay(500, true));
                    break;
                case 6:
                    // The first highlight blinks while its syllable is spoken, pairing each
                    // syllable with one button.
                    StateManager.WaitFor(AudioManager.Play("Q1Syllable1Audio", AudioType.Voice));
                    _buttonSelectedList[0].StartBlinking();
                    break;
                case 7:
                    StateManager.WaitFor(Delay(500, true));
                    break;
                case 8:
                    // The highlight is stopped and hidden before the second one starts, so only
                    // one button is lit per syllable.
                    _buttonSelectedList[0].StopBlinking();
                    _buttonSelectedList[0].Visible = false;
                    StateManager.WaitFor(AudioManager.Play("Q1Syllable2Audio", AudioType.Voice));
                    _buttonSelectedList[1].StartBlinking();
                    break;
                case 9:
                    StateManager.WaitFor(Delay(500, true));
                    break;
                case 10:
                    _buttonSelectedList[1].StopBlinking();
                    _buttonSelectedList[1].Visible = false;
                    // The demo then waits for the learner to press the first button.
                    StateManager.GoToState(DemoFirstSyllableState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(DemoFirstSyllableState)]
        public void DemoFirstSyllable_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // While this flag is set, releasing a button sends ButtonPressEnded to
                    // DemoSecondSyllableState.
                    _isInDemoFirstSyllableState = true;
                    StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct15, _demoWordAccented)));
                    _buttonSelectedList[0].StartBlinking();
                    break;
                case 1:
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(DemoSecondSyllableState)]
        public void DemoSecondSyllable_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:           
                    // Input is shut while the first syllable is echoed so a second press cannot
                    // skip ahead.
                    DisableUserInput(true);
                    _isInDemoFirstSyllableState = false;
                    _isInDemoSecondSyllableState = true;
                    StateManager.WaitFor(AudioManager.Play(_demoWordSyllable1));
                    break;
                case 1:
                    StateManager.WaitFor(Delay(500, true));
                    break;
                case 2:
                    // The first button is disabled so its selection cannot be undone during the
                    // demo.
                    _buttonRecList[0].Disable();
                    StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct16, _demoWordAccented)));
                    // The second button blinks to show which one to press next; releasing it leads
                    // to DemoFinishState.
                    _buttonSelectedList[1].StartBlinking();
                    break;
                case 3:
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(DemoFinishState)]
        public void DemoFinish_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    _isInDemoFirstSyllableState = false;
                    _isInDemoSecondSyllableState = false;
                    // Both flags are cleared before this clip, so later button releases on the
                    // demo question would route back to DemoState.
                    StateManager.WaitFor(AudioManager.Play(_demoWordSyllable2));
                    break;
                case 1:
                    StateManager.WaitFor(Delay(500, true));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5));
                    // All button rectangles are disabled as _instruct5 starts, which leaves the
                    // done button, enabled next, as the only control; starting _instruct5 also
                    // flashes the checkmark through AudioManager_AudioStarted.
                    DisableButtons();
                    break;
                case 3:
                    _doneButtonRec.Enable();
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion // Delegate States

        #region Main States

        [State(SyllableState)]
        public void Syllable_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Loads the word data and syllable clips first, because the steps below and
                    // interaction 1 read _currentWordNumOfSyllables and the word graphic set here.
                    GetCurrentWordStrings();                   
                    // Only the first button is enabled at the start, so selections must begin from
                    // the left.
                    SetFirstButtonToEnable();
                    _doneButtonRec.Enable();
                    _windowRec.Enable();
                    _isInIncorrectState = false;
                    // Counts are reset per question; _tries then decides between first and second
                    // incorrect states.
                    _numOfButtonsClicked = 0;
                    _tries = 0;
                    break;
                case 1:
                    // The syllable word is centred on x = 400; a width of 300 puts it at x = 250.
                    // It stays hidden until the review in Correct_State.
                    _currentAssessmentWord = new AssessmentWord(this, _syllableCountData.QuestionDatas[_questionNumber].SyllableTexts, _currentWordNumOfSyllables);
                    _currentAssessmentWord.Location = new Point(400 - (_currentAssessmentWord.Width/2), 150);
                    _currentAssessmentWord.MakeInvisible();

                    ResizeGraphic(_currentWordGraphic);

                    _currentWordGraphic.Location = _graphicLocation;
                    if (_showText)
                    {
                        // The caption goes under the picture at Y plus half the height plus 10;
                        // with a height of 200 that is 185 + 100 + 10 = 295.
                        _imageText.Location = new Point(_currentWordGraphic.Location.X,
                            _currentWordGraphic.Location.Y + _currentWordGraphic.Height/2 + 10);
                    }
                    _currentWordGraphic.CenterRegPoint(false, true, false);
                    _imageText.CenterRegPoint(false, true, false);

                    // Clip names use the 1-based number, so _questionNumber 2 loads "Q3WordAudio"
                    // and "Q3TargetWordAccented".
                    _wordAudio = InitializeAudio("Q" + (_questionNumber + 1) + "WordAudio", AudioType.Voice, AudioRequirement.Immediate, true);
                    _wordAudioAccented = InitializeAudio("Q" + (_questionNumber + 1) + "TargetWordAccented", AudioType.Voice,
                        AudioRequirement.Immediate, true);
                    break;
                case 2:
                    // OpenDoor registers both door slides with WaitFor, so the prompts start after
                    // the doors have opened.
                    OpenDoor();
                    break;
                case 3:
                    // The demo runs only when the question is flagged as a demo and this is the
                    // learner's first ever run; otherwise demo-flagged questions use the normal
                    // prompts.
                    if (_syllableCountData.QuestionDatas[_questionNumber].IsDemo && IsFirstTimeEver)
                    {
                        StateManager.GoToState(DemoState);
                    }
                    else
                    {
                        // _timesThrough is 0 until a non-demo question is answered correctly, so
                        // only the first scored word gets the longer introduction.
                        StateManager.GoToState(_timesThrough == 0 ? FirstTargetWord : OtherTargetWords);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(FirstTargetWord)]
        public void FirstTargetWordState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Allows PlayInstructionAudio to be used; progress dots need to be faultlessly initialized prior
                    _progressDots.Show();

                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instruct22, _wordAudio)));
                    break;
                case 1:
                    StateManager.WaitFor(Delay(1500, true));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_wordAudio));
                    break;
                case 3:
                    StateManager.WaitFor(Delay(500, true));
                    break;
                case 4:
                    // Starting _instruct9 makes every highlight blink through
                    // AudioManager_AudioStarted, and its end stops and hides them.
                    StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct9, _wordAudio)));
                    break;
                case 5:
                    StateManager.WaitFor(Delay(500, true));
                    break;
                case 6:
                    // _instruct6 shows and flashes the illustrate highlight while it plays.
                    StateManager.WaitFor(AudioManager.Play(_instruct6));
                    break;
                case 7:
                    StateManager.WaitFor(Delay(500, true));
                    break;
                case 8:
                    // _instruct5 flashes the checkmark while it plays; when it ends the checkmark
                    // is highlighted if any highlight is visible.
                    StateManager.WaitFor(AudioManager.Play(_instruct5));
                    break;
                case 9:
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(OtherTargetWords)]
        public void OtherTargetWordsState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instruct22, _wordAudio)));
                    break;
                case 1:
                    StateManager.WaitFor(Delay(1500, true));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_wordAudio));
                    break;
                case 3:
                    StateManager.WaitFor(Delay(500, true));
                    break;
                case 4:
                    // _instruct8 makes the buttons blink while it plays, the same way _instruct9
                    // does.
                    StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct8, _wordAudio)));
                    break;
                case 5:
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(CorrectState)]
        public void Correct_State()
        {
           switch (StateManager.Interaction)
            {
                case 0:
                    // All buttons are shown unselected again before feedback, whatever path led
                    // here.
                    DisableUserInput(true);
                    foreach (var b in _buttonList)
                    {
                        b.Visible = true;
                    }

                    foreach (var b in _buttonSelectedList)
                    {
                        b.Visible = false;
                    }

                    StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx, 1.5f));

                    // Demo questions give feedback but do not change scores, dots, booster bits or
                    // _timesThrough.
                    if (!_syllableCountData.QuestionDatas[_questionNumber].IsDemo)
                    {
                        // Update the scoring/legacy/reward information first
                        if (_tries > 0)
                        {
                            // The dot colour follows the number of wrong tries: 0 is green, 1 is
                            // yellow, 2 or more is red. A correct answer reached through the
                            // guided walk has _tries 2 and turns red.
                            if (_tries == 1)
                            {
                                _progressDots.SetStatus(ProgressDotStatus.Yellow, _timesThrough);
                                RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
                            }
                            else
                            {
                                _progressDots.SetStatus(ProgressDotStatus.Red, _timesThrough);
                                RewardManager.AddBoosterBit(BoosterBitColor.Red);
                            }

                            ScoreQuestion(true, false);
                        }
                        else
                        {
                            _progressDots.SetStatus(ProgressDotStatus.Green, _timesThrough);
                            RewardManager.AddBoosterBit(BoosterBitColor.Green);

                            ScoreQuestion(true, true);
                        }

                        // Advanced after scoring because it is also the dot index used above.
                        _timesThrough++;
                    }
                    break;
                 case 1:
                    if (_tries == 0)
                    {
                        // First-try success picks one of three clips; after a wrong try
                        // _goodJobFeedbackAudio, itself one of those three, is always used.
                        var index = RandomFactory.Next(_randomFeedbackAudios.Count);
                        StateManager.WaitFor(AudioManager.Play(_randomFeedbackAudios[index]));
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.Play(_goodJobFeedbackAudio));
                    }
                    break;
                case 2:
                    StateManager.WaitFor(Delay(500, true));
                    break;
                case 3:
                    // _hasNumSyllables was chosen by AssignHasNumSyllablesAudio from the word's
                    // syllable count.
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_wordAudioAccented, _hasNumSyllables)));
                    break;
                case 4:
                    StateManager.WaitFor(Delay(500, true));
                    break;
                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_wordAudio));
                    break;
                case 6: 
                    // The doors close to hide the swap from the picture to the syllable word.
                    CloseDoor();
                    break;
                case 7:                    
                    _imageText.SetText("");

                    // The per-question picture is released here; GetCurrentWordStrings loads a new
                    // one for the next question.
                    _currentWordGraphic.Dispose();
                    OpenDoor();
                    _currentAssessmentWord.MakeVisible();
                    // Starts the syllable replay at the first syllable.
                    _syllableCount = 0;                   
                    break;
                case 8:
                    // Interactions 8 and 9 form a loop: highlight syllable n and play its clip,
                    // then step n and jump back to 8 until the last syllable.
                    _currentAssessmentWord.HighlightSyllable(_syllableCount);
                    StateManager.WaitFor(AudioManager.Play(_syllableAudios[_syllableCount]));
                    break;
                case 9:
                    // For 3 syllables the clips play at indices 0, 1 and 2, then the whole word
                    // plays. A one-syllable word only gets a short delay, since the word was just
                    // heard.
                    if (_syllableCount != _currentWordNumOfSyllables - 1)
                    {
                        _syllableCount++;
                        StateManager.GoToInteraction(8);                      
                    }
                    else
                    {
                        _currentAssessmentWord.UnhighlightSyllable();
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
                case 10:
                    CloseDoor();
                    break;
                case 11:
                    // The syllable word and clips belong to this question only; the next
                    // Syllable_State builds new ones.
                    _currentAssessmentWord.Dispose();
                    _syllableAudios.Clear();
                    // Ends once _timesThrough reaches one less than the question count; with 8
                    // questions that happens after 7 correct non-demo answers, matching the seven
                    // dots.
                    if (_timesThrough >= _syllableCountData.QuestionDatas.Count - 1)
                    {
                        StateManager.GoToState(FinalState);
                    }                
                    else
                    {
                        _questionIndex++;
                        // The next question comes from the visiting order, not from
                        // _questionNumber + 1.
                        _questionNumber = _randomizedQuestionNumbers[_questionIndex];
                        StateManager.GoToState(SyllableState);
                    }

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(FirstIncorrectState)]
        public void First_Incorrect_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    
                    // Update the scoring/legacy/reward information first
                    _progressDots.SetStatus(ProgressDotStatus.Red, _timesThrough);
                    // Scoring must happen before _numOfButtonsClicked is reset below, because
                    // ScoreQuestion stores that count as the wrong response.
                    ScoreQuestion(false, true);

                    // The learner starts again from the first button with nothing selected.
                    SetFirstButtonToEnable();
                    _numOfButtonsClicked = 0;
              
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, 1.5f));
                    foreach (var b in _buttonList)
                    {
                        b.Visible = true;
                    }
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instruct22, _wordAudio)));
                    // Reset so later syllable steps for this question start from the first
                    // syllable.
                    _syllableCount = 0;
                    break;
                case 2:
                    StateManager.WaitFor(Delay(1500, true));
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.Play(_wordAudioAccented));
                    break;
                case 4:
                    StateManager.WaitFor(Delay(500, true));
                    break;
                case 5:
                    // All highlights blink during the retry prompt; interaction 6 stops them and
                    // hides every highlight.
                    FlashButtons();
                    StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct9, _wordAudio)));
                    break;
                case 6:
                    StopFlashingButtons();
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(SecondIncorrectState)]
        public void Second_IncorrectState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);

                    // Update the scoring/legacy/reward information first
                    ScoreQuestion(false, false);

                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSfx, 1.5f));

                    foreach (var b in _buttonList)
                    {
                        b.Visible = true;
                    }
                    // From here each button press advances the guided walk through
                    // SecondIncorrectInstructState.
                    _isInIncorrectState = true;
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instruct10, _instruct11)));
                    // Records _instruct11 alone as the last instruction rather than the two-clip
                    // sequence just played.
                    AudioManager.SetLastInstruction(_instruct11);
                    _syllableCount = 0;
                    break;
                case 2:
                    // Only the first button is enabled and blinking, and the picture and done
                    // button are disabled, so the next input must be the first button.
                    _buttonSelectedList[0].StartBlinking();
                    _windowRec.Disable();
                    SetFirstButtonToEnable();
                    _doneButtonRec.Disable();
                    break;
                case 3:
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(SecondIncorrectInstructState)]
        public void Second_Incorrect_Instruct_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    // The pressed button is locked, its syllable is played, and the cursor moves
                    // to the next button.
                    _buttonRecList[_syllableCount].Disable();
                    _buttonList[_syllableCount].Visible = true;
                    _buttonSelectedList[_syllableCount].StopBlinking();
                    StateManager.WaitFor(AudioManager.Play(_syllableAudios[_syllableCount]));
                    _syllableCount++;
                    break;
                case 1:
                    // Repeats once per syllable; a 3-syllable word needs three presses, then
                    // CorrectState runs with _tries at 2.
                    if (_syllableCount != _currentWordNumOfSyllables)
                    {
                        _buttonSelectedList[_syllableCount].StartBlinking();
                        _buttonRecList[_syllableCount].Enable();
                        EnableUserInput(15000, false);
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

        [State(FinalState)]
        public void Final_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Graphics are released and the per-skill scores submitted before the learner
                    // is sent on.
                    DisposeActivityGraphics();
                    ScoreData();
                    break;
                case 1:
                    // Not awaited; input is opened in the next interaction while the clip plays.
                    AudioManager.PlayInstruction(_letsgoAudio);
                    NavBar.EnableButton(NavBarButton.LetsGo);
                    NavBar.StartFlashing(NavBarButton.LetsGo);
                    NavBar.LegacyShow();
                    break;
                case 2:
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion // Main States

        #endregion // States
        
        #region Event Handlers

        //This method inherits from Activity.cs. The original method can be found there.
        public override void OnLetsGoButton()
        {
            // The dots are disposed here rather than in DisposeActivityGraphics, because
            // Final_State does not dispose them.
            _progressDots.Dispose();
            base.OnLetsGoButton();
        }

        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // Visual cues are tied to specific clips by reference, so a cue runs whenever its clip
            // starts, whichever state played it.
            if (e.Audio == _instruct5)
            {
                _checkmark.StartFlashing();
            }
            else if (e.Audio == _instruct3 ||
                       e.Audio == _instruct4 ||
                       e.Audio == _instruct8 ||
                       e.Audio == _instruct9)
            {
                  FlashButtons();
            }
            else if (e.Audio == _instruct6)
            {
                _illustrateHi.Visible = true;
                _illustrateHi.StartFlashing();
            }

            // The base handler runs after the activity's own cues.
            base.AudioManager_AudioStarted(sender, e);
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (e.Audio == _instruct5)
            {
                _checkmark.StopFlashing();
                // Any visible highlight counts here, including one still blinking, so the
                // checkmark may be left highlighted with no real selection.
                if (_buttonSelectedList.Any(b => b.Visible))
                {
                    _checkmark.Highlight();
                }

            }
            else if (e.Audio == _instruct3 ||
                e.Audio == _instruct4 ||
                e.Audio == _instruct8 ||
                e.Audio == _instruct9)
            {
                // Stopping the blink also hides every highlight, including any that mark a
                // selection.
                StopFlashingButtons();
            }
            else if (e.Audio == _instruct6)
            {
                _illustrateHi.Visible = false;
                _illustrateHi.StopFlashing();
            }

            base.AudioManager_AudioStopped(sender, e);
        }

        private void WindowPressEnded(object sender, PressEventArgs e)
        {
            _illustrateHi.Visible = false;
            // Not awaited; the word plays each time the picture is released.
            AudioManager.Play(_wordAudio);
        }

        private void WindowPressBegan(object sender, PressEventArgs e)
        {
            _illustrateHi.Visible = true;
        }

        private void DoneButtonPressEnded(object sender, PressEventArgs e)
        {
            // The press is ignored while nothing is selected.
            if (_numOfButtonsClicked > 0)
            {
                _checkmark.Unhighlight();
                // Selection visuals are cleared, but _numOfButtonsClicked is kept so the incorrect
                // states can score it.
                for (int i = 0; i < _buttonList.Count; i++)
                {
                    _buttonList[i].Visible = true;
                    _buttonSelectedList[i].Visible = false;
                }

                // Only the count is checked, not which buttons: for a 3-syllable word, any 3
                // selected buttons are correct, while 2 selected makes _tries 1 and leads to
                // FirstIncorrectState, and a second miss leads to SecondIncorrectState.
                if (_numOfButtonsClicked == _currentWordNumOfSyllables)
                {
                    StateManager.GoToState(CorrectState);
                }
                else
                {
                    _tries++;
                    StateManager.GoToState(_tries == 1 ? FirstIncorrectState : SecondIncorrectState);
                }
            }

        }

        private void DoneButtonPressBegan(object sender, PressEventArgs e)
        {
            if (_numOfButtonsClicked > 0)
            {
                // Gives press feedback only when an answer exists to submit.
                _checkmark.Highlight();
            }
        }

        private void ButtonPressEnded(object sender, PressEventArgs e)
        {
            // The index search below compares by reference against the five hit rectangles.
            var pressedRectangleSprite = (IRectangleSprite)sender;

            if(pressedRectangleSprite == null){ return; }

            for (int i = 0; i < _buttonRecList.Count; i++)
            {
                if (_buttonRecList[i] == pressedRectangleSprite)
                {
                    // ButtonPressBegan has already toggled the button, so Visible here is the new
                    // state. These branches keep selections contiguous: selecting 0 enables 1,
                    // selecting 1 enables 2 and disables 0, and deselecting 1 disables 2 and
                    // re-enables 0.
                    if (!_isInIncorrectState &&
                         !_buttonList[i].Visible &&
                          i < _buttonRecList.Count - 1)
                    {
                        _buttonRecList[i + 1].Enable();

                        if (i != 0)
                        {
                            _buttonRecList[i - 1].Disable();
                        }
                    }
                    else if (!_isInIncorrectState &&
                             _buttonList[i].Visible &&
                             i < _buttonRecList.Count -1)
                    {
                        _buttonRecList[i + 1].Disable();

                        if (i != 0)
                        {
                            _buttonRecList[i - 1].Enable();
                        }
                    }
                    else if (!_isInIncorrectState &&
                             i == _buttonRecList.Count - 1)
                    {
                        if (_buttonList[i].Visible)
                        {
                            _buttonRecList[i - 1].Enable();
                        }
                        else
                        {
                            _buttonRecList[i - 1].Disable();
                        }

                    }
                    else if (_isInIncorrectState)
                    {
                        StateManager.GoToState(SecondIncorrectInstructState);
                    }

                    // On a demo question every release also advances the demo; with neither demo
                    // flag set it sends play back to DemoState.
                    if (_syllableCountData.QuestionDatas[_questionNumber].IsDemo)
                    {
                        if (_isInDemoFirstSyllableState)
                        {
                            StateManager.GoToState(DemoSecondSyllableState);
                        }
                        else if (_isInDemoSecondSyllableState)
                        {
                            StateManager.GoToState(DemoFinishState);
                        }
                        else
                        {
                            StateManager.GoToState(DemoState);
                        }
                    }
                }
            }
        }

        private void ButtonPressBegan(object sender, PressEventArgs e)
        {
            // The click sound plays on every press, before the sender is checked.
            AudioManager.Play(_buttonClickAudioSfx);

            var pressedRectangleSprite = (IRectangleSprite)sender;

            if (pressedRectangleSprite == null) { return; }

            for (int i = 0; i < _buttonRecList.Count; i++)
            {
                if (_buttonRecList[i] == pressedRectangleSprite)
                {
                    // A visible plain graphic means the button was unselected, so the press
                    // selects it; otherwise the press deselects it.
                    if (_buttonList[i].Visible)
                    {
                        _buttonList[i].Visible = false;
                        _buttonSelectedList[i].Visible = true;
                        _numOfButtonsClicked++;

                        // The checkmark highlight is withheld during the demo syllable steps and
                        // the guided walk, where the done button is not the next step.
                        if (!_isInDemoFirstSyllableState && !_isInDemoSecondSyllableState && !_isInIncorrectState)
                        {
                            _checkmark.Highlight();
                        }
                        if (_syllableCountData.QuestionDatas[_questionNumber].IsDemo)
                        {
                            // During the demo the press stops the blink that pointed at this
                            // button.
                            _buttonSelectedList[i].StopBlinking();
                        }
                    }
                    else
                    {
                        _buttonList[i].Visible = true;
                        _buttonSelectedList[i].Visible = false;
                        _numOfButtonsClicked--;

                        if (_numOfButtonsClicked == 0)
                        {
                            _checkmark.Unhighlight();
                        }
                    }
                }
            }

            // Highlights that are still blinking are prompts, not selections, so they do not
            // count; the last-instruction clip then becomes "press done" when a real selection
            // exists and the counting prompt otherwise.
            var anyButtonsClicked = _buttonSelectedList.Any(b => b.Visible && !b.IsBlinking);

            if (anyButtonsClicked)
            {            
                AudioManager.SetLastInstruction(_instruct5);
            }
            else
            {
                AudioManager.SetLastInstruction(new AudioSequence(_instruct9, _wordAudio));
            }        
        }

        private void FlashButtons()
        {
            // Blinks all five highlights whatever the word's syllable count.
            foreach (var b in _buttonSelectedList)
            {
                b.StartBlinking();
            }
        }

        private void StopFlashingButtons()
        {
            foreach (var b in _buttonSelectedList)
            {
                // Hiding each highlight after the blink returns every button to its unselected
                // look.
                b.StopBlinking();
                b.Visible = false;
            }    
        }

        private void EvenlyDistributeButtons()
        {
            // Plain buttons are spread between x = 131 and x = 677 at y = 370, and each highlight
            // is copied onto its button, while the hit rectangles use the fixed _rectLocations.
            _buttonList.EvenlyDistribute(new Point(131, 370), new Point(677, 370));
            for (int i = 0; i < _buttonSelectedList.Count; i++)
            {
                _buttonSelectedList[i].Location = _buttonList[i].Location;
            }
        }

        #endregion //Event Handlers

        #region Private Methods

        private void InitRandomQuestionNumbers()
        {
            // The order is ascending either way; question 0 is included only on the first ever
            // run.
            _randomizedQuestionNumbers = IsFirstTimeEver ? 
                new []{0,1,2,3,4,5,6,7}.ToList() : new []{1,2,3,4,5,6,7}.ToList();

            // _questionIndex is still 0 here, so the first question is 0 on a first run and 1
            // otherwise.
            _questionNumber = _randomizedQuestionNumbers[_questionIndex];      
        }

        private void SetFirstButtonToEnable()
        {
            foreach (var b in _buttonRecList)
            {
                // Compared by reference, so only the leftmost hit rectangle is enabled.
                if (b == _buttonRecList[0])
                {
                    b.Enable();
                }
                else
                {
                    b.Disable();
                }
            }
        }

        private void DisableButtons()
        {
            foreach (var b in _buttonRecList)
            {
                b.Disable();
            }
        }

        private void DisposeActivityGraphics()
        {
            // Releases the scene graphics, video and hit rectangles; the progress dots are
            // disposed separately in OnLetsGoButton.
            _windowBackground.Dispose();
            _splashScreenVideo.Dispose();

            foreach (var b in _buttonSelectedList)
            {
                b.Dispose();
            }

            foreach (var b in _buttonRecList)
            {
                b.Dispose();
            }

            foreach (var b in _buttonList)
            {
                b.Dispose();
            }

            _checkmark.Dispose();
            _illustrateHi.Dispose();
            _doneButtonRec.Dispose();
            _windowRec.Dispose();
        }

        private void InitializeSceneGraphics()
        {
            _splashScreenVideo = InitializeVideo("SplashScreenMov");
            _windowBackground = InitializeGraphic("WindowBackground");
            // The caption starts empty; GetCurrentWordStrings fills it only for questions with
            // ShowText set.
            _imageText = InitializeText("");
            _imageText.FontSize = 40;

            //Initializes doors
            _transitionDoorRight = InitializeGraphic("RightDoor");
            _transitionDoorLeft = InitializeGraphic("LeftDoor");

            //Initializes background
            _background = InitializeGraphic("Background");

            //Initializes all the buttons by assigning the names and initializing the graphics one by one
            _button1 = InitializeGraphic("Button");
            // Each button is its own instance of the same asset, so every button can be placed and
            // hidden separately.
            _button2 = InitializeGraphic("Button");
            _button3 = InitializeGraphic("Button");
            _button4 = InitializeGraphic("Button");
            _button5 = InitializeGraphic("Button");
            _buttonList = new List<IGraphic> { _button1, _button2, _button3, _button4, _button5 };

            // One highlight per button, kept at the same index as its plain button.
            _buttonSelected1 = InitializeGraphic("ButtonHighlight");
            _buttonSelected2 = InitializeGraphic("ButtonHighlight");
            _buttonSelected3 = InitializeGraphic("ButtonHighlight");
            _buttonSelected4 = InitializeGraphic("ButtonHighlight");
            _buttonSelected5 = InitializeGraphic("ButtonHighlight");
            _buttonSelectedList = new List<IGraphic>{_buttonSelected1,
                                                     _buttonSelected2,
                                                     _buttonSelected3,
                                                     _buttonSelected4,
                                                     _buttonSelected5};

            //Initializes the checkmark button and its highlight sprite
            _checkmark = InitializeGraphic("Checkmark");
            // Used by Highlight and Unhighlight on the checkmark and placed in Intro_State.
            _checkmark.HighlightSprite = InitializeGraphic("CheckmarkHighlight");

            //Initializes the 'highlight' for the illustrator
            _illustrateHi = InitializeGraphic("IllustrateHighlight");
        }

        private void InitializeSceneAudios()
        {
            //Initializes all the sounds for the activity
            _doorOpenSfx = InitializeAudio("DoorOpenSfx", AudioType.Sfx, AudioRequirement.Immediate, true);
            _doorCloseSfx = InitializeAudio("DoorCloseSfx", AudioType.Sfx, AudioRequirement.Immediate, true);

            //Instructional audio
            _instruct1 = InitializeAudio("Instruct1", AudioType.Voice, AudioRequirement.Immediate, true);
            //IMA-11026: added new audio files
            _instruct3 = InitializeAudio("Instruct3", AudioType.Voice, AudioRequirement.Immediate, true);
            _instruct4 = InitializeAudio("Instruct4", AudioType.Narration, AudioRequirement.Immediate, true);
            _instruct5 = InitializeAudio("Instruct5", AudioType.Narration, AudioRequirement.Immediate, true);
            _instruct6 = InitializeAudio("Instruct6", AudioType.Narration, AudioRequirement.Immediate, true);
            _instruct7 = InitializeAudio("Instruct7", AudioType.Narration, AudioRequirement.Immediate, true);
            //IMA-11027: added new audio files
            _instruct8 = InitializeAudio("Instruct8", AudioType.Narration, AudioRequirement.Immediate, true);
            //IMA-11029: added new audio files
            _instruct9 = InitializeAudio("Instruct9", AudioType.Narration, AudioRequirement.Immediate, true);
            _instruct10 = InitializeAudio("Instruct10", AudioType.Narration, AudioRequirement.Immediate, true);
            _instruct11 = InitializeAudio("Instruct11", AudioType.Narration, AudioRequirement.Immediate, true);

            _instruct12 = InitializeAudio("Instruct12", AudioType.Voice, AudioRequirement.Immediate, true);
            _instruct13 = InitializeAudio("Instruct13", AudioType.Voice, AudioRequirement.Immediate, true);
            _instruct14 = InitializeAudio("Instruct14", AudioType.Voice, AudioRequirement.Immediate, true);

            _instruct15 = InitializeAudio("Instruct15", AudioType.Narration, AudioRequirement.Immediate, true);
            _instruct16 = InitializeAudio("Instruct16", AudioType.Narration, AudioRequirement.Immediate, true);
            _instruct17 = InitializeAudio("Instruct17", AudioType.Narration, AudioRequirement.Immediate, true);
            _instruct18 = InitializeAudio("Instruct18", AudioType.Narration, AudioRequirement.Immediate, true);
            _instruct19 = InitializeAudio("Instruct19", AudioType.Narration, AudioRequirement.Immediate, true);
            _instruct20 = InitializeAudio("Instruct20", AudioType.Narration, AudioRequirement.Immediate, true);

            _instruct22 = InitializeAudio("Instruct22", AudioType.Voice, AudioRequirement.Immediate, true);

            //Button sounds
            _buttonClickAudioSfx = InitializeAudio("ButtonSfx", AudioType.Sfx, AudioRequirement.Immediate, true);
            _correctSfx = InitializeAudio("CorrectSfx", AudioType.Sfx, AudioRequirement.Immediate, true);
            _incorrectSfx = InitializeAudio("IncorrectSfx", AudioType.Sfx, AudioRequirement.Immediate, true);

            _letsgoAudio = InitializeAudio("LetsGo", AudioType.Voice, AudioRequirement.Immediate, true);

            // Random feedback for first-try success.
            _randomFeedbackAudios = new List<IAudio> {_instruct12, _instruct13, _instruct14};
            // The fixed clip after a wrong try reuses the second random clip.
            _goodJobFeedbackAudio = _instruct13;
        }

        private void InitializeButtonRectangles()
        {
            // Five equal 115 by 115 hit areas placed at _rectLocations in list order.
            var smallButtonRect = new Rect(0, 0, 115, 115);
            _button1Rec = InitializeRectangleSprite(smallButtonRect);
            _button2Rec = InitializeRectangleSprite(smallButtonRect);
            _button3Rec = InitializeRectangleSprite(smallButtonRect);
            _button4Rec = InitializeRectangleSprite(smallButtonRect);
            _button5Rec = InitializeRectangleSprite(smallButtonRect);
            _buttonRecList = new List<IRectangleSprite>{_button1Rec, 
                                                        _button2Rec, 
                                                        _button3Rec, 
                                                        _button4Rec, 
                                                        _button5Rec};

            for (int i = 0; i < _buttonRecList.Count; i++)
            {
                _buttonRecList[i].Location = _rectLocations[i];
                _buttonRecList[i].ZIndex = 1;
            }

            // Done hit area, 85 by 80.
            var doneButtonRect = new Rect(0, 0, 85, 80);
            _doneButtonRec = InitializeRectangleSprite(doneButtonRect);

            _doneButtonRec.Location = _doneButtonLocation;
            _doneButtonRec.ZIndex = 1;

            // The window hit area, 560 by 320, covers the picture region from (120, 22).
            var windowRect = new Rect(0, 0, 560, 320);
            _windowRec = InitializeRectangleSprite(windowRect);

            _windowRec.Location = _windowRecLocation;
            _windowRec.ZIndex = 1;
        }

        private void OpenDoor()
        {
            // Both 2000 ms slides are registered with WaitFor in the calling interaction; the left
            // door moves from x = 57 to -250 and the right from 400 to 650.
            AudioManager.Play(_doorOpenSfx);
            StateManager.WaitFor(_transitionDoorLeft.SlideTo(new Point(-250, 0), 2000));
            StateManager.WaitFor(_transitionDoorRight.SlideTo(new Point(650, 0), 2000));
        }

        private void CloseDoor()
        {
            AudioManager.Play(_doorCloseSfx);
            // Returns the doors to the closed positions set in Intro_State.
            StateManager.WaitFor(_transitionDoorLeft.SlideTo(new Point(57, 0), 2000));
            StateManager.WaitFor(_transitionDoorRight.SlideTo(new Point(400, 0), 2000));
        }

        private void GetCurrentWordStrings()
        {
            _currentWord = _syllableCountData.QuestionDatas[_questionNumber].Word;
            // Used to judge the done press, to pick the count clip and to load one clip per
            // syllable below.
            _currentWordNumOfSyllables = _syllableCountData.QuestionDatas[_questionNumber].CorectAnswer;
            // The picture is loaded per question and disposed in Correct_State.
            _currentWordGraphic = InitializeGraphic("Q" + (_questionNumber + 1) + "WordGraphic");
            
            _showText = _syllableCountData.QuestionDatas[_questionNumber].ShowText;

            // Must run after _currentWordNumOfSyllables is set, since the clip is chosen from it.
            AssignHasNumSyllablesAudio();

            if (_showText)
            {
                _imageText.SetText(_currentWord);
            }

            // For question index 2 with 3 syllables this loads Q3Syllable1Audio to
            // Q3Syllable3Audio, in the order the replay and guided walk use.
            for (int i = 0; i < _currentWordNumOfSyllables; i++)
            {
                var syllableAudio = InitializeAudio("Q" + (_questionNumber + 1) +
                                                    "Syllable" + (i + 1) + "Audio", AudioType.Voice, AudioRequirement.Immediate, true);
                _syllableAudios.Add(syllableAudio);
            }
        }

        private void AssignHasNumSyllablesAudio()
        {
            // Counts outside 1 to 4 leave _hasNumSyllables unchanged from the earlier question.
            switch (_currentWordNumOfSyllables)
            {
                case 1: //there is 1...
                    _hasNumSyllables = _instruct17;
                    break;
                case 2: //there are 2...
                    _hasNumSyllables = _instruct18;
                    break;
                case 3: //there are 3...
                    _hasNumSyllables = _instruct19;
                    break;
                case 4: //there are 4...
                    _hasNumSyllables = _instruct20;
                    break;
            }
        }

        private void ResizeGraphic(IGraphic icon)
        {
            // Every question picture is sized to 200 by 200 before it is positioned.
            icon.Resize(200, 200, true, true, false);
        }

        private ActivityPercentageData PercentageData
        {
            get
            {
                 // Keyed by the current question's skill, so each question's results fall under
                 // its own skill.
                 var skillName = _syllableCountData.QuestionDatas[_questionNumber].SkillName;

            if (!_scoreResponses.ContainsKey(skillName))
            {  
                // The entry is created with zero counts the first time a skill is seen.
                _scoreResponses[skillName] = new ActivityPercentageData
                                             {
                                                 NumCorrect = 0,
                                                 NumPossible = 0
                                             };
            }

            return _scoreResponses[skillName];
            }
        }

        private void ScoreQuestion(Boolean isCorrect, Boolean isFirstAttempt)
        {
            // Correct answers store 0; wrong ones store how many buttons were selected.
            var response = 0;

            if (!isCorrect)
            {
                response =  _numOfButtonsClicked;  
            }
            else
            {
                // Incremented only on a correct answer, which each scored question reaches once,
                // so it counts finished questions per skill.
                PercentageData.NumPossible++;
            }

            // A first attempt is 1; a later correct answer is _tries + 1 (after one miss, 2); a
            // later miss is _tries.
            var attemptNum =  isFirstAttempt ? 1 : isCorrect ? _tries + 1 : _tries;

            var info = new ActivityQuestionInfo
                       {
                           Response = Convert.ToInt16(isCorrect ? 0 : response),
                           AttemptNumber = Convert.ToInt16(attemptNum),
                           QuestionNumber = Convert.ToInt16(_questionNumber)
                       };

            // Every call adds one response, so a question can hold up to three entries: first
            // miss, second miss and correct.
            PercentageData.Responses.Add(info);

            // Only a first-try correct answer raises NumCorrect.
            if (isFirstAttempt)
            {
                if (isCorrect)
                {
                    PercentageData.NumCorrect++;
                }
            }
        }

        private void ScoreData()
        {
            // The whole per-skill dictionary is submitted in one call from Final_State.
            SetPercentageScoresData(_scoreResponses);
        }

        #endregion // Private Methods
    }
}
