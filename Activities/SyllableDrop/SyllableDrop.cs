/*
 * Runs a syllable-sorting activity as a state machine in which each [State] method switches on
 * StateManager.Interaction to run one step at a time, and WaitFor holds the next step until audio,
 * video or a delay finishes. Intro loads media and wires events. Each question then goes through
 * QuestionSetup, an instruction state and chute picks, and ends in Correct, with FirstIncorrect or
 * SecondIncorrect between wrong picks. Much of the flow runs through event handlers rather than
 * the states: robot and package move completions, presses on chutes, the package and the check
 * mark, and audio start and stop hooks pick the next state from the shared _currentState,
 * _currentWord and per-question fields. Scoring collects responses per skill name and hands them
 * to the base class in Final.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs.English;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.SyllableDrop
{
    /// <summary>
    /// Activity subclass whose [State] methods, event handlers and audio hooks all share the fields
    /// below; QuestionSetup step 0 resets the per-question fields, and the handlers read them until
    /// the next question starts.
    /// </summary>
    public class SyllableDrop : Activity
    {
        /// <summary>
        /// State ids used in the [State] attributes and passed to GoToState; Robot_MoveCompleted
        /// and PackageOnPressed compare _currentState against them, and only states that assign
        /// _currentState (not Intro, FirstIncorrect or Final) can be seen there.
        /// </summary>
        protected const int IntroState = 10;
        protected const int QuestionSetupState = 20;
        protected const int FirstQuestionInstructionState = 25;
        protected const int FirstQuestionInstruction2State = 26;
        protected const int InstructionState = 30;
        protected const int CorrectState = 40;
        protected const int FirstIncorrectState = 50;
        protected const int SecondIncorrectState = 60;
        protected const int FinalState = 70;

        /// <summary>
        /// Shared Y of the robot's start and target points, so its entry flight is purely
        /// horizontal.
        /// </summary>
        private const int RobotY = 3;

        private readonly SyllableDropData _syllableDropData;
        private readonly IProgressDotsFactory _progressDotsFactory;
        private IProgressDots _progressDots;
        private IVideo _splashScreenMov;
        private IGraphic _background;
        private IGraphic _chuteBackground;
        private IGraphic _robot;
        private IAnimation _forceField;
        private IButtonSprite _package;
        /// <summary>
        /// Maps each chute button to its number 1 to 5, set in LoadBackgroudMedia; a pick is
        /// compared and scored as this number, which is why 0 in _selectedAnswer means no pick yet.
        /// </summary>
        private readonly Dictionary<IButtonSprite, int> _chutes;
        /// <summary>
        /// Chute numbers already judged wrong on the current question; CheckMarkOnPressed counts a
        /// number only the first time, and QuestionSetup clears the list.
        /// </summary>
        private readonly List<int> _wrongAnswersSelected;
        /// <summary>
        /// The three on-screen slots that SetUpChutes fills in order, so at most three chutes (the
        /// answer plus distractors) can be shown per question.
        /// </summary>
        private readonly List<Point> _chuteLocations;
        private IButtonSprite _checkMark;

        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct5;
        private IAudio _instruct6;
        private IAudio _instruct7;
        private IAudio _instruct8;
        private IAudio _instruct9;
        private IAudio _instruct10;
        private IAudio _instruct11;
        private IAudio _instruct19;
        private IAudio _instruct21;
        private IAudio _instruct22;
        private IAudio _instruct23;
        private IAudio _letsGo;
        private IAudio _incorrectSfx;
        private IAudio _correctSfx;
        /// <summary>
        /// Three chute drop sounds, one of which is picked at random in Correct step 5.
        /// </summary>
        private readonly List<IAudio> _chuteSfx;
        /// <summary>
        /// Flight sounds indexed by MoveRobot duration: 0 for 500 ms, 1 for 1000 ms and 2 for 2000
        /// ms.
        /// </summary>
        private readonly List<IAudio> _robotFlySfx;

        /// <summary>
        /// Zero-based index into QuestionDatas, advanced only in Robot_MoveCompleted after a
        /// correct answer; adding 1 gives the asset number Q1, Q2 and so on.
        /// </summary>
        private int _currentWord;
        /// <summary>
        /// Wrong picks on the current question; 0, 1, or 2 or more selects gold, silver or bronze
        /// in Correct, and 1 or 2 chooses FirstIncorrect or SecondIncorrect.
        /// </summary>
        private int _incorrectCount;
        /// <summary>
        /// Last state that recorded itself here; Robot_MoveCompleted routes on it, so the same
        /// robot arrival means different things in different states.
        /// </summary>
        private int _currentState;
        private int _correctAnswer;
        /// <summary>
        /// Chute number of the current pick, 0 until a chute is pressed in this question.
        /// </summary>
        private int _selectedAnswer;
        /// <summary>
        /// The pressed chute button, cleared at setup, on a new wrong check and in FirstIncorrect;
        /// the audio-stop hook highlights it, or the check mark, only while it is set.
        /// </summary>
        private IButtonSprite _selectedChute;
        private List<int> _distractors;
        /// <summary>
        /// Spoken target word and its accented form; when the correct chute number is 1, both refer
        /// to the same clip.
        /// </summary>
        private IAudio _answerAudio;
        private IAudio _answerAudioAccented;
        /// <summary>
        /// Word picture attached to the package; the previous question's picture is disposed before
        /// the next one loads.
        /// </summary>
        private ISprite _answerGraphic;
        private readonly Random _random;
        /// <summary>
        /// Per-skill tallies keyed by each question's SkillName, filled through PercentageData and
        /// handed on in ScoreData.
        /// </summary>
        private readonly Dictionary<string, ActivityPercentageData> _scoreResponses;

        /// <summary>
        /// Read-only access for derived classes to question state that is otherwise private.
        /// </summary>
        protected int test_correctAnswer
        {
            get { return _correctAnswer; }
        }

        protected List<int> test_distractors
        {
            get { return _distractors; }
        }

        protected IButtonSprite test_package
        {
            get { return _package; }
        }

        protected IButtonSprite test_checkMark
        {
            get { return _checkMark; }
        }

        /// <summary>
        /// Screen points; _offScreen parks the chutes a question does not use, and the robot starts
        /// at x -500 and flies in to x 300.
        /// </summary>
        private readonly Point _progressDotsPosition = new Point(40, 570);
        private readonly Point _initialRobotLocation = new Point(-500, RobotY);
        /// <summary>
        /// Force-field offsets for the robot's normal and flipped facing; SetUpRobot and
        /// ChuteOnPressed switch between them whenever the robot flips.
        /// </summary>
        private readonly Point _initialForceFieldLocation = new Point(-1, 95);
        private readonly Point _flippedForceFieldLocation = new Point(29, 95);
        private readonly Point _initialPackageLocation = new Point(-93, 35);
        private readonly Point _targetRobotLocation = new Point(300, RobotY);
        private readonly Point _offScreen = new Point(-1000, -1000);

        /// <summary>
        /// Initial count that LoadBackgroudMedia overwrites with the number of questions in the
        /// data set; it sets the progress-dot count and the end test in Robot_MoveCompleted.
        /// </summary>
        private int _numScorableQuestions = 7;

        /// <summary>
        /// Reads the question data for the activity's DataSet at construction; no media are loaded
        /// until Intro, so only the collections and the data are ready afterwards.
        /// </summary>
        public SyllableDrop(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory)
            : base(dependencies)
        {
            _progressDotsFactory = progressDotsFactory;
            _syllableDropData = new SyllableDropDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _chutes = new Dictionary<IButtonSprite, int>();
            // Left edges of the three chute slots, 262 px apart on y 400, the same y as the chute
            // background placed in SetLocationAndSize.
            _chuteLocations = new List<Point>
            {
                new Point(13, 400),
                new Point(275, 400),
                new Point(537, 400)
            };
            _distractors = new List<int>();
            _chuteSfx = new List<IAudio>();
            _robotFlySfx = new List<IAudio>();
            _random = new Random();
            _scoreResponses = new Dictionary<string, ActivityPercentageData>();
            _wrongAnswersSelected = new List<int>();
        }

        /// <summary>
        /// Opening sequence: step 0 loads the first media and waits on the progress-dot download,
        /// step 2 loads the rest while the splash video plays, and step 3 wires events and
        /// positions sprites only after the splash ends, then disposes the video.
        /// </summary>
        [State(IntroState)]
        public void Intro()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    LoadBackgroudMedia();
                    break;
                case 1:
                    _splashScreenMov.Location = Point.Origin;
                    break;
                case 2:
                    LoadIconsAndInstructions();
                    // The following step does not start until the splash video has finished.
                    StateManager.WaitFor(new WaitEvent[] { _splashScreenMov.Play() });
                    break;
                case 3:
                    // Looping is set here, before step 4 starts the force-field animation.
                    _forceField.Loop = true;
                    // Handlers are attached only here, and every later question reuses them.
                    SetupCallbacks();
                    SetLocationAndSize();
                    _progressDots.Initialize();
                    _progressDots.CenterOnScreenAtY(555);
                    _progressDots.Hide();
                    _progressDots.Location = _progressDotsPosition;
                    _splashScreenMov.Dispose();
                    break;
                case 4:
                    _forceField.Play(true, -1, -1);
                    StateManager.WaitFor(new WaitEvent[] { AudioManager.PlayInstruction(_instruct2, false) });
                    break;
                case 5:
                    StateManager.GoToState(QuestionSetupState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Prepares one question. Step 0 resets the per-question fields and reads the answer and
        /// distractors, which step 1 (choice of accented audio) and step 2 (chute layout) depend
        /// on, so the steps cannot be reordered.
        /// </summary>
        [State(QuestionSetupState)]
        public void QuestionSetup()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _currentState = QuestionSetupState;
                    // The dots hidden during Intro stay visible from the first question on.
                    _progressDots.Show();
                    _selectedAnswer = 0;
                    _incorrectCount = 0;
                    _selectedChute = null;
                    _wrongAnswersSelected.Clear();
                    _package.Unhighlight();
                    // The answer and distractors are chute numbers; for example, answer 2 with
                    // distractors [1, 3] shows chutes 1, 2 and 3.
                    _correctAnswer = _syllableDropData.QuestionDatas[_currentWord].CorectAnswer;
                    _distractors = _syllableDropData.QuestionDatas[_currentWord].Distractors;
                    break;
                case 1:
                    InitNewPackageMedia();
                    break;
                case 2:
                    SetUpRobot();
                    SetUpIcon();
                    SetUpChutes();
                    break;
                case 3:
                    StateManager.WaitFor(new WaitEvent[] { Delay(500, true) });
                    break;
                case 4:
                    // There is no WaitFor here: Robot_MoveCompleted picks the next state when this
                    // 2000 ms flight ends, because _currentState is QuestionSetupState; the first
                    // question goes to FirstQuestionInstruction and later ones go to Instruction.
                    MoveRobot(_targetRobotLocation, 2000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// First-question walkthrough: plays the prompt, then Instruct21, whose hooks flash and
        /// then highlight the package, and enables input; pressing the package moves on to
        /// FirstQuestionInstruction2State through PackageOnPressed.
        /// </summary>
        [State(FirstQuestionInstructionState)]
        public void FirstQuestionInstruction()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _currentState = FirstQuestionInstructionState;
                    StateManager.WaitFor(new WaitEvent[]
                    {
                        AudioManager.PlayInstruction(InitializeAudioSequence(new[] { _instruct19, _instruct3, _answerAudio }), false)
                    });
                    break;
                case 1:
                    StateManager.WaitFor(new WaitEvent[] { Delay(2000, true) });
                    break;
                case 2:
                    StateManager.WaitFor(new WaitEvent[] { AudioManager.PlayInstruction(_instruct21, false) });
                    break;
                case 3:
                    _package.Enable();
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Second part of the walkthrough, entered from PackageOnPressed: input is off while the
        /// word and Instruct22 play, with the chutes flashing during Instruct22, and Instruct23
        /// then flashes the check mark and on stopping enables the chutes for a pick.
        /// </summary>
        [State(FirstQuestionInstruction2State)]
        public void FirstQuestion2Instruction()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _currentState = FirstQuestionInstruction2State;
                    DisableUserInput(true);
                    StateManager.WaitFor(new WaitEvent[] { AudioManager.Play(_answerAudio, false) });
                    break;
                case 1:
                    StateManager.WaitFor(new WaitEvent[]
                    {
                        AudioManager.PlayInstruction(InitializeAudioSequence(new[] { _instruct22, _answerAudio }), false)
                    });
                    break;
                case 2:
                    StateManager.WaitFor(new WaitEvent[] { AudioManager.Play(_instruct23, false) });
                    break;
                case 3:
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Prompt for every question after the first: the word, a 2 s pause, then Instruct5 with
        /// the word, whose start hook flashes the chutes that are not grayed; input is then enabled
        /// for a chute press.
        /// </summary>
        [State(InstructionState)]
        public void Instruction()
        {
            // The value set here is set again in step 0, and later steps do not change it.
            _currentState = InstructionState;
            switch (StateManager.Interaction)
            {
                case 0:
                    _currentState = InstructionState;
                    StateManager.WaitFor(new WaitEvent[]
                    {
                        AudioManager.Play(InitializeAudioSequence(new[] { _instruct3, _answerAudio }), false)
                    });
                    break;
                case 1:
                    StateManager.WaitFor(new WaitEvent[] { Delay(2000, true) });
                    break;
                case 2:
                    StateManager.WaitFor(new WaitEvent[]
                    {
                        AudioManager.PlayInstruction(InitializeAudioSequence(new[] { _instruct5, _answerAudio }), false)
                    });
                    break;
                case 3:
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Rewards the answer, plays feedback, then drops the package. The handlers finish the
        /// question: the package's move completion sends the robot away, and the robot's move
        /// completion advances _currentWord.
        /// </summary>
        [State(CorrectState)]
        public void Correct()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Medal by wrong picks made before the right one: 0 gives gold and a correct
                    // dot, 1 gives silver and a partial dot, and 2 or more gives bronze and leaves
                    // the dot as FirstIncorrect set it.
                    switch (_incorrectCount)
                    {
                        case 0:
                            _progressDots.SetStatus(ProgressDotStatus.Correct, _currentWord);
                            RewardManager.AddBoosterBit(BoosterBitColor.Gold);
                            break;
                        case 1:
                            _progressDots.SetStatus(ProgressDotStatus.PartiallyCorrect, _currentWord);
                            RewardManager.AddBoosterBit(BoosterBitColor.Silver);
                            break;
                        default:
                            RewardManager.AddBoosterBit(BoosterBitColor.Bronze);
                            break;
                    }
                    _currentState = CorrectState;
                    DisableUserInput(true);
                    // Only a first-try answer is scored here; a question with a wrong pick was
                    // already scored as wrong in FirstIncorrect.
                    if (_incorrectCount == 0)
                    {
                        ScoreQuestion(true);
                    }
                    StateManager.WaitFor(new WaitEvent[] { AudioManager.PlaySfx(_correctSfx, 0.5f, false, false) });
                    break;
                case 1:
                    StateManager.WaitFor(new WaitEvent[]
                    {
                        AudioManager.PlayInstruction(InitializeAudioSequence(new[] { _instruct7, _answerAudio }), false)
                    });
                    break;
                case 2:
                    AudioSequence syllableFeedback = null;
                    // Feedback clip chosen by the correct chute number: 1 to 4 map to Instruct8 to
                    // Instruct11.
                    switch (_correctAnswer)
                    {
                        case 1:
                            syllableFeedback = InitializeAudioSequence(new[] { _instruct8, _answerAudio });
                            break;
                        case 2:
                            syllableFeedback = InitializeAudioSequence(new[] { _instruct9, _answerAudio });
                            break;
                        case 3:
                            syllableFeedback = InitializeAudioSequence(new[] { _instruct10, _answerAudio });
                            break;
                        case 4:
                            syllableFeedback = InitializeAudioSequence(new[] { _instruct11, _answerAudio });
                            break;
                    }
                    StateManager.WaitFor(new WaitEvent[] { AudioManager.PlayInstruction(syllableFeedback, false) });
                    break;
                case 3:
                    // Detaching the package from the force field lets it fall alone while the
                    // robot stays in place; its move completion fires PackageOnMoveCompleted.
                    _package.ChangeParentTo(null, false);
                    _forceField.Visible = false;
                    _package.MoveTo(new Point(_package.Location.X, 600), 1000f, EaseType.EaseIn, 0);
                    foreach (IButtonSprite chute in _chutes.Keys)
                    {
                        chute.Enable();
                    }
                    break;
                case 4:
                    StateManager.WaitFor(new WaitEvent[] { Delay(450, true) });
                    break;
                case 5:
                    // Next(0, 3) yields 0, 1 or 2, one index for each of the three loaded chute
                    // sounds.
                    StateManager.WaitFor(new WaitEvent[] { AudioManager.PlaySfx(_chuteSfx[_random.Next(0, 3)], 0.5f, false, false) });
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// First wrong check: scores the question as wrong, marks its dot and replays the prompt
        /// with the accented word. It leaves _currentState as it was, so the next robot arrival
        /// falls to the default branch of Robot_MoveCompleted, which re-enables the check mark.
        /// </summary>
        [State(FirstIncorrectState)]
        public void FirstIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _selectedChute = null;
                    // _selectedAnswer still holds the wrong chute number at this point, so that
                    // number is the response recorded.
                    ScoreQuestion(false);
                    _progressDots.SetStatus(ProgressDotStatus.Incorrect, _currentWord);
                    StateManager.WaitFor(new WaitEvent[] { AudioManager.PlayInstruction(_incorrectSfx, false) });
                    break;
                case 1:
                    StateManager.WaitFor(new WaitEvent[]
                    {
                        AudioManager.PlayInstruction(InitializeAudioSequence(new[] { _instruct3, _answerAudioAccented }), false)
                    });
                    break;
                case 2:
                    StateManager.WaitFor(new WaitEvent[] { Delay(2000, true) });
                    break;
                case 3:
                    StateManager.WaitFor(new WaitEvent[]
                    {
                        AudioManager.PlayInstruction(InitializeAudioSequence(new[] { _instruct5, _answerAudioAccented }), false)
                    });
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Second wrong check: plays the error sound and Instruct6, whose hooks flash and then
        /// highlight the correct chute. Because _currentState is SecondIncorrectState, the robot's
        /// next arrival over a chute goes straight to Correct without a check-mark press.
        /// </summary>
        [State(SecondIncorrectState)]
        public void SecondIncorrect()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _currentState = SecondIncorrectState;
                    StateManager.WaitFor(new WaitEvent[] { AudioManager.PlayInstruction(_incorrectSfx, false) });
                    break;
                case 1:
                    StateManager.WaitFor(new WaitEvent[] { AudioManager.PlayInstruction(_instruct6, false) });
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Reached from Robot_MoveCompleted after the last question: locks the chutes and check
        /// mark, submits the scores, then enables the LetsGo button, shows the nav bar and plays
        /// LetsGo, whose hooks flash that button.
        /// </summary>
        [State(FinalState)]
        public void Final()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    foreach (IButtonSprite chute in _chutes.Keys)
                    {
                        chute.Disable();
                    }
                    _checkMark.Disable();
                    EnableUserInput(15000, false);
                    ScoreData();
                    break;
                case 1:
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false, false);
                    StateManager.WaitFor(new WaitEvent[] { AudioManager.PlayInstruction(_letsGo, false) });
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Loads the first media. The force field and package are created as children of the robot,
        /// so they move with it, and the progress dots are sized from the question count while the
        /// current Intro step waits for their download.
        /// </summary>
        private void LoadBackgroudMedia()
        {
            _instruct2 = InitializeAudio("Instruct2", AudioType.Voice, AudioRequirement.Required, true);
            _background = InitializeGraphic("Background", null, false, true);
            _robot = InitializeGraphic("Robot", null, false, true);
            _forceField = InitializeAnimation("Forcefield_A", _robot, true);
            _package = InitializeButtonSprite("Package", "Package_Hi", "Package_Hi", _robot, true);
            _chuteBackground = InitializeGraphic("Background_Chute", null, false, true);
            // Chute numbers 1 to 5 are fixed here; these are the values compared with each
            // question's answer and distractors.
            _chutes[InitializeButtonSprite("Chute1", "Chute1_Hi", "Chute1_Hi", null, true)] = 1;
            _chutes[InitializeButtonSprite("Chute2", "Chute2_Hi", "Chute2_Hi", null, true)] = 2;
            _chutes[InitializeButtonSprite("Chute3", "Chute3_Hi", "Chute3_Hi", null, true)] = 3;
            _chutes[InitializeButtonSprite("Chute4", "Chute4_Hi", "Chute4_Hi", null, true)] = 4;
            _chutes[InitializeButtonSprite("Chute5", "Chute5_Hi", "Chute5_Hi", null, true)] = 5;
            _numScorableQuestions = _syllableDropData.QuestionDatas.Count;
            _progressDots = _progressDotsFactory.Create(_numScorableQuestions, 5);
            StateManager.WaitFor(new WaitEvent[] { _progressDots.Download() });
            _checkMark = InitializeButtonSprite("Check_Button", "Check_Button_Hi", "Check_Button_Hi", null, true);
            _splashScreenMov = InitializeVideo("SplashScreen_V", null, true);
        }

        /// <summary>
        /// Loads the rest of the audio while the splash plays; the order of the Add calls fixes the
        /// indexes used by Correct for _chuteSfx and by MoveRobot for _robotFlySfx.
        /// </summary>
        private void LoadIconsAndInstructions()
        {
            _instruct3 = InitializeAudio("Instruct3", AudioType.Instruction, AudioRequirement.Required, true);
            _instruct5 = InitializeAudio("Instruct5", AudioType.Instruction, AudioRequirement.Required, true);
            _instruct6 = InitializeAudio("Instruct6", AudioType.Instruction, AudioRequirement.Required, true);
            _instruct7 = InitializeAudio("Instruct7", AudioType.Voice, AudioRequirement.Required, true);
            _instruct8 = InitializeAudio("Instruct8", AudioType.Voice, AudioRequirement.Required, true);
            _instruct9 = InitializeAudio("Instruct9", AudioType.Voice, AudioRequirement.Required, true);
            _instruct10 = InitializeAudio("Instruct10", AudioType.Voice, AudioRequirement.Required, true);
            _instruct11 = InitializeAudio("Instruct11", AudioType.Voice, AudioRequirement.Required, true);
            _instruct19 = InitializeAudio("Instruct19", AudioType.Instruction, AudioRequirement.Required, true);
            _instruct21 = InitializeAudio("Instruct21", AudioType.Instruction, AudioRequirement.Required, true);
            _instruct22 = InitializeAudio("Instruct22", AudioType.Instruction, AudioRequirement.Required, true);
            _instruct23 = InitializeAudio("Instruct23", AudioType.Instruction, AudioRequirement.Required, true);
            _letsGo = InitializeAudio("LetsGo", AudioType.Voice, AudioRequirement.Required, true);
            _incorrectSfx = InitializeAudio("IncorrectSfx", AudioType.Sfx, AudioRequirement.Required, true);
            _correctSfx = InitializeAudio("CorrectSfx", AudioType.Sfx, AudioRequirement.Required, true);
            _chuteSfx.Add(InitializeAudio("ChuteSfx1", AudioType.Sfx, AudioRequirement.Required, true));
            _chuteSfx.Add(InitializeAudio("ChuteSfx2", AudioType.Sfx, AudioRequirement.Required, true));
            _chuteSfx.Add(InitializeAudio("ChuteSfx3", AudioType.Sfx, AudioRequirement.Required, true));
            _robotFlySfx.Add(InitializeAudio("FlyingHalfSecSfx", AudioType.Sfx, AudioRequirement.Required, true));
            _robotFlySfx.Add(InitializeAudio("Flying1SecSfx", AudioType.Sfx, AudioRequirement.Required, true));
            _robotFlySfx.Add(InitializeAudio("Flying2SecSfx", AudioType.Sfx, AudioRequirement.Required, true));
        }

        /// <summary>
        /// Puts sprites at their starting points, once, in Intro; the chutes stay disabled until a
        /// state enables them, and the check mark and its highlight are both sized to 45x45.
        /// </summary>
        private void SetLocationAndSize()
        {
            _background.Location = Point.Origin;
            _robot.Location = _initialRobotLocation;
            _forceField.Location = _initialForceFieldLocation;
            _package.Location = _initialPackageLocation;
            foreach (IButtonSprite chute in _chutes.Keys)
            {
                chute.Disable();
            }
            _chuteBackground.Location = new Point(0, 400);
            _checkMark.ResizeTo(45, 45, 0, EaseType.None, 0, true);
            _checkMark.Location = new Point(370, 556);
            _checkMark.ButtonHighlight.ResizeTo(45, 45, 0, EaseType.None, 0, true);
            _checkMark.ButtonHighlight.Location = new Point(-1, -1);
            _checkMark.Disable();
        }

        /// <summary>
        /// Wires the handlers that drive most transitions; it runs once, and running it again would
        /// attach every handler twice.
        /// </summary>
        private void SetupCallbacks()
        {
            foreach (IButtonSprite chute in _chutes.Keys)
            {
                chute.Pressed += ChuteOnPressed;
            }
            _package.Pressed += PackageOnPressed;
            _robot.MoveCompleted += Robot_MoveCompleted;
            _checkMark.Pressed += CheckMarkOnPressed;
            _package.MoveCompleted += PackageOnMoveCompleted;
        }

        /// <summary>
        /// Loads assets named after the one-based question number; for example, _currentWord 0
        /// gives Q1TargetWordAudio and Q1TargetWordGraphic.
        /// </summary>
        private void InitNewPackageMedia()
        {
            _answerAudio = InitializeAudio("Q" + (_currentWord + 1) + "TargetWordAudio", AudioType.Voice, AudioRequirement.Required, true);
            // When the correct chute number is 1, the plain word is reused as the accented clip
            // and no TargetWordAccented asset is requested.
            _answerAudioAccented = _correctAnswer == 1
                ? _answerAudio
                : InitializeAudio("Q" + (_currentWord + 1) + "TargetWordAccented", AudioType.Voice, AudioRequirement.Required, true);
            // On the first question there is no earlier graphic to dispose.
            if (_answerGraphic != null)
            {
                _answerGraphic.Dispose();
            }
            _answerGraphic = InitializeGraphic("Q" + (_currentWord + 1) + "TargetWordGraphic", null, false, true);
        }

        /// <summary>
        /// Resets the robot for a new question: if the last question left it flipped, it is
        /// unflipped and the force field snaps back with a 0 ms move, and the package is parented
        /// to the force field again because Correct detached it.
        /// </summary>
        private void SetUpRobot()
        {
            _robot.Location = _initialRobotLocation;
            if (_robot.IsFlippedHorizontally)
            {
                _robot.FlipHorizontally();
                _forceField.MoveTo(_initialForceFieldLocation, 0f, EaseType.Linear, 0);
            }
            _forceField.Visible = true;
            _package.Location = _initialPackageLocation;
            _package.ChangeParentTo(_forceField, false);
            _package.Enable();
        }

        /// <summary>
        /// Sizes the word picture and parents it to the package, so it rides with the package and
        /// falls with it in Correct.
        /// </summary>
        private void SetUpIcon()
        {
            _answerGraphic.ResizeTo(144, 127, 0, EaseType.None, 0, true);
            _answerGraphic.Location = new Point(36, 43);
            _answerGraphic.ChangeParentTo(_package, false);
        }

        /// <summary>
        /// Shows only the chutes whose number is the answer or a distractor, filling slots left to
        /// right in the dictionary's enumeration order, and parks the rest at _offScreen. Every
        /// chute is unhighlighted and ungrayed first, which undoes the previous question's wrong
        /// picks.
        /// </summary>
        private void SetUpChutes()
        {
            int locationIndex = 0;
            foreach (IButtonSprite chute in _chutes.Keys)
            {
                chute.Unhighlight();
                chute._Ungray();
                if (_chutes[chute] == _correctAnswer || _distractors.Contains(_chutes[chute]))
                {
                    chute.Location = _chuteLocations[locationIndex++];
                }
                else
                {
                    chute.Location = _offScreen;
                }
            }
        }

        /// <summary>
        /// Flies the robot over the pressed chute: it computes a target that centers the robot on
        /// the chute, turns the robot toward its direction of travel and picks a flight time from
        /// the distance. The check mark stays disabled until Robot_MoveCompleted re-enables it on
        /// arrival.
        /// </summary>
        private void ChuteOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            AudioManager.SetLastInstruction(_instruct23);
            _checkMark.Disable();
            foreach (IButtonSprite chute in _chutes.Keys)
            {
                chute.Unhighlight();
            }

            _selectedChute = sender as IButtonSprite;
            if (_selectedChute == null)
            {
                return;
            }

            // Example: a chute at x 275 that is 250 wide has its center at 400; with a robot 200
            // wide the target x is 300, so a robot already at x 300 gives distance 0.
            double chuteCenterX = _selectedChute.Width / 2 + _selectedChute.Location.X;
            double robotHalfWidth = _robot.Width / 2;
            Point target = new Point(chuteCenterX - robotHalfWidth, _robot.Location.Y);
            // A positive distance means the chute lies left of the robot and a negative one means
            // it lies right; zero keeps the current facing.
            double distance = _robot.Location.X - target.X;

            if (distance > 0 && !_robot.IsFlippedHorizontally)
            {
                _robot.FlipHorizontally();
                _forceField.MoveTo(_flippedForceFieldLocation, 200f, EaseType.Linear, 0);
            }
            else if (distance < 0 && _robot.IsFlippedHorizontally)
            {
                _robot.FlipHorizontally();
                _forceField.MoveTo(_initialForceFieldLocation, 200f, EaseType.Linear, 0);
            }

            // The target moves 15 px left when the robot is flipped and right otherwise; this
            // happens after distance is measured, so it changes neither the flip nor the flight
            // time.
            if (_robot.IsFlippedHorizontally)
            {
                target.X = target.X - 15;
            }
            else
            {
                target.X = target.X + 15;
            }

            // Pressing a chute only records the pick; judging waits for the check mark.
            _selectedAnswer = _chutes[_selectedChute];
            _selectedChute.Highlight();

            int duration;
            // Flight time by absolute distance: under 100 gives 500 ms, over 200 and under 300
            // gives 1000 ms, and anything else, including 100 to 200, gives 2000 ms; each duration
            // has a matching sound in MoveRobot.
            if (Math.Abs(distance) < 100)
            {
                duration = 500;
            }
            else if (Math.Abs(distance) > 200 && Math.Abs(distance) < 300)
            {
                duration = 1000;
            }
            else
            {
                duration = 2000;
            }
            MoveRobot(target, duration);
        }

        /// <summary>
        /// Every robot flight ends here, and the current state decides what the arrival means:
        /// after the entry flight it starts the instructions, after the exit flight in Correct it
        /// moves to the next question or Final, after a pick in SecondIncorrect it accepts the
        /// answer, and otherwise it re-enables input and the check mark.
        /// </summary>
        private void Robot_MoveCompleted(object sender, EventArgs e)
        {
            switch (_currentState)
            {
                case QuestionSetupState:
                    StateManager.GoToState(_currentWord == 0 ? FirstQuestionInstructionState : InstructionState);
                    break;
                case CorrectState:
                    _currentWord++;
                    // For example, with 7 questions, finishing _currentWord 6 raises it to 7,
                    // which leads to Final.
                    StateManager.GoToState(_currentWord >= _numScorableQuestions ? FinalState : QuestionSetupState);
                    break;
                case SecondIncorrectState:
                    StateManager.GoToState(CorrectState);
                    break;
                default:
                    EnableUserInput(15000, false);
                    _checkMark.Enable();
                    _checkMark.Highlight();
                    break;
            }
        }

        /// <summary>
        /// Runs when the dropped package finishes its fall and sends the robot off screen: back to
        /// x -500 in 500 ms if it is flipped, otherwise on to x 850 in 1000 ms; Robot_MoveCompleted
        /// then handles its arrival under CorrectState.
        /// </summary>
        private void PackageOnMoveCompleted(object sender, EventArgs eventArgs)
        {
            Point target = _robot.IsFlippedHorizontally ? _initialRobotLocation : new Point(850, _robot.Y);
            int duration = _robot.IsFlippedHorizontally ? 500 : 1000;
            MoveRobot(target, duration);
        }

        /// <summary>
        /// Judges the current pick. With no pick it replays the prompt, a right pick goes to
        /// Correct, and a new wrong pick grays and disables that chute and goes to FirstIncorrect
        /// or SecondIncorrect depending on the count.
        /// </summary>
        private void CheckMarkOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            if (_selectedAnswer == 0)
            {
                AudioManager.PlayInstruction(InitializeAudioSequence(new[] { _instruct5, _answerAudio }), false);
                return;
            }

            if (_selectedAnswer == _correctAnswer)
            {
                StateManager.GoToState(CorrectState);
                return;
            }

            // A wrong number already in the list is ignored, so pressing the check again with the
            // same pick changes nothing; _selectedAnswer keeps that number until another chute is
            // pressed.
            if (!_wrongAnswersSelected.Contains(_selectedAnswer))
            {
                _selectedChute.Disable();
                _selectedChute._Gray();
                _selectedChute = null;
                _wrongAnswersSelected.Add(_selectedAnswer);
                _incorrectCount++;
                if (_incorrectCount == 1)
                {
                    StateManager.GoToState(FirstIncorrectState);
                }
                if (_incorrectCount == 2)
                {
                    StateManager.GoToState(SecondIncorrectState);
                }
            }
        }

        /// <summary>
        /// Every press on the package speaks the target word; only in the first question's first
        /// instruction state does the press also advance the walkthrough.
        /// </summary>
        private void PackageOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            AudioManager.Play(_answerAudio, false);
            if (_currentState == FirstQuestionInstructionState)
            {
                StateManager.GoToState(FirstQuestionInstruction2State);
            }
        }

        /// <summary>
        /// Starts flashing the sprite each clip refers to, matched by AudioRecord.Name, so a
        /// renamed asset loses its pairing; chutes already grayed as wrong are left out of the
        /// flashing.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "Instruct21":
                    _package.StartFlashing();
                    break;
                case "Instruct5":
                case "Instruct22":
                    foreach (IButtonSprite chute in _chutes.Keys.Where(chute => !chute.IsGrayed))
                    {
                        chute.StartFlashing();
                    }
                    break;
                case "Instruct23":
                    _checkMark.StartFlashing();
                    break;
                case "Instruct6":
                    GetChuteByNumber(_correctAnswer).StartFlashing();
                    break;
                case "LetsGo":
                    NavBar.StartFlashing(NavBarButton.LetsGo);
                    break;
            }
            base.AudioManager_AudioStarted(sender, e);
        }

        /// <summary>
        /// Counterpart of AudioManager_AudioStarted: stops each flash and leaves a highlight on
        /// what the user should act on next, such as the package, the picked chute, the check mark
        /// once a chute is picked, or the correct chute.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "Instruct21":
                    _package.StopFlashing();
                    _package.Highlight();
                    break;
                case "Instruct5":
                case "Instruct22":
                    foreach (IButtonSprite chute in _chutes.Keys)
                    {
                        chute.StopFlashing();
                    }
                    if (_selectedChute != null)
                    {
                        _selectedChute.Highlight();
                    }
                    break;
                case "Instruct23":
                    _checkMark.StopFlashing();
                    // The end of Instruct23 is where the chutes become pressable, both in the
                    // walkthrough and whenever that clip plays later.
                    foreach (IButtonSprite chute in _chutes.Keys)
                    {
                        chute.Enable();
                    }
                    if (_selectedChute != null)
                    {
                        _checkMark.Highlight();
                    }
                    break;
                case "Instruct6":
                    IButtonSprite correctChute = GetChuteByNumber(_correctAnswer);
                    correctChute.StopFlashing();
                    correctChute.Highlight();
                    break;
                case "LetsGo":
                    NavBar.StopFlashing(NavBarButton.LetsGo);
                    break;
            }
            base.AudioManager_AudioStopped(sender, e);
        }

        /// <summary>
        /// Finds a chute by its number; it returns null when no chute carries that number, and the
        /// numbers set up in LoadBackgroudMedia are 1 to 5.
        /// </summary>
        protected IButtonSprite GetChuteByNumber(int numberOnChute)
        {
            return _chutes.Keys.FirstOrDefault(chute => _chutes[chute] == numberOnChute);
        }

        /// <summary>
        /// Every robot flight goes through here. Input is disabled until Robot_MoveCompleted or a
        /// later state enables it again, and the flight sound is chosen by duration, so any
        /// duration other than 500, 1000 or 2000 ms plays no sound.
        /// </summary>
        private void MoveRobot(Point target, int delay)
        {
            DisableUserInput(true);
            _robot.MoveTo(target, delay, EaseType.EaseInOut, 0);
            switch (delay)
            {
                case 500:
                    AudioManager.PlaySfx(_robotFlySfx[0], 0.5f, false, false);
                    break;
                case 1000:
                    AudioManager.PlaySfx(_robotFlySfx[1], 0.5f, false, false);
                    break;
                case 2000:
                    AudioManager.PlaySfx(_robotFlySfx[2], 0.5f, false, false);
                    break;
            }
        }

        /// <summary>
        /// Returns the tally for the current question's skill and creates an empty one the first
        /// time, so questions that share a SkillName add to the same entry.
        /// </summary>
        private ActivityPercentageData PercentageData
        {
            get
            {
                string skillName = _syllableDropData.QuestionDatas[_currentWord].SkillName;
                if (!_scoreResponses.ContainsKey(skillName))
                {
                    _scoreResponses[skillName] = new ActivityPercentageData { NumCorrect = 0, NumPossible = 0 };
                }
                return _scoreResponses[skillName];
            }
        }

        /// <summary>
        /// Adds one response and one possible point to the current skill's tally, plus a correct
        /// point when isCorrect; the response is the picked chute number, the attempt is always 1
        /// and the question number is one-based.
        /// </summary>
        private void ScoreQuestion(bool isCorrect)
        {
            ActivityQuestionInfo questionInfo = new ActivityQuestionInfo
            {
                Response = Convert.ToInt16(_selectedAnswer),
                AttemptNumber = Convert.ToInt16(1),
                QuestionNumber = Convert.ToInt16(_currentWord + 1)
            };
            PercentageData.Responses.Add(questionInfo);
            PercentageData.NumPossible += 1;
            if (isCorrect)
            {
                PercentageData.NumCorrect += 1;
            }
        }

        /// <summary>
        /// Hands the whole per-skill dictionary to the base class; Final calls this after the last
        /// question.
        /// </summary>
        private void ScoreData()
        {
            SetPercentageScoresData(_scoreResponses);
        }
    }
}
